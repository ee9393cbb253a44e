/*
 * Works out how much of an article summary's usable stock a position may reserve, stored as its
 * DisposedQuantity. Usable stock for a period is read from the in-memory ArticleSummary. Stock
 * already disposed comes from one batched SQL query per call, reduced to the peak total held at
 * once by positions whose working days overlap that period. Each position gets the smaller of what
 * it wants and what is left. CheckDispositionFiFo applies this in passes, earliest positions
 * first, with one position per summary in each pass; SetDisposableQuantityForPositions instead
 * adds up what earlier positions in the same call received.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Controller
{
    public static class DispositionController
    {
        public static void SetDisposableQuantityForPositions(DataCollection dataCollection, IEnumerable<Position> positions)
        {
            // Keyed by summary hashcode. It holds the total granted so far in this call to earlier
            // positions with the same summary.
            Dictionary<string, decimal> maxUsableQuantitiesDict = new Dictionary<string, decimal>();

            foreach (Position p in positions)
            {
                // Positions without a summary, or flagged to be ignored, keep their
                // DisposedQuantity unchanged.
                if (p.ArticleSummary != null && !p.IgnoreForDispo)
                {
                    if (!maxUsableQuantitiesDict.ContainsKey(p.ArticleSummary.Hashcode))
                    {
                        maxUsableQuantitiesDict.Add(p.ArticleSummary.Hashcode, decimal.Zero);
                    }
                                        
                    decimal currentMaxQuantity = maxUsableQuantitiesDict[p.ArticleSummary.Hashcode];
                    Search search = new Search(p.Hashcode, p.ArticleSummary.Hashcode, p.FirstWorkingDay, p.LastWorkingDay);
                    Dictionary<Search, decimal> usableQuantityDict = GetUsableSummaryQuantities(dataCollection, new List<Search> { search });
                    Dictionary<Search, decimal> disposedQuantityDict = GetDisposedSummaryQuantities(dataCollection, new List<Search> { search });

                    // If no entry matches, FirstOrDefault returns a default KeyValuePair, so the
                    // quantity becomes 0.
                    decimal availableQuantity = usableQuantityDict.FirstOrDefault(kvp => kvp.Key.PositionHashcode == p.Hashcode).Value;
                    // Usable stock is capped at 10000 before it is compared.
                    if (availableQuantity > 10000)
                    {
                        availableQuantity = 10000;
                    }

                    decimal orderedQuantity = p.ChargedAmount;
                    if (orderedQuantity < decimal.Zero)
                    {
                        orderedQuantity = decimal.Zero;
                    }

                    decimal usedQuantity = disposedQuantityDict.FirstOrDefault(kvp => kvp.Key.PositionHashcode == p.Hashcode).Value;
                    usedQuantity += currentMaxQuantity;

                    decimal additionalDisposedQuantity = Math.Min(orderedQuantity - p.OrderedQuantity, availableQuantity - usedQuantity);
                    
                    maxUsableQuantitiesDict[p.ArticleSummary.Hashcode] += additionalDisposedQuantity;
                    p.DisposedQuantity = additionalDisposedQuantity;
                }
            }
        }

        /// <summary>
        /// Works the same way as the batch method for a single position, but it adds back what this
        /// position already held instead of counting other positions in the same call.
        /// </summary>
        public static decimal GetDisposableQuantityForPosition(DataCollection dataCollection, Position p)
        {
            Search search = new Search(p.Hashcode, p.ArticleSummary?.Hashcode, p.FirstWorkingDay, p.LastWorkingDay);
            Dictionary<Search, decimal> availableQuantityDict = GetUsableSummaryQuantities(dataCollection, new List<Search> { search });
            Dictionary<Search, decimal> disposedQuantityDict = GetDisposedSummaryQuantities(dataCollection, new List<Search> { search });

            // Takes the DisposedQuantity from before unsaved edits when an old value is tracked;
            // otherwise it uses the current value.
            decimal originalDisposedQuantity = p.GetOldValue(nameof(p.DisposedQuantity)) != null ? (decimal)p.GetOldValue(nameof(p.DisposedQuantity)) : p.DisposedQuantity;

            decimal availableQuantity = availableQuantityDict.FirstOrDefault(kvp => kvp.Key.PositionHashcode == p.Hashcode).Value;
            if (availableQuantity > 10000)
            {
                availableQuantity = 10000;
            }

            decimal orderedQuantity = p.ChargedAmount;
            if (orderedQuantity < decimal.Zero)
            {
                orderedQuantity = decimal.Zero;
            }

            decimal usedQuantity = disposedQuantityDict.FirstOrDefault(kvp => kvp.Key.PositionHashcode == p.Hashcode).Value;

            // Example: the old value is 5, usable is 20, used is 18 and ChargedAmount is 10, so
            // the result is min(10, 5 + 20 - 18) = 7.
            decimal additionalDisposedQuantity = Math.Min(orderedQuantity, originalDisposedQuantity + availableQuantity - usedQuantity);

            return additionalDisposedQuantity;
        }

        public static Dictionary<Search, decimal> GetUsableSummaryQuantities(DataCollection dataCollection, IEnumerable<Search> input)
        {
            Dictionary<Search, decimal> dict = new Dictionary<Search, decimal>();

            foreach (Search search in input)
            {
                ArticleSummary summary = dataCollection.GetArticleSummary(search.SummaryHashcode);

                if (summary != null)
                {
                    // The summary's key dates are changed only when both dates are given. The
                    // shared summary object keeps these dates after the call, and CountUsable is
                    // read for that window.
                    if (search.Start.HasValue && search.End.HasValue)
                    {
                        summary.CountKeyDateStart = search.Start.Value;
                        summary.CountKeyDateEnd = search.End.Value;
                    }

                    // A Search equal to one already added makes Add throw.
                    dict.Add(search, summary.CountUsable);
                }
            }

            return dict;
        }

        public static Dictionary<Search, decimal> GetDisposedSummaryQuantities(DataCollection dataCollection, IEnumerable<Search> input)
        {
            Dictionary<Search, decimal> dict = new Dictionary<Search, decimal>();
            // The list is built once because its order has to match the order of the query's
            // result sets, which the reader walks through by index.
            List<Search> ordered = input.ToList();
            List<KeyValuePair<string, object>> parameters = new List<KeyValuePair<string, object>>();

            StringBuilder sb = new StringBuilder();
            foreach (Search search in ordered)
            {
                string dateString = string.Empty;
                // Parameter names use a running count, so each one is unique in the batch. For
                // example, a first search with dates gets @summaryHashcode0, @keyDateStart1 and
                // @keyDateEnd2, and the next search starts at @summaryHashcode3.
                string hashcodeParameter = "@summaryHashcode" + parameters.Count;
                parameters.Add(new KeyValuePair<string, object>(hashcodeParameter, search.SummaryHashcode ?? string.Empty));

                if (search.Start.HasValue && search.End.HasValue)
                {
                    string kdss = search.Start.Value.ToString("yyyy-MM-dd HH:mm:ss");
                    string kdse = search.End.Value.ToString("yyyy-MM-dd HH:mm:ss");

                    string startParameter = "@keyDateStart" + parameters.Count;
                    parameters.Add(new KeyValuePair<string, object>(startParameter, kdss));
                    string endParameter = "@keyDateEnd" + parameters.Count;
                    parameters.Add(new KeyValuePair<string, object>(endParameter, kdse));

                    // Matches positions whose working days overlap the window: either end of the
                    // position lies inside the window, or either end of the window lies inside the
                    // position.
                    dateString = string.Format("( pos.AnonymoussummaryArticleHashcode = {0} AND ( ( ( pos.FirstWorkingDay >= {1} AND pos.FirstWorkingDay <= {2} ) OR ( pos.LastWorkingDay >= {1} AND pos.LastWorkingDay <= {2} ) ) OR ( ( {1} >= pos.FirstWorkingDay AND {1} <= pos.LastWorkingDay ) OR ( {2} >= pos.FirstWorkingDay AND {2} <= pos.LastWorkingDay ) ) ) )", hashcodeParameter, startParameter, endParameter);
                }
                else
                {
                    dateString = string.Format("( pos.AnonymoussummaryArticleHashcode = {0} )", hashcodeParameter);
                }

                // One query per search is appended, so the batch returns one result set per
                // search, in the same order.
                sb.AppendLine(PositionQueryBuilder.Query("pos.DisposedQuantity as DisposedQuantity, pos.FirstWorkingDay, pos.LastWorkingDay", "p.ProcessVariation IN( 1, 2 )", dateString));
            }

            int counter = 0;

            dataCollection.Client.QueueDbCommand(sb.ToString(), delegate (IDbCommand command)
            {
                foreach (KeyValuePair<string, object> parameter in parameters)
                {
                    IDbDataParameter dbParameter = command.CreateParameter();
                    dbParameter.ParameterName = parameter.Key;
                    // Only null values turn into DBNull. The hashcode was already replaced by an
                    // empty string when it was null.
                    dbParameter.Value = parameter.Value ?? DBNull.Value;
                    command.Parameters.Add(dbParameter);
                }

                using (IDataReader reader = command.ExecuteReader())
                {
                    bool run = true;

                    // Reads one result set for each Search; the loop ends when NextResult returns
                    // false.
                    while (run)
                    {
                        // The counter pairs the current result set with the Search whose query
                        // produced it.
                        Search search = ordered[counter];

                        List<DispositionHelper> helpers = new List<DispositionHelper>();
                        while (reader.Read())
                        {
                            DispositionHelper helper = new DispositionHelper();

                            helper.DisposedQuantity = ReaderConversion.ToDecimal(reader, "DisposedQuantity");
                            helper.FirstWorkingDay = ReaderConversion.ToDateTime(reader, "FirstWorkingDay");
                            helper.LastWorkingDay = ReaderConversion.ToDateTime(reader, "LastWorkingDay");

                            helpers.Add(helper);
                        }

                        // The indexer is used here, so a repeated Search overwrites its entry
                        // instead of throwing.
                        dict[search] = CalculateMaxDisposedQuantity(helpers);

                        run = reader.NextResult();
                        counter++;
                    }
                }
            });

            return dict;
        }

        /// <summary>
        /// Returns the largest total DisposedQuantity held at the same moment by any of the rows,
        /// and 0 for null or empty input.
        /// </summary>
        private static decimal CalculateMaxDisposedQuantity(List<DispositionHelper> dispoHelpers)
        {
            decimal maxDispoQuantity = decimal.Zero;

            if (dispoHelpers != null && dispoHelpers.Count > 0)
            {
                // The highest overlapping sum is always reached at the start of some range, and
                // every start is among these checked dates. Ends are checked as well.
                List<DateTime> timelineChanges = new List<DateTime>();

                foreach (DispositionHelper h in dispoHelpers)
                {
                    timelineChanges.Add(h.FirstWorkingDay);
                    timelineChanges.Add(h.LastWorkingDay);
                }

                foreach (DateTime changes in timelineChanges)
                {
                    decimal dispoQuantity = decimal.Zero;

                    foreach (DispositionHelper h in dispoHelpers)
                    {
                        // Example: A runs from day 1 to day 10 with 3, B from day 5 to day 15 with
                        // 4, and C from day 12 to day 20 with 2. Day 5 gives 7 and day 12 gives 6,
                        // so the result is 7.
                        if (changes >= h.FirstWorkingDay && changes <= h.LastWorkingDay)
                        {
                            dispoQuantity += h.DisposedQuantity;
                        }
                    }

                    if (dispoQuantity > maxDispoQuantity)
                    {
                        maxDispoQuantity = dispoQuantity;
                    }
                }
            }

            return maxDispoQuantity;
        }

        /// <summary>
        /// A null process gives null positions, so nothing happens.
        /// </summary>
        public static void CheckDispositionFiFo(DataCollection dataCollection, Process process, Func<Position, decimal> wantedQuantityExtractor = null)
        {
            CheckDispositionFiFo(dataCollection, process, process?.Positions, wantedQuantityExtractor);
        }

        public static void CheckDispositionFiFo(DataCollection dataCollection, Process process, IEnumerable<Position> positions, Func<Position, decimal> wantedQuantityExtractor = null)
        {
            // Nothing happens unless FIFO disposition is switched on in the settings.
            if (dataCollection.IxriNoSettings.EnableDispositionFiFo && positions != null)
            {
                // The process goes to the storing processor before the first pass and again after
                // each pass. Each later pass therefore runs its database query after the earlier
                // pass's DisposedQuantity values have been handed over.
                StoringProcessor.HandleStorable(process);
                // Sorting by FirstWorkingDay means earlier positions are offered stock first.
                List<Position> positionsToCheck = positions.Where(p => p.ArticleSummary != null).OrderBy(p => p.FirstWorkingDay).ToList();

                while (positionsToCheck.Count > 0)
                {
                    List<Position> bulkPositions = new List<Position>();

                    // Each pass takes only the earliest remaining position for each summary.
                    // Example: A1 on day 1, B1 on day 2 and A2 on day 3 give the passes {A1, B1}
                    // and then {A2}.
                    foreach (Position position in positionsToCheck)
                    {
                        if (!bulkPositions.Any(bp => bp.ArticleSummary == position.ArticleSummary))
                        {
                            bulkPositions.Add(position);
                        }
                    }

                    TryAutoDispositionFiFoChunk(dataCollection, bulkPositions, wantedQuantityExtractor);
                    StoringProcessor.HandleStorable(process);

                    // Each pass removes at least one position, so the loop ends.
                    positionsToCheck.RemoveAll(p => bulkPositions.Contains(p));
                }
            }
        }

        private static void TryAutoDispositionFiFoChunk(DataCollection dataCollection, IEnumerable<Position> positionsToCheck, Func<Position, decimal> wantedQuantityExtractor = null)
        {
            if (wantedQuantityExtractor == null)
            {
                // By default a position wants its charged amount minus the quantity already
                // ordered.
                wantedQuantityExtractor = p => p.ChargedAmount - p.OrderedQuantity;
            }

            // Both dictionaries are built once per pass, and each entry is later looked up by
            // position hashcode.
            Dictionary<Search, decimal> availableQuantityDict = GetUsableSummaryQuantities(dataCollection, positionsToCheck.Select(p => new Search(p.Hashcode, p.ArticleSummary.Hashcode, p.FirstWorkingDay, p.LastWorkingDay)));
            Dictionary<Search, decimal> disposedQuantityDict = GetDisposedSummaryQuantities(dataCollection, positionsToCheck.Select(p => new Search(p.Hashcode, p.ArticleSummary.Hashcode, p.FirstWorkingDay, p.LastWorkingDay)));


            foreach (Position position in positionsToCheck)
            {
                decimal originalDisposedQuantity = position.DisposedQuantity;

                decimal availableQuantity = availableQuantityDict.FirstOrDefault(kvp => kvp.Key.PositionHashcode == position.Hashcode).Value;
                if (availableQuantity > 10000)
                {
                    availableQuantity = 10000;
                }

                decimal usedQuantity = disposedQuantityDict.FirstOrDefault(kvp => kvp.Key.PositionHashcode == position.Hashcode).Value;

                decimal wantedQuantity = wantedQuantityExtractor(position);
                // Example: wanted is 12, the current disposed is 4, usable is 30 and used is 25,
                // so the result is min(12, 4 + 30 - 25) = 9.
                position.DisposedQuantity = Math.Min(wantedQuantity, originalDisposedQuantity + availableQuantity - usedQuantity);

                // A result below zero, for example when used is larger than what is available, is
                // stored as 0.
                if (position.DisposedQuantity < decimal.Zero)
                {
                    position.DisposedQuantity = decimal.Zero;
                }
            }
        }
    }

    /// <summary>
    /// Holds one row from the disposed-quantity query: a position's working period and the quantity
    /// it has disposed.
    /// </summary>
    public class DispositionHelper
    {
        public System.DateTime FirstWorkingDay { get; set; }
        public System.DateTime LastWorkingDay { get; set; }
        public decimal DisposedQuantity { get; set; }
    }
}
