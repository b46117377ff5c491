/*
 * Drives the profile list, Options, About, the Files and Sessions pads and the database dialogs
 * the way a user would. A handler is registered with When, WhenForm or WhenMessage before the
 * click that shows a modal form, because that click does not return until the form closes. Profile
 * changes are checked both in the list view and in what AppStorage loads back, so every change
 * must reach storage at once. The static constructor makes sure the test database exists before
 * any test logs in.
 */
using System.Collections;
using SqlBuddy.GUI.NavigationPanel;
using SqlBuddy.GUI.Options;

namespace SqlBuddy.Tests
{
	/// <summary>
	/// The profile screens, Options, About, the Files and Sessions pads and the database dialogs driven as a user
	/// would, against the stand-in on 127.0.0.1 (database sbtest_screens).
	/// </summary>
	public class ScreensTests : UiTest
	{
		const string Db = "sbtest_screens";

		static ScreensTests()
		{
			Sql(Db);
		}

		/// <summary>
		/// First throws if no item has the name, so the test fails at the selection step.
		/// </summary>
		static void Select(ListView view, string name) => view.Items.Cast<ListViewItem>().First(i => i.Text == name).Selected = true;
		/// <summary>
		/// Labels are skipped so the match lands on the input carrying that name rather than on its
		/// caption.
		/// </summary>
		static Control Input(Control root, string name) => Find<Control>(root, c => c.Name == name && !(c is Label));

		static Form ProfileList()
		{
			// NewSession shows the profile list, which Open then fetches by its form name.
			new NewSession().Run();
			return Open<Form>("ConnectionProfileList");
		}

		static void EditProfile(Form list, string button, string name, string server)
		{
			// The handler is registered before the button that opens the edit form; it fills every
			// field and saves.
			When<Form>(f =>
			{
				Input(f, "Name").Text = name;
				Input(f, "Server").Text = server;
				// User and password receive the same value through the chained assignment.
				Input(f, "User").Text = Input(f, "Password").Text = "sqlbuddy";
				Input(f, "Database").Text = Db;
				Click(f, "Save");
			}, "ConnectionProfileEdit");
			Click(list, button);
		}

		[Fact]
		public void ProfileIsAddedEditedMarkedUsedAndRemoved()
		{
			int sessions = Engine.Instance.Sessions.Count;
			Form list = ProfileList();
			ListView view = Find<ListView>(list);
			EditProfile(list, "New", "screens", "127.0.0.1,1");
			Select(view, "screens");
			EditProfile(list, "Edit", "screens", "127.0.0.1");
			Click(list, "Set Default");
			Click(list, "Set Startup");
			// The last row's fifth column shows both marks set on the profile.
			Assert.Equal("default startup", view.Items[view.Items.Count - 1].SubItems[4].Text);
			ConnectionProfileList stored = AppStorage.LoadConnectionProfileList("default");
			Assert.Equal("127.0.0.1", stored.FindProfile("screens").ServerName);
			Assert.Equal("screens", stored.StartingConnectionName);
			Assert.Equal("screens", AppStorage.LoadSettings().DefaultConnectionName);
			// With a startup profile stored, auto login becomes available; removing the profile
			// turns it off again.
			Assert.True(new AutoLogin().IsAvailable);
			Click(list, "Connect");
			// Connecting hides the list and opens exactly one more session.
			Assert.False(list.Visible);
			Assert.Equal(sessions + 1, Engine.Instance.Sessions.Count);

			list = ProfileList();
			Select(Find<ListView>(list), "screens");
			WhenMessage(f => Click(f, "Yes"));
			Click(list, "Remove");
			Assert.Null(AppStorage.LoadConnectionProfileList("default").FindProfile("screens"));
			Assert.False(new AutoLogin().IsAvailable);
			list.Close();
		}

		[Fact]
		public void RenamedProfileReplacesItsEntryKeepingItsMarkAndOneWithoutServerIsRefused()
		{
			Form list = ProfileList();
			ListView view = Find<ListView>(list);
			int count = view.Items.Count;
			EditProfile(list, "New", "screens-a", "127.0.0.1");
			Select(view, "screens-a");
			Click(list, "Set Default");
			EditProfile(list, "Edit", "screens-b", "127.0.0.1");
			// Renaming replaces the entry instead of adding one: the list has one more item than
			// at the start, not two. The old name is gone from storage, and the default mark has
			// moved to the new name.
			Assert.Equal(count + 1, view.Items.Count);
			Assert.Equal("screens-b", AppStorage.LoadSettings().DefaultConnectionName);
			Assert.Null(AppStorage.LoadConnectionProfileList("default").FindProfile("screens-a"));
			bool stayed = false;
			WhenMessage(f => Click(f, "OK"));
			// Saving without a server is refused: the message is answered OK, the edit form stays
			// visible, and Cancel then closes it without adding a row.
			When<Form>(f => { Input(f, "Name").Text = "screens-c"; Click(f, "Save"); stayed = f.Visible; Click(f, "Cancel"); }, "ConnectionProfileEdit");
			Click(list, "New");
			Assert.True(stayed);
			Assert.Equal(count + 1, view.Items.Count);
			list.Close();
		}

		[Fact]
		public void OptionsOkStoresTheCheckBoxSettingNamedInItsTag()
		{
			When<OptionsForm>(f =>
			{
				// The checkbox is found by the setting name in its Tag, which is the name OK
				// stores under.
				Find<CheckBox>(f, c => (string)c.Tag == "MaximiseMainWindowOnStartup").Checked = true;
				Click(f, "OK");
			});
			new ShowOptionsForm("View").Run();
			Assert.True(AppStorage.LoadSettings().MaximiseMainWindowOnStartup);
		}

		[Fact]
		public void OptionsCancelDropsChangesAndSourceControlNoneStoresEmpty()
		{
			Settings s = Engine.Instance.AppSettings;
			s.SOURCECONTROLTYPE = "Source Safe";
			// Settings are set directly so the values the form shows, and what Cancel leaves, can
			// be checked against them.
			s.SSINIFILE = "";
			string shown = null;
			When<OptionsForm>(f =>
			{
				shown = Find<ComboBox>(f).Text;
				Input(f, "SSINIFILE").Text = "x.ini";
				Click(f, "Cancel");
			});
			new ShowOptionsForm("Source Control").Run();
			Assert.Equal("Source Safe", shown);
			// Cancel leaves the ini path at its empty value despite the text typed.
			Assert.Equal("", s.SSINIFILE);
			When<OptionsForm>(f =>
			{
				// Index 0 is the choice stored as an empty type, while the ini path typed
				// alongside it is kept.
				Find<ComboBox>(f).SelectedIndex = 0;
				Input(f, "SSINIFILE").Text = "x.ini";
				Click(f, "OK");
			});
			new ShowOptionsForm("SourceControlOptionsPanel").Run();
			Assert.Equal("", s.SOURCECONTROLTYPE);
			Assert.Equal("x.ini", s.SSINIFILE);
		}

		[Fact]
		public void AboutShowsTheVersion()
		{
			string shown = null;
			When<AboutForm>(f => { shown = Find<Label>(f, l => l.Name == "Version").Text; f.Close(); });
			new ShowAboutForm().Run();
			Assert.Contains(Engine.Instance.Version, shown);
		}

		[Fact]
		public void FilesPadListsSnippetsWithKeywordsAndInsertsOne()
		{
			string folder = Path.Combine(Path.GetTempPath(), "sbtest_snippets");
			Directory.CreateDirectory(Path.Combine(folder, "sub"));
			// One snippet has a library header supplying the keywords rows; the other sits in a
			// subfolder and has none.
			File.WriteAllText(Path.Combine(folder, "a.sql"), "/*<library-header><keywords>rows</keywords><description>d</description></library-header>*/SELECT 1 AS one");
			File.WriteAllText(Path.Combine(folder, "sub", "b.sql"), "SELECT 2");
			Engine.Instance.AppSettings.SnippetLibraryDefaultPath = folder;
			Session session = LogIn(Db);
			MainForm.Instance.ShowFileExplorer();
			ListView files = Find<ListView>(Find<SnippetLibraryForm>(MainForm.Instance));
			// Items are joined as name|keywords; the subfolder file shows its relative path with
			// the platform separator and an empty keywords column.
			Assert.Equal(new[] { "a.sql|rows", "sub" + Path.DirectorySeparatorChar + "b.sql|" }, files.Items.Cast<ListViewItem>().Select(i => i.Text + "|" + i.SubItems[1].Text));
			files.Items[0].Selected = true;
			// The first context menu item inserts the selected snippet into the active statement,
			// leaving out its header comment.
			files.ContextMenu.MenuItems[0].PerformClick();
			Assert.Contains("SELECT 1 AS one", session.ActiveStatement.Editor.Text);
			Assert.DoesNotContain("library-header", session.ActiveStatement.Editor.Text);
		}

		[Fact]
		public void SessionsPadListsSessionsAndSwitches()
		{
			Session first = LogIn(Db);
			Session second = LogIn(Db);
			MainForm.Instance.ShowSessionList();
			ListBox list = Find<ListBox>(Find<SessionSelector>(MainForm.Instance));
			Assert.Contains(first, list.Items.Cast<object>());
			// The most recently opened session is the one selected.
			Assert.Equal(second, list.SelectedItem);
			Assert.Equal(first.DisplayName, list.GetItemText(first));
			// Setting the list's selection makes that session active and shows its window.
			list.SelectedItem = first;
			Assert.Equal(first, Engine.Instance.ActiveSession);
			Assert.True(SessionSelector.FindWindow(first).Visible);
			// Choosing selects the tab where it is.
			TabPage page = (TabPage)SessionSelector.FindWindow(second).Parent;
			int place = ((TabControl)page.Parent).TabPages.IndexOf(page);
			list.SelectedItem = second;
			Assert.Same(page, ((TabControl)page.Parent).SelectedTab);
			// Selecting brings the tab forward without changing its place in the tab order.
			Assert.Equal(place, ((TabControl)page.Parent).TabPages.IndexOf(page));
			// Closing through the engine also removes the session from the list.
			Engine.Instance.CloseSession(second);
			Assert.DoesNotContain(second, list.Items.Cast<object>());
		}

		[Fact]
		public void DatabaseDialogsOpenFilledAndOkRunsTheCommand()
		{
			// SQLDataRoot is the base of the default file paths checked below.
			string root = LogIn(Db).SqlServer.Registry.SQLDataRoot;
			new DatabaseServices.CreateDB("sb screens").Run();
			Form create = Open<NewDatabaseForm>();
			// The space is dropped from the database name to form the logical file name: 'sb
			// screens' gives 'sbscreens'.
			Assert.Equal("sbscreens", Input(create, "Logical file name").Text);
			Input(create, "Name").Text = "sbtest screens2";
			// Editing Name regenerates the paths: 'sbtest screens2' gives
			// root\DATA\sbtestscreens2_Data.mdf and sbtestscreens2_Log.ldf.
			Assert.Equal(root + @"\DATA\sbtestscreens2_Data.mdf", Input(create, "Data file").Text);
			Assert.Equal(root + @"\DATA\sbtestscreens2_Log.ldf", Input(create, "Log file").Text);
			// MariaDB has no CREATE DATABASE ... ON PRIMARY nor RESTORE: each run ends in the message naming the server's error.
			int told = 0;
			// Counts message boxes; the create run is expected to report exactly one message and
			// close the dialog.
			WhenMessage(f => { told++; f.Close(); });
			Click(create, "OK");
			Assert.False(create.Visible);
			Assert.Equal(1, told);

			new DatabaseServices.BackupDB(Db).Run();
			Form backup = Open<BackupDatabaseForm>();
			Assert.Contains(Db, Find<ComboBox>(backup).Items.Cast<string>());
			Assert.Equal(Db, Input(backup, "Database").Text);
			// The backup file begins with root\, the database name and _bak; the rest is not
			// checked.
			Assert.StartsWith(root + @"\" + Db + "_bak", Input(backup, "Backup file").Text);
			Click(backup, "Cancel");
			Assert.False(backup.Visible);

			new DatabaseServices.RestoreDB(Db).Run();
			Form restore = Open<RestoreDatabaseForm>();
			Assert.Equal(Db, Input(restore, "Destination").Text);
			WhenMessage(f => { told++; f.Close(); });
			Click(restore, "OK");
			// Restore also reports one message, bringing the count to two.
			Assert.Equal(2, told);
		}
	}
}
