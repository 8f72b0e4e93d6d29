using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using PrivaLio.DataBase;
using System.Globalization;
using System.Diagnostics;
using sessioninterfaces.SRSConfigurationReporting.TemeoutManagement;

namespace sessioninterfaces.SRSConfigurationReporting
{
    /// <summary>
    /// This class save changes and snapshot of Active Directory in Database.<br />
    /// Changes and snapshot represent the type IConfRepPropertyValue object - list of IConfRepPropertyValue objects.<br />
    /// IConfRepPropertyValue object consists of three objects: ObjectProperty, ObjectType and Session.<br />
    /// ObjectProperty object contains information about property value.<br />
    /// ObjectType object contains information about type of Active Directory object, whitch property was changed or which property presented in database snapshot.<br />
    /// Session object contains information about snapshot or session start and finish time and the date of snapshot or session. <br />
    /// Also, class allows delete snapshot with given ID (which defined at the moment of session starting) and get information about all available sessions and number of sessions in the database.
    /// </summary>
    public class ConfRepGeneralWorkflow : IConfRepGeneralWorkflow
    {
        protected string sDatabase;                                 // contain connection string database parameter
        protected string sConnectionString;                         // contain connection string to the database
        protected string sManagedObject;                            // contain managed object
        protected DateTime dtSession;
        protected bool bIfZeroSession = false;
        protected string sFormat = "d";                             // contain format of date and time (perform as 06/04/2009)
        protected CultureInfo provider = CultureInfo.InvariantCulture;
        protected int intMaxQuerySize = 1;                          // contain configuration parameter - maximum size of bulk insert SQL-query to database in kB
        protected Dictionary<string, string> dDoubledProperties = new Dictionary<string, string>();      // contain name of property, which need to be saved into database twice 
        protected readonly string _sName = "Name";
        protected readonly string _sObjectPath = "ObjectPath";
        protected readonly string _sSid = "Objectsid";

        /// <summary>
        /// Constructor creates ConfRepGeneralWorkflow class object and sets the necessary parameters (connection string to the database and managed object).
        /// </summary>
        /// <param name="ConnectionString">Connection string to the database  <see cref="T:System.String"/></param>
        /// <param name="ManagedObject">Managed object, cannot be null  <see cref="T:System.String"/></param>
        public ConfRepGeneralWorkflow(string ConnectionString, string ManagedObject)
        {
            sConnectionString = ConnectionString;
            sManagedObject = ManagedObject;

            GeneralWorkflowPreperation();
        }

        /// <summary>
        /// Constructor creates ConfRepGeneralWorkflow class object and sets the necessary parameters in case of zero sessions.
        /// </summary>
        /// <param name="ConnectionString">Connection string to the database  <see cref="T:System.String"/></param>
        /// <param name="ManagedObject">Managed object, cannot be null  <see cref="T:System.String"/></param>
        /// <param name="bIfZeroSession">If zero sessions performed  <see cref="T:System.Boolean"/></param>
        public ConfRepGeneralWorkflow(string ConnectionString, string ManagedObject, bool bIfZeroSession)
        {
            sConnectionString = ConnectionString;
            this.bIfZeroSession = bIfZeroSession;
            sManagedObject = ManagedObject;

            GeneralWorkflowPreperation();
        }

        /// <summary>
        /// Saves changes list to database.
        /// Changes list performed as list of IConfRepPropertyValue objects.<br />
        /// IConfRepPropertyValue object consists of three objects: ObjectProperty, ObjectType and Session.<br />
        /// ObjectProperty object contains information about property value.<br />
        /// ObjectType object contains information about type of Active Directory object, witch property was changed.<br />
        /// Session object contains information about changes start and finish time and the date of changes. 
        /// </summary>
        /// <param name="ChangesList">List (changes list) of IConfRepChanges objects</param>
        public virtual void SaveChangesToDatabase(List<IConfRepChanges> ChangesList)
        {
            // An empty list writes nothing at all, not even a session row, and no connection is
            // opened.
            if (ChangesList.Count > 0)
            {
                try
                {

                    Trace.TraceInformation("Changes list contain: <{0}> values.",
                        new object[] { ChangesList.Count.ToString() }
                        );

                    // Every public operation opens its own operator and closes it before
                    // returning; nothing is kept open between calls.
                    DatabaseOperator doOperator = DatabaseToolsFactory.GetDatabaseOperator(SQLProvider.sProvider, sConnectionString, new TimeoutRegistryReader());
                    doOperator.OpenConnection();

                    // The session for the whole batch is taken from the first change only, so all
                    // changes in one call are assumed to belong to the same session.
                    IConfRepSession crsSession = ChangesList[0].Value.Session;
                    // Changes always register their session with true for the second argument,
                    // unlike snapshots, which pass bIfZeroSession.
                    doOperator.AddSession(crsSession, true, sManagedObject);

                    var localGUID = String.Empty;
                    ConfRepObject crObject = new ConfRepObject();
                    List<IConfRepPropertyValue> crpvList = new List<IConfRepPropertyValue>();

                    foreach (IConfRepChanges change in ChangesList)
                    {

                        Trace.TraceInformation("Object change type: <{0}>.",
                            new object[] { change.ObjectChangeType.ToString() }
                            );


                        IConfRepPropertyValue change_values = change.Value;

                        Trace.TraceInformation("Session date: <{0}>.", change_values.Session.SessionDate);
                        Trace.TraceInformation("Object GUID: <{0}>.", change_values.ObjectGUID);
                        Trace.TraceInformation("Object type: <{0}>.", change_values.ObjectType.ObjectTypeName);
                        Trace.TraceInformation("Object original property name: <{0}>.", change_values.ObjectProperty.ObjectOriginalPropertyName);
                        Trace.TraceInformation("Object property value before change: <{0}>.", change_values.ObjectProperty.ObjectPropertyName);
                        Trace.TraceInformation("Object property value before: <{0}>.", change_values.BeforeValue);
                        Trace.TraceInformation("Object property value after: <{0}>.", change_values.Value);

                        switch (change.ObjectChangeType)
                        {
                            // Created changes are grouped by consecutive runs of the same
                            // ObjectGUID; the input must keep all properties of one object
                            // together, or the object is written once per run.
                            case ChangeType.Created:

                                // The empty string marks "no group started yet", so the first
                                // Created change opens the first group.
                                if (localGUID == String.Empty)
                                    localGUID = change_values.ObjectGUID;

                                // Name and ObjectPath are matched case-insensitively; a change
                                // carrying either value fills the object row as well as being kept
                                // as a property.
                                if (localGUID == change_values.ObjectGUID)
                                {
                                    if (string.Compare(change_values.ObjectProperty.ObjectPropertyName, _sName, true) == 0)
                                        crObject.ObjectName = change_values.Value.ToString();
                                    else
                                        if (string.Compare(change_values.ObjectProperty.ObjectPropertyName, _sObjectPath, true) == 0)
                                            crObject.ObjectPath = change_values.Value.ToString();

                                    crpvList.Add(change_values);
                                }
                                else
                                {
                                    // A new GUID closes the previous group: the object row is
                                    // written first and its properties after it, using the first
                                    // collected value for GUID and type.
                                    crObject.ObjectGUID = crpvList[0].ObjectGUID;
                                    crObject.ObjectType = crpvList[0].ObjectType.ObjectTypeName;
                                    crObject.Session = crsSession;

                                    // Without a Name property the name falls back to the last
                                    // segment after a backslash, e.g. "root\\dept\\server" gives
                                    // "server"; a path without a backslash is used whole, because
                                    // LastIndexOf returns -1 and Substring starts at 0.
                                    if (string.IsNullOrEmpty(crObject.ObjectName) && !string.IsNullOrEmpty(crObject.ObjectPath))
                                        crObject.ObjectName = crObject.ObjectPath.Substring(crObject.ObjectPath.LastIndexOf("\\") + 1);

                                    doOperator.AddObject(crObject, sManagedObject);

                                    foreach (IConfRepPropertyValue prop in crpvList)
                                    {
                                        doOperator.AddUpdateProperty(prop, sManagedObject);
                                    }

                                    // A fresh object is created rather than cleared, so no name or
                                    // path from the previous group carries over.
                                    crObject = new ConfRepObject();
                                    crpvList.Clear();
                                    localGUID = change_values.ObjectGUID;

                                    if (string.Compare(change_values.ObjectProperty.ObjectPropertyName, _sName, true) == 0)
                                        crObject.ObjectName = change_values.Value.ToString();

                                    if (string.Compare(change_values.ObjectProperty.ObjectPropertyName, _sObjectPath, true) == 0)
                                        crObject.ObjectPath = change_values.Value.ToString();

                                    crpvList.Add(change_values);
                                }

                                break;

                            case ChangeType.Updated:

                                // Updated changes are written only when the property name is an
                                // exact, case-sensitive key of dDoubledProperties (Name,
                                // ObjectPath, Objectsid); all other updates are skipped here.
                                if (this.dDoubledProperties.ContainsKey(change_values.ObjectProperty.ObjectPropertyName))
                                    doOperator.AddUpdateProperty(change_values, sManagedObject);

                                break;

                            default:
                                break;

                        }
                    }

                    // The last group has no following GUID to close it, so it is flushed after the
                    // loop.
                    if (crpvList.Count > 0)
                    {
                        crObject.ObjectGUID = crpvList[0].ObjectGUID;
                        crObject.ObjectType = crpvList[0].ObjectType.ObjectTypeName;
                        crObject.Session = crsSession;

                        if (string.IsNullOrEmpty(crObject.ObjectName) && !string.IsNullOrEmpty(crObject.ObjectPath))
                            crObject.ObjectName = crObject.ObjectPath.Substring(crObject.ObjectPath.LastIndexOf("\\") + 1);

                        doOperator.AddObject(crObject, sManagedObject);

                        foreach (IConfRepPropertyValue prop in crpvList)
                        {
                            doOperator.AddUpdateProperty(prop, sManagedObject);
                        }
                    }

                    // The connection is closed only on success; an exception skips
                    // CloseConnection.
                    doOperator.CloseConnection();
                    return;

                }
                catch (Exception ex)
                {
                    // Rethrowing with "throw ex" resets the stack trace to this line.
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Saves shapshot list to database.
        /// Snapshot list performed as list of IConfRepPropertyValue objects.<br />
        /// IConfRepPropertyValue object consists of three objects: ObjectProperty, ObjectType and Session.<br />
        /// ObjectProperty object contains information about property value.<br />
        /// ObjectType object contains information about type of Active Directory object, witch property was presented in database snapshot.<br />
        /// Session object contains information about snapshot start and finish time and the date when snapshot was made. 
        /// </summary>
        /// <param name="ObjectsList">List (snapshot list) of IConfRepPropertyValue objects</param>
        public virtual void SaveSnapshotToDatabase(List<IConfRepPropertyValue> ObjectsList)
        {
            // An empty snapshot list writes nothing, not even the session.
            if (ObjectsList.Count > 0)
            {
                try
                {
                    Trace.TraceInformation("Start save snapshot to database.");
                    DatabaseOperator doOperator = DatabaseToolsFactory.GetDatabaseOperator(SQLProvider.sProvider, sConnectionString, new TimeoutRegistryReader());
                    doOperator.OpenConnection();

                    IConfRepSession crsSession = ObjectsList[0].Session;
                    // bIfZeroSession, set by the constructor, decides how the session is
                    // registered, so one instance saves either baseline or ordinary snapshots.
                    doOperator.AddSession(crsSession, bIfZeroSession, sManagedObject);

                    var localGUID = String.Empty;
                    ConfRepObject crObject = new ConfRepObject();
                    List<IConfRepPropertyValue> crpvList = new List<IConfRepPropertyValue>();

                    foreach (IConfRepPropertyValue change in ObjectsList)
                    {
                     
                        if (localGUID == String.Empty)
                            localGUID = change.ObjectGUID;

                        // The else branch writes the group collected so far and then starts a new
                        // group with the current item, so the last group is never written by
                        // this loop and is flushed after it. For three items A,A,B: at B the
                        // A group is written and B is only collected.
                        if (localGUID == change.ObjectGUID)
                        {
                            if (string.Compare(change.ObjectProperty.ObjectPropertyName, _sName, true) == 0)
                                crObject.ObjectName = change.Value.ToString();
                            else
                                if (string.Compare(change.ObjectProperty.ObjectPropertyName, _sObjectPath, true) == 0)
                                    crObject.ObjectPath = change.Value.ToString();

                            crpvList.Add(change);
                        }
                        else
                        {
                            // This branch needs at least one collected item; it is reached only
                            // after a group has been collected.
                            SaveSnapshotObject(doOperator, crObject, crpvList, crsSession);

                            crObject = new ConfRepObject();
                            crpvList.Clear();
                            localGUID = change.ObjectGUID;

                            if (string.Compare(change.ObjectProperty.ObjectPropertyName, _sName, true) == 0)
                                crObject.ObjectName = change.Value.ToString();
                            if (string.Compare(change.ObjectProperty.ObjectPropertyName, _sObjectPath, true) == 0)
                                crObject.ObjectPath = change.Value.ToString();

                            crpvList.Add(change);
                        }
                    }

                    if (crpvList.Count > 0)
                        SaveSnapshotObject(doOperator, crObject, crpvList, crsSession);

                    doOperator.CloseConnection();
                    Trace.TraceInformation("Saving snapshot to database finished.");
                    return;

                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        public virtual void SaveChangesToDatabase(List<IConfRepObjectChanges> ChangesList)
        {
            // These overloads always throw; subclasses that handle object-level changes and values
            // override them.
            throw new Exception("This method is not useful for a given managed object.");
        }

        public virtual void SaveSnapshotToDatabase(List<IConfRepObjectValue> ObjectsList)
        {
            throw new Exception("This method is not useful for a given managed object.");
        }

        /// <summary>
        /// Writes one collected group: the object row, with GUID and type taken from the group's
        /// first value, then each property linked to it.
        /// </summary>
        private void SaveSnapshotObject(DatabaseOperator doOperator, ConfRepObject crObject, List<IConfRepPropertyValue> crpvList, IConfRepSession crsSession)
        {
            crObject.ObjectGUID = crpvList[0].ObjectGUID;
            crObject.ObjectType = crpvList[0].ObjectType.ObjectTypeName;
            crObject.Session = crsSession;

            // The returned number links each property row to the object row just
            // added, so the object must be written before its properties.
            int iRecordsCount = doOperator.AddObjectReturnGuid(crObject, sManagedObject);
            
            foreach (IConfRepPropertyValue prop in crpvList)
            {
                doOperator.AddProperty(prop, iRecordsCount);
            }
        }

        /// <summary>
        /// Deletes zero session which already performed from database.
        /// </summary>
        public void DeleteZeroSession()
        {
            DatabaseOperator doOperator = DatabaseToolsFactory.GetDatabaseOperator(SQLProvider.sProvider, sConnectionString, new TimeoutRegistryReader());
            doOperator.OpenConnection();
            // The baseline session is removed for the managed object given to the constructor.
            doOperator.DeleteZeroSession(sManagedObject);
            doOperator.CloseConnection();
        }

        public void DeleteZeroSession(int productCode)
        {
            DatabaseOperator doOperator = DatabaseToolsFactory.GetDatabaseOperator(SQLProvider.sProvider, sConnectionString, new TimeoutRegistryReader());
            doOperator.OpenConnection();
            doOperator.DeleteZeroSession(sManagedObject, productCode);
            doOperator.CloseConnection();
        }

        public void DeleteSession(IConfRepSession Session)
        {
            DatabaseOperator doOperator = DatabaseToolsFactory.GetDatabaseOperator(SQLProvider.sProvider, sConnectionString, new TimeoutRegistryReader());
            doOperator.OpenConnection();
            // false is passed for the second argument, so this never deletes the session as the
            // baseline one.
            doOperator.DeleteSession(Session, false, sManagedObject);
            doOperator.CloseConnection();
        }

        public void DeleteSession(IConfRepSession Session, int productCode)
        {
            DatabaseOperator doOperator = DatabaseToolsFactory.GetDatabaseOperator(SQLProvider.sProvider, sConnectionString, new TimeoutRegistryReader());
            doOperator.OpenConnection();
            doOperator.DeleteSession(Session, false, sManagedObject, productCode);
            doOperator.CloseConnection();
        }

        /// <summary>
        /// Gets all available in database sessions (as List of DateTime objects)
        /// </summary>
        /// <returns>List<DateTime></returns>
        public List<DateTime> GetAvailableSessionsDateTime()
        {
            List<IConfRepSession> lSessions = new List<IConfRepSession>();
            lSessions = GetAvailableSessions();

            List<DateTime> ldtSessions = new List<DateTime>();
            // The loop casts every item to ConfRepSession; another IConfRepSession type throws
            // InvalidCastException.
            foreach (ConfRepSession session in lSessions)
            {
                ldtSessions.Add(session.SessionDate);
            }

            return ldtSessions;
        }


        public List<DateTime> GetAvailableSessionsDateTime(int productCode)
        {
            List<IConfRepSession> lSessions = new List<IConfRepSession>();
            lSessions = GetAvailableSessions(productCode);

            List<DateTime> ldtSessions = new List<DateTime>();
            foreach (ConfRepSession session in lSessions)
            {
                ldtSessions.Add(session.SessionDate);
            }

            return ldtSessions;
        }

        public List<IConfRepSession> GetAvailableSessions()
        {
            DatabaseOperator doOperator = DatabaseToolsFactory.GetDatabaseOperator(SQLProvider.sProvider, sConnectionString, new TimeoutRegistryReader());
            doOperator.OpenConnection();
            List<IConfRepSession> session_list = new List<IConfRepSession>();
            session_list = doOperator.GetAvailableSessions(sManagedObject);
            doOperator.CloseConnection();
            return session_list;
        }


        public List<IConfRepSession> GetAvailableSessions(int productCode)
        {
            DatabaseOperator doOperator = DatabaseToolsFactory.GetDatabaseOperator(SQLProvider.sProvider, sConnectionString, new TimeoutRegistryReader());
            doOperator.OpenConnection();
            List<IConfRepSession> session_list = new List<IConfRepSession>();
            session_list = doOperator.GetAvailableSessions(sManagedObject, productCode);
            doOperator.CloseConnection();
            return session_list;
        }

        /// <summary>
        /// Deletes tables from database.
        /// </summary>
        public void DeleteTables()
        {
            SqlConnection SQLconnect = new SqlConnection(sConnectionString);
            SQLconnect.Open();
            SqlCommand SQLcommand = SQLconnect.CreateCommand();
            // sDatabase is never assigned in this class, so the query receives null unless a
            // subclass sets it.
            SQLcommand.CommandText = String.Format(ConfRepQuery.DeleteTables, sDatabase);
            SQLcommand.ExecuteNonQuery();
            SQLconnect.Close();
        }

        #region - Additional Functions -

        /// <summary>
        /// Checks database for zero sessions existance.
        /// </summary>
        /// <returns>
        /// If zero session exists, this function returns <b>true</b>.<br />
        /// If zero session does not exist, this function returns <b>false</b>.
        /// </returns>
        public bool IfZeroSessionExists()
        {
            DatabaseOperator doOperator = DatabaseToolsFactory.GetDatabaseOperator(SQLProvider.sProvider, sConnectionString, new TimeoutRegistryReader());
            doOperator.OpenConnection();

            DateTime dtZeroSession = doOperator.GetZeroSessionDateTime(sManagedObject);

            doOperator.CloseConnection();

            // DateTime.MinValue is the "no baseline session" marker returned by the operator.
            if (dtZeroSession == DateTime.MinValue)
            {
                return false;
            }
            else
                return true;
        }

        public bool IfZeroSessionExists(int productCode)
        {
            DatabaseOperator doOperator = DatabaseToolsFactory.GetDatabaseOperator(SQLProvider.sProvider, sConnectionString, new TimeoutRegistryReader());
            doOperator.OpenConnection();

            DateTime dtZeroSession = doOperator.GetZeroSessionDateTime(sManagedObject, productCode);

            doOperator.CloseConnection();

            if (dtZeroSession == DateTime.MinValue)
            {
                return false;
            }
            else
                return true;
        }

        public int GetZeroSessionId(string managedObject, int productCode)
        {
            DatabaseOperator doOperator;
            int i;

            try
            {
                doOperator = DatabaseToolsFactory.GetDatabaseOperator(SQLProvider.sProvider, sConnectionString, new TimeoutRegistryReader());
                doOperator.OpenConnection();
                int iZeroSessionId = doOperator.GetZeroSessionId(managedObject, productCode);
                doOperator.CloseConnection();
                i = iZeroSessionId;
            }
            catch
            {
                // Any failure, including a failed connection, is reported as -1 instead of
                // throwing.
                i = -1;
            }

            return i;
        }

        /// <summary>
        /// Gets zero session date and time .
        /// </summary>
        /// <returns>
        /// If error occurred during database operation, this function returns <b>DataTime.MinValue</b>.<br />
        /// If zero session does not exist, this function returns <b>DataTime.MinValue</b>.
        /// </returns>
        public DateTime GetZeroSessionFullDateTime()
        {
            DatabaseOperator doOperator;
            DateTime dt;

            try
            {
                doOperator = DatabaseToolsFactory.GetDatabaseOperator(SQLProvider.sProvider, sConnectionString, new TimeoutRegistryReader());
                doOperator.OpenConnection();
                DateTime dZeroSession = doOperator.GetZeroSessionFullDateTime(sManagedObject);
                doOperator.CloseConnection();
                dt = dZeroSession;
            }
            catch
            {
                // Errors and a missing baseline session both yield DateTime.MinValue, so callers
                // cannot tell them apart.
                dt = DateTime.MinValue;
            }

            return dt;
        }

        public DateTime GetZeroSessionFullDateTime(int productCode)
        {
            DatabaseOperator doOperator;
            DateTime dt;

            try
            {
                doOperator = DatabaseToolsFactory.GetDatabaseOperator(SQLProvider.sProvider, sConnectionString, new TimeoutRegistryReader());
                doOperator.OpenConnection();
                DateTime dZeroSession = doOperator.GetZeroSessionFullDateTime(sManagedObject, productCode);
                doOperator.CloseConnection();
                dt = dZeroSession;
            }
            catch
            {
                dt = DateTime.MinValue;
            }

            return dt;
        }

        #endregion - Additional Functions -

        /// <summary>
        /// General workflow preperation - fills the names of properties which need to be saved into database twice.
        /// </summary>
        private void GeneralWorkflowPreperation()
        {
            // Keys are the property names whose updates SaveChangesToDatabase writes; only the
            // keys are used there, the values are not read in this class.
            this.dDoubledProperties[_sName] = "cn";
            this.dDoubledProperties[_sObjectPath] = "ADsPath";
            this.dDoubledProperties[_sSid] = "Objectsid";                                            // name of property, which need to be saved into database twice
        }
    }
}
