using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Import;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;

namespace CyraRex.Controller
{
    /// <summary>
    /// Books the lines of a third-party scanner file as device movements.
    /// </summary>
    public class DeviceMovementImportHelper
    {
        /// <summary>
        /// Each row is one scanned device: booking date, customer number, serial number or scan
        /// code of the device, and optionally the amount (1 delivered, -1 returned; 1 when empty).
        /// The movements are stored as not plausible, with the scanned line as scanner file
        /// identification, so the plausibility run of the device movement tab books them. Rows
        /// whose date, customer or device is not found are left out and listed afterwards.
        /// </summary>
        public static void ImportThirdPartyScannerData(DataCollection dataCollection, List<DataRow> rows, Window owner)
        {
            List<string> skippedRows = new List<string>();

            foreach (DataRow row in rows)
            {
                List<string> values = row.Content.Select(c => c.Value?.Trim()).ToList();
                DateTime bookingDate;
                int amount = 1;
                if (values.Count < 3
                    || !DateTime.TryParse(values[0], CultureInfo.CurrentCulture, DateTimeStyles.None, out bookingDate)
                    || (values.Count > 3 && !string.IsNullOrEmpty(values[3]) && !int.TryParse(values[3], out amount)))
                {
                    skippedRows.Add(row.RowContent);
                    continue;
                }

                Customer customer = dataCollection.PersonCustomer.FirstOrDefault(c => string.Equals(c.CustomerNumber, values[1], StringComparison.InvariantCultureIgnoreCase));
                ArticleInstance article = dataCollection.ArticleInstances.FirstOrDefault(a => string.Equals(a.SerialNumber, values[2], StringComparison.InvariantCultureIgnoreCase) || a.ScanCodes.Any(sc => string.Equals(sc.Code, values[2], StringComparison.InvariantCultureIgnoreCase)));
                if (customer == null || article == null)
                {
                    skippedRows.Add(row.RowContent);
                    continue;
                }

                DeviceMovement deviceMovement = new DeviceMovement();
                deviceMovement.IsLoaded = true;
                deviceMovement.BookingDate = bookingDate;
                deviceMovement.Person = customer;
                deviceMovement.SetArticle(article, article.Summary);
                deviceMovement.Amount = amount;
                deviceMovement.BookingVariation = BookingVariation.Normal;
                deviceMovement.IsPlausible = false;
                deviceMovement.ScannerFileIdentification = row.RowContent;
                StoringProcessor.HandleStorable(deviceMovement);
                dataCollection.DeviceMovements.AddUnique(deviceMovement);
                HistoryHandlerController.CreateHistoryCreated(dataCollection, HistoryParticipatorType.DeviceMovement, deviceMovement);
            }

            if (skippedRows.Count > 0)
            {
                PopupControls.InformationDialogue(owner, dataCollection.Configuration,
                    dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageImportRowsNotImported") + Environment.NewLine + string.Join(Environment.NewLine, skippedRows),
                    dataCollection.Configuration.TranslationCollection.GetTranslation("DeviceMovement"));
            }
        }
    }
}
