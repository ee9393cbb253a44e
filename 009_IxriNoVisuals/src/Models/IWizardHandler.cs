namespace IxriNo.Visuals.Models
{
    /// <summary>
    /// The planning wizard window for objects of type T; the program registers it for the
    /// commands that open it.
    /// </summary>
    public interface IWizardHandler<T> : IWindow
    {
    }
}
