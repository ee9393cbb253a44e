/*
 * Produces the rows of the per-customer KPI report: monthly turnover and contribution margin for
 * each customer, optionally with totals and prior-year months. GetReportFields defines the
 * customer, customer number and customer group columns, followed by the shared month columns from
 * KpiReportingBaseController. GetDataFromQuery must emit its values in exactly that order, because
 * the table builder matches them by position. It widens the date range and runs one aggregated SQL
 * query through SelectDataFromDatabase. It then groups the results by customer, creates one zeroed
 * entry per month slot and copies the queried values into the matching entries. The database
 * access goes through DataCollection.CurrentInstance.Client.
 */
using DatabaseApi.Adapter;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Reporting;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Controls;

namespace IxriNo.DataWarehouse.Controller.KpiReporting
{
    public class KpiReportingCustomerController
    {
        /// <summary>
        /// Keys 0 to 2 are the customer columns, composed by taking the first value. The
        /// turnover/margin columns follow from key 3 without an amount column. Rows from
        /// GetDataFromQuery therefore start with name, number and group in that order.
        /// </summary>
        public static Dictionary<int, ReportField> GetReportFields(DateTime start, DateTime end, bool yearOverYearComparison, bool addSumColumns)
        {
            var result = new Dictionary<int, ReportField>();

            // Customer
            var customerTranslationCode = "CUSTOMER";
            var customer = new ReportField()
            {
                TranslationCode = customerTranslationCode,
                Query = "",
                ComposeMethod = new ReportField.ComposeMethodDelegate(ReportField.ComposeTakeFirst),
            };
            result.Add(0, customer);

            // CustomerNumber
            var customerTranslationNumberCode = "CustomerNumber";
            var customerNumber = new ReportField()
            {
                TranslationCode = customerTranslationNumberCode,
                Query = "",
                ComposeMethod = new ReportField.ComposeMethodDelegate(ReportField.ComposeTakeFirst),
            };
            result.Add(1, customerNumber);

            // CustomerGroup
            var customerGroup = new ReportField()
            {
                TranslationCode = "CustomerGroup",
                Query = "",
                ComposeMethod = new ReportField.ComposeMethodDelegate(ReportField.ComposeTakeFirst),
            };
            result.Add(2, customerGroup);

            // Fixed to false for this report; GetDataFromQuery likewise passes false to
            // AddSumColumnsToDictionary and emits no amount values, which keeps fields and values
            // aligned.
            var addAmountColumn = false;
            KpiReportingBaseController.AddBaseFieldsToOwnReportFields(start, end, yearOverYearComparison, addSumColumns, addAmountColumn, result);

            return result;
        }

        /// <summary>
        /// Builds one ReportDataRow per distinct combination of customer name, number and group.
        /// Each row lists those three values, then the totals when addSumColumn is set, then
        /// turnover and margin for every month slot in GetYearMonthByIndex order. The comparison
        /// and sum flags must match those given to GetReportFields for the same report; otherwise
        /// the value count and the column count differ.
        /// </summary>
        public static List<ReportDataRow> GetDataFromQuery(Database Client, DateTime start, DateTime end, bool dateModeInvoiceDate, bool addSumColumn, bool yearOverYearComparison,  Person person, PersonGroup personGroup)
        {
            var rows = new List<ReportDataRow>();

            DateTime startToSelect;
            DateTime endToSelect;
            // With comparison on, the query must also return the prior-year months that fill the
            // IsYearBefore slots.
            KpiReportingBaseController.GetStartEndToSelect(start, end, yearOverYearComparison, out startToSelect, out endToSelect);

            var amountMonths = KpiReportingBaseController.GetAmountMonths(start, end, yearOverYearComparison);
            var yearMonthByIndex = KpiReportingBaseController.GetYearMonthByIndex(start, end, yearOverYearComparison);

            var selectionResultHelpers = SelectDataFromDatabase(startToSelect, endToSelect, dateModeInvoiceDate, person, personGroup);

            var selectionResultHelpersGroup = new List<CustomerSelectionResultHelperGroup>();

            // Collects the distinct customers. Because the query results are sorted by name,
            // groups, and therefore rows, come out in customer-name order, with ties kept in
            // first-seen order.
            foreach (var selectionResultHelper in selectionResultHelpers)
            {
                var selectionResultHelperGroup = selectionResultHelpersGroup.Count(srhg => srhg.CustomerName == selectionResultHelper.CustomerName && srhg.CustomerGroup == selectionResultHelper.CustomerGroup && srhg.CustomerNumber == selectionResultHelper.CustomerNumber);
                if (selectionResultHelperGroup == 0)
                {
                    var thisSelectionResultHelperGroup = new CustomerSelectionResultHelperGroup();
                    // The group keeps the requested range, not the widened query range.
                    thisSelectionResultHelperGroup.Start = start;
                    thisSelectionResultHelperGroup.End = end;
                    thisSelectionResultHelperGroup.CustomerName = selectionResultHelper.CustomerName;
                    thisSelectionResultHelperGroup.CustomerNumber = selectionResultHelper.CustomerNumber;
                    thisSelectionResultHelperGroup.CustomerGroup = selectionResultHelper.CustomerGroup;
                    selectionResultHelpersGroup.Add(thisSelectionResultHelperGroup);
                }
            }

            foreach (var selectionResultHelperGroup in selectionResultHelpersGroup)
            {
                // Pre-creates one zeroed entry per slot in slot order, so a customer with no sales
                // in a month still shows 0 there and every row gets the same number of values.
                // With comparison on, the current and prior-year entries of a month differ only in
                // Year.
                for (int i = 0; i < amountMonths; i++)
                {
                    var selectionResultHelper = new CustomerSelectionResultHelper();
                    selectionResultHelper.CustomerName = selectionResultHelperGroup.CustomerName;
                    selectionResultHelper.CustomerNumber = selectionResultHelperGroup.CustomerNumber;
                    selectionResultHelper.CustomerGroup = selectionResultHelperGroup.CustomerGroup;
                    selectionResultHelper.Year = yearMonthByIndex[i].Year;
                    selectionResultHelper.Month = yearMonthByIndex[i].Month;
                    selectionResultHelper.Turnover = 0;
                    selectionResultHelper.ContributionMarge = 0;
                    selectionResultHelperGroup.SelectionResultHelpers.Add(selectionResultHelper);
                }
            }

            // Copies each queried month into the entry with the same customer, year and month.
            // Queried months with no slot are dropped, such as those between the prior-year range
            // and the requested range when comparison is on. Values are assigned rather than
            // added, since the query already groups by year, month and the three customer values.
            foreach (var selectionResultHelper in selectionResultHelpers)
            {
                CustomerSelectionResultHelper selectionResultHelperToSet = null;
                foreach (var selectionResultHelperGroup in selectionResultHelpersGroup)
                {
                    // String equality treats two null numbers or two null groups as equal, so
                    // customers without a number or group still find their entry.
                    selectionResultHelperToSet = selectionResultHelperGroup.SelectionResultHelpers.FirstOrDefault(srh => srh.CustomerName == selectionResultHelper.CustomerName && srh.CustomerNumber == selectionResultHelper.CustomerNumber && srh.CustomerGroup == selectionResultHelper.CustomerGroup && srh.Year == selectionResultHelper.Year && srh.Month == selectionResultHelper.Month);
                    if (selectionResultHelperToSet != null)
                    {
                        // Groups are distinct on the customer values, so at most one group can
                        // hold a matching entry.
                        break;
                    }
                }
                if (selectionResultHelperToSet != null)
                {
                    selectionResultHelperToSet.Turnover = selectionResultHelper.Turnover;
                    selectionResultHelperToSet.ContributionMarge = selectionResultHelper.ContributionMarge;
                }
            }

            foreach (var selectionResultHelperGroup in selectionResultHelpersGroup)
            {
                var dictToDisplay = new Dictionary<int, object>();

                var internalCount = 0;

                dictToDisplay.Add(internalCount, selectionResultHelperGroup.CustomerName);
                internalCount++;

                dictToDisplay.Add(internalCount, selectionResultHelperGroup.CustomerNumber);
                internalCount++;

                dictToDisplay.Add(internalCount, selectionResultHelperGroup.CustomerGroup);
                internalCount++;

                if (addSumColumn)
                {
                    // Continues from key 3 without the amount total and returns the next free key
                    // for the month values.
                    internalCount = KpiReportingBaseController.AddSumColumnsToDictionary(yearOverYearComparison, false, selectionResultHelperGroup, dictToDisplay, internalCount);
                }

                // Two values per slot, turnover then margin, in the same order as the month
                // columns.
                foreach (var innerSelectionResultHelper in selectionResultHelperGroup.SelectionResultHelpers)
                {
                    dictToDisplay.Add(internalCount, innerSelectionResultHelper.Turnover);
                    internalCount++;
                    dictToDisplay.Add(internalCount, innerSelectionResultHelper.ContributionMarge);
                    internalCount++;
                }

                var row = new ReportDataRow();
                rows.Add(row);

                // Each value becomes one ReportData item in the order the dictionary enumerates
                // it, so an item's index lines up with its field's index in
                // CreateDataTableFromData.
                foreach (var kvp in dictToDisplay)
                {
                    var reportData = new ReportData();
                    reportData.Content = new SortableObject(kvp.Value);
                    row.Items.Add(reportData);
                }
            }
            return rows;
        }

        /// <summary>
        /// Selects monthly turnover and margin for every customer in the range, widened to whole
        /// months by GetMinMaxSelectDates. The selection can be narrowed to one person or one
        /// person group. The result is sorted by customer name.
        /// </summary>
        private static List<CustomerSelectionResultHelper> SelectDataFromDatabase(DateTime start, DateTime end, bool dateModeInvoiceDate, Person person, PersonGroup personGroup)
        {
            var selectionResultHelpers = new List<CustomerSelectionResultHelper>();

            // The placeholders {0} to {2} receive the process, person and group conditions through
            // string.Format, so any literal brace added to this text must be doubled. Margin
            // subtracts purchase price times day factor times purchase amount from the net income
            // value, counting a missing cost as 0. The person group join filters deleted groups
            // inside the subquery, so a customer whose group is deleted still appears, with a null
            // group.
            var query = @"
            SELECT 
            
            YEAR( pr.Date ) AS Year,
            MONTH( pr.Date ) AS Month,
            p.Company AS CustomerName, 
            p.CustomerNumber AS CustomerNumber,
            pg.Name AS CustomerGroup,
            SUM( pos.`TotalNetIncomeValue` ) AS Turnover,
            SUM( IFNULL( ( ( pos.`PurchasingPriceNormalized` * pos.`PurchasingPriceDayFactor` * pos.`PurchasingAmount` ) ), 0) ) AS Expenses,
            SUM( ( pos.`TotalNetIncomeValue` - IFNULL( ( pos.`PurchasingPriceNormalized` * pos.`PurchasingPriceDayFactor` * pos.`PurchasingAmount` ), 0 ) ) ) AS ContributionMargin

            FROM processes pr

            LEFT JOIN positions pos
            ON pos.ProcessHashcode = pr.Hashcode

            LEFT JOIN person p
            ON p.Hashcode = pr.CustomerHashcode
            
            LEFT JOIN (SELECT * FROM persongroup where Deleted = 0) pg
            ON pg.Hashcode = p.PersonGroupHashcode

            WHERE 1 = 1
            AND pr.Deleted = 0
            AND pos.Deleted = 0

            AND pr.IsCancelled = 0
            AND pos.IsLastRevision = 1

            AND pos.PositionType IN( 0, 4, 5, 7, 8, 9, 11, 13, 14, 17 ) -- 2025-07-16 AbCd: Kritisches Problem: Es wurden auch Zwischensummen berücksichtigt .. 
            
            -- AND a.IsDeleted = 0 -- Wir wollen bewusst auch die gelöschten Artikel berücksichtigen, da wir uns eh die Werte aus der Position holen.
            -- AND cc.IsDeleted = 0 -- Wir wollen bewusst auch die Einträge ohne Gegenkostenstelle darstelle, damit wir die separat ausweisen können.

            -- Wir wollen auch bewusst die archivierten Vorgänge anzeigen.

			
            {0}
            {1}
            {2}

            AND pr.Date >= @minDate
            AND pr.Date <= @maxDate
            

            GROUP BY YEAR( pr.Date ), MONTH( pr.Date ), p.Company, p.CustomerNumber, pg.Name
            ORDER BY pr.Date;
            ;
            ";

            // Each optional filter adds a fixed condition text and keeps its value for a bound
            // parameter; a null person or an empty hashcode leaves the persons unfiltered.
            var personCondition = "";
            string personHashcode = null;
            if (person != null && !string.IsNullOrEmpty(person.Hashcode))
            {
                personCondition = "AND p.Hashcode = @personHashcode";
                personHashcode = person.Hashcode;
            }

            var personGroupCondition = "";
            string personGroupHashcode = null;
            if (personGroup != null && !string.IsNullOrEmpty(personGroup.Hashcode))
            {
                personGroupCondition = "AND pg.Hashcode = @personGroupHashcode";
                personGroupHashcode = personGroup.Hashcode;
            }

            // The flag switches the selected process variation only; the date filter and the month
            // grouping always use pr.Date.
            var processCondition = "AND pr.ProcessVariation IN( 2 ) -- Nur Aufträge";
            if (dateModeInvoiceDate == true)
            {
                processCondition = "AND pr.ProcessVariation IN( 3 ) -- Nur Rechnungen";
            }

            query = string.Format(query, processCondition, personCondition, personGroupCondition);

            DateTime minDate;
            DateTime maxDate;
            KpiReportingBaseController.GetMinMaxSelectDates(start, end, out minDate, out maxDate);

            // IsNegative is passed as false, so every returned entry has it unset.
            GetSelectionResultHelperByExecutingQuery(selectionResultHelpers, query, minDate, maxDate, false, personHashcode, personGroupHashcode);

            // OrderBy is stable, so within one customer the query's order by process date is kept.
            return selectionResultHelpers.OrderBy(h => h.CustomerName).ToList();
        }

        /// <summary>
        /// Runs the query and maps each result row into a CustomerSelectionResultHelper added to
        /// the given list. Connection, command and reader are disposed by the using blocks.
        /// </summary>
        private static void GetSelectionResultHelperByExecutingQuery(List<CustomerSelectionResultHelper> selectionResultHelpers, string query, DateTime minDate, DateTime maxDate, bool isNegative, string personHashcode, string personGroupHashcode)
        {
            using (var connection = DataCollection.CurrentInstance.Client.CreateOpenConnection())
            {
                using (var command = DataCollection.CurrentInstance.Client.CreateCommand(query, connection))
                {
                    // The timeout is counted in seconds, so long aggregations over wide ranges are
                    // allowed to finish.
                    command.CommandTimeout = 9000;
                    command.Parameters.Add(DataCollection.CurrentInstance.Client.CreateParameter("@minDate", minDate));
                    command.Parameters.Add(DataCollection.CurrentInstance.Client.CreateParameter("@maxDate", maxDate));
                    // Parameters are added only when a hashcode is present, matching
                    // SelectDataFromDatabase, which inserts the related condition only in that
                    // case.
                    if (!string.IsNullOrEmpty(personHashcode))
                    {
                        command.Parameters.Add(DataCollection.CurrentInstance.Client.CreateParameter("@personHashcode", personHashcode));
                    }
                    if (!string.IsNullOrEmpty(personGroupHashcode))
                    {
                        command.Parameters.Add(DataCollection.CurrentInstance.Client.CreateParameter("@personGroupHashcode", personGroupHashcode));
                    }

                    using (IDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var selectionResultHelper = new CustomerSelectionResultHelper();
                            selectionResultHelper.Year = ReaderConversion.ToInt32(reader, "Year");
                            selectionResultHelper.Month = ReaderConversion.ToInt32(reader, "Month");

                            // A null company gets the translation for "ReportingWithout" as its
                            // name, while a null number or group below stays null.
                            if (!reader.IsDBNull(reader.GetOrdinal("CustomerName")))
                            {
                                selectionResultHelper.CustomerName = ReaderConversion.ToString(reader, "CustomerName");
                            }
                            else
                            {
                                selectionResultHelper.CustomerName = DataCollection.CurrentInstance.GetTranslation("ReportingWithout");
                            }

                            if (!reader.IsDBNull(reader.GetOrdinal("CustomerNumber")))
                            {
                                selectionResultHelper.CustomerNumber = ReaderConversion.ToString(reader, "CustomerNumber");
                            }

                            if (!reader.IsDBNull(reader.GetOrdinal("CustomerGroup")))
                            {
                                selectionResultHelper.CustomerGroup = ReaderConversion.ToString(reader, "CustomerGroup");
                            }

                            selectionResultHelper.Turnover = ReaderConversion.ToDecimal(reader, "Turnover");
                            selectionResultHelper.ContributionMarge = ReaderConversion.ToDecimal(reader, "ContributionMargin");
                            selectionResultHelper.IsNegative = isNegative;

                            selectionResultHelpers.Add(selectionResultHelper);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// One queried or pre-filled month for a customer; number and group may be null.
        /// </summary>
        private class CustomerSelectionResultHelper : KpiReportingBaseSelectionResultHelper
        {
            public string CustomerName { get; set; }
            public string CustomerNumber { get; set; }
            public string CustomerGroup { get; set; }
        }

        /// <summary>
        /// Holds one customer's month entries in slot order; the base type supplies the totals that
        /// AddSumColumnsToDictionary reads.
        /// </summary>
        private class CustomerSelectionResultHelperGroup : KpiReportingBaseAmountSelectionResultHelperGroup
        {
            public CustomerSelectionResultHelperGroup()
            {
                this.SelectionResultHelpers = new List<CustomerSelectionResultHelper>();
            }

            public string CustomerName { get; set; }
            public string CustomerNumber { get; set; }
            public string CustomerGroup { get; set; }
            public List<CustomerSelectionResultHelper> SelectionResultHelpers { get; set; }

            /// <summary>
            /// Returns a new list on each call, holding the same entries typed as the base class;
            /// adding to or removing from that list leaves SelectionResultHelpers unchanged.
            /// </summary>
            public override List<KpiReportingBaseSelectionResultHelper> SelectionResultHelpersParentType
            {
                get
                {
                    return this.SelectionResultHelpers.ConvertAll<KpiReportingBaseSelectionResultHelper>(x => x);
                }
            }
        }
    }
}
