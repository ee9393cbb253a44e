/*
 * Runs ReminderController's reminder calendar synchronisation as a scheduled task and blocks the
 * calling thread until it finishes.
 */
using IxriNo.DataWarehouse.Models.STM;
using CyraRex.Controller;

namespace IxriNo.DataWarehouse.Controller.STM.Tasks
{
    public class SynchronizeRemindersCalendarTask : ITask
    {
        public string Hashcode { get; set; }

        public FailureBehavior FailureBehavior => FailureBehavior.Ignore;

        public void Run()
        {
            // GetResult rethrows the original exception, not an AggregateException.
            ReminderController.SynchronizeRemindersCalendar().GetAwaiter().GetResult();
        }

        public string Validate()
        {
            return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageScheduledTaskValidationNoResult");
        }
    }
}
