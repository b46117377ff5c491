/*
 * Shows the active session's server as a tree of databases, object folders, objects and their
 * columns or parameters, with a properties list below it. RefreshData rebuilds the tree and is
 * called on creation, on a session switch to another server, on the Refresh link and on the
 * system-objects checkbox. Folders and objects get a "..." placeholder child, and HandleExpandNode
 * replaces it with real children when the node is expanded. The last selected or expanded path is
 * kept per server name and reopened after each rebuild. Right-click, double-click and drag-drop
 * start menus and commands, using the grandparent node's text as the database name.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using SqlBuddy.App;
using SqlBuddy.App.WinAPI;
using SqlBuddy.App.DatabaseShema;
using static SqlBuddy.App.Commands.DatabaseServices;
using SqlBuddy.GUI.Menus;

namespace SqlBuddy.GUI.NavigationPanel
{
	/// <summary>
	/// Hosted as the "Database Explorer" page of NavPanelForm's outlook bar.
	/// </summary>
	public class DatabaseExplorerPanel : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.TreeView treeView1;
		private System.Windows.Forms.LinkLabel linkLabelRefresh;
		private System.Windows.Forms.CheckBox chkSysObjects;
		private System.Windows.Forms.ImageList imageListExplorer;
		private ExplorerPropertiesPanel propertiesPanel;
		private System.Windows.Forms.Splitter splitter1;
		private System.ComponentModel.IContainer components;
		private readonly ContextMenu treeViewMenu = new ContextMenu();

		/// <summary>
		/// Supplies the shared icon list and maps icon names to indexes for every node created
		/// here.
		/// </summary>
		private SqlBuddy.App.FileServices fileServices;
		/// <summary>
		/// Server the tree was last built for; an empty string means none, so the next session
		/// always rebuilds.
		/// </summary>
		private string lastServerNameForSession = "";
		/// <summary>
		/// Maps server name to the last remembered node FullPath, so each server reopens where it
		/// was left.
		/// </summary>
		private Hashtable rememberedNodes = new Hashtable();

		public DatabaseExplorerPanel()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// AllIcons is assigned to the tree before RefreshData so the image indexes from
			// IndexOf resolve.
			fileServices = (FileServices)ServiceManager.Instance.GetService(typeof(FileServices));
			treeView1.ImageList = fileServices.AllIcons;

			// Session switches only rebuild when the server changes; see RefreshDataIfNecessary.
			Engine.Instance.OnSessionSwitched += new NotificationHandler(RefreshDataIfNecessary);
			RefreshData();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				Engine.Instance.OnSessionSwitched -= new NotificationHandler(RefreshDataIfNecessary);	// a closed Navigation Panel's explorer stops following sessions
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		public void RefreshDataIfNecessary()
		{
			// With no session left, RefreshData empties the tree, and the next session fills it.
			if(Engine.Instance.ActiveSession == null)
			{
				lastServerNameForSession = "";
				RefreshData();
				return;
			}
			// A switch between sessions on the same server keeps the tree and its expanded state
			// as they are.
			if(lastServerNameForSession != Engine.Instance.ActiveSession.ServerName)
			{
				RefreshData();
			}

			lastServerNameForSession = Engine.Instance.ActiveSession.ServerName;
		}

		/// <summary>
		/// Walks the remembered path one level per call, case-insensitively, expanding each match.
		/// Example: "SRV\Northwind\Tables" splits into three parts; "SRV" matches at nesting 0,
		/// "Northwind" at 1, and "Tables" at 2 is also selected. Expanding raises AfterExpand, so
		/// HandleExpandNode swaps the "..." placeholder for real children before the recursion
		/// searches them. The path is split only on the first call, so HandleExpandNode overwriting
		/// the remembered path during the walk does not change it.
		/// </summary>
		private void ExpandToRememberedNode(string[] parts, TreeNodeCollection root, int nesting)
		{
			if(rememberedNode == "" || rememberedNode == null)
			{
				return;
			}

			if(parts == null)
			{
				 parts = rememberedNode.Split('\\');
			}

			foreach(TreeNode node in root)
			{
				if(parts.Length > nesting && parts[nesting].ToLower() == node.Text.ToLower())
				{
					node.Expand();
					
					if(nesting == parts.Length - 1)
						treeView1.SelectedNode = node;

					// The pre-increment also changes this frame's nesting, but the break that
					// follows ends the loop, so the value is not reused.
					ExpandToRememberedNode(parts, node.Nodes, ++nesting);
					break;
				}
			}
		}

		/// <summary>
		/// With a session, the tree is rebuilt and the remembered path reopened; without one, the
		/// tree is emptied and disabled.
		/// </summary>
		public void RefreshData()
		{
			if(Engine.Instance.ActiveSession != null)
			{
				AddDatabases();
				treeView1.Enabled = true;
				ExpandToRememberedNode(null, treeView1.Nodes, 0);
			}
			else
			{
				treeView1.Nodes.Clear();
				treeView1.Enabled = false;
			}
			// Separately refreshes the session's data dictionary and hands its database list and
			// current database to the main form.
			if(Engine.Instance.ActiveSession != null && Engine.Instance.ActiveSession.DataDictionary != null)
			{
				Engine.Instance.ActiveSession.DataDictionary.Refresh();
				MainForm.Instance.PopulateDatabasesForCurrentSession(Engine.Instance.ActiveSession.DataDictionary.Databases,
					Engine.Instance.ActiveSession.DatabaseName);
			}
		}

		/// <summary>
		/// Builds the server root and one node per visible database; the server node is always
		/// Nodes[0].
		/// </summary>
		private void AddDatabases()
		{
			treeView1.Nodes.Clear();

			TreeNode serverNode = new TreeNode(Engine.Instance.ActiveSession.ServerName,
				fileServices.IndexOf("db"), fileServices.IndexOf("db"));

			treeView1.Nodes.Add(serverNode);
			IList dbObjs = Engine.Instance.ActiveSession.Database.Schema.Catalogues;

			TreeNode dbNode, tablesNode, viewsNode, proceduresNode, systemFunctionsNode, userFunctionsNode;
			foreach(Catalogue db in dbObjs)
			{
				// System databases appear only while "Show Sys Objects" is checked.
				if(!db.IsSystem || chkSysObjects.Checked)
				{
					dbNode = null;

					if(db.CanAccess)
					{
						dbNode = new TreeNode(db.Name, fileServices.IndexOf("dbunrestricted3"), fileServices.IndexOf("dbunrestricted3"));
					}
					else
					{
						// A database that cannot be accessed gets a restricted icon and no Tag or
						// children, so it cannot be expanded and gets no database menu.
						dbNode = new TreeNode(db.Name, fileServices.IndexOf("dbrestricted4"), fileServices.IndexOf("dbrestricted4"));
						treeView1.Nodes[0].Nodes.Add(dbNode);
						continue;
					}

					// The folder nodes find their database through this Tag when they are
					// expanded.
					dbNode.Tag = db;
					tablesNode = new TreeNode("Tables", fileServices.IndexOf("folder"), fileServices.IndexOf("folder"));
					// The placeholder child makes the folder show an expand button; its contents
					// load only when it is expanded.
					tablesNode.Nodes.Add("...");
					dbNode.Nodes.Add(tablesNode);
					viewsNode = new TreeNode("Views", fileServices.IndexOf("folder"), fileServices.IndexOf("folder"));
					viewsNode.Nodes.Add("...");
					dbNode.Nodes.Add(viewsNode);
					proceduresNode = new TreeNode("Procedures", fileServices.IndexOf("folder"), fileServices.IndexOf("folder"));
					proceduresNode.Nodes.Add("...");
					dbNode.Nodes.Add(proceduresNode);
					systemFunctionsNode = new TreeNode("System Functions", fileServices.IndexOf("folder"), fileServices.IndexOf("folder"));
					systemFunctionsNode.Nodes.Add("...");
					dbNode.Nodes.Add(systemFunctionsNode);
					userFunctionsNode = new TreeNode("User Functions", fileServices.IndexOf("folder"), fileServices.IndexOf("folder"));
					userFunctionsNode.Nodes.Add("...");
					dbNode.Nodes.Add(userFunctionsNode);

					treeView1.Nodes[0].Nodes.Add(dbNode);
				}
			}
			treeView1.Nodes[0].Expand();
		}

		/// <summary>
		/// Picks the loader first by folder text, then by the expanded node's Tag type, and
		/// replaces that node's children. Expanding the server root loads nothing and is not
		/// remembered.
		/// </summary>
		private void HandleExpandNode(object sender, TreeViewEventArgs e )
		{
			// Cursor Busy please
			Cursor = Cursors.WaitCursor;
		
			// Throwing a WM_SETREDRAW to pause the tree view's optimized drawing (must be applied to outermost control)
			User32.SendMessage(treeView1.Handle, (int)User32.Messages.WM_SETREDRAW, 0, "");
			
			// For folder nodes the parent is the database node, whose Tag is the Catalogue.
			if(e.Node.Text == "Tables")
			{
				FillNodeWithTables(e.Node, (Catalogue)e.Node.Parent.Tag);
			}
			else if(e.Node.Text == "Views")
			{
				FillNodeWithViews(e.Node, (Catalogue)e.Node.Parent.Tag);
			}
			else if(e.Node.Text == "Procedures")
			{
				FillNodeWithStoredProcs(e.Node, (Catalogue)e.Node.Parent.Tag);
			}
			else if(e.Node.Text == "System Functions")
			{
				FillNodeWithSysFunctions(e.Node, (Catalogue)e.Node.Parent.Tag);
			}
			else if(e.Node.Text == "User Functions")
			{
				FillNodeWithUserFunctions(e.Node, (Catalogue)e.Node.Parent.Tag);
			}
			else if(e.Node.Tag != null && e.Node.Tag is Table)
			{
				FillNodeWithColumns(e.Node, (Table)e.Node.Tag);
			}
			else if(e.Node.Tag != null && e.Node.Tag is View)
			{
				FillNodeWithViewColumns(e.Node, (View)e.Node.Tag);
			}
			else if(e.Node.Tag != null && e.Node.Tag is StoredProcedure)
			{
				FillNodeWithProcParams(e.Node, (StoredProcedure)e.Node.Tag);
			}
			else if(e.Node.Tag != null && e.Node.Tag is Function)
			{
				FillNodeWithFunctionParams(e.Node, (Function)e.Node.Tag);
			}

			if(e.Node != treeView1.Nodes[0])
			{
				RememberNode(e.Node.FullPath);
			}

			// Applying the last WM_SETREDRAW to restart the control
			User32.SendMessage(treeView1.Handle, (int)User32.Messages.WM_SETREDRAW, 1, "");
			
			// Cursor Relax
			Cursor = Cursors.Default;
		}

		/// <summary>
		/// Lists the database's tables, leaving out system tables unless the checkbox is checked.
		/// Each table gets a placeholder so its columns load on expansion.
		/// </summary>
		private void FillNodeWithTables(TreeNode node, Catalogue db)
		{
			node.Nodes.Clear();

			TreeNode tableNode;
			foreach(Table table in db.Tables)
			{
				if(chkSysObjects.Checked || !table.IsSystem)
				{
					tableNode = new TreeNode(table.Name, fileServices.IndexOf("table"), fileServices.IndexOf("table"));
					tableNode.Tag = table;
					tableNode.Nodes.Add("...");
					node.Nodes.Add(tableNode);
				}
			}
		}

		private void FillNodeWithColumns(TreeNode node, Table table)
		{
			node.Nodes.Clear();

			TreeNode colNode;
			// Icon priority is primary-and-foreign key, foreign key, primary key, computed, then
			// plain; a column in both keys shows "pkfk" and never the computed icon.
			foreach(Column col in table.Columns)
			{
				colNode = null;
				if(col.InForeignKey && col.InPrimaryKey)
				{
					colNode = new TreeNode(col.Name, fileServices.IndexOf("pkfk"), fileServices.IndexOf("pkfk"));
				}
				else if(col.InForeignKey)
				{
					colNode = new TreeNode(col.Name, fileServices.IndexOf("fk"), fileServices.IndexOf("fk"));
				}
				else if(col.InPrimaryKey)
				{
					colNode = new TreeNode(col.Name, fileServices.IndexOf("pk"), fileServices.IndexOf("pk"));
				}
				else if(col.IsComputed)
				{
					colNode = new TreeNode(col.Name, fileServices.IndexOf("computedCol"), fileServices.IndexOf("computedCol"));
				}
				else
				{
					colNode = new TreeNode(col.Name, fileServices.IndexOf("col"), fileServices.IndexOf("col"));
				}
				colNode.Tag = col;
				node.Nodes.Add(colNode);
			}
		}

		/// <summary>
		/// Same filter and placeholder pattern as tables; the condition reduces to checked or not
		/// system.
		/// </summary>
		private void FillNodeWithViews(TreeNode node, Catalogue db)
		{
			SuspendLayout();

			node.Nodes.Clear();

			TreeNode viewNode;
			foreach(View view in db.Views)
			{
				if(chkSysObjects.Checked && view.IsSystem || !view.IsSystem)
				{
					viewNode = new TreeNode(view.Name, fileServices.IndexOf("view"), fileServices.IndexOf("view"));
					viewNode.Tag = view;
					viewNode.Nodes.Add("...");
					node.Nodes.Add(viewNode);
				}
			}

			ResumeLayout(false);
		}

		/// <summary>
		/// Parameters are added right away with no placeholder, and system objects are not filtered
		/// here. Each function node is tagged Function, so expanding it rebuilds the same
		/// parameters through FillNodeWithFunctionParams.
		/// </summary>
		private void FillNodeWithSysFunctions(TreeNode node, Catalogue db)
		{
			node.Nodes.Clear();

			TreeNode funcNode, paramNode;
			foreach(Function func in db.Functions)
			{
				funcNode = new TreeNode(func.Name, fileServices.IndexOf("function1"), fileServices.IndexOf("function1"));
				funcNode.Tag = func;

				foreach(FunctionParam param in func.Parameters)
				{
					paramNode = new TreeNode(param.Name, fileServices.IndexOf("paramin"), fileServices.IndexOf("paramin"));
					paramNode.Tag = param;
					funcNode.Nodes.Add(paramNode);
				}

				node.Nodes.Add(funcNode);
			}
		}

		/// <summary>
		/// User functions get a placeholder; their parameters load through
		/// FillNodeWithFunctionParams on expansion.
		/// </summary>
		private void FillNodeWithUserFunctions(TreeNode node, Catalogue db)
		{
			node.Nodes.Clear();

			TreeNode funcNode;
			foreach(Function func in db.UserFunctions)
			{
				funcNode = new TreeNode(func.Name, fileServices.IndexOf("function1"), fileServices.IndexOf("function1"));
				funcNode.Tag = func;
				funcNode.Nodes.Add("...");
				node.Nodes.Add(funcNode);
			}
		}

		private void FillNodeWithFunctionParams(TreeNode node, Function f)
		{
			node.Nodes.Clear();

			TreeNode paramNode;
			foreach(FunctionParam param in f.Parameters)
			{
				paramNode = new TreeNode(param.Name, fileServices.IndexOf("paramin"), fileServices.IndexOf("paramin"));
				paramNode.Tag = param;

				node.Nodes.Add(paramNode);
			}
		}

		/// <summary>
		/// Column nodes here are given no Tag and a plain column icon.
		/// </summary>
		private void FillNodeWithViewColumns(TreeNode node, View view)
		{
			SuspendLayout();

			node.Nodes.Clear();

			TreeNode colNode;
			foreach(Column col in view.Columns)
			{
				colNode = new TreeNode(col.Name, fileServices.IndexOf("col"), fileServices.IndexOf("col"));
				node.Nodes.Add(colNode);
			}

			ResumeLayout(false);
		}

		private void FillNodeWithStoredProcs(TreeNode node, Catalogue db)
		{
			SuspendLayout();

			node.Nodes.Clear();

			TreeNode procNode;
			foreach(StoredProcedure proc in db.StoredProcedures)
			{
				if(chkSysObjects.Checked && proc.IsSystem || !proc.IsSystem)
				{
					procNode = new TreeNode(proc.Name, fileServices.IndexOf("proc"), fileServices.IndexOf("proc"));
					procNode.Tag = proc;
					procNode.Nodes.Add("...");
					node.Nodes.Add(procNode);
				}
			}
			ResumeLayout(false);
		}

		/// <summary>
		/// Every parameter starts with the input icon and switches to "paramout" when IsOutput is
		/// set.
		/// </summary>
		private void FillNodeWithProcParams(TreeNode node, StoredProcedure proc)
		{
			node.Nodes.Clear();

			TreeNode paramNode;
			foreach(ProcParam param in proc.Parameters)
			{
				paramNode = new TreeNode(param.Name, fileServices.IndexOf("paramin"), fileServices.IndexOf("paramin"));
				paramNode.Tag = param;

				if(param.IsOutput)
				{
					paramNode.ImageIndex = fileServices.IndexOf("paramout");
					paramNode.SelectedImageIndex = fileServices.IndexOf("paramout");
				}

				node.Nodes.Add(paramNode);
			}
		}

		/// <summary>
		/// On right-click the node under the pointer is selected first, so its properties show
		/// before its menu opens. Clicking empty space gives the general menu. For table and view
		/// nodes the grandparent text is the database name, since their parent is a folder.
		/// </summary>
		private void treeView1_MouseUp(object sender, MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Right && Engine.Instance.ActiveSession != null)
			{
				TreeNode node = treeView1.GetNodeAt(new Point(e.X, e.Y));

				if(node != null)
				{
					treeView1.SelectedNode = node;
				}

				Crownwood.Magic.Menus.PopupMenu popup = null;
				if(node == null)
				{
					popup = MenuBuilder.GetDbExplorerGeneralMenu();
				}
				else if(node.Tag is Catalogue)
				{
					popup = MenuBuilder.GetDbExplorerDbPopup(node.Text);
				}
				else if(node.Tag is View)
				{
					popup = MenuBuilder.GetDbExlorerViewPopup(node.Text, node.Parent.Parent.Text, node.Tag as Table);
				}
				else if(node.Tag is Table)
				{
					popup = MenuBuilder.GetDbExlorerTablePopup(node.Text, node.Parent.Parent.Text, node.Tag as Table);
				}
				else if(node.Tag is StoredProcedure)
				{
					popup = MenuBuilder.GetDbExlorerSpPopup(node.Tag as StoredProcedure);
				}

				if(popup != null)
				{
					popup.TrackPopup(Cursor.Position);
				}
			}
		}

		/// <summary>
		/// Used for nodes without a schema object, such as folders and the server root; it only
		/// empties the list.
		/// </summary>
		public void ShowProperties(object o)
		{
			propertiesPanel.Items.Clear();
		}

		/// <summary>
		/// The first property added is shown in bold by ExplorerPropertiesPanel.AddItem.
		/// </summary>
		public void ShowProperties(SchemaObject o)
		{
			propertiesPanel.Items.Clear();

			foreach(SchemaObjectProperty prop in o.Properties)
			{
				propertiesPanel.AddItem(prop.Name, prop.Value);
			}
		}

		private void treeView1_ItemDrag(object sender, ItemDragEventArgs e)
		{
			if(treeView1.SelectedNode != null)
				treeView1.DoDragDrop(e.Item, DragDropEffects.Copy);
		}

		private void treeView1_DragEnter(object sender, DragEventArgs e)
		{
			e.Effect = DragDropEffects.Copy; // Show that item(s) can be dropped here
		}

		private void treeView1_DragDrop(object sender, DragEventArgs e)
		{
			TreeNode node = new TreeNode();
			// Without TreeNode data the fresh node has no parent, so the check below returns.
			if(e.Data.GetDataPresent("System.Windows.Forms.TreeNode", true))
			{
				node = (TreeNode)e.Data.GetData("System.Windows.Forms.TreeNode");
			}

			// Only a table node starts a transfer, of that table from its database (the node's
			// grandparent); a server, database, folder or column node starts none.
			if(node.Parent == null || node.Parent.Parent == null || !(node.Tag is Table))
				return;

			TransferTB cmd = new TransferTB(node.Parent.Parent.Text);
			cmd.TableName = node.Text;
			cmd.Run();
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DatabaseExplorerPanel));
			this.treeView1 = new System.Windows.Forms.TreeView();
			this.imageListExplorer = new System.Windows.Forms.ImageList(this.components);
			this.linkLabelRefresh = new System.Windows.Forms.LinkLabel();
			this.chkSysObjects = new System.Windows.Forms.CheckBox();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.propertiesPanel = new ExplorerPropertiesPanel();
			this.SuspendLayout();
			// 
			// treeView1
			// 
			this.treeView1.AllowDrop = true;
			this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeView1.HideSelection = false;
			this.treeView1.ImageIndex = -1;
			this.treeView1.Location = new System.Drawing.Point(0, 16);
			this.treeView1.Name = "treeView1";
			this.treeView1.SelectedImageIndex = -1;
			this.treeView1.Size = new System.Drawing.Size(232, 164);
			this.treeView1.TabIndex = 0;
			this.treeView1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.treeView1_KeyDown);
			this.treeView1.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.HandleExpandNode);
			this.treeView1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.treeView1_MouseUp);
			this.treeView1.DoubleClick += new System.EventHandler(this.treeView1_DoubleClick);
			this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
			this.treeView1.DragEnter += new System.Windows.Forms.DragEventHandler(this.treeView1_DragEnter);
			this.treeView1.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.treeView1_ItemDrag);
			this.treeView1.DragDrop += new System.Windows.Forms.DragEventHandler(this.treeView1_DragDrop);
			// 
			// imageListExplorer
			// 
			this.imageListExplorer.ImageSize = new System.Drawing.Size(16, 16);
			this.imageListExplorer.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListExplorer.ImageStream")));
			this.imageListExplorer.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// linkLabelRefresh
			// 
			this.linkLabelRefresh.Dock = System.Windows.Forms.DockStyle.Top;
			this.linkLabelRefresh.Location = new System.Drawing.Point(0, 0);
			this.linkLabelRefresh.Name = "linkLabelRefresh";
			this.linkLabelRefresh.Size = new System.Drawing.Size(232, 16);
			this.linkLabelRefresh.TabIndex = 1;
			this.linkLabelRefresh.TabStop = true;
			this.linkLabelRefresh.Text = "Refresh";
			this.linkLabelRefresh.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelRefresh_LinkClicked);
			// 
			// chkSysObjects
			// 
			this.chkSysObjects.Location = new System.Drawing.Point(56, 0);
			this.chkSysObjects.Name = "chkSysObjects";
			this.chkSysObjects.Size = new System.Drawing.Size(120, 16);
			this.chkSysObjects.TabIndex = 2;
			this.chkSysObjects.Text = "Show Sys Objects";
			this.chkSysObjects.CheckedChanged += new System.EventHandler(this.chkSysObjects_CheckedChanged);
			// 
			// splitter1
			// 
			this.splitter1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.splitter1.Location = new System.Drawing.Point(0, 180);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(232, 4);
			this.splitter1.TabIndex = 4;
			this.splitter1.TabStop = false;
			// 
			// propertiesPanel
			// 
			this.propertiesPanel.AllowColumnReorder = true;
			this.propertiesPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.propertiesPanel.FullRowSelect = true;
			this.propertiesPanel.GridLines = true;
			this.propertiesPanel.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.propertiesPanel.Location = new System.Drawing.Point(0, 184);
			this.propertiesPanel.Name = "propertiesPanel";
			this.propertiesPanel.Size = new System.Drawing.Size(232, 192);
			this.propertiesPanel.SmallImageList = this.imageListExplorer;
			this.propertiesPanel.TabIndex = 0;
			this.propertiesPanel.View = System.Windows.Forms.View.Details;
			// 
			// DatabaseExplorerPanel
			// 
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Controls.Add(this.treeView1);
			this.Controls.Add(this.splitter1);
			this.Controls.Add(this.propertiesPanel);
			this.Controls.Add(this.chkSysObjects);
			this.Controls.Add(this.linkLabelRefresh);
			this.Name = "DatabaseExplorerPanel";
			this.Size = new System.Drawing.Size(232, 376);
			this.ResumeLayout(false);

		}
		#endregion

		private void linkLabelRefresh_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			RefreshData();
		}

		private void treeView1_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			// Programmatic selection, such as the one in ExpandToRememberedNode, reports
			// TreeViewAction.Unknown and is not remembered; only user selections are.
			if(e.Action != TreeViewAction.Unknown)
			{
				RememberNode(e.Node.FullPath);
			}

			if(e.Node.Tag is SchemaObject)
			{
				ShowProperties((SchemaObject)e.Node.Tag);
			}
			else
			{
				ShowProperties((object)null);
			}
		}

		/// <summary>
		/// Does nothing without a session; otherwise it adds the path on a server's first use and
		/// overwrites it after that.
		/// </summary>
		private void RememberNode(string nodePath)
		{
			if(Engine.Instance.ActiveSession != null)
			{
				if(rememberedNodes[Engine.Instance.ActiveSession.ServerName] == null)
				{
					rememberedNodes.Add(Engine.Instance.ActiveSession.ServerName, nodePath);
				}
				else
				{
					rememberedNodes[Engine.Instance.ActiveSession.ServerName] = nodePath;
				}
			}
		}

		private void treeView1_DoubleClick(object sender, System.EventArgs e)
		{
			TreeView tv = (TreeView)sender;

			// Stops when nothing is selected or the server root is double-clicked, since both need
			// a database name from an ancestor.
			if(tv.SelectedNode == null || tv.SelectedNode.Parent == null)
				return;

			if(tv.SelectedNode.Tag is Table || tv.SelectedNode.Tag is View)
			{
				// Opens the first 50 rows of the table or view in its database.
				new OpenTable(tv.SelectedNode.Text, tv.SelectedNode.Parent.Parent.Text, 50).Run();
			}
			else if(tv.SelectedNode.Parent.Text == "Procedures")
			{
				// Procedure nodes are recognised by their parent folder's text, not by their Tag.
				new OpenSP(tv.SelectedNode.Text, tv.SelectedNode.Parent.Parent.Text).Run();
			}
		}

		/// <summary>
		/// Returns null when this server has no remembered path yet. It reads ActiveSession without
		/// a null check, so it is only called while a session exists.
		/// </summary>
		private string rememberedNode
		{
			get
			{
				return (string)rememberedNodes[Engine.Instance.ActiveSession.ServerName];
			}
		}

		/// <summary>
		/// The system-object filters apply when nodes are built, so the whole tree is rebuilt.
		/// </summary>
		private void chkSysObjects_CheckedChanged(object sender, System.EventArgs e)
		{
			RefreshData();
		}

		private void treeView1_KeyDown(object sender, KeyEventArgs e)
		{
		}
	}
}
