using System;
using System.Xml;

namespace SqlBuddy.App
{
	public class LibraryHeader
	{
		public static LibraryHeader ExtractFrom(string fileContents)
		{
			LibraryHeader item = new LibraryHeader();

			int startOfHeader = fileContents.IndexOf("/*");
			int endOfHeader = fileContents.IndexOf("*/");
			
			// Without both markers the whole text is the SQL, and keywords and description stay
			// empty.
			if (startOfHeader == -1 || endOfHeader == -1)
			{
				ExtractSql(0, fileContents, item);
				return item;
			}
			else
			{
				ExtractSql(endOfHeader + 2, fileContents, item);
			}
			
			string rawHeader = fileContents.Substring(startOfHeader + 2, endOfHeader - startOfHeader - 2);

			XmlDocument doc = new XmlDocument();
			// No external resources are resolved while the header is parsed.
			doc.XmlResolver = null;
			
			try
			{
				doc.LoadXml(rawHeader);
			}
			catch (Exception)
			{
				// Replaces the SQL taken after the comment, so a malformed header is kept as part
				// of the remaining contents.
				ExtractSql(0, fileContents, item);
				return item;			
			}

			try
			{
				item.Keywords = GetHeaderElement(doc, "keywords");
				item.Description = GetHeaderElement(doc, "description");
			}
			catch (Exception e)
			{
				throw new ApplicationException("Application had problems extracting the headers from the file. Error was " + e.Message);
			}

			return item;
		}

		private static string GetHeaderElement(XmlDocument d, string name)
		{
			// A missing element yields "" rather than an error.
			XmlNode n = d.SelectSingleNode("/library-header/" + name);
				
			if (n != null)
			{
				return n.InnerText;
			}
			else
			{
				return "";
			}
		}

		private static void ExtractSql(int start, string text, LibraryHeader item)
		{
			item.RemainingFileContents = text.Substring(start, text.Length - start);
		}

		private string keywords = "";
		private string description = "";
		private string remainingContents = "";

		public string AsHeaderText()
		{
			// With nothing to record, no comment is written, so saving a header-less snippet
			// leaves its text unchanged.
			if (keywords.Trim() == "" && description.Trim() == "")
			{
				return "";
			}
			// The texts are escaped, so "&" or "<" in them keeps the header well-formed XML.
			return "/*<library-header><keywords>" + System.Security.SecurityElement.Escape(Keywords) + "</keywords><description>" + System.Security.SecurityElement.Escape(Description) + "</description></library-header>*/";
		}

		public string RemainingFileContents
		{
			get
			{
				return remainingContents;
			}
			set
			{
				remainingContents = value;
			}
		}

		public string Keywords
		{
			get { return keywords; }
			set { keywords = value; }
		}

		public string Description
		{
			get { return description; }
			set { description = value; }
		}

	}
}
