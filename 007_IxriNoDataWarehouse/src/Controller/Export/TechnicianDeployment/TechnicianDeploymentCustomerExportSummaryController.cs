/*
 * Builds per-customer comparisons between two confirmation revision statuses and writes one
 * customer's comparison to an Excel worksheet. The list-based entry point collects customer groups
 * from both result lists into one list. For each group it flattens the production type, process
 * and subgroup tree into helpers keyed by status, production type and subgroup name, then regroups
 * them into per-status production-type summaries with net and gross sums. The worksheet method
 * needs a group whose summary was built this way. It pads the revision-type-1 side with zero
 * entries for anything found only on the type-2 side, then writes a header, a grand total and one
 * block per production type, each row showing type 1, type 2 and their difference.
 */
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using RenreTra.Common;
using OfficeOpenXml;
using OfficeOpenXml.Drawing;
using OfficeOpenXml.Drawing.Chart;
using OfficeOpenXml.Style;
using OfficeOpenXml.Style.Dxf;
using OfficeOpenXml.Table.PivotTable;
using QRCoder;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller.Export.TechnicianDeployment
{
    /// <summary>
    /// Has no fields; every member is static and works only on the objects passed in.
    /// </summary>
    public class TechnicianDeploymentCustomerExportSummaryController
    {
        public static List<TechnicianDeploymentCustomerGroup> GetTechnicianDeploymentCustomerGroupsForSummary(List<TechnicianDeploymentCustomerExportDatabaseModel> selectionResultHelpersType1, List<TechnicianDeploymentCustomerExportDatabaseModel> selectionResultHelpersType2)
        {
            // Passes both lists through unchanged, so the result is exactly what
            // AugmentCustomerGroups builds.
            return AugmentCustomerGroups(selectionResultHelpersType1, selectionResultHelpersType2);
        }

        public static List<TechnicianDeploymentCustomerGroup> AugmentCustomerGroups(List<TechnicianDeploymentCustomerExportDatabaseModel> selectionResultHelpersType1, List<TechnicianDeploymentCustomerExportDatabaseModel> selectionResultHelpersType2)
        {
            // Both result lists are fed into this one list, type 1 before type 2, through the
            // export controller's method of the same name. Every group that ends up in the list
            // then gets its comparison summary built here.
            var customerGroupList = new List<TechnicianDeploymentCustomerGroup>();
            TechnicianDeploymentCustomerExportController.AugmentCustomerGroups(selectionResultHelpersType1, customerGroupList);
            TechnicianDeploymentCustomerExportController.AugmentCustomerGroups(selectionResultHelpersType2, customerGroupList);
            foreach (var customerGroup in customerGroupList)
            {
                // Sorting by production type, then status, fixes the order in which
                // CreateComparisonSummary meets production types. That order becomes the order of
                // the summary lists and so the order of the blocks on the worksheet.
                customerGroup.TechnicianDeploymentCustomerProductionTypeGroups =
                    customerGroup.TechnicianDeploymentCustomerProductionTypeGroups.OrderBy(g => g.ProductionType).ThenBy(g => g.ConfirmationRevisionStatus).ToList();
                CreateComparisonSummary(customerGroup);
            }
            return customerGroupList;
        }

        private static void CreateComparisonSummary(TechnicianDeploymentCustomerGroup customerGroup)
        {
            // A new summary replaces any earlier one, so calling this again for the same group
            // rebuilds the totals instead of adding to them.
            customerGroup.TechnicianDeploymentComparisonSummary = new TechnicianDeploymentComparisonSummary();
            // Holds one entry per distinct combination of confirmation status, production type and
            // subgroup name across all processes of the group.
            var helpers = new List<ProductionTypeSubgroupSummaryHelper>();
            foreach (var productionTypeGroup in customerGroup.TechnicianDeploymentCustomerProductionTypeGroups)
            {
                foreach (var process in productionTypeGroup.TechnicianDeploymentCustomerProcessGroup.TechnicianDeploymentCustomerProcesses)
                {
                    foreach (var subgroup in process.TechnicianDeploymentCustomerSubgroups)
                    {
                        // Linear search over the helpers collected so far, matching on all three
                        // keys.
                        var helper = helpers.FirstOrDefault(h => h.ConfirmationRevisionStatus == productionTypeGroup.ConfirmationRevisionStatus && h.ProductionType == productionTypeGroup.ProductionType && h.SubgroupName == subgroup.Name);
                        // The first subgroup seen for a key sets order, summarize flag and
                        // HasParent; later matches only add totals. For example, subgroup "X" with
                        // net 40 in one process and net 60 in another, under the same status and
                        // production type, gives one helper with TotalNet 100.
                        if (helper == null)
                        {
                            helper = new ProductionTypeSubgroupSummaryHelper();
                            helpers.Add(helper);
                            helper.ConfirmationRevisionStatus = productionTypeGroup.ConfirmationRevisionStatus;
                            helper.ProductionType = productionTypeGroup.ProductionType;
                            helper.SubgroupName = subgroup.Name;
                            helper.SubgroupOrder = subgroup.Order;
                            helper.SubgroupSummarize = subgroup.Summarize;
                            // A subgroup counts as having a parent whenever its parent hash string
                            // is non-empty.
                            helper.HasParent = !string.IsNullOrEmpty(subgroup.ParentSubGroupHashcode);
                        }
                        helper.TotalNet += subgroup.TotalNetSummed;
                        helper.TotalGross += subgroup.TotalGrossSummed;
                    }
                }
            }

            // The split compares against the display names of the two revision statuses. Helpers
            // with any other status string land in neither list and are left out of the summary.
            var helpersType1 = helpers.Where(h => h.ConfirmationRevisionStatus == DataWarehouse.Models.Enum.ConfirmationRevisionStatus.RevisionType1.DisplayName).ToList();
            var helpersType2 = helpers.Where(h => h.ConfirmationRevisionStatus == DataWarehouse.Models.Enum.ConfirmationRevisionStatus.RevisionType2.DisplayName).ToList();

            AugmentHelpersForType(customerGroup.TechnicianDeploymentComparisonSummary.TechnicianDeploymentComparisonSummaryProductionTypesType1, helpersType1);
            AugmentHelpersForType(customerGroup.TechnicianDeploymentComparisonSummary.TechnicianDeploymentComparisonSummaryProductionTypesType2, helpersType2);
        }

        public static void AugmentHelpersForType(List<TechnicianDeploymentComparisonSummaryProductionType> summaryProductionTypes, List<ProductionTypeSubgroupSummaryHelper> helpers)
        {
            foreach (var helper in helpers)
            {
                // If a summary entry for this production type and status already exists, the
                // helper is skipped. All helpers of that production type were already merged when
                // the entry was created.
                var summaryProductionType = summaryProductionTypes.FirstOrDefault(s => s.ProductionType == helper.ProductionType && s.ConfirmationRevisionStatus == helper.ConfirmationRevisionStatus);
                if (summaryProductionType == null)
                {
                    // Worked case: helpers A/X net 10, A/Y net 5, B/X net 3. The first A helper
                    // creates A with X=10, Y=5 and total 15. The second A helper finds A and does
                    // nothing. The B helper creates B with total 3.
                    summaryProductionType = new TechnicianDeploymentComparisonSummaryProductionType();
                    summaryProductionTypes.Add(summaryProductionType);
                    summaryProductionType.ProductionType = helper.ProductionType;
                    summaryProductionType.ConfirmationRevisionStatus = helper.ConfirmationRevisionStatus;
                    // Filters only by production type. Keeping statuses apart depends on the
                    // caller passing the helpers of a single status, as CreateComparisonSummary
                    // does.
                    foreach (var subgroupHelper in helpers.Where(h => h.ProductionType == helper.ProductionType).ToList())
                    {
                        // Helpers with the same subgroup name are merged into one summary
                        // subgroup, and their net and gross amounts are added up.
                        var summaryProductionTypeSubgroup = summaryProductionType.TechnicianDeploymentComparisonSummaryProductionTypeSubgroups.FirstOrDefault(s => s.SubgroupName == subgroupHelper.SubgroupName);
                        if (summaryProductionTypeSubgroup == null)
                        {
                            summaryProductionTypeSubgroup = new TechnicianDeploymentComparisonSummaryProductionTypeSubgroup();
                            summaryProductionType.TechnicianDeploymentComparisonSummaryProductionTypeSubgroups.Add(summaryProductionTypeSubgroup);
                            summaryProductionTypeSubgroup.ConfirmationRevisionStatus = subgroupHelper.ConfirmationRevisionStatus;
                            summaryProductionTypeSubgroup.ProductionType = subgroupHelper.ProductionType;
                            summaryProductionTypeSubgroup.SubgroupName = subgroupHelper.SubgroupName;
                            summaryProductionTypeSubgroup.SubgroupOrder = subgroupHelper.SubgroupOrder;
                            summaryProductionTypeSubgroup.SubgroupSummarize = subgroupHelper.SubgroupSummarize;
                            summaryProductionTypeSubgroup.HasParent = subgroupHelper.HasParent;
                        }
                        summaryProductionTypeSubgroup.TotalNetSummed += subgroupHelper.TotalNet;
                        summaryProductionTypeSubgroup.TotalGrossSummed += subgroupHelper.TotalGross;
                    }
                    // Production-type totals are set once, when the entry is created, as the sum
                    // over its subgroups.
                    summaryProductionType.TotalNetSummed = summaryProductionType.TechnicianDeploymentComparisonSummaryProductionTypeSubgroups.Sum(s => s.TotalNetSummed);
                    summaryProductionType.TotalGrossSummed = summaryProductionType.TechnicianDeploymentComparisonSummaryProductionTypeSubgroups.Sum(s => s.TotalGrossSummed);
                }
            }
        }

        private static string GetFullRow(int rowCounter)
        {
            // For row 5 this gives "B5:E5", the four columns the summary sheet uses.
            return "B" + rowCounter + ":E" + rowCounter;
        }

        /// <summary>
        /// Puts a thin black bottom border under columns B to E of the given row. Callers call it
        /// for the row above and for the row itself, so a shaded row is framed top and bottom.
        /// </summary>
        private static ExcelRange CreateRange(ExcelWorksheet worksheet, int row)
        {
            var range = worksheet.Cells[GetFullRow(row)];
            range.Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
            range.Style.Border.Bottom.Color.SetColor(Color.Black);
            return range;
        }

        /// <summary>
        /// Changes the group's summary as well as writing the sheet: the type-1 list gains
        /// placeholder production types and subgroups. Lookups find these on a second call, so
        /// repeating the call adds nothing new.
        /// </summary>
        public static void CreateComparisonSummary(TechnicianDeploymentCustomerGroup technicianCustomerGroup, ExcelPackage excelPackage, DateTime start, DateTime end)
        {
            string name = "Zusammenfassung";
            ExcelWorksheet worksheet = excelPackage.Workbook.Worksheets.Add(name);
            // Every production type and subgroup on the type-2 side gets a type-1 counterpart. The
            // output loop below walks only the type-1 list, so this is what makes type-2-only rows
            // appear.
            foreach (var productionTypeType2 in technicianCustomerGroup.TechnicianDeploymentComparisonSummary.TechnicianDeploymentComparisonSummaryProductionTypesType2)
            {
                var productionTypeType1 = technicianCustomerGroup.TechnicianDeploymentComparisonSummary.TechnicianDeploymentComparisonSummaryProductionTypesType1.FirstOrDefault(pt => pt.ProductionType == productionTypeType2.ProductionType);
                if (productionTypeType1 == null)
                {
                    // The placeholder carries only status and production type. Its totals are
                    // never set here, so it contributes zero to every sum and shows 0 in column C.
                    productionTypeType1 = new TechnicianDeploymentComparisonSummaryProductionType();
                    technicianCustomerGroup.TechnicianDeploymentComparisonSummary.TechnicianDeploymentComparisonSummaryProductionTypesType1.Add(productionTypeType1);
                    productionTypeType1.ConfirmationRevisionStatus = ConfirmationRevisionStatus.RevisionType1.DisplayName;
                    productionTypeType1.ProductionType = productionTypeType2.ProductionType;
                }
                foreach (var subgroupType2 in productionTypeType2.TechnicianDeploymentComparisonSummaryProductionTypeSubgroups)
                {
                    var subgroupType1 = productionTypeType1.TechnicianDeploymentComparisonSummaryProductionTypeSubgroups.FirstOrDefault(s => s.ProductionType == subgroupType2.ProductionType && s.SubgroupName == subgroupType2.SubgroupName);
                    if (subgroupType1 == null)
                    {
                        // Placeholder subgroups copy name, order and summarize flag from the
                        // type-2 side. HasParent keeps its default.
                        subgroupType1 = new TechnicianDeploymentComparisonSummaryProductionTypeSubgroup();
                        productionTypeType1.TechnicianDeploymentComparisonSummaryProductionTypeSubgroups.Add(subgroupType1);
                        subgroupType1.ConfirmationRevisionStatus = ConfirmationRevisionStatus.RevisionType1.DisplayName;
                        subgroupType1.ProductionType = productionTypeType1.ProductionType;
                        subgroupType1.SubgroupName = subgroupType2.SubgroupName;
                        subgroupType1.SubgroupOrder = subgroupType2.SubgroupOrder;
                        subgroupType1.SubgroupSummarize = subgroupType2.SubgroupSummarize;
                    }
                }
            }

            var rowCounters = new Dictionary<int, string>();

            int rowCounter = 0;
            // CreateHeader returns the last row it filled, which is always row 9.
            rowCounter = CreateHeader(worksheet, rowCounter, start, end, technicianCustomerGroup);

            // With the header ending at row 9, the column captions go on row 11, with borders
            // under rows 10 and 11.
            rowCounter += 2;
            var range = CreateRange(worksheet, rowCounter - 1);
            worksheet.Cells[GetFullRow(rowCounter)].Style.Font.Bold = true;
            worksheet.Cells[GetFullRow(rowCounter)].Style.Fill.PatternType = ExcelFillStyle.Solid;
            worksheet.Cells[GetFullRow(rowCounter)].Style.Fill.BackgroundColor.SetColor(Color.LightGray);
            range = CreateRange(worksheet, rowCounter);
            worksheet.Cells[TechnicianDeploymentCustomerExportController.GetCell("B", rowCounter)].Value = "";
            // Columns C, D and E hold revision type 1, revision type 2 and their difference, with
            // captions taken from the translation table.
            worksheet.Cells[TechnicianDeploymentCustomerExportController.GetCell("C", rowCounter)].Value = DataCollection.CurrentInstance.GetTranslation("RET1");
            worksheet.Cells[TechnicianDeploymentCustomerExportController.GetCell("D", rowCounter)].Value = DataCollection.CurrentInstance.GetTranslation("RET2");
            worksheet.Cells[TechnicianDeploymentCustomerExportController.GetCell("E", rowCounter)].Value = DataCollection.CurrentInstance.GetTranslation("Differenz");
            rowCounters.Add(rowCounter, "TOTAL");

            // Grand totals add the net totals of all production types per side. The zero-valued
            // placeholders added above leave these sums unchanged.
            decimal totalRevType1Sum = technicianCustomerGroup.TechnicianDeploymentComparisonSummary.TechnicianDeploymentComparisonSummaryProductionTypesType1.Sum(t => t.TotalNetSummed);
            decimal totalRevType2Sum = technicianCustomerGroup.TechnicianDeploymentComparisonSummary.TechnicianDeploymentComparisonSummaryProductionTypesType2.Sum(t => t.TotalNetSummed);
            // The difference is always type 2 minus type 1: type 1 of 100 and type 2 of 120 gives
            // 20, and the reverse gives -20.
            decimal totalRevType1ToRevType2Sum = totalRevType2Sum - totalRevType1Sum;
            // The "Gesamt" row follows one blank row later, on row 13 in the usual layout.
            rowCounter += 2;
            range = CreateRange(worksheet, rowCounter - 1);
            worksheet.Cells[GetFullRow(rowCounter)].Style.Font.Bold = true;
            worksheet.Cells[GetFullRow(rowCounter)].Style.Fill.PatternType = ExcelFillStyle.Solid;
            worksheet.Cells[GetFullRow(rowCounter)].Style.Fill.BackgroundColor.SetColor(Color.LightGray);
            range = CreateRange(worksheet, rowCounter);
            worksheet.Cells[TechnicianDeploymentCustomerExportController.GetCell("B", rowCounter)].Value = "Gesamt";
            worksheet.Cells[TechnicianDeploymentCustomerExportController.GetCell("C", rowCounter)].Value = totalRevType1Sum;
            worksheet.Cells[TechnicianDeploymentCustomerExportController.GetCell("C", rowCounter)].Style.Numberformat.Format = "#,##0.00";
            worksheet.Cells[TechnicianDeploymentCustomerExportController.GetCell("D", rowCounter)].Value = totalRevType2Sum;
            worksheet.Cells[TechnicianDeploymentCustomerExportController.GetCell("D", rowCounter)].Style.Numberformat.Format = "#,##0.00";
            worksheet.Cells[TechnicianDeploymentCustomerExportController.GetCell("E", rowCounter)].Value = totalRevType1ToRevType2Sum;
            worksheet.Cells[TechnicianDeploymentCustomerExportController.GetCell("E", rowCounter)].Style.Numberformat.Format = "#,##0.00";
            // After padding, the type-1 list covers every production type from both sides. Type-1
            // production types come first, in summary order, followed by type-2-only ones in the
            // order they were appended.
            foreach (var productionType in technicianCustomerGroup.TechnicianDeploymentComparisonSummary.TechnicianDeploymentComparisonSummaryProductionTypesType1)
            {
                List<TechnicianDeploymentComparisonSummaryProductionTypeSubgroup> subgroups =
                    productionType.TechnicianDeploymentComparisonSummaryProductionTypeSubgroups.OrderBy(s => s.SubgroupOrder).ToList();
                // Each production-type block starts after one empty row, so the first block's
                // heading sits on row 15.
                rowCounter += 2;
                rowCounters.Add(rowCounter, productionType.ProductionType);
                range = CreateRange(worksheet, rowCounter - 1);
                worksheet.Cells[GetFullRow(rowCounter)].Style.Font.Bold = true;
                worksheet.Cells[GetFullRow(rowCounter)].Style.Fill.PatternType = ExcelFillStyle.Solid;
                worksheet.Cells[GetFullRow(rowCounter)].Style.Fill.BackgroundColor.SetColor(Color.LightGray);
                range = CreateRange(worksheet, rowCounter);
                var productionTypeTotal = productionType.TotalNetSummed;
                worksheet.Cells[TechnicianDeploymentCustomerExportController.GetCell("C", rowCounter)].Style.Numberformat.Format = "#,##0.00";
                worksheet.Cells[TechnicianDeploymentCustomerExportController.GetCell("B", rowCounter)].Value = productionType.ProductionType;
                worksheet.Cells[TechnicianDeploymentCustomerExportController.GetCell("C", rowCounter)].Value = productionTypeTotal;
                decimal productionTypeTotalType2 = 0;
                worksheet.Cells[TechnicianDeploymentCustomerExportController.GetCell("D", rowCounter)].Style.Numberformat.Format = "#,##0.00";
                // A production type with no type-2 entry shows 0 in column D, so its difference
                // equals minus its type-1 total.
                var productionTypeType2 = technicianCustomerGroup.TechnicianDeploymentComparisonSummary.TechnicianDeploymentComparisonSummaryProductionTypesType2.FirstOrDefault(pt => pt.ProductionType == productionType.ProductionType);
                if (productionTypeType2 != null)
                {
                    productionTypeTotalType2 = productionTypeType2.TotalNetSummed;
                }
                worksheet.Cells[TechnicianDeploymentCustomerExportController.GetCell("D", rowCounter)].Value = productionTypeTotalType2;
                decimal productionTypeDifference = productionTypeTotalType2 - productionTypeTotal;
                worksheet.Cells[TechnicianDeploymentCustomerExportController.GetCell("E", rowCounter)].Style.Numberformat.Format = "#,##0.00";
                worksheet.Cells[TechnicianDeploymentCustomerExportController.GetCell("E", rowCounter)].Value = productionTypeDifference;

                // Subgroup rows follow the heading row directly, one per row, ordered by
                // SubgroupOrder ascending.
                foreach (var productionTypeSubgroup in subgroups)
                {
                    rowCounter++;
                    rowCounters.Add(rowCounter, string.Format(productionType.ProductionType, "+", productionTypeSubgroup.SubgroupName));
                    // Subgroups without a parent are shaded grey. Subgroups with a parent stay
                    // unshaded, so the two levels can be told apart.
                    if (!productionTypeSubgroup.HasParent)
                    {
                        worksheet.Cells[GetFullRow(rowCounter)].Style.Fill.PatternType = ExcelFillStyle.Solid;
                        worksheet.Cells[GetFullRow(rowCounter)].Style.Fill.BackgroundColor.SetColor(Color.LightGray);
                    }
                    var subgroupTotal = productionTypeSubgroup.TotalNetSummed;
                    worksheet.Cells[TechnicianDeploymentCustomerExportController.GetCell("C", rowCounter)].Style.Numberformat.Format = "#,##0.00";
                    worksheet.Cells[TechnicianDeploymentCustomerExportController.GetCell("B", rowCounter)].Value = productionTypeSubgroup.SubgroupName;
                    worksheet.Cells[TechnicianDeploymentCustomerExportController.GetCell("C", rowCounter)].Value = subgroupTotal;
                    decimal subgroupTotalType2 = 0;
                    worksheet.Cells[TechnicianDeploymentCustomerExportController.GetCell("D", rowCounter)].Style.Numberformat.Format = "#,##0.00";
                    // Scans every type-2 production type and subgroup for a matching production
                    // type and subgroup name. If none matches, column D shows 0; if several match,
                    // the last one found wins.
                    foreach (var revType2ProductionType in technicianCustomerGroup.TechnicianDeploymentComparisonSummary.TechnicianDeploymentComparisonSummaryProductionTypesType2)
                    {
                        foreach (var revType2Subgroup in revType2ProductionType.TechnicianDeploymentComparisonSummaryProductionTypeSubgroups)
                        {
                            if (revType2Subgroup.ProductionType == productionTypeSubgroup.ProductionType && revType2Subgroup.SubgroupName == productionTypeSubgroup.SubgroupName)
                            {
                                subgroupTotalType2 = revType2Subgroup.TotalNetSummed;
                            }
                        }
                    }
                    worksheet.Cells[TechnicianDeploymentCustomerExportController.GetCell("D", rowCounter)].Value = subgroupTotalType2;
                    // As with the totals, the subgroup difference is type 2 minus type 1.
                    var subgroupTotalDifference = subgroupTotalType2 - subgroupTotal;
                    worksheet.Cells[TechnicianDeploymentCustomerExportController.GetCell("E", rowCounter)].Style.Numberformat.Format = "#,##0.00";
                    worksheet.Cells[TechnicianDeploymentCustomerExportController.GetCell("E", rowCounter)].Value = subgroupTotalDifference;
                }
            }
            // The footer is placed after the last written row, and the row returned by the shared
            // helper becomes the new current row.
            rowCounter = TechnicianDeploymentCustomerExportController.CreateExportedAtDateTimeFooter(worksheet, rowCounter);

            // Column widths and print settings are applied last, once every cell has its value and
            // number format.
            TechnicianDeploymentCustomerExportController.FitColumns(worksheet, true);
            TechnicianDeploymentCustomerExportController.SetPrinterSettings(worksheet);
        }

        private static int CreateHeader(ExcelWorksheet worksheet, int rowCounter, DateTime start, DateTime end, TechnicianDeploymentCustomerGroup technicianCustomerGroup)
        {
            // The layout always starts at row 2, whatever value is passed in. It uses rows 2, 3,
            // 5, 6, 8 and 9, leaving rows 4 and 7 empty.
            rowCounter = 2;
            // The sheet title is a fixed literal, while every other label in the header comes from
            // the translation table.
            var id = "Abrechnung Zusammenfassung";
            worksheet.Cells[TechnicianDeploymentCustomerExportController.GetCell("B", rowCounter)].Value = id;
            worksheet.Cells[TechnicianDeploymentCustomerExportController.GetCell("B", rowCounter)].Style.Font.Bold = true;
            worksheet.Cells[TechnicianDeploymentCustomerExportController.GetCell("B", rowCounter)].Style.Font.Size = 18;

            rowCounter++;
            worksheet.Cells[TechnicianDeploymentCustomerExportController.GetCell("B", rowCounter)].Value = DataCollection.CurrentInstance.GetTranslation("ContentMessageGroupedByCustomer");
            worksheet.Cells[TechnicianDeploymentCustomerExportController.GetCell("B", rowCounter)].Style.Font.Bold = true;

            rowCounter = rowCounter + 2;
            worksheet.Cells[TechnicianDeploymentCustomerExportController.GetCell("B", rowCounter)].Value = DataCollection.CurrentInstance.GetTranslation("ContentMessageTimespanStart");
            worksheet.Cells[TechnicianDeploymentCustomerExportController.GetCell("B", rowCounter)].Style.Font.Bold = true;
            // Start and end dates are written as text in day.month.year form, not as Excel dates.
            worksheet.Cells[TechnicianDeploymentCustomerExportController.GetCell("C", rowCounter)].Value = start.ToString("dd.MM.yyyy");

            rowCounter++;
            worksheet.Cells[TechnicianDeploymentCustomerExportController.GetCell("B", rowCounter)].Value = DataCollection.CurrentInstance.GetTranslation("ContentMessageTimespanEnd");
            worksheet.Cells[TechnicianDeploymentCustomerExportController.GetCell("B", rowCounter)].Style.Font.Bold = true;
            worksheet.Cells[TechnicianDeploymentCustomerExportController.GetCell("C", rowCounter)].Value = end.ToString("dd.MM.yyyy");

            rowCounter = rowCounter + 2;
            worksheet.Cells[TechnicianDeploymentCustomerExportController.GetCell("B", rowCounter)].Value = DataCollection.CurrentInstance.GetTranslation("ContentMessageCustomer");
            worksheet.Cells[TechnicianDeploymentCustomerExportController.GetCell("B", rowCounter)].Style.Font.Bold = true;
            // The customer and the customer number fill the last two header rows, and the
            // customer-number row is the one returned.
            worksheet.Cells[TechnicianDeploymentCustomerExportController.GetCell("C", rowCounter)].Value = technicianCustomerGroup.Customer;

            rowCounter++;
            worksheet.Cells[TechnicianDeploymentCustomerExportController.GetCell("B", rowCounter)].Value = DataCollection.CurrentInstance.GetTranslation("ContentMessageIdentifier");
            worksheet.Cells[TechnicianDeploymentCustomerExportController.GetCell("B", rowCounter)].Style.Font.Bold = true;
            worksheet.Cells[TechnicianDeploymentCustomerExportController.GetCell("C", rowCounter)].Value = technicianCustomerGroup.CustomerNumber;
            return rowCounter;
        }
    }
}
