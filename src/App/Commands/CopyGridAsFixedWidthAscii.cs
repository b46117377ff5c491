/*
 * Copies the engine's active data table to the clipboard as fixed-width text produced by
 * AsciiDataSetConverter. Run checks the table again itself, so calling it while IsAvailable is
 * false shows a message instead of failing.
 */
using SqlBuddy.App;
using System;
using System.Windows.Forms;

namespace SqlBuddy.App.Commands
{
    /// <summary>
    /// Summary description for CopyDataAsFixedWidthAscii.
    /// </summary>
    public class CopyGridAsFixedWidthAscii : Command
    {
        public CopyGridAsFixedWidthAscii()
        {
        }

        public override bool IsAvailable
        {
            get
            {
                return Engine.Instance.ActiveDataTable != null;
            }
        }

        public override void Run()
        {
            if (Engine.Instance.ActiveDataTable != null)
            {

                string ascii = new AsciiDataSetConverter().Convert(Engine.Instance.ActiveDataTable);
                // Passing true keeps the text on the clipboard after the application exits.
                Clipboard.SetDataObject(ascii, true);
            }
            else
            {
                MessageBox.Show("There is no table selected to copy. Please select a table and try again");
            }

        }
    }
}
