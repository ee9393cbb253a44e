using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using IxriNo.Core.Storing;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Events;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Synchronizing;

namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>
    /// Writes storables to the database and hands every write on to the synchronizer (sync log),
    /// so other clients reload the record. What happens follows the flags of the storable:
    /// IsDeleted deletes a stored record, IsStored false inserts it, HasChanged updates it and a
    /// stored record that is not yet loaded is loaded. IStorable records use their own
    /// Load/Store/Update/Delete, all other records go through the GenericStorableController.
    /// HandleStorable works synchronously. An instance (started once per DataCollection) works
    /// off the save queues of the DataCollection on a background thread, Storables before
    /// LessImportantStorables, through the same HandleStorable.
    /// </summary>
    public class StoringProcessor
    {
        /// <summary>
        /// Pause of the queue worker while both queues are empty.
        /// </summary>
        const int IDLE_TIMEOUT_MILLISECONDS = 100;

        private readonly DataCollection _dataCollection;
        private readonly SynchronizingLogDataAccessObject _synchronizingLogDataAccessObject;

        /// <summary>
        /// Steps of the initial loading, as sent with LoadingProgress.
        /// </summary>
        public static event EventHandler<InitialLoadingProgressEventArgs> LoadingProgress;

        private static int _storablesInProgress;

        private static readonly ConcurrentDictionary<Tuple<Type, string>, MethodInfo> StoringMethodCache = new ConcurrentDictionary<Tuple<Type, string>, MethodInfo>();

        /// <summary>
        /// True while no storable is being written or loaded.
        /// </summary>
        public static bool Idle
        {
            get { return Volatile.Read(ref _storablesInProgress) == 0; }
        }

        #region Queue worker

        /// <summary>
        /// Starts the worker that stores what is put into the save queues of the DataCollection,
        /// until threadUtilities.StopRunning is set.
        /// </summary>
        public StoringProcessor(DataCollection dataCollection, ThreadUtilities threadUtilities)
        {
            _dataCollection = dataCollection;
            _synchronizingLogDataAccessObject = new SynchronizingLogDataAccessObject(dataCollection);

            var workerThread = new Thread(DoWork);
            workerThread.Name = "StoringProcessor";
            // A background thread does not keep the process alive; the window manager waits for
            // the queues to be empty before it ends the program.
            workerThread.IsBackground = true;
            workerThread.Start(threadUtilities);
        }

        private void DoWork(object state)
        {
            var threadUtilities = (ThreadUtilities)state;
            while (!threadUtilities.StopRunning)
            {
                // Counted as busy from the look into the queues on, so Idle never reports true
                // between taking an item and storing it.
                Interlocked.Increment(ref _storablesInProgress);
                IStorableBase storable = null;
                try
                {
                    if (_dataCollection.Storables.Count > 0)
                    {
                        storable = _dataCollection.Storables.Dequeue();
                    }
                    else if (_dataCollection.LessImportantStorables.Count > 0)
                    {
                        storable = _dataCollection.LessImportantStorables.Dequeue();
                    }

                    if (storable != null)
                    {
                        HandleStorable(_dataCollection, _synchronizingLogDataAccessObject, storable);
                    }
                }
                catch (Exception)
                {
                    // Already logged by HandleStorable; the worker goes on with the next item.
                }
                finally
                {
                    Interlocked.Decrement(ref _storablesInProgress);
                }

                if (storable == null)
                {
                    Thread.Sleep(IDLE_TIMEOUT_MILLISECONDS);
                }
            }
        }

        #endregion

        #region HandleStorable

        public static bool HandleStorable(IStorableBase storable)
        {
            var dataCollection = DataCollection.CurrentInstance;
            return HandleStorable(dataCollection, new SynchronizingLogDataAccessObject(dataCollection), storable);
        }

        /// <summary>
        /// Handles every storable of the list in order; a null list or null entries are skipped.
        /// Returns true when something was written or loaded for any of them.
        /// </summary>
        public static bool HandleStorable<T>(IEnumerable<T> storables) where T : IStorableBase
        {
            if (storables == null)
            {
                return false;
            }

            var dataCollection = DataCollection.CurrentInstance;
            var synchronizingLogDataAccessObject = new SynchronizingLogDataAccessObject(dataCollection);
            var handled = false;
            // A copy, because storing a record may change the list it came from.
            foreach (var storable in storables.ToList())
            {
                if (storable != null && HandleStorable(dataCollection, synchronizingLogDataAccessObject, storable))
                {
                    handled = true;
                }
            }
            return handled;
        }

        /// <summary>
        /// Writes or loads the storable as its flags demand and logs NEW, EDIT or DELETE for the
        /// synchronizer. Returns false when there was nothing to do. Exceptions of the write are
        /// logged and passed on to the caller.
        /// </summary>
        public static bool HandleStorable(DataCollection dataCollection, SynchronizingLogDataAccessObject synchronizingLogDataAccessObject, IStorableBase storable)
        {
            if (storable == null)
            {
                return false;
            }

            Interlocked.Increment(ref _storablesInProgress);
            try
            {
                lock (storable)
                {
                    if (storable.IsDeleted)
                    {
                        // A record that never reached the database has nothing to delete.
                        if (!storable.IsStored)
                        {
                            return false;
                        }
                        DeleteStorable(dataCollection, synchronizingLogDataAccessObject, storable);
                        return true;
                    }

                    if (!storable.IsStored)
                    {
                        StoreStorable(dataCollection, synchronizingLogDataAccessObject, storable);
                        return true;
                    }

                    if (storable.HasChanged)
                    {
                        UpdateStorable(dataCollection, synchronizingLogDataAccessObject, storable, DateTime.Now);
                        return true;
                    }

                    if (!storable.IsLoaded)
                    {
                        LoadStorable(dataCollection, storable);
                        return true;
                    }

                    return false;
                }
            }
            catch (Exception ex)
            {
                ex.Log(storable);
                throw;
            }
            finally
            {
                Interlocked.Decrement(ref _storablesInProgress);
            }
        }

        /// <summary>
        /// Writes the changes of a stored record with the given change time and logs EDIT.
        /// </summary>
        public static void UpdateStorable(DataCollection dataCollection, SynchronizingLogDataAccessObject synchronizingLogDataAccessObject, IStorableBase storable, DateTime changed)
        {
            Interlocked.Increment(ref _storablesInProgress);
            try
            {
                lock (storable)
                {
                    storable.Changed = changed;
                    if (!InvokeStoringMethod(storable, "Update"))
                    {
                        var controller = GetGenericStorableController(dataCollection, storable);
                        controller.Update(storable);
                    }
                    storable.HasChanged = false;
                    synchronizingLogDataAccessObject.CreateSynchronizingLog(storable, SynchronizingLogDataAccessObject.SYNCHRONIZING_ACTION_EDIT);
                }
            }
            finally
            {
                Interlocked.Decrement(ref _storablesInProgress);
            }
        }

        private static void StoreStorable(DataCollection dataCollection, SynchronizingLogDataAccessObject synchronizingLogDataAccessObject, IStorableBase storable)
        {
            if (!InvokeStoringMethod(storable, "Store"))
            {
                var controller = GetGenericStorableController(dataCollection, storable);
                // Known to the identity map before the insert, like GenericStorableController.Save
                // does, so later loads hand out this instance.
                var map = controller.GetIdentityMap(storable.GetType());
                var identifier = GetIdentifier(storable);
                if (map != null && identifier != null && !map.HasKey(identifier))
                {
                    map.Add(storable);
                }
                controller.Store(storable);
            }
            storable.IsStored = true;
            storable.IsLoaded = true;
            storable.HasChanged = false;
            synchronizingLogDataAccessObject.CreateSynchronizingLog(storable, SynchronizingLogDataAccessObject.SYNCHRONIZING_ACTION_NEW);
        }

        private static void DeleteStorable(DataCollection dataCollection, SynchronizingLogDataAccessObject synchronizingLogDataAccessObject, IStorableBase storable)
        {
            if (!InvokeStoringMethod(storable, "Delete"))
            {
                var controller = GetGenericStorableController(dataCollection, storable);
                controller.Delete(storable);
            }
            storable.HasChanged = false;
            synchronizingLogDataAccessObject.CreateSynchronizingLog(storable, SynchronizingLogDataAccessObject.SYNCHRONIZING_ACTION_DELETE);
        }

        private static void LoadStorable(DataCollection dataCollection, IStorableBase storable)
        {
            if (!InvokeStoringMethod(storable, "Load"))
            {
                var controller = GetGenericStorableController(dataCollection, storable);
                controller.Load(storable);
            }
            storable.IsLoaded = true;
        }

        /// <summary>
        /// Calls Load, Store, Update or Delete of an IStorable. The most derived public method is
        /// taken, so a subclass that hides the method of its base (new instead of override) still
        /// gets its own one. Returns false for records that are no IStorable.
        /// </summary>
        private static bool InvokeStoringMethod(IStorableBase storable, string methodName)
        {
            if (!(storable is IStorable))
            {
                return false;
            }

            var method = StoringMethodCache.GetOrAdd(Tuple.Create(storable.GetType(), methodName),
                key => key.Item1.GetMethod(key.Item2, BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null));
            if (method == null)
            {
                return false;
            }

            try
            {
                method.Invoke(storable, null);
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
            }
            return true;
        }

        private static GenericStorableController GetGenericStorableController(DataCollection dataCollection, IStorableBase storable)
        {
            if (!GenericStorableUtils.IsGenericStorable(storable.GetType()))
            {
                throw new InvalidOperationException("No way to store " + storable.GetType().FullName + ": neither IStorable nor a storable class.");
            }
            return dataCollection?.GenericStorableController ?? GenericStorableController.Current;
        }

        private static object GetIdentifier(IStorableBase storable)
        {
            var classInfo = GenericStorableUtils.GetClassInfo(storable.GetType());
            if (classInfo == null || string.IsNullOrEmpty(classInfo.Identifier))
            {
                return storable.Hashcode;
            }
            return storable.GetType().GetProperty(classInfo.Identifier)?.GetValue(storable);
        }

        /// <summary>
        /// Logs the action for every given storable for the synchronizer.
        /// </summary>
        public static void CreateSynchronizingLog(DataCollection dataCollection, List<IStorableBase> storables, string action)
        {
            var synchronizingLogDataAccessObject = new SynchronizingLogDataAccessObject(dataCollection);
            foreach (var storable in storables.Where(s => s != null))
            {
                synchronizingLogDataAccessObject.CreateSynchronizingLog(storable, action);
            }
        }

        #endregion

        #region ProcessProgress

        /// <summary>
        /// Works out the progress of the whole chain the process belongs to (the root process and
        /// all processes with its RootProcessHashcode) and writes it to every process of the chain
        /// whose stored progress differs. The chain is looked up in the given processes, or in the
        /// processes of the DataCollection when none are given.
        /// </summary>
        public static void UpdateProcessProgressPrecalculated(DataCollection dataCollection, Process process, List<Process> processes = null)
        {
            if (process == null)
            {
                return;
            }

            var chain = GetProcessChain(dataCollection, process, processes);
            var progress = CalculateProcessProgress(chain);

            var synchronizingLogDataAccessObject = new SynchronizingLogDataAccessObject(dataCollection);
            foreach (var chainProcess in chain)
            {
                if (chainProcess.ProgressPrecalculated != progress)
                {
                    chainProcess.ProgressPrecalculated = progress;
                    WriteProgressPrecalculated(dataCollection, chainProcess);
                    synchronizingLogDataAccessObject.CreateSynchronizingLog(chainProcess, SynchronizingLogDataAccessObject.SYNCHRONIZING_ACTION_EDIT);
                }
            }
        }

        /// <summary>
        /// Throws away the stored progress of the chain and works it out again from the processes
        /// of the DataCollection, e.g. after a process of the chain was removed.
        /// </summary>
        public static void ResetProcessProgressPrecalculated(DataCollection dataCollection, Process process)
        {
            if (process == null)
            {
                return;
            }

            var chain = GetProcessChain(dataCollection, process, null);
            var progress = CalculateProcessProgress(chain);
            var synchronizingLogDataAccessObject = new SynchronizingLogDataAccessObject(dataCollection);
            // Written for every process of the chain, also where the value in memory already
            // matches, so a stale stored value is replaced.
            foreach (var chainProcess in chain)
            {
                chainProcess.ProgressPrecalculated = progress;
                WriteProgressPrecalculated(dataCollection, chainProcess);
                synchronizingLogDataAccessObject.CreateSynchronizingLog(chainProcess, SynchronizingLogDataAccessObject.SYNCHRONIZING_ACTION_EDIT);
            }
        }

        private static List<Process> GetProcessChain(DataCollection dataCollection, Process process, List<Process> processes)
        {
            var rootHashcode = string.IsNullOrEmpty(process.RootProcessHashcode) ? process.Hashcode : process.RootProcessHashcode;
            IEnumerable<Process> pool = processes ?? (IEnumerable<Process>)dataCollection?.Processes?.ToList() ?? new List<Process>();

            var chain = pool.Where(p => p != null && !p.IsDeleted && (p.Hashcode == rootHashcode || p.RootProcessHashcode == rootHashcode)).ToList();
            if (!process.IsDeleted && !chain.Contains(process))
            {
                chain.Add(process);
            }
            return chain.Distinct().ToList();
        }

        /// <summary>
        /// One flag for every kind of document in the chain; cancelled processes do not count, a
        /// printed pack list adds Packlist.
        /// </summary>
        private static ProcessProgress CalculateProcessProgress(IEnumerable<Process> chain)
        {
            var progress = ProcessProgress.None;
            foreach (var process in chain.Where(p => !p.IsCancelled))
            {
                progress |= GetProcessProgress(process);
                if (process.PacklistPrinted)
                {
                    progress |= ProcessProgress.Packlist;
                }
            }
            return progress;
        }

        private static ProcessProgress GetProcessProgress(Process process)
        {
            var variation = process.ProcessVariation;
            if (variation == null)
            {
                return ProcessProgress.None;
            }
            if (variation == ProcessVariation.Offer) return ProcessProgress.Offer;
            if (variation == ProcessVariation.Confirmation)
            {
                if (process.ConfirmationRevisionStatus == ConfirmationRevisionStatus.RevisionType1) return ProcessProgress.ConfirmationRET1;
                if (process.ConfirmationRevisionStatus == ConfirmationRevisionStatus.RevisionType2) return ProcessProgress.ConfirmationRET2;
                return ProcessProgress.Confirmation;
            }
            if (variation == ProcessVariation.DeliveryNote) return ProcessProgress.DeliveryNote;
            if (variation == ProcessVariation.Invoice) return ProcessProgress.Invoice;
            if (variation == ProcessVariation.Reminder || variation == ProcessVariation.Reminder2 || variation == ProcessVariation.Reminder3) return ProcessProgress.Reminder;
            if (variation == ProcessVariation.ProformaInvoice) return ProcessProgress.ProformaInvoice;
            if (variation == ProcessVariation.CreditNote) return ProcessProgress.CreditNote;
            if (variation == ProcessVariation.ReLi) return ProcessProgress.ReLi;
            if (variation == ProcessVariation.Inquiry) return ProcessProgress.Inquiry;
            if (variation == ProcessVariation.Order) return ProcessProgress.Order;
            if (variation == ProcessVariation.ReceiptNote) return ProcessProgress.ReceiptNote;
            if (variation == ProcessVariation.ReturnDelivery) return ProcessProgress.ReturnDelivery;
            if (variation == ProcessVariation.Letter) return ProcessProgress.Letter;
            if (variation == ProcessVariation.IncomingInvoice) return ProcessProgress.IncomingInvoice;
            if (variation == ProcessVariation.IncomingCreditNote) return ProcessProgress.IncomingCreditNote;
            return ProcessProgress.None;
        }

        /// <summary>
        /// Writes only the progress column, so other pending changes of the process stay pending.
        /// </summary>
        private static void WriteProgressPrecalculated(DataCollection dataCollection, Process process)
        {
            var client = dataCollection.Client;
            client.QueueDbCommand("UPDATE processes SET ProgressPrecalculated = @progressPrecalculated WHERE Hashcode = @hashcode;", command =>
            {
                command.Parameters.Add(client.CreateParameter("@progressPrecalculated", (int)process.ProgressPrecalculated));
                command.Parameters.Add(client.CreateParameter("@hashcode", process.Hashcode));
                command.ExecuteNonQuery();
            });
            process.SetDirty(nameof(Process.ProgressPrecalculated), false);
            process.SetOldValue(nameof(Process.ProgressPrecalculated), process.ProgressPrecalculated);
        }

        #endregion

        #region References

        /// <summary>
        /// Links supplies to their supplier and to the supplies list of their article summary.
        /// </summary>
        public static void AddReferencesForSupplies(DataCollection dataCollection, List<Supply> supplies)
        {
            foreach (var supply in supplies.Where(s => s != null))
            {
                if (!string.IsNullOrEmpty(supply.SupplierHashcode))
                {
                    supply.Supplier = dataCollection.GetPersonSupplier(supply.SupplierHashcode);
                }

                var summary = string.IsNullOrEmpty(supply.ArticleSummaryHashcode) ? null : dataCollection.ArticleSummaries[supply.ArticleSummaryHashcode];
                if (summary != null)
                {
                    summary.Supplies.AddUnique(supply);
                }
            }
        }

        /// <summary>
        /// Reads the alternate addresses stored for the process (processalternateshippingaddresses)
        /// and puts them into the process by address type.
        /// </summary>
        public static void AddAlternateAddressesForProcess(DataCollection dataCollection, Process process)
        {
            if (dataCollection == null || process == null || string.IsNullOrEmpty(process.Hashcode))
            {
                return;
            }

            var addresses = new List<Tuple<string, AlternateAddressType>>();
            var client = dataCollection.Client;
            client.QueueDbCommand("SELECT AddressHashcode, IsReturnAddress FROM processalternateshippingaddresses WHERE ProcessHashcode = @processHashcode;", command =>
            {
                command.Parameters.Add(client.CreateParameter("@processHashcode", process.Hashcode));
                addresses.Clear();
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        addresses.Add(Tuple.Create(Core.Storing.Controller.ReaderConversion.ToString(reader, "AddressHashcode"), (AlternateAddressType)Core.Storing.Controller.ReaderConversion.ToInt32(reader, "IsReturnAddress")));
                    }
                }
            });

            foreach (var address in addresses)
            {
                var person = dataCollection.GetPerson(address.Item1, withFullPerson: true);
                if (person == null)
                {
                    continue;
                }

                switch (address.Item2)
                {
                    case AlternateAddressType.DeliveryAddress:
                        process.AlternateShippingAddress = person;
                        break;
                    case AlternateAddressType.ReturnDeliveryAddress:
                        process.AlternateReturnShippingAddress = person;
                        break;
                    case AlternateAddressType.LoadingAddress:
                        process.LoadingAddress = person;
                        break;
                    case AlternateAddressType.UnloadingAddress:
                        process.UnloadingAddress = person;
                        break;
                }
            }
        }

        /// <summary>
        /// Finds the record a history entry names, by the participator type and hashcode. Process
        /// types are looked up as processes, person types as persons, all others by the storable
        /// type of the same name.
        /// </summary>
        public static void AddReferencesForHistoryParticipator(DataCollection dataCollection, HistoryParticipator historyParticipator)
        {
            if (dataCollection == null || historyParticipator == null || string.IsNullOrEmpty(historyParticipator.Hashcode) || historyParticipator.Type == null)
            {
                return;
            }

            var typeCode = historyParticipator.Type.Value;
            switch (typeCode)
            {
                case HistoryParticipatorType.PROCESS:
                case HistoryParticipatorType.OFFER:
                case HistoryParticipatorType.ORDERCONFIRMATION:
                case HistoryParticipatorType.PROFORMAINVOICE:
                case HistoryParticipatorType.INVOICE:
                case HistoryParticipatorType.DELIVERYNOTE:
                case HistoryParticipatorType.RETURNDELIVERY:
                case HistoryParticipatorType.CREDITNOTE:
                case HistoryParticipatorType.REMINDER:
                case HistoryParticipatorType.INQUIRY:
                case HistoryParticipatorType.ORDER:
                case HistoryParticipatorType.RELI:
                case HistoryParticipatorType.INCOMINGINVOICE:
                case HistoryParticipatorType.INCOMINGCREDITNOTE:
                case HistoryParticipatorType.CANCELLEDINVOICE:
                case HistoryParticipatorType.CANCELLEDCREDITNOTE:
                case HistoryParticipatorType.CANCELLEDINCOMINGINVOICE:
                case HistoryParticipatorType.CANCELLEDINCOMINGCREDITNOTE:
                    historyParticipator.Object = dataCollection.GetProcess(historyParticipator.Hashcode);
                    return;
                case HistoryParticipatorType.PERSONUNKNOWN:
                case HistoryParticipatorType.CUSTOMER:
                case HistoryParticipatorType.SUPPLIER:
                case HistoryParticipatorType.CREW:
                case HistoryParticipatorType.AGENT:
                    historyParticipator.Object = dataCollection.GetPerson(historyParticipator.Hashcode, withFullPerson: true);
                    return;
            }

            var typeName = typeCode == HistoryParticipatorType.CREWSKILL ? "CrewSkill"
                : typeCode == HistoryParticipatorType.ARTICLE ? nameof(ArticleInstance)
                : typeCode;
            var type = SynchronizingLogDataAccessObject.SyncableTypesCache.FirstOrDefault(t => string.Equals(t.Name, typeName, StringComparison.OrdinalIgnoreCase));
            if (type != null)
            {
                var storable = dataCollection.GetStorableFromSync(new SynchronizingLog() { Hashcode = historyParticipator.Hashcode, Object = type });
                if (storable != null)
                {
                    historyParticipator.Object = storable;
                }
            }
        }

        #endregion

        #region Initial loading

        /// <summary>
        /// Loads the stored records into the storable collections of the DataCollection, with up
        /// to maxParallelLoads collections at a time, in the order the InitialLoading flags are
        /// waited for (clients, persons, billing data, article summaries, production types,
        /// warehouses, article groups, reminders) and then the rest. Collections filled on demand
        /// (processes, positions, history, mails and the per-process copies) are left out;
        /// persons are read by type through GetAllPersons, the collections kept by named
        /// statements through LoadDefinitionCollections; archived records are skipped unless
        /// includeArchived is set. Progress is reported through
        /// LoadingProgress, counting from startStep.
        /// </summary>
        public static void InitialLoadingAsynchronous(DataCollection dataCollection, int startStep, bool includeArchived, int maxParallelLoads)
        {
            // Changes made from here on are replayed by the synchronizer after loading.
            SynchronizingLogDataAccessObject.StartUpLastSyncLogId = SynchronizingLogDataAccessObject.GetMaxId(dataCollection);

            var collections = GetInitialLoadingCollections(dataCollection);
            var groups = new List<Tuple<Func<Type, bool>, Action>>
            {
                Tuple.Create<Func<Type, bool>, Action>(t => typeof(Client).IsAssignableFrom(t), () => InitialLoading.ClientsLoaded = true),
                Tuple.Create<Func<Type, bool>, Action>(t => typeof(Person).IsAssignableFrom(t), () => { dataCollection.GetAllPersons(); InitialLoading.PersonLoaded = true; }),
                Tuple.Create<Func<Type, bool>, Action>(t => typeof(Tax).IsAssignableFrom(t) || typeof(Terms).IsAssignableFrom(t) || typeof(Payment).IsAssignableFrom(t) || typeof(Shipping).IsAssignableFrom(t) || typeof(Account).IsAssignableFrom(t), () => InitialLoading.BillingsLoaded = true),
                Tuple.Create<Func<Type, bool>, Action>(t => typeof(ArticleSummary).IsAssignableFrom(t), () => InitialLoading.SummariesLoaded = true),
                Tuple.Create<Func<Type, bool>, Action>(t => typeof(ProductionType).IsAssignableFrom(t), () => InitialLoading.ProductionTypesLoaded = true),
                Tuple.Create<Func<Type, bool>, Action>(t => typeof(Warehouse).IsAssignableFrom(t) || typeof(WarehouseStoragePlace).IsAssignableFrom(t), () => InitialLoading.WarehouseLoaded = true),
                Tuple.Create<Func<Type, bool>, Action>(t => typeof(BaseArticleGroup).IsAssignableFrom(t), () => InitialLoading.ArticleGroupsLoaded = true),
                Tuple.Create<Func<Type, bool>, Action>(t => typeof(Reminder).IsAssignableFrom(t), () => InitialLoading.UserReminderLoaded = true),
            };

            var maxSteps = startStep + collections.Count + 1;
            var currentStep = startStep;
            Action stepDone = () =>
            {
                var step = Interlocked.Increment(ref currentStep);
                LoadingProgress?.Invoke(typeof(StoringProcessor), new InitialLoadingProgressEventArgs() { CurrentStep = step, MaxSteps = maxSteps });
            };
            var parallelOptions = new ParallelOptions() { MaxDegreeOfParallelism = Math.Max(1, maxParallelLoads) };

            var remaining = collections.ToList();
            foreach (var group in groups)
            {
                var groupCollections = remaining.Where(c => group.Item1(c.Item2)).ToList();
                remaining.RemoveAll(c => groupCollections.Contains(c));
                Parallel.ForEach(groupCollections, parallelOptions, collection =>
                {
                    LoadCollection(dataCollection, collection.Item1, collection.Item2, includeArchived);
                    stepDone();
                });
                group.Item2();
            }
            Parallel.ForEach(remaining, parallelOptions, collection =>
            {
                LoadCollection(dataCollection, collection.Item1, collection.Item2, includeArchived);
                stepDone();
            });

            dataCollection.LoadDefinitionCollections();
            AddReferencesForSupplies(dataCollection, dataCollection.Supplies.ToList());
            var bulkPrices = dataCollection.BulkPrices.ToLookup(bp => bp.ArticleSummaryHashcode);
            foreach (var summary in dataCollection.ArticleSummaries.ToList())
            {
                summary.AssignBulkPrices(bulkPrices);
            }

            // Generic text variables are offered as exportable properties of their owner type.
            foreach (var genericTextVariable in dataCollection.GenericTextVariables.Where(g => !g.IsDeleted).ToList())
            {
                GenericTextVariableController.TransformGenericTextVariableToPropertyAndAddToExportableProperties(genericTextVariable);
            }

            // The settings were read before the start registered the lookups of their countries
            // and languages, and the user logged in before the groups were loaded: both read again.
            dataCollection.IxriNoSettings.Load();
            dataCollection.CurrentUser?.Load();

            stepDone();
            InitialLoading.AllLoaded = true;
        }

        private static readonly Type[] OnDemandTypes = new[] { typeof(Process), typeof(Position), typeof(History), typeof(Mail), typeof(ProcessMail) };

        /// <summary>
        /// The storable collections of the DataCollection (instance fields, auto-property backing
        /// fields included) whose records the GenericStorableController can load, each once.
        /// </summary>
        private static List<Tuple<ICollection, Type>> GetInitialLoadingCollections(DataCollection dataCollection)
        {
            var result = new List<Tuple<ICollection, Type>>();
            foreach (var field in typeof(DataCollection).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                var collection = field.GetValue(dataCollection) as ICollection;
                if (collection == null || result.Any(r => ReferenceEquals(r.Item1, collection)))
                {
                    continue;
                }

                var elementType = GetStorableDictionaryElementType(collection.GetType());
                if (elementType == null
                    || elementType.IsAbstract
                    || elementType.IsInterface
                    || elementType.GetConstructor(Type.EmptyTypes) == null
                    || !GenericStorableUtils.IsGenericStorable(elementType)
                    || OnDemandTypes.Any(t => t.IsAssignableFrom(elementType))
                    || typeof(Person).IsAssignableFrom(elementType)
                    || elementType.Name.EndsWith("Copy", StringComparison.Ordinal)
                    || IsWebserviceStorableDictionary(collection.GetType()))
                {
                    continue;
                }
                result.Add(Tuple.Create(collection, elementType));
            }
            return result;
        }

        private static Type GetStorableDictionaryElementType(Type collectionType)
        {
            for (var type = collectionType; type != null; type = type.BaseType)
            {
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(StorableDictionary<>))
                {
                    return type.GetGenericArguments()[0];
                }
            }
            return null;
        }

        private static bool IsWebserviceStorableDictionary(Type collectionType)
        {
            for (var type = collectionType; type != null; type = type.BaseType)
            {
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(WebserviceStorableDictionary<,>))
                {
                    return true;
                }
            }
            return false;
        }

        private static void LoadCollection(DataCollection dataCollection, ICollection collection, Type elementType, bool includeArchived)
        {
            try
            {
                string sqlFilter = null;
                var archivedProperty = elementType.GetProperty("IsArchived");
                var archivedAttribute = archivedProperty?.GetCustomAttribute<Core.Storing.Attributes.StorableProperty>();
                if (!includeArchived && archivedAttribute != null)
                {
                    sqlFilter = "c0.`" + GenericStorableUtils.GetPropertyColumnName(archivedProperty, archivedAttribute) + "` = 0";
                }

                IList loaded;
                try
                {
                    loaded = dataCollection.GenericStorableController.LoadAll(elementType, null, sqlFilter);
                }
                catch (Exception) when (sqlFilter != null)
                {
                    // The archived column may sit on a joined table; then everything is loaded.
                    loaded = dataCollection.GenericStorableController.LoadAll(elementType, null, null);
                }
                var identityMap = collection as IIdentityMap;
                foreach (var storable in loaded)
                {
                    if (identityMap != null)
                    {
                        identityMap.Add(storable);
                    }
                }
            }
            catch (Exception ex)
            {
                // One collection that fails to load does not stop the others.
                ex.Log(elementType.FullName);
            }
        }

        #endregion
    }
}
