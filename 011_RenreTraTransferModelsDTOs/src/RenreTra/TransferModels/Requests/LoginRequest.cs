namespace RenreTra.TransferModels.Requests
{
    /// <summary>
    /// Sign-in of a user; the tenant may be left out when the user belongs to one only.
    /// </summary>
    public class LoginRequest
    {
        public LoginRequest()
        {
        }

        public LoginRequest(string username, string password, string tenantId)
        {
            Username = username;
            Password = password;
            TenantId = tenantId;
        }

        public string Username { get; set; }

        public string Password { get; set; }

        public string TenantId { get; set; }
    }
}
