/*
 * Opens the options dialog modally over the main window, starting on a named panel when one was
 * passed to the constructor.
 */
using System.Windows.Forms;
using SqlBuddy.GUI;
using SqlBuddy.GUI.Options;

namespace SqlBuddy.App.Commands
{
	public class ShowOptionsForm : Command
	{
		private string _defaultPanel = null;
		#region Constructors
		public ShowOptionsForm()
		{
		}

		public ShowOptionsForm(string defaultPanel)
		{
			_defaultPanel = defaultPanel;
		}
		#endregion

		public override void Run()
		{
			OptionsForm form;
			// A null panel means none was named, so the parameterless constructor is used.
			if (_defaultPanel == null)
			{
				form = new OptionsForm();
			}
			else
			{
				form = new OptionsForm(_defaultPanel);
			}
			form.ShowDialog(MainForm.Instance);
		}
		public override bool IsAvailable
		{
			get
			{
				return true;
			}
		}
	}
}
