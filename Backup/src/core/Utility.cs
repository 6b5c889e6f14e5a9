namespace Backup.core
{
	using System;
	using System.Data.OleDb;
	using System.IO;
	
	public class Utility
	{
		private Utility()
		{}

		/// <summary>
		/// True when the length left after removing discardLength is at most valLength, e.g.
		/// "report.txt" (10) with discard 4 and limit 6 gives 6, so true. A null string throws.
		/// </summary>
		public static bool validateLength(String strFname, int discardLength, int valLength)
		{
		    int l = strFname.Length;
			l-=discardLength;
			if (l <= valLength)
				return true;
			else
				return false;
		}

		/// <summary>
		/// All four rsync batch scripts must exist under the application folder; the first missing
		/// one returns false.
		/// </summary>
		public static bool checkForFiles()
		{
			string strPath = Path.GetDirectoryName (System.Reflection.Assembly.GetExecutingAssembly().Location);

			if (!File.Exists(strPath+"\\rsync\\rsetup.bat"))
				return false;
			if (!File.Exists(strPath+"\\rsync\\ssh-create.bat"))
				return false;
			if (!File.Exists(strPath+"\\rsync\\rsync-restore.bat"))
				return false;
			if (!File.Exists(strPath+"\\rsync\\ssh-execute.bat"))
				return false;
			return true;

		}

		public static string Encrypt(string text)
		{
			return text;
		}
		#region database utilities
		/// <summary>
		/// open database
		/// </summary>
		/// <returns>OleDbConnection</returns>
		public static OleDbConnection OpenConnection()
		{
			//create connection
			OleDbConnection conn = new OleDbConnection(GetConnectionString());

			// open connection
			conn.Open();

			return conn;
		}

		/// <summary>
		/// makes the connection string open the database
		/// </summary>
		/// <returns>connection string</returns>
		private static string GetConnectionString()
		{
			String flavor = "Access";
			// flavor is fixed to "Access", so only the Jet connection string for data\Backup.mdb
			// is ever returned.
			if (flavor == "Sql")
				return "SERVER=FIVE; database=Backup; uid=test; pwd=test";
			else
				return "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Path.GetDirectoryName (System.Reflection.Assembly.GetExecutingAssembly().Location) +"\\data\\Backup.mdb;";
		}

		/// <summary>
		/// executes a db reader
		/// </summary>
		/// <param name="conn">opened connection</param>
		/// <param name="sql">sql string</param>
		/// <param name="parms">parameters</param>
		/// <returns>db reader to play with</returns>
		public static OleDbDataReader GetReader(ref OleDbConnection conn, string sql,
			OleDbParameter[] parms)
		{
			// The caller owns the connection and must close the returned reader before reusing it
			// for another command.
			OleDbCommand cmd = new OleDbCommand(sql, conn);
			cmd.CommandType = System.Data.CommandType.Text;
			if (parms != null)
			{
				for(int i = 0; i<parms.Length; i++)
					cmd.Parameters.Add(parms[i]);
			}
			return cmd.ExecuteReader();
		}

		/// <summary>
		/// executes SQL statements with a db connection
		/// </summary>
		/// <param name="conn">connection</param>
		/// <param name="sql">sql command</param>
		/// <param name="parms">parameters</param>
		/// <returns>number of records affected</returns>
		public static int ExecuteSql(ref OleDbConnection conn, ref OleDbTransaction tran, 
			string sql, ref OleDbParameter[] parms)
		{
			OleDbCommand cmd;
			// A command on a connection with an open transaction must be given that transaction,
			// hence the two constructors.
			if (tran == null)
				cmd = new OleDbCommand(sql, conn);
			else
				cmd = new OleDbCommand(sql, conn, tran);
			if (parms != null)
			{
				for(int i = 0; i<parms.Length; i++)
					cmd.Parameters.Add(parms[i]);
			}
			return cmd.ExecuteNonQuery();
		}

		/// <summary>
		/// executes a SQL command that returns a scalar value
		/// </summary>
		/// <param name="conn">db connection</param>
		/// <param name="tran">db transaction or null</param>
		/// <param name="sql">sql string</param>
		/// <returns>scalar value</returns>
		public static object ExecuteScalar(ref OleDbConnection conn, ref OleDbTransaction tran, string sql)
		{
			OleDbCommand cmd;
			if (tran == null)
				cmd = new OleDbCommand(sql, conn);
			else
				cmd = new OleDbCommand(sql, conn, tran);
			return cmd.ExecuteScalar();
		}

		/// <summary>
		/// executes a store procedure stored on database server
		/// </summary>
		/// <param name="conn">an Open Sql Connection</param>
		/// <param name="tran">may pass valid transaction or null</param>
		/// <param name="spName">stored procedure name as string</param>
		/// <param name="parms">array of stored procedure params</param>
		/// <returns>number of records affected</returns>
		public static int ExecuteSP(ref OleDbConnection conn, ref OleDbTransaction tran,
			string spName, ref OleDbParameter[] parms)
		{
			// Any failure is rethrown with the procedure name and every parameter name and value,
			// keeping the original as the inner exception.
			try
			{
				OleDbCommand cmd;
				if (tran == null)
					cmd = new OleDbCommand(spName, conn);
				else
					cmd = new OleDbCommand(spName, conn, tran);
				cmd.CommandType = System.Data.CommandType.StoredProcedure;
				if (parms != null)
				{
					for(int i = 0; i<parms.Length; i++)
						cmd.Parameters.Add(parms[i]);
				}
				return cmd.ExecuteNonQuery();
			}
			catch (Exception e)
			{
				string msg="SQL Error: SP:" + spName + "\n";
				if (parms != null)
				{
					foreach (OleDbParameter pTemp in parms)
						msg+= "parm:" + pTemp.ParameterName + ">>value:" + pTemp.Value + "\n";
				}
				throw new ApplicationException (msg, e);
			}
  
		}
		#endregion 
		#region misc utilities
		public static bool isNumeric(string text)
		{
			// Only ASCII digits pass; an empty string returns true, while a sign, point or space
			// returns false.
			char[] charArray = text.ToCharArray();
			for (int i = 0; i<charArray.Length;i++)
				if (charArray[i] > '9' || charArray[i] < '0')
					return false;
			return true;
		}

		/// <summary>
		/// Uses current culture rules through Convert.ToDecimal; null converts to zero and so
		/// counts as decimal.
		/// </summary>
		public static bool isDecimal(string text)
		{
			bool result = false;
			try
			{
				Convert.ToDecimal(text);
				result=true;
			}
			catch(Exception)
			{}
			return result;
		}

		#endregion
		#region MainForm utilities
		public static string FormatNumber (string data)
		{
			// Only a 10-character string is grouped 3.3.4, e.g. "0123456789" becomes
			// "012.345.6789"; any other length comes back unchanged.
			if (data.Length==10)
			{
				return data.Substring(0,3)+"."+data.Substring(3,3)+"."+data.Substring(6);
			}
			else
				return data;
		}

		/// <summary>
		/// Any exception from the request, including timeouts and HTTP errors, is reported as no
		/// connection.
		/// </summary>
		public static bool checkInternetConnection()
		{
			try
			{
				System.Net.WebRequest request = System.Net.WebRequest.Create (Settings.WebUrl + "testConnection.php");
				System.Net.WebResponse response = request.GetResponse();
				response.Close();
				request=null;
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		#endregion

	}
}
