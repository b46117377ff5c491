namespace SqlBuddy.GUI
{
	#region Using Directives

	using System;
	using System.IO;
	using System.Collections;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	using Crownwood.Magic.Docking;
	using Crownwood.Magic.Common;
	using Crownwood.Magic.Menus;

	using SqlBuddy.App;
	using SqlBuddy.GUI.Util;
	using SqlBuddy.App.Commands;
	using SqlBuddy.GUI.NavigationPanel;

	#endregion

	public class MainForm : Form
	{
		#region Constants
		/// <summary>
		/// These are Win32 values: the system-menu close command and the system-command window
		/// message.
		/// </summary>
		public const int SC_CLOSE = 0xF060;
		public const int WM_SYSCOMMAND = 0x0112;	// Window message 	
		#endregion

		#region Member Vars
		
		// The designer required components	container
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ComboBox comboBoxDatabases;
		private System.Windows.Forms.Panel panelDbCombo;
		private System.Windows.Forms.PictureBox pictureBoxIcons;
		private System.Windows.Forms.ImageList imageListIcons;

		// Tool bar and its container
		private CommandBar		_toolBar;
		private ReBar			_rebar;

		// Window manager for pads and documents
		public WindowManager	Controller;
		
		// MainForm singleton instance
		private static MainForm	_instance;
		
		// Docking Manager Component
		private DockingManager	_dockingManager;
		private Content			_dbExplorerContent;

		// per dock State, the first pad window placed on that side
		private Hashtable		_contentByPosition = new Hashtable();

		// Main menu control
		private Crownwood.Magic.Menus.MenuControl _mainMenuControl = null;

		// FileServices instance
		private SqlBuddy.App.FileServices _fileServices;

		#endregion

		#region Constructors
		public MainForm()
		{
			// The window manager and the singleton are set before InitializeComponent, so code
			// reached through MainForm.Instance during construction already finds the form.
			Controller		= new WindowManager(this);
			_instance		= this;
			
			InitializeComponent();
			
			_fileServices = (SqlBuddy.App.FileServices) SqlBuddy.App.ServiceManager.Instance.GetService( typeof(SqlBuddy.App.FileServices) );
			
			// Create the main menu	bar
			RebuildMainMenu();

			// create the ReBar command bar
			BuildReBar();

			// Add the MenuControl to the form
			this.Controls.Add(_mainMenuControl);
			
			// Tell the DockingManager about the REBar it must not use for docking purposes
			Controller.SetOuterControl(_rebar);
			
			// Tell the menuBar about the MDI container
			_mainMenuControl.MdiContainer = this;
			
			// do this last because it uses the toolbar and the main menu
			Engine.Instance.OnEngineChanged		+= new NotificationHandler(RefreshReBar);
			Engine.Instance.OnSessionSwitched	+= new NotificationHandler(RefreshReBar);
			// Nothing has fired yet, so one explicit refresh brings the toolbar and menu in line
			// with the engine's current state.
			RefreshReBar();

		}
		#endregion

		#region Methods

		#region Main Menu
		/// <summary>
		/// This method can refresh the main menu
		/// </summary>
		public void RebuildMainMenu()
		{
			// When this is called off the UI thread, the rebuild is queued onto the form's thread
			// and this call returns before the menu is rebuilt.
			if (this.InvokeRequired)
			{
				this.BeginInvoke( new NotificationHandler(RebuildMainMenu) );
				return;
			}
			
			// Make sure no old menu is lingering on
			if( !this.Controls.Contains(_mainMenuControl) )
			{
				_mainMenuControl = new Crownwood.Magic.Menus.MenuControl();
				this.Controls.Add(_mainMenuControl);
			}
			// The same MenuControl is refilled on each call. A new one is created only when the
			// old one is no longer on the form.
			Menus.MenuBuilder.FillMainManu(_mainMenuControl);			
		}
		#endregion

		#region Instance Property

		/// <summary>
		/// This will return a singleton handle to the MainForm Window
		/// </summary>
		public static MainForm Instance
		{
			get { return _instance; }
		}
		#endregion

		#region Dispose
		protected override void Dispose( bool disposing )
		{
			if(disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainForm));
			this.comboBoxDatabases = new System.Windows.Forms.ComboBox();
			this.panelDbCombo = new System.Windows.Forms.Panel();
			this.pictureBoxIcons = new System.Windows.Forms.PictureBox();
			this.imageListIcons = new System.Windows.Forms.ImageList(this.components);
			this.panelDbCombo.SuspendLayout();
			this.SuspendLayout();
			// 
			// comboBoxDatabases
			// 
			this.comboBoxDatabases.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxDatabases.Location = new System.Drawing.Point(8, 2);
			this.comboBoxDatabases.Name = "comboBoxDatabases";
			this.comboBoxDatabases.Size = new System.Drawing.Size(144, 21);
			this.comboBoxDatabases.TabIndex = 3;
			this.comboBoxDatabases.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.comboBoxDatabases_KeyPress);
			this.comboBoxDatabases.SelectionChangeCommitted += new System.EventHandler(this.comboBoxDatabases_SelectionChangeCommitted);
			// 
			// panelDbCombo
			// 
			this.panelDbCombo.Controls.Add(this.comboBoxDatabases);
			this.panelDbCombo.Location = new System.Drawing.Point(336, 0);
			this.panelDbCombo.Name = "panelDbCombo";
			this.panelDbCombo.Size = new System.Drawing.Size(232, 24);
			this.panelDbCombo.TabIndex = 5;
			// 
			// pictureBoxIcons
			// 
			this.pictureBoxIcons.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxIcons.Image")));
			this.pictureBoxIcons.Location = new System.Drawing.Point(16, 376);
			this.pictureBoxIcons.Name = "pictureBoxIcons";
			this.pictureBoxIcons.Size = new System.Drawing.Size(688, 24);
			this.pictureBoxIcons.TabIndex = 7;
			this.pictureBoxIcons.TabStop = false;
			this.pictureBoxIcons.Visible = false;
			// 
			// imageListIcons
			// 
			this.imageListIcons.ImageSize = new System.Drawing.Size(16, 16);
			this.imageListIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListIcons.ImageStream")));
			this.imageListIcons.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// MainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(832, 457);
			this.Controls.Add(this.pictureBoxIcons);
			this.Controls.Add(this.panelDbCombo);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.IsMdiContainer = true;
			this.Name = "MainForm";
			this.Text = "SQL Buddy";
			this.panelDbCombo.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Re-Bar
		private void BuildReBar()
		{
			// static - global to the app
			Images.Init(this.pictureBoxIcons);

			// tool bar
			_toolBar = new CommandBar( CommandBarStyle.ToolBar );
			
			_rebar = new ReBar();

			_toolBar.Items.Add( new CommandBarItem(Images.Open, "Open Session", new System.EventHandler(this.HandleToolbarEvent)) );
			_toolBar.Items.Add( new CommandBarItem(Images.OpenFavourite, "Open Default Session", new System.EventHandler(this.HandleToolbarEvent)) );
			_toolBar.Items.Add( new CommandBarItem(Images.New, "New Session", new System.EventHandler(this.HandleToolbarEvent)) );
			_toolBar.Items.Add( new CommandBarItem(CommandBarItemStyle.Separator) );

			_toolBar.Items.Add( new CommandBarItem(Images.OpenDocument, "Load Statement From File", new System.EventHandler(this.HandleToolbarEvent)) );
			_toolBar.Items.Add( new CommandBarItem(Images.Save, "Save Statement to File", new System.EventHandler(this.HandleToolbarEvent)) );

			_toolBar.Items.Add( new CommandBarItem(CommandBarItemStyle.Separator) );
			_toolBar.Items.Add( new CommandBarItem(Images.Back, "Back", new System.EventHandler(this.HandleToolbarEvent)) );
			_toolBar.Items.Add( new CommandBarItem(Images.Forward, "Next", new System.EventHandler(this.HandleToolbarEvent)) );

			_toolBar.Items.Add( new CommandBarItem(CommandBarItemStyle.Separator) );
			_toolBar.Items.Add( new CommandBarItem(Images.Execute, "Execute Statement", new System.EventHandler(this.HandleToolbarEvent)) );
			_toolBar.Items.Add( new CommandBarItem(Images.StopExecution, "Stop Execution", new System.EventHandler(this.HandleToolbarEvent)) );

			_toolBar.Items.Add( new CommandBarItem(Images.Search, "Inspect Selected", new System.EventHandler(this.HandleToolbarEvent)) );
			_rebar.Controls.Add( panelDbCombo );	// the database combo sits in the tool bar's row, right of its buttons
			_rebar.Bands.Add( _toolBar	);
			this.Controls.Add( _rebar );
		}
		
		/// <summary>
		/// checks the engine state, the active session and whatnot then sets toolbar button enabled/disabled
		/// </summary>
		public void RefreshReBar()
		{
			// The menu is rebuilt on every engine or session change, so menu items follow the same
			// state as the toolbar.
			RebuildMainMenu();

			SetBackButtonState( Engine.Instance.ActiveSession != null && Engine.Instance.ActiveSession.CanMoveBack );
			SetNextButtonState( Engine.Instance.ActiveSession != null && Engine.Instance.ActiveSession.CanMoveNext );
			// Session-related buttons need an active session that is not Running. They stay
			// enabled in any other state, Idle included.
			SetSessionRelevantControlState( Engine.Instance.ActiveSession != null && Engine.Instance.ActiveSession.State != SqlBuddy.App.Session.SessionState.Running );
			SetNewSessionWindowButtonState( Engine.Instance.ActiveSession != null );
			// Stop is enabled only while the session is Running, and Execute only while it is
			// Idle. In any other state both are disabled.
			EnableToolbarItem( "Stop Execution", Engine.Instance.ActiveSession != null && Engine.Instance.ActiveSession.State == SqlBuddy.App.Session.SessionState.Running );
			EnableToolbarItem( "Execute Statement", Engine.Instance.ActiveSession != null && Engine.Instance.ActiveSession.State == SqlBuddy.App.Session.SessionState.Idle );
			// An empty default connection name disables the default-session button.
			SetOpenDefaultSessionButtonState( Engine.Instance.AppSettings.DefaultConnectionName != "" );

			// populate the databases selection
			if( Engine.Instance.ActiveSession != null && Engine.Instance.ActiveSession.DataDictionary != null )
			{
				// The database list is rebuilt on every refresh. The selection follows the
				// session's DatabaseName, and if that name is not in the list, no entry is
				// selected.
				PopulateDatabasesForCurrentSession( Engine.Instance.ActiveSession.DataDictionary.Databases, Engine.Instance.ActiveSession.DatabaseName );
				SetDatabaseComboEnabled( true );
			}
			else
				SetDatabaseComboEnabled( false );

		}

		/// <summary>
		/// enables a toolbar item given the item text
		/// </summary>
		/// <param name="name">the text of the toolbar button</param>
		/// <param name="yesNo">do we set it to enabled or disabled</param>
		private void EnableToolbarItem( string name, bool yesNo )
		{
			// Only the first item whose text matches is changed. A name that matches no item
			// changes nothing and raises no error.
			foreach( CommandBarItem item in _toolBar.Items )
			{
				if( item.Text == name )
				{
					item.Enabled = yesNo;
					break;
				}
			}
		}

		/// <summary>
		/// SqlBuddy ToolBar buttons dispatch this event.
		/// </summary>
		/// <param name="o">The button that raised the event.</param>
		/// <param name="e">Standard Event Args.</param>
		public void HandleToolbarEvent(System.Object o, System.EventArgs e) 
		{
			CommandBarItem item = (CommandBarItem) o;
		
			// Dispatch is keyed on the button text. These strings must match the ones given in
			// BuildReBar and passed to EnableToolbarItem exactly, including case. Renaming a
			// button here alone sends it to the default branch.
			switch (item.Text)
			{
				case	"Execute Statement":
					new ExecuteSql(false).Run();
					break;
				case "Stop Execution":
					new StopExecution().Run();
					break;
				case	"Open Session":
					new NewSession().Run();
					break;
				case	"Next":
					new StatementHistoryNext().Run();
					break;
				case	"Back":
					new StatementHistoryBack().Run();
					break;
				case	"New Session":
					// New Session builds the new session from the active one, so it is refused
					// when no session is open.
					if( Engine.Instance.ActiveSession != null )
						new NewSession(Engine.Instance.ActiveSession).Run();
					else
						MessageBox.Show("Error. Creating a new session this way requires an active session to be open already.");
					break;
				case	"Inspect Selected":
					new InspectObject().Run();
					break;
				case	"Load Statement From File":
					new LoadStatementFromFile().Run();
					// Load and Save go through command objects, so the toolbar holds no file state
					// of its own.
					break;
				case	"Save Statement to File":
					new SaveStatmentToFile().Run();
					break;
				case	"Open Default Session":
					new AutoLogin().Run();
					break;
				default:
					MessageBox.Show (this, "Unknown button command: " + item.Text);
					break;
			}
		}
		
		private void comboBoxDatabases_SelectionChangeCommitted(object sender, System.EventArgs e)
		{
			// Committing a choice writes it straight into the active session. Without an active
			// session the choice is not stored anywhere.
			if( Engine.Instance.ActiveSession != null )
				Engine.Instance.ActiveSession.DatabaseName = SelectedDatabase;
		}

		private void comboBoxDatabases_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			int i = 0;
			foreach( string item in comboBoxDatabases.Items )
			{
				// Both the item name and the typed character are lowercased. The first item that
				// starts with that character is selected.
				if( item.ToLower().StartsWith( e.KeyChar.ToString().ToLower() ) )
				{
					comboBoxDatabases.SelectedIndex = i;
					break;
				}
				i++;
			}
		}

		#endregion

		#region Re-Bar Properties for enabling/disabling items
		/// <summary>
		/// The database to use when executing/inspecting database schema
		/// </summary>
		private string SelectedDatabase 
		{
			get
			{ 
				return (string)comboBoxDatabases.Items[comboBoxDatabases.SelectedIndex];
			}
		}
		#endregion

		#region Re-Bar Methods for enabling/disabling buttons on the ReBar 
		/// <summary>
		/// A method to set wether the database combo box is enabled or not
		/// </summary>
		/// <param name="isEnabled">Sets comboBoxDatabases.Enabled to true/false</param>
		public void SetDatabaseComboEnabled( bool isEnabled )
		{
			comboBoxDatabases.Enabled = isEnabled;
		}
		/// <summary>
		/// A method to set whether the back button is enabled or not
		/// </summary>
		/// <param name="isEnabled">Sets the Back button's Enabled to true/false</param>
		public void SetBackButtonState( bool isEnabled )
		{
			EnableToolbarItem( "Back", isEnabled );
		}
		/// <summary>
		/// A method to set whether the next button is enabled or not
		/// </summary>
		/// <param name="isEnabled">Sets the Next button's Enabled to true/false</param>
		public void SetNextButtonState( bool isEnabled )
		{
			EnableToolbarItem( "Next", isEnabled );
		}
		/// <summary>
		/// A method to set whether all the session-raleavent buttons on the re bar are enabled or not.
		/// </summary>
		/// <param name="isEnabled">sets New Statement, Inspect Selected, Load and Save to enabled or not.</param>
		public void SetSessionRelevantControlState( bool isEnabled )
		{
			EnableToolbarItem( "New Statement", isEnabled );
			EnableToolbarItem( "Inspect Selected", isEnabled );
			EnableToolbarItem( "Load Statement From File", isEnabled );
			EnableToolbarItem( "Save Statement to File", isEnabled );
		}
		/// <summary>
		/// A method to set whether the open default session button is enabled or not
		/// </summary>
		/// <param name="isEnabled">Sets the Open Default Session button's Enabled to true/false</param>
		public void SetOpenDefaultSessionButtonState( bool isEnabled )
		{
			EnableToolbarItem( "Open Default Session", isEnabled );			
		}
		/// <summary>
		/// A Method to set whether the new session button is enabled or not
		/// </summary>
		/// <param name="isEnabled">Sets the New Session button to enabled or not.</param>
		public void SetNewSessionWindowButtonState( bool isEnabled )
		{
			EnableToolbarItem( "New Session", isEnabled );
		}
		#endregion

		#region Methods related to Menu Items
		/// <summary>
		/// This method is an event handler for Recent statement menu clicks
		/// </summary>
		/// <param name="sender">MenuItem instance</param>
		/// <param name="e">Stock Event Arguments</param>
		private void OnRecentStatementClicked(object sender, EventArgs e)
		{

			// Recent-statement items with empty text are ignored, and any other text is used as
			// the file to load.
			if( ((MenuItem)sender).Text != "" )
			{
				new LoadStatementFromFile( ((MenuItem)sender).Text ).Run();
			}
		}	
	
		/// <summary>
		/// Add databases to the database combo
		/// </summary>
		/// <param name="databases">the list of db names</param>
		/// <param name="selectedDatabase">string contianing database to show as selected</param>
		public void PopulateDatabasesForCurrentSession( IList databases, string selectedDatabase )
		{
			comboBoxDatabases.Items.Clear();
			
			foreach( string db in databases )
			{
				comboBoxDatabases.Items.Add( db );
				if( selectedDatabase == db )
					comboBoxDatabases.SelectedIndex = comboBoxDatabases.Items.Count - 1;
			}

			//set combo with to accomodate database names no matter how long they are
			Graphics g	= comboBoxDatabases.CreateGraphics();
			float maxW	= 0;

			foreach( object db in comboBoxDatabases.Items )	
			{

				float w		= g.MeasureString( db.ToString(), comboBoxDatabases.Font ).Width;
				if( w	> maxW )
					maxW	= w;
			}

			g.Dispose();
			// The combo is sized to the widest measured name plus 20 pixels. For example, a widest
			// name of 130.6 truncates to 130 and gives a width of 150. An empty list gives 20.
			comboBoxDatabases.Width = (int)maxW + 20;
		}

		#endregion

		#region Pad Methods

		
		#region ShowFileExplorer
		public void ShowFileExplorer() 
		{
			SnippetLibraryForm snippetLibrary = new SnippetLibraryForm();
			// ShowPadWindow may return null, so the icon is set only when a content was returned.
			Content content			= Controller.ShowPadWindow(snippetLibrary, "Files", State.DockLeft);
			if( content != null )
			{
				content.ImageList		= _fileServices.AllIcons;
				content.ImageIndex		= _fileServices.IndexOf("folder");
			}

		}

		#endregion

		#region ShowSessionList
		public void ShowSessionList() 
		{
			SessionSelector sessions	= new SessionSelector();
			Content content				= Controller.ShowPadWindow(sessions, "Sessions", State.DockLeft);
			if( content != null )
			{
				content.ImageList		= _fileServices.AllIcons;
				content.ImageIndex		= _fileServices.IndexOf("sql");
			}
		}

		#endregion

		#region ShowNotePad
		public void ShowNotePad() 
		{
			// The note pad is a plain RichTextBox with a fixed-width font that accepts tabs. Its
			// text is not saved anywhere by this form.
			RichTextBox	np				= new RichTextBox();
			np.BorderStyle				= BorderStyle.FixedSingle;
			np.AcceptsTab				= true;
			np.Font						= new Font("Courier New", 9);
			Content content				= Controller.ShowPadWindow( np, "Note Pad", State.DockBottom);
			
			if( content != null )
			{
				content.ImageList		= _fileServices.AllIcons;
				content.ImageIndex		= _fileServices.IndexOf("newstatement");
			}

		}

		#endregion

		#endregion Pad Methods

		#region WndProc - Close Window confirmation

		/// <summary>
		/// WndProc is extended here to allow our MainForm to intercept the SC_CLOSE window message
		/// and in fact close the app only if the user presses "Yes" when asked if he or she really
		/// wants to close the app.
		/// </summary>
		/// <param name="m">previous window message</param>
		protected override void WndProc(ref Message m)
		{
			// Only the close system command starts CloseApplication. base.WndProc runs afterwards
			// in every case, so the message is still passed on to the default handling.
			if(m.Msg == WM_SYSCOMMAND && m.WParam.ToInt32() == SC_CLOSE )
			{
				new CloseApplication().Run();
			}
			base.WndProc (ref m);
		}

		#endregion

		#endregion

		#region Database Explorer
		public void ShowDatabseExplorer()
		{
			Content content			= Controller.ShowPadWindow(new DatabaseExplorerPanel(), "Database Explorer", State.DockLeft);
			// The content is kept so RefreshContent can later reach the explorer panel.
			_dbExplorerContent		= content;
			if( content != null )
			{
				content.ImageList		= _fileServices.AllIcons;
				content.ImageIndex		= _fileServices.IndexOf("db");
				// Docked and floating sizes are both set to 200 by 200, so the explorer opens at
				// the same size either way.
				content.DisplaySize		= new Size(200,200);
				content.FloatingSize	= new Size(200,200);
			}
		}

		/// <summary>
		/// This will programatically "click" the "refresh" button
		/// </summary>
		public void RefreshContent()
		{
			// Until ShowDatabseExplorer has stored the explorer content there is nothing to refresh.
			if( _dbExplorerContent == null )
				return;
			((DatabaseExplorerPanel)_dbExplorerContent.Control).RefreshData();
		}
		#endregion

		#region Positioning system for docking windows

		private void PositionPad(Content c, State where)
		{

			// _contentByPosition holds, per dock State, the first pad window placed on that side. When
			// there is none yet, or it has been hidden, the new content opens a fresh docked
			// window and becomes the new reference.
			if( _contentByPosition[where] == null || !((Content)_contentByPosition[where]).Visible )
			{
				// add the first window on that side
				_dockingManager.AddContentWithState(c, where);
				_contentByPosition[where] = c;
			}
			else 
			{
				// subsequent times we add them to that side's window
				_dockingManager.AddContentToWindowContent(c, ((Content)_contentByPosition[where]).ParentWindowContent);
				// Later pads join the referenced window as extra tabs and are brought to the
				// front.
				c.BringToFront();
			}
		}	
		#endregion
	}

	#region Images - local static class

	/// <summary>
	/// local static class - contains Image and ImageStrip references to be used by the Main Menu
	/// and Tool Bar
	/// </summary>
	class Images
	{
		#region Static Methods
		/// <summary>
		/// Copies into a local static structure
		/// </summary>
		/// <param name="imageStrip">the invisible PictureBox holding the icons</param>
		public static void Init(PictureBox imageStrip)
		{
			Bitmap bm		= new Bitmap(imageStrip.Image);
			// The icon strip is one row of square icons, so its height is the side of each icon
			// and the width divided by the height gives the count. For example, a 656-wide,
			// 16-high strip yields 41 icons. Any remainder narrower than one icon is dropped. The
			// properties below read up to index 40, so the strip must hold at least 41 icons.
			int imageCount	= bm.Width / bm.Height;
			images			= new Image[imageCount];

			Rectangle rect	= new Rectangle(0, 0, bm.Height, bm.Height);
			for (int i = 0; i < imageCount; i++)
			{
				// Each square is cloned out of the strip into its own bitmap, with the strip's
				// pixel format kept, and the cut window then moves right by one icon width.
				images[i]	= bm.Clone(rect, bm.PixelFormat); 
				rect.X     += bm.Height;
			}
		}

		#endregion 

		#region Instance Properties
		/// <summary>
		/// Each property is tied to a fixed position in the strip, so inserting or reordering icons
		/// in the resource shifts every property after that point.
		/// </summary>
		public static Image New 
		{
			get { return images[0];	}
		}
		public static Image Open 
		{
			get { return images[1];	}
		}
		public static Image Save 
		{
			get { return images[2];	}
		}
		public static Image Cut 
		{
			get { return images[3];	}
		}
		public static Image Copy 
		{
			get { return images[4];	}
		}
		public static Image Paste 
		{
			get { return images[5];	}
		}
		public static Image Delete 
		{
			get { return images[6];	}
		}
		public static Image Properties 
		{
			get { return images[7];	}
		}
		public static Image Undo 
		{
			get { return images[8];	}
		}
		public static Image Redo 
		{
			get { return images[9];	}
		}
		public static Image Preview 
		{
			get { return images[10];	}
		}
		public static Image Print 
		{
			get { return images[11];	}
		}
		public static Image Search 
		{
			get { return images[12];	}
		}
		public static Image ReSearch 
		{
			get { return images[13];	}
		}
		public static Image Help 
		{
			get { return images[14];	}
		}
		public static Image ZoomIn 
		{
			get { return images[15];	}
		}
		public static Image ZoomOut 
		{
			get { return images[16];	}
		}
		public static Image Back 
		{
			get { return images[17];	}
		}
		public static Image Forward 
		{
			get { return images[18];	}
		}
		public static Image Favorites 
		{
			get { return images[19];	}
		}
		public static Image AddToFavorites 
		{
			get { return images[20];	}
		}
		public static Image Stop 
		{
			get { return images[21];	}
		}
		public static Image Refresh 
		{
			get { return images[22];	}
		}
		public static Image Home 
		{
			get { return images[23];	}
		}
		public static Image Edit 
		{
			get { return images[24];	}
		}
		public static Image Tools 
		{
			get { return images[25];	}
		}
		public static Image Tiles 
		{
			get { return images[26];	}
		}
		public static Image Icons 
		{
			get { return images[27];	}
		}
		public static Image List 
		{
			get { return images[28];	}
		}
		public static Image Details 
		{
			get { return images[29];	}
		}
		public static Image Pane 
		{
			get { return images[30];	}
		}
		public static Image Culture 
		{
			get { return images[31];	}
		}
		public static Image Languages 
		{
			get { return images[32];	}
		}
		public static Image History 
		{
			get { return images[33];	}
		}
		public static Image Mail 
		{
			get { return images[34];	}
		}
		public static Image Parent 
		{
			get { return images[35];	}
		}
		public static Image FolderProperties 
		{
			get { return images[36];	}
		}
		public static Image Execute
		{
			get { return images[37];	}
		}
		public static Image OpenDocument
		{
			get { return images[38];	}
		}
		public static Image OpenFavourite
		{
			get { return images[39];	}
		}
		public static Image StopExecution
		{
			get { return images[40];	}
		}

		#endregion
		#region members
		// this holds the image array
		static Image[] images		= null;

		public static PictureBox ImageStrip = null;
		#endregion
	}

	#endregion

}
