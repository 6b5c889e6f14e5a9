using System;
using System.Drawing;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;

using Cylerio.core;//needed for utility

namespace Cylerio
{
	/// <summary>
	/// Summary description for frmRestore.
	/// </summary>
	public class frmRestore : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListBox lstDate;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox grpLocation;
		private System.Windows.Forms.RadioButton rdOriginal;
		private System.Windows.Forms.RadioButton rdCustom;
		private System.Windows.Forms.TextBox txtCustom;
		private System.Windows.Forms.Button btBrowse;
		private System.Windows.Forms.GroupBox grpStatus;
		private System.Windows.Forms.RadioButton rdOverwrite;
		private System.Windows.Forms.RadioButton rdOverwriteNo;
		private System.Windows.Forms.Button btRestore;
		private System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
		private System.Windows.Forms.Label lblJob;
		private System.Windows.Forms.CheckBox chkMaintainStructure;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		public frmMain ParentMain;
		public frmView ParentView;
		/// <summary>
		/// The same field carries the argument string from btRestore_Click into restoreLocalCopy,
		/// which then replaces it with the message shown to the user.
		/// </summary>
		private string strOptions="";// needed to get the result of external process.
		/// <summary>
		/// The job and the backup date that the restore thread restores, taken from the form
		/// before it starts.
		/// </summary>
		private string strJob="";
		private string strDate="";
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label lblMessage;
		private string strMessage="Restoration of your job is fast and simple. The backups available for restoration is given in the list. Select the specific backup you may want to restore. Now select the location to which your files will be saved/restored to. This location can be 'Original' or 'Custom', the former being the exact location from which the files were backed up and the latter, any folder in your hard drive. In the custom option you can also specify to maintain the directory structure in which case the files/folders are recreated in the exact folder hierarchy. You can also  opt for overwriting existing files or not.";
		
		/// <summary>
		/// Empty constructor for use when jobname is unknown. 
		/// Actually not required	
		/// </summary>
		public frmRestore()
		{
			InitializeComponent();		
		}	
		
		/// <summary>
		/// Constructor which allows a new form to be created from elsewhere. Sets the jobname to be
		/// restored
		/// </summary>
		/// <param name="strJobName">Name to be restored</param>
		public frmRestore(string strJobName)
		{
			// needed for windows form designer
			InitializeComponent();
			//setup form occording to the job in hand
			lblJob.Text=strJobName;
			// Original is the default location, so the structure option starts disabled.
			chkMaintainStructure.Enabled=false;
			loadDates(strJobName);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
		    if( disposing )
			if(components != null)
			    components.Dispose();
		    base.Dispose( disposing );
		}
		
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmRestore));
			this.lstDate = new System.Windows.Forms.ListBox();
			this.label1 = new System.Windows.Forms.Label();
			this.grpLocation = new System.Windows.Forms.GroupBox();
			this.chkMaintainStructure = new System.Windows.Forms.CheckBox();
			this.btBrowse = new System.Windows.Forms.Button();
			this.txtCustom = new System.Windows.Forms.TextBox();
			this.rdCustom = new System.Windows.Forms.RadioButton();
			this.rdOriginal = new System.Windows.Forms.RadioButton();
			this.grpStatus = new System.Windows.Forms.GroupBox();
			this.rdOverwriteNo = new System.Windows.Forms.RadioButton();
			this.rdOverwrite = new System.Windows.Forms.RadioButton();
			this.btRestore = new System.Windows.Forms.Button();
			this.btCancel = new System.Windows.Forms.Button();
			this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
			this.lblJob = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.lblMessage = new System.Windows.Forms.Label();
			this.grpLocation.SuspendLayout();
			this.grpStatus.SuspendLayout();
			this.SuspendLayout();
			// 
			// lstDate
			// 
			this.lstDate.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lstDate.Location = new System.Drawing.Point(224, 93);
			this.lstDate.Name = "lstDate";
			this.lstDate.Size = new System.Drawing.Size(192, 132);
			this.lstDate.TabIndex = 0;
			this.lstDate.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lstDate_MouseMove);
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.Location = new System.Drawing.Point(61, 136);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(136, 16);
			this.label1.TabIndex = 1;
			this.label1.Text = "Select one  to be restored.";
			// 
			// grpLocation
			// 
			this.grpLocation.BackColor = System.Drawing.Color.Transparent;
			this.grpLocation.Controls.Add(this.chkMaintainStructure);
			this.grpLocation.Controls.Add(this.btBrowse);
			this.grpLocation.Controls.Add(this.txtCustom);
			this.grpLocation.Controls.Add(this.rdCustom);
			this.grpLocation.Controls.Add(this.rdOriginal);
			this.grpLocation.Location = new System.Drawing.Point(64, 232);
			this.grpLocation.Name = "grpLocation";
			this.grpLocation.Size = new System.Drawing.Size(352, 104);
			this.grpLocation.TabIndex = 2;
			this.grpLocation.TabStop = false;
			this.grpLocation.Text = "Location";
			// 
			// chkMaintainStructure
			// 
			this.chkMaintainStructure.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.chkMaintainStructure.Location = new System.Drawing.Point(40, 72);
			this.chkMaintainStructure.Name = "chkMaintainStructure";
			this.chkMaintainStructure.Size = new System.Drawing.Size(192, 16);
			this.chkMaintainStructure.TabIndex = 4;
			this.chkMaintainStructure.Text = "Maintain Directory Structure";
			// 
			// btBrowse
			// 
			this.btBrowse.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btBrowse.Location = new System.Drawing.Point(231, 42);
			this.btBrowse.Name = "btBrowse";
			this.btBrowse.Size = new System.Drawing.Size(32, 24);
			this.btBrowse.TabIndex = 3;
			this.btBrowse.Text = "...";
			this.btBrowse.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.btBrowse.Click += new System.EventHandler(this.btBrowse_Click);
			// 
			// txtCustom
			// 
			this.txtCustom.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtCustom.Location = new System.Drawing.Point(80, 44);
			this.txtCustom.Name = "txtCustom";
			this.txtCustom.ReadOnly = true;
			this.txtCustom.Size = new System.Drawing.Size(144, 20);
			this.txtCustom.TabIndex = 2;
			this.txtCustom.Text = "";
			this.txtCustom.TextChanged += new System.EventHandler(this.txtCustom_TextChanged);
			// 
			// rdCustom
			// 
			this.rdCustom.Location = new System.Drawing.Point(16, 46);
			this.rdCustom.Name = "rdCustom";
			this.rdCustom.Size = new System.Drawing.Size(64, 16);
			this.rdCustom.TabIndex = 1;
			this.rdCustom.Text = "Custom";
			this.rdCustom.CheckedChanged += new System.EventHandler(this.rdCustom_CheckedChanged);
			// 
			// rdOriginal
			// 
			this.rdOriginal.Checked = true;
			this.rdOriginal.Location = new System.Drawing.Point(16, 22);
			this.rdOriginal.Name = "rdOriginal";
			this.rdOriginal.Size = new System.Drawing.Size(128, 16);
			this.rdOriginal.TabIndex = 0;
			this.rdOriginal.TabStop = true;
			this.rdOriginal.Text = "Original Location";
			this.rdOriginal.CheckedChanged += new System.EventHandler(this.rdOriginal_CheckedChanged);
			// 
			// grpStatus
			// 
			this.grpStatus.BackColor = System.Drawing.Color.Transparent;
			this.grpStatus.Controls.Add(this.rdOverwriteNo);
			this.grpStatus.Controls.Add(this.rdOverwrite);
			this.grpStatus.Location = new System.Drawing.Point(64, 344);
			this.grpStatus.Name = "grpStatus";
			this.grpStatus.Size = new System.Drawing.Size(352, 80);
			this.grpStatus.TabIndex = 3;
			this.grpStatus.TabStop = false;
			this.grpStatus.Text = "Status";
			// 
			// rdOverwriteNo
			// 
			this.rdOverwriteNo.Location = new System.Drawing.Point(24, 48);
			this.rdOverwriteNo.Name = "rdOverwriteNo";
			this.rdOverwriteNo.Size = new System.Drawing.Size(200, 16);
			this.rdOverwriteNo.TabIndex = 1;
			this.rdOverwriteNo.Text = "Do not overwrite";
			// 
			// rdOverwrite
			// 
			this.rdOverwrite.Checked = true;
			this.rdOverwrite.Location = new System.Drawing.Point(24, 24);
			this.rdOverwrite.Name = "rdOverwrite";
			this.rdOverwrite.Size = new System.Drawing.Size(200, 16);
			this.rdOverwrite.TabIndex = 0;
			this.rdOverwrite.TabStop = true;
			this.rdOverwrite.Text = "Overwrite Existing";
			// 
			// btRestore
			// 
			this.btRestore.BackColor = System.Drawing.Color.Transparent;
			this.btRestore.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btRestore.Location = new System.Drawing.Point(200, 436);
			this.btRestore.Name = "btRestore";
			this.btRestore.Size = new System.Drawing.Size(66, 24);
			this.btRestore.TabIndex = 4;
			this.btRestore.Text = "Restore";
			this.btRestore.Click += new System.EventHandler(this.btRestore_Click);
			// 
			// btCancel
			// 
			this.btCancel.BackColor = System.Drawing.Color.Transparent;
			this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btCancel.Location = new System.Drawing.Point(272, 436);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(64, 24);
			this.btCancel.TabIndex = 5;
			this.btCancel.Text = "Cancel";
			this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
			// 
			// lblJob
			// 
			this.lblJob.BackColor = System.Drawing.Color.Transparent;
			this.lblJob.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblJob.Location = new System.Drawing.Point(16, 36);
			this.lblJob.Name = "lblJob";
			this.lblJob.Size = new System.Drawing.Size(440, 24);
			this.lblJob.TabIndex = 6;
			this.lblJob.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label2
			// 
			this.label2.BackColor = System.Drawing.Color.Transparent;
			this.label2.Location = new System.Drawing.Point(221, 75);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(216, 16);
			this.label2.TabIndex = 7;
			this.label2.Text = "List of dates the job has been  backed up.";
			// 
			// lblMessage
			// 
			this.lblMessage.BackColor = System.Drawing.Color.Transparent;
			this.lblMessage.Location = new System.Drawing.Point(500, 40);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new System.Drawing.Size(136, 400);
			this.lblMessage.TabIndex = 8;
			this.lblMessage.Text = "Restoration of your job is fast and simple. The backups available for restoration" +
				" is given in the list. Select the specific backup you may want to restore. Now s" +
				"elect the location to which your files will be saved/restored to. This location " +
				"can be 'Original' or 'Custom', the former being the exact location from which th" +
				"e files were backed up and the latter, any folder in your hard drive. In the cus" +
				"tom option you can also specify to maintain the directory structure in which cas" +
				"e the files/folders are recreated in the exact folder hierarchy. You can also  o" +
				"pt for overwriting existing files or not.";
			this.lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// frmRestore
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size(646, 484);
			this.Controls.Add(this.lblMessage);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.lblJob);
			this.Controls.Add(this.btCancel);
			this.Controls.Add(this.btRestore);
			this.Controls.Add(this.grpStatus);
			this.Controls.Add(this.grpLocation);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.lstDate);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "frmRestore";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Cylerio::Restore Data";
			this.Load += new System.EventHandler(this.frmRestore_Load);
			this.Closed += new System.EventHandler(this.frmRestore_Closed);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.frmRestore_MouseMove);
			this.grpLocation.ResumeLayout(false);
			this.grpStatus.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		
		//needed to handle the restored event
		private void frmRestore_Closed(object sender, System.EventArgs e)
		{
			// Closing shows the main form if one is set, otherwise the view form.
			if(ParentMain!=null)
				ParentMain.Show();
			else
				if(ParentView!=null)
				ParentView.Show();
		}


		private void frmRestore_Load(object sender, System.EventArgs e)
		{
			this.lblMessage.Text=strMessage;	
		}

		private void frmRestore_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.lblMessage.Text=strMessage;	
		}

		private void lstDate_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Hovering over the list shows list help; moving over the form restores the general
			// text.
			this.lblMessage.Text="The list of dates on which the job has \r\n\t\t\t\t\t\t\t\tbeen backed up is shown.Select one from\r\n\t\t\t\t\t\t\t\t the list for restoration.";	
		}


		/// <summary>
		/// Closes this form.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();	
		}


		/// <summary>
		///  Helps in getting a destination folder for restoration.
		///  Uses the system provider Folder Dialog Bock. 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btBrowse_Click(object sender, System.EventArgs e)
		{
			// Browsing implies a custom target. If the dialog is cancelled the previous path
			// stays, and an empty path is rejected later in validation.
			rdCustom.Checked=true;
			this.folderBrowserDialog1.ShowDialog();
			this.txtCustom.Text=folderBrowserDialog1.SelectedPath.ToString();
		}


		/// <summary>
		/// Retrieves the dates on which the specified job is backed up.
		/// Makes use of a query.
		/// </summary>
		/// <param name="strJobName">Job Name</param>
		private void loadDates(string strJobName)
		{
			// DISTINCT gives one entry per backup date. The text shown here is passed unchanged to
			// Backup.exe as the date argument.
			OleDbConnection con = Utility.OpenConnection();
			OleDbParameter[] parJob=new OleDbParameter[1];
			const string Qry="Select distinct ddateofcopy from tbl_jobprocess where \r\n\t\t\t\t\t\t\tvname=?";
			parJob[0]=new OleDbParameter("@vname",strJobName);
			OleDbDataReader dbrd=Utility.GetReader(ref con,Qry,parJob );
				while(dbrd.Read())
					lstDate.Items.Add(dbrd.GetDateTime(0).ToString());
			con.Close();
		}
		
		/// <summary>
		/// The box is read-only, so only browsing changes it, and that always means Custom.
		/// </summary>
		private void txtCustom_TextChanged(object sender, System.EventArgs e)
		{	rdCustom.Checked=true;	}


		/// <summary>
		/// Validates the form, builds the restore options and runs the restoration,
		/// showing its result when finished.
		/// </summary>
		private void btRestore_Click(object sender, System.EventArgs e)
		{
			try
			{
				if(isValidRestore())
				{
					//setup options for command kine restore.exe
					strOptions="";
					// Options are space separated: overwrite flag, then location flag, then for
					// Custom the structure flag and the quoted folder. Custom with overwrite and
					// kept structure into C:\Data gives ` 1 1 1 "C:\Data"`; Original without
					// overwrite gives ` 0 0 `.
					if(rdOverwrite.Checked)
						strOptions=" 1 ";
					else
						strOptions=" 0 ";
	
					if(rdOriginal.Checked)
						strOptions+="0 ";
					else
					{
						strOptions+="1 ";
						if(this.chkMaintainStructure.Checked)
							strOptions+="1 ";
						else
							strOptions+="0 ";
						//close the string for the directory name; a trailing \ would escape the quote
						strOptions+="\""+txtCustom.Text.TrimEnd('\\')+"\"";
					}
					frmProgress frmpr=new frmProgress();
					frmpr.Show();
					frmpr.Update();
					//to indicate to the user the work is being done
					//create a thread to show current time
					clsProgress tprog=new clsProgress(frmpr);
					tprog.m_thread.Start();
		
					/// create a thread to check if  download started,
					/// if started update progress
					/// else strOption will report delay
					clsRestoreUpdate restoreUpdate=new clsRestoreUpdate(this);
					restoreUpdate.m_thread.Start();
		
		
					frmpr.Update();
		
					// The window goes on painting while it waits for the restore to finish, so the
					// bar is set to 100 and the helper threads are stopped only after the result
					// message is ready.
					strJob=lblJob.Text;
					strDate=lstDate.SelectedItems[0].ToString();
					Thread t=new Thread(new ThreadStart(restoreWorker));
					t.Start();
					Utility.waitForThread(t,this);
					frmpr.progressBar1.Value=100;
					frmpr.Update();
					
					// Both helper threads loop until aborted here, and the progress form is
					// disposed only after the bar's thread has stopped.
					tprog.m_thread.Abort();
					Utility.waitForThread(tprog.m_thread,this);
					restoreUpdate.m_thread.Abort();
					frmpr.Dispose();
					MessageBox.Show(strOptions);
				}
			}
			catch(System.Exception)
			{
				// Every failure in the restore path ends here with this one generic message.
				MessageBox.Show("Error in process. One possible could be non-availability of internet connection.");
			}

		}
	

		/// <summary>
		/// Runs restoreLocalCopy on the restore thread; a failure there is reported as the
		/// click handler reports its own.
		/// </summary>
		private void restoreWorker()
		{
			try
			{
				restoreLocalCopy();
			}
			catch(Exception)
			{
				this.strOptions="Error in process. One possible could be non-availability of internet connection.";
			}
		}

		/// <summary>
		/// Runs the restore.exe concurrent process with necessary parameters.
		/// The result of restore.exe is stored in the standard output and is read once 
		/// finished.
		/// </summary>
		private void restoreLocalCopy()
		{
			string URL=Settings.WebUrl+"isuserpaid.php";
			OleDbConnection con=Utility.OpenConnection();

			string Qry="Select njob_det_id,njob_id,vname,vsource,vsource_type,\r\n\t\t\t\t\t\t\t\tvdestination,vdest_type,vactual_copy,voverwrite,vinit_status \r\n\t\t\t\t\t\t\t\tfrom tbl_jobdetails where vname=?";
			OleDbParameter[] parJob=new OleDbParameter[1];
			parJob[0]=new OleDbParameter("@vname",strJob);
			OleDbDataReader dbrd=Utility.GetReader(ref con,Qry,parJob );

			if(dbrd.Read())
			{
				//create a process that spawns the restore.exe
				System.Diagnostics.Process p = new System.Diagnostics.Process();
				p.EnableRaisingEvents = false;
				p.StartInfo.CreateNoWindow  = true;
				p.StartInfo.UseShellExecute= false;
				p.StartInfo.RedirectStandardOutput= true;
				p.StartInfo.WindowStyle= ProcessWindowStyle.Hidden;
				p.StartInfo.FileName= Application.StartupPath+@"\Backup.exe";
				// Column 6 is vdest_type. "W" jobs are passed to Backup.exe with W and must pass
				// the account check first; all others are passed with L. The job name is quoted
				// with inner quotes escaped, then the selected date text and the options follow.
				if(dbrd.GetString(6).Equals("W"))
				{
					// The reader is closed before the same connection opens the next reader.
					dbrd.Close();		
					dbrd=Utility.GetReader(ref con,"Select * from tbl_user_details",null);
					if(dbrd.Read())
						if(Utility.checkForFiles())
						{
							WebClient wc=new WebClient();
							System.Collections.Specialized.NameValueCollection Parameters=new System.Collections.Specialized.NameValueCollection();
							// Columns 1 and 2 of the first user row are posted as "user" and "p",
							// and the reader is closed before the network call.
							Parameters.Add("user",dbrd.GetString(1));
							Parameters.Add("p",dbrd.GetString(2));
							dbrd.Close();
							byte[] rb=wc.UploadValues(URL,"POST",Parameters);
							string result=System.Text.Encoding.ASCII.GetString(rb);

							// Only a reply starting with 'O' lets the restore go on. An empty or
							// any other reply stops it before Backup.exe is started.
							if(result.Length==0 || result[0]!='O')
							{
								this.strOptions="Cannot complete restoration process since user authentication could not be done in the server.";
								con.Close();
								return ;
							}						
						}
						else
						{
							this.strOptions="Cannot complete restoration process since some of the configuration files are missing. \n Try installing a new copy of the application and 'Reconfigure web account' from main menu.";
							dbrd.Close();
							con.Close();
							return ;
						}
					else
					{
						this.strOptions="Restoration process could not be completed since user details could not be validated";
						dbrd.Close();
						con.Close();
						return ;
					}

					//remote copy
					p.StartInfo.Arguments="\""+strJob.Trim().Replace("\"","\\\"")+@""" W R """+strDate+"\""+strOptions;
				}
				else
				{
					dbrd.Close();		
					//local restoration
					p.StartInfo.Arguments="\""+strJob.Trim().Replace("\"","\\\"")+@""" L R """+strDate+"\""+strOptions;
					
				}
				p.Start();
				// Output is read to its end while the process runs, so it never waits on a full
				// pipe. Any output at all is reported as errors; no output means success.
				this.strOptions=p.StandardOutput.ReadToEnd();
				p.WaitForExit();
				if(strOptions.Length>0)
					this.strOptions="Restoration process completed with the following errors.\n"+strOptions;
				else
					this.strOptions="Restoration process completed.";	

			}
			else
			{
				// With no matching job row, Backup.exe is never started.
				this.strOptions="Job details not found";
				dbrd.Close();		
			}
			con.Close();
		}
		

		/// <summary>
		/// Checks whether the restore form is in a valid state.
		///	 Specifically three checks are done -
		///	1. Checks for the number of dates selected
		///	2. whether any ohder than one is specified 
		///	3  if rdcustom is checked, a valid directory is specified  
		/// </summary>
		/// <returns>True if no error occurs</returns>
		private bool isValidRestore()
		{
			// Exactly one date must be selected, since only SelectedItems[0] is used later.
			if(lstDate.SelectedItems.Count<1)
			{
				MessageBox.Show("You need one backed up job to restore.");
				return false;
			}
			else if(lstDate.SelectedItems.Count>1)
			{
				MessageBox.Show("Please select only one  folder for restoration.");
				return false;
			}
			else
			{
				// Only a custom target is checked. It must be non-empty and must already exist.
				if(rdCustom.Checked)
					if(this.txtCustom.Text.Trim().Length>0)
					{
						DirectoryInfo di=new DirectoryInfo(txtCustom.Text);
						if(!di.Exists)
						{
							MessageBox.Show("Please select an existing folder to restore your data.");
							return false;
						}
					}
					else
					{
						MessageBox.Show("Please select a folder to restore when selecting the custom folder option.Else choos the Original location option.");
						return false;
					}			
			}
			return true;
		}


		/// <summary>
		/// Whenever customs is checked maintain directory checkbox is enabled else
		/// it is disabled.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void rdCustom_CheckedChanged(object sender, System.EventArgs e)
		{
			if(rdCustom.Checked)
				this.chkMaintainStructure.Enabled=true;
			else
			{
				// Clearing the box as well keeps a hidden tick from carrying over when Custom is
				// chosen again.
				this.chkMaintainStructure.Enabled=false;
				this.chkMaintainStructure.Checked=false;
			}
		}

		
		/// <summary>
		/// Nothing is done.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void rdOriginal_CheckedChanged(object sender, System.EventArgs e)
		{
			;
		}
	}

}
