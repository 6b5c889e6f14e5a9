/*
 * Runs Backup.exe under Mono on a local single-copy job, then checks the copied file, the process
 * row and the log line.
 */
using System.IO;
using Xunit;

public class BackupWorkerTests
{
	[Fact]
	public void LocalBackupCopiesTheFolderIntoTheSingleCopy()
	{
		ProgramFolder.Fresh();
		string source = ProgramFolder.TempFolder(), dest = ProgramFolder.TempFolder();
		Directory.CreateDirectory(Path.Combine(source, "sub"));
		File.WriteAllText(Path.Combine(source, "sub", "a.txt"), "a");
		ProgramFolder.Sql("insert into tbl_jobs(vjob_name,ddate_created) values('tjob','12/1/2026 10:00:00');" +
			"insert into tbl_jobdetails(njob_id,vname,vsource,vsource_type,vdestination,vdest_type,voverwrite) values(1,'tjob','" + source + "','D','" + dest + "','L','O')");

		// The arguments are the job name, L and B, the same three the create form writes into the
		// job's task file.
		ProgramFolder.Mono("Backup.exe", "tjob L B");

		// A single-copy job writes under <job>_single, with each source in a numbered folder (here
		// _1) that keeps the source's own subfolders.
		Assert.Equal("a", File.ReadAllText(Path.Combine(dest, "tjob_single", "_1", "sub", "a.txt")));
		Assert.Equal("1", ProgramFolder.Sql("select count(*) from tbl_jobprocess where vname='tjob'"));
		Assert.Contains("Backup Job tjob completed successfully", File.ReadAllText(ProgramFolder.File("cylerio_log.txt")));
	}
}
