/*
 * Refreshes every grid column list held on a Configuration. It first settles the date and number
 * format strings, taking the two date patterns from the configuration when it has a DateFormat
 * object. Then, for each list property, it builds a fresh column list with those formats and
 * passes the stored list and the fresh one to GridColumnRepresentative.AugmentColumnChanges. It
 * stores whatever that call returns back on the same property and hands the stored list, with the
 * whole configuration, to AugmentColumnRepresenativesWithTranslation. The configuration is the
 * only state shared between steps and is changed in place. A closing run of GenerateColumns calls
 * handles further properties by name instead of through a builder.
 */
using Microsoft.Data.Sqlite;
using System.Collections.Generic;
using System.Windows;

namespace IxriNo.DataWarehouse.Models.Config
{
	public partial class ConfigurationHandler
	{
		/// <summary>
		/// The configuration must not be null, because its DateFormat property is read before
		/// anything else. Nothing is returned: every result is written to a property of
		/// configuration, so callers see the changes through the reference they passed. The work is
		/// one straight pass with no loops or early exits. An exception thrown by a builder or
		/// helper stops the pass, leaving earlier properties already replaced and later ones as
		/// they were.
		/// </summary>
		public static void HandleDataGridTranslations(Configuration configuration)
		{
			// Default date-time pattern with a 24-hour clock and zero-padded minutes, so half past
			// two in the afternoon shows as 14:30 and five past nine as 09:05. It is passed only
			// to builders that take a separate date-time argument.
			string dateFormat = "yyyy-MM-dd HH:mm";	
			// Default date-only pattern, which leaves out any time of day. Most builders below
			// receive this pattern, and many receive nothing else for dates.
			string shortDateFormat = "yyyy-MM-dd";


			// Standard numeric format with two decimals and group separators; under an en-US
			// culture 1234.5 becomes 1,234.50. Unlike the date patterns, this value is not taken
			// from the configuration, so changing it means changing this line.
			string longNumberFormat = "N2";
			// Five-decimal variant that only the day-factor builder receives. With it, 0.5 renders
			// as 0.50000 where N2 would give 0.50.
			string longNumberFormatWith5Decimals = "N5";

			// Only a null DateFormat object keeps both defaults. When the object exists, both
			// patterns are replaced together and there is no separate fallback for either of its
			// two properties.
			if (configuration.DateFormat != null)
			{
				// Overrides the date-time pattern for every later builder that takes it, including
				// the history lists, which get no date-only pattern at all.
				dateFormat = configuration.DateFormat.DateFormat;
				// Overrides the date-only pattern, which reaches far more builders than the
				// date-time one, so a change here affects most grids.
				shortDateFormat = configuration.DateFormat.ShortDateFormat;
				
			}




			// First builder, store and translate block; every explicit block below follows the
			// same three steps. The builder gets the resolved date-only pattern and N2, not the
			// raw defaults, because the override above has already run.
			List<GridColumnRepresentative> shortTax = GetShortTaxColumns(shortDateFormat, longNumberFormat);
			// The stored list goes in first and the freshly built list second. The returned list,
			// whatever AugmentColumnChanges makes of the two, becomes the new ShortTaxColumns.
			configuration.ShortTaxColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ShortTaxColumns, shortTax);

			// Reads ShortTaxColumns after the store above, so translation applies to the returned
			// list. Swapping these two steps would translate a list that is then replaced. The
			// whole configuration is passed as well, so the helper is not limited to the list
			// alone.
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ShortTaxColumns);

			// ShortTermsColumns receives only the date-only pattern and N2. A configured date-time
			// pattern therefore never reaches this builder through this call.
			List<GridColumnRepresentative> shortTerms = GetShortTermsColumns(shortDateFormat, longNumberFormat);
			configuration.ShortTermsColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ShortTermsColumns, shortTerms);

			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ShortTermsColumns);

			// ShortPaymentColumns receives date-only and N2. This block reads and writes only its
			// own property, as every explicit block does here.
			List<GridColumnRepresentative> shortPayment = GetShortPaymentColumns(shortDateFormat, longNumberFormat);
			configuration.ShortPaymentColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ShortPaymentColumns, shortPayment);

			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ShortPaymentColumns);


			// ShortShippingColumns receives date-only and N2. Its translation step directly
			// follows the store, as in every block.
			List<GridColumnRepresentative> shortShipping = GetShortShippingColumns(shortDateFormat, longNumberFormat);
			configuration.ShortShippingColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ShortShippingColumns, shortShipping);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ShortShippingColumns);

			// ExpenditureColumns is handed only the date-only pattern and N2, so any column it
			// formats as a date shows no hours or minutes unless the builder supplies its own
			// pattern.
			List<GridColumnRepresentative> expenditure = GetExpenditureColumns(shortDateFormat, longNumberFormat);
			configuration.ExpenditureColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ExpenditureColumns, expenditure);

			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ExpenditureColumns);

			// TransportColumns is the first list whose builder gets both patterns, date-only then
			// date-time. Arguments are positional, so the builder's parameter order decides which
			// pattern lands where.
			List<GridColumnRepresentative> transport = GetTransportColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.TransportColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.TransportColumns, transport);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.TransportColumns);

			// The short transport list gets only date-only and N2, unlike the full
			// TransportColumns above, so this builder is not handed the date-time pattern.
			List<GridColumnRepresentative> shortTransport = GetShortTransportColumns(shortDateFormat, longNumberFormat);
			configuration.ShortTransportColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ShortTransportColumns, shortTransport);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ShortTransportColumns);

			// TransportLicenseColumns takes both date patterns and N2, in the same date-only,
			// date-time order as TransportColumns.
			List<GridColumnRepresentative> transportLicense = GetTransportLicenseColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.TransportLicenseColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.TransportLicenseColumns, transportLicense);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.TransportLicenseColumns);

			// TransportTypeColumns also receives both date patterns, in the usual three-argument
			// order of this method.
			List<GridColumnRepresentative> transportType = GetTransportTypeColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.TransportTypeColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.TransportTypeColumns, transportType);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.TransportTypeColumns);



			// CustomerColumns receives date-only, date-time and N2. Its returned list replaces the
			// stored customer list before translation runs on it.
			List<GridColumnRepresentative> customer = GetCustomerColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.CustomerColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.CustomerColumns, customer);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.CustomerColumns);

			// SelectableCustomerColumns is a separate property from CustomerColumns and gets only
			// date-only and N2, so the two customer lists are built and combined independently.
			List<GridColumnRepresentative> selectableCustomer = GetSelectableCustomerColumns(shortDateFormat, longNumberFormat);
			configuration.SelectableCustomerColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.SelectableCustomerColumns, selectableCustomer);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.SelectableCustomerColumns);

			// ShortCustomerColumns receives both date patterns, unlike the short tax, terms and
			// payment lists near the top.
			List<GridColumnRepresentative> shortCustomer = GetShortCustomerColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.ShortCustomerColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ShortCustomerColumns, shortCustomer);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ShortCustomerColumns);
			

			// CustomerTourColumns receives both date patterns and N2 and is stored and translated
			// like the customer lists above.
			List<GridColumnRepresentative> customerTour = GetCustomerTourColumns(shortDateFormat,dateFormat, longNumberFormat);
			configuration.CustomerTourColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.CustomerTourColumns, customerTour);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.CustomerTourColumns);


			// SupplierColumns receives both date patterns and N2. Its stored layout is passed as
			// the first argument to AugmentColumnChanges, like every stored list.
			List<GridColumnRepresentative> supplier = GetSupplierColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.SupplierColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.SupplierColumns, supplier);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.SupplierColumns);


			// SupplySupplierColumns is a property distinct from SupplierColumns, with its own
			// builder, and gets the same three format arguments.
			List<GridColumnRepresentative> supplySupplier = GetSupplySupplierColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.SupplySupplierColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.SupplySupplierColumns, supplySupplier);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.SupplySupplierColumns);



			// PersonGroupColumns receives date-only, date-time and N2 in the usual order.
			List<GridColumnRepresentative> personGroup = GetPersonGroupColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.PersonGroupColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.PersonGroupColumns, personGroup);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.PersonGroupColumns);


			// TitleColumns receives the date-only pattern and N2 only.
			List<GridColumnRepresentative> title = GetTitleColumns(shortDateFormat, longNumberFormat);
			configuration.TitleColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.TitleColumns, title);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.TitleColumns);


			// PersonUserColumns receives both date patterns, while the selectable person-user list
			// further down gets only the date-only one.
			List<GridColumnRepresentative> personUser = GetPersonUserColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.PersonUserColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.PersonUserColumns, personUser);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.PersonUserColumns);


			// SalutationColumns receives date-only and N2. As in every block, translation is
			// applied to the stored result.
			List<GridColumnRepresentative> salutation = GetSalutationColumns(shortDateFormat, longNumberFormat);
			configuration.SalutationColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.SalutationColumns, salutation);

			AugmentColumnRepresenativesWithTranslation(configuration, configuration.SalutationColumns);


			// CrewColumns receives both date patterns and N2.
			List<GridColumnRepresentative> crew = GetCrewColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.CrewColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.CrewColumns, crew);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.CrewColumns);


			// ReportColumns receives date-only and N2 only.
			List<GridColumnRepresentative> report = GetReportColumns(shortDateFormat, longNumberFormat);
			configuration.ReportColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ReportColumns, report);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ReportColumns);

			// ShortCrewColumns is a short list that is still handed the date-time pattern, unlike
			// most other short lists.
			List<GridColumnRepresentative> shortCrew = GetShortCrewColumns(shortDateFormat, dateFormat,longNumberFormat);
			configuration.ShortCrewColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ShortCrewColumns, shortCrew);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ShortCrewColumns);


			// SkillColumns receives date-only and N2.
			List<GridColumnRepresentative> skill = GetSkillColumns(shortDateFormat, longNumberFormat);
			configuration.SkillColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.SkillColumns, skill);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.SkillColumns);

			// StatusColumns receives date-only and N2.
			List<GridColumnRepresentative> status = GetStatusColumns(shortDateFormat, longNumberFormat);
			configuration.StatusColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.StatusColumns, status);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.StatusColumns);

			// ArticleColumns receives both date patterns. The selector, instance-choose and
			// replacement article lists that follow get only the date-only one.
			List<GridColumnRepresentative> article = GetArticleColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.ArticleColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ArticleColumns, article);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ArticleColumns);

			// The local selectArticle feeds SelectorArticleColumns, which receives date-only and
			// N2.
			List<GridColumnRepresentative> selectArticle = GetSelectorArticleColumns(shortDateFormat, longNumberFormat);
			configuration.SelectorArticleColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.SelectorArticleColumns, selectArticle);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.SelectorArticleColumns);



			// InstanceChooseArticleColumns receives date-only and N2 and is kept apart from
			// InstanceChooseColumns further down.
			List<GridColumnRepresentative> instanceChooseArticle = GetInstanceChooseArticleColumns(shortDateFormat, longNumberFormat);
			configuration.InstanceChooseArticleColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.InstanceChooseArticleColumns, instanceChooseArticle);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.InstanceChooseArticleColumns);

			// PositionDeviceReplacementArticleColumns receives date-only and N2.
			List<GridColumnRepresentative> positionDeviceReplacementArticle = GetPositionDeviceReplacementArticleColumns(shortDateFormat, longNumberFormat);
			configuration.PositionDeviceReplacementArticleColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.PositionDeviceReplacementArticleColumns, positionDeviceReplacementArticle);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.PositionDeviceReplacementArticleColumns);


			// SelectorPersonArticleColumns is a separate list from SelectorArticleColumns, with
			// its own builder and the same two arguments.
			List<GridColumnRepresentative> selectPersonArticle = GetSelectorPersonArticleColumns(shortDateFormat, longNumberFormat);
			configuration.SelectorPersonArticleColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.SelectorPersonArticleColumns, selectPersonArticle);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.SelectorPersonArticleColumns);


			// ArticleGeneralPriceColumns is handed N2. Any value the builder formats with it
			// rounds to two places, so 9.999 would show as 10.00.
			List<GridColumnRepresentative> articleGeneralPrice = GetArticleGeneralPriceColumns(shortDateFormat, longNumberFormat);
			configuration.ArticleGeneralPriceColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ArticleGeneralPriceColumns, articleGeneralPrice);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ArticleGeneralPriceColumns);


			// OrderProposalColumns receives date-only and N2. It is distinct from the order
			// proposal position and supply lists built later.
			List<GridColumnRepresentative> orderProposalColumns = GetOrderProposalColumns(shortDateFormat, longNumberFormat);
			configuration.OrderProposalColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.OrderProposalColumns, orderProposalColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.OrderProposalColumns);


			// The process-conversion lists for delivery note, receipt note, invoice, credit note
			// and the two cancelled variants each use their own builder and get all three format
			// arguments.
			List<GridColumnRepresentative> processConvertToDeliveryNote = GetProcessConvertToDeliveryNoteColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.ProcessConvertToDeliveryNoteColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ProcessConvertToDeliveryNoteColumns, processConvertToDeliveryNote);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ProcessConvertToDeliveryNoteColumns);


			// ProcessStatusColumns receives both date patterns and N2.
			List<GridColumnRepresentative> processStatus = GetProcessStatusColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.ProcessStatusColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ProcessStatusColumns, processStatus);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ProcessStatusColumns);

			// SupplierProcessStatusColumns has its own builder rather than reusing the process
			// status builder, with the same three arguments.
			List<GridColumnRepresentative> supplierProcessStatus = GetSupplierProcessStatusColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.SupplierProcessStatusColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.SupplierProcessStatusColumns, supplierProcessStatus);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.SupplierProcessStatusColumns);

			// The receipt-note conversion list receives both date patterns and N2.
			List<GridColumnRepresentative> processConvertToReceiptNote = GetProcessConvertToReceiptNoteColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.ProcessConvertToReceiptNoteColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ProcessConvertToReceiptNoteColumns, processConvertToReceiptNote);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ProcessConvertToReceiptNoteColumns);


			// The invoice conversion list receives both date patterns and N2.
			List<GridColumnRepresentative> processConvertToInvoice = GetProcessConvertToInvoiceColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.ProcessConvertToInvoiceColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ProcessConvertToInvoiceColumns, processConvertToInvoice);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ProcessConvertToInvoiceColumns);

			// The credit-note conversion list receives both date patterns and N2.
			List<GridColumnRepresentative> processConvertToCreditNote = GetProcessConvertToCreditNoteColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.ProcessConvertToCreditNoteColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ProcessConvertToCreditNoteColumns, processConvertToCreditNote);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ProcessConvertToCreditNoteColumns);


			// The cancelled-invoice conversion list receives both date patterns and N2.
			List<GridColumnRepresentative> processConvertToCancelledInvoice = GetProcessConvertToCancelledInvoiceColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.ProcessConvertToCancelledInvoiceColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ProcessConvertToCancelledInvoiceColumns, processConvertToCancelledInvoice);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ProcessConvertToCancelledInvoiceColumns);


			// The cancelled-credit-note conversion list closes the conversion group and receives
			// the same three arguments.
			List<GridColumnRepresentative> processConvertToCancelledCreditNote = GetProcessConvertToCancelledCreditNoteColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.ProcessConvertToCancelledCreditNoteColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ProcessConvertToCancelledCreditNoteColumns, processConvertToCancelledCreditNote);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ProcessConvertToCancelledCreditNoteColumns);

			// ShortArticleColumns receives both date patterns, unlike the short tax, terms,
			// payment and shipping lists.
			List<GridColumnRepresentative> shortArticle = GetShortArticleColumns(shortDateFormat,dateFormat,longNumberFormat);
			configuration.ShortArticleColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ShortArticleColumns, shortArticle);

			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ShortArticleColumns);

			// PositionDisposalArticleColumns receives both date patterns and N2.
			List<GridColumnRepresentative> positionDisposalArticle = GetPositionDisposalArticleColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.PositionDisposalArticleColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.PositionDisposalArticleColumns, positionDisposalArticle);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.PositionDisposalArticleColumns);


			// ShortContainerPiecesColumns receives both date patterns and N2.
			List<GridColumnRepresentative> shortContainerPieces = GetShortContainerPiecesColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.ShortContainerPiecesColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ShortContainerPiecesColumns, shortContainerPieces);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ShortContainerPiecesColumns);

			// The two employment sidebar lists, crew here and transport next, get date-only and N2
			// only.
			List<GridColumnRepresentative> employmentSidebarCrew = GetEmploymentSidebarCrewColumns(shortDateFormat, longNumberFormat);
			configuration.EmploymentSidebarCrewColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.EmploymentSidebarCrewColumns, employmentSidebarCrew);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.EmploymentSidebarCrewColumns);

			// This is the transport counterpart of the crew sidebar list above and takes the same
			// two arguments.
			List<GridColumnRepresentative> employmentSidebarTransport = GetEmploymentSidebarTransportColumns(shortDateFormat, longNumberFormat);
			configuration.EmploymentSidebarTransportColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.EmploymentSidebarTransportColumns, employmentSidebarTransport);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.EmploymentSidebarTransportColumns);

			// ArticleSummaryColumns and the alternative, checkout, selling and reference-checkout
			// summaries below each have their own builder, and all get both date patterns.
			List<GridColumnRepresentative> articleSummary = GetArticleSummaryColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.ArticleSummaryColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ArticleSummaryColumns, articleSummary);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ArticleSummaryColumns);

			// The alternative summary is stored on ArticleAlternativeSummaryColumns, separate from
			// ArticleSummaryColumns.
			List<GridColumnRepresentative> articleAlternativeSummary = GetArticleAlternativeSummaryColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.ArticleAlternativeSummaryColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ArticleAlternativeSummaryColumns, articleAlternativeSummary);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ArticleAlternativeSummaryColumns);


			// The checkout summary receives both date patterns and N2.
			List<GridColumnRepresentative> articleSummaryCheckout = GetArticleSummaryCheckoutColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.ArticleSummaryCheckoutColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ArticleSummaryCheckoutColumns, articleSummaryCheckout);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ArticleSummaryCheckoutColumns);

			// The selling variant is stored on ArticleSummaryCheckoutColumnsSelling, with the
			// suffix after Columns, and the property name has to be used exactly as declared.
			List<GridColumnRepresentative> articleSummaryCheckoutSelling = GetArticleSummaryCheckoutSellingColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.ArticleSummaryCheckoutColumnsSelling = GridColumnRepresentative.AugmentColumnChanges(configuration.ArticleSummaryCheckoutColumnsSelling, articleSummaryCheckoutSelling);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ArticleSummaryCheckoutColumnsSelling);

			// The reference-checkout summary receives both date patterns and N2.
			List<GridColumnRepresentative> articleSummaryReferenceCheckout = GetArticleSummaryReferenceCheckoutColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.ArticleSummaryReferenceCheckoutColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ArticleSummaryReferenceCheckoutColumns, articleSummaryReferenceCheckout);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ArticleSummaryReferenceCheckoutColumns);

			// The builder is spelled GetOptionalContainerParts while the local and property use
			// OptionalConatinerParts. Each name has to be written exactly as declared for this
			// block to compile.
			List<GridColumnRepresentative> optionalConatinerParts = GetOptionalContainerPartsColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.OptionalConatinerPartsColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.OptionalConatinerPartsColumns, optionalConatinerParts);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.OptionalConatinerPartsColumns);

			// InventoryArticleColumns receives both date patterns and N2.
			List<GridColumnRepresentative> inventoryArticle = GetInventoryArticleColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.InventoryArticleColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.InventoryArticleColumns, inventoryArticle);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.InventoryArticleColumns);

			// InventoryArticleSummaryColumns receives both date patterns and N2.
			List<GridColumnRepresentative> inventoryArticleSummary = GetInventoryArticleSummaryColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.InventoryArticleSummaryColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.InventoryArticleSummaryColumns, inventoryArticleSummary);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.InventoryArticleSummaryColumns);


			// From here through the warehouse and serial lists, builders get only the date-only
			// pattern and N2.
			List<GridColumnRepresentative> supply = GetSupplyColumns(shortDateFormat, longNumberFormat);
			configuration.SupplyColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.SupplyColumns, supply);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.SupplyColumns);

			// ShortSupplyColumns receives date-only and N2.
			List<GridColumnRepresentative> shortSupply = GetShortSupplyColumns(shortDateFormat, longNumberFormat);
			configuration.ShortSupplyColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ShortSupplyColumns, shortSupply);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ShortSupplyColumns);

			// SupplyCheckoutColumns receives date-only and N2.
			List<GridColumnRepresentative> supplyCheckout = GetSupplyCheckoutColumns(shortDateFormat, longNumberFormat);
			configuration.SupplyCheckoutColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.SupplyCheckoutColumns, supplyCheckout);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.SupplyCheckoutColumns);

			// The stock lists for rental, crew, transport, selling and facility each have their
			// own builder and take the same two arguments.
			List<GridColumnRepresentative> stockRental = GetStockRentalColumns(shortDateFormat, longNumberFormat);
			configuration.StockRentalColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.StockRentalColumns, stockRental);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.StockRentalColumns);


			// The stock crew list receives date-only and N2.
			List<GridColumnRepresentative> stockCrew = GetStockCrewColumns(shortDateFormat, longNumberFormat);
			configuration.StockCrewColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.StockCrewColumns, stockCrew);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.StockCrewColumns);

			// The stock transport list receives date-only and N2.
			List<GridColumnRepresentative> stockTransport = GetStockTransportColumns(shortDateFormat, longNumberFormat);
			configuration.StockTransportColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.StockTransportColumns, stockTransport);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.StockTransportColumns);


			// The stock selling list receives date-only and N2.
			List<GridColumnRepresentative> stockSelling = GetStockSellingColumns(shortDateFormat, longNumberFormat);
			configuration.StockSellingColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.StockSellingColumns, stockSelling);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.StockSellingColumns);


			// The stock facility list receives date-only and N2.
			List<GridColumnRepresentative> stockFacility = GetStockFacilityColumns(shortDateFormat, longNumberFormat);
			configuration.StockFacilityColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.StockFacilityColumns, stockFacility);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.StockFacilityColumns);

			// InventoryColumns receives only date-only and N2, unlike InventoryArticleColumns,
			// which also gets the date-time pattern.
			List<GridColumnRepresentative> inventory = GetInventoryColumns(shortDateFormat, longNumberFormat);
			configuration.InventoryColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.InventoryColumns, inventory);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.InventoryColumns);

			// ArticleGroupColumns receives date-only and N2.
			List<GridColumnRepresentative> articleGroup = GetArticleGroupColumns(shortDateFormat, longNumberFormat);
			configuration.ArticleGroupColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ArticleGroupColumns, articleGroup);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ArticleGroupColumns);

			// This is the storage-place article list with amount and serial selectors. The local
			// name drops Serial, but the builder and property keep it.
			List<GridColumnRepresentative> warehouseStoragePlaceArticleWithAmountSelectors = GetWarehouseStoragePlaceArticleColumnsWithAmountSerialSelectors(shortDateFormat, longNumberFormat);
			configuration.WarehouseStoragePlaceArticleColumnsWithAmountSerialSelectors = GridColumnRepresentative.AugmentColumnChanges(configuration.WarehouseStoragePlaceArticleColumnsWithAmountSerialSelectors, warehouseStoragePlaceArticleWithAmountSelectors);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.WarehouseStoragePlaceArticleColumnsWithAmountSerialSelectors);

			// The plain storage-place article list receives date-only and N2 and is stored apart
			// from the selector variant above.
			List<GridColumnRepresentative> warehouseStoragePlaceArticles = GetWarehouseStoragePlaceArticleColumns(shortDateFormat, longNumberFormat);
			configuration.WarehouseStoragePlaceArticleColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.WarehouseStoragePlaceArticleColumns, warehouseStoragePlaceArticles);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.WarehouseStoragePlaceArticleColumns);

			// WarehouseQuantityArticleColumns receives date-only and N2.
			List<GridColumnRepresentative> warehouseQuantityArticles = GetWarehouseQuantityArticleColumns(shortDateFormat, longNumberFormat);
			configuration.WarehouseQuantityArticleColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.WarehouseQuantityArticleColumns, warehouseQuantityArticles);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.WarehouseQuantityArticleColumns);

			// SidebarStockColumns receives date-only and N2.
			List<GridColumnRepresentative> sidebarStock = GetSidebarStockColumns(shortDateFormat, longNumberFormat);
			configuration.SidebarStockColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.SidebarStockColumns, sidebarStock);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.SidebarStockColumns);

			// WarehouseColumns receives date-only and N2.
			List<GridColumnRepresentative> warehouse = GetWarehouseColumns(shortDateFormat, longNumberFormat);
			configuration.WarehouseColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.WarehouseColumns, warehouse);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.WarehouseColumns);

			// WarehouseStoragePlaceColumns receives date-only and N2.
			List<GridColumnRepresentative> warehouseStoragePlace = GetWarehouseStoragePlaceColumns(shortDateFormat, longNumberFormat);
			configuration.WarehouseStoragePlaceColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.WarehouseStoragePlaceColumns, warehouseStoragePlace);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.WarehouseStoragePlaceColumns);

			// The selectable storage-place list is separate from WarehouseStoragePlaceColumns and
			// has its own builder.
			List<GridColumnRepresentative> selectableWarehouseStoragePlace = GetSelectableWarehouseStoragePlaceColumns(shortDateFormat, longNumberFormat);
			configuration.SelectableWarehouseStoragePlaceColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.SelectableWarehouseStoragePlaceColumns, selectableWarehouseStoragePlace);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.SelectableWarehouseStoragePlaceColumns);

			// SerialColumns receives date-only and N2.
			List<GridColumnRepresentative> serial = GetSerialColumns(shortDateFormat, longNumberFormat);
			configuration.SerialColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.SerialColumns, serial);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.SerialColumns);

			// SerialChooseColumns receives date-only and N2.
			List<GridColumnRepresentative> serialChoose = GetSerialChooseColumns(shortDateFormat, longNumberFormat);
			configuration.SerialChooseColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.SerialChooseColumns, serialChoose);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.SerialChooseColumns);


			// PositionSerialColumns receives date-only and N2.
			List<GridColumnRepresentative> positionSerial = GetPositionSerialColumns(shortDateFormat, longNumberFormat);
			configuration.PositionSerialColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.PositionSerialColumns, positionSerial);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.PositionSerialColumns);

			// GetProcessColumns is called ten times, here and below, once for each process list
			// property. Each property gets the result of its own call and then goes through
			// AugmentColumnChanges with its own stored list. Within this method, that stored list
			// is the only input that sets one process list apart from the other nine.
			List<GridColumnRepresentative> process = GetProcessColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.ProcessColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ProcessColumns, process);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ProcessColumns);

			// The linked process list makes the second call to the same builder, with the same
			// three arguments.
			List<GridColumnRepresentative> linkedProcess = GetProcessColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.LinkedProcessColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.LinkedProcessColumns, linkedProcess);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.LinkedProcessColumns);

			// ProcessColumnsConnected makes the third call to GetProcessColumns.
			List<GridColumnRepresentative> processConnected = GetProcessColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.ProcessColumnsConnected = GridColumnRepresentative.AugmentColumnChanges(configuration.ProcessColumnsConnected, processConnected);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ProcessColumnsConnected);

			// ProcessColumnsOrders makes the fourth call, completing the primary trio of plain,
			// connected and orders.
			List<GridColumnRepresentative> processOrders = GetProcessColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.ProcessColumnsOrders = GridColumnRepresentative.AugmentColumnChanges(configuration.ProcessColumnsOrders, processOrders);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ProcessColumnsOrders);


			// The secondary process lists repeat the primary trio with the same builder and
			// arguments.
			List<GridColumnRepresentative> secondaryProcess = GetProcessColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.SecondaryProcessColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.SecondaryProcessColumns, secondaryProcess);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.SecondaryProcessColumns);


			// SecondaryProcessColumnsConnected uses the same builder and arguments.
			List<GridColumnRepresentative> secondaryProcessConnected = GetProcessColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.SecondaryProcessColumnsConnected = GridColumnRepresentative.AugmentColumnChanges(configuration.SecondaryProcessColumnsConnected, secondaryProcessConnected);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.SecondaryProcessColumnsConnected);


			// SecondaryProcessColumnsOrders uses the same builder and arguments.
			List<GridColumnRepresentative> secondaryProcessOrders = GetProcessColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.SecondaryProcessColumnsOrders = GridColumnRepresentative.AugmentColumnChanges(configuration.SecondaryProcessColumnsOrders, secondaryProcessOrders);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.SecondaryProcessColumnsOrders);

			// The tertiary trio starts here, again with GetProcessColumns.
			List<GridColumnRepresentative> tertiaryProcess = GetProcessColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.TertiaryProcessColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.TertiaryProcessColumns, tertiaryProcess);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.TertiaryProcessColumns);


			// TertiaryProcessColumnsConnected uses the same builder, and only its stored list
			// distinguishes it here.
			List<GridColumnRepresentative> tertiaryProcessConnected = GetProcessColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.TertiaryProcessColumnsConnected = GridColumnRepresentative.AugmentColumnChanges(configuration.TertiaryProcessColumnsConnected, tertiaryProcessConnected);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.TertiaryProcessColumnsConnected);


			// TertiaryProcessColumnsOrders makes the tenth and last GetProcessColumns call.
			List<GridColumnRepresentative> tertiaryProcessOrders = GetProcessColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.TertiaryProcessColumnsOrders = GridColumnRepresentative.AugmentColumnChanges(configuration.TertiaryProcessColumnsOrders, tertiaryProcessOrders);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.TertiaryProcessColumnsOrders);


			// ProcessChildrenColumns has its own builder and gets only date-only and N2, unlike
			// the ten process lists above.
			List<GridColumnRepresentative> processChildren = GetProcessChildrenColumns(shortDateFormat, longNumberFormat);
			configuration.ProcessChildrenColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ProcessChildrenColumns, processChildren);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ProcessChildrenColumns);

			// GetProcessScreenRentalColumns serves six lists: the general rental screen and its
			// out-today, out-tomorrow, in-today, in-tomorrow and in-late lists, each with its own
			// stored list.
			List<GridColumnRepresentative> processRental = GetProcessScreenRentalColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.ProcessScreenRentalColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ProcessScreenRentalColumns, processRental);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ProcessScreenRentalColumns);

			// The out-today list uses the same builder and arguments as the rental screen list.
			List<GridColumnRepresentative> processRentalOutToday = GetProcessScreenRentalColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.ProcessScreenRentalOutTodayColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ProcessScreenRentalOutTodayColumns, processRentalOutToday);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ProcessScreenRentalOutTodayColumns);

			// The out-tomorrow list uses the same builder, and its stored list is what sets it
			// apart here.
			List<GridColumnRepresentative> processRentalOutTomorrow = GetProcessScreenRentalColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.ProcessScreenRentalOutTomorrowColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ProcessScreenRentalOutTomorrowColumns, processRentalOutTomorrow);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ProcessScreenRentalOutTomorrowColumns);


			// The in-today list uses the rental screen builder again.
			List<GridColumnRepresentative> processRentalInToday = GetProcessScreenRentalColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.ProcessScreenRentalInTodayColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ProcessScreenRentalInTodayColumns, processRentalInToday);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ProcessScreenRentalInTodayColumns);

			// The in-tomorrow list uses the rental screen builder again.
			List<GridColumnRepresentative> processRentalInTomorrow = GetProcessScreenRentalColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.ProcessScreenRentalInTomorrowColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ProcessScreenRentalInTomorrowColumns, processRentalInTomorrow);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ProcessScreenRentalInTomorrowColumns);

			// The in-late list is the sixth and last use of the rental screen builder.
			List<GridColumnRepresentative> processRentalInLate = GetProcessScreenRentalColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.ProcessScreenRentalInLateColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ProcessScreenRentalInLateColumns, processRentalInLate);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ProcessScreenRentalInLateColumns);

			// GetProcessScreenSellingColumns serves two lists, today and remaining.
			List<GridColumnRepresentative> processSellingToday = GetProcessScreenSellingColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.ProcessScreenSellingTodayColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ProcessScreenSellingTodayColumns, processSellingToday);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ProcessScreenSellingTodayColumns);

			// The remaining selling list uses the same builder and arguments as the today list.
			List<GridColumnRepresentative> processSellingRemaining = GetProcessScreenSellingColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.ProcessScreenSellingRemainingColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ProcessScreenSellingRemainingColumns, processSellingRemaining);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ProcessScreenSellingRemainingColumns);


			// GetProcessScreenServiceColumns serves three lists: confirmations without device
			// check, confirmations with device check, and call to action.
			List<GridColumnRepresentative> processScreenServiceConfirmationsNonDeviceCheckColumns = GetProcessScreenServiceColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.ProcessScreenServiceConfirmationsNonDeviceCheckColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ProcessScreenServiceConfirmationsNonDeviceCheckColumns, processScreenServiceConfirmationsNonDeviceCheckColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ProcessScreenServiceConfirmationsNonDeviceCheckColumns);

			// The device-check confirmations list uses the same service builder.
			List<GridColumnRepresentative> processScreenServiceConfirmationsDeviceCheckColumns = GetProcessScreenServiceColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.ProcessScreenServiceConfirmationsDeviceCheckColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ProcessScreenServiceConfirmationsDeviceCheckColumns, processScreenServiceConfirmationsDeviceCheckColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ProcessScreenServiceConfirmationsDeviceCheckColumns);

			// The call-to-action list is the third use of the service builder.
			List<GridColumnRepresentative> processScreenServiceCallToActionColumns = GetProcessScreenServiceColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.ProcessScreenServiceCallToActionColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ProcessScreenServiceCallToActionColumns, processScreenServiceCallToActionColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ProcessScreenServiceCallToActionColumns);

			// The rental article return list gets only date-only and N2, unlike the rental screen
			// lists above.
			List<GridColumnRepresentative> processRentalArticleReturn = GetProcessScreenRentalArticleReturnColumns(shortDateFormat, longNumberFormat);
			configuration.ProcessScreenRentalArticleReturnColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ProcessScreenRentalArticleReturnColumns, processRentalArticleReturn);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ProcessScreenRentalArticleReturnColumns);


			// ProcessScreenDeviceCheckColumns receives both date patterns and N2.
			List<GridColumnRepresentative> processScreenDeviceCheck = GetProcessScreenDeviceCheckColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.ProcessScreenDeviceCheckColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ProcessScreenDeviceCheckColumns, processScreenDeviceCheck);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ProcessScreenDeviceCheckColumns);

			// The installation process screen list receives both date patterns and N2.
			List<GridColumnRepresentative> processScreenInstallationProcess = GetProcessScreenInstallationProcessColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.ProcessScreenInstallationProcessColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ProcessScreenInstallationProcessColumns, processScreenInstallationProcess);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ProcessScreenInstallationProcessColumns);

			// OfficeScreenControllingLiquidityColumns receives both date patterns and N2.
			List<GridColumnRepresentative> officeControllingLiquidity = GetOfficeScreenControllingLiquidityColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.OfficeScreenControllingLiquidityColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.OfficeScreenControllingLiquidityColumns, officeControllingLiquidity);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.OfficeScreenControllingLiquidityColumns);

			// TimeTableColumns receives date-only and N2. Time-table category, template and
			// entry-template lists are built near the end.
			List<GridColumnRepresentative> timeTable = GetTimeTableColumns(shortDateFormat, longNumberFormat);
			configuration.TimeTableColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.TimeTableColumns, timeTable);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.TimeTableColumns);

			// The position lists for rental, installation, manufacturing, selling, purchase,
			// charter, service, short and markup each use their own builder with date-only and N2.
			List<GridColumnRepresentative> rentalPosition = GetRentalPositionColumns(shortDateFormat, longNumberFormat);
			configuration.RentalPositionColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.RentalPositionColumns, rentalPosition);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.RentalPositionColumns);

			// The installation position list receives date-only and N2.
			List<GridColumnRepresentative> installationPosition = GetInstallationPositionColumns(shortDateFormat, longNumberFormat);
			configuration.InstallationPositionColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.InstallationPositionColumns, installationPosition);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.InstallationPositionColumns);

			// The manufacturing position list receives date-only and N2.
			List<GridColumnRepresentative> manufacturingPosition = GetManufacturingPositionColumns(shortDateFormat, longNumberFormat);
			configuration.ManufacturingPositionColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ManufacturingPositionColumns, manufacturingPosition);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ManufacturingPositionColumns);

			// The selling position list receives date-only and N2.
			List<GridColumnRepresentative> sellingPosition = GetSellingPositionColumns(shortDateFormat, longNumberFormat);
			configuration.SellingPositionColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.SellingPositionColumns, sellingPosition);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.SellingPositionColumns);


			// The purchase position list receives date-only and N2.
			List<GridColumnRepresentative> purchasePosition = GetPurchasePositionColumns(shortDateFormat, longNumberFormat);
			configuration.PurchasePositionColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.PurchasePositionColumns, purchasePosition);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.PurchasePositionColumns);


			// The charter position list receives date-only and N2.
			List<GridColumnRepresentative> charterPosition = GetCharterPositionColumns(shortDateFormat, longNumberFormat);
			configuration.CharterPositionColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.CharterPositionColumns, charterPosition);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.CharterPositionColumns);


			// The service position list receives date-only and N2.
			List<GridColumnRepresentative> servicePosition = GetServicePositionColumns(shortDateFormat, longNumberFormat);
			configuration.ServicePositionColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ServicePositionColumns, servicePosition);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ServicePositionColumns);


			// ShortPositionColumns receives date-only and N2 and is kept apart from
			// MiniPositionColumns and SelectablePositionColumns further down.
			List<GridColumnRepresentative> shortPosition = GetShortPositionColumns(shortDateFormat, longNumberFormat);
			configuration.ShortPositionColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ShortPositionColumns, shortPosition);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ShortPositionColumns);

			// The markup position list closes the position group.
			List<GridColumnRepresentative> markupPosition = GetMarkupPositionColumns(shortDateFormat, longNumberFormat);
			configuration.MarkupPositionColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.MarkupPositionColumns, markupPosition);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.MarkupPositionColumns);


			// ProjectColumns receives date-only and N2.
			List<GridColumnRepresentative> project = GetProjectColumns(shortDateFormat, longNumberFormat);
			configuration.ProjectColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ProjectColumns, project);
			
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ProjectColumns);


			// LockedProcessColumns, filled from the local lockProcess, gets both date patterns.
			List<GridColumnRepresentative> lockProcess = GetLockedProcessColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.LockedProcessColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.LockedProcessColumns, lockProcess);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.LockedProcessColumns);



			// ValidationColumns receives date-only and N2.
			List<GridColumnRepresentative> validation = GetValidationColumns(shortDateFormat, longNumberFormat);
			configuration.ValidationColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ValidationColumns, validation);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ValidationColumns);


			// DisposalColumns receives date-only and N2.
			List<GridColumnRepresentative> disposal = GetDisposalColumns(shortDateFormat, longNumberFormat);
			configuration.DisposalColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.DisposalColumns, disposal);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.DisposalColumns);



			// The local is named articleRentalScale, while the builder and property use
			// RentalScale.
			List<GridColumnRepresentative> articleRentalScale = GetRentalScaleColumns(shortDateFormat, longNumberFormat);
			configuration.RentalScaleColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.RentalScaleColumns, articleRentalScale);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.RentalScaleColumns);


			// This is the only block given N5 instead of N2. A day factor of 1.25 shows as
			// 1.25000, and 0.33333 keeps all five places where N2 would show 0.33.
			List<GridColumnRepresentative> articleDayFactor = GetDayFactorColumns(shortDateFormat, longNumberFormatWith5Decimals);
			configuration.DayFactorColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.DayFactorColumns, articleDayFactor);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.DayFactorColumns);


			// DepreciationColumns receives date-only and N2.
			List<GridColumnRepresentative> depreciation = GetDepreciationColumns(shortDateFormat, longNumberFormat);
			configuration.DepreciationColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.DepreciationColumns, depreciation);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.DepreciationColumns);


			// AccountColumns and the BankAccountColumns list below are separate lists with
			// separate builders.
			List<GridColumnRepresentative> account = GetAccountColumns(shortDateFormat, longNumberFormat);

			configuration.AccountColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.AccountColumns, account);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.AccountColumns);

			// The bank account list receives date-only and N2.
			List<GridColumnRepresentative> bankAccount = GetBankAccountColumns(shortDateFormat, longNumberFormat);
			configuration.BankAccountColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.BankAccountColumns, bankAccount);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.BankAccountColumns);



			// ProductionTypeColumns receives date-only and N2.
			List<GridColumnRepresentative> productionType = GetProductionTypeColumns(shortDateFormat, longNumberFormat);
			configuration.ProductionTypeColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ProductionTypeColumns, productionType);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ProductionTypeColumns);

			// ProcessPaymentColumns is distinct from ShortPaymentColumns near the top and has its
			// own builder.
			List<GridColumnRepresentative> processPayment = GetProcessPaymentColumns(shortDateFormat, longNumberFormat);
			configuration.ProcessPaymentColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ProcessPaymentColumns, processPayment);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ProcessPaymentColumns);


			// TemplateColumns receives date-only and N2.
			List<GridColumnRepresentative> template = GetTemplateColumns(shortDateFormat, longNumberFormat);
			configuration.TemplateColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.TemplateColumns, template);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.TemplateColumns);


			// GetDocumentColumns takes a third, boolean argument. It is false here for
			// DocumentColumns and true below for DocumentProcessColumns, so one builder yields two
			// variants.
			List<GridColumnRepresentative> document = GetDocumentColumns(shortDateFormat, longNumberFormat, false);
			configuration.DocumentColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.DocumentColumns, document);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.DocumentColumns);

			// ShortDocumentColumns has its own builder and takes no boolean flag.
			List<GridColumnRepresentative> shortdocument = GetShortDocumentColumns(shortDateFormat, longNumberFormat);
			configuration.ShortDocumentColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ShortDocumentColumns, shortdocument);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ShortDocumentColumns);

			// The same document builder runs with the flag set to true, and its result is stored
			// on DocumentProcessColumns.
			List<GridColumnRepresentative> documentProcess = GetDocumentColumns(shortDateFormat, longNumberFormat, true);
			configuration.DocumentProcessColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.DocumentProcessColumns, documentProcess);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.DocumentProcessColumns);


			// ImageColumns receives date-only and N2.
			List<GridColumnRepresentative> image = GetImageColumns(shortDateFormat, longNumberFormat);
			configuration.ImageColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ImageColumns, image);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ImageColumns);



			// NoticeColumns receives date-only and N2.
			List<GridColumnRepresentative> notice = GetNoticeColumns(shortDateFormat, longNumberFormat);
			configuration.NoticeColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.NoticeColumns, notice);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.NoticeColumns);


			// The history lists get the date-time pattern as their only date argument, so their
			// builder can show hours and minutes, such as 14:30, but is never handed the date-only
			// pattern.
			List<GridColumnRepresentative> history = GetHistoryColumns(dateFormat, longNumberFormat);
			configuration.HistoryColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.HistoryColumns, history);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.HistoryColumns);

			// Process history follows the history list and receives the date-time pattern and N2
			// only.
			List<GridColumnRepresentative> processHistory = GetProcessHistoryColumns(dateFormat, longNumberFormat);
			configuration.ProcessHistoryColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ProcessHistoryColumns, processHistory);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ProcessHistoryColumns);

			// ReminderColumns receives both date patterns and N2.
			List<GridColumnRepresentative> reminder = GetReminderColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.ReminderColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ReminderColumns, reminder);

			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ReminderColumns);


			// Sales statistics, like the history lists, receive only the date-time pattern.
			List<GridColumnRepresentative> statisticSales = GetStatisticSalesColumns(dateFormat, longNumberFormat);
			configuration.StatisticSalesColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.StatisticSalesColumns, statisticSales);

			AugmentColumnRepresenativesWithTranslation(configuration, configuration.StatisticSalesColumns);



			// TextBlockColumns and the TextBlockGroupColumns list below each receive date-only and
			// N2.
			List<GridColumnRepresentative> textBlock = GetTextBlockColumns(shortDateFormat, longNumberFormat);
			configuration.TextBlockColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.TextBlockColumns, textBlock);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.TextBlockColumns);

			// The text block group list has its own builder.
			List<GridColumnRepresentative> textBlockGroup = GetTextBlockGroupColumns(shortDateFormat, longNumberFormat);
			configuration.TextBlockGroupColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.TextBlockGroupColumns, textBlockGroup);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.TextBlockGroupColumns);


			// TemplateColumnColumns is a separate property from TemplateColumns, with its own
			// builder.
			List<GridColumnRepresentative> templateColumn = GetTemplateColumnColumns(shortDateFormat, longNumberFormat);
			configuration.TemplateColumnColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.TemplateColumnColumns, templateColumn);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.TemplateColumnColumns);

			// This GetPropertyColumns call takes two format arguments. The parameterless
			// GetPropertyColumns call further down fills GenericPropertyColumns, so the two calls
			// resolve to different overloads.
			List<GridColumnRepresentative> property = GetPropertyColumns(shortDateFormat, longNumberFormat);
			configuration.PropertyColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.PropertyColumns, property);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.PropertyColumns);


			// DirectoryPathPlaceholderColumns receives date-only and N2.
			List<GridColumnRepresentative> directoryPathPlaceholder = GetDirectoryPathPlaceholderColumns(shortDateFormat, longNumberFormat);
			configuration.DirectoryPathPlaceholderColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.DirectoryPathPlaceholderColumns, directoryPathPlaceholder);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.DirectoryPathPlaceholderColumns);


			// AssignmentColumns receives date-only and N2.
			List<GridColumnRepresentative> assignment = GetAssignmentColumns(shortDateFormat, longNumberFormat);
			configuration.AssignmentColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.AssignmentColumns, assignment);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.AssignmentColumns);

			// ZipCodeColumns receives date-only and N2.
			List<GridColumnRepresentative> zipCode = GetZipCodeColumns(shortDateFormat, longNumberFormat);
			configuration.ZipCodeColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ZipCodeColumns, zipCode);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ZipCodeColumns);


			// The three article-condition lists, for conditions, templates and properties, use
			// separate builders with the same two arguments.
			List<GridColumnRepresentative> articleCondition = GetArticleConditionColumns(shortDateFormat, longNumberFormat);
			configuration.ArticleConditionColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ArticleConditionColumns, articleCondition);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ArticleConditionColumns);
			
			// ArticleConditionTemplateColumns receives date-only and N2.
			List<GridColumnRepresentative> articleConditionTemplate = GetArticleConditionTemplateColumns(shortDateFormat, longNumberFormat);
			configuration.ArticleConditionTemplateColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ArticleConditionTemplateColumns, articleConditionTemplate);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ArticleConditionTemplateColumns);

			// The local conditionProperties feeds ArticleConditionPropertyColumns.
			List<GridColumnRepresentative> conditionProperties = GetArticleConditionPropertyColumns(shortDateFormat, longNumberFormat);
			configuration.ArticleConditionPropertyColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ArticleConditionPropertyColumns, conditionProperties);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ArticleConditionPropertyColumns);


			// WarehouseArticleColumns receives date-only and N2.
			List<GridColumnRepresentative> warehouseArticle = GetWarehouseArticleColumns(shortDateFormat, longNumberFormat);
			configuration.WarehouseArticleColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.WarehouseArticleColumns, warehouseArticle);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.WarehouseArticleColumns);


			// ScheduledTaskColumns and SelectableTaskColumns are built separately with the same
			// arguments.
			List<GridColumnRepresentative> scheduledTask = GetScheduledTaskColumns(shortDateFormat, longNumberFormat);
			configuration.ScheduledTaskColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ScheduledTaskColumns, scheduledTask);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ScheduledTaskColumns);


			// The selectable task list has its own builder.
			List<GridColumnRepresentative> selectableTask = GetSelectableTaskColumns(shortDateFormat, longNumberFormat);
			configuration.SelectableTaskColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.SelectableTaskColumns, selectableTask);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.SelectableTaskColumns);


			// FileExportSettingsColumns receives date-only and N2.
			List<GridColumnRepresentative> fileExportSettings = GetFileExportSettingsColumns(shortDateFormat, longNumberFormat);
			configuration.FileExportSettingsColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.FileExportSettingsColumns, fileExportSettings);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.FileExportSettingsColumns);

			// The person address, address, person contact, contact and default address lists
			// follow. Their locals start with a capital letter but act like every other local
			// here.
			List<GridColumnRepresentative> PersonAddressRelations = GetPersonAddressRelationColumns(shortDateFormat, longNumberFormat);
			configuration.PersonAddressRelationColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.PersonAddressRelationColumns, PersonAddressRelations);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.PersonAddressRelationColumns);

			// AddressColumns receives date-only and N2.
			List<GridColumnRepresentative> Addresses = GetAddressColumns(shortDateFormat, longNumberFormat);
			configuration.AddressColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.AddressColumns, Addresses);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.AddressColumns);

			// PersonContactRelationColumns receives date-only and N2.
			List<GridColumnRepresentative> PersonContactRelations = GetPersonContactRelationColumns(shortDateFormat, longNumberFormat);
			configuration.PersonContactRelationColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.PersonContactRelationColumns, PersonContactRelations);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.PersonContactRelationColumns);

			// ContactColumns receives date-only and N2.
			List<GridColumnRepresentative> Contacts = GetContactColumns(shortDateFormat, longNumberFormat);
			configuration.ContactColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ContactColumns, Contacts);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ContactColumns);

			// PersonDefaultAddressColumns receives date-only and N2.
			List<GridColumnRepresentative> PersonDefaultAddresses = GetPersonDefaultAddressColumns(shortDateFormat, longNumberFormat);
			configuration.PersonDefaultAddressColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.PersonDefaultAddressColumns, PersonDefaultAddresses);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.PersonDefaultAddressColumns);


			// PersonSynchronizeRelationColumns receives date-only and N2.
			List<GridColumnRepresentative> PersonSynchronizeRelations = GetPersonSynchronizeRelationColumns(shortDateFormat, longNumberFormat);
			configuration.PersonSynchronizeRelationColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.PersonSynchronizeRelationColumns, PersonSynchronizeRelations);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.PersonSynchronizeRelationColumns);

			// InstanceChooseColumns is separate from InstanceChooseArticleColumns and has its own
			// builder.
			List<GridColumnRepresentative> instanceChoose = GetInstanceChooseColumns(shortDateFormat, longNumberFormat);
			configuration.InstanceChooseColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.InstanceChooseColumns, instanceChoose);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.InstanceChooseColumns);

			// The delivery status helper lists for articles, positions and serials each have a
			// builder taking date-only and N2.
			List<GridColumnRepresentative> ArticleDeliveryStatusHelpers = GetArticleDeliveryStatusHelperColumns(shortDateFormat, longNumberFormat);
			configuration.ArticleDeliveryStatusHelperColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ArticleDeliveryStatusHelperColumns, ArticleDeliveryStatusHelpers);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ArticleDeliveryStatusHelperColumns);

			// The position delivery status helper list receives date-only and N2.
			List<GridColumnRepresentative> PositionDeliveryStatusHelpers = GetPositionDeliveryStatusHelperColumns(shortDateFormat, longNumberFormat);
			configuration.PositionDeliveryStatusHelperColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.PositionDeliveryStatusHelperColumns, PositionDeliveryStatusHelpers);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.PositionDeliveryStatusHelperColumns);

			// The serial delivery status helper list receives date-only and N2.
			List<GridColumnRepresentative> SerialDeliveryStatusHelpers = GetSerialDeliveryStatusHelperColumns(shortDateFormat, longNumberFormat);
			configuration.SerialDeliveryStatusHelperColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.SerialDeliveryStatusHelperColumns, SerialDeliveryStatusHelpers);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.SerialDeliveryStatusHelperColumns);

			// From here, the article-difference and device-check builders take no arguments, so
			// neither date pattern nor N2 reaches them through this method. A configured date
			// format therefore has no effect on these lists here.
			List<GridColumnRepresentative> PositionArticleDifferencePositions = GetPositionArticleDifferencePositionColumns();
			configuration.PositionArticleDifferencePositionColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.PositionArticleDifferencePositionColumns, PositionArticleDifferencePositions);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.PositionArticleDifferencePositionColumns);
			
			// The difference position values list receives no format arguments.
			List<GridColumnRepresentative> PositionArticleDifferencePositionValues = GetPositionArticleDifferencePositionValueColumns();
			configuration.PositionArticleDifferencePositionValueColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.PositionArticleDifferencePositionValueColumns, PositionArticleDifferencePositionValues);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.PositionArticleDifferencePositionValueColumns);

			// The device-check template list receives no format arguments.
			List<GridColumnRepresentative> DeviceCheckTemplates = GetDeviceCheckTemplateColumns();
			configuration.DeviceCheckTemplateColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.DeviceCheckTemplateColumns, DeviceCheckTemplates);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.DeviceCheckTemplateColumns);

			// The device-check template properties list receives no format arguments.
			List<GridColumnRepresentative> DeviceCheckTemplateProperties = GetDeviceCheckTemplatePropertyColumns();
			configuration.DeviceCheckTemplatePropertyColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.DeviceCheckTemplatePropertyColumns, DeviceCheckTemplateProperties);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.DeviceCheckTemplatePropertyColumns);

			// The device-check protocols list receives no format arguments.
			List<GridColumnRepresentative> DeviceCheckProtocols = GetDeviceCheckProtocolColumns();
			configuration.DeviceCheckProtocolColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.DeviceCheckProtocolColumns, DeviceCheckProtocols);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.DeviceCheckProtocolColumns);

			// The device-check articles list receives no format arguments, while
			// DeviceCheckUserControlArticleColumns near the end does get formats.
			List<GridColumnRepresentative> DeviceCheckArticles = GetDeviceCheckArticleColumns();
			configuration.DeviceCheckArticleColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.DeviceCheckArticleColumns, DeviceCheckArticles);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.DeviceCheckArticleColumns);

			// This is the parameterless overload of GetPropertyColumns, distinct from the
			// two-argument call that fills PropertyColumns.
			List<GridColumnRepresentative> genericProperty = GetPropertyColumns();
			configuration.GenericPropertyColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.GenericPropertyColumns, genericProperty);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.GenericPropertyColumns);

			// Selectable generic properties receive no format arguments.
			List<GridColumnRepresentative> selectableGenericProperty = GetSelectablePropertyColumns();
			configuration.SelectableGenericPropertyColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.SelectableGenericPropertyColumns, selectableGenericProperty);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.SelectableGenericPropertyColumns);

			// The builders for service-part helpers and tracking numbers take only the date-only
			// pattern and no number format.
			List<GridColumnRepresentative> articleServicePartHelpers = GetArticleServicePartHelperColumns( shortDateFormat);
			configuration.ArticleServicePartHelperColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ArticleServicePartHelperColumns, articleServicePartHelpers);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ArticleServicePartHelperColumns);

			// Tracking numbers get the date-only pattern as their single argument.
			List<GridColumnRepresentative> trackingNumber = GetTrackingNumberColumns(shortDateFormat);
			configuration.TrackingNumberColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.TrackingNumberColumns, trackingNumber);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.TrackingNumberColumns);

			// ProcessTermsSettingsColumns receives date-only and N2.
			List<GridColumnRepresentative> processTermsSettings = GetProcessTermsSettingsColumns(shortDateFormat, longNumberFormat);
			configuration.ProcessTermsSettingsColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ProcessTermsSettingsColumns, processTermsSettings);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ProcessTermsSettingsColumns);

			// SpecialPriceColumns receives date-only and N2.
			List<GridColumnRepresentative> specialPrice = GetSpecialPriceColumns(shortDateFormat, longNumberFormat);
			configuration.SpecialPriceColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.SpecialPriceColumns, specialPrice);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.SpecialPriceColumns);

			// The collision helper positions list receives date-only and N2.
			List<GridColumnRepresentative> processPositionCollisionHelperPosition = GetProcessPositionCollisionHelperPositionColumns(shortDateFormat, longNumberFormat);
			configuration.ProcessPositionCollisionHelperPositionColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ProcessPositionCollisionHelperPositionColumns, processPositionCollisionHelperPosition);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ProcessPositionCollisionHelperPositionColumns);


			// CountyColumns, HolidayColumns and SelectableHolidayCountyColumns each receive
			// date-only and N2.
			List<GridColumnRepresentative> county = GetCountyColumns(shortDateFormat, longNumberFormat);
			configuration.CountyColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.CountyColumns, county);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.CountyColumns);

			// HolidayColumns receives date-only and N2.
			List<GridColumnRepresentative> holiday = GetHolidayColumns(shortDateFormat, longNumberFormat);
			configuration.HolidayColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.HolidayColumns, holiday);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.HolidayColumns);

			// UtilizationColumns receives date-only and N2.
			List<GridColumnRepresentative> utilization = GetUtilizationColumns(shortDateFormat, longNumberFormat);
			configuration.UtilizationColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.UtilizationColumns, utilization);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.UtilizationColumns);

			// The selectable holiday county list has its own builder.
			List<GridColumnRepresentative> selectableHolidayCounty = GetSelectableHolidayCountyColumns(shortDateFormat, longNumberFormat);
			configuration.SelectableHolidayCountyColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.SelectableHolidayCountyColumns, selectableHolidayCounty);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.SelectableHolidayCountyColumns);

			// CostCenterColumns is distinct from CostCenterControllingColumns, which is built
			// later.
			List<GridColumnRepresentative> costCenter = GetCostCenterColumns(shortDateFormat, longNumberFormat);
			configuration.CostCenterColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.CostCenterColumns, costCenter);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.CostCenterColumns);

			// GenericNumberColumns receives date-only and N2.
			List<GridColumnRepresentative> genericNumber = GetGenericNumberColumns(shortDateFormat, longNumberFormat);
			configuration.GenericNumberColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.GenericNumberColumns, genericNumber);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.GenericNumberColumns);

			// The article reference and referenced-by lists are built separately.
			List<GridColumnRepresentative> articleReference = GetArticleReferenceColumns(shortDateFormat, longNumberFormat);
			configuration.ArticleReferenceColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ArticleReferenceColumns, articleReference);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ArticleReferenceColumns);

			// The referenced-by list receives date-only and N2.
			List<GridColumnRepresentative> articleReferencedBy = GetArticleReferencedByColumns(shortDateFormat, longNumberFormat);
			configuration.ArticleReferencedByColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ArticleReferencedByColumns, articleReferencedBy);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ArticleReferencedByColumns);

			// SelectableRentalPositionColumns is separate from RentalPositionColumns.
			List<GridColumnRepresentative> selectableRentalPositionColumns = GetSelectableRentalPositionColumns(shortDateFormat, longNumberFormat);
			configuration.SelectableRentalPositionColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.SelectableRentalPositionColumns, selectableRentalPositionColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.SelectableRentalPositionColumns);

			// The order proposal position and supply lists are separate from OrderProposalColumns.
			List<GridColumnRepresentative> orderProposalPositionColumns = GetOrderProposalPositionColumns(shortDateFormat, longNumberFormat);
			configuration.OrderProposalPositionColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.OrderProposalPositionColumns, orderProposalPositionColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.OrderProposalPositionColumns);

			// The order proposal supply list receives date-only and N2.
			List<GridColumnRepresentative> orderProposalSupplyColumns = GetOrderProposalSupplyColumns(shortDateFormat, longNumberFormat);
			configuration.OrderProposalSupplyColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.OrderProposalSupplyColumns, orderProposalSupplyColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.OrderProposalSupplyColumns);

			// BookEntryColumns is one of two users of GetBookEntryColumns;
			// CashBookBookEntryColumns calls it again further down.
			List<GridColumnRepresentative> bookEntryColumns = GetBookEntryColumns(shortDateFormat, longNumberFormat);
			configuration.BookEntryColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.BookEntryColumns, bookEntryColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.BookEntryColumns);

			// The book entry items list receives date-only and N2.
			List<GridColumnRepresentative> bookEntryItemColumns = GetBookEntryItemColumns(shortDateFormat, longNumberFormat);
			configuration.BookEntryItemColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.BookEntryItemColumns, bookEntryItemColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.BookEntryItemColumns);

			// ArticleLocationProtocolColumns receives date-only and N2.
			List<GridColumnRepresentative> articleLocationProtocolColumns = GetArticleLocationProtocolColumns(shortDateFormat, longNumberFormat);
			configuration.ArticleLocationProtocolColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ArticleLocationProtocolColumns, articleLocationProtocolColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ArticleLocationProtocolColumns);

			// The article conversion list and the conversion serial list below each receive
			// date-only and N2.
			List<GridColumnRepresentative> articleConversionColumns = GetArticleConversionColumns(shortDateFormat, longNumberFormat);
			configuration.ArticleConversionColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ArticleConversionColumns, articleConversionColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ArticleConversionColumns);

			// The conversion serial list has its own builder.
			List<GridColumnRepresentative> articleConversionSerialColumns = GetArticleConversionSerialColumns(shortDateFormat, longNumberFormat);
			configuration.ArticleConversionSerialColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ArticleConversionSerialColumns, articleConversionSerialColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ArticleConversionSerialColumns);

			// The newsletter campaign, newsletter, property value and blacklist lists each have
			// their own builder and receive date-only and N2.
			List<GridColumnRepresentative> newsletterCampaignColumns = GetNewsletterCampaignColumns(shortDateFormat, longNumberFormat);
			configuration.NewsletterCampaignColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.NewsletterCampaignColumns, newsletterCampaignColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.NewsletterCampaignColumns);

			// The newsletter list receives date-only and N2.
			List<GridColumnRepresentative> newsletterColumns = GetNewsletterColumns(shortDateFormat, longNumberFormat);
			configuration.NewsletterColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.NewsletterColumns, newsletterColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.NewsletterColumns);

			// The newsletter property value list receives date-only and N2.
			List<GridColumnRepresentative> newsletterPropertyValueColumns = GetNewsletterPropertyValueColumns(shortDateFormat, longNumberFormat);
			configuration.NewsletterPropertyValueColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.NewsletterPropertyValueColumns, newsletterPropertyValueColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.NewsletterPropertyValueColumns);

			// The newsletter blacklist list receives date-only and N2.
			List<GridColumnRepresentative> newsletterBlacklistColumns = GetNewsletterBlacklistColumns(shortDateFormat, longNumberFormat);
			configuration.NewsletterBlacklistColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.NewsletterBlacklistColumns, newsletterBlacklistColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.NewsletterBlacklistColumns);

			// ServiceModelTypeColumns and ServiceModelErrorSolutionColumns each receive date-only
			// and N2.
			List<GridColumnRepresentative> serviceModelTypeColumns = GetServiceModelTypeColumns(shortDateFormat, longNumberFormat);
			configuration.ServiceModelTypeColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ServiceModelTypeColumns, serviceModelTypeColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ServiceModelTypeColumns);

			// The error solution list has its own builder.
			List<GridColumnRepresentative> serviceModelErrorSolutionColumns = GetServiceModelErrorSolutionColumns(shortDateFormat, longNumberFormat);			
			configuration.ServiceModelErrorSolutionColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ServiceModelErrorSolutionColumns, serviceModelErrorSolutionColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ServiceModelErrorSolutionColumns);

			// GenericPropertyGroupColumns gets formats, unlike GenericPropertyColumns, which gets
			// none.
			List<GridColumnRepresentative> genericPropertyGroupColumns = GetGenericPropertyGroupColumns(shortDateFormat, longNumberFormat);			
			configuration.GenericPropertyGroupColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.GenericPropertyGroupColumns, genericPropertyGroupColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.GenericPropertyGroupColumns);

			// PaymentPlanInstalmentOverviewColumns receives date-only and N2.
			List<GridColumnRepresentative> paymentPlanInstalmentOverviewColumns = GetPaymentPlanInstalmentOverviewColumns(shortDateFormat, longNumberFormat);
			configuration.PaymentPlanInstalmentOverviewColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.PaymentPlanInstalmentOverviewColumns, paymentPlanInstalmentOverviewColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.PaymentPlanInstalmentOverviewColumns);

			// PersonUserGroupColumns gets both date patterns, while the selectable variant below
			// gets only the date-only one.
			List<GridColumnRepresentative> personUserGroupColumns = GetPersonUserGroupColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.PersonUserGroupColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.PersonUserGroupColumns, personUserGroupColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.PersonUserGroupColumns);


			// The selectable person-user group list receives date-only and N2.
			List<GridColumnRepresentative> selectablePersonUserGroupColumns = GetSelectablePersonUserGroupColumns(shortDateFormat, longNumberFormat);
			configuration.SelectablePersonUserGroupColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.SelectablePersonUserGroupColumns, selectablePersonUserGroupColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.SelectablePersonUserGroupColumns);

			// TradeColumns receives date-only and N2.
			List<GridColumnRepresentative> tradeColumns = GetTradeColumns(shortDateFormat, longNumberFormat);
			configuration.TradeColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.TradeColumns, tradeColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.TradeColumns);

			// UserInterfacePersonUserGroupRestrictionColumns receives date-only and N2.
			List<GridColumnRepresentative> userInterfacePersonUserGroupRestrictionColumns = GetUserInterfacePersonUserGroupRestrictionColumns(shortDateFormat, longNumberFormat);
			configuration.UserInterfacePersonUserGroupRestrictionColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.UserInterfacePersonUserGroupRestrictionColumns, userInterfacePersonUserGroupRestrictionColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.UserInterfacePersonUserGroupRestrictionColumns);

			// LanguageColumns receives both date patterns and N2.
			List<GridColumnRepresentative> languageColumns = GetLanguageColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.LanguageColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.LanguageColumns, languageColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.LanguageColumns);



			// The langpack builder fills the property spelled languageItemColumns, in lower camel
			// case, and that exact name is what this block reads and writes.
			List<GridColumnRepresentative> langpackColumns = GetLangpackColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.languageItemColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.languageItemColumns, langpackColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.languageItemColumns);


			// ExchangeRateColumns is handed N2, not N5, as its number format.
			List<GridColumnRepresentative> exchangeRateColumns = GetExchangeRateColumns(shortDateFormat, longNumberFormat);
			configuration.ExchangeRateColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ExchangeRateColumns, exchangeRateColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ExchangeRateColumns);


			// The required document definitions, groups, country selection and definition
			// selection lists each receive date-only and N2.
			List<GridColumnRepresentative> requiredDocumentDefinitionColumns = GetRequiredDocumentDefinitionColumns(shortDateFormat, longNumberFormat);
			configuration.RequiredDocumentDefinitionColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.RequiredDocumentDefinitionColumns, requiredDocumentDefinitionColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.RequiredDocumentDefinitionColumns);

			// The required document definition group list receives date-only and N2.
			List<GridColumnRepresentative> requiredDocumentDefinitionGroupColumns = GetRequiredDocumentDefinitionGroupColumns(shortDateFormat, longNumberFormat);
			configuration.RequiredDocumentDefinitionGroupColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.RequiredDocumentDefinitionGroupColumns, requiredDocumentDefinitionGroupColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.RequiredDocumentDefinitionGroupColumns);

			// SelectionCountryColumns receives date-only and N2.
			List<GridColumnRepresentative> selectionCountryColumns = GetSelectionCountryColumns(shortDateFormat, longNumberFormat);
			configuration.SelectionCountryColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.SelectionCountryColumns, selectionCountryColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.SelectionCountryColumns);

			// The required document definition selection list receives date-only and N2.
			List<GridColumnRepresentative> requiredDocumentDefinitionSelectionColumns = GetRequiredDocumentDefinitionSelectionColumns(shortDateFormat, longNumberFormat);
			configuration.RequiredDocumentDefinitionSelectionColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.RequiredDocumentDefinitionSelectionColumns, requiredDocumentDefinitionSelectionColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.RequiredDocumentDefinitionSelectionColumns);

			// SelectablePersonUserColumns gets only the date-only pattern, unlike
			// PersonUserColumns.
			List<GridColumnRepresentative> selectablePersonUserColumns = GetSelectablePersonUserColumns(shortDateFormat, longNumberFormat);
			configuration.SelectablePersonUserColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.SelectablePersonUserColumns, selectablePersonUserColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.SelectablePersonUserColumns);


			// SelectableWarehouseColumns receives date-only and N2.
			List<GridColumnRepresentative> selectableWarehouseColumns = GetSelectableWarehouseColumns(shortDateFormat, longNumberFormat);
			configuration.SelectableWarehouseColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.SelectableWarehouseColumns, selectableWarehouseColumns);

			AugmentColumnRepresenativesWithTranslation(configuration, configuration.SelectableWarehouseColumns);


			// SelectableTemplateColumns receives date-only and N2.
			List<GridColumnRepresentative> selectableTemplateColumns = GetSelectableTemplateColumns(shortDateFormat, longNumberFormat);
			configuration.SelectableTemplateColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.SelectableTemplateColumns, selectableTemplateColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.SelectableTemplateColumns);

			// DirectoryDocumentColumns receives date-only and N2.
			List<GridColumnRepresentative> directoryDocumentColumns = GetDirectoryDocumentColumns(shortDateFormat, longNumberFormat);
			configuration.DirectoryDocumentColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.DirectoryDocumentColumns, directoryDocumentColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.DirectoryDocumentColumns);

			// SupplierSelectionColumns and SupplierSelectionPositionColumns are built here. The
			// other supplier-selection lists are left to GenerateColumns at the end.
			List<GridColumnRepresentative> supplierSelectionColumns = GetSupplierSelectionColumns(shortDateFormat, longNumberFormat);
			configuration.SupplierSelectionColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.SupplierSelectionColumns, supplierSelectionColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.SupplierSelectionColumns);


			// The supplier selection position list receives date-only and N2.
			List<GridColumnRepresentative> supplierSelectionPositionColumns = GetSupplierSelectionPositionColumns(shortDateFormat, longNumberFormat);
			configuration.SupplierSelectionPositionColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.SupplierSelectionPositionColumns, supplierSelectionPositionColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.SupplierSelectionPositionColumns);


			// The order preview and order optimization selection lists each receive date-only and
			// N2.
			List<GridColumnRepresentative> selectableOrderPreviewColumns = GetSelectableOrderPreviewColumns(shortDateFormat, longNumberFormat);
			configuration.SelectableOrderPreviewColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.SelectableOrderPreviewColumns, selectableOrderPreviewColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.SelectableOrderPreviewColumns);

			// The order optimization list has its own builder.
			List<GridColumnRepresentative> selectableOrderOptimizationColumns = GetSelectableOrderOptimizationColumns(shortDateFormat, longNumberFormat);
			configuration.SelectableOrderOptimizationColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.SelectableOrderOptimizationColumns, selectableOrderOptimizationColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.SelectableOrderOptimizationColumns);

			// ProcessExportColumns receives date-only and N2.
			List<GridColumnRepresentative> processExportColumns = GetProcessExportColumns(shortDateFormat, longNumberFormat);
			configuration.ProcessExportColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ProcessExportColumns, processExportColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ProcessExportColumns);

			// RequiredDocumentDefinitionGroupSelectionColumns receives date-only and N2.
			List<GridColumnRepresentative> requiredDocumentDefinitionGroupSelectionColumns = GetRequiredDocumentDefinitionGroupSelectionColumns(shortDateFormat, longNumberFormat);
			configuration.RequiredDocumentDefinitionGroupSelectionColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.RequiredDocumentDefinitionGroupSelectionColumns, requiredDocumentDefinitionGroupSelectionColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.RequiredDocumentDefinitionGroupSelectionColumns);

			// The transport process, shipment, package, package template, position, source
			// position and export settings lists each receive date-only and N2.
			List<GridColumnRepresentative> transportProcessColumns = GetTransportProcessColumns(shortDateFormat, longNumberFormat);
			configuration.TransportProcessColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.TransportProcessColumns, transportProcessColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.TransportProcessColumns);

			// The transport shipment list receives date-only and N2.
			List<GridColumnRepresentative> transportShipmentColumns = GetTransportShipmentColumns(shortDateFormat, longNumberFormat);
			configuration.TransportShipmentColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.TransportShipmentColumns, transportShipmentColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.TransportShipmentColumns);

			// The transport package list receives date-only and N2.
			List<GridColumnRepresentative> transportPackageColumns = GetTransportPackageColumns(shortDateFormat, longNumberFormat);
			configuration.TransportPackageColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.TransportPackageColumns, transportPackageColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.TransportPackageColumns);

			// The transport package template list receives date-only and N2.
			List<GridColumnRepresentative> transportPackageTemplateColumns = GetTransportPackageTemplateColumns(shortDateFormat, longNumberFormat);
			configuration.TransportPackageTemplateColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.TransportPackageTemplateColumns, transportPackageTemplateColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.TransportPackageTemplateColumns);

			// The transport position list receives date-only and N2.
			List<GridColumnRepresentative> transportPositionColumns = GetTransportPositionColumns(shortDateFormat, longNumberFormat);
			configuration.TransportPositionColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.TransportPositionColumns, transportPositionColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.TransportPositionColumns);

			// The transport source position list receives date-only and N2.
			List<GridColumnRepresentative> transportSourcePositionColumns = GetTransportSourcePositionColumns(shortDateFormat, longNumberFormat);
			configuration.TransportSourcePositionColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.TransportSourcePositionColumns, transportSourcePositionColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.TransportSourcePositionColumns);

			// The builder name uses Templates, plural, while the local and property use Template.
			List<GridColumnRepresentative> transportExportSettingsTemplateColumns = GetTransportExportSettingsTemplatesColumns(shortDateFormat, longNumberFormat);
			configuration.TransportExportSettingsTemplateColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.TransportExportSettingsTemplateColumns, transportExportSettingsTemplateColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.TransportExportSettingsTemplateColumns);

			// ShippingDurationColumns is separate from TransportShipmentDurationColumns below.
			List<GridColumnRepresentative> shippingDurationColumns = GetShippingDurationColumns(shortDateFormat, longNumberFormat);
			configuration.ShippingDurationColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ShippingDurationColumns, shippingDurationColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ShippingDurationColumns);

			// TransportExportSettingsPartColumns receives date-only and N2.
			List<GridColumnRepresentative> transportExportSettingsPartColumns = GetTransportExportSettingsPartColumns(shortDateFormat, longNumberFormat);
			configuration.TransportExportSettingsPartColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.TransportExportSettingsPartColumns, transportExportSettingsPartColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.TransportExportSettingsPartColumns);

			// SelectableArticleColumns gets both date patterns, unlike the other selectable lists
			// around it.
			List<GridColumnRepresentative> selectableArticle = GetSelectableArticleColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.SelectableArticleColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.SelectableArticleColumns, selectableArticle);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.SelectableArticleColumns);

			// SelectableSerialColumns receives date-only and N2.
			List<GridColumnRepresentative> selectableSerial = GetSelectableSerialColumns(shortDateFormat, longNumberFormat);
			configuration.SelectableSerialColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.SelectableSerialColumns, selectableSerial);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.SelectableSerialColumns);

			// SelectableWarehouseStoragePlaceArticleColumns receives date-only and N2.
			List<GridColumnRepresentative> selectableWarehouseStoragePlaceArticle = GetSelectableWarehouseStoragePlaceArticleColumns(shortDateFormat, longNumberFormat);
			configuration.SelectableWarehouseStoragePlaceArticleColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.SelectableWarehouseStoragePlaceArticleColumns, selectableWarehouseStoragePlaceArticle);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.SelectableWarehouseStoragePlaceArticleColumns);

			// The position work unit lists (plain, text box, articles, serials and switch) each
			// receive date-only and N2.
			List<GridColumnRepresentative> positionWorkUnit = GetPositionWorkUnitColumns(shortDateFormat, longNumberFormat);
			configuration.PositionWorkUnitColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.PositionWorkUnitColumns, positionWorkUnit);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.PositionWorkUnitColumns);

			// The text box variant has its own builder.
			List<GridColumnRepresentative> positionWorkUnitTextBox = GetPositionWorkUnitTextBoxColumns(shortDateFormat, longNumberFormat);
			configuration.PositionWorkUnitTextBoxColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.PositionWorkUnitTextBoxColumns, positionWorkUnitTextBox);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.PositionWorkUnitTextBoxColumns);

			// The builder and property use Articles, plural, while the local uses the singular.
			List<GridColumnRepresentative> positionWorkUnitArticle = GetPositionWorkUnitArticlesColumns(shortDateFormat, longNumberFormat);
			configuration.PositionWorkUnitArticlesColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.PositionWorkUnitArticlesColumns, positionWorkUnitArticle);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.PositionWorkUnitArticlesColumns);

			// The builder and property use Serials, plural, while the local uses the singular.
			List<GridColumnRepresentative> positionWorkUnitSerial = GetPositionWorkUnitSerialsColumns(shortDateFormat, longNumberFormat);
			configuration.PositionWorkUnitSerialsColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.PositionWorkUnitSerialsColumns, positionWorkUnitSerial);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.PositionWorkUnitSerialsColumns);

			// The switch variant receives date-only and N2.
			List<GridColumnRepresentative> positionWorkUnitSwitch = GetPositionWorkUnitSwitchColumns(shortDateFormat, longNumberFormat);
			configuration.PositionWorkUnitSwitchColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.PositionWorkUnitSwitchColumns, positionWorkUnitSwitch);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.PositionWorkUnitSwitchColumns);

			// The transport process type, shipment duration and shipping type lists each receive
			// date-only and N2.
			List<GridColumnRepresentative> transportProcessType = GetTransportProcessTypeColumns(shortDateFormat, longNumberFormat);
			configuration.TransportProcessTypeColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.TransportProcessTypeColumns, transportProcessType);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.TransportProcessTypeColumns);

			// The transport shipment duration list has its own builder.
			List<GridColumnRepresentative> transportShipmentDuration = GetTransportShipmentDurationColumns(shortDateFormat, longNumberFormat);
			configuration.TransportShipmentDurationColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.TransportShipmentDurationColumns, transportShipmentDuration);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.TransportShipmentDurationColumns);

			// The transport shipping type list receives date-only and N2.
			List<GridColumnRepresentative> transportShippingType = GetTransportShippingTypeColumns(shortDateFormat, longNumberFormat);
			configuration.TransportShippingTypeColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.TransportShippingTypeColumns, transportShippingType);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.TransportShippingTypeColumns);

			// PositionStoragePlaceColumns receives date-only and N2.
			List<GridColumnRepresentative> positionStoragePlace = GetPositionStoragePlaceColumns(shortDateFormat, longNumberFormat);
			configuration.PositionStoragePlaceColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.PositionStoragePlaceColumns, positionStoragePlace);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.PositionStoragePlaceColumns);

			// The local positionForTransport fills UnplannedPositionsForTransportColumns.
			List<GridColumnRepresentative> positionForTransport = GetUnplannedPositionsForTransportColumns(shortDateFormat, longNumberFormat);
			configuration.UnplannedPositionsForTransportColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.UnplannedPositionsForTransportColumns, positionForTransport);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.UnplannedPositionsForTransportColumns);

			// CashBookColumns receives date-only and N2, while the cash book process list below
			// also gets the date-time pattern.
			List<GridColumnRepresentative> cashBookColumns = GetCashBookColumns(shortDateFormat, longNumberFormat);
			configuration.CashBookColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.CashBookColumns, cashBookColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.CashBookColumns);

			// CashBookProcessColumns receives both date patterns and N2.
			List<GridColumnRepresentative> cashBookProcessColumns = GetCashBookProcessColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.CashBookProcessColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.CashBookProcessColumns, cashBookProcessColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.CashBookProcessColumns);
			
			// This is the second use of GetBookEntryColumns. CashBookBookEntryColumns starts from
			// the same builder as BookEntryColumns but is combined with its own stored list.
			List<GridColumnRepresentative> cashBookBookEntryColumns = GetBookEntryColumns(shortDateFormat, longNumberFormat);
			configuration.CashBookBookEntryColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.CashBookBookEntryColumns, cashBookBookEntryColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.CashBookBookEntryColumns);

			// Arguments are passed by position, and this call puts the date-time pattern first and
			// the date-only one second, the reverse of most three-argument calls above. With the
			// defaults, the builder's first parameter receives yyyy-MM-dd HH:mm.
			List<GridColumnRepresentative> timeTrackingColumns = GetTimeTrackingColumns(dateFormat, shortDateFormat, longNumberFormat);
			configuration.TimeTrackingColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.TimeTrackingColumns, timeTrackingColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.TimeTrackingColumns);

			// RegularCostsColumns receives date-only and N2.
			List<GridColumnRepresentative> regularCostsColumns = GetRegularCostsColumns(shortDateFormat, longNumberFormat);
			configuration.RegularCostsColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.RegularCostsColumns, regularCostsColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.RegularCostsColumns);

			// The customer article price history list receives date-only and N2.
			List<GridColumnRepresentative> customerArticlePriceHistoryColumns = GetCustomerArticlePriceHistoryColumns(shortDateFormat, longNumberFormat);
			configuration.CustomerArticlePriceHistoryColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.CustomerArticlePriceHistoryColumns, customerArticlePriceHistoryColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.CustomerArticlePriceHistoryColumns);

			// CostCenterControllingColumns receives date-only and N2.
			List<GridColumnRepresentative> costCenterControllingColumns = GetCostCenterControllingColumns(shortDateFormat, longNumberFormat);
			configuration.CostCenterControllingColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.CostCenterControllingColumns, costCenterControllingColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.CostCenterControllingColumns);

			// RequiredObjectPropertyColumns receives date-only and N2.
			List<GridColumnRepresentative> requiredObjectPropertyColumns = GetRequiredObjectPropertyColumns(shortDateFormat, longNumberFormat);
			configuration.RequiredObjectPropertyColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.RequiredObjectPropertyColumns, requiredObjectPropertyColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.RequiredObjectPropertyColumns);

			// MassDisposalHistoryColumns receives date-only first and date-time second, unlike the
			// history lists above, which get date-time alone.
			List<GridColumnRepresentative> massDisposalHistoryColumns = GetMassDisposalHistoryColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.MassDisposalHistoryColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.MassDisposalHistoryColumns, massDisposalHistoryColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.MassDisposalHistoryColumns);

			// The local crewCapacityColumns feeds CrewPositionSelectionColumns, which gets both
			// date patterns in the usual order.
			List<GridColumnRepresentative> crewCapacityColumns = GetCrewPositionSelectionColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.CrewPositionSelectionColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.CrewPositionSelectionColumns, crewCapacityColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.CrewPositionSelectionColumns);

			// TransportPositionSelectionColumns receives both date patterns and N2.
			List<GridColumnRepresentative> transportPositionSelectionColumns = GetTransportPositionSelectionColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.TransportPositionSelectionColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.TransportPositionSelectionColumns, transportPositionSelectionColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.TransportPositionSelectionColumns);

			// The release group list and the device movement lists below pass the date-time
			// pattern first and the date-only one second.
			List<GridColumnRepresentative> releaseGroupColumns = GetReleaseGroupColumns(dateFormat, shortDateFormat, longNumberFormat);
			configuration.ReleaseGroupColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ReleaseGroupColumns, releaseGroupColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ReleaseGroupColumns);

			// The detailed device movement list is called with the date-time pattern first.
			List<GridColumnRepresentative> deviceMovementColumnsDetailed = GetDeviceMovementColumnsDetailed(dateFormat, shortDateFormat, longNumberFormat);
			configuration.DeviceMovementColumnsDetailed = GridColumnRepresentative.AugmentColumnChanges(configuration.DeviceMovementColumnsDetailed, deviceMovementColumnsDetailed);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.DeviceMovementColumnsDetailed);

			// The detailed per-person device movement list is called with the date-time pattern
			// first.
			List<GridColumnRepresentative> deviceMovementColumnsDetailedPerson = GetDeviceMovementColumnsDetailedPerson(dateFormat, shortDateFormat, longNumberFormat);
			configuration.DeviceMovementColumnsDetailedPerson = GridColumnRepresentative.AugmentColumnChanges(configuration.DeviceMovementColumnsDetailedPerson, deviceMovementColumnsDetailedPerson);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.DeviceMovementColumnsDetailedPerson);

			// The super-detailed device movement list is called with the date-time pattern first.
			List<GridColumnRepresentative> deviceMovementColumnsSuperDetailed = GetDeviceMovementColumnsSuperDetailed(dateFormat, shortDateFormat, longNumberFormat);
			configuration.DeviceMovementColumnsSuperDetailed = GridColumnRepresentative.AugmentColumnChanges(configuration.DeviceMovementColumnsSuperDetailed, deviceMovementColumnsSuperDetailed);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.DeviceMovementColumnsSuperDetailed);

			// The grouped device movement list is called with the date-time pattern first.
			List<GridColumnRepresentative> deviceMovementColumnsGrouped = GetDeviceMovementColumnsGrouped(dateFormat, shortDateFormat, longNumberFormat);
			configuration.DeviceMovementColumnsGrouped = GridColumnRepresentative.AugmentColumnChanges(configuration.DeviceMovementColumnsGrouped, deviceMovementColumnsGrouped);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.DeviceMovementColumnsGrouped);

			// The device movement balance list is called with the date-time pattern first.
			List<GridColumnRepresentative> deviceMovementColumnsBalance = GetDeviceMovementColumnsBalance(dateFormat, shortDateFormat, longNumberFormat);
			configuration.DeviceMovementColumnsBalance = GridColumnRepresentative.AugmentColumnChanges(configuration.DeviceMovementColumnsBalance, deviceMovementColumnsBalance);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.DeviceMovementColumnsBalance);

			// The device movement history list is called with the date-time pattern first.
			List<GridColumnRepresentative> deviceMovementColumnsHistory = GetDeviceMovementColumnsHistory(dateFormat, shortDateFormat, longNumberFormat);
			configuration.DeviceMovementColumnsHistory = GridColumnRepresentative.AugmentColumnChanges(configuration.DeviceMovementColumnsHistory, deviceMovementColumnsHistory);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.DeviceMovementColumnsHistory);

			// MiniPositionColumns receives date-only and N2.
			List<GridColumnRepresentative> miniPosition = GetMiniPositionColumns(shortDateFormat, longNumberFormat);
			configuration.MiniPositionColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.MiniPositionColumns, miniPosition);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.MiniPositionColumns);

			// SelectablePositionColumns receives date-only and N2.
			List<GridColumnRepresentative> selectablePosition = GetSelectablePositionColumns(shortDateFormat, longNumberFormat);
			configuration.SelectablePositionColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.SelectablePositionColumns, selectablePosition);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.SelectablePositionColumns);

			// The UN number and debtor builders get only N2 and no date pattern.
			List<GridColumnRepresentative> UNNumberColumns = GetUNNumbersColumns(longNumberFormat);
			configuration.UNNumberColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.UNNumberColumns, UNNumberColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.UNNumberColumns);

			// The debtor list receives the number format only.
			List<GridColumnRepresentative> debtorColumns = GetDebtorColumns(longNumberFormat);
			configuration.DebtorColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.DebtorColumns, debtorColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.DebtorColumns);

			// ClientColumns receives both date patterns in the usual order.
			List<GridColumnRepresentative> clientColumns = GetClientColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.ClientColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ClientColumns, clientColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ClientColumns);

			// TourColumns and TourDestinationsColumns each receive both date patterns.
			List<GridColumnRepresentative> tourColumns = GetTourColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.TourColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.TourColumns, tourColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.TourColumns);

			// The tour destinations list receives both date patterns and N2.
			List<GridColumnRepresentative> tourDestinationsColumns = GetTourDestinationsColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.TourDestinationsColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.TourDestinationsColumns, tourDestinationsColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.TourDestinationsColumns);

			// The date-only pattern is passed twice here, so the builder's second date parameter
			// also gets yyyy-MM-dd by default. LegalFormColumns is handled again by
			// GenerateColumns at the end.
			List<GridColumnRepresentative> legalFormColumns = GetLegalFormColumns(shortDateFormat, shortDateFormat, longNumberFormat);
			configuration.LegalFormColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.LegalFormColumns, legalFormColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.LegalFormColumns);

			// DepartmentColumns receives both date patterns.
			List<GridColumnRepresentative> departmentColumns = GetDepartmentColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.DepartmentColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.DepartmentColumns, departmentColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.DepartmentColumns);

			// GenericTextVariablesColumns receives both date patterns. The property name uses
			// Variables and the builder uses Variable.
			List<GridColumnRepresentative> genericTextVariablesColumns = GetGenericTextVariableColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.GenericTextVariablesColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.GenericTextVariablesColumns, genericTextVariablesColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.GenericTextVariablesColumns);

			// PriorityColumns receives both date patterns.
			List<GridColumnRepresentative> priorityColumns = GetPriorityColumns(shortDateFormat, dateFormat, longNumberFormat);
			configuration.PriorityColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.PriorityColumns, priorityColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.PriorityColumns);

			// The process project list is called with the date-time pattern first.
			List<GridColumnRepresentative> processProjectColumns = GetProcessProjectColumns(dateFormat, shortDateFormat, longNumberFormat);
			configuration.ProcessProjectColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ProcessProjectColumns, processProjectColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ProcessProjectColumns);

			// The process project choose list uses the same date-time-first order.
			List<GridColumnRepresentative> processProjectChooseColumns = GetProcessProjectChooseColumns(dateFormat, shortDateFormat, longNumberFormat);
			configuration.ProcessProjectChooseColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ProcessProjectChooseColumns, processProjectChooseColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ProcessProjectChooseColumns);

			// From here to the end of the explicit blocks, every builder receives the date-only
			// pattern in both date positions, so the configured date-time pattern reaches none of
			// them.
			List<GridColumnRepresentative> processProjectTypeColumns = GetProcessProjectTypeColumns(shortDateFormat, shortDateFormat, longNumberFormat);
			configuration.ProcessProjectTypeColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ProcessProjectTypeColumns, processProjectTypeColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ProcessProjectTypeColumns);

			// The working-days changed processes list receives date-only twice.
			List<GridColumnRepresentative> processProjectWorkingDaysChangedProcessesColumns = GetProcessProjectWorkingDaysChangedProcessesColumns(shortDateFormat, shortDateFormat, longNumberFormat);
			configuration.ProcessProjectWorkingDaysChangedProcessesColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ProcessProjectWorkingDaysChangedProcessesColumns, processProjectWorkingDaysChangedProcessesColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ProcessProjectWorkingDaysChangedProcessesColumns);

			// The working-days changed positions list receives date-only twice.
			List<GridColumnRepresentative> processProjectWorkingDaysChangedPositionsColumns = GetProcessProjectWorkingDaysChangedPositionsColumns(shortDateFormat, shortDateFormat, longNumberFormat);
			configuration.ProcessProjectWorkingDaysChangedPositionsColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ProcessProjectWorkingDaysChangedPositionsColumns, processProjectWorkingDaysChangedPositionsColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ProcessProjectWorkingDaysChangedPositionsColumns);

			// The selected production team contact list receives date-only twice.
			List<GridColumnRepresentative> selectedProductionTeamContact = GetSelectedProductionTeamContactColumns(shortDateFormat, shortDateFormat, longNumberFormat);
			configuration.SelectedProductionTeamContactColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.SelectedProductionTeamContactColumns, selectedProductionTeamContact);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.SelectedProductionTeamContactColumns);

			// The reserved article summary list receives date-only twice.
			List<GridColumnRepresentative> reservedArticleSummary = GetReservedArticleSummaryColumns(shortDateFormat, shortDateFormat, longNumberFormat);
			configuration.ReservedArticleSummaryColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ReservedArticleSummaryColumns, reservedArticleSummary);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ReservedArticleSummaryColumns);

			// The reserved article list receives date-only twice.
			List<GridColumnRepresentative> reservedArticle = GetReservedArticleColumns(shortDateFormat, shortDateFormat, longNumberFormat);
			configuration.ReservedArticleColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ReservedArticleColumns, reservedArticle);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ReservedArticleColumns);

			// The time-table category list receives date-only twice.
			List<GridColumnRepresentative> timeTableCategory = GetTimeTableCategoryColumns(shortDateFormat, shortDateFormat, longNumberFormat);
			configuration.TimeTableCategoryColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.TimeTableCategoryColumns, timeTableCategory);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.TimeTableCategoryColumns);

			// InsuranceColumns receives date-only twice.
			List<GridColumnRepresentative> insuranceColumns = GetInsuranceColumns(shortDateFormat, shortDateFormat, longNumberFormat);
			configuration.InsuranceColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.InsuranceColumns, insuranceColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.InsuranceColumns);

			// The time-table template list receives date-only twice.
			List<GridColumnRepresentative> timeTableTemplateColumns = GetTimeTableTemplateColumns(shortDateFormat, shortDateFormat, longNumberFormat);
			configuration.TimeTableTemplateColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.TimeTableTemplateColumns, timeTableTemplateColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.TimeTableTemplateColumns);

			// The time-table entry template list receives date-only twice.
			List<GridColumnRepresentative> timeTableEntryTemplateColumns = GetTimeTableEntryTemplateColumns(shortDateFormat, shortDateFormat, longNumberFormat);
			configuration.TimeTableEntryTemplateColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.TimeTableEntryTemplateColumns, timeTableEntryTemplateColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.TimeTableEntryTemplateColumns);

			// The process calculation group list receives date-only twice.
			List<GridColumnRepresentative> processCalculationGroupProcess = GetProcessCalculationGroupProcessColumns(shortDateFormat, shortDateFormat, longNumberFormat);
			configuration.ProcessCalculationGroupProcessColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ProcessCalculationGroupProcessColumns, processCalculationGroupProcess);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ProcessCalculationGroupProcessColumns);

			// The process project group processes list receives date-only twice.
			List<GridColumnRepresentative> processProjectProcessesGroupProcesses = GetProcessProjectProcessesGroupProcessesColumns(shortDateFormat, shortDateFormat, longNumberFormat);
			configuration.ProcessProjectProcessesGroupProcessesColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ProcessProjectProcessesGroupProcessesColumns, processProjectProcessesGroupProcesses);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ProcessProjectProcessesGroupProcessesColumns);

			// The process project groups list receives date-only twice.
			List<GridColumnRepresentative> processProjectProcessesGroups = GetProcessProjectProcessesGroupsColumns(shortDateFormat, shortDateFormat, longNumberFormat);
			configuration.ProcessProjectProcessesGroupsColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ProcessProjectProcessesGroupsColumns, processProjectProcessesGroups);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ProcessProjectProcessesGroupsColumns);

			// CancelOrderPositionColumns receives date-only twice.
			List<GridColumnRepresentative> cancelOrderPositionColumns = GetCancelOrderPositionColumns(shortDateFormat, shortDateFormat, longNumberFormat);
			configuration.CancelOrderPositionColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.CancelOrderPositionColumns, cancelOrderPositionColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.CancelOrderPositionColumns);

			// The service parts assignment article list receives date-only twice.
			List<GridColumnRepresentative> servicePositionPartsAssignmentPositionArticleColumns = GetServicePositionPartsAssignmentPositionArticleColumns(shortDateFormat, shortDateFormat, longNumberFormat);
			configuration.ServicePositionPartsAssignmentPositionArticleColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ServicePositionPartsAssignmentPositionArticleColumns, servicePositionPartsAssignmentPositionArticleColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ServicePositionPartsAssignmentPositionArticleColumns);

			// The spare-part position list receives date-only twice.
			List<GridColumnRepresentative> servicePositionPartsAssignmentSparePartPositionColumns= GetServicePositionPartsAssignmentSparePartPositionColumns(shortDateFormat, shortDateFormat, longNumberFormat);
			configuration.ServicePositionPartsAssignmentSparePartPositionColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ServicePositionPartsAssignmentSparePartPositionColumns, servicePositionPartsAssignmentSparePartPositionColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ServicePositionPartsAssignmentSparePartPositionColumns);

			// The spare-part position article list receives date-only twice.
			List<GridColumnRepresentative> servicePositionPartsAssignmentSparePartPositionArticleColumns = GetServicePositionPartsAssignmentSparePartPositionArticleColumns(shortDateFormat, shortDateFormat, longNumberFormat);
			configuration.ServicePositionPartsAssignmentSparePartPositionArticleColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ServicePositionPartsAssignmentSparePartPositionArticleColumns, servicePositionPartsAssignmentSparePartPositionArticleColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ServicePositionPartsAssignmentSparePartPositionArticleColumns);

			// The article summary device-check template list receives date-only twice.
			List<GridColumnRepresentative> articleSummaryDeviceCheckTemplate = GetArticleSummaryDeviceCheckTemplateColumns(shortDateFormat, shortDateFormat, longNumberFormat);
			configuration.ArticleSummaryDeviceCheckTemplateColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ArticleSummaryDeviceCheckTemplateColumns, articleSummaryDeviceCheckTemplate);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ArticleSummaryDeviceCheckTemplateColumns);

			// DeviceCheckUserControlArticleColumns gets formats, unlike DeviceCheckArticleColumns.
			List<GridColumnRepresentative> deviceCheckUserControlArticle = GetDeviceCheckUserControlArticleColumns(shortDateFormat, shortDateFormat, longNumberFormat);
			configuration.DeviceCheckUserControlArticleColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.DeviceCheckUserControlArticleColumns, deviceCheckUserControlArticle);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.DeviceCheckUserControlArticleColumns);

			// The grouped production monitor list receives date-only twice.
			List<GridColumnRepresentative> productionMonitorGroupedColumns = GetProductionMonitorGroupedColumns(shortDateFormat, shortDateFormat, longNumberFormat);
			configuration.ProductionMonitorGroupedColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ProductionMonitorGroupedColumns, productionMonitorGroupedColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ProductionMonitorGroupedColumns);

			// The detailed production monitor list receives date-only twice.
			List<GridColumnRepresentative> productionMonitorDetailedColumns = GetProductionMonitorDetailedColumns(shortDateFormat, shortDateFormat, longNumberFormat);
			configuration.ProductionMonitorDetailedColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ProductionMonitorDetailedColumns, productionMonitorDetailedColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.ProductionMonitorDetailedColumns);

			// DefaultSupplyColumns is the last explicit block.
			List<GridColumnRepresentative> defaultSupplyColumns = GetDefaultSupplyColumns(shortDateFormat, shortDateFormat, longNumberFormat);
			configuration.DefaultSupplyColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.DefaultSupplyColumns, defaultSupplyColumns);
			AugmentColumnRepresenativesWithTranslation(configuration, configuration.DefaultSupplyColumns);

			// The remaining lists are handled by GenerateColumns, given the configuration and the
			// property name as a string. Because nameof produces the name at compile time,
			// renaming a property keeps this string in step, and a removed property stops
			// compilation. No format strings are passed to these calls.
			GenerateColumns(configuration, nameof(Configuration.ProcessWarehouseColumns));
			GenerateColumns(configuration, nameof(Configuration.SiteOrderPositionColumns));
			GenerateColumns(configuration, nameof(Configuration.SiteOrderEntryColumns));
			GenerateColumns(configuration, nameof(Configuration.SiteOrderEntryEditableColumns));
			GenerateColumns(configuration, nameof(Configuration.InstallationHandlerPositionColumns));
			GenerateColumns(configuration, nameof(Configuration.SelectableTransportSourcePositionColumns));
			GenerateColumns(configuration, nameof(Configuration.SelectableProcessUserColumns));
			GenerateColumns(configuration, nameof(Configuration.WarehouseUserControlEntryColumns));
			GenerateColumns(configuration, nameof(Configuration.InstallationPropertyColumns));
			GenerateColumns(configuration, nameof(Configuration.SelectableInstallationPropertyColumns));
			GenerateColumns(configuration, nameof(Configuration.SelectableTransportProcessCopyColumns));
			// The crew and transport time request lists and their selectable variants are each
			// named separately.
			GenerateColumns(configuration, nameof(Configuration.CrewTimeRequestColumns));
			GenerateColumns(configuration, nameof(Configuration.TransportTimeRequestColumns));
			GenerateColumns(configuration, nameof(Configuration.SelectableTimeRequestColumns));
			GenerateColumns(configuration, nameof(Configuration.SelectableTimeRequestTransportColumns));
			// The order process status lists, ordered and not ordered, are named separately.
			GenerateColumns(configuration, nameof(Configuration.OrderProcessStatusColumns));
			GenerateColumns(configuration, nameof(Configuration.OrderProcessStatusNotOrderedColumns));
			GenerateColumns(configuration, nameof(Configuration.OrderUserControlProcessColumns));
			GenerateColumns(configuration, nameof(Configuration.OrderUserControlConnectedProcessesColumns));
			// The pre-planning and planning process lists are each named separately.
			GenerateColumns(configuration, nameof(Configuration.PrePlanningProcessColumns));
			GenerateColumns(configuration, nameof(Configuration.PlanningProcessColumns));
			GenerateColumns(configuration, nameof(Configuration.TransportProcessConnectedProcessesColumns));
			GenerateColumns(configuration, nameof(Configuration.InstallationProcessColumns));
			GenerateColumns(configuration, nameof(Configuration.PersonWarehouseColumns));
			GenerateColumns(configuration, nameof(Configuration.ProcessSupplierTargetWarehouseColumns));
			// These supplier-selection lists complement the two built explicitly above.
			GenerateColumns(configuration, nameof(Configuration.SupplierSelectionArticleSummaryColumns));
			GenerateColumns(configuration, nameof(Configuration.SupplierSelectionSupplierColumns));
			GenerateColumns(configuration, nameof(Configuration.TransportUserControlProcessColumns));
			GenerateColumns(configuration, nameof(Configuration.TransportUserControlOrderProcessColumns));
			GenerateColumns(configuration, nameof(Configuration.ShortAbsenceProcessColumns));
			GenerateColumns(configuration, nameof(Configuration.LinkedOrderPositionColumns));
			GenerateColumns(configuration, nameof(Configuration.LinkedSourcePositionColumns));
			GenerateColumns(configuration, nameof(Configuration.VenueColumns));
			GenerateColumns(configuration, nameof(Configuration.ProjectFeeScaleColumns));
			GenerateColumns(configuration, nameof(Configuration.SubGroupTemplateColumns));
			GenerateColumns(configuration, nameof(Configuration.CycleProcessColumns));
			GenerateColumns(configuration, nameof(Configuration.KickbackProfitshareColumns));
			GenerateColumns(configuration, nameof(Configuration.PersonVehicleColumns));
			// ExaminationDateGroupColumns and ExaminationDateColumns are each passed by their own
			// name.
			GenerateColumns(configuration, nameof(Configuration.ExaminationDateGroupColumns));                                          
			GenerateColumns(configuration, nameof(Configuration.ExaminationDateColumns));
			GenerateColumns(configuration, nameof(Configuration.CrewPositionAssignmentColumns));
			GenerateColumns(configuration, nameof(Configuration.TransportPositionAssignmentColumns));
			GenerateColumns(configuration, nameof(Configuration.CancellationReasonColumns));
			GenerateColumns(configuration, nameof(Configuration.CompetitorColumns));
			GenerateColumns(configuration, nameof(Configuration.CompetitorProcessColumns));
			GenerateColumns(configuration, nameof(Configuration.MailAccountColumns));
			GenerateColumns(configuration, nameof(Configuration.MailColumns));
			GenerateColumns(configuration, nameof(Configuration.DunningColumns));
			GenerateColumns(configuration, nameof(Configuration.DeviceMovementDeliveryNotePreviewColumns));
			GenerateColumns(configuration, nameof(Configuration.DownPaymentColumns));
			GenerateColumns(configuration, nameof(Configuration.DatanormColumns));
			GenerateColumns(configuration, nameof(Configuration.SmtpColumns));
			GenerateColumns(configuration, nameof(Configuration.PdfExportHelperColumns));
			GenerateColumns(configuration, nameof(Configuration.ArticleSelectionGroupColumns));
			GenerateColumns(configuration, nameof(Configuration.ArticleSelectionGroupArticleSummaryColumns));
			// LegalFormColumns already went through an explicit block above. This call runs after
			// that block has stored and translated it, so whatever GenerateColumns does is applied
			// on top of that result.
			GenerateColumns(configuration, nameof(Configuration.LegalFormColumns));
			GenerateColumns(configuration, nameof(Configuration.SelectableProcessColumns));
			GenerateColumns(configuration, nameof(Configuration.ArticleSummaryClientOverrideColumns));
			// The billing basket lists (basket, billing position, additional basket position and
			// basket position) are each named separately.
			GenerateColumns(configuration, nameof(Configuration.BillingBasketColumns));
			GenerateColumns(configuration, nameof(Configuration.BillingPositionColumns));
			GenerateColumns(configuration, nameof(Configuration.AdditionalBillingBasketPositionColumns));
			GenerateColumns(configuration, nameof(Configuration.BillingBasketPositionColumns));
			GenerateColumns(configuration, nameof(Configuration.ArticleScanCodeColumns));
			GenerateColumns(configuration, nameof(Configuration.BarcodeArticleChooseHandlerColumns));
			GenerateColumns(configuration, nameof(Configuration.ClientArticleGroupColumns));
			GenerateColumns(configuration, nameof(Configuration.ContainerChildViewModelColumns));
			GenerateColumns(configuration, nameof(Configuration.AdministratePersonUserColumns));
			GenerateColumns(configuration, nameof(Configuration.ArticleReceiptReturnDefectArticleColumns));
			GenerateColumns(configuration, nameof(Configuration.TurnoverGroupColumns));
			GenerateColumns(configuration, nameof(Configuration.CockpitArticleColumns));
			GenerateColumns(configuration, nameof(Configuration.NoticeCategoriesColumns));
			GenerateColumns(configuration, nameof(Configuration.ReminderCategoriesColumns));
			GenerateColumns(configuration, nameof(Configuration.PrintServerColumns));
			// The working time model and time tracking preset lists are each named separately.
			GenerateColumns(configuration, nameof(Configuration.WorkingTimeModelTemplateColumns));
			GenerateColumns(configuration, nameof(Configuration.WorkingDayColumns));
			GenerateColumns(configuration, nameof(Configuration.TimeTrackingPresetColumns));
			GenerateColumns(configuration, nameof(Configuration.SecurityDepositRateColumns));
			GenerateColumns(configuration, nameof(Configuration.TimeTrackingPresetTemplateColumns));
			GenerateColumns(configuration, nameof(Configuration.TimeTrackingPresetTemplatePresetColumns));
			// BelvidorConnectionColumns is the final property handled before the method returns.
			GenerateColumns(configuration, nameof(Configuration.BelvidorConnectionColumns));

		}

	}


}
