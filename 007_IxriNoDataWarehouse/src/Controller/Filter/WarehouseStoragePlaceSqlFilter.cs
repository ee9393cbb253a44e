/*
 * Finds storage places by combining up to three optional criteria in one query: text in
 * StoragePlace, an owning warehouse, and a parent storage place. The database is skipped only when
 * all three are absent, and then every place comes back from GetOrderedWarehouseStoragePlaces. The
 * query returns hashcodes, and matches are taken from that same ordered list, so filtered and
 * unfiltered results share one order.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxriNo.DataWarehouse.Controller.Filter
{
    public class WarehouseStoragePlaceSqlFilter
    {

        public static System.Collections.Generic.List<IxriNo.DataWarehouse.Models.Storable.WarehouseStoragePlace> Filter(DataCollection dataCollection, string text, Warehouse warehouse, WarehouseStoragePlace parentWarehouseStoragePlace)
        {
            if (string.IsNullOrEmpty(text) && warehouse == null && parentWarehouseStoragePlace == null)
            {
                // Returns a new list of all places in the order GetOrderedWarehouseStoragePlaces
                // gives.
                return dataCollection.GetOrderedWarehouseStoragePlaces().ToList();
            }

            // The queued delegate fills this list, and it is read right after QueueDbCommand
            // returns, so the command must have run by then.
            System.Collections.Generic.List<string> hashcodesResult = new System.Collections.Generic.List<string>();

            dataCollection.Client.QueueDbCommand("", delegate (System.Data.IDbCommand command)
            {
                System.Text.StringBuilder commandString = new System.Text.StringBuilder();
                commandString.AppendLine("SELECT Hashcode");
                commandString.AppendLine("FROM warehousestorageplace");
                commandString.AppendLine("WHERE Deleted = 0");

                // Filterkriterien nach und nach hinzufügen
                if (!string.IsNullOrEmpty(text))
                {
                    commandString.Append(" AND StoragePlace LIKE @storagePlace");
                    // Matching is on the StoragePlace column, not a name, e.g. "A1" becomes "%A1%"
                    // and matches "HA1-03".
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@storagePlace", "%" + text + "%"));
                }
                // A warehouse with an empty hashcode adds no condition. Because such a warehouse
                // still bypasses the early return, every non-deleted place is returned.
                if (warehouse != null && !string.IsNullOrEmpty(warehouse.Hashcode))
                {
                    commandString.Append(" AND WarehouseHashcode = @warehouseHashcode");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@warehouseHashcode", warehouse.Hashcode));
                }
                if (parentWarehouseStoragePlace != null && !string.IsNullOrEmpty(parentWarehouseStoragePlace.Hashcode))
                {
                    // Only direct children of the given place match; places further down the tree
                    // are not included.
                    commandString.Append(" AND ParentWarehouseStoragePlaceHashcode = @parentWarehouseStoragePlaceHashcode");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@parentWarehouseStoragePlaceHashcode", parentWarehouseStoragePlace.Hashcode));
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
            // Matches are chosen by filtering the ordered list on hashcode rather than through an
            // indexer, which keeps the order of GetOrderedWarehouseStoragePlaces.
            return dataCollection.GetOrderedWarehouseStoragePlaces().Where(a => hashcodesResult.Contains(a.Hashcode)).ToList();

        }

    }
}
