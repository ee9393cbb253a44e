/*
 * Holds the common fields of a SEPA transaction; the amount is rounded to two decimals whenever it
 * is set.
 */
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System.Xml.Serialization;

namespace IxriNo.DataWarehouse.Controller.Export.SEPA
{
    public class TransactionInformation
    {
        // Referenz und Originalwährungsbetrag
        public string Reason { get; set; }

        private decimal _sum;

        // Betrag
        public decimal Sum
        {
            get { return _sum; }
            // Banker's rounding applies: 2.345 becomes 2.34 and 2.355 becomes 2.36.
            set { _sum = decimal.Round(value, 2); }
        }

        // Währung
        public Currency Currency { get; set; }

        public string EndToEndId { get; set; }
    }
}
