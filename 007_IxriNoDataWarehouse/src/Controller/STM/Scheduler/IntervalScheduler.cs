/*
 * Schedules a task at a fixed interval: the next run is the latest run plus ExecutionInterval,
 * with no clamping to the current or server time.
 */
using System;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;

namespace IxriNo.DataWarehouse.Controller.STM.Scheduler
{
    public class IntervalScheduler : IScheduler
    {
        [TimeSpanProperty("FormInterval")]
        public TimeSpan ExecutionInterval
        {
            get;
            set;
        }

        public DateTime NextExecution(DateTime latestExecution)
        {
            return latestExecution.Add(ExecutionInterval);
        }
        
    }
}
