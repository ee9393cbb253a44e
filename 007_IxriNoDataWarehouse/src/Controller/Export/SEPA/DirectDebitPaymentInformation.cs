/*
 * Describes one SEPA core direct-debit block and writes it as the children of a PmtInf element
 * that SEPADirectDebitExport opens. The constructor gives each instance a fresh block id and sets
 * the payment type to CORE with sequence RCUR, which PaymentTypeInformation later writes. WriteXml
 * emits the block fields in a fixed order and hands the PmtTpInf content to
 * PaymentTypeInformation. It ends with each transaction writing its own element, so Transactions
 * must be complete before writing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace IxriNo.DataWarehouse.Controller.Export.SEPA
{
    /// <summary>
    /// One direct-debit payment block: our client is the creditor and each transaction collects
    /// from one debtor (SEPA core direct debit, recurring).
    /// </summary>
    public class DirectDebitPaymentInformation : PaymentInformation, IXmlSerializable
    {
        // IBAN des Kreditors
        public string CreditorIBAN { get; set; }

        // Name des Kreditors
        public string CreditorName { get; set; }

        // BIC des Kreditors
        public string CreditorBIC { get; set; }

        // Gläubiger-Identifikationsnummer
        public string CreditorIdentifier { get; set; }

        /// <summary>
        /// Starts empty so debits can be added at once; its Count becomes NbOfTxs.
        /// </summary>
        public List<DirectDebitTransactionInformation> Transactions { get; set; } = new List<DirectDebitTransactionInformation>();

        public DirectDebitPaymentInformation() : base()
        {
            // Format "N" gives 32 hex digits without hyphens, so every new block gets its own id.
            this.PaymentInformationId = Guid.NewGuid().ToString("N");
            // This dereferences PaymentTypeInformation, so the base constructor must already have
            // created it; these non-empty values make PaymentTypeInformation.WriteXml write
            // LclInstrm and SeqTp.
            this.PaymentTypeInformation.LocalInstrument = "CORE";
            this.PaymentTypeInformation.SequenceType = "RCUR";
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            throw new NotSupportedException("SEPA files are written only.");
        }

        /// <summary>
        /// Writes only the child elements; the caller writes the enclosing PmtInf element.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            // Rounded before writing so the stored value matches the CtrlSum text; Decimal.Round
            // defaults to banker's rounding, so 10.125 becomes 10.12 and 10.135 becomes 10.14.
            this.CheckSum = Decimal.Round(this.CheckSum, 2);

            writer.WriteElementString("PmtInfId", this.PaymentInformationId);
            writer.WriteElementString("PmtMtd", "DD");
            // Read from the global settings each time the block is written, not when it is
            // created.
            writer.WriteElementString("BtchBookg", DataCollection.CurrentInstance.IxriNoSettings.SEPABatchBooking ? "TRUE" : "FALSE");
            writer.WriteElementString("NbOfTxs", this.Transactions.Count.ToString());
            // Invariant culture keeps a dot as decimal separator whatever the user's locale, e.g.
            // 1234.5 is written as 1234.50.
            writer.WriteElementString("CtrlSum", this.CheckSum.ToString("0.00", CultureInfo.InvariantCulture));

            writer.WriteStartElement("PmtTpInf");
            this.PaymentTypeInformation.WriteXml(writer);
            writer.WriteEndElement();

            // Requested collection date
            writer.WriteElementString("ReqdColltnDt", this.ExecutionDate.ToString("yyyy-MM-dd"));

            writer.WriteStartElement("Cdtr");
            writer.WriteElementString("Nm", this.CreditorName?.GetMaxLengthString(70));
            writer.WriteEndElement();

            writer.WriteStartElement("CdtrAcct");
            writer.WriteStartElement("Id");
            writer.WriteElementString("IBAN", this.CreditorIBAN);
            writer.WriteEndElement();
            writer.WriteEndElement();

            writer.WriteStartElement("CdtrAgt");
            writer.WriteStartElement("FinInstnId");
            writer.WriteElementString("BIC", this.CreditorBIC);
            writer.WriteEndElement();
            writer.WriteEndElement();

            writer.WriteElementString("ChrgBr", "SLEV");

            // Creditor identifier, e.g. DE98ZZZ09999999999
            writer.WriteStartElement("CdtrSchmeId");
            writer.WriteStartElement("Id");
            writer.WriteStartElement("PrvtId");
            writer.WriteStartElement("Othr");
            writer.WriteElementString("Id", this.CreditorIdentifier);
            writer.WriteStartElement("SchmeNm");
            writer.WriteElementString("Prtry", "SEPA");
            // These five calls close SchmeNm, Othr, PrvtId, Id and CdtrSchmeId in that order; a
            // level added above needs another end call here.
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();

            // Written last and in list order; each transaction writes its own enclosing element
            // inside the caller's PmtInf.
            foreach (DirectDebitTransactionInformation transaction in this.Transactions)
            {
                transaction.WriteXml(writer);
            }
        }
    }
}
