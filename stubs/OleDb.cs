// Stand-in for System.Data.OleDb with the Jet provider, which Mono does not implement: only the
// members that the two programs call, handing on to SQLite through Mono.Data.Sqlite. It is
// compiled into each program; a type of the same full name in the assembly wins over
// System.Data's. The file named by the connection string's Data Source is an SQLite database
// made from data/Backup.sql.
namespace System.Data.OleDb
{
	using System;
	using System.Collections;
	using System.Globalization;
	using System.IO;
	using Mono.Data.Sqlite;

	public class OleDbConnection
	{
		internal SqliteConnection sqlite;

		public OleDbConnection(string connectionString)
		{
			string file = "";
			foreach(string part in connectionString.Split(';'))
				if(part.Trim().StartsWith("Data Source=", StringComparison.OrdinalIgnoreCase))
					file = part.Substring(part.IndexOf('=') + 1).Trim();
			// Jet takes Windows paths; SQLite opens the file by the platform's own separator.
			file = file.Replace('\\', Path.DirectorySeparatorChar);
			// WAL lets a second connection write while a reader is open on the first, as Jet does.
			sqlite = new SqliteConnection("Data Source=" + file + ";FailIfMissing=True;Journal Mode=WAL");
		}

		public ConnectionState State
		{
			get { return sqlite.State; }
		}

		public void Open()
		{
			sqlite.Open();
			// Another connection or process may be writing; wait for it as Jet does.
			new SqliteCommand("PRAGMA busy_timeout=10000", sqlite).ExecuteNonQuery();
		}

		public void Close()
		{
			sqlite.Close();
		}

		public OleDbTransaction BeginTransaction()
		{
			return new OleDbTransaction(sqlite.BeginTransaction());
		}
	}

	public class OleDbTransaction
	{
		internal SqliteTransaction sqlite;

		internal OleDbTransaction(SqliteTransaction transaction)
		{
			sqlite = transaction;
		}

		public void Commit()
		{
			sqlite.Commit();
		}
	}

	public class OleDbParameter
	{
		private string name;
		private object value;

		public OleDbParameter(string name, object value)
		{
			this.name = name;
			this.value = value;
		}

		public string ParameterName
		{
			get { return name; }
		}

		public object Value
		{
			get { return value; }
		}
	}

	public class OleDbParameterCollection
	{
		internal ArrayList list = new ArrayList();

		public void Add(OleDbParameter parameter)
		{
			list.Add(parameter);
		}

		public void Clear()
		{
			list.Clear();
		}
	}

	public class OleDbCommand
	{
		private SqliteCommand sqlite;
		private OleDbParameterCollection parameters = new OleDbParameterCollection();

		public OleDbCommand(string sql, OleDbConnection connection)
		{
			sqlite = new SqliteCommand(sql, connection.sqlite);
		}

		public OleDbCommand(string sql, OleDbConnection connection, OleDbTransaction transaction) : this(sql, connection)
		{
			sqlite.Transaction = transaction.sqlite;
		}

		public CommandType CommandType
		{
			get { return sqlite.CommandType; }
			set { sqlite.CommandType = value; }
		}

		public OleDbParameterCollection Parameters
		{
			get { return parameters; }
		}

		/// <summary>
		/// Jet binds parameters by position to the ? markers, whatever their names. A DateTime is
		/// kept as the text DateTime.ToString() gives, the form the programs store and look up.
		/// </summary>
		private SqliteCommand bind()
		{
			sqlite.Parameters.Clear();
			foreach(OleDbParameter parameter in parameters.list)
			{
				object value = parameter.Value;
				if(value is DateTime)
					value = ((DateTime)value).ToString();
				sqlite.Parameters.Add(new SqliteParameter(DbType.Object, value));
			}
			return sqlite;
		}

		public int ExecuteNonQuery()
		{
			return bind().ExecuteNonQuery();
		}

		public object ExecuteScalar()
		{
			return bind().ExecuteScalar();
		}

		public OleDbDataReader ExecuteReader()
		{
			return new OleDbDataReader(bind().ExecuteReader());
		}
	}

	public class OleDbDataReader
	{
		private SqliteDataReader sqlite;

		internal OleDbDataReader(SqliteDataReader reader)
		{
			sqlite = reader;
		}

		public bool IsClosed
		{
			get { return sqlite.IsClosed; }
		}

		public bool Read()
		{
			return sqlite.Read();
		}

		public void Close()
		{
			sqlite.Close();
		}

		public bool IsDBNull(int i)
		{
			return sqlite.IsDBNull(i);
		}

		public string GetString(int i)
		{
			return (string)sqlite.GetValue(i);
		}

		public int GetInt32(int i)
		{
			return Convert.ToInt32(sqlite.GetValue(i));
		}

		public DateTime GetDateTime(int i)
		{
			return DateTime.Parse((string)sqlite.GetValue(i));
		}
	}
}
