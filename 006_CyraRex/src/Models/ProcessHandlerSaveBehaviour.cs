namespace CyraRex.Models
{
    /// <summary>
    /// Chooses how a process handler saves; DEFAULT is the zero value an unset field gets.
    /// </summary>
    public enum ProcessHandlerSaveBehaviour
    {
        DEFAULT,
        WITHOUT_RESERVATION
    }
}
