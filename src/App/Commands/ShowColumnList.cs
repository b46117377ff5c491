/*
 * Shows a small floating list of a database object's children, looked up in the active session's
 * data dictionary, just below a given screen point. All the work happens in the constructor, and
 * Run does nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SqlBuddy.App.Commands
{
	public class ShowColumnList : Command
	{
		public ShowColumnList(string nameOfObjectToInspect, int xPosition, int yPosition)
		{
			if (nameOfObjectToInspect.Trim().Length == 0)
			{
				ShowErrors("No table to show columns for!");
				return;
			}

			// A parsed object with no children gets a message naming the server instead of an
			// empty box.
			DatabaseObject obj = DatabaseObject.Parse(nameOfObjectToInspect, Engine.Instance.ActiveSession.DataDictionary);
			if (obj.Children.Count == 0)
			{
				ShowErrors("No details found for " + nameOfObjectToInspect + " in " + Engine.Instance.ActiveSession.ServerName);
				return;
			}

			SqlBuddy.GUI.ColumnSelectBox box = new SqlBuddy.GUI.ColumnSelectBox();
			box.Update(obj.Name, obj.ChildTypeName, obj.Children);
			// The box is placed 20 pixels below the given point.
			box.Location = new Point(xPosition,yPosition + 20);
			box.Show();
		}

		public override void Run()
		{
		}

		public override bool IsAvailable
		{
			get
			{
				return true;
			}
		}

		#region Private Methods
		private void ShowErrors(string errors)
		{
			MessageBox.Show(errors);
		}
		#endregion
	}
}
