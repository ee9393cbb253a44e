/*
 * Localizes the article position window, lets the user pick or edit the position's source article
 * through modal dialogs, and reacts to option toggles by updating window state and recalculating
 * the price. The source article choice runs through ProcessArticleDisposalHandler, and its results
 * are copied into fields shared with the rest of the class: _anonymousSummaryArticle,
 * _disposedArticles, _chargedAmount, _isDisposed and _anonymousSummaryHashcode. The tax and
 * account dialogs reload their combo boxes from _dataCollection and select the new entry only if
 * it appears in the reloaded list. The checkbox handlers keep dependent checkboxes consistent and
 * call CalculatePrice where the flag affects pricing.
 */
using IxriNo.Core.Storing;
using CyraRex.Models;
using GoogleMaps.LocationServices;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;


namespace CyraRex.Handler
{
    public partial class ProcessArticlePositionHandler : INotificationWindow
    {
        #region Methods

        /// <summary>
        /// Fills every caption, tooltip and unit label from translation codes; the culture is
        /// initialized before the translator instance is fetched. Both _dataCollection and
        /// _currency must be set before this runs, because their members are read directly further
        /// down.
        /// </summary>
        private void TranslateControls()
        {
            CultureControls.InitializeCulture(_dataCollection);
            var translator = ControlTranslator.Instance(_dataCollection);
            translator.TranslateToolTipOfButton(ImageChooseSourceArticle, "ToolTipChooseSourceArticle");
            translator.TranslateToolTipOfButton(ImageEditArticle, "ToolTipButtonEditArticle");
            var customerPricesToolTipCode = "ToolTipButtonCustomerArticlePriceHistory";
            translator.TranslateToolTipOfButton(ImageCustomerArticlePriceHistory, customerPricesToolTipCode);
            translator.TranslateWindow(this, "TitleArticlePositionHandler");
            translator.TranslateTabItem(TabItemGeneral, "TabItemGeneral");
            translator.TranslateTabItem(TabItemInfo, "TabItemInfo");
            translator.TranslateTabItem(TabItemWorkingDays, "TabItemWorkingDays");
            translator.TranslateTabItem(TabItemDisposal, "TabItemDisposalOverview");
            translator.TranslateTabItem(TabItemImages, "TabItemImages");
            translator.TranslateLabel(LabelImage, "FormImage");
            translator.TranslateLabel(LabelArticleImage, "FormImagesRootArticle");
            translator.TranslateTabItem(TabItemConnectedOrders, "TabItemConnectedOrders");
            translator.TranslateTabItem(TabItemStockMovement, "TabItemArticleDeliveryStatusHelper");
            translator.TranslateLabel(LabelDeliveryDate, "FormDeliveryDate");
            // Here the label code is null and only the third argument is filled; the purchasing
            // sync label further down passes a tooltip code in that third position.
            translator.TranslateLabel(LabelInheritedDeliveryDate, null, "GridInheritedDeliveryDate");
            translator.TranslateLabel(SuggestedPlannedInstallationDateLabel, null, "ToolTipSuggestedPlannedInstallationDate");
            translator.TranslateLabel(LabelSourceArticle, "FormSourceArticle");
            translator.TranslateLabel(NameLabel, "FormName");
            translator.TranslateLabel(ManufacturerLabel, "FormManufacturer");
            translator.TranslateLabel(ManufacturerNameLabel, "FormManufacturerNameShort");
            translator.TranslateLabel(LabelUnit, "FormUnit");
            translator.TranslateLabel(LabelSecondaryUnit, "FormSecondaryUnit");
            translator.TranslateLabel(LabelUseSecondaryUnit, "FormUseSecondaryUnit");
            translator.TranslateLabel(LabelSecondaryUnitExchangeFactor, "FormSecondaryUnitExchangeFactor");
            translator.TranslateLabel(ArticleNumberLabel, "FormBarcode");
            translator.TranslateLabel(PerformancePeriodLabel, "FormPerformancePeriod");
            translator.TranslateLabel(LabelComment, "FormPositionComment");
            translator.TranslateLabel(LabelComment2, "FormPositionComment2");
            translator.TranslateLabel(LabelAmount, "FormAmount");
            translator.TranslateLabel(LabelReservedQuantity, "FormDisposedQuantity");
            translator.TranslateLabel(LabelMarkedForInvoiceAmount, "FormMarkedForInvoiceAmount");
            translator.TranslateToolTip(InfoMarkedForInvoiceAmount, "InfoMarkedForInvoiceAmount");
            translator.TranslateLabel(LabelAvailableQuantity, "FormTotalAmount");
            translator.TranslateLabel(LabelBrokenQuantity, "FormBrokenQuantity");
            translator.TranslateLabel(LabelOrderedQuantityForPosition, "FormOrderedQuantityConnectedPosition");
            // TranslateLabel is given only a label code for these quantity labels, so each tooltip
            // is assigned separately from its own code.
            LabelAvailableQuantity.ToolTip = translator.TranslateCode("ToolTipArticleTotalAmount");
            translator.TranslateLabel(LabelBookedQuantity, "LabelTotalBooked");
            LabelBookedQuantity.ToolTip = translator.TranslateCode("ToolTipArticleTotalBooked");
            translator.TranslateLabel(LabelComingQuantity, "LabelTotalComing");
            LabelComingQuantity.ToolTip = translator.TranslateCode("ToolTipArticleTotalComing");

            // Each of these checkboxes carries two tooltips, one per state, so every option needs
            // a matching Checked and Unchecked code pair; the unchecked set follows below.
            CheckBoxCharge.CheckedToolTip = translator.TranslateCode("CheckedToolTipChargeAndShowPosition");
            CheckBoxHidePrices.CheckedToolTip = translator.TranslateCode("CheckedToolTipHidePrices");
            CheckBoxHideOnPacklist.CheckedToolTip = translator.TranslateCode("CheckedToolTipHideOnPacklist");
            CheckBoxIgnoreForDispo.CheckedToolTip = translator.TranslateCode("CheckedToolTipIgnoreDispo");
            CheckBoxIgnoreForDelivery.CheckedToolTip = translator.TranslateCode("CheckedToolTipIgnoreForDelivery");
            CheckBoxOptionalPosition.CheckedToolTip = translator.TranslateCode("CheckedToolTipOptionalPosition");

            CheckBoxCharge.UncheckedToolTip = translator.TranslateCode("UncheckedToolTipChargeAndShowPosition");
            CheckBoxHidePrices.UncheckedToolTip = translator.TranslateCode("UncheckedToolTipHidePrices");
            CheckBoxHideOnPacklist.UncheckedToolTip = translator.TranslateCode("UncheckedToolTipHideOnPacklist");
            CheckBoxIgnoreForDispo.UncheckedToolTip = translator.TranslateCode("UncheckedToolTipIgnoreDispo");
            CheckBoxIgnoreForDelivery.UncheckedToolTip = translator.TranslateCode("UncheckedToolTipIgnoreForDelivery");
            CheckBoxOptionalPosition.UncheckedToolTip = translator.TranslateCode("UncheckedToolTipOptionalPosition");

            translator.TranslateLabel(LabelValidation, "CaptionValidateErrors");

            translator.TranslateLabel(LabelReservationSummaryChargedAmount, "FormReservationChargedAmount");
            translator.TranslateLabel(LabelReservationSummaryTotalAmount, "FormReservationTotalAmount");
            translator.TranslateLabel(LabelReservationSummaryBookedAmount, "FormReservationBookedAmount");
            translator.TranslateLabel(LabelReservationSummaryAvailableAmount, "FormReservationAvailableAmount");

            translator.TranslateButton(ButtonArticleProcessOverview, "ButtonProcessOverview");
            // Both process overview buttons use the same translation code, so they show identical
            // captions.
            translator.TranslateButton(ButtonArticleProcessOverviewSelling, "ButtonProcessOverview");

            translator.TranslateLabel(LabelWorkingDays, "Workingdays");
            translator.TranslateLabel(LabelAmountDays, "FormAmountDays");
            translator.TranslateButton(ButtonChooseWorkingDays, "ButtonChoose");
            ButtonChooseWorkingDays.ToolTip = translator.TranslateCode("ToolTipButtonChooseWorkingDays");

            translator.TranslateLabel(LabelChargedDays, "FormChargedDays");
            translator.TranslateLabel(LabelRollDays, "FormRollDays");
            translator.TranslateLabel(LabelFactor, "FormFactor");

            translator.TranslateLabel(LabelPlannedRuntime, "FormPlannedRuntime");
            translator.TranslateLabel(LabelPlannedRuntimeStart, "FormDateStart");
            translator.TranslateLabel(LabelPlannedRuntimeEnd, "FormDateEnd");
            DatePickerPlannedRuntimeStart.ToolTip = translator.TranslateCode("ToolTipPlannedRuntimeStart");
            DatePickerPlannedRuntimeEnd.ToolTip = translator.TranslateCode("ToolTipPlannedRuntimeEnd");


            translator.TranslateLabel(LabelRentalScale, "FormRentalScale");
            translator.TranslateLabel(LabelIgnoreDayFactor, "FormDayFactorType");

            translator.TranslateLabel(LabelNetGross, "FormNetGross");
            translator.TranslateLabel(LabelCalculationBase, "FormCalculationBase");
            translator.TranslateLabel(LabelCalculationBaseUnit, "FormCalculationBaseUnitHours");
            translator.TranslateLabel(LabelBillingType, "FormBillingType");
            translator.TranslateLabel(LabelPriceGroup, "FormPriceGroup");
            translator.TranslateLabel(LabelSinglePrice, "FormPrice");
            // The translation holds a format placeholder that is filled with the position
            // currency's ISO code; with a text like "Price in {0}" and currency USD the label
            // reads "Price in USD". The daily flat rate label below is built the same way.
            LabelExchangePrice.Content = string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("FormPriceIn_CurrencyIsoCode"), _currency.IsoCode);

            translator.TranslateLabel(LabelDailyFlatRate, "FormDailyFlatRate");
            LabelExchangeDailyFlatRate.Content = string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("FormDailyFlatRateIn_CurrencyIsoCode"), _currency.IsoCode);
            translator.TranslateLabel(LabelSubtotalPrice, "FormSubtotal");
            translator.TranslateLabel(LabelPacklistNetValue, "FormPacklistNetValue");
            translator.TranslateLabel(LabelPurchasingPriceNormalized, "FormPurchasingPrice");
            translator.TranslateLabel(LabelPurchasingPriceDayFactor, "FormFactor");
            translator.TranslateLabel(LabelPurchasingAmount, "FormPurchasingAmount");
            translator.TranslateLabel(LabelPurchasingPriceSyncToOrder, "FormPurchasingSyncToOrder", "ToolTipPurchasingSyncToOrder");
            translator.TranslateCheckBoxToolTip(CheckBoxPurchasingPriceSyncToOrder, "ToolTipPurchasingSyncToOrder");
            translator.TranslateLabel(LabelPurchaseQuantityEqualsSalesQuantity, "FormPurchaseQuantityEqualsSalesQuantity");
            // Despite the variable name this holds translated text rather than a code; it is
            // fetched once and set on both the label and its info icon.
            var purchaseQuantityEqualsSalesQuantityToolTipCode = _dataCollection.GetTranslation("InfoPurchaseQuantityEqualsSalesQuantity");
            LabelPurchaseQuantityEqualsSalesQuantity.ToolTip = purchaseQuantityEqualsSalesQuantityToolTipCode;
            InfoPurchaseQuantityEqualsSalesQuantity.ToolTip = purchaseQuantityEqualsSalesQuantityToolTipCode;


            translator.TranslateLabel(LabelTargetMargin, "FormTargetMargin");
            translator.TranslateLabel(LabelUseTargetMargin, "FormUseTargetMargin");
            translator.TranslateToolTipOfButton(CheckBoxUseTargetMargin, "ToolTipUseTargetMargin");
            translator.TranslateLabel(PlannedInstallationDateLabel, "FormPlannedInstallationDate");
            translator.TranslateLabel(LabelDiscount, "FormDiscount");
            translator.TranslateLabel(LabelSkonto, "FormSkontoAble");
            translator.TranslateLabel(LabelUseTransportInsurance, "FormTransportInsurance");
            translator.TranslateLabel(LabelIsDirectDelivery, "FormIsDirectDelivery");
            translator.TranslateLabel(LabelIsSecondHand, "FormIsSecondHand");
            translator.TranslateLabel(LabelIsGeneralKickbackable, "FormIsKickbackable");
            translator.TranslateLabel(LabelUseCentralizedOrderPosition, "FormUseCentralizedOrderPosition");
            translator.TranslateLabel(LabelIsCentralizedOrderPosition, "FormIsCentralizedOrderPosition");

            translator.TranslateLabel(LabelSubtotalDiscountedPrice, "FormTotalNet");
            translator.TranslateLabel(LabelCostCenter, "FormCostCenter");
            translator.TranslateLabel(LabelCounterCostCenter, "FormCounterCostCenter");
            translator.TranslateLabel(LabelAccount, "FormAccount");
            translator.TranslateToolTipOfButton(ImageNewAccount, "ToolTipButtonNewAccount");

            translator.TranslateLabel(LabelTax, "FormTax");
            translator.TranslateToolTipOfButton(ImageNewTax, "ToolTipButtonNewTax");
            translator.TranslateLabel(LabelTaxValuePrice, "FormTaxValue");

            translator.TranslateTextBlock(LabelTotalPriceNet, "FormTotalNet");
            translator.TranslateTextBlock(LabelTotalPrice, "FormTotalGross");
            translator.TranslateLabel(LabelFreezeExchangeFactor, "FormFreezeExchangeFactor");

            translator.TranslateLabel(LabelIsRoom, "FormIsRoom");

            translator.TranslateLabel(LabelActivity, "FormActivity");
            translator.TranslateLabel(LabelTaric, "FormTaric");
            translator.TranslateLabel(LabelCountryOfOrigin, "FormCountryOfOrigin");
            translator.TranslateLabel(ProjectNumberLabel, "FormProjectNumber");

            // Expander headers are not handled by the translator, so their text is read from the
            // translation collection directly.
            ExpanderContentInfo1.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridInfo");
            ExpanderContentInfo2.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridInfo2");
            ExpanderContentInfo3.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridInfo3");

            translator.TranslateTabItem(TabItemDirectoryDocuments, "TabItemDirectoryDocuments");
            // The single price and daily flat rate are labelled with the default currency from the
            // settings, while their exchange counterparts, the subtotals, the tax value and the
            // totals use _currency. The total labels are TextBlocks, so they take Text instead of
            // Content.
            LabelExchangePriceUnit.Content = _currency.IsoCode;
            LabelExchangeDailyFlatRateUnit.Content = _currency.IsoCode;
            LabelSinglePriceUnit.Content = _dataCollection.IxriNoSettings.DefaultCurrency.IsoCode;
            LabelDailyFlatRateUnit.Content = _dataCollection.IxriNoSettings.DefaultCurrency.IsoCode;
            LabelSubtotalPriceUnit.Content = _currency.IsoCode;
            LabelSubtotalDiscountedPriceUnit.Content = _currency.IsoCode;
            LabelTaxValuePriceUnit.Content = _currency.IsoCode;
            LabelTotalPriceUnitNet.Text = _currency.IsoCode;
            LabelTotalPriceUnit.Text = _currency.IsoCode;
            LabelPacklistNetValueUnit.Content = _currency.IsoCode;
            LabelPurchasingPriceNormalizedUnit.Content = _currency.IsoCode;

            translator.TranslateLabel(LabelHeadlineSelectedArticles, "FormSelectedArticles");
            translator.TranslateButton(ButtonSelectConnectedPosition, "ButtonSelectConnectedPosition");

            translator.TranslateButton(ButtonNewSerial, "ButtonAddSerial");
            translator.TranslateButton(ButtonDeleteSerial, "ButtonRemoveSerial");
            translator.TranslateTabItem(TabItemSerials, "TabSerials");

            translator.TranslateButton(ButtonEditArticle, "ButtonEdit");

            translator.TranslateButton(SaveButton, "ButtonSave");
            translator.TranslateButton(CancelButton, "ButtonCancel");
            translator.TranslateButton(ApplyButton, "ButtonApply");
        }

        /// <summary>
        /// Opens the disposal dialog modally and, when it is saved with an article, makes that
        /// article the position's source article, optionally taking its master data into the form.
        /// </summary>
        private void ChooseSourceArticle()
        {
            // A crew or transport position that already holds disposed articles cannot change its
            // source article; the user gets an info message and the dialog is never opened.
            if (_anonymousSummaryArticle != null && _anonymousSummaryArticle.ArticleType.In(ArticleType.Crew, ArticleType.Transport) && _disposedArticles != null && _disposedArticles.Count > 0)
            {
                PopupControls.OkDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDisposedArticlesInCrewOrTransportPositions"), _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDisposedArticlesInCrewOrTransportPositionsHeadline"));
                return;
            }

            ProcessArticleDisposalHandler articleDisposalHandler = null;

            // Gathers the instance-managed articles of every other position in the process,
            // skipping the current one, and hands them to the dialog. Without a process the list
            // stays empty.
            List<ArticleInstance> disposedArticles = new List<ArticleInstance>();
            if (_process != null)
            {
                foreach (Position position in _process.Positions.Where(position => position != _position))
                {
                    // Entries without an Article are filtered out before Summary is read.
                    foreach (var articleInstance in position.Articles.Where(pa => pa.Article != null).Select(pa => pa.Article))
                    {
                        if (articleInstance.Summary.ManagementType == ArticleManagementType.Instance)
                        {
                            disposedArticles.Add(articleInstance);
                        }
                    }
                }


            }

            // With an existing source article, the dialog gets the current article, its disposed
            // articles, the charged amount and the disposal flag so it opens preselected;
            // otherwise it gets only the process context and the collected list.
            if (_anonymousSummaryArticle != null)
            {
                articleDisposalHandler = new ProcessArticleDisposalHandler(_dataCollection, _processType, _processVariation, _types, _workingDays, _anonymousSummaryArticle, _disposedArticles, _chargedAmount, _isDisposed, _process, disposedArticles);
            }
            else
            {
                articleDisposalHandler = new ProcessArticleDisposalHandler(_dataCollection, _processType, _processVariation, _types, _workingDays, disposedArticles);
            }
            // CurrentProcess is set after construction, so both constructor branches end up with
            // the same process.
            articleDisposalHandler.CurrentProcess = _process;

            articleDisposalHandler.Owner = this;
            articleDisposalHandler.ShowDialog();

            // Only a saved dialog with an article changes the position. On cancel the decimal and
            // negative quantity settings and the price display below still run with the unchanged
            // state.
            if (articleDisposalHandler.Saved && articleDisposalHandler.AnonymousSummaryArticle != null)
            {
                if ((articleDisposalHandler.AnonymousSummaryArticle != null) && !string.IsNullOrEmpty(articleDisposalHandler.AnonymousSummaryArticle.Popup))
                    PopupControls.OkDialogue(this, _dataCollection.Configuration,
                        articleDisposalHandler.AnonymousSummaryArticle.Popup,
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("PopupHeaderNotification"));

                // SELLING with instance management shows the disposal tab; CONSUMABLE, or SELLING
                // with mass management, hides it. Any other type or management combination leaves
                // the tab's visibility as it was.
                if (articleDisposalHandler.AnonymousSummaryArticle.ArticleType.Value == "SELLING" && articleDisposalHandler.AnonymousSummaryArticle.ManagementType == ArticleManagementType.Instance)
                {
                    TabItemDisposal.Visibility = Visibility.Visible;
                }
                else if (articleDisposalHandler.AnonymousSummaryArticle.ArticleType.Value == "CONSUMABLE" ||
                    (articleDisposalHandler.AnonymousSummaryArticle.ArticleType.Value == "SELLING" && articleDisposalHandler.AnonymousSummaryArticle.ManagementType == ArticleManagementType.MassArticle))
                {
                    TabItemDisposal.Visibility = Visibility.Collapsed;
                }

                // Only if the user agrees to take the master data are the form fields overwritten
                // from the new article and the calculation base, rental scale and day factor
                // reset.
                var handle = PopupControls.ShowSaveChangesPopup(this, _dataCollection,
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionAcceptMasterData"),
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("TitleAcceptMasterData"),
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonOK"),
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonNo"));
                if (handle)
                {
                    RenderArticleFormForArticles(articleDisposalHandler.AnonymousSummaryArticle, articleDisposalHandler.DisposedArticles);

                    if (articleDisposalHandler.AnonymousSummaryArticle.DefaultDaily)
                    {
                        // Index 0 is used for articles that default to daily calculation and index
                        // 1 for all others, so this depends on the item order in
                        // ComboBoxCalculationBase.
                        ComboBoxCalculationBase.SelectedIndex = 0;
                    }
                    else
                    {
                        ComboBoxCalculationBase.SelectedIndex = 1;
                    }

                    // factor starts at 1 and is passed by ref; GetDayFactorType may change it, but
                    // the factor box only takes the value when the override type comes back.
                    decimal factor = 1m;
                    ComboBoxRentalScale.SelectedItem = articleDisposalHandler.AnonymousSummaryArticle.RentalScale;
                    PositionDayFactorType positionDayFactorType = PositionDayFactorType.GetDayFactorType(articleDisposalHandler.AnonymousSummaryArticle, ref factor);
                    ComboBoxDayFactorType.SelectedItem = positionDayFactorType;
                    if (positionDayFactorType == PositionDayFactorType.OverrideDayFactor)
                    {
                        TextBoxFactor.Value = factor;
                    }
                }

                // These updates run whether or not the master data were taken, so the position
                // always refers to the newly chosen article and its disposed articles.
                TextBoxSourceArticle.Content = articleDisposalHandler.AnonymousSummaryArticle.ToString();
                _isDisposed = articleDisposalHandler.IsDisposed;
                _disposedArticles = articleDisposalHandler.DisposedArticles;
                _anonymousSummaryHashcode = articleDisposalHandler.AnonymousSummaryArticle.Hashcode;

                _anonymousSummaryArticle = articleDisposalHandler.AnonymousSummaryArticle;

                // The amount selected in the dialog becomes the charged amount and is pushed into
                // the amount spinner as a float (2.5 becomes 2.5f). HandleAmountChanging then runs
                // the same follow-up logic as a manual amount change, and the dynamic unit is
                // refreshed for the new article.
                _chargedAmount = articleDisposalHandler.AnonymousMassCheckoutSelectedAmount;
                NumericUpDownAmount.FloatValue = (float)_chargedAmount;
                HandleAmountChanging();
                RefreshDynamicUnit(_anonymousSummaryArticle);
                ImageCustomerArticlePriceHistory.IsEnabled = true;
            }
            // Decimal input is allowed when there is no source article or the article permits
            // decimal quantities; the same rule applies to all three quantity spinners.
            NumericUpDownAmount.EnableFloat = _anonymousSummaryArticle == null || _anonymousSummaryArticle.CanUseDecimalQuantities();
            NumericUpDownPurchasingAmount.EnableFloat = _anonymousSummaryArticle == null || _anonymousSummaryArticle.CanUseDecimalQuantities();
            NumericUpDownReservedQuantity.EnableFloat = _anonymousSummaryArticle == null || _anonymousSummaryArticle.CanUseDecimalQuantities();

            // The amount minimum is raised to 0 only for articles that forbid negative quantities;
            // the minimum is not lowered again here for other articles.
            if (_anonymousSummaryArticle != null && !_anonymousSummaryArticle.CanUseNegativeQuantities())
            {
                NumericUpDownAmount.MinValue = 0;
            }

            // The price is shown for the article returned by the dialog, whether or not it was
            // saved.
            ShowArticlePrice(articleDisposalHandler.AnonymousSummaryArticle);
        }

        /// <summary>
        /// Opens the current source article in the article editor; when OpenArticle returns true,
        /// the user is asked whether to take the master data, and the form is re-rendered from the
        /// current article and its disposed articles. Nothing happens without a source article.
        /// </summary>
        private void EditSourceArticle()
        {
            if (_anonymousSummaryArticle != null)
            {
                ArticleSummary articleSummary = _anonymousSummaryArticle;

                // The finally block stops the splash screen even if setting the state text throws.
                try
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.SplashScreen);
                    SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));
                }
                finally
                {
                    SplashScreenFactory.StopSplashScreen();
                }

                if (ArticleHandlerManager.Instance.OpenArticle(this, _dataCollection, articleSummary))
                {
                    var handle = PopupControls.ShowSaveChangesPopup(this, _dataCollection,
                              _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionAcceptMasterData"),
                              _dataCollection.Configuration.TranslationCollection.GetTranslation("TitleAcceptMasterData"),
                              _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonOK"),
                              _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonNo"));
                    if (handle)
                    {
                        RenderArticleFormForArticles(_anonymousSummaryArticle, _disposedArticles);
                    }
                }
            }
        }

        /// <summary>
        /// Shows the price history of the current source article for _customer in a modal window
        /// owned by this one; without a source article nothing opens.
        /// </summary>
        private void ShowCustomerArticlePriceHistory()
        {
            if (_anonymousSummaryArticle != null)
            {
                try
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.SplashScreen);
                    SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));
                }
                finally
                {
                    SplashScreenFactory.StopSplashScreen();
                }

                var openArticle = new CustomerArticlePriceHistoryHandler(_customer, _anonymousSummaryArticle);
                openArticle.Owner = this;
                openArticle.ShowDialog();
            }
        }

        /// <summary>
        /// Opens the tax editor modally; after a save the tax combo box is reloaded from the full
        /// tax collection. The new tax is selected only if the reloaded items contain it, so the
        /// current selection otherwise stays.
        /// </summary>
        private void AddNewTax()
        {
            var taxWindow = new TaxHandler(_dataCollection);
            taxWindow.Owner = this;
            taxWindow.ShowDialog();

            if (taxWindow.Saved)
            {
                AddItemsForComboBox(ComboBoxTax, _dataCollection.TaxCollection.ToList(), false);
                if (ComboBoxTax.Items.Contains(taxWindow.Tax))
                {
                    ComboBoxTax.SelectedItem = taxWindow.Tax;
                }
            }
        }

        /// <summary>
        /// Opens the account editor modally. The account combo box lists only accounts that have a
        /// tax, ordered by number and then by display text, so the reload and selection happen only
        /// when the saved account has a tax.
        /// </summary>
        private void AddNewAccount()
        {
            var accountWindow = new AccountHandler(_dataCollection, true);
            accountWindow.Owner = this;
            accountWindow.ShowDialog();

            if (accountWindow.Saved && accountWindow.CurrentAccount.Tax != null)
            {
                AddItemsForComboBox(ComboBoxAccount, _dataCollection.Accounts.Where(a => a.Tax != null).OrderBy(a => a.Number).ThenBy(a => a.ToString()).ToList(), true);
                if (ComboBoxAccount.Items.Contains(accountWindow.CurrentAccount))
                {
                    ComboBoxAccount.SelectedItem = accountWindow.CurrentAccount;
                }
                // The resources tab content is cast to RessourcesUserControl and its grids are
                // reloaded so they include the new account.
                RessourcesUserControl ressourcesUserControl = (RessourcesUserControl)TabManager.GetInstantiatedTabManager().GetLayoutDocument(TabManagerTabs.Ressources).Content;
                ressourcesUserControl.RefreshDataGridAll();
            }
        }

        /// <summary>
        /// Stores the inverse of the passed flag, so true leaves the position uncharged and false
        /// charges it, then recalculates the price with the new state.
        /// </summary>
        private void SetPositionCharged(Boolean result)
        {
            _isCharged = !result;
            CalculatePrice();
        }

        /// <summary>
        /// "GENERAL" hides the dynamic amount and its unit label and resets the amount to 1; any
        /// other base shows them and keeps the current amount. In both cases the price is read
        /// again for the given price group.
        /// </summary>
        private void SetCalculationBase(CalculationBase calculationBase, PriceGroup priceGroup)
        {
            if (calculationBase.Value == "GENERAL")
            {
                NumericUpDownDynamicAmount.Visibility = Visibility.Collapsed;
                LabelCalculationBaseUnit.Visibility = Visibility.Collapsed;
                NumericUpDownDynamicAmount.FloatValue = 1;
            }
            else
            {
                NumericUpDownDynamicAmount.Visibility = Visibility.Visible;
                LabelCalculationBaseUnit.Visibility = Visibility.Visible;
            }
            GetPriceForPriceGroup(_anonymousSummaryArticle, priceGroup);
        }

        /// <summary>
        /// These two setters only store the flag; unlike the charged and optional setters, they do
        /// not trigger a price recalculation.
        /// </summary>
        private void SetShowPrices(Boolean show)
        {
            _showPrices = show;
        }

        private void SetShowOnPacklist(Boolean show)
        {
            _showOnPacklist = show;
        }

        /// <summary>
        /// An optional position forces ignore-for-dispo on and locks that checkbox. Unchecking
        /// re-enables it only when the window is not read-only and the user holds the IGNORE_DISPO
        /// process right, and its checked state is not reset. The price is recalculated in both
        /// cases.
        /// </summary>
        private void SetOptionalPosition(Boolean isChecked)
        {
            _isOptionalPosition = isChecked;
            if (isChecked)
            {
                CheckBoxIgnoreForDispo.IsChecked = true;
                CheckBoxIgnoreForDispo.IsEnabled = false;
            }
            else
            {
                CheckBoxIgnoreForDispo.IsEnabled = !IsReadOnly && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "IGNORE_DISPO");
            }
            
            CalculatePrice();
        }

        /// <summary>
        /// Ignoring a position for delivery forces hide-on-packlist on and locks that checkbox.
        /// Unchecking unlocks it unless the window is read-only, but leaves it checked. No flag is
        /// stored and no price is recalculated here.
        /// </summary>
        private void SetIgnoreForDelivery(Boolean isChecked)
        {
            if (isChecked)
            {
                CheckBoxHideOnPacklist.IsChecked = true;
                CheckBoxHideOnPacklist.IsEnabled = false;
            }
            else
            {
                CheckBoxHideOnPacklist.IsEnabled = !IsReadOnly;
            }
        }
        #endregion
    }
}
