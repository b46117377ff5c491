using System;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.Magic.Docking;
using SqlBuddy.GUI.SessionUI;

namespace SqlBuddy.GUI.Util
{
	/// <summary>
	/// Session windows as MDI child forms of the main form, titled with their control's Text; a child is
	/// closed when its session window raises AfterClosed.
	/// </summary>
	public class MdiDocumentWindowLayout : IDocumentWindowLayout
	{
		private Form _form;

		public MdiDocumentWindowLayout(DockingManager manager, Form form)
		{
			_form = form;
		}

		public void ShowWindow(Control control, string name, BorderStyle border)
		{
			Form child = new Form();
			child.MdiParent = _form;
			child.Text = control.Text == "" ? name : control.Text;
			child.Icon = _form.Icon;
			child.Size = new Size(_form.ClientSize.Width * 2 / 3, _form.ClientSize.Height * 2 / 3);
			UserControl uc = control as UserControl;
			if (uc != null)
				uc.BorderStyle = border;
			control.Dock = DockStyle.Fill;
			child.Controls.Add(control);
			control.TextChanged += delegate { child.Text = control.Text; };
			SessionForm2 session = control as SessionForm2;
			if (session != null)
				session.AfterClosed += delegate { CloseLater(child); };
			child.Show();
		}

		public void ShowNextWindow(Crownwood.Magic.Controls.TabPage current, bool forward)
		{
			Form[] children = _form.MdiChildren;
			if (children.Length == 0)
				return;
			int i = Array.IndexOf(children, _form.ActiveMdiChild);
			int count = children.Length;
			children[((i + (forward ? 1 : -1)) % count + count) % count].Activate();
		}

		/// <summary>
		/// AfterClosed may come while the child is itself closing, so the close is queued.
		/// </summary>
		private void CloseLater(Form child)
		{
			MethodInvoker close = delegate
			{
				if (!child.IsDisposed)
					child.Close();
			};
			if (_form.IsHandleCreated)
				_form.BeginInvoke(close);
			else
				close();
		}
	}
}
