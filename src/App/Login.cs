/*
 * Makes one connection attempt built from a ConnectionProfile. Try checks the profile, builds a
 * SQL Server connection string and initialises a Database. Problems are collected in Errors
 * instead of thrown, so callers read Errors after Try and use Database only when Errors is empty.
 */
using System;
using System.Collections;

namespace SqlBuddy.App
{
	public class Login
	{
		public Database Database = null;
		private ConnectionProfile _profile = null;
		private ArrayList _errors = new ArrayList();
		private bool _alreadyTried = false;

		public Login(ConnectionProfile profile)
		{
			_profile = profile;
		}

		public ConnectionProfile ProfileUsed
		{
			get
			{
				return _profile;
			}
		}

		/// <summary>
		/// Each Login can be tried only once. Clone gives a fresh one for the same profile.
		/// </summary>
		public void Try()
		{
			if (_alreadyTried)
			{
				throw new ApplicationException("Cannot use the same login twice.");
			}

			_alreadyTried = true;

			DetectProfileErrors();

			if (_errors.Count > 0)
			{
				// Database stays null when the profile is incomplete.
				return;
			}
			
			string connectionString = "data source=_SERVER_;initial catalog=_CATALOG;";

			if (_profile.UseTrusted)
			{
				connectionString += "trusted_connection=true";
			}
			else
			{
				connectionString += "user id=_USERID_;password=_PASS_";
			}

			// The placeholders are replaced by plain text substitution. With a trusted connection
			// the user and password placeholders are absent, so those two replacements change
			// nothing.
			connectionString = connectionString.Replace("_SERVER_", _profile.ServerName);
			connectionString = connectionString.Replace("_USERID_", _profile.UserName);
			connectionString = connectionString.Replace("_PASS_", _profile.Password);
			connectionString = connectionString.Replace("_CATALOG", _profile.DefaultDatabase);

			Database = new Database();

			try
			{

				Database.Initialise(connectionString);
			}
			catch (Exception e)
			{
				// A connection failure becomes an error message, though Database has already been
				// assigned.
				_errors.Add(e.Message);
			}
		}
		
		private void DetectProfileErrors()
		{
			if (_profile.ServerName.Trim() == "")
			{
				_errors.Add("Please supply a server name.");
			}
			
			if (!_profile.UseTrusted && _profile.UserName.Trim() == "")
			{
				_errors.Add("Please supply a username\n");
			}
		}

		public Login Clone()
		{
			return new Login(_profile);
		}

		public IList Errors
		{
			get
			{
				return _errors;
			}
		}
	}
}
