using SqlBuddy.GUI;
using SqlBuddy.GUI.SessionUI;

namespace SqlBuddy.App.Commands
{
	/// <summary>
	/// Summary description for CloseApplication.
	/// </summary>
	public class CloseApplication : Command
	{
        public override void Run()
        {
            // close all sessions first since these do the prompting if unsaved data
            new CloseAllSessions().Run();
            // then save app specific settings here
            AppStorage.SaveSettings(Engine.Instance.AppSettings);
            // then close the main form
            MainForm.Instance.Close();
            // do clean up on main form
            MainForm.Instance.Dispose();
            // signal the app to exit
            System.Windows.Forms.Application.Exit();
        }

        /// <summary>
        /// Always available, because closing the app needs no open session.
        /// </summary>
        public override bool IsAvailable
        {
            get
            {
                return true;
            }
        }
	}
}
