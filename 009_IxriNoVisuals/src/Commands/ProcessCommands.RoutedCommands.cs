/*
 * Declares the routed commands that act on processes and pairs each one with a static
 * CommandBinding that names its _Executed and _CanExecute handlers. A command works only where a
 * view adds its binding to an element's CommandBindings. WPF then routes the command from the
 * command target up the element tree to the first element holding a matching binding, which
 * decides whether the command is enabled and runs it. Each binding reads a command field declared
 * above it, so the textual order of the fields matters for static initialization.
 */
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Handler;

namespace IxriNo.Visuals.Commands
{
    public partial class ProcessCommands : BaseCommands
    {
        #region Commands

        #region Delete

        /// <summary>
        /// A plain RoutedCommand has no behaviour of its own; what it does comes from the
        /// CommandBinding that the routed event reaches first, matched by object reference to this
        /// instance.
        /// </summary>
        public static RoutedCommand Delete = new RoutedCommand();

        /// <summary>
        /// Static field initializers run in textual order, so Delete is already assigned here; if
        /// this line were moved above it, the binding would be built with a null command.
        /// </summary>
        public static CommandBinding DeleteBinding = new CommandBinding(Delete, Delete_Executed, Delete_CanExecute);

        #endregion Delete

        #region Copy

        /// <summary>
        /// Copy needs its own instance because bindings match commands by reference, so sharing one
        /// RoutedCommand object would let either binding's handlers answer for both.
        /// </summary>
        public static RoutedCommand Copy = new RoutedCommand();

        /// <summary>
        /// The binding is one shared static object, so the same instance can sit in several
        /// elements' CommandBindings; the element that holds it arrives as sender in Copy_Executed
        /// and Copy_CanExecute.
        /// </summary>
        public static CommandBinding CopyBinding = new CommandBinding(Copy, Copy_Executed, Copy_CanExecute);

        #endregion Copy

        #region ConvertToOffer

        /// <summary>
        /// Built with the parameterless constructor, the command has no input gestures, so no
        /// keyboard shortcut triggers it unless an InputBinding is added separately.
        /// </summary>
        public static RoutedCommand ConvertToOffer = new RoutedCommand();

        /// <summary>
        /// ConvertToOffer_CanExecute sets e.CanExecute, and WPF queries it again whenever
        /// CommandManager suggests a requery, so buttons bound to ConvertToOffer enable and disable
        /// themselves without explicit refresh calls.
        /// </summary>
        public static CommandBinding ConvertToOfferBinding = new CommandBinding(ConvertToOffer, ConvertToOffer_Executed, ConvertToOffer_CanExecute);

        #endregion ConvertToOffer

        #region ConvertToConfirmation

        /// <summary>
        /// If no element on the route holds a binding for this command, CanExecute counts as false
        /// and every source using it stays disabled.
        /// </summary>
        public static RoutedCommand ConvertToConfirmation = new RoutedCommand();

        /// <summary>
        /// After ConvertToConfirmation_Executed runs, the binding marks the event handled, so
        /// bindings for the same command on outer elements are not reached.
        /// </summary>
        public static CommandBinding ConvertToConfirmationBinding = new CommandBinding(ConvertToConfirmation, ConvertToConfirmation_Executed, ConvertToConfirmation_CanExecute);

        #endregion ConvertToConfirmation

        #region ConvertToFullInvoice

        /// <summary>
        /// Being a RoutedCommand and not a RoutedUICommand, it carries no display text, so a menu
        /// item using it needs an explicit header.
        /// </summary>
        public static RoutedCommand ConvertToFullInvoice = new RoutedCommand();

        /// <summary>
        /// The handlers are passed as static method groups, so they must match the
        /// ExecutedRoutedEventHandler and CanExecuteRoutedEventHandler signatures and cannot rely
        /// on instance state.
        /// </summary>
        public static CommandBinding ConvertToFullInvoiceBinding = new CommandBinding(ConvertToFullInvoice, ConvertToFullInvoice_Executed, ConvertToFullInvoice_CanExecute);

        #endregion ConvertToFullInvoice

        #region ConvertToPartialInvoice

        /// <summary>
        /// A source's CommandParameter reaches the handlers as e.Parameter, which is where they
        /// read the items to act on.
        /// </summary>
        public static RoutedCommand ConvertToPartialInvoice = new RoutedCommand();

        /// <summary>
        /// The delegates for both handlers are created once, when this static field is first
        /// initialized.
        /// </summary>
        public static CommandBinding ConvertToPartialInvoiceBinding = new CommandBinding(ConvertToPartialInvoice, ConvertToPartialInvoice_Executed, ConvertToPartialInvoice_CanExecute);

        #endregion ConvertToPartialInvoice

        #region ConvertToPartialRuntimeInvoice

        /// <summary>
        /// Commands are routed from the command target, by default the element with keyboard focus,
        /// so the binding must sit on that element or one of its ancestors.
        /// </summary>
        public static RoutedCommand ConvertToPartialRuntimeInvoice = new RoutedCommand();

        /// <summary>
        /// The binding connects ConvertToPartialRuntimeInvoice to the handlers of the same name.
        /// </summary>
        public static CommandBinding ConvertToPartialRuntimeInvoiceBinding = new CommandBinding(ConvertToPartialRuntimeInvoice, ConvertToPartialRuntimeInvoice_Executed, ConvertToPartialRuntimeInvoice_CanExecute);

        #endregion ConvertToPartialRuntimeInvoice

        #region ConvertToProformaInvoice

        /// <summary>
        /// Static fields are created once per application domain and shared by every window that
        /// uses this command.
        /// </summary>
        public static RoutedCommand ConvertToProformaInvoice = new RoutedCommand();

        /// <summary>
        /// Elements holding this binding answer only for ConvertToProformaInvoice; any other
        /// command passes them by.
        /// </summary>
        public static CommandBinding ConvertToProformaInvoiceBinding = new CommandBinding(ConvertToProformaInvoice, ConvertToProformaInvoice_Executed, ConvertToProformaInvoice_CanExecute);

        #endregion ConvertToProformaInvoice

        #region ConvertToDownPaymentInvoice

        /// <summary>
        /// ConvertToDownPaymentInvoice follows the same pattern as the commands above: its instance
        /// is declared first and its binding follows.
        /// </summary>
        public static RoutedCommand ConvertToDownPaymentInvoice = new RoutedCommand();

        /// <summary>
        /// Adding this binding to a window makes the command available to every control inside that
        /// window along the route.
        /// </summary>
        public static CommandBinding ConvertToDownPaymentInvoiceBinding = new CommandBinding(ConvertToDownPaymentInvoice, ConvertToDownPaymentInvoice_Executed, ConvertToDownPaymentInvoice_CanExecute);

        #endregion ConvertToDownPaymentInvoice

        #region ConvertToProgressBillingInvoice

        /// <summary>
        /// Several conversion commands sit side by side, and each has its own instance so its
        /// binding and enabled state stay separate.
        /// </summary>
        public static RoutedCommand ConvertToProgressBillingInvoice = new RoutedCommand();

        /// <summary>
        /// Handler names follow the pattern CommandName_Executed and CommandName_CanExecute, which
        /// keeps each binding easy to pair with its methods.
        /// </summary>
        public static CommandBinding ConvertToProgressBillingInvoiceBinding = new CommandBinding(ConvertToProgressBillingInvoice, ConvertToProgressBillingInvoice_Executed, ConvertToProgressBillingInvoice_CanExecute);

        #endregion ConvertToProgressBillingInvoice

        #region ConvertToCreditNote

        /// <summary>
        /// ConvertToCreditNote and ConvertToConfigurableCreditNote are separate instances, so a
        /// binding for one never handles the other.
        /// </summary>
        public static RoutedCommand ConvertToCreditNote = new RoutedCommand();

        public static CommandBinding ConvertToCreditNoteBinding = new CommandBinding(ConvertToCreditNote, ConvertToCreditNote_Executed, ConvertToCreditNote_CanExecute);

        #endregion ConvertToCreditNote

        #region ConvertToConfigurableCreditNote

        /// <summary>
        /// This command pairs with the binding below, as the other commands in this file do.
        /// </summary>
        public static RoutedCommand ConvertToConfigurableCreditNote = new RoutedCommand();

        /// <summary>
        /// The binding has to be registered on an element before the command can become enabled
        /// anywhere.
        /// </summary>
        public static CommandBinding ConvertToConfigurableCreditNoteBinding = new CommandBinding(ConvertToConfigurableCreditNote, ConvertToConfigurableCreditNote_Executed, ConvertToConfigurableCreditNote_CanExecute);

        #endregion ConvertToConfigurableCreditNote

        #region ConvertToPartialRuntimeCreditNote

        /// <summary>
        /// This instance is distinct from ConvertToPartialRuntimeInvoice despite the similar name,
        /// and bindings tell the two apart by reference.
        /// </summary>
        public static RoutedCommand ConvertToPartialRuntimeCreditNote = new RoutedCommand();

        public static CommandBinding ConvertToPartialRuntimeCreditNoteBinding = new CommandBinding(ConvertToPartialRuntimeCreditNote, ConvertToPartialRuntimeCreditNote_Executed, ConvertToPartialRuntimeCreditNote_CanExecute);

        #endregion ConvertToPartialRuntimeCreditNote

        #region ConvertToFullDeliveryNote

        /// <summary>
        /// This command and ConvertToPartialDeliveryNote below are independent commands with
        /// separate bindings.
        /// </summary>
        public static RoutedCommand ConvertToFullDeliveryNote = new RoutedCommand();

        public static CommandBinding ConvertToFullDeliveryNoteBinding = new CommandBinding(ConvertToFullDeliveryNote, ConvertToFullDeliveryNote_Executed, ConvertToFullDeliveryNote_CanExecute);

        #endregion ConvertToFullDeliveryNote

        #region ConvertToPartialDeliveryNote

        public static RoutedCommand ConvertToPartialDeliveryNote = new RoutedCommand();

        public static CommandBinding ConvertToPartialDeliveryNoteBinding = new CommandBinding(ConvertToPartialDeliveryNote, ConvertToPartialDeliveryNote_Executed, ConvertToPartialDeliveryNote_CanExecute);

        #endregion ConvertToPartialDeliveryNote

        #region ConvertToReLi

        /// <summary>
        /// ConvertToReLi is used as it stands; its binding works like every other pair in this
        /// file.
        /// </summary>
        public static RoutedCommand ConvertToReLi = new RoutedCommand();

        public static CommandBinding ConvertToReLiBinding = new CommandBinding(ConvertToReLi, ConvertToReLi_Executed, ConvertToReLi_CanExecute);

        #endregion ConvertToReLi

        #region ConvertToReminder

        /// <summary>
        /// Each command here is public and static, so XAML can reference it through x:Static.
        /// </summary>
        public static RoutedCommand ConvertToReminder = new RoutedCommand();

        public static CommandBinding ConvertToReminderBinding = new CommandBinding(ConvertToReminder, ConvertToReminder_Executed, ConvertToReminder_CanExecute);

        #endregion ConvertToReminder

        #region ConvertToInquiry

        public static RoutedCommand ConvertToInquiry = new RoutedCommand();

        public static CommandBinding ConvertToInquiryBinding = new CommandBinding(ConvertToInquiry, ConvertToInquiry_Executed, ConvertToInquiry_CanExecute);

        #endregion ConvertToInquiry

        #region ConvertToOrder

        /// <summary>
        /// ConvertToOrder is a different instance from ConvertServiceToOrder further down.
        /// </summary>
        public static RoutedCommand ConvertToOrder = new RoutedCommand();

        public static CommandBinding ConvertToOrderBinding = new CommandBinding(ConvertToOrder, ConvertToOrder_Executed, ConvertToOrder_CanExecute);

        #endregion ConvertToOrder

        #region ConvertToFullIncomingInvoice

        /// <summary>
        /// The incoming-invoice commands mirror the outgoing ones but are their own instances with
        /// their own handlers.
        /// </summary>
        public static RoutedCommand ConvertToFullIncomingInvoice = new RoutedCommand();

        public static CommandBinding ConvertToFullIncomingInvoiceBinding = new CommandBinding(ConvertToFullIncomingInvoice, ConvertToFullIncomingInvoice_Executed, ConvertToFullIncomingInvoice_CanExecute);

        #endregion ConvertToFullIncomingInvoice

        #region ConvertToPartialIncomingInvoice

        public static RoutedCommand ConvertToPartialIncomingInvoice = new RoutedCommand();

        public static CommandBinding ConvertToPartialIncomingInvoiceBinding = new CommandBinding(ConvertToPartialIncomingInvoice, ConvertToPartialIncomingInvoice_Executed, ConvertToPartialIncomingInvoice_CanExecute);

        #endregion ConvertToPartialIncomingInvoice

        #region ConvertToDownPaymentIncomingInvoice

        public static RoutedCommand ConvertToDownPaymentIncomingInvoice = new RoutedCommand();

        public static CommandBinding ConvertToDownPaymentIncomingInvoiceBinding = new CommandBinding(ConvertToDownPaymentIncomingInvoice, ConvertToDownPaymentIncomingInvoice_Executed, ConvertToDownPaymentIncomingInvoice_CanExecute);

        #endregion ConvertToDownPaymentIncomingInvoice

        #region ConvertToIncomingCreditNote

        public static RoutedCommand ConvertToIncomingCreditNote = new RoutedCommand();

        public static CommandBinding ConvertToIncomingCreditNoteBinding = new CommandBinding(ConvertToIncomingCreditNote, ConvertToIncomingCreditNote_Executed, ConvertToIncomingCreditNote_CanExecute);

        #endregion ConvertToIncomingCreditNote

        #region ConvertToConfigurableIncomingCreditNote

        /// <summary>
        /// The declaration must stay above ConvertToConfigurableIncomingCreditNoteBinding so that
        /// it is initialized first.
        /// </summary>
        public static RoutedCommand ConvertToConfigurableIncomingCreditNote = new RoutedCommand();

        public static CommandBinding ConvertToConfigurableIncomingCreditNoteBinding = new CommandBinding(ConvertToConfigurableIncomingCreditNote, ConvertToConfigurableIncomingCreditNote_Executed, ConvertToConfigurableIncomingCreditNote_CanExecute);

        #endregion ConvertToConfigurableIncomingCreditNote

        #region ConvertToReceiptNote

        public static RoutedCommand ConvertToReceiptNote = new RoutedCommand();

        public static CommandBinding ConvertToReceiptNoteBinding = new CommandBinding(ConvertToReceiptNote, ConvertToReceiptNote_Executed, ConvertToReceiptNote_CanExecute);

        #endregion ConvertToReceiptNote

        #region ConvertToReturnDelivery

        public static RoutedCommand ConvertToReturnDelivery = new RoutedCommand();

        public static CommandBinding ConvertToReturnDeliveryBinding = new CommandBinding(ConvertToReturnDelivery, ConvertToReturnDelivery_Executed, ConvertToReturnDelivery_CanExecute);

        #endregion ConvertToReturnDelivery

        #region ConvertServiceToOrder

        /// <summary>
        /// The binding for this command names ConvertServiceToOrder_Executed and
        /// ConvertServiceToOrder_CanExecute.
        /// </summary>
        public static RoutedCommand ConvertServiceToOrder = new RoutedCommand();

        public static CommandBinding ConvertServiceToOrderBinding = new CommandBinding(ConvertServiceToOrder, ConvertServiceToOrder_Executed, ConvertServiceToOrder_CanExecute);

        #endregion ConvertServiceToOrder

        #region ConvertToLetter

        public static RoutedCommand ConvertToLetter = new RoutedCommand();

        public static CommandBinding ConvertToLetterBinding = new CommandBinding(ConvertToLetter, ConvertToLetter_Executed, ConvertToLetter_CanExecute);

        #endregion ConvertToLetter

        #region CreateRevision

        /// <summary>
        /// CreateRevision is a separate command from the two confirmation-revision commands
        /// declared below.
        /// </summary>
        public static RoutedCommand CreateRevision = new RoutedCommand();

        public static CommandBinding CreateRevisionBinding = new CommandBinding(CreateRevision, CreateRevision_Executed, CreateRevision_CanExecute);

        #endregion CreateRevision

        #region CreateConfirmationRevisionType1

        /// <summary>
        /// This region holds two commands; both are declared before either binding, so each binding
        /// finds its command already assigned.
        /// </summary>
        public static RoutedCommand CreateConfirmationRevisionType1 = new RoutedCommand();

        public static RoutedCommand CreateConfirmationRevisionType2 = new RoutedCommand();

        public static CommandBinding CreateConfirmationRevisionType1Binding = new CommandBinding(CreateConfirmationRevisionType1, CreateConfirmationRevisionType1_Executed, CreateConfirmationRevisionType1_CanExecute);

        /// <summary>
        /// The binding for Type2 points to handlers of its own, so the two revision types can be
        /// enabled independently.
        /// </summary>
        public static CommandBinding CreateConfirmationRevisionType2Binding = new CommandBinding(CreateConfirmationRevisionType2, CreateConfirmationRevisionType2_Executed, CreateConfirmationRevisionType2_CanExecute);

        #endregion CreateConfirmationRevisionType1

        #region ConvertSellingToInstallation

        public static RoutedCommand ConvertSellingToInstallation = new RoutedCommand();

        public static CommandBinding ConvertSellingToInstallationBinding = new CommandBinding(ConvertSellingToInstallation, ConvertSellingToInstallation_Executed, ConvertSellingToInstallation_CanExecute);

        #endregion ConvertSellingToInstallation

        #region ConvertToCollectiveInvoice

        public static RoutedCommand ConvertToCollectiveInvoice = new RoutedCommand();

        public static CommandBinding ConvertToCollectiveInvoiceBinding = new CommandBinding(ConvertToCollectiveInvoice, ConvertToCollectiveInvoice_Executed, ConvertToCollectiveInvoice_CanExecute);

        #endregion ConvertToCollectiveInvoice

        #region LackQuantitiesCreateRental

        /// <summary>
        /// The region label differs from the field name, but labels are only markers and do not
        /// affect which binding serves the command.
        /// </summary>
        public static RoutedCommand LackQuantitiesCreateNewRentalProcess = new RoutedCommand();

        public static CommandBinding LackQuantitiesCreateNewRentalProcessBinding = new CommandBinding(LackQuantitiesCreateNewRentalProcess, LackQuantitiesCreateNewRentalProcess_Executed, LackQuantitiesCreateNewRentalProcess_CanExecute);

        #endregion LackQuantitiesCreateRental

        #region LackQuantitiesCreateNewSellingProcess

        public static RoutedCommand LackQuantitiesCreateNewSellingProcess = new RoutedCommand();

        public static CommandBinding LackQuantitiesCreateNewSellingProcessBinding = new CommandBinding(LackQuantitiesCreateNewSellingProcess, LackQuantitiesCreateNewSellingProcess_Executed, LackQuantitiesCreateNewSellingProcess_CanExecute);

        #endregion LackQuantitiesCreateNewSellingProcess

        #region ShowFollowUps

        /// <summary>
        /// ShowFollowUps is declared like the conversion commands and becomes available through
        /// ShowFollowUpsBinding.
        /// </summary>
        public static RoutedCommand ShowFollowUps = new RoutedCommand();

        public static CommandBinding ShowFollowUpsBinding = new CommandBinding(ShowFollowUps, ShowFollowUps_Executed, ShowFollowUps_CanExecute);

        #endregion ShowFollowUps

        #region SEPAExport

        /// <summary>
        /// Like the confirmation-revision region, this region declares two commands before their
        /// two bindings.
        /// </summary>
        public static RoutedCommand SEPAExportCreditTransfer = new RoutedCommand();

        public static RoutedCommand SEPAExportDirectDebit = new RoutedCommand();

        public static CommandBinding SEPAExportCreditTransferBinding = new CommandBinding(SEPAExportCreditTransfer, SEPAExportCreditTransfer_Executed, SEPAExportCreditTransfer_CanExecute);

        /// <summary>
        /// The direct-debit binding uses its own handler pair, so credit transfer and direct debit
        /// enable and run separately.
        /// </summary>
        public static CommandBinding SEPAExportDirectDebitBinding = new CommandBinding(SEPAExportDirectDebit, SEPAExportDirectDebit_Executed, SEPAExportDirectDebit_CanExecute);

        #endregion SEPAExport

        #endregion Commands
    }
}
