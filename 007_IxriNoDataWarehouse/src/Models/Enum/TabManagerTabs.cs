/*
 * Enumerates the tabs a tab manager can open as shared TranslatableEnum instances. Each carries
 * three values: a NumericValue from 0 to 49 with no gaps or repeats, a StringValue used to match a
 * tab against a plain string, and a TranslationKey. The two operators compare a string to a tab by
 * its StringValue only. Two tabs that share a StringValue therefore cannot be told apart by that
 * comparison, although their numeric codes still differ.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    public class TabManagerTabs : TranslatableEnum
    {
        /// <summary>
        /// The string operators below match on this value and never on TranslationKey, so changing
        /// a tab's key leaves string matching unchanged.
        /// </summary>
        public string StringValue { get; set; }

        /// <summary>
        /// Uses an ordinal, case-sensitive match of the string against the tab's StringValue, and
        /// the string must be the left operand. Tab must not be null, because its StringValue is
        /// read directly. A null string matches none of the tabs listed here, since each one sets a
        /// StringValue. Example: "Dashboard" == Dashboard is true, while "dashboard" == Dashboard
        /// is false.
        /// </summary>
        public static bool operator ==(string stringValue, TabManagerTabs tab)
        {
            return string.Equals(stringValue, tab.StringValue);
        }

        /// <summary>
        /// Exact negation of the == operator above, with the same operand order and the same
        /// requirement that tab is not null.
        /// </summary>
        public static bool operator !=(string stringValue, TabManagerTabs tab)
        {
            return !string.Equals(stringValue, tab.StringValue);
        }

        /// <summary>
        /// NumericValue counts up from 0 here in declaration order, one step per tab, and ends at
        /// 49 with ArticleLocationProtocols.
        /// </summary>
        public static TabManagerTabs Dashboard = new TabManagerTabs() { NumericValue = 0, StringValue = "Dashboard", TranslationKey = "Dashboard" };
        /// <summary>
        /// Shares both StringValue and TranslationKey with Dashboard, so "Dashboard" ==
        /// DashboardCalls and "Dashboard" == Dashboard are both true; only NumericValue, 1 versus
        /// 0, tells the two apart.
        /// </summary>
        public static TabManagerTabs DashboardCalls = new TabManagerTabs() { NumericValue = 1, StringValue = "Dashboard", TranslationKey = "Dashboard" };
        public static TabManagerTabs ProcessScreenRentalShort = new TabManagerTabs() { NumericValue = 2, StringValue = "ProcessScreenRentalShort", TranslationKey = "ProcessScreenRentalShort" };
        public static TabManagerTabs ProcessScreenRental = new TabManagerTabs() { NumericValue = 3, StringValue = "ProcessScreenRental", TranslationKey = "ProcessScreenRental" };
        public static TabManagerTabs ProcessScreenSelling = new TabManagerTabs() { NumericValue = 4, StringValue = "ProcessScreenSelling", TranslationKey = "ProcessScreenSelling" };
        /// <summary>
        /// Reuses the ProcessScreenSelling translation key but keeps its own StringValue, so it
        /// shares that label key yet does not match the string "ProcessScreenSelling".
        /// </summary>
        public static TabManagerTabs ProcessScreenSellingPosition = new TabManagerTabs() { NumericValue = 5, StringValue = "ProcessScreenSellingPosition", TranslationKey = "ProcessScreenSelling" };
        public static TabManagerTabs ProcessScreenService = new TabManagerTabs() { NumericValue = 6, StringValue = "ProcessScreenService", TranslationKey = "ProcessScreenService" };
        public static TabManagerTabs ProcessScreenRentalArticleReturn = new TabManagerTabs() { NumericValue = 7, StringValue = "ProcessScreenRentalArticleReturn", TranslationKey = "ProcessScreenRentalArticleReturn" };
        public static TabManagerTabs ProcessScreenDeviceCheck = new TabManagerTabs() { NumericValue = 8, StringValue = "ProcessScreenDeviceCheck", TranslationKey = "ProcessScreenDeviceCheck" };
        /// <summary>
        /// The TranslationKey names transport processes while the StringValue names transport
        /// shipments, and string matching follows StringValue only.
        /// </summary>
        public static TabManagerTabs ProcessScreenTransportShipments = new TabManagerTabs() { NumericValue = 9, StringValue = "ProcessScreenTransportShipments", TranslationKey = "ProcessScreenTransportProcesses" };
        public static TabManagerTabs ProcessScreenInstallation = new TabManagerTabs() { NumericValue = 10, StringValue = "ProcessScreenInstallation", TranslationKey = "ProcessScreenInstallation" };
        public static TabManagerTabs OfficeScreenControlling = new TabManagerTabs() { NumericValue = 11, StringValue = "OfficeScreenControlling", TranslationKey = "OfficeScreenControlling" };
        public static TabManagerTabs OfficeScreenBrowser = new TabManagerTabs() { NumericValue = 12, StringValue = "OfficeScreenBrowser", TranslationKey = "OfficeScreenBrowser" };
        /// <summary>
        /// Pairs a full StringValue with a key ending in Short. This is the reverse of
        /// ProcessScreenRentalShort at code 2, whose StringValue itself carries that suffix.
        /// </summary>
        public static TabManagerTabs OfficeScreenAvailabilityOverview = new TabManagerTabs() { NumericValue = 13, StringValue = "OfficeScreenAvailabilityOverview", TranslationKey = "OfficeScreenAvailabilityOverviewShort" };
        /// <summary>
        /// From here on, several tabs use a TranslationKey that differs from their StringValue, for
        /// example a plural form, so Customer matches "Customer" but carries the key "Customers".
        /// </summary>
        public static TabManagerTabs Customer = new TabManagerTabs() { NumericValue = 14, StringValue = "Customer", TranslationKey = "Customers" };
        public static TabManagerTabs Supplier = new TabManagerTabs() { NumericValue = 15, StringValue = "Supplier", TranslationKey = "Suppliers" };
        public static TabManagerTabs Article = new TabManagerTabs() { NumericValue = 16, StringValue = "Article", TranslationKey = "Articles" };
        /// <summary>
        /// Matches the string "Process" but uses the key "PrimaryProcessOverviewUserControl", in
        /// line with the secondary and tertiary overview tabs at codes 36 and 37.
        /// </summary>
        public static TabManagerTabs Process = new TabManagerTabs() { NumericValue = 17, StringValue = "Process", TranslationKey = "PrimaryProcessOverviewUserControl" };
        public static TabManagerTabs Timetracking = new TabManagerTabs() { NumericValue = 18, StringValue = "Timetracking", TranslationKey = "Timetrackings" };
        public static TabManagerTabs Ressources = new TabManagerTabs() { NumericValue = 19, StringValue = "Ressources", TranslationKey = "Ressources" };
        public static TabManagerTabs History = new TabManagerTabs() { NumericValue = 20, StringValue = "History", TranslationKey = "History" };
        public static TabManagerTabs STM = new TabManagerTabs() { NumericValue = 21, StringValue = "STM", TranslationKey = "ScheduledTasks" };
        public static TabManagerTabs DeviceCheck = new TabManagerTabs() { NumericValue = 22, StringValue = "DeviceCheck", TranslationKey = "DeviceChecks" };
        public static TabManagerTabs ReportResult = new TabManagerTabs() { NumericValue = 23, StringValue = "ReportResult", TranslationKey = "ReportResult" };
        public static TabManagerTabs BookEntry = new TabManagerTabs() { NumericValue = 24, StringValue = "BookEntry", TranslationKey = "BookEntry" };
        public static TabManagerTabs PersonSelection = new TabManagerTabs() { NumericValue = 25, StringValue = "PersonSelection", TranslationKey = "PersonSelection" };
        public static TabManagerTabs Mail = new TabManagerTabs() { NumericValue = 26, StringValue = "Mail", TranslationKey = "Mails" };
        /// <summary>
        /// TransportProcess, code 27, and TransportPlanning, code 40, share the TranslationKey
        /// "TransportPlanning" but differ in StringValue, so string comparison still distinguishes
        /// them.
        /// </summary>
        public static TabManagerTabs TransportProcess = new TabManagerTabs() { NumericValue = 27, StringValue = "TransportProcess", TranslationKey = "TransportPlanning" };
        public static TabManagerTabs Installation = new TabManagerTabs() { NumericValue = 28, StringValue = "Installation", TranslationKey = "Installation" };
        public static TabManagerTabs Planning = new TabManagerTabs() { NumericValue = 29, StringValue = "Planning", TranslationKey = "Planning" };
        public static TabManagerTabs Preplanning = new TabManagerTabs() { NumericValue = 30, StringValue = "Preplanning", TranslationKey = "PrePlanning" };
        public static TabManagerTabs Warehouse = new TabManagerTabs() { NumericValue = 31, StringValue = "Warehouse", TranslationKey = "Warehouse" };
        public static TabManagerTabs Order = new TabManagerTabs() { NumericValue = 32, StringValue = "Order", TranslationKey = "Order" };
        public static TabManagerTabs SiteTransport = new TabManagerTabs() { NumericValue = 33, StringValue = "SiteTransport", TranslationKey = "SiteTransport" };
        public static TabManagerTabs AdditionalWorkspacePdfPrintPreview = new TabManagerTabs() { NumericValue = 34, StringValue = "AdditionalWorkspacePdfPrintPreview", TranslationKey = "AdditionalWorkspacePdfPrintPreview" };
        public static TabManagerTabs AdditionalWorkspaceArticleProcessOverview = new TabManagerTabs() { NumericValue = 35, StringValue = "AdditionalWorkspaceArticleProcessOverview", TranslationKey = "AdditionalWorkspaceArticleProcessOverview" };
        /// <summary>
        /// The secondary and tertiary overview tabs add a UserControl suffix only to their
        /// TranslationKey, not to their StringValue.
        /// </summary>
        public static TabManagerTabs ProcessOverviewsSecondaryProcessOverview = new TabManagerTabs() { NumericValue = 36, StringValue = "ProcessOverviewsSecondaryProcessOverview", TranslationKey = "ProcessOverviewsSecondaryProcessOverviewUserControl" };
        public static TabManagerTabs ProcessOverviewsTertiaryProcessOverview = new TabManagerTabs() { NumericValue = 37, StringValue = "ProcessOverviewsTertiaryProcessOverview", TranslationKey = "ProcessOverviewsTertiaryProcessOverviewUserControl" };
        public static TabManagerTabs DeviceMovement = new TabManagerTabs() { NumericValue = 38, StringValue = "DeviceMovement", TranslationKey = "DeviceMovements" };
        public static TabManagerTabs TransportShipment = new TabManagerTabs() { NumericValue = 39, StringValue = "TransportShipment", TranslationKey = "TransportShipment" };
        public static TabManagerTabs TransportPlanning = new TabManagerTabs() { NumericValue = 40, StringValue = "TransportPlanning", TranslationKey = "TransportPlanning" };
        public static TabManagerTabs TransportProcessTimeline = new TabManagerTabs() { NumericValue = 41, StringValue = "TransportProcessTimeline", TranslationKey = "TransportProcessTimeline" };
        public static TabManagerTabs ProcessProject = new TabManagerTabs() { NumericValue = 42, StringValue = "ProcessProject", TranslationKey = "ProcessProject" };
        public static TabManagerTabs ProcessScreenTimeTable = new TabManagerTabs() { NumericValue = 43, StringValue = "ProcessScreenTimeTable", TranslationKey = "ProcessScreenTimeTable" };
        public static TabManagerTabs DashboardCustomAll = new TabManagerTabs() { NumericValue = 44, StringValue = "DashboardCustomAll", TranslationKey = "" };
        public static TabManagerTabs Requisition = new TabManagerTabs() { NumericValue = 45, StringValue = "Requisition", TranslationKey = "Requisition" };
        public static TabManagerTabs Cockpit = new TabManagerTabs() { NumericValue = 46, StringValue = "Cockpit", TranslationKey = "Cockpit" };
        public static TabManagerTabs ProcessScreenProduction = new TabManagerTabs() { NumericValue = 47, StringValue = "ProcessScreenProduction", TranslationKey = "ProcessScreenProduction" };
        public static TabManagerTabs OfficeScreenDelimitationOverview = new TabManagerTabs() { NumericValue = 48, StringValue = "OfficeScreenDelimitationOverview", TranslationKey = "OfficeScreenDelimitationOverview" };
        /// <summary>
        /// Last tab, code 49; a new tab would take 50 to keep the codes free of gaps and repeats.
        /// </summary>
        public static TabManagerTabs ArticleLocationProtocols = new TabManagerTabs() { NumericValue = 49, StringValue = "ArticleLocationProtocols", TranslationKey = "ArticleLocationProtocols" };
    }
}
