/*
 * Fills the position editor from a chosen article summary, then keeps its price, discount and
 * amount fields consistent whenever inputs change. RenderArticleForm resets the form, copies
 * article data, with any client override, into the controls, picks account and tax, and ends by
 * refreshing the dynamic unit, the tab items and the working-days grid. CalculatePrice reads the
 * controls and cached fields, calls Position.CalculatePrice, and writes the subtotal, tax and
 * total fields back. HandleAmountChanging and GetPriceForPriceGroup both end in CalculatePrice.
 * The two EnableDiscount overloads turn the discount box on or off from the price lookup's
 * offerable flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Media.Effects;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Events;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using CyraRex.Models;

namespace CyraRex.Handler
{
    public partial class ProcessArticlePositionHandler : Window, INotificationWindow, IResizableWindow
    {
        #region private

        /// <summary>
        /// Copies one article's data into every form control. The order matters: the form is reset
        /// first, and the tax choice can open a dialog before the tab and grid refresh at the end.
        /// </summary>
        private void RenderArticleForm(ArticleSummary anonymousSummaryArticle, bool resetAmount = true)
        {
            // A null article does nothing at all, so the form is not even reset.
            if (anonymousSummaryArticle != null)
            {
                ResetArticleForm(resetAmount);
                var articleSummaryClientOverrides = _dataCollection.GetArticleSummaryClientOverrides(_process.Client, anonymousSummaryArticle.Hashcode);
                // Only the first override returned for this client and article is used; any others
                // are ignored.
                var foundArticleSummaryClientOverride = articleSummaryClientOverrides.FirstOrDefault();

                // The source-article label always shows the article itself, whether or not an
                // override exists.
                TextBoxSourceArticle.Content = anonymousSummaryArticle.ToString();
                if (foundArticleSummaryClientOverride != null)
                {
                    // Each override field falls back on its own. An override with only Info2 set
                    // still shows the article's name, Info and Info3.
                    if (string.IsNullOrEmpty(foundArticleSummaryClientOverride.Name))
                    {
                        NameTextBox.SetRtfText(anonymousSummaryArticle.FormattedName);
                    }
                    else
                    {
                        NameTextBox.SetRtfText(foundArticleSummaryClientOverride.FormattedName);
                    }

                    if (string.IsNullOrEmpty(foundArticleSummaryClientOverride.Info))
                    {
                        TextBoxInfo.SetRtfText(anonymousSummaryArticle.FormattedInfoTranslated);
                    }
                    else
                    {
                        TextBoxInfo.SetRtfText(foundArticleSummaryClientOverride.FormattedInfo);
                    }

                    if (string.IsNullOrEmpty(foundArticleSummaryClientOverride.Info2))
                    {
                        TextBoxInfo2.SetRtfText(anonymousSummaryArticle.FormattedInfo2Translated);
                    }
                    else
                    {
                        TextBoxInfo2.SetRtfText(foundArticleSummaryClientOverride.FormattedInfo2);
                    }

                    if (string.IsNullOrEmpty(foundArticleSummaryClientOverride.Info3))
                    {
                        TextBoxInfo3.SetRtfText(anonymousSummaryArticle.FormattedInfo3Translated);
                    }
                    else
                    {
                        TextBoxInfo3.SetRtfText(foundArticleSummaryClientOverride.FormattedInfo3);
                    }
                }
                else if (TranslationController.CurrentUILanguage != _dataCollection.IxriNoSettings.DefaultUILanguage)
                {
                    // With no override and a UI language other than the default, the translated
                    // name is shown.
                    NameTextBox.SetRtfText(anonymousSummaryArticle.FormattedNameTranslated);
                    TextBoxInfo.SetRtfText(anonymousSummaryArticle.FormattedInfoTranslated);
                    TextBoxInfo2.SetRtfText(anonymousSummaryArticle.FormattedInfo2Translated);
                    TextBoxInfo3.SetRtfText(anonymousSummaryArticle.FormattedInfo3Translated);
                }
                else
                {
                    // In the default language the untranslated name is used. The info fields still
                    // use their Translated variants in this branch as well.
                    NameTextBox.SetRtfText(anonymousSummaryArticle.FormattedName);
                    TextBoxInfo.SetRtfText(anonymousSummaryArticle.FormattedInfoTranslated);
                    TextBoxInfo2.SetRtfText(anonymousSummaryArticle.FormattedInfo2Translated);
                    TextBoxInfo3.SetRtfText(anonymousSummaryArticle.FormattedInfo3Translated);
                }

                TextBoxManufacturer.Text = anonymousSummaryArticle.Manufacturer;
                TextBoxManufacturerName.Text = anonymousSummaryArticle.ManufacturerName;

                DatePickerDeliveryDate.SelectedDate = _position.DeliveryDate;

                // The amount box accepts fractions only when the article allows decimal
                // quantities.
                NumericUpDownAmount.EnableFloat = anonymousSummaryArticle?.CanUseDecimalQuantities() ?? true;

                // A unit missing from the combo box items is not selected, so the value left by
                // the reset remains.
                if (anonymousSummaryArticle.Unit != null && ComboBoxUnit.Items.Contains(anonymousSummaryArticle.Unit))
                {
                    ComboBoxUnit.SelectedItem = anonymousSummaryArticle.Unit;
                }

                if (anonymousSummaryArticle.SecondaryUnit != null && ComboBoxSecondaryUnit.Items.Contains(anonymousSummaryArticle.SecondaryUnit))
                {
                    ComboBoxSecondaryUnit.SelectedItem = anonymousSummaryArticle.SecondaryUnit;
                    // The exchange factor is copied only together with a matching secondary unit.
                    // Otherwise the factor field keeps its reset value.
                    NumericTextBoxSecondaryUnitExchangeFactor.Value = anonymousSummaryArticle.SecondaryUnitExchangeFactor;
                }

                // For mass articles a null or empty barcode becomes string.Empty. Other management
                // types get the barcode exactly as GetBarcode returns it, null included.
                if (anonymousSummaryArticle.ManagementType == ArticleManagementType.MassArticle)
                {
                    if (string.IsNullOrEmpty(anonymousSummaryArticle.GetBarcode(_process?.Client)))
                    {
                        ArticleNumberTextBox.Text = string.Empty;
                    }
                    else
                    {
                        ArticleNumberTextBox.Text = anonymousSummaryArticle.GetBarcode(_process?.Client);
                    }
                }
                else
                {
                    ArticleNumberTextBox.Text = anonymousSummaryArticle.GetBarcode(_process?.Client);

                }

                TextBoxPurchasingPriceNormalized.Value = anonymousSummaryArticle.AveragePurchasingPriceNormalized;
                CheckBoxUseTransportInsurance.IsChecked = anonymousSummaryArticle.UseTransportInsurance;

                // The article's cost center wins over the default one. Either is first mapped to
                // its warehouse-specific counterpart for the default source warehouse. If both are
                // null, the selection is left unchanged.
                if (anonymousSummaryArticle.CostCenter != null)
                {
                    ComboBoxCostCenter.SelectedItem = CostCenterController.GetWarehouseSpecificCostCenter(_dataCollection, anonymousSummaryArticle.CostCenter, _defaultSourceWarehouse);
                }
                else if (_defaultCostCenter != null)
                {
                    ComboBoxCostCenter.SelectedItem = CostCenterController.GetWarehouseSpecificCostCenter(_dataCollection, _defaultCostCenter, _defaultSourceWarehouse);
                }

                // The counter cost center follows the same order: the article's value, then the
                // default, each mapped to the default source warehouse.
                if (anonymousSummaryArticle.CounterCostCenter != null)
                {
                    ComboBoxCounterCostCenter.SelectedItem = CostCenterController.GetWarehouseSpecificCostCenter(_dataCollection, anonymousSummaryArticle.CounterCostCenter, _defaultSourceWarehouse);
                }
                else if (_defaultCounterCostCenter != null)
                {
                    ComboBoxCounterCostCenter.SelectedItem = CostCenterController.GetWarehouseSpecificCostCenter(_dataCollection, _defaultCounterCostCenter, _defaultSourceWarehouse);
                }

                CheckBoxIsRoom.IsChecked = anonymousSummaryArticle.IsRoom;
                TextBoxTaric.Text = anonymousSummaryArticle.Taric;
                ComboBoxCountryOfOrigin.SelectedItem = anonymousSummaryArticle.CountryOfOrigin;

                // The tax starts as the article's own tax. An article with a national income
                // account instead takes the tax of the income account resolved for the process
                // person.
                var assignedTax = anonymousSummaryArticle.Tax;
                if (anonymousSummaryArticle.NationalIncomeAccount != null)
                {
                    var incomeAccountFromArticle = ProcessController.GetIncomeAccountFromArticle(_dataCollection, _process.Person, anonymousSummaryArticle);
                    assignedTax = incomeAccountFromArticle.Tax;

                    if (ComboBoxAccount.Items.Contains(incomeAccountFromArticle))
                    {
                        ComboBoxAccount.SelectedItem = incomeAccountFromArticle;
                    }

                    // Records that the account came from the article, so later code can tell this
                    // case from a user-chosen account.
                    _isAccountFromArticle = true;

                    // The account stays editable if either the global setting or the user's
                    // PROCESS/ALLOWEDITPOSITIONACCOUNT right permits it. It is locked only when
                    // both are missing.
                    if (!_dataCollection.IxriNoSettings.AllowEditPositionAccount && !UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "ALLOWEDITPOSITIONACCOUNT"))
                    {
                        ComboBoxAccount.IsEnabled = false;
                        ImageNewAccount.IsEnabled = false;
                    }

                    // The tax is always locked when it comes from the income account, whatever the
                    // user's rights.
                    ComboBoxTax.IsEnabled = false;
                    ImageNewTax.IsEnabled = false;
                }
                else
                {
                    _isAccountFromArticle = false;

                    // && binds tighter than ||. So the account is editable when the form is not
                    // read-only, or when it is an invoice that is neither exported nor cancelled.
                    ComboBoxAccount.IsEnabled = !IsReadOnly ||
                                                _processVariation == ProcessVariation.Invoice && !_process.IsExported && !_process.IsCancelled;
                    ImageNewAccount.IsEnabled = !IsReadOnly ||
                                                _processVariation == ProcessVariation.Invoice && !_process.IsExported && !_process.IsCancelled;
                    ComboBoxTax.IsEnabled = !IsReadOnly;
                    ImageNewTax.IsEnabled = !IsReadOnly;

                    // When the article's tax differs from the position's current tax, the user is
                    // asked. Answering No keeps the position's tax.
                    if (assignedTax != _position.Tax)
                    {
                        if (PopupControls.YesNoDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCaptureChangedTaxInPosition"),
                                _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCaptureChangedTaxInPositionsHeadline")) == MessageBoxResult.No)
                        {
                            assignedTax = _position.Tax;
                        }
                    }
                }
                // The default tax is a fallback only for articles with a national income account.
                // Otherwise an unmatched tax leaves the tax selection as it was.
                if (assignedTax != null && ComboBoxTax.Items.Contains(assignedTax))
                {
                    ComboBoxTax.SelectedItem = assignedTax;
                }
                else if (_defaultTax != null && anonymousSummaryArticle.NationalIncomeAccount != null && ComboBoxTax.Items.Contains(_defaultTax))
                {
                    ComboBoxTax.SelectedItem = _defaultTax;
                }

                ImagesUserControl.Images = anonymousSummaryArticle.Images;

                // These boxes store the inverse of the article flags. ShowPrices = false, for
                // example, checks CheckBoxHidePrices.
                CheckBoxCharge.IsChecked = !anonymousSummaryArticle.IsCharged;
                CheckBoxHidePrices.IsChecked = !anonymousSummaryArticle.ShowPrices;
                CheckBoxHideOnPacklist.IsChecked = !anonymousSummaryArticle.ShowOnPacklist;
                CheckBoxIgnoreForDispo.IsChecked = anonymousSummaryArticle.IgnoreForDispo;
                CheckBoxIgnoreForDelivery.IsChecked = anonymousSummaryArticle.IgnoreForDelivery;
                CheckBoxOptionalPosition.IsChecked = anonymousSummaryArticle.IsOptionalPosition;
                ComboBoxRentalScale.SelectedItem = anonymousSummaryArticle.RentalScale;
                // The day-factor visibility is only stored in a field here; no control is changed
                // on this line.
                _dayFactorArticleVisibility = anonymousSummaryArticle.DayFactorVisibility;

                // These three refreshes run last, after all fields have been filled from the
                // article.
                RefreshDynamicUnit(anonymousSummaryArticle);
                HandleTabItems(anonymousSummaryArticle);

                RefreshDataGridWorkingDays();
            }
        }

        /// <summary>
        /// Stores the article's dynamic unit in _dynamicUnit before the refresh, which reads it
        /// from there.
        /// </summary>
        private void RefreshDynamicUnit(ArticleSummary anonymousSummaryArticle)
        {
            _dynamicUnit = anonymousSummaryArticle.DynamicUnit;
            RefreshDynamicUnit();
        }

        private void RefreshDynamicUnit()
        {
            // The flag is true only while this method changes the combo box. If an exception is
            // thrown before the end, it stays true.
            _refreshingComboBoxCalculationBase = true;

            LabelCalculationBaseUnit.Content = _dynamicUnit.ShortName;
            // Single throws unless exactly one calculation base has NumericValue 1. That entry is
            // renamed to the dynamic unit's display name.
            _bases.Single(cb => cb.NumericValue == 1).DisplayName = _dynamicUnit.DisplayName;
            // Items.Refresh makes the list show the new name.
            ComboBoxCalculationBase.Items.Refresh();
            var index = ComboBoxCalculationBase.SelectedIndex;
            // Setting the index to -1 and back forces a real selection change, which re-renders
            // the selected item's text. Setting the same index again would change nothing.
            ComboBoxCalculationBase.SelectedIndex = -1;
            ComboBoxCalculationBase.SelectedIndex = index;

            _refreshingComboBoxCalculationBase = false;
        }

        /// <summary>
        /// Instance articles show the disposal tab. Mass articles, any other type and a null
        /// article all show the serials tab instead.
        /// </summary>
        private void HandleTabItems(ArticleSummary anonymousSummaryArticle)
        {
            if (anonymousSummaryArticle != null && anonymousSummaryArticle.ManagementType == ArticleManagementType.Instance)
            {
                TabItemDisposal.Visibility = Visibility.Visible;
                TabItemSerials.Visibility = Visibility.Collapsed;
            }
            else if (anonymousSummaryArticle != null && anonymousSummaryArticle.ManagementType == ArticleManagementType.MassArticle)
            {
                TabItemDisposal.Visibility = Visibility.Collapsed;
                TabItemSerials.Visibility = Visibility.Visible;
            }
            else
            {
                TabItemDisposal.Visibility = Visibility.Collapsed;
                TabItemSerials.Visibility = Visibility.Visible;
            }

            // Restriction checks are re-evaluated after every tab change, whichever branch ran.
            EnableRestrictionChecks();
        }

        /// <summary>
        /// Does nothing until the window is initialized. After that it recomputes every derived
        /// price field from the controls and cached fields.
        /// </summary>
        private void CalculatePrice()
        {
            if (_isInitialized)
            {
                // Without a position the position type stays null and is passed on as null.
                PositionType positionType = null;
                if (_position != null)
                {
                    positionType = _position.PositionType;
                }

                // get the dynamic amount
                _dynamicAmount = 1;
                // The dynamic amount is 1 unless the calculation base is "DYNAMIC". In that case
                // the dynamic amount box supplies it, for example 2.5.
                if (((CalculationBase)ComboBoxCalculationBase.SelectedItem).Value == "DYNAMIC")
                {
                    _dynamicAmount = (decimal)NumericUpDownDynamicAmount.FloatValue;
                }

                // get the default prices
                _singlePrice = default(decimal);
                _dailyFlatRate = default(decimal);
                _discount = TextBoxDiscount.Value;

                // A zero factor is replaced by 1 before the foreign-currency branches below use
                // it. The replacement keeps the reciprocal passed below from dividing by zero.
                if (_currencyExchangefactor == 0)
                {
                    _currencyExchangefactor = 1;
                }

                // Single-price sources in priority order: an edited foreign-currency price
                // converted by the factor (10 × 1.2 = 12), then the target margin applied to the
                // purchasing price, then the single-price box itself.
                if (_exchangePriceChanged != null && _exchangePriceChanged.Value)
                {
                    var price = TextBoxExchangePrice.Value;
                    _singlePrice = price * _currencyExchangefactor;
                    TextBoxSinglePrice.Value = _singlePrice;
                }
                else if (_useTargetMargin)
                {
                    _singlePrice = PositionController.CalculatePricesByTargetMargin(TextBoxPurchasingPriceNormalized.Value, TextBoxTargetMargin.Value, true);
                    TextBoxSinglePrice.Value = _singlePrice;
                }
                else
                {
                    _singlePrice = TextBoxSinglePrice.Value;
                }

                // The daily flat rate uses the same priority. With a target margin, _dailyFlatRate
                // stays per unit but the box shows rate × charged amount × dynamic amount; 5 × 3 ×
                // 2 displays 30.
                if (_exchangeDailyFlatRateChanged != null && _exchangeDailyFlatRateChanged.Value)
                {
                    var price = TextBoxExchangeDailyFlatRate.Value;
                    _dailyFlatRate = price * _currencyExchangefactor;
                    TextBoxDailyFlatRate.Value = _dailyFlatRate;
                }
                else if (_useTargetMargin)
                {
                    _dailyFlatRate = PositionController.CalculatePricesByTargetMargin(TextBoxPurchasingPriceNormalized.Value, TextBoxTargetMargin.Value, true);
                    TextBoxDailyFlatRate.Value = _dailyFlatRate * _chargedAmount * _dynamicAmount;
                }
                else
                {
                    _dailyFlatRate = TextBoxDailyFlatRate.Value;
                }

                // The reciprocal factor lets the method convert home prices back into the foreign
                // currency; a factor of 1.25 passes 0.8. Charged and added-to-base positions are
                // passed as one flag. The out values refill the exchange, day-factor, subtotal and
                // tax fields.
                Position.CalculatePrice(_singlePrice, _dailyFlatRate, _billingType, 1 / _currencyExchangefactor, _chargedAmount, _dynamicAmount, _discount, 0, _rentalScale, _workingDays, _dayFactorType, _dayFactorOverrideValue, _isCharged || _addPriceToBasePosition, _isOptionalPosition, (Tax)ComboBoxTax.SelectedItem, (PricePresentation)ComboBoxNetGross.SelectedItem, out _exchangePrice, out _exchangeDailyFlatRate, out _dayFactor, out _subtotal, out _subtotalDiscounted, out _taxValue, positionType);

                // An exchange price the user has marked as changed is not overwritten, so the
                // entered foreign value stays visible.
                if (_exchangePriceChanged == null || !_exchangePriceChanged.Value)
                {
                    TextBoxExchangePrice.Value = _exchangePrice;
                }

                if (_exchangeDailyFlatRateChanged == null || !_exchangeDailyFlatRateChanged.Value)
                {
                    TextBoxExchangeDailyFlatRate.Value = _exchangeDailyFlatRate;
                }

                // "N2" formats with two decimals in the current culture, so 1234.5 becomes
                // 1,234.50 under an English culture.
                TextBoxSubtotalPrice.Content = _subtotal.ToString("N2");
                TextBoxSubtotalDiscountedPrice.Content = _subtotalDiscounted.ToString("N2");
                TextBoxTaxValuePrice.Content = _taxValue.ToString("N2");

                // Both totals come from the discounted subtotal and the tax value, using the same
                // net/gross presentation and charged and optional flags as the calculation above.
                TextBoxTotalPriceNet.Text = Position.CalculateTotalValueNet(_subtotalDiscounted, _taxValue, (PricePresentation)ComboBoxNetGross.SelectedItem, (_isCharged || _addPriceToBasePosition), _isOptionalPosition).ToString("N2");
                TextBoxTotalPrice.Text = Position.CalculateTotalValueGross(_subtotalDiscounted, _taxValue, (PricePresentation)ComboBoxNetGross.SelectedItem, (_isCharged || _addPriceToBasePosition), _isOptionalPosition).ToString("N2");
            }
        }

        /// <summary>
        /// Any exception is logged and swallowed, so a failed amount change leaves the earlier
        /// fields in place instead of crashing the window.
        /// </summary>
        private void HandleAmountChanging()
        {
            try
            {
                if (_isInitialized)
                {
                    // The controller gets both the old _chargedAmount and the new box value, and
                    // may return a new unit price, for example from a quantity scale.
                    PositionUIController.HandleChargedAmountChanging(this, _dataCollection, _position, _chargedAmount, (decimal)NumericUpDownAmount.FloatValue,
                                                                     _anonymousSummaryArticle, _date, _customer, (CalculationBase)ComboBoxCalculationBase.SelectedItem,
                                                                     (PriceGroup)ComboBoxPriceGroup.SelectedItem, _process?.Client, out var price);

                    // The field is updated only after the controller call, so the controller still
                    // sees the previous amount. CalculatePrice below then uses the new one.
                    _chargedAmount = (decimal)NumericUpDownAmount.FloatValue;
                    if (price != null)
                    {
                        TextBoxSinglePrice.Value = price.Value;
                    }

                    CalculatePrice();

                    // Container articles and forms without a position or article report 0 missing.
                    // Otherwise the position's ChargedAmount is cast to int, truncating 2.7 to 2.
                    _amountMissing = _position != null && _position.ArticleSummary != null && _position.ArticleSummary.ArticleVariation != ArticleVariation.Container
                                         ? Position.CalculateMissingAmountCount(_amountAvailableTotal, _amountBookedTotal, (int)_position.ChargedAmount)
                                         : 0;

                    // While the checkbox is checked, the purchasing amount mirrors the sales
                    // amount, converted to float.
                    if (CheckBoxPurchaseQuantityEqualsSalesQuantity.IsChecked == true)
                    {
                        NumericUpDownPurchasingAmount.FloatValue = (float)_chargedAmount;
                    }
                }
            }
            catch (Exception error)
            {
                error.Log();
            }
        }

        /// <summary>
        /// Nothing happens unless both the article and the price group are present. It then looks
        /// up the group price, sets the discount and recalculates.
        /// </summary>
        private void GetPriceForPriceGroup(ArticleSummary summary, PriceGroup priceGroup)
        {
            if (summary != null)
            {
                if (priceGroup != null)
                {
                    var price = ArticleController.GetPriceForPriceGroup(_dataCollection.Configuration, summary, priceGroup, (CalculationBase)ComboBoxCalculationBase.SelectedItem,
                                                                        (PricePresentation)ComboBoxNetGross.SelectedItem, (Tax)ComboBoxTax.SelectedItem,
                                                                        _date,
                                                                        _customer, _process?.Client, _chargedAmount, out var isOfferable, out var isFixPrice, out var discount);

                    TextBoxSinglePrice.Value = price;

                    ShowArticlePrice(summary);

                    if (isOfferable)
                    {
                        // Flat-rate billing with a default discount takes the larger of that
                        // default and the article-type discount; 5 and 10 give 10.
                        if (_billingType == BillingType.FlatRate && _defaultDiscountForFlatRates != null)
                        {
                            TextBoxDiscount.Value = Math.Max(_defaultDiscountForFlatRates.Value, ArticleController.GetDiscountForArticleType(_discounts, summary?.ArticleType));
                        }
                        else
                        {
                            // A positive discount from the price lookup wins. Otherwise the
                            // smaller of the article maximum and the type discount applies; 8 and
                            // 12 give 8. If that result is 0, the current discount is left
                            // unchanged.
                            if (discount > 0)
                            {
                                TextBoxDiscount.Value = discount;
                            }
                            else
                            {
                                var maximumDiscount = Math.Min(summary.GetMaximumDiscount(), ArticleController.GetDiscountForArticleType(_discounts, summary?.ArticleType));
                                if (maximumDiscount > 0)
                                {
                                    TextBoxDiscount.Value = maximumDiscount;
                                }
                            }
                        }
                    }
                    else
                    {
                        // A non-offerable price clears the discount. The box is also disabled just
                        // below.
                        TextBoxDiscount.Value = 0;
                    }

                    EnableDiscount(isOfferable);
                    // The Skonto box follows the price's fix-price flag.
                    CheckBoxSkonto.IsChecked = isFixPrice;

                    CalculatePrice();
                }
            }
        }

        /// <summary>
        /// Repeats the group price lookup only to read its offerable flag; the price, fix-price
        /// flag and discount it returns are ignored.
        /// </summary>
        private void EnableDiscount(ArticleSummary article, PriceGroup priceGroup)
        {
            var price = ArticleController.GetPriceForPriceGroup(_dataCollection.Configuration, article, priceGroup, (CalculationBase)ComboBoxCalculationBase.SelectedItem,
                                                                (PricePresentation)ComboBoxNetGross.SelectedItem, (Tax)ComboBoxTax.SelectedItem,
                                                                _date,
                                                                _customer, _process?.Client, _chargedAmount, out var isOfferable, out var isFixPrice, out var discount);

            EnableDiscount(isOfferable);
        }

        /// <summary>
        /// The discount box's IsEnabled simply equals the argument.
        /// </summary>
        private void EnableDiscount(bool priceIsDiscountable)
        {
            if (priceIsDiscountable)
            {
                TextBoxDiscount.IsEnabled = true;
            }
            else
            {
                TextBoxDiscount.IsEnabled = false;
            }
        }
        #endregion
    }
}
