using System;
using System.Windows.Forms;
using SqlBuddy.App;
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
			Application.Run(form);
		}
	}
}
