using System;

namespace IxriNo.DataWarehouse.Models.Enum {
	public enum IncomingInquiryConversionMode {
		/// <summary>
		/// Off is zero, so conversion is disabled when the value is unset.
		/// </summary>
		Off = 0, OfferEmpty = 1, OfferCopy = 2, OfferFull = 3,
		/// <summary>
		/// Names the conversion dialog and commands use. A cancelled or unset choice is Off; the
		/// copy choice converts an offer the user picks, linked to the inquiry.
		/// </summary>
		None = Off, Abort = Off, Default = Off, Empty = OfferEmpty, Full = OfferFull,
		Copy = OfferCopy, AddPositions = OfferCopy,
		/// <summary>
		/// Plain inquiries and orders, conversions to a sales or a purchase offer, and from an
		/// offer that becomes a new revision of itself.
		/// </summary>
		MixProjects = 4, ToSalesOffer = 5, ToPurchaseOffer = 6, FromOffer = 7
	}
}
