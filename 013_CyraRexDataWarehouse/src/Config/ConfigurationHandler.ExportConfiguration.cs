/*
 * Fills in default tables of keys paired with true/false flags on a Configuration object. For each
 * of eleven dictionaries, the stored dictionary is kept only if it exists and holds exactly the
 * expected number of entries. Otherwise it is replaced by a newly built dictionary of fixed keys
 * and default flags. The blocks are independent, so a reset in one leaves the others untouched.
 * Only the entry count is compared, never the key names or the flag values. The static Default
 * property passes on whatever GenerateDefaultConfiguration returns.
 */
using System;
using System.Xml.Serialization;

namespace CyraRex.DataWarehouse.Config
{
	public partial class ConfigurationHandler
	{
		/// <summary>
		/// Marked Obsolete, so every call site compiles with a warning, but the method still runs
		/// normally. The configuration argument is used at once without a null check, so passing
		/// null throws NullReferenceException at the first guard.
		/// </summary>
		[Obsolete("Alt. Bei Gelegenheit rausschmeissen")]
		public static void HandleExportConfiguration(Configuration configuration)
		{
			// Every block below uses this guard: the dictionary is rebuilt when it is null or when
			// its Count differs from the literal, here 11. The literal must equal the number of
			// Add calls in the block; if they drift apart, the count never matches and the table
			// is rebuilt on every call. Example: a stored table with 10 entries fails 10 != 11 and
			// is replaced, so a Name flag set to false elsewhere comes back as true. A stored
			// table of 11 entries with different keys passes unchanged.
			if (configuration.EVENT_ExportableProperties == null || configuration.EVENT_ExportableProperties.Count != 11)
			{
				// A new Dictionary replaces the old reference instead of clearing it, so any other
				// holder of the previous instance still sees the old contents. Each key may be
				// added only once; a repeated key would make Add throw ArgumentException and leave
				// this property holding a partly filled dictionary.
				configuration.EVENT_ExportableProperties = new System.Collections.Generic.Dictionary<string, bool>();
				// Hashcode, Created and Changed start as false here; every other key in this block
				// starts as true.
				configuration.EVENT_ExportableProperties.Add("Hashcode", false);
				configuration.EVENT_ExportableProperties.Add("Name", true);
				// Start and End reappear under the same names in the working-day table, but each
				// dictionary is a separate object, so a flag in one does not affect the other.
				configuration.EVENT_ExportableProperties.Add("Start", true);
				configuration.EVENT_ExportableProperties.Add("End", true);
				configuration.EVENT_ExportableProperties.Add("City", true);
				configuration.EVENT_ExportableProperties.Add("Zipcode", true);
				configuration.EVENT_ExportableProperties.Add("Street", true);
				configuration.EVENT_ExportableProperties.Add("Streetnumber", true);
				configuration.EVENT_ExportableProperties.Add("Details", true);
				configuration.EVENT_ExportableProperties.Add("Created", false);
				configuration.EVENT_ExportableProperties.Add("Changed", false);
			}
			// Same guard with an expected count of 8, matching the eight keys added below, where
			// Hashcode, Created and Changed are the false entries.
			if (configuration.WORKINGDAY_ExportableProperties == null || configuration.WORKINGDAY_ExportableProperties.Count != 8)
			{
				configuration.WORKINGDAY_ExportableProperties = new System.Collections.Generic.Dictionary<string, bool>();
				configuration.WORKINGDAY_ExportableProperties.Add("Hashcode", false);
				configuration.WORKINGDAY_ExportableProperties.Add("Name", true);
				configuration.WORKINGDAY_ExportableProperties.Add("ProductionType", true);
				configuration.WORKINGDAY_ExportableProperties.Add("Start", true);
				configuration.WORKINGDAY_ExportableProperties.Add("End", true);
				configuration.WORKINGDAY_ExportableProperties.Add("Details", true);
				configuration.WORKINGDAY_ExportableProperties.Add("Created", false);
				configuration.WORKINGDAY_ExportableProperties.Add("Changed", false);
			}
			// Expected count 19. Unlike the other blocks, the timestamp keys here are spelled
			// DateCreated and DateChanged, so a lookup of Created or Changed in this table finds
			// no entry.
			if (configuration.MATERIAL_ExportableProperties == null || configuration.MATERIAL_ExportableProperties.Count != 19)
			{
				// Nothing is carried over from the previous dictionary, so a count mismatch resets
				// all 19 flags, not just the missing ones.
				configuration.MATERIAL_ExportableProperties = new System.Collections.Generic.Dictionary<string, bool>();
				configuration.MATERIAL_ExportableProperties.Add("Hashcode", false);
				configuration.MATERIAL_ExportableProperties.Add("Name", true);
				configuration.MATERIAL_ExportableProperties.Add("SerialNumber", true);
				configuration.MATERIAL_ExportableProperties.Add("ArticleNumber", true);
				configuration.MATERIAL_ExportableProperties.Add("MaterialGroup", true);
				configuration.MATERIAL_ExportableProperties.Add("Built", true);
				configuration.MATERIAL_ExportableProperties.Add("PurchasingPrice", true);
				configuration.MATERIAL_ExportableProperties.Add("DimensionAttitude", true);
				configuration.MATERIAL_ExportableProperties.Add("DimensionLongitude", true);
				configuration.MATERIAL_ExportableProperties.Add("DimensionDepth", true);
				configuration.MATERIAL_ExportableProperties.Add("Weight", true);
				configuration.MATERIAL_ExportableProperties.Add("Discountable", true);
				configuration.MATERIAL_ExportableProperties.Add("RentalPrice", true);
				configuration.MATERIAL_ExportableProperties.Add("SellingPrice", true);
				configuration.MATERIAL_ExportableProperties.Add("UnitPrice", true);
				configuration.MATERIAL_ExportableProperties.Add("UnitDescription", true);
				configuration.MATERIAL_ExportableProperties.Add("Details", true);
				configuration.MATERIAL_ExportableProperties.Add("DateCreated", false);
				configuration.MATERIAL_ExportableProperties.Add("DateChanged", false);
			}
			// Expected count 15. Name is added before Hashcode here, the reverse of the other
			// blocks; the guard only compares counts, so this order has no effect on whether the
			// table is rebuilt.
			if (configuration.PRESET_ExportableProperties == null || configuration.PRESET_ExportableProperties.Count != 15)
			{
				configuration.PRESET_ExportableProperties = new System.Collections.Generic.Dictionary<string, bool>();
				configuration.PRESET_ExportableProperties.Add("Name", true);
				configuration.PRESET_ExportableProperties.Add("Hashcode", false);
				configuration.PRESET_ExportableProperties.Add("SerialNumber", true);
				configuration.PRESET_ExportableProperties.Add("DimensionAttitude", true);
				configuration.PRESET_ExportableProperties.Add("DimensionLongitude", true);
				configuration.PRESET_ExportableProperties.Add("DimensionDepth", true);
				configuration.PRESET_ExportableProperties.Add("Weight", true);
				configuration.PRESET_ExportableProperties.Add("Discountable", true);
				// Compared with the material table, this one has AbsolutePrice and
				// CalculatedRentalPrice but lacks ArticleNumber, MaterialGroup, Built and the
				// purchasing, rental and selling price keys. The dimension, weight and unit keys
				// match by name.
				configuration.PRESET_ExportableProperties.Add("AbsolutePrice", true);
				configuration.PRESET_ExportableProperties.Add("CalculatedRentalPrice", true);
				configuration.PRESET_ExportableProperties.Add("UnitPrice", true);
				configuration.PRESET_ExportableProperties.Add("UnitDescription", true);
				configuration.PRESET_ExportableProperties.Add("Details", true);
				configuration.PRESET_ExportableProperties.Add("Created", false);
				configuration.PRESET_ExportableProperties.Add("Changed", false);
			}
			// Expected count 25, made up of Hashcode, the 22 true entries from Company through
			// Notice, then Created and Changed.
			if (configuration.CREW_ExportableProperties == null || configuration.CREW_ExportableProperties.Count != 25)
			{
				configuration.CREW_ExportableProperties = new System.Collections.Generic.Dictionary<string, bool>();
				configuration.CREW_ExportableProperties.Add("Hashcode", false);
				configuration.CREW_ExportableProperties.Add("Company", true);
				configuration.CREW_ExportableProperties.Add("PersonnelNumber", true);
				configuration.CREW_ExportableProperties.Add("Gender", true);
				configuration.CREW_ExportableProperties.Add("HireStatus", true);
				configuration.CREW_ExportableProperties.Add("Firstname", true);
				configuration.CREW_ExportableProperties.Add("Lastname", true);
				configuration.CREW_ExportableProperties.Add("Tel", true);
				configuration.CREW_ExportableProperties.Add("Fax", true);
				configuration.CREW_ExportableProperties.Add("Mobile", true);
				configuration.CREW_ExportableProperties.Add("Email", true);
				configuration.CREW_ExportableProperties.Add("WebAddress", true);
				configuration.CREW_ExportableProperties.Add("Street", true);
				configuration.CREW_ExportableProperties.Add("Streetnumber", true);
				configuration.CREW_ExportableProperties.Add("Zipcode", true);
				configuration.CREW_ExportableProperties.Add("City", true);
				configuration.CREW_ExportableProperties.Add("Country", true);
				configuration.CREW_ExportableProperties.Add("Discountable", true);
				configuration.CREW_ExportableProperties.Add("BillingName", true);
				configuration.CREW_ExportableProperties.Add("DayRate", true);
				configuration.CREW_ExportableProperties.Add("UnitPrice", true);
				configuration.CREW_ExportableProperties.Add("UnitDescription", true);
				configuration.CREW_ExportableProperties.Add("Notice", true);
				configuration.CREW_ExportableProperties.Add("Created", false);
				configuration.CREW_ExportableProperties.Add("Changed", false);
			}
			// Smallest table, with an expected count of 4; only Name starts as true.
			if (configuration.SKILL_ExportableProperties == null || configuration.SKILL_ExportableProperties.Count != 4)
			{
				configuration.SKILL_ExportableProperties = new System.Collections.Generic.Dictionary<string, bool>();
				configuration.SKILL_ExportableProperties.Add("Hashcode", false);
				configuration.SKILL_ExportableProperties.Add("Name", true);
				configuration.SKILL_ExportableProperties.Add("Created", false);
				configuration.SKILL_ExportableProperties.Add("Changed", false);
			}

			// Expected count 24. Besides Hashcode, Created and Changed, DriverRequired also starts
			// as false, so four of the 24 entries are false in a freshly built table.
			if (configuration.TRANSPORT_ExportableProperties == null || configuration.TRANSPORT_ExportableProperties.Count != 24)
			{
				configuration.TRANSPORT_ExportableProperties = new System.Collections.Generic.Dictionary<string, bool>();
				configuration.TRANSPORT_ExportableProperties.Add("Hashcode", false);
				configuration.TRANSPORT_ExportableProperties.Add("Name", true);
				configuration.TRANSPORT_ExportableProperties.Add("LicenceNumber", true);
				configuration.TRANSPORT_ExportableProperties.Add("TransportType", true);
				configuration.TRANSPORT_ExportableProperties.Add("DriverRequired", false);
				configuration.TRANSPORT_ExportableProperties.Add("RequiredDriverLicence", true);
				configuration.TRANSPORT_ExportableProperties.Add("Discountable", true);
				configuration.TRANSPORT_ExportableProperties.Add("RentalPrice", true);
				configuration.TRANSPORT_ExportableProperties.Add("UnitPrice", true);
				configuration.TRANSPORT_ExportableProperties.Add("UnitDescription", true);
				configuration.TRANSPORT_ExportableProperties.Add("EmptyWeight", true);
				configuration.TRANSPORT_ExportableProperties.Add("MaxLoadingWeight", true);
				configuration.TRANSPORT_ExportableProperties.Add("MaxWeight", true);
				// The outer dimensions here are keyed Height, Length and Width, while the material
				// and preset tables use DimensionAttitude, DimensionLongitude and DimensionDepth.
				// Key names are therefore specific to each table and do not match across them.
				configuration.TRANSPORT_ExportableProperties.Add("DimensionHeight", true);
				configuration.TRANSPORT_ExportableProperties.Add("DimensionLength", true);
				configuration.TRANSPORT_ExportableProperties.Add("DimensionWidth", true);
				configuration.TRANSPORT_ExportableProperties.Add("LoadingAreaHeight", true);
				configuration.TRANSPORT_ExportableProperties.Add("LoadingAreaLength", true);
				configuration.TRANSPORT_ExportableProperties.Add("LoadingAreaWidth", true);
				configuration.TRANSPORT_ExportableProperties.Add("MaxLoadingCubicMeter", true);
				configuration.TRANSPORT_ExportableProperties.Add("MaxLoadingSquareMeter", true);
				configuration.TRANSPORT_ExportableProperties.Add("Details", true);
				configuration.TRANSPORT_ExportableProperties.Add("Created", false);
				configuration.TRANSPORT_ExportableProperties.Add("Changed", false);
			}
			// Expected count 50. The Customer and Agent prefixes keep otherwise equal names apart
			// inside this one dictionary, for example CustomerCity and AgentCity. Only Hashcode,
			// Created and Changed start as false.
			if (configuration.BillingExportableProperties == null || configuration.BillingExportableProperties.Count != 50)
			{
				configuration.BillingExportableProperties = new System.Collections.Generic.Dictionary<string, bool>();
				configuration.BillingExportableProperties.Add("Hashcode", false);
				configuration.BillingExportableProperties.Add("BillingType", true);
				configuration.BillingExportableProperties.Add("EventHashcode", true);
				configuration.BillingExportableProperties.Add("BillingGroupHashcode", true);
				configuration.BillingExportableProperties.Add("CustomerCompany", true);
				configuration.BillingExportableProperties.Add("CustomerCustomerNumber", true);
				configuration.BillingExportableProperties.Add("CustomerGender", true);
				configuration.BillingExportableProperties.Add("CustomerFirstname", true);
				configuration.BillingExportableProperties.Add("CustomerLastname", true);
				configuration.BillingExportableProperties.Add("CustomerTel", true);
				configuration.BillingExportableProperties.Add("CustomerFax", true);
				configuration.BillingExportableProperties.Add("CustomerMobile", true);
				configuration.BillingExportableProperties.Add("CustomerEmail", true);
				configuration.BillingExportableProperties.Add("CustomerWebAddress", true);
				configuration.BillingExportableProperties.Add("CustomerStreet", true);
				configuration.BillingExportableProperties.Add("CustomerZipcode", true);
				configuration.BillingExportableProperties.Add("CustomerCity", true);
				configuration.BillingExportableProperties.Add("CustomerCountry", true);
				configuration.BillingExportableProperties.Add("CustomerDiscount", true);
				configuration.BillingExportableProperties.Add("CustomerNotice", true);
				configuration.BillingExportableProperties.Add("AgentCompany", true);
				configuration.BillingExportableProperties.Add("AgentFirstname", true);
				configuration.BillingExportableProperties.Add("AgentLastname", true);
				configuration.BillingExportableProperties.Add("AgentStreet", true);
				configuration.BillingExportableProperties.Add("AgentZipcode", true);
				configuration.BillingExportableProperties.Add("AgentCity", true);
				configuration.BillingExportableProperties.Add("AgentPhone", true);
				configuration.BillingExportableProperties.Add("AgentFax", true);
				configuration.BillingExportableProperties.Add("AgentMobile", true);
				configuration.BillingExportableProperties.Add("AgentEmail", true);
				configuration.BillingExportableProperties.Add("AgentWebAddress", true);
				configuration.BillingExportableProperties.Add("PayUntil", true);
				configuration.BillingExportableProperties.Add("Done", true);
				configuration.BillingExportableProperties.Add("Identifier", true);
				configuration.BillingExportableProperties.Add("Date", true);
				configuration.BillingExportableProperties.Add("IntroPhrase", true);
				configuration.BillingExportableProperties.Add("ConclusionPhrase", true);
				configuration.BillingExportableProperties.Add("Comment", true);
				configuration.BillingExportableProperties.Add("SubTotal", true);
				configuration.BillingExportableProperties.Add("Discount", true);
				configuration.BillingExportableProperties.Add("PortionDiscountString", true);
				configuration.BillingExportableProperties.Add("SubTotalDiscounted", true);
				configuration.BillingExportableProperties.Add("PortionTax", true);
				configuration.BillingExportableProperties.Add("Total", true);
				configuration.BillingExportableProperties.Add("Payment", true);
				configuration.BillingExportableProperties.Add("Terms", true);
				configuration.BillingExportableProperties.Add("Shipping", true);
				configuration.BillingExportableProperties.Add("Tax", true);
				configuration.BillingExportableProperties.Add("Created", false);
				configuration.BillingExportableProperties.Add("Changed", false);
			}
			// Expected count 10; Hashcode, Created and Changed are false, and the seven keys
			// between them are true.
			if (configuration.PositionExportableProperties == null || configuration.PositionExportableProperties.Count != 10)
			{
				configuration.PositionExportableProperties = new System.Collections.Generic.Dictionary<string, bool>();
				configuration.PositionExportableProperties.Add("Hashcode", false);
				configuration.PositionExportableProperties.Add("PositionIndex", true);
				configuration.PositionExportableProperties.Add("Amount", true);
				configuration.PositionExportableProperties.Add("Discountable", true);
				configuration.PositionExportableProperties.Add("Factor", true);
				configuration.PositionExportableProperties.Add("Description", true);
				configuration.PositionExportableProperties.Add("SinglePrice", true);
				configuration.PositionExportableProperties.Add("TotalPrice", true);
				configuration.PositionExportableProperties.Add("Created", false);
				configuration.PositionExportableProperties.Add("Changed", false);
			}
			// Expected count 55. Unlike the blocks above, most entries here start as false; only
			// Company, Street, Zipcode, City, Country, Gender, Title, Firstname, Lastname, Tel and
			// Email start as true.
			if (configuration.CUSTOMER_ExportableProperties == null || configuration.CUSTOMER_ExportableProperties.Count != 55)
			{
				#region va-Code

				configuration.CUSTOMER_ExportableProperties = new System.Collections.Generic.Dictionary<string, bool>();
				configuration.CUSTOMER_ExportableProperties.Add("Hashcode", false);
				configuration.CUSTOMER_ExportableProperties.Add("Company", true);
				configuration.CUSTOMER_ExportableProperties.Add("Name2", false);
				configuration.CUSTOMER_ExportableProperties.Add("Street", true);
				configuration.CUSTOMER_ExportableProperties.Add("Zipcode", true);
				configuration.CUSTOMER_ExportableProperties.Add("City", true);
				configuration.CUSTOMER_ExportableProperties.Add("Country", true);
				configuration.CUSTOMER_ExportableProperties.Add("AddressAddition", false);
				configuration.CUSTOMER_ExportableProperties.Add("AddressAddition2", false);
				configuration.CUSTOMER_ExportableProperties.Add("AddressAddition3", false);
				configuration.CUSTOMER_ExportableProperties.Add("Gender", true);
				configuration.CUSTOMER_ExportableProperties.Add("Title", true);
				configuration.CUSTOMER_ExportableProperties.Add("Firstname", true);
				configuration.CUSTOMER_ExportableProperties.Add("Lastname", true);
				configuration.CUSTOMER_ExportableProperties.Add("Tel", true);
				configuration.CUSTOMER_ExportableProperties.Add("Tel2", false);
				configuration.CUSTOMER_ExportableProperties.Add("Mobile", false);
				configuration.CUSTOMER_ExportableProperties.Add("Fax", false);
				configuration.CUSTOMER_ExportableProperties.Add("Email", true);
				configuration.CUSTOMER_ExportableProperties.Add("WebAddress", false);
				configuration.CUSTOMER_ExportableProperties.Add("CustomerNumber", false);
				configuration.CUSTOMER_ExportableProperties.Add("PersonGroup", false);
				configuration.CUSTOMER_ExportableProperties.Add("Addition", false);
				configuration.CUSTOMER_ExportableProperties.Add("Addition2", false);
				configuration.CUSTOMER_ExportableProperties.Add("Addition3", false);
				configuration.CUSTOMER_ExportableProperties.Add("CustomerSince", false);
				configuration.CUSTOMER_ExportableProperties.Add("Birthday", false);
				configuration.CUSTOMER_ExportableProperties.Add("VAT", false);
				configuration.CUSTOMER_ExportableProperties.Add("AdvertisingAllowed", false);
				configuration.CUSTOMER_ExportableProperties.Add("Details", false);
				configuration.CUSTOMER_ExportableProperties.Add("Block", false);
				configuration.CUSTOMER_ExportableProperties.Add("CreditLimit", false);
				configuration.CUSTOMER_ExportableProperties.Add("DiscountRentalMaterial", false);
				configuration.CUSTOMER_ExportableProperties.Add("DiscountSaleMaterial", false);
				configuration.CUSTOMER_ExportableProperties.Add("DiscountConsumables", false);
				configuration.CUSTOMER_ExportableProperties.Add("DiscountStaff", false);
				configuration.CUSTOMER_ExportableProperties.Add("DiscountTransport", false);
				configuration.CUSTOMER_ExportableProperties.Add("Accounting", false);
				// The bank, discount and credit keys all start as false, so a freshly built table
				// has only the eleven true keys named at the head of this block.
				configuration.CUSTOMER_ExportableProperties.Add("BankCode", false);
				configuration.CUSTOMER_ExportableProperties.Add("BankName", false);
				configuration.CUSTOMER_ExportableProperties.Add("BankAccountNumber", false);
				configuration.CUSTOMER_ExportableProperties.Add("BankIBAN", false);
				configuration.CUSTOMER_ExportableProperties.Add("BankBIC", false);
				configuration.CUSTOMER_ExportableProperties.Add("BankAccountHolder", false);
				configuration.CUSTOMER_ExportableProperties.Add("BankPayPal", false);
				configuration.CUSTOMER_ExportableProperties.Add("BankCode2", false);
				configuration.CUSTOMER_ExportableProperties.Add("BankName2", false);
				configuration.CUSTOMER_ExportableProperties.Add("BankAccountNumber2", false);
				configuration.CUSTOMER_ExportableProperties.Add("BankIBAN2", false);
				configuration.CUSTOMER_ExportableProperties.Add("BankBIC2", false);
				configuration.CUSTOMER_ExportableProperties.Add("BankAccountHolder2", false);
				configuration.CUSTOMER_ExportableProperties.Add("BankPayPal2", false);
				// CreatedBy is a false entry alongside Created and Changed and counts toward the
				// 55.
				configuration.CUSTOMER_ExportableProperties.Add("CreatedBy", false);
				configuration.CUSTOMER_ExportableProperties.Add("Created", false);
				configuration.CUSTOMER_ExportableProperties.Add("Changed", false);
				#endregion
			}
			// Expected count 55, with a key list and defaults identical to the customer table
			// above, including CustomerNumber and CustomerSince. The two blocks share no code, so
			// editing one list leaves the other as it was.
			if (configuration.SUPPLIER_ExportableProperties == null || configuration.SUPPLIER_ExportableProperties.Count != 55)
			{
				#region va-Code

				configuration.SUPPLIER_ExportableProperties = new System.Collections.Generic.Dictionary<string, bool>();
				configuration.SUPPLIER_ExportableProperties.Add("Hashcode", false);
				configuration.SUPPLIER_ExportableProperties.Add("Company", true);
				configuration.SUPPLIER_ExportableProperties.Add("Name2", false);
				configuration.SUPPLIER_ExportableProperties.Add("Street", true);
				configuration.SUPPLIER_ExportableProperties.Add("Zipcode", true);
				configuration.SUPPLIER_ExportableProperties.Add("City", true);
				configuration.SUPPLIER_ExportableProperties.Add("Country", true);
				configuration.SUPPLIER_ExportableProperties.Add("AddressAddition", false);
				configuration.SUPPLIER_ExportableProperties.Add("AddressAddition2", false);
				configuration.SUPPLIER_ExportableProperties.Add("AddressAddition3", false);
				configuration.SUPPLIER_ExportableProperties.Add("Gender", true);
				configuration.SUPPLIER_ExportableProperties.Add("Title", true);
				configuration.SUPPLIER_ExportableProperties.Add("Firstname", true);
				configuration.SUPPLIER_ExportableProperties.Add("Lastname", true);
				configuration.SUPPLIER_ExportableProperties.Add("Tel", true);
				configuration.SUPPLIER_ExportableProperties.Add("Tel2", false);
				configuration.SUPPLIER_ExportableProperties.Add("Mobile", false);
				configuration.SUPPLIER_ExportableProperties.Add("Fax", false);
				configuration.SUPPLIER_ExportableProperties.Add("Email", true);
				configuration.SUPPLIER_ExportableProperties.Add("WebAddress", false);
				configuration.SUPPLIER_ExportableProperties.Add("CustomerNumber", false);
				configuration.SUPPLIER_ExportableProperties.Add("PersonGroup", false);
				configuration.SUPPLIER_ExportableProperties.Add("Addition", false);
				configuration.SUPPLIER_ExportableProperties.Add("Addition2", false);
				configuration.SUPPLIER_ExportableProperties.Add("Addition3", false);
				configuration.SUPPLIER_ExportableProperties.Add("CustomerSince", false);
				configuration.SUPPLIER_ExportableProperties.Add("Birthday", false);
				configuration.SUPPLIER_ExportableProperties.Add("VAT", false);
				configuration.SUPPLIER_ExportableProperties.Add("AdvertisingAllowed", false);
				configuration.SUPPLIER_ExportableProperties.Add("Details", false);
				configuration.SUPPLIER_ExportableProperties.Add("Block", false);
				configuration.SUPPLIER_ExportableProperties.Add("CreditLimit", false);
				configuration.SUPPLIER_ExportableProperties.Add("DiscountRentalMaterial", false);
				configuration.SUPPLIER_ExportableProperties.Add("DiscountSaleMaterial", false);
				configuration.SUPPLIER_ExportableProperties.Add("DiscountConsumables", false);
				configuration.SUPPLIER_ExportableProperties.Add("DiscountStaff", false);
				configuration.SUPPLIER_ExportableProperties.Add("DiscountTransport", false);
				configuration.SUPPLIER_ExportableProperties.Add("Accounting", false);
				configuration.SUPPLIER_ExportableProperties.Add("BankCode", false);
				configuration.SUPPLIER_ExportableProperties.Add("BankName", false);
				configuration.SUPPLIER_ExportableProperties.Add("BankAccountNumber", false);
				configuration.SUPPLIER_ExportableProperties.Add("BankIBAN", false);
				configuration.SUPPLIER_ExportableProperties.Add("BankBIC", false);
				configuration.SUPPLIER_ExportableProperties.Add("BankAccountHolder", false);
				configuration.SUPPLIER_ExportableProperties.Add("BankPayPal", false);
				configuration.SUPPLIER_ExportableProperties.Add("BankCode2", false);
				configuration.SUPPLIER_ExportableProperties.Add("BankName2", false);
				configuration.SUPPLIER_ExportableProperties.Add("BankAccountNumber2", false);
				configuration.SUPPLIER_ExportableProperties.Add("BankIBAN2", false);
				configuration.SUPPLIER_ExportableProperties.Add("BankBIC2", false);
				configuration.SUPPLIER_ExportableProperties.Add("BankAccountHolder2", false);
				configuration.SUPPLIER_ExportableProperties.Add("BankPayPal2", false);
				configuration.SUPPLIER_ExportableProperties.Add("CreatedBy", false);
				configuration.SUPPLIER_ExportableProperties.Add("Created", false);
				configuration.SUPPLIER_ExportableProperties.Add("Changed", false);
				#endregion
			}
		}

		/// <summary>
		/// Each read calls GenerateDefaultConfiguration again and nothing is cached here. Two reads
		/// make two calls, and whether they return the same object depends on that method.
		/// </summary>
		public static Configuration Default
		{
			get
			{
				return GenerateDefaultConfiguration();
			}
		}

	}
}
