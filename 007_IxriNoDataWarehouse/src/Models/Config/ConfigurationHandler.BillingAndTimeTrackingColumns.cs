/*
 * Builds the default column layouts for many data grids as GridColumnRepresentative lists. Each
 * private static factory returns a list built on that call, pairing a binding path with a header
 * code and, where needed, a column type, display format, cell template, or bindings for enabled
 * state, limits and choice items. Several factories compose others: they take a base list from
 * GetArticleColumns, GetArticleSummaryColumns, GetSellingPositionColumns, GetSupplyColumns or
 * GetDeviceCheckTemplateColumns, set visibility, call AddBindingPrefix and then merge the result.
 * GetDefaultConfiguration and Default pass through to GenerateDefaultConfiguration.
 * GenerateGenericPropertyColumns appends hidden columns for the user-defined properties held by
 * DataCollection.CurrentInstance.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.Core.Synchronization.Models;
using System.Net.NetworkInformation;
using QRCoder;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows.Controls;
using IxriNo.DataWarehouse.Models.Enum;
using System.Windows;
using IxriNo.Core.Storing;
using System.Windows.Interop;
using IxriNo.DataWarehouse.Models.Storable.Generic;

namespace IxriNo.DataWarehouse.Models.Config
{
    public partial class ConfigurationHandler
    { 
        #region "Configuration" 

        #region "standard"
        /// <summary>
        /// Billing position grid. Most bindings start with "Position.", so each row object exposes
        /// its position through a Position property. LastBilledDayColumn and AmountUnbilledDays
        /// have no prefix and bind to the row object itself. The list order is the default column
        /// order, and the three working-day and billed-until columns use a fixed
        /// day.month.four-digit-year pattern instead of the date formats passed in.
        /// </summary>
        private static List<GridColumnRepresentative> GetBillingPositionColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            // Each NumericTextBoxColumn gets numberFormat and an IsEnabledBinding that names a row
            // property, so editability can differ from row to row. Plain TextColumns here are
            // display-only values computed on the position.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative(
                        GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "Position", "Position")
                {
                    // The first column binds to the whole Position through a template, so
                    // SortMemberPath gives it a sortable value, the MarkedAsCalculated flag,
                    // instead of the position object.
                    SortMemberPath = "Position.MarkedAsCalculated",
                    TemplateName = "DataGridTemplateColumnMarkedAsCalculated"
                },
                new GridColumnRepresentative(
                        GridColumnRepresentative.GridColumnType.TextColumn, "Position.ArticleSummary.ArticleType.ShortDisplayName", "GridShortArticleType"),
                new GridColumnRepresentative(
                        GridColumnRepresentative.GridColumnType.TextColumn, "Position.Name", "GridName")
                {
                    MarginBinding = "Position.InfoBlockMarginName"
                },
                new GridColumnRepresentative(
                    GridColumnRepresentative.GridColumnType.TextColumn, "Position.Pos", "GridPos"),
                new GridColumnRepresentative(
                    GridColumnRepresentative.GridColumnType.NumericTextBoxColumn, "Position.ChargedAmount", "GridShortChargedAmount")
                {
                    Format = numberFormat,
                    IsEnabledBinding = "IsChargedAmountEnabled",
                    DecimalsBinding = "ChargedAmountDecimals"
                },
                new GridColumnRepresentative(
                    GridColumnRepresentative.GridColumnType.TextColumn, "Position.DynamicAmount", "GridShortDynamicAmount"),
                new GridColumnRepresentative(
                    GridColumnRepresentative.GridColumnType.TextColumn, "Position.UnitColumn", "GridUnit"),
                new GridColumnRepresentative(
                    GridColumnRepresentative.GridColumnType.TextColumn, "Position.DayFactorColumn", "GridDayFactor"),
                new GridColumnRepresentative(
                    GridColumnRepresentative.GridColumnType.TextColumn, "Position.FirstWorkingDay", "GridFirstWorkingDay")
                {
                    Format = "dd.MM.yyyy"
                },
                new GridColumnRepresentative(
                    GridColumnRepresentative.GridColumnType.TextColumn, "Position.LastWorkingDay", "GridLastWorkingDay")
                {
                    Format = "dd.MM.yyyy"
                },
                new GridColumnRepresentative(
                    GridColumnRepresentative.GridColumnType.TextColumn, "LastBilledDayColumn", "GridBilledUntil")
                {
                    Format = "dd.MM.yyyy"
                },
                new GridColumnRepresentative(
                    GridColumnRepresentative.GridColumnType.TextColumn, "AmountUnbilledDays", "GridAmountBillableDaysShort")
                {
                    ToolTipTranslationCode = "GridAmountBillableDays"
                },
                new GridColumnRepresentative(
                    GridColumnRepresentative.GridColumnType.NumericTextBoxColumn, "Position.SinglePrice", "GridSinglePrice")
                {
                    Format = numberFormat,
                    IsEnabledBinding = "IsSinglePriceEnabled"
                },
                new GridColumnRepresentative(
                    GridColumnRepresentative.GridColumnType.NumericTextBoxColumn, "Position.Discount", "GridDiscount")
                {
                    Format = numberFormat,
                    IsEnabledBinding = "IsDiscountEnabled"
                },
                new GridColumnRepresentative(
                    GridColumnRepresentative.GridColumnType.NumericTextBoxColumn, "Position.Discount2", "GridDiscount2")
                {
                    Format = numberFormat,
                    IsEnabledBinding = "IsDiscount2Enabled",
                    MaxValueBinding = "PercentMaxValue"
                },
                new GridColumnRepresentative(
                    GridColumnRepresentative.GridColumnType.TextColumn, "Position.SinglePriceIncludingSubPositions", "SinglePriceAddedUp")
                {
                    Format = numberFormat
                },
                new GridColumnRepresentative(
                    GridColumnRepresentative.GridColumnType.TextColumn, "Position.SinglePriceDiscounted", "GridSinglePriceDiscounted")
                {
                    Format = numberFormat
                },
                new GridColumnRepresentative(
                    GridColumnRepresentative.GridColumnType.TextColumn, "Position.SubtotalNetFirstDayNotDiscounted", "GridSubtotalNetFirstDayNotDiscounted")
                {
                    Format = numberFormat,
                    IsEnabledBinding = "IsSinglePriceEnabled"
                },
                new GridColumnRepresentative(
                    GridColumnRepresentative.GridColumnType.NumericTextBoxColumn, "Position.DailyFlatRate", "GridDailyFlatRate")
                {
                    Format = numberFormat,
                    IsEnabledBinding = "IsFlatRateEnabled"
                },
                new GridColumnRepresentative(
                    GridColumnRepresentative.GridColumnType.TextColumn, "Position.DailyFlatRateDiscountColumn", "GridDailyFlatRateDiscounted"),
                new GridColumnRepresentative(
                    GridColumnRepresentative.GridColumnType.ComboBoxColumn, "Position.BillingType", "GridBillingType")
                {
                    ItemsBinding = "Position.PossibleBillingTypes",
                    IsEnabledBinding = "IsBillingTypeEnabled",
                    UpdateSourceTrigger =  System.Windows.Data.UpdateSourceTrigger.PropertyChanged
                },
                new GridColumnRepresentative(
                    GridColumnRepresentative.GridColumnType.TextColumn, "Position.Tax", "GridTax"),
                new GridColumnRepresentative(
                    GridColumnRepresentative.GridColumnType.TextColumn, "Position.TotalNetColumn", "GridNetValue"),
                new GridColumnRepresentative(
                    GridColumnRepresentative.GridColumnType.TextColumn, "Position.TotalColumn", "GridGrossValue"),
                new GridColumnRepresentative(
                    GridColumnRepresentative.GridColumnType.TextColumn, "Position.PurchasingPriceNormalizedColumn", "GridShortPurchasingPrice"),
                new GridColumnRepresentative(
                    GridColumnRepresentative.GridColumnType.TextColumn, "Position.PurchasingAmountColumn", "GridShortPurchasingAmount"),
                new GridColumnRepresentative(
                    GridColumnRepresentative.GridColumnType.TextColumn, "Position.PurchasingPriceDayFactorColumn", "GridShortPurchasingDayFactor"),
                new GridColumnRepresentative(
                    GridColumnRepresentative.GridColumnType.TextColumn, "Position.PurchasingPriceNormalizedTotalColumn", "GridShortPurchasingPriceNormalizedTotal"),
            };
        }

        /// <summary>
        /// Extra columns for billing basket positions, bound directly on the basket row with no
        /// Position prefix. The bill-until date picker is limited by the row's FirstBillableDate
        /// and LastBillableDate bindings. The day factor is capped by MaxBillableValue. Both are
        /// enabled only while CanHaveBillableDate is true on the row.
        /// </summary>
        private static List<GridColumnRepresentative> GetAdditionalBillingBasketPositionColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            // The returned list holds only these three columns. It is separate from
            // GetBillingPositionColumns, which is the method that supplies the position columns.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative(
                    GridColumnRepresentative.GridColumnType.TextColumn, "AmountBillingDays", "GridBillingDays")
                {
                    // The short header code keeps the column narrow. The tooltip shows the longer
                    // text under GridAmountBillableDays, the same tooltip code the unbilled-days
                    // column uses in the billing position grid.
                    ToolTipTranslationCode = "GridAmountBillableDays"
                },
                new GridColumnRepresentative(
                    GridColumnRepresentative.GridColumnType.DatePickerColumn, "BillingEnd", "GridBillUntil")
                {
                    Format = numberFormat,
                    IsEnabledBinding = "CanHaveBillableDate",
                    MinValueBinding = "FirstBillableDate",
                    MaxValueBinding = "LastBillableDate"
                },
                new GridColumnRepresentative(
                    GridColumnRepresentative.GridColumnType.NumericTextBoxColumn, "DayFactor", "GridFactor")
                {
                    Format = numberFormat,
                    IsEnabledBinding = "CanHaveBillableDate",
                    MaxValueBinding  = "MaxBillableValue"
                },
            };
        }

        /// <summary>
        /// A billing basket is listed by its name only.
        /// </summary>
        private static List<GridColumnRepresentative> GetBillingBasketColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Name", "GridName")
            };
        }

        /// <summary>
        /// Scan codes of an article are shown as one Code column.
        /// </summary>
        private static List<GridColumnRepresentative> GetArticleScanCodeColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Code", "GridScanCode")
            };
        }

        /// <summary>
        /// Columns for choosing an article found by barcode. ScanCode sits on the row, while the
        /// article fields are reached through Article.
        /// </summary>
        private static List<GridColumnRepresentative> GetBarcodeArticleChooseHandlerColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            // The Shortname column is built hidden through the named isVisible argument. The other
            // five use the constructor's default for that argument.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Article.Name", "GridName"),
                new GridColumnRepresentative("Article.Shortname", "GridShortname", isVisible:false),
                new GridColumnRepresentative("Article.ArticleNumber", "GridArticleNumber"),
                new GridColumnRepresentative("ScanCode", "GridScanCode"),
                new GridColumnRepresentative("Article.Barcode", "GridBarcode"),
                new GridColumnRepresentative("Article.SerialNumber", "GridSerialNumber")
            };
        }
        /// <summary>
        /// Per-client settings of an article group: the client company and the maximum discount
        /// allowed to that client.
        /// </summary>
        private static List<GridColumnRepresentative> GetClientArticleGroupColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Client.Company", "GridClient"),
                new GridColumnRepresentative("MaximumDiscount", "GridMaximumDiscount")
            };
        }

        /// <summary>
        /// Rows wrap an order position in Content. A check box bound to IsSelected lets the user
        /// mark the positions to cancel.
        /// </summary>
        private static List<GridColumnRepresentative> GetCancelOrderPositionColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            // The two working-day columns use longDateFormat. The other factories in this file
            // pass shortDateFormat for their date columns.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.CheckBoxColumn, "IsSelected", "GridSelect"),
                new GridColumnRepresentative("Content.Name", "GridName", true),
                new GridColumnRepresentative("Content.ChargedAmount", "GridAmount", true),
                new GridColumnRepresentative("Content.FirstWorkingDay", "GridFirstWorkingDay", longDateFormat, true),
                new GridColumnRepresentative("Content.LastWorkingDay", "GridLastWorkingDay", longDateFormat, true),
            };
        }

        /// <summary>
        /// Reuses the article summary layout for container children. The row exposes the summary as
        /// ArticleSummary, so every summary binding gets that prefix before it is copied into a new
        /// list.
        /// </summary>
        private static List<GridColumnRepresentative> GetContainerChildViewModelColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            var columns = new List<GridColumnRepresentative>();

            // The summary list is a fresh result of the call, so prefixing it in place does not
            // affect any other grid built later.
            var articleSummaryColumns = GetArticleSummaryColumns(shortDateFormat, longDateFormat, numberFormat);
            AddBindingPrefix(articleSummaryColumns, "ArticleSummary");
            columns.AddRange(articleSummaryColumns);

            return columns;
        }

        /// <summary>
        /// Article columns for the parts assignment of a service position. The full article layout
        /// is kept, so users can still turn on the other columns, but only four start visible.
        /// </summary>
        private static List<GridColumnRepresentative> GetServicePositionPartsAssignmentPositionArticleColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            var columns = new List<GridColumnRepresentative>();

            var articleColumns = GetArticleColumns(shortDateFormat, longDateFormat, numberFormat);

            // Visibility is set from the In test of the binding against the four listed paths.
            // Passing shows the column and failing hides it, so every column is assigned a value
            // whatever its earlier IsVisible was.
            foreach(var colum in articleColumns)
            {
                if (colum.Binding.In(new string[] { "Summary.Name", "ArticleNumber", "SerialNumber", "ScanCodesColumn" }))
                    colum.IsVisible = true;
                else
                    colum.IsVisible = false;
            }

            // The prefix is added only after the visibility loop. The loop therefore matches the
            // unprefixed paths, such as "Summary.Name", exactly as GetArticleColumns returns them.
            AddBindingPrefix(articleColumns, "Article");
            columns.AddRange(articleColumns);

            return columns;
        }
        /// <summary>
        /// Spare-part positions use the selling position layout without changes. Note that
        /// GetSellingPositionColumns takes only the short date and number formats.
        /// </summary>
        private static List<GridColumnRepresentative> GetServicePositionPartsAssignmentSparePartPositionColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            var columns = new List<GridColumnRepresentative>();

            var sellingColumns = GetSellingPositionColumns(shortDateFormat, numberFormat);
            
            columns.AddRange(sellingColumns);

            return columns;
        }
        /// <summary>
        /// Spare-part article grid. It starts with a selection column and a quantity column, then
        /// adds the article summary columns reached through Content.ArticleSummary.
        /// </summary>
        private static List<GridColumnRepresentative> GetServicePositionPartsAssignmentSparePartPositionArticleColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            var columns = new List<GridColumnRepresentative>();

            // The binding path "." binds the template to the whole row item. The selection-helper
            // template reads the selection state from there. ContextMenuTranslationCode gives the
            // column a name in the column chooser menu.
            columns.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "GridSelected")
            {
                TemplateName = "DataGridTemplateColumnSelectionHelperMode",
                IsVisible = true,
                ContextMenuTranslationCode = "GridSelected"
            }); 
            // Quantity comes from the wrapped Content, not from the summary, so it is added by
            // hand before the prefixed summary columns.
            columns.Add(new GridColumnRepresentative("Content.Quantity", "GridQuantity", true));

            // The summary layout uses the plain "Name" and "Barcode" paths, while the article
            // layout uses "Summary.Name", which is why the filter names differ from the two
            // article-based factories.
            var articleColumns = GetArticleSummaryColumns(shortDateFormat, longDateFormat, numberFormat);

            foreach (var colum in articleColumns)
            {

                // Only Name, Barcode and ScanCodesColumn pass the In test and stay visible. Every
                // other summary column is hidden but stays in the list.
                if (colum.Binding.In(new string[] { "Name", "Barcode", "ScanCodesColumn" }))
                    colum.IsVisible = true;
                else
                    colum.IsVisible = false;
            }

            // The two-level prefix "Content.ArticleSummary" follows from the row shape: the
            // wrapped position in Content holds the summary. It runs after the filter for the same
            // reason as in the article-based factories.
            AddBindingPrefix(articleColumns, "Content.ArticleSummary");
            columns.AddRange(articleColumns);

            return columns;
        }

        /// <summary>
        /// Defective articles in a receipt return. This has the same shape as the parts-assignment
        /// article grid, with a selection column in front and the article reached through Content
        /// instead of Article.
        /// </summary>
        private static List<GridColumnRepresentative> GetArticleReceiptReturnDefectArticleColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            var columns = new List<GridColumnRepresentative>();
            // The selection column is added to the list before the article columns and is never
            // prefixed, because AddBindingPrefix gets only articleColumns. Its "." path therefore
            // still binds to the whole row.
            columns.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "GridSelected")
            {
                TemplateName = "DataGridTemplateColumnSelectionHelperMode",
                IsVisible = true,
                ContextMenuTranslationCode = "GridSelected"
            });

            // The visibility set is the same four paths as in
            // GetServicePositionPartsAssignmentPositionArticleColumns, so the two grids start with
            // the same visible article fields.
            var articleColumns = GetArticleColumns(shortDateFormat, longDateFormat, numberFormat);

            foreach (var colum in articleColumns)
            {
                if (colum.Binding.In(new string[] { "Summary.Name", "ArticleNumber", "SerialNumber", "ScanCodesColumn" }))
                    colum.IsVisible = true;
                else
                    colum.IsVisible = false;
            }

            // Content is the row property holding the article. The filter above has already run on
            // the unprefixed paths.
            AddBindingPrefix(articleColumns, "Content");
            columns.AddRange(articleColumns);

            return columns;
        }
        /// <summary>
        /// Device check templates assigned to an article summary. The template's own columns are
        /// prefixed with DeviceCheckTemplate, and the assignment's settings follow them.
        /// </summary>
        private static List<GridColumnRepresentative> GetArticleSummaryDeviceCheckTemplateColumns(string shortDateFormat, string longDateFormat, string numberFormat)
            {
                // GetDeviceCheckTemplateColumns takes no format parameters, so the date and number
                // formats passed in are not used for this part of the layout.
                var columns = GetDeviceCheckTemplateColumns();
                // The prefix is applied before the two Add calls. IntervalDays and
                // DeviceCheckBeforeGoodsIssue therefore stay unprefixed and bind to the assignment
                // row, not to the template.
                AddBindingPrefix(columns, "DeviceCheckTemplate");
                columns.Add(new GridColumnRepresentative("IntervalDays", "GridIntervalDays"));
                columns.Add(new GridColumnRepresentative("DeviceCheckBeforeGoodsIssue", "GridDeviceCheckBeforeGoodsIssue", isBool: true));
                return columns;
            }

        /// <summary>
        /// Turnover groups are listed by name only.
        /// </summary>
        private static List<GridColumnRepresentative> GetTurnoverGroupColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>
                    {
                        new GridColumnRepresentative("Name", "GridName")
                    };
        }

        /// <summary>
        /// Cockpit article overview. The first parameter is the long date format and the second the
        /// short one, the reverse of the sibling factories, so positional callers must follow this
        /// signature. All date columns here use shortDateFormat.
        /// </summary>
        private static List<GridColumnRepresentative> GetCockpitArticleColumns(string longDateFormat, string shortDateFormat, string numberFormat)
        {
            // Three columns are built ahead of the list initializer and inserted by reference
            // further down. Their place in the initializer, not the order they are declared in,
            // sets the column order.
            var shortDateFormatColumn = new GridColumnRepresentative("DeliveryDate", "GridDeliveryDate", shortDateFormat, true);
            var returnDeliveryDateColumn = new GridColumnRepresentative("ReturnDeliveryDate", "ReturnDeliveryDate", shortDateFormat, true);
            // Both countdown columns bind the whole row (".") to a blinking template, and their
            // Version is set to 1.
            var daysUntilReturnDueDateColumn = new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "DaysTilReturnDeliveryDate")
            {
                TemplateName = "DataGridTemplateColumnBoundDaysTilReturnDeliveryDateBlinking",
                IsVisible = true,
                Version = 1
            };

            // The columns start with client, article identity and delivery countdown, followed by
            // status and location, then return data, receipt, notes and change tracking.
            return new List<GridColumnRepresentative>
                    {
                        new GridColumnRepresentative("ClientName", "Client"),
                        new GridColumnRepresentative("CurrentClient", "CurrentClient"),
                        new GridColumnRepresentative("Shortname", "GridShortname"),
                        new GridColumnRepresentative("SerialNumber", "SerialNumber"),
                        new GridColumnRepresentative("ArticleName", "Name"),
                        new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "DaysTilDeliveryDate")
                        {
                            TemplateName = "DataGridTemplateColumnBoundDaysTilDeliveryDateBlinking",
                            IsVisible = true,
                            Version = 1
                        },
                        shortDateFormatColumn,
                        new GridColumnRepresentative("Status", "Status"),
                        new GridColumnRepresentative("Note", "Note"),
                        new GridColumnRepresentative("Warehouse", "Warehouse"),
                        new GridColumnRepresentative("Assignment", "Assignment"),
                        new GridColumnRepresentative("Customer", "Customer"),
                        new GridColumnRepresentative("DeliveryAddress", "DeliveryAddress"),
                        returnDeliveryDateColumn,
                        daysUntilReturnDueDateColumn,
                        new GridColumnRepresentative("ProcessIdentifier", "Receipt"),
                        new GridColumnRepresentative("Agent", "Agent"),
                        new GridColumnRepresentative("NoticeText", "Notice"),
                        new GridColumnRepresentative("ConfirmedReturnDate", "ConfirmedReturnDate", shortDateFormat, true),
                        new GridColumnRepresentative("RepairedByDate", "GridRepairedByDateColumn", shortDateFormat, true),
                        new GridColumnRepresentative("ProcessChanged", "GridChanged", shortDateFormat, true),
                        new GridColumnRepresentative("ProcessLastModifiedBy", "GridLastModifiedBy")
                   };
        }

        /// <summary>
        /// Due device checks. Article data comes through ArticleInstance, and the interval settings
        /// come through ArticleSummaryDeviceCheckTemplate.
        /// </summary>
        private static List<GridColumnRepresentative> GetDeviceCheckUserControlArticleColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            // Most entries use the four-argument constructor with two booleans. The interval and
            // offset columns pass false for both, while their neighbours pass false then true,
            // which gives them different defaults from the rest.
            return new List<GridColumnRepresentative>
            {
                        new GridColumnRepresentative("DeviceCheckTemplatesColumn", "GridDeviceCheckTemplate",
                                false, true),
                        new GridColumnRepresentative("ArticleInstance.Summary.Name", "GridName", false, true),
                        new GridColumnRepresentative("LastCheckedDate", "GridLastCheckedDate", shortDateFormat, true
                            ),
                        new GridColumnRepresentative("DueDate", "GridDueDate", shortDateFormat, true),
                        new GridColumnRepresentative("DaysUntilOverDue", "GridDaysUntilOverDue", false, true),
                        new GridColumnRepresentative("ArticleInstance.Summary.Barcode", "GridBarcode", false,
                                true),
                        new GridColumnRepresentative("ArticleInstance.ArticleNumber", "GridArticleNumber", false,
                                true),

                        new GridColumnRepresentative("ArticleInstance.SerialNumber", "GridSerialNumber", false,
                                true),
                        new GridColumnRepresentative("ArticleInstance.ScanCodesColumn", "GridScanCodes", isVisible: true),


                        new GridColumnRepresentative("ArticleInstance.WarehouseStoragePlace",
                            "GridWarehouseStoragePlace", false, true),

                        new GridColumnRepresentative("ArticleSummaryDeviceCheckTemplate.IntervalDays",
                                "GridIntervalDays",
                                false, false),
                        new GridColumnRepresentative("ArticleSummaryDeviceCheckTemplate.IntervalDaysOffset",
                                "GridIntervalDaysOffset",
                                false, false)
                    };
        }
        /// <summary>
        /// Notice categories are listed by name only.
        /// </summary>
        private static List<GridColumnRepresentative> GetNoticeCategoriesColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>
                    {
                        new GridColumnRepresentative("Name", "GridName")
                    };
        }
        /// <summary>
        /// Reminder categories. Next to the name, the columns show the calendar connection data
        /// stored per category and two flags rendered as booleans.
        /// </summary>
        private static List<GridColumnRepresentative> GetReminderCategoriesColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>
                    {
                        new GridColumnRepresentative("Name", "GridName"),
                        new GridColumnRepresentative("UseMicrosoftExchange", "GridUseMicrosoftExchange", isBool: true),
                        new GridColumnRepresentative("ClientId", "GridClientId"),
                        new GridColumnRepresentative("TenantId", "GridTenantId"),
                        new GridColumnRepresentative("CalendarName", "GridCalendarName"),
                        new GridColumnRepresentative("IsDefaultForImport", "GridIsDefaultForImport", isBool: true),
                    };
        }

        /// <summary>
        /// Print server entries. The Template column has its own Version of 2, passed through the
        /// named version argument.
        /// </summary>
        private static List<GridColumnRepresentative> GetPrintServerColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>
                    {
                        new GridColumnRepresentative("Name", "GridName"),
                        new GridColumnRepresentative("OwnerType", "GridOwnerType"),
                        new GridColumnRepresentative("Template", "TEMPLATE", isBool: false, version: 2),
                        new GridColumnRepresentative("PrinterName", "Printer"),
                        new GridColumnRepresentative("VisibleForAll", "VisibleForAll", isBool: true),
                    };
        }
        /// <summary>
        /// Working time model templates. There is one column per weekday, each bound to that day's
        /// hours property with a plain weekday header code, and a vacation day count at the end.
        /// </summary>
        private static List<GridColumnRepresentative> GetWorkingTimeModelTemplateColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>
                    {
                        new GridColumnRepresentative("Name", "GridName"),
                        new GridColumnRepresentative("WorkHoursMonday", "Monday"),
                        new GridColumnRepresentative("WorkHoursTuesday", "Tuesday"),
                        new GridColumnRepresentative("WorkHoursWednesday", "Wednesday"),
                        new GridColumnRepresentative("WorkHoursThursday", "Thursday"),
                        new GridColumnRepresentative("WorkHoursFriday", "Friday"),
                        new GridColumnRepresentative("WorkHoursSaturday", "Saturday"),
                        new GridColumnRepresentative("WorkHoursSunday", "Sunday"),
                        new GridColumnRepresentative("VacationDays", "GridVacationDays"),
                    };
        }

        /// <summary>
        /// Days of a working-day list. The date uses shortDateFormat, the two flag columns are
        /// read-only, and the four factor columns show the computed factor next to its configured
        /// and rental-scale parts.
        /// </summary>
        private static List<GridColumnRepresentative> GetWorkingDayColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>
                    {
                        new GridColumnRepresentative("Date", "GridDate")
                        {
                            // Format is set through the object initializer here, while other
                            // factories pass the format to the constructor.
                            Format = shortDateFormat
                        },

                        new GridColumnRepresentative("IsEventDay", "GridIsEventDay", isBool: true)
                        {
                            Format = shortDateFormat,
                            IsReadOnly = true
                        },
                        new GridColumnRepresentative("IsRollDay", "GridIsRollDay", isBool: true)
                        {
                            Format = shortDateFormat,
                            IsReadOnly = true
                        },
                        new GridColumnRepresentative("TimeColumn", "GridTimes"),
                        new GridColumnRepresentative("FactoredDayFactor", "GridDayFactor"),
                        new GridColumnRepresentative("DayFactor", "GridConfigurableDayFactor"),
                        new GridColumnRepresentative("RentalScaleDayFactor", "GridRentalScaleDayFactor"),
                    };
        }

        /// <summary>
        /// Time tracking presets. IsPaid and IsVisible are shown as boolean columns, and the other
        /// five as text.
        /// </summary>
        private static List<GridColumnRepresentative> GetTimeTrackingPresetColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>
                    {
                        new GridColumnRepresentative("Name", "GridName"),
                        new GridColumnRepresentative("Trade", "GridTrade"),
                        new GridColumnRepresentative("Comment", "GridComment"),
                        new GridColumnRepresentative("Effort", "GridTotalEffort"),
                        new GridColumnRepresentative("Priority", "GridPriority"),
                        new GridColumnRepresentative("IsPaid", "GridIsPaid", isBool: true),
                        new GridColumnRepresentative("IsVisible", "GridIsVisible", isBool: true),
                    };
        }
        /// <summary>
        /// Preset templates, with a flag for automatic creation.
        /// </summary>
        private static List<GridColumnRepresentative> GetTimeTrackingPresetTemplateColumns(string shortDateFormat,  string longDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>
                    {
                        new GridColumnRepresentative("Name", "GridName"),
                        new GridColumnRepresentative("IsAutomatic", "GridCreateAutomatic", isBool: true),
                    };
        }
        /// <summary>
        /// Presets inside a preset template are listed by name only.
        /// </summary>
        private static List<GridColumnRepresentative> GetTimeTrackingPresetTemplatePresetColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>
                    {
                        new GridColumnRepresentative("Name", "GridName"),
                    };
        }

        /// <summary>
        /// The grouped production monitor has three columns. The list is kept in a variable and
        /// returned, so the detailed view can build on a fresh copy.
        /// </summary>
        private static List<GridColumnRepresentative> GetProductionMonitorGroupedColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            var columns = new List<GridColumnRepresentative>
                    {
                        new GridColumnRepresentative("DeliveryDate", "GridDeliveryDate",shortDateFormat, true),
                        new GridColumnRepresentative("Amount", "Amount"),
                        new GridColumnRepresentative("ArticleName", "Article"),
                    };

            return columns;
        }

        /// <summary>
        /// Each call to the grouped factory returns a new list, so appending to it here leaves the
        /// grouped layout itself unchanged. The result has six columns: the grouped three in their
        /// order, then customer, comment and process status.
        /// </summary>
        private static List<GridColumnRepresentative> GetProductionMonitorDetailedColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            var columns = GetProductionMonitorGroupedColumns(shortDateFormat, longDateFormat, numberFormat);
            columns.Add(new GridColumnRepresentative("CustomerName", "Customer"));
            columns.Add(new GridColumnRepresentative("Comment", "GridComment"));
            columns.Add(new GridColumnRepresentative("ProcessState", "ProcessStatus"));

            return columns;
        }

        /// <summary>
        /// Default supply grid: the supply layout without its Supplier column.
        /// </summary>
        private static List<GridColumnRepresentative> GetDefaultSupplyColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            var columns= new List<GridColumnRepresentative>();

            // GetSupplyColumns takes only the short date and number formats, and its result
            // replaces the list created above.
            columns = GetSupplyColumns(shortDateFormat, numberFormat);
            // FirstOrDefault finds the first column bound exactly to "Supplier". If there is none,
            // it returns null and List.Remove(null) returns false without throwing, so the layout
            // is returned unchanged. Only one matching column is removed.
            columns.Remove(columns.FirstOrDefault(column => column.Binding == "Supplier"));

            return columns;
        }

        /// <summary>
        /// Connection settings. The row shows its name, two flags as booleans, and the connection
        /// target and login fields as text.
        /// </summary>
        private static List<GridColumnRepresentative> GetBelvidorConnectionColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>
                    {
                        new GridColumnRepresentative("Name", "GridName"),
                        new GridColumnRepresentative("IsEnabled", "GridIsEnabled", isBool: true),
                        new GridColumnRepresentative("IsConnectionToOwnDatabase", "IsConnectionToOwnDatabase", isBool: true),
                        new GridColumnRepresentative("Url", "GridUrl"),
                        new GridColumnRepresentative("TenantId", "GridTenantId"),
                        new GridColumnRepresentative("Username", "GridUsername"),

                };
        }
        #endregion "standard"

        /// <summary>
        /// Each read calls GetDefaultConfiguration with no path, so nothing is cached at this
        /// level.
        /// </summary>
        public static Configuration Default => GetDefaultConfiguration();

        /// <summary>
        /// Passes the optional path, null by default, on to GenerateDefaultConfiguration and
        /// returns its result as is.
        /// </summary>
        public static Configuration GetDefaultConfiguration(string path = null)
        {
            return GenerateDefaultConfiguration(path);
        }


        /// <summary>
        /// Appends one column for each user-defined property that extends the given owner type to
        /// the caller's list, in the order DataCollection returns them. Every added column starts
        /// hidden, so users must turn it on. version defaults to 2, and folderTranslationCode
        /// groups these columns under one folder.
        /// </summary>
        private static void GenerateGenericPropertyColumns(List<GridColumnRepresentative> columns, OwnerType ownerType, string bindingPrefix = null, int version = 2, string folderTranslationCode= "GridGenericProperties")
        {
            // With no current DataCollection there is nothing to read, and the list is left
            // unchanged.
            if (DataCollection.CurrentInstance != null)
            {
                // Keeps only owner-type extensions whose OwnerType value equals that of ownerType.
                // A property whose OwnerType is null is compared as null instead of throwing. The
                // trailing Select returns each property unchanged.
                var filterdList = DataCollection.CurrentInstance.Properties.Where(p => p.IsOwnerTypeExtension && p.OwnerType?.Value == ownerType.Value).Select(p => p);

                foreach (var property in filterdList)
                {           
                    // The path indexes the prefix by the property's Hashcode. With prefix
                    // "Article" and hash 42 it is "Article[42]". With a null prefix, string
                    // concatenation treats null as empty and gives "[42]", which indexes the row
                    // itself.
                    string modifiedBindingPrefix = bindingPrefix + "[" + property.Hashcode + "]";
                    // A property type adds a column only when it matches one of the six checks
                    // below. Any other type adds nothing. The header text comes straight from
                    // property.Name through Translation, not from a translation code.
                    if (property.PropertyType == PropertyType.Bool)
                    {
                        // Bool values use the DataGridTemplateColumnBool cell template instead of
                        // text.
                        columns.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn,  modifiedBindingPrefix) { Version = version, IsVisible = false, Translation = property.Name, TemplateName = "DataGridTemplateColumnBool", FolderTranslationCode = folderTranslationCode });
                    }
                    if (property.PropertyType == PropertyType.Decimal)
                    {
                        // Decimals use the standard "N2" numeric format, so the value shows two
                        // decimal places with group separators.
                        columns.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.TextColumn, modifiedBindingPrefix) {Version = version, IsVisible = false, Format = "N2", Translation = property.Name, FolderTranslationCode = folderTranslationCode });
                    }
                    if (property.PropertyType == PropertyType.Integer)
                    {
                        // Integer, Text and TextArea all get a plain unformatted text column.
                        // These three branches differ only in the type they test.
                        columns.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.TextColumn, modifiedBindingPrefix) { Version = version, IsVisible = false, Translation = property.Name, FolderTranslationCode = folderTranslationCode });
                    }
                    if (property.PropertyType == PropertyType.Text)
                    {
                        columns.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.TextColumn, modifiedBindingPrefix) { Version = version, IsVisible = false, Translation = property.Name, FolderTranslationCode = folderTranslationCode });
                    }
                    if (property.PropertyType == PropertyType.TextArea)
                    {
                        columns.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.TextColumn, modifiedBindingPrefix) { Version = version, IsVisible = false, Translation = property.Name, FolderTranslationCode = folderTranslationCode });
                    }
                    if (property.PropertyType == PropertyType.YesNo)
                    {
                        // YesNo uses the same bool template as Bool, so both kinds look alike in
                        // the grid.
                        columns.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, modifiedBindingPrefix) { Version = version, IsVisible = false, Translation = property.Name, TemplateName = "DataGridTemplateColumnBool", FolderTranslationCode = folderTranslationCode });
                    }
                }
            }
        }

        #endregion Configuration
    }
}
