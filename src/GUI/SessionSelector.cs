using System;
using System.Windows.Forms;
using SqlBuddy.App;
using SqlBuddy.GUI.SessionUI;

namespace SqlBuddy.GUI
{
	/// <summary>
	/// Sessions pad: the open sessions by DisplayName; choosing one makes it active and brings its
	/// window forward.
	/// </summary>
	public class SessionSelector : UserControl
	{
		private ListBox _list = new ListBox();
		private bool _filling;

		public SessionSelector()
		{
			_list.Dock = DockStyle.Fill;
			_list.IntegralHeight = false;
			_list.DisplayMember = "DisplayName";
			_list.SelectedIndexChanged += new EventHandler(Chosen);
			Controls.Add(_list);
		}

		/// <summary>
		/// Follows the engine only while shown, so a pad built but never shown holds no handlers.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			Engine.Instance.SessionAdded += new NotificationHandler(Fill);
			Engine.Instance.SessionRemoved += new NotificationHandler(Fill);
			Engine.Instance.OnEngineChanged += new NotificationHandler(Fill);
			Fill();
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			Engine.Instance.SessionAdded -= new NotificationHandler(Fill);
			Engine.Instance.SessionRemoved -= new NotificationHandler(Fill);
			Engine.Instance.OnEngineChanged -= new NotificationHandler(Fill);
			base.OnHandleDestroyed(e);
		}

		/// <summary>
		/// Relists the engine's sessions with the active one selected; marshals to the UI thread.
		/// </summary>
		private void Fill()
		{
			if (InvokeRequired)
			{
				BeginInvoke(new NotificationHandler(Fill));
				return;
			}
			_filling = true;
			_list.BeginUpdate();
			_list.Items.Clear();
			foreach (Session s in Engine.Instance.Sessions)
			{
				_list.Items.Add(s);
			}
			_list.SelectedItem = Engine.Instance.ActiveSession;
			_list.EndUpdate();
			_filling = false;
		}

		private void Chosen(object sender, EventArgs e)
		{
			Session s = _list.SelectedItem as Session;
			if (_filling || s == null)
			{
				return;
			}
			Engine.Instance.ActiveSession = s;
			for (Control c = FindWindow(s); c != null; c = c.Parent)
			{
				if (c is TabPage && c.Parent is TabControl)
				{
					// Selected where it is: a tab brought to the front would move to the first place.
					((TabControl)c.Parent).SelectedTab = (TabPage)c;
					continue;
				}
				if (c is Form)
				{
					((Form)c).Activate();
				}
				c.BringToFront();
			}
		}

		/// <summary>
		/// The session window showing the session: the one holding its statement's editor; null if none.
		/// </summary>
		public static SessionForm2 FindWindow(Session session)
		{
			Control c = session.ActiveStatement == null ? null : session.ActiveStatement.Editor;
			while (c != null && !(c is SessionForm2))
			{
				c = c.Parent;
			}
			return (SessionForm2)c;
		}
	}
}
