/*
 * Fills ArticleDeliveryStatusHelper objects, which describe an article on a position, from a
 * Position and an ArticleSummary. It also picks where received stock should go and totals movement
 * quantities over a list of related helpers. The two data setters only copy references and values
 * onto the helper. The storage-place setter falls back to ArticleDeliveryController when the
 * position names no target place. CalculateStatusQuantities reads DeliveredQuantity and
 * BilledQuantity from the other helpers and overwrites the four total fields of the given one, so
 * those helpers must already carry their own quantities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse.Models.Storable;
using CyraRex.DataWarehouse;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Core.Storing;
using IxriNo.DataWarehouse.Controller;

namespace IxriNo.DataWarehouse.Controller
{
    public static class ArticleDeliveryStatusHelperController
    {
        /// <summary>
        /// DisposedQuantity becomes the number of articles already attached to the position, and
        /// WantedQuantity becomes its charged amount; neither is recalculated here.
        /// </summary>
        public static void SetADSHDataFromPosition(ArticleDeliveryStatusHelper adsh, Position targetPosition)
        {
            adsh.Position = targetPosition;
            adsh.ProcessHashcode = targetPosition.ProcessHashcode;
            adsh.InternalNote = targetPosition.InternalNote;
            adsh.DisposedQuantity = targetPosition.Articles.Count;
            adsh.WantedQuantity = targetPosition.ChargedAmount;
        }

        public static void SetADSHDataFromSummary(ArticleDeliveryStatusHelper adsh, ArticleSummary summary)
        {
            adsh.Summary = summary;
            adsh.Barcode = summary.Barcode;
            adsh.Name = summary.Name;
        }

        /// <summary>
        /// The position's own target place wins. Only when it is null does the lookup run, with no
        /// explicit place and the helper as it stands; in the factory that is after quantities and
        /// storage-place articles are filled.
        /// </summary>
        public static void SetADSHTargetWarehouseStoragePlace(DataCollection dataCollection, Position targetPosition, ArticleDeliveryStatusHelper status)
        {
            status.TargetWarehouseStoragePlace = targetPosition.TargetWarehouseStoragePlace;
            if (status.TargetWarehouseStoragePlace == null)
            {
                status.TargetWarehouseStoragePlace = ArticleDeliveryController.GetBestMatchingWarehouseStoragePlaceForReceiptReturn(dataCollection, null, status);
            }
        }

        /// <summary>
        /// Splits signed movements into four non-negative totals: positive DeliveredQuantity values
        /// sum to delivered, negative ones are negated into retrieved, and BilledQuantity splits
        /// the same way into billed and credited. Example: helpers with delivered 4, 2 and -1 give
        /// delivered 6 and retrieved 1.
        /// </summary>
        public static void CalculateStatusQuantities(ArticleDeliveryStatusHelper status, List<ArticleDeliveryStatusHelper> filteredHelper, string currentGroupKey = null)
        {
            bool groupMode = true;
            // Grouping by root confirmation position only happens when the helper and every listed
            // helper have a root hashcode. A single listed helper without one makes all four
            // totals run over the whole list. With an empty list, Any is false and only the
            // helper's own hashcode decides.
            if (String.IsNullOrEmpty(status.RootPositionHashcode) || filteredHelper.Any(h => String.IsNullOrEmpty(h.RootPositionHashcode)))
            {
                groupMode = false;
            }
            
            if (groupMode)
            {
                // currentGroupKey narrows only the delivered total, to helpers whose
                // PositionHashcode matches it; retrieved, billed and credited below ignore it.
                if (currentGroupKey == null)
                {
                    status.DeliveredQuantity =
                        filteredHelper
                            .Where(h => h.RootPositionHashcode == status.RootPositionHashcode && h.DeliveredQuantity > 0)
                            .Sum(h => h.DeliveredQuantity);
                }
                else
                {
                    status.DeliveredQuantity =
                        filteredHelper
                            .Where(h => h.RootPositionHashcode == status.RootPositionHashcode && h.PositionHashcode == currentGroupKey && h.DeliveredQuantity > 0)
                            .Sum(h => h.DeliveredQuantity);
                }
            
                // Multiplying by -1 turns the negative sum into a positive count; with no negative
                // entries, Sum returns 0.
                status.RetrievedQuantity =
                    filteredHelper
                        .Where(h => h.RootPositionHashcode == status.RootPositionHashcode && h.DeliveredQuantity < 0)
                        .Sum(h => h.DeliveredQuantity) * -1;
                status.BilledQuantity =
                    filteredHelper
                        .Where(h => h.RootPositionHashcode == status.RootPositionHashcode && h.BilledQuantity > 0)
                        .Sum(h => h.BilledQuantity);
                status.CreditedQuantity =
                    filteredHelper
                        .Where(h => h.RootPositionHashcode == status.RootPositionHashcode && h.BilledQuantity < 0)
                        .Sum(h => h.BilledQuantity) * -1;
            }
            else
            {
                if (currentGroupKey == null)
                {
                    status.DeliveredQuantity =
                        filteredHelper
                            .Where(h => h.DeliveredQuantity > 0)
                            .Sum(h => h.DeliveredQuantity);
                }
                else
                {
                    status.DeliveredQuantity =
                        filteredHelper
                            .Where(h => h.PositionHashcode == currentGroupKey && h.DeliveredQuantity > 0)
                            .Sum(h => h.DeliveredQuantity);
                }

                status.RetrievedQuantity = filteredHelper.Where(h => h.DeliveredQuantity < 0).Sum(h => h.DeliveredQuantity) * -1;
                status.BilledQuantity = filteredHelper.Where(h => h.BilledQuantity > 0).Sum(h => h.BilledQuantity);
                status.CreditedQuantity = filteredHelper.Where(h => h.BilledQuantity < 0).Sum(h => h.BilledQuantity) * -1;
            }
        }
    }
}
