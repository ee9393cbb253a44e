/*
 * Maps a business context (an article type, a person type, or a process type with its variation)
 * to a GenericNumberTargetType. It then picks the GenericNumber assigned to that target from a
 * collection of assignments that the caller passes in. Each assignment is a stored record linking
 * one GenericNumber to one target type and, optionally, to one client. Every typed overload ends
 * in GetGenericNumberAssignment, which prefers an entry for the requested client and otherwise
 * falls back to an entry with no client. Only the process overload calls Load on the number it
 * finds. A separate helper filters numbers by owner group.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Models
{
    /// <summary>
    /// Persisted to the genericnumberassignments table. The static lookups below read only the
    /// three stored properties Client, GenericNumber and TargetType of each instance.
    /// </summary>
    [StorableClass(TableName = "genericnumberassignments")]
    public class GenericNumberAssignment : StorableBase
    {
        private Client _client;
        /// <summary>
        /// Optionale Zuordung auf Kunden beziehungsweise Lieferanten. Wenn null führt zuordnung zu allgemeinem Nummernkreis.
        /// </summary>
        [StorableProperty]
        public Client Client
        {
            get { return _client; }
            // Writes go through the base class's SetPropertyField rather than assigning _client
            // directly, the same pattern used by the other two stored properties here.
            set { SetPropertyField(ref _client, value); }
        }

        private GenericNumber _genericNumber;
        /// <summary>
        /// An assignment whose GenericNumber is null is filtered out before matching in
        /// GetGenericNumberAssignment, so it can neither be the chosen entry nor the client-less
        /// fallback for its target type.
        /// </summary>
        [StorableProperty]
        public GenericNumber GenericNumber
        {
            get { return _genericNumber; }
            set { SetPropertyField(ref _genericNumber, value); }
        }

        private GenericNumberTargetType _targetType;
        /// <summary>
        /// Stored under the column name TargetType. The lookup compares this value with == against
        /// the target type that the overloads derive from their arguments.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "TargetType")]
        public GenericNumberTargetType TargetType
        {
            get { return _targetType; }
            set { SetPropertyField(ref _targetType, value); }
        }

        /// <summary>
        /// Resolves the number for an article of the given type. Article lookups never pass a
        /// client, so only assignments with a null Client can match.
        /// </summary>
        public static GenericNumber GetGenericNumber(IEnumerable<GenericNumberAssignment> genericNumberAssignment, ArticleType articleType)
        {
            // Stays null if the article type matches none of the branches below, and that null is
            // then passed unchanged to the lookup as the target type.
            GenericNumberTargetType targetType = null;
            // Mostly one-to-one by name, with one exception: ArticleType.Facilities maps to
            // InventoryArticle, not to a facilities-named target.
            if (articleType == ArticleType.Rental)
                targetType = GenericNumberTargetType.RentalArticle;
            else if (articleType == ArticleType.Selling)
                targetType = GenericNumberTargetType.SellingArticle;
            else if (articleType == ArticleType.Crew)
                targetType = GenericNumberTargetType.CrewArticle;
            else if (articleType == ArticleType.Transport)
                targetType = GenericNumberTargetType.TransportArticle;
            else if (articleType == ArticleType.Consumable)
                targetType = GenericNumberTargetType.ConsumableArticle;
            else if (articleType == ArticleType.Facilities)
                targetType = GenericNumberTargetType.InventoryArticle;
            else if (articleType == ArticleType.Service)
                targetType = GenericNumberTargetType.ServiceArticle;
            else if (articleType == ArticleType.Stockless)
                targetType = GenericNumberTargetType.StocklessArticle;

            // The client argument is null here, so in GetGenericNumberAssignment the first
            // matching assignment without a client satisfies the Client == client test and ends
            // the search.
            return GetGenericNumber(genericNumberAssignment, targetType, null);
        }

        /// <summary>
        /// Resolves the number for a person record, either its ordinary number or, with
        /// accountNumber set, its accounting number. The client is passed through so that a
        /// client-specific assignment can take precedence over the general one.
        /// </summary>
        public static GenericNumber GetGenericNumber(IEnumerable<GenericNumberAssignment> genericNumberAssignment, PersonType personType, Client client, bool accountNumber = false)
        {
            GenericNumberTargetType targetType = null;

            // The two branches select different target families for the same person type: Customer
            // yields CustomerNumber or DebtorNumber, and Supplier yields SupplierNumber or
            // CreditorNumber.
            if (!accountNumber)
            {
                // Crew maps to EmployeeNumber. Any other person type falls back to CustomerNumber,
                // so targetType is never null when this branch finishes.
                if (personType == PersonType.Customer)
                    targetType = GenericNumberTargetType.CustomerNumber;
                else if (personType == PersonType.Supplier)
                    targetType = GenericNumberTargetType.SupplierNumber;
                else if (personType == PersonType.Crew)
                    targetType = GenericNumberTargetType.EmployeeNumber;
                else
                    targetType = GenericNumberTargetType.CustomerNumber;
            }
            else
            {
                // There is no crew-specific accounting target. Crew, like any type other than
                // Customer and Supplier, ends on DebtorNumber; for example, Crew with
                // accountNumber true gives DebtorNumber.
                if (personType == PersonType.Customer)
                    targetType = GenericNumberTargetType.DebtorNumber;
                else if (personType == PersonType.Supplier)
                    targetType = GenericNumberTargetType.CreditorNumber;
                else
                    targetType = GenericNumberTargetType.DebtorNumber;
            }

            // Unlike the process overload, this returns the found number without calling Load on
            // it.
            return GetGenericNumber(genericNumberAssignment, targetType, client);
        }


        /// <summary>
        /// Resolves the number for a document created in a process, keyed by the pair of process
        /// type and variation. The chain below is checked top to bottom and the first matching
        /// branch sets the target type.
        /// </summary>
        public static GenericNumber GetGenericNumber(IEnumerable<GenericNumberAssignment> genericNumberAssignment, Client client, ProcessType processType, ProcessVariation processVariation)
        {
            // Stays null if no assignment is found, in which case the null-conditional Load call
            // further down is skipped.
            GenericNumber genericNumber = null;

            // Stays null when the pair matches no branch, for example a LetterProcess is fine but
            // an AbsenceProcess with Invoice matches nothing. Unless the IncomingInquiry check
            // below applies, that null goes to the lookup as the target type.
            GenericNumberTargetType targetType = null;

            // LetterProcess maps to Letter whatever the variation. The three reminder levels
            // Reminder, Reminder2 and Reminder3 always collapse into one reminder target per
            // process type, so all dunning levels share one number range. CharterProcess pairs map
            // to targets named Renting. ReturnDelivery under either CharterProcess or
            // RentalProcess goes to the same RentingReturn target. For AbsenceProcess, Offer
            // becomes AbsenceReservation and Confirmation becomes AbsenceBooking.
            if (processType == ProcessType.LetterProcess)
                targetType = GenericNumberTargetType.Letter;
            else if (processType == ProcessType.SellingProcess && processVariation == ProcessVariation.Confirmation)
                targetType = GenericNumberTargetType.SellingConfirmation;
            else if (processType == ProcessType.SellingProcess && processVariation == ProcessVariation.CreditNote)
                targetType = GenericNumberTargetType.SellingCreditNote;
            else if (processType == ProcessType.SellingProcess && processVariation == ProcessVariation.DeliveryNote)
                targetType = GenericNumberTargetType.SellingDelivery;
            else if (processType == ProcessType.SellingProcess && processVariation == ProcessVariation.Invoice)
                targetType = GenericNumberTargetType.SellingInvoice;
            else if (processType == ProcessType.SellingProcess && processVariation == ProcessVariation.CancelledInvoice)
                targetType = GenericNumberTargetType.SellingCancelledInvoice;
            else if (processType == ProcessType.SellingProcess && processVariation == ProcessVariation.CancelledCreditNote)
                targetType = GenericNumberTargetType.SellingCancelledCreditNote;
            else if (processType == ProcessType.SellingProcess && processVariation == ProcessVariation.Offer)
                targetType = GenericNumberTargetType.SellingOffer;
            else if (processType == ProcessType.SellingProcess && processVariation == ProcessVariation.ProformaInvoice)
                targetType = GenericNumberTargetType.SellingProformaInvoice;
            else if (processType == ProcessType.SellingProcess && processVariation == ProcessVariation.ReLi)
                targetType = GenericNumberTargetType.SellingReLi;
            else if (processType == ProcessType.SellingProcess && (processVariation == ProcessVariation.Reminder || processVariation == ProcessVariation.Reminder2 || processVariation == ProcessVariation.Reminder3))
                targetType = GenericNumberTargetType.SellingReminder;
            else if (processType == ProcessType.SellingProcess && processVariation == ProcessVariation.ReceiptNote)
                targetType = GenericNumberTargetType.SellingReceiptNote;
            else if (processType == ProcessType.RentalProcess && processVariation == ProcessVariation.Confirmation)
                targetType = GenericNumberTargetType.RentalConfirmation;
            else if (processType == ProcessType.RentalProcess && processVariation == ProcessVariation.CreditNote)
                targetType = GenericNumberTargetType.RentalCreditNote;
            else if (processType == ProcessType.RentalProcess && processVariation == ProcessVariation.DeliveryNote)
                targetType = GenericNumberTargetType.RentalDelivery;
            else if (processType == ProcessType.RentalProcess && processVariation == ProcessVariation.Invoice)
                targetType = GenericNumberTargetType.RentalInvoice;
            else if (processType == ProcessType.RentalProcess && processVariation == ProcessVariation.CancelledInvoice)
                targetType = GenericNumberTargetType.RentalCancelledInvoice;
            else if (processType == ProcessType.RentalProcess && processVariation == ProcessVariation.CancelledCreditNote)
                targetType = GenericNumberTargetType.RentalCancelledCreditNote;
            else if (processType == ProcessType.RentalProcess && processVariation == ProcessVariation.Offer)
                targetType = GenericNumberTargetType.RentalOffer;
            else if (processType == ProcessType.RentalProcess && processVariation == ProcessVariation.ProformaInvoice)
                targetType = GenericNumberTargetType.RentalProformaInvoice;
            else if (processType == ProcessType.RentalProcess && processVariation == ProcessVariation.ReLi)
                targetType = GenericNumberTargetType.RentalReLi;
            else if (processType == ProcessType.RentalProcess && (processVariation == ProcessVariation.Reminder || processVariation == ProcessVariation.Reminder2 || processVariation == ProcessVariation.Reminder3))
                targetType = GenericNumberTargetType.RentalReminder;
            else if (processType == ProcessType.RentalProcess && processVariation == ProcessVariation.ReceiptNote)
                targetType = GenericNumberTargetType.RentalReceiptNote;
            else if (processType == ProcessType.RentalProcess && processVariation == ProcessVariation.Template)
                targetType = GenericNumberTargetType.RentalTemplate;

            else if (processType == ProcessType.CharterProcess && processVariation == ProcessVariation.Inquiry)
                targetType = GenericNumberTargetType.RentingInquiry;
            else if (processType == ProcessType.CharterProcess && processVariation == ProcessVariation.Order)
                targetType = GenericNumberTargetType.RentingOrder;
            else if (processType == ProcessType.CharterProcess && processVariation == ProcessVariation.IncomingInvoice)
                targetType = GenericNumberTargetType.RentingIncomingInvoice;
            else if (processType == ProcessType.CharterProcess && processVariation == ProcessVariation.CancelledIncomingInvoice)
                targetType = GenericNumberTargetType.RentingCancelledIncomingInvoice;
            else if (processType == ProcessType.CharterProcess && processVariation == ProcessVariation.CancelledIncomingCreditNote)
                targetType = GenericNumberTargetType.RentingCancelledIncomingCreditNote;
            else if (processType == ProcessType.CharterProcess && processVariation == ProcessVariation.ReceiptNote)
                targetType = GenericNumberTargetType.RentingReceiptNote;
            else if ((processType == ProcessType.CharterProcess || processType == ProcessType.RentalProcess) && processVariation == ProcessVariation.ReturnDelivery)
                targetType = GenericNumberTargetType.RentingReturn;
            else if (processType == ProcessType.CharterProcess && processVariation == ProcessVariation.IncomingCreditNote)
                targetType = GenericNumberTargetType.RentingIncomingCreditNote;
            else if (processType == ProcessType.PurchaseProcess && processVariation == ProcessVariation.Inquiry)
                targetType = GenericNumberTargetType.PurchaseInquiry;
            else if (processType == ProcessType.PurchaseProcess && processVariation == ProcessVariation.Order)
                targetType = GenericNumberTargetType.PurchaseOrder;
            else if (processType == ProcessType.PurchaseProcess && processVariation == ProcessVariation.IncomingInvoice)
                targetType = GenericNumberTargetType.PurchaseIncomingInvoice;
            else if (processType == ProcessType.PurchaseProcess && processVariation == ProcessVariation.CancelledIncomingInvoice)
                targetType = GenericNumberTargetType.PurchaseCancelledIncomingInvoice;
            else if (processType == ProcessType.PurchaseProcess && processVariation == ProcessVariation.CancelledIncomingCreditNote)
                targetType = GenericNumberTargetType.PurchaseCancelledIncomingCreditNote;
            else if (processType == ProcessType.PurchaseProcess && processVariation == ProcessVariation.ReceiptNote)
                targetType = GenericNumberTargetType.PurchaseReceiptNote;
            else if (processType == ProcessType.PurchaseProcess && processVariation == ProcessVariation.ReturnDelivery)
                targetType = GenericNumberTargetType.PurchaseReturn;
            else if (processType == ProcessType.PurchaseProcess && processVariation == ProcessVariation.IncomingCreditNote)
                targetType = GenericNumberTargetType.PurchaseIncomingCreditNote;
            else if (processType == ProcessType.ServiceProcess && processVariation == ProcessVariation.Confirmation)
                targetType = GenericNumberTargetType.ServiceConfirmation;
            else if (processType == ProcessType.ServiceProcess && processVariation == ProcessVariation.CreditNote)
                targetType = GenericNumberTargetType.ServiceCreditNote;
            else if (processType == ProcessType.ServiceProcess && processVariation == ProcessVariation.DeliveryNote)
                targetType = GenericNumberTargetType.ServiceDeliveryNote;
            else if (processType == ProcessType.ServiceProcess && processVariation == ProcessVariation.Invoice)
                targetType = GenericNumberTargetType.ServiceInvoice;
            else if (processType == ProcessType.ServiceProcess && processVariation == ProcessVariation.IncomingInvoice)
                targetType = GenericNumberTargetType.ServiceIncomingInvoice;
            else if (processType == ProcessType.ServiceProcess && processVariation == ProcessVariation.CancelledInvoice)
                targetType = GenericNumberTargetType.ServiceCancelledInvoice;
            else if (processType == ProcessType.ServiceProcess && processVariation == ProcessVariation.CancelledCreditNote)
                targetType = GenericNumberTargetType.ServiceCancelledCreditNote;
            else if (processType == ProcessType.ServiceProcess && processVariation == ProcessVariation.CancelledIncomingInvoice)
                targetType = GenericNumberTargetType.ServiceCancelledIncomingInvoice;
            else if (processType == ProcessType.ServiceProcess && processVariation == ProcessVariation.CancelledIncomingCreditNote)
                targetType = GenericNumberTargetType.ServiceCancelledIncomingCreditNote;
            else if (processType == ProcessType.ServiceProcess && processVariation == ProcessVariation.IncomingCreditNote)
                targetType = GenericNumberTargetType.ServiceIncomingCreditNote;
            else if (processType == ProcessType.ServiceProcess && processVariation == ProcessVariation.Offer)
                targetType = GenericNumberTargetType.ServiceOffer;
            else if (processType == ProcessType.ServiceProcess && processVariation == ProcessVariation.ProformaInvoice)
                targetType = GenericNumberTargetType.ServiceProformaInvoice;
            else if (processType == ProcessType.ServiceProcess && processVariation == ProcessVariation.ReLi)
                targetType = GenericNumberTargetType.ServiceReLi;
            else if (processType == ProcessType.ServiceProcess && (processVariation == ProcessVariation.Reminder || processVariation == ProcessVariation.Reminder2 || processVariation == ProcessVariation.Reminder3))
                targetType = GenericNumberTargetType.ServiceReminder;
            else if (processType == ProcessType.ServiceProcess && processVariation == ProcessVariation.ReceiptNote)
                targetType = GenericNumberTargetType.ServiceReceiptNote;
            else if (processType == ProcessType.ServiceProcess && processVariation == ProcessVariation.Inquiry)
                targetType = GenericNumberTargetType.ServiceInquiry;
            else if (processType == ProcessType.ServiceProcess && processVariation == ProcessVariation.Order)
                targetType = GenericNumberTargetType.ServiceOrder;
            else if (processType == ProcessType.ServiceProcess && processVariation == ProcessVariation.ReceiptNote)
                targetType = GenericNumberTargetType.ServiceReceiptNote;
            else if (processType == ProcessType.ServiceProcess && processVariation == ProcessVariation.ReturnDelivery)
                targetType = GenericNumberTargetType.ServiceReturnDelivery;
            else if (processType == ProcessType.AbsenceProcess && processVariation == ProcessVariation.Offer)
                targetType = GenericNumberTargetType.AbsenceReservation;
            else if (processType == ProcessType.AbsenceProcess && processVariation == ProcessVariation.Confirmation)
                targetType = GenericNumberTargetType.AbsenceBooking;
            else if (processType == ProcessType.InstallationProcess && processVariation == ProcessVariation.Offer)
                targetType = GenericNumberTargetType.InstallationOffer;
            else if (processType == ProcessType.InstallationProcess && processVariation == ProcessVariation.Confirmation)
                targetType = GenericNumberTargetType.InstallationConfirmation;
            else if (processType == ProcessType.InstallationProcess && processVariation == ProcessVariation.ProformaInvoice)
                targetType = GenericNumberTargetType.InstallationProformaInvoice;
            else if (processType == ProcessType.InstallationProcess && processVariation == ProcessVariation.DeliveryNote)
                targetType = GenericNumberTargetType.InstallationDelivery;
            else if (processType == ProcessType.InstallationProcess && processVariation == ProcessVariation.Invoice)
                targetType = GenericNumberTargetType.InstallationInvoice;
            else if (processType == ProcessType.InstallationProcess && processVariation == ProcessVariation.CancelledInvoice)
                targetType = GenericNumberTargetType.InstallationCancelledInvoice;
            else if (processType == ProcessType.InstallationProcess && processVariation == ProcessVariation.ReLi)
                targetType = GenericNumberTargetType.InstallationReLi;
            else if (processType == ProcessType.InstallationProcess && (processVariation == ProcessVariation.Reminder || processVariation == ProcessVariation.Reminder2 || processVariation == ProcessVariation.Reminder3))
                targetType = GenericNumberTargetType.InstallationReminder;
            else if (processType == ProcessType.InstallationProcess && processVariation == ProcessVariation.CreditNote)
                targetType = GenericNumberTargetType.InstallationCreditNote;
            else if (processType == ProcessType.InstallationProcess && processVariation == ProcessVariation.CancelledCreditNote)
                targetType = GenericNumberTargetType.InstallationCancelledCreditNote;
            else if (processType == ProcessType.InstallationProcess && processVariation == ProcessVariation.ReceiptNote)
                targetType = GenericNumberTargetType.InstallationReceiptNote;
            else if (processType == ProcessType.InstallationProcess && processVariation == ProcessVariation.Template)
                targetType = GenericNumberTargetType.InstallationTemplate;
            else if (processType == ProcessType.ManufacturingProcess && processVariation == ProcessVariation.Offer)
                targetType = GenericNumberTargetType.ManufacturingOffer;
            else if (processType == ProcessType.ManufacturingProcess && processVariation == ProcessVariation.Confirmation)
                targetType = GenericNumberTargetType.ManufacturingConfirmation;
            else if (processType == ProcessType.ManufacturingProcess && processVariation == ProcessVariation.ProformaInvoice)
                targetType = GenericNumberTargetType.ManufacturingProformaInvoice;
            else if (processType == ProcessType.ManufacturingProcess && processVariation == ProcessVariation.DeliveryNote)
                targetType = GenericNumberTargetType.ManufacturingDelivery;
            else if (processType == ProcessType.ManufacturingProcess && processVariation == ProcessVariation.Invoice)
                targetType = GenericNumberTargetType.ManufacturingInvoice;
            else if (processType == ProcessType.ManufacturingProcess && processVariation == ProcessVariation.CancelledInvoice)
                targetType = GenericNumberTargetType.ManufacturingCancelledInvoice;
            else if (processType == ProcessType.ManufacturingProcess && processVariation == ProcessVariation.ReLi)
                targetType = GenericNumberTargetType.ManufacturingReLi;
            else if (processType == ProcessType.ManufacturingProcess && (processVariation == ProcessVariation.Reminder || processVariation == ProcessVariation.Reminder2 || processVariation == ProcessVariation.Reminder3))
                targetType = GenericNumberTargetType.ManufacturingReminder;
            else if (processType == ProcessType.ManufacturingProcess && processVariation == ProcessVariation.CreditNote)
                targetType = GenericNumberTargetType.ManufacturingCreditNote;
            else if (processType == ProcessType.ManufacturingProcess && processVariation == ProcessVariation.CancelledCreditNote)
                targetType = GenericNumberTargetType.ManufacturingCancelledCreditNote;
            else if (processType == ProcessType.ManufacturingProcess && processVariation == ProcessVariation.ReceiptNote)
                targetType = GenericNumberTargetType.ManufacturingReceiptNote;
            else if (processType == ProcessType.ManufacturingProcess && processVariation == ProcessVariation.Template)
                targetType = GenericNumberTargetType.ManufacturingTemplate;

            // Checked after the whole chain and outside it, so an IncomingInquiry variation
            // overrides whatever the process type produced. For example, a PurchaseProcess with
            // IncomingInquiry still resolves to the IncomingInquiry target.
            if (processVariation == ProcessVariation.IncomingInquiry)
                targetType = GenericNumberTargetType.IncomingInquiry;

            // Delegates to the target-type overload with the given client, so a client-specific
            // assignment wins over a general one as described at GetGenericNumberAssignment.
            genericNumber = GetGenericNumber(genericNumberAssignment, targetType, client);

            // The process overload is the only one that calls Load on the found number before
            // returning it. The null-conditional skips the call when no assignment matched.
            genericNumber?.Load();

            return genericNumber;
        }

        /// <summary>
        /// Shared end point for the typed overloads. It returns the GenericNumber of the chosen
        /// assignment, or null when no assignment qualifies.
        /// </summary>
        public static GenericNumber GetGenericNumber(IEnumerable<GenericNumberAssignment> genericNumberAssignment, GenericNumberTargetType targetType, Client client = null)
        {
            // The ?. turns a missing assignment into a null result instead of an exception. The
            // result is not Loaded here.
            return GetGenericNumberAssignment(genericNumberAssignment, targetType, client)?.GenericNumber;
        }

        /// <summary>
        /// Chooses one assignment for a target type. An entry whose Client equals the requested
        /// client wins at once; otherwise the last entry with a null Client is kept as the
        /// fallback. Trace with A(X, no client), B(X, client K) and C(X, no client): asking for K
        /// gives B; asking for another client M gives C, because C overwrites A; asking with client
        /// null gives A. Returns null for an empty collection or when nothing matches. A null
        /// collection makes Where throw ArgumentNullException.
        /// </summary>
        public static GenericNumberAssignment GetGenericNumberAssignment(IEnumerable<GenericNumberAssignment> genericNumberAssignments, GenericNumberTargetType targetType, Client client = null)
        {
            // Holds the best fallback found so far. It is returned as is if the loop never finds
            // an exact client match.
            GenericNumberAssignment defaultGenericNumberAssignment = null;
            // Entries without a GenericNumber are skipped, which guarantees that a non-null result
            // always carries a number.
            foreach (var genericNumberAssignment in genericNumberAssignments.Where(gna => gna.GenericNumber != null))
            {
                // Entries for other target types are ignored completely, even if their client
                // matches.
                if (genericNumberAssignment.TargetType == targetType)
                {
                    // Uses ==, so when the requested client is null, a client-less entry lands
                    // here rather than in the fallback branch, and the first such entry is
                    // returned.
                    if (genericNumberAssignment.Client == client)
                    {
                        defaultGenericNumberAssignment = genericNumberAssignment;
                        // Stopping here keeps the first exact match, even if later entries also
                        // match the same client and target.
                        break;
                    }
                    else if (genericNumberAssignment.Client == null)
                        defaultGenericNumberAssignment = genericNumberAssignment;
                }
            }
            // Holds either the exact client match, the last client-less entry for the target, or
            // null.
            return defaultGenericNumberAssignment;
        }

        /// <summary>
        /// Returns every number in the given collection whose OwnerGroup equals ownerGroup, as a
        /// new list. The list is empty, not null, when none match.
        /// </summary>
        public static List<GenericNumber> GetGenericNumbersForOwnerGroup(IEnumerable<GenericNumber> genericNumbers, GenericNumberOwnerGroup ownerGroup)
        {
            // ToList materialises the filter immediately, so later changes to the source sequence
            // do not alter the returned list.
            return genericNumbers.Where(gn => gn.OwnerGroup == ownerGroup).ToList();
        }
    }
}
