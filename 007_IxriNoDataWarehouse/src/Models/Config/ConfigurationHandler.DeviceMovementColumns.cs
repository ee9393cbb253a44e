/*
 * Builds the default grid column layouts that ConfigurationHandler hands out, with one private
 * static factory per list: device movements, positions, mail and SMTP accounts, clients, tours,
 * down payments and several smaller lookups. Each factory describes its columns as
 * GridColumnRepresentative entries made from a bound property path, a translation code, either a
 * format string or a flag, and usually an int taken from Settings.ColumnRepresentative. Most
 * factories construct a new list and new column objects on every call and share no state. Two
 * reuse other factories instead: one returns the process layout as it comes, and one copies the
 * article summary layout into a list of its own.
 */
using System;
using System.Collections.Generic;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Models.Config
{
    /// <summary>
    /// Handles everything that has something to to do with the main configuration.
    /// Reading/Saving the Configuration.
    /// Adding/Removing application structures like new Xmpp Server, new Mail Account, etc.
    /// </summary>
    public partial class ConfigurationHandler
    {
        /// <summary>
        /// Default columns for the detailed stock movement list. This variant is the only movement
        /// layout with the Person columns, IsStocktaking and ScannerFileIdentification. It also
        /// gives RegulateDeviceStock the Represent setting, where the other movement layouts use
        /// Standard. Every call builds a new list and new column objects, so a caller may change
        /// the result freely.
        /// </summary>
        private static List<GridColumnRepresentative> GetDeviceMovementColumnsDetailed(string dateFormat, string shortDateFormat, string numberFormat)
        {
            // The third argument picks the constructor overload. A string such as shortDateFormat
            // reaches the format overload, while true or false reaches the flag overload, so
            // BookingDate, Created and Changed are the only formatted entries of the 26;
            // dateFormat and numberFormat are not used. Each setting is an enum member cast to int
            // because these overloads take an int, so the compiler does not check that a number
            // belongs to Settings.ColumnRepresentative. ScannerFileIdentification, the last entry,
            // uses the three-argument constructor and passes no setting, so it keeps whatever that
            // constructor assigns.
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("BookingDate", "GridBookingDate", shortDateFormat, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("Amount", "GridAmount", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("AmountVL", "GridAmountVL", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("ReleaseGroup", "GridReleaseGroup", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("SerialNumber", "GridSerialNumber", false, true, (int)Settings.ColumnRepresentative.RepresentOptional),
                new GridColumnRepresentative("IsDummySerial", "Dummy", true, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("ArticleWhereIs", "GridWhereIs", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("ArticleWhereIsProcess.IdentifierAndEventName", "GridWhereIsProcess", false, false, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("ArticleLastAssignedProcess.IdentifierAndEventName", "GridLastAssignedProcess", false, false, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("Person", "GridPerson", false, false, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("Person.CustomerNumber", "GridCustomerNumber", false, false, (int)Settings.ColumnRepresentative.RepresentOptional),
                new GridColumnRepresentative("ArticleGroup", "GridArticleGroup", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("ArticleSummary", "GridArticle", false, true, (int)Settings.ColumnRepresentative.RepresentOptional),
                new GridColumnRepresentative("Article.IsArchived", "GridIsArchived", true, true, (int)Settings.ColumnRepresentative.RepresentOptional),
                new GridColumnRepresentative("Process", "GridProcess", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("Process.Identifier", "GridIdentifier", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("IsPlausible", "GridIsPlausible", true, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("BookingVariation", "GridBookingVariation", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("PersonReturner", "GridPersonReturner", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("PersonReturner.CustomerNumber", "GridPersonReturnerCustomerNumber", false, true, (int)Settings.ColumnRepresentative.RepresentOptional),
                new GridColumnRepresentative("RegulateDeviceStock", "GridRegulateDeviceStock", true, true, (int)Settings.ColumnRepresentative.Represent),
                new GridColumnRepresentative("Commentary", "GridComment", false, true, (int)Settings.ColumnRepresentative.RepresentOptional),
                new GridColumnRepresentative("IsStocktaking", "GridInventory", true, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("Created", "GridCreated", shortDateFormat, false, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("Changed", "GridChanged", shortDateFormat, false, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("ScannerFileIdentification", "GridScannerFileIdentification", false)
            };
        }

        /// <summary>
        /// Same layout as GetDeviceMovementColumnsDetailed, minus Person, Person.CustomerNumber,
        /// IsStocktaking and ScannerFileIdentification. Here RegulateDeviceStock uses Standard.
        /// Keep entries that the two lists share in step when one of them changes.
        /// </summary>
        private static List<GridColumnRepresentative> GetDeviceMovementColumnsDetailedPerson(string dateFormat, string shortDateFormat, string numberFormat)
        {
            // The list has 22 entries, in the same order as the detailed list once its four extra
            // entries are taken out. Indexes 0 to 8 match in both lists, but they differ from
            // index 9 on: there Person sits at index 9 and ArticleGroup at 11, while here
            // ArticleGroup is at index 9. As in the detailed list, only BookingDate, Created and
            // Changed receive a format, shortDateFormat, while dateFormat and numberFormat are
            // unused.
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("BookingDate", "GridBookingDate", shortDateFormat, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("Amount", "GridAmount", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("AmountVL", "GridAmountVL", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("ReleaseGroup", "GridReleaseGroup", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("SerialNumber", "GridSerialNumber", false, true, (int)Settings.ColumnRepresentative.RepresentOptional),
                new GridColumnRepresentative("IsDummySerial", "Dummy", true, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("ArticleWhereIs", "GridWhereIs", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("ArticleWhereIsProcess.IdentifierAndEventName", "GridWhereIsProcess", false, false, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("ArticleLastAssignedProcess.IdentifierAndEventName", "GridLastAssignedProcess", false, false, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("ArticleGroup", "GridArticleGroup", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("ArticleSummary", "GridArticle", false, true, (int)Settings.ColumnRepresentative.RepresentOptional),
                new GridColumnRepresentative("Article.IsArchived", "GridIsArchived", true, true, (int)Settings.ColumnRepresentative.RepresentOptional),
                new GridColumnRepresentative("Process", "GridProcess", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("Process.Identifier", "GridIdentifier", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("IsPlausible", "GridIsPlausible", true, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("BookingVariation", "GridBookingVariation", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("PersonReturner", "GridPersonReturner", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("PersonReturner.CustomerNumber", "GridPersonReturnerCustomerNumber", false, true, (int)Settings.ColumnRepresentative.RepresentOptional),
                new GridColumnRepresentative("RegulateDeviceStock", "GridRegulateDeviceStock", true, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("Commentary", "GridComment", false, true, (int)Settings.ColumnRepresentative.RepresentOptional),
                new GridColumnRepresentative("Created", "GridCreated", shortDateFormat, false, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("Changed", "GridChanged", shortDateFormat, false, (int)Settings.ColumnRepresentative.Standard)
            };
        }

        /// <summary>
        /// Extends the detailed movement layout with RentFreeUntil, RentChargedUntil, ReleasedDate,
        /// CreatedBy and LastModifiedBy. Unlike the other movement layouts, Created and Changed use
        /// the full dateFormat rather than shortDateFormat, and Created uses the translation code
        /// GridDateCreated instead of GridCreated.
        /// </summary>
        private static List<GridColumnRepresentative> GetDeviceMovementColumnsSuperDetailed(string dateFormat, string shortDateFormat, string numberFormat)
        {
            // The list has 27 entries: the 22 entries of GetDeviceMovementColumnsDetailedPerson,
            // with RentFreeUntil, RentChargedUntil and ReleasedDate inserted at indexes 4 to 6
            // after ReleaseGroup, and CreatedBy and LastModifiedBy added at the end. There are no
            // Person, Person.CustomerNumber or IsStocktaking entries. The three inserted dates
            // take shortDateFormat, so dateFormat reaches only Created and Changed, and
            // numberFormat is unused. All three parameters are strings, so a caller that swaps
            // dateFormat and shortDateFormat still compiles and only swaps the formats of the two
            // date groups.
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("BookingDate", "GridBookingDate", shortDateFormat, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("Amount", "GridAmount", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("AmountVL", "GridAmountVL", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("ReleaseGroup", "GridReleaseGroup", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("RentFreeUntil", "GridRentFreeUntil", shortDateFormat, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("RentChargedUntil", "GridRentChargedUntil", shortDateFormat, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("ReleasedDate", "GridReleasedDate", shortDateFormat, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("SerialNumber", "GridSerialNumber", false, true, (int)Settings.ColumnRepresentative.RepresentOptional),
                new GridColumnRepresentative("IsDummySerial", "Dummy", true, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("ArticleWhereIs", "GridWhereIs", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("ArticleWhereIsProcess.IdentifierAndEventName", "GridWhereIsProcess", false, false, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("ArticleLastAssignedProcess.IdentifierAndEventName", "GridLastAssignedProcess", false, false, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("ArticleGroup", "GridArticleGroup", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("ArticleSummary", "GridArticle", false, true, (int)Settings.ColumnRepresentative.RepresentOptional),
                new GridColumnRepresentative("Article.IsArchived", "GridIsArchived", true, true, (int)Settings.ColumnRepresentative.RepresentOptional),
                new GridColumnRepresentative("Process", "GridProcess", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("Process.Identifier", "GridIdentifier", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("IsPlausible", "GridIsPlausible", true, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("BookingVariation", "GridBookingVariation", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("PersonReturner", "GridPersonReturner", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("PersonReturner.CustomerNumber", "GridPersonReturnerCustomerNumber", false, true, (int)Settings.ColumnRepresentative.RepresentOptional),
                new GridColumnRepresentative("RegulateDeviceStock", "GridRegulateDeviceStock", true, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("Commentary", "GridComment", false, true, (int)Settings.ColumnRepresentative.RepresentOptional),
                new GridColumnRepresentative("Created", "GridDateCreated", dateFormat, false, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("Changed", "GridChanged", dateFormat, false, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("CreatedBy", "GridCreatedBy", false, false, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("LastModifiedBy", "GridLastModifiedBy", false, false, (int)Settings.ColumnRepresentative.Standard)
            };
        }

        /// <summary>
        /// Balance view with only three columns: release group, amount and person. None of the date
        /// or number formats passed in are used.
        /// </summary>
        private static List<GridColumnRepresentative> GetDeviceMovementColumnsBalance(string dateFormat, string shortDateFormat, string numberFormat)
        {
            // The order here is ReleaseGroup, Amount, Person. In the movement lists Amount comes
            // before ReleaseGroup. Person passes false as its fourth argument, the same as in the
            // detailed list, and all three entries use Standard.
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("ReleaseGroup", "GridReleaseGroup", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("Amount", "GridAmount", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("Person", "GridPerson", false, false, (int)Settings.ColumnRepresentative.Standard)
            };
        }

        /// <summary>
        /// History layout. Person comes right after the amounts here, and the process identifier,
        /// where-is and article group columns are left out.
        /// </summary>
        private static List<GridColumnRepresentative> GetDeviceMovementColumnsHistory(string dateFormat, string shortDateFormat, string numberFormat)
        {
            // The list has 17 entries. ReleaseGroup, IsPlausible and both IdentifierAndEventName
            // process columns are absent as well. Person and Person.CustomerNumber pass true as
            // the fourth argument, where the detailed and balance lists pass false for Person.
            // SerialNumber, ArticleSummary and Article.IsArchived follow the person entries, and
            // BookingVariation comes after PersonReturner and its customer number, not before them
            // as in the detailed list. Only shortDateFormat is applied, to BookingDate, Created
            // and Changed.
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("BookingDate", "GridBookingDate", shortDateFormat, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("Amount", "GridAmount", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("AmountVL", "GridAmountVL", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("Person", "GridPerson", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("Person.CustomerNumber", "GridCustomerNumber", false, true, (int)Settings.ColumnRepresentative.RepresentOptional),
                new GridColumnRepresentative("SerialNumber", "GridSerialNumber", false, true, (int)Settings.ColumnRepresentative.RepresentOptional),
                new GridColumnRepresentative("ArticleSummary", "GridArticle", false, true, (int)Settings.ColumnRepresentative.RepresentOptional),
                new GridColumnRepresentative("Article.IsArchived", "GridIsArchived", true, true, (int)Settings.ColumnRepresentative.RepresentOptional),
                new GridColumnRepresentative("IsDummySerial", "Dummy", true, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("Process", "GridProcess", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("PersonReturner", "GridPersonReturner", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("PersonReturner.CustomerNumber", "GridPersonReturnerCustomerNumber", false, true, (int)Settings.ColumnRepresentative.RepresentOptional),
                new GridColumnRepresentative("BookingVariation", "GridBookingVariation", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("RegulateDeviceStock", "GridRegulateDeviceStock", true, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("Commentary", "GridComment", false, true, (int)Settings.ColumnRepresentative.RepresentOptional),
                new GridColumnRepresentative("Created", "GridCreated", shortDateFormat, false, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("Changed", "GridChanged", shortDateFormat, false, (int)Settings.ColumnRepresentative.Standard)
            };
        }

        /// <summary>
        /// Compact position list. Only the first column is a template column and is built with an
        /// object initializer. The remaining columns use the plain constructor, with numberFormat
        /// applied to price and amount.
        /// </summary>
        private static List<GridColumnRepresentative> GetMiniPositionColumns(string shortDateFormat, string numberFormat)
        {
            // The list has five entries. The template entry is built by the constructor that takes
            // a GridColumnType, a path and a translation code, and its object initializer then
            // sets the remaining properties after that constructor has run. SinglePrice,
            // ChargedAmount and Created pass a format string and one flag. TotalNetDisplayColumn
            // passes two flags and the named sortMemberPath argument, so it is sorted by
            // SubtotalDiscounted instead of its own path. None of the five entries pass a
            // Settings.ColumnRepresentative value.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "GridDescription")
                {
                    // A template column has no bound value of its own to sort by, so
                    // SortMemberPath names the row property used when this column is sorted. The
                    // "." path hands the whole position object to the template rather than a
                    // single property of it.
                    TemplateName = "DataGridTemplateColumnPositionNameDataTemplate",
                    IsVisible = true,
                    AdditionalIdentifier = "PositionNameTemplate",
                    SortMemberPath = "NameTranslated",
                    Version = 4
                },
                new GridColumnRepresentative("SinglePrice", "GridSinglePrice", numberFormat, true),
                new GridColumnRepresentative("ChargedAmount", "GridAmount", numberFormat, true),
                new GridColumnRepresentative("TotalNetDisplayColumn", "GridSubtotalFull", false, true, sortMemberPath: "SubtotalDiscounted"),
                new GridColumnRepresentative("Created", "GridCreated", shortDateFormat, true)
            };
        }

        /// <summary>
        /// Binds through Content, so each row object has to expose the position under a Content
        /// property.
        /// </summary>
        private static List<GridColumnRepresentative> GetSelectablePositionColumns(string shortDateFormat, string numberFormat)
        {
            // The list has three entries, and each path starts with Content. Name uses the short
            // constructor with a flag. SinglePrice and ChargedAmount pass numberFormat, just as
            // GetMiniPositionColumns does for the same properties. shortDateFormat is not used.
            // The trailing comma after the last entry is allowed in a C# collection initializer
            // and adds no entry.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Content.Name", "GridName", true),
                new GridColumnRepresentative("Content.SinglePrice", "GridSinglePrice", numberFormat, true),
                new GridColumnRepresentative("Content.ChargedAmount", "GridAmount", numberFormat, true),
            };
        }

        /// <summary>
        /// numberFormat is accepted but no column here uses it.
        /// </summary>
        private static List<GridColumnRepresentative> GetUNNumbersColumns(string numberFormat)
        {
            // Number uses the short constructor and passes no Settings.ColumnRepresentative value.
            // DescriptionText passes RepresentOptional through the full flag constructor. Its
            // translation code, GridDescription, is the same code the position template entry in
            // GetMiniPositionColumns uses.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Number", "GridNumber", true),
                new GridColumnRepresentative("DescriptionText", "GridDescription", false, true, (int)Settings.ColumnRepresentative.RepresentOptional)
            };
        }

        /// <summary>
        /// Debtor lookup with two entries, both built with the short path, translation code and
        /// flag constructor. numberFormat is accepted but not applied. The translation code
        /// GridCompany is shared with the Company entry of GetClientColumns, so the two headers
        /// come from one code.
        /// </summary>
        private static List<GridColumnRepresentative> GetDebtorColumns(string numberFormat)
        {
            // Both entries pass true as their flag and carry no Settings.ColumnRepresentative
            // value. AccountNumber is labelled GridDebtorNumber, so this translation code does not
            // follow the property name.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("AccountNumber", "GridDebtorNumber", true),
                new GridColumnRepresentative("CompanyFirstnameLastname", "GridCompany", true)
            };
        }

        /// <summary>
        /// Only name and type are listed, and none of the format arguments are applied.
        /// </summary>
        private static List<GridColumnRepresentative> GetCycleProcessColumns(string shortDateFormat, string dateFormat, string numberFormat)
        {
            // Two entries built with the short constructor, both passing true. The parameters come
            // as shortDateFormat, dateFormat, numberFormat, and the movement factories take the
            // first two in the reverse order. Since none are applied here, the order only matters
            // once a format is added.
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Name", "GridName", true),
                new GridColumnRepresentative("CycleProcessType", "GridType", true),
            };
        }

        /// <summary>
        /// Columns for mail accounts. ClientId, TenantId and UserAccount appear next to the plain
        /// host and port fields. The same three also appear in GetSmtpColumns.
        /// </summary>
        private static List<GridColumnRepresentative> GetMailAccountColumns(string longDateFormat, string shortDateFormat, string numberFormat)
        {
            // There are eleven entries, all Standard and all passing true as the fourth argument.
            // EnableSsl, DeleteMail and UseMicrosoftExchange pass true as the third argument, the
            // value the movement lists give to IsPlausible and IsDummySerial, while the other
            // eight pass false. Host and Port use the translation codes Host and Port, and
            // GetSmtpColumns labels the same property names with SmtpUrl and SmtpPort. None of the
            // three format strings are applied.
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Name", "GridName", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("MailAccountType", "MailAccountType", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("Host", "Host", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("Username", "GridUsername", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("Port", "Port", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("EnableSsl", "SSL", true, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("DeleteMail", "DeleteMail", true, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("UseMicrosoftExchange", "GridUseMicrosoftExchange", true, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("ClientId", "GridClientId", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("TenantId", "GridTenantId", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("UserAccount", "GridUserAccount", false, true, (int)Settings.ColumnRepresentative.Standard)
            };
        }

        /// <summary>
        /// IsRead uses the explicit CheckBoxColumn type, while DateReceived is added without a date
        /// format string.
        /// </summary>
        private static List<GridColumnRepresentative> GetMailColumns(string longDateFormat, string shortDateFormat, string numberFormat)
        {
            // There are five entries, and MailAccount is the only one passing false as the fourth
            // argument. IsRead, like Sync in GetDatanormColumns, gets no
            // Settings.ColumnRepresentative value because none is passed to the GridColumnType
            // constructor. longDateFormat, shortDateFormat and numberFormat are all unused.
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Subject", "GridSubject", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("DateReceived", "GridDate", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("From", "GridFrom", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.CheckBoxColumn,"IsRead", "GridViewed"),
                new GridColumnRepresentative("MailAccount", "MailAccount", false, false, (int)Settings.ColumnRepresentative.Standard)
            };
        }

        /// <summary>
        /// Dunning levels. The translation codes here have no Grid prefix, unlike most other lists.
        /// </summary>
        private static List<GridColumnRepresentative> GetDunningColumns(string longDateFormat, string shortDateFormat, string numberFormat)
        {
            // There are four entries, all Standard and all passing false then true.
            // ProcessingCharge and BaseRate are added without numberFormat even though it is
            // passed in, so this list gives them no number format. Name still uses GridName.
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Name", "GridName", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("InvoiceReminderType", "ReminderLevel", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("ProcessingCharge", "ProcessingCharge", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("BaseRate", "BaseRate", false, true, (int)Settings.ColumnRepresentative.Standard)
            };
        }

        /// <summary>
        /// All client columns use the Standard setting. Created and Changed are added without any
        /// date format, even though shortDateFormat and dateFormat are passed in.
        /// </summary>
        private static List<GridColumnRepresentative> GetClientColumns(string shortDateFormat, string dateFormat, string numberFormat)
        {
            // There are 21 entries: the address block from Company to AddressAddition3, then Tel,
            // Tel2, Mobile, Fax, Email and WebAddress, then the company data and the two
            // timestamps. Every entry passes false then true, so Created and Changed reach the
            // flag overload. Passing shortDateFormat in place of the first false would move them
            // to the format overload that the movement lists use. RegisterExtract is labelled
            // GridRegisterId.
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Company", "GridCompany", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("Name2", "GridName2", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("Street", "GridStreet", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("ZipCode", "GridZipCode", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("City", "GridCity", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("Country", "GridCountry", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("AddressAddition", "GridAddressAddition", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("AddressAddition2", "GridAddressAddition2", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("AddressAddition3", "GridAddressAddition3", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("Tel", "GridTel", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("Tel2", "GridTel2", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("Mobile", "GridMobile", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("Fax", "GridFax", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("Email", "GridEmail", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("WebAddress", "GridWebAddress", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("Founding", "GridFounding", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("ManagingDirector", "GridManagingDirector", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("VAT", "GridVAT", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("RegisterExtract", "GridRegisterId", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("Created", "GridCreated", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("Changed", "GridChanged", false, true, (int)Settings.ColumnRepresentative.Standard)
            };
        }

        /// <summary>
        /// Preview of the positions on a delivery note: name and charged amount only.
        /// </summary>
        private static List<GridColumnRepresentative> GetDeviceMovementDeliveryNotePreviewColumns(string shortDateFormat, string dateFormat, string numberFormat)
        {
            // Both entries use Standard and pass false then true. ChargedAmount shares the
            // translation code GridAmount with the position lists, but unlike
            // GetMiniPositionColumns it is added without numberFormat. CommonName is the bound
            // path here, where the position lists bind Name or a template entry. None of the
            // format parameters are used.
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("CommonName", "GridName", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("ChargedAmount", "GridAmount", false, true, (int)Settings.ColumnRepresentative.Standard)
            };
        }

        /// <summary>
        /// DestinationsCount is shown as a plain column, and the tour dates carry no format string.
        /// </summary>
        private static List<GridColumnRepresentative> GetTourColumns(string shortDateFormat, string dateFormat, string numberFormat)
        {
            // There are four entries, all Standard and all passing false then true. Created and
            // Changed reach the flag overload here, as they do in GetClientColumns, so none of the
            // three format parameters are applied.
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Name", "GridName", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("DestinationsCount", "GridDestinations", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("Created", "GridCreated", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("Changed", "GridChanged", false, true, (int)Settings.ColumnRepresentative.Standard)
            };
        }

        /// <summary>
        /// Customer.Name is reached through the Customer property of each destination row, so that
        /// property has to be set for the name to appear.
        /// </summary>
        private static List<GridColumnRepresentative> GetTourDestinationsColumns(string shortDateFormat, string dateFormat, string numberFormat)
        {
            // There are seven entries, all Standard. DateInquiryConfirmation passes true as its
            // third argument, so it goes through the flag overload rather than taking a date
            // format, the same value that boolean entries such as IsPlausible receive. Order
            // shares the translation code GridOrder with GetArticleSelectionGroupColumns. Created
            // and Changed pass false and get no format.
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Customer.Name", "GridCustomer", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("CustomerAddress", "GridAddress", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("Order", "GridOrder", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("Notice", "GridNotice", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("DateInquiryConfirmation", "GridDateInquiryConfirmation", true, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("Created", "GridCreated", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("Changed", "GridChanged", false, true, (int)Settings.ColumnRepresentative.Standard)
            };
        }

        /// <summary>
        /// Down payments. Only DueDate receives a format, shortDateFormat. The Value and Tax
        /// columns are added without numberFormat.
        /// </summary>
        private static List<GridColumnRepresentative> GetDownPaymentColumns(string longDateFormat, string shortDateFormat, string numberFormat)
        {
            // There are eight entries, all Standard. IsInvoiced, IsCredited and
            // AutoGenerateInvoice pass true as the third argument. IsInvoiced is labelled
            // GridIsBilled and IsCredited GridCredited, so these codes do not follow the property
            // names. DueDate is the only entry that reaches the format overload, and
            // longDateFormat is unused.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Name", "GridName", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("Value", "GridDownPaymentValue", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("Account", "GridAccount", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("Tax", "GridTax", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("IsInvoiced", "GridIsBilled", true, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("IsCredited", "GridCredited", true, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("AutoGenerateInvoice", "GridAutoGenerateInvoice", true, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("DueDate", "GridInvoiceDueDate", shortDateFormat, true, (int)Settings.ColumnRepresentative.Standard)
            };
        }

        /// <summary>
        /// Name uses the short constructor, while CompetitorChoosable uses the full one with the
        /// Standard setting.
        /// </summary>
        private static List<GridColumnRepresentative> GetCancellationReasonColumns(string shortDateFormat, string dateFormat, string numberFormat)
        {
            // CompetitorChoosable passes true for both flags. Its translation code matches the
            // property name and has no Grid prefix. None of the three format strings are applied.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Name", "GridName", true),
                new GridColumnRepresentative("CompetitorChoosable", "CompetitorChoosable", true, true, (int)Settings.ColumnRepresentative.Standard)
            };
        }

        /// <summary>
        /// A single column: competitors are listed by name only.
        /// </summary>
        private static List<GridColumnRepresentative> GetCompetitorColumns(string shortDateFormat, string dateFormat, string numberFormat)
        {
            // Name and its code GridName match the first entry of GetCancellationReasonColumns.
            // None of the three format parameters are used.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Name", "GridName", true)
            };
        }

        /// <summary>
        /// The parameters arrive as shortDateFormat, dateFormat and numberFormat and are passed on
        /// by position, so GetProcessColumns receives them in that same order. All three are
        /// strings, so reordering them on either side compiles without error and only shows up as
        /// the wrong formats.
        /// </summary>
        private static List<GridColumnRepresentative> GetCompetitorProcessColumns(string shortDateFormat, string dateFormat, string numberFormat)
        {
            // Competitor processes show the same columns as ordinary processes. This returns the
            // result of GetProcessColumns directly rather than a copy, so any change to that
            // layout applies here as well.
            return GetProcessColumns(shortDateFormat, dateFormat, numberFormat);
        }

        /// <summary>
        /// The Sync check box comes first, ahead of the name.
        /// </summary>
        private static List<GridColumnRepresentative> GetDatanormColumns(string longDateFormat, string shortDateFormat, string numberFormat)
        {
            // Sync passes only a GridColumnType, a path and the translation code Synchronize, so
            // it gets no Settings.ColumnRepresentative value. NameDetailed is labelled GridName,
            // the same code that other lists use for a plain Name property. No format string is
            // applied, and the trailing comma adds no entry.
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.CheckBoxColumn, "Sync", "Synchronize"),
                new GridColumnRepresentative("NameDetailed", "GridName", false, true, (int)Settings.ColumnRepresentative.Standard),
            };
        }

        /// <summary>
        /// SMTP settings. Host and Port use the Smtp translation codes rather than the Host and
        /// Port codes used by GetMailAccountColumns, so the headers can differ even though the
        /// properties have the same names.
        /// </summary>
        private static List<GridColumnRepresentative> GetSmtpColumns(string longDateFormat, string shortDateFormat, string numberFormat)
        {
            // There are eleven entries, all Standard and all passing true as the fourth argument.
            // UseMicrosoftExchange is the only one passing true as the third argument. The four
            // entries from UseMicrosoftExchange to UserAccount use the same translation codes as
            // in GetMailAccountColumns. BccReceiver, the last entry, has no counterpart there. No
            // format string is applied.
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Name", "GridName", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("Host", "SmtpUrl", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("Port", "SmtpPort", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("User", "SmtpUser", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("MailAddress", "SmtpMailAddress", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("DisplayName", "SmtpDisplayName", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("UseMicrosoftExchange", "GridUseMicrosoftExchange", true, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("ClientId", "GridClientId", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("TenantId", "GridTenantId", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("UserAccount", "GridUserAccount", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("BccReceiver", "SmtpBccReceiver", false, true, (int)Settings.ColumnRepresentative.Standard)
            };
        }

        /// <summary>
        /// PDF export jobs. The SMTP column is a template column bound to the whole row ("."), and
        /// the template named there decides what is shown and edited. Message is the only column in
        /// this list with the Represent setting.
        /// </summary>
        private static List<GridColumnRepresentative> GetPdfExportHelperColumns(string longDateFormat, string shortDateFormat, string numberFormat)
        {
            // There are six entries. The template entry uses the translation code SMTP, and, like
            // the position template in GetMiniPositionColumns, it sets TemplateName, IsVisible and
            // Version in its initializer, here Version 2. It sets no SortMemberPath or
            // AdditionalIdentifier. ProcessIdentifier and Receiver also use codes without the Grid
            // prefix. None of the format strings are used.
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("ProcessIdentifier", "ProcessIdentifier", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("Receiver", "Receiver", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("Subject", "GridSubject",false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "SMTP")
                {
                    TemplateName = "DataGridTemplateColumnSmtpEditable",
                    IsVisible = true,
                    Version = 2
                },
                new GridColumnRepresentative("ExportStatus", "GridExportStatus", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("Message", "GridMessage", false, true, (int)Settings.ColumnRepresentative.Represent)
            };
        }

        /// <summary>
        /// CreatedBy, LastModifiedBy, Created and Changed all share the folder translation code
        /// GridMetaData. Here Created and Changed use longDateFormat and RepresentOptional.
        /// </summary>
        private static List<GridColumnRepresentative> GetArticleSelectionGroupColumns(string longDateFormat, string shortDateFormat, string numberFormat)
        {
            // There are six entries, and Name and Order carry no folder code. The four metadata
            // entries pass false as the fourth argument, and CreatedBy and LastModifiedBy keep
            // Standard. FolderTranslationCode is set in an object initializer, which runs after
            // the constructor, so it replaces any folder code the constructor assigns.
            // shortDateFormat and numberFormat are unused.
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Name", "GridName", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("Order", "GridOrder", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("CreatedBy", "GridCreatedBy", false, false, (int)Settings.ColumnRepresentative.Standard) { FolderTranslationCode = "GridMetaData" },
                new GridColumnRepresentative("LastModifiedBy", "GridLastModifiedBy", false, false, (int)Settings.ColumnRepresentative.Standard) { FolderTranslationCode = "GridMetaData" },
                new GridColumnRepresentative("Created", "GridCreated", longDateFormat, false, (int)Settings.ColumnRepresentative.RepresentOptional) { FolderTranslationCode = "GridMetaData" },
                new GridColumnRepresentative("Changed", "GridChanged", longDateFormat, false, (int)Settings.ColumnRepresentative.RepresentOptional){ FolderTranslationCode = "GridMetaData" }
            };
        }

        /// <summary>
        /// Article selection groups reuse the article summary layout unchanged. Columns added to
        /// this list later do not reach GetArticleSummaryColumns.
        /// </summary>
        private static List<GridColumnRepresentative> GetArticleSelectionGroupArticleSummaryColumns(string longDateFormat, string shortDateFormat, string numberFormat)
        {
            // The list starts empty and is filled only by the AddRange below, so it holds the
            // summary entries and nothing else, in their original order.
            List<GridColumnRepresentative> columns = new List<GridColumnRepresentative>();
            // AddRange copies the entries into a list created here, so adding or removing columns
            // on the result leaves the list returned by GetArticleSummaryColumns unchanged. The
            // column objects themselves are shared, not copied. The two date formats are passed in
            // the order GetArticleSummaryColumns takes them, which is not the order this method
            // receives them in.
            columns.AddRange(GetArticleSummaryColumns(shortDateFormat, longDateFormat, numberFormat));
            // If GetArticleSummaryColumns returned null, AddRange would throw
            // ArgumentNullException. This method therefore never returns null, and an empty
            // summary layout gives an empty list.
            return columns;
        }

        /// <summary>
        /// Legal forms follow the same metadata pattern as GetArticleSelectionGroupColumns: four
        /// columns under GridMetaData, with the dates in longDateFormat.
        /// </summary>
        private static List<GridColumnRepresentative> GetLegalFormColumns(string longDateFormat, string shortDateFormat, string numberFormat)
        {
            // There are five entries: Name, then the same four metadata entries as in
            // GetArticleSelectionGroupColumns, with identical paths, codes, flags and settings,
            // but no Order entry. Each factory builds its own objects, so a change to the metadata
            // block in one list does not reach the other. shortDateFormat and numberFormat are
            // unused.
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Name", "GridName", false, true, (int)Settings.ColumnRepresentative.Standard),
                new GridColumnRepresentative("CreatedBy", "GridCreatedBy", false, false, (int)Settings.ColumnRepresentative.Standard) { FolderTranslationCode = "GridMetaData" },
                new GridColumnRepresentative("LastModifiedBy", "GridLastModifiedBy", false, false, (int)Settings.ColumnRepresentative.Standard) { FolderTranslationCode = "GridMetaData" },
                new GridColumnRepresentative("Created", "GridCreated", longDateFormat, false, (int)Settings.ColumnRepresentative.RepresentOptional) { FolderTranslationCode = "GridMetaData" },
                new GridColumnRepresentative("Changed", "GridChanged", longDateFormat, false, (int)Settings.ColumnRepresentative.RepresentOptional){ FolderTranslationCode = "GridMetaData" }
            };
        }
    }
}
