/*
 * Groups the database-level commands as nested Command subclasses. They copy a whole database or
 * one table to another database on the local server through SQL-DMO transfers, restore, create and
 * back up databases, drop objects, generate scripts, and open a table or procedure in a new query
 * session. Most act on Engine.Instance.ActiveSession, and most IsAvailable getters only check that
 * one exists. Restore, create and backup first show a form held in a gui field and do their work
 * from the form's Ok event. Cancel hides the form and clears the field. Changes to the server are
 * followed by MainForm.Instance.RefreshContent.
 */
#region Using

using System;
using System.Windows.Forms;
using SqlBuddy.App;
using SqlBuddy.App.DatabaseShema;
using SqlBuddy.GUI;
using SQLDMO;

#endregion


namespace SqlBuddy.App.Commands
{
    /// <summary>
    /// Holds no state of its own. It only contains the nested command classes and the two enums
    /// they share.
    /// </summary>
    public class DatabaseServices
    {
        public DatabaseServices()
        {
        }

        #region TransferDB class

        /// <summary>
        /// Copies a whole database into a target database through an SQL-DMO Transfer2 object:
        /// schema, data, users and every object kind flagged below. The source is looked up when
        /// the command is constructed, not when it runs. A command built while no session is open
        /// keeps a null source, and Transfer then only shows a message.
        /// </summary>
        public class TransferDB : Command
        {
            /// <summary>
            /// The source database found by name at construction. It stays null when there was no
            /// active session at that time, and always with the parameterless constructor.
            /// </summary>
            private SQLDMO.Database _database;
            private string _targetDatabase = "tempdb";

            #region Command Members

            public override void Run()
            {
                Transfer();
            }

            /// <summary>
            /// Leaves _database null, so Run only reports that there is no database to transfer.
            /// </summary>
            public TransferDB()
            {
            }

            /// <summary>
            /// Resolves the source now and keeps the default tempdb target.
            /// </summary>
            public TransferDB(string sourceDatabes)
            {
           
                if (Engine.Instance.ActiveSession != null)
                {
                    _database = Engine.Instance.ActiveSession.GetDatabase(sourceDatabes);
                }
           
            }

            /// <summary>
            /// The target name is stored even when there is no active session, but without one the
            /// source stays null and nothing is transferred.
            /// </summary>
            public TransferDB(string sourceDatabes, string targetDatabase)
            {
                if (Engine.Instance.ActiveSession != null) _database = Engine.Instance.ActiveSession.GetDatabase(sourceDatabes);
                _targetDatabase = targetDatabase;
            }


            /// <summary>
            /// Returns true even with no session open. A missing source is caught in Transfer
            /// instead.
            /// </summary>
            public override bool IsAvailable
            {
                get { return true; }
            }

            #endregion

            /// <summary>
            /// Sets every transfer option, then hands the object to the source database's Transfer.
            /// There is no try/catch here, so any error raised by SQL-DMO reaches whoever called
            /// Run.
            /// </summary>
            public void Transfer()
            {
                if (_database != null)
                {
                    // All CopyAll flags are set together with CopySchema and CopyData, so the copy
                    // covers both definitions and rows.
                    Transfer2Class trans = new Transfer2Class();
                    trans.CopyAllDefaults = true;
                    trans.CopyAllObjects = true;
                    trans.CopyAllRules = true;
                    trans.CopyAllStoredProcedures = true;
                    trans.CopyAllTables = true;
                    trans.CopyAllTriggers = true;
                    trans.CopyAllUserDefinedDatatypes = true;
                    trans.CopyAllViews = true;
                    trans.CopyData = SQLDMO.SQLDMO_COPYDATA_TYPE.SQLDMOCopyData_Replace;
                    trans.CopySchema = true;
                    // The copy goes to the target database (tempdb unless one was given) on the
                    // local server (".") over Windows authentication. DropDestObjectsFirst and
                    // Replace make existing objects and data there be overwritten.
                    trans.DestDatabase = _targetDatabase;
                    trans.DestServer = ".";
                    trans.DestUseTrustedConnection = true;
                    trans.DropDestObjectsFirst = true;
                    trans.IncludeUsers = true;
                    trans.IncludeDB = true;
                    trans.CopyAllFunctions = true;
                    _database.Transfer(trans);
                }
                else
                {
                    MessageBox.Show("Sorry, transfer was not attempted becuase there was no database to perform the transfer. Please ensure you have a session window open.");
                }
            }
        }

        #endregion

        #region RestoreDB class

        /// <summary>
        /// Shows a restore form, and on Ok runs a RESTORE DATABASE statement built from the form's
        /// values against master. Afterwards it puts back whatever catalog the session was using.
        /// </summary>
        public class RestoreDB : Command
        {
            /// <summary>
            /// Non-null while a form exists. InitAndShowUI does nothing while it is set, so a
            /// second Run on the same instance does not open a second form.
            /// </summary>
            private GUI.NavigationPanel.RestoreDatabaseUI gui;
            private string destDatabase = "";
            private string fileToRestore = "";
            /// <summary>
            /// Starts true, so the form opens with the replace option already chosen.
            /// </summary>
            private bool forceRestore = true;

            #region Command Members

            public override void Run()
            {
                InitAndShowUI();
            }

            public RestoreDB()
            {
            }

            /// <summary>
            /// Pre-fills the form's destination database name.
            /// </summary>
            public RestoreDB(string DestDatabase)
            {
                destDatabase = DestDatabase;
            }


            public override bool IsAvailable
            {
                get { return Engine.Instance.ActiveSession != null; }
            }

            #endregion

            /// <summary>
            /// Reads ActiveSession.SqlServer for the default restore path, so it needs an active
            /// session. Both handlers are attached before DoShow, so an Ok or Cancel on the shown
            /// form always reaches this instance.
            /// </summary>
            public void InitAndShowUI()
            {
                if (gui == null)
                {
                    gui = new SqlBuddy.GUI.NavigationPanel.RestoreDatabaseForm();
                    gui.Cancelled += new EventHandler(Cancel);
                    gui.Ok += new EventHandler(CheckUserInputAndRestore);
                    gui.DestDatabase = destDatabase;
                    gui.ForceRestore = forceRestore;
                    gui.RestoreFile = fileToRestore;
                    gui.DefaultRestorePath = Engine.Instance.ActiveSession.SqlServer.Registry.SQLDataRoot;
                    gui.DoShow();
                }
            }

            /// <summary>
            /// Leaves gui set, because Restore reads the destination, file and force flag from it.
            /// So, unlike after Cancel, a later Run on the same instance shows no form.
            /// </summary>
            private void CheckUserInputAndRestore(object o, System.EventArgs e)
            {
                gui.DoHide();
                Restore();
            }

            /// <summary>
            /// Clearing gui lets the next Run build a fresh form with the initial values.
            /// </summary>
            private void Cancel(object o, System.EventArgs e)
            {
                gui.DoHide();
                gui = null;
            }

            /// <summary>
            /// Saves the session's current catalog and switches to master so that the session's
            /// connection is not using the database being restored. The finally block switches back
            /// whether the restore succeeds or fails.
            /// </summary>
            public void Restore()
            {
                string initialCatalougueToUse = null;
                try
                {
                    initialCatalougueToUse = Engine.Instance.ActiveSession.Database.CatalogToUse;

                    Engine.Instance.ActiveSession.Database.CatalogToUse = "master";
                    // Brackets are doubled in the name and quotes in the path. For example,
                    // destination My]Db and file C:\a'b.bak give RESTORE DATABASE [My]]Db] FROM
                    // DISK = N'C:\a''b.bak'. A null value becomes an empty string.
                    string sqlToAttemptRestore = "RESTORE DATABASE [" + (gui.DestDatabase ?? "").Replace("]", "]]") + "] FROM DISK = N'" + (gui.RestoreFile ?? "").Replace("'", "''") + "'";
                    if (gui.ForceRestore)
                    {
                        // REPLACE lets the restore overwrite an existing database of the same
                        // name.
                        sqlToAttemptRestore = sqlToAttemptRestore + " WITH REPLACE";
                    }
                    Engine.Instance.ActiveSession.Database.Execute(sqlToAttemptRestore);
                    MainForm.Instance.RefreshContent();
                }
                catch (Exception e)
                {
                    // Errors from reading or switching the catalog or from the restore are all
                    // caught here and only shown. They are not rethrown.
                    MessageBox.Show("There were errors restoring your database: " + e.Message);
                }
                finally
                {
                    // If reading CatalogToUse threw, or it returned null, the variable is still
                    // null and the catalog is left as it is.
                    if (initialCatalougueToUse != null)
                    {
                        Engine.Instance.ActiveSession.Database.CatalogToUse = initialCatalougueToUse;
                    }
                }
            }
        }

        #endregion

        #region CreateDB class

        /// <summary>
        /// Shows a new-database form whose file paths follow the database name. On Ok it copies the
        /// form's values into a CreateDatabase object and executes the SQL that object generates.
        /// </summary>
        public class CreateDB : Command
        {
            /// <summary>
            /// Set in Run and read by RefreshUI to build file paths. RefreshUI therefore only works
            /// after Run has stored it.
            /// </summary>
            private SQLDMO.SQLServer sqlServer;
            /// <summary>
            /// The name the form starts with: "New Database" for the parameterless constructor,
            /// otherwise the given name.
            /// </summary>
            private string databaseName;
            private GUI.NavigationPanel.NewDatabaseUI gui;

            #region Command Members

            /// <summary>
            /// sqlServer must be read before CollectUserInput, because CollectUserInput calls
            /// RefreshUI, which reads it.
            /// </summary>
            public override void Run()
            {
                sqlServer = Engine.Instance.ActiveSession.SqlServer;
                CollectUserInput();
            }

            public CreateDB()
            {
                databaseName = "New Database";
            }

            public CreateDB(string databaseToCreate)
            {
                databaseName = databaseToCreate;
            }


            public override bool IsAvailable
            {
                get { return Engine.Instance.ActiveSession != null; }
            }

            #endregion

            /// <summary>
            /// The initial sizes and growth values for both files all start at 1. RefreshUI is
            /// called once before DoShow so that the paths are filled in when the form appears, and
            /// the Updated event recomputes them as the user edits.
            /// </summary>
            public void CollectUserInput()
            {
                if (gui == null)
                {
                    gui = new SqlBuddy.GUI.NavigationPanel.NewDatabaseForm();
                    gui.Cancelled += new EventHandler(Cancel);
                    gui.Ok += new EventHandler(CheckUserInputAndCreate);
                    gui.Updated += new EventHandler(RefreshUI);
                    gui.DbName = databaseName;
                    gui.LogInitialSize = 1;
                    gui.LogGrowth = 1;
                    gui.DataSizeInitial = 1;
                    gui.DataGrowth = 1;
                    RefreshUI(gui, null);
                    gui.DoShow();
                }
            }

            private void CheckUserInputAndCreate(object o, System.EventArgs e)
            {
                gui.DoHide();
                Create();
            }

            private void Cancel(object o, System.EventArgs e)
            {
                gui.DoHide();
                gui = null;
            }

            /// <summary>
            /// Spaces are removed from the name and other characters are kept. For example, data
            /// root C:\MSSQL and name Sales Db give DataFile C:\MSSQL\DATA\SalesDb_Data.mdf,
            /// LogFile C:\MSSQL\DATA\SalesDb_Log.ldf and FileName SalesDb. Each Updated event
            /// overwrites all three fields.
            /// </summary>
            private void RefreshUI(object o, System.EventArgs e)
            {
                gui.DataFile = sqlServer.Registry.SQLDataRoot + "\\DATA\\" + gui.DbName.Replace(" ", "") + "_Data.mdf";
                gui.LogFile = sqlServer.Registry.SQLDataRoot + "\\DATA\\" + gui.DbName.Replace(" ", "") + "_Log.ldf";
                gui.FileName = gui.DbName.Replace(" ", "");
            }

            /// <summary>
            /// Reads every value from gui, so it has to run while the form object is still held, as
            /// CheckUserInputAndCreate does. Errors from building or executing the SQL are shown in
            /// a message box.
            /// </summary>
            public void Create()
            {
                if (Engine.Instance.ActiveSession != null)
                {
                    try
                    {
                        CreateDatabase cdb = new CreateDatabase();

                        cdb.DbName = gui.DbName;
                        cdb.DbFileName = gui.FileName;
                        cdb.DbPhysicalName = gui.DataFile;
                        cdb.DbOnPrimary = gui.DataOnPrimary;
                        cdb.DbSize = gui.DataSizeInitial;
                        cdb.DbFileGrowth = gui.DataGrowth;
                
                        // The logical log name is the logical data file name plus "_log".
                        cdb.LogName = gui.FileName + "_log";
                        cdb.LogPhysicalName = gui.LogFile;
                        cdb.LogSize = gui.LogInitialSize;
                        cdb.LogFileGrowth = gui.LogGrowth;
                        Engine.Instance.ActiveSession.Database.Execute(cdb.GetSql());
                        MainForm.Instance.RefreshContent();
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show("There were errors creating your database: " + e.Message);
                    }
                }
                else
                {
                    MessageBox.Show("Couldn't perform action becuase you have no active session. Please open a session.");
                }
            }
        }

        #endregion

        #region BackupDB class

        /// <summary>
        /// Shows a form listing every database on the server, with a suggested backup file. On Ok
        /// an SQL-DMO Backup object writes the chosen database to that file.
        /// </summary>
        public class BackupDB : Command
        {
            private string databaseToBackup = "";
            private GUI.NavigationPanel.BackupDatabaseUI gui;
            /// <summary>
            /// Both constructors read Engine.Instance.ActiveSession.SqlServer directly, so this
            /// command can only be constructed while a session is active. The backup then goes to
            /// that server even if the active session changes later.
            /// </summary>
            private SQLDMO.SQLServer sqlServer;

            #region Command Members

            public override void Run()
            {
                InitAndShowGui();
            }

            public BackupDB()
            {
                sqlServer = Engine.Instance.ActiveSession.SqlServer;
            }

            public BackupDB(string name)
            {
                databaseToBackup = name;
                sqlServer = Engine.Instance.ActiveSession.SqlServer;
            }


            public override bool IsAvailable
            {
                get {
                    return Engine.Instance.ActiveSession != null; }
            }

            #endregion

            /// <summary>
            /// There is no try/catch here, so a failure from SQLBackup reaches the Ok event's
            /// caller. The database and file are whatever the form holds at that moment.
            /// </summary>
            public void Backup()
            {
                if (Engine.Instance.ActiveSession != null)
                {
                    SQLDMO.Backup backup = new BackupClass();
                    backup.Files = @"[" + gui.BackupFile + "]";
                    backup.Database = gui.DatabaseToBackup;
                    backup.SQLBackup(sqlServer);
                }
                else
                {
                    MessageBox.Show("Couldn't perform action becuase you have no active session. Please open a session.");
                }
            }

            /// <summary>
            /// Reads the server's database list, so it needs an active session. RefreshUI runs
            /// before DoShow so that the database and file fields are already filled when the form
            /// appears.
            /// </summary>
            public void InitAndShowGui()
            {
                if (gui == null)
                {
                    gui = new SqlBuddy.GUI.NavigationPanel.BackupDatabaseForm();
                    gui.Cancelled += new EventHandler(Cancel);
                    gui.Ok += new EventHandler(CheckUserInputAndBackup);
                    gui.Updated += new EventHandler(RefreshUI);
                    // The array is sized from Databases.Count and filled in enumeration order, so
                    // it holds one name per database.
                    string[] availableDbs = new string[Engine.Instance.ActiveSession.SqlServer.Databases.Count];
                    int i = 0;
                    foreach (SQLDMO.Database database in Engine.Instance.ActiveSession.SqlServer.Databases)
                    {
                        availableDbs[i] = database.Name;
                        i++;
                    }
                    gui.AvailableDatabases = availableDbs;
                    RefreshUI(gui, null);
                    gui.DoShow();
                }
            }

            private void CheckUserInputAndBackup(object o, System.EventArgs e)
            {
                gui.DoHide();
                Backup();
            }

            private void Cancel(object o, System.EventArgs e)
            {
                gui.DoHide();
                gui = null;
            }

            /// <summary>
            /// An empty selection on the form falls back to the name given to the constructor,
            /// which is empty for the parameterless one. The file is rebuilt on every Updated
            /// event, so its timestamp moves with each edit.
            /// </summary>
            private void RefreshUI(object o, System.EventArgs e)
            {
                if (gui.DatabaseToBackup == "")
                {
                    gui.DatabaseToBackup = databaseToBackup;
                }
                // For example, data root C:\MSSQL and database Sales give C:\MSSQL\Sales_bak
                // followed by the dd-MM-yyyy-HH-mm stamp and .bak. There is no DATA subfolder,
                // unlike the paths CreateDB builds.
                gui.BackupFile = sqlServer.Registry.SQLDataRoot + @"\" + gui.DatabaseToBackup + "_bak" + getDateString() + ".bak";
            }

            /// <summary>
            /// The stamp stops at minutes, so two backups of the same database in the same minute
            /// get the same file name.
            /// </summary>
            private string getDateString()
            {
                // "HH" is the 24-hour clock, so backups taken twelve hours apart get different names.
                return System.DateTime.Now.ToString("dd-MM-yyyy-HH-mm");
            }
        }

        #endregion

        #region Delete class

        /// <summary>
        /// Asks the user to confirm, then drops a database, table, view or stored procedure with a
        /// DROP statement built from the fields. Nothing happens if the user answers No.
        /// </summary>
        public class Delete : Command
        {
            public DatabaseServices.ObjectType objectType;
            public string objectName;
            /// <summary>
            /// The database that holds a table, view or procedure. When a whole database is dropped
            /// this field is not used.
            /// </summary>
            private string catalogueName;

            #region Command Members

            public override void Run()
            {
                DeleteObject();
            }

            public Delete(string deleteName, string databaseName, DatabaseServices.ObjectType deleteType)
            {
                objectType = deleteType;
                objectName = deleteName;
                catalogueName = databaseName;
            }


            public override bool IsAvailable
            {
                get { return Engine.Instance.ActiveSession != null; }
            }

            #endregion

            /// <summary>
            /// For example, table Orders in database Shop gives USE [Shop], a newline, then DROP
            /// TABLE [Orders]. A database Shop gives USE MASTER, a newline, then DROP DATABASE
            /// [Shop], so that the connection is not inside the database it drops.
            /// </summary>
            public void DeleteObject()
            {
                if (MessageBox.Show("Are you sure you want to drop " + objectName + "?", "Are you sure?", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    string query = "DROP ";
                    // Quoted once here with "]" doubled, because three of the branches use it.
                    string quotedCatalogue = (catalogueName ?? "").Replace("]", "]]");
                    try
                    {
                        if (objectType == DatabaseServices.ObjectType.Database)
                        {
                            query = "USE MASTER\n" + query;
                            query += "DATABASE";
                        }
                        else if (DatabaseServices.ObjectType.Table == objectType)
                        {
                            query = "USE [" + quotedCatalogue + "]\n" + query;
                            query += "TABLE";
                        }
                        else if (DatabaseServices.ObjectType.View == objectType)
                        {
                            query = "USE [" + quotedCatalogue + "]\n" + query;
                            query += "VIEW";
                        }
                        else if (DatabaseServices.ObjectType.StoredProc == objectType)
                        {
                            query = "USE [" + quotedCatalogue + "]\n" + query;
                            query += "PROCEDURE";
                        }
                        // The name is bracket-quoted with "]" doubled, so a]b becomes [a]]b]. A
                        // null name becomes [].
                        query = query + " [" + (objectName ?? "").Replace("]", "]]") + "]";
                        Engine.Instance.ActiveSession.Database.Execute(query);
                        // The refresh runs only after Execute returns without an error. Errors are
                        // shown with their raw message.
                        MainForm.Instance.RefreshContent();
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message);
                    }
                }
            }
        }

        #endregion

        #region TransferTB class

        /// <summary>
        /// Copies a single table, with its schema and data, into a target database on the local
        /// server over Windows authentication. The target defaults to tempdb.
        /// </summary>
        public class TransferTB : Command
        {
            private SQLDMO.Database _database;
            private string _targetDatabase = "tempdb";
            /// <summary>
            /// No constructor sets this, so the caller must assign it before Run. It is the name
            /// looked up in the source database's Tables collection.
            /// </summary>
            public string TableName;

            #region Command Members

            public override void Run()
            {
                Transfer();
            }

            public TransferTB()
            {
            }

            public TransferTB(string sourceDatabes)
            {
                if (Engine.Instance.ActiveSession != null) _database = Engine.Instance.ActiveSession.GetDatabase(sourceDatabes);
            }

            public TransferTB(string sourceDatabes, string targetDatabase)
            {
                if (Engine.Instance.ActiveSession != null) _database = Engine.Instance.ActiveSession.GetDatabase(sourceDatabes);
                _targetDatabase = targetDatabase;
            }


            /// <summary>
            /// Unlike TransferDB, this needs an active session to be available.
            /// </summary>
            public override bool IsAvailable
            {
                get { return Engine.Instance.ActiveSession != null; }
            }

            #endregion

            /// <summary>
            /// Errors from the table lookup and the transfer are caught and shown. The else branch
            /// runs whenever _database is null, for example after the parameterless constructor or
            /// when no session existed at construction.
            /// </summary>
            public void Transfer()
            {
                if (_database != null)
                {
                    try
                    {
                        // Only the table named TableName is transferred. All CopyAll flags are off
                        // so nothing else goes with it.
                        SQLDMO.Table table = (SQLDMO.Table) _database.Tables.Item(TableName, null);
                        Transfer2Class trans = new Transfer2Class();
                        // Adds just this table, by name, type and owner, to the transfer's object
                        // list.
                        trans.AddObjectByName(table.Name, table.TypeOf, table.Owner);
                        trans.CopyAllDefaults = false;
                        trans.CopyAllObjects = false;
                        trans.CopyAllRules = false;
                        trans.CopyAllStoredProcedures = false;
                        trans.CopyAllTables = false;
                        trans.CopyAllTriggers = false;
                        trans.CopyAllUserDefinedDatatypes = false;
                        trans.CopyAllViews = false;
                        trans.CopyData = SQLDMO.SQLDMO_COPYDATA_TYPE.SQLDMOCopyData_Replace;
                        trans.CopySchema = true;
                        trans.DestDatabase = _targetDatabase;
                        trans.DestServer = ".";
                        trans.DestUseTrustedConnection = true;
                        // A table with the same name in the target is dropped and created again
                        // before the data is copied.
                        trans.DropDestObjectsFirst = true;
                        trans.IncludeUsers = false;
                        trans.IncludeDB = false;
                        trans.CopyAllFunctions = false;
                        _database.Transfer(trans);
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show("There were errors transferring the table: " + e.Message);
                    }
                }
                else
                {
                    MessageBox.Show("Couldn't perform action becuase you have no active session. Please open a session.");
                }
            }
        }

        #endregion

        #region ScriptTable class

        /// <summary>
        /// Opens a new session window whose editor holds the generated script for a table. The
        /// script is shown but not executed.
        /// </summary>
        public class ScriptTable : Command
        {
            private SqlBuddy.App.DatabaseShema.Table _table;
            private SqlBuddy.App.DatabaseShema.DbScriptType _scriptType;


            #region Command Members

            public ScriptTable(SqlBuddy.App.DatabaseShema.Table table, DbScriptType type)
            {
                _table = table;
                _scriptType = type;
            }


            #endregion

            #region Command Members

            /// <summary>
            /// The scripter comes from the current session's database, and the new session is built
            /// from that same session. The script text is put into the new session's active
            /// statement after NewSession.Run has created it.
            /// </summary>
            public override void Run()
            {
                ISchemaScripter scripter = Engine.Instance.ActiveSession.Database.SchemaScripter;
                NewSession createSessionCommand = new NewSession(Engine.Instance.ActiveSession);

                createSessionCommand.Run();
                createSessionCommand.SessionBuilt.ActiveStatement.Sql = scripter.ScriptObject(_table, _scriptType);
            }


            #endregion

            /// <summary>
            /// Always true, but Run still reads Engine.Instance.ActiveSession.
            /// </summary>
            public override bool IsAvailable
            {
                get { return true; }
            }
        }

        #endregion

        #region ScriptSproc class

        /// <summary>
        /// Like ScriptTable, but it scripts a stored procedure into a new session window, without
        /// running it.
        /// </summary>
        public class ScriptSproc : Command
        {
            private SqlBuddy.App.DatabaseShema.StoredProcedure _procedure;
            private SqlBuddy.App.DatabaseShema.DbScriptType _scriptType;


            #region Command Members

            public ScriptSproc(SqlBuddy.App.DatabaseShema.StoredProcedure procedure, DbScriptType type)
            {
                _procedure = procedure;
                _scriptType = type;
            }


            #endregion

            #region Command Members

            /// <summary>
            /// The same order as ScriptTable: take the scripter, build the session, then set the
            /// statement text.
            /// </summary>
            public override void Run()
            {
                ISchemaScripter scripter = Engine.Instance.ActiveSession.Database.SchemaScripter;
                NewSession createSessionCommand = new NewSession(Engine.Instance.ActiveSession);
                createSessionCommand.Run();
                createSessionCommand.SessionBuilt.ActiveStatement.Sql = scripter.ScriptObject(_procedure, _scriptType);
            }


            #endregion

            public override bool IsAvailable
            {
                get { return true; }
            }
        }

        #endregion

        #region ObjectType enum

        /// <summary>
        /// Delete turns each of the four kinds into a DROP keyword. GenerateScript only produces
        /// text for Table and StoredProc.
        /// </summary>
        public enum ObjectType
        {
            Database,
            Table,
            View,
            StoredProc
        }

        #endregion

        #region ScriptType enum

        /// <summary>
        /// In GenerateScript, a table yields text only for CREATE and DROP. With the StoredProc
        /// kind, CREATE, DROP and ALTER script an existing procedure, while INSERT and UPDATE build
        /// a new procedure from a table's columns.
        /// </summary>
        public enum ScriptType
        {
            UPDATE,
            INSERT,
            CREATE,
            DROP,
            ALTER
        }

        #endregion

        #region GenerateScript class

        /// <summary>
        /// Produces script text for a table or procedure. Depending on _scriptToFile it either
        /// saves the text through a save dialog or opens it in a new session bound to DatabaseName.
        /// </summary>
        public class GenerateScript : Command
        {
            public DatabaseServices.ObjectType objectType;
            public string objectName;
            public DatabaseServices.ScriptType scriptTypeToGen;
            private SQLDMO.Database _database;
            public bool _scriptToFile;
            public string DatabaseName;

            #region Command Members

            public override void Run()
            {
                Generate();
            }


            public override bool IsAvailable
            {
                get { return Engine.Instance.ActiveSession != null; }
            }

            #endregion

            /// <summary>
            /// The database object is found now, so a command built with no active session always
            /// ends in the no-session message.
            /// </summary>
            public GenerateScript(DatabaseServices.ScriptType typeOfScript, DatabaseServices.ObjectType objectToGen, string objectName, string databaseName, bool scritpToFile)
            {
                this.objectName = objectName;
                objectType = objectToGen;
                scriptTypeToGen = typeOfScript;
                if (Engine.Instance.ActiveSession != null) _database = Engine.Instance.ActiveSession.GetDatabase(databaseName);
                DatabaseName = databaseName;
                _scriptToFile = scritpToFile;
            }

            /// <summary>
            /// Always returns an empty string; the script goes to a file or a session instead.
            /// Combinations that no branch handles, such as a table with ALTER or the View and
            /// Database kinds, leave the text empty, and the empty text is still saved or opened.
            /// </summary>
            public string Generate()
            {
                if (_database != null)
                {
                    string scriptContent = "";
                    if (objectType == DatabaseServices.ObjectType.Table)
                    {
                        SQLDMO.Table table = (SQLDMO.Table) _database.Tables.Item(objectName, null);
                        switch (scriptTypeToGen)
                        {
                            // CREATE uses the default script type and DROP uses the drop type.
                            case DatabaseServices.ScriptType.CREATE:
                                // No file is given to Script; the returned text is what gets shown or
                                // saved here.
                                scriptContent = table.Script(SQLDMO.SQLDMO_SCRIPT_TYPE.SQLDMOScript_Default, null, "", SQLDMO.SQLDMO_SCRIPT2_TYPE.SQLDMOScript2_Default);
                                break;
                            case DatabaseServices.ScriptType.DROP:
                                scriptContent = table.Script(SQLDMO.SQLDMO_SCRIPT_TYPE.SQLDMOScript_Drop, null, "", SQLDMO.SQLDMO_SCRIPT2_TYPE.SQLDMOScript2_Default);
                                break;
                        }
                    }
                    else if (objectType == DatabaseServices.ObjectType.StoredProc)
                    {
                        // With INSERT or UPDATE, objectName is read as a table name. A new
                        // procedure is generated from that table's columns instead of scripting an
                        // existing procedure.
                        if (scriptTypeToGen != DatabaseServices.ScriptType.INSERT && scriptTypeToGen != DatabaseServices.ScriptType.UPDATE)
                        {
                            SQLDMO.StoredProcedure procedure = (SQLDMO.StoredProcedure) _database.StoredProcedures.Item(objectName, null);
                            switch (scriptTypeToGen)
                            {
                                case DatabaseServices.ScriptType.CREATE:
                                    scriptContent = procedure.Script(SQLDMO.SQLDMO_SCRIPT_TYPE.SQLDMOScript_Default, null, SQLDMO.SQLDMO_SCRIPT2_TYPE.SQLDMOScript2_Default);
                                    break;
                                case DatabaseServices.ScriptType.DROP:
                                    scriptContent = procedure.Script(SQLDMO.SQLDMO_SCRIPT_TYPE.SQLDMOScript_Drop, null, SQLDMO.SQLDMO_SCRIPT2_TYPE.SQLDMOScript2_Default);
                                    break;
                                case DatabaseServices.ScriptType.ALTER:
                                    // The script is the same one CREATE produces; only the keyword
                                    // replaced below differs.
                                    scriptContent = procedure.Script(SQLDMO.SQLDMO_SCRIPT_TYPE.SQLDMOScript_Default, null, SQLDMO.SQLDMO_SCRIPT2_TYPE.SQLDMOScript2_Default);
                                    // Only the first "CREATE", the procedure's own, becomes "ALTER";
                                    // one inside the procedure body stays.
                                    scriptContent = new System.Text.RegularExpressions.Regex("CREATE").Replace(scriptContent, "ALTER", 1);
                                    break;
                            }
                        }
                        else
                        {
                            SQLDMO.Table sourceTable = (SQLDMO.Table) _database.Tables.Item(objectName, null);
                            SQLDMO.Columns cols = sourceTable.Columns;
                            System.Text.StringBuilder strSpScript = new System.Text.StringBuilder();
                            System.Text.StringBuilder strSpInititator = new System.Text.StringBuilder();
                            System.Text.StringBuilder strPart1 = new System.Text.StringBuilder();
                            System.Text.StringBuilder strPart2 = new System.Text.StringBuilder();

                            // For example, table Orders with columns Id int and Name varchar(50)
                            // and INSERT give CREATE PROCEDURE Orders_INSERT, parameters @Id int
                            // and @Name varchar(50), AS, INSERT INTO [Orders] ( Id, Name) VALUES (
                            // @Id, @Name), then GO. The procedure name is not bracket-quoted.
                            strSpScript.AppendFormat("CREATE PROCEDURE {0}_{1}", objectName, scriptTypeToGen);
                            strSpScript.Append(System.Environment.NewLine);
                            switch (scriptTypeToGen)
                            {
                                case DatabaseServices.ScriptType.INSERT:
                                    strPart1.AppendFormat("INSERT INTO [{0}] (", objectName);
                                    strPart1.Append(System.Environment.NewLine);
                                    strPart2.Append("VALUES (");
                                    strPart2.Append(System.Environment.NewLine);
                                    break;
                                case DatabaseServices.ScriptType.UPDATE:
                                    // The UPDATE body sets every column of the row whose primary
                                    // key columns (collected in strPart2) equal their parameters.
                                    strPart1.AppendFormat("UPDATE [{0}]", objectName);
                                    strPart1.Append(System.Environment.NewLine);
                                    strPart1.Append("SET");
                                    strPart1.Append(System.Environment.NewLine);
                                    break;
                            }
                            // For every column, one loop pass adds a parameter line and the
                            // matching part for INSERT or UPDATE. This keeps the parameters,
                            // column list and values in the same order.
                            foreach (SQLDMO.Column tableColumn in cols)
                            {
                                strSpInititator.AppendFormat("    @{0} {1}", tableColumn.Name, tableColumn.Datatype);
                                // Only these types get a length suffix, e.g. varchar of length 50
                                // becomes "@Name varchar(50)", and decimal and numeric their
                                // precision and scale. Every other type is declared without a size.
                                if (tableColumn.Datatype == "binary" || tableColumn.Datatype == "char" || tableColumn.Datatype == "nchar" || tableColumn.Datatype == "nvarchar" || tableColumn.Datatype == "varbinary" || tableColumn.Datatype == "varchar")
                                {
                                    strSpInititator.AppendFormat("({0})", tableColumn.Length);
                                }
                                else if (tableColumn.Datatype == "decimal" || tableColumn.Datatype == "numeric")
                                {
                                    strSpInititator.AppendFormat("({0},{1})", tableColumn.NumericPrecision, tableColumn.NumericScale);
                                }
                                strSpInititator.Append(",");
                                strSpInititator.Append(System.Environment.NewLine);
                                switch (scriptTypeToGen)
                                {
                                    case DatabaseServices.ScriptType.INSERT:
                                        strPart2.AppendFormat("    @{0},", tableColumn.Name);
                                        strPart2.Append(System.Environment.NewLine);
                                        strPart1.AppendFormat("    {0},", tableColumn.Name);
                                        strPart1.Append(System.Environment.NewLine);
                                        break;
                                    case DatabaseServices.ScriptType.UPDATE:
                                        strPart1.AppendFormat("    {0} = @{0},", tableColumn.Name);
                                        strPart1.Append(System.Environment.NewLine);
                                        if (tableColumn.InPrimaryKey)
                                        {
                                            // strPart2 is empty until the first key column, which
                                            // decides between WHERE and AND. For example, key
                                            // columns Id and Line give WHERE Id = @Id AND Line =
                                            // @Line.
                                            strPart2.AppendFormat(strPart2.Length == 0 ? "WHERE {0} = @{0}" : " AND {0} = @{0}", tableColumn.Name);
                                        }
                                        break;
                                }
                            }
                            // Each parameter line ends in "," plus Environment.NewLine; removing
                            // both drops the trailing comma and newline of the last entry. With no
                            // columns this would go out of range and throw.
                            strSpScript.Append(strSpInititator.Remove(strSpInititator.Length - 1 - System.Environment.NewLine.Length, 1 + System.Environment.NewLine.Length));
                            strSpScript.Append(System.Environment.NewLine);
                            strSpScript.Append("AS");
                            strSpScript.Append(System.Environment.NewLine);
                            // Removes the last comma and newline from the column list for INSERT,
                            // or from the last SET assignment for UPDATE.
                            strSpScript.Append(strPart1.Remove(strPart1.Length - 1 - System.Environment.NewLine.Length, 1 + System.Environment.NewLine.Length));
                            if (scriptTypeToGen == DatabaseServices.ScriptType.INSERT)
                            {
                                strSpScript.Append(")");
                                strSpScript.Append(System.Environment.NewLine);
                                // Closes the column list, then the VALUES list after its trailing
                                // comma has been removed.
                                strSpScript.Append(strPart2.Remove(strPart2.Length - 1 - System.Environment.NewLine.Length, 1 + System.Environment.NewLine.Length));
                                strSpScript.Append(")");
                            }
                            else if (strPart2.Length > 0)
                            {
                                strSpScript.Append(System.Environment.NewLine);
                                strSpScript.Append(strPart2);
                            }
                            strSpScript.Append(System.Environment.NewLine);
                            strSpScript.Append("GO");
                            scriptContent = strSpScript.ToString();
                        }
                    }
                    // When saving, the dialog suggests objectName followed by .sql.
                    if (_scriptToFile)
                    {
                        SaveScript(objectName + ".sql", scriptContent);
                    }
                    else
                    {
                        NewSession createSessionCommand = new NewSession(Engine.Instance.ActiveSession);
                        createSessionCommand.Run();
                        Session createdSession = createSessionCommand.SessionBuilt;
                        createdSession.DatabaseName = DatabaseName;
                        createdSession.ActiveStatement.Sql = scriptContent;
                    }
                }
                else
                {
                    MessageBox.Show("Couldn't perform action becuase you have no active session. Please open a session.");
                }
                return "";
            }

            /// <summary>
            /// Shows a save dialog starting in c:\ and writes the script only when the user
            /// confirms. Cancelling returns without writing. An empty file name falls back to
            /// mydoc.sql. The StreamWriter overwrites an existing file with the same name.
            /// </summary>
            public void SaveScript(string fileName, string script)
            {
                System.Windows.Forms.SaveFileDialog saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
                saveFileDialog1.InitialDirectory = @"c:\";
                saveFileDialog1.RestoreDirectory = true;
                saveFileDialog1.AddExtension = true;
                saveFileDialog1.Filter = "SQL Files (*.sql)|*.sql| All Files (*.*)|*.*";
                if (fileName == "")
                {
                    saveFileDialog1.FileName = "mydoc.sql";
                }
                else
                {
                    saveFileDialog1.FileName = fileName;
                }
                if (saveFileDialog1.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                System.IO.StreamWriter sw = new System.IO.StreamWriter(saveFileDialog1.FileName);
                sw.Write(script);
                sw.Close();
            }
        }

        #endregion

        #region OpenTable class

        /// <summary>
        /// Opens a new session on the given database, loads a query for the table's first rows and
        /// executes it at once, then runs ToggleSqlPane on the new session's form.
        /// </summary>
        public class OpenTable : Command
        {
            /// <summary>
            /// Put into the query as a number. For example, 100 and table Order Lines give select
            /// top 100 * from [Order Lines].
            /// </summary>
            private int rowsToOpen;
            public string TableName;
            public string DatabaseName;

            public OpenTable(string tableName, string databaseName, int rows)
            {
                Assert.Precondition((databaseName != "") && (databaseName != null), "Database name must not be '' or null");
                rowsToOpen = rows;
                TableName = tableName;
                DatabaseName = databaseName; 
            }

            #region Command Members

            public override void Run()
            {
                if (Engine.Instance.ActiveSession != null)
                {
                    var createSessionCommand = new NewSession(Engine.Instance.ActiveSession);
                    createSessionCommand.Run();
                    Session createdSession = createSessionCommand.SessionBuilt;
                    // When NewSession builds no session, nothing further is done and no message is
                    // shown.
                    if (createdSession != null)
                    {
                        createdSession.DatabaseName = DatabaseName;
                        // The table name is bracket-quoted with "]" doubled.
                        createdSession.ActiveStatement.Sql = "select top " + rowsToOpen + " * from [" + (TableName ?? "").Replace("]", "]]") + "]";
                        createdSession.ActiveStatement.ClearSaveTag();
                        // Runs with parseOnly false, through the same parameter substitution as
                        // any other executed statement.
                        new ExecuteSql(createdSession, false).Run();
                        new ToggleSqlPane(createSessionCommand.Form).Run();
                    }
                }
                else
                {
                    MessageBox.Show("Couldn't perform action becuase you have no active session. Please open a session.");
                }
            }


            public override bool IsAvailable
            {
                get { return Engine.Instance.ActiveSession != null; }
            }

            #endregion
        }

        #endregion

        #region OpenSP class

        /// <summary>
        /// Opens a new session on the given database with the procedure's name as its only text.
        /// Nothing is executed.
        /// </summary>
        public class OpenSP : Command
        {
            public string SpName;
            public string DatabaseName;

            public OpenSP(string spName, string databaseName)
            {
                Assert.Precondition((databaseName != "") && (databaseName != null), "Database name must not be '' or null");
                SpName = spName;
                DatabaseName = databaseName;
            }

            #region Command Members

            public override void Run()
            {
                if (Engine.Instance.ActiveSession != null)
                {
                    var createSessionCommand = new NewSession(Engine.Instance.ActiveSession);
                    createSessionCommand.Run();
                    Session createdSession = createSessionCommand.SessionBuilt;
                    createdSession.DatabaseName = DatabaseName;
                    // The bare name goes into the editor; no EXEC or quoting is added.
                    createdSession.ActiveStatement.Sql = SpName;
                }
                else
                {
                    MessageBox.Show("Couldn't perform action becuase you have no active session. Please open a session.");
                }
            }


            public override bool IsAvailable
            {
                get { return Engine.Instance.ActiveSession != null; }
            }

            #endregion
        }

        #endregion
    }
}
