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

namespace IxriNo.DataWarehouse.Controller.STM.Tasks
{
    ///<summary>
    /// repeat a given process on a certain date.
    ///</summary>

    public class CycleProcessTask : ITask
    {
        #region ITask-Implementation

        /// <summary>
        /// Identifies this task's own schedule entry; Run uses it to look up NextExecution.
        /// </summary>
        public string Hashcode { get; set; }

        ///<summary>
        /// The CycleProcessHashcode of the CycleProcess to repeat.
        ///</summary>
        [DynamicConfiguration.CycleProcessHashcodeProperty("FormCycle", Mandatory = true)]
        public string CycleProcessHashcode { get; set; }

        ///<summary>
        /// the delivery date for the cloned processes are generated from today (The date the task is run) + the specified  number of days 
        ///</summary>
        [DynamicConfiguration.IntProperty("FormDeliveryDateAddDays")]
        public int DeliveryDateAddDays { get; set; }

        [DynamicConfiguration.DateProperty("FormStart")]
        public DateTime? DateStart { get; set; }

        [DynamicConfiguration.DateProperty("FormEnd")]
        public DateTime? DateEnd { get; set; }

        public FailureBehavior FailureBehavior { get { return FailureBehavior.Ignore; } }

        /// <summary>
        /// The task implementation.
        /// 
        /// In this method each process connected to the cycle process is cloned, the identifier number, event name, 
        /// date, delivery date and status of the clone are reset, and due rentals and kickback values are added.
        /// 
        /// The cloned process is saved after all necessary modifications are done and a history entry 
        /// of the action is recorded.
        ///</summary>
        public void Run()
        {
            // A run that starts late uses the date it was scheduled for, not today. Missed runs
            // then produce processes dated to their slot, and the DateStart and DateEnd checks use
            // that date.
            var now = DateTime.Now.Date;
            var task = STMController.GetAllTasks().FirstOrDefault(stm => stm.Hashcode == Hashcode);
            if (task != null && task.NextExecution < DateTime.Now)
                now = task.NextExecution.Date;

            var dataCollection = DataCollection.CurrentInstance;
            if (dataCollection == null || dataCollection.Processes == null || dataCollection.CycleProcesses == null)
                return;

            var shouldProceed = true;

            // step 0: Check execution date range
            if(DateStart != null && DateStart.Value.Date > now)
                shouldProceed = false;

            if(DateEnd != null && DateEnd.Value.Date < now)
                shouldProceed = false;

            // step 1: load &  check connected cycle process
            var cycleProcess = dataCollection.GetCycleProcess(CycleProcessHashcode);
            if (cycleProcess == null)
                shouldProceed = false;

            if (shouldProceed)
            {
                DataCollection dataCollectin = DataCollection.CurrentInstance;
                bool loadPositions = true;
                bool loadOnlyUnmachedPositions = true;
                bool showEmailSendFailures = false;
                bool hasEmailSendFailures = false;
                List<ProcessVariation> filterProcessVariations = Extensions.SingleObjectToList(ProcessVariation.Confirmation);
                ProcessReportType filterProcessReportType = ProcessReportType.CycleTemplates;
                DateTime? queryDateFrom = null;
                DateTime? queryDateTo = null;

                int count;
                // This fills dataCollection.Processes with confirmations of the cycle-template
                // report type, including their unmatched positions, before the in-memory query
                // below. The count it returns is not used.
                ProcessSqlFilter.Filter(dataCollectin, null, loadPositions, loadOnlyUnmachedPositions,
                    showEmailSendFailures,
                    hasEmailSendFailures, null, null, null, filterProcessVariations, filterProcessReportType,
                    queryDateFrom, queryDateTo, null, null, null, null, null, null, null, null, null, 0, null, null, null, null, null, null, null, null, out count);


                // step 2: for each connected process
                //          A) clone the original process
                //          B) changes the date to now
                //          B) some important attributes are resetted
                //          C) store the process and log history
                foreach (var process in dataCollection.Processes.Where(p => !p.IsArchived && !p.IsDeleted && p.CycleProcess != null && p.CycleProcess.Hashcode == cycleProcess.Hashcode).ToList())
                {
                    // The source process is fully loaded and augmented first, so the clone carries
                    // its positions and linked objects.
                    process.Load();
                    process.AugmentAll(dataCollection);

                    Process cloned = new Process();
                    process.Clone(ref cloned);
                    if (cloned.Person == null)
                        continue;

                // get ProcessIdentifier
                    GenericNumber genericNumber = GenericNumberAssignment.GetGenericNumber(dataCollection.GenericNumberAssignments, cloned.Client, cloned.ProcessType, cloned.ProcessVariation);

                    // Reserving the identifier uses up a number from the generic number sequence
                    // even if a later step throws.
                    cloned.Identifier = genericNumber.ReserveNumber(ProcessController.GetTextReplacementListForIdentifier(cloned));
                    cloned.EventName = process.CycleProcess.CycleProcessType.DisplayNameTranslated + " " + process.EventName;
                    cloned.Date = now;
                    // DeliveryDateAddDays is added to the effective run date. For example, a run
                    // for the 10th with 3 gives a delivery date of the 13th.
                    cloned.DeliveryDate = now.AddDays(DeliveryDateAddDays);
                    cloned.ProcessStatus = ProcessStatus.Open;
                    cloned.IsLoaded = true;

                foreach (Position pos in cloned.Positions)
                {
                    // The clone's positions take the current article summary data, not the values
                    // copied from the source.
                    PositionController.CopySummaryDataToPosition(pos);
                }

                // The customer is looked up by the process person's source hashcode, so it is the
                // stored customer record rather than the process's copy.
                Customer customer = dataCollection.GetPersonCustomer(cloned.Person != null ? cloned.Person.SourceHashcode : cloned.Person.Hashcode);
                cloned.Comment3 = DeviceMovementController.GenerateReleaseGroupSummaryString(dataCollection, customer.Hashcode);

                // Zero minimums are passed here. Due rental positions are added to the clone
                // itself instead of a separate process, so the out process is ignored.
                List<Position> dmPositions = DeviceMovementController.HandleDueRentals(dataCollection, customer, cloned, 0,
                                                                                       0, 0, out Process tmp);

                // The new rental positions are pointed at the clone before they join its
                // positions, so they are stored under it.
                dmPositions.ForEach(p => p.Process = cloned);
                cloned.Positions.AddRange(dmPositions);

                cloned.KickbackReceiver = customer.KickbackPartner;
                cloned.KickbackReceiver2 = customer.Kickback2Partner;

        
           
                List<ProcessKickbackProfitShareResult> processKickbackProfitShareResults = cloned.ProcessKickbackProfitShareResults;
                // Kickback is calculated after the rental positions are added, so those positions
                // count toward the kickback values.
                ProcessKickbackController.CalculateKickbackValuesForProcess(DataCollection.CurrentInstance, cloned, cloned.KickbackReceiver, cloned.KickbackReceiver2, ref processKickbackProfitShareResults);

                    // The clone is added to the collection and stored, and a "CREATED" history
                    // entry is then written for it.
                    dataCollection.Processes.Add(cloned);
                    StoringProcessor.HandleStorable(cloned);
                    HistoryHandlerController.AddHistory(dataCollection, ProcessController.CreateHistoryForProcess(dataCollection, cloned, HistoryAction.GetAction(dataCollection.Configuration, "CREATED")), true);
                }
            }
        }

        public string Validate()
        {
            return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageScheduledTaskValidationNoResult");
        }
        #endregion
    }
}
