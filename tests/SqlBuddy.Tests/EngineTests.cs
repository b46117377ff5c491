/*
 * Drives the engine end to end through the program's commands against a live server, covering
 * login, switching databases, executing and stopping SQL, loading and saving statement files, and
 * finding user parameters. The static constructor prepares the second database and table t1 before
 * any test runs. Most tests open a session through LogIn and execute SQL through Run, which blocks
 * until the session reports completion, so an asynchronous run can be checked in order.
 */
using System.Threading;
using NotificationHandler = SqlBuddy.GUI.Selector.NotificationHandler;

namespace SqlBuddy.Tests
{
	/// <summary>
	/// The engine's jobs through the program's commands, Session and Engine, against the
	/// stand-in on 127.0.0.1 (databases sbtest_engine and sbtest_engine2).
	/// </summary>
	public class EngineTests : UiTest
	{
		const string Db = "sbtest_engine";

		/// <summary>
		/// Runs once before the class is first used, so t1 exists and holds no row with id 99; the
		/// parse-only check in ExecuteGivesEveryResultSet relies on that count starting at zero.
		/// </summary>
		static EngineTests()
		{
			Sql(null, "CREATE DATABASE IF NOT EXISTS sbtest_engine2");
			Sql(Db, "CREATE TABLE IF NOT EXISTS t1 (id INT, name VARCHAR(20))", "DELETE FROM t1 WHERE id = 99");
		}

		/// <summary>
		/// Fails the test at once if the login reports any error, so later asserts never run
		/// against a session that did not open.
		/// </summary>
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
		static ExecutionResults Run(Session s, string sql, bool parseOnly = false)
		{
			// The handler is attached before the command starts, so a run that finishes quickly
			// still sets the event. Without a signal within 20 seconds the test fails with "no
			// completion". Detaching afterwards keeps later runs on the same session from
			// signalling this event.
			ManualResetEvent done = new ManualResetEvent(false);
			NotificationHandler h = delegate { done.Set(); };
			s.OnExecuteSql += h;
			s.ActiveStatement.Sql = sql;
			new ExecuteSql(s, parseOnly).Run();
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
			// The server name is a single space, and the first error asks for a server name, so a
			// name that is only whitespace counts as missing.
			Login noServer = new Login(Profile("engine-test", Db, " "));
			noServer.Try();
			Assert.Equal("Please supply a server name.", noServer.Errors[0]);
			Login badPassword = new Login(Profile("engine-test", Db, "127.0.0.1", "wrong"));
			badPassword.Try();
			Assert.Single(badPassword.Errors);
			// A wrong password gives exactly one error, and its text contains "sqlbuddy".
			Assert.Contains("sqlbuddy", (string)badPassword.Errors[0]);
		}

		[Fact]
		public void StartLogsInWithTheStartupProfile()
		{
			ConnectionProfileList list = new ConnectionProfileList();
			list.AddProfile(Profile("engine-test", Db));
			list.StartingConnectionName = "engine-test";
			AppStorage.SaveConnectionProfileList(list, "default");
			// What Program.Main runs once the main window shows; Main itself ends with a message loop whose end upsets later dialogs.
			typeof(SqlBuddy.Program).GetMethod("LogInToStartupProfile", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
				.Invoke(null, new object[] { MainForm.Instance, EventArgs.Empty });
			// The list saved under "default" names engine-test as the starting connection, so
			// exactly one session should exist afterwards, open in the profile's database.
			Assert.Equal(Db, ((Session)Assert.Single(Engine.Instance.Sessions)).DatabaseName);
		}

		[Fact]
		public void SwitchedDatabaseCarriesIntoANewSession()
		{
			Session s = LogIn();
			int changes = 0, engineChanges = 0;
			s.OnDatabaseChanged += delegate { changes++; };
			// A listener that comes after the session was made hears its changes too.
			NotificationHandler h = delegate { engineChanges++; };
			Engine.Instance.OnEngineChanged += h;
			// A single assignment raises both the session's event and the engine's event once
			// each.
			s.DatabaseName = "sbtest_engine2";
			Engine.Instance.OnEngineChanged -= h;
			Assert.Equal(1, changes);
			Assert.Equal(1, engineChanges);
			// Given an existing session, NewSession makes a separate session that starts in the
			// database that was switched to, not in the profile's database.
			Session copy = Engine.Instance.NewSession(s);
			Assert.NotSame(s, copy);
			Assert.Equal("sbtest_engine2", copy.DatabaseName);
		}

		[Fact]
		public void ExecuteGivesEveryResultSet()
		{
			Session s = LogIn();
			ExecutionResults r = Run(s, "SELECT 1 AS a; SELECT 'x' AS b");
			Assert.Empty(r.Errors);
			Assert.Equal(2, r.Data.Tables.Count);
			Assert.Equal("b", r.Data.Tables[1].Columns[0].ColumnName);
			// The first result set, not the last, becomes the engine's active data table.
			Assert.Same(r.Data.Tables[0], Engine.Instance.ActiveDataTable);
			// Parse-only runs none of the statement, and the editor's text stays as typed.
			Run(s, "INSERT INTO t1 VALUES (99, 'parsed')", true);
			Assert.Equal("INSERT INTO t1 VALUES (99, 'parsed')", s.ActiveStatement.Sql);
			// A count of zero shows the parse-only insert wrote nothing to t1.
			Assert.Equal(0L, Convert.ToInt64(Run(s, "SELECT COUNT(*) FROM t1 WHERE id = 99").Data.Tables[0].Rows[0][0]));
		}

		[Fact]
		public void InspectSelectedShowsTheColumnsOfTheNameAtTheCaret()
		{
			Session s = LogIn();
			ICSharpCode.TextEditor.TextAreaControl editor = new ICSharpCode.TextEditor.TextAreaControl();
			editor.Text = "SELECT * FROM [dbo].[T1] x";
			// Offset 22 falls between "T" and "1" in "[T1]". The inspection window's title is
			// "t1", with the schema and brackets gone and the name in lower case.
			editor.Select(22, 0);
			s.ActiveStatement.Editor = editor;
			SqlBuddy.GUI.MainForm.Instance.HandleToolbarEvent(new SqlBuddy.GUI.CommandBarItem(null, "Inspect Selected", null), EventArgs.Empty);
			Assert.Equal("t1", Open<SqlBuddy.GUI.InspectionForm>().Text);
		}

		[Fact]
		public void StopExecutionEndsALongRunAndKeepsTheSessionUsable()
		{
			Session s = LogIn();
			s.ActiveStatement.Sql = "SELECT SLEEP(2)";
			new ExecuteSql(s, false).Run();
			// Half a second gives SLEEP(2) time to reach the server. The results object taken here
			// is the one the stopped run owns.
			Thread.Sleep(500);
			ExecutionResults stopped = s.ActiveStatement.LastResults;
			StopExecution stop = new StopExecution(s);
			Assert.True(stop.IsAvailable);
			stop.Run();
			// The session is Idle straight after Run, without waiting out the rest of the
			// two-second sleep.
			Assert.Equal(Session.SessionState.Idle, s.State);
			// The server finishes the abandoned statement; nothing of it reaches the stopped results.
			Thread.Sleep(3000);
			Assert.Empty(stopped.Messages);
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
			// The header is removed from Sql, and its keywords are read into LibraryHeader.
			Assert.Equal("SELECT 1", s.ActiveStatement.Sql);
			Assert.Equal("k", s.ActiveStatement.LibraryHeader.Keywords);
			Assert.Equal(file, Engine.Instance.AppSettings.RecentStatementFiles[0]);
			s.ActiveStatement.Sql = "SELECT 2";
			Assert.True(s.ActiveStatement.RequiresSave);
			s.ActiveStatement.LibraryHeader.Keywords = "k & <j>";
			// On save, & < and > in keywords are written as XML entities. Reading the file back
			// returns the plain text.
			header = header.Replace("<keywords>k<", "<keywords>k &amp; &lt;j&gt;<");
			new SaveStatmentToFile().Run();
			Assert.Equal(header + "SELECT 2", File.ReadAllText(file));
			s.ActiveStatement.Load(file);
			Assert.Equal("k & <j>", s.ActiveStatement.LibraryHeader.Keywords);
			Assert.False(s.ActiveStatement.RequiresSave);
			s.ActiveStatement.Sql = "SELECT 3";
			// Answers Yes to the prompt raised by closing a session with unsaved text, so the
			// close writes "SELECT 3" to the file before removing the session.
			WhenMessage(f => Click(f, "Yes"));
			new CloseSession(s).Run();
			Assert.Equal(header + "SELECT 3", File.ReadAllText(file));
			Assert.False(Engine.Instance.Sessions.Contains(s));
			File.Delete(file);
		}

		[Fact]
		public void UserParametersAreFoundOnceAndSubstitutedEverywhere()
		{
			// "{{ id }}" and "{{id}}" give one parameter, because space inside the braces is
			// ignored. Single braces such as "{x}" are not parameters. Parameters are numbered in
			// the order they are first found, and every occurrence of a parameter is replaced.
			// OriginalSql keeps the text as it was given.
			UserParamSubstitutor subber = new UserParamSubstitutor("SELECT {{ id }} WHERE a = {{id}} OR b = {{name}} -- {x}");
			Assert.Equal(new string[] { "id", "name" }, subber.FoundParameters);
			subber.SubstituteParameter(0, "7");
			subber.SubstituteParameter(1, "'n'");
			Assert.Equal("SELECT 7 WHERE a = 7 OR b = 'n' -- {x}", subber.Sql);
			Assert.Contains("{{name}}", subber.OriginalSql);
		}

	}
}
