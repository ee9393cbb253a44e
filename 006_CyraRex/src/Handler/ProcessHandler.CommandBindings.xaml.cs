/*
 * Wires the process window's buttons to routed commands. For each action it builds a
 * CommandBinding that pairs a command with an executed handler and, in most cases, a can-execute
 * check. It adds that binding to the window's CommandBindings and sets the matching button's
 * Command, so WPF enables or disables the button from the can-execute result and runs the handler
 * on click. The bindings cover save/cancel/apply, the export menu (PDF file, direct mail, MAPI
 * mail, print, Excel, letter), rights-gated actions, and the conversion menu driven by the static
 * ProcessCommands. Keyboard shortcuts are attached last.
 */
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Controller;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Controller;

namespace CyraRex.Handler
{
    public partial class ProcessHandler : Window, IStorableHandler<Process>, IStorableHandlerUserControl<Process>
    {
        /// <summary>
        /// Registers all command bindings for the window in one pass. Each binding is added to the
        /// window's own CommandBindings rather than to the button, which works because a routed
        /// command raised by a nested button (for example one inside ButtonExport.ButtonExportPdf)
        /// bubbles up the element tree until it reaches the window. Each call adds another full set
        /// of bindings to the collection.
        /// </summary>
        public void HandleCommandBindings()
        {
            // Both lookup tables are replaced with fresh, empty dictionaries every time this
            // method runs, and nothing below adds entries to them.
            _commandCollection = new Dictionary<string, RoutedCommand>();
            _bindingCollection = new Dictionary<string, Binding>();

            // Save runs SaveButton_Click as its executed handler, the same handler a plain click
            // would use, and CanSave decides whether the Save button is enabled.
            CommandBinding bindSave = new CommandBinding(CommandSave, SaveButton_Click, CanSave);
            CommandBindings.Add(bindSave);
            SaveButton.Command = CommandSave;

            // No can-execute handler is given here. A WPF CommandBinding with only an executed
            // handler reports CanExecute as true, so Cancel stays enabled whenever this binding is
            // reached.
            CommandBinding bindCancel = new CommandBinding(CommandCancel, CancelButton_Click);
            CommandBindings.Add(bindCancel);
            CancelButton.Command = CommandCancel;

            // Apply keeps its own executed handler and CanApply gate, separate from Save. This
            // lets the two buttons be enabled under different conditions.
            CommandBinding bindApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            CommandBindings.Add(bindApply);
            ApplyButton.Command = CommandApply;

            // The request-access button is gated by its own CanExecute handler. WPF re-queries it
            // together with the others, so the button's enabled state follows that handler rather
            // than being set directly.
            CommandBinding bindRequestAccess = new CommandBinding(CommandRequestAccess, CommandRequestAccess_Executed, CommandRequestAccess_CanExecute);
            CommandBindings.Add(bindRequestAccess);
            ButtonRequestAccess.Command = CommandRequestAccess;

            // The PDF-file export group starts here. The whole-process variants, the rapport
            // variant and the device-checks variant use CanExport as their gate. The packing-list
            // variants use CanExportPackList instead, so packing-list buttons can be disabled
            // while process exports stay available.
            CommandBinding bindProcessExportPdf = new CommandBinding(CommandExportPdfProcess, ButtonExportPdfProcess_Click, CanExport);
            CommandBindings.Add(bindProcessExportPdf);
            ButtonExport.ButtonExportPdf.ExportPdfProcessButton.Command = CommandExportPdfProcess;

            CommandBinding bindProcessWithoutAttachmentsExportPdf = new CommandBinding(CommandExportPdfProcessWithoutAttachments, ButtonExportPdfProcessWithoutAttachments_Click, CanExport);
            CommandBindings.Add(bindProcessWithoutAttachmentsExportPdf);
            ButtonExport.ButtonExportPdf.ExportPdfProcessWithoutAttachmentsButton.Command = CommandExportPdfProcessWithoutAttachments;

            // The packing-list layouts (plain, summarized, grouped by sub-group and trade, grouped
            // by trade, non-grouped) each get their own command and handler but share the single
            // CanExportPackList gate. For example, if CanExportPackList reports false, all five
            // buttons in this menu grey out together.
            CommandBinding bindPackingListExportPdf = new CommandBinding(CommandExportPdfPackingList, ButtonExportPdfPackingList_Click, CanExportPackList);
            CommandBindings.Add(bindPackingListExportPdf);
            ButtonExport.ButtonExportPdf.ExportPdfPackingListButton.Command = CommandExportPdfPackingList;

            CommandBinding bindSummarizedPackingListExportPdf = new CommandBinding(CommandExportPdfSummarizedPackingList, ButtonExportPdfSummarizedPackingList_Click, CanExportPackList);
            CommandBindings.Add(bindSummarizedPackingListExportPdf);
            ButtonExport.ButtonExportPdf.ExportPdfSummarizedPackingListButton.Command = CommandExportPdfSummarizedPackingList;

            CommandBinding bindProcessExportPdfGroupedBySubGroupAndTrade = new CommandBinding(CommandExportPdfGroupedBySubGroupAndTradePackingList, ButtonExportPdfGroupedBySubGroupAndTradePackingList_Click, CanExportPackList);
            CommandBindings.Add(bindProcessExportPdfGroupedBySubGroupAndTrade);
            ButtonExport.ButtonExportPdf.ExportPdfGroupedBySubGroupAndTradePackingListButton.Command = CommandExportPdfGroupedBySubGroupAndTradePackingList;

            CommandBinding bindGroupedByTradePackagingListExportPdf = new CommandBinding(CommandExportPdfGroupedByTragePackagingList, ButtonExportPdfGroupedByTragePackagingList_Click, CanExportPackList);
            CommandBindings.Add(bindGroupedByTradePackagingListExportPdf);
            ButtonExport.ButtonExportPdf.ExportPdfGroupedByTradePackingListButton.Command = CommandExportPdfGroupedByTragePackagingList;

            CommandBinding bindNonGroupedPackingListExportPdf = new CommandBinding(CommandExportPdfNonGroupedPackagingList, ButtonExportPdfNonGroupedPackagingList_Click, CanExportPackList);
            CommandBindings.Add(bindNonGroupedPackingListExportPdf);
            ButtonExport.ButtonExportPdf.ExportPdfNonGroupedPackingListButton.Command = CommandExportPdfNonGroupedPackagingList;

            // The rapport export is gated by CanExport like the process exports, not by the
            // packing-list check.
            CommandBinding bindRapportExportPdf = new CommandBinding(CommandExportPdfRapport, ButtonExportPdfRapport_Click, CanExport);
            CommandBindings.Add(bindRapportExportPdf);
            ButtonExport.ButtonExportPdf.ExportPdfRapportButton.Command = CommandExportPdfRapport;

            // Device checks appear only in the PDF-file group and the print group; the two mail
            // groups below have no device-checks binding.
            CommandBinding bindDeviceChecksExportPdf = new CommandBinding(CommandExportPdfDeviceChecks, ButtonExportPdfDeviceChecks_Click, CanExport);
            CommandBindings.Add(bindDeviceChecksExportPdf);
            ButtonExport.ButtonExportPdf.ExportPdfDeviceChecksButton.Command = CommandExportPdfDeviceChecks;

            // Excel export is a single command on ButtonExport.ButtonExportExcel itself rather
            // than on a nested sub-button, and it uses the same CanExport gate as the process PDF
            // export.
            CommandBinding bindProcessExportExcel = new CommandBinding(CommandExportExcel, ButtonExportExcel_Click, CanExport);
            CommandBindings.Add(bindProcessExportExcel);
            ButtonExport.ButtonExportExcel.Command = CommandExportExcel;

            // The direct-mail group repeats the PDF layouts with its own commands and handlers. Go
            // by the command, handler and button here rather than the local variable name: this
            // binding carries the full-process direct-mail command and sets it on
            // ExportPdfProcessButton.
            CommandBinding bindProcessWithoutAttachmentsExportEmailDirect = new CommandBinding(CommandExportPdfDirectMailProcess, ButtonExportPdfDirectMailProcess_Click, CanExport);
            CommandBindings.Add(bindProcessWithoutAttachmentsExportEmailDirect);
            ButtonExport.ButtonExportEmailDirect.ExportPdfProcessButton.Command = CommandExportPdfDirectMailProcess;

            // Likewise, this binding carries the without-attachments direct-mail command and sets
            // it on ExportPdfProcessWithoutAttachmentsButton, whatever its local name suggests.
            CommandBinding bindProcessExportEmailDirect = new CommandBinding(CommandExportPdfDirectMailProcessWithoutAttachments, ButtonExportPdfDirectMailProcessWithoutAttachments_Click, CanExport);
            CommandBindings.Add(bindProcessExportEmailDirect);
            ButtonExport.ButtonExportEmailDirect.ExportPdfProcessWithoutAttachmentsButton.Command = CommandExportPdfDirectMailProcessWithoutAttachments;

            // Direct-mail packing lists follow the same rule as the file export: every
            // packing-list layout in this group is gated by CanExportPackList.
            CommandBinding bindPackingListExportEmailDirect = new CommandBinding(CommandExportPdfDirectMailPackingList, ButtonExportPdfDirectMailPackingList_Click, CanExportPackList);
            CommandBindings.Add(bindPackingListExportEmailDirect);
            ButtonExport.ButtonExportEmailDirect.ExportPdfPackingListButton.Command = CommandExportPdfDirectMailPackingList;

            CommandBinding bindSummarizedPackingListExportEmailDirect = new CommandBinding(CommandExportPdfDirectMailSummarizedPackingList, ButtonExportPdfDirectMailSummarizedPackingList_Click, CanExportPackList);
            CommandBindings.Add(bindSummarizedPackingListExportEmailDirect);
            ButtonExport.ButtonExportEmailDirect.ExportPdfSummarizedPackingListButton.Command = CommandExportPdfDirectMailSummarizedPackingList;

            CommandBinding bindProcessExportEmailDirectGroupedBySubGroupAndTrade = new CommandBinding(CommandExportPdfDirectMailGroupedBySubGroupAndTradePackingList, ButtonExportPdfDirectMailGroupedBySubGroupAndTradePackingList_Click, CanExportPackList);
            CommandBindings.Add(bindProcessExportEmailDirectGroupedBySubGroupAndTrade);
            ButtonExport.ButtonExportEmailDirect.ExportPdfGroupedBySubGroupAndTradePackingListButton.Command = CommandExportPdfDirectMailGroupedBySubGroupAndTradePackingList;

            CommandBinding bindGroupedByTradePackagingListExportEmailDirect = new CommandBinding(CommandExportPdfDirectMailGroupedByTragePackagingList, ButtonExportPdfDirectMailGroupedByTragePackagingList_Click, CanExportPackList);
            CommandBindings.Add(bindGroupedByTradePackagingListExportEmailDirect);
            ButtonExport.ButtonExportEmailDirect.ExportPdfGroupedByTradePackingListButton.Command = CommandExportPdfDirectMailGroupedByTragePackagingList;

            CommandBinding bindNonGroupedPackingListExportEmailDirect = new CommandBinding(CommandExportPdfDirectMailNonGroupedPackagingList, ButtonExportPdfDirectMailNonGroupedPackagingList_Click, CanExportPackList);
            CommandBindings.Add(bindNonGroupedPackingListExportEmailDirect);
            ButtonExport.ButtonExportEmailDirect.ExportPdfNonGroupedPackingListButton.Command = CommandExportPdfDirectMailNonGroupedPackagingList;

            CommandBinding bindRapportExportEmailDirect = new CommandBinding(CommandExportPdfDirectMailRapport, ButtonExportPdfDirectMailRapport_Click, CanExport);
            CommandBindings.Add(bindRapportExportEmailDirect);
            ButtonExport.ButtonExportEmailDirect.ExportPdfRapportButton.Command = CommandExportPdfDirectMailRapport;

            // The MAPI mail group mirrors the direct-mail group layout for layout: process,
            // without attachments, five packing-list layouts and rapport, with the same split
            // between CanExport and CanExportPackList.
            CommandBinding bindProcessExportEmailMapi = new CommandBinding(CommandExportPdfMapiProcess, ButtonExportPdfMapiProcess_Click, CanExport);
            CommandBindings.Add(bindProcessExportEmailMapi);
            ButtonExport.ButtonExportEmailMapi.ExportPdfProcessButton.Command = CommandExportPdfMapiProcess;

            CommandBinding bindProcessWithoutAttachmentsExportEmailMapi = new CommandBinding(CommandExportPdfMapiProcessWithoutAttachments, ButtonExportPdfMapiProcessWithoutAttachments_Click, CanExport);
            CommandBindings.Add(bindProcessWithoutAttachmentsExportEmailMapi);
            ButtonExport.ButtonExportEmailMapi.ExportPdfProcessWithoutAttachmentsButton.Command = CommandExportPdfMapiProcessWithoutAttachments;

            CommandBinding bindPackingListExportEmailMapi = new CommandBinding(CommandExportPdfMapiPackingList, ButtonExportPdfMapiPackingList_Click, CanExportPackList);
            CommandBindings.Add(bindPackingListExportEmailMapi);
            ButtonExport.ButtonExportEmailMapi.ExportPdfPackingListButton.Command = CommandExportPdfMapiPackingList;

            CommandBinding bindSummarizedPackingListExportEmailMapi = new CommandBinding(CommandExportPdfMapiSummarizedPackingList, ButtonExportPdfMapiSummarizedPackingList_Click, CanExportPackList);
            CommandBindings.Add(bindSummarizedPackingListExportEmailMapi);
            ButtonExport.ButtonExportEmailMapi.ExportPdfSummarizedPackingListButton.Command = CommandExportPdfMapiSummarizedPackingList;

            CommandBinding bindProcessExportEmailMapiGroupedBySubGroupAndTrade = new CommandBinding(CommandExportPdfMapiGroupedBySubGroupAndTradePackingList, ButtonExportPdfMapiGroupedBySubGroupAndTradePackingList_Click, CanExportPackList);
            CommandBindings.Add(bindProcessExportEmailMapiGroupedBySubGroupAndTrade);
            ButtonExport.ButtonExportEmailMapi.ExportPdfGroupedBySubGroupAndTradePackingListButton.Command = CommandExportPdfMapiGroupedBySubGroupAndTradePackingList;

            CommandBinding bindGroupedByTradePackagingListExportEmailMapi = new CommandBinding(CommandExportPdfMapiGroupedByTragePackagingList, ButtonExportPdfMapiGroupedByTragePackagingList_Click, CanExportPackList);
            CommandBindings.Add(bindGroupedByTradePackagingListExportEmailMapi);
            ButtonExport.ButtonExportEmailMapi.ExportPdfGroupedByTradePackingListButton.Command = CommandExportPdfMapiGroupedByTragePackagingList;

            CommandBinding bindNonGroupedPackingListExportEmailMapi = new CommandBinding(CommandExportPdfMapiNonGroupedPackagingList, ButtonExportPdfMapiNonGroupedPackagingList_Click, CanExportPackList);
            CommandBindings.Add(bindNonGroupedPackingListExportEmailMapi);
            ButtonExport.ButtonExportEmailMapi.ExportPdfNonGroupedPackingListButton.Command = CommandExportPdfMapiNonGroupedPackagingList;

            CommandBinding bindRapportExportEmailMapi = new CommandBinding(CommandExportPdfMapiRapport, ButtonExportPdfMapiRapport_Click, CanExport);
            CommandBindings.Add(bindRapportExportEmailMapi);
            ButtonExport.ButtonExportEmailMapi.ExportPdfRapportButton.Command = CommandExportPdfMapiRapport;

            // The print group mirrors the PDF-file group, including the device-checks entry at the
            // end. Each print command is distinct from its PDF counterpart, so each print button
            // can be rebound without affecting the file export.
            CommandBinding bindProcessExportPrint = new CommandBinding(CommandExportPrintProcess, ButtonExportPrintProcess_Click, CanExport);
            CommandBindings.Add(bindProcessExportPrint);
            ButtonExport.ButtonExportPrint.ExportPrintProcessButton.Command = CommandExportPrintProcess;

            CommandBinding bindProcessWithoutAttachmentsExportPrint = new CommandBinding(CommandExportPrintProcessWithoutAttachments, ButtonExportPrintProcessWithoutAttachments_Click, CanExport);
            CommandBindings.Add(bindProcessWithoutAttachmentsExportPrint);
            ButtonExport.ButtonExportPrint.ExportPrintProcessWithoutAttachmentsButton.Command = CommandExportPrintProcessWithoutAttachments;

            CommandBinding bindPackingListExportPrint = new CommandBinding(CommandExportPrintPackingList, ButtonExportPrintPackingList_Click, CanExportPackList);
            CommandBindings.Add(bindPackingListExportPrint);
            ButtonExport.ButtonExportPrint.ExportPrintPackingListButton.Command = CommandExportPrintPackingList;

            CommandBinding bindSummarizedPackingListExportPrint = new CommandBinding(CommandExportPrintSummarizedPackingList, ButtonExportPrintSummarizedPackingList_Click, CanExportPackList);
            CommandBindings.Add(bindSummarizedPackingListExportPrint);
            ButtonExport.ButtonExportPrint.ExportPrintSummarizedPackingListButton.Command = CommandExportPrintSummarizedPackingList;

            CommandBinding bindProcessExportPrintGroupedBySubGroupAndTrade = new CommandBinding(CommandExportPrintGroupedBySubGroupAndTradePackingList, ButtonExportPrintGroupedBySubGroupAndTradePackingList_Click, CanExportPackList);
            CommandBindings.Add(bindProcessExportPrintGroupedBySubGroupAndTrade);
            ButtonExport.ButtonExportPrint.ExportPrintGroupedBySubGroupAndTradePackingListButton.Command = CommandExportPrintGroupedBySubGroupAndTradePackingList;

            CommandBinding bindGroupedByTradePackagingListExportPrint = new CommandBinding(CommandExportPrintGroupedByTragePackagingList, ButtonExportPrintGroupedByTragePackagingList_Click, CanExportPackList);
            CommandBindings.Add(bindGroupedByTradePackagingListExportPrint);
            ButtonExport.ButtonExportPrint.ExportPrintGroupedByTradePackingListButton.Command = CommandExportPrintGroupedByTragePackagingList;

            CommandBinding bindNonGroupedPackingListExportPrint = new CommandBinding(CommandExportPrintNonGroupedPackagingList, ButtonExportPrintNonGroupedPackagingList_Click, CanExportPackList);
            CommandBindings.Add(bindNonGroupedPackingListExportPrint);
            ButtonExport.ButtonExportPrint.ExportPrintNonGroupedPackingListButton.Command = CommandExportPrintNonGroupedPackagingList;

            CommandBinding bindRapportExportPrint = new CommandBinding(CommandExportPrintRapport, ButtonExportPrintRapport_Click, CanExport);
            CommandBindings.Add(bindRapportExportPrint);
            ButtonExport.ButtonExportPrint.ExportPrintRapportButton.Command = CommandExportPrintRapport;

            // Device-checks printing uses CanExport, matching the PDF device-checks binding above.
            CommandBinding bindDeviceChecksExportPrint = new CommandBinding(CommandExportPrintDeviceChecks, ButtonExportPrintDeviceChecks_Click, CanExport);
            CommandBindings.Add(bindDeviceChecksExportPrint);
            ButtonExport.ButtonExportPrint.ExportPrintDeviceChecksButton.Command = CommandExportPrintDeviceChecks;

            // This letter command sits on the export button and is gated by CanConvert. It is
            // bound separately from ProcessCommands.ConvertToLetter further down, which has its
            // own handler and its own can-execute check.
            CommandBinding bindConvertToLetter = new CommandBinding(CommandConvertToLetter, ButtonConvertToLetter_Click, CanConvert);
            this.CommandBindings.Add(bindConvertToLetter);
            ButtonExport.ButtonConvertToLetter.Command = CommandConvertToLetter;

            // The can-execute check is an inline lambda that hands the event args to CheckRights
            // with a READ right on SERVICEMODELERRORSOLUTION. It sets nothing on the args itself,
            // so whatever CheckRights sets on them decides whether the button is enabled.
            CommandBinding bindShowErrorSolutions = new CommandBinding(CommandShowErrorSolutions, CommandShowErrorSolutions_Executed, (s, e) => { CheckRights(e, "SERVICEMODELERRORSOLUTION", "READ"); });
            this.CommandBindings.Add(bindShowErrorSolutions);
            ButtonShowErrorSolutions.Command = CommandShowErrorSolutions;

            // The command is enabled only when all three conditions hold: the current user's
            // combined rights bit mask proves REMINDER/CREATE against the configuration, a process
            // is loaded, and that process is stored. The && operators short-circuit left to right,
            // so the rights lookup on _dataCollection.CurrentUser runs before the null check on
            // _process. Example: a user with the right who is editing a new, unsaved process sees
            // IsStored false, and the button stays disabled.
            CommandBinding bindCreateReminder = new CommandBinding(CommandCreateReminder, CommandCreateReminder_Executed, (s, e) => { e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "REMINDER", "CREATE") && _process != null && _process.IsStored; });
            this.CommandBindings.Add(bindCreateReminder);
            ButtonCreateReminder.Command = CommandCreateReminder;

            // From here on the conversion commands come from the static ProcessCommands class and
            // are bound inline, each with its own Executed handler and Can… check. The command
            // object is set on the matching sub-button of ButtonConvertProcess.
            CommandBindings.Add(new CommandBinding(ProcessCommands.ConvertToOffer, CommandConvertToOfferExecuted, CanConvertToOffer));
            ButtonConvertProcess.ConvertToOffer.Command = ProcessCommands.ConvertToOffer;

            CommandBindings.Add(new CommandBinding(ProcessCommands.ConvertToConfirmation, CommandConvertToConfirmationExecuted, CanConvertToConfirmation));
            ButtonConvertProcess.ConvertToConfirmation.Command = ProcessCommands.ConvertToConfirmation;

            CommandBindings.Add(new CommandBinding(ProcessCommands.ConvertToFullInvoice, CommandConvertToFullInvoiceExecuted, CanConvertToInvoice));
            ButtonConvertProcess.ConvertToFullInvoice.Command = ProcessCommands.ConvertToFullInvoice;

            // Full, partial, progress-billing, partial-runtime, pro-forma and down-payment
            // invoices are separate commands with separate gates. This lets each conversion target
            // be offered or hidden on its own.
            CommandBindings.Add(new CommandBinding(ProcessCommands.ConvertToPartialInvoice, CommandConvertToPartialInvoiceExecuted, CanConvertToPartialInvoice));
            ButtonConvertProcess.ConvertToPartialInvoice.Command = ProcessCommands.ConvertToPartialInvoice;

            CommandBindings.Add(new CommandBinding(ProcessCommands.ConvertToProgressBillingInvoice, CommandConvertToProgressBillingInvoiceExecuted, CanConvertToProgressBillingInvoice));
            ButtonConvertProcess.ConvertToProgressBillingInvoice.Command = ProcessCommands.ConvertToProgressBillingInvoice;

            CommandBindings.Add(new CommandBinding(ProcessCommands.ConvertToPartialRuntimeInvoice, CommandConvertToPartialRuntimeInvoiceExecuted, CanConvertToPartialRuntimeInvoice));
            ButtonConvertProcess.ConvertToPartialRuntimeInvoice.Command = ProcessCommands.ConvertToPartialRuntimeInvoice;

            CommandBindings.Add(new CommandBinding(ProcessCommands.ConvertToProformaInvoice, CommandConvertToProformaInvoiceExecuted, CanConvertToProformaInvoice));
            ButtonConvertProcess.ConvertToProformaInvoice.Command = ProcessCommands.ConvertToProformaInvoice;

            CommandBindings.Add(new CommandBinding(ProcessCommands.ConvertToDownPaymentInvoice, CommandConvertToDownPaymentInvoiceExecuted, CanConvertToDownPaymentInvoice));
            ButtonConvertProcess.ConvertToDownPaymentInvoice.Command = ProcessCommands.ConvertToDownPaymentInvoice;

            CommandBindings.Add(new CommandBinding(ProcessCommands.ConvertToCreditNote, CommandConvertToCreditNoteExecuted, CanConvertToCreditNote));
            ButtonConvertProcess.ConvertToCreditNote.Command = ProcessCommands.ConvertToCreditNote;

            CommandBindings.Add(new CommandBinding(ProcessCommands.ConvertToConfigurableCreditNote, CommandConvertToConfigurableCreditNoteExecuted, CanConvertToConfigurableCreditNote));
            ButtonConvertProcess.ConvertToConfigurableCreditNote.Command = ProcessCommands.ConvertToConfigurableCreditNote;

            CommandBindings.Add(new CommandBinding(ProcessCommands.ConvertToPartialRuntimeCreditNote, CommandConvertToPartialRuntimeCreditNoteExecuted, CanConvertToPartialRuntimeCreditNote));
            ButtonConvertProcess.ConvertToPartialRuntimeCreditNote.Command = ProcessCommands.ConvertToPartialRuntimeCreditNote;

            // Full and partial delivery notes are likewise bound as two independent commands.
            CommandBindings.Add(new CommandBinding(ProcessCommands.ConvertToFullDeliveryNote, CommandConvertToFullDeliveryNoteExecuted, CanConvertToFullDeliveryNote));
            ButtonConvertProcess.ConvertToFullDeliveryNote.Command = ProcessCommands.ConvertToFullDeliveryNote;

            CommandBindings.Add(new CommandBinding(ProcessCommands.ConvertToPartialDeliveryNote, CommandConvertToPartialDeliveryNoteExecuted, CanConvertToPartialDeliveryNote));
            ButtonConvertProcess.ConvertToPartialDeliveryNote.Command = ProcessCommands.ConvertToPartialDeliveryNote;

            // The button member is named ConvertToReli while the command is ConvertToReLi; the
            // button is used under its own name as it stands.
            CommandBindings.Add(new CommandBinding(ProcessCommands.ConvertToReLi, CommandConvertToReLiExecuted, CanConvertToReLi));
            ButtonConvertProcess.ConvertToReli.Command = ProcessCommands.ConvertToReLi;

            CommandBindings.Add(new CommandBinding(ProcessCommands.ConvertToReminder, CommandConvertToReminderExecuted, CanConvertToReminder));
            ButtonConvertProcess.ConvertToReminder.Command = ProcessCommands.ConvertToReminder;

            CommandBindings.Add(new CommandBinding(ProcessCommands.ConvertToInquiry, CommandConvertToInquiryExecuted, CanConvertToInquiry));
            ButtonConvertProcess.ConvertToInquiry.Command = ProcessCommands.ConvertToInquiry;

            CommandBindings.Add(new CommandBinding(ProcessCommands.ConvertToOrder, CommandConvertToOrderExecuted, CanConvertToOrder));
            ButtonConvertProcess.ConvertToOrder.Command = ProcessCommands.ConvertToOrder;

            // The incoming-document conversions (full, partial and down-payment incoming invoice,
            // incoming credit notes, receipt note, return delivery) follow the same pattern, one
            // command and one gate each.
            CommandBindings.Add(new CommandBinding(ProcessCommands.ConvertToFullIncomingInvoice, CommandConvertToFullIncomingInvoiceExecuted, CanConvertToFullIncomingInvoice));
            ButtonConvertProcess.ConvertToFullIncomingInvoice.Command = ProcessCommands.ConvertToFullIncomingInvoice;

            CommandBindings.Add(new CommandBinding(ProcessCommands.ConvertToPartialIncomingInvoice, CommandConvertToPartialIncomingInvoiceExecuted, CanConvertToPartialIncomingInvoice));
            ButtonConvertProcess.ConvertToPartialIncomingInvoice.Command = ProcessCommands.ConvertToPartialIncomingInvoice;

            CommandBindings.Add(new CommandBinding(ProcessCommands.ConvertToDownPaymentIncomingInvoice, CommandConvertToDownPaymentIncomingInvoiceExecuted, CanConvertToDownPaymentIncomingInvoice));
            ButtonConvertProcess.ConvertToDownPaymentIncomingInvoice.Command = ProcessCommands.ConvertToDownPaymentIncomingInvoice;

            CommandBindings.Add(new CommandBinding(ProcessCommands.ConvertToIncomingCreditNote, CommandConvertToIncomingCreditNoteExecuted, CanConvertToIncomingCreditNote));
            ButtonConvertProcess.ConvertToIncomingCreditNote.Command = ProcessCommands.ConvertToIncomingCreditNote;

            CommandBindings.Add(new CommandBinding(ProcessCommands.ConvertToConfigurableIncomingCreditNote, CommandConvertToConfigurableIncomingCreditNoteExecuted, CanConvertToConfigurableIncomingCreditNote));
            ButtonConvertProcess.ConvertToConfigurableIncomingCreditNote.Command = ProcessCommands.ConvertToConfigurableIncomingCreditNote;

            CommandBindings.Add(new CommandBinding(ProcessCommands.ConvertToReceiptNote, CommandConvertToReceiptNoteExecuted, CanConvertToReceiptNote));
            ButtonConvertProcess.ConvertToReceiptNote.Command = ProcessCommands.ConvertToReceiptNote;

            CommandBindings.Add(new CommandBinding(ProcessCommands.ConvertToReturnDelivery, CommandConvertToReturnDeliveryExecuted, CanConvertToReturnDelivery));
            ButtonConvertProcess.ConvertToReturnDelivery.Command = ProcessCommands.ConvertToReturnDelivery;

            // The service-to-order conversion uses the _Executed naming style for its handler but
            // is bound exactly like the conversions above.
            CommandBindings.Add(new CommandBinding(ProcessCommands.ConvertServiceToOrder, CommandConvertServiceToOrder_Executed, CanConvertServiceToOrder));
            ButtonConvertProcess.ConvertServiceToOrder.Command = ProcessCommands.ConvertServiceToOrder;

            // This ProcessCommands letter conversion is gated by CanConvertToLetter, not by the
            // CanConvert check used for the export-menu letter command above.
            CommandBindings.Add(new CommandBinding(ProcessCommands.ConvertToLetter, CommandConvertToLetter_Executed, CanConvertToLetter));
            ButtonConvertProcess.ConvertToLetter.Command = ProcessCommands.ConvertToLetter;

            // No button's Command is set for revisions here. The binding takes effect for any
            // source inside the window's element tree that raises ProcessCommands.CreateRevision,
            // and CanCreateRevision decides whether that source is enabled.
            CommandBindings.Add(new CommandBinding(ProcessCommands.CreateRevision, CommandCreateRevisionExecuted, CanCreateRevision));

            // As with revisions, only the binding is registered. Any element in the window that
            // raises ProcessCommands.ConvertSellingToInstallation is routed to this handler and
            // gate.
            CommandBindings.Add(new CommandBinding(ProcessCommands.ConvertSellingToInstallation, CommandConvertSellingToInstallation_Executed, CanConvertSellingToInstallation));

            // Ctrl+S is attached to CommandApply rather than to CommandSave.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            // Ctrl+Enter is attached to CommandSave.
            Auxiliaries.AddKeyGesture(this, Key.Enter, ModifierKeys.Control, CommandSave);
            // Escape with no modifier keys is attached to CommandCancel.
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }
    }
}
