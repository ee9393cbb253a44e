/*
 * Builds the result for one delimitation month. An SQL query picks processes that have article
 * positions overlapping the selection window, their positions are loaded, and each position is
 * filed under every availability group its article summary lists. For each filed position,
 * CalculateDurationAndDelimitation counts its days inside the month. The private calculators then
 * derive the proportional net and the margins in a fixed order, because each one reads values the
 * previous step stored on the entry. Groups get a placeholder row when no position matched, are
 * filtered and sorted, and the month's margin is summed last over the finished groups.
 */
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxriNo.DataWarehouse.Models.Helper.FinancialDelimitation
{
    public static class FinancialDelimitationController
    {
        /// <summary>
        /// Data loading and availability groups come from DataCollection.CurrentInstance; the
        /// dataCollection argument is only stored on the result. The selection window is read from
        /// the helper after the year, month and collection have been set on it.
        /// </summary>
        public static FinancialDelimitationMonthResultHelper GetFinancialDelimitationMonthHelper(int delimitationYear, int delimitationMonth, DataCollection dataCollection)
        {
            var financialDelimitationMonthHelper = new FinancialDelimitationMonthResultHelper();
            financialDelimitationMonthHelper.DelimitationYear = delimitationYear;
            financialDelimitationMonthHelper.DelimitationMonth = delimitationMonth;
            financialDelimitationMonthHelper.DataCollection = dataCollection;

            // Here starts the selection
            var minValue = financialDelimitationMonthHelper.MinValueSelection;
            var maxValue = financialDelimitationMonthHelper.MaxValueSelection;

            // SQL returns only hashcodes. The process objects are taken from the in-memory
            // collection after EnsureLoaded, and the positions for all of them are loaded in a
            // single call.
            var selectedProcessHashcodesForPeriod = SelectProcessHashcodesForPeriod(minValue, maxValue);

            DataCollection.CurrentInstance.Processes.EnsureLoaded(selectedProcessHashcodesForPeriod);
            var processes = DataCollection.CurrentInstance.Processes.Where(p => selectedProcessHashcodesForPeriod.Contains(p.Hashcode)).ToList();

            Position.LoadPositionsForProcesses(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Client, processes);

            var positions = new List<Position>();
            // All positions of the selected processes are gathered here, not only those that
            // overlap the window; the day count and the factor filter below decide which of them
            // stay.
            foreach (var p in processes)
            {
                positions.AddRange(p.Positions);
            }

            //Hier endet die Selektion

            foreach (var avGroup in DataCollection.CurrentInstance.AvailabilityGroups.ToList())
            {
                var avGroupResultHelper = new FinancialDelimitationAvailabilityGroupResultHelper();
                avGroupResultHelper.FinancialDelimitationMonthResultHelper = financialDelimitationMonthHelper;
                avGroupResultHelper.AvailabilityGroup = avGroup;

                // A position whose article summary lists several availability groups becomes a
                // separate entry in each of those groups. Positions with no summary or no group
                // list are left out entirely.
                foreach (var pos in positions.Where(pos => pos.ArticleSummary != null && pos.ArticleSummary.AvailabilityGroups != null && pos.ArticleSummary.AvailabilityGroups.Contains(avGroup)).ToList())
                {
                    // Each entry gets its day count and clamped dates from
                    // CalculateDurationAndDelimitation, with MinValueSelection passed as the
                    // month; only its year and month are used there. The Value reads require both
                    // working days to be set.
                    var avEntryHelper = new FinancialDelimitationEntryHelper();
                    avEntryHelper.FinancialDelimitationAvailabilityGroupResultHelper = avGroupResultHelper;
                    avEntryHelper.Position = pos;
                    avEntryHelper.AmountDynamicUnit = pos.DynamicAmount;
                    (avEntryHelper.ProportionalFactor, avEntryHelper.FirstWorkingDayProportionally, avEntryHelper.LastWorkingDayProportionally) = CalculateDurationAndDelimitation(avEntryHelper.Position.FirstWorkingDay.Value, avEntryHelper.Position.LastWorkingDay.Value, financialDelimitationMonthHelper.MinValueSelection);

                    // True only when the last working day lies in the delimitation year and month.
                    // This flag decides whether the full purchasing price is subtracted in
                    // CalculateContributionMargeProportionally.
                    avEntryHelper.CostsFallinDelimitationMonth = avEntryHelper.Position?.LastWorkingDay?.Date.Year == delimitationYear && avEntryHelper.Position?.LastWorkingDay?.Date.Month == delimitationMonth;
                    if (!avEntryHelper.CostsFallinDelimitationMonth)
                    {
                        // The logged flag is always false at this point, since the line runs only
                        // in that case.
                        Console.WriteLine("Kosten fallen in den Abgrenzungsmonat: {0}; Letzter Tag der Position: {1}", avEntryHelper.CostsFallinDelimitationMonth, avEntryHelper.Position?.LastWorkingDay?.ToString("yyyy-MM-dd HH:mm"));
                    }

                    // Order matters here. ProportionalFactor and CostsFallinDelimitationMonth must
                    // already be set, and NetProportionally must be stored before the proportional
                    // margin reads it.
                    avEntryHelper.NetProportionally = CalculateNetProportionally(avEntryHelper);
                    avEntryHelper.ContributionMargeTotal = CalculateContributionMargeTotal(avEntryHelper);
                    avEntryHelper.ContributionMargeProportionally = CalculateContributionMargeProportionally(avEntryHelper);
                    avGroupResultHelper.FinancialDelimitationEntryHelpers.Add(avEntryHelper);
                }

                // The placeholder is added only when no position matched the group at all. It has
                // no Position, so its label becomes the translated NoEntryMessage and all its
                // amounts stay 0.
                if ((avGroupResultHelper.FinancialDelimitationEntryHelpers == null || avGroupResultHelper.FinancialDelimitationEntryHelpers.Count == 0))
                {
                    var dummyHelper = new FinancialDelimitationEntryHelper();
                    dummyHelper.IsPlaceholder = true;
                    dummyHelper.FinancialDelimitationAvailabilityGroupResultHelper = avGroupResultHelper;
                    avGroupResultHelper.FinancialDelimitationEntryHelpers.Add(dummyHelper);
                }

                // Ausfiltern: Proportional Faktor > 0
                avGroupResultHelper.FinancialDelimitationEntryHelpers = avGroupResultHelper.FinancialDelimitationEntryHelpers
                    .Where(h => h.IsPlaceholder || (!h.IsPlaceholder && h.ProportionalFactor > 0)).ToList();

                // Sort by article summary and days
                avGroupResultHelper.FinancialDelimitationEntryHelpers = avGroupResultHelper.FinancialDelimitationEntryHelpers.OrderBy(h => h.LabelArticleSummary)
                                                                                                                            .ThenBy(h => h.Position?.FirstWorkingDay)
                                                                                                                            .ThenBy(h => h.Position?.LastWorkingDay)
                                                                                                                            .ToList();

                // The group is stored after its entries were filtered to a positive factor
                // (placeholders kept) and sorted by the 12-character truncated label. Names that
                // share their first 10 characters tie on the label and are ordered by their
                // working days.
                financialDelimitationMonthHelper.FinancialDelimitationAvailabilityGroupResultHelpers.Add(avGroupResultHelper);
            }

            // Sort availability groups
            financialDelimitationMonthHelper.FinancialDelimitationAvailabilityGroupResultHelpers = financialDelimitationMonthHelper.FinancialDelimitationAvailabilityGroupResultHelpers.OrderBy(h => h.LabelHeadline).ToList();

            // This runs last because it sums the entries already stored in every group.
            financialDelimitationMonthHelper.ContributionMarge = CalculateContributionMargeDelimitation(financialDelimitationMonthHelper);
            return financialDelimitationMonthHelper;
        }

        /// <summary>
        /// Counts the days of a position that fall into the month of delimitationMonth, and returns
        /// them with the position's start and end clamped to that month. The window runs from the
        /// 1st of the month to the 1st of the next month, and the count is a difference of dates.
        /// For example, a position from the 20th to the 15th of the following month gives 12 days
        /// in a 31-day month. The corrections below run in order, and later ones can replace
        /// earlier results.
        /// </summary>
        public static Tuple<int, DateTime, DateTime> CalculateDurationAndDelimitation(DateTime positionStart, DateTime positionEnd, DateTime delimitationMonth)
        {
            // Definition des Abgrenzungsmonats
            DateTime monthStartDate = new DateTime(delimitationMonth.Year, delimitationMonth.Month, 1);
            // The end is the 1st of the following month, not the month's last day, so a returned
            // end date can lie in the next month.
            DateTime monthEndDate = monthStartDate.AddMonths(1);

            // Anpassung der Positionslaufzeit auf die Grenzen des Abgrenzungsmonats
            DateTime adjustedStartDate = positionStart < monthStartDate ? monthStartDate : positionStart;
            DateTime adjustedEndDate = positionEnd > monthEndDate ? monthEndDate : positionEnd;

            // Berechnung der Tage innerhalb des Abgrenzungsmonats
            int daysInDelimitation = (adjustedEndDate.Date - adjustedStartDate.Date).Days;

            // Wenn die Laufzeit vor dem Abgrenzungsmonat startet und nach dem Abgrenzungsmonat endet, muss der Tag des Endmonats abgezogen werden
            if (positionStart <= monthStartDate && positionEnd >= monthEndDate)
            {
                daysInDelimitation--;
                Console.WriteLine("A Es wurde ein Tag abgezogen. Laufzeit Start: {0}; Laufzeit Ende: {1}; Abgrenzung Start: {2}; Abgrenzung Ende: {3}",
                    positionStart.ToString("yyyy-MM-dd HH:mm"),
                    positionEnd.ToString("yyyy-MM-dd HH:mm"),
                    monthStartDate.ToString("yyyy-MM-dd HH:mm"),
                    monthEndDate.ToString("yyyy-MM-dd HH:mm"));
            }

            // Wenn das Ende der Laufzeit auf denselben Tag und Monat wie der Beginn des Abgrenzungsmonats fällt, wird ein Tag abgezogen
            if (positionEnd.Month == monthStartDate.Month && positionEnd.Day == monthStartDate.Day)
            {
                // Only month and day are compared, so this applies to a position ending on the 1st
                // of that calendar month in any year. For a position ending exactly at the window
                // start, the count goes from 0 to -1 and is clamped to 0 below.
                daysInDelimitation--;
                Console.WriteLine("B Es wurde ein Tag abgezogen. Laufzeit Start: {0}; Laufzeit Ende: {1}; Abgrenzung Start: {2}; Abgrenzung Ende: {3}",
                    positionStart.ToString("yyyy-MM-dd HH:mm"),
                    positionEnd.ToString("yyyy-MM-dd HH:mm"),
                    monthStartDate.ToString("yyyy-MM-dd HH:mm"),
                    monthEndDate.ToString("yyyy-MM-dd HH:mm"));
            }

            // Wenn der Start der Laufzeit den selben Tag wie das Ende des Abgrenzungsmonats hat, zB Laufzeit startet am 01.01. und Abgrenzung im Dezember läuft bis zum 01.01.
            // Dann sollte der Tag ausgeklammert werden, da die Kosten im Januar anfallen
            if (positionStart.Date == monthEndDate.Date)
            {
                // Unlike B, the year is compared as well. A position starting on the 1st of the month
                // after the window is counted one day less.
                daysInDelimitation--;
                Console.WriteLine("C Es wurde ein Tag abgezogen. Laufzeit Start: {0}; Laufzeit Ende: {1}; Abgrenzung Start: {2}; Abgrenzung Ende: {3}",
                    positionStart.ToString("yyyy-MM-dd HH:mm"),
                    positionEnd.ToString("yyyy-MM-dd HH:mm"),
                    monthStartDate.ToString("yyyy-MM-dd HH:mm"),
                    monthEndDate.ToString("yyyy-MM-dd HH:mm"));
            }

            // Wenn der Start- und Endtag identisch sind, muss auf jeden Fall 1 gesetzt werden.
            // Diese Überprüfung muss aber hier stehen, damit sie nach der Berechnung der Tage erfolgt
            // Der Monat muss natürlich im Datum des Beginns enthalten sein. Sonst bloß 0 setzen. Ansonsten wird der erste Tag eines Monats als Abgrenzung bei Positionen angezeigt die am 1.3. enden.
            if (positionStart.Date == positionEnd.Date && positionStart.Month == delimitationMonth.Month)
            {
                // A one-day position gives a date difference of 0, so it is set to 1 here. The
                // month test does not compare years.
                daysInDelimitation = 1;
                Console.WriteLine("D Der Tag wurde auf 1 gesetzt, da Starttag und Endtag identisch sind. Laufzeit Start: {0}; Laufzeit Ende: {1}; Abgrenzung Start: {2}; Abgrenzung Ende: {3}",
                    positionStart.ToString("yyyy-MM-dd HH:mm"),
                    positionEnd.ToString("yyyy-MM-dd HH:mm"),
                    monthStartDate.ToString("yyyy-MM-dd HH:mm"),
                    monthEndDate.ToString("yyyy-MM-dd HH:mm"));
            }

            // Falls die ganze Periode abgedeckt ist, werden ihr alle Tage des Abgrenzungsmonats zugewiesen
            if (adjustedStartDate.Date == monthStartDate.Date && (adjustedEndDate.Date == monthEndDate.Date))
            {
                // This runs after the other corrections and replaces their result. A fully covered
                // month therefore counts its full length, for example 31 for January and 28 or 29
                // for February.
                daysInDelimitation = (monthEndDate - monthStartDate).Days;
                Console.WriteLine("E Die Laufzeit erfüllt die volle Abgrenzungszeit. Daher werden alle Tage des Monats angesetzt. Laufzeit Start: {0}; Laufzeit Ende: {1}; Abgrenzung Start: {2}; Abgrenzung Ende: {3}",
                    positionStart.ToString("yyyy-MM-dd HH:mm"),
                    positionEnd.ToString("yyyy-MM-dd HH:mm"),
                    monthStartDate.ToString("yyyy-MM-dd HH:mm"),
                    monthEndDate.ToString("yyyy-MM-dd HH:mm"));
            }

            // A position ending 12 days before the month start clamps its start to the 1st, giving
            // -12, which becomes 0 here. Its entry is then removed by the factor filter.
            daysInDelimitation = Math.Max(daysInDelimitation, 0); // Stelle sicher, dass die Anzahl der Tage nicht negativ ist

            // Return days in delimitation + adjusted Dates
            return System.Tuple.Create(daysInDelimitation, adjustedStartDate, adjustedEndDate);
        }

        /// <summary>
        /// Spreads the position's total net evenly over TotalDays and takes the share for
        /// ProportionalFactor days. For example, 300 over 10 days with 4 days in the month gives
        /// 120. The result is 0 when the position is missing, TotalDays is not positive, or
        /// DayFactor is null or not positive; DayFactor only gates the calculation.
        /// </summary>
        private static decimal CalculateNetProportionally(FinancialDelimitationEntryHelper helper)
        {
            decimal result = 0;
            var totalNet = helper.Position?.TotalNet;
            var dayFactor = helper.Position?.DayFactor;
            var totalDays = helper.TotalDays;
            decimal? proportionalFactor = helper.ProportionalFactor;

            // Es entstehen negative Abgrenzungsmonate, bei Teillieferungen, Rechnungen, etct. wenn der Tag der Position berücksichtigt wird
            // Außerdem wird ein Tag abgezogen, wenn das Positionsdatum am selben Tag liegt, wie das Abgrenzungsdatum (der Monat muss aber auch übereinstimmen)
            // Addenum: Wurde geändert, sobald Positionsdatum und Abgrenzung identisch sind, auf 1 gesetzt wird.
            if (totalNet.HasValue && totalDays > 0D && proportionalFactor.HasValue)
            {
                if (dayFactor > 0m)
                {
                    result = ((totalNet.Value / (decimal)totalDays) * proportionalFactor.Value);
                }
            }

            if (result == 0)
            {
                Console.WriteLine($"Value is zero. Total net: {totalNet}; Total days: {totalDays}; Factor: {dayFactor}; Proportional factor: {proportionalFactor}");
            }

            return result;
        }

        /// <summary>
        /// Margin over the whole position: full net minus full purchasing price, each of which is 0
        /// when the entry has no position.
        /// </summary>
        private static decimal CalculateContributionMargeTotal(FinancialDelimitationEntryHelper helper)
        {
            return helper.NetTotal - helper.PurchasingPriceTotal;
        }

        /// <summary>
        /// The purchasing price is subtracted in full, not proportionally, and only in the month
        /// where the last working day falls. In other months the margin is the proportional net
        /// alone. For example, a net share of 120 with a purchasing price of 50 gives 70 in the
        /// final month and 120 before it.
        /// </summary>
        private static decimal CalculateContributionMargeProportionally(FinancialDelimitationEntryHelper helper)
        {
            var effectiveContributionMarge = 0m;
            if (helper.CostsFallinDelimitationMonth)
            {
                effectiveContributionMarge = helper.NetProportionally - helper.PurchasingPriceTotal;
            }
            else
            {
                effectiveContributionMarge = helper.NetProportionally;
            }
            return effectiveContributionMarge;
        }

        /// <summary>
        /// Sums the proportional margin of every entry in every group. Placeholders add 0, and a
        /// position listed in several groups adds its margin once per group.
        /// </summary>
        private static decimal CalculateContributionMargeDelimitation(FinancialDelimitationMonthResultHelper monthHelper)
        {
            var entryHelpers = new List<FinancialDelimitationEntryHelper>();
            foreach (var avgHelper in monthHelper.FinancialDelimitationAvailabilityGroupResultHelpers)
            {
                entryHelpers.AddRange(avgHelper.FinancialDelimitationEntryHelpers);
            }

            // We need the sum of the net proportionally minus purchasing price, because these numbers represent the displayed state.

            return entryHelpers.Sum(eh => eh.ContributionMargeProportionally);

        }

        /// <summary>
        /// Returns hashcodes of non-deleted, non-cancelled processes of variation 2 that have a
        /// non-deleted article position (type 0) with both working days set. That position must
        /// start inside the window, end inside it, or span it, with both bounds inclusive. The list
        /// is empty when nothing matches.
        /// </summary>
        private static List<string> SelectProcessHashcodesForPeriod(DateTime minValue, DateTime maxValue)
        {
            var processHashcodes = new List<string>();

            var q = @"
            SELECT DISTINCT p.Hashcode AS ProcessHashcode, p.ProcessType, p.Identifier
            FROM positions pos 

            LEFT JOIN processes p 
            ON p.Hashcode = pos.ProcessHashcode

            WHERE 1=1
			
            AND pos.Deleted = 0
            AND p.Deleted = 0
            -- Archivierte Vorgänge wollen wir weiterhin anzeigen, da sie Reporting-relevant sind!
            AND p.IsCancelled = 0

            AND p.ProcessVariation IN( 2 ) -- Nur Aufträge
            AND pos.PositionType = 0 -- Artikelpositionen
            
            AND pos.FirstWorkingDay IS NOT NULL
            AND pos.LastWorkingDay IS NOT NULL

            AND ( ( pos.FirstWorkingDay >= @start AND pos.FirstWorkingDay <= @end ) OR ( pos.LastWorkingDay >= @start AND pos.LastWorkingDay <= @end ) OR ( pos.FirstWorkingDay <= @start AND pos.LastWorkingDay >= @end ) )
            ;
            ";

            // The using blocks dispose the connection, command and reader even when reading
            // throws.
            using (var connection = DataCollection.CurrentInstance.Client.CreateOpenConnection())
            {
                using (var command = DataCollection.CurrentInstance.Client.CreateCommand(q, connection))
                {
                    // The window bounds are passed as parameters, not formatted into the query
                    // text.
                    command.Parameters.Add(DataCollection.CurrentInstance.Client.CreateParameter("@start", minValue));
                    command.Parameters.Add(DataCollection.CurrentInstance.Client.CreateParameter("@end", maxValue));

                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            processHashcodes.Add(reader.ToString("ProcessHashcode"));
                        }
                    }
                }
            }

            return processHashcodes;
        }
    }
}
