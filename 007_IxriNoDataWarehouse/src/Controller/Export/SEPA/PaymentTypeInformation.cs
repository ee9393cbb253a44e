using System.Xml;

namespace IxriNo.DataWarehouse.Controller.Export.SEPA
{
    /// <summary>
    /// The PmtTpInf block of a payment: service level, and for direct debits the local instrument
    /// and the sequence type. Empty values are left out.
    /// </summary>
    public class PaymentTypeInformation
    {
        // Dienstleistungsniveau
        public string ServiceLevel { get; set; } = "SEPA";

        // Lastschriftverfahren (CORE oder B2B), nur bei Lastschriften
        public string LocalInstrument { get; set; }

        // Sequenztyp (FRST, RCUR, OOFF, FNAL), nur bei Lastschriften
        public string SequenceType { get; set; }

        /// <summary>
        /// Writes only the child elements; the caller writes the enclosing PmtTpInf element.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            if (!string.IsNullOrEmpty(this.ServiceLevel))
            {
                writer.WriteStartElement("SvcLvl");
                writer.WriteElementString("Cd", this.ServiceLevel);
                writer.WriteEndElement();
            }

            if (!string.IsNullOrEmpty(this.LocalInstrument))
            {
                writer.WriteStartElement("LclInstrm");
                writer.WriteElementString("Cd", this.LocalInstrument);
                writer.WriteEndElement();
            }

            if (!string.IsNullOrEmpty(this.SequenceType))
                writer.WriteElementString("SeqTp", this.SequenceType);
        }
    }
}
