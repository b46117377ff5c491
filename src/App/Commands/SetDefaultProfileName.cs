/*
 * Sets the list's default connection name and immediately saves the whole list under the "default"
 * key, so no separate save is needed. Any name is accepted, including an empty one.
 */
namespace SqlBuddy.App.Commands
{
	/// <summary>
	/// Summary description for SetDefaultProfileName.
	/// </summary>
	public class SetDefaultProfileName : Command
	{
        private ConnectionProfileList _profiles;
        private string _name = "";

        public SetDefaultProfileName(string name, ConnectionProfileList profiles)
        {
            _name = name;
            _profiles = profiles;
        }

        public override void Run()
        {
            _profiles.DefaultConnectionName = _name;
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
