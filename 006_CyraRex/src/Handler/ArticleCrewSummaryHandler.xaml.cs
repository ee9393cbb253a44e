/*
 * A WPF editor window loads one article summary into many tab user controls, lets the user edit
 * it, and writes it back. The constructor stores the summary, Initialize wires every tab,
 * translation, command, rights check and window lock, and AugmentForm fills the controls from the
 * summary. Save runs the per-tab save steps in a fixed order. Each step copies control values into
 * the same `_summary` instance, and the sequence stops at the first step that fails before
 * ArticleSummaryController persists the summary. A synchronizing lock is taken when the window
 * loads and released when it closes, and the `Saved` flag decides whether the owner's article grid
 * is refreshed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Translation;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using CyraRex.Models;
using IxriNo.Visuals.Resources;

namespace CyraRex.Handler
{
  public partial class ArticleCrewSummaryHandler : Window, INotificationWindow, IStorableHandlerUserControl<ArticleSummary>, IResizableWindow
  {
    /// <summary>
    /// Supplies configuration, translations, user rights and lookups to every method. It is
    /// assigned in Initialize before any tab is initialized, and the tab initializers rely on that
    /// order.
    /// </summary>
    private DataCollection _dataCollection;
    /// <summary>
    /// Article type taken from the summary in the constructor and handed to the definition, info,
    /// prices, suppliers, stock and preset controls.
    /// </summary>
    private ArticleType _type;
    /// <summary>
    /// The summary being edited. Every Save step writes into this one instance, so the form and the
    /// persistence call share it.
    /// </summary>
    private ArticleSummary _summary;
    private string _infoMessage;
    /// <summary>
    /// Created in InitializeWindowLock and used by LockWindow and ReleaseWindow. Initialize must
    /// therefore run before Window_Loaded.
    /// </summary>
    private SynchronizingLogDataAccessObject _syncLogDao;
    /// <summary>
    /// Set only after this window placed the lock itself. ReleaseWindow checks it so that closing
    /// never releases a lock held by another user.
    /// </summary>
    private bool _lockedByMe;
    /// <summary>
    /// Set when another user already held the lock at load time. CanClearLock reads it to offer the
    /// clear-lock button.
    /// </summary>
    private bool _windowIsLocked;

    public ArticleSummary CurrentStorable
    {
      get { return _summary; }
    }

    public string InfoMessage
    {
      get { return _infoMessage; }
      set { _infoMessage = value; }
    }

    /// <summary>
    /// Set after a successful save or apply. Window_Closing reads it to skip the save question, and
    /// Window_Closed reads it to refresh the owner's grid.
    /// </summary>
    public bool Saved { get; set; }

    /// <summary>
    /// Routed commands are per-window fields; HandleCommandBindings binds them to their handlers,
    /// buttons and key gestures.
    /// </summary>
    public RoutedCommand CommandSave = new RoutedCommand();
    public RoutedCommand CommandCancel = new RoutedCommand();
    public RoutedCommand CommandApply = new RoutedCommand();
    public RoutedCommand CommandArticleGroupChanged = new RoutedCommand();
    public RoutedCommand CommandClearLock = new RoutedCommand();

    /// <summary>
    /// InitializeComponent must run first so the named controls exist. `_summary` is assigned
    /// before Initialize because InitializeTabDocuments passes `_summary` to the document control.
    /// </summary>
    public ArticleCrewSummaryHandler(DataCollection dataCollection, ArticleSummary summary)
    {
      InitializeComponent();

      _summary = summary;
      Initialize(dataCollection, summary.ArticleType);
      AugmentForm(summary);
    }

    /// <summary>
    /// Save may execute only when the form is not read-only, while Apply follows the Apply button's
    /// own IsEnabled. Ctrl+S applies without closing, Ctrl+Enter saves and closes, and Escape
    /// cancels. Initialize calls this once; a second call would add duplicate bindings.
    /// </summary>
    public void HandleCommandBindings()
    {
      var cb = new CommandBinding(CommandSave, SaveButton_Click, (s, e) => e.CanExecute = !IsReadOnly);
      CommandBindings.Add(cb);
      SaveButton.Command = CommandSave;

      cb = new CommandBinding(CommandCancel, CancelButton_Click);
      CommandBindings.Add(cb);
      CancelButton.Command = CommandCancel;

      cb = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
      CommandBindings.Add(cb);
      ApplyButton.Command = CommandApply;

      cb = new CommandBinding(CommandArticleGroupChanged, CommandArticleGroupChanged_Executed);
      CommandBindings.Add(cb);
      // The definition control raises this command when the material group changes, which lands in
      // CommandArticleGroupChanged_Executed.
      ArticleHandlerDefinitionUserControl.CommandArticleGroupChanged = CommandArticleGroupChanged;

      Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
      Auxiliaries.AddKeyGesture(this, Key.Enter, ModifierKeys.Control, CommandSave);
      Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
    }

    /// <summary>
    /// Mirrors the button state that EnableReadOnlyForm sets, so the Ctrl+S gesture is blocked
    /// whenever the button is disabled.
    /// </summary>
    private void CanApply(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = ApplyButton.IsEnabled;
    }

    #region Initialization and augmentation

    /// <summary>
    /// The busy splash shown here stays up until Window_Loaded stops it. Translation runs before
    /// the tabs are built, and HandleCommandBindings, the lock setup, window size and restriction
    /// checks come after every tab control exists.
    /// </summary>
    private void Initialize(DataCollection dataCollection, ArticleType type)
    {
      SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Busy, null, null, null, null, false);
      SplashScreenFactory.SetCurrentStateInfo(dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));

      _dataCollection = dataCollection;
      _type = type;

      Translate(dataCollection);

      InitializeTabGeneral();
      InitializeTabInfo();

      DetailsPopupUserControl.Initialize(this, _dataCollection, true);

      InitializeTabSpecialPrices();

      ClientOverridesUserControl.Initialize(_dataCollection, this);

      InitializeTabSuppliers();
      InitializeTabStock();
      InitializeTabArticleReferencedBy();
      InitializeTabArticleAlternatives();

      // One SharePoint controller is created and shared by the documents tab and the
      // directory-documents tab.
      SharepointController sharepointController = SharepointController.InitializeSharepointControllerForArticle(_dataCollection);
      InitializeTabDocuments(sharepointController);
      InitializeTabDirectoryDocuments(sharepointController);

      InitializeTabImages();
      InitializeTabProcesses();
      // The employment control receives the shared tab manager, an empty string and 0 as its last
      // two arguments.
      ArticleSummaryEmploymentUserControl.Initialize(this, _dataCollection, TabManager.GetInstantiatedTabManager(), "", 0);

      ArticleHandlerPositionPresetUserControl.Initialize(this, _dataCollection, _type, true);

      ArticleHandlerStatisticUserControl.Initialize(_dataCollection, this);
      ArticlePropertyValueUserControl.Initialize(_dataCollection, this);

      ArticleHandlerDataWarehouseExportUserControl.Initialize(this, _dataCollection);

      // Without READ on Reports the statistics tab is collapsed; EnableRestrictionChecks still
      // registers it afterwards.
      if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Reports, "READ"))
      {
        TabItemStatistic.Visibility = Visibility.Collapsed;
      }

      // These fixed visibility and enablement settings are applied after the controls' own
      // Initialize calls, so they override whatever those calls set.
      ArticleHandlerDefinitionUserControl.ArticleVariationComboBox.IsEnabled = false;
      ArticleHandlerPricesUserControl.LabelMinimum.Visibility = Visibility.Visible;
      ArticleHandlerPricesUserControl.NumericUpDownMinimum.Visibility = Visibility.Visible;
      ArticleHandlerPricesUserControl.LabelEndOfLifeDate.Visibility = Visibility.Collapsed;
      ArticleHandlerPricesUserControl.DatePickerEndOfLifeDate.Visibility = Visibility.Collapsed;
      ArticleHandlerPricesUserControl.LabelLastTimeBuyDate.Visibility = Visibility.Collapsed;
      ArticleHandlerPricesUserControl.DatePickerLastTimeBuyDate.Visibility = Visibility.Collapsed;
      ArticleHandlerStockUserControl.BarcodeInputStock.Visibility = Visibility.Collapsed;

      ControlTranslator.InitializeComboBoxLanguage(ComboBoxLanguage, ComboBoxLanguage_SelectionChanged);

      HandleCommandBindings();

      // This only creates the lock DAO and the clear-lock command. The lock itself is taken later
      // in Window_Loaded.
      InitializeWindowLock();

      LoadWindowSize();

      // Runs last so restrictions act on the final visibility of the tabs; AugmentFormSuppliers
      // calls it again.
      EnableRestrictionChecks();
    }

    /// <summary>
    /// Registers each tab with RestrictionController under OwnerType.ArticleSummary and a key that
    /// matches its control name. The advanced-settings label and the position preset control share
    /// the key "PositionAdvancedSettings", so one restriction governs both.
    /// </summary>
    private void EnableRestrictionChecks()
    {
      RestrictionController.EnableRestrictionChecks(TabItemDetails, OwnerType.ArticleSummary, "TabItemDetails");
      RestrictionController.EnableRestrictionChecks(TabItemArticleReferencedBy, OwnerType.ArticleSummary, "TabItemArticleReferencedBy");
      RestrictionController.EnableRestrictionChecks(TabItemArticleAlternatives, OwnerType.ArticleSummary, "TabItemArticleAlternatives");
      RestrictionController.EnableRestrictionChecks(TabItemDirectoryDocuments, OwnerType.ArticleSummary, "TabItemDirectoryDocuments");
      RestrictionController.EnableRestrictionChecks(TabItemDocuments, OwnerType.ArticleSummary, "TabItemDocuments");
      RestrictionController.EnableRestrictionChecks(TabItemEmployment, OwnerType.ArticleSummary, "TabItemEmployment");
      RestrictionController.EnableRestrictionChecks(TabItemGeneral, OwnerType.ArticleSummary, "TabItemGeneral");
      RestrictionController.EnableRestrictionChecks(TabItemImages, OwnerType.ArticleSummary, "TabItemImages");
      RestrictionController.EnableRestrictionChecks(TabItemInfo, OwnerType.ArticleSummary, "TabItemInfo");
      RestrictionController.EnableRestrictionChecks(TabItemProcesses, OwnerType.ArticleSummary, "TabItemProcesses");
      RestrictionController.EnableRestrictionChecks(TabItemSpecialPrices, OwnerType.ArticleSummary, "TabItemSpecialPrices");
      RestrictionController.EnableRestrictionChecks(TabItemArticleSummaryClientOverrides, OwnerType.ArticleSummary, "TabItemArticleSummaryClientOverrides");
      RestrictionController.EnableRestrictionChecks(TabItemStatistic, OwnerType.ArticleSummary, "TabItemStatistic");
      RestrictionController.EnableRestrictionChecks(TabItemStock, OwnerType.ArticleSummary, "TabItemStock");
      RestrictionController.EnableRestrictionChecks(TabItemSupplier, OwnerType.ArticleSummary, "TabItemSupplier");
      RestrictionController.EnableRestrictionChecks(TabItemPropertyValues, OwnerType.ArticleSummary, "TabItemPropertyValues");

      RestrictionController.EnableRestrictionChecks(LabelPositionAdvancedSettings, OwnerType.ArticleSummary, "PositionAdvancedSettings");
      RestrictionController.EnableRestrictionChecks(ArticleHandlerPositionPresetUserControl, OwnerType.ArticleSummary, "PositionAdvancedSettings");
    }

    /// <summary>
    /// Changing the language sets the global UI language and then re-augments only the general and
    /// info tabs from `_summary`. The refresh is skipped while no summary is set, and
    /// Dispatcher.Invoke runs it synchronously on the UI thread.
    /// </summary>
    private void ComboBoxLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      if (ComboBoxLanguage.SelectedItem != null)
      {
        TranslationController.CurrentUILanguage = ComboBoxLanguage.SelectedItem as TranslationCollection;

        if (_summary != null)
        {
          Dispatcher.Invoke(new System.Action(() =>
          {
            AugmentFormGeneral(_summary);
            AugmentFormInfo(_summary);
          }), null);
        }
      }
    }

    /// <summary>
    /// Changed only through EnableReadOnlyForm; the Save command's CanExecute and Window_Closing
    /// both read it.
    /// </summary>
    public bool IsReadOnly { get; private set; }
    public object TabToOpen { get; set; }
    public object ObjectToSelect { get; set; }

    /// <summary>
    /// The notice grid is shown only when the form is read-only and a non-empty message is given;
    /// otherwise it is collapsed. The flag is then pushed to each listed sub-control, and the
    /// suppliers, stock and property-value controls also receive the message.
    /// </summary>
    public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
    {
      IsReadOnly = isReadOnly;
      if (isReadOnly && !string.IsNullOrEmpty(readOnlyMessage))
      {
        LabelInfoNotice.Content = readOnlyMessage;
        GridInfoNotice.Visibility = Visibility.Visible;
      }
      else
      {
        GridInfoNotice.Visibility = Visibility.Collapsed;
      }

      ArticleHandlerAdditionalInformationUserControl.EnableReadOnlyForm(isReadOnly);
      ArticleHandlerDefinitionUserControl.EnableReadOnlyForm(isReadOnly);
      ArticleHandlerInfoUserControl.EnableReadOnlyForm(isReadOnly);
      ArticleHandlerPricesUserControl.EnableReadOnlyForm(isReadOnly);
      SpecialPricesUserControl.EnableReadOnlyForm(isReadOnly, null);
      ClientOverridesUserControl.EnableReadOnlyForm(isReadOnly);
      ArticleHandlerSuppliersUserControl.EnableReadOnlyForm(isReadOnly, readOnlyMessage);
      ArticleHandlerStockUserControl.EnableReadOnlyForm(isReadOnly, true, readOnlyMessage);
      DetailsPopupUserControl.EnableReadOnlyForm(isReadOnly);
      ArticleReferencedByUserControl.EnableReadOnlyForm(isReadOnly);
      ArticleAlternativesUserControl.EnableReadOnlyForm(isReadOnly);
      ArticlePropertyValueUserControl.EnableReadOnlyForm(isReadOnly, readOnlyMessage);
      ArticleHandlerPositionPresetUserControl.EnableReadOnlyForm(isReadOnly);
      ArticleHandlerDataWarehouseExportUserControl.EnableReadOnlyForm(isReadOnly);

      // Disabling SaveButton also suppresses the close-and-save question, because Window_Closing
      // checks SaveButton.IsEnabled.
      ComboBoxLanguage.IsEnabled = !isReadOnly;
      SaveButton.IsEnabled = !isReadOnly;
      ApplyButton.IsEnabled = !isReadOnly;
    }

    /// <summary>
    /// Translation keys mostly equal the control names. The exceptions are the supplier tab
    /// ("Suppliers"), the statistic tab ("TabItemStatistics"), the property-values tab
    /// ("TabItemGenericProperties") and the window itself ("ArticleEditor").
    /// </summary>
    private void Translate(DataCollection dataCollection)
    {
      ControlTranslator translator = ControlTranslator.Instance(dataCollection);
      translator.TranslateWindow(this, "ArticleEditor");

      translator.TranslateTabItem(TabItemGeneral, "TabItemGeneral");
      translator.TranslateTabItem(TabItemInfo, "TabItemInfo");
      translator.TranslateTabItem(TabItemDetails, "TabItemDetails");
      translator.TranslateTabItem(TabItemSpecialPrices, "TabItemSpecialPrices");
      translator.TranslateTabItem(TabItemArticleSummaryClientOverrides, "TabItemArticleSummaryClientOverrides");
      translator.TranslateTabItem(TabItemSupplier, "Suppliers");
      translator.TranslateTabItem(TabItemStock, "TabItemStock");
      translator.TranslateTabItem(TabItemDirectoryDocuments, "TabItemDirectoryDocuments");
      translator.TranslateTabItem(TabItemArticleReferencedBy, "TabItemArticleReferencedBy");
      translator.TranslateTabItem(TabItemArticleAlternatives, "TabItemArticleAlternatives");
      translator.TranslateTabItem(TabItemDocuments, "TabItemDocuments");
      translator.TranslateTabItem(TabItemImages, "TabItemImages");
      translator.TranslateTabItem(TabItemProcesses, "TabItemProcesses");
      translator.TranslateTabItem(TabItemEmployment, "TabItemEmployment");
      translator.TranslateTabItem(TabItemStatistic, "TabItemStatistics");
      translator.TranslateTabItem(TabItemPropertyValues, "TabItemGenericProperties");

      // Default notice text; EnableReadOnlyForm replaces it whenever it shows a read-only message.
      LabelInfoNotice.Content = translator.TranslateCode("InfoNoticeArticleSummary");

      translator.TranslateLabel(LabelPositionAdvancedSettings, "LabelPositionAdvancedSettings");

      translator.TranslateButton(SaveButton, "ButtonSave");
      translator.TranslateButton(CancelButton, "ButtonCancel");
      translator.TranslateButton(ApplyButton, "ButtonApply");
    }

    /// <summary>
    /// Sets the title, then fills each tab from the summary in sequence. An archived summary forces
    /// the whole form read-only at the end, after every control has its data.
    /// </summary>
    public void AugmentForm(ArticleSummary summary)
    {
      Title = ArticleSummaryController.GetWindowTitle(summary);

      AugmentFormGeneral(summary);

      DetailsPopupUserControl.AugmentForm(summary);

      AugmentFormInfo(summary);

      ClientOverridesUserControl.AugmentForm(summary);

      AugmentFormSpecialPrices(summary);

      AugmentFormSuppliers(summary);

      AugmentFormStock(summary);

      AugmentFormImages(summary.Images);

      AugmentFormArticleReferencedBy(summary);

      AugmentFormArticleAlternatives(summary);

      AugmentFormDocuments(summary.Documents);

      AugmentFormDirectoryDocuments(summary);

      AugmentFormProcesses(summary);

      // The count argument is CountNotBroken plus 10, so a summary with 5 unbroken items passes
      // 15.
      ArticleSummaryEmploymentUserControl.DisplayData(_dataCollection, summary, summary.CountNotBroken + 10, false, false);

      ArticleHandlerPositionPresetUserControl.AugmentForm(summary);

      // The property-value control always receives the Crew type's numeric value, not `_type`.
      ArticlePropertyValueUserControl.AugmentForm(summary, ArticleType.Crew.NumericValue, summary.ManagementType);

      ArticleHandlerDataWarehouseExportUserControl.AugmentForm(summary);

      // The archive notice is the translated notice, optionally followed by the translated
      // "FormReason" label and the reason, all joined by single spaces, as in "<notice> <reason
      // label> damaged".
      if (summary.IsArchived)
      {
        string isArchivedMessage = _dataCollection.GetTranslation("InfoNoticeArticleArchived");
        if (!string.IsNullOrEmpty(summary.ArchivedReason))
        {
          isArchivedMessage = string.Format("{0} {1} {2}", isArchivedMessage, _dataCollection.GetTranslation("FormReason"), summary.ArchivedReason);
        }
        EnableReadOnlyForm(true, isArchivedMessage);
      }
    }

    #endregion

    #region General

    /// <summary>
    /// Sets up the four general-tab controls; the prices control runs in EditMode.SummaryOnly.
    /// </summary>
    private void InitializeTabGeneral()
    {
      ArticleHandlerDefinitionUserControl.Initialize(this, _dataCollection, _type, null, true);
      ArticleHandlerBarcodeUserControl.Initialize(this, _dataCollection, GenericNumberType.ArticleBarcode);
      ArticleHandlerAdditionalInformationUserControl.Initialize(this, _dataCollection, _type, true);
      ArticleHandlerPricesUserControl.Initialize(this, _dataCollection, _type, EditMode.SummaryOnly, true);
    }

    /// <summary>
    /// Also called from ComboBoxLanguage_SelectionChanged to redraw the general tab in the new
    /// language.
    /// </summary>
    private void AugmentFormGeneral(ArticleSummary summary)
    {
      ArticleHandlerDefinitionUserControl.AugmentForm(summary);
      ArticleHandlerBarcodeUserControl.AugmentForm(summary.Barcode, summary.ArticleBarcodeGenericNumberHashcode, summary.ArticleBarcodeGenericNumber);
      ArticleHandlerAdditionalInformationUserControl.AugmentForm(summary);
      ArticleHandlerPricesUserControl.AugmentForm(summary);
    }

    /// <summary>
    /// The builder is seeded with the incoming message. Both checks run in separate `if`
    /// statements, so the prices errors are still collected after the definition check has failed.
    /// </summary>
    private bool TabGeneralIsValid(ref string errorMessage)
    {
      StringBuilder tmpError = new StringBuilder(errorMessage);

      bool valid = true;
      if (!ArticleHandlerDefinitionUserControl.IsValid(tmpError, true)) valid = false;
      if (!ArticleHandlerPricesUserControl.IsValid(tmpError)) valid = false;

      errorMessage = tmpError.ToString();
      return valid;
    }

    /// <summary>
    /// Validates first and writes nothing into the summary on failure. On failure it switches to
    /// the general tab and shows the collected errors in a popup. On success it writes five
    /// controls into the summary, including the position preset control.
    /// </summary>
    private bool SaveGeneral(ArticleSummary summary)
    {
      var errorMessage = string.Empty;
      bool valid = TabGeneralIsValid(ref errorMessage);

      if (valid)
      {
        ArticleHandlerDefinitionUserControl.Save(summary, true);
        ArticleHandlerBarcodeUserControl.Save(summary);
        ArticleHandlerAdditionalInformationUserControl.Save(summary);
        ArticleHandlerPricesUserControl.Save(summary);
        // The position preset is written in this step, so a failed general validation also leaves
        // the presets unsaved.
        ArticleHandlerPositionPresetUserControl.Save(summary);

        return valid;
      }

      TabControl.SelectedItem = TabItemGeneral;
      PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);

      return valid;
    }

    #endregion

    #region Info

    private void InitializeTabInfo()
    {
      ArticleHandlerInfoUserControl.Initialize(this, _dataCollection, _type, true);
    }

    private void AugmentFormInfo(ArticleSummary summary)
    {
      ArticleHandlerInfoUserControl.AugmentForm(summary);
    }

    private bool TabInfoIsValid(ref string errorMessage)
    {
      StringBuilder tmpError = new StringBuilder(errorMessage);

      bool valid = true;
      errorMessage = tmpError.ToString();
      return valid;
    }

    /// <summary>
    /// Writes the info tab into the summary. On a validation failure it would select the info tab
    /// and show the popup, the same way as SaveGeneral.
    /// </summary>
    private bool SaveInfo(ArticleSummary summary)
    {
      var errorMessage = string.Empty;
      bool valid = TabInfoIsValid(ref errorMessage);

      if (valid)
      {
        ArticleHandlerInfoUserControl.Save(summary);
        return valid;
      }

      TabControl.SelectedItem = TabItemInfo;
      PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
      return valid;
    }

    #endregion

    #region Special prices

    private void InitializeTabSpecialPrices()
    {
      SpecialPricesUserControl.Initialize(_dataCollection, this);
    }

    /// <summary>
    /// PredefinedSummary is set before the list is loaded, and the list is fetched from the data
    /// collection for this summary.
    /// </summary>
    private void AugmentFormSpecialPrices(ArticleSummary summary)
    {
      SpecialPricesUserControl.PredefinedSummary = summary;
      SpecialPricesUserControl.SpecialPrices = _dataCollection.GetSpecialPricesForArticleSummary(summary);
    }

    private bool SaveSpecialPrices(ArticleSummary summary)
    {
      return true;
    }

    #endregion

    #region Suppliers

    /// <summary>
    /// The supplier tab stays visible only if the user holds both READ_PURCHASING_PRICES on ARTICLE
    /// and READ on SUPPLIERARTICLE.
    /// </summary>
    private void InitializeTabSuppliers()
    {
      ArticleHandlerSuppliersUserControl.Initialize(this, _dataCollection, _type, true);

      if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ_PURCHASING_PRICES") ||
         !UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "SUPPLIERARTICLE", "READ"))
      {
        TabItemSupplier.Visibility = Visibility.Collapsed;
      }
    }

    /// <summary>
    /// A container variation always hides the supplier tab. Otherwise the tab is shown and filled
    /// only when both rights are present; without them the visibility set in InitializeTabSuppliers
    /// stays. Restriction checks are re-applied afterwards and can override this visibility.
    /// </summary>
    private void AugmentFormSuppliers(ArticleSummary summary)
    {
      if (summary.ArticleVariation == ArticleVariation.Container)
      {
        TabItemSupplier.Visibility = Visibility.Collapsed;
      }
      else if (UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ_PURCHASING_PRICES") &&
              UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "SUPPLIERARTICLE", "READ"))
      {
        TabItemSupplier.Visibility = Visibility.Visible;
        ArticleHandlerSuppliersUserControl.AugmentForm(summary);
      }

      EnableRestrictionChecks();
    }

    /// <summary>
    /// Always returns true, so this step never stops Save.
    /// </summary>
    private bool SaveSupplies(ArticleSummary summary)
    {
      ArticleHandlerSuppliersUserControl.Save(summary);
      return true;
    }

    #endregion

    #region Stock

    private void InitializeTabStock()
    {
      // The stock control is initialized with the article type and the flags false and true.
      ArticleHandlerStockUserControl.Initialize(this, _dataCollection, _type, false, true);
    }

    private void AugmentFormStock(ArticleSummary summary)
    {
      ArticleHandlerStockUserControl.AugmentForm(summary);
    }

    private bool SaveStock(ArticleSummary summary)
    {
      ArticleHandlerStockUserControl.Save(summary);
      return true;
    }

    #endregion

    #region Article Referenced By

    private void InitializeTabArticleReferencedBy()
    {
      ArticleReferencedByUserControl.Initialize(this, _dataCollection);
    }

    /// <summary>
    /// The target must be set before ReRenderDataGrid so the grid reflects this summary.
    /// </summary>
    private void AugmentFormArticleReferencedBy(ArticleSummary summary)
    {
      ArticleReferencedByUserControl.TargetArticleSummary = summary;
      ArticleReferencedByUserControl.ReRenderDataGrid();
    }

    #endregion

    #region Article Alternative

    private void InitializeTabArticleAlternatives()
    {
      ArticleAlternativesUserControl.Initialize(this, _dataCollection);
    }

    private void AugmentFormArticleAlternatives(ArticleSummary summary)
    {
      ArticleAlternativesUserControl.AugmentForm(_summary);
    }

    #endregion

    #region Documents

    /// <summary>
    /// The document control receives `_summary`, which the constructor sets before Initialize.
    /// Material-group selection changes on the definition control are forwarded to the document
    /// control.
    /// </summary>
    private void InitializeTabDocuments(SharepointController sharepointController)
    {
      DocumentUserControl.Initialize(_dataCollection, this, OwnerType.ArticleSummary, _summary, sharepointController);
      ArticleHandlerDefinitionUserControl.MaterialGroupingCombobox.SelectionChanged += DocumentUserControl.MaterialGroupingCombobox_SelectionChanged;
    }

    /// <summary>
    /// The control is given the summary's own list rather than a copy.
    /// </summary>
    private void AugmentFormDocuments(List<Document> documents)
    {
      DocumentUserControl.Documents = documents;
    }

    private bool TabDocumentsIsValid(ref string errorMessage)
    {
      return DocumentUserControl.IsValid(ref errorMessage);
    }

    /// <summary>
    /// After the control's Save, the summary takes over the control's Documents and
    /// RemovedDocuments lists. This step runs before SaveDirectoryDocuments, which then merges the
    /// directory documents into those same lists.
    /// </summary>
    private bool SaveDocuments(ArticleSummary summary)
    {
      string errorMessage = string.Empty;
      bool valid = TabDocumentsIsValid(ref errorMessage);
      if (valid)
      {
        DocumentUserControl.Save();
        summary.Documents = DocumentUserControl.Documents;
        summary.RemovedDocuments = DocumentUserControl.RemovedDocuments;
        return valid;
      }

      TabControl.SelectedItem = TabItemDocuments;
      PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);

      return valid;
    }
    #endregion

    #region DirectoryDocuments

    /// <summary>
    /// The directory-documents control is editable only when the user holds EDIT on ARTICLE.
    /// </summary>
    private void InitializeTabDirectoryDocuments(SharepointController sharepointController)
    {
      DirectoryDocumentsUserControl.Initialize(_dataCollection, this, UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "EDIT"));
      DirectoryDocumentsUserControl.SharepointController = sharepointController;
    }

    /// <summary>
    /// SourceDocuments points at the summary's document list, so both document tabs see the same
    /// list.
    /// </summary>
    private void AugmentFormDirectoryDocuments(ArticleSummary summary)
    {
      DirectoryDocumentsUserControl.SelectedPath = summary.DirectoryDocumentPath;
      
      DirectoryDocumentsUserControl.SourceDocuments = summary.Documents;
      DirectoryDocumentsUserControl.Storable = summary;
    }

    /// <summary>
    /// Merges the directory tab's added and removed documents into the summary by Hashcode, then
    /// derives the final directory path from the root folder and SharePoint settings. When that
    /// path differs from the stored one, it rewrites the file paths of affected documents and syncs
    /// the control to the result.
    /// </summary>
    private bool SaveDirectoryDocuments(ArticleSummary summary)
    {
      // The path is captured before it is overwritten so stored file paths of SharePoint and
      // directory documents can be rewritten from the old prefix to the new one.
      var oldDirectoryDocumentPath = summary.DirectoryDocumentPath;
      // This interim value is passed as the last argument to GetDirectoryDocumentPath below, which
      // replaces it with the final path.
      summary.DirectoryDocumentPath = DirectoryDocumentsUserControl.SelectedPath;

      // A document is added only when no entry with the same Hashcode exists. If the control lists
      // two documents with hash 7 and the summary has none, the first is added and the second is
      // skipped.
      foreach (Document doc in DirectoryDocumentsUserControl.Documents)
      {
        if (summary.Documents.Count(d => d.Hashcode == doc.Hashcode) == 0)
        {
          summary.Documents.Add(doc);
        }
      }

      foreach (Document doc in DirectoryDocumentsUserControl.RemovedDocuments)
      {
        if (summary.RemovedDocuments.Count(d => d.Hashcode == doc.Hashcode) == 0)
        {
          summary.RemovedDocuments.Add(doc);
        }
      }

      // Starts empty; GetRootFolderForStorable may fill it through the ref argument.
      string sharepointPath = string.Empty;
      string rootFolder = DirectoryDocumentController.GetRootFolderForStorable(_dataCollection, summary, ref sharepointPath);
      // When a SharePoint controller is present, the path is rebuilt as site, then
      // required-documents path, then NameAndNumberPathOptimized, discarding the value from the
      // ref call.
      if (DirectoryDocumentsUserControl.SharepointController != null)
      {
        sharepointPath = SharepointController.CombinePaths(SharepointController.CombinePaths(_dataCollection.IxriNoSettings.SharepointArticleSharepointSite,
                           _dataCollection.IxriNoSettings.SharepointArticleRequiredDocumentsPath), summary.NameAndNumberPathOptimized);
      }

      summary.DirectoryDocumentPath = DirectoryDocumentController.GetDirectoryDocumentPath(_dataCollection, sharepointPath, rootFolder, DirectoryDocumentsUserControl.SelectedPath, DirectoryDocumentsUserControl.SharepointController, summary.DirectoryDocumentPath);
      // For example, an old path "A/X", a new path "B/X" and a FilePath "A/X/f.pdf" give
      // "B/X/f.pdf". Only SharePoint and directory documents are touched.
      if (oldDirectoryDocumentPath != summary.DirectoryDocumentPath )
      {
        foreach (Document doc in summary.Documents)
        {
          if (doc.DocumentType == DocumentType.SharepointDocument ||
              doc.DocumentType == DocumentType.DirectoryDocument)
          {
            // A plain substring replace is used: every occurrence of the old path inside the file
            // path is substituted, and if the old path is empty no replace is made.
            if (!string.IsNullOrEmpty(oldDirectoryDocumentPath))
            {
              doc.FilePath = doc.FilePath.Replace(oldDirectoryDocumentPath, summary.DirectoryDocumentPath);
            }
            // The flag is set for each affected document even when the old path was empty and no
            // replace happened.
            doc.HasChanged = true;
          }
        }
      }

      // Syncs the control to the computed path so a later Apply starts from the stored value.
      DirectoryDocumentsUserControl.SelectedPath = summary.DirectoryDocumentPath;

      return true;
    }

    #endregion

    #region Images

    private void InitializeTabImages()
    {
      ImageUserControl.Initialize(_dataCollection, this, OwnerType.ArticleSummary, false);
    }

    private void AugmentFormImages(List<IxriNo.DataWarehouse.Models.Storable.Image> images)
    {
      ImageUserControl.Images = images;
    }

    /// <summary>
    /// Takes the image control's current and removed lists into the summary; it always returns
    /// true.
    /// </summary>
    private bool SaveImages(ArticleSummary summary)
    {
      summary.Images = ImageUserControl.Images;
      summary.RemovedImages = ImageUserControl.RemovedImages;

      return true;
    }

    #endregion

    #region Processes

    private void InitializeTabProcesses()
    {
      // The process control gets the shared tab manager and the Process tab key.
      ProcessUserControl.Initialize(this, _dataCollection, TabManager.GetInstantiatedTabManager(), TabManagerTabs.Process.StringValue, true);
    }

    private void AugmentFormProcesses(ArticleSummary summary)
    {
      ProcessUserControl.DisplayProcessesForArticleSummary(_dataCollection, summary);
    }
    #endregion

    #region Validation

    /// <summary>
    /// Checks four controls and stops at the first invalid one. Save does not call this; it relies
    /// on its own per-tab validation.
    /// </summary>
    public bool Validate()
    {
      StringBuilder errorMessage = new StringBuilder();

      return ArticleHandlerAdditionalInformationUserControl.IsValid() &&
             ArticleHandlerInfoUserControl.IsValid() &&
             ArticleHandlerPricesUserControl.IsValid(errorMessage) &&
             ArticleHandlerStockUserControl.IsValid();
    }

    #endregion

    #region Save

    /// <summary>
    /// Runs the steps in order and returns false at the first failing step. Earlier steps have
    /// already written into `_summary` by then, so the in-memory summary can be partly updated. The
    /// details and property-value steps are not checked. The splash covers only the persistence
    /// call; an exception there is logged and yields false, and the finally block always stops the
    /// splash.
    /// </summary>
    public bool Save()
    {
      if (!SaveGeneral(_summary)) return false;

      if (!SaveInfo(_summary)) return false;

      DetailsPopupUserControl.Save(_summary);

      if (!SaveImages(_summary)) return false;

      if (!SaveDocuments(_summary)) return false;

      if (!SaveDirectoryDocuments(_summary)) return false;

      if (!SaveSupplies(_summary)) return false;

      if (!SaveStock(_summary)) return false;

      ArticlePropertyValueUserControl.Save(_summary);

      if (!ArticleHandlerDataWarehouseExportUserControl.Save(_summary)) return false;

      try
      {
        SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Busy, null, null, null, null, false);
        SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageSave"));

        ArticleSummaryController.SaveArticleSummary(_dataCollection, _summary);
        return true;
      }
      catch (Exception ex)
      {
        ex.Log(CurrentStorable);
        return false;
      }
      finally
      {
        SplashScreenFactory.StopSplashScreen(false, null);
      }
    }

    #endregion

    #region Events

    /// <summary>
    /// Saved is set before Close, so Window_Closing skips its question and Window_Closed refreshes
    /// the owner's article grid.
    /// </summary>
    private void SaveButton_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        if (Save())
        {
          Saved = true;
          Close();
        }
      }
      catch (Exception ex)
      {
        ex.Log(CurrentStorable);
      }
    }

    /// <summary>
    /// If the stock control holds a generic number, it is stored when it has changed and reset
    /// otherwise. Close then runs Window_Closing, which may still ask whether to save.
    /// </summary>
    private void CancelButton_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        if (ArticleHandlerStockUserControl.GenericNumber != null)
        {
          if (ArticleHandlerStockUserControl.GenericNumber.HasChanged)
          {
            StoringProcessor.HandleStorable(ArticleHandlerStockUserControl.GenericNumber);
          }
          else
          {
            ArticleHandlerStockUserControl.GenericNumber.Reset();
          }
        }

        Close();
      }
      catch (Exception ex)
      {
        ex.Log(CurrentStorable);
      }
    }

    /// <summary>
    /// Saves but keeps the window open. Saved stays true afterwards, which affects Window_Closing
    /// and Window_Closed.
    /// </summary>
    private void CommandApply_Executed(object sender, RoutedEventArgs e)
    {
      try
      {
        if (Save())
        {
          Saved = true;
        }
      }
      catch (Exception ex)
      {
        ex.Log(CurrentStorable);
      }
    }

    /// <summary>
    /// Looks up the article group named by the DataContext string of the selected ComboBoxItem. For
    /// maximum discount, income accounts and cost centers, a field is overwritten only when it
    /// differs from the group and the user answers Yes. The transfer checkbox is set without asking
    /// when BelvidorOthersConfigured is true.
    /// </summary>
    private void CommandArticleGroupChanged_Executed(object sender, RoutedEventArgs e)
    {
      try
      {
        var selectedItem = ArticleHandlerDefinitionUserControl.MaterialGroupingCombobox.SelectedItem as ComboBoxItem;
        if (selectedItem != null)
        {
          var value = selectedItem.DataContext?.ToString();
          if (!string.IsNullOrWhiteSpace(value))
          {
            var articleGroup = _dataCollection.GetArticleGroup(value);
            if (articleGroup != null)
            {
              if (ArticleHandlerPricesUserControl.TextBoxMaximumDiscount.Text.ToDecimal() != articleGroup.MaximumDiscount)
              {
                var result = PopupControls.YesNoDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArticleGroupChangedUpdateMaximumDiscountQuestion"), _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArticleGroupChangedUpdateMaximumDiscountQuestionHeadline"));
                if (result == MessageBoxResult.Yes)
                {
                  // The "N5" format gives five decimals, so 12.5 is shown as "12.50000".
                  ArticleHandlerPricesUserControl.TextBoxMaximumDiscount.Text = articleGroup.MaximumDiscount.ToString("N5");
                }
              }

              // The four accounts are checked together and applied together through
              // AccountSelector.AugmentForm with one question.
              if (ArticleHandlerPricesUserControl.AccountSelector.NationalAccount != articleGroup.NationalIncomeAccount ||
                  ArticleHandlerPricesUserControl.AccountSelector.InternationalAccount != articleGroup.InternationalIncomeAccount ||
                  ArticleHandlerPricesUserControl.AccountSelector.EconomicUnionAccount != articleGroup.EconomicUnionIncomeAccount ||
                  ArticleHandlerPricesUserControl.AccountSelector.FiscalUnityAccount != articleGroup.FiscalUnityIncomeAccount)
              {
                var accountsResult = PopupControls.YesNoDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArticleGroupChangedUpdateAccountsQuestion"), _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArticleGroupChangedUpdateAccountsQuestionHeadline"));
                if (accountsResult == MessageBoxResult.Yes)
                {
                  ArticleHandlerPricesUserControl.AccountSelector.AugmentForm(articleGroup.NationalIncomeAccount, articleGroup.InternationalIncomeAccount, articleGroup.EconomicUnionIncomeAccount, articleGroup.FiscalUnityIncomeAccount);
                }
              }

              // Both cost centers are asked about and set together when either one differs.
              if (ArticleHandlerPricesUserControl.ComboBoxCostCenter.SelectedItem != articleGroup.CostCenter
                 || ArticleHandlerPricesUserControl.ComboBoxCounterCostCenter.SelectedItem != articleGroup.CounterCostCenter)
              {
                var costCenterResult = PopupControls.YesNoDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArticleGroupChangedUpdateCostCenterQuestion"), _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArticleGroupChangedUpdateCostCenterQuestionHeadline"));
                if (costCenterResult == MessageBoxResult.Yes)
                {
                  ArticleHandlerPricesUserControl.ComboBoxCostCenter.SelectedItem = articleGroup.CostCenter;
                  ArticleHandlerPricesUserControl.ComboBoxCounterCostCenter.SelectedItem = articleGroup.CounterCostCenter;
                }
              }

              if (_dataCollection.BelvidorOthersConfigured)
              {
                ArticleHandlerDefinitionUserControl.CheckBoxTransferToBelvidorOthers.IsChecked = articleGroup.TransferToBelvidorOthers;
              }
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
    /// Creates the lock DAO, binds the clear-lock command to its button and sets the translated
    /// button text.
    /// </summary>
    private void InitializeWindowLock()
    {
      _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);

      var cb = new CommandBinding(CommandClearLock, CommandClearLock_Executed, CanClearLock);
      CommandBindings.Add(cb);
      ButtonClearLock.Command = CommandClearLock;
      ButtonClearLock.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonClearLock");
    }

    /// <summary>
    /// Offered only when another user's lock was found, a summary exists, and the user holds
    /// ADMINISTRATE on ADMINISTRATION. GridClearLock visibility is set as a side effect of each
    /// CanExecute query, so it follows WPF's command requery.
    /// </summary>
    private void CanClearLock(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = _windowIsLocked && CurrentStorable != null &&
          UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ADMINISTRATION", "ADMINISTRATE");
      GridClearLock.Visibility = e.CanExecute ? Visibility.Visible : Visibility.Collapsed;
    }
    /// <summary>
    /// After OK in the confirmation dialog, the lock on the current storable is released through
    /// the static ReleaseObject.
    /// </summary>
    private void CommandClearLock_Executed(object sender, RoutedEventArgs e)
    {
      try
      {
        if (PopupControls.OkCancelDialogue(this, DataCollection.CurrentInstance.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageClearLock"), _dataCollection.Configuration.TranslationCollection.GetTranslation("TitleClearLock")) == MessageBoxResult.OK)
        {
          SynchronizingLogDataAccessObject.ReleaseObject(_dataCollection, CurrentStorable);
        }
      }
      catch (Exception ex)
      {
        ex.Log(CurrentStorable);
      }
    }


    // locking the window is done with synchronizing-lock of the article
    private void LockWindow()
    {
      // If another user holds the lock, the form turns read-only with "<notice> (user)" and no
      // lock is taken. Otherwise this window locks the summary and records that it did. This runs
      // after AugmentForm, so its read-only message replaces an archive message.
      if (CurrentStorable != null)
      {
        string user = null;
        // ObjectIsLocked fills the user through the ref argument, and that value goes into the
        // notice.
        if (_syncLogDao.ObjectIsLocked(CurrentStorable, ref user))
        {
          EnableReadOnlyForm(true, string.Format("{0} ({1})", _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"), user));
          _windowIsLocked = true;
          
        }
        else
        {
          _syncLogDao.LockObject(CurrentStorable);
          _lockedByMe = true;
        }
      }
    }

    /// <summary>
    /// Releases only a lock this window placed; a window opened on a locked summary leaves that
    /// lock alone.
    /// </summary>
    private void ReleaseWindow()
    {
      if (CurrentStorable != null && _lockedByMe)
      {
        _syncLogDao.ReleaseObject(CurrentStorable);
      }
    }

    /// <summary>
    /// Hides the minimize button once the native window exists; any error is only logged.
    /// </summary>
    private void Window_SourceInitialized(object sender, EventArgs e)
    {
      try
      {
        this.HideMinimizeButton();
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    /// <summary>
    /// Stops the splash that Initialize started, brings the window to the front, then takes the
    /// lock.
    /// </summary>
    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      try
      {
        SplashScreenFactory.StopSplashScreen(true, null);
        Activate();

        LockWindow();
      }
      catch (Exception ex)
      {
        ex.Log(CurrentStorable);
      }
    }

    /// <summary>
    /// Releases this window's lock and cleans the controls. The owner's article grid is refreshed
    /// only after a save, and the owner is reactivated whenever one exists.
    /// </summary>
    private void Window_Closed(object sender, EventArgs e)
    {
      try
      {
        ReleaseWindow();
        CleanUpGarbage();
        if (Owner != null)
        {
          if (Saved)
          {
            TabManager.Instance(Owner, null, _dataCollection).RefreshDataGrid(TabManagerTabs.Article);
          }

          Owner.Activate();
        }
      }
      catch (Exception ex)
      {
        ex.Log(CurrentStorable);
      }
    }

    /// <summary>
    /// A stored height is applied only when it is positive and within MinHeight..MaxHeight. With
    /// bounds 400 to 1200, a stored 900 is applied while 0 or 1500 keeps the XAML height.
    /// </summary>
    public void LoadWindowSize()
    {
      if (_dataCollection.Configuration.ArticleCrewSummaryHandlerHeight > 0.0)
      {
        if (_dataCollection.Configuration.ArticleCrewSummaryHandlerHeight >= MinHeight && _dataCollection.Configuration.ArticleCrewSummaryHandlerHeight <= MaxHeight)
        {
          Height = _dataCollection.Configuration.ArticleCrewSummaryHandlerHeight;
        }
      }
    }

    /// <summary>
    /// Copies the current height into the configuration; it is called on every size change.
    /// </summary>
    public void SaveWindowSize()
    {
      _dataCollection.Configuration.ArticleCrewSummaryHandlerHeight = Height;
    }

    private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
    {
      try
      {
        SaveWindowSize();
      }
      catch (Exception ex)
      {
        ex.Log(CurrentStorable);
      }
    }

    /// <summary>
    /// Asks only when Save is enabled, the user's ShowSaveQuestionOnClosing is on, nothing was
    /// saved yet, and the form is not read-only. Yes saves and cancels the close if the save fails,
    /// No closes without saving, and Cancel keeps the window open.
    /// </summary>
    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      try
      {
        if (SaveButton.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
        {
          if (_summary == null || (_summary != null && !IsReadOnly))
          {
            MessageBoxResult messageBoxResult = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
            if (messageBoxResult == MessageBoxResult.Yes)
            {
              if (Save())
              {
                Saved = true;
              }
              else
              {
                e.Cancel = true;
              }
            }
            else if (messageBoxResult == MessageBoxResult.Cancel)
            {
              e.Cancel = true;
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
    /// Called from Window_Closed to let the stock, process, document and directory-document
    /// controls clean up.
    /// </summary>
    private void CleanUpGarbage()
    {
      ArticleHandlerStockUserControl.CleanUpGarbage();
      ProcessUserControl.CleanUpGarbage();
      DocumentUserControl.CleanUpGarbage();
      DirectoryDocumentsUserControl.CleanUpGarbage();
    }
    #endregion
  }
}
