/*
 * Mdi builds an MDI layout; any other type value builds the tabbed layout on the same manager and
 * form.
 */
using Crownwood.Magic.Docking;
using System.Windows.Forms;

namespace SqlBuddy.GUI.Util
{
	public class DocumentWindowLayoutFactory
	{
		public static IDocumentWindowLayout CreateLayout(Form managedForm,DockingManager man,DocumentWindowLayoutType type)
		{
			if (type == DocumentWindowLayoutType.Mdi)
				return new MdiDocumentWindowLayout(man,managedForm);
			else
				return new TabbedDocumentWindowLayout(man,managedForm);
		}
	}
}
