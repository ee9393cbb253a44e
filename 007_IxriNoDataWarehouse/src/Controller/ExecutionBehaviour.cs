namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>
    /// Controls how an action proceeds when one of its items fails.
    /// </summary>
    public enum ExecutionBehaviour
    {
        SkipAllOnError,
        SkipErroneous,
        ExecuteAll,

        // Other names callers use: Default is the executer's default behaviour.
        Default = SkipAllOnError,
        WithPopup = SkipAllOnError,
        ExtractAllData = ExecuteAll
    }
}
