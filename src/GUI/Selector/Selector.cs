/*
 * A borderless, always-on-top popup form that shows one HelperList at a time in a single-column
 * ListView and reports user actions through events instead of acting on them. The arrow keys and
 * the header buttons ask for the next or previous list, and Escape, Delete and the cancel image
 * ask for dismissal. Enter, Space, Tab, period, a double-click or the OK image signal a final
 * selection, and typed characters are passed on and swallowed. The owner fills the view with
 * UseList, places it with SetLocation and moves the selection with JumpTo or JumpToAndConfirm. The
 * form hides itself when it loses activation.
 */
namespace SqlBuddy.GUI.Selector
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;

	public delegate void NotificationHandler();
	public delegate void KeyPressHandler( char keyPressed );

    public class ObjectSelector : System.Windows.Forms.Form
    {
		/// <summary>
		/// Each event is raised only when it has a subscriber; with none, the key or click that
		/// would raise it does nothing here.
		/// </summary>
		public event NotificationHandler UserRequestedNextList;
		public event NotificationHandler UserRequestedPreviousList;
		public event NotificationHandler UserRequestedDismiss;
		public event NotificationHandler UserMadeFinalSelection;
		public event KeyPressHandler UserPressedKey;
		public event NotificationHandler UserPressedBackSpace;

		#region Designer Generated Code

        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
		{ 
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ObjectSelector));
			this.panel1 = new System.Windows.Forms.Panel();
			this.labelListName = new System.Windows.Forms.Label();
			this.buttonNext = new System.Windows.Forms.Button();
			this.buttonPrevious = new System.Windows.Forms.Button();
			this.panelBottom = new System.Windows.Forms.Panel();
			this.pictureBoxCancel = new System.Windows.Forms.PictureBox();
			this.pictureBoxOk = new System.Windows.Forms.PictureBox();
			this.panel3 = new System.Windows.Forms.Panel();
			this.itemList = new System.Windows.Forms.ListView();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.panel1.SuspendLayout();
			this.panelBottom.SuspendLayout();
			this.panel3.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
			this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.labelListName,
																				 this.buttonNext,
																				 this.buttonPrevious});
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(282, 16);
			this.panel1.TabIndex = 3;
			// 
			// labelListName
			// 
			this.labelListName.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
			this.labelListName.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelListName.ForeColor = System.Drawing.Color.Gray;
			this.labelListName.Location = new System.Drawing.Point(16, 0);
			this.labelListName.Name = "labelListName";
			this.labelListName.Size = new System.Drawing.Size(250, 16);
			this.labelListName.TabIndex = 5;
			this.labelListName.Text = "Label";
			this.labelListName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// buttonNext
			// 
			this.buttonNext.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
			this.buttonNext.Dock = System.Windows.Forms.DockStyle.Right;
			this.buttonNext.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonNext.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
			this.buttonNext.Image = ((System.Drawing.Image)(resources.GetObject("buttonNext.Image")));
			this.buttonNext.Location = new System.Drawing.Point(266, 0);
			this.buttonNext.Name = "buttonNext";
			this.buttonNext.Size = new System.Drawing.Size(16, 16);
			this.buttonNext.TabIndex = 4;
			this.buttonNext.TabStop = false;
			this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
			// 
			// buttonPrevious
			// 
			this.buttonPrevious.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
			this.buttonPrevious.Dock = System.Windows.Forms.DockStyle.Left;
			this.buttonPrevious.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonPrevious.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
			this.buttonPrevious.Image = ((System.Drawing.Image)(resources.GetObject("buttonPrevious.Image")));
			this.buttonPrevious.Location = new System.Drawing.Point(0, 0);
			this.buttonPrevious.Name = "buttonPrevious";
			this.buttonPrevious.Size = new System.Drawing.Size(16, 16);
			this.buttonPrevious.TabIndex = 3;
			this.buttonPrevious.TabStop = false;
			this.buttonPrevious.Click += new System.EventHandler(this.buttonPrevious_Click);
			// 
			// panelBottom
			// 
			this.panelBottom.BackColor = System.Drawing.Color.White;
			this.panelBottom.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                      this.pictureBoxCancel,
                                                                                      this.pictureBoxOk});
			this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelBottom.Location = new System.Drawing.Point(0, 102);
			this.panelBottom.Name = "panelBottom";
			this.panelBottom.Size = new System.Drawing.Size(282, 20);
			this.panelBottom.TabIndex = 4;
			// 
			// pictureBoxCancel
			// 
			this.pictureBoxCancel.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxCancel.Image")));
			this.pictureBoxCancel.Location = new System.Drawing.Point(18, 4);
			this.pictureBoxCancel.Name = "pictureBoxCancel";
			this.pictureBoxCancel.Size = new System.Drawing.Size(16, 15);
			this.pictureBoxCancel.TabIndex = 1;
			this.pictureBoxCancel.TabStop = false;
			this.pictureBoxCancel.Click += new System.EventHandler(this.pictureBoxCancel_Click);
			// 
			// pictureBoxOk
			// 
			this.pictureBoxOk.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxOk.Image")));
			this.pictureBoxOk.Location = new System.Drawing.Point(4, 4);
			this.pictureBoxOk.Name = "pictureBoxOk";
			this.pictureBoxOk.Size = new System.Drawing.Size(16, 15);
			this.pictureBoxOk.TabIndex = 0;
			this.pictureBoxOk.TabStop = false;
			this.pictureBoxOk.Click += new System.EventHandler(this.pictureBoxOk_Click);
			// 
			// panel3
			// 
			this.panel3.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.itemList});
			this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel3.Location = new System.Drawing.Point(0, 16);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(282, 86);
			this.panel3.TabIndex = 5;
			// 
			// itemList
			// 
			this.itemList.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.itemList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.itemList.FullRowSelect = true;
			this.itemList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.itemList.Location = new System.Drawing.Point(0, 0);
			this.itemList.Name = "itemList";
			this.itemList.Size = new System.Drawing.Size(282, 86);
			this.itemList.SmallImageList = this.imageList1;
			this.itemList.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.itemList.TabIndex = 0;
			this.itemList.View = System.Windows.Forms.View.Details;
			this.itemList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listView1_KeyDown);
			this.itemList.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.itemList_KeyPress);
			this.itemList.DoubleClick += new System.EventHandler(this.itemList_DoubleClick);
			this.itemList.MouseHover += new System.EventHandler(this.itemList_MouseHover);
			this.itemList.SelectedIndexChanged += new System.EventHandler(this.itemList_SelectedIndexChanged);
			// 
			// imageList1
			// 
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// ObjectSelector
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.ClientSize = new System.Drawing.Size(282, 122);
			this.ControlBox = false;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.panel3,
																		  this.panel1,
																		  this.panelBottom});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ObjectSelector";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.TopMost = true;
			this.Click += new System.EventHandler(this.buttonNext_Click);
			this.Load += new System.EventHandler(this.ObjectSelector_Load);
			this.VisibleChanged += new System.EventHandler(this.ObjectSelector_VisibleChanged);
			this.Deactivate += new System.EventHandler(this.ObjectSelector_Deactivate);
			this.panel1.ResumeLayout(false);
			this.panelBottom.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		public ObjectSelector()
		{
            InitializeComponent();
			
		    // Manual placement makes the form honour the Location set by SetLocation when it is
		    // shown.
		    this.StartPosition = FormStartPosition.Manual;
			// Details view shows no item text without a column, so one column is added that is 15
			// pixels narrower than the list (267 at the design width of 282).
			this.itemList.Columns.Add("items", itemList.Width - 15, HorizontalAlignment.Left);
			this.itemList.Scrollable = true;
		}

	
		/// <summary>
		/// The height ends at 150 whatever the item count.
		/// </summary>
		public void ResizeToList()
		{
			if (itemList.Items.Count < 20)
			{
				this.Height = 150;
			}
			else
			{
				this.Height = 150;
			}
			this.Location = new Point(Location.X, Location.Y);
		}

        protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
            base.Dispose( disposing );
        }

        #region Form Elements
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label labelListName;
        private System.Windows.Forms.Button buttonNext;
        private System.Windows.Forms.Button buttonPrevious;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.PictureBox pictureBoxCancel;
        private System.Windows.Forms.PictureBox pictureBoxOk;
        private System.Windows.Forms.Panel panelBottom;
        private System.Windows.Forms.ListView itemList;
        private System.Windows.Forms.ImageList imageList1;
        #endregion

        #region Events
		/// <summary>
		/// Escape or Delete and Backspace are tested on their own; after them only one of Left,
		/// Right or the confirm keys can fire. Backspace, Left and Right are marked handled only
		/// when a subscriber exists, otherwise the ListView still processes them.
		/// </summary>
		private void listView1_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			System.Console.WriteLine(e.KeyCode); 

			if (e.KeyCode == Keys.Escape || e.KeyCode == Keys.Delete)
			{
				if (UserRequestedDismiss != null)
				{
					UserRequestedDismiss();
				}
			}

			if (e.KeyCode == Keys.Back)
			{
				if (UserPressedBackSpace != null)
				{
					UserPressedBackSpace();
					e.Handled = true;
				}

			}

			if (e.KeyCode == Keys.Left)
			{
				if (UserRequestedPreviousList != null)
				{
					UserRequestedPreviousList();
					e.Handled = true;
				}
			}
			else if (e.KeyCode == Keys.Right)
			{
				if (UserRequestedNextList != null)
				{
					UserRequestedNextList();
					e.Handled = true;
				}

			}
			else if (e.KeyCode == Keys.OemPeriod || e.KeyCode == Keys.Enter || e.KeyCode == Keys.Space || e.KeyCode == Keys.Tab)
			{
				if (UserMadeFinalSelection != null)
				{
					UserMadeFinalSelection();
				}
			}

		}

		/// <summary>
		/// Replaces all rows with the item names and keeps aList for tooltips, mapping image index
		/// -1 to image 0. Because Sorting is Ascending, row positions in the view can differ from
		/// the order in aList.
		/// </summary>
		public void UseList(HelperList aList, string name)
		{
			itemList.Items.Clear();
		    _myList = aList;
			
			foreach (HelperListItem item in aList.GetItems())
			{
				if (item.ImageIndex == -1)
				{
					itemList.Items.Add(item.Name, 0);
				}
				else
				{
					itemList.Items.Add(item.Name, item.ImageIndex);
				}
			}

			labelListName.Text = name;
			ResizeToList();
		}

		private void buttonPrevious_Click(object sender, System.EventArgs e)
		{
			if (UserRequestedPreviousList != null)
			{
				UserRequestedPreviousList();
				itemList.Select();
			}
		}

		private void buttonNext_Click(object sender, System.EventArgs e)
		{
			if (UserRequestedNextList != null)
			{
				UserRequestedNextList();
				itemList.Select();
			}
		}

		public void SetLocation(int x, int y)
		{
			// Places the form 15 pixels below the given point, so (100, 200) puts its top-left
			// corner at (100, 215).
			this.Location = new Point(x, y + 15);
		}


		private void itemList_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (UserPressedKey != null)
			{
				UserPressedKey(e.KeyChar);
			}
			// Set even with no subscriber, so typed characters never reach the ListView's own
			// type-ahead search.
			e.Handled = true;
		}

		private void itemList_DoubleClick(object sender, System.EventArgs e)
		{
			if (UserMadeFinalSelection != null)
			{
				UserMadeFinalSelection();
			}
		}

		/// <summary>
		/// Text of the lowest selected index, or an empty string when nothing is selected.
		/// </summary>
		public string SelectedItem
		{
			get
			{
                if (this.itemList.SelectedIndices.Count > 0)
                {
                    return this.itemList.Items[this.itemList.SelectedIndices[0]].Text;
                }
                else
                {
                    return "";
                }
			}
		}
        
		/// <summary>
		/// Builds a new ArrayList of the selected rows' texts on each call.
		/// </summary>
		public ArrayList SelectedItemsAsStrings
		{
			get 
            {
                ArrayList selectedItems = new ArrayList();
                
                foreach (ListViewItem item in this.itemList.SelectedItems)
                {
                    selectedItems.Add(item.Text);
                }

                return selectedItems;
			}
		}

		public void DisableNavigationButtons()
		{
			this.buttonNext.Visible = false;
            this.buttonPrevious.Visible = false;
		}

		public void EnableNavigationButtons()
		{
			this.buttonNext.Visible = true;
			this.buttonPrevious.Visible = true;
		}

		/// <summary>
		/// Case-insensitive prefix search that clears the selection, then selects, focuses and
		/// scrolls to the first matching row. With no match the selection is left unchanged, and an
		/// empty jumpString matches row 0. For example rows Customers and Orders with "or" select
		/// row 1.
		/// </summary>
		public void JumpTo(string jumpString)
		{
			// Tracks the index of the current row, since foreach supplies no index.
			int match = 0;

			foreach (ListViewItem item in itemList.Items)
			{
				if (item.Text.ToLower().StartsWith(jumpString.ToLower()))
				{
					itemList.SelectedItems.Clear();
					itemList.Items[match].Selected = true;
					itemList.Items[match].Focused = true;
					itemList.EnsureVisible(match);
					break;
				}

				match ++;
			}
		}

		/// <summary>
		/// Selects the first match and confirms only when exactly one row matches. With no match
		/// row 0 is selected. An empty list is left as it is.
		/// </summary>
		public void JumpToAndConfirm(string jumpString)
		{
			if (itemList.Items.Count == 0)
				return;

			int index = 0;
			int foundItem = 0;
			int matchCount = 0;

			// For example rows Orders, OrderLines and Users with "ord" give foundItem 0 and
			// matchCount 2, so row 0 is selected without confirming, while "u" matches once and
			// confirms Users.
			foreach (ListViewItem item in itemList.Items)
			{
				if (item.Text.ToLower().StartsWith(jumpString.ToLower()))
				{
					if (matchCount == 0)
					{
						foundItem = index;
					}

					matchCount ++;
				}

				index ++;
			}

			itemList.SelectedItems.Clear();
			itemList.Items[foundItem].Selected = true;

			if (matchCount == 1)
			{
				if (UserMadeFinalSelection != null)
				{
					UserMadeFinalSelection();
				}
			}
		}

		private void ObjectSelector_Deactivate(object sender, System.EventArgs e)
		{
			// Hides without raising UserRequestedDismiss, so clicking outside the popup closes it
			// without telling the owner.
			this.Hide();
		}

		#endregion

		private void itemList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ShowBottomPanelIfNecessary();
		}

		/// <summary>
		/// The OK and cancel strip is shown only while more than one row is selected.
		/// </summary>
		private void ShowBottomPanelIfNecessary() 
		{
			if (itemList.SelectedItems.Count > 1)
			{
                this.panelBottom.Dock = DockStyle.Bottom;
                this.panelBottom.Show();
			} 
			else
			{
                panelBottom.Dock = DockStyle.None;
                this.panelBottom.Hide();
			}
		}

		private void ObjectSelector_Load(object sender, System.EventArgs e)
		{
			// Gives the ListView focus on first load so its key handlers receive input.
			itemList.Select();
		}

		/// <summary>
		/// The list last passed to UseList; null before the first call.
		/// </summary>
		HelperList _myList;
		ToolTip _tool = new ToolTip();

		private void itemList_MouseHover(object sender, System.EventArgs e)
		{
			int index = -1;
			
			if (index > -1)
			{
				_tool.SetToolTip(itemList, ((HelperListItem) _myList.GetItems()[index]).Annotation);
			}
			else
			{
				_tool.SetToolTip(itemList, "");
			}
		}

		private void pictureBoxOk_Click(object sender, System.EventArgs e)
		{
			if (UserMadeFinalSelection!= null)
			{
				UserMadeFinalSelection();
			}
		}

		private void pictureBoxCancel_Click(object sender, System.EventArgs e)
		{
			if (UserRequestedDismiss != null)
			{
				UserRequestedDismiss();
			}
		}

		private void ObjectSelector_VisibleChanged(object sender, System.EventArgs e)
		{
			// Re-checks the strip each time visibility changes, so it matches the selection when
			// the popup reappears.
			ShowBottomPanelIfNecessary();
		}
    }
}
