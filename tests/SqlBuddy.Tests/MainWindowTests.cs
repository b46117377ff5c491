/*
 * Drives the shared main window and the menu builder, using the helpers Find, Cmd, Sql and LogIn.
 * Each test compares what the window reports, such as enabled commands, tabs or captions, with the
 * engine's current session state. All tests share MainForm.Instance and Engine.Instance, so a test
 * that opens sessions closes them or measures counts relative to what it found. The reflection
 * test puts back the private field it clears in a finally block.
 */
using Crownwood.Magic.Menus;
using SqlBuddy.App.DatabaseShema;
using SqlBuddy.GUI.Menus;
using SqlBuddy.GUI.NavigationPanel;
using SqlBuddy.GUI.SessionUI;
using SqlBuddy.GUI.Util;

namespace SqlBuddy.Tests
{
	/// <summary>
	/// The main window: menu bar, tool bar, explorer popups, pads, document layouts, Navigation Panel.
	/// </summary>
	public class MainWindowTests : UiTest
	{
		[Fact]
		public void StartShowsMenuBarAndToolbarGreyedAsRefreshReBarSays()
		{
			MainForm f = MainForm.Instance;
			// Refreshing first makes the enabled flags match the engine's current session before
			// they are read.
			f.RefreshReBar();
			MenuControl menu = f.Controls.OfType<MenuControl>().Single();
			// Ampersands are stripped because menu texts carry mnemonic markers; the eight
			// top-level names must appear in exactly this order.
			Assert.Equal(new[] { "File", "View", "Session", "Results", "Database", "Tools", "Window", "Help" },
				menu.Items.Cast<ToolStripItem>().Select(i => i.Text.Replace("&", "")).ToArray());
			// The tool strip sits somewhere inside the single ReBar, so Find searches that
			// control's tree for it.
			ToolStrip bar = Find<ToolStrip>(f.Controls.OfType<ReBar>().Single());
			ToolStripItem[] items = bar.Items.OfType<ToolStripButton>().ToArray();
			// Only ToolStripButton items are counted, so separators on the strip don't change the
			// expected ten.
			Assert.Equal(10, items.Length);
			// Expected enablement is derived from whatever session is active, so the test holds
			// whether or not earlier tests left one open; with none, only Open Session must be
			// enabled.
			Session s = Engine.Instance.ActiveSession;
			Assert.True(items.Single(i => i.Text == "Open Session").Enabled);
			Assert.Equal(s != null && s.State == Session.SessionState.Idle, items.Single(i => i.Text == "Execute Statement").Enabled);
			Assert.Equal(s != null && s.State == Session.SessionState.Running, items.Single(i => i.Text == "Stop Execution").Enabled);
			Assert.Equal(s != null, items.Single(i => i.Text == "New Session").Enabled);
		}

		[Fact]
		public void MainMenuIsReplacedAndGreyedByIsAvailable()
		{
			MenuControl menu = new MenuControl();
			// Filling twice shows the builder replaces its commands rather than appending: eight
			// remain, not sixteen.
			MenuBuilder.FillMainManu(menu);
			MenuBuilder.FillMainManu(menu);
			Assert.Equal(8, menu.MenuCommands.Count);
			Assert.Equal(8, menu.Items.Count);
			// Each command's Enabled is compared with the rule it depends on, not with a fixed
			// value.
			Assert.Equal(new CopyGridAsHTML().IsAvailable, Cmd(menu.MenuCommands, "Copy as HTML").Enabled);
			Assert.Equal(Engine.Instance.Sessions.Count > 0, Cmd(menu.MenuCommands, "Cascade").Enabled);
			Assert.Equal(Engine.Instance.ActiveSession != null, Cmd(menu.MenuCommands, "Backup Database...").Enabled);
			Assert.True(Cmd(menu.MenuCommands, "About SqlBuddy").Enabled);
		}

		[Fact]
		public void TablePopupScriptsIntoANewTabThatGoesWhenItsSessionCloses()
		{
			Sql("sbtest_mainwin", "CREATE TABLE IF NOT EXISTS disc (id INT NOT NULL PRIMARY KEY, title VARCHAR(40))");
			Session first = LogIn("sbtest_mainwin");
			Table disc = first.Database.CurrentCatalog.Tables.Cast<Table>().Single(t => t.Name == "disc");
			PopupMenu popup = MenuBuilder.GetDbExlorerTablePopup("disc", "sbtest_mainwin", disc);
			// Scripting opens a new session holding the script, which becomes the active session.
			Cmd(popup.MenuCommands, "As CREATE").PerformClick();
			Session scripted = Engine.Instance.ActiveSession;
			Assert.NotSame(first, scripted);
			// The script uses bracketed dbo-qualified names and CRLF line breaks, whatever SQL
			// created the table.
			Assert.StartsWith("CREATE TABLE [dbo].[disc] (\r\n\t[id] int NOT NULL,", scripted.ActiveStatement.Sql);
			Assert.Contains("PRIMARY KEY ([id])", scripted.ActiveStatement.Sql);
			TabControl tabs = MainForm.Instance.Controls.OfType<TabControl>().SingleOrDefault();
			// Counts document windows in either layout: tab pages when the tabbed layout put a
			// TabControl on the form, otherwise MDI children.
			Func<int> windows = () => tabs != null ? tabs.TabPages.Count : MainForm.Instance.MdiChildren.Length;
			int count = windows();
			foreach (Session s in new[] { scripted, first })
			{
				// Each statement is marked as not needing a save before its session is closed.
				s.ActiveStatement.ClearSaveTag();
				new CloseSession(s).Run();
			}
			// Queued window messages run before counting so closed windows are gone; two windows,
			// one per session, must have disappeared.
			Application.DoEvents();
			Assert.Equal(count - 2, windows());
		}

		[Fact]
		public void ClosingTheActiveTabShowsTheOneLeftAsTheActiveSession()
		{
			Sql("sbtest_mainwin");
			Session first = LogIn("sbtest_mainwin");
			Session second = LogIn("sbtest_mainwin");
			TabControl tabs = MainForm.Instance.Controls.OfType<TabControl>().Single();
			// Selecting the first session's tab means closing that session removes the active tab.
			tabs.SelectedTab = (TabPage)SessionSelector.FindWindow(first).Parent;
			new CloseSession(first).Run();
			Assert.Same(second, Engine.Instance.ActiveSession);
			Assert.Same(SessionSelector.FindWindow(second).Parent, tabs.SelectedTab);
			Assert.True(SessionSelector.FindWindow(second).Visible);
		}

		[Fact]
		public void RefreshBeforeTheExplorerWasShownDoesNothing()
		{
			// Reflection reaches the private explorer content so it can be set back to its state
			// before the explorer was ever shown.
			System.Reflection.FieldInfo explorer = typeof(MainForm).GetField("_dbExplorerContent", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
			object shown = explorer.GetValue(MainForm.Instance);
			explorer.SetValue(MainForm.Instance, null);
			try
			{
				// The test passes if this returns without throwing.
				MainForm.Instance.RefreshContent();
			}
			finally
			{
				// Restores the shared window's field so later tests see the explorer as it was.
				explorer.SetValue(MainForm.Instance, shown);
			}
		}

		[Fact]
		public void NotePadOpensAsAPadWithATextBoxForNotes()
		{
			MenuControl menu = MainForm.Instance.Controls.OfType<MenuControl>().Single();
			Cmd(menu.MenuCommands, "Note Pad").PerformClick();
			// The pad's RichTextBox is found anywhere in the form's control tree.
			Assert.True(Find<RichTextBox>(MainForm.Instance).Visible);
		}

		[Fact]
		public void LayoutFollowsTheSettingAndWindowTitlesFollowTheirControls()
		{
			Settings settings = Engine.Instance.AppSettings;
			// The layout setting is changed before the manager is created, so this form gets MDI
			// children.
			settings.SetValue("GUI.DocumentWindowLayoutType", "mdi");
			Form mdi = new Form();
			mdi.IsMdiContainer = true;
			new WindowManager(mdi).ShowDocumentWindow(new Panel(), "Session", BorderStyle.Fixed3D);
			Assert.Single(mdi.MdiChildren);
			// Changing the hosted control's text must carry through to the child form's caption.
			mdi.MdiChildren[0].Controls[0].Text = "report.sql";
			Assert.Equal("report.sql", mdi.MdiChildren[0].Text);

			settings.SetValue("GUI.DocumentWindowLayoutType", "tabbed");
			Form tabbed = new Form();
			tabbed.IsMdiContainer = true;
			WindowManager manager = new WindowManager(tabbed);
			Panel one = new Panel();
			manager.ShowDocumentWindow(one, "Session", BorderStyle.Fixed3D);
			manager.ShowDocumentWindow(new Panel(), "Session", BorderStyle.Fixed3D);
			TabControl tabs = tabbed.Controls.OfType<TabControl>().Single();
			Assert.Empty(tabbed.MdiChildren);
			// The second window shown is the selected tab.
			Assert.Equal(1, tabs.SelectedIndex);
			// Forward from the last window wraps round to the first.
			manager.SwitchSessionWindow(null, true);
			Assert.Equal(0, tabs.SelectedIndex);
			// Tab captions follow their control's Text in the same way MDI captions do.
			one.Text = "[New Document 3]";
			Assert.Equal("[New Document 3]", tabs.TabPages[0].Text);
		}

		[Fact]
		public void MenuOpensTheNavigationPanelWhoseHeadersSwitchTheShownControl()
		{
			MenuControl menu = new MenuControl();
			MenuBuilder.FillMainManu(menu);
			Cmd(menu.MenuCommands, "Navigation Panel").PerformClick();
			// The panel opens as its own form, so it is taken from Application.OpenForms; Last
			// picks the newest if an earlier one is still open.
			NavPanelForm nav = Application.OpenForms.OfType<NavPanelForm>().Last();
			OutlookBar bar = Find<OutlookBar>(nav);
			ListView notes = Find<ListView>(bar);
			Assert.NotNull(notes);
			// The explorer panel is created only when its header is clicked.
			Assert.Null(Find<DatabaseExplorerPanel>(bar));
			bar.Controls.OfType<Button>().Single(b => b.Text == "3 Database Explorer").PerformClick();
			Assert.NotNull(Find<DatabaseExplorerPanel>(bar));
			// Switching headers swaps the shown control: the notes list is no longer inside the
			// bar.
			Assert.False(bar.Contains(notes));
			nav.Close();
		}
	}
}
