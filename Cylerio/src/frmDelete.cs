/*
 * Shows a form for deleting a backup job, either the whole job or one dated copy of its data.
 * loadDates fills the date list from tbl_jobprocess, and the radio buttons decide whether that
 * list is enabled. On Delete, validateDelete checks the choice, then deleteJob removes the backed
 * up data first and the database rows last. Data is removed either from a local folder or from the
 * web server, through ssh-execute.bat. Any early return leaves the local rows in place. After a
 * web deletion, backupDatabase copies the local database up to the server, while a clsDeleteUpdate
 * thread runs alongside.
 */
#region References

using System;
using System.Data;
using System.Data.OleDb;
using System.Diagnostics;
using System.IO;
using System.Runtime;
using System.Text;
using System.Threading;

using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

#endregion

namespace Cylerio
{
	/// <summary>
	/// Summary description for frmDelete. This form provides various options for deleting a job.
	/// </summary>
	public class frmDelete : System.Windows.Forms.Form
	{
		#region Global vaiables
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.RadioButton rdDelComplete;
        private System.Windows.Forms.RadioButton rdDelData;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListBox lstDate;
        private System.Windows.Forms.Button btDelete;
        private System.Windows.Forms.Button btCancel;
        /// <summary>
        /// Holds the job name. Every query and remote command in deleteJob uses its trimmed text as
        /// the job's key.
        /// </summary>
        private System.Windows.Forms.Label lblJob;
        /// <summary>
        /// Group holding the date list. It is enabled only while the copy option is checked, so a
        /// date can be picked only for a single-copy deletion.
        /// </summary>
        private System.Windows.Forms.GroupBox panSub;
        /// <summary>
        /// Set by the caller. frmDelete_Closed shows this form again only when ParentView is null.
        /// </summary>
        public frmMain ParentMain;
        /// <summary>
        /// Set by the caller. When both parents are set, this one takes precedence on close and
        /// cancel.
        /// </summary>
        public frmView ParentView;
        private System.Windows.Forms.Label lblMessage;
        /// <summary>
        /// Progress line. deleteJob rewrites it at each stage and calls Update so the text is
        /// painted while the UI thread is still busy.
        /// </summary>
        private System.Windows.Forms.Label lblStatus;
        private System.ComponentModel.Container components = null;
		#endregion

		#region Constructors and Destructors
		/// <summary>
		/// Leaves lblJob empty and the date list unfilled, so deleteJob would look up a job with an
		/// empty name.
		/// </summary>
		public frmDelete()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Opens a database connection while still in the constructor, to list the copy dates of
		/// the named job.
		/// </summary>
		public frmDelete(string strJobName)
		{
			InitializeComponent();
			this.lblJob.Text=strJobName;
			loadDates(strJobName);
		}

		protected override void Dispose( bool disposing )
		{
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

		#region InitializeComponent
		/// <summary>
		/// Builds the controls. rdDelComplete starts checked, so the whole-job option is the
		/// default.
		/// </summary>
		private void InitializeComponent() {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Cylerio.frmDelete));
            this.panel1 = new System.Windows.Forms.Panel();
            this.panSub = new System.Windows.Forms.GroupBox();
            this.lstDate = new System.Windows.Forms.ListBox();
            this.label1 = new System.Windows.Forms.Label();
            this.rdDelData = new System.Windows.Forms.RadioButton();
            this.rdDelComplete = new System.Windows.Forms.RadioButton();
            this.btDelete = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.lblJob = new System.Windows.Forms.Label();
            this.lblMessage = new System.Windows.Forms.Label();
            this.lblStatus = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.panSub.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.panSub);
            this.panel1.Controls.Add(this.rdDelData);
            this.panel1.Controls.Add(this.rdDelComplete);
            this.panel1.Location = new System.Drawing.Point(16, 84);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(440, 304);
            this.panel1.TabIndex = 0;
            // 
            // panSub
            // 
            this.panSub.Controls.Add(this.lstDate);
            this.panSub.Controls.Add(this.label1);
            this.panSub.Location = new System.Drawing.Point(24, 80);
            this.panSub.Name = "panSub";
            this.panSub.Size = new System.Drawing.Size(376, 216);
            this.panSub.TabIndex = 2;
            this.panSub.TabStop = false;
            // 
            // lstDate
            // 
            this.lstDate.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lstDate.Location = new System.Drawing.Point(176, 16);
            this.lstDate.Name = "lstDate";
            this.lstDate.Size = new System.Drawing.Size(160, 184);
            this.lstDate.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(40, 18);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(112, 24);
            this.label1.TabIndex = 0;
            this.label1.Text = "Date(s) on which backup was taken";
            // 
            // rdDelData
            // 
            this.rdDelData.Location = new System.Drawing.Point(21, 48);
            this.rdDelData.Name = "rdDelData";
            this.rdDelData.Size = new System.Drawing.Size(211, 24);
            this.rdDelData.TabIndex = 1;
            this.rdDelData.Text = "Delete a copy of the job";
            this.rdDelData.CheckedChanged += new System.EventHandler(this.rdDelData_CheckedChanged);
            // 
            // rdDelComplete
            // 
            this.rdDelComplete.Checked = true;
            this.rdDelComplete.Location = new System.Drawing.Point(21, 16);
            this.rdDelComplete.Name = "rdDelComplete";
            this.rdDelComplete.Size = new System.Drawing.Size(216, 24);
            this.rdDelComplete.TabIndex = 0;
            this.rdDelComplete.TabStop = true;
            this.rdDelComplete.Text = "Delete entire job along with data";
            // 
            // btDelete
            // 
            this.btDelete.BackColor = System.Drawing.Color.Transparent;
            this.btDelete.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btDelete.Location = new System.Drawing.Point(160, 398);
            this.btDelete.Name = "btDelete";
            this.btDelete.Size = new System.Drawing.Size(64, 24);
            this.btDelete.TabIndex = 1;
            this.btDelete.Text = "Delete";
            this.btDelete.Click += new System.EventHandler(this.btDelete_Click);
            // 
            // btCancel
            // 
            this.btCancel.BackColor = System.Drawing.Color.Transparent;
            this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btCancel.Location = new System.Drawing.Point(233, 398);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(64, 24);
            this.btCancel.TabIndex = 2;
            this.btCancel.Text = "Cancel";
            this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
            // 
            // lblJob
            // 
            this.lblJob.BackColor = System.Drawing.Color.Transparent;
            this.lblJob.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.lblJob.Location = new System.Drawing.Point(24, 48);
            this.lblJob.Name = "lblJob";
            this.lblJob.Size = new System.Drawing.Size(424, 24);
            this.lblJob.TabIndex = 3;
            this.lblJob.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblMessage
            // 
            this.lblMessage.BackColor = System.Drawing.Color.Transparent;
            this.lblMessage.Location = new System.Drawing.Point(499, 40);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(136, 392);
            this.lblMessage.TabIndex = 4;
            this.lblMessage.Text = "You can delete the job reference along with the backed up data or data alone.";
            this.lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblStatus
            // 
            this.lblStatus.BackColor = System.Drawing.Color.Transparent;
            this.lblStatus.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lblStatus.ForeColor = System.Drawing.Color.Red;
            this.lblStatus.Location = new System.Drawing.Point(32, 432);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(424, 40);
            this.lblStatus.TabIndex = 5;
            this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // frmDelete
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.ClientSize = new System.Drawing.Size(646, 489);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.lblJob);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btDelete);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "frmDelete";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Delete Job";
            this.Closed += new System.EventHandler(this.frmDelete_Closed);
            this.Activated += new System.EventHandler(this.frmDelete_Activated);
            this.panel1.ResumeLayout(false);
            this.panSub.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

		#region Form Events
		/// <summary>
		/// Runs on every activation. It disables the date group unless the copy option is checked,
		/// which matches the checked-by-default whole-job option.
		/// </summary>
		private void frmDelete_Activated(object sender, System.EventArgs e)
		{
			if(!this.rdDelData.Checked)
				this.panSub.Enabled=false;
		}
		#endregion

		#region Button events
		/// <summary>
		/// Event for handling click in cancel button
		/// </summary>
		private void btCancel_Click(object sender, System.EventArgs e) 
		{
			// Close raises frmDelete_Closed, which already shows the same parent. Clearing the
			// reference afterwards keeps it from being shown again through these fields.
			this.Close();
			if(ParentView!=null)
			{
				this.ParentView.Show();
				this.ParentView=null;
			}
			else if(ParentMain!=null)
			{
				this.ParentMain.Show();
				this.ParentMain=null;
			}
		}

		/// <summary>
		/// Event for handling click in delete button
		/// </summary>
		private void btDelete_Click(object sender, System.EventArgs e) 
		{
			// deleteJob returns early on a declined confirmation or any failure and resets the
			// cursor on most paths. Setting it here covers those paths too.
			if(validateDelete())
			{
				deleteJob();
				this.Cursor=Cursors.Default;
				// With the whole-job option the form closes once deleteJob returns, whatever the
				// confirmation answer was. With the copy option the form stays open, showing the
				// reloaded dates.
				if(this.rdDelComplete.Checked)
					this.Close();
			}
		}
		#endregion

		#region Radio button event
		/// <summary>
		/// Event for handling the change in radio button options
		/// </summary>
		private void rdDelData_CheckedChanged(object sender, System.EventArgs e)
		{
			if(this.rdDelData.Checked)
				this.panSub.Enabled=true;
			else
				this.panSub.Enabled=false;
		}
		#endregion

		#region Form methods
		/// <summary>
		/// Function to load the dates on which backups where taken
		/// </summary>
		/// <param name="strJobName">The name of the job</param>
		private void loadDates(string strJobName)
		{
			// Clearing first lets deleteJob call this again after removing a copy, without the
			// list showing duplicate entries.
			this.lstDate.Items.Clear();
			OleDbConnection conn=core.Utility.OpenConnection();

			OleDbParameter[] param1={new OleDbParameter("@vname",strJobName)};
			// DISTINCT yields one entry per copy date, even when several tbl_jobprocess rows share
			// a date.
			string strSql1=@"Select distinct ddateofcopy from tbl_jobprocess where 
							vname=?";
			OleDbDataReader dtr1=core.Utility.GetReader(ref conn,strSql1,param1);
			while(dtr1.Read())
			{
				// Stores the date as text in the current culture. deleteJob parses it back with
				// DateTime.Parse under the same culture to bind it in its queries.
				this.lstDate.Items.Add(dtr1.GetDateTime(0).ToString());
			}
			dtr1.Close();
			conn.Close();
		}

		/// <summary>
		/// Function to validate the delete process
		/// </summary>
		/// <returns>Whether validation is passed</returns>
		private bool validateDelete() {
			// A whole-job deletion needs no date. A copy deletion needs a selected date, and
			// deleteJob reads SelectedItems[0] without checking further.
			if(rdDelComplete.Checked)
				return true;
			else
				if(lstDate.SelectedItems.Count>0)
				return true;
			else {
				MessageBox.Show("There should be one selected copy to delete.");
				return false;
			}
		}

		/// <summary>
		/// Function to delete a particular job or data
		/// </summary>
		private void deleteJob() {
			// Adds a trailing backslash so that the batch file name can be appended directly.
			string strSSHPath=core.Settings.SSHPath+@"\";
			int nJobID=0;
			string strTaskName="";
			string strCopyPath="";
			string strWebOption="";
			bool bWeb=false;
			// One connection is shared by all queries and the transaction below. Each exit closes
			// it, and the final check catches any path that did not.
			OleDbConnection conn=core.Utility.OpenConnection();
			OleDbTransaction trans=null;

			if(this.rdDelComplete.Checked)
			{
				DialogResult result1=MessageBox.Show("Are you sure you want to delete this job?","Cylerio::Delete Job",MessageBoxButtons.YesNo,MessageBoxIcon.Exclamation,MessageBoxDefaultButton.Button2);
				if(result1==DialogResult.Yes)
				{
					this.lblStatus.Text="Operational Status :   Deletion of job in process...";
					this.Update();
					//Checked.  Whole job being deleted
					this.Cursor=Cursors.WaitCursor;
					OleDbParameter[] param1={new OleDbParameter("@vname",this.lblJob.Text.Trim())};
					string strSql1=@"Select vsys_schedule_name,vdel_status,njob_id from tbl_jobs where 
							vjob_name=?";
					// Reads the scheduled task name and the job id. When no row matches, the name
					// stays empty, so no task is deleted, and the id stays 0 for the tbl_schedule
					// delete.
					OleDbDataReader dtr1=core.Utility.GetReader(ref conn,strSql1,param1);
					if(dtr1.Read())
					{
						strTaskName=dtr1.GetString(0).Trim();
						nJobID=dtr1.GetInt32(2);
					}
					dtr1.Close();


					try
					{
						OleDbParameter[] param2={new OleDbParameter("@vname",this.lblJob.Text.Trim())};
						string strSql2=@"Select vdest_type,voverwrite from tbl_jobdetails where vname=?";
						dtr1=core.Utility.GetReader(ref conn,strSql2,param2);
						if(dtr1.Read())
						{
							// vdest_type "W" sends the deletion to the web server. Any other value
							// treats the data as a local folder.
							if(dtr1.GetString(0).Equals("W")) //Web file destination
							{
								// When core.Utility.checkForFiles returns false, the method stops
								// with a message before anything is removed.
								if(core.Utility.checkForFiles())
								{
							
									System.Net.WebClient webClient = new System.Net.WebClient();
			
									System.Collections.Specialized.NameValueCollection nameValueCollection = new System.Collections.Specialized.NameValueCollection();
									nameValueCollection.Add("user",frmMain.pubUserName);


									try
									{
										// Posts the user name to testConnection.php. The deletion
										// goes on only if the trimmed ASCII reply is exactly
										// "test"; any other reply or any exception returns before
										// data or rows are touched.
										byte[] responseArray = webClient.UploadValues(core.Settings.WebUrl+"testConnection.php", "POST", nameValueCollection);

										if(!System.Text.Encoding.ASCII.GetString(responseArray).Trim().Equals("test"))
										{
											MessageBox.Show("Connection to the server could not be established.");
											dtr1.Close();
											conn.Close();
											this.lblStatus.Text="Operational Status :   Connection to the server could not be established.";
											this.Cursor=Cursors.Default;
											return;

										}
									}
									catch(Exception)
									{
										MessageBox.Show("Connection to the server could not be established.");
										dtr1.Close();
										conn.Close();
										this.lblStatus.Text="Operational Status :   Connection to the server could not be established.";
										this.Cursor=Cursors.Default;
										return;
									}
							
							
									// A clsDeleteUpdate built on this form has its m_thread
									// started before the remote command and aborted right after
									// it.
									clsDeleteUpdate up=new clsDeleteUpdate(this);

									up.m_thread.Start();
							
									this.lblStatus.Text="Operational Status :   Deleting data from web server...";
									Process p=new Process();
									p.StartInfo.CreateNoWindow = true;
									p.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;

									p.EnableRaisingEvents=false;
									p.StartInfo.UseShellExecute=false;
									p.StartInfo.RedirectStandardOutput = true;
									p.StartInfo.FileName = strSSHPath+@"ssh-execute.bat";

									// Builds one command line for ssh-execute.bat. It removes the
									// job's _single and _multiple folders under the home
									// directory, then echoes SQL into mysql. The SQL sums isize
									// over all the job's detail rows (COALESCE makes this 0 when
									// there are none), deletes the detail rows and the tbl_webjobs
									// row, and subtracts the sum from the user's nactual_space.
									// The "&&" runs the SQL only if both rm commands succeed.
									p.StartInfo.Arguments="\"rm -rf ~/"+shellWord(this.lblJob.Text.Trim()+"_single")+" && rm -rf ~/"+
										shellWord(this.lblJob.Text.Trim()+"_multiple")+" && echo \"\""+
										"use "+core.Settings.MdbName+@"; "+
										"Set @job="+sqlValue(this.lblJob.Text.Trim())+", @user="+sqlValue(frmMain.pubUserName)+"; "+
										"Select (@var:=COALESCE(sum(wjd.isize),0))  from tbl_webjobs wj "+
										"inner join tbl_web_job_details wjd on wj.nwj_id = wjd.iwj_id where wj.vjob_name=@job AND vuser_name=@user; "+
										"Select (@id:= nwj_id) from tbl_webjobs where "+
										" vjob_name=@job AND vuser_name=@user; "+
										"Delete from tbl_web_job_details where iwj_id = @id; Delete from tbl_webjobs where nwj_id=@id; "+
										"Update tbl_user_mast set nactual_space = nactual_space - @var where vuser_name=@user;\"\""+
										" | mysql -u "+core.Settings.MdbUser+@" --password='"+core.Settings.MdbPass+@"'"+@"""";

									p.Start();
									// Blocks the UI thread until the batch file exits. Its exit
									// code and redirected output are not read.
									p.WaitForExit();
									// Records that web data was removed, so the local database is
									// copied up to the server after the local rows are deleted.
									bWeb=true;
									this.lblStatus.Text="";
									up.m_thread.Abort();
									up=null;
								}
								else
								{
									MessageBox.Show("Configuration files missing. Please intsall a new copy of the application and 'Reconfigure web account' from main menu.");
									dtr1.Close();
									conn.Close();
									this.lblStatus.Text="";
									this.Cursor=Cursors.Default;
									return;
								}
							}
							else  //Only Local file desctination
							{
								// Local destination: reads voverwrite and the copy path from a
								// single tbl_jobprocess row, then climbs to the folder to remove.
								strCopyPath="";
								strWebOption=dtr1.GetString(1);
								dtr1.Close();
								OleDbParameter[] param3={new OleDbParameter("@vname",this.lblJob.Text.Trim())};
								string strSql3=@"Select vactual_copy from tbl_jobprocess where vname=?";
								dtr1=core.Utility.GetReader(ref conn,strSql3,param3);
								if(dtr1.Read())
									strCopyPath=dtr1.GetString(0).Trim();
								dtr1.Close();
								// Drops the last path segment, with or without a trailing
								// backslash. For example, C:\B\Job\c1\ and C:\B\Job\c1 both become
								// C:\B\Job.
								if(strCopyPath.EndsWith(@"\"))
									strCopyPath=strCopyPath.Substring(0,strCopyPath.LastIndexOf(@"\",strCopyPath.Length-2));
								else
								{
									if(strCopyPath!="")
										strCopyPath=strCopyPath.Substring(0,strCopyPath.LastIndexOf(@"\",strCopyPath.Length-1));
								}
								// When voverwrite is "N", goes up one more level, so C:\B\Job
								// becomes C:\B.
								if(strWebOption.Equals("N"))
								{
									if(strCopyPath.Length>0)
										strCopyPath=strCopyPath.Substring(0,strCopyPath.LastIndexOf(@"\",strCopyPath.Length-1));
								}
								// An empty path deletes nothing, and a missing folder is skipped.
								// Only a failed recursive delete stops the method, and it does so
								// before any rows are removed.
								try
								{
									if(strCopyPath.Length>0)
									{
										DirectoryInfo dirCopy=new DirectoryInfo(strCopyPath);
										if(dirCopy.Exists)
											dirCopy.Delete(true);
									}
								}
								catch(Exception)
								{
									MessageBox.Show("The backed up data could not be deleted. Please make sure none of its files is in use and try again.");
									conn.Close();
									this.lblStatus.Text="";
									this.Cursor=Cursors.Default;
									return;
								}
							}
						}
						// The web branch leaves the reader open, while the local branch has
						// already closed it. This check closes the reader in either case.
						if(!dtr1.IsClosed)
							dtr1.Close();
					}
					catch(Exception)
					{
						// Any other error in the destination step ends the method with the job's
						// rows still present.
						MessageBox.Show("Error in communicating with the server.Please make sure your connection is intact.");
						if(!dtr1.IsClosed)
							dtr1.Close();
						if(conn.State== ConnectionState.Open)
							conn.Close();
						this.lblStatus.Text="";
						return;
					}

					//Delete the scheduled task if any
					if(strTaskName.Length>0)
					{
						// Runs only when tbl_jobs gave a task name. A failure here returns after
						// the data has been deleted but before any local rows are removed.
						try
						{
							this.lblStatus.Text="Operational Status :   Deleting associated scheduled tasks...";
							this.Update();
							TaskScheduler.Scheduler schedTasks=new TaskScheduler.Scheduler();
							schedTasks.Tasks.Delete(strTaskName);
							this.lblStatus.Text="Operational Status :   Scheduled tasks associated with the jobs deleted.";
							this.Update();
						}
						catch(Exception)
						{
							MessageBox.Show("The scheduled task of this job could not be deleted. Please try again.");
							conn.Close();
							this.lblStatus.Text="";
							this.Cursor=Cursors.Default;
							return;
						}
					}

					//Job and associated data is being deleted
					this.lblStatus.Text="Operational Status :   Updating local database...";
					this.Update();
					// All four deletes share one transaction and are committed together. They run
					// only after every file, web and task step above has succeeded.
					trans=conn.BeginTransaction();
					param1=null;
					param1=new OleDbParameter[1];
					string strSql=@"Delete from tbl_jobs where vjob_name=?";
					param1[0]= new OleDbParameter("@vname",this.lblJob.Text.Trim());
					core.Utility.ExecuteSql(ref conn,ref trans,strSql,ref param1);
					
					strSql=@"Delete from tbl_jobdetails where vname=?";
					param1[0]= new OleDbParameter("@vname",this.lblJob.Text.Trim());
					core.Utility.ExecuteSql(ref conn,ref trans,strSql,ref param1);
					
					strSql=@"Delete from tbl_jobprocess where vname=?";
					param1[0]= new OleDbParameter("@vname",this.lblJob.Text.Trim());
					core.Utility.ExecuteSql(ref conn,ref trans,strSql,ref param1);

					strSql=@"Delete from tbl_schedule where njob_id=?";
					// Uses the id read from tbl_jobs, or 0 when no job row was found.
					param1[0]= new OleDbParameter("@jid",nJobID.ToString());
					core.Utility.ExecuteSql(ref conn,ref trans,strSql,ref param1);

					trans.Commit();
					conn.Close();
					this.lblStatus.Text="Operational Status :   Local updation over.";
					this.Update();
					if (bWeb)
					{
						try
						{
							this.lblStatus.Text="Operational Status :   Updating web database...";
							this.Update();
							clsDeleteUpdate up=new clsDeleteUpdate(this);

							up.m_thread.Start();
							// Runs backupDatabase on its own thread and hands that thread and this
							// form to core.Utility.waitForThread. The clsDeleteUpdate thread is
							// aborted afterwards, and any exception in this block is ignored.
							Thread thr=new Thread(new ThreadStart(backupDatabase));
							thr.Start();
							core.Utility.waitForThread(thr,this);

							this.lblStatus.Text="";
							up.m_thread.Abort();
							up=null;
						}
						catch(Exception)
						{
						}
					}


					this.lblStatus.Text="";
					MessageBox.Show("Deletion process completed!");
					if(conn.State== ConnectionState.Open)
						conn.Close();
					this.Cursor=Cursors.Default;
					this.Close();
					// Closing raises frmDelete_Closed, which shows ParentView if it is set. That
					// view is then closed and cleared.
					if(this.ParentView!=null)
					{
						this.ParentView.Close();
						this.ParentView=null;
					}
					if(this.ParentMain!=null)
					{
						// Reloads the job list on the main form, so the deleted job no longer
						// appears there.
						this.ParentMain.loadJobs();
						this.ParentMain.Show();
						this.ParentView=null;
					}
				}
			}
			else
			{
				//Checked.  Only data is being deleted
				DialogResult result1=MessageBox.Show("Are you sure you want to delete this copy?","Cylerio::Delete Job",MessageBoxButtons.YesNo,MessageBoxIcon.Exclamation,MessageBoxDefaultButton.Button2);
				if(result1==DialogResult.Yes)
				{
					this.lblStatus.Text="Operational Status :   Deletion of job in process...";
					this.Update();
					this.Cursor=Cursors.WaitCursor;
					string strSql1=@"Select vactual_copy from tbl_jobprocess where vname=? AND ddateofcopy=?";
					// SelectedItems[0] is the single chosen date, guaranteed by validateDelete. It
					// is parsed back from the text that loadDates stored.
					DateTime dtCopy=DateTime.Parse(this.lstDate.SelectedItems[0].ToString().Trim());
					OleDbParameter[] param1={new OleDbParameter("@vname",this.lblJob.Text.Trim()),
												new OleDbParameter("@dcopy",dtCopy.ToString())};
					OleDbDataReader dtr1=core.Utility.GetReader(ref conn,strSql1,param1);
					// When no row matches this job and date, the else branch closes up without
					// deleting anything or showing a message.
					if(dtr1.Read())
					{
						strCopyPath=dtr1.GetString(0);
						dtr1.Close();
						param1=null;
						string strCopyType="";
						//This part to delte the data from web server if any
						strSql1=@"Select vdest_type,voverwrite from tbl_jobdetails where vname=?";
						param1=new OleDbParameter[1];
						param1[0]= new OleDbParameter("@vname",this.lblJob.Text.Trim());
						dtr1=core.Utility.GetReader(ref conn,strSql1,param1);
						if(dtr1.Read())
						{
							try
							{
								// voverwrite is read here. On the web path, "O" makes the _single
								// folder be recreated after the deletion.
								strCopyType=dtr1.GetString(1);
								if(dtr1.GetString(0).Equals("W")) //Data on web server is to be deleted
								{
							
									System.Net.WebClient webClient = new System.Net.WebClient();

									System.Collections.Specialized.NameValueCollection nameValueCollection = new System.Collections.Specialized.NameValueCollection();
									nameValueCollection.Add("user",frmMain.pubUserName);
									try
									{
										// Performs the same reachability check as the whole-job
										// path. Failure returns before anything is removed.
										byte[] responseArray = webClient.UploadValues(core.Settings.WebUrl+"testConnection.php", "POST", nameValueCollection);

										if(!System.Text.Encoding.ASCII.GetString(responseArray).Trim().Equals("test"))
										{
											MessageBox.Show("Connection to the server could not be established.");
											dtr1.Close();
											conn.Close();
											this.lblStatus.Text="";
											this.Cursor=Cursors.Default;
											return;
										}

									}
									catch(Exception)
									{
										MessageBox.Show("Connection to the server could not be established.");
										dtr1.Close();
										conn.Close();
										this.lblStatus.Text="";
										this.Cursor=Cursors.Default;
										return;
									}

									// Drops the last "/" segment and then everything up to and
									// including the first colon. For example,
									// srv:/home/u/job_multiple/c1/ becomes /home/u/job_multiple.
									if(strCopyPath.EndsWith("/"))
										strCopyPath=strCopyPath.Substring(0,strCopyPath.LastIndexOf("/",strCopyPath.Length-2));
									else
										strCopyPath=strCopyPath.Substring(0,strCopyPath.LastIndexOf("/",strCopyPath.Length-1));
									strCopyPath=strCopyPath.Substring(strCopyPath.IndexOf(':',0)+1,strCopyPath.Length-(strCopyPath.IndexOf(':',0)+1));

									clsDeleteUpdate up=new clsDeleteUpdate(this);

									up.m_thread.Start();
							
									this.lblStatus.Text="Operational Status :   Deleting data from web server...";
									Process p=new Process();
									p.StartInfo.CreateNoWindow = true;
									p.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
									p.EnableRaisingEvents=false;
									p.StartInfo.UseShellExecute=false;
									p.StartInfo.RedirectStandardOutput = true;
									p.StartInfo.FileName = strSSHPath+@"ssh-execute.bat";
		
									// Removes the computed folder, then sends SQL to mysql. It
									// finds the detail row whose dldate equals the copy date,
									// deletes it, and subtracts its isize from nactual_space. The
									// date parts are written without zero padding; a month of 3,
									// for example, is written 3 rather than 03.
									p.StartInfo.Arguments="\"rm -rf "+shellWord(strCopyPath)+" &&  echo \"\""+
										"use "+core.Settings.MdbName+@"; "+
										"Set @job="+sqlValue(this.lblJob.Text.Trim())+", @user="+sqlValue(frmMain.pubUserName)+"; "+
										"Select (@var:=COALESCE(wjd.isize,0)),(@id:=wjd.iwjd_id)  from tbl_webjobs wj "+
										"inner join tbl_web_job_details wjd on wj.nwj_id = wjd.iwj_id where wj.vjob_name=@job AND vuser_name=@user AND wjd.dldate='"+
										dtCopy.Year+@"/"+dtCopy.Month+@"/"+dtCopy.Day+
										" "+dtCopy.Hour+@":"+dtCopy.Minute+@":"+
										dtCopy.Second+@"'; Delete from tbl_web_job_details where iwjd_id = @id; "+
										"Update tbl_user_mast set nactual_space = nactual_space - @var where vuser_name=@user;\"\""+
										" | mysql -u "+core.Settings.MdbUser+@" --password='"+core.Settings.MdbPass+@"'"+@"""";

									p.Start();
									p.WaitForExit();
									
									bWeb=true;
									// Runs a second command through the same Process object, once
									// the first has exited, to recreate the job's _single folder.
									if(strCopyType.Equals("O"))
									{
										p.StartInfo.Arguments="\"mkdir ~/"+shellWord(this.lblJob.Text.Trim()+"_single")+"\"";
										p.Start();
										p.WaitForExit();
									}
									strCopyType="";
									this.lblStatus.Text="";
									up.m_thread.Abort();
									up=null;
								}
								else //Local copy of the data is to be deleted
								{
									strCopyPath="";
									strWebOption=dtr1.GetString(1);
									dtr1.Close();
									param1=null;
									param1=new OleDbParameter[2];
									param1[0]= new OleDbParameter("@vname",this.lblJob.Text.Trim());
									// Reads vactual_copy again for the same job and date, trimmed
									// this time, and looks it up by the date parsed from the list.
									param1[1]= new OleDbParameter("@dcopy",DateTime.Parse(this.lstDate.SelectedItems[0].ToString().Trim()).ToString());
									strSql1=@"Select vactual_copy from tbl_jobprocess where vname=? AND ddateofcopy=?";
									dtr1=core.Utility.GetReader(ref conn,strSql1,param1);
									if(dtr1.Read())
										strCopyPath=dtr1.GetString(0).Trim();
									dtr1.Close();
									// Climbs exactly one level from the stored path. Unlike the
									// whole-job path, voverwrite does not change how far it
									// climbs.
									if(strCopyPath.EndsWith(@"\"))
										strCopyPath=strCopyPath.Substring(0,strCopyPath.LastIndexOf(@"\",strCopyPath.Length-2));
									else
										strCopyPath=strCopyPath.Substring(0,strCopyPath.LastIndexOf(@"\",strCopyPath.Length-1));
									// A failure is reported below, and the copy's row stays.
									DirectoryInfo dirCopy=new DirectoryInfo(strCopyPath);
									if(dirCopy.Exists)
										dirCopy.Delete(true);
								}
								// Closes the reader left open by the web branch; the local branch
								// has already closed it.
								if(!dtr1.IsClosed)
									dtr1.Close();
							}
							catch(Exception)
							{
								MessageBox.Show("Error in process.");
								if(!dtr1.IsClosed)
									dtr1.Close();
								if(conn.State== ConnectionState.Open)
									conn.Close();
								this.lblStatus.Text="";
								this.Cursor=Cursors.Default;
								return;
							}
						}

						this.lblStatus.Text="Operational Status :   Updating local database...";

						this.Update();
						//Delete entry of the particular entry in database
						trans=conn.BeginTransaction();
						param1=null;
						param1=new OleDbParameter[2];
						// Removes only the row for the chosen date. The commit runs only if the
						// data deletion above did not return early.
						string strSql=@"Delete from tbl_jobprocess where vname=? AND ddateofcopy=?";
						param1[0]= new OleDbParameter("@vname",this.lblJob.Text.Trim());
						param1[1]= new OleDbParameter("dcopy",DateTime.Parse(this.lstDate.SelectedItems[0].ToString().Trim()).ToString());
						core.Utility.ExecuteSql(ref conn,ref trans,strSql,ref param1);

						trans.Commit();
						conn.Close();
						this.lblStatus.Text="Operational Status :   Local database updation complete.";
						this.Update();
						// Copies the local database up to the server, as in the whole-job path,
						// but only when web data was removed.
						if (bWeb)
						{
							try
							{
								this.lblStatus.Text="Operational Status :   Updating web database...";
								this.Update();
								clsDeleteUpdate up=new clsDeleteUpdate(this);

								up.m_thread.Start();
								Thread thr=new Thread(new ThreadStart(backupDatabase));
								thr.Start();
								core.Utility.waitForThread(thr,this);

								this.lblStatus.Text="";
								up.m_thread.Abort();
								up=null;
							}
							catch(Exception)
							{
							}
						}
						// Refreshes the list so the deleted date is gone. This opens its own
						// connection.
						this.loadDates(this.lblJob.Text.Trim());
						if(conn.State== ConnectionState.Open)
							conn.Close();
						this.lblStatus.Text="";
						MessageBox.Show("Deletion process completed!");
						this.Cursor=Cursors.Default;
					}
					else
					{
						// No copy row was found, so the only cleanup is closing the reader and
						// connection.
						dtr1.Close();
						if(conn.State== ConnectionState.Open)
							conn.Close();
					}
				}
			}
			// A final close for paths that did not already close the connection, such as a
			// declined confirmation.
			if(conn.State== ConnectionState.Open)
				conn.Close();
		}

		/// <summary>
		/// A name as one word of the server's shell command: in single quotes, each quote of its
		/// own written as '\''.
		/// </summary>
		private static string shellWord(string value)
		{
			// Wraps the value in single quotes and writes each quote inside it as '\''. For
			// example, it's becomes 'it'\''s'.
			return "'"+value.Replace("'","'\\''")+"'";
		}

		/// <summary>
		/// A name as a value for the SQL that the server's shell hands to mysql, where nothing can
		/// be bound: its UTF-8 bytes as a hex literal, which neither the shell nor mysql reads as
		/// anything but data.
		/// </summary>
		private static string sqlValue(string value)
		{
			// Turns the UTF-8 bytes into uppercase hex. For example, ab gives bytes 61 62, which
			// BitConverter writes as 61-62, giving X'6162'.
			return "X'"+BitConverter.ToString(Encoding.UTF8.GetBytes(value)).Replace("-","")+"'";
		}

		/// <summary>
		/// Function to backup the database
		/// </summary>
		private void backupDatabase() {
			// Runs rsetup.bat from the SSHPath folder and blocks until it exits. deleteJob calls
			// it on a separate thread.
			Process p=new Process();
			p.StartInfo.CreateNoWindow = true;
			p.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
			p.EnableRaisingEvents=false;
			p.StartInfo.UseShellExecute=false;
			p.StartInfo.RedirectStandardOutput = true;
			p.StartInfo.FileName = core.Settings.SSHPath+@"\rsetup.bat";
			// The first argument is /cygdrive/ followed by the local database path as converted by
			// core.Utility.getSourceTransNew. The second is the server name, then /home/, the
			// trimmed pubLinux name and /data/.
			p.StartInfo.Arguments=@"/""cygdrive""/"+core.Utility.getSourceTransNew(core.Settings.Database)+
				" "+Cylerio.core.Settings.WebServer+":/home/"+frmMain.pubLinux.Trim()+"/data/";
			p.Start();
			p.WaitForExit();

		}


		#endregion

		#region Class Events
		/// <summary>
		/// Shows ParentView if it is set, otherwise ParentMain. The cancel handler and the
		/// whole-job deletion path both call Close before acting on these fields themselves.
		/// </summary>
		private void frmDelete_Closed(object sender, System.EventArgs e)
		{
			if(this.ParentView!=null)
				this.ParentView.Show();
			else if(this.ParentMain!=null)
				this.ParentMain.Show();
		}
		#endregion

	}
}
