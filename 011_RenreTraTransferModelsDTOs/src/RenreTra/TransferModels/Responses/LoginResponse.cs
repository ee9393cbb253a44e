using RenreTra.TransferModels.Enum;

namespace RenreTra.TransferModels.Responses
{
    /// <summary>
    /// Answer to a sign-in: its status and, on success, the bearer token.
    /// </summary>
    public class LoginResponse
    {
        public LoginResultStatus Status { get; set; }

        public string Token { get; set; }
    }
}
