/*
 * Static helpers for the rest of the core: checking that the batch files from Misce exist, OleDb
 * access to the Access database named in Settings, number and decimal tests, waiting on worker
 * threads while the UI keeps painting, a connectivity probe against Settings.WebUrl, and rewriting
 * Windows paths into quoted forward-slash forms for the rsync scripts.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Windows.Forms;
using System.Net;
using System.Web;
using System.Security.Cryptography;   
using System.Security.Cryptography.X509Certificates;   

namespace Cylerio.core
{
	/// <summary>
	/// Summary description for Utility.
	/// </summary>
	public class Utility
	{
		private Utility()
		{
		}

		/// <summary>
		/// Returns true only when all four scripts written by Misce.createSetupFiles are present.
		/// </summary>
		public static bool checkForFiles()
		{
			if(File.Exists(Application.StartupPath + @"\rsync\rsetup.bat") == false)
				return false;
			if(File.Exists(Application.StartupPath + @"\rsync\ssh-create.bat") == false)
				return false;
			if(File.Exists(Application.StartupPath + @"\rsync\rsync-restore.bat") == false)
				return false;
			if(File.Exists(Application.StartupPath + @"\rsync\ssh-execute.bat") == false)
				return false;
			return true;
		}

		public static string Encrypt( string text)
		{
			return text;
		}

		/// <summary>
		/// The caller owns the opened connection and must close it.
		/// </summary>
		public static OleDbConnection OpenConnection()
		{
			OleDbConnection conn = new OleDbConnection(GetConnectionString());
			conn.Open();
			return conn;
		}

		private static string GetConnectionString()
		{
			// connectionType is fixed to "Access", so the returned string always points the Jet
			// provider at Settings.Database.
			string connectionType = "Access";
			if(connectionType == "Sql")
				return "SERVER=dbhost.example; database=Backup; uid=<DB_USER>; pwd=<DB_PASSWORD>";
			else
				return "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Settings.Database + ";";
		}

		/// <summary>
		/// OleDb parameters are positional, so the array order must match the ? placeholders in
		/// sql. The caller must close the returned reader while the connection is still open.
		/// </summary>
		public static OleDbDataReader GetReader(ref OleDbConnection conn, string sql, OleDbParameter[] parms)
		{
			OleDbCommand cmd = new OleDbCommand(sql, conn );
			cmd.CommandType = CommandType.Text;
			if(parms != null)
			{
				for(int i = 0; i < parms.Length; i++)
					cmd.Parameters.Add(parms[i]);
			}
			return cmd.ExecuteReader();		
		}

		/// <summary>
		/// A null tran runs the command outside any transaction; the return value is the number of
		/// affected rows.
		/// </summary>
		public static int ExecuteSql(ref OleDbConnection conn, ref OleDbTransaction tran, string sql, ref OleDbParameter[] parms)
		{
			OleDbCommand cmd;
			if(tran == null)
				cmd = new OleDbCommand(sql, conn );
			else
				cmd = new OleDbCommand(sql, conn, tran);
			if(parms != null)
			{
				cmd.Parameters.Clear();
				for(int i = 0; i < parms.Length; i++)
					cmd.Parameters.Add(parms[i]);
			}
			return cmd.ExecuteNonQuery();
		}

		/// <summary>
		/// Returns the first column of the first row, or null when the query yields no rows.
		/// </summary>
		public static object ExecuteScalar(ref OleDbConnection conn, ref OleDbTransaction tran, string sql)
		{
			OleDbCommand cmd;
			if(tran == null)
				cmd = new OleDbCommand(sql, conn );
			else
				cmd = new OleDbCommand(sql, conn, tran);
			return cmd.ExecuteScalar();
		}

		public static int ExecuteSP(ref OleDbConnection conn, ref OleDbTransaction tran, string spName, ref OleDbParameter[] parms)
		{
			try 
			{
				OleDbCommand cmd;
				if(tran == null)
					cmd = new OleDbCommand(spName, conn);
				else
					cmd = new OleDbCommand(spName, conn, tran);
				// StoredProcedure makes spName a procedure name rather than SQL text.
				cmd.CommandType = CommandType.StoredProcedure;
				if(parms != null)
				{
					for(int i = 0; i < parms.Length; i++)
						cmd.Parameters.Add(parms[i]);
				}

				return cmd.ExecuteNonQuery();
			} 
            catch(Exception ex){
				// On failure the procedure name and every parameter value go into the exception
				// text; a null parms array adds no parameter lines.
				string message = "SQL Error: SP:"+ spName+"\n";
				if(parms != null)
				{
					foreach(OleDbParameter parm in parms)
						message = message + "parm:" + parm.ParameterName + ">>value:"+ parm.Value+ "\n";
				}
				throw new ApplicationException(message, ex);
            }
		}

		/// <summary>
		/// Accepts only the ASCII digits 0 to 9, so "12a" and "-1" fail. An empty string passes
		/// because the loop never runs.
		/// </summary>
		public static bool isNumeric(string text)
		{

			char[] chars;
			chars = text.ToCharArray();
			for(int i = 0; i < chars.Length; i++)
				if(chars[i] > '9' || chars[i] < '0')
					return false;
			return true;
		}

		/// <summary>
		/// Parses with the current culture and treats any exception as not decimal; a null string
		/// passes because Convert.ToDecimal returns zero for it.
		/// </summary>
		public static bool isDecimal(string text)
		{
			bool flag = false;
			try
			{
				Convert.ToDecimal(text);
				flag = true;
			}
			catch(Exception)
			{

			}
			return flag;
		}

		/// <summary>
		/// Only 10-character input is split 3-3-4, so "0123456789" becomes "012.345.6789"; any
		/// other length is returned unchanged.
		/// </summary>
		public static string FormatNumber(string data)
		{
			if(data.Length == 10)
			{
				return data.Substring(0,3)+"."+data.Substring(3,3)+"."+data.Substring(6);
			}
			else
				return data;
		}

		/// <summary>
		/// Waits for a worker thread to end while the window thread goes on painting and running
		/// what the progress threads hand it through Invoke; the window takes no clicks meanwhile.
		/// </summary>
		public static void waitForThread(System.Threading.Thread thread, Control window)
		{
			window.Enabled=false;
			// Join(100) returns false while the thread is still running, so messages are pumped
			// about every 100 ms.
			while(!thread.Join(100))
				Application.DoEvents();
			window.Enabled=true;
		}

		/// <summary>
		/// Any failure, including an HTTP error status that makes GetResponse throw, is reported as
		/// no connection.
		/// </summary>
		public static bool checkInternetConnection()
		{
			try{
				WebRequest wReq = WebRequest.Create(Cylerio.core.Settings.WebUrl + "testConnection.php");
				WebResponse wResp=wReq.GetResponse();
				wResp.Close();
				wReq = null;
		
				return true;
			}
			catch(Exception){
				return false;
			
			}
		}

		/// <summary>
		/// "C:\data\" becomes C/data/, then C"/"data"/", so s[len-2] is '/' and the trailing "/" is
		/// cut, giving "C"/"data"; "C:\data" reaches the same result through the else branch.
		/// </summary>
		public static string getSourceTransNew(string s)
		{
			s = s.Replace("\\", "/").Replace("//", "/");
			s = s.Replace("/","\"/\"");
			s = s.Replace(":","");
			
			if(s[s.Length-2]=='/')
				return "\"" + s.Substring(0, s.Length -2);
			else
				return "\"" + s + "\"";
		}
		/// <summary>
		/// Same transform as getSourceTransNew but with single quotes: "C:\data\" ends in ', so two
		/// characters are cut, giving 'C'/'data'.
		/// </summary>
		public static string getSourceTransform(string s)
		{
			s = s.Replace("\\", "/").Replace("//", "/");
			s = s.Replace("/","'/'");
			s = s.Replace(":","");
		
			if(s[s.Length -1] == '\'')
				return "'" + s.Substring(0, s.Length -2);
			else
				return  "'" + s + "'" ;
		}
		/// <summary>
		/// Collapses doubled backslashes, drops colons and strips one trailing backslash, so
		/// "C:\data\" becomes "C\data".
		/// </summary>
		public static string sourceToFolder(string s)
		{
			s = s.Replace("\\\\","\\");

			s = s.Replace(":","");
			if(s[s.Length -1] == '\\')
				return s.Substring(0, s.Length -1) ;
			else
				return s;
		}
	}
}
