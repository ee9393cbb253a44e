/*
 * Builds the column layout and row plumbing shared by the KPI reports, which show turnover,
 * contribution margin and optionally an amount per month. GetAmountMonths and GetYearMonthByIndex
 * lay out the months as slots keyed by index. When year-over-year comparison is on, each month is
 * directly followed by its prior-year month. GetReportFieldsSums and GetReportFieldsTurnoverMargin
 * turn those slots into ReportField definitions, and AddSumColumnsToDictionary fills row values
 * for the total columns in the same order. Fields and row values are matched purely by position,
 * so both sides must emit the total block and the month block in the same sequence.
 * CreateDataTableFromData turns the fields and rows into a DataTable and optional WPF grid
 * columns, while GetStartEndToSelect and GetMinMaxSelectDates widen the requested range for the
 * database query.
 */
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Reporting;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Controls;

namespace IxriNo.DataWarehouse.Controller.KpiReporting
{

    /// <summary>
    /// Helper-Controller
    /// </summary>
    public class KpiReportingBaseController
    {
        /// <summary>
        /// Maps consecutive keys from 0 to one slot per month, from the month of start through the
        /// month of end. With comparison on, each month is followed by a slot for the same month
        /// one year earlier, flagged IsYearBefore. Take a start in November of year Y and an end in
        /// February of Y+1: keys 0 to 7 read 11/Y, 11/Y-1, 12/Y, 12/Y-1, 1/Y+1, 1/Y, 2/Y+1, 2/Y.
        /// The days of start and end are ignored, and an end month before the start month yields an
        /// empty dictionary.
        /// </summary>
        public static Dictionary<int, YearMonthIndexHelper> GetYearMonthByIndex(DateTime start, DateTime end, bool yearOverYearComparison)
        {
            var result = new Dictionary<int, YearMonthIndexHelper>();

            // Counted without doubling because each pass of the loop adds the prior-year slot
            // itself; passing the flag here would produce twice as many months.
            var amountMonths = GetAmountMonths(start, end, false);

            var thisDate = new DateTime(start.Year, start.Month, 1);

            var internalCount = 0;
            for (int i = 0; i < amountMonths; i++)
            {
                var thisyearMonthIndexHelper = new YearMonthIndexHelper();
                thisyearMonthIndexHelper.Year = thisDate.Year;
                thisyearMonthIndexHelper.Month = thisDate.Month;
                // The label is month/year without zero padding, so month 3 of year Y becomes
                // "3/Y"; column captions embed it.
                thisyearMonthIndexHelper.YearMonthString = string.Format("{0}/{1}", thisDate.Month, thisDate.Year);
                result.Add(internalCount, thisyearMonthIndexHelper);
                internalCount++;

                // The prior-year slot keeps the month and only subtracts one year, so every
                // current slot is immediately followed by its comparison slot.
                if (yearOverYearComparison)
                {
                    // Vorjahresmonat
                    var thisyearMonthIndexHelperBefore = new YearMonthIndexHelper();
                    thisyearMonthIndexHelperBefore.Year = thisDate.AddYears(-1).Year;
                    thisyearMonthIndexHelperBefore.Month = thisDate.Month;
                    thisyearMonthIndexHelperBefore.YearMonthString = string.Format("{0}/{1}", thisDate.Month, thisDate.AddYears(-1).Year);
                    thisyearMonthIndexHelperBefore.IsYearBefore = true;
                    result.Add(internalCount, thisyearMonthIndexHelperBefore);
                    internalCount++;
                }

                thisDate = thisDate.AddMonths(1);
            }

            return result;
        }

        /// <summary>
        /// Counts the calendar months touched from start to end inclusive, ignoring days: the year
        /// difference times 12, plus the month difference, plus one. A start in November and an end
        /// in February of the next year gives 12 + (2 - 11) + 1 = 4. With the comparison flag the
        /// count doubles to 8, matching the number of slots from GetYearMonthByIndex. An end month
        /// before the start month gives zero or a negative count, so the callers' loops run zero
        /// times.
        /// </summary>
        public static int GetAmountMonths(DateTime start, DateTime end, bool yearOverYearComparison)
        {
            var amountYears = end.Year - start.Year;
            var amountMonths = end.Month - start.Month;
            var finalAmoungMonth = (amountYears * 12) + amountMonths + 1;

            if (yearOverYearComparison)
            {
                finalAmoungMonth = finalAmoungMonth * 2;
            }
            return finalAmoungMonth;
        }


        /// <summary>
        /// Builds the column definitions for the turnover/margin part of a report, with keys
        /// starting at 0. The optional total columns come first. Then each month slot gets an
        /// optional amount column, a turnover column and a contribution-margin column. Captions
        /// combine the translated label with the slot's month string, and prior-year slots get the
        /// prefix "VJ". That prefix also keeps their names distinct from the current-year ones once
        /// they become DataTable column names.
        /// </summary>
        public static Dictionary<int, ReportField> GetReportFieldsTurnoverMargin(DateTime start, DateTime end, bool yearOverYearComparison, bool addSumColumn, bool addAmountColumn)
        {
            var result = new Dictionary<int, ReportField>();

            var dataCollection = DataCollection.CurrentInstance;

            var amountTranslation = dataCollection.GetTranslation("Amount");
            var turnoverTranslation = dataCollection.GetTranslation("ReportingTurnover");
            var contributionMarge = dataCollection.GetTranslation("ReportingCM");

            // Starts at -1 because every add pre-increments, so the first key is 0;
            // GetReportFieldsSums returns the last key it used, so the month loop continues right
            // after it.
            var internalCount = -1;
            if (addSumColumn)
            {
                internalCount = GetReportFieldsSums(yearOverYearComparison, addSumColumn, addAmountColumn, result, amountTranslation, turnoverTranslation, contributionMarge, internalCount);
            }

            // Called with the same comparison flag as GetYearMonthByIndex below, so this count
            // equals its number of slots and every index i exists there.
            var amountMonths = GetAmountMonths(start, end, yearOverYearComparison);

            var yearMonthByIndex = GetYearMonthByIndex(start, end, yearOverYearComparison);
            for (int i = 0; i < amountMonths; i++)
            {
                // When enabled, amount comes before turnover and margin for each slot; a caller
                // building row values must emit them per slot in this same order.
                if (addAmountColumn)
                {
                    var currentReportfieldTranslationCodeAmount = string.Format("{0} {1}", amountTranslation, yearMonthByIndex[i].YearMonthString);
                    if (yearMonthByIndex[i].IsYearBefore)
                    {
                        currentReportfieldTranslationCodeAmount = string.Format("VJ {0}", currentReportfieldTranslationCodeAmount);
                    }

                    var currentReportfieldAmount = new ReportField()
                    {
                        TranslationCode = currentReportfieldTranslationCodeAmount,
                        Query = "",
                        ComposeMethod = new ReportField.ComposeMethodDelegate(ReportField.ComposeSum),
                        Format = "N2"
                    };

                    internalCount++;
                    result.Add(internalCount, currentReportfieldAmount);
                }

                var currentReportfieldTranslationCodeTurnover = string.Format("{0} {1}", turnoverTranslation, yearMonthByIndex[i].YearMonthString);
                if (yearMonthByIndex[i].IsYearBefore)
                {
                    currentReportfieldTranslationCodeTurnover = string.Format("VJ {0}", currentReportfieldTranslationCodeTurnover);
                }

                var currentReportfieldTurnover = new ReportField()
                {
                    TranslationCode = currentReportfieldTranslationCodeTurnover,
                    Query = "",
                    ComposeMethod = new ReportField.ComposeMethodDelegate(ReportField.ComposeSum),
                    Format = "N2"
                };
                internalCount++;
                result.Add(internalCount, currentReportfieldTurnover);

                var currentReportfieldTranslationCodeCM = string.Format("{0} {1}", contributionMarge, yearMonthByIndex[i].YearMonthString);
                if (yearMonthByIndex[i].IsYearBefore)
                {
                    currentReportfieldTranslationCodeCM = string.Format("VJ {0}", currentReportfieldTranslationCodeCM);
                }

                var currentReportfieldCM = new ReportField()
                {
                    TranslationCode = currentReportfieldTranslationCodeCM,
                    Query = "",
                    ComposeMethod = new ReportField.ComposeMethodDelegate(ReportField.ComposeSum),
                    Format = "N2"
                };
                internalCount++;
                result.Add(internalCount, currentReportfieldCM);
            }

            return result;
        }

        /// <summary>
        /// Appends the total column definitions to result using keys pre-incremented from counter,
        /// and returns the last key used. The order is amount total if enabled, turnover total and
        /// margin total, then, with comparison on, the same for the prior year. Starting from -1
        /// with no amount and no comparison, it adds keys 0 and 1 and returns 1.
        /// AddSumColumnsToDictionary supplies the values for these columns, so its order must stay
        /// identical.
        /// </summary>
        public static int GetReportFieldsSums(bool yearOverYearComparison, bool addSumColumn, bool addAmountColumn, Dictionary<int, ReportField> result, string amount, string turnover, string contributionMarge, int counter)
        {
            if (addAmountColumn)
            {
                var customerTranslationCodeTotal = "AmountTotal";
                var customerTotal = new ReportField()
                {
                    TranslationCode = customerTranslationCodeTotal,
                    Query = "",
                    ComposeMethod = new ReportField.ComposeMethodDelegate(ReportField.ComposeSum),
                    Format = "N2"
                };

                counter++;
                result.Add(counter, customerTotal);
            }

            var customerTranslationCodeTotalTurnover = "TurnoverTotal";
            var customerTotalTurnover = new ReportField()
            {
                TranslationCode = customerTranslationCodeTotalTurnover,
                Query = "",
                ComposeMethod = new ReportField.ComposeMethodDelegate(ReportField.ComposeSum),
                Format = "N2"
            };
            counter++;
            result.Add(counter, customerTotalTurnover);

            var customerTranslationCodeTotalMargin = "ReportingCMTotal";
            var customerTotalMargin = new ReportField()
            {
                TranslationCode = customerTranslationCodeTotalMargin,
                Query = "",
                ComposeMethod = new ReportField.ComposeMethodDelegate(ReportField.ComposeSum),
                Format = "N2"
            };
            counter++;
            result.Add(counter, customerTotalMargin);

            if (yearOverYearComparison)
            {
                if (addAmountColumn)
                {
                    var customerTranslationCodeTotalBeforeAmount = "AmountTotalYearBefore";
                    var customerTotalBeforeAmount = new ReportField()
                    {
                        TranslationCode = customerTranslationCodeTotalBeforeAmount,
                        Query = "",
                        ComposeMethod = new ReportField.ComposeMethodDelegate(ReportField.ComposeSum),
                        Format = "N2"
                    };
                    counter++;
                    result.Add(counter, customerTotalBeforeAmount);
                }

                var customerTranslationCodeTotalBeforeTurnover = "TurnoverTotalYearBefore";
                var customerTotalBeforeTurnover = new ReportField()
                {
                    TranslationCode = customerTranslationCodeTotalBeforeTurnover,
                    Query = "",
                    ComposeMethod = new ReportField.ComposeMethodDelegate(ReportField.ComposeSum),
                    Format = "N2"
                };
                counter++;
                result.Add(counter, customerTotalBeforeTurnover);

                var customerTranslationCodeTotalBeforeMargin = "CMTotalYearBefore";
                var customerTotalBeforeMargin = new ReportField()
                {
                    TranslationCode = customerTranslationCodeTotalBeforeMargin,
                    Query = "",
                    ComposeMethod = new ReportField.ComposeMethodDelegate(ReportField.ComposeSum),
                    Format = "N2"
                };
                counter++;
                result.Add(counter, customerTotalBeforeMargin);
            }

            return counter;
        }

        /// <summary>
        /// Appends the turnover/margin fields to a caller's own field dictionary, renumbering them
        /// from result.Count so they follow the caller's fields. With the customer report's keys 0
        /// to 2, the first appended field gets key 3. This relies on result's keys being exactly 0
        /// to Count - 1; otherwise a key can collide and Add throws.
        /// </summary>
        public static void AddBaseFieldsToOwnReportFields(DateTime start, DateTime end, bool yearOverYearComparison, bool addSumColumn, bool addAmountColumn, Dictionary<int, ReportField> result)
        {
            var reportFieldsTurnoverMargin = GetReportFieldsTurnoverMargin(start, end, yearOverYearComparison, addSumColumn, addAmountColumn);
            var newInternalCount = result.Count;
            foreach (var reportField in reportFieldsTurnoverMargin)
            {
                result.Add(newInternalCount, reportField.Value);
                newInternalCount++;
            }
        }

        /// <summary>
        /// Returns the range to query. The end is kept, and with comparison on the start moves back
        /// one year, so the rows for the prior-year slots are fetched too. The widened range also
        /// covers every month in between.
        /// </summary>
        public static void GetStartEndToSelect(DateTime start, DateTime end, bool yearOverYearComparison, out DateTime startToSelect, out DateTime endToSelect)
        {
            startToSelect = start;
            endToSelect = end;

            if (yearOverYearComparison)
            {
                // Wir wählen zusätzlich den Zeitraum ab dem Vorjahr aus.
                startToSelect = start.AddYears(-1);
            }
        }

        /// <summary>
        /// Creates a DataTable whose columns are the report fields in the order the dictionary
        /// enumerates them, named by TranslationCode and typed SortableObject. It optionally
        /// rebuilds the given WPF grid column collection to match. Item i of each row is composed
        /// through field i's ComposeMethod into column i, so rows must list their values in exactly
        /// the field order. Two fields with the same TranslationCode make Columns.Add throw
        /// DuplicateNameException.
        /// </summary>
        public static DataTable CreateDataTableFromData(Configuration configuration, Dictionary<int, ReportField> reportFields, List<ReportDataRow> rows, DateTime start, DateTime end, bool yearOverYearComparison, System.Collections.ObjectModel.ObservableCollection<DataGridColumn> gridColumns = null)
        {
            DataTable tableToDisplay = new DataTable();
            if (gridColumns != null)
            {
                // Cleared first so repeated calls replace the grid's columns rather than appending
                // to them.
                gridColumns.Clear();
            }

            var report = new Models.Storable.Report();
            report.ReportQuery = new ReportQuery();
            foreach (var reportField in reportFields)
            {
                report.ReportQuery.ReportFields.Add(reportField.Value);
            }

            foreach (var reportField in report.ReportQuery.ReportFields)
            {
                if (gridColumns != null)
                {
                    DataGridTextColumn dataGridTextColumn = new DataGridTextColumn();
                    dataGridTextColumn.CanUserSort = true;
                    dataGridTextColumn.Header = configuration.TranslationCollection.GetTranslation(reportField.TranslationCode);
                    // Binds to the Content of the indexed entry named by the field's
                    // TranslationCode, and sorts by that same column name.
                    dataGridTextColumn.Binding = new System.Windows.Data.Binding("[" + reportField.TranslationCode + "].Content");
                    dataGridTextColumn.SortMemberPath = reportField.TranslationCode;
                    gridColumns.Add(dataGridTextColumn);
                }
                tableToDisplay.Columns.Add(reportField.TranslationCode, typeof(SortableObject));
            }

            // Step 4: Add Rows
            foreach (var row in rows)
            {
                DataRow dr = tableToDisplay.NewRow();
                // Driven by the row's item count, so a row with more items than there are fields
                // would throw at Columns[i].
                for (int i = 0; i < row.Items.Count; i++)
                {
                    // Each cell passes a one-element list, holding only this item's content, to
                    // the compose delegate of the field at the same index.
                    dr[tableToDisplay.Columns[i].ColumnName] = report.ReportQuery.ReportFields[i].ComposeMethod(report.ReportQuery.ReportFields[i], new List<SortableObject> { row.Items[i].Content });
                }
                tableToDisplay.Rows.Add(dr);
            }

            return tableToDisplay;
        }

        /// <summary>
        /// Widens the range to whole months. minDate is midnight on the first of start's month, and
        /// maxDate is 23:59:59 on the last day of end's month, so an end in February of a leap year
        /// gives the 29th. These bounds become the query's date parameters.
        /// </summary>
        public static void GetMinMaxSelectDates(DateTime start, DateTime end, out DateTime minDate, out DateTime maxDate)
        {
            minDate = new DateTime(start.Year, start.Month, 1);
            maxDate = new DateTime(end.Year, end.Month, DateTime.DaysInMonth(end.Year, end.Month), 23, 59, 59);
        }

        /// <summary>
        /// Adds a group's totals to a row's value dictionary in the same order in which
        /// GetReportFieldsSums creates the total columns. Unlike that method, it treats counter as
        /// the next free key and returns the next free key after the last added value. Starting at
        /// 3 with no amount and no comparison, it adds keys 3 and 4 and returns 5.
        /// </summary>
        public static int AddSumColumnsToDictionary(bool yearOverYearComparison, bool addAmountColumn, KpiReportingBaseAmountSelectionResultHelperGroup group, Dictionary<int, object> dictToDisplay, int counter)
        {
            if (addAmountColumn)
            {
                dictToDisplay.Add(counter, group.TotalAmount);
                counter++;
            }
            dictToDisplay.Add(counter, group.TotalTurnover);
            counter++;
            dictToDisplay.Add(counter, group.TotalContributionMargin);
            counter++;
            if (yearOverYearComparison)
            {
                if (addAmountColumn)
                {
                    dictToDisplay.Add(counter, group.TotalAmountYearBefore);
                    counter++;
                }
                dictToDisplay.Add(counter, group.TotalTurnoverYearBefore);
                counter++;
                dictToDisplay.Add(counter, group.TotalContributionMarginYearBefore);
                counter++;
            }

            return counter;
        }
    }

    /// <summary>
    /// One aggregated result for a year and month: turnover, contribution margin and an IsNegative
    /// flag that the query code sets.
    /// </summary>
    public class KpiReportingBaseSelectionResultHelper
    {
        public int Year { get; set; }
        public int Month { get; set; }
        public decimal Turnover { get; set; }
        public decimal ContributionMarge { get; set; }
        public bool IsNegative { get; set; }
    }

    /// <summary>
    /// Adds an amount value for reports that also carry an amount column.
    /// </summary>
    public class KpiReportingBaseAmountSelectionResultHelper : KpiReportingBaseSelectionResultHelper
    {
        public decimal Amount { get; set; }
    }
}
