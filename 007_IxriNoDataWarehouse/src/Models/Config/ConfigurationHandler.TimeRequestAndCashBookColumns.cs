/*
 * Builds the column definitions for many data grids as lists of GridColumnRepresentative, with one
 * private static factory per grid and a new list on every call. Most columns pair a binding path
 * on the row object with a translation code, and dated or numeric columns also get a format
 * string, either one passed in or a fixed pattern. Some factories build on another. The crew and
 * transport variants append columns to the list from GetTimeRequestColumns or
 * GetBasePositionAssignmentColumns, and GetCashBookProcessColumns takes GetProcessColumns and
 * changes only visibility. Entries keep the order they are written or appended in, so appended
 * columns come last.
 */
using RenreTra.TransferModels;
using CyraRex.DataWarehouse;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Models.Config
{
    public partial class ConfigurationHandler
    {
        /// <summary>
        /// Columns for a selectable time-request grid. Every path starts with Content., one level
        /// below the matching paths in GetTimeRequestColumns, so the row object wraps the request.
        /// The person contact columns sit right after the two template columns here, whereas
        /// GetCrewTimeRequestColumns appends them at the end of its list. Start and End take
        /// longDateFormat together with the trailing 1 and null arguments.
        /// </summary>
        private static List<GridColumnRepresentative> GetSelectableTimeRequestColumns(string longDateFormat, string shortDateFormat, string numberFormat)
        {
            // Both leading entries are template columns bound to "." with an empty string as their
            // third argument, and their translation codes are set through the initializer instead.
            // This concurrent-request template uses the name without the trailing 2 and the codes
            // without the Crew prefix, unlike GetTimeRequestColumns. Both lists keep Version 2 and
            // 4.
            return new List<GridColumnRepresentative> { new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "") { TemplateName = "DataGridTemplateColumnCrewRequestStatus", IsVisible = true, ContextMenuTranslationCode = "GridCrewRequestStatus",ToolTipTranslationCode = "GridCrewRequestStatus", Version = 2 },
                new GridColumnRepresentative( GridColumnRepresentative.GridColumnType.BoundTemplateColumn , ".", "") { TemplateName = "DataGridTemplateColumnCrewConcurrentConfirmedTimeRequestExists", IsVisible = true, ContextMenuTranslationCode = "GridConcurrentConfirmedTimeRequestExists", Version = 4,  ToolTipTranslationCode = "GridConcurrentConfirmedTimeRequestExists"},
                new GridColumnRepresentative("Content.Person.Firstname", "GridFirstname", true),
                new GridColumnRepresentative("Content.Person.Lastname", "GridLastname", true),
                new GridColumnRepresentative("Content.Person.Email", "GridEmail", true),
                new GridColumnRepresentative("Content.Person.Tel", "GridTel", false),
                new GridColumnRepresentative("Content.Person.Tel2", "GridTel2", false),
                new GridColumnRepresentative("Content.Person.Mobile", "GridMobile", false),
                new GridColumnRepresentative("Content.Name", "GridArticlesName", true),
                new GridColumnRepresentative("Content.Shortname","GridShortname",false,false),
                new GridColumnRepresentative("Content.PurchasingPriceColumn","GridPurchasingPrice", true),
                new GridColumnRepresentative("Content.Position.Name", "GridPositionsName", true),
                new GridColumnRepresentative("Content.Process.Identifier", "GridIdentifier",true),
                new GridColumnRepresentative("Content.Process.EventName", "GridCommission",true),
                new GridColumnRepresentative("Content.Process.EventName2", "GridCommission2",false),
                new GridColumnRepresentative("Content.Start", "GridStart", longDateFormat , true, 1, null),
                new GridColumnRepresentative("Content.End","GridEnd", longDateFormat , true, 1, null),
                new GridColumnRepresentative("Content.Notice","GridRequestNotice",true),
                new GridColumnRepresentative("Content.CrewConfirmationStatus","GridCrewConfirmationStatus",true),
                new GridColumnRepresentative("Content.BookingConfirmationStatus","GridBookingConfirmationStatus",true),
                new GridColumnRepresentative("Content.ConcurrentTimeRequests.Count","GridAmountConcurrentTimeRequests",true),
                new GridColumnRepresentative("Content.ConcurrentBookings.Count","GridAmountConcurrentBookings",true)};
        }
        /// <summary>
        /// Crew variant of the time-request grid. It starts from the base list and appends six
        /// person columns, so they come after ConcurrentBookings.Count, 22 entries in all. Its
        /// paths are relative (Person.*, with no Content. prefix) to match the base list rather
        /// than the selectable grid. First name, last name and e-mail pass true, and the three
        /// phone numbers pass false.
        /// </summary>
        private static List<GridColumnRepresentative> GetCrewTimeRequestColumns(string longDateFormat, string shortDateFormat, string numberFormat)
        {
            // GetTimeRequestColumns creates a new list on every call, so appending to it here does
            // not affect the list the transport variant receives.
            var columns = GetTimeRequestColumns(longDateFormat, shortDateFormat, numberFormat);

            columns.Add(new GridColumnRepresentative("Person.Firstname", "GridFirstname", true));
            columns.Add(new GridColumnRepresentative("Person.Lastname", "GridLastname", true));
            columns.Add(new GridColumnRepresentative("Person.Email", "GridEmail", true));
            columns.Add(new GridColumnRepresentative("Person.Tel", "GridTel", false));
            columns.Add(new GridColumnRepresentative("Person.Tel2", "GridTel2", false));
            columns.Add(new GridColumnRepresentative("Person.Mobile", "GridMobile", false));

            return columns;
        }
        /// <summary>
        /// Transport variant that takes the same sixteen base entries in the same order. It then
        /// appends the transport's name and licence number after ConcurrentBookings.Count, 18
        /// entries in all.
        /// </summary>
        private static List<GridColumnRepresentative> GetTransportTimeRequestColumns(string longDateFormat, string shortDateFormat, string numberFormat)
        {
            // A separate call gives this variant its own new list, so these appends and the crew
            // appends never mix.
            var columns = GetTimeRequestColumns(longDateFormat, shortDateFormat, numberFormat);

            columns.Add(new GridColumnRepresentative("Transport.Name", "GridName", true));
            columns.Add(new GridColumnRepresentative("Transport.LicenceNumber", "GridLicenceNumber", true));

            return columns;
        }


        /// <summary>
        /// Shared base for the crew and transport time-request grids, bound directly to the request
        /// through the Article., Position. and Process. paths and plain Start, End and status
        /// paths. It holds sixteen entries, two template columns then fourteen bound columns. Start
        /// and End are the only columns that take a format, longDateFormat. The callers rely on
        /// getting a new list each time, because they append to it.
        /// </summary>
        private static List<GridColumnRepresentative> GetTimeRequestColumns(string longDateFormat, string shortDateFormat, string numberFormat)
        {
            // The concurrent-request template here uses the name ending in 2 and the
            // GridCrew-prefixed context-menu and tooltip codes, with Version 4. The status
            // template before it keeps the same name, codes and Version 2 as the selectable grid.
            return new List<GridColumnRepresentative> { new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "") { TemplateName = "DataGridTemplateColumnCrewRequestStatus", IsVisible = true, ContextMenuTranslationCode = "GridCrewRequestStatus",ToolTipTranslationCode = "GridCrewRequestStatus", Version = 2 },
                new GridColumnRepresentative( GridColumnRepresentative.GridColumnType.BoundTemplateColumn , ".", "") { TemplateName = "DataGridTemplateColumnCrewConcurrentConfirmedTimeRequestExists2", IsVisible = true, ContextMenuTranslationCode = "GridCrewConcurrentConfirmedTimeRequestExists", Version = 4, ToolTipTranslationCode = "GridCrewConcurrentConfirmedTimeRequestExists" },
                new GridColumnRepresentative("Article.Name", "GridArticlesName", true),
                new GridColumnRepresentative("Article.Shortname","GridShortname",false,false),
                new GridColumnRepresentative("Article.PurchasingPriceColumn","GridPurchasingPrice", true),
                new GridColumnRepresentative("Position.Name", "GridPositionsName", true),
                new GridColumnRepresentative("Process.Identifier", "GridIdentifier",true),
                new GridColumnRepresentative("Process.EventName", "GridCommission",true),
                new GridColumnRepresentative("Process.EventName2", "GridCommission2",false),
                new GridColumnRepresentative("Start", "GridStart", longDateFormat , true, 1, null),
                new GridColumnRepresentative("End","GridEnd", longDateFormat , true, 1, null),
                new GridColumnRepresentative("Notice","GridRequestNotice",true),
                new GridColumnRepresentative("CrewConfirmationStatus","GridCrewConfirmationStatus",true),
                new GridColumnRepresentative("BookingConfirmationStatus","GridBookingConfirmationStatus",true),
                new GridColumnRepresentative("ConcurrentTimeRequests.Count","GridAmountConcurrentTimeRequests",true),
                new GridColumnRepresentative("ConcurrentBookings.Count","GridAmountConcurrentBookings",true)};
        }
        /// <summary>
        /// Selectable grid for transport time requests, bound through Content. like the selectable
        /// crew grid. It starts with the transport's name and licence number and has no template
        /// columns and no CrewConfirmationStatus column. Article data comes through
        /// Content.Article.Summary rather than a direct article path. Fifteen columns in all, the
        /// notice, booking status and two count columns last.
        /// </summary>
        private static List<GridColumnRepresentative> GetSelectableTimeRequestTransportColumns(string longDateFormat, string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative> { new GridColumnRepresentative("Content.Transport.Name", "GridName", true),
                new GridColumnRepresentative("Content.Transport.LicenceNumber", "GridLicenceNumber", true),
                new GridColumnRepresentative("Content.Article.Summary.Name", "GridArticlesName", true),
                new GridColumnRepresentative("Content.Article.Summary.Shortname","GridShortname",false,false),
                new GridColumnRepresentative("Content.Article.Summary.PurchasingPriceColumn","GridPurchasingPrice", true),
                new GridColumnRepresentative("Content.Position.Name", "GridPositionsName", true),
                new GridColumnRepresentative("Content.Process.Identifier", "GridIdentifier",true),
                new GridColumnRepresentative("Content.Process.EventName", "GridCommission",true),
                new GridColumnRepresentative("Content.Process.EventName2", "GridCommission2",false),
                new GridColumnRepresentative("Content.Start", "GridStart", longDateFormat , true, 1, null),
                new GridColumnRepresentative("Content.End","GridEnd", longDateFormat , true, 1, null),
                new GridColumnRepresentative("Content.Notice","GridRequestNotice",true),
                new GridColumnRepresentative("Content.BookingConfirmationStatus","GridBookingConfirmationStatus",true),
                new GridColumnRepresentative("Content.ConcurrentTimeRequests.Count","GridAmountConcurrentTimeRequests",true),
                new GridColumnRepresentative("Content.ConcurrentBookings.Count","GridAmountConcurrentBookings",true)};
        }
        /// <summary>
        /// Cash-book grid with name, number, a Balance formatted with numberFormat, the bank
        /// account, and Created and Changed. Created and Changed pass false for both boolean
        /// arguments, the same pattern as in the regular-costs and required-property grids.
        /// </summary>
        private static List<GridColumnRepresentative> GetCashBookColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative> {  new GridColumnRepresentative("Name", "GridName",true),
                        new GridColumnRepresentative("Number", "GridNumber",true),
                        new GridColumnRepresentative("Balance", "GridBalance", numberFormat, true, 1, null),
                        new GridColumnRepresentative("BankAccount", "GridBankAccount",true),
                        new GridColumnRepresentative("Created", "GridCreated",false,false),
                        new GridColumnRepresentative("Changed", "GridChanged",false,false)};
        }
        /// <summary>
        /// Regular-costs grid that uses fixed .NET custom date patterns instead of the passed
        /// formats. MMMM prints the full month name, yyyy the four-digit year, and "yyyy MMMM" the
        /// year, a space and the month name. So a value in month three shows March, then its
        /// four-digit year, then that year followed by March under an English culture. Each pattern
        /// is applied to a separate property, MonthDateTime, YearDateTime and YearMonthDateTime.
        /// </summary>
        private static List<GridColumnRepresentative> GetRegularCostsColumns(string shortDateFormat, string numberFormat)
        {
            // Costs uses the three-argument form with no format string, unlike the numberFormat
            // money columns in the other grids.
            return new List<GridColumnRepresentative> {  new GridColumnRepresentative("MonthDateTime", "GridMonth","MMMM",true, 1, null),
                        new GridColumnRepresentative("YearDateTime", "GridYear","yyyy",true, 1, null),
                        new GridColumnRepresentative("YearMonthDateTime", "GridDate","yyyy MMMM",true, 1, null),
                        new GridColumnRepresentative("Costs", "GridCost", true),
                        new GridColumnRepresentative("Created", "GridCreated",false,false),
                        new GridColumnRepresentative("Changed", "GridChanged",false,false)
                        };
        }
        /// <summary>
        /// Cash-book view of processes. It takes the full process column set from
        /// GetProcessColumns, hides every column, then shows thirteen again by exact Binding match.
        /// Column order and all other settings stay as GetProcessColumns produced them, and only
        /// IsVisible changes. The three format strings are forwarded in the order this method
        /// receives them.
        /// </summary>
        private static List<GridColumnRepresentative> GetCashBookProcessColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            // The list itself is new, but the column objects inside it are the ones
            // GetProcessColumns returned, and their IsVisible flags are changed in place below.
            var columns = new List<GridColumnRepresentative>();
            columns.AddRange(GetProcessColumns(shortDateFormat, longDateFormat, numberFormat));

            // Hiding everything first makes the lookups below a whitelist. Running this loop after
            // them would leave no column visible.
            foreach (var col in columns)
            {
                col.IsVisible = false;
            }

            // Each lookup compares Binding with == (ordinal, case-sensitive) and takes only the
            // first match. A binding that is missing from the list is skipped silently, and a
            // second column with the same binding stays hidden. For example, without an IsArchived
            // column in the process set, twelve columns end up visible.
            var col_ = columns.FirstOrDefault(c => c.Binding == "Created");
            if (col_ != null)
            {
                col_.IsVisible = true;
            }
            col_ = columns.FirstOrDefault(c => c.Binding == "IsArchived");
            if (col_ != null)
            {
                col_.IsVisible = true;
            }
            col_ = columns.FirstOrDefault(c => c.Binding == "IsCancelled");
            if (col_ != null)
            {
                col_.IsVisible = true;
            }
            col_ = columns.FirstOrDefault(c => c.Binding == "Date");
            if (col_ != null)
            {
                col_.IsVisible = true;
            }
            col_ = columns.FirstOrDefault(c => c.Binding == "ProcessType");
            if (col_ != null)
            {
                col_.IsVisible = true;
            }
            col_ = columns.FirstOrDefault(c => c.Binding == "ProcessVariation");
            if (col_ != null)
            {
                col_.IsVisible = true;
            }
            col_ = columns.FirstOrDefault(c => c.Binding == "EventName");
            if (col_ != null)
            {
                col_.IsVisible = true;
            }
            col_ = columns.FirstOrDefault(c => c.Binding == "Identifier");
            if (col_ != null)
            {
                col_.IsVisible = true;
            }
            // The money columns are matched on their full binding string, such as
            // SubtotalDiscountedColumn, so a column bound to a longer path would not match and
            // would stay hidden.
            col_ = columns.FirstOrDefault(c => c.Binding == "SubtotalDiscountedColumn");
            if (col_ != null)
            {
                col_.IsVisible = true;
            }
            col_ = columns.FirstOrDefault(c => c.Binding == "TaxValueColumn");
            if (col_ != null)
            {
                col_.IsVisible = true;
            }
            col_ = columns.FirstOrDefault(c => c.Binding == "TotalColumn");
            if (col_ != null)
            {
                col_.IsVisible = true;
            }
            col_ = columns.FirstOrDefault(c => c.Binding == "PaidClaimsColumn");
            if (col_ != null)
            {
                col_.IsVisible = true;
            }
            col_ = columns.FirstOrDefault(c => c.Binding == "OpenClaimsColumn");
            if (col_ != null)
            {
                col_.IsVisible = true;
            }
            // Hidden columns stay in the returned list rather than being removed, so its length
            // equals what GetProcessColumns returned.
            return columns;
        }
        /// <summary>
        /// Price history of an article per customer, with each row bound directly and process data
        /// reached through Process. The date uses shortDateFormat, and SinglePrice through
        /// TotalPrecalculated use numberFormat. PurchasingPriceNormalized passes false where the
        /// other formatted columns pass true. ProcessType.DisplayName uses the three-argument form
        /// with false.
        /// </summary>
        private static List<GridColumnRepresentative> GetCustomerArticlePriceHistoryColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative> { new GridColumnRepresentative("Process.Identifier","GridProcess",true),
                        new GridColumnRepresentative("Process.Date","GridDate",shortDateFormat, true, 1, null),
                        new GridColumnRepresentative("Process.ProcessType.DisplayName","GridProcessType",false),
                        new GridColumnRepresentative("SinglePrice","GridSinglePrice",numberFormat, true, 1, null),
                        new GridColumnRepresentative("ChargedAmount","GridAmount",numberFormat, true, 1, null),
                        new GridColumnRepresentative("Discount","GridDiscount",numberFormat, true, 1, null),
                        new GridColumnRepresentative("TotalNetIncomeValue","GridSubtotalFull",numberFormat, true, 1, null),
                        new GridColumnRepresentative("Tax","GridTax",numberFormat, true, 1, null),
                        new GridColumnRepresentative("TotalPrecalculated","GridTotal",numberFormat, true, 1, null),
                        new GridColumnRepresentative("PurchasingPriceNormalized","GridPurchasePrice",numberFormat, false, 1, null)
                };
        }
        /// <summary>
        /// Sub-group template grid with three columns. The two Hide flag columns pass true for a
        /// fourth argument that the Name column leaves out.
        /// </summary>
        private static List<GridColumnRepresentative> GetSubGroupTemplateColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative> {  new GridColumnRepresentative("Name", "GridName",true),
                        new GridColumnRepresentative("HideInTimeTracking", "GridHideInTimeTracking", true, true),
                        new GridColumnRepresentative("HideInEmploymentOverview", "GridHideInEmploymentOverview", true, true)
                        };
        }
        /// <summary>
        /// Short-absence process grid: Identifier and the process type's display name come first,
        /// in the three-argument form. The next five columns, including Date and the first and last
        /// working days, use the formatted overload with shortDateFormat.
        /// </summary>
        private static List<GridColumnRepresentative> GetShortAbsenceProcessColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative> {  new GridColumnRepresentative("Identifier", "GridIdentifier",true),
                        new GridColumnRepresentative("ProcessType.DisplayName", "GridProcessType",true),
                        new GridColumnRepresentative("Date", "GridDate", shortDateFormat, true, 1, null),
                        new GridColumnRepresentative("EventName", "GridCommission", shortDateFormat, true, 1, null),
                        new GridColumnRepresentative("FirstWorkingDay", "GridFirstWorkingDay", shortDateFormat, true, 1, null),
                        new GridColumnRepresentative("LastWorkingDay", "GridLastWorkingDay", shortDateFormat, true, 1, null),
                        new GridColumnRepresentative("Comment", "GridComment", shortDateFormat, true, 1, null)
                        };
        }
        /// <summary>
        /// Cost-centre controlling grid. Name and number come through CostCenter., while the three
        /// expected-figure columns use numberFormat and pass 2 where most formatted columns in this
        /// file pass 1.
        /// </summary>
        private static List<GridColumnRepresentative> GetCostCenterControllingColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative> {
                new GridColumnRepresentative("CostCenter.Name", "GridName",true),
                new GridColumnRepresentative("CostCenter.Number", "GridNumber",true),
                new GridColumnRepresentative("Revenue", "GridExpectedRevenue", numberFormat, true, 2, null),
                new GridColumnRepresentative("Costs", "GridExpectedExpenses", numberFormat, true, 2, null),
                new GridColumnRepresentative("ContributionMargin", "GridExpectedContributionMargin", numberFormat, true, 2, null),
                new GridColumnRepresentative("ContributionMarginFactorColumn","GridExpectedContributionMarginFactor", false, true, 2, null)
            };
        }

        /// <summary>
        /// Required object properties, with all four columns in the (bool, bool, int, null) form.
        /// The property and owner-type columns pass false and true, and Created and Changed pass
        /// false and false.
        /// </summary>
        private static List<GridColumnRepresentative> GetRequiredObjectPropertyColumns(string shortdateFormat,string numberFormat)
        {
            return new List<GridColumnRepresentative> {
                new GridColumnRepresentative("ObjectProperty.TranslatedProperty","GridProperty", false, true, 1, null),
                new GridColumnRepresentative("ObjectProperty.OwnerType","GridObjectType", false, true, 1, null),
                new GridColumnRepresentative("Created","GridCreated", false, false, 1, null),
                new GridColumnRepresentative("Changed","GridChanged", false, false, 1, null)
            };
        }

        /// <summary>
        /// Kickback and profit-share grid: type, partner and the computed TotalNetColumn, all in
        /// the three-argument form without a number format.
        /// </summary>
        private static List<GridColumnRepresentative> GetKickbackProfitshareColumns(string shortDateFormat, string dateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative> {
                new GridColumnRepresentative("KickbackProfitshareType","GridKickbackProfitshareType", true),
                new GridColumnRepresentative("Partner","GridKickbackProfitsharePartner", true),
                new GridColumnRepresentative("TotalNetColumn","GridKickbackProfitshareTotalNet", true)
            };
        }

        /// <summary>
        /// Vehicles of a person. LicensePlate is labelled with GridLicenceNumber, the same code the
        /// transport grids use for their LicenceNumber binding.
        /// </summary>
        private static List<GridColumnRepresentative> GetPersonVehicleColumns(string shortDateFormat, string dateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative> {
                new GridColumnRepresentative("Name","GridName", true),
                new GridColumnRepresentative("LicensePlate","GridLicenceNumber", true),
                new GridColumnRepresentative("MaxLoadWeight","GridMaxLoadWeight", true),
                new GridColumnRepresentative("MaxLoadVolume","GridMaxLoadVolume", true)
            };
        }

        /// <summary>
        /// Mass-disposal history with amount before name, both in the unformatted three-argument
        /// form.
        /// </summary>
        private static List<GridColumnRepresentative> GetMassDisposalHistoryColumns(string shortDateFormat, string dateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative> {
                new GridColumnRepresentative("ChargedAmount","GridAmount", true),
                new GridColumnRepresentative("Name","GridName", true)
            };
        }
        /// <summary>
        /// Crew position selection, led by a CheckBoxColumn bound to the wrapper row's IsSelected,
        /// then Content.* paths for the position. First and last working day take dateFormat, not
        /// shortDateFormat. The last four columns pass false and false. The transport selection
        /// grid shares the paths of the first seven entries but has none of these four.
        /// </summary>
        private static List<GridColumnRepresentative> GetCrewPositionSelectionColumns(string shortDateFormat, string dateFormat, string numberFormat)
        {
            // The type-first constructor gets GridSelect as its third argument here, where the
            // template columns pass an empty string. The binding is the row's own IsSelected
            // rather than a path under Content.
            return new List<GridColumnRepresentative> {
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.CheckBoxColumn,"IsSelected", "GridSelect"),
                new GridColumnRepresentative("Content.Name","GridName", true),
                new GridColumnRepresentative("Content.FirstWorkingDay","GridFirstWorkingDay", dateFormat, true, 1, null),
                new GridColumnRepresentative("Content.LastWorkingDay","GridLastWorkingDay", dateFormat, true, 1, null),
                new GridColumnRepresentative("Content.ChargedAmount","GridAmount", true),
                new GridColumnRepresentative("Content.Amount","GridDisposedCrewQuantity", true),
                new GridColumnRepresentative("Content.DisposedCrewTransportConcatted","GridDisposedCrew", true),
                new GridColumnRepresentative("Content.PositionSubGroupPath","GridPositionSubGroupName", false, false),
                new GridColumnRepresentative("Content.ShortName","GridShortname",false, false),
                new GridColumnRepresentative("Content.Comment","GridPositionComment", false, false),
                new GridColumnRepresentative("Content.Comment2","GridPositionComment2",false, false)
            };
        }
        /// <summary>
        /// Transport counterpart of the crew selection with the same seven paths and formats. It
        /// differs in the translation codes for Content.Amount and
        /// Content.DisposedCrewTransportConcatted and has no trailing columns.
        /// </summary>
        private static List<GridColumnRepresentative> GetTransportPositionSelectionColumns(string shortDateFormat, string dateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative> {
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.CheckBoxColumn,"IsSelected", "GridSelect"),
                new GridColumnRepresentative("Content.Name","GridName", true),
                new GridColumnRepresentative("Content.FirstWorkingDay","GridFirstWorkingDay", dateFormat, true, 1, null),
                new GridColumnRepresentative("Content.LastWorkingDay","GridLastWorkingDay", dateFormat, true, 1, null),
                new GridColumnRepresentative("Content.ChargedAmount","GridAmount", true),
                new GridColumnRepresentative("Content.Amount","GridDisposedTransportQuantity", true),
                new GridColumnRepresentative("Content.DisposedCrewTransportConcatted","GridDisposedTransport", true)
            };
        }

        /// <summary>
        /// Examination-date groups: name, category type and interval days, all in the (bool, bool,
        /// int, null) form with no format. The list is built into result and returned unchanged.
        /// </summary>
        private static List<GridColumnRepresentative> GetExaminationDateGroupColumns(string longDateFormat, string shortSateFormat, string numberFormat)
        {
            var result = new List<GridColumnRepresentative> {
                new GridColumnRepresentative("Name","GridName", false, true, 1, null),
                new GridColumnRepresentative("ExaminationDateGroupType","GridCategory", false, true, 1, null),
                new GridColumnRepresentative("IntervalDays","GridIntervalDays", false, true, 1, null)
            };

            return result;
        }

        /// <summary>
        /// Examination dates: the group column in the boolean form, then the last and next
        /// examination dates, both formatted with shortDateFormat.
        /// </summary>
        private static List<GridColumnRepresentative> GetExaminationDateColumns(string longDateFormat, string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative> {
                new GridColumnRepresentative("ExaminationDateGroup","ExaminationDateGroup", false, true, 1, null),
                new GridColumnRepresentative("LastExaminationDate","GridLastExamination", shortDateFormat, true, 1, null),
                new GridColumnRepresentative("NextExaminationDate","GridNextExamination", shortDateFormat, true, 1, null)
            };
        }
        /// <summary>
        /// Crew position assignment, which starts from the thirteen base columns and appends six
        /// Content.Person.* columns, 19 in all. Unlike GetCrewTimeRequestColumns, these paths keep
        /// the Content. prefix to match the base list, which also binds through Content.
        /// </summary>
        private static List<GridColumnRepresentative> GetCrewPositionAssignmentColumns(string longDateFormat, string shortDateFormat, string numberFormat)
        {
            // GetBasePositionAssignmentColumns returns a new list on every call, so these appends
            // stay local to this grid.
            var columns = GetBasePositionAssignmentColumns(longDateFormat, shortDateFormat, numberFormat);

            columns.Add(new GridColumnRepresentative("Content.Person.Firstname", "GridFirstname", true));
            columns.Add(new GridColumnRepresentative("Content.Person.Lastname", "GridLastname", true));
            columns.Add(new GridColumnRepresentative("Content.Person.Email", "GridEmail", true));
            columns.Add(new GridColumnRepresentative("Content.Person.Tel", "GridTel", false));
            columns.Add(new GridColumnRepresentative("Content.Person.Tel2", "GridTel2", false));
            columns.Add(new GridColumnRepresentative("Content.Person.Mobile", "GridMobile", false));

            return columns;
        }
        /// <summary>
        /// Transport counterpart: the thirteen base columns plus the transport's name and licence
        /// number under Content.Transport, 15 in all.
        /// </summary>
        private static List<GridColumnRepresentative> GetTransportPositionAssignmentColumns(string longDateFormat, string shortDateFormat, string numberFormat)
        {
            var columns = GetBasePositionAssignmentColumns(longDateFormat, shortDateFormat, numberFormat);

            columns.Add(new GridColumnRepresentative("Content.Transport.Name", "GridName", true));
            columns.Add(new GridColumnRepresentative("Content.Transport.LicenceNumber", "GridLicenceNumber", true));

            return columns;
        }

        /// <summary>
        /// Shared base for the position-assignment grids. It binds Content properties whose names
        /// end in Concatted or Amount where the time-request grids bind single fields such as
        /// Notice and ConcurrentTimeRequests.Count. The order is the selection checkbox, two
        /// template columns, three article columns, start and end, then notices, statuses and the
        /// two counts.
        /// </summary>
        private static List<GridColumnRepresentative> GetBasePositionAssignmentColumns(string longDateFormat, string shortDateFormat, string numberFormat)
        {
            // The concurrent-request template reuses the name from the selectable time-request
            // grid, with Position-prefixed translation codes and Version 6 instead of 4. The
            // Shortname column uses the boolean six-argument form with false and false.
            return new List<GridColumnRepresentative> {
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.CheckBoxColumn,"IsSelected", "GridSelect"),
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "")
                { TemplateName = "DataGridTemplateColumnPositionAssignmentRequestStatus",
                    IsVisible = true,
                    ContextMenuTranslationCode = "GridPositionAssignmentRequestStatus",
                    ToolTipTranslationCode = "GridPositionAssignmentRequestStatus",
                    Version = 2 },
                new GridColumnRepresentative( GridColumnRepresentative.GridColumnType.BoundTemplateColumn , ".", "")
                { TemplateName = "DataGridTemplateColumnCrewConcurrentConfirmedTimeRequestExists",
                    IsVisible = true,
                    ContextMenuTranslationCode = "GridPositionConcurrentConfirmedTimeRequestExists",
                    Version = 6, ToolTipTranslationCode = "GridPositionConcurrentConfirmedTimeRequestExists"},
                new GridColumnRepresentative("Content.Article.Summary.Name", "GridArticlesName", true),
                new GridColumnRepresentative("Content.Article.Summary.Shortname","GridShortname",false, false, 1, null),
                new GridColumnRepresentative("Content.Article.PurchasingPriceColumn","GridPurchasingPrice", true),
                new GridColumnRepresentative("Content.Start", "GridStart", longDateFormat , true, 1, null),
                new GridColumnRepresentative("Content.End","GridEnd", longDateFormat , true, 1, null),
                new GridColumnRepresentative("Content.NoticesConcatted","GridRequestNotice",true),
                new GridColumnRepresentative("Content.ConfirmationStatusValuesConcatted","GridConfirmationStatus",true),
                new GridColumnRepresentative("Content.BookingConfirmationStatusValuesConcatted","GridBookingConfirmationStatus",true),
                new GridColumnRepresentative("Content.ConcurrentTimeRequestsAmount","GridAmountConcurrentTimeRequests",true),
                new GridColumnRepresentative("Content.ConcurrentTimeRequestsBookingAmount","GridAmountConcurrentBookings",true)};
        }
        /// <summary>
        /// Release groups: four fields in the boolean form, then Created and Changed formatted with
        /// shortDateFormat, unlike the cash-book grid, whose Created and Changed pass false and
        /// false.
        /// </summary>
        private static List<GridColumnRepresentative> GetReleaseGroupColumns(string dateFormat, string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative> {
                new GridColumnRepresentative("Name","GridName",false, true, 1, null),
                new GridColumnRepresentative("PricePerDay","GridPricePerDay", false, true, 1, null),
                new GridColumnRepresentative("RentFreeDays","GridRentFreeDays", false, true, 1, null),
                new GridColumnRepresentative("Abbreviation","Abbreviation", false, true, 1, null),
                new GridColumnRepresentative("Created","GridCreated",shortDateFormat, true, 1, null),
                new GridColumnRepresentative("Changed","GridChanged",shortDateFormat, true, 1, null)
            };
        }

        /// <summary>
        /// Grouped device movements. BookingDate, RentFreeUntil, RentChargedUntil and ReleasedDate
        /// take shortDateFormat, while Amount, AmountVL and ReleaseGroup use the (bool, bool, int,
        /// null) form without a format.
        /// </summary>
        private static List<GridColumnRepresentative> GetDeviceMovementColumnsGrouped(string dateFormat, string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative> {
                new GridColumnRepresentative("BookingDate","GridBookingDate",shortDateFormat, true, 1, null),
                new GridColumnRepresentative("Amount","GridAmount",false, true, 1, null),
                new GridColumnRepresentative("AmountVL","GridAmountVL",false, true, 1, null),
                new GridColumnRepresentative("ReleaseGroup","GridReleaseGroup",false, true, 1, null),
                new GridColumnRepresentative("RentFreeUntil","GridRentFreeUntil",shortDateFormat, true, 1, null),
                new GridColumnRepresentative("RentChargedUntil","GridRentChargedUntil",shortDateFormat, true, 1, null),
                new GridColumnRepresentative("ReleasedDate","GridReleasedDate",shortDateFormat, true, 1, null)
            };
        }
    }
}
