/*
 * Asks for confirmation, then removes the profile from the list by its name. This command does not
 * call AppStorage itself, so whether the removal is saved depends on the list.
 */
using System.Windows.Forms;

namespace SqlBuddy.App.Commands
{
	/// <summary>
	/// Summary description for RemoveConnectionProfile.
	/// </summary>
	public class RemoveConnectionProfile : Command
	{
        private ConnectionProfile _profile;
        private ConnectionProfileList _profiles;

        public RemoveConnectionProfile(ConnectionProfileList profiles, ConnectionProfile profile) 
        {
            _profile = profile;
            _profiles = profiles;
        }

        public override void Run()
        {
			if (MessageBox.Show("Really remove connection profile '" + _profile.Name + "'?", "Question", MessageBoxButtons.YesNo) == DialogResult.Yes)
			{
				_profiles.RemoveProfile(_profile.Name);
			}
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
