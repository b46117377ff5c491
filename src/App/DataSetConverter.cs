using System;
using System.Data;
using System.Net;
using System.Text;

namespace SqlBuddy.App
{
	/// <summary>
	/// Turns a result table into text for the clipboard or a file.
	/// </summary>
	public abstract class DataSetConverter
	{
		public abstract string Convert(DataTable table);

		/// <summary>
		/// A null value shows as NULL.
		/// </summary>
		protected static string CellText(object value)
		{
			return value == DBNull.Value ? "NULL" : System.Convert.ToString(value);
		}
	}

	/// <summary>
	/// Fixed-width columns: a header line of column names, a line of dashes, then one line per row.
	/// Each column is as wide as its longest value or name; columns are one space apart.
	/// </summary>
	public class AsciiDataSetConverter : DataSetConverter
	{
		public override string Convert(DataTable table)
		{
			int[] widths = new int[table.Columns.Count];
			for (int c = 0; c < widths.Length; c++)
			{
				widths[c] = table.Columns[c].ColumnName.Length;
				foreach (DataRow row in table.Rows)
				{
					widths[c] = Math.Max(widths[c], CellText(row[c]).Length);
				}
			}

			StringBuilder sb = new StringBuilder();
			string[] cells = new string[widths.Length];
			for (int c = 0; c < widths.Length; c++)
			{
				cells[c] = table.Columns[c].ColumnName;
			}
			AppendLine(sb, cells, widths);
			for (int c = 0; c < widths.Length; c++)
			{
				cells[c] = new string('-', widths[c]);
			}
			AppendLine(sb, cells, widths);
			foreach (DataRow row in table.Rows)
			{
				for (int c = 0; c < widths.Length; c++)
				{
					cells[c] = CellText(row[c]);
				}
				AppendLine(sb, cells, widths);
			}
			return sb.ToString();
		}

		private static void AppendLine(StringBuilder sb, string[] cells, int[] widths)
		{
			string line = "";
			for (int c = 0; c < cells.Length; c++)
			{
				line += (c > 0 ? " " : "") + cells[c].PadRight(widths[c]);
			}
			sb.Append(line.TrimEnd()).Append(Environment.NewLine);
		}
	}

	/// <summary>
	/// An HTML table: a header row of column names, then one row per data row, all values HTML-encoded.
	/// </summary>
	public class HtmlDataSetConverter : DataSetConverter
	{
		public override string Convert(DataTable table)
		{
			StringBuilder sb = new StringBuilder("<table border=\"1\">\n<tr>");
			foreach (DataColumn col in table.Columns)
			{
				sb.Append("<th>").Append(WebUtility.HtmlEncode(col.ColumnName)).Append("</th>");
			}
			sb.Append("</tr>\n");
			foreach (DataRow row in table.Rows)
			{
				sb.Append("<tr>");
				foreach (object value in row.ItemArray)
				{
					sb.Append("<td>").Append(WebUtility.HtmlEncode(CellText(value))).Append("</td>");
				}
				sb.Append("</tr>\n");
			}
			return sb.Append("</table>").ToString();
		}
	}
}
