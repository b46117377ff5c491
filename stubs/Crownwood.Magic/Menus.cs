// Stand-in for Crownwood.Magic.Menus (DotNetMagic's menus), written over Windows Forms from SqlBuddy's calls:
// MenuControl is a menu bar (a MenuStrip) and PopupMenu a context menu (a ContextMenuStrip), both showing
// MenuCommands (text, image, shortcut, enabled, click, sub-commands; the text "-" is a separator). Changing
// a command or a command collection updates the shown items.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Crownwood.Magic.Menus
{
	/// <summary>
	/// An ordered list of menu commands; raises Changed when altered.
	/// </summary>
	public class MenuCommandCollection : CollectionBase
	{
		public event EventHandler Changed;

		public MenuCommand Add(MenuCommand command)
		{
			List.Add(command);
			return command;
		}

		public MenuCommand this[int index]
		{
			get { return (MenuCommand) List[index]; }
		}

		/// <summary>
		/// Replaces the items made from commands with new ones; others (e.g. a maximised MDI child's
		/// window buttons merged into the bar) stay.
		/// </summary>
		internal void Fill(ToolStripItemCollection items)
		{
			for (int i = items.Count - 1; i >= 0; i--)
			{
				if (items[i].Tag is MenuCommand)
					Dispose(items[i]);
			}
			foreach (MenuCommand c in List)
				items.Add(c.CreateItem());
		}

		/// <summary>
		/// Disposes an item (which takes it off its bar) with its sub-menus: Mono keeps a sub-menu's
		/// window until the sub-menu itself is disposed.
		/// </summary>
		private static void Dispose(ToolStripItem item)
		{
			ToolStripMenuItem menu = item as ToolStripMenuItem;
			if (menu != null)
			{
				for (int i = menu.DropDownItems.Count - 1; i >= 0; i--)
					Dispose(menu.DropDownItems[i]);
				menu.DropDown.Dispose();
			}
			item.Dispose();
		}

		protected override void OnInsertComplete(int index, object value)
		{
			OnChanged();
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			OnChanged();
		}

		protected override void OnClearComplete()
		{
			OnChanged();
		}

		private void OnChanged()
		{
			if (Changed != null)
				Changed(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// One menu entry; with sub-commands it opens a sub-menu.
	/// </summary>
	public class MenuCommand
	{
		private string _text;
		private Image _image;
		private Shortcut _shortcut = Shortcut.None;
		private bool _enabled = true;
		private MenuCommandCollection _commands = new MenuCommandCollection();
		private ToolStripItem _item;

		public event EventHandler Click;
		/// <summary>
		/// Raised just before the sub-menu opens, so its commands can be refilled.
		/// </summary>
		public event EventHandler PopupStart;

		public MenuCommand(string text) : this(text, null, Shortcut.None, null)
		{
		}

		public MenuCommand(string text, EventHandler click) : this(text, null, Shortcut.None, click)
		{
		}

		public MenuCommand(string text, Image image, Shortcut shortcut, EventHandler click)
		{
			_text = text;
			_image = image;
			_shortcut = shortcut;
			if (click != null)
				Click += click;
			_commands.Changed += new EventHandler(OnCommandsChanged);
		}

		public string Text
		{
			get { return _text; }
			set { _text = value; if (_item != null) _item.Text = value; }
		}

		public bool Enabled
		{
			get { return _enabled; }
			set { _enabled = value; if (_item != null) _item.Enabled = value; }
		}

		public Image Image
		{
			get { return _image; }
		}

		public Shortcut Shortcut
		{
			get { return _shortcut; }
		}

		public object Tag;

		public MenuCommandCollection MenuCommands
		{
			get { return _commands; }
		}

		/// <summary>
		/// Raises Click, as choosing the item does.
		/// </summary>
		public void PerformClick()
		{
			if (Click != null)
				Click(this, EventArgs.Empty);
		}

		internal ToolStripItem CreateItem()
		{
			if (_text == "-")
			{
				_item = new ToolStripSeparator();
				_item.Tag = this;
				return _item;
			}
			ToolStripMenuItem mi = new ToolStripMenuItem(_text, _image);
			mi.Tag = this;
			mi.Enabled = _enabled;
			if (_shortcut != Shortcut.None)
				mi.ShortcutKeys = (Keys) _shortcut;
			mi.Click += new EventHandler(OnItemClick);
			mi.DropDownOpening += new EventHandler(OnOpening);
			_item = mi;
			_commands.Fill(mi.DropDownItems);
			return mi;
		}

		private void OnItemClick(object sender, EventArgs e)
		{
			if (_commands.Count == 0)
				PerformClick();
		}

		private void OnOpening(object sender, EventArgs e)
		{
			if (PopupStart != null)
				PopupStart(this, EventArgs.Empty);
		}

		private void OnCommandsChanged(object sender, EventArgs e)
		{
			ToolStripMenuItem mi = _item as ToolStripMenuItem;
			if (mi != null)
				_commands.Fill(mi.DropDownItems);
		}
	}

	/// <summary>
	/// Menu bar of a form, showing its MenuCommands.
	/// </summary>
	public class MenuControl : MenuStrip
	{
		private MenuCommandCollection _commands = new MenuCommandCollection();
		private Form _mdiContainer;

		public MenuControl()
		{
			Dock = DockStyle.Top;
			_commands.Changed += new EventHandler(OnCommandsChanged);
		}

		public MenuCommandCollection MenuCommands
		{
			get { return _commands; }
		}

		/// <summary>
		/// The MDI form whose maximised children's window buttons this bar shows.
		/// </summary>
		public Form MdiContainer
		{
			get { return _mdiContainer; }
			set
			{
				_mdiContainer = value;
				if (value != null)
					value.MainMenuStrip = this;
				// Windows Forms sends a child added again to the back (docked first, so outermost); Mono
				// does not, so a bar already on the container is sent there here.
				if (value != null && Parent == value)
					SendToBack();
			}
		}

		/// <summary>
		/// A menu bar takes its mnemonics with Alt only, so letters typed outside a text box open no menu.
		/// </summary>
		protected override bool ProcessMnemonic(char charCode)
		{
			return (ModifierKeys & Keys.Alt) != 0 && base.ProcessMnemonic(charCode);
		}

		private void OnCommandsChanged(object sender, EventArgs e)
		{
			SuspendLayout();
			_commands.Fill(Items);
			ResumeLayout();
		}
	}

	/// <summary>
	/// Context menu showing its MenuCommands.
	/// </summary>
	public class PopupMenu
	{
		private MenuCommandCollection _commands = new MenuCommandCollection();

		public MenuCommandCollection MenuCommands
		{
			get { return _commands; }
		}

		/// <summary>
		/// Opens the menu at the screen point; a chosen command raises its Click.
		/// </summary>
		public void TrackPopup(Point screenPos)
		{
			ContextMenuStrip strip = new ContextMenuStrip();
			_commands.Fill(strip.Items);
			strip.Show(screenPos);
		}
	}
}
