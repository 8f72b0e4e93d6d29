/*
 * Session list over Collection<T> whose public non-generic GetEnumerator returns the enumerator
 * from the collection's IEnumerable implementation.
 */
using System.Collections.Generic;
using System.Collections;

using sessioninterfaces.Collection;

namespace sessioninterfaces.Sessions
{
    public class SessionCollection<T> : Collection<T>
    {
        public new IEnumerator GetEnumerator()
        {
            return ((IEnumerable)this).GetEnumerator();
        }
    }
}
