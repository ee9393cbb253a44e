using System;

namespace IxriNo.DataWarehouse.Models.Enum {
	public enum IncomingInquiryConversionMode {
		/// <summary>
		/// Off is zero, so conversion is disabled when the value is unset.
		/// </summary>
		Off = 0, OfferEmpty = 1, OfferCopy = 2, OfferFull = 3
	}
}
