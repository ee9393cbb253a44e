/*
 * Queries transports by text, transport type, driver licence, warehouse rights and archive state.
 * The query returns hashcodes, which are mapped back to loaded transports. When a working day and
 * an availability status are given, the result is then narrowed in memory. That step compares each
 * transport's article instances with those that DisposalController reports as available on that
 * day. The database is skipped only when every criterion is absent and hideArchived is false.
 */
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Controller.Filter
{
    public class TransportSqlFilter
    {

        public static List<IxriNo.DataWarehouse.Models.Storable.Transport> Filter(DataCollection dataCollection, string text, IxriNo.DataWarehouse.Models.Storable.TransportType transportType, IxriNo.DataWarehouse.Models.Storable.DriverLicence driverLicence, IxriNo.DataWarehouse.Models.Storable.WorkingDay workingDay, AvailableStatus availableStatus, List<Warehouse> warehouses, bool hideArchived = true)
        {
            // With the default hideArchived of true this test fails, so the query runs even when
            // nothing else is set. workingDay and availableStatus are part of the test, although
            // they only take effect after the query.
            if (string.IsNullOrEmpty(text) && transportType == null && driverLicence == null && workingDay == null && availableStatus == null && warehouses == null && hideArchived != true)
            {
                return dataCollection.TransportCollection.ToList();
            }

            // The delegate fills this list, and it is read right after QueueDbCommand returns, so
            // the command must have run by then.
            System.Collections.Generic.List<string> hashcodesResult = new System.Collections.Generic.List<string>();

            dataCollection.Client.QueueDbCommand("", delegate (System.Data.IDbCommand command) {
                System.Text.StringBuilder commandString = new System.Text.StringBuilder();
                commandString.AppendLine("SELECT Hashcode");
                commandString.AppendLine("FROM transports");
                commandString.AppendLine("WHERE Deleted = 0");

                // Filterkriterien nach und nach hinzufügen
                if (!string.IsNullOrEmpty(text))
                {
                    // One wildcard parameter serves both columns, e.g. "12" becomes "%12%" and
                    // matches a Name or a LicenceNumber containing 12.
                    commandString.Append(" AND (Name LIKE @name OR LicenceNumber LIKE @name)");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@name", "%" + text + "%"));
                }
                if (transportType != null)
                {
                    commandString.Append(" AND TypeHash = @transportTypeHashcode");
                    // The transport type is matched through its hashcode in the TypeHash column.
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@transportTypeHashcode", transportType.Hashcode));
                }
                if (driverLicence != null)
                {
                    commandString.Append(" AND SkillsHash = @driverLicenceHashcode");
                    // The licence is matched through its hashcode in the SkillsHash column.
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@driverLicenceHashcode", driverLicence.Hashcode));
                }
                // nur Transporte anzeigen falls der User:
                // - Administrator ist
                // - für alle Lagerplätze des Transports Rechte hat
                // - kein Lagerplatz zugewiesen ist
                if(warehouses != null && warehouses.Count() > 0 && !Controller.UserRightsController.ProoveUserRight(dataCollection.Configuration, dataCollection.CurrentUser.CombinedRightsBitMask, "TRANSPORT", "ADMINISTRATE"))
                {
                    // This block is reached only when warehouses are given and the current user
                    // lacks the TRANSPORT ADMINISTRATE right. Administrators skip it and see
                    // transports of every warehouse.
                    String stringWarehouses = "";
                    int warehouseIndex = 0;
                    warehouses.ForEach(delegate(Warehouse w){
                        // Each warehouse gets its own numbered parameter. For two warehouses the
                        // text becomes "@warehouseHashcode0, @warehouseHashcode1, " before
                        // trimming.
                        string parameterName = "@warehouseHashcode" + warehouseIndex++;
                        stringWarehouses += parameterName + ", ";
                        command.Parameters.Add(dataCollection.Client.CreateParameter(parameterName, w.Hashcode));
                    });
                    // TrimEnd strips the trailing comma and space so the IN list is well formed.
                    // Transports with a NULL WarehouseHashcode remain visible.
                    stringWarehouses = stringWarehouses.TrimEnd(' ', ',');
                    commandString.Append(" AND ( WarehouseHashcode IN(" + stringWarehouses + ") OR WarehouseHashcode IS NULL )");
                }
                if (hideArchived == true)
                {
                    commandString.Append(" AND IsArchived = @isArchived");
                    // false is passed as a parameter, so only transports that are not archived are
                    // returned.
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@isArchived", false));
                }

                command.CommandText = commandString.ToString();

                using (System.Data.IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        hashcodesResult.Add(Core.Storing.Controller.ReaderConversion.ToString(reader, "Hashcode"));
                    };
                };
            });

            // The indexer maps the matched hashcodes to loaded transport objects.
            List<Transport> filteredTransports = dataCollection.TransportCollection[hashcodesResult];

            // zusätzlich nach Verfügbarkeit filtern
            if (workingDay != null && availableStatus != null)
            {
                // This step needs both a working day and a status. Only article instances whose
                // transport hashcode is among the query results are checked.
                var availableArticleInstanceList = dataCollection.ArticleInstances.Where(a => hashcodesResult.Contains(a.Transport?.Hashcode)).ToList();

                // The single working day is wrapped in a list for GetAvailableArticles. The
                // returned items are later compared with these instances by Contains.
                var availableArticles = DisposalController.GetAvailableArticles(dataCollection.Configuration, dataCollection.Client, availableArticleInstanceList, new List<WorkingDay>() { workingDay }, BookedSearchStatus.Both);

                // Any instance not returned as available counts as not available for that day.
                var notAvailableArticles = availableArticleInstanceList.Where(a => !availableArticles.Contains(a)).ToList();

                // create list with Hashcodes of NOT available Transports
                List<String> notAvailableTransportHashcodes = new List<String>();
                // Collects distinct transport hashcodes, so a transport with several unavailable
                // instances is listed only once.
                for (int i = 0; i < notAvailableArticles.Count; i++)
                {
                    if (!notAvailableTransportHashcodes.Contains(notAvailableArticles[i].Transport?.Hashcode))
                    {
                        notAvailableTransportHashcodes.Add(notAvailableArticles[i].Transport?.Hashcode);
                    }
                }

                // AVAILABLE keeps transports with no unavailable instance, including transports
                // that have no article instances at all. NOT_AVAILABLE keeps transports with at
                // least one unavailable instance, and any other Value leaves the query result as
                // it was. For example, a transport with instance x available and instance y not
                // available counts as not available.
                if (availableStatus.Value == "AVAILABLE")
                {
                    filteredTransports = filteredTransports.Where(c=> !(notAvailableTransportHashcodes.Contains(c.Hashcode))).ToList();
                }else if(availableStatus.Value == "NOT_AVAILABLE"){
                    filteredTransports = filteredTransports.Where(c => notAvailableTransportHashcodes.Contains(c.Hashcode)).ToList();
                }


            }

            return filteredTransports;
        }

    }
}
