/*
 * One named entry in a change, with its change type and its new and old values as string lists
 * that start empty.
 */
using System;
using System.Collections.Generic;

namespace PrivaLio.DataBase.GP
{
    [Serializable]
    public class GPChangeDetails
    {
        public ChangeType ctChangeType;
        public string strName;
        public List<string> Value, OldValue;


        public GPChangeDetails()
        {
            Value = new List<string>();
            OldValue = new List<string>();
        }
    }
}
