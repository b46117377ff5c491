/*
 * A Windows Forms user control with a bold "View Options" title and a "Windows" group box holding
 * two check boxes, each carrying a string in its Tag. A Resize handler keeps the group box 20
 * pixels narrower than the panel.
 */
namespace SqlBuddy.GUI.Options
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	public class ViewOptionsPanel : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.GroupBox groupBoxWindows;
		private System.Windows.Forms.CheckBox checkBoxMaximiseMainOnStartup;
		private System.Windows.Forms.CheckBox checkBoxMaximiseSessionOnStartup;

		private System.ComponentModel.Container components = null;

		public ViewOptionsPanel()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if( components != null ) {
					components.Dispose();
				}
			}

			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{ 
			this.labelTitle = new System.Windows.Forms.Label();
			this.groupBoxWindows = new System.Windows.Forms.GroupBox();
			this.checkBoxMaximiseSessionOnStartup = new System.Windows.Forms.CheckBox();
			this.checkBoxMaximiseMainOnStartup = new System.Windows.Forms.CheckBox();
			this.groupBoxWindows.SuspendLayout();
			this.SuspendLayout();
			// 
			// labelTitle
			// 
			this.labelTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelTitle.Location = new System.Drawing.Point(5, 5);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(264, 11);
			this.labelTitle.TabIndex = 0;
			this.labelTitle.Text = "View Options";
			// 
			// groupBoxWindows
			// 
			this.groupBoxWindows.Controls.AddRange(new System.Windows.Forms.Control[] {
																						  this.checkBoxMaximiseSessionOnStartup,
																						  this.checkBoxMaximiseMainOnStartup});
			this.groupBoxWindows.Location = new System.Drawing.Point(5, 35);
			this.groupBoxWindows.Name = "groupBoxWindows";
			this.groupBoxWindows.Size = new System.Drawing.Size(363, 72);
			this.groupBoxWindows.TabIndex = 1;
			this.groupBoxWindows.TabStop = false;
			this.groupBoxWindows.Text = "Windows";
			// 
			// checkBoxMaximiseSessionOnStartup
			// 
			this.checkBoxMaximiseSessionOnStartup.Location = new System.Drawing.Point(8, 40);
			this.checkBoxMaximiseSessionOnStartup.Name = "checkBoxMaximiseSessionOnStartup";
			this.checkBoxMaximiseSessionOnStartup.Size = new System.Drawing.Size(264, 24);
			this.checkBoxMaximiseSessionOnStartup.TabIndex = 1;
			this.checkBoxMaximiseSessionOnStartup.Tag = "MaximiseSessionWindowOnCreate";
			this.checkBoxMaximiseSessionOnStartup.Text = "Maximise Session Window on Startup";
			// 
			// checkBoxMaximiseMainOnStartup
			// 
			this.checkBoxMaximiseMainOnStartup.Location = new System.Drawing.Point(8, 16);
			this.checkBoxMaximiseMainOnStartup.Name = "checkBoxMaximiseMainOnStartup";
			this.checkBoxMaximiseMainOnStartup.Size = new System.Drawing.Size(256, 24);
			this.checkBoxMaximiseMainOnStartup.TabIndex = 0;
			this.checkBoxMaximiseMainOnStartup.Tag = "MaximiseMainWindowOnStartup";
			this.checkBoxMaximiseMainOnStartup.Text = "Maximise Main Window On Startup";
			// 
			// ViewOptionsPanel
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.groupBoxWindows,
																		  this.labelTitle});
			this.Name = "ViewOptionsPanel";
			this.Size = new System.Drawing.Size(376, 176);
			this.Resize += new EventHandler(ViewOptionsPanel_Resize);
			this.groupBoxWindows.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		private void ViewOptionsPanel_Resize(object sender, System.EventArgs e)
		{
			// Only the width follows the panel, for example a 376-wide panel gives a 356-wide
			// group box; the height stays 72.
			this.groupBoxWindows.Width = this.Width - 20;
		}
	}
}
