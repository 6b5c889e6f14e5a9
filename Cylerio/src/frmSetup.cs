/*
 * Lets a user register this machine against a web account, or skip that and back up locally.
 * Submit reads the local status row, posts the credentials and the machine name to queryuser.php,
 * and the reply's first character picks the path. For 'V', createKeyPair makes and uploads a fresh
 * ssh key pair, then the form polls the server about once a minute while SetupUpdate drives the
 * progress bar. For 'O', the existing key files are reused. Both successful paths run
 * ssh-create.bat, mark row 1 as 'I' and copy the credentials into frmMain's static fields.
 */
using System;
using System.IO;
using System.Net;
using System.Web;
using System.Data;
using System.Text;
using System.Drawing;
using System.Threading;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Diagnostics;
using Cylerio.core;
using System.Resources;

namespace Cylerio
{
	/// <summary>
	/// Summary description for frmSetup.
	/// </summary>
	public class frmSetup : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Panel groupBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		protected System.Windows.Forms.TextBox txtUserName;
		protected System.Windows.Forms.TextBox txtPassword;
		private System.Windows.Forms.Button btSubmit;
		private System.Windows.Forms.Label lblMessage;
		protected System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.LinkLabel linkLabel1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.LinkLabel linkLabel2;
		protected System.Windows.Forms.Button button1;
		/// <summary>
		/// Hidden by the constructor and shown only during each polling pass of btSubmit_Click,
		/// where it covers the login panel.
		/// </summary>
		private System.Windows.Forms.Panel pnProgress;
		private System.Windows.Forms.ProgressBar prgBar;
		private System.Windows.Forms.Label lblProgress;
		/// <summary>
		/// Set by the caller; btCancel_Click disposes it before ending the application, and it may
		/// stay null.
		/// </summary>
		public frmMain fM=null;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public frmSetup()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// The progress panel starts hidden so the login controls are usable until Submit
			// reaches the polling loop.
			this.pnProgress.Visible=false;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmSetup));
			this.groupBox1 = new System.Windows.Forms.Panel();
			this.button1 = new System.Windows.Forms.Button();
			this.btCancel = new System.Windows.Forms.Button();
			this.btSubmit = new System.Windows.Forms.Button();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.txtUserName = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.lblMessage = new System.Windows.Forms.Label();
			this.linkLabel1 = new System.Windows.Forms.LinkLabel();
			this.label3 = new System.Windows.Forms.Label();
			this.linkLabel2 = new System.Windows.Forms.LinkLabel();
			this.pnProgress = new System.Windows.Forms.Panel();
			this.lblProgress = new System.Windows.Forms.Label();
			this.prgBar = new System.Windows.Forms.ProgressBar();
			this.groupBox1.SuspendLayout();
			this.pnProgress.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.BackColor = System.Drawing.Color.Transparent;
			this.groupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.button1,
																					this.btCancel,
																					this.btSubmit,
																					this.txtPassword,
																					this.txtUserName,
																					this.label2,
																					this.label1});
			this.groupBox1.Location = new System.Drawing.Point(54, 80);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(232, 120);
			this.groupBox1.TabIndex = 0;
			// 
			// button1
			// 
			this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button1.Location = new System.Drawing.Point(6, 86);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(88, 24);
			this.button1.TabIndex = 6;
			this.button1.Text = "Local Backup";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// btCancel
			// 
			this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btCancel.Location = new System.Drawing.Point(160, 86);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(56, 24);
			this.btCancel.TabIndex = 5;
			this.btCancel.Text = "Exit";
			this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
			// 
			// btSubmit
			// 
			this.btSubmit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btSubmit.Location = new System.Drawing.Point(99, 86);
			this.btSubmit.Name = "btSubmit";
			this.btSubmit.Size = new System.Drawing.Size(56, 24);
			this.btSubmit.TabIndex = 4;
			this.btSubmit.Text = "Submit";
			this.btSubmit.Click += new System.EventHandler(this.btSubmit_Click);
			// 
			// txtPassword
			// 
			this.txtPassword.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtPassword.Location = new System.Drawing.Point(84, 49);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.PasswordChar = '*';
			this.txtPassword.Size = new System.Drawing.Size(132, 20);
			this.txtPassword.TabIndex = 3;
			this.txtPassword.Text = "";
			// 
			// txtUserName
			// 
			this.txtUserName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtUserName.Location = new System.Drawing.Point(84, 19);
			this.txtUserName.Name = "txtUserName";
			this.txtUserName.Size = new System.Drawing.Size(132, 20);
			this.txtUserName.TabIndex = 2;
			this.txtUserName.Text = "";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(16, 51);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(56, 16);
			this.label2.TabIndex = 1;
			this.label2.Text = "Password";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 22);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(64, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "User Name";
			// 
			// lblMessage
			// 
			this.lblMessage.BackColor = System.Drawing.Color.Transparent;
			this.lblMessage.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblMessage.ForeColor = System.Drawing.Color.DimGray;
			this.lblMessage.Location = new System.Drawing.Point(345, 51);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new System.Drawing.Size(96, 136);
			this.lblMessage.TabIndex = 1;
			this.lblMessage.Text = 
				"Registered users - Enter user name && password to configure your web space.       For local backup click \'Cancel\'.    To Register your web account click ";
			this.lblMessage.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
			// linkLabel1
			// 
			this.linkLabel1.BackColor = System.Drawing.Color.Transparent;
			this.linkLabel1.Location = new System.Drawing.Point(377, 190);
			this.linkLabel1.Name = "linkLabel1";
			this.linkLabel1.Size = new System.Drawing.Size(31, 16);
			this.linkLabel1.TabIndex = 2;
			this.linkLabel1.TabStop = true;
			this.linkLabel1.Text = "here";
			this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
			// 
			// label3
			// 
			this.label3.BackColor = System.Drawing.Color.Transparent;
			this.label3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label3.Location = new System.Drawing.Point(48, 240);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(264, 16);
			this.label3.TabIndex = 3;
			this.label3.Text = "Not yet registered for webaccount at CyleRio?";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// linkLabel2
			// 
			this.linkLabel2.BackColor = System.Drawing.Color.Transparent;
			this.linkLabel2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.linkLabel2.LinkColor = System.Drawing.Color.Navy;
			this.linkLabel2.Location = new System.Drawing.Point(81, 256);
			this.linkLabel2.Name = "linkLabel2";
			this.linkLabel2.Size = new System.Drawing.Size(184, 16);
			this.linkLabel2.TabIndex = 4;
			this.linkLabel2.TabStop = true;
			this.linkLabel2.Text = " Register for a new account FREE!";
			this.linkLabel2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
			// 
			// pnProgress
			// 
			this.pnProgress.BackColor = System.Drawing.Color.White;
			this.pnProgress.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this.lblProgress,
																					 this.prgBar});
			this.pnProgress.Location = new System.Drawing.Point(9, 48);
			this.pnProgress.Name = "pnProgress";
			this.pnProgress.Size = new System.Drawing.Size(312, 168);
			this.pnProgress.TabIndex = 5;
			// 
			// lblProgress
			// 
			this.lblProgress.BackColor = System.Drawing.Color.Transparent;
			this.lblProgress.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.lblProgress.ForeColor = System.Drawing.Color.Gray;
			this.lblProgress.Location = new System.Drawing.Point(16, 66);
			this.lblProgress.Name = "lblProgress";
			this.lblProgress.Size = new System.Drawing.Size(288, 40);
			this.lblProgress.TabIndex = 1;
			// 
			// prgBar
			// 
			this.prgBar.Location = new System.Drawing.Point(10, 24);
			this.prgBar.Maximum = 300;
			this.prgBar.Name = "prgBar";
			this.prgBar.Size = new System.Drawing.Size(296, 16);
			this.prgBar.Step = 1;
			this.prgBar.TabIndex = 0;
			// 
			// frmSetup
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size(450, 294);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.pnProgress,
																		  this.linkLabel2,
																		  this.label3,
																		  this.linkLabel1,
																		  this.lblMessage,
																		  this.groupBox1});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "frmSetup";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Cylerio::Configure your web account...";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmSetup_Closing);
			this.Load += new System.EventHandler(this.frmSetup_Load);
			this.groupBox1.ResumeLayout(false);
			this.pnProgress.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void frmSetup_Load(object sender, System.EventArgs e)
		{
		
		}

		#region Click Events
		/// 
		/// Submit Click Event
		/// This event calls the queryuser.php to check the credentials of the user
		/// after which the upload.php is called with the public and private key
		/// Web service needs to send the machine name.
		/// 
		protected virtual void btSubmit_Click(object sender, System.EventArgs e)
		{			
			// Declared outside the try block so the catch block can still close a connection that
			// was opened before a failure.
			OleDbConnection objConn=null;

			try
			{
				this.Cursor=Cursors.WaitCursor;
				bool bProceed=false;
				// The private key file; its public half is expected beside it under the same name
				// plus ".pub".
				String sshLocalFile = Settings.SSHPath+@"\"+Settings.SSHFile;
				String sshPath = Settings.SSHPath+@"\";
				String validateURL=Settings.WebUrl+"queryuser.php";
				
				String retData="";
				String strLinLogin="";
				String strUpdate="";

				WebClient wclient=new WebClient();

				objConn=Utility.OpenConnection();

				OleDbParameter[] oParams=null;
				// Only the first row is read, and column index 4 is the status that the later
				// update sets to 'I'. An empty table lets configuration go ahead.
				OleDbDataReader oReader = Utility.GetReader(ref objConn,"Select * from tbl_user_details",oParams);

				if(oReader.Read())
				{
					if(oReader.GetString(4).Equals("I"))
					{
						MessageBox.Show("The web account configuration for this user has been over.\n If you still need to proceed with configuration use the 'Reconfigure web account' option from the main menu.");
						// Already configured: the method returns without posting anything and
						// leaves the form open.
						oReader.Close();bProceed=true;objConn.Close();
						this.Cursor=Cursors.Default;
						return;
					}
					else
						oReader.Close();
				}
				else
					oReader.Close();

				
				// The same three fields are repeated as query parameters on the upload URL built
				// in createKeyPair.
				NameValueCollection nvcParams=new NameValueCollection();
				nvcParams.Add("user",txtUserName.Text.Trim());
				nvcParams.Add("p",txtPassword.Text.Trim());
				nvcParams.Add("mn",Environment.MachineName);

				linkLabel1.Visible=false;
				lblMessage.Text="Validating user details with the server...";
				lblMessage.Visible=true;

				// UploadValues is synchronous, so the UI thread waits for the reply. The reply is
				// decoded as ASCII, and only its first character is tested below.
				byte[] postRet = wclient.UploadValues(validateURL,"POST",nvcParams);
				retData=Encoding.ASCII.GetString(postRet);
				
				if(retData[0]=='V')
				{
					// This one hidden Process object is reused: createKeyPair runs ssh-keygen
					// through it, and it later runs the batch file.
					Process genprocess = new Process();
					genprocess.EnableRaisingEvents=false;
					genprocess.StartInfo.CreateNoWindow = true;
					genprocess.StartInfo.UseShellExecute = true;
					genprocess.StartInfo.WindowStyle=ProcessWindowStyle.Hidden;

					if(createKeyPair(wclient,genprocess))
					{
						strLinLogin="";
						lblMessage.Text="It will take another 1 minute for the configuration process.Please have patience.";
						lblMessage.Update();
						bool bContinue=true;
						// Each pass runs SetupUpdate on a worker thread, hands that thread to
						// Utility.waitForThread, then posts the credentials again. A reply
						// starting with 'O' ends the loop; any other reply asks the user whether
						// to try another pass.
						while(bContinue)
						{
							this.Update();
							Thread tThread=new Thread(new ThreadStart(SetupUpdate));
							// Each pass adds 300 to the bar and Maximum is 300, so without this
							// reset a second pass would go past Maximum and the setter would
							// throw.
							this.prgBar.Value=0;
							this.pnProgress.Visible=true;
							tThread.Start();
							Utility.waitForThread(tThread,this);
							
							postRet=wclient.UploadValues(validateURL,"POST",nvcParams);
							retData="";
							retData = Encoding.ASCII.GetString(postRet);

							if(retData[0]=='O')
							{
								bContinue=false;
								// Drops the first two characters of the reply; a six-character
								// reply gives its last four as the login name.
								strLinLogin = retData.Substring(2,retData.Length-2);
								Misce.createSetupFiles(strLinLogin,Settings.WebServer);
													
								genprocess.StartInfo.FileName=sshPath+"ssh-create.bat"; 
								genprocess.StartInfo.Arguments="\"mkdir ~/tst\"";
								genprocess.Start();
								genprocess.WaitForExit();

								// OLE DB binds '?' placeholders by position, so the parameter
								// array below must stay in the same order as the columns here.
								// Only the row with nuser_id 1 is touched.
								strUpdate="Update tbl_user_details set vuser_name=?,vpassword=?,vlinux_login=?,ddate_activation=?,vstatus='I' Where nuser_id=1";
								oParams=new OleDbParameter[4];
								oParams[0]=new OleDbParameter("@vuname",txtUserName.Text.Trim());
								oParams[1]=new OleDbParameter("@vpwd",txtPassword.Text.Trim());
								oParams[2]=new OleDbParameter("@vlinLogin",strLinLogin.Trim());
								oParams[3]=new OleDbParameter("@dactivate",System.DateTime.Now.ToString());
								OleDbTransaction Trans=null;
								Utility.ExecuteSql(ref objConn,ref Trans , strUpdate,ref oParams);
								
								// The main form reads these static fields, so it sees the new
								// account without reading the database again.
								frmMain.pubStatus="I";
								frmMain.pubUserName=txtUserName.Text;
								frmMain.pubPassword=txtPassword.Text;
								frmMain.pubLinux=strLinLogin;

								this.pnProgress.Visible=false;
								MessageBox.Show("Your web account has been configured successfully. You can start backing up to the web server securely.");
								bProceed=true;
							}								
							else
							{
								this.pnProgress.Visible=false;
								// Cancel ends the loop with bProceed false and leaves the form
								// open; OK starts another full pass with the bar reset.
								DialogResult result=MessageBox.Show("It seems like the server is busy.Please wait for another 1 minute.Click OK to continue.","Cylerio",MessageBoxButtons.OKCancel,MessageBoxIcon.Warning);
								if (result ==  DialogResult.Cancel)
								{
									bContinue=false;bProceed=false;
								}
								this.Update();
							}
						}
						// The form closes only after a successful pass; a cancelled loop keeps it
						// open for another Submit.
						if(bProceed)
						{	
							this.Cursor=Cursors.Default;
							this.Close();
						}
					}
					else
					{
						// Reached when the private key upload did not return exactly "O", or the
						// public key upload did not start with 'O'.
						MessageBox.Show("Some Unspecified Error Occurred During The Process.Try again.");
						lblMessage.Text="Some Unspecified Error Occurred During The Process.Try again.";
						lblMessage.Visible=true;linkLabel1.Visible=false;
					}
				}
				else
				{
					// The server already knows this account. The local status is updated only when
					// both key files from an earlier setup are still present.
					if(retData[0]=='O')
					{
						if(File.Exists(sshLocalFile) && File.Exists(sshLocalFile+".pub"))
						{
							strLinLogin = retData.Substring(2,retData.Length-2);
							frmMain.pubStatus="I";
							frmMain.pubUserName=txtUserName.Text;
							frmMain.pubPassword=txtPassword.Text;
							frmMain.pubLinux=strLinLogin;
							Misce.createSetupFiles(strLinLogin,Settings.WebServer);

							Process createprocess = new Process();
							createprocess.EnableRaisingEvents=false;
							createprocess.StartInfo.CreateNoWindow = true;
							createprocess.StartInfo.UseShellExecute = true;
							createprocess.StartInfo.WindowStyle=ProcessWindowStyle.Hidden;
							createprocess.StartInfo.FileName=sshPath+"ssh-create.bat"; 
							createprocess.StartInfo.Arguments="\"mkdir ~/tst\"";
							createprocess.Start();
							createprocess.WaitForExit();

							strUpdate="Update tbl_user_details set vuser_name=?,vpassword=?,vlinux_login=?,ddate_activation=?,vstatus='I' Where nuser_id=1";
							oParams=new OleDbParameter[4];
							oParams[0]=new OleDbParameter("@vuname",txtUserName.Text);
							oParams[1]=new OleDbParameter("@vpwd",txtPassword.Text);
							oParams[2]=new OleDbParameter("@vlinLogin",strLinLogin);
							oParams[3]=new OleDbParameter("@dactivate",System.DateTime.Now.ToString());
							
							OleDbTransaction Trans=null;
							Utility.ExecuteSql(ref objConn,ref Trans , strUpdate,ref oParams);
							MessageBox.Show("The web account for the user has been configured and account activated.");
						}
						else
							MessageBox.Show("Your web account has been configured in web server.Seems like your local configuration is not correct.Try 'Reconfigure web account' from the main menu.");

						this.Cursor=Cursors.Default;

						// Closes the form in both cases, whether the key files were found or not.
						this.Close();
					}
					else
						displayCustomMessage(retData);

					// Every non-'V' reply returns here after closing the connection and restoring
					// the cursor.
					if(objConn.State==ConnectionState.Open)
						objConn.Close();
					this.Cursor=Cursors.Default;
					return;
				}
				if(objConn.State==ConnectionState.Open)
					objConn.Close();
				this.Cursor=Cursors.Default;
			}
			catch(Exception)
			{
				// Any exception ends up here, including an empty reply, because retData[0] then
				// throws IndexOutOfRangeException.
				if(objConn!=null && objConn.State==ConnectionState.Open)
					objConn.Close();
				MessageBox.Show("Error in process. One possible reason could be non-availability of internet connection.");
			}
			// Runs after both the normal path and the catch block, so the wait cursor never stays
			// on.
			this.Cursor=Cursors.Default;
		}

		/// <summary>
		/// Makes a new key pair with the rsync folder's ssh-keygen and uploads both halves with
		/// upload.php; true when the server stored both.
		/// </summary>
		protected bool createKeyPair(WebClient wclient, Process genprocess)
		{
			String sshLocalFile = Settings.SSHPath+@"\"+Settings.SSHFile;
			String sshPath = Settings.SSHPath+@"\";
			// The credentials and machine name are URL-encoded because they travel in the query
			// string here, not in a form body.
			String inputURL=Settings.WebUrl+"upload.php?user="+HttpUtility.UrlEncode(txtUserName.Text.Trim())+"&p="+HttpUtility.UrlEncode(txtPassword.Text.Trim())+"&mn="+ HttpUtility.UrlEncode(Environment.MachineName);
			// Old key files are removed first so that ssh-keygen does not stop at an overwrite
			// prompt in its hidden window.
			if(File.Exists(sshLocalFile))
				File.Delete(sshLocalFile);
					
			if(File.Exists(sshLocalFile+".pub"))
				File.Delete(sshLocalFile+".pub");

			genprocess.StartInfo.FileName=sshPath+"ssh-keygen"; 
			// -N "" sets an empty passphrase and -f writes the key to sshLocalFile; ssh-keygen
			// also writes the ".pub" file next to it.
			genprocess.StartInfo.Arguments="-P \"\" -N \"\" -f \""+sshLocalFile+"\"";
					
			lblMessage.Text="Your identification token is being generated now .....";
			lblMessage.Update();

			genprocess.Start();
			genprocess.WaitForExit();

			lblMessage.Text="Your identification token has been generated!";					
			lblMessage.Update();

			/*
			 * Upload the private key in the upload.php script.
			 */
			byte[] postRet = wclient.UploadFile(inputURL+"&pr=p","POST",sshLocalFile);					
			// The first reply must be exactly "O", but for the second only its first character is
			// checked. An empty second reply throws, and that exception reaches btSubmit_Click's
			// catch block.
			if(!Encoding.ASCII.GetString(postRet).Equals("O"))
				return false;
			postRet=wclient.UploadFile(inputURL+"&pr=pb","POST",sshLocalFile+".pub");
			return Encoding.ASCII.GetString(postRet)[0]=='O';
		}

		/// <summary>
		/// Cancel Click Event
		/// </summary>
		protected virtual void btCancel_Click(object sender, System.EventArgs e)
		{
			// Unlike the Local Backup button, this disposes this form and the main form, then ends
			// the whole application.
			this.Dispose();
			if(fM!=null)
				fM.Dispose();
			Application.Exit();
		}
		#endregion

		protected void displayCustomMessage(String ch)
		{
			// The whole reply must match exactly, so "N" followed by a newline falls through to
			// the default message.
			switch(ch)
			{
				case "NP":
					MessageBox.Show("You do not have any active plans at Cylerio.  Please purchase a plan at cylerio.com to continue with configuring web space.");
					lblMessage.Text="You do not have any active plans at Cylerio.  Please purchase a plan at cylerio.com to continue with configuring web space.";
					lblMessage.Visible=true;linkLabel1.Visible=false;
					break;
				case "N":
					MessageBox.Show("Incorrect user name / password.");
					// This text ends with "click " and linkLabel1 is made visible, so the "here"
					// link completes the sentence.
					lblMessage.Text="Incorrect user name / password.  To register as a new user click ";
					lblMessage.Visible=true;linkLabel1.Visible=true;
					break;
				case "U":
					MessageBox.Show("Your web account will be configured within 1 minute. Please try again.");
					lblMessage.Text="Your web account will be configured within 1 minute. Please try again.";
					lblMessage.Visible=true;linkLabel1.Visible=false;
					break;
				case "O":
					MessageBox.Show("Your web account has been configured and account activated.\n If you still cannot backup to the server please try to reconfigure your web account.");
					lblMessage.Text="Your web account has been configured and account activated.\n If you still cannot backup to the server please try to reconfigure your web account.";
					lblMessage.Visible=true;linkLabel1.Visible=false;
					break;
				default:
					MessageBox.Show("Unspecified error.  Please try again.");
					lblMessage.Text="Unspecified error.  Please try again.";
					lblMessage.Visible=true;linkLabel1.Visible=true;
					break;
			}
		}
		private void testing(String strExecutable,String strPath)
		{
			Process runprocess = new Process();
			runprocess.StartInfo.UseShellExecute = true;
			runprocess.StartInfo.WindowStyle=ProcessWindowStyle.Hidden;
			
			MessageBox.Show(strExecutable+"ssh-key.batc:\\testapplication\\rsync\\ssh2\\");
			runprocess.StartInfo.FileName=strExecutable+"ssh-key.bat"; 
			runprocess.StartInfo.Arguments="c:\\testapplication\\rsync\\ssh2\\identity";
			runprocess.Start();
			runprocess.WaitForExit();

		}
		/// <summary>
		/// Runs on a worker thread: 300 ticks of 200 ms each, about 60 seconds, and each tick adds
		/// 1 to the bar. Every 25th tick shows the next tip: tick 25 shows index 0, and tick 300
		/// shows index 11, the blank entry, which clears the label.
		/// </summary>
		private void SetupUpdate()
		{
			int i=0;
			String strDescr1="Your data will be securely stored in the server.";
			String strDescr2="You will be able to reconfigure your last stored settings using reconfigure option.";
			String strDescr3="You can use the maintain single copy option to maintain only the recent copy of your data in the server.";
			String strDescr4="You can use the Create new copy option to maintain multiple copies of your data in the server.";
			String strDescr5="Schedule your jobs to run once/daily/weekly/monthly.";
			String strDescr6="Restoration of your data is fast and simple.";
			String strDescr7="If maintaining multiple copies, delete older version of your data in web server to save space.";
			String strDescr8="Your data is transferred in the secure mode.";
			String strDescr9="While selecting files/folders for job, instead of selecting multiple files on the same level,try to select the base folder.";
			String strDescr10="Incremental backups happen in case of single copies.";
			String strDescr11="Server is being searched for your account details";
			String strDescr12=" ";


			String[] strArray={strDescr1,strDescr2,strDescr3,strDescr4,strDescr5,strDescr6,strDescr7,strDescr8,strDescr9,strDescr10,strDescr11,strDescr12};

			while(i<300)
			{
				Thread.Sleep(200);					
				i++;
				// The controls are changed on the window's own thread.
				this.Invoke(new MethodInvoker(delegate
				{
					this.Update();
					this.prgBar.Value=this.prgBar.Value+1;					
					if(i % 25==0)
						this.lblProgress.Text=strArray[i/25-1];
				}));
			}
		}

		/// <summary>
		/// Both link labels use this handler. It first tries the default browser, then lets the
		/// shell open the URL, and shows the URL only if both attempts throw.
		/// </summary>
		private void linkLabel1_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			Process process = new Process();
			process.EnableRaisingEvents=false;
			process.StartInfo.UseShellExecute = true;
			try
			{
				process.StartInfo.FileName=frmMain.getDefaultBrowser();
				process.StartInfo.Arguments = Settings.RegisterUrl;
				process.Start();
			}
			catch(Exception)
			{
				try
				{
					Process.Start(Settings.RegisterUrl);
				}
				catch(Exception)
				{
					MessageBox.Show("Failed to open registration page. Please open the url "+Settings.RegisterUrl+" in your browser for registration and buying space.");
				}
			}
		}

		private void frmSetup_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
		}

		/// <summary>
		/// Local Backup only closes this form; unlike btCancel_Click, it does not call
		/// Application.Exit.
		/// </summary>
		private void button1_Click(object sender, System.EventArgs e)
		{
			this.Close();	
		}

	}
}
