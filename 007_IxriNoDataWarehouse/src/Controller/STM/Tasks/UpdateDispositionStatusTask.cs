/*
 * Rechecks offers and confirmations whose disposition precalculation is older than StaleAgeMinutes
 * or has never been set. Run first loads offers and confirmations with positions through
 * ProcessSqlFilter. It keeps only processes whose last working day, or date, falls within the last
 * four months, and handles those with the oldest or missing precalculation first. Each process is
 * locked through the synchronizing log, reloaded, run through summary overbooking validation and
 * stored, then released.
 */
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using DynamicConfiguration = IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Controller.Synchronizing;

namespace IxriNo.DataWarehouse.Controller.STM.Tasks
{
    /// <summary>
    /// Update the disposition status of offers and confirmations that have not been updated recently.
    /// </summary>
    public class UpdateDispositionStatusTask : ITask
    {
        #region ITask-Implementation

        public string Hashcode { get; set; }

        /// <summary>
        /// Minutes After the most recent change to a process requiring disposition status recalculation to recalculate the disposition status.
        /// </summary>
        [DynamicConfiguration.IntProperty("FormStaleAge")]
        public int StaleAgeMinutes { get; set; }
  
        public FailureBehavior FailureBehavior { get { return FailureBehavior.Ignore; } }

        public void Run()
        {
            if (DataCollection.CurrentInstance == null || DataCollection.CurrentInstance.Processes == null) return;

            // Load all required processes
            int count;
            // Loads offers and confirmations with their positions, so the in-memory Processes list
            // holds them before the filter below.
            ProcessSqlFilter.Filter(DataCollection.CurrentInstance, null, true, true, false, false, null, null, null,
                new List<ProcessVariation>
                {
                    ProcessVariation.Offer,
                    ProcessVariation.Confirmation
                },
                null, null, null, null, null, null, null, null, null, null, null, null, 0, null, null, null, null, null, null, null, null, out count
            );

            // Filter the necessary processes
            var processes = DataCollection.CurrentInstance.Processes.Where(pr =>
                !pr.IsArchived &&
                !pr.IsDeleted &&
                pr.ProcessVariation.In(ProcessVariation.Offer, ProcessVariation.Confirmation) &&
                (pr.DispositionStatusPrecalculationDate == null || pr.DispositionStatusPrecalculationDate < DateTime.Now.Subtract(TimeSpan.FromMinutes(StaleAgeMinutes)))
            ).ToList().Where(pr => (pr.LastWorkingDay ?? pr.Date) > DateTime.Now.AddMonths(-4)).OrderBy(pr => pr.DispositionStatusPrecalculationDate);

            // The synchronizing log provides the locks, so a process that is already locked
            // elsewhere is skipped in this run.
            var synchronizingLogDAO = new SynchronizingLogDataAccessObject(DataCollection.CurrentInstance);

            // With StaleAgeMinutes 60, only processes last precalculated over an hour ago or never
            // are picked. Null dates sort first in OrderBy, so never-calculated processes come
            // first.
            foreach (var process in processes)
            {
                if (!synchronizingLogDAO.ObjectIsLocked(process))
                {
                    try
                    {
                        // The lock is taken before loading, so the load, validation and store
                        // happen while the process is held.
                        synchronizingLogDAO.LockObject(process, null);
                        process.Load(false, true);
                        // Runs summary overbooking validation on the freshly loaded positions
                        // before the process is stored.
                        ValidationController.ValidateSummaryOverbooking(DataCollection.CurrentInstance, process.ProcessVariation, process, process.Positions, process.RevisionBaseName, process.Revision);
                        // Stores the process with the current time, using the same DAO that holds
                        // the lock.
                        StoringProcessor.UpdateStorable(DataCollection.CurrentInstance, synchronizingLogDAO, process, DateTime.Now);
                    }
                    catch (Exception ex)
                    {
                        // A failure is only logged, so one process does not stop the rest of the
                        // loop.
                        ex.Log();
                    }
                    // The release runs after both success and a logged failure, so the lock is not
                    // left behind.
                    synchronizingLogDAO.ReleaseObject(process);
                }
            }
        }

        public string Validate()
        {
            // Returns a fixed translated message and checks nothing.
            return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageScheduledTaskValidationNoResult");
        }

        #endregion
    }
}
