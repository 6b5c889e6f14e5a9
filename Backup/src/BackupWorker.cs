/*
 * Backs up and restores the items of named jobs, copying each file or folder either to a local
 * destination or, through batch files in the SSH folder, to a remote server. Main reads its
 * positional arguments and chooses backup or restore, local or web. The backup methods walk a
 * job's rows in tbl_jobdetails with one reader, copy each item and collect its detail id and copy
 * location in a Hashtable, then write that table to tbl_jobprocess. The restore methods find the
 * rows to bring back by joining tbl_jobprocess on job name and copy date. Progress goes to
 * tbl_schedule_log, a per-run error file in the log folder and the client text log, and a failed
 * run sets the process exit code to 1.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Collections;
using System.Net;
using System.Data.OleDb;
using Backup.core;

namespace Backup
{
	/// <summary>
	/// Every member is static and there are no fields, so methods share state only through
	/// arguments, the database, Settings and the log files.
	/// </summary>
	class BackupWorker
	{
		
			/// <summary>
			/// The main entry point for the application.
			/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			
			// Arguments are positional: 0 is the job name, 1 is "W" for web or another value for
			// local, 2 is "R" for a restore, and a restore also reads date, overwrite flag and
			// location from 3 to 5. args[2] is read before any try, so a run with fewer than three
			// arguments throws before anything is logged.
			if(args[2].Equals("R"))
			{
				try
				{

					string strDate=args[3];
					string strOverwrite=args[4];
					string strLocation=args[5];
					string strMDS="";
					string strCustom="";
					// Only location "1", a custom folder, reads arguments 6 and 7; with location
					// "0" both stay empty and the restore methods never read them.
					if(strLocation.Equals("1"))
					{
						strMDS=args[6];
						strCustom=args[7];
					}
					if(args[1].Equals("W"))
					{
						// Utility.checkForFiles gates every web run. When it returns false only
						// the client log gets a line, worded by status "C" as missing
						// configuration files, and the exit code is left at 0.
						if(Utility.checkForFiles())
						{
							restoreWeb(args[0],strDate,strOverwrite,strLocation,strMDS,strCustom);
						}
						else
						{
							logFile(args[0],"C","C","Config Files Missing","N","O",DateTime.Now.ToString(),"R");
						}
					}
					else
					{
						restoreLocal(args[0],strDate,strOverwrite,strLocation,strMDS,strCustom);
					}
				}
				catch(Exception e)
				{
					// Cylerio shows what is printed here as the restoration's errors.
					System.Console.WriteLine("Cannot complete restoration: " + e.Message);
					// With status "F" and action "R" logFile writes "Restore Job <name> failed on
					// <time>"; exit code 1 tells the caller the restore did not finish.
					logFile(args[0],"F","U","FAILURE","F","F",DateTime.Now.ToString(),"R");
					Environment.ExitCode=1;
				}
			}
			else
			{
				// Printed before the try, so the message appears even when the job cannot start.
				System.Console.WriteLine("Do not close this window!  Cylerio data backup in progress... ");
				try
				{
					// A second argument that is neither "L" nor "W" runs no backup and writes no
					// log line.
					if(args[1].Equals("L"))
					{
						copyMain(args[0]);
					}
					else 
						if(args[1].Equals("W"))
					{
						if(Utility.checkForFiles())
						{
							copyWeb(args[0]);
						}
						else
						{
							logFile(args[0],"C","C","Config Files Missing","N","O",DateTime.Now.ToString(),"B");
						}
					}
				}
				catch(Exception)
				{
					// Exceptions that escape copyMain or copyWeb are recorded only in the client
					// log; a schedule row already inserted for the run keeps the status it last
					// had.
					logFile(args[0],"F","U","FAILURE","F","F",DateTime.Now.ToString(),"B");
					Environment.ExitCode=1;
				}
			}

		}

		/// <summary>
		/// This method is for executing local backups.
		/// </summary>
		/// <param name="strJob">Name of the Job.</param>
		private static void copyMain(string strJob)
		{
			/*Declaring container for the key and values that will be used for updation into the job process
			 table*/
			Hashtable arrKeyVal=new Hashtable();
			DirectoryInfo dirSource=null;
			FileInfo fileSource=null;
			// This one connection first serves the detail reader and, after the reader is closed,
			// the tbl_jobprocess transaction; logSchedule opens a connection of its own on every
			// call.
			OleDbConnection conn=Utility.OpenConnection();
			string strFlagNew="";
			// Columns used below are 0 detail id, 3 source path, 4 source type ("D" for a folder,
			// anything else a file), 5 destination, 6 destination type and 7 overwrite flag. The
			// first row's destination, type and flag decide where the whole job goes.
			string strQry="Select njob_det_id,njob_id,vname,vsource,vsource_type,\r\n\t\t\t\t\t\t vdestination,vdest_type,voverwrite,vinit_status from tbl_jobdetails\r\n\t\t\t\t\t\t where vname=?";
			OleDbParameter[]arrParams=new OleDbParameter[1];
			arrParams[0]=new OleDbParameter("@vname",strJob);
	
			OleDbDataReader oR=Utility.GetReader(ref conn,strQry,arrParams);
			// With no matching rows nothing is copied or logged and only the connection is closed.
			if (oR.Read())
			{
				// Only destination type "L" is handled here; rows of any other type are skipped
				// without a log entry.
				if(oR.GetString(6).Equals("L"))
				{
					string strDestination=oR.GetString(5);

					//If job overwrite is not specified then create a new folder
					if((oR.GetString(7)).Equals("N"))
					{
						strDestination=strDestination + "\\" + strJob + "_multiple\\" + strJob + DateTime.Now.ToFileTime();
						strFlagNew="N";
					}
					else
					{
						strDestination=strDestination + "\\" + strJob + "_single";
						strFlagNew="O";
					}
					//Variables to show the job start or complete status
					string strStartDate=DateTime.Now.ToString();
					string strCopy="";
					string logFileName="";
					// Slashes, spaces and colons of the start time become '-', '_' and '-' so the
					// text can sit in a file name; the first logRsync call creates the file.
					logFileName = strJob + "_log_" + strStartDate.Replace("/","-").Replace(" ","_").Replace(":","-") + ".rtf";					
					logRsync(logFileName,"Error log for the job  " + strJob + " on " + strStartDate+"\r\n");
					bool flagStatus=true;
					// Option "I" inserts the schedule row; every later call with "U" updates the
					// row matched by job name and this exact strStartDate, so that text must be
					// reused unchanged.
					logSchedule(strJob,"I","I","In Process","N","O",strStartDate,"B");
					logFile(strJob,"I","I","In Process","N","O",DateTime.Now.ToString(),"B");
					// A do-while because the first row was already read by the if above; a
					// continue inside jumps to the while test, which moves to the next row.
					do
					{
						try
						{
							if(oR.GetString(4).Equals("D"))
							{
								//Check whether the source is present or not
								dirSource=new DirectoryInfo(oR.GetString(3));
								if(!dirSource.Exists)
								{
									//Report Error
									logRsync(logFileName,"The specified directory " + oR.GetString(3) + "doesn't exist.");
									// The missing folder is logged in the error file only, and the
									// job still counts as successful.
									continue;
								}
								// Each folder item gets its own subfolder named "_" plus the
								// detail id, e.g. detail 7 lands in D:\Bk\Docs_single\_7\.
								strCopy=strDestination + "\\_" + oR.GetInt32(0) + "\\";
								try
								{
									// The id is recorded before copying, so the item reaches
									// tbl_jobprocess even when some files inside it are skipped;
									// Hashtable.Add throws on a repeated id, which ends in the
									// last catch below.
									arrKeyVal.Add(oR.GetInt32(0),strDestination + "\\_" + oR.GetInt32(0) + "\\");
									// Passing the error file name makes Copy copy only newer files
									// and log each file it cannot copy.
									copyDirectory(oR.GetString(3),strDestination + "\\_" + oR.GetInt32(0) + "\\",oR.GetString(3).Length,244-strCopy.Length,logFileName);
								}
								catch(PathTooLongException)
								{
									logRsync(logFileName," " + oR.GetString(3) + " can't be copied due to longer file/path length.");
									continue;
								}
								catch(UnauthorizedAccessException)
								{
									// copy permission issue or attept to copy directory to file or vice -versa
									logRsync(logFileName," " + oR.GetString(3) + " can't be copied due to insufficient permissions.");
									continue;
								}
								catch(Exception)
								{
									// copy permission issue or attept to copy directory to file or vice -versa
									logRsync(logFileName," " + oR.GetString(3) + " cannot be copied.");
									continue;

								}
							}
							else
							{
								try
								{
									//This copy operation will execute if backup type is files.
									//Here we need not check whether the destination directory exists or not
									//because the path given by the user is file type.Eg Z:\DP\Chapter3.doc
									//and Z:\DP must be there.So if this is not there code goes to exception
									//part.
									fileSource=new FileInfo(oR.GetString(3));
									// The job folder is created here because file items copy
									// straight into it, while folder items get their destination
									// created inside Copy.
									DirectoryInfo dirTest=new DirectoryInfo(strDestination);
									if(!dirTest.Exists)
										dirTest.Create();
									if(fileSource.Exists)
									{
										// A file item is stored under the detail id plus "_" with
										// its own name dropped, e.g. detail 3 becomes
										// D:\Bk\Docs_single\3_.
										strCopy=strDestination + "\\" + oR.GetInt32(0) + "_";
										FileInfo destFileExists=new FileInfo(strCopy);
										// Copies only when no earlier copy exists or the source
										// was written later; a skipped copy still records the id,
										// so the item stays listed in tbl_jobprocess.
										if(!destFileExists.Exists || fileSource.LastWriteTime>destFileExists.LastWriteTime)
											fileSource.CopyTo(strDestination + "\\" + oR.GetInt32(0) + "_",true);
										arrKeyVal.Add(oR.GetInt32(0),strDestination + "\\" + oR.GetInt32(0) + "_");
										destFileExists=null;
									}
									else
										logRsync(logFileName,"The specified file " + oR.GetString(3) + "doesn't exist.");
									dirTest=null;
									fileSource=null;
								}
								catch(PathTooLongException)
								{
									logRsync(logFileName," " + oR.GetString(3) + " can't be copied due to longer file/path length.");
									continue;
								}
								catch(UnauthorizedAccessException)
								{
									// copy permission issue or attept to copy directory to file or vice -versa
									logRsync(logFileName," " + oR.GetString(3) + " can't be copied due to insufficient permissions.");
									continue;
								}
								catch(Exception)
								{
									// copy permission issue or attept to copy directory to file or vice -versa
									logRsync(logFileName," " + oR.GetString(3) + " cannot be copied.");
									continue;

								}
							}
						}
						catch(Exception)
						{
							// Only exceptions that pass the inner catches get here, such as a
							// failure reading the row; the job is marked failed and the success
							// update is skipped, yet the loop goes on with the next row.
							flagStatus=false;
							//Report failure
							logSchedule(strJob,"F","U","FAILURE","F","F",strStartDate,"B");
						}
					}while(oR.Read());
					// Closed before the transaction below begins on the same connection.
					oR.Close();
					//if the copy operation is through here then all details of the job are loaded which
					//in turn means that the job succeded in copying all and there was no error in reading
					//the job details from the database.
					if(flagStatus)
					{
						// Updates the schedule row inserted at the start to status "S"; the client
						// log gets its own success line with the current time.
						logSchedule(strJob,"S","U","SUCCESS","N","N",strStartDate,"B");
						logFile(strJob,"S","U","SUCCESS","N","N",DateTime.Now.ToString(),"B");
					}
					else
					{
						// The schedule row already holds its failure update from the catch inside
						// the loop, so only the client log and the exit code are set here.
						logFile(strJob,"F","U","FAILURE","F","F",DateTime.Now.ToString(),"B");
						Environment.ExitCode=1;
					}
					OleDbParameter[] arrTemp=null;
					OleDbTransaction oTran=null;
					IDictionaryEnumerator myEnumerator = arrKeyVal.GetEnumerator();

					//job process updation for create new
					//It is also assumed that the job id in jobprocess should exist in jobdetails because a
					//job of copy is possible only if the jobdetails have atleast a single detail else the
					//job is not at all declared.So there is no need to check whether the key exists in
					//jobdetails.
					if(strFlagNew.Equals("N"))
					{
						// Create-new mode inserts one tbl_jobprocess row per copied item, all
						// stamped with strStartDate, which is the date a restore later matches on.
						oTran=conn.BeginTransaction();
						strQry="Insert into tbl_jobprocess(vname,njob_det_id,vactual_copy,ddateofcopy) Values(?,\r\n\t\t\t\t\t\t?,?,?)";
						while(myEnumerator.MoveNext())
						{
							arrTemp=new OleDbParameter[4];
							arrTemp[0]=new OleDbParameter("@vname",strJob);
							arrTemp[1]=new OleDbParameter("@jdid",myEnumerator.Key);
							arrTemp[2]=new OleDbParameter("@vact_copy",myEnumerator.Value);
							arrTemp[3]=new OleDbParameter("@ddate",strStartDate);
							Utility.ExecuteSql(ref conn,ref oTran,strQry,ref arrTemp);
							arrTemp=null;
						}
						oTran.Commit();
						arrTemp=null;

					}
					else if(strFlagNew.Equals("O"))
					{
						oTran=conn.BeginTransaction();
						// Overwrite mode deletes the earlier row for each name and detail id
						// before inserting, so each item keeps exactly one row pointing at the
						// _single folder; deletes and inserts share one transaction.
						string strQry2="Delete from tbl_jobprocess where vname=? AND njob_det_id=?";
						strQry="Insert into tbl_jobprocess(vname,njob_det_id,vactual_copy,ddateofcopy) Values(?,\r\n\t\t\t\t\t\t?,?,?)";
						while(myEnumerator.MoveNext())
						{
							arrTemp=new OleDbParameter[2];
							arrTemp[0]=new OleDbParameter("@vname",strJob);
							arrTemp[1]=new OleDbParameter("@jdid",myEnumerator.Key);
							Utility.ExecuteSql(ref conn,ref oTran,strQry2,ref arrTemp);
							arrTemp=null;
							arrTemp=new OleDbParameter[4];
							arrTemp[0]=new OleDbParameter("@vname",strJob);
							arrTemp[1]=new OleDbParameter("@jdid",myEnumerator.Key);
							arrTemp[2]=new OleDbParameter("@vact_copy",myEnumerator.Value);
							arrTemp[3]=new OleDbParameter("@ddate",strStartDate);
							Utility.ExecuteSql(ref conn,ref oTran,strQry,ref arrTemp);
							arrTemp=null;
						}
						// Committed once after every item; an exception from ExecuteSql skips the
						// commit and goes on to Main's catch.
						oTran.Commit();
						arrTemp=null;

					}
				}
			}
			// Reached on every path, including a job without rows or of another destination type.
			conn.Close();
		}

		/// <summary>
		/// This method copies a directory, overwriting existing files.
		/// </summary>
		public static void copyDirectory(string strSource,string strDestination,int discardLength,int validLength,string strFileStamp)
		{
			try
			{
				// No wildcard filters and overwrite on; a null strFileStamp, as the restores pass,
				// copies every file whatever its date and logs nothing.
				Copy(new DirectoryInfo(strSource), new DirectoryInfo(strDestination),null,null,true,discardLength,validLength,strFileStamp);
			}
			catch (IOException) {}
		}

		/// <summary>
		///Copies the folders and files of the specified directory to the destination directory.
		///When a log file is given, a file is only copied if it is newer than the existing copy.
		///Creates the specified directory and required nested sub directories
		///Wild card filtering is optional, pass null for the param to disable filtering
		/// </summary>
		public static void Copy(DirectoryInfo SourceDirectory,DirectoryInfo DestinationDirectory,string SourceDirectoryFilter,string SourceFileFilter,bool Overwrite,int discardLength,int validLength,string strFileStamp)
		{
			// The outer catch swallows everything, so a failure in one folder never stops the
			// caller's loop over its siblings.
			try
			{
				//Assume if the directory is deleted while copying it or the source has been removed

				FileInfo[] Files;
				DirectoryInfo[] Folders;

				try
				{
			
					// Filters are trimmed wildcard patterns handed to GetFiles and GetDirectories;
					// null lists every entry.
					if (SourceFileFilter!=null)
						Files =SourceDirectory.GetFiles(SourceFileFilter.Trim());
					else
						Files=SourceDirectory.GetFiles();

					if (SourceDirectoryFilter!=null)
						Folders =SourceDirectory.GetDirectories(SourceDirectoryFilter.Trim());
					else
						Folders =SourceDirectory.GetDirectories();

					//create the dest root folder
					if 	(!DestinationDirectory.Exists)
						DestinationDirectory.Create();
				}
				catch(PathTooLongException)
				{
					// If listing the source or creating the destination fails, this folder and its
					// whole subtree are skipped, logged only when an error file name is given.
					if(strFileStamp!=null)
						logRsync(strFileStamp," " + SourceDirectory.ToString() + " can't be copied due to longer path.");
					return;
				}
				catch(UnauthorizedAccessException)
				{
					// copy permission issue or attept to copy directory to file or vice -versa
					if(strFileStamp!=null)
						logRsync(strFileStamp," " + SourceDirectory.ToString() + " can't be copied due to insufficient permissions.");
					return;
				}
				catch(Exception)
				{
					// copy permission issue or attept to copy directory to file or vice -versa
					if(strFileStamp!=null)
						logRsync(strFileStamp," " + SourceDirectory.ToString() + " cannot be copied.");
					return;

				}

				//copy the folders in the folder
				foreach (DirectoryInfo Folder in Folders)
					Copy(Folder,new DirectoryInfo(DestinationDirectory.FullName + @"\" + Folder.Name),SourceDirectoryFilter,SourceFileFilter,Overwrite,discardLength,validLength,strFileStamp);

				//copy the files in the folder
				foreach (FileInfo FileToCopy in Files)
				{
					try
					{
						// The target mirrors the source name inside the destination folder, e.g.
						// Src\a.txt goes to Dest\a.txt; subfolders were copied first by the
						// recursive calls above.
						FileInfo destFileExists=new FileInfo(DestinationDirectory.FullName + @"\" + FileToCopy.Name);
						// With strFileStamp null the copy always runs; otherwise it runs only when
						// the target is missing or the source LastWriteTime is later, so unchanged
						// files in a reused _single folder are not copied again.
						if (strFileStamp==null || !destFileExists.Exists || FileToCopy.LastWriteTime>destFileExists.LastWriteTime)
							FileToCopy.CopyTo(DestinationDirectory.FullName + @"\" + FileToCopy.Name,Overwrite);
						destFileExists=null;
					}
					catch(PathTooLongException)
					{
						// A failed file is logged and the loop goes on with the next file.
						if(strFileStamp!=null)
							logRsync(strFileStamp," " + FileToCopy.FullName + " cannot be copied due to longer path length.");
					}
					catch(UnauthorizedAccessException)
					{
						// copy permission issue or attept to copy directory to file or vice -versa
						if(strFileStamp!=null)
							logRsync(strFileStamp," " + FileToCopy.FullName + " cannot be copied due to insufficient permissions.");
					}
					catch(Exception)
					{
						// copy permission issue or attept to copy directory to file or vice -versa
						if(strFileStamp!=null)
							logRsync(strFileStamp," " + FileToCopy.FullName + " cannot be copied.");

					}
				}
			}
			catch(Exception )
			{
				//do nothing
			}
		}

		/// <summary>
		/// This is the method which does the web backup. Means uploads the selected files to the web.
		/// </summary>
		/// <param name="jobName"></param>
		private static void copyWeb(string jobName)
		{
			//Declaring container for the key and values that will be used for updation into the job process
			// table
			Hashtable arrKeyVal=new Hashtable();
			string strWebUrl=Settings.WebUrl;
			WebClient client=new WebClient();
			System.Collections.Specialized.NameValueCollection postData=new System.Collections.Specialized.NameValueCollection();
			bool flagNew=false;
			string strMkdirCopy="";
			string strJobFolder="";
			string strLinuxLogin="";
			string strUser="";
			string strPassword="";
			string strCopy="";
			string strFlagNew="";
			string strWebId="";
			string strResp="";
			OleDbConnection conn=Utility.OpenConnection();
			string strQry="Select vlinux_login,vstatus,vuser_name,vpassword from tbl_user_details";
			OleDbParameter[] arrParams=null;
			// The first row of tbl_user_details is accepted only when its login is not null, not
			// blank, and its trimmed status equals "I"; otherwise error "NA" is logged and no job
			// row is read.
			OleDbDataReader oR=Utility.GetReader(ref conn,strQry,arrParams);

			// Web validation
			//if the user is not entered, or linux login is not null, and status = I.
			if(!(oR.Read() && !(oR.IsDBNull(0)) && oR.GetString(0).Trim().Length>0 && oR.GetString(1).Trim().Equals("I")))
			{
				oR.Close();
				reportError(ref conn,jobName,"NA","User details not present, else, status improper");
				conn.Close();
				return;
			}
			else
			{
				// The login names the remote home folder; user and password are sent with each
				// report to the web log.
				strLinuxLogin=oR.GetString(0);
				strUser=oR.GetString(2);
				strPassword=oR.GetString(3);
				oR.Close();
			}

			strQry="Select njob_det_id,njob_id,vname,vsource,vsource_type,\r\n\t\t\t\t\t\t vdestination,vdest_type,voverwrite,vinit_status from tbl_jobdetails\r\n\t\t\t\t\t\t where vname=?";
			arrParams=new OleDbParameter[1];
			arrParams[0]=new OleDbParameter("@vname",jobName);
	
			oR=Utility.GetReader(ref conn,strQry,arrParams);
			// A job with no rows sends no report and only closes the connection.
			if (oR.Read())
			{
				// The start report has stat "S" and size and wid "0"; its reply both accepts the
				// user and supplies the id used in the completion report.
				postData.Add("user",strUser);
				postData.Add("p",strPassword);
				postData.Add("jobname",jobName);
				postData.Add("stat","S");
				postData.Add("size","0");
				postData.Add("wid","0");
				byte[] responseArray=null;

				try
				{
					// Any failure of the request, network or HTTP, ends the job with "Connection
					// not available." and writes no schedule or client log line.
					responseArray=client.UploadValues(strWebUrl + "weblog.php","POST",postData);
				}
				catch(Exception)
				{
					//Probably connection was disturbed.
					oR.Close();
					reportError(ref conn,jobName,"NA","Connection not available.");
					conn.Close();
					return;
				}

				// The reply is read as ASCII and must start with 'O'; an empty reply fails the
				// test without indexing, because || stops at the first true part.
				strResp=System.Text.Encoding.ASCII.GetString(responseArray);
				if (strResp=="" || strResp[0]!='O')
				{
					oR.Close();
					if (strResp.Equals("NP"))
						reportError(ref conn,jobName,"NA","User not paid for the backup space.");
					else if (strResp.Equals("NC"))
						reportError(ref conn,jobName,"NA","User space not configured.");
					else if (strResp.Equals("NU"))
						reportError(ref conn,jobName,"NA","User not present in the web server.");
					else if (strResp.Equals("NS"))
						reportError(ref conn,jobName,"NA","No free space left for the user.");
					else
						reportError(ref conn,jobName,"NA","User cannot be validated against the server.Connection not available.");
					conn.Close();
					return;
				}
				// Everything after the first two characters becomes the web id, e.g. a reply
				// "O:42" keeps "42". A one-character reply "O" makes Substring throw, which goes
				// on to Main's catch.
				strWebId=strResp.Substring(2,strResp.Length-2);



				//Folder in which the folders or files are being copied. Overwrite ?
				//If overwrite is not set then create new
				if((oR.GetString(7)).Equals("N"))
				{
					strJobFolder=jobName + System.DateTime.Now.ToFileTime();
					strMkdirCopy=" mkdir ~/" + jobName + "_multiple/" + strJobFolder;
					strJobFolder=jobName + "_multiple/" + strJobFolder;
					strFlagNew="N";
				}
				else
				{
					// Overwrite mode reuses <job>_single and needs no mkdir of its own unless the
					// job is new.
					strJobFolder=jobName + "_single";
					strFlagNew="O";
				}
				//create folder for the first time
				if (oR.GetString(8).Equals("O"))
				{
					// vinit_status "O" marks a job not yet uploaded: both base folders are made
					// once, and flagNew later switches the status to 'I'.
					strCopy="mkdir ~/" + jobName + "_single" + " && mkdir ~/" + jobName + "_multiple";
					flagNew=true;
				}
				// Joins the two commands with " && " only when both are present. A new job in
				// create-new mode gives "mkdir ~/Docs_single && mkdir ~/Docs_multiple &&  mkdir
				// ~/Docs_multiple/Docs<time>", while an existing overwrite job leaves the text
				// empty and skips ssh-create.bat.
				strCopy=strCopy + (strCopy.Length>0 && strMkdirCopy.Length>0?" && " + strMkdirCopy : strMkdirCopy);

				//Check job type
				//if job type is local then it is an error 
				if(oR.GetString(6).Equals("L"))
				{
					oR.Close();
					reportError(ref conn,jobName,"NW","Not a web based job.");
					conn.Close();
					return;
				}


				//Perform the copy operation

				//take directory where the process is to be executed
				string strSSHPath=Settings.SSHPath + "\\";
				//take the server where the copy is to be done.
				string strServer=Settings.WebServer + ":/home/" + strLinuxLogin + "/" + strJobFolder;
				//Studying the jobs of type file and folder here
				Process p=new Process();
				// strServer above is WebServer plus ":/home/<login>/<job folder>", the remote root
				// of every transfer. The one Process object is started again for each call, and
				// every Start is followed by WaitForExit so calls never overlap and ExitCode can
				// be read.
				p.EnableRaisingEvents=false;
				p.StartInfo.CreateNoWindow=true;
				p.StartInfo.UseShellExecute=true;
				// Make the process window to be hidden
				p.StartInfo.WindowStyle =ProcessWindowStyle.Hidden;

				//First if job had overwrite as overwrite then folders need to be created.
				//If overwrite is set to create new then also folders are needed to be created
				//because there can be multiple versions of copies.
				if(strCopy.Length>0)
				{
					// The whole command list is wrapped in double quotes so the batch receives it
					// as one argument.
					p.StartInfo.FileName = strSSHPath + "ssh-create.bat";
					p.StartInfo.Arguments ="\"" + strCopy + "\"";
					p.Start() ;
					p.WaitForExit();

				}
				// From here every item goes through rsetup.bat; only Arguments change per row.
				p.StartInfo.FileName=strSSHPath + "rsetup.bat";

				string logFileName="";
				// set up a string to hold the error log name
				DateTime tempDate=System.DateTime.Now;
				string strTempDate=tempDate.ToString();
				strTempDate=strTempDate.Replace("/","-").Replace(" ","_").Replace(":","-");
				// Named the same way as in copyMain, from the same tempDate that gives
				// strStartDate, so the schedule insert and its updates match.
				logFileName = jobName + "_log_" + strTempDate + ".rtf";
			
				logRsync(logFileName,"Error log for the job  " + jobName + " on " + tempDate.ToString()+"\r\n");
			
				//perform transfer
				string strStartDate=tempDate.ToString();
				bool flagStatus=true;
				logSchedule(jobName,"I","I","In Process","N","O",strStartDate,"B");
				logFile(jobName,"I","I","In Process","N","O",strStartDate,"B");
				do
				{
					try
					{
						//Whether the job is of type directory then copy accordingly.
						//If overwrite is set then create new path
						if(oR.GetString(4).Equals("D"))
						{
							// check whether the path exists if not then report error
							DirectoryInfo dirLocalTest=new DirectoryInfo(oR.GetString(3));
							if(dirLocalTest.Exists)
							{
                                // Example: source C:\Data and detail 7 give
                                // /"cygdrive"/"C"/"Data"/ <server>:/home/<login>/<folder>/_7/
                                // followed by 2>>log/<error file>, which appends the batch's error
                                // output to this run's error file.
                                p.StartInfo.Arguments ="/\"cygdrive\"/" + getSourceTransNew(oR.GetString(3)) + "/ " + strServer + "/_" + oR.GetInt32(0) + "/ 2>>log/" + logFileName;
								p.Start() ;
								p.WaitForExit();
								// A nonzero exit raises an IOException that the catch below turns
								// into a failed job; the id is added only after a zero exit.
								if(p.ExitCode!=0)
									throw new IOException("Transfer of " + oR.GetString(3) + " failed.");
								//Add to hashtable the following key and value for source
								arrKeyVal.Add(oR.GetInt32(0),strServer + "/_" + oR.GetInt32(0) + "/");
							}
							else
							{
								//report error
								logRsync(logFileName,"The specified directory " + oR.GetString(3) + " doesn't exist.\r\n");
							}
							dirLocalTest=null;
						}
						else
						{
							// check whether the path exists if not then report error
							FileInfo fileCopySource=new FileInfo(oR.GetString(3));
							if(fileCopySource.Exists)
							{
								// File items are stored on the server as the detail id plus "_",
								// the same naming the local backup uses.
								p.StartInfo.Arguments ="/\"cygdrive\"/" + getSourceTransNew(oR.GetString(3)) + " " + strServer + "/" + oR.GetInt32(0) + "_  2>>log/" + logFileName;
								p.Start() ;
								p.WaitForExit();
								if(p.ExitCode!=0)
									throw new IOException("Transfer of " + oR.GetString(3) + " failed.");
								//Add to hashtable the following key and value for source
								arrKeyVal.Add(oR.GetInt32(0),strServer + "/" + oR.GetInt32(0) + "_");
							}
							else
							{
								logRsync(logFileName,"The specified file " + oR.GetString(3) + " doesn't exist.\r\n");
							}
							fileCopySource=null;
						}
					}
					catch(Exception)
					{
						// One failed item marks the run failed, but the remaining rows are still
						// uploaded.
						flagStatus=false;
						logSchedule(jobName,"F","U","FAILURE","F","F",strStartDate,"B");
					}
				}while(oR.Read());
				oR.Close();

				if(flagStatus)
				{
					logSchedule(jobName,"S","U","SUCCESS","N","N",strStartDate,"B");
					//log the local data show that the job has completed successfully
					logFile(jobName,"S","U","SUCCESS","N","N",DateTime.Now.ToString(),"B");
					// Reading standard output needs UseShellExecute off; the transfers above ran
					// with it on and it is switched back before the database upload.
					p.StartInfo.UseShellExecute=false;
					p.StartInfo.RedirectStandardOutput=true;
					p.StartInfo.FileName=strSSHPath + "ssh-execute.bat";
					// du -sb prints the size of the job folder in bytes as one line
					// "<bytes>\t<path>".
					p.StartInfo.Arguments ="\"du -sb ~/" + strJobFolder + "\"";
					p.Start() ;
					p.WaitForExit();
					// If no line with a tab comes back, the fallback line makes the size below
					// "0".
					string bytes=p.StandardOutput.ReadLine();
					// Without du's size line the job's size is reported as 0.
					if(bytes==null || bytes.Trim().IndexOf('\t',0)<0)
						bytes="0\t~/" + strJobFolder;

					// collect the size of the job and report to the web database
					postData.Set("wid",strWebId);
					postData.Set("stat","C");
					// Takes the text before the tab and prefixes a space, e.g.
					// "20480\t~/Docs_single" sends size " 20480".
					postData.Set("size"," " + bytes.Substring(0,bytes.Trim().IndexOf('\t',0)));
					postData.Add("path","~/" + strJobFolder);
					// Built from the parts without zero padding, as year/month/day
					// hour:minute:second with a 24-hour hour.
					postData.Add("key_date",tempDate.Year + "/" + tempDate.Month + "/" + tempDate.Day + " " + tempDate.Hour + ":" + tempDate.Minute + ":" + tempDate.Second);
					// ctype tells the server whether the copy was create-new "N" or overwrite "O".
					postData.Add("ctype",strFlagNew);
					try
					{
						responseArray=client.UploadValues(strWebUrl + "weblog.php","POST",postData);
					}
					catch(Exception)
					{
						//No answer: reported below as an incomplete web updation
						responseArray=new byte[0];
					}

					strResp = System.Text.Encoding.ASCII.GetString (responseArray);
					// Only a reply starting with 'O' counts; any other reply logs error "WI" but
					// leaves the job marked successful.
					if(strResp=="" || strResp[0]!='O')
					{
						reportError(ref conn,jobName,"WI","Web based updation incomplete.");
					}
				}
				else
				{
					//log the local data show that the job has failed
					logFile(jobName,"F","U","FAILURE","F","F",DateTime.Now.ToString(),"B");	
					Environment.ExitCode=1;
				}
				//job process updation for create new
				//It is also assumed that the job id in jobprocess should exist in jobdetails because a
				//job of copy is possible only if the jobdetails have atleast a single detail else the
				//job is not at all declared.So there is no need to check whether the key exists in
				//jobdetails.
				OleDbParameter[] arrTemp=null;
				OleDbTransaction oTran=null;
				// tbl_jobprocess is written even after a failed run; only items whose transfer
				// exited with 0 are in the table.
				IDictionaryEnumerator myEnumerator = arrKeyVal.GetEnumerator();
				if(strFlagNew.Equals("N"))
				{
					oTran=conn.BeginTransaction();
					strQry="Insert into tbl_jobprocess(vname,njob_det_id,vactual_copy,ddateofcopy) Values(?,\r\n\t\t\t\t\t\t?,?,?)";
					while(myEnumerator.MoveNext())
					{
						arrTemp=new OleDbParameter[4];
						arrTemp[0]=new OleDbParameter("@vname",jobName);
						arrTemp[1]=new OleDbParameter("@jdid",myEnumerator.Key);
						arrTemp[2]=new OleDbParameter("@vactual_copy",myEnumerator.Value) ;
						// Create-new mode passes the start time parsed back to a DateTime, while
						// overwrite mode below passes the text.
						arrTemp[3]=new OleDbParameter("@ddateofcopy",System.DateTime.Parse(strStartDate));
						Utility.ExecuteSql(ref conn,ref oTran,strQry,ref arrTemp);
						arrTemp=null;
					}
					oTran.Commit();
					arrTemp=null;

				}
				else if(strFlagNew.Equals("O"))
				{
					oTran=conn.BeginTransaction();
					string strQry2="Delete from tbl_jobprocess where vname=? AND njob_det_id=?";
					strQry="Insert into tbl_jobprocess(vname,njob_det_id,vactual_copy,ddateofcopy) Values(?,\r\n\t\t\t\t\t\t?,?,?)";
					while(myEnumerator.MoveNext())
					{
						arrTemp=new OleDbParameter[2];
						arrTemp[0]=new OleDbParameter("@vname",jobName);
						arrTemp[1]=new OleDbParameter("@jdid",myEnumerator.Key);
						Utility.ExecuteSql(ref conn,ref oTran,strQry2,ref arrTemp);
						arrTemp=null;
						arrTemp=new OleDbParameter[4];
						arrTemp[0]=new OleDbParameter("@vname",jobName);
						arrTemp[1]=new OleDbParameter("@jdid",myEnumerator.Key);
						arrTemp[2]=new OleDbParameter("@vactual_copy",myEnumerator.Value) ;
						arrTemp[3]=new OleDbParameter("@ddateofcopy",strStartDate);
						Utility.ExecuteSql(ref conn,ref oTran,strQry,ref arrTemp);
						arrTemp=null;
					}
					oTran.Commit();
					arrTemp=null;

				}

				//If this was a new job then change the jobdetails to not newly created but incremental
				if(flagNew)
				{
					// A null transaction is handed to ExecuteSql for this single update; any
					// failure is ignored, the job stays marked "O" and the next run issues the
					// base-folder mkdir again.
					try
					{
						arrTemp=new OleDbParameter[1];
						oTran=null;
						strQry="Update tbl_jobdetails set vinit_status='I' where vname=?";
						arrTemp[0]=new OleDbParameter("@vnm",jobName);
						Utility.ExecuteSql(ref conn,ref oTran,strQry,ref arrTemp);
					}
					catch(Exception)
					{
						//Do nothing here....May be that tthe job needs to be recreated after the copy.....scenario similar
						//to removal of a folder and creation of new one.
					}
				}
				try
				{
					//Copy the database
					p.StartInfo.UseShellExecute=true;
					p.StartInfo.RedirectStandardOutput=false;
					p.StartInfo.FileName=strSSHPath + "rsetup.bat";
                    // After every web job the file at Settings.Database is sent to data/Backup.mdb
                    // in the remote home; errors are ignored and the exit code is not read.
                    p.StartInfo.Arguments ="/\"cygdrive\"/" + getSourceTransNew(Settings.Database) + " " + Settings.WebServer + ":/home/" + strLinuxLogin + "/data/Backup.mdb";
					p.Start() ;
					p.WaitForExit();
				}
				catch(Exception)
				{
					//do nothing
				}
			}
			// Closes the connection on every path that did not return early.
			conn.Close();
		}
	
		private static void reportError(ref OleDbConnection conn,string jobName,string errCode,string errorReason)
		{
			// Inserts one tbl_error_log row on the caller's connection without a transaction;
			// errCode is a short code such as "NA", "NW" or "WI", the date is the current time as
			// text and vstatus is "N".
			OleDbTransaction oTran=null;
			string strQry="Insert into tbl_error_log(vjob_name,verror_code,verror_reason,\r\n\t\t\t\t\t\tddate_reported,vstatus) Values(?,?,\r\n\t\t\t\t\t\t?,?,?)";
			OleDbParameter[] arrParams=new OleDbParameter[5];
			arrParams[0]=new OleDbParameter("@vjob_name",jobName);
			arrParams[1]=new OleDbParameter("@verror_code",errCode);
			arrParams[2]=new OleDbParameter("@verror_reason",errorReason);
			arrParams[3]=new OleDbParameter("@ddate_reported",DateTime.Now.ToString());
			arrParams[4]=new OleDbParameter("@vstatus","N");
			Utility.ExecuteSql(ref conn,ref oTran,strQry,ref arrParams);
		}

		/// <summary>
		///This method is to log rsync's errors.
		/// </summary>
		/// <param name="strLogFile">Name of the file we want to write</param>
		/// <param name="strLog">The error string.</param>
		private static void logRsync(string strLogFile,string strLog)
		{
			try
			{
				// Each call opens the file in the log folder in append mode, creating it when
				// missing, writes one line and closes it; any failure, such as a missing log
				// folder, is dropped.
				FileStream fileStr=new FileStream(Settings.ApplicationPath + @"\log\" + strLogFile,System.IO.FileMode.Append,System.IO.FileAccess.Write);
				StreamWriter file=new StreamWriter(fileStr);
				file.WriteLine(strLog);
				file.Close();
				fileStr.Close();
			}
			catch(Exception )
			{
				//do nothing
			}
		}

		/// <summary>
		/// This method is to does the final log keeping on the machine to which the client connects.
		/// Indeed this is operated by the user and this keeps track of the backups done in the local client.
		/// </summary>
		private static void logFile(string jobName,string strStatus,string strOpt,string strReason,string strStartStatus,string strEndStatus,string date,string action)
		{
			try
			{
				string strLine="";
				// The line is built from action, name, status and date, e.g. action "B", status
				// "S" and job Docs give "Backup Job Docs completed successfully on <date>".
				switch(action)
				{
					case "B":
						strLine="Backup Job ";
						break;
					case "R":
						strLine="Restore Job ";
						break;
					case "D":
						strLine="Delete Job ";
						break;
					default:
						strLine="Job ";
						break;
				}
				strLine=strLine+jobName;
				switch(strStatus)
				{
					case "I":
						strLine=strLine + " started on ";
						break;
					case "S":
						strLine=strLine + " completed successfully on ";
						break;
					case "F":
						strLine=strLine + " failed on ";
						break;
					case "C":
						strLine=strLine + " could not be processed due to missing configuration files on ";
						break;
					default:
						strLine=strLine + " ended on ";
						break;
				}
				strLine=strLine + date;
				// Appended to Settings.LogFile; write errors are swallowed so logging never stops
				// a backup or restore.
				FileStream fileStr=new FileStream(Settings.LogFile,System.IO.FileMode.Append,System.IO.FileAccess.Write);
				StreamWriter file=new StreamWriter(fileStr);
				file.WriteLine(strLine);
				file.Close();
				fileStr.Close();
			}
			catch(Exception )
			{
				//do nothing
			}
		}

		/// <summary>
		/// This method is to log the job status into the schedule log table.
		/// </summary>
		private static void logSchedule(string jobName,string strStatus,string strOpt,string strReason,string strStartStatus,string strEndStatus,string date,string action)
		{
			// Opens its own connection on each call, so it can write while the caller's reader is
			// still open.
			OleDbConnection conn=Utility.OpenConnection();
			OleDbTransaction oTran=null;
			string strQry="";
			OleDbParameter[] arrParams=null;
			// Option "I" inserts a row; any other value updates the row whose job name and ddate
			// equal the values given, so the date must be the exact text used at insert.
			if(strOpt.Equals("I"))
			{
				strQry="Insert into tbl_schedule_log(vjob_name,vschedule_status,vreason,ddate,vaction,\r\n\t\t\t\t\t\t\tvstart_status,vend_status) Values(?,?,?,\r\n\t\t\t\t\t\t\t?,?,?,?)"; 
				arrParams=new OleDbParameter[7];
				arrParams[0]=new OleDbParameter("@vjob_name",jobName);
				arrParams[1]=new OleDbParameter("@vschedule_status",strStatus);
				arrParams[2]=new OleDbParameter("@vreason",strReason);
				arrParams[3]=new OleDbParameter("@ddate",date);
				arrParams[4]=new OleDbParameter("@vaction",action);
				arrParams[5]=new OleDbParameter("@vstart_status",strStartStatus);
				arrParams[6]=new OleDbParameter("@vend_status",strEndStatus);
			}
			else
			{
				strQry="Update tbl_schedule_log set vschedule_status=?,\r\n\t\t\t\t\t\tvreason=?,vend_status=? where vjob_name=? and ddate=?"; 
				arrParams=new OleDbParameter[5];
				arrParams[0]=new OleDbParameter("@vschedule_status",strStatus);
				arrParams[1]=new OleDbParameter("@vreason",strReason);
				arrParams[2]=new OleDbParameter("@vend_status",strEndStatus);
				arrParams[3]=new OleDbParameter("@vjob_name",jobName);
				arrParams[4]=new OleDbParameter("@ddate",date);
			}
			// Unlike the file loggers there is no catch here, so a database failure passes to the
			// caller.
			Utility.ExecuteSql(ref conn,ref oTran,strQry,ref arrParams);
			conn.Close();
		}

		private static string getSourceTransNew(string s)
		{
			// Builds a /cygdrive/ style path with every segment quoted. Example: C:\Data\Docs
			// becomes C:/Data/Docs, then C"/"Data"/"Docs after quoting the slashes and dropping
			// the colon, and is returned as "C"/"Data"/"Docs".
			s=s.Replace(@"\",@"/").Replace(@"//",@"/").Replace(@"/","\"/\"").Replace(@":","");
			// A trailing slash shows up second from the end, e.g. C:\Data\ becomes C"/"Data"/" and
			// the last two characters are cut, giving "C"/"Data"; a drive C:\ gives "C". A result
			// shorter than two characters makes the index throw.
			if(s[s.Length-2]=='/')
				return "\"" + s.Substring(0,s.Length-2);
			else
				return "\"" + s + "\"";
		}

		/// <summary>
		/// Index of the last folder separator in a path the user chose: '\' or the platform's own.
		/// </summary>
		private static int lastSeparator(string s)
		{
			// Returns -1 when there is no separator; callers that then take Substring(0, -1)
			// throw.
			return s.LastIndexOfAny(new char[] {'\\',Path.DirectorySeparatorChar});
		}

		/// <summary>
		/// This method is used for making source path to a folder 
		///Eg C as C:\   
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		private static string sourceToFolder(string s)
		{
			// Example: C:\Data\Docs\ loses its colon and trailing backslash and becomes
			// C\Data\Docs; a drive D:\ becomes D. Doubled backslashes are made single first. An
			// empty result makes the index throw.
			s=s.Replace(@"\\",@"\").Replace(@":","");
			if(s[s.Length-1]==@"\"[0])
				return s.Substring(0,s.Length-1);
			else
				return s;
		}


		/// <summary>
		/// Web restoration
		/// </summary>
		/// <param name="jobName"></param>
		/// <param name="strDate"></param>
		/// <param name="strOverwrite"></param>
		/// <param name="strLocation"></param>
		/// <param name="strMDS"></param>
		/// <param name="strCustom"></param>
		/// <returns></returns>
		public static bool restoreWeb(string jobName,string strDate,string strOverwrite,string strLocation,string strMDS,string strCustom)
		{
			string strDestination="";
			string strDestination2="";
			string strDestRoot="";
			bool flagNew=false;

			//take directory where the process is to be executed
			string strSSHPath=Settings.SSHPath + "\\";
			//Studying the jobs of type file and folder here
			Process p=new Process();
			p.EnableRaisingEvents=false;
			p.StartInfo.CreateNoWindow=true;
			p.StartInfo.UseShellExecute=true;
			// Make the process window to be hidden
			p.StartInfo.WindowStyle =ProcessWindowStyle.Hidden;
			// Every item is fetched by rsync-restore.bat with the remote copy path first and the
			// local target second.
			p.StartInfo.FileName=strSSHPath + "rsync-restore.bat";

			OleDbConnection conn=Utility.OpenConnection();
			OleDbParameter[] arrParams=null;
			
			//Here the assumption is that for a backup-up job has been configured to different job detail ids
			//and jobId given to that job remain in the jobprocess table.so no need to join the table with tbl_jobrocess. 
			//but better to use the join since there might be some problem result not found since there is no entry given by the
			//way we assumed. Performance loss in using join. Further OOPS concept of considering every job as independent
			//job replies on the above mentioned fact.Use of join does not destroy the core concept.
			string strQry="Select jd.njob_det_id,jd.njob_id,jd.vname,jd.vsource,jd.vsource_type,\r\n\t\t\t\t\t\t jd.vdestination,jd.vdest_type,jd.voverwrite,jd.vinit_status,p.vactual_copy from tbl_jobdetails jd \r\n\t\t\t\t\t\tinner join tbl_jobprocess p on (jd.vname=p.vname AND jd.njob_det_id=p.njob_det_id) \r\n\t\t\t\t\t\t where p.vname=? AND p.ddateofcopy=?";
			arrParams=new OleDbParameter[2];
			arrParams[0]=new OleDbParameter("@vname",jobName);
			arrParams[1]=new OleDbParameter("@ddate",strDate);

			OleDbDataReader oR=Utility.GetReader(ref conn,strQry,arrParams);

			//admit in loop the rows match and all rows needs to be restored.
			if (oR.Read())
			{
				DirectoryInfo dirTest=null;
				FileInfo fileTest=null;


				// Local jobs are refused with false before any file is touched.
				if(oR.GetString(6).Equals("L"))
				{
					oR.Close();
					conn.Close();
					return false;
				}

				//Start with overwrite restoration
				int count;
				int i;
				// Location "0" restores to the original source paths; any other value restores
				// under the custom folder.
				if(strLocation.Equals("0"))
				{
					if(strOverwrite.Equals("1"))
					{
						//overwrite on
						do
						{
							// GetPathRoot gives the drive, e.g. C:\ for C:\Data; an item on a
							// missing drive is reported and skipped.
							dirTest=new DirectoryInfo(Path.GetPathRoot(oR.GetString(3)));
							if(!dirTest.Exists)
							{
								System.Console.WriteLine("Specified drive " + Path.GetPathRoot(oR.GetString(3)) + "doesn't exist");
								dirTest=null;
								continue;
							}
							dirTest=null;
							if(oR.GetString(4).Equals("D"))
							{
								//first delete the folder tree
								fileTest=new FileInfo(oR.GetString(3));
								// A file sitting at a folder item's path is deleted so the folder
								// can be created; the folder's existing contents are left in place
								// before the transfer.
								if(fileTest.Exists)
									fileTest.Delete();
								fileTest=null;
								dirTest=new DirectoryInfo(oR.GetString(3));
								if(!dirTest.Exists)
									dirTest.Create();
								dirTest=null;
								strDestination2="/\"cygdrive\"/" + getSourceTransNew(oR.GetString(3)) + "/";
							}
							else
							{
								//first delete the file
								dirTest=new DirectoryInfo(oR.GetString(3));
								// A folder at a file item's path is deleted with everything in it
								// before the parent folder is made.
								if(dirTest.Exists)
									dirTest.Delete(true);
								dirTest=null;
								strDestRoot=oR.GetString(3);
								// This loop has no try, so an exception here, such as a path with
								// no separator, ends the restore in Main's catch.
								count=lastSeparator(strDestRoot);
								dirTest=new DirectoryInfo(oR.GetString(3).Substring(0,count));
								if(!dirTest.Exists)
									dirTest.Create();
								dirTest=null;
								strDestination2="/\"cygdrive\"/" + getSourceTransNew(oR.GetString(3)) ;
							}
							// Example: a recorded copy <server>:/home/<login>/Docs_single/_7/ and
							// source C:\Data give the arguments "<that copy>
							// /"cygdrive"/"C"/"Data"/".
							p.StartInfo.Arguments=oR.GetString(9) + " " +  strDestination2+ "";
							p.Start() ;
							p.WaitForExit();
							strDestination2="";
						}while(oR.Read());
					}
					else
					{
						do
						{
							try
							{
								strDestination="";
								strDestRoot="";
								// flagNew and i are reset for each row so every numbered search
								// starts again at 1.
								flagNew=true;
								i=0;
								dirTest=new DirectoryInfo(Path.GetPathRoot(oR.GetString(3)));
								if(!dirTest.Exists)
								{
									System.Console.WriteLine("Specified drive " + Path.GetPathRoot(oR.GetString(3)) + "doesn't exist\n");
									dirTest=null;
									continue;
								}
								dirTest=null;
								//First create the folder structure
								if(oR.GetString(4).Equals("D"))
								{
									strDestination=oR.GetString(3);
									dirTest=new DirectoryInfo(strDestination);
									if(!dirTest.Exists)
									{
										dirTest.Create();
										dirTest=null;
									}
									else
									{
										dirTest=null;
										//IF its a drive (make adjustments)
										if(strDestination.Length==3)
										{
											// A drive root such as E:\ gets a fixed-prefix folder
											// instead, tried as E:\<prefix>E1, E:\<prefix>E2 and
											// so on until one does not exist.
											strDestination=strDestination + "SeltaBex_" + strDestination.Substring(0,1);
											while(flagNew)
											{
												dirTest=new DirectoryInfo(strDestination + ++i);
												if(!dirTest.Exists)
												{
													dirTest.Create();
													strDestination=strDestination + i;
													flagNew=false;
												}
												dirTest=null;
											}
										}

											//its a folder
										else
										{
											while(flagNew)
											{
												// An existing C:\Data leads to the first free of
												// C:\Data1, C:\Data2 and so on, and that new folder
												// receives the copy.
												dirTest=new DirectoryInfo(strDestination + ++i);
												if(!dirTest.Exists)
												{
													dirTest.Create();
													strDestination=strDestination + i;
													flagNew=false;
												}
												dirTest=null;
											}
										}
									}
									strDestination2="/\"cygdrive\"/" + getSourceTransNew(strDestination) + "/";
								}
								else
								{
									strDestRoot=oR.GetString(3);
									count=lastSeparator(strDestRoot);
									fileTest=new FileInfo(strDestRoot);
									//Check whether the destination already exists.
									if(!fileTest.Exists)
									{	
										dirTest=new DirectoryInfo(strDestRoot.Substring(0,count));
										if(!dirTest.Exists)
											dirTest.Create();
										dirTest=null;
										fileTest=null;
									}
									else
									{
										fileTest=null;
										//generate new file name. Here assumed that there is a file name as
										//C://as//a.txt,then in this case a.txt is the file name and is to 
										//be copied as copyN_a.txt.
										flagNew=true;
										while(flagNew)
										{
											// An existing C:\as\a.txt leads to the first free of
											// C:\as\copy1_a.txt, C:\as\copy2_a.txt and so on.
											string tempString=strDestRoot.Substring(0,count+1) + "copy" + ++i + "_" + strDestRoot.Substring(count+1,strDestRoot.Length-(count+1));
											fileTest=new FileInfo(tempString);
											if(!fileTest.Exists)
											{
												strDestRoot=tempString;
												flagNew=false;
											}
											fileTest=null;
										}
									}
									strDestination2="/\"cygdrive\"/" + getSourceTransNew(strDestRoot) ;
								}
								p.StartInfo.Arguments=oR.GetString(9) + " " +  strDestination2+ "";
								p.Start() ;
								p.WaitForExit();
								strDestination2="";
							}
							catch(Exception )
							{
							}
						}while(oR.Read());
					}
				}
				else
				{
					// A fixed subfolder is added to the custom path. Overwrite on reuses it, since
					// Create does nothing on an existing folder; otherwise the first free numbered
					// name is taken, e.g. <path>1, <path>2.
					strCustom=strCustom + @"\BackupSol_bk";
					int nFolder=0;
					flagNew=true;
					try
					{
						if(strOverwrite.Equals("1"))
						{
							dirTest=new DirectoryInfo(strCustom);
							dirTest.Create();
							dirTest=null;
						}
						else
						{
							dirTest=new DirectoryInfo(strCustom);
							if(!dirTest.Exists)
							{
								dirTest.Create();
								dirTest=null;
							}
							else
							{
								dirTest=null;
								while(flagNew)
								{
									dirTest=new DirectoryInfo(strCustom + ++nFolder);
									if(!dirTest.Exists)
									{
										dirTest.Create();
										strCustom=strCustom + nFolder;
										flagNew=false;
									}
									dirTest=null;
								}

							}
						}
					}
					catch(Exception )
					{
						// If this folder cannot be made the whole restore stops with false.
						System.Console.WriteLine("Cannot create restoration directory.");
						oR.Close();
						conn.Close();
						return false;
					}

					// strMDS "1" keeps the full original path under the custom folder, e.g.
					// C:\Data\x.txt goes to <custom>\C\Data\x.txt; otherwise only the last name is
					// kept, <custom>\x.txt.
					if(strMDS.Equals("1"))
					{
						do
						{

							try
							{

								strDestination="";
								dirTest=null;
								fileTest=null;
								strDestination=strCustom + @"\" + sourceToFolder(oR.GetString(3));
								
								if(oR.GetString(4).Equals("D"))
								{
									//first create the folder structure
									fileTest=new FileInfo(strDestination);
									if(fileTest.Exists)
										fileTest.Delete();
									fileTest=null;
									strDestination2="/\"cygdrive\"/" + getSourceTransNew(strDestination) + "/";
									dirTest=new DirectoryInfo(strDestination);
									if(!dirTest.Exists)
										dirTest.Create();
									dirTest=null;
								}
								else
								{
									//first create the folder structure of the parent directory
									dirTest=new DirectoryInfo(strDestination);
									// A folder already at a file item's target makes the item
									// skip.
									if(dirTest.Exists)
									{
										dirTest=null;
										continue;
									}
									dirTest=null;
									int count1=lastSeparator(strDestination);
									dirTest=new DirectoryInfo(strDestination.Substring(0,count1));
									if(!dirTest.Exists)
										dirTest.Create();
									dirTest=null;
									strDestination2="/\"cygdrive\"/" + getSourceTransNew(strDestination);
								}

								p.StartInfo.Arguments=oR.GetString(9) + " " +  strDestination2+ "";
								p.Start() ;
								p.WaitForExit();
								strDestination2="";
							}
							catch(Exception )
							{
							}
						}while(oR.Read());
					}
					else
					{
						do
						{
							try
							{

								strDestination="";
								dirTest=null;
								fileTest=null;
								strDestination=sourceToFolder(oR.GetString(3));
								// With no separator the whole cleaned path becomes the name, e.g.
								// a drive D:\ is restored into <custom>\D.
								if(lastSeparator(strDestination) ==-1)
									strDestination=strCustom + @"\" + strDestination;
								else
									strDestination=strCustom + @"\" + strDestination.Substring(lastSeparator(strDestination)+1,strDestination.Length-(lastSeparator(strDestination)+1));
								if(oR.GetString(4).Equals("D"))
								{
									//first create the folder structure
									fileTest=new FileInfo(strDestination);
									if(fileTest.Exists)
										fileTest.Delete();
									fileTest=null;
									strDestination2="/\"cygdrive\"/" + getSourceTransNew(strDestination) + "/";
									dirTest=new DirectoryInfo(strDestination);
									if(!dirTest.Exists)
										dirTest.Create();
									dirTest=null;
								}
								else
								{
									//first create the folder structure of the parent directory
									dirTest=new DirectoryInfo(strDestination);
									if(dirTest.Exists)
									{
										dirTest=null;
										continue;
									}
									dirTest=null;
									int count1=strDestination.LastIndexOf(@"\");
									dirTest=new DirectoryInfo(strDestination.Substring(0,count1));
									if(!dirTest.Exists)
										dirTest.Create();
									dirTest=null;
									strDestination2="/\"cygdrive\"/" + getSourceTransNew(strDestination);
								}

								p.StartInfo.Arguments=oR.GetString(9) + " " +  strDestination2+ "";
								p.Start() ;
								p.WaitForExit();
								strDestination2="";
							}
							catch(Exception )
							{
							}
						}while(oR.Read());
					}
				}
			}
			oR.Close();
			conn.Close();
			// Returns true whenever the job type matched, and also when no rows matched at all;
			// errors on single rows are only printed or dropped.
			return true;
		}

		/// <summary>
		/// Local restoration
		/// </summary>
		/// <param name="jobName"></param>
		/// <param name="strDate"></param>
		/// <param name="strOverwrite"></param>
		/// <param name="strLocation"></param>
		/// <param name="strMDS"></param>
		/// <param name="strCustom"></param>
		/// <returns></returns>
		private static bool restoreLocal(string jobName,string strDate,string strOverwrite,string strLocation,string strMDS,string strCustom)
		{
			string strDestination="";
			string strDestRoot="";
			bool flagNew=false;

			OleDbConnection conn=Utility.OpenConnection();
			OleDbParameter[] arrParams=null;
			
			//Here the assumption is that for a backup-up job has been configured to different job detail ids
			//and jobId given to that job remain in the jobprocess table.so no need to join the table with tbl_jobrocess. 
			//but better to use the join since there might be some problem result not found since there is no entry given by the
			//way we assumed. Performance loss in using join. Further OOPS concept of considering every job as independent
			//job replies on the above mentioned fact.Use of join does not destroy the core concept.
			string strQry="Select jd.njob_det_id,jd.njob_id,jd.vname,jd.vsource,jd.vsource_type,\r\n\t\t\t\t\t\t jd.vdestination,jd.vdest_type,jd.voverwrite,jd.vinit_status,p.vactual_copy from tbl_jobdetails jd \r\n\t\t\t\t\t\tinner join tbl_jobprocess P on (jd.vname = p.vname AND jd.njob_det_id = p.njob_det_id)\r\n\t\t\t\t\t\t where p.vname=? AND p.ddateofcopy=?";
			arrParams=new OleDbParameter[2];
			arrParams[0]=new OleDbParameter("@vname",jobName);
			arrParams[1]=new OleDbParameter("@ddate",strDate);

			OleDbDataReader oR=Utility.GetReader(ref conn,strQry,arrParams);

			//admit in loop the rows match and all rows needs to be restored.
			if (oR.Read())
			{
				DirectoryInfo dirTest=null;
				FileInfo fileTest=null;


				// Web jobs are refused, the mirror of restoreWeb's check.
				if(oR.GetString(6).Equals("W"))
				{
					oR.Close();
					conn.Close();
					return false;
				}

				//Start with overwrite restoration
				int count;
				int i;
				if(strLocation.Equals("0"))
				{
					if(strOverwrite.Equals("1"))
					{
						//overwrite on
						do
						{
							dirTest=new DirectoryInfo(Path.GetPathRoot(oR.GetString(3)));
							if(!dirTest.Exists)
							{
								System.Console.WriteLine("Specified drive " + Path.GetPathRoot(oR.GetString(3)) + "doesn't exist for destination.\n");
								dirTest=null;
								continue;
							}
							dirTest=null;
							if(oR.GetString(4).Equals("D"))
							{
								//check whether the copy thing exists or not
								dirTest=new DirectoryInfo(oR.GetString(9));
								// Column 9 is the local copy folder recorded at backup; a copy
								// that no longer exists is reported and skipped.
								if(!dirTest.Exists)
								{
									System.Console.WriteLine("Folowing folder doesn't exist for copying : " + oR.GetString(9) + "\n");
									dirTest=null;
									continue;
								}
								dirTest=null;
								// A null log name makes the copy replace every file at the
								// original path whatever its date.
								copyDirectory(oR.GetString(9),oR.GetString(3) + @"\",0,0,null);
							}
							else
							{
								//perform the copy operation
								fileTest=new FileInfo(oR.GetString(9));
								strDestRoot=oR.GetString(3);
								count=lastSeparator(strDestRoot);
								// The parent folder is made before the copy; with no separator
								// count is -1 and Substring throws, which this loop does not
								// catch, so Main's catch ends the restore.
								dirTest=new DirectoryInfo(strDestRoot.Substring(0,count));
								if(!dirTest.Exists)
									dirTest.Create();
								if(!fileTest.Exists)
								{
									System.Console.WriteLine("Folowing file doesn't exist for copying : " + oR.GetString(9) + "\n");
									fileTest=null;
									continue;
								}
								try
								{
									// Overwrites the file at the original path; a failed write is
									// printed and the loop goes on.
									fileTest.CopyTo(strDestRoot,true);
								}
								catch(Exception )
								{
									System.Console.WriteLine("Cannot write to " + strDestRoot + "\n");
								}
								strDestRoot="";
								dirTest=null;
								fileTest=null;
							}
						}while(oR.Read());
					}
					else
					{
						do
						{
							try
							{
								strDestination="";
								strDestRoot="";
								flagNew=true;
								i=0;
								dirTest=new DirectoryInfo(Path.GetPathRoot(oR.GetString(3)));
								if(!dirTest.Exists)
								{
									System.Console.WriteLine("Specified drive " + Path.GetPathRoot(oR.GetString(3)) + "doesn't exist for destination.\n");
									dirTest=null;
									continue;
								}
								dirTest=null;
								//First create the folder structure
								if(oR.GetString(4).Equals("D"))
								{
									//originally wanted to have an copy structure of the original destination
									//location and not exactly what the user has destination.
									//but why should we force the user to keeping storing things with the same
									//source structure. Hence leaving it upto it.
									
									//check whether the copy thing exists or not
									dirTest=new DirectoryInfo(oR.GetString(9));
									if(!dirTest.Exists)
									{
										System.Console.WriteLine("Folowing folder doesn't exist for copying : " + oR.GetString(9) + "\n");
										dirTest=null;
										continue;
									}
									dirTest=null;

									strDestination=oR.GetString(3);
									dirTest=new DirectoryInfo(strDestination);
									if(!dirTest.Exists)
									{
										dirTest.Create();
										dirTest=null;
									}
									else
									{
										dirTest=null;
										//IF its a drive (make adjustments)
										if(strDestination.Length==3)
										{
											strDestination=strDestination + "SeltaBex_" + strDestination.Substring(0,1);
											while(flagNew)
											{
												dirTest=new DirectoryInfo(strDestination + ++i);
												if(!dirTest.Exists)
												{
													dirTest.Create();
													strDestination=strDestination + i;
													flagNew=false;
												}
												dirTest=null;
											}
										}

											//its a folder
										else
										{
											while(flagNew)
											{
												dirTest=new DirectoryInfo(strDestination + ++i);
												if(!dirTest.Exists)
												{
													dirTest.Create();
													strDestination=strDestination + i;
													flagNew=false;
												}
												dirTest=null;
											}
										}
									}
									// The copy goes into the folder chosen above, either the
									// original path or its first free numbered variant.
									copyDirectory(oR.GetString(9),strDestination + "\\",0,0,null);
								}
								else
								{
									//check whether the source location exists
									fileTest=new FileInfo(oR.GetString(9));
									// The copy source is checked before a numbered name is chosen,
									// so a missing copy creates no folder.
									if(!fileTest.Exists)
									{
										System.Console.WriteLine("Folowing file doesn't exist for copying : " + oR.GetString(9) + "\n");
										fileTest=null;
										continue;
									}
									fileTest=null;
									strDestRoot=oR.GetString(3);
									count=lastSeparator(strDestRoot);
									fileTest=new FileInfo(strDestRoot);
									//Check whether the destination already exists.
									if(!fileTest.Exists)
									{
										
										dirTest=new DirectoryInfo(strDestRoot.Substring(0,count));
										if(!dirTest.Exists)
											dirTest.Create();
										dirTest=null;
										fileTest=null;
									}
									else
									{
										fileTest=null;
										//generate new file name. Here assumed that there is a file name as
										//C://as//a.txt,then in this case a.txt is the file name and is to 
										//be copied as copyN_a.txt.
										flagNew=true;
										while(flagNew)
										{
											// Example: an existing C:\as\a.txt gives the first
											// free of C:\as\copy1_a.txt, copy2_a.txt and so on.
											string tempString=strDestRoot.Substring(0,count+1) + "copy" + ++i + "_" + strDestRoot.Substring(count+1,strDestRoot.Length-(count+1));
											fileTest=new FileInfo(tempString);
											if(!fileTest.Exists)
											{
												strDestRoot=tempString;
												flagNew=false;
											}
											fileTest=null;
										}
									}
									fileTest=new FileInfo(oR.GetString(9));
									if(fileTest.Exists)
									{
										try
										{
											fileTest.CopyTo(strDestRoot,true);
										}
										catch(Exception )
										{
											System.Console.WriteLine("Cannot write to " + strDestRoot + "\n");
										}
									}
									strDestRoot="";
									dirTest=null;
									fileTest=null;
								}
							}
							catch(Exception )
							{
							}
						}while(oR.Read());
					}
				}
				else
				{
					// Same custom folder rules as restoreWeb: the fixed subfolder is reused when
					// overwriting, otherwise the first free numbered variant.
					strCustom=strCustom + @"\BackupSol_bk";
					int nFolder=0;
					flagNew=true;
					try
					{
						if(strOverwrite.Equals("1"))
						{
							dirTest=new DirectoryInfo(strCustom);
							dirTest.Create();
							dirTest=null;
						}
						else
						{
							dirTest=new DirectoryInfo(strCustom);
							if(!dirTest.Exists)
							{
								dirTest.Create();
								dirTest=null;
							}
							else
							{
								dirTest=null;
								while(flagNew)
								{
									dirTest=new DirectoryInfo(strCustom + ++nFolder);
									if(!dirTest.Exists)
									{
										dirTest.Create();
										strCustom=strCustom + nFolder;
										flagNew=false;
									}
									dirTest=null;
								}

							}
						}
					}
					catch(Exception )
					{
						System.Console.WriteLine("Cannot create restoration directory.");
						oR.Close();
						conn.Close();
						return false;
					}

					// strMDS "1" rebuilds the full original path under the custom folder;
					// otherwise only the last name is kept.
					if(strMDS.Equals("1"))
					{
						do
						{

							try
							{

								strDestination="";
								dirTest=null;
								fileTest=null;
								strDestination=strCustom + @"\" + sourceToFolder(oR.GetString(3));
								//Check whether the source destination exists
								dirTest=new DirectoryInfo(Path.GetPathRoot(oR.GetString(3)));
								if(!dirTest.Exists)
								{
									System.Console.WriteLine("Specified drive " + Path.GetPathRoot(oR.GetString(3)) + "doesn't exist for destination.\n");
									dirTest=null;
									continue;
								}
								dirTest=null;
								if(oR.GetString(4).Equals("D"))
								{
									//check whether the copy thing exists or not
									dirTest=new DirectoryInfo(oR.GetString(9));
									if(!dirTest.Exists)
									{
										System.Console.WriteLine("Folowing folder doesn't exist for copying : " + oR.GetString(9) + "\n");
										dirTest=null;
										continue;
									}
									dirTest=null;

									//first create the folder structure
									fileTest=new FileInfo(strDestination);
									if(fileTest.Exists)
										fileTest.Delete();
									fileTest=null;
									dirTest=new DirectoryInfo(strDestination);
									if(!dirTest.Exists)
										dirTest.Create();
									dirTest=null;
									copyDirectory(oR.GetString(9),strDestination + "\\",0,0,null);
								}
								else
								{
									// A folder at a file item's target makes the item skip;
									// otherwise the parent is made and the copy replaces any file
									// already there.
									dirTest=new DirectoryInfo(strDestination);
									if(dirTest.Exists)
									{
										dirTest=null;
										continue;
									}
									dirTest=null;
									fileTest=new FileInfo(oR.GetString(9));
									if(fileTest.Exists)
									{
										int ct=lastSeparator(strDestination);
										//first create the folder structure of the parent directory
										dirTest=new DirectoryInfo(strDestination.Substring(0,ct));
										
										if(!dirTest.Exists)
											dirTest.Create();
										dirTest=null;
										try
										{
											fileTest.CopyTo(strDestination,true);
										}
										catch(Exception )
										{
											System.Console.WriteLine("Cannot copy to " + strDestination + "\n");
										}
									}
									else
										System.Console.WriteLine("The destination file " + oR.GetString(9) + "doesn't exist.\n");
									dirTest=null;
									fileTest=null;
								}
							}
							catch(Exception )
							{
							}
						}while(oR.Read());
					}
					else
					{
						do
						{
							try
							{

								strDestination="";
								dirTest=null;
								fileTest=null;
								// Example: C:\Data\x.txt cleans to C\Data\x.txt and keeps x.txt,
								// so the file lands at <custom>\x.txt.
								strDestination=sourceToFolder(oR.GetString(3));
								if(lastSeparator(strDestination) ==-1)
									strDestination=strCustom + @"\" + strDestination;
								else
									strDestination=strCustom + @"\" + strDestination.Substring(lastSeparator(strDestination)+1,strDestination.Length-(lastSeparator(strDestination)+1));
								if(oR.GetString(4).Equals("D"))
								{
									fileTest=new FileInfo(strDestination);
									if(fileTest.Exists)
										fileTest.Delete();
									fileTest=null;
									dirTest=new DirectoryInfo(strDestination);
									if(!dirTest.Exists)
										dirTest.Create();
									dirTest=null;
									copyDirectory(oR.GetString(9),strDestination + "\\",0,0,null);
								}
								else
								{
									dirTest=new DirectoryInfo(strDestination);
									if(dirTest.Exists)
									{
										dirTest=null;
										continue;
									}
									dirTest=null;
									// The parent of the target is made before the copy; the target
									// always contains the custom folder's backslash, so the index
									// is never -1.
									int count1=strDestination.LastIndexOf(@"\");
									//first create the folder structure of the parent directory
									dirTest=new DirectoryInfo(strDestination.Substring(0,count1));
									if(!dirTest.Exists)
										dirTest.Create();
									dirTest=null;
									//check whether the copy thing exists or not
									fileTest=new FileInfo(oR.GetString(9));
									if(fileTest.Exists)
									{
										try
										{
											fileTest.CopyTo(strDestination,true);
										}
										catch(Exception )
										{
											System.Console.WriteLine("Cannot copy to " + strDestination + "\n");
										}
									}
									else
										System.Console.WriteLine("The source file doesn't exist.");
									fileTest=null;
								}
							}
							catch(Exception )
							{
							}
						}while(oR.Read());
					}
				}

			}
			oR.Close();
			conn.Close();
			// Returns true whenever the job type matched, also when no rows did; errors on single
			// rows are only printed or dropped.
			return true;
		}

	}
}
