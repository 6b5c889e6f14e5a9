/*
 * Redraws the create-job form every half second on a worker thread, which the caller must start
 * through m_thread.
 */
using Cylerio;
using System.Windows.Forms;
using System;
using System.Data.SqlClient;
using System.Threading;
namespace Cylerio
{
	class clsCreateJobUpdate
	{
		public Thread m_thread;
		public clsCreateJobUpdate(frmCreateJob frp2)
		{
			frp = frp2;
			m_thread = new Thread(new ThreadStart(updateScreen));
		}
		/// <summary>
		/// Because this field is static, a newer instance replaces the form for every running
		/// thread.
		/// </summary>
		public static frmCreateJob frp;
		private static void updateScreen()
		{
			try
			{
				while (true)
				{
					frp.Update();
					Thread.Sleep(500);
				}
			}
			catch (Exception)
			{
			}
		}
	}
}
