/*
 * Event payload carrying a single ScheduledTask for handlers.
 */
namespace IxriNo.DataWarehouse.Models.STM
{
    public class SheduledTaskEventArgs
    {
        public ScheduledTask ScheduledTask { get; set; }
    }
}
