/*
 * Read-only pair of a success flag and an optional short code, set only by the constructor.
 */
namespace RenreTra.LocalData.Data
{
    public class ApiShortResult
    {
        public bool Success { get; }

        public string? ShortCode { get; }

        public ApiShortResult(bool success, string? shortCode)
        {
            this.Success = success;
            this.ShortCode = shortCode;
        }
    }
}
