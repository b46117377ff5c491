// Stand-in for Crownwood.Magic.Docking (DotNetMagic's docking manager), written over Windows Forms from
// SqlBuddy's calls: each Content (a control with a title) is docked at an edge of the managed form, inside
// OuterControl (the controls docked before it stay outermost), in a window with a splitter; contents added
// to the same window share it as tabs. No floating, auto-hide or closing of windows.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.Magic.Common;

namespace Crownwood.Magic.Docking
{
	/// <summary>
	/// Where a content is shown.
	/// </summary>
	public enum State
	{
		Floating,
		DockTop,
		DockBottom,
		DockLeft,
		DockRight
	}

	/// <summary>
	/// A control with a title, shown as a tab of a docked WindowContent.
	/// </summary>
	public class Content
	{
		private Control _control;
		private string _title;
		private Size _displaySize = new Size(200, 150);
		private Size _floatingSize = new Size(200, 150);
		private ImageList _imageList;
		private int _imageIndex = -1;
		internal WindowContent _window;
		internal Crownwood.Magic.Controls.TabPage _page;

		public Content(Control control, string title)
		{
			_control = control;
			_title = title;
		}

		public Control Control
		{
			get { return _control; }
		}

		public string Title
		{
			get { return _title; }
		}

		/// <summary>
		/// Docked size: the width of a left/right window, the height of a top/bottom one.
		/// </summary>
		public Size DisplaySize
		{
			get { return _displaySize; }
			set
			{
				_displaySize = value;
				if (_window != null)
					_window.ApplySize(value);
			}
		}

		/// <summary>
		/// Kept only: this stand-in does not float windows.
		/// </summary>
		public Size FloatingSize
		{
			get { return _floatingSize; }
			set { _floatingSize = value; }
		}

		public ImageList ImageList
		{
			get { return _imageList; }
			set { _imageList = value; ApplyImage(); }
		}

		public int ImageIndex
		{
			get { return _imageIndex; }
			set { _imageIndex = value; ApplyImage(); }
		}

		/// <summary>
		/// The docked window whose tabs hold this content; null until it is added to one.
		/// </summary>
		public WindowContent ParentWindowContent
		{
			get { return _window; }
		}

		/// <summary>
		/// True once docked (windows here are never closed); not Control.Visible, which is false
		/// until the form itself is shown.
		/// </summary>
		public bool Visible
		{
			get { return _window != null; }
		}

		/// <summary>
		/// Selects this content's tab in its window.
		/// </summary>
		public void BringToFront()
		{
			if (_window != null)
				_window.Tabs.SelectedTab = _page;
		}

		internal void ApplyImage()
		{
			if (_page == null)
				return;
			if (_imageList != null)
				_window.Tabs.ImageList = _imageList;
			_page.ImageIndex = _imageIndex;
		}
	}

	/// <summary>
	/// The contents a DockingManager knows.
	/// </summary>
	public class ContentCollection : CollectionBase
	{
		public Content Add(Control control, string title)
		{
			Content c = new Content(control, title);
			List.Add(c);
			return c;
		}

		public Content this[int index]
		{
			get { return (Content) List[index]; }
		}
	}

	/// <summary>
	/// A docked window: a caption with the selected content's title over tabs, one per content.
	/// </summary>
	public class WindowContent : Panel
	{
		internal Crownwood.Magic.Controls.TabControl Tabs = new Crownwood.Magic.Controls.TabControl();
		internal Splitter Splitter = new Splitter();
		private Label _caption = new Label();

		internal WindowContent(DockStyle dock)
		{
			Dock = dock;
			Splitter.Dock = dock;
			_caption.Dock = DockStyle.Top;
			_caption.Height = 18;
			_caption.BackColor = SystemColors.ActiveCaption;
			_caption.ForeColor = SystemColors.ActiveCaptionText;
			_caption.TextAlign = ContentAlignment.MiddleLeft;
			Tabs.Dock = DockStyle.Fill;
			Tabs.Alignment = TabAlignment.Bottom;
			Tabs.SelectedIndexChanged += new EventHandler(OnSelected);
			Controls.Add(Tabs);
			Controls.Add(_caption);
		}

		internal void Add(Content c)
		{
			c._window = this;
			c._page = new Crownwood.Magic.Controls.TabPage(c.Title, c.Control);
			Tabs.TabPages.Add(c._page);
			c.ApplyImage();
			OnSelected(this, EventArgs.Empty);
		}

		internal void ApplySize(Size size)
		{
			if (Dock == DockStyle.Left || Dock == DockStyle.Right)
				Width = size.Width;
			else
				Height = size.Height;
		}

		private void OnSelected(object sender, EventArgs e)
		{
			_caption.Text = Tabs.SelectedTab == null ? "" : Tabs.SelectedTab.Text;
		}
	}

	/// <summary>
	/// Docks contents at the edges of a form, inside its OuterControl.
	/// </summary>
	public class DockingManager
	{
		private ContainerControl _container;
		private Control _outerControl;
		private ContentCollection _contents = new ContentCollection();

		public DockingManager(ContainerControl container, VisualStyle style)
		{
			_container = container;
		}

		/// <summary>
		/// The innermost control that docked windows must stay inside of (e.g. a toolbar).
		/// </summary>
		public Control OuterControl
		{
			get { return _outerControl; }
			set { _outerControl = value; }
		}

		public ContentCollection Contents
		{
			get { return _contents; }
		}

		/// <summary>
		/// Docks the content in a new window at the state's edge.
		/// </summary>
		public void AddContentWithState(Content c, State state)
		{
			DockStyle dock = state == State.DockTop ? DockStyle.Top : state == State.DockBottom ? DockStyle.Bottom
				: state == State.DockRight ? DockStyle.Right : DockStyle.Left;
			WindowContent w = new WindowContent(dock);
			w.ApplySize(c.DisplaySize);
			w.Add(c);
			// Windows Forms docks children from the last index down: the window goes just inside
			// OuterControl, and its splitter just inside the window.
			Control.ControlCollection controls = _container.Controls;
			controls.Add(w);
			if (_outerControl != null && controls.Contains(_outerControl))
				controls.SetChildIndex(w, controls.GetChildIndex(_outerControl));
			controls.Add(w.Splitter);
			controls.SetChildIndex(w.Splitter, controls.GetChildIndex(w));
		}

		/// <summary>
		/// Adds the content as another tab of an existing window.
		/// </summary>
		public void AddContentToWindowContent(Content c, WindowContent w)
		{
			w.Add(c);
		}
	}
}
