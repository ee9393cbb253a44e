/*
 * JSON carrier for a reminder linked to a process by Vorgangsnummer and Kommision, with category,
 * region, status and a control character count.
 */
using Newtonsoft.Json;

namespace IxriNo.Core.Models.Transfer.BI_Tool
{
    [JsonObject("Erinnerung")]
    public class BI_Reminder 
    {
        [JsonProperty("Erinnerungs_ID")]
        public string Erinnerungs_ID { get; set; }
        [JsonProperty("Kategorie")]
        public string Kategorie { get; set; }
        [JsonProperty("Region")]
        public string Region { get; set; }
        [JsonProperty("Vorgangsnummer")]
        public string Vorgangsnummer { get; set; }
        [JsonProperty("Kommision")]
        public string Kommision { get; set; }
        [JsonProperty("Status")]
        public string Status { get; set; }
        /// <summary>
        /// Plain int, so a missing value reads as 0.
        /// </summary>
        [JsonProperty("Anzahl_Steuerzeichen")]
        public int Anzahl_Steuerzeichen { get; set; }
    }
}
