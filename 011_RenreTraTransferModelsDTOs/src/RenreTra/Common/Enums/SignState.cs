namespace RenreTra.Common.Enums
{
    /// <summary>
    /// Same members and numbers as IxriNo.DataWarehouse.Models.Enum.SignState.
    /// </summary>
    public enum SignState
    {
        SignNotRequired = 0,
        WaitingToSign = 1,
        Signed = 2,
        Declined = 3
    }
}
