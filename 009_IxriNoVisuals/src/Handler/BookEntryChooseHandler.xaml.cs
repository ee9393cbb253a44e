/*
 * A modal WPF window that lets the user pick one existing book entry, narrowed to a bank account
 * and an optional caller predicate, or create a new incoming or outgoing entry through a nested
 * BookEntryHandler dialog. The constructor runs Initialize. Initialize stores the inputs, fills
 * and possibly locks the account combo box, builds the grid columns, fills the grid, translates
 * the texts and wires the commands. ReRenderDataGrid is the one place that recomputes the visible
 * rows, and both the account selection and each saved nested creation call it. Confirming copies
 * the selected row into CurrentBookEntry and sets Saved before closing, so a caller can read both
 * once the window has closed.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;

namespace IxriNo.Visuals.Handler
{
    public partial class BookEntryChooseHandler : Window
    {
        /// <summary>
        /// Set only in ButtonSave_Click. It stays null when the window is cancelled or closed any
        /// other way.
        /// </summary>
        public BookEntry CurrentBookEntry { get; private set; }

        /// <summary>
        /// Becomes true only after a row was confirmed; cancel, Escape or closing the window leave
        /// it false.
        /// </summary>
        public bool Saved { get; private set; }

        /// <summary>
        /// Extra predicate applied after the account filter; null adds no restriction.
        /// </summary>
        private Func<BookEntry, bool> _lambdaFilter;

        /// <summary>
        /// The four commands are attached to their click handlers in HandleCommandBindings and
        /// shared with the keyboard gestures.
        /// </summary>
        public RoutedCommand CommandNewDebtor = new RoutedCommand();

        public RoutedCommand CommandNewCreditor = new RoutedCommand();

        public RoutedCommand CommandSave = new RoutedCommand();

        public RoutedCommand CommandCancel = new RoutedCommand();

        private DataCollection _dataCollection;

        private IProcessHandlerManager _processHandlerManager;

        /// <summary>
        /// Kept as passed even when it is not among the listed accounts, and handed to every nested
        /// BookEntryHandler.
        /// </summary>
        private BankAccount _bankAccount;

        public BookEntryChooseHandler(DataCollection dataCollection,
            IProcessHandlerManager processHandlerManager,
            BankAccount bankAccountFilter = null,
            Func<BookEntry, bool> lambdaFilter = null)
        {
            InitializeComponent();
            Initialize(dataCollection, processHandlerManager, bankAccountFilter, lambdaFilter);
        }

        public void Initialize(DataCollection dataCollection, IProcessHandlerManager processHandlerManager,
            BankAccount bankAccountFilter, Func<BookEntry, bool> lambdaFilter)
        {
            _dataCollection = dataCollection;
            _lambdaFilter = lambdaFilter;
            _processHandlerManager = processHandlerManager;
            _bankAccount = bankAccountFilter;

            ComboBoxAccountFilter.ItemsSource = dataCollection.BankAccounts;
            // The filter is locked only when the given account is in dataCollection.BankAccounts.
            // Otherwise the combo box stays enabled with nothing selected, so entries of all
            // accounts are shown.
            if (bankAccountFilter != null && ComboBoxAccountFilter.Items.Contains(bankAccountFilter))
            {
                ComboBoxAccountFilter.SelectedItem = bankAccountFilter;
                ComboBoxAccountFilter.IsEnabled = false;
            }

            DataGridControls.RenderDataGridColumns(DataGridBookEntries, dataCollection.Configuration.BookEntryColumns, true);
            ReRenderDataGrid();

            TranslateControls(dataCollection);
            HandleCommandBindings();
        }

        private void ReRenderDataGrid()
        {
            // Filters run in order on a fresh list: first the selected account (compared with ==),
            // then the caller predicate. Example: with 10 entries, 4 on the selected account and 1
            // of those passing the predicate, the grid shows 1 row.
            var filteredBookEntries = _dataCollection.BookEntries.ToList();
            var selectedAccount = ComboBoxAccountFilter.SelectedItem as BankAccount;
            if (selectedAccount != null)
            {
                filteredBookEntries = filteredBookEntries.Where(be => be.BankAccount == selectedAccount).ToList();
            }
            if (_lambdaFilter != null)
            {
                filteredBookEntries = filteredBookEntries.Where(_lambdaFilter).ToList();
            }
            // Clearing ItemsSource first detaches the old list before the new one is bound. This
            // drops the grid selection, which is why the creation handlers reselect afterwards.
            DataGridBookEntries.ItemsSource = null;
            DataGridBookEntries.ItemsSource = filteredBookEntries;
        }

        private void TranslateControls(DataCollection dataCollection)
        {
            // The culture is set up before the translator instance is fetched, so the translations
            // below use it.
            CultureControls.InitializeCulture(dataCollection);
            var translator = ControlTranslator.Instance(dataCollection);

            translator.TranslateWindow(this, "BookEntryChooseHandlerTitle");
            translator.TranslateLabel(LabelBankAccountFilter, "FormAccount");
            translator.TranslateLabel(NoDataLabelBookEntries, "NoDataFound");
            // ButtonNew is a composite control: its own caption is set directly, and its two inner
            // buttons are translated separately.
            ButtonNew.Text = translator.TranslateCode("ButtonNew");
            translator.TranslateButton(ButtonNew.ButtonNewDebtorBookEntry, "ButtonIncomingBookEntry");
            translator.TranslateButton(ButtonNew.ButtonNewCreditorBookEntry, "ButtonOutgoingBookEntry");
            translator.TranslateToolTipOfButton(ButtonNew.ButtonNewDebtorBookEntry, "ButtonIncomingBookEntryToolTip");
            translator.TranslateToolTipOfButton(ButtonNew.ButtonNewCreditorBookEntry, "ButtonOutgoingBookEntryToolTip");
            translator.TranslateButton(ButtonSave, "ButtonSave");
            translator.TranslateButton(ButtonCancel, "ButtonCancel");
        }

        private void HandleCommandBindings()
        {
            // Each binding pairs a command with its handler, and each button's Command is then
            // set, so mouse clicks and key gestures go through the same code.
            var newDebtorCommandBinding = new CommandBinding(CommandNewDebtor, ButtonNewDebtor_Click);
            CommandBindings.Add(newDebtorCommandBinding);
            ButtonNew.ButtonNewDebtorBookEntry.Command = CommandNewDebtor;
            var newCreditorCommandBinding = new CommandBinding(CommandNewCreditor, ButtonNewCreditor_Click);
            CommandBindings.Add(newCreditorCommandBinding);
            ButtonNew.ButtonNewCreditorBookEntry.Command = CommandNewCreditor;
            var saveCommandBinding = new CommandBinding(CommandSave, ButtonSave_Click);
            CommandBindings.Add(saveCommandBinding);
            ButtonSave.Command = CommandSave;
            var cancelCommandBinding = new CommandBinding(CommandCancel, ButtonCancel_Click);
            CommandBindings.Add(cancelCommandBinding);
            ButtonCancel.Command = CommandCancel;

            // Ctrl+S and Ctrl+Return both confirm the selection; Escape alone cancels.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void ComboBoxAccountFilter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Every handler here logs exceptions instead of letting them escape, so a failure
            // leaves the window open.
            try
            {
                ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonNewDebtor_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The nested dialog gets this window's Owner, not this window, as its owner.
                // Debtor is the type behind the "incoming" button.
                var dlg = new BookEntryHandler(_dataCollection, _processHandlerManager, BookEntryType.Debtor,
                    _bankAccount)
                {
                    Owner = Owner
                };
                dlg.ShowDialog();
                if (dlg.Saved)
                {
                    ReRenderDataGrid();
                    // After the rebuild, the stored entry is selected so the user can confirm it
                    // straight away.
                    DataGridBookEntries.SelectedItem = dlg.CurrentStorable;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonNewCreditor_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same flow as ButtonNewDebtor_Click, but creates a Creditor ("outgoing") entry.
                var dlg = new BookEntryHandler(_dataCollection, _processHandlerManager, BookEntryType.Creditor,
                    _bankAccount)
                {
                    Owner = Owner
                };
                dlg.ShowDialog();
                if (dlg.Saved)
                {
                    ReRenderDataGrid();
                    DataGridBookEntries.SelectedItem = dlg.CurrentStorable;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no row selected, a validation popup is shown and the window stays open.
                if (DataGridBookEntries.SelectedItem != null)
                {
                    CurrentBookEntry = (BookEntry)DataGridBookEntries.SelectedItem;
                    Saved = true;
                    // Both properties are set before Close, so they are already valid when the
                    // window is gone.
                    Close();
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection,
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageChooseProcess"),
                        false);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void DataGridBookEntriesChildren_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DirectlyOver is the element under the mouse. Double clicks on headers or empty
                // grid space have no DataGridRow ancestor and are ignored.
                var dep = e.MouseDevice.DirectlyOver as FrameworkElement;

                if (dep?.FindAncestor<DataGridRow>() == null)
                {
                    return;
                }

                // The double click goes through the same save command as the button and the
                // gestures, including the popup when nothing is selected.
                if (!CommandSave.CanExecute(null, this))
                {
                    return;
                }

                CommandSave.Execute(null, null);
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
                // Brings the window to the foreground once it has loaded.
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
                if (Owner != null)
                {
                    // Hands activation back to the owner window after this one closes.
                    Owner.Activate();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
