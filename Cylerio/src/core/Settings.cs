/*
 * Static store for paths, version numbers, web addresses and database names used across the
 * program.
 */
using System.Windows.Forms;

namespace Cylerio.core
{
	/// <summary>
	/// Summary description for Settings.
	/// </summary>
	public class Settings
	{
		/// <summary>
		/// The private constructor stops instances from being created; callers use only the static
		/// properties.
		/// </summary>
		private Settings()
		{
		}

		/// <summary>
		/// These paths are fixed once, at type initialization, from the directory that holds the
		/// executable.
		/// </summary>
		private static string strDatabase = Application.StartupPath + @"\data\Backup.mdb";
		private static string strSSHPath = Application.StartupPath + "\\rsync";
		private static string strLogFile = Application.StartupPath + @"\cylerio_log.txt";
		/// <summary>
		/// Relative to some base directory that these values do not fix; SSHFile lies inside
		/// SSHFolder.
		/// </summary>
		private static string strSSHFile = @".ssh\identity";
		private static string strSSHFolder = ".ssh";
		private static string strRegisterUrl = "http://www.offsite-vault.example/register.php";
		/// <summary>
		/// VersionInfo and PatchInfo expose these numbers as doubles, 1.1 and 0.
		/// </summary>
		private static double dVersion = 1.1;
		private static double dPatch = 0;
		private static string strWebUrl = "http://www.offsite-vault.example/";
		private static string strWebServer = "offsite-vault.example";
		private static string strMdbUser = "backup_siteuser";
		private static string strMdbPass = "<DB_PASSWORD>";
		private static string strMdbName = "backup_backup";
		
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
		/// Only WebServer has a setter, so it is the one value that can change at run time.
		/// </summary>
		public static string WebServer
		{
			get
			{
				return strWebServer;
			}
			set
			{
				strWebServer = value;
			}
		}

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

		public static string SSHFile
		{
			get
			{
				return strSSHFile;
			}
		}

		public static string SSHFolder
		{
			get
			{
				return strSSHFolder;
			}
		}
	}
}
