/*
 * Exercises a session window end to end. Each test instance rebuilds the album table, logs in a
 * fresh session, and finds the SessionForm2 whose private _session field holds that session. It
 * then reaches the editor, result tabs, messages box and info panel through their private field
 * names. Type clears the editor and inserts text, and Execute runs the statement and waits until
 * the session is idle and the messages box has left its Executing text. Modal dialogs are answered
 * by handlers registered before the command that opens them.
 */
using System.Data;
using System.Reflection;
using System.Threading;
using Crownwood.Magic.Menus;
using SqlBuddy.GUI.EditingUI;
using SqlBuddy.GUI.SessionUI;
using SqlBuddy.GUI.Util;

namespace SqlBuddy.Tests
{
	/// <summary>
	/// Session windows opened by TryLogin against the stand-in, on a database holding one table "album".
	/// </summary>
	public class SessionTests : UiTest
	{
		Session _s;
		SessionForm2 _w;
		SqlBuddyTextAreaControl _ed;

		public SessionTests()
		{
			// Rebuilding the table with two rows for every test keeps one test's edits from
			// showing in another.
			Sql("sbtest_session", "DROP TABLE IF EXISTS album", "CREATE TABLE album (id INT NOT NULL PRIMARY KEY, title VARCHAR(50))", "INSERT INTO album VALUES (1, 'One'), (2, 'Two')");
			_s = LogIn("sbtest_session");
			_w = Window();
			_ed = Field<SqlBuddyTextAreaControl>(_w, "_editor");
		}

		SessionForm2 Window()
		{
			// Returns null once the window has closed, which the last test relies on.
			return Find<SessionForm2>(MainForm.Instance, w => Field<Session>(w, "_session") == _s);
		}

		void Type(string text)
		{
			// Inserting through the editor makes the active statement's Sql follow the text, as
			// typing would.
			_ed.Text = "";
			_ed.InsertString(text);
		}

		void Execute(string text)
		{
			Type(text);
			new ExecuteSql(_s, false).Run();
			// Idle alone isn't enough: the messages box must also have left its Executing text
			// before results are read.
			Wait(() => _s.State == Session.SessionState.Idle && !Field<TextBox>(_w, "_messages").Text.StartsWith("Executing"));
		}

		TabControl Results
		{
			get { return Field<TabControl>(_w, "_results"); }
		}

		[Fact]
		public void WindowIsTitledByTheSessionsDisplayName()
		{
			// A new window is titled with its session id; after typing, it takes the display name,
			// ending in * for unsaved changes.
			Assert.Equal("[New Document " + _s.SessionId + "]", _w.Text);
			Type("select 1");
			Assert.Equal(_s.DisplayName, _w.Text);
			Assert.EndsWith("*", _w.Text);
		}

		[Fact]
		public void TypingSetsTheStatementAndHistoryShowsEachStatement()
		{
			Execute("select 1 as a");
			Type("select 2 as b");
			Assert.Equal("select 2 as b", _s.ActiveStatement.Sql);
			// Back shows the executed statement in the same editor, and Next returns to the typed
			// one.
			new StatementHistoryBack().Run();
			Assert.Equal("select 1 as a", _ed.Text);
			Assert.Same(_ed, _s.ActiveStatement.Editor);
			new StatementHistoryNext().Run();
			Assert.Equal("select 2 as b", _ed.Text);
		}

		[Fact]
		public void EachResultTableGetsATabThatFollowsTheActiveTable()
		{
			Execute("select id, title from album; select 2 as two");
			// Two result sets give the tabs Table and Table1, followed by Messages.
			Assert.Equal("Table Table1 Messages", string.Join(" ", Results.TabPages.Cast<TabPage>().Select(p => p.Text)));
			Assert.Equal(2, ((DataGrid)Results.TabPages[0].Controls[0]).TableStyles[0].GridColumnStyles.Count);
			Results.SelectedIndex = 1;
			// Selecting tab 1 makes the second DataTable the engine's active one, and setting the
			// active table back moves the tab selection to 0.
			Assert.Same(_s.ActiveStatement.LastResults.Data.Tables[1], Engine.Instance.ActiveDataTable);
			_s.ActiveStatement.LastResults.ActiveDataTable = _s.ActiveStatement.LastResults.Data.Tables[0];
			Assert.Equal(0, Results.SelectedIndex);
		}

		[Fact]
		public void CopyAsCommandsPutTheActiveTableOnTheClipboard()
		{
			Execute("select 'a<b' as name, null as n");
			MenuCommandCollection menu = MainForm.Instance.Controls.OfType<MenuControl>().Single().MenuCommands;
			Cmd(menu, "Copy as Fixed Width Text").PerformClick();
			// Each column is padded to the wider of its header and values, with null printed as
			// NULL: name and a<b are both 4 wide, and n is padded to NULL's 4.
			Assert.Equal("name n" + Environment.NewLine + "---- ----" + Environment.NewLine + "a<b  NULL" + Environment.NewLine, Clipboard.GetText());
			Cmd(menu, "Copy as HTML").PerformClick();
			// The HTML form escapes < as &lt;.
			Assert.Contains("<tr><td>a&lt;b</td><td>NULL</td></tr>", Clipboard.GetText());
		}

		[Fact]
		public void SaveAsWritesASecondFileThatTheTabIsThenNamedAfter()
		{
			string first = Path.Combine(Path.GetTempPath(), "sbtest_first.sql"), second = Path.Combine(Path.GetTempPath(), "sbtest_second.sql");
			File.Delete(second);
			Type("select 1");
			// Saving first gives the statement a file, so Save As writes a second one.
			_s.ActiveStatement.Save(first);
			// Mono's save dialog: type the path into the file name box and press Save.
			WhenForm("DialogForm", save =>
			{
				// The file name box is found by the name the dialog proposes, mydoc.sql.
				Find<ComboBox>(save, c => c.Text == "mydoc.sql").Text = second;
				Click(save, "Save");
			});
			Cmd(MainForm.Instance.Controls.OfType<MenuControl>().Single().MenuCommands, "Save Statement As...").PerformClick();
			Assert.Equal("select 1", File.ReadAllText(second));
			Assert.Equal(second, _s.ActiveStatement.SourceFile);
			// The tab caption follows the window title, which now names the new file.
			Assert.Equal(_w.Text, ((TabPage)_w.Parent).Text);
			Assert.Contains("sbtest_second", _w.Text);
		}

		[Fact]
		public void ServerErrorsShowInTheMessagesPane()
		{
			Execute("select * from no_such_table");
			// A server error switches the result tabs to Messages.
			Assert.Equal("Messages", Results.SelectedTab.Text);
			Assert.Contains("no_such_table", Field<TextBox>(_w, "_messages").Text);
		}

		[Fact]
		public void EditedRowsAreSubmittedToTheServer()
		{
			Execute("select id, title from album");
			// A click on the second row's title moves the shown grid, never one of an earlier showing.
			((DataGrid)Results.TabPages[0].Controls[0]).CurrentCell = new DataGridCell(1, 1);
			// Changing the row in the DataTable starts the submit; the wait ends when no changes
			// are pending.
			_s.ActiveStatement.LastResults.Data.Tables[0].Rows[1]["title"] = "Edited";
			Wait(() => _s.ActiveStatement.LastResults.Data.Tables[0].GetChanges() == null);
			// A fresh query reads the row back from the server.
			Execute("select title from album where id = 2");
			Assert.Equal("Edited", _s.ActiveStatement.LastResults.Data.Tables[0].Rows[0][0]);
		}

		[Fact]
		public void PaneCommandsToggleEditorAndResults()
		{
			// Hiding the SQL pane lets the results fill the window; a second toggle brings the
			// editor back.
			new ToggleSqlPane(_w).Run();
			Assert.False(_ed.Visible);
			Assert.Equal(DockStyle.Fill, Results.Dock);
			new ToggleSqlPane(_w).Run();
			new ToggleResultsPane(_w).Run();
			Assert.True(_ed.Visible);
			Assert.False(Results.Visible);
		}

		[Fact]
		public void StatusPanelShowsServerDatabaseAndCaret()
		{
			Type("select\n  1");
			SessionInfoPanel info = Field<SessionInfoPanel>(_w, "_info");
			Assert.Equal("127.0.0.1", info.Server.Text);
			Assert.Equal("sbtest_session", info.Database.Text);
			Assert.Equal("Line 2, Col 4", info.CaretInfo.Text);
		}

		[Fact]
		public void CtrlSpaceHelperCompletesATableName()
		{
			Type("select * from alb");
			KeyEventArgs e = new KeyEventArgs(Keys.Control | Keys.Space);
			// The private key handler is invoked with Ctrl+Space; it must swallow the key and
			// complete alb to the only matching table.
			_w.GetType().GetMethod("EditorKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(_w, new object[] { _ed, e });
			Assert.True(e.SuppressKeyPress);
			Assert.Equal("select * from album", _ed.Text);
		}

		[Fact]
		public void HelperScopeFollowsTheLastWholeKeywordBeforeTheCaret()
		{
			ImmediateScoper scoper = new ImmediateScoper();
			scoper.Sql = "select * from album where username";
			// With the caret at the end, where is the last whole keyword before it, which brings
			// columns into scope.
			scoper.CaretPosition = scoper.Sql.Length;
			Assert.Contains(ImmediateScoper.SqlObjectCategories.Columns, scoper.CategoriesInScope.Cast<object>());
			// Text deleted below the caret: the scope comes from what is left.
			scoper.Sql = "use ";
			// With only use left, databases are the only category in scope.
			Assert.Equal(new object[] { ImmediateScoper.SqlObjectCategories.Databases }, scoper.CategoriesInScope.ToArray());
		}

		[Fact]
		public void ColumnListInsertsTheChosenColumn()
		{
			Type("select album.");
			// The first context menu item opens the column list for the table named before the
			// dot.
			_w.ContextMenu.MenuItems[0].PerformClick();
			ColumnSelectBox box = Open<ColumnSelectBox>();
			TreeView list = Field<TreeView>(box, "columnList");
			MethodInfo doubleClick = box.GetType().GetMethod("OnListDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance);
			// A double-click off the items inserts nothing.
			list.SelectedNode = null;
			doubleClick.Invoke(box, new object[] { null, null });
			Assert.Equal("select album.", _s.ActiveStatement.Sql);
			// Nodes[1] is title, album's second column.
			list.SelectedNode = list.Nodes[1];
			doubleClick.Invoke(box, new object[] { null, null });
			Assert.Equal("select album.title", _s.ActiveStatement.Sql);
		}

		/// <summary>
		/// Answers the parameters dialog once it shows: with a value, or cancelled (null).
		/// </summary>
		static void Answer(string value)
		{
			When<UserParametersForm>(f =>
			{
				// The first value box gets the answer; null chooses Cancel instead of OK.
				Field<TextBox[]>(f, "_values")[0].Text = value ?? "";
				f.DialogResult = value == null ? DialogResult.Cancel : DialogResult.OK;
			});
		}

		[Fact]
		public void ParameterValuesAreAskedForAndUsed()
		{
			Answer("42");
			Execute("select {{n}} as v");
			Assert.Equal("42", _s.ActiveStatement.LastResults.Data.Tables[0].Rows[0][0].ToString());
			// Only the executed text gets the value; the editor keeps the {{n}} placeholder.
			Assert.Equal("select {{n}} as v", _ed.Text);
		}

		[Fact]
		public void CancellingTheParametersRunsNothing()
		{
			Answer(null);
			Type("select {{n}} as v");
			new ExecuteSql(_s, false).Run();
			// No further statement is created, and no results or errors are recorded.
			Assert.Equal(1, _s.StatementCount);
			Assert.Equal(0, _s.ActiveStatement.LastResults.Data.Tables.Count + _s.ActiveStatement.LastResults.Errors.Count);
		}

		[Fact]
		public void HeaderDialogSetsTheStatementsKeywords()
		{
			Type("select 1");
			new ShowLibraryHeaderForStatement().Run();
			LibraryHeaderPropertiesForm f = Open<LibraryHeaderPropertiesForm>();
			Field<TextBox>(f, "_keywords").Text = "albums";
			f.AcceptButton.PerformClick();
			Assert.Equal("albums", _s.ActiveStatement.LibraryHeader.Keywords);
		}

		[Fact]
		public void ClosingAChildWindowClosesItsSession()
		{
			// With this setting on, the child form must open maximised.
			Engine.Instance.AppSettings.MaximiseSessionWindowOnCreate = true;
			Session s = Engine.Instance.NewSession(_s);
			SessionForm2 w = new SessionForm2(s);
			// The window is shown through the MDI layout directly, so closing can start from its
			// child form.
			new MdiDocumentWindowLayout(null, MainForm.Instance).ShowWindow(w, "Session", BorderStyle.None);
			bool closed = false;
			w.AfterClosed += delegate { closed = true; };
			Form child = w.FindForm();
			Assert.Equal(FormWindowState.Maximized, child.WindowState);
			Assert.Equal("[New Document " + s.SessionId + "]", child.Text);
			// Closing the child form must raise AfterClosed and remove the session from the
			// engine.
			child.Close();
			Assert.True(closed);
			Assert.False(Engine.Instance.Sessions.Contains(s));
		}

		[Fact]
		public void ClosingTheSessionClosesItsWindow()
		{
			bool closed = false;
			_w.AfterClosed += delegate { closed = true; };
			// Closing through the command closes the window, so Window finds nothing afterwards.
			new CloseSession(_s).Run();
			Assert.True(closed);
			Assert.Null(Window());
		}
	}
}
