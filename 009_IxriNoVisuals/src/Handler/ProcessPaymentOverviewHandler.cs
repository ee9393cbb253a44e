/*
 * A WPF window that lists one process's payments in a grid, shows the residual value still open,
 * and lets the user add, edit and delete payments through ProcessPaymentHandler dialogs. Payment
 * changes go straight into the process's payment lists in memory. The related book entries are
 * collected in _storablesToSave. Save runs from the Save button, from Apply, or from a Yes on the
 * closing prompt. It stores the process and then each collected storable, updates paid status and
 * history, and offers archiving when nothing is left to pay. An archived process opens read-only:
 * the editing buttons are disabled and the Save and Apply commands are refused.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ixrino.Visuals.Handler
{
    /// <summary>
    /// Interaction logic for ProcessPaymentOverviewHandler.xaml
    /// </summary>
    public partial class ProcessPaymentOverviewHandler : Window
    {
        DataCollection _dataCollection;
        Process _process;
        bool _isReadOnly = false;
        /// <summary>
        /// Book entries created, edited or flagged deleted by the handlers below; Save stores them
        /// after the process and skips null entries.
        /// </summary>
        List<IStorableBase> _storablesToSave = new List<IStorableBase>();
        /// <summary>
        /// Set by every add, edit or delete and cleared after a successful Save or Apply; together
        /// with Saved it decides whether closing asks to save.
        /// </summary>
        bool _changedAfterSave = false;

        /// <summary>
        /// Becomes true after Save succeeds from the Save button, Apply or the closing prompt; it
        /// never returns to false.
        /// </summary>
        public bool Saved { get; private set; } = false;


        /// <summary>
        /// These routed commands are bound in HandleCommandBindings, and their CanExecute handlers
        /// gate the buttons; Window_Closing queries CommandSave and CommandApply.
        /// </summary>
        public RoutedCommand CommandDeletePaymentClick = new RoutedCommand();
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        public RoutedCommand CommandCashDiscountCalculator = new RoutedCommand();
        public ProcessPaymentOverviewHandler(DataCollection dataCollection, Process process)
        {
            InitializeComponent();
            // The process is loaded before RefreshDataGrid reads ProcessPayments and the residual,
            // and before AugmentBankAccounts runs on it.
            process.Load(false, false, false, false, false, false, true, false, false, false, true);
            ProcessController.AugmentBankAccounts(dataCollection.BankAccounts, process);

            _dataCollection = dataCollection;
            _process = process;
            // The grid columns are rebuilt from the configured payment columns, so designer
            // columns never mix with configured ones.
            DataGridPayments.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGridPayments, _dataCollection.Configuration.ProcessPaymentColumns);
            
            // Translate reads _dataCollection and _process, so it must run after both fields are
            // assigned above.
            this.Translate();
            RefreshDataGrid(process);
            HandleCommandBindings();
            // Read-only mode is applied last, after the bindings exist, so it overrides the
            // enabled state of the buttons set up above.
            if (process.IsArchived)
            {
                this.EnableReadOnlyForm(true);
            }
        }

        /// <summary>
        /// Stores the flag read by CanApply, CanSave and the double-click handler, and disables
        /// every button that can change payments or store them; Cancel and the discount calculator
        /// stay usable.
        /// </summary>
        private void EnableReadOnlyForm(bool isReadOnly)
        {
            (_isReadOnly) = isReadOnly;
            SaveButton.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
            NewButton.IsEnabled = !isReadOnly;
            EditButton.IsEnabled = !isReadOnly;
            DeleteButton.IsEnabled = !isReadOnly;
        }



        /// <summary>
        /// Binds each command on the window to its handler and its CanExecute check, then attaches
        /// the command to its button. Cancel and the discount calculator have no check, so they are
        /// always executable. Ctrl+S applies without closing, Ctrl+Enter saves and closes, and
        /// Escape cancels.
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBinding commandBindingRemove = new CommandBinding(CommandDeletePaymentClick, DeleteButton_Click_1, this.CanDelete);
            this.CommandBindings.Add(commandBindingRemove);

            DeleteButton.Command = CommandDeletePaymentClick;

            CommandBinding commandBindingSave = new CommandBinding(CommandSave, SaveButton_Click_1, this.CanSave);
            this.CommandBindings.Add(commandBindingSave);
            SaveButton.Command = CommandSave;

            CommandBinding commandBindingCancel = new CommandBinding(CommandCancel, this.CancelButton_Click_1);
            this.CommandBindings.Add(commandBindingCancel);
            CancelButton.Command = CommandCancel;

            CommandBinding commandBindingApply = new CommandBinding(CommandApply, CommandApply_Executed, this.CanApply);
            this.CommandBindings.Add(commandBindingApply);
            ApplyButton.Command = CommandApply;

            CommandBinding commandBindingSkontoCalc = new CommandBinding(CommandCashDiscountCalculator, this.SkontoCalcButton_Executed);
            this.CommandBindings.Add(commandBindingSkontoCalc);
            SkontoCalcButton.Command = CommandCashDiscountCalculator;

            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            var item = this.DataGridPayments.SelectedItem as ProcessPayment;
            e.CanExecute = item != null && !item.AutoGeneratedForBookEntry;
        }

        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            // Depends on the button's own IsEnabled as well, which EnableReadOnlyForm sets to
            // false.
            e.CanExecute = ApplyButton.IsEnabled && !this._isReadOnly;
        }
        private void CanSave(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !this._isReadOnly;
        }
        private void RefreshDataGrid(Process process)
        {
            // Clearing ItemsSource first makes the grid rebind, because assigning the same
            // collection instance again would not register as a change.
            DataGridPayments.ItemsSource = null;
            DataGridPayments.ItemsSource = process.ProcessPayments;
            // The residual is computed from the precalculated total and the paid claims, and shown
            // with two decimals in the current culture's number format.
            LabelResidualValueValue.Content = Process.CalculateResidualValue(process.TotalPrecalculated, process.PaidClaims).ToString("N2");
        }
        private void Translate()
        {
            // Incoming invoices get the outgoing-payment title, and every other process variation
            // gets the ordinary payment title.
            if (this._process.ProcessVariation.Value != "INCOMINGINVOICE")
            {
                this.Title = _dataCollection.Configuration.TranslationCollection.GetTranslation("TitlePaymentOverview");
            }
            else
            {
                this.Title = _dataCollection.Configuration.TranslationCollection.GetTranslation("TitleOutgoingPaymentOverview");
            }

            LabelResidualValue.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormResidual");
            NewButton.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonNew");
            NewButton.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipButtonNewProcessPayment");
            EditButton.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonEdit");
            EditButton.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipButtonEditProcessPayment");
            DeleteButton.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonDelete");
            DeleteButton.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipButtonDeleteProcessPayment");

            SaveButton.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonSave");
            CancelButton.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonCancel");
            ApplyButton.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonApply");
            SkontoCalcButton.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonSkontoCalculator");
            LabelResidualValueCurrency.Content = _dataCollection.IxriNoSettings.DefaultCurrency.IsoCode;
        }

        private void NewButton_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                // saveBookEntry is false only for INCOMINGINVOICE processes. The dialog also
                // receives the current residual and, when the process has a cash book, that cash
                // book's bank account.
                bool saveBookEntry = this._process.ProcessVariation.Value != "INCOMINGINVOICE";
                ProcessPaymentHandler currentProcessPaymentHandler = new ProcessPaymentHandler(_dataCollection, Process.CalculateResidualValue(_process.TotalPrecalculated, _process.PaidClaims), saveBookEntry, _process.CashBook?.BankAccount);
                currentProcessPaymentHandler.Owner = this;
                currentProcessPaymentHandler.ShowDialog();
                if (currentProcessPaymentHandler.Saved)
                {
                    // The new payment joins the process and is marked as user-made, so CanDelete
                    // will allow removing it later.
                    _process.ProcessPayments.Add(currentProcessPaymentHandler.ProcessPayment);
                    currentProcessPaymentHandler.ProcessPayment.Process = _process;
                    currentProcessPaymentHandler.ProcessPayment.AutoGeneratedForBookEntry = false;

                    // The book entry for the new payment is queued and is only handed to the
                    // storing processor in Save.
                    _storablesToSave.Add(BookEntryPaymentCalculator.CreateBookEntryForProcessPayment(_dataCollection, currentProcessPaymentHandler.ProcessPayment));
                    _changedAfterSave = true;
                    RefreshDataGrid(_process);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        private void EditButton_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                EditProcessPayment();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        /// <summary>
        /// Opens the selected payment in the dialog, which edits the same object shown in the grid.
        /// Only a payment that is already stored is flagged changed, stamped with the current user
        /// and gets its book entry edit queued. An unstored payment just marks the form changed,
        /// because its book entry is already queued from creation.
        /// </summary>
        private void EditProcessPayment()
        {
            // With nothing selected this does nothing.
            if (DataGridPayments.SelectedItem != null)
            {
                ProcessPaymentHandler currentProcessPaymentHandler = new ProcessPaymentHandler(_dataCollection, (ProcessPayment)DataGridPayments.SelectedItem,_process.CashBook?.BankAccount);
                currentProcessPaymentHandler.Owner = this;
                currentProcessPaymentHandler.ShowDialog();
                if (currentProcessPaymentHandler.Saved)
                {
                    if (currentProcessPaymentHandler.ProcessPayment.IsStored)
                    {
                        currentProcessPaymentHandler.ProcessPayment.HasChanged = true;
                        currentProcessPaymentHandler.ProcessPayment.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
                        _storablesToSave.Add(BookEntryPaymentCalculator.EditBookEntryForProcessPayment(_dataCollection, currentProcessPaymentHandler.ProcessPayment));
                    }
                    _changedAfterSave = true;
                    RefreshDataGrid(_process);
                }

            }
        }
        private void DeleteButton_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridPayments.SelectedItem != null)
                {
                    if (PopupControls.DialogueDeleteObject(this, _dataCollection.Configuration, OwnerType.ProcessPayment.DisplayName) == MessageBoxResult.OK)
                    {
                        var processPaymentToRemove = (ProcessPayment)DataGridPayments.SelectedItem;
                        // The Contains check keeps a payment that is already absent from being
                        // removed a second time.
                        if (_process.ProcessPayments.Contains(processPaymentToRemove))
                        {
                            _process.ProcessPayments.Remove(processPaymentToRemove);
                        }
                        // A stored payment is kept in RemovedProcessPayments on the process, and
                        // its book entry is flagged deleted and queued, so that Save later removes
                        // it from BookEntries.
                        if (processPaymentToRemove.IsStored)
                        {
                            _process.RemovedProcessPayments.Add(processPaymentToRemove);
                            var connectedBookEntry = _dataCollection.BookEntries[processPaymentToRemove.BookEntryHashcode];
                            // The lookup by BookEntryHashcode can yield null, and in that case
                            // only the payment itself is removed.
                            if (connectedBookEntry != null)
                            {
                                connectedBookEntry.IsDeleted = true;
                                _storablesToSave.Add(connectedBookEntry); // muss auf IsDeleted geprüft werden, da sonst zuerst änderungen vorgenommen und direkt gelöscht werden
                            }
                        }
                        else
                        {
                            // The book entry of a payment added here is stored when it is made
                            // and stays in _storablesToSave, so flagging it deleted lets Save
                            // delete it.
                            var newBookEntry = _dataCollection.BookEntries[processPaymentToRemove.BookEntryHashcode];
                            if (newBookEntry != null)
                            {
                                newBookEntry.IsDeleted = true;
                            }
                        }
                        // Reached after a confirmed deletion whether the payment was stored or
                        // not.
                        _changedAfterSave = true;
                        RefreshDataGrid(_process);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        private void SaveButton_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                // Save either returns true or throws, so the window closes after a completed save;
                // an exception is logged and the window stays open with Saved unchanged.
                if (Save())
                {
                    this.Saved = true;
                    this._changedAfterSave = false;
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Speichert alle Änderungen am Vorgang
        /// </summary>
        /// <returns>true wenn der Vorgang gespeichert wurde</returns>
        private bool Save()
        {
            // The process is flagged changed and handed to the storing processor before any of the
            // queued book entries.
            this._process.HasChanged = true;
            StoringProcessor.HandleStorable(this._process);
            // For each queued book entry, a deleted one is dropped from BookEntries after storing.
            // Every book entry then updates its connected cash books and the paid status of the
            // processes it points to.
            foreach (var item in _storablesToSave)
            {
                if (item != null)
                {
                    StoringProcessor.HandleStorable(item);
                    if (item is BookEntry)
                    {
                        var bookEntry = item as BookEntry;
                        if (item.IsDeleted)
                        {
                            _dataCollection.BookEntries.Remove(bookEntry);
                        }
                        BookEntryPaymentCalculator.UpdateConnectedCashBooks(bookEntry);
                        ProcessController.UpdateProcessPaidStatus(_dataCollection, bookEntry.Processes, null);
                    }
                }
            }
            // This process's paid status is recomputed once more, after all of its book entries
            // have been stored.
            ProcessController.UpdateProcessPaidStatus(_dataCollection, new List<Process>() { this._process }, null);
            HistoryHandlerController.CreateHistoryEdited(this._dataCollection, HistoryParticipatorType.Process, this._process);

            // Archiving is offered only when the residual is exactly zero. Any remaining amount,
            // positive or negative, skips straight to the reminder update.
            if (Process.CalculateResidualValue(this._process.TotalPrecalculated, this._process.PaidClaims) == 0)
            {
                var result = MessageBoxResult.No;
                var forceArchiveWithoutDelivax = false;
                List<Process> processesToArchive;

                // The filter call runs before the query below reads _dataCollection.Processes. It
                // uses only the root hashcode list, and its totalCount output is not read.
                if (!String.IsNullOrEmpty(this._process.RootProcessHashcode))
                {
                    ProcessSqlFilter.Filter(DataCollection.CurrentInstance, null, false, false, false, false, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, 0, null, null, null, null, new List<string>() { this._process.RootProcessHashcode }, null, null, null, out int totalCount, null);
                }

                // The group is every process sharing this process's non-empty root hashcode.
                // Without a root hashcode the list is empty, because the predicate rejects empty
                // values.
                processesToArchive = _dataCollection.Processes.Where(p => !String.IsNullOrEmpty(p.RootProcessHashcode) && p.RootProcessHashcode == this._process.RootProcessHashcode).ToList();

                // Without the PROCESS/ARCHIVE right, result stays No and nothing is archived.
                if (UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "ARCHIVE"))
                {
                    // This counts the invoice-type processes in the group (INVOICE, RELI,
                    // INCOMINGINVOICE) that still have a non-zero residual. For example, one
                    // INVOICE with 10.00 still open gives a count of 1, which leads to the
                    // single-process question instead.
                    var count = processesToArchive.Where(p => (p.ProcessVariation.Value == "INVOICE" || p.ProcessVariation.Value == "RELI" || p.ProcessVariation.Value == "INCOMINGINVOICE") && Process.CalculateResidualValue(p.TotalPrecalculated, p.PaidClaims) != 0).Count();
                    var rootProcess = _dataCollection.GetProcess(_process.RootProcessHashcode);
                    // The project question is asked only when a root exists, no invoice in the
                    // group is open, and the root process is fully billed.
                    if (!String.IsNullOrEmpty(this._process.RootProcessHashcode) && count == 0 && ProcessController.CheckRootProcessFullyBilled(_dataCollection, this._process))
                    {
                        string cantArchiveCause;
                        if (ProcessController.CanArchiveFullProject(_dataCollection, rootProcess, out cantArchiveCause))
                        {
                            result = PopupControls.YesNoDialogue(this, this._dataCollection.Configuration, this._dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionArchiveConnectedProcesses"), this._dataCollection.Configuration.TranslationCollection.GetTranslation("CaptionArchiveProject"));
                            // This flag is set here as well as in the forced branch, so a Yes to
                            // the project question always archives the whole group below.
                            forceArchiveWithoutDelivax = true;
                        }
                        else
                        {
                            // The reason archiving is refused is shown first. Without the
                            // FORCE_ARCHIVE right no question follows, so result stays No.
                            PopupControls.InformationDialogue(this, _dataCollection.Configuration, cantArchiveCause, this._dataCollection.Configuration.TranslationCollection.GetTranslation("CaptionArchiveProject"));
                            if (UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "FORCE_ARCHIVE"))
                            {
                                ExceptionLog.Log("User hat nicht alles geliefert, hat aber das Recht die Archivierung zu forcieren.");
                                forceArchiveWithoutDelivax = true;
                                result = PopupControls.YesNoDialogue(this, this._dataCollection.Configuration, this._dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionArchiveConnectedProcesses"), this._dataCollection.Configuration.TranslationCollection.GetTranslation("CaptionArchiveProject"));
                            }
                        }
                    }
                    else
                    {
                        // This covers the no-root case and the case of open or unbilled project
                        // parts; only this process is offered for archiving.
                        result = PopupControls.YesNoDialogue(this, this._dataCollection.Configuration, this._dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionArchiveProcess"), this._dataCollection.Configuration.TranslationCollection.GetTranslation("CaptionArchiveProcess"));
                        forceArchiveWithoutDelivax = false;
                    }
                }

                if (result == MessageBoxResult.Yes)
                {
                    bool allProcsArchived = true;
                    if (forceArchiveWithoutDelivax)
                    {
                        // Each group member is archived if its rental articles are fully returned
                        // or the user holds FORCE_ARCHIVE. Otherwise it is left as it is and the
                        // summary message is shown afterwards.
                        for (int i = 0; i < processesToArchive.Count; i++)
                        {
                            if (ArticleDeliveryController.CheckIfRentalArticlesFullyReturnedTimeless(_dataCollection.Configuration, _dataCollection.Client, processesToArchive[i]) || UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "FORCE_ARCHIVE"))
                            {
                                ProcessController.ArchiveProcess(_dataCollection, processesToArchive[i], false);
                            }
                            else
                            {
                                allProcsArchived = false;
                            }
                        }
                    }
                    else if (ArticleDeliveryController.CheckIfRentalArticlesFullyReturnedTimeless(_dataCollection.Configuration, _dataCollection.Client, this._process) || UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "FORCE_ARCHIVE"))
                    {
                        ProcessController.ArchiveProcess(_dataCollection, this._process, false);
                    }
                    else
                    {
                        allProcsArchived = false;
                    }
                    if (!allProcsArchived)
                    {
                        PopupControls.InformationDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageNotAllProcessesArchived"), _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageNotAllProcessesArchivedHeadline"));
                    }
                }
            }
            // The invoice reminder type is updated on every save, whether or not anything was
            // archived.
            ProcessController.SetInvoiceReminderType(_dataCollection, _process, true);
            return true;
        }
        private void CancelButton_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                // Closing raises Window_Closing, which may still ask whether to save.
                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Apply stores without closing; Saved is set so closing afterwards does not ask
                // again unless payments change after it.
                if (this.Save())
                {
                    this.Saved = true;
                    this._changedAfterSave = false;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void DataGridPayments_MouseDoubleClick_1(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Blockieren, dass beim Klick auf den Scrollbalken das Bearbeitungsfesnter geöffnet wird.
                if (e.MouseDevice.DirectlyOver != null && e.MouseDevice.DirectlyOver is FrameworkElement && !this._isReadOnly && ((FrameworkElement)e.MouseDevice.DirectlyOver).FindAncestor<DataGridRow>() != null)
                {
                    var dataGrid = sender as DataGrid;

                    // The edit dialog opens only when exactly one row is selected and that row is
                    // a ProcessPayment.
                    if (dataGrid != null && dataGrid.SelectedItems != null && dataGrid.SelectedItems.Count == 1 && dataGrid.SelectedItem is ProcessPayment)
                    {
                        EditProcessPayment();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void SkontoCalcButton_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // The calculator opens with the process total, currency and tax. The discount is 0
                // when the process has no payment terms.
                new CashDiscountCalculator(_dataCollection, _process.TotalPrecalculated, _process.Payment?.Discount ?? 0, _process.Currency, _process.Tax, true) { Owner = this }.ShowDialog();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any splash screen is stopped and the window brings itself to the front once it
                // is loaded.
                SplashScreenFactory.StopSplashScreen();
                Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                if (this.Owner != null)
                {
                    // Focus goes back to the owning window so that it does not stay behind other
                    // applications.
                    Owner.Activate();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // The prompt appears only if Save and Apply both report executable, the user has
                // ShowSaveQuestionOnClosing enabled, there are unsaved or post-save changes, and
                // the process is not archived.
                if (CommandSave.CanExecute(null, null) && CommandApply.CanExecute(null, null) && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && (!this.Saved || this._changedAfterSave) && this._process != null && !this._process.IsArchived)
                {
                    var result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                    if (result == MessageBoxResult.Yes)
                    {
                        try
                        {
                            // Yes stores and then closes. A failure is logged and cancels the
                            // close, so no changes are lost silently. No closes without storing.
                            if (Save())
                            {
                                Saved = true;
                            }
                            else
                            {
                                e.Cancel = true;
                            }
                        }
                        catch (Exception saveEx)
                        {
                            saveEx.Log();
                            e.Cancel = true;
                        }
                    }
                    else if (result == MessageBoxResult.Cancel)
                    {
                        // Cancel keeps the window open with all pending changes still in memory.
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
