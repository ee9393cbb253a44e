/*
 * Finds process projects matching a set of optional filters by building one parameterised SQL
 * query that returns only project hashcodes, then resolving those hashcodes against the in-memory
 * ProcessProjects collection. Each filter that is supplied adds its own WHERE condition and, when
 * it needs another table, its own LEFT JOIN, and all conditions are combined with AND. When no
 * clients are given, the current user's clients are used. With no clients and no other filter the
 * query is skipped and every loaded project is returned. The SQL is built and run inside the
 * callback passed to QueueDbCommand, which fills a list that is read once that call returns.
 */
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxriNo.DataWarehouse.Controller.Filter
{
    public class ProcessProjectSqlFilter
    {
        /// <summary>
        /// A limit of -1 means unlimited, 0 returns an empty list without querying, and any larger
        /// limit sorts by pj.Changed, newest first, and caps the row count. A null or empty list,
        /// empty text, a false hideArchived and a null date search mode each leave their condition
        /// out.
        /// </summary>
        public static List<ProcessProject> Filter(DataCollection dataCollection, List<Client> clients, string text, List<ProcessProjectStatus> statuses, List<ProcessProjectType> types, bool hideArchived, DateTime? startDate, DateTime? endDate, ProcessFilterDateSearchMode dateSearchMode, List<Venue> venues, List<PersonUser> projectManager, int limit = -1)
        {
            if (clients == null || clients.Count == 0)
            {
                // A null or empty client list falls back to the clients linked to the current
                // user, so callers get a client-scoped search by default.
                clients = ClientController.GetClientsByPersonUser(dataCollection.CurrentUser);
            }
            if (clients == null || clients.Count == 0)
            {
                // The shortcut fires only when no client scope exists and every filter is at its
                // neutral value, including limit -1. If any filter is set, the SQL still runs,
                // just without a client condition.
                if (string.IsNullOrEmpty(text) && (statuses == null || statuses.Count == 0) && (types == null || types.Count == 0) && !hideArchived && !startDate.HasValue && !endDate.HasValue && dateSearchMode == null && (venues == null || venues.Count == 0) && (projectManager == null || projectManager.Count == 0) && limit == -1)
                    return dataCollection.ProcessProjects.ToList();
            }
            // This check comes after the shortcut, which cannot fire when limit is 0, so a zero
            // limit never reaches the database.
            if (limit == 0) return new List<ProcessProject>();


            // Filled inside the command callback and read after QueueDbCommand returns.
            var hashcodeResults = new List<string>();

            dataCollection.Client.QueueDbCommand(string.Empty, command =>
            {
                // Two builders keep the clause order valid. mainsbx holds SELECT, FROM and every
                // JOIN, while sbx holds WHERE, ORDER BY and LIMIT. A filter decided later can
                // therefore still add its join ahead of the WHERE text, and the two are joined at
                // the end.
                var mainsbx = new StringBuilder();
                var sbx = new StringBuilder();

                mainsbx.AppendLine("SELECT pj.Hashcode");
                mainsbx.AppendLine("FROM processprojects pj ");
                // The event details join is always present because both the text search and the
                // venue filter read ed columns. Using LEFT JOIN keeps projects that have no event
                // details.
                mainsbx.AppendLine("LEFT JOIN eventdetails ed ON pj.EventDetailsHashcode = ed.Hashcode AND ed.IsDeleted = 0 ");

                sbx.AppendLine("WHERE pj.IsDeleted = 0");

                if (clients != null && clients.Count > 0)
                {
                    // Projects with no client are always kept; otherwise the client must equal one
                    // of the given clients, each bound as its own numbered parameter. Example: two
                    // clients give (pj.ClientHashcode IS NULL OR pj.ClientHashcode =
                    // @clientHashcode0 OR pj.ClientHashcode = @clientHashcode1).
                    sbx.AppendLine("AND ( pj.ClientHashcode IS NULL OR");
                    for (int i = 0; i < clients.Count; i++)
                    {
                        if (clients[i] != null)
                        {
                            var key = $"@clientHashcode{i}";
                            sbx.AppendLine($" pj.ClientHashcode = {key}");

                            command.Parameters.Add(dataCollection.Client.CreateParameter(key, clients[i].Hashcode));

                            if (i + 1 < clients.Count) sbx.Append(" OR ");
                        }
                    }
                    sbx.AppendLine(")");                   
                }

                if (!string.IsNullOrEmpty(text))
                {
                    // Only the text search needs the customer copy join, so it is added here
                    // rather than up front.
                    mainsbx.AppendLine("LEFT JOIN process_personcopies Customer ON pj.CustomerCopyHashcode = Customer.Hashcode AND Customer.IsDeleted = 0 ");
                    sbx.AppendLine("AND ( pj.Name LIKE @text");
                    sbx.AppendLine("OR pj.Number LIKE @text");
                    sbx.AppendLine("OR pj.Details LIKE @text");
                    sbx.AppendLine("OR Customer.Company LIKE @text");
                    sbx.AppendLine("OR Customer.City LIKE @text");
                    sbx.AppendLine("OR Customer.CustomerNumber LIKE @text");
                    sbx.AppendLine("OR Customer.Name2 LIKE @text");
                    sbx.AppendLine("OR Customer.Street LIKE @text");
                    sbx.AppendLine("OR Customer.Zipcode LIKE @text");
                    sbx.AppendLine("OR Customer.AddressAddition LIKE @text");
                    sbx.AppendLine("OR Customer.AddressAddition2 LIKE @text");
                    sbx.AppendLine("OR Customer.AddressAddition3 LIKE @text");
                    sbx.AppendLine("OR Customer.Firstname LIKE @text");
                    sbx.AppendLine("OR Customer.Lastname LIKE @text");
                    sbx.AppendLine("OR Customer.Tel LIKE @text");
                    sbx.AppendLine("OR Customer.Tel2 LIKE @text");
                    sbx.AppendLine("OR Customer.Mobile LIKE @text");
                    sbx.AppendLine("OR Customer.Fax LIKE @text");
                    sbx.AppendLine("OR Customer.Email LIKE @text");
                    sbx.AppendLine("OR ed.EventName LIKE @text");
                    sbx.AppendLine("OR ed.EventName2 LIKE @text");
                    sbx.AppendLine("OR ed.EventRequirements LIKE @text");
                    sbx.AppendLine("OR ed.City LIKE @text");
                    sbx.AppendLine("OR ed.Street LIKE @text");
                    sbx.AppendLine("OR ed.Zipcode LIKE @text");
                    sbx.AppendLine("OR ed.AddressAddition LIKE @text");
                    sbx.AppendLine("OR ed.AddressAddition2 LIKE @text");
                    sbx.AppendLine("OR ed.AddressAddition3 LIKE @text");
                    sbx.AppendLine("OR ed.Details LIKE @text");
                    sbx.AppendLine("OR ed.Details2 LIKE @text");
                    sbx.AppendLine("OR ed.Details3 LIKE @text");
                    sbx.AppendLine("OR ed.VenueName LIKE @text");
                    sbx.AppendLine("OR ed.VenueDetails LIKE @text");
                    sbx.AppendLine("OR ed.VenueDetails2 LIKE @text");
                    sbx.AppendLine("OR ed.VenueDetails3 LIKE @text");
                    sbx.AppendLine("OR ed.VenueContactName LIKE @text");
                    sbx.AppendLine("OR ed.VenueContactPhone LIKE @text");
                    sbx.AppendLine("OR ed.VenueContactMail LIKE @text");
                    sbx.AppendLine("OR ed.VenueContactName2 LIKE @text");
                    sbx.AppendLine("OR ed.VenueContactPhone2 LIKE @text");
                    sbx.AppendLine("OR ed.VenueContactMail2 LIKE @text )");

                    // A single @text parameter is shared by every LIKE above and is wrapped in %
                    // so it matches anywhere in a column: text "abc" binds "%abc%".
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@text", "%" + text + "%"));
                }

                if (statuses != null && statuses.Count > 0)
                {
                    // Status numeric values go into the IN list directly, so statuses with values
                    // 1 and 3 give IN (1, 3).
                    var statusesString = string.Join(", ", statuses.Select(s => s.NumericValue));
                    sbx.AppendLine("AND pj.ProcessProjectStatus IN (" + statusesString + ")");
                }

                if (types != null && types.Count > 0)
                {
                    var typeKeys = new List<string>();
                    for (int i = 0; i < types.Count; i++)
                    {
                        var key = $"@typeHashcode{i}";
                        typeKeys.Add(key);
                        command.Parameters.Add(dataCollection.Client.CreateParameter(key, types[i].Hashcode));
                    }
                    var hashcodesString = string.Join(", ", typeKeys);
                    // Types match through the project's type copy, whose SourceHashcode must equal
                    // one of the given type hashcodes. Projects without a type copy are excluded
                    // even though the join is LEFT, because the IN condition fails on NULL.
                    mainsbx.AppendLine("LEFT JOIN processproject_processprojecttypecopies pptc ON pj.ProcessprojectTypeCopyHashcode = pptc.Hashcode AND pptc.IsDeleted = 0 ");
                    sbx.AppendLine("AND pptc.SourceHashcode IN (" + hashcodesString + ")");
                }

                if (hideArchived)
                {
                    sbx.AppendLine(" AND IsArchived = 0 ");
                }

                if (venues != null && venues.Count > 0)
                {
                    var venueKeys = new List<string>();
                    for (int i = 0; i < venues.Count; i++)
                    {
                        var key = $"@venueHashcode{i}";
                        venueKeys.Add(key);
                        command.Parameters.Add(dataCollection.Client.CreateParameter(key, venues[i].Hashcode));
                    }
                    var hashcodesString = string.Join(", ", venueKeys);
                    // Venues filter on the always-present event details join, so projects without
                    // event details drop out whenever venues are given.
                    sbx.AppendLine(" AND ed.VenueHashcode IN (" + hashcodesString + ")");

                }
                if (projectManager != null && projectManager.Count > 0)
                {
                    var managerKeys = new List<string>();
                    for (int i = 0; i < projectManager.Count; i++)
                    {
                        var key = $"@projectManagerHashcode{i}";
                        managerKeys.Add(key);
                        command.Parameters.Add(dataCollection.Client.CreateParameter(key, projectManager[i].Hashcode));
                    }
                    var hashcodesString = string.Join(", ", managerKeys);
                    // Managers match through the project manager copy's SourceHashcode, the same
                    // way types do.
                    mainsbx.AppendLine("LEFT JOIN process_projectmanagercopies ppmc ON pj.ProjectManagerCopyHashcode = ppmc.Hashcode AND ppmc.IsDeleted = 0 ");
                    sbx.AppendLine(" AND ppmc.SourceHashcode IN (" + hashcodesString + ")");
                }
                if (dateSearchMode != null)
                {

                    // A date search mode alone adds nothing; it needs at least one of startDate or
                    // endDate, and dates without a mode are ignored. When both are present, the
                    // project must have a working day row with Deleted = 0 that satisfies the
                    // bounds.
                    if (startDate.HasValue || endDate.HasValue)
                    {
                        sbx.AppendLine(" AND EXISTS (");
                        sbx.AppendLine(" SELECT Hashcode FROM workingdays wd");
                        sbx.AppendLine(" WHERE wd.ProcessProjectHashcode = pj.Hashcode");

                        if (startDate.HasValue)
                        {
                            // The start date bounds wd.Date and the end date bounds wd.EndDate, so
                            // with both set a working day must lie wholly within the range.
                            sbx.AppendLine(" AND wd.Date >= @startDate");
                            // Dates are bound as formatted text rather than as DateTime values.
                            command.Parameters.Add(dataCollection.Client.CreateParameter("@startDate", startDate.Value.ToString("yyyy-MM-dd HH:mm:ss")));
                        }
                        if (endDate.HasValue)
                        {
                            sbx.AppendLine(" AND wd.EndDate <= @endDate");
                            command.Parameters.Add(dataCollection.Client.CreateParameter("@endDate", endDate.Value.ToString("yyyy-MM-dd HH:mm:ss")));
                        }
                        // Modes other than the four listed leave the type Undefined, which adds no
                        // working day type condition, so any working day in the range qualifies.
                        var filterType = WorkingDayType.Undefined;
                        if (dateSearchMode == ProcessFilterDateSearchMode.WorkingDaysPicking)
                        {
                            filterType = WorkingDayType.Picking;
                        }
                        else if (dateSearchMode == ProcessFilterDateSearchMode.WorkingDaysUncharged)
                        {
                            filterType = WorkingDayType.Uncharged;
                        }
                        else if (dateSearchMode == ProcessFilterDateSearchMode.WorkingDaysPaid)
                        {
                            filterType = WorkingDayType.Charged;
                        }
                        else if (dateSearchMode == ProcessFilterDateSearchMode.WorkingDaysShipping)
                        {
                            filterType = WorkingDayType.Shipping;
                        }
                        if (filterType != WorkingDayType.Undefined)
                        {
                            // The chosen WorkingDayType's numeric value is compared with the
                            // IsRollDay column.
                            sbx.AppendLine(" AND wd.IsRollDay = @workingDayType");
                            command.Parameters.Add(dataCollection.Client.CreateParameter("@workingDayType", filterType.NumericValue));
                        }
                        sbx.Append(" AND wd.Deleted = 0");
                        sbx.AppendLine(" )");
                    }
                }
                if (limit > -1)
                {
                    // Sorting before LIMIT makes the cap keep the most recently changed projects.
                    sbx.AppendLine("ORDER BY pj.Changed DESC");
                    sbx.AppendLine($" LIMIT {limit}");
                }

                mainsbx.AppendLine(sbx.ToString());
                command.CommandText = mainsbx.ToString();
                // Each result row yields one hashcode string, read from the Hashcode column.
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        hashcodeResults.Add(Core.Storing.Controller.ReaderConversion.ToString(reader, "Hashcode"));
                    }
                }
            });
            // The collected hashcodes are resolved against the loaded ProcessProjects collection,
            // which produces the returned list.
            return dataCollection.ProcessProjects[hashcodeResults];
        }
    }
}
