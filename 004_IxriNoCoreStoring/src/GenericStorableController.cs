/*
 * Maps attributed objects to SQL tables through the IDbCommand objects handed out by
 * CommandProvider, both loading rows into objects and writing objects back. Loading builds a
 * SELECT with LEFT JOINs in CreateCommandText and fills the direct properties of each row in
 * DefinitionReadDataReader. It queues reference and collection entries in PrepareReferences, then
 * bulk-loads missing referenced objects and assigns them from the per-type identity maps in
 * ProcessEntry. Saving sends each object to Delete, Update or Store according to its deleted and
 * is-stored flags, and those methods also persist child collections, either by writing the parent
 * key onto children or by maintaining link rows in a cross table. Identity maps, default loading
 * options and the set of loading objects belong to one controller instance, while the identifier
 * name and identifier type caches are static and shared by all instances.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Controller;
using IxriNo.Core.Storing.Interfaces;
using IxriNo.Core.Storing.Models;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using static System.GC;

namespace IxriNo.Core.Storing
{
    /// <summary>
    /// Central entry point for reading and writing storable objects; each public operation opens
    /// its own command unless the caller passes one in, and closes that command's connection itself
    /// only when it created it. Nothing in this class assigns Current.
    /// </summary>
    public class GenericStorableController
    {
        /// <summary>
        /// Signature of every storable event below; handlers get the affected object and, depending
        /// on the event, the command, loading options or affected row count.
        /// </summary>
        public delegate void StorableEvent(StorableEventArgs storable);

        /// <summary>
        /// Raised with typeof(GenericStorableController) as sender, not the instance, from each
        /// failed load attempt, from a load that failed every attempt, and from any exception that
        /// escapes Save.
        /// </summary>
        public event ErrorEventHandler OnStorableException;
        /// <summary>
        /// Raised at the very start of Store, before the identifier check, so it also fires when
        /// Store returns without writing anything.
        /// </summary>
        public event StorableEvent OnBeforeObjectStored;
        /// <summary>
        /// Raised after the INSERT or REPLACE, the child collections and the flag updates are done;
        /// the event carries the command that was used.
        /// </summary>
        public event StorableEvent OnObjectStored;
        /// <summary>
        /// Raised before any parameter or statement is prepared, so a handler can still change the
        /// object's values.
        /// </summary>
        public event StorableEvent OnBeforeObjectUpdated;
        /// <summary>
        /// Raised at the end of every Update, even when no column changed; ChangesDetected tells
        /// handlers whether an UPDATE statement was built.
        /// </summary>
        public event StorableEvent OnObjectUpdated;
        /// <summary>
        /// Raised once per object after the batched delete statement has run and the object's
        /// deleted flag has been set.
        /// </summary>
        public event StorableEvent OnObjectDeleted;
        /// <summary>
        /// Raised for each loaded object after all references of the batch were resolved, and
        /// before its dirty flags are cleared and it leaves LoadingObjects.
        /// </summary>
        public event StorableEvent OnObjectLoaded;
        /// <summary>
        /// Raised after the UPDATE text is assigned but before it is executed, so a handler can
        /// inspect or change the command text and parameters.
        /// </summary>
        public event StorableEvent OnUpdateCommandTextCreated;
        /// <summary>
        /// Carries the number of rows reported by ExecuteNonQuery for the combined UPDATE
        /// statements.
        /// </summary>
        public event StorableEvent OnUpdateCommandExecuted;
        /// <summary>
        /// Static slot for a shared controller instance; this class only declares it.
        /// </summary>
        public static GenericStorableController Current;
        /// <summary>
        /// Entweder das hier deklarierte CommandProvider Interface Implementieren oder Ixrino.Core.Storing.MySql nutzen.
        /// </summary>
        public Interfaces.IIDbCommandProvider CommandProvider;

        /// <summary>
        /// Command timeout in seconds (IDbCommand.CommandTimeout uses seconds), so 1800 means 30
        /// minutes. It is set explicitly in LoadAll, Store and the link-table writes, not in
        /// Update, Delete or the ExecuteSql helpers.
        /// </summary>
        static int COMMAND_TIMEOUT = 1800;

        /// <summary>
        /// Maps a referenced object's type to the name of its identifier property for
        /// GetIdentifier; static and concurrent, so all controller instances and threads share the
        /// entries.
        /// </summary>
        static ConcurrentDictionary<Type, String> IdentifierCache = new ConcurrentDictionary<Type, string>();
        /// <summary>
        /// Maps a referenced type to the CLR type of its identifier property, which decides whether
        /// PrepareReferences creates int- or string-keyed entries.
        /// </summary>
        static ConcurrentDictionary<Type, Type> TypeCache = new ConcurrentDictionary<Type, Type>();

        /// <summary>
        /// Set of objects that DefinitionReadDataReader is filling, keyed by GetHashCode; the byte
        /// value is unused. Objects with equal hash codes share one entry, so removing one also
        /// ends IsLoading for the other.
        /// </summary>
        public ConcurrentDictionary<int, byte> LoadingObjects = new ConcurrentDictionary<int, byte>();

        /// <summary>
        /// Per-type defaults used by LoadAll when no options are passed; a plain Dictionary, so
        /// registration is not synchronised with concurrent loads.
        /// </summary>
        private Dictionary<Type, LoadingOptions> LoadingOptionsDictionary = new Dictionary<Type, LoadingOptions>();
        /// <summary>
        /// Identity map per element type. LoadAll reuses instances from it, ProcessEntry resolves
        /// references through it, and Save adds unknown objects to it; a type without a map gets
        /// neither instance reuse nor reference resolution.
        /// </summary>
        private readonly Dictionary<Type, IIdentityMap> IdentityMaps = new Dictionary<Type, IIdentityMap>();


        /// <summary>
        /// Runs action up to retries times and stops at the first attempt that returns without
        /// throwing. After each failed attempt onException gets the exception and the 1-based
        /// attempt number, and onAutomaticFailed runs once if no attempt succeeded. Example with
        /// retries = 3: attempts one and two throw, attempt three succeeds, so onException sees
        /// (ex, 1) and (ex, 2) and the method returns true. With retries of 0 or less the action
        /// never runs, onAutomaticFailed is called and false is returned.
        /// </summary>
        public static bool AutomaticRetry(Action action, Action<Exception, int> onException, Action onAutomaticFailed, int retries = 3)
        {
            var handled = false;
            int tryCount = 0;
            while (!handled && tryCount < retries)
            {
                tryCount++;
                try
                {
                    // handled is only set after Invoke returns, so an exception leaves it false
                    // and the loop tries again.
                    action.Invoke();
                    handled = true;
                }
                catch (Exception ex)
                {
                    // Exceptions thrown by onException itself are not caught here and end the
                    // retry loop.
                    onException.Invoke(ex, tryCount);
                }
            }
            // Reached either after a success or after the last failed attempt; only the latter
            // calls onAutomaticFailed.
            if (!handled)
            {
                onAutomaticFailed.Invoke();
            }
            return handled;
        }


        /// <summary>
        /// Typed wrapper: the expression is turned into SQL text and joined with sqlFilter by
        /// BuildFilterText, the non-generic LoadAll runs without query parameters, and
        /// OfType&lt;T&gt; copies the result into a new typed list.
        /// </summary>
        public List<T> LoadAll<T>(LoadingOptions options = null, Expression<Func<T, bool>> databaseFilter = null, string sqlFilter = null, bool useGetMethod = true) where T : new()
        {
            // An empty filter produces a SELECT without a filter part, so all rows not flagged as
            // deleted are loaded.
            var filterText = BuildFilterText(databaseFilter, sqlFilter);
            return LoadAll(typeof(T), options, filterText, useGetMethod).OfType<T>().ToList();
        }

        /// <summary>
        /// Key (identifier name plus missing keys) of the nested reference load currently in
        /// progress. A nested LoadAll that computes the same key does not start the same load
        /// again, which stops endless recursion when loaded rows keep asking for keys that never
        /// reach the identity map.
        /// </summary>
        private string _lastLoadingFilter;

        /// <summary>
        /// Läd alle Elemente vom Type T (ggf. gefiltert durch filterText).
        /// </summary>
        /// <returns></returns>
        public IList LoadAll(Type type, LoadingOptions options = null, string sqlFilter = null, bool useGetMethod = true, object customSource = null)
        {
            // Public callers cannot pass query parameters; only Load and the nested reference
            // loads use the private overload's filterParameters.
            return LoadAll(type, options, sqlFilter, useGetMethod, customSource, null);
        }

        /// <summary>
        /// Runs the SELECT inside AutomaticRetry, creates or reuses one object per row, fills it,
        /// then resolves all queued references in two passes: first bulk-loading referenced objects
        /// missing from their identity maps, then assigning values from those maps. Finally each
        /// object is announced, has its dirty flags cleared and leaves LoadingObjects. When every
        /// attempt fails the list is still returned and holds whatever the last attempt added
        /// before it threw.
        /// </summary>
        private IList LoadAll(Type type, LoadingOptions options, string sqlFilter, bool useGetMethod, object customSource, Dictionary<string, object> filterParameters)
        {
            if (options == null)
            {
                // Falls back to the per-type default registered with
                // RegisterDefaultLoadingOptions, otherwise LoadingOptions.Default.
                options = GetDefaultLoadingOptions(type);
            }

            // Builds a List<type> through reflection so the returned IList can be cast to List<T>
            // by typed callers.
            var returnList = (IList)typeof(List<>)
                .MakeGenericType(type)
                .GetConstructor(Type.EmptyTypes)
                .Invoke(Type.EmptyTypes);
            var classInfo = GenericStorableUtils.GetClassInfo(type);
            // The property list depends on the options, so different options can select different
            // columns and references.
            var pwas = GenericStorableUtils.GetPropertiesWithAttributes(type, options);

            IIdentityMap identityMap = null;
            // Load passes useGetMethod = false, so a single-object reload neither looks up nor
            // registers instances in the identity map.
            if (useGetMethod)
            {
                identityMap = GetIdentityMap(type);
            }

            // Collected over all rows so that referenced objects can be loaded in one query per
            // type instead of one per row.
            List<ReferenceResolveEntry> references = new List<ReferenceResolveEntry>();

            AutomaticRetry(
                action: () =>
                {
                    // Cleared at the start of every attempt, so rows read by a failed attempt are
                    // not returned twice.
                    returnList.Clear();

                    using (IDbCommand command = this.CommandProvider.CreateCommand())
                    {
                        command.CommandTimeout = COMMAND_TIMEOUT;
                        // The filter text is appended verbatim to the WHERE clause; values for the
                        // @-placeholders come from filterParameters below.
                        command.CommandText = CreateCommandText(classInfo, sqlFilter, type, pwas);
                        if (filterParameters != null)
                        {
                            foreach (var filterParameter in filterParameters)
                            {
                                // Only filled by Load (@loadIdentifier) and by nested reference
                                // loads (@reference0 and up).
                                command.Parameters.Add(Controller.Extensions.CreateParameter(command, filterParameter.Key, filterParameter.Value));
                            }
                        }

                        using (IDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                object obj;
                                object identifier = null;
                                // The identifier is read as int only when the property with that
                                // name is declared as int; every other case, including a missing
                                // property, reads it as string.
                                if (!string.IsNullOrEmpty(classInfo.Identifier))
                                {
                                    var pi = type?.GetProperty(classInfo.Identifier);
                                    if (pi != null && pi.PropertyType == typeof(int))
                                    {
                                        identifier = ReaderConversion.ToInt32(reader, classInfo.Identifier);
                                    }
                                }
                                if (identifier == null)
                                {
                                    identifier = ReaderConversion.ToString(reader, classInfo.Identifier);
                                }

                                // customSource is set only by Load: every row then fills that
                                // given object instead of a new or cached one.
                                if (customSource != null)
                                {
                                    obj = customSource;
                                }
                                else if (identityMap != null)
                                {
                                    // Reusing the cached instance means objects already referenced
                                    // elsewhere see the freshly read values.
                                    obj = identityMap.Get(identifier);
                                    if (obj == null)
                                    {
                                        obj = Activator.CreateInstance(type);
                                        // A new instance gets its key set before it is put into
                                        // the identity map, so the map can index it.
                                        obj.SetPropertyByPath(classInfo.Identifier, identifier);
                                    }
                                }
                                else
                                {
                                    obj = Activator.CreateInstance(type);
                                    obj.SetPropertyByPath(classInfo.Identifier, identifier);
                                }


                                if (identityMap != null)
                                {
                                    // The result of Add replaces obj, so whatever instance the map
                                    // hands back is the one filled and returned.
                                    obj = identityMap.Add(obj);
                                }

                                // Fills direct properties and appends this row's reference and
                                // collection entries to references.
                                DefinitionReadDataReader(reader, obj, pwas, classInfo, references, options);

                                returnList.Add(obj);
                            }

                        }

                        // The connection is closed explicitly; disposing the command alone is not
                        // relied on to close it.
                        command.Connection.Close();
                    }

                    // references auflösen
                    foreach (var typeGroup in references.Where(r => !r.Processed).ToLookup(r => r.Property.PropertyType))
                    {
                        var isAssignableFromGenericType = false;
                        var propertyType = typeGroup.Key;
                        // For generic property types such as List<X>, the first generic argument
                        // is taken as the referenced element type.
                        if (propertyType.IsGenericType)
                        {
                            isAssignableFromGenericType = true;
                            propertyType = propertyType.GetGenericArguments()[0];
                        }

                        var referenceMap = this.GetIdentityMap(propertyType);

                        // The first entry decides the key kind of the whole group; int-keyed
                        // groups skip the bulk load and depend on objects already present in the
                        // map.
                        var entry = typeGroup.FirstOrDefault();

                        var s = GenericStorableUtils.GetClassInfo(propertyType);

                        // Bulk loading only happens for storable types referenced by string keys.
                        if (GenericStorableUtils.IsGenericStorable(propertyType) && entry is ReferenceResolveEntry<string>)
                        {
                            List<string> hashes;
                            if (isAssignableFromGenericType)
                            {
                                // Collection columns hold a JSON array of keys per row; the arrays
                                // are flattened and duplicates dropped. Example: rows with
                                // ["a","b"] and ["b"] give the keys a and b.
                                hashes = typeGroup.Where(t => !string.IsNullOrEmpty((t as ReferenceResolveEntry<string>).Hashcode)).SelectMany(t => JsonConvert.DeserializeObject<List<string>>((t as ReferenceResolveEntry<string>).Hashcode)).Distinct().ToList();
                            }
                            else
                            {
                                // Single references contribute their key directly; null and empty
                                // keys are filtered out in the loop below.
                                hashes = typeGroup.Select(t => (t as ReferenceResolveEntry<string>).Hashcode).Distinct().ToList();
                            }

                            List<string> loadMissing = new List<string>();
                            foreach (var hash in hashes)
                            {
                                if (!string.IsNullOrEmpty(hash))
                                {
                                    // Without an identity map for the referenced type every
                                    // non-empty key counts as missing.
                                    if (referenceMap == null || !referenceMap.HasKey(hash))
                                    {
                                        loadMissing.Add(hash);
                                    }
                                }
                            }

                            if (loadMissing.Count > 0)
                            {
                                var referenceParameters = new Dictionary<string, object>();
                                for (int i = 0; i < loadMissing.Count; i++)
                                {
                                    // One parameter per missing key. Example: two keys with
                                    // identifier Hashcode give @reference0 and @reference1 and the
                                    // filter " Hashcode IN (@reference0,@reference1)".
                                    referenceParameters["@reference" + i] = loadMissing[i];
                                }
                                var filter = string.Format(" {0} IN (" + string.Join(",", referenceParameters.Keys) + ")", s.Identifier);
                                var loadingKey = s.Identifier + ":" + string.Join("\',\'", loadMissing);
                                if (_lastLoadingFilter == null || _lastLoadingFilter != loadingKey)
                                {
                                    _lastLoadingFilter = loadingKey;
                                    // Loads the missing objects with identity-map use on, so if
                                    // the referenced type has a map they land in it and
                                    // ProcessEntry can find them afterwards.
                                    LoadAll(propertyType, null, filter, true, null, referenceParameters);
                                }
                                // Reset after the nested load, so the next type group or a later
                                // LoadAll with the same keys is not blocked.
                                _lastLoadingFilter = null;
                            }
                        }
                    }

                    // Each entry is tried as int-keyed first and then as string-keyed; entries
                    // whose type matches neither, or whose key is missing from the map, stay
                    // unassigned.
                    foreach (var entry in references)
                    {
                        if (!ProcessEntry<int>(entry))
                        {
                            ProcessEntry<string>(entry);
                        }
                    }

                    // Runs only after every reference is resolved, so OnObjectLoaded handlers see
                    // complete objects.
                    foreach (var obj in returnList)
                    {
                        OnObjectLoaded?.Invoke(new StorableEventArgs
                        {
                            Storable = obj,
                            LoadingOptions = options,
                        });
                        // Values just read count as unchanged, so a following Update only writes
                        // what the caller modifies afterwards.
                        if (obj is ITrackDirtyFlags)
                        {
                            (obj as ITrackDirtyFlags).ClearDirtyFlags();
                        }
                        byte removeValue;
                        // Removing the entry ends IsLoading for this object.
                        LoadingObjects.TryRemove(obj.GetHashCode(), out removeValue);
                    }

                },
                onException: (ex, tryCount) =>
                {
                    // Example message: "Timeout (2. try) | SourceType: MyType", with the original
                    // exception kept as inner exception.
                    var innerEx = new Exception(string.Format("{0} ({1}. try) | SourceType: {2}", ex.Message, tryCount, type), ex);
                    this.OnStorableException?.Invoke(typeof(GenericStorableController), new System.IO.ErrorEventArgs(innerEx));
                    // Messages containing "syntax" or "unknown" continue without a pause; any
                    // other failure waits 500 ms before the next attempt.
                    if (ex.Message.Contains("syntax") || ex.Message.Contains("unknown"))
                    {
                        tryCount = int.MaxValue;
                    }
                    else
                    {
                        Thread.Sleep(500);
                    }
                },
                onAutomaticFailed: () =>
                {
                    // Reported once after the last failed attempt.
                    this.OnStorableException?.Invoke(typeof(GenericStorableController), new System.IO.ErrorEventArgs(new Exception(string.Format("Couldn't load object list of type {0}. Objects might be missing at runtime.", type))));
                }
            );

            return returnList;
        }

        /// <summary>
        /// Assigns one queued reference from the identity map of the property's element type and
        /// returns true only when the entry is a ReferenceResolveEntry&lt;T&gt;, unprocessed, its
        /// map is registered and the value was handled. Collection entries deserialize their JSON
        /// key list, look each key up and drop keys the map returns null for. Single entries are
        /// assigned only when the map has the key. Entries left false stay unprocessed.
        /// </summary>
        private bool ProcessEntry<T>(ReferenceResolveEntry entry)
        {
            if (entry is ReferenceResolveEntry<T> typedEntry)
            {
                if (!typedEntry.Processed)
                {
                    var isAssignableFromGenericType = false;

                    var propertyType = entry.Property.PropertyType;
                    if (propertyType.IsGenericType)
                    {
                        isAssignableFromGenericType = true;
                        propertyType = propertyType.GetGenericArguments()[0];
                    }

                    // Only maps registered for the element type are consulted; a null map
                    // registered with ReplaceIdentityMap is skipped by the single-reference branch
                    // below.
                    if (this.IdentityMaps.ContainsKey(propertyType))
                    {
                        var map = IdentityMaps[propertyType];
                        if (isAssignableFromGenericType)
                        {
                            // A null JSON value leaves the entry unprocessed and the method
                            // returns false.
                            if (typedEntry.Hashcode != null)
                            {
                                var hashes = JsonConvert.DeserializeObject<List<string>>(typedEntry.Hashcode as string).Distinct();
                                if (hashes != null)
                                {
                                    var references = hashes.Select(hashcode => map.Get(hashcode)).ToList();

                                    // If the property type implements both IOwnList and IList,
                                    // both branches run and the IList instance is the value left
                                    // on the property.
                                    if (typeof(IOwnList).IsAssignableFrom(entry.Property.PropertyType))
                                    {
                                        // A new collection of the declared property type is
                                        // created, so the property type needs a public
                                        // parameterless constructor.
                                        var ownList = (IOwnList)Activator.CreateInstance(entry.Property.PropertyType);

                                        foreach (var reference in references)
                                        {
                                            if (reference != null)
                                            {
                                                ownList.Add(reference);
                                            }
                                        }
                                        entry.Setter?.Invoke(entry.Target, ownList);
                                    }
                                    if (typeof(IList).IsAssignableFrom(entry.Property.PropertyType))
                                    {
                                        var list = (IList)Activator.CreateInstance(entry.Property.PropertyType);

                                        foreach (var reference in references)
                                        {
                                            if (reference != null)
                                            {
                                                list.Add(reference);
                                            }
                                        }
                                        entry.Setter?.Invoke(entry.Target, list);
                                    }
                                }
                                // Marked processed even when the JSON deserialized to null, so the
                                // entry is not retried.
                                typedEntry.Processed = true;
                                return true;
                            }
                        }
                        else if (map != null && map.HasKey(typedEntry.Hashcode))
                        {
                            entry.Setter?.Invoke(entry.Target, map.Get(typedEntry.Hashcode));
                            typedEntry.Processed = true;
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Reloads one existing object in place by its identifier. The object itself is passed as
        /// customSource and the identity map is bypassed. The method returns true whenever source
        /// is non-null, even if no row matched; options and command are passed through or ignored
        /// as the body shows.
        /// </summary>
        public bool Load(object source, LoadingOptions options = null, IDbCommand command = null)
        {
            if (source == null)
            {
                return false;
            }
            var classInfo = GenericStorableUtils.GetClassInfo(source);
            var identifierParameters = new Dictionary<string, object>
            {
                ["@loadIdentifier"] = source.GetPropertyByPath(classInfo.Identifier)
            };
            // Example with identifier Hashcode: the filter " c0.Hashcode = @loadIdentifier"
            // restricts the query to the root table's key.
            LoadAll(source.GetType(), options, string.Format(" c0.{0} = @loadIdentifier", classInfo.Identifier), false, source, identifierParameters);
            return true;
        }

        /// <summary>
        /// Erstelle den Filtertext. Beispielausgabe: "IsAnnulled = 0 AND c0.DefinitionMachine IN ('20170629-80d8-47d5-9b37-20413e3b2fe1','20170629-80d8-47d5-9b37-20413e3b2fe1', ...)"
        /// </summary>
        /// <returns></returns>
        public static string BuildFilterText<T>(Expression<Func<T, bool>> databaseFilter, string sqlFilter) where T : new()
        {
            string expressionFilter = null;
            if (databaseFilter != null)
            {
                // The visitor translates the lambda into SQL text for the WHERE clause.
                var v = new MySQLExpressionVisitor<T>();
                v.Visit(databaseFilter);
                expressionFilter = v.GetFilterText();
            }

            // Joins both parts with AND when both are present. Example: expression text
            // "IsAnnulled = 0" and sqlFilter "c0.Kind = 2" give "IsAnnulled = 0 AND c0.Kind = 2";
            // with neither, the empty string comes back.
            if (!string.IsNullOrEmpty(expressionFilter) && !string.IsNullOrEmpty(sqlFilter))
            {
                return expressionFilter + " AND " + sqlFilter;
            }
            else if (!string.IsNullOrEmpty(expressionFilter))
            {
                return expressionFilter;
            }
            else if (!string.IsNullOrEmpty(sqlFilter))
            {
                return sqlFilter;
            }
            else
            {
                return string.Empty;
            }

        }

        /// <summary>
        /// Builds the complete SELECT: one column per field info prefixed with its table alias,
        /// then the collection sub-queries, then FROM the root table as c0 with each further table
        /// LEFT JOINed on its base identifier, then an optional WHERE from the deleted flag and
        /// filterText. Example with tables Base and Derived: "SELECT c0.`Hashcode`,c1.`Extra` FROM
        /// Base c0  LEFT JOIN Derived c1 ON c1.BaseHashcode= c0.Hashcode WHERE c0.IsDeleted = 0
        /// AND &lt;filter&gt;;". Only the root table's deleted flag is checked.
        /// </summary>
        public static string CreateCommandText(StorableClass classInfo, string filterText, Type t, List<PropertyWithAttribute> pwas = null)
        {
            var builder = new StringBuilder();
            builder.Append("SELECT ");

            var tableInfos = GenericStorableUtils.GetTableInfos(classInfo);
            // ToDictionary throws if two table infos share the same ForType.
            var tableNumbers = tableInfos.ToDictionary(table => table.ForType);
            var fieldInfos = GenericStorableUtils.GetFieldInfos(t, pwas);

            for (int i = 0; i < fieldInfos.Count; i++)
            {
                if (i != 0)
                {
                    builder.Append(",");
                }
                int tableNumber = 0;
                // Fields whose declaring type has no table entry are read from the root alias c0.
                if (tableNumbers.ContainsKey(fieldInfos[i].FromType))
                {
                    tableNumber = tableNumbers[fieldInfos[i].FromType].TableNumber;
                }
                builder.Append("c" + tableNumber + ".`");
                builder.Append(fieldInfos[i].FieldName);
                builder.Append("`");
            }

            // Sub-query expressions are added as extra columns; PrepareReferences reads collection
            // values by property name.
            var subSelectors = GenericStorableUtils.GetCollectionSubQueries(t, pwas);
            for (int i = 0; i < subSelectors.Count; i++)
            {
                builder.Append(",");
                builder.Append(subSelectors[i]);
            }

            // FROM abc c0 LEFT JOIN t2 .... LEFT JOIN tN ON t2.x = c0.y
            builder.Append(" FROM ");
            builder.Append(tableInfos[0].TableName);
            builder.Append(" c0 ");

            // Every joined table is matched against the root table's identifier, not against its
            // immediate predecessor.
            var identifierField = tableInfos[0].Identifier;
            for (int i = 1; i < tableInfos.Count; i++)
            {
                builder.Append(" LEFT JOIN ");
                builder.Append(tableInfos[i].TableName);
                builder.Append(" c" + i + " ON " + "c" + i + "." + tableInfos[i].BaseIdentifier + "= c0." + identifierField);
            }

            // The WHERE keyword depends on classInfo.DeletedFlag, while the condition below uses
            // the root table's class; both refer to the same flag when the root table belongs to
            // classInfo.
            if (!string.IsNullOrEmpty(classInfo.DeletedFlag) || !string.IsNullOrEmpty(filterText))
            {
                builder.Append(" WHERE ");
            }

            //Hier wird der Filter nur auf die Klasse, die aufgerufen wurde, angewendet. Die anderen Tabellen können nach anderen Kriterien von ihrer eigenen Controller-Instanz gefiltert werden oder gar nicht.
            if (!string.IsNullOrEmpty(tableInfos[0].StorableClass.DeletedFlag))
            {
                builder.Append("c0." + tableInfos[0].StorableClass.DeletedFlag);
                builder.Append(" = 0 ");
            }

            // AND is only inserted when both a deleted-flag condition and a filter are present.
            if (!string.IsNullOrEmpty(classInfo.DeletedFlag) && !string.IsNullOrEmpty(filterText))
            {
                builder.Append(" AND ");
            }

            if (!string.IsNullOrEmpty(filterText))
            {
                builder.Append(filterText);
            }

            builder.Append(";");
            return builder.ToString();
        }

        /// <summary>
        /// Ermittelt ob dieses Objekt noch in Ladevorgang ist
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public bool IsLoading(object obj)
        {
            // A null object is reported as not loading.
            if (obj == null)
            {
                return false;
            }
            // Presence is decided by hash code, not by reference identity.
            return LoadingObjects.ContainsKey(obj.GetHashCode());
        }

        /// <summary>
        /// Ermittelt die Werte für alle registrierte Properties anhand eines IDataReaders (DbCommand.ExecuteReader)
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="objectToFill"></param>
        public void DefinitionReadDataReader(IDataReader reader, object objectToFill, List<PropertyWithAttribute> pwas, StorableClass classInfo, List<ReferenceResolveEntry> references, LoadingOptions options = null)
        {
            // The object stays in LoadingObjects until LoadAll's final loop, after references are
            // resolved.
            LoadingObjects.TryAdd(objectToFill.GetHashCode(), 0);

            // Only Direct properties are read here; each is read from the column named by
            // GetPropertyColumnName, and property types not matched below are left untouched.
            foreach (var pwa in pwas.Where(pwa => pwa.SPAttribute?.Type == StorableProperty.StorableType.Direct))
            {
                var name = GenericStorableUtils.GetPropertyColumnName(pwa.PropertyInfo, pwa.SPAttribute);
                if (pwa.PropertyInfo.PropertyType == typeof(bool))
                {
                    pwa.Setter(objectToFill, ReaderConversion.ToBool(reader, name));
                }
                if (pwa.PropertyInfo.PropertyType == typeof(bool?))
                {
                    pwa.Setter(objectToFill, ReaderConversion.ToNullableBool(reader, name));
                }
                else if (pwa.PropertyInfo.PropertyType == typeof(string))
                {
                    pwa.Setter(objectToFill, ReaderConversion.ToString(reader, name));
                }
                else if (pwa.PropertyInfo.PropertyType == typeof(DateTime))
                {
                    pwa.Setter(objectToFill, ReaderConversion.ToDateTime(reader, name));
                }
                else if (pwa.PropertyInfo.PropertyType == typeof(DateTime?))
                {
                    pwa.Setter(objectToFill, ReaderConversion.ToNullableDateTime(reader, name));
                }
                else if (pwa.PropertyInfo.PropertyType == typeof(byte[]))
                {
                    pwa.Setter(objectToFill, ReaderConversion.ToByteArray(reader, name));
                }
                else if (pwa.PropertyInfo.PropertyType == typeof(int))
                {
                    pwa.Setter(objectToFill, ReaderConversion.ToInt32(reader, name));
                }
                else if (pwa.PropertyInfo.PropertyType == typeof(int?))
                {
                    pwa.Setter(objectToFill, ReaderConversion.ToNullableInt32(reader, name));
                }
                else if (pwa.PropertyInfo.PropertyType == typeof(decimal))
                {
                    pwa.Setter(objectToFill, ReaderConversion.ToDecimal(reader, name));
                }
                else if (pwa.PropertyInfo.PropertyType == typeof(decimal?))
                {
                    pwa.Setter(objectToFill, ReaderConversion.ToNullableDecimal(reader, name));
                }
                else if (pwa.PropertyInfo.PropertyType == typeof(float))
                {
                    pwa.Setter(objectToFill, ReaderConversion.ToFloat(reader, name));
                }
                else if (pwa.PropertyInfo.PropertyType == typeof(double))
                {
                    pwa.Setter(objectToFill, ReaderConversion.ToDouble(reader, name));
                }
                else if (pwa.PropertyInfo.PropertyType == typeof(long))
                {
                    pwa.Setter(objectToFill, ReaderConversion.ToLong(reader, name));
                }
                else if (pwa.PropertyInfo.PropertyType.IsEnum)
                {
                    // Non-nullable enums are read as Int32 and passed to the setter as int.
                    pwa.Setter(objectToFill, ReaderConversion.ToInt32(reader, name));
                }
                else if (Nullable.GetUnderlyingType(pwa.PropertyInfo.PropertyType)?.IsEnum == true)
                {
                    var value = ReaderConversion.ToNullableInt32(reader, name);
                    // Nullable enums are converted with Enum.ToObject to the underlying enum type;
                    // a NULL column sets null.
                    pwa.Setter(objectToFill, value.HasValue ? Enum.ToObject(Nullable.GetUnderlyingType(pwa.PropertyInfo.PropertyType), value.Value) : null);
                }
                else if (pwa.PropertyInfo.PropertyType == typeof(Color))
                {
                    // Colors are stored as HTML colour strings and parsed back through
                    // ColorTranslator.
                    pwa.Setter(objectToFill, Controller.ColorTranslator.FromHtml(ReaderConversion.ToString(reader, name)));
                }
            }

            if (!string.IsNullOrEmpty(classInfo.IsStoredFlag))
            {
                // Marks the object as already in the database, so a later Save routes it to Update
                // instead of Store.
                objectToFill.SetPropertyByPath(classInfo.IsStoredFlag, true);
            }
            if (!string.IsNullOrEmpty(classInfo.IsLoadedFlag))
            {
                objectToFill.SetPropertyByPath(classInfo.IsLoadedFlag, true);
            }
            // Reference and collection properties are not set here; they are queued for resolution
            // after all rows are read.
            references.AddRange(PrepareReferences(reader, objectToFill, pwas, options));
        }

        /// <summary>
        /// Creates one resolve entry per Reference or Collection property of the row. The
        /// identifier type of the referenced type decides between
        /// ReferenceResolveEntry&lt;string&gt; and ReferenceResolveEntry&lt;int&gt;; collections
        /// are string-keyed and read from a column named like the property. A string-keyed single
        /// reference with a null or empty key is set to null at once and its dirty flag cleared
        /// instead of being queued.
        /// </summary>
        private List<ReferenceResolveEntry> PrepareReferences(IDataReader reader, object objectToFill, IEnumerable<PropertyWithAttribute> pwas, LoadingOptions options = null)
        {
            List<ReferenceResolveEntry> references = new List<ReferenceResolveEntry>();

            // Collect reference and collections for fast indented reading
            foreach (var pwa in pwas.Where(pwa => pwa.SPAttribute?.Type == StorableProperty.StorableType.Reference || pwa.SPAttribute?.Type == StorableProperty.StorableType.Collection))
            {
                var name = GenericStorableUtils.GetPropertyColumnName(pwa.PropertyInfo, pwa.SPAttribute);

                // Stupid: ein Paar referenzierte Objekt kommt jeweils vom gleichen Typen. So muss hier ein Element vom Typen ReferenceResolveEntry<string> oder ReferenceResolveEntry<int> erstellt werden
                ReferenceResolveEntry entry = null;
                // GetIdentifierType is cached per type, so each referenced type is inspected by
                // reflection only once.
                if (pwa.SPAttribute.Type == StorableProperty.StorableType.Reference && GetIdentifierType(pwa.PropertyInfo.PropertyType) == typeof(string))
                {
                    entry = new ReferenceResolveEntry<string>();
                    (entry as ReferenceResolveEntry<string>).Hashcode = ReaderConversion.ToString(reader, name);
                }
                else if (pwa.SPAttribute.Type == StorableProperty.StorableType.Reference && GetIdentifierType(pwa.PropertyInfo.PropertyType) == typeof(int))
                {
                    entry = new ReferenceResolveEntry<int>();
                    (entry as ReferenceResolveEntry<int>).Hashcode = ReaderConversion.ToInt32(reader, name);
                }
                else if (pwa.SPAttribute.Type == StorableProperty.StorableType.Collection)
                {
                    // Collections are read from the sub-query column named after the property, not
                    // from the attribute's column name.
                    name = pwa.PropertyInfo.Name;
                    entry = new ReferenceResolveEntry<string>();
                    (entry as ReferenceResolveEntry<string>).Hashcode = ReaderConversion.ToString(reader, name);
                }
                else
                {
                    // Neither reference nor collection: an untyped entry that ProcessEntry never
                    // matches.
                    entry = new ReferenceResolveEntry();
                }

                // Int-keyed references are always queued, even when the key read is 0.
                if (entry is ReferenceResolveEntry<string> entryAsString && string.IsNullOrEmpty(entryAsString.Hashcode) && pwa.SPAttribute.Type != StorableProperty.StorableType.Collection)
                {
                    pwa.Setter(objectToFill, null);
                    var dirtyTracker = objectToFill as ITrackDirtyFlags;
                    if (dirtyTracker != null)
                    {
                        // The null assignment is not counted as a change, so Update will not write
                        // it back.
                        dirtyTracker.SetDirty(pwa.PropertyInfo.Name, false);
                    }
                }
                else
                {
                    entry.Property = pwa.PropertyInfo;
                    entry.Setter = pwa.Setter;
                    entry.SpAttribute = pwa.SPAttribute;
                    entry.Target = objectToFill;
                    references.Add(entry);
                }
            }

            return references;
        }

        /// <summary>
        /// Runs a statement and returns the affected row count, or -1 when the text is null or
        /// empty; no timeout is set here.
        /// </summary>
        public int ExecuteSqlCommand(string commandText)
        {
            if (!string.IsNullOrEmpty(commandText))
            {
                using (IDbCommand cmd = CommandProvider.CreateCommand())
                {
                    cmd.CommandText = commandText;
                    int result = cmd.ExecuteNonQuery();
                    cmd.Connection.Close();
                    return result;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the first row's first column as int, or 0 when the text is empty or no row comes
        /// back. The connection is closed in a finally block, also on the early return.
        /// </summary>
        public int ExecuteScalar(string commandText)
        {
            if (!string.IsNullOrEmpty(commandText))
            {
                using (IDbCommand cmd = CommandProvider.CreateCommand())
                {
                    cmd.CommandText = commandText;
                    try
                    {
                        using (IDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Returns from inside the loop on the first row; GetInt32 requires
                                // the first column to be readable as Int32.
                                return reader.GetInt32(0);
                            }
                        }
                    }
                    finally
                    {
                        cmd.Connection.Close();
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Overwrites any earlier registration for the same type.
        /// </summary>
        public void RegisterDefaultLoadingOptions(Type type, LoadingOptions options)
        {
            LoadingOptionsDictionary[type] = options;
        }

        /// <summary>
        /// A null type, like an unregistered one, gets LoadingOptions.Default.
        /// </summary>
        public LoadingOptions GetDefaultLoadingOptions(Type type)
        {
            if (type != null && LoadingOptionsDictionary.ContainsKey(type))
            {
                return LoadingOptionsDictionary[type];
            }

            return LoadingOptions.Default;
        }

        /// <summary>
        /// Throws if a map for the type already exists; ReplaceIdentityMap overwrites instead.
        /// </summary>
        public void RegisterIdentityMap(Type type, IIdentityMap map)
        {
            if (this.IdentityMaps.ContainsKey(type))
            {
                throw new ArgumentException("IdentityMap für Type " + type.Name + " bereits registriert.");
            }

            this.IdentityMaps[type] = map;
        }

        public void ReplaceIdentityMap(Type type, IIdentityMap map)
        {
            this.IdentityMaps[type] = map;
        }


        /// <summary>
        /// Wraps the lookup delegate in a DelegateIdentityMap so it takes part in loading and
        /// reference resolution like any other map.
        /// </summary>
        [Obsolete("Identity Map benutzen, wenn möglich. Fake-Enums können weiterhin hierüber registriert werden, auch wenn es keine Add-Methode gibt")]
        public void RegisterGetMethod(Type type, Func<object, object> getMethod)
        {
            if (this.IdentityMaps.ContainsKey(type))
            {
                throw new ArgumentException("IdentityMap für Type " + type.Name + " bereits registriert.");
            }

            this.IdentityMaps[type] = new DelegateIdentityMap { GetMethod = getMethod };
        }

        /// <summary>
        /// Overwrites any existing map for the type with a delegate-based one.
        /// </summary>
        public void ReplaceGetMethod(Type type, Func<object, object> getMethod)
        {
            this.IdentityMaps[type] = new DelegateIdentityMap { GetMethod = getMethod };
        }

        public IIdentityMap GetIdentityMap(Type type)
        {
            // Returns null for unregistered types; callers treat that as "no instance reuse".
            if (this.IdentityMaps.ContainsKey(type))
            {
                return this.IdentityMaps[type];
            }

            return null;
        }

        /// <summary>
        /// Writes a new row with INSERT, or REPLACE when the class asks for it, from the current
        /// property values, then persists child collections and marks the object stored. If the
        /// identifier is null nothing is written; OnBeforeObjectStored has already fired by then. A
        /// passed command is reused and its connection left open; a self-created one is closed at
        /// the end.
        /// </summary>
        public void Store(object source, List<PropertyWithAttribute> pwas = null, IDbCommand command = null)
        {
            this.OnBeforeObjectStored?.Invoke(new StorableEventArgs
            {
                Storable = source,
            });
            var createdNewCommand = false;
            if (command == null)
            {
                command = this.CommandProvider.CreateCommand();
                createdNewCommand = true;
            }
            var classInfo = GenericStorableUtils.GetClassInfo(source.GetType());
            List<string> usedFieldNames = new List<string>();

            if (pwas == null)
            {
                pwas = GenericStorableUtils.GetPropertiesWithAttributes(source);
            }

            if (source.GetPropertyByPath(classInfo.Identifier) == null)
            {
                return;
            }

            // The command may be shared with earlier objects in a Save loop, so old parameters are
            // removed first.
            command.Parameters.Clear();
            foreach (var pwa in pwas)
            {
                // Objects without dirty tracking write every property; tracking objects write only
                // dirty ones. Collections add no column.
                if (!(source is ITrackDirtyFlags) || (source as ITrackDirtyFlags).IsDirty(pwa.PropertyInfo.Name))
                {
                    PreparePropertyParameter(source, command, usedFieldNames, pwa);
                }
            }

            if (!classInfo.UseReplace)
            {
                // Example with fields Hashcode and Name: "INSERT INTO T (`Hashcode`, `Name`)
                // VALUES (@Hashcode,@Name);".
                command.CommandText = $"INSERT INTO {classInfo.TableName} (`{string.Join("`, `", usedFieldNames)}`) VALUES ({string.Join(",", usedFieldNames.Select(s => "@" + s))});";
            }
            else
            {
                command.CommandText = $"REPLACE INTO {classInfo.TableName} (`{string.Join("`, `", usedFieldNames)}`) VALUES ({string.Join(",", usedFieldNames.Select(s => "@" + s))});";
            }
            // Writes the statement to the console each time an object is stored.
            Console.WriteLine(command.CommandText);
            command.CommandTimeout = COMMAND_TIMEOUT;

            command.ExecuteNonQuery();

            // Children are written after the parent row, using the same command.
            StoreSubStorableCollections(source, pwas, command, false);
            StoreReferenceCollections(source, pwas, command, false);

            if (!string.IsNullOrEmpty(classInfo.IsStoredFlag))
            {
                // Setting the flag makes the next Save choose Update for this object.
                source.SetPropertyByPath(classInfo.IsStoredFlag, true);
            }
            if (source is ITrackDirtyFlags)
            {
                (source as ITrackDirtyFlags).ClearDirtyFlags();
            }
            this.OnObjectStored?.Invoke(new StorableEventArgs
            {
                Storable = source,
                CurrentCommand = command
            });
            if (createdNewCommand)
            {
                command.Connection.Close();
            }
        }

        /// <summary>
        /// Handles CrossTable collections: saves the children themselves and then rewrites the link
        /// rows between parent and children. The parent column is the type name plus the identifier
        /// name, e.g. Order + Hashcode gives OrderHashcode. The cast requires the parent identifier
        /// to be a string.
        /// </summary>
        private void StoreReferenceCollections(object source, List<PropertyWithAttribute> pwas, IDbCommand command, bool isDeleted)
        {
            var referenceCollections = pwas.Where(p => p.SPAttribute.Type == StorableProperty.StorableType.Collection && p.SPAttribute.CollectionType == StorableProperty.CollectionDataType.CrossTable);
            if (!referenceCollections.Any())
            {
                return;
            }

            var classInfo = GenericStorableUtils.GetClassInfo(source.GetType());

            var parentFieldName = source.GetType().Name + classInfo.Identifier;
            var parentHashcode = (string)source.GetPropertyByPath(classInfo.Identifier);

            foreach (var referenceCollection in referenceCollections)
            {
                var pi = referenceCollection.PropertyInfo;
                var sp = referenceCollection.SPAttribute;
                if (sp != null)
                {
                    var childStorableClass = GenericStorableUtils.GetClassInfo(pi.PropertyType.GetGenericArguments()[0]);
                    if (childStorableClass != null)
                    {
                        // Child column defaults to element type name plus its identifier, e.g.
                        // ProductHashcode, unless ChildColumnOverrideName is set.
                        var childFieldName = pi.PropertyType.GetGenericArguments()[0].Name + childStorableClass.Identifier;

                        if (!string.IsNullOrEmpty(sp.ChildColumnOverrideName))
                        {
                            childFieldName = sp.ChildColumnOverrideName;
                        }

                        var collection = (IEnumerable<object>)pi.GetValue(source);

                        // When the parent is deleted and the attribute asks for it, each child
                        // gets its deleted flag, so the Save below routes it to Delete.
                        if (isDeleted && referenceCollection.SPAttribute.DeleteChildren)
                        {
                            // The element type is taken from the runtime collection's generic
                            // argument.
                            var child = collection.GetType().GetGenericArguments().FirstOrDefault();
                            var childClass = GenericStorableUtils.GetClassInfo(child);
                            if (childClass != null && !string.IsNullOrEmpty(childClass.DeletedFlag))
                            {
                                foreach (var c in collection)
                                {
                                    GenericStorableUtils.SetPropertyByColumnName(c, childClass.DeletedFlag, true);
                                }
                            }
                        }

                        // Passing the command keeps the children on the caller's command; Save
                        // opens no transaction of its own in that case.
                        Save(collection, command);

                        if (childStorableClass != null)
                        {
                            this.StoreReferenceCollectionReferences(source, parentFieldName, parentHashcode, childFieldName, childStorableClass.Identifier, referenceCollection, collection);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles ParentHashcodeOnChild collections: writes the parent key into each child and
        /// saves the children. With DeleteRemovedChildren, a deleted flag on the child class and
        /// old-value tracking on the parent, children that were in the last known collection but
        /// are gone now are flagged deleted and saved as well. When the parent itself is deleted
        /// and DeleteChildren is set, all current children are flagged too.
        /// </summary>
        private void StoreSubStorableCollections(object source, List<PropertyWithAttribute> pwas, IDbCommand command, bool isDeleted)
        {
            var subStorableCollections = pwas.Where(p => p.SPAttribute.Type == StorableProperty.StorableType.Collection && p.SPAttribute.CollectionType == StorableProperty.CollectionDataType.ParentHashcodeOnChild);
            if (!subStorableCollections.Any())
            {
                return;
            }

            var classInfo = GenericStorableUtils.GetClassInfo(source.GetType());

            var parentFieldName = source.GetType().Name + classInfo.Identifier;
            var parentHashcode = (string)source.GetPropertyByPath(classInfo.Identifier);

            foreach (var subStorableCollection in subStorableCollections)
            {
                var subStorablesCollection = (IEnumerable<object>)subStorableCollection.PropertyInfo.GetValue(source);



                List<object> unusedSubstorables = new List<object>();
                // The element type comes from the runtime collection, or from the declared
                // property type when the collection is null.
                var classInformation = GenericStorableUtils.GetClassInfo((subStorablesCollection?.GetType() ?? subStorableCollection.PropertyInfo.PropertyType).GetGenericArguments().FirstOrDefault());
                // A null collection is treated as empty so the key writing and saving below run
                // without children.
                subStorablesCollection = subStorablesCollection ?? new List<object>();

                if (subStorableCollection.SPAttribute.DeleteRemovedChildren && !string.IsNullOrEmpty(classInformation.DeletedFlag))
                {
                    var dictTrack = source as ITrackOldValues;
                    if (dictTrack != null)
                    {
                        var lastSubStorablesCollection = dictTrack.GetOldValue(subStorableCollection.PropertyInfo.Name) as IEnumerable<object>;
                        if (lastSubStorablesCollection == null)
                        {
                            lastSubStorablesCollection = new List<object>();
                        }
                        // Example: old children {a, b}, current {b, c}; a is not among the current
                        // identifiers, so it is flagged deleted and collected for saving.
                        var currentSubStorableIds = (subStorablesCollection ?? new List<object>()).ToLookup(o => GenericStorableUtils.GetPropertyByColumnName(o, classInformation.Identifier));
                        foreach (var subObject in lastSubStorablesCollection)
                        {
                            if (subObject != null)
                            {
                                if (!currentSubStorableIds.Contains(GenericStorableUtils.GetPropertyByColumnName(subObject, classInformation.Identifier)))
                                {
                                    GenericStorableUtils.SetPropertyByColumnName(subObject, classInformation.DeletedFlag, true);
                                    unusedSubstorables.Add(subObject);
                                }
                            }
                        }
                    }
                }
                if (isDeleted && subStorableCollection.SPAttribute.DeleteChildren)
                {
                    var subStorableClass = GenericStorableUtils.GetClassInfo(subStorablesCollection.GetType().GetGenericArguments().FirstOrDefault());
                    if (subStorableClass != null && !string.IsNullOrEmpty(subStorableClass.DeletedFlag))
                    {
                        foreach (var subStorable in subStorablesCollection)
                        {
                            GenericStorableUtils.SetPropertyByColumnName(subStorable, subStorableClass.DeletedFlag, true);
                        }
                    }
                }

                // The parent key column is the attribute's ColumnOverrideName if set, otherwise
                // type name plus identifier.
                GenericStorableUtils.SetParentHashcodeForSubStorables(subStorablesCollection, subStorableCollection.SPAttribute.ColumnOverrideName ?? parentFieldName, parentHashcode);

                Save(subStorablesCollection, command);
                // Save reads the deleted flag, so flagged children are sent to Delete rather than
                // Update.
                Save(unusedSubstorables, command);
            }
        }

        /// <summary>
        /// With old-value tracking, only the differences are written: link rows for removed
        /// children are deleted, or flagged if the link table has a deleted flag, and rows for new
        /// children are inserted. Without tracking, every existing link row is flagged, or deleted
        /// if the link table has no deleted flag, and all current links are inserted again.
        /// </summary>
        private void StoreReferenceCollectionReferences(object source, string parentFieldName, string parentHashcode, string childFieldName, string childHashcodePropertyPath, PropertyWithAttribute pwa, IEnumerable<object> children)
        {
            // Position in this list equals the N of the @childN placeholder used for that key.
            var childHashcodes = new List<object>();
            var o = source as ITrackOldValues;
            if (o != null)
            {
                StringBuilder builder = new StringBuilder();
                var lastCollection = o.GetOldValue(pwa.PropertyInfo.Name) as IEnumerable<object>;
                if (lastCollection == null)
                {
                    lastCollection = new List<object>();
                }

                // Keys of the children saved last time, compared against the current ones to find
                // additions.
                var lastChildrenhashcodes = lastCollection.ToLookup(c => c.GetPropertyByPath(childHashcodePropertyPath));

                if (children == null)
                {
                    children = new List<object>();
                }

                var currentChildrenHashcodes = children.ToLookup(c => c.GetPropertyByPath(childHashcodePropertyPath));

                foreach (var lastChild in lastCollection)
                {
                    if (!currentChildrenHashcodes.Contains(lastChild.GetPropertyByPath(childHashcodePropertyPath)))
                    {
                        // The placeholder name is taken from the count before Add. Example: child
                        // a removed and c added give @child0 = a for the DELETE or UPDATE and
                        // @child1 = c for the INSERT.
                        var childParameter = "@child" + childHashcodes.Count;
                        childHashcodes.Add(lastChild.GetPropertyByPath(childHashcodePropertyPath));
                        if (string.IsNullOrEmpty(pwa.SPAttribute.DeletedFlag))
                        {
                            builder.Append(string.Format("DELETE FROM {0} WHERE {1}=@parentHashcode AND {2}={3};", pwa.SPAttribute.TableName, parentFieldName, childFieldName, childParameter));
                        }
                        else
                        {
                            builder.Append(string.Format("UPDATE {0} SET {1} = 1 WHERE {2}=@parentHashcode AND {3}={4};", pwa.SPAttribute.TableName, pwa.SPAttribute.DeletedFlag, parentFieldName, childFieldName, childParameter));
                        }
                    }
                }

                foreach (var child in children)
                {
                    if (!lastChildrenhashcodes.Contains(child.GetPropertyByPath(childHashcodePropertyPath)))
                    {
                        var childParameter = "@child" + childHashcodes.Count;
                        childHashcodes.Add(child.GetPropertyByPath(childHashcodePropertyPath));
                        // Each new link row gets its own key as 32 hex digits from Guid "N"
                        // format.
                        builder.Append(string.Format("INSERT INTO {0} (`Hashcode`, `{1}`, `{2}`) VALUES ( '{3}', @parentHashcode, {4});", pwa.SPAttribute.TableName, parentFieldName, childFieldName, Guid.NewGuid().ToString("N"), childParameter));
                    }
                }

                var m = builder.ToString();
                if (!string.IsNullOrEmpty(m))
                {
                    // The link statements run on a new command from the provider, not on the
                    // command passed down from Save.
                    using (var command = CommandProvider.CreateCommand())
                    {
                        command.CommandTimeout = COMMAND_TIMEOUT;
                        command.CommandText = m;
                        AddReferenceParameters(command, parentHashcode, childHashcodes);
                        command.ExecuteNonQuery();
                        command.Connection.Close();
                    }
                }



                // A copy of the current children becomes the old value, so the next save only
                // writes later differences.
                o.SetOldValue(pwa.PropertyInfo.Name, new List<object>(children));
                return;
            }

            // diese vereinfachte löschmethode darf nur verwendet werden, wenn es gewährleistet ist, dass jede Instanz die Geschichte im Speicher führt, o. darf sie nicht verwendet sein
            else
            {
                // One VALUES group per child. Example with two children: "'g1', @parentHashcode,
                // @child0), ('g2', @parentHashcode, @child1", which VALUES ({4}) below wraps into
                // two rows.
                var creationCommandText = string.Join("), (", children.Select((c, index) => "'" + Guid.NewGuid().ToString("N") + "', @parentHashcode, @child" + index));
                // Keys are passed as strings; a null key stays null.
                childHashcodes.AddRange(children.Select(c => c.GetPropertyByPath(childHashcodePropertyPath)?.ToString()));

                {
                    // {2} (the parent key) is not used in the format, because the key is passed as
                    // @parentHashcode. The INSERT is left out when there are no children, so the
                    // result only flags or deletes the existing links.
                    var clearCommandText = string.Format((string.IsNullOrEmpty(pwa.SPAttribute.DeletedFlag) ? "DELETE FROM {0} WHERE {1}=@parentHashcode;" : "UPDATE {0} SET {5} = 1 WHERE {1}=@parentHashcode;") + (children.Count() > 0 ? "INSERT INTO {0} (`Hashcode`, `{1}`, `{3}`) VALUES ({4});" : ""), pwa.SPAttribute.TableName, parentFieldName, parentHashcode, childFieldName, creationCommandText, pwa.SPAttribute.DeletedFlag);
                    using (var command = CommandProvider.CreateCommand())
                    {
                        command.CommandTimeout = COMMAND_TIMEOUT;
                        command.CommandText = clearCommandText;
                        AddReferenceParameters(command, parentHashcode, childHashcodes);
                        command.ExecuteNonQuery();
                        command.Connection.Close();
                    }
                }


            }
        }

        private static void AddReferenceParameters(IDbCommand command, string parentHashcode, List<object> childHashcodes)
        {
            command.Parameters.Add(Controller.Extensions.CreateParameter(command, "@parentHashcode", parentHashcode));
            for (int i = 0; i < childHashcodes.Count; i++)
            {
                command.Parameters.Add(Controller.Extensions.CreateParameter(command, "@child" + i, childHashcodes[i]));
            }
        }

        public void Update(object source, List<PropertyWithAttribute> pwas = null, IDbCommand command = null)
        {
            this.OnBeforeObjectUpdated?.Invoke(new StorableEventArgs
            {
                Storable = source,
            });

            var createdNewCommand = false;
            if (command == null)
            {
                command = this.CommandProvider.CreateCommand();
                createdNewCommand = true;
            }

            if (pwas == null)
            {
                pwas = GenericStorableUtils.GetPropertiesWithAttributes(source);
            }

            var classInfo = GenericStorableUtils.GetClassInfo(source.GetType());
            List<String> usedFieldNames = new List<string>();

            // The command may be shared with earlier objects, so old parameters are removed before
            // @identifier is added.
            command.Parameters.Clear();

            // Added first, so the WHERE clauses can use it even when the identifier column itself
            // is not among the changed fields.
            command.Parameters.Add(Controller.Extensions.CreateParameter(command, "@identifier", source.GetPropertyByPath(classInfo.Identifier)));
            var anyChanges = false;
            foreach (var pwa in pwas)
            {
                if (!(source is ITrackDirtyFlags) || (source as ITrackDirtyFlags).IsDirty(pwa.PropertyInfo.Name))
                {
                    if (PreparePropertyParameter(source, command, usedFieldNames, pwa))
                    {
                        anyChanges = true;
                    }
                }
            }

            if (anyChanges)
            {
                // The change date is only added when the class asks for it and the caller did not
                // already write that column.
                if (!string.IsNullOrEmpty(classInfo.ChangedDateFlag) && classInfo.UpdateChangedDate && !usedFieldNames.Contains(classInfo.ChangedDateFlag))
                {
                    usedFieldNames.Add(classInfo.ChangedDateFlag);
                    var now = DateTime.Now;
                    // Local time, sent as text in the format yyyy-MM-dd HH:mm:ss.fff.
                    command.Parameters.Add(Controller.Extensions.CreateParameter(command, "@" + classInfo.ChangedDateFlag, now.ToString("yyyy-MM-dd HH:mm:ss.fff")));
                    var changedDateField = pwas.FirstOrDefault(pwa => GenericStorableUtils.GetPropertyColumnName(pwa.PropertyInfo, pwa.SPAttribute) == classInfo.ChangedDateFlag);
                    if (changedDateField != null)
                    {
                        // The property mapped to the change-date column gets the same value, so
                        // the object matches the row.
                        source.SetPropertyByPath(changedDateField.PropertyInfo.Name, now);
                    }
                }

                StringBuilder str = new StringBuilder();

                if (anyChanges == true)
                {
                    var tableInfos = GenericStorableUtils.GetTableInfos(classInfo);
                    var tableNumbers = tableInfos.ToDictionary(table => table.ForType);
                    var fields = GenericStorableUtils.GetFieldInfos(source.GetType(), pwas);

                    foreach (var table in tableInfos)
                    {
                        IEnumerable<string> usedFieldNamesOnTable;

                        // For multi-table classes each changed field goes to the table of its
                        // declaring type; a field name without a matching field info is written to
                        // no table.
                        if (classInfo.TableType != StorableClass.DatabaseTableType.SingleTable)
                        {
                            usedFieldNamesOnTable = usedFieldNames.Where(fn => fields.FirstOrDefault(field => field.FieldName == fn)?.FromType == table.ForType);
                        }
                        else
                        {
                            // Single-table classes write every changed field to each table info.
                            usedFieldNamesOnTable = usedFieldNames;
                        }

                        if (usedFieldNamesOnTable.Any())
                        {
                            var setterValue = string.Join(",", usedFieldNamesOnTable.Select(s => "`" + s + "` = " + "@" + s));
                            // Example: "UPDATE `Derived` SET `Extra` = @Extra WHERE `BaseHashcode`
                            // = @identifier ;", falling back to the class identifier when the
                            // table has no base identifier.
                            var whereField = table.BaseIdentifier ?? classInfo.Identifier;
                            str.Append(string.Format("UPDATE `{0}` SET {1} WHERE `{2}` = @identifier ;", table.TableName, setterValue, whereField));
                        }
                    }
                }

                if (str.Length > 0)
                {
                    // All per-table statements run as one command text in a single
                    // ExecuteNonQuery.
                    command.CommandText = str.ToString();
                    this.OnUpdateCommandTextCreated?.Invoke(new StorableEventArgs
                    {
                        Storable = source,
                        CurrentCommand = command
                    });

                    var affectedRows = command.ExecuteNonQuery();

                    this.OnUpdateCommandExecuted?.Invoke(new StorableEventArgs
                    {
                        Storable = source,
                        CurrentController = this,
                        CurrentCommand = command,
                        AffectedRows = affectedRows
                    });
                }
            }

            // Collections are persisted even when no column of the object itself changed.
            StoreSubStorableCollections(source, pwas, command, false);
            StoreReferenceCollections(source, pwas, command, false);

            if (source is ITrackDirtyFlags)
            {
                (source as ITrackDirtyFlags).ClearDirtyFlags();
            }
            this.OnObjectUpdated?.Invoke(new StorableEventArgs
            {
                Storable = source,
                CurrentCommand = command,
                EventType = EventType.StorableChanged,
                ChangesDetected = anyChanges
            });

            if (createdNewCommand)
            {
                command.Connection.Close();
            }
        }

        private static bool PreparePropertyParameter(object source, IDbCommand command, List<string> usedFieldNames, PropertyWithAttribute property)
        {
            var retVal = false;
            var name = GenericStorableUtils.GetPropertyColumnName(property.PropertyInfo, property.SPAttribute);
            if (!usedFieldNames.Contains(name))
            {
                if (property.SPAttribute != null && property.SPAttribute.Type == StorableProperty.StorableType.Direct)
                {
                    if (property.PropertyInfo.PropertyType == typeof(Color))
                    {
                        usedFieldNames.Add(name);
                        command.Parameters.Add(Controller.Extensions.CreateParameter(command, "@" + name, Controller.ColorTranslator.ToHtml((Color)source.GetPropertyByPath(property.PropertyInfo.Name))));
                        retVal = true;
                    }
                    else if (property.PropertyInfo.PropertyType.IsEnum)
                    {
                        usedFieldNames.Add(name);
                        command.Parameters.Add(Controller.Extensions.CreateParameter(command, "@" + name, (int)source.GetPropertyByPath(property.PropertyInfo.Name)));
                        retVal = true;
                    }
                    else
                    {
                        usedFieldNames.Add(name);
                        command.Parameters.Add(Controller.Extensions.CreateParameter(command, "@" + name, source.GetPropertyByPath(property.PropertyInfo.Name)));
                        retVal = true;
                    }
                }
                else if (property.SPAttribute != null && property.SPAttribute.Type == StorableProperty.StorableType.Reference)
                {
                    usedFieldNames.Add(name);
                    var target = source.GetPropertyByPath(property.PropertyInfo.Name);

                    // Only the key of the referenced object is written; the referenced object
                    // itself is not saved here.
                    command.Parameters.Add(Controller.Extensions.CreateParameter(command, "@" + name, target != null ? GetIdentifier(target) : null));
                    retVal = true;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Reads the key of a referenced object. The identifier name comes from its storable class
        /// info, else from a ReferencableClass attribute, else "Hashcode", and is cached per type
        /// in IdentifierCache.
        /// </summary>
        private static object GetIdentifier(object reference)
        {
            var type = reference.GetType();
            if (IdentifierCache.ContainsKey(type))
            {
                return reference.GetPropertyByPath(IdentifierCache[type]);
            }

            ReferencableClass classInfo = GenericStorableUtils.GetClassInfo(type);
            if (classInfo == null)
            {
                classInfo = type.GetCustomAttribute<ReferencableClass>(true);
            }

            var identifier = classInfo?.Identifier ?? "Hashcode";
            IdentifierCache[type] = identifier;

            return reference.GetPropertyByPath(identifier);
        }

        /// <summary>
        /// Returns the CLR type of a type's identifier property, or string when the type carries
        /// neither class info nor a ReferencableClass attribute; the result is cached per type in
        /// TypeCache.
        /// </summary>
        private static Type GetIdentifierType(Type type)
        {
            if (TypeCache.ContainsKey(type))
            {
                return TypeCache[type];
            }

            ReferencableClass classInfo = GenericStorableUtils.GetClassInfo(type);
            if (classInfo == null)
            {
                classInfo = type.GetCustomAttribute<ReferencableClass>(true);
            }

            Type retType;
            if (classInfo != null)
            {
                retType = type.GetProperty(classInfo.Identifier).PropertyType;
            }
            else
            {
                retType = typeof(string);
            }

            TypeCache[type] = retType;
            return retType;
        }

        /// <summary>
        /// Wraps the object in a one-element list; with no command given, Delete creates and closes
        /// its own.
        /// </summary>
        public void Delete(object source, IDbCommand command = null)
        {
            this.Delete(new List<object>() { source }, command);
        }

        /// <summary>
        /// Builds one batched statement for all objects: a DELETE for classes without a deleted
        /// flag, otherwise an UPDATE setting that flag. Child collections are processed for each
        /// object before the batch runs. A missing table name or identifier throws
        /// ArgumentException before anything is executed, though children of earlier objects may
        /// already be saved. Afterwards the deleted flags are set on the objects and
        /// OnObjectDeleted fires per object.
        /// </summary>
        public void Delete(IEnumerable<object> objects, IDbCommand command = null)
        {
            if (!objects.Any())
            {
                return;
            }

            var createdNewCommand = false;
            if (command == null)
            {
                command = this.CommandProvider.CreateCommand();
                createdNewCommand = true;
            }

            var stat = new StringBuilder();
            var identifierValues = new List<object>();
            foreach (var source in objects)
            {
                StorableClass classInfo = GenericStorableUtils.GetClassInfo(source.GetType());
                var pwas = GenericStorableUtils.GetPropertiesWithAttributes(source);

                if (string.IsNullOrEmpty(classInfo.TableName))
                {
                    throw new ArgumentException("TableName");
                }
                if (string.IsNullOrEmpty(classInfo.Identifier))
                {
                    throw new ArgumentException("Identifier");
                }

                // Example: two objects, the second with a deleted flag, give "DELETE FROM `A`
                // WHERE `Hashcode`= @deleteIdentifier0;" and "UPDATE `B` SET `IsDeleted` = 1 WHERE
                // `Hashcode` = @deleteIdentifier1;".
                var identifierParameter = "@deleteIdentifier" + identifierValues.Count;
                identifierValues.Add(source.GetPropertyByPath(classInfo.Identifier));
                if (string.IsNullOrEmpty(classInfo.DeletedFlag))
                {
                    stat.AppendLine(string.Format("DELETE FROM `{0}` WHERE `{1}`= {2};", classInfo.TableName, classInfo.Identifier, identifierParameter));
                }
                else
                {
                    stat.AppendLine(string.Format("UPDATE `{0}` SET `{1}` = 1 WHERE `{2}` = {3};", classInfo.TableName, classInfo.DeletedFlag, classInfo.Identifier, identifierParameter));
                }

                // Both calls may reuse and clear the shared command, which is why the parameters
                // are only added after the loop.
                this.StoreSubStorableCollections(source, pwas, command, true);
                this.StoreReferenceCollections(source, pwas, command, true);
            }
            if (!string.IsNullOrEmpty(stat.ToString()))
            {
                // Parameters are rebuilt here because the child saves above may have left their
                // own on the command.
                command.Parameters.Clear();
                for (int i = 0; i < identifierValues.Count; i++)
                {
                    command.Parameters.Add(Controller.Extensions.CreateParameter(command, "@deleteIdentifier" + i, identifierValues[i]));
                }
                command.CommandText = stat.ToString();
                command.ExecuteNonQuery();
            }

            foreach (var source in objects)
            {
                StorableClass classInfo = GenericStorableUtils.GetClassInfo(source.GetType());
                if (!string.IsNullOrEmpty(classInfo.DeletedFlag))
                {
                    // Keeps the in-memory flag in line with the row that was just flagged.
                    GenericStorableUtils.SetPropertyByColumnName(source, classInfo.DeletedFlag, true);
                }
                this.OnObjectDeleted?.Invoke(new StorableEventArgs
                {
                    Storable = source,
                });
            }

            if (createdNewCommand)
            {
                command.Connection.Close();
            }
        }
        /// <summary>
        /// Saves one object on a new command of its own.
        /// </summary>
        public void Save(object storable)
        {
            this.Save(new List<object>() { storable }, null);
        }


        /// <summary>
        /// Sends each object to Delete (deleted flag true), Update (is-stored flag true) or Store
        /// (is-stored flag false). Class info and property list come from the first element and are
        /// used for every element, so the sequence is expected to hold one type. A self-created
        /// command wraps 10 or more objects in one transaction; 9 objects run without one.
        /// Exceptions are reported through OnStorableException and not rethrown.
        /// </summary>
        public void Save(IEnumerable<object> storables, IDbCommand command = null)
        {
            try
            {
                // A null or empty sequence, or one starting with null, writes nothing.
                if (storables == null || !storables.Any() || storables.First() == null)
                {
                    return;
                }

                var classInfo = GenericStorableUtils.GetClassInfo(storables.First().GetType());
                if (classInfo == null)
                {
                    return;
                }

                var pwas = GenericStorableUtils.GetPropertiesWithAttributes(storables.First());

                // check for command
                var disposeCommand = false;
                if (command == null)
                {
                    command = CommandProvider.CreateCommand();
                    disposeCommand = true;
                }

                IDbTransaction transaction = null;
                if (disposeCommand && storables.Count() > 9)
                {
                    transaction = command.Connection.BeginTransaction();
                    command.Transaction = transaction;
                }
                try
                {
                    foreach (var storable in storables)
                    {
                        var identifier = storable.GetPropertyByPath(classInfo.Identifier);
                        var map = GetIdentityMap(storable.GetType());
                        // Objects not yet known to their type's identity map are registered before
                        // writing, so later loads reuse them.
                        if (map != null && !map.HasKey(identifier))
                        {
                            map.Add(storable);
                        }

                        // Objects with a null identifier are skipped entirely.
                        if (identifier != null)
                        {
                            // Serialises concurrent saves that pass the same identifier instance.
                            lock (identifier)
                            {
                                var deleted = GenericStorableUtils.GetPropertyByColumnName(storable, classInfo.DeletedFlag);
                                if (deleted is bool && (bool)deleted)
                                {
                                    // Delete gets no command here, so it creates its own command
                                    // outside the transaction.
                                    this.Delete(storable);
                                }
                                else
                                {
                                    var isStoredObject = storable.GetPropertyByPath(classInfo.IsStoredFlag);
                                    // If the is-stored property is missing or not a bool, the
                                    // object is neither stored nor updated.
                                    if (isStoredObject is bool)
                                    {
                                        var updateNotStore = (bool)isStoredObject;
                                        if (updateNotStore)
                                        {
                                            this.Update(storable, pwas, command);
                                        }
                                        else
                                        {
                                            this.Store(storable, pwas, command);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // The transaction is committed only when every object was written.
                    transaction?.Commit();
                }
                catch
                {
                    transaction?.Rollback();
                    // Rethrown after rollback so the outer catch reports it through
                    // OnStorableException.
                    throw;
                }
                finally
                {
                    if (disposeCommand)
                    {
                        // Only a command created here has its connection closed; a passed command
                        // stays open for its owner.
                        command.Connection.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // Callers receive no exception; failures are only visible to OnStorableException
                // handlers.
                this.OnStorableException?.Invoke(typeof(GenericStorableController), new System.IO.ErrorEventArgs(ex));
            }
        }

        /// <summary>
        /// Runs Save on the thread pool; since Save reports its own exceptions, the task only
        /// faults if an event handler throws.
        /// </summary>
        public Task SaveAsync(IEnumerable<object> storables)
        {
            return Task.Run(() => { this.Save(storables, null); });
        }
    }
}
