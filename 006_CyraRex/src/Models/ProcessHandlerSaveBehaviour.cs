namespace CyraRex.Models
{
    /// <summary>
    /// Chooses how a process handler saves; DEFAULT is the zero value an unset field gets.
    /// </summary>
    public enum ProcessHandlerSaveBehaviour
    {
        DEFAULT,
        WITHOUT_RESERVATION,

        // The names the process handler uses: the default save reserves the positions when the
        // settings ask for automatic reserving, the standard one does not.
        SaveProcessReserveArticles = DEFAULT,
        OnExit = DEFAULT,
        Standard = WITHOUT_RESERVATION
    }
}
