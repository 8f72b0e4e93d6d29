/*
 * Compares two object-list files, where each line holds one object that ADObject parses and each
 * object carries a guid. Compare walks both files in step, reading ahead and seeking back whenever
 * the guids differ, to sort objects into added, removed or compared-by-property. The configuration
 * files next to the executable then filter the details, rename them and rewrite their values.
 * Property placeholders are filled from the static before/after snapshot tables. ADProp holds one
 * multi-valued property whose values are separated by semicolons.
 */
using System;
using System.Collections;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using PrivaLio;

namespace CRVM
{
	#region ADChanges
	/// <summary>
	///  Container for list of changes
	/// </summary>
	public class ADChanges
	{
		public ADChanges()
		{
			changes = new ArrayList();
		}
		/// <summary>
		/// Holds ADChangeElem entries. The three counters are filled only by Compare, and only for
		/// elements that survive its filtering.
		/// </summary>
		public ArrayList			changes;
		public long					added;
		public long					removed;
		public long					modified;
	}
	#endregion
	#region ADChangeBuilder
	/// <summary>
	/// A named property whose raw value is split into a set of distinct values, so that comparisons
	/// ignore order and duplicates.
	/// </summary>
	internal class ADProp
	{
		public ADProp(string name, string value)
		{
			m_name = name;
			m_value = value;
			m_vals = new Hashtable(); 
			// Empty pieces are dropped, so "a;;b;" gives the set {a, b}. Each entry starts at 0,
			// meaning "not yet matched".
			string[] vals = value.Split(";".ToCharArray());
			foreach(string val in vals)
				if(val.Length>0)
					m_vals[val] = (int)0;
		}
		/// <summary>
		/// val1 and val2 must be non-null because their Length is read. Values are appended to
		/// whatever they already hold. Example: this holds "a;b" and adp holds "b;c", giving val1
		/// "a", val2 "c", bMulti true and a return of false.
		/// </summary>
		public bool IsValueEqualTo(ADProp adp, ref string val1, ref string val2, ref bool bMulti)
		{
			bMulti = ((m_vals.Count > 1) || (adp.m_vals.Count > 1));
			bool bReturn = true;
			string val;
			foreach(DictionaryEntry dic in m_vals)
			{
				val = dic.Key.ToString();
				if(!adp.m_vals.Contains(val))
				{
					val1 += val + ";";
					bReturn = false;
				}
				else
					adp.m_vals[val] = (int)1;
			}
			// Only adp entries still at 0 (never matched by the first loop) are new values. The
			// marks set above stay in adp after the call.
			foreach(DictionaryEntry dic in adp.m_vals)
				if(dic.Value.ToString() == "0")
				{
					val2 += dic.Key.ToString() + ";";
					bReturn = false;
				}
			// Drops the trailing ';' that the loops added after every value.
			if(val1.Length>0) val1 = val1.Remove(val1.Length-1);
			if(val2.Length>0) val2 = val2.Remove(val2.Length-1);
			return bReturn;
		}
		public string	m_name;
		public string	m_value;
		private Hashtable	m_vals;
		public bool		bCounted;
	};
	/// <summary>
	/// Represents building ADChanges
	/// </summary>
	public class ADChangeBuilder
	{
		public ADChangeBuilder() {}
		/// <summary>
		/// Patterns of "Type.Prop" names that may be reported, from proplist.txt.
		/// </summary>
		private Hashtable m_Props;
		/// <summary>
		/// Patterns from omitproplist.txt. They veto reported properties, and an exact match on an
		/// object type drops the whole change.
		/// </summary>
		private Hashtable m_OmitProps;
		/// <summary>
		/// Pattern to display-name template, taken from proplist.txt lines that contain '='.
		/// </summary>
		private Hashtable m_PropsMap;
		private Hashtable m_PropsType;
		/// <summary>
		/// Pattern of "Type.Prop.value" to replacement template, from propvalmap.txt.
		/// </summary>
		private Hashtable m_PropValsMap;
		/// <summary>
		/// Rebuilds all five tables on every call. A missing file leaves its table empty, and empty
		/// lines and lines starting with '#' are skipped.
		/// </summary>
		private void LoadObjectsList()
		{
			StreamReader reader = null;
			m_Props = new Hashtable();
			m_PropsMap = new Hashtable();
			m_PropsType = new Hashtable();
			// Each file is looked up in the folder of the running executable.
			string strPath = Process.GetCurrentProcess().MainModule.FileName;
			strPath = strPath.Remove(strPath.LastIndexOf("\\"));
			strPath += "\\proplist.txt";
			if(System.IO.File.Exists(strPath))
			{
				reader = new StreamReader(strPath, System.Text.Encoding.Default);
				do
				{
					string line = reader.ReadLine();
					if(string.IsNullOrEmpty(line)) continue;
					if(line[0]=='#') continue;
					// Line format is [type:]name[=display]. The colon is searched for only before
					// '=', so "int:User.count=Count" gives name "User.count", type "int" and
					// display "Count".
					int iEqual = line.IndexOf("=");
					int iColon = -1;
					if(iEqual != -1)
						iColon = line.IndexOf(":",0, iEqual);
					else
						iColon = line.IndexOf(":");
					if(iEqual != -1)
					{
						m_PropsMap[line.Substring(iColon + 1 , iEqual - iColon - 1).Trim()] = line.Substring(iEqual + 1).Trim();
						m_Props[line.Substring(iColon + 1 , iEqual - iColon - 1).Trim()] = (int)1;
						if(iColon != -1)
							m_PropsType[line.Substring(iColon + 1 , iEqual - iColon - 1).Trim()] = line.Substring(0, iColon).Trim();
					}
					else
					{
						// Without '=' the name runs to the end of the line. When there is no
						// colon, iColon is -1, so the name starts at index 0.
						m_Props[line.Substring(iColon + 1).Trim()] = (int)1;
						if(iColon != -1)
							m_PropsType[line.Substring(iColon + 1).Trim()] = line.Substring(0, iColon).Trim();
					}
				}while(!reader.EndOfStream);
				reader.Close();
			}
			m_PropValsMap = new Hashtable();
			strPath = Process.GetCurrentProcess().MainModule.FileName;
			strPath = strPath.Remove(strPath.LastIndexOf("\\"));
			strPath += "\\propvalmap.txt";
			if(System.IO.File.Exists(strPath))
			{
				reader = new StreamReader(strPath, System.Text.Encoding.Default);
				do
				{
					string line = reader.ReadLine();
					if(string.IsNullOrEmpty(line)) continue;
					if(line[0]=='#') continue;
					// Splits at the first '=', so each line must contain one. The replacement
					// itself may contain further '=' characters.
					m_PropValsMap[line.Substring(0, line.IndexOf("=")).Trim()] = line.Substring(line.IndexOf("=") + 1).Trim();
				}while(!reader.EndOfStream);
				reader.Close();
			}
			m_OmitProps = new Hashtable();
			strPath = Process.GetCurrentProcess().MainModule.FileName;
			strPath = strPath.Remove(strPath.LastIndexOf("\\"));
			strPath += "\\omitproplist.txt";
			if(System.IO.File.Exists(strPath))
			{
				reader = new StreamReader(strPath, System.Text.Encoding.Default);
				do
				{
					string line = reader.ReadLine();
					if(string.IsNullOrEmpty(line)) continue;
					if(line[0]=='#') continue;
					// The whole trimmed line is one pattern.
					m_OmitProps[line.Trim()] = (int)1;
				}while(!reader.EndOfStream);
				reader.Close();
			}
		}
		
		/// <summary>
		/// Returns the text inside each "{...}" pair, left to right. For "{a}x{b}" it gives
		/// ["a","b"]. Scanning stops at an unclosed brace.
		/// </summary>
		private System.Collections.Generic.List<string> ParsePropertyNames(string str)
		{
			System.Collections.Generic.List<string> arrReturn = new System.Collections.Generic.List<string>();
			if(string.IsNullOrEmpty(str)) return arrReturn;
			while(true)
			{
				int iExprBeg = str.IndexOf("{");
				if( iExprBeg == -1) break;
				int iExprEnd = str.IndexOf("}", iExprBeg);
				if( iExprEnd == -1) break;
				arrReturn.Add(str.Substring(iExprBeg + 1, iExprEnd - iExprBeg - 1));
				// Continues after the closing brace, so the braces of a later placeholder are not
				// reused.
				str = str.Substring(iExprEnd + 1);

			}
			return arrReturn;
		}

		/// <summary>
		/// Patterns fill "{0}", "{1}" and so on from wildcard captures, then "{Type.Prop}" from the
		/// object's after snapshot, falling back to the before one. The result is mapped again unless
		/// it still matches the pattern that gave it, and the first matching pattern wins.
		/// </summary>
		private string MapPropertyName(string propname, string objguid)
		{
			// Stays null when no pattern matches, and the caller then keeps the original name.
			string strReturn = null;
			foreach(DictionaryEntry dic in m_PropsMap)
			{
				System.Collections.Generic.List<string> arrExpr = new System.Collections.Generic.List<string>();
				
				if(AD_Utils.IsInWildcards2(propname, dic.Key.ToString(), arrExpr))
				{
					strReturn = dic.Value.ToString();
					int i = 0;
					foreach(string str in arrExpr)
					{
						strReturn = strReturn.Replace("{" + i + "}", str);
						i++;
					}
					arrExpr = ParsePropertyNames(strReturn);
					foreach(string str in arrExpr)
					{
						// Only the part after the first '.' is looked up, so "{User.cn}" reads
						// property "cn". A placeholder found in neither snapshot stays in the
						// text.
						string strTemp = str.Substring(str.IndexOf('.') + 1);
						Hashtable arrWhere = m_ObjectsWithDiff_After.Contains(objguid) && ((ADObject)m_ObjectsWithDiff_After[objguid]).m_arrProps.Contains(strTemp) ? m_ObjectsWithDiff_After : m_ObjectsWithDiff_Before;
						if(arrWhere.Contains(objguid) && ((ADObject)arrWhere[objguid]).m_arrProps.Contains(strTemp))
						{
							strReturn = strReturn.Replace("{" + str + "}", ((ADProp)((ADObject)arrWhere[objguid]).m_arrProps[strTemp]).m_value.ToString());
						}
					}
					// A recursive call that finds nothing (null or empty) keeps the current
					// result.
					if(AD_Utils.IsInWildcards(strReturn, dic.Key.ToString())) break;
					string strTemp2 = MapPropertyName(strReturn, objguid);
					if(string.IsNullOrEmpty(strTemp2)) break;
					strReturn = strTemp2;
					break;
				}
			}
			return strReturn;
		}
		/// <summary>
		/// Falls back to "string". There is no break, so among several matching patterns the one
		/// enumerated last wins.
		/// </summary>
		private string MapPropertyType(string proptype)
		{
			string strReturn = "string";
			foreach(DictionaryEntry dic in m_PropsType)
			{
				if(AD_Utils.IsInWildcards(proptype, dic.Key.ToString()))
				{
					strReturn = dic.Value.ToString();
				}
			}
			return strReturn;
		}
		/// <summary>
		/// Removes every "{...}" placeholder still left after mapping. For example, "Owner
		/// {User.mgr}" becomes "Owner ".
		/// </summary>
		private string Strip_Unmapped(string value)
		{
			string strReturn = value;
			System.Collections.Generic.List<string> arrExpr = ParsePropertyNames(strReturn);
			foreach(string str in arrExpr)
			{
				strReturn = strReturn.Replace("{" + str + "}", "");
			}
			return strReturn;
		}
		/// <summary>
		/// These tables map an object guid to an ADObject snapshot and are used to fill
		/// "{Type.Prop}" placeholders. Being static, they are shared by all builders.
		/// </summary>
		public 	static Hashtable m_ObjectsWithDiff_Before = new Hashtable();
		public 	static Hashtable m_ObjectsWithDiff_After  = new Hashtable();
		/// <summary>
		/// value is the lookup key "Type.Prop.value" and short_value is the bare value that goes
		/// into "{value}". Returns null when no pattern matches.
		/// </summary>
		private string MapPropertyValue(string value, string short_value, string objguid, bool bAfter)
		{
			string strReturn = null;
			foreach(DictionaryEntry dic in m_PropValsMap)
			{
				System.Collections.Generic.List<string> arrExpr = new System.Collections.Generic.List<string>();
				if(AD_Utils.IsInWildcards2(value, dic.Key.ToString(), arrExpr))
				{
					strReturn = dic.Value.ToString();
					// "{value}" is replaced before the numbered captures, so captured text is not
					// searched for it.
					if(strReturn.Contains("{value}"))
					{
						strReturn = strReturn.Replace("{value}", short_value);
					}
					int i = 0;
					foreach(string str in arrExpr)
					{
						strReturn = strReturn.Replace("{" + i + "}", str);
						i++;
					}
					arrExpr = ParsePropertyNames(strReturn);
					foreach(string str in arrExpr)
					{
						string strTemp = str.Substring(str.IndexOf('.') + 1);
						// Unlike MapPropertyName, the snapshot is chosen by bAfter only, with no
						// fallback to the other one.
						Hashtable arrWhere = bAfter ? m_ObjectsWithDiff_After : m_ObjectsWithDiff_Before;
						if(arrWhere.Contains(objguid) && ((ADObject)arrWhere[objguid]).m_arrProps.Contains(strTemp))
						{
							string strValue = ((ADProp)((ADObject)arrWhere[objguid]).m_arrProps[strTemp]).m_value.ToString();
							// A placeholder's own value is mapped through its "Type.Prop.value"
							// key first. For example, "{User.kind}" holding "2" tries
							// "User.kind.2" and uses the raw "2" when nothing matches.
							string strTemp2 = MapPropertyValue(str + "." + strValue, strValue, objguid, bAfter);
							strValue = strTemp2 == null ? strValue : strTemp2;
							strReturn = strReturn.Replace("{" + str + "}", strValue);
						}
					}
					if(AD_Utils.IsInWildcards(strReturn, dic.Key.ToString())) break;
					string strTemp3 = MapPropertyValue(strReturn, short_value, objguid, bAfter);
					if(string.IsNullOrEmpty(strTemp3)) break;
					strReturn = strTemp3;
					break;
				}
			}
			return strReturn;
		}
		/// <summary>
		/// Takes "Type.Prop". With no proplist.txt, m_Props is empty and nothing is reported.
		/// </summary>
		private bool ReportProperty(string name)
		{
			bool bReturn = false;
			foreach(DictionaryEntry dic in m_Props)
			{
				if(AD_Utils.IsInWildcards(name, dic.Key.ToString()))
				{
					bReturn  = true;
					break;
				}
			}
			// The omit list is checked only once a reporting pattern has matched.
			if(bReturn)
			{
				foreach(DictionaryEntry dic in m_OmitProps)
				{
					if(AD_Utils.IsInWildcards(name, dic.Key.ToString()))
					{
						bReturn  = false;
						break;
					}
				}
			}
			return bReturn;
		}
		/// <summary>
		/// Builds list of changes on base of two Objects lists
		/// </summary>
		/// <param name="fname1">The name of file contained objects list</param>
		/// <param name="fname2">The name of file contained objects list</param>
		/// <returns>Returns list of changes succesfull, else returns empty list of changes</returns>
		public ADChanges Compare(string fname1, string fname2)
		{
			// With an empty or null file name, no file is opened and an empty result is returned.
			ADChanges changes = new ADChanges();
			if(fname1==null || fname1.Length==0 || fname2==null || fname2.Length==0)
				return changes;
			StreamReader reader1 = new StreamReader(fname1, System.Text.Encoding.Default);
			StreamReader reader2 = new StreamReader(fname2, System.Text.Encoding.Default);
			string str1, str2;
			// Byte offsets that allow seeking back. Each line counts as its length plus 2 for
			// CRLF, which equals the bytes read only for CRLF lines in a single-byte encoding.
			long file1pos = 0;
			long file2pos = 0;
			while(true)
			{
				long file1posold = file1pos, file2posold = file2pos;
				str1 = reader1.ReadLine(); // Read object from A
				str2 = reader2.ReadLine(); // and from B
				// The loop ends only when both files are exhausted. After one file ends, each
				// remaining line of the other is an add or a remove.
				if(str1 == null && str2 == null) break;
				if(string.IsNullOrEmpty(str1) && string.IsNullOrEmpty(str2))
					continue;
				ADObject obj = null;
				ADChangeElem change = new ADChangeElem();
				// A line that exists only in the second file is an addition, and one only in the
				// first file is a removal.
				if(str1==null)
				{
					obj = new ADObject(str2);
					change.ctChangeType = ChangeType.ctAdd;
				}
				if(str2==null)
				{
					obj = new ADObject(str1);
					change.ctChangeType = ChangeType.ctRemove;
				}
				if(obj!=null)
				{
					// object was added or removed
					obj.FillFields();
					change.strObjectPath = obj.m_strObjectPath;
					change.strObjectType = obj.m_strObjectType;
					change.WhenChanged = obj.GetWhenChanged();
					change.strObjectGuid = obj.m_guid;
					changes.changes.Add(change);
					continue;
				}
				else
				{
					// The position is advanced only once both lines are present, because only this
					// path can seek back later.
					file1pos += str1.Length + 2;
					file2pos += str2.Length + 2;
				}
				long file1posold2 = file1pos, file2posold2 = file2pos;
				ADObject obj1 = new ADObject(str1);
				ADObject obj2 = new ADObject(str2);
				// Try to find diferences in obj1 and obj2
				if(obj1.m_guid.CompareTo(obj2.m_guid)!=0)
				{
					// The guids differ, so both files are read ahead in step until one side's
					// current object turns up in the other file. The skipped objects become adds
					// or removes.
					ArrayList objList1 = new ArrayList();
					ArrayList objList2 = new ArrayList();
					objList1.Add(obj1);
					objList2.Add(obj2);
					long file1pos2, file2pos2;
					do
					{
						file1pos2 = file1pos;
						file2pos2 = file2pos;
						str1 = reader1.ReadLine();
						str2 = reader2.ReadLine();
						// No match was found before both files ended. The lists are cut back to
						// the first objects, so obj1 counts as removed and obj2 as added, and both
						// readers resume just after them.
						if(str1 == null && str2 == null)
						{
							if(objList2.Count>1) 
								objList2.RemoveRange(1, objList2.Count-1);
							if(objList1.Count>1) 
								objList1.RemoveRange(1, objList1.Count-1);
							// DiscardBufferedData is required after Seek, or ReadLine would go on
							// returning text already buffered.
							reader1.BaseStream.Seek(file1posold2, SeekOrigin.Begin);
							reader1.DiscardBufferedData();
							file1pos = file1posold2;
							reader2.BaseStream.Seek(file2posold2, SeekOrigin.Begin);
							reader2.DiscardBufferedData();
							file2pos = file2posold2;
							break;
						}
						ADObject objtmp1 = null;
						if(str1 != null)
						{
							file1pos += str1.Length + 2;
							objtmp1 = new ADObject(str1);
						}
						ADObject objtmp2 = null;
						if(str2 != null)
						{
							file2pos += str2.Length + 2;
							objtmp2 = new ADObject(str2);
						}
						// obj2 appears later in file 1. File 1's objects before it stay in
						// objList1 as removals, and file 2 is rewound to obj2 so that the next
						// pass pairs the two and compares them.
						if(objtmp1 != null && objtmp1.m_guid.CompareTo(obj2.m_guid)==0)
						{
							// object from first list found in second list - in second list are objects added
							objList2.Clear();
							reader2.BaseStream.Seek(file2posold, SeekOrigin.Begin);
							reader2.DiscardBufferedData();
							file2pos = file2posold;
							reader1.BaseStream.Seek(file1pos2, SeekOrigin.Begin);
							reader1.DiscardBufferedData();
							file1pos = file1pos2;
							break;
						}
						else if(objtmp2 != null && objtmp2.m_guid.CompareTo(obj1.m_guid)==0)
						{
							// object from second list found in first list - in first list are objects added
							objList1.Clear();
							// The mirror case: file 2's skipped objects are additions and file 1
							// is rewound to obj1.
							reader1.BaseStream.Seek(file1posold, SeekOrigin.Begin);
							reader1.DiscardBufferedData();
							file1pos = file1posold;
							reader2.BaseStream.Seek(file2pos2, SeekOrigin.Begin);
							reader2.DiscardBufferedData();
							file2pos = file2pos2;
							break;
						}
						else
						{
							// Neither side matched yet. A side that has ended adds null here.
							objList1.Add(objtmp1);
							objList2.Add(objtmp2);
						}
					}while (true);
					// Restore objects added
					foreach(ADObject o in objList2)
					{
						ADChangeElem chg = new ADChangeElem();
						o.FillFields();
						chg.ctChangeType = ChangeType.ctAdd;
						chg.strObjectPath = o.m_strObjectPath;
						chg.strObjectType = o.m_strObjectType;
						chg.WhenChanged = o.GetWhenChanged();
						chg.strObjectGuid = o.m_guid;
						changes.changes.Add(chg);
					}
					// Restore objects removed
					foreach(ADObject o in objList1)
					{
						ADChangeElem chg = new ADChangeElem();
						o.FillFields();
						chg.ctChangeType = ChangeType.ctRemove;
						chg.strObjectPath = o.m_strObjectPath;
						chg.strObjectType = o.m_strObjectType;
						chg.WhenChanged = o.GetWhenChanged();
						chg.strObjectGuid = o.m_guid;
						changes.changes.Add(chg);
					}
				}
				else
				{
					// Same guid on both sides: property differences are appended to changes by
					// ADObject.CompareTo.
					obj1.FillFields();
					obj2.FillFields();
					obj1.CompareTo(obj2, changes);
				}
			}
			reader1.Close();
			reader2.Close();
			// Filter objects that have to be processed
			LoadObjectsList();
			// Walks backwards so that RemoveAt does not shift elements not yet visited. The
			// configuration is loaded just before this step.
			for(int i = changes.changes.Count - 1; i>=0; i--)
			{
				ADChangeElem elem = (ADChangeElem)changes.changes[i];
				// This is an exact key lookup on the object type, not a wildcard match as in
				// ReportProperty.
				if(m_OmitProps.Contains(elem.strObjectType))
				{
					changes.changes.RemoveAt(i);
					continue;
				}
				// Each detail is filtered first. Its values, type and name are then rewritten.
				for(int j = elem.arrDetails.Count - 1; j>=0; j--)
				{
					ADChangeDetails det = (ADChangeDetails)elem.arrDetails[j];
					if(!ReportProperty(elem.strObjectType + "." + det.strPropName))
					{
						elem.arrDetails.RemoveAt(j);
						continue;
					}
					// Old values resolve placeholders against the before snapshot, and new values
					// against the after snapshot.
					string strTemp = MapPropertyValue(elem.strObjectType + "." + det.strPropName + "." + det.strOldVal, det.strOldVal, elem.strObjectGuid, false);
					det.strOldVal = Strip_Unmapped(strTemp == null ? det.strOldVal : strTemp);
					strTemp = MapPropertyValue(elem.strObjectType + "." + det.strPropName + "." + det.strNewVal, det.strNewVal, elem.strObjectGuid, true);
					det.strNewVal = Strip_Unmapped(strTemp == null ? det.strNewVal : strTemp);
					det.strPropType = MapPropertyType(elem.strObjectType + "." + det.strPropName);
					// The name is mapped last because the value and type keys above need the
					// original property name.
					strTemp = MapPropertyName(elem.strObjectType + "." + det.strPropName, elem.strObjectGuid);
					det.strPropName = strTemp == null ? det.strPropName : strTemp;
				}
				// A modification whose details were all filtered out is dropped and not counted.
				if((elem.ctChangeType == ChangeType.ctModify) && (elem.arrDetails.Count==0))
				{
					changes.changes.RemoveAt(i);
					continue;
				}
				// Only elements that survive the filtering are counted.
				switch (elem.ctChangeType)
				{
				case ChangeType.ctModify:
					changes.modified ++;
					break;
				case ChangeType.ctAdd:
					changes.added ++;
					break;
				case ChangeType.ctRemove:
					changes.removed ++;
					break;
				}
			}
			return changes;
		}
	}
	#endregion
}
