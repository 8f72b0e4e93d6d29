/*
 * Parses '#'-separated object records and compares two snapshots of the same object property by
 * property. A CRVMObject takes its guid from the record when constructed. FillFields then splits
 * out the object path and the name~value properties into CRVMProp entries, optionally filtering
 * names through a mask list and a cache of rejected names. CompareTo pairs the before object's
 * properties with the after object's, using CRVMProp.IsValueEqualTo to compare ';'-separated
 * values as sets, and gathers modified, removed and added properties into one CRVMChangeElem.
 * OmitDetails then filters that element against the property list, and a non-empty result is
 * appended to the change list, with both objects recorded by guid in CRVMChangeBuilder's shared
 * tables.
 */
using System;
using System.Collections.Generic;
using PrivaLio.DataBase.CRVM;
using PrivaLio.DataBase.Tables;
using PrivaLio.ConstDefines;
using PrivaLio.DataBase;
using PrivaLio.Crypt.Hash;
using System.Collections;

namespace CRVM
{
    [Serializable]
    public class DependentProps
    {
        public string Property;
        public string Value;
        public string DependentProp;
    }

    [Serializable]
    public class CRVMProp
    {
        public string m_name;
        public string m_value;
        /// <summary>
        /// Set of the value's non-empty ';'-separated parts; each maps to 0 until IsValueEqualTo,
        /// called on the other property, marks it 1 as matched. Duplicate parts collapse into one
        /// key.
        /// </summary>
        Hashtable m_vals;
        /// <summary>
        /// Set by CRVMObject.CompareTo when this property was paired with a same-named one in the
        /// before object, so the later pass does not report it as added.
        /// </summary>
        public bool bCounted;

        public CRVMProp(string name, string value)
        {
            m_name = name;
            m_value = value;
            m_vals = new Hashtable();
            string[] parts = value.Split(";".ToCharArray());
            foreach (string p in parts)
            {
                if (p.Length > 0)
                {
                    m_vals[p] = 0;
                }
            }
        }

        /// <summary>
        /// Compares the two values as sets of parts: parts only in this one are appended to val1,
        /// parts only in crvmp to val2, each without the final ';'. bMulti is true if either side
        /// has more than one part. Matching writes marks into crvmp that are never reset, so each
        /// crvmp should be compared once. Example: "a;b" against "b;c" gives val1 "a", val2 "c",
        /// bMulti true, result false.
        /// </summary>
        public bool IsValueEqualTo(CRVMProp crvmp, ref string val1, ref string val2, ref bool bMulti)
        {
            bMulti = (m_vals.Count > 1) || (crvmp.m_vals.Count > 1);
            bool bRes = true;
            foreach (DictionaryEntry val in m_vals)
            {
                // For a part spelled true or false in any case, crvmp is searched for its
                // lowercase, uppercase and exact spelling, so TRUE matches true, but TRUE against
                // True on the other side finds none of the three forms.
                string strPart = val.Key.ToString();
                //cisIStrEqualTo_notIsMulti - igonring case
                if ((strPart.ToLower().CompareTo("false") == 0) || (strPart.ToLower().CompareTo("true") == 0))
                {
                    if (crvmp.m_vals.Contains(strPart.ToLower()))
                    {
                        crvmp.m_vals[strPart.ToLower()] = 1;
                        continue;
                    }
                    if (crvmp.m_vals.Contains(strPart.ToUpper()))
                    {
                        crvmp.m_vals[strPart.ToUpper()] = 1;
                        continue;
                    }
                    if (crvmp.m_vals.Contains(strPart))
                    {
                        crvmp.m_vals[strPart] = 1;
                        continue;
                    }
                    // None of the three spellings was found, so the part counts as removed.
                    val1 += strPart + ";";
                    bRes = false;
                }
                else if (!crvmp.m_vals.Contains(strPart))
                {
                    val1 += strPart + ";";
                    bRes = false;
                }
                else
                {
                    crvmp.m_vals[strPart] = 1;
                }
            }

            foreach (DictionaryEntry val in crvmp.m_vals)
            {
                // A part still at 0 was never matched from this side, so it counts as new.
                if (val.Value.ToString() == "0")
                {
                    val2 += val.Key.ToString() + ";";
                    bRes = false;
                }
            }

            // Drops the trailing ';' left by the appends; since val1 and val2 are appended to,
            // callers pass them in empty.
            if (val1.Length > 0)
                val1 = val1.Remove(val1.Length - 1);
            if (val2.Length > 0)
                val2 = val2.Remove(val2.Length - 1);

            return bRes;
        }
    }

    [Serializable]
    public class CRVMObject
    {
        /// <summary>
        /// Raw record "guid#path#name~value#..."; emptied once FillFields has parsed all of it.
        /// </summary>
        public string m_str;
        /// <summary>
        /// Maps uppercased property names to CRVMProp; replaced by a new table on every FillFields
        /// call.
        /// </summary>
        public Hashtable m_arrProps;
        public string m_guid;
        public string m_strObjectType;
        public string m_strObjectPath;
        public string m_WhenChanged;

        /// <summary>
        /// Keeps only the parsed summary fields (guid, path, type, change time); afterwards the
        /// object has no properties left to compare.
        /// </summary>
        public void RemoveUnnecessary()
        {
            FillFields();
            m_str = "";
            m_arrProps.Clear();
        }

        /// <summary>
        /// Only the guid is taken here: the text before the first '#', or the whole string if there
        /// is none. Example: "g1#OU=A#cn~Bob" gives guid "g1".
        /// </summary>
        public CRVMObject(string str)
        {
            m_str = str;
            int first = m_str.IndexOf("#");
            if (first == -1)
            {
                m_guid = m_str;
                return;
            }
            first++;
            m_guid = m_str.Remove(m_str.IndexOf("#"));
        }

        public string GetWhenChanged()
        {
            return m_WhenChanged;
        }

        public void FillFields()
        {
            FillFields(null, null);
        }

        /// <summary>
        /// Example: "g1#OU=A#objectClass~top;user#cn~Bob" gives path "OU=A", properties OBJECTCLASS
        /// and CN, and type "user". A record with one '#' yields only a path. After a full parse
        /// m_str is emptied, so a second call finds no '#' and leaves an empty table and empty
        /// path.
        /// </summary>
        public void FillFields(Hashtable propList, Hashtable cashomitedProps)
        {
            m_arrProps = new Hashtable();

            m_strObjectPath = "";
            int first = m_str.IndexOf("#");
            if (first == -1)
            {
                return;
            }
            first++;

            int last = m_str.IndexOf("#", first);
            if (last == -1)
            {
                m_strObjectPath = m_str.Substring(first);
                return;

            }
            last++;
            // last was already moved past the second '#', hence the extra -1.
            m_strObjectPath = m_str.Substring(first, last - first - 1);
            string strAttribs = m_str.Substring(last);
            string[] parts = strAttribs.Split("#".ToCharArray());

            foreach (string p in parts)
            {
                if (p.Length > 0)
                {
                    // Entries that do not split into exactly two parts, such as a value containing
                    // '~', are skipped.
                    string[] nameandvalue = p.Split("~".ToCharArray());

                    if (nameandvalue.Length == 2)
                    {
                        // Names are wrapped in '*' before they are checked against the cache and
                        // the masks.
                        string name = "*" + nameandvalue[0] + "*";

                        // A name already rejected earlier is skipped without scanning the masks
                        // again.
                        if ((cashomitedProps != null) && (cashomitedProps.ContainsKey(name)))
                            continue;

                        if (propList != null)
                        {
                            bool array_contains_name = false;

                            foreach (string mask in propList.Keys)
                            {
                                if (CRVMChangeBuilder.IsMatch(mask, name, false))
                                {
                                    array_contains_name = true;
                                    break;
                                }
                            }

                            // A name matching no mask is cached and skipped; when no cache is
                            // passed, it is kept.
                            if ((cashomitedProps != null) && (!array_contains_name))
                            {
                                cashomitedProps.Add(name, null);
                                continue;
                            }
                        }

                        CRVMProp prop = new CRVMProp(nameandvalue[0].ToUpper(), nameandvalue[1]);
                        m_arrProps[prop.m_name] = prop;
                        if (prop.m_name.CompareTo("OBJECTCLASS") == 0)
                        {
                            string[] objClasses = nameandvalue[1].Split(";".ToCharArray());
                            // The last listed class becomes the object type, e.g. "top;user" gives
                            // "user".
                            m_strObjectType = objClasses[objClasses.Length - 1];
                        }
                    }
                }
            }

            if (m_arrProps.ContainsKey("WHENCHANGED"))
            {
                m_WhenChanged = ((CRVMProp)(m_arrProps["WHENCHANGED"])).m_value;
            }

            if (string.IsNullOrEmpty(m_strObjectType))
                m_strObjectType = "Unknown Type";
            m_str = string.Empty;
        }

        /// <summary>
        /// this is the before snapshot and crvm2 the after; both must have been filled. Marks are
        /// set on crvm2's properties and never cleared, so crvm2 should be compared once.
        /// </summary>
        public void CompareTo(CRVMObject crvm2, CRVMChanges crvmchanges, Hashtable proplist)
        {
            // One element collects every detail for this object; its header fields are rewritten
            // with the same values each time a detail is added.
            CRVMChangeElem crvmchelem = new CRVMChangeElem();

            foreach (DictionaryEntry prop in m_arrProps)
            {
                CRVMProp crvmprop = (CRVMProp)prop.Value;

                if (crvm2.m_arrProps.ContainsKey(crvmprop.m_name))
                {
                    CRVMProp crvmotherprop = (CRVMProp)crvm2.m_arrProps[crvmprop.m_name];
                    string val1 = "", val2 = "";
                    bool bMulti = false;

                    if (!crvmprop.IsValueEqualTo(crvmotherprop, ref val1, ref val2, ref bMulti))
                    {
                        crvmchelem.ctChangeType = ChangeType.ctModify;
                        crvmchelem.strObjectPath = crvm2.m_strObjectPath;
                        crvmchelem.strObjectType = m_strObjectType;
                        crvmchelem.WhenChanged = crvm2.GetWhenChanged();
                        crvmchelem.strObjectGuid = crvm2.m_guid;

                        CRVMChangeDetails crvmchd = new CRVMChangeDetails();
                        crvmchd.strPropName = crvmprop.m_name;
                        crvmchd.strOldVal = val1;
                        crvmchd.strNewVal = val2;
                        crvmchd.bMulti = bMulti;
                        crvmchd.WhenChanged = crvm2.GetWhenChanged();
                        crvmchelem.arrDetails.Add(crvmchd);
                    }
                    // Marked even when equal, so the added-properties pass skips it.
                    crvmotherprop.bCounted = true;
                }
                else
                {
                    // The property exists only in the before object: reported with its whole old
                    // value and an empty new value.
                    crvmchelem.ctChangeType = ChangeType.ctModify;
                    crvmchelem.strObjectPath = crvm2.m_strObjectPath;
                    crvmchelem.strObjectType = m_strObjectType;
                    crvmchelem.WhenChanged = crvm2.GetWhenChanged();
                    crvmchelem.strObjectGuid = crvm2.m_guid;

                    CRVMChangeDetails crvmchd = new CRVMChangeDetails();
                    crvmchd.strPropName = crvmprop.m_name;
                    crvmchd.strOldVal = crvmprop.m_value;
                    crvmchd.strNewVal = null;
                    crvmchd.bNewEmpty = true;
                    crvmchd.WhenChanged = crvm2.GetWhenChanged();
                    crvmchelem.arrDetails.Add(crvmchd);
                }
            }

            foreach (DictionaryEntry prop in crvm2.m_arrProps)
            {
                CRVMProp crvmprop = (CRVMProp)prop.Value;
                // Unmarked properties exist only in the after object and are reported as added.
                if (!crvmprop.bCounted)
                {
                    crvmchelem.ctChangeType = ChangeType.ctModify;
                    crvmchelem.strObjectPath = crvm2.m_strObjectPath;
                    crvmchelem.strObjectType = m_strObjectType;
                    crvmchelem.WhenChanged = crvm2.GetWhenChanged();
                    crvmchelem.strObjectGuid = crvm2.m_guid;
                    CRVMChangeDetails crvmchd = new CRVMChangeDetails();
                    crvmchd.strPropName = crvmprop.m_name;
                    crvmchd.strOldVal = null;
                    crvmchd.bOldEmpty = true;
                    crvmchd.strNewVal = crvmprop.m_value;
                    crvmchd.WhenChanged = crvm2.GetWhenChanged();
                    crvmchelem.arrDetails.Add(crvmchd);

                }
            }

            // Filtering happens before the count check, so an element whose details are all
            // filtered out is not recorded.
            OmitDetails(crvmchelem, proplist);
            if (crvmchelem.arrDetails.Count > 0)
            {
                crvmchanges.changes.Add(crvmchelem);
                // Only the first object stored for a guid is kept in the shared tables.
                if (!CRVMChangeBuilder.m_ObjectsWithDiff_Before.Contains(crvmchelem.strObjectGuid))
                {
                    CRVMChangeBuilder.m_ObjectsWithDiff_Before[crvmchelem.strObjectGuid] = this;
                }
                if (!CRVMChangeBuilder.m_ObjectsWithDiff_After.Contains(crvmchelem.strObjectGuid))
                {
                    CRVMChangeBuilder.m_ObjectsWithDiff_After[crvmchelem.strObjectGuid] = crvm2;
                }
            }
        }

        /// <summary>
        /// Removes every detail whose "Type.PROPNAME" matches no key of proplist under
        /// CRVMChangeBuilder.IsMatch with true as its third argument; an empty proplist removes all
        /// details. Example: type "user" and property CN are tested as "user.CN".
        /// </summary>
        void OmitDetails(CRVMChangeElem crvmce, Hashtable proplist)
        {
            List<CRVMChangeDetails> retlist = new List<CRVMChangeDetails>();

            foreach (CRVMChangeDetails crvmcd in crvmce.arrDetails)
            {
                bool bmatch = false;
                foreach (DictionaryEntry de in proplist)
                {
                    if (CRVMChangeBuilder.IsMatch(crvmce.strObjectType + "." + crvmcd.strPropName, de.Key.ToString(), true))
                    {
                        bmatch = true;
                        break;
                    }
                }

                if (!bmatch)
                {
                    retlist.Add(crvmcd);
                }
            }

            // Removal runs in a second pass so the collection is not changed while it is being
            // enumerated.
            foreach (CRVMChangeDetails crvmcd in retlist)
            {
                crvmce.arrDetails.Remove(crvmcd);
            }
        }
    }
}
