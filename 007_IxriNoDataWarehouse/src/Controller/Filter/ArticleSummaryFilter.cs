/*
 * Filters a list of article summaries by criteria that are set first and applied later. The
 * FilterBy setters only record criteria in fields, where null or an empty list means inactive.
 * FinalFilteredList then copies the working list and runs each active criterion in a fixed order
 * through public static FilterSummariesBy methods, which can also be called alone; the
 * selection-group filter reuses several of them. In SQL mode, text, type, variation, group, trade
 * and selection-group criteria go to ArticleSummarySqlFilter in one call instead of being applied
 * in memory. Reset restores the working list and clears every criterion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Handler;

namespace IxriNo.DataWarehouse.Controller.Filter
{
    public class ArticleSummaryFilter
    {
        /// <summary>
        /// Source for Reset's copy of ArticleSummaries and for looking up article groups,
        /// availability groups and trades by hashcode.
        /// </summary>
        private DataCollection _dataCollection;

        /// <summary>
        /// Working list that FinalFilteredList starts from; it is copied there, so filtering never
        /// changes this list itself.
        /// </summary>
        public List<ArticleSummary> ArticleSummaries;
        private ArticleType _filterChildrenArticleForArticleType;
        private string _filterText;
        /// <summary>
        /// Created once in the constructor and only cleared or refilled afterwards, so it is never
        /// null; an empty list means no type filter.
        /// </summary>
        private List<ArticleType> _filterArticleTypes;
        private ArticleVariation _filterArticleVariation;
        private ArticleGroup _filterArticleGroup;
        private AvailabilityGroup _filterAvailabilityGroup;
        private ArticleSelectionGroup _filterArticleSelectionGroup;
        private Trade _filterTrade;
        /// <summary>
        /// Hashcodes of article instances, not of summaries; see
        /// FilterSummariesBySelectedArticleHashcodes.
        /// </summary>
        private List<string> _filterSelected;
        private ArticleSummary _filterSummary;
        private Warehouse _filterWarehouse;
        private WarehouseStoragePlace _filterWarehouseStoragePlace;

        private Person _filterPerson;

        public ArticleSummaryFilter(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
            // Must exist before Reset runs, because Reset calls Clear on it.
            _filterArticleTypes = new List<ArticleType>();

            Reset();
        }

        /// <summary>
        /// ToList gives the filter its own list, so replacing or growing ArticleSummaries later
        /// does not touch the collection's list; all criteria are cleared.
        /// </summary>
        public void Reset()
        {
            ArticleSummaries = _dataCollection.ArticleSummaries.ToList();

            _filterChildrenArticleForArticleType = null;
            _filterText = null;
            _filterArticleTypes.Clear();
            _filterArticleVariation = null;
            _filterArticleGroup = null;
            _filterAvailabilityGroup = null;
            _filterTrade = null;
            _filterArticleSelectionGroup = null;
            _filterSelected = null;
            _filterSummary = null;
            _filterWarehouse = null;
            _filterWarehouseStoragePlace = null;
            _filterPerson = null;
        }

        /// <summary>
        /// The given list is used as is, not copied; criteria are cleared first so the call leaves
        /// only this list.
        /// </summary>
        public void Reset(List<ArticleSummary> articleSummaries)
        {
            Reset();

            ArticleSummaries = articleSummaries;
        }

        public void FilterByChildrenArticlesForArticleType(ArticleType articleType)
        {
            _filterChildrenArticleForArticleType = articleType;
        }

        /// <summary>
        /// Keeps summaries whose type is a possible container child of the given type, and
        /// components whose type is a possible component child; input order is kept.
        /// </summary>
        public static List<ArticleSummary> FilterSummariesByChildrenArticlesForArticleType(List<ArticleSummary> input, ArticleType filterChildrenArticleForArticleType)
        {
            var outputList = new List<ArticleSummary>();
            var possibleChildrenTypes = ArticleType.GetPossibleContainerChildrenTypes(filterChildrenArticleForArticleType);
            var possibleComponentTypes = ArticleType.GetPossibleComponentChildrenTypes();
            for (var i = 0; i < input.Count; i++)
            {
                if (possibleChildrenTypes.Contains(input[i].ArticleType))
                {
                    outputList.Add(input[i]);
                }
                else if (input[i].IsComponent && possibleComponentTypes.Contains(input[i].ArticleType))
                {
                    outputList.Add(input[i]);
                }
            }
            return outputList;
        }

        public void FilterByText(string filterText)
        {
            _filterText = filterText;
        }

        /// <summary>
        /// Returns an empty list without a data collection. Otherwise the SQL result is the output,
        /// and input only swaps in its own objects: each input summary with ChargedAmount above
        /// zero replaces the SQL entry with the same Hashcode. Example: SQL yields A and B, input
        /// holds B' charged 3 and C charged 5; the result is A, B'. C is dropped because SQL did
        /// not return it.
        /// </summary>
        public static List<ArticleSummary> FilterSummariesByTextSql(DataCollection dataCollection, List<ArticleSummary> input, string filterText, ArticleGroup articleGroup, AvailabilityGroup availabilityGroup, ArticleSelectionGroup articleSelectionGroup, List<ArticleType> articleTypes, ArticleVariation articleVariation, Trade trade, int limit)
        {
            if (dataCollection == null)
            {
                return new List<ArticleSummary>();
            }
            var filteredSearch = ArticleSummarySqlFilter.Filter(dataCollection, filterText, articleGroup, availabilityGroup.SingleObjectToList<AvailabilityGroup>().Cast<BaseArticleGroup>().ToList(), articleTypes, articleVariation, null, null, false, trade, articleSelectionGroup, limit);
            foreach (var summary in input.Where(i => i.ChargedAmount > 0).ToList())
            {
                var existingSummaryIndex = filteredSearch.FindIndex(s => s.Hashcode == summary.Hashcode);
                if (existingSummaryIndex >= 0)
                {
                    filteredSearch[existingSummaryIndex] = summary;
                }
            }
            return filteredSearch;
        }

        public static List<ArticleSummary> FilterSummariesByText(List<ArticleSummary> input, string filterText)
        {
            var outputList = new List<ArticleSummary>();
            // The pattern is built once and each summary decides via ArticleSummaryContainValue
            // whether any of its values match it.
            var filter = new Wildcard(filterText);
            for (var i = 0; i < input.Count; i++)
            {
                if (input[i].ArticleSummaryContainValue(filter))
                {
                    outputList.Add(input[i]);
                }
            }

            return outputList;
        }

        /// <summary>
        /// Replaces the whole type list; passing null leaves it empty and so turns the type filter
        /// off.
        /// </summary>
        public void FilterByArticleType(ArticleType articleType)
        {
            _filterArticleTypes.Clear();
            if (articleType != null)
            {
                _filterArticleTypes.Add(articleType);
            }
        }

        public void FilterByArticleType(List<ArticleType> articleTypes)
        {
            _filterArticleTypes.Clear();
            if (articleTypes != null)
            {
                _filterArticleTypes.AddRange(articleTypes);
            }
        }

        /// <summary>
        /// With an empty list, or one containing Undefined, the same list instance is returned
        /// unfiltered; e.g. [Undefined, X] keeps everything. Otherwise a new list of non-null
        /// summaries whose type is listed.
        /// </summary>
        public static List<ArticleSummary> FilterSummariesByArticleType(List<ArticleSummary> input, List<ArticleType> filterArticleTypes)
        {
            if (filterArticleTypes.Count > 0 && !filterArticleTypes.Contains(ArticleType.Undefined))
            {
                return input.Where(delegate (ArticleSummary i)
                {
                    return i != null && filterArticleTypes.Contains(i.ArticleType);
                }).ToList();
            }

            return input;
        }

        public void FilterByArticleVariation(ArticleVariation articleVariation)
        {
            _filterArticleVariation = articleVariation;
        }

        /// <summary>
        /// Matches with ==, so the variation must compare equal to the summary's own variation
        /// object.
        /// </summary>
        public static List<ArticleSummary> FilterSummariesByArticleVariation(List<ArticleSummary> input, ArticleVariation filterArticleVariation)
        {
            return input.Where(delegate (ArticleSummary i)
            {
                return i != null && i.ArticleVariation == filterArticleVariation;
            }).ToList();
        }


        public void FilterByPerson(Person person)
        {
            _filterPerson = person;
        }
        /// <summary>
        /// A summary matches when any of its article instances has a person whose Hashcode equals
        /// the filter person's.
        /// </summary>
        public static List<ArticleSummary> FilterSummariesByPerson(List<ArticleSummary> input, Person filterPerson)
        {
            return input.Where(delegate (ArticleSummary i)
            {
                return i != null && i.ArticleInstances.Any(ai => ai.Person?.Hashcode == filterPerson.Hashcode);
            }).ToList();
        }

        public void FilterByWarehouse(Warehouse warehouse)
        {
            _filterWarehouse = warehouse;
        }

        /// <summary>
        /// Instance-managed summaries match on an instance's warehouse Hashcode; mass articles
        /// match through a storage place's Warehouse; other management types are dropped. Each
        /// summary is added at most once.
        /// </summary>
        public static List<ArticleSummary> FilterSummariesByWarehouse(List<ArticleSummary> input, Warehouse filterWarehouse)
        {
            var outputList = new List<ArticleSummary>();
            for (var i = 0; i < input.Count; i++)
            {
                if (input[i] != null && input[i].ManagementType != null && input[i].ManagementType == ArticleManagementType.Instance)
                {
                    if (input[i].ArticleInstances.Any(a => a.Warehouse != null && a.Warehouse.Hashcode == filterWarehouse.Hashcode) && !outputList.Contains(input[i]))
                    {
                        outputList.Add(input[i]);
                    }
                }
                else if (input[i].ManagementType == ArticleManagementType.MassArticle && input[i].ManagementType == ArticleManagementType.MassArticle)
                {
                    foreach (var warehouseArticle in input[i].WarehouseStoragePlaces)
                    {
                        // Here the warehouse is compared with ==, not by Hashcode as in the
                        // instance branch.
                        if (warehouseArticle.WarehouseStoragePlace != null && warehouseArticle.WarehouseStoragePlace.Warehouse == filterWarehouse && !outputList.Contains(input[i]))
                        {
                            outputList.Add(input[i]);
                        }
                    }
                }
            }
            return outputList;
        }

        public void FilterByWarehouseStoragePlace(WarehouseStoragePlace warehouseStoragePlace)
        {
            _filterWarehouseStoragePlace = warehouseStoragePlace;
        }

        /// <summary>
        /// A null storage place yields an empty list. Any exception is logged and swallowed,
        /// returning the summaries collected so far.
        /// </summary>
        public static List<ArticleSummary> FilterSummariesByWarehouseStoragePlace(List<ArticleSummary> input, WarehouseStoragePlace filterWarehouseStoragePlace)
        {
            var outputList = new List<ArticleSummary>();
            try
            {
                if (filterWarehouseStoragePlace != null)
                {
                    for (var i = 0; i < input.Count; i++)
                    {
                        if (input[i] != null && input[i].ManagementType != null && input[i].ManagementType == ArticleManagementType.Instance)
                        {
                            // Instances without a warehouse or without a storage place never match.
                            if (input[i].ArticleInstances.Any(art => art.Warehouse != null && art.WarehouseStoragePlace != null && art.WarehouseStoragePlace.Hashcode == filterWarehouseStoragePlace.Hashcode) && !outputList.Contains(input[i]))
                            {
                                outputList.Add(input[i]);
                            }
                        }
                        else if (input[i] != null && input[i].ManagementType != null && input[i].ManagementType == ArticleManagementType.MassArticle)
                        {
                            foreach (var placeArticle in input[i].WarehouseStoragePlaces)
                            {
                                // The storage place is resolved by WarehouseStoragePlaceHashcode
                                // through DataCollection.CurrentInstance, not through a passed
                                // collection, then compared by Hashcode.
                                if (DataCollection.CurrentInstance.WarehouseStoragePlaces.FirstOrDefault(wsp => wsp.Hashcode == placeArticle.WarehouseStoragePlaceHashcode)?.Hashcode == filterWarehouseStoragePlace.Hashcode && !outputList.Contains(input[i]))
                                {
                                    outputList.Add(input[i]);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                e.Log();
            }

            return outputList;
        }

        /// <summary>
        /// A null or empty hashcode clears the article group filter; otherwise the group is looked
        /// up in the data collection.
        /// </summary>
        public void FilterByArticleGroup(string articleGroupHashcode)
        {
            if (!string.IsNullOrEmpty(articleGroupHashcode))
            {
                _filterArticleGroup = _dataCollection.GetArticleGroup(articleGroupHashcode);
            }
            else
            {
                _filterArticleGroup = null;
            }
        }

        public static List<ArticleSummary> FilterSummariesByArticleGroup(List<ArticleSummary> input, ArticleGroup filterArticleGroup)
        {
            var outputList = new List<ArticleSummary>();
            // The group and all its descendants are matched; the own group is appended to the
            // list GetAllChildrenOfGroup returns. Each summary is added at most once, even when it
            // matches several groups.
            var listWithOwnGroup = BaseArticleGroupController.GetAllChildrenOfGroup(filterArticleGroup);
            listWithOwnGroup.Add(filterArticleGroup);
            // Output order follows the group list, not the input: with children [C1] plus own
            // group G, all C1 summaries come before all G summaries.
            foreach (ArticleGroup group in listWithOwnGroup)
            {
                for (var i = 0; i < input.Count; i++)
                {
                    var summary = input[i];
                    if (summary != null && summary.ArticleGroup == group && !outputList.Contains(summary))
                    {
                        outputList.Add(summary);
                    }
                }
            }
            return outputList;
        }

        /// <summary>
        /// A null or empty hashcode clears the filter; otherwise the group is taken from the
        /// AvailabilityGroups indexer.
        /// </summary>
        public void FilterByAvailabilityGroup(string availabilityGroupHashcode)
        {
            if (!string.IsNullOrEmpty(availabilityGroupHashcode))
            {
                _filterAvailabilityGroup = _dataCollection.AvailabilityGroups[availabilityGroupHashcode];
            }
            else
            {
                _filterAvailabilityGroup = null;
            }
        }

        /// <summary>
        /// Like the article group filter, the group and its descendants match, but a summary can
        /// hold several availability groups and matches if any has the group's Hashcode.
        /// </summary>
        public static List<ArticleSummary> FilterSummariesByAvailabilityGroup(List<ArticleSummary> input, AvailabilityGroup filterAvailabilityGroup)
        {
            var outputList = new List<ArticleSummary>();
            var listWithOwnGroup = BaseArticleGroupController.GetAllChildrenOfGroup(filterAvailabilityGroup);
            listWithOwnGroup.Add(filterAvailabilityGroup);
            foreach (AvailabilityGroup group in listWithOwnGroup)
            {
                for (var i = 0; i < input.Count; i++)
                {
                    var summary = input[i];
                    if (summary != null)
                    {
                        if (summary.AvailabilityGroups.Any(avg => avg.Hashcode == group.Hashcode) && !outputList.Contains(summary))
                        {
                            outputList.Add(summary);
                        }
                    }
                }
            }
            return outputList;
        }

        /// <summary>
        /// This instance overload only records the trade found by hashcode; the static overload of
        /// the same name does the filtering.
        /// </summary>
        public void FilterSummariesByTrade(string tradeHashcode)
        {
            if (!string.IsNullOrEmpty(tradeHashcode))
            {
                _filterTrade = _dataCollection.Trades[tradeHashcode];
            }
            else
            {
                _filterTrade = null;
            }
        }

        /// <summary>
        /// A null trade returns the input instance unchanged; otherwise summaries are matched with
        /// ==.
        /// </summary>
        public static List<ArticleSummary> FilterSummariesByTrade(List<ArticleSummary> input, Trade filterTrade)
        {
            if (filterTrade != null)
            {
                return input.Where(delegate (ArticleSummary a)
                {
                    return a.Trade == filterTrade;
                }).ToList();
            }

            return input;
        }

        public void FilterByArticleSelectionGroup(ArticleSelectionGroup articleSelectionGroup)
        {
            if (articleSelectionGroup != null)
            {
                _filterArticleSelectionGroup = articleSelectionGroup;
            }
            else
            {
                _filterArticleSelectionGroup = null;
            }
        }

        /// <summary>
        /// With a null group the input is returned unchanged. Listed summaries are taken from the
        /// input first, before narrowing. With filter settings, the input is narrowed by text,
        /// type, variation, trade, availability group, then article group, and listed summaries
        /// that were dropped are appended at the end. Example: input A, B, C; group lists C; text
        /// matches only A; result A, C.
        /// </summary>
        public static List<ArticleSummary> FilterSummariesByArticleSelectionGroup(List<ArticleSummary> input, ArticleSelectionGroup filterArticleSelectionGroup)
        {
            if (filterArticleSelectionGroup != null)
            {
                List<ArticleSummary> summariesToKeep = null;
                if (filterArticleSelectionGroup.ArticleSummaries != null)
                {
                    // Listed summaries are matched by Hashcode, and only those present in the
                    // input can be kept, so a listed summary missing from the input is never
                    // added.
                    var summaryHashcodes = filterArticleSelectionGroup.ArticleSummaries.Select(s => s.Hashcode).ToHashSet();
                    summariesToKeep = input.Where(i => summaryHashcodes.Contains(i.Hashcode)).ToList();
                }

                if (filterArticleSelectionGroup.HasFilterSettings)
                {
                    if (!string.IsNullOrEmpty(filterArticleSelectionGroup.FilterText))
                    {
                        input = FilterSummariesByText(input, filterArticleSelectionGroup.FilterText);
                    }

                    if (filterArticleSelectionGroup.ArticleType != null)
                    {
                        input = FilterSummariesByArticleType(input, filterArticleSelectionGroup.ArticleType.SingleObjectToList());
                    }

                    if (filterArticleSelectionGroup.ArticleVariation != null)
                    {
                        input = FilterSummariesByArticleVariation(input, filterArticleSelectionGroup.ArticleVariation);
                    }

                    if (filterArticleSelectionGroup.Trade != null)
                    {
                        input = FilterSummariesByTrade(input, filterArticleSelectionGroup.Trade);
                    }

                    if (filterArticleSelectionGroup.AvailabilityGroup != null)
                    {
                        input = FilterSummariesByAvailabilityGroup(input, filterArticleSelectionGroup.AvailabilityGroup);
                    }

                    if (filterArticleSelectionGroup.ArticleGroup != null)
                    {
                        input = FilterSummariesByArticleGroup(input, filterArticleSelectionGroup.ArticleGroup);
                    }

                    if (summariesToKeep != null)
                    {
                        foreach (var summaryToKeep in summariesToKeep)
                        {
                            // When no criterion produced a new list, input is still the caller's
                            // list and Add appends to it.
                            if (!input.Any(i => i.Hashcode == summaryToKeep.Hashcode))
                            {
                                input.Add(summaryToKeep);
                            }
                        }
                    }
                }
                else
                {
                    // Without filter settings, only the listed summaries remain. If the group has
                    // no list, this yields an empty list.
                    input = summariesToKeep ?? new List<ArticleSummary>();
                }
            }

            return input;
        }

        /// <summary>
        /// A null selection is ignored and keeps the previous one; only Reset clears it.
        /// </summary>
        public void FilterBySelected(List<string> selected)
        {
            if (selected != null)
            {
                _filterSelected = selected;
            }
        }

        /// <summary>
        /// A summary is kept once as soon as any of its article instances has a selected hashcode;
        /// the break stops scanning its remaining instances.
        /// </summary>
        public static List<ArticleSummary> FilterSummariesBySelectedArticleHashcodes(List<ArticleSummary> input, List<string> filterSelected)
        {
            var outputList = new List<ArticleSummary>();
            for (var i = 0; i < input.Count; i++)
            {
                for (var j = 0; j < input[i].ArticleInstances.Count; j++)
                {
                    if (filterSelected.Contains(input[i].ArticleInstances[j].Hashcode) && !outputList.Contains(input[i]))
                    {
                        outputList.Add(input[i]);
                        break;
                    }
                }
            }
            return outputList;
        }

        /// <summary>
        /// A null summary is ignored and keeps any previous one; only Reset clears it.
        /// </summary>
        public void FilterByArticleSummary(ArticleSummary summary)
        {
            if (summary != null)
            {
                _filterSummary = summary;
            }
        }

        /// <summary>
        /// Returns at most one summary, the first whose Name equals the filter's Name; with two
        /// summaries of that name only the first is returned.
        /// </summary>
        public static List<ArticleSummary> FilterSummariesByArticleSummary(List<ArticleSummary> input, ArticleSummary filterArticleSummary)
        {
            var outputList = new List<ArticleSummary>();
            for (var i = 0; i < input.Count; i++)
            {
                if (input[i].Name == filterArticleSummary.Name)
                {
                    outputList.Add(input[i]);
                    break;
                }
            }
            return outputList;
        }

        /// <summary>
        /// Applies the recorded criteria in order: text or SQL, person, children types, visibility,
        /// the in-memory group criteria (skipped in SQL mode), selection, single summary,
        /// warehouse, storage place, archive. Without a collection, DataCollection.CurrentInstance
        /// is used. limit is only passed on to the SQL filter.
        /// </summary>
        public List<ArticleSummary> FinalFilteredList(DataCollection dataCollection = null, bool sql = false, bool includeNotVisible = false, bool hideArchived = false, int limit = 0, Client client = null)
        {
            var outputList = new List<ArticleSummary>();
            if (dataCollection == null)
            {
                dataCollection = DataCollection.CurrentInstance;
            }

            outputList.AddRange(ArticleSummaries);
            // In SQL mode the SQL filter runs even with no filter text, since it also covers the
            // group, type, variation, trade and selection-group criteria.
            if (!string.IsNullOrEmpty(_filterText) || sql)
            {
                if (sql && dataCollection != null)
                {
                    outputList = FilterSummariesByTextSql(dataCollection, outputList, _filterText, _filterArticleGroup, _filterAvailabilityGroup, _filterArticleSelectionGroup, _filterArticleTypes, _filterArticleVariation, _filterTrade, limit);
                }
                else
                {
                    outputList = FilterSummariesByText(outputList, _filterText);
                }
            }
            if(_filterPerson != null)
            {
                outputList = FilterSummariesByPerson(outputList, _filterPerson);
            }
            // filter by children articles
            if (_filterChildrenArticleForArticleType != null)
            {
                outputList = FilterSummariesByChildrenArticlesForArticleType(outputList, _filterChildrenArticleForArticleType);
            }

            // Not-visible summaries are removed unless includeNotVisible is set.
            if (!includeNotVisible)
            {
                outputList = outputList.Where(a => !a.IsNotVisible).ToList();
            }

            // These criteria were already given to the SQL filter in SQL mode, so they run here
            // only without it; the selection group comes last, after the others have narrowed the
            // list.
            if (!sql)
            {
                if (_filterArticleTypes.Count > 0)
                {
                    outputList = FilterSummariesByArticleType(outputList, _filterArticleTypes);
                }

                if (_filterArticleVariation != null)
                {
                    outputList = FilterSummariesByArticleVariation(outputList, _filterArticleVariation);
                }

                if (_filterArticleGroup != null)
                {
                    outputList = FilterSummariesByArticleGroup(outputList, _filterArticleGroup);
                }

                if (_filterAvailabilityGroup != null)
                {
                    outputList = FilterSummariesByAvailabilityGroup(outputList, _filterAvailabilityGroup);
                }

                if (_filterTrade != null)
                {
                    outputList = FilterSummariesByTrade(outputList, _filterTrade);
                }

                if (_filterArticleSelectionGroup != null)
                {
                    outputList = FilterSummariesByArticleSelectionGroup(outputList, _filterArticleSelectionGroup);
                }
            }

            // The remaining criteria run in both modes, each on the list the previous step left.
            if (_filterSelected != null)
            {
                outputList = FilterSummariesBySelectedArticleHashcodes(outputList, _filterSelected);
            }

            if (_filterSummary != null)
            {
                outputList = FilterSummariesByArticleSummary(outputList, _filterSummary);
            }

            if (_filterWarehouse != null)
            {
                outputList = FilterSummariesByWarehouse(outputList, _filterWarehouse);
            }

            if (_filterWarehouseStoragePlace != null)
            {
                outputList = FilterSummariesByWarehouseStoragePlace(outputList, _filterWarehouseStoragePlace);
            }

            // Archived summaries are removed only when hideArchived is set.
            if (hideArchived)
            {
                outputList = outputList.Where(a => !a.IsArchived).ToList();
            }

            // Every returned summary gets the current warehouse and storage place filters, null
            // when none is set. These are shared summary objects, so a later call overwrites the
            // values set here.
            outputList.ForEach(delegate (ArticleSummary s)
            {
                s.CountFilterWarehouse = _filterWarehouse;
            });
            outputList.ForEach(delegate (ArticleSummary s)
            {
                s.CountFilterWarehouseStoragePlace = _filterWarehouseStoragePlace;
            });

            // Client override data is applied to the final list only, after all filtering.
            ArticleSummaryController.SetClientOverrideData(dataCollection, outputList, client);

            return outputList;
        }
    }
}
