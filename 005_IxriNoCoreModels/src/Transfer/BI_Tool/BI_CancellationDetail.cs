/*
 * JSON carrier for the reason a process was cancelled, keyed by Vorgangs_ID and Vorgangsnummer,
 * with free-text details, customer and competitor.
 */
using Newtonsoft.Json;
using System;

namespace IxriNo.Core.Models.Transfer.BI_Tool
{
    [JsonObject("Annullierungsgrund")]
    public class BI_CancellationDetail
    {
        [JsonProperty("Vorgangs_ID")]
        public string Vorgangs_ID { get; set; }
        [JsonProperty("Datum")]
        public DateTime? Datum { get; set; }
        [JsonProperty("Region")]
        public string Region { get; set; }
        [JsonProperty("Annullierungsgrund")]
        public string Annullierungsgrund { get; set; }
        [JsonProperty("Annullierungsdetails")]
        public string Annullierungsdetails { get; set; }
        [JsonProperty("Kunde")]
        public string Kunde { get; set; }
        [JsonProperty("Wettbewerber")]
        public string Wettbewerber { get; set; }
        /// <summary>
        /// The key is spelled "Kommision" exactly as written, the same spelling BI_Notice and
        /// BI_Reminder use, so consumers must match it character for character.
        /// </summary>
        [JsonProperty("Kommision")]
        public string Kommision { get; set; }
        [JsonProperty("Vorgangsnummer")]
        public string Vorgangsnummer { get; set; }

    }
}
