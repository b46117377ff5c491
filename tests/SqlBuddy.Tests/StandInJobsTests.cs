/*
 * These tests drive the program's script generation, SourceSafe commands and osql launch against
 * the database sbtest_dmo, and check the results through sessions and files under a temporary
 * folder. Each test logs in first; the static constructor runs before any test and maps the drive
 * folder and rebuilds the table and procedure the scripts are generated from.
 */
using Crownwood.Magic.Menus;
using SqlBuddy.GUI.Menus;
using SqlBuddy.GUI.NavigationPanel;

namespace SqlBuddy.Tests
{
	/// <summary>
	/// Scripting, source control and osql (SQL-DMO, SourceSafe, osql) through the program's commands, against the
	/// stand-in on 127.0.0.1 (database sbtest_dmo), with Windows drive paths mapped below a temporary SQLBUDDY_DRIVES.
	/// </summary>
	public class StandInJobsTests : UiTest
	{
		const string Db = "sbtest_dmo";
		static readonly string Temp = Path.Combine(Path.GetTempPath(), "sbtest_dmo");

		/// <summary>
		/// The orders table and order_count procedure are dropped and recreated each time, so every
		/// run scripts the same two-column shape.
		/// </summary>
		static StandInJobsTests()
		{
			Environment.SetEnvironmentVariable("SQLBUDDY_DRIVES", Path.Combine(Temp, "drives"));
			Sql(Db, "DROP TABLE IF EXISTS orders", "DROP PROCEDURE IF EXISTS order_count",
				"CREATE TABLE orders (id INT NOT NULL PRIMARY KEY, item VARCHAR(40) NULL)",
				"CREATE PROCEDURE order_count() SELECT COUNT(*) FROM orders");
		}

		[Fact]
		public void GenerateScriptPutsATablesCreateAndAnInsertProcedureIntoNewSessions()
		{
			Session session = LogIn(Db);
			// Any leftover file from an earlier run is removed so the later File.Exists check
			// proves this run wrote nothing there.
			File.Delete(Path.Combine(Temp, "drives", "c", "orders.sql"));
			// With the final argument false, the script is only read back from whichever session
			// is active after Run.
			new DatabaseServices.GenerateScript(DatabaseServices.ScriptType.CREATE, DatabaseServices.ObjectType.Table, "orders", Db, false).Run();
			string create = Engine.Instance.ActiveSession.ActiveStatement.Sql;
			// The login session is made active again before each further script, so each one
			// starts from the same session.
			Engine.Instance.ActiveSession = session;
			new DatabaseServices.GenerateScript(DatabaseServices.ScriptType.INSERT, DatabaseServices.ObjectType.StoredProc, "orders", Db, false).Run();
			string insert = Engine.Instance.ActiveSession.ActiveStatement.Sql;
			Engine.Instance.ActiveSession = session;
			new DatabaseServices.GenerateScript(DatabaseServices.ScriptType.UPDATE, DatabaseServices.ObjectType.StoredProc, "orders", Db, false).Run();
			// The UPDATE procedure must end with the SET of the non-key column, a WHERE on the
			// key, then GO.
			Assert.EndsWith("item = @item" + Environment.NewLine + "WHERE id = @id" + Environment.NewLine + "GO", Engine.Instance.ActiveSession.ActiveStatement.Sql);
			// Scripts go only to the session or the chosen file, none to the drive's root.
			Assert.False(File.Exists(Path.Combine(Temp, "drives", "c", "orders.sql")));
			Assert.Contains("CREATE TABLE [orders]", create);
			Assert.Contains("[item] varchar (40) NULL", create);
			Assert.Contains("PRIMARY KEY ([id])", create);
			Assert.StartsWith("CREATE PROCEDURE orders_INSERT", insert);
			Assert.Contains("@item varchar(40)" + Environment.NewLine + "AS", insert);
			Assert.Contains("@item)" + Environment.NewLine + "GO", insert);
		}

		[Fact]
		public void GenerateScriptSavesAProceduresDropToTheChosenFile()
		{
			LogIn(Db);
			string file = Path.Combine(Temp, "order_count.sql");
			File.Delete(file);
			// Mono's save dialog: the file name box shows the suggested name; type the path and press Save.
			WhenForm("DialogForm", save =>
			{
				Find<ComboBox>(save, c => c.Text == "order_count.sql").Text = file;
				Click(save, "Save");
			});
			// The final argument true sends the script through the save dialog to the typed path.
			new DatabaseServices.GenerateScript(DatabaseServices.ScriptType.DROP, DatabaseServices.ObjectType.StoredProc, "order_count", Db, true).Run();
			Assert.Contains("DROP PROCEDURE [order_count]", File.ReadAllText(file));
		}

		[Fact]
		public void SourceControlMenuAndFilesPadActOnTheSourceSafeItemOfTheStatementsFile()
		{
			string vss = Path.Combine(Temp, "vss"), work = Path.Combine(Temp, "work"), item = Path.Combine(vss, "garden.sql");
			string local = Path.Combine(Temp, "drives", "c", "temp", "garden.sql");
			Directory.CreateDirectory(vss);
			Directory.CreateDirectory(work);
			// An empty srcsafe.ini and a users.txt listing tester are the database folder the
			// settings below point at.
			File.WriteAllText(Path.Combine(vss, "srcsafe.ini"), "");
			File.WriteAllText(Path.Combine(vss, "users.txt"), "tester\n");
			File.WriteAllText(item, "v1");
			File.WriteAllText(Path.Combine(work, "garden.sql"), "SELECT 1");
			// Clears a checkout marker and a local copy left by an earlier run, so Check Out
			// starts from a checked-in item.
			File.Delete(item + ".checkout");
			File.Delete(local);
			// These settings are made before LogIn and the load, so the menu commands read them.
			Engine.Instance.AppSettings.SOURCECONTROLTYPE = "Source Safe";
			Engine.Instance.AppSettings.SSINIFILE = Path.Combine(vss, "srcsafe.ini");
			Engine.Instance.AppSettings.SOURCECONTROLLOGIN = "tester";
			Engine.Instance.AppSettings.SnippetLibraryDefaultPath = work;
			LogIn(Db);
			new LoadStatementFromFile(Path.Combine(work, "garden.sql")).Run();
			MenuControl menu = new MenuControl();
			MenuBuilder.FillMainManu(menu);
			// A failing command says so in a message box; close it and let the file checks fail.
			WhenMessage(f => f.Close());

			Cmd(menu.MenuCommands, "Check Out").PerformClick();
			// Check Out copies the item's v1 into the local path under the mapped c drive.
			Assert.Equal("v1", File.ReadAllText(local));
			File.WriteAllText(local, "v2");
			// The Files pad's list, on its own: the docked pad keeps the folder it was first shown with.
			SnippetLibraryForm pad = new SnippetLibraryForm();
			pad.CreateControl();
			ListView files = Find<ListView>(pad);
			files.Items[0].Selected = true;
			// The third context-menu entry sends the local v2 back into the item.
			files.ContextMenu.MenuItems[2].PerformClick();
			Assert.Equal("v2", File.ReadAllText(item));
			File.WriteAllText(item, "v3");
			// Get Latest must bring the item's v3 back into the local copy.
			Cmd(menu.MenuCommands, "Get Latest").PerformClick();
			Assert.Equal("v3", File.ReadAllText(local));
		}

		[Fact]
		public void OpenOsqlStartsCmdWithTheSessionsServerLoginAndDatabase()
		{
			LogIn(Db);
			string bin = Path.Combine(Temp, "bin"), args = Path.Combine(Temp, "cmd-args");
			Directory.CreateDirectory(bin);
			File.Delete(args);
			// The fake cmd writes each argument it receives on its own line into the args file.
			File.WriteAllText(Path.Combine(bin, "cmd"), "#!/bin/sh\nprintf '%s\\n' \"$@\" > " + args + "\n");
			System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(bin, "cmd")).WaitForExit();
			string path = Environment.GetEnvironmentVariable("PATH");
			// The bin folder goes first in PATH so its cmd is found before any other.
			Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
			try
			{
				new OpenOsqlForSession().Run();
				// The process starts without waiting, so the file is polled for up to 50 × 100 ms
				// = 5 seconds.
				for (int i = 0; i < 50 && !File.Exists(args); i++)
				{
					System.Threading.Thread.Sleep(100);
				}
			}
			finally
			{
				// PATH is restored even when Run throws, so later tests see the original search
				// path.
				Environment.SetEnvironmentVariable("PATH", path);
			}
			Assert.Equal(new string[] { "/K", "osql", "-S", "127.0.0.1", "-Usqlbuddy", "-Psqlbuddy", "-d" + Db }, File.ReadAllLines(args));
		}
	}
}
