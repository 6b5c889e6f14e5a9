/*
 * Keeps the restore form repainted every 500 ms through Invoke on a worker thread that runs once
 * the caller starts m_thread; any exception quietly ends it.
 */
using Cylerio;
using System.Windows.Forms;
using System;
using System.Data.SqlClient;
using System.Threading;
namespace Cylerio
{
	class clsRestoreUpdate
	{
		public Thread m_thread;
		public clsRestoreUpdate(frmRestore frp2)
		{
			frp = frp2;
			m_thread = new Thread(new ThreadStart(updateScreen));
		}
		public static frmRestore frp;
		private static void updateScreen()
		{
			try
			{
				while (true)
				{
					// The form is redrawn on its own thread.
					frp.Invoke(new MethodInvoker(frp.Update));
					Thread.Sleep(500);
				}
			}
			catch (Exception)
			{
			}
		}
	}
}
