/*
 * Orders account records for sorting. Records with a higher AccType come first. Within one type,
 * records are ordered by nlastLogon ascending, and records with a zero nlastLogon go after all
 * others.
 */
using System.Collections;

namespace IUTLib
{
    // Summary:
    //     Класс, реализующий сортировку объектов согласно интерфейсу IComparer
    public class ObjectComparer : IComparer
    {
        // Summary:
        //     Метод, реализующий сортировку объектов.
        public int Compare(object x, object y)
        {
            ADInactUserTracker.SUserInfo a = (ADInactUserTracker.SUserInfo)x;
            ADInactUserTracker.SUserInfo b = (ADInactUserTracker.SUserInfo)y;
            
            if (a.AccType > b.AccType)
            {
                return -1;
            }
            if (a.AccType < b.AccType)
            {
                return 1;
            }

            // Zero is treated as no logon. With a=100 and b=0 the result is -1, with a=0 and b=100
            // it is 1, two zeros compare equal, and a=100 with b=200 gives -1.
            if (a.nlastLogon != 0)
            {
                if (b.nlastLogon != 0)
                {
                    if (a.nlastLogon == b.nlastLogon)
                    {
                        return 0;
                    }

                    if (a.nlastLogon > b.nlastLogon)
                    {
                        return 1;
                    }

                    if (a.nlastLogon < b.nlastLogon)
                    {
                        return -1;
                    }
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                if (b.nlastLogon == 0)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }

            return 0;
        }
    }
}
