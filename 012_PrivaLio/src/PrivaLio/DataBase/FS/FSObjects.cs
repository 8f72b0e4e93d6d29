/*
 * Pairs a list of change records with a list of access records; both start empty under the
 * parameterless constructor.
 */
using System;
using System.Collections.Generic;

namespace PrivaLio.DataBase.FS
{
    [Serializable]
    public class FSObjects
    {
        public List<FSChangeElem> fso_changes = new List<FSChangeElem>();
        public List<FSAccessElem> fso_access = new List<FSAccessElem>();

        public FSObjects()
        {

        }

        /// <summary>
        /// Stores the given lists themselves rather than copies, so the caller's later edits show
        /// here, and a null argument replaces the default empty list with null.
        /// </summary>
        public FSObjects(List<FSChangeElem> m_list, List<FSAccessElem> m_list_access)
        {
            this.fso_changes = m_list;
            this.fso_access = m_list_access;
        }
    }
}
