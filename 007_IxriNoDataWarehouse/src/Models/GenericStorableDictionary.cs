/*
 * Extends the hashcode-keyed storable dictionary with loading of objects not yet in memory. Cached
 * entries are returned directly, and misses are fetched through
 * GenericStorableController.Current.LoadAll with a hashcode filter. The list overload batches
 * every miss into one IN query, and the indexer falls back to it.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Core.Storing.Models;

using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Models
{
    public class GenericStorableDictionary<T> : StorableDictionary<T> where T : class, IStorableBase, new()
    {
        public List<T> EnsureLoaded(IEnumerable<string> hashcodes, LoadingOptions loadingOptions = null)
        {
            var result = new List<T>();
            var missingHashcodes = new List<string>();
            foreach (var hashcode in hashcodes)
            {
                var cachedObject = _dictionary.GetValueOrDefault(hashcode);
                if (cachedObject != null)
                {
                    result.Add(cachedObject);
                    continue;
                }
                else
                {
                    missingHashcodes.Add(hashcode);
                    continue;
                }
            }

            if (missingHashcodes.Count > 0)
            {
                // Single quotes are doubled so each hashcode stays inside its SQL literal. Cached
                // hits come first and loaded ones after: [a, b, c] with only b cached gives B,
                // then A and C in LoadAll's order. Unmatched hashcodes are simply absent.
                result.AddRange(Core.Storing.GenericStorableController.Current.LoadAll<T>(loadingOptions ?? Core.Storing.GenericStorableController.Current.GetDefaultLoadingOptions(typeof(T)), null, "c0.Hashcode IN('" + string.Join("','", missingHashcodes.Select(h => h?.Replace("'", "''"))) + "')"));
            }

            return result;
        }

        public T EnsureLoaded(string hashcode)
        {
            var cachedObject = _dictionary.GetValueOrDefault(hashcode);
            if (cachedObject == null)
            {
                cachedObject = Core.Storing.GenericStorableController.Current.LoadAll<T>(Core.Storing.GenericStorableController.Current.GetDefaultLoadingOptions(typeof(T)), null, "Hashcode = '" + hashcode?.Replace("'", "''") + "' ").FirstOrDefault();
            }

            return cachedObject;
        }

        /// <summary>
        /// Hides the base indexer so a miss loads from storage instead of returning null; the
        /// setter writes straight into the dictionary with no change event and ignores a null key.
        /// </summary>
        public new T this[string key]
        {
            get
            {
                if (key == null)
                    return null;

                if (_dictionary.ContainsKey(key))
                    return _dictionary[key];

                return EnsureLoaded(new[] { key }).FirstOrDefault();
            }
            set
            {
                if (key != null)
                    _dictionary[key] = value;
            }
        }
    }
}
