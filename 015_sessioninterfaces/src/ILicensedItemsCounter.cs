/*
 * Delegate type for any function that takes a list of licensed items and returns an int.
 */
using System.Collections.Generic;

namespace sessioninterfaces
{
    public delegate int LicensedItemsCounter(List<LicensedItem> items);
    
}
