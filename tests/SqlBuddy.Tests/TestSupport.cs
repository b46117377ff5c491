using System.Data.SqlClient;
using System.Collections;
using System.Reflection;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SqlBuddy.Tests
{
	/// <summary>
	/// Base of every test class: each test starts on a live main window and ends with no session, dialog,
	/// pending answer or stored setting left for the next.
	/// </summary>
	public abstract class UiTest : IDisposable
	{
		protected UiTest()
		{
			TestSupport.MainWindow();
		}

		public void Dispose()
		{
			TestSupport.CleanUp();
		}
	}

	/// <summary>
	/// What the test classes share: the main window, the stand-in on 127.0.0.1, dialog answers and control lookup.
	/// </summary>
	public static class TestSupport
	{
		public const string ConnectionString = "Data Source=127.0.0.1;User ID=sqlbuddy;Password=sqlbuddy";
		static readonly ArrayList answers = new ArrayList();

		static TestSupport()
		{
			// Settings and profiles go to a fresh folder (sqlbuddy.sh exports one), never the user's ~/.config.
			if (Environment.GetEnvironmentVariable("XDG_CONFIG_HOME") == null)
				Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), "sbtest_config"));
		}

		static string Store
		{
			get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SqlBuddy"); }
		}

		/// <summary>
		/// The main window, made anew when there is none or a test closed it.
		/// </summary>
		public static MainForm MainWindow()
		{
			if (MainForm.Instance == null || MainForm.Instance.IsDisposed)
				new MainForm().Show();
			return MainForm.Instance;
		}

		/// <summary>
		/// Runs each statement on the stand-in; with db, in that database (created when missing).
		/// </summary>
		public static void Sql(string db, params string[] sql)
		{
			using (SqlConnection c = new SqlConnection(ConnectionString))
			{
				c.Open();
				string[] use = db == null ? new string[0] : new[] { "CREATE DATABASE IF NOT EXISTS " + db, "USE " + db };
				foreach (string s in use.Concat(sql))
					new System.Data.SqlClient.SqlCommand(s, c).ExecuteNonQuery();
			}
		}

		public static ConnectionProfile Profile(string name, string db, string server = "127.0.0.1", string password = "sqlbuddy")
		{
			ConnectionProfile p = new ConnectionProfile();
			p.Name = name;
			p.ServerName = server;
			p.UserName = "sqlbuddy";
			p.Password = password;
			p.DefaultDatabase = db;
			return p;
		}

		/// <summary>
		/// Logs in to db as the program does (TryLogin opens the session window) and returns the new session.
		/// </summary>
		public static Session LogIn(string db)
		{
			MainWindow();
			TryLogin login = new TryLogin(Profile("", db));
			login.Run();
			Assert.True(login.CompletedOk);
			return Engine.Instance.ActiveSession;
		}

		/// <summary>
		/// Once a visible T (of that Name, if given) shows, inside the modal loop the test is about to start, runs act on it.
		/// </summary>
		public static void When<T>(Action<T> act, string name = null) where T : Form
		{
			When(f => f is T && (name == null || f.Name == name), f => act((T)f));
		}

		/// <summary>
		/// The same for a form of one of Mono's internal types (e.g. "MessageBoxForm").
		/// </summary>
		public static void WhenForm(string type, Action<Form> act)
		{
			When(f => f.GetType().Name == type, act);
		}

		public static void WhenMessage(Action<Form> act)
		{
			WhenForm("MessageBoxForm", act);
		}

		static void When(Func<Form, bool> match, Action<Form> act)
		{
			Timer t = new Timer();
			t.Interval = 50;
			t.Tick += delegate
			{
				Form f = Open(match);
				if (f != null)
				{
					t.Stop();
					act(f);
				}
			};
			answers.Add(t);
			t.Start();
		}

		public static T Open<T>(string name = null) where T : Form
		{
			return (T)Open(f => f is T && (name == null || f.Name == name));
		}

		static Form Open(Func<Form, bool> match)
		{
			return Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && match(f));
		}

		/// <summary>
		/// The first control below root that is a T (and matches).
		/// </summary>
		public static T Find<T>(Control root, Func<T, bool> match = null) where T : Control
		{
			foreach (Control c in root.Controls)
			{
				T found = c is T && (match == null || match((T)c)) ? (T)c : Find(c, match);
				if (found != null)
					return found;
			}
			return null;
		}

		/// <summary>
		/// Lets the window's messages run until done holds (20 seconds at most).
		/// </summary>
		public static void Wait(Func<bool> done)
		{
			DateTime end = DateTime.Now.AddSeconds(20);
			while (!done() && DateTime.Now < end)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(10);
			}
			Assert.True(done());
		}

		/// <summary>
		/// The menu command titled text (without its &amp;) in commands or their sub-menus.
		/// </summary>
		public static Crownwood.Magic.Menus.MenuCommand Cmd(Crownwood.Magic.Menus.MenuCommandCollection commands, string text)
		{
			foreach (Crownwood.Magic.Menus.MenuCommand c in commands)
			{
				Crownwood.Magic.Menus.MenuCommand found = c.Text.Replace("&", "") == text ? c : Cmd(c.MenuCommands, text);
				if (found != null)
					return found;
			}
			return null;
		}

		public static void Click(Control root, string text)
		{
			Find<Button>(root, b => b.Text.Replace("&", "") == text).PerformClick();
		}

		/// <summary>
		/// A private field of o.
		/// </summary>
		public static T Field<T>(object o, string name)
		{
			return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
		}

		/// <summary>
		/// Stops pending answers, closes every session and dialog, and forgets settings and profiles.
		/// </summary>
		public static void CleanUp()
		{
			foreach (Timer t in answers)
				t.Dispose();
			answers.Clear();
			Engine.Instance.CloseAll();
			foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
			{
				if (f != MainForm.Instance && f.MdiParent == null)
					f.Dispose();
			}
			Engine.Instance.AppSettings.Values = new ArrayList();
			if (Store.StartsWith(Path.GetTempPath()) && Directory.Exists(Store))
				Directory.Delete(Store, true);
		}
	}
}
