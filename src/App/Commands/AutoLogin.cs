/*
 * Reads the "default" connection profile list and, if a starting connection name is set, logs in
 * with the first profile of that name and opens a session window for it. With no starting name it
 * falls back to the new-session command. Login errors are gathered into one message box rather
 * than thrown.
 */
using System;
using System.Windows.Forms;
using SqlBuddy.App;
using SqlBuddy.GUI.SessionUI;

namespace SqlBuddy.App.Commands
{
	/// <summary>
	/// Summary description for AutoLogin.
	/// </summary>
	public class AutoLogin : Command
	{
		public override void Run()
		{
            ConnectionProfileList profiles = AppStorage.LoadConnectionProfileList("default");
            // An empty starting name means no auto-login profile was chosen, so the user is sent
            // through the ordinary new-session flow instead.
            if (profiles.StartingConnectionName != "")
            {
                foreach (ConnectionProfile prof in profiles.Connections)
                {
                    if (prof.Name == profiles.StartingConnectionName)
                    {
                        Login login = new Login(prof);
                        login.Try();
                        // Only a login with zero errors creates a session. Otherwise each error
                        // becomes its own " - " line in the message.
                        if (login.Errors.Count == 0)
                        {
                            Session s = Engine.Instance.NewSession(login);
                            try
                            {
                                new SessionForm2(s).Show();
                            }
                            catch (Exception t)
                            {
                                MessageBox.Show(t.Message);
                            }
                        }
                        else
                        {
                            string message = "Automatic login failed for the following reasons: ";
                            foreach (string error in login.Errors)
                            {
                                message += "\n - " + error;
                            }
                            MessageBox.Show(message, "Error");
                        }
                        // Stops after the first profile whose name matches. If no profile matches,
                        // Run does nothing at all.
                        break;
                    }
                }
            }
            else
            {
                new NewSession().Run();
            }
		}

        /// <summary>
        /// This reads the settings' default connection name, which is a different value from the
        /// starting name that Run looks up.
        /// </summary>
        public override bool IsAvailable
        {
            get
            {
                return Engine.Instance.AppSettings.DefaultConnectionName != "";
            }
        }
	}
}
