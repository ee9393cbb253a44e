/*
 * Builds the DataTables behind monthly and yearly controlling charts: a monthly table with twelve
 * decimal columns headed by translated month names, or a yearly table with one decimal column
 * named after the year, plus one row per selected series. Each enabled flag calls a helper that
 * runs a stored procedure through dataCollection.Client for the calendar year, converts the result
 * columns to decimals, appends rows to the table, and adds a GraphBrushDescription pointing at
 * each new row to the caller's list, so list entries follow row order. The invoice and payment
 * helpers first gather values in a local list, add and subtract several query results, and only
 * then build a single row. Every helper logs an exception and rethrows it. A cell-by-cell table
 * comparison and a fixed five-row sample table complete the class.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Controller.Reporting
{
    /// <summary>
    /// Holds only static methods and no fields, so nothing carries over between calls; the data
    /// source, the target table and the description list are always passed in by the caller.
    /// </summary>
    public class ReportingControllingController
    {
        /// <summary>
        /// Builds the monthly table for one calendar year. The twelve columns are added first, in
        /// calendar order, because every row helper writes by position 0 to 11, and position n-1
        /// must be month n. Rows then follow the fixed order of the flag checks below, not the
        /// order of the parameters: with showOffers and showCosts both set, the offer rows come
        /// before the cost rows. With every flag false the result has twelve columns, no rows, and
        /// the list gets no new entries.
        /// </summary>
        public static DataTable CreateDataTableControllingMonthly(DataCollection dataCollection, int year, List<GraphBrushDescription> graphBrushDescriptions, bool showOffers, bool showConfirmations, bool showInvoices, bool showCosts, bool showProcessPayments, bool showOrders, bool showIncomingInvoices, bool showOfferCalculatedCosts, bool showConfirmationCalculatedCosts, bool showOfferSum, bool showConfirmationSum, bool showInvoiceSum)
        {
            // The columns must exist before any helper calls NewRow, because the helpers write to
            // positions 0 to 11 and a position past the column count throws
            // IndexOutOfRangeException.
            var output = new DataTable();

            //Spalten hinzufügen

            // 1. Januar
            var dataColumnJanuary = new DataColumn();
            // Decimal matches the values the helpers read with ToDecimal. A DataRow converts a
            // value of another type, such as an int, when it is assigned and throws when the value
            // cannot be converted.
            dataColumnJanuary.DataType = typeof(decimal);
            // The header is the translated month name, so it changes with the configured language.
            // The helpers address cells by position only, so the header text never affects where
            // values go. If two translations returned the same text, the second Add would throw
            // DuplicateNameException, because column names in a DataTable must be unique.
            dataColumnJanuary.ColumnName = dataCollection.Configuration.TranslationCollection.GetTranslation("GridJanuary");
            // Position 0 is filled from result column "1", or from the first collected value in
            // the helpers that gather values in a list.
            output.Columns.Add(dataColumnJanuary);

            // 2. Februar
            var dataColumnFebruary = new DataColumn();
            // Position 1, filled from result column "2".
            dataColumnFebruary.DataType = typeof(decimal);
            dataColumnFebruary.ColumnName = dataCollection.Configuration.TranslationCollection.GetTranslation("GridFebruary");
            output.Columns.Add(dataColumnFebruary);

            // 3. März
            var dataColumnMarch = new DataColumn();
            // Position 2, filled from result column "3"; for example, a March amount of 500 from
            // the procedure ends up in this cell.
            dataColumnMarch.DataType = typeof(decimal);
            dataColumnMarch.ColumnName = dataCollection.Configuration.TranslationCollection.GetTranslation("GridMarch");
            output.Columns.Add(dataColumnMarch);

            // 4. April
            var dataColumnApril = new DataColumn();
            // Position 3, filled from result column "4".
            dataColumnApril.DataType = typeof(decimal);
            dataColumnApril.ColumnName = dataCollection.Configuration.TranslationCollection.GetTranslation("GridApril");
            output.Columns.Add(dataColumnApril);

            // 5. Mai
            var dataColumnMay = new DataColumn();
            // Position 4, filled from result column "5".
            dataColumnMay.DataType = typeof(decimal);
            dataColumnMay.ColumnName = dataCollection.Configuration.TranslationCollection.GetTranslation("GridMay");
            output.Columns.Add(dataColumnMay);

            // 6. Juni
            var dataColumnJune = new DataColumn();
            // Position 5, filled from result column "6".
            dataColumnJune.DataType = typeof(decimal);
            dataColumnJune.ColumnName = dataCollection.Configuration.TranslationCollection.GetTranslation("GridJune");
            output.Columns.Add(dataColumnJune);

            // 7. Juli
            var dataColumnJuly = new DataColumn();
            // Position 6, filled from result column "7".
            dataColumnJuly.DataType = typeof(decimal);
            dataColumnJuly.ColumnName = dataCollection.Configuration.TranslationCollection.GetTranslation("GridJuly");
            output.Columns.Add(dataColumnJuly);

            // 8. August
            var dataColumnAugust = new DataColumn();
            // Position 7, filled from result column "8".
            dataColumnAugust.DataType = typeof(decimal);
            dataColumnAugust.ColumnName = dataCollection.Configuration.TranslationCollection.GetTranslation("GridAugust");
            output.Columns.Add(dataColumnAugust);

            // 9. September
            var dataColumnSeptember = new DataColumn();
            // Position 8, filled from result column "9".
            dataColumnSeptember.DataType = typeof(decimal);
            dataColumnSeptember.ColumnName = dataCollection.Configuration.TranslationCollection.GetTranslation("GridSeptember");
            output.Columns.Add(dataColumnSeptember);

            // 10. Oktober
            var dataColumnOctober = new DataColumn();
            // Position 9, filled from result column "10".
            dataColumnOctober.DataType = typeof(decimal);
            dataColumnOctober.ColumnName = dataCollection.Configuration.TranslationCollection.GetTranslation("GridOctober");
            output.Columns.Add(dataColumnOctober);

            // 11. November
            var dataColumnNovember = new DataColumn();
            // Position 10, filled from result column "11".
            dataColumnNovember.DataType = typeof(decimal);
            dataColumnNovember.ColumnName = dataCollection.Configuration.TranslationCollection.GetTranslation("GridNovember");
            output.Columns.Add(dataColumnNovember);

            // 12. Dezember
            var dataColumnDecember = new DataColumn();
            // Position 11, the highest position any monthly helper writes, filled from result
            // column "12".
            dataColumnDecember.DataType = typeof(decimal);
            dataColumnDecember.ColumnName = dataCollection.Configuration.TranslationCollection.GetTranslation("GridDecember");
            // After this Add the table has exactly twelve columns, which is the column count every
            // monthly helper assumes.
            output.Columns.Add(dataColumnDecember);

            //Datenzeilen hinzufügen

            if (showOffers)
            {
                // Offers add one row per result row of the grouped-sum procedure. Offer is the
                // only variation for which that helper sends the configured offer probability.
                AddGroupedProcessSumToDataRowMonthly(dataCollection, ProcessVariation.Offer, year, output, graphBrushDescriptions);
            }

            if (showConfirmations)
            {
                // Confirmations use the same helper but send null as @probability, because the
                // variation is not Offer.
                AddGroupedProcessSumToDataRowMonthly(dataCollection, ProcessVariation.Confirmation, year, output, graphBrushDescriptions);
            }

            if (showInvoices)
            {
                // Invoices go through the combining helper, which always adds exactly one row:
                // invoices plus ReLi minus credit notes, month by month.
                AddGroupedProcessInvoiceSumToDataRowMonthly(dataCollection, ProcessVariation.Invoice, year, output, graphBrushDescriptions);
            }

            if (showCosts)
            {
                // The showOrders flag is passed through as the helper's last argument; the cost
                // rows carry the translated "GridCosts" label.
                AddRegularsCostsToDataRowMonthly(dataCollection, year, output, graphBrushDescriptions, showOrders);
            }

            if (showProcessPayments)
            {
                // The payments helper adds exactly one row, built from the first twelve values its
                // procedure returns.
                AddProcessPaymentsToDataRowMonthly(dataCollection, year, output, graphBrushDescriptions);
            }

            if (showOrders)
            {
                // Orders reuse the grouped-sum helper. Because the variation is not Offer,
                // @probability is sent as null.
                AddGroupedProcessSumToDataRowMonthly(dataCollection, ProcessVariation.Order, year, output, graphBrushDescriptions);
            }

            if (showIncomingInvoices)
            {
                // Incoming invoices also go through the combining helper. The ReLi step runs only
                // for Invoice, so this row holds incoming invoices minus incoming credit notes.
                AddGroupedProcessInvoiceSumToDataRowMonthly(dataCollection, ProcessVariation.IncomingInvoice, year, output, graphBrushDescriptions);
            }
            if (showOfferCalculatedCosts)
            {
                // The calculated-cost rows use their own procedure. For offers they send the
                // configured probability; their label includes the translated
                // "GridCalculatedCostsShort" text.
                AddGroupedProcessCalculatedCostsToDataRowMonthly(dataCollection, ProcessVariation.Offer, year, output, graphBrushDescriptions);
            }

            if (showConfirmationCalculatedCosts)
            {
                // Confirmation calculated costs send null as @probability.
                AddGroupedProcessCalculatedCostsToDataRowMonthly(dataCollection, ProcessVariation.Confirmation, year, output, graphBrushDescriptions);
            }
            if (showOfferSum)
            {
                // The three sum flags call the helper marked obsolete. That helper queries the
                // _OLD procedure and labels its row with a GridSum translation instead of the
                // "LiquidityPlanning" prefix.
                AddGroupedProcessSumToDataRowMonthlyOld(dataCollection, ProcessVariation.Offer, year, output, graphBrushDescriptions);
            }

            if (showConfirmationSum)
            {
                // For Confirmation the obsolete helper skips both the ReLi step and the
                // credit-note step, so the row holds the base values unchanged.
                AddGroupedProcessSumToDataRowMonthlyOld(dataCollection, ProcessVariation.Confirmation, year, output, graphBrushDescriptions);
            }

            if (showInvoiceSum)
            {
                // For Invoice the obsolete helper adds ReLi and subtracts credit notes, following
                // the same pattern as the non-obsolete invoice helper.
                AddGroupedProcessSumToDataRowMonthlyOld(dataCollection, ProcessVariation.Invoice, year, output, graphBrushDescriptions);
            }        

            // The table and the entries added to graphBrushDescriptions share the same DataRow
            // objects, so a change to a row through either one shows up in the other.
            return output;

        }

        /// <summary>
        /// Adds one table row and one description for each row the procedure returns. The result
        /// columns "1" to "12" become the twelve month cells.
        /// </summary>
        private static void AddGroupedProcessSumToDataRowMonthly(DataCollection dataCollection, ProcessVariation processVariation, int year, DataTable dataTable, List<GraphBrushDescription> graphBrushDescriptions)
        {
            // The catch below only logs and rethrows. Rows added to dataTable before a failure
            // stay in place, and so do their entries in graphBrushDescriptions.
            try
            {
                // All reading happens inside the callback. The method returns nothing itself; its
                // whole output is the rows added to dataTable and the entries added to
                // graphBrushDescriptions.
                dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_PROCESS_GET_GROUPED_SUM_MONTHLY", command =>
                {
                    // NumericValue of the variation is what the procedure receives to select the
                    // process type.
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@processVariation", processVariation.NumericValue));
                    // Only Offer sends the configured OfficeScreenControllingOfferProbability.
                    // Every other variation sends null in the same @probability slot, so the
                    // parameter list is the same in both cases.
                    if (processVariation == ProcessVariation.Offer)
                    {
                        command.Parameters.Add(dataCollection.Client.CreateParameter("@probability", dataCollection.Configuration.OfficeScreenControllingOfferProbability));
                    }
                    else
                    {
                        command.Parameters.Add(dataCollection.Client.CreateParameter("@probability", null));
                    }
                    // The range is sent as text covering the whole calendar year. For year 2023 it
                    // runs from "2023-01-01 00:00:00" to "2023-12-31 23:59:59". A year outside 1
                    // to 9999 makes the DateTime constructor throw ArgumentOutOfRangeException.
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@firstDay", new DateTime(year, 1, 1, 0, 0, 0).ToString("yyyy-MM-dd HH:mm:ss")));
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@lastDay", new DateTime(year, 12, 31, 23, 59, 59).ToString("yyyy-MM-dd HH:mm:ss")));

                    // The using block disposes the reader even when a conversion throws partway
                    // through a row.
                    using (var reader = command.ExecuteReader())
                    {
                        // No result rows leave the table and the list unchanged. Each further
                        // result row becomes another table row with its own description.
                        while (reader.Read())
                        {
                            var row = dataTable.NewRow();
                            // Result column "n" lands at position n-1. For example, "1" fills
                            // January at position 0 and "12" fills December at position 11.
                            row[0] = reader.ToDecimal("1");
                            row[1] = reader.ToDecimal("2");
                            row[2] = reader.ToDecimal("3");
                            row[3] = reader.ToDecimal("4");
                            row[4] = reader.ToDecimal("5");
                            row[5] = reader.ToDecimal("6");
                            row[6] = reader.ToDecimal("7");
                            row[7] = reader.ToDecimal("8");
                            row[8] = reader.ToDecimal("9");
                            row[9] = reader.ToDecimal("10");
                            row[10] = reader.ToDecimal("11");
                            row[11] = reader.ToDecimal("12");

                            // The row is added to the table before its description is created, so
                            // every description points at a row that is already part of the table.
                            dataTable.Rows.Add(row);

                            // The label is the translated "LiquidityPlanning" text, a space, and
                            // the variation's DisplayName.
                            graphBrushDescriptions.Add(
                                new GraphBrushDescription()
                                {
                                    DataRow = row,
                                    Name = $"{dataCollection.Configuration.TranslationCollection.GetTranslation("LiquidityPlanning")} {processVariation.DisplayName}"
                                }
                                );
                        }
                    }

                });
            }
            catch (Exception ex)
            {
                // The exception is logged with a null second argument. The bare throw then
                // rethrows the same exception object to the caller.
                ExceptionLogExtensions.Log(ex, null);
                throw;
            }
        }

        private static void AddGroupedProcessInvoiceSumToDataRowMonthly(DataCollection dataCollection, ProcessVariation processVariation, int year, DataTable dataTable, List<GraphBrushDescription> graphBrushDescriptions)
        {
            try
            {
                // The running totals are shared by all three callbacks and the row building below.
                // Positions 0 to 11 hold the month totals, and the later steps index into them, so
                // they depend on the first callback having filled the list.
                var columnValues = new List<decimal>();

                dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_PROCESS_GET_GROUPED_SUM_MONTHLY", command =>
                {
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@processVariation", processVariation.NumericValue));
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@firstDay", new DateTime(year, 1, 1, 0, 0, 0).ToString("yyyy-MM-dd HH:mm:ss")));
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@lastDay", new DateTime(year, 12, 31, 23, 59, 59).ToString("yyyy-MM-dd HH:mm:ss")));

                    using (var reader = command.ExecuteReader())
                    {
                        // Each result row appends twelve values. With no result row the list stays
                        // empty, and the indexing further down throws ArgumentOutOfRangeException,
                        // which the catch logs and rethrows. With two result rows the list holds
                        // 24 values, and only the first twelve reach the table.
                        while (reader.Read())
                        {
                            columnValues.Add(reader.ToDecimal("1"));
                            columnValues.Add(reader.ToDecimal("2"));
                            columnValues.Add(reader.ToDecimal("3"));
                            columnValues.Add(reader.ToDecimal("4"));
                            columnValues.Add(reader.ToDecimal("5"));
                            columnValues.Add(reader.ToDecimal("6"));
                            columnValues.Add(reader.ToDecimal("7"));
                            columnValues.Add(reader.ToDecimal("8"));
                            columnValues.Add(reader.ToDecimal("9"));
                            columnValues.Add(reader.ToDecimal("10"));
                            columnValues.Add(reader.ToDecimal("11"));
                            columnValues.Add(reader.ToDecimal("12"));
                        }
                    }
                });

                // The ReLi amounts are added only for Invoice; for any other variation this query
                // is never queued.
                if (processVariation == ProcessVariation.Invoice)
                {
                    dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_PROCESS_GET_GROUPED_SUM_MONTHLY", command =>
                   {
                       // ReLi.NumericValue replaces the caller's variation here; the date range is
                       // the same calendar year.
                       command.Parameters.Add(dataCollection.Client.CreateParameter("@processVariation", ProcessVariation.ReLi.NumericValue));
                       command.Parameters.Add(dataCollection.Client.CreateParameter("@firstDay", new DateTime(year, 1, 1, 0, 0, 0).ToString("yyyy-MM-dd HH:mm:ss")));
                       command.Parameters.Add(dataCollection.Client.CreateParameter("@lastDay", new DateTime(year, 12, 31, 23, 59, 59).ToString("yyyy-MM-dd HH:mm:ss")));

                       using (var reader = command.ExecuteReader())
                       {
                           // Every ReLi result row is added onto the same twelve totals, so
                           // several rows add up. With no rows the totals stay unchanged.
                           while (reader.Read())
                           {
                               columnValues[0] = columnValues[0] + reader.ToDecimal("1");
                               columnValues[1] = columnValues[1] + reader.ToDecimal("2");
                               columnValues[2] = columnValues[2] + reader.ToDecimal("3");
                               columnValues[3] = columnValues[3] + reader.ToDecimal("4");
                               columnValues[4] = columnValues[4] + reader.ToDecimal("5");
                               columnValues[5] = columnValues[5] + reader.ToDecimal("6");
                               columnValues[6] = columnValues[6] + reader.ToDecimal("7");
                               columnValues[7] = columnValues[7] + reader.ToDecimal("8");
                               columnValues[8] = columnValues[8] + reader.ToDecimal("9");
                               columnValues[9] = columnValues[9] + reader.ToDecimal("10");
                               columnValues[10] = columnValues[10] + reader.ToDecimal("11");
                               columnValues[11] = columnValues[11] + reader.ToDecimal("12");
                           }
                       }
                   });
                }

                dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_PROCESS_GET_GROUPED_SUM_MONTHLY", command =>
                {
                    // The credit-note type depends on the variation: Invoice uses CreditNote, and
                    // every other variation uses IncomingCreditNote, even when the variation is
                    // not an incoming invoice.
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@processVariation", processVariation == ProcessVariation.Invoice ? ProcessVariation.CreditNote.NumericValue : ProcessVariation.IncomingCreditNote.NumericValue));
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@firstDay", new DateTime(year, 1, 1, 0, 0, 0).ToString("yyyy-MM-dd HH:mm:ss")));
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@lastDay", new DateTime(year, 12, 31, 23, 59, 59).ToString("yyyy-MM-dd HH:mm:ss")));

                    using (var reader = command.ExecuteReader())
                    {
                        // Each credit-note row is subtracted month by month. A month can turn
                        // negative, for example 100 minus 150 gives -50.
                        while (reader.Read())
                        {
                            columnValues[0] = columnValues[0] - reader.ToDecimal("1");
                            columnValues[1] = columnValues[1] - reader.ToDecimal("2");
                            columnValues[2] = columnValues[2] - reader.ToDecimal("3");
                            columnValues[3] = columnValues[3] - reader.ToDecimal("4");
                            columnValues[4] = columnValues[4] - reader.ToDecimal("5");
                            columnValues[5] = columnValues[5] - reader.ToDecimal("6");
                            columnValues[6] = columnValues[6] - reader.ToDecimal("7");
                            columnValues[7] = columnValues[7] - reader.ToDecimal("8");
                            columnValues[8] = columnValues[8] - reader.ToDecimal("9");
                            columnValues[9] = columnValues[9] - reader.ToDecimal("10");
                            columnValues[10] = columnValues[10] - reader.ToDecimal("11");
                            columnValues[11] = columnValues[11] - reader.ToDecimal("12");
                        }
                    }
                });

                // Exactly one row is built, however many rows the three queries returned.
                var row = dataTable.NewRow();
                row[0] = columnValues[0];
                row[1] = columnValues[1];
                row[2] = columnValues[2];
                row[3] = columnValues[3];
                row[4] = columnValues[4];
                row[5] = columnValues[5];
                row[6] = columnValues[6];
                row[7] = columnValues[7];
                row[8] = columnValues[8];
                row[9] = columnValues[9];
                row[10] = columnValues[10];
                row[11] = columnValues[11];

                dataTable.Rows.Add(row);

                // One description is added for the combined row, labelled the same way as in the
                // grouped-sum helper.
                graphBrushDescriptions.Add(
                    new GraphBrushDescription()
                    {
                        DataRow = row,
                        Name = $"{dataCollection.Configuration.TranslationCollection.GetTranslation("LiquidityPlanning")} {processVariation.DisplayName}"
                    }
                    );
            }
            catch (Exception ex)
            {
                // The table is only changed by the Rows.Add above, so a failure before that point
                // leaves the table and the list untouched.
                ExceptionLogExtensions.Log(ex, null);
                throw;
            }
        }

        /// <summary>
        /// Adds one row per result row of the regular-cost procedure. That procedure receives the
        /// year as an int instead of a date range. Each row is labelled with the translated
        /// "LiquidityPlanning" and "GridCosts" texts.
        /// </summary>
        private static void AddRegularsCostsToDataRowMonthly(DataCollection dataCollection, int year, DataTable dataTable, List<GraphBrushDescription> graphBrushDescriptions, bool considerOffers)
        {
            try
            {
                dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_SETTINGS_GET_REGULAR_COST_MONTHLY", command =>
                {
                    // @year is the plain integer, for example 2023, not a formatted date.
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@year", year));

                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // The mapping is the same as everywhere else: result column "n" fills
                            // position n-1.
                            var row = dataTable.NewRow();
                            row[0] = reader.ToDecimal("1");
                            row[1] = reader.ToDecimal("2");
                            row[2] = reader.ToDecimal("3");
                            row[3] = reader.ToDecimal("4");
                            row[4] = reader.ToDecimal("5");
                            row[5] = reader.ToDecimal("6");
                            row[6] = reader.ToDecimal("7");
                            row[7] = reader.ToDecimal("8");
                            row[8] = reader.ToDecimal("9");
                            row[9] = reader.ToDecimal("10");
                            row[10] = reader.ToDecimal("11");
                            row[11] = reader.ToDecimal("12");

                            dataTable.Rows.Add(row);

                            // The label does not depend on any variation, so several cost rows
                            // would all get the same name.
                            graphBrushDescriptions.Add(
                                new GraphBrushDescription()
                                {
                                    DataRow = row,
                                    Name = $"{dataCollection.Configuration.TranslationCollection.GetTranslation("LiquidityPlanning")} {dataCollection.Configuration.TranslationCollection.GetTranslation("GridCosts")}"
                                }
                                );
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                // Rows added before a failure stay in the table, just as in the other appending
                // helpers.
                ExceptionLogExtensions.Log(ex, null);
                throw;
            }
        }

        /// <summary>
        /// Collects the payment values for the year and then builds exactly one row, labelled
        /// "LiquidityPlanning" plus "GridProcessPaymentsGross". The procedure receives only the
        /// date range.
        /// </summary>
        private static void AddProcessPaymentsToDataRowMonthly(DataCollection dataCollection, int year, DataTable dataTable, List<GraphBrushDescription> graphBrushDescriptions)
        {
            try
            {
                // The local list works as in the invoice helper. If the procedure returns nothing,
                // columnValues[0] below throws ArgumentOutOfRangeException; with more than one
                // result row, values from position 12 onward are never used.
                var columnValues = new List<decimal>();

                dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_PROCESS_GET_PROCESS_PAYMENTS_MONTHLY", command =>
                {
                    // The range is the same calendar-year text range as in the process queries.
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@firstDay", new DateTime(year, 1, 1, 0, 0, 0).ToString("yyyy-MM-dd HH:mm:ss")));
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@lastDay", new DateTime(year, 12, 31, 23, 59, 59).ToString("yyyy-MM-dd HH:mm:ss")));

                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // The twelve values are appended in month order, so positions 0 to 11
                            // of the list line up with the twelve columns.
                            columnValues.Add(reader.ToDecimal("1"));
                            columnValues.Add(reader.ToDecimal("2"));
                            columnValues.Add(reader.ToDecimal("3"));
                            columnValues.Add(reader.ToDecimal("4"));
                            columnValues.Add(reader.ToDecimal("5"));
                            columnValues.Add(reader.ToDecimal("6"));
                            columnValues.Add(reader.ToDecimal("7"));
                            columnValues.Add(reader.ToDecimal("8"));
                            columnValues.Add(reader.ToDecimal("9"));
                            columnValues.Add(reader.ToDecimal("10"));
                            columnValues.Add(reader.ToDecimal("11"));
                            columnValues.Add(reader.ToDecimal("12"));
                        }
                    }
                });

                // The row is created only after the query callback, because it reads the values
                // that callback collected.
                var row = dataTable.NewRow();
                row[0] = columnValues[0];
                row[1] = columnValues[1];
                row[2] = columnValues[2];
                row[3] = columnValues[3];
                row[4] = columnValues[4];
                row[5] = columnValues[5];
                row[6] = columnValues[6];
                row[7] = columnValues[7];
                row[8] = columnValues[8];
                row[9] = columnValues[9];
                row[10] = columnValues[10];
                row[11] = columnValues[11];

                // This table row is the one the description below points to.
                dataTable.Rows.Add(row);

                // The payment series always adds exactly one description, unlike the helpers that
                // append per result row.
                graphBrushDescriptions.Add(
                    new GraphBrushDescription()
                    {
                        DataRow = row,
                        Name = $"{dataCollection.Configuration.TranslationCollection.GetTranslation("LiquidityPlanning")} {dataCollection.Configuration.TranslationCollection.GetTranslation("GridProcessPaymentsGross")}"
                    }
                    );
            }
            catch (Exception ex)
            {
                // Logged and rethrown. No row has been added if the failure came from the indexing
                // above.
                ExceptionLogExtensions.Log(ex, null);
                throw;
            }
        }

        /// <summary>
        /// Same flow as the grouped-sum helper, but it calls
        /// PUBLIC_PROCESS_GET_GROUPED_SUM_CALCULATED_COSTS_MONTHLY. The label reads
        /// "LiquidityPlanning", "GridCalculatedCostsShort" and the DisplayName, separated by
        /// spaces.
        /// </summary>
        private static void AddGroupedProcessCalculatedCostsToDataRowMonthly(DataCollection dataCollection, ProcessVariation processVariation, int year, DataTable dataTable, List<GraphBrushDescription> graphBrushDescriptions)
        {
            try
            {
                dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_PROCESS_GET_GROUPED_SUM_CALCULATED_COSTS_MONTHLY", command =>
                {
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@processVariation", processVariation.NumericValue));
                    // As in the grouped-sum helper, only Offer sends the configured probability
                    // and every other variation sends null.
                    if (processVariation == ProcessVariation.Offer)
                    {
                        command.Parameters.Add(dataCollection.Client.CreateParameter("@probability", dataCollection.Configuration.OfficeScreenControllingOfferProbability));
                    }
                    else
                    {
                        command.Parameters.Add(dataCollection.Client.CreateParameter("@probability", null));
                    }
                    // The range is the full calendar year as text, from January 1 00:00:00 to
                    // December 31 23:59:59.
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@firstDay", new DateTime(year, 1, 1, 0, 0, 0).ToString("yyyy-MM-dd HH:mm:ss")));
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@lastDay", new DateTime(year, 12, 31, 23, 59, 59).ToString("yyyy-MM-dd HH:mm:ss")));

                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // One row per result row. Result column "n" fills position n-1, the
                            // same as the other monthly helpers.
                            var row = dataTable.NewRow();
                            row[0] = reader.ToDecimal("1");
                            row[1] = reader.ToDecimal("2");
                            row[2] = reader.ToDecimal("3");
                            row[3] = reader.ToDecimal("4");
                            row[4] = reader.ToDecimal("5");
                            row[5] = reader.ToDecimal("6");
                            row[6] = reader.ToDecimal("7");
                            row[7] = reader.ToDecimal("8");
                            row[8] = reader.ToDecimal("9");
                            row[9] = reader.ToDecimal("10");
                            row[10] = reader.ToDecimal("11");
                            row[11] = reader.ToDecimal("12");

                            dataTable.Rows.Add(row);

                            // Rows and descriptions are added in pairs, so the list keeps pace
                            // with the table.
                            graphBrushDescriptions.Add(
                                new GraphBrushDescription()
                                {
                                    DataRow = row,
                                    Name = $"{dataCollection.Configuration.TranslationCollection.GetTranslation("LiquidityPlanning")} {dataCollection.Configuration.TranslationCollection.GetTranslation("GridCalculatedCostsShort")} {processVariation.DisplayName}"
                                }
                                );
                        }
                    }

                });
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex, null);
                throw;
            }
        }

        /// <summary>
        /// Marked obsolete. It queries the _OLD procedure, adds ReLi only for Invoice, and
        /// subtracts credit notes only for Invoice and IncomingInvoice, so Offer, Confirmation and
        /// Order keep their base values. It always builds one row, labelled with a GridSum
        /// translation for Offer, Confirmation and Invoice, and with the bare DisplayName
        /// otherwise.
        /// </summary>
        [Obsolete("Alte Berechnung")]
        private static void AddGroupedProcessSumToDataRowMonthlyOld(DataCollection dataCollection, ProcessVariation processVariation, int year, DataTable dataTable, List<GraphBrushDescription> graphBrushDescriptions)
        {
            try
            {
                // The local list has the same rules as in the invoice helper: an empty result
                // throws when indexed below, and only the first twelve values are used.
                var columnValues = new List<decimal>();

                // No @probability parameter is sent to the _OLD procedure, not even for Offer.
                dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_PROCESS_GET_GROUPED_SUM_MONTHLY_OLD", command =>
                {
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@processVariation", processVariation.NumericValue));
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@firstDay", new DateTime(year, 1, 1, 0, 0, 0).ToString("yyyy-MM-dd HH:mm:ss")));
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@lastDay", new DateTime(year, 12, 31, 23, 59, 59).ToString("yyyy-MM-dd HH:mm:ss")));

                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            columnValues.Add(reader.ToDecimal("1"));
                            columnValues.Add(reader.ToDecimal("2"));
                            columnValues.Add(reader.ToDecimal("3"));
                            columnValues.Add(reader.ToDecimal("4"));
                            columnValues.Add(reader.ToDecimal("5"));
                            columnValues.Add(reader.ToDecimal("6"));
                            columnValues.Add(reader.ToDecimal("7"));
                            columnValues.Add(reader.ToDecimal("8"));
                            columnValues.Add(reader.ToDecimal("9"));
                            columnValues.Add(reader.ToDecimal("10"));
                            columnValues.Add(reader.ToDecimal("11"));
                            columnValues.Add(reader.ToDecimal("12"));
                        }
                    }
                });

                // The ReLi step runs only for Invoice.
                if (processVariation == ProcessVariation.Invoice)
                {
                    dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_PROCESS_GET_GROUPED_SUM_MONTHLY_OLD", command =>
                    {
                        command.Parameters.Add(dataCollection.Client.CreateParameter("@processVariation", ProcessVariation.ReLi.NumericValue));
                        command.Parameters.Add(dataCollection.Client.CreateParameter("@firstDay", new DateTime(year, 1, 1, 0, 0, 0).ToString("yyyy-MM-dd HH:mm:ss")));
                        command.Parameters.Add(dataCollection.Client.CreateParameter("@lastDay", new DateTime(year, 12, 31, 23, 59, 59).ToString("yyyy-MM-dd HH:mm:ss")));

                        using (var reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Each ReLi row adds onto the running month totals.
                                columnValues[0] = columnValues[0] + reader.ToDecimal("1");
                                columnValues[1] = columnValues[1] + reader.ToDecimal("2");
                                columnValues[2] = columnValues[2] + reader.ToDecimal("3");
                                columnValues[3] = columnValues[3] + reader.ToDecimal("4");
                                columnValues[4] = columnValues[4] + reader.ToDecimal("5");
                                columnValues[5] = columnValues[5] + reader.ToDecimal("6");
                                columnValues[6] = columnValues[6] + reader.ToDecimal("7");
                                columnValues[7] = columnValues[7] + reader.ToDecimal("8");
                                columnValues[8] = columnValues[8] + reader.ToDecimal("9");
                                columnValues[9] = columnValues[9] + reader.ToDecimal("10");
                                columnValues[10] = columnValues[10] + reader.ToDecimal("11");
                                columnValues[11] = columnValues[11] + reader.ToDecimal("12");
                            }
                        }
                    });
                }

                // The credit-note step is guarded by In with Invoice and IncomingInvoice; inside
                // it Invoice picks CreditNote and the other variation picks IncomingCreditNote.
                if (processVariation.In(ProcessVariation.Invoice, ProcessVariation.IncomingInvoice))
                {
                    dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_PROCESS_GET_GROUPED_SUM_MONTHLY_OLD", command =>
                    {
                        command.Parameters.Add(dataCollection.Client.CreateParameter("@processVariation", processVariation == ProcessVariation.Invoice ? ProcessVariation.CreditNote.NumericValue : ProcessVariation.IncomingCreditNote.NumericValue));
                        command.Parameters.Add(dataCollection.Client.CreateParameter("@firstDay", new DateTime(year, 1, 1, 0, 0, 0).ToString("yyyy-MM-dd HH:mm:ss")));
                        command.Parameters.Add(dataCollection.Client.CreateParameter("@lastDay", new DateTime(year, 12, 31, 23, 59, 59).ToString("yyyy-MM-dd HH:mm:ss")));

                        using (var reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Subtracting month by month can leave a negative total.
                                columnValues[0] = columnValues[0] - reader.ToDecimal("1");
                                columnValues[1] = columnValues[1] - reader.ToDecimal("2");
                                columnValues[2] = columnValues[2] - reader.ToDecimal("3");
                                columnValues[3] = columnValues[3] - reader.ToDecimal("4");
                                columnValues[4] = columnValues[4] - reader.ToDecimal("5");
                                columnValues[5] = columnValues[5] - reader.ToDecimal("6");
                                columnValues[6] = columnValues[6] - reader.ToDecimal("7");
                                columnValues[7] = columnValues[7] - reader.ToDecimal("8");
                                columnValues[8] = columnValues[8] - reader.ToDecimal("9");
                                columnValues[9] = columnValues[9] - reader.ToDecimal("10");
                                columnValues[10] = columnValues[10] - reader.ToDecimal("11");
                                columnValues[11] = columnValues[11] - reader.ToDecimal("12");
                            }
                        }
                    });
                }

                // One row is built from the first twelve totals, whatever the number of result
                // rows.
                var row = dataTable.NewRow();
                row[0] = columnValues[0];
                row[1] = columnValues[1];
                row[2] = columnValues[2];
                row[3] = columnValues[3];
                row[4] = columnValues[4];
                row[5] = columnValues[5];
                row[6] = columnValues[6];
                row[7] = columnValues[7];
                row[8] = columnValues[8];
                row[9] = columnValues[9];
                row[10] = columnValues[10];
                row[11] = columnValues[11];

                dataTable.Rows.Add(row);

                // The default label is the DisplayName alone, without the "LiquidityPlanning"
                // prefix. The three checks below match different values, so at most one of them
                // replaces it.
                var name = processVariation.DisplayName;

                if (processVariation == ProcessVariation.Offer)
                {
                    // Offer is labelled with the "GridSumOffer" translation.
                    name = dataCollection.Configuration.TranslationCollection.GetTranslation("GridSumOffer");
                }

                if (processVariation == ProcessVariation.Confirmation)
                {
                    // Confirmation is labelled with the "GridSumConfirmation" translation.
                    name = dataCollection.Configuration.TranslationCollection.GetTranslation("GridSumConfirmation");
                }

                if (processVariation == ProcessVariation.Invoice)
                {
                    // Invoice is labelled with the "GridSumInvoice" translation.
                    name = dataCollection.Configuration.TranslationCollection.GetTranslation("GridSumInvoice");
                }

                graphBrushDescriptions.Add(
                    new GraphBrushDescription()
                    {
                        DataRow = row,
                        Name = name
                    }
                    );
            }
            catch (Exception ex)
            {
                // Logged and rethrown; a failure before the Rows.Add above leaves the table
                // unchanged.
                ExceptionLogExtensions.Log(ex, null);
                throw;
            }
        }

        /// <summary>
        /// The yearly counterpart: one decimal column named after the year, the same flags in the
        /// same fixed row order, and yearly helpers that read a single "Total" result column into
        /// position 0. Unlike the monthly version, the cost helper here receives no showOrders
        /// argument. With every flag false the table has one column and no rows.
        /// </summary>
        public static DataTable CreateDataTableControllingYearly(DataCollection dataCollection, int year, List<GraphBrushDescription> graphBrushDescriptions, bool showOffers, bool showConfirmations, bool showInvoices, bool showCosts, bool showProcessPayments, bool showOrders, bool showIncomingInvoices, bool showOfferCalculatedCosts, bool showConfirmationCalculatedCosts, bool showOfferSum, bool showConfirmationSum, bool showInvoiceSum)
        {
            var output = new DataTable();

            //Spalten hinzufügen
            // Betreffendes Jahr
            var dataColumnYear = new DataColumn();
            dataColumnYear.DataType = typeof(decimal);
            // The header is the year as digits, for example 2023 becomes "2023"; the helpers still
            // write by position 0.
            dataColumnYear.ColumnName = year.ToString();
            output.Columns.Add(dataColumnYear);

            //Datenzeilen hinzufügen
            if (showOffers)
            {
                // Offers add one row per result row, with the configured probability sent.
                AddGroupedProcessSumToDataRowYearly(dataCollection, ProcessVariation.Offer, year, output, graphBrushDescriptions);
            }

            if (showConfirmations)
            {
                AddGroupedProcessSumToDataRowYearly(dataCollection, ProcessVariation.Confirmation, year, output, graphBrushDescriptions);
            }

            if (showInvoices)
            {
                // Invoices are combined into exactly one row: the total plus ReLi minus credit
                // notes.
                AddGroupedProcessInvoiceSumToDataRowYearly(dataCollection, ProcessVariation.Invoice, year, output, graphBrushDescriptions);
            }

            if (showCosts)
            {
                // Regular costs for the year, queried with the integer year only.
                AddRegularsCostsToDataRowYearly(dataCollection, year, output, graphBrushDescriptions);
            }

            if (showProcessPayments)
            {
                // Unlike the monthly payment helper, this one appends one row per result row.
                AddProcessPaymentsToDataRowYearly(dataCollection, year, output, graphBrushDescriptions);
            }

            if (showOrders)
            {
                AddGroupedProcessSumToDataRowYearly(dataCollection, ProcessVariation.Order, year, output, graphBrushDescriptions);
            }

            if (showIncomingInvoices)
            {
                // Incoming invoices skip the ReLi step and subtract incoming credit notes.
                AddGroupedProcessInvoiceSumToDataRowYearly(dataCollection, ProcessVariation.IncomingInvoice, year, output, graphBrushDescriptions);
            }

            if (showOfferCalculatedCosts)
            {
                AddGroupedProcessCalculatedCostsToDataRowYearly(dataCollection, ProcessVariation.Offer, year, output, graphBrushDescriptions);
            }

            if (showConfirmationCalculatedCosts)
            {
                AddGroupedProcessCalculatedCostsToDataRowYearly(dataCollection, ProcessVariation.Confirmation, year, output, graphBrushDescriptions);
            }

            if (showOfferSum)
            {
                // The obsolete sum helper queries the yearly _OLD procedure and builds one row.
                AddGroupedProcessSumToDataRowYearlyOld(dataCollection, ProcessVariation.Offer, year, output, graphBrushDescriptions);
            }

            if (showConfirmationSum)
            {
                AddGroupedProcessSumToDataRowYearlyOld(dataCollection, ProcessVariation.Confirmation, year, output, graphBrushDescriptions);
            }

            if (showInvoiceSum)
            {
                AddGroupedProcessSumToDataRowYearlyOld(dataCollection, ProcessVariation.Invoice, year, output, graphBrushDescriptions);
            }

            // As in the monthly builder, the rows are shared with the description entries added to
            // the caller's list.
            return output;
        }

        private static void AddGroupedProcessSumToDataRowYearly(DataCollection dataCollection, ProcessVariation processVariation, int year, DataTable dataTable, List<GraphBrushDescription> graphBrushDescriptions)
        {
            try
            {
                dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_PROCESS_GET_GROUPED_SUM_YEARLY", command =>
                {
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@processVariation", processVariation.NumericValue));
                    // Only Offer sends the configured probability; every other variation sends
                    // null.
                    if (processVariation == ProcessVariation.Offer)
                    {
                        command.Parameters.Add(dataCollection.Client.CreateParameter("@probability", dataCollection.Configuration.OfficeScreenControllingOfferProbability));
                    }
                    else
                    {
                        command.Parameters.Add(dataCollection.Client.CreateParameter("@probability", null));
                    }
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@firstDay", new DateTime(year, 1, 1, 0, 0, 0).ToString("yyyy-MM-dd HH:mm:ss")));
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@lastDay", new DateTime(year, 12, 31, 23, 59, 59).ToString("yyyy-MM-dd HH:mm:ss")));

                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var row = dataTable.NewRow();
                            // The single "Total" result column fills position 0, the year column.
                            row[0] = reader.ToDecimal("Total");

                            dataTable.Rows.Add(row);

                            // Each row gets a description labelled "LiquidityPlanning" plus the
                            // DisplayName.
                            graphBrushDescriptions.Add(
                                new GraphBrushDescription()
                                {
                                    DataRow = row,
                                    Name = $"{dataCollection.Configuration.TranslationCollection.GetTranslation("LiquidityPlanning")} {processVariation.DisplayName}"
                                }
                                );
                        }
                    }

                });
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex, null);
                throw;
            }
        }

        /// <summary>
        /// Yearly version of the combining helper, working on a single value. Example: a total of
        /// 12000, ReLi 800 and credit notes 300 give 12000 + 800 - 300 = 12500 for Invoice. For
        /// IncomingInvoice the ReLi step is skipped.
        /// </summary>
        private static void AddGroupedProcessInvoiceSumToDataRowYearly(DataCollection dataCollection, ProcessVariation processVariation, int year, DataTable dataTable, List<GraphBrushDescription> graphBrushDescriptions)
        {
            try
            {
                // Position 0 holds the running total. If the first query returns no rows, the
                // indexing below throws ArgumentOutOfRangeException; extra result rows append
                // values that are never read.
                var columnValues = new List<decimal>();

                dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_PROCESS_GET_GROUPED_SUM_YEARLY", command =>
                {
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@processVariation", processVariation.NumericValue));
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@firstDay", new DateTime(year, 1, 1, 0, 0, 0).ToString("yyyy-MM-dd HH:mm:ss")));
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@lastDay", new DateTime(year, 12, 31, 23, 59, 59).ToString("yyyy-MM-dd HH:mm:ss")));

                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Each result row appends its total; only the first value becomes the
                            // base amount.
                            columnValues.Add(reader.ToDecimal("Total"));
                        }
                    }
                });

                // As in the monthly version, ReLi is added only for Invoice.
                if (processVariation == ProcessVariation.Invoice)
                {
                    dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_PROCESS_GET_GROUPED_SUM_YEARLY", command =>
                    {
                        command.Parameters.Add(dataCollection.Client.CreateParameter("@processVariation", ProcessVariation.ReLi.NumericValue));
                        command.Parameters.Add(dataCollection.Client.CreateParameter("@firstDay", new DateTime(year, 1, 1, 0, 0, 0).ToString("yyyy-MM-dd HH:mm:ss")));
                        command.Parameters.Add(dataCollection.Client.CreateParameter("@lastDay", new DateTime(year, 12, 31, 23, 59, 59).ToString("yyyy-MM-dd HH:mm:ss")));

                        using (var reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Each ReLi row adds its total to position 0.
                                columnValues[0] = columnValues[0] + reader.ToDecimal("Total");
                            }
                        }
                    });
                }

                dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_PROCESS_GET_GROUPED_SUM_YEARLY", command =>
                {
                    // Invoice subtracts CreditNote; every other variation subtracts
                    // IncomingCreditNote.
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@processVariation", processVariation == ProcessVariation.Invoice ? ProcessVariation.CreditNote.NumericValue : ProcessVariation.IncomingCreditNote.NumericValue));
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@firstDay", new DateTime(year, 1, 1, 0, 0, 0).ToString("yyyy-MM-dd HH:mm:ss")));
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@lastDay", new DateTime(year, 12, 31, 23, 59, 59).ToString("yyyy-MM-dd HH:mm:ss")));

                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Each credit-note row is subtracted from the same single total.
                            columnValues[0] = columnValues[0] - reader.ToDecimal("Total");
                        }
                    }
                });

                // Exactly one row results, holding the combined total.
                var row = dataTable.NewRow();
                row[0] = columnValues[0];


                dataTable.Rows.Add(row);

                graphBrushDescriptions.Add(
                    new GraphBrushDescription()
                    {
                        DataRow = row,
                        Name = $"{dataCollection.Configuration.TranslationCollection.GetTranslation("LiquidityPlanning")} {processVariation.DisplayName}"
                    }
                    );
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex, null);
                throw;
            }
        }

        /// <summary>
        /// Adds one row per result row of the yearly regular-cost procedure. It sends the integer
        /// year and reads "Total".
        /// </summary>
        private static void AddRegularsCostsToDataRowYearly(DataCollection dataCollection, int year, DataTable dataTable, List<GraphBrushDescription> graphBrushDescriptions)
        {
            try
            {
                dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_SETTINGS_GET_REGULAR_COST_YEARLY", command =>
                {
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@year", year));

                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var row = dataTable.NewRow();
                            // The total fills the single year column.
                            row[0] = reader.ToDecimal("Total");

                            dataTable.Rows.Add(row);

                            graphBrushDescriptions.Add(
                                new GraphBrushDescription()
                                {
                                    DataRow = row,
                                    Name = $"{dataCollection.Configuration.TranslationCollection.GetTranslation("LiquidityPlanning")} {dataCollection.Configuration.TranslationCollection.GetTranslation("GridCosts")}"
                                }
                                );
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex, null);
                throw;
            }
        }

        /// <summary>
        /// Payments for the year. Each result row becomes a row with the "GridProcessPaymentsGross"
        /// label, so no local list or indexing is involved here.
        /// </summary>
        private static void AddProcessPaymentsToDataRowYearly(DataCollection dataCollection, int year, DataTable dataTable, List<GraphBrushDescription> graphBrushDescriptions)
        {
            try
            {
                dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_PROCESS_GET_PROCESS_PAYMENTS_YEARLY", command =>
                {
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@firstDay", new DateTime(year, 1, 1, 0, 0, 0).ToString("yyyy-MM-dd HH:mm:ss")));
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@lastDay", new DateTime(year, 12, 31, 23, 59, 59).ToString("yyyy-MM-dd HH:mm:ss")));

                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var row = dataTable.NewRow();
                            // The "Total" result column fills position 0.
                            row[0] = reader.ToDecimal("Total");

                            dataTable.Rows.Add(row);

                            graphBrushDescriptions.Add(
                                new GraphBrushDescription()
                                {
                                    DataRow = row,
                                    Name = $"{dataCollection.Configuration.TranslationCollection.GetTranslation("LiquidityPlanning")} {dataCollection.Configuration.TranslationCollection.GetTranslation("GridProcessPaymentsGross")}"
                                }
                                );

                        }
                    }
                });
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex, null);
                throw;
            }
        }

        /// <summary>
        /// Calls PUBLIC_PROCESS_GET_GROUPED_CALCULATED_COSTS_YEARLY with the same parameters as the
        /// monthly calculated-cost helper. It adds one row per result row, reading "Total".
        /// </summary>
        private static void AddGroupedProcessCalculatedCostsToDataRowYearly(DataCollection dataCollection, ProcessVariation processVariation, int year, DataTable dataTable, List<GraphBrushDescription> graphBrushDescriptions)
        {
            try
            {
                dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_PROCESS_GET_GROUPED_CALCULATED_COSTS_YEARLY", command =>
                {
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@processVariation", processVariation.NumericValue));
                    // Only Offer sends the configured probability; every other variation sends
                    // null.
                    if (processVariation == ProcessVariation.Offer)
                    {
                        command.Parameters.Add(dataCollection.Client.CreateParameter("@probability", dataCollection.Configuration.OfficeScreenControllingOfferProbability));
                    }
                    else
                    {
                        command.Parameters.Add(dataCollection.Client.CreateParameter("@probability", null));
                    }
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@firstDay", new DateTime(year, 1, 1, 0, 0, 0).ToString("yyyy-MM-dd HH:mm:ss")));
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@lastDay", new DateTime(year, 12, 31, 23, 59, 59).ToString("yyyy-MM-dd HH:mm:ss")));

                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var row = dataTable.NewRow();
                            // The single "Total" value becomes the year cell.
                            row[0] = reader.ToDecimal("Total");

                            dataTable.Rows.Add(row);

                            graphBrushDescriptions.Add(
                                new GraphBrushDescription()
                                {
                                    DataRow = row,
                                    Name = $"{dataCollection.Configuration.TranslationCollection.GetTranslation("LiquidityPlanning")} {dataCollection.Configuration.TranslationCollection.GetTranslation("GridCalculatedCostsShort")} {processVariation.DisplayName}"
                                }
                                );
                        }
                    }

                });
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex, null);
                throw;
            }
        }

        /// <summary>
        /// Yearly counterpart of the obsolete monthly helper: the _OLD procedure, ReLi for Invoice
        /// only, credit notes for Invoice and IncomingInvoice only, and a GridSum label for three
        /// variations.
        /// </summary>
        [Obsolete("Alte Berechnung")]
        private static void AddGroupedProcessSumToDataRowYearlyOld(DataCollection dataCollection, ProcessVariation processVariation, int year, DataTable dataTable, List<GraphBrushDescription> graphBrushDescriptions)
        {
            try
            {
                // An empty first result makes columnValues[0] throw further down; only the first
                // total is used as the base.
                var columnValues = new List<decimal>();

                dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_PROCESS_GET_GROUPED_SUM_YEARLY_OLD", command =>
                {
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@processVariation", processVariation.NumericValue));
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@firstDay", new DateTime(year, 1, 1, 0, 0, 0).ToString("yyyy-MM-dd HH:mm:ss")));
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@lastDay", new DateTime(year, 12, 31, 23, 59, 59).ToString("yyyy-MM-dd HH:mm:ss")));

                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            columnValues.Add(reader.ToDecimal("Total"));
                        }
                    }
                });

                // The ReLi addition runs only for Invoice.
                if (processVariation == ProcessVariation.Invoice)
                {
                    dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_PROCESS_GET_GROUPED_SUM_YEARLY_OLD", command =>
                    {
                        command.Parameters.Add(dataCollection.Client.CreateParameter("@processVariation", ProcessVariation.ReLi.NumericValue));
                        command.Parameters.Add(dataCollection.Client.CreateParameter("@firstDay", new DateTime(year, 1, 1, 0, 0, 0).ToString("yyyy-MM-dd HH:mm:ss")));
                        command.Parameters.Add(dataCollection.Client.CreateParameter("@lastDay", new DateTime(year, 12, 31, 23, 59, 59).ToString("yyyy-MM-dd HH:mm:ss")));

                        using (var reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                columnValues[0] = columnValues[0] + reader.ToDecimal("Total");
                            }
                        }
                    });
                }

                // Same guard as in the monthly version: Invoice subtracts CreditNote and the other
                // variation subtracts IncomingCreditNote.
                if (processVariation.In(ProcessVariation.Invoice, ProcessVariation.IncomingInvoice))
                {
                    dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_PROCESS_GET_GROUPED_SUM_YEARLY_OLD", command =>
                    {
                        command.Parameters.Add(dataCollection.Client.CreateParameter("@processVariation", processVariation == ProcessVariation.Invoice ? ProcessVariation.CreditNote.NumericValue : ProcessVariation.IncomingCreditNote.NumericValue));
                        command.Parameters.Add(dataCollection.Client.CreateParameter("@firstDay", new DateTime(year, 1, 1, 0, 0, 0).ToString("yyyy-MM-dd HH:mm:ss")));
                        command.Parameters.Add(dataCollection.Client.CreateParameter("@lastDay", new DateTime(year, 12, 31, 23, 59, 59).ToString("yyyy-MM-dd HH:mm:ss")));

                        using (var reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                columnValues[0] = columnValues[0] - reader.ToDecimal("Total");
                            }
                        }
                    });
                }

                // One row holding the single combined total.
                var row = dataTable.NewRow();
                row[0] = columnValues[0];


                dataTable.Rows.Add(row);

                // Without a match below, the label is the bare DisplayName with no prefix.
                var name = processVariation.DisplayName;

                if (processVariation == ProcessVariation.Offer)
                {
                    name = dataCollection.Configuration.TranslationCollection.GetTranslation("GridSumOffer");
                }

                if (processVariation == ProcessVariation.Confirmation)
                {
                    name = dataCollection.Configuration.TranslationCollection.GetTranslation("GridSumConfirmation");
                }

                if (processVariation == ProcessVariation.Invoice)
                {
                    name = dataCollection.Configuration.TranslationCollection.GetTranslation("GridSumInvoice");
                }

                graphBrushDescriptions.Add(
                    new GraphBrushDescription()
                    {
                        DataRow = row,
                        Name = name
                    }
                    );


            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex, null);
                throw;
            }
        }

        /// <summary>
        /// Compares two tables by position and numeric value only. It returns true when both have
        /// the same row count and column count and every pair of cells is equal as decimals; column
        /// names, column types and row states are not compared. Example: 100 and 100.00 count as
        /// equal because decimal equality ignores scale. Two tables with no rows and the same
        /// column count are equal.
        /// </summary>
        public static bool DataTableIsEqual(DataTable shownTable, DataTable tableToShow)
        {
            // Starts as true and is cleared by the first mismatch found.
            var output = true;

            // A different row count returns false without looking at any cells.
            if (shownTable.Rows.Count == tableToShow.Rows.Count)
            {
                // A different column count also returns false, even when both tables have no rows.
                if (shownTable.Columns.Count == tableToShow.Columns.Count)
                {
                    for (int i = 0; i < shownTable.Rows.Count; i++)
                    {
                        var row1 = shownTable.Rows[i];
                        var row2 = tableToShow.Rows[i];
                        // ItemArray.Length equals the column count, which is the same for both
                        // tables at this point, so j stays in range for row2.
                        for (int j = 0; j < row1.ItemArray.Length; j++)
                        {
                            // Convert.ToDecimal turns numbers into decimal and parses strings with
                            // the current culture. A DBNull cell makes it throw
                            // InvalidCastException, so the comparison fails with an exception
                            // instead of returning false.
                            var a = System.Convert.ToDecimal(row1.ItemArray[j]);
                            var b = System.Convert.ToDecimal(row2.ItemArray[j]);

                            if (a != b)
                            {
                                output = false;
                                // This break leaves only the column loop; the check below stops
                                // the row loop.
                                break;
                            }

                        }

                        // Stops scanning the remaining rows once a mismatch has been found.
                        if (!output)
                        {
                            break;
                        }

                    }
                }
                else
                {
                    output = false;
                }
            }
            else
            {
                output = false;
            }

            return output;
        }


        /// <summary>
        /// Returns a fixed sample table in the same one-column shape as the yearly table. The
        /// column is named "2017" and there are five rows, each paired with a description added to
        /// the caller's list in row order. No database call is made, so the result never depends on
        /// dataCollection or a year.
        /// </summary>
        public static DataTable CreateMockDataTable(List<GraphBrushDescription> graphBrushDescriptions)
        {
            var table = new DataTable();
            //Spalten hinzufügen
            // 2017
            var dataColumn2017 = new DataColumn();
            dataColumn2017.DataType = typeof(decimal);
            dataColumn2017.ColumnName = "2017";
            table.Columns.Add(dataColumn2017);

            //Zeilen hinzufügen

            var row1 = table.NewRow();
            // The int value is converted to decimal when stored, because the column is typed
            // decimal.
            row1[0] = 560000;

            table.Rows.Add(row1);

            var description1 = new GraphBrushDescription();
            description1.DataRow = row1;
            description1.Name = "Angebote";

            // The description points at the same row object that is in the table, just as in the
            // database-backed helpers.
            graphBrushDescriptions.Add(description1);

            var row2 = table.NewRow();
            row2[0] = 250000;

            table.Rows.Add(row2);

            var description2 = new GraphBrushDescription();
            description2.DataRow = row2;
            description2.Name = "Aufträge";

            graphBrushDescriptions.Add(description2);


            var row3 = table.NewRow();
            row3[0] = 35000;

            table.Rows.Add(row3);

            var description3 = new GraphBrushDescription();
            description3.DataRow = row3;
            description3.Name = "Rechnungen";

            graphBrushDescriptions.Add(description3);


            var row4 = table.NewRow();
            row4[0] = 360000;

            table.Rows.Add(row4);

            var description4 = new GraphBrushDescription();
            description4.DataRow = row4;
            description4.Name = "Kosten";

            graphBrushDescriptions.Add(description4);

            var row5 = table.NewRow();
            row5[0] = 36000;

            table.Rows.Add(row5);

            var description5 = new GraphBrushDescription();
            description5.DataRow = row5;
            description5.Name = "Zahlungseingänge";

            graphBrushDescriptions.Add(description5);
            // The table now has five rows, and the list has gained five matching descriptions in
            // the same order.
            return table;
        }
    }
}
