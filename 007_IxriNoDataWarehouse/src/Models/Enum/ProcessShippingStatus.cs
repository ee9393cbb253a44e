/*
 * Declares the process shipping states None, AtLoadingLocation, Loading, Unloading and Waiting
 * with NumericValue 0 to 4. It also offers one method that moves a process to a new state while
 * writing a history entry for the change.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    using System;

    using IxriNo.DataWarehouse.Models.Config;
    using IxriNo.DataWarehouse.Controller;

    /// <summary>
    /// Process shipping status enum
    /// </summary>
    public class ProcessShippingStatus : TranslatableEnum
    {
        /// <summary>
        /// None uses the TranslationKey Undefined; ChangeProcessShippingStatus assigns it to a
        /// process whose status is null.
        /// </summary>
        public static ProcessShippingStatus None = new ProcessShippingStatus
        {
            NumericValue = 0,
            TranslationKey = "Undefined"
        };

        public static ProcessShippingStatus AtLoadingLocation = new ProcessShippingStatus
        {
            NumericValue = 1,
            TranslationKey = "ProcessShippingStatusAtLoadingLocation"
        };

        public static ProcessShippingStatus Loading = new ProcessShippingStatus
        {
            NumericValue = 2,
            TranslationKey = "ProcessShippingStatusLoading"
        };

        public static ProcessShippingStatus Unloading = new ProcessShippingStatus
        {
            NumericValue = 3,
            TranslationKey = "ProcessShippingStatusUnloading"
        };

        public static ProcessShippingStatus Waiting = new ProcessShippingStatus
        {
            NumericValue = 4,
            TranslationKey = "ProcessShippingStatusWaiting"
        };

        public static void ChangeProcessShippingStatus(DataCollection dataCollection, ref Storable.Process process, ProcessShippingStatus targetStatus)
        {
            // Does nothing for a null process, a null target, or a target equal to the current
            // status, so no history is written when the status would not change.
            if (process != null && targetStatus != null && process.ProcessShippingStatus != targetStatus)
            {
                if (process.ProcessShippingStatus == null)
                {
                    process.ProcessShippingStatus = None;
                }

                // The history is prepared and stored before the status is replaced, so its source
                // name is the old key; for example, a change from Loading to Waiting records
                // ProcessShippingStatusLoading as source and ProcessShippingStatusWaiting as
                // target.
                var history = HistoryHandlerController.PrepareHistoryEdited(dataCollection, HistoryParticipatorType.ProcessShippingStatus, process, HistoryParticipatorType.ProcessShippingStatus, process);
                history.Source.OverrideName = process.ProcessShippingStatus?.TranslationKey;
                history.Target.OverrideName = targetStatus.TranslationKey;
                StoringProcessor.HandleStorable(history);

                process.ProcessShippingStatus = targetStatus;
            }
        }
    }
}
