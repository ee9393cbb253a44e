/*
 * Token request and response bodies: all three request fields are marked Required, and the
 * response writes its token as JSON "token".
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace IxriNo.Core.Models.Transfer
{
    public class TokenRequest
    {
        [Required]
        public string Username { get; set; }        
        [Required]
        public string Company { get; set; }
        [Required]
        public string HashedPassword { get; set; }
    }

    public class TokenResponse
    {
        [JsonProperty("token")]
        public string Token { get; set; }
    }
}
