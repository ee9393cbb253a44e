/*
 * JSON carrier for one document line. It holds order, quote, delivery note, invoice, credit note
 * and cancellation references side by side, each as an ID, a number and a nullable date, plus
 * amounts, status flags and the nested assets in Anlagen. Customer fields share names with
 * BI_Customer, and Artikel_Nr shares its name with BI_Article. The class only holds values;
 * nothing here checks that the references belong together.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace IxriNo.Core.Models.Transfer.BI_Tool
{
    [JsonObject("Beleg")]
    public class BI_Position
    {
        [JsonProperty("Beleg_ID")]
        public string Beleg_ID { get; set; }
        [JsonProperty("Auftrags_ID")]
        public string Auftrags_ID { get; set; }
        [JsonProperty("Auftrags_Nr")]
        public string Auftrags_Nr { get; set; }
        [JsonProperty("Auftrags_Datum")]
        public DateTime? Auftrags_Datum { get; set; }
        [JsonProperty("Angebots_ID")]
        public string Angebots_ID { get; set; }
        [JsonProperty("Angebots_Nr")]
        public string Angebots_Nr { get; set; }
        [JsonProperty("Angebots_Datum")]
        public DateTime? Angebots_Datum { get; set; }
        [JsonProperty("Kunden_ID")]
        public string Kunden_ID { get; set; }
        [JsonProperty("Kunden_Nummer")]
        public string Kunden_Nummer { get; set; }
        /// <summary>
        /// Unlike the other dates this one is not nullable, so an unset value serializes as
        /// DateTime.MinValue.
        /// </summary>
        [JsonProperty("Erstellungsdatum")]
        public DateTime Erstellungsdatum { get; set; }
        [JsonProperty("Lieferschein_ID")]
        public string Lieferschein_ID { get; set; }
        [JsonProperty("Lieferschein_Nr")]
        public string Lieferschein_Nr { get; set; }
        [JsonProperty("Lieferschein_Datum")]
        public DateTime? Lieferschein_Datum { get; set; }
        [JsonProperty("Rechnungs_ID")]
        public string Rechnungs_ID { get; set; }
        [JsonProperty("Rechnungs_Nr")]
        public string Rechnungs_Nr { get; set; }
        [JsonProperty("Rechnungs_Datum")]
        public DateTime? Rechnungs_Datum { get; set; }
        [JsonProperty("Rechnungs_Fälligkeit")]
        public DateTime? Rechnungs_Fälligkeit { get; set; }
        [JsonProperty("Gutschrift_ID")]
        public string Gutschrift_ID { get; set; }
        [JsonProperty("Gutschrift_Nr")]
        public string Gutschrift_Nr { get; set; }
        [JsonProperty("Gutschrift_Datum")]
        public DateTime? Gutschrift_Datum { get; set; }
        [JsonProperty("Storno_ID")]
        public string Storno_ID { get; set; }
        [JsonProperty("Storno_Nr")]
        public string Storno_Nr { get; set; }
        [JsonProperty("Storno_Datum")]
        public DateTime? Storno_Datum { get; set; }
        [JsonProperty("Leistungsdatum_Start")]
        public DateTime? Leistungsdatum_Start { get; set; }
        [JsonProperty("Leistungsdatum_Ende")]
        public DateTime? Leistungsdatum_Ende { get; set; }
        [JsonProperty("Gültig_Bis")]
        public DateTime? Gültig_Bis { get; set; }
        [JsonProperty("Leistungsort")]
        public string Leistungsort { get; set; }
        /// <summary>
        /// The JSON key contains a hyphen, which no C# identifier can, so the property uses an
        /// underscore and the attribute keeps the hyphenated key.
        /// </summary>
        [JsonProperty("Kategorie-Vorgangstyp")]
        public string Kategorie_Vorgangstyp { get; set; }
        [JsonProperty("Belegtyp")]
        public string Belegtyp { get; set; }
        [JsonProperty("Projekt")]
        public string Projekt { get; set; }
        /// <summary>
        /// Amounts are plain decimals with no currency field on this type, and unset ones serialize
        /// as 0.
        /// </summary>
        [JsonProperty("Brutto")]
        public decimal Brutto { get; set; }
        [JsonProperty("Netto")]
        public decimal Netto { get; set; }
        [JsonProperty("Rohertrag")]
        public decimal Rohertrag { get; set; }
        [JsonProperty("Deckungsbeitrag")]
        public decimal Deckungsbeitrag { get; set; }
        [JsonProperty("Status")]
        public string Status { get; set; }
        [JsonProperty("Erstellt_durch")]
        public string Erstellt_durch { get; set; }
        /// <summary>
        /// The property name and the JSON key differ: the value is written under "Vertriebsgebiet",
        /// whereas BI_Assignment writes its ID under "Vertriebsgebiet_ID" and uses
        /// "Vertriebsgebiet" for a separate field.
        /// </summary>
        [JsonProperty("Vertriebsgebiet")]
        public string Vertriebsgebiet_ID { get; set; }
        [JsonProperty("ErtragsKonto")]
        public string ErtragsKonto { get; set; }
        [JsonProperty("Abrechnungsart")]
        public string Abrechnungsart { get; set; }
        [JsonProperty("Artikel_Nr")]
        public string Artikel_Nr { get; set; }
        [JsonProperty("Menge")]
        public decimal Menge { get; set; }
        /// <summary>
        /// Line number within the document, as an int that defaults to 0.
        /// </summary>
        [JsonProperty("Belegposition")]
        public int Belegposition { get; set; }
        [JsonProperty("Produktionstyp")]
        public string Produktionstyp { get; set; }
        [JsonProperty("Mandant")]
        public string Mandant { get; set; }
        /// <summary>
        /// Gelöscht, Storniert, Archiviert and Ausgeblendet are independent flags, and the type
        /// does not stop several from being true at once.
        /// </summary>
        [JsonProperty("Gelöscht")]
        public bool Gelöscht { get; set; }
        [JsonProperty("Storniert")]
        public bool Storniert { get; set; }
        [JsonProperty("Archiviert")]
        public bool Archiviert { get; set; }
        [JsonProperty("Ausgeblendet")]
        public bool Ausgeblendet { get; set; }

        /// <summary>
        /// Starts null; it holds the BI_Article entries for the assets on this line.
        /// </summary>
        [JsonProperty("Anlagen")]
        public List<BI_Article> Anlagen { get; set; }
    }

}
