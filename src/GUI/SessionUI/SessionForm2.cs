using System;
using System.Data;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using SqlBuddy.App;
using SqlBuddy.App.Commands;
using SqlBuddy.GUI.Util;

namespace SqlBuddy.GUI.SessionUI
{
	/// <summary>
	/// The window of one session: the statement editor above, the results (a grid tab per table and a
	/// messages tab) below, the session's details at the bottom. Closing it closes the session.
	/// </summary>
	public class SessionForm2 : UserControl
	{
		public event EventHandler AfterClosed;

		private Session _session;
		private SqlBuddyTextAreaControl _editor = new SqlBuddyTextAreaControl();
		private SqlHelperMediator _helper;
		private Form _helperForm;
		private SessionInfoPanel _info = new SessionInfoPanel();
		private DockLayoutManager _layout = new DockLayoutManager();
		private Splitter _splitter = new Splitter();
		private TabControl _results = new TabControl();
		private TabPage _messagesPage = new TabPage("Messages");
		private TextBox _messages = new TextBox();
		private Thread _uiThread = Thread.CurrentThread;
		private bool _showingStatement = false;
		private bool _closed = false;
		private bool _placed = false;
		private Command _toggleEditor;
		private Command _toggleResults;

		public SessionForm2(Session session)
		{
			_session = session;
			Settings settings = Engine.Instance.AppSettings;
			float size = 10;
			if (settings.StatementFontSize.Trim() != "")
			{
				size = Convert.ToSingle(settings.StatementFontSize, System.Globalization.CultureInfo.InvariantCulture);
			}
			_editor.Font = new Font(settings.StatementFontFace.Trim() == "" ? "Courier New" : settings.StatementFontFace, size);
			_editor.TabSize = settings.TabSize;
			_editor.Dock = DockStyle.Fill;
			_splitter.Dock = DockStyle.Bottom;
			_results.Dock = DockStyle.Bottom;
			_results.Height = 220;
			_messages.Multiline = true;
			_messages.ReadOnly = true;
			_messages.ScrollBars = ScrollBars.Both;
			_messages.Dock = DockStyle.Fill;
			_messagesPage.Controls.Add(_messages);
			_results.TabPages.Add(_messagesPage);
			_info.Dock = DockStyle.Bottom;
			// Mono draws nothing in a label shorter than its font; these two are 13 pixels high.
			_info.Server.Height = _info.Database.Height = _info.CaretInfo.Height;

			Panel body = new Panel();
			body.Dock = DockStyle.Fill;
			body.Controls.Add(_editor);
			body.Controls.Add(_splitter);
			body.Controls.Add(_results);
			Controls.Add(body);
			Controls.Add(_info);
			_layout.Manage(_editor);
			_layout.Manage(_splitter);
			_layout.Manage(_results);

			_editor.TextChanged += new EventHandler(EditorTextChanged);
			_editor.KeyDown += new KeyEventHandler(EditorKeyDown);
			_editor.KeyPress += new KeyPressEventHandler(EditorKeyPress);
			_editor.KeyUp += new KeyEventHandler(EditorCaretMoved);
			_editor.MouseUp += new MouseEventHandler(EditorCaretMoved);
			_results.SelectedIndexChanged += new EventHandler(ResultTabChanged);

			_toggleEditor = new ToggleSqlPane(this);
			_toggleResults = new ToggleResultsPane(this);
			ContextMenu menu = new ContextMenu();
			menu.MenuItems.Add(new MenuItem("Show &Column List", new EventHandler(ShowColumnListClick), Shortcut.CtrlShiftL));
			menu.MenuItems.Add(new MenuItem("Toggle &SQL Pane", new EventHandler(ToggleEditorClick), Shortcut.CtrlShiftE));
			menu.MenuItems.Add(new MenuItem("Toggle &Results Pane", new EventHandler(ToggleResultsClick), Shortcut.CtrlShiftR));
			ContextMenu = _editor.ContextMenu = _results.ContextMenu = _messages.ContextMenu = menu;

			_session.OnHistoryChanged += new NotificationHandler(HandleHistoryChanged);
			_session.OnExecuteSql += new NotificationHandler(HandleHistoryChanged);
			_session.OnSessionChanged += new NotificationHandler(HandleSessionChanged);
			_session.OnDatabaseChanged += new NotificationHandler(HandleSessionChanged);
			_session.OnSessionStateChanged += new NotificationHandler(HandleStateChanged);
			_session.OnClose += new NotificationHandler(HandleSessionClosed);
			ShowStatement();
		}

		/// <summary>
		/// Called on a window nobody hosts yet (AutoLogin), it is put in the document layout first.
		/// </summary>
		public new void Show()
		{
			if (Parent == null)
			{
				MainForm.Instance.Controller.ShowDocumentWindow(this, "Session", BorderStyle.Fixed3D);
			}
			base.Show();
		}

		public void InsertText(string text)
		{
			_editor.InsertString(text);
			_editor.Focus();
		}

		public void ToggleEditor()
		{
			_layout.Toggle(DockStyle.Fill);
		}

		public void ToggleResults()
		{
			_layout.Toggle(DockStyle.Bottom);
		}

		#region Session events (any thread)

		/// <summary>
		/// Runs m on the window's thread; from another thread it is queued, or dropped while the window has
		/// no handle (OnHandleCreated shows everything then).
		/// </summary>
		private void OnUiThread(MethodInvoker m)
		{
			if (Thread.CurrentThread == _uiThread)
			{
				m();
			}
			else if (IsHandleCreated)
			{
				BeginInvoke(m);
			}
		}

		private void HandleHistoryChanged()
		{
			OnUiThread(new MethodInvoker(ShowStatement));
		}

		private void HandleSessionChanged()
		{
			OnUiThread(new MethodInvoker(ShowSessionChange));
		}

		private void HandleStateChanged()
		{
			OnUiThread(new MethodInvoker(ShowState));
		}

		private void HandleSessionClosed()
		{
			OnUiThread(new MethodInvoker(CloseWindow));
		}

		#endregion

		/// <summary>
		/// Shows the current statement: its text, its results, the title and the details.
		/// </summary>
		private void ShowStatement()
		{
			if (_closed)
			{
				return;
			}
			_session.ActiveStatement.Editor = _editor;
			ShowSql();
			ShowResults();
			ShowSessionChange();
		}

		private void ShowSql()
		{
			if (_editor.Text != _session.ActiveStatement.Sql)
			{
				_showingStatement = true;
				_editor.Text = _session.ActiveStatement.Sql;
				_showingStatement = false;
			}
		}

		private void ShowSessionChange()
		{
			if (_closed)
			{
				return;
			}
			ShowSql();
			Text = _session.DisplayName;
			_info.Server.Text = _session.ServerName;
			_info.File.Text = _session.ActiveStatement.SourceFile;
			_info.Database.Text = _session.DatabaseName;
			ShowCaret();
			SelectTable(_session.ActiveStatement.LastResults.ActiveDataTable);
		}

		private void ShowState()
		{
			if (!_closed && _session.State == Session.SessionState.Running)
			{
				_messages.Text = "Executing...";
			}
		}

		private void ShowCaret()
		{
			Point p = _editor.Document.OffsetToView(_editor.Document.Caret.Offset);
			_info.CaretInfo.Text = "Line " + (p.Y + 1) + ", Col " + (p.X + 1);
		}

		/// <summary>
		/// A grid tab for each table of the last results, then the messages; errors show the messages tab.
		/// </summary>
		private void ShowResults()
		{
			ExecutionResults r = _session.ActiveStatement.LastResults;
			_results.SelectedIndexChanged -= new EventHandler(ResultTabChanged);
			TabPage[] pages = new TabPage[_results.TabPages.Count];
			((System.Collections.ICollection)_results.TabPages).CopyTo(pages, 0);
			_results.TabPages.Clear();
			foreach (TabPage old in pages)
			{
				DataTable shown = old.Tag as DataTable;
				if (shown != null)
				{
					shown.RowChanged -= new DataRowChangeEventHandler(TableRowChanged);
					shown.RowDeleted -= new DataRowChangeEventHandler(TableRowChanged);
					// A disposed grid still bound to the table would follow its position and throw.
					((DataGrid)old.Controls[0]).DataSource = null;
					old.Dispose();
				}
			}
			foreach (DataTable t in r.Data.Tables)
			{
				DataGrid grid = new DataGrid();
				grid.Dock = DockStyle.Fill;
				grid.CaptionVisible = false;
				TabPage page = new TabPage(t.TableName);
				page.Tag = t;
				page.Controls.Add(grid);
				_results.TabPages.Add(page);
				grid.DataSource = t;
				new DataGridColumnSizer().ResizeColumns(grid);
				// Mono shows nothing for a table style added after binding until the grid is bound again.
				grid.DataSource = null;
				grid.DataSource = t;
				t.RowChanged += new DataRowChangeEventHandler(TableRowChanged);
				t.RowDeleted += new DataRowChangeEventHandler(TableRowChanged);
			}
			_results.TabPages.Add(_messagesPage);
			string text = "";
			foreach (string m in r.Messages)
			{
				text += m + "\r\n";
			}
			foreach (string e in r.Errors)
			{
				text += "Error: " + e + "\r\n";
			}
			_messages.Text = text;
			_results.SelectedIndexChanged += new EventHandler(ResultTabChanged);
			if (r.Errors.Count > 0 || _results.TabPages.Count == 1)
			{
				_results.SelectedTab = _messagesPage;
			}
			else
			{
				SelectTable(r.ActiveDataTable);
			}
			// Results hidden by the user come back with new ones (judged only while the window shows).
			if (Visible && !_results.Visible && _editor.Visible)
			{
				_layout.Show(DockStyle.Bottom);
			}
		}

		private void SelectTable(DataTable table)
		{
			foreach (TabPage page in _results.TabPages)
			{
				if (table != null && page.Tag == table && _results.SelectedTab != page)
				{
					_results.SelectedTab = page;
				}
			}
		}

		private void ResultTabChanged(object sender, EventArgs e)
		{
			DataTable table = _results.SelectedTab == null ? null : _results.SelectedTab.Tag as DataTable;
			if (table != null)
			{
				MakeSessionActive();
				Engine.Instance.ActiveDataTable = table;
			}
		}

		/// <summary>
		/// An edited, added or deleted row is sent to the server once the grid has finished with it.
		/// </summary>
		private void TableRowChanged(object sender, DataRowChangeEventArgs e)
		{
			if (e.Action == DataRowAction.Change || e.Action == DataRowAction.Add || e.Action == DataRowAction.Delete)
			{
				DataTable table = (DataTable)sender;
				BeginInvoke(new MethodInvoker(delegate { SubmitChanges(table); }));
			}
		}

		private void SubmitChanges(DataTable table)
		{
			if (table.GetChanges() == null)
			{
				return;
			}
			try
			{
				_session.SubmitDataSetUpdate(table, _session.ActiveStatement.Sql);
			}
			catch (Exception ex)
			{
				_messages.Text += "Error: " + ex.Message + "\r\n";
				_results.SelectedTab = _messagesPage;
			}
		}

		#region Editor

		private void ToggleEditorClick(object sender, EventArgs e)
		{
			_toggleEditor.Run();
		}

		private void ToggleResultsClick(object sender, EventArgs e)
		{
			_toggleResults.Run();
		}

		/// <summary>
		/// The columns of the table named before the caret ("album" or "album."), shown under the caret.
		/// </summary>
		private void ShowColumnListClick(object sender, EventArgs e)
		{
			MakeSessionActive();
			int offset = _editor.Document.Caret.Offset;
			Point view = _editor.Document.OffsetToView(offset);
			Point caret = _editor.TextAreaPainter.PointToScreen(new Point(
				_editor.TextAreaPainter.GetVirtualPos(_editor.Document.GetLineSegmentForOffset(offset), view.X),
				view.Y * _editor.TextAreaPainter.FontHeight - _editor.TextAreaPainter.ScreenVirtualTop));
			new ShowColumnList(_editor.GetWordBeforeCaret().Trim().TrimEnd('.'), caret.X, caret.Y);
		}

		private void EditorTextChanged(object sender, EventArgs e)
		{
			if (!_showingStatement)
			{
				_session.ActiveStatement.Sql = _editor.Text;
			}
			ShowCaret();
		}

		private void EditorCaretMoved(object sender, EventArgs e)
		{
			ShowCaret();
		}

		/// <summary>
		/// Ctrl+Space opens the SQL helper and types nothing. (SuppressKeyPress, not the editor's
		/// CancelKeyPress: Mono sends no space for Ctrl+Space, and the flag would eat the next one.)
		/// </summary>
		private void EditorKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Control && e.KeyCode == Keys.Space)
			{
				e.Handled = true;
				e.SuppressKeyPress = true;
				ShowHelper();
			}
		}

		/// <summary>
		/// With ShowSqlHelperWhilstTyping, a dot or a space after a keyword naming tables, procedures or
		/// databases opens the helper once the character is in.
		/// </summary>
		private void EditorKeyPress(object sender, KeyPressEventArgs e)
		{
			if (string.Compare(Engine.Instance.AppSettings.ShowSqlHelperWhilstTyping, "true", true) != 0)
			{
				return;
			}
			if (e.KeyChar == '.')
			{
				BeginInvoke(new MethodInvoker(ShowHelper));
			}
			else if (e.KeyChar == ' ')
			{
				string word = _editor.GetWordBeforeCaret().Trim().ToUpper();
				if (word == "FROM" || word == "JOIN" || word == "UPDATE" || word == "INTO" || word == "EXEC" || word == "USE")
				{
					BeginInvoke(new MethodInvoker(ShowHelper));
				}
			}
		}

		private void ShowHelper()
		{
			if (_helper == null)
			{
				_helper = new SqlHelperMediator(_editor, _session);
			}
			_helper.ManualIvoke();
			foreach (Form f in Application.OpenForms)
			{
				if (_helperForm == null && f is SqlBuddy.GUI.Selector.ObjectSelector && f.Visible)
				{
					_helperForm = f;
					f.VisibleChanged += new EventHandler(HelperVisibleChanged);
				}
			}
			if (_helperForm == null || !_helperForm.Visible)
			{
				_editor.Focus();
			}
		}

		/// <summary>
		/// Typing goes back to the editor once the helper hides (Mono leaves the focus with it).
		/// </summary>
		private void HelperVisibleChanged(object sender, EventArgs e)
		{
			if (!((Form)sender).Visible && !_closed && FindForm() != null)
			{
				FindForm().Activate();
				_editor.Focus();
			}
		}

		#endregion

		#region Hosting and closing

		private void MakeSessionActive()
		{
			if (!_closed && Engine.Instance.Sessions.Contains(_session))
			{
				Engine.Instance.ActiveSession = _session;
			}
		}

		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);
			MakeSessionActive();
		}

		/// <summary>
		/// Once hosted: a child window holding it is maximised when the settings say so, and closing that
		/// window closes the session.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			ShowStatement();
			Form host = FindForm();
			if (!_placed && host != null && host.IsMdiChild)
			{
				_placed = true;
				host.Closing += new System.ComponentModel.CancelEventHandler(HostClosing);
				if (Engine.Instance.AppSettings.MaximiseSessionWindowOnCreate)
				{
					host.WindowState = FormWindowState.Maximized;
				}
			}
			_editor.Focus();
		}

		private void HostClosing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			CloseSessionOfWindow();
		}

		/// <summary>
		/// Closes the session (CloseSession asks whether to save it first); its OnClose closes the window.
		/// </summary>
		private void CloseSessionOfWindow()
		{
			if (!_closed && Engine.Instance.Sessions.Contains(_session))
			{
				new CloseSession(_session).Run();
			}
			CloseWindow();
		}

		/// <summary>
		/// Stops following the session and raises AfterClosed once; the document layout then takes the
		/// window away.
		/// </summary>
		private void CloseWindow()
		{
			if (_closed)
			{
				return;
			}
			_closed = true;
			_session.OnHistoryChanged -= new NotificationHandler(HandleHistoryChanged);
			_session.OnExecuteSql -= new NotificationHandler(HandleHistoryChanged);
			_session.OnSessionChanged -= new NotificationHandler(HandleSessionChanged);
			_session.OnDatabaseChanged -= new NotificationHandler(HandleSessionChanged);
			_session.OnSessionStateChanged -= new NotificationHandler(HandleStateChanged);
			_session.OnClose -= new NotificationHandler(HandleSessionClosed);
			if (_session.ActiveStatement.Editor == _editor)
			{
				_session.ActiveStatement.Editor = null;
			}
			Form host = FindForm();
			if (host != null)
			{
				host.Closing -= new System.ComponentModel.CancelEventHandler(HostClosing);
			}
			if (AfterClosed != null)
			{
				AfterClosed(this, EventArgs.Empty);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				CloseSessionOfWindow();
			}
			base.Dispose(disposing);
		}

		#endregion
	}
}
