namespace RenreTra.TransferModels.Requests
{
    /// <summary>
    /// Body that has the service build a company address. Only its type is known here: no caller sets a member.
    /// </summary>
    public class CreateCompanyAddressRequest
    {
    }
}
