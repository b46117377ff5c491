using System;
using System.Windows.Forms;
using Crownwood.Magic.Docking;
using SqlBuddy.GUI.SessionUI;

namespace SqlBuddy.GUI.Util
{
	/// <summary>
	/// Session windows as tabs of a tab control filling the form inside its bars and pads. A tab is
	/// titled with its control's Text and removed when its session window raises AfterClosed.
	/// </summary>
	public class TabbedDocumentWindowLayout : IDocumentWindowLayout
	{
		private Form _form;
		private Crownwood.Magic.Controls.TabControl _tabs;

		public TabbedDocumentWindowLayout(DockingManager manager, Form form)
		{
			_form = form;
		}

		public void ShowWindow(Control control, string name, BorderStyle border)
		{
			if (_tabs == null)
			{
				_tabs = new Crownwood.Magic.Controls.TabControl();
				_tabs.Dock = DockStyle.Fill;
				_tabs.SelectedIndexChanged += new EventHandler(OnSelected);
				_form.Controls.Add(_tabs);
				// First in the z-order is docked last, so the tabs fill what the bars and pads leave.
				_tabs.BringToFront();
			}
			UserControl uc = control as UserControl;
			if (uc != null)
				uc.BorderStyle = border;
			Crownwood.Magic.Controls.TabPage page = new Crownwood.Magic.Controls.TabPage(control.Text == "" ? name : control.Text, control);
			control.TextChanged += new EventHandler(OnTitleChanged);
			SessionForm2 session = control as SessionForm2;
			if (session != null)
				session.AfterClosed += new EventHandler(OnClosed);
			_tabs.TabPages.Add(page);
			_tabs.Visible = true;
			Select(page);
		}

		public void ShowNextWindow(Crownwood.Magic.Controls.TabPage current, bool forward)
		{
			if (_tabs == null || _tabs.TabPages.Count == 0)
				return;
			int count = _tabs.TabPages.Count;
			int i = current == null ? _tabs.SelectedIndex : _tabs.TabPages.IndexOf(current);
			Select(_tabs.TabPages[((i + (forward ? 1 : -1)) % count + count) % count]);
		}

		private void Select(TabPage page)
		{
			_tabs.SelectedTab = page;
			// Focus entering the session window makes its session the active one.
			((Crownwood.Magic.Controls.TabPage) page).Control.Select();
		}

		private void OnSelected(object sender, EventArgs e)
		{
			if (_tabs.SelectedTab != null)
				((Crownwood.Magic.Controls.TabPage) _tabs.SelectedTab).Control.Select();
		}

		private Crownwood.Magic.Controls.TabPage PageOf(object control)
		{
			foreach (Crownwood.Magic.Controls.TabPage page in _tabs.TabPages)
			{
				if (page.Control == control)
					return page;
			}
			return null;
		}

		private void OnTitleChanged(object sender, EventArgs e)
		{
			Crownwood.Magic.Controls.TabPage page = PageOf(sender);
			if (page != null)
				page.Text = ((Control) sender).Text;
		}

		private void OnClosed(object sender, EventArgs e)
		{
			((Control) sender).TextChanged -= new EventHandler(OnTitleChanged);
			Crownwood.Magic.Controls.TabPage page = PageOf(sender);
			if (page != null)
			{
				// A neighbour of the selected page is selected first, so it shows and its session becomes the active one.
				int i = _tabs.TabPages.IndexOf(page);
				if (_tabs.SelectedTab == page && _tabs.TabPages.Count > 1)
					Select(_tabs.TabPages[i == 0 ? 1 : i - 1]);
				_tabs.TabPages.Remove(page);
				page.Dispose();
			}
			_tabs.Visible = _tabs.TabPages.Count > 0;
		}
	}
}
