/*
 * Wraps one live database connection with a navigable history of statements; the current statement
 * is the one shown and executed. Construction subscribes to catalogue changes, creates the first
 * empty statement and builds the data dictionary. ExecuteCurrent runs the current statement on a
 * worker thread. Completion, through the statement's event or through StopExecution, returns the
 * state to Idle and may append a copy to history. History, statement and state changes are raised
 * as events that Engine forwards.
 */
using System;
using System.Data;
using System.Threading;

namespace SqlBuddy.App
{
	public class Session : IDisposable
	{
		public event NotificationHandler OnHistoryChanged;
		public event NotificationHandler OnExecuteSql;
		public event NotificationHandler OnClose;
		public event NotificationHandler OnDatabaseChanged;
		public event NotificationHandler OnSessionChanged;
		public event NotificationHandler OnSessionStateChanged;

		public enum SessionState
		{
			Running,
			Idle
		}

		private StatementHistory _history = new StatementHistory();
		private Database _database = new Database();
		private DataDictionary _dataDictionary;
		/// <summary>
		/// Null for sessions built directly from a Database. Clone and ConnectionProfileUsed read
		/// it.
		/// </summary>
		private Login Login;
		public int SessionId;
		private SessionState _state = SessionState.Idle;

		public Session(Login login)
		{
			InitSelf(login.Database, login);
		}

		public Session(Database database)
		{
			InitSelf(database, null);
		}

		private void InitSelf(Database database, Login login)
		{
			// Throws for a database that is not live.
			Assert.Precondition(database.IsLive, "Can't use a database with a broken or closed connection");
			
			Login = login;
			_database = database;
			_database.CatalogueChangedEvent += new NotificationHandler(RaiseDatabaseChanged);
			
			// No handlers can be attached yet, so the history event raised here reaches nobody.
			NewStatement();

			_dataDictionary = new DataDictionary(_database);
		}

		public Database Database
		{
			get
			{
				return _database;
			}
		}

		private void RaiseDatabaseChanged()
		{
			if (OnDatabaseChanged != null)
			{
				OnDatabaseChanged();
			}
		}

		/// <summary>
		/// Logs in again with the same profile instead of sharing the connection, then selects the
		/// same catalogue. Throws when that login reports errors.
		/// </summary>
		public Session Clone()
		{
			Login l = Login.Clone();
			l.Try();
			
			if (l.Errors.Count == 0)
			{
				Session s = new Session(l);
				s.DatabaseName = DatabaseName;
				return s;
			}
			else
			{
				throw new ApplicationException("Couldn't clone the session because I couldn't successfully login to the database.");
			}
		}

		public void Close()
		{
			_database.Close();
			if (_activeSqlServer != null)
			{
				_activeSqlServer.DisConnect();
			}
			
			if (OnClose != null)
			{
				OnClose();
			}
		}

		public void ExecuteCurrent()
		{
			// Only one execution runs at a time; a second call before completion throws.
			if (exeThread == null)
			{
				_history.Current.CompletedExecution += new NotificationHandler(HandleExecuteComplete);
				exeThread = new Thread(new ThreadStart(_history.Current.Execute));
				// State and its event change before the thread starts, so listeners see Running
				// before any completion.
				_state = SessionState.Running;

				if (OnSessionStateChanged != null)
				{
					OnSessionStateChanged();
				}

				exeThread.Start();
			}
			else
			{
				throw new ApplicationException("Cannot execute when something already running");
			}
		}

		/// <summary>
		/// Runs whenever the statement raises CompletedExecution, or from StopExecution.
		/// </summary>
		private void HandleExecuteComplete()
		{
			exeThread = null;

			AddCopyToHistoryIfExecutionSuccessful();

			_state = SessionState.Idle;

			if (OnSessionStateChanged != null)
			{
				OnSessionStateChanged();
			}
			
			if (OnExecuteSql != null)
			{
				OnExecuteSql();
			}
		}
		
		public SessionState State
		{
			get
			{
				return _state;
			}
		}

		public void StopExecution()
		{
			if (exeThread != null)
			{
				try
				{
					// Any exception from aborting is ignored, and completion handling runs
					// regardless.
					exeThread.Abort();
				}
				catch (Exception)
				{
				}
				finally
				{
					exeThread = null;
					HandleExecuteComplete();
				}
			}
		}

		private void AddCopyToHistoryIfExecutionSuccessful()
		{
			if (ActiveStatement.LastResults.Errors.Count == 0)
			{
				Statement oneBefore = _history.GetItemBefore(ActiveStatement);
				
				// Example: history [A], where A ran "select 1 " without errors and has nothing
				// before it, gets a clone A2 appended and made current. Running A2 with the same
				// trimmed text finds A before it and adds nothing.
				if (oneBefore == null || oneBefore.Sql.Trim() != ActiveStatement.Sql.Trim())
				{
					Statement sCopy = ActiveStatement.Clone();
					// Results are cleared on the executed statement and on the previous last item
					// before the clone is appended and made current.
					ActiveStatement.ClearResults();
					_history.LastItem.ClearResults();
					RegisterForStatementEvents(sCopy);
					_history.Add(sCopy);
					_history.MoveLast();

					if (OnHistoryChanged != null)
					{
						OnHistoryChanged();
					}
				}
			}
		}

		private Statement NewStatement()
		{
			Statement item = new Statement(_database);
			_history.Add(item);
			_history.MoveLast();
			RegisterForStatementEvents(item);

			if (OnHistoryChanged != null)
			{
				OnHistoryChanged();
			}

			return item;
		}

		public void RegisterForStatementEvents(Statement s)
		{
			s.LoadedFromFile += new NotificationHandler(AnnounceSessionChanged);
			s.SavedToFile += new NotificationHandler(AnnounceSessionChanged);
			s.ColumnsInserted += new NotificationHandler(AnnounceSessionChanged);
			s.RequiresSaveUpdated += new NotificationHandler(AnnounceSessionChanged);
			s.ActiveDataTableChanged += new NotificationHandler(AnnounceSessionChanged);
		}

		private void AnnounceSessionChanged()
		{
			if (OnSessionChanged != null)
			{
				OnSessionChanged();
			}
		}

		private void RemoveCurrentStatement()
		{
			// At least one statement must remain in history.
			Assert.Precondition(_history.Count >= 2, "Can't delete the last Statement");
			_history.RemoveCurrent();

			if (OnHistoryChanged != null)
			{
				OnHistoryChanged();
			}
		}

		public int StatementCount
		{
			get
			{
				return _history.Count;
			}
		}

		public Statement ActiveStatement
		{
			get
			{
				return _history.Current;
			}
		}

		public bool CanMoveNext
		{
			get
			{
				return _history.HasNext;
			}
		}

		public bool CanMoveBack
		{
			get
			{
				return _history.HasPrevious;
			}
		}

		public void HistoryForward()
		{
			if (_history.HasNext)
			{
				_history.MoveNext();

				if (OnHistoryChanged != null)
				{
					OnHistoryChanged();
				}
			}
		}

		public void HistoryBack()
		{
			if (_history.HasPrevious)
			{
				_history.MovePrevious();

				if (OnHistoryChanged != null)
				{
					OnHistoryChanged();
				}
			}
		}

		public int HistoryOffset
		{
			get
			{
				return _history.Offset;
			}
		}

		public void Dispose()
		{
			Close();
		}

		public DataDictionary DataDictionary
		{
			get
			{
				return _dataDictionary;
			}
		}

		public ConnectionProfile ConnectionProfileUsed
		{
			get
			{
				return Login.ProfileUsed;
			}
		}

		public string DatabaseName
		{
			get
			{
				return _database.CatalogToUse;
			}
			set
			{
				_database.CatalogToUse = value;
			}
		}

		public string DisplayName
		{
			get
			{
				string name;
				
				// Example: an unsaved statement in session 3 that needs saving shows "[New
				// Document 3]*". A saved one shows its file name, or "[NOT FOUND]" if FileInfo
				// throws.
				if (ActiveStatement.SourceFile == "")
				{
					name = "[New Document "
					+ SessionId
					+ "]";
				}
				else
				{
					try
					{
						name = new System.IO.FileInfo(ActiveStatement.SourceFile).Name;
					}
					catch (Exception)
					{
						name = "[NOT FOUND]";
					}
				}

				if (ActiveStatement.RequiresSave)
				{
					name += "*";
				}

				return name;
			}
		}

		public string ServerName
		{
			get
			{
				return _database.ServerName;
			}
		}

		public void SubmitDataSetUpdate(DataTable table, string sql)
		{
			_database.UpdateDataTable(table, sql);
		}
		
		SQLDMO.SQLServer _activeSqlServer;
		Thread exeThread = null;
		
		public SQLDMO.SQLServer SqlServer
		{
			get
			{
				// Connects on first use with the profile's server and credentials, with
				// LoginSecure following UseTrusted. Close disconnects it only if it was created.
				if (_activeSqlServer == null)
				{
					_activeSqlServer = new SQLDMO.SQLServerClass();

					_activeSqlServer.LoginSecure = ConnectionProfileUsed.UseTrusted;
					
					_activeSqlServer.Connect(
					                         ConnectionProfileUsed.ServerName,
					                         ConnectionProfileUsed.UserName	,
					                         ConnectionProfileUsed.Password);
				}
				
				return _activeSqlServer;
			}
		}
		
		public SQLDMO.Database GetDatabase(string databaseName)
		{
			// Looks the database up by name through that server connection.
			return (SQLDMO.Database)SqlServer.Databases.Item(databaseName, null);
		}	
	}
}
