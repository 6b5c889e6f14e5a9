/*
 * Builds a real backed-up local job with BackedUp, then drives frmRestore, frmDelete and frmMain
 * through their private handlers and checks files, rows and messages. BackedUp fills the shared
 * source, file and dest fields, which the tests use to find the originals and their copies. Each
 * test starts from ProgramFolder.Fresh, so no test sees another's rows or copies.
 */
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Cylerio;
using Xunit;

/// <summary>
/// Restore and delete of a local job whose copies Backup.exe made: a folder and a file source,
/// a new copy each run.
/// </summary>
public class LocalJobTests
{
	/// <summary>
	/// Set by BackedUp: a source folder holding a.txt, a file f.txt in a folder of its own, and the
	/// destination folder.
	/// </summary>
	string source, file, dest;

	void BackedUp(string job, int runs)
	{
		ProgramFolder.Fresh();
		source = ProgramFolder.TempFolder();
		dest = ProgramFolder.TempFolder();
		file = Path.Combine(ProgramFolder.TempFolder(), "f.txt");
		File.WriteAllText(Path.Combine(source, "a.txt"), "a");
		File.WriteAllText(file, "f");
		// Two detail rows, a folder and a file, both making a new copy on each run, plus a daily
		// schedule row. The system schedule name matches the task that the whole-job delete test
		// saves.
		ProgramFolder.Sql("insert into tbl_jobs(vjob_name,ddate_created,vsys_schedule_name) values('" + job + "','12/1/2026 10:00:00','Cylerio_" + job + "');" +
			"insert into tbl_jobdetails(njob_id,vname,vsource,vsource_type,vdestination,vdest_type,voverwrite) values(1,'" + job + "','" + source + "','D','" + dest + "','L','N'),(1,'" + job + "','" + file + "','F','" + dest + "','L','N');" +
			"insert into tbl_schedule(njob_id,vschedule_type) values(1,'Daily')");
		// Runs the worker runs times, keeping runs more than a second apart so that each run gets
		// its own copy date; two runs give two entries in lstDate.
		for (int i = 0; i < runs; i++)
		{
			if (i > 0)
				Thread.Sleep(1100);
			ProgramFolder.Mono("Backup.exe", job + " L B");
		}
	}

	static frmRestore Restore(string job)
	{
		frmRestore restore = new frmRestore(job);
		// Picks the first backed-up date, since restore refuses to start without one.
		ProgramFolder.Get<ListBox>(restore, "lstDate").SelectedIndex = 0;
		return restore;
	}

	[Fact]
	public void RestoreToTheOriginalPlaceOverwritesAndToACustomFolderKeepsLastParts()
	{
		BackedUp("rjob", 1);
		// The folder's file is changed and the lone file deleted, so the restore must both
		// overwrite and recreate.
		File.WriteAllText(Path.Combine(source, "a.txt"), "changed");
		File.Delete(file);

		ProgramFolder.Click(Restore("rjob"), "btRestore_Click");
		Assert.Equal("a", File.ReadAllText(Path.Combine(source, "a.txt")));
		Assert.Equal("f", File.ReadAllText(file));

		string custom = ProgramFolder.TempFolder();
		frmRestore restore = Restore("rjob");
		// A custom folder gets a BackupSol_bk folder that keeps only the last part of each source
		// path. a.txt lands under the source folder's own name, and f.txt lands directly inside
		// BackupSol_bk.
		ProgramFolder.Get<TextBox>(restore, "txtCustom").Text = custom;
		ProgramFolder.Click(restore, "btRestore_Click");
		Assert.Equal("a", File.ReadAllText(Path.Combine(custom, "BackupSol_bk", Path.GetFileName(source), "a.txt")));
		Assert.Equal("f", File.ReadAllText(Path.Combine(custom, "BackupSol_bk", "f.txt")));
		Assert.Equal(new[] { "Restoration process completed.", "Restoration process completed." }, ProgramFolder.Messages.ToArray());
	}

	[Fact]
	public void BackupJobButtonBacksUpANameWithASpace()
	{
		BackedUp("sp job", 0);
		frmMain main = new frmMain();
		main.Show();
		ProgramFolder.Get<ListView>(main, "lvwJobs").Items[0].Selected = true;
		// As under a debugger on Windows: a control touched off its own thread throws.
		Control.CheckForIllegalCrossThreadCalls = true;
		// The flag is static and shared by every test, so finally turns it back off even when the
		// click throws.
		try
		{
			ProgramFolder.Click(main, "btBackup_Click");
		}
		finally
		{
			Control.CheckForIllegalCrossThreadCalls = false;
		}

		Assert.Equal(new[] { "This job has been backed up!" }, ProgramFolder.Messages.ToArray());
		// A new-copy job writes under <job>_multiple at a depth the test does not fix, so the copy
		// is found by searching.
		Assert.Equal("a", File.ReadAllText(Directory.GetFiles(Path.Combine(dest, "sp job_multiple"), "a.txt", SearchOption.AllDirectories)[0]));
		main.Close();
	}

	[Fact]
	public void RestoreReadsAllTheWorkersErrors()
	{
		BackedUp("ejob", 1);
		// A thousand more files whose backed up copies are gone: far more output than a pipe holds.
		ProgramFolder.Sql("with recursive n(i) as (select 1 union all select i+1 from n where i<1000) " +
			"insert into tbl_jobdetails(njob_id,vname,vsource,vsource_type,vdestination,vdest_type,voverwrite) select 1,'ejob','" + source + "/f'||i,'F','" + dest + "','L','N' from n;" +
			"insert into tbl_jobprocess(vname,njob_det_id,vactual_copy,ddateofcopy) select vname,njob_det_id,vsource||'.gone',(select ddateofcopy from tbl_jobprocess limit 1) from tbl_jobdetails where njob_det_id>2");
		File.WriteAllText(Path.Combine(source, "a.txt"), "changed");

		ProgramFolder.Click(Restore("ejob"), "btRestore_Click");

		Assert.StartsWith("Restoration process completed with the following errors.", ProgramFolder.Messages[0]);
		// Finding the last generated path shows the error output was read to its end. The restored
		// a.txt shows the errors did not stop the real copies.
		Assert.Contains(source + "/f1000.gone", ProgramFolder.Messages[0]);
		Assert.Equal("a", File.ReadAllText(Path.Combine(source, "a.txt")));
	}

	[Fact]
	public void RestoreWithoutOverwriteKeepsTheFilesAndAddsNumberedCopies()
	{
		BackedUp("njob", 1);
		frmRestore restore = Restore("njob");
		ProgramFolder.Get<RadioButton>(restore, "rdOverwriteNo").Checked = true;
		ProgramFolder.Click(restore, "btRestore_Click");

		// Without overwrite, a folder comes back beside the original with 1 added to its name
		// (/tmp/x restores to /tmp/x1), and a file comes back with copy1_ before its name.
		Assert.Equal("a", File.ReadAllText(Path.Combine(source + "1", "a.txt")));
		Assert.Equal("f", File.ReadAllText(Path.Combine(Path.GetDirectoryName(file), "copy1_f.txt")));
	}

	[Fact]
	public void RestoreRefusesWithoutADateOrACustomFolder()
	{
		BackedUp("cjob", 1);
		// A form with no date selected is refused first. A second form has a date but the custom
		// option with no folder, and is refused too.
		ProgramFolder.Click(new frmRestore("cjob"), "btRestore_Click");
		frmRestore restore = Restore("cjob");
		ProgramFolder.Get<RadioButton>(restore, "rdCustom").Checked = true;
		ProgramFolder.Click(restore, "btRestore_Click");

		Assert.Equal("You need one backed up job to restore.", ProgramFolder.Messages[0]);
		Assert.StartsWith("Please select a folder to restore when selecting the custom folder option.", ProgramFolder.Messages[1]);
	}

	[Fact]
	public void DeleteOneCopyRemovesItsFolderAndRow()
	{
		BackedUp("ojob", 2);
		frmDelete delete = new frmDelete("ojob");
		ListBox dates = ProgramFolder.Get<ListBox>(delete, "lstDate");
		// Finds the stored path of the first source's copy on the first listed date; copy paths
		// use backslashes and end in the _1 folder.
		string copy = ProgramFolder.Sql("select vactual_copy from tbl_jobprocess where ddateofcopy='" + dates.Items[0] + "' and vactual_copy like '%\\_1\\'");
		ProgramFolder.Get<RadioButton>(delete, "rdDelData").Checked = true;
		dates.SelectedIndex = 0;
		ProgramFolder.Click(delete, "btDelete_Click");

		Assert.Equal("Deletion process completed!", ProgramFolder.Messages[1]);
		Assert.NotEqual("", copy);
		// Turning backslashes into slashes and dropping /_1/ gives that run's folder, which must
		// now be gone.
		Assert.False(Directory.Exists(copy.Replace('\\', '/').Replace("/_1/", "")));
		Assert.Single(dates.Items);
		// The other run's two process rows remain, one per source.
		Assert.Equal("2", ProgramFolder.Sql("select count(*) from tbl_jobprocess"));
	}

	[Fact]
	public void DeleteWholeJobRemovesDataRowsAndTask()
	{
		BackedUp("djob", 1);
		// A saved task named after the job gives the whole-job delete a task file to remove.
		new TaskScheduler.Scheduler().Tasks.NewTask("Cylerio_djob").Save();
		frmMain main = new frmMain();
		main.Show();
		ProgramFolder.Get<ListView>(main, "lvwJobs").Items[0].Selected = true;
		// frmDelete is answered with its own Delete handler and its options left as shown, which
		// removes the whole job.
		ProgramFolder.WhenShown("frmDelete", "btDelete_Click");
		ProgramFolder.Click(main, "btDelete_Click");

		Assert.Equal("Deletion process completed!", ProgramFolder.Messages[1]);
		Assert.False(Directory.Exists(Path.Combine(dest, "djob_multiple")));
		Assert.Equal("0|0|0|0", ProgramFolder.Sql("select (select count(*) from tbl_jobs),(select count(*) from tbl_jobdetails),(select count(*) from tbl_jobprocess),(select count(*) from tbl_schedule)"));
		Assert.False(File.Exists(ProgramFolder.File("tasks", "Cylerio_djob.txt")));
		Assert.Empty(ProgramFolder.Get<ListView>(main, "lvwJobs").Items);
		Assert.True(main.Visible && main.Enabled);
		main.Close();
	}
}
