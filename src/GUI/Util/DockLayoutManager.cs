/*
 * Tracks one control per DockStyle plus a list of splitters, and shows or hides docked panels
 * around the Fill panel. Hiding undocks a panel. Showing first re-docks every visible panel to the
 * position it was registered under, then docks the new one to its position, or to Fill when the
 * Fill panel is hidden. After each change, a splitter is shown only when both the panel at its own
 * dock and the Fill panel are visible.
 */
using SqlBuddy.App;
using System;
using System.Collections;
using System.Windows.Forms;
using Crownwood.Magic.Docking;

namespace SqlBuddy.GUI.Util
{
	public class DockLayoutManager
	{
		Hashtable items = new Hashtable();
		ArrayList splitters = new ArrayList();

		/// <summary>
		/// Only AddSplitter creates these, and it always sets SeparatedB to Fill.
		/// </summary>
		class SplitterConfig
		{
			public Splitter Splitter;
			public DockStyle SeparatedB;
		}

		public void Manage(Control c)
		{
			// The exact-type test means a subclass of Splitter is managed as a panel, not a
			// splitter.
			if (c.GetType()==typeof(Splitter))
			{
				AddSplitter((Splitter)c);
				return;
			}

			// The key is the control's Dock when Manage is called, so Dock must be set first.
			if (items.ContainsKey(c.Dock))
				throw new ApplicationException("Can't add two things into one position");
			
			items.Add(c.Dock,c);
		}

		private void AddSplitter(Splitter s)
		{
			SplitterConfig cfg = new SplitterConfig();
			cfg.Splitter = s;
			cfg.SeparatedB = DockStyle.Fill;
			splitters.Add(cfg);
		}

		public void Show(DockStyle position)
		{
			if (ItemAtPostion(position)!=null)
			{
				//first get the editor back to full size.
				foreach(DockStyle d in items.Keys)
				{
					// Undoes any earlier maximize to Fill by restoring each visible panel to its
					// registered position.
					if (ItemAtPostion(d).Visible)
						ItemAtPostion(d).Dock = d;
				}
								
				ItemAtPostion(position).Visible = true;
				
				//if the editor isn't visible, maximize the newly visible panel
				if (!ItemAtPostion(DockStyle.Fill).Visible)
					ItemAtPostion(position).Dock=DockStyle.Fill;
				else
					ItemAtPostion(position).Dock=position;
			}
			//now deal with splitters
			
			ShowHideSplitter();
		}

		private void ShowHideSplitter()
		{
			foreach (SplitterConfig cfg in splitters)
			{
				// Both the splitter's dock and Fill need a registered control here, or Visible is
				// read on null.
				if (ItemAtPostion(cfg.Splitter.Dock).Visible && ItemAtPostion(cfg.SeparatedB).Visible)
				{
					cfg.Splitter.Show();
					cfg.Splitter.BringToFront();
					if (ItemAtPostion(DockStyle.Fill)!=null)
					{
						ItemAtPostion(DockStyle.Fill).BringToFront();
					}
				}
				else
				{
					cfg.Splitter.Hide();
				}
			}
		}

		public void Hide(DockStyle position)
		{
			ItemAtPostion(position).Hide();
			// Dock None frees the area so the remaining panels can take it.
			ItemAtPostion(position).Dock = DockStyle.None;

			//maximize another panel to fill the empty space, provided the editor is
			//hidden
			if (!ItemAtPostion(DockStyle.Fill).Visible)
			{
				foreach (DockStyle d in items.Keys)
				{
					if (ItemAtPostion(d)==null)
						return;
					if (ItemAtPostion(d).Visible)
					{
						ItemAtPostion(d).Dock = DockStyle.Fill;
						break;
					}
				}
			}
			
			ShowHideSplitter();
		}

		public void Toggle(DockStyle position)
		{
			// Positions with no registered control are ignored.
			if (ItemAtPostion(position)==null)
				return;

			if (ItemAtPostion(position).Visible)
				Hide(position);
			else
				Show(position);
		}

		public Control ItemAtPostion(DockStyle position)
		{
			return (Control) items[position];
		}
	}
}
