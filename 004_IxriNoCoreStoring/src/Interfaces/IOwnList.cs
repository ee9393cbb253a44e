namespace IxriNo.Core.Storing.Interfaces {
    /// <summary>
    /// A own list is list that may bea listener to its own events. For this the
    /// own list must add itself to its own list of listeners.
    /// </summary>
    public interface IOwnList  {
        /// <summary>
        /// Adds an object to the own list of listeners
        /// </summary>
        int Add(object o);

        /// <summary>
        /// Clears the own list of listeners. Should clear the own list of listeners as well.
        /// </summary>
        void Clear();
    }
}
