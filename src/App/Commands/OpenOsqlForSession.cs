/*
 * Opens a command window running osql against the active session's server and default database. It
 * logs in with Windows authentication or with the profile's user name and password. Every value is
 * wrapped in double quotes.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace SqlBuddy.App.Commands
{
	/// <summary>
	/// Summary description for OpenOsqlForSession.
	/// </summary>
	public class OpenOsqlForSession : Command
	{
		public override void Run()
		{
			ProcessStartInfo start = new ProcessStartInfo();
            start.FileName = "cmd";
			start.ErrorDialog = true;
            start.WindowStyle = ProcessWindowStyle.Normal;
            ConnectionProfile prof = Engine.Instance.ActiveSession.ConnectionProfileUsed;

            // /K keeps the cmd window open after osql exits. For example, server srv with a
            // trusted login and database db gives /K osql -S "srv" -E -d"db".
            start.Arguments = @"/K osql -S " + QuoteArgument(prof.ServerName);
            if (prof.UseTrusted)
            {
                start.Arguments += " -E";
            }
            else
            {
                start.Arguments += " -U" + QuoteArgument(prof.UserName) + " -P" + QuoteArgument(prof.Password);
            }
            start.Arguments += " -d" + QuoteArgument(prof.DefaultDatabase);
            start.UseShellExecute = false;
            Process.Start(start);
		}

		/// <summary>
		/// Any embedded double quotes are removed rather than escaped, and null becomes an empty
		/// quoted string "".
		/// </summary>
		private static string QuoteArgument(string value)
		{
			return "\"" + (value == null ? "" : value.Replace("\"", "")) + "\"";
		}

		public override bool IsAvailable
		{
			get
			{
				return Engine.Instance.ActiveSession != null;
			}
		}
	}
}
