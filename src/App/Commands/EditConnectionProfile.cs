/*
 * Opens the connection profile editor for one profile. The whole profile list is passed along so
 * the presenter works against that list. The command is always available.
 */
using SqlBuddy.GUI;

namespace SqlBuddy.App.Commands
{
	/// <summary>
	/// Summary description for EditConnectionProfile.
	/// </summary>
	public class EditConnectionProfile : Command
	{
        private ConnectionProfile _profile;
        private ConnectionProfileList _profiles;

        public EditConnectionProfile(ConnectionProfileList profiles, ConnectionProfile profile) 
        {
            _profile = profile;
            _profiles = profiles;
        }

        public override void Run()
        {
            new ConnectionProfileEditPresenter(_profiles, _profile).Show();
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
