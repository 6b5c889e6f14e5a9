/*
 * Writes four batch files into the rsync folder under the application's startup directory, for
 * running rsync and ssh with their arguments passed through as %1 and %2. Every file begins with
 * the same environment block: PATH gets the rsync folder, CYGWIN and TERM are set, USERNAME is the
 * Linux user, HOME is the rsync folder, and RSYNC_RSH is ssh.exe. rsetup.bat and rsync-restore.bat
 * run rsync. ssh-create.bat and ssh-execute.bat run ssh against the web server.
 * Utility.checkForFiles later tests that all four files exist.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace Cylerio.core
{
	/// <summary>
	/// Summary description for Misce.
	/// </summary>
	public class Misce
	{
		public Misce()
		{
		}

		/// <summary>
		/// Removes the batch metacharacters &amp; | &lt; &gt; ^ and CR/LF, so a value cannot end
		/// its set or ssh line and start another command; for example "me&amp;x" becomes "mex". A
		/// null value is returned unchanged.
		/// </summary>
		private static string cleanBatchValue(string value)
		{
			if(value == null)
				return value;
			char[] forbidden = new char[] { '&', '|', '<', '>', '^', '\r', '\n' };
			foreach(char c in forbidden)
				value = value.Replace(c.ToString(), "");
			return value;
		}

		public static bool createSetupFiles( string strLinuxUser, string webServer)
		{
			// Both inputs are cleaned before anything is written, because they are pasted into
			// several lines of every file.
			strLinuxUser = cleanBatchValue(strLinuxUser);
			webServer = cleanBatchValue(webServer);
			// FileMode.Create replaces any existing file, so each call regenerates the scripts
			// from the current values.
			FileStream fs = new FileStream(Application.StartupPath + @"\rsync\rsetup.bat", FileMode.Create);
			StreamWriter m_streamWriter = new StreamWriter(fs);
            m_streamWriter.WriteLine("@echo off");
			m_streamWriter.WriteLine("set PATH=" + Application.StartupPath + "\\rsync;%PATH%" );
			m_streamWriter.WriteLine("set CYGWIN=binmode tty" );
			m_streamWriter.WriteLine("set TERM=ansi");
			m_streamWriter.WriteLine("set USERNAME="+ strLinuxUser +"" );
			m_streamWriter.WriteLine("set HOME=" + Application.StartupPath + "\\rsync"  );
			m_streamWriter.WriteLine("set RSYNC_RSH=ssh.exe"  );
            m_streamWriter.WriteLine("rsync251-2 -e ssh -av --delete %1 %2");
			// Closing the writer flushes its buffered text before the underlying stream is closed.
			m_streamWriter.Close();
			fs.Close();		
			//create ssh files
			if(webServer.Length > 0)
			{
				// This file is written only for a non-empty server name. Otherwise any earlier
				// copy is left in place, and if none exists checkForFiles returns false.
				fs = new FileStream(Application.StartupPath + @"\rsync\ssh-create.bat", FileMode.Create);
				m_streamWriter = new StreamWriter(fs);
                m_streamWriter.WriteLine("@echo off");
				m_streamWriter.WriteLine("set PATH=" + Application.StartupPath + "\\rsync;%PATH%" );
				m_streamWriter.WriteLine("set CYGWIN=binmode tty" );
				m_streamWriter.WriteLine("set TERM=ansi");
				m_streamWriter.WriteLine("set USERNAME="+ strLinuxUser +"" );
				m_streamWriter.WriteLine("set HOME=" + Application.StartupPath + "\\rsync");
                m_streamWriter.WriteLine("set RSYNC_RSH=ssh.exe");
                // On the remote host %1 runs through sh -c inside single quotes.
                m_streamWriter.WriteLine("ssh " + webServer + " 'sh -c %1'");
				m_streamWriter.Close();
				fs.Close();
			}
			//create restore
			fs = new FileStream(Application.StartupPath + @"\rsync\rsync-restore.bat", FileMode.Create);
			m_streamWriter = new StreamWriter(fs);
            m_streamWriter.WriteLine("@echo off");
			m_streamWriter.WriteLine("set PATH=" + Application.StartupPath + "\\rsync;%PATH%" );
			m_streamWriter.WriteLine("set CYGWIN=binmode tty" );
			m_streamWriter.WriteLine("set TERM=ansi" );
			m_streamWriter.WriteLine("set USERNAME="+ strLinuxUser +"" );
			m_streamWriter.WriteLine("set HOME=" + Application.StartupPath + "\\rsync");
			m_streamWriter.WriteLine("set RSYNC_RSH=ssh.exe" );
            m_streamWriter.WriteLine("rsync251-2 -e ssh -a %1 %2");
			m_streamWriter.Close();
			fs.Close();   
			//create ssh command execute
			fs = new FileStream(Application.StartupPath + @"\rsync\ssh-execute.bat", FileMode.Create);
			m_streamWriter = new StreamWriter(fs);
            m_streamWriter.WriteLine("@echo off");
			m_streamWriter.WriteLine("set PATH=" + Application.StartupPath + "\\rsync;%PATH%" );
			m_streamWriter.WriteLine("set CYGWIN=binmode tty" );
			m_streamWriter.WriteLine("set TERM=ansi" );
			m_streamWriter.WriteLine("set USERNAME="+ strLinuxUser +"" );
			m_streamWriter.WriteLine("set HOME=" + Application.StartupPath + "\\rsync");
			m_streamWriter.WriteLine("set RSYNC_RSH=ssh.exe");
			// Unlike ssh-create.bat, this passes %1 to ssh as the remote command without wrapping
			// it.
			m_streamWriter.WriteLine("ssh " + webServer + " %1");
			m_streamWriter.Close();
			fs.Close();
			// Returns true whenever every write completes; file errors propagate as exceptions
			// instead.
			return true;
		}
	}
}
