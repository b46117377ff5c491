using System;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.Magic.Menus;
using SqlBuddy.App;
using SqlBuddy.App.Commands;
using SqlBuddy.App.DatabaseShema;
using SqlBuddy.GUI.NavigationPanel;
using static SqlBuddy.App.Commands.DatabaseServices;

namespace SqlBuddy.GUI.Menus
{
	/// <summary>
	/// Builds the main menu and the Database Explorer's popups. Each item runs a Command made afresh
	/// on the click, and is greyed when such a command is not available.
	/// </summary>
	public class MenuBuilder
	{
		private delegate Command CommandMaker();

		private const string HomePage = "http://project-home.example";

		/// <summary>
		/// Replaces the menu's commands with the main menu for the current engine state.
		/// </summary>
		public static void FillMainManu(MenuControl menu)
		{
			menu.MenuCommands.Clear();

			MenuCommand fileMenu = menu.MenuCommands.Add(new MenuCommand("&File"));
			MenuCommandCollection file = fileMenu.MenuCommands;
			Add(file, "&Open Session...", () => new NewSession(), Icon(() => Images.Open), Shortcut.CtrlO);
			Add(file, "&Load Statement From File...", () => new LoadStatementFromFile(), Icon(() => Images.OpenDocument));
			Add(file, "&Save Statement to File", () => new SaveStatmentToFile(), Icon(() => Images.Save), Shortcut.CtrlS);
			MenuCommand recent = new MenuCommand("&Recent Statements");
			file.Add(recent);
			FillRecentStatements(recent);
			fileMenu.PopupStart += delegate { FillRecentStatements(recent); };
			Separator(file);
			Add(file, "&Close Session", () => new CloseSession());
			Add(file, "Close &All Sessions", () => new CloseAllSessions());
			Separator(file);
			Add(file, "E&xit", () => new CloseApplication());

			MenuCommandCollection view = Sub(menu.MenuCommands, "&View");
			Add(view, "&Database Explorer", () => new ShowDatabseExplorer());
			Add(view, "&Files", () => new ShowFileExplorerPanel());
			Add(view, "&Sessions", () => new ShowSessionList());
			Add(view, "&Note Pad", () => new ShowScratchPadPanel());
			Separator(view);
			Action(view, "Na&vigation Panel", true, delegate { new NavPanelForm().Show(); });

			MenuCommandCollection session = Sub(menu.MenuCommands, "&Session");
			Add(session, "&Parse Statement", () => new ToDoCommand("Parsing a statement without running it is not written yet."));
			Add(session, "Open in &osql", () => new OpenOsqlForSession());
			Add(session, "&Library Header...", () => new ShowLibraryHeaderForStatement(), Icon(() => Images.Properties));

			MenuCommandCollection results = Sub(menu.MenuCommands, "&Results");
			Add(results, "Copy as &Fixed Width Text", () => new CopyGridAsFixedWidthAscii());
			Add(results, "Copy as &HTML", () => new CopyGridAsHTML());
			Add(results, "Copy as &XML", () => new CopyGridAsXML());
			Separator(results);
			Add(results, "Save as H&TML...", () => new SaveGridAsHTML());
			Add(results, "Save as X&ML...", () => new SaveGridAsXML());

			MenuCommandCollection db = Sub(menu.MenuCommands, "&Database");
			Add(db, "&New Database...", () => new CreateDB());
			Add(db, "&Backup Database...", () => new BackupDB());
			Add(db, "&Restore Database...", () => new RestoreDB());
			// Made with a database, TransferDB looks it up on the server; a plain one answers IsAvailable alike.
			Add(db, "&Transfer Database to tempdb", () => new TransferDB(ActiveDatabaseName()), new TransferDB());
			Separator(db);
			Add(db, "&Schema Report", () => new GenerateSchemaReport());

			MenuCommandCollection tools = Sub(menu.MenuCommands, "&Tools");
			MenuCommandCollection source = Sub(tools, "&Source Control");
			Add(source, "&Get Latest", () => new GetLatest(ActiveSourceFile()));
			Add(source, "Check &Out", () => new CheckOutFile(ActiveSourceFile()));
			Add(source, "Check &In", () => new CheckInFile(ActiveSourceFile()));
			Separator(tools);
			Add(tools, "&Options...", () => new ShowOptionsForm(), Icon(() => Images.Tools));

			MenuCommand window = menu.MenuCommands.Add(new MenuCommand("&Window"));
			FillWindowMenu(window.MenuCommands);
			window.PopupStart += delegate { FillWindowMenu(window.MenuCommands); };

			MenuCommandCollection help = Sub(menu.MenuCommands, "&Help");
			Add(help, "&Help Topics", () => new ShowHelpFile(), Icon(() => Images.Help), Shortcut.F1);
			Add(help, "SqlBuddy on the &Web", () => new OpenBrowser(HomePage), Icon(() => Images.Home));
			Separator(help);
			Add(help, "&About SqlBuddy", () => new ShowAboutForm());
		}

		/// <summary>
		/// Right-click on no node.
		/// </summary>
		public static PopupMenu GetDbExplorerGeneralMenu()
		{
			PopupMenu popup = new PopupMenu();
			Add(popup.MenuCommands, "&New Database...", () => new CreateDB());
			Add(popup.MenuCommands, "&Restore Database...", () => new RestoreDB());
			Add(popup.MenuCommands, "&Backup Database...", () => new BackupDB());
			Separator(popup.MenuCommands);
			Action(popup.MenuCommands, "Re&fresh", true, new MethodInvoker(RefreshExplorer));
			return popup;
		}

		public static PopupMenu GetDbExplorerDbPopup(string databaseName)
		{
			PopupMenu popup = new PopupMenu();
			Add(popup.MenuCommands, "&New Database...", () => new CreateDB());
			Add(popup.MenuCommands, "&Backup Database...", () => new BackupDB(databaseName));
			Add(popup.MenuCommands, "&Restore Database...", () => new RestoreDB(databaseName));
			Add(popup.MenuCommands, "&Transfer to tempdb", () => new TransferDB(databaseName), new TransferDB());
			Action(popup.MenuCommands, "&Schema Report", new GenerateSchemaReport(databaseName).IsAvailable, delegate { RunSchemaReport(databaseName); });
			Separator(popup.MenuCommands);
			Add(popup.MenuCommands, "&Delete Database", () => new Delete(databaseName, databaseName, ObjectType.Database));
			Separator(popup.MenuCommands);
			Action(popup.MenuCommands, "Re&fresh", true, new MethodInvoker(RefreshExplorer));
			return popup;
		}

		public static PopupMenu GetDbExlorerViewPopup(string viewName, string databaseName, Table view)
		{
			PopupMenu popup = new PopupMenu();
			Add(popup.MenuCommands, "&Open", () => new OpenTable(viewName, databaseName, 50));
			AddScripts(Sub(popup.MenuCommands, "&Script"), true, (type) => new ScriptTable(view, type));
			Add(popup.MenuCommands, "&Report Card", () => new ShowTableReportCard(Engine.Instance.ActiveSession.Database, view));
			Separator(popup.MenuCommands);
			Add(popup.MenuCommands, "&Delete View", () => new Delete(viewName, databaseName, ObjectType.View));
			return popup;
		}

		public static PopupMenu GetDbExlorerTablePopup(string tableName, string databaseName, Table table)
		{
			PopupMenu popup = new PopupMenu();
			Add(popup.MenuCommands, "&Open", () => new OpenTable(tableName, databaseName, 50));
			// The scripter writes a table only as CREATE or DROP.
			AddScripts(Sub(popup.MenuCommands, "&Script"), false, (type) => new ScriptTable(table, type));
			// GenerateScript looks the database up on the server when made; one made here answers for all.
			Command probe = Make(() => new GenerateScript(ScriptType.CREATE, ObjectType.Table, tableName, databaseName, false));
			foreach (bool toFile in new bool[] { false, true })
			{
				MenuCommandCollection gen = Sub(popup.MenuCommands, toFile ? "Generate Script to &File" : "&Generate Script to Session");
				Add(gen, "CREATE", () => new GenerateScript(ScriptType.CREATE, ObjectType.Table, tableName, databaseName, toFile), probe);
				Add(gen, "DROP", () => new GenerateScript(ScriptType.DROP, ObjectType.Table, tableName, databaseName, toFile), probe);
				// INSERT and UPDATE make a procedure from the table's columns.
				Add(gen, "INSERT Procedure", () => new GenerateScript(ScriptType.INSERT, ObjectType.StoredProc, tableName, databaseName, toFile), probe);
				Add(gen, "UPDATE Procedure", () => new GenerateScript(ScriptType.UPDATE, ObjectType.StoredProc, tableName, databaseName, toFile), probe);
			}
			Add(popup.MenuCommands, "&Report Card", () => new ShowTableReportCard(Engine.Instance.ActiveSession.Database, table));
			Separator(popup.MenuCommands);
			Add(popup.MenuCommands, "&Delete Table", () => new Delete(tableName, databaseName, ObjectType.Table));
			return popup;
		}

		public static PopupMenu GetDbExlorerSpPopup(StoredProcedure sp)
		{
			string databaseName = sp._context != null ? sp._context.Name : ActiveDatabaseName();
			PopupMenu popup = new PopupMenu();
			Add(popup.MenuCommands, "&Open", () => new OpenSP(sp.Name, databaseName));
			AddScripts(Sub(popup.MenuCommands, "&Script"), true, (type) => new ScriptSproc(sp, type));
			Command probe = Make(() => new GenerateScript(ScriptType.CREATE, ObjectType.StoredProc, sp.Name, databaseName, false));
			foreach (bool toFile in new bool[] { false, true })
			{
				MenuCommandCollection gen = Sub(popup.MenuCommands, toFile ? "Generate Script to &File" : "&Generate Script to Session");
				Add(gen, "CREATE", () => new GenerateScript(ScriptType.CREATE, ObjectType.StoredProc, sp.Name, databaseName, toFile), probe);
				Add(gen, "DROP", () => new GenerateScript(ScriptType.DROP, ObjectType.StoredProc, sp.Name, databaseName, toFile), probe);
				Add(gen, "ALTER", () => new GenerateScript(ScriptType.ALTER, ObjectType.StoredProc, sp.Name, databaseName, toFile), probe);
			}
			Separator(popup.MenuCommands);
			Add(popup.MenuCommands, "&Delete Procedure", () => new Delete(sp.Name, databaseName, ObjectType.StoredProc));
			return popup;
		}

		#region Helpers

		private static void AddScripts(MenuCommandCollection parent, bool alter, Converter<DbScriptType, Command> make)
		{
			Add(parent, "As &CREATE", () => make(DbScriptType.Create));
			Add(parent, "As &DROP", () => make(DbScriptType.Drop));
			if (alter)
				Add(parent, "As &ALTER", () => make(DbScriptType.Alter));
		}

		/// <summary>
		/// Saving or loading a statement adds a recent file without an engine change, so the list is also
		/// refilled when the File menu opens.
		/// </summary>
		private static void FillRecentStatements(MenuCommand recent)
		{
			recent.MenuCommands.Clear();
			foreach (string statementFile in Engine.Instance.AppSettings.RecentStatementFiles)
			{
				if (statementFile != "")
					Add(recent.MenuCommands, statementFile, () => new LoadStatementFromFile(statementFile));
			}
			recent.Enabled = recent.MenuCommands.Count > 0;
		}

		/// <summary>
		/// MDI children and their titles change without an engine change, so this also runs when the
		/// Window menu opens.
		/// </summary>
		private static void FillWindowMenu(MenuCommandCollection window)
		{
			window.Clear();
			Add(window, "&Cascade", () => new LayoutMdiWindows(MdiLayout.Cascade));
			Add(window, "Tile &Horizontally", () => new LayoutMdiWindows(MdiLayout.TileHorizontal), Icon(() => Images.Tiles));
			Add(window, "Tile &Vertically", () => new LayoutMdiWindows(MdiLayout.TileVertical));
			Add(window, "&Arrange Icons", () => new LayoutMdiWindows(MdiLayout.ArrangeIcons));
			Separator(window);
			bool any = Engine.Instance.Sessions.Count > 0;
			Action(window, "&Next Window", any, delegate { MainForm.Instance.Controller.SwitchSessionWindow(null, true); }, Shortcut.CtrlF6);
			Action(window, "&Previous Window", any, delegate { MainForm.Instance.Controller.SwitchSessionWindow(null, false); }, Shortcut.CtrlShiftF6);
			if (MainForm.Instance == null || MainForm.Instance.MdiChildren.Length == 0)
				return;
			Separator(window);
			int i = 1;
			foreach (Form child in MainForm.Instance.MdiChildren)
				Add(window, "&" + i++ + " " + child.Text, () => new ActivateMdiWindow(child));
		}

		/// <summary>
		/// Refreshes the docked Database Explorer, showing it first when it is not yet.
		/// </summary>
		private static void RefreshExplorer()
		{
			new ShowDatabseExplorer().Run();
			MainForm.Instance.RefreshContent();
		}

		/// <summary>
		/// The report reads the session's current catalogue, so that is the node's database while it runs.
		/// </summary>
		private static void RunSchemaReport(string databaseName)
		{
			Session session = Engine.Instance.ActiveSession;
			string previous = session.DatabaseName;
			session.DatabaseName = databaseName;
			try
			{
				new GenerateSchemaReport(databaseName).Run();
			}
			finally
			{
				session.DatabaseName = previous;
			}
		}

		private static string ActiveDatabaseName()
		{
			return Engine.Instance.ActiveSession == null ? "" : Engine.Instance.ActiveSession.DatabaseName;
		}

		private static string ActiveSourceFile()
		{
			return Engine.Instance.ActiveStatement == null ? "" : Engine.Instance.ActiveStatement.SourceFile;
		}

		/// <summary>
		/// Images.* throw until MainForm has loaded its icon strip, which comes after the first fill.
		/// </summary>
		private static Image Icon(Func<Image> image)
		{
			try
			{
				return image();
			}
			catch (NullReferenceException)
			{
				return null;
			}
		}

		private static MenuCommandCollection Sub(MenuCommandCollection parent, string text)
		{
			return parent.Add(new MenuCommand(text)).MenuCommands;
		}

		private static void Separator(MenuCommandCollection parent)
		{
			parent.Add(new MenuCommand("-"));
		}

		private static void Add(MenuCommandCollection parent, string text, CommandMaker make, Image image = null, Shortcut shortcut = Shortcut.None)
		{
			Add(parent, text, make, Make(make), image, shortcut);
		}

		/// <summary>
		/// The item is greyed unless probe, a command like the one a click makes, is available.
		/// </summary>
		private static void Add(MenuCommandCollection parent, string text, CommandMaker make, Command probe, Image image = null, Shortcut shortcut = Shortcut.None)
		{
			Action(parent, text, probe != null && probe.IsAvailable, delegate { make().Run(); }, shortcut, image);
		}

		/// <summary>
		/// An item running the action; a failure (e.g. a program it starts is missing) is reported, not
		/// left to end the program.
		/// </summary>
		private static void Action(MenuCommandCollection parent, string text, bool enabled, MethodInvoker action, Shortcut shortcut = Shortcut.None, Image image = null)
		{
			MenuCommand item = new MenuCommand(text, image, shortcut, delegate
			{
				try
				{
					action();
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message, text.Replace("&", ""));
				}
			});
			item.Enabled = enabled;
			parent.Add(item);
		}

		/// <summary>
		/// Null when the command cannot be made now (several read the active session when made).
		/// </summary>
		private static Command Make(CommandMaker make)
		{
			try
			{
				return make();
			}
			catch (Exception)
			{
				return null;
			}
		}

		#endregion
	}
}
