/*
 * Wraps a content value with its child values and a flag for whether those children are shown.
 */
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Models
{
    public class HierarchicalContentItem<T> : IContentWrapper<T>, IContentParent<T>
    {
        public bool ChildrenVisible { get; set; }
        public T Content { get; set; }
        public IEnumerable<T> Children { get; set; }
    }
}
