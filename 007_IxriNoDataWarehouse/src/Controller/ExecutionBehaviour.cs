namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>
    /// Controls how an action proceeds when one of its items fails.
    /// </summary>
    public enum ExecutionBehaviour
    {
        SkipAllOnError,
        SkipErroneous,
        ExecuteAll
    }
}
