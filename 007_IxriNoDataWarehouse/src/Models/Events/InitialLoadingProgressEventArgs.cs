/*
 * Progress report giving the current step number and the total number of steps.
 */
namespace IxriNo.DataWarehouse.Models.Events
{
    public class InitialLoadingProgressEventArgs
    {
        public int CurrentStep { get; set; }

        public int MaxSteps { get; set; }
    }
}
