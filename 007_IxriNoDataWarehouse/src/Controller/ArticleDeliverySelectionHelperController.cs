/*
 * Builds the list of serials from an ArticleSummary that can be offered for a target position. A
 * serial is listed only when SerialDeliveryController allows it to be billed, for Invoice
 * processes, or delivered, for anything else including a null Process. The position must also be
 * allowed to hold it. Serials the position already contains come back both selected and
 * preselected.
 */
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller
{
    public static class ArticleDeliverySelectionHelperController
    {

        public static List<SelectionHelper<Serial>> CreateSerialSelectorsForTargetPosition(DataCollection dataCollection, Position targetPosition, ArticleSummary summary)
        {

            List<SelectionHelper<Serial>> result = new List<SelectionHelper<Serial>>();

            foreach(Serial serial in summary.Serials)
            {

                bool serialAllowedForSelection = false;
                
                if(targetPosition.Process != null && targetPosition.Process.ProcessVariation == Models.Enum.ProcessVariation.Invoice)
                {
                    serialAllowedForSelection = SerialDeliveryController.CanBillSerial(dataCollection.Client, serial);
                }
                else
                {
                    serialAllowedForSelection = SerialDeliveryController.CanDeliverSerial(dataCollection.Client, serial);
                }

                // Holding is allowed when the position already contains the serial, when
                // UniqueSellingSerialReservation is off, or when nothing is reserved or offered.
                // For example, with the setting on, a serial with ReservedQuantity 1 is hidden
                // from other positions but stays listed for its own.
                bool positionAllowedToContainSerial = targetPosition.Serials.Contains(serial) || 
                    !dataCollection.IxriNoSettings.UniqueSellingSerialReservation || 
                    (serial.ReservedQuantity == 0 && serial.OfferedQuantity == 0);

                if (serialAllowedForSelection && positionAllowedToContainSerial)
                {
                    SelectionHelper<Serial> helper = new SelectionHelper<Serial>();
                    helper.Content = serial;
                    helper.IsSelected = targetPosition.Serials.Contains(serial);
                    helper.IsPreselected = targetPosition.Serials.Contains(serial);
                    result.Add(helper);
                }

            }

            return result;
        }

    }
}
