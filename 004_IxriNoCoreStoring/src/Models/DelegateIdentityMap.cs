/*
 * Implements IIdentityMap by forwarding to caller-supplied delegates. With a delegate unset, Add
 * does nothing but still returns the entity, Get returns null, and HasKey returns true.
 */
using System;

namespace IxriNo.Core.Storing.Models
{
    public class DelegateIdentityMap : IIdentityMap
    {
        public Func<object, object> GetMethod;
        public Func<object, bool> HasKeyMethod;
        public Action<object> AddMethod;

        public object Add(object entity)
        {
            AddMethod?.Invoke(entity);
            return entity;
        }

        public object Get(object key)
        {
            return GetMethod?.Invoke(key);
        }

        public bool HasKey(object key)
        {
            return HasKeyMethod?.Invoke(key) ?? true;
        }
    }
}
