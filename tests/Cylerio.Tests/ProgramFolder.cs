using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The program folder the tests run in (the runner sits beside Backup.exe and Cylerio.exe), a
/// fresh database for each test made from the shipped schema, and the message boxes the forms show.
/// </summary>
static class ProgramFolder
{
	public static readonly string Path = Application.StartupPath;
	public static readonly List<string> Messages = new List<string>();
	private static Timer closer;

	public static string File(params string[] parts)
	{
		return System.IO.Path.Combine(Path, System.IO.Path.Combine(parts));
	}

	/// <summary>
	/// A new database from data/Backup.sql, no scripts, log, tasks or message boxes left from before.
	/// </summary>
	public static void Fresh()
	{
		foreach (string f in Directory.GetFiles(File("data"), "Backup.mdb*"))
			System.IO.File.Delete(f);
		foreach (string f in Directory.GetFiles(File("rsync")))
			System.IO.File.Delete(f);
		System.IO.File.Delete(File("cylerio_log.txt"));
		if (Directory.Exists(File("tasks")))
			Directory.Delete(File("tasks"), true);
		Sql(".read " + File("Backup.sql"));
		Messages.Clear();
		if (closer != null)
			closer.Dispose();
		// A modal message box runs the message loop, so this timer answers it (Yes where asked).
		closer = new Timer();
		closer.Interval = 100;
		closer.Tick += delegate
		{
			foreach (Form f in new System.Collections.ArrayList(Application.OpenForms))
				if (f.GetType().Name == "MessageBoxForm")
				{
					Messages.Add((string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f));
					f.DialogResult = DialogResult.Yes;
				}
		};
		closer.Start();
	}

	public static string Sql(string sql)
	{
		return Run("sqlite3", "-separator | \"" + File("data", "Backup.mdb") + "\" \"" + sql.Replace("\"", "\\\"") + "\"", null);
	}

	/// <summary>
	/// Runs a program of the folder under Mono, as the window program and the scheduled tasks do.
	/// </summary>
	public static string Mono(string exe, string arguments, string proxy = null)
	{
		return Run("mono", "\"" + File(exe) + "\" " + arguments, proxy);
	}

	static string Run(string program, string arguments, string proxy)
	{
		ProcessStartInfo info = new ProcessStartInfo(program, arguments);
		info.UseShellExecute = false;
		info.RedirectStandardOutput = true;
		info.EnvironmentVariables["MONO_IOMAP"] = "all";
		if (proxy != null)
			info.EnvironmentVariables["http_proxy"] = proxy;
		using (Process p = Process.Start(info))
		{
			string output = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			return output.Trim();
		}
	}

	public static T Get<T>(object o, string field)
	{
		for (Type t = o.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly);
			if (f != null)
				return (T)f.GetValue(o);
		}
		throw new MissingFieldException(field);
	}

	/// <summary>
	/// Clicks a button through the form's own handler.
	/// </summary>
	public static void Click(object form, string handler)
	{
		form.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
	}

	/// <summary>
	/// Clicks a button of a modal form of this type through its handler once the form shows.
	/// </summary>
	public static void WhenShown(string form, string handler)
	{
		Timer timer = new Timer();
		timer.Interval = 200;
		timer.Tick += delegate
		{
			foreach (Form f in new System.Collections.ArrayList(Application.OpenForms))
				if (f.GetType().Name == form && f.Visible)
				{
					timer.Dispose();
					Click(f, handler);
					return;
				}
		};
		timer.Start();
	}

	public static string TempFolder()
	{
		string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "cylerio-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		return folder;
	}
}
