/*
 * Runs the SQL of a session's active statement, and shows details of a named database object.
 * ExecuteSql passes its session to CustomParamExecuteSqlStrategy. The strategy asks the user for
 * values of any parameters that UserParamSubstitutor finds, rewrites the statement text and
 * optionally wraps it for parse-only checking, then starts execution. When the statement's
 * CompletedExecution fires, the original text is put back. SimpleExecuteSqlStrategy runs the text
 * unchanged. InspectObject does its work in its constructors: it parses a name against the
 * session's data dictionary and shows an InspectionForm for it.
 */
#region Using

using System;
using System.Windows.Forms;
using SqlBuddy.GUI;

#endregion


namespace SqlBuddy.App.Commands
{
    public class ExecuteSql : Command
    {
        private Session _session;
        private bool _parseOnly;

        public ExecuteSql(Session s, bool parseOnly)
        {
            _session = s;
            _parseOnly = parseOnly;
        }

        #region Command Members

        public override void Run()
        {

            if (_session != null)
            {
                new CustomParamExecuteSqlStrategy(_session, _parseOnly).Execute();
                return;
            }
            MessageBox.Show("There is no statement to execute!");
            
        }


        /// <summary>
        /// Binds to the session that is active at construction time, not at Run. With no active
        /// session, _session is null and Run shows a message.
        /// </summary>
        public ExecuteSql(bool parseOnly) : this(Engine.Instance.ActiveSession, parseOnly)
        {
        }



        public override bool IsAvailable
        {
            // False while the session is running, so a second execution is not offered until the
            // first one ends.
            get { return _session != null && _session.State != Session.SessionState.Running; }
        }

        #endregion
    }

    public abstract class ExecuteSqlStrategy
    {
        protected Session _session;

        public ExecuteSqlStrategy(Session session)
        {
            _session = session;
        }

        public abstract void Execute();
    }

    public class SimpleExecuteSqlStrategy : ExecuteSqlStrategy
    {
        public SimpleExecuteSqlStrategy(Session session) : base(session)
        {
        }

        public override void Execute()
        {
            if (_session.State != Session.SessionState.Running)
            {
                _session.ExecuteCurrent();
            }
            else
            {
                MessageBox.Show(
                    "Cant't execute the SQL for the session becuase it's already executing. Use Stop first, or open a new session");
            }
        }
    }

    public class CustomParamExecuteSqlStrategy : ExecuteSqlStrategy
    {
        private Statement _runningStatement;
        private UserParamSubstitutor _subber;
        private bool _parseOnly;

        public CustomParamExecuteSqlStrategy(Session session, bool parseOnly) : base(session)
        {
            _parseOnly = parseOnly;
        }

        public override void Execute()
        {
            UserParamSubstitutor subber = new UserParamSubstitutor(_session.ActiveStatement.Sql);
            if (subber.FoundParameters.Length > 0)
            {
                var values = SqlBuddy.GUI.UserParametersForm.Show(subber.FoundParameters);
                if (values == null) return; // cancelled: nothing runs
                // Values are substituted by index, in the order FoundParameters lists them.
                for (int i = 0; i < values.Length; i++)
                {
                    subber.SubstituteParameter(i, values[i]);
                }
                _session.ActiveStatement.Sql = subber.Sql;
            }
            if (_parseOnly)
            {
                // SQL Server only checks the batch's syntax and runs none of it.
                _session.ActiveStatement.Sql = "SET PARSEONLY ON\n" + _session.ActiveStatement.Sql + "\nSET PARSEONLY OFF";
            }
            if (_session.State != Session.SessionState.Running)
            {
                // The run reads the text on its own thread, so the original goes back when it completes.
                _runningStatement = _session.ActiveStatement;
                // Kept in fields because the completion handler takes no arguments and needs them
                // to put the text back.
                _subber = subber;
                _runningStatement.CompletedExecution += new NotificationHandler(RestoreOriginalSql);
                _session.ExecuteCurrent();
            }
            else
            {
                MessageBox.Show(
                    "Cant't execute the SQL for the session becuase it's already executing. Use Stop first, or open a new session");
                // Nothing will complete in this case, so the text from before substitution goes
                // back at once.
                _session.ActiveStatement.Sql = subber.OriginalSql;
            }
        }

        private void RestoreOriginalSql()
        {
            _runningStatement.Sql = _subber.OriginalSql;
        }
    }


    #region Inspection class

    public class InspectObject : Command
    {
        private Session _source;
        private string _name;

        #region Command Members

        /// <summary>
        /// Does nothing; every constructor already calls Execute, so creating the object is what
        /// shows the form.
        /// </summary>
        public override void Run()
        {
        }

        public override bool IsAvailable
        {
            get { return true; }
        }


        #endregion

        #region Constructors

        public InspectObject()
        {
            Assert.Precondition(Engine.Instance.ActiveSession != null, "Cannot inspect when there is no session!");

            _source = Engine.Instance.ActiveSession;
            _name = _source.ActiveStatement.SelectedPortion;
            Execute();
        }

        public InspectObject(Session source)
        {
            // This checks the active session, not the source argument; a null source still fails
            // below, where its statement is read.
            Assert.Precondition(Engine.Instance.ActiveSession != null, "Cannot inspect when source is null!");

            _source = source;
            _name = source.ActiveStatement.SelectedPortion;
            Execute();
        }

        public InspectObject(string nameOfObjectToInspect)
        {
            _name = nameOfObjectToInspect;
            _source = Engine.Instance.ActiveSession;
            Execute();
        }

        #endregion

        private void Execute()
        {
            Assert.Precondition(_name != null, "Cannot Execute InspectObject when object name is null");
            Assert.Precondition(_source != null,
                                "Cannot Execute InspectObject when I don't know what session to use");

            // A name of only whitespace counts as nothing to inspect.
            if (_name.Trim().Length == 0)
            {
                ShowErrors("Nothing to inspect!");
                return;
            }
            DatabaseObject obj = DatabaseObject.Parse(_name, _source.DataDictionary);

            // A parsed object with no children is reported as not found, together with the
            // session's server name.
            if (obj.Children.Count == 0)
            {
                ShowErrors("No details found for " + _name + " in " + _source.ServerName);
                return;
            }

            var f = new InspectionForm();
            f.Update(obj.Name, obj.ChildTypeName, obj.Children);
            f.Show();
        }

        private void ShowErrors(string errors)
        {
            MessageBox.Show(errors);
        }
    }

    #endregion
}
