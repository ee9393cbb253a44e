/*
 * Carries an error as a numeric code and a message, both set by the constructor.
 */
namespace IxriNo.Core.Models.Transfer
{
    public class ErrorResponse
    {
        public int Code { get; set; }
        public string Message { get; set; }

        public ErrorResponse(int code, string message)
        {
            Code = code;
            Message = message;
        }
    }
}
