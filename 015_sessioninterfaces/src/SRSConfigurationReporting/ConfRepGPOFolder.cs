using System;
using System.Collections.Generic;

namespace sessioninterfaces.SRSConfigurationReporting
{
    /// <summary>
    /// Holds one folder of a group policy object: its display and internal names, up to ten header
    /// levels, and the settings found under it.
    /// </summary>
    public class ConfRepGPOFolder : IConfRepGPOFolder
    {
        private string _FolderName;
        private string _FolderInternalName;
        /// <summary>
        /// Header0 is the top header and Header1 to Header9 are nested headers; unused levels stay
        /// null.
        /// </summary>
        private string _Header0;
        private string _Header1;
        private string _Header2;
        private string _Header3;
        private string _Header4;
        private string _Header5;
        private string _Header6;
        private string _Header7;
        private string _Header8;
        private string _Header9;
        /// <summary>
        /// The settings list starts as null; callers must assign it before adding items.
        /// </summary>
        private List<IConfRepGPOProperties> _lGPOProperties;

        /// <summary>
        /// Gets or sets name of folder.
        /// </summary>
        /// <value>Folder name as string object  <see cref="T:System.String"/> </value>
        public string FolderName { get { return this._FolderName; } set { this._FolderName = value; } }

        /// <summary>
        /// Gets or sets internal name of folder.
        /// </summary>
        /// <value>Internal folder name as string object  <see cref="T:System.String"/> </value>
        public string FolderInternalName { get { return this._FolderInternalName; } set { this._FolderInternalName = value; } }

        /// <summary>
        /// Gets or sets header of group policy object.
        /// </summary>
        /// <value>Header name as string object  <see cref="T:System.String"/> </value>
        public string Header0 { get { return this._Header0; } set { this._Header0 = value; } }

        /// <summary>
        /// Gets or sets nested header of group policy object.
        /// </summary>
        /// <value>Nested header name as string object  <see cref="T:System.String"/> </value>
        public string Header1 { get { return this._Header1; } set { this._Header1 = value; } }

        /// <summary>
        /// Gets or sets nested header of group policy object.
        /// </summary>
        /// <value>Nested header name as string object  <see cref="T:System.String"/> </value>
        public string Header2 { get { return this._Header2; } set { this._Header2 = value; } }

        /// <summary>
        /// Gets or sets nested header of group policy object.
        /// </summary>
        /// <value>Nested header name as string object  <see cref="T:System.String"/> </value>
        public string Header3 { get { return this._Header3; } set { this._Header3 = value; } }

        /// <summary>
        /// Gets or sets nested header of group policy object.
        /// </summary>
        /// <value>Nested header name as string object  <see cref="T:System.String"/> </value>
        public string Header4 { get { return this._Header4; } set { this._Header4 = value; } }

        /// <summary>
        /// Gets or sets nested header of group policy object.
        /// </summary>
        /// <value>Nested header name as string object  <see cref="T:System.String"/> </value>
        public string Header5 { get { return this._Header5; } set { this._Header5 = value; } }

        /// <summary>
        /// Gets or sets nested header of group policy object.
        /// </summary>
        /// <value>Nested header name as string object  <see cref="T:System.String"/> </value>
        public string Header6 { get { return this._Header6; } set { this._Header6 = value; } }

        /// <summary>
        /// Gets or sets nested header of group policy object.
        /// </summary>
        /// <value>Nested header name as string object  <see cref="T:System.String"/> </value>
        public string Header7 { get { return this._Header7; } set { this._Header7 = value; } }

        /// <summary>
        /// Gets or sets nested header of group policy object.
        /// </summary>
        /// <value>Nested header name as string object  <see cref="T:System.String"/> </value>
        public string Header8 { get { return this._Header8; } set { this._Header8 = value; } }

        /// <summary>
        /// Gets or sets nested header of group policy object.
        /// </summary>
        /// <value>Nested header name as string object  <see cref="T:System.String"/> </value>
        public string Header9 { get { return this._Header9; } set { this._Header9 = value; } }

        /// <summary>
        /// Gets or sets group policy object properties.
        /// </summary>
        /// <value>Group policy properties as <b>List</b> of <b>IConfRepGPOProperties</b> type.  
        /// <see cref="T:System.List&lt;IConfRepGPOProperties&gt;"/>
        /// <see cref="T:sessioninterfaces.SRSConfigurationReporting.ConfRepGPOProperties"/>,
        /// <see cref="T:sessioninterfaces.SRSConfigurationReporting.IConfRepGPOProperties"/></value>
        public List<IConfRepGPOProperties> GPOProperties { get { return this._lGPOProperties; } set { this._lGPOProperties = value; } }

    }
}
