/*
 * JSON carrier for an employee, with staff and user IDs, name, department, and entry and exit
 * dates.
 */
using Newtonsoft.Json;
using System;

namespace IxriNo.Core.Models.Transfer.BI_Tool
{
    [JsonObject("Mitarbeiter")]
    public class BI_Crew
    {
        [JsonProperty("Mitarbeiter_ID")]
        public string Mitarbeiter_ID { get; set; }
        [JsonProperty("Benutzer_ID")]
        public string Benutzer_ID { get; set; }
        [JsonProperty("Name")]
        public string Name { get; set; }
        [JsonProperty("Bereich")]
        public string Bereich { get; set; }
        /// <summary>
        /// Both dates are nullable and are written as null when not set.
        /// </summary>
        [JsonProperty("Eintrittsdatum")]
        public DateTime? Eintrittsdatum { get; set; }
        [JsonProperty("Austrittsdatum")]
        public DateTime? Austrittsdatum { get; set; }
    }
}
