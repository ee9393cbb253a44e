namespace IxriNo.Visuals.Models
{
    /// <summary>
    /// The window that books a fast receipt note; the program registers it for the transport
    /// commands.
    /// </summary>
    public interface IFastReceiptNoteHandler : IWindow
    {
    }
}
