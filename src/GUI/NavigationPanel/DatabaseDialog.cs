using System;
using System.Drawing;
using System.Windows.Forms;

namespace SqlBuddy.GUI.NavigationPanel
{
	/// <summary>
	/// Common part of the database dialogs: labelled fields in a column, OK and Cancel raising Ok
	/// and Cancelled, shown and hidden by the command that owns the dialog.
	/// </summary>
	public class DatabaseDialog : Form
	{
		public event EventHandler Ok;
		public event EventHandler Cancelled;
		public event EventHandler Updated;
		private int _top = 10;

		protected DatabaseDialog(string title)
		{
			Text = title;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MaximizeBox = MinimizeBox = false;
		}

		protected T AddField<T>(string label, T field) where T : Control
		{
			Label l = new Label();
			l.Text = label;
			l.SetBounds(10, _top + 3, 120, 20);
			field.Name = label;
			field.SetBounds(135, _top, field is CheckBox ? 20 : 330, 22);
			Controls.Add(l);
			Controls.Add(field);
			_top += 30;
			return field;
		}

		protected NumericUpDown AddNumber(string label)
		{
			NumericUpDown n = new NumericUpDown();
			n.Minimum = 1;
			n.Maximum = 1000000;
			return AddField(label, n);
		}

		/// <summary>
		/// Adds OK and Cancel under the fields and sizes the window to them.
		/// </summary>
		protected void AddButtons()
		{
			Button ok = new Button();
			ok.Text = "OK";
			ok.SetBounds(300, _top + 5, 80, 26);
			ok.Click += new EventHandler(OnOk);
			Button cancel = new Button();
			cancel.Text = "Cancel";
			cancel.SetBounds(385, _top + 5, 80, 26);
			cancel.Click += new EventHandler(OnCancelled);
			Controls.Add(ok);
			Controls.Add(cancel);
			AcceptButton = ok;
			CancelButton = cancel;
			ClientSize = new Size(475, _top + 40);
		}

		/// <summary>
		/// An error from the owner's command is shown instead of ending the program.
		/// </summary>
		private void OnOk(object sender, EventArgs e)
		{
			try
			{
				if (Ok != null)
				{
					Ok(this, EventArgs.Empty);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("There were errors: " + ex.Message, Text);
			}
		}

		private void OnCancelled(object sender, EventArgs e)
		{
			if (Cancelled != null)
			{
				Cancelled(this, EventArgs.Empty);
			}
		}

		protected void OnUpdated(object sender, EventArgs e)
		{
			if (Updated != null)
			{
				Updated(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// The user closing the window counts as Cancel: the owner hides it.
		/// </summary>
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (e.CloseReason == CloseReason.UserClosing && Visible && Cancelled != null)
			{
				e.Cancel = true;
				OnCancelled(this, e);
			}
			base.OnFormClosing(e);
		}

		public void DoShow()
		{
			Show(MainForm.Instance);
		}

		public void DoHide()
		{
			Hide();
		}
	}
}
