/*
 * Copies the active statement's last result table to the clipboard as DataSet XML.
 */
using System.Windows.Forms;
using System.Data;

namespace SqlBuddy.App.Commands
{
	/// <summary>
	/// Summary description for CopyGridAsXML.
	/// </summary>
	public class CopyGridAsXML : Command
	{
        public override void Run()
        {

            DataSet ds = new DataSet();
            DataTable t = Engine.Instance.ActiveSession.ActiveStatement.LastResults.ActiveDataTable;
            // A copy is added because a DataTable can belong to only one DataSet. Adding the
            // original would fail if it already belongs to one.
            ds.Tables.Add(t.Copy());
            Clipboard.SetDataObject(ds.GetXml());
        }

        public override bool IsAvailable
        {
            get
            {
                return Engine.Instance.ActiveDataTable != null;
            }
        }
    }
}
