/*
 * JSON carrier for one place name and postal code, used in BI_Assignment.Postleitzahlen.
 */
using Newtonsoft.Json;

namespace IxriNo.Core.Models.Transfer.BI_Tool
{
    [JsonObject("Postleitzahl")]
    public class BI_Zipcode
    {
        [JsonProperty("Ort")]
        public string Ort { get; set; }
        [JsonProperty("Postleitzahl")]
        public string Postleitzahl { get; set; }
    }
}
