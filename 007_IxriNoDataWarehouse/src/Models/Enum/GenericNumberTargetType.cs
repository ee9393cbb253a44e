/*
 * Defines a closed set of named instances of a TranslatableEnum subclass, each pairing an integer
 * with a translation key string. The instances are public static fields built once, in declaration
 * order, when the class is first used, so callers share and compare these objects instead of
 * creating their own. Numbers run from 0 to 110 in declaration order with no gaps or repeats.
 * Related document kinds sit in runs spaced regularly enough that one family's number can be read
 * from another's.
 */
namespace IxriNo.DataWarehouse.Models.Enum {
  /// <summary>
  /// Adds no state or behaviour of its own: NumericValue and TranslationKey come from
  /// TranslatableEnum, and everything here is the static instances. A new entry goes at the end
  /// with the next number, keeping the run unbroken. Renumbering an existing entry changes the
  /// number that identifies it.
  /// </summary>
  public class GenericNumberTargetType : TranslatableEnum {
    /// <summary>
    /// Each static field below is built through this constructor plus an object initializer. Being
    /// public, it also lets code outside the class create further instances, which are not among
    /// the static fields here.
    /// </summary>
    public GenericNumberTargetType() { }

    /// <summary>
    /// Gets 0, which is also an int's default, so an instance made with the bare constructor and no
    /// initializer carries Undefined's number.
    /// </summary>
    public static GenericNumberTargetType Undefined = new() { NumericValue = 0, TranslationKey = "GenericNumberTargetTypeUndefined" };

    /// <summary>
    /// Article kinds take 1 to 6 here, but ServiceArticle (43) and StocklessArticle (58) come
    /// later. Article kinds are therefore not one contiguous range, and a range check such as 1..6
    /// misses those two.
    /// </summary>
    public static GenericNumberTargetType RentalArticle = new() { NumericValue = 1, TranslationKey = "GenericNumberTargetTypeRentalArticle" };

    public static GenericNumberTargetType SellingArticle = new() { NumericValue = 2, TranslationKey = "GenericNumberTargetTypeSellingArticle" };

    public static GenericNumberTargetType CrewArticle = new() { NumericValue = 3, TranslationKey = "GenericNumberTargetTypeCrewArticle" };

    public static GenericNumberTargetType TransportArticle = new() { NumericValue = 4, TranslationKey = "GenericNumberTargetTypeTransportArticle" };

    public static GenericNumberTargetType ConsumableArticle = new() { NumericValue = 5, TranslationKey = "GenericNumberTargetTypeConsumableArticle" };

    public static GenericNumberTargetType InventoryArticle = new() { NumericValue = 6, TranslationKey = "GenericNumberTargetTypeInventoryArticle" };

    /// <summary>
    /// From here, sale-side documents mostly come in rental/selling pairs, rental first:
    /// confirmation 7/8, credit note 9/11 with cancelled forms 10/12, delivery 14/15, invoice 19/21
    /// with cancelled forms 20/22, offer 24/25, proforma invoice 28/29, ReLi 30/31, reminder 32/33.
    /// </summary>
    public static GenericNumberTargetType RentalConfirmation = new() { NumericValue = 7, TranslationKey = "GenericNumberTargetTypeRentalConfirmation" };

    public static GenericNumberTargetType SellingConfirmation = new() { NumericValue = 8, TranslationKey = "GenericNumberTargetTypeSellingConfirmation" };

    public static GenericNumberTargetType RentalCreditNote = new() { NumericValue = 9, TranslationKey = "GenericNumberTargetTypeRentalCreditNote" };

    public static GenericNumberTargetType RentalCancelledCreditNote = new() { NumericValue = 10, TranslationKey = "GenericNumberTargetTypeRentalCancelledCreditNote" };

    public static GenericNumberTargetType SellingCreditNote = new() { NumericValue = 11, TranslationKey = "GenericNumberTargetTypeSellingCreditNote" };

    public static GenericNumberTargetType SellingCancelledCreditNote = new() { NumericValue = 12, TranslationKey = "GenericNumberTargetTypeSellingCancelledCreditNote" };

    /// <summary>
    /// Master-data numbers are spread out rather than grouped: customer 13, employee 16, supplier
    /// 36, debtor 97, creditor 98.
    /// </summary>
    public static GenericNumberTargetType CustomerNumber = new() { NumericValue = 13, TranslationKey = "GenericNumberTargetTypeCustomerNumber" };

    public static GenericNumberTargetType RentalDelivery = new() { NumericValue = 14, TranslationKey = "GenericNumberTargetTypeRentalDelivery" };

    public static GenericNumberTargetType SellingDelivery = new() { NumericValue = 15, TranslationKey = "GenericNumberTargetTypeSellingDelivery" };

    public static GenericNumberTargetType EmployeeNumber = new() { NumericValue = 16, TranslationKey = "GenericNumberTargetTypeEmployeeNumber" };

    /// <summary>
    /// Inquiries and orders pair purchase with renting instead of rental with selling, purchase
    /// first: inquiry 17/18 and order 26/27. Returns at 34/35 put renting first instead.
    /// </summary>
    public static GenericNumberTargetType PurchaseInquiry = new() { NumericValue = 17, TranslationKey = "GenericNumberTargetTypePurchaseInquiry" };

    public static GenericNumberTargetType RentingInquiry = new() { NumericValue = 18, TranslationKey = "GenericNumberTargetTypeRentingInquiry" };

    public static GenericNumberTargetType RentalInvoice = new() { NumericValue = 19, TranslationKey = "GenericNumberTargetTypeRentalInvoice" };

    public static GenericNumberTargetType RentalCancelledInvoice = new() { NumericValue = 20, TranslationKey = "GenericNumberTargetTypeRentalCancelledInvoice" };

    public static GenericNumberTargetType SellingInvoice = new() { NumericValue = 21, TranslationKey = "GenericNumberTargetTypeSellingInvoice" };

    public static GenericNumberTargetType SellingCancelledInvoice = new() { NumericValue = 22, TranslationKey = "GenericNumberTargetTypeSellingCancelledInvoice" };

    /// <summary>
    /// Letter stands alone at 23, between the invoice pairs and the offer pair.
    /// </summary>
    public static GenericNumberTargetType Letter = new() { NumericValue = 23, TranslationKey = "GenericNumberTargetTypeLetter" };

    public static GenericNumberTargetType RentalOffer = new() { NumericValue = 24, TranslationKey = "GenericNumberTargetTypeRentalOffer" };

    public static GenericNumberTargetType SellingOffer = new() { NumericValue = 25, TranslationKey = "GenericNumberTargetTypeSellingOffer" };

    public static GenericNumberTargetType PurchaseOrder = new() { NumericValue = 26, TranslationKey = "GenericNumberTargetTypePurchaseOrder" };

    public static GenericNumberTargetType RentingOrder = new() { NumericValue = 27, TranslationKey = "GenericNumberTargetTypeRentingOrder" };

    public static GenericNumberTargetType RentalProformaInvoice = new() { NumericValue = 28, TranslationKey = "GenericNumberTargetTypeRentalProformaInvoice" };

    public static GenericNumberTargetType SellingProformaInvoice = new() { NumericValue = 29, TranslationKey = "GenericNumberTargetTypeSellingProformaInvoice" };

    public static GenericNumberTargetType RentalReLi = new() { NumericValue = 30, TranslationKey = "GenericNumberTargetTypeRentalReLi" };

    public static GenericNumberTargetType SellingReLi = new() { NumericValue = 31, TranslationKey = "GenericNumberTargetTypeSellingReLi" };

    public static GenericNumberTargetType RentalReminder = new() { NumericValue = 32, TranslationKey = "GenericNumberTargetTypeRentalReminder" };

    public static GenericNumberTargetType SellingReminder = new() { NumericValue = 33, TranslationKey = "GenericNumberTargetTypeSellingReminder" };

    public static GenericNumberTargetType RentingReturn = new() { NumericValue = 34, TranslationKey = "GenericNumberTargetTypeRentingReturn" };

    public static GenericNumberTargetType PurchaseReturn = new() { NumericValue = 35, TranslationKey = "GenericNumberTargetTypePurchaseReturn" };

    public static GenericNumberTargetType SupplierNumber = new() { NumericValue = 36, TranslationKey = "GenericNumberTargetTypeSupplierNumber" };

    public static GenericNumberTargetType TransportNumber = new() { NumericValue = 37, TranslationKey = "GenericNumberTargetTypeTransportNumber" };

    /// <summary>
    /// Project (38) and ProcessProject (105) are separate entries with separate keys.
    /// </summary>
    public static GenericNumberTargetType Project = new() { NumericValue = 38, TranslationKey = "GenericNumberTargetTypeProject" };

    /// <summary>
    /// Receipt notes fill 39 to 42 for purchase, renting, selling and rental, in that order.
    /// Service, installation and manufacturing have theirs at 54, 75 and 84.
    /// </summary>
    public static GenericNumberTargetType PurchaseReceiptNote = new() { NumericValue = 39, TranslationKey = "GenericNumberTargetTypePurchaseReceiptNote" };

    public static GenericNumberTargetType RentingReceiptNote = new() { NumericValue = 40, TranslationKey = "GenericNumberTargetTypeRentingReceiptNote" };

    public static GenericNumberTargetType SellingReceiptNote = new() { NumericValue = 41, TranslationKey = "GenericNumberTargetTypeSellingReceiptNote" };

    public static GenericNumberTargetType RentalReceiptNote = new() { NumericValue = 42, TranslationKey = "GenericNumberTargetTypeRentalReceiptNote" };

    /// <summary>
    /// 43 to 57 is one unbroken run of service entries. It starts with the service article and then
    /// covers the same document kinds as the rental/selling pairs, plus inquiry, order and return
    /// delivery.
    /// </summary>
    public static GenericNumberTargetType ServiceArticle = new() { NumericValue = 43, TranslationKey = "GenericNumberTargetTypeServiceArticle" };

    public static GenericNumberTargetType ServiceConfirmation = new() { NumericValue = 44, TranslationKey = "GenericNumberTargetTypeServiceConfirmation" };

    public static GenericNumberTargetType ServiceCreditNote = new() { NumericValue = 45, TranslationKey = "GenericNumberTargetTypeServiceCreditNote" };

    public static GenericNumberTargetType ServiceCancelledCreditNote = new() { NumericValue = 46, TranslationKey = "GenericNumberTargetTypeServiceCancelledCreditNote" };

    public static GenericNumberTargetType ServiceDeliveryNote = new() { NumericValue = 47, TranslationKey = "GenericNumberTargetTypeServiceDeliveryNote" };

    public static GenericNumberTargetType ServiceInvoice = new() { NumericValue = 48, TranslationKey = "GenericNumberTargetTypeServiceInvoice" };

    public static GenericNumberTargetType ServiceCancelledInvoice = new() { NumericValue = 49, TranslationKey = "GenericNumberTargetTypeServiceCancelledInvoice" };

    public static GenericNumberTargetType ServiceOffer = new() { NumericValue = 50, TranslationKey = "GenericNumberTargetTypeServiceOffer" };

    public static GenericNumberTargetType ServiceProformaInvoice = new() { NumericValue = 51, TranslationKey = "GenericNumberTargetTypeServiceProformaInvoice" };

    public static GenericNumberTargetType ServiceReLi = new() { NumericValue = 52, TranslationKey = "GenericNumberTargetTypeServiceReLi" };

    public static GenericNumberTargetType ServiceReminder = new() { NumericValue = 53, TranslationKey = "GenericNumberTargetTypeServiceReminder" };

    public static GenericNumberTargetType ServiceReceiptNote = new() { NumericValue = 54, TranslationKey = "GenericNumberTargetTypeServiceReceiptNote" };

    public static GenericNumberTargetType ServiceInquiry = new() { NumericValue = 55, TranslationKey = "GenericNumberTargetTypeServiceInquiry" };

    public static GenericNumberTargetType ServiceOrder = new() { NumericValue = 56, TranslationKey = "GenericNumberTargetTypeServiceOrder" };

    public static GenericNumberTargetType ServiceReturnDelivery = new() { NumericValue = 57, TranslationKey = "GenericNumberTargetTypeServiceReturnDelivery" };

    /// <summary>
    /// 58 to 66 holds unrelated single entries: an article kind, a protocol, UI language, three
    /// transport entries at 61 to 63, cash book and two absence entries.
    /// </summary>
    public static GenericNumberTargetType StocklessArticle = new() { NumericValue = 58, TranslationKey = "GenericNumberTargetTypeStocklessArticle" };

    public static GenericNumberTargetType DeviceCheckProtocol = new() { NumericValue = 59, TranslationKey = "GenericNumberTargetTypeDeviceCheckProtocol" };

    public static GenericNumberTargetType UILanguage = new() { NumericValue = 60, TranslationKey = "GenericNumberTargetTypeUILanguage" };

    public static GenericNumberTargetType TransportProcess = new() { NumericValue = 61, TranslationKey = "GenericNumberTargetTypeTransportProcess" };

    public static GenericNumberTargetType TransportShipment = new() { NumericValue = 62, TranslationKey = "GenericNumberTargetTypeTransportShipment" };

    public static GenericNumberTargetType TransportPackage = new() { NumericValue = 63, TranslationKey = "GenericNumberTargetTypeTransportPackage" };

    public static GenericNumberTargetType CashBook = new() { NumericValue = 64, TranslationKey = "GenericNumberTargetTypeCashBook" };

    public static GenericNumberTargetType AbsenceReservation = new() { NumericValue = 65, TranslationKey = "GenericNumberTargetTypeAbsenceReservation" };

    public static GenericNumberTargetType AbsenceBooking = new() { NumericValue = 66, TranslationKey = "GenericNumberTargetTypeAbsenceBooking" };

    /// <summary>
    /// Installation (67–75) and manufacturing (76–84) list the same nine document kinds in the same
    /// order, so a manufacturing number is the installation number plus 9. For example,
    /// InstallationInvoice 71 + 9 = 80, which is ManufacturingInvoice.
    /// </summary>
    public static GenericNumberTargetType InstallationOffer = new() { NumericValue = 67, TranslationKey = "GenericNumberTargetTypeInstallationOffer" };

    public static GenericNumberTargetType InstallationConfirmation = new() { NumericValue = 68, TranslationKey = "GenericNumberTargetTypeInstallationConfirmation" };

    public static GenericNumberTargetType InstallationProformaInvoice = new() { NumericValue = 69, TranslationKey = "GenericNumberTargetTypeInstallationProformaInvoice" };

    public static GenericNumberTargetType InstallationDelivery = new() { NumericValue = 70, TranslationKey = "GenericNumberTargetTypeInstallationDelivery" };

    public static GenericNumberTargetType InstallationInvoice = new() { NumericValue = 71, TranslationKey = "GenericNumberTargetTypeInstallationInvoice" };

    public static GenericNumberTargetType InstallationReLi = new() { NumericValue = 72, TranslationKey = "GenericNumberTargetTypeInstallationReLi" };

    public static GenericNumberTargetType InstallationReminder = new() { NumericValue = 73, TranslationKey = "GenericNumberTargetTypeInstallationReminder" };

    public static GenericNumberTargetType InstallationCreditNote = new() { NumericValue = 74, TranslationKey = "GenericNumberTargetTypeInstallationCreditNote" };

    public static GenericNumberTargetType InstallationReceiptNote = new() { NumericValue = 75, TranslationKey = "GenericNumberTargetTypeInstallationReceiptNote" };

    public static GenericNumberTargetType ManufacturingOffer = new() { NumericValue = 76, TranslationKey = "GenericNumberTargetTypeManufacturingOffer" };

    public static GenericNumberTargetType ManufacturingConfirmation = new() { NumericValue = 77, TranslationKey = "GenericNumberTargetTypeManufacturingConfirmation" };

    public static GenericNumberTargetType ManufacturingProformaInvoice = new() { NumericValue = 78, TranslationKey = "GenericNumberTargetTypeManufacturingProformaInvoice" };

    public static GenericNumberTargetType ManufacturingDelivery = new() { NumericValue = 79, TranslationKey = "GenericNumberTargetTypeManufacturingDelivery" };

    public static GenericNumberTargetType ManufacturingInvoice = new() { NumericValue = 80, TranslationKey = "GenericNumberTargetTypeManufacturingInvoice" };

    public static GenericNumberTargetType ManufacturingReLi = new() { NumericValue = 81, TranslationKey = "GenericNumberTargetTypeManufacturingReLi" };

    public static GenericNumberTargetType ManufacturingReminder = new() { NumericValue = 82, TranslationKey = "GenericNumberTargetTypeManufacturingReminder" };

    public static GenericNumberTargetType ManufacturingCreditNote = new() { NumericValue = 83, TranslationKey = "GenericNumberTargetTypeManufacturingCreditNote" };

    public static GenericNumberTargetType ManufacturingReceiptNote = new() { NumericValue = 84, TranslationKey = "GenericNumberTargetTypeManufacturingReceiptNote" };

    /// <summary>
    /// Incoming documents form three blocks of four: purchase from 85, renting from 89 and service
    /// from 93. Each block runs invoice, cancelled invoice, credit note, cancelled credit note, so
    /// the offset within a block is fixed; for example, RentingIncomingCreditNote is 89 + 2 = 91.
    /// </summary>
    public static GenericNumberTargetType PurchaseIncomingInvoice = new() { NumericValue = 85, TranslationKey = "GenericNumberTargetTypePurchaseIncomingInvoice" };

    public static GenericNumberTargetType PurchaseCancelledIncomingInvoice = new() { NumericValue = 86, TranslationKey = "GenericNumberTargetTypePurchaseCancelledIncomingInvoice" };

    public static GenericNumberTargetType PurchaseIncomingCreditNote = new() { NumericValue = 87, TranslationKey = "GenericNumberTargetTypePurchaseIncomingCreditNote" };

    public static GenericNumberTargetType PurchaseCancelledIncomingCreditNote = new() { NumericValue = 88, TranslationKey = "GenericNumberTargetTypePurchaseCancelledIncomingCreditNote" };

    public static GenericNumberTargetType RentingIncomingInvoice = new() { NumericValue = 89, TranslationKey = "GenericNumberTargetTypeRentingIncomingInvoice" };

    public static GenericNumberTargetType RentingCancelledIncomingInvoice = new() { NumericValue = 90, TranslationKey = "GenericNumberTargetTypeRentingCancelledIncomingInvoice" };

    public static GenericNumberTargetType RentingIncomingCreditNote = new() { NumericValue = 91, TranslationKey = "GenericNumberTargetTypeRentingIncomingCreditNote" };

    public static GenericNumberTargetType RentingCancelledIncomingCreditNote = new() { NumericValue = 92, TranslationKey = "GenericNumberTargetTypeRentingCancelledIncomingCreditNote" };

    public static GenericNumberTargetType ServiceIncomingInvoice = new() { NumericValue = 93, TranslationKey = "GenericNumberTargetTypeServiceIncomingInvoice" };

    public static GenericNumberTargetType ServiceCancelledIncomingInvoice = new() { NumericValue = 94, TranslationKey = "GenericNumberTargetTypeServiceCancelledIncomingInvoice" };

    public static GenericNumberTargetType ServiceIncomingCreditNote = new() { NumericValue = 95, TranslationKey = "GenericNumberTargetTypeServiceIncomingCreditNote" };

    public static GenericNumberTargetType ServiceCancelledIncomingCreditNote = new() { NumericValue = 96, TranslationKey = "GenericNumberTargetTypeServiceCancelledIncomingCreditNote" };

    public static GenericNumberTargetType DebtorNumber = new() { NumericValue = 97, TranslationKey = "GenericNumberTargetTypeDebtorNumber" };

    public static GenericNumberTargetType CreditorNumber = new() { NumericValue = 98, TranslationKey = "GenericNumberTargetTypeCreditorNumber" };

    /// <summary>
    /// Cancelled invoices and credit notes for installation and manufacturing sit at 99 to 102,
    /// outside their blocks at 67 to 84. The +9 offset between those two families therefore does
    /// not hold here: these pairs differ by 2.
    /// </summary>
    public static GenericNumberTargetType InstallationCancelledInvoice = new() { NumericValue = 99, TranslationKey = "GenericNumberTargetTypeInstallationCancelledInvoice" };

    public static GenericNumberTargetType InstallationCancelledCreditNote = new() { NumericValue = 100, TranslationKey = "GenericNumberTargetTypeInstallationCancelledCreditNote" };

    public static GenericNumberTargetType ManufacturingCancelledInvoice = new() { NumericValue = 101, TranslationKey = "GenericNumberTargetTypeManufacturingCancelledInvoice" };

    public static GenericNumberTargetType ManufacturingCancelledCreditNote = new() { NumericValue = 102, TranslationKey = "GenericNumberTargetTypeManufacturingCancelledCreditNote" };

    /// <summary>
    /// The two list kinds and ProcessProject take 103 to 105.
    /// </summary>
    public static GenericNumberTargetType DispatchList = new() { NumericValue = 103, TranslationKey = "GenericNumberTargetTypeDispatchList" };

    public static GenericNumberTargetType ProcurementList = new() { NumericValue = 104, TranslationKey = "GenericNumberTargetTypeProcurementList" };

    public static GenericNumberTargetType ProcessProject = new() { NumericValue = 105, TranslationKey = "GenericNumberTargetTypeProcessProject" };

    /// <summary>
    /// Templates exist only for rental, installation and manufacturing, at 106 to 108 in that
    /// order.
    /// </summary>
    public static GenericNumberTargetType RentalTemplate = new() { NumericValue = 106, TranslationKey = "GenericNumberTargetTypeRentalOffer" };

    public static GenericNumberTargetType InstallationTemplate = new() { NumericValue = 107, TranslationKey = "GenericNumberTargetTypeInstallationTemplate" };

    public static GenericNumberTargetType ManufacturingTemplate = new() { NumericValue = 108, TranslationKey = "GenericNumberTargetTypeManufacturingTemplate" };

    /// <summary>
    /// The keys for 109 and 110 are bare names without the GenericNumberTargetType prefix that
    /// every other entry uses, so whatever looks these keys up sees exactly these strings.
    /// </summary>
    public static GenericNumberTargetType ArticleLocationProtocol = new() { NumericValue = 109, TranslationKey = "ArticleLocationProtocol" };

    /// <summary>
    /// Last entry; the next free number is 111.
    /// </summary>
    public static GenericNumberTargetType IncomingInquiry = new() { NumericValue = 110, TranslationKey = "IncomingInquiry" };
  }
}
