/*
 * JSON carrier for a note tied to a process by Vorgangsnummer and Kommision, with a category,
 * region, count and text.
 */
using Newtonsoft.Json;

namespace IxriNo.Core.Models.Transfer.BI_Tool
{
    [JsonObject("Notiz")]
    public class BI_Notice
    {
        [JsonProperty("Notiz_ID")]
        public string Notiz_ID { get; set; }
        [JsonProperty("Kategorie")]
        public string Kategorie { get; set; }

        [JsonProperty("Region")]
        public string Region { get; set; }

        [JsonProperty("Vorgangsnummer")]
        public string Vorgangsnummer { get; set; }

        [JsonProperty("Kommision")]
        public string Kommision { get; set; }

        /// <summary>
        /// Plain int, so a missing value reads as 0.
        /// </summary>
        [JsonProperty("Anzahl")]
        public int Anzahl { get; set; }

        [JsonProperty("Inhalt")]
        public string Inhalt { get; set; }
    }

}
