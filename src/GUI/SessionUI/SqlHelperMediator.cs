using System;
using ICSharpCode.TextEditor;
using System.Drawing;
using ICSharpCode.TextEditor.Actions;
using System.Windows.Forms;
using ICSharpCode.TextEditor.Document;
using SqlBuddy.GUI.Selector;
using SqlBuddy.App;
using SqlBuddy.App.DatabaseShema;

namespace SqlBuddy.GUI.SessionUI
{
	/// <summary>
	/// This is the manager class for the SQL Helper in the editor.
	/// It is essentially a mediator between the editor and the helper.
	/// 
	/// When invoked manually, immediate items will also be built.
	/// ie: Types pertaining to the current context like columns, Tables,
	/// Databases etc. will be shown at the top.
	/// </summary>
	public class SqlHelperMediator
	{
		TextAreaControl _control;
		SelectorPresenter _sqlHelper;
		SqlHelperLoader loader;
		bool cancelShow = false;
		Session _session;

		public SqlHelperMediator(TextAreaControl control,Session s)
		{
			_control = control;
			_session = s;
			RegisterForControlEvents();
			
			_sqlHelper = new SqlBuddy.GUI.Selector.SelectorPresenter();
			RegisterForHelperEvents();
			loader = new SqlHelperLoader(_sqlHelper,s.DataDictionary,control,s.Database.Schema,s.Database.CurrentCatalog);
		}
	
		SelectorPresenter Helper{get{return _sqlHelper;}}
		
		private void RegisterForControlEvents()
		{
		}	

		private void RegisterForHelperEvents()
		{
			Helper.KeyPressed += new KeyPressHandler(HandleHelperKeyPress);
			Helper.UserMadeFinalSelection+=new NotificationHandler(HandleSelection);
			Helper.UserPressedBackSpace += new NotificationHandler(HandleBackSpace);
		}

		private void HandleSelection()
		{
			// A word ending in a space or dot means nothing is being typed yet, so all selected
			// items are inserted; otherwise the partial word is replaced by the single selection.
			if (_control.GetWordBeforeCaret().EndsWith(" ") || _control.GetWordBeforeCaret().EndsWith("."))
			{
				_control.InsertString(Helper.SelectedItemsAsCommaSeparatedString);
			}
			else
			{
				_control.DeleteWordBeforeCaret();
				_control.InsertString(Helper.SelectedItem);
			}
			// Dismissing after inserting keeps the selector from reacting to the text just
			// inserted.
			_sqlHelper.DismissSelector();
		}	

		private void HandleBackSpace()
		{
			new Backspace().Execute(_control);
		}

		/// <summary>
		/// Keys typed while the selector has focus are forwarded to the editor; other characters
		/// are dropped.
		/// </summary>
		private void HandleHelperKeyPress(char c)
		{
			switch (c)
			{
				// Escape closes the selector without inserting anything.
				case '\u001B':
					Helper.DismissSelector();
					break;
				// Backspace is handled by the UserPressedBackSpace event, so it is ignored here to
				// avoid deleting twice.
				case '\b':
					break;
				case '.':
					_control.InsertChar(c);
					break;
				case ' ':
					_control.InsertChar(c);
					break;
				case '_':
					_control.InsertChar(c);
					break;
				default:
					if (Char.IsLetterOrDigit(c))
					{
						_control.InsertChar(c);
						// The list follows the word being typed, so the character must be inserted
						// before the word is read.
						_sqlHelper.JumpTo(
							_control.GetWordBeforeCaret().Trim());
					}
					break;
			}
		}	
	
		/// <summary>
		/// Loads items with the immediate list included, then shows the selector at the caret.
		/// </summary>
		public void ManualIvoke()
		{
			loader.LoadHelperItems(
				_control.Text,_control.Document.Caret.Offset,
				true,_session.Database.Schema,_session.Database.CurrentCatalog);

			// Set before showing; nothing shown here reads it back.
			cancelShow = true;
			ShowSelector();
		}
	
		#region Assorted Event Handlers
		private void HandleEditorKeyPress(object sender,KeyPressEventArgs e)
		{	
			e.Handled = true;
		}

		#endregion Assorted Event Handlers

		private void ShowSelector()
		{
			
			Point c = GetCaretPosition(_control);
			Helper.SetLocation(c.X+10,c.Y-10);
			Helper.ShowSelector();

			// When the caret is inside a word, the selector jumps to it and confirms if it
			// matches; after a space it only moves the highlight.
			if (!_control.GetWordBeforeCaret().EndsWith(" "))
			{
				Helper.JumpToAndConfirm(_control.GetWordBeforeCaretToWs().Trim());
			}
			else
			{
				Helper.JumpTo(_control.GetWordBeforeCaret().Trim());
			}	
		}

		/// <summary>
		/// Find out where on the editor is the caret, so that we can place the 
		/// helper exactly.
		/// </summary>
		/// <param name="control"></param>
		/// <returns></returns>
		private static Point GetCaretPosition(TextAreaControl control)
		{
			Point virtualCaret = control.Document.OffsetToView(control.Document.Caret.Offset);
				
			Point realCaret = new Point(
				control.TextAreaPainter.GetVirtualPos(
				control.Document.GetLineSegmentForOffset(control.Document.Caret.Offset),
				virtualCaret.X),
				(int)((1 + virtualCaret.Y) * control.TextAreaPainter.FontHeight) - control.TextAreaPainter.ScreenVirtualTop);

			return control.TextAreaPainter.PointToScreen(realCaret);
		}
	}
}
