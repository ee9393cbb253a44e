/*
 * Builds the definition of a report that totals net position amounts per process type, overall and
 * split by calendar month, and returns it to the caller. The SQL joins positions to their live
 * processes, turns each gross total into a net one using the tax copy's percentage, negates rows
 * of ProcessVariation 7, and keeps only variations 3, 7 and 8. Fourteen report fields follow in
 * the same order as the fourteen selected columns, and three filters add SQL fragments that reuse
 * the main query's table aliases. The query text keeps {1} and {2} placeholders, which this method
 * does not fill.
 */
using IxriNo.DataWarehouse.Controller.Reporting;
using IxriNo.DataWarehouse.Models.Reporting;
using IxriNo.DataWarehouse;
using IxriNo.Visuals.Resources.Reporting;
using CsvHelper;

namespace IxriNo.Visuals.Resources.Reporting
{
    public partial class BaseQueries
    {
        /// <summary>
        /// Each call creates a new ReportQuery with new field, converter and filter objects. Only
        /// DataCollection comes from the class, and it is handed to the converter and to the filter
        /// controls.
        /// </summary>
        public static ReportQuery PrepareRevenueGroupedRawQuery()
        {
            // Net value example: a position with TotalPrecalculated 119 and a tax copy Value of 19
            // gives 119 / (1 + 19 / 100) = 100, and the same row under ProcessVariation 7 gives
            // -100. A row dated in March adds its net value only to MarchTotalPrecalculated,
            // because every other month's CASE yields 0, so the twelve month columns add up to
            // TotalNetPrecalculated. A position with no matching tax copy gets a NULL Value, which
            // makes its expression NULL, so SUM leaves it out of every column. MONTH() is not
            // available in SQLite, which fits IsSqLiteCompatible = false.
            var query = new ReportQuery()
                           {
                           TranslationCode = "ReportQueryNameRevenueGroupedRaw"
                           ,
                           Query = @"{2}
                SELECT 
	                pr.ProcessType,
	                SUM(CASE WHEN pr.ProcessVariation = 7 THEN p.TotalPrecalculated*-1 / (1 + ptcopy.Value / 100) ELSE p.TotalPrecalculated / (1 + ptcopy.Value / 100) END) AS TotalNetPrecalculated,
	                SUM(CASE MONTH(Date)
		                WHEN 1 THEN CASE WHEN pr.ProcessVariation = 7 THEN p.TotalPrecalculated*-1 / (1 + ptcopy.Value / 100) ELSE p.TotalPrecalculated / (1 + ptcopy.Value / 100) END
		                ELSE 0
	                END) AS JanuaryTotalPrecalculated,
	                SUM(CASE MONTH(Date)
		                WHEN 2 THEN CASE WHEN pr.ProcessVariation = 7 THEN p.TotalPrecalculated*-1 / (1 + ptcopy.Value / 100) ELSE p.TotalPrecalculated / (1 + ptcopy.Value / 100) END
		                ELSE 0
	                END) AS FebruaryTotalPrecalculated,
	                SUM(CASE MONTH(Date)
		                WHEN 3 THEN CASE WHEN pr.ProcessVariation = 7 THEN p.TotalPrecalculated*-1 / (1 + ptcopy.Value / 100) ELSE p.TotalPrecalculated / (1 + ptcopy.Value / 100) END
		                ELSE 0
	                END) AS MarchTotalPrecalculated,
	                SUM(CASE MONTH(Date)
		                WHEN 4 THEN CASE WHEN pr.ProcessVariation = 7 THEN p.TotalPrecalculated*-1 / (1 + ptcopy.Value / 100) ELSE p.TotalPrecalculated / (1 + ptcopy.Value / 100) END
		                ELSE 0
	                END) AS AprilTotalPrecalculated,
	                SUM(CASE MONTH(Date)
		                WHEN 5 THEN CASE WHEN pr.ProcessVariation = 7 THEN p.TotalPrecalculated*-1 / (1 + ptcopy.Value / 100) ELSE p.TotalPrecalculated / (1 + ptcopy.Value / 100) END
		                ELSE 0
	                END) AS MayTotalPrecalculated,
	                SUM(CASE MONTH(Date)
		                WHEN 6 THEN CASE WHEN pr.ProcessVariation = 7 THEN p.TotalPrecalculated*-1 / (1 + ptcopy.Value / 100) ELSE p.TotalPrecalculated / (1 + ptcopy.Value / 100) END
		                ELSE 0
	                END) AS JuneTotalPrecalculated,
	                SUM(CASE MONTH(Date)
		                WHEN 7 THEN CASE WHEN pr.ProcessVariation = 7 THEN p.TotalPrecalculated*-1 / (1 + ptcopy.Value / 100) ELSE p.TotalPrecalculated / (1 + ptcopy.Value / 100) END
		                ELSE 0
	                END) AS JulyTotalPrecalculated,
	                SUM(CASE MONTH(Date)
		                WHEN 8 THEN CASE WHEN pr.ProcessVariation = 7 THEN p.TotalPrecalculated*-1 / (1 + ptcopy.Value / 100) ELSE p.TotalPrecalculated / (1 + ptcopy.Value / 100) END
		                ELSE 0
	                END) AS AugustTotalPrecalculated,
	                SUM(CASE MONTH(Date)
		                WHEN 9 THEN CASE WHEN pr.ProcessVariation = 7 THEN p.TotalPrecalculated*-1 / (1 + ptcopy.Value / 100) ELSE p.TotalPrecalculated / (1 + ptcopy.Value / 100) END
		                ELSE 0
	                END) AS SeptemberTotalPrecalculated,
	                SUM(CASE MONTH(Date)
		                WHEN 10 THEN CASE WHEN pr.ProcessVariation = 7 THEN p.TotalPrecalculated*-1 / (1 + ptcopy.Value / 100) ELSE p.TotalPrecalculated / (1 + ptcopy.Value / 100) END
		                ELSE 0
	                END) AS OctoberTotalPrecalculated,
	                SUM(CASE MONTH(Date)
		                WHEN 11 THEN CASE WHEN pr.ProcessVariation = 7 THEN p.TotalPrecalculated*-1 / (1 + ptcopy.Value / 100) ELSE p.TotalPrecalculated / (1 + ptcopy.Value / 100) END
		                ELSE 0
	                END) AS NovemberTotalPrecalculated,
	                SUM(CASE MONTH(Date)
		                WHEN 12 THEN CASE WHEN pr.ProcessVariation = 7 THEN p.TotalPrecalculated*-1 / (1 + ptcopy.Value / 100) ELSE p.TotalPrecalculated / (1 + ptcopy.Value / 100) END
		                ELSE 0
	                END) AS DecemberTotalPrecalculated
                FROM positions p
                INNER JOIN processes pr 
	                ON (p.ProcessHashcode = pr.Hashcode
	                AND p.Deleted = 0
	                AND pr.Deleted = 0
	                AND pr.IsCancelled = 0)
                LEFT JOIN position_taxcopies ptcopy 
	                ON p.TaxCopyHashcode = ptcopy.Hashcode
                LEFT JOIN process_agentcopies pAgentCopy
	                ON pr.AgentCopyHashcode = pAgentCopy.Hashcode
                WHERE (
	                pr.ProcessVariation = 3 
                    OR pr.ProcessVariation = 8 
                    OR pr.ProcessVariation = 7
                )
                AND pr.Deleted = 0 
                AND pr.IsCancelled = 0 {1}
                GROUP BY pr.ProcessType"
                           ,
                           ShowRawData = true,
                           IsSqLiteCompatible = false
                           };


            // Fill report fields
            query.ReportFields.Add(new ReportField() { TranslationCode = "GridProcessType", ComposeMethod = ReportField.ComposeTakeFirst, ResultConverter = new ProcessTypeResultConverter(DataCollection), IsNumeric = true });
            // The fields are added in the same order as the SELECT columns: first ProcessType,
            // which the converter turns into a readable value, then the overall net total.
            query.ReportFields.Add(new ReportField() { TranslationCode = "GridTotalNet", ComposeMethod = ReportField.ComposeSum, Format = "N2"});
            // The twelve month fields that follow keep the January to December order of the month
            // columns, and like the total they are summed and shown with two decimals.
            query.ReportFields.Add(new ReportField() { TranslationCode = "GridTotalNetPrecalculatedJanuary", ComposeMethod = ReportField.ComposeSum, Format = "N2" });
            query.ReportFields.Add(new ReportField() { TranslationCode = "GridTotalNetPrecalculatedFebruary", ComposeMethod = ReportField.ComposeSum, Format = "N2" });
            query.ReportFields.Add(new ReportField() { TranslationCode = "GridTotalNetPrecalculatedMarch", ComposeMethod = ReportField.ComposeSum, Format = "N2" });
            query.ReportFields.Add(new ReportField() { TranslationCode = "GridTotalNetPrecalculatedApril", ComposeMethod = ReportField.ComposeSum, Format = "N2" });
            query.ReportFields.Add(new ReportField() { TranslationCode = "GridTotalNetPrecalculatedMay", ComposeMethod = ReportField.ComposeSum, Format = "N2" });
            query.ReportFields.Add(new ReportField() { TranslationCode = "GridTotalNetPrecalculatedJune", ComposeMethod = ReportField.ComposeSum, Format = "N2" });
            query.ReportFields.Add(new ReportField() { TranslationCode = "GridTotalNetPrecalculatedJuly", ComposeMethod = ReportField.ComposeSum, Format = "N2" });
            query.ReportFields.Add(new ReportField() { TranslationCode = "GridTotalNetPrecalculatedAugust", ComposeMethod = ReportField.ComposeSum, Format = "N2" });
            query.ReportFields.Add(new ReportField() { TranslationCode = "GridTotalNetPrecalculatedSeptember", ComposeMethod = ReportField.ComposeSum, Format = "N2" });
            query.ReportFields.Add(new ReportField() { TranslationCode = "GridTotalNetPrecalculatedOctober", ComposeMethod = ReportField.ComposeSum, Format = "N2" });
            query.ReportFields.Add(new ReportField() { TranslationCode = "GridTotalNetPrecalculatedNovember", ComposeMethod = ReportField.ComposeSum, Format = "N2" });
            query.ReportFields.Add(new ReportField() { TranslationCode = "GridTotalNetPrecalculatedDecember", ComposeMethod = ReportField.ComposeSum, Format = "N2" });

            // Filters
            query.ReportFilter.Add(new ReportFilter { TranslationCode = "ReportFilterNameYear", Query = @"( pr.Date >= '{0}-01-01 00:00:00' AND pr.Date < '{1}-01-01 00:00:00' )", IsEnabled = true, UserEditable = true, Modifier = new ReportYearFilterUserControl(DataCollection) });
            // Each filter Query is a SQL fragment with {0} (and, for the year filter above, {1})
            // left for its control to supply. The year range is half-open, covering the start year
            // up to but not including the end year, so equal years select no rows. The customer
            // fragment uses the pr alias, so that alias must stay unchanged in the main query.
            query.ReportFilter.Add(new ReportFilter { TranslationCode = "ReportFilterNameCustomer", Query = @"( pr.CustomerHashcode='{0}' )", IsEnabled = true, UserEditable = true, Modifier = new ReportCustomerFilterUserControl(DataCollection)});
            // This fragment relies on the pAgentCopy LEFT JOIN in the main query. A process with
            // no agent copy has a NULL SourceHashcode, so it fails the comparison and drops out
            // while this filter is applied.
            query.ReportFilter.Add(new ReportFilter { TranslationCode = "ReportFilterNameUser", Query = @"( pAgentCopy.SourceHashcode='{0}' )", IsEnabled = true, UserEditable = true, Modifier = new ReportUserFilterUserControl(DataCollection) });

            // The result carries ShowRawData = true. Nothing in this method runs the SQL or fills
            // its placeholders.
            return query;
        }
    }
}
