/*
 * Static helpers for positions, the line items of a process, and for the subgroups that order
 * them. They spread a container's net total over its priced children, copy article-summary data
 * onto a position, build, reorder and renumber subgroup trees linked by parent hashcodes, and
 * create auxiliary text, subtotal, line and page-break positions. Other helpers walk parent,
 * reference, alternative and planning links through hashcode indexes and node networks, or read
 * and write document comments through queued database commands. Several methods rely on the shared
 * `DataCollection.CurrentInstance`, and the creators of translated positions switch
 * `TranslationController.CurrentUILanguage` for each language and then restore it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Text;
using IxriNo.DataWarehouse.Controller.Export;
using IxriNo.DataWarehouse.Controller.NodeNetwork;
using IxriNo.DataWarehouse.Controller.Rtf.Export;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Translation;
using IxriNo.Core.Storing.Controller;

namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>
    /// The class is static because `GetConnectedPositions` and `GetTopPosition` are extension
    /// methods, which C# only allows in a non-nested static class.
    /// </summary>
    public static class PositionController
    {

        //Does not work if several persons are used with different ingoing_result
        public static void CalculateTotalNetIncomeValue(IEnumerable<Models.Storable.Position> positions)
        {
            // Starts as a copy of every input position. Each position that gets a value in the
            // container passes is removed from it, so whatever is left at the end keeps its own
            // TotalNet.
            List<Position> ppsList = new List<Position>(positions);
            // `ToDictionary` throws on a duplicate key, so every input position needs its own
            // Hashcode. It is only used by the loop condition, to test whether a parent key is a
            // known position.
            Dictionary<string, Position> positionDictionary = positions.ToDictionary(p => p.Hashcode);
            // Groups each child under its direct parent's hashcode. Positions without a parent are
            // left out, so every key is non-empty. The values are mutable lists so the loop below
            // can move children upward.
            Dictionary<string, List<Position>> positionContainerLookup = positions.Where(p => !String.IsNullOrEmpty(p.ParentPositionHashcode)).ToLookup(p => p.ParentPositionHashcode).ToDictionary(il => il.Key, il => il.ToList());

            //works with parent childs
            while (positionContainerLookup.Any(kvp => positionDictionary.ContainsKey(kvp.Key) && !String.IsNullOrEmpty(positionDictionary[kvp.Key].ParentPositionHashcode) && kvp.Value.Count > 0))
            {
                // Each pass appends the children of a nested container to its own parent's list
                // and empties its own list. The loop repeats until no known position that has a
                // parent still holds children. Example: A holds B and B holds C, giving {A:[B],
                // B:[C]}. B has parent A, so C moves up and the result is {A:[B,C], B:[]}.
                foreach (var lookup in positionContainerLookup)
                {
                    if (!String.IsNullOrEmpty(lookup.Key))
                    {
                        // Linear search. A key whose hashcode is not among the input positions
                        // gives null and is skipped.
                        Position parentPositionInContainerLookup = positions.FirstOrDefault(p => p.Hashcode == lookup.Key);
                        if (parentPositionInContainerLookup != null)
                        {
                            var containerChildList = lookup.Value;
                            // Only children of containers that are nested in another container are
                            // moved. Lists under top-level containers stay where they are and
                            // collect what is moved up.
                            if (!String.IsNullOrEmpty(parentPositionInContainerLookup.ParentPositionHashcode))
                            {
                                // This key always exists. The parent has a non-empty
                                // ParentPositionHashcode, so it was itself grouped under that key
                                // when the lookup was built.
                                positionContainerLookup[parentPositionInContainerLookup.ParentPositionHashcode].AddRange(containerChildList);
                                // Emptying the moved list is what eventually makes the loop
                                // condition false for this key.
                                containerChildList.Clear();
                            }
                        }
                    }
                }
            }

            //works with container parent
            foreach (var lookup in positionContainerLookup)
            {
                // After flattening, only containers without a parent of their own still hold
                // children. Their lists now include grandchildren and every deeper descendant.
                if (!String.IsNullOrEmpty(lookup.Key) && lookup.Value.Count > 0)
                {
                    var parentPositionInContainerLookup = positions.FirstOrDefault(p => p.Hashcode == lookup.Key);
                    if (parentPositionInContainerLookup != null)
                    {
                        var containerChildList = lookup.Value;
                        //Calculate ITNV of Childs
                        Dictionary<Position, decimal> positionPrices = new Dictionary<Position, decimal>();
                        // Gives each child a weight: its article price times its charged amount
                        // times its day factor. The parent's total is spread by these weights.
                        foreach (var position in containerChildList)
                        {
                            // Children with no ArticleSummary get no weight and stay in ppsList,
                            // so they keep their own TotalNet. Children that are containers
                            // themselves are also skipped here; they are zeroed further down.
                            if (position.ArticleSummary != null && !positionContainerLookup.ContainsKey(position.Hashcode))
                            {
                                // The price depends on the child's process date, calculation base,
                                // price group, the process's person and client, and the charged
                                // amount, so `position.Process` must be set.
                                Models.Price price = position.ArticleSummary.GetPrice(position.Process.Date, position.CalculationBase, position.PriceGroup, position.Process.Person, position.Process.Client, position.ChargedAmount);
                                // The `(int)` cast drops the fraction of ChargedAmount, so 2.5
                                // counts as 2. Example: price 10, amount 3, day factor 2 gives a
                                // weight of 60.
                                positionPrices.Add(position, price.Value * (int)position.ChargedAmount * position.DayFactor);
                            }
                        }
                        // Total weight of the priced children. It is the denominator of every
                        // share below.
                        var sum = positionPrices.Sum(kvp => kvp.Value);
                        // The amount to distribute is the container's own TotalNet.
                        var totalNetParent = parentPositionInContainerLookup.TotalNet;
                        // Number of children that received a weight. It is used for the equal
                        // split when all weights add up to zero.
                        var artChildCount = containerChildList.Count(p => positionPrices.ContainsKey(p));
                        foreach (var position in containerChildList)
                        {
                            if (positionPrices.ContainsKey((position)))
                            {
                                // Proportional share, rounded to 5 decimals. Example: parent
                                // TotalNet 100 with weights 30 and 10 (sum 40) gives 75 and 25. If
                                // the weights sum to 0, two priced children get 100 / 2 = 50 each.
                                if (sum > 0)
                                    position.TotalNetIncomeValue = Math.Round(totalNetParent * positionPrices[position] / sum, 5);
                                else if (artChildCount > 0)
                                    position.TotalNetIncomeValue = Math.Round(totalNetParent / artChildCount, 5);
                                else
                                    position.TotalNetIncomeValue = 0;
                                // Removed so the final loop does not overwrite the share with the
                                // child's own TotalNet.
                                ppsList.Remove(position);
                            }
                        }
                    }
                }
            }

            // Every position that appears as a key of the lookup has had children, nested
            // containers included. Its value now lives in its descendants, so its own income value
            // is set to 0. This also applies when none of its children had a summary.
            foreach (var position in positions.Where(p => positionContainerLookup.Select(kvp => kvp.Key).Contains(p.Hashcode)))
            {
                position.TotalNetIncomeValue = 0;
                ppsList.Remove(position);
            }

            // The rest are positions outside any container and children without an article
            // summary. Each simply takes its own TotalNet.
            foreach (var item in ppsList)
            {
                item.TotalNetIncomeValue = item.TotalNet;
            }
        }

        /// <summary>
        /// Uses the current DataCollection and the position's own ArticleSummary. If that summary
        /// is null, the other overload does nothing.
        /// </summary>
        public static void CopySummaryDataToPosition(Position position, bool includePositionVisibility = true, bool includePrices = false, bool overrideDayFactorType = true)
        {
            CopySummaryDataToPosition(DataCollection.CurrentInstance, position.ArticleSummary, position, includePositionVisibility, includePrices, overrideDayFactorType);
        }

        /// <summary>
        /// Overwrites the position's article-derived fields with the summary's. The flags decide
        /// whether visibility flags, prices and the day-factor type are copied too. Nothing happens
        /// when either the position or the summary is null.
        /// </summary>
        public static void CopySummaryDataToPosition(DataCollection dataCollection, ArticleSummary summary, Position position, bool includePositionVisibility = true, bool includePrices = false, bool overrideDayFactorType = true)
        {

            if (position != null && summary != null)
            {

                // Remove the position articles whose article belongs to another summary
                var positionArticlesToDelete = position.Articles.Where(pa => pa.Article?.SummaryHashcode != summary.Hashcode);
                // The query is run by `Delete`. A position article whose Article is null also
                // matches, because null differs from the summary's hashcode as long as that
                // hashcode is set.
                dataCollection.GenericStorableController.Delete(positionArticlesToDelete, null);

                // Translations are copied first. The plain fields below then take the summary's
                // values directly.
                TranslationController.CopyTranslations(summary, position);
                position.Name = summary.Name;
                position.Info = summary.Info;
                position.Info2 = summary.Info2;
                position.Info3 = summary.Info3;

                position.FormattedName = summary.FormattedName;
                position.FormattedInfo = summary.FormattedInfo;
                position.FormattedInfo2 = summary.FormattedInfo2;
                position.FormattedInfo3 = summary.FormattedInfo3;

                position.Manufacturer = summary.Manufacturer;
                position.ManufacturerName = summary.ManufacturerName;
                position.Unit = summary.Unit;
                position.SecondaryUnit = summary.SecondaryUnit;
                position.SecondaryUnitExchangeFactor = summary.SecondaryUnitExchangeFactor;
                position.UseTransportInsurance = summary.UseTransportInsurance;
                position.Taric = summary.Taric;
                position.CountryOfOrigin = summary.CountryOfOrigin;

                // Turned off by callers that must keep the visibility and charging flags already
                // set on the position.
                if (includePositionVisibility)
                {
                    position.IsCharged = summary.IsCharged;
                    position.ShowPrices = summary.ShowPrices;
                    position.ShowOnPacklist = summary.ShowOnPacklist;
                    position.IgnoreForDispo = summary.IgnoreForDispo;
                    position.IgnoreForDelivery = summary.IgnoreForDelivery;
                    position.OptionalPosition = summary.IsOptionalPosition;
                }

                // Volumes and weights are copied as the summary's totals, together with the flags
                // that tell whether to ignore them.
                position.IgnoreVolumes = summary.IgnoreDimensions;
                position.GrossVolume = summary.TotalGrossVolume;
                position.NetVolume = summary.TotalNetVolume;

                position.IgnoreWeights = summary.IgnoreWeights;
                position.GrossWeight = summary.TotalGrossWeight;
                position.NetWeight = summary.TotalNetWeight;

                // For Mass Articles the item key should be cleaned to avoid confusion with multiple barcodes/itemkeys in one mass article
                if (summary.ManagementType == ArticleManagementType.MassArticle && string.IsNullOrEmpty(summary.GetBarcode()))
                {
                    // Only this branch turns a missing barcode into an empty string. Other
                    // articles take whatever GetBarcode returns.
                    position.ArticleNumber = string.Empty;
                }
                else
                {
                    position.ArticleNumber = summary.GetBarcode();
                }

                position.CostCenter = summary.CostCenter;
                position.CounterCostCenter = summary.CounterCostCenter;

                // With a national income account on the summary, the account is resolved for the
                // process's person, so `position.Process` must be non-null here. The tax is set
                // before the account is assigned.
                if (summary.NationalIncomeAccount != null)
                {
                    var account = ProcessController.GetIncomeAccountFromArticle(dataCollection, position.Process.Person, summary);
                    position.IsAccountFromArticle = true;
                    position.SetTax(account.Tax);
                    position.SetAccount(account);
                }
                else
                {
                    // Marks that the account was not taken from the article, so it stays whatever
                    // was set elsewhere.
                    position.IsAccountFromArticle = false;
                }

                // Daily articles get the time-based calculation base and all others the
                // amount-based one. The price lookup below uses this value, so it must be set
                // first.
                if (summary.DefaultDaily)
                {
                    position.CalculationBase = CalculationBase.GetCalculationBase(dataCollection.Configuration, CalculationBase.CalculationBaseIndex.Time);
                }
                else
                {
                    position.CalculationBase = CalculationBase.GetCalculationBase(dataCollection.Configuration, CalculationBase.CalculationBaseIndex.Amount);
                }

                if (overrideDayFactorType)
                {
                    // A quantity of 1 is passed by ref only because the signature requires it. Its
                    // value after the call is ignored.
                    var pseudoQuantity = 1.00M;
                    var factorType = PositionDayFactorType.GetDayFactorType(summary, ref pseudoQuantity);
                    position.DayFactorType = factorType;
                }

                position.IsGeneralKickbackable = summary.IsGeneralKickbackable;

                // Prices are copied only on request and only when the position has a price group.
                // Like the account branch, this needs `position.Process` for its date and person.
                if (summary != null && position.PriceGroup != null && includePrices)
                {
                    // Only the skonto flag from the out values is stored on the position.
                    var singlePrice = ArticleController.GetPriceForPriceGroup(dataCollection.Configuration, summary, position.PriceGroup, position.CalculationBase, position.PricePresentation, position.Tax, position.Process.Date, position.Process.Person, position.Process?.Client, position.ChargedAmount, out bool hasGlobalDiscount, out bool hasSkonto, out decimal subGroupDiscount);
                    position.SinglePrice = singlePrice;
                    position.Skonto = hasSkonto;

                    // The normalized average purchasing price and the quantity flag are copied
                    // only together with the prices.
                    position.PurchasingPriceNormalized = summary.AveragePurchasingPriceNormalized;
                    position.PurchaseQuantityEqualsSalesQuantity = summary.PurchaseQuantityEqualsSalesQuantity;
                }

                // The per-column visibility settings are always copied, whatever
                // includePositionVisibility says.
                position.DayFactorArticleVisibility = summary.DayFactorVisibility;
                position.DiscountArticleVisibility = summary.DiscountVisibility;
                position.ChargedAmountArticleVisibility = summary.ChargedAmountVisibility;
                position.SinglePriceArticleVisibility = summary.SinglePriceVisibility;
                position.TotalNetArticleVisibility = summary.TotalNetVisibility;
            }
        }


        /// <summary>
        /// Records a history entry that the positions of a process were synced from their source
        /// articles. Nothing is written for a null process, and any exception is logged instead of
        /// thrown.
        /// </summary>
        public static void WriteSyncPositionFromSourceArticleHistroy(DataCollection dataCollection, string customText, Models.Storable.Process process, List<Position> positions = null)
        {
            try
            {
                if (process != null)
                {
                    StringBuilder sbPositionNames = new StringBuilder();
                    sbPositionNames.AppendLine("Positions: ");
                    // A null list, or one as long as the process's position list, is written as
                    // "All". The items themselves are not compared.
                    if (positions == null || positions.Count == process.Positions.Count)
                    {
                        sbPositionNames.AppendLine("All");
                    }
                    else
                    {
                        foreach (var item in positions)
                        {
                            sbPositionNames.AppendLine(item.Name);
                        }
                    }
                    // Both sides of the entry are the process itself. The readable texts are
                    // supplied through the override names below.
                    History history = HistoryHandlerController.PrepareHistory(dataCollection, "SYNC_POSITION_FROM_SOURCE_ARTICLE"
                                                   , HistoryParticipatorType.Process, process
                                                   , HistoryParticipatorType.Process, process);

                    history.Source.OverrideName = process.EventName + " - " + process.Identifier + " | " + customText;
                    // AppendLine ends every entry with a newline, so the final "\r\n" is removed
                    // by trimming '\n' and then '\r'. Example: "Positions: \r\nAll\r\n" becomes
                    // "Positions: \r\nAll".
                    history.Target.OverrideName = sbPositionNames.ToString().Trim('\n').Trim('\r');

                    HistoryHandlerController.AddHistory(dataCollection, history);
                }
            }
            catch (Exception oEx)
            {
                // Any failure, including one in PrepareHistory or AddHistory, ends here, so
                // callers never see an exception from this method.
                oEx.Log();
            }
        }

        /// <summary>
        /// Counts only the positions whose PositionSubGroup is this group, so positions in child
        /// groups are not added to their parents. Each group scans the whole position sequence
        /// once.
        /// </summary>
        public static void CalculatePositionCountForSubGroups(IEnumerable<PositionSubGroup> positionSubGroups, IEnumerable<Position> positions)
        {
            foreach (var subGroup in positionSubGroups)
            {
                subGroup.PositionCount = positions.Count(p => p.PositionSubGroup == subGroup);
            }
        }

        /// <summary>
        /// Without a group list it returns just the group's name, or null for a null group.
        /// Otherwise `string.Join` calls ToString on each group on the root-first path, so the text
        /// depends on that override.
        /// </summary>
        public static string GetPositionSubGroupPath(PositionSubGroup group, List<PositionSubGroup> groups, string separator = " -> ")
        {
            if (groups == null)
            {
                return group?.Name;
            }
            else
            {
                var groupObjects = PositionController.GetPositionSubGroupPathObjects(group, groups.Cast<SubGroupBase>().ToList());
                return string.Join(separator, groupObjects);
            }
        }

        /// <summary>
        /// Builds the chain from the root group down to the given group by following parent
        /// hashcodes upward through the list.
        /// </summary>
        public static List<SubGroupBase> GetPositionSubGroupPathObjects(SubGroupBase group, List<SubGroupBase> groups)
        {
            List<SubGroupBase> path = new List<SubGroupBase>();
            // Both missing gives an empty path. A group without a list gives a path of just that
            // group. A list without a group gives an empty path.
            if (group == null && groups == null)
            {
                return path;
            }
            else if (group != null && groups == null)
            {
                path.Add(group);
                return path;
            }
            else if (group == null && groups != null)
            {
                return path;
            }

            var currentGroup = group;
            path.Add(group);
            // The climb stops at a group with an empty parent hashcode, or at one whose parent is
            // not in the list. In that second case the path starts at the last group found.
            while (currentGroup != null && !string.IsNullOrEmpty(currentGroup.ParentPositionSubGroupHashcode))
            {
                var parentGroup = groups.FirstOrDefault(g => g.Hashcode == currentGroup.ParentPositionSubGroupHashcode);
                // A group that names itself as parent ends the climb instead of adding itself
                // again.
                if (parentGroup == currentGroup)
                {
                    parentGroup = null;
                }
                if (parentGroup != null)
                {
                    path.Add(parentGroup);
                }
                currentGroup = parentGroup;
            }

            // The groups were collected child first. Example: C with parent B with parent A is
            // collected as [C, B, A] and returned as [A, B, C].
            path.Reverse();
            return path;
        }

        /// <summary>
        /// Direct children are groups whose parent hashcode equals the parent's Hashcode, so
        /// `parent` must not be null. In recursive mode all direct children come first, followed by
        /// each child's descendants in turn.
        /// </summary>
        public static List<PositionSubGroup> GetPositionSubGroupChildren(List<PositionSubGroup> positionSubGroups, PositionSubGroup parent, bool recursive)
        {
            List<PositionSubGroup> children = positionSubGroups.Where(psg => psg.ParentPositionSubGroupHashcode == parent.Hashcode).ToList();
            if (!recursive)
            {
                return children;
            }

            List<PositionSubGroup> result = new List<PositionSubGroup>();
            result.AddRange(children);
            foreach (var group in children)
            {
                // Recurses depth-first. AddUniqueRange keeps a group out of the result when it is
                // already there.
                result.AddUniqueRange(GetPositionSubGroupChildren(positionSubGroups, group, true));
            }
            return result;
        }

        /// <summary>
        /// Level 0 is the root of the group's path. Example: for path [A, B, C], level 1 gives B,
        /// and level 3 gives null because the path is too short.
        /// </summary>
        public static PositionSubGroup GetSubGroupAtHierarchyLevel(List<PositionSubGroup> positionSubGroups, PositionSubGroup group, int level)
        {
            var groupObjects = GetPositionSubGroupPathObjects(group, positionSubGroups.Cast<SubGroupBase>().ToList());
            return groupObjects.Count > level ? groupObjects[level] as PositionSubGroup : null;
        }

        /// <summary>
        /// Columns whose binding starts with "SubGroupHierarchyLevel" are kept only if the number
        /// in the last two characters of the binding is at most `deepness`. All other columns are
        /// always kept. Example with deepness 2: a binding ending in 02 stays and one ending in 03
        /// is dropped.
        /// </summary>
        public static List<GridColumnRepresentative> FilterDataGridColumnsForPositionSubGroupHierarchyDeepness(List<GridColumnRepresentative> dataGridColumns, int deepness)
        {
            List<GridColumnRepresentative> filtered = new List<GridColumnRepresentative>();
            foreach (var col in dataGridColumns)
            {
                if (!col.Binding.StartsWith("SubGroupHierarchyLevel") || col.Binding.Substring(col.Binding.Length - 2, 2).ToInt() <= deepness)
                {
                    filtered.Add(col);
                }
            }
            return filtered;
        }

        /// <summary>
        /// Queues one database command for each position that has a file path. Each command writes
        /// the matching document's comment into that position's FileSystemOfferComment.
        /// </summary>
        public static void LoadDocumentCommentsForPositions(DataCollection dataCollection, List<Position> positions)
        {
            foreach (var pos in positions)
            {
                if (!string.IsNullOrEmpty(pos.FileSystemOfferPath))
                {
                    // Since C# 5 the foreach variable is new in each iteration, so every queued
                    // callback reads and fills its own position.
                    dataCollection.Client.QueueDbCommand(string.Empty, (command) => {
                        StringBuilder sb = new StringBuilder();
                        sb.AppendLine("SELECT Commentary");
                        sb.AppendLine("FROM documents");
                        // `Limit 0,1` returns at most one row. If no document matches, the
                        // position's comment is left as it was.
                        sb.AppendLine("WHERE FilePath = @path Limit 0,1");

                        command.CommandText = sb.ToString();
                        command.Parameters.Add(dataCollection.Client.CreateParameter("@path", pos.FileSystemOfferPath));

                        using (IDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                pos.FileSystemOfferComment = ReaderConversion.ToString(reader, "Commentary");
                            }
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Writes the position's comment back to every documents row with that file path. A
        /// position without a path is skipped.
        /// </summary>
        public static void UpdateDocumentCommentForPosition(DataCollection dataCollection, Position position)
        {
            if (!string.IsNullOrEmpty(position.FileSystemOfferPath))
            {
                dataCollection.Client.QueueDbCommand(string.Empty, (command) => {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine("UPDATE documents");
                    sb.AppendLine("SET Commentary = @commentary");
                    sb.AppendLine("WHERE FilePath = @path");

                    command.CommandText = sb.ToString();
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@commentary", position.FileSystemOfferComment));
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@path", position.FileSystemOfferPath));

                    command.ExecuteNonQuery();
                });
            }
        }

        public static void UpdatePositionDeliveryDate(Position position, int deliveryTime = 0)
        {
            if (DataCollection.CurrentInstance.IxriNoSettings.WriteDeliveryDateWithSupplyArticleDeliveryTime)
            {
                // Uses the local current time plus the given number of days. With the default of 0
                // this is simply now. Nothing changes unless the setting is enabled.
                position.DeliveryDate = DateTime.Now.AddDays(deliveryTime);
                // Marked as changed before being handed to StoringProcessor so the new date is
                // stored.
                position.HasChanged = true;
                StoringProcessor.HandleStorable(position);
            }
        }

        /// <summary>
        /// Siblings are groups with the same parent hashcode. Two root groups also count as
        /// siblings when one parent hashcode is null and the other is empty, since `==` alone would
        /// not match them.
        /// </summary>
        public static void MoveSubGroupUp(List<SubGroupTemplateSubGroup> positionSubGroups, SubGroupTemplateSubGroup group)
        {
            var upperSiblings = positionSubGroups.Where(psg => (psg.ParentPositionSubGroupHashcode == group.ParentPositionSubGroupHashcode || (string.IsNullOrEmpty(psg.ParentPositionSubGroupHashcode) && string.IsNullOrEmpty(group.ParentPositionSubGroupHashcode))) && psg.Order < group.Order);
            // The nearest group above is the sibling with the largest Order that is still below
            // this group's. Example: with orders 1, 3 and 5, the group at 5 swaps with the one at
            // 3. If two siblings share that Order, the first in list order is used.
            var closestUpperSibling = upperSiblings.FirstOrDefault(sib => sib.Order == upperSiblings.Max(psg => psg.Order));
            if (closestUpperSibling != null)
            {
                PositionController.SwitchOrder(closestUpperSibling, group);
            }
        }

        /// <summary>
        /// Same rule as the template overload, applied to position subgroups. Nothing happens when
        /// the group is already the first among its siblings.
        /// </summary>
        public static void MoveSubGroupUp(List<PositionSubGroup> positionSubGroups, PositionSubGroup group)
        {
            var upperSiblings = positionSubGroups.Where(psg => (psg.ParentPositionSubGroupHashcode == group.ParentPositionSubGroupHashcode || (string.IsNullOrEmpty(psg.ParentPositionSubGroupHashcode) && string.IsNullOrEmpty(group.ParentPositionSubGroupHashcode))) && psg.Order < group.Order);
            var closestUpperSibling = upperSiblings.FirstOrDefault(sib => sib.Order == upperSiblings.Max(psg => psg.Order));
            if (closestUpperSibling != null)
            {
                PositionController.SwitchOrder(closestUpperSibling, group);
            }
        }

        /// <summary>
        /// Mirror image of MoveSubGroupUp: it swaps with the sibling that has the smallest Order
        /// above this group's. Example: with orders 1, 3 and 5, the group at 1 swaps with the one
        /// at 3. Nothing happens for the last sibling.
        /// </summary>
        public static void MoveSubGroupDown(List<PositionSubGroup> positionSubGroups, PositionSubGroup group)
        {
            var lowerSiblings = positionSubGroups.Where(psg => (psg.ParentPositionSubGroupHashcode == group.ParentPositionSubGroupHashcode || (string.IsNullOrEmpty(psg.ParentPositionSubGroupHashcode) && string.IsNullOrEmpty(group.ParentPositionSubGroupHashcode))) && psg.Order > group.Order);
            var closestLowerSibling = lowerSiblings.FirstOrDefault(sib => sib.Order == lowerSiblings.Min(psg => psg.Order));
            if (closestLowerSibling != null)
            {
                PositionController.SwitchOrder(closestLowerSibling, group);
            }

        }

        /// <summary>
        /// Template-subgroup version of the same downward move.
        /// </summary>
        public static void MoveSubGroupDown(List<SubGroupTemplateSubGroup> positionSubGroups, SubGroupTemplateSubGroup group)
        {
            var lowerSiblings = positionSubGroups.Where(psg => (psg.ParentPositionSubGroupHashcode == group.ParentPositionSubGroupHashcode || (string.IsNullOrEmpty(psg.ParentPositionSubGroupHashcode) && string.IsNullOrEmpty(group.ParentPositionSubGroupHashcode))) && psg.Order > group.Order);
            var closestLowerSibling = lowerSiblings.FirstOrDefault(sib => sib.Order == lowerSiblings.Min(psg => psg.Order));
            if (closestLowerSibling != null)
            {
                PositionController.SwitchOrder(closestLowerSibling, group);
            }
        }

        /// <summary>
        /// Swaps the Order values of the two groups. Both are marked as changed so the swap is
        /// stored. Nothing happens if either group is null.
        /// </summary>
        private static void SwitchOrder(SubGroupBase left, SubGroupBase right)
        {
            if (left != null && right != null)
            {
                left.HasChanged = true;
                right.HasChanged = true;
                int tempOrder = right.Order;
                right.Order = left.Order;
                left.Order = tempOrder;
            }
        }

        /// <summary>
        /// Renumbers all groups from 0 in depth-first order, so a group is followed directly by its
        /// descendants. Example: roots A (Order 5) and B (Order 2), where A has child C, become
        /// B=0, A=1, C=2.
        /// </summary>
        public static void CleanUpSubGroupOrderNumbers(List<SubGroupBase> positionSubGroups)
        {
            int i = 0;
            PositionController.CleanUpSubGroupOrderNumbers(positionSubGroups, ref i, null);
        }

        public static void CleanUpSubGroupOrderNumbers(List<SubGroupBase> positionSubGroups, ref int i, SubGroupBase sortParent = null)
        {
            // Only groups reachable from a root are renumbered. A group whose parent hashcode
            // names a group not in the list keeps its old Order. The sorted list is built before
            // the loop assigns new Order values.
            foreach (var group in positionSubGroups.Where(psg => psg != null && (sortParent == null ? string.IsNullOrEmpty(psg.ParentPositionSubGroupHashcode) : psg.ParentPositionSubGroupHashcode == sortParent.Hashcode)).OrderBy(psg => psg.Order).ToList())
            {
                group.Order = i++;
                // The counter is passed by ref so that numbers keep rising across recursion
                // levels.
                PositionController.CleanUpSubGroupOrderNumbers(positionSubGroups, ref i, group);
            }
        }

        /// <summary>
        /// Sales price from a purchase price and a target margin in percent: purchase / (1 -
        /// margin/100). Example: 80 with a margin of 20 gives 80 / 0.8 = 100.
        /// </summary>
        public static decimal CalculatePricesByTargetMargin(decimal purchasePrice, decimal targetMargin, bool round)
        {
            decimal newPrice = default;
            // A margin of exactly 100 would divide by zero, so it returns the default of 0
            // instead. Margins above 100 make the divisor negative, and so the price too.
            if (targetMargin != 100.00m)
            {
                newPrice = purchasePrice / (1.00m - (targetMargin / 100.00m));
                if (round)
                {
                    // Math.Round on decimal rounds midpoints to even by default, so 10.125 becomes
                    // 10.12.
                    newPrice = Math.Round(newPrice, 2);
                }
            }
            return newPrice;
        }

        /// <summary>
        /// Positions with no subgroup, or with the "TempItemNotSaved" marker, are put into the
        /// first subgroup of the list. Nothing happens when the list is null or empty.
        /// </summary>
        public static void CheckPositionForSubGroup(IEnumerable<Position> positions, List<PositionSubGroup> positionSubGroups)
        {
            if (positionSubGroups != null && positionSubGroups.Count > 0)
            {
                foreach (Position pos in positions.Where(p => string.IsNullOrEmpty(p.SubGroupHashcode) || p.SubGroupHashcode == "TempItemNotSaved"))
                {
                    pos.SubGroupHashcode = positionSubGroups.First().Hashcode;
                    pos.PositionSubGroup = positionSubGroups.First();
                }
            }

        }

        /// <summary>
        /// Extension method. Both connection types default to Order. It finds the process's
        /// connected island in the process network and gathers the positions of every other process
        /// in that island. It then returns the positions directly linked to the given position in
        /// the position network built from them.
        /// </summary>
        public static List<Position> GetConnectedPositions(this Models.Storable.Process process, Models.Storable.Position position, ProcessNodeConnectionType processConnectionType = null, PositionNodeConnectionType positionConnectionType = null)
        {
            if (processConnectionType == null)
                processConnectionType = ProcessNodeConnectionType.Order;

            if (positionConnectionType == null)
                positionConnectionType = PositionNodeConnectionType.Order;

            List<Models.Storable.Position> btbPositions = new List<Models.Storable.Position>();
            ProcessNodeNetworkStorer processNodeNetworkStorer = new ProcessNodeNetworkStorer(DataCollection.CurrentInstance.Client);
            BasicNodeNetworkController<Models.Storable.Process, ProcessNodeConnection> processNCC = new BasicNodeNetworkController<Models.Storable.Process, ProcessNodeConnection>();
            processNodeNetworkStorer.Load(process, processConnectionType);

            foreach (var item in processNCC.GetIslandForNode(processNodeNetworkStorer.NodeNetwork, process).Nodes.Where(p => p != null && !p.Equals(process)).ToList())
            {
                // Positions are loaded on demand for processes whose positions are not loaded yet.
                if (!item.PositionsLoaded)
                    item.Load();
                btbPositions.AddUniqueRange(item.Positions);
            }
            btbPositions.AddUnique(position);

            PositionNodeNetworkStorer positionNodeNetworkStorer = new PositionNodeNetworkStorer(DataCollection.CurrentInstance.Client);
            positionNodeNetworkStorer.Load(btbPositions, positionConnectionType);

            BasicNodeNetworkController<Models.Storable.Position, PositionNodeConnection> positionNCC = new BasicNodeNetworkController<Models.Storable.Position, PositionNodeConnection>();
            List<PositionNodeConnection> positionConnections = positionNCC.GetConnectionsForNode(positionNodeNetworkStorer.NodeNetwork, position).ToList();

            // A connection links the position from either end, so both directions are collected,
            // skipping ends that are not loaded.
            List<Models.Storable.Position> positions = positionConnections.Where(nc => nc.Node1 == position && nc.Node2 != null).Select(nc => nc.Node2).ToList();
            positions.AddRange(positionConnections.Where(nc => nc.Node2 == position && nc.Node1 != null).Select(nc => nc.Node1).ToList());

            return positions;
        }

        /// <summary>
        /// Creates a text position whose text is a single space. It is assigned to the given
        /// subgroup, kept off the packlist, and appended to the caller's list, which the caller
        /// owns.
        /// </summary>
        public static Models.Storable.Position CreateAddEmptyPosition(DataCollection dataCollection, PositionSubGroup createdSubGroup, List<Position> positionsToInsert, TextSettings textSettings)
        {
            string text = " ";
            var position = CreateAddPositionText(dataCollection, text, textSettings);
            position.SubGroupHashcode = createdSubGroup.Hashcode;
            position.PositionSubGroup = createdSubGroup;
            position.ShowOnPacklist = false;
            positionsToInsert.Add(position);
            return position;
        }

        /// <summary>
        /// When DefaultSubGroupCreatePosition is set, fills `group.PositionsToAdd` in this order:
        /// optional empty row, headline with the group name, optional empty row; then for groups
        /// without children optional empty row, subtotal, optional empty row; then an optional line
        /// and, for groups without children, an optional page break.
        /// </summary>
        public static void CreateSubGroupPositions(PositionSubGroup group, bool hasChildren)
        {
            var dataCollection = DataCollection.CurrentInstance;
            if (group != null && dataCollection.IxriNoSettings.DefaultSubGroupCreatePosition)
            {
                var resetSubtotal = dataCollection.IxriNoSettings.DefaultResetSubtotal;
                if (dataCollection.IxriNoSettings.HeadlineTextSetting.CreateEmptyRowStart)
                {
                    CreateAddEmptyPosition(dataCollection, group, group.PositionsToAdd, dataCollection.IxriNoSettings.HeadlineTextSetting);
                }
                // The headline text is the group's name, formatted with the headline text
                // settings.
                var position = CreateAddPositionText(dataCollection, group.Name, dataCollection.IxriNoSettings.HeadlineTextSetting);
                position.Process = group.Process;
                position.SubGroupHashcode = group.Hashcode;
                group.PositionsToAdd.Add(position);
                if (dataCollection.IxriNoSettings.HeadlineTextSetting.CreateEmptyRowEnd)
                {
                    CreateAddEmptyPosition(dataCollection, group, group.PositionsToAdd, dataCollection.IxriNoSettings.HeadlineTextSetting);
                }

                if (!hasChildren)
                {
                    // The empty rows around the subtotal use the headline setting's start and end
                    // flags too.
                    if (dataCollection.IxriNoSettings.HeadlineTextSetting.CreateEmptyRowStart)
                    {
                        CreateAddEmptyPosition(dataCollection, group, group.PositionsToAdd, dataCollection.IxriNoSettings.HeadlineTextSetting);
                    }
                    // Whether the subtotal resets the running sum comes from the
                    // DefaultResetSubtotal setting.
                    var subtotalPosition = CreateAddPositionSubtotal(dataCollection, group.Name, dataCollection.IxriNoSettings.SubtotalTextSetting, resetSubtotal);
                    subtotalPosition.Process = group.Process;
                    subtotalPosition.SubGroupHashcode = group.Hashcode;
                    group.PositionsToAdd.Add(subtotalPosition);
                    if (dataCollection.IxriNoSettings.HeadlineTextSetting.CreateEmptyRowEnd)
                    {
                        CreateAddEmptyPosition(dataCollection, group, group.PositionsToAdd, dataCollection.IxriNoSettings.HeadlineTextSetting);
                    }
                }

                if (dataCollection.IxriNoSettings.DefaultSubtotalCreateLineAfter)
                {
                    var linePosition = CreateAddPositionLine(dataCollection);
                    linePosition.Process = group.Process;
                    linePosition.SubGroupHashcode = group.Hashcode;
                    group.PositionsToAdd.Add(linePosition);
                }

                // Page breaks follow only groups without children, matching the subtotal rule
                // above.
                if (!hasChildren && dataCollection.IxriNoSettings.DefaultSubtotalCreatePagebreakAfter)
                {
                    var wrapPosition = CreateAddPositionWrap(dataCollection);
                    wrapPosition.Process = group.Process;
                    wrapPosition.SubGroupHashcode = group.Hashcode;
                    group.PositionsToAdd.Add(wrapPosition);
                }
            }
        }

        /// <summary>
        /// Page-break position: its name is the translation of "Wrap", its formatted text is the
        /// RTF page break, and name translations are saved for it.
        /// </summary>
        public static Position CreateAddPositionWrap(DataCollection dataCollection)
        {
            var position = new Position();
            position.PositionType = PositionType.Wrap;
            position.IsLoaded = true;
            position.Name = dataCollection.Configuration.TranslationCollection.GetTranslation("Wrap");
            position.NameTranslated = position.Name;

            position.FormattedText = RtfController.RtfPageBreak;
            ProcessController.SaveNameTranslationsForAuxiliaryPosition(dataCollection, position, position.Name);

            return position;
        }

        /// <summary>
        /// Subtotal position named "&lt;translation of SubTotal&gt; &lt;text&gt;". Its formatted
        /// text is the RTF-escaped name with the text settings applied.
        /// </summary>
        public static Position CreateAddPositionSubtotal(DataCollection dataCollection, string text, TextSettings textSettings, bool resetSubtotal)
        {
            var position = new Position();
            position.PositionType = PositionType.SubTotal;
            position.ResetsSubtotal = resetSubtotal;
            position.IsLoaded = true;
            position.WorkingDaysUsageVariation = WorkingDaysUsageVariation.UseProcessWorkingDays;

            string originalText = $"{dataCollection.Configuration.TranslationCollection.GetTranslation("SubTotal")} {text}";
            position.Name = originalText;
            position.NameTranslated = position.Name;

            position.FormattedText = textSettings.ApplyTextSettings(ExportFileController.GetRtfUnicodeEscapedString(originalText));

            // For each language the UI language is made current before the translated name and
            // texts are assigned. The language that was current before is restored afterwards.
            var defaultLanguage = TranslationController.CurrentUILanguage;
            foreach (var lang in DataCollection.CurrentInstance.Languages)
            {
                TranslationController.CurrentUILanguage = lang;
                // Matched by ISO code ignoring case, so every language in the list needs a
                // translation collection with the same ISO code.
                var translationCollection = dataCollection.Configuration.TranslationCollections.FirstOrDefault(tc => tc.IsoCode.ToLower() == lang.IsoCode.ToLower());
                position.NameTranslated = $"{translationCollection.GetTranslation("SubTotal")} {text}";
                position.FormattedTextTranslated = textSettings.ApplyTextSettings(ExportFileController.GetRtfUnicodeEscapedString(position.NameTranslated));
                position.FormattedNameTranslated = textSettings.ApplyTextSettings(ExportFileController.GetRtfUnicodeEscapedString(position.NameTranslated));
            }
            TranslationController.CurrentUILanguage = defaultLanguage;
            return position;
        }

        /// <summary>
        /// Horizontal-line position named by the translation of "HorizontalLine". Unlike the
        /// page-break position, it saves no name translations.
        /// </summary>
        public static Position CreateAddPositionLine(DataCollection dataCollection)
        {
            var position = new Position();
            position.PositionType = PositionType.Line;
            position.IsLoaded = true;
            position.Name = dataCollection.Configuration.TranslationCollection.GetTranslation("HorizontalLine");
            position.NameTranslated = position.Name;

            position.FormattedText = RtfController.RtfPageBreak;
            return position;
        }

        /// <summary>
        /// Text position whose translated name is the same text in every language. Only the
        /// RTF-escaped formatted text goes through the text settings, while Name keeps the raw
        /// text.
        /// </summary>
        public static Position CreateAddPositionText(DataCollection _dataCollection, string text, TextSettings textSettings, bool refreshPositions = false)
        {
            var position = new Position();
            position.PositionType = PositionType.Text;
            position.IsLoaded = true;

            string originalText = text;
            position.Name = originalText;
            position.NameTranslated = position.Name;

            position.FormattedText = textSettings.ApplyTextSettings(ExportFileController.GetRtfUnicodeEscapedString(text));

            // As in the subtotal creator, each language is made current while its values are
            // assigned, and the previous UI language is restored after the loop.
            var defaultLanguage = TranslationController.CurrentUILanguage;
            foreach (var lang in DataCollection.CurrentInstance.Languages)
            {
                TranslationController.CurrentUILanguage = lang;
                position.NameTranslated = text;
                position.FormattedTextTranslated = textSettings.ApplyTextSettings(ExportFileController.GetRtfUnicodeEscapedString(position.NameTranslated));
                position.FormattedNameTranslated = textSettings.ApplyTextSettings(ExportFileController.GetRtfUnicodeEscapedString(position.NameTranslated));
            }
            TranslationController.CurrentUILanguage = defaultLanguage;
            return position;
        }

        /// <summary>
        /// Runs the stored procedure with the customer hashcode, an empty string by default. Each
        /// row is read into a new Position through the mini reader and added to the returned list.
        /// </summary>
        public static List<Position> GetLastUsedPositions(DataCollection dataCollection, string customerHashcode = "")
        {
            List<Position> positions = new List<Position>();
            dataCollection.Client.QueueDbStoredProcCommand(commandName: "PUBLIC_PROCESS_GET_LAST_USED_POSITIONS", useOpenCommand: (command) =>
            {
                command.Parameters.Add(dataCollection.Client.CreateParameter("@customerHashcode", customerHashcode));
                Position position = new Position();
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        position = new Position();
                        IxriNo.DataWarehouse.Models.Storable.Position.DefinitionReadMiniDataReader(dataCollection.Configuration, dataCollection.Client, position, reader);
                        positions.Add(position);
                    }
                }
            });
            return positions;
        }

        /// <summary>
        /// ADR points of the article times the charged amount. Example: 2.5 points times 4 gives
        /// 10. Without an article summary the result is 0.
        /// </summary>
        public static decimal CalculateADRSum(DataCollection dataCollection, Position position)
        {
            decimal sum = default;
            if (position.ArticleSummary != null)
            {
                sum += position.ArticleSummary.ADRPoints * position.ChargedAmount;
            }
            return sum;
        }

        /// <summary>
        /// Loads the dropped-position network for the given positions and adds up the Quantity of
        /// every connection touching `position`, at either end.
        /// </summary>
        public static int GetDroppedQuantitiy(IEnumerable<Position> positions, Position position)
        {
            var positionStorer = new PositionDroppedNodeNetworkStorer(DataCollection.CurrentInstance.Client);
            positionStorer.Load(positions);
            var positionController = new BasicNodeNetworkController<Position, PositionDroppedNodeConnection>();
            return GetDroppedPositionConnections(position, positionStorer, positionController).Sum(cp => cp.Quantity);
        }

        /// <summary>
        /// Loads the network for just these two positions. If a connection touching `position`
        /// already exists, the quantity is added to the first one (3 plus 2 gives 5). Otherwise a
        /// new connection is made with that quantity. Save stores the result.
        /// </summary>
        public static void ConnectDroppedPosition(Position position, Position droppedPosition, int quantity)
        {
            List<Position> positions = new List<Position>() { position, droppedPosition };
            var positionStorer = new PositionDroppedNodeNetworkStorer(DataCollection.CurrentInstance.Client);
            positionStorer.Load(positions);
            var positionController = new BasicNodeNetworkController<Position, PositionDroppedNodeConnection>();
            var connections = GetDroppedPositionConnections(position, positionStorer, positionController);

            if (connections.Any())
            {
                connections.First().Quantity += quantity;
            }
            else
            {
                var pc = positionController.ConnectNodes(positionStorer.NodeNetwork, position, droppedPosition);
                pc.Quantity = quantity;
            }

            positionStorer.Save();
        }

        /// <summary>
        /// Looks only among the process's own positions and returns the position at the other end
        /// of each dropped connection.
        /// </summary>
        public static List<Position> GetConnectedDroppedPositions(Models.Storable.Process process, Position position)
        {
            var positionStorer = new PositionDroppedNodeNetworkStorer(DataCollection.CurrentInstance.Client);
            positionStorer.Load(process.Positions);
            var positionController = new BasicNodeNetworkController<Position, PositionDroppedNodeConnection>();
            var connections = GetDroppedPositionConnections(position, positionStorer, positionController);
            List<Models.Storable.Position> positions = connections.Where(pc => pc.Node1Hashcode == position.Hashcode && pc.Node2 != null).Select(pc => pc.Node2).ToList();
            positions.AddRange(connections.Where(pc => pc.Node2Hashcode == position.Hashcode && pc.Node1 != null).Select(pc => pc.Node1));
            return positions;
        }

        /// <summary>
        /// Collects connections where the position is Node1 with Node2 present, then those where it
        /// is Node2 with Node1 present.
        /// </summary>
        private static List<PositionDroppedNodeConnection> GetDroppedPositionConnections(Position position, PositionDroppedNodeNetworkStorer positionStorer, BasicNodeNetworkController<Position, PositionDroppedNodeConnection> positionController)
        {
            var connections = positionController.GetConnectionsForNode(positionStorer.NodeNetwork, position).Where(nc => nc.Node1 == position && nc.Node2 != null).ToList();
            connections.AddRange(positionController.GetConnectionsForNode(positionStorer.NodeNetwork, position).Where(nc => nc.Node2 == position && nc.Node1 != null));
            return connections;
        }

        /// <summary>
        /// Sums TotalNet over the positions found by the recursive sub-position walk that have
        /// AddPriceToBasePosition, leaving out the position itself. With the flag set, only
        /// sub-positions that are not charged count.
        /// </summary>
        public static decimal CalculateNetAddPriceValueForSubPositions(IndexedStorableDictionary<Models.Storable.Position> allPositions, Position position, bool addOnlyNotCalculatedAndAddPriceToBasePositionsForSubtotal)
        {
            var subPositions = GetSubPositionsForAddPriceToBasePosition(allPositions, position);

            if (addOnlyNotCalculatedAndAddPriceToBasePositionsForSubtotal)
            {
                subPositions = subPositions.Where(p => p.AddPriceToBasePosition && !p.IsCharged).ToList();
            }

            return subPositions.Where(p => p.AddPriceToBasePosition && p != position).Sum(p => p.TotalNet);
        }

        /// <summary>
        /// Used for calculation of total group values in positions list => without the total value of the group description position
        /// </summary>
        public static decimal CalculateGrossAddPriceValueForSubPositions(IndexedStorableDictionary<Models.Storable.Position> allPositions, Position position, bool addOnlyNotCalculatedAndAddPriceToBasePositionsForSubtotal)
        {
            // Same selection as the net version, but it sums Total instead of TotalNet.
            var subPositions = GetSubPositionsForAddPriceToBasePosition(allPositions, position);
            if (addOnlyNotCalculatedAndAddPriceToBasePositionsForSubtotal)
            {
                subPositions = subPositions.Where(p => p.AddPriceToBasePosition && !p.IsCharged).ToList();
            }
            return subPositions.Where(p => p.AddPriceToBasePosition && p != position).Sum(p => p.Total);
        }

        public static decimal CalculateSubPositionsSubTotalDiscounted(IndexedStorableDictionary<Models.Storable.Position> allPositions, Position position)
        {
            // Sums SubtotalDiscounted over the same sub-positions, without the charged filter.
            return PositionController.GetSubPositionsForAddPriceToBasePosition(allPositions, position).Where(p => p.AddPriceToBasePosition && p != position).Sum(p => p.SubtotalDiscounted);
        }

        public static decimal CalculateSubPositionsSubtotalGrossDiscounted(IndexedStorableDictionary<Models.Storable.Position> allPositions, Position position)
        {

            // Same selection, summing SubtotalGross.
            return PositionController.GetSubPositionsForAddPriceToBasePosition(allPositions, position).Where(p => p.AddPriceToBasePosition && p != position).Sum(p => p.SubtotalGross);
        }

        /// <summary>
        /// Single price of a base position built from its sub-positions with
        /// AddPriceToBasePosition. The result is 0 unless there are at least two such positions,
        /// the base itself included, and the charged amount is not 0.
        /// </summary>
        public static decimal CalculateSubPositionsSinglePrice(IndexedStorableDictionary<Models.Storable.Position> allPositions, Position position)
        {
            decimal singlePrice = 0.00M;
            var subPositions = GetSubPositionsForAddPriceToBasePosition(allPositions, position);
            subPositions = subPositions.Where(p => p.AddPriceToBasePosition).ToList();
            if (!subPositions.Contains(position))
            {
                subPositions.Add(position);
            }

            if (subPositions.Count > 1 && position.ChargedAmount != 0)
            {
                // With any flat-rate entry, flat rates are added in full and all other first-day
                // subtotals, the base's own included, are divided by the charged amount. Example:
                // flat 30, others 40, amount 2 gives 30 + 40/2 = 50.
                if (subPositions.Any(p => p.BillingType == BillingType.FlatRate))
                {
                    decimal flatRates = default;
                    decimal workingDays = default;

                    foreach (var subPos in subPositions)
                    {
                        if (subPos.BillingType == BillingType.FlatRate)
                        {
                            flatRates += subPos.SubtotalNetFirstDayDiscounted;
                        }
                        else
                        {
                            workingDays += subPos.SubtotalNetFirstDayDiscounted;
                        }
                    }
                    singlePrice = flatRates + (workingDays / position.ChargedAmount);
                    singlePrice = decimal.Round(singlePrice, 2);
                }
            }

            if (subPositions.Count > 1 && position.ChargedAmount != 0)
            {
                // Without flat rates, only the other sub-positions' first-day subtotals are
                // divided by the charged amount. Example: 30 + 10 with amount 4 gives 10.
                if (!subPositions.Any(p => p.BillingType == BillingType.FlatRate))
                {
                    singlePrice = subPositions.Where(p => p != position).Sum(p => p.SubtotalNetFirstDayDiscounted);
                    singlePrice /= position.ChargedAmount;
                    singlePrice = decimal.Round(singlePrice, 2);
                }
            }

            if (subPositions.Count == 0)
                singlePrice = 0;

            return singlePrice;
        }

        /// <summary>
        /// Collects a position and all its container and reference descendants.
        /// HasSubPositionsWithAddPrice caches the outcome: null or true runs the walk, false
        /// returns just the position. Container children get an empty list.
        /// </summary>
        public static List<Position> GetSubPositionsForAddPriceToBasePosition(IndexedStorableDictionary<Models.Storable.Position> allPositions, Position position)
        {

            List<Position> subPositions = new List<Position>();
            if (position.HasSubPositionsWithAddPrice == null || position.HasSubPositionsWithAddPrice == true)
            {
                if (position != null && allPositions != null && !position.IsContainerChild)
                {
                    PositionController.GetSubPositionsForAddPriceToBasePosition(allPositions, position, ref subPositions);
                }
            }
            else
            {
                subPositions.Add(position);
            }

            // Only stored positions with at least one sub-position update the cache. It becomes
            // true if any collected position has AddPriceToBasePosition.
            if (position.IsStored && subPositions.Count > 1)
            {
                position.HasSubPositionsWithAddPrice = subPositions.Any(sp => sp.AddPriceToBasePosition);
            }

            // Every collected position gets ConsiderInTotalCalculation equal to the base
            // position's IsCharged. This side effect happens on every call.
            if (position.IsCharged)
            {
                subPositions.ForEach(sp => sp.ConsiderInTotalCalculation = true);
            }
            else
            {
                subPositions.ForEach(sp => sp.ConsiderInTotalCalculation = false);
            }
            return subPositions;
        }

        /// <summary>
        /// Depth-first walk that follows ParentPositionHashcode and ReferenceParentPositionHashcode
        /// through the dictionary's index. Alternative and planning children are not followed. A
        /// position already in the list is never revisited, so circular links still end.
        /// </summary>
        private static void GetSubPositionsForAddPriceToBasePosition(IndexedStorableDictionary<Models.Storable.Position> allPositions, Position position, ref List<Position> subPositions)
        {
            subPositions.Add(position);

            StorableDictionary<Models.Storable.Position> children = allPositions.Index.GetIndexed(p => p.ParentPositionHashcode, position.Hashcode).ToStorableDictionary();
            children.AddUniqueRange(allPositions.Index.GetIndexed(p => p.ReferenceParentPositionHashcode, position.Hashcode));
            children.Remove(position);

            foreach (var sub in children)
            {
                if (!subPositions.Contains(sub))
                {
                    GetSubPositionsForAddPriceToBasePosition(allPositions, sub, ref subPositions);
                }
            }
        }

        /// <summary>
        /// Union of the selected child categories. AddUniqueRange keeps a position that is in two
        /// categories from appearing twice.
        /// </summary>
        public static StorableDictionary<Models.Storable.Position> GetSubPositions(IndexedStorableDictionary<Models.Storable.Position> allPositions, Position position, bool includeContainerChilds = true, bool includeReferenceChilds = true, bool includeAlternativeChilds = true, bool includePlanningChilds = true)
        {
            var subPositions = GetSubPositionsSplitted(allPositions, position);
            StorableDictionary<Models.Storable.Position> children = new StorableDictionary<Models.Storable.Position>();
            if (includeContainerChilds) children.AddUniqueRange(subPositions.Container);
            if (includeReferenceChilds) children.AddUniqueRange(subPositions.Reference);
            if (includeAlternativeChilds) children.AddUniqueRange(subPositions.Alternative);
            if (includePlanningChilds) children.AddUniqueRange(subPositions.Planning);
            return children;
        }

        /// <summary>
        /// Direct children split by link type, each looked up through the dictionary's index. Every
        /// part gets the position-list indexes from Process so callers can run indexed queries on
        /// it.
        /// </summary>
        public static (StorableDictionary<Models.Storable.Position> Container, StorableDictionary<Models.Storable.Position> Reference, StorableDictionary<Models.Storable.Position> Alternative, StorableDictionary<Models.Storable.Position> Planning) GetSubPositionsSplitted(IndexedStorableDictionary<Models.Storable.Position> allPositions, Position position)
        {
            IndexedStorableDictionary<Models.Storable.Position> container = allPositions.Index.GetIndexed(p => p.ParentPositionHashcode, position.Hashcode).ToIndexedStorableDictionary();
            IndexedStorableDictionary<Models.Storable.Position> reference = allPositions.Index.GetIndexed(p => p.ReferenceParentPositionHashcode, position.Hashcode).ToIndexedStorableDictionary();
            IndexedStorableDictionary<Models.Storable.Position> alternative = allPositions.Index.GetIndexed(p => p.AlternativeParentPositionHashcode, position.Hashcode).ToIndexedStorableDictionary();
            IndexedStorableDictionary<Models.Storable.Position> planning = allPositions.Index.GetIndexed(p => p.ParentPlanningPositionHashcode, position.Hashcode).ToIndexedStorableDictionary();

            Models.Storable.Process.AddPositionListIndizes(container);
            Models.Storable.Process.AddPositionListIndizes(reference);
            Models.Storable.Process.AddPositionListIndizes(alternative);
            Models.Storable.Process.AddPositionListIndizes(planning);

            return (container, reference, alternative, planning);
        }

        public static List<Position> GetPositionsBySubGroup(IEnumerable<Position> positions, List<PositionSubGroup> positionSubGroups, List<PositionSubGroup> selectedSubGroups)
        {
            // The hashcodes are computed before null entries are removed, from the selected groups
            // and their descendants.
            List<string> currentSubGroupHashcodes = Models.Storable.PositionSubGroup.GetCurrentSubGroupHashcodesRecursive(positionSubGroups, selectedSubGroups);
            // Wenn die Liste der Gruppen auch nur einen einzigen
            // NULL-Eintrag enthaelt, handelt es sich um die "Keine Untergruppe"-Auswahl,
            // in der Positionen aller Gruppen angezeigt werden sollen
            selectedSubGroups.RemoveAll(s => s == null);
            // The caller's list loses its null entries. If any real group remains, only positions
            // in the collected hashcodes are returned; if none remains, every position is. A new
            // list is always returned.
            if (selectedSubGroups != null && selectedSubGroups.Count > 0)
            {
                positions = positions.Where(p => currentSubGroupHashcodes.Contains(p.SubGroupHashcode)).ToList();
            }
            return positions.ToList();
        }

        /// <summary>
        /// For each service position, every position article resets its warranty flag against the
        /// process date. A null sequence does nothing.
        /// </summary>
        public static void ResetIsWarranty(IEnumerable<Position> positions, DateTime? processDate)
        {
            if (positions != null)
            {
                foreach (var pos in positions)
                {
                    if (pos.PositionType == PositionType.Service)
                    {
                        foreach (var pa in pos.Articles)
                        {
                            pa.ResetIsWarranty(processDate);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// the highest scope of one position
        /// </summary>
        public static Position GetTopPosition(this IndexedStorableDictionary<Models.Storable.Position> positions, Position position)
        {
            // Follows GetParentPosition until no parent is found. Example: C under B under A gives
            // A, and a position without a parent gives itself.
            if (position == null)
                return null;
            var highestPosition = position;
            var nextPosition = position;
            while (true)
            {
                nextPosition = GetParentPosition(positions, nextPosition);
                if (nextPosition == null)
                    break;
                highestPosition = nextPosition;
            }
            return highestPosition;
        }

        /// <summary>
        /// get the parent of one position  
        /// </summary>
        public static Position GetParentPosition(IndexedStorableDictionary<Models.Storable.Position> positions, Position position)
        {
            // The first link that is set and points to a position in the dictionary wins, checked
            // in this order: container, alternative, planning, reference. A link to a hashcode
            // outside the dictionary falls through to the next link.
            if (position == null)
                return null;

            if (!string.IsNullOrEmpty(position.ParentPositionHashcode) && positions.ContainsKey(position.ParentPositionHashcode))
            {
                return positions[position.ParentPositionHashcode];
            }

            if (!string.IsNullOrEmpty(position.AlternativeParentPositionHashcode) && positions.ContainsKey(position.AlternativeParentPositionHashcode))
            {
                return positions[position.AlternativeParentPositionHashcode];
            }

            if (!string.IsNullOrEmpty(position.ParentPlanningPositionHashcode) && positions.ContainsKey(position.ParentPlanningPositionHashcode))
            {
                return positions[position.ParentPlanningPositionHashcode];
            }

            if (!string.IsNullOrEmpty(position.ReferenceParentPositionHashcode) && positions.ContainsKey(position.ReferenceParentPositionHashcode))
            {
                return positions[position.ReferenceParentPositionHashcode];
            }
            return null;
        }
    }
}
