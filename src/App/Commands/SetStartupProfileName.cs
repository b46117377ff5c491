/*
 * Sets the starting connection name that AutoLogin reads, then saves the list under the "default"
 * key. An empty name makes AutoLogin fall back to the new-session flow.
 */
namespace SqlBuddy.App.Commands
{
	/// <summary>
	/// Summary description for SetStartupProfileName.
	/// </summary>
	public class SetStartupProfileName : Command
	{
        private ConnectionProfileList _profiles;
        private string _name = "";

        public SetStartupProfileName(string name, ConnectionProfileList profiles)
        {
            _name = name;
            _profiles = profiles;
        }

        public override void Run()
        {
            _profiles.StartingConnectionName = _name;
            AppStorage.SaveConnectionProfileList(_profiles, "default");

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
