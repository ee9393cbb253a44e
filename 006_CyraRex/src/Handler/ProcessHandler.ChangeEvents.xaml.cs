/*
 * Keeps the process editing window's tabs and sub-controls in step when one of them reports a
 * change, and draws the release and lock checkboxes. The change handlers cover discount, billing
 * type, positions, currency, price group, tax, price presentation, process type, variation, event
 * name, country and project manager. Most handlers skip the control that raised the event, so a
 * value is not pushed back to its source. When the window is initialized and positions exist, a
 * yes/no dialogue asks whether to apply the new value to those positions. The handlers share
 * _processDiscount, _positions, _currencyExchangeFactor, _isInitialized and _positionsChanging,
 * and each one catches exceptions and passes them to Log.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Events;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using CyraRex.Controller;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaction logic for ProcessHandler.xaml
    /// </summary>
    public partial class ProcessHandler : Window, IStorableHandler<Process>, IStorableHandlerUserControl<Process>, IStorableHandlerUserControl
    {
        /// <summary>
        /// The positions tab reports a new process discount. The value is stored, handed to the
        /// review tab and used to refresh the expenditures. The calculation control gets it last,
        /// so it sees the discount the other controls already use.
        /// </summary>
        private void ProcessHandlerPositionsTabUserControl_ProcessDiscountChanged(object sender, ProcessHandlerProcessDiscountChangedEventArgs e)
        {
            try
            {
                _processDiscount = e.ProcessDiscount;
                ProcessHandlerReviewTabUserControl.ProcessDiscount = _processDiscount;
                // The sender is passed on so the expenditures control is skipped only if it raised
                // this change. The discount matters only while no process is loaded, when turnover
                // is computed from the positions.
                RefreshExpenditures(sender, _processDiscount);

                PositionCalculationUserControl.AugmentProcessDiscount(_processDiscount);
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// This is the reverse path, from the calculation control to the positions tab. Only the
        /// field and that tab change; expenditures and the review tab are not refreshed here. The
        /// exception is logged without the current storable.
        /// </summary>
        private void PositionCalculationUserControl_ProcessDiscountChanged(object sender, decimal e)
        {
            try
            {
                _processDiscount = e;
                ProcessHandlerPositionsTabUserControl.ProcessDiscount = e;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// The billing type always reaches the positions tab, even before initialization. The
        /// question about existing positions is asked only after initialization, for a non-null
        /// type.
        /// </summary>
        private void PositionCalculationUserControl_ProcessBillingTypeChanged(object sender, BillingType billingType)
        {
            try
            {
                ProcessHandlerPositionsTabUserControl.CurrentBillingType = billingType;

                if (_isInitialized && billingType != null)
                {
                    // If Positions is null, the null-conditional gives null, the comparison is
                    // false and no dialogue is shown.
                    if (ProcessHandlerPositionsTabUserControl.Positions?.Count > 0)
                    {
                        if (PopupControls.YesNoDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCaptureChangedBillingType"), _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCaptureChangedBillingTypeHeadline")) == MessageBoxResult.Yes)
                        {
                            // Sub-groups get the new billing type before the positions themselves,
                            // and only when the user answers Yes. On No, existing entries keep
                            // their type while the tab's current type has already changed.
                            ProcessHandlerPositionsTabUserControl.SetBillingTypeForPositionSubGroups(billingType);
                            ProcessHandlerPositionsTabUserControl.SetBillingTypeForPositions(billingType);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Sets the limit-release checkbox's enabled state from CanReleaseLimit and its checked
        /// state from the argument, and fills the "released by" label when checked.
        /// </summary>
        private void RenderReleaseLimitCheckbox(bool isChecked)
        {
            /*
                *Please note *

                if the user has no right to enable limit release they will only see a checked checkbox (if process has already been limit released)
                but with the cursor over the checkbox they will not see a blocking symbol
                the checkbox will also stay checked although thy have the right to uncheck
                this is in order to preserve the process total from changes beyond limit without appropriate rights
            */

            if (!isChecked && _process != null && _process.LimitReleased && _process.TotalPrecalculated <= releasedValue)
            {
                // Leaves the checkbox, its enabled state and its label untouched. For example,
                // with TotalPrecalculated 900 and releasedValue 1000 a request to uncheck is
                // ignored, but at 1100 it goes through. Because RefreshExpenditures always passes
                // false, each refresh clears a shown release only once the total rises above
                // releasedValue.
                return;
            }

            if (CanReleaseLimit)
            {
                CheckBoxLimitReleased.IsEnabled = true;
            }
            else
            {
                CheckBoxLimitReleased.IsEnabled = false;
            }

            // The checked state is set whether or not the user may change it, so a user without
            // the right still sees the current state.
            CheckBoxLimitReleased.IsChecked = isChecked;

            if (isChecked)
            {
                // The translated prefix is always shown; the name is appended only when both the
                // process and its releaser exist, otherwise an empty string follows.
                LabelLimitReleaseBy.Content = $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("FormReleasedBy")} {(_process != null && _process.ReleasedBy != null ? _process.ReleasedBy.Name : string.Empty)}";
            }
            else
            {
                LabelLimitReleaseBy.Content = string.Empty;
            }
        }

        private void RenderPaymentReleasedCheckbox(bool isChecked)
        {
            //was Jira 8-31 price calculation with release payment not possible
            if (_process == null || !_process.IsStored)
            {
                // For a process that is null or not yet stored, this setting forces the box to be
                // checked whatever was passed in. A stored process keeps the passed value.
                if (_dataCollection.IxriNoSettings.IncomingInvoiceAutomaticlyRelease)
                {
                    isChecked = true;
                }
            }
            CheckBoxPaymentReleased.IsChecked = isChecked;

            // Enabling depends only on the permission, not on the checked state, so a user with
            // the right can still clear a box that was checked automatically.
            if (CanReleasePayment)
            {
                CheckBoxPaymentReleased.IsEnabled = true;
            }
            else
            {
                CheckBoxPaymentReleased.IsEnabled = false;
            }

            if (isChecked)
            {
                // The label uses the payment releaser, which is still null for a new process, so
                // an automatically checked box shows the prefix with no name.
                LabelPaymentReleasedBy.Content = $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("FormReleasedBy")} {(_process != null && _process.PaymentReleasedBy != null ? _process.PaymentReleasedBy.Name : string.Empty)}";
            }
            else
            {
                LabelPaymentReleasedBy.Content = string.Empty;
            }
        }

        /// <summary>
        /// Like the other release boxes, but no "released by" label is shown for this flag.
        /// </summary>
        private void RenderReleasedForFAExportCheckbox(bool isChecked)
        {
            if (CanReleaseForFAExport)
            {
                CheckBoxReleasedForFAExport.IsEnabled = true;
            }
            else
            {
                CheckBoxReleasedForFAExport.IsEnabled = false;
            }

            CheckBoxReleasedForFAExport.IsChecked = isChecked;
        }
        /// <summary>
        /// Same pattern as the export release box: permission drives IsEnabled, the argument drives
        /// IsChecked, and there is no label.
        /// </summary>
        private void RenderReleasedForStorageMonitorsCheckbox(bool isChecked)
        {
            if (CanReleaseForForStorageMonitors)
            {
                CheckBoxReleasedForStorageMonitors.IsEnabled = true;
            }
            else
            {
                CheckBoxReleasedForStorageMonitors.IsEnabled = false;
            }

            CheckBoxReleasedForStorageMonitors.IsChecked = isChecked;
        }

        /// <summary>
        /// The confirmation, order, invoice and dispo release boxes below all follow one pattern:
        /// permission sets IsEnabled, the argument sets IsChecked, and a checked box shows the
        /// matching releaser's Name after the translated prefix.
        /// </summary>
        private void RenderReleasedForConfirmationCheckbox(bool isChecked)
        {
            if (CanReleaseForConfirmation)
            {
                CheckBoxReleasedForConfirmation.IsEnabled = true;
            }
            else
            {
                CheckBoxReleasedForConfirmation.IsEnabled = false;
            }

            CheckBoxReleasedForConfirmation.IsChecked = isChecked;

            if (isChecked)
            {
                LabelReleasedForConfirmationBy.Content = $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("FormReleasedBy")} {(_process != null && _process.ReleasedForConfirmationBy != null ? _process.ReleasedForConfirmationBy.Name : string.Empty)}";
            }
            else
            {
                LabelReleasedForConfirmationBy.Content = string.Empty;
            }
        }

        /// <summary>
        /// Release for order, using CanReleaseForOrder and ReleasedForOrderBy.
        /// </summary>
        private void RenderReleasedForOrderCheckbox(bool isChecked)
        {
            if (CanReleaseForOrder)
            {
                CheckBoxReleasedForOrder.IsEnabled = true;
            }
            else
            {
                CheckBoxReleasedForOrder.IsEnabled = false;
            }

            CheckBoxReleasedForOrder.IsChecked = isChecked;

            if (isChecked)
            {
                LabelReleasedForOrderBy.Content = $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("FormReleasedBy")} {(_process != null && _process.ReleasedForOrderBy != null ? _process.ReleasedForOrderBy.Name : string.Empty)}";
            }
            else
            {
                LabelReleasedForOrderBy.Content = string.Empty;
            }
        }

        /// <summary>
        /// Release for invoice, using CanReleaseForInvoice and ReleasedForInvoiceBy.
        /// </summary>
        private void RenderReleasedForInvoiceCheckbox(bool isChecked)
        {
            if (CanReleaseForInvoice)
            {
                CheckBoxReleasedForInvoice.IsEnabled = true;
            }
            else
            {
                CheckBoxReleasedForInvoice.IsEnabled = false;
            }

            CheckBoxReleasedForInvoice.IsChecked = isChecked;

            if (isChecked)
            {
                LabelReleasedForInvoiceBy.Content = $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("FormReleasedBy")} {(_process != null && _process.ReleasedForInvoiceBy != null ? _process.ReleasedForInvoiceBy.Name : string.Empty)}";
            }
            else
            {
                LabelReleasedForInvoiceBy.Content = string.Empty;
            }
        }

        /// <summary>
        /// Release for dispo, using CanReleaseForDispo and ReleasedForDispoBy.
        /// </summary>
        private void RenderReleasedForDispoCheckbox(bool isChecked)
        {
            if (CanReleaseForDispo)
            {
                CheckBoxReleasedForDispo.IsEnabled = true;
            }
            else
            {
                CheckBoxReleasedForDispo.IsEnabled = false;
            }

            CheckBoxReleasedForDispo.IsChecked = isChecked;

            if (isChecked)
            {
                LabelReleasedForDispoBy.Content = $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("FormReleasedBy")} {(_process != null && _process.ReleasedForDispoBy != null ? _process.ReleasedForDispoBy.Name : string.Empty)}";
            }
            else
            {
                LabelReleasedForDispoBy.Content = string.Empty;
            }
        }

        /// <summary>
        /// The export lock is drawn like the release boxes, but its label uses its own translation
        /// key and the locking person's LastnameFirstname instead of Name.
        /// </summary>
        private void RenderExportLockedCheckbox(bool isChecked)
        {
            if (CanSetExportLock)
            {
                CheckBoxExportLocked.IsEnabled = true;
            }
            else
            {
                CheckBoxExportLocked.IsEnabled = false;
            }

            CheckBoxExportLocked.IsChecked = isChecked;

            if (isChecked)
            {
                LabelExportLockedBy.Content = $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("FormExportLockedBy")} {((_process != null && _process.ExportLockedBy != null) ? _process.ExportLockedBy.LastnameFirstname : string.Empty)}";
            }
            else
            {
                LabelExportLockedBy.Content = string.Empty;
            }

            // The export button can only be used while the lock is off. The state just drawn is
            // also kept in _exportLockOldValue.
            ButtonExport.IsEnabled = !isChecked;
            _exportLockOldValue = isChecked;
        }

        public void OnPositionsChanged(object sender, IndexedStorableDictionary<Position> positions)
        {
            try
            {
                // Re-entrancy guard. Setting Positions on a tab can raise this event again. While
                // the flag is set, those nested calls are ignored and only the outer call spreads
                // the collection. The flag is cleared at the end of a pass, also when it fails.
                if (!_positionsChanging)
                {
                    _positionsChanging = true;

                    // The stored collection is what the review tab, expenditures, collision
                    // control, cost center controlling and calculation below all read.
                    _positions = positions;

                    // refresh datagridpositions in positions tab
                    if (sender != ProcessHandlerPositionsTabUserControl)
                    {
                        // Each tab is skipped when it is the sender, since it already holds the
                        // collection. Assigning it again could raise this event once more.
                        ProcessHandlerPositionsTabUserControl.Positions = positions;
                        ProcessHandlerPositionsTabUserControl.RefreshDataGridPositions(null, false);
                    }

                    // refresh datagridworkingdays in general tab
                    if (sender != ProcessHandlerGeneralTabUserControl)
                    {
                        ProcessHandlerGeneralTabUserControl.Positions = positions;
                        // After the general tab gets the positions, its working days grid is
                        // rebuilt from them.
                        ProcessHandlerGeneralTabUserControl.ProcessWorkingDaysUserControl.RefreshDataGridWorkingDays();
                    }

                    // refresh Aggregations
                    if (sender != ProcessHandlerReviewTabUserControl)
                    {
                        // The review tab receives the same collection through the field, which was
                        // just set from the argument.
                        ProcessHandlerReviewTabUserControl.Positions = _positions;
                    }

                    // Expenditures are refreshed on every pass. This also redraws the
                    // limit-release box as unchecked, subject to that method's early return.
                    RefreshExpenditures(sender, _processDiscount);

                    // Once any position exists, net/gross and currency can no longer be changed on
                    // the general tab. This block does not enable them again when the count drops
                    // to zero.
                    if (_positions.Count() > 0)
                    {
                        ProcessHandlerGeneralTabUserControl.ComboBoxNetGross.IsEnabled = false;
                        ProcessHandlerGeneralTabUserControl.ComboBoxCurrency.IsEnabled = false;

                        if (_isInitialized)
                        {
                            // The CrewBrain export box is preset only while it is still
                            // indeterminate, the feature is on and its grid is visible. If any
                            // position has a Crew article it becomes true; otherwise it stays
                            // null. Once true or false, it is no longer changed here.
                            if (CheckBoxCrewBrainExport.IsChecked == null && _dataCollection.IxriNoSettings.CrewBrainActivated && GridCrewBrainExport.Visibility == Visibility.Visible)
                            {
                                CheckBoxCrewBrainExport.IsChecked = (_positions.Any(p => p.ArticleSummary?.ArticleType == ArticleType.Crew)) ? true : null;
                            }
                        }
                    }

                    // refresh disposal position collisions
                    ProcessDisposalCollisionUserControl.CurrentPositions = _positions;

                    // refresh cost center controlling
                    CostCenterControllingUserControl.Positions = _positions;

                    // refresh precalculations
                    if (_isInitialized)
                    {
                        // The calculation is reset first, so positions from an earlier pass are
                        // not counted twice by the augment call. Both calls are skipped until the
                        // window is initialized.
                        PositionCalculationUserControl.ResetPositions();

                        PositionCalculationUserControl.AugmentPositions(_process, _positions, true);
                    }

                    // Clearing the flag here, and again in the catch, lets the next outside change
                    // be handled.
                    _positionsChanging = false;
                }
            }
            catch (Exception ex)
            {
                _positionsChanging = false;
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Selects the given insurance in the general tab's combo box. A null insurance leaves the
        /// current selection as it is.
        /// </summary>
        private void AddInsurance(object sender, Insurance insurance)
        {
            try
            {
                if (insurance != null)
                {
                    ProcessHandlerGeneralTabUserControl.ComboBoxInsurance.SelectedItem = insurance;
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Fills the expenditures control in one of two ways. With a loaded process, the values
        /// come from the process's precalculated properties, together with its hashcode, currency
        /// and expenditures. Without a process, turnover and both cost figures are computed from
        /// _positions and the given discount, and currency and expenditures are not set. The
        /// control is skipped when it raised the change itself.
        /// </summary>
        private void RefreshExpenditures(object sender, decimal processDiscount)
        {
            if (_process != null)
            {
                if (sender != ExpendituresUserControl)
                {
                    ExpendituresUserControl.ProcessHashcode = _process.Hashcode;
                    ExpendituresUserControl.Turnover = _process.SubtotalDiscountedPrecalculated;
                    ExpendituresUserControl.CalculatedCosts = _process.CalculatedTotalPurchasingPriceNormalizedNetPrecalculated;
                    ExpendituresUserControl.Costs = _process.TotalPurchasingPriceNormalizedNetPrecalculated;
                    ExpendituresUserControl.Currency = _process.Currency;
                    ExpendituresUserControl.Expenditures = _process.Expenditures;
                }
            }
            else
            {
                if (sender != ExpendituresUserControl)
                {
                    // Turnover applies the discount to the positions' subtotal. The two cost
                    // figures use only the positions, so the discount does not affect them.
                    decimal turnover = Process.CalculateSubtotalDiscounted(_positions, processDiscount);
                    decimal calculatedCosts = Process.CalculateCalculatedPurchasingPriceNormalized(_positions);
                    decimal costs = Process.CalculatePurchasingPriceNormalized(_positions);

                    ExpendituresUserControl.Turnover = turnover;
                    ExpendituresUserControl.CalculatedCosts = calculatedCosts;
                    ExpendituresUserControl.Costs = costs;
                }
            }

            // Runs in both branches and even when the expenditures control was the sender, so the
            // limit-release box is redrawn after every refresh.
            RenderReleaseLimitCheckbox(false);
        }

        /// <summary>
        /// Passes a changed process on to the review tab and the collision control, skipping
        /// whichever one reported it.
        /// </summary>
        private void OnProcessChanged(object sender, Process process)
        {
            try
            {
                if (sender != ProcessHandlerReviewTabUserControl)
                {
                    ProcessHandlerReviewTabUserControl.Process = process;
                }

                if (sender != ProcessDisposalCollisionUserControl)
                {
                    ProcessDisposalCollisionUserControl.CurrentProcess = process;
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void OnCurrencyChanged(object sender, Currency currency, decimal currencyExchangeFactor)
        {
            try
            {
                // Changes with no sender or no currency, and changes coming from the positions tab
                // itself, are ignored entirely and do not update the stored factor.
                if (sender == null || currency == null || sender == ProcessHandlerPositionsTabUserControl) return;

                // Nothing happens only when both currency and factor match the tab. A currency
                // kept at a new factor, for example 1.10 instead of 1.05, still counts as a
                // change.
                if (currency == ProcessHandlerPositionsTabUserControl.CurrentCurrency && currencyExchangeFactor == ProcessHandlerPositionsTabUserControl.CurrencyExchangeFactor)
                {
                    return;
                }
                if (_isInitialized && ProcessHandlerPositionsTabUserControl.CurrentCurrency != null)
                {
                    if (ProcessHandlerPositionsTabUserControl.CurrentCurrency != currency || ProcessHandlerPositionsTabUserControl.CurrencyExchangeFactor != currencyExchangeFactor)
                    {
                        if (ProcessHandlerPositionsTabUserControl.Positions != null)
                        {
                            if (ProcessHandlerPositionsTabUserControl.Positions.Count > 0)
                            {
                                // The dialogue appears only after initialization, when the tab
                                // already has a currency and holds at least one position.
                                if (PopupControls.YesNoDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCaptureChangedCurrencyInPositions"), _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCaptureChangedCurrencyInPositionsHeadline")) == MessageBoxResult.Yes)
                                {
                                    // Converts the process positions to the new currency and
                                    // factor. A false result means the transfer was blocked, and
                                    // the user is only told so. On success the grid is redrawn
                                    // with the converted prices.
                                    var result = ExchangeRateController.ExchangeRateProcessPositionsExecute(_dataCollection, _process, currency, currencyExchangeFactor);
                                    if (!result)
                                    {
                                        PopupControls.OkDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoExchangeRateTransferPositionBlocked"), _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageNoOrderPreviewsHeadline"));
                                    }
                                    else
                                    {
                                        ProcessHandlerPositionsTabUserControl.RefreshDataGridPositions();
                                    }
                                }
                            }
                        }
                    }
                }
                // These assignments run whatever the answer or result was, so after No or a
                // blocked transfer the tab still shows the new currency while the positions keep
                // their old prices.
                _currencyExchangeFactor = currencyExchangeFactor;
                ProcessHandlerPositionsTabUserControl.CurrentCurrency = currency;
                ProcessHandlerPositionsTabUserControl.CurrencyExchangeFactor = currencyExchangeFactor;
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void OnPriceGroupChanged(object sender, PriceGroup priceGroup)
        {
            try
            {
                // Acts only on a real change from another control, with a non-null price group
                // that differs from the tab's current one.
                if (sender != null && priceGroup != null && sender != ProcessHandlerPositionsTabUserControl && priceGroup != ProcessHandlerPositionsTabUserControl.CurrentPriceGroup)
                {
                    if (_isInitialized && ProcessHandlerPositionsTabUserControl.CurrentPriceGroup != null)
                    {
                        if (ProcessHandlerPositionsTabUserControl.CurrentPriceGroup != priceGroup)
                        {
                            if (ProcessHandlerPositionsTabUserControl.Positions != null)
                            {
                                if (ProcessHandlerPositionsTabUserControl.Positions.Count > 0)
                                {
                                    if (PopupControls.YesNoDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCaptureChangedPriceGroupInPositions"), _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCaptureChangedPriceGroupInPositionsHeadline")) == MessageBoxResult.Yes)
                                    {
                                        // On Yes, every position on the tab gets the new price
                                        // group. On No, existing positions keep theirs.
                                        ProcessHandlerPositionsTabUserControl.SetPriceGroupForPositions(priceGroup);
                                    }
                                }
                            }
                        }
                    }

                    // The tab's current price group is updated after either answer, and the grid
                    // is redrawn so the new group shows.
                    ProcessHandlerPositionsTabUserControl.CurrentPriceGroup = priceGroup;                  
                    ProcessHandlerPositionsTabUserControl.RefreshDataGridPositions(null, true);
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void OnTaxChanged(object sender, Tax tax)
        {
            try
            {
                // Same flow as the price group, but the grid is not redrawn after the tax changes.
                if (sender != null && tax != null && sender != ProcessHandlerPositionsTabUserControl && tax != ProcessHandlerPositionsTabUserControl.CurrentTax)
                {
                    if (_isInitialized && ProcessHandlerPositionsTabUserControl.CurrentTax != null)
                    {
                        if (ProcessHandlerPositionsTabUserControl.CurrentTax != tax)
                        {
                            if (ProcessHandlerPositionsTabUserControl.Positions != null)
                            {
                                if (ProcessHandlerPositionsTabUserControl.Positions.Count > 0)
                                {
                                    if (PopupControls.YesNoDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCaptureChangedTaxInPositions"), _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCaptureChangedTaxInPositionsHeadline")) == MessageBoxResult.Yes)
                                    {
                                        // On Yes the new tax is applied to the existing positions.
                                        // On No, only new entries pick it up through CurrentTax.
                                        ProcessHandlerPositionsTabUserControl.SetTaxForPositions(tax);
                                    }
                                }
                            }
                        }
                    }

                    ProcessHandlerPositionsTabUserControl.CurrentTax = tax;
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }
        private void OnPricePresentationChanged(object sender, PricePresentation pricePresentation)
        {
            try
            {
                // Same guard and question as for tax, applied to how prices are presented.
                if (sender != null && pricePresentation != null && sender != ProcessHandlerPositionsTabUserControl && pricePresentation != ProcessHandlerPositionsTabUserControl.CurrentPricePresentation)
                {
                    if (_isInitialized && ProcessHandlerPositionsTabUserControl.CurrentPricePresentation != null)
                    {
                        if (ProcessHandlerPositionsTabUserControl.CurrentPricePresentation != pricePresentation)
                        {
                            if (ProcessHandlerPositionsTabUserControl.Positions != null)
                            {
                                if (ProcessHandlerPositionsTabUserControl.Positions.Count > 0)
                                {
                                    if (PopupControls.YesNoDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCaptureChangedPricePresentationInPositions"), _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCaptureChangedPricePresentationInPositionsHeadline")) == MessageBoxResult.Yes)
                                    {
                                        ProcessHandlerPositionsTabUserControl.SetPricePresentationForPosition(pricePresentation);
                                    }
                                }
                            }
                        }
                    }

                    // Set after either answer, so the tab's setting changes even when existing
                    // positions were left alone.
                    ProcessHandlerPositionsTabUserControl.CurrentPricePresentation = pricePresentation;
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// The positions tab is updated unless it raised the change. Visibility and the review tab
        /// are updated every time, including for a null type.
        /// </summary>
        private void OnProcessTypeChanged(object sender, ProcessType processType)
        {
            try
            {
                if (sender != ProcessHandlerPositionsTabUserControl)
                {
                    ProcessHandlerPositionsTabUserControl.CurrentProcessType = processType;
                }

                HandleVisibilityForType(processType);

                ProcessHandlerReviewTabUserControl.ProcessType = processType;
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void OnProcessVariationChanged(object sender, ProcessVariation processVariation)
        {
            try
            {
                // The general tab's combo box is updated only when the change came from elsewhere,
                // so the user's own selection is not set again.
                if (sender != ProcessHandlerGeneralTabUserControl)
                {
                    ProcessHandlerGeneralTabUserControl.ProcessVariationComboBox.SelectedItem = processVariation;
                }

                ProcessHandlerPositionsTabUserControl.CurrentProcessVariation = processVariation;
                ProcessHandlerReviewTabUserControl.ProcessVariation = processVariation;

                HandleVisibilityForVariation(processVariation);

                if (_process != null)
                {
                    // For a stored process, the title bar takes the colour of the variation
                    // already on the process, converted from its hex string. An unsaved process
                    // instead gets the new variation assigned.
                    if (_process.IsStored)
                    {
                        if (_process.ProcessVariation.Color != null && !_process.ProcessVariation.Color.IsEmpty)
                        {
                            var brushConverter = new BrushConverter();

                            GridProcessTitleBar.Background = brushConverter.ConvertFromString(_process.ProcessVariation.Color.ToHexString()) as Brush;
                        }
                    }
                    else
                    {
                        _process.ProcessVariation = processVariation;
                    }
                }

                // Required document fields are redrawn for the current process after the variation
                // change; _process may be null here.
                RerenderFormRequiredDocuments(_process, false);

                // With delivery notes allowed without assigned devices, switching a new process to
                // Offer cancels its rental information and empties the window's positions.
                if (_dataCollection.IxriNoSettings.AllowDeliveryNotesWithoutAssigningDevices && _isNew && _process != null && processVariation == ProcessVariation.Offer)
                {
                    DeviceMovementController.CancelRentalInformation(_dataCollection, _process);
                    Positions.Clear();
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void OnEventNameChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (sender != ProcessHandlerGeneralTabUserControl)
                {
                    // The text is read from the TextBox that raised the event, so typing in either
                    // tab copies the name into the other.
                    ProcessHandlerGeneralTabUserControl.TextBoxName.Text = (e.OriginalSource as TextBox).Text;
                }

                if (sender != ProcessHandlerEventTabUserControl)
                {
                    ProcessHandlerEventTabUserControl.TextBoxNameEvent.Text = (e.OriginalSource as TextBox).Text;
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void OnEventCountryChanged(object sender, CountryChangedEventArgs e)
        {
            try
            {
                // The event country goes to the positions and review tabs. A null country is
                // passed on as it is.
                ProcessHandlerPositionsTabUserControl.EventCountry = e.Country;

                ProcessHandlerReviewTabUserControl.EventCountry = e.Country;
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void OnProjectManagerChanged(object sender, Person e)
        {
            try
            {
                // The person is handed to the expenditures control as the new commission partner
                // only after initialization and only when the setting makes the project manager
                // the commission partner. Changes made while loading are ignored.
                if (_isInitialized)
                {
                    if (_dataCollection.IxriNoSettings.ProjectManagerAsCommissionPartner)
                    {
                        ExpendituresUserControl.KickbackPartnerChange(e);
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
