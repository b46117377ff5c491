using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using ICSharpCode.TextEditor;

namespace SqlBuddy.App
{
	/// <summary>
	/// One SQL text of a session: what it holds, the file it came from, and the results of its last run.
	/// </summary>
	public class Statement
	{
		public event NotificationHandler LoadedFromFile;
		public event NotificationHandler SavedToFile;
		public event NotificationHandler ColumnsInserted;
		public event NotificationHandler RequiresSaveUpdated;
		public event NotificationHandler ActiveDataTableChanged;
		/// <summary>
		/// Raised (on the worker thread) when Execute ends, however it ends. Handlers are dropped
		/// after each raise, because Session subscribes anew for every run.
		/// </summary>
		public event NotificationHandler CompletedExecution;

		private Database _database;
		private string _sql = "";
		private string _savedSql = "";
		private string _sourceFile = "";
		private LibraryHeader _libraryHeader = new LibraryHeader();
		private ExecutionResults _lastResults;
		private TextAreaControl _editor;

		public Statement(Database database)
		{
			_database = database;
			_lastResults = new ExecutionResults(this);
		}

		/// <summary>
		/// Runs the SQL as one batch: every result set becomes a table of LastResults.Data, the server's
		/// messages and row counts go to Messages and its errors to Errors. While it runs, Errors holds
		/// "Execution was stopped.", removed when the batch ends by itself.
		/// </summary>
		public void Execute()
		{
			ExecutionResults results = new ExecutionResults(this);
			results.Errors.Add("Execution was stopped.");
			_lastResults = results;
			bool stopped = true;
			SqlInfoMessageEventHandler onMessage = delegate(object o, SqlInfoMessageEventArgs e)
			{
				foreach (SqlError err in e.Errors)
				{
					results.Messages.Add(err.Message);
				}
			};
			StatementCompletedEventHandler onCompleted = delegate(object o, StatementCompletedEventArgs e)
			{
				results.Messages.Add("(" + e.RecordCount + " row(s) affected)");
			};
			SqlConnection connection = _database.Connection;
			connection.InfoMessage += onMessage;
			SqlCommand cmd = new SqlCommand(_sql, connection);
			cmd.CommandTimeout = 0;
			cmd.StatementCompleted += onCompleted;
			Task fill = null;
			try
			{
				DataSet filled = new DataSet();
				SqlDataAdapter adapter = new SqlDataAdapter(cmd);
				// Filled on a thread of its own while this one waits, because Mono can't abort (Stop
				// Execution) a thread that is blocked reading from the server.
				try
				{
					fill = Task.Factory.StartNew(delegate { adapter.Fill(filled); }, TaskCreationOptions.LongRunning);
					fill.Wait();
				}
				catch (AggregateException e)
				{
					if (e.InnerException is SqlException)
					{
						foreach (SqlError err in ((SqlException)e.InnerException).Errors)
						{
							results.Errors.Add("Msg " + err.Number + ", Line " + err.LineNumber + ": " + err.Message);
						}
					}
					else
					{
						results.Errors.Add(e.InnerException.Message);
					}
				}
				results._data = filled;
				stopped = false;
				results.Errors.RemoveAt(0);
			}
			finally
			{
				// Nothing from a stopped run reaches its results after the stop.
				connection.InfoMessage -= onMessage;
				cmd.StatementCompleted -= onCompleted;
				try
				{
					// A stopped run leaves its connection to the fill, which closes it when the server is done.
					if (stopped || !_database.IsLive)
					{
						_database.Reopen();
					}
					if (stopped && fill != null)
					{
						fill.ContinueWith(delegate { connection.Dispose(); });
					}
				}
				catch (Exception e)
				{
					results.Errors.Add(e.Message);
				}
				if (results.Data.Tables.Count > 0)
				{
					results._activeDataTable = results.Data.Tables[0];
				}
				NotificationHandler completed = CompletedExecution;
				CompletedExecution = null;
				if (completed != null)
				{
					completed();
				}
			}
		}

		/// <summary>
		/// Setting it raises RequiresSaveUpdated when that changes the answer of RequiresSave.
		/// </summary>
		public string Sql
		{
			get { return _sql; }
			set
			{
				bool before = RequiresSave;
				_sql = value == null ? "" : value;
				if (before != RequiresSave)
				{
					RaiseEvent(RequiresSaveUpdated);
				}
			}
		}

		/// <summary>
		/// The text differs from what was last loaded or saved.
		/// </summary>
		public bool RequiresSave
		{
			get { return _sql != _savedSql; }
		}

		/// <summary>
		/// Takes the current text as saved, so generated SQL isn't treated as unsaved user text.
		/// </summary>
		public void ClearSaveTag()
		{
			bool before = RequiresSave;
			_savedSql = _sql;
			if (before)
			{
				RaiseEvent(RequiresSaveUpdated);
			}
		}

		/// <summary>
		/// "" when never loaded or saved.
		/// </summary>
		public string SourceFile
		{
			get { return _sourceFile; }
		}

		public LibraryHeader LibraryHeader
		{
			get { return _libraryHeader; }
		}

		public ExecutionResults LastResults
		{
			get { return _lastResults; }
		}

		public TextAreaControl Editor
		{
			get { return _editor; }
			set { _editor = value; }
		}

		/// <summary>
		/// A copy for the history: same text, file, header, editor and saved state; it takes over the
		/// results of the last run.
		/// </summary>
		public Statement Clone()
		{
			Statement s = new Statement(_database);
			s._sql = _sql;
			s._savedSql = _savedSql;
			s._sourceFile = _sourceFile;
			s._libraryHeader = _libraryHeader;
			s._editor = _editor;
			s._lastResults = _lastResults;
			_lastResults.Owner = s;
			return s;
		}

		public void ClearResults()
		{
			if (_lastResults.Owner == this)
			{
				_lastResults.Owner = null;
			}
			_lastResults = new ExecutionResults(this);
		}

		/// <summary>
		/// The file's library header is kept apart; the rest becomes the text.
		/// </summary>
		public void Load(string file)
		{
			LibraryHeader header = LibraryHeader.ExtractFrom(File.ReadAllText(file));
			_libraryHeader = header;
			_sourceFile = file;
			_sql = header.RemainingFileContents;
			_savedSql = _sql;
			RaiseEvent(LoadedFromFile);
			RaiseEvent(RequiresSaveUpdated);
		}

		/// <summary>
		/// Writes the library header, then the text.
		/// </summary>
		public void Save(string file)
		{
			File.WriteAllText(file, _libraryHeader.AsHeaderText() + _sql);
			_sourceFile = file;
			_savedSql = _sql;
			RaiseEvent(SavedToFile);
			RaiseEvent(RequiresSaveUpdated);
		}

		public void Save()
		{
			Assert.Precondition(_sourceFile != "", "The statement has no file to save to");
			Save(_sourceFile);
		}

		/// <summary>
		/// The editor's selection, else the word at the caret (letters, digits and _ . [ ] # @ $).
		/// </summary>
		public string SelectedPortion
		{
			get
			{
				if (_editor == null)
				{
					return "";
				}
				if (_editor.SelectedText != null && _editor.SelectedText != "")
				{
					return _editor.SelectedText;
				}
				string text = _editor.Text;
				int start = Math.Min(_editor.Document.Caret.Offset, text.Length);
				int end = start;
				while (start > 0 && IsWordChar(text[start - 1]))
				{
					start--;
				}
				while (end < text.Length && IsWordChar(text[end]))
				{
					end++;
				}
				return text.Substring(start, end - start);
			}
		}

		private static bool IsWordChar(char c)
		{
			return char.IsLetterOrDigit(c) || "_.[]#@$".IndexOf(c) >= 0;
		}

		internal void RaiseActiveDataTableChanged()
		{
			RaiseEvent(ActiveDataTableChanged);
		}

		private void RaiseEvent(NotificationHandler handler)
		{
			if (handler != null)
			{
				handler();
			}
		}
	}

	/// <summary>
	/// What a statement's run gave: every result table, the server's messages and its errors (strings).
	/// </summary>
	public class ExecutionResults
	{
		internal DataSet _data = new DataSet();
		internal DataTable _activeDataTable;
		private ArrayList _errors = new ArrayList();
		private ArrayList _messages = new ArrayList();
		internal Statement Owner;

		public ExecutionResults(Statement owner)
		{
			Owner = owner;
		}

		public DataSet Data
		{
			get { return _data; }
		}

		/// <summary>
		/// The table the user works with; setting it raises the statement's ActiveDataTableChanged.
		/// </summary>
		public DataTable ActiveDataTable
		{
			get { return _activeDataTable; }
			set
			{
				_activeDataTable = value;
				if (Owner != null)
				{
					Owner.RaiseActiveDataTableChanged();
				}
			}
		}

		public ArrayList Errors
		{
			get { return _errors; }
		}

		public ArrayList Messages
		{
			get { return _messages; }
		}
	}
}
