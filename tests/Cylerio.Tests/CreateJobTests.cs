/*
 * Drives frmCreateJob through its private controls and Create handler, then checks the rows it
 * wrote and the task file it left in the program folder. One test fills every field for a monthly
 * job with two sources. The other feeds three bad names and checks that each is refused with its
 * own message before anything is stored.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Cylerio;
using Xunit;

public class CreateJobTests
{
	/// <summary>
	/// Returns a new create form with only the job name filled in; each test adds the rest.
	/// </summary>
	static frmCreateJob NewForm(string name)
	{
		frmCreateJob form = new frmCreateJob();
		ProgramFolder.Get<TextBox>(form, "txtJobName").Text = name;
		return form;
	}

	[Fact]
	public void CreateStoresTheJobItsSourcesScheduleAndTask()
	{
		ProgramFolder.Fresh();
		frmCreateJob form = NewForm("cjob");
		ListView sources = ProgramFolder.Get<ListView>(form, "lvwSources");
		sources.Items.Add(new ListViewItem(new string[] { "/home/u/docs", "Folder" }));
		sources.Items.Add(new ListViewItem(new string[] { "/home/u/a.txt", "File" }));
		ProgramFolder.Get<TextBox>(form, "txtDestination").Text = "/backup";
		// rdNew is stored as voverwrite N, and the list's Folder and File entries become D and F.
		// New detail rows start with vinit_status O and vdel_status 0.
		ProgramFolder.Get<RadioButton>(form, "rdNew").Checked = true;
		ProgramFolder.Get<ComboBox>(form, "cmbSchedule").SelectedItem = "Monthly";
		ProgramFolder.Get<TextBox>(form, "txtDay").Text = "5";
		ProgramFolder.Get<TextBox>(form, "txtComments").Text = "nightly";
		// The months are ticked in the Months dialog, which leaves them in monthsSelected.
		frmMonths months = new frmMonths();
		ProgramFolder.Get<CheckBox>(months, "chkMonth1").Checked = true;
		ProgramFolder.Get<CheckBox>(months, "chkMonth3").Checked = true;
		ProgramFolder.Click(months, "btMnthClose_Click");

		ProgramFolder.Click(form, "btCreate_Click");

		Assert.Equal(new[] { "The job has been created successfully." }, ProgramFolder.Messages.ToArray());
		// The system schedule name is the job name with a fixed prefix, and the same name is used
		// for the task file read below.
		Assert.Equal("1|cjob|0|Cylerio_cjob|nightly", ProgramFolder.Sql("select njob_id,vjob_name,vdel_status,vsys_schedule_name,vcomments from tbl_jobs"));
		Assert.Equal("1|cjob|/home/u/docs|D|/backup|L|N|O|0\n1|cjob|/home/u/a.txt|F|/backup|L|N|O|0",
			ProgramFolder.Sql("select njob_id,vname,vsource,vsource_type,vdestination,vdest_type,voverwrite,vinit_status,vdel_status from tbl_jobdetails order by njob_det_id"));
		// The ticked boxes chkMonth1 and chkMonth3 are stored as month names joined by a comma.
		Assert.Equal("Monthly|5|January,March", ProgramFolder.Sql("select vschedule_type,nmonth_day,vmonths from tbl_schedule where njob_id=1"));
		string task = File.ReadAllText(ProgramFolder.File("tasks", "Cylerio_cjob.txt"));
		Assert.Contains("Backup.exe", task);
		Assert.Contains("Arguments: cjob L B", task);
	}

	[Fact]
	public void CreateRefusesAnEmptyOrUsedName()
	{
		ProgramFolder.Fresh();
		// The existing row named dup makes the second name a duplicate, and it stays the only job
		// row.
		ProgramFolder.Sql("insert into tbl_jobs(vjob_name,ddate_created) values('dup','12/1/2026 10:00:00')");
		// The names are refused in this order: empty, already used, containing a space, so
		// Messages lines up with them by index.
		foreach (string name in new[] { "", "dup", "my job" })
		{
			frmCreateJob form = NewForm(name);
			ProgramFolder.Get<ListView>(form, "lvwSources").Items.Add(new ListViewItem(new string[] { "/home/u/docs", "Folder" }));
			ProgramFolder.Get<TextBox>(form, "txtDestination").Text = "/backup";
			ProgramFolder.Click(form, "btCreate_Click");
		}

		Assert.Equal("Please enter a name for the job.", ProgramFolder.Messages[0]);
		Assert.Equal("A job with this name already exists. Please choose another name.", ProgramFolder.Messages[1]);
		Assert.StartsWith("The job name cannot contain spaces", ProgramFolder.Messages[2]);
		Assert.Equal("1", ProgramFolder.Sql("select count(*) from tbl_jobs"));
		Assert.Equal("0", ProgramFolder.Sql("select count(*) from tbl_jobdetails"));
	}
}
