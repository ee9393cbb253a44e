using IxriNo.Core.Storing;
using System;
using System.Collections.Generic;
using System.Windows.Threading;

namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>
    /// Progress of the initial background load. StoringProcessor.InitialLoadingAsynchronous sets a
    /// flag once the collections of its group have loaded, and AllLoaded at the very end. Screens
    /// use CheckLoaded to defer work until the data they need is there.
    /// </summary>
    public static class InitialLoading
    {
        private class PendingCheck
        {
            public Dispatcher Dispatcher;
            public Func<bool> LoadCondition;
            public Action Execute;
        }

        private static readonly object _lock = new object();
        private static readonly List<PendingCheck> _pendingChecks = new List<PendingCheck>();

        private static volatile bool _clientsLoaded;
        private static volatile bool _personLoaded;
        private static volatile bool _billingsLoaded;
        private static volatile bool _summariesLoaded;
        private static volatile bool _productionTypesLoaded;
        private static volatile bool _warehouseLoaded;
        private static volatile bool _articleGroupsLoaded;
        private static volatile bool _userReminderLoaded;
        private static volatile bool _allLoaded;

        /// <summary>
        /// Raised after any of the flags has changed, on the thread that changed it. The sender is
        /// null and the event arguments are empty.
        /// </summary>
        public static event EventHandler<StorableEventArgs> LoadingStatusChanged;

        public static bool ClientsLoaded { get { return _clientsLoaded; } set { _clientsLoaded = value; OnStatusChanged(); } }
        public static bool PersonLoaded { get { return _personLoaded; } set { _personLoaded = value; OnStatusChanged(); } }
        /// <summary>Taxes, terms, payments, shippings and accounts.</summary>
        public static bool BillingsLoaded { get { return _billingsLoaded; } set { _billingsLoaded = value; OnStatusChanged(); } }
        public static bool SummariesLoaded { get { return _summariesLoaded; } set { _summariesLoaded = value; OnStatusChanged(); } }
        public static bool ProductionTypesLoaded { get { return _productionTypesLoaded; } set { _productionTypesLoaded = value; OnStatusChanged(); } }
        /// <summary>Warehouses and their storage places.</summary>
        public static bool WarehouseLoaded { get { return _warehouseLoaded; } set { _warehouseLoaded = value; OnStatusChanged(); } }
        public static bool ArticleGroupsLoaded { get { return _articleGroupsLoaded; } set { _articleGroupsLoaded = value; OnStatusChanged(); } }
        public static bool UserReminderLoaded { get { return _userReminderLoaded; } set { _userReminderLoaded = value; OnStatusChanged(); } }
        /// <summary>Set last, once every collection of the initial load is in memory.</summary>
        public static bool AllLoaded { get { return _allLoaded; } set { _allLoaded = value; OnStatusChanged(); } }

        /// <summary>
        /// Runs execute once loadCondition holds: at once, on the calling thread, if it holds
        /// already; otherwise on the first flag change after which it holds, and only that once.
        /// A deferred call goes to the dispatcher of dispatchOn (asynchronously) when dispatchOn is
        /// a WPF object; with null or any other object it runs on the thread that set the flag.
        /// </summary>
        public static void CheckLoaded(object dispatchOn, Func<bool> loadCondition, Action execute)
        {
            if (loadCondition == null || execute == null)
                return;

            lock (_lock)
            {
                if (!loadCondition())
                {
                    _pendingChecks.Add(new PendingCheck
                    {
                        Dispatcher = (dispatchOn as DispatcherObject)?.Dispatcher,
                        LoadCondition = loadCondition,
                        Execute = execute,
                    });
                    return;
                }
            }

            execute();
        }

        /// <summary>
        /// Takes the pending checks whose condition now holds out of the list and runs them, then
        /// raises LoadingStatusChanged. A failing callback is logged and does not stop the others
        /// or the loading.
        /// </summary>
        private static void OnStatusChanged()
        {
            var due = new List<PendingCheck>();
            lock (_lock)
            {
                for (int i = _pendingChecks.Count - 1; i >= 0; i--)
                {
                    if (_pendingChecks[i].LoadCondition())
                    {
                        due.Insert(0, _pendingChecks[i]);
                        _pendingChecks.RemoveAt(i);
                    }
                }
            }

            foreach (var check in due)
            {
                try
                {
                    if (check.Dispatcher != null && !check.Dispatcher.CheckAccess())
                        check.Dispatcher.BeginInvoke(check.Execute);
                    else
                        check.Execute();
                }
                catch (Exception ex)
                {
                    ExceptionLog.Log(ex);
                }
            }

            LoadingStatusChanged?.Invoke(null, new StorableEventArgs());
        }
    }
}
