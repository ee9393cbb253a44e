/*
 * Computes price figures for the positions of one or more processes and refreshes the grids and
 * trees of a WPF user control. CalculatePositionFlatRateBasedOnProcessFlatRate splits a
 * process-wide daily flat rate across the flat-rate positions, and CalculateSummaryValues gathers
 * daily and total figures through static Process helpers and writes them into numeric controls.
 * The render methods share the fields _processes, _filteredProcesses, _positions and
 * _billingPositions. RefreshFilteredProcesses copies the tree selection into _filteredProcesses,
 * which RerenderTreeViewSubGroups and RerenderDataGridBillingPositions then read, so calling it
 * first makes them follow the current selection.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Generic;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for PositionsCalculationUserControl.xaml
    /// </summary>
    public partial class PositionsCalculationUserControl : UserControl
    {
        /// <summary>
        /// Does nothing unless the billing type combo box is visible and set to FlatRate. It works
        /// only on positions that are flat-rate, charged effectively and not optional, and weights
        /// each by SinglePrice * ChargedAmount * DynamicAmount. Example: a rate of 100 and three
        /// equal weights give each a share of 1/3, and Math.Round(33.33, 0) makes each 33.
        /// </summary>
        private void CalculatePositionFlatRateBasedOnProcessFlatRate(decimal processFlatRate, IEnumerable<Position> positions)
        {
            if (ComboBoxBillingType.IsVisible == false)
                return;

            if (ComboBoxBillingType.SelectedItem is BillingType billingType && billingType == BillingType.FlatRate)
            {
                var flatRatePositions = positions.Where(pos => pos.BillingType == BillingType.FlatRate && pos.IsChargedEffective && pos.OptionalPosition == false).ToList();

                // When all weights add up to zero, each position gets an equal share instead, and
                // dividing by a zero sum is avoided. After this point sum matters only on the
                // weighted path.
                var divisionFallBack = false;
                var sum = flatRatePositions.Sum(pos => pos.SinglePrice * pos.ChargedAmount * pos.DynamicAmount);

                if (sum == decimal.Zero)
                {
                    sum = flatRatePositions.Count;
                    divisionFallBack = true;
                }

                foreach (var pos in flatRatePositions)
                {
                    // The loop body runs only when the list is not empty, so Count is never zero
                    // here.
                    var percentage = decimal.One / flatRatePositions.Count;

                    if (!divisionFallBack)
                        percentage = (pos.SinglePrice * pos.ChargedAmount * pos.DynamicAmount) / sum;

                    // Math.Round on a decimal with zero digits rounds midpoints to the even
                    // number, so 2.5 becomes 2 and 3.5 becomes 4.
                    pos.DailyFlatRate = Math.Round(processFlatRate * percentage, 0);
                    // Both discounts are cleared on every position that receives a share of the
                    // flat rate.
                    pos.Discount = decimal.Zero;
                    pos.Discount2 = decimal.Zero;
                }

                var subtotalNetFirstDayNotDiscounted = Process.CalculateSubtotalNetFirstDayNotDiscounted(flatRatePositions);

                // Only a position with a positive rate can take the rounding remainder. If every
                // rate is zero, no correction is made.
                var lastValidPosition = flatRatePositions.LastOrDefault(p => p.DailyFlatRate > decimal.Zero);

                // If the subtotal Process computes from the new rates differs from the requested
                // rate, the difference goes onto the last valid position. Example: a subtotal of
                // 99 against 100 adds 1, so that position goes from 33 to 34.
                if (subtotalNetFirstDayNotDiscounted != processFlatRate && lastValidPosition != null)
                {
                    var difference = processFlatRate - subtotalNetFirstDayNotDiscounted;

                    lastValidPosition.DailyFlatRate += difference;
                }
            }
        }

        /// <summary>
        /// Runs only when _positions is set and _isAugmented is true. Otherwise every summary
        /// control keeps its current value. The figures are computed from a copied list.
        /// </summary>
        public void CalculateSummaryValues()
        {
            if (_positions != null && _isAugmented)
            {
                var positions = _positions.ToList();

                // If this is a billing, use the amount of days from the billing of positions if the position has no partial runtime
                if (_isBilling && DataGridBasketPositions.ItemsSource != null)
                {
                    // In billing mode, the summary uses adjusted copies instead of the original
                    // positions. Entries without a BillingPosition are skipped. Positions that
                    // cannot have working days and are fully billed are left out of the summary.
                    var modifiedPositionsList = new List<Position>();

                    foreach (var bbPosition in _currentBillingBasketPositions)
                    {
                        var position = bbPosition.Position;

                        if (bbPosition.BillingPosition == null)
                            continue;

                        // If the position can have working days or is not fully billed - the calculation is like in the billing report
                        if (position.CanHaveWorkingDays || !bbPosition.BillingPosition.IsFullyBilled)
                        {
                            var modifiedPosition = new Position();
                            // The partial-runtime change is applied to a clone, so the position
                            // held by the basket entry stays as it is.
                            GenericCloneController.Clone(position, modifiedPosition);
                            var workingDaysInBillingPeriod = new List<WorkingDay>();
                            
                            // Keeps working days whose date part falls between FirstBillableDay
                            // and BillingEnd, both ends included.
                            workingDaysInBillingPeriod = position.WorkingDays.Where(wd => wd.Date.Date >= bbPosition.BillingPosition.FirstBillableDay && wd.Date.Date <= bbPosition.BillingEnd).ToList();

                            PartialRuntimeController.ModifyPositionForPartialRuntime(modifiedPosition,
                                                                                     bbPosition,
                                                                                     bbPosition.BillingPosition.AmountAlreadyBilledWorkingDays,
                                                                                     workingDaysInBillingPeriod);
                            
                            modifiedPositionsList.Add(modifiedPosition);
                        }
                    }
                    positions = modifiedPositionsList;
                }

                var billingTypeStatsSalesFlatRateNet = Process.CalculateSubtotalByBillingTypeFirstDay(positions, BillingType.FlatRate);
                var billingTypeStatsSalesNormalNet = Process.CalculateSubtotalByBillingTypeFirstDay(positions, BillingType.Normal);
                var billingTypeStatsSalesWithDiscountNetFirstDay = Process.CalculateSubtotalNetFirstDayDiscounted(positions);

                // _processDiscount is a percent. Example: a net of 200 with a discount of 10 gives
                // 200 * 0.1 = 20 off and a net of 180. The tax is computed separately by Process
                // and then added to give the gross.
                var billingTypeStatsSalesWithDiscountTotalDiscount = billingTypeStatsSalesWithDiscountNetFirstDay * (_processDiscount / new decimal(100));
                var billingTypeStatsSalesWithDiscountNet = billingTypeStatsSalesWithDiscountNetFirstDay - billingTypeStatsSalesWithDiscountTotalDiscount;
                var billingTypeStatsSalesWithDiscountTax = Process.CalculateSubtotalTaxValueFirstDay(positions, _processDiscount);
                var billingTypeStatsSalesWithDiscountGross = billingTypeStatsSalesWithDiscountNet + billingTypeStatsSalesWithDiscountTax;

                // List prices count only positions with ConsiderInTotalCalculation and leave
                // DynamicAmount out, unlike the flat-rate weights.
                var billingTypeStatsSalesWithoutRabattTotalOriginal = positions.Where(p => p.ConsiderInTotalCalculation).Sum(pos => pos.SinglePrice * pos.ChargedAmount);
                var billingTypeStatsSalesWithoutRabattTotalModified = positions.Where(p => p.ConsiderInTotalCalculation).Sum(pos => pos.SinglePriceDiscounted * pos.ChargedAmount);

                NumericUpDownSummaryDailyRateFlatRateNetNotDiscounted.Value = billingTypeStatsSalesFlatRateNet;
                NumericUpDownSummaryDailyRateNormalNetNotDiscounted.Value = billingTypeStatsSalesNormalNet;
                NumericUpDownSummaryDailyRateProcessDiscount.Value = _processDiscount;
                NumericUpDownSummaryDailyRateProcessDiscountValue.Value = billingTypeStatsSalesWithDiscountTotalDiscount;
                NumericUpDownSummaryDailyRateNetDiscounted.Value = billingTypeStatsSalesWithDiscountNet;
                NumericUpDownSummaryDailyRateTaxValue.Value = billingTypeStatsSalesWithDiscountTax;
                NumericUpDownSummaryDailyRateGross.Value = billingTypeStatsSalesWithDiscountGross;
                NumericUpDownSummaryDailyListPrice.Value = billingTypeStatsSalesWithoutRabattTotalOriginal;
                NumericUpDownSummaryDailyListPriceDiscounted.Value = billingTypeStatsSalesWithoutRabattTotalModified;

                var billingTypeStatsSalesTotalFlatRateNet = Process.CalculateSubtotalByBillingType(positions, BillingType.FlatRate);
                var billingTypeStatsSalesTotalNormalNet = Process.CalculateSubtotalByBillingType(positions, BillingType.Normal);
                var subtotal = Process.CalculateSubtotalDiscounted(positions);
                var subtotaldiscounted = Process.CalculateSubtotalDiscounted(positions, _processDiscount);

                // This is the amount the process discount takes off: the discounted subtotal
                // without the process discount minus the one with it. It is shown in the process
                // discount value control.
                var subtotalNet = subtotal - subtotaldiscounted;

                var taxValue = Process.CalculateTaxValue(positions, _processDiscount);
                var totalvalue = Process.CalculateTotalValue(positions, _processDiscount);

                // Each position is priced again as Normal billing with a factor of one, and only
                // the fourth out value is summed as the list price.
                var spotPrice = positions.Sum(pos =>
                {
                    Position.CalculatePrice(pos.SinglePrice, pos.DailyFlatRate, BillingType.Normal, decimal.One, pos.ChargedAmount, pos.DynamicAmount,
                                            pos.Discount, pos.Discount2, pos.RentalScale, pos.WorkingDays, pos.DayFactorType, pos.DayFactorOverrideValue,
                                            pos.ConsiderInTotalCalculation, pos.OptionalPosition, pos.Tax, pos.PricePresentation,
                                            out _, out _, out _, out var positionSpotPrice, out _, out _, pos.PositionType);
                    return positionSpotPrice;
                });

                // Same call as above, but the fifth out value is summed as the discounted list
                // price.
                var spotPriceDiscounted = positions.Sum(pos =>
                {
                    Position.CalculatePrice(pos.SinglePrice, pos.DailyFlatRate, BillingType.Normal, decimal.One, pos.ChargedAmount, pos.DynamicAmount,
                                            pos.Discount, pos.Discount2, pos.RentalScale, pos.WorkingDays, pos.DayFactorType, pos.DayFactorOverrideValue,
                                            pos.ConsiderInTotalCalculation, pos.OptionalPosition, pos.Tax, pos.PricePresentation,
                                            out _, out _, out _, out _, out var positionSpotPriceDiscounted, out _, pos.PositionType);
                    return positionSpotPriceDiscounted;
                });

                NumericUpDownSummaryTotalProcessFlatRateNetNotDiscounted.Value = billingTypeStatsSalesTotalFlatRateNet;
                NumericUpDownSummaryTotalProcessNormalNetNotDiscounted.Value = billingTypeStatsSalesTotalNormalNet;
                NumericUpDownSummaryTotalProcessDiscount.Value = _processDiscount;
                NumericUpDownSummaryTotalProcessDiscountValue.Value = subtotalNet;
                NumericUpDownSummaryTotalProcessNetDiscounted.Value = subtotaldiscounted;

                // Average throws on an empty sequence. With no positions, the two discount
                // controls keep their previous values.
                if (positions.Count > 0)
                {
                    NumericUpDownSummaryTotalDiscount1.Value = positions.Average(pos => pos.Discount);
                    NumericUpDownSummaryTotalDiscount2.Value = positions.Average(pos => pos.Discount2);
                }

                // The two discount value controls are always set to zero by this method.
                NumericUpDownSummaryTotalDiscount1Value.Value = decimal.Zero;
                NumericUpDownSummaryTotalDiscount2Value.Value = decimal.Zero;
                NumericUpDownSummaryTotalProcessTaxValue.Value = taxValue;
                NumericUpDownSummaryTotalProcessGross.Value = totalvalue;
                NumericUpDownSummaryTotalListPrice.Value = spotPrice;
                NumericUpDownSummaryTotalListPriceDiscounted.Value = spotPriceDiscounted;

                var subtotalNetFirstDayPurchasingPriceCalcMethod = Process.CalculateCalculatedPurchasingPriceFirstDayNormalized(positions);
                var subtotalNetPurchasingPriceCalcMethod = Process.CalculateCalculatedPurchasingPriceNormalized(positions);

                NumericUpDownSummaryDailyPurchasingPrice.Value = subtotalNetFirstDayPurchasingPriceCalcMethod;
                NumericUpDownSummaryTotalPurchasingPrice.Value = subtotalNetPurchasingPriceCalcMethod;
            }
        }

        /// <summary>
        /// Applies only outside billing mode, with exactly one loaded process and no project. It
        /// fills the subgroup tree and the discount from that process.
        /// </summary>
        private void RenderForm()
        {
            // If we have loaded a specified number of processes, then we do not need to take them from the data, because they are already defined
            if (_isBilling == false && _processes.Count == 1 && _processProject == null)
            {
                AugmentPositionSubGroups(_processes.FirstOrDefault().PositionSubGroups);
                AugmentProcessDiscount(_processes.FirstOrDefault().ProcessDiscount);
            }
        }

        private void RefreshFilteredProcesses()
        {
            // Clears the list before refilling it, so the filter matches the tree selection
            // exactly and nothing is duplicated.
            _filteredProcesses.Clear();
            _filteredProcesses.AddRange(TreeViewProcesses.SelectedProcesses);
        }

        /// <summary>
        /// The first filtered process sets the billing type combo box, and for a flat-rate process
        /// also the daily flat rate box. The subgroup tree gets that process's groups only when
        /// exactly one process is selected. Otherwise it gets null.
        /// </summary>
        private void RerenderTreeViewSubGroups()
        {
            if (_filteredProcesses != null && _filteredProcesses.Count > 0)
            {
                var selectedRenderProcess = _filteredProcesses.FirstOrDefault();

                ComboBoxBillingType.SelectedItem = selectedRenderProcess.BillingType;

                if (selectedRenderProcess.BillingType == BillingType.FlatRate)
                {
                    NumericTextBoxDailyFlatRate.Value = Process.CalculateSubtotalByBillingTypeFirstDay(selectedRenderProcess.Positions, BillingType.FlatRate);
                }

                if (_filteredProcesses.Count == 1)
                    AugmentPositionSubGroups(selectedRenderProcess.PositionSubGroups);
                else
                    AugmentPositionSubGroups(null);
            }
        }

        /// <summary>
        /// Falls back to all processes when no filter is active. If the resulting list is null or
        /// empty, every position passes the process filter.
        /// </summary>
        private void RerenderDataGridBillingPositions()
        {
            var renderProcesses = _processes;
            if (_filteredProcesses?.Count > 0)
            {
                renderProcesses = _filteredProcesses;
            }

            var filteredPositions = _positions.Where(pos => renderProcesses == null ||
                                                            renderProcesses.Count == 0 ||
                                                            renderProcesses.Any(p => p.Hashcode == pos.ProcessHashcode)).ToList();

            // A position passes if it belongs to a subgroup selected in the tree, and only the
            // hashcodes are kept for matching billing positions.
            var filteredPositionHashcodes =
                // Only show the ones that are visible in the tree view: Filter them first
                PositionController.GetPositionsBySubGroup(filteredPositions, TreeViewSubGroups.Groups.OfType<PositionSubGroup>().ToList(), TreeViewSubGroups.SelectedGroups.OfType<PositionSubGroup>().ToList())
                // Then select only their hashcode
                .Select(p => p.Hashcode).ToList();

            // Billing positions are matched to the visible positions by hashcode and sorted by
            // process identifier, then by Pos. A missing Position or Process sorts as null.
            var billingPositions = _billingPositions
                // Of those only the ones that are visible
                .Where(b => filteredPositionHashcodes.Contains(b.Position.Hashcode))
                .OrderBy(p => p.Position?.Process?.Identifier)
                .ThenBy(p => p.Position?.Pos).ToList();


            // Setting the source to null first clears the grid before the new list is bound.
            DataGridBillingPositions.ItemsSource = null;
            DataGridBillingPositions.ItemsSource = billingPositions;
        }

        /// <summary>
        /// Rebinds the basket grid to the baskets that are not deleted, sorted by name, and keeps
        /// the earlier selection when that basket is still listed. While rebinding,
        /// _selectedBillingBasket is null, and it stays null if the basket is gone, for example
        /// after deletion. Basket positions are rendered afterwards either way.
        /// </summary>
        public void RenderGridBillingBaskets()
        {
            var backupActiveBillingBasket = _selectedBillingBasket;

            _selectedBillingBasket = null;

            DataGridBillingBaskets.ItemsSource = null;
            DataGridBillingBaskets.ItemsSource = _billingBaskets.Where(b => !b.IsDeleted).OrderBy(b => b.Name);

            // Selection stuff
            if (DataGridBillingBaskets.Items.Contains(backupActiveBillingBasket))
            {
                DataGridBillingBaskets.SelectedItem = backupActiveBillingBasket;
                _selectedBillingBasket = backupActiveBillingBasket;
            }

            RerenderGridBasketPositions();
        }
    }
}
