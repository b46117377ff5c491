using System.Data;
using System.Threading;
using NotificationHandler = SqlBuddy.GUI.Selector.NotificationHandler;

namespace SqlBuddy.Tests
{
	/// <summary>
	/// The engine's jobs (issue 3) through the program's commands, Session and Engine, against the
	/// stand-in on 127.0.0.1 (databases sbtest_engine and sbtest_engine2).
	/// </summary>
	public class EngineTests : UiTest
	{
		const string Db = "sbtest_engine";

		static EngineTests()
		{
			Sql(null, "CREATE DATABASE IF NOT EXISTS sbtest_engine2");
			Sql(Db, "CREATE TABLE IF NOT EXISTS t1 (id INT, name VARCHAR(20))");
		}

		static Session LogIn()
		{
			Login login = new Login(Profile("engine-test", Db));
			login.Try();
			Assert.Empty(login.Errors);
			return Engine.Instance.NewSession(login);
		}

		/// <summary>
		/// Executes through the toolbar's command and waits for the session to report the run.
		/// </summary>
		static ExecutionResults Run(Session s, string sql)
		{
			ManualResetEvent done = new ManualResetEvent(false);
			NotificationHandler h = delegate { done.Set(); };
			s.OnExecuteSql += h;
			s.ActiveStatement.Sql = sql;
			new ExecuteSql(s, false).Run();
			Assert.True(done.WaitOne(20000), "no completion");
			s.OnExecuteSql -= h;
			return s.ActiveStatement.LastResults;
		}

		[Fact]
		public void LogInOpensALiveSessionInTheProfilesDatabase()
		{
			Session s = LogIn();
			Assert.True(s.Database.IsLive);
			Assert.Equal(Db, s.DatabaseName);
			Engine.Instance.CloseSession(s);
			Assert.False(s.Database.IsLive);
		}

		[Fact]
		public void LoginErrorsNameAMissingServerAndAWrongPassword()
		{
			Login noServer = new Login(Profile("engine-test", Db, " "));
			noServer.Try();
			Assert.Equal("Please supply a server name.", noServer.Errors[0]);
			Login badPassword = new Login(Profile("engine-test", Db, "127.0.0.1", "wrong"));
			badPassword.Try();
			Assert.Single(badPassword.Errors);
			Assert.Contains("sqlbuddy", (string)badPassword.Errors[0]);
		}

		[Fact]
		public void AutoLoginOpensTheStartupProfile()
		{
			ConnectionProfileList list = new ConnectionProfileList();
			list.AddProfile(Profile("engine-test", Db));
			list.StartingConnectionName = "engine-test";
			AppStorage.SaveConnectionProfileList(list, "default");
			new AutoLogin().Run();
			Assert.Equal(Db, ((Session)Assert.Single(Engine.Instance.Sessions)).DatabaseName);
		}

		[Fact]
		public void SwitchedDatabaseCarriesIntoANewSession()
		{
			Session s = LogIn();
			int changes = 0;
			s.OnDatabaseChanged += delegate { changes++; };
			s.DatabaseName = "sbtest_engine2";
			Assert.Equal(1, changes);
			Session copy = Engine.Instance.NewSession(s);
			Assert.NotSame(s, copy);
			Assert.Equal("sbtest_engine2", copy.DatabaseName);
		}

		[Fact]
		public void ExecuteGivesEveryResultSetErrorsAndHistory()
		{
			Session s = LogIn();
			ExecutionResults r = Run(s, "SELECT 1 AS a; SELECT 'x' AS b");
			Assert.Empty(r.Errors);
			Assert.Equal(2, r.Data.Tables.Count);
			Assert.Equal("b", r.Data.Tables[1].Columns[0].ColumnName);
			Assert.Same(r.Data.Tables[0], Engine.Instance.ActiveDataTable);

			r = Run(s, "SELECT * FROM no_such_table");
			Assert.Contains("no_such_table", (string)Assert.Single(r.Errors));

			new StatementHistoryBack().Run();
			Assert.Equal("SELECT 1 AS a; SELECT 'x' AS b", s.ActiveStatement.Sql);
			new StatementHistoryNext().Run();
			Assert.Equal("SELECT * FROM no_such_table", s.ActiveStatement.Sql);
		}

		[Fact]
		public void InspectSelectedShowsTheColumnsOfTheNameAtTheCaret()
		{
			Session s = LogIn();
			ICSharpCode.TextEditor.TextAreaControl editor = new ICSharpCode.TextEditor.TextAreaControl();
			editor.Text = "SELECT * FROM [dbo].[T1] x";
			editor.Select(22, 0);
			s.ActiveStatement.Editor = editor;
			SqlBuddy.GUI.MainForm.Instance.HandleToolbarEvent(new SqlBuddy.GUI.CommandBarItem(null, "Inspect Selected", null), EventArgs.Empty);
			Assert.Equal("t1", Open<SqlBuddy.GUI.InspectionForm>().Text);
		}

		[Fact]
		public void StopExecutionEndsALongRunAndKeepsTheSessionUsable()
		{
			Session s = LogIn();
			s.ActiveStatement.Sql = "SELECT SLEEP(10)";
			new ExecuteSql(s, false).Run();
			Thread.Sleep(500);
			StopExecution stop = new StopExecution(s);
			Assert.True(stop.IsAvailable);
			stop.Run();
			Assert.Equal(Session.SessionState.Idle, s.State);
			Thread.Sleep(500);
			Assert.Equal(1, Run(s, "SELECT 1 AS a").Data.Tables.Count);
		}

		[Fact]
		public void LoadSaveKeepTheLibraryHeaderAndCloseSessionCloses()
		{
			string file = Path.Combine(Path.GetTempPath(), "engine-test.sql");
			string header = "/*<library-header><keywords>k</keywords><description>d</description></library-header>*/";
			File.WriteAllText(file, header + "SELECT 1");
			Session s = LogIn();
			new LoadStatementFromFile(file).Run();
			Assert.Equal("SELECT 1", s.ActiveStatement.Sql);
			Assert.Equal("k", s.ActiveStatement.LibraryHeader.Keywords);
			Assert.Equal(file, Engine.Instance.AppSettings.RecentStatementFiles[0]);
			s.ActiveStatement.Sql = "SELECT 2";
			Assert.True(s.ActiveStatement.RequiresSave);
			new SaveStatmentToFile().Run();
			Assert.Equal(header + "SELECT 2", File.ReadAllText(file));
			Assert.False(s.ActiveStatement.RequiresSave);
			s.ActiveStatement.Sql = "SELECT 3";
			WhenMessage(f => Click(f, "Yes"));
			new CloseSession(s).Run();
			Assert.Equal(header + "SELECT 3", File.ReadAllText(file));
			Assert.False(Engine.Instance.Sessions.Contains(s));
			File.Delete(file);
		}

		[Fact]
		public void ActiveTableConvertsToAsciiAndHtml()
		{
			Session s = LogIn();
			Run(s, "SELECT 'a<b' AS name, NULL AS n");
			DataTable t = Engine.Instance.ActiveDataTable;
			Assert.Equal("name n" + Environment.NewLine + "---- ----" + Environment.NewLine + "a<b  NULL" + Environment.NewLine,
				new AsciiDataSetConverter().Convert(t));
			Assert.Contains("<tr><td>a&lt;b</td><td>NULL</td></tr>", new HtmlDataSetConverter().Convert(t));
		}

		[Fact]
		public void UserParametersAreFoundOnceAndSubstitutedEverywhere()
		{
			UserParamSubstitutor subber = new UserParamSubstitutor("SELECT {{ id }} WHERE a = {{id}} OR b = {{name}} -- {x}");
			Assert.Equal(new string[] { "id", "name" }, subber.FoundParameters);
			subber.SubstituteParameter(0, "7");
			subber.SubstituteParameter(1, "'n'");
			Assert.Equal("SELECT 7 WHERE a = 7 OR b = 'n' -- {x}", subber.Sql);
			Assert.Contains("{{name}}", subber.OriginalSql);
		}

		[Fact]
		public void HistoryMovesWithinItsEnds()
		{
			StatementHistory h = new StatementHistory();
			Statement a = new Statement(null), b = new Statement(null);
			h.Add(a);
			h.Add(b);
			h.MoveLast();
			Assert.Same(a, h.GetItemBefore(b));
			Assert.Null(h.GetItemBefore(a));
			Assert.False(h.HasNext);
			h.MovePrevious();
			Assert.Same(a, h.Current);
			Assert.False(h.HasPrevious);
			Assert.Throws<ApplicationException>(() => h.MovePrevious());
			h.RemoveCurrent();
			Assert.Same(b, h.Current);
		}

		[Fact]
		public void SettingsAndProfilesRoundTripThroughStorage()
		{
			ConnectionProfileList list = new ConnectionProfileList();
			list.AddProfile(Profile("engine-test", Db, "first"));
			list.AddProfile(Profile("engine-test", Db, "second"));
			list.StartingConnectionName = "engine-test";
			string name = "enginetest";
			AppStorage.SaveConnectionProfileList(list, name);
			ConnectionProfileList loaded = AppStorage.LoadConnectionProfileList(name);
			File.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SqlBuddy", "Profiles-" + name + ".xml"));
			Assert.Single(loaded.Connections);
			Assert.Equal("second", loaded.FindProfile("engine-test").ServerName);
			Assert.Equal("engine-test", loaded.StartingConnectionName);
			Assert.Equal(0, AppStorage.LoadConnectionProfileList(name).Connections.Count);

			Settings settings = new Settings();
			settings.TabSize = 7;
			settings.AddRecentFile("a.sql");
			AppStorage.SaveSettings(settings);
			settings = AppStorage.LoadSettings();
			Assert.Equal(7, settings.TabSize);
			Assert.Equal("a.sql", settings.RecentStatementFiles[0]);
		}
	}
}
