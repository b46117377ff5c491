using System;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.Magic.Menus;
using SqlBuddy.App;
using SqlBuddy.App.Commands;
using SqlBuddy.App.DatabaseShema;
using SqlBuddy.GUI.NavigationPanel;

namespace SqlBuddy.GUI.Menus
{
	/// <summary>
	/// Builds the main menu and the Database Explorer's popups. Every item dispatches to
	/// HandleMenuEvent, which makes the item's Command when it is clicked; an item is greyed when
	/// such a command is not available.
	/// </summary>
	public class MenuBuilder
	{
		private const string HomePage = "http://project-home.example";

		// The explorer node a popup is made for; empty in the main menu
		private string _databaseName;
		private string _objectName;
		private Table _table;
		private StoredProcedure _sp;

		// Generate Script items write to a file rather than into a new session
		private bool _toFile = false;

		// GenerateScript looks its database up on the server when made, so one made per popup greys them all
		private Command _generateProbe;

		// The main menu's lists that are refilled when they open
		private MenuCommand _recent;
		private MenuCommand _window;

		private MenuBuilder(string databaseName, string objectName, Table table, StoredProcedure sp)
		{
			_databaseName = databaseName;
			_objectName = objectName;
			_table = table;
			_sp = sp;
		}

		/// <summary>
		/// Replaces the menu's commands with the main menu for the current engine state.
		/// </summary>
		public static void FillMainManu(MenuControl menu)
		{
			new MenuBuilder("", "", null, null).FillMainMenu(menu);
		}

		/// <summary>
		/// Right-click on no node.
		/// </summary>
		public static PopupMenu GetDbExplorerGeneralMenu()
		{
			PopupMenu popup = new PopupMenu();
			MenuBuilder builder = new MenuBuilder("", "", null, null);
			builder.Add(popup.MenuCommands, "&New Database...");
			builder.Add(popup.MenuCommands, "&Restore Database...");
			builder.Add(popup.MenuCommands, "&Backup Database...");
			Separator(popup.MenuCommands);
			builder.Add(popup.MenuCommands, "Re&fresh");
			return popup;
		}

		public static PopupMenu GetDbExplorerDbPopup(string databaseName)
		{
			PopupMenu popup = new PopupMenu();
			MenuBuilder builder = new MenuBuilder(databaseName, "", null, null);
			builder.Add(popup.MenuCommands, "&New Database...");
			builder.Add(popup.MenuCommands, "&Backup Database...");
			builder.Add(popup.MenuCommands, "&Restore Database...");
			builder.Add(popup.MenuCommands, "&Transfer to tempdb");
			builder.Add(popup.MenuCommands, "&Schema Report");
			Separator(popup.MenuCommands);
			builder.Add(popup.MenuCommands, "&Delete Database");
			Separator(popup.MenuCommands);
			builder.Add(popup.MenuCommands, "Re&fresh");
			return popup;
		}

		public static PopupMenu GetDbExlorerViewPopup(string viewName, string databaseName, Table view)
		{
			PopupMenu popup = new PopupMenu();
			MenuBuilder builder = new MenuBuilder(databaseName, viewName, view, null);
			builder.Add(popup.MenuCommands, "&Open");
			builder.AddScripts(Sub(popup.MenuCommands, "&Script"), true);
			builder.Add(popup.MenuCommands, "&Report Card");
			Separator(popup.MenuCommands);
			builder.Add(popup.MenuCommands, "&Delete View");
			return popup;
		}

		public static PopupMenu GetDbExlorerTablePopup(string tableName, string databaseName, Table table)
		{
			PopupMenu popup = new PopupMenu();
			MenuBuilder builder = new MenuBuilder(databaseName, tableName, table, null);
			builder.Add(popup.MenuCommands, "&Open");
			// The scripter writes a table only as CREATE or DROP.
			builder.AddScripts(Sub(popup.MenuCommands, "&Script"), false);
			builder.AddGenerateScripts(popup.MenuCommands);
			builder.Add(popup.MenuCommands, "&Report Card");
			Separator(popup.MenuCommands);
			builder.Add(popup.MenuCommands, "&Delete Table");
			return popup;
		}

		public static PopupMenu GetDbExlorerSpPopup(StoredProcedure sp)
		{
			string databaseName = sp._context != null ? sp._context.Name : ActiveDatabaseName();
			PopupMenu popup = new PopupMenu();
			MenuBuilder builder = new MenuBuilder(databaseName, sp.Name, null, sp);
			builder.Add(popup.MenuCommands, "&Open");
			builder.AddScripts(Sub(popup.MenuCommands, "&Script"), true);
			builder.AddGenerateScripts(popup.MenuCommands);
			Separator(popup.MenuCommands);
			builder.Add(popup.MenuCommands, "&Delete Procedure");
			return popup;
		}

		#region Building

		private void FillMainMenu(MenuControl menu)
		{
			menu.MenuCommands.Clear();
			bool icons = IconsLoaded();

			MenuCommand fileMenu = menu.MenuCommands.Add(new MenuCommand("&File"));
			fileMenu.PopupStart += new EventHandler(HandleFileMenuOpening);
			MenuCommandCollection file = fileMenu.MenuCommands;
			Add(file, "&Open Session...", icons ? Images.Open : null, Shortcut.CtrlO);
			Add(file, "&Load Statement From File...", icons ? Images.OpenDocument : null, Shortcut.None);
			Add(file, "&Save Statement to File", icons ? Images.Save : null, Shortcut.CtrlS);
			Add(file, "Save Statement &As...");
			_recent = file.Add(new MenuCommand("&Recent Statements"));
			FillRecentStatements();
			Separator(file);
			Add(file, "&Close Session");
			Add(file, "Close &All Sessions");
			Separator(file);
			Add(file, "E&xit");

			MenuCommandCollection view = Sub(menu.MenuCommands, "&View");
			Add(view, "&Database Explorer");
			Add(view, "&Files");
			Add(view, "&Sessions");
			Add(view, "&Note Pad");
			Separator(view);
			Add(view, "Na&vigation Panel");

			MenuCommandCollection session = Sub(menu.MenuCommands, "&Session");
			Add(session, "Open in &osql");
			Add(session, "&Library Header...", icons ? Images.Properties : null, Shortcut.None);

			MenuCommandCollection results = Sub(menu.MenuCommands, "&Results");
			Add(results, "Copy as &Fixed Width Text");
			Add(results, "Copy as &HTML");
			Add(results, "Copy as &XML");
			Separator(results);
			Add(results, "Save as H&TML...");
			Add(results, "Save as X&ML...");

			MenuCommandCollection db = Sub(menu.MenuCommands, "&Database");
			Add(db, "&New Database...");
			Add(db, "&Backup Database...");
			Add(db, "&Restore Database...");
			Add(db, "&Transfer Database to tempdb");
			Separator(db);
			Add(db, "&Schema Report");

			MenuCommandCollection tools = Sub(menu.MenuCommands, "&Tools");
			MenuCommandCollection source = Sub(tools, "&Source Control");
			Add(source, "&Get Latest");
			Add(source, "Check &Out");
			Add(source, "Check &In");
			Separator(tools);
			Add(tools, "&Options...", icons ? Images.Tools : null, Shortcut.None);

			_window = menu.MenuCommands.Add(new MenuCommand("&Window"));
			_window.PopupStart += new EventHandler(HandleWindowMenuOpening);
			FillWindowMenu();

			MenuCommandCollection help = Sub(menu.MenuCommands, "&Help");
			Add(help, "&Help Topics", icons ? Images.Help : null, Shortcut.F1);
			Add(help, "SqlBuddy on the &Web", icons ? Images.Home : null, Shortcut.None);
			Separator(help);
			Add(help, "&About SqlBuddy");
		}

		private void AddScripts(MenuCommandCollection parent, bool alter)
		{
			Add(parent, "As &CREATE");
			Add(parent, "As &DROP");
			if (alter)
				Add(parent, "As &ALTER");
		}

		/// <summary>
		/// The same scripts into a new session and, through a builder that writes to a file, into a file.
		/// </summary>
		private void AddGenerateScripts(MenuCommandCollection parent)
		{
			AddGenerateScripts(parent, "&Generate Script to Session");
			MenuBuilder toFile = new MenuBuilder(_databaseName, _objectName, _table, _sp);
			toFile._toFile = true;
			toFile._generateProbe = _generateProbe;
			toFile.AddGenerateScripts(parent, "Generate Script to &File");
		}

		/// <summary>
		/// INSERT and UPDATE make a procedure from a table's columns.
		/// </summary>
		private void AddGenerateScripts(MenuCommandCollection parent, string text)
		{
			MenuCommandCollection gen = Sub(parent, text);
			Add(gen, "CREATE");
			Add(gen, "DROP");
			if (_sp == null)
			{
				Add(gen, "INSERT Procedure");
				Add(gen, "UPDATE Procedure");
			}
			else
			{
				Add(gen, "ALTER");
			}
		}

		/// <summary>
		/// Saving or loading a statement adds a recent file without an engine change, so the list is also
		/// refilled when the File menu opens. Each item is titled with its file.
		/// </summary>
		private void FillRecentStatements()
		{
			_recent.MenuCommands.Clear();
			foreach (string statementFile in Engine.Instance.AppSettings.RecentStatementFiles)
			{
				if (statementFile != "")
					Add(_recent.MenuCommands, statementFile, null, Shortcut.None, statementFile);
			}
			_recent.Enabled = _recent.MenuCommands.Count > 0;
		}

		/// <summary>
		/// MDI children and their titles change without an engine change, so this also runs when the
		/// Window menu opens. A child's item holds its form.
		/// </summary>
		private void FillWindowMenu()
		{
			MenuCommandCollection window = _window.MenuCommands;
			window.Clear();
			Add(window, "&Cascade");
			Add(window, "Tile &Horizontally", IconsLoaded() ? Images.Tiles : null, Shortcut.None);
			Add(window, "Tile &Vertically");
			Add(window, "&Arrange Icons");
			Separator(window);
			Add(window, "&Next Window", null, Shortcut.CtrlF6);
			Add(window, "&Previous Window", null, Shortcut.CtrlShiftF6);
			if (MainForm.Instance == null || MainForm.Instance.MdiChildren.Length == 0)
				return;
			Separator(window);
			int i = 1;
			foreach (Form child in MainForm.Instance.MdiChildren)
			{
				Add(window, "&" + i + " " + child.Text, null, Shortcut.None, child);
				i++;
			}
		}

		private void Add(MenuCommandCollection parent, string text)
		{
			Add(parent, text, null, Shortcut.None, null);
		}

		private void Add(MenuCommandCollection parent, string text, Image image, Shortcut shortcut)
		{
			Add(parent, text, image, shortcut, null);
		}

		/// <summary>
		/// An item dispatching to HandleMenuEvent, greyed by IsAvailable; tag is the file or window it opens.
		/// </summary>
		private void Add(MenuCommandCollection parent, string text, Image image, Shortcut shortcut, object tag)
		{
			MenuCommand item = new MenuCommand(text, image, shortcut, new EventHandler(HandleMenuEvent));
			item.Tag = tag;
			item.Enabled = IsAvailable(item);
			parent.Add(item);
		}

		private static MenuCommandCollection Sub(MenuCommandCollection parent, string text)
		{
			return parent.Add(new MenuCommand(text)).MenuCommands;
		}

		private static void Separator(MenuCommandCollection parent)
		{
			parent.Add(new MenuCommand("-"));
		}

		/// <summary>
		/// Images.* throw until MainForm has loaded its icon strip, which comes after the first fill.
		/// </summary>
		private static bool IconsLoaded()
		{
			try
			{
				return Images.New != null;
			}
			catch (NullReferenceException)
			{
				return false;
			}
		}

		#endregion

		#region Events

		private void HandleFileMenuOpening(object sender, EventArgs e)
		{
			FillRecentStatements();
		}

		private void HandleWindowMenuOpening(object sender, EventArgs e)
		{
			FillWindowMenu();
		}

		/// <summary>
		/// Menu items dispatch this event: the few that run no command act here, the others run the
		/// command MakeCommand makes for them. A failure (e.g. a program it starts is missing) is
		/// reported, not left to end the program.
		/// </summary>
		private void HandleMenuEvent(object sender, EventArgs e)
		{
			MenuCommand item = (MenuCommand) sender;
			try
			{
				switch (item.Text)
				{
					case "Na&vigation Panel":
						new NavPanelForm().Show();
						break;
					case "Re&fresh":
						// Shows the docked Database Explorer first when it is not yet.
						new ShowDatabseExplorer().Run();
						MainForm.Instance.RefreshContent();
						break;
					case "&Next Window":
						MainForm.Instance.Controller.SwitchSessionWindow(null, true);
						break;
					case "&Previous Window":
						MainForm.Instance.Controller.SwitchSessionWindow(null, false);
						break;
					default:
						MakeCommand(item).Run();
						break;
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, item.Text.Replace("&", ""));
			}
		}

		/// <summary>
		/// An item is greyed unless a command like the one a click makes is available; one that can't
		/// be made now (several read the active session when made) is greyed too.
		/// </summary>
		private bool IsAvailable(MenuCommand item)
		{
			try
			{
				switch (item.Text)
				{
					case "Na&vigation Panel":
					case "Re&fresh":
						return true;
					case "&Next Window":
					case "&Previous Window":
						return Engine.Instance.Sessions.Count > 0;
					case "&Transfer Database to tempdb":
					case "&Transfer to tempdb":
						// Made with a database, TransferDB looks it up on the server; a plain one answers alike.
						return new DatabaseServices.TransferDB().IsAvailable;
					case "CREATE":
					case "DROP":
					case "ALTER":
					case "INSERT Procedure":
					case "UPDATE Procedure":
						if (_generateProbe == null)
							_generateProbe = MakeCommand(item);
						return _generateProbe.IsAvailable;
					default:
						return MakeCommand(item).IsAvailable;
				}
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// The command an item runs, made from its text and the node the menu was made for.
		/// </summary>
		private Command MakeCommand(MenuCommand item)
		{
			switch (item.Text)
			{
				case "&Open Session...":
					return new NewSession();
				case "&Load Statement From File...":
					return new LoadStatementFromFile();
				case "&Save Statement to File":
					return new SaveStatmentToFile();
				case "Save Statement &As...":
					return new SaveStatmentToFile(true);
				case "&Close Session":
					return new CloseSession();
				case "Close &All Sessions":
					return new CloseAllSessions();
				case "E&xit":
					return new CloseApplication();
				case "&Database Explorer":
					return new ShowDatabseExplorer();
				case "&Files":
					return new ShowFileExplorerPanel();
				case "&Sessions":
					return new ShowSessionList();
				case "&Note Pad":
					return new ShowScratchPadPanel();
				case "Open in &osql":
					return new OpenOsqlForSession();
				case "&Library Header...":
					return new ShowLibraryHeaderForStatement();
				case "Copy as &Fixed Width Text":
					return new CopyGridAsFixedWidthAscii();
				case "Copy as &HTML":
					return new CopyGridAsHTML();
				case "Copy as &XML":
					return new CopyGridAsXML();
				case "Save as H&TML...":
					return new SaveGridAsHTML();
				case "Save as X&ML...":
					return new SaveGridAsXML();
				case "&New Database...":
					return new DatabaseServices.CreateDB();
				case "&Backup Database...":
					if (_databaseName == "")
						return new DatabaseServices.BackupDB();
					return new DatabaseServices.BackupDB(_databaseName);
				case "&Restore Database...":
					if (_databaseName == "")
						return new DatabaseServices.RestoreDB();
					return new DatabaseServices.RestoreDB(_databaseName);
				case "&Transfer Database to tempdb":
					return new DatabaseServices.TransferDB(ActiveDatabaseName());
				case "&Transfer to tempdb":
					return new DatabaseServices.TransferDB(_databaseName);
				case "&Schema Report":
					if (_databaseName == "")
						return new GenerateSchemaReport();
					return new GenerateSchemaReport(_databaseName);
				case "&Delete Database":
					return new DatabaseServices.Delete(_databaseName, _databaseName, DatabaseServices.ObjectType.Database);
				case "&Get Latest":
					return new GetLatest(ActiveSourceFile());
				case "Check &Out":
					return new CheckOutFile(ActiveSourceFile());
				case "Check &In":
					return new CheckInFile(ActiveSourceFile());
				case "&Options...":
					return new ShowOptionsForm();
				case "&Cascade":
					return new LayoutMdiWindows(MdiLayout.Cascade);
				case "Tile &Horizontally":
					return new LayoutMdiWindows(MdiLayout.TileHorizontal);
				case "Tile &Vertically":
					return new LayoutMdiWindows(MdiLayout.TileVertical);
				case "&Arrange Icons":
					return new LayoutMdiWindows(MdiLayout.ArrangeIcons);
				case "&Help Topics":
					return new ShowHelpFile();
				case "SqlBuddy on the &Web":
					return new OpenBrowser(HomePage);
				case "&About SqlBuddy":
					return new ShowAboutForm();
				case "&Open":
					if (_sp != null)
						return new DatabaseServices.OpenSP(_objectName, _databaseName);
					return new DatabaseServices.OpenTable(_objectName, _databaseName, 50);
				case "As &CREATE":
					return Script(DbScriptType.Create);
				case "As &DROP":
					return Script(DbScriptType.Drop);
				case "As &ALTER":
					return Script(DbScriptType.Alter);
				case "&Report Card":
					return new ShowTableReportCard(Engine.Instance.ActiveSession.Database, _table);
				case "&Delete View":
					return new DatabaseServices.Delete(_objectName, _databaseName, DatabaseServices.ObjectType.View);
				case "&Delete Table":
					return new DatabaseServices.Delete(_objectName, _databaseName, DatabaseServices.ObjectType.Table);
				case "&Delete Procedure":
					return new DatabaseServices.Delete(_objectName, _databaseName, DatabaseServices.ObjectType.StoredProc);
				case "CREATE":
					return Generate(DatabaseServices.ScriptType.CREATE);
				case "DROP":
					return Generate(DatabaseServices.ScriptType.DROP);
				case "ALTER":
					return Generate(DatabaseServices.ScriptType.ALTER);
				case "INSERT Procedure":
					return new DatabaseServices.GenerateScript(DatabaseServices.ScriptType.INSERT, DatabaseServices.ObjectType.StoredProc, _objectName, _databaseName, _toFile);
				case "UPDATE Procedure":
					return new DatabaseServices.GenerateScript(DatabaseServices.ScriptType.UPDATE, DatabaseServices.ObjectType.StoredProc, _objectName, _databaseName, _toFile);
				default:
					// Recent statements hold their file, the Window menu's children their form.
					if (item.Tag is Form)
						return new ActivateMdiWindow((Form) item.Tag);
					if (item.Tag is string)
						return new LoadStatementFromFile((string) item.Tag);
					throw new ApplicationException("Unknown menu command: " + item.Text);
			}
		}

		private Command Script(DbScriptType type)
		{
			if (_sp != null)
				return new DatabaseServices.ScriptSproc(_sp, type);
			return new DatabaseServices.ScriptTable(_table, type);
		}

		private Command Generate(DatabaseServices.ScriptType type)
		{
			DatabaseServices.ObjectType objectType = _sp != null ? DatabaseServices.ObjectType.StoredProc : DatabaseServices.ObjectType.Table;
			return new DatabaseServices.GenerateScript(type, objectType, _objectName, _databaseName, _toFile);
		}

		private static string ActiveDatabaseName()
		{
			return Engine.Instance.ActiveSession == null ? "" : Engine.Instance.ActiveSession.DatabaseName;
		}

		private static string ActiveSourceFile()
		{
			return Engine.Instance.ActiveStatement == null ? "" : "$/" + System.IO.Path.GetFileName(Engine.Instance.ActiveStatement.SourceFile);
		}

		#endregion
	}
}
