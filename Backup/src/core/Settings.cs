/*
 * Holds fixed application settings as static fields read through static properties: file paths
 * built beside the executable, web addresses, database account values and version numbers. The
 * private constructor leaves the type usable only through its statics, and WebServer is the only
 * value that can change at runtime.
 */
namespace Backup.core
{
	using System;
	using System.IO;
	using System.Reflection;

	public class Settings
	{
		#region declarations
		/// <summary>
		/// Every path is built from the assembly's Location, so it points next to the executable
		/// rather than the working directory.
		/// </summary>
		private static string strDatabase=Path.GetDirectoryName (Assembly.GetExecutingAssembly().Location)+"\\data\\Backup.mdb";
		private static string strSSHPath=Path.GetDirectoryName (Assembly.GetExecutingAssembly().Location)+"\\rsync";
		private static string strRegisterUrl="http://www.vendor.example/register.php";
		private static string strLogFile=Path.GetDirectoryName (Assembly.GetExecutingAssembly().Location)+"\\cylerio_log.txt";
		private static string strApplicationPath=Path.GetDirectoryName (Assembly.GetExecutingAssembly().Location);
		/// <summary>
		/// As doubles, 1.10 is stored as 1.1, so printing VersionInfo shows 1.1 unless a format is
		/// given.
		/// </summary>
		private static double dVersion=1.10;
		private static double dPatch=0.00;
		private static string strWebUrl="http://www.vendor.example/";
		private static string strWebServer="vendor.example";
		private static string strMdbUser="backup_siteuser";
		private static string strMdbPass="YOUR_DB_PASSWORD";
		private static string strMdbName="backup_backup";
  
		#endregion
		
		private Settings()
		{}

		#region properties
		public static double PatchInfo
		{
			get
			{
				return dPatch;
			}
		}
		public static double VersionInfo
		{
			get
			{
				return dVersion;
			}
		}
		public static string ApplicationPath
		{
			get
			{
				return strApplicationPath;
			}
		}
		public static string LogFile
		{
			get
			{
				return strLogFile;
			}
		}
		public static string MdbName
		{
			get
			{
				return strMdbName;
			}
		}
		public static string MdbUser
		{
			get
			{
				return strMdbUser;
			}
		}
		public static string MdbPass
		{
			get
			{
				return strMdbPass;
			}
		}
		public static string RegisterUrl
		{
			get
			{
				return strRegisterUrl;
			}
		}
		public static string WebUrl
		{
			get
			{
				return strWebUrl;
			}
		}
		/// <summary>
		/// Static setter: a new value is seen by every later reader in the process.
		/// </summary>
		public static string WebServer
		{
			get
			{
				return strWebServer;
			}
			set
			{
				strWebServer=value;
			}
		}
		/// <summary>
		/// Utility builds its connection string from the same location itself, so changing this
		/// field does not move the database it opens.
		/// </summary>
		public static string Database
		{
			get
			{
				return strDatabase;
			}
		}
		public static string SSHPath
		{
			get
			{
				return strSSHPath;
			}
		}
		#endregion
	}
}
