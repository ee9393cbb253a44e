/*
 * Decides which ProcessVariation values belong to each ProcessType. GetAllVariationsForType gives
 * the wider set, mostly by taking every variation that TranslatableEnumController.GetObjects finds
 * and removing some of them, while GetVariationsForType returns short fixed lists. Both methods
 * always return a new list, which is empty for LetterProcess and for any type that no branch
 * names.
 */
using System.Collections.Generic;
using System.Linq;
using IxriNo.Core.Models.Enum;
namespace IxriNo.Core.Models.Controller
{
  public static class ProcessVariationController
    {
        /// <summary>
        /// The filtering branches pick up new ProcessVariation fields automatically. The Purchase
        /// and Charter branches list their entries by hand and do not.
        /// </summary>
        public static List<ProcessVariation> GetAllVariationsForType(ProcessType type)
        {
            List<ProcessVariation> result = new List<ProcessVariation>();
            List<ProcessVariation> allVariations = TranslatableEnumController.GetObjects<ProcessVariation>();

            if (type == ProcessType.RentalProcess || type == ProcessType.InstallationProcess || type == ProcessType.ManufacturingProcess)
            {
                // AddRange copies references into result, so the removals below never change
                // allVariations. List.Remove drops the first equal entry and does nothing if none
                // is found.
                result.AddRange(allVariations);
                result.Remove(ProcessVariation.Inquiry);
                result.Remove(ProcessVariation.Order);
                result.Remove(ProcessVariation.ReturnDelivery);
                result.Remove(ProcessVariation.Letter);
                result.Remove(ProcessVariation.IncomingInvoice);
                result.Remove(ProcessVariation.IncomingCreditNote);
                result.Remove(ProcessVariation.CancelledIncomingInvoice);
                result.Remove(ProcessVariation.CancelledIncomingCreditNote);
            }
            else if (type == ProcessType.SellingProcess)
            {
                // Selling repeats the eight removals of the branch above as a separate copy, so
                // editing one list leaves the other as it was.
                result.AddRange(allVariations);
                result.Remove(ProcessVariation.Inquiry);
                result.Remove(ProcessVariation.Order);
                result.Remove(ProcessVariation.ReturnDelivery);
                result.Remove(ProcessVariation.Letter);
                result.Remove(ProcessVariation.IncomingInvoice);
                result.Remove(ProcessVariation.IncomingCreditNote);
                result.Remove(ProcessVariation.CancelledIncomingInvoice);
                result.Remove(ProcessVariation.CancelledIncomingCreditNote);
            }
            else if (type == ProcessType.PurchaseProcess)
            {
                // Purchase starts from the empty list and gets these six entries in this order,
                // whatever else ProcessVariation defines.
                result.Add(ProcessVariation.Inquiry);
                result.Add(ProcessVariation.Order);
                result.Add(ProcessVariation.ReceiptNote);
                result.Add(ProcessVariation.ReturnDelivery);
                result.Add(ProcessVariation.IncomingInvoice);
                result.Add(ProcessVariation.IncomingCreditNote);
                result.Remove(ProcessVariation.CancelledIncomingInvoice);
                result.Remove(ProcessVariation.CancelledIncomingCreditNote);
            }
            else if (type == ProcessType.CharterProcess)
            {
                // Charter gets the same six entries as Purchase, in the same order.
                result.Add(ProcessVariation.Inquiry);
                result.Add(ProcessVariation.Order);
                result.Add(ProcessVariation.ReceiptNote);
                result.Add(ProcessVariation.ReturnDelivery);
                result.Add(ProcessVariation.IncomingInvoice);
                result.Add(ProcessVariation.IncomingCreditNote);
                result.Remove(ProcessVariation.CancelledIncomingInvoice);
                result.Remove(ProcessVariation.CancelledIncomingCreditNote);
            }
            else if (type == ProcessType.LetterProcess)
            {
            }
            else if (type == ProcessType.ServiceProcess)
            {
                // Service is the only type that receives every variation GetObjects returns,
                // unfiltered.
                result.AddRange(allVariations);
            }
            return result;
        }

      /// <summary>
      /// Returns a narrower subset per type, for example [Offer, Confirmation] for SellingProcess
      /// and [Inquiry, Order] for PurchaseProcess. The list is built fresh on each call, so a
      /// caller's changes do not affect later calls.
      /// </summary>
      public static List<ProcessVariation> GetVariationsForType(ProcessType type)
        {
            List<ProcessVariation> result = new List<ProcessVariation>();
            List<ProcessVariation> allVariations = TranslatableEnumController.GetObjects<ProcessVariation>();

            if (type == ProcessType.RentalProcess || type == ProcessType.InstallationProcess || type == ProcessType.ManufacturingProcess)
            {
                result.Add(ProcessVariation.Offer);
                result.Add(ProcessVariation.Confirmation);
            }
            else if (type == ProcessType.SellingProcess)
            {
                result.Add(ProcessVariation.Offer);
                result.Add(ProcessVariation.Confirmation);
            }
            else if (type == ProcessType.PurchaseProcess)
            {
                result.Add(ProcessVariation.Inquiry);
                result.Add(ProcessVariation.Order);
            }
            else if (type == ProcessType.CharterProcess)
            {
                result.Add(ProcessVariation.Inquiry);
                result.Add(ProcessVariation.Order);
            }
            else if (type == ProcessType.LetterProcess)
            {
            }
            else if (type == ProcessType.ServiceProcess)
            {
                // Service combines both pairs, in the order Offer, Confirmation, Inquiry, Order.
                result.Add(ProcessVariation.Offer);
                result.Add(ProcessVariation.Confirmation);
                result.Add(ProcessVariation.Inquiry);
                result.Add(ProcessVariation.Order);
            }

            return result;
        }
    }
}
