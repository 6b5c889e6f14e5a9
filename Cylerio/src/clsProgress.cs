/*
 * Moves a progress bar one step each second on a worker thread started through m_thread, and fills
 * the bar once any exception ends the loop.
 */
using Cylerio;
using System.Windows.Forms;
using System;
using System.Data.SqlClient;
using System.Threading;
namespace Cylerio
{
	class clsProgress
	{
		public Thread m_thread;
		public clsProgress(frmProgress frp2)
		{
			frp = frp2;
			m_thread = new Thread(new ThreadStart(updateScreen));
		}
		public static frmProgress frp;
		private static void updateScreen()
		{
			try
			{
				while (true)
				{
					// The bar is changed on the form's own thread.
					frp.Invoke(new MethodInvoker(delegate
					{
						frp.Update();
						// At the top the bar wraps: with Minimum 0 and Maximum 100, a value of 100
						// goes back to 0, because Value rejects anything above Maximum.
						if (frp.progressBar1.Value >= frp.progressBar1.Maximum)
							frp.progressBar1.Value = frp.progressBar1.Minimum;
						else
							frp.progressBar1.Value += 1;
					}));
					Thread.Sleep(1000);
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				frp.Invoke(new MethodInvoker(delegate
				{
					frp.progressBar1.Value = frp.progressBar1.Maximum;
					frp.Update();
				}));
			}
		}
	}
}
