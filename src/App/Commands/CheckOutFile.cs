/*
 * Checks a file out of a SourceSafe database through the SourceSafe COM type library, using the
 * ini file and login from app settings. Run does nothing unless the configured source control type
 * is exactly "Source Safe".
 */
using SourceSafeTypeLib;

namespace SqlBuddy.App.Commands
{
	/// <summary>
	/// Summary description for CheckOutFile.
	/// </summary>
    public class CheckOutFile : Command
    {
        private string _fileName = ""; 
        public CheckOutFile(string fileName) 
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
                // Checkout writes to this fixed local folder whatever file is named.
                string sLocalFile = "c:\\temp\\";

                f.Checkout(null, sLocalFile, 0);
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
