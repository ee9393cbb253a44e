namespace RenreTra.TransferModels.Constants
{
    /// <summary>
    /// Names the base import/export a property is left out of.
    /// </summary>
    public enum IgnoreFlag
    {
        DefaultPartnerImportExport = 1
    }
}
