/*
 * Builds a customer-by-article sales report that shows, for each month of the selected range, the
 * quantity and unit price in an article's main unit and in its secondary unit, plus turnover and
 * contribution margin. GetReportFields defines the column headers and GetDataFromQuery produces
 * the matching rows, so both must emit the same columns in the same order: eleven fixed customer,
 * article and unit columns, optional sum columns, then one block per month. GetDataFromQuery reads
 * SQL aggregates per year, month, customer and article through SelectDataFromDatabase and
 * GetSelectionResultHelperByExecutingQuery. It then groups them per customer and article, pads
 * each group with one entry per month, copies the queried values in and flattens each group into
 * one report row. Month indexes, select ranges and sum columns come from
 * KpiReportingBaseController, which header and row building both use.
 */
using DatabaseApi.Adapter;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Reporting;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using static IxriNo.DataWarehouse.Models.Reporting.ReportField;

namespace IxriNo.DataWarehouse.Controller.KpiReporting
{
    /// <summary>
    /// All members are static and pass data only through parameters and return values; translated
    /// labels and the database client come from DataCollection.CurrentInstance.
    /// </summary>
    public class KpiReportingCustomerArticleSecondUnitController
    {
        #region GetReportFields

        /// <summary>
        /// Returns the column definitions keyed by column position. Keys 0 to 10 are the fixed
        /// customer, article and unit columns, and GetDataFromQuery writes its values to the same
        /// indexes 0 to 10; the sum and month columns follow from key 11. Example: with three
        /// months, amount columns on and no sum columns, the dictionary has keys 0 to 28, since
        /// each month adds six columns. The fixed fields use ComposeTakeFirst, while every month
        /// column uses ComposeSum.
        /// </summary>
        public static Dictionary<int, ReportField> GetReportFields(DateTime start, DateTime end, bool yearOverYearComparison, bool addSumColumns)
        {
            // Keys must stay dense and start at 0, because
            // AddBaseFieldsSecondUnitToOwnReportFields appends the following fields at
            // result.Count.
            Dictionary<int, ReportField> result = new Dictionary<int, ReportField>();

            // Determines the order of the columns
            // Sums



            // Werden die Spalten Anzahl und Preis ausgegeben? Die Spalte Preis bekommt verschiedene Namen.

            // Anzahl - Kunde - Artikel - Erlös - DB    ...   ...   Anzahl - Kunde - Artikel - Erlös - DB

            // Anzahl - Kunde - Artikel - Erlös    ...   ...   Preis - Kunde - Artikel - Erlös



            // Customer

            string keyTranslatebleCustomer = @"CUSTOMER";

            // Fixed columns carry a translation key such as CUSTOMER, while the month columns
            // built later carry text that has already been translated and combined with the month.
            ReportField fieldCustomerName = new ReportField
            {
                TranslationCode = keyTranslatebleCustomer,
                Query = "", // Wird an entsprechender Stelle gesetzt
                ComposeMethod = ReportField.ComposeTakeFirst
            };

            // Index 0 pairs with the CustomerName value that GetDataFromQuery writes first; moving
            // a fixed column here needs the same move in the value list there.
            result.Add( 0, fieldCustomerName );


            string keyTranslatebleCustomerGroup = @"CustomerGroup";

            ReportField fieldCustomerGroupName = new ReportField
            {
                TranslationCode = keyTranslatebleCustomerGroup,
                Query = "", // Wird an entsprechender Stelle gesetzt
                ComposeMethod = ReportField.ComposeTakeFirst
            };

            result.Add( 1, fieldCustomerGroupName );


            string keyTranslatebleCustomerNumber = @"CustomerNumber";
            // The customer number is the CustomerNumber of the person copy attached to the
            // process.
            ReportField fieldCustomerNumber = new ReportField
            {
                TranslationCode = keyTranslatebleCustomerNumber,
                Query = "", // Wird an entsprechender Stelle gesetzt
                ComposeMethod = ReportField.ComposeTakeFirst
            };

            result.Add( 2, fieldCustomerNumber );


            string keyTranslatebleCustomerHashcode = @"CustomerHashcode";
            ReportField fieldCustomerHashcode = new ReportField
            {
                TranslationCode = keyTranslatebleCustomerHashcode,
                Query = "", // Wird an entsprechender Stelle gesetzt
                ComposeMethod = ReportField.ComposeTakeFirst
            };

            result.Add( 3, fieldCustomerHashcode );



            // Article

            string keyTranslatebleArticle = @"ARTICLE";

            // Article columns 4 to 7 follow the four customer columns; the article name comes from
            // the article summary text.
            ReportField fieldArticleName = new ReportField
            {
                TranslationCode = keyTranslatebleArticle,
                Query = "", // Wird an entsprechender Stelle gesetzt
                ComposeMethod = ReportField.ComposeTakeFirst
            };

            result.Add( 4, fieldArticleName );


            string keyTranslatebleArticleGroup = @"ArticleGroup";

            ReportField fieldArticleGroupName = new ReportField
            {
                TranslationCode = keyTranslatebleArticleGroup,
                Query = "", // Wird an entsprechender Stelle gesetzt
                ComposeMethod = ReportField.ComposeTakeFirst
            };

            result.Add( 5, fieldArticleGroupName );




            // This column shows the article Barcode, which the query selects as ArticleNumber.
            string keyTranslatebleArticleNumber = @"GridArticleNumber";
            ReportField fieldArticleNumber = new ReportField
            {
                TranslationCode = keyTranslatebleArticleNumber,
                Query = "", // Wird an entsprechender Stelle gesetzt
                ComposeMethod = ReportField.ComposeTakeFirst
            };

            result.Add( 6, fieldArticleNumber );


            string keyTranslatebleArticleHashcode = @"ArticleHashcode";
            // The hashcode columns carry identifiers: CustomerHashcode is the person copy's
            // SourceHashcode, ArticleHashcode the article summary's Hashcode.
            ReportField fieldArticleHashcode = new ReportField
            {
                TranslationCode = keyTranslatebleArticleHashcode,
                Query = "", // Wird an entsprechender Stelle gesetzt
                ComposeMethod = ReportField.ComposeTakeFirst
            };

            result.Add( 7, fieldArticleHashcode );

            // Columns 8 to 10 hold the main unit, the secondary unit and the exchange factor
            // between them; GetDataFromQuery fills the units with translated short names.
            string keyTranslatebleUnitMain = @"UnitMain";
            ReportField fieldUnitMain = new ReportField
            {
                TranslationCode = keyTranslatebleUnitMain,
                Query = "", // Wird an entsprechender Stelle gesetzt
                ComposeMethod = ReportField.ComposeTakeFirst
            };

            result.Add( 8, fieldUnitMain );

            string keyTranslatebleUnitSecond = @"UnitSecond";
            ReportField fieldUnitSecond = new ReportField
            {
                TranslationCode = keyTranslatebleUnitSecond,
                Query = "", // Wird an entsprechender Stelle gesetzt
                ComposeMethod = ReportField.ComposeTakeFirst
            };

            result.Add( 9, fieldUnitSecond );

            string keyTranslatebleFactorUnitSecond = @"FactorUnitSecond";
            // N5 shows the factor with five decimals, more than the N2 used by every month column.
            ReportField fieldFactorUnitSecond = new ReportField
            {
                TranslationCode = keyTranslatebleFactorUnitSecond,
                Query = "", // Wird an entsprechender Stelle gesetzt
                ComposeMethod = ReportField.ComposeTakeFirst,
                Format = "N5"
            };

            result.Add( 10, fieldFactorUnitSecond );


            // Sums and Datafields
            bool addAmountColumn = true;
            // addAmountColumn is fixed to true, which matches GetDataFromQuery, since that method
            // always writes both amount values for each month; with false the headers would have
            // four columns per month while the rows still have six, shifting every value after the
            // first month away from its header.
            AddBaseFieldsSecondUnitToOwnReportFields( start, end, yearOverYearComparison, addSumColumns, addAmountColumn, result );

            return result;
        }

        /// <summary>
        /// Appends the sum and month fields to result, numbering them from result.Count upward in
        /// the order the source dictionary is enumerated; their own keys are not kept. Example:
        /// after the 11 fixed fields, the first appended field gets key 11 and the next key 12.
        /// </summary>
        private static void AddBaseFieldsSecondUnitToOwnReportFields( DateTime start, DateTime end, bool yearOverYearComparison, bool addSumColumns, bool addAmountColumn, Dictionary<int, ReportField> result )
        {
            // Alle dynamischen Felder

            Dictionary<int, ReportField> fieldsCopiedFromBase = GetReportFieldsSecondUnit( start, end, yearOverYearComparison, addSumColumns, addAmountColumn );

            int fieldIndex = result.Count;
            foreach ( var kvp in fieldsCopiedFromBase )
            {
                // Dictionary.Add throws on a duplicate key, so result must not already hold keys
                // at or above its count when this runs.
                result.Add( fieldIndex, kvp.Value );

                fieldIndex++;
            }
        }

        /// <summary>
        /// Builds the optional sum columns first and then the month columns, keyed from 0 upward.
        /// indexFieldQueryOffset starts at -1 and is incremented before each Add, so the first
        /// field gets key 0 and every later one the next number.
        /// </summary>
        private static Dictionary<int, ReportField> GetReportFieldsSecondUnit( DateTime start, DateTime end, bool yearOverYearComparison, bool addSumColumn, bool addAmountColumn )
        {
            Dictionary<int, ReportField> result = new Dictionary<int, ReportField>();

            // All seven labels are translated once, before the month loop, and reused for each
            // month.
            string amountString = DataCollection.CurrentInstance.GetTranslation( "AmountUnitMain" );
            string priceString = DataCollection.CurrentInstance.GetTranslation( "SinglePriceUnitMain" );

            string amountExchangedString = DataCollection.CurrentInstance.GetTranslation( "AmountUnitSecond" );
            string priceExchangedString = DataCollection.CurrentInstance.GetTranslation( "SinglePriceUnitSecond" );

            string turnoverString = DataCollection.CurrentInstance.GetTranslation( "ReportingTurnover" );
            string contributionMargeString = DataCollection.CurrentInstance.GetTranslation( "ReportingCM" );
            // This short previous-year text is put in front of the labels of months that belong to
            // the comparison year.
            string lastYearString = DataCollection.CurrentInstance.GetTranslation( "PreviousYearShort" );



            // Wir starten mit Null und bauen uns eine Dynamische Reihenfolge an Query-Feldern
            int indexFieldQueryOffset = -1;

            #region Sums
            // Fixierung der ersten Spalten im Report von 0 bis 7 (incl)

            // Wird hierhin geschoben, damit die Spalten auch so am Anfang stehen wie in der Feldauswahl angegeben
            if ( addSumColumn )
            {
                // The returned value becomes the counter that the month loop increments, so the
                // month columns continue after the sum columns.
                indexFieldQueryOffset = KpiReportingBaseController.GetReportFieldsSums( yearOverYearComparison, addSumColumn, false, result, string.Empty, turnoverString, contributionMargeString, indexFieldQueryOffset );
            }


            #endregion
            // Hier kommen die dynamischen Felder




            // Datenfelder "Anzahl und Preis Artikel davor"
            // Datenfelder "Anzahl, Preis, Anzahl und Preis Artikel danach"


            int amountMonths = KpiReportingBaseController.GetAmountMonths( start, end, yearOverYearComparison );
            // Maps each month index from 0 to amountMonths - 1 to its year, month, display text
            // and whether it lies in the previous year; GetDataFromQuery uses the same mapping for
            // its month placeholders, so headers and values line up per index.
            var yearsMonthsByIndex = KpiReportingBaseController.GetYearMonthByIndex( start, end, yearOverYearComparison );

            // Each month adds, in this order, main-unit amount, main-unit price, secondary-unit
            // amount, secondary-unit price, turnover and contribution margin; the two amount
            // columns only when addAmountColumn is set. Example: 2 months give 12 fields with
            // amounts and 8 without.
            for ( int i = 0; i < amountMonths; i++ )
            {
                if ( addAmountColumn )
                {
                    // The label is the amount text, a space and the month text; for a month of the
                    // comparison year the previous-year text and a space are put in front.
                    string fieldTranslatebleAmount = string.Format( "{0} {1}", amountString, yearsMonthsByIndex[ i ].YearMonthString );
                    if ( yearsMonthsByIndex[ i ].IsYearBefore )
                    {
                        fieldTranslatebleAmount = string.Format( "{0} {1}", lastYearString, fieldTranslatebleAmount );
                    }
                    ReportField fieldAmount = new ReportField
                    {
                        TranslationCode = fieldTranslatebleAmount,
                        Query = "", // Wird an entsprechender Stelle gesetzt
                        ComposeMethod = ReportField.ComposeSum,
                        Format = "N2"
                    };

                    indexFieldQueryOffset++;
                    result.Add( indexFieldQueryOffset, fieldAmount );
                }


                // Price columns are created whatever addAmountColumn is, so a month without
                // amounts has four columns: two prices, turnover and contribution margin.
                string fieldTranslatebleSinglePrice = string.Format( "{0} {1}", priceString, yearsMonthsByIndex[ i ].YearMonthString );
                if ( yearsMonthsByIndex[ i ].IsYearBefore )
                {
                    fieldTranslatebleSinglePrice = string.Format( "{0} {1}", lastYearString, fieldTranslatebleSinglePrice );
                }
                ReportField fieldSinglePrice = new ReportField
                {
                    TranslationCode = fieldTranslatebleSinglePrice,
                    Query = "", // Wird an entsprechender Stelle gesetzt
                    ComposeMethod = ReportField.ComposeSum,
                    Format = "N2"
                };

                indexFieldQueryOffset++;
                result.Add( indexFieldQueryOffset, fieldSinglePrice );


                // Spalten für Artikel, davon mit anderer Einheit
                if ( addAmountColumn )
                {
                    string fieldTranslatebleAmountExchanged = string.Format( "{0} {1}", amountExchangedString, yearsMonthsByIndex[ i ].YearMonthString );
                    if ( yearsMonthsByIndex[ i ].IsYearBefore )
                    {
                        fieldTranslatebleAmountExchanged = string.Format( "{0} {1}", lastYearString, fieldTranslatebleAmountExchanged );
                    }
                    ReportField fieldAmountExchanged = new ReportField
                    {
                        TranslationCode = fieldTranslatebleAmountExchanged,
                        Query = "", // Wird an entsprechender Stelle gesetzt
                        ComposeMethod = ReportField.ComposeSum,
                        Format = "N2"
                    };

                    indexFieldQueryOffset++;
                    result.Add( indexFieldQueryOffset, fieldAmountExchanged );
                }

                // The secondary-unit price is added right after the secondary-unit amount,
                // matching the value order in GetDataFromQuery.
                string fieldTranslatebleSinglePriceExchanged = string.Format( "{0} {1}", priceExchangedString, yearsMonthsByIndex[ i ].YearMonthString );
                if ( yearsMonthsByIndex[ i ].IsYearBefore )
                {
                    fieldTranslatebleSinglePriceExchanged = string.Format( "{0} {1}", lastYearString, fieldTranslatebleSinglePriceExchanged );
                }
                ReportField fieldSinglePriceExchanged = new ReportField
                {
                    TranslationCode = fieldTranslatebleSinglePriceExchanged,
                    Query = "", // Wird an entsprechender Stelle gesetzt
                    ComposeMethod = ReportField.ComposeSum,
                    Format = "N2"
                };

                indexFieldQueryOffset++;
                result.Add( indexFieldQueryOffset, fieldSinglePriceExchanged );




                // Turnover and contribution margin close each month block and are added for every
                // month.
                string fieldTranslatebleTurnover = string.Format( "{0} {1}", turnoverString, yearsMonthsByIndex[ i ].YearMonthString );
                if ( yearsMonthsByIndex[ i ].IsYearBefore )
                {
                    fieldTranslatebleTurnover = string.Format( "{0} {1}", lastYearString, fieldTranslatebleTurnover );
                }
                ReportField fieldTurnover = new ReportField
                {
                    TranslationCode = fieldTranslatebleTurnover,
                    Query = "", // Wird an entsprechender Stelle gesetzt
                    ComposeMethod = ReportField.ComposeSum,
                    Format = "N2"
                };

                indexFieldQueryOffset++;
                result.Add( indexFieldQueryOffset, fieldTurnover );

                string fieldTranslatebleContribMarge = string.Format( "{0} {1}", contributionMargeString, yearsMonthsByIndex[ i ].YearMonthString );
                if ( yearsMonthsByIndex[ i ].IsYearBefore )
                {
                    fieldTranslatebleContribMarge = string.Format( "{0} {1}", lastYearString, fieldTranslatebleContribMarge );
                }
                ReportField fieldContribMarge = new ReportField
                {
                    TranslationCode = fieldTranslatebleContribMarge,
                    Query = "", // Wird an entsprechender Stelle gesetzt
                    ComposeMethod = ReportField.ComposeSum,
                    Format = "N2"
                };

                indexFieldQueryOffset++;
                result.Add( indexFieldQueryOffset, fieldContribMarge );


            }

            return result;
        }

        #endregion

        #region GetDataFromQuery

        /// <summary>
        /// Returns one ReportDataRow per customer and article group, with items in the order
        /// GetReportFields builds its columns: 11 fixed values, optional sums, then six values per
        /// month. Each of the person, personGroup, article and articleGroup filters is applied only
        /// when the object is not null and its Hashcode is not empty.
        /// </summary>
        public static List<ReportDataRow> GetDataFromQuery(

            Database Client,

            DateTime start,
            DateTime end,
            bool dateModeInvoiceDate,
            bool addSumColumn,
            bool yearOverYearComparison,
            bool hideArchivedDeleted,
            Person person,
            PersonGroup personGroup,
            ArticleSummary article,
            ArticleGroup articleGroup
        )
        {
            List<ReportDataRow> result = new List<ReportDataRow>();

            // The range to select is computed from start, end and yearOverYearComparison by the
            // base controller; only this range is passed to the query, while the groups keep the
            // requested start and end.
            KpiReportingBaseController.GetStartEndToSelect( start, end, yearOverYearComparison, out DateTime startToSelect, out DateTime endToSelect );

            // Get amount of months to select
            int amountOfMonths = KpiReportingBaseController.GetAmountMonths( start, end, yearOverYearComparison );
            // The same index-to-month mapping that labels the header columns; placeholders take
            // their Year and Month from it, so a queried row reaches the report only if its year
            // and month appear here.
            Dictionary<int, YearMonthIndexHelper> yearMonthHelpersByIndex = KpiReportingBaseController.GetYearMonthByIndex( start, end, yearOverYearComparison );


            // Each returned row aggregates one year, month, customer and article, and the list is
            // sorted by customer name, then article name.
            List<CustomerArticleSecondUnitSelectionResultHelper> selectionResultHelpers = SelectDataFromDatabase( startToSelect, endToSelect, dateModeInvoiceDate, hideArchivedDeleted, person, personGroup, article, articleGroup );



            // BEGIN Result conversion

            // Group conversion result
            var selectionResultHelpersGroup = new List<CustomerArticleSecondUnitSelectionResultHelperGroup>();
            foreach ( CustomerArticleSecondUnitSelectionResultHelper selectionResultHelper in selectionResultHelpers )
            {
                // A group is one customer name, article name and article hashcode combination. The
                // first row seen for a group supplies its numbers, hashcodes, group names and units.
                // The rows arrive sorted by customer and then article, but this lookup does not
                // depend on that order.
                if ( !selectionResultHelpersGroup.Any( srhg => srhg.CustomerName == selectionResultHelper.CustomerName && srhg.ArticleName == selectionResultHelper.ArticleName && srhg.ArticleHashcode == selectionResultHelper.ArticleHashcode ) )
                {
                    // Start and End receive the requested start and end, not startToSelect and
                    // endToSelect. The Any scan above is linear over the groups built so far, so
                    // grouping takes up to rows times groups comparisons.
                    var selectionResultHelperGroup = new CustomerArticleSecondUnitSelectionResultHelperGroup();
                    selectionResultHelperGroup.Start = start;
                    selectionResultHelperGroup.End = end;
                    selectionResultHelperGroup.CustomerName = selectionResultHelper.CustomerName;
                    selectionResultHelperGroup.ArticleName = selectionResultHelper.ArticleName;

                    selectionResultHelperGroup.CustomerNumber = selectionResultHelper.CustomerNumber;
                    selectionResultHelperGroup.ArticleNumber = selectionResultHelper.ArticleNumber;

                    selectionResultHelperGroup.CustomerHashcode = selectionResultHelper.CustomerHashcode;
                    selectionResultHelperGroup.ArticleHashcode = selectionResultHelper.ArticleHashcode;

                    selectionResultHelperGroup.CustomerGroupName = selectionResultHelper.CustomerGroupName;
                    selectionResultHelperGroup.ArticleGroupName = selectionResultHelper.ArticleGroupName;

                    selectionResultHelperGroup.UnitMain = selectionResultHelper.UnitMain;
                    selectionResultHelperGroup.UnitSecond = selectionResultHelper.UnitSecond;
                    selectionResultHelperGroup.FactorUnitSecond = selectionResultHelper.FactorUnitSecond;

                    selectionResultHelpersGroup.Add( selectionResultHelperGroup );
                }
            }

            // Fill empty monthly values to the group
            foreach ( var resultHelperGroup in selectionResultHelpersGroup )
            {
                // Every group gets exactly amountOfMonths entries in month-index order, with all
                // amounts left at zero, so a month without sales still produces its values and the
                // row stays aligned with the header. Example: 3 months and 2 groups give 6
                // placeholders, whichever months the query returned.
                for ( int monthNumber = 0; monthNumber < amountOfMonths; monthNumber++ )
                {
                    // The placeholder copies the group's names and hashcodes so that the lookup in
                    // the next loop can match queried rows against it.
                    var selectionResultHelper = new CustomerArticleSecondUnitSelectionResultHelper();

                    selectionResultHelper.CustomerName = resultHelperGroup.CustomerName;
                    selectionResultHelper.ArticleName = resultHelperGroup.ArticleName;

                    selectionResultHelper.CustomerNumber = resultHelperGroup.CustomerNumber;
                    selectionResultHelper.ArticleNumber = resultHelperGroup.ArticleNumber;

                    selectionResultHelper.CustomerHashcode = resultHelperGroup.CustomerHashcode;
                    selectionResultHelper.ArticleHashcode = resultHelperGroup.ArticleHashcode;

                    selectionResultHelper.CustomerGroupName = resultHelperGroup.CustomerGroupName;
                    selectionResultHelper.ArticleGroupName = resultHelperGroup.ArticleGroupName;

                    selectionResultHelper.UnitMain = resultHelperGroup.UnitMain;
                    selectionResultHelper.UnitSecond = resultHelperGroup.UnitSecond;
                    selectionResultHelper.FactorUnitSecond = resultHelperGroup.FactorUnitSecond;

                    selectionResultHelper.Year = yearMonthHelpersByIndex[ monthNumber ].Year;
                    selectionResultHelper.Month = yearMonthHelpersByIndex[ monthNumber ].Month;

                    resultHelperGroup.SelectionResultHelpers.Add( selectionResultHelper );
                }
            }

            // Now we fill this groupwise empty data structure with the queried data for the FOREACH selectionResultHelper in selectionResultHelper 
            foreach ( CustomerArticleSecondUnitSelectionResultHelper selectionResultHelper in selectionResultHelpers )
            {
                // First we need to find the group
                CustomerArticleSecondUnitSelectionResultHelper selectionResultHelperFound = null;
                // Searches the groups in turn and stops at the first placeholder with the same
                // customer name, article name, article hashcode, year and month; CustomerHashcode
                // is not part of the match.
                foreach ( var selectionResultHelperGroup in selectionResultHelpersGroup )
                {
                    // now firstly find the right group.

                    selectionResultHelperFound = selectionResultHelperGroup.SelectionResultHelpers.FirstOrDefault( srh => srh.CustomerName == selectionResultHelper.CustomerName && srh.ArticleName == selectionResultHelper.ArticleName && srh.ArticleHashcode == selectionResultHelper.ArticleHashcode && srh.Year == selectionResultHelper.Year && srh.Month == selectionResultHelper.Month );

                    if ( selectionResultHelperFound != null )
                    {
                        break;
                    }

                }
                
                // A row whose year and month are not in the month mapping matches no placeholder
                // and does not reach the report. If several rows match the same placeholder, the
                // later one overwrites the earlier values rather than adding to them.
                if ( selectionResultHelperFound != null )
                {

                    // Group names and units are copied again onto the month entry from this row,
                    // while the fixed columns of the report row use the values stored on the
                    // group.
                    selectionResultHelperFound.CustomerGroupName = selectionResultHelper.CustomerGroupName;
                    selectionResultHelperFound.ArticleGroupName = selectionResultHelper.ArticleGroupName;

                    selectionResultHelperFound.UnitMain = selectionResultHelper.UnitMain;
                    selectionResultHelperFound.UnitSecond = selectionResultHelper.UnitSecond;
                    selectionResultHelperFound.FactorUnitSecond = selectionResultHelper.FactorUnitSecond;

                    selectionResultHelperFound.AmountUnitMain = selectionResultHelper.AmountUnitMain;
                    selectionResultHelperFound.SinglePriceUnitMain = selectionResultHelper.SinglePriceUnitMain;

                    selectionResultHelperFound.AmountUnitSecond = selectionResultHelper.AmountUnitSecond;
                    selectionResultHelperFound.SinglePriceUnitSecond = selectionResultHelper.SinglePriceUnitSecond;

                    selectionResultHelperFound.Turnover = selectionResultHelper.Turnover;
                    selectionResultHelperFound.ContributionMarge = selectionResultHelper.ContributionMarge;


                }
            }

            // Keeps only groups where at least one of TotalTurnover and TotalContributionMargin,
            // inherited from the base group type, is not zero.
            if ( hideArchivedDeleted )
            {
                //archived -und deleted positionen herausfiltern wenn nach Unterdrücken gearchiveter positionen gefiltert wurde
                selectionResultHelpersGroup = selectionResultHelpersGroup.Where( h => h.TotalTurnover != 0 || h.TotalContributionMargin != 0 ).ToList();
            }

            foreach ( var selectionResultHelperGroup in selectionResultHelpersGroup )
            {
                // Add data to dictionary
                Dictionary<int, object> datas = new Dictionary<int, object>();
                // Indexes 0 to 10 must match keys 0 to 10 of GetReportFields, in the same order.
                int dataIndex = 0;
                datas.Add( dataIndex, selectionResultHelperGroup.CustomerName );
                dataIndex++;
                datas.Add( dataIndex, selectionResultHelperGroup.CustomerGroupName );
                dataIndex++;
                datas.Add( dataIndex, selectionResultHelperGroup.CustomerNumber );
                dataIndex++;
                datas.Add( dataIndex, selectionResultHelperGroup.CustomerHashcode );
                dataIndex++;

                datas.Add( dataIndex, selectionResultHelperGroup.ArticleName );
                dataIndex++;
                datas.Add( dataIndex, selectionResultHelperGroup.ArticleGroupName );
                dataIndex++;
                datas.Add( dataIndex, selectionResultHelperGroup.ArticleNumber );
                dataIndex++;
                datas.Add( dataIndex, selectionResultHelperGroup.ArticleHashcode );
                dataIndex++;

                // UnitMain and UnitSecond hold the translated short names set while reading, or
                // null when the database value was NULL.
                datas.Add( dataIndex, selectionResultHelperGroup.UnitMain );
                dataIndex++;
                datas.Add( dataIndex, selectionResultHelperGroup.UnitSecond );
                dataIndex++;
                datas.Add( dataIndex, selectionResultHelperGroup.FactorUnitSecond );
                dataIndex++;

                if ( addSumColumn )
                {
                    // The base controller adds the sum values, and the index it returns is where
                    // the month values start.
                    dataIndex = KpiReportingBaseController.AddSumColumnsToDictionary( yearOverYearComparison, false, selectionResultHelperGroup, datas, dataIndex );
                }


                // Placeholders are in month-index order, so the six values per month land under
                // the headers that GetReportFieldsSecondUnit built for the same index. Example:
                // with no sums, month 0 fills indexes 11 to 16 and month 1 fills 17 to 22.
                foreach ( var selectionResultHelper in selectionResultHelperGroup.SelectionResultHelpers )
                {
                    datas.Add( dataIndex, selectionResultHelper.AmountUnitMain );
                    dataIndex++;
                    datas.Add( dataIndex, selectionResultHelper.SinglePriceUnitMain );
                    dataIndex++;

                    datas.Add( dataIndex, selectionResultHelper.AmountUnitSecond );
                    dataIndex++;
                    datas.Add( dataIndex, selectionResultHelper.SinglePriceUnitSecond );
                    dataIndex++;

                    datas.Add( dataIndex, selectionResultHelper.Turnover );
                    dataIndex++;
                    datas.Add( dataIndex, selectionResultHelper.ContributionMarge );
                    dataIndex++;
                }


                // Convert to ReportDataModel
                ReportDataRow reportDataModelRow = new ReportDataRow();
                // The row object is added before its items; since the list holds the same object,
                // the items added below appear in the returned row.
                result.Add( reportDataModelRow );
                // Items are appended in the enumeration order of datas, which was filled with
                // consecutive keys, and each value is wrapped in a SortableObject.
                foreach ( var kvp in datas )
                {
                    ReportData reportDataModelRowItem = new ReportData();
                    reportDataModelRowItem.Content = new SortableObject( kvp.Value );

                    reportDataModelRow.Items.Add( reportDataModelRowItem );
                }

            }

            // END Result conversion


            return result;
        }

        /// <summary>
        /// Builds the aggregate SQL, inserts the optional filter fragments, runs it over the range
        /// from GetMinMaxSelectDates and sorts the rows by customer name and article name.
        /// </summary>
        private static List<CustomerArticleSecondUnitSelectionResultHelper> SelectDataFromDatabase( DateTime start, DateTime end, bool dateModeInvoiceDate, bool hideArchivedDeleted, Person person, PersonGroup personGroup, ArticleSummary article, ArticleGroup articleGroup )
        {
            List<CustomerArticleSecondUnitSelectionResultHelper> result = new List<CustomerArticleSecondUnitSelectionResultHelper>();

            // Each result row aggregates one year, month, customer company and article hashcode.
            // Example: charged amount 10, net income 50 and exchange factor 2.5 give
            // AmountUnitMain 10, SinglePriceUnitMain 5, AmountUnitSecond 4 and
            // SinglePriceUnitSecond 12.5. Contribution margin is net income minus purchasing price
            // times day factor times purchasing amount, counting a missing cost as 0. The WHERE
            // conditions on pos drop processes without positions despite the LEFT JOIN, because
            // NULL never equals 0. string.Format fills {0} to {5}, so any literal brace added here
            // must be doubled.
            string query = @"
            SELECT 
            
            YEAR( pr.Date ) AS Year,
            MONTH( pr.Date ) AS Month,
            p.Company AS CustomerName,
            pg.Name AS CustomerGroupName,
            p.CustomerNumber AS CustomerNumber,
            p.SourceHashcode AS CustomerHashcode,
            ast.Name AS ArticleName,
            a.Barcode AS ArticleNumber,
            a.Hashcode AS ArticleHashcode,
            ag.Name AS ArticleGroupName,
            
            a.Unit AS UnitMain,
            a.SecondaryUnit AS UnitSecond,
            a.SecondaryUnitExchangeFactor AS FactorUnitSecond,
            
            /*
            pos.Unit AS UnitMain,
            pos.SecondaryUnit AS UnitSecond,
            pos.SecondaryUnitExchangeFactor AS FactorUnitSecond,
            */

            SUM( pos.`ChargedAmount` ) AS AmountUnitMain,
            ( SUM( pos.`TotalNetIncomeValue` ) / SUM( pos.`ChargedAmount` ) ) AS SinglePriceUnitMain, -- TODO: Teilen durch '0' verhinden?
            ( SUM( pos.`ChargedAmount` ) / a.SecondaryUnitExchangeFactor ) AS AmountUnitSecond, -- TODO: Teilen durch '0' verhinden?
            ( SUM( pos.`TotalNetIncomeValue` ) / (SUM( pos.`ChargedAmount` ) / a.SecondaryUnitExchangeFactor) ) AS SinglePriceUnitSecond, -- TODO: Teilen durch '0' verhinden?


            SUM( pos.`TotalNetIncomeValue` ) AS Turnover,
            SUM( IFNULL( ((pos.`PurchasingPriceNormalized` *pos.`PurchasingPriceDayFactor` *pos.`PurchasingAmount` ) ), 0) ) AS Expenses,
            SUM( (pos.`TotalNetIncomeValue` -IFNULL( (pos.`PurchasingPriceNormalized` *pos.`PurchasingPriceDayFactor` *pos.`PurchasingAmount` ), 0 ) ) ) AS ContributionMargin

            FROM processes pr

            LEFT JOIN positions pos
            ON pos.ProcessHashcode = pr.Hashcode


            LEFT JOIN process_personcopies p
            ON p.Hashcode = pr.PersonCopyHashcode


            LEFT JOIN persongroup pg
            ON pg.Hashcode = p.PersonGroupHashcode

            LEFT JOIN articlesummaries a
            ON a.Hashcode = pos.AnonymoussummaryArticleHashcode


            LEFT JOIN articlesummarytexts ast
            ON ast.OwnerHashcode = a.Hashcode


            LEFT JOIN articlegroups ag
            ON ag.Hashcode = a.ArticleGroupHashcode

            WHERE 1 = 1
            AND pr.Deleted = 0
            AND pos.Deleted = 0

            AND pr.IsCancelled = 0
            AND pos.IsLastRevision = 1

            AND pos.PositionType IN( 0, 4, 5, 7, 8, 9, 11, 13, 14, 17 ) -- 2025-07-16 XyQu: Kritisches Problem: Es wurden auch Zwischensummen berücksichtigt .. 

            -- AND a.IsDeleted = 0-- Wir wollen bewusst auch die gelöschten Artikel berücksichtigen, da wir uns eh die Werte aus der Position holen.

            -- AND cc.IsDeleted = 0-- Wir wollen bewusst auch die Einträge ohne Gegenkostenstelle darstelle, damit wir die separat ausweisen können.

            -- Wir wollen auch bewusst die archivierten Vorgänge anzeigen.

            {0}
            {1}
            {2}
            {3}
            {4}
            {5}

            AND pr.Date >= @minDate
            AND pr.Date <= @maxDate

            GROUP BY YEAR( pr.Date ), MONTH( pr.Date ), p.Company, a.Hashcode
            ORDER BY pr.Date;
            ;
            ";

            // Only parameter values go into this dictionary; the fragments inserted into the SQL
            // are fixed strings, so filter values are bound as parameters and not written into the
            // query text.
            Dictionary<string, object> filterParameters = new Dictionary<string, object>();

            string positionsString = "";
            if (hideArchivedDeleted)
            {
                // Excludes archived and deleted articles in the query; with the same flag,
                // GetDataFromQuery also drops groups whose totals are zero.
                positionsString = string.Format("AND a.IsArchived <> '1' AND a.IsDeleted <> '1'");
            }

            string personFilter = "";
            // A null person, or one with an empty Hashcode, adds no customer filter and no
            // parameter.
            if ( person != null && !string.IsNullOrEmpty( person.Hashcode ) )
            {
                personFilter = "AND p.SourceHashcode = @personHashcode";
                filterParameters.Add( "@personHashcode", person.Hashcode );
            }

            string personGroupFilter = "";
            if ( personGroup != null && !string.IsNullOrEmpty( personGroup.Hashcode ) )
            {
                personGroupFilter = "AND pg.Hashcode = @personGroupHashcode";
                filterParameters.Add( "@personGroupHashcode", personGroup.Hashcode );
            }

            string articleFilter = "";
            if ( article != null && !string.IsNullOrEmpty( article.Hashcode ) )
            {
                articleFilter = "AND a.Hashcode = @articleHashcode";
                filterParameters.Add( "@articleHashcode", article.Hashcode );
            }

            string articleGroupFilter = "";
            if ( articleGroup != null && !string.IsNullOrEmpty( articleGroup.Hashcode ) )
            {
                articleGroupFilter = "AND ag.Hashcode = @articleGroupHashcode";
                filterParameters.Add( "@articleGroupHashcode", articleGroup.Hashcode );
            }

            // The default mode selects ProcessVariation 2 and the invoice date mode selects 3.
            // Each fragment sits on its own template line, so the trailing -- comment does not
            // hide the fragment after it.
            string dateModeFilterQueryPart = "AND pr.ProcessVariation IN( 2 ) -- Nur Aufträge";
            if ( dateModeInvoiceDate )
            {
                dateModeFilterQueryPart = "AND pr.ProcessVariation IN( 3 ) -- Nur Rechnungen";
            }

            // Argument order must match the placeholders: {0} date mode, {1} archive filter, {2}
            // person, {3} person group, {4} article, {5} article group.
            query = string.Format( query, dateModeFilterQueryPart, positionsString, personFilter, personGroupFilter, articleFilter, articleGroupFilter );

            // The range goes through GetMinMaxSelectDates before it binds @minDate and @maxDate,
            // which the query compares inclusively at both ends.
            KpiReportingBaseController.GetMinMaxSelectDates( start, end, out DateTime startToSelect, out DateTime endToSelect );
            // false is the only isNegative value passed here, so every row read gets IsNegative
            // false.
            GetSelectionResultHelperByExecutingQuery( result, query, startToSelect, endToSelect, false, filterParameters );

            // Sorting by customer and then article makes the groups, and so the report rows, come
            // out in that order; OrderBy is stable, so rows with equal names keep the date order
            // of the SQL.
            result = result.OrderBy( h => h.CustomerName ).ThenBy( h => h.ArticleName ).ToList();
            return result;
        }

        /// <summary>
        /// Opens a connection, runs the query with the date and filter parameters and appends one
        /// helper per result row to selectionResultHelpers; the using blocks dispose the reader,
        /// command and connection even when reading throws.
        /// </summary>
        private static void GetSelectionResultHelperByExecutingQuery( List<CustomerArticleSecondUnitSelectionResultHelper> selectionResultHelpers, string query, DateTime minDate, DateTime maxDate, bool isNegative, Dictionary<string, object> filterParameters )
        {

            using ( IDbConnection connection = DataCollection.CurrentInstance.Client.CreateOpenConnection() )
            {

                using ( IDbCommand command = DataCollection.CurrentInstance.Client.CreateCommand( query, connection ) )
                {

                    // IDbCommand.CommandTimeout is in seconds, so the query may run for up to 9000
                    // seconds before timing out.
                    command.CommandTimeout = 9000;

                    command.Parameters.Add( DataCollection.CurrentInstance.Client.CreateParameter( "@minDate", minDate ) );
                    command.Parameters.Add( DataCollection.CurrentInstance.Client.CreateParameter( "@maxDate", maxDate ) );

                    // The names added here must match the @ names used in the inserted SQL
                    // fragments.
                    foreach ( var filterParameter in filterParameters )
                    {
                        command.Parameters.Add( DataCollection.CurrentInstance.Client.CreateParameter( filterParameter.Key, filterParameter.Value ) );
                    }

                    using ( IDataReader reader = command.ExecuteReader() )
                    {
                        while ( reader.Read() )
                        {
                            CustomerArticleSecondUnitSelectionResultHelper selectionResultHelper = new CustomerArticleSecondUnitSelectionResultHelper();

                            selectionResultHelper.Year = ReaderConversion.ToInt32( reader, "Year" );
                            selectionResultHelper.Month = ReaderConversion.ToInt32( reader, "Month" );


                            // A NULL customer name becomes the translated ReportingWithout text,
                            // so all such rows share one name and group together in
                            // GetDataFromQuery.
                            if ( !reader.IsDBNull( reader.GetOrdinal( "CustomerName" ) ) )
                            {
                                selectionResultHelper.CustomerName = ReaderConversion.ToString( reader, "CustomerName" );
                            }
                            else
                            {
                                selectionResultHelper.CustomerName = DataCollection.CurrentInstance.GetTranslation( "ReportingWithout" );
                            }

                            // Unlike the two names, the other text columns stay null when the
                            // database value is NULL.
                            if ( !reader.IsDBNull( reader.GetOrdinal( "CustomerGroupName" ) ) )
                            {
                                selectionResultHelper.CustomerGroupName = ReaderConversion.ToString( reader, "CustomerGroupName" );
                            }

                            if ( !reader.IsDBNull( reader.GetOrdinal( "CustomerNumber" ) ) )
                            {
                                selectionResultHelper.CustomerNumber = ReaderConversion.ToString( reader, "CustomerNumber" );
                            }

                            if ( !reader.IsDBNull( reader.GetOrdinal( "CustomerHashcode" ) ) )
                            {
                                selectionResultHelper.CustomerHashcode = ReaderConversion.ToString( reader, "CustomerHashcode" );
                            }



                            if ( !reader.IsDBNull( reader.GetOrdinal( "ArticleName" ) ) )
                            {
                                selectionResultHelper.ArticleName = ReaderConversion.ToString( reader, "ArticleName" );
                            }
                            else
                            {
                                // Rows without an article name likewise share the ReportingWithout
                                // text, and are still told apart by ArticleHashcode when grouped.
                                selectionResultHelper.ArticleName = DataCollection.CurrentInstance.GetTranslation( "ReportingWithout" );
                            }

                            if ( !reader.IsDBNull( reader.GetOrdinal( "ArticleGroupName" ) ) )
                            {
                                selectionResultHelper.ArticleGroupName = ReaderConversion.ToString( reader, "ArticleGroupName" );
                            }

                            if ( !reader.IsDBNull( reader.GetOrdinal( "ArticleNumber" ) ) )
                            {
                                selectionResultHelper.ArticleNumber = ReaderConversion.ToString( reader, "ArticleNumber" );
                            }

                            if ( !reader.IsDBNull( reader.GetOrdinal( "ArticleHashcode" ) ) )
                            {
                                selectionResultHelper.ArticleHashcode = ReaderConversion.ToString( reader, "ArticleHashcode" );
                            }

                            if ( !reader.IsDBNull( reader.GetOrdinal( "UnitMain" ) ) )
                            {
                                int unitMain = ReaderConversion.ToInt32( reader, "UnitMain" );
                                // The stored integer unit code is turned into its translated short
                                // name, so UnitMain holds display text rather than the code.
                                selectionResultHelper.UnitMain = Unit.GetUnit(unitMain).ShortNameTranslated;
                            }

                            if ( !reader.IsDBNull( reader.GetOrdinal( "UnitSecond" ) ) )
                            {
                                int unitSecond = ReaderConversion.ToInt32( reader, "UnitSecond" );
                                selectionResultHelper.UnitSecond = Unit.GetUnit( unitSecond ).ShortNameTranslated;
                            }


                            // The numeric columns are read without the IsDBNull check used for the
                            // text columns above.
                            selectionResultHelper.FactorUnitSecond = ReaderConversion.ToDecimal( reader, "FactorUnitSecond" );

                            selectionResultHelper.AmountUnitMain = ReaderConversion.ToDecimal( reader, "AmountUnitMain" );
                            selectionResultHelper.SinglePriceUnitMain = ReaderConversion.ToDecimal( reader, "SinglePriceUnitMain" );

                            selectionResultHelper.AmountUnitSecond = ReaderConversion.ToDecimal( reader, "AmountUnitSecond" );
                            selectionResultHelper.SinglePriceUnitSecond = ReaderConversion.ToDecimal( reader, "SinglePriceUnitSecond" );

                            selectionResultHelper.Turnover = ReaderConversion.ToDecimal( reader, "Turnover" );
                            selectionResultHelper.ContributionMarge = ReaderConversion.ToDecimal( reader, "ContributionMargin" );

                            selectionResultHelper.IsNegative = isNegative;

                            selectionResultHelpers.Add( selectionResultHelper );
                        }
                    }
                }
            }
        }

        #endregion

        #region CustomerArticleSecondUnitSelectionResultHelper

        /// <summary>
        /// One aggregated query row for a year, month, customer and article, also used as a month
        /// placeholder inside a group; Year, Month, Turnover, ContributionMarge and IsNegative come
        /// from the base type.
        /// </summary>
        private class CustomerArticleSecondUnitSelectionResultHelper : KpiReportingBaseSelectionResultHelper
        {
            public string CustomerName { get; set; }
            public string ArticleName { get; set; }
            public string CustomerHashcode { get; set; }
            public string ArticleHashcode { get; set; }
            public string CustomerNumber { get; set; }
            public string ArticleNumber { get; set; }

            public string CustomerGroupName { get; set; }
            public string ArticleGroupName { get; set; }
            public string UnitMain { get; set; }
            public string UnitSecond { get; set; }
            public decimal FactorUnitSecond { get; set; }





            /// <summary>
            /// Main-unit quantity and average net price per main unit, as computed in the SQL.
            /// </summary>
            public decimal AmountUnitMain { get; set; }
            public decimal SinglePriceUnitMain { get; set; }

            /// <summary>
            /// Quantity and average net price converted to the secondary unit by dividing by the
            /// exchange factor.
            /// </summary>
            public decimal AmountUnitSecond { get; set; }
            public decimal SinglePriceUnitSecond { get; set; }
        }

        /// <summary>
        /// One report row: the identifying fields taken from the first query row of a customer and
        /// article, plus one SelectionResultHelpers entry per month.
        /// </summary>
        private class CustomerArticleSecondUnitSelectionResultHelperGroup : KpiReportingBaseAmountSelectionResultHelperGroup
        {
            public CustomerArticleSecondUnitSelectionResultHelperGroup()
            {
                // The list is created here because GetDataFromQuery adds the month placeholders
                // straight into it.
                SelectionResultHelpers = new List<CustomerArticleSecondUnitSelectionResultHelper>();
            }

            public string CustomerName { get; set; }
            public string ArticleName { get; set; }
            public string CustomerHashcode { get; set; }
            public string ArticleHashcode { get; set; }
            public string CustomerNumber { get; set; }
            public string ArticleNumber { get; set; }

            public string CustomerGroupName { get; set; }
            public string ArticleGroupName { get; set; }
            public string UnitMain { get; set; }
            public string UnitSecond { get; set; }
            public decimal FactorUnitSecond { get; set; }


            public List<CustomerArticleSecondUnitSelectionResultHelper> SelectionResultHelpers { get; set; }
            public override List<KpiReportingBaseSelectionResultHelper> SelectionResultHelpersParentType
            {
                get
                {
                    // ConvertAll builds a new list on each read, so changes to the returned list
                    // do not reach SelectionResultHelpers, while its items are the same objects.
                    return SelectionResultHelpers.ConvertAll<KpiReportingBaseSelectionResultHelper>( ( x ) => x );
                }
            }
        }


        #endregion
    }
}
