/*
 * Sends automated reminders for open processes as a scheduled task. Run queries delivery notes,
 * ReLi, receipt notes and orders through ProcessSqlFilter. It then works on the active processes
 * of DataCollection.CurrentInstance and reads both reminder flag sets once before the loop. An
 * overdue return delivery or an order whose working days end today triggers a notification through
 * ReminderController. A flag is then set on the process so later runs skip it, and each check can
 * be switched off through its Boolean setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using CyraRex.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Controller.STM.Tasks
{
    public class ProcessReminderAutomationTask : ITask
    {
        public string Hashcode { get; set; }

        public FailureBehavior FailureBehavior => FailureBehavior.Default;

        [BooleanProperty(
            label: "FormReminderAutomationReturnDeliveryOverdue", 
            defaultValue: true, 
            ToolTip = "ToolTipReminderAutomationReturnDeliveryOverdue")]
        public bool AutomateReturnDeliveryOverdue { get; set; } 

        [BooleanProperty(
            label: "FormReminderAutomationOrderExpiring",
            defaultValue: true,
            ToolTip = "ToolTipReminderAutomationOrderExpiring")]
        public bool AutomateOrderExpiringReminder { get; set; } 

        public void Run()
        {
            // The out result is discarded; the list used below is read from
            // DataCollection.CurrentInstance.Processes, not taken from this call.
            ProcessSqlFilter.Filter(DataCollection.CurrentInstance,
                null,
                true,
                true,
                false,
                false,
                null,
                null,
                null,
                new List<ProcessVariation> { ProcessVariation.DeliveryNote, ProcessVariation.ReLi, ProcessVariation.ReceiptNote, ProcessVariation.Order }, // ProcessVariations
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                0,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                out _,
                null);

            // Processes of any variation pass this filter, so each branch in the loop checks the
            // variation again.
            List<Process> processes = DataCollection.CurrentInstance.Processes.Where(p => 
                !p.IsCancelled && 
                !p.IsArchived && 
                p.ProcessStatus != ProcessStatus.Finished).ToList();

            // Flags are fetched once for all candidates; flags set during this run are not read
            // back, and each process is visited only once in the loop.
            FlagCollection ReminderAutomationReturnDeliveryOverdueFlags = FlagsController.GetFlags(
                processes, 
                FlagType.ProcessReminderAutomationReturnDeliveryOverdue);
            FlagCollection ReminderAutomationOrderExpiringFlags = FlagsController.GetFlags(
                processes,
                FlagType.ProcessReminderAutomationOrderExpiring);

            foreach (Process process in processes)
            {
                // The two branches need different variations (note variations versus Order), so a
                // single process triggers at most one of them per run.
                if (AutomateReturnDeliveryOverdue &&
                    !ReminderAutomationReturnDeliveryOverdueFlags.IsSet(process) &&
                    process.ProcessVariation.In(ProcessVariation.DeliveryNote, ProcessVariation.ReLi, ProcessVariation.ReceiptNote))
                {
                    AutomateReturnDeliveryOverdue_Execute(process);
                }

                // Fires only when the working-days end time falls on the current date; a run on
                // any other day sends nothing for that order.
                if (AutomateOrderExpiringReminder &&
                    !ReminderAutomationOrderExpiringFlags.IsSet(process) &&
                    process.ProcessType.In(ProcessType.CharterProcess) &&
                    process.ProcessVariation.In(ProcessVariation.Order) &&
                    WorkingDayController.GetEndTime(process.WorkingDays).Date == DateTime.Now.Date)
                {
                    AutomateOrderExpiringReminder_Execute(process);
                }
            }
        }

        /// <summary>
        /// Notifies only while the note is not fully returned; when it is returned no flag is set,
        /// so the process is checked again on the next run.
        /// </summary>
        private static void AutomateReturnDeliveryOverdue_Execute(Process process)
        {
            process.Load(true, true, false, false, false, false, false, false, false, false, false);

            bool notifyManagement = false;

            // Rental, manufacturing and installation processes are checked on DeliveryNote and
            // ReLi, charter processes only on ReceiptNote; other combinations, such as a charter
            // delivery note, send nothing.
            if (process.ProcessType.In(ProcessType.RentalProcess, ProcessType.ManufacturingProcess, ProcessType.InstallationProcess) &&
                process.ProcessVariation.In(ProcessVariation.DeliveryNote, ProcessVariation.ReLi))
            {
                if (!ArticleDeliveryController.CheckIfDeliveryNoteFullyReturned(DataCollection.CurrentInstance, process))
                {
                    // The notification gets the root process, looked up by RootProcessHashcode,
                    // along with the note itself.
                    Process rootProcess = DataCollection.CurrentInstance.Processes[process.RootProcessHashcode];
                    ReminderController.SendNotificationForProcessReturnDeliveryOverdue(DataCollection.CurrentInstance, rootProcess, process);
                    notifyManagement = true;
                }
            }
            else if (process.ProcessType.In(ProcessType.CharterProcess) &&
                     process.ProcessVariation.In(ProcessVariation.ReceiptNote) &&
                     !ArticleDeliveryController.CheckIfDeliveryNoteFullyReturned(DataCollection.CurrentInstance, process))
            {
                Process rootProcess = DataCollection.CurrentInstance.Processes[process.RootProcessHashcode];
                ReminderController.SendNotificationForProcessReturnDeliveryOverdue(DataCollection.CurrentInstance, rootProcess, process);
                notifyManagement = true;
            }

            if (notifyManagement)
            {
                FlagsController.SetFlag(process, FlagType.ProcessReminderAutomationReturnDeliveryOverdue);
            }
        }

        private static void AutomateOrderExpiringReminder_Execute(Process process)
        {
            // No further check here: the caller has already matched the end date, and the flag
            // stops a second notification on later runs.
            ReminderController.SendNotificationForProcessAutomateOrderExpiringReminder(DataCollection.CurrentInstance, process);
            FlagsController.SetFlag(process, FlagType.ProcessReminderAutomationOrderExpiring);
        }

        public string Validate()
        {
            return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageScheduledTaskValidationNoResult");
        }
    }
}
