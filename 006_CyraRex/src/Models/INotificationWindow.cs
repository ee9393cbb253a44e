namespace CyraRex.Models
{
    /// <summary>
    /// Unlike the mass-disposal window, Saved can be set here, along with the message text.
    /// </summary>
    public interface INotificationWindow
    {
        bool Saved { get; set; }
        string InfoMessage { get; set; }
    }
}
