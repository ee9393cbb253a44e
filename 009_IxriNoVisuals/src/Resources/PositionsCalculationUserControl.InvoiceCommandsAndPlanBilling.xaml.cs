/*
 * Handles the command, selection and value-change events of the positions calculation control for
 * billing baskets, plan billing, discounts and invoice generation. Command handlers read the date
 * picker, the factor spinner or the grid selections and pass them to private helpers that update
 * every entry of _currentBillingBasketPositions through PartialRuntimeController and then rerender
 * the basket grid. Selection handlers for processes, subgroups and baskets first update shared
 * fields such as _filteredProcesses and _selectedBillingBasket and then rerender the dependent
 * views in order. The Create helpers add each new basket position to both
 * _currentBillingBasketPositions and _billingBasketPositions. Every event and command handler
 * catches and logs its own exceptions.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using nGantt;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for PositionsCalculationUserControl.xaml
    /// </summary>
    public partial class PositionsCalculationUserControl
    {
        /// <summary>
        /// Moves the selected basket positions one step down within their sibling group, which is
        /// either the top level (flat-rate children excluded) or the ChildBasketPositions of their
        /// common parent.
        /// </summary>
        private void CommandMoveBillingBasketPositionDown_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var selectedBasketPositions = DataGridBasketPositions.SelectedItems.OfType<BillingBasketPosition>().ToList();
                // An empty selection does nothing, not even a rerender.
                if (selectedBasketPositions?.Count > 0)
                {
                    // The parent is taken from the first selected item only, so a selection
                    // spanning several parents is moved within the first item's group.
                    var parentHashcode = selectedBasketPositions.FirstOrDefault().ParentBillingBasketPositionHashcode;
                    if (string.IsNullOrEmpty(parentHashcode))
                    {
                        _currentBillingBasketPositions.Where(bbp => !bbp.IsFlatRateChild).ToList().MoveDown(selectedBasketPositions);
                    }
                    else
                    {
                        // If no position carries the parent hashcode, nothing is moved, but the
                        // grid is still rerendered below.
                        var parentPosition = _currentBillingBasketPositions.FirstOrDefault(bbpos => bbpos.Hashcode == parentHashcode);
                        if (parentPosition != null)
                        {
                            parentPosition.ChildBasketPositions.MoveDown(selectedBasketPositions);
                        }
                    }
                    RerenderGridBasketPositions(); // Required for CenteredPosition and DayFactor change update
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Passes the picker value as it stands, so a cleared picker passes null.
        /// </summary>
        private void CommandPlanBillingSetDate_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                SetPlanBillingEndDate(DatePickerPlanBillingDate.SelectedDate);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandPlanBillingSetDayFactor_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                SetPlanBillingDayFactor(NumericUpDownPlanBillingFactor.Value);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Credit-note mode ignores the date picker and passes only the day factor. Invoice mode
        /// passes the date, the factor and finalInvoicing set to true.
        /// </summary>
        private void CommandPlanBillingMaxValues_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if(_isCreditNoteMode)
                {
                    SetPlanBillingMaxValuesCreditNote(NumericUpDownPlanBillingFactor.Value);
                }
                else
                {
                    SetPlanBillingMaxValuesInvoice(DatePickerPlanBillingDate.SelectedDate, NumericUpDownPlanBillingFactor.Value, true);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Unlike the invoice and credit-note commands, the proforma path neither updates article
        /// delivery status nor rerenders the grids after generating.
        /// </summary>
        private void CommandProformaInvoice_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                GeneratePartialRuntimeProcess(_processes, ProcessVariation.ProformaInvoice, false, true);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                // Runs even when generation throws, so the loading indicator is closed after the
                // exception has been logged.
                SplashScreenFactory.StopSplashScreen();
            }
        }

        private void CommandInvoice_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                GeneratePartialRuntimeProcess(_processes, ProcessVariation.Invoice, false, true);
                // Runs after generation so that the delivery status is worked out against the
                // process list that now includes the generated invoice.
                PartialRuntimeController.AugmentArticleDeliveryStatusHelper(_dataCollection, _processes, _billingPositions, isCreditNoteMode: false);
                RerenderGridBasketPositions(); // Required for CenteredPosition changed
                RerenderDataGridBillingPositions(); // Updates historical necessity of positions
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        private void CommandCreditNote_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                GeneratePartialRuntimeProcess(_processes, ProcessVariation.CreditNote, false, true);
                // Same sequence as the invoice command, except that the credit-note variation is
                // generated and delivery status is evaluated in credit-note mode.
                PartialRuntimeController.AugmentArticleDeliveryStatusHelper(_dataCollection, _processes, _billingPositions, isCreditNoteMode: true);
                RerenderGridBasketPositions(); // Required for CenteredPosition changed
                RerenderDataGridBillingPositions(); // Updates historical necessity of positions
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Opens the target discount dialog for the Position of each selected billing row whose
        /// type is Article, SupplyArticle or Service. Rows without a Position are skipped.
        /// </summary>
        private void CommandSetPositionDiscount_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DataGridBillingPositions.SelectedItems != null && DataGridBillingPositions.SelectedItems.Count > 0)
                {
                    // Cast throws if a selected item is not a BillingPosition. That exception is
                    // caught and logged below, and no dialog opens.
                    var selectedPositions = DataGridBillingPositions.SelectedItems.Cast<BillingPosition>()
                        .ToList()
                        .Where(p => p.Position != null && p.Position.PositionType.In(PositionType.Article, PositionType.SupplyArticle, PositionType.Service))
                        .Select(p => p.Position)
                        .ToList();
                    // If every selected row is filtered out, no dialog is shown.
                    if (selectedPositions != null && selectedPositions.Count > 0)
                    {
                        var handler = new ProcessTargetDiscountHandler(_dataCollection, selectedPositions, CurrentDate, CurrentPerson, false)
                        {
                            Owner = _owner
                        };
                        handler.ShowDialog();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Sets the second discount on the selected Article and SupplyArticle rows; Service rows,
        /// which the first discount command accepts, are excluded here.
        /// </summary>
        private void CommandSetPositionDiscount2_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DataGridBillingPositions.SelectedItems != null && DataGridBillingPositions.SelectedItems.Count > 0)
                {
                    var selectedPositions = DataGridBillingPositions.SelectedItems.Cast<BillingPosition>().Where(p => p.Position != null && p.Position.PositionType.In(PositionType.Article, PositionType.SupplyArticle)).ToList();
                    // ToList never yields null, so an empty filtered list reaches the Any check
                    // below and ends the command there.
                    if (selectedPositions != null)
                    {
                        // The dialog is shown only if at least one selected row allows a second
                        // discount.
                        var discount2EnabledFound = selectedPositions.Any(bp => bp.IsDiscount2Enabled);
                        if (discount2EnabledFound)
                        {
                            // Starts at 0 and is read and written by the dialog through the getter
                            // and setter lambdas; 0 and 100 are passed to the handler as its lower
                            // and upper bounds.
                            decimal discount2 = 0;
                            var handler = new SimpleNumberHandler(_dataCollection.GetTranslation("ProcessDiscountHandler"), _dataCollection.GetTranslation("FormDiscount2"),
                            () => discount2, (d) => discount2 = d,
                            null, 0m, 100m, null)
                            {
                                Owner = _owner
                            };
                            handler.ShowDialog();
                            // A cancelled dialog leaves every position unchanged.
                            if (handler.Saved)
                            {
                                foreach (var selectedPosition in selectedPositions)
                                {
                                    // Only rows that allow a second discount receive the value.
                                    // With three rows selected, two of them enabled and 5 entered,
                                    // those two get Discount2 = 5 and the third keeps its old
                                    // value.
                                    if (selectedPosition.IsDiscount2Enabled)
                                    {
                                        selectedPosition.Position.Discount2 = discount2;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void TreeViewSubGroups_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Rerenders the billing grid, which is redrawn whenever the subgroup selection
                // changes.
                RerenderDataGridBillingPositions();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void TreeViewProcesses_OnProcessesChanged(object sender, IEnumerable<Process> e)
        {
            try
            {
                // The filter is refreshed first so that the subgroup tree and then the billing
                // grid are rebuilt from the updated process set.
                RefreshFilteredProcesses();
                RerenderTreeViewSubGroups();
                RerenderDataGridBillingPositions();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Replaces the filtered process set with exactly the processes now selected in the tree.
        /// Clearing first keeps earlier selections from lingering.
        /// </summary>
        public void TreeViewProcesses_OnSelectionChanged(object sender, IEnumerable<Process> e)
        {
            try
            {
                _filteredProcesses.Clear();
                _filteredProcesses.AddRange(e);
                // The subgroup tree is rebuilt before the billing grid, matching the order used
                // when the process list changes.
                RerenderTreeViewSubGroups();
                RerenderDataGridBillingPositions();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void DataGridBillingBaskets_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Becomes null when nothing is selected or the selected item is not a
                // BillingBasket, and the basket grid is then rerendered with that null basket.
                _selectedBillingBasket = DataGridBillingBaskets.SelectedItem as BillingBasket;
                RerenderGridBasketPositions();
                // Notifies any subscriber of the invoice preview with a null sender and null
                // arguments.
                RefreshInvoicePreview?.Invoke(null, null);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void DataGridBillingBasketPositions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Load value into cell textbox as soon as it gets focus
                var selectedBillingBasket = DataGridBasketPositions.SelectedItems.OfType<BillingBasketPosition>().FirstOrDefault();
                if (selectedBillingBasket != null)
                {
                    // CurrentColumn is null when no column is current, which leaves the cell null
                    // and skips focusing.
                    var cell = DataGridBasketPositions.CurrentColumn?.GetCellContent(selectedBillingBasket);
                    if (cell != null)
                    {
                        var textbox = cell.FindChild<TextBox>();
                        // A disabled textbox is left unfocused, so read-only cells are not
                        // entered.
                        if (textbox != null && textbox.IsEnabled)
                        {
                            textbox.Focus();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CheckBoxShowFlatRateChildPositions_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Rerenders the basket grid whenever the show-flat-rate-children checkbox is
                // checked.
                RerenderGridBasketPositions();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ComboBoxBillingType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // A selection that is not a BillingType is ignored entirely.
                if (ComboBoxBillingType.SelectedItem is BillingType billingType)
                {
                    _processBillingType = billingType;
                    // The daily flat rate box is editable only for FlatRate, and only when the
                    // control is not read-only. Free and every other type disable it.
                    if (billingType == BillingType.FlatRate)
                    {
                        NumericTextBoxDailyFlatRate.IsEnabled = !_isReadOnly;
                    }
                    else if (billingType == BillingType.Free)
                    {
                        NumericTextBoxDailyFlatRate.IsEnabled = false;
                    }
                    else
                    {
                        NumericTextBoxDailyFlatRate.IsEnabled = false;
                    }

                    // The new type is copied onto every billing position before listeners are
                    // notified, so handlers of ProcessBillingTypeChanged see positions that
                    // already carry it.
                    foreach (var position in _billingPositions)
                    {
                        position.ProcessBillingType = billingType;
                    }

                    ProcessBillingTypeChanged?.Invoke(this, billingType);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void NumericUpDownProcessDiscount_ValueChanged(object sender, decimal e)
        {
            try
            {
                // Value changes that arrive before _isAugmented is set are dropped: the field is
                // not stored and no event is raised.
                if (_isAugmented)
                {
                    _processDiscount = e;
                    ProcessDiscountChanged?.Invoke(this, e);
                    // The per-position flat rates are recalculated from the current daily flat
                    // rate before the summary values are recomputed.
                    CalculatePositionFlatRateBasedOnProcessFlatRate(_processDailyFlatRate, _positions);
                    CalculateSummaryValues();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void NumericUpDownProcessDailyFlatRate_ValueChanged(object sender, RoutedEventArgs<decimal> e)
        {
            try
            {
                // Once augmented, every change is stored and immediately recalculated into the
                // positions and summary.
                if (_isAugmented)
                {
                    _processDailyFlatRate = e.Value;
                    CalculatePositionFlatRateBasedOnProcessFlatRate(_processDailyFlatRate, _positions);
                    CalculateSummaryValues();
                }
                else if (e.Value > 0 && _processDailyFlatRate == 0)
                {
                    _processDailyFlatRate = e.Value;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Creates a Container basket position in the selected basket. Its name is asked for in a
        /// dialog, or defaultName is used when showTextWindow is false.
        /// </summary>
        private BillingBasketPosition CreateFlatRateBillingBasketPosition(string defaultName = null, bool showTextWindow = true, int addAtPosition = int.MaxValue)
        {
            var newBillingBasketPosition = new BillingBasketPosition();
            newBillingBasketPosition.BillingBasket = _selectedBillingBasket;
            newBillingBasketPosition.BillingBasketPositionType = BillingBasketPositionType.Container;
            newBillingBasketPosition.Name = defaultName;
            if (showTextWindow)
            {
                var handler = new IxriNo.Visuals.Handler.SimpleTextHandler(_dataCollection.GetTranslation("WindowFlatRateNameTitle"), _dataCollection.GetTranslation("FormName"),
                    () => newBillingBasketPosition.Name,
                    (str) => newBillingBasketPosition.Name = str,
                    null)
                {
                    Owner = _owner
                };
                handler.ShowDialog();
                // The dialog writes the name straight onto the new object, but a cancelled dialog
                // discards the object, adds it to neither list and returns null.
                if (handler.Saved)
                {
                    _currentBillingBasketPositions.AddAtPosition(newBillingBasketPosition, addAtPosition);
                    _billingBasketPositions.Add(newBillingBasketPosition);
                }
                else
                {
                    newBillingBasketPosition = null;
                }
            }
            else
            {
                // Without the dialog the position is added at once, with defaultName as its name,
                // which may be null.
                _currentBillingBasketPositions.AddAtPosition(newBillingBasketPosition, addAtPosition);
                _billingBasketPositions.Add(newBillingBasketPosition);
            }
            return newBillingBasketPosition;
        }

        /// <summary>
        /// Returns the existing non-deleted basket position that links the selected basket to this
        /// billing position, and creates one only when none exists. This keeps a billing position
        /// from being added to the same basket twice.
        /// </summary>
        private BillingBasketPosition CreateBillingBasketPosition(BillingPosition billingPosition, int addAtPosition = int.MaxValue)
        {
            BillingBasketPosition newBillingBasketPosition = null;
            // Returns null when no basket is selected or no billing position is given.
            if (_selectedBillingBasket != null && billingPosition != null)
            {
                newBillingBasketPosition = _currentBillingBasketPositions.FirstOrDefault(b => b.BillingBasket == _selectedBillingBasket && billingPosition == b.BillingPosition && !b.IsDeleted);
                if (newBillingBasketPosition == null)
                {
                    newBillingBasketPosition = new BillingBasketPosition();
                    newBillingBasketPosition.IsLoaded = true;
                    newBillingBasketPosition.BillingBasket = _selectedBillingBasket;
                    newBillingBasketPosition.BillingPosition = billingPosition;
                    newBillingBasketPosition.Position = billingPosition.Position;
                    // Marked as loaded, linked to both the billing position and its Position, and
                    // typed Order.
                    newBillingBasketPosition.BillingBasketPositionType = BillingBasketPositionType.Order;
                    _currentBillingBasketPositions.AddAtPosition(newBillingBasketPosition, addAtPosition);
                    _billingBasketPositions.Add(newBillingBasketPosition);
                }
            }
            return newBillingBasketPosition;
        }

        /// <summary>
        /// Same flow as the flat-rate creator, but typed Text and titled for a text entry; a
        /// cancelled dialog again returns null and adds nothing.
        /// </summary>
        private BillingBasketPosition CreateTextBillingBasketPosition(string text = null, bool showTextWindow = true, int addAtPosition = int.MaxValue)
        {
            var newBillingBasketPosition = new BillingBasketPosition();
            newBillingBasketPosition.BillingBasket = _selectedBillingBasket;
            newBillingBasketPosition.BillingBasketPositionType = BillingBasketPositionType.Text;
            newBillingBasketPosition.Name = text;
            if (showTextWindow)
            {
                var handler = new IxriNo.Visuals.Handler.SimpleTextHandler(_dataCollection.GetTranslation("WindowTextNameTitle"), _dataCollection.GetTranslation("FormName"),
                    () => newBillingBasketPosition.Name,
                    (str) => newBillingBasketPosition.Name = str,
                null)
                {
                    Owner = _owner
                };
                handler.ShowDialog();
                if (handler.Saved)
                {
                    _currentBillingBasketPositions.AddAtPosition(newBillingBasketPosition, addAtPosition);
                    _billingBasketPositions.Add(newBillingBasketPosition);
                }
                else
                {
                    newBillingBasketPosition = null;
                }
            }
            else
            {
                _currentBillingBasketPositions.AddAtPosition(newBillingBasketPosition, addAtPosition);
                _billingBasketPositions.Add(newBillingBasketPosition);
            }
            return newBillingBasketPosition;
        }

        /// <summary>
        /// Works out the Order for a new basket position: one past the highest Order among the
        /// selected rows, else one past the highest Order in _billingBasketPositions, else 0.
        /// Selected rows with Orders 2 and 5 give 6.
        /// </summary>
        private int GetBillingBasketPositionAddAtPosition()
        {
            var couunt = DataGridBasketPositions.SelectedItems.OfType<IOrderable>().Count();
            if (couunt > 0)
            {
                // Only selected items that implement IOrderable count, so other selected objects
                // are ignored.
                return DataGridBasketPositions.SelectedItems.OfType<IOrderable>().Max(o => o.Order) + 1;
            }

            if (_billingBasketPositions.Count > 0)
            {
                return _billingBasketPositions.Max(o => o.Order) + 1;
            }

            return 0;
        }

        /// <summary>
        /// Applies an end date and a day factor to every current basket position, then lets the
        /// flat-rate containers take their values from their children. There is no catch here, so
        /// exceptions reach the calling command after the finally block has run.
        /// </summary>
        private void SetPlanBillingMaxValuesInvoice(DateTime? planBillingDate, decimal? dayFactor, bool finalInvoicing)
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                // Set for the duration of the bulk update and cleared in finally, so it is reset
                // even if a step throws.
                PreventColumnChangeEvent = true;

                foreach (var billingBasketPosition in _currentBillingBasketPositions)
                {
                    PartialRuntimeController.SetBillingBasketPositionBillingEndDate(billingBasketPosition, planBillingDate, finalInvoicing);
                    PartialRuntimeController.SetBillingBasketPositionBillingDayFactor(billingBasketPosition, dayFactor, finalInvoicing);
                }
                // Runs after the loop so the containers read the end dates and factors already set
                // on their children; setDayFactor is true in this path.
                PartialRuntimeController.SetBillingBasketPositionFlatratesBillingEndDate(_currentBillingBasketPositions, setDayFactor: true);
                RerenderGridBasketPositions();
            }
            finally
            {
                PreventColumnChangeEvent = false;
                SplashScreenFactory.StopSplashScreen(false);
            }
        }

        /// <summary>
        /// Credit-note variant: resets each position's start date through the controller without a
        /// date argument and applies the factor with finalInvoicing true. The date picker is not
        /// used.
        /// </summary>
        private void SetPlanBillingMaxValuesCreditNote(decimal? dayFactor)
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                PreventColumnChangeEvent = true;

                foreach (var billingBasketPosition in _currentBillingBasketPositions)
                {
                    PartialRuntimeController.SetBillingBasketPositionBillingStartDate(billingBasketPosition);
                    PartialRuntimeController.SetBillingBasketPositionBillingDayFactor(billingBasketPosition, dayFactor, finalInvoicing: true);
                }
                // As in the invoice path, containers are derived from their children only after
                // every position has been updated.
                PartialRuntimeController.SetBillingBasketPositionFlatratesBillingEndDate(_currentBillingBasketPositions, setDayFactor: true);
                RerenderGridBasketPositions();
            }
            finally
            {
                PreventColumnChangeEvent = false;
                SplashScreenFactory.StopSplashScreen(false);
            }
        }

        /// <summary>
        /// Sets only the plan end date. The day factor is passed as null with finalInvoicing false.
        /// </summary>
        private void SetPlanBillingEndDate(DateTime? dateTime)
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                PreventColumnChangeEvent = true;

                foreach (var billingBasketPosition in _currentBillingBasketPositions)
                {
                    PartialRuntimeController.SetBillingBasketPositionBillingEndDate(billingBasketPosition, dateTime, false);
                    PartialRuntimeController.SetBillingBasketPositionBillingDayFactor(billingBasketPosition, dayFactor: null, finalInvoicing: false);
                }
                // setDayFactor is false here, unlike the max-value paths, because this sets a plan
                // date rather than a final billing end.
                PartialRuntimeController.SetBillingBasketPositionFlatratesBillingEndDate(_currentBillingBasketPositions, setDayFactor: false);
                RerenderGridBasketPositions();
            }
            finally
            {
                PreventColumnChangeEvent = false;
                SplashScreenFactory.StopSplashScreen(false);
            }
        }

        /// <summary>
        /// Applies the factor to every current position, then sets each container's DayFactor to
        /// the highest factor among its children.
        /// </summary>
        private void SetPlanBillingDayFactor(decimal? dayFactor)
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                PreventColumnChangeEvent = true;

                foreach (var billingBasketPosition in _currentBillingBasketPositions)
                {
                    PartialRuntimeController.SetBillingBasketPositionBillingDayFactor(billingBasketPosition, dayFactor, finalInvoicing: false);
                }
                // The container list is snapshotted with ToList before its items are changed.
                // Children with factors 0.5 and 1.0 give their container 1.0.
                foreach (var flatRateBillingPosition in _currentBillingBasketPositions.Where(bbp => bbp.BillingBasketPositionType == BillingBasketPositionType.Container).ToList())
                {
                    flatRateBillingPosition.DayFactor = flatRateBillingPosition.ChildBasketPositions.Select(bbp => bbp.DayFactor).Max();               
                }
                RerenderGridBasketPositions();
            }
            finally
            {
                PreventColumnChangeEvent = false;
                SplashScreenFactory.StopSplashScreen(false);
            }
        }

        /// <summary>
        /// Writes the billing type selected in the combo box onto the given process and returns
        /// true without checking anything else. A null process throws.
        /// </summary>
        public bool Save(Process process)
        {
            process.BillingType = _processBillingType;
            return true;
        }
    }
}
