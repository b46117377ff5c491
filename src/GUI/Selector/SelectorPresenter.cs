/*
 * Holds a set of named HelperLists and drives one ObjectSelector popup over them. It cycles
 * through the lists and re-raises the popup's selection, key and backspace events to its own
 * subscribers. Callers add lists with AddList, which drops empty ones, place the popup with
 * SetLocation and open it on the first list with ShowSelector. ClearList empties the set for the
 * next use. The last jump text is kept so every list switch reselects the same prefix.
 */
namespace SqlBuddy.GUI.Selector
{
	using System.Windows.Forms;
	using System.Collections;

	public class SelectorPresenter
	{

		public event KeyPressHandler KeyPressed;
		public event NotificationHandler UserMadeFinalSelection;
		public event NotificationHandler UserPressedBackSpace;

		ObjectSelector _selector = new ObjectSelector();
		ArrayList _lists = new ArrayList();
		ArrayList _listNames = new ArrayList();

		/// <summary>
		/// Index into _lists and _listNames, which stay parallel because AddList and ClearList
		/// always change both.
		/// </summary>
		int _currentListToShow = 0;
		string _lastJump ="";


		public SelectorPresenter()
		{ 			
			RegisterForSelectorWindowEvents();
		}

		private void RegisterForSelectorWindowEvents()
		{
			_selector.UserRequestedDismiss += new NotificationHandler(DismissSelector);
			_selector.UserRequestedNextList += new NotificationHandler(NextList);
			_selector.UserRequestedPreviousList += new NotificationHandler(PreviousList);
			_selector.UserMadeFinalSelection += new NotificationHandler(AnnounceFinalSelection);
			_selector.UserPressedKey += new KeyPressHandler(AnnounceKeyPress);
            _selector.UserPressedBackSpace += new NotificationHandler(AnnounceBackSpace);
		}

		public void ShowSelector()
		{
            // With exactly one list the arrows are hidden; with no lists they show, but UseList
            // shows nothing new.
            if (_lists.Count == 1)
            {
                _selector.DisableNavigationButtons();
            }
            else
            {
                _selector.EnableNavigationButtons();
            }

            UseList(0);
			_selector.Show();
		}

		public void DismissSelector()
		{
			_selector.Hide();
		}

		private void NextList()
		{
			// Wraps around: with three lists, index 2 moves to 0.
			if (_currentListToShow < _lists.Count - 1)
			{
				_currentListToShow ++;
				UseList(_currentListToShow);
			}
			else
			{
				_currentListToShow = 0;
				UseList(_currentListToShow);
			}
		}

		private void PreviousList()
		{
			// With three lists, index 0 moves to 2; with no lists the index becomes -1, which
			// UseList ignores.
			if (_currentListToShow >= 1)
			{
				_currentListToShow --;
				UseList(_currentListToShow);
			}
			else
			{
				_currentListToShow = _lists.Count - 1;
				UseList(_currentListToShow);
			}
		}

		public void AddList(HelperList list, string name)
		{
			if (list.Count > 0)
			{
				_lists.Add(list);
				_listNames.Add(name);
			}
		}

		private void UseList(int index)
		{
			// Does nothing when there are no lists; otherwise index must be a valid position.
			if (_lists.Count > 0)
			{
				_selector.UseList((HelperList) _lists[index], (string) _listNames[index]);
				_currentListToShow = index;
				// Reapplies the remembered jump text so the new list starts at the same prefix.
				JumpTo(_lastJump);
			}
		}

		public void ClearList()
		{
			_listNames.Clear();
			_lists.Clear();
		}


		public void SetLocation(int x, int y)
		{
			_selector.SetLocation(x, y);
		}

		private void AnnounceFinalSelection()
		{
			if (UserMadeFinalSelection!= null)
			{
				UserMadeFinalSelection();
			}
		}

		private void AnnounceKeyPress(char c)
		{
			if (KeyPressed != null)
			{
				KeyPressed(c);
			}
		}

		private void AnnounceBackSpace()
		{
			if (UserPressedBackSpace != null)
			{
				UserPressedBackSpace();
			}
		}

		public string SelectedItem
		{
			get
			{
				return _selector.SelectedItem;
			}
		}

		public ArrayList SelectedItems
		{
			get
			{
				return _selector.SelectedItemsAsStrings;
			}
		}

		/// <summary>
		/// Adds ", " after each item whose text differs from the last item's, so Orders and Users
		/// give "Orders, Users"; an empty selection gives "".
		/// </summary>
		public string SelectedItemsAsCommaSeparatedString
		{
			get
			{
				ArrayList list = SelectedItems;
				string text = "";

				foreach (string item in list)
				{
					text += item;
					if (item != (string) list[list.Count - 1])
					{
						text += ", ";
					}
				}
				
				return text;
			}
		}

		public void JumpTo(string text)
		{
			// Stored before jumping so that UseList can repeat it after a list switch.
			_lastJump = text;
			_selector.JumpTo(text);
		}

		public void JumpToAndConfirm(string text)
		{
			_lastJump = text;
			_selector.JumpToAndConfirm(text);
		}
	}
}
