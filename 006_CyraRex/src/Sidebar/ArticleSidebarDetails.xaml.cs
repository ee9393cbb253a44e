/*
 * A sidebar control that shows the details of one article: its description, dimensions, purchasing
 * data, selling prices and file information, grouped in expanders. Initialize must run first. It
 * stores the shared DataCollection, fills the net/gross presentation combo box, hides the
 * purchasing and price expanders for users without the read rights, translates the captions and
 * hands every field's controls to RestrictionController. After that, RenderExpanderContentDetails
 * fills the form from an ArticleSummary or an ArticleInstance and remembers both objects for the
 * two event handlers. ResetExpanderContentDetails clears the form between articles. The bulk-price
 * grid lists prices sorted by quantity, converted between net and gross when the combo box differs
 * from how the summary stores its prices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Resources;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models;

namespace CyraRex.Sidebar
{
    public partial class ArticleSidebarDetails
    {
        /// <summary>
        /// Stored by Initialize and read later by AugmentForm (date format, price presentation
        /// lookup), RefreshDataGridPrices and the invoice handler, so Initialize has to run before
        /// any article is rendered or any of these handlers fires.
        /// </summary>
        DataCollection _dataCollection;
        /// <summary>
        /// The last ArticleInstance passed to RenderExpanderContentDetails; the invoice click
        /// handler reads it. Rendering a plain ArticleSummary does not change it.
        /// </summary>
        ArticleInstance _article;
        /// <summary>
        /// The summary currently on screen, whether it was passed directly or came from an
        /// instance; the net/gross selection handler rebuilds the price grid from it.
        /// </summary>
        ArticleSummary _summary;
        /// <summary>
        /// Becomes true at the end of the first Initialize and is never reset; until then the
        /// selection handler ignores selection changes.
        /// </summary>
        bool _isInitialized = false;

        /// <summary>
        /// Only builds the XAML tree; the controls show no data and no translations until
        /// Initialize runs.
        /// </summary>
        public ArticleSidebarDetails()
        {
            InitializeComponent();
        }

        // Refresh form data and expander values with new information
        public void Initialize(DataCollection dataCollection)
        {
            // Kept in the field because TranslateControls and the later render and event methods
            // read the field, not their own parameters.
            _dataCollection = dataCollection;

            // Clearing ItemsSource first detaches the old list, so the combo box rebuilds its
            // items even if the same collection instance comes back. Selecting index 0 afterwards
            // means the combo box never starts without a selection, which RefreshDataGridPrices
            // relies on when it casts SelectedItem.
            ComboBoxViewNetGross.ItemsSource = null;
            ComboBoxViewNetGross.ItemsSource = PricePresentation.GetPricePresentations(_dataCollection.Configuration);
            ComboBoxViewNetGross.SelectedIndex = 0;

            // The file information control gets the collection here; ResetExpanderContentDetails
            // and both AugmentForm overloads later feed it the storable to show.
            FileInformationUserControl.Initialize(dataCollection);

            // The user's combined rights bitmask is checked against the "ARTICLE" /
            // "READ_PURCHASING_PRICES" pair. Hidden, unlike Collapsed, keeps the expander's layout
            // space. This method only ever hides the expander and never sets it back to Visible.
            if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration, 
                _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ_PURCHASING_PRICES"))
            {
                ExpanderContentDetailsExpanderPurchasing.Visibility = Visibility.Hidden;
            }

            // Same check for selling prices, using "READ_SELLING_PRICES"; only the price expander
            // is affected.
            if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ_SELLING_PRICES"))
            {
                ExpanderContentDetailsExpanderPrice.Visibility = Visibility.Hidden;
            }

            // Captions and restriction hookups come after the rights decisions; the order among
            // these calls has no data dependency on the visibility changes.
            TranslateControls(dataCollection);
            EnableRestrictionChecks();

            // Set last, so selection changes raised while the combo box's items and index are
            // replaced above do not reach RefreshDataGridPrices while _summary is still unset.
            _isInitialized = true;
        }

        /// <summary>
        /// Sets the culture first and then takes a translator bound to this collection. Every
        /// caption label, expander and tab item gets a translation key. Unit labels are filled
        /// directly from the configured unit format and default currency and are not translated.
        /// Several keys repeat (FormTax, FormNationalAccount and the other account keys,
        /// FormWeight, the dimension keys), so the article and case tabs and the purchasing and
        /// selling sections show the same wording.
        /// </summary>
        public void TranslateControls(DataCollection dataCollection)
        {
            CultureControls.InitializeCulture(dataCollection);
            // The translator is obtained after InitializeCulture, so it works with the culture
            // that was just set.
            var translator = ControlTranslator.Instance(dataCollection);
            translator.TranslateExpander(ExpanderContentDetailsExpanderDefinition, "ExpanderDefinition");
            translator.TranslateExpander(ExpanderContentDetailsExpanderPurchasing, "ExpanderPurchasing");
            translator.TranslateExpander(ExpanderContentDetailsExpanderPrice, "ExpanderPrice");
            translator.TranslateExpander(ExpanderContentDetailsExpanderInfo, "ExpanderInfo");
            translator.TranslateExpander(ExpanderContentDetailsExpanderFileinformation, "ExpanderFileInformation");

            translator.TranslateLabel(LabelType, "FormType");
            translator.TranslateLabel(LabelVariation, "FormArticleVariation");
            translator.TranslateLabel(LabelGroupng, "FormMaterialGrouping");
            translator.TranslateLabel(LabelArticleNumber, "FormArticleNumber");
            translator.TranslateLabel(LabelSerial, "FormSerialNumber");

            translator.TranslateTabItem(TabItemArticleDimensions, "TabItemArticleDimensions");
            translator.TranslateLabel(LabelHeight, "FormDimensionHeight");
            translator.TranslateLabel(LabelLength, "FormDimensionLength");
            translator.TranslateLabel(WeightLabel, "FormWeight");
            translator.TranslateLabel(LabelWidth, "FormDimensionWidth");
            translator.TranslateLabel(LabelVolume, "FormVolume");

            translator.TranslateTabItem(TabItemCaseDimensions, "TabItemCaseDimensions");
            translator.TranslateLabel(CaseHeightLabel, "FormDimensionHeight");
            translator.TranslateLabel(CaseLengthLabel, "FormDimensionLength");
            translator.TranslateLabel(CaseWeightLabel, "FormWeight");
            translator.TranslateLabel(CaseWidthLabel, "FormDimensionWidth");
            translator.TranslateLabel(CaseLabelVolume, "FormVolume");

            translator.TranslateLabel(LabelBuilt, "FormBuilt");
            translator.TranslateLabel(LabelMileage, "FormMileage");
            translator.TranslateLabel(LabelBroken, "FormIsBroken");
            translator.TranslateLabel(LabelNextCheckupDate, "FormNextCheckupDate");
            translator.TranslateLabel(LabelNextCheckup, "FormNextCheckup");
            translator.TranslateLabel(LabelAddition, "FormArticleAddition");
            translator.TranslateLabel(LabelAddition2, "FormArticleAddition2");
            translator.TranslateLabel(LabelAddition3, "FormArticleAddition3");
            translator.TranslateLabel(LabelDetails, "FormArticleDetails");

            translator.TranslateLabel(LabelPurchasingDate, "FormPurchasingDate");
            translator.TranslateLabel(LabelPurchasingCurrency, "FormPurchasingCurrency");
            translator.TranslateLabel(LabelPurchasingPrice, "FormPurchasingPrice");
            // Starts as the default currency. AugmentForm(ArticleInstance) overwrites it with the
            // article's purchasing currency when one exists, and only this method sets it back.
            LabelPurchasingPriceUnit.Content = dataCollection.IxriNoSettings.DefaultCurrency.IsoCode;
            // Builds the caption from a translation plus the default ISO code; for example, a
            // translation "Price in" and the code "EUR" give "Price in EUR:". The normalized price
            // box next to it is always shown in this default currency.
            LabelPurchasingPriceNormalized.Content = string.Format("{0} {1}:", dataCollection.Configuration.TranslationCollection.GetTranslation("LabelCurrencyPriceIn"), dataCollection.IxriNoSettings.DefaultCurrency.IsoCode);
            LabelPurchasingPriceUnitNormalized.Content = dataCollection.IxriNoSettings.DefaultCurrency.IsoCode;
            translator.TranslateLabel(LabelPurchasingTax, "FormTax");
            translator.TranslateLabel(LabelNationalExpenseAccount, "FormNationalAccount");
            translator.TranslateLabel(LabelInternationalExpenseAccount, "FormInternationalAccount");
            translator.TranslateLabel(LabelEconomicUnionExpenseAccount, "FormEconomicUnionAccount");
            translator.TranslateLabel(LabelFiscalUnityExpenseAccount, "FormFiscalUnityAccount");
            translator.TranslateLabel(LabelSupplier, "FormSupplier");
            translator.TranslateLabel(LabelInvoice, "FormInvoice");
            translator.TranslateLabel(LabelDepreciation, "FormDepreciation");
            translator.TranslateLabel(LabelResidual, "FormResidual");

            translator.TranslateLabel(LabelMinimum, "FormMinimum");
            translator.TranslateLabel(LabelDefaultDaily, "FormDefaultCalculationIsDaily");
            translator.TranslateLabel(LabelViewNetGross, "FormViewNetGross");
            translator.TranslateLabel(LabelTax, "FormTax");
            translator.TranslateLabel(LabelNationalIncomeAccount, "FormNationalAccount");
            translator.TranslateLabel(LabelInternationalIncomeAccount, "FormInternationalAccount");
            translator.TranslateLabel(LabelEconomicUnionIncomeAccount, "FormEconomicUnionAccount");
            translator.TranslateLabel(LabelFiscalUnityIncomeAccount, "FormFiscalUnityAccount");

            // Rebuilds the bulk-price grid columns from the configured general price columns. This
            // reads the _dataCollection field rather than the parameter, so the field must already
            // be set, as Initialize does before calling here.
            DataGridControls.RenderDataGridColumns(DataGridPrices, _dataCollection.Configuration.ArticleGeneralPriceColumns ,true);

            translator.TranslateLabel(LabelInfo, "FormInfo");
            translator.TranslateLabel(LabelInfo2, "FormInfo2");
            translator.TranslateLabel(LabelInfo3, "FormInfo3");
            translator.TranslateLabel(LabelUnitMileage, "MileageHours");
            // Article dimension units: length unit for height, width and length, cubic unit for
            // volume, weight unit for weight.
            UnitHeightLabel.Content = dataCollection.IxriNoSettings.DefaultUnitFormat.LengthUnit;
            UnitWidthLabel.Content = dataCollection.IxriNoSettings.DefaultUnitFormat.LengthUnit;
            UnitLengthLabel.Content = dataCollection.IxriNoSettings.DefaultUnitFormat.LengthUnit;
            LabelVolumeUnit.Content = dataCollection.IxriNoSettings.DefaultUnitFormat.CubicUnit;
            UnitWeightLabel.Content = dataCollection.IxriNoSettings.DefaultUnitFormat.WeightUnit;
            // CaseUnitDepthLabel and CaseUnitAttitudeLabel are the unit labels beside the case
            // height and case width boxes; EnableRestrictionChecks groups them the same way.
            CaseUnitDepthLabel.Content = dataCollection.IxriNoSettings.DefaultUnitFormat.LengthUnit;
            CaseUnitAttitudeLabel.Content = dataCollection.IxriNoSettings.DefaultUnitFormat.LengthUnit;
            CaseUnitLengthLabel.Content = dataCollection.IxriNoSettings.DefaultUnitFormat.LengthUnit;
            CaseLabelVolumeUnit.Content = dataCollection.IxriNoSettings.DefaultUnitFormat.CubicUnit;
            CaseUnitWeightLabel.Content = dataCollection.IxriNoSettings.DefaultUnitFormat.WeightUnit;

            // The residual value unit always stays the default currency; unlike the purchasing
            // price unit, no article data replaces it.
            LabelResidualUnit.Content = dataCollection.IxriNoSettings.DefaultCurrency.IsoCode;
        }

        /// <summary>
        /// Each field's caption label, input control and, where there is one, unit label are handed
        /// to RestrictionController with OwnerType.ArticleSummary and one shared property key, so
        /// whatever the controller applies for that key reaches all of that field's controls
        /// together. Instance-level fields such as ArticleNumber, SerialNumber, Built and
        /// PurchasingDate are also registered under OwnerType.ArticleSummary. LabelInvoice and
        /// TextBoxInvoice are not handed over.
        /// </summary>
        private void EnableRestrictionChecks()
        {
            RestrictionController.EnableRestrictionChecks(LabelType, OwnerType.ArticleSummary, "ArticleType");
            RestrictionController.EnableRestrictionChecks(TextBoxType, OwnerType.ArticleSummary, "ArticleType");

            RestrictionController.EnableRestrictionChecks(LabelVariation, OwnerType.ArticleSummary, "ArticleVariation");
            RestrictionController.EnableRestrictionChecks(TextBoxVariation, OwnerType.ArticleSummary, "ArticleVariation");

            RestrictionController.EnableRestrictionChecks(LabelName, OwnerType.ArticleSummary, "NameTranslated");
            RestrictionController.EnableRestrictionChecks(TextBoxName, OwnerType.ArticleSummary, "NameTranslated");

            RestrictionController.EnableRestrictionChecks(LabelGroupng, OwnerType.ArticleSummary, "ArticleGroup");
            RestrictionController.EnableRestrictionChecks(TextBoxGrouping, OwnerType.ArticleSummary, "ArticleGroup");

            RestrictionController.EnableRestrictionChecks(LabelArticleNumber, OwnerType.ArticleSummary, "ArticleNumber");
            RestrictionController.EnableRestrictionChecks(TextBoxArticleNumber, OwnerType.ArticleSummary, "ArticleNumber");

            RestrictionController.EnableRestrictionChecks(LabelSerial, OwnerType.ArticleSummary, "SerialNumber");
            RestrictionController.EnableRestrictionChecks(TextBoxSerial, OwnerType.ArticleSummary, "SerialNumber");

            // Dimension fields pass three controls (caption, box, unit label) so that the unit
            // text follows the same restriction as the value.
            RestrictionController.EnableRestrictionChecks(LabelHeight, OwnerType.ArticleSummary, "Height");
            RestrictionController.EnableRestrictionChecks(HeightTextBox, OwnerType.ArticleSummary, "Height");
            RestrictionController.EnableRestrictionChecks(UnitHeightLabel, OwnerType.ArticleSummary, "Height");

            RestrictionController.EnableRestrictionChecks(LabelWidth, OwnerType.ArticleSummary, "Width");
            RestrictionController.EnableRestrictionChecks(WidthTextBox, OwnerType.ArticleSummary, "Width");
            RestrictionController.EnableRestrictionChecks(UnitWidthLabel, OwnerType.ArticleSummary, "Width");

            RestrictionController.EnableRestrictionChecks(LabelLength, OwnerType.ArticleSummary, "Length");
            RestrictionController.EnableRestrictionChecks(LengthTextBox, OwnerType.ArticleSummary, "Length");
            RestrictionController.EnableRestrictionChecks(UnitLengthLabel, OwnerType.ArticleSummary, "Length");

            RestrictionController.EnableRestrictionChecks(LabelVolume, OwnerType.ArticleSummary, "Volume");
            RestrictionController.EnableRestrictionChecks(TextBoxVolume, OwnerType.ArticleSummary, "Volume");
            RestrictionController.EnableRestrictionChecks(LabelVolumeUnit, OwnerType.ArticleSummary, "Volume");

            RestrictionController.EnableRestrictionChecks(WeightLabel, OwnerType.ArticleSummary, "Weight");
            RestrictionController.EnableRestrictionChecks(WeightTextBox, OwnerType.ArticleSummary, "Weight");
            RestrictionController.EnableRestrictionChecks(UnitWeightLabel, OwnerType.ArticleSummary, "Weight");

            RestrictionController.EnableRestrictionChecks(CaseHeightLabel, OwnerType.ArticleSummary, "CaseHeight");
            RestrictionController.EnableRestrictionChecks(CaseHeightTextBox, OwnerType.ArticleSummary, "CaseHeight");
            RestrictionController.EnableRestrictionChecks(CaseUnitDepthLabel, OwnerType.ArticleSummary, "CaseHeight");

            RestrictionController.EnableRestrictionChecks(CaseWidthLabel, OwnerType.ArticleSummary, "CaseWidth");
            // CaseAttitudeTextBox is grouped under "CaseWidth", matching AugmentForm, which writes
            // summary.CaseWidth into it.
            RestrictionController.EnableRestrictionChecks(CaseAttitudeTextBox, OwnerType.ArticleSummary, "CaseWidth");
            RestrictionController.EnableRestrictionChecks(CaseUnitAttitudeLabel, OwnerType.ArticleSummary, "CaseWidth");

            RestrictionController.EnableRestrictionChecks(CaseLengthLabel, OwnerType.ArticleSummary, "CaseLength");
            RestrictionController.EnableRestrictionChecks(CaseLengthTextBox, OwnerType.ArticleSummary, "CaseLength");
            RestrictionController.EnableRestrictionChecks(CaseUnitLengthLabel, OwnerType.ArticleSummary, "CaseLength");

            RestrictionController.EnableRestrictionChecks(CaseLabelVolume, OwnerType.ArticleSummary, "CaseVolume");
            RestrictionController.EnableRestrictionChecks(CaseTextBoxVolume, OwnerType.ArticleSummary, "CaseVolume");
            RestrictionController.EnableRestrictionChecks(CaseLabelVolumeUnit, OwnerType.ArticleSummary, "CaseVolume");

            RestrictionController.EnableRestrictionChecks(CaseWeightLabel, OwnerType.ArticleSummary, "CaseWeight");
            RestrictionController.EnableRestrictionChecks(CaseWeightTextBox, OwnerType.ArticleSummary, "CaseWeight");
            RestrictionController.EnableRestrictionChecks(CaseUnitWeightLabel, OwnerType.ArticleSummary, "CaseWeight");

            RestrictionController.EnableRestrictionChecks(LabelBuilt, OwnerType.ArticleSummary, "Built");
            RestrictionController.EnableRestrictionChecks(TextBoxBuilt, OwnerType.ArticleSummary, "Built");

            RestrictionController.EnableRestrictionChecks(LabelMileage, OwnerType.ArticleSummary, "Mileage");
            RestrictionController.EnableRestrictionChecks(TextBoxMileage, OwnerType.ArticleSummary, "Mileage");
            RestrictionController.EnableRestrictionChecks(LabelUnitMileage, OwnerType.ArticleSummary, "Mileage");

            RestrictionController.EnableRestrictionChecks(LabelBroken, OwnerType.ArticleSummary, "IsBroken");
            RestrictionController.EnableRestrictionChecks(CheckBoxBroken, OwnerType.ArticleSummary, "IsBroken");

            RestrictionController.EnableRestrictionChecks(LabelNextCheckup, OwnerType.ArticleSummary, "NextCheckup");
            RestrictionController.EnableRestrictionChecks(TextBoxNextCheckup, OwnerType.ArticleSummary, "NextCheckup");

            RestrictionController.EnableRestrictionChecks(LabelNextCheckupDate, OwnerType.ArticleSummary, "NextCheckupDate");
            RestrictionController.EnableRestrictionChecks(TextBoxNextCheckupDate, OwnerType.ArticleSummary, "NextCheckupDate");

            RestrictionController.EnableRestrictionChecks(LabelAddition, OwnerType.ArticleSummary, "Addition");
            RestrictionController.EnableRestrictionChecks(TextBoxAddition, OwnerType.ArticleSummary, "Addition");

            RestrictionController.EnableRestrictionChecks(LabelAddition2, OwnerType.ArticleSummary, "Addition2");
            RestrictionController.EnableRestrictionChecks(TextBoxAddition2, OwnerType.ArticleSummary, "Addition2");

            RestrictionController.EnableRestrictionChecks(LabelAddition3, OwnerType.ArticleSummary, "Addition3");
            RestrictionController.EnableRestrictionChecks(TextBoxAddition3, OwnerType.ArticleSummary, "Addition3");

            RestrictionController.EnableRestrictionChecks(LabelDetails, OwnerType.ArticleSummary, "Details");
            RestrictionController.EnableRestrictionChecks(TextBoxDetails, OwnerType.ArticleSummary, "Details");

            RestrictionController.EnableRestrictionChecks(LabelPurchasingDate, OwnerType.ArticleSummary, "PurchasingDate");
            RestrictionController.EnableRestrictionChecks(TextBoxPurchasingDate, OwnerType.ArticleSummary, "PurchasingDate");

            RestrictionController.EnableRestrictionChecks(LabelPurchasingCurrency, OwnerType.ArticleSummary, "PurchasingCurrency");
            RestrictionController.EnableRestrictionChecks(TextBoxPurchasingCurrency, OwnerType.ArticleSummary, "PurchasingCurrency");

            RestrictionController.EnableRestrictionChecks(LabelPurchasingPrice, OwnerType.ArticleSummary, "PurchasingPrice");
            RestrictionController.EnableRestrictionChecks(TextBoxPurchasingPrice, OwnerType.ArticleSummary, "PurchasingPrice");
            // The purchasing price unit label shares the "PurchasingPrice" key even though its
            // text changes with the article's currency.
            RestrictionController.EnableRestrictionChecks(LabelPurchasingPriceUnit, OwnerType.ArticleSummary, "PurchasingPrice");

            RestrictionController.EnableRestrictionChecks(LabelPurchasingPriceNormalized, OwnerType.ArticleSummary, "PurchasingPriceNormalized");
            RestrictionController.EnableRestrictionChecks(TextBoxPurchasingPriceNormalized, OwnerType.ArticleSummary, "PurchasingPriceNormalized");
            RestrictionController.EnableRestrictionChecks(LabelPurchasingPriceUnitNormalized, OwnerType.ArticleSummary, "PurchasingPriceNormalized");

            RestrictionController.EnableRestrictionChecks(LabelPurchasingTax, OwnerType.ArticleSummary, "PurchasingTax");
            RestrictionController.EnableRestrictionChecks(TextBoxPurchasingTax, OwnerType.ArticleSummary, "PurchasingTax");

            // All four expense account rows use the single key "ExpenseAccounts", so one
            // restriction on that key covers every one of them.
            RestrictionController.EnableRestrictionChecks(LabelNationalExpenseAccount, OwnerType.ArticleSummary, "ExpenseAccounts");
            RestrictionController.EnableRestrictionChecks(TextBoxNationalExpenseAccount, OwnerType.ArticleSummary, "ExpenseAccounts");

            RestrictionController.EnableRestrictionChecks(LabelInternationalExpenseAccount, OwnerType.ArticleSummary, "ExpenseAccounts");
            RestrictionController.EnableRestrictionChecks(TextBoxInternationalExpenseAccount, OwnerType.ArticleSummary, "ExpenseAccounts");

            RestrictionController.EnableRestrictionChecks(LabelEconomicUnionExpenseAccount, OwnerType.ArticleSummary, "ExpenseAccounts");
            RestrictionController.EnableRestrictionChecks(TextBoxEconomicUnionExpenseAccount, OwnerType.ArticleSummary, "ExpenseAccounts");

            RestrictionController.EnableRestrictionChecks(LabelFiscalUnityExpenseAccount, OwnerType.ArticleSummary, "ExpenseAccounts");
            RestrictionController.EnableRestrictionChecks(TextBoxFiscalUnityExpenseAccount, OwnerType.ArticleSummary, "ExpenseAccounts");

            RestrictionController.EnableRestrictionChecks(LabelSupplier, OwnerType.ArticleSummary, "Supplier");
            RestrictionController.EnableRestrictionChecks(TextBoxSupplier, OwnerType.ArticleSummary, "Supplier");

            RestrictionController.EnableRestrictionChecks(LabelDepreciation, OwnerType.ArticleSummary, "Depreciation");
            RestrictionController.EnableRestrictionChecks(TextBoxDepreciation, OwnerType.ArticleSummary, "Depreciation");

            RestrictionController.EnableRestrictionChecks(LabelResidual, OwnerType.ArticleSummary, "TargetResidualValue");
            RestrictionController.EnableRestrictionChecks(TextBoxResidual, OwnerType.ArticleSummary, "TargetResidualValue");
            RestrictionController.EnableRestrictionChecks(LabelResidualUnit, OwnerType.ArticleSummary, "TargetResidualValue");

            RestrictionController.EnableRestrictionChecks(LabelMinimum, OwnerType.ArticleSummary, "MinimumQuantity");
            RestrictionController.EnableRestrictionChecks(TextBoxMinimum, OwnerType.ArticleSummary, "MinimumQuantity");

            RestrictionController.EnableRestrictionChecks(LabelDefaultDaily, OwnerType.ArticleSummary, "DefaultDaily");
            RestrictionController.EnableRestrictionChecks(CheckBoxDefaultDaily, OwnerType.ArticleSummary, "DefaultDaily");

            // The net/gross combo box sits under "IsGrossPrice" because AugmentForm sets its
            // selection from summary.IsGrossPrice.
            RestrictionController.EnableRestrictionChecks(LabelViewNetGross, OwnerType.ArticleSummary, "IsGrossPrice");
            RestrictionController.EnableRestrictionChecks(ComboBoxViewNetGross, OwnerType.ArticleSummary, "IsGrossPrice");

            RestrictionController.EnableRestrictionChecks(LabelTax, OwnerType.ArticleSummary, "Tax");
            RestrictionController.EnableRestrictionChecks(TextBoxTax, OwnerType.ArticleSummary, "Tax");

            // All four income account rows share the key "IncomeAccount", mirroring the expense
            // accounts.
            RestrictionController.EnableRestrictionChecks(LabelNationalIncomeAccount, OwnerType.ArticleSummary, "IncomeAccount");
            RestrictionController.EnableRestrictionChecks(TextBoxNationalIncomeAccount, OwnerType.ArticleSummary, "IncomeAccount");

            RestrictionController.EnableRestrictionChecks(LabelInternationalIncomeAccount, OwnerType.ArticleSummary, "IncomeAccount");
            RestrictionController.EnableRestrictionChecks(TextBoxInternationalIncomeAccount, OwnerType.ArticleSummary, "IncomeAccount");

            RestrictionController.EnableRestrictionChecks(LabelEconomicUnionIncomeAccount, OwnerType.ArticleSummary, "IncomeAccount");
            RestrictionController.EnableRestrictionChecks(TextBoxEconomicUnionIncomeAccount, OwnerType.ArticleSummary, "IncomeAccount");

            RestrictionController.EnableRestrictionChecks(LabelFiscalUnityIncomeAccount, OwnerType.ArticleSummary, "IncomeAccount");
            RestrictionController.EnableRestrictionChecks(TextBoxFiscalUnityIncomeAccount, OwnerType.ArticleSummary, "IncomeAccount");

            RestrictionController.EnableRestrictionChecks(LabelInfo, OwnerType.ArticleSummary, "Info");
            RestrictionController.EnableRestrictionChecks(TextBoxInfo, OwnerType.ArticleSummary, "Info");

            RestrictionController.EnableRestrictionChecks(LabelInfo2, OwnerType.ArticleSummary, "Info2");
            RestrictionController.EnableRestrictionChecks(TextBoxInfo2, OwnerType.ArticleSummary, "Info2");

            RestrictionController.EnableRestrictionChecks(LabelInfo3, OwnerType.ArticleSummary, "Info3");
            RestrictionController.EnableRestrictionChecks(TextBoxInfo3, OwnerType.ArticleSummary, "Info3");  
        }

        // Empty all text fields, including simple text fields
        public void ResetExpanderContentDetails()
        {
            // Call this before rendering a different article. AugmentForm writes many fields only
            // when the source value is non-null (Built, NextCheckupDate, PurchasingDate, currency,
            // supplier, invoice, depreciation, the non-national accounts, purchasing tax) and only
            // ever makes the account grids visible, so without a reset those fields would keep the
            // previous article's values.
            TextBoxType.Text = string.Empty;
            TextBoxVariation.Text = string.Empty;
            TextBoxName.Text = string.Empty;
            TextBoxGrouping.Text = string.Empty;
            TextBoxArticleNumber.Text = string.Empty;
            TextBoxSerial.Text = string.Empty;
            HeightTextBox.Text = string.Empty;
            WidthTextBox.Text = string.Empty;
            LengthTextBox.Text = string.Empty;
            TextBoxVolume.Text = string.Empty;
            WeightTextBox.Text = string.Empty;
            CaseHeightTextBox.Text = string.Empty;
            CaseAttitudeTextBox.Text = string.Empty;
            CaseLengthTextBox.Text = string.Empty;
            CaseTextBoxVolume.Text = string.Empty;
            CaseWeightTextBox.Text = string.Empty;
            TextBoxBuilt.Text = string.Empty;
            TextBoxMileage.Text = string.Empty;
            // Check boxes go back to unchecked rather than to an indeterminate null.
            CheckBoxBroken.IsChecked = false;
            TextBoxNextCheckup.Text = string.Empty;
            TextBoxNextCheckupDate.Text = string.Empty;
            TextBoxAddition.Text = string.Empty;
            TextBoxAddition2.Text = string.Empty;
            TextBoxAddition3.Text = string.Empty;
            TextBoxDetails.Text = string.Empty;

            TextBoxPurchasingDate.Text = string.Empty;
            TextBoxPurchasingCurrency.Text = string.Empty;
            TextBoxPurchasingPrice.Text = string.Empty;
            TextBoxPurchasingPriceNormalized.Text = string.Empty;
            TextBoxPurchasingTax.Text = string.Empty;
            // Hidden here and made visible again by AugmentForm only when the summary has a
            // national expense account.
            GridExpenseAccounts.Visibility = Visibility.Hidden;
            TextBoxNationalExpenseAccount.Text = string.Empty;
            TextBoxInternationalExpenseAccount.Text = string.Empty;
            TextBoxEconomicUnionExpenseAccount.Text = string.Empty;
            TextBoxFiscalUnityExpenseAccount.Text = string.Empty;
            TextBoxSupplier.Text = string.Empty;
            TextBoxInvoice.Text = string.Empty;
            TextBoxDepreciation.Text = string.Empty;
            TextBoxResidual.Text = string.Empty;

            TextBoxMinimum.Text = string.Empty;
            CheckBoxDefaultDaily.IsChecked = false;
            // Back to the first presentation, the same starting point Initialize uses.
            ComboBoxViewNetGross.SelectedIndex = 0;
            TextBoxTax.Text = string.Empty;
            // Same rule as the expense grid: shown again only for a summary with a national income
            // account.
            GridIncomeAccounts.Visibility = Visibility.Hidden;
            TextBoxNationalIncomeAccount.Text = string.Empty;
            TextBoxInternationalIncomeAccount.Text = string.Empty;
            TextBoxEconomicUnionIncomeAccount.Text = string.Empty;
            TextBoxFiscalUnityIncomeAccount.Text = string.Empty;
            // Dropping ItemsSource empties the price grid; RefreshDataGridPrices fills it again.
            DataGridPrices.ItemsSource = null;
            TextBoxInfo.Text = string.Empty;
            TextBoxInfo2.Text = string.Empty;
            TextBoxInfo3.Text = string.Empty;
            // Passes null in place of a storable so the file information control drops the
            // previous article.
            FileInformationUserControl.DisplayFileInformationForStorable(null);
        }

        // Fill expander with values from the article summary or article instance
        public void RenderExpanderContentDetails(DataCollection dataCollection, object article, bool full=true)
        {
            // Dispatches on the runtime type. Any other object, including null (for which "is" is
            // false), leaves the form unchanged. The dataCollection and full parameters are not
            // read here; the stored field is used instead.
            if (article is ArticleSummary)
                AugmentForm(article as ArticleSummary);
            else if (article is ArticleInstance)
            {
                // The summary part runs first, then the instance fields. Both overloads send a
                // storable to the file information control, and the last call wins, so an instance
                // shows its own file information. The summary call also sets _summary, which the
                // price handler needs.
                AugmentForm(((ArticleInstance)article).Summary);
                AugmentForm((ArticleInstance)article);
            }
        }

        private void AugmentForm(ArticleSummary summary)
        {
            // Stored before any control is touched, so the price-presentation handler, which reads
            // this field, works on the summary now being shown.
            _summary = summary;

            // Null-conditional ToString leaves the box text null when the type, variation or group
            // reference is missing.
            TextBoxType.Text = summary.ArticleType?.ToString();
            TextBoxVariation.Text = summary.ArticleVariation?.ToString();
            TextBoxName.Text = summary.Name;
            TextBoxGrouping.Text = summary.ArticleGroup?.ToString();
            // "N2" uses the current culture with two decimals and group separators; for example,
            // 1234.5 becomes "1,234.50" in en-US.
            HeightTextBox.Text = summary.Height.ToString("N2");
            WidthTextBox.Text = summary.Width.ToString("N2");
            LengthTextBox.Text = summary.Length.ToString("N2");
            TextBoxVolume.Text = summary.Volume.ToString("N2");
            WeightTextBox.Text = summary.Weight.ToString("N2");
            CaseHeightTextBox.Text = summary.CaseHeight.ToString("N2");
            CaseAttitudeTextBox.Text = summary.CaseWidth.ToString("N2");
            CaseLengthTextBox.Text = summary.CaseLength.ToString("N2");
            CaseTextBoxVolume.Text = summary.CaseVolume.ToString("N2");
            CaseWeightTextBox.Text = summary.CaseWeight.ToString("N2");
            TextBoxAddition.Text = summary.Addition;
            TextBoxAddition2.Text = summary.Addition2;
            TextBoxAddition3.Text = summary.Addition3;
            // The grid is built against the combo box's current selection, which at this point is
            // still whatever the previous article, Reset or Initialize left there; the combo box
            // is set to this summary's presentation only further down.
            RefreshDataGridPrices(summary);
            TextBoxInfo.Text = summary.Info;
            TextBoxInfo2.Text = summary.Info2;
            TextBoxInfo3.Text = summary.Info3;
            TextBoxDetails.Text = summary.Details; 

            // The purchasing tax defaults to the summary's own Tax, but a national expense account
            // overrides it with that account's tax. For example, a summary with Tax A and a
            // national account carrying Tax B shows B. The other three expense accounts are shown
            // only inside this branch, so without a national account they are never displayed even
            // when set.
            Tax expenseTax = summary.Tax;
            if (summary.NationalExpenseAccount != null)
            {
                expenseTax = summary.NationalExpenseAccount.Tax;
                GridExpenseAccounts.Visibility = Visibility.Visible;
                TextBoxNationalExpenseAccount.Text = summary.NationalExpenseAccount.ToString();
                if (summary.InternationalExpenseAccount != null)
                    TextBoxInternationalExpenseAccount.Text = summary.InternationalExpenseAccount.ToString();
                if (summary.EconomicUnionExpenseAccount != null)
                    TextBoxEconomicUnionExpenseAccount.Text = summary.EconomicUnionExpenseAccount.ToString();
                if (summary.FiscalUnityExpenseAccount != null)
                    TextBoxFiscalUnityExpenseAccount.Text = summary.FiscalUnityExpenseAccount.ToString();
            }
            // Written only when some tax was found; otherwise the box keeps its earlier text,
            // which is why a reset beforehand matters.
            if (expenseTax != null)
            {
                TextBoxPurchasingTax.Text = expenseTax.ToString();
            }

            // Default ToString, not "N2", so the minimum quantity appears without forced decimals.
            TextBoxMinimum.Text = summary.MinimumQuantity.ToString();
            CheckBoxDefaultDaily.IsChecked = summary.DefaultDaily;
            // Convert.ToInt32 turns true into 1 and false into 0, which selects the presentation
            // matching how this summary stores its prices.
            ComboBoxViewNetGross.SelectedItem = PricePresentation.GetPricePresentation(_dataCollection.Configuration, Convert.ToInt32(summary.IsGrossPrice));

            // The same override pattern as for purchasing, now with the national income account.
            // Unlike the purchasing tax, TextBoxTax is always written: it becomes null when
            // neither the summary nor the account has a tax.
            Tax incomeTax = summary.Tax;
            if (summary.NationalIncomeAccount != null)
            {
                incomeTax = summary.NationalIncomeAccount.Tax;
                GridIncomeAccounts.Visibility = Visibility.Visible;
                TextBoxNationalIncomeAccount.Text = summary.NationalIncomeAccount.ToString();
                if (summary.InternationalIncomeAccount != null)
                    TextBoxInternationalIncomeAccount.Text = summary.InternationalIncomeAccount.ToString();
                if (summary.EconomicUnionIncomeAccount != null)
                    TextBoxEconomicUnionIncomeAccount.Text = summary.EconomicUnionIncomeAccount.ToString();
                if (summary.FiscalUnityIncomeAccount != null)
                    TextBoxFiscalUnityIncomeAccount.Text = summary.FiscalUnityIncomeAccount.ToString();
            }

            TextBoxTax.Text = incomeTax?.ToString();

            // Shows the summary's files; for an instance this is immediately replaced by the
            // instance overload.
            FileInformationUserControl.DisplayFileInformationForStorable(summary);
        }

        /// <summary>
        /// Fills only the fields that belong to one concrete article. It expects the summary
        /// overload to have run first for the shared fields, _summary and the price grid, as
        /// RenderExpanderContentDetails does.
        /// </summary>
        private void AugmentForm(ArticleInstance article)
        {
            // Remembered for the invoice click handler.
            _article = article;

            TextBoxArticleNumber.Text = article.ArticleNumber;
            TextBoxSerial.Text = article.SerialNumber;
            // Dates use the configured date format string; a null date leaves the box unchanged.
            if (article.Built != null)
                TextBoxBuilt.Text = article.Built.Value.ToString(_dataCollection.Configuration.DateFormat.DateFormat);
            TextBoxMileage.Text = article.Mileage.ToString("N2");
            CheckBoxBroken.IsChecked = article.IsBroken;
            TextBoxNextCheckup.Text = article.NextCheckup;
            if (article.NextCheckupDate != null)
                TextBoxNextCheckupDate.Text = article.NextCheckupDate.Value.ToString(_dataCollection.Configuration.DateFormat.DateFormat);

            if (article.PurchasingDate != null)
                TextBoxPurchasingDate.Text = article.PurchasingDate.Value.ToString(_dataCollection.Configuration.DateFormat.DateFormat);
            // When the article was bought in a specific currency, the unit label beside the
            // purchasing price switches from the default currency to that currency's ISO code,
            // while the normalized price keeps the default currency.
            if (article.PurchasingCurrency != null)
            {
                TextBoxPurchasingCurrency.Text = article.PurchasingCurrency.ToString();
                LabelPurchasingPriceUnit.Content = article.PurchasingCurrency.IsoCode;
            }
            // The raw price is in the purchasing currency and the normalized price is in the
            // default currency, both with two decimals.
            TextBoxPurchasingPrice.Text = article.PurchasingPrice.ToString("N2");
            TextBoxPurchasingPriceNormalized.Text = article.PurchasingPriceNormalized.ToString("N2");
            if (article.Person != null)
                TextBoxSupplier.Text = article.Person.ToString();
            if (article.Invoice != null)
                TextBoxInvoice.Text = article.Invoice.ToString();
            if (article.Depreciation != null)
                TextBoxDepreciation.Text = article.Depreciation.ToString();
            // Default ToString, not "N2", so the number of decimals depends on the value.
            TextBoxResidual.Text = article.CalculatedResidualValue.ToString();

            // Overrides the summary's file information set a moment earlier in the summary
            // overload.
            FileInformationUserControl.DisplayFileInformationForStorable(article);        
        }

        /// <summary>
        /// Does nothing until an instance with an invoice has been rendered. Any exception is
        /// logged and not rethrown, so a failed save does not escape the mouse event.
        /// </summary>
        private void ImageOpenInvoice_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_article != null && _article.Invoice != null)
                {
                    // Passes the shared collection, the invoice and true to the general handler's
                    // save routine.
                    GeneralHandlerController.SaveFileToHarddrive(_dataCollection, _article.Invoice, true);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Rebuilds the price grid whenever the net/gross selection changes, but only after
        /// Initialize has finished. Errors are logged and swallowed, like in the invoice handler.
        /// </summary>
        private void ComboBoxFilterSuppliesPricePresentation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    RefreshDataGridPrices(_summary);
                }    
            }
            catch (Exception exception)
            {
                exception.Log();
            }

        }

        /// <summary>
        /// Fills the bulk-price grid for the given summary in the presentation chosen in the combo
        /// box. Prices are converted only when that choice differs from the presentation the
        /// summary stores its prices in and the summary has a tax to convert with; otherwise the
        /// stored prices are shown as they are.
        /// </summary>
        private void RefreshDataGridPrices(ArticleSummary summary)
        {
            // Cleared first so that the grid never shows the previous list while the new one is
            // built.
            DataGridPrices.ItemsSource = null;
            // Compares the selected presentation with the one looked up from summary.IsGrossPrice
            // (1 for true, 0 for false). For example, a summary storing gross prices with "net"
            // selected, and with a tax, takes the conversion branch; the same summary with "gross"
            // selected, or with no tax, falls through to the unconverted list.
            if ((PricePresentation)ComboBoxViewNetGross.SelectedItem != 
                PricePresentation.GetPricePresentation(_dataCollection.Configuration, Convert.ToInt32(summary.IsGrossPrice)) &&
                summary.Tax != null)
            {
                // New BulkPrice objects are built, so the conversion never changes the summary's
                // own bulk prices.
                List<BulkPrice> bulkPrices = new List<BulkPrice>();
                for (int i = 0; i < summary.BulkPrices.Count; i++)
                {
                    BulkPrice bulkPrice = new BulkPrice();
                    bulkPrice.BulkQuantity = summary.BulkPrices[i].BulkQuantity;

                    // Each of the ten price amounts is converted from the summary's stored
                    // presentation using the summary's tax; the same source presentation is looked
                    // up again for every field.
                    bulkPrice.Price1GeneralPrice = Supply.ConvertPriceNetGross(summary.BulkPrices[i].Price1GeneralPrice, PricePresentation.GetPricePresentation(_dataCollection.Configuration, Convert.ToInt32(summary.IsGrossPrice)), summary.Tax);
                    bulkPrice.Price2GeneralPrice = Supply.ConvertPriceNetGross(summary.BulkPrices[i].Price2GeneralPrice, PricePresentation.GetPricePresentation(_dataCollection.Configuration, Convert.ToInt32(summary.IsGrossPrice)), summary.Tax);
                    bulkPrice.Price3GeneralPrice = Supply.ConvertPriceNetGross(summary.BulkPrices[i].Price3GeneralPrice, PricePresentation.GetPricePresentation(_dataCollection.Configuration, Convert.ToInt32(summary.IsGrossPrice)), summary.Tax);
                    bulkPrice.Price4GeneralPrice = Supply.ConvertPriceNetGross(summary.BulkPrices[i].Price4GeneralPrice, PricePresentation.GetPricePresentation(_dataCollection.Configuration, Convert.ToInt32(summary.IsGrossPrice)), summary.Tax);
                    bulkPrice.Price5GeneralPrice = Supply.ConvertPriceNetGross(summary.BulkPrices[i].Price5GeneralPrice, PricePresentation.GetPricePresentation(_dataCollection.Configuration, Convert.ToInt32(summary.IsGrossPrice)), summary.Tax);

                    bulkPrice.Price1DynamicPrice = Supply.ConvertPriceNetGross(summary.BulkPrices[i].Price1DynamicPrice, PricePresentation.GetPricePresentation(_dataCollection.Configuration, Convert.ToInt32(summary.IsGrossPrice)), summary.Tax);
                    bulkPrice.Price2DynamicPrice = Supply.ConvertPriceNetGross(summary.BulkPrices[i].Price2DynamicPrice, PricePresentation.GetPricePresentation(_dataCollection.Configuration, Convert.ToInt32(summary.IsGrossPrice)), summary.Tax);
                    bulkPrice.Price3DynamicPrice = Supply.ConvertPriceNetGross(summary.BulkPrices[i].Price3DynamicPrice, PricePresentation.GetPricePresentation(_dataCollection.Configuration, Convert.ToInt32(summary.IsGrossPrice)), summary.Tax);
                    bulkPrice.Price4DynamicPrice = Supply.ConvertPriceNetGross(summary.BulkPrices[i].Price4DynamicPrice, PricePresentation.GetPricePresentation(_dataCollection.Configuration, Convert.ToInt32(summary.IsGrossPrice)), summary.Tax);
                    bulkPrice.Price5DynamicPrice = Supply.ConvertPriceNetGross(summary.BulkPrices[i].Price5DynamicPrice, PricePresentation.GetPricePresentation(_dataCollection.Configuration, Convert.ToInt32(summary.IsGrossPrice)), summary.Tax);

                    // The discountable flags are copied unchanged; only amounts depend on net or
                    // gross.
                    bulkPrice.Price1GeneralIsDiscountable = summary.BulkPrices[i].Price1GeneralIsDiscountable;
                    bulkPrice.Price2GeneralIsDiscountable = summary.BulkPrices[i].Price2GeneralIsDiscountable;
                    bulkPrice.Price3GeneralIsDiscountable = summary.BulkPrices[i].Price3GeneralIsDiscountable;
                    bulkPrice.Price4GeneralIsDiscountable = summary.BulkPrices[i].Price4GeneralIsDiscountable;
                    bulkPrice.Price5GeneralIsDiscountable = summary.BulkPrices[i].Price5GeneralIsDiscountable;

                    bulkPrice.Price1DynamicIsDiscountable = summary.BulkPrices[i].Price1DynamicIsDiscountable;
                    bulkPrice.Price2DynamicIsDiscountable = summary.BulkPrices[i].Price2DynamicIsDiscountable;
                    bulkPrice.Price3DynamicIsDiscountable = summary.BulkPrices[i].Price3DynamicIsDiscountable;
                    bulkPrice.Price4DynamicIsDiscountable = summary.BulkPrices[i].Price4DynamicIsDiscountable;
                    bulkPrice.Price5DynamicIsDiscountable = summary.BulkPrices[i].Price5DynamicIsDiscountable;

                    bulkPrices.Add(bulkPrice);
                }
                // Sorted ascending by BulkQuantity into a new list, for example quantities 10, 1,
                // 5 show as 1, 5, 10. OrderBy is stable, so rows with equal quantities keep their
                // order. The return keeps the unconverted assignment below from replacing this
                // list.
                DataGridPrices.ItemsSource = bulkPrices.OrderBy(bp => bp.BulkQuantity).ToList();
                return;
            }

            // The unconverted path shows the summary's own BulkPrice objects, again ordered by
            // quantity; the summary's list itself stays in its original order, and an empty list
            // gives an empty grid.
            DataGridPrices.ItemsSource = summary.BulkPrices.OrderBy(bp => bp.BulkQuantity).ToList();
        }
    }
}
