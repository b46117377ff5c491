/*
 * Checks a file back into a SourceSafe database through the SourceSafe COM type library, opening
 * it with the ini file and login taken from app settings. It acts only when the configured source
 * control type is exactly "Source Safe". For any other value Run does nothing.
 */
using SourceSafeTypeLib;

namespace SqlBuddy.App.Commands
{
	/// <summary>
	/// Summary description for CheckInFile.
	/// </summary>
    public class CheckInFile : Command
    {
        private string _fileName = ""; 
        public CheckInFile(string fileName) 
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
           		
                VSSItem f = vss.get_VSSItem(_fileName, false); // get a file object 
                // The local folder passed to the check-in is fixed and does not depend on the file
                // name.
                string sLocalFile = "c:\\temp\\";

                f.Checkin(null, sLocalFile, 0);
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
