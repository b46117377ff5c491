/*
 * Attempts a login with a connection profile. On success, Engine opens a session from the login
 * and a SessionForm2 document window shows it; otherwise every login error appears in one message
 * box. CompletedOk stays false until Run succeeds.
 */
using System.Windows.Forms;

using SqlBuddy.App;
using SqlBuddy.GUI;
using SqlBuddy.GUI.SessionUI;
using System.Text;

namespace SqlBuddy.App.Commands
{
	public class TryLogin : Command
	{
		private ConnectionProfile _profile;
		private bool _ok;

		public TryLogin(ConnectionProfile profile)
		{
			_profile = profile;
		}
		public override void Run()
		{
			Login login = new Login(_profile);
			login.Try();
			if (login.Errors.Count == 0)
			{
				Session s = Engine.Instance.NewSession(login);
				MainForm.Instance.Controller.ShowDocumentWindow(new  SessionForm2(s), "Session", BorderStyle.Fixed3D );
				_ok = true;
			}
			else
			{
				_ok = false;
				StringBuilder sb = new StringBuilder();
				foreach(string error in login.Errors)
				{
					// Each error gets a leading newline, so errors A and B show as a blank first
					// line, then A, then B.
					sb.Append("\n" + error );
				}
				MessageBox.Show(sb.ToString());
			}
		}

		public bool CompletedOk
		{
			get
			{
				return _ok;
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
