/*
 * JSON carrier for a sales territory with its country, the internal and field staff IDs, the
 * Mandant and the postal codes it covers.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace IxriNo.Core.Models.Transfer.BI_Tool
{
    [JsonObject("Vertriebsgebiet_Geo")]
    public class BI_Assignment
    {
        [JsonProperty("Vertriebsgebiet_ID")]
        public string Vertriebsgebiet_ID { get; set; }
        [JsonProperty("Vertriebsgebiet")]
        public string Vertriebsgebiet { get; set; }
        [JsonProperty("Land")]
        public string Land { get; set; }
        [JsonProperty("Mitarbeiter_Innendienst_ID")]
        public string Mitarbeiter_Innendienst_ID { get; set; }
        [JsonProperty("Mitarbeiter_Aussendienst_ID")]
        public string Mitarbeiter_Aussendienst_ID { get; set; }
        [JsonProperty("Mandant")]
        public string Mandant { get; set; }
        /// <summary>
        /// Not initialized here, so it stays null unless it is set or present in the JSON; each
        /// entry is a BI_Zipcode.
        /// </summary>
        [JsonProperty("Postleitzahlen")]
        public List<BI_Zipcode> Postleitzahlen { get; set; }
    }
}
