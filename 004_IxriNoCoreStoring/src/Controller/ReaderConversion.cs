/*
 * Static helpers that read one named column from the reader's current row and return it as a typed
 * value. Each helper finds the column position through GetCachedOrdinal and turns a database NULL
 * into null or the type's default. Each also catches any exception, raises OnConversionError with
 * the key and the exception, and returns a fallback value, so with no handler subscribed a failed
 * read passes silently. The reader must already be on a row, and the position cache is static and
 * shared by all readers and threads.
 */
using System;
using System.Collections.Concurrent;
using System.Data;

namespace IxriNo.Core.Storing.Controller {
    public static class ReaderConversion {
        /// <summary>
        /// Column positions are cached per reader instance and keyed by column name, so GetOrdinal
        /// runs once per name per reader, and again when the cached position no longer holds that
        /// name, as after moving to another result set. Entries stay until a cleanup pass finds
        /// their reader closed.
        /// </summary>
        private static ConcurrentDictionary<IDataReader, ConcurrentDictionary<string, int>> _ordinalCache = new ConcurrentDictionary<IDataReader, ConcurrentDictionary<string, int>>();
        /// <summary>
        /// Counts calls to GetCachedOrdinal. The test uses the value from before the increment, so
        /// cleanup first runs on call 10002 (old value 10001 &gt; 10000); the count then resets to
        /// 0 and the next cleanup comes 10002 calls later.
        /// </summary>
        private static int _ordinalRequestCount;
        private static object lockObject = new object();

        /// <summary>
        /// ConcurrentDictionary allows TryRemove while it is being enumerated, so entries for
        /// closed readers are dropped inside the loop; readers that are still open keep their
        /// entries.
        /// </summary>
        private static void CleanupOrdinalCache() {
            foreach (var kvp in _ordinalCache) {
                if (kvp.Key.IsClosed) {
                    ConcurrentDictionary<string, int> value;
                    _ordinalCache.TryRemove(kvp.Key, out value);
                }
            }
        }

        /// <summary>
        /// If the name is missing from the reader, GetOrdinal throws inside the GetOrAdd factory.
        /// Nothing is then cached for that key, and the exception reaches the catch of the helper
        /// that called.
        /// </summary>
        private static int GetCachedOrdinal(IDataReader reader, string key) {
            if (_ordinalRequestCount++ > 10000) {
                CleanupOrdinalCache();

                _ordinalRequestCount = 0;
            }

            var readerCache = _ordinalCache.GetOrAdd(reader, r => new ConcurrentDictionary<string, int>());

            int i = readerCache.GetOrAdd(key, (k) => {
                return reader.GetOrdinal(k);
            });

            // The range test runs first, so GetName never receives an index past the last column.
            // Example: Name is cached at 2, then the reader moves to a result set where Name is at
            // 0; GetName(2) returns another name, so GetOrdinal yields 0, which replaces the
            // cached entry.
            if (i >= reader.FieldCount || !string.Equals(reader.GetName(i), key, StringComparison.OrdinalIgnoreCase)) {
                i = reader.GetOrdinal(key);
                readerCache[key] = i;
            }

            return i;
        }

        /// <summary>
        /// The event is static, so each subscriber hears of failures from every reader. It fires on
        /// the thread that made the failing call, before the fallback is returned.
        /// </summary>
        public delegate void ConversionErrorEvent(ConversionErrorEventArgs args);
        public static event ConversionErrorEvent OnConversionError;

        public static string ToString(IDataReader reader, string key) {
            try {
                int i = GetCachedOrdinal(reader, key);

                // If GetString throws, as for a column that isn't text, control goes to the catch
                // and the result is null.
                return reader.IsDBNull(i) ? null : reader.GetString(i);
            } catch (Exception e) {
                OnConversionError?.Invoke(new ConversionErrorEventArgs("Error converting to string. Key = " + key, e));
            }

            return null;
        }

        public static float ToFloat(IDataReader reader, string key) {
            try {
                int i = GetCachedOrdinal(reader, key);

                // NULL and a failed read both give 0, so the result alone can't tell them apart;
                // the same holds for the other non-nullable helpers.
                return reader.IsDBNull(i) ? 0 : reader.GetFloat(i);
            } catch (Exception e) {
                OnConversionError?.Invoke(new ConversionErrorEventArgs("Error converting to float. Key = " + key, e));
            }

            return 0;
        }

        public static decimal ToDecimal(IDataReader reader, string key) {
            try {
                int i = GetCachedOrdinal(reader, key);

                return reader.IsDBNull(i) ? decimal.Zero : reader.GetDecimal(i);
            } catch (Exception e) {
                OnConversionError?.Invoke(new ConversionErrorEventArgs("Error converting to decimal. Key = " + key, e));
            }

            return decimal.Zero;
        }

        public static decimal? ToNullableDecimal(IDataReader reader, string key) {
            try {
                int i = GetCachedOrdinal(reader, key);
                return reader.IsDBNull(i) ? null : reader.GetDecimal(i);
            } catch (Exception e) {
                OnConversionError?.Invoke(new ConversionErrorEventArgs("Error converting to decimal. Key = " + key, e));

                return default(decimal);
            }
        }

        public static double ToDouble(IDataReader reader, string key) {
            try {
                int i = GetCachedOrdinal(reader, key);

                return reader.IsDBNull(i) ? 0.0 : reader.GetDouble(i);
            } catch (Exception e) {
                OnConversionError?.Invoke(new ConversionErrorEventArgs("Error converting to double. Key = " + key, e));
            }

            return 0.0;
        }

        public static int ToInt32(IDataReader reader, string key) {
            try {
                int i = GetCachedOrdinal(reader, key);

                return reader.IsDBNull(i) ? 0 : reader.GetInt32(i);
            } catch (Exception e) {
                OnConversionError?.Invoke(new ConversionErrorEventArgs("Error converting to int32. Key = " + key, e));
            }

            return 0;
        }

        public static int? ToNullableInt32(IDataReader reader, string key) {
            try {
                int i = GetCachedOrdinal(reader, key);
                return reader.IsDBNull(i) ? null : reader.GetInt32(i);
            } catch (Exception e) {
                OnConversionError?.Invoke(new ConversionErrorEventArgs("Error converting to nullable int32. Key = " + key, e));

                return null;
            }
        }

        public static long ToLong(IDataReader reader, string key) {
            try {
                int i = GetCachedOrdinal(reader, key);

                return reader.IsDBNull(i) ? 0 : reader.GetInt64(i);
            } catch (Exception e) {
                OnConversionError?.Invoke(new ConversionErrorEventArgs("Error converting to int64. Key = " + key, e));
            }

            return 0;
        }

        public static bool ToBool(IDataReader reader, string key) {
            try {
                int i = GetCachedOrdinal(reader, key);

                // The && stops before GetBoolean when the value is NULL, so NULL reads as false.
                return !reader.IsDBNull(i) && reader.GetBoolean(i);
            } catch (Exception e) {
                OnConversionError?.Invoke(new ConversionErrorEventArgs("Error converting to bool. Key = " + key, e));
            }

            return false;
        }

        public static bool? ToNullableBool(IDataReader reader, string key) {
            try {
                int i = GetCachedOrdinal(reader, key);

                return reader.IsDBNull(i) ? null : reader.GetBoolean(i);
            } catch (Exception e) {
                OnConversionError?.Invoke(new ConversionErrorEventArgs("Error converting to bool. Key = " + key, e));

                return default(bool);
            }
        }

        public static DateTime ToDateTime(IDataReader reader, string key) {
            try {
                int i = GetCachedOrdinal(reader, key);

                if (!reader.IsDBNull(i))
                    return reader.GetDateTime(i);
            } catch (Exception e) {
                OnConversionError?.Invoke(new ConversionErrorEventArgs("Error converting to DateTime. Key = " + key, e));
            }

            // Reached both for NULL and for a failure; default(DateTime) is DateTime.MinValue.
            return default(DateTime);
        }

        public static DateTime? ToNullableDateTime(IDataReader reader, string key) {
            try {
                int i = GetCachedOrdinal(reader, key);
                if (!reader.IsDBNull(i))
                    return reader.GetDateTime(i);
            } catch (Exception e) {
                OnConversionError?.Invoke(new ConversionErrorEventArgs("Error converting to nullable DateTime array. Key = " + key, e));
            }

            return null;
        }

        public static byte[] ToByteArray(IDataReader reader, string key) {
            byte[] bytes = null;
            try {
                int i = GetCachedOrdinal(reader, key);
                if (!reader.IsDBNull(i)) {
                    // The indexer looks the column up again by name, so the cached position serves
                    // only the NULL test. A value that isn't a byte array makes the cast throw,
                    // which raises the event and returns null.
                    bytes = (byte[])reader[key];
                }
            } catch (Exception e) {
                OnConversionError?.Invoke(new ConversionErrorEventArgs("Error converting to byte array. Key = " + key, e));
            }

            return bytes;
        }
    }
}
