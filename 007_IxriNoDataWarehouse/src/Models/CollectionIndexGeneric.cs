using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Models
{
  /// <summary>
  /// Groups the elements of a collection by the key the expression gives for each of them.
  /// </summary>
  public class CollectionIndex<TKey, TElement> : CollectionIndex
  {
    public Func<TElement, TKey> Expression { get; set; }

    /// <summary>
    /// Elements by key; a key without elements gives an empty sequence.
    /// </summary>
    public ILookup<TKey, TElement> IndexData { get; private set; }

    public void Rebuild(IEnumerable<TElement> source)
    {
      IndexData = source.ToList().ToLookup(Expression);
      IsDirty = false;
    }
  }
}
