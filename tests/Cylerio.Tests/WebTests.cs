/*
 * Runs the setup, reconfigure, web backup, web restore and update check paths against two local
 * HTTP sites started by VendorSite. The fixture is shared by the whole class. Each test instance
 * sends web requests to the site that answers with the current version. A test switches the proxy
 * when it needs the newer site or no server at all. Worker runs are given the current site's
 * address as an extra argument.
 */
using System;
using System.Collections.Specialized;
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
	/// <summary>
	/// Base URLs of the two sites, set once in the constructor.
	/// </summary>
	public readonly string Current, Newer;
	/// <summary>
	/// The two python3 processes, killed in Dispose.
	/// </summary>
	private readonly Process[] sites = new Process[2];

	public VendorSite()
	{
		Current = Start(0, "1.1 0");
		Newer = Start(1, "1.2 0");
	}

	string Start(int i, string latest)
	{
		// Binding port 0 lets the system pick a free loopback port, and the listener is stopped so
		// the site can bind that port.
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		sites[i] = Process.Start(new ProcessStartInfo("python3", "\"" + ProgramFolder.File("vendor_site.py") + "\" --port " + port + " --latest " + latest) { UseShellExecute = false });
		// Waits up to 50 tries of 100 ms, about five seconds, for the site to accept a connection.
		// The URL is returned even if it never does.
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
		// Runs once, after every test in WebTests has finished.
		foreach (Process p in sites)
			p.Kill();
	}
}

/// <summary>
/// xUnit makes one VendorSite for the class and a new WebTests instance for each test.
/// </summary>
public class WebTests : IClassFixture<VendorSite>
{
	private readonly VendorSite site;

	public WebTests(VendorSite site)
	{
		this.site = site;
		// Reset for each test, so a proxy switched by one test does not carry into the next.
		// Requests that use the default proxy go to the current-version site.
		WebRequest.DefaultWebProxy = new WebProxy(site.Current);
	}

	[Fact]
	public void ConfigureAnswersNoPlanAndWrongPassword()
	{
		ProgramFolder.Fresh();
		// A user row holding only an id, as before any configuration.
		ProgramFolder.Sql("insert into tbl_user_details(nuser_id) values(1)");
		frmSetup setup = new frmSetup();
		setup.Show();
		ProgramFolder.Get<TextBox>(setup, "txtUserName").Text = "demo";
		ProgramFolder.Get<TextBox>(setup, "txtPassword").Text = "demo123";
		// The right password for an account without a plan is answered first, then a wrong
		// password; Messages keeps both answers in order.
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
		// Neither failed attempt changes the stored user.
		Assert.Equal("old|old123|", ProgramFolder.Sql("select vuser_name,vpassword,vstatus from tbl_user_details"));
		reinit.Dispose();
	}

	[Fact]
	public void WebBackupStopsWithoutScriptsAndRecordsTheUnpaidAccount()
	{
		ProgramFolder.Fresh();
		ProgramFolder.Sql("insert into tbl_user_details(nuser_id,vuser_name,vpassword,vlinux_login,vstatus) values(1,'demo','demo123','demo_lx','I');" +
			"insert into tbl_jobdetails(njob_id,vname,vsource,vsource_type,vdest_type,voverwrite) values(1,'wjob','/home/u/docs','D','W','O')");

		// Without the setup files the worker stops before reaching the site and logs that.
		ProgramFolder.Mono("Backup.exe", "wjob W B", site.Current);
		Assert.Contains("Backup Job wjob could not be processed due to missing configuration files", File.ReadAllText(ProgramFolder.File("cylerio_log.txt")));

		// createSetupFiles writes them for the account's login and the configured web server. The
		// second run then reaches the site, which reports the account unpaid.
		Cylerio.core.Misce.createSetupFiles("demo_lx", Cylerio.core.Settings.WebServer);
		ProgramFolder.Mono("Backup.exe", "wjob W B", site.Current);
		Assert.Equal("wjob|NA|User not paid for the backup space.", ProgramFolder.Sql("select vjob_name,verror_code,verror_reason from tbl_error_log"));
	}

	[Fact]
	public void WebBackupThatCannotTransferIsReportedAsFailedAndRecordsNoCopy()
	{
		ProgramFolder.Fresh();
		// A paid account whose key pair the site holds; the rsync folder's tools do not run here.
		WebClient web = new WebClient();
		// Marks the account paid on the site, then uploads both pr values, p and pb, with the
		// account's name and password.
		web.UploadValues(site.Current + "/stub/markpaid", new NameValueCollection { { "user", "paid" } });
		foreach (string half in new[] { "p", "pb" })
			web.UploadFile(site.Current + "/upload.php?user=paid&p=paid123&pr=" + half, ProgramFolder.File("Backup.sql"));
		string source = ProgramFolder.TempFolder();
		ProgramFolder.Sql("insert into tbl_user_details(nuser_id,vuser_name,vpassword,vlinux_login,vstatus) values(1,'paid','paid123','paid_lx','I');" +
			"insert into tbl_jobs(vjob_name,ddate_created) values('wjob','12/1/2026 10:00:00');" +
			"insert into tbl_jobdetails(njob_id,vname,vsource,vsource_type,vdest_type,voverwrite,vinit_status) values(1,'wjob','" + source + "','D','W','O','I'),(2,'njob','" + source + "','D','W','O','O')");
		Cylerio.core.Misce.createSetupFiles("paid_lx", Cylerio.core.Settings.WebServer);
		// Child processes read http_proxy rather than this process's default proxy, so they too
		// reach the local site.
		Environment.SetEnvironmentVariable("http_proxy", site.Current);
		frmMain main = new frmMain();
		main.Show();
		ProgramFolder.Get<ListView>(main, "lvwJobs").Items[0].Selected = true;
		// The Backup button on wjob ends with the single error message asserted below.
		ProgramFolder.Click(main, "btBackup_Click");
		main.Close();
		// A job new on the server fails before its transfers, where its folders would be made.
		ProgramFolder.Mono("Backup.exe", "njob W B", site.Current);

		Assert.Equal(new[] { "There has been some error in the backup process!" }, ProgramFolder.Messages.ToArray());
		// Neither failed run records a copy.
		Assert.Equal("0", ProgramFolder.Sql("select count(*) from tbl_jobprocess"));
		Assert.Contains("Backup Job njob failed on", File.ReadAllText(ProgramFolder.File("cylerio_log.txt")));
	}

	[Fact]
	public void WebRestoreWithoutTheServerIsReportedAsAnError()
	{
		ProgramFolder.Fresh();
		ProgramFolder.Sql("insert into tbl_user_details(nuser_id,vuser_name,vpassword,vlinux_login,vstatus) values(1,'demo','demo123','demo_lx','I');" +
			"insert into tbl_jobdetails(njob_id,vname,vsource,vsource_type,vdest_type,voverwrite) values(1,'rjob','/home/u/docs','D','W','O');" +
			"insert into tbl_jobprocess(vname,njob_det_id,vactual_copy,ddateofcopy) values('rjob',1,'web:/home/demo_lx/rjob_single/_1/','12/1/2026 10:00:00')");
		Cylerio.core.Misce.createSetupFiles("demo_lx", Cylerio.core.Settings.WebServer);
		// Nothing listens there.
		WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:1");
		// Restoring a web copy needs the site, so with the proxy on a closed port the restore
		// shows the connection message.
		frmRestore restore = new frmRestore("rjob");
		ProgramFolder.Get<ListBox>(restore, "lstDate").SelectedIndex = 0;
		ProgramFolder.Click(restore, "btRestore_Click");

		Assert.Equal(new[] { "Error in process. One possible could be non-availability of internet connection." }, ProgramFolder.Messages.ToArray());
	}

	[Fact]
	public void WorkerChecksTheConnectionWithTheWebSite()
	{
		// The worker's own check reports a connection while the current-version site is the proxy.
		Assert.True(Backup.core.Utility.checkInternetConnection());
	}

	[Fact]
	public void CheckForUpdatesAnswersLatestOrOpensTheVersionPage()
	{
		ProgramFolder.Fresh();
		frmMain main = new frmMain();
		// The first check runs against the site reporting the program's own version. The second,
		// after switching to the newer site, shows a message naming the version page.
		ProgramFolder.Click(main, "menuItem3_Click_1");
		WebRequest.DefaultWebProxy = new WebProxy(site.Newer);
		ProgramFolder.Click(main, "menuItem3_Click_1");

		Assert.Equal("You are using the latest version of the application.", ProgramFolder.Messages[0]);
		Assert.Contains("versioninfo.php", ProgramFolder.Messages[1]);
	}
}
