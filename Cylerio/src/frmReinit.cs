/*
 * Reuses the setup form's fields to reconfigure a web account on this machine. Submit posts the
 * user name, password and machine name to queryuser.php, which must reply starting with 'O'; other
 * replies go to displayCustomMessage. It then creates a key pair, writes the setup files, and runs
 * rsync-restore.bat to copy the server's Backup.mdb over the local database. Finally it updates
 * user row 1 with status 'I' and copies the same values into frmMain's static fields. Any
 * exception shows a connection error.
 */
using System;
using System.Net;
using System.Text;
using System.Collections.Specialized;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Diagnostics;
using Cylerio.core;

namespace Cylerio
{
	/// <summary>
	/// Reconfigure web account: the setup dialog, whose Submit redoes the local configuration of an
	/// account that the server reports as configured, and brings back the last stored database.
	/// </summary>
	public class frmReinit : frmSetup
	{
		/// <summary>
		/// The main form, whose job list is reloaded after the reconfiguration.
		/// </summary>
		public new frmMain ParentForm;

		public frmReinit()
		{
			this.Text="Cylerio::Reconfigure web account...";
			this.button1.Visible=false;
			this.btCancel.Text="Cancel";
		}

		protected override void btSubmit_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.Cursor=Cursors.WaitCursor;
				WebClient wclient=new WebClient();
				NameValueCollection nvcParams=new NameValueCollection();
				nvcParams.Add("user",txtUserName.Text.Trim());
				nvcParams.Add("p",txtPassword.Text.Trim());
				nvcParams.Add("mn",Environment.MachineName);
				String retData=Encoding.ASCII.GetString(wclient.UploadValues(Settings.WebUrl+"queryuser.php","POST",nvcParams));
				if(retData[0]!='O')
				{
					displayCustomMessage(retData);
					this.Cursor=Cursors.Default;
					return;
				}
				// Everything after the first two characters is the login, e.g. "O|bob" gives
				// "bob". An empty reply or a one-character reply throws and ends in the catch
				// message.
				String strLinLogin=retData.Substring(2,retData.Length-2);
				Process genprocess=new Process();
				genprocess.EnableRaisingEvents=false;
				genprocess.StartInfo.CreateNoWindow=true;
				genprocess.StartInfo.UseShellExecute=true;
				genprocess.StartInfo.WindowStyle=ProcessWindowStyle.Hidden;
				// If key creation fails, the method stops before any setup file or database change
				// is made.
				if(!createKeyPair(wclient,genprocess))
				{
					MessageBox.Show("Some Unspecified Error Occurred During The Process.Try again.");
					this.Cursor=Cursors.Default;
					return;
				}
				Misce.createSetupFiles(strLinLogin,Settings.WebServer);

				//bring back the last stored settings
				genprocess.StartInfo.FileName=Settings.SSHPath+@"\rsync-restore.bat";
				// The remote path is the login's data/Backup.mdb; the local target is
				// Settings.Database passed through getSourceTransNew and prefixed with
				// /"cygdrive"/. WaitForExit makes the copy finish before the database is opened
				// below.
				genprocess.StartInfo.Arguments=Settings.WebServer+":/home/"+strLinLogin+"/data/Backup.mdb "+@"/""cygdrive""/"+Utility.getSourceTransNew(Settings.Database);
				genprocess.Start();
				genprocess.WaitForExit();

				OleDbConnection objConn=Utility.OpenConnection();
				OleDbParameter[] oParams=new OleDbParameter[4];
				oParams[0]=new OleDbParameter("@vuname",txtUserName.Text.Trim());
				oParams[1]=new OleDbParameter("@vpwd",txtPassword.Text.Trim());
				oParams[2]=new OleDbParameter("@vlinLogin",strLinLogin.Trim());
				oParams[3]=new OleDbParameter("@dactivate",System.DateTime.Now.ToString());
				// Passed as null; no transaction is begun here.
				OleDbTransaction Trans=null;
				Utility.ExecuteSql(ref objConn,ref Trans,"Update tbl_user_details set vuser_name=?,vpassword=?,vlinux_login=?,ddate_activation=?,vstatus='I' Where nuser_id=1",ref oParams);
				objConn.Close();

				// Setting pubStatus to "I" lets frmCreateJob offer the Web server destination.
				frmMain.pubStatus="I";
				frmMain.pubUserName=txtUserName.Text.Trim();
				frmMain.pubPassword=txtPassword.Text.Trim();
				frmMain.pubLinux=strLinLogin;
				if(ParentForm!=null)
					ParentForm.loadJobs();
				this.Cursor=Cursors.Default;
				MessageBox.Show("Your web account has been reconfigured successfully. Your last stored settings have been restored.");
				this.Close();
			}
			catch(Exception)
			{
				MessageBox.Show("Error in process. One possible reason could be non-availability of internet connection.");
			}
			// This resets the cursor on the catch path as well; the other exits reset it
			// themselves.
			this.Cursor=Cursors.Default;
		}

		protected override void btCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
	}
}
