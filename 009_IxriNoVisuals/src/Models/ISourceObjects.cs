/*
 * Hands a sequence of source items of type T to the implementer.
 */
using System.Collections.Generic;

namespace IxriNo.Visuals.Models
{
    public interface ISourceObjects<T>
    {
        void SetSource(IEnumerable<T> sources);
    }
}
