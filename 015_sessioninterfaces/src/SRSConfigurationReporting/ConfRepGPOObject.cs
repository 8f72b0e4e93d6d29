using System;
using System.Collections.Generic;

namespace sessioninterfaces.SRSConfigurationReporting
{
    /// <summary>
    /// Holds one group policy object of a session with its name, GUID and folder list.
    /// </summary>
    public class ConfRepGPOObject : IConfRepGPOObject
    {
        private IConfRepSession _Session;
        private string _ObjectGUID;
        private string _ObjectName;
        /// <summary>
        /// The folder list is null until assigned; nothing here creates it.
        /// </summary>
        private List<IConfRepGPOFolder> _lFolders;

        /// <summary>
        /// Gets or sets session.
        /// </summary>
        /// <value>Session as Session object  <see cref="T:sessioninterfaces.SRSConfigurationReporting.IConfRepSession"/> </value>
        public IConfRepSession Session { get { return this._Session; } set { this._Session = value; } }

        /// <summary>
        /// Gets or sets object name.
        /// </summary>
        /// <value>Object name as string object  <see cref="T:System.String"/> </value>
        public string ObjectName { get { return this._ObjectName; } set { this._ObjectName = value; } }

        /// <summary>
        /// Gets or sets object GUID.
        /// </summary>
        /// <value>Unique identifier object name as string object  <see cref="T:System.String"/> </value>
        public string ObjectGUID { get { return this._ObjectGUID; } set { this._ObjectGUID = value; } }

        /// <summary>
        /// Gets or sets group policy object folders.
        /// </summary>
        /// <value>Group policy folders as <b>List</b> of <b>IConfRepGPOFolder</b> type.  
        /// <see cref="T:System.List&lt;IConfRepGPOFolder&gt;"/>
        /// <see cref="T:sessioninterfaces.SRSConfigurationReporting.ConfRepGPOFolder"/>,
        /// <see cref="T:sessioninterfaces.SRSConfigurationReporting.IConfRepGPOFolder"/></value>
        public List<IConfRepGPOFolder> GPOFolders { get { return this._lFolders; } set { this._lFolders = value; } }

    }
}
