/*
 * Builds a comma-separated list of distinct where entries: the Hashtable overload flattens every
 * List<string> value, skipping repeats, and passes the result to the list overload for joining.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace PrivaLio.DataBase
{
    public class CommonMethods
    {
        public static string GetWhere(List<string> sList)
        {
            string result = string.Empty;
            foreach (string s in sList)
            {
                result += s + ", "; 
            }
            // Appends ", " after each item and then removes only the final character, so ["DC1",
            // "DC2"] gives "DC1, DC2,"; an empty list makes Remove get -1 and throw.
            result = result.Remove(result.Length - 1);
            return result;
        }

        public static string GetWhere (Hashtable h)
        {
            List<string> sList = new List<string>();
            if (h.Count > 0)
            {
                List<string> String;
                foreach (object ob in h.Values)
                {
                    String = (List<string>)ob;
                    foreach (string s in String)
                    {
                        if (!sList.Contains(s)) sList.Add(s);
                    }
                }

                if (sList.Count > 0) return GetWhere(sList);
            }
            return "n/a";
        }
    }
}
