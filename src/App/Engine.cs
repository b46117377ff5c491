/*
 * Keeps the application's open database sessions, one of which is active, and turns their changes
 * into engine-wide notifications for the user interface. New sessions come in through NewSession,
 * which either clones a prototype (logging in again) or wraps an already tried Login. AddSession
 * then appends, activates, numbers and subscribes to each one. CloseSession undoes this, and the
 * ActiveSession setter only switches between sessions already in the list. Settings are loaded
 * from AppStorage on first use and cached after that.
 */
using System;
using System.Collections;

namespace SqlBuddy.App
{
	public class Engine
	{
		public event NotificationHandler OnEngineChanged;
		public event NotificationHandler OnCatalogueSwitched;
		public event NotificationHandler OnSessionSwitched;
		public event NotificationHandler SessionAdded;
		public event NotificationHandler SessionRemoved;
		
		/// <summary>
		/// Created on the first read of Instance and shared by the whole process from then on.
		/// </summary>
		static Engine _instance = null;
		private Session _activeSession = null;
		private ArrayList _sessions = new ArrayList();
		private Settings _settings = null;

		private int _nextSessionId = 0;

		public static Engine Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new Engine();
				}
				
				return _instance;
			}
		}
		
		/// <summary>
		/// Closing the active session leaves ActiveSession null, and no other session is picked, so
		/// callers must choose a new one. OnEngineChanged fires before SessionRemoved. A session
		/// not in the list throws, including one already closed.
		/// </summary>
		public void CloseSession(Session aSession)
		{
			if (_sessions.Contains(aSession))
			{
				if (aSession == _activeSession)
				{
					_activeSession = null;
				}

				aSession.Close();
				_sessions.Remove(aSession);

				if (OnEngineChanged != null)
				{
					OnEngineChanged();
				}

				if (SessionRemoved != null)
				{
					SessionRemoved();
				}

			}
			else
			{
				throw new ApplicationException("Cant close a session that I don't contain");
			}
		}
		
		/// <summary>
		/// Session.Clone throws if the fresh login to the prototype's server fails, and then
		/// nothing is added to the list.
		/// </summary>
		public Session NewSession(Session prototype)
		{
			return AddSession(prototype.Clone());
		}

		public Session NewSession(Login login)
		{
			return AddSession(new Session(login));
		}

		/// <summary>
		/// The session must be in the list before it is made active, because the ActiveSession
		/// setter rejects unknown sessions. Ids start at 1 and are never reused.
		/// </summary>
		private Session AddSession(Session session)
		{
			_sessions.Add(session);

			ActiveSession = session;
			ActiveSession.SessionId = ++_nextSessionId;
			
			// OnDatabaseChanged is forwarded twice, once as a general engine change and once as a
			// catalogue switch.
			_activeSession.OnHistoryChanged += new NotificationHandler(AnnounceEngineChanged);
			_activeSession.OnDatabaseChanged += new NotificationHandler(AnnounceEngineChanged);
			_activeSession.OnDatabaseChanged += new NotificationHandler(AnnounceCatalogueSwitched);
			_activeSession.OnSessionStateChanged += new NotificationHandler(AnnounceEngineChanged);

			if (SessionAdded != null)
			{
				SessionAdded();
			}

			return _activeSession;
		}

		private void AnnounceEngineChanged()
		{
			if (OnEngineChanged != null)
			{
				OnEngineChanged();
			}
		}

		private void AnnounceCatalogueSwitched()
		{
			if (OnCatalogueSwitched != null)
			{
				OnCatalogueSwitched();
			}
		}

		public Session ActiveSession
		{
			get
			{
				return _activeSession;
			}
			
			// Setting the session that is already active raises nothing. Any value not in the
			// list, including null, throws.
			set
			{
				if (_sessions.Contains(value))
				{
					if (_activeSession != value)
					{
						_activeSession = value;

						if (OnSessionSwitched != null)
						{
							OnSessionSwitched();
						}
						
						if (OnEngineChanged != null)
						{
							OnEngineChanged();
						}
					}
				}
				else
				{
					throw new ApplicationException("Can't set active session to value, use AddSession()");
				}
			}
		}

		public Statement ActiveStatement
		{
			get
			{
				if (_activeSession != null)
				{
					return _activeSession.ActiveStatement;
				}
				else
				{
					return null;
				}
			}
		}

		public System.Data.DataTable ActiveDataTable
		{
			get
			{
				if (ActiveStatement != null
				    && ActiveStatement.LastResults != null)
				{
					return ActiveStatement.LastResults.ActiveDataTable;
				}
				else
				{
					return null;
				}
			}
			// Unlike the getter, this assumes an active statement that already has results.
			set
			{
				ActiveStatement.LastResults.ActiveDataTable = value;
			}
		}

		public void CloseAll()
		{
			// CloseSession removes the session at index 0, so each pass shrinks the list by one
			// until it is empty.
			while (_sessions.Count > 0)
			{
				CloseSession((Session)_sessions[0]);
			}
		}

		public ArrayList Sessions
		{
			get
			{
				return _sessions;
			}
		}

		public Settings AppSettings
		{
			get
			{
				if (_settings == null)
				{
					_settings = AppStorage.LoadSettings();
				}

				return _settings;
			}
		}

		public string Version
		{
			get
			{
				return "0.0.69 Alpha";
			}
		}
	}
}
