/*
 * Writes the active statement's current result table to an HTML file chosen in a save dialog, with
 * HtmlDataSetConverter producing the markup.
 */
using System;
using System.Windows.Forms;
using System.IO;

using SqlBuddy.App;

namespace SqlBuddy.App.Commands
{
	public class SaveGridAsHTML : Command
	{
		public SaveGridAsHTML()
		{
		}

		public override void Run()
		{
			DoSave();
		}
		private void DoSave()
		{
			string fileName = GetFileNameFromUser();
			// StreamWriter(path) creates the file or overwrites an existing one.
			if (fileName != "")
			{
				// The writer is closed even if conversion throws.
				using (StreamWriter writer = new StreamWriter(fileName))
				{
					writer.Write(new HtmlDataSetConverter().Convert(Engine.Instance.ActiveSession.ActiveStatement.LastResults.ActiveDataTable));
				}
			}
		}
		public override bool IsAvailable
		{
			get
			{
				return Engine.Instance.ActiveDataTable != null;
			}
		}
		/// <summary>
		/// Only Cancel gives an empty string, which DoSave treats as no file. The dialog proposes
		/// myresults.html, and AddExtension appends the filter's extension when the typed name has
		/// none.
		/// </summary>
		private string GetFileNameFromUser()
		{
			SaveFileDialog dlg = new SaveFileDialog();
			dlg.InitialDirectory = @"c:\";
			dlg.RestoreDirectory = true;
			dlg.AddExtension = true;
			dlg.Filter = "HTML Files (*.html)|*.html| All Files (*.*)|*.*";
			dlg.FileName = "myresults.html";

			DialogResult result = dlg.ShowDialog();
			if (result == DialogResult.Cancel)
				return "";

			return dlg.FileName;
		}
	}
}
