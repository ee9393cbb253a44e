/*
 * Report cell value that keeps what is shown (Content) apart from what is sorted on (SortValue).
 * The one-argument constructor uses the same object for both.
 */
using System;

namespace IxriNo.DataWarehouse.Models.Reporting
{
    public class SortableObject : IComparable
    {
        public object Content { get; set; }
        public object SortValue { get; set; }

        public SortableObject()
        {
            
        }

        public SortableObject(object content)
        {
            Content = content;
            SortValue = content;
        }

        public SortableObject(object content, object sortValue)
        {
            Content = content;
            SortValue = sortValue;
        }

        /// <summary>
        /// Equalitymethod for Sorting
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(SortableObject other)
        {
            // Compares Content by reference, so two separately boxed 5s are unequal. Grouping
            // relies on SortableObjectComparer instead.
            if (this.Content == other.Content)
                return true;

            return false;
        }

        public override int GetHashCode()
        {
            if (Content != null)
                return Content.GetHashCode();

            return 0;
        }

        /// <summary>
        /// After the null cases, an argument that is not a SortableObject or has a null SortValue
        /// orders first. Other IComparable values use their own CompareTo, and anything else
        /// compares as equal.
        /// </summary>
        public int CompareTo(object obj)
        {
            var obj2 = obj as SortableObject;

            // A null sort key orders first; two null keys compare as equal.
            if (SortValue == null)
            {
                if (obj2 != null && obj2.SortValue == null)
                    return 0;
                return -1; // Das geprüfte Objekt kommt vor dem null Objekt.
            }

            if (obj2 == null || obj2.SortValue == null)
                return 1; // Das geprüfte Objekt kommt nach dem null Objekt.

            if (SortValue is IComparable)
            {
                // Only int, float and double are widened to double, so an int 2 sorts before a
                // double 2.5. Decimal or long values go to their own CompareTo, which throws when
                // the other value has a different type.
                if (SortValue is int || SortValue is float || SortValue is double)
                {
                    return Convert.ToDouble(SortValue).CompareTo(Convert.ToDouble(obj2.SortValue));
                }
            }

            if (SortValue is IComparable)
            {
                return ((IComparable)SortValue).CompareTo(obj2.SortValue);
            }
            else
            {
                return 0;
            }
        }
    }
}
