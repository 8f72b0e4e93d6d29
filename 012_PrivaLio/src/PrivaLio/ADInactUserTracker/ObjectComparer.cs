/*
 * Orders SUserInfo values for sorting. Higher AccType comes first, then accounts with a nonzero
 * nlastLogon in ascending order, then those whose nlastLogon is zero.
 */
using System.Collections;

namespace PrivaLio.ADInactUserTracker
{
    public class ObjectComparer : IComparer  // interface that allows two objects objects to be compared
    {
        /// <summary>
        /// Both arguments must be SUserInfo, or the casts throw. Example with equal AccType:
        /// nlastLogon 5 against 9 gives -1; 5 against 0 gives -1, so the account with a value sorts
        /// first; 0 against 0 gives 0.
        /// </summary>
        public int Compare(object x, object y)
        {
            SUserInfo xUsr = (SUserInfo)x;
            SUserInfo yUsr = (SUserInfo)y;
            if (xUsr.AccType > yUsr.AccType)
            {
                return (-1);
            }
            if (xUsr.AccType < yUsr.AccType)
            {
                return (1);
            }

            if(xUsr.nlastLogon != 0)
            {
                if(yUsr.nlastLogon != 0)
                {
                    if (xUsr.nlastLogon == yUsr.nlastLogon)
                    {
                        return 0;
                    }
                    if (xUsr.nlastLogon > yUsr.nlastLogon)
                    {
                        return 1;
                    }
                    if (xUsr.nlastLogon < yUsr.nlastLogon)
                    {
                        return -1;
                    }
                }
                else
                {
                    return (-1);
                }
            }
            else
            {
                if (yUsr.nlastLogon != 0)
                {
                    return 1;
                }

                return 0;
            }    
            
            return (0);
        }
    }
}
