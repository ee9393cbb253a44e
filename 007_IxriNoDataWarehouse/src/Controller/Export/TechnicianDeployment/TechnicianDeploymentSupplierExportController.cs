/*
 * Builds Excel reports of confirmed staff bookings in a date window, with one workbook for each
 * supplier. Export first has SelectDataFromDatabase build a filtered SQL query.
 * GetSelectionResultHelperByExecutingQuery runs it and turns each row into a TechnicianDeployment
 * whose hours, net and gross amounts are already computed. GetTechnicianDeploymentSupplierGroups
 * splits those rows into supplier groups with per-function subgroups and totals. The private
 * Export then writes each group through CreateHeader, CreatePart1SingleDeployments and
 * CreatePart2GroupedByFunction, in that order, passing the last written row number from one part
 * to the next, and only then sizes columns and sets print options. DataCollection.CurrentInstance
 * supplies the database client, settings and every label text.
 */
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller.Export.TechnicianDeployment
{
    /// <summary>
    /// Der Exportcontroller
    /// </summary>
    public class TechnicianDeploymentSupplierExportController
    {

        /// <param name="groupBySupplier">Wenn zutreffend werden die Einträge nach Lieferant gruppiert. Andernfalls nehmen wir den DefaultSupplier.</param>
        /// <returns>Gibt an, ob der Export Daten hat</returns>
        public static bool Export(string filePath, DateTime start, DateTime end, List<ProcessVariation> processVariations, List<ProductionType> productionTypes, List<Crew> personCrews, bool showPrices = true, bool groupBySupplier = true)
        {
            // Filters are applied in SQL: a null or empty process-variation list falls back to
            // variations 1 and 2, while a null or empty production-type or crew list applies no
            // filter on that field.
            List<TechnicianDeployment> technicianDeployments = SelectDataFromDatabase(start, end, processVariations, productionTypes, personCrews);

            // With no matching rows no workbook is created, and the caller learns this only from
            // the false result.
            if (technicianDeployments.Count == 0)
            {
                return false; // Dann exportieren wir erstmal garnichts
            }

            // At least one group comes back for a non-empty list, because the grouping step always
            // creates a group for the first deployment.
            List<TechnicianDeploymentSupplierGroup> deploymentsGroupedBySupplier = GetTechnicianDeploymentSupplierGroups(technicianDeployments, groupBySupplier);

            foreach (TechnicianDeploymentSupplierGroup technicianSupplierGroup in deploymentsGroupedBySupplier)
            {
                // Each group is written to its own workbook. The file name holds the supplier, its
                // number when present and the time to the minute.
                Export(filePath, start, end, technicianSupplierGroup, showPrices);
            }

            // True here means at least one workbook was saved to filePath.
            return true;
        }

        private static List<TechnicianDeployment> SelectDataFromDatabase(DateTime start, DateTime end, List<ProcessVariation> processVariations, List<ProductionType> productionTypes, List<Crew> personCrews)
        {
            List<TechnicianDeployment> deployments = new List<TechnicianDeployment>();
            // Holds the named parameters for the optional production-type and crew filters and for
            // the translation language; minDate and maxDate are added separately when the command
            // is built.
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            // The placeholders {0}, {1} and {2} are filled below by string.Format with the
            // process-variation, crew and production-type snippets, in that order, so the text
            // must hold no other curly braces. DISTINCT collapses identical rows. A position
            // counts only when both its first and its last working day lie inside the window. The
            // sort by supplier, first working day, function and last name fixes the row order in
            // the sheet and the order in which function groups appear.
            string query = @"
            SELECT DISTINCT

                pe1.`Company` AS `Supplier`, -- Könnte NULL sein
                pe1.`CustomerNumber` AS `SupplierNumber`, -- Könnte NULL sein

                pos.`FirstWorkingDay` AS `PositionFirstWorkingDay`, 
                pos.`LastWorkingDay` AS `PositionLastWorkingDay`, 

                pr.`EventName` AS `Commission`,
                pr.`ProcessVariation` AS `ProcessVariation`,
                pr.`Identifier` AS `ProcessIdentifier`,
                pr.`ExternalProjectNumber` AS `ExternalProjectNumber`,
                pr.`ProductionTypePrecalculated` AS `ProductionType`, 

                pe2.`Firstname` AS `CrewFirstname`,
                pe2.`Lastname` AS `CrewLastname`,

                ast.`Name` AS `Function`,
                ai.`PurchasingPriceNormalized` AS `Rate`,
                t.`Value` AS `TaxRate` -- Könnte NULL sein

            FROM timerequests tr

                INNER JOIN positions pos
                ON pos.Hashcode = tr.PositionHashcode

                INNER JOIN processes pr
                ON pos.ProcessHashcode = pr.Hashcode 

                INNER JOIN articleinstances ai
                ON ai.Hashcode = tr.ArticleHashcode

                INNER JOIN articlesummaries a
                ON ai.SummaryHashcode = a.Hashcode

                INNER JOIN articlesummarytexts ast
                ON ast.OwnerHashcode = a.Hashcode AND ast.TranslationCollectionHashcode = @translationCollectionHashcode

                INNER JOIN person pe2 -- Der Mitarbeiter der Position, also die natürliche Person
                ON pe2.Hashcode = ai.SupplierHashcode

                LEFT JOIN person pe1 -- Der Lieferant der Position, also ggf. die übergeordnete Firma; Könnte NULL sein (daher LEFT JOIN)
                ON pe1.Hashcode = ai.CrewSupplierHashcode

                LEFT JOIN taxes t -- Könnte NULL sein (daher LEFT JOIN)
                ON t.Hashcode = ai.PurchasingTaxHashcode

            WHERE 1 = 1

            AND tr.IsDeleted = 0
            AND tr.BookingConfirmationStatus = 2 -- = Bestätigt

            AND pos.Deleted = 0
            AND pos.IsLastRevision = 1
            AND ( pos.IsPlanningPosition = 0 OR pos.IsPlanningPosition IS NULL ) -- Notwendig, da IsPlanningPosition leider per default NULL ist; ' <> 1' hat leider nicht funktioniert. 

            AND pr.Deleted = 0
            AND pr.IsCancelled = 0

            AND a.ArticleType = 3 -- Wir wollen nur Mitarbeiterartikel haben
            AND a.IsDeleted = 0 -- Gelöschte Artikel wollen wir hier nicht

            AND ai.IsDeleted = 0 -- Gelöschte Instanzen wollen wir hier nicht

            -- Wir wollen auch bewusst die archivierten Vorgänge anzeigen.

            {0}
            {1}
            {2}

            AND pos.`FirstWorkingDay` >= @minDate
            AND pos.`LastWorkingDay` <= @maxDate


            ORDER BY `Supplier`, `PositionFirstWorkingDay`, `Function`, `CrewLastname`;
            ;
            ";

            // Used when no variations are passed, so offers and orders are exported by default.
            string processVariationsQuerySnippet = @"AND pr.ProcessVariation IN( 1, 2 ) -- Angebote und Aufträge";

            if(processVariations != null && processVariations.Count > 0)
            {
                // The numeric values go straight into the SQL text; variations with values 1 and 3
                // give "AND pr.ProcessVariation IN( 1, 3 ) ".
                processVariationsQuerySnippet = string.Format("AND pr.ProcessVariation IN( {0} ) ", string.Join(", ", processVariations.Select((obj) => obj.NumericValue)));
            }

            string productionTypeQuerySnippet = "";

            if(productionTypes != null && productionTypes.Count > 0)
            {
                // Each production type gets its own numbered placeholder, so two types give
                // "@productionType0, @productionType1" and the IN list matches the filter length.
                List<string> productionTypeParameterNames = new List<string>();
                for (int i = 0; i < productionTypes.Count; i++)
                {
                    string parameterName = "@productionType" + i;
                    // A null hashcode is sent as an empty string rather than as a database null.
                    parameters[parameterName] = productionTypes[i].Hashcode ?? string.Empty;
                    productionTypeParameterNames.Add(parameterName);
                }

                productionTypeQuerySnippet = string.Format("AND pr.ProductionTypeHashcode IN( {0} ) ", string.Join(", ", productionTypeParameterNames));
            }

            string personCrewsQuerySnippet = "";

            if(personCrews != null && personCrews.Count > 0)
            {
                // Same numbering scheme as for production types, with "@personCrew" names. The
                // filter applies to pe2, the person joined through the article instance's
                // SupplierHashcode.
                List<string> personCrewParameterNames = new List<string>();
                for (int i = 0; i < personCrews.Count; i++)
                {
                    string parameterName = "@personCrew" + i;
                    parameters[parameterName] = personCrews[i].Hashcode ?? string.Empty;
                    personCrewParameterNames.Add(parameterName);
                }

                personCrewsQuerySnippet = string.Format("AND pe2.Hashcode IN( {0} ) ", string.Join(", ", personCrewParameterNames));
            }

            // Picks which translation of the article summary text is joined as the function name.
            // Rows with no text in this language are dropped by the inner join.
            parameters["@translationCollectionHashcode"] = DataCollection.CurrentInstance.IxriNoSettings.DefaultUILanguage?.Hashcode ?? string.Empty;

            // The argument order matches the placeholder order in the query, so crews fill {1} and
            // production types fill {2}.
            query = string.Format(query, processVariationsQuerySnippet, personCrewsQuerySnippet, productionTypeQuerySnippet);

            // The window is widened to whole days. A start at 14:30 becomes 00:00:00 of that day,
            // and the end becomes 23:59:59 of its day, so both boundary days are fully included.
            DateTime minDate = new DateTime(start.Year, start.Month, start.Day, 0, 0, 0);
            DateTime maxDate = new DateTime(end.Year, end.Month, end.Day, 23, 59, 59);

            // Fills the deployments list in place, in the order the reader returns rows.
            GetSelectionResultHelperByExecutingQuery(deployments, query, minDate, maxDate, parameters);

            return deployments;
        }

        private static void GetSelectionResultHelperByExecutingQuery(List<TechnicianDeployment> selectionResultHelpers, string query, DateTime minDate, DateTime maxDate, Dictionary<string, object> parameters)
        {
            // The using blocks dispose the reader, command and connection in reverse order, even
            // when reading throws.
            using (IDbConnection connection = DataCollection.CurrentInstance.Client.CreateOpenConnection())
            {
                using (IDbCommand cmd = DataCollection.CurrentInstance.Client.CreateCommand(query, connection))
                {
                    // The window bounds are added first, then every dictionary entry, so a
                    // parameter name must not appear in both.
                    cmd.Parameters.Add(DataCollection.CurrentInstance.Client.CreateParameter("@minDate", minDate));
                    cmd.Parameters.Add(DataCollection.CurrentInstance.Client.CreateParameter("@maxDate", maxDate));

                    foreach (KeyValuePair<string, object> parameter in parameters)
                    {
                        cmd.Parameters.Add(DataCollection.CurrentInstance.Client.CreateParameter(parameter.Key, parameter.Value));
                    }

                    using (IDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            TechnicianDeployment technicianDeploymentHelper = new TechnicianDeployment();

                            // A null supplier or supplier number leaves the property at its
                            // default. All rows without a supplier therefore compare equal later
                            // and end up in one group.
                            if (!reader.IsDBNull(reader.GetOrdinal("Supplier")))
                            {
                                technicianDeploymentHelper.Supplier = ReaderConversion.ToString(reader, "Supplier");
                            }

                            if (!reader.IsDBNull(reader.GetOrdinal("SupplierNumber")))
                            {
                                technicianDeploymentHelper.SupplierNumber = ReaderConversion.ToString(reader, "SupplierNumber");
                            }

                            technicianDeploymentHelper.StartTime = ReaderConversion.ToDateTime(reader, "PositionFirstWorkingDay");
                            // Only the clock time is kept for the start and end columns; the
                            // calendar days go into Deployment.
                            technicianDeploymentHelper.StartTimeFormatted = technicianDeploymentHelper.StartTime.ToString("HH:mm");

                            technicianDeploymentHelper.EndTime = ReaderConversion.ToDateTime(reader, "PositionLastWorkingDay");
                            technicianDeploymentHelper.EndTimeFormatted = technicianDeploymentHelper.EndTime.ToString("HH:mm");

                            // A position from 08:00 to 16:30 on one day shows a single date. One
                            // that ends on a later day shows "start date - end date".
                            if(technicianDeploymentHelper.StartTime.Date == technicianDeploymentHelper.EndTime.Date)
                            {
                                technicianDeploymentHelper.Deployment = technicianDeploymentHelper.StartTime.ToString("dd.MM.yyyy");
                            }
                            else
                            {
                                technicianDeploymentHelper.Deployment = string.Format("{0} - {1}", technicianDeploymentHelper.StartTime.ToString("dd.MM.yyyy"), technicianDeploymentHelper.EndTime.ToString("dd.MM.yyyy"));
                            }

                            technicianDeploymentHelper.Commission = ReaderConversion.ToString(reader, "Commission");

                            // Turns the stored numeric variation into its display name for the
                            // sheet.
                            technicianDeploymentHelper.Variation = ProcessVariation.GetObject(ReaderConversion.ToInt32(reader, "ProcessVariation")).DisplayName;
                            technicianDeploymentHelper.ProcessIdentifier = ReaderConversion.ToString(reader, "ProcessIdentifier");
                            technicianDeploymentHelper.ExternalProjectNumber = ReaderConversion.ToString(reader, "ExternalProjectNumber");
                            technicianDeploymentHelper.ProductionType = ReaderConversion.ToString(reader, "ProductionType");

                            technicianDeploymentHelper.CrewFirstName = ReaderConversion.ToString(reader, "CrewFirstName");
                            technicianDeploymentHelper.CrewLastName = ReaderConversion.ToString(reader, "CrewLastName");

                            // The shown name is the last name alone, or "First Last" when a first
                            // name exists.
                            technicianDeploymentHelper.CrewName = technicianDeploymentHelper.CrewLastName;
                            if(!string.IsNullOrEmpty(technicianDeploymentHelper.CrewFirstName))
                            {
                                technicianDeploymentHelper.CrewName = string.Format("{0} {1}", technicianDeploymentHelper.CrewFirstName, technicianDeploymentHelper.CrewLastName);
                            }

                            technicianDeploymentHelper.Function = ReaderConversion.ToString(reader, "Function");

                            // Hours is the whole span between first and last working day. 08:00 to
                            // 16:30 gives 8.5, while 08:00 one day to 17:00 the next gives 33.
                            technicianDeploymentHelper.Hours = (technicianDeploymentHelper.EndTime - technicianDeploymentHelper.StartTime).TotalHours;

                            technicianDeploymentHelper.Rate = ReaderConversion.ToDecimal(reader, "Rate");

                            // With no tax record the tax rate keeps the default of a new
                            // TechnicianDeployment.
                            if(!reader.IsDBNull(reader.GetOrdinal("TaxRate")))
                            {
                                technicianDeploymentHelper.TaxRate = ReaderConversion.ToDecimal(reader, "TaxRate");
                            }

                            // Net is rate times hours and gross adds the tax as a percentage. At a
                            // rate of 40 for 8.5 hours, net is 340, and with a tax rate of 19
                            // gross is 340 × 119 / 100 = 404.6.
                            technicianDeploymentHelper.TotalNet = technicianDeploymentHelper.Rate * (decimal)technicianDeploymentHelper.Hours;
                            technicianDeploymentHelper.TotalGross = technicianDeploymentHelper.TotalNet * ((100 + technicianDeploymentHelper.TaxRate) / 100);

                            selectionResultHelpers.Add(technicianDeploymentHelper);
                        }
                    }
                }
            }
        }

        private static List<TechnicianDeploymentSupplierGroup> GetTechnicianDeploymentSupplierGroups(List<TechnicianDeployment> technicianDeployments, bool groupBySupplier)
        {
            List<TechnicianDeploymentSupplierGroup> technicianDeploymentSupplierGroups = new List<TechnicianDeploymentSupplierGroup>();

            // The first pass only creates empty groups, in order of the first appearance of each
            // key.
            foreach (TechnicianDeployment deployment in technicianDeployments)
            {
                // && binds tighter than ||. When grouping, a group is added for each new
                // (Supplier, SupplierNumber) pair. When not grouping, only the first deployment
                // creates a group, and that group carries the first deployment's supplier and
                // number.
                if (groupBySupplier && technicianDeploymentSupplierGroups.Count(g => g.Supplier == deployment.Supplier && g.SupplierNumber == deployment.SupplierNumber) == 0 || technicianDeploymentSupplierGroups.Count == 0)
                {
                    TechnicianDeploymentSupplierGroup group = new TechnicianDeploymentSupplierGroup();
                    group.Supplier = deployment.Supplier;
                    group.SupplierNumber = deployment.SupplierNumber;

                    technicianDeploymentSupplierGroups.Add(group);
                }
            }

            foreach (TechnicianDeploymentSupplierGroup group in technicianDeploymentSupplierGroups)
            {
                // Without grouping, every deployment goes into the single group. With grouping,
                // both supplier and number must match, so one supplier name with two numbers gives
                // two groups and two workbooks.
                group.TechnicianDeployments = technicianDeployments.Where(deployment => !groupBySupplier || (group.Supplier == deployment.Supplier && group.SupplierNumber == deployment.SupplierNumber)).ToList();
                // Function subgroups and supplier totals are computed only from this group's
                // deployments.
                group.TechnicianDeploymentFunctionGroups = GetTechnicianDeploymentFunctionGroups(group.TechnicianDeployments);
                group.TotalNetSummed = group.TechnicianDeployments.Sum(d => d.TotalNet);
                group.TotalGrossSummed = group.TechnicianDeployments.Sum(d => d.TotalGross);
            }

            return technicianDeploymentSupplierGroups;
        }

        private static List<TechnicianDeploymentFunctionGroup> GetTechnicianDeploymentFunctionGroups(List<TechnicianDeployment> technicianDeployments)
        {
            List<TechnicianDeploymentFunctionGroup> technicianDeploymentFunctionGroups = new List<TechnicianDeploymentFunctionGroup>();

            // Functions are matched by exact text, and groups keep the order in which each
            // function first appears.
            foreach (TechnicianDeployment deployment in technicianDeployments)
            {
                if (technicianDeploymentFunctionGroups.Count(g => g.Function == deployment.Function) == 0)
                {
                    TechnicianDeploymentFunctionGroup group = new TechnicianDeploymentFunctionGroup();
                    group.Function = deployment.Function;
                    technicianDeploymentFunctionGroups.Add(group);
                }
            }

            foreach (TechnicianDeploymentFunctionGroup group in technicianDeploymentFunctionGroups)
            {
                // Hours are double per deployment and are summed before being cast to decimal.
                group.TotalHoursSummed = (decimal)technicianDeployments.Where(d => d.Function == group.Function).Sum(d => d.Hours);
                group.TotalNetSummed = technicianDeployments.Where(d => d.Function == group.Function).Sum(d => d.TotalNet);
                group.TotalGrossSummed = technicianDeployments.Where(d => d.Function == group.Function).Sum(d => d.TotalGross);

                // RateAverage is weighted by hours. For 4 h at 40 and 6 h at 50, net is 460 over
                // 10 hours, giving 46. With zero summed hours, division is skipped and the value
                // stays at its default.
                if (group.TotalHoursSummed != 0.00M)
                {
                    group.RateAverage = group.TotalNetSummed / group.TotalHoursSummed;
                }
            }

            return technicianDeploymentFunctionGroups;
        }

        private static void Export(string filePath, DateTime start, DateTime end, TechnicianDeploymentSupplierGroup technicianSupplierGroup, bool showPrices = true)
        {
            // Each supplier group gets its own package with a single fixed-name worksheet.
            ExcelPackage excellPackage = new ExcelPackage();
            ExcelWorksheet worksheet = excellPackage.Workbook.Worksheets.Add("Stundenverteilung");

            int counter = 0;

            // Each part returns the last row it wrote and the next part starts below it, so the
            // three calls must stay in this order.
            counter = CreateHeader(worksheet, counter, start, end, technicianSupplierGroup);
            counter = CreatePart1SingleDeployments(worksheet, counter, technicianSupplierGroup, showPrices);    
            counter = CreatePart2GroupedByFunction(worksheet, counter, technicianSupplierGroup, showPrices);

            // Column fitting runs after all content is written so that auto-fit measures the real
            // values.
            FitColumns(worksheet);
            SetPrinterSettings(worksheet);

            // An empty supplier is labelled with a translated text in the file name only; the
            // sheet header keeps the empty value.
            string supplier = technicianSupplierGroup.Supplier;
            if(string.IsNullOrEmpty(technicianSupplierGroup.Supplier))
            {
                supplier = DataCollection.CurrentInstance.GetTranslation("ContentMessageWithoutSupplierAssignment");
            }

            string fileName = string.Format("{0} {1}", DateTime.Now.ToString("yyyyMMddHHmm"), supplier);
            if (!string.IsNullOrEmpty(technicianSupplierGroup.SupplierNumber))
            {
                fileName = string.Format("{0} {1}", fileName, technicianSupplierGroup.SupplierNumber);
            }
            // The name is cleaned by ExportFileController before ".xlsx" is appended and it is
            // combined with the target folder.
            FileInfo file = new FileInfo(Path.Combine(filePath, string.Format("{0}.xlsx", ExportFileController.ClearFileNameForWindowsWithoutExtension(fileName), supplier)));

            excellPackage.SaveAs(file);
        }

        private static ExcelRange CreateRange(ExcelWorksheet worksheet, int row, bool showPrices)
        {
            // Draws a thin black bottom border across the full table width of one row. Callers
            // here ignore the returned range.
            var mergedCells = worksheet.Cells[GetFullRow(row, showPrices)];
            mergedCells.Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
            mergedCells.Style.Border.Bottom.Color.SetColor(Color.Black);

            return mergedCells;
        }

        private static string GetCell(string column, int rowCounter)
        {
            // Builds an A1-style address; GetCell("L", 15) gives "L15".
            return string.Format("{0}{1}", column, rowCounter);
        }

        private static string GetFullRow(int rowCounter, bool showPrices)
        {
            // The table spans B to O with prices and B to L without. This must match the columns
            // the parts fill when showPrices is set.
            if (showPrices)
            {
                return string.Format("B{0}:O{0}", rowCounter);
            }

            return string.Format("B{0}:L{0}", rowCounter);
        }

        /// <summary>
        /// Two decimals with thousands grouping, so 1234.5 displays as 1,234.50 in an English
        /// locale.
        /// </summary>
        private const string NUMBER_FORMAT = "#,##0.00";

        /// <summary>
        /// Teil 0: Der Headerteil
        /// </summary>
        private static int CreateHeader(ExcelWorksheet worksheet, int rowCounter, DateTime start, DateTime end, TechnicianDeploymentSupplierGroup technicianSupplierGroup)
        {
            // The passed row is ignored and the header always starts at row 2. Title at 2,
            // subtitle at 3, start at 5, end at 6, supplier at 8 and number at 9, so 9 is
            // returned.
            rowCounter = 2;

            worksheet.Cells[GetCell("B", rowCounter)].Value = DataCollection.CurrentInstance.GetTranslation("ContentDeploymentOverviewCrew");
            worksheet.Cells[GetCell("B", rowCounter)].Style.Font.Bold = true;
            worksheet.Cells[GetCell("B", rowCounter)].Style.Font.Size = 18;

            rowCounter++;

            worksheet.Cells[GetCell("B", rowCounter)].Value = DataCollection.CurrentInstance.GetTranslation("ContentMessageGroupedBySupplier");
            worksheet.Cells[GetCell("B", rowCounter)].Style.Font.Bold = true;

            rowCounter += 2;

            worksheet.Cells[GetCell("B", rowCounter)].Value = DataCollection.CurrentInstance.GetTranslation("ContentMessageTimespanStart");
            worksheet.Cells[GetCell("B", rowCounter)].Style.Font.Bold = true;
            worksheet.Cells[GetCell("C", rowCounter)].Value = start.ToString("dd.MM.yyyy");

            rowCounter++;

            worksheet.Cells[GetCell("B", rowCounter)].Value = DataCollection.CurrentInstance.GetTranslation("ContentMessageTimespanEnd");
            worksheet.Cells[GetCell("B", rowCounter)].Style.Font.Bold = true;
            worksheet.Cells[GetCell("C", rowCounter)].Value = end.ToString("dd.MM.yyyy");

            rowCounter += 2;

            worksheet.Cells[GetCell("B", rowCounter)].Value = DataCollection.CurrentInstance.GetTranslation("ContentMessageSupplier");
            worksheet.Cells[GetCell("B", rowCounter)].Style.Font.Bold = true;
            // Supplier and number can be empty here, leaving the value cells blank.
            worksheet.Cells[GetCell("C", rowCounter)].Value = technicianSupplierGroup.Supplier;

            rowCounter++;

            worksheet.Cells[GetCell("B", rowCounter)].Value = DataCollection.CurrentInstance.GetTranslation("ContentMessageIdentifier");
            worksheet.Cells[GetCell("B", rowCounter)].Style.Font.Bold = true;
            worksheet.Cells[GetCell("C", rowCounter)].Value = technicianSupplierGroup.SupplierNumber;

            return rowCounter;
        }

        /// <summary>
        /// Teil 1: Der einzelnen Sätze (Ein Eintrag entspricht den Einsätzen eines Mitarbeiters in Bezug auf einen Vorgang/Kommission)
        /// </summary>
        private static int CreatePart1SingleDeployments(ExcelWorksheet worksheet, int rowCounter, TechnicianDeploymentSupplierGroup technicianSupplierGroup, bool showPrices = true)
        {

            // Starting after a header that ends at row 9: separator border on 10, section title on
            // 12, border on 13 and column headings on 14.
            rowCounter += 1;
            CreateRange(worksheet, rowCounter, showPrices);

            rowCounter += 2;
            worksheet.Cells[GetCell("B", rowCounter)].Value = DataCollection.CurrentInstance.GetTranslation("ContentMessageSingleDeployments");
            worksheet.Cells[GetCell("B", rowCounter)].Style.Font.Bold = true;

            rowCounter += 1;
            CreateRange(worksheet, rowCounter, showPrices);

            rowCounter++;
            // The heading row is styled across the whole table width before its cells are filled.
            worksheet.Cells[GetFullRow(rowCounter, showPrices)].Style.Font.Bold = true;
            worksheet.Cells[GetFullRow(rowCounter, showPrices)].Style.Fill.PatternType = ExcelFillStyle.Solid;
            worksheet.Cells[GetFullRow(rowCounter, showPrices)].Style.Fill.BackgroundColor.SetColor(Color.LightGray);
            worksheet.Cells[GetCell("B", rowCounter)].Value = DataCollection.CurrentInstance.GetTranslation("ContentMessageWorkingDay");
            worksheet.Cells[GetCell("C", rowCounter)].Value = DataCollection.CurrentInstance.GetTranslation("ContentMessageCommission");
            worksheet.Cells[GetCell("D", rowCounter)].Value = DataCollection.CurrentInstance.GetTranslation("ContentMessageVariation");
            worksheet.Cells[GetCell("E", rowCounter)].Value = DataCollection.CurrentInstance.GetTranslation("ContentMessageProcessNumber");
            worksheet.Cells[GetCell("F", rowCounter)].Value = DataCollection.CurrentInstance.GetTranslation("ContentMessageExternalProjectNumber");
            worksheet.Cells[GetCell("G", rowCounter)].Value = DataCollection.CurrentInstance.GetTranslation("ContentMessageProductionType");
            worksheet.Cells[GetCell("H", rowCounter)].Value = DataCollection.CurrentInstance.GetTranslation("ContentMessageEmployee");
            worksheet.Cells[GetCell("I", rowCounter)].Value = DataCollection.CurrentInstance.GetTranslation("ContentMessageFunction");
            worksheet.Cells[GetCell("J", rowCounter)].Value = DataCollection.CurrentInstance.GetTranslation("ContentMessageStart");
            worksheet.Cells[GetCell("K", rowCounter)].Value = DataCollection.CurrentInstance.GetTranslation("ContentMessageEnd");
            worksheet.Cells[GetCell("L", rowCounter)].Value = DataCollection.CurrentInstance.GetTranslation("ContentMessageHours");

            if (showPrices)
            {
                worksheet.Cells[GetCell("M", rowCounter)].Value = DataCollection.CurrentInstance.GetTranslation("ContentMessageHourlyRate");
                worksheet.Cells[GetCell("N", rowCounter)].Value = DataCollection.CurrentInstance.GetTranslation("ContentMessageTotalNet");
                worksheet.Cells[GetCell("O", rowCounter)].Value = DataCollection.CurrentInstance.GetTranslation("ContentMessageTotalGross");
            }

            // A border under the heading row separates it from the data.
            CreateRange(worksheet, rowCounter, showPrices);

            List<TechnicianDeployment> deployments = technicianSupplierGroup.TechnicianDeployments;
            int count = deployments.Count;

            rowCounter += 1;

            for (int i = 0; i < count; i++)
            {
                // Data rows follow directly under the headings, so with headings on row 14 the
                // first deployment is on row 15.
                int position = rowCounter + i;

                worksheet.Cells[GetCell("B", position)].Value = deployments[i].Deployment;
                worksheet.Cells[GetCell("C", position)].Value = deployments[i].Commission;
                worksheet.Cells[GetCell("D", position)].Value = deployments[i].Variation;
                worksheet.Cells[GetCell("E", position)].Value = deployments[i].ProcessIdentifier;
                worksheet.Cells[GetCell("F", position)].Value = deployments[i].ExternalProjectNumber;
                worksheet.Cells[GetCell("G", position)].Value = deployments[i].ProductionType;
                worksheet.Cells[GetCell("H", position)].Value = deployments[i].CrewName;
                worksheet.Cells[GetCell("I", position)].Value = deployments[i].Function;
                worksheet.Cells[GetCell("J", position)].Value = deployments[i].StartTimeFormatted;
                worksheet.Cells[GetCell("K", position)].Value = deployments[i].EndTimeFormatted;

                // Hours is written as a number, not text, so the sheet can sum it.
                worksheet.Cells[GetCell("L", position)].Value = deployments[i].Hours;
                worksheet.Cells[GetCell("L", position)].Style.Numberformat.Format = NUMBER_FORMAT;

                if (showPrices)
                {
                    worksheet.Cells[GetCell("M", position)].Value = deployments[i].Rate;
                    worksheet.Cells[GetCell("M", position)].Style.Numberformat.Format = NUMBER_FORMAT;

                    worksheet.Cells[GetCell("N", position)].Value = deployments[i].TotalNet;
                    worksheet.Cells[GetCell("N", position)].Style.Numberformat.Format = NUMBER_FORMAT;

                    worksheet.Cells[GetCell("O", position)].Value = deployments[i].TotalGross;
                    worksheet.Cells[GetCell("O", position)].Style.Numberformat.Format = NUMBER_FORMAT;
                }
            }

            // Leaves one blank row after the data. With 3 deployments on rows 15 to 17, the border
            // goes under blank row 18 and the totals are on row 19.
            rowCounter = rowCounter + count + 1;
            CreateRange(worksheet, rowCounter - 1, showPrices);
            worksheet.Cells[GetCell("B", rowCounter)].Value = DataCollection.CurrentInstance.GetTranslation("ContentMessageTotal");
            worksheet.Cells[GetCell("B", rowCounter)].Style.Font.Bold = true;
            
            // Only net and gross are totalled here; no hours total is written.
            if (showPrices)
            {
                worksheet.Cells[GetCell("N", rowCounter)].Value = technicianSupplierGroup.TotalNetSummed;
                worksheet.Cells[GetCell("N", rowCounter)].Style.Font.Bold = true;
                worksheet.Cells[GetCell("N", rowCounter)].Style.Numberformat.Format = NUMBER_FORMAT;

                worksheet.Cells[GetCell("O", rowCounter)].Value = technicianSupplierGroup.TotalGrossSummed;
                worksheet.Cells[GetCell("O", rowCounter)].Style.Font.Bold = true;
                worksheet.Cells[GetCell("O", rowCounter)].Style.Numberformat.Format = NUMBER_FORMAT;
            }

            CreateRange(worksheet, rowCounter, showPrices);

            return rowCounter;
        }

        /// <summary>
        /// Teil 2: Nach Funktion eines Mitarbeiters gruppiert; Also eine Summierung über den jeweiligen Mitarbeiter mit einer bestimmten Funktion
        /// </summary>
        private static int CreatePart2GroupedByFunction(ExcelWorksheet worksheet, int counter, TechnicianDeploymentSupplierGroup technicianSupplierGroup, bool showPrices = true)
        {
            // Continuing from a total on row 19: border on 20, section title on 22, then counter
            // moves to 24 with a border under 23 and headings on 24.
            counter += 1;
            CreateRange(worksheet, counter, showPrices);

            counter += 2;
            worksheet.Cells[GetCell("B", counter)].Value = DataCollection.CurrentInstance.GetTranslation("ContentMessageTotalHoursByFunction");
            worksheet.Cells[GetCell("B", counter)].Style.Font.Bold = true;
            counter += 2;
            CreateRange(worksheet, counter - 1, showPrices);

            worksheet.Cells[GetFullRow(counter, showPrices)].Style.Font.Bold = true;
            worksheet.Cells[GetFullRow(counter, showPrices)].Style.Fill.PatternType = ExcelFillStyle.Solid;
            worksheet.Cells[GetFullRow(counter, showPrices)].Style.Fill.BackgroundColor.SetColor(Color.LightGray);

            worksheet.Cells[GetCell("B", counter)].Value = DataCollection.CurrentInstance.GetTranslation("ContentMessageFunction");
            worksheet.Cells[GetCell("L", counter)].Value = DataCollection.CurrentInstance.GetTranslation("ContentMessageHours");

            if (showPrices)
            {
                worksheet.Cells[GetCell("M", counter)].Value = DataCollection.CurrentInstance.GetTranslation("ContentMessageHourlyRate");
                worksheet.Cells[GetCell("N", counter)].Value = DataCollection.CurrentInstance.GetTranslation("ContentMessageTotalNet");
                worksheet.Cells[GetCell("O", counter)].Value = DataCollection.CurrentInstance.GetTranslation("ContentMessageTotalGross");
            }

            CreateRange(worksheet, counter, showPrices);

            // This increment plus the one at the top of the loop leave a blank row, so with
            // headings on 24 the first function is on row 26.
            counter++;

            List<TechnicianDeploymentFunctionGroup> technicianDeploymentFunctionGroups = technicianSupplierGroup.TechnicianDeploymentFunctionGroups;
            int count = technicianDeploymentFunctionGroups.Count;

            for (int i = 0; i < count; i++)
            {
                counter++;
                worksheet.Cells[GetCell("B", counter)].Value = technicianDeploymentFunctionGroups[i].Function;
                worksheet.Cells[GetCell("L", counter)].Value = technicianDeploymentFunctionGroups[i].TotalHoursSummed;
                worksheet.Cells[GetCell("L", counter)].Style.Numberformat.Format = NUMBER_FORMAT;

                if(showPrices)
                {
                    worksheet.Cells[GetCell("M", counter)].Value = technicianDeploymentFunctionGroups[i].RateAverage;
                    worksheet.Cells[GetCell("M", counter)].Style.Numberformat.Format = NUMBER_FORMAT;

                    worksheet.Cells[GetCell("N", counter)].Value = technicianDeploymentFunctionGroups[i].TotalNetSummed;
                    worksheet.Cells[GetCell("N", counter)].Style.Numberformat.Format = NUMBER_FORMAT;

                    worksheet.Cells[GetCell("O", counter)].Value = technicianDeploymentFunctionGroups[i].TotalGrossSummed;
                    worksheet.Cells[GetCell("O", counter)].Style.Numberformat.Format = NUMBER_FORMAT;
                }
            }

            // After the last function row F, the border goes under blank row F+1 and the totals
            // are on F+2.
            counter += 2;
            CreateRange(worksheet, counter - 1, showPrices);

            worksheet.Cells[GetCell("B", counter)].Value = DataCollection.CurrentInstance.GetTranslation("ContentMessageTotal");
            worksheet.Cells[GetCell("B", counter)].Style.Font.Bold = true;

            if (showPrices)
            {
                // These are the same supplier totals as in part 1. They equal the sum of the
                // function rows because each deployment belongs to exactly one function group.
                worksheet.Cells[GetCell("N", counter)].Value = technicianSupplierGroup.TotalNetSummed;
                worksheet.Cells[GetCell("N", counter)].Style.Font.Bold = true;
                worksheet.Cells[GetCell("N", counter)].Style.Numberformat.Format = NUMBER_FORMAT;

                worksheet.Cells[GetCell("O", counter)].Value = technicianSupplierGroup.TotalGrossSummed;
                worksheet.Cells[GetCell("O", counter)].Style.Font.Bold = true;
                worksheet.Cells[GetCell("O", counter)].Style.Numberformat.Format = NUMBER_FORMAT;
            }

            CreateRange(worksheet, counter, showPrices);

            // The export timestamp line goes two rows below the final totals.
            counter += 2;

            worksheet.Cells[GetCell("B", counter)].Value = string.Format("{0} {1}", DataCollection.CurrentInstance.GetTranslation("ContentMessageExportStatusFrom"), DateTime.Now.ToString("dd.MM.yyyy HH:mm"));

            return counter;
        }

        private static void FitColumns(ExcelWorksheet worksheet)
        {
            // Column A is a narrow margin and column B has a fixed width, since it also holds the
            // long header and section titles.
            worksheet.Column(1).Width = 2.40;
            worksheet.Column(2).Width = 16.50;
            // Columns C to O are sized to their content.
            worksheet.Cells["C:C"].AutoFitColumns();
            worksheet.Cells["D:D"].AutoFitColumns();
            worksheet.Cells["E:E"].AutoFitColumns();
            worksheet.Cells["F:F"].AutoFitColumns();
            worksheet.Cells["G:G"].AutoFitColumns();
            worksheet.Cells["H:H"].AutoFitColumns();
            worksheet.Cells["I:I"].AutoFitColumns();
            worksheet.Cells["J:J"].AutoFitColumns();
            worksheet.Cells["K:K"].AutoFitColumns();
            worksheet.Cells["L:L"].AutoFitColumns();
            worksheet.Cells["M:M"].AutoFitColumns();
            worksheet.Cells["N:N"].AutoFitColumns();
            worksheet.Cells["O:O"].AutoFitColumns();
        }

        private static void SetPrinterSettings(ExcelWorksheet worksheet)
        {
            // The right-hand footer text on odd pages comes from a translation.
            worksheet.HeaderFooter.OddFooter.RightAlignedText = DataCollection.CurrentInstance.GetTranslation("ContentMessageFooterPages");
            worksheet.PrinterSettings.Orientation = eOrientation.Landscape;
            worksheet.PrinterSettings.LeftMargin = 0.25M;
            worksheet.PrinterSettings.RightMargin = 0.25M;
            worksheet.PrinterSettings.TopMargin = 0.25M;
            worksheet.PrinterSettings.BottomMargin = 0.25M;
            // FitToHeight 0 with FitToWidth 1 scales the sheet to one page wide with any number of
            // pages down; FitToPage turns this scaling on.
            worksheet.PrinterSettings.FitToHeight = 0;
            worksheet.PrinterSettings.FitToWidth = 1;
            worksheet.PrinterSettings.FitToPage = true;
            worksheet.PrinterSettings.PaperSize = ePaperSize.A4;
        }
    }
}
