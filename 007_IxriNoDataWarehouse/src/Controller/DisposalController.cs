using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using IxriNo.DataWarehouse.Models;
using DatabaseApi.Adapter;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Controller.Filter;

namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>
    /// All members are static and receive their database client or DataCollection as arguments, but
    /// several also read DataCollection.CurrentInstance for settings, translations and process
    /// lookups, so results depend on that instance as well as on the data passed in.
    /// </summary>
    public class DisposalController
    {
        /// <summary>
        /// Replaced by a new empty list at the start of each call to the Configuration/Database
        /// overload of GetAvailableArticles and filled with the booking rows that call keeps, so it
        /// describes only the most recent call; the private setter leaves that overload as the only
        /// writer in this class.
        /// </summary>
        public static List<ArticleBookingStatus> BookedStatusList { get; private set; } = new List<ArticleBookingStatus>();

        /// <summary>
        /// Makes the number of entries in selectedPieces match the summary's charged amount,
        /// changing the list in place. Too few entries are topped up with hashcodes of the
        /// summary's instances that are free for the working days; too many are trimmed from the
        /// end. Nothing changes when summary or selectedPieces is null or when the counts already
        /// match.
        /// </summary>
        public static void AutoDisposal(Configuration configuration, Database client, List<WorkingDay> workingDays,
           ArticleSummary summary, bool onlyExternal, ref List<string> selectedPieces, Process process = null)
        {
            if (summary != null && selectedPieces != null)
            {
                // Difference between the pieces wanted and the pieces already chosen; the int cast
                // drops any fraction of ChargedAmount. For example, a charged amount of 5 with 2
                // selected hashcodes gives 3 to add, while 2 with 5 selected gives -3 and takes
                // the trimming branch.
                int countNeeded = (int)summary.ChargedAmount - selectedPieces.Count;

                if (countNeeded > 0)
                {
                    // Only bookings count against a piece here, and process is passed on so its
                    // own positions are not counted. The called overload returns pieces that are
                    // not flagged booked and have IsAvailable set.
                    var availiableArticles = GetAvailableArticles(configuration, client, summary.ArticleInstances, workingDays, BookedSearchStatus.OnlyBookings, process);

                    if (onlyExternal)
                    {
                        // When only external pieces are wanted, internal ones are dropped from the
                        // candidates before the selection loop, so they cannot be picked even if
                        // free.
                        availiableArticles = availiableArticles.Where(a => a.IsExternal).ToList();
                    }

                    // Walks the instances in the summary's own order, so pieces earlier in
                    // ArticleInstances are preferred; membership in the available list relies on
                    // ArticleInstance equality, while the choice is recorded by Hashcode.
                    for (int i = 0; i < summary.ArticleInstances.Count; i++)
                    {
                        if (!selectedPieces.Contains(summary.ArticleInstances[i].Hashcode) && availiableArticles.Contains(summary.ArticleInstances[i]))
                        {
                            selectedPieces.Add(summary.ArticleInstances[i].Hashcode);
                            countNeeded--;
                        }

                        // Stops as soon as enough pieces are chosen. If the free pieces run out
                        // first, the loop simply ends with countNeeded still above zero and fewer
                        // entries than charged.
                        if (countNeeded == 0)
                        {
                            break;
                        }
                    }
                }
                else if (countNeeded < 0)
                {
                    // Runs once per surplus entry and drops the last entry each time, so the most
                    // recently added hashcodes go first. Trace: charged 2 with 5 selected gives i
                    // = 3, 2, 1; the count goes from 5 to 4 to 3 to 2, leaving the first two
                    // entries.
                    for (int i = selectedPieces.Count - (int)summary.ChargedAmount; i > 0; i--)
                    {
                        // Guards RemoveAt against a list that has become shorter than the
                        // remaining iterations.
                        if (selectedPieces.Count >= i)
                        {
                            selectedPieces.RemoveAt(selectedPieces.Count - 1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the processes the stored procedure reports for the article's number within the
        /// span of the given working days, with isBooked passed straight through. A null article, a
        /// non-external article and a null or empty day list give an empty list; an exception is
        /// logged instead of thrown, leaving the result empty.
        /// </summary>
        public static List<Process> GetDisposalProcesses(DataCollection dataCollection, ArticleInstance article, List<WorkingDay> workingDays, int isBooked, Process process = null)
        {
            var result = new List<Process>();

            if (article != null)
            {
                if (article.IsExternal)
                {
                    if (workingDays != null && workingDays.Count > 0)
                    {
                        try
                        {
                            // Start of the earliest and end of the latest working day; the
                            // procedure receives only these two bounds, so it sees one continuous
                            // span even when the working days have gaps.
                            var startTime = WorkingDayController.GetStartTime(workingDays);
                            var endTime = WorkingDayController.GetEndTime(workingDays);

                            var proceses = SelectDisposalProcesses(
                                dataCollection,
                                startTime.ToString("yyyy-MM-dd HH:mm:ss"),
                                endTime.ToString("yyyy-MM-dd HH:mm:ss"),
                                article.ArticleNumber, isBooked);

                            if (proceses != null) // anti auto-collision 
                            {
                                if (proceses.Count > 0)
                                {
                                    if (process != null)
                                    {
                                        // When the caller passes its own process, that process and
                                        // every other process with the same RootProcessHashcode
                                        // are removed, so the article's use there is not reported
                                        // back to the caller as a conflict.
                                        if (!string.IsNullOrEmpty(process.Hashcode))
                                        {
                                            // Matching hashcodes are collected first and removed
                                            // in a second pass, which keeps the index loop above
                                            // from skipping entries while the list shrinks.
                                            List<string> processHashcodesToExclude = new List<string>();

                                            for (int i = 0; i < proceses.Count; i++)
                                            {
                                                // The root comparison is made only when the caller's
                                                // root is set; otherwise two processes that both
                                                // lack a root would compare equal and be dropped as
                                                // well.
                                                if (proceses[i].Hashcode == process.Hashcode
                                                    || (!string.IsNullOrEmpty(process.RootProcessHashcode) && proceses[i].RootProcessHashcode == process.RootProcessHashcode))
                                                {
                                                    processHashcodesToExclude.Add(proceses[i].Hashcode);
                                                }
                                            }

                                            for (int i = 0; i < processHashcodesToExclude.Count; i++)
                                            {
                                                for (int j = 0; j < proceses.Count; j++)
                                                {
                                                    if (proceses[j].Hashcode == processHashcodesToExclude[i])
                                                    {
                                                        // Each collected hashcode removes one matching entry
                                                        // and break leaves the inner loop; an entry present
                                                        // twice was also collected twice, so both copies go.
                                                        proceses.Remove(proceses[j]);
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            result.AddRange(proceses);

                        }
                        catch (Exception e)
                        {
                            e.Log();
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Runs the stored procedure with the span and article number and turns each returned row
        /// into a Process that is loaded by its hashcode. Only the Hashcode column is read; loading
        /// goes through DataCollection.CurrentInstance, while the dataCollection argument only
        /// supplies the client.
        /// </summary>
        private static List<Process> SelectDisposalProcesses(DataCollection dataCollection, string startDate, string endDate, string articleNumber, int isBooked)
        {
            List<Process> processes = new List<Process>();
            dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_PROCESS_GET_PROCESS_BY_ARTICLENUMBER", (command) =>
            {
                command.Parameters.Add(dataCollection.Client.CreateParameter("@startDate", startDate));
                command.Parameters.Add(dataCollection.Client.CreateParameter("@endDate", endDate));
                command.Parameters.Add(dataCollection.Client.CreateParameter("@articleNumber", articleNumber));
                command.Parameters.Add(dataCollection.Client.CreateParameter("@isBooked", isBooked));
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var process = new Process();
                        process.Hashcode = reader.ToString("Hashcode");
                        DataCollection.CurrentInstance.GenericStorableController.Load(process);
                        processes.Add(process);
                    }
                }
            });
            // The list is filled inside the callback handed to QueueDbStoredProcCommand and
            // returned as the same instance.
            return processes;
        }

        /// <summary>
        /// Finds instances for a scanned code via ArticleSqlFilter, limited to the given clients,
        /// then narrows them: automatic-disposal summaries need an exact barcode match, and with
        /// temporary warehouse availability enabled, piece-tracked instances must sit in one of the
        /// given warehouses.
        /// </summary>
        public static List<ArticleInstance> GetMatchingArticles(DataCollection dataCollection, string inputScanCode, List<Warehouse> warehouses, List<Client> clients)
        {
            int totalAmountSeached;
            // Apart from the scan code and the clients list, every filter argument is null, false
            // or 0.
            List<ArticleInstance> articleInstances = ArticleSqlFilter.Filter(dataCollection, null, null, inputScanCode, null, null, null, null, null, false, false, false, 0, null, null, out totalAmountSeached, clients, null);

            //example: "1000" will match a qrcode starting with "1000;0" and a regular barcode "1000"
            articleInstances = articleInstances
                .Where(a => !a.Summary.IsAutomaticDisposal || a.Summary.GetBarcode() == inputScanCode).ToList();

            //Select Instances from only one correct warehouse (only if "ShowAvailabilityFromVehicles" is active and vehicle is selected)
            if (dataCollection.IxriNoSettings.EnableTemporaryWarehouseAvailabilityCalculation
                && warehouses != null
                && warehouses.Count > 0)
            {
                // Mass and unmanaged articles are kept whatever their warehouse; other instances
                // stay only if their Warehouse is found in the list by List.Contains.
                articleInstances = articleInstances
                    .Where(a => a.Summary.ManagementType.In(ArticleManagementType.MassArticle, ArticleManagementType.NoManagement) ||
                                warehouses.Contains(a.Warehouse)).ToList();
            }

            return articleInstances;
        }

        /// <summary>
        /// Convenience overload: process and position must not be null, since the project is looked
        /// up by process.ProcessProjectHashcode and the positions, working days and source
        /// warehouse are taken from process and position.
        /// </summary>
        public static bool ArticleIsAvailable(DataCollection dataCollection, Process process, Position position, ArticleInstance articlesToCheck, bool showOnlyPhyicalAvailablePieces, HashSet<string> alreadyDisposedArticleHashcodes = null)
        {
            var processProject = dataCollection.ProcessProjects[process.ProcessProjectHashcode];
            return ArticleIsAvailable(dataCollection, processProject, process, process.Positions, position, position.WorkingDays,
                process.SourceWarehouse, articlesToCheck, showOnlyPhyicalAvailablePieces, alreadyDisposedArticleHashcodes);
        }

        public static bool ArticleIsAvailable(DataCollection dataCollection, ProcessProject processProject, Process process, IEnumerable<Position> positions, Position position, List<WorkingDay> workingDays,
            Warehouse sourceWarehouse, ArticleInstance articlesToCheck, bool showOnlyPhyicalAvailablePieces,  HashSet<string> alreadyDisposedArticleHashcodes = null)
        {
            // Wraps the single article in a list and reports whether it survives every filter of
            // GetAvailableArticles.
            return GetAvailableArticles(dataCollection, processProject, process, positions, position, workingDays, sourceWarehouse, articlesToCheck.SingleObjectToList(), showOnlyPhyicalAvailablePieces, alreadyDisposedArticleHashcodes) .Count > 0;
        }

        /// <summary>
        /// Filters candidate pieces for a position in order: archived pieces out, container rules,
        /// reservations of other projects that overlap the working days, an optional physical and
        /// database booking check, pieces already chosen in this process, source warehouse and
        /// current client. Each step builds a new list, so the input list itself is not changed;
        /// only the booking check writes flags onto the instances.
        /// </summary>
        public static List<ArticleInstance> GetAvailableArticles(DataCollection dataCollection, ProcessProject processProject, Process process, IEnumerable<Position> positions, Position position, List<WorkingDay> workingDays,
            Warehouse sourceWarehouse, List<ArticleInstance> articlesToCheck, bool showOnlyPhyicalAvailablePieces,  HashSet<string> alreadyDisposedArticleHashcodes = null)
        {
            //Get Articles that are not broken and exist physically
            var articles = articlesToCheck.Where(a => !a.IsArchived).ToList();

            Position parentPosition = null;
            // A container child is judged against its parent position, found among positions by
            // ParentPositionHashcode; the variable stays null for other positions or when the
            // parent is not in positions.
            if (position != null && position.IsContainerChild)
            {
                parentPosition = positions.FirstOrDefault(p => p.Hashcode == position.ParentPositionHashcode);
            }

            //get only those reserved articles that are not the same as in the current process (relevant for per piece disposal)
            var reservedArticles = dataCollection.ReservedArticles
                .Where(ra => ra.ProcessProject?.Hashcode != processProject?.Hashcode)
                .ToLookup(ra => ra.ArticleSummary?.Hashcode);

            //prefilter by time and when article is in container, determine, whether article is really in the container considering also scanned childs articles of the container. The required logic is
            // - if an article is not part of a container -> show
            // - if an article is part of a container that is scanned alone -> don't show.
            // - if an article is scanned in the container, but the container is scanned together with all childs -> don't show
            // - if an article is scanned as the container child, but the  container is not scanned alone, but comes from different vehicles, than these child articles -> show.Because in this case these articles may get combined as children in the other containers
            // - if an article is scanned as the container child, and also the container is scanned, but not all children of the container are scanned, than these child articles -> show, because in this case these articles may get combined as children in the other containers

            var articlesList = new List<ArticleInstance>();
            foreach (var article in articles)
            {
                // Non-empty when the article is linked to one or more container articles; those
                // links decide below whether the piece really is in a container on this process.
                var containerArticleChildren = ContainerArticleChildrenController.GetParents(dataCollection, article).ToList();
                //article is part of the container
                if (containerArticleChildren.Any())
                {
                    //except exported orders to logistic, the parent positions can not be null
                    if (parentPosition == null)
                    {
                        // A piece that belongs to a container is skipped when there is no parent
                        // container position to check it against.
                        continue;
                    }
                    //find the container article_child for this article and check it this article is scanned in the this container
                    if (containerArticleChildren.Any(cac => parentPosition.Articles.Any(pa => pa.Article == cac.ParentArticle)) == false)
                    {
                        // Reached when the parent position carries none of the containers this
                        // piece belongs to, compared by article reference, so the piece is
                        // skipped.
                        continue;
                    }
                }

                // The lookup yields an empty sequence for summaries without reservations. A piece
                // is kept when none of the reservations of its summary that overlap the requested
                // working days list it by hashcode.
                if (reservedArticles[article.SummaryHashcode].Where(ra =>
                {
                    if (ra.ProcessProject != null)
                    {
                        if (ra.ProcessProject.WorkingDays?.Count > 0)
                        {
                            // Only reservations whose project working days overlap the requested
                            // ones can block a piece.
                            return WorkingDayController.WorkingDaysOverlap(workingDays, ra.ProcessProject.WorkingDays);
                        }
                    }

                    // Reservations without a project, or whose project has no working days, never
                    // block a piece.
                    return false;
                }).SelectMany(ra => ra.Articles).Any(a => a.Hashcode == article.Hashcode) == false)
                {
                    articlesList.Add(article);
                }
            }
            articles = articlesList;

            //Is Available physically (if flag is activated in user settings "Verfügbarkeit von Mietpositionen"/"VisibleOnlyAvailibleArticlesInEmployment")
            //Get Articles that are not IsNotAvailable==true
            if (showOnlyPhyicalAvailablePieces)
            {
                // With the physical check on, pieces must be flagged available and not broken
                // before the database booking check below.
                articles = articles.Where(a => a.IsAvailable).ToList();
                articles = articles.Where(a => a.IsBroken == false).ToList();

                // Counts both bookings and reservations of other processes over the working days;
                // the called overload removes pieces flagged booked or lacking IsAvailable but
                // keeps reserved-only pieces, and it overwrites IsBooked, IsReserved and
                // BookedStatusList along the way.
                articles = GetAvailableArticles(
                    dataCollection.Configuration, dataCollection.Client,
                    articles, workingDays, isBooked: BookedSearchStatus.Both, process: process);
            }

            // remove pieces from articles that are already selected in the current process
            if (alreadyDisposedArticleHashcodes != null)
            {
                // Pieces already chosen in this process are removed by hashcode; mass and
                // unmanaged articles stay regardless of their hashcode.
                articles = articles
                    .Where(a => a.Summary.ManagementType.In(ArticleManagementType.MassArticle, ArticleManagementType.NoManagement) ||
                                (!alreadyDisposedArticleHashcodes.Contains(a.Hashcode))).ToList();
            }


            if (sourceWarehouse != null)
            {
                // Keeps mass and unmanaged articles, pieces in the source warehouse, and pieces
                // with no warehouse as long as CalculateTemporaryWarehouseAvailability is off;
                // with that setting on, a piece without a warehouse is dropped.
                articles = articles.Where(a => a.Summary.ManagementType.In(ArticleManagementType.MassArticle, ArticleManagementType.NoManagement) ||
                                               a.Warehouse == sourceWarehouse ||
                                               (a.Warehouse == null && dataCollection.IxriNoSettings.CalculateTemporaryWarehouseAvailability == false)
                ).ToList();
            }

            //Filter for CurrentClient
            if (dataCollection.IxriNoSettings.ClientSpecificArticleSeparation)
            {
                // Pieces must be visible to the current client and either have no client or have
                // the process's client; process must be non-null here whenever pieces remain, as
                // its Client is read.
                articles = articles.Where(a => a.IsVisibleForCurrentClient &&
                                               (a.CurrentClient == null || a.CurrentClient == process.Client)
                ).ToList();
            }

            return articles;
        }

        /// <summary>
        /// Database check for bookings over the working days. Managed articles are queried in
        /// batches, the matching rows land in BookedStatusList, and pieces with rows are flagged
        /// IsReserved or IsBooked. Unless includeNotAvailableArticlesFlagged is set, booked pieces
        /// and pieces without IsAvailable are removed while reserved-only pieces stay. With working
        /// days given, external pieces that are not temporary, and temporary ones outside their
        /// window, come back only when they have a status row.
        /// </summary>
        public static List<ArticleInstance> GetAvailableArticles(Configuration configuration, Database client, List<ArticleInstance> articles, List<WorkingDay> workingDays,
            BookedSearchStatus isBooked = BookedSearchStatus.Both, Process process = null, bool includeNotAvailableArticlesFlagged = false)
        {
            var result = new List<ArticleInstance>();
            BookedStatusList = new List<ArticleBookingStatus>();

            // Flags from an earlier call are cleared on every input article first, so only rows
            // from this call set them; in the branch without working days they stay false.
            articles.ForEach(a => a.IsBooked = false);
            articles.ForEach(a => a.IsReserved = false);

            // workingDays must not be null. Without working days no query runs and the
            // summary-level stock check in the else branch decides.
            if (workingDays.Count > 0)
            {
                var articlesToQuery = new List<ArticleInstance>();

                foreach (var article in articles)
                {
                    // Collects up to 500 managed articles per query. The article that finds the
                    // batch full sends it and then starts the next one; for example 1,200 managed
                    // articles give queries of 500, 500 and 200, the last sent after the loop.
                    if (articlesToQuery.Count < 500)
                    {
                        // Unmanaged articles are never sent to the database.
                        if (article.Summary.ManagementType != ArticleManagementType.NoManagement)
                        {
                            articlesToQuery.Add(article);
                        }

                        continue;
                    }

                    FillBookedStatusListForAllWorkingDays(client, process, isBooked, BookedStatusList, articlesToQuery, workingDays);
                    articlesToQuery.Clear();

                    if (article.Summary.ManagementType != ArticleManagementType.NoManagement)
                    {
                        articlesToQuery.Add(article);
                    }
                }
                if (articlesToQuery.Count > 0)
                {
                    FillBookedStatusListForAllWorkingDays(client, process, isBooked, BookedStatusList, articlesToQuery, workingDays);
                }

                // Any status row, booked or reserved, first marks the piece as not available; a
                // hashcode appears once per returned row.
                var notAvailableArticles = BookedStatusList.Select(abs => abs.ArticleHashcode).ToList();

                var availableArticles = articles.Where(a => !notAvailableArticles.Contains(a.Hashcode)).ToList();
                // NoManagement articles are never queried, so they always pass the hashcode filter
                // above and are added here only when they are still missing.
                availableArticles.AddRange(articles.Where(art => art.Summary.ManagementType == ArticleManagementType.NoManagement && !availableArticles.Contains(art)).ToList());

                // Pieces without rows are reset to unflagged before the per-day filter.
                foreach (var art in availableArticles)
                {
                    art.IsBooked = false;
                    art.IsReserved = false;
                }

                // Applied once per working day, so a temporary piece must cover the start of every
                // day: available from day 3 to day 5, it passes days 4 and 5 but is dropped if day
                // 6 is requested too. External pieces that are not temporary are dropped, all
                // others pass.
                foreach (WorkingDay wd in workingDays)
                {
                    availableArticles = availableArticles.Where(article =>
                    {
                        if (article.IsTemporary || article.IsExternal)
                        {
                            if (article.IsTemporary)
                            {
                                return article.FirstAvailableDay <= wd.Date && article.LastAvailableDay >= wd.Date;
                            }

                            return false;
                        }

                        return true;
                    }).ToList();
                }

                // Pieces with at least one status row, taken from the full input in input order,
                // so they are flagged below and re-added whatever the per-day filter decided.
                var notAvailableArticlesList = articles.Where(a => notAvailableArticles.Contains(a.Hashcode)).ToList();
                foreach (ArticleBookingStatus status in BookedStatusList)
                {
                    // A piece with both reserved and booked rows ends up with both flags set.
                    if (status.Booked == 0) //notBooked==0
                    {
                        var articleInstance = notAvailableArticlesList.FirstOrDefault(a => a.Hashcode == status.ArticleHashcode);
                        if (articleInstance != null)
                        {
                            articleInstance.IsReserved = true;
                        }
                    }
                    else //Booked==1
                    {
                        var articleInstance = notAvailableArticlesList.FirstOrDefault(a => a.Hashcode == status.ArticleHashcode);
                        if (articleInstance != null)
                        {
                            articleInstance.IsBooked = true;
                        }
                    }
                }

                // Re-adds the flagged pieces after the free ones, so with
                // includeNotAvailableArticlesFlagged every piece that has a status row is returned
                // alongside the free ones.
                availableArticles.AddRange(notAvailableArticlesList);

                if (includeNotAvailableArticlesFlagged)
                {
                    result = availableArticles;
                }
                else
                {
                    // Drops booked pieces and those without IsAvailable; a piece with only
                    // reservation rows keeps IsReserved true and is still returned.
                    result = availableArticles.Where(article => article.IsBooked == false && article.IsAvailable).ToList();
                }
                
            }
            else
            {
                // Without working days the check falls back to summary totals: each piece is kept
                // when its summary's Amount is at least its BookedQuantity, so the decision is
                // made per summary, not per piece.
                result = articles.Where(a => a.Summary.Amount - a.Summary.BookedQuantity >= 0).ToList();
            }
            return result;
        }

        /// <summary>
        /// Attaches each collected parameter to the command, replacing a null value by an empty
        /// string, so every placeholder written into the SQL receives a value.
        /// </summary>
        private static void AddParameters(Database client, IDbCommand command, Dictionary<string, object> parameters)
        {
            foreach (var parameter in parameters)
            {
                command.Parameters.Add(client.CreateParameter(parameter.Key, parameter.Value ?? string.Empty));
            }
        }

        /// <summary>
        /// Runs one not-available query for a batch of articles and appends the returned rows to
        /// bookedStatusList.
        /// </summary>
        private static void FillBookedStatusListForAllWorkingDays(Database client, Process processToExclude, BookedSearchStatus bookingStatus, List<ArticleBookingStatus> bookedStatusList, List<ArticleInstance> articles, List<WorkingDay> workingDays)
        {
            var parameters = new Dictionary<string, object>();
            // The query builder fills parameters while the SQL text is produced, which happens
            // before QueueDbCommand is called, so the callback attaches a complete set.
            client.QueueDbCommand(GetNotAvailableStatusQueryForAllWorkingDays(
                    processToExclude, workingDays, articles: articles, isBooked: bookingStatus, parameters: parameters), (command) =>
                {
                    command.CommandTimeout = 9001;
                    AddParameters(client, command, parameters);
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var item = new ArticleBookingStatus();
                            item.ArticleHashcode = reader.ToString("ArticleHashcode");
                            item.Booked = reader.ToInt32("Booked");
                            item.ProcessHashcode = reader.ToString("ProcessHashcode");
                            item.RootProcessHashcode = reader.ToString("RootProcessHashcode");
                            item.ProcessVariation = reader.ToInt32("ProcessVariation");

                            // Looks up the root process in DataCollection.CurrentInstance; a row
                            // is dropped only when that process is found there and has a
                            // CounterProcess, so rows whose root process is unknown are kept.
                            var process = DataCollection.CurrentInstance.GetProcess(item.RootProcessHashcode);
                            // if rootprocess and rootcounterprocess in the current instance => skip counter process
                            if (process == null || process.CounterProcess == null)
                            {
                                bookedStatusList.Add(item);
                            }

                        }
                    }
                });
        }

        /// <summary>
        /// Builds the SQL that finds positions of other live processes holding any of the given
        /// articles on any of the working days; values from the articles and the process go into
        /// parameters, while day bounds and the booking flag are written into the text.
        /// </summary>
        private static string GetNotAvailableStatusQueryForAllWorkingDays(Process process, List<WorkingDay> workingDays, 
            List<ArticleInstance> articles, BookedSearchStatus isBooked, Dictionary<string, object> parameters)
        {
            var sb = new StringBuilder();

            // Column aliases match the names read back in FillBookedStatusListForAllWorkingDays.
            sb.AppendLine("SELECT a.Hashcode as ArticleHashcode, p.Booked, pr.Hashcode as ProcessHashcode, pr.RootProcessHashcode, pr.ProcessVariation");
            sb.AppendLine("FROM positionarticles pa");
            sb.AppendLine("INNER JOIN positions p");
            sb.AppendLine("ON pa.PositionHashcode = p.Hashcode");
            sb.AppendLine("INNER JOIN processes pr");
            sb.AppendLine("ON p.ProcessHashcode = pr.Hashcode ");
            sb.AppendLine("INNER JOIN articleinstances a");
            sb.AppendLine("ON pa.ArticleHashcode = a.Hashcode");
            sb.Append("WHERE ");
            // filter deleted values
            sb.Append(" pa.Deleted = 0");
            sb.Append(" AND p.Deleted = 0");
            sb.Append(" AND p.IgnoreForDispo = 0");
            sb.Append(" AND a.IsDeleted = 0");
            sb.Append(" AND pr.Deleted = 0");
            sb.Append(" AND pr.IsArchived = 0");

            // filter unnecessary process types
            sb.Append(" AND pr.ProcessType <> 3 AND pr.ProcessType <> 4");

            // working days
            StringBuilder firstLastWorkingDayStatement = new StringBuilder();

            for (var i = 0; i < workingDays.Count; i++)
            {
                // A position overlaps a working day when it starts no later than the day ends and
                // ends no earlier than the day starts; {1} is the day's EndDate and {0} its Date.
                // A position from 08:00 to 12:00 overlaps a day from 10:00 to 18:00, one ending at
                // 09:00 does not.
                var sub = string.Format(" (p.FirstWorkingDay <= '{1}') AND (p.LastWorkingDay >= '{0}') ", 
                    workingDays[i].Date.ToString("yyyy-MM-dd HH:mm:ss"),
                    workingDays[i].EndDate.ToString("yyyy-MM-dd HH:mm:ss"));

                // The first day opens a bracket and the last closes it, so the OR-joined day tests
                // form one group after the AND below; with a single day both happen in the same
                // pass.
                if (i == 0)
                    firstLastWorkingDayStatement.Append(" ( ");

                firstLastWorkingDayStatement.Append(i == 0 ? $"{sub}" : $" OR ({sub})");

                if (i == workingDays.Count - 1)
                    firstLastWorkingDayStatement.Append(" ) ");
            }

            var firstLastWorkingDay = firstLastWorkingDayStatement.ToString();
            // With no working days nothing is appended and the query has no day restriction.
            if (workingDays.Count > 0 && firstLastWorkingDay.Length > 0)
            {
                sb.Append(" AND ");
                sb.Append(firstLastWorkingDay);
            }

            //ArticleNumber(s)
            if (articles != null)
            {
                // Each article gets its own numbered parameter, @articleHashcode0 upward,
                // OR-joined inside one bracketed group; an empty list adds no article condition,
                // and the callers in this class pass only non-empty batches.
                var list = articles.ToList();
                for (var i = 0; i < list.Count; i++)
                {
                    var parameterName = "@articleHashcode" + i;
                    parameters[parameterName] = list[i].Hashcode;
                    var sub = string.Format("pa.ArticleHashcode = {0}", parameterName);

                    if (i == 0)
                    {
                        sb.Append(" AND ( ");
                        sb.Append(sub);
                    }
                    else
                    {
                        sb.Append(string.Format(" OR {0}", sub));
                    }

                    if (i == list.Count - 1)
                    {
                        sb.Append(" ) ");
                    }
                }
            }

            //Booked or not?
            if (isBooked != BookedSearchStatus.Both)
            {
                // Restricts p.Booked to the numeric value of the enum member, written as a quoted
                // literal; with Both no Booked condition is added.
                var sub = string.Format(" AND p.Booked = '{0}'", (int)isBooked);
                sb.Append(sub);
            }

            // Excludes the caller's process by hashcode and, when it has a root, every process
            // with the same root; the IS NULL branch keeps processes without a root, because a
            // NULL compared with <> is never true in SQL.
            if (process != null)
            {
                // exclude the process itself and its revisions
                var sub = " AND pr.Hashcode <> @processHashcode";
                parameters["@processHashcode"] = process.Hashcode;
                sb.Append(sub);

                if (!string.IsNullOrEmpty(process.RootProcessHashcode))
                {
                    sub = " AND (pr.RootProcessHashcode <> @rootProcessHashcode OR pr.RootProcessHashcode IS NULL)";
                    parameters["@rootProcessHashcode"] = process.RootProcessHashcode;
                    sb.Append(sub);
                }
            }

            // Variation 2 is counted for every search status.
            sb.Append(" AND ( pr.ProcessVariation = 2");

            if (isBooked == BookedSearchStatus.Both || isBooked == BookedSearchStatus.OnlyBookings) // only for OnlyBookings not for OnlyReservations
            {
                // Variation 1 counts only when booked rows are searched too and the bit with value
                // 2 in ProgressPrecalculated is clear; for example ProgressPrecalculated 3 has
                // that bit set and is excluded, while 1 passes.
                sb.Append(" OR  (pr.ProcessVariation = 1 AND (pr.ProgressPrecalculated & 2) = 0) ");
            }

            sb.Append(" )");

            // One row per article, process variation and root process, so several matching
            // positions under the same variation and root collapse into a single status row.
            sb.Append(" GROUP BY a.Hashcode, pr.ProcessVariation, pr.RootProcessHashcode");

            return sb.ToString();
        }

        /// <summary>
        /// Calculate the maximum booked and the maximum reserved quantity per summary and working day.
        /// If there are multiple processes using the same summary, only the maximum amount is counted.
        /// </summary>
        public static void CalculateSummaryReservationsMaxValue(Configuration configuration, Database client, IEnumerable<ArticleSummary> summaries, IEnumerable<WorkingDay> workingDays, string revisionBaseName = "", int revision = 0)
        {
            // Summaries for the date-based path are keyed here with the shared working days;
            // summaries for the quantity-based path go into list.
            Dictionary<ArticleSummary, IEnumerable<WorkingDay>> dictionary = new Dictionary<ArticleSummary, IEnumerable<WorkingDay>>();
            List<ArticleSummary> list = new List<ArticleSummary>();
            foreach (ArticleSummary item in summaries)
            {
                if (item != null && item.ArticleType != null)
                {
                    // Stockless, Rental, Crew and Transport summaries take the date-based path
                    // when working days are given, and continue keeps them out of the selling
                    // list. Without working days a Stockless summary falls through to the selling
                    // check below, while Rental, Crew and Transport summaries join neither
                    // collection.
                    if ((item.ArticleType == ArticleType.Stockless || item.ArticleType == ArticleType.Rental || item.ArticleType == ArticleType.Crew || item.ArticleType == ArticleType.Transport) && workingDays != null && workingDays.Count() > 0 && !dictionary.ContainsKey(item))
                    {
                        dictionary.Add(item, workingDays);
                        continue;
                    }
                }

                // Selling and Consumable summaries, and Stockless ones not taken above, are
                // computed from charged minus delivered quantities without regard to dates.
                if (item != null && item.ArticleType != null && (item.ArticleType == ArticleType.Stockless || item.ArticleType == ArticleType.Selling || item.ArticleType == ArticleType.Consumable) && !list.Contains(item))
                {
                    list.Add(item);
                }

            }

            if (list.Count > 0)
            {
                // Two passes: the first writes BookedSummaryAmount from variation-2 processes and
                // variation-1 processes at or above the probability threshold, the second writes
                // ReservedSummaryAmount from variation-1 processes below it.
                CalculateSellingReservations(client, list, isConfirmation: true, revisionBaseName: revisionBaseName, revision: revision);
                CalculateSellingReservations(client, list, isConfirmation: false, revisionBaseName: revisionBaseName, revision: revision);
            }

            if (dictionary.Count > 0)
            {
                // All summaries except those of the selling path are passed so that each one gets
                // its amounts written, but only those in the dictionary have working days. The rest
                // end up with zero.
                var rentalSummaries = summaries.Where(s => !list.Contains(s)).ToList();
                CalculateRentalReservations(client, rentalSummaries, dictionary, isConfirmation: true, revisionBaseName: revisionBaseName, revision: revision);
                CalculateRentalReservations(client, rentalSummaries, dictionary, isConfirmation: false, revisionBaseName: revisionBaseName, revision: revision);
            }
        }

        /// <summary>
        /// Same split as CalculateSummaryReservationsMaxValue, but each summary brings its own
        /// working days, and the raw rental rows of both passes are returned, confirmations first.
        /// </summary>
        public static List<SearchResult> CalculateSummaryReservations(Configuration configuration, Database client, Dictionary<ArticleSummary, List<WorkingDay>> input, string revisionBaseName, int revision)
        {
            var result = new List<SearchResult>();

            var summaries = new Dictionary<ArticleSummary, IEnumerable<WorkingDay>>();
            var sellers = new List<ArticleSummary>();
            foreach (var kvp in input)
            {
                // Only Rental, Crew and Transport take the date-based path and only Selling and
                // Consumable the selling path; Stockless and other types join neither set here.
                if (kvp.Key.ArticleType == ArticleType.Rental || kvp.Key.ArticleType == ArticleType.Crew || kvp.Key.ArticleType == ArticleType.Transport)
                {
                    summaries.Add(kvp.Key, kvp.Value);
                }
                else if (kvp.Key.ArticleType == ArticleType.Selling || kvp.Key.ArticleType == ArticleType.Consumable)
                {
                    sellers.Add(kvp.Key);
                }
            }

            if (sellers.Count > 0)
            {
                CalculateSellingReservations(client, sellers, isConfirmation: true, revisionBaseName: revisionBaseName, revision: revision);
                CalculateSellingReservations(client, sellers, isConfirmation: false, revisionBaseName: revisionBaseName, revision: revision);
            }

            if (summaries.Count > 0)
            {
                // Every input key outside the selling list is passed, Stockless ones included; a
                // key missing from summaries finds no working days in CalculateRentalReservations
                // and gets zero amounts.
                var rentalSummaries = input.Keys.Where(s => !sellers.Contains(s)).ToList();

                //Get Confirmations
                result.AddRange(CalculateRentalReservations(client, rentalSummaries, summaries, isConfirmation: true, revisionBaseName: revisionBaseName, revision: revision));

                //Get Offers
                result.AddRange(CalculateRentalReservations(client, rentalSummaries, summaries, isConfirmation: false, revisionBaseName: revisionBaseName, revision: revision));
            }

            return result;
        }

        /// <summary>
        /// Sums, per summary, the charged amount of matching positions minus what has been
        /// delivered on them, ignoring dates, and writes it to BookedSummaryAmount in the
        /// confirmation pass or ReservedSummaryAmount otherwise. summaries must not be empty, since
        /// the IN list would then be empty; both callers check this.
        /// </summary>
        private static void CalculateSellingReservations(Database client, List<ArticleSummary> summaries, bool isConfirmation, string revisionBaseName, int revision)
        {

            StringBuilder builder = new StringBuilder();
            var parameters = new Dictionary<string, object>();
            parameters["@revisionBaseName"] = revisionBaseName;

            // Builds the comma-separated placeholders @summaryHashcode0, @summaryHashcode1 and so
            // on for the IN clause, each bound to one summary hashcode.
            for (int i = 0; i < summaries.Count; i++)
            {
                var parameterName = "@summaryHashcode" + i;
                parameters[parameterName] = summaries[i].Hashcode;
                builder.Append(parameterName);

                if (i + 1 < summaries.Count)
                {
                    builder.Append(", ");
                }
            }

            // Probability threshold from the settings, written into the SQL as text.
            string orderProgressProperty = DataCollection.CurrentInstance.IxriNoSettings.AvailabilityOverviewIncludeOffersWithProbability.ToString();

            // Confirmation pass: variation 2, or variation 1 at or above the threshold; offer
            // pass: variation 1 below it, so the two passes do not overlap. Revision filter: the
            // last revision of every other revision base or of processes without one, plus exactly
            // the requested revision of revisionBaseName. The delivery helper is left-joined so
            // positions without deliveries still count.
            var sql =
                @"SELECT pos.AnonymoussummaryArticleHashcode AS SummaryHashcode, pos.ChargedAmount, adsh.DeliveredQuantity AS DeliveredAmount, pos.Hashcode AS PositionHashcode, p.Hashcode AS ProcessHashcode
                             FROM positions pos

                                 INNER JOIN processes p
                                 ON p.Hashcode = pos.ProcessHashcode
    
                                 LEFT JOIN articledeliverystatushelper adsh
                                 ON adsh.RootPositionHashcode = pos.Hashcode
          
                             WHERE pos.AnonymoussummaryArticleHashcode IN ( {0} ) AND " + ((isConfirmation) ? " (p.ProcessVariation = '2' OR p.ProcessVariation= '1' AND p.Probability>=" + orderProgressProperty + ")" : " p.ProcessVariation = '1' AND p.Probability < " + orderProgressProperty) +
                @"
                             AND ( ( ( p.IsLastRevision = 1 AND p.RevisionBaseName <> @revisionBaseName ) OR ( p.IsLastRevision = 1 AND p.RevisionBaseName IS NULL ) ) OR ( p.RevisionBaseName = @revisionBaseName AND p.Revision = {1} ) )
                             AND p.Deleted = 0
                             AND p.IsCancelled = 0
                             AND p.IsArchived = 0

                             AND pos.IgnoreForDispo = 0
                             AND pos.Deleted = 0;";

            // {0} receives the placeholder list and {1} the revision number, which is written as a
            // literal.
            sql = string.Format(sql, builder.ToString(), revision);
            var helpers = new List<ComingQuantityHelper>();
            client.QueueDbCommand(sql, (command) =>
            {
                AddParameters(client, command, parameters);
                // Rows are read into helpers by
                // ArticleController.ReadAddUniqueComingQuantityHelpers inside the callback.
                ArticleController.ReadAddUniqueComingQuantityHelpers(helpers, command);
            });

            foreach (var summary in summaries)
            {
                // Summaries without rows get 0. Example: positions charged 10 and 5 with 3
                // delivered give 12.
                var amount = 0M;
                var groupedHelpers = helpers.Where(h => h.SummaryHashcode == summary.Hashcode);
                if (groupedHelpers != null)
                {
                    var totalQuantity = groupedHelpers.Sum(h => h.ChargedAmount);
                    var deliveredQuantity = groupedHelpers.Sum(h => h.DeliveredAmount);
                    amount = totalQuantity - deliveredQuantity;
                }
                if (isConfirmation)
                {
                    summary.BookedSummaryAmount = amount;
                }
                else
                {
                    summary.ReservedSummaryAmount = amount;
                }
            }
        }

        /// <summary>
        /// Reads positions of the given summaries that overlap their working-day spans and writes,
        /// per summary, the highest charged amount in use at any one moment: BookedSummaryAmount in
        /// the confirmation pass, ReservedSummaryAmount otherwise. Every summary in summaries is
        /// written, with zero when input holds no working days for it; the raw rows are returned.
        /// </summary>
        private static List<SearchResult> CalculateRentalReservations(Database client, IEnumerable<ArticleSummary> summaries,
            Dictionary<ArticleSummary, IEnumerable<WorkingDay>> input, bool isConfirmation, string revisionBaseName, int revision)
        {

            StringBuilder sb = new StringBuilder();
            var parameters = new Dictionary<string, object>();
            parameters["@revisionBaseName"] = revisionBaseName;
            sb.AppendLine("SELECT p.ChargedAmount, p.FirstWorkingDay, p.LastWorkingDay, p.AnonymoussummaryArticleHashcode as SummaryHashcode, pr.ProcessVariation FROM ");
            sb.AppendLine("positions p");
            sb.AppendLine("LEFT JOIN ");
            sb.AppendLine("processes pr ON (p.ProcessHashcode=pr.Hashcode)");
            // Same revision filter as the selling query: last revisions outside revisionBaseName
            // or without a base name, plus the exact requested revision of that base.
            sb.AppendLine(string.Format("WHERE p.IgnoreForDispo=0 AND ( ( ( pr.IsLastRevision = 1 AND pr.RevisionBaseName <> @revisionBaseName ) OR ( pr.IsLastRevision = 1 AND pr.RevisionBaseName IS NULL ) ) OR ( pr.RevisionBaseName = @revisionBaseName AND pr.Revision = {0} ) ) AND p.Deleted=0 AND pr.Deleted=0 AND pr.IsCancelled = 0 AND pr.IsArchived = 0 AND ", revision));

            var orderProgressProperty = DataCollection.CurrentInstance.IxriNoSettings.AvailabilityOverviewIncludeOffersWithProbability;

            if (isConfirmation)
            {
                sb.AppendLine("(pr.ProcessVariation= 2 OR pr.ProcessVariation = 1 AND pr.Probability>= " + orderProgressProperty + ")");
            }
            else
            {
                // A threshold above zero splits variation-1 processes between the two passes; at
                // zero or below, the offer pass takes all variation-1 processes without a
                // probability condition.
                if (orderProgressProperty > 0)
                {
                    sb.AppendLine("pr.ProcessVariation= 1 AND pr.Probability<" + orderProgressProperty);
                }
                else
                {
                    sb.AppendLine("pr.ProcessVariation= 1");
                }
            }

            sb.AppendLine(" AND (");
            bool first = true;
            foreach (var item in input)
            {
                if (!first)
                {
                    sb.Append(" OR ");
                }

                // @revisionBaseName is already in the dictionary, so numbering starts at
                // @summaryHashcode1.
                var parameterName = "@summaryHashcode" + parameters.Count;
                parameters[parameterName] = item.Key.Hashcode;

                // Each summary is matched only against the span from the start of its earliest
                // working day to the end of its latest one.
                var startTime = WorkingDayController.GetStartTime(item.Value).ToString("yyyy-MM-dd HH:mm:ss");
                var endTime = WorkingDayController.GetEndTime(item.Value).ToString("yyyy-MM-dd HH:mm:ss");
                // The four tests cover every overlap: the position starts inside the span, ends
                // inside it, or the span's start or end falls inside the position. An empty input
                // would leave the AND group empty, so both callers pass at least one entry.
                sb.AppendFormat("( p.AnonymoussummaryArticleHashcode = {0} AND " +
                                "( ( ( p.FirstWorkingDay >= '{1}' AND p.FirstWorkingDay <= '{2}' ) OR ( p.LastWorkingDay >= '{1}' AND p.LastWorkingDay <= '{2}' ) ) OR ( ( '{1}' >= p.FirstWorkingDay AND '{1}' <= p.LastWorkingDay ) OR ( '{2}' >= p.FirstWorkingDay AND '{2}' <= p.LastWorkingDay ) ) )" +
                                " )", parameterName, startTime, endTime);
                first = false;
            }
            sb.AppendLine(")");


            List<SearchResult> results = new List<SearchResult>();
            client.QueueDbCommand(sb.ToString(), (command) =>
            {
                AddParameters(client, command, parameters);
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        SearchResult result = new SearchResult();
                        // Columns are read by position in SELECT order; the ProcessVariation
                        // column is not read, and the variation is set from isConfirmation
                        // instead.
                        result.ChargedAmount = reader.GetDecimal(0);
                        result.FirstWorkingDay = reader.GetDateTime(1);
                        result.LastWorkingDay = reader.GetDateTime(2);
                        result.SummaryHashcode = reader.GetString(3);
                        result.ProcessVariation = (isConfirmation) ? ProcessVariation.Confirmation : ProcessVariation.Offer;

                        results.Add(result);
                    }
                }
            });

            var resultLookUp = results.ToLookup(r => r.SummaryHashcode);
            foreach (var s in summaries)
            {
                var articleResults = resultLookUp[s.Hashcode].ToList();
                // GetValueOrDefault gives null for summaries without an input entry, leaving
                // highestValue at 0.
                var workingDays = input.GetValueOrDefault(s);
                var highestValue = 0M;
                if (workingDays != null)
                {
                    // Groups charged amounts by their exact start and end, so positions sharing a
                    // span are summed together.
                    var lookUp = articleResults.ToLookup(r => new { r.FirstWorkingDay, r.LastWorkingDay }, r => r.ChargedAmount);

                    var startDates = articleResults.Select(r => r.FirstWorkingDay).Distinct().ToList();
                    var endDates = articleResults.Select(r => r.LastWorkingDay).Distinct().ToList();

                    foreach (var wd in workingDays)
                    {
                        // Candidate moments are the working day's start and end plus every
                        // position start and end, including ones outside the working day; at each
                        // moment the amounts of positions active then are summed and the peak
                        // kept. Example: 3 pieces from day 1 to day 5 and 2 from day 4 to day 8
                        // give 3 at day 1, 5 at days 4 and 5, and 2 at day 8, so 5 is written.
                        List<DateTime> dates = new List<DateTime>(new DateTime[] { wd.Date, wd.EndDate });
                        dates.AddRange(startDates);
                        dates.AddRange(endDates);
                        foreach (var specialDate in dates)
                        {
                            var value = lookUp
                                .Where(g => g.Key.FirstWorkingDay <= specialDate && g.Key.LastWorkingDay >= specialDate)
                                .SelectMany(g => g)
                                .Sum(g => g);

                            if (value > highestValue)
                            {
                                highestValue = value;
                            }
                        }
                    }
                }
                if (isConfirmation)
                {
                    s.BookedSummaryAmount = highestValue;
                }
                else
                {
                    s.ReservedSummaryAmount = highestValue;
                }
            }

            return results;
        }

        /// <summary>
        /// Finds, for each article, the spans of other processes' positions holding an article with
        /// the same ArticleNumber on any of its requested days. Input is queried in batches whose
        /// day count stays within 1000 unless one entry alone exceeds it; rows collect in a local
        /// list and only articles with rows appear in the result.
        /// </summary>
        public static Dictionary<ArticleInstance, List<WorkingDay>> GetArticleDisposalCollisions(
            Configuration configuration,
            Database client,
            Process processToExclude,
            Dictionary<ArticleInstance, List<WorkingDay>> input,
            BookedSearchStatus bookingStatus, bool ignoreReturnDates = false)
        {
            List<ArticleBookingStatus> bookedStatusList = new List<ArticleBookingStatus>();

            int max = 0;
            Dictionary<ArticleInstance, List<WorkingDay>> filteredInput = new Dictionary<ArticleInstance, List<WorkingDay>>();
            foreach (var kvp in input)
            {
                // Example: entries with 400, 500 and 300 days; the first two reach 900, the third
                // would make 1,200, so the first two are queried and the third starts a new batch,
                // sent after the loop.
                if (max + kvp.Value.Count <= 1000)
                {
                    max += kvp.Value.Count;
                    filteredInput.Add(kvp.Key, kvp.Value);
                }
                else 
                {
                    FillBookedStatusListForAssignedWorkingDays(configuration, client, processToExclude, bookingStatus, bookedStatusList, filteredInput);
                    max = kvp.Value.Count;
                    filteredInput.Clear();
                    filteredInput.Add(kvp.Key, kvp.Value);
                }
            }

            if (filteredInput.Count > 0)
            {
                FillBookedStatusListForAssignedWorkingDays(configuration, client, processToExclude, bookingStatus, bookedStatusList, filteredInput);
            }


            Dictionary<ArticleInstance, List<WorkingDay>> result = new Dictionary<ArticleInstance, List<WorkingDay>>();
            foreach (var kvp in input)
            {
                if (bookedStatusList.Count(abs => abs.ArticleHashcode == kvp.Key.Hashcode) > 0)
                {
                    // The returned days are the colliding positions' own FirstWorkingDay to
                    // LastWorkingDay spans, not the requested days; rows are matched by
                    // ArticleHashcode, so rows of other pieces sharing the article number are left
                    // out here.
                    result.Add(kvp.Key, bookedStatusList.Where(abs => abs.ArticleHashcode == kvp.Key.Hashcode).Select(abs => abs.WorkingDay).ToList());
                }
            }

            return result;
        }

        /// <summary>
        /// Runs one batch query and appends its rows, each carrying the colliding position's span
        /// as a WorkingDay.
        /// </summary>
        private static void FillBookedStatusListForAssignedWorkingDays(Configuration configuration, Database client, Process processToExclude,
            BookedSearchStatus bookingStatus, List<ArticleBookingStatus> bookedStatusList, Dictionary<ArticleInstance, List<WorkingDay>> filteredInput)
        {
            var parameters = new Dictionary<string, object>();
            client.QueueDbCommand(GetNotAvailableStatusQueryForAssignedWorkingDays(processToExclude, filteredInput, isBooked: bookingStatus, parameters: parameters), (command) =>
            {
                AddParameters(client, command, parameters);
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var item = new ArticleBookingStatus();
                        // Columns are read by ordinal in SELECT order; the as string casts give
                        // null for database NULLs.
                        item.ArticleHashcode = reader[0] as string;
                        item.Booked = Convert.ToInt32(reader[1]);
                        item.ProcessHashcode = reader[2] as string;
                        item.RootProcessHashcode = reader[3] as string;
                        item.ProcessVariation = Convert.ToInt32(reader[4]);
                        WorkingDay wd = new WorkingDay();
                        wd.Date = (DateTime)reader[5];
                        wd.EndDate = (DateTime)reader[6];
                        item.WorkingDay = wd;

                        bookedStatusList.Add(item);
                    }
                }
            });
        }

        /// <summary>
        /// Builds the collision query: one OR branch per distinct day span listing the article
        /// numbers requested for it, then the same exclusions as the all-days query, also excluding
        /// process type 6 and positions lacking either working day.
        /// </summary>
        private static string GetNotAvailableStatusQueryForAssignedWorkingDays(Process process,
              Dictionary<ArticleInstance, List<WorkingDay>> articleDays, BookedSearchStatus isBooked, Dictionary<string, object> parameters) 
        {
            var sb = new StringBuilder();

            sb.AppendLine("SELECT a.Hashcode as ArticleHashcode, p.Booked, pr.Hashcode as ProcessHashcode, pr.RootProcessHashcode, pr.ProcessVariation, p.FirstWorkingDay, p.LastWorkingDay");
            sb.AppendLine("FROM positionarticles pa");
            sb.AppendLine("INNER JOIN positions p");
            sb.AppendLine("ON pa.PositionHashcode = p.Hashcode");
            sb.AppendLine("INNER JOIN processes pr");
            sb.AppendLine("ON p.ProcessHashcode = pr.Hashcode ");
            sb.AppendLine("INNER JOIN articleinstances a");
            sb.AppendLine("ON pa.ArticleHashcode = a.Hashcode");
            // WHERE 1 = 1 lets every following condition start with AND.
            sb.Append(" WHERE 1 = 1 ");

            List<SearchEntry> firstsearch = new List<SearchEntry>();
            var articleIndex = 0;
            foreach (var item in articleDays)
            {
                // One parameter per article, @articleNumber0 upward, bound to its ArticleNumber
                // and reused for all of that article's days.
                var parameterName = "@articleNumber" + articleIndex;
                parameters[parameterName] = item.Key.ArticleNumber;
                articleIndex++;

                foreach (var day in item.Value)
                {
                    // Overlap test with the same four parts as the rental query, written as text
                    // with the day's start as {0} and end as {1}; identical days therefore produce
                    // identical text.
                    string sub = string.Format(@"( ( p.FirstWorkingDay >= '{0}' AND p.FirstWorkingDay <= '{1}' ) OR ( p.LastWorkingDay >= '{0}' AND p.LastWorkingDay <= '{1}' ) ) OR ( ( '{0}' >= p.FirstWorkingDay AND '{0}' <= p.LastWorkingDay ) OR ( '{1}' >= p.FirstWorkingDay AND '{1}' <= p.LastWorkingDay ) )", day.Date.ToString("yyyy-MM-dd HH:mm:ss"), day.EndDate.ToString("yyyy-MM-dd HH:mm:ss"));
                    string sub2 = string.Format("a.ArticleNumber = {0}", parameterName);

                    firstsearch.Add(new SearchEntry() { Article = sub2, WorkingDay = sub });
                }
            }

            // Grouping by that text merges articles requested on the same day. Example: article A
            // on days 1 and 2 and article B on day 1 give two branches, day 1 with A or B and day
            // 2 with A.
            var lookupSearch = firstsearch.GroupBy(s => s.WorkingDay);

            StringBuilder sb2 = new StringBuilder();
            var first = true;
            foreach (var item in lookupSearch)
            {
                if (!first)
                {
                    sb2.AppendLine(" OR ");
                }
                else
                {
                    // The AND that joins the grouped branches to the WHERE clause is added once,
                    // before the first branch.
                    sb.Append(" AND ");
                }

                // Day test and article list are bracketed separately, so the ORs inside the
                // overlap text do not mix with the article test.
                sb2.AppendLine(string.Format("({0}) AND ({1})", item.Key, string.Join(" OR ", item.Select(se => se.Article))));
                first = false;
            }

            var firstLastWorkingDay = sb2.ToString();
            if (firstLastWorkingDay.Length > 0)
            {
                sb.Append(" (");
                sb.Append(firstLastWorkingDay);
                sb.Append(") ");
            }

            //Booked or not?
            if (isBooked != BookedSearchStatus.Both)
            {
                var sub = string.Format(" AND p.Booked = '{0}'", (int)isBooked);
                sb.Append(sub);
            }

            if (process != null)
            {
                var sub = " AND pr.Hashcode <> @processHashcode";
                parameters["@processHashcode"] = process.Hashcode;
                sb.Append(sub);

                if (!string.IsNullOrEmpty(process.RootProcessHashcode))
                {
                    sub = " AND (pr.RootProcessHashcode <> @rootProcessHashcode OR pr.RootProcessHashcode IS NULL)";
                    parameters["@rootProcessHashcode"] = process.RootProcessHashcode;
                    sb.Append(sub);
                }
            }

            // filter deleted values
            sb.Append(" AND pa.Deleted = 0");
            sb.Append(" AND p.Deleted = 0");
            sb.Append(" AND p.IgnoreForDispo = 0");
            sb.Append(" AND a.IsDeleted = 0");

            sb.Append(" AND pr.Deleted = 0");
            sb.Append(" AND pr.IsArchived = 0");

            // filter the unnecessary process types 
            sb.Append(" AND pr.ProcessType <> 3 AND pr.ProcessType <> 4 AND pr.ProcessType <> 6");

            // Positions without a span are excluded; the reader casts both columns to DateTime,
            // which a NULL could not satisfy.
            sb.Append(" AND p.FirstWorkingDay IS NOT NULL AND p.LastWorkingDay IS NOT NULL");

            sb.Append(" AND ( pr.ProcessVariation = 2");

            if (isBooked == BookedSearchStatus.Both || isBooked == BookedSearchStatus.OnlyBookings) // only for OnlyBookings not for OnlyReservations
            {
                // Unlike the all-days query, variation 1 is taken here without the
                // ProgressPrecalculated check whenever Both or OnlyBookings is searched.
                sb.Append(" OR pr.ProcessVariation = 1");
            }

            sb.Append(" )");


            // One row per article hashcode and position start, so each distinct start yields at
            // most one WorkingDay per article.
            sb.Append(" GROUP BY ArticleHashcode, p.FirstWorkingDay");

            return sb.ToString();
        }

        /// <summary>
        /// Returns the positions that collide with other confirmed processes, together with the colliding processes.
        /// Positions without collisions are not returned.
        /// </summary>
        /// <param name="positions">The Positions that are checked for Collisions</param>
        /// <returns></returns>
        public static IEnumerable<ProcessPositionCollisionHelper> GetPositionCollisions(DataCollection dataCollection,
            List<Position> positions, Process processToIgnore, Dictionary<string, int> unstoredBookedArticlesForSummary = null)
        {
            // For each position with a managed summary and both working days, the summary's peak
            // booked amount is recalculated; only when it exceeds the intact piece count are
            // overlapping positions of that summary queried and their confirmed processes, other
            // than processToIgnore, collected under that position.
            var collisions = new List<ProcessPositionCollisionHelper>();
            foreach (var position in positions)
            {
                if (position.ArticleSummary == null || position.ArticleSummary.ManagementType == ArticleManagementType.NoManagement) continue; 
                if (!position.FirstWorkingDay.HasValue)
                    continue;
                if (!position.LastWorkingDay.HasValue)
                    continue;

                var summary = position.ArticleSummary;
                if(summary == null)
                    continue;
                // Recomputes BookedSummaryAmount and ReservedSummaryAmount on the summary object
                // for the position's working days and its process's revision; without a process, a
                // null base name and revision 0 are used.
                CalculateSummaryReservationsMaxValue(dataCollection.Configuration, dataCollection.Client, new List<ArticleSummary> { summary }, position.WorkingDays, position.Process?.RevisionBaseName, position.Process?.Revision ?? 0);

                // Stores the position's span on the summary object itself, so other code holding
                // the same summary sees these dates.
                summary.CountKeyDateStart = WorkingDayController.GetStartTime(position.WorkingDays);
                summary.CountKeyDateEnd = WorkingDayController.GetEndTime(position.WorkingDays);

                // Example: with 10 intact pieces a peak of 10 ends the check here, while 12 goes
                // on to the query.
                if (summary.BookedSummaryAmount <= summary.CountNotBroken) // cancel early if the total quantity reserved is not higher than the articles available
                {
                    continue;
                }

                // Overlap here uses three tests: the stored position starts inside this position's
                // span, ends inside it, or covers it completely. Only deleted positions are
                // filtered in SQL; the process checks happen in memory.
                string sql = @"SELECT pos.ProcessHashcode
                                                    FROM positions pos
                                                    WHERE AnonymoussummaryArticleHashcode = @summaryHashcode 
                                                    AND ( ( pos.FirstWorkingDay >= '{0}' AND pos.FirstWorkingDay <= '{1}' ) OR ( pos.LastWorkingDay >= '{0}' AND pos.LastWorkingDay <= '{1}' ) OR ( pos.FirstWorkingDay <= '{0}' AND pos.LastWorkingDay >= '{1}' ) )
                                                    AND pos.Deleted = 0;";

                sql = string.Format(sql,
                    position.FirstWorkingDay.Value.ToString("yyyy-MM-dd HH:mm:ss"),
                    position.LastWorkingDay.Value.ToString("yyyy-MM-dd HH:mm:ss"));

                List<string> processHashcodes = new List<string>();
                dataCollection.Client.QueueDbCommand(sql, (command) =>
                {
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@summaryHashcode", summary.Hashcode ?? string.Empty));
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var processHashcode = reader.ToString("ProcessHashcode");

                            // Each process is handled once per position even when several of its
                            // positions match.
                            if (!processHashcodes.Contains(processHashcode))
                            {
                                processHashcodes.Add(processHashcode);

                                // A process not returned by dataCollection.Processes, a
                                // non-confirmation or processToIgnore adds nothing.
                                var process = dataCollection.Processes[processHashcode];
                                if (process != null && process.ProcessVariation == ProcessVariation.Confirmation)
                                {
                                    if (processToIgnore == null || process.Hashcode != processToIgnore.Hashcode)
                                    {
                                        // All processes colliding with the same position share one
                                        // helper.
                                        var helper = collisions.FirstOrDefault(p => p.Position.Hashcode == position.Hashcode);
                                        if (helper != null)
                                        {
                                            helper.Processes.Add(process);
                                        }
                                        else
                                        {
                                            var col = new ProcessPositionCollisionHelper();
                                            col.Position = position;
                                            col.Processes = new List<Process>();
                                            col.Processes.Add(process);
                                            collisions.Add(col);
                                        }
                                    }
                                }
                            }
                        }
                    }
                });
            }

            return collisions;
        }


        /// <summary>
        /// Checks if there are any amounts marked for invoice in the current process that have to be preselected
        /// </summary>
        public static void PreSelectMarkedForInvoiceAmount(Process sourceProcess, List<ArticleDeliveryStatusHelper> articleStatusList)
        {
            // Clamps the marked amount to the quantity still open: marked 8 with wanted 10 and
            // billed 4 selects 6; when billed exceeds wanted the open quantity is negative and the
            // selection becomes 0. Helpers whose source position has no marked amount keep their
            // SelectedQuantity.
            foreach (var helper in articleStatusList)
            {
                // Requires a non-null helper, whose SourcePositionHashcode selects the position
                // from the source process.
                Position sourcePos = sourceProcess.Positions[helper.SourcePositionHashcode];
                if (helper != null && sourcePos != null && sourcePos.MarkedForInvoiceAmount > 0)
                {
                    helper.SelectedQuantity = sourcePos.MarkedForInvoiceAmount;
                    if (helper.SelectedQuantity > helper.WantedQuantity - helper.BilledQuantity)
                    {
                        helper.SelectedQuantity = helper.WantedQuantity - helper.BilledQuantity;
                    }

                    if (helper.SelectedQuantity < 0)
                    {
                        helper.SelectedQuantity = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Locks each status helper whose position is one of the process's service device
        /// positions: one unit selected, read only, billed set to wanted, and the first storage
        /// place entry selected with amount 1 and no longer selectable. Nothing happens for a null
        /// process or when it has no service device positions.
        /// </summary>
        public static void PreSelectServicePosition(Process process, List<ArticleDeliveryStatusHelper> articleStatusList)
        {
            if (process != null)
            {
                if (process.ServiceDevicePositions != null)
                {
                    var servicePositions = process.ServiceDevicePositions;


                    foreach (var adsh in articleStatusList)
                    {
                        if (adsh != null && adsh.Position != null && servicePositions.Any(pos => pos.Hashcode == adsh.Position.Hashcode))
                        {
                            adsh.SelectedQuantity = 1;
                            adsh.IsReadOnly = true;
                            adsh.BilledQuantity = adsh.WantedQuantity;

                            if (adsh.WarehouseStoragePlaceArticles != null)
                            {
                                // Only the first storage place entry is preselected; any others
                                // stay as they are.
                                var current = adsh.WarehouseStoragePlaceArticles.FirstOrDefault();
                                if (current != null)
                                {
                                    current.IsSelected = true;
                                    current.Amount = 1;
                                    current.IsSelectable = false;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds processes whose positions overlap any of the given working days and hold an
        /// article whose SupplierHashcode is the person's hashcode; a null person gives an empty
        /// list.
        /// </summary>
        public static List<Process> GetOverlappingProcessesForPerson(DataCollection _dataCollection, Person person, List<WorkingDay> workingDays)
        {
            List<Process> processes = new List<Process>();
            if (person != null)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(@"SELECT p.ProcessHashcode FROM 
                             positions p
                             LEFT JOIN positionarticles pa ON pa.PositionHashcode = p.Hashcode
                             LEFT JOIN articleinstances a ON pa.ArticleHashcode = a.Hashcode
                             WHERE a.SupplierHashcode= @supplierHashcode");
                sb.Append(" AND a.IsDeleted = 0 AND pa.Deleted = 0 AND p.Deleted = 0 AND p.IgnoreForDispo = 0 ");
                sb.Append("AND (");

                List<string> workingDaysTest = new List<string>();
                foreach (var wd in workingDays)
                {
                    // Same three-test overlap as GetPositionCollisions, one bracketed term per
                    // working day.
                    workingDaysTest.Add(string.Format("( ( p.FirstWorkingDay >= '{0}' AND p.FirstWorkingDay <= '{1}' ) OR ( p.LastWorkingDay >= '{0}' AND p.LastWorkingDay <= '{1}' ) OR ( p.FirstWorkingDay <= '{0}' AND p.LastWorkingDay >= '{1}' ) )", wd.Date.ToString("yyyy-MM-dd HH:mm:ss"), wd.EndDate.ToString("yyyy-MM-dd HH:mm:ss")));
                }

                // Terms are OR-joined inside one bracket; workingDays needs at least one entry,
                // otherwise the brackets stay empty.
                sb.Append(string.Join(" OR ", workingDaysTest.ToArray()));
                sb.Append(")");

                _dataCollection.Client.QueueDbCommand(sb.ToString(), (command) =>
                {
                    // A null person hashcode is sent as an empty string.
                    command.Parameters.Add(_dataCollection.Client.CreateParameter("@supplierHashcode", person.Hashcode ?? string.Empty));
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Hashcodes are resolved through GetProcess; unknown ones are skipped
                            // and the rest are passed to AddUnique.
                            Process p = _dataCollection.GetProcess(reader.ToString("ProcessHashcode"));
                            if (p != null)
                            {
                                processes.AddUnique(p);
                            }
                        }
                    }
                });
            }
            return processes;
        }

        /// <summary>
        /// Lists, per process, the charged amount of a summary on one calendar day with a tooltip
        /// text, then adds the charged amounts of connected positions from variation-10 processes
        /// as SumExternal.
        /// </summary>
        public static List<ProcessEmploymentHelper> GetProcessEmployment(DataCollection dataCollection, string summaryHashcode, DateTime date,string revisionBaseName, int revision)
        {
            var result = new List<ProcessEmploymentHelper>();

            // Positions match when the date lies between the calendar dates of their first and
            // last working day, so times of day are ignored. Rows are grouped per process: Amount
            // and SumDisposed add up its matching positions and PDays joins one line per joined
            // row with rounded quantity, text and span, while PositionHashcode holds a single
            // position's hashcode.
            var sql = @"SELECT p.Hashcode, pos.Hashcode AS PositionHashcode, p.ProcessVariation, SUM( pos.ChargedAmount ) AS Amount,
                GROUP_CONCAT( CONCAT( ROUND( pos.ChargedAmount ), ' ', postext.Name, ' | ', DATE_FORMAT(pos.FirstWorkingDay, '%d.%m.%Y %k:%i'), ' - ', DATE_FORMAT(pos.LastWorkingDay, '%d.%m.%Y %k:%i')) SEPARATOR '\r\n' ) AS PDays,
                Sum(pos.DisposedQuantity) AS SumDisposed

                FROM positions pos

                    INNER JOIN processes p
                    ON p.Hashcode = pos.ProcessHashcode

                    INNER JOIN positiontexts postext  
                    ON postext.OwnerHashcode = pos.Hashcode  

                    INNER JOIN translationcollections trans  
                    ON trans.Hashcode = postext.TranslationCollectionHashcode

                WHERE AnonymoussummaryArticleHashcode = @summaryHashcode

                AND pos.Deleted = 0
                AND pos.IgnoreForDispo = 0
                AND ( ( ( p.IsLastRevision = 1 AND p.RevisionBaseName <> @revisionBaseName ) OR ( p.IsLastRevision = 1 AND p.RevisionBaseName IS NULL ) ) OR ( p.RevisionBaseName = @revisionBaseName AND p.Revision = {1} ) )
                AND p.IsArchived = 0 -- an dieser Stelle wollen wir archivierte hart exkludieren
                AND p.Deleted = 0
                AND p.IsCancelled = 0

                AND p.ProcessVariation IN ( 1, 2 ) -- Angebote & Aufträge

                AND ( DATE( pos.FirstWorkingDay ) <= '{0}' AND DATE ( pos.LastWorkingDay ) >= '{0}' )
                AND trans.ID = 1
                GROUP BY p.Hashcode;";

            // {0} gets the date without time and {1} the revision number.
            sql = string.Format(sql, date.ToString("yyyy-MM-dd"), revision);

            var parameters = new Dictionary<string, object>();
            parameters["@summaryHashcode"] = summaryHashcode;
            parameters["@revisionBaseName"] = revisionBaseName;

            dataCollection.Client.QueueDbCommand(sql, (command) =>
            {
                AddParameters(dataCollection.Client, command, parameters);
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var helper = new ProcessEmploymentHelper();

                        helper.Hashcode = reader.ToString("Hashcode");
                        helper.PositionHashcode = reader.ToString("PositionHashcode");
                        helper.ProcessVariation = ProcessVariation.GetObject(reader.ToInt32("ProcessVariation"));
                        helper.Amount = reader.ToDecimal("Amount");
                        helper.SumDisposed = reader.ToDecimal("SumDisposed");
                        helper.SumExternal = 0M;
                        helper.HelperOriginalText = reader.ToString("PDays");
                        // The tooltip is built now with SumExternal 0 and rebuilt further down
                        // when connected amounts are found.
                        AugmentToolTip(helper);

                        result.Add(helper);
                    }
                }
            });

            // The connection queries run only when at least one process was found, since an empty
            // list would leave the OR group empty.
            if (result.Count > 0)
            {
                var amountNodeConnections = new List<ProcessEmploymentSubrentalHelper>();

                var queryParts = new List<string>();
                var nodeParameters = new Dictionary<string, object>();
                foreach (var helper in result)
                {
                    // One parameter per helper, @positionHashcode0 upward; each term matches
                    // connections on either side.
                    var parameterName = "@positionHashcode" + queryParts.Count;
                    nodeParameters[parameterName] = helper.PositionHashcode;
                    var queryPart = string.Format("( Node1Hashcode = {0} OR Node2Hashcode = {0} )", parameterName);
                    queryParts.Add(queryPart);
                }

                var query = string.Join("OR ", queryParts);

                // get Nodes of PositionNodeConnections via Position to find "Unterverbraucher"
                var nodeQuery = string.Format(
                    @"SELECT *,
                    (SELECT pr.ProcessVariation FROM processes pr WHERE pr.Hashcode=(SELECT pos.ProcessHashcode FROM positions pos WHERE pos.Hashcode=pc.Node1Hashcode)) as Node1ProcessVariation
                    FROM positionconnections pc
                    WHERE 1=1
                    AND Deleted = 0
                    AND 
                        ( 
                            {0}
                        )
                    ;", query);

                dataCollection.Client.QueueDbCommand(nodeQuery, (command) =>
                {
                    AddParameters(dataCollection.Client, command, nodeParameters);
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var node1 = reader.GetString(reader.GetOrdinal("Node1Hashcode"));
                            var node2 = reader.GetString(reader.GetOrdinal("Node2Hashcode"));
                            // Node1ProcessVariation comes from a subquery on Node1's process; when
                            // it is 10, Node1 becomes PurchasingHashcode and Node2
                            // SellingHashcode, otherwise the reverse.
                            var isNode1Rental = reader.GetInt32(reader.GetOrdinal("Node1ProcessVariation")) == 10;

                            if (!string.IsNullOrEmpty(node1) && !string.IsNullOrEmpty(node2))
                            {
                                if (!isNode1Rental)
                                    amountNodeConnections.Add(new ProcessEmploymentSubrentalHelper() { SellingHashcode = node1, PurchasingHashcode = node2 });
                                else
                                    amountNodeConnections.Add(new ProcessEmploymentSubrentalHelper() { SellingHashcode = node2, PurchasingHashcode = node1 });
                            }
                        }
                    }
                });

                if (amountNodeConnections.Count > 0)
                {
                    // Collects each position hashcode from both sides once, for the IN list below.
                    var nodeHashcodes = new List<string>();
                    foreach (var node in amountNodeConnections)
                    {
                        if (!nodeHashcodes.Contains(node.SellingHashcode))
                            nodeHashcodes.Add(node.SellingHashcode);

                        if (!nodeHashcodes.Contains(node.PurchasingHashcode))
                            nodeHashcodes.Add(node.PurchasingHashcode);
                    }

                    var subNodeParameters = new Dictionary<string, object>();
                    var parameterNames = new List<string>();
                    // Placeholders run from @nodeHashcode0 upward and are comma-joined into the IN
                    // clause.
                    for (int i = 0; i < nodeHashcodes.Count; i++)
                    {
                        var parameterName = "@nodeHashcode" + i;
                        subNodeParameters[parameterName] = nodeHashcodes[i];
                        parameterNames.Add(parameterName);
                    }

                    // Only positions of live, last-revision processes with variation 10 are
                    // returned, so amounts are taken from that side of each connection.
                    var nodes = string.Join(", ", parameterNames);

                    //Query for ChargedAmount
                    var querySubNodes = string.Format(
                        @"SELECT p.ProcessVariation AS ProcessVariation, pos.Hashcode AS PositionHashcode, pos.ChargedAmount AS PositionChargedAmount
                        FROM positions pos 

	                        LEFT JOIN processes p 
	                        ON p.Hashcode = pos.ProcessHashcode

                        WHERE 1=1

                        AND p.Deleted = 0
                        AND p.IsCancelled = 0
                        AND p.IsArchived = 0
                        AND p.IsLastRevision = 1
                        AND p.ProcessVariation = 10 -- 10 = Order 

                        AND pos.Deleted = 0
                        AND pos.IsLastRevision = 1
                        AND pos.IgnoreForDispo = 0
                        AND pos.Hashcode IN (
                            {0}
                        )
                        ;", nodes);

                    dataCollection.Client.QueueDbCommand(querySubNodes, (command) =>
                    {
                        AddParameters(dataCollection.Client, command, subNodeParameters);
                        using (var reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                var positionHashcode = reader.ToString("PositionHashcode");
                                var positionChargedAmount = reader.ToDecimal("PositionChargedAmount");

                                // The charged amount goes onto the first connection naming this
                                // position on either side; break leaves any later connection with
                                // the same position untouched.
                                foreach (var connection in amountNodeConnections)
                                {
                                    if (connection.PurchasingHashcode == positionHashcode || connection.SellingHashcode == positionHashcode)
                                    {
                                        connection.Amount = positionChargedAmount;
                                        break;
                                    }
                                }
                            }
                        }
                    });

                    //Loop through the result objects to calculate its Subrentalhelpers total value
                    foreach (var helper in result)
                    {
                        // SumExternal is the sum over connections whose selling side is the
                        // helper's position; for example connected positions charged 3 and 2 give
                        // 5.
                        var subRentalConnections = amountNodeConnections.Where(n => n.SellingHashcode == helper.PositionHashcode).ToList();

                        if (subRentalConnections != null)
                        {
                            if (subRentalConnections.Count > 0)
                            {
                                helper.SumExternal = subRentalConnections.Sum(n => n.Amount);

                                AugmentToolTip(helper);
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Builds the tooltip from translated labels for the total, reserved and external amounts,
        /// followed by the per-position lines, and stores it in helper.Positions, replacing any
        /// earlier text.
        /// </summary>
        private static void AugmentToolTip(ProcessEmploymentHelper helper)
        {
            var content = $"{DataCollection.CurrentInstance.GetTranslation("FormAmountTotal")} {helper.Amount} | {DataCollection.CurrentInstance.GetTranslation("FormReservedQuantity")} {helper.SumDisposed} | {DataCollection.CurrentInstance.GetTranslation("FormExternalQuantity")} {helper.SumExternal}{Environment.NewLine}{helper.HelperOriginalText}";
            helper.Positions = content;
        }
    }
}
