/*
 * Tests that drive the program's forms and database helpers against a freshly prepared program
 * folder. Each database test first resets the folder with ProgramFolder.Fresh, seeds rows through
 * ProgramFolder.Sql, and then builds a form and reads its controls by name via ProgramFolder.Get.
 * One test instead starts the executable under mono and watches the database from outside.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using Cylerio;
using Xunit;

public class WindowProgramTests
{
	[Fact]
	public void FirstStartInsertsTheUserRow()
	{
		ProgramFolder.Fresh();
		ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + ProgramFolder.File("Cylerio.exe") + "\"");
		info.UseShellExecute = false;
		// Asks Mono to map Windows-style path case and separators when the program opens its
		// files.
		info.EnvironmentVariables["MONO_IOMAP"] = "all";
		using (Process p = Process.Start(info))
		{
			// Polls at most 60 times, 500 ms apart (about 30 seconds), stopping as soon as the row
			// count is no longer "0".
			for (int i = 0; i < 60 && ProgramFolder.Sql("select count(*) from tbl_user_details") == "0"; i++)
				Thread.Sleep(500);
			// The program keeps running, so it is always killed once polling ends, whether or not
			// the row appeared.
			p.Kill();
		}
		Assert.Equal("1|", ProgramFolder.Sql("select nuser_id,vstatus from tbl_user_details"));
	}

	[Fact]
	public void MainWindowListsOnlyJobsNotDeleted()
	{
		ProgramFolder.Fresh();
		// One row has vdel_status '0' and one has '1', so only 'kept' should reach the list.
		ProgramFolder.Sql("insert into tbl_jobs(vjob_name,ddate_created,vdel_status) values('kept','12/1/2026 10:00:00','0'),('gone','12/2/2026 10:00:00','1')");

		ListView jobs = ProgramFolder.Get<ListView>(new frmMain(), "lvwJobs");

		Assert.Single(jobs.Items);
		Assert.Equal("kept", jobs.Items[0].Text);
		// Builds the expected date with ToShortDateString so the check follows the current
		// culture's format.
		Assert.Equal(new DateTime(2026, 12, 1).ToShortDateString(), jobs.Items[0].SubItems[1].Text);
	}

	[Fact]
	public void ViewJobShowsSourcesDestinationScheduleAndComments()
	{
		ProgramFolder.Fresh();
		// The source type 'D' should show as Folder and 'F' as File, and voverwrite 'N' as the
		// new-copy wording.
		ProgramFolder.Sql("insert into tbl_jobs(vjob_name,ddate_created,vcomments) values('vjob','12/1/2026 10:00:00','weekly papers');" +
			"insert into tbl_jobdetails(njob_id,vname,vsource,vsource_type,vdestination,vdest_type,voverwrite) values(1,'vjob','/home/u/docs','D','/backup','L','N'),(1,'vjob','/home/u/a.txt','F','/backup','L','N');" +
			"insert into tbl_schedule(njob_id,vschedule_type,dstart_date,vstart_time,vweek_days) values(1,'Weekly','12/1/2026','22:00','Monday,Friday')");

		frmView view = new frmView("vjob");

		ListView sources = ProgramFolder.Get<ListView>(view, "lvwSources");
		Assert.Equal("/home/u/docs", sources.Items[0].Text);
		Assert.Equal("Folder", sources.Items[0].SubItems[1].Text);
		Assert.Equal("File", sources.Items[1].SubItems[1].Text);
		Assert.Equal("/backup", ProgramFolder.Get<Label>(view, "lblDestination").Text);
		Assert.Equal("Create new copy each time", ProgramFolder.Get<Label>(view, "lblCopy").Text);
		Assert.Equal("Weekly on Monday,Friday at 22:00, from 12/1/2026", ProgramFolder.Get<Label>(view, "lblSchedule").Text);
		Assert.Equal("weekly papers", ProgramFolder.Get<TextBox>(view, "txtComments").Text);
	}

	[Fact]
	public void StoredProcedureErrorWithoutParametersKeepsTheDatabaseError()
	{
		ProgramFolder.Fresh();
		object[] args = { Cylerio.core.Utility.OpenConnection(), null, "sp_missing", null };
		// Reflection wraps whatever ExecuteSP throws in TargetInvocationException, so the
		// assertions below look at InnerException.
		Exception e = Assert.Throws<System.Reflection.TargetInvocationException>(() => typeof(Cylerio.core.Utility).GetMethod("ExecuteSP").Invoke(null, args));

		Assert.IsType<ApplicationException>(e.InnerException);
		// With null parameters, the message holds only the procedure name and a trailing newline.
		Assert.Equal("SQL Error: SP:sp_missing\n", e.InnerException.Message);
	}

	[Fact]
	public void AboutShowsTheVersion()
	{
		Assert.Equal("Version 1.1  Patch 0", ProgramFolder.Get<Label>(new about(), "lblVersion").Text);
	}

	[Fact]
	public void HelpFileIsInTheProgramFolder()
	{
		Assert.True(System.IO.File.Exists(ProgramFolder.File("cylerio.chm")));
	}
}
