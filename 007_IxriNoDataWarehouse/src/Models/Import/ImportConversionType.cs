/*
 * Kinds of conversion applied to imported values, from plain values (Bool, String, Number, Date at
 * 0 to 3) to related model types. Each member has its own fixed number, running from 0 to 52
 * without gaps. If these numbers are stored or cast anywhere, renumbering a member would change
 * what existing values mean, so new kinds go at the end.
 */
namespace IxriNo.DataWarehouse.Models.Import {
	
	
	public enum ImportConversionType {
		
		
		Bool = 0,
		
		
		String = 1,
		
		
		Number = 2,
		
		
		Date = 3,
		
		
		ArticleGroup = 4,
		
		
		Accounting = 5,
		
		
		Depreciation = 6,
		
		
		Tax = 7,
		
		
		ArticleType = 8,
		
		
		TransportType = 9,
		
		
		DriverLicence = 10,
		
		
		Title = 11,
		
		
		PersonGroup = 12,
		
		
		ArticleVariation = 13,
		
		
		Currency = 14,
		
		
		Country = 15,
		
		
		Gender = 16,
		
		
		WarehouseAndStoragePlace = 17,
		
		
		ArticleNumber = 18,
		
		
		Payment = 19,
		
		
		Unit = 20,
		
		
		Language = 21,
		
		
		PriceGroup = 22,
		
		
		PersonVariation = 23,
		
		
		/// <summary>
		/// The full-text kinds take numbers 24 to 28 and are separate from the plain Payment (19)
		/// and Tax (7).
		/// </summary>
		PaymentFullText = 24,
		
		
		ShippingFullText = 25,
		
		
		ShippingReturnFullText = 26,
		
		
		TermsFullText = 27,
		
		
		TaxFullText = 28,
		
		
		Notice = 29,
		
		
		PersonContactMatching = 30,
		
		
		PersonAddressMatching = 31,
		
		
		PersonAddressDefaultVariation = 32,
		
		
		RentalScale = 33,
		
		
		GenericPropertyArticleInstance = 34,
		
		
		ShortWarehouseStoragePlace = 35,
		
		
		Trade = 36,
		
		
		PricePresentation = 37,
		
		
		ArticleSummary = 38,
		
		
		BookEntryType = 39,
		
		
		CostCenter = 40,
		
		
		HireStatus = 41,
		
		County = 42,
		
		ArticleManagmentType = 43,
		
		Warehouse = 44,

		Assignment = 45,

		ScanCodes = 46,

		Client = 47,

		PersonStatus = 48,

		/// <summary>
		/// A separate kind from Client (47), with its own number.
		/// </summary>
		ClientNullable = 49,

		/// <summary>
		/// Separate from ArticleSummary (38) and from the person kinds, each with its own number.
		/// </summary>
		ArticleSummaryBySummaryHashcode = 50,

		PersonByHashcode = 51,
		
		TranslatableEnum = 52
		
		
	}
	
	
}
