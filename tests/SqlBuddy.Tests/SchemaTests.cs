/*
 * Checks the database explorer and the schema popups against one test database, which the static
 * constructor builds once. That database has two tables joined by a foreign key, a view, a
 * procedure with an output parameter and a function. Each test instance logs a fresh session in,
 * shows the explorer, refreshes it, and reaches its private tree and properties list by
 * reflection. Expand walks the tree from the server node by a backslash path, expanding each level
 * before searching its children, and leaves the target selected for the handlers invoked
 * afterwards.
 */
using System.Reflection;
using System.Threading;
using Crownwood.Magic.Menus;
using SqlBuddy.App.DatabaseShema;
using SqlBuddy.GUI.Menus;
using SqlBuddy.GUI.NavigationPanel;

namespace SqlBuddy.Tests
{
	/// <summary>
	/// A test database on the stand-in (two tables joined by a foreign key, a view, a procedure with an
	/// output parameter, a function) and a session logged in to it with the explorer shown.
	/// </summary>
	public class SchemaTests : UiTest
	{
		const string Db = "sbtest_schema";
		DatabaseExplorerPanel explorer;
		TreeView tree;
		Session session;
		/// <summary>
		/// Expected icon indexes come from the registered FileServices, so they use the same
		/// numbering the tree's nodes report.
		/// </summary>
		FileServices icons = (FileServices)ServiceManager.Instance.GetService(typeof(FileServices));

		static SchemaTests()
		{
			// Objects are dropped before being created so every run starts from the same schema:
			// the view goes before the table it reads, and child goes before parent because of its
			// foreign key. The procedure body holds the literal 'CREATE' so the ALTER test can
			// show that only the first CREATE is replaced.
			Sql(Db, "DROP VIEW IF EXISTS parent_names", "DROP TABLE IF EXISTS child", "DROP TABLE IF EXISTS parent",
				"DROP PROCEDURE IF EXISTS count_children", "DROP FUNCTION IF EXISTS twice",
				"CREATE TABLE parent (id INT NOT NULL AUTO_INCREMENT PRIMARY KEY, name VARCHAR(50) NOT NULL DEFAULT 'anon', total INT AS (id * 2))",
				"CREATE TABLE child (id INT NOT NULL PRIMARY KEY, parent_id INT NULL, note NVARCHAR(20), FOREIGN KEY (parent_id) REFERENCES parent (id))",
				"CREATE VIEW parent_names AS SELECT name FROM parent",
				"CREATE PROCEDURE count_children(IN pid INT, OUT n INT) SELECT COUNT(*) INTO n FROM child WHERE parent_id = pid AND 'CREATE' <> ''",
				"CREATE FUNCTION twice(x INT) RETURNS INT RETURN x * 2");
		}

		public SchemaTests()
		{
			session = LogIn(Db);
			MainForm.Instance.ShowDatabseExplorer();
			// MainForm's private docking content holds the explorer panel as its Control.
			explorer = (DatabaseExplorerPanel)Field<Crownwood.Magic.Docking.Content>(MainForm.Instance, "_dbExplorerContent").Control;
			tree = Field<TreeView>(explorer, "treeView1");
			// The explorer may have been filled before this class made its database: the user's Refresh shows it.
			MainForm.Instance.RefreshContent();
		}

		/// <summary>
		/// Expands the node at a path below the server ("sbtest_schema\Tables\parent") and returns it.
		/// </summary>
		TreeNode Expand(string path)
		{
			// Nodes[0] is the server node; each part of the path names a child one level further
			// down.
			TreeNode node = tree.Nodes[0];
			foreach (string part in path.Split('\\'))
			{
				node.Expand();
				// Child returns null for a missing part, so a wrong path fails at the next Expand
				// with a NullReferenceException.
				node = Child(node, part);
			}
			node.Expand();
			// Selecting the node lets the double-click and drop handlers act on the node just
			// reached.
			tree.SelectedNode = node;
			return node;
		}

		static TreeNode Child(TreeNode node, string text)
		{
			return node.Nodes.Cast<TreeNode>().FirstOrDefault(n => n.Text == text);
		}

		Table Table(string name)
		{
			return session.Database.Schema.FindCatalogue(Db).Tables.Cast<Table>().First(t => t.Name == name);
		}

		private int Icon(string path, string child)
		{
			return Child(Expand(path), child).ImageIndex;
		}

		[Fact]
		public void ExplorerShowsEachObjectWithItsIconAndProperties()
		{
			// The master database is not listed under the server.
			Assert.Null(Child(tree.Nodes[0], "master"));
			Assert.Equal(icons.IndexOf("pk"), Icon(Db + @"\Tables\parent", "id"));
			Assert.Equal(icons.IndexOf("computedCol"), Icon(Db + @"\Tables\parent", "total"));
			Assert.Equal(icons.IndexOf("fk"), Icon(Db + @"\Tables\child", "parent_id"));
			Assert.Equal(icons.IndexOf("view"), Icon(Db + @"\Views", "parent_names"));
			// Parameters are listed with an @ prefix even though they were declared without one.
			Assert.Equal(icons.IndexOf("paramout"), Icon(Db + @"\Procedures\count_children", "@n"));
			Assert.Equal(icons.IndexOf("paramin"), Icon(Db + @"\User Functions\twice", "@x"));
			Assert.NotNull(Child(Expand(Db + @"\System Functions"), "DATEADD"));

			tree.SelectedNode = Child(Expand(Db + @"\Tables\child"), "note");
			ListView props = Field<ListView>(explorer, "propertiesPanel");
			// The NVARCHAR column is reported as varchar in the properties list.
			Assert.Contains(props.Items.Cast<ListViewItem>(), i => i.Text == "Type" && i.SubItems[1].Text == "varchar");
		}

		[Fact]
		public void DoubleClickOpensTableQueryAndProcedureName()
		{
			// The handler is private and acts on the selected node, so it is invoked through
			// reflection after Expand selects the target.
			MethodInfo doubleClick = typeof(DatabaseExplorerPanel).GetMethod("treeView1_DoubleClick", BindingFlags.NonPublic | BindingFlags.Instance);
			Expand(Db + @"\Tables\parent");
			doubleClick.Invoke(explorer, new object[] { tree, EventArgs.Empty });
			Statement table = Engine.Instance.ActiveStatement;
			Assert.Equal("select top 50 * from [parent]", table.Sql);
			// This run is expected to end in an error; waiting for it keeps the query from still
			// running during the next steps.
			Wait(() => table.LastResults.Errors.Count > 0);

			// The procedure opens in the database it is listed under, whatever the session's.
			Engine.Instance.ActiveSession = session;
			// Moving the session to another database shows that the procedure uses the database it
			// is listed under.
			session.DatabaseName = "mysql";
			Expand(Db + @"\Procedures\count_children");
			doubleClick.Invoke(explorer, new object[] { tree, EventArgs.Empty });
			Assert.Equal("count_children", Engine.Instance.ActiveStatement.Sql);
			Assert.Equal(Db, Engine.Instance.ActiveSession.DatabaseName);
		}

		[Fact]
		public void DroppingAFolderNodeStartsNoTransfer()
		{
			TreeNode tables = Expand(Db + @"\Tables");
			// A folder node carries no table, so the drop must return without starting anything or
			// throwing.
			typeof(DatabaseExplorerPanel).GetMethod("treeView1_DragDrop", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(explorer, new object[] { tree, new DragEventArgs(new DataObject(tables), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy) });
		}

		[Fact]
		public void SchemaReportOfADatabasesPopupListsItsColumnsWhateverTheSessionsDatabase()
		{
			// The report file is written to the current directory, which is therefore moved to the
			// temp folder.
			Directory.SetCurrentDirectory(Path.GetTempPath());
			session.DatabaseName = "mysql";
			string failure = null;
			// Mono here can't hand the report to a viewer: the command says so (the menu's own failure box
			// would be captioned "Schema Report") and puts the cursor back.
			WhenMessage(f => { failure = f.Text; f.Close(); });
			Cmd(MenuBuilder.GetDbExplorerDbPopup(Db).MenuCommands, "Schema Report").PerformClick();
			// A box captioned Schema Report would mean the menu's own failure path ran instead of
			// the command's.
			Assert.NotEqual("Schema Report", failure);
			Assert.Equal(Cursors.Default, MainForm.Instance.Cursor);
			// The report is built for the popup's database without changing the session's
			// database.
			Assert.Equal("mysql", session.DatabaseName);
			string report = File.ReadAllText("schemareporttmp.html");
			Assert.Contains("<td><b>id</b></td><td>int</td><td>4</td><td>", report);
			// The int column shows length 4, and the default shows as ('anon').
			Assert.Contains("<td>name</td><td>varchar</td><td>50</td><td>('anon')</td><td>False</td>", report);
		}

		[Fact]
		public void TableReportCardListsColumns()
		{
			Directory.SetCurrentDirectory(Path.GetTempPath());
			WhenMessage(f => f.Close());
			new ShowTableReportCard(session.Database, Table("parent")).Run();
			Assert.Contains("<b>name:</b> varchar(50)", File.ReadAllText("parent_report.html"));
		}

		[Fact]
		public void ProcedureScriptsComeFromItsTextAndAlterReplacesOnlyTheFirstCreate()
		{
			PopupMenu popup = MenuBuilder.GetDbExlorerSpPopup((StoredProcedure)Expand(Db + @"\Procedures\count_children").Tag);
			Cmd(popup.MenuCommands, "As ALTER").PerformClick();
			string alter = Engine.Instance.ActiveStatement.Sql;
			// Only the leading CREATE becomes ALTER; the 'CREATE' literal in the body survives.
			Assert.Matches(@"^ALTER\b.*count_children", alter);
			Assert.Contains("'CREATE'", alter);
			Cmd(popup.MenuCommands, "As DROP").PerformClick();
			// DROP is built from the name with dbo and a GO separator, not from the procedure's
			// text.
			Assert.Equal("DROP PROCEDURE [dbo].[count_children]\r\nGO\r\n", Engine.Instance.ActiveStatement.Sql);
		}

		[Fact]
		public void OneRefreshShowsADatabaseCreatedAMomentBefore()
		{
			// Dropping first ensures the refresh before creation shows the database absent.
			Sql(null, "DROP DATABASE IF EXISTS sbtest_schema_new");
			MainForm.Instance.RefreshContent();
			Assert.Null(Child(tree.Nodes[0], "sbtest_schema_new"));
			// Called with only a name, Sql provides the database that the next refresh must list.
			Sql("sbtest_schema_new");
			MainForm.Instance.RefreshContent();
			Assert.NotNull(Child(tree.Nodes[0], "sbtest_schema_new"));
			Sql(null, "DROP DATABASE sbtest_schema_new");
		}

	}
}
