/*
 * Connects each process command of ProcessUserControl to its Executed and CanExecute handlers,
 * gives many of them to ribbon buttons, grid buttons and keyboard shortcuts, and records most of
 * them by name in _commandCollection. One method, HandleCommandBindings, does all of this in one
 * pass, and the handlers it names are methods of ProcessUserControl. The last steps depend on the
 * earlier ones. The named commands, together with _bindingCollection and _dataCollection, go into
 * a ProcessContextMenu. That object builds the right-click menus for the main process grid and for
 * the two connected-process grids. Ribbon and the grids must already exist when it runs, because
 * it dereferences them directly.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.Visuals;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.ContextMenu;
using IxriNo.Visuals.Controller;
using CyraRex;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Button = System.Windows.Controls.Button;
using Image = System.Windows.Controls.Image;
using DataTable = System.Data.DataTable;
using DataGrid = System.Windows.Controls.DataGrid;
using System.Windows.Data;

namespace CyraRex
{
    /// <summary>
    /// Interaktionslogik für ProcessUserControl.xaml
    /// </summary>
    public partial class ProcessUserControl : INotifyPropertyChanged, IxriNo.Visuals.ITabUserControl, ICommandPostProcessor
    {
        #region HandleCommandBindings

        /// <summary>
        /// Fills CommandBindings, _commandCollection, _bindingCollection and _contextMenus, and
        /// sets Command on ribbon and grid buttons. Each call appends a fresh set of CommandBinding
        /// objects and builds three new context menus. Nothing here removes what an earlier call
        /// added. Most blocks below follow one pattern. A CommandBinding ties a routed command to
        /// the method that runs it and to the method that decides whether it may run. The binding
        /// is added to this control. Optionally a button receives the command, and the command is
        /// stored under a string key.
        /// </summary>
        private void HandleCommandBindings()
        {

            // The ribbon's New button brings its own commands, bindings and CommandBinding
            // objects. Merging them first puts them in the same collections as the process
            // commands, so the context menu built at the end and this control's routing see them
            // too. Nothing here checks their keys against the keys added below.
            _commandCollection.AddRange(Ribbon.NewButton.CommandCollection);
            _bindingCollection.AddRange(Ribbon.NewButton.BindingCollection);
            // Adding the New button's CommandBinding objects to this control means a routed
            // command from that button, raised inside this control, finds its handlers in this
            // control's CommandBindings.
            CommandBindings.AddRange(Ribbon.NewButton.CommandBindings);


            // The CanExecute handler given as the third argument is what WPF queries whenever it
            // requeries command state. Here CanCreateQuickInvoiceRental alone decides when the
            // quick rental invoice can be created, and with it whether the button below is
            // enabled.
            CommandBinding commandBinding1 = new CommandBinding(CommandNewQuickRentalInvoice,
                CommandNewQuickRentalInvoiceExecuted,
                CanCreateQuickInvoiceRental);
            CommandBindings.Add(commandBinding1);
            // A button whose Command is a routed command raises it on click and disables itself
            // while the CanExecute handler found by routing reports false. Clicks on a disabled
            // rental quick-invoice button therefore never reach
            // CommandNewQuickRentalInvoiceExecuted.
            Ribbon.NewQuickInvoiceButton.NewQuickRentalInvoiceButton.Command = CommandNewQuickRentalInvoice;
            // nameof turns the field name into the key, here "CommandNewQuickRentalInvoice".
            // Renaming the field therefore also renames the key that ProcessContextMenu later
            // receives in _commandCollection.
            _commandCollection.Add(nameof(CommandNewQuickRentalInvoice), CommandNewQuickRentalInvoice);

            // Same wiring as the rental quick invoice, but gated by CanCreateQuickInvoiceSelling
            // and bound to the selling item of the same NewQuickInvoiceButton group. Each quick
            // invoice type is enabled on its own, not as a group.
            CommandBinding commandBinding2 = new CommandBinding(CommandNewQuickSellingInvoice,
                CommandNewQuickSellingInvoiceExecuted,
                CanCreateQuickInvoiceSelling);
            CommandBindings.Add(commandBinding2);
            Ribbon.NewQuickInvoiceButton.NewQuickSellingInvoiceButton.Command = CommandNewQuickSellingInvoice;
            _commandCollection.Add(nameof(CommandNewQuickSellingInvoice), CommandNewQuickSellingInvoice);

            // The service quick invoice completes the three outgoing quick invoice types. All
            // three share one ribbon group, but each has its own Executed and CanExecute pair.
            CommandBinding commandBinding3 = new CommandBinding(CommandNewQuickServiceInvoice,
                CommandNewQuickServiceInvoiceExecuted,
                CanCreateQuickInvoiceService);
            CommandBindings.Add(commandBinding3);
            Ribbon.NewQuickInvoiceButton.NewQuickServiceInvoiceButton.Command = CommandNewQuickServiceInvoice;
            _commandCollection.Add(nameof(CommandNewQuickServiceInvoice), CommandNewQuickServiceInvoice);

            // The next three blocks repeat the quick invoice wiring for incoming invoices: rent,
            // purchase and service. Their CanExecute handlers are separate from the outgoing ones,
            // so a change to the outgoing rules does not reach these.
            CommandBinding commandBinding4 = new CommandBinding(CommandNewQuickRentIncomingInvoice,
                CommandNewQuickRentIncomingInvoiceExecuted,
                CanCreateQuickIncomingInvoiceRent);
            CommandBindings.Add(commandBinding4);
            Ribbon.NewQuickInvoiceButton.NewQuickRentIncomingInvoiceButton.Command = CommandNewQuickRentIncomingInvoice;
            _commandCollection.Add(nameof(CommandNewQuickRentIncomingInvoice), CommandNewQuickRentIncomingInvoice);

            // Purchase is the only incoming quick invoice type without an outgoing counterpart
            // here; the outgoing side has selling instead.
            CommandBinding commandBinding5 = new CommandBinding(CommandNewQuickPurchaseIncomingInvoice,
                CommandNewQuickPurchaseIncomingInvoiceExecuted,
                CanCreateQuickIncomingInvoicePurchase);
            CommandBindings.Add(commandBinding5);
            Ribbon.NewQuickInvoiceButton.NewQuickPurchaseIncomingInvoiceButton.Command = CommandNewQuickPurchaseIncomingInvoice;
            _commandCollection.Add(nameof(CommandNewQuickPurchaseIncomingInvoice), CommandNewQuickPurchaseIncomingInvoice);

            CommandBinding commandBinding6 = new CommandBinding(CommandNewQuickServiceIncomingInvoice,
                CommandNewQuickServiceIncomingInvoiceExecuted,
                CanCreateQuickIncomingInvoiceService);
            CommandBindings.Add(commandBinding6);
            Ribbon.NewQuickInvoiceButton.NewQuickServiceIncomingInvoiceButton.Command = CommandNewQuickServiceIncomingInvoice;
            _commandCollection.Add(nameof(CommandNewQuickServiceIncomingInvoice), CommandNewQuickServiceIncomingInvoice);

            // Editing gets the ribbon Edit button and Key.E through Auxiliaries.AddKeyGesture on
            // the whole control, so the shortcut is tied to this control rather than to a single
            // grid. This overload takes no modifier argument; which modifiers, if any, it applies
            // is left to Auxiliaries.
            CommandBinding commandBindingC = new CommandBinding(CommandEditProcess,
                CommandEditProcessExecuted,
                CanEditProcess);
            CommandBindings.Add(commandBindingC);
            Ribbon.EditButton.Command = CommandEditProcess;
            _commandCollection.Add(nameof(CommandEditProcess), CommandEditProcess);
            Auxiliaries.AddKeyGesture(this, Key.E, CommandEditProcess);

            // CommandConnectProcess reuses CanEditProcess, so connecting is allowed exactly when
            // editing is. A change to CanEditProcess therefore moves the Edit button, this command
            // and CommandSlipRuntime together. No ribbon button is set for it here.
            CommandBinding commandBinding21 = new CommandBinding(CommandConnectProcess,
                CommandConnectProcessExecuted,
                CanEditProcess);
            CommandBindings.Add(commandBinding21);
            _commandCollection.Add(nameof(CommandConnectProcess), CommandConnectProcess);


            // The alternate edit command has its own guard, CanEditProcessAlternateHandler. It can
            // therefore be enabled while CommandEditProcess is not, or the reverse, even though
            // both edit the process.
            CommandBinding commandBindingCA = new CommandBinding(CommandEditProcessAlternateHandler,
                CommandEditProcessAlternateHandlerExecuted,
                CanEditProcessAlternateHandler);
            CommandBindings.Add(commandBindingCA);
            _commandCollection.Add(nameof(CommandEditProcessAlternateHandler), CommandEditProcessAlternateHandler);


            // Editing positions has a guard separate from CanEditProcess, so the positions of a
            // process may be editable under other conditions than the process itself.
            CommandBinding commandBindingEP = new CommandBinding(CommandEditProcessPositions,
                CommandEditProcessPositionsExecuted,
                CanEditProcessPositions);
            CommandBindings.Add(commandBindingEP);
            _commandCollection.Add(nameof(CommandEditProcessPositions), CommandEditProcessPositions);

            // CommandSlipRuntime is the third command guarded by CanEditProcess, alongside the
            // Edit button and CommandConnectProcess.
            CommandBinding commandBinding23 = new CommandBinding(CommandSlipRuntime,
                CommandSlipRuntimeExecuted,
                CanEditProcess);
            CommandBindings.Add(commandBinding23);
            _commandCollection.Add(nameof(CommandSlipRuntime), CommandSlipRuntime);

            // Deleting gets the ribbon Delete button and the Delete key with ModifierKeys.None.
            // Unlike the other shortcuts here, the key gesture goes to DataGridProcesses, not to
            // this control, so it is tied to the main grid. Every route still passes through
            // CanDeleteProcess before CommandDeleteProcessExecuted runs.
            CommandBinding commandBindingD = new CommandBinding(CommandDeleteProcess,
                CommandDeleteProcessExecuted,
                CanDeleteProcess);
            CommandBindings.Add(commandBindingD);
            Ribbon.DeleteButton.Command = CommandDeleteProcess;
            _commandCollection.Add(nameof(CommandDeleteProcess), CommandDeleteProcess);
            Auxiliaries.AddKeyGesture(DataGridProcesses, Key.Delete, ModifierKeys.None, CommandDeleteProcess);

            // Copying uses the shared ProcessCommands.Copy from the Visuals library rather than a
            // field of this control. It is not stored in _commandCollection by name here, but it
            // still gets the ribbon Copy button and Key.D on this control.
            var commandBinding26 = new CommandBinding(IxriNo.Visuals.Commands.ProcessCommands.Copy,
                CommandCopyProcessExecuted,
                CanCopyProcess);
            CommandBindings.Add(commandBinding26);
            Ribbon.CopyButton.Command = IxriNo.Visuals.Commands.ProcessCommands.Copy;
            Auxiliaries.AddKeyGesture(this, Key.D, IxriNo.Visuals.Commands.ProcessCommands.Copy);


            // Status changes are guarded by CanChangeProcessStatus and get no ribbon button in
            // this method. The key "CommandUpdateStatus" is the only place this method exposes the
            // command beyond its binding.
            CommandBinding commandBinding12 = new CommandBinding(CommandUpdateStatus,
                CommandUpdateStatusExecuted,
                CanChangeProcessStatus);
            CommandBindings.Add(commandBinding12);
            _commandCollection.Add(nameof(CommandUpdateStatus), CommandUpdateStatus);

            CommandBinding commandBinding13 = new CommandBinding(CommandCopyProcessIdentifier,
                CommandCopyProcessIdentifierExecuted,
                CanCopyProcessIdentifier);
            CommandBindings.Add(commandBinding13);
            _commandCollection.Add(nameof(CommandCopyProcessIdentifier), CommandCopyProcessIdentifier);
            // This shortcut passes Key.C together with Shift and Control explicitly. That differs
            // from the Key.E, Key.D and Key.P calls, which leave modifiers to the overload of
            // AddKeyGesture.
            Auxiliaries.AddKeyGesture(this, Key.C, ModifierKeys.Shift, ModifierKeys.Control, CommandCopyProcessIdentifier);

            // The conversion commands come from ProcessCommands and are bound to the items of the
            // ribbon's ProcessingProcessButton. None of them is stored in _commandCollection in
            // this stretch. Each conversion target has its own CanExecute handler, so for one
            // selected process the ribbon can enable ConvertToOffer while ConvertToConfirmation
            // stays disabled.
            CommandBinding commandBinding27 = new CommandBinding(IxriNo.Visuals.Commands.ProcessCommands.ConvertToOffer,
                CommandConvertToOfferExecuted,
                CanConvertToOffer);
            CommandBindings.Add(commandBinding27);
            Ribbon.ProcessingProcessButton.ConvertToOffer.Command = IxriNo.Visuals.Commands.ProcessCommands.ConvertToOffer;

            // A confirmation conversion is guarded by CanConvertToConfirmation, which is
            // independent of CanConvertToOffer, even though both come from the same selected
            // process.
            CommandBinding commandBinding30 = new CommandBinding(IxriNo.Visuals.Commands.ProcessCommands.ConvertToConfirmation,
                CommandConvertToConfirmationExecuted,
                CanConvertToConfirmation);
            CommandBindings.Add(commandBinding30);
            Ribbon.ProcessingProcessButton.ConvertToConfirmation.Command = IxriNo.Visuals.Commands.ProcessCommands.ConvertToConfirmation;

            // The full invoice conversion is guarded by CanConvertToInvoice, not by a handler
            // named after the full invoice. The partial, partial runtime, proforma, down payment
            // and progress billing variants below each use their own guard, so none of them
            // follows a change to CanConvertToInvoice.
            CommandBinding commandBinding31 = new CommandBinding(IxriNo.Visuals.Commands.ProcessCommands.ConvertToFullInvoice,
              CommandConvertToFullInvoiceExecuted,
              CanConvertToInvoice);
            CommandBindings.Add(commandBinding31);
            Ribbon.ProcessingProcessButton.ConvertToFullInvoice.Command = IxriNo.Visuals.Commands.ProcessCommands.ConvertToFullInvoice;

            CommandBinding commandBinding32 = new CommandBinding(IxriNo.Visuals.Commands.ProcessCommands.ConvertToPartialInvoice,
             CommandConvertToPartialInvoiceExecuted,
             CanConvertToPartialInvoice);
            CommandBindings.Add(commandBinding32);
            Ribbon.ProcessingProcessButton.ConvertToPartialInvoice.Command = IxriNo.Visuals.Commands.ProcessCommands.ConvertToPartialInvoice;

            // The partial runtime invoice has its own Executed and CanExecute pair, separate from
            // the plain partial invoice above.
            var commandBinding34 = new CommandBinding(IxriNo.Visuals.Commands.ProcessCommands.ConvertToPartialRuntimeInvoice,
                CommandConvertToPartialRuntimeInvoiceExecuted,
                CanConvertToPartialRuntimeInvoice);
            CommandBindings.Add(commandBinding34);
            Ribbon.ProcessingProcessButton.ConvertToPartialRuntimeInvoice.Command = IxriNo.Visuals.Commands.ProcessCommands.ConvertToPartialRuntimeInvoice;

            CommandBinding commandBinding33 = new CommandBinding(IxriNo.Visuals.Commands.ProcessCommands.ConvertToProformaInvoice,
               CommandConvertToProformaInvoiceExecuted,
               CanConvertToProformaInvoice);
            CommandBindings.Add(commandBinding33);
            Ribbon.ProcessingProcessButton.ConvertToProformaInvoice.Command = IxriNo.Visuals.Commands.ProcessCommands.ConvertToProformaInvoice;

            // Down payment invoices and, after them, progress billing invoices each get a separate
            // ribbon item and guard inside the same ProcessingProcessButton menu.
            CommandBinding commandBinding35 = new CommandBinding(IxriNo.Visuals.Commands.ProcessCommands.ConvertToDownPaymentInvoice,
                CommandConvertToDownPaymentInvoiceExecuted,
                CanConvertToDownPaymentInvoice);
            CommandBindings.Add(commandBinding35);
            Ribbon.ProcessingProcessButton.ConvertToDownPaymentInvoice.Command = IxriNo.Visuals.Commands.ProcessCommands.ConvertToDownPaymentInvoice;

            var commandBinding36 = new CommandBinding(IxriNo.Visuals.Commands.ProcessCommands.ConvertToProgressBillingInvoice,
                CommandConvertToProgressBillingInvoiceExecuted,
                CanConvertToProgressBillingInvoice);
            CommandBindings.Add(commandBinding36);
            Ribbon.ProcessingProcessButton.ConvertToProgressBillingInvoice.Command = IxriNo.Visuals.Commands.ProcessCommands.ConvertToProgressBillingInvoice;

            // There are three credit note conversions: plain, configurable and partial runtime.
            // Each has its own handler pair, so enabling one says nothing about the other two.
            CommandBinding commandBinding38 = new CommandBinding(IxriNo.Visuals.Commands.ProcessCommands.ConvertToCreditNote,
                CommandConvertToCreditNoteExecuted,
                CanConvertToCreditNote);
            CommandBindings.Add(commandBinding38);
            Ribbon.ProcessingProcessButton.ConvertToCreditNote.Command = IxriNo.Visuals.Commands.ProcessCommands.ConvertToCreditNote;

            CommandBinding commandBinding39 = new CommandBinding(IxriNo.Visuals.Commands.ProcessCommands.ConvertToConfigurableCreditNote,
                CommandConvertToConfigurableCreditNoteExecuted,
                CanConvertToConfigurableCreditNote);
            CommandBindings.Add(commandBinding39);
            Ribbon.ProcessingProcessButton.ConvertToConfigurableCreditNote.Command = IxriNo.Visuals.Commands.ProcessCommands.ConvertToConfigurableCreditNote;

            var commandBinding37 = new CommandBinding(IxriNo.Visuals.Commands.ProcessCommands.ConvertToPartialRuntimeCreditNote,
                CommandConvertToPartialRuntimeCreditNoteExecuted,
                CanConvertToPartialRuntimeCreditNote);
            CommandBindings.Add(commandBinding37);
            Ribbon.ProcessingProcessButton.ConvertToPartialRuntimeCreditNote.Command = IxriNo.Visuals.Commands.ProcessCommands.ConvertToPartialRuntimeCreditNote;

            // Delivery notes exist as a full and a partial conversion, guarded by
            // CanConvertToFullDeliveryNote and CanConvertToPartialDeliveryNote respectively.
            CommandBinding commandBinding40 = new CommandBinding(IxriNo.Visuals.Commands.ProcessCommands.ConvertToFullDeliveryNote,
                CommandConvertToFullDeliveryNoteExecuted,
                CanConvertToFullDeliveryNote);
            CommandBindings.Add(commandBinding40);
            Ribbon.ProcessingProcessButton.ConvertToFullDeliveryNote.Command = IxriNo.Visuals.Commands.ProcessCommands.ConvertToFullDeliveryNote;

            CommandBinding commandBinding41 = new CommandBinding(IxriNo.Visuals.Commands.ProcessCommands.ConvertToPartialDeliveryNote,
                CommandConvertToPartialDeliveryNoteExecuted,
                CanConvertToPartialDeliveryNote);
            CommandBindings.Add(commandBinding41);
            Ribbon.ProcessingProcessButton.ConvertToPartialDeliveryNote.Command = IxriNo.Visuals.Commands.ProcessCommands.ConvertToPartialDeliveryNote;

            // The command member is spelled ConvertToReLi, while the ribbon item is ConvertToReli.
            // Both names refer to the same wiring here, so a text search for one spelling finds
            // only half of it.
            CommandBinding commandBinding44 = new CommandBinding(IxriNo.Visuals.Commands.ProcessCommands.ConvertToReLi,
                CommandConvertToReLiExecuted,
                CanConvertToReLi);
            CommandBindings.Add(commandBinding44);
            Ribbon.ProcessingProcessButton.ConvertToReli.Command = IxriNo.Visuals.Commands.ProcessCommands.ConvertToReLi;

            // The reminder conversion is guarded by CanConvertToReminder.
            // CommandCreateProcessReminder, further down, has a separate guard and handler.
            CommandBinding commandBinding45 = new CommandBinding(IxriNo.Visuals.Commands.ProcessCommands.ConvertToReminder,
                CommandConvertToReminderExecuted,
                CanConvertToReminder);
            CommandBindings.Add(commandBinding45);
            Ribbon.ProcessingProcessButton.ConvertToReminder.Command = IxriNo.Visuals.Commands.ProcessCommands.ConvertToReminder;

            CommandBinding commandBinding46 = new CommandBinding(IxriNo.Visuals.Commands.ProcessCommands.ConvertToInquiry,
                CommandConvertToInquiryExecuted,
                CanConvertToInquiry);
            CommandBindings.Add(commandBinding46);
            Ribbon.ProcessingProcessButton.ConvertToInquiry.Command = IxriNo.Visuals.Commands.ProcessCommands.ConvertToInquiry;

            // The order conversion is the last outgoing conversion before the incoming invoice
            // group; CommandConvertToOrderExecuted is distinct from the handler of
            // ConvertServiceToOrder below.
            CommandBinding commandBinding47 = new CommandBinding(IxriNo.Visuals.Commands.ProcessCommands.ConvertToOrder,
              CommandConvertToOrderExecuted,
              CanConvertToOrder);
            CommandBindings.Add(commandBinding47);
            Ribbon.ProcessingProcessButton.ConvertToOrder.Command = IxriNo.Visuals.Commands.ProcessCommands.ConvertToOrder;

            #region Incoming Invoices

            // The incoming side repeats the conversion pattern for incoming documents: full,
            // partial and down payment incoming invoices, plain and configurable incoming credit
            // notes, receipt notes and return deliveries. Every one gets its own guard and its own
            // ProcessingProcessButton item.
            var commandBinding48 = new CommandBinding(IxriNo.Visuals.Commands.ProcessCommands.ConvertToFullIncomingInvoice,
                CommandConvertToFullIncomingInvoiceExecuted,
                CanConvertToFullIncomingInvoice);
            CommandBindings.Add(commandBinding48);
            Ribbon.ProcessingProcessButton.ConvertToFullIncomingInvoice.Command =
                IxriNo.Visuals.Commands.ProcessCommands.ConvertToFullIncomingInvoice;

            CommandBinding commandBinding49 = new CommandBinding(IxriNo.Visuals.Commands.ProcessCommands.ConvertToPartialIncomingInvoice,
                CommandConvertToPartialIncomingInvoiceExecuted,
                CanConvertToPartialIncomingInvoice);
            CommandBindings.Add(commandBinding49);
            Ribbon.ProcessingProcessButton.ConvertToPartialIncomingInvoice.Command = IxriNo.Visuals.Commands.ProcessCommands.ConvertToPartialIncomingInvoice;

            CommandBinding commandBinding50 = new CommandBinding(IxriNo.Visuals.Commands.ProcessCommands.ConvertToDownPaymentIncomingInvoice,
                CommandConvertToDownPaymentIncomingInvoiceExecuted,
                CanConvertToDownPaymentIncomingInvoice);
            CommandBindings.Add(commandBinding50);
            Ribbon.ProcessingProcessButton.ConvertToDownPaymentIncomingInvoice.Command = IxriNo.Visuals.Commands.ProcessCommands.ConvertToDownPaymentIncomingInvoice;

            // Incoming credit notes, like outgoing ones, come as a plain and a configurable
            // variant, each with its own CanExecute handler.
            CommandBinding commandBinding52 = new CommandBinding(IxriNo.Visuals.Commands.ProcessCommands.ConvertToIncomingCreditNote,
                CommandConvertToIncomingCreditNoteExecuted,
                CanConvertToIncomingCreditNote);
            CommandBindings.Add(commandBinding52);
            Ribbon.ProcessingProcessButton.ConvertToIncomingCreditNote.Command = IxriNo.Visuals.Commands.ProcessCommands.ConvertToIncomingCreditNote;

            CommandBinding commandBinding53 = new CommandBinding(IxriNo.Visuals.Commands.ProcessCommands.ConvertToConfigurableIncomingCreditNote,
                CommandConvertToConfigurableIncomingCreditNoteExecuted,
                CanConvertToConfigurableIncomingCreditNote);
            CommandBindings.Add(commandBinding53);
            Ribbon.ProcessingProcessButton.ConvertToConfigurableIncomingCreditNote.Command = IxriNo.Visuals.Commands.ProcessCommands.ConvertToConfigurableIncomingCreditNote;

            CommandBinding commandBinding54 = new CommandBinding(IxriNo.Visuals.Commands.ProcessCommands.ConvertToReceiptNote,
                CommandConvertToReceiptNoteExecuted,
                CanConvertToReceiptNote);
            CommandBindings.Add(commandBinding54);
            Ribbon.ProcessingProcessButton.ConvertToReceiptNote.Command = IxriNo.Visuals.Commands.ProcessCommands.ConvertToReceiptNote;

            // The return delivery binding passes its guard on the same line as its handler; the
            // result is the same three-argument binding as the others.
            var commandBinding55 = new CommandBinding(IxriNo.Visuals.Commands.ProcessCommands.ConvertToReturnDelivery,
                CommandConvertToReturnDeliveryExecuted, CanConvertToReturnDelivery);
            CommandBindings.Add(commandBinding55);
            Ribbon.ProcessingProcessButton.ConvertToReturnDelivery.Command = IxriNo.Visuals.Commands.ProcessCommands.ConvertToReturnDelivery;

            #endregion Incoming Invoices

            // The service-to-order conversion uses handlers with an _Executed suffix instead of
            // the Executed suffix above. The wiring is otherwise identical, including a
            // ProcessingProcessButton item.
            var commandBinding56 = new CommandBinding(IxriNo.Visuals.Commands.ProcessCommands.ConvertServiceToOrder,
                CommandConvertServiceToOrder_Executed, CanConvertServiceToOrder);
            CommandBindings.Add(commandBinding56);
            Ribbon.ProcessingProcessButton.ConvertServiceToOrder.Command = IxriNo.Visuals.Commands.ProcessCommands.ConvertServiceToOrder;

            // Converting to a letter also has a ribbon item, so it is enabled or disabled by
            // CanConvertToLetter like the other conversions.
            var commandBinding57 = new CommandBinding(IxriNo.Visuals.Commands.ProcessCommands.ConvertToLetter,
                CommandConvertToLetter_Executed, CanConvertToLetter);
            CommandBindings.Add(commandBinding57);
            Ribbon.ProcessingProcessButton.ConvertToLetter.Command = IxriNo.Visuals.Commands.ProcessCommands.ConvertToLetter;

            // CreateRevision is only bound. It gets no ribbon item and no _commandCollection entry
            // in this method, so this control handles it only when another command source raises
            // ProcessCommands.CreateRevision inside it.
            var commandBinding58 = new CommandBinding(IxriNo.Visuals.Commands.ProcessCommands.CreateRevision,
                CommandCreateRevisionExecuted, CanCreateRevision);
            CommandBindings.Add(commandBinding58);

            // Unlike the conversions above, the two confirmation revision types are stored in
            // _commandCollection. Their keys are string literals starting with "Command" rather
            // than nameof, so they do not follow a rename of the ProcessCommands members.
            var commandBinding59 = new CommandBinding(IxriNo.Visuals.Commands.ProcessCommands.CreateConfirmationRevisionType1,
                CommandCreateConfirmationRevisionType1Executed, CanCreateConfirmationRevisionType1);
            CommandBindings.Add(commandBinding59);
            _commandCollection.Add("CommandCreateConfirmationRevisionType1", IxriNo.Visuals.Commands.ProcessCommands.CreateConfirmationRevisionType1);

            var commandBinding60 = new CommandBinding(IxriNo.Visuals.Commands.ProcessCommands.CreateConfirmationRevisionType2,
                CommandCreateConfirmationRevisionType2Executed, CanCreateConfirmationRevisionType2);
            CommandBindings.Add(commandBinding60);
            _commandCollection.Add("CommandCreateConfirmationRevisionType2", IxriNo.Visuals.Commands.ProcessCommands.CreateConfirmationRevisionType2);

            // ConvertSellingToInstallation and ShowFollowUps below are bound only, with their own
            // guards, and get no button or collection entry here.
            var commandBinding61 = new CommandBinding(IxriNo.Visuals.Commands.ProcessCommands.ConvertSellingToInstallation,
                CommandConvertSellingToInstallation_Executed, CanConvertSellingToInstallation);
            CommandBindings.Add(commandBinding61);

            var commandBinding63 = new CommandBinding(IxriNo.Visuals.Commands.ProcessCommands.ShowFollowUps,
                CommandShowFollowUpsExecuted, CanShowFollowUps);
            CommandBindings.Add(commandBinding63);

            // Finishing and unfinishing each get a ribbon button and separate guards,
            // CanFinishProcess and CanUnfinishProcess, so which of the two is enabled is decided
            // by those two handlers independently.
            CommandBinding commandBindingF = new CommandBinding(CommandFinishProcess,
                CommandFinishProcessExecuted,
                CanFinishProcess);
            CommandBindings.Add(commandBindingF);
            Ribbon.FinishButton.Command = CommandFinishProcess;
            _commandCollection.Add(nameof(CommandFinishProcess), CommandFinishProcess);

            CommandBinding commandBindingUF = new CommandBinding(CommandUnfinishProcess,
                CommandUnfinishProcessExecuted,
                CanUnfinishProcess);
            CommandBindings.Add(commandBindingUF);
            Ribbon.UnfinishButton.Command = CommandUnfinishProcess;
            _commandCollection.Add(nameof(CommandUnfinishProcess), CommandUnfinishProcess);

            // Authorizing for editing is reachable only through its binding and the key
            // "CommandProcessAuthorizeForEditing"; no button is assigned to it here.
            CommandBinding commandBinding8 = new CommandBinding(CommandProcessAuthorizeForEditing,
                CommandAuthorizeForEditingExecuted,
                CanAuthorizeForEditing);
            CommandBindings.Add(commandBinding8);
            _commandCollection.Add(nameof(CommandProcessAuthorizeForEditing), CommandProcessAuthorizeForEditing);

            // Cancelling a process gets the ribbon Cancel button; CanCancelProcess is independent
            // of CanDeleteProcess and CanFinishProcess.
            CommandBinding commandBinding116 = new CommandBinding(CommandCancelProcess,
                CommandCancelProcessExecuted,
                CanCancelProcess);
            CommandBindings.Add(commandBinding116);
            Ribbon.CancelButton.Command = CommandCancelProcess;
            _commandCollection.Add(nameof(CommandCancelProcess), CommandCancelProcess);



            // Three payment commands share CommandPaymentProcessExecuted: this ribbon command, the
            // context-menu payment and the outgoing payment. They differ only in their CanExecute
            // handlers (CanPayProcessRibbon, CanPayProcessContextMenu,
            // CanPayOutgoingProcessContextMenu). The shared Executed handler can tell them apart
            // only through the Command property of its ExecutedRoutedEventArgs.
            CommandBinding commandBinding18 = new CommandBinding(CommandPaymentProcessRibbon,
                CommandPaymentProcessExecuted,
                CanPayProcessRibbon);
            CommandBindings.Add(commandBinding18);
             Ribbon.PaymentButton.Command = CommandPaymentProcessRibbon;
            _commandCollection.Add(nameof(CommandPaymentProcessRibbon), CommandPaymentProcessRibbon);

            // CommandPaymentProcess has no button, but it is stored by name; its guard
            // CanPayProcessContextMenu is separate from the ribbon's CanPayProcessRibbon.
            CommandBinding commandBinding88 = new CommandBinding(CommandPaymentProcess,
                CommandPaymentProcessExecuted,
                CanPayProcessContextMenu);
            CommandBindings.Add(commandBinding88);
            _commandCollection.Add(nameof(CommandPaymentProcess), CommandPaymentProcess);

            // Collective payment has its own Executed handler, unlike the three single payment
            // commands around it.
            CommandBinding commandBinding19 = new CommandBinding(CommandCollectivePaymentProcess,
                CommandCollectivePaymentProcessExecuted,
                CanCollectivePayProcess);
            CommandBindings.Add(commandBinding19);
            _commandCollection.Add(nameof(CommandCollectivePaymentProcess), CommandCollectivePaymentProcess);

            // The outgoing payment is the third command on CommandPaymentProcessExecuted, gated by
            // CanPayOutgoingProcessContextMenu.
            CommandBinding commandBinding = new CommandBinding(CommandOutgoingPaymentProcess,
                CommandPaymentProcessExecuted,
                CanPayOutgoingProcessContextMenu);
            CommandBindings.Add(commandBinding);
            _commandCollection.Add(nameof(CommandOutgoingPaymentProcess), CommandOutgoingPaymentProcess);

            // Exchange rate assignment and price syncing below each have a dedicated guard, and
            // neither gets a ribbon button here.
            CommandBinding commandBinding25 = new CommandBinding(CommandExchangeRateProcess,
                CommandExchangeRateProcessExecuted,
                CanAssignExchangeRate);
            CommandBindings.Add(commandBinding25);
            _commandCollection.Add(nameof(CommandExchangeRateProcess), CommandExchangeRateProcess);

            CommandBinding commandBinding24 = new CommandBinding(CommandSyncPricesProcess,
                CommandSyncPricesProcessExecuted,
                CanSyncPricesProcess);
            CommandBindings.Add(commandBinding24);
            _commandCollection.Add(nameof(CommandSyncPricesProcess), CommandSyncPricesProcess);



            // The two-argument constructor supplies no CanExecute handler. WPF then treats the
            // command as executable whenever this binding is reached, so check-all, expand-all,
            // collapse-all and search are not disabled by any rule of this control.
            CommandBinding commandBinding64 = new CommandBinding(CommandCheckAllProcesses, CheckAllProcesses);
            CommandBindings.Add(commandBinding64);
            _commandCollection.Add(nameof(CommandCheckAllProcesses), CommandCheckAllProcesses);

            CommandBinding commandBinding65 = new CommandBinding(CommandExpandAllGroups, ExpandAllGroups_Executed);
            CommandBindings.Add(commandBinding65);
            _commandCollection.Add(nameof(CommandExpandAllGroups), CommandExpandAllGroups);

            // Collapse-all mirrors expand-all: both act on groups, and both have no guard.
            CommandBinding commandBinding66 = new CommandBinding(CommandCollapseAllGroups,
                CollapseAllGroups_Executed);
            CommandBindings.Add(commandBinding66);
            _commandCollection.Add(nameof(CommandCollapseAllGroups), CommandCollapseAllGroups);

            // Search is the only ungarded command here that is also given a ribbon button, so
            // SearchButton stays enabled whenever routing reaches this binding.
            CommandBinding commandBinding67 = new CommandBinding(CommandSearch, SearchExecuted);
            CommandBindings.Add(commandBinding67);
            Ribbon.SearchButton.Command = CommandSearch;
            _commandCollection.Add(nameof(CommandSearch), CommandSearch);

            // The handler here is the method ShowProcessStatus itself, not one with an Executed
            // suffix, and CanShowProcessStatus decides availability.
            CommandBinding commandBinding7 = new CommandBinding(CommandShowProcessStatus,
                ShowProcessStatus, CanShowProcessStatus);
            CommandBindings.Add(commandBinding7);
            _commandCollection.Add(nameof(CommandShowProcessStatus), CommandShowProcessStatus);

            // Three instance-editing commands (general, rental, transport) share
            // CanEditProcessInstances. They are enabled and disabled together although each runs a
            // different handler.
            CommandBinding commandBinding9 = new CommandBinding(CommandEditInstances, EditInstances,
              CanEditProcessInstances);
            CommandBindings.Add(commandBinding9);
            _commandCollection.Add(nameof(CommandEditInstances), CommandEditInstances);

            CommandBinding commandBinding91 = new CommandBinding(CommandEditRentalInstances, CommandEditRentalInstancesExecuted,
              CanEditProcessInstances);
            CommandBindings.Add(commandBinding91);
            _commandCollection.Add(nameof(CommandEditRentalInstances), CommandEditRentalInstances);

            var commandBinding92 = new CommandBinding(CommandEditTransportInstances, CommandEditTransportInstancesExecuted,
                CanEditProcessInstances);
            CommandBindings.Add(commandBinding92);
            _commandCollection.Add(nameof(CommandEditTransportInstances), CommandEditTransportInstances);

            // The exports form a grid of document kinds by output channels. The ribbon groups
            // ExportPDFButton, ExportDirectMail, ExportMapi and ExportPrintButton each hold one
            // button per document kind. Every process export uses CanExportProcess, so one rule
            // covers all channels. Packing-list exports below use CanExportPacklist instead.
            CommandBinding commandBinding10 = new CommandBinding(CommandExportPdfProcess,
                PdfExportProcessExecuted, CanExportProcess);
            CommandBindings.Add(commandBinding10);
            Ribbon.ExportPDFButton.ExportPdfProcessButton.Command = CommandExportPdfProcess;
            _commandCollection.Add(nameof(CommandExportPdfProcess), CommandExportPdfProcess);
            // Key.P goes to the PDF export of the process on this control. The print export
            // receives Key.O further down, and the variants without attachments get no shortcut.
            Auxiliaries.AddKeyGesture(this, Key.P, CommandExportPdfProcess);

            // Each "without attachments" variant is a separate command and handler, but it shares
            // CanExportProcess with its counterpart, so both are enabled together.
            CommandBinding commandBinding80 = new CommandBinding(CommandExportPdfProcessWithoutAttachments,
                PdfExportProcessWithoutAttachmentsExecuted, CanExportProcess);
            CommandBindings.Add(commandBinding80);
            Ribbon.ExportPDFButton.ExportPdfProcessWithoutAttachmentsButton.Command = CommandExportPdfProcessWithoutAttachments;
            _commandCollection.Add(nameof(CommandExportPdfProcessWithoutAttachments), CommandExportPdfProcessWithoutAttachments);

            // Direct mail exports repeat the PDF pair (with and without attachments) under
            // Ribbon.ExportDirectMail, each with its own handler.
            CommandBinding commandBinding100 = new CommandBinding(CommandExportPdfDirectMailProcess,
                PdfDirectMailExportProcessExecuted, CanExportProcess);
            CommandBindings.Add(commandBinding100);
            Ribbon.ExportDirectMail.ExportPdfProcessButton.Command = CommandExportPdfDirectMailProcess;
            _commandCollection.Add(nameof(CommandExportPdfDirectMailProcess), CommandExportPdfDirectMailProcess);

            CommandBinding commandBinding101 = new CommandBinding(CommandExportPdfDirectMailProcessWithoutAttachments,
                PdfDirectMailExportProcessWithoutAttachmentsExecuted, CanExportProcess);
            CommandBindings.Add(commandBinding101);
            Ribbon.ExportDirectMail.ExportPdfProcessWithoutAttachmentsButton.Command = CommandExportPdfDirectMailProcessWithoutAttachments;
            _commandCollection.Add(nameof(CommandExportPdfDirectMailProcessWithoutAttachments), CommandExportPdfDirectMailProcessWithoutAttachments);

            // The Mapi channel repeats the same pair under Ribbon.ExportMapi.
            CommandBinding commandBinding102 = new CommandBinding(CommandExportPdfMapiProcess,
                PdfMapiExportProcessExecuted, CanExportProcess);
            CommandBindings.Add(commandBinding102);
            Ribbon.ExportMapi.ExportPdfProcessButton.Command = CommandExportPdfMapiProcess;
            _commandCollection.Add(nameof(CommandExportPdfMapiProcess), CommandExportPdfMapiProcess);

            CommandBinding commandBinding103 = new CommandBinding(CommandExportPdfMapiProcessWithoutAttachments,
                PdfMapiExportProcessWithoutAttachmentsExecuted, CanExportProcess);
            CommandBindings.Add(commandBinding103);
            Ribbon.ExportMapi.ExportPdfProcessWithoutAttachmentsButton.Command =
                 CommandExportPdfMapiProcessWithoutAttachments;
            _commandCollection.Add(nameof(CommandExportPdfMapiProcessWithoutAttachments), CommandExportPdfMapiProcessWithoutAttachments);

            // Printing gets Key.O on this control, the counterpart to Key.P for PDF.
            CommandBinding commandBinding11 = new CommandBinding(CommandExportPrintProcess,
                ExportPrintProcessExecuted, CanExportProcess);
            CommandBindings.Add(commandBinding11);
            Ribbon.ExportPrintButton.ExportPrintProcessButton.Command = CommandExportPrintProcess;
            _commandCollection.Add(nameof(CommandExportPrintProcess), CommandExportPrintProcess);
            Auxiliaries.AddKeyGesture(this, Key.O, CommandExportPrintProcess);

            CommandBinding commandBinding81 = new CommandBinding(CommandExportPrintProcessWithoutAttachments,
                ExportPrintProcessWithoutAttachmentsExecuted, CanExportProcess);
            CommandBindings.Add(commandBinding81);
            Ribbon.ExportPrintButton.ExportPrintProcessWithoutAttachmentsButton.Command = CommandExportPrintProcessWithoutAttachments;
            _commandCollection.Add(nameof(CommandExportPrintProcessWithoutAttachments), CommandExportPrintProcessWithoutAttachments);

            // CommandExportPrintProcessShort is only bound here, with no ribbon button and no
            // _commandCollection entry, so it runs only when raised by some other command source
            // inside this control.
            CommandBinding commandBinding20 = new CommandBinding(CommandExportPrintProcessShort,
                CommandExportPrintProcessShortExecuted, CanExportProcess);
            CommandBindings.Add(commandBinding20);

            // CSV and Excel exports each have one ribbon button and no channel variants, but they
            // are still gated by CanExportProcess.
            CommandBinding commandBinding14 = new CommandBinding(CommandExportCsvProcess,
                CommandExportCsvProcessExecuted, CanExportProcess);
            CommandBindings.Add(commandBinding14);
            Ribbon.ExportCsvButton.Command = CommandExportCsvProcess;
            _commandCollection.Add(nameof(CommandExportCsvProcess), CommandExportCsvProcess);

            CommandBinding commandBinding15 = new CommandBinding(CommandExportExcelProcess,
                CommandExportExcelProcessExecuted, CanExportProcess);
            CommandBindings.Add(commandBinding15);
            Ribbon.ExportExcelButton.Command = CommandExportExcelProcess;
            _commandCollection.Add(nameof(CommandExportExcelProcess), CommandExportExcelProcess);

            // Packing-list exports repeat the four-channel layout (PDF, direct mail, Mapi, print)
            // for five layouts: plain, summarized, grouped by sub group and trade, grouped by
            // trade, and non-grouped. All of them use CanExportPacklist, so the whole family
            // becomes available or unavailable at once.
            CommandBinding commandBinding118 = new CommandBinding(CommandExportPdfPackingList,
                PdfExportPackingListExecuted, CanExportPacklist);
            CommandBindings.Add(commandBinding118);
            Ribbon.ExportPDFButton.ExportPdfPackingListButton.Command = CommandExportPdfPackingList;
            _commandCollection.Add(nameof(CommandExportPdfPackingList), CommandExportPdfPackingList);

            CommandBinding commandBinding119 = new CommandBinding(CommandExportPdfDirectMailPackingList,
                PdfDirectMailExportPackingListExecuted, CanExportPacklist);
            CommandBindings.Add(commandBinding119);
            Ribbon.ExportDirectMail.ExportPdfPackingListButton.Command = CommandExportPdfDirectMailPackingList;
            _commandCollection.Add(nameof(CommandExportPdfDirectMailPackingList), CommandExportPdfDirectMailPackingList);

            CommandBinding commandBinding120 = new CommandBinding(CommandExportPdfMapiPackingList,
                PdfMapiExportPackingListExecuted, CanExportPacklist);
            CommandBindings.Add(commandBinding120);
            Ribbon.ExportMapi.ExportPdfPackingListButton.Command = CommandExportPdfMapiPackingList;
            _commandCollection.Add(nameof(CommandExportPdfMapiPackingList), CommandExportPdfMapiPackingList);

            CommandBinding commandBinding121 = new CommandBinding(CommandExportPrintPackingList,
                ExportPrintPackingListExecuted, CanExportPacklist);
            CommandBindings.Add(commandBinding121);
            Ribbon.ExportPrintButton.ExportPrintPackingListButton.Command = CommandExportPrintPackingList;
            _commandCollection.Add(nameof(CommandExportPrintPackingList), CommandExportPrintPackingList);

            // The summarized packing list gets the same four channels, each with its own handler.
            CommandBinding commandBinding122 = new CommandBinding(CommandExportPdfSummarizedPackingList,
                PdfExportSummarizedPackingListExecuted, CanExportPacklist);
            CommandBindings.Add(commandBinding122);
            Ribbon.ExportPDFButton.ExportPdfSummarizedPackingListButton.Command = CommandExportPdfSummarizedPackingList;
            _commandCollection.Add(nameof(CommandExportPdfSummarizedPackingList), CommandExportPdfSummarizedPackingList);

            CommandBinding commandBinding123 = new CommandBinding(CommandExportPdfDirectMailSummarizedPackingList,
                PdfDirectMailExportSummarizedPackingListExecuted, CanExportPacklist);
            CommandBindings.Add(commandBinding123);
            Ribbon.ExportDirectMail.ExportPdfSummarizedPackingListButton.Command = CommandExportPdfDirectMailSummarizedPackingList;
            _commandCollection.Add(nameof(CommandExportPdfDirectMailSummarizedPackingList), CommandExportPdfDirectMailSummarizedPackingList);

            CommandBinding commandBinding124 = new CommandBinding(CommandExportPdfMapiSummarizedPackingList,
                PdfMapiExportSummarizedPackingListExecuted, CanExportPacklist);
            CommandBindings.Add(commandBinding124);
            Ribbon.ExportMapi.ExportPdfSummarizedPackingListButton.Command = CommandExportPdfMapiSummarizedPackingList;
            _commandCollection.Add(nameof(CommandExportPdfMapiSummarizedPackingList), CommandExportPdfMapiSummarizedPackingList);

            CommandBinding commandBinding125 = new CommandBinding(CommandExportPrintSummarizedPackingList,
                ExportPrintSummarizedPackingListExecuted, CanExportPacklist);
            CommandBindings.Add(commandBinding125);
            Ribbon.ExportPrintButton.ExportPrintSummarizedPackingListButton.Command = CommandExportPrintSummarizedPackingList;
            _commandCollection.Add(nameof(CommandExportPrintSummarizedPackingList), CommandExportPrintSummarizedPackingList);

            // The binding variable numbers are not in registration order; the sub group and trade
            // layout is bound before the trade-only layout, and registration order has no effect
            // on which binding handles which command.
            CommandBinding commandBinding130 = new CommandBinding(CommandExportPdfGroupedBySubGroupAndTradePackingList,
                PdfExportGroupedBySubGroupAndTradePackingListExecuted, CanExportPacklist);
            CommandBindings.Add(commandBinding130);
            Ribbon.ExportPDFButton.ExportPdfGroupedBySubGroupAndTradePackingListButton.Command = CommandExportPdfGroupedBySubGroupAndTradePackingList;
            _commandCollection.Add(nameof(CommandExportPdfGroupedBySubGroupAndTradePackingList), CommandExportPdfGroupedBySubGroupAndTradePackingList);

            CommandBinding commandBinding131 = new CommandBinding(CommandExportPdfDirectMailGroupedBySubGroupAndTradePackingList,
                PdfDirectMailExportGroupedBySubGroupAndTradePackingListExecuted, CanExportPacklist);
            CommandBindings.Add(commandBinding131);
            Ribbon.ExportDirectMail.ExportPdfGroupedBySubGroupAndTradePackingListButton.Command = CommandExportPdfDirectMailGroupedBySubGroupAndTradePackingList;
            _commandCollection.Add(nameof(CommandExportPdfDirectMailGroupedBySubGroupAndTradePackingList), CommandExportPdfDirectMailGroupedBySubGroupAndTradePackingList);

            CommandBinding commandBinding132 = new CommandBinding(CommandExportPdfMapiGroupedBySubGroupAndTradePackingList,
                PdfMapiExportGroupedBySubGroupAndTradePackingListExecuted, CanExportPacklist);
            CommandBindings.Add(commandBinding132);
            Ribbon.ExportMapi.ExportPdfGroupedBySubGroupAndTradePackingListButton.Command = CommandExportPdfMapiGroupedBySubGroupAndTradePackingList;
            _commandCollection.Add(nameof(CommandExportPdfMapiGroupedBySubGroupAndTradePackingList), CommandExportPdfMapiGroupedBySubGroupAndTradePackingList);

            CommandBinding commandBinding133 = new CommandBinding(CommandExportPrintGroupedBySubGroupAndTradePackingList,
                ExportPrintGroupedBySubGroupAndTradePackingListExecuted, CanExportPacklist);
            CommandBindings.Add(commandBinding133);
            Ribbon.ExportPrintButton.ExportPrintGroupedBySubGroupAndTradePackingListButton.Command = CommandExportPrintGroupedBySubGroupAndTradePackingList;
            _commandCollection.Add(nameof(CommandExportPrintGroupedBySubGroupAndTradePackingList), CommandExportPrintGroupedBySubGroupAndTradePackingList);

            CommandBinding commandBinding126 = new CommandBinding(CommandExportPdfGroupedByTradePackingList,
                PdfExportGroupedByTradePackingListExecuted, CanExportPacklist);
            CommandBindings.Add(commandBinding126);
            Ribbon.ExportPDFButton.ExportPdfGroupedByTradePackingListButton.Command = CommandExportPdfGroupedByTradePackingList;
            _commandCollection.Add(nameof(CommandExportPdfGroupedByTradePackingList), CommandExportPdfGroupedByTradePackingList);

            CommandBinding commandBinding127 = new CommandBinding(CommandExportPdfDirectMailGroupedByTradePackingList,
                PdfDirectMailExportGroupedByTradePackingListExecuted, CanExportPacklist);
            CommandBindings.Add(commandBinding127);
            Ribbon.ExportDirectMail.ExportPdfGroupedByTradePackingListButton.Command = CommandExportPdfDirectMailGroupedByTradePackingList;
            _commandCollection.Add(nameof(CommandExportPdfDirectMailGroupedByTradePackingList), CommandExportPdfDirectMailGroupedByTradePackingList);

            CommandBinding commandBinding128 = new CommandBinding(CommandExportPdfMapiGroupedByTradePackingList,
                PdfMapiExportGroupedByTradePackingListExecuted, CanExportPacklist);
            CommandBindings.Add(commandBinding128);
            Ribbon.ExportMapi.ExportPdfGroupedByTradePackingListButton.Command = CommandExportPdfMapiGroupedByTradePackingList;
            _commandCollection.Add(nameof(CommandExportPdfMapiGroupedByTradePackingList), CommandExportPdfMapiGroupedByTradePackingList);

            CommandBinding commandBinding129 = new CommandBinding(CommandExportPrintGroupedByTradePackingList,
                ExportPrintGroupedByTradePackingListExecuted, CanExportPacklist);
            CommandBindings.Add(commandBinding129);
            Ribbon.ExportPrintButton.ExportPrintGroupedByTradePackingListButton.Command = CommandExportPrintGroupedByTradePackingList;
            _commandCollection.Add(nameof(CommandExportPrintGroupedByTradePackingList), CommandExportPrintGroupedByTradePackingList);

            // The short print of the non-grouped packing list is bound only. The next four blocks
            // then give the non-grouped layout its four channels with buttons and collection
            // entries.
            CommandBinding commandBinding135 = new CommandBinding(CommandExportPrintNonGroupedPackingListShort,
                CommandExportPrintNonGroupedPackingListShortExecuted, CanExportPacklist);
            CommandBindings.Add(commandBinding135);

            CommandBinding commandBinding134 = new CommandBinding(CommandExportPdfNonGroupedPackingList,
                CommandExportPdfNonGroupedPackingListExecuted, CanExportPacklist);
            CommandBindings.Add(commandBinding134);
            Ribbon.ExportPDFButton.ExportPdfNonGroupedPackingListButton.Command = CommandExportPdfNonGroupedPackingList;
            _commandCollection.Add(nameof(CommandExportPdfNonGroupedPackingList), CommandExportPdfNonGroupedPackingList);

            CommandBinding commandBinding141 = new CommandBinding(CommandExportPdfDirectMailNonGroupedPackingList,
                CommandExportPdfDirectMailNonGroupedPackingListExecuted, CanExportPacklist);
            CommandBindings.Add(commandBinding141);
            Ribbon.ExportDirectMail.ExportPdfNonGroupedPackingListButton.Command = CommandExportPdfDirectMailNonGroupedPackingList;
            _commandCollection.Add(nameof(CommandExportPdfDirectMailNonGroupedPackingList), CommandExportPdfDirectMailNonGroupedPackingList);

            CommandBinding commandBinding142 = new CommandBinding(CommandExportPdfMapiNonGroupedPackingList,
                CommandExportPdfMapiNonGroupedPackingListExecuted, CanExportPacklist);
            CommandBindings.Add(commandBinding142);
            Ribbon.ExportMapi.ExportPdfNonGroupedPackingListButton.Command = CommandExportPdfMapiNonGroupedPackingList;
            _commandCollection.Add(nameof(CommandExportPdfMapiNonGroupedPackingList), CommandExportPdfMapiNonGroupedPackingList);

            CommandBinding commandBinding145 = new CommandBinding(CommandExportPrintNonGroupedPackingList,
                CommandExportPrintNonGroupedPackingListExecuted, CanExportPacklist);
            CommandBindings.Add(commandBinding145);
            Ribbon.ExportPrintButton.ExportPrintNonGroupedPackingListButton.Command = CommandExportPrintNonGroupedPackingList;
            _commandCollection.Add(nameof(CommandExportPrintNonGroupedPackingList), CommandExportPrintNonGroupedPackingList);

            // The short print of the plain packing list is likewise bound only, with no button or
            // collection entry.
            var commandBinding150 = new CommandBinding(CommandExportPrintPackingListShort,
                CommandExportPrintPackingListShortExecuted, CanExportPacklist);
            CommandBindings.Add(commandBinding150);

            // The Rapport documents use CanExportProcess, not CanExportPacklist, and again span
            // PDF, direct mail, Mapi and print.
            CommandBinding commandBinding111 = new CommandBinding(CommandExportPdfRapport,
                CommandExportPdfRapportExecuted, CanExportProcess);
            CommandBindings.Add(commandBinding111);
            Ribbon.ExportPDFButton.ExportPdfRapportButton.Command = CommandExportPdfRapport;
            _commandCollection.Add(nameof(CommandExportPdfRapport), CommandExportPdfRapport);

            CommandBinding commandBinding112 = new CommandBinding(CommandExportPdfDirectMailRapport,
                CommandExportPdfDirectMailRapportExecuted, CanExportProcess);
            CommandBindings.Add(commandBinding112);
            Ribbon.ExportDirectMail.ExportPdfRapportButton.Command = CommandExportPdfDirectMailRapport;
            _commandCollection.Add(nameof(CommandExportPdfDirectMailRapport), CommandExportPdfDirectMailRapport);

            CommandBinding commandBinding113 = new CommandBinding(CommandExportPdfMapiRapport,
                CommandExportPdfMapiRapportExecuted, CanExportProcess);
            CommandBindings.Add(commandBinding113);
            Ribbon.ExportMapi.ExportPdfRapportButton.Command = CommandExportPdfMapiRapport;
            _commandCollection.Add(nameof(CommandExportPdfMapiRapport), CommandExportPdfMapiRapport);

            CommandBinding commandBinding114 = new CommandBinding(CommandExportPrintRapport,
                CommandExportPrintRapportExecuted, CanExportProcess);
            CommandBindings.Add(commandBinding114);
            Ribbon.ExportPrintButton.ExportPrintRapportButton.Command = CommandExportPrintRapport;
            _commandCollection.Add(nameof(CommandExportPrintRapport), CommandExportPrintRapport);

            // Unlike the other short print commands, the short Rapport print is stored in
            // _commandCollection, although it still has no ribbon button.
            CommandBinding commandBinding115 = new CommandBinding(CommandExportPrintRapportShort,
                CommandExportPrintRapportShortExecuted, CanExportProcess);
            CommandBindings.Add(commandBinding115);
            _commandCollection.Add(nameof(CommandExportPrintRapportShort), CommandExportPrintRapportShort);

            // The two outgoing invoice book exports and the open equipment export have no buttons
            // here, yet they are gated by the same CanExportProcess as the per-process exports.
            CommandBinding commandBinding151 = new CommandBinding(CommandExportOutgoingInvoiceBookPdf,
                CommandExportOutgoingInvoiceBookPdfExecuted, CanExportProcess);
            CommandBindings.Add(commandBinding151);
            _commandCollection.Add(nameof(CommandExportOutgoingInvoiceBookPdf), CommandExportOutgoingInvoiceBookPdf);

            CommandBinding commandBinding154 = new CommandBinding(CommandExportOutgoingInvoiceBookPerBranchPdf,
                CommandExportOutgoingInvoiceBookPerBranchPdfExecuted, CanExportProcess);
            CommandBindings.Add(commandBinding154);
            _commandCollection.Add(nameof(CommandExportOutgoingInvoiceBookPerBranchPdf), CommandExportOutgoingInvoiceBookPerBranchPdf);

            CommandBinding commandBinding155 = new CommandBinding(CommandExportOpenEquipmentPdf,
                CommandExportOpenEquipmentPdfExecuted, CanExportProcess);
            CommandBindings.Add(commandBinding155);
            _commandCollection.Add(nameof(CommandExportOpenEquipmentPdf), CommandExportOpenEquipmentPdf);

            // Device checks offer only a PDF and a print channel; there are no direct mail or Mapi
            // variants for them here.
            CommandBinding commandBinding160 = new CommandBinding(CommandExportPdfDeviceChecks,
                CommandExportPdfDeviceChecksExecuted, CanExportProcess);
            CommandBindings.Add(commandBinding160);
            Ribbon.ExportPDFButton.ExportPdfDeviceChecksButton.Command = CommandExportPdfDeviceChecks;
            _commandCollection.Add(nameof(CommandExportPdfDeviceChecks), CommandExportPdfDeviceChecks);

            CommandBinding commandBinding161 = new CommandBinding(CommandExportPrintDeviceChecks,
                CommandExportPrintDeviceChecksExecuted, CanExportProcess);
            CommandBindings.Add(commandBinding161);
            Ribbon.ExportPrintButton.ExportPrintDeviceChecksButton.Command = CommandExportPrintDeviceChecks;
            _commandCollection.Add(nameof(CommandExportPrintDeviceChecks), CommandExportPrintDeviceChecks);

            // SEPA
            var commandBinding162 = new CommandBinding(IxriNo.Visuals.Commands.ProcessCommands.SEPAExportCreditTransfer,
                SEPAExportCreditTransfer_Executed, SEPAExportCreditTransfer_CanExecute);
            // The credit transfer binding built just above uses
            // SEPAExportCreditTransfer_CanExecute. Like the direct debit binding below, neither
            // SEPA command gets a ribbon button or a _commandCollection entry here.
            CommandBindings.Add(commandBinding162);
            var commandBinding163 = new CommandBinding(IxriNo.Visuals.Commands.ProcessCommands.SEPAExportDirectDebit,
                SEPAExportDirectDebit_Executed, SEPAExportDirectDebit_CanExecute);
            CommandBindings.Add(commandBinding163);

            #region Import

            // Opening the case configurator has no CanExecute handler, so unlike the file imports
            // below it is not gated by CanImportProcess.
            CommandBinding commandBinding170 = new CommandBinding(CommandOpenCaseConfigurator, CommandOpenCaseConfiguratorExecuted);
            CommandBindings.Add(commandBinding170);
            _commandCollection.Add(nameof(CommandOpenCaseConfigurator), CommandOpenCaseConfigurator);

            // Every file import shares CanImportProcess, so all import formats are enabled by one
            // rule, while each keeps its own Executed handler.
            CommandBinding commandBinding171 = new CommandBinding(CommandImportRealizzerFile, CommandImportRealizzerFileExecuted, CanImportProcess);
            CommandBindings.Add(commandBinding171);
            _commandCollection.Add(nameof(CommandImportRealizzerFile), CommandImportRealizzerFile);

            CommandBinding commandBinding172 = new CommandBinding(CommandImportPythaFile, CommandImportPythaFileExecuted, CanImportProcess);
            CommandBindings.Add(commandBinding172);
            _commandCollection.Add(nameof(CommandImportPythaFile), CommandImportPythaFile);

            CommandBinding commandBinding173 = new CommandBinding(CommandImportEasyRaumFile, CommandImportEasyRaumFileExecuted, CanImportProcess);
            CommandBindings.Add(commandBinding173);
            _commandCollection.Add(nameof(CommandImportEasyRaumFile), CommandImportEasyRaumFile);

            CommandBinding commandBinding174 = new CommandBinding(CommandImportLiNearFile, CommandImportLiNearFileExecuted, CanImportProcess);
            CommandBindings.Add(commandBinding174);
            _commandCollection.Add(nameof(CommandImportLiNearFile), CommandImportLiNearFile);

            CommandBinding commandBinding175 = new CommandBinding(CommandImportSketchUpFile, CommandImportSketchUpFileExecuted, CanImportProcess);
            CommandBindings.Add(commandBinding175);
            _commandCollection.Add(nameof(CommandImportSketchUpFile), CommandImportSketchUpFile);
            // CommandImportSketchUpFile is the only import given a keyboard shortcut, Key.B on
            // this whole control.
            Auxiliaries.AddKeyGesture(this, Key.B, CommandImportSketchUpFile);

            // Transferring articles is grouped with the imports but has its own guard,
            // CanTransferArticles.
            var commandBinding176 = new CommandBinding(CommandTransferProcessArticles, CommandTransferProcessArticlesExecuted, CanTransferArticles);
            CommandBindings.Add(commandBinding176);
            _commandCollection.Add(nameof(CommandTransferProcessArticles), CommandTransferProcessArticles);

            #endregion Import

            // The two phone numbers and the mobile number each have their own guard, CanCallTel1,
            // CanCallTel2 and CanCallMobile, so each call entry is judged on its own.
            var commandBinding180 = new CommandBinding(CommandCallTel1, CallPhone1_Executed, CanCallTel1);
            CommandBindings.Add(commandBinding180);
            _commandCollection.Add(nameof(CommandCallTel1), CommandCallTel1);

            var commandBinding190 = new CommandBinding(CommandCallTel2, CallPhone2_Executed, CanCallTel2);
            CommandBindings.Add(commandBinding190);
            _commandCollection.Add(nameof(CommandCallTel2), CommandCallTel2);

            var commandBinding195 = new CommandBinding(CommandCallMobile, CallMobile_Executed, CanCallMobile);
            CommandBindings.Add(commandBinding195);
            _commandCollection.Add(nameof(CommandCallMobile), CommandCallMobile);

            // Writing an email has no CanExecute handler, so unlike the three call commands above
            // it is not disabled by this control.
            var commandBinding196 = new CommandBinding(CommandWriteEmail, WriteEmail_Executed);
            CommandBindings.Add(commandBinding196);
            _commandCollection.Add(nameof(CommandWriteEmail), CommandWriteEmail);



            #region employment

            // Showing the employment view is gated by CanReadProcess, the only use of that guard
            // in this method, and gets the ribbon ButtonEmployment.
            var commandBinding205 = new CommandBinding(CommandShowEmployment,
                CommandShowEmploymentExecuted, CanReadProcess);
            CommandBindings.Add(commandBinding205);
            Ribbon.ButtonEmployment.Command = CommandShowEmployment;
            _commandCollection.Add(nameof(CommandShowEmployment), CommandShowEmployment);

            // The per-process employment command uses CanShowEmploymentForProcess rather than
            // CanReadProcess, and it gets no button here.
            var commandBinding206 = new CommandBinding(CommandShowEmploymentForProcess,
                CommandShowEmploymentForProcessExecuted, CanShowEmploymentForProcess);
            CommandBindings.Add(commandBinding206);
            _commandCollection.Add(nameof(CommandShowEmploymentForProcess), CommandShowEmploymentForProcess);

            #endregion

            // The key "ShowOrderProposalBinding" does not match the field name
            // CommandShowOrderProposals. Anything looking the command up in _commandCollection
            // must use this literal.
            var commandBinding208 = new CommandBinding(CommandShowOrderProposals,
                CommandShowOrderProposalsExecuted, CanShowOrderProposals);
            CommandBindings.Add(commandBinding208);
            Ribbon.ButtonOrderProposals.Command = CommandShowOrderProposals;
            _commandCollection.Add("ShowOrderProposalBinding", CommandShowOrderProposals);

            // This key, "CreateWarrantyServiceForSupplier", drops the Command prefix of the field
            // name; the ribbon ButtonBillServiceWarranty uses the same command.
            var commandBinding209 = new CommandBinding(CommandCreateWarrantyServiceForSupplier,
                CommandCreateWarrantyServiceForSupplierExecuted, CanCreateWarrantyServiceForSupplier);
            CommandBindings.Add(commandBinding209);
            Ribbon.ButtonBillServiceWarranty.Command = CommandCreateWarrantyServiceForSupplier;
            _commandCollection.Add("CreateWarrantyServiceForSupplier", CommandCreateWarrantyServiceForSupplier);

            // The lack-quantities commands are added through this.CommandBindings, which is the
            // same collection as CommandBindings elsewhere. They are bound only, with separate
            // guards for the rental and selling variants.
            var commandBinding210 = new CommandBinding(IxriNo.Visuals.Commands.ProcessCommands.LackQuantitiesCreateNewRentalProcess,
                CommandLackQuantitiesCreateNewRentalProcessExecuted, CanCreateNewRentalProcessForLackQuantities);
            this.CommandBindings.Add(commandBinding210);

            var commandBinding212 = new CommandBinding(IxriNo.Visuals.Commands.ProcessCommands.LackQuantitiesCreateNewSellingProcess,
               CommandLackQuantitiesCreateNewSellingProcessExecuted, CanCreateNewSellingProcessForLackQuantities);
            this.CommandBindings.Add(commandBinding212);

            // These commands go to buttons of this control itself rather than the ribbon.
            // ButtonSelectProcessMain and ButtonEditProcessMain act on the main grid, while the
            // children grid gets its own select and edit pair below.
            var commandBinding215 = new CommandBinding(CommandSelectProcessInMainGrid,
                CommandSelectProcessInMainGridExecuted, CanSelectProcessInMainGrid);
            CommandBindings.Add(commandBinding215);
            ButtonSelectProcessMain.Command = CommandSelectProcessInMainGrid;
            _commandCollection.Add(nameof(CommandSelectProcessInMainGrid), CommandSelectProcessInMainGrid);

            var commandBinding216 = new CommandBinding(CommandEditProcessInMainGrid,
                CommandEditProcessInMainGridExecuted, CanEditProcessInMainGrid);
            CommandBindings.Add(commandBinding216);
            ButtonEditProcessMain.Command = CommandEditProcessInMainGrid;
            _commandCollection.Add(nameof(CommandEditProcessInMainGrid), CommandEditProcessInMainGrid);

            // Toggling the highlighting has no CanExecute handler, so
            // ButtonShowHideHightlightChart is not disabled by this control.
            var commandBinding218 = new CommandBinding(CommandShowHideHighlighting, CommandShowHideHighlighting_Executed);
            CommandBindings.Add(commandBinding218);
            ButtonShowHideHightlightChart.Command = CommandShowHideHighlighting;
            _commandCollection.Add(nameof(CommandShowHideHighlighting), CommandShowHideHighlighting);

            // The children grid's select and edit commands use CanSelectProcessInChildrenGrid and
            // CanEditProcessInChildrenGrid, separate from the main grid's guards.
            var commandBinding219 = new CommandBinding(CommandSelectProcessInChildrenGrid,
                CommandSelectProcessInChildrenGridExecuted, CanSelectProcessInChildrenGrid);
            CommandBindings.Add(commandBinding219);
            ButtonSelectProcessChildren.Command = CommandSelectProcessInChildrenGrid;
            _commandCollection.Add(nameof(CommandSelectProcessInChildrenGrid), CommandSelectProcessInChildrenGrid);

            var commandBinding220 = new CommandBinding(CommandEditProcessInChildrenGrid,
                CommandEditProcessInChildrenGridExecuted, CanEditProcessInChildrenGrid);
            CommandBindings.Add(commandBinding220);
            ButtonEditProcessChildren.Command = CommandEditProcessInChildrenGrid;
            _commandCollection.Add(nameof(CommandEditProcessInChildrenGrid), CommandEditProcessInChildrenGrid);

            // Showing unplanned positions for transport is gated by CanUseTargetStorage, a guard
            // used by no other command in this method.
            var commandBinding221 = new CommandBinding(CommandShowUnplannedPositionsForTransport,
                CommandShowUnplannedPositionsForTransportExecuted, CanUseTargetStorage);
            CommandBindings.Add(commandBinding221);
            _commandCollection.Add(nameof(CommandShowUnplannedPositionsForTransport), CommandShowUnplannedPositionsForTransport);

            // The cash discount calculator's guard is CanCalculateSkontoContextMenu; the command
            // gets no button here.
            var commandBinding225 = new CommandBinding(CommandCashDiscountCalculator, CommandCashDiscountCalculatorExecuted, CanCalculateSkontoContextMenu);
            CommandBindings.Add(commandBinding225);
            _commandCollection.Add(nameof(CommandCashDiscountCalculator), CommandCashDiscountCalculator);

            // Releasing for FA export is guarded by CanReleaseForFAExport and stored under its
            // nameof key.
            var commandBinding227 = new CommandBinding(CommandSetReleasedForFAExport, CommandSetReleasedForFAExportExecuted, CanReleaseForFAExport);
            CommandBindings.Add(commandBinding227);
            _commandCollection.Add(nameof(CommandSetReleasedForFAExport), CommandSetReleasedForFAExport);

            #region Payment

            // The open payment exports (PDF here, CSV and XLSX below) share CanExportOpenClaims.
            // The cancellation details, flag reset and reminder commands sit between them inside
            // the same region but use their own guards.
            var commandBinding228 = new CommandBinding(CommandExportOpenPaymentPdf,
                CommandExportOpenPaymentPdfExecuted, CanExportOpenClaims);
            CommandBindings.Add(commandBinding228);
            _commandCollection.Add(nameof(CommandExportOpenPaymentPdf), CommandExportOpenPaymentPdf);

            // Editing cancellation details has its own guard, CanEditCancellationDetails, and no
            // button in this method.
            var commandBinding231 = new CommandBinding(CommandEditCancellationDetails,
                CommandEditCancellationDetailsExecuted, CanEditCancellationDetails);
            CommandBindings.Add(commandBinding231);
            _commandCollection.Add(nameof(CommandEditCancellationDetails), CommandEditCancellationDetails);

            var commandBinding23Z = new CommandBinding(CommandResetFlagDATEV2,
                CommandResetFlagDATEV2Executed, CanResetFlagDATEV2);
            CommandBindings.Add(commandBinding23Z);
            _commandCollection.Add(nameof(CommandResetFlagDATEV2), CommandResetFlagDATEV2);

            // Creating a process reminder uses CanCreateProcessReminder, independent of the
            // ConvertToReminder conversion guard above.
            var commandBinding232 = new CommandBinding(CommandCreateProcessReminder,
                CommandCreateProcessReminderExecuted, CanCreateProcessReminder);
            CommandBindings.Add(commandBinding232);
            _commandCollection.Add(nameof(CommandCreateProcessReminder), CommandCreateProcessReminder);

            var commandBinding229 = new CommandBinding(CommandExportOpenPaymentCSV,
                CommandExportOpenPaymentCSVExecuted, CanExportOpenClaims);
            CommandBindings.Add(commandBinding229);
            _commandCollection.Add(nameof(CommandExportOpenPaymentCSV), CommandExportOpenPaymentCSV);

            var commandBinding230 = new CommandBinding(CommandExportOpenPaymentXLSX,
                CommandExportOpenPaymentXLSXExecuted, CanExportOpenClaims);
            CommandBindings.Add(commandBinding230);
            _commandCollection.Add(nameof(CommandExportOpenPaymentXLSX), CommandExportOpenPaymentXLSX);

            #endregion

            #region Technician

            // The technician fields lack the Command prefix, so their nameof keys are, for
            // example, "ExportTechnicianDeploymentReportsXLSX". The two deployment report exports
            // share CanExportTechnicianDeploymentReport.
            var commandBinding235 = new CommandBinding(ExportTechnicianDeploymentReportsXLSX,
                ExportTechnicianDeploymentReportsXLSXExecuted, CanExportTechnicianDeploymentReport);
            CommandBindings.Add(commandBinding235);
            _commandCollection.Add(nameof(ExportTechnicianDeploymentReportsXLSX), ExportTechnicianDeploymentReportsXLSX);

            var commandBinding236 = new CommandBinding(ExportTechnicianArticleDeploymentReportsXLSX,
                ExportTechnicianArticleDeploymentReportsXLSXExecuted, CanExportTechnicianDeploymentReport);
            CommandBindings.Add(commandBinding236);
            _commandCollection.Add(nameof(ExportTechnicianArticleDeploymentReportsXLSX), ExportTechnicianArticleDeploymentReportsXLSX);

            // The uploaded document export has its own guard, CanExportUploadedDocument.
            var commandBinding237 = new CommandBinding(ExportUploadedDocument,ExportUploadedDocumentExecuted, CanExportUploadedDocument);
            CommandBindings.Add(commandBinding237);
            _commandCollection.Add(nameof(ExportUploadedDocument), ExportUploadedDocument);

            // The time tracking PDF export is gated by the general CanExportProcess rather than
            // the technician guard, despite sitting in the Technician region.
            var commandBinding238 = new CommandBinding(ExportTimeTrackingsPdf,
                ExportTimeTrackingsPdfExecuted, CanExportProcess);
            CommandBindings.Add(commandBinding238);
            _commandCollection.Add(nameof(ExportTimeTrackingsPdf), ExportTimeTrackingsPdf);
            #endregion

            // The dunning block command is guarded by CanDunningBlock and stored under its nameof
            // key, with no button.
            var commandBindingDunningBlock = new CommandBinding(CommandDunningBlock, CommandDunningBlockExecuted, CanDunningBlock);
            CommandBindings.Add(commandBindingDunningBlock);
            _commandCollection.Add(nameof(CommandDunningBlock), CommandDunningBlock);

            #region CollectiveInvoice
            // The collective invoice binding is not built here. ProcessCommands supplies both the
            // command and a ready-made ConvertToCollectiveInvoiceBinding, so its handlers are
            // attached where that binding is created. The ribbon control gets the command, and its
            // inner Button receives DataGridProcesses as CommandParameter, so the handler gets the
            // grid object as its parameter.
            Ribbon.ButtonCreateCollectiveInvoice.Command = IxriNo.Visuals.Commands.ProcessCommands.ConvertToCollectiveInvoice;
            Ribbon.ButtonCreateCollectiveInvoice.Button.CommandParameter = DataGridProcesses;
            CommandBindings.Add(IxriNo.Visuals.Commands.ProcessCommands.ConvertToCollectiveInvoiceBinding);
            #endregion

            // This is a data binding to this control's own GroupProcesses property. TwoWay lets a
            // target it is later applied to both read and write the value. The class implements
            // INotifyPropertyChanged, the interface WPF listens to for later changes of plain
            // properties on the source.
            Binding binding1 = new Binding("GroupProcesses");
            binding1.Source = this;
            binding1.Mode = BindingMode.TwoWay;
            // The binding is stored under "BindingGroupProcesses" in _bindingCollection, which is
            // passed to ProcessContextMenu below. The key differs from the property name by its
            // Binding prefix.
            _bindingCollection.Add("BindingGroupProcesses", binding1);


            // The shared ProcessCommands collection is merged after all local entries, so
            // _commandCollection is complete when it is handed to ProcessContextMenu on the next
            // line.
            _commandCollection.AddRange(IxriNo.Visuals.Commands.ProcessCommands.GetCommandCollection());

            // ProcessContextMenu is built from the data, command and binding collections filled
            // above. Anything added to them after this point was not present when it was
            // constructed.
            _contextMenu =  new ProcessContextMenu(_dataCollection, _commandCollection, _bindingCollection);
            // GetContextMenuProcesses is called three times to get three separate ContextMenu
            // objects, one per grid. A WPF ContextMenu keeps its own PlacementTarget and open
            // state, so separate instances keep the main grid's menu independent of the two
            // connected-process grids.
            System.Windows.Controls.ContextMenu context1 = _contextMenu.GetContextMenuProcesses(this);
            System.Windows.Controls.ContextMenu context2 = _contextMenu.GetContextMenuProcesses(this);
            System.Windows.Controls.ContextMenu context3 = _contextMenu.GetContextMenuProcesses(this);
            // _contextMenus keeps references to all three menus after this method returns, in the
            // order main grid, connected-process control, connected-process tab.
            _contextMenus.Add(context1);
            _contextMenus.Add(context2);
            _contextMenus.Add(context3);

            DataGridProcesses.ContextMenu = context1;

            // ConnectedProcessesUserControl and ConnectedProcessesTabUserControl each expose their
            // own DataGridProcesses. Each gets its own menu built from the same collections, so it
            // offers the same process commands as the main grid.
            ConnectedProcessesUserControl.DataGridProcesses.ContextMenu = context2;

            ConnectedProcessesTabUserControl.DataGridProcesses.ContextMenu = context3;


        }
        #endregion
    }
}
