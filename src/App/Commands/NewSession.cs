/*
 * Opens a session window, or shows the connection profile list when no prototype session was
 * given. With a prototype, Engine builds the new session, which is kept for SessionBuilt and shown
 * in a SessionForm2 document window. Any failure there is reported in a message box instead of
 * being passed on.
 */
using System;
using System.Windows.Forms;

using SqlBuddy.App.Presenters;
using SqlBuddy.GUI;
using SqlBuddy.GUI.SessionUI;

namespace SqlBuddy.App.Commands
{
	public class NewSession : Command
	{
		private Session _prototypeToBuildFrom;
		private Session _sessionBuilt;
		public SessionForm2 Form = null;

		public NewSession()
		{
			_prototypeToBuildFrom = null;
		}

		public NewSession(Session prototypeSession)
		{
			_prototypeToBuildFrom = prototypeSession;
		}

		public override void Run()
		{
			if (_prototypeToBuildFrom == null)
			{
				ConnectionProfileListPresenter presenter = new ConnectionProfileListPresenter();
				presenter.Show();
			}
			else
			{
				try
				{
					// If creating or showing the form throws after this assignment, SessionBuilt
					// still returns the new session.
					_sessionBuilt = Engine.Instance.NewSession(_prototypeToBuildFrom);
					Form = new SessionForm2(_sessionBuilt);
					MainForm.Instance.Controller.ShowDocumentWindow(Form, "Session", BorderStyle.Fixed3D);
				}
				catch (Exception ex)
				{
					MessageBox.Show("Sorry, there were problems creating a new session. Error was: " + ex.Message);
				}
			}
		}
		public Session SessionBuilt
		{
			get
			{
				return _sessionBuilt;
			}
		}

		public override bool IsAvailable
		{
			get
			{
				return true;
			}
		}
	}
}
