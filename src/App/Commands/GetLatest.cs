/*
 * Fetches the latest copy of a file from a SourceSafe database through the SourceSafe COM type
 * library, using the ini file and login from app settings. Run does nothing unless the source
 * control type is exactly "Source Safe".
 */
using SourceSafeTypeLib;

namespace SqlBuddy.App.Commands
{
	/// <summary>
	/// Summary description for GetLatest.
	/// </summary>
	public class GetLatest : Command
	{
        private string _fileName = ""; 
        public GetLatest(string fileName) 
        {
            _fileName = fileName;
        }
        public override void Run()
        {
            if (Engine.Instance.AppSettings.SOURCECONTROLTYPE == "Source Safe")
            {
                VSSDatabase vss = new VSSDatabaseClass();
                vss.Open(Engine.Instance.AppSettings.SSINIFILE,
                    Engine.Instance.AppSettings.SOURCECONTROLLOGIN,
                    "PASSWORD_PLACEHOLDER");
           		
                VSSItem f = vss.get_VSSItem(_fileName, false);
                string sLocalFile = "c:\\temp\\";

                // Get takes the local path by reference, and here it is always the same fixed
                // folder.
                f.Get(ref sLocalFile, 0);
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
