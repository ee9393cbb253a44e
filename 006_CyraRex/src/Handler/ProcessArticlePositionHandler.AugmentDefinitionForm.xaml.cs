/*
 * Partial code of the position-editing window. It copies a stored Position into the form controls
 * and the window's private fields, and locks or hides controls according to user rights, global
 * settings and process type. It also shows the article's price-group price, lets the user edit
 * working days in a child dialog, and clears the article-related inputs. The working-day list,
 * rental scale, day factor type and override value, and charged amount are shared fields.
 * AugmentDefinitionForm, RefreshDataGridWorkingDays and ShowArticlePrice read these fields, so the
 * fields must be filled before those methods recalculate the factor or price.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.Visuals.Controller;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using System.Windows;
using IxriNo.Visuals.Properties;
using IxriNo.Core.Models;

using CyraRex.Models;
using Array = System.Array;

using Size = System.Windows.Size;
using Point = System.Windows.Point;
using Position = IxriNo.DataWarehouse.Models.Storable.Position;
using Application = System.Windows.Application;
using ToolTip = System.Windows.Controls.ToolTip;
using System.Collections;
using System.Dynamic;
using System.Windows.Controls;

namespace CyraRex.Handler {
    /// <summary>
    /// Interaktionslogik für ProcessArticlePositionHandler.xaml
    /// </summary>
    public partial class ProcessArticlePositionHandler : Window, INotificationWindow, IResizableWindow {
        #region GUI INTERACTIONS FOR WORKINGDAYS
        /// <summary>
        /// Calculates the time span string for the performance period.
        /// </summary>
        private void CalculatePerformancePeriodFromWorkingDays() {
            // A null or empty list leaves the text box untouched, so an already entered period is
            // kept. Only days flagged as event days go into the span string.
            if (_workingDays != null && _workingDays.Count > 0) {
                var eventDays = _workingDays.Where(wd => wd.IsEventDay).ToList();
                PerformancePeriodTextBox.Text = WorkingDay.GetWorkingDaysTimeSpanString(eventDays, false);
            }
        }


        #endregion GUI INTERACTIONS FOR WORKINGDAYS

        #region METHODS FOR PARTICULAR FEATURES

        /// <summary>
        /// Handles the visibility of prices.
        /// </summary>
        private void HandlePricesVisibility() {
            // Lacking PROCESS/READ_PRICES collapses the whole price grid. Nothing here makes it
            // visible again, so with the right the grid keeps its XAML visibility.
            if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES")) {
                GridPrices.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Handles single price accessibility.
        /// </summary>
        private void HandleSinglePriceAccessibility() {
            // Without this right every price input below is disabled, not only the single price.
            // That includes billing type, flat rates, target margin and the normalized purchasing
            // price.
            if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDITPOSITION_SINGLEPRICE")) {
                ComboBoxBillingType.IsEnabled = false;
                TextBoxSinglePrice.IsEnabled = false;
                TextBoxExchangePrice.IsEnabled = false;
                TextBoxDailyFlatRate.IsEnabled = false;
                TextBoxExchangeDailyFlatRate.IsEnabled = false;
                CheckBoxUseTargetMargin.IsEnabled = false;
                TextBoxTargetMargin.IsEnabled = false;
                TextBoxPurchasingPriceNormalized.IsEnabled = false;
            }
        }

        /// <summary>
        /// Handles price group accessibility.
        /// </summary>
        private void HandlePriceGroupAccessibility() {
            // Only the price group selector depends on this right. Discount handling is decided
            // separately by EnableDiscount.
            if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDITPOSITION_PRICEGROUP")) {
                ComboBoxPriceGroup.IsEnabled = false;
            }
        }

        #endregion METHODS FOR PARTICULAR FEATURES

        /// <summary>
        /// Renders the graphical user interface for process type.
        /// </summary>
        /// <param name="processType">The process type.</param>
        private void RenderGuiForType(ProcessType processType) {
            // For selling and purchase processes every working-day control and the purchasing day
            // factor are hidden. Other process types keep the visibility set in XAML.
            if (processType.In(ProcessType.SellingProcess, ProcessType.PurchaseProcess)) {
                ButtonGetPerformancePeriod.Visibility = Visibility.Collapsed;
                TabItemWorkingDays.Visibility = Visibility.Collapsed;
                GridWorkingDays.Visibility = Visibility.Collapsed;
                GridWorkingDaysSummary.Visibility = Visibility.Collapsed;

                LabelPurchasingPriceDayFactor.Visibility = Visibility.Collapsed;
                TextBoxPurchasingPriceDayFactor.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Augments the definition form.
        /// </summary>
        /// <param name="position">The position.</param>
        private void AugmentDefinitionForm(Position position) {
            // A deleted article summary is detached from the passed position itself and its
            // article instances are cleared. This happens before anything else is read, so the
            // rest of the method takes the branches for a position without an article.
            if (position.ArticleSummary != null && position.ArticleSummary.IsDeleted) {
                position.ArticleSummary = null;
                position.Articles.Clear();
            }

            // Only when the setting is on, the summary is a crew article and instances are already
            // assigned is the amount capped at 1. A null summary makes the null-conditional
            // comparison false.
            if (_dataCollection.IxriNoSettings.RestrictCrewPositionsToSinglePerson) {
                if (position.ArticleSummary?.ArticleType == ArticleType.Crew) {
                    if (position.Articles.Any()) {
                        NumericUpDownAmount.MaxValue = 1;
                    }
                }
            }

            // _chargedAmount is cached here and later read by ShowArticlePrice and the amount
            // input. Positions without a summary and container articles get 0 missing. The others
            // are computed from _amountAvailableTotal and _amountBookedTotal, so these totals must
            // be set before this method runs.
            _chargedAmount = position.ChargedAmount;
            _amountMissing = position.ArticleSummary != null && position.ArticleSummary.ArticleVariation != ArticleVariation.Container ? Position.CalculateMissingAmountCount(_amountAvailableTotal, _amountBookedTotal, position.ChargedAmount) : 0;
            _isDisposed = position.IsDisposed;
            // Instances whose Article is null are dropped, so the disposed list holds only real
            // articles.
            _disposedArticles = position.Articles.Where(pa => pa.Article != null).Select(pa => pa.Article).ToList();

            _rentalScale = position.RentalScale;
            ComboBoxRentalScale.SelectedItem = _rentalScale;
            _dayFactorType = position.DayFactorType;
            ComboBoxDayFactorType.SelectedItem = position.DayFactorType;

            LabelInheritedDeliveryDate.Content = Position.InheritedDeliveryDate;
            SuggestedPlannedInstallationDateLabel.Content = Position.SuggestedPlannedInstallationDate;

            // Which factor is shown depends on the day factor type. An override uses the stored
            // value. Ignore uses the count of charged working days, so 5 charged days show 5.
            // Anything else uses the rental scale factor over the working days. The result is kept
            // in _dayFactorOverrideValue, which RefreshDataGridWorkingDays later passes to
            // Position.OverwriteDayFactor.
            if (position.DayFactorType == PositionDayFactorType.OverrideDayFactor) {
                _dayFactorOverrideValue = position.DayFactorOverrideValue;
            } else if (position.DayFactorType == PositionDayFactorType.IgnoreDayFactor) {
                _dayFactorOverrideValue = WorkingDay.GetAmountChargedDays(position.WorkingDays);
            } else {
                _dayFactorOverrideValue = RentalScale.CalculateFactor(_rentalScale, position.WorkingDays, 0);
            }

            TextBoxFactor.Value = _dayFactorOverrideValue;
            TextBoxOrderedQuantityForPosition.Text = _position.OrderedQuantity.ToString();

            ComboBoxDayFactorType.SelectedItem = position.DayFactorType;
            DatePickerPlannedRuntimeStart.SetDateTime(_position.PlannedRuntimeStart);
            DatePickerPlannedRuntimeEnd.SetDateTime(_position.PlannedRuntimeEnd);

            // The dynamic amount and its unit label are only made visible for the calculation base
            // "DYNAMIC". Otherwise they keep their XAML visibility. The amount is cast to float
            // for the control.
            if (position.CalculationBase.Value == "DYNAMIC") {
                NumericUpDownDynamicAmount.Visibility = Visibility.Visible;
                LabelCalculationBaseUnit.Visibility = Visibility.Visible;
                NumericUpDownDynamicAmount.FloatValue = (float)position.DynamicAmount;
            }

            // A unit stored on the position wins. The article summary is only asked for a unit
            // further down when none was stored.
            if (position.DynamicUnit != null) {
                _dynamicUnit = position.DynamicUnit;
                RefreshDynamicUnit();
            }

            // With an article, its images, reference and hashcode are kept so the anonymous
            // summary can be reused, and the price history becomes available.
            if (position.ArticleSummary != null) {
                if (_dynamicUnit == null) {
                    RefreshDynamicUnit(position.ArticleSummary);
                }

                ImagesUserControl.Images = position.ArticleSummary.Images;
                _anonymousSummaryArticle = position.ArticleSummary;
                _anonymousSummaryHashcode = position.ArticleSummary.Hashcode;
                TextBoxSourceArticle.Content = position.ArticleSummary.ToString();

                ImageCustomerArticlePriceHistory.IsEnabled = true;

                // Mass articles recompute booked and coming quantities (argument null) before
                // showing them with the position's broken quantity. No-management articles hide
                // that grid. For both types the article decides whether decimal amounts are
                // allowed, and negative amounts are blocked by a minimum of 0 unless the article
                // allows them. Other management types leave these controls as they are.
                if (position.ArticleSummary.ManagementType.In(ArticleManagementType.MassArticle, ArticleManagementType.NoManagement)) {
                    if (position.ArticleSummary.ManagementType == ArticleManagementType.MassArticle) {
                        position.ArticleSummary.CalculatedBookedQuantity(null);
                        position.ArticleSummary.CalculatedComingQuantity(null);
                        TextBoxAvailableQuantity.Text = position.ArticleSummary.Amount.ToString();
                        TextBoxBookedQuantity.Text = position.ArticleSummary.BookedQuantity.ToString();
                        TextBoxBrokenQuantity.Text = position.BrokenQuantity.ToString();
                        TextBoxComingQuantity.Text = position.ArticleSummary.ComingQuantity.ToString();
                        AvailableQuantityGrid.Visibility = Visibility.Visible;
                    } else {
                        AvailableQuantityGrid.Visibility = Visibility.Collapsed;
                    }

                    NumericUpDownAmount.EnableFloat = position.ArticleSummary.CanUseDecimalQuantities();
                    NumericUpDownPurchasingAmount.EnableFloat = position.ArticleSummary.CanUseDecimalQuantities();
                    if (position.ArticleSummary.CanUseNegativeQuantities() == false) {
                        NumericUpDownAmount.MinValue = 0;
                    }
                }

                // Selling and consumable articles have no purchasing day factor to edit.
                if (position.ArticleSummary.ArticleType.In(ArticleType.Selling, ArticleType.Consumable)) {
                    TextBoxPurchasingPriceDayFactor.IsEnabled = false;
                }

                RefreshSerials(position.ArticleSummary);
            } else {
                // Without an article no stock figures exist, and all three amount inputs accept
                // decimals.
                AvailableQuantityGrid.Visibility = Visibility.Collapsed;
                NumericUpDownAmount.EnableFloat = true;
                NumericUpDownPurchasingAmount.EnableFloat = true;
                NumericUpDownReservedQuantity.EnableFloat = true;
            }

            LabelInheritedDeliveryDate.Content = position.InheritedDeliveryDate;
            DatePickerDeliveryDate.SelectedDate = position.DeliveryDate;

            AugmentFormDirectoryDocuments(position);

            NameTextBox.SetRtfText(position.FormattedNameTranslated);
            TextBoxManufacturer.Text = position.Manufacturer;
            TextBoxManufacturerName.Text = position.ManufacturerName;
            // A unit is only selected if the combo already lists it. Otherwise the previous
            // selection stays. The secondary unit's exchange factor is copied only together with a
            // selectable secondary unit.
            if (position.Unit != null && ComboBoxUnit.Items.Contains(position.Unit)) {
                ComboBoxUnit.SelectedItem = position.Unit;
            }
            if (position.SecondaryUnit != null && ComboBoxSecondaryUnit.Items.Contains(position.SecondaryUnit)) {
                ComboBoxSecondaryUnit.SelectedItem = position.SecondaryUnit;
                NumericTextBoxSecondaryUnitExchangeFactor.Value = position.SecondaryUnitExchangeFactor;
            }
            CheckBoxUseSecondaryUnit.IsChecked = position.UseSecondaryUnit;

            ArticleNumberTextBox.Text = position.ArticleNumber;
            PerformancePeriodTextBox.Text = position.PerformancePeriod;

            NumericUpDownAmount.FloatValue = (float)_chargedAmount;
            NumericUpDownReservedQuantity.FloatValue = (float)position.DisposedQuantity;
            // The reserved quantity cannot exceed what DispositionController reports as disposable
            // for this position.
            NumericUpDownReservedQuantity.MaxValue = DispositionController.GetDisposableQuantityForPosition(_dataCollection, position);
            NumericUpDownMarkedForInvoiceAmount.Value = position.MarkedForInvoiceAmount;
            TextBoxComment.Text = _position.Comment;
            TextBoxComment2.Text = _position.Comment2;

            // Exchange factor and currency are held in fields for the price calculation rather
            // than shown directly.
            _currencyExchangefactor = position.CurrencyExchangeFactor;
            CheckBoxFreezeExchangeFactor.IsChecked = position.FreezeExchangeFactor;
            _currency = position.Currency;

            _isCharged = position.IsCharged;
            _addPriceToBasePosition = position.AddPriceToBasePosition;
            _multiplyPriceByBasePositionAmount = position.MultiplyPriceByBasePositionAmount;
            _isOptionalPosition = position.OptionalPosition;
            _dayFactorArticleVisibility = position.DayFactorArticleVisibility;

            CheckBoxCharge.IsChecked = _isHidden;
            // The amount is editable only when the position is charged or adds its price to a base
            // position.
            NumericUpDownAmount.IsEnabled = _isCharged || _addPriceToBasePosition;
            _showPrices = position.ShowPrices;
            CheckBoxHidePrices.IsChecked = _hidePrices;
            CheckBoxIsRoom.IsChecked = position.IsRoom;
            TextBoxActivity.Text = position.Activity;
            TextBoxTaric.Text = position.Taric;
            ComboBoxCountryOfOrigin.SelectedItem = position.CountryOfOrigin;
            _showOnPacklist = position.ShowOnPacklist;
            CheckBoxHideOnPacklist.IsChecked = _hideOnPacklist;
            ComboBoxBillingType.SelectedItem = position.BillingType;

            // Positions that cannot have working days lose the tab regardless of process type.
            if (!position.CanHaveWorkingDays) {
                TabItemWorkingDays.Visibility = Visibility.Collapsed;
            }
            CheckBoxUseTransportInsurance.IsChecked = position.UseTransportInsurance;
            CheckBoxIsDirectDelivery.IsChecked = position.IsDirectDelivery;
            CheckBoxIsSecondHand.IsChecked = position.IsSecondHand;
            CheckBoxIsGeneralKickbackable.IsChecked = position.IsGeneralKickbackable;
            CheckBoxIgnoreForDispo.IsChecked = position.IgnoreForDispo;
            CheckBoxIgnoreForDelivery.IsChecked = position.IgnoreForDelivery;
            CheckBoxUseCentralizedOrderPosition.IsChecked = position.UseCentralizedOrderPosition;
            CheckBoxIsCentralizedOrderPosition.IsChecked = position.IsCentralizedOrderPosition;
            CheckBoxOptionalPosition.IsChecked = position.OptionalPosition;
            // These setters run after the checkboxes are filled, so the dependent controls follow
            // the loaded values.
            SetOptionalPosition(position.OptionalPosition);
            SetIgnoreForDelivery(position.IgnoreForDelivery);

            ComboBoxCostCenter.SelectedItem = position.CostCenter;
            ComboBoxCounterCostCenter.SelectedItem = position.CounterCostCenter;

            // An account taken from the article is locked unless either the global
            // AllowEditPositionAccount setting or the ALLOWEDITPOSITIONACCOUNT right permits
            // editing. Whenever any account is set, tax selection is locked regardless.
            if (position.Account != null) {
                _isAccountFromArticle = position.IsAccountFromArticle;

                if (_isAccountFromArticle) {
                    if (!_dataCollection.IxriNoSettings.AllowEditPositionAccount) {
                        if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "ALLOWEDITPOSITIONACCOUNT")) {
                            ComboBoxAccount.IsEnabled = false;
                            ImageNewAccount.IsEnabled = false;
                        }
                    }
                }

                ComboBoxTax.IsEnabled = false;
                ImageNewTax.IsEnabled = false;

                // The account is added to the items first, so SelectedItem finds it even if the
                // loaded list lacks it. The tax below follows the same pattern.
                ComboBoxAccount.Items.Add(position.Account);
                ComboBoxAccount.SelectedItem = position.Account;
            }

            if (position.Tax != null) {
                if (string.IsNullOrEmpty(position.Tax.CustomNameAddition)) {
                    // An empty name addition receives the translated "FormTaken" text plus a
                    // trailing space. This changes the position's own Tax object.
                    position.Tax.CustomNameAddition = string.Format("{0} ", _dataCollection.Configuration.TranslationCollection.GetTranslation("FormTaken"));
                }
                ComboBoxTax.Items.Add(position.Tax);
                ComboBoxTax.SelectedItem = position.Tax;
            } else if (position.Account == null && _defaultTax != null) {
                ComboBoxTax.SelectedItem = _defaultTax;
            }

            ProjectNumberTextBox.Text = position.ProjectNumber;
            TextBoxInfo.SetRtfText(position.FormattedInfoTranslated);
            TextBoxInfo2.SetRtfText(position.FormattedInfo2Translated);
            TextBoxInfo3.SetRtfText(position.FormattedInfo3Translated);

            DatePickerDeliveryDate.SelectedDate = position.DeliveryDate;
            TextBoxPacklistNetValue.Value = position.PacklistNetValue;

            TextBoxPurchasingPriceNormalized.Value = position.PurchasingPriceNormalized;
            TextBoxPurchasingPriceDayFactor.Value = position.PurchasingPriceDayFactor;

            NumericUpDownPurchasingAmount.FloatValue = (float)position.PurchasingAmount;
            CheckBoxPurchasingPriceSyncToOrder.IsChecked = position.PurchasingPriceSyncToOrder;
            CheckBoxPurchaseQuantityEqualsSalesQuantity.IsChecked = position.PurchaseQuantityEqualsSalesQuantity;

            TextBoxTargetMargin.Value = position.TargetMargin;
            CheckBoxUseTargetMargin.IsChecked = position.UseTargetMargin;
            TextBoxSinglePrice.Value = position.SinglePrice;
            TextBoxDailyFlatRate.Value = position.DailyFlatRate;
            // Called after tax, price group and related combos hold their values, because
            // ShowArticlePrice reads their current selections.
            ShowArticlePrice(position.ArticleSummary);

            TextBoxDiscount.Value = position.Discount;
            DatePickerPlannedInstallationDate.SelectedDate = position.PlannedInstallationDate;
            // An already planned installation date becomes read-only for users without
            // ACCEPTSUGGESTEDPLANNEDINSTALLATIONDATE.
            if (position.PlannedInstallationDate != null && !UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "ACCEPTSUGGESTEDPLANNEDINSTALLATIONDATE")) {
                DatePickerPlannedInstallationDate.IsEnabled = false;
            }
            
            // The suggestion label appears only in the acceptance workflow, when both dates exist
            // and differ. For example, a suggestion on the 5th against a plan on the 7th shows the
            // 5th, with the time dropped.
            if (_dataCollection.IxriNoSettings.InstallationdatesAcceptionWorkflow) {
                if (position.SuggestedPlannedInstallationDate != null && position.PlannedInstallationDate != null && position.SuggestedPlannedInstallationDate != position.PlannedInstallationDate) {
                    SuggestedPlannedInstallationDateLabel.Visibility = Visibility.Visible;
                    SuggestedPlannedInstallationDateLabel.Content = position.SuggestedPlannedInstallationDate.Value.Date;
                }
            }

            CheckBoxSkonto.IsChecked = position.Skonto;

            // The price is computed once all price inputs are filled. The discount is then enabled
            // for the currently selected price group.
            CalculatePrice();

            EnableDiscount(position.ArticleSummary, (PriceGroup)ComboBoxPriceGroup.SelectedItem);

            // The delivery date fields are set again from _position right before
            // SetDateLabelStatus evaluates them.
            LabelInheritedDeliveryDate.Content = _position.InheritedDeliveryDate;
            DatePickerDeliveryDate.SelectedDate = _position.DeliveryDate;
            SetDateLabelStatus();

            // The connected position button is only for confirmations. Reserved quantity controls
            // are shown for confirmations and offers.
            ButtonSelectConnectedPosition.Visibility = position.Process.ProcessVariation == ProcessVariation.Confirmation ? Visibility.Visible : Visibility.Collapsed;
            NumericUpDownReservedQuantity.Visibility = position.Process.ProcessVariation.In(ProcessVariation.Confirmation, ProcessVariation.Offer) ? Visibility.Visible : Visibility.Collapsed;
            LabelReservedQuantity.Visibility = position.Process.ProcessVariation.In(ProcessVariation.Confirmation, ProcessVariation.Offer) ? Visibility.Visible : Visibility.Collapsed;

            HandleTabItems(position.ArticleSummary);

            // The image is loaded only when a hashcode exists and it is not yet loaded, so an
            // already loaded image is not reloaded.
            if (!string.IsNullOrEmpty(_position.ImageHashcode)) {
                if (!_position.Image.IsLoaded) {
                    _position.Image.Load();
                }

                ImagePicker.SelectedImage = _position.Image;
            }
        }

        /// <summary>
        /// Shows the article price.
        /// </summary>
        /// <param name="summary">The summary.</param>
        private void ShowArticlePrice(ArticleSummary summary) {
            // The price stays 0 without a summary. The label then reads "0.00" followed by the
            // default currency code.
            decimal articlePrice = 0;

            if (summary != null) {
                bool isInvalid;
                bool isEmpty;
                decimal discount;
                // The lookup uses the form's current price group, calculation base, net/gross and
                // tax selections plus the cached charged amount. The three out values are not
                // used.
                articlePrice = ArticleController.GetPriceForPriceGroup(_dataCollection.Configuration, summary, (PriceGroup)ComboBoxPriceGroup.SelectedItem, (CalculationBase)ComboBoxCalculationBase.SelectedItem, (PricePresentation)ComboBoxNetGross.SelectedItem, (Tax)ComboBoxTax.SelectedItem, _date, _customer, _process?.Client, _chargedAmount, out isInvalid, out isEmpty, out discount);
            }

            // N2 gives two decimals, and the code of the configured default currency is always
            // appended.
            LabelArticlePrice.Content = $"{articlePrice:N2} {_dataCollection.IxriNoSettings.DefaultCurrency.IsoCode}";
        }

        /// <summary>
        /// Refreshes the data grid working days.
        /// </summary>
        private void RefreshDataGridWorkingDays() {
            // The grid source is detached, sorted ascending by date and rebound to a fresh list
            // copy. Binding a new instance makes the grid show the sorted rows.
            DataGridWorkingDays.ItemsSource = null;
            _workingDays.Sort((a, b) => a.Date.CompareTo(b.Date));
            var tmpList = new List<WorkingDay>();
            tmpList.AddRange(_workingDays);
            _workingDays = tmpList;
            DataGridWorkingDays.ItemsSource = _workingDays;

            // Totals for all days, charged days and roll days are derived from the refreshed list.
            TextBoxAmountDays.Content = _workingDays.Count.ToString();
            TextBoxChargedDays.Content = WorkingDay.GetAmountChargedDays(_workingDays).ToString();
            TextBoxRollDays.Content = WorkingDay.GetAmountRollDays(_workingDays).ToString();

            // The rental scale factor is computed first and then possibly replaced according to
            // the factor type and override value. The position type is null when no position is
            // set. Prices and reservation counts are then refreshed with the new factor.
            _dayFactor = RentalScale.CalculateFactor(_rentalScale, _workingDays, 0);
            _dayFactor = Position.OverwriteDayFactor(_dayFactor, _workingDays, _dayFactorType, _dayFactorOverrideValue, _position?.PositionType);
            TextBoxFactor.Value = _dayFactor;
            CalculatePrice();

            SetArticleSummaryReservationCounts();
        }

        /// <summary>
        /// Chooses the working days.
        /// </summary>
        private void ChooseWorkingDays() {
            // The dialog opens only for positions not yet invoiced, or when partial runtime
            // invoices are allowed. Otherwise an invoiced position just shows an information
            // message.
            var positionIsInvoiced = ArticleDeliveryController.PositionIsInvoiced(_dataCollection, _process, Position.Hashcode);

            if (!positionIsInvoiced || _dataCollection.IxriNoSettings.PartialRuntimeInvoices) {
                var workingDays = new WorkingDayHandler(_dataCollection, _process?.Client, _process?.Person, _workingDays);
                workingDays.Owner = this;
                workingDays.ShowDialog();

                // The old days are added to RemovedWorkingDays before the list is cleared.
                // Reversing these steps would record nothing. The dialog's result is cloned, so
                // the form does not share the dialog's objects.
                if (workingDays.Saved) {
                    Position.RemovedWorkingDays.AddRange(_workingDays);
                    _workingDays.Clear();
                    _workingDays = WorkingDayController.CloneWorkingDays(workingDays.WorkingDays);

                    // With a non-default factor type, the user is asked whether to reset the
                    // override. On confirmation, the type is recomputed via GetDayFactorType,
                    // which returns the new override value through the ref argument.
                    if (_position != null && _dayFactorType != PositionDayFactorType.Default && PopupControls.ResetFactorOverride(this, _dataCollection)) {
                        decimal dummy = 0;
                        ComboBoxDayFactorType.SelectedItem = PositionDayFactorType.GetDayFactorType(_position, ref dummy);
                        _dayFactorOverrideValue = dummy;

                        // For crew positions the purchasing day factor is recomputed from the new
                        // days without a rental scale.
                        if (_position.IsCrewPosition) {
                            TextBoxPurchasingPriceDayFactor.Value = RentalScale.CalculateFactor(null, _workingDays);
                        }
                    }

                    RefreshDataGridWorkingDays();

                    //Ensure save procedure is allowed if invoices are created in partial runtimes
                    if (positionIsInvoiced && _dataCollection.IxriNoSettings.PartialRuntimeInvoices) {
                        SaveButton.IsEnabled = true;
                    }
                }
            } else if (positionIsInvoiced) {
                PopupControls.InformationDialogue(this, _dataCollection.Configuration, _dataCollection.GetTranslation("PositionNotEditableAlreadyInvoiced"));
            }
        }


        /// <summary>
        /// Adds the items for combo box.
        /// </summary>
        /// <param name="comboBox">The combo box.</param>
        /// <param name="items">The items.</param>
        /// <param name="insertEmptyItem">if set to <c>true</c> [insert empty item].</param>
        private void AddItemsForComboBox(ComboBox comboBox, IList items, bool insertEmptyItem = false) {
            // Existing items are always removed first. With insertEmptyItem an empty string
            // occupies index 0, shifting each list item by one.
            comboBox.Items.Clear();

            if (insertEmptyItem) {
                comboBox.Items.Add("");
            }

            for (int i = 0; i < items.Count; i++) {
                comboBox.Items.Add(items[i]);
            }
        }

        #region METHODS RENDERING ARTICLES IN FORM-FIELDS

        /// <summary>
        /// Renders the article form for articles.
        /// </summary>
        /// <param name="anonymousSummaryArticle">The anonymous summary article.</param>
        /// <param name="disposedArticles">The disposed articles.</param>
        public void RenderArticleFormForArticles(ArticleSummary anonymousSummaryArticle, List<ArticleInstance> disposedArticles) {
            // A null summary does nothing. Otherwise the summary is loaded before rendering. The
            // price-group price is fetched only when the user holds both PROCESS/READ_PRICES and
            // ARTICLE/READ_SELLING_PRICES.
            if (anonymousSummaryArticle != null) {
                anonymousSummaryArticle.Load();
                _disposedArticles = disposedArticles;
                RenderArticleForm(anonymousSummaryArticle, false);

                if (UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES") && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ_SELLING_PRICES")) {
                    GetPriceForPriceGroup(anonymousSummaryArticle, (PriceGroup)ComboBoxPriceGroup.SelectedItem);
                }
            }
        }

        /// <summary>
        /// Resets the article form.
        /// </summary>
        /// <param name="resetAmount">if set to <c>true</c> [reset amount].</param>
        private void ResetArticleForm(bool resetAmount = true) {
            // The article-derived fields are cleared, while prices, dates and working days stay.
            // The amount is kept when resetAmount is false.
            TextBoxSourceArticle.Content = string.Empty;
            NameTextBox.SetRtfText(string.Empty);
            TextBoxManufacturer.Text = string.Empty;
            TextBoxManufacturerName.Text = string.Empty;
            ComboBoxUnit.SelectedItem = null;
            ComboBoxSecondaryUnit.SelectedItem = null;
            NumericTextBoxSecondaryUnitExchangeFactor.Value = 1;
            CheckBoxUseSecondaryUnit.IsChecked = false;
            if (resetAmount) {
                NumericUpDownAmount.FloatValue = 0;
                NumericUpDownAmount.EnableFloat = true;
            }
            _isAccountFromArticle = false;
            ComboBoxCostCenter.SelectedItem = null;
            ComboBoxCounterCostCenter.SelectedItem = null;
            // The new-account button is re-enabled unless the form is read-only or the process is
            // exported. This reads _process.IsExported, so _process must be set before calling.
            ImageNewAccount.IsEnabled = !IsReadOnly && !_process.IsExported;
            ComboBoxAccount.SelectedItem = null;
            ComboBoxTax.SelectedItem = null;
            TextBoxInfo.SetRtfText(string.Empty);
            TextBoxInfo2.SetRtfText(string.Empty);
            TextBoxInfo3.SetRtfText(string.Empty);
        }
        #endregion
    }
}
