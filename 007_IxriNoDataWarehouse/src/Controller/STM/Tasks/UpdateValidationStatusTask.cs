/*
 * Recalculates the validation status of processes whose precalculated status is older than
 * StaleAgeMinutes. Run loads processes through the SQL filter and picks stale ones that are
 * neither archived nor deleted. For each one not reported as locked, it takes a lock through
 * SynchronizingLogDataAccessObject and loads the process. It then checks rental return counts,
 * validates the process and updates its status and progress precalculation before releasing the
 * lock.
 */
using System;
using System.Linq;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;

namespace IxriNo.DataWarehouse.Controller.STM.Tasks
{
    public class UpdateValidationStatusTask : ITask
    {
        public string Hashcode { get; set; }

        public FailureBehavior FailureBehavior => FailureBehavior.Ignore;

        [IntProperty("FormStaleAge")]
        public int StaleAgeMinutes { get; set; }

        public void Run()
        {
            // Without a current data collection or process list there is nothing to check, and the
            // run ends silently.
            if (DataCollection.CurrentInstance == null || DataCollection.CurrentInstance.Processes == null)
            {
                return;
            }

            ProcessSqlFilter.Filter(DataCollection.CurrentInstance, null, true, true, false, false, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, 0, null, null, null, null, null, null, null, null, out int total, null);

            // The cutoff is now minus StaleAgeMinutes: with 30 and a clock of 10:00, a status
            // precalculated at 9:29 is stale and one at 9:31 is not. A value of zero makes every
            // earlier date stale.
            var staleProcesses = DataCollection.CurrentInstance.Processes.Where(pr =>
                !pr.IsArchived &&
                !pr.IsDeleted &&
                pr.ValidationStatusPrecalculationDate < DateTime.Now.Subtract(TimeSpan.FromMinutes(StaleAgeMinutes)))
                .ToList();
            SynchronizingLogDataAccessObject sql = new SynchronizingLogDataAccessObject(DataCollection.CurrentInstance);
            foreach (var process in staleProcesses)
            {
                // Processes reported as locked are skipped for this run rather than waited on.
                if (sql.ObjectIsLocked(process))
                {
                    continue;
                }

                // The lock is released even if a step below throws. The exception then ends the
                // run, which FailureBehavior.Ignore swallows.
                sql.LockObject(process);

                try
                {
                    process.Load(false, true, false, false, false, false, false, false, false, false, false);

                    ArticleDeliveryController.CheckRentalArticleReturnCountsForProcessTimeless(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Client, process);
                    ValidationController.Validate(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Client, process, process.ProcessType, process.ProcessVariation, process.Positions, process.Person, DataCollection.CurrentInstance.ArticleInstances, DataCollection.CurrentInstance.TransportCollection, process.ProcessDiscount, process.EventCountry);
                    process.UpdateValidationStatus();
                    // The progress update is given a list copy of all processes, not just the
                    // stale ones.
                    StoringProcessor.UpdateProcessProgressPrecalculated(DataCollection.CurrentInstance, process, DataCollection.CurrentInstance.Processes.ToList());
                }
                finally
                {
                    sql.ReleaseObject(process);
                }
            }
        }

        public string Validate()
        {
            return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageScheduledTaskValidationNoResult");
        }
    }
}
