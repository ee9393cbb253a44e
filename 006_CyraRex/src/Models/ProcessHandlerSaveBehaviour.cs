namespace CyraRex.Models
{
    /// <summary>
    /// Chooses how a process handler saves; DEFAULT is the zero value an unset field gets.
    /// </summary>
    public enum ProcessHandlerSaveBehaviour
    {
        DEFAULT,
        WITHOUT_RESERVATION,
        /// <summary>
        /// A plain save that reserves nothing (the process handler's apply without automatic reservation).
        /// </summary>
        Standard = WITHOUT_RESERVATION,
        /// <summary>
        /// A save that reserves the positions' articles when the settings ask for automatic reservation.
        /// </summary>
        SaveProcessReserveArticles,
        /// <summary>
        /// The save on leaving the window, which is the reserving save.
        /// </summary>
        OnExit = SaveProcessReserveArticles
    }
}
