/*
 * Drives the shipping, payment, terms and tax grids of the resources control. Ribbon commands open
 * a modal handler window, copy, delete or mark a default row, and then rebuild the grids from the
 * shared _dataCollection. The Refresh methods repopulate a grid from either a filtered list or a
 * copy of the matching collection, keeping the sort order and, when possible, the selected row.
 * Edits go through _syncLogDao: an object is locked before its dialog opens and released in a
 * finally block, and an object that is already locked opens read-only. Deletions are soft: rows
 * leave the in-memory collection, get IsDeleted set and are queued on Storables along with a
 * history entry.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals;
using IxriNo.Visuals.Controller; // Extensions.FindAncestor
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex
{
    /// <summary>
    /// Interaction logic for RessourcesUserControl.xaml
    /// </summary>
    public partial class RessourcesUserControl : UserControl, ITabUserControl, IInactiveCommandHolder
    {
        #region Shipping

        /// <summary>
        /// Rebuilds the shipping grid. A null list means show the whole ShippingCollection; a
        /// non-null list, such as a search result, is shown as given.
        /// </summary>
        private void RefreshDataGridShipping(List<Shipping> list = null)
        {
            // Sort column and direction are read before ItemsSource is replaced, because the new
            // source gets a fresh view without the old sort; SortDataGrid reapplies them
            // afterwards.
            string sortMemberPath = DataGridFactory.GetDataGridSortColumn(DataGridShipping);
            System.ComponentModel.ListSortDirection sortDirection = DataGridFactory.GetDataGridSortDirection(DataGridShipping);

            // Store the currently selected item
            object selectedItem = DataGridShipping.SelectedItem;

            // ToList gives the grid its own copy, so later changes to ShippingCollection do not
            // appear until the next refresh.
            DataGridShipping.ItemsSource = list ?? _dataCollection.ShippingCollection.ToList();
            DataGridShipping.Items.Refresh();

            DataGridFactory.SortDataGrid(DataGridShipping, sortMemberPath, sortDirection);

            // Restore the previously selected item
            if (DataGridShipping.Items.Contains(selectedItem))
            {
                // Reached only when the same object is still among the new items; after a search
                // that excludes the old row, Contains is false and that row is not reselected.
                DataGridShipping.SelectedItem = selectedItem;
            }
        }

        /// <summary>
        /// Hooks the shipping ribbon's search box and reset button to this tab's handlers. Each
        /// call adds another subscription, so a second call would make every Enter press and reset
        /// click run twice.
        /// </summary>
        private void InitializeShippingFilter()
        {
            RibbonShipping.TextBoxSearchUserControl.TextBoxSearch.KeyDown += new KeyEventHandler(TextBoxSearchShipping_KeyDown);
            RibbonShipping.ResetButton.Button.Click += new RoutedEventHandler(ResetButton_Shipping_Click);
        }

        /// <summary>
        /// Runs the shipping search only on the Return key; other keys pass through, and nothing
        /// happens while _dataCollection is null.
        /// </summary>
        private void TextBoxSearchShipping_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (_dataCollection != null)
                {
                    if (e.Key == Key.Return)
                    {
                        // The filter result goes in through the list parameter, so the grid shows
                        // only the matches until a reset or a refresh without a list.
                        RefreshDataGridShipping(ShippingSqlFilter.Filter(_dataCollection, RibbonShipping.TextBoxSearchUserControl.TextBoxSearch.Text));
                    }
                }

            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Command form of the same search without the key check; it passes whatever text the
        /// search box holds straight to ShippingSqlFilter.
        /// </summary>
        private void SearchShippingExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (_dataCollection != null)
                {
                    RefreshDataGridShipping(ShippingSqlFilter.Filter(_dataCollection, RibbonShipping.TextBoxSearchUserControl.TextBoxSearch.Text));
                }

            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Clears the shipping search text and shows everything again by refreshing all grids, not
        /// only the shipping grid.
        /// </summary>
        private void ResetButton_Shipping_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // _lockFilter is true only while the Text assignment runs, so anything raised
                // synchronously by that change sees it set; it is cleared before the full refresh.
                _lockFilter = true;
                RibbonShipping.TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty;
                _lockFilter = false;
                RefreshDataGridAll();
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        #endregion Shipping

        #region Payment

        /// <summary>
        /// Opens an empty payment handler as a modal dialog owned by _owner, only when the ribbon's
        /// New button is enabled, so invoking the command any other way passes the same check as
        /// the button.
        /// </summary>
        private void CommandNewPaymentExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (RibbonPayment.NewButton.IsEnabled == true)
                {
                    Window window = new PaymentHandler(_dataCollection);
                    window.Owner = _owner;
                    window.ShowDialog();
                    // ShowDialog blocks until the window closes; the refresh then runs whether the
                    // user saved or cancelled, since the dialog result is not checked.
                    RefreshDataGridAll();
                }

            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Opens the selected payment for editing under a sync lock. The splash screen is shown
        /// before the try, so the finally block stops it on every path, even when the button is
        /// disabled or no row is selected.
        /// </summary>
        private void CommandEditPaymentExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.FetchingData);
            Payment payment = (Payment)DataGridPayment.SelectedItem;
            // objectLocked records whether this call took the lock, so finally releases only a
            // lock taken here and never one that was already held.
            bool objectLocked = false;
            try
            {
                if (RibbonPayment.EditButton.IsEnabled == true && payment != null)
                {
                    PaymentHandler paymentHandler = new PaymentHandler(_dataCollection, payment);
                    paymentHandler.Owner = _owner;
                    // When ObjectIsLocked reports a lock, the form opens read-only with a
                    // translated notice and no lock is taken; otherwise the payment is locked
                    // before the dialog opens.
                    if (_syncLogDao.ObjectIsLocked(payment))
                    {
                        paymentHandler.EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
                    }
                    else
                    {
                        _syncLogDao.LockObject(payment);
                        objectLocked = true;
                    }
                    // The lock stays held for the whole modal dialog and is released in finally
                    // after the refresh, or after a failure in either step.
                    paymentHandler.ShowDialog();
                    RefreshDataGridAll();
                }

            }
            catch (Exception exc)
            {
                exc.Log();
            }
            finally
            {
                // Runs even if the dialog or the refresh threw, so a lock taken above is not left
                // behind.
                if (objectLocked is true)
                {
                    _syncLogDao.ReleaseObject(payment);
                }
                SplashScreenFactory.StopSplashScreen(true);
            }
        }

        /// <summary>
        /// Copies the selected payment by calling Copy on a fresh handler; ShowDialog is never
        /// called here. All grids are refreshed afterwards.
        /// </summary>
        private void CommandCopyPaymentExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (RibbonPayment.CopyButton.IsEnabled == true && DataGridPayment.SelectedItem != null)
                {
                    Payment payment = (Payment)DataGridPayment.SelectedItem;
                    PaymentHandler paymentHandler = new PaymentHandler(_dataCollection);
                    // The splash appears only after an enabled button and a selected row are
                    // confirmed, but finally stops it on every path, including those where it was
                    // never shown.
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.FetchingData);
                    paymentHandler.Copy(payment);
                    RefreshDataGridAll();
                }

            }
            catch (Exception exc)
            {
                exc.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Makes the selected row the default payment in settings. Unlike the other commands, it
        /// checks no ribbon button. With several rows selected, SelectedItem supplies the one that
        /// becomes the default.
        /// </summary>
        private void CommandSetDefaultPaymentExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DataGridPayment.SelectedItem != null)
                {
                    Payment payment = (Payment)DataGridPayment.SelectedItem;
                    _dataCollection.IxriNoSettings.DefaultPayment = payment;

                    _dataCollection.IxriNoSettings.UpdateDefaultPayment();
                    // Only the payment grid is refreshed here, unlike add, edit, copy and delete,
                    // which refresh all grids.
                    RefreshDataGridPayment();
                }

            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Soft-deletes every selected payment after one confirmation. For three selected rows the
        /// loop runs for i = 0, 1 and 2: each row is removed from PaymentCollection, flagged
        /// IsDeleted, queued on Storables and given a history entry, then RefreshDataGridAll runs
        /// once.
        /// </summary>
        private void CommandDeletePaymentExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (RibbonPayment.DeleteButton.IsEnabled == true && DataGridPayment.SelectedItem != null)
                {
                    // The confirmation names the object type through
                    // OwnerType.Payment.DisplayName; any result other than OK leaves everything
                    // unchanged.
                    MessageBoxResult result = IxriNo.Visuals.Controller.PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.Payment.DisplayName);

                    if (result == MessageBoxResult.OK)
                    {
                        // The splash covers only the delete loop and refresh; finally stops it on
                        // every path, including a cancelled confirmation where it never appeared.
                        SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.FetchingData);
                        // Indexing SelectedItems while removing stays stable when the grid was
                        // filled from the ToList copy in RefreshDataGridPayment, because
                        // PaymentCollection is then a different list from the grid's items.
                        for (int i = 0; i < DataGridPayment.SelectedItems.Count; i++)
                        {
                            Payment payment = (Payment)DataGridPayment.SelectedItems[i];
                            _dataCollection.PaymentCollection.Remove(payment);

                            // The object leaves the in-memory collection but is still enqueued
                            // with IsDeleted set, so the deletion travels as a state change of the
                            // object rather than by dropping it.
                            payment.IsDeleted = true;
                            _dataCollection.Storables.Enqueue(payment);
                            HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.Payment, payment);
                        }
                        RefreshDataGridAll();
                    }
                }

            }
            catch (Exception exc)
            {
                exc.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Updates the selected-count text for payments. When _dataCollection is not yet set or the
        /// selection is empty, the text is reset instead.
        /// </summary>
        private void DataGridPayment_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_dataCollection != null && DataGridPayment.SelectedItem != null)
                {
                    SetSelectedTextes(TextBlockSelectedAmountPayment, DataGridPayment.SelectedItems.Count);
                }
                else
                {
                    ResetSelectedTextes(TextBlockSelectedAmountPayment);
                }

            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Opens the editor only when the double click lands inside a DataGridRow. Clicks on column
        /// headers, scroll bars or the empty space below the rows find no row ancestor and do
        /// nothing.
        /// </summary>
        private void DataGridPayment_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.MouseDevice.DirectlyOver is FrameworkElement dependencyObject &&
                    dependencyObject.FindAncestor<DataGridRow>() != null)
                {
                    // No parameter is passed; the shown edit handler reads the row from
                    // DataGridPayment.SelectedItem, which the first click of the double click has
                    // already set.
                    CommandEditPayment.Execute(null, null);
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Same pattern as the shipping refresh, applied to payments: capture the sort and
        /// selection, swap in the list or a copy of PaymentCollection, reapply the sort, and
        /// reselect the row if it is still present.
        /// </summary>
        private void RefreshDataGridPayment(List<Payment> list = null)
        {
            string sortMemberPath = DataGridFactory.GetDataGridSortColumn(DataGridPayment);
            System.ComponentModel.ListSortDirection sortDirection = DataGridFactory.GetDataGridSortDirection(DataGridPayment);

            // Store the currently selected item
            object selectedItem = DataGridPayment.SelectedItem;

            // A filtered list passed in is shown as is; without one, the whole PaymentCollection
            // is copied.
            DataGridPayment.ItemsSource = list ?? _dataCollection.PaymentCollection.ToList();
            DataGridPayment.Items.Refresh();

            DataGridFactory.SortDataGrid(DataGridPayment, sortMemberPath, sortDirection);

            // Restore the previously selected item
            if (DataGridPayment.Items.Contains(selectedItem))
            {
                DataGridPayment.SelectedItem = selectedItem;
            }
        }

        /// <summary>
        /// Wires the payment ribbon's search box and reset button. As with shipping, each call adds
        /// another subscription.
        /// </summary>
        private void InitializePaymentFilter()
        {
            RibbonPayment.TextBoxSearchUserControl.TextBoxSearch.KeyDown += new KeyEventHandler(TextBoxSearchPayment_KeyDown);
            RibbonPayment.ResetButton.Button.Click += new RoutedEventHandler(ResetButton_Payment_Click);
        }

        /// <summary>
        /// Enter in the payment search box filters through PaymentSqlFilter and shows only the
        /// result; other keys are ignored.
        /// </summary>
        private void TextBoxSearchPayment_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (_dataCollection != null)
                {
                    if (e.Key == Key.Return)
                    {
                        RefreshDataGridPayment(PaymentSqlFilter.Filter(_dataCollection, RibbonPayment.TextBoxSearchUserControl.TextBoxSearch.Text));
                    }
                }

            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Command form of the payment search, with no Return key check.
        /// </summary>
        private void SearchPaymentExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (_dataCollection != null)
                {
                    RefreshDataGridPayment(PaymentSqlFilter.Filter(_dataCollection, RibbonPayment.TextBoxSearchUserControl.TextBoxSearch.Text));
                }

            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Clears the payment search under _lockFilter, then refreshes every grid, so the payment
        /// grid shows the full collection again.
        /// </summary>
        private void ResetButton_Payment_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                _lockFilter = true;
                RibbonPayment.TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty;
                _lockFilter = false;
                RefreshDataGridAll();
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }
        #endregion Payment

        #region Terms

        /// <summary>
        /// Opens a modal creation dialog for a term, gated on the ribbon's New button; all grids
        /// refresh after it closes, whatever its result.
        /// </summary>
        private void CommandNewTermExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (RibbonTerms.NewButton.IsEnabled == true)
                {
                    Window window = new TermHandler(_dataCollection);
                    window.Owner = _owner;
                    window.ShowDialog();
                    RefreshDataGridAll();
                }

            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Uses the same lock protocol as the payment edit. The term is locked only if
        /// ObjectIsLocked is false and the form goes read-only otherwise; finally releases only a
        /// lock this call took and always stops the splash.
        /// </summary>
        private void CommandEditTermsExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.FetchingData);
            Terms term = (Terms)DataGridTerms.SelectedItem;
            bool objectLocked = false;
            try
            {
                if (RibbonTerms.EditButton.IsEnabled == true && term != null)
                {
                    TermHandler termHandler = new TermHandler(_dataCollection, term);
                    termHandler.Owner = _owner;
                    if (_syncLogDao.ObjectIsLocked(term))
                    {
                        termHandler.EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
                    }
                    else
                    {
                        _syncLogDao.LockObject(term);
                        objectLocked = true;
                    }
                    termHandler.ShowDialog();
                    RefreshDataGridAll();
                }

            }
            catch (Exception exc)
            {
                exc.Log();
            }
            finally
            {
                if (objectLocked is true)
                {
                    // Released only when LockObject ran above; read-only openings skip this.
                    _syncLogDao.ReleaseObject(term);
                }
                SplashScreenFactory.StopSplashScreen(true);
            }
        }

        /// <summary>
        /// Copies the selected term through a fresh handler. Unlike the payment copy, it shows no
        /// splash screen and has no finally block.
        /// </summary>
        private void CommandCopyTermsExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (RibbonTerms.CopyButton.IsEnabled == true && DataGridTerms.SelectedItem != null)
                {
                    Terms terms = (Terms)DataGridTerms.SelectedItem;
                    TermHandler termHandler = new TermHandler(_dataCollection);
                    termHandler.Copy(terms);
                    RefreshDataGridAll();
                }

            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Sets the default terms in settings from the selected row, without a ribbon button check,
        /// then refreshes only the terms grid.
        /// </summary>
        private void CommandSetDefaultTermsExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DataGridTerms.SelectedItem != null)
                {
                    Terms terms = (Terms)DataGridTerms.SelectedItem;
                    _dataCollection.IxriNoSettings.DefaultTerms = terms;

                    _dataCollection.IxriNoSettings.UpdateDefaultTerms();
                    RefreshDataGridTerms();
                }

            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Soft-deletes every selected term after one confirmation, in the same four steps as
        /// payments, but with no splash screen.
        /// </summary>
        private void CommandDeleteTermsExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (RibbonTerms.DeleteButton.IsEnabled == true && DataGridTerms.SelectedItem != null)
                {
                    MessageBoxResult result = IxriNo.Visuals.Controller.PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.Terms.DisplayName);

                    if (result == MessageBoxResult.OK)
                    {
                        // With two selected terms, the loop runs for i = 0 and 1, and
                        // RefreshDataGridAll runs once after both.
                        for (int i = 0; i < DataGridTerms.SelectedItems.Count; i++)
                        {
                            Terms term = (Terms)DataGridTerms.SelectedItems[i];
                            _dataCollection.TermsCollection.Remove(term);

                            term.IsDeleted = true;
                            _dataCollection.Storables.Enqueue(term);
                            HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.Terms, term);
                        }
                        RefreshDataGridAll();
                    }
                }

            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Shows the count of selected terms, or resets the text when nothing is selected or no
        /// data is loaded.
        /// </summary>
        private void DataGridTerms_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_dataCollection != null && DataGridTerms.SelectedItem != null)
                {
                    Terms terms = (Terms)DataGridTerms.SelectedItem;
                    SetSelectedTextes(TextBlockSelectedAmountTerms, DataGridTerms.SelectedItems.Count);
                }
                else
                {
                    ResetSelectedTextes(TextBlockSelectedAmountTerms);
                }

            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// A double click inside a term row runs CommandEditTerm; clicks outside any row are
        /// ignored.
        /// </summary>
        private void DataGridTerms_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.MouseDevice.DirectlyOver is FrameworkElement dependencyObject &&
                    dependencyObject.FindAncestor<DataGridRow>() != null)
                {
                    CommandEditTerm.Execute(null, null);
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Refreshes the terms grid, keeping the sort column, sort direction and selected object
        /// across the new source.
        /// </summary>
        private void RefreshDataGridTerms(List<Terms> list = null)
        {
            string sortMemberPath = DataGridFactory.GetDataGridSortColumn(DataGridTerms);
            System.ComponentModel.ListSortDirection sortDirection = DataGridFactory.GetDataGridSortDirection(DataGridTerms);

            // Store the currently selected item
            object selectedItem = DataGridTerms.SelectedItem;

            // A filtered list is shown as is; otherwise the grid gets a copy of TermsCollection.
            DataGridTerms.ItemsSource = list ?? _dataCollection.TermsCollection.ToList();
            DataGridTerms.Items.Refresh();

            DataGridFactory.SortDataGrid(DataGridTerms, sortMemberPath, sortDirection);

            // Restore the previously selected item
            if (DataGridTerms.Items.Contains(selectedItem))
            {
                DataGridTerms.SelectedItem = selectedItem;
            }
        }

        /// <summary>
        /// Subscribes the terms search box and reset button; each call adds another subscription.
        /// </summary>
        private void InitializeTermsFilter()
        {
            RibbonTerms.TextBoxSearchUserControl.TextBoxSearch.KeyDown += new KeyEventHandler(TextBoxSearchTerms_KeyDown);
            RibbonTerms.ResetButton.Button.Click += new RoutedEventHandler(ResetButton_Terms_Click);
        }

        /// <summary>
        /// Return in the terms search box filters through TermsSqlFilter; other keys are ignored,
        /// as is every key while _dataCollection is null.
        /// </summary>
        private void TextBoxSearchTerms_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (_dataCollection != null)
                {
                    if (e.Key == Key.Return)
                    {
                        RefreshDataGridTerms(TermsSqlFilter.Filter(_dataCollection, RibbonTerms.TextBoxSearchUserControl.TextBoxSearch.Text));
                    }
                }

            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Command form of the terms search, without the Return check.
        /// </summary>
        private void SearchTermsExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (_dataCollection != null)
                {
                    RefreshDataGridTerms(TermsSqlFilter.Filter(_dataCollection, RibbonTerms.TextBoxSearchUserControl.TextBoxSearch.Text));
                }

            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Resets the terms search with _lockFilter raised only around the text change, then
        /// refreshes all grids.
        /// </summary>
        private void ResetButton_Terms_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                _lockFilter = true;
                RibbonTerms.TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty;
                _lockFilter = false;
                RefreshDataGridAll();
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        #endregion Terms

        #region Tax

        /// <summary>
        /// Opens an empty tax dialog when New is enabled, then refreshes all grids regardless of
        /// how the dialog closed.
        /// </summary>
        private void CommandNewTaxExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (RibbonTax.NewButton.IsEnabled == true)
                {
                    Window window = new TaxHandler(_dataCollection);
                    window.Owner = _owner;
                    window.ShowDialog();
                    RefreshDataGridAll();
                }

            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Edits the selected tax under the same lock protocol. A tax that is already locked opens
        /// read-only and is not locked again by this call; the splash is stopped in finally on
        /// every path.
        /// </summary>
        private void CommandEditTaxExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.FetchingData);
            Tax tax = (Tax)DataGridTax.SelectedItem;
            bool objectLocked = false;
            try
            {
                if (RibbonTax.EditButton.IsEnabled == true && tax != null)
                {
                    TaxHandler taxHandler = new TaxHandler(_dataCollection, tax);
                    taxHandler.Owner = _owner;
                    if (_syncLogDao.ObjectIsLocked(tax))
                    {
                        taxHandler.EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
                    }
                    else
                    {
                        _syncLogDao.LockObject(tax);
                        objectLocked = true;
                    }
                    taxHandler.ShowDialog();
                    RefreshDataGridAll();
                }

            }
            catch (Exception exc)
            {
                exc.Log();
            }
            finally
            {
                if (objectLocked is true)
                {
                    // Only a lock taken at LockObject above is released; read-only openings skip
                    // this.
                    _syncLogDao.ReleaseObject(tax);
                }
                SplashScreenFactory.StopSplashScreen(true);
            }
        }

        /// <summary>
        /// Copies the selected tax through a fresh handler, then refreshes all grids; no splash is
        /// shown.
        /// </summary>
        private void CommandCopyTaxExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (RibbonTax.CopyButton.IsEnabled == true && DataGridTax.SelectedItem != null)
                {
                    Tax tax = (Tax)DataGridTax.SelectedItem;
                    TaxHandler taxHandler = new TaxHandler(_dataCollection);
                    taxHandler.Copy(tax);
                    RefreshDataGridAll();
                }

            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Makes the selected tax the default in settings and refreshes only the tax grid; no
        /// ribbon button is checked.
        /// </summary>
        private void CommandSetDefaultTaxExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DataGridTax.SelectedItem != null)
                {
                    Tax tax = (Tax)DataGridTax.SelectedItem;
                    _dataCollection.IxriNoSettings.DefaultTax = tax;

                    _dataCollection.IxriNoSettings.UpdateDefaultTax();
                    RefreshDataGridTax();
                }

            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Soft-deletes all selected taxes after one confirmation: each is removed from
        /// TaxCollection, has IsDeleted set, is enqueued on Storables and gets a history entry,
        /// followed by one full refresh.
        /// </summary>
        private void CommandDeleteTaxExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (RibbonTax.DeleteButton.IsEnabled == true && DataGridTax.SelectedItem != null)
                {
                    MessageBoxResult result = IxriNo.Visuals.Controller.PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.Tax.DisplayName);

                    if (result == MessageBoxResult.OK)
                    {
                        for (int i = 0; i < DataGridTax.SelectedItems.Count; i++)
                        {
                            Tax tax = (Tax)DataGridTax.SelectedItems[i];
                            _dataCollection.TaxCollection.Remove(tax);

                            tax.IsDeleted = true;
                            _dataCollection.Storables.Enqueue(tax);
                            HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.Tax, tax);
                        }
                        RefreshDataGridAll();
                    }
                }

            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Shows the selected-count text for taxes, reset when there is no selection or no data.
        /// </summary>
        private void DataGridTax_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_dataCollection != null && DataGridTax.SelectedItem != null)
                {
                    SetSelectedTextes(TextBlockSelectedAmountTax, DataGridTax.SelectedItems.Count);
                }
                else
                {
                    ResetSelectedTextes(TextBlockSelectedAmountTax);
                }

            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// A double click inside a tax row runs CommandEditTax; anywhere else, nothing happens.
        /// </summary>
        private void DataGridTax_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.MouseDevice.DirectlyOver is FrameworkElement dependencyObject &&
                    dependencyObject.FindAncestor<DataGridRow>() != null)
                {
                    CommandEditTax.Execute(null, null);
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Refreshes the tax grid, carrying the sort and selection across the new source.
        /// </summary>
        private void RefreshDataGridTax(List<Tax> list = null)
        {
            string sortMemberPath = DataGridFactory.GetDataGridSortColumn(DataGridTax);
            System.ComponentModel.ListSortDirection sortDirection = DataGridFactory.GetDataGridSortDirection(DataGridTax);

            // Store the currently selected item
            object selectedItem = DataGridTax.SelectedItem;

            // A filtered list is shown as is; otherwise the grid gets a copy of TaxCollection.
            DataGridTax.ItemsSource = list ?? _dataCollection.TaxCollection.ToList();
            DataGridTax.Items.Refresh();

            DataGridFactory.SortDataGrid(DataGridTax, sortMemberPath, sortDirection);

            // Restore the previously selected item
            if (DataGridTax.Items.Contains(selectedItem))
            {
                DataGridTax.SelectedItem = selectedItem;
            }
        }

        /// <summary>
        /// Subscribes the tax search box and reset button; each call adds another subscription.
        /// </summary>
        private void InitializeTaxFilter()
        {
            RibbonTax.TextBoxSearchUserControl.TextBoxSearch.KeyDown += new KeyEventHandler(TextBoxSearchTax_KeyDown);
            RibbonTax.ResetButton.Button.Click += new RoutedEventHandler(ResetButton_Tax_Click);
        }

        /// <summary>
        /// Return in the tax search box filters through TaxSqlFilter and replaces the grid contents
        /// with the result.
        /// </summary>
        private void TextBoxSearchTax_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (_dataCollection != null)
                {
                    if (e.Key == Key.Return)
                    {
                        RefreshDataGridTax(TaxSqlFilter.Filter(_dataCollection, RibbonTax.TextBoxSearchUserControl.TextBoxSearch.Text));
                    }
                }

            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }
        #endregion Tax

    }
}
