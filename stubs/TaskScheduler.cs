// Stand-in for the Windows Task Scheduler, a host service that can't run here: only the members
// that the window program calls. Each task is kept as a small text file (name, program,
// arguments, schedule) in the "tasks" folder beside the program; Delete removes that file.
// It runs nothing.
namespace TaskScheduler
{
	using System.IO;

	public class Scheduler
	{
		private TaskList tasks = new TaskList();

		public TaskList Tasks
		{
			get { return tasks; }
		}
	}

	public class TaskList
	{
		internal static string Folder
		{
			get { return Path.Combine(Path.GetDirectoryName(typeof(TaskList).Assembly.Location), "tasks"); }
		}

		public Task NewTask(string name)
		{
			return new Task(name);
		}

		public bool Delete(string name)
		{
			string file = Path.Combine(Folder, name + ".txt");
			if(!File.Exists(file))
				return false;
			File.Delete(file);
			return true;
		}
	}

	public class Task
	{
		private string name;
		public string ApplicationName = "";
		public string Parameters = "";
		public string Schedule = "";

		internal Task(string name)
		{
			this.name = name;
		}

		public string Name
		{
			get { return name; }
		}

		public void Save()
		{
			Directory.CreateDirectory(TaskList.Folder);
			File.WriteAllText(Path.Combine(TaskList.Folder, name + ".txt"),
				"Name: " + name + "\nProgram: " + ApplicationName + "\nArguments: " + Parameters + "\nSchedule: " + Schedule + "\n");
		}
	}
}
