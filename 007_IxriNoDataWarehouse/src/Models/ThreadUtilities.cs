using System.Threading;

namespace IxriNo.DataWarehouse.Models
{
    /// <summary>
    /// Shared stop signal for the background worker loops (synchronizing, grid settings, reminders):
    /// a loop runs while StopRunning is false, reports IsRunning, and sets IsStopped when it ends.
    /// </summary>
    public class ThreadUtilities
    {
        private volatile bool _stopRunning;
        private volatile bool _isRunning;

        public bool StopRunning
        {
            get { return _stopRunning; }
            set { _stopRunning = value; }
        }

        public bool IsRunning
        {
            get { return _isRunning; }
            set { _isRunning = value; }
        }

        public ManualResetEvent IsStopped { get; } = new ManualResetEvent(false);
    }
}
