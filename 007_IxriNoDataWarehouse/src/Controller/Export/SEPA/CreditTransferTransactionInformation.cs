using System;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace IxriNo.DataWarehouse.Controller.Export.SEPA
{
    /// <summary>
    /// Writes one CdtTrfTxInf entry of a credit-transfer payment block: the amount paid to one
    /// creditor. Reading back from XML is not supported.
    /// </summary>
    public class CreditTransferTransactionInformation : TransactionInformation, IXmlSerializable
    {
        // IBAN des Kreditors
        public string CreditorIBAN { get; set; }

        // Name des Kreditors
        public string CreditorName { get; set; }

        // BIC des Kreditors
        public string CreditorBIC { get; set; }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            throw new NotSupportedException("SEPA files are written only.");
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("CdtTrfTxInf");

            writer.WriteStartElement("PmtId");
            // The end-to-end reference is mandatory in a credit transfer; NOTPROVIDED is the
            // agreed value when there is none.
            writer.WriteElementString("EndToEndId", string.IsNullOrEmpty(this.EndToEndId) ? "NOTPROVIDED" : this.EndToEndId);
            writer.WriteEndElement();

            writer.WriteStartElement("Amt");
            writer.WriteStartElement("InstdAmt");
            writer.WriteAttributeString("Ccy", this.Currency?.IsoCode?.ToUpper());
            writer.WriteString(Sum.ToString("0.00", CultureInfo.InvariantCulture));
            writer.WriteEndElement();
            writer.WriteEndElement();

            writer.WriteStartElement("CdtrAgt");
            writer.WriteStartElement("FinInstnId");
            writer.WriteElementString("BIC", this.CreditorBIC);
            writer.WriteEndElement();
            writer.WriteEndElement();

            writer.WriteStartElement("Cdtr");
            writer.WriteElementString("Nm", this.CreditorName?.GetMaxLengthString(70));
            writer.WriteEndElement();

            writer.WriteStartElement("CdtrAcct");
            writer.WriteStartElement("Id");
            writer.WriteElementString("IBAN", this.CreditorIBAN);
            writer.WriteEndElement();
            writer.WriteEndElement();

            writer.WriteStartElement("RmtInf");
            writer.WriteElementString("Ustrd", this.Reason);
            writer.WriteEndElement();

            writer.WriteEndElement();
        }
    }
}
