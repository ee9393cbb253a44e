/*
 * Writes the header fields of a payment message as XML child elements: message id, creation time,
 * transaction count, control sum and initiating party name. The constructor fills a new id and the
 * current local time, while the caller must set count, sum and name before writing. Only writing
 * works; reading and schema lookup throw.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Globalization;


namespace IxriNo.DataWarehouse.Controller.Export.SEPA
{
    public class SEPAGroupHeader : IXmlSerializable
    {
		public SEPAGroupHeader()
		{
			this.CreationDate = DateTime.Now;
			// The "N" format gives 32 hex digits without hyphens.
			this.MessageId = Guid.NewGuid().ToString("N");
		}

		public string MessageId { get; set; }
		public DateTime CreationDate { get; set; }
		public int NumberOfTransactions { get; set; }
		public decimal Checksum { get; set; }
		public string InitiatingName { get; set; }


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
			writer.WriteElementString("MsgId", this.MessageId);
				// Local time with no offset or fractional seconds.
				writer.WriteElementString("CreDtTm", this.CreationDate.ToString("yyyy-MM-ddTHH:mm:ss"));
				writer.WriteElementString("NbOfTxs", this.NumberOfTransactions.ToString());
				// Invariant culture with two decimals, so 1234.5 becomes "1234.50" whatever the
				// thread culture.
				writer.WriteElementString("CtrlSum", this.Checksum.ToString("0.00", CultureInfo.InvariantCulture));
				writer.WriteStartElement("InitgPty");
					writer.WriteElementString("Nm", this.InitiatingName);
				writer.WriteEndElement();
		}
    }
}
