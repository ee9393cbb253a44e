/*
 * Sets up ProcessReportType, the largest of these registrations. Setup gives the storable
 * controller a delegate that maps a stored number to a collection object, then registers
 * thirty-two report types. The names form groups by prefix, such as Confirmations, OpenClaim,
 * Orders and OpenLiabilities, plus release states, followed by forecast, template, intercompany
 * and export entries.
 */
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class DefaultProcessReportTypeCollection : StaticTranslatableEnumCollection<ProcessReportType>
    {
        public static void Setup()
        {
            // DataCollection.CurrentInstance is dereferenced here, before any report type is
            // registered, so Setup can only run once that instance exists; a null instance throws
            // NullReferenceException at this line.
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(ProcessReportType), delegate (object numericValue)
            {
                // Casting the object parameter to int unboxes it. A boxed int works, while null
                // throws NullReferenceException and a boxed long throws InvalidCastException.
                return StaticTranslatableEnumCollection<ProcessReportType>.GetObject((int)numericValue);
            });

            // Registration goes through the closed generic type
            // StaticTranslatableEnumCollection<ProcessReportType>, whose static members are shared
            // by every caller that names that closed type, including the derived class.
            StaticTranslatableEnumCollection<ProcessReportType>.RegisterObject(ProcessReportType.Undefined);
            StaticTranslatableEnumCollection<ProcessReportType>.RegisterObject(ProcessReportType.OffersConfirmations);
            // The next-day, five-day and ten-day confirmation entries are separate members, and
            // each is registered by its own call.
            StaticTranslatableEnumCollection<ProcessReportType>.RegisterObject(ProcessReportType.ConfirmationsRentalStartsNextDay);
            StaticTranslatableEnumCollection<ProcessReportType>.RegisterObject(ProcessReportType.ConfirmationsRentalStartsWithin5Days);
            StaticTranslatableEnumCollection<ProcessReportType>.RegisterObject(ProcessReportType.ConfirmationsRentalEndWithin5Days);
            StaticTranslatableEnumCollection<ProcessReportType>.RegisterObject(ProcessReportType.ConfirmationsRentalStartsWithin10Days);
            StaticTranslatableEnumCollection<ProcessReportType>.RegisterObject(ProcessReportType.ConfirmationsNonReturnedRentalArticles);
            StaticTranslatableEnumCollection<ProcessReportType>.RegisterObject(ProcessReportType.ConfirmationsNoDeliveryNote);
            StaticTranslatableEnumCollection<ProcessReportType>.RegisterObject(ProcessReportType.ConfirmationsUnplannedArticles);
            StaticTranslatableEnumCollection<ProcessReportType>.RegisterObject(ProcessReportType.ConfirmationsUnplannedTransports);
            StaticTranslatableEnumCollection<ProcessReportType>.RegisterObject(ProcessReportType.ConfirmationsUnplannedCrew);
            StaticTranslatableEnumCollection<ProcessReportType>.RegisterObject(ProcessReportType.ConfirmationsNoInvoice);
            StaticTranslatableEnumCollection<ProcessReportType>.RegisterObject(ProcessReportType.ConfirmationsWithDeliveryNotesNoInvoices);
            StaticTranslatableEnumCollection<ProcessReportType>.RegisterObject(ProcessReportType.ConfirmationsCompletedConfirmationCheckNoInvoice);
            StaticTranslatableEnumCollection<ProcessReportType>.RegisterObject(ProcessReportType.ConfirmationsWithPausedAutomaticPartialRuntimeInvoiceGeneration);
            StaticTranslatableEnumCollection<ProcessReportType>.RegisterObject(ProcessReportType.OpenClaim);
            StaticTranslatableEnumCollection<ProcessReportType>.RegisterObject(ProcessReportType.OpenClaimDue);
            StaticTranslatableEnumCollection<ProcessReportType>.RegisterObject(ProcessReportType.InvoicesNoSEPA);
            StaticTranslatableEnumCollection<ProcessReportType>.RegisterObject(ProcessReportType.PrepayedInvoice);
            StaticTranslatableEnumCollection<ProcessReportType>.RegisterObject(ProcessReportType.OrdersWithoutOrderConfirmation);
            StaticTranslatableEnumCollection<ProcessReportType>.RegisterObject(ProcessReportType.OrdersWithoutIncomingInvoice);
            StaticTranslatableEnumCollection<ProcessReportType>.RegisterObject(ProcessReportType.OpenLiabilitiesApproved);
            StaticTranslatableEnumCollection<ProcessReportType>.RegisterObject(ProcessReportType.OpenLiabilitiesNotApproved);
            StaticTranslatableEnumCollection<ProcessReportType>.RegisterObject(ProcessReportType.OpenLiabilitiesDue);
            StaticTranslatableEnumCollection<ProcessReportType>.RegisterObject(ProcessReportType.ReleasedForFAExport);

            // The blank line before ReleasedForInvoice only separates the listing; these seven
            // calls run straight after the first twenty-five in the same Setup call.
            StaticTranslatableEnumCollection<ProcessReportType>.RegisterObject(ProcessReportType.ReleasedForInvoice);
            StaticTranslatableEnumCollection<ProcessReportType>.RegisterObject(ProcessReportType.NotReleasedForInvoice);
            StaticTranslatableEnumCollection<ProcessReportType>.RegisterObject(ProcessReportType.NotReleasedForFAExport);
            StaticTranslatableEnumCollection<ProcessReportType>.RegisterObject(ProcessReportType.LiquiditiyForecast);
            StaticTranslatableEnumCollection<ProcessReportType>.RegisterObject(ProcessReportType.CycleTemplates);
            StaticTranslatableEnumCollection<ProcessReportType>.RegisterObject(ProcessReportType.Intercompany);
            // NotExported is the last member registered. A report type added to the enum needs its
            // own RegisterObject line here before Setup registers it.
            StaticTranslatableEnumCollection<ProcessReportType>.RegisterObject(ProcessReportType.NotExported);
        }
    }
}
