/*
 * Handles selection, double-click, key and group-expansion events for the main process grid and
 * its two connected-process grids. A change in the main grid selection does several things in
 * turn. It syncs the other grids, totals the selected processes' amounts into summary text boxes,
 * and gates those totals behind a price-reading right. When exactly one process is selected, it
 * also shows the processes that share its root hashcode in the connected views. The children and
 * linked grid handlers mirror this syncing and share the _selectedItems and _selectedItem fields,
 * which later ribbon and export logic reads. Loading is bracketed by a splash screen that each
 * handler stops in its finally block.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace CyraRex
{


    /// <summary>
    /// Interaction logic for ProcessUserControl.xaml
    /// </summary>
    public partial class ProcessUserControl : UserControl, INotifyPropertyChanged, ITabUserControl, IxriNo.Visuals.Commands.ICommandPostProcessor
    {
        private void DataGridProcesses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The guard sits before the try block, so a skipped event neither logs nor reaches the
            // finally that stops the splash screen.
            if (_skipSelectionChanged)
            {
                return;
            }

            try
            {
                // Runs before the null checks, so it executes even when the selection has just
                // become empty.
                DataGridProcesses_SetSelectedProcesses();
                if (_dataCollection != null && DataGridProcesses.SelectedItem != null)
                {
                    // Both connected grids are passed to SelectProcessInDataGrid with a null
                    // fourth argument, the same call the other two selection handlers make for the
                    // grids they do not own.
                    SelectProcessInDataGrid(_dataCollection, _owner, ConnectedProcessesUserControl.DataGridProcesses, null);
                    SelectProcessInDataGrid(_dataCollection, _owner, ConnectedProcessesTabUserControl.DataGridProcesses, null);


                    // Totals cover every selected row, not only SelectedItem; the cast throws if a
                    // row is not a Process, and the catch below logs that.
                    SetSelectedTextes(DataGridProcesses.SelectedItems.Cast<Process>().ToList());

                    // Stores a reference to the grid's SelectedItems collection object rather than
                    // a copy; SetExportExpanderButtons on the next line reads this field, so the
                    // assignment must come first.
                    _selectedItems = DataGridProcesses.SelectedItems;

                    SetExportExpanderButtons();

                    // Only a single selection loads connected processes and updates the ribbon;
                    // any larger selection takes the else branch and clears those views.
                    if (DataGridProcesses.SelectedItems.Count == 1)
                    {
                        // The splash is shown only on this path, but the finally block calls
                        // StopSplashScreen on every path through the try.
                        SplashScreenFactory.ShowSplashScreen();
                        SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));


                        var process = (Process)DataGridProcesses.SelectedItem;

                        SetSelectedMainGridProcess(process);

                        SetDataGridSelectionChangedProperties(process);

                        // Processes without a root hashcode skip the filter call and, by the
                        // condition on the next statement, also end up with no connected
                        // processes.
                        if (!String.IsNullOrEmpty(process.RootProcessHashcode))
                        {
                            int identified;

                            // Every filter argument is null, false or zero except a one-element
                            // list holding the selected process's root hashcode.
                            ProcessSqlFilter.Filter(DataCollection.CurrentInstance, null, false, false, false, false, null, null,
                                null, null, null, null, null, null, null, null, null, null, null, null, null, null, 0, null, null, null,
                                null, new List<string> { process.RootProcessHashcode }
                                ,
                                null, null, null, out identified, null);
                        }

                        // Matches other processes by the same non-empty root hashcode and excludes
                        // the selected one by reference. For example, if processes A, B and C
                        // share root "r1" and A is selected, the list is [B, C]; if A's root is
                        // empty, nothing can match and the list is empty.
                        var connectedProcesses = _dataCollection.Processes.Where(p => p != process
                                                                    && !string.IsNullOrEmpty(p.RootProcessHashcode)
                                                                    && p.RootProcessHashcode == process.RootProcessHashcode).ToList();

                        // With this user setting on, connected processes where the current user is
                        // not assigned are dropped before display.
                        if (_dataCollection.CurrentUser.ShowOnlyAssignedProcesses)
                        {
                            connectedProcesses = connectedProcesses.Where
                                (p => ProcessController.IsUserAssignedInProcess(_dataCollection.CurrentUser, p)).ToList();
                        }

                        // The hide-closed checkbox state is passed through as a nullable bool, so
                        // the receiving control decides how an indeterminate state is treated.
                        ConnectedProcessesUserControl.DisplayProcesses(connectedProcesses,
                            Ribbon.CheckBoxFilterHideClosed.IsChecked);

                        SetRootProcessForConnectedProcesses(connectedProcesses);
                        ConnectedProcessesTabUserControl.AugmentForm(process,
                                Ribbon.CheckBoxFilterHideClosed.IsChecked);
                    }
                    else
                    {
                        // Multi-selection clears the main selection label and passes null to both
                        // connected views and the root setter, then resets the expander.
                        SetSelectedMainGridProcess(null);
                        ConnectedProcessesUserControl.DisplayProcesses(null,
                            Ribbon.CheckBoxFilterHideClosed.IsChecked);

                        SetRootProcessForConnectedProcesses(null);
                        ConnectedProcessesTabUserControl.AugmentForm(null,
                                Ribbon.CheckBoxFilterHideClosed.IsChecked);

                        ResetExpander();
                    }
                }
                else
                {
                    // Reached when there is no data collection or no selected item; the summary
                    // texts fall back to zero values.
                    ResetExpander();
                    ResetSelectedTextes();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Keeps _selectedMainGridProcess and the label text in step: the label shows a formatted
        /// process, or the translated no-selection text for null.
        /// </summary>
        private void SetSelectedMainGridProcess(Process process)
        {
            if (process != null)
            {
                _selectedMainGridProcess = process;
                // For example, type "AU", variation "INV", event "Fair" and identifier 42 render
                // as AU INV "Fair" (42).
                TextBlockSelectedProcessValueMain.Text =
                    String.Format("{0} {1} \"{2}\" ({3})", process.ProcessType.ShortDisplayName,
                        process.ProcessVariation.DisplayShortName, process.EventName,
                        process.Identifier);
            }
            else
            {
                _selectedMainGridProcess = null;
                TextBlockSelectedProcessValueMain.Text =
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("NoSelection");
            }
        }

        private void SetSelectedTextes(List<Process> processes)
        {
            // Without the PROCESS READ_PRICES right, every amount box is hidden and the method
            // returns before summing, so the texts keep whatever values they last had.
            if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                    _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                HideTextes();
                return;
            }

            // The count is taken from the list itself, so an empty list yields 0 and all totals
            // stay 0.00.
            var count = processes.Count;
            var selectedTotalPaid = 0.00m;
            var selectedTotalNet = 0.00m;
            var selectedTotalCalctedTotalNetPurchasing = 0.00m;
            var selectedTotalCalctedContributionMarge = 0.00m;
            var selectedTotalCalctedContributionMargeFactor = 0.00m;
            var selectedTotalCalctedTotalOpenClaims = 0.00m;
            var selectedTotalCalctedTotalPaidClaims = 0.00m;
            var selectedTotalCalctedTotalNotINvoicedNet = 0.00m;
            var selectedTotalCalctedTotalNotINvoicedGross = 0.00m;

            for (var i = 0; i < processes.Count; i++)
            {
                selectedTotalNet += processes[i].SubtotalDiscountedPrecalculated;
                selectedTotalPaid += processes[i].TotalPrecalculated;

                selectedTotalCalctedTotalNetPurchasing += processes[i].CalculatedTotalPurchasingPriceNormalizedNetPrecalculated;
                selectedTotalCalctedContributionMarge += processes[i].CalculatedTotalContributionMarginPrecalculated;
                selectedTotalCalctedTotalOpenClaims += processes[i].OpenClaims;
                selectedTotalCalctedTotalPaidClaims += processes[i].PaidClaims;

                // The not-invoiced amounts are nullable; null entries are skipped, which counts
                // them as zero in the sum.
                if (processes[i].TotalNotInvoicedNetPrecalculated != null)
                {
                    selectedTotalCalctedTotalNotINvoicedNet += (decimal)processes[i].TotalNotInvoicedNetPrecalculated;
                }

                if (processes[i].TotalNotInvoicedGrossPrecalculated != null)
                {
                    selectedTotalCalctedTotalNotINvoicedGross += (decimal)processes[i].TotalNotInvoicedGrossPrecalculated;
                }
            }

            // Hides the variation-specific boxes first so that each branch below only has to
            // reveal the ones it needs.
            TextBoxNotInvoicedNet.Visibility = Visibility.Hidden;
            TextBoxOpenCredits.Visibility = Visibility.Hidden;
            TextBoxCrossChargedCredits.Visibility = Visibility.Hidden;
            LimiterOpenCredits.Visibility = Visibility.Hidden;
            LimiterCrossChargedCredits.Visibility = Visibility.Hidden;

            // The margin factor is a percentage of net, e.g. a margin of 250 on a net of 1000
            // gives 25.00; a net of zero or less leaves the factor at 0 and avoids a division by
            // zero.
            if (selectedTotalNet > 0)
                selectedTotalCalctedContributionMargeFactor = selectedTotalCalctedContributionMarge / selectedTotalNet * 100;


            LimiterTotalAmount.Visibility = Visibility.Visible;
            TextBlockSelectedAmount.Text =
                $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("FormSelected")} {count}";
            TextBoxSelectedNet.Text =
                $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("FormNetValue")} {selectedTotalNet:N2}";
            TextBoxCalculatedCostNet.Text =
                $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("FormCalculatedCostNet")} {selectedTotalCalctedTotalNetPurchasing:N2}";
            TextBoxCalculatedContributionMargeNet.Text =
                $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("FormCalculatedContributionMargeNet")} {selectedTotalCalctedContributionMarge:N2}";
            TextBoxCalculatedContributionMargeNetFactor.Text =
                $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("FormCalculatedContributionMarginCumulatedFactor")} {selectedTotalCalctedContributionMargeFactor:N2}{"%"}";

            // Branches are tested in priority order: Invoice or ReLi, then IncomingInvoice, then
            // Confirmation, then CreditNote. A mixed selection such as an invoice plus a credit
            // note takes the first matching branch, while the sums still include every selected
            // process.
            if (processes.Any(p => p.ProcessVariation == ProcessVariation.Invoice || p.ProcessVariation == ProcessVariation.ReLi))
            {
                InvoiceReLiOrder();


                // Open and paid amounts are labelled as claims here; the incoming-invoice branch
                // shows the same sums labelled as liabilities.
                TextBoxSelectedOutstandingDemands.Text =
                    $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("FormOpenClaims")} {selectedTotalCalctedTotalOpenClaims:N2}";
                TextBoxSelectedPaid.Text =
                    $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("FormPaidClaims")} {selectedTotalCalctedTotalPaidClaims:N2}";
            }
            else if (processes.Any(p => p.ProcessVariation == ProcessVariation.IncomingInvoice))
            {
                IncomingInvoiceOrder();

                TextBoxSelectedOutstandingDemands.Text =
                    $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("FormOpenLiabilities")} {selectedTotalCalctedTotalOpenClaims:N2}";
                TextBoxSelectedPaid.Text =
                    $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("FormPaidLiabilities")} {selectedTotalCalctedTotalPaidClaims:N2}";
            }
            else if (processes.Any(p => p.ProcessVariation == ProcessVariation.Confirmation))
            {
                // Only the confirmation branch fills the not-invoiced text, and ConfirmationOrder
                // decides whether it becomes visible.
                TextBoxNotInvoicedNet.Text =
                    $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("FormTotalNotInvoicedNetPrecalculated")} {selectedTotalCalctedTotalNotINvoicedNet:N2}";

                ConfirmationOrder();
            }
            else if (processes.Any(p => p.ProcessVariation == ProcessVariation.CreditNote))
            {
                // Credit notes reuse the open and paid sums as open and cross-charged credits.
                TextBoxOpenCredits.Text =
                    $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("GridOpenCredits")}: {selectedTotalCalctedTotalOpenClaims:N2}";
                TextBoxCrossChargedCredits.Text =
                    $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("GridCrossChargedCredits")}: {selectedTotalCalctedTotalPaidClaims:N2}";

                CreditNote();
            }
            else
            {
                TextBlockOrderElse();
            }

            // Runs after the branches, so this setting hides the not-invoiced box even when
            // ConfirmationOrder just showed it.
            if (_dataCollection.IxriNoSettings.PartialRuntimeInvoices)
            {
                TextBoxNotInvoicedNet.Visibility = Visibility.Hidden;
            }

        }

        /// <summary>
        /// Hides the paid box, then shows it again together with its limiter only when that value
        /// is not restricted; the outstanding box is shown under its own restriction flag.
        /// </summary>
        private void InvoiceReLiOrder()
        {

            LimiterNotInvoicedNet.Visibility = Visibility.Hidden;
            TextBoxSelectedPaid.Visibility = Visibility.Hidden;

            if (!IsRestrictedSelectedOutstandingDemands)
                TextBoxSelectedOutstandingDemands.Visibility = Visibility.Visible;

            if (!IsRestrictedSelectedPaid)
            {
                LimiterSelectedPaid.Visibility = Visibility.Visible;
                TextBoxSelectedPaid.Visibility = Visibility.Visible;
            }

        }

        /// <summary>
        /// Applies the same visibility rules as the Invoice/ReLi case, for incoming invoices.
        /// </summary>
        private void IncomingInvoiceOrder()
        {
            LimiterNotInvoicedNet.Visibility = Visibility.Hidden;
            TextBoxSelectedPaid.Visibility = Visibility.Hidden;

            if (!IsRestrictedSelectedOutstandingDemands)
                TextBoxSelectedOutstandingDemands.Visibility = Visibility.Visible;

            if (!IsRestrictedSelectedPaid)
            {
                LimiterSelectedPaid.Visibility = Visibility.Visible;
                TextBoxSelectedPaid.Visibility = Visibility.Visible;
            }

        }

        /// <summary>
        /// Hides the claim and paid boxes; the not-invoiced box is the only one that can be shown,
        /// and only when it is not restricted.
        /// </summary>
        private void ConfirmationOrder()
        {
            LimiterSelectedPaid.Visibility = Visibility.Hidden;
            TextBoxSelectedOutstandingDemands.Visibility = Visibility.Hidden;
            TextBoxSelectedPaid.Visibility = Visibility.Hidden;
            LimiterNotInvoicedNet.Visibility = Visibility.Hidden;

            if (!IsRestrictedNotInvoicedNet)
                TextBoxNotInvoicedNet.Visibility = Visibility.Visible;

        }

        /// <summary>
        /// Credit boxes are shown without any restriction check; LimiterOpenCredits stays hidden
        /// because SetSelectedTextes hid it before calling this.
        /// </summary>
        private void CreditNote()
        {
            LimiterSelectedPaid.Visibility = Visibility.Hidden;
            TextBoxSelectedOutstandingDemands.Visibility = Visibility.Hidden;
            TextBoxSelectedPaid.Visibility = Visibility.Hidden;
            LimiterNotInvoicedNet.Visibility = Visibility.Hidden;
            TextBoxOpenCredits.Visibility = Visibility.Visible;
            TextBoxCrossChargedCredits.Visibility = Visibility.Visible;
            LimiterCrossChargedCredits.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Fallback for selections with none of the handled variations; only the common net, cost
        /// and margin boxes remain as set earlier.
        /// </summary>
        private void TextBlockOrderElse()
        {
            LimiterSelectedPaid.Visibility = Visibility.Hidden;
            TextBoxSelectedOutstandingDemands.Visibility = Visibility.Hidden;
            TextBoxSelectedPaid.Visibility = Visibility.Hidden;
            LimiterNotInvoicedNet.Visibility = Visibility.Hidden;
            TextBoxSelectedPaid.Visibility = Visibility.Hidden;
        }


        /// <summary>
        /// Used when the user lacks the price right; it hides the amount boxes but leaves their
        /// text unchanged.
        /// </summary>
        private void HideTextes()
        {
            TextBoxSelectedNet.Visibility = Visibility.Hidden;
            TextBoxCalculatedCostNet.Visibility = Visibility.Hidden;
            TextBoxCalculatedContributionMargeNet.Visibility = Visibility.Hidden;
            TextBoxCalculatedContributionMargeNetFactor.Visibility = Visibility.Hidden;
            LimiterSelectedPaid.Visibility = Visibility.Hidden;
            TextBoxSelectedOutstandingDemands.Visibility = Visibility.Hidden;
            TextBoxSelectedPaid.Visibility = Visibility.Hidden;
            LimiterNotInvoicedNet.Visibility = Visibility.Hidden;
            TextBoxSelectedPaid.Visibility = Visibility.Hidden;
            TextBoxOpenCredits.Visibility = Visibility.Hidden;
            TextBoxCrossChargedCredits.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Writes the translated total label followed by the given count.
        /// </summary>
        private void SetTotalTextes(int count)
        {
            TextBlockTotalAmount.Text =
                $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("FormTotalAmount")} {count}";
        }

        /// <summary>
        /// Restores the no-selection state: variation boxes are hidden and every amount reads zero
        /// formatted with N2 in the current culture. Claims labels are used, not liabilities.
        /// </summary>
        private void ResetSelectedTextes()
        {
            LimiterSelectedPaid.Visibility = Visibility.Hidden;
            TextBoxSelectedOutstandingDemands.Visibility = Visibility.Hidden;
            TextBoxSelectedPaid.Visibility = Visibility.Hidden;
            LimiterNotInvoicedNet.Visibility = Visibility.Hidden;
            TextBoxNotInvoicedNet.Visibility = Visibility.Hidden;
            TextBoxOpenCredits.Visibility = Visibility.Hidden;
            TextBoxCrossChargedCredits.Visibility = Visibility.Hidden;

            TextBlockSelectedAmount.Text =
                $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("FormSelected")} {0}";
            TextBoxSelectedNet.Text =
                $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("FormNetValue")} {0:N2}";
            TextBoxCalculatedCostNet.Text =
                $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("FormCalculatedCostNet")} {0:N2}";
            TextBoxCalculatedContributionMargeNet.Text =
                $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("FormCalculatedContributionMargeNet")} {0:N2}";
            TextBoxCalculatedContributionMargeNetFactor.Text =
                $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("FormCalculatedContributionMarginCumulatedFactor")} {0:N2}{"%"}";

            TextBoxSelectedOutstandingDemands.Text =
                $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("FormOpenClaims")} {0:N2}";
            TextBoxSelectedPaid.Text =
                $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("FormPaidClaims")} {0:N2}";

            TextBoxOpenCredits.Text =
                $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("GridOpenCredits")}: {0:N2}";
            TextBoxCrossChargedCredits.Text =
                $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("GridCrossChargedCredits")}: {0:N2}";
        }

        private void DataGridProcesses_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Acts only when the element under the mouse is a FrameworkElement for which
                // FindAncestor<ListViewItem> returns non-null, so double-clicks outside a row item
                // do not start editing.
                var inputElement = e.MouseDevice.DirectlyOver;
                if (inputElement != null && inputElement is FrameworkElement)
                {
                    if ((inputElement as FrameworkElement).FindAncestor<ListViewItem>() != null)
                    {
                        CommandEditProcess.Execute(null, null);
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }


        /// <summary>
        /// Handles the SelectionChanged event of the DataGridProcessChildren control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void DataGridProcessChildren_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Unlike the main-grid handler, the splash is shown before the try on every call and
            // stopped in the finally block.
            SplashScreenFactory.ShowSplashScreen();
            SplashScreenFactory.SetCurrentStateInfo(
                _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));

            try
            {
                // Mirrors the main-grid handler for the children grid: it syncs the main and tab
                // grids, then updates the ribbon and expander from the selected child.
                if (_dataCollection != null &&
                    ConnectedProcessesUserControl.DataGridProcesses.SelectedItem != null)
                {
                    SelectProcessInDataGrid(_dataCollection, _owner, DataGridProcesses, null);
                    SelectProcessInDataGrid(_dataCollection, _owner, ConnectedProcessesTabUserControl.DataGridProcesses, null);
                    var process = (Process)ConnectedProcessesUserControl.DataGridProcesses.SelectedItem;
                    if (process != null)
                    {
                        SetDataGridSelectionChangedProperties(process);
                    }

                    // After this handler, _selectedItems refers to the children grid's selection,
                    // so later export checks and commands act on these rows.
                    _selectedItems = ConnectedProcessesUserControl.DataGridProcesses.SelectedItems;
                }
                else
                {
                    ResetExpander();
                }

                // Makes WPF raise RequerySuggested so that command CanExecute states are
                // re-evaluated against the new selection.
                CommandManager.InvalidateRequerySuggested();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Exactly one of Finish and Unfinish is visible: archived processes show Unfinish and
        /// non-archived ones show Finish.
        /// </summary>
        private void SetDataGridSelectionChangedProperties(Process process)
        {
            Ribbon.UnfinishButton.Visibility = process.IsArchived ? Visibility.Visible : Visibility.Collapsed;
            Ribbon.FinishButton.Visibility = process.IsArchived ? Visibility.Collapsed : Visibility.Visible;

            // Re-renders the expander for whichever expander button is currently active, then sets
            // the payment button text by process variation and records the process in
            // _selectedItem.
            RenderExpanderContent(process, _currentExpanderButton);

            Ribbon.TranslatePaymentButtonByProcessVariation(_dataCollection, process.ProcessVariation);

            _selectedItem = process;
        }

        /// <summary>
        /// If any selected process is export-locked, both export buttons are disabled. A null or
        /// empty selection leaves the buttons in their previous state.
        /// </summary>
        private void SetExportExpanderButtons()
        {
            bool isExportLocked = false;

            if (_selectedItems != null && _selectedItems.Count > 0)
            {
                foreach (var item in _selectedItems)
                {
                    // The cast throws if a selected item is not a Process, and the exception
                    // propagates to the calling handler's catch.
                    if (((Process)item).ExportLocked)
                    {
                        isExportLocked = true;
                    }
                }

                Ribbon.ExportPrintButton.IsEnabled = !isExportLocked;
                Ribbon.ExportPDFButton.IsEnabled = !isExportLocked;
            }
        }

        private void DataGridProcessChildren_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Same row-only double-click rule as the main grid, also opening the edit command.
                var inputElement = e.MouseDevice.DirectlyOver;
                if (inputElement != null && inputElement is FrameworkElement)
                {
                    if ((inputElement as FrameworkElement).FindAncestor<ListViewItem>() != null)
                    {
                        CommandEditProcess.Execute(null, null);
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void DataGridProcessLinked_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SplashScreenFactory.ShowSplashScreen();
            SplashScreenFactory.SetCurrentStateInfo(
                _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));

            try
            {
                // Mirrors the children handler for the linked-processes tab grid: it syncs the
                // other two grids and takes its selection as _selectedItems.
                if (_dataCollection != null &&
                    ConnectedProcessesTabUserControl.DataGridProcesses.SelectedItem != null)
                {
                    SelectProcessInDataGrid(_dataCollection, _owner, DataGridProcesses, null);
                    SelectProcessInDataGrid(_dataCollection, _owner, ConnectedProcessesUserControl.DataGridProcesses, null);

                    var process = (Process)ConnectedProcessesTabUserControl.DataGridProcesses.SelectedItem;
                    SetDataGridSelectionChangedProperties(process);

                    _selectedItems = ConnectedProcessesTabUserControl.DataGridProcesses.SelectedItems;
                }
                else
                {
                    ResetExpander();
                }

                CommandManager.InvalidateRequerySuggested();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Executes when the CommandExpandAllGroups_Executed command is called to expand all the groups
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The event data</param>
        private void ExpandAllGroups_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Takes the first StackPanel found depth-first inside the grid and treats each of
                // its children as a GroupItem; any other layout makes a cast or null access throw,
                // and the exception is logged.
                StackPanel stackPanel = (StackPanel)GetDescendantByType(DataGridProcesses, typeof(StackPanel));
                foreach (var child in stackPanel.Children)
                {
                    var expander = (Expander)GetDescendantByType((GroupItem)child, typeof(Expander));
                    expander.IsExpanded = true;
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Executes when the CommandCollapseAllGroups_Executed command is called to collapse all the groups.
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The event data</param>
        private void CollapseAllGroups_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same traversal as expanding, but sets every group expander to collapsed.
                StackPanel stackPanel = (StackPanel)GetDescendantByType(DataGridProcesses, typeof(StackPanel));
                foreach (var child in stackPanel.Children)
                {
                    var expander = (Expander)GetDescendantByType((GroupItem)child, typeof(Expander));
                    expander.IsExpanded = false;
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Gets a descendant visual of specified type from a visual
        /// </summary>
        /// <param name="element">The visual element.</param>
        /// <param name="type">The type to find.</param>
        /// <returns>The descendant visual of specified type</returns>
        public static Visual GetDescendantByType(Visual element, Type type)
        {
            // Searches depth-first in pre-order and returns the first visual whose exact runtime
            // type equals the given type, or null if none is found; subclasses of the type do not
            // match.
            if (element == null)
            {
                return null;
            }

            if (element.GetType() == type)
            {
                return element;
            }

            Visual foundElement = null;
            // Applying the template first makes templated children exist in the visual tree before
            // they are counted.
            if (element is FrameworkElement)
            {
                (element as FrameworkElement).ApplyTemplate();
            }

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                Visual visual = VisualTreeHelper.GetChild(element, i) as Visual;
                foundElement = GetDescendantByType(visual, type);
                if (foundElement != null)
                {
                    // Stops at the first match found, so sibling subtrees after it are not
                    // searched.
                    break;
                }
            }

            return foundElement;
        }

        private void DataGridProcesses_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // F5 to F8 each run a different short print or export command; other keys pass
                // through, and e.Handled is not set, so the key event continues routing.
                if (e.Key == Key.F5)
                {
                    CommandExportPrintRapportShort.Execute(null, null);
                }
                else if (e.Key == Key.F6)
                {
                    CommandExportPrintPackingListShort.Execute(null, null);
                }
                else if (e.Key == Key.F7)
                {
                    CommandExportPrintNonGroupedPackingListShort.Execute(null, null);
                }
                else if (e.Key == Key.F8)
                {
                    CommandExportPrintProcessShort.Execute(null, null);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
