/*
 * Defines the fixed set of process report kinds as static instances, each with a string code, a
 * numeric value, a sort order, and a translated display name plus a group digit. GetTypes builds
 * the list of offered kinds once and caches it, adding two kinds only when specific settings are
 * on at that moment, then returns the list sorted by Order. Both GetType overloads scan that list,
 * by number or by code, and return null when nothing matches. Display names are translated through
 * DataCollection.CurrentInstance when the type is first initialized, so that instance and its
 * configuration must be ready by then.
 */
using IxriNo.DataWarehouse.Models.Config;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Models.Enum
{
    /// <summary>
    /// A NumericValue identifies an entry and has no relation to its Order or its position. For
    /// example, ConfirmationsRentalStartsNextDay has NumericValue 29 but Order 101.
    /// </summary>
    public class ProcessReportType : TranslatableEnum
    {
        #region Public Static Field Declaration

        /// <summary>
        /// These string codes are what the Value property returns and what GetType(configuration,
        /// string) compares against. Each entry's code equals the constant whose name matches it,
        /// so a code can be passed around without holding the instance.
        /// </summary>
        public const string UNDEFINED = "UNDEFINED";

        public const string OFFERS_CONFIRMATIONS = "OFFERS_CONFIRMATIONS";
        public const string CONFIRMATIONS_RENTAL_STARTS_NEXT_DAY = "CONFIRMATIONS_RENTAL_STARTS_NEXT_DAY";
        public const string CONFIRMATIONS_RENTAL_STARTS_WITHIN_5_DAYS = "CONFIRMATIONS_RENTAL_STARTS_WITHIN_5_DAYS";
        public const string CONFIRMATIONS_RENTAL_END_WITHIN_5_DAYS = "CONFIRMATIONS_RENTAL_END_WITHIN_5_DAYS";
        public const string CONFIRMATIONS_RENTAL_STARTS_WITHIN_10_DAYS = "CONFIRMATIONS_RENTAL_STARTS_WITHIN_10_DAYS";
        public const string CONFIRMATIONS_NON_RETURNED_RENTAL_ARTICLES = "CONFIRMATIONS_NON_RETURNED_RENTAL_ARTICLES";
        public const string CONFIRMATIONS_NO_DELIVERYNOTE = "CONFIRMATIONS_NO_DELIVERYNOTE";
        public const string CONFIRMATIONS_UNPLANNED_ARTICLES = "CONFIRMATIONS_UNPLANNED_ARTICLES";
        public const string CONFIRMATIONS_UNPLANNED_TRANSPORTS = "CONFIRMATIONS_UNPLANNED_TRANSPORTS";
        public const string CONFIRMATIONS_UNPLANNED_CREW = "CONFIRMATIONS_UNPLANNED_CREW";
        public const string CONFIRMATIONS_NO_INVOICE = "CONFIRMATIONS_NO_INVOICE";
        public const string CONFIRMATIONS_WITH_DELIVERYNOTES_NO_INVOICE = "CONFIRMATIONS_WITH_DELIVERYNOTES_NO_INVOICE";
        public const string CONFIRMATIONS_COMPLETED_DELIVERY_NOTE_CHECK_NO_INVOICE = "CONFIRMATIONS_COMPLETED_DELIVERY_NOTE_CHECK_NO_INVOICE";
        public const string CONFIRMATIONS_WITH_PAUSED_AUTOMATIC_PARTIAL_RUNTIME_INVOICE_GENERATION = "CONFIRMATIONS_WITH_PAUSED_AUTOMATIC_PARTIAL_RUNTIME_INVOICE_GENERATION";
        public const string OPEN_CLAIM = "OPEN_CLAIM";
        public const string OPEN_CLAIM_DUE = "OPEN_CLAIM_DUE";
        public const string INVOICES_NO_SEPA = "INVOICES_NO_SEPA";
        public const string PREPAYED_INVOICE = "PREPAYED_INVOICE";

        public const string ORDERS_WITHOUT_ORDER_CONFIRMATION = "ORDERS_WITHOUT_ORDER_CONFIRMATION";
        public const string ORDERS_WITHOUT_INCOMINGINVOICE = "ORDERS_WITHOUT_INCOMINGINVOICE";
        public const string OPEN_LIABILITIES_APPROVED = "OPEN_LIABILITIES_APPROVED";
        public const string OPEN_LIABILITIES_NOT_APPROVED = "OPEN_LIABILITIES_NOT_APPROVED";
        public const string OPEN_LIABILITIES_DUE = "OPEN_LIABILITIES_DUE";

        public const string RELEASED_FOR_FA_EXPORT = "RELEASED_FOR_FA_EXPORT";
        public const string RELEASED_FOR_INVOICE = "RELEASED_FOR_INVOICE";
        public const string NOT_RELEASED_FOR_INVOICE = "NOT_RELEASED_FOR_INVOICE";
        public const string NOT_RELEASED_FOR_FA_EXPORT = "NOT_RELEASED_FOR_FA_EXPORT";
        public const string LIQUIDITY_FORECAST = "LIQUIDITY_FORECAST";

        public const string CYCLE_TEMPLATES = "CYCLE_TEMPLATES";

        public const string INTERCOPMANY = "INTERCOPMANY";

        public const string NOT_EXPORTED = "NOT_EXPORTED";
        #endregion Public Static Field Declaration

        /// <summary>
        /// Holds the offered kinds. It stays null until the first GetTypes call, and after that it
        /// is read back instead of rebuilt.
        /// </summary>
        private static List<ProcessReportType> _types;

        #region Private Field Declaration

        /// <summary>
        /// Set only through the object initializers inside this class; outside code reads it
        /// through Value.
        /// </summary>
        private string _value;

        #endregion Private Field Declaration

        /// <summary>
        /// Returns the offered kinds in ascending Order. The list is filled only while _types is
        /// null, so the two settings below are read on the first call alone; turning a setting on
        /// or off later does not add or drop an entry from the returned list.
        /// </summary>
        public static List<ProcessReportType> GetTypes(Configuration configuration)
        {
            if (_types == null)
            {
                // Undefined is guaranteed to be non-null here. Static field initializers run
                // before any static method of the type can execute, so every instance added below
                // already exists.
                _types = new List<ProcessReportType>();

                _types.Add(Undefined);

                _types.Add(OffersConfirmations);
                _types.Add(ConfirmationsRentalStartsNextDay);
                _types.Add(ConfirmationsRentalStartsWithin5Days);
                _types.Add(ConfirmationsRentalEndWithin5Days);
                _types.Add(ConfirmationsRentalStartsWithin10Days);
                _types.Add(ConfirmationsNonReturnedRentalArticles);
                _types.Add(ConfirmationsNoDeliveryNote);            
                _types.Add(ConfirmationsUnplannedArticles);
                _types.Add(ConfirmationsUnplannedTransports);
                _types.Add(ConfirmationsUnplannedCrew);            
                _types.Add(ConfirmationsNoInvoice);
                _types.Add(ConfirmationsWithDeliveryNotesNoInvoices);

                // ConfirmationsCompletedConfirmationCheckNoInvoice is offered only when this
                // setting is on at build time. With it off, neither GetType overload can find it,
                // whether by 22 or by its code.
                if (DataCollection.CurrentInstance.IxriNoSettings.AllowDeliveryNotesWithoutAssigningDevices)
                {
                    _types.Add(ConfirmationsCompletedConfirmationCheckNoInvoice);
                }

                _types.Add(ConfirmationsWithPausedAutomaticPartialRuntimeInvoiceGeneration);
                _types.Add(OpenClaim);
                _types.Add(OpenClaimDue);
                _types.Add(InvoicesNoSEPA);
                _types.Add(PrepayedInvoice);

                _types.Add(OrdersWithoutOrderConfirmation);
                _types.Add(OrdersWithoutIncomingInvoice);
                _types.Add(OpenLiabilitiesApproved);
                _types.Add(OpenLiabilitiesNotApproved);
                _types.Add(OpenLiabilitiesDue);

                _types.Add(ReleasedForFAExport);
                _types.Add(ReleasedForInvoice);
                _types.Add(NotReleasedForInvoice);
                _types.Add(NotReleasedForFAExport);
                _types.Add(LiquiditiyForecast);
                _types.Add(CycleTemplates);

                // Intercompany is likewise offered only when this setting is on at build time.
                // Otherwise GetType(configuration, 28) returns null.
                if (DataCollection.CurrentInstance.IxriNoSettings.ActivateClientOrder)
                {
                    _types.Add(Intercompany);
                }

                _types.Add(NotExported);
            }

            // This runs on every call, not just the first, and stores a new sorted list back into
            // _types each time, so two calls hand out different list objects with the same
            // contents. OrderBy is stable, and the entries are already added in rising Order (0,
            // 100 to 106, 200 to 202, 300 to 307, 400 to 404, 500 to 504, 600, 601, 700), so the
            // sort leaves the sequence as built.
            _types = _types.OrderBy(t => t.Order).ToList();

            return _types;
        }

        /// <summary>
        /// Finds an offered kind by NumericValue with a linear scan of the list from GetTypes,
        /// stopping at the first match. Only offered kinds are searched, so a value belonging to a
        /// kind left out by the settings returns null, just like a number no kind uses. For
        /// example, 31 gives LiquiditiyForecast and 99 gives null.
        /// </summary>
        public static ProcessReportType GetType(Configuration configuration, int numericValue)
        {
            ProcessReportType result = null;

            var types = GetTypes(configuration);
            for (int i = 0; i < types.Count; i++)
            {
                if (types[i].NumericValue == numericValue)
                {
                    result = types[i];
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Finds an offered kind by its string code with a linear scan. The == comparison on
        /// strings is ordinal and case-sensitive, so "OPEN_CLAIM" returns OpenClaim while
        /// "open_claim", null or an unknown code returns null.
        /// </summary>
        public static ProcessReportType GetType(Configuration configuration, string value)
        {
            ProcessReportType result = null;

            var types = GetTypes(configuration);
            for (int i = 0; i < types.Count; i++)
            {
                if (types[i].Value == value)
                {
                    result = types[i];
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// The constructor is private, so new instances can be created only inside this class,
        /// which is where the static fields below create every one of them.
        /// </summary>
        private ProcessReportType()
        { }

        public string Value
        {
            get
            {
                return this._value;
            }
        }

        /// <summary>
        /// This value only sets the sort position in GetTypes. Its hundreds digit matches the
        /// entry's DisplayNameAddition; for example, Order 303 sits in group "3". A new entry
        /// should take a free Order inside its group's hundred so it sorts beside its group.
        /// </summary>
        public int Order { get; private set; }

        /// <summary>
        /// The display text comes from the translation key NoFilterSelected rather than from a key
        /// named after the entry. This is the only entry without a DisplayNameAddition.
        /// </summary>
        public static ProcessReportType Undefined = new ProcessReportType()
        {
            _value = UNDEFINED,
            NumericValue = 0,
            Order = 0,
            DisplayName = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("NoFilterSelected"),
        };

        /// <summary>
        /// Every DisplayName is fetched once, when the type is initialized, so the text stays in
        /// whatever language the translation collection held at that moment.
        /// </summary>
        public static ProcessReportType OffersConfirmations = new ProcessReportType()
        {
            _value = OFFERS_CONFIRMATIONS,
            NumericValue = 1,
            Order = 100,
            DisplayName = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("OffersAndConfirmations"),
            DisplayNameAddition = "1",
        };

        /// <summary>
        /// NumericValue 29 is not in sequence with its neighbors (5, 6, 30). Values are fixed
        /// identifiers, so an existing one must not be changed when entries are reordered; only
        /// Order moves.
        /// </summary>
        public static ProcessReportType ConfirmationsRentalStartsNextDay = new ProcessReportType()
        {
            _value = CONFIRMATIONS_RENTAL_STARTS_NEXT_DAY,
            NumericValue = 29,
            Order = 101,
            DisplayName = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ConfirmationsRentalStartsNextDay"),
            DisplayNameAddition = "1",
        };

        public static ProcessReportType ConfirmationsRentalStartsWithin5Days = new ProcessReportType()
        {
            _value = CONFIRMATIONS_RENTAL_STARTS_WITHIN_5_DAYS,
            NumericValue = 5,
            Order = 102,
            DisplayName = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ConfirmationsRentalStartsWithin5Days"),
            DisplayNameAddition = "1",
        };

        public static ProcessReportType ConfirmationsRentalEndWithin5Days = new ProcessReportType()
        {
            _value = CONFIRMATIONS_RENTAL_END_WITHIN_5_DAYS,
            NumericValue = 6,
            Order = 103,
            DisplayName = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ConfirmationsRentalEndWithin5Days"),
            DisplayNameAddition = "1",
        };

        public static ProcessReportType ConfirmationsRentalStartsWithin10Days = new ProcessReportType()
        {
            _value = CONFIRMATIONS_RENTAL_STARTS_WITHIN_10_DAYS,
            NumericValue = 30,
            Order = 104,
            DisplayName = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ConfirmationsRentalStartsWithin10Days"),
            DisplayNameAddition = "1",
        };

        public static ProcessReportType ConfirmationsNonReturnedRentalArticles = new ProcessReportType()
        {
            _value = CONFIRMATIONS_NON_RETURNED_RENTAL_ARTICLES,
            NumericValue = 3,
            Order = 105,
            DisplayName = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ConfirmationsNonReturnedRentalArticles"),
            DisplayNameAddition = "1",
        };

        public static ProcessReportType ConfirmationsNoDeliveryNote = new ProcessReportType()
        {
            _value = CONFIRMATIONS_NO_DELIVERYNOTE,
            NumericValue = 21,
            Order = 106,
            DisplayName = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ConfirmationsNoDeliveryNote"),
            DisplayNameAddition = "1",
        };

        public static ProcessReportType ConfirmationsUnplannedArticles = new ProcessReportType()
        {
            _value = CONFIRMATIONS_UNPLANNED_ARTICLES,
            NumericValue = 14,
            Order = 200,
            DisplayName = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ConfirmationsUnplannedArticles"),
            DisplayNameAddition = "2",
        };

        public static ProcessReportType ConfirmationsUnplannedTransports = new ProcessReportType()
        {
            _value = CONFIRMATIONS_UNPLANNED_TRANSPORTS,
            NumericValue = 15,
            Order = 201,
            DisplayName = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ConfirmationsUnplannedTransports"),
            DisplayNameAddition = "2",
        };

        public static ProcessReportType ConfirmationsUnplannedCrew = new ProcessReportType()
        {
            _value = CONFIRMATIONS_UNPLANNED_CREW,
            NumericValue = 13,
            Order = 202,
            DisplayName = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ConfirmationsUnplannedCrew"),
            DisplayNameAddition = "2",
        };

        public static ProcessReportType ConfirmationsNoInvoice = new ProcessReportType()
        {
            _value = CONFIRMATIONS_NO_INVOICE,
            NumericValue = 4,
            Order = 300,
            DisplayName = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ConfirmationsNoInvoice"),
            DisplayNameAddition = "3",
        };

        public static ProcessReportType ConfirmationsWithDeliveryNotesNoInvoices = new ProcessReportType()
        {
            _value = CONFIRMATIONS_WITH_DELIVERYNOTES_NO_INVOICE,
            NumericValue = 26,
            Order = 301,
            DisplayName = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ConfirmationsWithDeliveryNotesNoInvoices"),
            DisplayNameAddition = "3",
        };

        /// <summary>
        /// The field name differs from its code,
        /// CONFIRMATIONS_COMPLETED_DELIVERY_NOTE_CHECK_NO_INVOICE, and from its translation key,
        /// ConfirmationsCompletedDeliveryNoteCheckNoInvoice. A lookup by string must use the code.
        /// Whether this entry is offered depends on the setting checked in GetTypes.
        /// </summary>
        public static ProcessReportType ConfirmationsCompletedConfirmationCheckNoInvoice = new ProcessReportType()
        {
            _value = CONFIRMATIONS_COMPLETED_DELIVERY_NOTE_CHECK_NO_INVOICE,
            NumericValue = 22,
            Order = 302,
            DisplayName = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ConfirmationsCompletedDeliveryNoteCheckNoInvoice"),
            DisplayNameAddition = "3",
        };

        public static ProcessReportType ConfirmationsWithPausedAutomaticPartialRuntimeInvoiceGeneration = new ProcessReportType()
        {
            _value = CONFIRMATIONS_WITH_PAUSED_AUTOMATIC_PARTIAL_RUNTIME_INVOICE_GENERATION,
            NumericValue = 27,
            Order = 303,
            DisplayName = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ConfirmationsWithPausedAutomaticPartialRuntimeInvoiceGeneration"),
            DisplayNameAddition = "3",
        };

        /// <summary>
        /// OpenClaim keeps NumericValue 2 but sorts at 304, after the confirmation reports in group
        /// "3".
        /// </summary>
        public static ProcessReportType OpenClaim = new ProcessReportType()
        {
            _value = OPEN_CLAIM,
            NumericValue = 2,
            Order = 304,
            DisplayName = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("OpenClaim"),
            DisplayNameAddition = "3",
        };

        public static ProcessReportType OpenClaimDue = new ProcessReportType()
        {
            _value = OPEN_CLAIM_DUE,
            NumericValue = 10,
            Order = 305,
            DisplayName = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("OpenClaimDue"),
            DisplayNameAddition = "3",
        };

        public static ProcessReportType InvoicesNoSEPA = new ProcessReportType()
        {
            _value = INVOICES_NO_SEPA,
            NumericValue = 24,
            Order = 306,
            DisplayName = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InvoicesNoSEPA"),
            DisplayNameAddition = "3",
        };

        public static ProcessReportType PrepayedInvoice = new ProcessReportType()
        {
            _value = PREPAYED_INVOICE,
            NumericValue = 20,
            Order = 307,
            DisplayName = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("PrepayedInvoice"),
            DisplayNameAddition = "3",
        };

        public static ProcessReportType OrdersWithoutOrderConfirmation = new ProcessReportType()
        {
            _value = ORDERS_WITHOUT_ORDER_CONFIRMATION,
            NumericValue = 7,
            Order = 400,
            DisplayName = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("OrdersWithoutOrderConfirmation"),
            DisplayNameAddition = "4",
        };

        public static ProcessReportType OrdersWithoutIncomingInvoice = new ProcessReportType()
        {
            _value = ORDERS_WITHOUT_INCOMINGINVOICE,
            NumericValue = 12,
            Order = 401,
            DisplayName = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("OrdersWithoutIncomingInvoice"),
            DisplayNameAddition = "4",
        };

        public static ProcessReportType OpenLiabilitiesApproved = new ProcessReportType()
        {
            _value = OPEN_LIABILITIES_APPROVED,
            NumericValue = 8,
            Order = 402,
            DisplayName = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("OpenLiabilitiesApproved"),
            DisplayNameAddition = "4",
        };

        public static ProcessReportType OpenLiabilitiesNotApproved = new ProcessReportType()
        {
            _value = OPEN_LIABILITIES_NOT_APPROVED,
            NumericValue = 9,
            Order = 403,
            DisplayName = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("OpenLiabilitiesNotApproved"),
            DisplayNameAddition = "4",
        };

        public static ProcessReportType OpenLiabilitiesDue = new ProcessReportType()
        {
            _value = OPEN_LIABILITIES_DUE,
            NumericValue = 11,
            Order = 404,
                DisplayName = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("OpenLiabilitiesDue"),
            DisplayNameAddition = "4",
        };

        public static ProcessReportType ReleasedForFAExport = new ProcessReportType()
        {
            _value = RELEASED_FOR_FA_EXPORT,
            NumericValue = 16,
            Order = 500,
            DisplayName = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ReleasedForFAExport"),
            DisplayNameAddition = "5",
        };

        public static ProcessReportType ReleasedForInvoice = new ProcessReportType()
        {
            _value = RELEASED_FOR_INVOICE,
            NumericValue = 17,
            Order = 501,
            DisplayName = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ReleasedForInvoice"),
            DisplayNameAddition = "5",
        };

        public static ProcessReportType NotReleasedForInvoice = new ProcessReportType()
        {
            _value = NOT_RELEASED_FOR_INVOICE,
            NumericValue = 18,
            Order = 502,
            DisplayName = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("NotReleasedForInvoice"),
            DisplayNameAddition = "5",
        };

        public static ProcessReportType NotReleasedForFAExport = new ProcessReportType()
        {
            _value = NOT_RELEASED_FOR_FA_EXPORT,
            NumericValue = 19,
            Order = 503,
            DisplayName = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("NotReleasedForFAExport"),
            DisplayNameAddition = "5",
        };

        /// <summary>
        /// The code constant and the translation key are spelled LIQUIDITY_FORECAST and
        /// LiquidityForecast, which differ from the field name; GetType by string matches only the
        /// code.
        /// </summary>
        public static ProcessReportType LiquiditiyForecast = new ProcessReportType()
        {
            _value = LIQUIDITY_FORECAST,
            NumericValue = 31,
            Order = 504,
            DisplayName = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("LiquidityForecast"),
            DisplayNameAddition = "5",
        };

        public static ProcessReportType CycleTemplates = new ProcessReportType()
        {
            _value = CYCLE_TEMPLATES,
            NumericValue = 23,
            Order = 600,
            DisplayName = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("CycleTemplates"),
            DisplayNameAddition = "6",
        };

        /// <summary>
        /// Its code is the constant INTERCOPMANY as written, so GetType(configuration,
        /// "INTERCOPMANY") finds this entry, provided it was offered at build time.
        /// </summary>
        public static ProcessReportType Intercompany = new ProcessReportType()
        {
            _value = INTERCOPMANY,
            NumericValue = 28,
            Order = 601,
            DisplayName = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("Intercompany"),
            DisplayNameAddition = "6",
        };

        /// <summary>
        /// With Order 700, the highest, this entry always sorts last among offered kinds. It is
        /// added unconditionally, after the optional Intercompany.
        /// </summary>
        public static ProcessReportType NotExported = new ProcessReportType()
        {
            _value = NOT_EXPORTED,
            NumericValue = 25,
            Order = 700,
            DisplayName = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("NotExported"),
            DisplayNameAddition = "7",
        };
    }
}
