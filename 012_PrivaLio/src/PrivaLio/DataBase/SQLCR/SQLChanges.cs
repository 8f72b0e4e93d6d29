/*
 * Serializable carriers for detected changes: SQLChangeElem describes one changed object and holds
 * its per-property SQLChangeDetails. SQLObjects wraps a typed list of elements for serialization.
 * SQLChanges keeps an untyped list beside three counters.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace PrivaLio.DataBase.SQLCR
{
    [Serializable()]
    public class SQLChangeDetails
    {
        public string WhenChanged;
        public string strPropName;
        public string strOldVal_Full;
        public string strOldVal;
        public bool bOldEmpty;
        public string strNewVal;
        public bool bNewEmpty;
        public bool bMulti;
        /// <summary>
        /// Defaults to DateTime.MinValue to mean no parsed time, next to the WhenChanged text.
        /// </summary>
        public DateTime when;
        public bool bDeleted;
        public ReportChangeType ReportChangeType;
        public string who = string.Empty;

        public SQLChangeDetails()
        {
            when = DateTime.MinValue;
            bDeleted = false;
            bOldEmpty = false;
            bNewEmpty = false;
        }
    }

    [Serializable()]
    public class SQLChangeElem
    {
        public DateTime when = DateTime.MinValue;
        public string who = string.Empty;
        public ChangeType ctChangeType;
        public string strObjectType;
        public string strObjectPath;
        public string WhenChanged;
        public string strObjectGuid;
        /// <summary>
        /// This is an untyped ArrayList, so nothing stops mixed element types, and readers must
        /// cast each element.
        /// </summary>
        public ArrayList arrDetails;
        public string SecurityDescriptor;
        public string ObjectId;
        public string Workstation;

        public SQLChangeElem()
        {
            arrDetails = new ArrayList();
            when = DateTime.MinValue;
        }
    }

    /// <summary>
    /// Unlike the other types here, this class has no Serializable attribute, and its counters
    /// start at zero.
    /// </summary>
    public class SQLChanges
    {
        public ArrayList changes;
        public long added;
        public long removed;
        public long modified;

        public SQLChanges()
        {
            changes = new ArrayList();
        }      
    }

    /// <summary>
    /// Serializable list of changed objects
    /// </summary>
    [Serializable()]
    public class SQLObjects
    {
        /// <summary>
        /// Starting with an empty list means an instance built by the parameterless constructor
        /// never holds null.
        /// </summary>
        public List<SQLChangeElem> sql_changes = new List<SQLChangeElem>();

        #region For SERIALIZATION ONLY

        public SQLObjects() { }

        public SQLObjects(List<SQLChangeElem> m_list_changes)
        {
            // Keeps the caller's list reference, so later changes to that list show up here. A
            // null argument replaces the empty default.
            sql_changes = m_list_changes;
        }

        #endregion
    }
}
