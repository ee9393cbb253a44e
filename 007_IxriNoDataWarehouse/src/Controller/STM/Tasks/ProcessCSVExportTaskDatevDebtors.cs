/*
 * Exports customer records to one CSV file, together with a numbered metadata dictionary and a
 * fixed, numbered list of columns. The constructor sets the column list and the file name pattern.
 * The form-bound properties (client, delimiter, date format, path) must be filled in before Run is
 * called. Run picks a file name that is not yet taken, selects customers, builds the metadata from
 * the client, the business-year setting and the current time, prepares CsvHelper settings and
 * hands everything to ExportCSVController, whose Export call does the writing. Validate returns a
 * translated message and checks no property of this class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using IxriNo.DataWarehouse.Controller.Export.Csv;
using IxriNo.DataWarehouse.Interfaces.Date;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using IxriNo.DataWarehouse.Models.Storable;


namespace IxriNo.DataWarehouse.Controller.STM.Tasks {
    /// <summary>
    /// Implements ITask through Run, Validate and FailureBehavior. Run and the private helpers it
    /// calls do all the work; every other member holds configuration. Run reads each property at
    /// the moment it is called, so a property changed after construction affects the next run. The
    /// only shared data is DataCollection.CurrentInstance, which is read for customers, settings
    /// and translations.
    /// </summary>
    public class ProcessCSVExportTaskDatevDebtors : ITask {

        /// <summary>
        /// Client supplies the consultant number, client number, account length and account
        /// framework stored in the metadata. Nothing here checks it for null. A task whose form
        /// left it empty therefore fails with a NullReferenceException inside GetDatevMetaData.
        /// That happens before the exporter is built, so no file is written.
        /// </summary>
        [ClientProperty("FormClient")]
        public Client Client { get; set; }

        /// <summary>
        /// The attribute declares true as the form default, but as a C# auto-property this starts
        /// out false; true only applies if whatever reads the attribute fills in the property. Run
        /// copies the value unchanged onto the exporter and uses it nowhere else.
        /// </summary>
        [BooleanProperty("FormUseRelativeDocumentPaths", defaultValue: true)]
        public bool UseRelativeDocumentPaths { get; set; }

        /// <summary>
        /// Read only by GetCsvConfiguration. The two-character text of a backslash followed by t
        /// becomes a real tab character. Any other value, including a string of several characters,
        /// is given to CsvHelper as the delimiter unchanged.
        /// </summary>
        [CSVDelimiterProperty("FormDelimiter")]
        public string CsvDelimiter { get; set; }

        /// <summary>
        /// Format string for date values, handed to the exporter as its DateFormat. The attribute
        /// marks it mandatory with a default, and Run also replaces a null, empty or
        /// whitespace-only value with dd.MM.yyyy. Run writes that fallback back into this property,
        /// so after such a run the property keeps the default.
        /// </summary>
        [StringProperty("FormDateFormat", "dd.MM.yyyy", Mandatory = true)]
        public string DateFormat { get; set; }

        /// <summary>
        /// Folder for the output file. GetReportFileName joins it with the formatted file name
        /// through Path.Combine, which throws ArgumentNullException on null. A task with no path
        /// therefore fails at the very start of Run, before customers are read.
        /// </summary>
        [PathProperty("FormFilePath")]
        public string ExportPath { get; set; }

        /// <summary>
        /// Composite format string with one {0} slot, which GetReportFileName fills with a
        /// timestamp in yyyyMMdd_HHmm form after forcing the extension to csv. A value without {0}
        /// is used as it stands. Braces that do not form a valid placeholder make string.Format
        /// throw a FormatException. Only the constructor sets it here, but the setter is public.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Column definitions handed to the exporter, each pairing a PropertyName with a
        /// PropertyTranslationCode. Most entries have an empty PropertyName; a few use Const0,
        /// Const1 or the dotted Country.IsoCode. The constructor fills the list once. Run passes
        /// this same list reference to every exporter it creates, so changes made to it between
        /// runs carry over.
        /// </summary>
        public List<Property> ExportableProperties { get; set; }

        public string Hashcode { get; set; }

        /// <summary>
        /// Expression-bodied with no setter, so every read returns FailureBehavior.Default and no
        /// instance can be configured differently.
        /// </summary>
        public FailureBehavior FailureBehavior => FailureBehavior.Default;

        /// <summary>
        /// Sets defaults only. No file access or DataCollection access happens here, so creating an
        /// instance does not touch any data; all reads are left to Run.
        /// </summary>
        public ProcessCSVExportTaskDatevDebtors() {
            // GetReportFileName fills the {0} slot with the run's timestamp. The text before the
            // slot is the same as the value stored under key 1 of the metadata.
            FileName = "EXTF_{0}-datev-debtors";

            // Entries are listed in order, and each numbered comment gives its position. Inserting
            // or removing an entry shifts every later position, so keep the numbering and the
            // order in step. Entries with an empty PropertyName still hold their position and keep
            // their PropertyTranslationCode.
            ExportableProperties = new List<Property>
            {
                // 1 - Konto
                new Property
                {
                    // Only a few entries carry a PropertyName: AccountNumber, Company,
                    // Adressattyp, Street, Zipcode, City, AddressValidFrom, Tel, Email and Fax.
                    // Country.IsoCode appears at positions 9, 20 and 44, and Const1 at 26 and 49.
                    // Const0 appears at 60, 71, 82, 93, 105, 133, 134, 173, 184, 195, 206, 217 and
                    // 221. Every other entry has an empty PropertyName.
                    PropertyName = "AccountNumber",
                    PropertyTranslationCode = "Konto"
                },
                // 2 - Name (Adressattyp Unternehmen)
                new Property
                {
                    PropertyName = "Company",
                    PropertyTranslationCode = "Name (Adressattyp Unternehmen)"
                },
                // 3 - Unternehmensgegenstand (not used)
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Unternehmensgegenstand"
                },
                // 4 - Name (Adressattyp natürl. Person) (not used)
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Name (Adressattyp natürl. Person)"
                },
                // 5 - Vorname (Adressattyp natürl. Person) (not used)
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Vorname (Adressattyp natürl. Person)"
                },
                // 6 - Name (Adressattyp keine Angabe) (not used)
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Name (Adressattyp keine Angabe)"
                },
                // 7 - Adressattyp
                new Property
                {
                    PropertyName = "Adressattyp",
                    PropertyTranslationCode = "Adressattyp"
                },
                // 8 - Kurzbezeichnung
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Kurzbezeichnung"
                },
                // 9 - EU-Land
                new Property
                {
                    PropertyName = "Country.IsoCode",
                    PropertyTranslationCode = "EU-Land"
                },
                // 10 - EU-UStID (not used)
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "EU-UStID"
                },
                // 11 - Anrede (not used)
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Anrede"
                },
                // 12 - Titel/Akad. Grad (not used)
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Titel/Akad. Grad"
                },
                // 13 - Adelstitel (not used)
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Adelstitel"
                },
                // 14 - Namensvorsatz (not used)
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Namensvorsatz"
                },
                // 15 - Adressart (not used)
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Adressart"
                },
                // 16 - Straße
                new Property
                {
                    PropertyName = "Street",
                    PropertyTranslationCode = "Straße"
                },
                // 17 - Postfach
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Postfach"
                },
                // 18 - Postleitzahl
                new Property
                {
                    PropertyName = "Zipcode",
                    PropertyTranslationCode = "Postleitzahl"
                },
                // 19 - Ort
                new Property
                {
                    PropertyName = "City",
                    PropertyTranslationCode = "Ort"
                },
                // 20 - Land
                new Property
                {
                    PropertyName = "Country.IsoCode",
                    PropertyTranslationCode = "Land"
                },
                // 21 - Versandzusatz
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Versandzusatz"
                },
                // 22 - Adresszusatz
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Adresszusatz"
                },
                // 23 - Abweichende Anrede
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Abweichende Anrede"
                },
                // 24 - Abw. Zustellbezeichnung 1
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Abw. Zustellbezeichnung 1"
                },
                // 25 - Abw. Zustellbezeichnung 2
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Abw. Zustellbezeichnung 2"
                },
                // 26 - Kennz. Korrespondenzadresse
                new Property
                {
                    PropertyName = "Const1",
                    PropertyTranslationCode = "Kennz. Korrespondenzadresse"
                },
                // 27 - Adresse Gültig von
                new Property
                {
                    PropertyName = "AddressValidFrom",
                    PropertyTranslationCode = "Adresse Gültig von"
                },
                // 28 - Adresse Gültig bis
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Adresse Gültig bis"
                },
                // 29 - Telefon
                new Property
                {
                    PropertyName = "Tel",
                    PropertyTranslationCode = "Telefon"
                },
                // 30 - Bemerkung (Telefon)
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bemerkung (Telefon)"
                },
                // 31 - Telefon GL
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Telefon GL"
                },
                // 32 - Bemerkung (Telefon GL)
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bemerkung (Telefon GL)"
                },
                // 33 - E-Mail
                new Property
                {
                    PropertyName = "Email",
                    PropertyTranslationCode = "E-Mail"
                },
                // 34 - Bemerkung (E-Mail)
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bemerkung (E-Mail)"
                },
                // 35 - Internet
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Internet"
                },
                // 36 - Bemerkung (Internet)
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bemerkung (Internet)"
                },
                // 37 - Fax
                new Property
                {
                    PropertyName = "Fax",
                    PropertyTranslationCode = "Fax"
                },
                // 38 - Bemerkung (Fax)
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bemerkung (Fax)"
                },
                // 39 - Sonstige
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Sonstige"
                },
                // 40 - Bemerkung (Sonstige)
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bemerkung (Sonstige)"
                },
                // 41 - Bankleitzahl 1
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bankleitzahl 1"
                },
                // 42 - Bankbezeichnung 1
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bankbezeichnung 1"
                },
                // 43 - Bank-Kontonummer 1
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bank-Kontonummer 1"
                },
                // 44 - Länderkennzeichen 1
                new Property
                {
                    PropertyName = "Country.IsoCode",
                    PropertyTranslationCode = "Länderkennzeichen 1"
                },
                // 45 - IBAN-Nr. 1
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "IBAN-Nr. 1"
                },
                // 46 - IBAN1 korrekt
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "IBAN1 korrekt"
                },
                // 47 - SWIFT-Code 1
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "SWIFT-Code 1"
                },
                // 48 - Abw. Kontoinhaber 1
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Abw. Kontoinhaber 1"
                },
                // 49 - Kennz. Hauptbankverb. 1
                new Property
                {
                    PropertyName = "Const1",
                    PropertyTranslationCode = "Kennz. Hauptbankverb. 1"
                },
                // 50 - Bankverb 1 Gültig von
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bankverb 1 Gültig von"
                },
                // 51 - Bankverb 1 Gültig bis
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bankverb 1 Gültig bis"
                },
                // 52 - Bankleitzahl 2
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bankleitzahl 2"
                },
                // 53 - Bankbezeichnung 2
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bankbezeichnung 2"
                },
                // 54 - Bank-Kontonummer 2
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bank-Kontonummer 2"
                },
                // 55 - Länderkennzeichen 2
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Länderkennzeichen 2"
                },
                // 56 - IBAN-Nr. 2
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "IBAN-Nr. 2"
                },
                // 57 - IBAN2 korrekt
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "IBAN2 korrekt"
                },
                // 58 - SWIFT-Code 2
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "SWIFT-Code 2"
                },
                // 59 - Abw. Kontoinhaber 2
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Abw. Kontoinhaber 2"
                },
                // 60 - Kennz. Hauptbankverb. 2
                new Property
                {
                    PropertyName = "Const0",
                    PropertyTranslationCode = "Kennz. Hauptbankverb. 2"
                },
                // 61 - Bankverb 2 Gültig von
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bankverb 2 Gültig von"
                },
                // 62 - Bankverb 2 Gültig bis
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bankverb 2 Gültig bis"
                },
                // 63 - Bankleitzahl 3
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bankleitzahl 3"
                },
                // 64 - Bankbezeichnung 3
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bankbezeichnung 3"
                },
                // 65 - Bank-Kontonummer 3
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bank-Kontonummer 3"
                },
                // 66 - Länderkennzeichen 3
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Länderkennzeichen 3"
                },
                // 67 - IBAN-Nr. 3
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "IBAN-Nr. 3"
                },
                // 68 - IBAN3 korrekt
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "IBAN3 korrekt"
                },
                // 69 - SWIFT-Code 3
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "SWIFT-Code 3"
                },
                // 70 - Abw. Kontoinhaber 3
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Abw. Kontoinhaber 3"
                },
                // 71 - Kennz. Hauptbankverb. 3
                new Property
                {
                    PropertyName = "Const0",
                    PropertyTranslationCode = "Kennz. Hauptbankverb. 3"
                },
                // 72 - Bankverb 3 Gültig von
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bankverb 3 Gültig von"
                },
                // 73 - Bankverb 3 Gültig bis
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bankverb 3 Gültig bis"
                },
                // 74 - Bankleitzahl 4
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bankleitzahl 4"
                },
                // 75 - Bankbezeichnung 4
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bankbezeichnung 4"
                },
                // 76 - Bank-Kontonummer 4
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bank-Kontonummer 4"
                },
                // 77 - Länderkennzeichen 4
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Länderkennzeichen 4"
                },
                // 78 - IBAN-Nr. 4
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "IBAN-Nr. 4"
                },
                // 79 - IBAN4 korrekt
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "IBAN4 korrekt"
                },
                // 80 - SWIFT-Code 4
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "SWIFT-Code 4"
                },
                // 81 - Abw. Kontoinhaber 4
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Abw. Kontoinhaber 4"
                },
                // 82 - Kennz. Hauptbankverb. 4
                new Property
                {
                    PropertyName = "Const0",
                    PropertyTranslationCode = "Kennz. Hauptbankverb. 4"
                },
                // 83 - Bankverb 4 Gültig von
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bankverb 4 Gültig von"
                },
                // 84 - Bankverb 4 Gültig bis
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bankverb 4 Gültig bis"
                },
                // 85 - Bankleitzahl 5
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bankleitzahl 5"
                },
                // 86 - Bankbezeichnung 5
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bankbezeichnung 5"
                },
                // 87 - Bank-Kontonummer 5
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bank-Kontonummer 5"
                },
                // 88 - Länderkennzeichen 5
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Länderkennzeichen 5"
                },
                // 89 - IBAN-Nr. 5
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "IBAN-Nr. 5"
                },
                // 90 - IBAN5 korrekt
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "IBAN5 korrekt"
                },
                // 91 - SWIFT-Code 5
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "SWIFT-Code 5"
                },
                // 92 - Abw. Kontoinhaber 5
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Abw. Kontoinhaber 5"
                },
                // 93 - Kennz. Hauptbankverb. 5
                new Property
                {
                    PropertyName = "Const0",
                    PropertyTranslationCode = "Kennz. Hauptbankverb. 5"
                },
                // 94 - Bankverb 5 Gültig von
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bankverb 5 Gültig von"
                },
                // 95 - Bankverb 5 Gültig bis
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bankverb 5 Gültig bis"
                },
                // 96 - Leerfeld (not used)
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Leerfeld"
                },
                // 97 - Briefanrede
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Briefanrede"
                },
                // 98 - Grußformel
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Grußformel"
                },
                // 99 - Kundennummer
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Kundennummer"
                },
                // 100 - Steuernummer
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Steuernummer"
                },
                // 101 - Sprache
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Sprache"
                },
                // 102 - Ansprechpartner
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Ansprechpartner"
                },
                // 103 - Vertreter
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Vertreter"
                },
                // 104 - Sachbearbeiter
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Sachbearbeiter"
                },
                // 105 - Diverse-Konto
                new Property
                {
                    PropertyName = "Const0",
                    PropertyTranslationCode = "Diverse-Konto"
                },
                // 106 - Ausgabeziel
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Ausgabeziel"
                },
                // 107 - Währungssteuerung
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Währungssteuerung"
                },
                // 108 - Kreditlimit (Debitor)
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Kreditlimit (Debitor)"
                },
                // 109 - Zahlungsbedingung
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Zahlungsbedingung"
                },
                // 110 - Fälligkeit in Tagen (Debitor)
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Fälligkeit in Tagen (Debitor)"
                },
                // 111 - Skonto in Prozent (Debitor)
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Skonto in Prozent (Debitor)"
                },
                // 112 - Kreditoren-Ziel 1 Tg.
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Kreditoren-Ziel 1 Tg."
                },
                // 113 - Kreditoren-Skonto 1 %
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Kreditoren-Skonto 1 %"
                },
                // 114 - Kreditoren-Ziel 2 Tg.
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Kreditoren-Ziel 2 Tg."
                },
                // 115 - Kreditoren-Skonto 2 %
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Kreditoren-Ziel 2 %"
                },
                // 116 - Kreditoren-Ziel 3 Brutto Tg.
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Kreditoren-Ziel 3 Brutto Tg."
                },
                // 117 - Kreditoren-Ziel 4 Tg.
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Kreditoren-Ziel 4 Tg."
                },
                // 118 - Kreditoren-Skonto 4 %
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Kreditoren-Skonto 4 %"
                },
                // 119 - Kreditoren-Ziel 5 Tg.
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Kreditoren-Ziel 5 Tg."
                },
                // 120 - Kreditoren-Skonto 5 %
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Kreditoren-Skonto 5 %"
                },
                // 121 - Mahnung
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Mahnung"
                },
                // 122 - Kontoauszug
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Kontoauszug"
                },
                // 123 - Mahntext 1
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Mahntext 1"
                },
                // 124 - Mahntext 2
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Mahntext 2"
                },
                // 125 - Mahntext 3
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Mahntext 3"
                },
                // 126 - Kontoauszugstext
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Kontoauszugstext"
                },
                // 127 - Mahnlimit Betrag
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Mahnlimit Betrag"
                },
                // 128 - Mahnlimit %
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Mahnlimit %"
                },
                // 129 - Zinsberechnung
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Zinsberechnung"
                },
                // 130 - Mahnzinssatz 1
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Mahnzinssatz 1"
                },
                // 131 - Mahnzinssatz 2
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Mahnzinssatz 2"
                },
                // 132 - Mahnzinssatz 3
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Mahnzinssatz 3"
                },
                // 133 - Lastschrift
                new Property
                {
                    PropertyName = "Const0",
                    PropertyTranslationCode = "Lastschrift"
                },
                // 134 - Verfahren
                new Property
                {
                    PropertyName = "Const0",
                    PropertyTranslationCode = "Verfahren"
                },
                // 135 - Mandantenbank
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Mandantenbank"
                },
                // 136 - Zahlungsträger
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Zahlungsträger"
                },
                // 137 - Indiv. Feld 1
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Indiv. Feld 1"
                },
                // 138 - Indiv. Feld 2
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Indiv. Feld 2"
                },
                // 139 - Indiv. Feld 3
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Indiv. Feld 3"
                },
                // 140 - Indiv. Feld 4
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Indiv. Feld 4"
                },
                // 141 - Indiv. Feld 5
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Indiv. Feld 5"
                },
                // 142 - Indiv. Feld 6
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Indiv. Feld 6"
                },
                // 143 - Indiv. Feld 7
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Indiv. Feld 7"
                },
                // 144 - Indiv. Feld 8
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Indiv. Feld 8"
                },
                // 145 - Indiv. Feld 9
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Indiv. Feld 9"
                },
                // 146 - Indiv. Feld 10
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Indiv. Feld 10"
                },
                // 147 - Indiv. Feld 11
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Indiv. Feld 11"
                },
                // 148 - Indiv. Feld 12
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Indiv. Feld 12"
                },
                // 149 - Indiv. Feld 13
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Indiv. Feld 13"
                },
                // 150 - Indiv. Feld 14
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Indiv. Feld 14"
                },
                // 151 - Indiv. Feld 15
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Indiv. Feld 15"
                },
                // 152 - Abweichende Anrede (Rechnungsadresse)
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Abweichende Anrede (Rechnungsadresse)"
                },
                // 153 - Adressart (Rechnungsadresse)
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Adressart (Rechnungsadresse)"
                },
                // 154 - Straße (Rechnungsadresse)
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Straße (Rechnungsadresse)"
                },
                // 155 - Postfach (Rechnungsadresse)
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Postfach (Rechnungsadresse)"
                },
                // 156 - Postleitzahl (Rechnungsadresse)
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Postleitzahl (Rechnungsadresse)"
                },
                // 157 - Ort (Rechnungsadresse)
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Ort (Rechnungsadresse)"
                },
                // 158 - Land (Rechnungsadresse)
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Land (Rechnungsadresse)"
                },
                // 159 - Versandzusatz (Rechnungsadresse)
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Versandzusatz (Rechnungsadresse)"
                },
                // 160 - Adresszusatz (Rechnungsadresse)
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Adresszusatz (Rechnungsadresse)"
                },
                // 161 - Abw. Zustellbezeichnung 1 (Rechnungsadresse)
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Abw. Zustellbezeichnung 1 (Rechnungsadresse)"
                },
                // 162 - Abw. Zustellbezeichnung 2 (Rechnungsadresse)
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Abw. Zustellbezeichnung 2 (Rechnungsadresse)"
                },
                // 163 - Adresse Gültig von (Rechnungsadresse)
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Adresse Gültig von (Rechnungsadresse)"
                },
                // 164 - Adresse Gültig bis (Rechnungsadresse)
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Adresse Gültig bis (Rechnungsadresse)"
                },
                // 165 - Bankleitzahl 6
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bankleitzahl 6"
                },
                // 166 - Bankbezeichnung 6
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bankbezeichnung 6"
                },
                // 167 - Bank-Kontonummer 6
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bank-Kontonummer 6"
                },
                // 168 - Länderkennzeichen 6
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Länderkennzeichen 6"
                },
                // 169 - IBAN-Nr. 6
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "IBAN-Nr. 6"
                },
                // 170 - IBAN6 korrekt
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "IBAN6 korrekt"
                },
                // 171 - SWIFT-Code 6
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "SWIFT-Code 6"
                },
                // 172 - Abw. Kontoinhaber 6
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Abw. Kontoinhaber 6"
                },
                // 173 - Kennz. Hauptbankverb. 6
                new Property
                {
                    PropertyName = "Const0",
                    PropertyTranslationCode = "Kennz. Hauptbankverb. 6"
                },
                // 174 - Bankverb 6 Gültig von
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bankverb 6 Gültig von"
                },
                // 175 - Bankverb 6 Gültig bis
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bankverb 6 Gültig bis"
                },
                // 176 - Bankleitzahl 7
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bankleitzahl 7"
                },
                // 177 - Bankbezeichnung 7
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bankbezeichnung 7"
                },
                // 178 - Bank-Kontonummer 7
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bank-Kontonummer 7"
                },
                // 179 - Länderkennzeichen 7
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Länderkennzeichen 7"
                },
                // 180 - IBAN-Nr. 7
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "IBAN-Nr. 7"
                },
                // 181 - IBAN7 korrekt
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "IBAN7 korrekt"
                },
                // 182 - SWIFT-Code 7
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "SWIFT-Code 7"
                },
                // 183 - Abw. Kontoinhaber 7
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Abw. Kontoinhaber 7"
                },
                // 184 - Kennz. Hauptbankverb. 7
                new Property
                {
                    PropertyName = "Const0",
                    PropertyTranslationCode = "Kennz. Hauptbankverb. 7"
                },
                // 185 - Bankverb 7 Gültig von
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bankverb 7 Gültig von"
                },
                // 186 - Bankverb 7 Gültig bis
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bankverb 7 Gültig bis"
                },
                // 187 - Bankleitzahl 8
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bankleitzahl 8"
                },
                // 188 - Bankbezeichnung 8
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bankbezeichnung 8"
                },
                // 189 - Bank-Kontonummer 8
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bank-Kontonummer 8"
                },
                // 190 - Länderkennzeichen 8
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Länderkennzeichen 8"
                },
                // 191 - IBAN-Nr. 8
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "IBAN-Nr. 8"
                },
                // 192 - IBAN8 korrekt
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "IBAN8 korrekt"
                },
                // 193 - SWIFT-Code 8
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "SWIFT-Code 8"
                },
                // 194 - Abw. Kontoinhaber 8
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Abw. Kontoinhaber 8"
                },
                // 195 - Kennz. Hauptbankverb. 8
                new Property
                {
                    PropertyName = "Const0",
                    PropertyTranslationCode = "Kennz. Hauptbankverb. 8"
                },
                // 196 - Bankverb 8 Gültig von
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bankverb 8 Gültig von"
                },
                // 197 - Bankverb 8 Gültig bis
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bankverb 8 Gültig bis"
                },
                // 198 - Bankleitzahl 9
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bankleitzahl 9"
                },
                // 199 - Bankbezeichnung 9
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bankbezeichnung 9"
                },
                // 200 - Bank-Kontonummer 9
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bank-Kontonummer 9"
                },
                // 201 - Länderkennzeichen 9
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Länderkennzeichen 9"
                },
                // 202 - IBAN-Nr. 9
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "IBAN-Nr. 9"
                },
                // 203 - IBAN9 korrekt
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "IBAN9 korrekt"
                },
                // 204 - SWIFT-Code 9
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "SWIFT-Code 9"
                },
                // 205 - Abw. Kontoinhaber 9
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Abw. Kontoinhaber 9"
                },
                // 206 - Kennz. Hauptbankverb. 9
                new Property
                {
                    PropertyName = "Const0",
                    PropertyTranslationCode = "Kennz. Hauptbankverb. 9"
                },
                // 207 - Bankverb 9 Gültig von
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bankverb 9 Gültig von"
                },
                // 208 - Bankverb 9 Gültig bis
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bankverb 9 Gültig bis"
                },
                // 209 - Bankleitzahl 10
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bankleitzahl 10"
                },
                // 210 - Bankbezeichnung 10
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bankbezeichnung 10"
                },
                // 211 - Bank-Kontonummer 10
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bank-Kontonummer 10"
                },
                // 212 - Länderkennzeichen 10
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Länderkennzeichen 10"
                },
                // 213 - IBAN-Nr. 10
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "IBAN-Nr. 10"
                },
                // 214 - IBAN10 korrekt
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "IBAN10 korrekt"
                },
                // 215 - SWIFT-Code 10
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "SWIFT-Code 10"
                },
                // 216 - Abw. Kontoinhaber 10
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Abw. Kontoinhaber 10"
                },
                // 217 - Kennz. Hauptbankverb. 10
                new Property
                {
                    PropertyName = "Const0",
                    PropertyTranslationCode = "Kennz. Hauptbankverb. 10"
                },
                // 218 - Bankverb 10 Gültig von
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bankverb 10 Gültig von"
                },
                // 219 - Bankverb 10 Gültig bis
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Bankverb 10 Gültig bis"
                },
                // 220 - Nummer Fremdsystem
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Nummer Fremdsystem"
                },
                // 221 - Insolvent
                new Property
                {
                    PropertyName = "Const0",
                    PropertyTranslationCode = "Insolvent"
                },
                // 222 - Mandatsreferenz 1
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Mandatsreferenz 1"
                },
                // 223 - Mandatsreferenz 2
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Mandatsreferenz 2"
                },
                // 224 - Mandatsreferenz 3
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Mandatsreferenz 3"
                },
                // 225 - Mandatsreferenz 4
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Mandatsreferenz 4"
                },
                // 226 - Mandatsreferenz 5
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Mandatsreferenz 5"
                },
                // 227 - Mandatsreferenz 6
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Mandatsreferenz 6"
                },
                // 228 - Mandatsreferenz 7
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Mandatsreferenz 7"
                },
                // 229 - Mandatsreferenz 8
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Mandatsreferenz 8"
                },
                // 230 - Mandatsreferenz 9
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Mandatsreferenz 9"
                },
                // 231 - Mandatsreferenz 10
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Mandatsreferenz 10"
                },
                // 232 - Verknüpftes OPOS-Konto
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Verknüpftes OPOS-Konto"
                },
                // 233 - Mahnsperre bis
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Mahnsperre bis"
                },
                // 234 - Lastschriftsperre bis
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Lastschriftsperre bis"
                },
                // 235 - Zahlungssperre bis
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Zahlungssperre bis"
                },
                // 236 - Gebührenberechnung
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Gebührenberechnung"
                },
                // 237 - Mahngebühr 1
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Mahngebühr 1"
                },
                // 238 - Mahngebühr 2
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Mahngebühr 2"
                },
                // 239 - Mahngebühr 3
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Mahngebühr 3"
                },
                // 240 - Pauschalenberechnung
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Pauschalenberechnung"
                },
                // 241 - Verzugspauschale 1
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Verzugspauschale 1"
                },
                // 242 - Verzugspauschale 2
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Verzugspauschale 2"
                },
                // 243 - Verzugspauschale 3
                new Property
                {
                    PropertyName = "",
                    PropertyTranslationCode = "Verzugspauschale 3"
                }
            };
        }


        /// <summary>
        /// Runs the whole export in one pass on the calling thread and returns nothing. Nothing
        /// here catches exceptions, so a failure in naming the file, reading customers, building
        /// metadata or exporting reaches the caller. All inputs are gathered before the exporter is
        /// built.
        /// </summary>
        public void Run() {
            // The file name is settled first, including the check for existing files. The
            // timestamp in the name and the one in metadata key 6 come from separate DateTime.Now
            // calls, so they can differ by however long the customer query takes.
            var fullPath = GetReportFileName(ExportPath, FileName);
            // IsNullOrWhiteSpace covers null, empty and whitespace-only values. The fallback
            // matches the attribute default, so the exporter is never given a blank format.
            if (string.IsNullOrWhiteSpace(DateFormat)) {
                // This assignment changes the task's own property, not just a local copy, so the
                // default stays in place for later runs.
                DateFormat = "dd.MM.yyyy";
            }

            // The query returns a new list, so customers added to the data collection during the
            // export are not picked up. An empty result is not treated specially; metadata is
            // still built and the exporter is still called.
            var personsToExport = GetPersonsToExport();

            // Built after the customer query. It needs Client and the business-year start setting
            // to be present, and reads DateTime.Now again for its timestamp.
            var metadata = GetDatevMetaData(personsToExport);

            // Cast only changes the static type of each reference, so the list holds the same
            // Customer objects, not copies. ToList enumerates the sequence at once, so an element
            // that does not implement IExportable would raise InvalidCastException here rather
            // than inside the exporter.
            var exportables = personsToExport.Cast<IExportable>().ToList();

            // A new configuration object is built on each run from the current value of
            // CsvDelimiter.
            var csvConfiguration = GetCsvConfiguration();
            // This overwrites the ShouldQuote rule set inside GetCsvConfiguration with one that
            // returns true for every field, so CsvHelper quotes every value whatever its content.
            // The assignment must come after GetCsvConfiguration returns, or the helper's default
            // rule would win.
            csvConfiguration.ShouldQuote = (field, context) => true;

            // The object initializer runs after the constructor, so these five values replace
            // whatever the constructor set for them. Among them, TimeFormat is set to null, and
            // both FirstLineIsHeader and IgnoreFileExportSettings are set to true. The metadata
            // dictionary and the column list are passed by reference, not copied.
            var exporter = new ExportCSVController(DataCollection.CurrentInstance, fullPath, ExportableProperties, exportables, csvConfiguration, true, metadata) {
                DateFormat = DateFormat,
                TimeFormat = null,
                FirstLineIsHeader = true,
                UseRelativeDocumentPaths = UseRelativeDocumentPaths,
                IgnoreFileExportSettings = true
            };


            // Writing happens only in this call. Every step before it only reads state and checks
            // for existing files, so an exception earlier in Run leaves no output file behind.
            exporter.Export(false);
        }

        /// <summary>
        /// Returns the translated text for one fixed key on every call. It reads no property of
        /// this task, so a missing Client, path or delimiter is not reported here and only shows up
        /// when Run fails.
        /// </summary>
        public string Validate() {
            // The translation key is a constant, so the result varies only with the translation
            // collection of the current data instance.
            return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageScheduledTaskValidationNoResult");
        }

        #region GetPersonsToExport

        /// <summary>
        /// Public, so callers can preview the same selection Run exports. The result is a new list
        /// each call, and callers may change it without affecting the data collection's own
        /// sequence.
        /// </summary>
        public List<Customer> GetPersonsToExport() {
            // Both conditions must hold. For example, a record with PersonType Customer and
            // PersonVariation Company is kept, while a Customer with any other variation is
            // dropped, and so is a Company whose PersonType is not Customer. The PersonVariation
            // test goes through the In helper with Company and Person as its arguments.
            return DataCollection.CurrentInstance.PersonCustomer.Where(p => p.PersonType == PersonType.Customer && p.PersonVariation.In(PersonVariation.Company, PersonVariation.Person)).ToList();
        }
        #endregion

        #region Configuration
        /// <summary>
        /// Builds the CsvHelper settings from the configured delimiter.
        /// </summary>
        private CsvHelper.Configuration.CsvConfiguration GetCsvConfiguration() {
            // Built with the thread's current culture, so any culture-dependent CsvHelper default
            // follows the machine or thread running the task. The delimiter CsvHelper would take
            // from that culture is replaced on the next lines.
            var csvConfiguration = new CsvHelper.Configuration.CsvConfiguration(System.Globalization.CultureInfo.CurrentCulture);

            // Separator | --
            var delimiter = CsvDelimiter;
            // The verbatim literal is the two characters backslash and t, which is how a tab can
            // be typed into a text form field. Only that exact text is recognised; a different
            // spelling of it is passed on as written.
            if (delimiter == @"\t") {
                // Char.ToString on the tab character gives a one-character string holding a real
                // tab.
                csvConfiguration.Delimiter = '\t'.ToString();
            } else {
                // No check is made here, so a null or empty CsvDelimiter is handed to CsvHelper as
                // it stands.
                csvConfiguration.Delimiter = delimiter;
            }

            // Run replaces this rule with one that quotes every field straight after this method
            // returns, so quoting behaviour is changed in Run, not here.
            csvConfiguration.ShouldQuote = CsvHelper.Configuration.ConfigurationFunctions.ShouldQuote;

            // Returns a fresh configuration each call, so changes Run makes to it do not leak into
            // a later run.
            return csvConfiguration;
        }

        /// <summary>
        /// Builds the metadata the exporter receives, keyed by consecutive integers 1 to 31 with
        /// string values. Values from Client and the settings are read again on every call, so a
        /// change to the client between runs shows up in the next file.
        /// </summary>
        private Dictionary<int, string> GetDatevMetaData(List<Customer> exportables) {
            // Key 6 is the current local time down to milliseconds, 17 digits in yyyyMMddHHmmssfff
            // form. Key 13 is the date that BusinessYearCalculator derives from the configured
            // business-year start and now, written as yyyyMMdd; reading .Value means that setting
            // must be present. Keys 11, 12, 14 and 27 come straight from Client, so they must
            // already be strings. Keys 7, 10, 15, 16 and 23 to 26 and 28 to 31 hold empty strings.
            var meta = new Dictionary<int, string> {
                {1, "EXTF"},
                {2, "510"},
                {3, "16"},
                {4, "Debitoren"},
                {5, "4"},
                {6, DateTime.Now.ToString("yyyyMMddHHmmssfff")},
                {7, string.Empty }, //FreigabeInfo
                {8, "P4"},
                {9, "P4 admin"},
                {10, string.Empty }, //Comment
                {11, Client.ConsultantNumber},
                {12, Client.ClientNumber},
                {13, new BusinessYearCalculator().GetBusinessYear(DataCollection.CurrentInstance.IxriNoSettings.BusinessYearStart.Value, DateTime.Now).ToString("yyyyMMdd")}, //Geschäftsjahresbeginn
                {14, Client.GLAccountLength},     // should be at least 4 !! by Datev requirement
                {15, string.Empty }, //ExportFrom
                {16, string.Empty }, //ExportTo
                {17, "Debitoren"},
                {18, "AF"},     //Globalisierungskennzeichen
                {19, "1"},      //Daten zu Steuerung Buchungsläufe
                {20, "50"},
                {21, "0"},
                {22, "EUR"},
                {23, string.Empty }, // 14 Leerstring
                {24, string.Empty }, // 15 Leerstring
                {25, string.Empty }, // 16 Leerstring
                {26, string.Empty }, // 17 Leerstring
                {27, Client.GLAccountFramework},
                {28, string.Empty }, // 19 Leerstring
                {29, string.Empty }, // 20 Leerstring
                {30, string.Empty }, // 21 Leerstring
                {31, string.Empty } // 24 Leerstring
            };

            // A new dictionary is returned each call, and the exporter receives it by reference.
            return meta;
        }
        #endregion
        /// <summary>
        /// Returns a full path in ExportPath that did not exist when it was checked. For the
        /// default pattern the name becomes EXTF_, then the timestamp, then -datev-debtors.csv. If
        /// that file is already there, a counter in parentheses is added before the extension.
        /// Nothing is created here; the exporter opens the file later.
        /// </summary>
        private string GetReportFileName(string exportPath, string fileName) {
            // ChangeExtension treats everything from the last dot onward as the extension. A name
            // with no dot, like the default, simply gains .csv. A pattern such as a.b_{0} would
            // become a.csv and lose its {0} slot, because the dot counts as the start of an
            // extension.
            fileName = System.IO.Path.ChangeExtension(fileName, "csv");
            // The timestamp has minute precision. Two runs in the same minute produce the same
            // name, and the loop below tells them apart.
            string fullPath = System.IO.Path.Combine(exportPath, string.Format(fileName, DateTime.Now.ToString("yyyyMMdd_HHmm")));
            // With the default pattern this is .csv. It is used both in the regex and in the
            // replacement, so the extension survives every renaming step.
            var extension = System.IO.Path.GetExtension(fullPath);

            // Starting at 2 makes the first duplicate end in (2).csv, leaving the unnumbered name
            // as the first file.
            var i = 2;
            // Repeats until no file exists at the candidate path. The number of rounds equals the
            // number of numbered copies already present, plus one for the unnumbered original.
            while (System.IO.File.Exists(fullPath)) {
                // The built pattern is (\(\d+\))?\.csv$, with the backslash before the extension
                // escaping its leading dot. The optional group swallows an earlier (n), so numbers
                // are replaced rather than stacked. For example, x.csv becomes x(2).csv; if that
                // exists, the pattern matches (2).csv and gives x(3).csv, not x(2)(3).csv.
                fullPath = Regex.Replace(fullPath, @"(\(\d+\))?\" + extension + "$", string.Format("({0}){1}", i, extension));
                // Only advanced after a collision, so the first free number is the one returned.
                i++;
            }

            // The path is free only as of the last check. The file itself is created later by the
            // exporter.
            return fullPath;
        }
    }
}
