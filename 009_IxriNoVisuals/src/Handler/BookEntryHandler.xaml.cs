/*
 * Edits one book entry in a WPF window, either a new entry of a given debtor or creditor type or
 * an existing entry passed in. Both constructors run Initialize, which builds the controls, binds
 * the two grids to the Processes and CreditNotes lists, wires commands and key gestures, and
 * applies the cross-charge layout. The edit constructor then fills the form through AugmentForm.
 * The user links processes and, for cross charges, credit notes through the process handler
 * manager, and RefreshDataGrids redraws both grids and, with cross charge checked, derives the
 * value from their open amounts. Save, Apply and the closing prompt all go through Save, which
 * validates, copies every control back into the entry and hands it to the storing processor.
 */
using IxriNo.Core.Storing;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaction logic for BookEntryHandler.xaml
    /// </summary>
    public partial class BookEntryHandler : Window, IStorableHandlerUserControl<BookEntry>
    {
        /// <summary>
        /// Shared source for configuration, translations, the current user, bank accounts,
        /// processes and book entries; set once in Initialize.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Set true after a successful Save from the Save button, Apply or the closing prompt;
        /// Window_Closing reads it through Saved to skip the save question.
        /// </summary>
        private bool _saved = false;

        public bool Saved
        {
            get { return _saved; }
        }

        /// <summary>
        /// Add or Edit, fixed by the constructor used; Save uses it to decide whether to stamp the
        /// creator and add the entry to the collection's book entries.
        /// </summary>
        private EditMode _editMode;

        public EditMode EditMode
        {
            get { return _editMode; }
        }

        /// <summary>
        /// The entry being edited; it is null only until a constructor finishes, so
        /// RefreshDataGrids does nothing while Initialize runs.
        /// </summary>
        private BookEntry _currentStorable = null;

        public BookEntry CurrentStorable
        {
            get { return _currentStorable; }
        }

        private ControlTranslator _controlTranslator;

        /// <summary>
        /// Creditor or Debtor chooses the person list, the labels, the process filter, the
        /// cross-charge controls and the sign check on the value; Save writes it back onto the
        /// entry.
        /// </summary>
        private BookEntryType _bookEntryType;

        /// <summary>
        /// Linked processes that are not credit notes; the list is created in Initialize and bound
        /// as the grid's ItemsSource, so it must be changed in place and the grid refreshed by
        /// hand.
        /// </summary>
        public List<Process> Processes { get; set; }
        /// <summary>
        /// Credit notes linked for a cross charge; Save appends them after Processes into the
        /// entry's single process list, and unchecking cross charge empties it.
        /// </summary>
        public List<Process> CreditNotes { get; set; } = new List<Process>();

        /// <summary>
        /// Commands are bound to handlers and buttons in HandleCommandBindings; most have a
        /// CanExecute handler that checks read-only state, selection and user rights.
        /// </summary>
        public RoutedCommand CommandSelectProcess = new RoutedCommand();
        public RoutedCommand CommandEditProcess = new RoutedCommand();
        public RoutedCommand CommandRemoveProcess = new RoutedCommand();

        public RoutedCommand CommandSelectCreditNote = new RoutedCommand();
        public RoutedCommand CommandEditCreditNote = new RoutedCommand();
        public RoutedCommand CommandRemoveCreditNote = new RoutedCommand();

        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();

        private IProcessHandlerManager _processHandlerManager;
        /// <summary>
        /// Account handed to the constructor; it is preselected in the combo box and compared
        /// against the loaded entry's account in AugmentForm.
        /// </summary>
        private BankAccount _bankAccount;

        /// <summary>
        /// Add mode: the new entry starts loaded but unchanged and unstored, and Apply starts
        /// disabled.
        /// </summary>
        public BookEntryHandler(
            DataCollection dataCollection,
            IProcessHandlerManager processHandlerManager,
            BookEntryType bookEntryType, BankAccount bankAccount = null)
        {
            // Initialize must come first, because it calls InitializeComponent and no control
            // exists before that.
            Initialize(dataCollection, processHandlerManager, bookEntryType, bankAccount);

            _editMode = EditMode.Add;
            _currentStorable = new BookEntry();

            _currentStorable.IsLoaded = true;
            _currentStorable.HasChanged = false;
            _currentStorable.IsStored = false;

            ApplyButton.IsEnabled = false;
        }

        /// <summary>
        /// Edit mode: the given entry's own type drives the layout, the entry is marked changed and
        /// stored, and AugmentForm loads it and fills the controls.
        /// </summary>
        public BookEntryHandler(
            DataCollection dataCollection,
            IProcessHandlerManager processHandlerManager,
            BookEntry bookEntry, BankAccount bankAccount = null)
        {
            Initialize(dataCollection, processHandlerManager, bookEntry.BookEntryType, bankAccount);

            _editMode = EditMode.Edit;
            _currentStorable = bookEntry;

            _currentStorable.IsLoaded = true;
            _currentStorable.HasChanged = true;
            _currentStorable.IsStored = true;

            AugmentForm(_currentStorable);
        }

        /// <summary>
        /// Binds each command to its handler and optional CanExecute check and attaches it to its
        /// button; Save and Cancel have no CanExecute handler, so they stay executable. Ctrl+S
        /// applies without closing, Ctrl+Enter saves and closes, and Escape cancels.
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBinding commandBindingSelectProcess = new CommandBinding(CommandSelectProcess, CommandSelectProcess_Executed, CanSelectProcess);
            this.CommandBindings.Add(commandBindingSelectProcess);
            ButtonSelectProcess.Command = CommandSelectProcess;

            CommandBinding commandBindingEditProcess = new CommandBinding(CommandEditProcess, CommandEditProcess_Executed, CanEditProcess);
            this.CommandBindings.Add(commandBindingEditProcess);
            ButtonEditProcess.Command = CommandEditProcess;

            CommandBinding commandBindingRemoveProcess = new CommandBinding(CommandRemoveProcess, CommandRemoveProcess_Executed, CanRemoveProcess);
            this.CommandBindings.Add(commandBindingRemoveProcess);
            ButtonRemoveProcess.Command = CommandRemoveProcess;

            CommandBinding commandBindingSelectCreditNote = new CommandBinding(CommandSelectCreditNote, CommandSelectCreditNote_Executed, CanSelectCreditNote);
            this.CommandBindings.Add(commandBindingSelectCreditNote);
            ButtonSelectCreditNote.Command = CommandSelectCreditNote;

            CommandBinding commandBindingEditCreditNote = new CommandBinding(CommandEditCreditNote, CommandEditCreditNote_Executed, CanEditCreditNote);
            this.CommandBindings.Add(commandBindingEditCreditNote);
            ButtonEditCreditNote.Command = CommandEditCreditNote;

            CommandBinding commandBindingRemoveCreditNote = new CommandBinding(CommandRemoveCreditNote, CommandRemoveCreditNote_Executed, CanRemoveCreditNote);
            this.CommandBindings.Add(commandBindingRemoveCreditNote);
            ButtonRemoveCreditNote.Command = CommandRemoveCreditNote;

            CommandBinding commandBindingSave = new CommandBinding(CommandSave, ButtonSave_Click);
            this.CommandBindings.Add(commandBindingSave);
            ButtonSave.Command = CommandSave;

            CommandBinding commandBindingCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            this.CommandBindings.Add(commandBindingCancel);
            ButtonCancel.Command = CommandCancel;

            CommandBinding commandBindingApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            this.CommandBindings.Add(commandBindingApply);
            ApplyButton.Command = CommandApply;

            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        #region CommandHandling

        /// <summary>
        /// Apply is executable exactly while the Apply button is enabled, which the Add constructor
        /// and EnableReadOnlyForm set.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplyButton.IsEnabled;
        }

        private void CanSelectProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            // Selecting needs an editable form and the PROCESS/READ right in the current user's
            // combined rights mask.
            e.CanExecute = !IsReadOnly && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ");
        }

        private void CanEditProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            // Editing needs exactly one selected row and the PROCESS/EDIT right.
            e.CanExecute = !IsReadOnly && _currentStorable != null && DataGridProcesses.SelectedItem != null && DataGridProcesses.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT");
        }

        private void CanRemoveProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            // Removing needs only an editable form and exactly one selected row; no user right is
            // checked.
            e.CanExecute = !IsReadOnly && _currentStorable != null && DataGridProcesses.SelectedItem != null && DataGridProcesses.SelectedItems.Count == 1;
        }

        private void CanSelectCreditNote(object sender, CanExecuteRoutedEventArgs e)
        {
            // Same rule as for processes: an editable form and PROCESS/READ.
            e.CanExecute = !IsReadOnly && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ");
        }

        private void CanEditCreditNote(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly && _currentStorable != null && DataGridCreditNotes.SelectedItem != null && DataGridCreditNotes.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT");
        }

        private void CanRemoveCreditNote(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly && _currentStorable != null && DataGridCreditNotes.SelectedItem != null && DataGridCreditNotes.SelectedItems.Count == 1;
        }

        #endregion CommandHandling

        #region UIInit

        /// <summary>
        /// The steps run in a fixed order: controls first, then fields, culture and translator,
        /// then the type-specific layout before translation. Processes is created before it is
        /// bound, and both grids take their columns from the configured process columns. The
        /// RefreshDataGrids call returns at once here because the current entry is not yet set.
        /// </summary>
        private void Initialize(DataCollection dataCollection, IProcessHandlerManager processHandlerManager, BookEntryType bookEntryType, BankAccount bankAccount)
        {
            InitializeComponent();
            _dataCollection = dataCollection;
            _bookEntryType = bookEntryType;
            _processHandlerManager = processHandlerManager;
            _bankAccount = bankAccount;

            CultureControls.InitializeCulture(dataCollection);
            _controlTranslator = ControlTranslator.Instance(dataCollection);
            RenderUIForBookEntryType(dataCollection, bookEntryType);

            Processes = new List<Process>();
            this.DataGridProcesses.ItemsSource = Processes;
            DataGridControls.RenderDataGridColumns(DataGridProcesses, _dataCollection.Configuration.ProcessColumns, true);

            DataGridCreditNotes.ItemsSource = CreditNotes;
            DataGridControls.RenderDataGridColumns(DataGridCreditNotes, _dataCollection.Configuration.ProcessColumns, true);

            RefreshDataGrids();
            TranslateControls();
            HandleCommandBindings();

            ValidationController.EnableTextBoxValidationDecimal(TextBoxValue, decimal.MinValue, decimal.MaxValue);
            // The constructor's account is preselected with the combo box disabled, so an entry
            // opened for a given account stays on it unless AugmentForm enables the box again.
            RefreshComboBoxAccount(_bankAccount, false);

            // This runs last, so the credit-note area and value field match the checkbox state
            // after all other setup.
            HandleCrossChargeVisibility();
        }

        /// <summary>
        /// Rebinds the combo box to all bank accounts sorted by name. The selection is applied only
        /// when the given account is in that list; otherwise nothing is selected and IsEnabled
        /// keeps its previous state. When the selection is applied, the box is enabled only if
        /// requested and the form is not read-only.
        /// </summary>
        private void RefreshComboBoxAccount(BankAccount selectedBankAccount, bool isEnabled)
        {
            // Clearing ItemsSource first makes the box drop its old items before the new list is
            // set.
            ComboBoxAccount.ItemsSource = null;
            var accounts = this._dataCollection.BankAccounts.OrderBy(b => b.Name).ToList();
            this.ComboBoxAccount.ItemsSource = accounts;

            if (selectedBankAccount != null && ComboBoxAccount.Items.Contains(selectedBankAccount))
            {
                ComboBoxAccount.SelectedItem = selectedBankAccount;
                ComboBoxAccount.IsEnabled = isEnabled && !IsReadOnly;
            }
        }

        /// <summary>
        /// Creditor entries pick from suppliers and hide cross charge; debtor entries pick from
        /// customers and show it. Any other type leaves the person control uninitialised and the
        /// visibility as declared.
        /// </summary>
        private void RenderUIForBookEntryType(DataCollection dataCollection, BookEntryType bookEntryType)
        {
            if (bookEntryType == BookEntryType.Creditor)
            {
                PersonChooseUserControl.Initialize(dataCollection, "FormSupplier", "SUPPLIER");
                LabelCrossCharge.Visibility = Visibility.Collapsed;
                CheckBoxCrossCharge.Visibility = Visibility.Collapsed;
            } else if (bookEntryType == BookEntryType.Debtor)
            {
                PersonChooseUserControl.Initialize(dataCollection, "FormCustomer", "CUSTOMER");
                LabelCrossCharge.Visibility = Visibility.Visible;
                CheckBoxCrossCharge.Visibility = Visibility.Visible;
            }
        }

        #endregion UIInit

        #region IStorableHandlerUserControl

        public bool IsReadOnly { get; private set; }

        public object TabToOpen { get; set; }

        public object ObjectToSelect { get; set; }

        /// <summary>
        /// Switches every input between editable and locked. The notice strip shows only when
        /// locking with a non-empty message; unlocking, or locking without a message, hides it.
        /// Save and Apply are disabled while read-only, which also makes CanApply false.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;

            if(isReadOnly == true && !string.IsNullOrEmpty(readOnlyMessage))
            {
                LabelInfoNotice.Content = readOnlyMessage;
                GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
            {
                GridInfoNotice.Visibility = Visibility.Collapsed;
            }

            PersonChooseUserControl.EnableReadOnlyForm(isReadOnly);
            TextBoxDebtorCreditorNumber.IsReadOnly = isReadOnly;
            TextBoxExternalID.IsReadOnly = isReadOnly;
            TextBoxText.IsReadOnly = isReadOnly;

            ComboBoxAccount.IsEnabled = !isReadOnly;

            TextBoxInvoiceNumber.IsReadOnly = isReadOnly;
            TextBoxValue.IsReadOnly = isReadOnly;

            DatePickerDate.IsEnabled = !isReadOnly;

            CheckBoxIgnored.IsEnabled = !isReadOnly;
            CheckBoxLockedForImport.IsEnabled = !isReadOnly;
            CheckBoxCrossCharge.IsEnabled = !isReadOnly;

            ButtonSave.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
        }

        #endregion IStorableHandlerUserControl

        /// <summary>
        /// Loads the entry's data through the generic controller and copies it into the controls
        /// behind a loading splash, which the finally block always stops. Any exception is logged
        /// and not rethrown, so the form may be left partly filled.
        /// </summary>
        public void AugmentForm(BookEntry bookEntry)
        {
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
            try
            {
                GenericStorableController.Current.Load(bookEntry);
                _currentStorable = bookEntry;

                TextBoxDebtorCreditorNumber.Text = bookEntry.PersonNumber;
                TextBoxExternalID.Text = bookEntry.ExternalID;
                TextBoxInvoiceNumber.Text = bookEntry.InvoiceNumber;
                // N2 formats with two decimals and the current culture's group separator, so
                // 1234.5 becomes 1,234.50 in an English culture; Save parses the text back with
                // ToDecimal.
                TextBoxValue.Text = bookEntry.Value.ToString("N2");
                TextBoxText.Text = bookEntry.Text;
                CheckBoxLockedForImport.IsChecked = bookEntry.LockedForImport;
                CheckBoxCrossCharge.IsChecked = bookEntry.CrossCharge;

                // The box is reselected only when the entry's account differs from the
                // constructor's, and then it is enabled so the user can change it.
                if(_bankAccount != bookEntry.BankAccount)
                {
                    RefreshComboBoxAccount(bookEntry.BankAccount, true);
                }

                PersonChooseUserControl.SelectedItem = bookEntry.Person;
                DatePickerDate.SelectedDate = bookEntry.Date;

                // The entry's one process list is split by variation: credit notes go to the
                // credit-note grid and everything else to the process grid. Save joins them again.
                this.Processes.Clear();
                this.Processes.AddRange(bookEntry.Processes.Where(p=>p.ProcessVariation != ProcessVariation.CreditNote));

                this.CreditNotes.Clear();
                this.CreditNotes.AddRange(bookEntry.Processes.Where(p => p.ProcessVariation == ProcessVariation.CreditNote));

                RefreshDataGrids();

                if(bookEntry.AutoGeneratedForProcessPayment == true)
                {
                    EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("BookEntryAutoGeneratedForProcessPaymentReadOnlyMessage"));
                }

                CheckBoxIgnored.IsChecked = bookEntry.Ignored;

                // The special payment conditions button appears only if the entry carries a
                // delcredere or central regulation discount value other than zero.
                if (bookEntry.ValueDelcredere == 0 && bookEntry.ValueCentralRegulationDiscount == 0)
                {
                    ButtonSpecialPaymentConditions.Visibility = Visibility.Collapsed;
                }
                else
                {
                    ButtonSpecialPaymentConditions.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen(true, this);
            }
        }

        /// <summary>
        /// The window title and labels come from translation codes; the person-number label depends
        /// on the entry type, and any other type keeps its declared text.
        /// </summary>
        private void TranslateControls()
        {
            _controlTranslator.TranslateWindow(this, "TitleBookEntryHandler");

            _controlTranslator.TranslateLabel(this.LabelExternalID, "FormExternalID");
            _controlTranslator.TranslateLabel(this.LabelDate, "FormDate");

            if(_bookEntryType == BookEntryType.Creditor)
            {
                _controlTranslator.TranslateLabel(this.LabelDebtorCreditorNumber, "FormVendorNumber");
            }
            else if (_bookEntryType == BookEntryType.Debtor)
            {
                _controlTranslator.TranslateLabel(this.LabelDebtorCreditorNumber, "FormDebtorsNumber");
            }

            _controlTranslator.TranslateLabel(this.LabelInvoiceNumber, "FormBookingCodes");
            _controlTranslator.TranslateLabel(this.LabelValue, "FormValue");
            _controlTranslator.TranslateLabel(this.LabelProcesses, "FormProcesses");
            _controlTranslator.TranslateLabel(this.LabelCreditNotes, "FormCreditNotes");
            _controlTranslator.TranslateLabel(this.LabelText, "FormText");
            _controlTranslator.TranslateLabel(this.LabelAccount, "FormAccount");
            _controlTranslator.TranslateLabel(this.LabelCrossCharge, "FormCrossCharge");
            _controlTranslator.TranslateLabel(this.LabelLockedForImport, "FormLockedForImport");

            _controlTranslator.TranslateButton(this.ButtonSelectProcess, "ButtonSelect");
            _controlTranslator.TranslateButton(this.ButtonEditProcess, "ButtonEdit");
            _controlTranslator.TranslateButton(this.ButtonRemoveProcess, "ButtonRemove");

            _controlTranslator.TranslateButton(this.ButtonSelectCreditNote, "ButtonSelect");
            _controlTranslator.TranslateButton(this.ButtonEditCreditNote, "ButtonEdit");
            _controlTranslator.TranslateButton(this.ButtonRemoveCreditNote, "ButtonRemove");

            _controlTranslator.TranslateCheckbox(this.CheckBoxIgnored, "CheckBoxIgnored", "CheckBoxIgnoredToolTip");

            _controlTranslator.TranslateButton(this.ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(this.ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(this.ApplyButton, "ButtonApply");
        }

        /// <summary>
        /// Returns a predicate that is true only when both given predicates are; used to narrow the
        /// process filter step by step.
        /// </summary>
        private static Func<Process, bool> CombinePredicates(Func<Process, bool> first, Func<Process, bool> second)
        {
            return p => first(p) && second(p);
        }

        /// <summary>
        /// Builds a filter and lets the process handler manager show a selection dialog; a chosen
        /// process is added to Processes and the grids are redrawn. A null result from the dialog
        /// changes nothing.
        /// </summary>
        private void CommandSelectProcess_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Base rule for every candidate: neither archived nor cancelled.
                Func<Process, bool> predicate = p => !p.IsArchived && !p.IsCancelled;

                if(_bookEntryType == BookEntryType.Creditor)
                {
                    // Creditor entries may link only incoming invoices whose payment is released.
                    predicate = CombinePredicates(predicate, p => p.ProcessVariation == ProcessVariation.IncomingInvoice && p.PaymentReleased == true);
                }
                else
                {
                    // Debtor entries, and any type other than creditor, may link invoices, ReLi or
                    // reminders.
                    predicate = CombinePredicates(predicate, p => p.ProcessVariation == ProcessVariation.Invoice ||
                    p.ProcessVariation == ProcessVariation.ReLi ||
                    p.ProcessVariation == ProcessVariation.Reminder);
                }

                if(PersonChooseUserControl.SelectedItem != null)
                {
                    // The lambda reads the control's selected person when the filter runs, not
                    // when it is built.
                    predicate = CombinePredicates(predicate, p => p.CustomerHashcode == PersonChooseUserControl.SelectedItem.Hashcode);
                }

                Process selectedProcess = _processHandlerManager.SelectProcess(this, _dataCollection, predicate);

                if (selectedProcess != null)
                {
                    this.Processes.AddUnique(selectedProcess);
                    RefreshDataGrids();
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Opens the selected process in the process handler with the three flags passed as given.
        /// </summary>
        private void CommandEditProcess_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridProcesses.SelectedItem != null)
                {
                    _processHandlerManager.OpenProcess(this, _dataCollection, DataGridProcesses.SelectedItem as Process, true, false, false);
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Removes the process only from the local list; the entry keeps its stored links until
        /// Save rebuilds them.
        /// </summary>
        private void CommandRemoveProcess_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                Process selectedProcess = DataGridProcesses.SelectedItem as Process;
                if (selectedProcess != null)
                {
                    this.Processes.Remove(selectedProcess);
                    RefreshDataGrids();
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Credit notes can be picked only once a customer is chosen and that customer has at least
        /// one credit note with open credits; either failure shows an information dialog and stops.
        /// </summary>
        private void CommandSelectCreditNote_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if(PersonChooseUserControl.SelectedItem != null)
                {
                    ProcessSqlFilter.Filter(DataCollection.CurrentInstance, null, false, false, false, false, null, PersonChooseUserControl.SelectedItem,
                        null, null, null, null, null, null, null, null, null, null, null, null, null, null,
                        0, null, null, null, null, null, null, null, null, out int processCount);
                }

                if (PersonChooseUserControl.SelectedItem == null)
                {
                    string message = _dataCollection.GetTranslation("InfoCrossChargeNoCustomer");
                    PopupControls.InformationDialogue(this, _dataCollection.Configuration, message);
                    return;
                }

                if (!_dataCollection.Processes.Where(p => p.CustomerHashcode == PersonChooseUserControl.SelectedItem.Hashcode && p.ProcessVariation == ProcessVariation.CreditNote).Any(p => p.OpenCredits > 0))
                {
                    string message = _dataCollection.GetTranslation("InfoCrossChargeCustomerNoOpenCredit");
                    PopupControls.InformationDialogue(this, _dataCollection.Configuration, message);
                    return;
                }

                // The dialog then offers only that customer's credit notes that have open credits
                // and are neither archived nor cancelled.
                Func<Process, bool> predicate = p => p.CustomerHashcode == PersonChooseUserControl.SelectedItem.Hashcode && p.ProcessVariation == ProcessVariation.CreditNote && p.OpenCredits > 0 && !p.IsArchived && !p.IsCancelled;
                Process selectedProcess = _processHandlerManager.SelectProcess(this, _dataCollection, predicate);

                if (selectedProcess != null)
                {
                    this.CreditNotes.AddUnique(selectedProcess);
                    RefreshDataGrids();
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Same as editing a process, but for the selected credit note.
        /// </summary>
        private void CommandEditCreditNote_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridCreditNotes.SelectedItem != null)
                {
                    _processHandlerManager.OpenProcess(this, _dataCollection, DataGridCreditNotes.SelectedItem as Process, true, false, false);
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Like removing a process: only the local credit-note list changes until Save.
        /// </summary>
        private void CommandRemoveCreditNote_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                Process selectedProcess = DataGridCreditNotes.SelectedItem as Process;
                if (selectedProcess != null)
                {
                    this.CreditNotes.Remove(selectedProcess);
                    RefreshDataGrids();
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Redraws both grids, since plain lists do not notify bindings. With cross charge checked
        /// it also reloads payments and sets the value to the smaller of total open claims and
        /// total open credits, each raised by payments already linked to this entry. Example:
        /// claims of 300 open plus 50 booked here give 350, credits of 200 open with none here give
        /// 200, so the value is 200.00.
        /// </summary>
        private void RefreshDataGrids()
        {
            if (_currentStorable == null)
            {
                return;
            }
            DataGridCreditNotes.Items.Refresh();
            DataGridProcesses.Items.Refresh();

            if(CheckBoxCrossCharge.IsChecked == true)
            {
                this.CreditNotes.ForEach(p => p.LoadPayments(false));
                this.Processes.ForEach(p => p.LoadPayments(false));

                // Payments are matched to this entry through its hashcode, so only payments booked
                // against the entry being edited are added.
                var creditNoteRelevantPayments = CreditNotes.SelectMany(p => p.ProcessPayments.Where(p2 => p2.BookEntryHashcode == _currentStorable.Hashcode)).ToList();
                var processRelevantPayments = Processes.SelectMany(p => p.ProcessPayments.Where(p2 => p2.BookEntryHashcode == _currentStorable.Hashcode)).ToList();

                decimal openClaims = Processes.Sum(c => c.OpenClaims);
                openClaims += processRelevantPayments.Sum(p => p.Value);

                decimal openCredits = CreditNotes.Sum(c => c.OpenCredits);
                openCredits += creditNoteRelevantPayments.Sum(p => p.Value);

                decimal value = 0;
                // On a tie both branches give the same number; the result is the minimum of the
                // two sums, never more than either side covers.
                if (openCredits >= openClaims)
                {
                    value = openClaims;
                }
                else
                {
                    value = openCredits;
                }

                TextBoxValue.Text = value.ToString("N2");
            }
        }

        /// <summary>
        /// This public overload returns true in every case; the checks that can block a save are in
        /// the private overload below.
        /// </summary>
        public bool Validate()
        {
            return true;
        }

        /// <summary>
        /// Appends one translated line per failed rule to any incoming message and returns false if
        /// any rule failed. External ID and bank account are required only when cross charge is
        /// explicitly unchecked; a null checkbox state skips both rules.
        /// </summary>
        private bool Validate(ref string errorMessage)
        {
            bool isValid = true;
            StringBuilder errorMessageBuilder = new StringBuilder(errorMessage);

            if (string.IsNullOrEmpty(TextBoxExternalID.Text) && CheckBoxCrossCharge.IsChecked == false)
            {
                isValid = false;
                errorMessageBuilder.AppendLine(_controlTranslator.TranslateCode("ErrorMessageInvalidExternalID"));
            }

            if (!(ComboBoxAccount.SelectedItem is BankAccount) && CheckBoxCrossCharge.IsChecked == false)
            {
                isValid = false;
                errorMessageBuilder.AppendLine(_controlTranslator.TranslateCode("ErrorMessageInvalidBankAccount"));
            }

            errorMessage = errorMessageBuilder.ToString();

            return isValid;
        }

        /// <summary>
        /// A successful save marks the window saved before closing, so Window_Closing does not ask
        /// again.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save() == true)
                {
                    _saved = true;
                    Close();
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Validates, then copies all controls onto the current entry; on failure it shows the
        /// collected messages and returns false without touching the entry.
        /// </summary>
        public bool Save()
        {
            bool success = false;
            string errorMessage = string.Empty;
            if (Validate(ref errorMessage) == true)
            {
                _currentStorable.ExternalID = TextBoxExternalID.Text;
                _currentStorable.Date = DatePickerDate.SelectedDate;
                // ToDecimal parses the N2 text written by AugmentForm, RefreshDataGrids or the
                // value check.
                _currentStorable.Value = TextBoxValue.Text.ToDecimal();

                _currentStorable.PersonNumber = TextBoxDebtorCreditorNumber.Text;
                _currentStorable.BookEntryType = _bookEntryType;
                _currentStorable.InvoiceNumber = TextBoxInvoiceNumber.Text;
                _currentStorable.Text = TextBoxText.Text;
                // Reads Value directly, so the checkbox must not be in its null state.
                _currentStorable.LockedForImport = CheckBoxLockedForImport.IsChecked.Value;
                _currentStorable.BankAccount = (BankAccount)ComboBoxAccount.SelectedItem;
                _currentStorable.CrossCharge = CheckBoxCrossCharge.IsChecked ?? false;

                // The entry's process list is rebuilt from the two local lists, processes first
                // and then credit notes, which is the split AugmentForm undoes on load.
                _currentStorable.Processes.Clear();
                _currentStorable.Processes.AddRange(Processes);
                _currentStorable.Processes.AddRange(CreditNotes);

                _currentStorable.Person = PersonChooseUserControl.SelectedItem;
                _currentStorable.Ignored = CheckBoxIgnored.IsChecked.Value;

                // Only a new entry gets a creator; the last modifier is set on every save.
                if (_editMode == EditMode.Add)
                {
                    _currentStorable.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                }

                _currentStorable.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

                // A new entry joins the collection's book entries before it is stored.
                if (_editMode == EditMode.Add)
                {
                    _dataCollection.BookEntries.Add(_currentStorable);
                }

                // The entry is stored first, and the connected cash books are then updated from
                // the stored entry.
                StoringProcessor.HandleStorable(_currentStorable);
                BookEntryPaymentCalculator.UpdateConnectedCashBooks(_currentStorable);

                success = true;
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
            }

            return success;
        }

        /// <summary>
        /// Only closes; Window_Closing decides whether to ask about unsaved changes.
        /// </summary>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Saves without closing, so the window stays open for further edits.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save() == true)
                {
                    _saved = true;
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        #region AmountField
        /// <summary>
        /// For creditor entries, a positive amount triggers a yes/no question whether to negate it,
        /// so 120.50 becomes -120.50 on Yes. Zero, negative amounts and debtor entries pass
        /// unchanged.
        /// </summary>
        private void TextBoxValue_LostFocus(object sender, RoutedEventArgs e)
        {
            decimal value = TextBoxValue.Text.ToDecimal();

            if (_bookEntryType == BookEntryType.Creditor && value > 0)
            {
                if (PopupControls.YesNoDialogue(this.Owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionBookEntryOutgoingNegateValue"), _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionBookEntryOutgoingNegateValueHeadline")) == MessageBoxResult.Yes)
                {
                    value = value * -1;
                    TextBoxValue.Text = value.ToString("N2");
                }
            }
        }
        #endregion


        /// <summary>
        /// The dialog opens only when the entry's stored process list holds exactly one process;
        /// the grid lists are not consulted, so unsaved links do not count.
        /// </summary>
        private void ButtonSpecialPaymentConditions_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if(_currentStorable != null && _currentStorable.Processes != null && _currentStorable.Processes.Count == 1)
                {
                    SpecialPaymentConditionsHandler specialPaymentConditionsHandler = new SpecialPaymentConditionsHandler(_dataCollection, _currentStorable);
                    specialPaymentConditionsHandler.Owner = this;
                    specialPaymentConditionsHandler.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CheckBoxCrossCharge_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                HandleCrossChargeVisibility();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// When checked, cross charge makes external ID and account optional (normal weight,
        /// matching the private Validate), shows the credit-note area, locks the value for
        /// RefreshDataGrids to compute, and fills an empty date with now. When unchecked, the
        /// labels turn bold as required fields, the credit-note area collapses to zero height, the
        /// value becomes editable again and the linked credit notes are dropped.
        /// </summary>
        private void HandleCrossChargeVisibility()
        {
            if (CheckBoxCrossCharge.IsChecked == true)
            {
                LabelExternalID.FontWeight = FontWeights.Normal;
                LabelAccount.FontWeight = FontWeights.Normal;
                LabelCreditNotes.Visibility = Visibility.Visible;
                DataGridCreditNotes.Visibility = Visibility.Visible;
                ButtonsCreditNotes.Visibility = Visibility.Visible;
                GridCreditNotes.MinHeight = 200;
                TextBoxValue.IsReadOnly = true;

                if (DatePickerDate.SelectedDate == null)
                {
                    DatePickerDate.SelectedDate = DateTime.Now;
                }
            }
            else
            {
                LabelAccount.FontWeight = FontWeights.Bold;
                LabelExternalID.FontWeight = FontWeights.Bold;
                LabelCreditNotes.Visibility = Visibility.Collapsed;
                DataGridCreditNotes.Visibility = Visibility.Collapsed;
                ButtonsCreditNotes.Visibility = Visibility.Collapsed;
                GridCreditNotes.MinHeight = 0;
                this.GridCreditNotes.Height = new GridLength(0);
                TextBoxValue.IsReadOnly = false;
                CreditNotes.Clear();
            }
        }

        /// <summary>
        /// Ends any splash screen still shown from loading and brings this window to the front.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen();
                this.Activate();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Returns focus to the owning window once this one is gone.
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
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Asks to save only when the Save button is enabled and the current user wants the
        /// question. Yes saves and cancels the close if saving fails, Cancel keeps the window open,
        /// and No closes without saving. A window already saved is not asked, and when an entry is
        /// present a read-only form is not asked either.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if (ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing)
                {
                    if (CurrentStorable == null)
                    {
                        if (!Saved)
                        {
                            MessageBoxResult messageBoxResult = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                            if (messageBoxResult == MessageBoxResult.Yes)
                            {
                                if (Save() == true)
                                {
                                    _saved = true;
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
                    else
                    {
                        if (!Saved && !IsReadOnly)
                        {
                            MessageBoxResult messageBoxResult = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));

                            if (messageBoxResult == MessageBoxResult.Yes)
                            {
                                if (Save() == true)
                                {
                                    _saved = true;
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
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }
    }
}
