/*
 * Holds a VAT record and formats it as one line of text.
 */
using System;

namespace IxriNo.DataWarehouse.Controller
{
    public class EuropeanVatInformation
    {
		public string CountryCode { get; set; }

		public string VatNumber { get; set; }

		public string Address { get; set; }

		public string Name { get; set; }

		public override string ToString()
		{
			// Line breaks in Address become commas so the result stays on one line.
			return CountryCode + " " + VatNumber + ": " + Name + ", " + Address.Replace("\n", ", ");
		}
	}
}
