/*
 * Supplies two sort orders for user records. ObjectComparer puts higher AccType values first.
 * Within the same type, it puts users with a nonzero nlastLogon before users with zero and orders
 * the nonzero ones by ascending nlastLogon. IUTUserComparer orders users by days inactive, fewest
 * first, and breaks ties by user name. It also has a helper that extracts one component from a
 * distinguished name.
 */
using System;
using System.Collections;
using IUTLib.ADInactUserTracker;

namespace ADInactUserTracker
{
    public class ObjectComparer : IComparer
    {
	    public int Compare(Object x, Object y)
	    {
	        // Both arguments must be SUserInfo, or the cast throws InvalidCastException.
	        IUTLib.ADInactUserTracker.SUserInfo obj1 = (IUTLib.ADInactUserTracker.SUserInfo)x;
	        IUTLib.ADInactUserTracker.SUserInfo obj2 = (IUTLib.ADInactUserTracker.SUserInfo)y;
	        
            //by AccType
            if (obj1.AccType > obj2.AccType)
                return -1;
            else
                if (obj1.AccType < obj2.AccType)
                    return 1;

                        
            //by last logon
            //1. Seach usere without login
            if (obj1.nlastLogon != 0 && obj2.nlastLogon != 0)
            {
                //2. by nlastLogon
                if (obj1.nlastLogon == obj2.nlastLogon)
                    return 0;
                else
                    if (obj1.nlastLogon > obj2.nlastLogon)
                        return 1;
                    else
                        if (obj1.nlastLogon < obj2.nlastLogon)
                            return -1;
            }
            else
				if (obj1.nlastLogon != 0)
					return -1;
				else
					return obj2.nlastLogon == 0 ? 0 : 1;
            return 0;
              	    
	    } // End of the Compare method
   
	} // End of the ObjectComparer class

    
    internal class IUTUserComparer : IComparer
    {
        public int Compare(SUserInfo x, SUserInfo y)
        {
            // The Object overload passes null for any argument that is not SUserInfo, so wrongly
            // typed input also throws here.
            if (x == null || y == null)
                throw new ArgumentNullException();
            int nx = IUTLib.CInactiveAccFinder.GetDaysInActive(x.nlastLogon);
            int ny = IUTLib.CInactiveAccFinder.GetDaysInActive(y.nlastLogon);
            if (nx == ny)
            {
                // When the day counts are equal, a culture-sensitive name comparison decides, so
                // users inactive for the same span come out in alphabetical order.
                return x.sUsername.CompareTo(y.sUsername);
            }
            return nx.CompareTo(ny);
        }
        public int Compare(Object x, Object y)
        {
            return Compare(x as SUserInfo, y as SUserInfo);
        }
        /// <summary>
        /// Returns the component that follows the first comma and skips commas escaped with a
        /// backslash, so "CN=a,OU=b\,c,DC=x" gives "OU=b\,c". When no comma, or no unescaped comma
        /// after that component, is found, the whole input DN is returned.
        /// </summary>
        private String GetParentFromDN(String DN)
        {
            String strParent = DN;
            int nPos = DN.IndexOf(",");
            if (nPos >= 0)
            {
                DN = DN.Substring(nPos + 1);
                nPos = DN.IndexOf(",");
                // nSlashes is the index of the comma in the next "\," pair, or 0 if there is none.
                // While it equals nPos, the comma found is escaped, so both searches advance to
                // the next occurrence.
                int nSlashes = DN.IndexOf("\\,") + 1;
                while (nPos == nSlashes)
                {
                    nPos = DN.IndexOf(",", nPos + 1);
                    nSlashes = DN.IndexOf("\\,", nSlashes) + 1;
                }
            if (nPos > 0)
                strParent = DN.Substring(0, nPos);
            }
            return strParent;
        }
    } // End of the IUTUserComparer class
	 
} // End of the namespace
