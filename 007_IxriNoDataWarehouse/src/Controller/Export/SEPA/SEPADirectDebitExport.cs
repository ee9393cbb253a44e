using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace IxriNo.DataWarehouse.Controller.Export.SEPA
{
    /// <summary>
    /// A SEPA direct debit file (pain.008.001.02): the group header and one PmtInf block per
    /// collecting account. Serialized with XmlSerializer, which writes the Document root element.
    /// </summary>
    [XmlRoot("Document", Namespace = "urn:iso:std:iso:20022:tech:xsd:pain.008.001.02")]
    public class SEPADirectDebitExport : IXmlSerializable
    {
        public SEPAGroupHeader Header { get; set; } = new SEPAGroupHeader();

        public List<DirectDebitPaymentInformation> Payments { get; set; } = new List<DirectDebitPaymentInformation>();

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
            // The header counts every transaction of every block, so it is filled at write time,
            // after any grouping.
            this.Header.NumberOfTransactions = this.Payments.Sum(p => p.Transactions.Count);
            this.Header.Checksum = this.Payments.Sum(p => p.Transactions.Sum(t => t.Sum));

            writer.WriteStartElement("CstmrDrctDbtInitn");

            writer.WriteStartElement("GrpHdr");
            this.Header.WriteXml(writer);
            writer.WriteEndElement();

            foreach (DirectDebitPaymentInformation payment in this.Payments)
            {
                writer.WriteStartElement("PmtInf");
                payment.WriteXml(writer);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }
    }
}
