/*
 * JSON carrier for a customer record with IDs, channel, postal code, country, email and a list of
 * BI_Contact entries.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace IxriNo.Core.Models.Transfer.BI_Tool
{
    [JsonObject("Kunde")]
    public class BI_Customer
    {
        [JsonProperty("Kunden_ID")]
        public string Kunden_ID { get; set; }
        [JsonProperty("Kunden_Nummer")]
        public string Kunden_Nummer { get; set; }
        /// <summary>
        /// This date is not nullable, so an unset value is written as DateTime.MinValue rather than
        /// null.
        /// </summary>
        [JsonProperty("Kunde_seit")]
        public DateTime Kunde_seit { get; set; }
        [JsonProperty("Kanal")]
        public string Kanal { get; set; }
        [JsonProperty("Name")]
        public string Name { get; set; }
        [JsonProperty("PLZ")]
        public string PLZ { get; set; }
        [JsonProperty("Land")]
        public string Land { get; set; }
        [JsonProperty("Email")]
        public string Email { get; set; }
        /// <summary>
        /// Starts null, because the class does not create the list itself.
        /// </summary>
        [JsonProperty("Ansprechpartner")]
        public List<BI_Contact> Ansprechpartner { get; set; }
    }
}
