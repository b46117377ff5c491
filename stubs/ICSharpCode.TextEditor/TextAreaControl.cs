// Stand-in for ICSharpCode.TextEditor (the old SharpDevelop editor): a TextAreaControl over a multi-line
// Windows Forms TextBox with only the members SqlBuddy calls (caret, selection, word before caret, insert,
// Document, TextAreaPainter, Actions.Backspace). No syntax colouring; the Tab key inserts TabSize spaces.
using System;
using System.Drawing;
using System.Windows.Forms;
using ICSharpCode.TextEditor.Document;

namespace ICSharpCode.TextEditor
{
	/// <summary>
	/// Editor control; KeyDown, KeyPress, KeyUp, MouseUp and TextChanged of the inner box are raised as its own.
	/// </summary>
	public class TextAreaControl : Control
	{
		internal TextBox _box = new TextBox();
		private TextDocument _document;
		private TextAreaPainter _painter;
		private int _tabSize = 4;

		public TextAreaControl()
		{
			_box.Multiline = true;
			_box.AutoSize = false;
			_box.AcceptsReturn = true;
			_box.AcceptsTab = true;
			_box.WordWrap = false;
			_box.ScrollBars = ScrollBars.Both;
			_box.HideSelection = false;
			_box.KeyPress += new KeyPressEventHandler(BoxKeyPress);
			_box.KeyDown += new KeyEventHandler(BoxKeyDown);
			_box.KeyUp += new KeyEventHandler(BoxKeyUp);
			_box.MouseUp += new MouseEventHandler(BoxMouseUp);
			_box.TextChanged += new EventHandler(BoxTextChanged);
			Controls.Add(_box);
			_document = new TextDocument(this);
			_painter = new TextAreaPainter(this);
		}

		/// <summary>
		/// Return true when the key is handled, so it is not typed.
		/// </summary>
		protected virtual bool HandleKeyPress(char ch)
		{
			return false;
		}

		private void BoxKeyPress(object sender, KeyPressEventArgs e)
		{
			if (HandleKeyPress(e.KeyChar))
			{
				e.Handled = true;
				return;
			}
			OnKeyPress(e);
		}

		private void BoxKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyData == Keys.Tab)
			{
				InsertString(new string(' ', _tabSize));
				e.Handled = true;
				e.SuppressKeyPress = true;
				return;
			}
			OnKeyDown(e);
		}

		private void BoxKeyUp(object sender, KeyEventArgs e)
		{
			OnKeyUp(e);
		}

		private void BoxMouseUp(object sender, MouseEventArgs e)
		{
			OnMouseUp(e);
		}

		private void BoxTextChanged(object sender, EventArgs e)
		{
			OnTextChanged(e);
		}

		public override string Text
		{
			get { return _box.Text; }
			set { _box.Text = value == null ? "" : value; }
		}

		public override Font Font
		{
			get { return base.Font; }
			set { base.Font = value; _box.Font = value; }
		}

		/// <summary>
		/// The menu shown on a right-click in the text.
		/// </summary>
		public override ContextMenu ContextMenu
		{
			get { return _box.ContextMenu; }
			set { _box.ContextMenu = value; }
		}

		/// <summary>
		/// Spaces the Tab key inserts.
		/// </summary>
		public int TabSize
		{
			get { return _tabSize; }
			set { _tabSize = value < 1 ? 1 : value; }
		}

		public string SelectedText
		{
			get { return _box.SelectedText; }
		}

		public int SelectionStart
		{
			get { return _box.SelectionStart; }
		}

		public int SelectionLength
		{
			get { return _box.SelectionLength; }
		}

		public void Select(int start, int length)
		{
			_box.Select(start, length);
		}

		public TextAreaControl ActiveTextAreaControl
		{
			get { return this; }
		}

		public TextAreaControl TextArea
		{
			get { return this; }
		}

		public TextDocument Document
		{
			get { return _document; }
		}

		public TextAreaPainter TextAreaPainter
		{
			get { return _painter; }
		}

		/// <summary>
		/// Replaces the selection with s and puts the caret after it.
		/// </summary>
		public void InsertString(string s)
		{
			_box.SelectedText = s;
			_box.ScrollToCaret();
		}

		public void InsertChar(char c)
		{
			InsertString(c.ToString());
		}

		/// <summary>
		/// The word before the caret with the spaces after it and one dot ending it:
		/// "from " after "from ", "Orders." after "Orders.", "Ord" after "dbo.Ord".
		/// </summary>
		public string GetWordBeforeCaret()
		{
			string t = _box.Text;
			int end = _box.SelectionStart;
			int i = end;
			while (i > 0 && (t[i - 1] == ' ' || t[i - 1] == '\t'))
			{
				i--;
			}
			if (i > 0 && t[i - 1] == '.')
			{
				i--;
			}
			while (i > 0 && (Char.IsLetterOrDigit(t[i - 1]) || t[i - 1] == '_'))
			{
				i--;
			}
			return t.Substring(i, end - i);
		}

		/// <summary>
		/// The text from the last white space before the caret up to the caret, e.g. "dbo.Ord".
		/// </summary>
		public string GetWordBeforeCaretToWs()
		{
			string t = _box.Text;
			int end = _box.SelectionStart;
			int i = end;
			while (i > 0 && !Char.IsWhiteSpace(t[i - 1]))
			{
				i--;
			}
			return t.Substring(i, end - i);
		}

		public void DeleteWordBeforeCaret()
		{
			int length = GetWordBeforeCaret().Length;
			_box.Select(_box.SelectionStart - length, length);
			InsertString("");
		}

		/// <summary>
		/// The box is sized here: Mono leaves a docked multi-line TextBox at its single-line height.
		/// </summary>
		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			_box.Bounds = ClientRectangle;
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			_box.Focus();
		}
	}

	/// <summary>
	/// Places text of the editor on the screen.
	/// </summary>
	public class TextAreaPainter
	{
		private TextAreaControl _control;

		internal TextAreaPainter(TextAreaControl control)
		{
			_control = control;
		}

		/// <summary>
		/// Pixel x, in the text box, of column x of the line.
		/// </summary>
		public int GetVirtualPos(LineSegment line, int x)
		{
			return CharPosition(line.Offset + x).X;
		}

		public int FontHeight
		{
			get { return _control._box.Font.Height; }
		}

		/// <summary>
		/// Pixels scrolled off the top, measured at the caret's line.
		/// </summary>
		public int ScreenVirtualTop
		{
			get
			{
				int offset = _control._box.SelectionStart;
				return _control._box.GetLineFromCharIndex(offset) * FontHeight - CharPosition(offset).Y;
			}
		}

		public Point PointToScreen(Point p)
		{
			return _control._box.PointToScreen(p);
		}

		private Point CharPosition(int offset)
		{
			TextBox box = _control._box;
			if (offset < box.TextLength)
			{
				return box.GetPositionFromCharIndex(offset);
			}
			if (box.TextLength == 0)
			{
				return new Point(0, 0);
			}
			// The end of the text has no position of its own: measure the last character and step past it.
			char last = box.Text[box.TextLength - 1];
			Point p = box.GetPositionFromCharIndex(box.TextLength - 1);
			if (last == '\n')
			{
				return new Point(0, p.Y + FontHeight);
			}
			return new Point(p.X + TextRenderer.MeasureText(last.ToString(), box.Font, Size.Empty, TextFormatFlags.NoPadding).Width, p.Y);
		}
	}
}

namespace ICSharpCode.TextEditor.Document
{
	/// <summary>
	/// The editor's text seen as lines, with its caret.
	/// </summary>
	public class TextDocument
	{
		private TextAreaControl _control;
		private Caret _caret;

		internal TextDocument(TextAreaControl control)
		{
			_control = control;
			_caret = new Caret(control);
		}

		public Caret Caret
		{
			get { return _caret; }
		}

		/// <summary>
		/// Column (X) and line (Y), from 0, of the offset.
		/// </summary>
		public Point OffsetToView(int offset)
		{
			LineSegment line = GetLineSegmentForOffset(offset);
			return new Point(offset - line.Offset, line.LineNumber);
		}

		public LineSegment GetLineSegmentForOffset(int offset)
		{
			string t = _control.Text;
			int start = offset == 0 ? -1 : t.LastIndexOf('\n', Math.Min(offset, t.Length) - 1);
			int end = t.IndexOf('\n', Math.Min(offset, t.Length));
			int number = 0;
			for (int i = 0; i <= start; i++)
			{
				if (t[i] == '\n')
				{
					number++;
				}
			}
			start++;
			return new LineSegment(number, start, (end == -1 ? t.Length : end) - start);
		}
	}

	public class Caret
	{
		private TextAreaControl _control;

		internal Caret(TextAreaControl control)
		{
			_control = control;
		}

		public int Offset
		{
			get { return _control._box.SelectionStart; }
			set { _control._box.Select(value, 0); }
		}
	}

	public class LineSegment
	{
		public readonly int LineNumber;
		public readonly int Offset;
		public readonly int Length;

		public LineSegment(int lineNumber, int offset, int length)
		{
			LineNumber = lineNumber;
			Offset = offset;
			Length = length;
		}
	}
}

namespace ICSharpCode.TextEditor.Actions
{
	/// <summary>
	/// Deletes the selection, or the character before the caret.
	/// </summary>
	public class Backspace
	{
		public void Execute(TextAreaControl control)
		{
			if (control.SelectionLength == 0 && control.SelectionStart > 0)
			{
				control.Select(control.SelectionStart - 1, 1);
			}
			control.InsertString("");
		}
	}
}
