/*
 * Writes one direct-debit transaction as a DrctDbtTxInf element: the end-to-end id, the instructed
 * amount with its currency, the mandate reference and signature date, the paying party's bank,
 * name and IBAN, and the remittance text. Unlike the payment block writer, it opens and closes its
 * own wrapping element, so a caller can write it directly inside the block. Reading and schema
 * support throw NotImplementedException.
 */
using IxriNo.DataWarehouse.Models.Enum;
using System;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace IxriNo.DataWarehouse.Controller.Export.SEPA
{
    public class DirectDebitTransactionInformation : TransactionInformation, IXmlSerializable
    {
        public XmlSchema GetSchema() {
            throw new NotImplementedException();
        }
        public void ReadXml(XmlReader reader) {
            throw new NotImplementedException();
        }

        // Mandatsreferenz
        public string MandateId { get; set; }

        // Unterzeichnungsdatum 
        public DateTime DateOfSignature { get; set; }

        // IBAN des Debitors
        public string DebitorIBAN { get; set; }

        // Name des Debitors
        public string DebitorName { get; set; }

        // BIC des Debitors
        public string DebitorBIC { get; set; }

        public void WriteXml(XmlWriter writer) {
            writer.WriteStartElement("DrctDbtTxInf");

            writer.WriteStartElement("PmtId");
            // PmtId is always written; its EndToEndId child is left out when the id is null or
            // empty.
            if (!string.IsNullOrEmpty(this.EndToEndId))
                writer.WriteElementString("EndToEndId", this.EndToEndId);
            writer.WriteEndElement();

            writer.WriteStartElement("InstdAmt");
            writer.WriteAttributeString("Ccy", this.Currency?.IsoCode?.ToUpper());
            // Sum is already rounded to two decimals by its setter, and the invariant format
            // writes 5 as 5.00.
            writer.WriteString(Sum.ToString("0.00", CultureInfo.InvariantCulture));
            writer.WriteEndElement();

            // Ab hier für Lastschriften:
            writer.WriteStartElement("DrctDbtTx");

            writer.WriteStartElement("MndtRltdInf");
            writer.WriteElementString("MndtId", MandateId?.GetMaxLengthString(35));
            // If no mandate date was assigned, the property keeps default(DateTime) and is written
            // as 0001-01-01.
            writer.WriteElementString("DtOfSgntr", DateOfSignature.ToString("yyyy-MM-dd"));
            writer.WriteEndElement();

            writer.WriteEndElement();

            writer.WriteStartElement("DbtrAgt");
            writer.WriteStartElement("FinInstnId");
            writer.WriteElementString("BIC", DebitorBIC);
            writer.WriteEndElement();
            writer.WriteEndElement();

            writer.WriteStartElement("Dbtr");
            writer.WriteElementString("Nm", this.DebitorName?.GetMaxLengthString(70));
            writer.WriteEndElement();

            writer.WriteStartElement("DbtrAcct");
            writer.WriteStartElement("Id");
            writer.WriteElementString("IBAN", this.DebitorIBAN);
            writer.WriteEndElement();
            writer.WriteEndElement();

            writer.WriteStartElement("RmtInf");
            writer.WriteElementString("Ustrd", this.Reason);
            writer.WriteEndElement();
            // Closes DrctDbtTxInf, which was opened at the top of the method.
            writer.WriteEndElement();
        }
    }
}
