/*
 * Selects the hashcodes of non-deleted processes that match many optional criteria with one
 * parameterised SQL query, loads those processes into the data collection, then narrows them in
 * memory by report type, probability and client. FilterNamed forwards its named, defaulted
 * arguments to Filter and drops the result count. Several report branches in Filter call
 * FilterNamed again to fetch delivery notes, invoices and similar processes by root hashcode. The
 * clients list is defaulted before the SQL stage, and that same list is used by the SQL client
 * clause and by the final in-memory client check. Some branches also load extra rows into
 * dataCollection.Processes or write TempInvoicedTotal onto process objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Text;

using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Controller;

using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Controller.Filter
{
    /// <summary>
    /// Holds only static members. Each call builds its own SQL text and parameter set, so calls
    /// share no state apart from the passed DataCollection and whatever that collection has already
    /// loaded.
    /// </summary>
    public class ProcessSqlFilter
    {
        #region Methods and Extensions

        /// <summary>
        /// Lets callers set only the filters they need by name. Every filter defaults to null,
        /// false or 0, which Filter reads as "no restriction", apart from the types, clients and
        /// cycle-process handling inside Filter. The resultCount out value is discarded with out _,
        /// so the caller gets only the list.
        /// </summary>
        public static List<Process> FilterNamed(DataCollection dataCollection, string text = null, bool hideClosed = false, bool hideCancelled = false, bool hideExported = false, bool onlyComing = false, List<PersonUser> agents = null, Person target = null, List<ProcessType> types = null, List<ProcessVariation> variations = null, ProcessReportType reportType = null, DateTime? startDate = null, DateTime? endDate = null, ProcessFilterDateSearchMode dateSearchMode = null, string project = null, Priority priority = null, List<Warehouse> sourceWarehouses = null, List<Warehouse> targetWarehouses = null, ProductionType productionType = null, List<ProcessContainsArticleTypeStatus> processContainsArticleTypeStatus = null, List<Client> clients = null, List<ProcessStatus> processStatus = null, int processProbability = 0, List<ProcessProject> processProjects = null, string customerName = null, PersonGroup customerGroup = null, Assignment assignment = null, List<string> rootProcessHashcodes = null, List<string> sourceProcessHashcodes = null, List<string> revisionBaseNames = null, int? limit = null, List<string> identifiers = null)
        {
            return ProcessSqlFilter.Filter(dataCollection: dataCollection, text: text, hideClosed: hideClosed, hideCancelled: hideCancelled, hideExported: hideExported, onlyComing: onlyComing, agents: agents, target: target, types: types, variations: variations, reportType: reportType, startDate: startDate, endDate: endDate, dateSearchMode: dateSearchMode, project: project, priority: priority, sourceWarehouses: sourceWarehouses, targetWarehouses: targetWarehouses, productionType: productionType, processContainsArticleTypeStatus: processContainsArticleTypeStatus, clients: clients, processStatus: processStatus, processProbability: processProbability, processProjects: processProjects, customerName: customerName, customerGroup: customerGroup, assignment: assignment, rootProcessHashcodes: rootProcessHashcodes, sourceProcessHashcodes: sourceProcessHashcodes, revisionBaseNames: revisionBaseNames, limit: limit, resultCount: out _, identifiers: identifiers);
        }

        /// <summary>
        /// Works in two stages: SQL returns matching hashcodes, ordered and optionally limited, and
        /// in-memory code then applies report-type logic, the probability threshold and a client
        /// check. resultCount is set to the size of the final list, not to the number of SQL rows.
        /// Because LIMIT runs in SQL before the in-memory stages, the returned list can be shorter
        /// than limit even when more rows match.
        /// </summary>
        public static List<Process> Filter(DataCollection dataCollection, string text, bool hideClosed, bool hideCancelled, bool hideExported, bool onlyComing, List<PersonUser> agents, Person target, List<ProcessType> types, List<ProcessVariation> variations, ProcessReportType reportType, DateTime? startDate, DateTime? endDate, ProcessFilterDateSearchMode dateSearchMode, string project, Priority priority, List<Warehouse> sourceWarehouses, List<Warehouse> targetWarehouses, ProductionType productionType, List<ProcessContainsArticleTypeStatus> processContainsArticleTypeStatus, List<Client> clients, List<ProcessStatus> processStatus, int processProbability, List<ProcessProject> processProjects, string customerName, PersonGroup customerGroup, Assignment assignment, List<string> rootProcessHashcodes, List<string> sourceProcessHashcodes, List<string> revisionBaseNames, int? limit, out int resultCount, List<string> identifiers = null)
        {
            // A null or empty client list is not "all clients". It is replaced by the current
            // user's clients, and the replaced list is used again at the final Contains check. A
            // list holding only nulls is kept as it is and goes on to the null-only branches
            // below.
            if (clients == null || !clients.Any())
            {
                // Reassigns the local parameter only. A list passed by the caller is not modified
                // here.
                clients = ClientController.GetClientsByPersonUser(dataCollection.CurrentUser);
            }

            // Filled by the reader loop inside the queued command callback and read after
            // QueueDbCommand returns.
            List<string> hashcodesResult = new List<string>();

            // Every clause is appended to one StringBuilder, and every value is added to this one
            // command. A parameter name may therefore be added only once per query, which is why
            // @startDate and @endDate appear only in mutually exclusive date-mode branches.
            dataCollection.Client.QueueDbCommand(string.Empty, (command) =>
            {
                StringBuilder sqlStringBuilder = new StringBuilder();
                // Selects only the hashcode. The full Process objects are loaded afterwards
                // through dataCollection.Processes.
                sqlStringBuilder.AppendLine("SELECT p.Hashcode");
                sqlStringBuilder.AppendLine(" FROM processes p ");
                // LEFT JOINs keep processes that have no customer copy, agent copy or project. A
                // filter that compares a joined column drops those processes, because a comparison
                // with NULL is not true.
                sqlStringBuilder.AppendLine("LEFT JOIN process_personcopies Customer ON p.PersonCopyHashcode = Customer.Hashcode ");
                sqlStringBuilder.AppendLine("LEFT JOIN process_agentcopies Agent ON p.AgentCopyHashcode = Agent.Hashcode ");
                sqlStringBuilder.AppendLine("LEFT JOIN processprojects Project ON p.ProcessProjectHashcode = Project.Hashcode ");
                // Starting the WHERE clause with a fixed condition lets every optional clause
                // below begin with AND, regardless of which clauses are present.
                sqlStringBuilder.AppendLine(" WHERE p.Deleted = 0");

                #region Types
                // With no non-null type given, the user's allowed process types become the filter.
                // A process type filter is therefore applied whenever that call returns a
                // non-empty list.
                if (types == null || types.Count(t => t != null) == 0)
                {
                    types = dataCollection.CurrentUser.ProcessTypeRights.GetAllowedProcessTypes(true);
                }
                if (types != null)
                {
                    if (types.Count(t => t != null) > 0)
                    {
                        sqlStringBuilder.Append(" AND ( ");

                        // Parameter names use the list index i, not a running count, so null
                        // entries leave gaps. For example, [A, null, B] yields " AND (
                        // p.ProcessType = @processType0 OR p.ProcessType = @processType2 ) ".
                        for (int i = 0; i < types.Count; i++)
                        {
                            if (types[i] != null)
                            {
                                string parameterName = string.Format("@processType{0}", i);

                                sqlStringBuilder.Append(string.Format(" p.ProcessType = {0}", parameterName));

                                command.Parameters.Add(
                                    dataCollection.Client.CreateParameter(parameterName, types[i].NumericValue));

                                // OR is added only when a later non-null entry exists. This keeps
                                // trailing nulls from leaving a dangling OR before the closing
                                // bracket.
                                if (types.Skip(i + 1).Any(t => t != null))
                                {
                                    sqlStringBuilder.Append(" OR ");
                                }
                            }
                        }

                        sqlStringBuilder.Append(" ) ");
                    }
                }
                #endregion

                #region Variations
                // Unlike types, variations have no fallback. A null list or an all-null list adds
                // no variation clause.
                if (variations != null)
                {
                    if (variations.Count(v => v != null) > 0)
                    {
                        sqlStringBuilder.Append(" AND ( ");

                        for (int i = 0; i < variations.Count; i++)
                        {
                            if (variations[i] != null)
                            {
                                string parameterName = string.Format("@processVariation{0}", i);

                                sqlStringBuilder.Append(string.Format(" p.ProcessVariation = {0}", parameterName));

                                command.Parameters.Add(
                                    dataCollection.Client.CreateParameter(parameterName, variations[i].NumericValue));

                                if (variations.Skip(i + 1).Any(v => v != null))
                                {
                                    sqlStringBuilder.Append(" OR ");
                                }
                            }
                        }

                        sqlStringBuilder.Append(" ) ");
                    }
                }
                #endregion

                #region Clients
                // Rows with a NULL ClientHashcode always pass the SQL client clause. For clients
                // c1 and c3 at indexes 0 and 2, the text is " AND ( p.ClientHashcode IS NULL OR
                // p.ClientHashcode = @clientHashcode0 OR  p.ClientHashcode = @clientHashcode2 ) ".
                if (clients != null && clients.Count(c => c != null) > 0)
                {
                    sqlStringBuilder.Append(" AND ( p.ClientHashcode IS NULL OR ");

                    for (int i = 0; i < clients.Count; i++)
                    {
                        if (clients[i] != null)
                        {
                            string parameterName = string.Format("@clientHashcode{0}", i);

                            sqlStringBuilder.Append(string.Format(" p.ClientHashcode = {0}", parameterName));

                            command.Parameters.Add(
                                dataCollection.Client.CreateParameter(parameterName, clients[i].Hashcode));

                            if (clients.Skip(i + 1).Any(c => c != null))
                            {
                                sqlStringBuilder.Append(" OR ");
                            }
                        }
                    }

                    sqlStringBuilder.Append(" ) ");
                }
                else
                {
                    // Reached when the defaulted client list is still empty or holds only nulls.
                    // Only processes without a client then pass the SQL stage.
                    sqlStringBuilder.Append(" AND ( p.ClientHashcode IS NULL )");
                }
                #endregion

                #region Process status
                // Same OR-group pattern as types and variations, keyed on the numeric status
                // value. A null or all-null list adds nothing.
                if (processStatus != null)
                {
                    if (processStatus.Count(s => s != null) > 0)
                    {
                        sqlStringBuilder.Append(" AND ( ");

                        for (int i = 0; i < processStatus.Count; i++)
                        {
                            if (processStatus[i] != null)
                            {
                                string parameterName = string.Format("@processStatus{0}", i);

                                sqlStringBuilder.Append(string.Format(" p.ProcessStatus = {0}", parameterName));

                                command.Parameters.Add(
                                    dataCollection.Client.CreateParameter(parameterName, processStatus[i].NumericValue));

                                if (processStatus.Skip(i + 1).Any(s => s != null))
                                {
                                    sqlStringBuilder.Append(" OR ");
                                }
                            }
                        }

                        sqlStringBuilder.Append(" ) ");
                    }
                }
                #endregion

                #region Agents
                // Matches on the source hashcode stored in the agent copy, compared with each
                // user's Hashcode. Processes without an agent copy drop out while this filter is
                // active.
                if (agents != null)
                {
                    if (agents.Count(a => a != null) > 0)
                    {
                        sqlStringBuilder.Append(" AND ( ");

                        for (int i = 0; i < agents.Count; i++)
                        {
                            if (agents[i] != null)
                            {
                                string parameterName = string.Format("@agentHashcode{0}", i);

                                sqlStringBuilder.Append(string.Format(" Agent.SourceHashcode = {0}", parameterName));

                                command.Parameters.Add(
                                    dataCollection.Client.CreateParameter(parameterName, agents[i].Hashcode));

                                if (agents.Skip(i + 1).Any(a => a != null))
                                {
                                    sqlStringBuilder.Append(" OR ");
                                }
                            }
                        }

                        sqlStringBuilder.Append(" ) ");
                    }
                }
                #endregion

                #region Target
                // Compares the customer copy's source hashcode with the given person, so processes
                // without a customer copy are excluded.
                if (target != null)
                {
                    sqlStringBuilder.Append(" And Customer.SourceHashcode = @customerHashcode");

                    command.Parameters.Add(
                                dataCollection.Client.CreateParameter("@customerHashcode", target.Hashcode));
                }
                #endregion

                #region Text filter

                // A single @name parameter is reused by every LIKE. The text is wrapped in % for a
                // substring match, so "abc" becomes "%abc%". Any % or _ the user types is not
                // escaped and acts as a LIKE wildcard.
                if (!string.IsNullOrEmpty(text))
                {
                    sqlStringBuilder.Append(" AND (Customer.Company LIKE @name OR Customer.CustomerNumber LIKE @name OR Customer.Name2 LIKE @name OR Customer.Street LIKE @name OR Customer.Zipcode LIKE @name OR Customer.City LIKE @name ");
                    sqlStringBuilder.Append("OR Customer.AddressAddition LIKE @name OR Customer.AddressAddition2 LIKE @name OR Customer.AddressAddition3 LIKE @name OR Customer.Firstname LIKE @name ");
                    sqlStringBuilder.Append("OR Customer.Lastname LIKE @name OR Customer.Tel LIKE @name OR Customer.Tel2 LIKE @name OR Customer.Mobile LIKE @name OR Customer.Fax LIKE @name OR Customer.Email LIKE @name ");
                    sqlStringBuilder.Append("OR p.EventName LIKE @name OR p.EventName2 LIKE @name OR p.Identifier LIKE @name OR p.ProjectPrecalculated LIKE @name OR p.Comment LIKE @name OR p.Comment2 LIKE @name OR p.Comment3 LIKE @name ");
                    sqlStringBuilder.Append("OR p.ReceiptNumber LIKE @name ");
                    sqlStringBuilder.Append("OR p.ExternalProjectNumber LIKE @name ");
                    sqlStringBuilder.Append("OR Project.Name LIKE @name OR Project.Number LIKE @name OR Project.Details LIKE @name )");

                    command.Parameters.Add(
                        dataCollection.Client.CreateParameter("@name", "%" + text + "%"));
                }

                #endregion

                #region Customer filter
                // A narrower customer search than the general text filter: it checks only company,
                // Name2, first name and last name of the customer copy, with the same %…%
                // wrapping.
                if (!string.IsNullOrEmpty(customerName))
                {
                    sqlStringBuilder.Append(" AND (Customer.Company LIKE @customerName OR Customer.Name2 LIKE @customerName OR Customer.Firstname LIKE @customerName OR Customer.Lastname LIKE @customerName )");

                    command.Parameters.Add(
                        dataCollection.Client.CreateParameter("@customerName", "%" + customerName + "%"));
                }

                // Compares the customer copy's person group with the group's hashcode.
                if (customerGroup != null)
                {
                    sqlStringBuilder.Append(" AND (Customer.PersonGroupHashcode = @customerGroupHashcode )");

                    command.Parameters.Add(
                        dataCollection.Client.CreateParameter("@customerGroupHashcode", customerGroup.Hashcode));
                }
                #endregion

                #region Assignment filter
                // Restricts results to the given assignment by its hashcode.
                if (assignment != null)
                {
                    sqlStringBuilder.Append(" AND (p.AssignmentHashcode = @assignmentHashcode )");

                    command.Parameters.Add(
                        dataCollection.Client.CreateParameter("@assignmentHashcode", assignment.Hashcode));
                }
                #endregion

                #region Filters
                // Keeps processes whose last working day is now or later. It also keeps those with
                // ProcessType 2 whose last planned installation date is unset or not yet past. The
                // current local time is passed as a formatted string.
                if (onlyComing)
                {
                    sqlStringBuilder.Append(" AND (p.LastWorkingDay >= @timeNow OR ( p.ProcessType = 2 AND ( p.LastPlannedInstallationDate IS NULL OR p.LastPlannedInstallationDate >= @timeNow ) ) )");

                    command.Parameters.Add(
                        dataCollection.Client.CreateParameter("@timeNow", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
                }
                // Archived processes are the ones hidden by hideClosed.
                if (hideClosed)
                {
                    sqlStringBuilder.Append(" AND p.IsArchived = 0");
                }
                // Excludes cancelled processes and the four cancellation variations. Their numeric
                // values come from the enum and are written into the SQL text, not passed as
                // parameters.
                if (hideCancelled)
                {
                    sqlStringBuilder.Append($" AND ( p.IsCancelled = 0 AND p.ProcessVariation NOT IN ( {ProcessVariation.CancelledInvoice.NumericValue}, {ProcessVariation.CancelledCreditNote.NumericValue}, {ProcessVariation.CancelledIncomingInvoice.NumericValue}, {ProcessVariation.CancelledIncomingCreditNote.NumericValue} ) )");
                }
                // Excludes processes already marked as exported.
                if (hideExported)
                {
                    sqlStringBuilder.Append(" AND p.IsExported = 0");
                }
                #endregion

                #region DateSearchMode
                // Each date mode adds at most one @startDate and one @endDate. Dates are formatted
                // to the second and compared inclusively, so an endDate at 00:00:00 excludes rows
                // later on that same day. Passing start and end dates with no matching mode adds
                // no date clause.
                if (dateSearchMode == ProcessFilterDateSearchMode.CreatedDate)
                {
                    if (startDate.HasValue)
                    {
                        sqlStringBuilder.Append(" AND p.Date >= @startDate");

                        command.Parameters.Add(
                            dataCollection.Client.CreateParameter("@startDate", startDate.Value.ToString("yyyy-MM-dd HH:mm:ss")));
                    }
                    if (endDate.HasValue)
                    {
                        sqlStringBuilder.Append(" AND p.Date <= @endDate");

                        command.Parameters.Add(
                            dataCollection.Client.CreateParameter("@endDate", endDate.Value.ToString("yyyy-MM-dd HH:mm:ss")));
                    }
                }
                else if (dateSearchMode == ProcessFilterDateSearchMode.WorkingDays)
                {
                    // An overlap test on the working period: a process passes when its span from
                    // FirstWorkingDay to LastWorkingDay intersects the requested range. Its last
                    // day must not be before the start, and its first day must not be after the
                    // end.
                    if (startDate.HasValue)
                    {
                        sqlStringBuilder.Append(" AND p.LastWorkingDay >= @startDate");

                        command.Parameters.Add(
                            dataCollection.Client.CreateParameter("@startDate", startDate.Value.ToString("yyyy-MM-dd HH:mm:ss")));
                    }
                    if (endDate.HasValue)
                    {
                        sqlStringBuilder.Append(" AND p.FirstWorkingDay <= @endDate");

                        command.Parameters.Add(
                            dataCollection.Client.CreateParameter("@endDate", endDate.Value.ToString("yyyy-MM-dd HH:mm:ss")));
                    }
                }
                else if (dateSearchMode.In(ProcessFilterDateSearchMode.WorkingDaysPicking, ProcessFilterDateSearchMode.WorkingDaysUncharged, ProcessFilterDateSearchMode.WorkingDaysPaid, ProcessFilterDateSearchMode.WorkingDaysShipping))
                {
                    // Matches a process through its own working-day rows rather than process
                    // columns. Only rows with no position hashcode (NULL or empty) count, so
                    // position-level rows are ignored.
                    sqlStringBuilder.Append(" AND EXISTS (");
                    sqlStringBuilder.Append(" SELECT wd.Hashcode FROM workingdays wd");
                    sqlStringBuilder.Append(" WHERE wd.ProcessHashcode = p.Hashcode");
                    sqlStringBuilder.Append(" AND ( wd.PositionHashcode IS NULL OR wd.PositionHashcode = '' )");

                    if (startDate.HasValue)
                    {
                        // Unlike the WorkingDays mode, this is a containment test: the working-day
                        // row must start on or after startDate and end on or before endDate.
                        sqlStringBuilder.Append(" AND wd.Date >= @startDate");

                        command.Parameters.Add(
                            dataCollection.Client.CreateParameter("@startDate", startDate.Value.ToString("yyyy-MM-dd HH:mm:ss")));
                    }
                    if (endDate.HasValue)
                    {
                        sqlStringBuilder.Append(" AND wd.EndDate <= @endDate");

                        command.Parameters.Add(
                            dataCollection.Client.CreateParameter("@endDate", endDate.Value.ToString("yyyy-MM-dd HH:mm:ss")));
                    }

                    // Maps the requested search mode to the matching working-day type. The type
                    // condition is added only when one of the four modes was matched.
                    WorkingDayType workignDayType = WorkingDayType.Undefined;

                    if (dateSearchMode == ProcessFilterDateSearchMode.WorkingDaysPicking)
                    {
                        workignDayType = WorkingDayType.Picking;
                    }
                    else if (dateSearchMode == ProcessFilterDateSearchMode.WorkingDaysUncharged)
                    {
                        workignDayType = WorkingDayType.Uncharged;
                    }
                    else if (dateSearchMode == ProcessFilterDateSearchMode.WorkingDaysPaid)
                    {
                        workignDayType = WorkingDayType.Charged;
                    }
                    else if (dateSearchMode == ProcessFilterDateSearchMode.WorkingDaysShipping)
                    {
                        workignDayType = WorkingDayType.Shipping;
                    }

                    if (workignDayType != WorkingDayType.Undefined)
                    {
                        // The IsRollDay column is compared against the working-day type's numeric
                        // value.
                        sqlStringBuilder.Append(" AND wd.IsRollDay = @workingDayType");

                        command.Parameters.Add(
                            dataCollection.Client.CreateParameter("@workingDayType", workignDayType.NumericValue));
                    }

                    // Deleted working-day rows are excluded inside the subquery before the EXISTS
                    // bracket is closed.
                    sqlStringBuilder.Append(" AND wd.Deleted = 0");
                    sqlStringBuilder.Append(" )");
                }
                else if (dateSearchMode == ProcessFilterDateSearchMode.DeliveryDate)
                {
                    if (startDate.HasValue)
                    {
                        sqlStringBuilder.Append(" AND p.DeliveryDate >= @startDate");

                        command.Parameters.Add(
                            dataCollection.Client.CreateParameter("@startDate", startDate.Value.ToString("yyyy-MM-dd HH:mm:ss")));
                    }
                    if (endDate.HasValue)
                    {
                        sqlStringBuilder.Append(" AND p.DeliveryDate <= @endDate");

                        command.Parameters.Add(
                            dataCollection.Client.CreateParameter("@endDate", endDate.Value.ToString("yyyy-MM-dd HH:mm:ss")));
                    }
                }
                else if (dateSearchMode == ProcessFilterDateSearchMode.ReceiptDate)
                {
                    if (startDate.HasValue)
                    {
                        // When ReceiptDate is NULL, IFNULL falls back to the process Date, so
                        // processes without a receipt date are still filtered by their creation
                        // date.
                        sqlStringBuilder.Append(" AND IFNULL(p.ReceiptDate, p.Date) >= @startDate");

                        command.Parameters.Add(
                            dataCollection.Client.CreateParameter("@startDate", startDate.Value.ToString("yyyy-MM-dd HH:mm:ss")));
                    }
                    if (endDate.HasValue)
                    {
                        sqlStringBuilder.Append(" AND IFNULL(p.ReceiptDate, p.Date) <= @endDate");

                        command.Parameters.Add(
                            dataCollection.Client.CreateParameter("@endDate", endDate.Value.ToString("yyyy-MM-dd HH:mm:ss")));
                    }
                }
                else if (dateSearchMode == ProcessFilterDateSearchMode.All)
                {
                    // The All mode ORs the four date kinds together. With only a start, any date
                    // on or after it qualifies, and the working period is judged by
                    // FirstWorkingDay. With neither date, no clause is added.
                    if (startDate.HasValue && !endDate.HasValue)
                    {
                        sqlStringBuilder.Append(" AND ( " +
                            "p.Date >= @startDate " +
                            "OR p.FirstWorkingDay >= @startDate " +
                            "OR p.DeliveryDate >= @startDate " +
                            "OR p.ReceiptDate >= @startDate " +
                            " )");

                        command.Parameters.Add(
                            dataCollection.Client.CreateParameter("@startDate", startDate.Value.ToString("yyyy-MM-dd HH:mm:ss")));
                    }
                    else if (endDate.HasValue && !startDate.HasValue)
                    {
                        // With only an end date, the working period is judged by LastWorkingDay,
                        // and any of the four dates on or before the end qualifies.
                        sqlStringBuilder.Append(" AND ( " +
                            "p.Date <= @endDate " +
                            "OR p.LastWorkingDay <= @endDate " +
                            "OR p.DeliveryDate <= @endDate " +
                            "OR p.ReceiptDate <= @endDate " +
                            " )");

                        command.Parameters.Add(
                            dataCollection.Client.CreateParameter("@endDate", endDate.Value.ToString("yyyy-MM-dd HH:mm:ss")));
                    }
                    else if (endDate.HasValue && startDate.HasValue)
                    {
                        // With both dates, each date kind must lie inside the range on its own,
                        // and the whole working period must fit inside it. A span that only
                        // overlaps the range does not qualify through the working days.
                        sqlStringBuilder.Append(" AND ( " +
                            "( p.Date >= @startDate AND p.Date <= @endDate ) " +
                            "OR ( p.FirstWorkingDay >= @startDate AND p.LastWorkingDay <= @endDate ) " +
                            "OR ( p.DeliveryDate >= @startDate AND p.DeliveryDate <= @endDate ) " +
                            "OR ( p.ReceiptDate >= @startDate AND p.ReceiptDate <= @endDate ) " +
                            " )");

                        command.Parameters.Add(
                            dataCollection.Client.CreateParameter("@startDate", startDate.Value.ToString("yyyy-MM-dd HH:mm:ss")));

                        command.Parameters.Add(
                            dataCollection.Client.CreateParameter("@endDate", endDate.Value.ToString("yyyy-MM-dd HH:mm:ss")));
                    }
                }
                #endregion

                #region Project
                if (!string.IsNullOrEmpty(project))
                {
                    // Substring match against the precomputed project text of the process, not
                    // against the joined project table.
                    sqlStringBuilder.Append(" AND ( p.ProjectPrecalculated LIKE @project )");

                    command.Parameters.Add(
                        dataCollection.Client.CreateParameter("@project", "%" + project + "%"));
                }
                #endregion

                #region Priority
                if (priority != null)
                {
                    // p.Priority is compared with the priority object's Hashcode.
                    sqlStringBuilder.Append(" AND ( p.Priority = @priority )");

                    command.Parameters.Add(
                        dataCollection.Client.CreateParameter("@priority", priority.Hashcode));
                }
                #endregion

                #region Warehouses
                // All selected warehouses go in as one comma-joined parameter for FIND_IN_SET.
                // Hashcodes a1 and b2 become 'a1,b2', and a process matches when its column equals
                // one element. Warehouse.NullWarehouse means "also match processes with no
                // warehouse". It is removed from the list the caller passed in, so it never
                // appears in the joined set. A list holding only that entry produces an empty set,
                // so only rows with a NULL or empty warehouse match.
                if (sourceWarehouses != null && sourceWarehouses.Count > 0)
                {
                    if (sourceWarehouses.Contains(Warehouse.NullWarehouse))
                    {
                        sourceWarehouses.Remove(Warehouse.NullWarehouse);

                        sqlStringBuilder.Append(" AND ( FIND_IN_SET( p.SourceWarehouseHashcode, @sourceWarehouseHashcodes ) OR p.SourceWarehouseHashcode IS NULL OR p.SourceWarehouseHashcode = '' )");
                    }
                    else
                    {
                        sqlStringBuilder.Append(" AND ( FIND_IN_SET( p.SourceWarehouseHashcode, @sourceWarehouseHashcodes ) )");
                    }

                    command.Parameters.Add(
                        dataCollection.Client.CreateParameter("@sourceWarehouseHashcodes", string.Join(",", sourceWarehouses.Select(w => w.Hashcode))));
                }

                // Same handling as source warehouses, applied to the target warehouse column and
                // its own parameter. It also removes NullWarehouse from the caller's list.
                if (targetWarehouses != null && targetWarehouses.Count > 0)
                {
                    if (targetWarehouses.Contains(Warehouse.NullWarehouse))
                    {
                        targetWarehouses.Remove(Warehouse.NullWarehouse);

                        sqlStringBuilder.Append(" AND ( FIND_IN_SET( p.TargetWarehouseHashcode, @targetWarehouseHashcodes ) OR p.TargetWarehouseHashcode IS NULL OR p.TargetWarehouseHashcode = '' )");
                    }
                    else
                    {
                        sqlStringBuilder.Append(" AND ( FIND_IN_SET( p.TargetWarehouseHashcode, @targetWarehouseHashcodes ) )");
                    }

                    command.Parameters.Add(
                        dataCollection.Client.CreateParameter("@targetWarehouseHashcodes", string.Join(",", targetWarehouses.Select(w => w.Hashcode))));
                }
                #endregion

                #region ProductionType
                // Restricts results to one production type by hashcode.
                if (productionType != null)
                {
                    sqlStringBuilder.Append(" AND ( p.ProductionTypeHashcode = @productionTypeHashcode )");

                    command.Parameters.Add(
                        dataCollection.Client.CreateParameter("@productionTypeHashcode", productionType.Hashcode));
                }
                #endregion

                #region ProcessProject
                // Null projects are skipped before the hashcodes are joined, so a list like [P1,
                // null] becomes just P1's hashcode.
                if (processProjects != null)
                {
                    if (processProjects.Count(p => p != null) > 0)
                    {
                        sqlStringBuilder.Append(" AND ( FIND_IN_SET( p.ProcessProjectHashcode, @processProjectHashcodes ) )");

                        command.Parameters.Add(
                            dataCollection.Client.CreateParameter("@processProjectHashcodes", string.Join(",", processProjects.Where(p => p != null).Select(p => p.Hashcode))));
                    }
                }
                #endregion

                #region RootProcessHashcode
                if (rootProcessHashcodes != null)
                {
                    if (rootProcessHashcodes.Count(p => p != null) > 0)
                    {
                        // Null and empty strings are removed first. A single remaining value uses
                        // plain equality, for example RootProcessHashcode = 'r1'. If every entry
                        // was an empty string, the list ends up empty, the FIND_IN_SET branch runs
                        // with an empty set, and no row matches.
                        rootProcessHashcodes = rootProcessHashcodes.Where(p => !string.IsNullOrEmpty(p)).ToList();

                        if (rootProcessHashcodes.Count == 1)
                        {
                            sqlStringBuilder.Append(" AND ( p.RootProcessHashcode = @rootProcessHashcodes )");
                        }
                        else
                        {
                            sqlStringBuilder.Append(" AND ( FIND_IN_SET( p.RootProcessHashcode, @rootProcessHashcodes) )");
                        }

                        command.Parameters.Add(
                            dataCollection.Client.CreateParameter("@rootProcessHashcodes", string.Join(",", rootProcessHashcodes)));
                    }
                }
                #endregion

                #region SourceProcessHashcode
                // Null entries are not removed here. string.Join renders them as empty elements
                // inside the comma-joined set.
                if (sourceProcessHashcodes != null)
                {
                    if (sourceProcessHashcodes.Count(p => p != null) > 0)
                    {
                        sqlStringBuilder.Append(" AND ( FIND_IN_SET( p.SourceProcessHashcode, @sourceProcessHashcodes) )");

                        command.Parameters.Add(
                            dataCollection.Client.CreateParameter("@sourceProcessHashcodes", string.Join(",", sourceProcessHashcodes)));
                    }
                }
                #endregion

                #region RevisionBaseName
                // Same FIND_IN_SET pattern as source process hashcodes, matched against
                // RevisionBaseName.
                if (revisionBaseNames != null)
                {
                    if (revisionBaseNames.Count(p => p != null) > 0)
                    {
                        sqlStringBuilder.Append(" AND ( FIND_IN_SET( p.RevisionBaseName, @revisionBaseNames) )");

                        command.Parameters.Add(
                            dataCollection.Client.CreateParameter("@revisionBaseNames", string.Join(",", revisionBaseNames)));
                    }
                }
                #endregion

                #region Identifiers

                // Matches on process identifiers. An empty list adds no clause, and entries are
                // joined without removing nulls.
                if (identifiers != null && identifiers.Count > 0)
                {
                    sqlStringBuilder.Append(" AND ( FIND_IN_SET( p.Identifier, @identifiers ) )");

                    command.Parameters.Add(
                        dataCollection.Client.CreateParameter("@identifiers", string.Join(",", identifiers)));
                }

                #endregion

                #region Devices

                if (processContainsArticleTypeStatus != null)
                {
                    // Only the three statuses recognised by IsDeviceArticleTypeStatus take part.
                    // Any other status is ignored, and a list without them adds no clause.
                    if (processContainsArticleTypeStatus.Count(IsDeviceArticleTypeStatus) > 0)
                    {
                        sqlStringBuilder.Append(" AND ( ");

                        for (int i = 0; i < processContainsArticleTypeStatus.Count; i++)
                        {
                            // Each recognised entry requires its article group's device assignment
                            // status to be Zero, Partial or Full. Entries are ORed, so a list with
                            // ContainsMaterial and ContainsTransport keeps processes matching
                            // either one.
                            if (processContainsArticleTypeStatus[i] != null && processContainsArticleTypeStatus[i] == ProcessContainsArticleTypeStatus.ContainsMaterial)
                            {
                                sqlStringBuilder.Append(string.Format(" p.RentalArticlesDeviceAssignmentStatus IN ( {0}, {1}, {2} )",
                                    DeviceAssignmentStatus.Zero.NumericValue,
                                    DeviceAssignmentStatus.Partial.NumericValue,
                                    DeviceAssignmentStatus.Full.NumericValue));

                                // OR is added only when a later recognised status follows. An
                                // ignored status at the end therefore leaves no dangling OR.
                                if (processContainsArticleTypeStatus.Skip(i + 1).Any(IsDeviceArticleTypeStatus))
                                {
                                    sqlStringBuilder.Append(" OR ");
                                }
                            }

                            if (processContainsArticleTypeStatus[i] != null && processContainsArticleTypeStatus[i] == ProcessContainsArticleTypeStatus.ContainerCrew)
                            {
                                sqlStringBuilder.Append(string.Format(" p.CrewArticlesDeviceAssignmentStatus IN ( {0}, {1}, {2} )",
                                    DeviceAssignmentStatus.Zero.NumericValue,
                                    DeviceAssignmentStatus.Partial.NumericValue,
                                    DeviceAssignmentStatus.Full.NumericValue));

                                if (processContainsArticleTypeStatus.Skip(i + 1).Any(IsDeviceArticleTypeStatus))
                                {
                                    sqlStringBuilder.Append(" OR ");
                                }
                            }

                            if (processContainsArticleTypeStatus[i] != null && processContainsArticleTypeStatus[i] == ProcessContainsArticleTypeStatus.ContainsTransport)
                            {
                                sqlStringBuilder.Append(string.Format(" p.TransportArticlesDeviceAssignmentStatus IN ( {0}, {1}, {2} )",
                                    DeviceAssignmentStatus.Zero.NumericValue,
                                    DeviceAssignmentStatus.Partial.NumericValue,
                                    DeviceAssignmentStatus.Full.NumericValue));

                                if (processContainsArticleTypeStatus.Skip(i + 1).Any(IsDeviceArticleTypeStatus))
                                {
                                    sqlStringBuilder.Append(" OR ");
                                }
                            }
                        }

                        sqlStringBuilder.Append(" ) ");
                    }
                }
                #endregion

                #region only Process with CycleProcess

                // Every query takes one side of this split. The CycleTemplates report returns only
                // processes linked to a cycle process, and every other report type, including
                // none, excludes them.
                if (reportType != null && reportType == ProcessReportType.CycleTemplates)
                {
                    sqlStringBuilder.Append(" AND p.CycleProcessHashcode IS NOT NULL ");
                }
                else
                {
                    sqlStringBuilder.Append(" AND p.CycleProcessHashcode IS NULL ");
                }
                #endregion

                // Newest rows come first, so with a limit the query keeps the most recent
                // processes.
                sqlStringBuilder.Append(" ORDER BY Date DESC");

                if (limit != null)
                {
                    // In "LIMIT 0,n" the offset is 0 and n is the row count, written into the text
                    // from the int value.
                    sqlStringBuilder.Append(" LIMIT 0," + limit);
                }

                command.CommandText = sqlStringBuilder.ToString();
                // CommandTimeout is given in seconds, so the query may run up to 9000 seconds (150
                // minutes).
                command.CommandTimeout = 9000;
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Only the Hashcode column is read from each row, and the rest of the
                        // process is loaded afterwards.
                        hashcodesResult.Add(reader.ToString("Hashcode"));
                    }
                }
            });

            // Removes duplicate hashcodes. HashSet enumeration order is not guaranteed to follow
            // insertion, so the SQL ordering is not guaranteed to survive into the result.
            var uniqueHashcodes = new HashSet<string>(hashcodesResult);
            // Loads any processes not already in memory so the indexer below can resolve each
            // hashcode. A hashcode that still resolves to null is dropped by the Where.
            dataCollection.Processes.EnsureLoaded(hashcodesResult, IxriNo.Core.Storing.Models.LoadingOptions.Default);

            // This query is lazy. Each later enumeration, including several inside the report
            // branches, runs the lookup and every chained Where again.
            IEnumerable<Process> processes = uniqueHashcodes
                .Select(h => dataCollection.Processes[h])
                .Where(p => p != null);

            List<Process> result = new List<Process>();
            var resultsByRoot = dataCollection.Processes.ToLookup(p => p.RootProcessHashcode);

            // ####################### REPORT TYPES #######################
            if (reportType != null && reportType.Value == "OFFERS_CONFIRMATIONS")
            {
                // Keeps regular, unrevised processes that are offers without the Confirmation
                // progress flag, or that are confirmations, inquiries, orders or letters. A null
                // variation yields no match, because ?. returns null and the string comparisons
                // fail.
                processes = processes.Where((p) =>
                {
                    if (p.ConfirmationRevisionStatus == ConfirmationRevisionStatus.Regular)
                    {
                        if ((p.ProcessVariation?.Value == "OFFER" && !p.ProgressPrecalculated.HasFlag(ProcessProgress.Confirmation)) ||
                            p.ProcessVariation?.Value == "CONFIRMATION" ||
                            p.ProcessVariation?.Value == "INQUIRY" ||
                            p.ProcessVariation?.Value == "ORDER" ||
                            p.ProcessVariation?.Value == "LETTER")
                        {
                            return true;
                        }
                    }

                    return false;
                });
            }
            else if (reportType != null && reportType == ProcessReportType.ConfirmationsRentalStartsNextDay)
            {
                // There are two routes in. The first is a rental, installation or manufacturing
                // confirmation delivering tomorrow by local date. The second is any process
                // without a delivery date whose first working day is tomorrow, whatever its type
                // or variation.
                processes = processes.Where((p) =>
                {
                    if ((p.ProcessType == ProcessType.RentalProcess ||
                         p.ProcessType == ProcessType.InstallationProcess ||
                         p.ProcessType == ProcessType.ManufacturingProcess))
                    {
                        if (p.ProcessVariation == ProcessVariation.Confirmation)
                        {
                            if (p.DeliveryDate.HasValue && p.DeliveryDate.Value.Date == DateTime.Now.Date.AddDays(1))
                            {
                                return true;
                            }
                        }
                    }

                    if (!p.DeliveryDate.HasValue)
                    {
                        if (p.FirstWorkingDay.HasValue && p.FirstWorkingDay.Value.Date == DateTime.Now.Date.AddDays(1))
                        {
                            return true;
                        }
                    }

                    return false;
                });
            }
            else if (reportType != null && reportType.Value == "CONFIRMATIONS_RENTAL_STARTS_WITHIN_5_DAYS")
            {
                // The range is inclusive at both ends: today through today plus 5 days, six
                // calendar dates in all. A start yesterday or six days ahead is excluded.
                processes = processes.Where((p) =>
                {
                    if ((p.ProcessType == ProcessType.RentalProcess ||
                         p.ProcessType == ProcessType.InstallationProcess ||
                         p.ProcessType == ProcessType.ManufacturingProcess))
                    {
                        if (p.ProcessVariation.Value == "CONFIRMATION")
                        {
                            if (p.FirstWorkingDay.HasValue && p.FirstWorkingDay.Value.Date <= DateTime.Now.Date.AddDays(5) && p.FirstWorkingDay.Value.Date >= DateTime.Now.Date)
                            {
                                return true;
                            }
                        }
                    }

                    return false;
                });
            }
            else if (reportType != null && reportType.Value == "CONFIRMATIONS_RENTAL_END_WITHIN_5_DAYS")
            {
                // Same window as the 5-day start report, but tested against LastWorkingDay, so it
                // finds rentals ending soon.
                processes = processes.Where((p) =>
                {
                    if ((p.ProcessType == ProcessType.RentalProcess ||
                         p.ProcessType == ProcessType.InstallationProcess ||
                         p.ProcessType == ProcessType.ManufacturingProcess))
                    {
                        if (p.ProcessVariation.Value == "CONFIRMATION")
                        {
                            if (p.LastWorkingDay.HasValue && p.LastWorkingDay.Value.Date <= DateTime.Now.Date.AddDays(5) && p.LastWorkingDay.Value.Date >= DateTime.Now.Date)
                            {
                                return true;
                            }

                        }
                    }

                    return false;
                });
            }
            else if (reportType != null && reportType.Value == "CONFIRMATIONS_RENTAL_STARTS_WITHIN_10_DAYS")
            {
                // Inclusive window from today through today plus 10, eleven calendar dates in all,
                // tested against FirstWorkingDay.
                processes = processes.Where((p) =>
                {
                    if ((p.ProcessType == ProcessType.RentalProcess ||
                         p.ProcessType == ProcessType.InstallationProcess ||
                         p.ProcessType == ProcessType.ManufacturingProcess))
                    {
                        if (p.ProcessVariation.Value == "CONFIRMATION")
                        {
                            if (p.FirstWorkingDay.HasValue && p.FirstWorkingDay.Value.Date <= DateTime.Now.Date.AddDays(10) && p.FirstWorkingDay.Value.Date >= DateTime.Now.Date)
                            {
                                return true;
                            }
                        }
                    }

                    return false;
                });
            }
            else if (reportType != null && reportType.Value == "CONFIRMATIONS_NON_RETURNED_RENTAL_ARTICLES")
            {
                // Calls the article delivery check once for each matching confirmation, each time
                // the lazy sequence is enumerated. Confirmations whose rental articles are not
                // fully returned are kept.
                processes = processes.Where((p) =>
                {
                    if ((p.ProcessType == ProcessType.RentalProcess ||
                         p.ProcessType == ProcessType.InstallationProcess ||
                         p.ProcessType == ProcessType.ManufacturingProcess))
                    {
                        if (p.ProcessVariation.Value == "CONFIRMATION")
                        {
                            return !ArticleDeliveryController.CheckIfRentalArticlesFullyReturnedTimeless(dataCollection.Configuration, dataCollection.Client, p);
                        }
                    }

                    return false;
                });
            }
            else if (reportType != null && reportType.Value == "CONFIRMATIONS_NO_DELIVERYNOTE")
            {
                // Builds its own list and replaces the processes sequence with it at the end of
                // the branch.
                List<Process> confirmationsWithoutDeliveryNotes = new List<Process>();
                var confirmations = processes.Where(p => p.ProcessVariation == ProcessVariation.Confirmation);
                // A recursive call that fetches delivery notes and ReLi processes whose
                // RootProcessHashcode is one of the confirmations' own hashcodes, grouped by root.
                // It runs with default filters, so the user's clients and process-type rights
                // apply again, and cancelled processes are not hidden in SQL. With no
                // confirmations, the root list is empty, the root clause is skipped, and the call
                // is not narrowed by root.
                var connectedProcesses = FilterNamed(dataCollection, rootProcessHashcodes: confirmations.Select(c => c.Hashcode).ToList(),
                    variations: new List<ProcessVariation> {
                        ProcessVariation.DeliveryNote,
                        ProcessVariation.ReLi
                    })
                    .ToLookup(t => t.RootProcessHashcode);

                foreach (var confirmation in confirmations)
                {
                    // Confirmations in billing projects are left out of this report altogether.
                    if (confirmation.Project != null && confirmation.Project.ProjectType == ProjectType.Billing)
                        continue;

                    // Each confirmation is looked up by its own RootProcessHashcode. It is
                    // reported when that chain has no delivery note or ReLi that is still active,
                    // so a chain whose only delivery note is cancelled counts as having none.
                    if (!connectedProcesses[confirmation.RootProcessHashcode].Any(p => ((p.ProcessVariation == ProcessVariation.DeliveryNote || p.ProcessVariation == ProcessVariation.ReLi) && !p.IsCancelled)))
                    {
                        confirmationsWithoutDeliveryNotes.Add(confirmation);
                    }
                }

                processes = confirmationsWithoutDeliveryNotes;
            }
            else if (reportType != null && reportType.Value == "CONFIRMATIONS_UNPLANNED_ARTICLES")
            {
                processes = processes.Where((p) =>
                {
                    if ((p.ProcessType == ProcessType.RentalProcess ||
                         p.ProcessType == ProcessType.InstallationProcess ||
                         p.ProcessType == ProcessType.ManufacturingProcess))
                    {
                        if (p.ProcessVariation.Value == "CONFIRMATION")
                        {
                            return (p.RentalDeviceAssignmentIsZero || p.RentalDeviceAssignmentIsPartial);
                        }
                    }

                    return false;
                });
            }
            else if (reportType != null && reportType.Value == "CONFIRMATIONS_UNPLANNED_TRANSPORTS")
            {
                processes = processes.Where((p) =>
                {
                    if ((p.ProcessType == ProcessType.RentalProcess ||
                         p.ProcessType == ProcessType.InstallationProcess ||
                         p.ProcessType == ProcessType.ManufacturingProcess))
                    {
                        if (p.ProcessVariation.Value == "CONFIRMATION")
                        {
                            return (p.TransportDeviceAssignmentIsZero || p.TransportDeviceAssignmentIsPartial);
                        }
                    }

                    return false;
                });
            }
            else if (reportType != null && reportType.Value == "CONFIRMATIONS_UNPLANNED_CREW")
            {
                processes = processes.Where((p) =>
                {
                    if ((p.ProcessType == ProcessType.RentalProcess ||
                         p.ProcessType == ProcessType.InstallationProcess ||
                         p.ProcessType == ProcessType.ManufacturingProcess))
                    {
                        if (p.ProcessVariation.Value == "CONFIRMATION")
                        {
                            return (p.CrewDeviceAssignmentIsZero || p.CrewDeviceAssignmentIsPartial);
                        }
                    }

                    return false;
                });
            }
            else if (reportType != null && reportType.Value == "CONFIRMATIONS_NO_INVOICE")
            {
                // Unlike most branches, this one loads processes with a fixed numeric
                // ProcessVariation condition into the data collection. It then takes confirmations
                // from the whole in-memory collection, not only from the SQL result.
                List<Process> notFullInvoicedConfirmations = new List<Process>();
                dataCollection.GenericStorableController.LoadAll<Process>(null, null, "ProcessVariation = 2");
                IEnumerable<Process> confirmations = dataCollection.Processes.Where((p) => p.ProcessVariation == ProcessVariation.Confirmation);

                if (confirmations != null && confirmations.Any())
                {
                    // Loads every process whose root is one of those confirmations, so the lookup
                    // built next holds their complete invoice and credit-note chains.
                    dataCollection.GenericStorableController.LoadAll<Process>(null, null,
                        $"RootProcessHashcode IN ({string.Join(",", confirmations.Select((c) => $"'{c.Hashcode}'"))})");
                }

                // Rebuilt after the extra loads, so the root groups include the processes just
                // loaded.
                resultsByRoot = dataCollection.Processes.ToLookup(p => p.RootProcessHashcode);

                foreach (Process confirmation in confirmations)
                {
                    IEnumerable<Process> relatedProcesses = resultsByRoot[confirmation.RootProcessHashcode];

                    IEnumerable<Process> confirmationInvoices = relatedProcesses.Where((p) =>
                        ((p.ProcessVariation == ProcessVariation.Invoice || p.ProcessVariation == ProcessVariation.ReLi) && !p.IsCancelled));
                    decimal invoicesValue = confirmationInvoices.Sum((i) => i.SubtotalDiscountedPrecalculated);

                    IEnumerable<Process> creditNoteInvoices = relatedProcesses.Where((p) =>
                        (p.ProcessVariation == ProcessVariation.CreditNote && !p.IsCancelled));
                    decimal creditNotesValue = creditNoteInvoices.Sum((i) => i.SubtotalDiscountedPrecalculated);

                    // The net invoiced amount is written onto the confirmation object. With
                    // invoices of 600, a ReLi of 200 and a credit note of 100, TempInvoicedTotal
                    // becomes 700.
                    confirmation.TempInvoicedTotal = invoicesValue - creditNotesValue;

                    // Following that example, 700 is below a subtotal of 1000, so the confirmation
                    // counts as not fully invoiced.
                    if (confirmation.TempInvoicedTotal < confirmation.SubtotalDiscountedPrecalculated)
                    {
                        // A confirmation with no invoices at all and nothing left to invoice is
                        // skipped, even though its invoiced total is below its subtotal.
                        if (confirmationInvoices.Count() == 0 && confirmation.TotalNotInvoicedNetPrecalculated == 0)
                        {
                            continue;
                        }

                        notFullInvoicedConfirmations.Add(confirmation);
                    }
                }

                // Keeps only the original SQL results that are among the under-invoiced
                // confirmations. Confirmations loaded only by this branch are not added.
                processes = processes.Where((p) => notFullInvoicedConfirmations.Contains(p));
            }
            else if (reportType != null && reportType == ProcessReportType.ConfirmationsWithDeliveryNotesNoInvoices)
            {
                List<Process> result3 = new List<Process>();

                // A lazy sequence over the processes sequence, enumerated here for the hashcodes
                // and again in the loop below.
                var confirmations = processes.Where(p => p.ProcessVariation == ProcessVariation.Confirmation);
                List<string> hashcodes = confirmations.Select(c => c.Hashcode).ToList();

                if (hashcodes.Count > 0)
                {
                    // Adds hashcodes of processes connected to the confirmations through
                    // processconnections rows with a fixed NodeConnectionType, looking in one
                    // direction of the connection.
                    hashcodes.AddRange(dataCollection.GenericStorableController.LoadAll<Process>(null, null, $"c0.Hashcode IN(SELECT Node1Hashcode FROM processconnections WHERE NodeConnectionType=9 AND Node2Hashcode IN({string.Join(",", hashcodes.Select(r => $"'{r}'"))}))")
                        .Select(p => p.Hashcode));
                    // Looks in the other direction. The IN list is built from hashcodes that
                    // already include the results of the previous lookup, so both one-step
                    // neighbours and their neighbours are searched.
                    hashcodes.AddRange(dataCollection.GenericStorableController.LoadAll<Process>(null, null, $"c0.Hashcode IN(SELECT Node2Hashcode FROM processconnections WHERE NodeConnectionType=9 AND Node1Hashcode IN({string.Join(",", hashcodes.Select(r => $"'{r}'"))}))")
                        .Select(p => p.Hashcode));
                }

                // A recursive call fetching delivery notes, ReLi and invoices whose roots are any
                // of the collected hashcodes, grouped by RootProcessHashcode for the
                // per-confirmation lookups below.
                var resultByHashcode = FilterNamed(dataCollection, rootProcessHashcodes: hashcodes
                    , variations: new List<ProcessVariation> { ProcessVariation.DeliveryNote, ProcessVariation.ReLi, ProcessVariation.Invoice })
                    .ToLookup(t => t.RootProcessHashcode);

                foreach (var confirmation in confirmations)
                {
                    List<Process> connectedProcesses;

                    // Confirmations of delivery projects are skipped. They are reached through the
                    // billing-project confirmations that connect to them.
                    if (confirmation.Project != null && confirmation.Project.ProjectType == ProjectType.Delivery)
                        continue;

                    // The result is copied to a List so that billing-project handling can append
                    // processes from connected chains.
                    connectedProcesses = resultByHashcode[confirmation.RootProcessHashcode].ToList();

                    if (confirmation.Project != null && confirmation.Project.ProjectType == ProjectType.Billing)
                    {
                        // In billing projects, the confirmation of the group is the only process that we consider connected.
                        // Therefore it is mainly connected to delivery notes. We need to head up a variation in the project
                        // chain to get the matching invoices (or propably quotes, whatever is linked as connected to the group
                        // and is *no delivery note*).
                        // First we need to go onto the managed connector and on from there onto the confirmation of the group.
                        (from p in ProcessController.GetAllConnected(dataCollection, confirmation, false, ProcessNodeConnectionType.ConnectedByUser)
                         where p.ProcessVariation == ProcessVariation.Confirmation && p.Project != null
                         && p.Project.ProjectType == ProjectType.Delivery
                         select p).ToList()
                            .ForEach((p) =>
                            {
                                connectedProcesses.AddRange(resultByHashcode[p.RootProcessHashcode].ToList());
                            });
                    }

                    bool connectedDeliveryNotes = false;
                    bool connectedInvoices = false;

                    foreach (var connectedProcess in connectedProcesses)
                    {
                        // Cancelled delivery notes and invoices are ignored, so only active ones
                        // decide the outcome.
                        if (connectedProcess.IsCancelled)
                            continue;

                        if (connectedProcess.ProcessVariation == ProcessVariation.DeliveryNote)
                            connectedDeliveryNotes = true;

                        // A ReLi counts as an invoice here, not as a delivery note. Once an
                        // invoice is found the confirmation can no longer qualify, so the loop
                        // stops.
                        if (connectedProcess.ProcessVariation == ProcessVariation.Invoice ||
                            connectedProcess.ProcessVariation == ProcessVariation.ReLi)
                        {
                            connectedInvoices = true;
                            break;
                        }
                    }

                    // A confirmation qualifies only with at least one active delivery note and no
                    // active invoice or ReLi. For example, one delivery note plus one cancelled
                    // invoice qualifies.
                    if (connectedDeliveryNotes && !connectedInvoices)
                        result3.Add(confirmation);
                }

                processes = result3;
            }
            else if (reportType != null && reportType.Value == "CONFIRMATIONS_COMPLETED_DELIVERY_NOTE_CHECK_NO_INVOICE")
            {
                List<Process> confirmations = new List<Process>();

                // Candidates are confirmations whose confirmation check is complete and that are
                // not fully billed.
                var confirmationsCompleted = processes.Where(p => p.ProcessVariation == ProcessVariation.Confirmation && p.ConfirmationCheckComplete && !p.FullyBilled);

                // Delivery notes come back from this recursive call as well, but the test below
                // looks only at invoices and ReLi.
                var resultByHashcode = FilterNamed(dataCollection, rootProcessHashcodes: confirmationsCompleted.Select(c => c.Hashcode).ToList(), variations: new List<ProcessVariation> { ProcessVariation.DeliveryNote, ProcessVariation.ReLi, ProcessVariation.Invoice })
                    .ToLookup(t => t.RootProcessHashcode);

                foreach (var confirmation in confirmationsCompleted)
                {
                    // A confirmation is reported when its root chain has no active invoice or
                    // ReLi.
                    if (!resultByHashcode[confirmation.RootProcessHashcode].Any(p => ((p.ProcessVariation == ProcessVariation.Invoice || p.ProcessVariation == ProcessVariation.ReLi) && !p.IsCancelled)))
                    {
                        confirmations.Add(confirmation);
                    }
                }

                processes = confirmations;
            }
            else if (reportType != null && reportType == ProcessReportType.ConfirmationsWithPausedAutomaticPartialRuntimeInvoiceGeneration)
            {
                List<Process> confirmations = new List<Process>();

                // Loads the billing baskets that meet this SQL condition through
                // DataCollection.CurrentInstance, then reads the baskets held by the passed
                // dataCollection.
                DataCollection.CurrentInstance.GenericStorableController.LoadAll<BillingBasket>(null, null, "PauseAutoInvoice=1 AND IntervalAutoInvoice<>-1");
                var baskets = dataCollection.BillingBaskets.ToList();

                // The basket conditions are checked again in memory. The result is built from the
                // baskets' processes instead of from the SQL result, so only the probability and
                // client filters below still narrow it.
                foreach (BillingBasket basket in baskets)
                {
                    if (basket.Process != null && basket.PauseAutoInvoice && basket.IntervalAutoInvoice != PaymentInterval.Deactivated)
                    {
                        // A process referenced by several baskets is added only once.
                        if (!confirmations.Contains(basket.Process))
                        {
                            confirmations.Add(basket.Process);
                        }
                    }
                }

                processes = confirmations;
            }
            else if (reportType != null && reportType.Value == "OPEN_CLAIM")
            {
                // Keeps unpaid processes that are neither reminders (any of the three levels) nor
                // incoming invoices.
                processes = processes.Where((p) => p.IsNotPayed && p.ProcessVariation.Value != "REMINDER" &&
                    p.ProcessVariation.Value != "REMINDER2" && p.ProcessVariation.Value != "REMINDER3" &&
                    p.ProcessVariation != ProcessVariation.IncomingInvoice);
            }
            else if (reportType != null && reportType.Value == "OPEN_CLAIM_DUE")
            {
                // Same as OPEN_CLAIM, but the invoice must also be due.
                processes = processes.Where((p) => p.IsNotPayed && p.InvoiceIsDue && p.ProcessVariation.Value != "REMINDER" &&
                    p.ProcessVariation.Value != "REMINDER2" && p.ProcessVariation.Value != "REMINDER3" &&
                    p.ProcessVariation != ProcessVariation.IncomingInvoice);
            }
            else if (reportType == ProcessReportType.InvoicesNoSEPA)
            {
                // Uses ==, not .Value, so a null reportType skips this branch without error. Only
                // invoices and incoming invoices are kept.
                processes = processes.Where((p) => p.ProcessVariation.In(ProcessVariation.Invoice, ProcessVariation.IncomingInvoice));

                // Flags are fetched for the already narrowed sequence, which is enumerated again
                // by the Where that follows.
                FlagCollection flagCollection = FlagsController.GetFlags(processes, Models.Enum.FlagType.SEPAExport);
                processes = processes.Where((p) => !flagCollection.IsSet(p));
            }
            else if (reportType != null && reportType.Value == "PREPAYED_INVOICE")
            {
                // Keeps processes marked as prepayments.
                processes = processes.Where((p) => p.IsPrepayment);
            }
            else if (reportType != null && reportType.Value == "ORDERS_WITHOUT_ORDER_CONFIRMATION")
            {
                // Orders with a null or empty order-confirmation hashcode are the ones without an
                // order confirmation.
                processes = processes.Where((p) => p.ProcessVariation.Value == "ORDER" && (p.OrderConfirmationHashcode == null || p.OrderConfirmationHashcode == ""));
            }
            else if (reportType != null && reportType.Value == "ORDERS_WITHOUT_INCOMINGINVOICE")
            {
                List<Process> notFullInvoicedOrders = new List<Process>();
                // Mirrors the confirmations-without-invoice branch for orders. It loads processes
                // with a fixed numeric ProcessVariation condition and takes orders from the whole
                // in-memory collection.
                dataCollection.GenericStorableController.LoadAll<Process>(null, null, "ProcessVariation = 10");
                IEnumerable<Process> orders = dataCollection.Processes.Where((p) => p.ProcessVariation == ProcessVariation.Order);

                if (orders != null && orders.Any())
                {
                    dataCollection.GenericStorableController.LoadAll<Process>(null, null,
                        $"RootProcessHashcode IN ({string.Join(",", orders.Select((c) => $"'{c.Hashcode}'"))})");
                }

                resultsByRoot = dataCollection.Processes.ToLookup(p => p.RootProcessHashcode);

                foreach (Process order in orders)
                {
                    IEnumerable<Process> relatedProcesses = resultsByRoot[order.RootProcessHashcode];

                    IEnumerable<Process> orderIncomingInvoices = relatedProcesses.Where((p) =>
                        (p.ProcessVariation == ProcessVariation.IncomingInvoice && !p.IsCancelled));
                    decimal invoicesValue = orderIncomingInvoices.Sum((i) => i.SubtotalDiscountedPrecalculated);

                    IEnumerable<Process> creditNoteInvoices = relatedProcesses.Where((p) =>
                        (p.ProcessVariation == ProcessVariation.IncomingCreditNote && !p.IsCancelled));
                    decimal creditNotesValue = creditNoteInvoices.Sum((i) => i.SubtotalDiscountedPrecalculated);

                    // The net amount is incoming invoices minus incoming credit notes, counting
                    // active ones only, and it is stored on the order object.
                    order.TempInvoicedTotal = invoicesValue - creditNotesValue;

                    // Unlike the confirmation branch, an order with no incoming invoices is always
                    // listed when its subtotal is above the net amount.
                    if (order.TempInvoicedTotal < order.SubtotalDiscountedPrecalculated)
                    {
                        notFullInvoicedOrders.Add(order);
                    }
                }

                processes = processes.Where((p) => notFullInvoicedOrders.Contains(p));
            }
            else if (reportType != null && reportType.Value == "OPEN_LIABILITIES_APPROVED")
            {
                // Open liabilities are unpaid incoming invoices. This variant keeps those whose
                // payment is released, the next one those whose payment is not released, and
                // OPEN_LIABILITIES_DUE those whose invoice is due.
                processes = processes.Where((p) => p.IsNotPayed && p.PaymentReleased && p.ProcessVariation == ProcessVariation.IncomingInvoice);
            }
            else if (reportType != null && reportType.Value == "OPEN_LIABILITIES_NOT_APPROVED")
            {
                processes = processes.Where((p) => p.IsNotPayed && p.PaymentReleased == false && p.ProcessVariation == ProcessVariation.IncomingInvoice);
            }
            else if (reportType != null && reportType.Value == "OPEN_LIABILITIES_DUE")
            {
                processes = processes.Where((p) => p.IsNotPayed && p.InvoiceIsDue && p.ProcessVariation == ProcessVariation.IncomingInvoice);
            }
            else if (reportType != null && reportType.Value == "RELEASED_FOR_FA_EXPORT")
            {
                // Both flag collections are fetched for the current sequence before the Where, so
                // the test below is a lookup rather than a load per process.
                FlagCollection invoiceExportedFlag = FlagsController.GetFlags(processes, Models.Enum.FlagType.InvoiceExported);
                FlagCollection cancelledInvoiceExportedFlag = FlagsController.GetFlags(processes, Models.Enum.FlagType.CancelledInvoiceExported);

                processes = processes.Where((p) =>
                {
                    // Only invoice-type variations qualify: outgoing, incoming, credit notes and
                    // their cancelled forms.
                    if (p.ProcessVariation.In(ProcessVariation.Invoice, ProcessVariation.CreditNote, ProcessVariation.IncomingInvoice, ProcessVariation.IncomingCreditNote, ProcessVariation.CancelledInvoice, ProcessVariation.CancelledCreditNote, ProcessVariation.CancelledIncomingInvoice, ProcessVariation.CancelledIncomingCreditNote))
                    {
                        // When the release process setting is off, every such invoice counts as
                        // released.
                        if (!dataCollection.IxriNoSettings.UseReleaseProcessForFAExport || p.ReleasedForFAExport)
                        {
                            // A process qualifies when it has not been exported yet. A
                            // legacy-cancelled process also qualifies when its cancellation has
                            // not been exported, even if the invoice itself was.
                            return (!invoiceExportedFlag.IsSet(p) || (p.IsCancelled && p.IsLegacyCancelled && !cancelledInvoiceExportedFlag.IsSet(p)));
                        }
                    }

                    return false;
                });
            }
            else if (reportType != null && reportType.Value == "RELEASED_FOR_INVOICE")
            {
                processes = processes.Where((p) =>
                {
                    // Absence and letter processes are excluded, even when they are confirmations.
                    if (p.ProcessVariation == ProcessVariation.Confirmation && !p.ProcessType.In(ProcessType.AbsenceProcess, ProcessType.LetterProcess))
                    {
                        if (!dataCollection.IxriNoSettings.UseReleaseProcessForInvoice || p.ReleasedForInvoice)
                        {
                            // A released confirmation is listed only while some net amount is
                            // still not invoiced, so a value of 0 excludes it.
                            return p.TotalNotInvoicedNetPrecalculated > 0;
                        }
                    }

                    return false;
                });
            }
            else if (reportType != null && reportType.Value == "NOT_RELEASED_FOR_INVOICE")
            {
                processes = processes.Where((p) =>
                {
                    if (p.ProcessVariation == ProcessVariation.Confirmation && !p.ProcessType.In(ProcessType.AbsenceProcess, ProcessType.LetterProcess))
                    {
                        // With the release process setting off, every eligible confirmation is
                        // reported as not released.
                        return !dataCollection.IxriNoSettings.UseReleaseProcessForInvoice || !p.ReleasedForInvoice;
                    }

                    return false;
                });
            }
            else if (reportType != null && reportType.Value == "NOT_RELEASED_FOR_FA_EXPORT")
            {
                processes = processes.Where((p) =>
                {
                    // Lists invoice-type processes only while the release setting is on, so with
                    // the setting off this report is always empty.
                    if (p.ProcessVariation.In(ProcessVariation.Invoice, ProcessVariation.CreditNote, ProcessVariation.IncomingInvoice, ProcessVariation.IncomingCreditNote, ProcessVariation.CancelledInvoice, ProcessVariation.CancelledCreditNote, ProcessVariation.CancelledIncomingInvoice, ProcessVariation.CancelledIncomingCreditNote)
                        && dataCollection.IxriNoSettings.UseReleaseProcessForFAExport && !p.ReleasedForFAExport)
                    {
                        return true;
                    }

                    return false;
                });
            }
            else if (reportType != null && reportType.Value == "LIQUIDITY_FORECAST")
            {
                processes = processes.Where((p) =>
                {
                    // Offers count toward the forecast when their probability reaches the
                    // configured threshold and they have not yet been confirmed.
                    if (p.ProcessVariation == ProcessVariation.Offer &&
                        p.Probability >= dataCollection.Configuration.OfficeScreenControllingOfferProbability &&
                        !p.ProgressPrecalculated.HasFlag(ProcessProgress.Confirmation))
                    {
                        return true;
                    }

                    if (p.ProcessVariation == ProcessVariation.Confirmation)
                    {
                        // A confirmation counts only when it has a gross not-invoiced amount above
                        // zero. A null amount excludes it.
                        if (p.TotalNotInvoicedGrossPrecalculated.HasValue)
                        {
                            return p.TotalNotInvoicedGrossPrecalculated.Value > decimal.Zero;
                        }
                    }

                    return false;
                });
            }
            else if (reportType != null && reportType == ProcessReportType.Intercompany)
            {
                // Keeps processes that are part of a client order, except manufacturing processes.
                processes = processes.Where((p) => p.IsPartOfClientOrder && p.ProcessType != ProcessType.ManufacturingProcess);
            }
            else if (reportType != null && reportType == ProcessReportType.NotExported)
            {
                // Unlike the other branches, this one evaluates the filter once into a list.
                processes = processes.Where(p => p.IsExported == false).ToList();
            }

            // A value of 0 applies no probability filter. For example, 50 keeps processes with
            // Probability of 50 or more.
            if (processProbability != default)
            {
                processes = processes.Where((p) => p.Probability >= processProbability);
            }

            // The lazy sequence and all of its filters run here. The client check applies to every
            // branch, including lists built from baskets or extra loads. For the SQL results it is
            // stricter than the SQL clause, which also let through rows with no client hashcode.
            result.AddRange(processes.Where(p => clients.Contains(p.Client)).ToList());

            // The count is taken after every in-memory filter, so it can be lower than the number
            // of rows the SQL returned.
            resultCount = result.Count;

            return result;
        }

        /// <summary>
        /// Recognises the three statuses that have a device assignment column, and returns false
        /// for null. It is used both to decide whether a device clause is needed and to decide
        /// whether an OR must follow an entry.
        /// </summary>
        private static bool IsDeviceArticleTypeStatus(ProcessContainsArticleTypeStatus status)
        {
            return status != null &&
                (status == ProcessContainsArticleTypeStatus.ContainsMaterial ||
                 status == ProcessContainsArticleTypeStatus.ContainerCrew ||
                 status == ProcessContainsArticleTypeStatus.ContainsTransport);
        }
        #endregion
    }
}
