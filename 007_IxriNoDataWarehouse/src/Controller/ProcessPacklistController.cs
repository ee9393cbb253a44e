/*
 * Builds the rows of a packing list for one process out of its positions. The public entry method
 * turns each top-level position into one or more PacklistArticle rows, adds grouping headlines for
 * the chosen PacklistType and sorts them. It then inserts container and reference children after
 * their parents, sets nesting depths and name prefixes, and appends shown article or service
 * positions that got no row, marked with "?". Last it adds page breaks before headlines. SortIndex
 * is renumbered between these steps, so later steps rely on the order that earlier ones leave. The
 * public string helpers format supplier and storage-place summaries such as "2x A," plus a newline
 * and "1x B".
 */
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>
    /// Stateless controller: every member is static and all working state lives in the list of
    /// PacklistArticle rows passed between the steps.
    /// </summary>
    public class ProcessPacklistController
    {
        /// <summary>
        /// Limit shared by the depth pass and both child-insertion passes. Once a recursion goes
        /// past it, an ExceptionLog is created and that branch stops, so a cycle of parent
        /// hashcodes cannot recurse without end.
        /// </summary>
        const int MAX_RECURSION_DEPTH = 10;

        /// <summary>
        /// Returns the finished, ordered rows. A null or empty filteredPositions means every
        /// position of the process is used. Ordered quantities and display indexes are always
        /// computed over all process positions, even when a filter is given. Positions with a
        /// parent or reference parent get no row in the first pass. They only appear through the
        /// container and reference insertion steps, or as "?" rows when those steps did not reach
        /// them.
        /// </summary>
        public static List<PacklistArticle> CreateGroupedPacklistArticlesForProcess(DataCollection dataCollection, Process process, PacklistType packlistType, List<Position> filteredPositions = null)
        {
            List<PacklistArticle> packlistArticles = new List<PacklistArticle>();

            if (filteredPositions == null || filteredPositions.Count == 0)
            {
                filteredPositions = process.Positions.ToList();
            }

            // Must run before any row is built, because GetPacklistArticleForRegularArticle reads
            // position.OrderedQuantity to choose between order suppliers and external article
            // suppliers.
            OrderConnectionController.CalculatePositionOrderedQuantity(dataCollection, process, process.Positions);

            // Works on a copy, so sorting by Pos below leaves the caller's list and
            // filteredPositions in their own order. InsertNotAssignedPositions later uses that
            // uncloned list.
            List<Position> filteredPositionsCloned = filteredPositions.ToList();

            // Fills DisplayIndexColumn on every position, which each row copies into
            // PositionIndex.
            Position.CalculatePositionDisplayIndex(dataCollection.Configuration, process.Positions, null);
            // Rows are created in position order (Pos), so equal later sort keys keep this order
            // through the stable LINQ sorts.
            filteredPositionsCloned = filteredPositionsCloned.OrderBy(pos => pos.Pos).ToList();

            foreach (Position position in filteredPositionsCloned)
            {
                if (position.ShowOnPacklist == true)
                {
                    // True only for positions that hang under neither a container parent nor a
                    // reference parent.
                    bool articlePositionCondition = string.IsNullOrEmpty(position.ParentPositionHashcode) && string.IsNullOrEmpty(position.ReferenceParentPositionHashcode);
                    // Text positions without an article summary become name-only rows with no
                    // amount.
                    bool textPositionCondition = position.ArticleSummary == null && position.PositionType == PositionType.Text;
                    // Article positions without a summary are free, configurable articles whose
                    // summary is built from the position's own fields.
                    bool generalArticlePositionCondition = position.ArticleSummary == null && position.PositionType == PositionType.Article;
                    // Positions with a summary only qualify here when they are top level. Their
                    // children are added later by CreateInsertContainerChildren and
                    // CreateInsertReferenceChildren.
                    bool regularArticlePositionCondition = position.ArticleSummary != null && articlePositionCondition;

                    bool positionCondition = textPositionCondition || generalArticlePositionCondition || regularArticlePositionCondition;
                    // positionCondition is passed as nameIsBold in all three branches below.
                    // Inside this block it is always true, so every first-pass row is bold.
                    if (positionCondition == true)
                    {
                        if (textPositionCondition == true)
                        {
                            packlistArticles.Add(ProcessPacklistController.CreateTextPositionPacklistArticle(dataCollection, position, positionCondition, null, packlistType));
                        }
                        else if (generalArticlePositionCondition == true)
                        {
                            packlistArticles.Add(ProcessPacklistController.CreateConfigurablePositionPacklistArticle(dataCollection, position, positionCondition, null, packlistType));
                        }
                        else if (regularArticlePositionCondition == true)
                        {
                            // A regular article can produce several rows, one for each follow-up
                            // state of its assigned articles, hence AddRange.
                            packlistArticles.AddRange(ProcessPacklistController.GetPacklistArticlesForRegularArticle(dataCollection, process, position, positionCondition, null, packlistType));
                        }
                    }
                }
            }

            // Headlines are added and the list is re-sorted before children are inserted. Children
            // are placed right after their parent by list index, so the parent's final place must
            // already be known.
            packlistArticles = CreateAddHeadlinesForPacklistArticles(dataCollection, packlistType, packlistArticles);

            // Container children go in first, then reference children. Each pass only walks the
            // rows that existed when it started.
            CreateInsertContainerChildren(dataCollection, process, packlistArticles, filteredPositionsCloned, packlistType);
            CreateInsertReferenceChildren(dataCollection, process, packlistArticles, filteredPositionsCloned, packlistType);

            // Depths and prefixes are computed only after both insertions, because they come from
            // parent hashcodes among all rows now in the list.
            CalculateSetRecursionDepth(packlistArticles);

            // Renumbers SortIndex to 1..n so the "?" rows added next can be told apart and ranked
            // within the same numbering.
            SetSortIndexForPacklistArticles(packlistArticles);

            // Runs after the tree is built, so any shown article or service position whose
            // hashcode is still missing from the rows gets added once more.
            InsertNotAssignedPositions(dataCollection, process, packlistArticles, packlistType, filteredPositions);

            SetSortIndexForPacklistArticles(packlistArticles);

            // Page breaks are inserted next to headlines by list index and take the headline's
            // SortIndex, so this must come after the last content change.
            CreateHeadlinesForRootArticle(packlistArticles);

            // Final renumbering, so the returned SortIndex values run 1..n over all rows, page
            // breaks included.
            SetSortIndexForPacklistArticles(packlistArticles);

            return packlistArticles;
        }

        /// <summary>
        /// Adds one headline row per group for the grouped packlist types and returns a new sorted
        /// list, so the caller must use the return value. For other types no headline is added and
        /// the rows are only sorted by SortIndex and then Name. Headlines take the smallest
        /// SortIndex of their group, so each one sorts level with the first row of its group.
        /// </summary>
        private static List<PacklistArticle> CreateAddHeadlinesForPacklistArticles(DataCollection dataCollection, PacklistType packlistType, List<PacklistArticle> packlistArticles)
        {
            if (packlistType == PacklistType.GroupedBySubGroup)
            {
                // Headlines are computed from the rows before they are added, so headlines never
                // produce headlines of their own.
                List<PacklistArticle> subgroupHeadlines = GetSubGroupHeadlines(dataCollection, packlistArticles);
                packlistArticles.AddRange(subgroupHeadlines);

                // For subgroup grouping the group name is already in the SubGroupName text,
                // prefixed like "SG03 - ...". Sorting by SortIndex first keeps position order, and
                // the group name breaks ties with headlines.
                packlistArticles = packlistArticles.OrderBy(a => a.SortIndex).ThenBy(a => a.SubGroupName).ThenBy(a => a.GetProperty("Name")).ThenBy(a => a.GetProperty("HasForwardFollowUpConnection")).ThenBy(a => a.GetProperty("HasBackwardFollowUpConnection")).ToList();
            }
            else if (packlistType == PacklistType.GroupedBySubGroupAndTrade)
            {
                List<PacklistArticle> subGroupTradeHeadlines = GetSubGroupTradeHeadlines(dataCollection, packlistArticles);
                packlistArticles.AddRange(subGroupTradeHeadlines);

                // Here the concatenated subgroup and trade text is the primary key, so each group
                // stays together no matter where its positions lie.
                packlistArticles = packlistArticles.OrderBy(a => a.SubGroupTradeName).ThenBy(a => a.SortIndex).ThenBy(a => a.GetProperty("Name")).ThenBy(a => a.GetProperty("HasForwardFollowUpConnection")).ThenBy(a => a.GetProperty("HasBackwardFollowUpConnection")).ToList();
            }
            else if (packlistType == PacklistType.GroupedByArticleGroup)
            {
                List<PacklistArticle> articleGroupHeadlines = GetArticleGroupHeadlines(dataCollection, packlistArticles);
                packlistArticles.AddRange(articleGroupHeadlines);

                // Ordered by the ArticleGroup object first and then by SortIndex, so rows of the
                // same group come together.
                packlistArticles = packlistArticles.OrderBy(a => a.Summary.ArticleGroup).ThenBy(a => a.SortIndex).ThenBy(a => a.GetProperty("Name")).ThenBy(a => a.GetProperty("HasForwardFollowUpConnection")).ThenBy(a => a.GetProperty("HasBackwardFollowUpConnection")).ToList();
            }
            else if (packlistType == PacklistType.GroupedByTrade)
            {
                List<PacklistArticle> tradeHeadlines = GetTradeHeadlines(dataCollection, packlistArticles);
                packlistArticles.AddRange(tradeHeadlines);

                // Ordered by the Trade object first, like the article-group case.
                packlistArticles = packlistArticles.OrderBy(a => a.Summary.Trade).ThenBy(a => a.SortIndex).ThenBy(a => a.GetProperty("Name")).ThenBy(a => a.GetProperty("HasForwardFollowUpConnection")).ThenBy(a => a.GetProperty("HasBackwardFollowUpConnection")).ToList();
            }
            else
            {
                packlistArticles = packlistArticles.OrderBy(a => a.SortIndex).ThenBy(a => a.GetProperty("Name")).ToList();
            }

            return packlistArticles;
        }

        /// <summary>
        /// Finds positions from the filtered list that are shown on the packlist, are of type
        /// Article or Service and have a non-empty hashcode, yet have no row so far. Each one is
        /// added through the regular-article builder with nameIsBold false. Every resulting row
        /// gets the prefix "?" so it stands out as not placed in the tree. Positions with an empty
        /// hashcode are never added here.
        /// </summary>
        private static void InsertNotAssignedPositions(DataCollection dataCollection, Process process, List<PacklistArticle> packlistArticles, PacklistType packlistType, List<Position> filteredPositions)
        {
            List<Position> notAssignedPositions = filteredPositions
                .Where(p => p.ShowOnPacklist == true && (p.PositionType == PositionType.Article || p.PositionType == PositionType.Service)).ToList();

            // Snapshot of the hashcodes that already have rows. Rows added in this loop are not
            // looked up again, so a position appearing twice in filteredPositions could be added
            // twice.
            List<string> positionHashcodesDisplayedOnPacklist = packlistArticles.Select(pa => pa.PositionHashcode).ToList();
            foreach (Position position in notAssignedPositions.Where(p => !string.IsNullOrEmpty(p.Hashcode) && !positionHashcodesDisplayedOnPacklist.Contains(p.Hashcode)).ToList())
            {
                List<PacklistArticle> resultPacklistArticles = GetPacklistArticlesForRegularArticle(dataCollection, process, position, false, null, packlistType);

                foreach (PacklistArticle packlistArticle in resultPacklistArticles)
                {
                    packlistArticle.OverrideArticleNamePrefix = "?";
                }

                packlistArticles.AddRange(resultPacklistArticles);
            }
        }

        /// <summary>
        /// Sets RecursionDepth and the name prefix for every row that has a Position, in two
        /// passes. The first starts from rows without a container parent, the second from rows
        /// without a reference parent. Both start at depth 0, and the recursive step only ever
        /// raises a depth. A row reached through both a container path and a reference path
        /// therefore keeps the larger depth. Headline and page-break rows have no Position and are
        /// skipped.
        /// </summary>
        private static void CalculateSetRecursionDepth(List<PacklistArticle> packlistArticles)
        {
            List<PacklistArticle> rootArticles = packlistArticles.Where(pa => pa.Position != null && string.IsNullOrEmpty(pa.Position.ParentPositionHashcode)).ToList();
            int recursionDepth = 0;

            foreach (PacklistArticle rootArticle in rootArticles)
            {
                // RecursionDepth 0 means "not yet set". A root already placed deeper by an earlier
                // path keeps that depth.
                if (rootArticle.RecursionDepth == 0)
                {
                    rootArticle.RecursionDepth = recursionDepth;
                }

                ProcessPacklistController.AugmentRecursionDepthRecursive(packlistArticles, recursionDepth, rootArticle);
            }

            // Second pass from reference roots, so children reached only through reference links
            // also get depths. The set overlaps with the first pass, for example a container child
            // without a reference parent.
            List<PacklistArticle> rootArticlesReference = packlistArticles.Where(pa => pa.Position != null && string.IsNullOrEmpty(pa.Position.ReferenceParentPositionHashcode)).ToList();
            recursionDepth = 0;

            foreach (PacklistArticle rootArticle in rootArticlesReference)
            {
                if (rootArticle.RecursionDepth == 0)
                {
                    rootArticle.RecursionDepth = recursionDepth;
                }

                ProcessPacklistController.AugmentRecursionDepthRecursive(packlistArticles, recursionDepth, rootArticle);
            }
        }

        /// <summary>
        /// Walks the tree below sourcePacklistArticle. Children are the rows whose
        /// ParentPositionHashcode matches the source's hashcode; references are the rows whose
        /// ReferenceParentPositionHashcode matches it. Each one gets depth recursionDepth + 1 if
        /// unset, and a prefix chosen by whether it has a container parent. Example: a container
        /// child two levels down gets depth 2 and prefix "------&gt;", a reference child one level
        /// down gets "&lt;---". Several rows can share one hashcode, because a position can yield
        /// several rows, and all of them are matched.
        /// </summary>
        private static void AugmentRecursionDepthRecursive(List<PacklistArticle> packlistArticles, int recursionDepth, PacklistArticle sourcePacklistArticle)
        {
            // Guard against cycles or very deep nesting. The branch is dropped and the rows below
            // it keep whatever depth they already had.
            if (recursionDepth > ProcessPacklistController.MAX_RECURSION_DEPTH)
            {
                new ExceptionLog($"ERROR! More than {ProcessPacklistController.MAX_RECURSION_DEPTH} recursions on building packing list.", DataCollection.CurrentInstance.Configuration.LogPath);
                return;
            }

            List<PacklistArticle> childArticles = packlistArticles.Where(pa => pa.Position != null && !string.IsNullOrEmpty(pa.Position.ParentPositionHashcode) && pa.Position.ParentPositionHashcode == sourcePacklistArticle.Position.Hashcode).ToList();
            List<PacklistArticle> referenceArticles = packlistArticles.Where(pa => pa.Position != null && !string.IsNullOrEmpty(pa.Position.ReferenceParentPositionHashcode) && pa.Position.ReferenceParentPositionHashcode == sourcePacklistArticle.Position.Hashcode).ToList();
            // Only raises the depth, never lowers it, and then rebuilds the prefix to match the
            // new depth.
            if (recursionDepth > sourcePacklistArticle.RecursionDepth)
            {
                sourcePacklistArticle.RecursionDepth = recursionDepth;

                bool isContainerChild = false;
                if (sourcePacklistArticle.Position != null)
                {
                    isContainerChild = !string.IsNullOrEmpty(sourcePacklistArticle.Position.ParentPositionHashcode);
                }

                sourcePacklistArticle.OverrideArticleNamePrefix = isContainerChild ? ProcessPacklistController.GetContainerChildPrefix(sourcePacklistArticle.RecursionDepth) : ProcessPacklistController.GetReferenceChildPrefix(sourcePacklistArticle.RecursionDepth);
            }

            // From here recursionDepth is the depth for the source's direct children.
            recursionDepth++;

            if (childArticles != null && childArticles.Count > 0)
            {
                foreach (PacklistArticle childArticle in childArticles)
                {
                    // Only a zero depth is overwritten here. Deeper values are handled by the
                    // raise check when the recursive call runs for this child.
                    if (childArticle.RecursionDepth == 0)
                    {
                        childArticle.RecursionDepth = recursionDepth;
                    }

                    bool isContainerChild = false;
                    if (childArticle.Position != null)
                    {
                        isContainerChild = !string.IsNullOrEmpty(childArticle.Position.ParentPositionHashcode);
                    }

                    // The prefix is built from the depth before the recursive call. If the call
                    // raises the depth, it rebuilds the prefix itself.
                    childArticle.OverrideArticleNamePrefix = isContainerChild ? ProcessPacklistController.GetContainerChildPrefix(childArticle.RecursionDepth) : ProcessPacklistController.GetReferenceChildPrefix(childArticle.RecursionDepth);

                    ProcessPacklistController.AugmentRecursionDepthRecursive(packlistArticles, recursionDepth, childArticle);
                }
            }

            // Reference children are handled after container children with the same depth rules. A
            // row that is both kind of child is matched in both lists and gets the container
            // prefix each time.
            if (referenceArticles != null && referenceArticles.Count > 0)
            {
                foreach (PacklistArticle referenceArticle in referenceArticles)
                {
                    if (referenceArticle.RecursionDepth == 0)
                    {
                        referenceArticle.RecursionDepth = recursionDepth;
                    }

                    bool isContainerChild = false;
                    if (referenceArticle.Position != null)
                    {
                        isContainerChild = !string.IsNullOrEmpty(referenceArticle.Position.ParentPositionHashcode);
                    }

                    referenceArticle.OverrideArticleNamePrefix = isContainerChild ? ProcessPacklistController.GetContainerChildPrefix(referenceArticle.RecursionDepth) : ProcessPacklistController.GetReferenceChildPrefix(referenceArticle.RecursionDepth);

                    ProcessPacklistController.AugmentRecursionDepthRecursive(packlistArticles, recursionDepth, referenceArticle);
                }
            }
        }

        /// <summary>
        /// Renumbers SortIndex to 1..n on the shared row objects, ordered by MetaHeadlineName and
        /// then the current SortIndex. The sorted list is local only: the caller's list keeps its
        /// element order, and only the numbers on the rows change. Because LINQ OrderBy is stable,
        /// rows with equal keys keep their current list order. Example: rows (groupB, 103),
        /// (groupA, 105), (groupA, 101) get 3, 2 and 1.
        /// </summary>
        private static void SetSortIndexForPacklistArticles(List<PacklistArticle> packlistArticles)
        {
            packlistArticles = packlistArticles.OrderBy(p => p.MetaHeadlineName).ThenBy(p => p.SortIndex).ToList();

            for (int i = 0; i < packlistArticles.Count; i++)
            {
                packlistArticles[i].SortIndex = i + 1;
            }
        }

        /// <summary>
        /// Walks a snapshot of the current rows, because the recursive step inserts into
        /// packlistArticles while this loop runs. Each source starts with a safety depth of 0, so
        /// the limit counts the nesting below one row, not the total.
        /// </summary>
        private static void CreateInsertContainerChildren(DataCollection dataCollection, Process process, List<PacklistArticle> packlistArticles, List<Position> positionsToExport, PacklistType packlistType)
        {
            List<PacklistArticle> packlistArticlesClone = packlistArticles.ToList();

            int securityRecursionDepth = 0;

            for (int i = 0; i < packlistArticlesClone.Count; i++)
            {
                InsertContainerChildrenRecursive(dataCollection, process, packlistArticles, positionsToExport, packlistArticlesClone[i], packlistType, securityRecursionDepth);
            }
        }

        /// <summary>
        /// For a row whose summary is a Container, builds rows for the visible child positions
        /// (IsHiddenOnPacklist false) whose ParentPositionHashcode equals the row's hashcode, in
        /// Pos order. Each child first has its own container and reference children inserted, so
        /// grandchildren are handled before their parent. A child's rows are only collected if no
        /// row with its hashcode exists yet, which keeps children already placed from being
        /// duplicated. The collected rows go right after the source row. Rows without a summary are
        /// skipped entirely.
        /// </summary>
        private static void InsertContainerChildrenRecursive(DataCollection dataCollection, Process process, List<PacklistArticle> packlistArticles, List<Position> positionsToExport, PacklistArticle sourcePacklistArticle, PacklistType packlistType, int securityRecursionDepth)
        {
            if (sourcePacklistArticle.Summary != null)
            {
                // securityRecursionDepth is passed by value, so each branch counts its own nesting
                // depth.
                securityRecursionDepth++;

                if (securityRecursionDepth > ProcessPacklistController.MAX_RECURSION_DEPTH)
                {
                    new ExceptionLog($"ERROR! More than {ProcessPacklistController.MAX_RECURSION_DEPTH} recursions on inserting container children recursive. Last depth: {securityRecursionDepth}", DataCollection.CurrentInstance.Configuration.LogPath);
                    return;
                }

                if (sourcePacklistArticle.Summary.ArticleVariation == Models.Enum.ArticleVariation.Container)
                {
                    // Visibility here is judged by IsHiddenOnPacklist, not by ShowOnPacklist as in
                    // the first pass.
                    List<Position> containerChildren = process.Positions.Where(p => p.IsHiddenOnPacklist == false && !string.IsNullOrEmpty(p.ParentPositionHashcode) && p.ParentPositionHashcode == sourcePacklistArticle.PositionHashcode).OrderBy(p => p.Pos).ToList();
                    if (containerChildren != null && containerChildren.Count > 0)
                    {
                        List<PacklistArticle> newRootArticles = new List<PacklistArticle>();

                        foreach (Position childPosition in containerChildren)
                        {
                            // A child is bold when at least one shown position has it as container
                            // or reference parent, so rows that have children below them stand
                            // out.
                            bool isBold = process.Positions.Count(p => p.ShowOnPacklist == true && (p.ParentPositionHashcode == childPosition.Hashcode || p.ReferenceParentPositionHashcode == childPosition.Hashcode)) > 0 ? true : false;

                            // Children inherit the source's MetaHeadlineName, so they sort within
                            // the parent's group even when their own subgroup or trade differs.
                            List<PacklistArticle> resultPacklistArticles = ProcessPacklistController.GetPacklistArticlesForRegularArticle(dataCollection, process, childPosition, isBold, sourcePacklistArticle.MetaHeadlineName, packlistType);
                            // Only the first row of the child is used as the source for the deeper
                            // recursion. All of its rows are still inserted below.
                            PacklistArticle packlistArticleToAdd = resultPacklistArticles.First();

                            ProcessPacklistController.InsertContainerChildrenRecursive(dataCollection, process, packlistArticles, positionsToExport, packlistArticleToAdd, packlistType, securityRecursionDepth);
                            ProcessPacklistController.InsertReferenceChildrenRecursive(dataCollection, process, packlistArticles, positionsToExport, packlistArticleToAdd, packlistType, securityRecursionDepth);

                            if (packlistArticles.Count(pa => pa.PositionHashcode == packlistArticleToAdd.PositionHashcode) == 0)
                            {
                                newRootArticles.AddRange(resultPacklistArticles);
                            }
                        }

                        if (newRootArticles.Count > 0)
                        {
                            // Inserts directly after the source row's current index, so the
                            // children appear in Pos order right after their parent.
                            int indexToInsertAt = packlistArticles.IndexOf(sourcePacklistArticle);
                            packlistArticles.InsertRange(indexToInsertAt + 1, newRootArticles);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same snapshot-driven walk as CreateInsertContainerChildren, but for reference links. It
        /// runs over the list as it stands after container insertion, so inserted container
        /// children are also checked for references.
        /// </summary>
        private static void CreateInsertReferenceChildren(DataCollection dataCollection, Process process, List<PacklistArticle> packlistArticles, List<Position> positionsToExport, PacklistType packlistType)
        {
            List<PacklistArticle> packlistArticlesClone = packlistArticles.ToList();

            int securityRecursionDepth = 0;

            for (int i = 0; i < packlistArticlesClone.Count; i++)
            {
                InsertReferenceChildrenRecursive(dataCollection, process, packlistArticles, positionsToExport, packlistArticlesClone[i], packlistType, securityRecursionDepth);
            }
        }

        /// <summary>
        /// Like InsertContainerChildrenRecursive, but for positions whose
        /// ReferenceParentPositionHashcode equals the source row's hashcode. This is not limited to
        /// container articles, only to rows with a summary. Unlike the container case, only the
        /// first row of each child is inserted, even when a child position yields several follow-up
        /// rows.
        /// </summary>
        private static void InsertReferenceChildrenRecursive(DataCollection dataCollection, Process process, List<PacklistArticle> packlistArticles, List<Position> positionsToExport, PacklistArticle sourcePacklistArticle, PacklistType packlistType, int securityRecursionDepth)
        {
            if (sourcePacklistArticle.Summary != null)
            {
                securityRecursionDepth++;
                if (securityRecursionDepth > ProcessPacklistController.MAX_RECURSION_DEPTH)
                {
                    new ExceptionLog($"ERROR! More than {ProcessPacklistController.MAX_RECURSION_DEPTH} recursions on inserting reference children recursive. Last depth: {securityRecursionDepth}", DataCollection.CurrentInstance.Configuration.LogPath);
                    return;
                }

                // Reference children are matched against every process position, not only the
                // filtered ones, so a filter cannot hide a referenced child whose parent is shown.
                List<Position> referenceChildren = process.Positions.Where(p => p.IsHiddenOnPacklist == false && !string.IsNullOrEmpty(p.ReferenceParentPositionHashcode) && p.ReferenceParentPositionHashcode == sourcePacklistArticle.PositionHashcode).OrderBy(p => p.Pos).ToList();
                if (referenceChildren != null && referenceChildren.Count > 0)
                {
                    List<PacklistArticle> newRootArticles = new List<PacklistArticle>();

                    foreach (Position childPosition in referenceChildren)
                    {
                        bool isBold = process.Positions.Count(p => p.ShowOnPacklist == true && (p.ParentPositionHashcode == childPosition.Hashcode || p.ReferenceParentPositionHashcode == childPosition.Hashcode)) > 0 ? true : false;

                        List<PacklistArticle> resultPacklistArticles = ProcessPacklistController.GetPacklistArticlesForRegularArticle(dataCollection, process, childPosition, isBold, sourcePacklistArticle.MetaHeadlineName, packlistType);
                        PacklistArticle packlistArticleToAdd = resultPacklistArticles.First();

                        ProcessPacklistController.InsertContainerChildrenRecursive(dataCollection, process, packlistArticles, positionsToExport, packlistArticleToAdd, packlistType, securityRecursionDepth);
                        ProcessPacklistController.InsertReferenceChildrenRecursive(dataCollection, process, packlistArticles, positionsToExport, packlistArticleToAdd, packlistType, securityRecursionDepth);

                        // Skips a child that already has a row with its hashcode, so a position
                        // reached through several paths is inserted only once.
                        if (packlistArticles.Count(pa => pa.PositionHashcode == packlistArticleToAdd.PositionHashcode) == 0)
                        {
                            newRootArticles.Add(packlistArticleToAdd);
                        }
                    }

                    if (newRootArticles.Count > 0)
                    {
                        int indexToInsertAt = packlistArticles.IndexOf(sourcePacklistArticle);
                        packlistArticles.InsertRange(indexToInsertAt + 1, newRootArticles);
                    }
                }
            }
        }

        /// <summary>
        /// Sets a child row's prefix from its parent's depth instead of its own, with the container
        /// prefix when the position has a container parent and the reference prefix otherwise.
        /// </summary>
        private static void SetPrefixByInsertReferenceChildrenRecursion(List<PacklistArticle> packlistArticles, Position childPosition, PacklistArticle packlistArticleToAdd)
        {
            bool isContainerChild = !string.IsNullOrEmpty(childPosition.ParentPositionHashcode);
            int parentRecursionDepth = ProcessPacklistController.GetParentRecursionDepth(packlistArticles, childPosition);
            packlistArticleToAdd.OverrideArticleNamePrefix = isContainerChild ? ProcessPacklistController.GetContainerChildPrefix(parentRecursionDepth) : ProcessPacklistController.GetReferenceChildPrefix(parentRecursionDepth);
        }

        /// <summary>
        /// Looks up the parent row by container parent hashcode first and by reference parent
        /// hashcode second, and returns its RecursionDepth. Returns 0 when neither parent has a
        /// row. If several rows share the hashcode, the first in list order is used.
        /// </summary>
        private static int GetParentRecursionDepth(List<PacklistArticle> packlistArticles, Position childPosition)
        {
            int parentRecursionDepth = 0;
            PacklistArticle parentPacklistArticle = packlistArticles.FirstOrDefault(pa => pa.PositionHashcode == childPosition.ParentPositionHashcode);
            PacklistArticle referenceParentPacklistArticle = packlistArticles.FirstOrDefault(pa => pa.PositionHashcode == childPosition.ReferenceParentPositionHashcode);
            if (parentPacklistArticle != null)
            {
                parentRecursionDepth = parentPacklistArticle.RecursionDepth;
            }
            else if (referenceParentPacklistArticle != null)
            {
                parentRecursionDepth = referenceParentPacklistArticle.RecursionDepth;
            }

            return parentRecursionDepth;
        }

        /// <summary>
        /// Builds three dashes per depth level and then "&gt;". Depth 0 gives "&gt;", depth 1 gives
        /// "---&gt;", depth 3 gives "---------&gt;".
        /// </summary>
        private static string GetContainerChildPrefix(int recursionDepth)
        {
            StringBuilder stringBuilder = new StringBuilder();
            for (int i = 0; i < recursionDepth; i++)
            {
                stringBuilder.Append("---");
            }
            stringBuilder.Append(">");

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Mirror of the container prefix: "&lt;" followed by three dashes per level, so depth 0
        /// gives "&lt;" and depth 2 gives "&lt;------".
        /// </summary>
        private static string GetReferenceChildPrefix(int recursionDepth)
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("<");
            for (int i = 0; i < recursionDepth; i++)
            {
                stringBuilder.Append("---");
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Inserts a page-break row before every grouping headline and then drops a break that
        /// lands first, so the list never opens with a break. Each break copies the headline's
        /// SortIndex and MetaHeadlineName. Since the break sits before the headline in the list and
        /// the renumbering sort is stable, the break always ranks just ahead of its headline.
        /// </summary>
        private static void CreateHeadlinesForRootArticle(List<PacklistArticle> packlistArticles)
        {
            // Fresh numbering first, so each headline has a distinct SortIndex for its break to
            // copy.
            ProcessPacklistController.SetSortIndexForPacklistArticles(packlistArticles);

            // Iterates a snapshot, because inserting into packlistArticles shifts the indexes.
            // IndexOf looks each headline up again in the live list.
            List<PacklistArticle> tmpRootArticles = packlistArticles.ToList();
            for (int i = 0; i < tmpRootArticles.Count; i++)
            {
                if (tmpRootArticles[i].IsGroupingHeadline)
                {
                    PacklistArticle pageBreakPacklistArticle = new PacklistArticle();
                    pageBreakPacklistArticle.IsPageBreak = true;
                    pageBreakPacklistArticle.SortIndex = tmpRootArticles[i].SortIndex;
                    pageBreakPacklistArticle.MetaHeadlineName = tmpRootArticles[i].MetaHeadlineName;
                    int idx = packlistArticles.IndexOf(tmpRootArticles[i]);
                    packlistArticles.Insert(idx, pageBreakPacklistArticle);
                }
            }

            // After this, SortIndex 1 goes to whichever row ranks first by MetaHeadlineName and
            // SortIndex, which is the break of the first group when that group has a headline.
            ProcessPacklistController.SetSortIndexForPacklistArticles(packlistArticles);

            // Only a break ranked first is removed. Later breaks stay, so every group after the
            // first starts on a new page.
            PacklistArticle packlistArticlePageBreak = packlistArticles.FirstOrDefault(pa => pa.IsPageBreak == true && pa.SortIndex == 1);
            if (packlistArticlePageBreak != null)
            {
                packlistArticles.Remove(packlistArticlePageBreak);
            }
        }

        /// <summary>
        /// Builds the row for an article position with no catalogue summary. A new ArticleSummary
        /// is filled from the position's name, price, tax, cost centers and account, the account
        /// being used for all four income accounts. The amount is ChargedAmount cast to int, which
        /// drops the fraction (2.7 becomes 2). SortIndex starts at 100 + Pos, the same scheme as
        /// the other builders, before the later renumbering.
        /// </summary>
        private static PacklistArticle CreateConfigurablePositionPacklistArticle(DataCollection dataCollection, Position position, bool nameIsBold, string metaSubGroupTradeName, PacklistType packlistType)
        {
            PacklistArticle packlistArticle = new PacklistArticle(new ArticleSummary()
            {
                Name = position.Name,
                Info = position.ArticleSummary?.Info,
                Info2 = position.ArticleSummary?.Info2,
                Info3 = position.ArticleSummary?.Info3,
                Price1GeneralPrice = position.SinglePrice,
                Tax = position.Tax,
                CostCenter = position.CostCenter,
                CounterCostCenter = position.CounterCostCenter,
                NationalIncomeAccount = position.Account,
                InternationalIncomeAccount = position.Account,
                FiscalUnityIncomeAccount = position.Account,
                EconomicUnionIncomeAccount = position.Account
            }, (int)position.ChargedAmount);
            packlistArticle.SortIndex = 100 + position.Pos;
            packlistArticle.Position = position;
            packlistArticle.PositionHashcode = position.Hashcode;
            packlistArticle.PositionIndex = position.DisplayIndexColumn;
            packlistArticle.SubGroupName = ProcessPacklistController.GetSubgroupNameForPosition(dataCollection, position, packlistType);
            packlistArticle.Info = position.ArticleSummary?.Info;
            packlistArticle.Info2 = position.ArticleSummary?.Info2;
            packlistArticle.Info3 = position.ArticleSummary?.Info3;
            packlistArticle.SubGroupTradeName = ProcessPacklistController.GetConcattedSubgroupTradeNameForPosition(dataCollection, position);

            // Group name comes from the packlist type. Trade and article group are read from the
            // newly built summary, which sets neither field in its initializer, so the "no trade"
            // and "no group" headlines apply unless the constructor sets them.
            if (string.IsNullOrEmpty(packlistArticle.MetaHeadlineName))
            {
                if (packlistType == PacklistType.GroupedBySubGroup)
                {
                    packlistArticle.MetaHeadlineName = packlistArticle.SubGroupName;
                }
                else if (packlistType == PacklistType.GroupedBySubGroupAndTrade)
                {
                    packlistArticle.MetaHeadlineName = packlistArticle.SubGroupTradeName;
                }
                else if (packlistType == PacklistType.GroupedByTrade)
                {
                    string tradeName = ProcessPacklistController.GetTradeNameAsMetaHeadline(dataCollection, null);
                    if (packlistArticle.Summary != null && packlistArticle.Summary.Trade != null)
                    {
                        tradeName = ProcessPacklistController.GetTradeNameAsMetaHeadline(dataCollection, packlistArticle.Summary.Trade);
                    }
                    packlistArticle.MetaHeadlineName = tradeName;
                }
                else if (packlistType == PacklistType.GroupedByArticleGroup)
                {
                    string articleGroupName = ProcessPacklistController.GetArticleGroupNameAsMetaHeadline(dataCollection, null);
                    if (packlistArticle.Summary != null && packlistArticle.Summary.ArticleGroup != null)
                    {
                        articleGroupName = ProcessPacklistController.GetArticleGroupNameAsMetaHeadline(dataCollection, packlistArticle.Summary.ArticleGroup);
                    }
                    packlistArticle.MetaHeadlineName = articleGroupName;
                }
            }

            packlistArticle.NameIsBold = nameIsBold;

            // Working days are only filled for certain process and position types. See
            // AugmentWorkingDaysProperty.
            ProcessPacklistController.AugmentWorkingDaysProperty(position, packlistArticle);

            return packlistArticle;
        }

        /// <summary>
        /// Builds a name-only row for a text position. A placeholder ArticleInstance is created
        /// whose summary lists that instance and carries the position's name, since PacklistArticle
        /// is built from an instance. The amount is 0 with NoAmount set, so no quantity is shown.
        /// Weights, info fields, suppliers and working days are not set for text rows.
        /// </summary>
        private static PacklistArticle CreateTextPositionPacklistArticle(DataCollection dataCollection, Position position, bool nameIsBold, string propertyToGroupBy, PacklistType packlistType)
        {
            ArticleInstance fakeArticle = new ArticleInstance();
            fakeArticle.Summary = new ArticleSummary();
            fakeArticle.Summary.ArticleInstances.Add(fakeArticle);
            fakeArticle.Summary.Name = position.Name;

            PacklistArticle packlistArticle = new PacklistArticle(fakeArticle, 0);
            packlistArticle.NoAmount = true;
            packlistArticle.SortIndex = 100 + position.Pos;
            packlistArticle.Position = position;
            packlistArticle.PositionHashcode = position.Hashcode;
            packlistArticle.PositionIndex = position.DisplayIndexColumn;
            packlistArticle.SubGroupName = ProcessPacklistController.GetSubgroupNameForPosition(dataCollection, position, packlistType);
            packlistArticle.SubGroupTradeName = ProcessPacklistController.GetConcattedSubgroupTradeNameForPosition(dataCollection, position);

            if (string.IsNullOrEmpty(packlistArticle.MetaHeadlineName))
            {
                if (packlistType == PacklistType.GroupedBySubGroup)
                {
                    packlistArticle.MetaHeadlineName = packlistArticle.SubGroupName;
                }
                else if (packlistType == PacklistType.GroupedBySubGroupAndTrade)
                {
                    packlistArticle.MetaHeadlineName = packlistArticle.SubGroupTradeName;
                }
                else if (packlistType == PacklistType.GroupedByTrade)
                {
                    string tradeName = ProcessPacklistController.GetTradeNameAsMetaHeadline(dataCollection, null);
                    if (packlistArticle.Summary != null && packlistArticle.Summary.Trade != null)
                    {
                        tradeName = ProcessPacklistController.GetTradeNameAsMetaHeadline(dataCollection, packlistArticle.Summary.Trade);
                    }
                    packlistArticle.MetaHeadlineName = tradeName;
                }
                else if (packlistType == PacklistType.GroupedByArticleGroup)
                {
                    string articleGroupName = ProcessPacklistController.GetArticleGroupNameAsMetaHeadline(dataCollection, null);
                    if (packlistArticle.Summary != null && packlistArticle.Summary.ArticleGroup != null)
                    {
                        articleGroupName = ProcessPacklistController.GetArticleGroupNameAsMetaHeadline(dataCollection, packlistArticle.Summary.ArticleGroup);
                    }
                    packlistArticle.MetaHeadlineName = articleGroupName;
                }
            }

            packlistArticle.NameIsBold = nameIsBold;

            return packlistArticle;
        }

        /// <summary>
        /// Returns the rows for one article position. FollowUpController first sets the position's
        /// follow-up flags. Without a backward follow-up connection, the position gives a single
        /// row with all its assigned articles and ChargedAmount. Otherwise the flags are computed
        /// per assigned article. Any quantity not covered by assigned articles becomes a bold row
        /// with no instances. The assigned articles are then split into up to four rows by their
        /// backward and forward flag combination, each counting its own articles.
        /// </summary>
        private static List<PacklistArticle> GetPacklistArticlesForRegularArticle(DataCollection dataCollection, Process process, Position position, bool nameIsBold, string propertyToGroupBy, PacklistType packlistType)
        {
            List<PacklistArticle> packlistArticles = new List<PacklistArticle>();

            // Must run before HasBackwardFollowUpConnection is read below, because it sets that
            // flag.
            FollowUpController.CalculatePacklistArticleConnections(dataCollection, process, position, null);
            if (position.HasBackwardFollowUpConnection == false)
            {
                // Position-level flags are used (usePositionData true). Null Article references
                // are dropped from the instance list, but the amount still comes from
                // ChargedAmount.
                packlistArticles.Add(ProcessPacklistController.GetPacklistArticleForRegularArticle(dataCollection, position, position.Articles.Where(pa => pa.Article != null).Select(pa => pa.Article).ToList(), position.ChargedAmount, true, nameIsBold, propertyToGroupBy, packlistType));
            }
            else
            {
                foreach (PositionArticle pa in position.Articles)
                {
                    FollowUpController.CalculatePacklistArticleConnections(dataCollection, process, position, pa);
                }

                // Example: ChargedAmount 5 with 3 assigned articles leaves 2, shown as a row
                // without article numbers. The fraction of ChargedAmount is dropped first. With 0
                // or fewer nothing is added.
                int remainingChargeAmount = (int)(position.ChargedAmount) - position.Articles.Count;

                if (remainingChargeAmount > 0)
                {
                    packlistArticles.Add(ProcessPacklistController.GetPacklistArticleForRegularArticle(dataCollection, position, new List<ArticleInstance>(), remainingChargeAmount, true, true, propertyToGroupBy, packlistType));
                }

                // backwards positions
                if (position.Articles.Any( pa => pa.HasBackwardFollowUpConnection == true && pa.HasForwardFollowUpConnection == true ) == true)
                {
                    // Amount is the count of PositionArticle entries in the bucket, including any
                    // whose Article is null, while the instance list skips those.
                    packlistArticles.Add(ProcessPacklistController.GetPacklistArticleForRegularArticle(dataCollection, position, position.Articles.Where(pa => pa.HasBackwardFollowUpConnection == true && pa.HasForwardFollowUpConnection == true ).Where(pa => pa.Article != null).Select(pa => pa.Article).ToList(), position.Articles.Count(pa => pa.HasBackwardFollowUpConnection == true && pa.HasForwardFollowUpConnection == true), false, nameIsBold, propertyToGroupBy, packlistType));
                }
                if (position.Articles.Any(pa => pa.HasBackwardFollowUpConnection == true && pa.HasForwardFollowUpConnection == false ) == true)
                {
                    packlistArticles.Add(ProcessPacklistController.GetPacklistArticleForRegularArticle(dataCollection, position, position.Articles.Where(pa => pa.HasBackwardFollowUpConnection == true && pa.HasForwardFollowUpConnection == false ).Where(pa => pa.Article != null).Select(pa => pa.Article).ToList(), position.Articles.Count(pa => pa.HasBackwardFollowUpConnection == true && pa.HasForwardFollowUpConnection == false ), false, nameIsBold, propertyToGroupBy, packlistType));
                }

                // forward positions
                if (position.Articles.Any(pa => pa.HasBackwardFollowUpConnection == false && pa.HasForwardFollowUpConnection == true ) == true)
                {
                    packlistArticles.Add(ProcessPacklistController.GetPacklistArticleForRegularArticle(dataCollection, position, position.Articles.Where(pa => pa.HasBackwardFollowUpConnection == false && pa.HasForwardFollowUpConnection == true ).Where(pa => pa.Article != null).Select(pa => pa.Article).ToList(), position.Articles.Count(pa => pa.HasBackwardFollowUpConnection == false && pa.HasForwardFollowUpConnection == true ), false, nameIsBold, propertyToGroupBy, packlistType));
                }
                if (position.Articles.Any( pa => pa.HasBackwardFollowUpConnection == false && pa.HasForwardFollowUpConnection == false ) == true)
                {
                    packlistArticles.Add(ProcessPacklistController.GetPacklistArticleForRegularArticle(dataCollection, position, position.Articles.Where(pa => pa.HasBackwardFollowUpConnection == false && pa.HasForwardFollowUpConnection == false ).Where(pa => pa.Article != null).Select(pa => pa.Article).ToList(), position.Articles.Count(pa => pa.HasBackwardFollowUpConnection == false && pa.HasForwardFollowUpConnection == false ), false, nameIsBold, propertyToGroupBy, packlistType));
                }
            }

            return packlistArticles;
        }

        /// <summary>
        /// Builds one row from a position and a set of article instances. With instances, the row
        /// is built from the first instance and its summary is then replaced by the position's.
        /// Without instances, it is built from the position's summary. External quantity and
        /// supplier come from the order positions when the position has ordered quantity, otherwise
        /// from the external instances. Article numbers are the distinct numbers joined with a
        /// comma and newline, or a single space when there are no instances or emptyOverrideNumber
        /// is set.
        /// </summary>
        private static PacklistArticle GetPacklistArticleForRegularArticle(DataCollection dataCollection, Position position, List<ArticleInstance> articles, decimal chargedQuantity, bool usePositionData, bool nameIsBold, string propertyToGroupBy, PacklistType packlistType, bool emptyOverrideNumber = false)
        {
            PacklistArticle packlistArticle = null;
            if (articles != null && articles.Count > 0)
            {
                packlistArticle = new PacklistArticle(articles.FirstOrDefault(), chargedQuantity);
                packlistArticle.Summary = position.ArticleSummary;
            }
            else
            {
                packlistArticle = new PacklistArticle(position.ArticleSummary, chargedQuantity);
            }

            // Base sort key 100 + Pos, so Pos 3 gives 103. It only orders rows until
            // SetSortIndexForPacklistArticles renumbers them.
            packlistArticle.SortIndex = 100 + position.Pos;

            SetWeightsVolumesForPacklistArticleFromPosition(position, packlistArticle);

            packlistArticle.Position = position;
            packlistArticle.PositionHashcode = position.Hashcode;
            packlistArticle.PositionIndex = position.DisplayIndexColumn;
            packlistArticle.SubGroupName = ProcessPacklistController.GetSubgroupNameForPosition(dataCollection, position, packlistType);
            packlistArticle.SubGroupTradeName = ProcessPacklistController.GetConcattedSubgroupTradeNameForPosition(dataCollection, position);

            // A group name passed in (a parent's headline name for children) wins. The packlist
            // type only decides when it is null or empty.
            packlistArticle.MetaHeadlineName = propertyToGroupBy;

            packlistArticle.Info = position.ArticleSummary?.Info;
            packlistArticle.Info2 = position.ArticleSummary?.Info2;
            packlistArticle.Info3 = position.ArticleSummary?.Info3;

            if (string.IsNullOrEmpty(packlistArticle.MetaHeadlineName))
            {
                if (packlistType == PacklistType.GroupedBySubGroup)
                {
                    packlistArticle.MetaHeadlineName = packlistArticle.SubGroupName;
                }
                else if (packlistType == PacklistType.GroupedBySubGroupAndTrade)
                {
                    packlistArticle.MetaHeadlineName = packlistArticle.SubGroupTradeName;
                }
                else if (packlistType == PacklistType.GroupedByTrade)
                {
                    string tradeName = ProcessPacklistController.GetTradeNameAsMetaHeadline(dataCollection, null);
                    if (packlistArticle.Summary != null && packlistArticle.Summary.Trade != null)
                    {
                        tradeName = ProcessPacklistController.GetTradeNameAsMetaHeadline(dataCollection, packlistArticle.Summary.Trade);
                    }
                    packlistArticle.MetaHeadlineName = tradeName;
                }
                else if (packlistType == PacklistType.GroupedByArticleGroup)
                {
                    string articleGroupName = ProcessPacklistController.GetArticleGroupNameAsMetaHeadline(dataCollection, null);
                    if (packlistArticle.Summary != null && packlistArticle.Summary.ArticleGroup != null)
                    {
                        articleGroupName = ProcessPacklistController.GetArticleGroupNameAsMetaHeadline(dataCollection, packlistArticle.Summary.ArticleGroup);
                    }
                    packlistArticle.MetaHeadlineName = articleGroupName;
                }
            }

            // For follow-up bucket rows (usePositionData false), the flags are copied from the
            // position's first PositionArticle, not from the instances passed in.
            if (articles != null && articles.Count > 0 && usePositionData == false)
            {
                packlistArticle.HasForwardFollowUpConnection = position.Articles.First().HasForwardFollowUpConnection;
                packlistArticle.HasBackwardFollowUpConnection = position.Articles.First().HasBackwardFollowUpConnection;
            }
            else
            {
                packlistArticle.HasForwardFollowUpConnection = position.HasForwardFollowUpConnection;
                packlistArticle.HasBackwardFollowUpConnection = position.HasBackwardFollowUpConnection;
            }

            // A positive OrderedQuantity, set earlier by CalculatePositionOrderedQuantity, means
            // the items are ordered in, so suppliers are listed from the order positions.
            if (position.OrderedQuantity > 0)
            {
                packlistArticle.ExternalArticleQuantity = position.OrderedQuantity;
                packlistArticle.ExternalArticleSupplier = ProcessPacklistController.GetSuppliersForOrderPositions(position.OrderPositions);
            }
            else
            {
                packlistArticle.ExternalArticleQuantity = articles.Count(a => a.IsExternal);
                packlistArticle.ExternalArticleSupplier = ProcessPacklistController.GetExternalSuppliersForArticles(articles);
            }

            packlistArticle.OverrideArticleNumber = string.Join(", " + Environment.NewLine, articles.Select(art => art.ArticleNumber).Distinct().ToList());
            // A single space instead of an empty string, so the number column is overridden with a
            // blank.
            if (emptyOverrideNumber == true || articles == null || articles.Count == 0)
            {
                packlistArticle.OverrideArticleNumber = " ";
            }

            packlistArticle.OverrideWarehouseStoragePlace = ProcessPacklistController.GetInstanceWarehouseStoragePlaceForArticles(articles);

            packlistArticle.NameIsBold = nameIsBold;

            ProcessPacklistController.AugmentWorkingDaysProperty(position, packlistArticle);

            return packlistArticle;
        }

        /// <summary>
        /// Sets WorkingDays to "first - last" in the configured date format. This only happens for
        /// rental, installation, manufacturing and charter processes, for Article, SupplyArticle
        /// and Service positions, and when both first and last working day have values. In every
        /// other case WorkingDays is left as it was.
        /// </summary>
        private static void AugmentWorkingDaysProperty(Position p, PacklistArticle packlistArticle)
        {
            if (p.Process != null)
            {
                if (p.Process.ProcessType == ProcessType.RentalProcess || p.Process.ProcessType == ProcessType.InstallationProcess || p.Process.ProcessType == ProcessType.ManufacturingProcess || p.Process.ProcessType == ProcessType.CharterProcess)
                {
                    if (p.PositionType.In(PositionType.Article, PositionType.SupplyArticle, PositionType.Service))
                    {
                        if (p.FirstWorkingDay.HasValue)
                        {
                            if (p.LastWorkingDay.HasValue)
                            {
                                packlistArticle.WorkingDays = string.Format("{0} - {1}", p.FirstWorkingDay.Value.ToString(DataCollection.CurrentInstance.Configuration.DateFormat.DateFormat), p.LastWorkingDay.Value.ToString(DataCollection.CurrentInstance.Configuration.DateFormat.DateFormat));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the position's weight and volume totals and their ignore flags onto the row, so
        /// the row shows position totals and not per-instance values.
        /// </summary>
        private static void SetWeightsVolumesForPacklistArticleFromPosition(Position position, PacklistArticle packlistArticle)
        {
            packlistArticle.IgnoreWeights = position.IgnoreWeights;
            packlistArticle.TotalNetWeight = position.TotalNetWeight;
            packlistArticle.TotalGrossWeight = position.TotalGrossWeight;

            packlistArticle.IgnoreVolumes = position.IgnoreVolumes;
            packlistArticle.TotalNetVolume = position.TotalNetVolume;
            packlistArticle.TotalGrossVolume = position.TotalGrossVolume;
        }

        /// <summary>
        /// Creates one bold, amount-free headline per article group seen among the rows. Rows
        /// without an article group share the "no group" headline. A headline's SortIndex is the
        /// smallest SortIndex among rows with the same MetaHeadlineName as the row that created it.
        /// Candidates are checked for duplicates with GetExistingPacklistArticle, so the first
        /// candidate per name is kept.
        /// </summary>
        private static List<PacklistArticle> GetArticleGroupHeadlines(DataCollection dataCollection, List<PacklistArticle> packlistArticles)
        {
            List<PacklistArticle> headlines = new List<PacklistArticle>();
            foreach (PacklistArticle item in packlistArticles)
            {
                PacklistArticle packlistArticle = null;
                string articleGroupName = ProcessPacklistController.GetArticleGroupNameAsMetaHeadline(dataCollection, null);
                if (item.Summary != null && item.Summary.ArticleGroup != null)
                {
                    articleGroupName = ProcessPacklistController.GetArticleGroupNameAsMetaHeadline(dataCollection, item.Summary.ArticleGroup);
                }

                if (item.Summary != null && item.Summary.ArticleGroup != null)
                {
                    packlistArticle = new PacklistArticle(new ArticleSummary() { Name = articleGroupName, ArticleGroup = item.Summary.ArticleGroup }, 0);
                }
                else
                {
                    packlistArticle = new PacklistArticle(new ArticleSummary() { Name = articleGroupName }, 0);
                }

                packlistArticle.MetaHeadlineName = articleGroupName;
                packlistArticle.NoAmount = true;
                // Min over rows that share the item's MetaHeadlineName. The item itself is always
                // among them, so the sequence is never empty.
                packlistArticle.SortIndex = packlistArticles.Where(a => a.MetaHeadlineName == item.MetaHeadlineName).Min(a => a.SortIndex);
                packlistArticle.NameIsBold = true;
                packlistArticle.IsGroupingHeadline = true;

                if (packlistArticle != null && ProcessPacklistController.GetExistingPacklistArticle(headlines, packlistArticle) == null)
                {
                    headlines.Add(packlistArticle);
                }
            }

            return headlines;
        }

        /// <summary>
        /// Creates one headline per subgroup name found in the rows, built on a placeholder
        /// instance named "- &lt;subgroup&gt; -". Rows with no SubGroupName fall back to the
        /// translated "GridNoGroup" text. SortIndex is the smallest SortIndex among rows with the
        /// same SubGroupName.
        /// </summary>
        private static List<PacklistArticle> GetSubGroupHeadlines(DataCollection dataCollection, List<PacklistArticle> packlistArticles)
        {
            List<PacklistArticle> headlines = new List<PacklistArticle>();
            foreach (PacklistArticle item in packlistArticles)
            {
                PacklistArticle packlistArticle = null;
                string subGroupName = ProcessPacklistController.GetSubgroupNameForPacklistArticle(dataCollection, item);

                ArticleInstance fakeArticle = new ArticleInstance();
                fakeArticle.Summary = new ArticleSummary();
                fakeArticle.Summary.ArticleInstances.Add(fakeArticle);
                fakeArticle.Summary.Name = string.Format("- {0} -", subGroupName);
                packlistArticle = new PacklistArticle(fakeArticle, 0);

                packlistArticle.SubGroupName = subGroupName;
                packlistArticle.MetaHeadlineName = packlistArticle.SubGroupName;
                packlistArticle.NoAmount = true;
                // Rows with an empty SubGroupName are grouped with each other here, even though
                // their headline name uses the translated fallback.
                packlistArticle.SortIndex = packlistArticles.Where(a => a.SubGroupName == item.SubGroupName).Min(a => a.SortIndex);
                packlistArticle.NameIsBold = true;
                packlistArticle.IsGroupingHeadline = true;

                if (packlistArticle != null && ProcessPacklistController.GetExistingPacklistArticle(headlines, packlistArticle) == null)
                {
                    headlines.Add(packlistArticle);
                }
            }

            return headlines;
        }

        /// <summary>
        /// Same as the subgroup headlines, but keyed by "- subgroup | trade -". The trade is read
        /// from each row's summary, and the translated "GridNoGroup" and "GridNoTrade" texts stand
        /// in for missing parts.
        /// </summary>
        private static List<PacklistArticle> GetSubGroupTradeHeadlines(DataCollection dataCollection, List<PacklistArticle> packlistArticles)
        {
            List<PacklistArticle> headlines = new List<PacklistArticle>();
            foreach (PacklistArticle item in packlistArticles)
            {
                PacklistArticle packlistArticle = null;
                string subGroupTradeName = ProcessPacklistController.GetConcattedSubgroupTradeNameForPacklistArticle(dataCollection, item);

                ArticleInstance fakeArticle = new ArticleInstance();
                fakeArticle.Summary = new ArticleSummary();
                fakeArticle.Summary.ArticleInstances.Add(fakeArticle);
                fakeArticle.Summary.Name = subGroupTradeName;
                packlistArticle = new PacklistArticle(fakeArticle, 0);

                packlistArticle.SubGroupName = item.SubGroupName;
                packlistArticle.SubGroupTradeName = subGroupTradeName;
                packlistArticle.MetaHeadlineName = packlistArticle.SubGroupTradeName;
                packlistArticle.NoAmount = true;
                packlistArticle.SortIndex = packlistArticles.Where(a => a.SubGroupTradeName == item.SubGroupTradeName).Min(a => a.SortIndex);
                packlistArticle.NameIsBold = true;
                packlistArticle.IsGroupingHeadline = true;

                if (packlistArticle != null && ProcessPacklistController.GetExistingPacklistArticle(headlines, packlistArticle) == null)
                {
                    headlines.Add(packlistArticle);
                }
            }

            return headlines;
        }

        /// <summary>
        /// Returns the row's SubGroupName, or the translated "GridNoGroup" text when it is null or
        /// empty.
        /// </summary>
        private static string GetSubgroupNameForPacklistArticle(DataCollection dataCollection, PacklistArticle item)
        {
            string subGroupName = dataCollection.Configuration.TranslationCollection.GetTranslation("GridNoGroup");
            if (!string.IsNullOrEmpty(item.SubGroupName))
            {
                subGroupName = item.SubGroupName;
            }

            return subGroupName;
        }

        /// <summary>
        /// Produces "- &lt;subgroup&gt; | &lt;trade&gt; -" from the row's SubGroupName and its
        /// summary's trade name, with the translated fallbacks for missing values.
        /// </summary>
        private static string GetConcattedSubgroupTradeNameForPacklistArticle(DataCollection dataCollection, PacklistArticle item)
        {
            string subGroupName = dataCollection.Configuration.TranslationCollection.GetTranslation("GridNoGroup");
            if (!string.IsNullOrEmpty(item.SubGroupName))
            {
                subGroupName = item.SubGroupName;
            }

            string tradeName = dataCollection.Configuration.TranslationCollection.GetTranslation("GridNoTrade");
            if (item.Summary != null && item.Summary.Trade != null)
            {
                tradeName = item.Summary.Trade.Name;
            }

            return string.Format("- {0} | {1} -", subGroupName, tradeName);
        }

        /// <summary>
        /// Uses the position's PositionSubGroupPath, or the translated "GridNoGroup" text. For
        /// GroupedBySubGroup it adds a two-digit, one-based order so that text sorting follows
        /// subgroup order. Order 2 gives "SG03 - path" and order 11 gives "SG12 - path". This reads
        /// PositionSubGroup.Order, so a subgroup object is needed for that packlist type.
        /// </summary>
        private static string GetSubgroupNameForPosition(DataCollection dataCollection, Position item, PacklistType packlistType)
        {
            string subGroupName = dataCollection.Configuration.TranslationCollection.GetTranslation("GridNoGroup");
            if (!string.IsNullOrEmpty(item.PositionSubGroupPath))
            {
                subGroupName = item.PositionSubGroupPath;
            }

            if (packlistType == PacklistType.GroupedBySubGroup)
            {
                string sgString = "SG";
                int subgroupOrder = item.PositionSubGroup.Order + 1;
                if (subgroupOrder <= 9)
                {
                    sgString = "SG0";
                }
                subGroupName = sgString + subgroupOrder + " - " + subGroupName;
            }

            return subGroupName;
        }

        /// <summary>
        /// Position-based counterpart of the row version: "- &lt;PositionSubGroupPath&gt; |
        /// &lt;trade name of the position's summary&gt; -", with translated fallbacks.
        /// </summary>
        private static string GetConcattedSubgroupTradeNameForPosition(DataCollection dataCollection, Position item)
        {
            string subGroupName = dataCollection.Configuration.TranslationCollection.GetTranslation("GridNoGroup");
            if (!string.IsNullOrEmpty(item.PositionSubGroupPath))
            {
                subGroupName = item.PositionSubGroupPath;
            }

            string tradeName = dataCollection.Configuration.TranslationCollection.GetTranslation("GridNoTrade");
            if (item.ArticleSummary != null && item.ArticleSummary.Trade != null)
            {
                tradeName = item.ArticleSummary.Trade.Name;
            }

            return string.Format("- {0} | {1} -", subGroupName, tradeName);
        }

        /// <summary>
        /// Headline text for an article group: its full path from BaseArticleGroupController,
        /// wrapped as "- path -". A null group gives "- &lt;GridNoGroup translation&gt; -".
        /// </summary>
        private static string GetArticleGroupNameAsMetaHeadline(DataCollection dataCollection, ArticleGroup articleGroup)
        {
            string articleGroupName = string.Format("- {0} -", dataCollection.Configuration.TranslationCollection.GetTranslation("GridNoGroup"));
            if (articleGroup != null)
            {
                articleGroupName = string.Format("- {0} -", BaseArticleGroupController.GetFullPathForGroup(dataCollection, articleGroup));
            }
            return articleGroupName;
        }

        /// <summary>
        /// Headline text for a trade, wrapped as "- name -". A null trade gives "- &lt;GridNoTrade
        /// translation&gt; -".
        /// </summary>
        private static string GetTradeNameAsMetaHeadline(DataCollection dataCollection, Trade trade)
        {
            string tradeName = string.Format("- {0} -", dataCollection.Configuration.TranslationCollection.GetTranslation("GridNoTrade"));
            if (trade != null)
            {
                tradeName = string.Format("- {0} -", trade.Name);
            }
            return tradeName;
        }

        /// <summary>
        /// Creates one headline per trade seen among the rows, in the same way as
        /// GetArticleGroupHeadlines. The summary keeps the Trade object so the trade-first sort
        /// places each headline with its group.
        /// </summary>
        private static List<PacklistArticle> GetTradeHeadlines(DataCollection dataCollection, List<PacklistArticle> packlistArticles)
        {
            List<PacklistArticle> headlines = new List<PacklistArticle>();
            foreach (PacklistArticle item in packlistArticles)
            {
                PacklistArticle packlistArticle = null;
                string tradeName = ProcessPacklistController.GetTradeNameAsMetaHeadline(dataCollection, null);
                if (item.Summary != null && item.Summary.Trade != null)
                {
                    tradeName = ProcessPacklistController.GetTradeNameAsMetaHeadline(dataCollection, item.Summary.Trade);
                }

                if (item.Summary != null && item.Summary.Trade != null)
                {
                    packlistArticle = new PacklistArticle(new ArticleSummary() { Name = tradeName, Trade = item.Summary.Trade }, 0);
                }
                else
                {
                    packlistArticle = new PacklistArticle(new ArticleSummary() { Name = tradeName }, 0);
                }

                packlistArticle.MetaHeadlineName = tradeName;
                packlistArticle.NoAmount = true;
                packlistArticle.SortIndex = packlistArticles.Where(a => a.MetaHeadlineName == item.MetaHeadlineName).Min(a => a.SortIndex);
                packlistArticle.NameIsBold = true;
                packlistArticle.IsGroupingHeadline = true;

                if (packlistArticle != null && ProcessPacklistController.GetExistingPacklistArticle(headlines, packlistArticle) == null)
                {
                    headlines.Add(packlistArticle);
                }
            }

            return headlines;
        }

        /// <summary>
        /// Returns the first row whose OverwrittenArticleName equals the candidate's, or null. The
        /// headline builders use it to keep one headline per name.
        /// </summary>
        private static PacklistArticle GetExistingPacklistArticle(List<PacklistArticle> packlistArticles, PacklistArticle packListArticle)
        {
            PacklistArticle existingPacklistArticle = null;
            foreach (PacklistArticle pa in packlistArticles)
            {
                if (pa.OverwrittenArticleName == packListArticle.OverwrittenArticleName)
                {
                    existingPacklistArticle = pa;
                    break;
                }
            }

            return existingPacklistArticle;
        }

        /// <summary>
        /// Lists each distinct supplier of the external instances with a count, separated by a
        /// comma and newline, for example "2x A," plus a newline and "1x B". Instances that are
        /// null, not external or whose Person is not a Supplier are ignored. An empty list gives an
        /// empty string.
        /// </summary>
        public static string GetExternalSuppliersForArticles(List<ArticleInstance> articles)
        {
            string externalSuppliers = string.Empty;

            List<Supplier> allSuppliersForArticle = new List<Supplier>();
            foreach (ArticleInstance a in articles)
            {
                if (a != null && a.IsExternal && a.Person != null && a.Person is Supplier && !allSuppliersForArticle.Contains((Supplier)a.Person))
                {
                    allSuppliersForArticle.Add((Supplier)a.Person);
                }
            }

            for (int i = 0; i < allSuppliersForArticle.Count; i++)
            {
                // Counts by comparing the Person reference with the supplier object.
                int sameSupplierCount = articles.Count(a => a.IsExternal && a.Person == allSuppliersForArticle[i]);
                externalSuppliers = string.Format("{0}{2}x {1}", externalSuppliers, allSuppliersForArticle[i].ToString(), sameSupplierCount);

                if (i + 1 < allSuppliersForArticle.Count)
                {
                    externalSuppliers = string.Format("{0},{1}", externalSuppliers, Environment.NewLine);
                }
            }

            return externalSuppliers;
        }

        /// <summary>
        /// Lists the supplier of each order position as "&lt;ChargedAmount&gt;x &lt;supplier&gt;",
        /// in list order. Order positions without a supply or supplier are skipped. An empty list
        /// gives an empty string.
        /// </summary>
        public static string GetSuppliersForOrderPositions(List<Position> positions)
        {
            string externalSuppliers = string.Empty;

            for (int i = 0; i < positions.Count; i++)
            {
                if (positions[i].Supply != null && positions[i].Supply.Supplier != null)
                {
                    externalSuppliers = string.Format("{0}{2}x {1}", externalSuppliers, positions[i].Supply.Supplier.ToString(), positions[i].ChargedAmount);

                    if (i + 1 < positions.Count)
                    {
                        externalSuppliers = string.Format("{0},{1}", externalSuppliers, Environment.NewLine);
                    }
                }
            }

            return externalSuppliers;
        }

        /// <summary>
        /// Lists each distinct storage place of the instances with the number of instances stored
        /// there, for example "3x P1," plus a newline and "1x P2". Instances without a storage
        /// place are ignored. Distinctness uses the list's Contains, while the counting uses ==.
        /// </summary>
        public static string GetInstanceWarehouseStoragePlaceForArticles(List<ArticleInstance> articles)
        {
            string warehouseStoragePlaces = string.Empty;

            List<WarehouseStoragePlace> allWarehouseStoragePlacesForArticle = new List<WarehouseStoragePlace>();
            foreach (ArticleInstance a in articles)
            {
                if (a.WarehouseStoragePlace != null && !allWarehouseStoragePlacesForArticle.Contains(a.WarehouseStoragePlace))
                {
                    allWarehouseStoragePlacesForArticle.Add(a.WarehouseStoragePlace);
                }
            }

            for (int i = 0; i < allWarehouseStoragePlacesForArticle.Count; i++)
            {
                int sameCount = articles.Count(a => a.WarehouseStoragePlace == allWarehouseStoragePlacesForArticle[i]);

                if (sameCount > 0)
                {
                    warehouseStoragePlaces = string.Format("{0}{2}x {1}", warehouseStoragePlaces, allWarehouseStoragePlacesForArticle[i].ToString(), sameCount);

                    if (i + 1 < allWarehouseStoragePlacesForArticle.Count)
                    {
                        warehouseStoragePlaces = string.Format("{0},{1}", warehouseStoragePlaces, Environment.NewLine);
                    }
                }
            }

            return warehouseStoragePlaces;
        }
    }
}
