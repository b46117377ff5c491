using System;
using System.Text.RegularExpressions;
using System.Collections;

namespace SqlBuddy.GUI.SessionUI
{
	public class ObjectFinder
	{
		/// <summary>
		/// The names are escaped and joined with "|", so each matches as plain text. Matching is
		/// case-sensitive, and only the first occurrence of each name is kept.
		/// </summary>
		public static string[] Find(string sql,string[] objectNames)
		{
			string pattern="";

			for (int i=0;i<objectNames.Length;i++)
			{
				pattern+= Regex.Escape(objectNames[i]);
				if (i!=objectNames.Length-1)
				{
					pattern+="|";
				}
			}

			// An empty names array gives an empty pattern, which matches at every position and
			// returns a single empty string.
			MatchCollection matches = Regex.Matches(sql,pattern);
			ArrayList al = new ArrayList();
			
			foreach (Match m in matches)
			{
				if (!al.Contains(m.Value))
				{
					al.Add(m.Value);
				}
			}

			return (string[])al.ToArray(typeof(string));
		}
	}
}
