/*
 * Removes imported rows in which every cell value is null or empty, keeping the remaining rows in
 * their order.
 */
using System.Linq;

using IxriNo.DataWarehouse.Models.Import;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Controller.Import
{
    public class BaseTabularFileImporter
    {
        protected List<DataRow> CleanupEmptyRows(List<DataRow> rows)
        {
            return rows.Where(r => r.Content.Any(c => !string.IsNullOrEmpty(c.Value))).ToList();
        }
    }
}
