/*
 * Reads and writes settings and named profile lists as XML in the user's application-data folder;
 * a load with no file yields a fresh default object, and a save creates the folder if needed and
 * rewrites the whole file.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace SqlBuddy.App
{
	/// <summary>
	/// Keeps Settings and named connection profile lists as XML files in the user's application-data
	/// folder, under "SqlBuddy" (Settings.xml, Profiles-NAME.xml). A missing file loads as a new, empty one.
	/// </summary>
	public class AppStorage
	{
		private static string Folder
		{
			get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SqlBuddy"); }
		}

		public static Settings LoadSettings()
		{
			Settings s = (Settings)Load(typeof(Settings), "Settings.xml");
			return s != null ? s : new Settings();
		}

		public static void SaveSettings(Settings settings)
		{
			Save(settings, "Settings.xml");
		}

		public static ConnectionProfileList LoadConnectionProfileList(string name)
		{
			// The name becomes part of the file name, so "Work" reads Profiles-Work.xml.
			ConnectionProfileList l = (ConnectionProfileList)Load(typeof(ConnectionProfileList), "Profiles-" + name + ".xml");
			return l != null ? l : new ConnectionProfileList();
		}

		public static void SaveConnectionProfileList(ConnectionProfileList list, string name)
		{
			Save(list, "Profiles-" + name + ".xml");
		}

		private static object Load(Type type, string fileName)
		{
			string path = Path.Combine(Folder, fileName);
			// A missing file returns null, which the public loaders turn into a new object; a
			// malformed file throws from Deserialize instead.
			if (!File.Exists(path))
			{
				return null;
			}
			using (FileStream f = File.OpenRead(path))
			{
				return new XmlSerializer(type).Deserialize(f);
			}
		}

		private static void Save(object item, string fileName)
		{
			Directory.CreateDirectory(Folder);
			// File.Create truncates an existing file, so each save replaces the previous contents.
			using (FileStream f = File.Create(Path.Combine(Folder, fileName)))
			{
				new XmlSerializer(item.GetType()).Serialize(f, item);
			}
		}
	}
}
