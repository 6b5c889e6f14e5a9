using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Cylerio;
using Xunit;

/// <summary>
/// The vendor web site stand-in, started by the tests on this machine: one instance that knows
/// version 1.1 patch 0 (the program's own) as the latest, one that knows a newer one.
/// </summary>
public class VendorSite : IDisposable
{
	public readonly string Current, Newer;
	private readonly Process[] sites = new Process[2];

	public VendorSite()
	{
		Current = Start(0, "1.1 0");
		Newer = Start(1, "1.2 0");
	}

	string Start(int i, string latest)
	{
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		sites[i] = Process.Start(new ProcessStartInfo("python3", "\"" + ProgramFolder.File("vendor_site.py") + "\" --port " + port + " --latest " + latest) { UseShellExecute = false });
		for (int n = 0; n < 50; n++)
		{
			try
			{
				new TcpClient("127.0.0.1", port).Close();
				break;
			}
			catch (SocketException)
			{
				Thread.Sleep(100);
			}
		}
		return "http://127.0.0.1:" + port;
	}

	public void Dispose()
	{
		foreach (Process p in sites)
			p.Kill();
	}
}

public class WebTests : IClassFixture<VendorSite>
{
	private readonly VendorSite site;

	public WebTests(VendorSite site)
	{
		this.site = site;
		WebRequest.DefaultWebProxy = new WebProxy(site.Current);
	}

	[Fact]
	public void ConfigureAnswersNoPlanAndWrongPassword()
	{
		ProgramFolder.Fresh();
		ProgramFolder.Sql("insert into tbl_user_details(nuser_id) values(1)");
		frmSetup setup = new frmSetup();
		setup.Show();
		ProgramFolder.Get<TextBox>(setup, "txtUserName").Text = "demo";
		ProgramFolder.Get<TextBox>(setup, "txtPassword").Text = "demo123";
		ProgramFolder.Click(setup, "btSubmit_Click");
		ProgramFolder.Get<TextBox>(setup, "txtPassword").Text = "wrong";
		ProgramFolder.Click(setup, "btSubmit_Click");

		Assert.StartsWith("You do not have any active plans at Cylerio.", ProgramFolder.Messages[0]);
		Assert.Equal("Incorrect user name / password.", ProgramFolder.Messages[1]);
		Assert.True(ProgramFolder.Get<LinkLabel>(setup, "linkLabel1").Visible);
		setup.Dispose();
	}

	[Fact]
	public void ReconfigureAnswersWrongPasswordAndNoPlanAndKeepsTheUser()
	{
		ProgramFolder.Fresh();
		ProgramFolder.Sql("insert into tbl_user_details(nuser_id,vuser_name,vpassword,vstatus) values(1,'old','old123','')");
		frmReinit reinit = new frmReinit();
		reinit.Show();
		ProgramFolder.Get<TextBox>(reinit, "txtUserName").Text = "demo";
		ProgramFolder.Get<TextBox>(reinit, "txtPassword").Text = "wrong";
		ProgramFolder.Click(reinit, "btSubmit_Click");
		ProgramFolder.Get<TextBox>(reinit, "txtPassword").Text = "demo123";
		ProgramFolder.Click(reinit, "btSubmit_Click");

		Assert.Equal("Incorrect user name / password.", ProgramFolder.Messages[0]);
		Assert.StartsWith("You do not have any active plans at Cylerio.", ProgramFolder.Messages[1]);
		Assert.Equal("old|old123|", ProgramFolder.Sql("select vuser_name,vpassword,vstatus from tbl_user_details"));
		reinit.Dispose();
	}

	[Fact]
	public void WebBackupStopsWithoutScriptsAndRecordsTheUnpaidAccount()
	{
		ProgramFolder.Fresh();
		ProgramFolder.Sql("insert into tbl_user_details(nuser_id,vuser_name,vpassword,vlinux_login,vstatus) values(1,'demo','demo123','demo_lx','I');" +
			"insert into tbl_jobdetails(njob_id,vname,vsource,vsource_type,vdest_type,voverwrite) values(1,'wjob','/home/u/docs','D','W','O')");

		ProgramFolder.Mono("Backup.exe", "wjob W B", site.Current);
		Assert.Contains("Backup Job wjob could not be processed due to missing configuration files", File.ReadAllText(ProgramFolder.File("cylerio_log.txt")));

		Cylerio.core.Misce.createSetupFiles("demo_lx", Cylerio.core.Settings.WebServer);
		ProgramFolder.Mono("Backup.exe", "wjob W B", site.Current);
		Assert.Equal("wjob|NA|User not paid for the backup space.", ProgramFolder.Sql("select vjob_name,verror_code,verror_reason from tbl_error_log"));
	}

	[Fact]
	public void CheckForUpdatesAnswersLatestOrOpensTheVersionPage()
	{
		ProgramFolder.Fresh();
		frmMain main = new frmMain();
		ProgramFolder.Click(main, "menuItem3_Click_1");
		WebRequest.DefaultWebProxy = new WebProxy(site.Newer);
		ProgramFolder.Click(main, "menuItem3_Click_1");

		Assert.Equal("You are using the latest version of the application.", ProgramFolder.Messages[0]);
		Assert.Contains("versioninfo.php", ProgramFolder.Messages[1]);
	}
}
