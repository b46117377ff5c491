/*
 * Small tool window that lists names in a tree. On double-click it inserts the selected node's
 * text into the active session's statement editor and then closes itself.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using SqlBuddy.App;
using System.Collections.Specialized;
using WeifenLuo.WinFormsUI;
using SqlBuddy.App.Commands;

namespace SqlBuddy.GUI
{
	public class ColumnSelectBox : System.Windows.Forms.Form
	{
		private TreeView columnList;
		public ColumnSelectBox()
		{
			InitializeComponent();
			columnList.DoubleClick += new EventHandler(OnListDoubleClick);
		}

		public void Update(string tableName, string prefix, StringCollection columnsList)
		{
			// Clearing first means each call replaces the list, and nodes appear in the
			// collection's order.
			columnList.Nodes.Clear();

			foreach (string s in columnsList)
			{
				columnList.Nodes.Add(s);
			}
		}

		private void OnListDoubleClick(object sender, EventArgs e)
		{
			Session session = Engine.Instance.ActiveSession;


			// SelectedNode can be null when the double-click lands off a node; then nothing is
			// inserted.
			TreeNode node = columnList.SelectedNode;
			if (node == null)
				return;

			compIntellisenseAdd(node,session);
		}


		private void InitializeComponent()
		{
			this.columnList = new System.Windows.Forms.TreeView();
			this.SuspendLayout();
			// 
			// columnList
			// 
			this.columnList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.columnList.ImageIndex = -1;
			this.columnList.Name = "columnList";
			this.columnList.SelectedImageIndex = -1;
			this.columnList.Size = new System.Drawing.Size(114, 199);
			// 
			// ColumnSelectBox
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(114, 199);
			this.Controls.Add(this.columnList);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "ColumnSelectBox";
			this.ResumeLayout(false);

		}

		private void compIntellisenseAdd(TreeNode columnName, Session session)
		{
			// The session is read at click time, so the text goes to whichever statement is active
			// then.
			session.ActiveStatement.Editor.ActiveTextAreaControl.TextArea.InsertString(columnName.Text);
			OnInsertOrDelete();
		}

		private void OnInsertOrDelete()
		{
			this.Close();
		}

	}
}
