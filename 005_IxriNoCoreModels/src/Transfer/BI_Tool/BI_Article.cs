/*
 * Plain data carrier for one article or asset, written to and read from JSON by Newtonsoft.Json;
 * apart from Neuware it holds no logic. JsonProperty pins each key, including the umlauts in
 * Wärme, Kälte and Verfügbar, so renaming a property leaves the JSON unchanged.
 */
using Newtonsoft.Json;
using System;

namespace IxriNo.Core.Models.Transfer.BI_Tool
{
    [JsonObject("Anlage")]
    public class BI_Article
    {
        [JsonProperty("Artikel_Nr")]
        public string Artikel_Nr { get; set; }
        [JsonProperty("Produkt_ID")]
        public string Produkt_ID { get; set; }
        [JsonProperty("Name")]
        public string Name { get; set; }
        /// <summary>
        /// Nullable dates are written as null when unset. The decimals and bools below default to 0
        /// and false, which cannot be told apart from a real zero or false.
        /// </summary>
        [JsonProperty("Start_Produktion")]
        public DateTime? Start_Produktion { get; set; }
        [JsonProperty("Fertig_Produktion")]
        public DateTime? Fertig_Produktion { get; set; }
        [JsonProperty("Kosten_Soll")]
        public decimal Kosten_Soll { get; set; }
        [JsonProperty("Kosten_Ist")]
        public decimal Kosten_Ist { get; set; }
        [JsonProperty("Arbeitszeit_Soll")]
        public decimal Arbeitszeit_Soll { get; set; }
        [JsonProperty("Arbeitszeit_Ist")]
        public decimal Arbeitszeit_Ist { get; set; }
        [JsonProperty("Kategorie")]
        public string Kategorie { get; set; }
        [JsonProperty("Erste_Inbetriebnahme")]
        public DateTime? Erste_Inbetriebnahme { get; set; }
        [JsonProperty("Betriebsbereit")]
        public bool Betriebsbereit { get; set; }
        [JsonProperty("Ende_Letzter_Einsatz")]
        public DateTime? Ende_Letzter_Einsatz { get; set; }
        [JsonProperty("Summe_Kosten_Instandhaltung")]
        public decimal Summe_Kosten_Instandhaltung { get; set; }
        [JsonProperty("Betriebsstunden")]
        public decimal Betriebsstunden { get; set; }
        [JsonProperty("Leistungsklasse")]
        public string Leistungsklasse { get; set; }
        [JsonProperty("Mietartikel")]
        public bool Mietartikel { get; set; }
        [JsonProperty("Kaufartikel")]
        public bool Kaufartikel { get; set; }
        [JsonProperty("Wärme")]
        public bool Wärme { get; set; }
        [JsonProperty("Kälte")]
        public bool Kälte { get; set; }
        [JsonProperty("Zugemietet")]
        public bool Zugemietet { get; set; }
        [JsonProperty("Start_Mietzeitraum")]
        public DateTime? Start_Mietzeitraum { get; set; }
        [JsonProperty("Ende_Mietzeitraum")]
        public DateTime? Ende_Mietzeitraum { get; set; }
        [JsonProperty("Mietkosten")]
        public decimal Mietkosten { get; set; }
        [JsonProperty("Verlustartikel")]
        public bool Verlustartikel { get; set; }
        [JsonProperty("Gebraucht")]
        public bool Gebraucht { get; set; }
        /// <summary>
        /// Read-only and always the opposite of Gebraucht. It is written to JSON, but an incoming
        /// Neuware value has no setter to land in, so only Gebraucht decides it.
        /// </summary>
        [JsonProperty("Neuware")]
        public bool Neuware { get { return !Gebraucht; } }
        [JsonProperty("Lagerplatz")]
        public string Lagerplatz { get; set; }
        [JsonProperty("Verfügbar")]
        public bool Verfügbar { get; set; }

    }
}
