/*
 * A WPF window for importing bank book entries from a CSV file into a chosen bank account,
 * reviewing them in a grid with a status text, linking or unlinking processes per entry, removing
 * entries and saving the result. TryImport reads the file through a CsvImportHandler, either with
 * automatically matched columns or through the visible mapping dialog, and AugmentForm appends the
 * imported and updated entries to Items and checks them with BookEntryController.CheckItems.
 * Selecting a row sets _currentStorable, which feeds the process grid and enables the process
 * commands. Save hands the contents of Items, optionally only those with linked processes, to
 * BookEntryController.SaveImportedBookEntries. The constructor must run before AugmentForm,
 * because Items is created in Initialize.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Import;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Handler;
using IxriNo.DataWarehouse.Models.Import;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Resources;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using IxriNo.Visuals.Models;
using System.Collections.Generic;

namespace IxriNo.Visuals.Handler
{
  /// <summary>
  /// Interaktionslogik für BookEntryImportResultHandler.xaml
  /// </summary>
  public partial class BookEntryImportResultHandler
    : Window
  {
    /// <summary>
    /// Each window instance gets its own routed commands; HandleCommandBindings connects them to
    /// handlers, CanExecute checks and buttons, while CommandClose is only attached to the Escape
    /// key gesture.
    /// </summary>
    public RoutedCommand CommandClose = new RoutedCommand();
    public RoutedCommand CommandCancel = new RoutedCommand();
    public RoutedCommand CommandSave = new RoutedCommand();
    public RoutedCommand CommandSelectProcess = new RoutedCommand();
    public RoutedCommand CommandEditProcess = new RoutedCommand();
    public RoutedCommand CommandRemoveProcess = new RoutedCommand();
    public RoutedCommand CommandRemoveBookEntry = new RoutedCommand();
    public RoutedCommand CommandTryImport = new RoutedCommand();

    private DataCollection _dataCollection;
    /// <summary>
    /// Set by AugmentForm from the column auto-match result; it decides whether items are
    /// re-checked when a process is selected and whether a double click opens the special payment
    /// conditions dialog.
    /// </summary>
    private bool _isSpecialPaymentConditions;
    private IProcessHandlerManager _processHandlerManager;

    /// <summary>
    /// Book entry behind the selected row of DataGridItems, or null when nothing is selected; the
    /// process commands read and change its Processes list.
    /// </summary>
    private BookEntry _currentStorable;


    /// <summary>
    /// Standardkonstruktor
    /// </summary>
    public BookEntryImportResultHandler(DataCollection dataCollection, IProcessHandlerManager processHandlerManager)
    {
      InitializeComponent();
      _dataCollection = dataCollection;
      _processHandlerManager = processHandlerManager;
      // Runs after both fields are assigned, because Translate, the command bindings and the bank
      // account combo box all read _dataCollection.
      Initialize();
    }

    /// <summary>
    /// Form wird initialisiert
    /// </summary>
    private void Initialize()
    {
      Translate();
      HandleCommandBindings();
      InitializeDatagrid();
      // Created here and bound to the grid; AugmentForm only appends to this list, so entries from
      // several imports accumulate.
      Items = new List<BookEntryItem>();
      DataGridItems.ItemsSource = Items;
      // TryImport can only run once a bank account is selected here, and that account is given to
      // every newly imported entry.
      ComboBoxBankAccounts.ItemsSource = _dataCollection.BankAccounts;
    }

    private void Translate()
    {
      var translator = ControlTranslator.Instance(_dataCollection);

      //Formularbuttons
      translator.TranslateButton(ButtonCancel, "ButtonCancel");
      translator.TranslateButton(ButtonSave, "ButtonSave");

      translator.TranslateWindow(this, "TitleBookEntryImportResultHandler");

      translator.TranslateLabel(LabelBookEntries, "FormBookEntries");
      translator.TranslateLabel(LabelProcesses, "FormProcesses");
      translator.TranslateButton(ButtonSelectProcess, "ButtonSelect");
      translator.TranslateButton(ButtonEditProcess, "ButtonEdit");
      translator.TranslateButton(ButtonRemoveProcess, "ButtonRemove");
      // Both remove buttons share the same translation key.
      translator.TranslateButton(ButtonRemoveBookEntry, "ButtonRemove");
      translator.TranslateLabel(LabelBankAccount, "FormBankAccount");
      translator.TranslateLabel(LabelOnlyImportWithMatches, "FormOnlyImportWithMatches");
    }

    /// <summary>
    /// Prüft ob der angemeldete Benutzer die Rechte besitzt einen Vorgang auszuählen
    /// </summary>
    private void CanSelectProcess(object sender, CanExecuteRoutedEventArgs e)
    {
      // Only the PROCESS/READ right is checked; the selected entry is not considered here.
      e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration,
        _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ");
    }

    /// <summary>
    /// Prüft ob der angemeldete Benutzer die Rechte besitzt einen Vorgang zu bearbeiten
    /// </summary>
    private void CanEditProcess(object sender, CanExecuteRoutedEventArgs e)
    {
      // Editing needs a selected book entry, exactly one selected process and the PROCESS/EDIT
      // right.
      e.CanExecute = _currentStorable != null && DataGridProcesses.SelectedItem != null &&
        DataGridProcesses.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(
        _dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT");
    }

    /// <summary>
    /// Prüft ob ein Vorgang entfernt werden kann
    /// </summary>
    private void CanRemoveProcess(object sender, CanExecuteRoutedEventArgs e)
    {
      // Removing a process needs no user right, only a selected book entry and exactly one
      // selected process.
      e.CanExecute = _currentStorable != null && DataGridProcesses.SelectedItem != null &&
         DataGridProcesses.SelectedItems.Count == 1;
    }

    /// <summary>
    /// Prüft ob eine Buchung entfernt werden kann
    /// </summary>
    private void CanRemoveBookEntry(object sender, CanExecuteRoutedEventArgs e)
    {
      // Several book entries may be selected at once; CommandRemoveBookEntry_Executed removes all
      // of them.
      e.CanExecute = DataGridItems.SelectedItem != null && DataGridItems.SelectedItems.Count > 0;
    }

    /// <summary>
    /// Command-Bindings werden erstellt
    /// </summary>
    public void HandleCommandBindings()
    {
      var bindSelectProcess = new CommandBinding(CommandSelectProcess, CommandSelectProcess_Executed, CanSelectProcess);
      CommandBindings.Add(bindSelectProcess);
      ButtonSelectProcess.Command = CommandSelectProcess;

      var bindEditProcess = new CommandBinding(CommandEditProcess, CommandEditProcess_Executed, CanEditProcess);
      CommandBindings.Add(bindEditProcess);
      ButtonEditProcess.Command = CommandEditProcess;

      var bindRemoveProcess = new CommandBinding(CommandRemoveProcess, CommandRemoveProcess_Executed, CanRemoveProcess);
      CommandBindings.Add(bindRemoveProcess);
      ButtonRemoveProcess.Command = CommandRemoveProcess;

      var bindRemoveBookEntry = new CommandBinding(CommandRemoveBookEntry, CommandRemoveBookEntry_Executed, CanRemoveBookEntry);
      CommandBindings.Add(bindRemoveBookEntry);
      ButtonRemoveBookEntry.Command = CommandRemoveBookEntry;

      // The file dialog button runs TryImport and is enabled only while a bank account is
      // selected.
      var bindingTryImport = new CommandBinding(CommandTryImport, TryImport, CommandTryImport_CanExecute);
      CommandBindings.Add(bindingTryImport);
      ButtonFileDialog.Command = CommandTryImport;

      var bindingCancel = new CommandBinding(CommandCancel, CommandCancel_Executed);
      CommandBindings.Add(bindingCancel);
      ButtonCancel.Command = CommandCancel;

      var bindingSave = new CommandBinding(CommandSave, CommandSave_Executed, CommandSave_CanExecute);
      CommandBindings.Add(bindingSave);
      ButtonSave.Command = CommandSave;

      // Escape is mapped to CommandClose.
      Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandClose);
    }

    private void CommandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
    {
      try
      {
        // Closes the window without calling Save.
        Close();
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    private void CommandSave_Executed(object sender, ExecutedRoutedEventArgs e)
    {
      try
      {
        // Close runs only if Save returns normally; if Save throws, the exception is logged and
        // the window stays open.
        Save();
        Close();
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    private void CommandSave_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      // Saving is enabled as soon as at least one imported or updated entry is listed.
      e.CanExecute = Items != null && Items.Count > 0;
    }

    private void CommandTryImport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = ComboBoxBankAccounts.SelectedItem != null;
    }

    private void ButtonClose_Click(object sender, RoutedEventArgs e)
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

    /// <summary>
    /// Backing list for DataGridItems; the grid may show it through a date-ordered sequence built
    /// in RefreshDataGrid, so changes to the list need a rebind or refresh to appear.
    /// </summary>
    public List<BookEntryItem> Items { get; private set; }

    private void CommandSelectProcess_Executed(object sender, RoutedEventArgs e)
    {
      try
      {
        Func<Process, bool> predicate;
        // Creditor entries may only be matched with incoming invoices whose payment is released;
        // all other entries may be matched with invoices, ReLi processes or reminders.
        if (_currentStorable.BookEntryType == BookEntryType.Creditor)
          predicate = p => p.ProcessVariation == ProcessVariation.IncomingInvoice && p.PaymentReleased;
        else
          predicate = p => p.ProcessVariation == ProcessVariation.Invoice || p.ProcessVariation == ProcessVariation.ReLi || p.ProcessVariation == ProcessVariation.Reminder;
        var selectedProcess = _processHandlerManager.SelectProcess(this, _dataCollection, predicate);

        if (selectedProcess != null)
        {
          // When the dialog returns nothing, the entry is left unchanged and the grids are not
          // refreshed.
          _currentStorable.Processes.AddUnique(selectedProcess);

          // In special payment mode only the selected item is re-checked, wrapped in a one-element
          // list; both grids are then refreshed so the new process and the status become visible.
          if (_isSpecialPaymentConditions) BookEntryController.CheckItems((DataGridItems.SelectedItem as BookEntryItem).SingleObjectToList(), _isSpecialPaymentConditions);
            DataGridProcesses.Items.Refresh();
          DataGridItems.Items.Refresh();
        }
      }
      catch (Exception ex)
      {
        ex.Log(_currentStorable);
      }
    }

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
        ex.Log(_currentStorable);
      }
    }

    private void CommandRemoveProcess_Executed(object sender, RoutedEventArgs e)
    {
      try
      {
        var selectedProcess = DataGridProcesses.SelectedItem as Process;
        if (selectedProcess != null)
        {
          // The process is removed from the entry's own list, which is also the process grid's
          // ItemsSource; the entry's status is not re-checked here.
          _currentStorable.Processes.Remove(selectedProcess);
          DataGridProcesses.Items.Refresh();
          DataGridItems.Items.Refresh();
        }
      }
      catch (Exception ex)
      {
        ex.Log(_currentStorable);
      }
    }

    private void CommandRemoveBookEntry_Executed(object sender, RoutedEventArgs e)
    {
      try
      {
        // The splash screen is stopped in finally, so it also closes when a removal throws.
        SplashScreenFactory.ShowSplashScreen();
        foreach (BookEntryItem selectedItem in DataGridItems.SelectedItems)
        {
          if (selectedItem != null)
          {
            // Each selected entry is flagged as deleted, removed from the global book entry
            // collection, passed to StoringProcessor and dropped from Items.
            selectedItem.Content.IsDeleted = true;
            DataCollection.CurrentInstance.BookEntries.Remove(selectedItem.Content);
            StoringProcessor.HandleStorable(selectedItem.Content);
            Items.Remove(selectedItem);
          }
        }

        // Setting ItemsSource to null and back to Items forces the grid to rebuild, since List<T>
        // raises no change notifications; the grid then shows Items in list order, not ordered by
        // date.
        DataGridItems.ItemsSource = null;
        DataGridItems.ItemsSource = Items;
      }
      catch (Exception ex)
      {
        ex.Log(_currentStorable);
      }
      finally
      {
        SplashScreenFactory.StopSplashScreen(true, this);
      }
    }

    private void InitializeDatagrid()
    {
      // Columns are cleared first so the columns rendered from the configuration are not added
      // twice; items are sorted by the nested Content.Date path and processes by Date.
      DataGridItems.Columns.Clear();
      DataGridItems.RenderDataGridColumns(_dataCollection.Configuration.BookEntryItemColumns, true);
      DataGridItems.SortDataGrid("Content.Date");
      DataGridItems.Items.Refresh();

      DataGridProcesses.Columns.Clear();
      DataGridProcesses.RenderDataGridColumns(_dataCollection.Configuration.ProcessColumns, true);
      DataGridProcesses.SortDataGrid("Date");
    }

    /// <summary>
    /// New entries get the translated status "New" and updated ones "Updated"; for each updated
    /// entry its existing process payments are deleted first, which TryImport has already done once
    /// before calling this method.
    /// </summary>
    public void AugmentForm(FileImporter importer, bool isSpecialPaymentConditions = false)
    {
      _isSpecialPaymentConditions = isSpecialPaymentConditions;

      foreach (var obj in importer.ImportedObjects.OfType<BookEntry>())
      {
        Items.Add(new BookEntryItem { Content = obj, Status = _dataCollection.Configuration.TranslationCollection.GetTranslation("New") });
      }
      foreach (var obj in importer.UpdatedObjects.OfType<BookEntry>())
      {
        ProcessPayment.DeleteProcessPaymentsForBookEntry(_dataCollection.Configuration, _dataCollection.Client, obj);
        Items.Add(new BookEntryItem { Content = obj, Status = _dataCollection.Configuration.TranslationCollection.GetTranslation("Updated") });
      }

      // The check runs over all of Items, including entries kept from earlier imports, with the
      // mode of the latest import.
      BookEntryController.CheckItems(Items, _isSpecialPaymentConditions);

      RefreshDataGrid();
    }

    private void Save()
    {
      SplashScreenFactory.ShowSplashScreen();
      // By default every listed entry is saved; with the checkbox ticked only entries with at
      // least one linked process remain, and an unset checkbox state counts as unticked.
      var importItems = Items;

      if (CheckBoxOnlyImportWithMatches.IsChecked.GetValueOrDefault())
      {
        importItems = Items.Where(i => i.Content.Processes.Count > 0).ToList();
      }

      // The controller receives the plain book entries, a callback that asks the user whether
      // fully paid invoices should be archived and returns true only on Yes, and the splash
      // screen's progress setter.
      BookEntryController.SaveImportedBookEntries(importItems.Select(item => item.Content).ToList(),
                                                  () => PopupControls.YesNoDialogue(this, DataCollection.CurrentInstance.Configuration,
                                                                                    DataCollection.CurrentInstance.GetTranslation("PopupArchiveFullyPaidInvoices"),
                                                                                    DataCollection.CurrentInstance.GetTranslation("PopupArchiveInvoicesHeader"))
                                                                                    == MessageBoxResult.Yes, SplashScreenFactory.SetProgress);
      // The splash screen is only stopped when saving returns normally.
      SplashScreenFactory.StopSplashScreen(true, this);
    }

    /// <summary>
    /// Looks up the article summary and returns without change when it is not found or the price is
    /// zero; otherwise it builds positions for that one article with the confirmation's own
    /// pricing, tax, currency, cost center and rental settings.
    /// </summary>
    private static void CreateDiscountPosition(DataCollection _dataCollection, Process confirmation,
                                               Process invoice, string summaryHashcode, decimal singlePrice)
    {
      var summary = _dataCollection.GetArticleSummary(summaryHashcode);

      if (summary == null || singlePrice == 0) return;

      var positions = ProcessController.CreatePositions(_dataCollection, confirmation.ProcessType,
                                                            confirmation.WorkingDays, confirmation.DayFactorType,
                                                            confirmation.OverwrittenDayFactor, confirmation.Tax,
                                                            confirmation.PriceGroup,
                                                            PricePresentation.GetPricePresentation(_dataCollection.Configuration,
                                                                                                   confirmation
                                                                                                     .IsGrossPrice),
                                                            confirmation.Date, confirmation.Person,
                                                            confirmation.Client, confirmation.Currency,
                                                            confirmation.CurrencyExchangeFactor,
                                                            confirmation.Person.Discounts,
                                                            new List<ArticleSummary> {summary},
                                                            confirmation.LastPlannedInstallationDate,
                                                            confirmation.CostCenter, confirmation.CounterCostCenter,
                                                            confirmation.SourceWarehouse, null,
                                                            confirmation.DefaultDiscountForFlatRates,
                                                            confirmation.BillingType,
                                                            false, false,
                                                            _dataCollection.GetRentalScale(confirmation.Person?.RentalScaleHashcode));

      // Only a result of exactly one position is used; zero or several positions leave the
      // confirmation unchanged.
      if (positions.Count == 1)
      {
        Position newPos = positions.FirstOrDefault();
        newPos.PositionType = PositionType.Discount;
        // singlePrice is treated as gross and converted to net: with 119 and a tax of 19 this
        // gives 119 / (119 / 100) = 100.00; Decimal.Round uses banker's rounding at two decimals.
        newPos.SinglePrice = Decimal.Round(singlePrice / ((100 + newPos.Tax.Value) / 100), 2);
        newPos.ChargedAmount = 1;
        newPos.LinkedProcess = invoice;
        // The position is added to the confirmation and gets its back reference, while
        // LinkedProcess points to the invoice.
        confirmation.Positions.Add(newPos);
        newPos.Process = confirmation;
      }
    }

    private void RefreshDataGrid()
    {
      DataGridItems.ItemsSource = null;
      // OrderBy is deferred, so each refresh enumerates Items again and the grid always reflects
      // the list's current content by date.
      DataGridItems.ItemsSource = Items.OrderBy(i => i.Content.Date);
      DataGridItems.Items.Refresh();
    }

    private void DataGridItems_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
    {
      try
      {
        // Selection state is cleared first, so with no selected row the process grid is empty and
        // the process commands are disabled.
        _currentStorable = null;
        DataGridProcesses.ItemsSource = null;
        if (DataGridItems.SelectedItem != null)
        {
          _currentStorable = (DataGridItems.SelectedItem as BookEntryItem).Content;
          // The process grid is bound directly to the entry's Processes list, so selecting or
          // removing a process changes the entry itself.
          DataGridProcesses.ItemsSource = _currentStorable?.Processes;

          TextBoxPersonText.Text = _currentStorable.PersonText;

          // The person text fields are shown only when the entry has a non-empty person text.
          if (!String.IsNullOrEmpty(_currentStorable.PersonText))
          {
            TextBoxPersonText.Visibility = Visibility.Visible;
            LabelPersonText.Visibility = Visibility.Visible;
          }
          else
          {
            TextBoxPersonText.Visibility = Visibility.Collapsed;
            LabelPersonText.Visibility = Visibility.Collapsed;
          }
        }
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    private void DataGridItems_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
      try
      {
        //if double click on datagrid was on a real row...
        if (_currentStorable != null && _isSpecialPaymentConditions)
        {
          // The dialog is only offered in special payment mode and when the entry has exactly one
          // linked process; otherwise a translated error is shown.
          if (_currentStorable.Processes != null && _currentStorable.Processes.Count == 1)
          {
            //SelectedDataItem is a real datarow
            SpecialPaymentConditionsHandler specialPaymentConditionsHandler = new SpecialPaymentConditionsHandler(_dataCollection, _currentStorable) { Owner = this };
            // After the modal dialog closes the conditions are recalculated; only the boolean
            // result is used, and an unfulfilled result marks the row yellow.
            specialPaymentConditionsHandler.ShowDialog();

            //Returned, check conditions
            bool specialPaymentConditionsFulfilled = BookEntryPaymentCalculator.CheckSpecialPaymentConditions(_dataCollection, _currentStorable, out Person person,
                                                                                                              out Decimal totalIncomingBookEntriesBefore,
                                                                                                              out Decimal totalIncomingBookEntriesBeforeNotConfirmed,
                                                                                                              out Decimal totalBookEntriesPositive,
                                                                                                              out Decimal totalBookEntriesPositiveThisMonth, out Boolean budgetNewThisMonthReached,
                                                                                                              out Boolean rentalPriceAlwaysCharged,
                                                                                                              out Boolean incomingPaymentsPositiveThisMonth,
                                                                                                              out Boolean firstIncomingPayment,
                                                                                                              out Boolean firstPayment,
                                                                                                              out Boolean bookingPositive);

            (DataGridItems.SelectedItem as BookEntryItem).StatusIsYellow = !specialPaymentConditionsFulfilled;
            DataGridItems.Items.Refresh();
          }
          else
          {
            var _message = _dataCollection.GetTranslation("ErrorSelectExactlyOneProcess");
            PopupControls.ErrorDialogue(this, _dataCollection.Configuration, _message, "");
          }
        }
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    private void TryImport(object sender, RoutedEventArgs e)
    {
      try
      {
        // Only .csv files are offered; cancelling the dialog ends the method without importing.
        var fileDialog = new OpenFileDialog {DefaultExt = ".csv", Filter = "CSV documents (.csv) | *.csv"};
        if (fileDialog.ShowDialog().GetValueOrDefault())
        {
          var path = fileDialog.FileName;

          // The importer's SaveImmediately is turned off, and the entries are later handed to
          // SaveImportedBookEntries by Save.
          var importDialog = new CsvImportHandler(_dataCollection, typeof(BookEntry), BookEntry.ImportableProperties);
          importDialog.Importer.SaveImmediately = false;
          importDialog.TextBoxPath.Text = path;
          importDialog.CheckBoxFirstLineIsHeader.IsChecked = true;
          // The file is read programmatically with the first line as header, so the import columns
          // exist before automatic matching.
          importDialog.ButtonRead_Click(null, null);

          // Automatic matching also reports whether the file uses special payment conditions; on
          // success the import runs without showing the dialog, otherwise the user maps the
          // columns in the modal dialog.
          var autoImportSuccess = BookEntryController.AutoMatchBookEntryImportColumns(importDialog.ImportableProperties, importDialog.ImportColumns, out bool isSpecialPaymentConditions);
          if (autoImportSuccess)
          {
            importDialog.ButtonImport_Click(this, null, isAutoImport: true);
            LabelPersonText.Visibility = Visibility.Visible;
            TextBoxPersonText.Visibility = Visibility.Visible;
          }
          else
          {
            importDialog.Owner = this;
            importDialog.ShowDialog();
          }

          // Shown after any dialog has closed and stopped in finally, whether or not anything was
          // imported.
          SplashScreenFactory.ShowSplashScreen();
          if (importDialog.Importer.ImportedObjects.Any() || importDialog.Importer.UpdatedObjects.Any())
          {
            // Only newly imported objects get the selected bank account, and each of them is cast
            // to BookEntry; updated entries keep their account but lose their process payments and
            // have their connected cash books updated.
            foreach (var item in importDialog.Importer.ImportedObjects) ((BookEntry)item).BankAccount = ComboBoxBankAccounts.SelectedItem as BankAccount;
            foreach (var item in importDialog.Importer.UpdatedObjects.Where(u => u is BookEntry))
            {
              var bookEntry = (BookEntry)item;
              ProcessPayment.DeleteProcessPaymentsForBookEntry(_dataCollection.Configuration, _dataCollection.Client, bookEntry);
              BookEntryPaymentCalculator.UpdateConnectedCashBooks(bookEntry);
            }
            // Entries are appended to those already listed, so running the import again adds to
            // the grid.
            AugmentForm(importDialog.Importer, isSpecialPaymentConditions);
          }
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
  }
}
