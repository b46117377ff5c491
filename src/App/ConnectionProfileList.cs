using System;
using System.Collections;
using System.Xml.Serialization;

namespace SqlBuddy.App
{
	/// <summary>
	/// The saved connection profiles, unique by name, with the one AutoLogin starts with.
	/// </summary>
	[Serializable()]
	public class ConnectionProfileList
	{
		[XmlArrayAttribute("connections")]
		[XmlArrayItemAttribute("connection", typeof(ConnectionProfile))]
		public ArrayList Connections = new ArrayList();

		private string _startingConnectionName = "";

		public string StartingConnectionName
		{
			get { return _startingConnectionName; }
			set { _startingConnectionName = value == null ? "" : value; }
		}

		/// <summary>
		/// The application setting of that name (which enables "Open Default Session"), not stored in the list.
		/// </summary>
		[XmlIgnore()]
		public string DefaultConnectionName
		{
			get { return Engine.Instance.AppSettings.DefaultConnectionName; }
			set { Engine.Instance.AppSettings.DefaultConnectionName = value; }
		}

		/// <summary>
		/// Null when no profile has that name.
		/// </summary>
		public ConnectionProfile FindProfile(string name)
		{
			foreach (ConnectionProfile p in Connections)
			{
				if (p.Name == name)
				{
					return p;
				}
			}
			return null;
		}

		/// <summary>
		/// A profile with the same name is replaced in its place; otherwise the profile is appended.
		/// </summary>
		public void AddProfile(ConnectionProfile profile)
		{
			ConnectionProfile old = FindProfile(profile.Name);
			if (old != null)
			{
				Connections[Connections.IndexOf(old)] = profile;
			}
			else
			{
				Connections.Add(profile);
			}
		}

		public void RemoveProfile(string name)
		{
			ConnectionProfile p;
			while ((p = FindProfile(name)) != null)
			{
				Connections.Remove(p);
			}
		}
	}
}
