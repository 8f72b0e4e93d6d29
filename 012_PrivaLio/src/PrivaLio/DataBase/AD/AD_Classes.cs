/*
 * Models recorded changes at three levels: ADChangeDetails holds one property's old and new
 * values, ADChangeElem groups the details of one changed object, and ADChanges collects elements
 * in a PaginatedList with add, remove and modify counts. On details and elements, hWhoChanged maps
 * a changer key to a DateTime, and hWhereChanged maps the same key to a List<string>, which
 * GetWhoChangedString relies on when it reads both tables by one key. FillWhoHashtables and
 * FillWhereHashtables roll the detail tables up into their element, RepairWhoHastables seeds an
 * empty who table from the where table, and the static helpers turn the tables into display text.
 * Copy constructors are shallow, while ADChangeElem.Clone makes a deep serialization copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using APIWrap;
using PrivaLio.DataBase;

namespace PrivaLio.DataBase.AD
{
	/// <summary>
	/// Must stay [Serializable] because ADChangeElem.Clone copies details through BinaryFormatter
	/// as part of arrDetails, and every field value, including hashtable contents, must be
	/// serializable too.
	/// </summary>
	[Serializable]
	public class ADChangeDetails
	{
		public string strPropName;
		public string strPropName_Full;
		public string strOldVal_Full;
		public string strOldVal;
		public bool bOldEmpty;
		public string strNewVal;
		public bool bNewEmpty;

        public bool bMulti;
		public string WhenChanged;
		/// <summary>
		/// Maps a changer key to the DateTime of the change; RepairWhoHastables fills it from the
		/// hWhereChanged keys when it is empty.
		/// </summary>
		public Hashtable hWhoChanged;
		/// <summary>
		/// Values must be List&lt;string&gt;, since CommonMethods.GetWhere casts each one that way;
		/// GetWhere below returns null if any value is of another type.
		/// </summary>
		public Hashtable hWhereChanged;
		/// <summary>
		/// DateTime.MinValue marks an unset time; ADChangeElem.FillWhen takes the latest of these
		/// across an element's details.
		/// </summary>
		public DateTime when;
		public long ww_timespamp;
		public bool bDeleted;
		public bool bShowOnlyPropName;
		public bool bValuesUnknown;
		public bool bShowNotChangedValue;
		public bool bIsDirSync;
        public bool bIsExchangeAAL;
        public bool bIsExchangeParameterAAL;
        public bool bRepeat;
        public bool bProcessed;
        public int intObjectPath;
		public bool bFromEvent;
        public string strOmitDetail;
        public string strOldValOrigin;
        public string strNewValOrigin;

        public bool bNovalue;

        /// <summary>
        /// Gives every string field an empty value and both tables new instances, so the Fill and
        /// Repair methods can read them without null checks; bMulti, ww_timespamp,
        /// bShowNotChangedValue and the Exchange flags keep their CLR defaults.
        /// </summary>
        public ADChangeDetails()
		{
			strPropName = string.Empty;
			strPropName_Full = string.Empty;
			strOldVal_Full = string.Empty;
			strOldVal = string.Empty;
			strNewVal = string.Empty; 
			WhenChanged = string.Empty;
            strOmitDetail = string.Empty;
            strOldValOrigin = string.Empty;
            strNewValOrigin = string.Empty;

            when = DateTime.MinValue;
			
			bDeleted = false;
			bOldEmpty = false;
			bNewEmpty = false;
			hWhoChanged = new Hashtable();
			bShowOnlyPropName = false ;
			bValuesUnknown = false;
			bIsDirSync = false;
            bRepeat = false;
            bProcessed = false;
            intObjectPath = 0;
            hWhereChanged = new Hashtable();
            bFromEvent = false;
            bNovalue = false;
        }

		/// <summary>
		/// Copies every field, but Hashtable.Clone is shallow: the copy gets its own who and where
		/// tables while sharing their values, so a where list changed through one object shows in
		/// the other. adcd and both its tables must be non-null.
		/// </summary>
		public ADChangeDetails(ADChangeDetails adcd)
		{
			strPropName = adcd.strPropName; 
			strPropName_Full = adcd.strPropName_Full; 
			strOldVal_Full = adcd.strOldVal_Full; 
			strOldVal = adcd.strOldVal; 
			bOldEmpty = adcd.bOldEmpty;
			bShowNotChangedValue = adcd.bShowNotChangedValue;
			strNewVal = adcd.strNewVal; 
			bNewEmpty = adcd.bNewEmpty;
			bMulti = adcd.bMulti; 
			WhenChanged = adcd.WhenChanged;
			hWhoChanged = (Hashtable) adcd.hWhoChanged.Clone();
            hWhereChanged = (Hashtable)adcd.hWhereChanged.Clone();
            when = adcd.when;
			ww_timespamp = adcd.ww_timespamp;
			bDeleted = adcd.bDeleted;
			bShowOnlyPropName = adcd.bShowOnlyPropName;
			bValuesUnknown = adcd.bValuesUnknown;
			bIsDirSync = adcd.bIsDirSync;
            bIsExchangeAAL = adcd.bIsExchangeAAL;
            bIsExchangeParameterAAL = adcd.bIsExchangeParameterAAL;
            bRepeat = adcd.bRepeat;
            bProcessed = adcd.bProcessed;
            intObjectPath = adcd.intObjectPath;
            strOldValOrigin = adcd.strOldValOrigin;
            strNewValOrigin = adcd.strNewValOrigin;
            bFromEvent = adcd.bFromEvent;
            strOmitDetail = adcd.strOmitDetail;
            bNovalue = adcd.bNovalue;
        }

        /// <summary>
        /// Acts only when the who table is empty and the where table has entries; each where key
        /// then gets this detail's own when. Example: where {alice: [DC1]} with who {} gives who
        /// {alice: when}. Exceptions, such as a non-string key, are traced as warnings rather than
        /// thrown.
        /// </summary>
        public void RepairWhoHastables()
        {
            try
            {
                //TAKE WHEN FROM WHERE HASHTABLE; WHERE IF WHO HASHTABLE IS EMPTY
                if (hWhoChanged != null && hWhoChanged.Count == 0 && hWhereChanged != null && hWhereChanged.Count > 0)
                {
                    string strWhere = string.Empty;
                    Trace.TraceInformation("Object has empty WHO Hashtable. Repairing : {0}", strPropName_Full);
                    foreach (string s in hWhereChanged.Keys)
                    {
                        strWhere = s;
                        hWhoChanged[strWhere] = when;   
                    }
                }
                
            }
            catch (Exception e)
            {
                Trace.TraceWarning(msgs.mes246, new object[] { e.ToString() });
            }
        }

        /// <summary>
        /// Joins the distinct where entries of all keys through CommonMethods.GetWhere; its "n/a"
        /// answer for an empty table and any exception (null table, non-list value) both become
        /// null.
        /// </summary>
        public string GetWhere()
        {
            string result;
            try
            {
                string sResult = CommonMethods.GetWhere(hWhereChanged);
                result = sResult == "n/a" ? null : sResult;
            }
            catch
            {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Two details count as equal when their full property names match exactly (ordinal,
        /// case-sensitive), whatever their values or times. This overloads object.Equals rather
        /// than overriding it, so ArrayList.Contains and Hashtable lookups do not call it; obj must
        /// be non-null.
        /// </summary>
        public bool Equals(ADChangeDetails obj)
        {
            ADChangeDetails adcd = (ADChangeDetails)obj;
            return strPropName_Full.Equals(adcd.strPropName_Full);
        }
	}

    /// <summary>
    /// Must stay [Serializable], along with every object it reaches, because Clone round-trips it
    /// through BinaryFormatter.
    /// </summary>
    [Serializable]
    public class ADChangeElem : ICloneable
    {
        public ChangeType ctChangeType;
        public string strObjectType;
        /// <summary>
        /// The copy constructor overwrites this inline default.
        /// </summary>
        public string strObjectTypeInSchema = string.Empty;
        public string strObjectPath;
        public string strObjectPath_New;
        public string strObjectGuid;
        public string SecurityDescriptor;
        public string ObjectSid;
        public Int32 EventDifferent;
        public ArrayList arrDetails;
        public Hashtable htObjProps;
        public Hashtable htRWObjProps;
        public string WhenChanged;
        /// <summary>
        /// Backing field for the hWhoChanged property; BinaryFormatter serializes fields, so this
        /// is what Clone copies.
        /// </summary>
        private Hashtable HWhoChanged;
        public Hashtable hWhereChanged;
        public bool AllDifferentsEquals;
        public DateTime when;
        public long ww_timespamp;
        public string objectstring;
        public bool bObjectPath;
        public RepFileHeader m_RepHeader;
        public bool bRepeat;
        public bool bIsExchangeAAL;
        public bool bProcessed;
        public bool bIsReferencedToAAL;

        /// <summary>
        /// Every collection starts empty and every string empty, so the Fill methods and GetWhere
        /// can run at once; ctChangeType keeps its enum default.
        /// </summary>
        public ADChangeElem()
        {
            arrDetails = new ArrayList();
            when = DateTime.MinValue;
            htObjProps = new Hashtable();
            htRWObjProps = new Hashtable();
            m_RepHeader = new RepFileHeader();
            hWhoChanged = new Hashtable();
            hWhereChanged = new Hashtable();
            strObjectType = string.Empty;
            strObjectPath = string.Empty;
            strObjectPath_New = string.Empty;
            strObjectGuid = string.Empty;
            SecurityDescriptor = string.Empty;
            ObjectSid = string.Empty;
            WhenChanged = string.Empty;
            objectstring = string.Empty;
            bObjectPath = false;
            bRepeat = false;
            bProcessed = false;
            bIsReferencedToAAL = false;
        }

        /// <summary>
        /// Makes a shallow copy: arrDetails, htObjProps and htRWObjProps are new containers holding
        /// the same ADChangeDetails and value objects, the who and where tables are Hashtable.Clone
        /// copies with shared values, and m_RepHeader is the same instance. Use Clone when the
        /// details must be independent.
        /// </summary>
        public ADChangeElem(ADChangeElem adce)
        {
            ctChangeType = adce.ctChangeType;
            strObjectType = adce.strObjectType;
            strObjectPath = adce.strObjectPath;
            strObjectPath_New = adce.strObjectPath_New;
            strObjectGuid = adce.strObjectGuid;
            SecurityDescriptor = adce.SecurityDescriptor;
            ObjectSid = adce.ObjectSid;
            bIsExchangeAAL = adce.bIsExchangeAAL;
            arrDetails = new ArrayList();
            foreach (object o in adce.arrDetails)
            {
                arrDetails.Add(o);
            }
            htObjProps = new Hashtable();
            foreach (DictionaryEntry de in adce.htObjProps)
            {
                htObjProps[de.Key] = de.Value;
            }
            htRWObjProps = new Hashtable();
            foreach (DictionaryEntry de in adce.htRWObjProps)
            {
                htRWObjProps[de.Key] = de.Value;
            }

            WhenChanged = adce.WhenChanged;
            hWhoChanged = (Hashtable)adce.hWhoChanged.Clone();
            hWhereChanged = (Hashtable)adce.hWhereChanged.Clone();

            when = adce.when;
            ww_timespamp = adce.ww_timespamp;
            objectstring = adce.objectstring;
            m_RepHeader = adce.m_RepHeader;
            strObjectTypeInSchema = adce.strObjectTypeInSchema;
            bObjectPath = adce.bObjectPath;
            bRepeat = adce.bRepeat;
            bProcessed = adce.bProcessed;
            bIsReferencedToAAL = adce.bIsReferencedToAAL;
        }

        /// <summary>
        /// Gives a deep copy via DeepCopy, unlike the copy constructor, so nothing is shared with
        /// the original.
        /// </summary>
        public object Clone()
        {
            return DeepCopy(this);
        }

        /// <summary>
        /// Serializes m into a memory stream and reads it back; any non-serializable object
        /// reachable from m makes Serialize throw SerializationException.
        /// </summary>
        private ADChangeElem DeepCopy(ADChangeElem m)
        {
            BinaryFormatter bf = new BinaryFormatter();
            ADChangeElem copiedObject = null;
            using (MemoryStream memStream = new MemoryStream())
            {
                bf.Serialize(memStream, m);
                // Rewinds to the start, because Deserialize reads from the current position, which
                // after Serialize is the end of the stream.
                memStream.Position = 0;
                copiedObject = (ADChangeElem)bf.Deserialize(memStream);
            }
            return copiedObject;
        }

        /// <summary>
        /// Works the same as ADChangeDetails.GetWhere, over this element's own where table; run
        /// FillWhereHashtables first so the details' entries are included.
        /// </summary>
        public string GetWhere()
        {
            string result;
            try
            {
                string sResult = CommonMethods.GetWhere(hWhereChanged);
                result = sResult == "n/a" ? null : sResult;
            }
            catch
            {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Applies the same repair as on ADChangeDetails, seeding each where key with this
        /// element's when; the trace names strObjectPath_New.
        /// </summary>
        public void RepairWhoHastables()
        {
            try
            {
                //TAKE WHEN FROM WHERE HASHTABLE; WHERE IF WHO HASHTABLE IS EMPTY
                if (hWhoChanged != null && hWhoChanged.Count == 0 && hWhereChanged != null && hWhereChanged.Count > 0)
                {
                    string strWhere = string.Empty;
                    Trace.TraceInformation("Object has empty WHO Hashtable. Repairing : {0}", strObjectPath_New);
                    foreach (string s in hWhereChanged.Keys)
                    {
                        strWhere = s;
                        hWhoChanged[strWhere] = when;
                    }
                }
            }
            catch (Exception e)
            {
                Trace.TraceWarning(msgs.mes246, new object[] { e.ToString() });
            }
        }

        /// <summary>
        /// Hashtable.Add throws ArgumentException on a key already present, leaving the keys added
        /// before it in place; a null table throws on enumeration.
        /// </summary>
        public void AddProperties(Hashtable properties)
        {
            foreach (DictionaryEntry de in properties)
            {
                htRWObjProps.Add(de.Key, de.Value);
            }
        }

        /// <summary>
        /// Leaves a time already set untouched; otherwise takes the latest detail when. Example:
        /// details at 10:00 and 10:05 give 10:05; with no details, or all unset, when stays
        /// DateTime.MinValue. Every arrDetails item must be an ADChangeDetails, or the foreach cast
        /// throws.
        /// </summary>
        public void FillWhen()
        {

            if (when == DateTime.MinValue)
            {
                foreach (ADChangeDetails adc in arrDetails)
                {
                    if (adc.when > this.when) this.when = adc.when;

                }
            }
        }

        /// <summary>
        /// Works on modify elements only, merging the details' who tables and keeping the first
        /// value seen per key in arrDetails order, not the latest. Example: d1 {alice: 09:00} and
        /// d2 {alice: 10:00, bob: 08:00} give {alice: 09:00, bob: 08:00}.
        /// </summary>
        public void FillWhoHashtables()
        {

            if (ctChangeType != ChangeType.ctModify || arrDetails.Count <= 0)
                return;

            Hashtable tbl = new Hashtable();
            foreach (ADChangeDetails d in arrDetails)
            {
                foreach (string s in d.hWhoChanged.Keys)
                {
                    if (!tbl.ContainsKey(s))
                        tbl[s] = d.hWhoChanged[s];
                }
                
            }
            // An empty merge does not wipe a who table the element already has; any non-empty
            // merge replaces it wholesale.
            if(hWhoChanged.Count > 0 && tbl.Count == 0)
                return;

            hWhoChanged = tbl;
        }

        /// <summary>
        /// Runs for every change type and unions the where lists per key without duplicates.
        /// Example: d1 {alice: [DC1]} and d2 {alice: [DC1, DC2]} give {alice: [DC1, DC2]}.
        /// </summary>
        public void FillWhereHashtables()
        {

            if (arrDetails.Count <= 0)
                return;

            Hashtable tbl = new Hashtable();
            foreach (ADChangeDetails d in arrDetails)
            {

                foreach (string s in d.hWhereChanged.Keys)
                {
                    if (tbl.ContainsKey(s)) //value is list
                    {
                        List<string> l = (List<string>)d.hWhereChanged[s];
                        List<string> lresult = (List<string>)tbl[s];
                        foreach (string k in l)
                        {
                            if (!lresult.Contains(k))
                                lresult.Add(k);
                        }
                        tbl[s] = lresult;
                    }
                    else
                    {
                        // The first list found for a key is stored by reference, so later merges
                        // also add into that detail's own hWhereChanged list.
                        List<string> l = (List<string>)d.hWhereChanged[s];
                        tbl[s] = l;
                    }


                }

            }
            // As with the who table, an empty merge keeps an existing where table.
            if (hWhereChanged.Count > 0 && tbl.Count == 0)
                return;

            hWhereChanged = tbl;
        }

        /// <summary>
        /// Wraps HWhoChanged directly; setting it replaces the table reference without copying.
        /// </summary>
        public Hashtable hWhoChanged
        {
            get
            {
                return HWhoChanged;
            }
            set
            {
                HWhoChanged = value;
            }
        }

        

    }

    [Serializable]
    public class ADChanges
    {
        public PaginatedList changes;
        public Hashtable deleted_objects;
        /// <summary>
        /// These counts stay stale until Refresh recomputes them from changes.
        /// </summary>
        public long added;
        public long removed;
        public long modified;

	    public ADChanges()
	    {
		    changes = new PaginatedList();
		    deleted_objects = new Hashtable();
	    }

	    public ADChanges(int pageSize)
	    {
		    changes = new PaginatedList(pageSize);
		    deleted_objects = new Hashtable();			
	    }

	    /// <summary>
	    /// Recounts from zero by change type, leaving any other ChangeType value uncounted.
	    /// Example: three modify elements and one add element give modified 3, added 1, removed 0.
	    /// Every item in changes must be an ADChangeElem.
	    /// </summary>
	    public void Refresh()
	    {
		    added = 0;
		    removed = 0;
		    modified = 0;
		    foreach(ADChangeElem change in changes)
			    switch(change.ctChangeType)
			    {
				    case ChangeType.ctModify: modified++; break;
				    case ChangeType.ctAdd: added++; break;
				    case ChangeType.ctRemove: removed++; break;
			    }
	    }

        

        /// <summary>
        /// Joins only the first entry of each where list with ", ", in Hashtable enumeration order.
        /// Example: {alice: [DC1, DC2], bob: [DC3]} gives "DC1, DC3" or "DC3, DC1". A null table
        /// gives "n/a", an empty one gives "", and an empty list throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static string GetWhereChangedString(Hashtable hWhereChange)
        {
            if (hWhereChange == null) return "n/a";
            string result = string.Empty;
            foreach (DictionaryEntry de in hWhereChange)
            {
                if (!string.IsNullOrEmpty(result))
                {
                    result += ", ";
                }
                result += ((List<string>)de.Value)[0].ToString();
            }
            return result;
        }
        
        /// <summary>
        /// Merges who keys case-insensitively, keeping the latest time, sorts them oldest first,
        /// then joins the names with "&lt;br&gt; ", or with ", " when bOmitHtmlTags is set. With
        /// bADCR and more than one name, each name gets " on &lt;local time&gt;" plus " (&lt;where
        /// list&gt;)" when hWhereChanged has that exact key. Example: {bob: 08:00, alice: 10:00}
        /// with bADCR false and tags kept gives "bob&lt;br&gt; alice".
        /// </summary>
        public static string GetWhoChangedString(Hashtable hWhoChanged, Hashtable hWhereChanged, bool bOmitHtmlTags, bool bADCR)
        {
            List<DictionaryEntry> listSorted = new List<DictionaryEntry>();
            foreach (DictionaryEntry de in hWhoChanged)
            {
                try
                {
                    // OrdinalIgnoreCase makes "Alice" and "alice" one entry, and the spelling
                    // enumerated first is the one kept.
                    int iIndx = listSorted.FindIndex(delegate(DictionaryEntry x)
                    {
                        return ((string)x.Key).Equals((string)de.Key, StringComparison.OrdinalIgnoreCase);
                    });

                    if (iIndx == -1)
                        listSorted.Add(de);
                    else
                    {
                        //update
                        if ((DateTime)de.Value > (DateTime)listSorted[iIndx].Value)
                        {
                            DictionaryEntry tmpDE = listSorted[iIndx];
                            // DictionaryEntry is a struct, so the edited copy must be written back
                            // into the list below; the kept key passes through
                            // AD_Utils.GetEllaVanCapitalizedUserName when a later time replaces
                            // the stored one.
                            tmpDE.Key = AD_Utils.GetEllaVanCapitalizedUserName(tmpDE.Key.ToString()); //update UPN names if changed; Value is updated below
                            tmpDE.Value = de.Value;
                            listSorted[iIndx] = tmpDE;

                        }
                    }
                }
                catch (Exception e)
                {
                    // A key or value of the wrong type lands here, and the entry is still added
                    // without merging.
                    Trace.TraceError("Error sorting who changed entries: " + e.ToString());
                    listSorted.Add(de);
                }
            }
            // Sorts in ascending DateTime order; List.Sort is unstable, so entries with equal
            // times may come out in either order.
            listSorted.Sort(delegate(DictionaryEntry a, DictionaryEntry b)
            {
                return ((DateTime)a.Value).CompareTo((DateTime)b.Value);
            });

            System.Text.StringBuilder result = new System.Text.StringBuilder();
            for (int i=0; i<listSorted.Count; i++)
            {
                DictionaryEntry de = listSorted[i];
                result.Append(de.Key.ToString());
                if (bADCR && listSorted.Count > 1)
                {
                    // This lookup is case-sensitive, unlike the merge above, and uses the possibly
                    // re-capitalized key.
                    if (hWhereChanged.ContainsKey (de.Key.ToString()))
                    {
                        result.AppendFormat(" on {0} ({1})", ((DateTime)de.Value).ToLocalTime().ToString(),
                            CommonMethods.GetWhere((List<string>)(hWhereChanged[de.Key.ToString()])));
                    }
                    else
                    {
                        result.AppendFormat(" on {0}", ((DateTime)de.Value).ToLocalTime().ToString());

                    }
                }
                if (i < listSorted.Count - 1) result.Append(bOmitHtmlTags ? ", " : "<br> ");
            }
            return bOmitHtmlTags ? ommit_html_tags(result.ToString()) : result.ToString();
        }

          /// <summary>
          /// Passes an empty where table and bADCR false, so only the names are joined, with no
          /// times or places.
          /// </summary>
          public static string GetWhoChangedString(Hashtable hWhoChanged, bool bOmitHtmlTags)
	    {
            Hashtable hWhereChanged = new Hashtable();
            return GetWhoChangedString(hWhoChanged, hWhereChanged, bOmitHtmlTags, false);
        }


        /// <summary>
        /// Applies the replacements in the order shown; null or empty input gives "".
        /// </summary>
        private static string ommit_html_tags(string str)
        {
            string result = str;
            if (string.IsNullOrEmpty(str)) return string.Empty;
            result = result.Replace(msgs.mes2143, "&quot");
            result = result.Replace("&lt;br&gt;", " | ");
            result = result.Replace("&mdash;", "-");
            result = result.Replace("&comma;", ",");
            result = result.Replace(msgs.mes2144, msgs.mes2145);
            return result;
        }

        /// <summary>
        /// The copy uses the default page size and holds only the elements; deleted_objects stays
        /// empty and the counters stay zero until Refresh runs.
        /// </summary>
        public ADChanges CloneChanges()
        {
            ADChanges newone = new ADChanges();
            newone.changes.AddRange(CloneElements());
            return newone;
        }

        /// <summary>
        /// Copies each element with the copy constructor, so the details inside are shared with
        /// this instance.
        /// </summary>
        public ArrayList CloneElements()
        {
            ArrayList al = new ArrayList();
            if(this != null && changes != null)
                foreach (ADChangeElem el in changes)
                {
                    ADChangeElem AEchange = new ADChangeElem(el);
                    al.Add(AEchange);
                }

            return al;
        }
    }

}
