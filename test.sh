#!/usr/bin/env bash
# Builds both programs and the tests, then runs the tests from the program folder they build into
# (tests/Cylerio.Tests/bin), under Mono, on the X display in DISPLAY.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Cylerio.sln -nologo -v q
cd tests/Cylerio.Tests/bin
MONO_IOMAP=all mono xunit.console.exe Cylerio.Tests.dll -noappdomain -noshadow
