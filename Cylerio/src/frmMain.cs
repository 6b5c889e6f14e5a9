/*
 * Hosts the program's entry point and its main window, which lists backup jobs and opens the forms
 * and the external process that act on them. Main shows a splash for a fixed time and reads the
 * single user row into static fields. It runs the setup form before this window unless the stored
 * status is I. The window fills its list from tbl_jobs and hides itself while the create, view,
 * restore and delete dialogs run. For web jobs a manual backup first checks the account with the
 * server, then runs Backup.exe on a worker thread while progress threads keep the screen moving.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.IO;
using System.Diagnostics;
using System.Management;
using System.Net;
using System.Collections.Specialized;
using Cylerio.core;
using TaskScheduler;
using Microsoft.Win32;
using System.Web;
namespace Cylerio
{
	/// <summary>
	/// This class defines the basic user interface of the application.
	/// </summary>
	public class frmMain : System.Windows.Forms.Form
	{
		#region private controls

		/// <summary>
		/// Top-level menus are menuItem1 (Main), menuItem6 (Actions) and menuItem2 (Register).
		/// Under Register, mnRegOnline opens the registration page, menuItem4 opens help, menuItem5
		/// is a separator, menuItem7 shows the About box and menuItem3 checks for updates.
		/// </summary>
		private System.Windows.Forms.MainMenu menu_main;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem6;
		/// <summary>
		/// A plain Panel, whatever its name, holding the five job buttons along the bottom of the
		/// form.
		/// </summary>
		private System.Windows.Forms.Panel groupBox1;
		private System.Windows.Forms.Button btCreateNew;
		private System.Windows.Forms.Button btView;
		private System.Windows.Forms.Button btRestore;
		public System.Windows.Forms.MenuItem mnReinit;
		private System.Windows.Forms.MenuItem mnExit;
		private System.Windows.Forms.MenuItem mnBackup;
		private System.Windows.Forms.MenuItem mnRestore;
		public System.Windows.Forms.MenuItem mnSetup;
		/// <summary>
		/// Two columns, job name and creation date, rebuilt by loadJobs. Multiple selection is left
		/// on, so every job action checks that exactly one row is selected.
		/// </summary>
		private System.Windows.Forms.ListView lvwJobs;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem menuItem7;
		public System.Windows.Forms.MenuItem mnRegOnline;
		private System.Windows.Forms.Button btDelete;
		/// <summary>
		/// Right-hand help text. Each button's MouseEnter swaps in its own text, and moving over
		/// the form puts back the general description.
		/// </summary>
		private System.Windows.Forms.Label lblMessage;
		private System.Windows.Forms.Button btBackup;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.ComponentModel.Container components = null;
		#endregion
		#region constructor
		/// <summary>
		/// This constructor initialises all defined controls and sets the state according to existence of user account.
		/// </summary>
		public frmMain()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// The list is filled before the menu state is set, so a database failure here throws
			// out of the constructor and is reported by the catch in Main.
			loadJobs();
			if(pubStatus.Equals("I"))
			{
				mnSetup.Enabled = false;
				mnReinit.Enabled = true;
				mnRegOnline.Enabled = false;
			}
			else
			{
				mnSetup.Enabled=true;
				if(pubStatus.Equals("U"))
					mnRegOnline.Enabled=false;
				else
					mnRegOnline.Enabled=true;
			}
		}
		#endregion
		#region protected methods
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer-owned components are disposed only on an explicit dispose; the base form
			// then releases its window.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion
		#region private methods
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmMain));
			this.menu_main = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.mnSetup = new System.Windows.Forms.MenuItem();
			this.mnReinit = new System.Windows.Forms.MenuItem();
			this.mnExit = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.mnBackup = new System.Windows.Forms.MenuItem();
			this.mnRestore = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.mnRegOnline = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.groupBox1 = new System.Windows.Forms.Panel();
			this.btBackup = new System.Windows.Forms.Button();
			this.btDelete = new System.Windows.Forms.Button();
			this.btRestore = new System.Windows.Forms.Button();
			this.btView = new System.Windows.Forms.Button();
			this.btCreateNew = new System.Windows.Forms.Button();
			this.lvwJobs = new System.Windows.Forms.ListView();
			this.lblMessage = new System.Windows.Forms.Label();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// menu_main
			// 
			this.menu_main.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {			this.menuItem1,			this.menuItem6,			this.menuItem2});
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {			this.mnSetup,			this.mnReinit,			this.mnExit});
			this.menuItem1.Text = "&Main";
			// 
			// mnSetup
			// 
			this.mnSetup.Index = 0;
			this.mnSetup.Text = "&Configure your web account";
			this.mnSetup.Click += new System.EventHandler(this.mnSetup_Click);
			// 
			// mnReinit
			// 
			this.mnReinit.Index = 1;
			this.mnReinit.Text = "&Reconfigure web account";
			this.mnReinit.Click += new System.EventHandler(this.mnReinit_Click);
			// 
			// mnExit
			// 
			this.mnExit.Index = 2;
			this.mnExit.Text = "E&xit";
			this.mnExit.Click += new System.EventHandler(this.mnExit_Click);
			// 
			// menuItem6
			// 
			this.menuItem6.Index = 1;
			this.menuItem6.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {			this.mnBackup,			this.mnRestore});
			this.menuItem6.Text = "&Actions";
			// 
			// mnBackup
			// 
			this.mnBackup.Index = 0;
			this.mnBackup.Text = "&Backup Job";
			this.mnBackup.Click += new System.EventHandler(this.mnBackup_Click);
			// 
			// mnRestore
			// 
			this.mnRestore.Index = 1;
			this.mnRestore.Text = "&Restore Job";
			this.mnRestore.Click += new System.EventHandler(this.mnRestore_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 2;
			this.menuItem2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {			this.mnRegOnline,			this.menuItem4,			this.menuItem5,			this.menuItem7,		this.menuItem3});
			this.menuItem2.Text = "Re&gister";
			// 
			// mnRegOnline
			// 
			this.mnRegOnline.Index = 0;
			this.mnRegOnline.Text = "Register &Online";
			this.mnRegOnline.Click += new System.EventHandler(this.menuItem3_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 1;
			this.menuItem4.Text = "&Help";
			this.menuItem4.Click += new System.EventHandler(this.menuItem4_Click);
			// 
			// menuItem5
			// 
			this.menuItem5.Index = 2;
			this.menuItem5.Text = "-";
			// 
			// menuItem7
			// 
			this.menuItem7.Index = 3;
			this.menuItem7.Text = "About Cylerio";
			this.menuItem7.Click += new System.EventHandler(this.menuItem7_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {			this.btBackup,			this.btDelete,			this.btRestore,			this.btView,			this.btCreateNew});
			this.groupBox1.Location = new System.Drawing.Point(18, 384);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(440, 48);
			this.groupBox1.TabIndex = 2;
			this.groupBox1.Paint += new System.Windows.Forms.PaintEventHandler(this.groupBox1_Paint);
			// 
			// btBackup
			// 
			this.btBackup.BackColor = System.Drawing.Color.Transparent;
			this.btBackup.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btBackup.Location = new System.Drawing.Point(351, 14);
			this.btBackup.Name = "btBackup";
			this.btBackup.Size = new System.Drawing.Size(80, 24);
			this.btBackup.TabIndex = 5;
			this.btBackup.Text = "Backup Job";
			this.btBackup.Click += new System.EventHandler(this.btBackup_Click);
			this.btBackup.MouseEnter += new System.EventHandler(this.btBackup_MouseEnter);
			// 
			// btDelete
			// 
			this.btDelete.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btDelete.Location = new System.Drawing.Point(270, 14);
			this.btDelete.Name = "btDelete";
			this.btDelete.Size = new System.Drawing.Size(79, 24);
			this.btDelete.TabIndex = 4;
			this.btDelete.Text = "Delete Job";
			this.btDelete.Click += new System.EventHandler(this.btDelete_Click);
			this.btDelete.MouseEnter += new System.EventHandler(this.btDelete_MouseEnter);
			// 
			// btRestore
			// 
			this.btRestore.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btRestore.Location = new System.Drawing.Point(193, 14);
			this.btRestore.Name = "btRestore";
			this.btRestore.Size = new System.Drawing.Size(75, 24);
			this.btRestore.TabIndex = 2;
			this.btRestore.Text = "Restore Job";
			this.btRestore.Click += new System.EventHandler(this.btRestore_Click);
			this.btRestore.MouseEnter += new System.EventHandler(this.btRestore_MouseEnter);
			// 
			// btView
			// 
			this.btView.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btView.Location = new System.Drawing.Point(108, 14);
			this.btView.Name = "btView";
			this.btView.Size = new System.Drawing.Size(83, 24);
			this.btView.TabIndex = 1;
			this.btView.Text = "View Job";
			this.btView.Click += new System.EventHandler(this.btView_Click);
			this.btView.MouseEnter += new System.EventHandler(this.btView_MouseEnter);
			// 
			// btCreateNew
			// 
			this.btCreateNew.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btCreateNew.Location = new System.Drawing.Point(11, 14);
			this.btCreateNew.Name = "btCreateNew";
			this.btCreateNew.Size = new System.Drawing.Size(95, 24);
			this.btCreateNew.TabIndex = 0;
			this.btCreateNew.Text = "Create New Job";
			this.btCreateNew.Click += new System.EventHandler(this.btCreateNew_Click);
			this.btCreateNew.MouseEnter += new System.EventHandler(this.btCreateNew_MouseEnter);
			// 
			// lvwJobs
			// 
			this.lvwJobs.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lvwJobs.GridLines = true;
			this.lvwJobs.Location = new System.Drawing.Point(40, 64);
			this.lvwJobs.Name = "lvwJobs";
			this.lvwJobs.Size = new System.Drawing.Size(400, 304);
			this.lvwJobs.TabIndex = 3;
			this.lvwJobs.View = System.Windows.Forms.View.Details;
			this.lvwJobs.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lvwJobs_KeyDown);
			this.lvwJobs.DoubleClick += new System.EventHandler(this.lvwJobs_DoubleClick);
			this.lvwJobs.SelectedIndexChanged += new System.EventHandler(this.lvwJobs_SelectedIndexChanged);
			// 
			// lblMessage
			// 
			this.lblMessage.BackColor = System.Drawing.Color.Transparent;
			this.lblMessage.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this.lblMessage.Location = new System.Drawing.Point(496, 40);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new System.Drawing.Size(144, 400);
			this.lblMessage.TabIndex = 4;
			this.lblMessage.Text = "A \'Job\' is a basic backup task in CyleRio. A Job defines what, where and when" +
				" to backup.Use \'Create New Job\' to create a backup task and schedule it. You can" +
				" create local/web jobs based on the destination you choose. To create web jobs y" +
				"ou must register with CyleRio site. You can register with  CyleRio site by" +
				" following                     Register -> Register Online.";
			this.lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 4;
			this.menuItem3.Text = "Check For Updates";
			this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click_1);
			// 
			// frmMain
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.White;
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size(650, 491);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {			this.lblMessage,			this.lvwJobs,			this.groupBox1});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Menu = this.menu_main;
			this.Name = "frmMain";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Cylerio";
			this.Activated += new System.EventHandler(this.frmMain_Activated);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.frmMain_MouseMove);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
		#region static declarations
		/// <summary>
		/// A value of Y makes the next activation of this form open the registration page once;
		/// frmMain_Activated puts it back to D.
		/// </summary>
		public static string regStatus="D";
		/// <summary>
		/// A static member to to contain the status of the registration.
		/// </summary>
		public static string pubStatus="O";
		/// <summary>
		/// Used to store the status of the backup process.
		/// </summary>
		public static string threadStatus="D";
		/// <summary>
		/// The job that the backup thread runs, taken from the list before it starts.
		/// </summary>
		private string strBackupJob="";
		/// <summary>
		/// Used to store the global user name
		/// </summary>
		public static string pubUserName=null;
		/// <summary>
		/// Used to store the global user password.
		/// </summary>
		public static string pubPassword=null;
		/// <summary>
		/// Used to store the global encrypted user name
		/// </summary>
		public static string pubLinux=null;
		/// <summary>
		/// Used to handle the splash screen display
		/// </summary>
		private static frmSplash f=null;
		/// <summary>
		/// Tick limit for screenUpdate, set by Main just before that thread starts. f must also be
		/// assigned first, since screenUpdate calls Update on it.
		/// </summary>
		private static int cnt=0;
		/// <summary>
		/// Entry Point of the application
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// The splash is shown and painted on the main thread before any worker starts, so it
			// is already visible during the fixed wait.
			frmSplash fS=new frmSplash();
			fS.Show();
			fS.Update();
			// Log cleanup runs alongside the splash and is never joined. As a foreground thread,
			// it keeps the process alive until it finishes.
			Thread thDeleteLog=new Thread(new ThreadStart(deleteLog));
			thDeleteLog.Start();
			Thread thSplashScreen=new Thread(new ThreadStart(screenUpdate));
			f=fS;
			cnt=10;
			thSplashScreen.Start();
			// Join blocks the main thread for the whole splash period, about 5.5 seconds with cnt
			// at 10, however quickly anything else is ready.
			thSplashScreen.Join();
			fS.Close();
			OleDbConnection cnn;
			try
			{
				cnn=Utility.OpenConnection();
				string strSQL="";
				// Only the first row of tbl_user_details is read. Column 1 is the user name, 2 the
				// password, 3 the value kept in pubLinux and 4 the status letter.
				OleDbDataReader dr=Utility.GetReader(ref cnn,"Select * from tbl_user_details",null);
				if(dr.Read())
				{
					string ustat=dr.GetString(4);
					if(ustat.Equals("I"))
					{
						pubStatus="I";
						pubUserName=dr.GetString(1);
						pubPassword=dr.GetString(2);
						pubLinux=dr.GetString(3);
						dr.Close();
						cnn.Close();
						Application.Run(new frmMain());
					}
					else
					{
						if(ustat.Equals("U"))
						{
							pubStatus="U";
							pubUserName=dr.GetString(1);
							pubPassword=dr.GetString(2);
						}
						dr.Close();
						cnn.Close();
						// Application.Run returns when the setup form closes; only then does a
						// second message loop start for the main window.
						Application.Run(new frmSetup());
						Application.Run(new frmMain());
					}
				}
				else
				{
					dr.Close();
					// With no user row yet, one is created with id 1 and the current time, stored
					// as text, as both the download and first-use dates, before setup runs.
					strSQL="Insert into tbl_user_details(nuser_id,ddate_download,ddate_first_use) Values(?,?,?)";
					OleDbTransaction txD=null;
					OleDbParameter[] prParams=new OleDbParameter[3];
					prParams[0]=new OleDbParameter("@intUserId",1);
					prParams[1]=new OleDbParameter("@ddate_download",DateTime.Now.ToString());
					prParams[2]=new OleDbParameter("@ddate_first_use",DateTime.Now.ToString());
					Utility.ExecuteSql(ref cnn,ref txD,strSQL,ref prParams);
					cnn.Close();
					Application.Run(new frmSetup());
					Application.Run(new frmMain());
				}
			}
			catch(Exception ex)
			{
				// Any failure here ends up in this catch, including one thrown inside either
				// form's message loop. The details go to ErrorList.txt, together with whether the
				// database file exists.
				MessageBox.Show("Error in process.");
				sendErrorList("Error in process." + ex.ToString());
				try
				{
					System.IO.FileInfo fInfo;
					fInfo=new FileInfo(Settings.Database);
					if(fInfo.Exists)
						sendErrorList("DB File Exists");
					else
						sendErrorList("No DB file found.");
					fInfo=null;
				}
				catch(Exception eq)
				{
					sendErrorList("Cannot access DB file . " + eq.ToString());
				}
			}
		}
		#endregion
		#region private static methods
		/// <summary>
		/// Used for reporting error messages to a text file.
		/// </summary>
		/// <param name="strLog">String containing the message to report.</param>
		private static void sendErrorList(string strLog)
		{
			try
			{
				// FileMode.Append creates ErrorList.txt in the startup folder when it is missing
				// and adds each message as a new line at the end.
				FileStream fS=new FileStream(Application.StartupPath + "\\ErrorList.txt",FileMode.Append,FileAccess.Write);
				StreamWriter wtr=new StreamWriter(fS);
				wtr.WriteLine(strLog);
				wtr.Close();
				fS.Close();
			}
			catch(Exception)
			{
				// If the file cannot be written, the message is shown to the user instead.
				MessageBox.Show("Cannot log " + strLog);
			}
		}

		/// <summary>
		/// Used to delete the log files of the application that are more than 2 weeks old.
		/// </summary>
		private static void deleteLog()
		{
			try
			{
				// A missing log folder makes GetFiles throw, which the outer catch swallows.
				DirectoryInfo dInfo=new DirectoryInfo(Application.StartupPath + "\\log");
				FileInfo[] fInfo=dInfo.GetFiles();
				foreach(FileInfo fItem in fInfo)
				{
					try
					{
						// The cutoff is fourteen days before now, by last write time. For example,
						// a file last written 15 days ago is deleted and one written 13 days ago
						// is kept. Each delete has its own catch, so one locked file does not stop
						// the rest.
						if(fItem.LastWriteTime<DateTime.Now.AddDays(-14))
							fItem.Delete();
					}
					catch(Exception){}
				}
			}
			catch(Exception){}
		}

		/// <summary>
		/// Used to update the splash screen with a timeout.
		/// </summary>
		private static void screenUpdate()
		{
			bool bFlag=true; 
			int j=0;
			while(bFlag)
			{
				f.Update();
				Thread.Sleep(500);
				// The counter is incremented before the test, so with cnt at 10 the loop stops
				// when j reaches 11, after 11 repaints half a second apart.
				if((++j)>cnt)
					bFlag=false;
			}
		}
		#endregion
		#region event handler methods
		/// <summary>
		/// Used to display help text on the left corner of the screen when the mouse cursor moves on the main form screen.
		/// </summary>
		/// <param name="sender">Object that is passed to the event handler</param>
		/// <param name="e">Arguments to the event handler</param>
		private void frmMain_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Puts back the general help text that the buttons' MouseEnter handlers replace; it is
			// the same string the label starts with.
			lblMessage.Text="A 'Job' is a basic backup task in CyleRio. A Job defines what, where and when to backup.Use 'Create New Job' to create a backup task and schedule it. You can create local/web jobs based on the destination you choose. To create web jobs you must register with CyleRio site. You can register with  CyleRio site by following                     Register -> Register Online.";
		}

		/// <summary>
		/// This is triggered when the main screen is activated.
		/// </summary>
		/// <param name="sender">Object that is passed to the event handler</param>
		/// <param name="e">Arguments to the event handler</param>
		private void frmMain_Activated(object sender, System.EventArgs e)
		{
			if(!pubStatus.Equals("I") && !pubStatus.Equals("U") && regStatus.Equals("Y"))
			{
				regStatus="D";
				this.menuItem3_Click(this.mnRegOnline,new EventArgs());
			}
			else
				lvwJobs.Focus();
		}

		private void btCreateNew_MouseEnter(object sender, System.EventArgs e)
		{
			lblMessage.Text="To create a new job click 'Create New Job'.";
		}

		private void btCreateNew_Click(object sender, System.EventArgs e)
		{
			// The create-job dialog is modal and gets this form as its ParentForm; the main window
			// stays hidden while it runs.
			frmCreateJob fp=new frmCreateJob();
			fp.ParentForm=this;
			this.Hide();
			fp.ShowDialog();
		}
		
		public static void loadTest()
		{
		}
		public void loadJobs()
		{
			string[] rowValue=new string[2];
			ListViewItem vwItem;
			// Clear removes columns as well as items, which is why both columns are added again on
			// every call.
			lvwJobs.Clear();
			lvwJobs.HeaderStyle=ColumnHeaderStyle.Nonclickable;
			lvwJobs.Columns.Add("Job",297,HorizontalAlignment.Left);
			lvwJobs.Columns.Add("Date",102,HorizontalAlignment.Left);
			OleDbConnection cnnConn=Utility.OpenConnection();
			OleDbParameter[] prParam=null;
			// Only jobs whose vdel_status is '0' are listed, newest first.
			OleDbDataReader dbReader=Utility.GetReader(ref cnnConn ,"Select vjob_name,ddate_created from tbl_jobs where vdel_status='0' Order BY ddate_created DESC",prParam);
			while(dbReader.Read())
			{
				rowValue[0]=dbReader.GetString(0);
				// The date column shows only the short-date part of ddate_created.
				rowValue[1]=dbReader.GetDateTime(1).ToShortDateString();
				vwItem=new ListViewItem(rowValue);
				lvwJobs.Items.Add(vwItem);
			}
			dbReader.Close();
			cnnConn.Close();
		}

		private void btView_MouseEnter(object sender, System.EventArgs e)
		{
			lblMessage.Text="Select a job from the Job List and  Click 'View Job' to view the details of the selected job. You can view the Source, Destination, Schedule and Comments.";
		}

		private void btView_Click(object sender, System.EventArgs e)
		{
			// Exactly one selected row is required; its text is the job name passed to the view
			// form.
			int count=lvwJobs.SelectedItems.Count;
			if(count>1)
				MessageBox.Show("Please select only one job at a time.");
			else if(count==0)
				MessageBox.Show("Please select atleast one job.");
			else
			{
				frmView fv=new frmView(lvwJobs.SelectedItems[0].Text);
				fv.ParentForm=this;
				this.Hide();
				fv.ShowDialog();
			}
		}

		private void mnExit_Click(object sender, System.EventArgs e)
		{
			// Disposing the main form ends the Application.Run loop Main started for it, which
			// lets Main return.
			this.Dispose();
		}

		private void btRestore_MouseEnter(object sender, System.EventArgs e)
		{
			lblMessage.Text="Select a job from the Job List and  Click 'Restore Job' to restore the selected job.";
		}

		private void btRestore_Click(object sender, System.EventArgs e)
		{
			// Same one-row rule as View; the restore form receives this form through ParentMain
			// rather than ParentForm.
			int count=lvwJobs.SelectedItems.Count;
			if(count>1)
				MessageBox.Show("Please select only one job at a time.");
			else if(count==0)
				MessageBox.Show("Please select atleast one job.");
			else
			{
				frmRestore fR=new frmRestore(lvwJobs.SelectedItems[0].Text);
				fR.ParentMain=this;
				this.Hide();
				fR.ShowDialog();
			}
		}

		private void menuItem3_Click(object sender, System.EventArgs e)
		{
			// First tries the browser found in the registry, with the URL as its argument. If
			// finding or starting it throws, the URL is handed to the shell. If that also fails,
			// the address is shown so the user can open it by hand.
			Process browserObj=new Process();
			browserObj.EnableRaisingEvents=false;
			browserObj.StartInfo.UseShellExecute=true;
			try
			{
				browserObj.StartInfo.FileName=frmMain.getDefaultBrowser();
				browserObj.StartInfo.Arguments=Settings.RegisterUrl;
				browserObj.Start();
			}
			catch(Exception)
			{
				try			
				{
					Process.Start(Settings.RegisterUrl);
				}catch(Exception)
				{
					MessageBox.Show("Failed to open the following url for registration. Please open the url "+Settings.RegisterUrl + " for registration and buying space.");
				}
			}
		}

		private void mnReinit_Click(object sender, System.EventArgs e)
		{
			// Reconfiguration runs as a modal dialog over the main window, which stays visible.
			frmReinit fr=new frmReinit();
			fr.ParentForm=this;
			fr.ShowDialog();
		}

		private void menuItem8_Click(object sender, System.EventArgs e)
		{
		}

		private void mnBackup_Click(object sender, System.EventArgs e)
		{
			backupMain();
		}

		/// <summary>
		/// Reads the default open command for the HTTP class, strips the quotes, lower-cases it and
		/// cuts everything after the last .exe. For example, "C:\Apps\Web.exe" -- "%1" becomes
		/// c:\apps\web.exe -- %1 and then c:\apps\web.exe. A missing key throws here; both callers
		/// catch that and fall back to the shell.
		/// </summary>
		public static string getDefaultBrowser()
		{
			string browser=String.Empty;
			RegistryKey key=null;
			try 
			{
				key=Registry.ClassesRoot.OpenSubKey(@"HTTP\shell\open\command",false);
				browser=key.GetValue(null).ToString().ToLower().Replace("\"","");
				if(!browser.EndsWith("exe"))
					browser=browser.Substring(0,browser.LastIndexOf(".exe")+4);
			}
			finally
			{
				// The key is closed even when reading its value throws.
				if(key!=null) key.Close();
			}
			return browser;
		}

		private void backupMain()
		{
			OleDbConnection cnn=null;
			try
			{
				string strWebCheck=Settings.WebUrl + "isuserpaid.php";
				// Checks run in order: exactly one selection, then the job's destination type. A
				// local job (L) skips every server check.
				int count=lvwJobs.SelectedItems.Count;
				if(count>1)
					MessageBox.Show("Please select only one job at a time.");
				else if(count==0)
					MessageBox.Show("Please select atleast one job.");
				else
				{
					string strMsg="";
					bool bFlag=true;
					cnn=Utility.OpenConnection();
					OleDbParameter[] prParams=new OleDbParameter[1];
					prParams[0]=new OleDbParameter("@vname",lvwJobs.SelectedItems[0].Text);
					// Looks up vdest_type for the selected job; a job with no details row is
					// reported as 'No details found!'.
					OleDbDataReader dbReader=Utility.GetReader(ref cnn,"Select vdest_type from tbl_jobdetails where vname=?",prParams);
					if(dbReader.Read())
					{
						if(dbReader.GetString(0).Equals("L"))
						{
							dbReader.Close();
							bFlag=true;
						}
						else
						{
							dbReader.Close();
							dbReader=Utility.GetReader(ref cnn,"Select * from tbl_user_details",null);
							if(dbReader.Read())
							{
								// Web jobs need the user row and Utility.checkForFiles to pass
								// before the server is asked. The name and password from columns 1
								// and 2 are posted as user and p.
								if(Utility.checkForFiles())
								{
									//Check with server if registered
									WebClient client=new WebClient();
									NameValueCollection postData=new NameValueCollection();
									postData.Add("user",dbReader.GetString(1));
									postData.Add("p",dbReader.GetString(2));
									byte[] responseArray=client.UploadValues(strWebCheck,"POST",postData);
									string strResp=System.Text.Encoding.ASCII.GetString(responseArray);
									// Only a reply starting with O counts as a configured account.
									// An empty reply throws on index 0 and is reported by the
									// outer catch as a possible connection problem.
									if(strResp[0]=='O')
										bFlag=true;
									else
									{
										bFlag=false;
										strMsg="Web based backup cannot be completed since your account is not configured in the web server.";
									}
								}
								else
								{
									bFlag=false;
									strMsg="Configuration files missing from the system. Please install a new copy of the application and try 'Reconfigure web account' from main menu.";
								}
							}
							else
							{
								bFlag=false;
								strMsg="User details not present.Please try the 'reconfigure' option.";
							}
							dbReader.Close();
						}
					}
					else
					{
						bFlag=false;
						strMsg="No details found!";
					}
					// The connection is closed before any backup starts; the worker opens its own.
					cnn.Close();
					if(bFlag)
					{
						// The progress form and two helper threads start before the backup thread,
						// so the screen keeps updating while Backup.exe runs.
						frmProgress fM=new frmProgress();
						fM.Show();
						fM.Update();
						clsProgress progObj=new clsProgress(fM);
						progObj.m_thread.Start();
						clsMainUpdate mainThread=new clsMainUpdate(this);
						mainThread.m_thread.Start();
						fM.Update();
						// strBackupJob must be set before the worker starts, because backupLocal
						// reads it on that thread instead of reading the list view.
						strBackupJob=lvwJobs.SelectedItems[0].Text;
						Thread backupThread=new Thread(new ThreadStart(this.backupWorker));
						backupThread.Start();
						Utility.waitForThread(backupThread,this);
					
						// After the wait returns, the bar is forced to full and both helper
						// threads are stopped with Abort. Only the progress thread is waited for
						// before the result is shown.
						fM.progressBar1.Value=fM.progressBar1.Maximum;
						progObj.m_thread.Abort();
						Utility.waitForThread(progObj.m_thread,this);
						mainThread.m_thread.Abort();
						// Every path through backupWorker writes threadStatus, so the value read
						// here belongs to this run.
						if(threadStatus.Equals("S"))
							MessageBox.Show("This job has been backed up!");
						else
							MessageBox.Show("There has been some error in the backup process!");
						fM.Dispose();
					}
					else
						MessageBox.Show(strMsg);
				}
			}
			catch(Exception)
			{
				if(cnn!=null)
					cnn.Close();
				MessageBox.Show("Error in process. One possible could be non-availability of internet connection.");
			}
		}

		/// <summary>
		/// Runs backupLocal on the backup thread; a failure there counts as a failed backup.
		/// </summary>
		private void backupWorker()
		{
			try
			{
				backupLocal();
			}
			catch(Exception)
			{
				threadStatus="F";
			}
		}

		private void backupLocal()
		{	
			// Handles web and local jobs alike: it looks up the job's details row by name and runs
			// Backup.exe from the startup folder for it.
			OleDbConnection conn=Utility.OpenConnection();
			OleDbParameter[] prPram=new OleDbParameter[1];
			prPram[0]=new OleDbParameter("@vname",strBackupJob);
			string strSQL=
				@"Select njob_det_id,njob_id,vname,vsource,vsource_type,
					vdestination,vdest_type,vactual_copy,voverwrite,vinit_status 
					from tbl_jobdetails where vname=?";
			OleDbDataReader dbReader=Utility.GetReader(ref conn,strSQL,prPram);
			if(dbReader.Read())
			{
				Process backupLocalObj=new Process();
				backupLocalObj.EnableRaisingEvents=false;
				backupLocalObj.StartInfo.CreateNoWindow=true;
				backupLocalObj.StartInfo.UseShellExecute=true;
				backupLocalObj.StartInfo.WindowStyle=ProcessWindowStyle.Hidden;
				backupLocalObj.StartInfo.FileName=Application.StartupPath+"\\Backup.exe";
				// The job name is quoted, since it may hold spaces.
				if(dbReader.GetString(6).Equals("W"))
					backupLocalObj.StartInfo.Arguments="\""+strBackupJob.Trim()+"\" W B";
				else
					backupLocalObj.StartInfo.Arguments="\""+strBackupJob.Trim()+"\" L B";
				backupLocalObj.Start();
				// The worker blocks until Backup.exe exits. Exit code 0 is the only success, and a
				// missing details row also counts as a failure.
				backupLocalObj.WaitForExit();
				threadStatus=backupLocalObj.ExitCode==0 ? "S" : "F";
			}
			else
				threadStatus="F";
			conn.Close();
		}

		private void mnRestore_Click(object sender, System.EventArgs e)
		{
			// Menu counterpart of btRestore_Click, with the same one-row rule.
			int count=lvwJobs.SelectedItems.Count;
			if(count>1)
				MessageBox.Show("Please select only one job at a time.");
			else if(count==0)
				MessageBox.Show("Please select atleast one job.");
			else
			{
				frmRestore fR=new frmRestore(lvwJobs.SelectedItems[0].Text);
				fR.ParentMain=this;
				this.Hide();
				fR.ShowDialog();
			}
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			OleDbConnection cnn=Utility.OpenConnection();
			OleDbParameter[] prParams=null;
			OleDbTransaction tx=null;
			string strSQL="Delete from tbl_user_details";
			Utility.ExecuteSql(ref cnn,ref tx,strSQL,ref prParams);
			strSQL="Delete from tbl_scheduler_old";
			Utility.ExecuteSql(ref cnn,ref tx,strSQL,ref prParams);
			strSQL="Delete from tbl_schedule_log";
			Utility.ExecuteSql(ref cnn,ref tx,strSQL,ref prParams);
			strSQL="Delete from tbl_schedule";
			Utility.ExecuteSql(ref cnn,ref tx,strSQL,ref prParams);
			strSQL="Delete from tbl_jobs";
			Utility.ExecuteSql(ref cnn,ref tx,strSQL,ref prParams);
			strSQL="Delete from tbl_jobprocess";
			Utility.ExecuteSql(ref cnn,ref tx,strSQL,ref prParams);
			strSQL="Delete from tbl_jobdetails";
			Utility.ExecuteSql(ref cnn,ref tx,strSQL,ref prParams);
			strSQL="Delete from tbl_error_log";
			Utility.ExecuteSql(ref cnn,ref tx,strSQL,ref prParams);
		}

		private void button1_Click_1(object sender, System.EventArgs e)
		{
		}

		private void mnSetup_Click(object sender, System.EventArgs e)
		{
			// Setup opens modally, with a reference back to this form in fM.
			frmSetup fS=new frmSetup();
			fS.fM=this;
			fS.ShowDialog();
		}

		private void btDelete_MouseEnter(object sender, System.EventArgs e)
		{
			lblMessage.Text="A job can be deleted by selecting the job and clicking 'Delete Job'. You can either delete the entire job along with the data or delete a specific backup created by the job.";
		}

		private void btDelete_Click(object sender, System.EventArgs e)
		{
			int count=lvwJobs.SelectedItems.Count;
			if(count>1)
				MessageBox.Show("Please select only one job at a time.");
			else if(count==0)
				MessageBox.Show("Please select atleast one job.");
			else
			{
				// Delete is handed to frmDelete with the job name trimmed, unlike View and
				// Restore, which pass the text as shown.
				frmDelete fd=new frmDelete(lvwJobs.SelectedItems[0].Text.Trim());
				fd.ParentMain=this;
				this.Hide();
				fd.ShowDialog();
			}
		}

		private void deleteJob(string strJobName)
		{
			string strWebDel=Settings.WebUrl + "deletejob.php";
			DialogResult dResult=MessageBox.Show("Are you sure you want to delete this job?","Cylerio::Delete Job",MessageBoxButtons.YesNo,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button2); 
			if(dResult==DialogResult.Yes)
			{
				OleDbConnection cnnConn=Utility.OpenConnection();
				OleDbParameter[] prParams=new OleDbParameter[1];
				string strSchdName="";
				string strSQL;
				strSQL=@"Select vsys_schedule_name,vdel_status from tbl_jobs where 
							vjob_name=?";
				prParams[0]=new OleDbParameter("@vname",strJobName);
				OleDbTransaction txD=null;
				OleDbDataReader dbReader=Utility.GetReader(ref cnnConn,strSQL,prParams);
				if(dbReader.Read())
					strSchdName=dbReader.GetString(0).Trim();
				dbReader.Close();
				//If the job contains server files notify them
				try
				{
					prParams[0]=new OleDbParameter("@vname",strJobName);
					strSQL="Select vdest_type,voverwrite from tbl_jobdetails where vname=?";
					dbReader=Utility.GetReader(ref cnnConn,strSQL,prParams);
					if(dbReader.Read())
					{
						if(dbReader.GetString(0).Equals("W"))
						{
							WebClient client=new WebClient();
							NameValueCollection postData=new NameValueCollection();
							postData.Add("user",pubLinux);
							postData.Add("jobname",strJobName);
							postData.Add("ow",dbReader.GetString(1));
							byte[] responseArray=client.UploadValues(strWebDel,"POST",postData);
							string strResp=System.Text.Encoding.ASCII.GetString(responseArray);
							if(strResp[0]!='O')
							{
								MessageBox.Show("Cannot delete job from the server.Try again.");
								dbReader.Close();
								cnnConn.Close();
								return;
							}
						}
					}
					dbReader.Close();
				}
				catch(Exception)
				{
					MessageBox.Show("Error in communicating with the server.Please make sure your connection is intact.");
					if(!dbReader.IsClosed)
						dbReader.Close();
					cnnConn.Close();
					return;
				}
				
				//if scheduled remove the scheduled task
				if(strSchdName.Length > 0)
				{
					try
					{
						Scheduler objScheduler=new Scheduler();
						objScheduler.Tasks.Delete(strSchdName);
					}
					catch(Exception)
					{
					}
				}
				txD=cnnConn.BeginTransaction();
			 	strSQL="Update tbl_jobs set vdel_status='1' where vjob_name=?";
				prParams[0]=new OleDbParameter("@vname",strJobName);
				Utility.ExecuteSql(ref cnnConn,ref txD ,strSQL,ref prParams);
				strSQL="Update tbl_jobdetails set vdel_status='1' where vname=?";
				prParams[0]=new OleDbParameter("@vname",strJobName);
				Utility.ExecuteSql(ref cnnConn,ref txD ,strSQL,ref prParams);
				txD.Commit();
				cnnConn.Close();
				loadJobs();
			}
		}

		private void menuItem7_Click(object sender, System.EventArgs e)
		{
			about ab=new about();
			ab.ShowDialog();
		}

		private void groupBox1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			
		}

		private void btBackup_MouseEnter(object sender, System.EventArgs e)
		{
			lblMessage.Text="A job can be backed up instantly disregarding its schedule by selecting the job and clicking 'Backup Job' button. The files will be backed up from the source location to the destination you have specified at the time of creation of the job.";
		}

		private void btBackup_Click(object sender, System.EventArgs e)
		{
			// Takes the same path as the Backup Job menu item.
			backupMain();
		}

		private void menuItem4_Click(object sender, System.EventArgs e)
		{
			// Opens cylerio.chm from the startup folder.
			Help.ShowHelp(this , Application.StartupPath + "\\cylerio.chm" , HelpNavigator.Topic);	
		}

		private void lvwJobs_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		}

		private void lvwJobs_DoubleClick(object sender, System.EventArgs e)
		{
			// A double-click behaves like View Job, including the one-row check.
			btView_Click(new object(),new EventArgs());
		}

		private void lvwJobs_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Enter is tested first, so it always means View. Ctrl with V, R, B or D maps to View,
			// Restore, Backup and Delete; other keys do nothing.
			if(e.KeyCode==Keys.Enter || (e.Control && e.KeyCode==Keys.V))
				btView_Click(new object(),new EventArgs());
			else if(e.Control && e.KeyCode==Keys.R)
				btRestore_Click(new object(),new EventArgs());
			else if(e.Control && e.KeyCode==Keys.B)
				btBackup_Click(new object(),new EventArgs());
			else if(e.Control && e.KeyCode==Keys.D)
				btDelete_Click(new object(),new EventArgs());
		}
		#endregion

		private void menuItem3_Click_1(object sender, System.EventArgs e)
		{
			// Posts the cached user name plus the version and patch, each with a space appended,
			// to versionUpdates.php. A reply starting with O opens the download page; any other
			// reply means the version is current. An empty reply or a network error reaches the
			// catch.
			string strWebPatch=Settings.WebUrl+"versionUpdates.php";
			try
			{
				WebClient webClnt=new WebClient();
				NameValueCollection postData=new NameValueCollection();
				postData.Add("user",pubUserName);
				postData.Add("ver",Settings.VersionInfo+" ");
				postData.Add("patch",Settings.PatchInfo+" ");
				byte[] responseArray=webClnt.UploadValues(strWebPatch,"POST",postData);
				string strWebResult=System.Text.Encoding.ASCII.GetString(responseArray);
				if(strWebResult[0]=='O')
				{
					downloadUpdate();
				}
				else
				{
					MessageBox.Show("You are using the latest version of the application.");
				}
			}
			catch(Exception)
			{
				MessageBox.Show("Error in communicating with the server.Please check your connection.");
			}
		}
		public void downloadUpdate()
		{
			// Opens versioninfo.php in the default browser with ver and patch as query values. If
			// that fails, the page is opened through the shell without them. As a last resort, the
			// address is shown to the user.
			Process browserObj=new Process();
			browserObj.EnableRaisingEvents=false;
			browserObj.StartInfo.UseShellExecute=true;
			try
			{
				browserObj.StartInfo.FileName=frmMain.getDefaultBrowser();
				browserObj.StartInfo.Arguments=Settings.WebUrl + "versioninfo.php?ver=" + Settings.VersionInfo + "&patch=" + Settings.PatchInfo;
				browserObj.Start();
			}
			catch(Exception)
			{
				try			
				{
					Process.Start(Settings.WebUrl+"versioninfo.php");
				}catch(Exception)
				{
					MessageBox.Show("Failed to open version information page. Please open the url '" + Settings.WebUrl + "versioninfo.php' in your browser for downloading the latest version of the application.");
				}
			}
		}
	}
}
