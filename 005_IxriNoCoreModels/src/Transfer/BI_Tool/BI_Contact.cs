/*
 * JSON carrier for a contact person's first and last name, listed under
 * BI_Customer.Ansprechpartner.
 */
using Newtonsoft.Json;

namespace IxriNo.Core.Models.Transfer.BI_Tool
{
    [JsonObject("Ansprechpartner")]
    public class BI_Contact
    {
        [JsonProperty("Vorname")]
        public string Vorname { get; set; }
        [JsonProperty("Nachname")]
        public string Nachname { get; set; }
    }
}
