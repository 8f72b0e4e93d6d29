using System;

namespace sessioninterfaces.SRSConfigurationReporting
{
    /// <summary>
    /// This class represent Active Directory (AD) objects available in SRS Enterprise Edition (AD, GPO, DNS, Exchange, File Servers)
    /// </summary>
    public class ConfRepObject : IConfRepObject
    {
        /// <summary>
        /// The session and all strings are set by a constructor; the parameterless one uses empty
        /// strings rather than null.
        /// </summary>
        private IConfRepSession _confRepSession;
        private string _sObjectType;
        private string _sObjectName;
        private string _sObjectGUID;
        private string _sObjectPath;
        private string _sObjectSid;

        /// <summary>
        /// Creates an instance of ConfRepObject class.
        /// </summary>
        /// <param name="adSession">IConfRepSession  <see cref="T:sessioninterfaces.SRSConfigurationReporting.IConfRepSession"/></param>
        /// <param name="sObjectType">String object contains represent type of object  <see cref="T:System.String"/></param>
        /// <param name="sObjectName">String object contains represent name of object  <see cref="T:System.String"/></param>
        /// <param name="sObjectGUID">String object contains represent unique identifier of object  <see cref="T:System.String"/></param>
        /// <param name="sObjectPath">String object contains represent distinguished name (DN) of object  <see cref="T:System.String"/></param>
        /// <param name="sObjectSid">String object contains represent SID (security identifier) of object  <see cref="T:System.String"/></param>
        public ConfRepObject(ConfRepSession adSession, string sObjectType, string sObjectName, string sObjectGUID, string sObjectPath, string sObjectSid)
        {
            // The session is stored as given, so a null argument leaves Session null, unlike the
            // empty constructor.
            this._confRepSession = adSession;
            this._sObjectType = sObjectType;
            this._sObjectName = sObjectName;
            this._sObjectGUID = sObjectGUID;
            this._sObjectPath = sObjectPath;
            this._sObjectSid = sObjectSid;
        }

        /// <summary>
        /// Creates an instance of ConfRepObject class with empty object properties.
        /// </summary>
        public ConfRepObject()
        {
            // A new ConfRepSession is created so Session is never null on a default object; the
            // save loops replace it with the batch session before writing.
            this._confRepSession = new ConfRepSession();
            this._sObjectType = String.Empty;
            this._sObjectName = String.Empty;
            this._sObjectGUID = String.Empty;
            this._sObjectPath = String.Empty;
            // The SID is never filled by the save methods, which set only GUID, type, session,
            // name and path, so it stays empty there.
            this._sObjectSid = String.Empty;
        }

        /// <summary>
        /// Gets or sets session.
        /// </summary>
        /// <value>Session as Session object  <see cref="T:sessioninterfaces.SRSConfigurationReporting.IConfRepSession"/> </value>
        public IConfRepSession Session { get { return this._confRepSession; } set { this._confRepSession = value; } }

        /// <summary>
        /// Gets or sets object type.
        /// </summary>
        /// <value>Object type as string object  <see cref="T:System.String"/> </value>
        public string ObjectType { get { return this._sObjectType; } set { this._sObjectType = value; } }

        /// <summary>
        /// Gets or sets object name.
        /// </summary>
        /// <value>Object name as string object  <see cref="T:System.String"/> </value>
        public string ObjectName { get { return this._sObjectName; } set { this._sObjectName = value; } }

        /// <summary>
        /// Gets or sets object GUID.
        /// </summary>
        /// <value>Unique identifier object name as string object  <see cref="T:System.String"/> </value>
        public string ObjectGUID { get { return this._sObjectGUID; } set { this._sObjectGUID = value; } }

        /// <summary>
        /// Gets or sets object path.
        /// </summary>
        /// <value>Distinguished name (DN) object name as string object  <see cref="T:System.String"/> </value>
        public string ObjectPath { get { return this._sObjectPath; } set { this._sObjectPath = value; } }

        /// <summary>
        /// Gets or sets object sid.
        /// </summary>
        /// <value>SID (security identifier) object name as string object  <see cref="T:System.String"/> </value>
        public string ObjectSid { get { return this._sObjectSid; } set { this._sObjectSid = value; } }

    }
}
