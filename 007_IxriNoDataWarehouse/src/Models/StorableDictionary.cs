/*
 * Turns the concurrent keyed list into an identity map for storable objects, keyed by each
 * object's Hashcode.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;

using System.Collections.Concurrent;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Models
{
    public class StorableDictionary<T> : ConcurrentDictionaryList<string, T>, Core.Storing.IIdentityMap where T : class, IStorableBase
    {
        public StorableDictionary() : base(o => o.Hashcode) { }

        object Core.Storing.IIdentityMap.Get(object key)
        {
            // Integer keys are converted to their decimal string, so Get(42) looks up "42"; any
            // other key is cast to string, and a miss returns null.
            return (key is int) ? _dictionary.GetValueOrDefault(key.ToString()) : _dictionary.GetValueOrDefault((string)key);
        }

        bool Core.Storing.IIdentityMap.HasKey(object key)
        {
            if (key == null)
                return false;

            return (key is int) ? _dictionary.ContainsKey(key.ToString()) : _dictionary.ContainsKey((string)key);
        }

        /// <summary>
        /// Hinzufügen eines Objektes zur InMemory-Datenbank
        /// </summary>
        /// <param name="value">Zu adding Objekt</param>
        /// <returns>Rückgabe des adding eingefügten Objektes</returns>
        object Core.Storing.IIdentityMap.Add(object value)
        {
            // Returns the instance already held for the hashcode, so loading the same row twice
            // yields one shared object. Otherwise the value goes through the notifying Add path,
            // and a value with a null hashcode is returned unstored.
            var key = KeyExtractor((T)value);
            if (key != null)
            {
                if (_dictionary.ContainsKey(key))
                {
                    return _dictionary[key];
                }
                else
                {
                    Add(value);
                }
            }
            return value;
        }
    }
}
