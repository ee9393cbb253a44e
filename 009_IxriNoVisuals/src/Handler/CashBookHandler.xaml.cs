/*
 * Window for creating or editing a cash book: a name, number and bank account, a list of processes
 * and a list of directly attached book entries, with a balance kept up to date. Edits go into
 * private working lists, and CurrentStorable only receives them when Save runs. A constructor sets
 * EditMode and CurrentStorable, then Initialize builds the controls, lists and command bindings,
 * and in edit mode AugmentForm loads the stored data. After a change, the command handlers reload
 * the book entries of the selected processes as needed, rebind the grids and recompute the balance
 * shown on screen. Save validates the form, copies the lists, reserves a number if none is set,
 * stores the book and updates the linked processes and entries.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using Ixrino.Visuals.Handler;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaction logic for CashBookHandler.xaml
    /// </summary>
    public partial class CashBookHandler : Window, IStorableHandlerUserControl<CashBook>
    {

        #region Properties

        public CashBook CurrentStorable { get; private set; }

        public EditMode EditMode { get; private set; }

        public bool Saved { get; private set; }

        public bool IsReadOnly { get; private set; }

        public object TabToOpen { get; set; }

        public object ObjectToSelect { get; set; }

        #endregion

        #region Members

        /// <summary>
        /// Processes currently assigned in the form. AugmentForm fills it in descending order of
        /// Created. Save hands this list to CurrentStorable.Processes.
        /// </summary>
        private List<Process> _processes;
        /// <summary>
        /// Processes removed during this session. The process selector lets them be picked again
        /// even though their CashBook is still set. Save empties this list.
        /// </summary>
        private List<Process> _removedProcesses;
        /// <summary>
        /// Book entries attached directly to the cash book, as opposed to entries reached through a
        /// process. Save hands this list to CurrentStorable.BookEntries.
        /// </summary>
        private List<BookEntry> _bookEntries;
        /// <summary>
        /// Direct book entries removed during this session. The book entry selector lets them be
        /// chosen again even though their CashBook is still set.
        /// </summary>
        private List<BookEntry> _removedBookEntries;
        /// <summary>
        /// Book entries that belong to the processes in _processes. They are shown in the entry
        /// grid next to _bookEntries and counted in the balance. CanRemoveBookEntry does not allow
        /// them to be removed directly.
        /// </summary>
        private List<BookEntry> _processBookEntries;
        private IProcessHandlerManager _processHandlerManager;
        private ITabManager _tabManager;
        private DataCollection _dataCollection;

        #endregion

        #region Commands

        public RoutedCommand CommandSelectBookEntry = new RoutedCommand();
        public RoutedCommand CommandEditBookEntry = new RoutedCommand();
        public RoutedCommand CommandRemoveBookEntry = new RoutedCommand();

        public RoutedCommand CommandSelectProcess = new RoutedCommand();
        public RoutedCommand CommandEditProcess = new RoutedCommand();
        public RoutedCommand CommandRemoveProcess = new RoutedCommand();
        public RoutedCommand CommandShowProcessPayments = new RoutedCommand();

        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        #endregion

        #region Constructor

        /// <summary>
        /// Add mode: starts from a new CashBook flagged as loaded, unchanged and not yet stored, so
        /// Save adds it to _dataCollection.CashBooks.
        /// </summary>
        public CashBookHandler(DataCollection dataCollection, IProcessHandlerManager processHandlerManager, ITabManager tabManager)
        {
            EditMode = EditMode.Add;
            CashBook cashBook = new CashBook
            {
                IsLoaded = true,
                HasChanged = false,
                IsStored = false
            };
            CurrentStorable = cashBook;
            Initialize(dataCollection, processHandlerManager, tabManager);
        }

        /// <summary>
        /// Edit mode: Initialize must run before AugmentForm, because AugmentForm writes into the
        /// lists and controls that Initialize creates and relies on the bank account combo already
        /// having its items.
        /// </summary>
        public CashBookHandler(DataCollection dataCollection, IProcessHandlerManager processHandlerManager, ITabManager tabManager, CashBook cashBook)
        {
            EditMode = EditMode.Edit;
            CurrentStorable = cashBook;
            Initialize(dataCollection, processHandlerManager, tabManager);
            AugmentForm(cashBook);
        }

        /// <summary>
        /// Sets up the window in a fixed order. InitializeComponent comes first so that the named
        /// controls exist. The working lists are created before any grid or command can read them.
        /// The combo is filled last, so AugmentForm can select the book's account.
        /// </summary>
        public void Initialize(DataCollection dataCollection, IProcessHandlerManager processHandlerManager, ITabManager tabManager)
        {
            InitializeComponent();
            _dataCollection = dataCollection;
            _processHandlerManager = processHandlerManager;
            _tabManager = tabManager;

            _processes = new List<Process>();
            _removedProcesses = new List<Process>();
            _bookEntries = new List<BookEntry>();
            _removedBookEntries = new List<BookEntry>();
            _processBookEntries = new List<BookEntry>();

            // Grid columns come from the configuration's column definitions for cash book entries
            // and processes.
            DataGridControls.RenderDataGridColumns(DataGridBookEntries, _dataCollection.Configuration.CashBookBookEntryColumns, true, 0);
            DataGridControls.RenderDataGridColumns(DataGridProcesses, _dataCollection.Configuration.CashBookProcessColumns, true, 0);

            TranslateControls(ControlTranslator.Instance(dataCollection));

            HandleCommandBindings();
            RefreshComboBoxBankAccount();
        }

        /// <summary>
        /// Each command is added to the window's CommandBindings and assigned to its button, so the
        /// button's enabled state follows the matching Can handler.
        /// </summary>
        private void HandleCommandBindings()
        {
            CommandBinding commandBindingSelectBookEntry = new CommandBinding(CommandSelectBookEntry, CommandSelectBookEntry_Executed, CanSelectBookEntry);
            CommandBindings.Add(commandBindingSelectBookEntry);
            ButtonSelectBookEntry.Command = CommandSelectBookEntry;

            CommandBinding commandBindingEditBookEntry = new CommandBinding(CommandEditBookEntry, CommandEditBookEntry_Executed, CanEditBookEntry);
            CommandBindings.Add(commandBindingEditBookEntry);
            ButtonEditBookEntry.Command = CommandEditBookEntry;

            CommandBinding commandBindingRemoveBookEntry = new CommandBinding(CommandRemoveBookEntry, CommandRemoveBookEntry_Executed, CanRemoveBookEntry);
            CommandBindings.Add(commandBindingRemoveBookEntry);
            ButtonRemoveBookEntry.Command = CommandRemoveBookEntry;

            CommandBinding commandBindingSelectProcess = new CommandBinding(CommandSelectProcess, CommandSelectProcess_Executed, CanSelectProcess);
            CommandBindings.Add(commandBindingSelectProcess);
            ButtonSelectProcess.Command = CommandSelectProcess;

            CommandBinding commandBindingEditProcess = new CommandBinding(CommandEditProcess, CommandEditProcess_Executed, CanEditProcess);
            CommandBindings.Add(commandBindingEditProcess);
            ButtonEditProcess.Command = CommandEditProcess;

            CommandBinding commandBindingRemoveProcess = new CommandBinding(CommandRemoveProcess, CommandRemoveProcess_Executed, CanRemoveProcess);
            CommandBindings.Add(commandBindingRemoveProcess);
            ButtonRemoveProcess.Command = CommandRemoveProcess;

            CommandBinding commandBindingShowProcessPayments = new CommandBinding(CommandShowProcessPayments, CommandShowProcessPayments_Executed, CanShowProcessPayments);
            CommandBindings.Add(commandBindingShowProcessPayments);
            ButtonProcessPayment.Command = CommandShowProcessPayments;

            // Save can run unless the form is read-only.
            CommandBinding commandBindingSave = new CommandBinding(CommandSave, ButtonSave_Click, (s, ce) => ce.CanExecute = !IsReadOnly);
            CommandBindings.Add(commandBindingSave);
            ButtonSave.Command = CommandSave;

            // Cancel has no CanExecute handler, so it is always available, including in read-only
            // mode.
            CommandBinding commandBindingCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            CommandBindings.Add(commandBindingCancel);
            ButtonCancel.Command = CommandCancel;

            CommandBinding commandBindingApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            CommandBindings.Add(commandBindingApply);
            ApplyButton.Command = CommandApply;

            // Keyboard shortcuts: Ctrl+S applies without closing, Ctrl+Return saves and closes,
            // and Escape cancels.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        #endregion

        #region CanCommands

        /// <summary>
        /// Mirrors the Apply button's own enabled state, which EnableReadOnlyForm sets to the
        /// opposite of the read-only flag.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplyButton.IsEnabled;
        }

        /// <summary>
        /// A bank account must be selected, because the entry chooser is filtered by that account.
        /// The current user also needs the READ right on book entries.
        /// </summary>
        private void CanSelectBookEntry(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly
                && ComboBoxBankAccount.SelectedItem is BankAccount
                && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.BookEntry, "READ");
        }

        /// <summary>
        /// Exactly one row must be selected and it must be a BookEntry. The user also needs EDIT
        /// rights for book entries.
        /// </summary>
        private void CanEditBookEntry(object sender, CanExecuteRoutedEventArgs e)
        {
            BookEntry bookEntry = DataGridBookEntries.SelectedItem as BookEntry;
            e.CanExecute = !IsReadOnly 
                && CurrentStorable != null 
                && DataGridBookEntries.SelectedItem != null 
                && bookEntry != null
                && DataGridBookEntries.SelectedItems.Count == 1
                && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "BOOKENTRY", "EDIT");
        }

        /// <summary>
        /// Enabled for one or more selected rows, unless any selected entry comes from a process.
        /// Such entries leave the grid only when their process is removed. For example, if a direct
        /// entry and a process entry are both selected, the command is disabled.
        /// </summary>
        private void CanRemoveBookEntry(object sender, CanExecuteRoutedEventArgs e)
        {
            bool result = !IsReadOnly && CurrentStorable != null && DataGridBookEntries.SelectedItems.Count >= 1;

            if(result)
            {
                foreach(var item in DataGridBookEntries.SelectedItems)
                {
                    BookEntry bookEntry = item as BookEntry;

                    if(bookEntry != null)
                    {
                        if(_processBookEntries.Contains(bookEntry))
                        {
                            result = false;
                            break;
                        }
                    }
                }
            }

            e.CanExecute = result;
        }

        /// <summary>
        /// Like book entry selection: a selected bank account plus the READ right on processes.
        /// </summary>
        private void CanSelectProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly 
                && ComboBoxBankAccount.SelectedItem is BankAccount
                && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ");
        }

        /// <summary>
        /// Needs a bank account, exactly one selected process and EDIT rights on processes, because
        /// editing may lead to creating a payment against that account.
        /// </summary>
        private void CanEditProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly 
                && ComboBoxBankAccount.SelectedItem is BankAccount
                && CurrentStorable != null 
                && DataGridProcesses.SelectedItem != null 
                && DataGridProcesses.SelectedItems.Count == 1
                && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT");
        }

        /// <summary>
        /// Any number of selected processes can be removed while the form is editable. No user
        /// right is checked here.
        /// </summary>
        private void CanRemoveProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly && CurrentStorable != null && DataGridProcesses.SelectedItems.Count >= 1;
        }

        /// <summary>
        /// Payments can only be shown for a single selected Invoice, or for an IncomingInvoice
        /// whose payment has been released. This is the same rule that CreateMissingProcessPayments
        /// uses. The read-only flag is not part of this check.
        /// </summary>
        private void CanShowProcessPayments(object sender, CanExecuteRoutedEventArgs e)
        {
            Process process = DataGridProcesses.SelectedItem as Process;
            e.CanExecute = DataGridProcesses.SelectedItems != null
                && DataGridProcesses.SelectedItems.Count == 1
                && process != null 
                && (
                    process.ProcessVariation == ProcessVariation.Invoice
                    || (
                        process.ProcessVariation == ProcessVariation.IncomingInvoice 
                        && process.PaymentReleased
                    )
                ) 
                && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ");
        }

        #endregion

        /// <summary>
        /// Every caption is looked up by key through the ControlTranslator for the current data
        /// collection. The select, edit and remove buttons of both grids share the same keys.
        /// </summary>
        private void TranslateControls(ControlTranslator controlTranslator)
        {
            // Window
            controlTranslator.TranslateWindow(this, "TitleCashBookHandler");

            // Buttons
            controlTranslator.TranslateButton(ButtonSelectBookEntry, "ButtonSelect");
            controlTranslator.TranslateButton(ButtonEditBookEntry, "ButtonEdit");
            controlTranslator.TranslateButton(ButtonRemoveBookEntry, "ButtonRemove");
            controlTranslator.TranslateButton(ButtonSelectProcess, "ButtonSelect");
            controlTranslator.TranslateButton(ButtonEditProcess, "ButtonEdit");
            controlTranslator.TranslateButton(ButtonRemoveProcess, "ButtonRemove");
            controlTranslator.TranslateButton(ButtonProcessPayment, "ButtonProcessPayment");

            // Labels
            controlTranslator.TranslateLabel(NoDataLabelBookEntries, "NoDataFound");
            controlTranslator.TranslateLabel(NoDataLabelProcesses, "NoDataFound");

            controlTranslator.TranslateLabel(LabelName, "FormName");
            controlTranslator.TranslateLabel(LabelNumber, "FormNumber");
            controlTranslator.TranslateLabel(LabelBankAccount, "FormAccount");
            controlTranslator.TranslateLabel(LabelBookEntriesGrid, "FormPayment");
            controlTranslator.TranslateLabel(LabelProcessesGrid, "FormProcesses");

            controlTranslator.TranslateLabel(LabelBalance, "FormBalance");
            controlTranslator.TranslateLabel(LabelDefinitionIncoming, "LabelDefinitionIncoming");
            controlTranslator.TranslateLabel(LabelDefinitionOutgoing, "LabelDefinitionOutgoing");

            // Page control buttons
            controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }

        #region Event handling

        /// <summary>
        /// Saved is set before Close so that Window_Closing does not ask again whether to save. If
        /// Save fails validation, the window stays open.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    Saved = true;
                    Close();
                }
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Closing goes through Window_Closing, which may ask to save or cancel the close.
        /// </summary>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Saves but keeps the window open. The number box is refreshed because Save may have just
        /// reserved a number for a book that had none.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    Saved = true;

                    TextBoxNumber.Text = CurrentStorable.Number;
                }
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// The selector offers a process if it is either unassigned and not yet listed, or was
        /// removed in this session. It must also be one of the listed invoice, credit note or
        /// cancellation variations.
        /// </summary>
        private void CommandSelectProcess_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                Func<Process, bool> processSelector = (p) => (((p.CashBook == null && !_processes.Contains(p)) || _removedProcesses.Contains(p))
                    && p.ProcessVariation.In(
                        ProcessVariation.Invoice,
                        ProcessVariation.CreditNote,
                        ProcessVariation.IncomingInvoice,
                        ProcessVariation.IncomingCreditNote,
                        ProcessVariation.CancelledInvoice,
                        ProcessVariation.CancelledIncomingInvoice,
                        ProcessVariation.CancelledCreditNote,
                        ProcessVariation.CancelledIncomingCreditNote));
                // Null means the user picked nothing, and nothing changes.
                Process process = _processHandlerManager.SelectProcess(this, _dataCollection, processSelector);

                if (process != null)
                {
                    // AddUnique together with Remove keeps a process from sitting in both the
                    // assigned list and the removed list.
                    _processes.AddUnique(process);
                    _removedProcesses.Remove(process);

                    RefreshDataGridProcesses();
                    // Payment creation is offered before the process entries are reloaded, so the
                    // reload and grid refresh include entries for all assigned processes after any
                    // new payment.
                    CreateMissingProcessPayments(process);
                    _processBookEntries = CashBookController.LoadAllCashBookProcessesBookEntries(_processes);

                    RefreshDataGridBookEntries();
                    UpdateBalance();
                }
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        private void CommandEditProcess_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                Process process = DataGridProcesses.SelectedItem as Process;

                if (process != null)
                {
                    OpenProcess(process);
                }
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Each removed process moves to _removedProcesses. The process entries are then reloaded
        /// from the remaining processes, so that process's entries drop out of the entry grid and
        /// the balance.
        /// </summary>
        private void CommandRemoveProcess_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (var item in DataGridProcesses.SelectedItems)
                {
                    Process process = item as Process;

                    if (process != null)
                    {
                        _processes.Remove(process);
                        _removedProcesses.Add(process);
                        _processBookEntries = CashBookController.LoadAllCashBookProcessesBookEntries(_processes);

                        RefreshDataGridBookEntries();
                    }
                }

                RefreshDataGridProcesses();
                UpdateBalance();
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Opens the payment overview owned by this window's owner. Only a save in that dialog
        /// triggers a reload of process entries, a refresh of both grids and the balance, and a
        /// refresh of the Process and BookEntry tab grids.
        /// </summary>
        private void CommandShowProcessPayments_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                Process process = DataGridProcesses.SelectedItem as Process;

                if (process != null)
                {
                    ProcessPaymentOverviewHandler processPaymentOverviewHandler = new ProcessPaymentOverviewHandler(_dataCollection, process)
                    {
                        Owner = Owner
                    };
                    processPaymentOverviewHandler.ShowDialog();

                    if (processPaymentOverviewHandler.Saved)
                    {
                        _processBookEntries = CashBookController.LoadAllCashBookProcessesBookEntries(_processes);
                        RefreshDataGridProcesses();
                        RefreshDataGridBookEntries();
                        UpdateBalance();

                        _tabManager.RefreshDataGrid("Process");
                        _tabManager.RefreshDataGrid("BookEntry");
                    }
                }
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// A double-click on a row edits the process. A double-click on empty grid space, detected
        /// as an element whose parent is a Border, opens process selection unless the form is
        /// read-only. Both paths go through CanExecute first.
        /// </summary>
        private void DataGridProcessChildren_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                IInputElement inputElement = e.MouseDevice.DirectlyOver;

                if (inputElement != null && inputElement is FrameworkElement)
                {
                    DataGridRow row = ((FrameworkElement)inputElement).FindAncestor<DataGridRow>();

                    if (row != null)
                    {
                        if (CommandEditProcess.CanExecute(null, this))
                        {
                            CommandEditProcess.Execute(null, null);
                        }
                    }
                    else if (row == null && ((FrameworkElement)inputElement).Parent is Border && !IsReadOnly)
                    {
                        if (CommandSelectProcess.CanExecute(null, this))
                        {
                            CommandSelectProcess.Execute(null, null);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// After the process editor returns, a payment for any remaining open claim is offered and
        /// the balance is recalculated.
        /// </summary>
        private void OpenProcess(Process process)
        {
            _processHandlerManager.OpenProcess(this, _dataCollection, process, true, false, false);
            CreateMissingProcessPayments(process);
            UpdateBalance();
        }

        /// <summary>
        /// Only acts when the process still has open claims above zero and is an Invoice or a
        /// released IncomingInvoice. The two variations use different question texts under the same
        /// headline.
        /// </summary>
        private void CreateMissingProcessPayments(Process process)
        {
            if (process.OpenClaims > 0.0M)
            {
                if (
                    process.ProcessVariation == ProcessVariation.Invoice
                    || (
                        process.ProcessVariation == ProcessVariation.IncomingInvoice
                        && process.PaymentReleased
                    )
                ) {
                    MessageBoxResult result;

                    if (process.ProcessVariation == ProcessVariation.Invoice)
                    {
                        result = PopupControls.YesNoDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCashBookGenerateProcessPayment"), _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCashBookGenerateProcessPaymentHeadline"));
                    }
                    else
                    {
                        result = PopupControls.YesNoDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCashBookGenerateOutgoingProcessPayment"), _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCashBookGenerateProcessPaymentHeadline"));
                    }
                    

                    if(result == MessageBoxResult.Yes)
                    {
                        // The payment covers the whole open claim and is booked on the selected
                        // bank account. Its text is the cash book name followed by the number in
                        // parentheses: name "Petty" and number "CB-1" give "Petty ( CB-1 )". An
                        // unsaved book with an empty number yields "Petty (  )".
                        ProcessPayment processPayment = ProcessController.CreateProcessPaymentForProcess(_dataCollection, process, process.OpenClaims, TextBoxName.Text + " ( " + TextBoxNumber.Text + " )", ComboBoxBankAccount.SelectedItem as BankAccount, false);
                        // The payment is marked as changed before it is passed to
                        // StoringProcessor.
                        processPayment.HasChanged = true;
                        process.ProcessPayments.Add(processPayment);
                        BookEntry bookEntry = BookEntryPaymentCalculator.CreateBookEntryForProcessPayment(_dataCollection, processPayment);
                        StoringProcessor.HandleStorable(processPayment);

                        // The paid status of the process is recalculated after the payment is
                        // added and stored.
                        ProcessController.UpdateProcessPaidStatus(_dataCollection, new List<Process>() { process });

                        // The new entry is added to the process entries so that it appears in the
                        // grid and counts in the balance.
                        _processBookEntries.AddUnique(bookEntry);

                        RefreshDataGridBookEntries();
                        RefreshDataGridProcesses();
                        _tabManager.RefreshDataGrid("Process");
                        _tabManager.RefreshDataGrid("BookEntry");
                    }
                }
            }
        }

        /// <summary>
        /// Colors only rows of processes that are neither cancelled nor cancellation processes.
        /// Non-credit processes get Process.Color_7cd54c and credit processes get
        /// Process.Color_d24242. Cancelled rows keep the grid's default background.
        /// </summary>
        private void DataGridProcesses_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            Process process = e.Row.Item as Process;

            if (process != null && !process.IsCancelled && !process.IsCancelProcess)
            {
                if(process != null && !process.IsCreditValue)
                {
                    e.Row.Background = Process.Color_7cd54c;
                }
                else
                {
                    e.Row.Background = Process.Color_d24242;
                }
            }
        }

        private void CommandSelectBookEntry_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // An entry can be chosen if it is either unassigned and not yet listed, or was
                // removed in this session. It must also have no processes, since entries that
                // belong to processes arrive through process selection instead.
                Func<BookEntry, bool> bookEntrySelector = (be) => (((be.CashBook == null && !_bookEntries.Contains(be)) || _removedBookEntries.Contains(be)) && be.Processes.Count == 0);
                BankAccount bankAccount = ComboBoxBankAccount.SelectedItem as BankAccount;

                // The chooser receives the selected bank account together with the selector.
                BookEntryChooseHandler bookEntryChooseHandler = new BookEntryChooseHandler(_dataCollection, _processHandlerManager, bankAccount, bookEntrySelector)
                {
                    Owner = Owner
                };
                bookEntryChooseHandler.ShowDialog();

                if (bookEntryChooseHandler.Saved)
                {
                    // Reselecting an entry removed earlier takes it off the removed list, so it is
                    // not in both lists.
                    _bookEntries.AddUnique(bookEntryChooseHandler.CurrentBookEntry);
                    _removedBookEntries.Remove(bookEntryChooseHandler.CurrentBookEntry);
                    RefreshDataGridBookEntries();
                    UpdateBalance();
                }
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Edits the selected entry, whether it is direct or from a process. After a save, the
        /// process entries are reloaded, because the change may affect a process's payments, and
        /// both grids and the balance are refreshed.
        /// </summary>
        private void CommandEditBookEntry_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                BookEntry bookEntry = DataGridBookEntries.SelectedItem as BookEntry;

                if (bookEntry != null)
                {
                    BookEntryHandler bookEntryHandler = new BookEntryHandler(_dataCollection, _processHandlerManager, bookEntry, ComboBoxBankAccount.SelectedItem as BankAccount)
                    {
                        Owner = Owner
                    };
                    bookEntryHandler.ShowDialog();

                    if (bookEntryHandler.Saved)
                    {
                        _processBookEntries = CashBookController.LoadAllCashBookProcessesBookEntries(_processes);

                        UpdateBalance();
                        RefreshDataGridBookEntries();
                        RefreshDataGridProcesses();
                    }
                }
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }

        }

        /// <summary>
        /// Moves each selected direct entry to _removedBookEntries. CanRemoveBookEntry has already
        /// excluded entries that come from processes.
        /// </summary>
        private void CommandRemoveBookEntry_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (var item in DataGridBookEntries.SelectedItems)
                {
                    BookEntry bookEntry = item as BookEntry;

                    if (bookEntry != null)
                    {
                        _bookEntries.Remove(bookEntry);
                        _removedBookEntries.AddUnique(bookEntry);
                    }
                }

                RefreshDataGridBookEntries();
                UpdateBalance();
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Same double-click rule as the process grid: a row opens the editor, and empty space
        /// inside a Border opens the entry chooser.
        /// </summary>
        private void DataGridBookEntriesChildren_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                IInputElement inputElement = e.MouseDevice.DirectlyOver;

                if (inputElement != null && inputElement is FrameworkElement)
                {
                    DataGridRow row = ((FrameworkElement)inputElement).FindAncestor<DataGridRow>();

                    if (row != null)
                    {
                        if (CommandEditBookEntry.CanExecute(null, this))
                        {
                            CommandEditBookEntry.Execute(null, null);
                        }
                    }
                    else if (row == null && ((FrameworkElement)inputElement).Parent is Border && !IsReadOnly)
                    {
                        if (CommandSelectBookEntry.CanExecute(null, this))
                        {
                            CommandSelectBookEntry.Execute(null, null);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// After a new account is saved, the combo is rebound. The new account is selected only if
        /// it now appears among the combo's items.
        /// </summary>
        private void NewBankAccountButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                BankAccountHandler bankAccountHandler = new BankAccountHandler(_dataCollection)
                {
                    Owner = this
                };
                bankAccountHandler.ShowDialog();

                if (bankAccountHandler.Saved)
                {
                    RefreshComboBoxBankAccount();

                    if (ComboBoxBankAccount.Items.Contains(bankAccountHandler.BankAccount))
                    {
                        ComboBoxBankAccount.SelectedItem = bankAccountHandler.BankAccount;
                    }
                }
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Loads the book's processes, its direct entries and the entries of those processes. The
        /// balance is computed from the direct entries plus the process entries. The bank account
        /// is selected only if the combo contains it.
        /// </summary>
        public void AugmentForm(CashBook storable)
        {
            storable.Processes = CashBookController.LoadAllCashBookProcesses(storable);
            storable.BookEntries = CashBookController.LoadAllCashBookBookEntries(storable);
            _processBookEntries = CashBookController.LoadAllCashBookProcessesBookEntries(storable.Processes);
            storable.Balance = CashBookController.CalculateBalance(storable.BookEntries, _processBookEntries);

            TextBoxName.Text = storable.Name;
            TextBoxNumber.Text = storable.Number;
            LabelBalanceValue.Content = storable.Balance.ToString("N2");

            if (storable.BankAccount != null && ComboBoxBankAccount.Items.Contains(storable.BankAccount))
            {
                ComboBoxBankAccount.SelectedItem = storable.BankAccount;
            }

            _processes.Clear();
            _processes.AddRange(storable.Processes);
            // ToList creates a new list, so _processes no longer refers to the list that AddRange
            // filled.
            _processes = _processes.OrderByDescending(p => p.Created).ToList();
            RefreshDataGridProcesses();

            _bookEntries.Clear();
            _bookEntries.AddRange(storable.BookEntries);
            RefreshDataGridBookEntries();
            UpdateBalance();
        }

        /// <summary>
        /// The info notice is shown only when read-only mode is on and the message is not empty.
        /// Turning read-only off always hides it. The book entry buttons are not switched here;
        /// their Can handlers check IsReadOnly.
        /// </summary>
        public void EnableReadOnlyForm(bool readOnly, string message)
        {
            IsReadOnly = readOnly;

            if (readOnly && !string.IsNullOrEmpty(message))
            {
                LabelInfoNotice.Content = message;
                GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
            {
                GridInfoNotice.Visibility = Visibility.Collapsed;
            }

            TextBoxName.IsReadOnly = readOnly;
            TextBoxNumber.IsReadOnly = readOnly;

            ButtonSelectProcess.IsEnabled = !readOnly;
            ButtonEditProcess.IsEnabled = !readOnly;
            ButtonRemoveProcess.IsEnabled = !readOnly;

            ButtonSave.IsEnabled = !readOnly;
            ApplyButton.IsEnabled = !readOnly;

        }

        /// <summary>
        /// Runs the same checks as Save but discards the message and shows no popup.
        /// </summary>
        public bool Validate()
        {
            string errorMessage = string.Empty;
            return FormIsValid(out errorMessage);
        }

        /// <summary>
        /// Returns false and shows the collected validation errors if the form is invalid.
        /// Otherwise it writes the working lists and fields into CurrentStorable.
        /// </summary>
        public bool Save()
        {
            bool result = false;
            string errorMsg = string.Empty;

            if (FormIsValid(out errorMsg))
            {
                CurrentStorable.Name = TextBoxName.Text;
                // The balance is recomputed from the working lists rather than taken from the
                // label.
                CurrentStorable.Balance = CashBookController.CalculateBalance(_bookEntries, _processBookEntries);
                CurrentStorable.BankAccount = ComboBoxBankAccount.SelectedItem as BankAccount;
                CurrentStorable.Processes = _processes;
                CurrentStorable.BookEntries = _bookEntries;

                // A number is reserved from the cash book number assignment only when the book has
                // none. A manually typed number in the box is not copied here.
                if(string.IsNullOrEmpty(CurrentStorable.Number))
                {
                    GenericNumber genericNumber = GenericNumberAssignment.GetGenericNumber(_dataCollection.GenericNumberAssignments, GenericNumberTargetType.CashBook);
                    CurrentStorable.Number = genericNumber.ReserveNumber();
                }

                CurrentStorable.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

                // In Add mode the book is added to the global collection. In Edit mode it is
                // flagged as changed, so that StoringProcessor writes it.
                if (EditMode == EditMode.Add)
                {
                    CurrentStorable.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                    _dataCollection.CashBooks.Add(CurrentStorable);
                }
                else
                {
                    CurrentStorable.HasChanged = true;
                }
                StoringProcessor.HandleStorable(CurrentStorable);
                // Once the book itself is stored, CashBookController.UpdateAllCashBookProcesses
                // and UpdateAllCashBookBookEntries are called with the saved book.
                CashBookController.UpdateAllCashBookProcesses(CurrentStorable);
                CashBookController.UpdateAllCashBookBookEntries(CurrentStorable);

                _removedProcesses.Clear();

                result = true;
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMsg, false);
            }

            return result;
        }

        /// <summary>
        /// Checks every rule instead of stopping at the first failure, adding one translated line
        /// per error. An empty name together with no selected account produces two lines and a
        /// false result.
        /// </summary>
        private bool FormIsValid(out string errorMessage)
        {
            bool result = true;
            StringBuilder stringBuilder = new StringBuilder();

            if (string.IsNullOrEmpty(TextBoxName.Text))
            {
                result = false;
                stringBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
            }

            if (!(ComboBoxBankAccount.SelectedItem is BankAccount))
            {
                result = false;
                stringBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidBankAccount"));
            }

            errorMessage = stringBuilder.ToString();

            return result;
        }

        /// <summary>
        /// Uses the same calculation as Save, shown with the N2 format. Under an English culture,
        /// 1234.5 appears as "1,234.50".
        /// </summary>
        private void UpdateBalance()
        {
            LabelBalanceValue.Content = CashBookController.CalculateBalance(_bookEntries, _processBookEntries).ToString("N2");
        }

        /// <summary>
        /// Setting ItemsSource to null first makes WPF rebind even when the same list instance is
        /// assigned again, so newly added accounts appear.
        /// </summary>
        private void RefreshComboBoxBankAccount()
        {
            ComboBoxBankAccount.ItemsSource = null;
            ComboBoxBankAccount.ItemsSource = _dataCollection.BankAccounts;
        }

        private void RefreshDataGridProcesses()
        {
            DataGridProcesses.ItemsSource = null;
            DataGridProcesses.ItemsSource = _processes;
        }

        /// <summary>
        /// Shows the union of direct and process entries, with duplicates dropped by
        /// AddUniqueRange. Three direct entries plus two process entries, one of them also direct,
        /// give four rows.
        /// </summary>
        private void RefreshDataGridBookEntries()
        {
            List<BookEntry> allBookEntries = new List<BookEntry>();
            allBookEntries.AddUniqueRange(_bookEntries);
            allBookEntries.AddUniqueRange(_processBookEntries);
            DataGridBookEntries.ItemsSource = null;
            DataGridBookEntries.ItemsSource = allBookEntries;
            // The bank account can only be changed, or a new one created, while no entries are
            // listed. One listed entry locks the combo and the button.
            ComboBoxBankAccount.IsEnabled = allBookEntries.Count <= 0;
            NewAccountButton.IsEnabled = allBookEntries.Count <= 0;
        }

        #endregion

        #region Window events

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                Activate();
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Returns focus to the owner window once this one is closed.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                if (Owner != null)
                {
                    Owner.Activate();
                }
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Asks only if the user's setting requests it, nothing has been saved and the form is
        /// editable. Yes saves, and a failed save cancels the close. No closes without saving.
        /// Cancel keeps the window open.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // The setting is read from DataCollection.CurrentInstance, not from
                // _dataCollection.
                if (DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved && !IsReadOnly)
                {
                    MessageBoxResult messageBoxResult = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));

                    if (messageBoxResult == MessageBoxResult.Yes)
                    {
                        if (Save())
                        {
                            Saved = true;
                        }
                        else
                        {
                            e.Cancel = true;
                        }
                    }
                    else if (messageBoxResult == MessageBoxResult.Cancel)
                    {
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        #endregion

    }
}
