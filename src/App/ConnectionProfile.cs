/*
 * Plain serializable holder for one connection profile. The five strings start as "" and every
 * setter turns null into "", so checks such as the edit dialog's Name != "" never meet null.
 * UseTrusted is kept as given.
 */
using System;

namespace SqlBuddy.App
{
	/// <summary>
	/// How to log in to one server. Strings are never null, so Login can trim them.
	/// </summary>
	[Serializable()]
	public class ConnectionProfile
	{
		private string _name = "";
		private string _serverName = "";
		private string _userName = "";
		private string _password = "";
		private string _defaultDatabase = "";
		private bool _useTrusted = false;

		public string Name
		{
			get { return _name; }
			set { _name = value == null ? "" : value; }
		}

		public string ServerName
		{
			get { return _serverName; }
			set { _serverName = value == null ? "" : value; }
		}

		public string UserName
		{
			get { return _userName; }
			set { _userName = value == null ? "" : value; }
		}

		public string Password
		{
			get { return _password; }
			set { _password = value == null ? "" : value; }
		}

		public string DefaultDatabase
		{
			get { return _defaultDatabase; }
			set { _defaultDatabase = value == null ? "" : value; }
		}

		/// <summary>
		/// When true, the edit dialog disables the user and password boxes and the profile list
		/// shows "(trusted)" in place of the user name, but both values stay stored.
		/// </summary>
		public bool UseTrusted
		{
			get { return _useTrusted; }
			set { _useTrusted = value; }
		}
	}
}
