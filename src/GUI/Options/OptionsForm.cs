/*
 * Options dialog whose panels are built once and live as long as the form. The constructor loads
 * every panel from the settings, links list entry i to _panels[i] by position, and picks the
 * starting panel. Choosing an entry swaps that panel into the host. OK walks all panels, shown or
 * not, storing each tagged value before saving the settings once.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SqlBuddy.App;

namespace SqlBuddy.GUI.Options
{
	/// <summary>
	/// Options dialog: panel names on the left, the chosen panel on the right. Each control whose
	/// Tag names a setting is loaded from and, on OK, stored to that setting.
	/// </summary>
	public class OptionsForm : Form
	{
		private ListBox _panelList = new ListBox();
		private Panel _host = new Panel();
		/// <summary>
		/// The order must match the list names added in the constructor, since both are looked up
		/// by the same index.
		/// </summary>
		private Control[] _panels = new Control[] { new ViewOptionsPanel(), new SourceControlOptionsPanel() };

		public OptionsForm() : this(null)
		{
		}

		/// <summary>
		/// Opens on the panel whose list name or control name matches (any case); else on the first.
		/// </summary>
		public OptionsForm(string panelName)
		{
			Text = "Options";
			ClientSize = new Size(560, 260);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MaximizeBox = MinimizeBox = false;
			_panelList.SetBounds(8, 8, 140, 210);
			_panelList.Items.AddRange(new object[] { "View", "Source Control" });
			_panelList.SelectedIndexChanged += new EventHandler(PanelChosen);
			_host.SetBounds(156, 8, 396, 210);
			Controls.Add(_panelList);
			Controls.Add(_host);
			Button ok = AddButton("OK", 392, DialogResult.OK);
			ok.Click += new EventHandler(Store);
			AcceptButton = ok;
			CancelButton = AddButton("Cancel", 472, DialogResult.Cancel);
			for (int i = 0; i < _panels.Length; i++)
			{
				_panels[i].Dock = DockStyle.Fill;
				LoadValues(_panels[i]);
				string listName = (string)_panelList.Items[i];
				// If the name matches more than one panel, the later one wins, since each match
				// overwrites SelectedIndex.
				if (panelName != null && (string.Compare(panelName, listName, true) == 0 || string.Compare(panelName, _panels[i].Name, true) == 0))
				{
					_panelList.SelectedIndex = i;
				}
			}
			if (_panelList.SelectedIndex < 0)
			{
				// Setting SelectedIndex raises SelectedIndexChanged, attached above, which is what
				// first puts a panel into the host.
				_panelList.SelectedIndex = 0;
			}
		}

		private Button AddButton(string text, int left, DialogResult result)
		{
			Button b = new Button();
			b.Text = text;
			b.DialogResult = result;
			b.SetBounds(left, 226, 80, 26);
			Controls.Add(b);
			return b;
		}

		private void PanelChosen(object sender, EventArgs e)
		{
			// Clear takes the old panel out without disposing it, so panels are reused. A panel
			// outside the host is not a child of the form, which is why Dispose frees all of them
			// itself.
			_host.Controls.Clear();
			_host.Controls.Add(_panels[_panelList.SelectedIndex]);
		}

		/// <summary>
		/// Check boxes hold "true"/"false"; a combo's first item stands for "" (none).
		/// </summary>
		private void LoadValues(Control parent)
		{
			Settings settings = Engine.Instance.AppSettings;
			foreach (Control c in parent.Controls)
			{
				// A control without a string Tag is searched as a container. The children of a
				// tagged control are not searched.
				string name = c.Tag as string;
				if (name == null)
				{
					LoadValues(c);
				}
				else if (c is CheckBox)
				{
					((CheckBox)c).Checked = settings.GetValue(name, "false") == "true";
				}
				else if (c is ComboBox)
				{
					ComboBox combo = (ComboBox)c;
					// A stored value missing from the items makes IndexOf return -1, which
					// Math.Max turns into 0, the none entry.
					combo.SelectedIndex = Math.Max(0, combo.Items.IndexOf(settings.GetValue(name, "")));
				}
				else
				{
					c.Text = settings.GetValue(name, "");
				}
			}
		}

		private void StoreValues(Control parent)
		{
			Settings settings = Engine.Instance.AppSettings;
			foreach (Control c in parent.Controls)
			{
				string name = c.Tag as string;
				if (name == null)
				{
					StoreValues(c);
				}
				else if (c is CheckBox)
				{
					settings.SetValue(name, ((CheckBox)c).Checked ? "true" : "false");
				}
				else if (c is ComboBox)
				{
					ComboBox combo = (ComboBox)c;
					settings.SetValue(name, combo.SelectedIndex <= 0 ? "" : combo.Text);
				}
				else
				{
					settings.SetValue(name, c.Text);
				}
			}
		}

		private void Store(object sender, EventArgs e)
		{
			foreach (Control panel in _panels)
			{
				StoreValues(panel);
			}
			AppStorage.SaveSettings(Engine.Instance.AppSettings);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				foreach (Control panel in _panels)
				{
					panel.Dispose();
				}
			}
			base.Dispose(disposing);
		}
	}
}
