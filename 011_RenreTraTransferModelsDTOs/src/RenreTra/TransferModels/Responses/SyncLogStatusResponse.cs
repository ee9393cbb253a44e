namespace RenreTra.TransferModels.Responses
{
    /// <summary>
    /// Lock status of an entity. Only its type is known here: no caller reads a member.
    /// </summary>
    public class SyncLogStatusResponse
    {
    }
}
