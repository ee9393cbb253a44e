/*
 * Handles the ribbon commands, grid events and search filters of the depreciation, account and
 * rental scale tabs, plus the production type reset and the new-project command. Most commands
 * first check that their ribbon button is enabled. They then open a modal handler dialog over
 * _owner against the shared _dataCollection and rebuild the grids through RefreshDataGridAll.
 * Edits take a lock through _syncLogDao and release it in finally. Deletions remove each object
 * from its collection, flag it deleted, queue it in Storables and record a history entry. The
 * _lockFilter flag is raised while filter fields are reset so that SearchAccounts does not run a
 * query for each cleared field.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using CyraRex.Handler;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace CyraRex
{
    /// <summary>
    /// Lógica de interacción para RessourcesUserControl.xaml
    /// </summary>
    public partial class RessourcesUserControl : UserControl, ITabUserControl, IInactiveCommandHolder
    {
        /// <summary>
        /// Clears the production type search text and reloads every grid unfiltered. _lockFilter is
        /// held true while the text is cleared, so handlers that check it, as SearchAccounts does,
        /// skip filtering during the reset. RefreshDataGridAll then runs once.
        /// </summary>
        private void ResetButton_ProductionType_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                _lockFilter = true;
                RibbonProductionType.TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty;
                _lockFilter = false;
                RefreshDataGridAll();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #region Depreciation

        /// <summary>
        /// Opens the depreciation dialog for a new record. The IsEnabled check makes the command do
        /// nothing while the ribbon's New button is disabled, even when the command is raised some
        /// other way than by the button. The grids are refreshed after the dialog closes, whether
        /// or not it was saved.
        /// </summary>
        private void CommandNewDepreciationExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (RibbonDepreciation.NewButton.IsEnabled == true)
                {
                    DepreciationHandler depreciationHandler = new DepreciationHandler(_dataCollection)
                    {
                        Owner = this._owner
                    };
                    depreciationHandler.ShowDialog();
                    RefreshDataGridAll();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Opens the selected depreciation for editing. The splash screen starts before the try, so
        /// the finally block stops it in every case, also when the button is disabled or nothing is
        /// selected. If ObjectIsLocked reports a lock, the dialog opens read only with a notice;
        /// otherwise this call takes the lock itself.
        /// </summary>
        private void CommandEditDepreciationExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.POINTS);
            var depreciation = (Depreciation)DataGridDepreciation.SelectedItem;
            // Records whether this call took the lock, so the finally block releases only a lock
            // it set and never one it found already in place.
            var lockObject = false;
            try
            {
                if (RibbonDepreciation.EditButton.IsEnabled == true && depreciation != null)
                {
                    DepreciationHandler depreciataionHandler = new DepreciationHandler(_dataCollection, depreciation)
                    {
                        Owner = this._owner
                    };

                    if (_syncLogDao.ObjectIsLocked(depreciation))
                    {
                        depreciataionHandler.EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
                    }
                    else
                    {
                        _syncLogDao.LockObject(depreciation);
                        lockObject = true;
                    }

                    // The dialog is modal, so the lock stays held the whole time the form is open
                    // and is released only after it closes.
                    depreciataionHandler.ShowDialog();
                    RefreshDataGridAll();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                // Runs also when ShowDialog or the refresh throws, so a lock taken above is still
                // released.
                if (lockObject == true)
                {
                    _syncLogDao.ReleaseObject(depreciation);
                }
                SplashScreenFactory.StopSplashScreen(true);
            }
        }

        /// <summary>
        /// Duplicates the selected depreciation without opening a dialog: the handler is built only
        /// to call Copy, so it gets no Owner. Only SelectedItem is copied, even when several rows
        /// are selected. The splash screen is stopped with false here, while the edit command
        /// passes true.
        /// </summary>
        private void CommandCopyDepreciationExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (RibbonDepreciation.CopyButton.IsEnabled == true && DataGridDepreciation.SelectedItem != null)
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.POINTS);
                    SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageCopy"));
                    var depreciation = (Depreciation)DataGridDepreciation.SelectedItem;
                    DepreciationHandler depreciataionHandler = new DepreciationHandler(_dataCollection, depreciation);
                    depreciataionHandler.Copy(depreciation);
                    RefreshDataGridAll();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen(false);
            }
        }

        /// <summary>
        /// Deletes every selected depreciation after one confirmation. Each item is removed from
        /// Depreciations, flagged IsDeleted and queued in Storables, and a deletion history entry
        /// is written for it.
        /// </summary>
        private void CommandDeleteDepreciationExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (RibbonDepreciation.DeleteButton.IsEnabled == true && DataGridDepreciation.SelectedItem != null)
                {
                    if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.Depreciation.DisplayName) == MessageBoxResult.OK)
                    {

                        // When the grid shows the ToList copy made by
                        // RefreshDataGridDepreciations, removing from Depreciations does not
                        // change the grid's items. SelectedItems therefore keeps its count and
                        // order while this loop walks it by index.
                        for (int i = 0; i < DataGridDepreciation.SelectedItems.Count; i++)
                        {
                            var d = (Depreciation)DataGridDepreciation.SelectedItems[i];
                            _dataCollection.Depreciations.Remove(d);
                            d.IsDeleted = true;
                            _dataCollection.Storables.Enqueue(d);
                            HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.Depreciation, d);
                        }

                        RefreshDataGridAll();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Shows the number of selected rows. The count text is reset when nothing is selected or
        /// no data collection is loaded yet.
        /// </summary>
        private void DataGridDepreciation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_dataCollection != null && DataGridDepreciation.SelectedItem != null)
                {
                    SetSelectedTextes(TextBlockSelectedAmountDepreciation, DataGridDepreciation.SelectedItems.Count);
                }
                else
                {
                    ResetSelectedTextes(TextBlockSelectedAmountDepreciation);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Runs the edit command only when the double click landed inside a row. Clicks on headers
        /// or on empty space below the rows have no DataGridRow ancestor and are ignored. The edit
        /// command then works on the grid's current SelectedItem.
        /// </summary>
        private void DataGridDepreciation_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                IInputElement element = e.MouseDevice.DirectlyOver;
                if (element != null && element is FrameworkElement)
                {
                    if (((FrameworkElement)element).FindAncestor<DataGridRow>() != null)
                    {
                        CommandEditDepreciation.Execute(null, null);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Rebinds the depreciation grid while keeping the user's view. The sort column, sort
        /// direction and selection are read first because replacing ItemsSource creates a new view
        /// without them; they are reapplied afterwards. With a null list the grid shows a fresh
        /// copy of all depreciations; otherwise it shows the given filtered list.
        /// </summary>
        private void RefreshDataGridDepreciations(List<Depreciation> list = null)
        {
            var columnHeader = DataGridFactory.GetDataGridSortColumn(DataGridDepreciation);
            var sortOrder = DataGridFactory.GetDataGridSortDirection(DataGridDepreciation);
            var selectedItem = DataGridDepreciation.SelectedItem;
            DataGridDepreciation.ItemsSource = list ?? _dataCollection.Depreciations.ToList();
            DataGridDepreciation.Items.Refresh();
            DataGridFactory.SortDataGrid(DataGridDepreciation, columnHeader, sortOrder);
            // The old selection is restored only if that same object is still among the grid
            // items. For example, it is not restored after the item was deleted or filtered out.
            if (DataGridDepreciation.Items.Contains(selectedItem))
            {
                DataGridDepreciation.SelectedItem = selectedItem;
            }
        }

        /// <summary>
        /// Wires the search box and reset button of the depreciation ribbon. The search runs on
        /// Return, not on each keystroke.
        /// </summary>
        private void InitializeDepreciationFilter()
        {
            RibbonDepreciation.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearchDepreciation_KeyDown;
            RibbonDepreciation.ResetButton.Button.Click += ResetButton_Depreciation_Click;
        }

        /// <summary>
        /// Filters depreciations by the search text when Return is pressed; other keys fall through
        /// to normal text entry. Nothing happens before _dataCollection is set.
        /// </summary>
        private void TextBoxSearchDepreciation_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (_dataCollection != null)
                {
                    if (e.Key == Key.Return)
                    {
                        RefreshDataGridDepreciations(DepreciationSqlFilter.Filter(_dataCollection, RibbonDepreciation.TextBoxSearchUserControl.TextBoxSearch.Text));
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Runs the same query as the Return key path, here raised by the search command.
        /// </summary>
        private void SearchDepreciationExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (_dataCollection != null)
                {
                    RefreshDataGridDepreciations(DepreciationSqlFilter.Filter(_dataCollection, RibbonDepreciation.TextBoxSearchUserControl.TextBoxSearch.Text));
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Clears the depreciation search text and shows all rows again through RefreshDataGridAll.
        /// </summary>
        private void ResetButton_Depreciation_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                _lockFilter = true;
                RibbonDepreciation.TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty;
                _lockFilter = false;
                RefreshDataGridAll();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion Depreciation

        #region Account

        /// <summary>
        /// Opens the account dialog for a new account and refreshes all grids after it closes,
        /// saved or not.
        /// </summary>
        private void CommandNewAccountExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (RibbonAccount.NewButton.IsEnabled == true)
                {
                    var accountHandler = new AccountHandler(_dataCollection, false)
                    {
                        Owner = _owner
                    };
                    accountHandler.ShowDialog();
                    RefreshDataGridAll();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Uses the same lock handling as the depreciation edit. The form opens read only when
        /// ObjectIsLocked is true; otherwise this call locks the account, shows the modal dialog,
        /// refreshes, and releases the lock in finally only if it took it.
        /// </summary>
        private void CommandEditAccountExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.POINTS);
            var account = (Account)DataGridAccount.SelectedItem;
            var lockObject = false;
            try
            {
                if (RibbonAccount.EditButton.IsEnabled == true && account != null)
                {
                    AccountHandler accountHandler = new AccountHandler(_dataCollection, account)
                    {
                        Owner = _owner
                    };

                    if (_syncLogDao.ObjectIsLocked(account))
                    {
                        accountHandler.EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
                    }
                    else
                    {
                        _syncLogDao.LockObject(account);
                        lockObject = true;
                    }

                    accountHandler.ShowDialog();
                    RefreshDataGridAll();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                if (lockObject == true)
                {
                    _syncLogDao.ReleaseObject(account);
                }
                SplashScreenFactory.StopSplashScreen(true);
            }
        }

        /// <summary>
        /// Duplicates the selected account without a dialog and shows the duplicate message on the
        /// splash screen. Only SelectedItem is copied.
        /// </summary>
        private void CommandCopyAccountExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (RibbonAccount.CopyButton.IsEnabled == true && DataGridAccount.SelectedItem != null)
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.POINTS);
                    SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDuplicate"));
                    var account = (Account)DataGridAccount.SelectedItem;
                    AccountHandler accounthandler = new AccountHandler(_dataCollection, account);
                    accounthandler.Copy(account);
                    RefreshDataGridAll();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen(false);
            }
        }

        /// <summary>
        /// Deletes all selected accounts after a single confirmation. Each one goes through the
        /// same remove, flag, queue and history steps as depreciations.
        /// </summary>
        private void CommandDeleteAccountExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (RibbonAccount.DeleteButton.IsEnabled == true && DataGridAccount.SelectedItem != null)
                {
                    if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.Account.DisplayName) == MessageBoxResult.OK)
                    {

                        // As with depreciations, the grid normally shows a ToList copy, so
                        // removing from Accounts leaves SelectedItems unchanged during the loop.
                        for (int i = 0; i < DataGridAccount.SelectedItems.Count; i++)
                        {
                            var a = (Account)DataGridAccount.SelectedItems[i];
                            _dataCollection.Accounts.Remove(a);
                            a.IsDeleted = true;
                            _dataCollection.Storables.Enqueue(a);
                            HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.Account, a);
                        }

                        RefreshDataGridAll();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Imports accounts from a CSV file through CsvImportHandler, limited to
        /// Account.ImportableProperties. A creation history entry is written for each imported
        /// object only when the dialog reports Saved. The grids refresh in either case.
        /// </summary>
        private void CommandImportAccountsExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (RibbonAccount.ImportCSVButton.IsEnabled == true)
                {
                    CsvImportHandler csvImportHandler = new CsvImportHandler(_dataCollection, typeof(Account), Account.ImportableProperties)
                    {
                        Owner = _owner
                    };
                    csvImportHandler.ShowDialog();

                    if (csvImportHandler.Saved == true)
                    {
                        // Casts each imported object to Account, which relies on the importer
                        // having been built for typeof(Account).
                        for (int i = 0; i < csvImportHandler.Importer.ImportedObjects.Count; i++)
                        {
                            HistoryHandlerController.CreateHistoryCreated(_dataCollection, HistoryParticipatorType.Account, (Account)csvImportHandler.Importer.ImportedObjects[i]);
                        }
                    }

                    RefreshDataGridAll();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Updates the selected row count for the account grid, or resets it when nothing is
        /// selected.
        /// </summary>
        private void DataGridAccount_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_dataCollection != null && DataGridAccount.SelectedItem != null)
                {
                    var account = (Account)DataGridAccount.SelectedItem;
                    SetSelectedTextes(TextBlockSelectedAmountAccount, DataGridAccount.SelectedItems.Count);
                }
                else
                {
                    ResetSelectedTextes(TextBlockSelectedAmountAccount);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Starts editing only for double clicks inside a row, as the depreciation grid does.
        /// </summary>
        private void DataGridAccount_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                IInputElement element = e.MouseDevice.DirectlyOver;
                if (element != null && element is FrameworkElement)
                {
                    if (((FrameworkElement)element).FindAncestor<DataGridRow>() != null)
                    {
                        CommandEditAccount.Execute(null, null);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Rebinds the account grid with the given list, or with a copy of all accounts when the
        /// list is null. The sort is kept, and so is the selection if the selected object is still
        /// present.
        /// </summary>
        private void RefreshDataGridAccount(List<Account> list = null)
        {
            var columnHeader = DataGridFactory.GetDataGridSortColumn(DataGridAccount);
            var sortOrder = DataGridFactory.GetDataGridSortDirection(DataGridAccount);
            var selectedItem = DataGridAccount.SelectedItem;
            DataGridAccount.ItemsSource = list ?? _dataCollection.Accounts.ToList();
            DataGridAccount.Items.Refresh();
            DataGridFactory.SortDataGrid(DataGridAccount, columnHeader, sortOrder);
            if (DataGridAccount.Items.Contains(selectedItem))
            {
                DataGridAccount.SelectedItem = selectedItem;
            }
        }

        /// <summary>
        /// The account search reacts to Return in the text box and to every change of either last
        /// booking date picker. The reset button clears all three inputs.
        /// </summary>
        private void InitializeAccountFilter()
        {
            RibbonAccount.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearchAccount_KeyDown;
            RibbonAccount.DatePickerLastBookingDateSearchFrom.SelectedDateChanged += DatePickerLastBookingDateSearch_SelectedDateChanged;
            RibbonAccount.DatePickerLastBookingDateSearchTo.SelectedDateChanged += DatePickerLastBookingDateSearch_SelectedDateChanged;
            RibbonAccount.ResetButton.Button.Click += ResetButton_Account_Click;
        }

        /// <summary>
        /// Runs the account search only when Return is pressed.
        /// </summary>
        private void TextBoxSearchAccount_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    SearchAccounts();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Both date pickers share this handler, so picking a start or end date filters at once.
        /// During a reset each cleared picker raises this event, and SearchAccounts ignores it
        /// while _lockFilter is true.
        /// </summary>
        private void DatePickerLastBookingDateSearch_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                SearchAccounts();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void SearchAccountExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                SearchAccounts();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Serves as the single account query for the key, date and command paths. It combines the
        /// search text with the optional booking date range; a From or To date left empty is passed
        /// on as null. The query is skipped while _lockFilter is set, so the reset button's field
        /// changes do not start queries.
        /// </summary>
        private void SearchAccounts()
        {
            if (_dataCollection != null && !_lockFilter)
            {
                RefreshDataGridAccount(AccountSqlFilter.Filter(_dataCollection, RibbonAccount.TextBoxSearchUserControl.TextBoxSearch.Text, RibbonAccount.DatePickerLastBookingDateSearchFrom.SelectedDate, RibbonAccount.DatePickerLastBookingDateSearchTo.SelectedDate));
            }
        }

        /// <summary>
        /// Clears the text and both dates with _lockFilter raised, so the date changes do not each
        /// start SearchAccounts. After the flag is lowered, a single RefreshDataGridAll shows all
        /// accounts.
        /// </summary>
        private void ResetButton_Account_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The flag must be set before the date pickers are cleared, because setting
                // SelectedDate to null raises SelectedDateChanged right away whenever the date
                // actually changes.
                _lockFilter = true;
                RibbonAccount.TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty;
                RibbonAccount.DatePickerLastBookingDateSearchFrom.SelectedDate = null;
                RibbonAccount.DatePickerLastBookingDateSearchTo.SelectedDate = null;
                _lockFilter = false;
                RefreshDataGridAll();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion Account

        #region RentalScale

        /// <summary>
        /// Opens the rental scale dialog. Unlike depreciations and accounts, the grids refresh only
        /// when the dialog reports Saved.
        /// </summary>
        private void CommandNewRentalScaleExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (RibbonRentalScale.NewButton.IsEnabled == true)
                {
                    RentalScaleHandler rentalScaleHandler = new RentalScaleHandler(_dataCollection)
                    {
                        Owner = _owner
                    };
                    rentalScaleHandler.ShowDialog();

                    if (rentalScaleHandler.Saved == true)
                    {
                        RefreshDataGridAll();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Edits the selected rental scale with the same lock handling as the other edit commands.
        /// The grids refresh only when the dialog saved.
        /// </summary>
        private void CommandEditRentalScaleExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.POINTS);
            var rentalScale = (RentalScale)DataGridRentalScale.SelectedItem;
            var lockObject = false;
            try
            {
                if (RibbonRentalScale.EditButton.IsEnabled == true && rentalScale != null)
                {
                    RentalScaleHandler rentalScaleHandler = new RentalScaleHandler(_dataCollection, rentalScale)
                    {
                        Owner = _owner
                    };

                    if (_syncLogDao.ObjectIsLocked(rentalScale))
                    {
                        rentalScaleHandler.EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
                    }
                    else
                    {
                        _syncLogDao.LockObject(rentalScale);
                        lockObject = true;
                    }

                    rentalScaleHandler.ShowDialog();

                    if (rentalScaleHandler.Saved == true)
                    {
                        RefreshDataGridAll();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                if (lockObject == true)
                {
                    _syncLogDao.ReleaseObject(rentalScale);
                }
                SplashScreenFactory.StopSplashScreen(true);
            }
        }

        /// <summary>
        /// Copies the selected rental scale and then opens the copy for editing. Copy returns the
        /// new object; the instance held by _dataCollection is then looked up by that object's
        /// Hashcode and loaded, and the dialog edits that instance. No lock is taken on the copy
        /// and no splash screen is shown.
        /// </summary>
        private void CommandCopyRentalScaleExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (RibbonRentalScale.CopyButton.IsEnabled == true && DataGridRentalScale.SelectedItem != null)
                {
                    var rentalScale = (RentalScale)DataGridRentalScale.SelectedItem;
                    RentalScaleHandler rentalScaleHandler = new RentalScaleHandler(_dataCollection, rentalScale);
                    rentalScale = rentalScaleHandler.Copy(rentalScale);
                    rentalScale = _dataCollection.GetRentalScale(rentalScale.Hashcode);
                    rentalScale.Load();
                    RentalScaleHandler rentalscalehandler = new RentalScaleHandler(_dataCollection, rentalScale)
                    {
                        Owner = _owner
                    };
                    rentalscalehandler.ShowDialog();
                    RefreshDataGridAll();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Deletes the selected rental scales after one confirmation, but never a default scale.
        /// Each default scale in the selection produces an error dialog and is left in place, while
        /// the other selected scales are still deleted.
        /// </summary>
        private void CommandDeleteRentalScaleExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (RibbonRentalScale.DeleteButton.IsEnabled == true && DataGridRentalScale.SelectedItem != null)
                {
                    if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.RentalScale.DisplayName) == MessageBoxResult.OK)
                    {

                        // The grid is bound directly to RentalScales rather than to a copy, so the
                        // selection is copied into a list first. The loop then walks a fixed
                        // snapshot instead of a selection that may change as items leave the bound
                        // collection.
                        var selectedRentalScales = DataGridRentalScale.SelectedItems.Cast<RentalScale>().ToList();
                        for (int i = 0; i < selectedRentalScales.Count; i++)
                        {
                            var r = selectedRentalScales[i];
                            if (r.IsDefault == false)
                            {
                                _dataCollection.RentalScales.Remove(r);
                                r.IsDeleted = true;
                                _dataCollection.Storables.Enqueue(r);
                                HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.RentalScale, r);
                            }
                            else
                            {
                                PopupControls.ErrorDialogue(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageDeletingDefaultNotPossible"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineDeletingNotPossible"));
                            }
                        }

                        RefreshDataGridAll();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Makes the selected rental scale the default through
        /// RentalScale.UpdateDefaultRentalScale, which gets the client and the whole collection.
        /// Only the rental scale grid is rebuilt afterwards. This command checks no ribbon button,
        /// only that a row is selected.
        /// </summary>
        private void CommandSetDefaultRentalScaleExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DataGridRentalScale.SelectedItem != null)
                {
                    var rentalScale = (RentalScale)DataGridRentalScale.SelectedItem;
                    RentalScale.UpdateDefaultRentalScale(_dataCollection.Client, _dataCollection.RentalScales, rentalScale);
                    RefreshDataGridRentalScale();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Loads the first selected rental scale on every selection change and updates the selected
        /// count text.
        /// </summary>
        private void DataGridRentalScale_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_dataCollection != null && DataGridRentalScale.SelectedItem != null)
                {
                    var rentalScale = (RentalScale)DataGridRentalScale.SelectedItem;
                    rentalScale.Load();
                    SetSelectedTextes(TextBlockSelectedAmountRentalScale, DataGridRentalScale.SelectedItems.Count);
                }
                else
                {
                    ResetSelectedTextes(TextBlockSelectedAmountRentalScale);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Starts the rental scale edit command for double clicks inside a row.
        /// </summary>
        private void DataGridRentalScale_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                IInputElement element = e.MouseDevice.DirectlyOver;
                if (element != null && element is FrameworkElement)
                {
                    if (((FrameworkElement)element).FindAncestor<DataGridRow>() != null)
                    {
                        CommandEditRentalScale.Execute(null, null);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Unlike the other refresh methods, this one takes no filter list and binds
        /// _dataCollection.RentalScales itself rather than a copy. Sort and selection are saved and
        /// restored the same way.
        /// </summary>
        private void RefreshDataGridRentalScale()
        {
            var columnHeader = DataGridFactory.GetDataGridSortColumn(DataGridRentalScale);
            var sortOrder = DataGridFactory.GetDataGridSortDirection(DataGridRentalScale);
            var selectedItem = DataGridRentalScale.SelectedItem;
            DataGridRentalScale.ItemsSource = _dataCollection.RentalScales;
            DataGridRentalScale.Items.Refresh();
            DataGridFactory.SortDataGrid(DataGridRentalScale, columnHeader, sortOrder);
            if (DataGridRentalScale.Items.Contains(selectedItem))
            {
                DataGridRentalScale.SelectedItem = selectedItem;
            }
        }
        #endregion RentalScale

        #region Project

        #region Eventhandler

        /// <summary>
        /// Opens the project dialog for a new project and refreshes all grids only when it was
        /// saved.
        /// </summary>
        private void CommandNewProjectExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (RibbonProject.NewButton.IsEnabled == true)
                {
                    ProjectHandler projectHandler = new ProjectHandler(_dataCollection)
                    {
                        Owner = _owner
                    };
                    projectHandler.ShowDialog();

                    if (projectHandler.Saved == true)
                    {
                        RefreshDataGridAll();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion Eventhandler
        #endregion Project
    }
}
