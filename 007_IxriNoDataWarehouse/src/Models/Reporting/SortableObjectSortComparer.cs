/*
 * Non-generic comparer that sorts report cells by delegating to SortableObject.CompareTo.
 * Arguments that are not SortableObjects become null.
 */
using System;
using System.Collections;

namespace IxriNo.DataWarehouse.Models.Reporting
{
    public class SortableObjectSortComparer : IComparer
    {
        public int Compare(SortableObject x, SortableObject y)
        {
            var comparableXObj1 = x as IComparable;
            var comparableXObj2 = y as IComparable;

            // A null x returns 0, whatever y is.
            if (comparableXObj1 != null)
                return comparableXObj1.CompareTo(comparableXObj2);

            return 0;
        }

        public int Compare(object x, object y)
        {
            return Compare(x as SortableObject, y as SortableObject);
        }
    }
}
