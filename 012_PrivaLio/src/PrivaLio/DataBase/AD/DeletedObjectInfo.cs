/*
 * Holds two public strings with no behavior: an object type and a last known parent.
 */
using System;

namespace PrivaLio.DataBase.AD
{
    public class DeletedObjectInfo
    {
        public String objectType;
        public string lastKnownParent;
    }
}
