/*
 * A window relays value changes raised by its tab user controls to the other tabs, so that the
 * positions, review, payment plan, event and time table tabs all work with the same working days,
 * day factor settings, cost centers, source warehouse, production type and flat-rate discount.
 * Most handlers compare the sender with the target control so that a tab is not sent back the
 * value it just raised. Handlers that open dialogs, write to the process or toggle form controls
 * first check _isInitialized, so loading the form fills the tabs without prompts. Every handler
 * catches and logs its own exceptions, so a failing tab update never propagates to the caller.
 */
namespace CyraRex.Handler
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using IxriNo.DataWarehouse;
    using IxriNo.DataWarehouse.Controller;
    using IxriNo.DataWarehouse.Models;
    using IxriNo.DataWarehouse.Models.Enum;
    using IxriNo.DataWarehouse.Models.Storable;
    using IxriNo.Visuals.Commands;
    using IxriNo.Visuals.Controller;
    using IxriNo.Visuals.Models;

    /// <summary>
    /// Interaction logic for ProcessHandler.
    /// </summary>
    public partial class ProcessHandler : Window, IStorableHandler<Process>, ICommandPostProcessor
    {
        #region // event methods

        /// <summary>
        /// The on working days changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="workingDays">
        /// The working days.
        /// </param>
        private void OnWorkingDaysChanged(object sender, List<WorkingDay> workingDays)
        {
            try
            {
                // The positions tab is skipped when it raised the change. Otherwise its quick-add
                // default day factor is recalculated and its grid is refreshed, so that displayed
                // positions reflect the new day list.
                if (sender != this.ProcessHandlerPositionsTabUserControl)
                {
                    this.ProcessHandlerPositionsTabUserControl.WorkingDays = workingDays;
                    this.ProcessHandlerPositionsTabUserControl.UpdateDefaultQuickAddDayFactor();
                    this.ProcessHandlerPositionsTabUserControl.RefreshDataGridPositions();
                }

                if (sender != this.ProcessHandlerReviewTabUserControl)
                {
                    this.ProcessHandlerReviewTabUserControl.WorkingDays = workingDays;
                }

                // The null and empty checks keep First and Last from throwing on an empty
                // sequence. The runtime passed to the payment plan is the month difference between
                // the earliest and the latest working day date.
                if (sender != this.ProcessHandlerPaymentPlanTabUserControl && workingDays != null && workingDays.Count > 0)
                {
                    this.ProcessHandlerPaymentPlanTabUserControl
                        .SetRuntime(
                            IxriNo.DataWarehouse.Controller.DateTimeController.MonthDifference(
                                workingDays.OrderBy(w => w.Date).First().Date,
                                workingDays.OrderBy(w => w.Date).Last().Date));
                }

                // While the form is still initializing, no construction or breakdown dates are
                // proposed from the working days.
                if (this._isInitialized)
                {
                    if (this._process.ProcessType == ProcessType.RentalProcess ||
                        this._process.ProcessType == ProcessType.CharterProcess ||
                        this._process.ProcessType == ProcessType.InstallationProcess ||
                        this._process.ProcessType == ProcessType.ManufacturingProcess ||
                        this._process.ProcessType == ProcessType.ServiceProcess)
                    {
                        // The filter keeps days of type Charged as well as Uncharged, so the
                        // proposed times span both kinds of day.
                        var uncharged = workingDays.Where(w => w.WorkingDayType == WorkingDayType.Charged || w.WorkingDayType == WorkingDayType.Uncharged).ToList();
                        // The proposal runs only while _existingWorkingDays is false. This handler
                        // sets that flag after the first non-empty list, and nothing here clears
                        // it again, so later edits here no longer propose dates.
                        if (!this._existingWorkingDays && uncharged != null && uncharged.Count() > 0)
                        {
                            // Dates are proposed only when all four construction and breakdown
                            // values are empty, so any date already entered by the user is never
                            // overwritten.
                            if (!this._process.StartConstruction.HasValue &&
                                !this._process.EndConstruction.HasValue &&
                                !this._process.StartBreakdown.HasValue &&
                                !this._process.EndBreakdown.HasValue)

                            {

                                // The event tab receives the start time and the end time that
                                // WorkingDayController derives from the filtered day list.
                                this.ProcessHandlerEventTabUserControl.ProcessHandlerEventTimesUserControl
                                    .SetConstructionAndDeconstructionDate(
                                        WorkingDayController.GetStartTime(uncharged),
                                        WorkingDayController.GetEndTime(uncharged));
                            }
                        }
                    }
                }

                // The time table tab is updated for every sender, including itself, and before the
                // flag below is set.
                this.ProcessHandlerTimeTableTabUserControl.AugmentWorkingDays(workingDays);

                // Marks that a non-empty working day list has been seen. This disables the date
                // proposal above on later calls.
                if (workingDays != null && workingDays.Count() > 0)
                {
                    this._existingWorkingDays = true;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged together with the current storable, and the method
                // returns normally.
                ex.Log(this.CurrentStorable);
            }
        }

        /// <summary>
        /// Occurs when the overwritten day factor has changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="overwrittenDayFactor">
        /// The overwritten Day Factor.
        /// </param>
        private void OnOverwrittenDayFactorChanged(object sender, decimal overwrittenDayFactor)
        {
            try
            {
                // The positions tab gets the overwritten factor and recalculates its quick-add
                // default even before initialization. Only the question about existing positions
                // waits for _isInitialized.
                this.ProcessHandlerPositionsTabUserControl.CurrentOverwrittenDayFactor = overwrittenDayFactor;
                this.ProcessHandlerPositionsTabUserControl.UpdateDefaultQuickAddDayFactor();

                if (this._isInitialized)
                {
                    // A rental scale on the process's person changes both the question text and
                    // the update applied to each position. The null-conditional chain treats a
                    // missing process or person as having no scale.
                    bool useRentalScale = this._process?.Person?.RentalScale != null;

                    // The prompt appears only when at least one position can have working days,
                    // because only such positions are changed below.
                    if (Positions.Any(p => p.CanHaveWorkingDays))
                    {
                        // No is both the starting value and the dialog default, so closing the
                        // dialog without choosing leaves the positions unchanged.
                        var dialogResult = MessageBoxResult.No;

                        if (useRentalScale)
                        {
                            dialogResult = PopupControls.YesNoDialogue(
                                this,
                                this._dataCollection.Configuration,
                                this._dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionOverridePositionsDayFactorsAndRentalScales"),
                                this._dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineResetFactorOverride"),
                                MessageBoxResult.No);
                        }
                        else
                        {
                            dialogResult = PopupControls.YesNoDialogue(
                                this,
                                this._dataCollection.Configuration,
                                this._dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionOverridePositionsDayFactors"),
                                this._dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineResetFactorOverride"),
                                MessageBoxResult.No);
                        }

                        if (dialogResult == MessageBoxResult.Yes)
                        {
                            // ToList takes a snapshot of the matching positions before the loop
                            // changes them.
                            foreach (var pos in Positions.Where(pos => pos.CanHaveWorkingDays).ToList())
                            {
                                // The day factor type is read from the general tab's combo box.
                                // The as cast yields null when the selected value is not a
                                // PositionDayFactorType.
                                pos.DayFactorType = this.ProcessHandlerGeneralTabUserControl.ProcessWorkingDaysUserControl.ComboBoxDayFactorType.SelectedValue as PositionDayFactorType;
                                pos.DayFactorOverrideValue = overwrittenDayFactor;

                                // With a rental scale, each position takes the person's scale. Its
                                // day factor is then recalculated from that scale and the
                                // position's own working days, in addition to storing the override
                                // value.
                                if (useRentalScale)
                                {
                                    pos.RentalScale = this._process.Person.RentalScale;
                                    pos.DayFactor = RentalScale.CalculateFactor(pos.RentalScale, pos.WorkingDays);
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Unlike most handlers here, this one logs without the current storable.
                ex.Log();
            }
        }

        /// <summary>
        /// Occurs when the <see cref="PositionDayFactorType"/> has changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="dayFactorType">
        /// The selected day factor type.
        /// </param>
        private void OnDayFactorTypeChanged(object sender, PositionDayFactorType dayFactorType)
        {
            try
            {
                // The positions tab stores the new type and recalculates its quick-add default
                // immediately, without any initialization check.
                this.ProcessHandlerPositionsTabUserControl.CurrentDayFactorType = dayFactorType;
                this.ProcessHandlerPositionsTabUserControl.UpdateDefaultQuickAddDayFactor();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// The on cost center changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="costCenter">
        /// The cost center.
        /// </param>
        private void OnCostCenterChanged(object sender, CostCenter costCenter)
        {
            try
            {
                // A null sender or cost center, a change raised by the positions tab itself, or a
                // cost center equal to the tab's current one is ignored entirely.
                if (sender != null && costCenter != null &&
                    sender != this.ProcessHandlerPositionsTabUserControl &&
                    costCenter != this.ProcessHandlerPositionsTabUserControl.CurrentCostCenter)
                {
                    if (this._isInitialized)
                    {
                        // The question is asked only when there are positions that the change
                        // could be applied to.
                        if (this.ProcessHandlerPositionsTabUserControl.CurrentCostCenter != costCenter && this.ProcessHandlerPositionsTabUserControl.Positions != null && this.ProcessHandlerPositionsTabUserControl.Positions.Count > 0)
                        {
                            // The dialog default is None, so only an explicit Yes rewrites the
                            // positions.
                            if (PopupControls.YesNoDialogue(
                                this,
                                this._dataCollection.Configuration,
                                this._dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCaptureChangedCostCenterInPositions"),
                                this._dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCaptureChangedCostCenterInPositionsHeadline"),
                                MessageBoxResult.None) == MessageBoxResult.Yes)
                            {
                                // Positions receive the warehouse-specific variant of the chosen
                                // cost center, resolved against the source warehouse currently
                                // selected on the general tab.
                                var warehouseSpecificCostCenter = CostCenterController.GetWarehouseSpecificCostCenter(this._dataCollection, costCenter, this.ProcessHandlerGeneralTabUserControl.ComboBoxSourceWarehouse.SelectedItem as Warehouse);
                                this.ProcessHandlerPositionsTabUserControl.SetCostCenterForPositions(warehouseSpecificCostCenter);
                            }
                        }
                    }

                    // The tab's current cost center becomes the value that was passed in, whether
                    // or not the user answered Yes and whether or not the form is initialized.
                    this.ProcessHandlerPositionsTabUserControl.CurrentCostCenter = costCenter;
                }
            }
            catch (Exception ex)
            {
                ex.Log(this.CurrentStorable);
            }
        }

        /// <summary>
        /// Occurs when the counter cost center has changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="counterCostCenter">
        /// The selected counter cost center.
        /// </param>
        private void OnCounterCostCenterChanged(object sender, CostCenter counterCostCenter)
        {
            try
            {
                // Mirrors the cost center handler for the counter cost center, with the same
                // filters, question and warehouse-specific resolution.
                if (sender != null && counterCostCenter != null &&
                    sender != this.ProcessHandlerPositionsTabUserControl &&
                    counterCostCenter != this.ProcessHandlerPositionsTabUserControl.CurrentCounterCostCenter)
                {
                    if (this._isInitialized)
                    {
                        if (this.ProcessHandlerPositionsTabUserControl.CurrentCounterCostCenter != counterCostCenter && this.ProcessHandlerPositionsTabUserControl.Positions != null && this.ProcessHandlerPositionsTabUserControl.Positions.Count > 0)
                        {
                            if (PopupControls.YesNoDialogue(
                                this,
                                this._dataCollection.Configuration,
                                this._dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCaptureChangedCounterCostCenterInPositions"),
                                this._dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCaptureChangedCounterCostCenterInPositionsHeadline"),
                                MessageBoxResult.None) == MessageBoxResult.Yes)
                            {
                                var warehouseSpecificCostCenter = CostCenterController.GetWarehouseSpecificCostCenter(
                                    this._dataCollection,
                                    counterCostCenter,
                                    this.ProcessHandlerGeneralTabUserControl.ComboBoxSourceWarehouse.SelectedItem as Warehouse);
                                this.ProcessHandlerPositionsTabUserControl.SetCounterCostCenterForPositions(warehouseSpecificCostCenter);
                            }
                        }
                    }

                    // Stored regardless of the dialog answer, as in the cost center handler.
                    this.ProcessHandlerPositionsTabUserControl.CurrentCounterCostCenter = counterCostCenter;
                }
            }
            catch (Exception ex)
            {
                ex.Log(this.CurrentStorable);
            }
        }

        /// <summary>
        /// Occurs when the selected event production type has changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="productionType">
        /// The selected production type.
        /// </param>
        private void OnEventProductionTypeChanged(object sender, ProductionType productionType)
        {
            try
            {
                // Only the time table tab consumes the production type. It receives it without any
                // sender or initialization check.
                this.ProcessHandlerTimeTableTabUserControl.AugmentProductionType(productionType);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Changes the checkbox upon payment.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// Whether the process is a prepayment.
        /// </param>
        private void OnPaymentChanged(object sender, bool e)
        {
            try
            {
                // The prepayment checkbox follows the payment tab only after initialization, so
                // the value loaded into the form is not overwritten.
                if (this._isInitialized)
                {
                    this.CheckBoxIsPrepayment.IsChecked = e;
                }
            }
            catch (Exception ex)
            {
                ex.Log(this.CurrentStorable);
            }
        }

        /// <summary>
        /// The on override default discount for flat rates property change.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The event.
        /// </param>
        private void OnDefaultDiscountForFlatRatesChanged(object sender, decimal? e)
        {
            try
            {
                // A null value is passed through unchanged to the positions tab.
                this.ProcessHandlerPositionsTabUserControl.CurrentDefaultDiscountForFlatRates = e;
            }
            catch (Exception ex)
            {
                ex.Log(this.CurrentStorable);
            }
        }

        /// <summary>
        /// Occurs when the source warehouse has changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="warehouse">
        /// The selected warehouse.
        /// </param>
        private void OnSourceWarehouseChanged(object sender, Warehouse warehouse)
        {
            try
            {
                // The positions tab learns the new warehouse before the cost center handlers run.
                this.ProcessHandlerPositionsTabUserControl.CurrentSourceWarehouse = warehouse;
                // The selected cost center and counter cost center are re-resolved for the new
                // warehouse and sent through the normal handlers with the same sender. A change
                // raised by the positions tab, or one that resolves to the current value, is
                // therefore ignored there. Otherwise the user may be asked to update the
                // positions.
                this.OnCostCenterChanged(sender, CostCenterController.GetWarehouseSpecificCostCenter(this._dataCollection, this.ProcessHandlerGeneralTabUserControl.ComboBoxCostCenter.SelectedItem as CostCenter, warehouse));
                this.OnCounterCostCenterChanged(sender, CostCenterController.GetWarehouseSpecificCostCenter(this._dataCollection, this.ProcessHandlerGeneralTabUserControl.ComboBoxCounterCostCenter.SelectedItem as CostCenter, warehouse));
            }
            catch (Exception ex)
            {
                ex.Log(this.CurrentStorable);
            }
        }

        /// <summary>
        /// Branches on the checkbox's IsChecked value. When it is true, the lock is recorded with
        /// the current user and their hashcode. When it is false, the lock is released and both
        /// owner fields are cleared. Either way, the owner label is refreshed. Nothing happens
        /// before initialization.
        /// </summary>
        private void CheckBoxExportLocked_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this._isInitialized)
                {
                    // A null IsChecked, as in an indeterminate three-state box, matches neither
                    // branch and leaves the process unchanged.
                    if (this._process != null && this.CheckBoxExportLocked.IsChecked == true)
                    {
                        // The cast cannot fail here because the condition has already shown
                        // IsChecked to be true.
                        this._process.ExportLocked = (bool)this.CheckBoxExportLocked.IsChecked;
                        this._process.ExportLockedByHashcode = this._dataCollection.CurrentUser.Hashcode;
                        this._process.ExportLockedBy = this._dataCollection.CurrentUser;
                    }

                    if (this._process != null && this.CheckBoxExportLocked.IsChecked == false)
                    {
                        this._process.ExportLocked = (bool)this.CheckBoxExportLocked.IsChecked;
                        this._process.ExportLockedByHashcode = null;
                        this._process.ExportLockedBy = null;
                    }

                    if (this.CheckBoxExportLocked.IsChecked == true)
                    {
                        // The label shows the translated prefix followed by the lock owner's name.
                        // If there is no process or owner, only the prefix and a trailing space
                        // are shown.
                        LabelExportLockedBy.Content = string.Format("{0} {1}", this._dataCollection.Configuration.TranslationCollection.GetTranslation("FormExportLockedBy"), this._process != null && this._process.ExportLockedBy != null ? this._process.ExportLockedBy.LastnameFirstname : string.Empty);
                    }
                    else
                    {
                        // Any state other than checked, including null, clears the label.
                        LabelExportLockedBy.Content = string.Empty;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }
        #endregion
    }
}
