/*
 * Defines the default column layouts for many data grids through static factory methods on
 * ConfigurationHandler, each returning a list of GridColumnRepresentative entries. Most factories
 * return a literal list of columns. Each column names a binding path and a header translation
 * code, and may carry a format, a template name or a FolderTranslationCode that groups it. Other
 * factories start from a shared factory such as GetProcessColumns, GetRentalPositionColumns or
 * GetArticleColumns. They then prepend a selection column, drop or hide columns, and move the
 * bindings under a path such as Content or Content.Process with AddBindingPrefix. The date and
 * number format strings come from the caller and are passed on, but the parameter order differs
 * between methods, so positional arguments need care.
 */
using System.Collections.Generic;
using IxriNo.DataWarehouse.Controller;

namespace IxriNo.DataWarehouse.Models.Config
{
    public partial class ConfigurationHandler
    {

        /// <summary>
        /// Builds the full process project column set as a new list with new column objects on
        /// every call, so a caller that edits the result does not affect anyone else's copy.
        /// longDateFormat is the format given to the confirmation, reminder, created and changed
        /// date columns; the other two format parameters are accepted to match the other factories'
        /// signatures. Unlike several factories below, the parameters come long date first.
        /// </summary>
        private static List<GridColumnRepresentative> GetProcessProjectColumns(string longDateFormat, string shortDateFormat, string numberFormat)
        {
            // The entries come in groups: controlling columns under the
            // GridProcessProjectControlling folder, ungrouped core columns, then folder-grouped
            // event, first and second project manager, customer and metadata columns. Their
            // bindings are dotted paths into a related object; for example, Customer.City reads
            // City from the row's Customer property and is filed under GridCustomer.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "IsArchived", "")
                    {
                        // The archived flag is drawn by a named template rather than as text, and
                        // its header code is empty. ContextMenuTranslationCode and
                        // ToolTipTranslationCode therefore give the column its names.
                        // SortMemberPath is set explicitly to IsArchived so the template column
                        // still sorts by the flag. Version is 3 here, while most columns in this
                        // list leave it unset.
                        TemplateName = "DataGridTemplateColumnArchived",
                        IsVisible = true,
                        ContextMenuTranslationCode = "GridIsArchived",
                        FolderTranslationCode = "GridStatus",
                        SortMemberPath = "IsArchived",
                        Version = 3,
                        ToolTipTranslationCode = "GridIsArchived"
                    },
                new GridColumnRepresentative(
                    GridColumnRepresentative.GridColumnType.BoundTemplateColumn,
                    "LastStatusConfirmationStatus",
                    "GridLastStatusConfirmationStatusShort")
                    {
                        ToolTipTranslationCode = "GridLastStatusConfirmationStatusToolTip",
                        TemplateName = "DataGridTemplateColumnBoundStatusColor",
                        IsVisible = true,
                        ContextMenuTranslationCode = "GridLastStatusConfirmationStatus",
                        FolderTranslationCode = "GridProcessProjectControlling"
                    },
                new GridColumnRepresentative("LastStatusConfirmation", "GridLastStatusConfirmation", longDateFormat)
                    {FolderTranslationCode = "GridProcessProjectControlling"},
                new GridColumnRepresentative("LastStatusConfirmationBy", "GridLastStatusConfirmationBy")
                    {FolderTranslationCode = "GridProcessProjectControlling"},
                new GridColumnRepresentative(
                    GridColumnRepresentative.GridColumnType.BoundTemplateColumn,
                    "TrafficLightStatus",
                    "GridTrafficLightStatusShort")
                    {
                        ToolTipTranslationCode = "GridTrafficLightStatus",
                        TemplateName = "DataGridTemplateColumnBoundStatusColor",
                        IsVisible = true,
                        ContextMenuTranslationCode = "GridTrafficLightStatus",
                        FolderTranslationCode = "GridProcessProjectControlling"
                    },
                new GridColumnRepresentative("ProcessProjectTrafficLightStatus", "GridProcessProjectTrafficLightStatus")
                    {FolderTranslationCode = "GridProcessProjectControlling"},
                new GridColumnRepresentative("NextReminder1Date", "GridNextReminder1Date", longDateFormat)
                    {FolderTranslationCode = "GridProcessProjectControlling"},
                new GridColumnRepresentative("NextReminder1Subject", "GridNextReminder1Subject")
                    {FolderTranslationCode = "GridProcessProjectControlling"},
                new GridColumnRepresentative("NextReminder2Date", "GridNextReminder2Date", longDateFormat)
                    {FolderTranslationCode = "GridProcessProjectControlling"},
                new GridColumnRepresentative("NextReminder2Subject", "GridNextReminder2Subject")
                    {FolderTranslationCode = "GridProcessProjectControlling"},
                new GridColumnRepresentative("NextReminder3Date", "GridNextReminder3Date", longDateFormat)
                    {FolderTranslationCode = "GridProcessProjectControlling"},
                new GridColumnRepresentative("NextReminder3Subject", "GridNextReminder3Subject")
                    {FolderTranslationCode = "GridProcessProjectControlling"},
                new GridColumnRepresentative("ProcessProjectStatus", "GridProcessProjectStatus")
                    {FolderTranslationCode = "GridProcessProjectControlling"},

                new GridColumnRepresentative("Client", "GridClient"),
                new GridColumnRepresentative("Name", "GridProcessProjectName"),
                new GridColumnRepresentative("Number", "GridProcessProjectNumber"),
                new GridColumnRepresentative("CostObjectNumber", "GridCostObjectNumber", false, false),
                new GridColumnRepresentative("Details", "GridDetails", false, false),
                new GridColumnRepresentative("ProcessProjectType", "GridProcessProjectType"),
                new GridColumnRepresentative("Priority", "GridPriority"),
                new GridColumnRepresentative("SourceWarehouse", "GridSourceWarehouse", false, false),
                new GridColumnRepresentative("TargetWarehouse", "GridTargetWarehouse", false, false),
                new GridColumnRepresentative("FirstWorkingDay", "GridFirstWorkingDay", false, false),
                new GridColumnRepresentative("LastWorkingDay", "GridLastWorkingDay", false, false),

                new GridColumnRepresentative("EventDetails.EventName", "GridEventName", false, false) {FolderTranslationCode = "GridEvent"},
                new GridColumnRepresentative("EventDetails.EventName2", "GridEventName2", false, false) {FolderTranslationCode = "GridEvent"},
                new GridColumnRepresentative("EventDetails.EventRequirements", "GridEventRequirements", false, false) {FolderTranslationCode = "GridEvent"},
                new GridColumnRepresentative("EventDetails.Street", "GridStreet", false, false) {FolderTranslationCode = "GridEvent"},
                new GridColumnRepresentative("EventDetails.ZipCode", "GridZipCode", false, false) {FolderTranslationCode = "GridEvent"},
                new GridColumnRepresentative("EventDetails.City", "GridCity", false, false) {FolderTranslationCode = "GridEvent"},
                new GridColumnRepresentative("EventDetails.Country", "GridCountry", false, false) {FolderTranslationCode = "GridEvent"},
                new GridColumnRepresentative("EventDetails.AddressAddition", "GridAddressAddition", false, false) {FolderTranslationCode = "GridEvent"},
                new GridColumnRepresentative("EventDetails.AddressAddition2", "GridAddressAddition2", false, false) {FolderTranslationCode = "GridEvent"},
                new GridColumnRepresentative("EventDetails.AddressAddition3", "GridAddressAddition3", false, false) {FolderTranslationCode = "GridEvent"},
                new GridColumnRepresentative("EventDetails.Details", "GridDetails", false, false) {FolderTranslationCode = "GridEvent"},
                new GridColumnRepresentative("EventDetails.Details2", "GridDetails2", false, false) {FolderTranslationCode = "GridEvent"},
                new GridColumnRepresentative("EventDetails.Details3", "GridDetails3", false, false) {FolderTranslationCode = "GridEvent"},
                new GridColumnRepresentative("EventDetails.Venue", "GridVenue", false, false) {FolderTranslationCode = "GridEvent"},
                new GridColumnRepresentative("EventDetails.VenueName", "GridVenueName", false, false) {FolderTranslationCode = "GridEvent"},
                new GridColumnRepresentative("EventDetails.VenueDetails", "GridVenueDetails", false, false) {FolderTranslationCode = "GridEvent"},
                new GridColumnRepresentative("EventDetails.VenueDetails2", "GridVenueDetails2", false, false) {FolderTranslationCode = "GridEvent"},
                new GridColumnRepresentative("EventDetails.VenueDetails3", "GridVenueDetails3", false, false) {FolderTranslationCode = "GridEvent"},
                new GridColumnRepresentative("EventDetails.VenueContactName", "GridVenueContactName", false, false) {FolderTranslationCode = "GridEvent"},
                new GridColumnRepresentative("EventDetails.VenueContactPhone", "GridVenueContactPhone", false, false) {FolderTranslationCode = "GridEvent"},
                new GridColumnRepresentative("EventDetails.VenueContactMail", "GridVenueContactMail", false, false) {FolderTranslationCode = "GridEvent"},
                new GridColumnRepresentative("EventDetails.VenueContactName2", "GridVenueContact2Name", false, false) {FolderTranslationCode = "GridEvent"},
                new GridColumnRepresentative("EventDetails.VenueContactPhone2", "GridVenueContact2Phone", false, false) {FolderTranslationCode = "GridEvent"},
                new GridColumnRepresentative("EventDetails.VenueContactMail2", "GridVenueContact2Mail", false, false) {FolderTranslationCode = "GridEvent"},

                new GridColumnRepresentative("ProjectManager.Firstname", "GridProjectManagerFirstname", false, false) {FolderTranslationCode = "GridProjectManager"},
                new GridColumnRepresentative("ProjectManager.Lastname", "GridProjectManagerLastname", false, false) {FolderTranslationCode = "GridProjectManager"},
                new GridColumnRepresentative("ProjectManager.Tel", "GridProjectManagerTel", false, false) {FolderTranslationCode = "GridProjectManager"},
                new GridColumnRepresentative("ProjectManager.Tel2", "GridProjectManagerTel2", false, false) {FolderTranslationCode = "GridProjectManager"},
                new GridColumnRepresentative("ProjectManager.Mobile", "GridProjectManagerMobile", false, false) {FolderTranslationCode = "GridProjectManager"},
                new GridColumnRepresentative("ProjectManager.Fax", "GridProjectManagerFax", false, false) {FolderTranslationCode = "GridProjectManager"},
                new GridColumnRepresentative("ProjectManager.Email", "GridProjectManagerEmail", false, false) {FolderTranslationCode = "GridProjectManager"},

                new GridColumnRepresentative("ProjectManager2.Firstname", "GridProjectManager2Firstname", false, false) {FolderTranslationCode = "GridProjectManager2"},
                new GridColumnRepresentative("ProjectManager2.Lastname", "GridProjectManager2Lastname", false, false) {FolderTranslationCode = "GridProjectManager2"},
                new GridColumnRepresentative("ProjectManager2.Tel", "GridProjectManager2Tel", false, false) {FolderTranslationCode = "GridProjectManager2"},
                new GridColumnRepresentative("ProjectManager2.Tel2", "GridProjectManager2Tel2", false, false) {FolderTranslationCode = "GridProjectManager2"},
                new GridColumnRepresentative("ProjectManager2.Mobile", "GridProjectManager2Mobile", false, false) {FolderTranslationCode = "GridProjectManager2"},
                new GridColumnRepresentative("ProjectManager2.Fax", "GridProjectManager2Fax", false, false) {FolderTranslationCode = "GridProjectManager2"},
                new GridColumnRepresentative("ProjectManager2.Email", "GridProjectManager2Email", false, false) {FolderTranslationCode = "GridProjectManager2"},

                new GridColumnRepresentative("Customer.CustomerNumber", "GridPersonNumber", false, false) {FolderTranslationCode = "GridCustomer"},
                new GridColumnRepresentative("Customer.Company", "GridPersonCompany", false) {FolderTranslationCode = "GridCustomer"},
                new GridColumnRepresentative("Customer.Name2", "GridPersonName2", false, false) {FolderTranslationCode = "GridCustomer"},
                new GridColumnRepresentative("Customer.Street", "GridPersonStreet", false, false) {FolderTranslationCode = "GridCustomer"},
                new GridColumnRepresentative("Customer.Zipcode", "GridPersonZipcode", false, false) {FolderTranslationCode = "GridCustomer"},
                new GridColumnRepresentative("Customer.City", "GridPersonCity", false, false) {FolderTranslationCode = "GridCustomer"},
                new GridColumnRepresentative("Customer.Country", "GridPersonCountry", false, false) {FolderTranslationCode = "GridCustomer"},
                new GridColumnRepresentative("Customer.AddressAddition", "GridPersonAddressAddition", false, false) {FolderTranslationCode = "GridCustomer"},
                new GridColumnRepresentative("Customer.AddressAddition2", "GridPersonAddressAddition2", false, false) {FolderTranslationCode = "GridCustomer"},
                new GridColumnRepresentative("Customer.AddressAddition3", "GridPersonAddressAddition3", false, false) {FolderTranslationCode = "GridCustomer"},
                new GridColumnRepresentative("Customer.Gender", "GridPersonGender", false, false) {FolderTranslationCode = "GridCustomer"},
                new GridColumnRepresentative("Customer.Title", "GridPersonTitle", false, false) {FolderTranslationCode = "GridCustomer"},
                new GridColumnRepresentative("Customer.Firstname", "GridPersonFirstname", false, false) {FolderTranslationCode = "GridCustomer"},
                new GridColumnRepresentative("Customer.Lastname", "GridPersonLastname", false, false) {FolderTranslationCode = "GridCustomer"},
                new GridColumnRepresentative("Customer.Tel", "GridPersonTel", false, false) {FolderTranslationCode = "GridCustomer"},
                new GridColumnRepresentative("Customer.Tel2", "GridPersonTel2", false, false) {FolderTranslationCode = "GridCustomer"},
                new GridColumnRepresentative("Customer.Mobile", "GridPersonMobile", false, false) {FolderTranslationCode = "GridCustomer"},
                new GridColumnRepresentative("Customer.Fax", "GridPersonFax", false, false) {FolderTranslationCode = "GridCustomer"},
                new GridColumnRepresentative("Customer.Email", "GridPersonEmail", false, false) {FolderTranslationCode = "GridCustomer"},
                new GridColumnRepresentative("Customer.WebAddress", "GridPersonWebAddress", false, false) {FolderTranslationCode = "GridCustomer"},
                new GridColumnRepresentative("Customer.VAT", "GridPersonVAT", false) {FolderTranslationCode = "GridCustomer"},

                new GridColumnRepresentative("CreatedBy", "GridCreatedBy", false, false) {FolderTranslationCode = "GridMetaData"},
                new GridColumnRepresentative("LastModifiedBy", "GridLastModifiedBy", false, false) {FolderTranslationCode = "GridMetaData"},
                new GridColumnRepresentative("Created", "GridCreated", longDateFormat, false) {FolderTranslationCode = "GridMetaData"},
                new GridColumnRepresentative("Changed", "GridChanged", longDateFormat, false) {FolderTranslationCode = "GridMetaData"},
            };
        }

        /// <summary>
        /// Returns a separate list holding exactly the columns GetProcessProjectColumns builds, in
        /// the same order. Callers get their own list and do not share one with the main process
        /// project grid. The format parameters keep the long, short, number order of
        /// GetProcessProjectColumns.
        /// </summary>
        private static List<GridColumnRepresentative> GetProcessProjectChooseColumns(string longDateFormat, string shortDateFormat, string numberFormat)
        {
            List<GridColumnRepresentative> columns = new List<GridColumnRepresentative>();
            // The formats are passed on in the same order as this method's own parameters, so the
            // long and short date formats reach the same-named slots.
            columns.AddRange(GetProcessProjectColumns(longDateFormat, shortDateFormat, numberFormat));

            return columns;
        }

        /// <summary>
        /// Columns for process project types: the name, then the four metadata columns filed under
        /// GridMetaData. Created and Changed pass an extra trailing argument of 2, which the
        /// metadata columns in GetProcessProjectColumns do not.
        /// </summary>
        private static List<GridColumnRepresentative> GetProcessProjectTypeColumns(string longDateFormat, string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Name", "GridName"),

                new GridColumnRepresentative("CreatedBy", "GridCreatedBy", false, false) {FolderTranslationCode = "GridMetaData"},
                new GridColumnRepresentative("LastModifiedBy", "GridLastModifiedBy", false, false) {FolderTranslationCode = "GridMetaData"},
                new GridColumnRepresentative("Created", "GridCreated", longDateFormat, false, 2) {FolderTranslationCode = "GridMetaData"},
                new GridColumnRepresentative("Changed", "GridChanged", longDateFormat, false, 2) {FolderTranslationCode = "GridMetaData"},
            };
        }

        /// <summary>
        /// Builds the grid listing processes touched by a working-day change. It has a leading
        /// check box column, then every column from GetProcessColumns with only a chosen few left
        /// visible, all rebased under Content. The check box stays outside the rebased list, so its
        /// bindings are written relative to the row itself.
        /// </summary>
        private static List<GridColumnRepresentative> GetProcessProjectWorkingDaysChangedProcessesColumns(string longDateFormat, string shortDateFormat, string numberFormat)
        {
            List<GridColumnRepresentative> columns = new List<GridColumnRepresentative>();

            // The check box writes to IsSelected under the GridApplyRuntime header.
            // IsEnabledBinding names IsSelectable, so whether a row's box can be ticked follows
            // that property rather than a fixed setting.
            columns.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.CheckBoxColumn, "IsSelected", "GridApplyRuntime")
            {
                IsEnabledBinding = "IsSelectable"
            });

            // The arguments go in as short, long, number, while this method's own parameters are
            // declared long, short, number. Reordering these arguments would hand the process
            // columns the wrong date format.
            List<GridColumnRepresentative> processColumns = GetProcessColumns(shortDateFormat, longDateFormat, numberFormat);

            // Every process column's IsVisible is overwritten here, whatever GetProcessColumns
            // set. After the loop the visible process columns are just those whose binding is in
            // the list below.
            foreach (GridColumnRepresentative processColumn in processColumns)
            {
                // The test compares the binding as GetProcessColumns produced it, because
                // AddBindingPrefix for this column runs only after the visibility is decided. A
                // column bound to EventName is shown, while one bound to, say, Client is hidden.
                if (processColumn.Binding.In("EventName", "Identifier", "FirstWorkingDayColumn", "LastWorkingDayColumn", "WorkingDaysColumn"))
                {
                    // One of the five listed bindings, so the column is shown by default in this
                    // grid.
                    processColumn.IsVisible = true;
                }
                else
                {
                    // Hiding rather than removing keeps every process column in the list, which
                    // only changes whether it starts shown.
                    processColumn.IsVisible = false;
                }

                // This runs after the visibility test on purpose. If the prefix were added first,
                // the In check above would compare against the prefixed binding. The return value
                // is not used here.
                AddBindingPrefix(processColumn, "Content");
            }

            // The process columns go after the check box, so the check box stays first in the
            // returned list.
            columns.AddRange(processColumns);

            return columns;
        }

        /// <summary>
        /// Same pattern as the changed-processes grid, but built from GetRentalPositionColumns.
        /// Only NameTranslated, PosColumn and TimeSpanColumn stay visible, and all position columns
        /// are rebased under Content. That factory is given just the short date format and the
        /// number format.
        /// </summary>
        private static List<GridColumnRepresentative> GetProcessProjectWorkingDaysChangedPositionsColumns(string longDateFormat, string shortDateFormat, string numberFormat)
        {
            List<GridColumnRepresentative> columns = new List<GridColumnRepresentative>();

            // The check box is the same as in the processes variant: IsSelected with header
            // GridApplyRuntime, enabled by the row's IsSelectable. It is added before the position
            // columns, so it is first and is not prefixed.
            columns.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.CheckBoxColumn, "IsSelected", "GridApplyRuntime")
            {
                IsEnabledBinding = "IsSelectable"
            });

            List<GridColumnRepresentative> positionColumns = GetRentalPositionColumns(shortDateFormat, numberFormat);

            // Each position column's visibility is overwritten, so defaults from
            // GetRentalPositionColumns do not carry over into this grid.
            foreach (GridColumnRepresentative positionColumn in positionColumns)
            {
                // The check uses the binding before prefixing, for the same reason as in the
                // processes variant.
                if (positionColumn.Binding.In("NameTranslated", "PosColumn", "TimeSpanColumn"))
                {
                    positionColumn.IsVisible = true;
                }
                else
                {
                    positionColumn.IsVisible = false;
                }

                // Prefixing comes last in each pass, after the visibility decision that depends on
                // the bare binding.
                AddBindingPrefix(positionColumn, "Content");
            }

            columns.AddRange(positionColumns);

            return columns;
        }

        /// <summary>
        /// Returns a new list holding the columns from GetContactColumns. That method is given the
        /// short date and number formats.
        /// </summary>
        private static List<GridColumnRepresentative> GetSelectedProductionTeamContactColumns(string longDateFormat, string shortDateFormat, string numberFormat)
        {
            List<GridColumnRepresentative> columns = new List<GridColumnRepresentative>();

            columns.AddRange(GetContactColumns(shortDateFormat, numberFormat));

            return columns;
        }

        /// <summary>
        /// This method and those below take the short date format first, unlike the process project
        /// factories above. The three formats are passed on to GetArticleSummaryColumns in the same
        /// order they arrive.
        /// </summary>
        private static List<GridColumnRepresentative> GetReservedArticleSummaryColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            List<GridColumnRepresentative> columns = new List<GridColumnRepresentative>();

            List<GridColumnRepresentative> articleSummaryColumns = GetArticleSummaryColumns(shortDateFormat, longDateFormat, numberFormat);

            // The list added is the one AddBindingPrefix returns for the prefix Content.
            columns.AddRange(AddBindingPrefix(articleSummaryColumns, "Content"));

            return columns;
        }

        /// <summary>
        /// Builds the reserved article grid: one process project column first, then the article
        /// columns rebased under Content.
        /// </summary>
        private static List<GridColumnRepresentative> GetReservedArticleColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            List<GridColumnRepresentative> columns = new List<GridColumnRepresentative>();

            // This binding is spelled out with its own Content2 path and added directly. It is not
            // part of the list given to AddBindingPrefix, so it keeps exactly this path and sits
            // first.
            columns.Add(new GridColumnRepresentative("Content2.ProcessProject.NameAndNumber", "GridProcessProject"));

            List<GridColumnRepresentative> articleColumns = GetArticleColumns(shortDateFormat, longDateFormat, numberFormat);

            // As in the summary variant, the list added is the one AddBindingPrefix returns.
            columns.AddRange(AddBindingPrefix(articleColumns, "Content"));

            return columns;
        }

        /// <summary>
        /// Columns for time table categories: a colour swatch first, then name, required flag, sort
        /// order and production type, and finally the metadata group. Created and Changed carry the
        /// same trailing 2 as the process project type columns.
        /// </summary>
        private static List<GridColumnRepresentative> GetTimeTableCategoryColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "")
                {
                    // The swatch binds to "." and is drawn through DataTemplateColor. Sorting is
                    // taken from ColorCode through SortMemberPath, a different path from the
                    // binding. AdditionalIdentifier is set to Color and Version to 4; the context
                    // menu and tooltip use GridColor, and the header code is empty.
                    TemplateName = "DataTemplateColor",
                    IsVisible = true,
                    ContextMenuTranslationCode = "GridColor",
                    AdditionalIdentifier = "Color",
                    SortMemberPath = "ColorCode",
                    Version = 4,
                    ToolTipTranslationCode = "GridColor"
                },
                new GridColumnRepresentative("Name", "GridName"),
                new GridColumnRepresentative("IsRequired", "GridIsRequired", true, true),
                new GridColumnRepresentative("SortOrder", "GridOrder"),
                new GridColumnRepresentative("ProductionType", "GridProductionType"),

                new GridColumnRepresentative("CreatedBy", "GridCreatedBy", false, false) {FolderTranslationCode = "GridMetaData"},
                new GridColumnRepresentative("LastModifiedBy", "GridLastModifiedBy", false, false) {FolderTranslationCode = "GridMetaData"},
                new GridColumnRepresentative("Created", "GridCreated", longDateFormat, false, 2) {FolderTranslationCode = "GridMetaData"},
                new GridColumnRepresentative("Changed", "GridChanged", longDateFormat, false, 2) {FolderTranslationCode = "GridMetaData"},
            };
        }

        /// <summary>
        /// Insurance columns: name, insurance premium and article summary, all bound to top-level
        /// properties, with no formats, folders or templates.
        /// </summary>
        private static List<GridColumnRepresentative> GetInsuranceColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Name", "GridName"),
                new GridColumnRepresentative("InsurancePremiumColumn", "GridInsurancePremium"),
                new GridColumnRepresentative("ArticleSummary", "GridArticle"),
            };
        }

        /// <summary>
        /// Time table templates show only their name.
        /// </summary>
        private static List<GridColumnRepresentative> GetTimeTableTemplateColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Name", "GridName"),
            };
        }

        /// <summary>
        /// Time table entry templates show their name and sorting number.
        /// </summary>
        private static List<GridColumnRepresentative> GetTimeTableEntryTemplateColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Name", "GridName"),
                new GridColumnRepresentative("SortingNumber", "GridSortingNumber"),
            };
        }

        /// <summary>
        /// Client overrides of an article summary. The default price and the maximum discount use
        /// the fixed format "N2" rather than the numberFormat argument. "N2" is the standard .NET
        /// numeric format with group separators and two decimals, so 1234.5 appears as 1,234.50
        /// under an English culture.
        /// </summary>
        private static List<GridColumnRepresentative> GetArticleSummaryClientOverrideColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Client", "GridClient"),
                new GridColumnRepresentative("Name", "GridName"),
                new GridColumnRepresentative("Info", "GridInfo"),
                new GridColumnRepresentative("Info2", "GridInfo2"),
                new GridColumnRepresentative("Info3", "GridInfo3"),
                new GridColumnRepresentative("Price1GeneralPrice", "GridPrice1DefaultPrice") {Format = "N2", Version = 2},
                new GridColumnRepresentative("MaximumDiscount", "GridMaximumDiscount") {Format = "N2"},
                new GridColumnRepresentative("Hide", "GridHide", true, true),
                new GridColumnRepresentative("Barcode", "GridBarcode"),
            };
        }

        /// <summary>
        /// Process calculation group columns mix paths under Process with properties of the row
        /// itself, namely ActualDailyFlatRate, ActualDiscount and ActualTotalValue. numberFormat
        /// goes only to the four rate and discount columns that pass it.
        /// Process.DayFactorPrecalculated and ActualTotalValue use the two-argument constructor,
        /// without a format.
        /// </summary>
        private static List<GridColumnRepresentative> GetProcessCalculationGroupProcessColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Process.EventName", "GridEventName", true),
                new GridColumnRepresentative("Process.Identifier", "GridIdentifier", true),
                new GridColumnRepresentative("Process.BillingType", "GridBillingType", true),
                new GridColumnRepresentative("Process.SubtotalNetFirstDayNotDiscountedColumn", "GridDailyFlatRateNotDiscounted", numberFormat, true),
                new GridColumnRepresentative("Process.DefaultDiscountForFlatRates", "GridDiscountForFlatRates", numberFormat, true),
                new GridColumnRepresentative("Process.SubtotalNetFirstDayDiscountedColumn", "GridDailyFlatRateDiscounted", numberFormat, true),
                new GridColumnRepresentative("ActualDailyFlatRate", "GridDailyFlatRateDiscounted", numberFormat, true),
                new GridColumnRepresentative("ActualDiscount", "GridActualDiscount", numberFormat, true),
                new GridColumnRepresentative("Process.DayFactorPrecalculated", "GridDayFactor"),
                new GridColumnRepresentative("ActualTotalValue", "GridActualTotalValue"),
            };
        }

        /// <summary>
        /// Builds the processes-in-a-group grid: a visible selection check box, an Order column,
        /// then every process column except any bound to IsSelected, all rebased under
        /// Content.Process. Here the parameters arrive short, long, number and go to
        /// GetProcessColumns in that same order.
        /// </summary>
        private static List<GridColumnRepresentative> GetProcessProjectProcessesGroupProcessesColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            List<GridColumnRepresentative> columns = new List<GridColumnRepresentative>();

            // The check box is set visible, given Index 0 and given Version 2 explicitly. Unlike
            // the working-day variants, it has no IsEnabledBinding, so nothing here ties its
            // enabled state to a row property.
            columns.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.CheckBoxColumn, "IsSelected", "GridSelect")
            {
                IsVisible = true,
                Index = 0,
                Version = 2
            });
            // Order is bound on the row itself and added before the process columns, so it is not
            // given the Content.Process prefix.
            columns.Add(new GridColumnRepresentative("Order", "GridOrder"));

            List<GridColumnRepresentative> processColumns = GetProcessColumns(shortDateFormat, longDateFormat, numberFormat);

            // Removes every process column bound to IsSelected, so the check box added above is
            // the only column with that binding in the result. The comparison runs before
            // prefixing, so it sees the bare binding.
            processColumns.RemoveAll(c => c.Binding == "IsSelected");

            // The return value is not kept; processColumns itself is added on the next line.
            AddBindingPrefix(processColumns, "Content.Process");

            // The process columns follow the check box and the Order column in the returned list.
            columns.AddRange(processColumns);

            return columns;
        }

        /// <summary>
        /// Process group columns: name and process variation, then the subtotal columns under the
        /// GridKeyData folder. There are two subtotal kinds, FlatRate and Normal, each crossed with
        /// three on/off variants: WithoutProcessDiscount, FirstDay and Normalized. That gives 2 × 2
        /// × 2 × 2 = 16 subtotal columns, each bound to the property whose name matches its header
        /// code after the Grid prefix.
        /// </summary>
        private static List<GridColumnRepresentative> GetProcessProjectProcessesGroupsColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Name", "GridName", true),
                new GridColumnRepresentative("ProcessVariation", "GridProcessVariation", true),

                new GridColumnRepresentative("SubtotalFlatRate", "GridSubtotalFlatRate", false, false) {FolderTranslationCode = "GridKeyData"},
                new GridColumnRepresentative("SubtotalFlatRateNormalized", "GridSubtotalFlatRateNormalized", false, false) {FolderTranslationCode = "GridKeyData"},
                new GridColumnRepresentative("SubtotalFlatRateWithoutProcessDiscount", "GridSubtotalFlatRateWithoutProcessDiscount", false, false) {FolderTranslationCode = "GridKeyData"},
                new GridColumnRepresentative("SubtotalFlatRateWithoutProcessDiscountNormalized", "GridSubtotalFlatRateWithoutProcessDiscountNormalized", false, false) {FolderTranslationCode = "GridKeyData"},
                new GridColumnRepresentative("SubtotalFlatRateFirstDay", "GridSubtotalFlatRateFirstDay", false, false) {FolderTranslationCode = "GridKeyData"},
                new GridColumnRepresentative("SubtotalFlatRateFirstDayNormalized", "GridSubtotalFlatRateFirstDayNormalized", false, false) {FolderTranslationCode = "GridKeyData"},
                new GridColumnRepresentative("SubtotalFlatRateWithoutProcessDiscountFirstDay", "GridSubtotalFlatRateWithoutProcessDiscountFirstDay", false, false) {FolderTranslationCode = "GridKeyData"},
                new GridColumnRepresentative("SubtotalFlatRateWithoutProcessDiscountFirstDayNormalized", "GridSubtotalFlatRateWithoutProcessDiscountFirstDayNormalized", false, false) {FolderTranslationCode = "GridKeyData"},
                new GridColumnRepresentative("SubtotalNormal", "GridSubtotalNormal", false, false) {FolderTranslationCode = "GridKeyData"},
                new GridColumnRepresentative("SubtotalNormalNormalized", "GridSubtotalNormalNormalized", false, false) {FolderTranslationCode = "GridKeyData"},
                new GridColumnRepresentative("SubtotalNormalWithoutProcessDiscount", "GridSubtotalNormalWithoutProcessDiscount", false, false) {FolderTranslationCode = "GridKeyData"},
                new GridColumnRepresentative("SubtotalNormalWithoutProcessDiscountNormalized", "GridSubtotalNormalWithoutProcessDiscountNormalized", false, false) {FolderTranslationCode = "GridKeyData"},
                new GridColumnRepresentative("SubtotalNormalFirstDay", "GridSubtotalNormalFirstDay", false, false) {FolderTranslationCode = "GridKeyData"},
                new GridColumnRepresentative("SubtotalNormalFirstDayNormalized", "GridSubtotalNormalFirstDayNormalized", false, false) {FolderTranslationCode = "GridKeyData"},
                new GridColumnRepresentative("SubtotalNormalWithoutProcessDiscountFirstDay", "GridSubtotalNormalWithoutProcessDiscountFirstDay", false, false) {FolderTranslationCode = "GridKeyData"},
                new GridColumnRepresentative("SubtotalNormalWithoutProcessDiscountFirstDayNormalized", "GridSubtotalNormalWithoutProcessDiscountFirstDayNormalized", false, false) {FolderTranslationCode = "GridKeyData"},
            };
        }

        /// <summary>
        /// Takes the person user columns and appends LoggedInColumn last, with the trailing
        /// argument 2. The column is added to the very list GetPersonUserColumns returned, not to a
        /// copy.
        /// </summary>
        private static List<GridColumnRepresentative> GetAdministratePersonUserColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            List<GridColumnRepresentative> cols = GetPersonUserColumns(shortDateFormat, longDateFormat, numberFormat);

            cols.Add(new GridColumnRepresentative("LoggedInColumn", "GridLoggedInColumn", true, true, 2));

            return cols;
        }

        /// <summary>
        /// Billing basket position columns: a child-marker template column with an empty header, a
        /// name template bound to ".", three date text columns, the daily price, and the reason a
        /// position is not billable under the GridValidationError header. Only numberFormat is
        /// used; the date columns carry their own fixed pattern.
        /// </summary>
        private static List<GridColumnRepresentative> GetBillingBasketPositionColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            // Each date column uses the custom pattern "dd.MM.yyyy": two-digit day, two-digit
            // month and four-digit year separated by literal dots. This pattern ignores the
            // shortDateFormat and longDateFormat arguments, so the layout is the same under every
            // culture.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "IsFlatRateChild", "")
                {
                    // Only TemplateName is set. Visibility, sorting and tooltip stay at whatever
                    // the constructor gives, unlike the archived column in
                    // GetProcessProjectColumns, which sets them explicitly.
                    TemplateName = "DataGridTemplateColumnIsContainerChild",
                },

                new GridColumnRepresentative(
                    GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "GridName")
                {
                    TemplateName = "DataGridTemplateColumnBillingBasketName",
                },
                new GridColumnRepresentative(
                    GridColumnRepresentative.GridColumnType.TextColumn, "Position.FirstWorkingDay", "GridFirstWorkingDay")
                {
                    Format = "dd.MM.yyyy",
                },
                new GridColumnRepresentative(
                    GridColumnRepresentative.GridColumnType.TextColumn, "Position.LastWorkingDay", "GridLastWorkingDay")
                {
                    Format = "dd.MM.yyyy",
                },
                new GridColumnRepresentative(
                    GridColumnRepresentative.GridColumnType.TextColumn, "BillingPosition.LastBilledDayColumn", "GridFirstWorkingDay")
                {
                    Format = "dd.MM.yyyy",
                },

                new GridColumnRepresentative(
                    GridColumnRepresentative.GridColumnType.TextColumn, "DailyPrice", "GridDailyPrice")
                {
                    Format = numberFormat,
                },
                new GridColumnRepresentative(
                    GridColumnRepresentative.GridColumnType.TextColumn, "ReasonNotBillable", "GridValidationError"),
            };
        }
    }
}
