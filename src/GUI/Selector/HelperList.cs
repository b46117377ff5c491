/*
 * A named, growable list of HelperListItem objects that ObjectSelector shows as one page. Items
 * are added one at a time, as arrays, from plain strings (the string fills the first two
 * constructor arguments and the third is empty), or by merging another list. The static Build
 * methods wrap an IList of strings into a new list.
 */
using System.Collections;

namespace SqlBuddy.GUI.Selector
{
	public class HelperList
	{
		private ArrayList _items = new ArrayList();

		public string Name = "";

		public IList GetItems()
		{
			// Returns the internal ArrayList itself, so a caller that adds to or removes from it
			// changes this list.
			return _items;
		}

		public void Add(HelperListItem item)
		{
			_items.Add(item);
		}

		public void AddRange(HelperListItem[] items)
		{
			_items.AddRange(items);
		}

		public void AddRange(string[] list, int imageIndex)
		{
			for (int i = 0; i < list.Length; i ++)
			{
				_items.Add(new HelperListItem(list[i], list[i], "", imageIndex));
			}
		}

		public void AddRange(string[] list)
		{
			for (int i = 0; i < list.Length; i ++)
			{
				_items.Add(new HelperListItem(list[i], list[i], ""));
			}
		}

		public void Merge(HelperList list)
		{
			foreach (HelperListItem item in list.GetItems())
			{
				Add(item);
			}
		}

		public int Count
		{
			get
			{
				return _items.Count;
			}
		}

		public static HelperList Build(IList list)
		{
			// An image index of -1 is turned into image 0 by ObjectSelector.UseList.
			return Build(list, "", -1);
		}

		public static HelperList Build(IList list, string listName)
		{
			return Build(list, listName, -1);
		}

		public static HelperList Build(IList list, string listName, int imageIndex)
		{
			HelperList hlist = new HelperList();
			hlist.Name = listName;

			// Every element must be a string; any other element makes the foreach cast throw
			// InvalidCastException.
			foreach (string item in list)
			{
				hlist.Add(new HelperListItem(item, item, "", imageIndex));
			}

			return hlist;
		}


	}
}
