/*
 * A tool-window form filled by an outlook bar with five numbered headers. "1 Notes" hosts a
 * one-item ListView, "3 Database Explorer" hosts a new DatabaseExplorerPanel, and the others are
 * added without a control. The first header is selected when the form is built.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace SqlBuddy.GUI.NavigationPanel
{
	public class NavPanelForm : System.Windows.Forms.Form
	{
		private OutlookBar outlookBar1;
		private System.Windows.Forms.TreeView treeView1;
		DatabaseExplorerPanel _dbExplorerPanel;
		private System.ComponentModel.Container components = null;

		public NavPanelForm()
		{
			InitializeComponent();
			InitialiseOutlookBar();
		}

		public void InitialiseOutlookBar()
		{
			ListView notes = new ListView();
			notes.Items.Add("Hello");
			// Building the panel here subscribes it to session switches and fills it for the
			// current session.
			_dbExplorerPanel = new DatabaseExplorerPanel();

			outlookBar1.AddHeader("1 Notes", notes);
			outlookBar1.AddHeader("2 History Ring");
			outlookBar1.AddHeader("3 Database Explorer", _dbExplorerPanel);
			outlookBar1.AddHeader("4 Sql Suggestions");
			outlookBar1.AddHeader("5 Library");
			// Opens on "1 Notes" rather than the explorer.
			outlookBar1.SelectHeader(0);
			outlookBar1.Refresh();
			this.outlookBar1.Show();

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only disposes the designer container; the outlook bar and its hosted panels are
			// disposed with the form's controls.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.outlookBar1 = new OutlookBar();
			this.treeView1 = new System.Windows.Forms.TreeView();
			this.SuspendLayout();
			// 
			// outlookBar1
			// 
			this.outlookBar1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.outlookBar1.Location = new System.Drawing.Point(0, 0);
			this.outlookBar1.Name = "outlookBar1";
			this.outlookBar1.Size = new System.Drawing.Size(136, 408);
			this.outlookBar1.TabIndex = 0;
			// 
			// treeView1
			// 
			this.treeView1.ImageIndex = -1;
			this.treeView1.Location = new System.Drawing.Point(8, 8);
			this.treeView1.Name = "treeView1";
			this.treeView1.SelectedImageIndex = -1;
			this.treeView1.TabIndex = 1;
			// 
			// NavPanelForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(136, 408);
			this.Controls.Add(this.outlookBar1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Name = "NavPanelForm";
			this.Text = "NavPanelForm";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
