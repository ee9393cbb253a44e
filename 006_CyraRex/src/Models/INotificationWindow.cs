using IxriNo.Visuals.Models;

namespace CyraRex.Models
{
    /// <summary>
    /// Unlike the mass-disposal window, Saved can be set here, along with the message text. It is
    /// a window: callers set its owner and show it as a dialog.
    /// </summary>
    public interface INotificationWindow : IWindow
    {
        bool Saved { get; set; }
        string InfoMessage { get; set; }
    }
}
