/*
 * Collects a backup job's name, sources, destination, copy mode and schedule, checks them, and
 * stores the job. On Create, isValidJob checks the inputs and looks in the database for a live job
 * with the same name. saveJob then saves a scheduled task that runs Backup.exe with the job name
 * and flags. It also inserts a tbl_jobs row, one tbl_jobdetails row per source and, if scheduled,
 * a tbl_schedule row, all in one transaction. A monthly schedule's months come through the static
 * monthsSelected array, which frmMonths fills. When the form closes, the main form reloads its job
 * list and is shown again.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using System.Data.OleDb;
using Cylerio.core;
using TaskScheduler;

namespace Cylerio
{
	/// <summary>
	/// Creates a job: what (files and folders), where (a local folder or the web server) and when
	/// (its schedule) to backup.
	/// </summary>
	public class frmCreateJob : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtJobName;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ListView lvwSources;
		private System.Windows.Forms.Button btAddFolder;
		private System.Windows.Forms.Button btAddFile;
		private System.Windows.Forms.Button btRemove;
		private System.Windows.Forms.GroupBox grpDestination;
		private System.Windows.Forms.RadioButton rdLocal;
		private System.Windows.Forms.TextBox txtDestination;
		private System.Windows.Forms.Button btBrowse;
		private System.Windows.Forms.RadioButton rdWeb;
		private System.Windows.Forms.GroupBox grpCopy;
		private System.Windows.Forms.RadioButton rdSingle;
		private System.Windows.Forms.RadioButton rdNew;
		private System.Windows.Forms.GroupBox grpSchedule;
		private System.Windows.Forms.ComboBox cmbSchedule;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.DateTimePicker dtpDate;
		private System.Windows.Forms.DateTimePicker dtpTime;
		private System.Windows.Forms.CheckedListBox clbDays;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox txtDay;
		private System.Windows.Forms.Button btMonths;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox txtComments;
		private System.Windows.Forms.Button btCreate;
		private System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.Label lblMessage;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// The main form, hidden while this form shows; its list is reloaded when this form closes.
		/// </summary>
		public new frmMain ParentForm;
		/// <summary>
		/// The months of a monthly schedule, 1 for a month ticked, kept by frmMonths. Slot i is
		/// frmMonths' i-th check box, and those were added from December down to January.
		/// </summary>
		public static int[] monthsSelected=new int[12];

		public frmCreateJob()
		{
			InitializeComponent();
			// The array is static, so it is reset here; otherwise months ticked for an earlier job
			// would carry into this one.
			monthsSelected=new int[12];
			// Moving from no selection to index 0 ("None") raises
			// cmbSchedule_SelectedIndexChanged, which disables the date and time pickers and hides
			// the weekly and monthly controls.
			cmbSchedule.SelectedIndex=0;
			// The Web server destination is offered only when frmMain.pubStatus is "I", the status
			// frmReinit sets after a successful reconfiguration.
			rdWeb.Enabled=frmMain.pubStatus.Equals("I");
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmCreateJob));
			this.label1 = new System.Windows.Forms.Label();
			this.txtJobName = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.lvwSources = new System.Windows.Forms.ListView();
			this.btAddFolder = new System.Windows.Forms.Button();
			this.btAddFile = new System.Windows.Forms.Button();
			this.btRemove = new System.Windows.Forms.Button();
			this.grpDestination = new System.Windows.Forms.GroupBox();
			this.rdLocal = new System.Windows.Forms.RadioButton();
			this.txtDestination = new System.Windows.Forms.TextBox();
			this.btBrowse = new System.Windows.Forms.Button();
			this.rdWeb = new System.Windows.Forms.RadioButton();
			this.grpCopy = new System.Windows.Forms.GroupBox();
			this.rdSingle = new System.Windows.Forms.RadioButton();
			this.rdNew = new System.Windows.Forms.RadioButton();
			this.grpSchedule = new System.Windows.Forms.GroupBox();
			this.cmbSchedule = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.dtpDate = new System.Windows.Forms.DateTimePicker();
			this.dtpTime = new System.Windows.Forms.DateTimePicker();
			this.clbDays = new System.Windows.Forms.CheckedListBox();
			this.label4 = new System.Windows.Forms.Label();
			this.txtDay = new System.Windows.Forms.TextBox();
			this.btMonths = new System.Windows.Forms.Button();
			this.label5 = new System.Windows.Forms.Label();
			this.txtComments = new System.Windows.Forms.TextBox();
			this.btCreate = new System.Windows.Forms.Button();
			this.btCancel = new System.Windows.Forms.Button();
			this.lblMessage = new System.Windows.Forms.Label();
			this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.grpDestination.SuspendLayout();
			this.grpCopy.SuspendLayout();
			this.grpSchedule.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.Location = new System.Drawing.Point(24, 40);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(80, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Job Name";
			// 
			// txtJobName
			// 
			this.txtJobName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtJobName.Location = new System.Drawing.Point(112, 38);
			this.txtJobName.Name = "txtJobName";
			this.txtJobName.Size = new System.Drawing.Size(328, 20);
			this.txtJobName.TabIndex = 1;
			this.txtJobName.Text = "";
			// 
			// label2
			// 
			this.label2.BackColor = System.Drawing.Color.Transparent;
			this.label2.Location = new System.Drawing.Point(24, 70);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(80, 16);
			this.label2.TabIndex = 2;
			this.label2.Text = "Source(s)";
			// 
			// lvwSources
			// 
			this.lvwSources.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lvwSources.Columns.Add("Source", 256, System.Windows.Forms.HorizontalAlignment.Left);
			this.lvwSources.Columns.Add("Type", 68, System.Windows.Forms.HorizontalAlignment.Left);
			this.lvwSources.FullRowSelect = true;
			this.lvwSources.GridLines = true;
			this.lvwSources.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.lvwSources.Location = new System.Drawing.Point(112, 68);
			this.lvwSources.Name = "lvwSources";
			this.lvwSources.Size = new System.Drawing.Size(328, 96);
			this.lvwSources.TabIndex = 3;
			this.lvwSources.View = System.Windows.Forms.View.Details;
			// 
			// btAddFolder
			// 
			this.btAddFolder.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btAddFolder.Location = new System.Drawing.Point(112, 168);
			this.btAddFolder.Name = "btAddFolder";
			this.btAddFolder.Size = new System.Drawing.Size(80, 24);
			this.btAddFolder.TabIndex = 4;
			this.btAddFolder.Text = "Add Folder...";
			this.btAddFolder.Click += new System.EventHandler(this.btAddFolder_Click);
			// 
			// btAddFile
			// 
			this.btAddFile.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btAddFile.Location = new System.Drawing.Point(196, 168);
			this.btAddFile.Name = "btAddFile";
			this.btAddFile.Size = new System.Drawing.Size(72, 24);
			this.btAddFile.TabIndex = 5;
			this.btAddFile.Text = "Add File...";
			this.btAddFile.Click += new System.EventHandler(this.btAddFile_Click);
			// 
			// btRemove
			// 
			this.btRemove.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btRemove.Location = new System.Drawing.Point(272, 168);
			this.btRemove.Name = "btRemove";
			this.btRemove.Size = new System.Drawing.Size(64, 24);
			this.btRemove.TabIndex = 6;
			this.btRemove.Text = "Remove";
			this.btRemove.Click += new System.EventHandler(this.btRemove_Click);
			// 
			// grpDestination
			// 
			this.grpDestination.BackColor = System.Drawing.Color.Transparent;
			this.grpDestination.Controls.Add(this.rdWeb);
			this.grpDestination.Controls.Add(this.btBrowse);
			this.grpDestination.Controls.Add(this.txtDestination);
			this.grpDestination.Controls.Add(this.rdLocal);
			this.grpDestination.Location = new System.Drawing.Point(24, 198);
			this.grpDestination.Name = "grpDestination";
			this.grpDestination.Size = new System.Drawing.Size(416, 72);
			this.grpDestination.TabIndex = 7;
			this.grpDestination.TabStop = false;
			this.grpDestination.Text = "Destination";
			// 
			// rdLocal
			// 
			this.rdLocal.Checked = true;
			this.rdLocal.Location = new System.Drawing.Point(16, 20);
			this.rdLocal.Name = "rdLocal";
			this.rdLocal.Size = new System.Drawing.Size(56, 16);
			this.rdLocal.TabIndex = 0;
			this.rdLocal.TabStop = true;
			this.rdLocal.Text = "Local";
			// 
			// txtDestination
			// 
			this.txtDestination.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtDestination.Location = new System.Drawing.Point(80, 18);
			this.txtDestination.Name = "txtDestination";
			this.txtDestination.ReadOnly = true;
			this.txtDestination.Size = new System.Drawing.Size(280, 20);
			this.txtDestination.TabIndex = 1;
			this.txtDestination.Text = "";
			// 
			// btBrowse
			// 
			this.btBrowse.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btBrowse.Location = new System.Drawing.Point(368, 16);
			this.btBrowse.Name = "btBrowse";
			this.btBrowse.Size = new System.Drawing.Size(32, 24);
			this.btBrowse.TabIndex = 2;
			this.btBrowse.Text = "...";
			this.btBrowse.Click += new System.EventHandler(this.btBrowse_Click);
			// 
			// rdWeb
			// 
			this.rdWeb.Location = new System.Drawing.Point(16, 46);
			this.rdWeb.Name = "rdWeb";
			this.rdWeb.Size = new System.Drawing.Size(200, 16);
			this.rdWeb.TabIndex = 3;
			this.rdWeb.Text = "Web server";
			// 
			// grpCopy
			// 
			this.grpCopy.BackColor = System.Drawing.Color.Transparent;
			this.grpCopy.Controls.Add(this.rdNew);
			this.grpCopy.Controls.Add(this.rdSingle);
			this.grpCopy.Location = new System.Drawing.Point(24, 274);
			this.grpCopy.Name = "grpCopy";
			this.grpCopy.Size = new System.Drawing.Size(416, 44);
			this.grpCopy.TabIndex = 8;
			this.grpCopy.TabStop = false;
			this.grpCopy.Text = "Copy";
			// 
			// rdSingle
			// 
			this.rdSingle.Checked = true;
			this.rdSingle.Location = new System.Drawing.Point(16, 18);
			this.rdSingle.Name = "rdSingle";
			this.rdSingle.Size = new System.Drawing.Size(160, 16);
			this.rdSingle.TabIndex = 0;
			this.rdSingle.TabStop = true;
			this.rdSingle.Text = "Maintain single copy";
			// 
			// rdNew
			// 
			this.rdNew.Location = new System.Drawing.Point(200, 18);
			this.rdNew.Name = "rdNew";
			this.rdNew.Size = new System.Drawing.Size(200, 16);
			this.rdNew.TabIndex = 1;
			this.rdNew.Text = "Create new copy each time";
			// 
			// grpSchedule
			// 
			this.grpSchedule.BackColor = System.Drawing.Color.Transparent;
			this.grpSchedule.Controls.Add(this.btMonths);
			this.grpSchedule.Controls.Add(this.txtDay);
			this.grpSchedule.Controls.Add(this.label4);
			this.grpSchedule.Controls.Add(this.clbDays);
			this.grpSchedule.Controls.Add(this.dtpTime);
			this.grpSchedule.Controls.Add(this.dtpDate);
			this.grpSchedule.Controls.Add(this.label3);
			this.grpSchedule.Controls.Add(this.cmbSchedule);
			this.grpSchedule.Location = new System.Drawing.Point(24, 322);
			this.grpSchedule.Name = "grpSchedule";
			this.grpSchedule.Size = new System.Drawing.Size(416, 96);
			this.grpSchedule.TabIndex = 9;
			this.grpSchedule.TabStop = false;
			this.grpSchedule.Text = "Schedule";
			// 
			// cmbSchedule
			// 
			this.cmbSchedule.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbSchedule.Items.AddRange(new object[] {"None", "Once", "Daily", "Weekly", "Monthly"});
			this.cmbSchedule.Location = new System.Drawing.Point(16, 20);
			this.cmbSchedule.Name = "cmbSchedule";
			this.cmbSchedule.Size = new System.Drawing.Size(96, 21);
			this.cmbSchedule.TabIndex = 0;
			this.cmbSchedule.SelectedIndexChanged += new System.EventHandler(this.cmbSchedule_SelectedIndexChanged);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(124, 22);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(36, 16);
			this.label3.TabIndex = 1;
			this.label3.Text = "Start";
			// 
			// dtpDate
			// 
			this.dtpDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.dtpDate.Location = new System.Drawing.Point(164, 20);
			this.dtpDate.Name = "dtpDate";
			this.dtpDate.Size = new System.Drawing.Size(100, 20);
			this.dtpDate.TabIndex = 2;
			// 
			// dtpTime
			// 
			this.dtpTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
			this.dtpTime.Location = new System.Drawing.Point(272, 20);
			this.dtpTime.Name = "dtpTime";
			this.dtpTime.ShowUpDown = true;
			this.dtpTime.Size = new System.Drawing.Size(96, 20);
			this.dtpTime.TabIndex = 3;
			// 
			// clbDays
			// 
			this.clbDays.CheckOnClick = true;
			this.clbDays.ColumnWidth = 96;
			this.clbDays.Items.AddRange(new object[] {"Sunday", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday"});
			this.clbDays.Location = new System.Drawing.Point(16, 48);
			this.clbDays.MultiColumn = true;
			this.clbDays.Name = "clbDays";
			this.clbDays.Size = new System.Drawing.Size(384, 40);
			this.clbDays.TabIndex = 4;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(16, 54);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(32, 16);
			this.label4.TabIndex = 5;
			this.label4.Text = "Day";
			// 
			// txtDay
			// 
			this.txtDay.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtDay.Location = new System.Drawing.Point(52, 52);
			this.txtDay.MaxLength = 2;
			this.txtDay.Name = "txtDay";
			this.txtDay.Size = new System.Drawing.Size(40, 20);
			this.txtDay.TabIndex = 6;
			this.txtDay.Text = "1";
			// 
			// btMonths
			// 
			this.btMonths.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btMonths.Location = new System.Drawing.Point(100, 50);
			this.btMonths.Name = "btMonths";
			this.btMonths.Size = new System.Drawing.Size(80, 24);
			this.btMonths.TabIndex = 7;
			this.btMonths.Text = "Months...";
			this.btMonths.Click += new System.EventHandler(this.btMonths_Click);
			// 
			// label5
			// 
			this.label5.BackColor = System.Drawing.Color.Transparent;
			this.label5.Location = new System.Drawing.Point(24, 426);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(80, 16);
			this.label5.TabIndex = 10;
			this.label5.Text = "Comments";
			// 
			// txtComments
			// 
			this.txtComments.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtComments.Location = new System.Drawing.Point(112, 424);
			this.txtComments.Multiline = true;
			this.txtComments.Name = "txtComments";
			this.txtComments.Size = new System.Drawing.Size(328, 48);
			this.txtComments.TabIndex = 11;
			this.txtComments.Text = "";
			// 
			// btCreate
			// 
			this.btCreate.BackColor = System.Drawing.Color.Transparent;
			this.btCreate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btCreate.Location = new System.Drawing.Point(176, 484);
			this.btCreate.Name = "btCreate";
			this.btCreate.Size = new System.Drawing.Size(64, 24);
			this.btCreate.TabIndex = 12;
			this.btCreate.Text = "Create";
			this.btCreate.Click += new System.EventHandler(this.btCreate_Click);
			// 
			// btCancel
			// 
			this.btCancel.BackColor = System.Drawing.Color.Transparent;
			this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btCancel.Location = new System.Drawing.Point(248, 484);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(64, 24);
			this.btCancel.TabIndex = 13;
			this.btCancel.Text = "Cancel";
			this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
			// 
			// lblMessage
			// 
			this.lblMessage.BackColor = System.Drawing.Color.Transparent;
			this.lblMessage.Location = new System.Drawing.Point(500, 40);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new System.Drawing.Size(136, 440);
			this.lblMessage.TabIndex = 14;
			this.lblMessage.Text = "A Job defines what, where and when to backup. You can create local/web jobs based on the destination you choose. To create web jobs you must register. While selecting files/folders for job, instead of selecting multiple files on the same level, try to select the base folder. You can use the maintain single copy option to maintain only the recent copy of your data, or the Create new copy option to maintain multiple copies. Schedule your jobs to run once/daily/weekly/monthly.";
			this.lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// frmCreateJob
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size(646, 520);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {			this.lblMessage,			this.btCancel,			this.btCreate,			this.txtComments,			this.label5,			this.grpSchedule,			this.grpCopy,			this.grpDestination,			this.btRemove,			this.btAddFile,			this.btAddFolder,			this.lvwSources,			this.label2,			this.txtJobName,			this.label1});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "frmCreateJob";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Cylerio::Create New Job";
			this.Closed += new System.EventHandler(this.frmCreateJob_Closed);
			this.grpDestination.ResumeLayout(false);
			this.grpCopy.ResumeLayout(false);
			this.grpSchedule.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// The schedule as stored in tbl_schedule, in words; also shown by View Job.
		/// </summary>
		public static string describeSchedule(string strType,string strDate,string strTime,string strDays,int nDay,string strMonths)
		{
			// Builds the text from the stored fields; e.g. Monthly, day 15, months
			// "January,March", time "09:30" gives "Monthly on day 15 of January,March at 09:30,
			// from " followed by the start date. Daily and any other type fall to the default
			// form.
			switch(strType)
			{
				case "Once":
					return "Once on " + strDate + " at " + strTime;
				case "Weekly":
					return "Weekly on " + strDays + " at " + strTime + ", from " + strDate;
				case "Monthly":
					return "Monthly on day " + nDay + " of " + strMonths + " at " + strTime + ", from " + strDate;
				default:
					return strType + " at " + strTime + ", from " + strDate;
			}
		}

		/// <summary>
		/// The day list and the day box with its Months button sit in the same area of the group,
		/// so at most one set shows: the day list for Weekly, the day controls for Monthly, neither
		/// for None, Once or Daily.
		/// </summary>
		private void cmbSchedule_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			string strType=cmbSchedule.SelectedItem.ToString();
			dtpDate.Enabled=!strType.Equals("None");
			dtpTime.Enabled=!strType.Equals("None");
			clbDays.Visible=strType.Equals("Weekly");
			label4.Visible=strType.Equals("Monthly");
			txtDay.Visible=strType.Equals("Monthly");
			btMonths.Visible=strType.Equals("Monthly");
		}

		private void btAddFolder_Click(object sender, System.EventArgs e)
		{
			if(folderBrowserDialog1.ShowDialog()==DialogResult.OK)
				lvwSources.Items.Add(new ListViewItem(new string[] {folderBrowserDialog1.SelectedPath,"Folder"}));
		}

		private void btAddFile_Click(object sender, System.EventArgs e)
		{
			if(openFileDialog1.ShowDialog()==DialogResult.OK)
				lvwSources.Items.Add(new ListViewItem(new string[] {openFileDialog1.FileName,"File"}));
		}

		private void btRemove_Click(object sender, System.EventArgs e)
		{
			// This always removes the first selected item until none are left, because removing
			// items changes SelectedItems while it is being walked.
			while(lvwSources.SelectedItems.Count>0)
				lvwSources.Items.Remove(lvwSources.SelectedItems[0]);
		}

		private void btBrowse_Click(object sender, System.EventArgs e)
		{
			// Browsing selects the local destination even when the folder dialog is then
			// cancelled.
			rdLocal.Checked=true;
			if(folderBrowserDialog1.ShowDialog()==DialogResult.OK)
				txtDestination.Text=folderBrowserDialog1.SelectedPath;
		}

		private void btMonths_Click(object sender, System.EventArgs e)
		{
			// The dialog is modal, so monthsSelected is filled before the user can press Create.
			new frmMonths().ShowDialog();
		}

		/// <summary>
		/// Checks the name, the sources, the destination and the schedule.
		/// </summary>
		private bool isValidJob()
		{
			// The checks run in this order and stop at the first failure, after showing its
			// message, returning false.
			string strName=txtJobName.Text.Trim();
			string strType=cmbSchedule.SelectedItem.ToString();
			if(strName.Length==0)
			{
				MessageBox.Show("Please enter a name for the job.");
				return false;
			}
			// The name travels unquoted on Backup.exe's command line and into folder names.
			if(strName.IndexOfAny(new char[] {' ','\\','/',':','*','?','"','<','>','|'})>=0)
			{
				MessageBox.Show("The job name cannot contain spaces or any of the characters \\ / : * ? \" < > |.");
				return false;
			}
			// Only rows with vdel_status '0' count, so a deleted job's name can be used again.
			OleDbConnection cnn=Utility.OpenConnection();
			OleDbParameter[] prParams=new OleDbParameter[1];
			prParams[0]=new OleDbParameter("@vname",strName);
			OleDbDataReader dbReader=Utility.GetReader(ref cnn,"Select njob_id from tbl_jobs where vjob_name=? and vdel_status='0'",prParams);
			bool bExists=dbReader.Read();
			dbReader.Close();
			cnn.Close();
			if(bExists)
			{
				MessageBox.Show("A job with this name already exists. Please choose another name.");
				return false;
			}
			if(lvwSources.Items.Count==0)
			{
				MessageBox.Show("Please add atleast one file or folder to backup.");
				return false;
			}
			if(rdLocal.Checked && txtDestination.Text.Trim().Length==0)
			{
				MessageBox.Show("Please select a destination folder for the local backup.");
				return false;
			}
			if(strType.Equals("Weekly") && clbDays.CheckedItems.Count==0)
			{
				MessageBox.Show("Please select atleast one day of the week.");
				return false;
			}
			if(strType.Equals("Monthly"))
			{
				// The || chain stops at the first true test, so Int32.Parse runs only on text that
				// isNumeric accepted; MaxLength 2 keeps the text to two characters.
				if(txtDay.Text.Trim().Length==0 || !Utility.isNumeric(txtDay.Text.Trim()) || Int32.Parse(txtDay.Text.Trim())<1 || Int32.Parse(txtDay.Text.Trim())>31)
				{
					MessageBox.Show("Please enter a day of the month from 1 to 31.");
					return false;
				}
				// Any slot holding 1 means at least one month is ticked.
				if(Array.IndexOf(monthsSelected,1)<0)
				{
					MessageBox.Show("Please select atleast one month using 'Months...'.");
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Stores the job, one detail row per source and its schedule, and makes its scheduled task.
		/// </summary>
		private void saveJob()
		{
			string strName=txtJobName.Text.Trim();
			string strType=cmbSchedule.SelectedItem.ToString();
			// The date uses the current culture's short format; the time is 24-hour, e.g. 9:05 PM
			// becomes "21:05".
			string strDate=dtpDate.Value.ToShortDateString();
			string strTime=dtpTime.Value.ToString("HH:mm");
			string strDays="";
			string strMonths="";
			int nDay=0;
			string strTaskName="";
			// Ticked days are joined in list order, e.g. Monday and Friday give "Monday,Friday".
			if(strType.Equals("Weekly"))
				foreach(object objDay in clbDays.CheckedItems)
					strDays+=(strDays.Length>0?",":"") + objDay.ToString();
			if(strType.Equals("Monthly"))
			{
				nDay=Int32.Parse(txtDay.Text.Trim());
				// Slot 11-i holds month i because frmMonths added its boxes from December down;
				// e.g. January ticked sets slot 11, which maps to i=0, "January". Invariant month
				// names keep the text in English on any culture.
				for(int i=0;i<12;i++)
					if(monthsSelected[11-i]==1)
						strMonths+=(strMonths.Length>0?",":"") + CultureInfo.InvariantCulture.DateTimeFormat.MonthNames[i];
			}
			// For "None" no task is made and strTaskName stays "", which is what tbl_jobs records.
			// The task is saved before the database inserts.
			if(!strType.Equals("None"))
			{
				strTaskName="Cylerio_" + strName;
				Scheduler objScheduler=new Scheduler();
				TaskScheduler.Task objTask=objScheduler.Tasks.NewTask(strTaskName);
				objTask.ApplicationName=Application.StartupPath + "\\Backup.exe";
				// E.g. job "Docs" to the web gives "Docs W B", or "Docs L B" for local. isValidJob
				// rejects spaces, so the name stays one argument.
				objTask.Parameters=strName + (rdWeb.Checked?" W B":" L B");
				objTask.Schedule=describeSchedule(strType,strDate,strTime,strDays,nDay,strMonths);
				objTask.Save();
			}

			OleDbConnection cnn=Utility.OpenConnection();
			// Nothing written through this transaction is committed until every insert has
			// succeeded.
			OleDbTransaction txD=cnn.BeginTransaction();
			OleDbParameter[] prParams=new OleDbParameter[4];
			prParams[0]=new OleDbParameter("@vjob_name",strName);
			prParams[1]=new OleDbParameter("@ddate_created",DateTime.Now.ToString());
			prParams[2]=new OleDbParameter("@vsys_schedule_name",strTaskName);
			prParams[3]=new OleDbParameter("@vcomments",txtComments.Text);
			Utility.ExecuteSql(ref cnn,ref txD,"Insert into tbl_jobs(vjob_name,ddate_created,vdel_status,vsys_schedule_name,vcomments) Values(?,?,'0',?,?)",ref prParams);
			// The new job's id is taken as the largest njob_id, read inside the same transaction
			// right after the insert.
			int nJobId=Convert.ToInt32(Utility.ExecuteScalar(ref cnn,ref txD,"Select max(njob_id) from tbl_jobs"));
			foreach(ListViewItem vwItem in lvwSources.Items)
			{
				prParams=new OleDbParameter[7];
				prParams[0]=new OleDbParameter("@njob_id",nJobId);
				prParams[1]=new OleDbParameter("@vname",strName);
				prParams[2]=new OleDbParameter("@vsource",vwItem.Text);
				// Folders are stored as "D" and files as "F". A web job stores an empty
				// destination and "W", a local one "L". Single copy is "O" and a new copy each
				// time is "N".
				prParams[3]=new OleDbParameter("@vsource_type",vwItem.SubItems[1].Text.Equals("Folder")?"D":"F");
				prParams[4]=new OleDbParameter("@vdestination",rdLocal.Checked?txtDestination.Text.Trim():"");
				prParams[5]=new OleDbParameter("@vdest_type",rdLocal.Checked?"L":"W");
				prParams[6]=new OleDbParameter("@voverwrite",rdSingle.Checked?"O":"N");
				Utility.ExecuteSql(ref cnn,ref txD,"Insert into tbl_jobdetails(njob_id,vname,vsource,vsource_type,vdestination,vdest_type,voverwrite,vinit_status,vdel_status) Values(?,?,?,?,?,?,?,'O','0')",ref prParams);
			}
			if(!strType.Equals("None"))
			{
				// Fields that do not apply to the schedule type keep "" or 0.
				prParams=new OleDbParameter[7];
				prParams[0]=new OleDbParameter("@njob_id",nJobId);
				prParams[1]=new OleDbParameter("@vschedule_type",strType);
				prParams[2]=new OleDbParameter("@dstart_date",strDate);
				prParams[3]=new OleDbParameter("@vstart_time",strTime);
				prParams[4]=new OleDbParameter("@vweek_days",strDays);
				prParams[5]=new OleDbParameter("@nmonth_day",nDay);
				prParams[6]=new OleDbParameter("@vmonths",strMonths);
				Utility.ExecuteSql(ref cnn,ref txD,"Insert into tbl_schedule(njob_id,vschedule_type,dstart_date,vstart_time,vweek_days,nmonth_day,vmonths) Values(?,?,?,?,?,?,?)",ref prParams);
			}
			txD.Commit();
			cnn.Close();
		}

		private void btCreate_Click(object sender, System.EventArgs e)
		{
			if(isValidJob())
			{
				bool bSaved=false;
				this.Cursor=Cursors.WaitCursor;
				// The thread runs alongside saveJob and is aborted afterwards, whether or not the
				// save succeeded.
				clsCreateJobUpdate up=new clsCreateJobUpdate(this);
				up.m_thread.Start();
				// Any exception from saveJob, including from the scheduled task, leaves bSaved
				// false, so the error message shows and the form stays open.
				try
				{
					saveJob();
					bSaved=true;
				}
				catch(Exception)
				{
				}
				up.m_thread.Abort();
				this.Cursor=Cursors.Default;
				if(bSaved)
				{
					MessageBox.Show("The job has been created successfully.");
					// Closing raises Closed, which reloads and shows the main form.
					this.Close();
				}
				else
					MessageBox.Show("Error in process. The job could not be created.");
			}
		}

		private void btCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void frmCreateJob_Closed(object sender, System.EventArgs e)
		{
			// With no parent set, closing reloads nothing.
			if(ParentForm!=null)
			{
				ParentForm.loadJobs();
				ParentForm.Show();
			}
		}
	}
}
