/*
 * A user control that lays out three image boxes and four labels (Server, File, Database,
 * CaretInfo) in two rows; the images are loaded from the control's resources in
 * InitializeComponent, and the labels carry no text until other code sets it.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using SqlBuddy.App;

namespace SqlBuddy.GUI.SessionUI
{
	public class SessionInfoPanel : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.PictureBox pictureBox2;
		private System.Windows.Forms.PictureBox pictureBox3;
		/// <summary>
		/// The four labels are public, so owners write their Text directly instead of going through
		/// the panel.
		/// </summary>
		public System.Windows.Forms.Label Server;
		public System.Windows.Forms.Label File;
		public System.Windows.Forms.Label Database;
		public System.Windows.Forms.Label CaretInfo;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public SessionInfoPanel()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the managed-dispose path releases the component container; base.Dispose runs in
			// both cases.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof (SessionInfoPanel));
			this.Server = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.File = new System.Windows.Forms.Label();
			this.pictureBox3 = new System.Windows.Forms.PictureBox();
			this.Database = new System.Windows.Forms.Label();
			this.CaretInfo = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// Server
			// 
			this.Server.Location = new System.Drawing.Point(27, 9);
			this.Server.Name = "Server";
			this.Server.Size = new System.Drawing.Size(163, 13);
			this.Server.TabIndex = 0;
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Bitmap)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(5, 6);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(15, 15);
			this.pictureBox1.TabIndex = 1;
			this.pictureBox1.TabStop = false;
			// 
			// pictureBox2
			// 
			this.pictureBox2.Image = ((System.Drawing.Bitmap)(resources.GetObject("pictureBox2.Image")));
			this.pictureBox2.Location = new System.Drawing.Point(188, 6);
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size(15, 15);
			this.pictureBox2.TabIndex = 2;
			this.pictureBox2.TabStop = false;
			// 
			// File
			// 
			this.File.Location = new System.Drawing.Point(205, 7);
			this.File.Name = "File";
			this.File.Size = new System.Drawing.Size(207, 16);
			this.File.TabIndex = 3;
			// 
			// pictureBox3
			// 
			this.pictureBox3.Image = ((System.Drawing.Bitmap)(resources.GetObject("pictureBox3.Image")));
			this.pictureBox3.Location = new System.Drawing.Point(8, 26);
			this.pictureBox3.Name = "pictureBox3";
			this.pictureBox3.Size = new System.Drawing.Size(15, 15);
			this.pictureBox3.TabIndex = 5;
			this.pictureBox3.TabStop = false;
			// 
			// Database
			// 
			this.Database.Location = new System.Drawing.Point(27, 27);
			this.Database.Name = "Database";
			this.Database.Size = new System.Drawing.Size(163, 13);
			this.Database.TabIndex = 4;
			// 
			// CaretInfo
			// 
			this.CaretInfo.Location = new System.Drawing.Point(191, 27);
			this.CaretInfo.Name = "CaretInfo";
			this.CaretInfo.Size = new System.Drawing.Size(200, 16);
			this.CaretInfo.TabIndex = 6;
			// 
			// SessionInfoPanel
			// 
			this.Controls.Add(this.CaretInfo);
			this.Controls.Add(this.pictureBox3);
			this.Controls.Add(this.Database);
			this.Controls.Add(this.File);
			this.Controls.Add(this.pictureBox2);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.Server);
			this.Name = "SessionInfoPanel";
			this.Size = new System.Drawing.Size(608, 48);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
