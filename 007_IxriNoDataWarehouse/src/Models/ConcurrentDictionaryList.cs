/*
 * A keyed collection of reference items backed by a ConcurrentDictionary, where each item's key
 * comes from the extractor passed in, so at most one item is held per key. Additions through
 * GetOrAdd and removals through Remove(T) or Clear lock the inner dictionary, honour IsReadOnly
 * and post a CollectionChanged notification to the WPF dispatcher. Handlers therefore run later on
 * the dispatcher thread, and only while a WPF application exists. The key-value overloads go
 * straight to the dictionary, skipping both IsReadOnly and notifications. Enumeration walks the
 * live dictionary, while Keys, Values and ToArray hand out copies.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

using IxriNo.Core.Storing.Interfaces;
using IxriNo.DataWarehouse.Controller;

namespace IxriNo.DataWarehouse.Models
{
    public class ConcurrentDictionaryList<TKey, T> : ICollection<T>, ICollection, IOwnList, INotifyCollectionChanged where T : class
    {
        /// <summary>
        /// Derives the key of an item; GetOrAdd and Remove(T) call it, and an item whose key is
        /// null is neither stored nor removed by them.
        /// </summary>
        protected System.Func<T, TKey> KeyExtractor;
        public ConcurrentDictionaryList(Func<T, TKey> keyExtractor)
        {
            KeyExtractor = keyExtractor;
        }

        protected readonly ConcurrentDictionary<TKey, T> _dictionary = new ConcurrentDictionary<TKey, T>();
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public int Count
        {
            get { return _dictionary.Values.Count; }
        }

        /// <summary>
        /// When true, GetOrAdd returns null without adding, and Clear and Remove(T) do nothing.
        /// </summary>
        public bool IsReadOnly
        {
            get;
            set;
        }

        /// <summary>
        /// Returns a new list, so changing it does not touch the collection.
        /// </summary>
        public ICollection<TKey> Keys
        {
            get { return _dictionary.Keys.ToList(); }
        }

        public ICollection<T> Values
        {
            get { return _dictionary.Values.ToList(); }
        }

        public object SyncRoot
        {
            get
            {
                return this;
            }
        }

        public bool IsSynchronized
        {
            get
            {
                return true;
            }
        }

        public bool IsFixedSize
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Chooses the event Remove(T) posts: true sends a Remove action carrying the removed item,
        /// false (the default) sends Reset.
        /// </summary>
        public bool FireCollectionChangedActionRemove
        {
            get;
            set;
        }

        public virtual T this[TKey key]
        {
            get
            {
                // A null or absent key yields null rather than throwing.
                return (key == null ? null : _dictionary.GetValueOrDefault(key));
            }
        }

        [Obsolete("Äußerst langsam, wo es geht bitte Foreach nutzen.")]
        public T this[int key]
        {
            get
            {
                // Walks the values on every call; an index outside 0..Count-1 returns null, and
                // positions follow the dictionary's enumeration order, which does not promise
                // insertion order.
                return _dictionary.Values.ElementAtOrDefault(key);
            }
        }

        public virtual List<T> this[IEnumerable<TKey> keys]
        {
            get
            {
                // Looks each key up in turn and skips misses, so the result follows the key order
                // but may be shorter: keys [a, x, b] with x absent give [A, B]. A null sequence
                // gives an empty list.
                var result = new List<T>();
                if (keys != null)
                foreach (var key in keys)
                {
                    var item = _dictionary.GetValueOrDefault(key);
                    if (item != null)
                    {
                        result.Add(item);
                    }
                }
                return result;
            }
        }

        public void AddRange(IEnumerable<T> input)
        {
            if(input != null)
            foreach (var item in input)
            {
                Add(item);
            }
        }

        public void AddUnique(T item)
        {
            // Same as Add: uniqueness already comes from the key, so a second item under an
            // existing key is ignored.
            this.Add(item);
        }

        public void AddUniqueRange(IEnumerable<T> items)
        {
            AddRange(items);
        }

        public void Add(T item)
        {
            GetOrAdd(item);
        }

        /// <summary>
        /// Returns the item already stored under the extracted key, or null in every other case:
        /// just stored, null key, or read-only. Adding A with key 1 to an empty list returns null;
        /// a later GetOrAdd of B with key 1 returns A and keeps A.
        /// </summary>
        public T GetOrAdd(T item)
        {
            if (!IsReadOnly)
            {
                var key = KeyExtractor(item);
                if (key == null)
                    return null;

                if (_dictionary.TryGetValue(key, out var value))
                    return value;

                lock (_dictionary)
                {
                    _dictionary[key] = item;
                    try
                    {
                        // The event is queued with InvokeAsync, so subscribers see it after this
                        // method returns; an exception while posting is swallowed and the item
                        // stays stored.
                        if (CollectionChanged != null && System.Windows.Application.Current != null && System.Windows.Application.Current.Dispatcher != null)
                            System.Windows.Application.Current.Dispatcher.InvokeAsync(() => 
                            {
                                CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item));
                            });
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            return null;
        }

        public void Clear()
        {
            // Empties the dictionary and posts a Reset notification; does nothing when read-only.
            if (!IsReadOnly)
            {
                lock (_dictionary)
                {
                    _dictionary.Clear();
                    try
                    {
                        if (System.Windows.Application.Current != null && System.Windows.Application.Current.Dispatcher != null)
                            System.Windows.Application.Current.Dispatcher.InvokeAsync(() => 
                            {
                                CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                            });
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        public bool Contains(T item)
        {
            // Compares against the values with default equality, not by key, so it scans all
            // items.
            return _dictionary.Values.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            _dictionary.Values.CopyTo(array, arrayIndex);
        }

        public bool Remove(T item)
        {
            T value;
            // Removes whatever is stored under the item's key, even a different instance than the
            // one passed, and the notification carries the value actually removed.
            var key = KeyExtractor(item);
            if (!IsReadOnly && key != null && _dictionary.ContainsKey(key))
            {
                lock (_dictionary)
                {
                    _dictionary.TryRemove(key, out value);

                    if(System.Windows.Application.Current != null && System.Windows.Application.Current.Dispatcher != null)
                        System.Windows.Application.Current.Dispatcher.InvokeAsync(() =>
                        {
                            try
                            {
                                if (FireCollectionChangedActionRemove)
                                {
                                    CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, value));
                                }
                                else
                                {
                                    CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                                }
                                
                            }
                            catch (Exception)
                            {
                            } 
                        });
                    return true;
                }
            }
            else
            {
                return false;
            }
        }

        public List<bool> Remove(IEnumerable<T> items)
        {
            // Null items are skipped without an entry, so the results line up with the non-null
            // items only: [A, null, B] gives two booleans.
            var result = new List<bool>();
            if (items != null)
            foreach (var item in items)
            {
                if (item != null)
                {
                    result.Add(Remove(item));
                }
            }
            return result;
        }

        public IEnumerator<T> GetEnumerator()
        {
            // ConcurrentDictionary allows writes during enumeration, so items added or removed
            // meanwhile may or may not appear.
            foreach (var pair in _dictionary)
                yield return pair.Value;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            foreach (var pair in _dictionary)
                yield return pair.Value;
        }

        

        public bool ContainsKey(TKey key, bool? defaultValue = null)
        {
            // A null key never reaches the dictionary: it returns defaultValue when given, so
            // ContainsKey(null, true) is true, and false otherwise.
            if (defaultValue != null && key == null)
            {
                return defaultValue.Value;
            }

            if (defaultValue == null && key == null)
            {
                return false;
            }

            return _dictionary.ContainsKey(key);
        }

        public void Add(TKey key, T value)
        {
            // Stores under the given key, which need not match KeyExtractor, keeps any existing
            // value, ignores IsReadOnly and posts no event.
            _dictionary.TryAdd(key, value);
        }

        public bool Remove(TKey key)
        {
            T output;
            return _dictionary.TryRemove(key, out output);
        }

        public bool TryGetValue(TKey key, out T value)
        {
            if (key == null)
            {
                value = null;
                return false;
            }
            else
            {
                return _dictionary.TryGetValue(key, out value);
            }
        }

        public void Add(KeyValuePair<TKey, T> item)
        {
            _dictionary.TryAdd(item.Key, item.Value);
        }

        public bool Contains(KeyValuePair<TKey, T> item)
        {
            // == on a class-constrained type parameter is reference equality, so an equal but
            // different instance does not match; Remove(KeyValuePair) below relies on this.
            return _dictionary.ContainsKey(item.Key) && _dictionary[item.Key] == item.Value;
        }

        public void CopyTo(KeyValuePair<TKey, T>[] array, int arrayIndex)
        {
            _dictionary.ToList().CopyTo(array, arrayIndex);
        }

        public bool Remove(KeyValuePair<TKey, T> item)
        {
            T output;
            return Contains(item) && _dictionary.TryRemove(item.Key, out output);
        }

        public T[] ToArray()
        {
            return Values.ToArray();
        }

        public void CopyTo(Array array, int index)
        {
            throw new NotImplementedException();
        }

        public int Add(object value)
        {
            // The cast throws InvalidCastException for a value that is not a T; the returned index
            // is always 0.
            Add((T)value);
            return 0;
        }

        public bool Contains(object value)
        {
            return Contains((T)value);
        }

        public int IndexOf(object value)
        {
            return -1;
        }

        public void Insert(int index, object value)
        {
            // The index is ignored; the value is added by key like Add.
            Add((T)value);
        }

        public void Remove(object value)
        {
            Remove((T)value);
        }

        public void RemoveAt(int index)
        {
            //Nur ein Platzhalter, Funktion in unserem Use-Case wurde nicht benoetigt
        }
    }
}
