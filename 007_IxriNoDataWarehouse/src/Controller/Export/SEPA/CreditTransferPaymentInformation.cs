/*
 * Writes the contents of one SEPA credit-transfer payment block: the header fields, the paying
 * account taken from the debitor properties, then each transaction in list order. WriteXml emits
 * only the child elements, so the enclosing element comes from whatever serializes the block.
 * Reading and schema support throw NotImplementedException.
 */
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System;

namespace IxriNo.DataWarehouse.Controller.Export.SEPA
{
    public class CreditTransferPaymentInformation : PaymentInformation, IXmlSerializable
    {
        // IBAN des Debitors
        public string DebitorIBAN { get; set; }

        // Name des Debitors
        public string DebitorName { get; set; }

        // BIC des Debitors
        public string DebitorBIC { get; set; }

        /// <summary>
        /// Starts empty, so NbOfTxs is 0 and the loop writes nothing when no transaction is added.
        /// </summary>
        public List<CreditTransferTransactionInformation> Transactions { get; set; } = new List<CreditTransferTransactionInformation>();

        public CreditTransferPaymentInformation() : base()
        {
            // Format "N" gives 32 hex digits without hyphens, so every new block gets its own
            // PmtInfId.
            this.PaymentInformationId = Guid.NewGuid().ToString("N");
        }

        public XmlSchema GetSchema()
        {
            throw new NotImplementedException();
        }

        public void ReadXml(XmlReader reader)
        {
            throw new NotImplementedException();
        }

        public void WriteXml(XmlWriter writer)
        {
            // The rounded value is stored back into CheckSum, not only formatted. decimal.Round
            // uses banker's rounding, so 10.005 becomes 10.00 and 10.015 becomes 10.02.
            this.CheckSum = Decimal.Round(this.CheckSum, 2);

            writer.WriteElementString("PmtInfId", this.PaymentInformationId);
            writer.WriteElementString("PmtMtd", "TRF");
            // Batch booking comes from the global settings, so every block in one export gets the
            // same value.
            writer.WriteElementString("BtchBookg", DataCollection.CurrentInstance.IxriNoSettings.SEPABatchBooking ? "TRUE" : "FALSE");
            writer.WriteElementString("NbOfTxs", this.Transactions.Count.ToString());
            // Invariant culture forces a dot separator, so 1234.5 is written as 1234.50.
            writer.WriteElementString("CtrlSum", this.CheckSum.ToString("0.00", CultureInfo.InvariantCulture));

            writer.WriteStartElement("PmtTpInf");
            this.PaymentTypeInformation.WriteXml(writer);
            writer.WriteEndElement();

            writer.WriteElementString("ReqdExctnDt", this.ExecutionDate.ToString("yyyy-MM-dd"));

            writer.WriteStartElement("Dbtr");
            writer.WriteElementString("Nm", this.DebitorName?.GetMaxLengthString(70));
            writer.WriteEndElement();

            writer.WriteStartElement("DbtrAcct");
            writer.WriteStartElement("Id");
            writer.WriteElementString("IBAN", this.DebitorIBAN);
            writer.WriteEndElement();
            writer.WriteEndElement();

            writer.WriteStartElement("DbtrAgt");
            writer.WriteStartElement("FinInstnId");
            writer.WriteElementString("BIC", DebitorBIC);
            writer.WriteEndElement();
            writer.WriteEndElement();

            writer.WriteElementString("ChrgBr", "SLEV");

            foreach (CreditTransferTransactionInformation transaction in this.Transactions)
            {
                transaction.WriteXml(writer);
            }
        }
    }
}
