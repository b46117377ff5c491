/*
 * Hands a URL or path to the shell through Process.Start, which opens it with its registered
 * program, such as the default browser.
 */
using System.Diagnostics;
using SqlBuddy.GUI;

namespace SqlBuddy.App.Commands
{
	/// <summary>
	/// Summary description for OpenBrowser.
	/// </summary>
	public class OpenBrowser : Command
	{
		string _url;

		public OpenBrowser( string url )
		{
			_url = url;
		}

		public override void Run()
		{
			Process.Start(_url);
		}

		public override bool IsAvailable
		{
			get
			{
				return true;
			}
		}
	}
}
