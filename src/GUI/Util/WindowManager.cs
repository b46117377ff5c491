/*
 * Owns the docking manager for one form, picks the document layout from the app settings, and
 * keeps pads by name so each name is added to the docking manager once. Pads are grouped by State:
 * the first pad at a state, or one arriving while the recorded pad there is hidden, gets its own
 * docked window, and later pads join that window.
 */
using SqlBuddy.App;
using System;
using System.Collections;
using System.Windows.Forms;
using Crownwood.Magic.Docking;

namespace SqlBuddy.GUI.Util
{
	/// <summary>
	/// Keeps track of all of the windows in the SqlBuddy GUI
	/// </summary>
	public class WindowManager
	{
		private DockingManager dockingManager;
		Hashtable loadedPads;
		Hashtable contentByPosition;
		IDocumentWindowLayout docWindowLayout;
		Form parent;

		public WindowManager(Form f)
		{
			parent = f;
			contentByPosition = new Hashtable();
			loadedPads = new Hashtable();
			dockingManager = new DockingManager(f, Crownwood.Magic.Common.VisualStyle.IDE);
			
			// Falls back to "tabbed" when unset; any value other than "tabbed" selects the MDI
			// layout.
			String layout = Engine.Instance.AppSettings.GetValue("GUI.DocumentWindowLayoutType","tabbed");

			if (layout == "tabbed")
				docWindowLayout = DocumentWindowLayoutFactory.CreateLayout(parent,dockingManager,DocumentWindowLayoutType.Tabbed);
			else
				docWindowLayout = DocumentWindowLayoutFactory.CreateLayout(parent,dockingManager,DocumentWindowLayoutType.Mdi);

			// Writes the value back, so the setting exists after the first run.
			Engine.Instance.AppSettings.SetValue("GUI.DocumentWindowLayoutType",layout);
		}

		public void SetOuterControl(Control c)
		{
			dockingManager.OuterControl = c; 
		} 

		public void SwitchSessionWindow(Crownwood.Magic.Controls.TabPage current,bool forward)
		{
			docWindowLayout.ShowNextWindow(current,forward);
		}

		public Content ShowPadWindow(Control ctrl,string name,State where)
		{
			// A repeated name returns the existing content and ignores the new ctrl and where.
			if (loadedPads[name] != null)
			{
				Content cnt = (Content) loadedPads[name];
				cnt.BringToFront();
				return cnt;
			}
			else
			{
				Content newCnt = dockingManager.Contents.Add(ctrl,name);
				loadedPads.Add(name,newCnt);
				PositionPad(newCnt,where);
				return newCnt;
			}
		}

		private void PositionPad(Content c,State where)
		{
			// A state gets a fresh window when nothing is recorded for it or the recorded content
			// is hidden, and the new content then becomes the record.
			if (contentByPosition[where] == null 
				|| (contentByPosition[where] != null && 
				!((Content) contentByPosition[where]).Visible))
			{
				dockingManager.AddContentWithState(c,where);			
				contentByPosition[where] = c;
			}else
			{
				// Adds the pad to the same window content as the recorded pad, then brings it to
				// the front.
				dockingManager.AddContentToWindowContent(c,((Content) contentByPosition[where]).ParentWindowContent);
				c.BringToFront();
			}
		}

		public void ShowDocumentWindow(Control ctrl,string name,BorderStyle bs)
		{		
			docWindowLayout.ShowWindow(ctrl,name,bs); 
		}
	}
}
