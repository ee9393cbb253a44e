/*
 * A WPF dialog for creating or editing a supply record for an article, with a live price
 * calculation. It fills the form from defaults or from an existing Supply, and on save writes the
 * form back into Supply objects collected in Supplies. Each data constructor calls Initialize,
 * which builds the controls and, in edit mode, copies the supply in. Only afterwards does the
 * constructor set _isInitialized, so the tax and net/gross selection handlers skip recalculation
 * while the form is being filled. The price handlers share the parsed values in _listPrice,
 * _discount, _shipping, _skonto and _currencyExchangeFactor. Routed commands, gated by IsReadOnly,
 * the edit mode and user rights, drive the supplier list and the save, apply and cancel paths, and
 * every save goes through ValidateFormAndSave.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using CyraRex.Handler;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace CyraRex.Handler {
  /// <summary>
  /// Logique d'interaction pour SupplyHandler.xaml
  /// </summary>
  public partial class SupplyHandler : Window, ISupplyHandler {
    /// <summary>
    /// Set at the end of each data constructor, after Initialize has run; until then the net/gross
    /// and tax selection handlers skip recalculating, because the controls they read may not be
    /// filled yet.
    /// </summary>
    private bool _isInitialized = false;
    /// <summary>
    /// True once a save through the save button, the apply command or the closing question
    /// succeeded; Window_Closing reads it to skip its save question.
    /// </summary>
    public bool Saved { get { return _saved; } }
    /// <summary>
    /// Article the supply belongs to, set by PreselectSummary or the article chooser. IsValid
    /// requires it while _validateArticle is true, and Save copies its hashcode into the supply and
    /// uses its document path as the base of the supply's directory path.
    /// </summary>
    public ArticleSummary ParentArticleSummary { get; set; }
    /// <summary>
    /// Optional second article, chosen only among regular rental articles; Save places it in
    /// ExternalSummary of the written supply and of every clone.
    /// </summary>
    public ArticleSummary ExternalArticle { get; set; }
    /// <summary>
    /// Result of the dialog for callers: in edit mode it holds the one edited supply, and in new
    /// mode Save appends one clone per listed supplier, or a single clone without supplier.
    /// </summary>
    public List<Supply> Supplies { get; private set; }
    /// <summary>
    /// While true, IsValid refuses to save without a ParentArticleSummary.
    /// </summary>
    private bool _validateArticle = true;

    private DataCollection _dataCollection;
    private bool _saved;
    /// <summary>
    /// Factor from the selected currency to the default currency, which CalculatePrice multiplies
    /// into the normalized price; ShowCurrencyExchangeFactorWindow resets it to 1 for the default
    /// currency and takes it from the calculator dialog otherwise.
    /// </summary>
    private decimal _currencyExchangeFactor;
    private EditMode _editMode;
    private ControlTranslator _controlTranslator;
    /// <summary>
    /// Last values parsed by PricesAreValid. The net/gross switch converts the text boxes from
    /// these stored values rather than from the current text, so they must be refreshed by a prior
    /// price check.
    /// </summary>
    private decimal _listPrice, _discount, _shipping, _skonto;

    /// <summary>
    /// Suppliers bound to the supplier grid. In new mode each entry yields its own supply on save,
    /// and in edit mode only the first entry is stored on the supply.
    /// </summary>
    public ObservableCollection<Supplier> Supplier { get; set; }

    /// <summary>
    /// These commands are bound to handlers, buttons and key gestures in HandleCommandBindings.
    /// </summary>
    public RoutedCommand CommandNewSupplier = new RoutedCommand();
    public RoutedCommand CommandEditSupplier = new RoutedCommand();
    public RoutedCommand CommandSelectSupplier = new RoutedCommand();
    public RoutedCommand CommandRemoveSupplier = new RoutedCommand();
    public RoutedCommand CommandNewCostCenter = new RoutedCommand();
    public RoutedCommand CommandNewCounterCostCenter = new RoutedCommand();
    public RoutedCommand CommandCurrency = new RoutedCommand();
    public RoutedCommand CommandSave = new RoutedCommand();
    public RoutedCommand CommandCancel = new RoutedCommand();
    public RoutedCommand CommandApply = new RoutedCommand();

    /// <summary>
    /// Only loads the XAML; none of the data setup in Initialize runs, so no commands are bound and
    /// the combos stay empty.
    /// </summary>
    public SupplyHandler() {
      InitializeComponent();
    }

    /// <summary>
    /// Empty form for a new supply; the apply button starts disabled, and since CanApply mirrors
    /// that state, the apply command starts unavailable too.
    /// </summary>
    public SupplyHandler(DataCollection dataCollection) {
      // New!
      Initialize(dataCollection);
      _editMode = EditMode.New;
      ApplyButton.IsEnabled = false;
      _isInitialized = true;
    }

    /// <summary>
    /// The supply is loaded before Initialize so its fields are present when the form is filled;
    /// the edit mode Initialize already set is assigned again here.
    /// </summary>
    public SupplyHandler(DataCollection dataCollection, Supply supply) {
      // Edit supply, let DC relate to supply itself!
      supply.Load(false, true);
      Initialize(dataCollection, supply);
      _editMode = EditMode.Edit;
      _isInitialized = true;
    }

    /// <summary>
    /// New supply with the given suppliers already in the grid; on save each of them receives its
    /// own supply.
    /// </summary>
    public SupplyHandler(DataCollection dataCollection, List<Supplier> supplier) {
      // New for supplier (person handler)
      Initialize(dataCollection, null, supplier);
      _editMode = EditMode.New;
      ApplyButton.IsEnabled = false;
      _isInitialized = true;
    }

    /// <summary>
    /// Builds the whole form. InitializeComponent must come first because every later step writes
    /// to XAML controls. The currency, net/gross and tax combos are filled before
    /// RenderPropertiesContainerControl copies an edited supply in, and CalculatePrice is then
    /// called directly, because the selection handlers stay silent until the constructor sets
    /// _isInitialized.
    /// </summary>
    public void Initialize(DataCollection dataCollection, Supply supply = null, List<Supplier> supplier = null) {
      InitializeComponent();
      if (supply == null) {
        _editMode = EditMode.New;
      }
      else {
        _editMode = EditMode.Edit;
      }

      CultureControls.InitializeCulture(dataCollection);
      _controlTranslator = ControlTranslator.Instance(dataCollection);

      _dataCollection = dataCollection;

      Supplier = new ObservableCollection<Supplier>();
      // AddUniqueRange drops suppliers already in the list, so a passed list with repeats yields
      // one grid row each.
      if (supplier != null && supplier.Count > 0) {
        Supplier.AddUniqueRange(supplier);
      }

      DataGridSupplier.ItemsSource = Supplier;
      DataGridSupplier.Columns.Clear();
      // Existing columns are cleared and rebuilt from the configured supplier column set.
      DataGridControls.RenderDataGridColumns(DataGridSupplier, _dataCollection.Configuration.SupplySupplierColumns);

      ComboBoxCurrency.ItemsSource = Currency.GetCurrencies();
      // The currency starts as the first supplier's currency, falling back to the default currency
      // when there is no supplier or its currency is null.
      ComboBoxCurrency.SelectedItem = Supplier.FirstOrDefault()?.Currency ?? _dataCollection.IxriNoSettings.DefaultCurrency;
      RenderCurrencyLabel(_dataCollection.IxriNoSettings.DefaultCurrency);

      // Supplies starts empty in new mode and holds the edited supply in edit mode; Save uses its
      // first entry as the base when one is present.
      Supplies = new List<Supply>();
      if (supply != null) {
        Supplies.Add(supply);
      }

      // Label text joins a translation with the default currency's ISO code; for example, a
      // translation "Price in" and code EUR give "Price in EUR:".
      _controlTranslator.TranslateLabel(PurchasingPriceNormalizedLabel, string.Format("{0} {1}:",
                      _dataCollection.Configuration.TranslationCollection.GetTranslation("LabelCurrencyPriceIn"),
                      _dataCollection.IxriNoSettings.DefaultCurrency.IsoCode));
      PurchasingPriceNormalizedUnitLabel.Content = _dataCollection.IxriNoSettings.DefaultCurrency.IsoCode;
      PurchasingPriceNormalizedNetGrossConvertedUnitLabel.Content = _dataCollection.IxriNoSettings.DefaultCurrency.IsoCode;

      // Index 0 selects the first presentation, which SetNetGrossConvertedViewLabel needs because
      // it casts SelectedItem and reads its Value.
      ComboBoxViewNetGross.ItemsSource = PricePresentation.GetPricePresentations(_dataCollection.Configuration);
      ComboBoxViewNetGross.SelectedIndex = 0;
      SetNetGrossConvertedViewLabel();

      DocumentUserControl.Initialize(_dataCollection, this, OwnerType.Supply);

      // The directory documents control receives the result of checking the user's ARTICLE EDIT
      // right.
      DirectoryDocumentsUserControl.Initialize(_dataCollection, this, UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "EDIT"));

      ImageUserControl.Initialize(_dataCollection, this, OwnerType.Supply);

      NoticeUserControl.Initialize(_dataCollection, this, OwnerType.Supply);

      // Section: general information
      AddItemsForComboBox(ComboBoxCostCenter, _dataCollection.CostCenters.OrderBy(c => c.Number).ToList(), true);
      // Both cost center combos list the same centers ordered by number, each with an empty first
      // entry that Save turns into no cost center.
      AddItemsForComboBox(ComboBoxCounterCostCenter, _dataCollection.CostCenters.OrderBy(c => c.Number).ToList(), true);

      // Section: Expense Account
      AccountSelector.Initialize(this, _dataCollection);

      // Section: pricing
      RenderTaxCollection();
      // Default tax preselection; for an edited supply with its own tax,
      // RenderPropertiesContainerControl replaces it.
      ComboBoxTax.SelectedItem = _dataCollection.IxriNoSettings.DefaultTax;

      // List price is shown with five decimals and shipping with two, while discount and skonto
      // use plain formatting.
      PurchasingListPriceTextBox.Text = decimal.Zero.ToString("N5");
      DiscountTextBox.Text = decimal.Zero.ToString();
      ShippingTextBox.Text = decimal.Zero.ToString("N2");
      SkontoTextBox.Text = decimal.Zero.ToString();

      // Only list price and shipping get positive-decimal validation on input; discount and skonto
      // are checked only by parsing in PricesAreValid.
      ValidationController.EnableTextBoxValidationPositiveDecimalN5(PurchasingListPriceTextBox);
      ValidationController.EnableTextBoxValidationPositiveDecimal(ShippingTextBox);

      // Section: Offer
      OfferDocumentUserControl.Initialize(_dataCollection, this, OwnerType.Supply, null);

      // File information
      FileInformationUserControl.Initialize(_dataCollection);

      // Section: quantity
      DeliveryTimeNumericUpDown.TextBoxValue.TextChanged += new TextChangedEventHandler(txtNum_TextChanged);
      // Shows the estimated delivery date for the current delivery time right away; the
      // TextChanged subscription above keeps it current until Unloaded removes it.
      LabelEstimatedDeliveryValue.Content = Supply.CalculateEstimatedDeliveryDateString(_dataCollection.Configuration, DeliveryTimeNumericUpDown.NumValue);

      TranslateControls();
      HandleCommandBindings();

      this.Unloaded += SupplyHandler_Unloaded;

      // Only edit mode copies a supply into the form; a new form keeps the defaults set above.
      if (supply != null) {
        RenderPropertiesContainerControl(supply);
        CalculatePrice();
      }
    }

    public bool IsReadOnly { get; private set; }
    /// <summary>
    /// Switches the form between editing and viewing. A notice is shown only when read-only with a
    /// non-empty message; otherwise it is collapsed. Text boxes become read-only, the other inputs
    /// are disabled, and child controls get the same flag. The tax combo and new-tax image also
    /// stay disabled while AccountSelector uses accounts, as in
    /// AccountSelector_UseAccountsCheckedChanged, because the tax then follows the national
    /// account.
    /// </summary>
    public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null) {
      IsReadOnly = isReadOnly;

      if (isReadOnly && !string.IsNullOrEmpty(readOnlyMessage)) {
        LabelInfoNotice.Content = readOnlyMessage;
        GridInfoNotice.Visibility = Visibility.Visible;
      }
      else {
        GridInfoNotice.Visibility = Visibility.Collapsed;
      }

      DiscountTextBox.IsReadOnly = isReadOnly;
      ExternalArticleNumberTextBox.IsReadOnly = isReadOnly;
      ExternalNameTextBox.IsReadOnly = isReadOnly;
      PurchasingListPriceTextBox.IsReadOnly = isReadOnly;
      ShippingTextBox.IsReadOnly = isReadOnly;
      SkontoTextBox.IsReadOnly = isReadOnly;
      TextBoxDetails.IsReadOnly = isReadOnly;

      ImageCurrencyCalcImage.IsEnabled = !isReadOnly;
      ComboBoxTax.IsEnabled = !isReadOnly && !AccountSelector.UseAccounts;
      ComboBoxViewNetGross.IsEnabled = !isReadOnly;
      DiscountCheckbox.IsEnabled = !isReadOnly;
      SkontoCheckbox.IsEnabled = !isReadOnly;
      DeliveryTimeNumericUpDown.IsEnabled = !isReadOnly;
      MinimumQuantityNumericUpDown.IsEnabled = !isReadOnly;
      MaximumQuantityNumericUpDown.IsEnabled = !isReadOnly;
      NumericUpDownQuantityPerUnit.IsEnabled = !isReadOnly;

      // Save and apply buttons are disabled here as well; the save command's CanExecute checks
      // IsReadOnly on its own.
      SaveButton.IsEnabled = !isReadOnly;
      ApplyButton.IsEnabled = !isReadOnly;
      OfferDocumentUserControl.IsEnabled = !isReadOnly;
      ButtonSelectSupplier.IsEnabled = !isReadOnly;
      ButtonNewSupplier.IsEnabled = !isReadOnly;
      ButtonRemoveSupplier.IsEnabled = !isReadOnly;
      ImageNewTax.IsEnabled = !isReadOnly && !AccountSelector.UseAccounts;

      DocumentUserControl.EnableReadOnlyForm(isReadOnly);
      ImageUserControl.EnableReadOnlyForm(isReadOnly, readOnlyMessage);
      NoticeUserControl.EnableReadOnlyForm(isReadOnly, readOnlyMessage);

      ComboBoxCostCenter.IsEnabled = !isReadOnly;
      ImageNewCostCenter.IsEnabled = !isReadOnly;
      ComboBoxCounterCostCenter.IsEnabled = !isReadOnly;
      ImageNewCounterCostCenter.IsEnabled = !isReadOnly;

      AccountSelector.EnableReadOnlyForm(isReadOnly);
    }

    /// <summary>
    /// Binds each command to its Executed handler and, where given, its CanExecute check, then
    /// assigns it to its button or image. Called once from Initialize after the controls are
    /// filled.
    /// </summary>
    public void HandleCommandBindings() {
      CommandBinding bindingNewSupplier = new CommandBinding(CommandNewSupplier, CommandNewSupplier_Executed, CanCreateNewSupplier);
      this.CommandBindings.Add(bindingNewSupplier);
      ButtonNewSupplier.Command = CommandNewSupplier;

      CommandBinding bindingEditSupplier = new CommandBinding(CommandEditSupplier, CommandEditSupplier_Executed, CanEditSupplier);
      this.CommandBindings.Add(bindingEditSupplier);
      ButtonEditSupplier.Command = CommandEditSupplier;

      CommandBinding bindingSelectSupplier = new CommandBinding(CommandSelectSupplier, CommandSelectSupplier_Executed, CanSelectSupplier);
      this.CommandBindings.Add(bindingSelectSupplier);
      ButtonSelectSupplier.Command = CommandSelectSupplier;

      CommandBinding bindingRemoveSupplier = new CommandBinding(CommandRemoveSupplier, CommandRemoveSupplier_Executed, CanRemoveSupplier);
      this.CommandBindings.Add(bindingRemoveSupplier);
      ButtonRemoveSupplier.Command = CommandRemoveSupplier;

      CommandBinding bindingNewCostCenter = new CommandBinding(CommandNewCostCenter, CommandNewCostCenter_Executed, CanCreateCostCenter);
      this.CommandBindings.Add(bindingNewCostCenter);
      ImageNewCostCenter.Command = CommandNewCostCenter;

      CommandBinding bindingNewCounterCostCenter = new CommandBinding(CommandNewCounterCostCenter, CommandNewCounterCostCenter_Executed, CanCreateCostCenter);
      this.CommandBindings.Add(bindingNewCounterCostCenter);
      ImageNewCounterCostCenter.Command = CommandNewCounterCostCenter;

      CommandBinding bindingCurrency = new CommandBinding(CommandCurrency, ImageCurrencyCalcImage_MouseLeftButtonUp);
      this.CommandBindings.Add(bindingCurrency);
      ImageCurrencyCalcImage.Command = CommandCurrency;

      // Save has no separate CanExecute method; it is allowed whenever the form is not read-only.
      CommandBinding bindingSave = new CommandBinding(CommandSave, SaveButton_Click, (s, e) => e.CanExecute = !IsReadOnly);
      SaveButton.Command = CommandSave;
      this.CommandBindings.Add(bindingSave);
      CommandBinding bindingCancel = new CommandBinding(CommandCancel, CancelButton_Click);
      CancelButton.Command = CommandCancel;
      this.CommandBindings.Add(bindingCancel);
      CommandBinding bindingApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
      this.CommandBindings.Add(bindingApply);
      ApplyButton.Command = CommandApply;

      // Ctrl+S runs apply, which saves and keeps the window open; Ctrl+Enter runs save, which
      // saves and closes; Escape runs cancel.
      Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
      Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
      Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
    }

    /// <summary>
    /// Supplier list commands are available only in new mode, where each supplier becomes its own
    /// supply, so an edited supply's supplier cannot be changed through them. Each also needs the
    /// matching Supplier right: CREATE here, EDIT and READ in the next two.
    /// </summary>
    private void CanCreateNewSupplier(object sender, CanExecuteRoutedEventArgs e) {
      e.CanExecute = !IsReadOnly
          && _editMode == EditMode.New
          && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Supplier, "CREATE");
    }

    private void CanEditSupplier(object sender, CanExecuteRoutedEventArgs e) {
      e.CanExecute = !IsReadOnly
          && _editMode == EditMode.New
          && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Supplier, "EDIT");
    }

    private void CanSelectSupplier(object sender, CanExecuteRoutedEventArgs e) {
      e.CanExecute = !IsReadOnly
          && _editMode == EditMode.New
          && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Supplier, "READ");
    }

    /// <summary>
    /// Removing needs at least one selected grid row, in addition to the form being editable and in
    /// new mode.
    /// </summary>
    private void CanRemoveSupplier(object sender, CanExecuteRoutedEventArgs e) {
      e.CanExecute = !IsReadOnly
          && _editMode == EditMode.New
          && DataGridSupplier.SelectedItems != null
          && DataGridSupplier.SelectedItems.Count >= 1;
    }

    /// <summary>
    /// Apply is allowed exactly while the apply button is enabled, which the new-supply
    /// constructors set to false.
    /// </summary>
    private void CanApply(object sender, CanExecuteRoutedEventArgs e) {
      e.CanExecute = ApplyButton.IsEnabled;
    }

    /// <summary>
    /// Cost center creation checks only the CostCenter CREATE right; read-only state is handled by
    /// disabling the images in EnableReadOnlyForm.
    /// </summary>
    private void CanCreateCostCenter(object sender, CanExecuteRoutedEventArgs e) {
      e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.CostCenter, "CREATE");
    }

    /// <summary>
    /// A new delegate for the same method and target equals the one added in Initialize, so this
    /// removal detaches it.
    /// </summary>
    private void SupplyHandler_Unloaded(object sender, RoutedEventArgs e) {
      DeliveryTimeNumericUpDown.TextBoxValue.TextChanged -= new TextChangedEventHandler(txtNum_TextChanged);
    }

    /// <summary>
    /// Recomputes the estimated delivery label on each delivery time change; failures are logged so
    /// typing never raises out of the event.
    /// </summary>
    void txtNum_TextChanged(object sender, TextChangedEventArgs e) {
      try {
        LabelEstimatedDeliveryValue.Content = Supply.CalculateEstimatedDeliveryDateString(_dataCollection.Configuration, DeliveryTimeNumericUpDown.NumValue);
      }
      catch (Exception ex) {
        ex.Log();
      }
    }

    /// <summary>
    /// Refills the tax combo from the tax collection, at startup and after a tax is created; Clear
    /// drops the current selection.
    /// </summary>
    private void RenderTaxCollection() {
      ComboBoxTax.Items.Clear();
      foreach (Tax tax in _dataCollection.TaxCollection) {
        ComboBoxTax.Items.Add(tax);
      }
    }

    /// <summary>
    /// Replaces a combo's items with the list. With insertEmptyItem an empty string comes first,
    /// and because Save reads the selection with "as CostCenter", choosing that entry stores null.
    /// </summary>
    private void AddItemsForComboBox(ComboBox comboBox, IList items, bool insertEmptyItem = false) {
      comboBox.Items.Clear();
      if (insertEmptyItem) {
        comboBox.Items.Add("");
      }
      for (int i = 0; i < items.Count; i++) {
        comboBox.Items.Add(items[i]);
      }
    }

    // Sprachabhängige Anzeige
    private void TranslateControls() {
      // Applies the translation codes to the window title, tabs, labels, buttons and tooltips, and
      // passes the translator on to AccountSelector.
      _controlTranslator.TranslateWindow(this, "SupplyEditor");
      _controlTranslator.TranslateTabItem(TabItemGeneral, "TabItemGeneral");
      _controlTranslator.TranslateTabItem(TabItemDirectoryDocuments, "TabItemDirectoryDocuments");
      _controlTranslator.TranslateTabItem(TabItemDocuments, "TabItemDocuments");
      _controlTranslator.TranslateTabItem(TabItemImages, "TabItemImages");
      _controlTranslator.TranslateTabItem(TabItemNotices, "TabItemNotices");

      _controlTranslator.TranslateLabel(LabelSourceArticle, "FormArticle");
      _controlTranslator.TranslateLabel(LabelExternalArticle, "FormExternalArticle");
      _controlTranslator.TranslateLabel(IsPurchaseLabel, "FormIsPurchase");
      IsPurchaseCheckBox.ToolTip = _controlTranslator.TranslateCode("ToolTipSupplyHandlerIsPurchase");

      _controlTranslator.TranslateLabel(SupplierLabel, "FormSupplier");
      _controlTranslator.TranslateLabel(NoDataLabelSupplier, "NoDataFound");
      _controlTranslator.TranslateButton(ButtonNewSupplier, "ButtonNew");
      _controlTranslator.TranslateButton(ButtonEditSupplier, "ButtonEdit");
      _controlTranslator.TranslateButton(ButtonSelectSupplier, "ButtonSelect");
      _controlTranslator.TranslateButton(ButtonRemoveSupplier, "ButtonDelete");

      _controlTranslator.TranslateLabel(OfferLabel, "FormOffer");

      _controlTranslator.TranslateLabel(ExternalArticleNumberLabel, "FormExternalArticleNumber");
      _controlTranslator.TranslateLabel(ExternalNameLabel, "FormExternalName");
      _controlTranslator.TranslateLabel(LabelCurrency, "FormCurrency");
      _controlTranslator.TranslateLabel(LabelViewNetGross, "FormViewNetGross");
      _controlTranslator.TranslateLabel(LabelTax, "FormTax");
      _controlTranslator.TranslateLabel(PurchasingListPriceLabel, "FormPurchasingListPrice");
      _controlTranslator.TranslateLabel(DiscountLabel, "FormDiscount");
      _controlTranslator.TranslateLabel(ShippingLabel, "FormShipping");
      _controlTranslator.TranslateLabel(SkontoLabel, "FormSkonto");
      _controlTranslator.TranslateLabel(PurchasingCalculatedPriceLabel, "FormCalculatedPrice");
      _controlTranslator.TranslateToolTipOfButton(ImageCurrencyCalcImage, "ToolTipButtonCurrencyExchangeFactor");

      _controlTranslator.TranslateLabel(DeliveryTimeLabel, "FormDeliveryTime");
      _controlTranslator.TranslateLabel(LabelDeliveryTimeUnit, "FormDeliveryTimeUnit");
      _controlTranslator.TranslateLabel(LabelEstimatedDelivery, "FormEstimatedDelivery");
      _controlTranslator.TranslateLabel(LabelValidUntil, "FormValidUntil");
      _controlTranslator.TranslateLabel(MinimumQuantityLabel, "FormMinimumQuantity");
      _controlTranslator.TranslateLabel(LabelMinimumQuantityUnit, "FormMinimumQuantityUnit");
      _controlTranslator.TranslateLabel(MaximumQuantityLabel, "FormMaximumQuantity");
      _controlTranslator.TranslateLabel(LabelMaximumQuantityUnit, "FormMaximumQuantityUnit");
      _controlTranslator.TranslateLabel(LabelQuantityPerUnit, "FormQuantityPerUnit");
      _controlTranslator.TranslateLabel(LabelQuantityPerUnitUnit, "FormMaximumQuantityUnit");
      InfoQuantityPerUnit.ToolTip = _controlTranslator.TranslateCode("InfoQuantityPerUnit");
      TabItemDetails.Header = _controlTranslator.TranslateCode("TabItemDetails");
      TabItemPopup.Header = _controlTranslator.TranslateCode("TabItemPopup");

      _controlTranslator.TranslateLabel(IsPurchaseLabel, "FormIsPurchase");
      _controlTranslator.TranslateButton(SaveButton, "ButtonSave");
      _controlTranslator.TranslateButton(CancelButton, "ButtonCancel");
      _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");

      // Section: general information
      _controlTranslator.TranslateLabel(LabelCostCenter, "FormCostCenter");
      _controlTranslator.TranslateLabel(LabelCounterCostCenter, "FormCounterCostCenter");

      // Section: expense account
      AccountSelector.Translate(_controlTranslator);
    }

    /// <summary>
    /// Returns a new supply filled from originalSupply, or null for a null argument. The flags and
    /// the creator and modifier hashcodes are set before Clone runs, so any of them that Clone also
    /// writes end up with the original's values.
    /// </summary>
    public Supply Copy(Supply originalSupply) {
      Supply supply = null;

      if (originalSupply != null) {
        supply = new Supply(_dataCollection.Configuration, _dataCollection.Client);
        supply.IsLoaded = true;
        supply.IsStored = false;
        supply.HasChanged = false;
        supply.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
        supply.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
        originalSupply.Clone(ref supply);
      }

      return supply;
    }

    // Anzeige PropertiesContainerControl
    private void RenderPropertiesContainerControl(Supply supply) {
      // Copies an edited supply into the form, switching on discount, shipping and skonto
      // consideration first. Supplier and article must be in place before
      // HandleExternalArticleVisibility, which reads both. PreselectSummary runs in edit mode
      // here, so it leaves the external name alone; that name is filled from the supply further
      // down.
      supply.ShownPricePresentation = supply.PricePresentation;
      supply.ConsiderDiscount = true;
      supply.ConsiderShipping = true;
      supply.ConsiderSkonto = true;

      // A supplier known only by hashcode is loaded through GetPerson and kept on the supply; it
      // is then added to the grid list, which in edit mode starts empty, so it holds just this
      // supplier.
      if (supply.SupplierHashcode != null) {
        if (supply.Supplier == null) {
          supply.Supplier = _dataCollection.GetPerson(supply.SupplierHashcode, true) as Supplier;
        }
        Supplier.Add(supply.Supplier);
      }

      // Once a supply has an article, the chooser image is disabled and dimmed to half opacity so
      // the article cannot be swapped.
      if (supply.Summary != null) {
        PreselectSummary(supply.Summary);
        ImageChooseSourceArticle.IsEnabled = false;
        ImageChooseSourceArticle.Opacity = 0.5;
      }

      HandleExternalArticleVisibility();
      if (supply.ExternalSummary != null) {
        PreselectExternalArticle(supply.ExternalSummary);
        ImageChooseExternalArticle.IsEnabled = false;
        ImageChooseExternalArticle.Opacity = 0.5;
      }

      // Section: OfferProposal
      if (!string.IsNullOrEmpty(supply.OfferHashcode)) {
        // An offer known only by hashcode is loaded with its file and marked stored and loaded,
        // then kept on the supply so later reads reuse it.
        Document currentOffer = supply.Offer;
        if (currentOffer == null) {
          currentOffer = new Document {
            Hashcode = supply.OfferHashcode
          };
          currentOffer.Load();
          currentOffer.LoadFile(false);
          currentOffer.IsStored = true;
          currentOffer.IsLoaded = true;
          supply.Offer = currentOffer;
        }
        OfferDocumentUserControl.SelectedDocument = supply.Offer;
      }

      // Prices
      ExternalArticleNumberTextBox.Text = supply.ExternalArticleNumber;
      ExternalNameTextBox.Text = supply.ExternalName;
      // The stored factor is assigned after the currency is selected, so a reset to 1 inside
      // ShowCurrencyExchangeFactorWindow, should the selection reach it, cannot replace the stored
      // value.
      ComboBoxCurrency.SelectedItem = supply.Currency;
      RenderCurrencyLabel(supply.Currency);
      _currencyExchangeFactor = supply.CurrencyExchangeFactor;
      ComboBoxViewNetGross.SelectedItem = supply.PricePresentation;
      IsPurchaseCheckBox.IsChecked = supply.IsPurchase;
      // The article's type and variation may force the purchase checkbox; the stored IsPurchase
      // set just before survives only when the checkbox stays enabled.
      if (supply.Summary != null && supply.Summary.ArticleType != null) {
        EnableIsPurchaseCheckBoxForArticleType(supply.Summary.ArticleType, supply.Summary.ArticleVariation);
      }

      // Section: general information
      ComboBoxCostCenter.SelectedItem = supply.CostCenter;
      ComboBoxCounterCostCenter.SelectedItem = supply.CounterCostCenter;

      // Section: expense account
      AccountSelector.AugmentForm(supply.NationalExpenseAccount, supply.InternationalExpenseAccount, supply.EconomicUnionExpenseAccount, supply.FiscalUnityExpenseAccount);

      // Section: Pricing
      if (supply.TaxHashcode != null) {
        // The tax is selected only when the combo contains it; otherwise the default tax from
        // Initialize stays selected.
        if (supply.Tax == null) {
          supply.Tax = _dataCollection.GetTax(supply.TaxHashcode);
        }
        if (supply.Tax != null && ComboBoxTax.Items.Contains(supply.Tax)) {
          ComboBoxTax.SelectedItem = supply.Tax;
        }
      }
      PurchasingListPriceTextBox.Text = supply.PurchasingListPrice.ToString("N5");
      // The discount and skonto checkboxes are ticked only for values above zero.
      DiscountCheckbox.IsChecked = (supply.Discount > decimal.Zero);
      DiscountTextBox.Text = supply.Discount.ToString();
      ShippingTextBox.Text = supply.Shipping.ToString("N2");
      SkontoCheckbox.IsChecked = (supply.Skonto > decimal.Zero);
      SkontoTextBox.Text = supply.Skonto.ToString();
      DatePickerValidUntil.SelectedDate = supply.ValidUntil;

      // Section: Quantities
      DeliveryTimeNumericUpDown.NumValue = supply.DeliveryTime;
      // Quantities are decimal on the supply but float in the up/down controls; Save casts them
      // back to decimal.
      MinimumQuantityNumericUpDown.FloatValue = (float)supply.MinimumQuantity;
      MaximumQuantityNumericUpDown.FloatValue = (float)supply.MaximumQuantity;
      NumericUpDownQuantityPerUnit.FloatValue = (float)supply.QuantityPerUnit;

      // Section: Details
      TextBoxDetails.Text = supply.Details;
      TextBoxPopup.Text = supply.Popup;

      // DocumentControl
      DocumentUserControl.Documents = supply.Documents;
      // Images, like the documents above and the notices below, are the supply's own lists handed
      // to the controls, which Save reads back.
      ImageUserControl.Images = supply.Images;

      DirectoryDocumentsUserControl.SelectedPath = supply.DirectoryDocumentPath;
      DirectoryDocumentsUserControl.SourceDocuments = supply.Documents;
      DirectoryDocumentsUserControl.Storable = supply;

      // Section: Notice
      NoticeUserControl.Notices = supply.Notices;

      // Section: File information
      FileInformationUserControl.DisplayFileInformationForStorable(supply);

      // Float entry in the quantity controls is enabled only when the article allows decimal
      // quantities.
      if (supply.Summary != null) {
        MinimumQuantityNumericUpDown.EnableFloat = supply.Summary.CanUseDecimalQuantities();
        MaximumQuantityNumericUpDown.EnableFloat = supply.Summary.CanUseDecimalQuantities();
        NumericUpDownQuantityPerUnit.EnableFloat = supply.Summary.CanUseDecimalQuantities();
      }
    }

    // Sections: general information 
    private void EnableIsPurchaseCheckBoxForArticleType(ArticleType articleType, ArticleVariation variation) {
      // SupplyController returns the purchase default for the type and variation, and its out flag
      // tells whether the user may change it. When not, the checkbox is disabled and forced to the
      // default; when yes, the current tick is kept.
      bool enabled;
      bool isPurchase = SupplyController.GetIsPurchaseDefault(articleType, variation, out enabled);

      IsPurchaseCheckBox.IsEnabled = enabled;

      if (!enabled) {
        IsPurchaseCheckBox.IsChecked = isPurchase;
      }
    }

    // Sections: pricing
    private void ImageCurrencyCalcImage_MouseLeftButtonUp(object sender, RoutedEventArgs e) {
      // Bound to the currency command; opens the exchange factor dialog only when a currency other
      // than the default is selected.
      try {
        if (ComboBoxCurrency.SelectedItem != null && (Currency)ComboBoxCurrency.SelectedItem != _dataCollection.IxriNoSettings.DefaultCurrency) {
          ShowCurrencyExchangeFactorWindow();
        }
      }
      catch (Exception ex) {
        ex.Log();
      }
    }

    /// <summary>
    /// Opens the parent article in the article handler when one is set; otherwise does nothing.
    /// </summary>
    private void ImageEditArticle_Click(object sender, RoutedEventArgs e) {
      try {
        if (ParentArticleSummary != null) {
          ArticleHandlerManager.Instance.OpenArticle(this, _dataCollection, ParentArticleSummary);
        }
      }
      catch (Exception ex) {
        ex.Log();
      }
    }

    /// <summary>
    /// Creates a cost center in a modal dialog. Both combos list the same centers, so both are
    /// rebuilt after a save: this combo selects the new center, while the counter combo's previous
    /// selection is remembered and selected again after its refill. The resources tab grid is
    /// refreshed so it shows the new center too.
    /// </summary>
    private void CommandNewCostCenter_Executed(object sender, RoutedEventArgs e) {
      try {
        CostCenterHandler costCenterHandler = new CostCenterHandler(_dataCollection);
        costCenterHandler.Owner = this;
        costCenterHandler.ShowDialog();
        if (costCenterHandler.Saved) {
          AddItemsForComboBox(ComboBoxCostCenter, _dataCollection.CostCenters.OrderBy(c => c.Number).ToList(), true);
          ComboBoxCostCenter.SelectedItem = costCenterHandler.CurrentStorable;

          object currentCounterCostCenter = ComboBoxCounterCostCenter.SelectedItem;

          AddItemsForComboBox(ComboBoxCounterCostCenter, _dataCollection.CostCenters.OrderBy(c => c.Number).ToList(), true);
          ComboBoxCounterCostCenter.SelectedItem = currentCounterCostCenter;

          ((RessourcesUserControl)TabManager.GetInstantiatedTabManager().GetLayoutDocument(TabManagerTabs.Ressources, false).Content).RefreshDataGridAll();
        }
      }
      catch (Exception ex) {
        ex.Log();
      }
    }

    /// <summary>
    /// Same flow with the roles swapped: the counter combo selects the new center, and the cost
    /// center combo keeps its previous selection.
    /// </summary>
    private void CommandNewCounterCostCenter_Executed(object sender, RoutedEventArgs e) {
      try {
        CostCenterHandler costCenterHandler = new CostCenterHandler(_dataCollection);
        costCenterHandler.Owner = this;
        costCenterHandler.ShowDialog();
        if (costCenterHandler.Saved) {
          AddItemsForComboBox(ComboBoxCounterCostCenter, _dataCollection.CostCenters.OrderBy(c => c.Number).ToList(), true);
          ComboBoxCounterCostCenter.SelectedItem = costCenterHandler.CurrentStorable;

          object currentCostCenter = ComboBoxCostCenter.SelectedItem;

          AddItemsForComboBox(ComboBoxCostCenter, _dataCollection.CostCenters.OrderBy(c => c.Number).ToList(), true);
          ComboBoxCostCenter.SelectedItem = currentCostCenter;

          ((RessourcesUserControl)TabManager.GetInstantiatedTabManager().GetLayoutDocument(TabManagerTabs.Ressources, false).Content).RefreshDataGridAll();
        }
      }
      catch (Exception ex) {
        ex.Log();
      }
    }

    /// <summary>
    /// Closes only after a successful save; _saved is set first so Window_Closing does not ask
    /// again.
    /// </summary>
    private void SaveButton_Click(object sender, RoutedEventArgs e) {
      try {
        if (ValidateFormAndSave()) {
          _saved = true;
          this.Close();
        }
      }
      catch (Exception ex) {
        ex.Log();
      }
    }

    /// <summary>
    /// Closing still passes through Window_Closing, which may offer to save unsaved changes.
    /// </summary>
    private void CancelButton_Click(object sender, RoutedEventArgs e) {
      try {
        this.Close();
      }
      catch (Exception ex) {
        ex.Log();
      }
    }

    /// <summary>
    /// Saves without closing; _saved is set afterwards, so Window_Closing no longer asks.
    /// </summary>
    private void CommandApply_Executed(object sender, RoutedEventArgs e) {
      try {
        if (ValidateFormAndSave()) {
          _saved = true;
        }
      }
      catch (Exception ex) {
        ex.Log();
      }
    }

    /// <summary>
    /// Checks the form and collects one message per line. A missing supplier adds a message but
    /// keeps the form valid, so ValidateFormAndSave asks for confirmation instead of refusing.
    /// Every other check marks the form invalid. PricesAreValid runs last, appends its own messages
    /// and refreshes the parsed price fields.
    /// </summary>
    private bool IsValid(ref string errorMessage) {
      bool isValid = true;
      StringBuilder errorMessageSb = new StringBuilder();

      if (Supplier.Count == 0) {
        isValid = true;
        errorMessageSb.AppendLine(_controlTranslator.TranslateCode("InfoMessageChooseSupplier"));
      }
      if (_validateArticle && ParentArticleSummary == null) {
        isValid = false;
        errorMessageSb.AppendLine(_controlTranslator.TranslateCode("ErrorMessageChooseArticle"));
      }
      if (string.IsNullOrEmpty(ExternalNameTextBox.Text)) {
        isValid = false;
        errorMessageSb.AppendLine(_controlTranslator.TranslateCode("ErrorMessageInvalidExternalName"));
      }
      if (ComboBoxCurrency.SelectedItem == null) {
        isValid = false;
        errorMessageSb.AppendLine(_controlTranslator.TranslateCode("ErrorMessageInvalidCurrency"));
      }
      if (ComboBoxViewNetGross.SelectedItem == null) {
        isValid = false;
        errorMessageSb.AppendLine(_controlTranslator.TranslateCode("ErrorMessageInvalidViewPricePresentation"));
      }
      if (ComboBoxTax.SelectedItem == null) {
        isValid = false;
        errorMessageSb.AppendLine(_controlTranslator.TranslateCode("ErrorMessageInvalidTax"));
      }
      if (AccountSelector.UseAccounts && AccountSelector.NationalAccount == null) {
        isValid = false;
        errorMessageSb.AppendLine(_controlTranslator.TranslateCode("ErrorMessageInvalidExpenseAccount"));
      }

      errorMessage = errorMessageSb.ToString();

      if (!PricesAreValid(ref errorMessage)) {
        isValid = false;
      }

      return isValid;
    }

    /// <summary>
    /// Outcomes: valid with no message saves directly; valid with a message, which IsValid produces
    /// only for a missing supplier, saves after the user confirms; invalid shows the collected
    /// errors and saves nothing. Returns whether Save ran.
    /// </summary>
    private bool ValidateFormAndSave() {
      bool saved = false;

      string errorMessage = string.Empty;
      if (IsValid(ref errorMessage)) {
        if (string.IsNullOrEmpty(errorMessage)) {
          Save();
          saved = true;
        }
        else {
          if (PopupControls.ShowSaveChangesPopup(this, _dataCollection, errorMessage)) {
            Save();
            saved = true;
          }
        }
      }
      else {
        PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
      }

      return saved;
    }

    /// <summary>
    /// Writes the form into a supply. With an entry in Supplies, as in edit mode, that entry is the
    /// base; otherwise a fresh supply is filled and then cloned into Supplies once per supplier.
    /// For example, two listed suppliers give two clones that differ only in Supplier, and no
    /// supplier gives one clone with a null Supplier. In new mode the base itself is never added.
    /// </summary>
    private void Save() {
      Supply supply = new Supply(_dataCollection.Configuration, _dataCollection.Client);

      if (Supplies.Count > 0) {
        supply = Supplies.First();
      }

      // An offer removed in the offer control is deleted here, before the supply itself is stored.
      supply.Offer = OfferDocumentUserControl.SelectedDocument;
      if (OfferDocumentUserControl.RemovedDocument != null) {
        OfferDocumentUserControl.RemovedDocument.Delete();
      }

      // Section: general information
      supply.CostCenter = ComboBoxCostCenter.SelectedItem as CostCenter;
      supply.CounterCostCenter = ComboBoxCounterCostCenter.SelectedItem as CostCenter;

      // Section: expense account
      if (AccountSelector.UseAccounts) {
        supply.NationalExpenseAccount = AccountSelector.NationalAccount;
        supply.InternationalExpenseAccount = AccountSelector.InternationalAccount;
        supply.EconomicUnionExpenseAccount = AccountSelector.EconomicUnionAccount;
        supply.FiscalUnityExpenseAccount = AccountSelector.FiscalUnityAccount;
      }
      else {
        supply.NationalExpenseAccount = null;
        supply.InternationalExpenseAccount = null;
        supply.EconomicUnionExpenseAccount = null;
        supply.FiscalUnityExpenseAccount = null;
      }

      // Section: Pricing
      supply.ExternalArticleNumber = ExternalArticleNumberTextBox.Text;
      supply.ExternalName = ExternalNameTextBox.Text;
      // IsChecked.Value requires the checkbox to hold true or false, not null.
      supply.IsPurchase = IsPurchaseCheckBox.IsChecked.Value;
      supply.Currency = (Currency)ComboBoxCurrency.SelectedItem;
      supply.CurrencyExchangeFactor = _currencyExchangeFactor;
      supply.PricePresentation = (PricePresentation)ComboBoxViewNetGross.SelectedItem;
      supply.Tax = (Tax)ComboBoxTax.SelectedItem;
      // Unparseable text leaves the supply's previous value. IsValid has already rejected an
      // unparseable list price or shipping before Save runs, and discount or skonto only while
      // their checkbox is ticked.
      if (decimal.TryParse(PurchasingListPriceTextBox.Text, out decimal listPrice)) {
        supply.PurchasingListPrice = listPrice;
      }
      if (decimal.TryParse(DiscountTextBox.Text, out decimal discount)) {
        supply.Discount = discount;
      }
      if (decimal.TryParse(ShippingTextBox.Text, out decimal shipping)) {
        supply.Shipping = shipping;
      }
      if (decimal.TryParse(SkontoTextBox.Text, out decimal skonto)) {
        supply.Skonto = skonto;
      }
      supply.ValidUntil = DatePickerValidUntil.SelectedDate;

      // Section: Quantities
      supply.DeliveryTime = DeliveryTimeNumericUpDown.NumValue;
      supply.MinimumQuantity = (decimal)MinimumQuantityNumericUpDown.FloatValue;
      supply.MaximumQuantity = (decimal)MaximumQuantityNumericUpDown.FloatValue;
      supply.QuantityPerUnit = (decimal)NumericUpDownQuantityPerUnit.FloatValue;

      // Section: Details
      supply.Details = TextBoxDetails.Text;
      supply.Popup = TextBoxPopup.Text;

      // Document control
      supply.Documents = DocumentUserControl.Documents;
      supply.RemovedDocuments = DocumentUserControl.RemovedDocuments;

      // Images
      supply.Images = ImageUserControl.Images;
      supply.RemovedImages = ImageUserControl.RemovedImages;

      // Directory document
      foreach (Document doc in DirectoryDocumentsUserControl.Documents) {
        // Directory documents are merged into the supply's lists by hashcode, so one already
        // present is not added twice; removed directory documents are merged the same way.
        if (supply.Documents.Count(d => d.Hashcode == doc.Hashcode) == 0) {
          supply.Documents.Add(doc);
        }
      }

      foreach (Document doc in DirectoryDocumentsUserControl.RemovedDocuments) {
        if (supply.RemovedDocuments.Count(d => d.Hashcode == doc.Hashcode) == 0) {
          supply.RemovedDocuments.Add(doc);
        }
      }

      // The base path is the article's directory path plus "/supplies", so "art/42" becomes
      // "art/42/supplies", or empty without an article. The controller combines it with the supply
      // hashcode, the chosen path and the path stored so far.
      supply.DirectoryDocumentPath = DirectoryDocumentController.GetDirectoryDocumentPath(_dataCollection,
          supply.Hashcode, ParentArticleSummary != null ? string.Format("{0}/{1}", ParentArticleSummary.DirectoryDocumentPath, "supplies") : string.Empty,
          DirectoryDocumentsUserControl.SelectedPath, null, supply.DirectoryDocumentPath);

      // Notice
      supply.Notices = NoticeUserControl.Notices;
      supply.RemovedNotices = NoticeUserControl.RemovedNotices;

      // Article and external article are set on the base supply; in new mode the clones set them
      // again from the same properties.
      if (ParentArticleSummary != null) {
        supply.ArticleSummaryHashcode = ParentArticleSummary.Hashcode;
        supply.Summary = ParentArticleSummary;
      }

      if (ExternalArticle != null) {
        supply.ExternalSummary = ExternalArticle;
      }

      // The base is marked changed and stamped with the current user as last modifier; in new mode
      // the creator is stamped too before cloning.
      supply.HasChanged = true;
      supply.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

      if (_editMode == EditMode.New) {
        supply.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
        if (Supplier.Count > 0) {
          foreach (Supplier oneSupplier in Supplier) {
            Supply o = new Supply(_dataCollection.Configuration, _dataCollection.Client);

            // Each clone receives the base's values, then its own supplier, and is marked loaded
            // and changed.
            supply.Clone(ref o);
            o.ExternalSummary = ExternalArticle;
            o.Summary = ParentArticleSummary;
            o.Supplier = oneSupplier;
            o.IsLoaded = true;
            o.HasChanged = true;

            Supplies.Add(o);
          }
        }
        else {
          Supply o = new Supply(_dataCollection.Configuration, _dataCollection.Client);

          supply.Clone(ref o);
          o.ExternalSummary = ExternalArticle;
          o.Summary = ParentArticleSummary;
          o.Supplier = null;
          o.IsLoaded = true;
          o.HasChanged = true;

          Supplies.Add(o);
        }
      }
      else if (_editMode == EditMode.Edit) {
        // In edit mode the supply keeps the first grid supplier, or null if the grid is empty.
        supply.Supplier = Supplier.FirstOrDefault();
      }
    }

    /// <summary>
    /// Updates the normalized section for the selected currency. For a foreign currency it shows
    /// the section and, once the framework's IsInitialized is true (distinct from _isInitialized),
    /// opens the calculator with the current factor and the list price, parsed as 0 if unreadable.
    /// A saved result replaces the factor, which is written into the normalized value label until
    /// the next CalculatePrice. For the default currency or none, the section is hidden and the
    /// factor reset to 1.
    /// </summary>
    private void ShowCurrencyExchangeFactorWindow() {
      decimal.TryParse(PurchasingListPriceTextBox.Text, out decimal listPrice);
      if (ComboBoxCurrency.SelectedItem != null && (Currency)ComboBoxCurrency.SelectedItem != _dataCollection.IxriNoSettings.DefaultCurrency) {
        GridPriceNormalized.Visibility = Visibility.Visible;
        if (IsInitialized) {
          CurrencyCalculator currencyCalculator = new CurrencyCalculator(_dataCollection, ((Currency)ComboBoxCurrency.SelectedItem),
                                                                           _dataCollection.IxriNoSettings.DefaultCurrency, _currencyExchangeFactor, listPrice);
          // Owner is assigned only once this window is loaded, because WPF refuses an owner that
          // has not been shown yet.
          if (IsLoaded) {
            currencyCalculator.Owner = this;
          }
          currencyCalculator.ShowDialog();
          if (currencyCalculator.Saved) {
            _currencyExchangeFactor = currencyCalculator.CurrencyExchangeFactor;
            PurchasingPriceNormalizedValueLabel.Text = _currencyExchangeFactor.ToString("N2");
          }
        }
      }
      else {
        GridPriceNormalized.Visibility = Visibility.Collapsed;
        _currencyExchangeFactor = decimal.One;
      }
    }

    /// <summary>
    /// A currency change relabels the amount units and re-evaluates the factor; it does not
    /// recalculate the prices itself.
    /// </summary>
    private void ComboBoxCurrency_SelectionChanged(object sender, SelectionChangedEventArgs e) {
      try {
        if (ComboBoxCurrency.SelectedItem != null) {
          RenderCurrencyLabel((Currency)ComboBoxCurrency.SelectedItem);
          ShowCurrencyExchangeFactorWindow();
        }
      }
      catch (Exception ex) {
        ex.Log();
      }
    }

    /// <summary>
    /// Puts the ISO code next to every amount held in the supply's currency; the normalized amounts
    /// keep the default currency's code set in Initialize.
    /// </summary>
    private void RenderCurrencyLabel(Currency currency) {
      PurchasingListPriceUnitLabel.Content = currency.IsoCode;
      PurchasingListPriceNetGrossConvertedUnitLabel.Content = currency.IsoCode;
      ShippingUnitLabel.Content = currency.IsoCode;
      ShippingNetGrossConvertedUnitLabel.Content = currency.IsoCode;
      PurchasingCalculatedPriceUnitLabel.Content = currency.IsoCode;
      PurchasingCalculatedPriceNetGrossConvertedUnitLabel.Content = currency.IsoCode;
    }

    /// <summary>
    /// Ticking only enables the text box. Unticking clears it to 0, resets _discount and
    /// recalculates, so the price drops the discount at once.
    /// </summary>
    private void DiscountCheckbox_Checked(object sender, RoutedEventArgs e) {
      try {
        bool isChecked = DiscountCheckbox.IsChecked.Value;
        DiscountTextBox.IsEnabled = isChecked;

        if (!isChecked) {
          DiscountTextBox.Text = "0";
          _discount = 0;
          CalculatePrice();
        }
      }
      catch (Exception ex) {
        ex.Log();
      }
    }

    /// <summary>
    /// Same as the discount checkbox: unticking zeroes the skonto text and field and recalculates.
    /// </summary>
    private void SkontoCheckbox_Checked(object sender, RoutedEventArgs e) {
      try {
        bool isChecked = SkontoCheckbox.IsChecked.Value;
        SkontoTextBox.IsEnabled = isChecked;

        if (!isChecked) {
          SkontoTextBox.Text = "0";
          _skonto = 0;
          CalculatePrice();
        }
      }
      catch (Exception ex) {
        ex.Log();
      }
    }

    /// <summary>
    /// Recalculates on every key release in the price inputs; errors are logged.
    /// </summary>
    private void CalculatePrice_KeyUp(object sender, KeyEventArgs e) {
      try {
        CalculatePrice();
      }
      catch (Exception ex) {
        ex.Log();
      }
    }

    /// <summary>
    /// Parses list price, discount, shipping and skonto into the shared fields, appending a
    /// translated message for each failure to the message passed in. Discount and skonto are parsed
    /// only while their checkbox is ticked; when unticked, the field keeps its value, which the
    /// checkbox handler sets to 0. Parsing uses the current culture's number format.
    /// </summary>
    private bool PricesAreValid(ref string errorMessage) {
      bool isValid = true;
      StringBuilder errorMessageSb = new StringBuilder();

      if (!string.IsNullOrEmpty(errorMessage)) {
        errorMessageSb.Append(errorMessage);
      }
      if (!decimal.TryParse(PurchasingListPriceTextBox.Text, out _listPrice)) {
        isValid = false;
        errorMessageSb.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidListPrice"));
      }
      if (DiscountCheckbox.IsChecked.Value && !decimal.TryParse(DiscountTextBox.Text, out _discount)) {
        isValid = false;
        errorMessageSb.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidDiscount"));
      }
      if (!decimal.TryParse(ShippingTextBox.Text, out _shipping)) {
        isValid = false;
        errorMessageSb.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidShippingPrice"));
      }
      if (SkontoCheckbox.IsChecked.Value && !decimal.TryParse(SkontoTextBox.Text, out _skonto)) {
        isValid = false;
        errorMessageSb.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidSkonto"));
      }

      errorMessage = errorMessageSb.ToString();

      return isValid;
    }

    /// <summary>
    /// Recomputes every shown price when PricesAreValid passes; after a parse failure nothing is
    /// updated and no message is shown.
    /// </summary>
    private void CalculatePrice() {
      string errorMessage = string.Empty;

      if (PricesAreValid(ref errorMessage)) {
        PricePresentation shownPricePresentation = (PricePresentation)ComboBoxViewNetGross.SelectedItem;
        Tax tax = (Tax)ComboBoxTax.SelectedItem;

        // The amounts are parsed again into locals, so an unreadable discount or skonto counts as
        // 0 here.
        decimal.TryParse(PurchasingListPriceTextBox.Text, out decimal listPrice);
        decimal.TryParse(DiscountTextBox.Text, out decimal discount);
        decimal.TryParse(ShippingTextBox.Text, out decimal shipping);
        decimal.TryParse(SkontoTextBox.Text, out decimal skonto);

        // The selected presentation is passed as both presentations, with the three flags set to
        // true.
        decimal purchasingPrice = SupplyController.CalculatedPrice(listPrice, tax,
                                                                discount, shipping, skonto,
                                                                true, true, true,
                                                                shownPricePresentation, shownPricePresentation);
        // The normalized price is the calculated price times the exchange factor, for example
        // 200.00 at factor 1.10 gives 220.00.
        decimal purchasingPriceNormalized = purchasingPrice * _currencyExchangeFactor;

        SetNetGrossConvertedViewLabel();
        PurchasingCalculatedPriceTextBox.Text = purchasingPrice.ToString("N2");
        // Each amount is also shown converted to the presentation opposite the selected one, using
        // the selected tax.
        PurchasingListPriceNetGrossConvertedValueLabel.Content = Supply.ConvertPriceNetGross(_listPrice, (PricePresentation)ComboBoxViewNetGross.SelectedItem, (Tax)ComboBoxTax.SelectedItem).ToString("N2");
        ShippingNetGrossConvertedValueLabel.Content = Supply.ConvertPriceNetGross(_shipping, (PricePresentation)ComboBoxViewNetGross.SelectedItem, (Tax)ComboBoxTax.SelectedItem).ToString("N2");
        PurchasingCalculatedPriceNetGrossConvertedValueLabel.Content = Supply.ConvertPriceNetGross(purchasingPrice, (PricePresentation)ComboBoxViewNetGross.SelectedItem, (Tax)ComboBoxTax.SelectedItem).ToString("N2");
        PurchasingPriceNormalizedValueLabel.Text = purchasingPriceNormalized.ToString("N2");
        PurchasingPriceNormalizedNetGrossConvertedValueLabel.Content = Supply.ConvertPriceNetGross(purchasingPriceNormalized, (PricePresentation)ComboBoxViewNetGross.SelectedItem, (Tax)ComboBoxTax.SelectedItem).ToString("N2");
      }
    }

    /// <summary>
    /// Labels the converted amounts with the name of the presentation opposite the selected one; a
    /// presentation must be selected.
    /// </summary>
    private void SetNetGrossConvertedViewLabel() {
      string labelValue = string.Format("{0}:", PricePresentation.GetPricePresentationOpposite(_dataCollection.Configuration, ((PricePresentation)ComboBoxViewNetGross.SelectedItem).Value).DisplayName);

      PurchasingListPriceNetGrossConvertedViewLabel.Content = labelValue;
      ShippingNetGrossConvertedViewLabel.Content = labelValue;
      PurchasingCalculatedPriceNetGrossConvertedViewLabel.Content = labelValue;
      PurchasingPriceNormalizedNetGrossConvertedViewLabel.Content = labelValue;
    }

    /// <summary>
    /// After setup, switching the presentation rewrites list price and shipping from the last
    /// parsed values, converted with the opposite of the new selection, and then recalculates
    /// everything.
    /// </summary>
    private void ComboBoxViewNetGross_SelectionChanged(object sender, SelectionChangedEventArgs e) {
      try {
        if (_isInitialized && ComboBoxTax.SelectedItem != null) {
          Tax tax = (Tax)ComboBoxTax.SelectedItem;

          // The rewritten list price is formatted with two decimals, while loading and defaults
          // use five.
          PurchasingListPriceTextBox.Text = Supply.ConvertPriceNetGross(_listPrice,
                  PricePresentation.GetPricePresentationOpposite(_dataCollection.Configuration, ((PricePresentation)ComboBoxViewNetGross.SelectedItem).Value), tax).ToString("N2");
          ShippingTextBox.Text = Supply.ConvertPriceNetGross(_shipping,
                  PricePresentation.GetPricePresentationOpposite(_dataCollection.Configuration, ((PricePresentation)ComboBoxViewNetGross.SelectedItem).Value), tax).ToString("N2");
          CalculatePrice();
        }
      }
      catch (Exception ex) {
        ex.Log();
      }
    }

    /// <summary>
    /// A tax change recalculates only after setup and only with a tax selected.
    /// </summary>
    private void ComboBoxTax_SelectionChanged(object sender, SelectionChangedEventArgs e) {
      try {
        if (_isInitialized && ComboBoxTax.SelectedItem != null) {
          CalculatePrice();
        }
      }
      catch (Exception ex) {
        ex.Log();
      }
    }

    /// <summary>
    /// Creates a tax in a modal dialog; after a save, the tax list is rebuilt and the new tax is
    /// selected when the list contains it.
    /// </summary>
    private void ImageNewTax_MouseLeftButtonUp(object sender, RoutedEventArgs e) {
      try {
        TaxHandler taxHandler = new TaxHandler(_dataCollection);
        taxHandler.Owner = this;
        taxHandler.ShowDialog();
        if (taxHandler.Saved) {
          RenderTaxCollection();
          if (ComboBoxTax.Items.Contains(taxHandler.Tax)) {
            ComboBoxTax.SelectedItem = taxHandler.Tax;
          }
        }
      }
      catch (Exception ex) {
        ex.Log();
      }
    }

    // Section: Article
    public void PreselectSummary(ArticleSummary summary) {
      // Sets the article from a caller or from the loader. In new mode the external name starts as
      // the article's name, and in either mode the purchase checkbox follows the article's type
      // and variation.
      TextBoxSourceArticle.Text = summary.Name;
      ParentArticleSummary = summary;

      if (_editMode == EditMode.New) {
        ExternalNameTextBox.Text = summary.Name;
      }

      EnableIsPurchaseCheckBoxForArticleType(summary.ArticleType, summary.ArticleVariation);
    }

    /// <summary>
    /// Lets the user pick a regular-variation article of any type. Unlike PreselectSummary, it
    /// leaves the external name unchanged, but it does update the purchase checkbox.
    /// </summary>
    private void ImageChooseSourceArticle_MouseLeftButtonUp(object sender, RoutedEventArgs e) {
      try {
        List<ArticleVariation> variations = new List<ArticleVariation>();
        variations.Add(ArticleVariation.Regular);

        ArticleChooseHandler articleChooseHandler = new ArticleChooseHandler(_dataCollection, variations, ArticleType.GetTypes(), true);
        articleChooseHandler.Owner = this;
        articleChooseHandler.ShowDialog();
        if (articleChooseHandler.Saved) {
          TextBoxSourceArticle.Text = articleChooseHandler.CurrentSummary.Name;
          ParentArticleSummary = articleChooseHandler.CurrentSummary;

          EnableIsPurchaseCheckBoxForArticleType(ParentArticleSummary.ArticleType, ParentArticleSummary.ArticleVariation);
        }
      }
      catch (Exception ex) {
        ex.Log();
      }
    }

    // Document: External Article
    private void HandleExternalArticleVisibility() {
      // The external article row is shown only when client orders are active, the article is a
      // regular rental article, exactly one supplier is listed, and that supplier belongs to some
      // client; every other case collapses it.
      if (_dataCollection.IxriNoSettings.ActivateClientOrder
          && ParentArticleSummary != null
          && ParentArticleSummary.ArticleVariation.In(ArticleVariation.Regular)
          && ParentArticleSummary.ArticleType.In(ArticleType.Rental)
          && Supplier.Count == 1) {
        if (_dataCollection
            .Clients
            .Where(c => c.Supplier != null)
            .Any(c => c.Supplier.Hashcode == Supplier.FirstOrDefault().Hashcode)) {
          GridExternalArticle.Visibility = Visibility.Visible;
        }
        else {
          GridExternalArticle.Visibility = Visibility.Collapsed;
        }
      }
      else {
        GridExternalArticle.Visibility = Visibility.Collapsed;
      }
    }

    /// <summary>
    /// Sets the external article from a caller or from the loader; in new mode its name also
    /// becomes the external name.
    /// </summary>
    public void PreselectExternalArticle(ArticleSummary article) {
      TextBoxExternalArticle.Text = article.Name;
      ExternalArticle = article;

      if (_editMode == EditMode.New) {
        ExternalNameTextBox.Text = article.Name;
      }
    }

    /// <summary>
    /// Offers only regular rental articles. The chosen article's common name fills both its own
    /// text box and the external name, in either mode.
    /// </summary>
    private void ImageChooseExternalArticle_MouseLeftButtonUp(object sender, RoutedEventArgs e) {
      try {
        List<ArticleVariation> variations = new List<ArticleVariation>();
        variations.Add(ArticleVariation.Regular);

        ArticleChooseHandler articleChooseHandler = new ArticleChooseHandler(_dataCollection, variations, ArticleType.Rental.SingleObjectToList(), true);
        articleChooseHandler.Owner = this;
        articleChooseHandler.ShowDialog();
        if (articleChooseHandler.Saved) {
          TextBoxExternalArticle.Text = articleChooseHandler.CurrentSummary.CommonName;
          ExternalNameTextBox.Text = articleChooseHandler.CurrentSummary.CommonName;
          ExternalArticle = articleChooseHandler.CurrentSummary;
        }
      }
      catch (Exception ex) {
        ex.Log();
      }
    }

    #region Supplier
    /// <summary>
    /// Creates a company supplier in the person dialog, then adds and selects it; when it is the
    /// only supplier, the currency switches to its currency.
    /// </summary>
    private void CommandNewSupplier_Executed(object sender, RoutedEventArgs e) {
      try {
        PersonHandler contactHandler = new PersonHandler(_dataCollection, PersonType.Supplier, PersonVariation.Company);
        contactHandler.Owner = this;
        contactHandler.ShowDialog();
        if (contactHandler.Saved) {
          Supplier.Add((Supplier)contactHandler.CurrentPerson);
          DataGridSupplier.SelectedItem = (Supplier)contactHandler.CurrentPerson;

          if (Supplier.Count == 1) {
            ComboBoxCurrency.SelectedItem = Supplier.FirstOrDefault()?.Currency;
          }
        }
      }
      catch (Exception ex) {
        ex.Log();
      }
    }

    /// <summary>
    /// Edits the selected supplier in place, then refreshes the grid so changed fields show; with a
    /// single supplier, the currency follows it again in case it changed.
    /// </summary>
    private void CommandEditSupplier_Executed(object sender, RoutedEventArgs e) {
      try {
        if (DataGridSupplier.SelectedItem is Person person) {
          PersonHandler contactHandler = new PersonHandler(_dataCollection, PersonType.Supplier, person);
          contactHandler.Owner = this;
          contactHandler.ShowDialog();
          if (contactHandler.Saved) {
            DataGridSupplier.Items.Refresh();
            DataGridSupplier.SelectedItem = person;

            if (Supplier.Count == 1) {
              ComboBoxCurrency.SelectedItem = Supplier.FirstOrDefault()?.Currency;
            }
          }
        }
      }
      catch (Exception ex) {
        ex.Log();
      }
    }

    /// <summary>
    /// Adds the supplier unless it is already listed, selects it, and switches the currency to its
    /// currency regardless of how many suppliers are listed.
    /// </summary>
    public void PreselectSupplier(Supplier supplier) {
      Supplier.AddUnique(supplier);
      DataGridSupplier.SelectedItem = supplier;

      ComboBoxCurrency.SelectedItem = supplier.Currency;
    }

    /// <summary>
    /// Opens the supplier chooser. For a regular rental article with client orders active, choices
    /// are limited to suppliers linked to clients: they are passed in and a filter keeps only them.
    /// Chosen suppliers are merged without duplicates, and the currency follows when only one
    /// supplier is listed. The external article row is then re-evaluated, since it depends on the
    /// supplier count.
    /// </summary>
    private void CommandSelectSupplier_Executed(object sender, RoutedEventArgs e) {
      try {
        List<Person> persons = null;

        if (_dataCollection.IxriNoSettings.ActivateClientOrder
            && ParentArticleSummary != null
            && ParentArticleSummary.ArticleVariation.In(ArticleVariation.Regular)
            && ParentArticleSummary.ArticleType.In(ArticleType.Rental)) {
          persons = _dataCollection.Clients.Where(c => c.Supplier != null).Select(c => c.Supplier).ToList<Person>();
        }

        PersonChooseHandler contactChooseHandler = new PersonChooseHandler(_dataCollection, PersonType.Supplier, personsToAdd: persons);
        if (persons != null) contactChooseHandler.LambdaFilter += p => persons.Contains(p);
        contactChooseHandler.Owner = this;
        contactChooseHandler.ShowDialog();
        if (contactChooseHandler.Saved) {
          Supplier.AddUniqueRange(contactChooseHandler.SelectedPersons.Cast<Supplier>().ToList());
          DataGridSupplier.SelectedItem = (Supplier)contactChooseHandler.CurrentPerson;

          if (Supplier.Count == 1) {
            ComboBoxCurrency.SelectedItem = Supplier.FirstOrDefault()?.Currency;
          }

          HandleExternalArticleVisibility();
        }
      }
      catch (Exception ex) {
        ex.Log();
      }
    }

    /// <summary>
    /// The selection is copied to a list first, because removing from the bound collection changes
    /// SelectedItems during the loop.
    /// </summary>
    private void CommandRemoveSupplier_Executed(object sender, RoutedEventArgs e) {
      try {
        foreach (Supplier supplier in DataGridSupplier.SelectedItems.Cast<Supplier>().ToList()) {
          Supplier.Remove(supplier);
        }
      }
      catch (Exception ex) {
        ex.Log();
      }
    }

    /// <summary>
    /// A double click on a row edits that supplier, and elsewhere in the grid it opens the chooser.
    /// Both paths go through CanExecute, so the same rights and new-mode rules apply.
    /// </summary>
    private void DataGridSupplier_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
      try {
        IInputElement element = e.MouseDevice.DirectlyOver;

        if (element != null && element is FrameworkElement) {
          if (((FrameworkElement)element).FindAncestor<DataGridRow>() != null) {
            if (CommandEditSupplier.CanExecute(null, ButtonEditSupplier)) {
              CommandEditSupplier.Execute(null, ButtonEditSupplier);
            }
          }
          else {
            if (CommandSelectSupplier.CanExecute(null, ButtonSelectSupplier)) {
              CommandSelectSupplier.Execute(null, ButtonSelectSupplier);
            }
          }
        }
      }
      catch (Exception ex) {
        ex.Log();
      }
    }
    #endregion Supplier

    #region ExpenseAccount
    /// <summary>
    /// While accounts are used, the tax comes from the national account and cannot be picked;
    /// otherwise tax editing follows the read-only state.
    /// </summary>
    private void AccountSelector_UseAccountsCheckedChanged(object sender, RoutedEventArgs e) {
      if (AccountSelector.UseAccounts) {
        ComboBoxTax.IsEnabled = false;
        ImageNewTax.IsEnabled = false;
      }
      else {
        ComboBoxTax.IsEnabled = !IsReadOnly;
        ImageNewTax.IsEnabled = !IsReadOnly;
      }
    }

    /// <summary>
    /// Selects the national account's tax when the list contains it; otherwise the tax is cleared,
    /// which IsValid then reports as missing.
    /// </summary>
    private void AccountSelector_NationalAccountChanged(object sender, RoutedEventArgs e) {
      Account account = AccountSelector.NationalAccount;
      if (account != null && ComboBoxTax.Items.Contains(account.Tax)) {
        ComboBoxTax.SelectedItem = account.Tax;
      }
      else {
        ComboBoxTax.SelectedItem = null;
      }
    }

    /// <summary>
    /// A newly created account is shown in the resources tab by refreshing its grids.
    /// </summary>
    private void AccountSelector_AccountCreated(object sender, RoutedEventArgs e) {
      ((RessourcesUserControl)TabManager.GetInstantiatedTabManager().GetLayoutDocument(TabManagerTabs.Ressources, false).Content).RefreshDataGridAll();
    }
    #endregion ExpenseAccount

    /// <summary>
    /// When the window appears, the splash screen is stopped and the window brought to the front.
    /// </summary>
    private void Window_Loaded(object sender, RoutedEventArgs e) {
      try {
        SplashScreenFactory.StopSplashScreen();
        this.Activate();
      }
      catch (Exception ex) {
        ex.Log();
      }
    }

    /// <summary>
    /// Brings the owner window back to the front after this one closes.
    /// </summary>
    private void Window_Closed(object sender, EventArgs e) {
      try {
        if (this.Owner != null) {
          this.Owner.Activate();
        }
      }
      catch (Exception ex) {
        ex.Log();
      }
    }

    /// <summary>
    /// When closing unsaved while editable, and when the user setting asks for it, the user is
    /// offered a save. Yes saves, and cancels the close if validation fails; Cancel keeps the
    /// window open; No closes without saving. The user setting is read from
    /// DataCollection.CurrentInstance rather than from _dataCollection.
    /// </summary>
    private void Window_Closing(object sender, CancelEventArgs e) {
      try {
        if (SaveButton.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !this.Saved) {
          MessageBoxResult mbr = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
          if (mbr == MessageBoxResult.Yes) {
            if (ValidateFormAndSave()) {
              this._saved = true;
            }
            else {
              e.Cancel = true;
            }
          }
          else if (mbr == MessageBoxResult.Cancel) {
            e.Cancel = true;
          }
        }
      }
      catch (Exception ex) {
        ex.Log();
      }
    }
  }
}
