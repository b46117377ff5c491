using System;
using System.Windows.Forms;
using SqlBuddy.App;
using SqlBuddy.App.Commands;
using SqlBuddy.GUI;

namespace SqlBuddy
{
	/// <summary>
	/// The program's start: builds the main window and applies the settings that only start-up can.
	/// </summary>
	public class Program
	{
		[STAThread]
		public static void Main()
		{
			MainForm form = new MainForm();
			if (Engine.Instance.AppSettings.MaximiseMainWindowOnStartup)
			{
				form.WindowState = FormWindowState.Maximized;
			}
			if (Engine.Instance.AppSettings.ShowDatabaseExplorer)
			{
				form.ShowDatabseExplorer();
			}
			form.Shown += new EventHandler(LogInToStartupProfile);
			Application.Run(form);
		}

		/// <summary>
		/// Once the main window shows, a starting connection named in the "default" profile list logs in.
		/// </summary>
		private static void LogInToStartupProfile(object sender, EventArgs e)
		{
			if (AppStorage.LoadConnectionProfileList("default").StartingConnectionName != "")
			{
				new AutoLogin().Run();
			}
		}
	}
}
