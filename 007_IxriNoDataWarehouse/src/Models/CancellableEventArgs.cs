/*
 * EventArgs with a settable Cancelled flag that starts as false.
 */
namespace IxriNo.DataWarehouse.Models
{
    public class CancellableEventArgs : System.EventArgs
    {
        public bool Cancelled { get; set; }
    }
}
