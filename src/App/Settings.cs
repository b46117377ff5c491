/*
 * Holds application settings as a flat list of name-value Setting pairs, and only Values is
 * XML-serialised, as an "items" element of "item" entries. Each typed property is marked XmlIgnore
 * and reads or writes one named pair through GetValue and SetValue. Booleans are converted to
 * "true"/"false", the tab size to an int, and the recent-file list through
 * RecentFileListOrganiser. A name that was never set reads as the property's default.
 */
using System;
using System.Collections;
using System.Xml.Serialization;

namespace SqlBuddy.App
{
	[Serializable()]
	public class Settings
	{
		/// <summary>
		/// These element names define the saved format, so changing them changes what existing
		/// settings files must contain.
		/// </summary>
		[XmlArrayAttribute("items")]
		[XmlArrayItemAttribute("item", typeof(Setting))]
		public ArrayList Values = new ArrayList();
		
		/// <summary>
		/// These keys are the Name strings stored in the file; values saved under a different key
		/// are not read by the typed properties.
		/// </summary>
		readonly string DEFAULT_CONNECTION_NAME = "DefaultConnectionName";
		readonly string DEFAULT_DATABASE_NAME = "DefaultDatabaseName";
		readonly string MAXIMISE_MAINWIN_ON_START = "MaximiseMainWindowOnStartup";
		readonly string MAXIMISE_SESSIONWIN_ON_START = "MaximiseSessionWindowOnCreate";
		readonly string SHOW_SQLHELPER_WHEN_TYPING = "ShowSqlHelperWhenTyping";
		readonly string STATEMENT_FONT_SIZE = "StatementFontSize";
		readonly string STATEMENT_FONT_FACE = "StatementFontFace";
		readonly string RECENT_STATEMENT_FILES = "RecentStatementFiles";
		readonly string SNIPPET_LIBRARY_DEFAULT_PATH = "SnippetLibraryDefaultPath";
		readonly string SHOW_SYNTAX_COLOURING = "ShowSyntaxColouring";
		readonly string SHOW_DATABASE_EXPLORER = "ShowDatabaseExplorer";
		
		readonly string FORCE_SYNTAX_UPPERCASE = "ForceSyntaxUpperCase";
		readonly string STATEMENT_FOLDER = "StatementLoadSaveFolder";
		readonly string TAB_SIZE = "TABSIZE";
		readonly string SS_INI_FILE = "SSINIFILE";
		readonly string SOURCE_CONTROL_LOGIN = "SOURCECONTROLLOGIN";
		readonly string SOURCE_CONTROL_TYPE = "SOURCECONTROLTYPE";

		/// <summary>
		/// Returns the first match, and returns defaultVal only when no pair has this name.
		/// </summary>
		public string GetValue(string name, string defaultVal)
		{
			foreach (Setting s in Values)
			{
				if (s.Name == name)
				{
					return s.Value;
				}
			}
			
			return defaultVal;
		}

		/// <summary>
		/// Missing names read as "", which each property maps to its own default.
		/// </summary>
		private string GetValue(string name)
		{
			foreach (Setting s in Values)
			{
				if (s.Name == name)
				{
					return s.Value;
				}
			}
			
			return "";
		}

		/// <summary>
		/// Updates the first pair with this name or appends a new one, so this method never adds a
		/// second pair for a name.
		/// </summary>
		public void SetValue(string name, string aValue)
		{
			foreach (Setting s in Values)
			{
				if (s.Name == name)
				{
					s.Value = aValue;
					return;
				}
			}
			
			Values.Add(new Setting(name, aValue));
		}

		[XmlIgnore()]
		public string DefaultConnectionName
		{
			get
			{
				return GetValue(DEFAULT_CONNECTION_NAME);
			}
			set
			{
				SetValue(DEFAULT_CONNECTION_NAME, value);
			}
		}

		[XmlIgnore()]
		public string SSINIFILE
		{
			get
			{
				return GetValue(SS_INI_FILE);
			}
			set
			{
				SetValue(SS_INI_FILE, value);
			}
		}

		[XmlIgnore()]
		public string SOURCECONTROLTYPE
		{
			get
			{
				return GetValue(SOURCE_CONTROL_TYPE);
			}
			set
			{
				SetValue(SOURCE_CONTROL_TYPE, value);
			}
		}

		[XmlIgnore()]
		public string SOURCECONTROLLOGIN
		{
			get
			{
				return GetValue(SOURCE_CONTROL_LOGIN);
			}
			set
			{
				SetValue(SOURCE_CONTROL_LOGIN, value);
			}
		}

		[XmlIgnore()]
		public string StatementFontSize
		{
			get
			{
				return GetValue(STATEMENT_FONT_SIZE);
			}
			set
			{
				SetValue(STATEMENT_FONT_SIZE, value);
			}
		}

		[XmlIgnore()]
		public string StatementFontFace
		{
			get
			{
				return GetValue(STATEMENT_FONT_FACE);
			}
			set
			{
				SetValue(STATEMENT_FONT_FACE, value);
			}
		}

		[XmlIgnore()]
		public bool MaximiseMainWindowOnStartup
		{
			get
			{
				// A missing value, or anything other than "true", reads as false, so the maximise
				// options default to off.
				return GetValue(MAXIMISE_MAINWIN_ON_START) == "true";
			}
			set
			{
				SetValue(MAXIMISE_MAINWIN_ON_START, value ? "true" : "false");
			}
		}

		[XmlIgnore()]
		public bool ShowSyntaxColouring
		{
			get
			{
				// Only an explicit "false" turns this off, so a missing entry means true.
				// ShowDatabaseExplorer and ForceSyntaxUpperCase work the same way.
				return GetValue(SHOW_SYNTAX_COLOURING) != "false";
			}
			set
			{
				SetValue(SHOW_SYNTAX_COLOURING, value ? "true" : "false");
			}
		}

		[XmlIgnore()]
		public bool ShowDatabaseExplorer
		{
			get
			{
				return GetValue(SHOW_DATABASE_EXPLORER) != "false";
			}
			set
			{
				SetValue(SHOW_DATABASE_EXPLORER, value ? "true" : "false");
			}
		}

		[XmlIgnore()]
		public bool ForceSyntaxUpperCase
		{
			get
			{
				return GetValue(FORCE_SYNTAX_UPPERCASE) != "false";
			}
			set
			{
				SetValue(FORCE_SYNTAX_UPPERCASE, value ? "true" : "false");
			}
		}

		[XmlIgnore()]
		public bool MaximiseSessionWindowOnCreate
		{
			get
			{
				return GetValue(MAXIMISE_SESSIONWIN_ON_START) == "true";
			}
			set
			{
				SetValue(MAXIMISE_SESSIONWIN_ON_START, value ? "true" : "false");
			}
		}
		
		[XmlIgnore()]
		public string ShowSqlHelperWhilstTyping
		{
			get
			{
				return GetValue(SHOW_SQLHELPER_WHEN_TYPING);
			}
			set
			{
				SetValue(SHOW_SQLHELPER_WHEN_TYPING, value);
			}
		}
		
		[XmlIgnore()]
		public ArrayList RecentStatementFiles
		{
			get
			{
				// Returns a new list on each read, so changing it does not change the setting;
				// AddRecentFile is how a file gets recorded.
				return new RecentFileListOrganiser(GetValue(RECENT_STATEMENT_FILES)).FileList;
			}
		}

		public void AddRecentFile(string fileName)
		{
			// Example: with "a|b" stored and fileName "c", this stores "c|a|b".
			RecentFileListOrganiser r = new RecentFileListOrganiser(GetValue(RECENT_STATEMENT_FILES));
			r.AddToList(fileName);
			SetValue(RECENT_STATEMENT_FILES, r.AsPipeDelimitedString);
		}

		[XmlIgnore()]
		public string SnippetLibraryDefaultPath
		{
			get
			{
				return GetValue(SNIPPET_LIBRARY_DEFAULT_PATH);
			}
			set
			{
				SetValue(SNIPPET_LIBRARY_DEFAULT_PATH, value);
			}
		}

		[XmlIgnore()]
		public int TabSize
		{
			get
			{
				// An empty or missing value gives 4. Any other text goes to int.Parse, which
				// throws if it is not a whole number.
				string val = GetValue(TAB_SIZE).Trim();
				
				if (val != "")
				{
					return int.Parse(val);
				}
				
				return 4;
			}
			set
			{
				SetValue(TAB_SIZE, value.ToString());
			}
		}

		[XmlIgnore()]
		public string LastStatementSaveLoadFolder
		{
			get
			{
				return GetValue(STATEMENT_FOLDER);
			}
			set
			{
				SetValue(STATEMENT_FOLDER, value);
			}

		}
	}

	[Serializable()]
	public class Setting
	{
		public string Name = "";
		public string Value = "";
		
		/// <summary>
		/// XmlSerializer needs this parameterless constructor to create items when reading.
		/// </summary>
		public Setting()
		{
		}
		
		public Setting(string name, string aValue)
		{
			Name = name;
			Value = aValue;
		}
	}
}
