/*
 * Builds two report definitions over rows of processkickbackprofitshareresult joined to the
 * processes they belong to: one lists every row, the other sums them per partner and calendar
 * month. Each method creates a ReportQuery whose SQL template has a {0} slot where the select list
 * belongs and a {1} slot after the fixed WHERE conditions. It then adds ReportField entries, whose
 * Query text is a column or aggregate expression, and ReportFilter entries, whose Query text
 * carries its own placeholders. Both methods add the same six filters and reuse the same
 * translation codes for matching columns.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller.Reporting;
using IxriNo.DataWarehouse.Models.Reporting;

namespace IxriNo.Visuals.Resources.Reporting
{
    public partial class BaseQueries
    {
        /// <summary>
        /// Returns a new, fully populated ReportQuery on each call, so callers may change it
        /// without affecting later calls.
        /// </summary>
        public static ReportQuery PrepareAgentComissionRawQuery()
        {
            // The join to pr2 through RootProcessHashcode keeps only rows whose root process has
            // variation 2. The LEFT JOIN keeps processes that have no person copy, so Company and
            // CustomerNumber come back NULL for them. Every field and filter below refers to the
            // aliases pr, pr2, kick and ppcopy, so renaming an alias here means changing those
            // strings too.
            var result = new ReportQuery
            {
                TranslationCode = "PrepareAgentComissionRaw",
                Query = @"SELECT {0}
                FROM processes pr
                INNER JOIN processkickbackprofitshareresult kick ON kick.ProcessHashcode = pr.Hashcode
                INNER JOIN processes pr2 ON pr.RootProcessHashcode = pr2.Hashcode
                LEFT JOIN process_personcopies ppcopy ON pr.PersonCopyHashcode = ppcopy.Hashcode
                WHERE ( pr.ProcessVariation = 2 OR pr.ProcessVariation = 3 ) -- Auftrag oder Rechnung
                AND pr2.ProcessVariation = 2
                AND pr.Deleted = 0 AND pr.IsCancelled = 0 
                AND kick.IsDeleted = 0 {1}",

                IsSqLiteCompatible = false,
                ShowRawData = true
            };

            // The stored value is the partner hashcode; the converter, built from DataCollection,
            // is applied to that raw column value.
            result.ReportFields.Add(
                new ReportField()
                {
                    TranslationCode = "ReportFieldUser",
                    ResultConverter = new UserAgentResultConverter(DataCollection),
                    Query = "kick.PartnerHashcode",
                    ComposeMethod = new ReportField.ComposeMethodDelegate(ReportField.ComposeStringConcat)
                });
            // This query has no grouping, so the full process date is selected and only the
            // "MM.yyyy" format reduces it to month and year for display.
            result.ReportFields.Add(
                new ReportField()
                {
                    TranslationCode = "ReportFieldDateByMonth",
                    ResultConverter = new DateResultConverter(),
                    Query = $"pr.Date",
                    ComposeMethod = new ReportField.ComposeMethodDelegate(ReportField.ComposeStringConcat),
                    Format = "MM.yyyy"
                });
            // pr.Identifier belongs to the commissioned process itself, while the next field reads
            // the identifier of its root process through pr2.
            result.ReportFields.Add(
                new ReportField()
                {
                    TranslationCode = "GridProcess",
                    Query = $"pr.Identifier",
                    ComposeMethod = new ReportField.ComposeMethodDelegate(ReportField.ComposeStringConcat)
                });
            result.ReportFields.Add(
                new ReportField()
                {
                    TranslationCode = "GridConfirmationIdentifier",
                    Query = $"pr2.Identifier",
                    ComposeMethod = new ReportField.ComposeMethodDelegate(ReportField.ComposeStringConcat)
                });
            result.ReportFields.Add(
                new ReportField()
                {
                    TranslationCode = "ReportFieldTotal",
                    Query = $"pr.SubtotalDiscountedPrecalculated",
                    ComposeMethod = new ReportField.ComposeMethodDelegate(ReportField.ComposeStringConcat)
                });
            result.ReportFields.Add(
                new ReportField()
                {
                    TranslationCode = "LabelContributionMarginTotal",
                    Query = $"pr.CalculatedTotalContributionMarginPrecalculated",
                    ComposeMethod = new ReportField.ComposeMethodDelegate(ReportField.ComposeStringConcat)
                });
            result.ReportFields.Add(
                new ReportField()
                {
                    TranslationCode = "ReportingCommissionableTotalAmount",
                    Query = $"kick.TotalKickbackableNet",
                    ComposeMethod = new ReportField.ComposeMethodDelegate(ReportField.ComposeStringConcat)
                });
            result.ReportFields.Add(
                new ReportField()
                {
                    TranslationCode = "ReportingCommissionableTotalContributionMargin",
                    Query = $"kick.TotalKickbackableNetContributionMargin",
                    ComposeMethod = new ReportField.ComposeMethodDelegate(ReportField.ComposeStringConcat)
                });
            // Gives the commission as a percentage of the commissionable amount, rounded to two
            // places. For example, TotalNet 150 and TotalKickbackableNet 3000 give 150 / 3000 *
            // 100 = 5.00.
            result.ReportFields.Add(
                new ReportField()
                {
                    TranslationCode = "ReportingComissionRate",
                    Query = $"ROUND( kick.TotalNet / kick.TotalKickbackableNet * 100, 2)",
                    ComposeMethod = new ReportField.ComposeMethodDelegate(ReportField.ComposeStringConcat)
                });
            result.ReportFields.Add(
                new ReportField()
                {
                    TranslationCode = "ReportingComissionValue",
                    Query = $"kick.TotalNet",
                    ComposeMethod = new ReportField.ComposeMethodDelegate(ReportField.ComposeStringConcat)
                });

            // Both person-copy columns come through the LEFT JOIN, so they may be NULL while the
            // rest of the row is filled.
            result.ReportFields.Add(
                new ReportField()
                {
                    TranslationCode = "GridCompany",
                    Query = $"ppcopy.Company",
                    ComposeMethod = new ReportField.ComposeMethodDelegate(ReportField.ComposeStringConcat)
                });
            result.ReportFields.Add(
                new ReportField()
                {
                    TranslationCode = "CustomerNumber",
                    Query = $"ppcopy.CustomerNumber",
                    ComposeMethod = new ReportField.ComposeMethodDelegate(ReportField.ComposeStringConcat)
                });
            // In an interpolated verbatim string {{0}} yields a literal {0}, so the stored filter
            // text keeps a placeholder for the selected partner inside quotes.
            result.ReportFilter.Add(
                new ReportFilter
                {
                    TranslationCode = "ReportFilterNameUser",
                    Query = $@"( kick.PartnerHashcode='{{0}}' )",
                    IsEnabled = true,
                    UserEditable = true,
                    Modifier = new ReportUserFilterUserControl(DataCollection)
                });
            // Narrows the fixed "variation 2 or 3" condition further; a value outside those two
            // would leave no rows.
            result.ReportFilter.Add(
                new ReportFilter
                {
                    TranslationCode = "ReportFilterNameProcessVariation",
                    Query = $@"( pr.ProcessVariation = '{{0}}' )",
                    IsEnabled = true,
                    UserEditable = true,
                    Modifier = new ReportProcessVariationFilterUserControl(DataCollection)
                });
            // The range is half-open, so year N as the first value and N+1 as the second covers
            // exactly year N and nothing of year N+1.
            result.ReportFilter.Add(
               new ReportFilter
               {
                   TranslationCode = "ReportFilterNameYear",
                   Query = $@"( pr.Date >= '{{0}}-01-01 00:00:00' AND pr.Date < '{{1}}-01-01 00:00:00' )",
                   IsEnabled = true,
                   UserEditable = true,
                   Modifier = new ReportYearFilterUserControl(DataCollection)
               });

            // Like the other date filters it uses >= for the start and < for the end, so a row
            // dated exactly at the second value is excluded.
            result.ReportFilter.Add(
                new ReportFilter
                {
                    TranslationCode = "ReportFilterNameDate",
                    Query = $@"( pr.Date >= '{{0}}' AND pr.Date < '{{1}}' )",
                    IsEnabled = true,
                    UserEditable = true,
                    Modifier = new ReportDateFilterUserControl(DataCollection)
                });
            result.ReportFilter.Add(
                new ReportFilter
                {
                    TranslationCode = "ReportFilterNameSpecialDate",
                    Query = $@"( pr.Date >= '{{0}}' AND pr.Date < '{{1}}' )",
                    IsEnabled = true,
                    UserEditable = true,
                    Modifier = new ReportSpecialDateFilterUserControl(DataCollection)
                });
            // Uses the same half-open date condition as the two filters above; only the control
            // used to pick the bounds differs, constructed here with false as its second argument.
            result.ReportFilter.Add(
                new ReportFilter
                {
                    TranslationCode = "ReportFilterDateMinMax",
                    Query = $@"( pr.Date >= '{{0}}' AND pr.Date < '{{1}}' )",
                    IsEnabled = true,
                    UserEditable = true,
                    Modifier = new ReportDateMinMaxFilterUserControl(DataCollection, false)
                });
            // The template, fields and filters are returned unexecuted.
            return result;
        }
        /// <summary>
        /// Unlike the raw query, this one does not join the root process or person copies. Rows
        /// whose root process has a variation other than 2 are therefore counted here but not
        /// listed by the raw query, and no company or customer columns are available.
        /// </summary>
        public static ReportQuery PrepareAgentComissionMonthlyQuery()
        {
            // Groups by partner, year and month of the process date, so every selected field must
            // be either kick.PartnerHashcode or an aggregate; a plain column added below would not
            // fit this GROUP BY.
            var result = new ReportQuery
            {
                TranslationCode = "PrepareAgentComissionMonthly",
                Query = @"SELECT {0}
                FROM processes pr
                INNER JOIN processkickbackprofitshareresult kick ON kick.ProcessHashcode = pr.Hashcode
                WHERE ( pr.ProcessVariation = 2 OR pr.ProcessVariation = 3 ) -- Auftrag oder Rechnung
                AND pr.Deleted = 0 AND pr.IsCancelled = 0 
                AND kick.IsDeleted = 0 {1}
                GROUP BY kick.PartnerHashcode, YEAR( pr.Date ), MONTH( pr.Date )",

                IsSqLiteCompatible = false,
                ShowRawData = true
            };

            // Selecting kick.PartnerHashcode unaggregated is valid because it is one of the
            // grouping columns.
            result.ReportFields.Add(
                new ReportField()
                {
                    TranslationCode = "ReportFieldUser",
                    ResultConverter = new UserAgentResultConverter(DataCollection),
                    Query = "kick.PartnerHashcode",
                    ComposeMethod = new ReportField.ComposeMethodDelegate(ReportField.ComposeStringConcat)
                });
            // MIN gives one representative date per group; since the group shares year and month
            // and the format drops the day, two rows from the same month yield the same label
            // whichever date is picked. Only this field sets a FillMethod.
            result.ReportFields.Add(
                new ReportField()
                {
                    FillMethod = ReportField.FillMonth,
                    TranslationCode = "ReportFieldDateByMonth",
                    ResultConverter = new DateResultConverter(),
                    Query = $"MIN( pr.Date )",
                    ComposeMethod = new ReportField.ComposeMethodDelegate(ReportField.ComposeStringConcat),
                    Format = "MM.yyyy"
                });
            // Each sum adds the per-row values of the raw query's matching field over all rows of
            // the partner's month.
            result.ReportFields.Add(
                new ReportField()
                {
                    TranslationCode = "ReportFieldTotal",
                    Query = $"SUM( pr.SubtotalDiscountedPrecalculated )",
                    ComposeMethod = new ReportField.ComposeMethodDelegate(ReportField.ComposeStringConcat)
                });
            result.ReportFields.Add(
                new ReportField()
                {
                    TranslationCode = "LabelContributionMarginTotal",
                    Query = $"SUM( pr.CalculatedTotalContributionMarginPrecalculated )",
                    ComposeMethod = new ReportField.ComposeMethodDelegate(ReportField.ComposeStringConcat)
                });
            result.ReportFields.Add(
                new ReportField()
                {
                    TranslationCode = "ReportingCommissionableTotalAmount",
                    Query = $"SUM( kick.TotalKickbackableNet )",
                    ComposeMethod = new ReportField.ComposeMethodDelegate(ReportField.ComposeStringConcat)
                });
            result.ReportFields.Add(
                new ReportField()
                {
                    TranslationCode = "ReportingCommissionableTotalContributionMargin",
                    Query = $"SUM( kick.TotalKickbackableNetContributionMargin )",
                    ComposeMethod = new ReportField.ComposeMethodDelegate(ReportField.ComposeStringConcat)
                });
            // No percentage field is added here; only the summed commission value is shown
            // alongside the summed amounts.
            result.ReportFields.Add(
                new ReportField()
                {
                    TranslationCode = "ReportingComissionValue",
                    Query = $"SUM( kick.TotalNet )",
                    ComposeMethod = new ReportField.ComposeMethodDelegate(ReportField.ComposeStringConcat)
                });
            // The filters are identical to the raw query's; they are placed into the {1} slot
            // before GROUP BY, so they restrict rows before summing, not the summed results.
            result.ReportFilter.Add(
                new ReportFilter
                {
                    TranslationCode = "ReportFilterNameUser",
                    Query = $@"( kick.PartnerHashcode='{{0}}' )",
                    IsEnabled = true,
                    UserEditable = true,
                    Modifier = new ReportUserFilterUserControl(DataCollection)
                });
            result.ReportFilter.Add(
                new ReportFilter
                {
                    TranslationCode = "ReportFilterNameProcessVariation",
                    Query = $@"( pr.ProcessVariation = '{{0}}' )",
                    IsEnabled = true,
                    UserEditable = true,
                    Modifier = new ReportProcessVariationFilterUserControl(DataCollection)
                });
            // Uses the same half-open year range as in the raw query: N to N+1 selects exactly
            // year N.
            result.ReportFilter.Add(
               new ReportFilter
               {
                   TranslationCode = "ReportFilterNameYear",
                   Query = $@"( pr.Date >= '{{0}}-01-01 00:00:00' AND pr.Date < '{{1}}-01-01 00:00:00' )",
                   IsEnabled = true,
                   UserEditable = true,
                   Modifier = new ReportYearFilterUserControl(DataCollection)
               });

            result.ReportFilter.Add(
                new ReportFilter
                {
                    TranslationCode = "ReportFilterNameDate",
                    Query = $@"( pr.Date >= '{{0}}' AND pr.Date < '{{1}}' )",
                    IsEnabled = true,
                    UserEditable = true,
                    Modifier = new ReportDateFilterUserControl(DataCollection)
                });
            result.ReportFilter.Add(
                new ReportFilter
                {
                    TranslationCode = "ReportFilterNameSpecialDate",
                    Query = $@"( pr.Date >= '{{0}}' AND pr.Date < '{{1}}' )",
                    IsEnabled = true,
                    UserEditable = true,
                    Modifier = new ReportSpecialDateFilterUserControl(DataCollection)
                });
            // Same half-open date condition as the other date filters; the upper bound is
            // excluded.
            result.ReportFilter.Add(
                new ReportFilter
                {
                    TranslationCode = "ReportFilterDateMinMax",
                    Query = $@"( pr.Date >= '{{0}}' AND pr.Date < '{{1}}' )",
                    IsEnabled = true,
                    UserEditable = true,
                    Modifier = new ReportDateMinMaxFilterUserControl(DataCollection, false)
                });
            // Returns the grouped definition without running it.
            return result;

        }
    }
}
