/*
 * Keeps a shared synchronizinglog table and the local DataCollection in step across clients. It
 * writes log entries when storables are locked, opened, created, edited or deleted, and answers
 * whether an object is locked or open and by whom. It also reads back entries newer than a given
 * id and applies them to the collection by reloading, removing or logging out. In the log, types
 * are stored as upper-cased class names and mapped back to Type objects through a cache built
 * lazily from the loaded assemblies. LOCK and OPEN entries go straight to stored procedures, other
 * actions are buffered in a list held by SynchronizingProcessor, and bulk inserts run in batches
 * of 100 rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Windows.Threading;

using DatabaseApi.Adapter;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Synchronizing;
using IxriNo.Core.Storing.Controller;
using System.Data;

using IxriNo.DataWarehouse.Interfaces;
using IxriNo.Core.Storing;
using System.Linq.Expressions;
using IxriNo.Core.Synchronization.Interfaces;

namespace IxriNo.DataWarehouse.Controller.Synchronizing
{
    /// <summary>
    /// Most instance methods go through _dataCollection for the database client, the configured
    /// user and the collection itself; the static overloads near the end build a new instance for
    /// each call.
    /// </summary>
    public class SynchronizingLogDataAccessObject
    {
        /// <summary>
        /// When set, GetChangedItems calls SYNCHRONIZING_GET_CHANGES_DEBUG instead of
        /// SYNCHRONIZING_GET_CHANGES.
        /// </summary>
        public static bool TESTMODE = false;


        /// <summary>
        /// Action strings written into the Action column of synchronizinglog; LoadDefinition
        /// compares the read entry against NEW and EDIT, and CreateSynchronizingLog sends LOCK and
        /// OPEN directly while buffering the rest.
        /// </summary>
        public const String SYNCHRONIZING_ACTION_NEW = "NEW";
        public const String SYNCHRONIZING_ACTION_EDIT = "EDIT";
        public const String SYNCHRONIZING_ACTION_DELETE = "DELETE";
        public const String SYNCHRONIZING_ACTION_LOCK = "LOCK";
        public const String SYNCHRONIZING_ACTION_OPEN = "OPEN";
        public const String SYNCHRONIZING_ACTION_LOGOUT = "LOGOUT";

        public static int StartUpLastSyncLogId;
        private DataCollection _dataCollection;

        /// <summary>
        /// Filled once by SyncableTypesCache and never rebuilt; GetType(string) searches it in
        /// insertion order.
        /// </summary>
        private static List<Type> _syncableTypeCache;

        public bool LOCK_ME;
        /// <summary>
        /// Shared by every instance and reused by LoadDefinition for generic storables until its
        /// connection is missing or no longer open.
        /// </summary>
        public static IDbCommand CurrentCommand;

        /// <summary>
        /// Lazily collects every non-interface type assignable to ISyncable or IStorableBase from
        /// the loaded assemblies whose names are not excluded below.
        /// </summary>
        public static List<Type> SyncableTypesCache
        {
            get
            {
                // The list is assigned before scanning, so if scanning fails part way the partial
                // list is kept and later calls return it unchanged.
                if (_syncableTypeCache == null)
                {
                    _syncableTypeCache = new List<Type>();
                    try
                    {
                        try
                        {
                            // Filters out framework assemblies by name prefix or exact name, so
                            // only application and third-party assemblies are scanned.
                            var t = AppDomain.CurrentDomain.GetAssemblies()
                                .Where(a => !a.GetName().Name.StartsWith("System", StringComparison.OrdinalIgnoreCase)
                                && !a.GetName().Name.StartsWith("Microsoft", StringComparison.OrdinalIgnoreCase)
                                && a.GetName().Name != "mscorlib"
                                && a.GetName().Name != "netstandard"
                                && a.GetName().Name != "PdfMetamorphosis");

                            foreach (Assembly asm in t)
                            {
                                try
                                {
                                    foreach (var type in asm.GetLoadableTypes())
                                    {
                                        if (!type.IsInterface)
                                        {
                                            // A type counts when it implements either interface;
                                            // abstract classes are included because only
                                            // interfaces are excluded.
                                            if (typeof(ISyncable).IsAssignableFrom(type) || typeof(IStorableBase).IsAssignableFrom(type))
                                            {
                                                _syncableTypeCache.Add(type);
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A failing assembly is logged and skipped so the remaining
                                    // assemblies are still scanned; without a current
                                    // DataCollection the error is dropped silently.
                                    if (DataCollection.CurrentInstance != null)
                                    {
                                        new ExceptionLog("SyncableTypesCache InnerException bei \n" + asm.FullName + "\n" + asm.Location + "\n" + ex.ToString(), DataCollection.CurrentInstance.Configuration.LogPath);
                                        // For a ReflectionTypeLoadException each loader exception
                                        // is logged on its own line, since the outer message does
                                        // not name the failing types.
                                        if (ex is ReflectionTypeLoadException)
                                        {
                                            foreach (var lex in (ex as ReflectionTypeLoadException).LoaderExceptions)
                                            {
                                                new ExceptionLog(lex.Message, DataCollection.CurrentInstance.Configuration.LogPath);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        catch (Exception ex)
                        {
                            if (DataCollection.CurrentInstance != null)
                            {
                                new ExceptionLog("SyncableTypesCache Exception \n" + ex.ToString(), DataCollection.CurrentInstance.Configuration.LogPath);
                                if (ex is ReflectionTypeLoadException)
                                {
                                    foreach (var lex in (ex as ReflectionTypeLoadException).LoaderExceptions)
                                    {
                                        new ExceptionLog(lex.Message, DataCollection.CurrentInstance.Configuration.LogPath);
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }

                // An empty list is returned when nothing matched or the outer scan failed, never
                // null.
                return _syncableTypeCache;
            }
        }


        public SynchronizingLogDataAccessObject(DataCollection dataCollection)
        {
            this._dataCollection = dataCollection;
        }

        public static DateTime GetServerTime(DataCollection dataCollection)
        {
            return GetServerTime(dataCollection.Client);
        }

        public static int GetMaxId(DataCollection dataCollection)
        {
            return GetMaxId(dataCollection.Client);
        }

        /// <summary>
        /// Reads the MaxId column inside the stored procedure callback; if several rows come back
        /// the last one wins, and 0 is returned when no row has set a value.
        /// </summary>
        public static int GetMaxId(Database client)
        {
            int maxId = 0;

            client.QueueDbStoredProcCommand("SYNCHRONIZING_GET_MAX_ID", (command) =>
            {
                using (var reader = command.ExecuteReader())
                    while (reader.Read())
                    {
                        maxId = reader.ToInt32("MaxId");
                    }
            });


            return maxId;
        }

        /// <summary>
        /// Same pattern as GetMaxId: the Time column of the last row read is returned, or
        /// DateTime.MinValue if no row set it.
        /// </summary>
        public static DateTime GetServerTime(Database client)
        {
            DateTime serverTime = DateTime.MinValue;

            client.QueueDbStoredProcCommand("SYNCHRONIZING_GET_SERVER_TIME", (command) =>
            {
                using (var reader = command.ExecuteReader())
                    while (reader.Read())
                    {
                        serverTime = reader.ToDateTime("Time");
                    }
            });


            return serverTime;
        }


        /// <summary>
        /// Reads log entries after the given id for the configured user and returns them in the
        /// order the rows arrive, so callers can replay them in sequence.
        /// </summary>
        public Queue<SynchronizingLog> GetChangedItems(int id)
        {
            Queue<SynchronizingLog> items = new Queue<SynchronizingLog>();


            // The configured user is sent with the last id so the stored procedure can filter by
            // user.
            _dataCollection.Client.QueueDbStoredProcCommand(TESTMODE ? "SYNCHRONIZING_GET_CHANGES_DEBUG" : "SYNCHRONIZING_GET_CHANGES", command =>
            {

                command.Parameters.Add(_dataCollection.Client.CreateParameter("@lastId", id));
                command.Parameters.Add(_dataCollection.Client.CreateParameter("@user", _dataCollection.Configuration.User));

                try
                {
                    using (var reader = command.ExecuteReader())
                        while (reader.Read())
                        {
                            var log = new SynchronizingLog();

                            log.Hashcode = reader.ToString("Hashcode");
                            log.Id = reader.ToInt32("Id");
                            // Object holds the Type found by name in SyncableTypesCache, or null
                            // when the stored name matches no cached type.
                            log.Object = GetType(reader.ToString("Object"));
                            log.Action = reader.ToString("Action");

                            items.Enqueue(log);
                        }
                }
                catch (Exception e)
                {
                    // On a read failure the error is logged and ANALYZE TABLE is run on a separate
                    // connection; entries read before the failure stay in the queue and are still
                    // returned.
                    try
                    {
                        e.Log();
                        ExceptionLog.Log("Exception At SYNCHRONIZING_GET_CHANGES, Running ANALYZE TABLE now.");
                        // The repair uses its own connection and command, independent of the one
                        // used by the failed stored procedure call.
                        using (var synchConnection = _dataCollection.Client.CreateOpenConnection())
                        using (var repairCommand = _dataCollection.Client.CreateCommand("ANALYZE TABLE synchronizinglog",
                            synchConnection))
                        {
                            repairCommand.ExecuteNonQuery();
                        }
                    }
                    catch (Exception ex)
                    {
                        ex.Log();
                    }
                }
            });

           

           

            return items;

        }

        public bool ObjectIsLocked(IStorableBase storable)
        {
            string user = null;

            return ObjectIsLocked(storable, ref user, false);
        }

		/// <summary>
		/// Asks SYNCHRONIZING_COUNT_LOCKED_OBJECT whether a lock exists for the storable and
		/// returns the locking user through user, with any parenthesised suffix removed; a
		/// transaction, when given, is joined with a 5 second timeout.
		/// </summary>
		public bool ObjectIsLocked(IStorableBase storable, ref string user, bool includeOwnUser = false, System.Data.IDbTransaction transaction = null)
		{
			bool objectIsLocked = false;
			string selectedUser = null;
			var hashcode = storable.Hashcode;
			var type = GetType(storable.GetType());
			var checkForUser = _dataCollection.Configuration.User;

			// With includeOwnUser set, a fixed name replaces the configured user in @user, so the
			// configured user's name is not what the procedure is given.
			if (includeOwnUser)
			{
				checkForUser = "DummyUserNameForCheck1111111";
			}

			// Subclasses of ArticleSummary are checked under the ArticleSummary type name, and the
			// hashcode is read through an ArticleSummary reference.
			if (storable is ArticleSummary)
			{
				hashcode = (storable as ArticleSummary).Hashcode;
				type = GetType(typeof(ArticleSummary));
			}

			_dataCollection.Client.QueueDbStoredProcCommand("SYNCHRONIZING_COUNT_LOCKED_OBJECT", (command) =>
			{
				// Binding both the transaction and its connection lets the check see rows written
				// earlier in the same transaction.
				if (transaction != null)
				{
					command.Transaction = transaction;
					command.Connection = transaction.Connection;
					command.CommandTimeout = 5;
				}
				command.Parameters.Add(_dataCollection.Client.CreateParameter("@object", type));
				command.Parameters.Add(_dataCollection.Client.CreateParameter("@hashcode", hashcode));
				command.Parameters.Add(_dataCollection.Client.CreateParameter("@user", checkForUser));

				// The COUNT and User of the last row returned are used; if no row comes back the
				// result is false and user is null.
				using (var reader = command.ExecuteReader())
					while (reader.Read())
					{
						objectIsLocked = reader.ToInt32("COUNT") > 0;
						selectedUser = reader.ToString("User");
					}
			});

			// Trims the suffix together with the character before it, e.g. "admin (WS01)" has '('
			// at index 6, so Substring(0, 5) gives "admin".
			if (!string.IsNullOrEmpty(selectedUser) && selectedUser.Contains('('))
			{
				selectedUser = selectedUser.Substring(0, selectedUser.IndexOf('(') - 1);
			}

			user = selectedUser;

			return objectIsLocked;
		}

		/// <summary>
		/// Reports a lock when any storable has a non-empty locking user, and collects those user
		/// names in the same order; the count result of ObjectIsLocked is not used here.
		/// </summary>
		public bool ObjectsAreLocked(List<IStorableBase> storables, ref List<string> user)
		{
			user = new List<string>();
			var ObjectLocked = false;
			foreach (var storable in storables)
			{
				string designatedUser = "";
				// Goes through the two-argument overload and the public three-argument path with
				// includeOwnUser left false.
				ObjectIsLocked(storable, ref designatedUser);

				if (!string.IsNullOrEmpty(designatedUser))
				{
					ObjectLocked = true;
					user.Add(designatedUser);
				}
			}
			return ObjectLocked;
		}

		/// <summary>
		/// Same query shape as ObjectIsLocked but against SYNCHRONIZING_COUNT_OPEN_OBJECT and
		/// always with the configured user; the user name is trimmed the same way.
		/// </summary>
		public bool ObjectIsOpen(IStorableBase storable, ref string user)
        {

            bool objectIsLocked = false;
            string selectedUser = null;
            var hashcode = storable.Hashcode;
            var type = GetType(storable.GetType());

            if (storable is ArticleSummary)
            {
                hashcode = (storable as ArticleSummary).Hashcode;
                type = GetType(typeof(ArticleSummary));
            }

            _dataCollection.Client.QueueDbStoredProcCommand("SYNCHRONIZING_COUNT_OPEN_OBJECT", (command) =>
            {

                command.Parameters.Add(_dataCollection.Client.CreateParameter("@object", type));
                command.Parameters.Add(_dataCollection.Client.CreateParameter("@hashcode", hashcode));
                command.Parameters.Add(_dataCollection.Client.CreateParameter("@user", _dataCollection.Configuration.User));

                using (var reader = command.ExecuteReader())
                    while (reader.Read())
                    {
                        objectIsLocked = reader.ToInt32("COUNT") > 0;
                        selectedUser = reader.ToString("User");
                    }
            });

            if (!string.IsNullOrEmpty(selectedUser) && selectedUser.Contains('('))
            {
                selectedUser = selectedUser.Substring(0,selectedUser.IndexOf('(')-1);
            }

            user = selectedUser;

            return objectIsLocked;
        }

        public bool ObjectIsLocked(ArticleSummary storable)
        {
            string user = null;

            return ObjectIsLocked(storable, ref user);
        }

        /// <summary>
        /// Picked by overload resolution when the argument is typed as ArticleSummary; uses the
        /// runtime type name, has no transaction support and sends the configured user unchanged.
        /// </summary>
        public bool ObjectIsLocked(ArticleSummary storable, ref string user)
        {
            bool objectIsLocked = false;
            string selectedUser = null;

            _dataCollection.Client.QueueDbStoredProcCommand("SYNCHRONIZING_COUNT_LOCKED_OBJECT", (command) =>
            {

                command.Parameters.Add(_dataCollection.Client.CreateParameter("@object", GetType(storable.GetType())));
                command.Parameters.Add(_dataCollection.Client.CreateParameter("@hashcode", storable.Hashcode));
                command.Parameters.Add(_dataCollection.Client.CreateParameter("@user", _dataCollection.Configuration.User));

                using (var reader = command.ExecuteReader())
                    while (reader.Read())
                    {
                        objectIsLocked = reader.ToInt32("COUNT") > 0;
                        selectedUser = reader.ToString("User");
                    }
            });

            if (!string.IsNullOrEmpty(selectedUser) && selectedUser.Contains('('))
            {
                selectedUser = selectedUser.Substring(0,selectedUser.IndexOf('(')-1);
            }

            user = selectedUser;

            return objectIsLocked;
        }

        /// <summary>
        /// Writes the LOCK entry immediately, inside the given transaction when one is passed, so a
        /// lock check in that transaction can see it.
        /// </summary>
        public void LockObject(IStorableBase storable, System.Data.IDbTransaction transaction = null)
        {
            CreateSynchronizingLog(storable, SYNCHRONIZING_ACTION_LOCK, transaction);
        }

        /// <summary>
        /// Locks one by one, each with its own stored procedure call and no shared transaction.
        /// </summary>
        public void LockObjects(List<IStorableBase> storables)
        {
            foreach (var storable in storables)
            {
                LockObject(storable);
            }
        }

        public void OpenObject(IStorableBase storable)
        {
            CreateSynchronizingLog(storable, SYNCHRONIZING_ACTION_OPEN);
        }

        public void OpenObjects(List<IStorableBase> storables)
        {
            foreach (var storable in storables)
            {
                OpenObject(storable);
            }
        }

        /// <summary>
        /// Returns every User value listed as having the object open, untrimmed and not filtered by
        /// the configured user.
        /// </summary>
        public List<String> GetUserObjectOpen(IStorableBase storable)
        {
            List<string> user = new List<string>();
            _dataCollection.Client.QueueDbStoredProcCommand("SYNCHRONIZING_GET_OPEN_OBJECT", (command) =>
            {
                command.Parameters.Add(_dataCollection.Client.CreateParameter("@object", GetType(storable.GetType())));
                command.Parameters.Add(_dataCollection.Client.CreateParameter("@hashcode", storable.Hashcode));

                using (var reader = command.ExecuteReader())
                    while (reader.Read())
                    {
                        user.Add(reader.ToString("User"));
                    }
            });

            return user;
        }

        /// <summary>
        /// Records an action for a storable, skipping History, ArticleDeliveryStatusHelper and
        /// STM.Parameter instances, null storables and storables without a hashcode.
        /// </summary>
        public void CreateSynchronizingLog(IStorableBase storable, string action, IDbTransaction transaction = null)
        {
            // A null storable fails each is check and reaches the explicit null test below.
            if (!(storable is History))
            {
                if (!(storable is ArticleDeliveryStatusHelper))
                {
                    if (!(storable is IxriNo.DataWarehouse.Models.STM.Parameter))
                    {
                        if (storable != null)
                        {

                            string hashcode;

                            string type;
                            GetHashcodeAndTypeForStorable(storable, action, out hashcode, out type);

                            if (!string.IsNullOrEmpty(hashcode))
                            {
                                // LOCK and OPEN are written at once, so other clients can see them
                                // right away; every other action is buffered instead.
                                if (action == SYNCHRONIZING_ACTION_LOCK ||
                                    action == SYNCHRONIZING_ACTION_OPEN)
                                {
                                    _dataCollection.Client.QueueDbStoredProcCommand("SYNCHRONIZING_LOG_CHANGES", (command) =>
                                    {
                                        if (transaction != null)
                                        {
                                            command.Transaction = transaction;
                                            command.Connection = transaction.Connection;
                                            command.CommandTimeout = 5;
                                        }

                                        command.Parameters.Add(_dataCollection.Client.CreateParameter("@user", _dataCollection.Configuration.User));
                                        command.Parameters.Add(_dataCollection.Client.CreateParameter("@hashcode", hashcode));
                                        command.Parameters.Add(_dataCollection.Client.CreateParameter("@object", type));
                                        command.Parameters.Add(_dataCollection.Client.CreateParameter("@action", action));

                                        command.ExecuteNonQuery();
                                    });
                                }
                                else
                                {
                                    var s = new SynchronizingLogHelperObject();
                                    s.User = _dataCollection.Configuration.User;
                                    s.Hashcode = hashcode;
                                    s.Object = type;
                                    s.Action = action;

                                    // The shared list is guarded by the lock object
                                    // SynchronizingProcessor provides; entries built here match
                                    // the SynchronizingLogHelperObject input of the static
                                    // BulkCreateSynchronizingLog.
                                    lock (SynchronizingProcessor.SynchronizingLogHelperObjectLockObject)
                                    {
                                        SynchronizingProcessor.SynchronizingLogHelperObjectsToStore.Add(s);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The hashcode comes straight from the storable and the type is its upper-cased class
        /// name, or UNDEFINED for types outside the two interfaces.
        /// </summary>
        public void GetHashcodeAndTypeForStorable(IStorableBase storable, string action, out string hashcode, out string type)
        {
            hashcode = storable.Hashcode;

            type = GetType(storable.GetType());
        }

        /// <summary>
        /// Opens a new connection for each query, so the insert runs outside any transaction the
        /// caller holds; an empty command string is ignored.
        /// </summary>
        private static void ExecuteQuery(Database client, string commandString, List<object> parameters)
        {
            if (!string.IsNullOrEmpty(commandString))
            {
                using (var connection = client.CreateOpenConnection())
                using (var command = client.CreateCommand(commandString, connection))
                {
                    foreach (var parameter in parameters)
                    {
                        command.Parameters.Add(parameter);
                    }

                    command.ExecuteNonQuery();
                }
            }
        }


        /// <summary>
        /// Writes one log row per storable with the configured user and the given action, using one
        /// multi-row INSERT for each batch of up to 100 rows, e.g. 250 storables give batches of
        /// 100, 100 and 50; an empty list issues no query.
        /// </summary>
        public void BulkCreateSynchronizingLog(Database client, List<IStorableBase> storables, string action)
        {

            List<IStorableBase> restStorables = new List<IStorableBase>();
            restStorables.AddRange(storables);

            while (restStorables.Any())
            {

                // Each pass takes the first 100 remaining items and drops them at the end of the
                // pass, until none are left.
                var actualStorables = restStorables.Take(100).ToList();

                StringBuilder mainQuery = new StringBuilder();
                var parameters = new List<object>();
                var isFirstStorable = true;

                // Created is not bound as a parameter; PrepareStoreDefinition fills it with
                // CURRENT_TIMESTAMP, so the database server's clock is used.
                mainQuery.Append("INSERT INTO synchronizinglog ( User, Hashcode, Object, Action, Created ) VALUES ");

                foreach (var storable in actualStorables)
                {

                    string hashcode;

                    string type;
                    GetHashcodeAndTypeForStorable(storable, action, out hashcode, out type);

                    if (!isFirstStorable)
                    {
                        mainQuery.Append(",");
                    }
                    // The parameter list starts empty in each batch, so the row indexes and
                    // parameter names restart at 0 for every INSERT.
                    PrepareStoreDefinition(client, mainQuery, parameters, _dataCollection.Configuration.User, hashcode, type, action);
                    isFirstStorable = false;

                }

                mainQuery.Append(";");

                ExecuteQuery(client, mainQuery.ToString(), parameters);

                restStorables = restStorables.Skip(100).ToList();
            }
        }

        /// <summary>
        /// Same batching as the instance overload, but each row carries its own user, hashcode,
        /// type and action, and the client comes from DataCollection.CurrentInstance, which must be
        /// set.
        /// </summary>
        public static void BulkCreateSynchronizingLog(List<SynchronizingLogHelperObject> syncHelper)
        {

            List<SynchronizingLogHelperObject> restStorables = new List<SynchronizingLogHelperObject>();
            restStorables.AddRange(syncHelper);

            while (restStorables.Any())
            {

                var actualStorables = restStorables.Take(100).ToList();

                StringBuilder mainQuery = new StringBuilder();
                var parameters = new List<object>();
                var isFirstStorable = true;

                mainQuery.Append("INSERT INTO synchronizinglog ( User, Hashcode, Object, Action, Created ) VALUES ");

                foreach (var storable in actualStorables)
                {
                    if (!isFirstStorable)
                    {
                        mainQuery.Append(",");
                    }
                    PrepareStoreDefinition(DataCollection.CurrentInstance.Client, mainQuery, parameters, storable.User, storable.Hashcode, storable.Object, storable.Action);
                    isFirstStorable = false;

                }

                mainQuery.Append(";");

                ExecuteQuery(DataCollection.CurrentInstance.Client, mainQuery.ToString(), parameters);

                restStorables = restStorables.Skip(100).ToList();
            }
        }


        private static void PrepareStoreDefinition(Database client, StringBuilder mainQuery, List<object> parameters, string user, string hashcode, string type, string action)
        {
            // Relies on every row adding exactly four parameters; adding a column means changing
            // this divisor too.
            var index = parameters.Count / 4;

            mainQuery.Append("(");
            mainQuery.Append("@user" + index);
            mainQuery.Append(",");
            mainQuery.Append("@hashcode" + index);
            mainQuery.Append(",");
            mainQuery.Append("@object" + index);
            mainQuery.Append(",");
            mainQuery.Append("@action" + index);
            mainQuery.Append(",");
            mainQuery.Append("CURRENT_TIMESTAMP ");
            mainQuery.Append(")");

            parameters.Add(client.CreateParameter("@user" + index, user));
            parameters.Add(client.CreateParameter("@hashcode" + index, hashcode));
            parameters.Add(client.CreateParameter("@object" + index, type));
            parameters.Add(client.CreateParameter("@action" + index, action));
        }

        public void LockObject(ArticleSummary storable)
        {
            CreateSynchronizingLog(storable, SYNCHRONIZING_ACTION_LOCK);
        }

        public void CreateSynchronizingLog(ArticleSummary storable, string action)
        {
            if (storable != null)
            {
                _dataCollection.Client.QueueDbStoredProcCommand("SYNCHRONIZING_LOG_CHANGES", (command) =>
                {

                    command.Parameters.Add(_dataCollection.Client.CreateParameter("@user", _dataCollection.Configuration.User));
                    command.Parameters.Add(_dataCollection.Client.CreateParameter("@hashcode", storable.Hashcode));
                    command.Parameters.Add(_dataCollection.Client.CreateParameter("@object", GetType(storable.GetType())));
                    command.Parameters.Add(_dataCollection.Client.CreateParameter("@action", action));

                    command.ExecuteNonQuery();
                });
            }
        }

        /// <summary>
        /// These static helpers build a throwaway instance around the given collection and forward
        /// to the matching instance method.
        /// </summary>
        public static void ReleaseObject(DataCollection dataCollection, IStorableBase storable)
        {
            var controller = new SynchronizingLogDataAccessObject(dataCollection);

            controller.ReleaseObject(storable);
        }

        public static void ReleaseObject(DataCollection dataCollection, ArticleSummary storable)
        {
            var controller = new SynchronizingLogDataAccessObject(dataCollection);

            controller.ReleaseObject(storable);
        }

        public static void CloseObject(DataCollection dataCollection, IStorableBase storable)
        {
            var controller = new SynchronizingLogDataAccessObject(dataCollection);

            controller.CloseObject(storable);
        }


        public static bool ObjectIsLocked(DataCollection dataCollection, IStorableBase storable, ref string user)
        {
            var controller = new SynchronizingLogDataAccessObject(dataCollection);

            return controller.ObjectIsLocked(storable, ref user);
        }

        /// <summary>
        /// Sends only the hashcode and the type name to SYNCHRONIZING_RELEASE_OBJECT, with no user,
        /// and does nothing for null.
        /// </summary>
        public void ReleaseObject(IStorableBase storable)
        {
            if (storable != null)
            {
                var hashcode = storable.Hashcode;

                var type = GetType(storable.GetType());
                _dataCollection.Client.QueueDbStoredProcCommand("SYNCHRONIZING_RELEASE_OBJECT", (command) =>
                {
                    command.Parameters.Add(_dataCollection.Client.CreateParameter("@hashcode", hashcode));
                    command.Parameters.Add(_dataCollection.Client.CreateParameter("@object", type));

                    command.ExecuteNonQuery();
                });
            }
        }
		
        public void ReleaseObjects(List<IStorableBase> storables)
        {
			foreach (var storable in storables)
			{
                ReleaseObject(storable);
            }
		}

        /// <summary>
        /// Mirrors ReleaseObject but calls SYNCHRONIZING_CLOSE_OBJECT, the counterpart of
        /// OpenObject.
        /// </summary>
        public void CloseObject(IStorableBase storable)
        {
            if (storable != null)
            {
                var hashcode = storable.Hashcode;

                var type = GetType(storable.GetType());
                _dataCollection.Client.QueueDbStoredProcCommand("SYNCHRONIZING_CLOSE_OBJECT", (command) =>
                {
                    command.Parameters.Add(_dataCollection.Client.CreateParameter("@hashcode", hashcode));
                    command.Parameters.Add(_dataCollection.Client.CreateParameter("@object", type));

                    command.ExecuteNonQuery();
                });
            }
        }

        /// <summary>
        /// ArticleSummary overload of ReleaseObject; it uses the runtime type name, so a subclass
        /// is released under its own name.
        /// </summary>
        public void ReleaseObject(ArticleSummary storable)
        {

            if (storable != null)
            {
                _dataCollection.Client.QueueDbStoredProcCommand("SYNCHRONIZING_RELEASE_OBJECT", (command) =>
                {
                    command.Parameters.Add(_dataCollection.Client.CreateParameter("@hashcode", storable.Hashcode));
                    command.Parameters.Add(_dataCollection.Client.CreateParameter("@object", GetType(storable.GetType())));

                    command.ExecuteNonQuery();
                });
            }
        }




        /// <summary>
        /// Maps a type to the name stored in the log, e.g. ArticleSummary becomes "ARTICLESUMMARY";
        /// any type implementing neither interface becomes "UNDEFINED".
        /// </summary>
        private string GetType(Type wantedType)
        {

            string type = null;

            if (typeof(ISyncable).IsAssignableFrom(wantedType) || typeof(IStorableBase).IsAssignableFrom(wantedType))
            {
                type = wantedType.Name.ToUpper();
            }
            else
            {
                type = "UNDEFINED";
            }

            return type;
        }

        /// <summary>
        /// Reverse of the type-to-name mapping, matched without regard to case; the first cached
        /// type with that simple name wins, and null is returned when none matches.
        /// </summary>
        private Type GetType(string wantedType)
        {
            return SyncableTypesCache.FirstOrDefault(p => p.Name.ToUpper() == wantedType.ToUpper());
        }

        /// <summary>
        /// Applies a NEW or EDIT log entry: finds the storable in the collection or builds a fresh
        /// one, reloads it from storage, raises the matching event and adds it to the collection
        /// through the main thread dispatcher.
        /// </summary>
        public void LoadDefinition(SynchronizingLog log)
        {
            IStorableBase storable = null;

            // Types that are both ISyncable and IStorable must be constructible, either without
            // arguments or with configuration and client, or creation throws.
            if (typeof(ISyncable).IsAssignableFrom(log.Object) && typeof(IStorable).IsAssignableFrom(log.Object))
            {
                storable = _dataCollection.GetStorableFromSync(log);
                if (storable == null)
                {
                    if (log.Object.GetConstructor(Type.EmptyTypes) != null)
                    {
                        storable = Activator.CreateInstance(log.Object) as IStorableBase;
                    }
                    else
                    {
                        // The cast to IStorable throws if the created object is not one; the
                        // two-argument constructor is not checked beforehand in this branch.
                        storable = (IStorable)Activator.CreateInstance(log.Object, new object[] { _dataCollection.Configuration, _dataCollection.Client });
                    }
                    storable.Hashcode = log.Hashcode;
                }
            }
            else if (typeof(IStorableBase).IsAssignableFrom(log.Object))
            {
                storable = _dataCollection.GetStorableFromSync(log);
                if (storable == null)
                {
                    if (log.Object.GetConstructor(Type.EmptyTypes) != null)
                    {
                        storable = Activator.CreateInstance(log.Object) as IStorableBase;

                    }

                    // In this branch the configuration and client constructor is used only when it
                    // exists, so a type with neither constructor leaves storable null and ends in
                    // the log message below.
                    if (storable == null)
                    {
                        var parameters = new List<Type>() { typeof(IxriNo.DataWarehouse.Models.Config.Configuration), typeof(Database) };
                        if (log.Object.GetConstructor(parameters.ToArray()) != null)
                        {
                            storable = Activator.CreateInstance(log.Object, new object[] { _dataCollection.Configuration, _dataCollection.Client }) as IStorableBase;
                        }
                    }
                    
                    if (storable != null)
                        storable.Hashcode = log.Hashcode;
                }
            }

            // A storable found in the collection is reloaded in place, so existing references see
            // the new data.
            if (storable != null)
            {
                // if processes are to be loaded here, position subgroup recalcs must be done also
                if (storable is Document)
                {
                    (storable as Document).Load();
                }
                else if (storable is IStorable)
                {
                    var s = storable as IStorable;
                    // Process is loaded with a fixed set of flags, then its working days are
                    // computed from its position subgroups and positions, using an empty list when
                    // Positions is null.
                    if (storable is Process)
                    {
                        (storable as Process).Load(true, false, false, false, false, false, false, false, false, false, true);
                        var config = DataCollection.CurrentInstance.Configuration;
                        var client = DataCollection.CurrentInstance.Client;
                        Position.GetWorkingDays(config, client, (storable as Process).SingleObjectToList(), (storable as Process).PositionSubGroups, (storable as Process).Positions?.ToList() ?? new List<Position>());
                    }
                    else
                    {
                        s.Load();
                    }

                    // Set only on this IStorable branch; Document and generic storables do not get
                    // these flags here.
                    s.IsStored = true;
                    s.IsLoaded = true;
                }
                else if (GenericStorableUtils.IsGenericStorable(storable.GetType()))
                {

                    // The static command is reused across calls and rebuilt only when it or its
                    // connection is missing or the connection is not open.
                    if (CurrentCommand == null ||
                        CurrentCommand.Connection == null ||
                        CurrentCommand.Connection.State != ConnectionState.Open)
                    {
                        CurrentCommand = DataCollection.CurrentInstance.GenericStorableController.CommandProvider.CreateCommand();
                    }

                    DataCollection.CurrentInstance.GenericStorableController.Load(storable, command: CurrentCommand);
                }

                // Events fire before the storable is added to the collection below; actions other
                // than NEW and EDIT raise no event here.
                if (log.Action == SYNCHRONIZING_ACTION_NEW)
                {
                    StorableEventDispatcher.Invoke(this, storable, EventType.New);
                }
                else if (log.Action == SYNCHRONIZING_ACTION_EDIT)
                {
                    StorableEventDispatcher.Invoke(this, storable, EventType.Update);
                }


                // Collection changes are made through MainThreadDispatcher; without a dispatcher,
                // or for a deleted storable, the reloaded object is not added and no references
                // are wired.
                if (!storable.IsDeleted && _dataCollection.MainThreadDispatcher != null)
                {
                    _dataCollection.MainThreadDispatcher.Invoke(
                    new Action(() =>
                    {

                        _dataCollection.AddUnique(storable);


                        if (storable is ArticleSummary)
                        {
                            AddReferencesForArticleSummary(storable as ArticleSummary);
                        }
                        if (storable is Serial)
                        {
                            AddReferencesForSerial(storable as Serial);
                        }
                        if (storable is Supply)
                        {
                            AddReferencesForSupply(storable as Supply);
                        }
                        if (storable is PersonClient)
                        {
                            AddReferencesForPersonClient(storable as PersonClient);
                        }
                    })
                , null);
                }
            }
            else
            {
                // Reached when no storable could be found or built, including when log.Object is
                // null because the type name was not in the cache.
                ExceptionLog.Log("SyncLog konnte Objekt nicht erstellen:"+log.Object?.ToString(), null);
            }
        }


        /// <summary>
        /// Hands the collection's bulk prices to the summary before rebuilding its prices, so the
        /// rebuild works from those prices.
        /// </summary>
        private void AddReferencesForArticleSummary(ArticleSummary summary)
        {
            summary.AssignBulkPrices(_dataCollection.BulkPrices);
            summary.RebuildPrices();
        }

        private void AddReferencesForSerial(Serial serial)
        {
            // Looks up the storage place by the serial's stored hashcode through the collection
            // indexer.
            serial.WarehouseStoragePlace = _dataCollection.WarehouseStoragePlaces[serial.WarehouseStoragePlaceHashcode];
        }

        private void AddReferencesForSupply(Supply supply)
        {


            // The supplier is assigned first, so it is set even when the article summary is not
            // found and the method returns early.
            supply.Supplier = _dataCollection.GetPersonSupplier(supply.SupplierHashcode);
            var summary = _dataCollection.ArticleSummaries[supply.ArticleSummaryHashcode];
            if (summary == null) return;

            summary.Supplies.AddUnique(supply);
        }

        private void AddReferencesForExpenditure(Expenditure expenditure)
        {
            expenditure.AugmentProcess(_dataCollection);
        }

        /// <summary>
        /// Links the client record and its person in both directions; when the person is not found
        /// nothing is changed.
        /// </summary>
        private void AddReferencesForPersonClient(PersonClient pc)
        {
            var person = _dataCollection.GetPerson(pc.PersonHashcode,withFullPerson: true);
            if (person != null)
            {
                pc.Person = person;
                person.PersonClients.Add(pc);
            }
        }


        /// <summary>
        /// Applies a DELETE entry: removes the matching storable from the collection through the
        /// dispatcher, raises the Delete event and marks the storable deleted.
        /// </summary>
        public void DeleteDefinition(SynchronizingLog log)
        {
            IStorableBase storable = null;

            if (typeof(ISyncable).IsAssignableFrom(log.Object) || typeof(IStorableBase).IsAssignableFrom(log.Object))
            {
                storable = _dataCollection.GetStorableFromSync(log);

                if (storable != null)
                {
                    // The removal is dispatched at ApplicationIdle priority and skipped when there
                    // is no dispatcher.
                    _dataCollection.MainThreadDispatcher?.Invoke(
                    new Action(() =>
                    {
                        _dataCollection.Remove(storable);

                    }), DispatcherPriority.ApplicationIdle);
                }
            }

            // The Delete event is raised even when no storable was found, in which case it carries
            // null.
            StorableEventDispatcher.Invoke(this, storable, EventType.Delete);
            if (storable != null)
            {
                // When the storable is still in Storables after the removal call, WaitForQueue is
                // called for it before it is flagged deleted.
                if (_dataCollection.Storables.Contains(storable))
                {
                    _dataCollection.WaitForQueue(storable);
                }
                storable.IsDeleted = true;

            }
        }

        /// <summary>
        /// Applies a LOGOUT entry by ending this client's session when the entry's object is the
        /// current user.
        /// </summary>
        public void LogoutDefinition(SynchronizingLog log, IMainWindow mainWindow)
        {
            IStorableBase storable = null;
            if (typeof(ISyncable).IsAssignableFrom(log.Object) || typeof(IStorableBase).IsAssignableFrom(log.Object))
            {
                storable = _dataCollection.GetStorableFromSync(log);

                // Matching is by hashcode against DataCollection.CurrentInstance.CurrentUser, so
                // entries for other users' objects do nothing here.
                if (storable != null && DataCollection.CurrentInstance.CurrentUser.Hashcode == storable.Hashcode)
                {
                    mainWindow.ForceSessionEnd();
                }
            }
        }
    }
}
