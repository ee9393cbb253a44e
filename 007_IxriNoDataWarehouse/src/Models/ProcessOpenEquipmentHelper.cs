/*
 * One exportable row of the open equipment list, whose quantities arrive as preformatted strings;
 * GetProperty maps six column keys to the matching fields, and the export title comes from the
 * OpenEquipment translation.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;

using System;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Models
{
    public class ProcessOpenEquipmentHelper : IExportable
    {
        public string Pos { get; set; }
        public string Name { get; set; }
        public string DeliveryProcessIdentifier { get; set; }
        public string RetrievedQuantity { get; set; }
        public string OpenQuantity { get; set; }
        public string DeliveredQuantity { get; set; }
        public Position Position { get; set; }
        public Trade Trade { get; set; }
        public string ExportName
        {
            get { return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("OpenEquipment"); }
        }

        public object GetProperty(string key)
        {
            object result = null;
            try
            {
                // Position and Trade are not reachable through any key. Matching is
                // culture-sensitive and case-sensitive.
                if (string.Compare(key, "Pos") == 0)
                {
                    result = Pos;
                }
                else if (string.Compare(key, "Name") == 0)
                {
                    result = Name;
                }
                else if (string.Compare(key, "DeliveryProcessIdentifier") == 0)
                {
                    result = DeliveryProcessIdentifier;
                }
                else if (string.Compare(key, "RetrievedQuantity") == 0)
                {
                    result = RetrievedQuantity;
                }
                else if (string.Compare(key, "OpenQuantity") == 0)
                {
                    result = OpenQuantity;
                }
                else if (string.Compare(key, "DeliveredQuantity") == 0)
                {
                    result = DeliveredQuantity;
                }

                // Unknown keys and unset fields return an empty string, never null.
                if (result == null)
                {
                    return string.Empty;
                }
            }
            catch (Exception ex)
            {
                // Logs the exception with the requested key to the configured log path and
                // rethrows it with its original stack trace.
                new ExceptionLog(ex.ToString() + " " + key, DataCollection.CurrentInstance.Configuration.LogPath, this);
                throw;
            }

            return result;
        }

        public string GetUniqueListStringProperty(string key, List<IExportable> exportables)
        {
            throw new NotImplementedException();
        }
    }
}
