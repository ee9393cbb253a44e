/*
 * Runs a dialog that creates one new article summary and, optionally, a first supply linking it to
 * a chosen supplier. The constructor translates the controls, binds the commands and fills the
 * general tab, with the definition and identification user controls doing most of the field work.
 * Changing the article type or variation keeps the management-type combo and the purchase checkbox
 * in step. Save creates the summary and supply on first use and has SaveGeneral validate the form
 * and copy it into them. It then stores both, writes a history entry and refreshes the article
 * grid. Closing the window without saving can prompt the user to save first.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Resources;
using CyraRex.Buttons;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Handler
{
  /// <summary>
  /// Interaction logic for ShortArticleHandler.xaml
  /// </summary>
  public partial class ShortArticleHandler : Window
  {
    #region properties

    /// <summary>
    /// Source of translations, taxes, settings, the current user and the collections a new summary
    /// and supply are added to; set only by the full constructor.
    /// </summary>
    private DataCollection _dataCollection { get; set; }

    /// <summary>
    /// Null until Save first runs, so the exception logging in the event handlers may receive null.
    /// </summary>
    public ArticleSummary CurrentStorable => _summary;

    /// <summary>
    /// Created on the first Save and reused on later attempts, so a failed validation does not
    /// produce a second supply.
    /// </summary>
    private Supply _supply { get; set; }

    private List<ArticleType> _allowedArticleTypes { get; set; }

    /// <summary>
    /// Passed to the definition control as the only choices of article variation.
    /// </summary>
    private List<ArticleVariation> _allowedVariations { get; set; }

    /// <summary>
    /// Created on the first Save; once set, later Save calls keep editing this same object.
    /// </summary>
    private ArticleSummary _summary { get; set; }

    /// <summary>
    /// Set by the supplier chooser and copied onto the supply in SaveGeneral; TabGeneralIsValid
    /// needs it when a supply is to be created.
    /// </summary>
    public Supplier SelectedSupplier { get; set; }

    public string InfoMessage { get; set; }

    private bool _saved { get; set; }

    /// <summary>
    /// True only after a successful Save from the save command or from the closing prompt;
    /// Window_Closing reads it to skip the prompt.
    /// </summary>
    public bool Saved => _saved;

    /// <summary>
    /// Working copy of the article's bulk prices, reassigned in Save and SaveGeneral.
    /// </summary>
    private List<BulkPrice> _bulkPrices { get; set; }

    #endregion properties

    #region command-bindings

    public RoutedCommand CommandSelectSupplier = new RoutedCommand();

    public RoutedCommand CommandSave = new RoutedCommand();

    public RoutedCommand CommandCancel = new RoutedCommand();

    /// <summary>
    /// Each block pairs a routed command with its handler on this window and attaches it to its
    /// button, so button clicks and key gestures share one handler.
    /// </summary>
    public void HandleCommandBindings()
    {
      {
        var commandBinding = new CommandBinding(CommandSelectSupplier, CommandSelectSupplier_Executed);
        CommandBindings.Add(commandBinding);
        ButtonChooseSupplier.Command = CommandSelectSupplier;
      }

      {
        var commandBinding = new CommandBinding(CommandSave, SaveButton_Click);
        CommandBindings.Add(commandBinding);
        SaveButton.Command = CommandSave;
      }

      {
        var commandBinding = new CommandBinding(CommandCancel, CancelButton_Click);
        CommandBindings.Add(commandBinding);
        CancelButton.Command = CommandCancel;
      }

      {
        // Ctrl+Enter runs the save command and Escape runs cancel, which closes the window and so
        // passes through Window_Closing.
        IxriNo.Visuals.Controller.Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
        IxriNo.Visuals.Controller.Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
      }
    }

    #endregion

    /// <summary>
    /// Only builds the XAML tree; no translation, command binding or tab setup happens and
    /// _dataCollection stays null.
    /// </summary>
    public ShortArticleHandler()
    {
      InitializeComponent();
    }

    /// <summary>
    /// The order matters: fields are set first because Translate, the tab setup and CheckUserRights
    /// read _dataCollection, and the controls must exist before any of them run.
    /// </summary>
    public ShortArticleHandler(DataCollection dataCollection, ArticleType articleType, ArticleVariation articleVariation, List<ArticleType> allowedArticleTypes = null, ArticleGroup selectedArticleGroup = null)
    {
      InitializeComponent();
      _dataCollection = dataCollection;
      _allowedArticleTypes = allowedArticleTypes;
      // Only the regular variation can be chosen in this dialog.
      _allowedVariations = new List<ArticleVariation> { ArticleVariation.Regular };
      Translate(dataCollection);
      HandleCommandBindings();
      InitializeTabGeneral(dataCollection, articleType, articleVariation, selectedArticleGroup);
    }

    /// <summary>
    /// Fills every label, headline and button from translation codes through the shared translator
    /// for this data collection.
    /// </summary>
    private void Translate(DataCollection dataCollection)
    {
      ControlTranslator translator = ControlTranslator.Instance(dataCollection);
      translator.TranslateWindow(this, "ShortArticleEditor");
      translator.TranslateLabel(LabelManagementType, "FormArticleManagementType");
      //TAB General
      translator.TranslateTextBlock(TextBlockHeadlineGeneral, "HeadlineGeneral");
      translator.TranslateLabel(LabelUnit, "FormUnit");
      //TAB Identification
      translator.TranslateTextBlock(TextBlockHeadlineIdentification, "HeadlineIdentification");
      translator.TranslateLabel(LabelTaric, "FormTaric");
      //TAB Info
      translator.TranslateTextBlock(TextBlockHeadlineInfo, "HeadlineInfo");
      //TAB SellingPrices
      translator.TranslateTextBlock(TextBlockHeadlineSellingPrices, "HeadlineSellingPrices");
      translator.TranslateLabel(LabelTax, "FormTax");
      translator.TranslateLabel(LabelDiscountable, "FormDiscountable");
      translator.TranslateLabel(LabelMaximumDiscount, "FormMaximumDiscount");
      translator.TranslateLabel(PriceLabel, "FormPrice");
      //TAB PurchasingPrices
      translator.TranslateTextBlock(TextBlockHeadlinePurchasingPrices, "HeadlinePurchasingPrices");
      translator.TranslateLabel(LabelSupplier, "FormSupplier");
      translator.TranslateLabel(LabelExternalArticleNumber, "FormExternalArticleNumber");
      // The supplier box starts with the translated hint text; AugmentSupplierForm replaces it
      // once a supplier is chosen.
      TextBoxSupplier.Text = translator.TranslateCode("ToolTipButtonChooseSupplier");
      translator.TranslateLabel(LabelPurchasingTax, "FormPurchasingTax");
      translator.TranslateLabel(PurchasingPriceLabel, "FormPurchasingPrice");
      translator.TranslateLabel(LabelCreateSupply, "FormCreateSupply");
      translator.TranslateLabel(LabelSupplyIsPurchase, "FormIsPurchase");
      translator.TranslateButton(SaveButton, "ButtonSave");
      translator.TranslateButton(CancelButton, "ButtonCancel");
    }

    /// <summary>
    /// Sets up the definition and identification controls for a new mass article, hides the scan
    /// and serial-number fields, preselects the article group, applies defaults, fills the tax
    /// combos, adds input validation and applies user rights.
    /// </summary>
    private void InitializeTabGeneral(DataCollection dataCollection, ArticleType articleType, ArticleVariation articleVariation, ArticleGroup selectedArticleGroup = null)
    {
      // The handlers are attached before Initialize runs, so any selection change Initialize makes
      // is already handled.
      ArticleHandlerDefinitionUserControl.ArticleTypeComboBox.SelectionChanged += new SelectionChangedEventHandler(ArticleTypeComboBox_SelectionChanged);
      ArticleHandlerDefinitionUserControl.ArticleVariationComboBox.SelectionChanged += new SelectionChangedEventHandler(ArticleVariationComboBox_SelectionChanged);
      ArticleHandlerDefinitionUserControl.Initialize(this, dataCollection, articleType, articleVariation, true, ArticleManagementType.MassArticle, _allowedArticleTypes, _allowedVariations);
      ArticleHandlerDefinitionUserControl.LabelScanRequired.Visibility = Visibility.Hidden;
      ArticleHandlerDefinitionUserControl.CheckBoxScanRequired.Visibility = Visibility.Hidden;
      ArticleHandlerDefinitionUserControl.BorderScanRequired.Visibility = Visibility.Hidden;

      ArticleHandlerIdentificationUserControl.Initialize(this, dataCollection, articleType, EditMode.Create, false);
      ArticleHandlerIdentificationUserControl.LabelSerialNumber.Visibility = Visibility.Hidden;
      ArticleHandlerIdentificationUserControl.TextBoxSerialNumber.Visibility = Visibility.Hidden;

      // The loop below also matches by hashcode: it assumes each item is a ComboBoxItem whose
      // DataContext holds the group's hashcode string, and a later match overwrites an earlier
      // index.
      ArticleHandlerDefinitionUserControl.MaterialGroupingCombobox.SelectedItem = selectedArticleGroup;
      for (int k = 0; k < ArticleHandlerDefinitionUserControl.MaterialGroupingCombobox.Items.Count; k++)
      {
        // With no group given, the right side is null, so only an item whose DataContext is null
        // would be selected.
        if ((string)((ComboBoxItem)ArticleHandlerDefinitionUserControl.MaterialGroupingCombobox.Items[k]).DataContext == selectedArticleGroup?.Hashcode)
        {
          ArticleHandlerDefinitionUserControl.MaterialGroupingCombobox.SelectedIndex = k;
        }
      }
      
      CheckBoxDiscountable.IsChecked = true;
      // Formats as two decimals in the current culture, for example "100.00" with a point as
      // decimal separator.
      TextBoxMaximumDiscount.Text = 100m.ToString("N2");
      ComboBoxUnit.ItemsSource = Unit.AllUnits;
      TextBoxInfo.Initialize(_dataCollection, true);

      RenderTaxCollection();
      ValidationController.EnableTextBoxValidationPositiveDecimalN5(TextBoxMaximumDiscount);
      ValidationController.EnableTextBoxValidationDecimal(PriceTextBox);
      ValidationController.EnableTextBoxValidationDecimal(PurchasingPriceTextBox);
      CheckUserRights();
    }

    /// <summary>
    /// Picks the management types allowed for the chosen article type. For STOCKLESS only
    /// NoManagement is offered and the combo is locked. RENTAL and any other value offer mass
    /// article and instance with instance preselected. SELLING offers the same two but preselects
    /// mass article. A null selection changes nothing.
    /// </summary>
    private void ArticleTypeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      try
      {
        var allowedManagementTypes = new List<ArticleManagementType>();
        ArticleManagementType selectedManagementType = ArticleManagementType.Instance;

        var articleType = ArticleHandlerDefinitionUserControl.ArticleTypeComboBox.SelectedItem as ArticleType;
        if (articleType is object)
        {
          switch (articleType.Value)
          {
            case "STOCKLESS":
              ComboboxManagementType.IsEnabled = false;
              allowedManagementTypes.Add(ArticleManagementType.NoManagement);
              selectedManagementType = ArticleManagementType.NoManagement;
              break;

            case "RENTAL":
              allowedManagementTypes.Add(ArticleManagementType.MassArticle);
              allowedManagementTypes.Add(ArticleManagementType.Instance);
              selectedManagementType = ArticleManagementType.Instance;
              ComboboxManagementType.IsEnabled = true;
              break;

            case "SELLING":
              allowedManagementTypes.Add(ArticleManagementType.MassArticle);
              allowedManagementTypes.Add(ArticleManagementType.Instance);
              selectedManagementType = ArticleManagementType.MassArticle;
              ComboboxManagementType.IsEnabled = true;
              break;

            default:
              allowedManagementTypes.Add(ArticleManagementType.MassArticle);
              allowedManagementTypes.Add(ArticleManagementType.Instance);
              selectedManagementType = ArticleManagementType.Instance;
              ComboboxManagementType.IsEnabled = true;
              break;
          }
          ComboboxManagementType.ItemsSource = allowedManagementTypes;
          ComboboxManagementType.SelectedItem = selectedManagementType;
          // Pushes the same choice into the definition control so it matches the combo shown here.
          ArticleHandlerDefinitionUserControl.ManagementType = selectedManagementType;

          // The purchase default depends on type and variation together, so it is refreshed here
          // and on variation changes.
          EnableIsPurchaseCheckBoxForArticleType(articleType, ArticleHandlerDefinitionUserControl.ArticleVariationComboBox.SelectedItem as ArticleVariation);
        }
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    /// <summary>
    /// Only refreshes the purchase checkbox; the management type depends on the article type alone.
    /// </summary>
    private void ArticleVariationComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      try
      {
        var articleType = ArticleHandlerDefinitionUserControl.ArticleTypeComboBox.SelectedItem as ArticleType;
        EnableIsPurchaseCheckBoxForArticleType(articleType, ArticleHandlerDefinitionUserControl.ArticleVariationComboBox.SelectedItem as ArticleVariation);
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    /// <summary>
    /// Fills both tax combos with the same taxes and preselects the default tax only when it is
    /// part of the collection. Because it clears both combos, calling it again also resets the
    /// purchasing tax to the default.
    /// </summary>
    private void RenderTaxCollection()
    {
      ComboBoxTax.Items.Clear();
      ComboBoxPurchasingTax.Items.Clear();
      foreach (Tax tax in _dataCollection.TaxCollection)
      {
        ComboBoxTax.Items.Add(tax);
        ComboBoxPurchasingTax.Items.Add(tax);
      }
      if (_dataCollection.IxriNoSettings.DefaultTax != null && _dataCollection.TaxCollection.Contains(_dataCollection.IxriNoSettings.DefaultTax))
      {
        ComboBoxTax.SelectedItem = _dataCollection.IxriNoSettings.DefaultTax;
        ComboBoxPurchasingTax.SelectedItem = _dataCollection.IxriNoSettings.DefaultTax;
      }
    }

    /// <summary>
    /// Without the right to create supplier articles the create-supply box is unchecked and locked,
    /// so Save never adds a supply and validation never asks for a supplier.
    /// </summary>
    private void CheckUserRights()
    {
      //Supplier Right
      if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                                                 _dataCollection.CurrentUser.CombinedRightsBitMask,
                                                 "SUPPLIERARTICLE",
                                                 "CREATE"))
      {
        CheckBoxCreateSupply.IsChecked = false;
        CheckBoxCreateSupply.IsEnabled = false;
      }
    }

    /// <summary>
    /// When the default marks the checkbox as editable, the user's current choice is kept;
    /// otherwise the box is locked and forced to the returned default.
    /// </summary>
    private void EnableIsPurchaseCheckBoxForArticleType(ArticleType articleType, ArticleVariation variation)
    {
      var defaultValue = SupplyController.GetIsPurchaseDefault(articleType, variation, out var isEnabled);

      if (isEnabled)
      {
        CheckBoxSupplyIsPurchase.IsEnabled = true;
      }
      else
      {
        CheckBoxSupplyIsPurchase.IsEnabled = false;
        CheckBoxSupplyIsPurchase.IsChecked = defaultValue;
      }
    }

    /// <summary>
    /// Opens the supplier chooser modally; the selection only changes when the chooser reports it
    /// was saved.
    /// </summary>
    private void CommandSelectSupplier_Executed(object sender, RoutedEventArgs e)
    {
      try
      {
        PersonChooseHandler personChooseForm = new PersonChooseHandler(_dataCollection, PersonType.Supplier);
        personChooseForm.Owner = this;
        personChooseForm.ShowDialog();
        if (personChooseForm.Saved)
        {
          SelectedSupplier = (Supplier)personChooseForm.CurrentPerson;
          AugmentSupplierForm(SelectedSupplier);
        }
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    private void ImageEditSupplier_MouseLeftButtonUp(object sender, RoutedEventArgs e)
    {
    }

    /// <summary>
    /// After a new tax is saved, the tax combos are rebuilt and the new tax is selected for selling
    /// only if the rebuilt list contains it.
    /// </summary>
    private void ImageNewTax_MouseLeftButtonUp(object sender, RoutedEventArgs e)
    {
      try
      {
        TaxHandler taxForm = new TaxHandler(_dataCollection);
        taxForm.Owner = this;
        taxForm.ShowDialog();
        if (taxForm.Saved == true)
        {
          RenderTaxCollection();
          if (ComboBoxTax.Items.Contains(taxForm.Tax))
          {
            ComboBoxTax.SelectedItem = taxForm.Tax;
          }
        }
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    private void PriceTextBox_KeyUp(object sender, KeyEventArgs e)
    {
    }

    private void ComboBoxTax_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
    }

    private void ComboBoxPurchasingTax_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
    }

    private void PurchasingPriceTextBox_KeyUp(object sender, KeyEventArgs e)
    {
    }

    /// <summary>
    /// The window closes only when Save reports success; on failure it stays open with its input,
    /// and exceptions thrown before Save's own try block are logged here.
    /// </summary>
    private void SaveButton_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        if (Save() == true)
        {
          _saved = true;
          Close();
        }
      }
      catch (Exception ex)
      {
        ex.Log(CurrentStorable);
      }
    }

    private void CancelButton_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        Close();
      }
      catch (Exception ex)
      {
        ex.Log(CurrentStorable);
      }
    }

    /// <summary>
    /// Returns false when validation fails or storing throws, true once the summary, and the supply
    /// if requested, are stored. The summary and supply are created only on the first call, so
    /// repeated attempts after a validation error reuse them.
    /// </summary>
    public bool Save()
    {
      if (_summary == null)
      {
        _summary = new ArticleSummary();
        _summary.IsLoaded = true;
        _summary.ArticleType = ArticleHandlerDefinitionUserControl.ArticleType;
        // Falls back to instance management when the combo has no management type selected.
        _summary.ManagementType = ComboboxManagementType.SelectedItem as ArticleManagementType ?? ArticleManagementType.Instance;
        ArticleHandlerDefinitionUserControl.ManagementType = _summary.ManagementType;

        if (_summary.ArticleType == ArticleType.Rental)
        {
          // Rental articles get the default rental scales when first created.
          _summary.RentalScale = RentalScale.GetDefaultRentalScales(_dataCollection);
        }
        _bulkPrices = new List<BulkPrice>();
      }

      if (_supply == null)
      {
        // The supply is linked to the summary at once, but is only added to the summary's supplies
        // further down when the create-supply box is checked.
        _supply = new Supply(_dataCollection.Configuration, _dataCollection.Client);
        _supply.IsLoaded = true;
        _summary.IsLoaded = true;
        _supply.Summary = _summary;
      }

      // Validation failures return before the splash screen opens, so no splash is left running.
      if (SaveGeneral(_summary, _supply) == false)
      {
        return false;
      }

      IxriNo.Visuals.Resources.SplashScreenFactory.ShowSplashScreen(IxriNo.Visuals.Resources.SplashScreenFactory.SplashScreenType.Wait, null);
      IxriNo.Visuals.Resources.SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageSave"));
      var isNewArticleSummaryObjekt = true;


      // A summary that is not yet stored is registered in the data collection once through
      // AddUnique.
      if (_summary.IsStored == false)
      {
        _summary.IsStored = false;
        _summary.HasChanged = false;
        _summary.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
        _dataCollection.AddUnique(_summary);
      }
      else
      {
        _summary.IsStored = true;
        _summary.HasChanged = true;
      }

      // A new supply joins the collection's supplies only when the user asked for one.
      if (_supply.IsStored == false)
      {
        _supply.IsStored = false;
        _supply.HasChanged = false;
        _supply.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
        if (CheckBoxCreateSupply.IsChecked.Value)
        {
          _dataCollection.Supplies.Add(_supply);
        }
      }
      else
      {
        _supply.IsStored = true;
        _supply.HasChanged = true;
      }

      _summary.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
      _supply.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

      try
      {
        // The summary is stored before the supply that refers to it.
        StoringProcessor.HandleStorable(_summary);

        if (CheckBoxCreateSupply.IsChecked.Value)
        {
          _summary.Supplies.Add(_supply);
          StoringProcessor.HandleStorable(_supply);
        }

        if (isNewArticleSummaryObjekt)
        {
          HistoryHandlerController.CreateHistoryCreated(_dataCollection, HistoryParticipatorType.Article, _summary);
        }
        else
        {
          HistoryHandlerController.CreateHistoryEdited(_dataCollection, HistoryParticipatorType.Article, _summary);
        }
        
        // Refreshes the article grid so the new article shows without a manual reload.
        TabManager.GetInstantiatedTabManager().RefreshDataGrid(TabManagerTabs.Article);

        return true;
      }
      catch (Exception ex)
      {
        ex.Log(CurrentStorable);
        return false;
      }
      finally
      {
        // Closes the splash screen whether storing succeeded or threw.
        IxriNo.Visuals.Resources.SplashScreenFactory.StopSplashScreen();
      }
    }

    /// <summary>
    /// Validates the form, shows any errors in a popup and returns false, or copies every field
    /// into the article and supply and returns true.
    /// </summary>
    private bool SaveGeneral(ArticleSummary article, Supply supply)
    {
      var errorMessage = string.Empty;
      var isValid = TabGeneralIsValid(article, ref errorMessage);
      if (isValid == false)
      {
        PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
        return isValid;
      }

      var currentUILanguage = TranslationController.CurrentUILanguage;
      // The definition control saves while the default UI language is active, and the user's
      // language is restored right after.
      TranslationController.CurrentUILanguage = TranslationController.DefaultUILanguage;
      ArticleHandlerDefinitionUserControl.Save(article, true);
      TranslationController.CurrentUILanguage = currentUILanguage;

      // Unit and taxes are only overwritten when selected, so an empty combo keeps the article's
      // current value.
      if (ComboBoxUnit.SelectedItem != null)
      {
        article.Unit = (Unit)ComboBoxUnit.SelectedItem;
      }

      article.Taric = TextBoxTaric.Text;
      article.Info = TextBoxInfo.GetPlainText();
      article.FormattedInfo = TextBoxInfo.GetRtfText();

      if (ComboBoxTax.SelectedItem != null)
      {
        article.Tax = (Tax)ComboBoxTax.SelectedItem;
      }

      article.MaximumDiscount = TextBoxMaximumDiscount.Text.ToDecimal();

      // The entered price and discount flag go to the lowest-quantity bulk price. For quantities
      // 10, 1 and 5 the order becomes 1, 5, 10 and the entry for 1 gets them. With no bulk prices
      // these two values are not written here.
      _bulkPrices = article.BulkPrices.ToList();
      if (_bulkPrices != null && _bulkPrices.Count() > 0)
      {
        _bulkPrices = _bulkPrices.OrderBy(x => x.BulkQuantity).ToList();
        _bulkPrices.First().Price1GeneralPrice = PriceTextBox.Text.ToDecimal();
        _bulkPrices.First().Price1GeneralIsDiscountable = CheckBoxDiscountable.IsChecked.Value;

        article.Price1GeneralPrice = PriceTextBox.Text.ToDecimal();
        article.Price1GeneralIsDiscountable = CheckBoxDiscountable.IsChecked.Value;

        article.BulkPrices = _bulkPrices;
        article.DefaultDaily = true;
      }

      // Recomputes the derived prices after the bulk prices and general price are set.
      article.RebuildPrices();

      // One purchasing price field feeds both the article's normalized average purchasing price
      // and the supply's list price.
      article.AveragePurchasingPriceNormalized = PurchasingPriceTextBox.Text.ToDecimal();
      supply.IsPurchase = CheckBoxSupplyIsPurchase.IsChecked.GetValueOrDefault(false);

      supply.Currency = _dataCollection.IxriNoSettings.DefaultCurrency;
      // The supply uses the default currency and the net price presentation.
      supply.PricePresentation = PricePresentation.GetPricePresentation(_dataCollection.Configuration, "NET");
      supply.ExternalArticleNumber = TextBoxExternalArticleNumber.Text;
      supply.Supplier = SelectedSupplier;

      if (ComboBoxPurchasingTax.SelectedItem != null)
      {
        supply.Tax = (Tax)ComboBoxPurchasingTax.SelectedItem;
      }

      // The supply's external name is the plain text of the article name.
      supply.ExternalName = ArticleHandlerDefinitionUserControl.NameTextBox.GetPlainText();
      supply.PurchasingListPrice = PurchasingPriceTextBox.Text.ToDecimal();
      article.IsGeneralKickbackable = ArticleController.GetDefaultIsGeneralKickbackable(article.ArticleType, article.ArticleVariation);
      article.IgnoreForDelivery = ArticleController.GetDefaultIgnoreForDelivery(article.ArticleType, article.ArticleVariation);
      // Articles ignored for delivery are also kept off the packing list.
      if (article.IgnoreForDelivery)
      {
        article.ShowOnPacklist = false;
      }

      return isValid;
    }

    /// <summary>
    /// Collects all messages instead of stopping at the first one: the definition control adds its
    /// own errors, and a missing supplier counts only when a supply is to be created.
    /// </summary>
    private bool TabGeneralIsValid(ArticleSummary article, ref string errorMessage)
    {
      StringBuilder messageBuilder = new StringBuilder(errorMessage);
      bool isValid = true;
      if (ArticleHandlerDefinitionUserControl.IsValid(messageBuilder, false) == false)
      {
        isValid = false;
      }
      if (CheckBoxCreateSupply.IsChecked.Value && SelectedSupplier == null)
      {
        messageBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidSupplier"));
        isValid = false;
      }
      errorMessage = messageBuilder.ToString();
      return isValid;
    }

    /// <summary>
    /// Keeps the supplier field and the shown text in step; null clears the text.
    /// </summary>
    private void AugmentSupplierForm(Supplier supplier)
    {
      SelectedSupplier = supplier;
      if (supplier != null)
      {
        TextBoxSupplier.Text = supplier.ToString();
      }
      else
      {
        TextBoxSupplier.Text = string.Empty;
      }
    }

    /// <summary>
    /// A new delegate for the same method and instance equals the one added earlier, so these lines
    /// remove the subscriptions made in InitializeTabGeneral.
    /// </summary>
    public void CleanUpGarbage()
    {
      ArticleHandlerDefinitionUserControl.ArticleTypeComboBox.SelectionChanged -= new SelectionChangedEventHandler(ArticleTypeComboBox_SelectionChanged);
      ArticleHandlerDefinitionUserControl.ArticleVariationComboBox.SelectionChanged -= new SelectionChangedEventHandler(ArticleVariationComboBox_SelectionChanged);
    }

    #region events

    /// <summary>
    /// Closes any open splash screen and brings this window to the front once it is shown.
    /// </summary>
    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      try
      {
        IxriNo.Visuals.Resources.SplashScreenFactory.StopSplashScreen(true);
        Activate();
      }
      catch (Exception ex)
      {
        ex.Log(CurrentStorable);
      }
    }

    /// <summary>
    /// Unsubscribes the combo handlers and hands focus back to the owner window, if there is one.
    /// </summary>
    private void Window_Closed(object sender, EventArgs e)
    {
      try
      {
        CleanUpGarbage();
        if (this.Owner != null)
        {
          this.Owner.Activate();
        }
      }
      catch (Exception ex)
      {
        ex.Log(CurrentStorable);
      }
    }

    /// <summary>
    /// Asks about saving only when the save button is enabled, the current user wants the question
    /// and nothing has been saved yet. Yes saves and keeps the window open if that fails; Cancel
    /// keeps it open; No closes without saving.
    /// </summary>
    private void Window_Closing(object sender, CancelEventArgs e)
    {
      try
      {
        // The user's preference is read from DataCollection.CurrentInstance, not from the
        // collection passed to this window.
        if (SaveButton.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
        {
          MessageBoxResult result = PopupControls.YesNoCancelDialogue(this,
                                                                      _dataCollection.Configuration,
                                                                      _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
                                                                      _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"),
                                                                       MessageBoxResult.None);
          if (result == MessageBoxResult.Yes)
          {
            // A successful save here sets _saved, so no further prompt comes if the close runs
            // again.
            if (Save())
            {
              _saved = true;
            }
            else
            {
              e.Cancel = true;
            }
          }
          else if (result == MessageBoxResult.Cancel)
          {
            e.Cancel = true;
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
