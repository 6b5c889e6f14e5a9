/*
 * Each test registers a button click for a dialog, by its form name, before clicking the handler
 * that opens it. This order is needed because ShowDialog does not return until the dialog is
 * closed.
 */
using System.Windows.Forms;
using Cylerio;
using Xunit;

/// <summary>
/// Closing a modal dialog gives back the window under it, enabled (under Mono a disposed dialog
/// leaves it disabled).
/// </summary>
public class DialogTests
{
	/// <summary>
	/// Seeds one local job and selects it in lvwJobs, so the main window's job buttons have a job
	/// to act on.
	/// </summary>
	static frmMain ShownMain()
	{
		ProgramFolder.Fresh();
		ProgramFolder.Sql("insert into tbl_jobs(vjob_name,ddate_created) values('mjob','12/1/2026 10:00:00');" +
			"insert into tbl_jobdetails(njob_id,vname,vsource,vsource_type,vdestination,vdest_type,voverwrite) values(1,'mjob','/home/u/docs','D','/backup','L','N')");
		frmMain main = new frmMain();
		main.Show();
		ProgramFolder.Get<ListView>(main, "lvwJobs").Items[0].Selected = true;
		return main;
	}

	[Fact]
	public void MonthsCloseLeavesCreateJobEnabled()
	{
		frmCreateJob create = new frmCreateJob();
		create.Show();
		ProgramFolder.WhenShown("frmMonths", "btMnthClose_Click");
		ProgramFolder.Click(create, "btMonths_Click");

		Assert.True(create.Enabled);
		create.Close();
	}

	[Fact]
	public void DeleteAndRestoreCancelAndLocalBackupGiveBackTheMainWindow()
	{
		frmMain main = ShownMain();
		ProgramFolder.WhenShown("frmDelete", "btCancel_Click");
		ProgramFolder.Click(main, "btDelete_Click");
		Assert.True(main.Visible && main.Enabled);

		ProgramFolder.WhenShown("frmRestore", "btCancel_Click");
		ProgramFolder.Click(main, "btRestore_Click");
		Assert.True(main.Visible && main.Enabled);

		// frmSetup is opened from the Setup menu and closed with its button1.
		ProgramFolder.WhenShown("frmSetup", "button1_Click");
		ProgramFolder.Click(main, "mnSetup_Click");
		Assert.True(main.Visible && main.Enabled);
		main.Close();
	}
}
