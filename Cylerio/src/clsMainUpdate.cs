/*
 * Repaints the main form every half second by passing Update to its UI thread from a worker
 * thread; the caller must start m_thread, and only an exception ends the loop.
 */
using Cylerio;
using System.Windows.Forms;
using System;
using System.Data.SqlClient;
using System.Threading;
namespace Cylerio
{
	class clsMainUpdate
	{
		public Thread m_thread;
		public clsMainUpdate(frmMain frp2)
		{
			frp = frp2;
			m_thread = new Thread(new ThreadStart(updateScreen));
		}
		public static frmMain frp;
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
