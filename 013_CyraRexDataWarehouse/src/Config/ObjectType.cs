namespace CyraRex.DataWarehouse.Config
{
    /// <summary>
    /// The kind of window the program opens at start.
    /// </summary>
    public enum ObjectType
    {
        UNDEFINED
    }
}
