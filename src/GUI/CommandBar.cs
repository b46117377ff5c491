using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace SqlBuddy.GUI
{
	/// <summary>
	/// Style of a CommandBar; only tool bars are used.
	/// </summary>
	public enum CommandBarStyle
	{
		ToolBar
	}

	/// <summary>
	/// Style of a CommandBarItem made without an image and text.
	/// </summary>
	public enum CommandBarItemStyle
	{
		Separator
	}

	/// <summary>
	/// A tool bar button (its image, its text as tooltip) or a separator. Clicking a button raises its
	/// handler with the item as sender.
	/// </summary>
	public class CommandBarItem
	{
		internal ToolStripItem Item;
		private EventHandler _click;

		public CommandBarItem(Image image, string text, EventHandler click)
		{
			ToolStripButton button = new ToolStripButton(text, image);
			button.DisplayStyle = image == null ? ToolStripItemDisplayStyle.Text : ToolStripItemDisplayStyle.Image;
			button.ToolTipText = text;
			button.Click += new EventHandler(OnClick);
			_click = click;
			Item = button;
		}

		public CommandBarItem(CommandBarItemStyle style)
		{
			Item = new ToolStripSeparator();
		}

		public string Text
		{
			get { return Item.Text; }
		}

		public bool Enabled
		{
			get { return Item.Enabled; }
			set { Item.Enabled = value; }
		}

		private void OnClick(object sender, EventArgs e)
		{
			if (_click != null)
				_click(this, e);
		}
	}

	/// <summary>
	/// The items of a CommandBar, in the order shown.
	/// </summary>
	public class CommandBarItemCollection : CollectionBase
	{
		private ToolStrip _strip;

		internal CommandBarItemCollection(ToolStrip strip)
		{
			_strip = strip;
		}

		public void Add(CommandBarItem item)
		{
			List.Add(item);
			_strip.Items.Add(item.Item);
		}
	}

	/// <summary>
	/// A tool bar: a ToolStrip showing its Items; shown when added to a ReBar.
	/// </summary>
	public class CommandBar
	{
		internal ToolStrip Strip = new ToolStrip();
		private CommandBarItemCollection _items;

		public CommandBar(CommandBarStyle style)
		{
			Strip.GripStyle = ToolStripGripStyle.Hidden;
			Strip.Dock = DockStyle.Top;
			_items = new CommandBarItemCollection(Strip);
		}

		public CommandBarItemCollection Items
		{
			get { return _items; }
		}
	}

	/// <summary>
	/// The bands of a ReBar.
	/// </summary>
	public class CommandBarCollection : CollectionBase
	{
		private ReBar _owner;

		internal CommandBarCollection(ReBar owner)
		{
			_owner = owner;
		}

		public void Add(CommandBar bar)
		{
			List.Add(bar);
			_owner.Controls.Add(bar.Strip);
			_owner.Height = 0;
			foreach (CommandBar b in List)
				_owner.Height += b.Strip.Height;
		}
	}

	/// <summary>
	/// Strip across the top of the form stacking its tool bars (bands).
	/// </summary>
	public class ReBar : Panel
	{
		private CommandBarCollection _bands;

		public ReBar()
		{
			Dock = DockStyle.Top;
			_bands = new CommandBarCollection(this);
		}

		public CommandBarCollection Bands
		{
			get { return _bands; }
		}
	}
}
