/*
 * Saves the active statement's current result table as XML. The table is copied into a fresh
 * DataSet, and DataSet.GetXml writes its rows, without a schema, to a file chosen in a save
 * dialog.
 */
using System.Windows.Forms;
using System.IO;
using System.Data;

namespace SqlBuddy.App.Commands
{
	public class SaveGridAsXML : Command
	{
		public SaveGridAsXML()
		{
		}

		public override void Run()
		{
			DoSave();
		}
		private void DoSave()
		{
			string fileName = GetFileNameFromUser();
			if (fileName != "")
			{
				using (StreamWriter writer = new StreamWriter(fileName))
				{
					DataSet data = new DataSet();
					// A DataTable can belong to only one DataSet, and Tables.Add throws
					// ArgumentException for a table that already belongs to another one; adding a
					// Copy avoids this.
					DataTable table = Engine.Instance.ActiveSession.ActiveStatement.LastResults.ActiveDataTable;

					// We MUST copy this, otherwise weirds things happen!
					data.Tables.Add(table.Copy());
					writer.Write(data.GetXml());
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
		private string GetFileNameFromUser()
		{
			SaveFileDialog dlg = new SaveFileDialog();
			dlg.InitialDirectory = @"c:\";
			dlg.RestoreDirectory = true;
			dlg.AddExtension = true;
			dlg.Filter = "XML Files (*.xml)|*.xml| All Files (*.*)|*.*";
			dlg.FileName = "myresults.xml";
			
			DialogResult result = dlg.ShowDialog();
			if (result == DialogResult.Cancel)
				return "";

			return dlg.FileName;
		}


	}
}
