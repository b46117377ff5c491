using System;
using System.Text.RegularExpressions;
using System.Collections;

namespace SqlBuddy.GUI.SessionUI
{
	/// <summary>
	/// This will get the right type of elements based on what seems to be
	///	required  at the caret position
	/// </summary>
	public class ImmediateScoper
	{
		/// <summary>
		/// The order of the categories has no effect; LoadHelperItems checks each one separately.
		/// </summary>
		public enum SqlObjectCategories {Selectables,Columns,SetOptions,Sprocs,SysFunctions,ObjectChildren,Databases};

		/// <summary>
		/// Rebuilds inScope from the text before the caret. A word ending in a dot takes priority
		/// over any keyword. An unknown keyword leaves the list empty.
		/// </summary>
		private void Eval()
		{
			inScope.Clear();
			string lastWord = LastWord.Trim().ToUpper();
			string lastKeyword = LastKeyword.ToUpper();

			if (lastWord.EndsWith("."))
			{
				inScope.Add(SqlObjectCategories.ObjectChildren);
				return;
			}
		
			if (lastKeyword == "WHERE" || lastKeyword == "BY" || lastKeyword == "SELECT")
			{
				inScope.Add(SqlObjectCategories.Columns);
				inScope.Add(SqlObjectCategories.SysFunctions);
				inScope.Add(SqlObjectCategories.Selectables);
				return;
			}
			
			if (lastKeyword == "EXEC")
			{
				inScope.Add(SqlObjectCategories.Sprocs);
				return;
			}

			if (lastKeyword == "USE")
			{
				inScope.Add(SqlObjectCategories.Databases);
				return;
			}
			
			if (lastKeyword == "SET")
			{
				inScope.Add(SqlObjectCategories.Columns);
				inScope.Add(SqlObjectCategories.SetOptions);
				inScope.Add(SqlObjectCategories.Selectables);
				return;
			}

			if (lastKeyword == "FROM" || lastKeyword=="UPDATE" || lastKeyword == "INTO")
			{
				inScope.Add(SqlObjectCategories.Selectables);
				return;
			}

			if (lastKeyword == "JOIN")
			{
				inScope.Add(SqlObjectCategories.Columns);
				inScope.Add(SqlObjectCategories.Selectables);
				return;
			}

			if (lastKeyword == "ON")
			{
				inScope.Add(SqlObjectCategories.Columns);
				inScope.Add(SqlObjectCategories.Selectables);
				return;
			}
		}

		private string sql ="";

		/// <summary>
		/// The text before the caret; all of it when the caret lies past the end of a shorter Sql.
		/// </summary>
		private string TextInScope{get{return sql.Substring(0,Math.Min(caretPosition,sql.Length));}}

		/// <summary>
		/// Takes the identifier before the caret together with any trailing spaces; "dbo.Orders."
		/// yields "dbo.Orders.".
		/// </summary>
		public string LastWord{get{return Regex.Match(TextInScope,@"[a-zA-Z0-9\._]{0,} {0,}$").Value;}}

		public string LastKeyword
		{
			get
			{
				// Only whole words count, so "settings" is not SET. The last match wins.
				MatchCollection matches = Regex.Matches(TextInScope,@"\b(use|from|select|where|on|by|join|into|set|update|exec)\b",RegexOptions.IgnoreCase);
				if (matches.Count > 0)
					return matches[matches.Count-1].Value;
				else
					return "";
			}
		}

		public string Sql
		{
			get{return sql;}
			// Every setter calls Eval again, so the scope is always current.
			set
			{
				sql = value;
				Eval();
			}
		}

		int caretPosition = 0;

		public int CaretPosition
		{
			get{return caretPosition;}
			set
			{
				caretPosition = value;
				Eval();
			}
		}
		public ArrayList CategoriesInScope{get{return inScope;}}

		ArrayList inScope = new ArrayList();
	}
}
