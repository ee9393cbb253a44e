/*
 * Refills the in-memory collections of DataCollection from the database and finds records in them.
 * Reload and ReloadDefinitions clear a StorableDictionary and fill it again, either through
 * GenericStorableController.LoadAll with an SQL filter on the table alias c0 or through a named
 * stored procedure whose rows a per-type read action turns into records. Lookups for records that
 * are not held in memory work in two steps: QueryHashcodes collects matching hashcodes, in chunks
 * of at most 500 parameters, and LoadByHashcodes then loads those records. GetCollectionsWithType
 * uses reflection over the instance fields so that GetStorableFromSync and Remove can find the
 * collections that fit a record's type. History is read in pages, with the running offset kept in
 * _historyLoaded.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Controller;
using IxriNo.Core.Storing.Models;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using IxriNo.DataWarehouse.Models.Synchronizing;
using IxriNo.DataWarehouse.Models.Translation;

namespace IxriNo.DataWarehouse
{
    public partial class DataCollection
    {
        #region Loading

        /// <summary>
        /// Number of history entries LoadMoreHistory reads per call.
        /// </summary>
        const int HISTORY_PAGE_SIZE = 1000;

        /// <summary>
        /// Number of history entries read so far by LoadMoreHistory.
        /// </summary>
        int _historyLoaded;

        /// <summary>
        /// The collections of this instance with the storable type each one holds.
        /// </summary>
        private IEnumerable<Tuple<Type, IIdentityMap>> GetCollectionsWithType()
        {
            // Only fields declared on DataCollection itself are scanned, public and non-public;
            // GetFields on this type does not return fields added by a derived class.
            foreach (var field in typeof(DataCollection).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                var identityMap = field.GetValue(this) as IIdentityMap;
                // Null fields and fields that hold something other than an IIdentityMap are
                // skipped, so a collection that has not been created yet is left out.
                if (identityMap == null)
                {
                    continue;
                }
                // Walks from the declared field type up through its base types until it reaches
                // the closed StorableDictionary<T>. A field whose type derives from
                // StorableDictionary<Crew> therefore yields Crew, and the break means each field
                // gives at most one tuple.
                for (var type = field.FieldType; type != null; type = type.BaseType)
                {
                    if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(StorableDictionary<>))
                    {
                        yield return Tuple.Create(type.GetGenericArguments()[0], identityMap);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The column a storable property of the type is kept in.
        /// </summary>
        private static string ColumnName(Type type, string propertyName)
        {
            // First throws InvalidOperationException when the type has no storable property with
            // that name. The column comes from the property's storing attribute, so the filters
            // follow the mapping rather than the property name.
            var property = GenericStorableUtils.GetPropertiesWithAttributes(type).First(p => p.PropertyInfo.Name == propertyName);
            return GenericStorableUtils.GetPropertyColumnName(property.PropertyInfo, property.SPAttribute);
        }

        /// <summary>
        /// The start of a query for the hashcodes of the stored, not deleted records of the type.
        /// </summary>
        private static string SelectHashcodes(Type type)
        {
            var classInfo = GenericStorableUtils.GetClassInfo(type);
            // With no Identifier, table T and deleted flag D this gives SELECT `Hashcode` AS
            // Hashcode FROM `T` WHERE `D` = 0, and callers append " AND ..." conditions to it. The
            // alias keeps the column name that QueryHashcodes reads, even when Identifier names
            // another column.
            return "SELECT `" + (classInfo.Identifier ?? "Hashcode") + "` AS Hashcode FROM `" + classInfo.TableName + "` WHERE `" + classInfo.DeletedFlag + "` = 0";
        }

        /// <summary>
        /// Empties the collection and fills it again with the stored records that pass the
        /// filter.
        /// </summary>
        private void Reload<T>(StorableDictionary<T> collection, string sqlFilter = null) where T : class, IStorableBase
        {
            // The collection is cleared before loading, so if LoadAll throws, the collection is
            // left empty or only partly filled. Each result is added through the non-generic
            // IIdentityMap interface.
            collection.Clear();
            foreach (var storable in GenericStorableController.LoadAll(typeof(T), null, sqlFilter))
            {
                ((IIdentityMap)collection).Add(storable);
            }
        }

        /// <summary>
        /// The hashcodes the query returns in its column "Hashcode".
        /// </summary>
        private List<string> QueryHashcodes(string commandText, params Tuple<string, object>[] parameters)
        {
            var hashcodes = new List<string>();
            // The command gets its parameters and runs inside the callback passed to
            // QueueDbCommand. The returned list holds whatever that callback had read by the time
            // QueueDbCommand returned.
            Client.QueueDbCommand(commandText, command =>
            {
                foreach (var parameter in parameters)
                {
                    command.Parameters.Add(Client.CreateParameter(parameter.Item1, parameter.Item2));
                }
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Each row adds one entry, repeats included; LoadByHashcodes later drops
                        // empty values and duplicates.
                        hashcodes.Add(ReaderConversion.ToString(reader, "Hashcode"));
                    }
                }
            });
            return hashcodes;
        }

        /// <summary>
        /// Loads the stored records with the hashcodes (through the identity map of the type).
        /// </summary>
        private List<T> LoadByHashcodes<T>(IEnumerable<string> hashcodes) where T : class, IStorableBase, new()
        {
            // Null or empty hashcodes and repeats are dropped. When nothing is left, an empty list
            // is returned and no query is run.
            var list = hashcodes.Where(hashcode => !string.IsNullOrEmpty(hashcode)).Distinct().ToList();
            if (list.Count == 0)
            {
                return new List<T>();
            }
            // Each hashcode becomes a quoted literal with its backslashes and single quotes
            // doubled. For example, a and b'c give c0.Hashcode IN ('a','b''c'). OfType<T> keeps
            // only the results of type T.
            var filter = "c0.Hashcode IN ('" + string.Join("','", list.Select(hashcode => hashcode.Replace("\\", "\\\\").Replace("'", "''"))) + "')";
            return GenericStorableController.LoadAll(typeof(T), null, filter).OfType<T>().ToList();
        }

        /// <summary>
        /// Runs the named statement and returns one record per row, read by the read action and
        /// marked as stored and loaded.
        /// </summary>
        private List<T> LoadDefinitions<T>(string procedureName, Func<T> create, Action<T, IDataReader> read, params Tuple<string, object>[] parameters) where T : IStorableBase
        {
            var result = new List<T>();
            Client.QueueDbStoredProcCommand(procedureName, command =>
            {
                foreach (var parameter in parameters)
                {
                    command.Parameters.Add(Client.CreateParameter(parameter.Item1, parameter.Item2));
                }
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // create builds an empty record and read fills it from the current row of
                        // the reader.
                        var storable = create();
                        read(storable, reader);
                        // The flags are set after read, so any change marking that read caused is
                        // reset, and the record counts as stored and loaded, just as one from the
                        // GenericStorableController would.
                        storable.IsStored = true;
                        storable.IsLoaded = true;
                        storable.HasChanged = false;
                        result.Add(storable);
                    }
                }
            });
            return result;
        }

        /// <summary>
        /// Empties the collection and fills it with the records of the named statement.
        /// </summary>
        private void ReloadDefinitions<T>(StorableDictionary<T> collection, string procedureName, Func<T> create, Action<T, IDataReader> read) where T : class, IStorableBase
        {
            // Loading comes before Clear, so if the statement throws, the collection keeps its old
            // content. Reload works the other way and clears first.
            var loaded = LoadDefinitions(procedureName, create, read);
            collection.Clear();
            collection.AddRange(loaded);
        }

        #endregion

        #region Persons

        /// <summary>
        /// Loads every person: customers, suppliers, crew and users into their collections, all of
        /// them (and the persons of no type) into AllPersons.
        /// </summary>
        public void GetAllPersons()
        {
            // PersonType is resolved to its mapped column so that the filter below uses the column
            // name as it is stored.
            string personType = ColumnName(typeof(Person), nameof(Person.PersonType));
            // Produces c0.`<column>` = n, where n is the type's NumericValue. With a NumericValue
            // of 1 the filter ends in = 1; the invariant culture keeps the number free of
            // separators.
            string Filter(PersonType type) => "c0.`" + personType + "` = " + type.NumericValue.ToString(CultureInfo.InvariantCulture);

            // AllPersons is emptied here and filled only by the two loops below, not by the typed
            // reloads themselves.
            AllPersons.Clear();
            Reload(PersonCustomer, Filter(PersonType.Customer));
            Reload(PersonSupplier, Filter(PersonType.Supplier));
            Reload(PersonCrew, Filter(PersonType.Crew));
            Reload(PersonUser, Filter(PersonType.User));
            // The bulk loads run after the reloads because they work on the crew and user records
            // just read; each one receives a list copy of its collection.
            Crew.BulkLoadCrewDefinitions(Client, PersonCrew.ToList());
            IxriNo.DataWarehouse.Models.Storable.PersonUser.BulkLoadDefinitionUser(Client, PersonUser.ToList());
            IxriNo.DataWarehouse.Models.Storable.PersonUser.BulkLoadGroups(Client, PersonUser.ToList());

            // A person met as a reference while loading was read as a plain Person; the record
            // of its type takes its place.
            foreach (var person in PersonCustomer.Cast<Person>().Concat(PersonSupplier).Concat(PersonCrew).Concat(PersonUser).ToList())
            {
                // Whenever AllPersons does not hold this very object under its hashcode, that
                // entry is removed and the typed record is added. Afterwards AllPersons shares its
                // instances with the four typed collections.
                if (AllPersons[person.Hashcode] != person)
                {
                    AllPersons.Remove(person.Hashcode);
                    AllPersons.Add(person);
                }
            }
            // Persons of no type belong to no typed collection and go only into AllPersons.
            foreach (var person in GenericStorableController.LoadAll(typeof(Person), null, Filter(PersonType.Undefined)).OfType<Person>())
            {
                AllPersons.AddUnique(person);
            }
        }

        /// <summary>
        /// Adds the person to AllPersons and to the collection of its type (the given one, else
        /// its own).
        /// </summary>
        public void AddPersonToCollection(Person person, PersonType personType = null)
        {
            // A null person is ignored.
            if (person == null)
            {
                return;
            }
            AllPersons.AddUnique(person);
            // An explicit personType overrides the person's own type. The person joins a typed
            // collection only when its runtime class matches too, so a plain Person passed with
            // PersonType.Customer ends up in AllPersons only.
            var type = personType ?? person.PersonType;
            if (type == PersonType.Customer && person is Customer customer)
            {
                PersonCustomer.AddUnique(customer);
            }
            else if (type == PersonType.Supplier && person is Supplier supplier)
            {
                PersonSupplier.AddUnique(supplier);
            }
            else if (type == PersonType.Crew && person is Crew crew)
            {
                PersonCrew.AddUnique(crew);
            }
            else if (type == PersonType.User && person is IxriNo.DataWarehouse.Models.Storable.PersonUser user)
            {
                PersonUser.AddUnique(user);
            }
        }

        #endregion

        #region Collections read through named statements

        /// <summary>
        /// Loads the collections whose records are read through named statements instead of the
        /// GenericStorableController (languages, templates, rental scales, properties and the
        /// like).
        /// </summary>
        public void LoadDefinitionCollections()
        {
            GetAllLanguages();
            GetAllLanguageItems();
            GetAllNewsletterBlacklistEntries();
            // Each call passes a factory that builds an empty record for this configuration and
            // client, and a read action that hands the row to the type's DefinitionReadDataReader.
            ReloadDefinitions(PropertyGroups, "SYS_PROPERTY_GROUP_GET_ALL_DEFINITIONS",
                () => new PropertyGroup(Configuration, Client), (group, reader) => PropertyGroup.DefinitionReadDataReader(Configuration, Client, group, reader));
            ReloadDefinitions(Properties, "SYS_PROPERTY_GET_ALL_DEFINITIONS",
                () => new IxriNo.DataWarehouse.Models.Storable.Generic.Property(Configuration, Client), (property, reader) => IxriNo.DataWarehouse.Models.Storable.Generic.Property.DefinitionReadDataReader(Configuration, Client, property, reader));
            ReloadDefinitions(Expenditures, "PUBLIC_EXPENDITURE_GET_ALL_DEFINITIONS",
                () => new Expenditure(Configuration, Client), (expenditure, reader) => Expenditure.DefinitionReadDataReader(Configuration, Client, expenditure, reader));
            ReloadDefinitions(SettingsReminderSettings, "PUBLIC_SETTINGSREMINDERSETTINGS_GET_ALL_DEFINITIONS",
                () => new SettingsReminderSettings(), (settings, reader) => IxriNo.DataWarehouse.Models.Storable.SettingsReminderSettings.DefinitionReadDataReader(Configuration, Client, settings, reader));
            ReloadDefinitions(TransportExportSettingsTemplates, "PUBLIC_TRANSPORTEXPORTSETTINGSTEMPLATES_GET_ALL_DEFINITIONS",
                () => new TransportExportSettingsTemplate(Configuration, Client), (template, reader) => TransportExportSettingsTemplate.DefinitionReadDataReader(Configuration, Client, template, reader));
            ReloadDefinitions(NewsletterCampaigns, "PUBLIC_NEWSLETTERCAMPAIGN_GET_ALL_DEFINITIONS",
                () => new NewsletterCampaign(Configuration, Client), (campaign, reader) => NewsletterCampaign.DefinitionReadDataReader(Configuration, Client, campaign, reader));
            ReloadDefinitions(Supplies, "PUBLIC_SUPPLY_GET_ALL_DEFINITIONS",
                () => new Supply(Configuration, Client), (supply, reader) => Supply.DefinitionReadDataReader(Configuration, Client, supply, reader));

            // Rental scales are loaded one by one, with their day factors.
            ReloadDefinitions(RentalScales, "PUBLIC_RENTALSCALE_GET_ALL_DEFINITIONS",
                () => new RentalScale(Configuration, Client), (rentalScale, reader) => RentalScale.DefinitionReadDataReader(Configuration, Client, rentalScale, reader));
            // The loop runs over a list copy of the collection, and each rental scale runs its own
            // Load after the collection has been filled.
            foreach (var rentalScale in RentalScales.ToList())
            {
                rentalScale.Load();
            }

            ReloadDefinitions(Templates, "PUBLIC_TEMPLATE_GET_ALL_DEFINITIONS",
                () => new Template(Configuration, Client), (template, reader) => Template.DefinitionReadDataReader(Configuration, Client, template, reader));
            // Cross tables and columns are loaded for all templates at once, after the templates
            // are in the collection.
            Template.BulkLoadTemplateCrossTables(Client, Templates.ToList());
            TemplateColumn.LoadTemplateColumnsForTemplates(Configuration, Client, Templates.ToList());
        }

        /// <summary>
        /// Reads the user interface languages again.
        /// </summary>
        public void GetAllLanguages()
        {
            // The constructor also calls this before LoadSettings and logs any exception it
            // throws.
            ReloadDefinitions(Languages, "PUBLIC_LANGUAGE_GET_ALL_DEFINITIONS",
                () => new TranslationCollection(), (language, reader) => TranslationCollection.DefinitionReadDataReader(Configuration, Client, language, reader));
        }

        /// <summary>
        /// Reads the translated texts of all languages again.
        /// </summary>
        public void GetAllLanguageItems()
        {
            ReloadDefinitions(LanguageItems, "PUBLIC_LANGUAGEITEM_GET_ALL_DEFINITIONS",
                () => new LanguageItem(Configuration, Client), (item, reader) => LanguageItem.DefinitionReadDataReader(Configuration, Client, item, reader));
        }

        public void GetAllNewsletterBlacklistEntries()
        {
            ReloadDefinitions(NewsletterBlacklist, "PUBLIC_NEWSLETTER_BLACKLIST_ENTRY_GET_ALL_DEFINITIONS",
                () => new NewsletterBlacklistEntry(Configuration, Client), (entry, reader) => NewsletterBlacklistEntry.DefinitionReadDataReader(Configuration, Client, entry, reader));
        }

        #endregion

        #region Collections read again on demand

        /// <summary>
        /// Without a filter, every stored, not deleted tour replaces the collection's content; the
        /// other parameterless reloads below work the same way for their types.
        /// </summary>
        public void GetAllTours()
        {
            Reload(Tours);
        }

        public void GetAllTourDestinations()
        {
            Reload(TourDestinations);
        }

        /// <summary>
        /// Reads the inventories again; archived ones only with includeArchived.
        /// </summary>
        public void GetAllInventories(bool includeArchived = false)
        {
            // By default the filter is c0.`<IsArchived column>` = 0; with includeArchived the
            // filter is null and every inventory is read.
            Reload(Inventories, includeArchived ? null : "c0.`" + ColumnName(typeof(Inventory), nameof(Inventory.IsArchived)) + "` = 0");
        }

        public void GetAllCashRegisterEntries()
        {
            Reload(CashRegisterEntries);
        }

        public void GetAllExchangeRates()
        {
            Reload(ExchangeRates);
        }

        public void GetAllWarehouseStoragePlaceArticles()
        {
            Reload(WarehouseStoragePlaceArticles);
        }

        #endregion

        #region Processes

        /// <summary>
        /// Loads the processes that pass the filter (all processes not archived, or all when
        /// archived processes are included, without one) into Processes; processes held already
        /// are read again. The hashcodes of the loaded processes are added to loadedHashcodes.
        /// </summary>
        public void AppendProcesses(string theWhere = null, List<string> loadedHashcodes = null, LoadingOptions loadingOptions = null)
        {
            // A blank filter becomes the not-archived filter unless archived processes are already
            // included. In that case a blank filter is passed as null and every process is loaded.
            if (string.IsNullOrWhiteSpace(theWhere) && !ProcessesIncludeArchived)
            {
                theWhere = "c0.`" + ColumnName(typeof(Process), nameof(Process.IsArchived)) + "` = 0";
            }
            foreach (var process in GenericStorableController.LoadAll(typeof(Process), loadingOptions, string.IsNullOrWhiteSpace(theWhere) ? null : theWhere).OfType<Process>())
            {
                Processes.AddUnique(process);
                // The Contains check keeps loadedHashcodes free of repeats, including hashcodes
                // the caller put there before.
                if (loadedHashcodes != null && !loadedHashcodes.Contains(process.Hashcode))
                {
                    loadedHashcodes.Add(process.Hashcode);
                }
            }
        }

        /// <summary>
        /// Loads the archived processes too; from then on Processes includes archived ones.
        /// </summary>
        public void AppendArchivedProcesses()
        {
            // The flag is set only after loading, so later AppendProcesses calls without a filter
            // no longer exclude archived processes.
            AppendProcesses("c0.`" + ColumnName(typeof(Process), nameof(Process.IsArchived)) + "` = 1");
            ProcessesIncludeArchived = true;
        }

        #endregion

        #region History

        private History NewHistory()
        {
            // Without settings, new history records are created with history enabled.
            return new History(Configuration, Client, IxriNoSettings != null ? IxriNoSettings.EnableHistory : true);
        }

        /// <summary>
        /// Reads the next HISTORY_PAGE_SIZE history entries, newest first, into History.
        /// </summary>
        public void LoadMoreHistory()
        {
            // @offset is the number of entries read so far and @count is the page size; after two
            // full pages the third call asks from offset 2000.
            var entries = LoadDefinitions("PUBLIC_HISTORY_GET_DEFINITIONS", NewHistory,
                (history, reader) => IxriNo.DataWarehouse.Models.Storable.History.DefinitionReadDataReader(Configuration, Client, history, reader),
                Tuple.Create<string, object>("@offset", _historyLoaded),
                Tuple.Create<string, object>("@count", HISTORY_PAGE_SIZE));
            // The offset grows by the number of rows actually returned, so once the history is
            // exhausted, further calls return nothing and the offset stays put.
            _historyLoaded += entries.Count;
            foreach (var entry in entries)
            {
                // Each entry receives a list copy of the current users; entries already held under
                // the same hashcode are handled by History.AddUnique.
                entry.AugmentPersonUser(PersonUser.ToList());
                History.AddUnique(entry);
            }
        }

        /// <summary>
        /// Reads every history entry in which the object takes part into History.
        /// </summary>
        public void GetAllHistoryForObject(string hashcode, HistoryParticipatorType participatorType)
        {
            var entries = LoadDefinitions("PUBLIC_HISTORY_GET_DEFINITIONS_FOR_OBJECT", NewHistory,
                (history, reader) => IxriNo.DataWarehouse.Models.Storable.History.DefinitionReadDataReader(Configuration, Client, history, reader),
                Tuple.Create<string, object>("@hashcode", hashcode),
                Tuple.Create<string, object>("@type", participatorType?.NumericValue ?? 0));
            foreach (var entry in entries)
            {
                entry.AugmentPersonUser(PersonUser.ToList());
                History.AddUnique(entry);
            }
        }

        public void CreateHistoryCreated(HistoryParticipatorType historyParticipatorType, IStorableBase theObject)
        {
            HistoryHandlerController.CreateHistoryCreated(this, historyParticipatorType, theObject);
        }

        public void CreateHistoryEdited(HistoryParticipatorType historyParticipatorType, IStorableBase theObject)
        {
            HistoryHandlerController.CreateHistoryEdited(this, historyParticipatorType, theObject);
        }

        public void CreateHistoryDuplicated(HistoryParticipatorType historyParticipatorType, IStorableBase sourceObject, IStorableBase targetObject)
        {
            HistoryHandlerController.CreateHistoryDuplicated(this, historyParticipatorType, sourceObject, targetObject);
        }

        #endregion

        #region Records read from the database only

        /// <summary>
        /// The device checks of the articles, by article.
        /// </summary>
        public ILookup<ArticleInstance, DeviceCheckArticle> GetDeviceCheckArticlesForArticles(List<ArticleInstance> articles)
        {
            // The filter column is the one that stores the reference to the article instance.
            var column = ColumnName(typeof(DeviceCheckArticle), nameof(DeviceCheckArticle.ArticleInstance));
            var hashcodes = new List<string>();
            // Null articles are skipped and hashcodes are deduplicated. They are sent in chunks of
            // 500, so each query carries at most 500 parameters, named @article0 to @article499.
            foreach (var chunk in articles.Where(article => article != null).Select(article => article.Hashcode).Distinct().Chunk(500))
            {
                // Parameter names start again at 0 in every chunk because each chunk is run as its
                // own command.
                var names = chunk.Select((hashcode, i) => "@article" + i).ToList();
                hashcodes.AddRange(QueryHashcodes(SelectHashcodes(typeof(DeviceCheckArticle)) + " AND `" + column + "` IN (" + string.Join(",", names) + ")",
                    chunk.Select((hashcode, i) => Tuple.Create<string, object>(names[i], hashcode)).ToArray()));
            }
            // Maps each hashcode to the first caller article that has it, so duplicate article
            // objects share one key in the lookup.
            var byHashcode = articles.Where(article => article != null).GroupBy(article => article.Hashcode).ToDictionary(group => group.Key, group => group.First());
            // Loaded checks with no article, or with an article that is not among the inputs, are
            // dropped. The lookup is keyed by the caller's article objects, not by the references
            // on the loaded checks.
            return LoadByHashcodes<DeviceCheckArticle>(hashcodes)
                .Where(dca => dca.ArticleInstance != null && byHashcode.ContainsKey(dca.ArticleInstance.Hashcode))
                .ToLookup(dca => byHashcode[dca.ArticleInstance.Hashcode]);
        }

        /// <summary>
        /// The device checked articles of the protocols.
        /// </summary>
        public List<DeviceCheckArticle> GetDeviceCheckArticlesForProtocol(List<DeviceCheckProtocol> protocols)
        {
            var column = ColumnName(typeof(DeviceCheckArticle), nameof(DeviceCheckArticle.DeviceCheckProtocol));
            var hashcodes = new List<string>();
            // Same chunking as for articles: null protocols dropped, hashcodes deduplicated, at
            // most 500 parameters per query.
            foreach (var chunk in protocols.Where(protocol => protocol != null).Select(protocol => protocol.Hashcode).Distinct().Chunk(500))
            {
                var names = chunk.Select((hashcode, i) => "@protocol" + i).ToList();
                hashcodes.AddRange(QueryHashcodes(SelectHashcodes(typeof(DeviceCheckArticle)) + " AND `" + column + "` IN (" + string.Join(",", names) + ")",
                    chunk.Select((hashcode, i) => Tuple.Create<string, object>(names[i], hashcode)).ToArray()));
            }
            return LoadByHashcodes<DeviceCheckArticle>(hashcodes);
        }

        /// <summary>
        /// The recorded property values of the device checked articles.
        /// </summary>
        public List<DeviceCheckTemplatePropertyValue> LoadDeviceCheckTemplatePropertyValuesForDeviceCheckArticles(List<DeviceCheckArticle> deviceCheckArticles)
        {
            var column = ColumnName(typeof(DeviceCheckTemplatePropertyValue), nameof(DeviceCheckTemplatePropertyValue.DeviceCheckProtocolArticleHashcode));
            var hashcodes = new List<string>();
            // The values are found through the column that holds the checked article's hashcode,
            // chunked in the same way.
            foreach (var chunk in deviceCheckArticles.Where(dca => dca != null).Select(dca => dca.Hashcode).Distinct().Chunk(500))
            {
                var names = chunk.Select((hashcode, i) => "@article" + i).ToList();
                hashcodes.AddRange(QueryHashcodes(SelectHashcodes(typeof(DeviceCheckTemplatePropertyValue)) + " AND `" + column + "` IN (" + string.Join(",", names) + ")",
                    chunk.Select((hashcode, i) => Tuple.Create<string, object>(names[i], hashcode)).ToArray()));
            }
            return LoadByHashcodes<DeviceCheckTemplatePropertyValue>(hashcodes);
        }

        /// <summary>
        /// The calendar entries written for the process.
        /// </summary>
        public List<CalendarEntry> GetCalendarEntriesForProcess(string processHashcode)
        {
            var column = ColumnName(typeof(CalendarEntry), nameof(CalendarEntry.Process));
            // A single parameterized query; a null or unknown process hashcode returns an empty
            // list.
            var hashcodes = QueryHashcodes(SelectHashcodes(typeof(CalendarEntry)) + " AND `" + column + "` = @processHashcode",
                Tuple.Create<string, object>("@processHashcode", processHashcode));
            return LoadByHashcodes<CalendarEntry>(hashcodes);
        }

        /// <summary>
        /// Deletes the calendar entries written for the process.
        /// </summary>
        public void DeleteCalendarEntriesForProcess(string processHashcode)
        {
            var entries = GetCalendarEntriesForProcess(processHashcode);
            // Delete is called only when entries were found.
            if (entries.Count > 0)
            {
                GenericStorableController.Delete(entries);
            }
        }

        /// <summary>
        /// The template columns of the templates of the owner type.
        /// </summary>
        public List<TemplateColumn> GetTemplateColumnsForOwner(OwnerType ownerType)
        {
            // Uses the templates already in memory, with no database access; templates whose
            // columns are null are skipped.
            return Templates.Where(template => template.OwnerType == ownerType && template.TemplateColumns != null)
                .SelectMany(template => template.TemplateColumns).ToList();
        }

        #endregion

        #region Collections by type

        /// <summary>
        /// The record of the synchronize log entry, if a collection for its type holds it.
        /// </summary>
        public IStorableBase GetStorableFromSync(SynchronizingLog log)
        {
            // Both the type and the hashcode are needed to find a collection entry.
            if (log?.Object == null || string.IsNullOrEmpty(log.Hashcode))
            {
                return null;
            }
            // Picks the collections whose element type is the log's type or one of its bases.
            // Because OrderBy is stable, the exact type comes first: for a Crew log, a Crew
            // collection is tried before one of Person.
            var collections = GetCollectionsWithType().Where(collection => collection.Item1.IsAssignableFrom(log.Object))
                .OrderBy(collection => collection.Item1 == log.Object ? 0 : 1);
            foreach (var collection in collections)
            {
                if (collection.Item2.Get(log.Hashcode) is IStorableBase storable)
                {
                    return storable;
                }
            }
            return null;
        }

        /// <summary>
        /// Takes the record out of every collection that holds it. Returns true when one did.
        /// </summary>
        public bool Remove(IStorableBase storable)
        {
            if (storable == null)
            {
                return false;
            }
            var removed = false;
            // Every collection whose element type fits the record's runtime type is checked, so a
            // Crew is looked for in collections of Crew and also of Person.
            foreach (var collection in GetCollectionsWithType().Where(collection => collection.Item1.IsInstanceOfType(storable)))
            {
                if (storable.Hashcode != null && collection.Item2.HasKey(storable.Hashcode))
                {
                    // The collection's public Remove(object) method is found and called through
                    // reflection on its runtime type.
                    collection.Item2.GetType().GetMethod("Remove", new[] { typeof(object) }).Invoke(collection.Item2, new object[] { storable });
                    removed = true;
                }
            }
            return removed;
        }

        /// <summary>
        /// Files every record of the list through AddUnique.
        /// </summary>
        public void AddUniqueRange(IEnumerable<IStorableBase> storables)
        {
            // Each record is passed to AddUnique in turn, in the order the sequence gives them.
            foreach (var storable in storables)
            {
                AddUnique(storable);
            }
        }

        #endregion
    }
}
