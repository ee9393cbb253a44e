namespace IxriNo.Core.Models.Enum
{
    // No caller names a member yet.
    public enum ScanResultFailReason
    {
    }
}
