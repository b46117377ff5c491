using System.Collections;
using System.Text.RegularExpressions;

namespace SqlBuddy.App
{
	/// <summary>
	/// Finds the user's parameters in a statement and substitutes values for one run. A parameter is
	/// written {{name}} (T-SQL never uses doubled braces); each distinct name is asked for once, and
	/// its value replaces every {{name}} exactly as typed, so text values need their own quotes:
	/// "SELECT * FROM Orders WHERE City = {{city}}" with 'Leeds' runs "... WHERE City = 'Leeds'".
	/// </summary>
	public class UserParamSubstitutor
	{
		private static readonly Regex Placeholder = new Regex(@"\{\{\s*([^{}]*?)\s*\}\}");

		private string _originalSql;
		private string _sql;
		private string[] _found;

		public UserParamSubstitutor(string sql)
		{
			_originalSql = sql;
			_sql = sql;
			ArrayList names = new ArrayList();
			foreach (Match m in Placeholder.Matches(sql))
			{
				if (!names.Contains(m.Groups[1].Value))
				{
					names.Add(m.Groups[1].Value);
				}
			}
			_found = (string[])names.ToArray(typeof(string));
		}

		/// <summary>
		/// The distinct parameter names, in order of first appearance.
		/// </summary>
		public string[] FoundParameters
		{
			get { return _found; }
		}

		public void SubstituteParameter(int index, string value)
		{
			string name = _found[index];
			_sql = Placeholder.Replace(_sql, delegate(Match m)
			{
				return m.Groups[1].Value == name ? value : m.Value;
			});
		}

		public string Sql
		{
			get { return _sql; }
		}

		public string OriginalSql
		{
			get { return _originalSql; }
		}
	}
}
