/*
 * Builds one Excel workbook per customer listing the technician positions of orders that lie
 * inside a date range. Export reads rows either for regular orders or for two revision states;
 * SelectDataFromDatabase runs the main query and then AddParentSubgroupRows adds position-less
 * rows for parent subgroups, so each subgroup tree is complete. AugmentCustomerGroups sorts the
 * rows into a tree of customer, production type, process, subgroup and function, folds flagged
 * subgroups into their parents and recomputes every total. The private Export writes header, table
 * and footer on one sheet, each step returning its last row so the next continues below, and saves
 * the file.
 */
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller.Export.TechnicianDeployment
{
    /// <summary>
    /// Der Exportcontroller für die Kundensicht: die Technikerpositionen der Aufträge, je Kunde in
    /// einer eigenen Datei, gegliedert nach Produktionsart, Vorgang, Untergruppe und Funktion.
    /// </summary>
    public class TechnicianDeploymentCustomerExportController
    {
        /// <summary>
        /// Used for hours and every net and gross total, e.g. 1234.5 shows as 1,234.50 in an
        /// English locale.
        /// </summary>
        private const string NUMBER_FORMAT = "#,##0.00";

        /// <param name="reportType">ReportI: die regulären Aufträge. ReportII: die Revisionen RET1 und RET2 nebeneinander, mit einem Vergleichsblatt je Kunde.</param>
        /// <returns>Gibt an, ob der Export Daten hat</returns>
        public static bool Export(string filePath, DateTime start, DateTime end, TechnicianDeploymentReportType reportType)
        {
            // Assigned in both branches before the loop below uses it.
            List<TechnicianDeploymentCustomerGroup> customerGroups;
            // Only ReportII compares; every other report type takes the regular branch.
            bool comparison = reportType == TechnicianDeploymentReportType.ReportII;

            if (comparison)
            {
                // Two separate queries, each with its own connection; the rows carry the display
                // name of their revision state, which keeps the two states apart in the grouping.
                List<TechnicianDeploymentCustomerExportDatabaseModel> selectionResultHelpersType1 = SelectDataFromDatabase(start, end, ConfirmationRevisionStatus.RevisionType1);
                List<TechnicianDeploymentCustomerExportDatabaseModel> selectionResultHelpersType2 = SelectDataFromDatabase(start, end, ConfirmationRevisionStatus.RevisionType2);

                // Returns false only when both states are empty; a single empty state still
                // exports the other.
                if (selectionResultHelpersType1.Count == 0 && selectionResultHelpersType2.Count == 0)
                {
                    return false; // Dann exportieren wir erstmal garnichts
                }

                // The grouping for both states is left to the summary controller.
                customerGroups = TechnicianDeploymentCustomerExportSummaryController.GetTechnicianDeploymentCustomerGroupsForSummary(selectionResultHelpersType1, selectionResultHelpersType2);
            }
            else
            {
                // Regular rows get no revision names, so block titles later show the production
                // type alone.
                List<TechnicianDeploymentCustomerExportDatabaseModel> selectionResultHelpers = SelectDataFromDatabase(start, end, ConfirmationRevisionStatus.Regular);

                // An empty result means no file is written, and the caller learns it from the
                // false result.
                if (selectionResultHelpers.Count == 0)
                {
                    return false;
                }

                customerGroups = new List<TechnicianDeploymentCustomerGroup>();
                // Fills the new list in place; all totals are ready once it returns.
                AugmentCustomerGroups(selectionResultHelpers, customerGroups);
            }

            // One file per customer group, written by the private overload; the comparison flag
            // decides whether the comparison sheet is added.
            foreach (TechnicianDeploymentCustomerGroup customerGroup in customerGroups)
            {
                Export(filePath, start, end, customerGroup, comparison);
            }

            // True means rows were found and a file was saved for each customer group.
            return true;
        }

        /// <summary>
        /// Sorts the rows into the customer groups, creating customers, production types, processes,
        /// subgroups and functions as they first appear. A production type group is kept apart per
        /// revision state. Subgroups flagged Summarize are then folded into their parent, and all
        /// totals are recalculated, so the method can be called again with further rows.
        /// </summary>
        public static void AugmentCustomerGroups(List<TechnicianDeploymentCustomerExportDatabaseModel> selectionResultHelpers, List<TechnicianDeploymentCustomerGroup> customerGroups)
        {
            foreach (TechnicianDeploymentCustomerExportDatabaseModel row in selectionResultHelpers)
            {
                // Customers match on both name and number with string equality, where two nulls
                // are equal, so all processes without a customer record end up in one group.
                TechnicianDeploymentCustomerGroup customerGroup = customerGroups.FirstOrDefault(g => g.Customer == row.Customer && g.CustomerNumber == row.CustomerNumber);
                if (customerGroup == null)
                {
                    customerGroup = new TechnicianDeploymentCustomerGroup();
                    customerGroup.Customer = row.Customer;
                    customerGroup.CustomerNumber = row.CustomerNumber;
                    customerGroups.Add(customerGroup);
                }

                // The revision state is part of the key, so in a comparison the same production
                // type appears once per state; regular rows leave the state unset, so they meet in
                // one group per type.
                TechnicianDeploymentCustomerProductionTypeGroup productionTypeGroup = customerGroup.TechnicianDeploymentCustomerProductionTypeGroups.FirstOrDefault(g => g.ProductionType == row.ProductionType && g.ConfirmationRevisionStatus == row.ConfirmationRevisionStatus);
                if (productionTypeGroup == null)
                {
                    productionTypeGroup = new TechnicianDeploymentCustomerProductionTypeGroup();
                    // Back reference from the production type group to its customer.
                    productionTypeGroup.TechnicianDeploymentCustomerGroup = customerGroup;
                    productionTypeGroup.ProductionType = row.ProductionType;
                    productionTypeGroup.ConfirmationRevisionStatus = row.ConfirmationRevisionStatus;
                    productionTypeGroup.ConfirmationRevisionStatusShort = row.ConfirmationRevisionStatusShort;
                    customerGroup.TechnicianDeploymentCustomerProductionTypeGroups.Add(productionTypeGroup);
                }

                List<TechnicianDeploymentCustomerProcess> processes = productionTypeGroup.TechnicianDeploymentCustomerProcessGroup.TechnicianDeploymentCustomerProcesses;
                TechnicianDeploymentCustomerProcess process = processes.FirstOrDefault(p => p.ProcessIdentifier == row.ProcessIdentifier);
                if (process == null)
                {
                    process = new TechnicianDeploymentCustomerProcess();
                    // Process fields come from the first row of that identifier; later rows of the
                    // same process do not change them.
                    process.ProcessName = row.Commission;
                    process.ProcessIdentifier = row.ProcessIdentifier;
                    process.ProcessExternalProjectNumber = row.ExternalProjectNumber;
                    process.ProcessPeriod = row.ProcessRuntime;
                    processes.Add(process);
                }

                // Positions without a subgroup carry a null hashcode, and null equals null here,
                // so they share one subgroup per process that CreateDeployments writes without a
                // title line.
                TechnicianDeploymentCustomerSubgroup subgroup = process.TechnicianDeploymentCustomerSubgroups.FirstOrDefault(s => s.Hashcode == row.SubgroupHashcode);
                if (subgroup == null)
                {
                    subgroup = new TechnicianDeploymentCustomerSubgroup();
                    subgroup.TechnicianDeploymentCustomerProcess = process;
                    subgroup.Hashcode = row.SubgroupHashcode;
                    subgroup.ParentSubGroupHashcode = row.ParentSubgroupHashcode;
                    subgroup.Name = row.SubgroupName;
                    subgroup.Order = row.SubgroupOrder;
                    // The Summarize flag is read once, from the first row of the subgroup, and
                    // SummarizeSubgroups acts on it after all rows are sorted in.
                    subgroup.Summarize = row.SubgroupSummarize;
                    process.TechnicianDeploymentCustomerSubgroups.Add(subgroup);
                }

                // Rows without a position only bring a parent subgroup into the list.
                if (row.PositionName == null)
                {
                    // Rows from the main query never arrive here with a null name, because
                    // SelectDataFromDatabase replaces a missing text with an empty string; only
                    // rows added by AddParentSubgroupRows do.
                    continue;
                }

                // Functions merge by name within a subgroup: two positions with the same name and
                // 8 and 4 hours become one line with 12 hours and summed amounts.
                TechnicianDeploymentCustomerSubgroupFunction function = subgroup.TechnicianDeploymentCustomerSubgroupFunctions.FirstOrDefault(f => f.Name == row.PositionName);
                if (function == null)
                {
                    function = new TechnicianDeploymentCustomerSubgroupFunction();
                    function.TechnicianDeploymentCustomerSubgroup = subgroup;
                    function.Name = row.PositionName;
                    subgroup.TechnicianDeploymentCustomerSubgroupFunctions.Add(function);
                }

                // Hours and amounts are added, never assigned, so each position counts once in its
                // function.
                function.TotalHours += (decimal)row.Hours;
                function.TotalNetSummed += row.TotalNet;
                function.TotalGrossSummed += row.TotalGross;
            }

            // Second pass over every group in the list, including groups filled by an earlier
            // call, so all totals are assigned fresh rather than added to.
            foreach (TechnicianDeploymentCustomerGroup customerGroup in customerGroups)
            {
                foreach (TechnicianDeploymentCustomerProductionTypeGroup productionTypeGroup in customerGroup.TechnicianDeploymentCustomerProductionTypeGroups)
                {
                    TechnicianDeploymentCustomerProcessGroup processGroup = productionTypeGroup.TechnicianDeploymentCustomerProcessGroup;
                    foreach (TechnicianDeploymentCustomerProcess process in processGroup.TechnicianDeploymentCustomerProcesses)
                    {
                        // Folding must come first, because it sets the subgroup totals that the
                        // process totals below are built from.
                        SummarizeSubgroups(process);
                        // Folded subgroups have no functions left and so a zero total, so their
                        // amounts count only once, through the parent.
                        process.TotalNetSummed = process.TechnicianDeploymentCustomerSubgroups.Sum(s => s.TotalNetSummed);
                        process.TotalGrossSummed = process.TechnicianDeploymentCustomerSubgroups.Sum(s => s.TotalGrossSummed);
                    }
                    processGroup.TotalNetSummed = processGroup.TechnicianDeploymentCustomerProcesses.Sum(p => p.TotalNetSummed);
                    processGroup.TotalGrossSummed = processGroup.TechnicianDeploymentCustomerProcesses.Sum(p => p.TotalGrossSummed);
                    // A production type group holds a single process group, so both carry the same
                    // totals.
                    productionTypeGroup.TotalNetSummed = processGroup.TotalNetSummed;
                    productionTypeGroup.TotalGrossSummed = processGroup.TotalGrossSummed;
                }
                // When a customer has groups of both revision states, this total adds both states
                // together.
                customerGroup.TotalNetSummed = customerGroup.TechnicianDeploymentCustomerProductionTypeGroups.Sum(g => g.TotalNetSummed);
                customerGroup.TotalGrossSummed = customerGroup.TechnicianDeploymentCustomerProductionTypeGroups.Sum(g => g.TotalGrossSummed);
            }
        }

        /// <summary>
        /// A subgroup flagged Summarize hands its functions over to its parent in the same process
        /// (merged by name) and keeps no functions itself; deeper subgroups go first, so a chain is
        /// folded up to the first parent without the flag. Subgroup totals are the sums of their
        /// own functions, so a total is never counted twice.
        /// </summary>
        private static void SummarizeSubgroups(TechnicianDeploymentCustomerProcess process)
        {
            // The same list the process holds, so the clearing and flagging below change the
            // process itself.
            List<TechnicianDeploymentCustomerSubgroup> subgroups = process.TechnicianDeploymentCustomerSubgroups;

            // Deepest first, snapshotted with ToList: with A above B above C and both B and C
            // flagged, C (depth 2) hands its functions to B, then B hands all of them, C's
            // included, to A; with only C flagged, everything stops at B.
            foreach (TechnicianDeploymentCustomerSubgroup subgroup in subgroups.OrderByDescending(s => GetDepth(subgroups, s)).ToList())
            {
                TechnicianDeploymentCustomerSubgroup parent = GetParent(subgroups, subgroup);
                // A flagged subgroup without a parent in this process keeps its functions and is
                // shown normally.
                if (!subgroup.Summarize || parent == null)
                {
                    continue;
                }

                foreach (TechnicianDeploymentCustomerSubgroupFunction function in subgroup.TechnicianDeploymentCustomerSubgroupFunctions)
                {
                    // Merged by name: B with a function X of 4 hours and a flagged child C with X
                    // of 8 hours leave one X line of 12 hours in B.
                    TechnicianDeploymentCustomerSubgroupFunction parentFunction = parent.TechnicianDeploymentCustomerSubgroupFunctions.FirstOrDefault(f => f.Name == function.Name);
                    if (parentFunction == null)
                    {
                        parentFunction = new TechnicianDeploymentCustomerSubgroupFunction();
                        parentFunction.TechnicianDeploymentCustomerSubgroup = parent;
                        parentFunction.Name = function.Name;
                        parent.TechnicianDeploymentCustomerSubgroupFunctions.Add(parentFunction);
                    }
                    parentFunction.TotalHours += function.TotalHours;
                    parentFunction.TotalNetSummed += function.TotalNetSummed;
                    parentFunction.TotalGrossSummed += function.TotalGrossSummed;
                }

                // Cleared so its own total becomes zero below; on a later call only functions
                // added since then move up, so earlier amounts are not moved twice.
                subgroup.TechnicianDeploymentCustomerSubgroupFunctions.Clear();
                subgroup.SummarizedUp = true;
            }

            // Recomputed for every subgroup after all folding, replacing any earlier total.
            foreach (TechnicianDeploymentCustomerSubgroup subgroup in subgroups)
            {
                subgroup.TotalNetSummed = subgroup.TechnicianDeploymentCustomerSubgroupFunctions.Sum(f => f.TotalNetSummed);
                subgroup.TotalGrossSummed = subgroup.TechnicianDeploymentCustomerSubgroupFunctions.Sum(f => f.TotalGrossSummed);
            }
        }

        private static TechnicianDeploymentCustomerSubgroup GetParent(List<TechnicianDeploymentCustomerSubgroup> subgroups, TechnicianDeploymentCustomerSubgroup subgroup)
        {
            // No parent for an empty code, for a code not found in this process's list, or for a
            // code pointing at the subgroup itself.
            if (string.IsNullOrEmpty(subgroup.ParentSubGroupHashcode))
            {
                return null;
            }
            return subgroups.FirstOrDefault(s => s != subgroup && s.Hashcode == subgroup.ParentSubGroupHashcode);
        }

        /// <summary>
        /// The number of parents above the subgroup within the process; a broken chain stops the
        /// count.
        /// </summary>
        private static int GetDepth(List<TechnicianDeploymentCustomerSubgroup> subgroups, TechnicianDeploymentCustomerSubgroup subgroup)
        {
            int depth = 0;
            TechnicianDeploymentCustomerSubgroup parent = GetParent(subgroups, subgroup);
            // The count is capped at the list size, so a circle of parents such as A under B and B
            // under A ends instead of looping; in that two-item case the depth is 2.
            while (parent != null && depth < subgroups.Count)
            {
                depth++;
                parent = GetParent(subgroups, parent);
            }
            return depth;
        }

        private static List<TechnicianDeploymentCustomerExportDatabaseModel> SelectDataFromDatabase(DateTime start, DateTime end, ConfirmationRevisionStatus confirmationRevisionStatus)
        {
            List<TechnicianDeploymentCustomerExportDatabaseModel> selectionResultHelpers = new List<TechnicianDeploymentCustomerExportDatabaseModel>();

            // One row per technician position of an order. The position name is taken in the
            // user interface language where there is such a text, otherwise in any language.
            string query = @"
            SELECT

                cu.`Company` AS `Customer`, -- Könnte NULL sein
                cu.`CustomerNumber` AS `CustomerNumber`, -- Könnte NULL sein

                pr.`EventName` AS `Commission`,
                pr.`ProcessVariation` AS `ProcessVariation`,
                pr.`Identifier` AS `ProcessIdentifier`,
                pr.`ExternalProjectNumber` AS `ExternalProjectNumber`,
                pr.`ProductionTypePrecalculated` AS `ProductionType`,
                pr.`FirstWorkingDay` AS `ProcessFirstWorkingDay`,
                pr.`LastWorkingDay` AS `ProcessLastWorkingDay`,

                psg.`Hashcode` AS `SubgroupHashcode`, -- Könnte NULL sein
                psg.`ParentPositionSubGroupHashcode` AS `ParentSubgroupHashcode`,
                psg.`Name` AS `SubgroupName`,
                psg.`Order` AS `SubgroupOrder`,
                psg.`SummarizeInDeploymentCustomerExport` AS `SubgroupSummarize`,

                ( SELECT post.`Name` FROM positiontexts post WHERE post.OwnerHashcode = pos.Hashcode ORDER BY post.TranslationCollectionHashcode = @translationCollectionHashcode DESC LIMIT 1 ) AS `PositionName`,
                pos.`FirstWorkingDay` AS `PositionFirstWorkingDay`,
                pos.`LastWorkingDay` AS `PositionLastWorkingDay`,
                pos.`TotalNetPrecalculated` AS `TotalNet`,
                pos.`TotalPrecalculated` AS `TotalGross`,
                ptc.`Value` AS `TaxRate` -- Könnte NULL sein

            FROM positions pos

                INNER JOIN processes pr
                ON pos.ProcessHashcode = pr.Hashcode

                INNER JOIN articlesummaries a
                ON pos.AnonymoussummaryArticleHashcode = a.Hashcode

                LEFT JOIN person cu -- Der Kunde des Vorgangs
                ON cu.Hashcode = pr.CustomerHashcode

                LEFT JOIN positionsubgroups psg -- Könnte NULL sein (daher LEFT JOIN)
                ON psg.Hashcode = pos.SubGroupHashcode AND psg.Deleted = 0

                LEFT JOIN position_taxcopies ptc
                ON ptc.Hashcode = pos.TaxCopyHashcode

            WHERE 1 = 1

            AND pos.Deleted = 0
            AND pos.IsLastRevision = 1
            AND ( pos.IsPlanningPosition = 0 OR pos.IsPlanningPosition IS NULL )

            AND pr.Deleted = 0
            AND pr.IsCancelled = 0
            AND pr.ProcessVariation = 2 -- Aufträge
            AND IFNULL( pr.ConfirmationRevisionStatus, 0 ) = @confirmationRevisionStatus

            AND a.ArticleType = 3 -- Nur Mitarbeiterartikel

            AND pos.`FirstWorkingDay` >= @minDate
            AND pos.`LastWorkingDay` <= @maxDate

            ORDER BY `Customer`, `ProductionType`, pr.`Identifier`, psg.`Order`, `PositionName`;
            ";

            // The dates are widened to whole days, from 00:00:00 on the start day to 23:59:59 on
            // the end day, and a position must lie entirely inside.
            DateTime minDate = new DateTime(start.Year, start.Month, start.Day, 0, 0, 0);
            DateTime maxDate = new DateTime(end.Year, end.Month, end.Day, 23, 59, 59);

            // The keys must match the placeholders in the query text.
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters["@minDate"] = minDate;
            parameters["@maxDate"] = maxDate;
            // The query compares with IFNULL(status, 0), so a process without a stored status is
            // matched as the value 0.
            parameters["@confirmationRevisionStatus"] = confirmationRevisionStatus.NumericValue;
            // Without a default UI language an empty hashcode is sent, so no text is preferred and
            // any one of the position's texts is taken.
            parameters["@translationCollectionHashcode"] = DataCollection.CurrentInstance.IxriNoSettings.DefaultUILanguage?.Hashcode ?? string.Empty;

            // One connection serves the main query and the parent subgroup lookups.
            using (IDbConnection connection = DataCollection.CurrentInstance.Client.CreateOpenConnection())
            {
                using (IDbCommand cmd = DataCollection.CurrentInstance.Client.CreateCommand(query, connection))
                {
                    foreach (KeyValuePair<string, object> parameter in parameters)
                    {
                        // Values go in as parameters and are not spliced into the SQL text.
                        cmd.Parameters.Add(DataCollection.CurrentInstance.Client.CreateParameter(parameter.Key, parameter.Value));
                    }

                    using (IDataReader reader = cmd.ExecuteReader())
                    {
                        // Rows arrive sorted by customer, production type, process, subgroup order
                        // and position name, and the groups keep insertion order, so the sheet
                        // lists blocks, processes and functions in that order.
                        while (reader.Read())
                        {
                            TechnicianDeploymentCustomerExportDatabaseModel row = new TechnicianDeploymentCustomerExportDatabaseModel();

                            row.Customer = ReaderConversion.ToString(reader, "Customer");
                            row.CustomerNumber = ReaderConversion.ToString(reader, "CustomerNumber");
                            row.Commission = ReaderConversion.ToString(reader, "Commission");
                            // Becomes null when ProcessVariation.GetObject returns null.
                            row.ProcessVariation = ProcessVariation.GetObject(ReaderConversion.ToInt32(reader, "ProcessVariation"))?.DisplayName;
                            row.ProcessIdentifier = ReaderConversion.ToString(reader, "ProcessIdentifier");
                            row.ExternalProjectNumber = ReaderConversion.ToString(reader, "ExternalProjectNumber");
                            row.ProductionType = ReaderConversion.ToString(reader, "ProductionType");
                            // Only the text built by GetPeriod is kept; the process dates
                            // themselves are not stored in the row.
                            row.ProcessRuntime = GetPeriod(ReaderConversion.ToDateTime(reader, "ProcessFirstWorkingDay"), ReaderConversion.ToDateTime(reader, "ProcessLastWorkingDay"));

                            // Null when the position has no subgroup or only a deleted one,
                            // because of the LEFT JOIN with its Deleted condition.
                            row.SubgroupHashcode = ReaderConversion.ToString(reader, "SubgroupHashcode");
                            row.ParentSubgroupHashcode = ReaderConversion.ToString(reader, "ParentSubgroupHashcode");
                            row.SubgroupName = ReaderConversion.ToString(reader, "SubgroupName");
                            row.SubgroupOrder = ReaderConversion.ToInt32(reader, "SubgroupOrder");
                            row.SubgroupSummarize = ReaderConversion.ToBool(reader, "SubgroupSummarize");

                            // A position without a text still is a function; its name is empty.
                            row.PositionName = ReaderConversion.ToString(reader, "PositionName") ?? string.Empty;
                            row.StartTime = ReaderConversion.ToDateTime(reader, "PositionFirstWorkingDay");
                            // Only hour and minute of the day are kept in the formatted times.
                            row.StartTimeFormatted = row.StartTime.ToString("HH:mm");
                            row.EndTime = ReaderConversion.ToDateTime(reader, "PositionLastWorkingDay");
                            row.EndTimeFormatted = row.EndTime.ToString("HH:mm");
                            // Like the supplier export: the full elapsed time of the position.
                            row.Hours = (row.EndTime - row.StartTime).TotalHours;

                            // Net and gross come precalculated per position and are only summed
                            // later, never recomputed.
                            row.TotalNet = ReaderConversion.ToDecimal(reader, "TotalNet");
                            row.TotalGross = ReaderConversion.ToDecimal(reader, "TotalGross");
                            // TaxRate is only set when the column is not NULL; otherwise the row
                            // keeps its default.
                            if (!reader.IsDBNull(reader.GetOrdinal("TaxRate")))
                            {
                                row.TaxRate = ReaderConversion.ToDecimal(reader, "TaxRate");
                            }

                            // The revision state is only shown when two states are compared.
                            if (confirmationRevisionStatus != ConfirmationRevisionStatus.Regular)
                            {
                                // The full name keeps the two states in separate production type
                                // groups, and the short name is appended in brackets to the block
                                // title.
                                row.ConfirmationRevisionStatus = confirmationRevisionStatus.DisplayName;
                                row.ConfirmationRevisionStatusShort = confirmationRevisionStatus.DisplayNameShort;
                            }

                            selectionResultHelpers.Add(row);
                        }
                    }
                }

                // Runs after the reader is disposed, still on the open connection, because the
                // parent lookups need readers of their own.
                AddParentSubgroupRows(connection, selectionResultHelpers);
            }

            return selectionResultHelpers;
        }

        /// <summary>
        /// Adds a row without position for every parent subgroup that holds no position itself, up
        /// to the top of each chain, so the subgroup tree of a process is complete.
        /// </summary>
        private static void AddParentSubgroupRows(IDbConnection connection, List<TechnicianDeploymentCustomerExportDatabaseModel> selectionResultHelpers)
        {
            // Caches subgroup lookups across rounds; a null value marks a hashcode that was looked
            // up and not found.
            var loaded = new Dictionary<string, TechnicianDeploymentCustomerExportDatabaseModel>();
            // Keys combine process identifier and subgroup hashcode, e.g. "P1|S1", because each
            // process needs its own row for a parent subgroup it shares with another process.
            var present = new HashSet<string>(selectionResultHelpers.Select(r => r.ProcessIdentifier + "|" + r.SubgroupHashcode));

            // Each round climbs one level, since a parent row added here may itself have a parent
            // that is not present yet.
            while (true)
            {
                // Grouped by process and missing parent, so one parent row is added per process
                // even when several children point to it.
                var missing = selectionResultHelpers
                    .Where(r => !string.IsNullOrEmpty(r.ParentSubgroupHashcode) && !present.Contains(r.ProcessIdentifier + "|" + r.ParentSubgroupHashcode))
                    .GroupBy(r => new { r.ProcessIdentifier, r.ParentSubgroupHashcode })
                    .ToList();
                if (missing.Count == 0)
                {
                    return;
                }

                // Only hashcodes not looked up in earlier rounds are queried, in one query per
                // round.
                var toLoad = missing.Select(g => g.Key.ParentSubgroupHashcode).Distinct().Where(h => !loaded.ContainsKey(h)).ToList();
                if (toLoad.Count > 0)
                {
                    LoadSubgroups(connection, toLoad, loaded);
                }

                foreach (var children in missing)
                {
                    // Every parent hashcode is in loaded by now, either found or stored as null by
                    // LoadSubgroups, so this lookup does not throw.
                    TechnicianDeploymentCustomerExportDatabaseModel parent = loaded[children.Key.ParentSubgroupHashcode];
                    if (parent == null)
                    {
                        // A deleted or unknown parent ends the chain.
                        foreach (var child in children)
                        {
                            // Clearing the link takes these rows out of the next round's missing
                            // set, so the loop ends, and GetParent later treats their subgroups as
                            // roots.
                            child.ParentSubgroupHashcode = null;
                        }
                        continue;
                    }

                    // Customer, process and revision data come from the first child; PositionName
                    // stays null, so AugmentCustomerGroups only creates the subgroup from this row
                    // and adds no amounts.
                    var first = children.First();
                    selectionResultHelpers.Add(new TechnicianDeploymentCustomerExportDatabaseModel
                    {
                        Customer = first.Customer,
                        CustomerNumber = first.CustomerNumber,
                        Commission = first.Commission,
                        ProcessVariation = first.ProcessVariation,
                        ProcessIdentifier = first.ProcessIdentifier,
                        ExternalProjectNumber = first.ExternalProjectNumber,
                        ProductionType = first.ProductionType,
                        ProcessRuntime = first.ProcessRuntime,
                        ConfirmationRevisionStatus = first.ConfirmationRevisionStatus,
                        ConfirmationRevisionStatusShort = first.ConfirmationRevisionStatusShort,
                        SubgroupHashcode = parent.SubgroupHashcode,
                        ParentSubgroupHashcode = parent.ParentSubgroupHashcode,
                        SubgroupName = parent.SubgroupName,
                        SubgroupOrder = parent.SubgroupOrder,
                        SubgroupSummarize = parent.SubgroupSummarize
                    });
                    // Marks the parent as present for this process; if it has a parent of its own,
                    // the next round picks that up.
                    present.Add(first.ProcessIdentifier + "|" + parent.SubgroupHashcode);
                }
            }
        }

        private static void LoadSubgroups(IDbConnection connection, List<string> hashcodes, Dictionary<string, TechnicianDeploymentCustomerExportDatabaseModel> loaded)
        {
            // One named parameter per hashcode, so three hashcodes give "IN( @subgroup0,
            // @subgroup1, @subgroup2 )"; the caller passes at least one, so the list is never
            // empty.
            var parameterNames = hashcodes.Select((h, i) => "@subgroup" + i).ToList();
            // Deleted subgroups are not returned, so they are stored as missing below and end
            // their chain.
            string query = string.Format(
                "SELECT `Hashcode`, `ParentPositionSubGroupHashcode`, `Name`, `Order`, `SummarizeInDeploymentCustomerExport` FROM positionsubgroups WHERE Deleted = 0 AND Hashcode IN( {0} );",
                string.Join(", ", parameterNames));

            using (IDbCommand cmd = DataCollection.CurrentInstance.Client.CreateCommand(query, connection))
            {
                for (int i = 0; i < hashcodes.Count; i++)
                {
                    cmd.Parameters.Add(DataCollection.CurrentInstance.Client.CreateParameter(parameterNames[i], hashcodes[i]));
                }

                using (IDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var subgroup = new TechnicianDeploymentCustomerExportDatabaseModel();
                        subgroup.SubgroupHashcode = ReaderConversion.ToString(reader, "Hashcode");
                        subgroup.ParentSubgroupHashcode = ReaderConversion.ToString(reader, "ParentPositionSubGroupHashcode");
                        subgroup.SubgroupName = ReaderConversion.ToString(reader, "Name");
                        subgroup.SubgroupOrder = ReaderConversion.ToInt32(reader, "Order");
                        subgroup.SubgroupSummarize = ReaderConversion.ToBool(reader, "SummarizeInDeploymentCustomerExport");
                        // Keyed by its own hashcode, which is the parent code the caller looks up.
                        loaded[subgroup.SubgroupHashcode] = subgroup;
                    }
                }
            }

            // Hashcodes not found are remembered as missing so they are not asked for again.
            foreach (string hashcode in hashcodes.Where(h => !loaded.ContainsKey(h)))
            {
                loaded[hashcode] = null;
            }
        }

        /// <summary>
        /// One date for a single day, otherwise "from - to", e.g. "05.03.2024 - 07.03.2024".
        /// </summary>
        private static string GetPeriod(DateTime first, DateTime last)
        {
            // Only the date parts are compared; times of day are ignored.
            if (first.Date == last.Date)
            {
                return first.ToString("dd.MM.yyyy");
            }
            return string.Format("{0} - {1}", first.ToString("dd.MM.yyyy"), last.ToString("dd.MM.yyyy"));
        }

        private static void Export(string filePath, DateTime start, DateTime end, TechnicianDeploymentCustomerGroup technicianCustomerGroup, bool comparison)
        {
            // One package per customer; the deployment sheet is added first, so any comparison
            // sheet follows it.
            ExcelPackage excelPackage = new ExcelPackage();
            ExcelWorksheet worksheet = excelPackage.Workbook.Worksheets.Add("Stundenverteilung");

            // Each writer gets the last row used and returns the last row it wrote, so the table
            // starts below the header at row 9.
            int rowCounter = CreateHeader(worksheet, start, end, technicianCustomerGroup);
            rowCounter = CreateDeployments(worksheet, rowCounter, technicianCustomerGroup);
            rowCounter = CreateExportedAtDateTimeFooter(worksheet, rowCounter);

            // Passing false gives column B a fixed width instead of fitting it to the indented
            // names.
            FitColumns(worksheet, false);
            SetPrinterSettings(worksheet);

            // With two revision states compared, every customer file gets the comparison sheet.
            if (comparison && technicianCustomerGroup.TechnicianDeploymentComparisonSummary != null)
            {
                TechnicianDeploymentCustomerExportSummaryController.CreateComparisonSummary(technicianCustomerGroup, excelPackage, start, end);
            }

            // Falls back to the customer number when the name is empty; if both are empty the file
            // name is only the timestamp.
            string customer = string.IsNullOrEmpty(technicianCustomerGroup.Customer) ? technicianCustomerGroup.CustomerNumber : technicianCustomerGroup.Customer;

            // The current time in yyyyMMddHHmm leads the name, so files of later exports sort
            // after earlier ones.
            string fileName = string.Format("{0} {1}", DateTime.Now.ToString("yyyyMMddHHmm"), customer);
            // The name is cleaned for Windows before ".xlsx" is added and it is joined to the
            // target folder.
            FileInfo file = new FileInfo(Path.Combine(filePath, string.Format("{0}.xlsx", ExportFileController.ClearFileNameForWindowsWithoutExtension(fileName))));

            excelPackage.SaveAs(file);
        }

        /// <summary>
        /// Teil 0: Der Headerteil. Rows: 2 title, 3 subtitle, 5 start, 6 end, 8 customer, 9 customer
        /// number; returns 9.
        /// </summary>
        private static int CreateHeader(ExcelWorksheet worksheet, DateTime start, DateTime end, TechnicianDeploymentCustomerGroup technicianCustomerGroup)
        {
            // Row 1 stays empty.
            int rowCounter = 2;

            worksheet.Cells[GetCell("B", rowCounter)].Value = DataCollection.CurrentInstance.GetTranslation("ContentDeploymentOverviewCrew");
            worksheet.Cells[GetCell("B", rowCounter)].Style.Font.Bold = true;
            worksheet.Cells[GetCell("B", rowCounter)].Style.Font.Size = 18;

            rowCounter++;
            worksheet.Cells[GetCell("B", rowCounter)].Value = DataCollection.CurrentInstance.GetTranslation("ContentMessageGroupedByCustomer");
            worksheet.Cells[GetCell("B", rowCounter)].Style.Font.Bold = true;

            rowCounter += 2;
            worksheet.Cells[GetCell("B", rowCounter)].Value = DataCollection.CurrentInstance.GetTranslation("ContentMessageTimespanStart");
            worksheet.Cells[GetCell("B", rowCounter)].Style.Font.Bold = true;
            worksheet.Cells[GetCell("C", rowCounter)].Value = start.ToString("dd.MM.yyyy");

            rowCounter++;
            worksheet.Cells[GetCell("B", rowCounter)].Value = DataCollection.CurrentInstance.GetTranslation("ContentMessageTimespanEnd");
            worksheet.Cells[GetCell("B", rowCounter)].Style.Font.Bold = true;
            worksheet.Cells[GetCell("C", rowCounter)].Value = end.ToString("dd.MM.yyyy");

            rowCounter += 2;
            worksheet.Cells[GetCell("B", rowCounter)].Value = DataCollection.CurrentInstance.GetTranslation("ContentMessageCustomer");
            worksheet.Cells[GetCell("B", rowCounter)].Style.Font.Bold = true;
            worksheet.Cells[GetCell("C", rowCounter)].Value = technicianCustomerGroup.Customer;

            rowCounter++;
            worksheet.Cells[GetCell("B", rowCounter)].Value = DataCollection.CurrentInstance.GetTranslation("ContentMessageIdentifier");
            worksheet.Cells[GetCell("B", rowCounter)].Style.Font.Bold = true;
            worksheet.Cells[GetCell("C", rowCounter)].Value = technicianCustomerGroup.CustomerNumber;

            // Returns the customer number row, 9, for the next step to continue from.
            return rowCounter;
        }

        /// <summary>
        /// Teil 1: Je Produktionsart ein grauer Block, darunter die Vorgänge mit ihren Untergruppen
        /// (als Baum, nach Reihenfolge) und deren Funktionen; am Ende die Kundensumme. Columns: B
        /// name, C process number, D external project number, E period, F hours, G net, H gross.
        /// </summary>
        private static int CreateDeployments(ExcelWorksheet worksheet, int rowCounter, TechnicianDeploymentCustomerGroup technicianCustomerGroup)
        {
            // With the header ending at row 9 the column titles go to row 11, and the border under
            // row 10 forms a line above them.
            rowCounter += 2;
            CreateRange(worksheet, rowCounter - 1);
            worksheet.Cells[GetFullRow(rowCounter)].Style.Font.Bold = true;
            worksheet.Cells[GetFullRow(rowCounter)].Style.Fill.PatternType = ExcelFillStyle.Solid;
            worksheet.Cells[GetFullRow(rowCounter)].Style.Fill.BackgroundColor.SetColor(Color.LightGray);
            worksheet.Cells[GetCell("B", rowCounter)].Value = DataCollection.CurrentInstance.GetTranslation("ContentMessageCommission");
            worksheet.Cells[GetCell("C", rowCounter)].Value = DataCollection.CurrentInstance.GetTranslation("ContentMessageProcessNumber");
            worksheet.Cells[GetCell("D", rowCounter)].Value = DataCollection.CurrentInstance.GetTranslation("ContentMessageExternalProjectNumber");
            worksheet.Cells[GetCell("E", rowCounter)].Value = DataCollection.CurrentInstance.GetTranslation("ContentMessageWorkingDay");
            worksheet.Cells[GetCell("F", rowCounter)].Value = DataCollection.CurrentInstance.GetTranslation("ContentMessageHours");
            worksheet.Cells[GetCell("G", rowCounter)].Value = DataCollection.CurrentInstance.GetTranslation("ContentMessageTotalNet");
            worksheet.Cells[GetCell("H", rowCounter)].Value = DataCollection.CurrentInstance.GetTranslation("ContentMessageTotalGross");
            CreateRange(worksheet, rowCounter);

            foreach (TechnicianDeploymentCustomerProductionTypeGroup productionTypeGroup in technicianCustomerGroup.TechnicianDeploymentCustomerProductionTypeGroups)
            {
                // Each production type block starts after one empty row.
                rowCounter += 2;
                worksheet.Cells[GetFullRow(rowCounter)].Style.Font.Bold = true;
                worksheet.Cells[GetFullRow(rowCounter)].Style.Fill.PatternType = ExcelFillStyle.Solid;
                worksheet.Cells[GetFullRow(rowCounter)].Style.Fill.BackgroundColor.SetColor(Color.LightGray);
                // In a comparison the short revision name follows in brackets, so both states of a
                // type can be told apart.
                worksheet.Cells[GetCell("B", rowCounter)].Value = string.IsNullOrEmpty(productionTypeGroup.ConfirmationRevisionStatusShort)
                    ? productionTypeGroup.ProductionType
                    : string.Format("{0} ({1})", productionTypeGroup.ProductionType, productionTypeGroup.ConfirmationRevisionStatusShort);
                WriteTotals(worksheet, rowCounter, productionTypeGroup.TotalNetSummed, productionTypeGroup.TotalGrossSummed);
                CreateRange(worksheet, rowCounter);

                foreach (TechnicianDeploymentCustomerProcess process in productionTypeGroup.TechnicianDeploymentCustomerProcessGroup.TechnicianDeploymentCustomerProcesses)
                {
                    // Process rows follow their block title without a gap.
                    rowCounter++;
                    worksheet.Cells[GetFullRow(rowCounter)].Style.Font.Bold = true;
                    worksheet.Cells[GetCell("B", rowCounter)].Value = process.ProcessName;
                    worksheet.Cells[GetCell("C", rowCounter)].Value = process.ProcessIdentifier;
                    worksheet.Cells[GetCell("D", rowCounter)].Value = process.ProcessExternalProjectNumber;
                    worksheet.Cells[GetCell("E", rowCounter)].Value = process.ProcessPeriod;
                    WriteTotals(worksheet, rowCounter, process.TotalNetSummed, process.TotalGrossSummed);

                    // Folded subgroups are still in the list, so their children stay in tree order
                    // and depths are counted through them.
                    foreach (TechnicianDeploymentCustomerSubgroup subgroup in GetSubgroupsInTreeOrder(process.TechnicianDeploymentCustomerSubgroups))
                    {
                        // Summarized subgroups are shown through their parent.
                        if (subgroup.SummarizedUp)
                        {
                            continue;
                        }

                        // Two spaces per level plus one: a root gets 2 spaces, its child 4, and
                        // function lines get 2 more than their subgroup.
                        string indent = new string(' ', 2 * (GetDepth(process.TechnicianDeploymentCustomerSubgroups, subgroup) + 1));

                        // Positions without a subgroup are listed directly under the process.
                        if (subgroup.Hashcode != null)
                        {
                            rowCounter++;
                            worksheet.Cells[GetCell("B", rowCounter)].Value = indent + subgroup.Name;
                            worksheet.Cells[GetCell("B", rowCounter)].Style.Font.Italic = true;
                            // Subgroup lines show amounts only.
                            WriteTotals(worksheet, rowCounter, subgroup.TotalNetSummed, subgroup.TotalGrossSummed);
                        }

                        foreach (TechnicianDeploymentCustomerSubgroupFunction function in subgroup.TechnicianDeploymentCustomerSubgroupFunctions)
                        {
                            rowCounter++;
                            worksheet.Cells[GetCell("B", rowCounter)].Value = indent + "  " + function.Name;
                            // Hours are shown only on function lines, not on subgroup, process or
                            // block lines.
                            worksheet.Cells[GetCell("F", rowCounter)].Value = function.TotalHours;
                            worksheet.Cells[GetCell("F", rowCounter)].Style.Numberformat.Format = NUMBER_FORMAT;
                            WriteTotals(worksheet, rowCounter, function.TotalNetSummed, function.TotalGrossSummed);
                        }
                    }
                }
            }

            // The customer total sits two rows below the last line, with borders above and below
            // it.
            rowCounter += 2;
            CreateRange(worksheet, rowCounter - 1);
            worksheet.Cells[GetCell("B", rowCounter)].Value = DataCollection.CurrentInstance.GetTranslation("ContentMessageTotal");
            worksheet.Cells[GetFullRow(rowCounter)].Style.Font.Bold = true;
            WriteTotals(worksheet, rowCounter, technicianCustomerGroup.TotalNetSummed, technicianCustomerGroup.TotalGrossSummed);
            CreateRange(worksheet, rowCounter);

            // Returns the total row so the footer can follow below it.
            return rowCounter;
        }

        /// <summary>
        /// Roots first (subgroups without a parent in the list), each followed by its children,
        /// siblings by Order.
        /// </summary>
        private static List<TechnicianDeploymentCustomerSubgroup> GetSubgroupsInTreeOrder(List<TechnicianDeploymentCustomerSubgroup> subgroups)
        {
            var result = new List<TechnicianDeploymentCustomerSubgroup>();
            // Roots are subgroups for which GetParent finds nothing, including those whose parent
            // is not in this process.
            foreach (var root in subgroups.Where(s => GetParent(subgroups, s) == null).OrderBy(s => s.Order))
            {
                AddWithChildren(subgroups, root, result);
            }
            // Subgroups whose parents form a circle have no root; they follow at the end.
            foreach (var rest in subgroups.OrderBy(s => s.Order))
            {
                // Subgroups already placed are skipped by AddWithChildren, so this only appends
                // those that no root reached.
                AddWithChildren(subgroups, rest, result);
            }
            return result;
        }

        private static void AddWithChildren(List<TechnicianDeploymentCustomerSubgroup> subgroups, TechnicianDeploymentCustomerSubgroup subgroup, List<TechnicianDeploymentCustomerSubgroup> result)
        {
            // This guard keeps each subgroup once and stops the recursion when parents form a
            // circle.
            if (result.Contains(subgroup))
            {
                return;
            }
            result.Add(subgroup);
            // Children are found through GetParent and sorted by Order, so siblings follow Order
            // under each parent.
            foreach (var child in subgroups.Where(s => GetParent(subgroups, s) == subgroup).OrderBy(s => s.Order))
            {
                AddWithChildren(subgroups, child, result);
            }
        }

        private static void WriteTotals(ExcelWorksheet worksheet, int rowCounter, decimal totalNet, decimal totalGross)
        {
            // The same two columns and number format serve every level of the table.
            worksheet.Cells[GetCell("G", rowCounter)].Value = totalNet;
            worksheet.Cells[GetCell("G", rowCounter)].Style.Numberformat.Format = NUMBER_FORMAT;
            worksheet.Cells[GetCell("H", rowCounter)].Value = totalGross;
            worksheet.Cells[GetCell("H", rowCounter)].Style.Numberformat.Format = NUMBER_FORMAT;
        }

        /// <summary>
        /// Writes "exported at" with the current time two rows below the given row and returns
        /// that row.
        /// </summary>
        public static int CreateExportedAtDateTimeFooter(ExcelWorksheet worksheet, int rowCounter)
        {
            rowCounter += 2;
            // Uses the local clock, formatted to the minute.
            worksheet.Cells[GetCell("B", rowCounter)].Value = string.Format("{0} {1}", DataCollection.CurrentInstance.GetTranslation("ContentMessageExportStatusFrom"), DateTime.Now.ToString("dd.MM.yyyy HH:mm"));
            return rowCounter;
        }

        /// <summary>
        /// Only a thin black bottom border is drawn, across B to H.
        /// </summary>
        private static ExcelRange CreateRange(ExcelWorksheet worksheet, int row)
        {
            // Called on the row above a title to draw a line over it, and on the title row for the
            // line under it.
            var range = worksheet.Cells[GetFullRow(row)];
            range.Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
            range.Style.Border.Bottom.Color.SetColor(Color.Black);
            return range;
        }

        private static string GetFullRow(int rowCounter)
        {
            // E.g. 11 gives "B11:H11".
            return string.Format("B{0}:H{0}", rowCounter);
        }

        public static string GetCell(string column, int rowCounter)
        {
            // E.g. "B" and 2 give "B2".
            return string.Format("{0}{1}", column, rowCounter);
        }

        /// <summary>
        /// Column A stays a narrow margin. Column B holds the long titles: with autofitColumnB it
        /// is fitted to its content, otherwise it gets a fixed width. C to H are fitted after all
        /// rows are written.
        /// </summary>
        public static void FitColumns(ExcelWorksheet worksheet, bool autofitColumnB)
        {
            worksheet.Column(1).Width = 2.40;
            if (autofitColumnB)
            {
                // AutoFit measures the content present at this moment, so it must run after all
                // rows are written.
                worksheet.Cells["B:B"].AutoFitColumns();
            }
            else
            {
                worksheet.Column(2).Width = 45.00;
            }
            // C to H are fitted to whatever the sheet holds now.
            worksheet.Cells["C:C"].AutoFitColumns();
            worksheet.Cells["D:D"].AutoFitColumns();
            worksheet.Cells["E:E"].AutoFitColumns();
            worksheet.Cells["F:F"].AutoFitColumns();
            worksheet.Cells["G:G"].AutoFitColumns();
            worksheet.Cells["H:H"].AutoFitColumns();
        }

        public static void SetPrinterSettings(ExcelWorksheet worksheet)
        {
            // The footer text comes from the translations and is placed on the right of odd pages.
            worksheet.HeaderFooter.OddFooter.RightAlignedText = DataCollection.CurrentInstance.GetTranslation("ContentMessageFooterPages");
            worksheet.PrinterSettings.Orientation = eOrientation.Landscape;
            worksheet.PrinterSettings.LeftMargin = 0.25M;
            worksheet.PrinterSettings.RightMargin = 0.25M;
            worksheet.PrinterSettings.TopMargin = 0.25M;
            worksheet.PrinterSettings.BottomMargin = 0.25M;
            // One page wide, as many pages down as needed.
            worksheet.PrinterSettings.FitToHeight = 0;
            worksheet.PrinterSettings.FitToWidth = 1;
            // FitToPage must be on for the FitToWidth and FitToHeight values above to take effect.
            worksheet.PrinterSettings.FitToPage = true;
            worksheet.PrinterSettings.PaperSize = ePaperSize.A4;
        }
    }
}
