/*
 * Works through a database queue of delivery-note requests. A run builds a key from the current
 * user name and session id, and a static set makes sure only one run per key is active at a time.
 * With that key it reserves up to ten of the newest unreserved, unexecuted rows, then loads every
 * unexecuted row reserved under the key. For each row it creates a delivery note from the source
 * process and stores it, optionally queues a print job, and then stamps the row as executed.
 * CreateDeliveryNote converts the source process, reserves a number, sets selected quantities per
 * article and hands them on to the delivery controllers.
 */
using IxriNo.DataWarehouse.Models.Storable;


using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models;
using System.Collections.Generic;
using IxriNo.Core.Storing;
using System.Data;
using System.Runtime.CompilerServices;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller.STM.Tasks
{
    /// <summary>
    /// Queue-driven task that creates delivery notes; ExportToFile and FilePath are configuration
    /// only, and Run does not read them.
    /// </summary>
    public class DeliveryNoteCreationTask : ITask
    {
        public string Hashcode { get; set; }

        /// <summary>
        /// Shared by all instances and locked on every access; it holds the keys of runs in
        /// progress.
        /// </summary>
        private static readonly HashSet<string> _runningKeys = new HashSet<string>();

        /// <summary>
        /// Combines two flags: a failure sends an email and the task may be restarted while it is
        /// running.
        /// </summary>
        public FailureBehavior FailureBehavior => FailureBehavior.SendEmail | FailureBehavior.RestartWhileRunning;

        [Models.STM.DynamicConfiguration.BooleanProperty("FormExport", false)]
        public bool ExportToFile { get; set; }

        [Models.STM.DynamicConfiguration.PathProperty("FormFilePath")]
        public string FilePath { get; set; }

        /// <summary>
        /// Run the task.
        /// </summary>
        public void Run()
        {
            // Stays null until this run has added its key, so the finally block never removes a
            // key that belongs to another active run.
            string runningKey = null;
            try
            {
                ExceptionLog.Log("DeliveryNoteCreationTask Run()");
                // With no current user the key starts with an empty name, e.g. "_" followed by the
                // session id.
                string runningTasksHashcode = $"{DataCollection.CurrentInstance.CurrentUser?.Username}_{DataCollection.CurrentInstance.Session.Id}";
                lock (_runningKeys)
                {
                    // Add returns false when the key is already present, meaning a run with the
                    // same key is active, so this run stops.
                    if (!_runningKeys.Add(runningTasksHashcode))
                    {
                        return;
                    }
                }
                runningKey = runningTasksHashcode;

                ExceptionLog.Log("DeliveryNoteCreationTask Before Command");
                //Step 1. Watch for Entries in the queue
                using (IDbCommand reserveChunkCommand = DataCollection.CurrentInstance.GenericStorableController.CommandProvider.CreateCommand())
                {
                    reserveChunkCommand.CommandText = _reserveNextChunk; //Not SQL Server compliant
                    reserveChunkCommand.Parameters.Add(DataCollection.CurrentInstance.Client.CreateParameter("@reservedBy", runningTasksHashcode ?? ""));
                    // The value returned is the number of rows that got this run's key in
                    // ReservedBy.
                    int rowsReserved = reserveChunkCommand.ExecuteNonQuery();

                    ExceptionLog.Log($"DeliveryNoteCreationTask Rows Reserverd: {rowsReserved.ToString()}");
                    // With no newly reserved row the run ends here, even if older rows are still
                    // reserved under this key.
                    if (rowsReserved == 0)
                    {
                        return;
                    }

                }

                // Backslashes and single quotes are doubled because the key is put into the filter
                // text directly instead of being passed as a parameter.
                string escapedHashcode = runningTasksHashcode.Replace("\\", "\\\\").Replace("'", "''");
                // Loads all unexecuted rows reserved under this key, including ones reserved by an
                // earlier run that did not finish.
                var queueItems = DataCollection.CurrentInstance.GenericStorableController.LoadAll<CreateDeliveryNoteTaskQueueItem>(IxriNo.Core.Storing.Models.LoadingOptions.Default, null, $"Executed IS NULL AND ReservedBy = '{escapedHashcode}'", true);
                
                ExceptionLog.Log($"DeliveryNoteCreationTask Queue Items: {queueItems.Count().ToString()}");
                //Step 2. Create Chunk-Based Lieferscheins
                foreach (var item in queueItems)
                {
                    // Each item has its own try block, so a failing item is logged, stays
                    // unexecuted and does not stop the others.
                    try
                    {
                        DataCollection.CurrentInstance.Processes.EnsureLoaded(item.ProcessHashcode);

                        var sourceProcess = DataCollection.CurrentInstance.Processes[item.ProcessHashcode];
                        // A missing source process skips the item without marking it executed.
                        if (sourceProcess == null)
                        {
                            continue;
                        }

                        sourceProcess.Load();

                        var deliveryNote = CreateDeliveryNote(sourceProcess, item.SubGroupHashcode);

                        // The note is stored before the print job is queued, and the job refers to
                        // the note through its hashcode.
                        StoringProcessor.HandleStorable(deliveryNote);

                        if (item.CreatePrintJob)
                        {
                            StoringProcessor.HandleStorable(new RemotePrintingQueueItem() { Amount = item.Amount, PrintServer = DataCollection.CurrentInstance.PrintServer[item.PrintServerHashcode], OwnerHashcode = deliveryNote.Hashcode, OwnerType = OwnerType.Process });
                        }

                        // The row is marked executed only after the note and any print job were
                        // handled; an exception before this leaves it reserved but unexecuted.
                        using (IDbCommand markExecutedCommand = DataCollection.CurrentInstance.GenericStorableController.CommandProvider.CreateCommand())
                        {
                            markExecutedCommand.CommandText = _markExecuted; //Not SQL Server compliant
                            markExecutedCommand.Parameters.Add(DataCollection.CurrentInstance.Client.CreateParameter("@hashcode", item.Hashcode));
                            markExecutedCommand.ExecuteNonQuery();
                        }
                    }
                    catch (System.Exception e)
                    {
                        e.Log();
                    }
                }
                ExceptionLog.Log("DeliveryNoteCreationTask End");
            }
            catch (System.Exception e)
            {

                // Any error outside the item loop is logged, and the finally block still releases
                // the key.
                e.Log();
            }
            finally
            {
                if (runningKey != null)
                {
                    lock (_runningKeys)
                    {
                        _runningKeys.Remove(runningKey);
                    }
                }
            }
          
        }

        /// <summary>
        /// Validates this instance.
        /// </summary>
        public string Validate()
        {
            return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageScheduledTaskValidationNoResult");
        }


        #region Lieferschein-Erstellung

        /// <summary>
        /// Reserves at most ten rows, newest Created first, that are neither executed nor reserved
        /// yet; NOW() stamps the reservation time.
        /// </summary>
        private readonly string _reserveNextChunk = $"UPDATE queue_deliverynotes SET Reserved = NOW(), ReservedBy = @reservedBy WHERE Executed IS NULL AND Reserved IS NULL ORDER BY Created DESC LIMIT 10;";

        private readonly string _markExecuted = $"UPDATE queue_deliverynotes SET Executed = NOW() WHERE Hashcode = @hashcode;";

        /// <summary>
        /// Creates a new delivery note for the given source process.
        /// </summary>
        /// <param name="sourceProcess">The Source of the new process.</param>
        /// <returns></returns>
        private Process CreateDeliveryNote(Process sourceProcess, string itemSubGroupHashcode)
        {
            // The source is loaded and augmented so that its positions and article data are
            // present for the conversion and the matching below.
            sourceProcess.Load();
            sourceProcess.AugmentAll(DataCollection.CurrentInstance, null);

            // Collects the serial storables that PrepareDeliveryStatusHelper adds; they are stored
            // at the end.
            List<IStorableBase> statusHelperToSerial = new List<IStorableBase>();

            // Create new Process
            var process = ControllerActionExecuter.Execute<CreateProcessConversionTargetAction, Process>(new List<Process> { sourceProcess }, (a) =>
            {
                a.DataCollection = DataCollection.CurrentInstance;
                // The source is converted into a DeliveryNote; First throws if the conversion
                // returns no process.
                a.TargetVariation = ProcessVariation.DeliveryNote;
            }, ExecutionBehaviour.SkipAllOnError).ResultSet.First();

            // Reserve GenericNumber for new Process
            GenericNumber genericNoteNumber = GenericNumberAssignment.GetGenericNumber(DataCollection.CurrentInstance.GenericNumberAssignments, process.Client, process.ProcessType, process.ProcessVariation);
            // The identifier is reserved from the number range for this client, process type and
            // variation.
            process.Identifier = genericNoteNumber.ReserveNumber(ProcessController.GetTextReplacementListForIdentifier(process), 0);
            process.EventName = sourceProcess.EventName;
            var statusHelpers = ArticleDeliveryController.CreateArticleDeliveryStatusHelperForSourceProcess(DataCollection.CurrentInstance, process, true, true, false, true, true);
            // Only Article positions of the queue item's subgroup are delivered; other positions
            // of the source are ignored.
            var itemPositions = sourceProcess.Positions.Where(p => p.SubGroupHashcode == itemSubGroupHashcode && p.PositionType == PositionType.Article).ToList();

            // Despite the whole statusHelpers deliverTools on the selected Articles
            foreach (var articleStatus in statusHelpers)
            {
                // Status helpers are matched to positions by their ArticleSummary; a helper
                // without a matching position keeps its values.
                Position supplyPosition = itemPositions.FirstOrDefault(p => p.ArticleSummary == articleStatus.Summary);

                if (supplyPosition != null)
                {
                    // For example, an amount of 5 over three storage places gives 5, 0 and 0,
                    // summing to 5; an amount of 0 gives all zeros.
                    if (articleStatus.Summary.ManagementType == ArticleManagementType.MassArticle && !articleStatus.Summary.UseSerials)
                    {
                        bool amountAssigned = false;
                        foreach (var article in articleStatus.WarehouseStoragePlaceArticles)
                        {
                            // Only the first storage place of a mass article receives the charged
                            // amount, so the summed SelectedQuantity equals the charged amount;
                            // zero or negative amounts select nothing.
                            var quantityToDeliver = amountAssigned ? 0 : supplyPosition.ChargedAmount;
                            if (quantityToDeliver > 0)
                            {
                                article.SelectedQuantity = quantityToDeliver;
                                amountAssigned = true;
                            }
                            else
                            {
                                article.SelectedQuantity = 0;
                            }
                        }
                        articleStatus.SelectedQuantity = articleStatus.WarehouseStoragePlaceArticles.Sum(wspa => wspa.SelectedQuantity);
                    }

                    else if (articleStatus.Summary.ManagementType == ArticleManagementType.Instance)
                    {
                        foreach (WarehouseStoragePlaceArticle wh in articleStatus.WarehouseStoragePlaceArticles)
                        {
                            // An instance is selected only if the position lists it, and the
                            // helper's quantity is the count of selected instances.
                            if (supplyPosition.Articles.Any(pa => pa.Article == wh.ArticleInstance))
                            {
                                wh.IsSelected = true;
                                wh.SelectedQuantity = 1;
                            }
                            else
                            {
                                wh.IsSelected = false;
                                wh.SelectedQuantity = 0;
                            }
                        }
                        articleStatus.SelectedQuantity = articleStatus.WarehouseStoragePlaceArticles.Count(wspa => wspa.IsSelected);
                    }

                    else if (articleStatus.Summary.ManagementType == ArticleManagementType.NoManagement)
                    {
                        // The cast drops any fractional part, e.g. 2.5 becomes 2; other management
                        // types keep their helper values.
                        articleStatus.SelectedQuantity = (int)supplyPosition.ChargedAmount;
                    }
                }
            }

            // Prepare Container for Backward movements
            ArticleDeliveryContainerController.PrepareContainer(DataCollection.CurrentInstance, statusHelpers, process, sourceProcess);

            // Prepare Position Articles
            ArticleDeliveryController.PreparePositionsFromStatusHelper(DataCollection.CurrentInstance, statusHelpers, process, sourceProcess.ToList());

            // Prepare Serials
            ArticleDeliveryController.PrepareDeliveryStatusHelper(DataCollection.CurrentInstance, process, statusHelpers, statusHelperToSerial);

            // Remove Empty Position(s)
            ArticleDeliveryPositionController.RemoveEmptyPositions(process);
            // Keeps only serials with the Delivered action in the positions that remain after
            // empty ones are removed.
            SerialDeliveryController.FilterSelectedSerialsInPositions(DataCollection.CurrentInstance, process, statusHelpers,
                SerialDeliveryStatusHelper.ActionType.Delivered);
            
            // Serial storables are stored only after the note's positions have been prepared.
            foreach(var serial in statusHelperToSerial)
            {
                StoringProcessor.HandleStorable(serial);
            }

            // The note is returned unstored; Run stores it with StoringProcessor.
            return process;
        }
        #endregion
    }
}
