using System;
using System.Collections.Generic;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Models.Reporting
{
    /// <summary>
    /// Comparer Class for Reporting of that Datawarehouse Project
    /// </summary>
    internal class SortableObjectComparer : IEqualityComparer<SortableObject>
    {
        /// <summary>
        /// Compare Methodes for the Reporting, This is used to Compare for GroupBy
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public bool Equals(SortableObject x, SortableObject y)
        {
            // Two nulls count as one group; one null never matches.
            if (x == null && y == null)
                return true;

            if (x == null || y == null)
                return false;

            if (x.Content is string && y.Content is string)
                return (string)x.Content == (string)y.Content;

            if (x.Content is int && y.Content is int)
                return (int)x.Content == (int)y.Content;

            if (x.Content is float && y.Content is float)
                return (float)x.Content == (float)y.Content;

            if (x.Content is double && y.Content is double)
                return (double)x.Content == (double)y.Content;

            if (x.Content is decimal && y.Content is decimal)
                return (decimal)x.Content == (decimal)y.Content;

            if (x.Content is DateTime && y.Content is DateTime)
                return (DateTime)x.Content == (DateTime)y.Content;

            if (x.Content is IStorableBase && y.Content is IStorableBase)
                return ((IStorableBase)x.Content).Hashcode == ((IStorableBase)y.Content).Hashcode;

            // Mixed types such as int against double fall through to object.Equals and so
            // never match.
            return object.Equals(x.Content, y.Content);
        }

        /// <summary>
        /// Methode to Grouping the Data
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public int GetHashCode(SortableObject obj)
        {
            // Must agree with Equals: storables hash by Hashcode so equal storables land in one
            // bucket.
            var storable = obj.Content as IStorableBase;
            if (storable != null)
                return storable.Hashcode.GetHashCode();

            if (obj.Content != null)
                return obj.Content.GetHashCode();

            return 0;
        }
    }
}
