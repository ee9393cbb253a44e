/*
 * Adds positions to a process from the quick-add row and runs availability, overbooking and
 * reservation checks on the positions list. Pressing Return turns the pending article summary into
 * positions through ProcessController.CreatePositions, adjusts their day factors, adds the
 * reference-article children, inserts them and then either validates or refreshes the grid before
 * clearing the quick-add inputs. The validation, reservation and unreservation entry points show a
 * blocking splash screen and save through the owning handler's apply command. The quick-add
 * handlers share _summaryToAdd and _selectedSummarySuggestionItem, and many handlers write their
 * checkbox and expander states into _dataCollection.Configuration. ValidatePositionsWithSave saves
 * before it validates.
 */
namespace CyraRex.Resources {
    using IxriNo.DataWarehouse;
    using IxriNo.DataWarehouse.Controller;
    using IxriNo.DataWarehouse.Models;
    using IxriNo.DataWarehouse.Models.Enum;
    using IxriNo.DataWarehouse.Models.Storable;
    using IxriNo.DataWarehouse.Models.Storable.Generator;
    using IxriNo.Visuals;
    using IxriNo.Visuals.Commands;
    using IxriNo.Visuals.Controller;
    using IxriNo.Visuals.Resources;
    using CyraRex.Handler;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Effects;

    /// <summary>
    /// Interaction logic for ProcessHandlerPositionsTabUserControl.xaml
    /// </summary>
    public partial class ProcessHandlerPositionsTabUserControl : UserControl, INotifyPropertyChanged, ICommandPostProcessor {
        //---Events---------------------------------------------------------------
        private void QuickAdd_KeyUp(object sender, KeyEventArgs e) {
            try {
                // Only Return with a pending summary does anything; any other key, or Return with
                // no summary chosen, leaves the control unchanged.
                if (e.Key == Key.Return && _summaryToAdd != null) {
                    // The quantity typed into the counter becomes the summary's ChargedAmount, so
                    // CreatePositions sees it; it is set back to 0 once the positions are added.
                    decimal newChargedAmount = (decimal)NumCounterQuickAdd.FloatValue;
                    _summaryToAdd.ChargedAmount = newChargedAmount;

                    // The control's working days are used unless exactly one subgroup is selected
                    // and that subgroup has working days of its own. For example, with two
                    // subgroups selected the control's WorkingDays are kept.
                    List<WorkingDay> workingDays = WorkingDays;
                    if (SelectedSubGroups != null && SelectedSubGroups.Count == 1) {
                        PositionSubGroup subGroup = SelectedSubGroups.First();
                        if (subGroup.WorkingDays.Count > 0) {
                            workingDays = subGroup.WorkingDays;
                        }
                    }

                    // The single pending summary is passed as a one-element list. The rental scale
                    // is looked up from the process person's rental scale hashcode, which is null
                    // when there is no person.
                    List<Position> newPositions = ProcessController.CreatePositions(
                        _dataCollection,
                        CurrentProcessType,
                        workingDays, CurrentDayFactorType, CurrentOverwrittenDayFactor, CurrentTax, CurrentPriceGroup, CurrentPricePresentation, CurrentDate, CurrentCustomer, CurrentProcess.Client, CurrentCurrency, CurrencyExchangeFactor, CurrentCustomer?.Discounts, new List<ArticleSummary> { _summaryToAdd },
                        GetPlannedInstallationDate, CurrentCostCenter, CurrentCounterCostCenter, CurrentSourceWarehouse, SelectedSubGroups.FirstOrDefault(), CurrentDefaultDiscountForFlatRates, CurrentBillingType, false, false, _dataCollection.GetRentalScale(_process.Person?.RentalScaleHashcode));

                    // Captured before the service replacement below; later it only serves as a
                    // non-null check for choosing an instance automatically.
                    var newPos = newPositions.FirstOrDefault();
                    if (CurrentProcessType == ProcessType.ServiceProcess) {
                        // For service processes the created list is replaced by what
                        // ServicePositionsToAdd returns.
                        newPositions = ServicePositionsToAdd(newPositions);
                    }

                    foreach (Position pos in newPositions) {
                        if (pos != null) {
                            // Charter and purchase positions show the popup text of their supply,
                            // and every other type shows the popup of its article summary. Null
                            // positions are skipped here.
                            if (CurrentProcessType == ProcessType.CharterProcess || CurrentProcessType == ProcessType.PurchaseProcess) {
                                if (pos.Supply != null && !string.IsNullOrEmpty(pos.Supply.Popup)) {
                                    PopupControls.OkDialogue(_owner, _dataCollection.Configuration, pos.Supply.Popup, _dataCollection.Configuration.TranslationCollection.GetTranslation("PopupHeaderNotification"));
                                }
                            } else if (pos.ArticleSummary != null && !string.IsNullOrEmpty(pos.ArticleSummary.Popup)) {
                                PopupControls.OkDialogue(_owner, _dataCollection.Configuration, pos.ArticleSummary.Popup, _dataCollection.Configuration.TranslationCollection.GetTranslation("PopupHeaderNotification"));
                            }
                        }
                    }

                    var toAdd = new List<Position>();
                    var toAddReferencingChild = new List<Position>();
                    foreach (Position posToAdd in newPositions) {
                        // Positions whose article is Selling or Consumable keep their day factor.
                        // Any other position, including one with no summary, is moved to an
                        // override when its factor differs from the quick day factor counter,
                        // unless KeepDayFactor is set.
                        if (posToAdd.ArticleSummary == null || !posToAdd.ArticleSummary.ArticleType.In(ArticleType.Selling, ArticleType.Consumable)) {
                            if (posToAdd.DayFactor != NumCounterQuickDayFactor.Value && !posToAdd.KeepDayFactor) {
                                // Example: DayFactor 2.5 and a counter of 3 give
                                // DayFactorOverrideValue 3, type OverrideDayFactor, and a
                                // purchasing price day factor of 3.
                                posToAdd.DayFactorOverrideValue = NumCounterQuickDayFactor.Value;
                                posToAdd.DayFactorType = PositionDayFactorType.OverrideDayFactor;
                                posToAdd.PurchasingPriceDayFactor = posToAdd.DayFactorOverrideValue;
                            }
                        }

                        toAdd.Add(posToAdd);

                        // Each position is followed at once by its reference-article children, and
                        // positions meant for the end are collected separately. For A with child
                        // a1 and end position e1, followed by B, the order becomes A, a1, B, e1.
                        AugmentPositionsToAddByReferenceArticles(out List<Position> childPositionsToAddToCurentPosition, out List<Position> positionsToAddAtEnd, posToAdd);
                        toAdd.AddRange(childPositionsToAddToCurentPosition);
                        toAddReferencingChild.AddRange(positionsToAddAtEnd);
                    }
                    toAdd.AddRange(toAddReferencingChild);

                    // Passed by ref, so the call may replace the list that gets inserted and
                    // selected below.
                    HandleOptionalContainerChildPositions(ref toAdd);

                    InsertNewPositions(toAdd);

                    // Subscribers receive the whole _positions collection, not only the positions
                    // just added.
                    PositionsChanged?.Invoke(this, _positions);

                    // Only highlighted suggestion values holding an ArticleInstance are
                    // considered, grouped by instance. An instance is chosen only when exactly one
                    // distinct instance remains; two highlighted values for the same instance
                    // still count as one, while two different instances leave nothing chosen.
                    if (_dataCollection.Configuration.ProcessHandlerPositionsTabUserControlAutoChooseInstance && _selectedSummarySuggestionItem != null && newPos != null) {
                        var delegateInstances = _selectedSummarySuggestionItem?.ValidSuggestions.SelectMany(s => s.Values).Where(v => v.HighlightValue).OfType<PopUpSuggestionValue<ArticleInstance>>().ToList();
                        var instanceGroups = delegateInstances?.GroupBy(v => v.Content);
                        if (instanceGroups != null && instanceGroups.Count() == 1) {
                            var artInst = instanceGroups.First().Key;
                            if (artInst != null) {
                                // The instance's article number is fed into the barcode handler
                                // with a count of 1, as if it had been scanned.
                                InstanceChooseUserControl.HandleBarcodeInputPieces(null, artInst.ArticleNumber, 1);
                            }
                        }
                    }

                    // With automatic validation and an owner, the process is saved and validated,
                    // and validation refreshes the grid itself; otherwise only the grid is
                    // refreshed.
                    if (_dataCollection.Configuration.AutomateProcessValidation && _owner != null) {
                        ValidatePositionsWithSave();
                    } else {
                        RefreshDataGridPositions();
                    }

                    // The selection is replaced by the hashcodes of every inserted position,
                    // children and end positions included.
                    if (CheckBoxAutoSelectLastInsertedPosition.IsChecked != null && CheckBoxAutoSelectLastInsertedPosition.IsChecked.Value) {
                        _selectedItems.Clear();
                        _selectedItems.AddRange(toAdd.Select(p => p.Hashcode));
                        SetSelectedItems();
                    }

                    ComboBoxLanguage.SelectedItem = TranslationController.CurrentUILanguage;
                    // The quick-add state is reset so the next Return does nothing until a new
                    // summary is chosen, and the counter returns to 1.
                    _summaryToAdd.ChargedAmount = 0;
                    _summaryToAdd = null;
                    _selectedSummarySuggestionItem = null;
                    TextBoxQuickAdd.Text = string.Empty;
                    NumCounterQuickAdd.NumValue = 1;

                    // The day factor counter goes back to the default for the process, discarding
                    // any value typed for the previous add.
                    UpdateDefaultQuickAddDayFactor();

                    TextBoxQuickAdd.Focus();
                }
            } catch (Exception ex) {
                // Errors are logged and swallowed. The reset steps after the failing one do not
                // run, so the quick-add inputs keep their content.
                ex.Log();
            }
        }

        private void ComboBoxFilterType_Checked(object sender, SelectionChangedEventArgs e) {
            try {
                // Changing the filter type rebuilds the suggestion list for the current process
                // type.
                RefreshSummarySuggestions(_dataCollection, CurrentProcessType);
            } catch (Exception ex) {
                ex.Log();
            }
        }

        //---Menus---------------------------------------------------------------
        public void ValidatePositions(bool refreshDataGrid = true) {
            try {
                // The splash screen blocks the UI for the whole run and is stopped in finally,
                // even when a step throws.
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Blocking);
                // Must run before the checkbox is read: when no precalculated availabilities
                // exist, it unchecks the box, so useCachedValues becomes false.
                SetCheckBoxUseCachedAvailabilityValuesToolTipAndEnabledValue();
                var useCachedValues = CheckBoxUseCachedAvailabilityValues.IsChecked.GetValueOrDefault();
                // Availabilities are checked against DataCollection.CurrentInstance, while the
                // other checks use _dataCollection. A missing process gives a null revision base
                // name and revision 0.
                ValidationController.ValidateTemporaryWarehouseAvailabilities(DataCollection.CurrentInstance, CurrentProcessVariation, CurrentProcessType, _positions, true, useCachedValues);
                ValidationController.ValidateSummaryOverbooking(_dataCollection, CurrentProcessVariation, CurrentProcess, _positions, CurrentProcess?.RevisionBaseName, CurrentProcess?.Revision ?? 0);
                ValidationController.CalculateSummaryReservationsForPositions(_dataCollection, CurrentProcess, _positions, CurrentProcessVariation);
                // The availability columns are rebuilt after the availabilities are calculated, so
                // they show the new results.
                CreateTemporaryWarehouseAvailabilityColumns();
                if (refreshDataGrid) {
                    // The current search text is passed along, so the refreshed grid keeps its
                    // filter.
                    RefreshDataGridPositions(TextBoxPositionsSearch.Text);
                }
            } catch (Exception ex) {
                ex.Log();
            } finally {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        private void SetCheckBoxUseCachedAvailabilityValuesToolTipAndEnabledValue() {
            // The tooltip is built from the translated text plus the date of the last availability
            // calculation.
            CheckBoxUseCachedAvailabilityValues.ToolTip = "";
            var toolTip = new StringBuilder();
            toolTip.AppendLine(_controlTranslator.TranslateCode("InfoPrecalculatedAvailabilities"));
            toolTip.Append(_controlTranslator.TranslateCode("FormAvailabilitiesCalculatedLast"));
            toolTip.Append(_controlTranslator.TranslateCode(" "));
            var lastCalculated =
                IxriNo.DataWarehouse.Controller.TemporaryWarehouseAvailabilityController
                    .GetDateLastAvailabilitiesCalculated();
            // With no calculation date, the tooltip shows "-", and the checkbox and the
            // configuration flag are both forced off. With a date, the box is enabled but its
            // checked state is left as it is.
            if (!lastCalculated.HasValue) {
                toolTip.Append("-");
                CheckBoxUseCachedAvailabilityValues.IsChecked = false;
                CheckBoxUseCachedAvailabilityValues.IsEnabled = false;
                this._dataCollection.Configuration
                    .UseCachedAvailabilityValues = false;
            } else {
                // The date is formatted with the configured date format.
                toolTip.Append(lastCalculated.Value.ToString(_dataCollection.Configuration.DateFormat.DateFormat));
                CheckBoxUseCachedAvailabilityValues.IsEnabled = true;
            }
            CheckBoxUseCachedAvailabilityValues.ToolTip = toolTip.ToString();
        }

        /// <summary>
        /// Reserviert die Positionen im System.
        /// </summary>
        public void ReservePositions(bool skipDisposedQuantityReset) {
            try {
                // Nothing happens unless CanReserve allows it.
                if (CanReserve()) {
                    // Unless skipped, every disposed quantity is first reset to 0 and saved, so
                    // the disposition below starts from zero; the disposable quantities are then
                    // set and saved again.
                    if (!skipDisposedQuantityReset) {
                        SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Blocking);
                        Positions.ForEach(p => p.DisposedQuantity = 0);
                        SaveProcess();
                    }

                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Blocking);
                    DispositionController.SetDisposableQuantityForPositions(_dataCollection, Positions);
                    SaveProcess();
                }
            } catch (Exception ex) {
                ex.Log();
            } finally {
                // The splash screen is stopped even if reservation or saving throws.
                SplashScreenFactory.StopSplashScreen(true);
            }
        }

        public void UnReservePositions() {
            try {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Blocking);
                // Unreserving only zeroes each position's disposed quantity and saves the process.
                Positions.ForEach(p => p.DisposedQuantity = 0);
                SaveProcess();
            } catch (Exception ex) {
                ex.Log();
            } finally {
                SplashScreenFactory.StopSplashScreen(true);
            }
        }

        /// <summary>
        /// Speichert den Vorgang und prüft im Anschluss die Positionen
        /// </summary>
        public void ValidatePositionsWithSave() {
            // Without a process nothing is saved or validated.
            if (CurrentProcess != null) {
                SaveProcess();
                ValidatePositions();
            }
        }


        /// <summary>
        /// Saving goes through the owner's apply command, and the result is the owner's Saved flag.
        /// It is false when there is no process or when the owner is neither ProcessHandler nor
        /// PlanningProcessHandler.
        /// </summary>
        public bool SaveProcess() {
            bool ret = false;
            if (CurrentProcess != null) {
                ProcessHandler ph = _owner as ProcessHandler;
                if (ph != null) {
                    ph.CommandApply_Executed(null, null);
                    ret = ph.Saved;
                } else {
                    PlanningProcessHandler pph = _owner as PlanningProcessHandler;
                    if (pph != null) {
                        pph.CommandApply_Executed(null, null);
                        ret = pph.Saved;
                    }
                }
            }
            return ret;
        }

        private void NumCounterQuickAdd_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) {
            try {
                NumCounterQuickAdd.TextBoxValue.SelectAll();
                // Decimal input is allowed only when the pending summary permits decimal
                // quantities; with no summary the counter takes whole numbers.
                if (_summaryToAdd != null) {
                    NumCounterQuickAdd.EnableFloat = _summaryToAdd.CanUseDecimalQuantities();
                } else {
                    NumCounterQuickAdd.EnableFloat = false;
                }

            } catch (Exception ex) {
                ex.Log();
            }
        }

        private void TextBoxQuickAdd_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) {
            try {
                TextBoxQuickAdd.SelectAll();
            } catch (Exception ex) {
                ex.Log();
            }
        }

        private void NumCounterDayFactor_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) {
            try {
                NumCounterQuickDayFactor.TextBox.SelectAll();
            } catch (Exception ex) {
                ex.Log();
            }
        }

        public void UpdateDefaultQuickAddDayFactor() {

            // Only rental, installation and manufacturing processes use a computed day factor;
            // every other type gets 1.000.
            var processTypesWithDayFactor = new ProcessType[] { ProcessType.RentalProcess, ProcessType.InstallationProcess, ProcessType.ManufacturingProcess };
            if (CurrentProcessType.In(processTypesWithDayFactor)) {
                // Override uses the process's overwritten factor and Ignore uses 1. Otherwise the
                // factor is computed from the working days, using the person's rental scale or, if
                // there is none, the default rental scales.
                if (CurrentDayFactorType == PositionDayFactorType.OverrideDayFactor) {
                    NumCounterQuickDayFactor.Value = CurrentOverwrittenDayFactor;
                } else if (CurrentDayFactorType == PositionDayFactorType.IgnoreDayFactor) {
                    NumCounterQuickDayFactor.Value = 1.000m;
                } else if (_process?.Person?.RentalScale != null) {
                    NumCounterQuickDayFactor.Value = IxriNo.DataWarehouse.Models.Storable.RentalScale.CalculateFactor(_process.Person.RentalScale, WorkingDays);
                } else {
                    NumCounterQuickDayFactor.Value = IxriNo.DataWarehouse.Models.Storable.RentalScale.CalculateFactor(IxriNo.DataWarehouse.Models.Storable.RentalScale.GetDefaultRentalScales(_dataCollection), WorkingDays);
                }
            } else {
                NumCounterQuickDayFactor.Value = 1.000m;
            }
            // The counter is enabled whatever branch ran.
            NumCounterQuickDayFactor.IsEnabled = true;
        }
        #region WorkingWeek_EVENTS
        private void ExpanderInfos_Collapsed(object sender, RoutedEventArgs e) {
            // The expander state is stored in the configuration, in both directions.
            _dataCollection.Configuration.ExpanderPositionLineItemsInfosIsExpanded = false;
        }

        private void ExpanderInfos_Expanded(object sender, RoutedEventArgs e) {
            _dataCollection.Configuration.ExpanderPositionLineItemsInfosIsExpanded = true;
        }

        private void PositionSubGroupItemUserControl_OnWorkingDaysChanged(object sender, List<WorkingDay> e) {
            try {
                RefreshDataGridPositions();
                PositionsChanged?.Invoke(this, _positions);
                if (OpenCollisionTab != null) {
                    // && binds tighter than ||, so this is (confirmation setting and a
                    // confirmation) or (offer setting and an offer). The collision tab opens only
                    // for the three day-factor process types, and only when the popup returns
                    // true.
                    if (_dataCollection.IxriNoSettings.AutomateCalculateCollisionsConfirmation && CurrentProcessVariation == ProcessVariation.Confirmation || _dataCollection.IxriNoSettings.AutomateCalculateCollisionsOffer && CurrentProcessVariation == ProcessVariation.Offer) {
                        if (CurrentProcessType == ProcessType.RentalProcess || CurrentProcessType == ProcessType.InstallationProcess || CurrentProcessType == ProcessType.ManufacturingProcess) {
                            if (PopupControls.OpenCollisionTab(_owner, _dataCollection)) {
                                OpenCollisionTab(null, null);
                            }
                        }
                    }
                }
            } catch (Exception ex) {
                ex.Log();
            }
        }
        #endregion

        /// <summary>
        /// Set by HideUIForPlanning.
        /// </summary>
        public bool IsPlanningUI { get; set; }

        /// <summary>
        /// The editing buttons, display checkboxes and borders are made Hidden, not Collapsed, so
        /// they keep their layout space.
        /// </summary>
        public void HideUIForPlanning() {
            IsPlanningUI = true;

            ButtonPositionsAddText.Visibility = Visibility.Hidden;
            ButtonPositionsAddConfigurablePosition.Visibility = Visibility.Hidden;
            ButtonPositionsAddArticle.Visibility = Visibility.Hidden;
            ButtonPositionsDiscount.Visibility = Visibility.Hidden;
            ButtonPositionsDiscountToPrice.Visibility = Visibility.Hidden;
            ButtonPositionsEditWorkingDays.Visibility = Visibility.Hidden;
            ButtonPositionsSubtotal.Visibility = Visibility.Hidden;
            ButtonPositionsWrap.Visibility = Visibility.Hidden;
            ButtonProcessDiscount.Visibility = Visibility.Hidden;
            CheckBoxPositionsShowArticleNumber.Visibility = Visibility.Hidden;
            CheckBoxPositionsShowDayFactor.Visibility = Visibility.Hidden;
            CheckBoxPositionsShowInfo.Visibility = Visibility.Hidden;
            CheckBoxPositionsShowInfo2.Visibility = Visibility.Hidden;
            CheckBoxPositionsShowInfo3.Visibility = Visibility.Hidden;
            CheckBoxPositionsShowPerformancePeriod.Visibility = Visibility.Hidden;
            CheckBoxPositionsShowProjectNumber.Visibility = Visibility.Hidden;
            CheckBoxPositionsShowSerials.Visibility = Visibility.Hidden;
            CheckBoxCharge.Visibility = Visibility.Hidden;
            CheckBoxHidePrices.Visibility = Visibility.Hidden;
            CheckBoxHideOnPacklist.Visibility = Visibility.Hidden;
            CheckBoxIgnoreForDispo.Visibility = Visibility.Hidden;
            CheckBoxIgnoreForDelivery.Visibility = Visibility.Hidden;
            CheckBoxOptionalPosition.Visibility = Visibility.Hidden;

            VerticalBorder1.Visibility = Visibility.Hidden;
            VerticalBorder2.Visibility = Visibility.Hidden;
            VerticalBorder3.Visibility = Visibility.Hidden;
            VerticalBorder4.Visibility = Visibility.Hidden;
            VerticalBorder5.Visibility = Visibility.Hidden;

            DimensionsGrid.Visibility = Visibility.Hidden;
            GridProcessPrice.Visibility = Visibility.Hidden;

            // In planning mode the filter box lists every PositionFilter value, and the filter
            // selection saved for the planning UI is restored when one is stored.
            var filters = StaticTranslatableEnumCollection<PositionFilter>.GetObjects(null);

            MultiComboBoxPositionsFilter.ItemsSource = filters;
            if (_dataCollection.Configuration.SelectedPositionsFilterForPlanningUI != null) {
                MultiComboBoxPositionsFilter.SelectedItems = PositionFilter.GetObjects(_dataCollection.Configuration.SelectedPositionsFilterForPlanningUI);
            }
        }

        private void PositionsTabUserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) {
            // The grid refreshes only the first time the control becomes visible;
            // _isVisibleChanged is true only for the length of that refresh.
            if ((bool)e.NewValue && !_seen) {
                _seen = true;
                _isVisibleChanged = true;
                this.RefreshDataGridPositions();
                _isVisibleChanged = false;
            }
        }
        private void CheckBoxFilterShowMainArticleOnly_Checked(object sender, RoutedEventArgs e) {
            try {
                if (_dataCollection != null) {
                    // The main-article-only choice is stored in the configuration, and the
                    // suggestions are rebuilt to match it.
                    _dataCollection.Configuration.MainArticleOnly = CheckBoxFilterShowMainArticleOnly.IsChecked.Value;
                    RefreshSummarySuggestions(_dataCollection, CurrentProcessType);
                }
            } catch (Exception ex) {
                ex.Log(CurrentProcess);
            }
        }

        private void CheckBoxUseCachedAvailabilityValues_CheckedChanged(object sender, RoutedEventArgs e) {
            try {
                if (_dataCollection != null) {
                    // The checkbox value is written straight into the configuration, where
                    // SetCheckBoxUseCachedAvailabilityValuesToolTipAndEnabledValue can force it
                    // back to false.
                    _dataCollection.Configuration.UseCachedAvailabilityValues = CheckBoxUseCachedAvailabilityValues.IsChecked.Value;
                }
            } catch (Exception ex) {
                ex.Log(CurrentProcess);
            }
        }

        private void RefreshCheckBoxFilterShowMainArticleOnly() {
            try {
                // Pushes the stored configuration value into the checkbox, then rebuilds the
                // suggestions.
                CheckBoxFilterShowMainArticleOnly.IsChecked = _dataCollection.Configuration.MainArticleOnly;
                RefreshSummarySuggestions(_dataCollection, CurrentProcessType);
            } catch (Exception ex) {
                ex.Log(CurrentProcess);
            }
        }

        private void CheckBoxAutoSelectLastInsertedPosition_Checked(object sender, RoutedEventArgs e) {
            try {
                // Each of these handlers only stores the checkbox state in the configuration,
                // which the quick-add handler reads after an insert.
                _dataCollection.Configuration.ProcessHandlerPositionsTabUserControlAutoSelectLastInsertedPosition = true;
            } catch (Exception ex) {
                ex.Log(CurrentProcess);
            }
        }

        private void CheckBoxAutoSelectLastInsertedPosition_Unchecked(object sender, RoutedEventArgs e) {
            try {
                _dataCollection.Configuration.ProcessHandlerPositionsTabUserControlAutoSelectLastInsertedPosition = false;
            } catch (Exception ex) {
                ex.Log(CurrentProcess);
            }
        }

        private void CheckBoxAutoChooseInstance_Checked(object sender, RoutedEventArgs e) {
            try {
                _dataCollection.Configuration.ProcessHandlerPositionsTabUserControlAutoChooseInstance = true;
            } catch (Exception ex) {
                ex.Log(CurrentProcess);
            }
        }
    }
}
