/*
 * Rebuilds the grid column list stored at the configuration path `name` by merging the stored
 * columns with defaults from a private static method named "Get" plus `name`, then adds
 * translations. A missing list is first created and stored, so the merged result is always written
 * back into the configuration's own list.
 */
using IxriNo.Core.Models;
using IxriNo.Core.Storing.Controller;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace IxriNo.DataWarehouse.Models.Config
{
    public partial class ConfigurationHandler
    {

        private static void GenerateColumns(Configuration configuration, String name)
        {
            // These defaults apply only when `configuration.DateFormat` is null; the number format
            // is always N2.
            String dateTimeFormat = "yyyy-MM-dd HH:mm";
            String shortDateFormat = "yyyy-MM-dd";
            String numberFormat = "N2";
            if (configuration.DateFormat != null)
            {
                dateTimeFormat = configuration.DateFormat.DateFormat;
                shortDateFormat = configuration.DateFormat.ShortDateFormat;
            }

            var storedColumns = (List<GridColumnRepresentative>)configuration.GetPropertyByPath(name);

            if (storedColumns == null)
            {
                storedColumns = new List<GridColumnRepresentative>();
                // The new list is stored before merging so the in-place refill below reaches the
                // configuration.
                configuration.SetPropertyByPath(name, storedColumns);
            }
            // For example, `name` "X" calls `GetX(shortDateFormat, dateTimeFormat, numberFormat)`;
            // with no such method, `GetMethod` returns null and `Invoke` throws.
            var defaultColumns = (List<GridColumnRepresentative>)typeof(ConfigurationHandler).GetMethod("Get" + name, BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { shortDateFormat, dateTimeFormat, numberFormat });

            var mergedColumns = GridColumnRepresentative.AugmentColumnChanges(storedColumns, defaultColumns).ToList();
            // The merge is materialised with ToList before clearing, so storedColumns is never cleared while
            // still being enumerated.
            storedColumns.Clear();
            // Refilling rather than replacing the list keeps the object the configuration already
            // references.
            storedColumns.AddRange(mergedColumns);

            AugmentColumnRepresenativesWithTranslation(configuration, storedColumns);
        }
    }
}
