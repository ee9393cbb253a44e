/*
 * Runs a background loop that replays the synchronizing log into local data. Every five seconds it
 * reads the log rows after the last id handled and applies each NEW, EDIT, DELETE or LOGOUT row
 * through the DAO. It then bulk-writes the helper objects other code has placed in a shared static
 * list. One instance is created through Instance, and creating it starts the worker. The
 * ThreadUtilities object passed in carries the stop request and the running and stopped signals.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using IxriNo.DataWarehouse.Models.Synchronizing;
using IxriNo.DataWarehouse.Models;
using System.Linq;
using IxriNo.DataWarehouse.Interfaces;

namespace IxriNo.DataWarehouse.Controller.Synchronizing
{
    #region public class SynchronizingProcessor
    /// <summary>
    /// SynchronizingProcessor contains the logic to listen to syncLog and executes the actions. 
    /// </summary>
    public class SynchronizingProcessor
    {
        /// <summary>
        /// Pause after each load and save round; a stop request is noticed only after it, so
        /// stopping can take up to five seconds plus one round.
        /// </summary>
        const int IDLE_TIMEOUT_MILLISECONDS = 5000;
        #region class-private members
        DataCollection _dataCollection;
        SynchronizingLogDataAccessObject _syncLogDao;
        IMainWindow _mainWindow;
        /// <summary>
        /// Producers must add under SynchronizingLogHelperObjectLockObject; DoSave drains the list
        /// under the same lock.
        /// </summary>
        public static List<SynchronizingLogHelperObject> SynchronizingLogHelperObjectsToStore = new List<SynchronizingLogHelperObject>();
        public static object SynchronizingLogHelperObjectLockObject = new object();
        #endregion

        public DataCollection DataCollection
        {
            get { return _dataCollection; }
        }

        /// <summary>
        /// Set-only; whatever was set is handed to LogoutDefinition for LOGOUT rows, and it is null
        /// until set.
        /// </summary>
        public IMainWindow MainWindow
        {
            set { _mainWindow = value; }
        }

        #region singleton implementation
        static SynchronizingProcessor _instance;
        /// <summary>
        /// Lazily creates the single instance; arguments given on later calls are ignored and the
        /// first instance is returned.
        /// </summary>
        public static SynchronizingProcessor Instance(DataCollection dataCollection, ThreadUtilities threadUtilities)
        {
            if (_instance == null)
            {
                _instance = new SynchronizingProcessor(dataCollection, threadUtilities);
            }
            return _instance;
        }
        #endregion

        #region ctor
        /// <summary>
        /// Queues the worker immediately, so it may start before Instance has returned.
        /// </summary>
        private SynchronizingProcessor(DataCollection dataCollection, ThreadUtilities threadUtilities)
        {
            _dataCollection = dataCollection;
            _syncLogDao = new SynchronizingLogDataAccessObject(dataCollection);

            // create worker
            ThreadPool.QueueUserWorkItem(DoWork, threadUtilities);
        }
        #endregion
        #region Worker

        /// <summary>
        /// Runs the synchronizing loop, starting at StartUpLastSyncLogId, until stop is requested.
        /// </summary>
        /// <param name="state"></param>
        private void DoWork(object state)
        {
            // tell the universe, that we are now running
            var tu = (ThreadUtilities)state;
            // IsRunning is cleared and IsStopped set after the loop ends, so a caller can wait on
            // IsStopped for shutdown.
            tu.IsRunning = true;

            // The starting id comes from StartUpLastSyncLogId; lastID is then carried across
            // rounds by ref, so each round reads only newer rows.
            var lastID = SynchronizingLogDataAccessObject.StartUpLastSyncLogId;
            // loop until stop is requested
            while (!tu.StopRunning)
            {
                DoLoad(ref lastID);

                // then: do something usefull
                DoSave();

                // wait IDLE_TIMEOUT_MILLISECONDS milliseconds
                Thread.Sleep(IDLE_TIMEOUT_MILLISECONDS);
            }

            tu.IsRunning = false;
            tu.IsStopped.Set();
        }

        /// <summary>
        /// Load items from former changes. (Maintenance)
        /// Or fill up queue at initialization.
        /// </summary>
        private void DoLoad(ref int lastID)
        {
            try
            {
                // create queue of items to synchronize
                var items = new Queue<SynchronizingLog>();

                // The DAO returns the rows after lastID.
                items = _syncLogDao.GetChangedItems(lastID);

                var updateNumbers = false;
                // A large backlog is only logged as a warning; every row is still processed.
                if (items.Count > 999)
                    ExceptionLog.Log("Many items in sync log queue: " + items.Count);
                while (items.Count > 0)
                {
                    var nextqueueItem = items.Dequeue();
                    // lastID advances before the row is handled, including duplicates and rows
                    // that fail twice, so no row is read again in a later round.
                    lastID = nextqueueItem.Id;
                    if (nextqueueItem.IsDuplicate)
                        continue;
                    // Later NEW/EDIT rows for the same hashcode, up to its next DELETE, are flagged,
                    // so one reload covers several edits queued in this round.
                    DeduplicateSyncLogQueue(nextqueueItem, ref items);
                    // A failing row gets one retry after one second; if that fails too it is
                    // logged and skipped.
                    try
                    {
                        updateNumbers = DoSyncLogAction(updateNumbers, nextqueueItem);

                    }
                    catch (Exception ex)
                    {
                        ExceptionLog.Log("SyncLog failed at first try:\n" + nextqueueItem.Action + "\n" + nextqueueItem.Object + "\n" + nextqueueItem.Hashcode);
                        ex.Log(null);

                        try
                        {
                            System.Threading.Thread.Sleep(1000);
                            updateNumbers = DoSyncLogAction(updateNumbers, nextqueueItem);
                        }
                        catch (Exception ex2)
                        {
                            ExceptionLog.Log("SyncLog failed at last try:\n" + nextqueueItem.Action + "\n" + nextqueueItem.Object + "\n" + nextqueueItem.Hashcode);
                            ex2.Log(null);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        


        public void DoSave()
        {
            try
            {
                lock (SynchronizingLogHelperObjectLockObject)
                {
                    if (SynchronizingLogHelperObjectsToStore.Count > 0)
                    {
                        SynchronizingLogDataAccessObject.BulkCreateSynchronizingLog(SynchronizingLogHelperObjectsToStore);
                        SynchronizingLogHelperObjectsToStore.Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        /// <summary>
        /// Rows with a null Object or Object ARTICLE are skipped. Action is upper-cased, so case
        /// does not matter, and unknown actions do nothing. NEW sets the returned flag; other
        /// actions pass the incoming value through.
        /// </summary>
        private bool DoSyncLogAction(bool updateNumbers, SynchronizingLog log)
        {

            if (log.Object != null && log.Object.ToString() != "ARTICLE")
            {
                // we now do one additional hit, so that we got the full record to edit/save
                switch (log.Action.ToUpper())
                {
                    case "NEW":
                        _syncLogDao.LoadDefinition(log);
                        updateNumbers = true;
                        break;
                    case "EDIT":
                        _syncLogDao.LoadDefinition(log);
                        break;
                    case "DELETE":
                        _syncLogDao.DeleteDefinition(log);
                        break;
                    case "LOGOUT":
                        _syncLogDao.LogoutDefinition(log, _mainWindow);
                        break;
                }
            }

            return updateNumbers;
        }

        
        /// <summary>
        /// Flags later NEW or EDIT rows for the same hashcode up to the next DELETE of it. For a
        /// current EDIT A with remaining [EDIT A, EDIT B, DELETE A, EDIT A], only the first EDIT A
        /// is flagged. Errors are logged with the current row.
        /// </summary>
        public static void DeduplicateSyncLogQueue(SynchronizingLog currentProcessingSyncLogItem, ref Queue<SynchronizingLog> items)
        {
            try
            {
                if (currentProcessingSyncLogItem.Action.In(new[] { "NEW", "EDIT" }))
                {
                    items.TakeWhile(i => !(i.Hashcode == currentProcessingSyncLogItem.Hashcode && i.Action.In(new[] { "DELETE" }))).Where(i => i != currentProcessingSyncLogItem && i.Hashcode == currentProcessingSyncLogItem.Hashcode && i.Action.In(new[] { "NEW", "EDIT" })).ToList().ForEach(d =>
                        {
                            d.IsDuplicate = true;
                        });
                }
            }
            catch (Exception ex)
            {
                ex.Log(currentProcessingSyncLogItem);
            }
        }
        #endregion 
    }
    #endregion
}
