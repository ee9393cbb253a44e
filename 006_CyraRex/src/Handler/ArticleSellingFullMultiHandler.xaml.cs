/*
 * Provides the WPF window that creates or edits one mass-managed ArticleSummary across many tabs,
 * each backed by a user control. Both constructors run Initialize, which translates the window,
 * sets up every tab control, hides tabs by user rights, binds commands and shortcuts and creates
 * the lock DAO; AugmentForm then copies the summary into the controls. Save walks the tabs in a
 * fixed order, writes each control's values into the shared _currentStorable and stops at the
 * first step that reports failure. It then hands the object to StoringProcessor and records a
 * history entry. The window locks the article when it loads and after the first save of a new
 * article, and turns read-only when a lock already exists or the article is archived. On close it
 * reloads unsaved storage places, releases its own lock and refreshes the owner's article grid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Translation;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using IxriNo.Visuals.Resources.Generic;
using IxriNo.Visuals.Resources.Reporting;
using CyraRex.Models;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaction logic for ArticleSellingFullMultiHandler.xaml
    /// </summary>
    public partial class ArticleSellingFullMultiHandler : Window, INotificationWindow, IStorableHandlerUserControl<ArticleSummary>, IResizableWindow
    {
        #region Fields

        /// <summary>
        /// Shared source for translations, settings, user rights and storage. It is set in
        /// Initialize before any tab control is set up, and most methods below read it.
        /// </summary>
        private DataCollection _dataCollection;

        /// <summary>
        /// Article type from the new-article constructor, or from the edited summary. It is passed
        /// to tab controls and used for defaults, for deciding whether the selling price info tab
        /// is shown, and for the generic-number lookup in Save.
        /// </summary>
        private ArticleType _type;

        /// <summary>
        /// The article being edited. AugmentForm reads from it to fill the controls, and each Save
        /// step writes the controls' values back into it.
        /// </summary>
        private ArticleSummary _currentStorable;

        /// <summary>
        /// Starts as New for a new article and as Edit for an existing one. The identification and
        /// prices controls receive it, and UpdateAfterFirstSave switches it to Edit, which also
        /// ends the save-on-leaving-general-tab behaviour.
        /// </summary>
        private EditMode _editMode;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Read-only view of _currentStorable, also passed to exception logging. It can still be
        /// null while Initialize runs in the new-article constructor.
        /// </summary>
        public ArticleSummary CurrentStorable
        {
            get { return _currentStorable; }
        }

        #endregion Properties

        #region Commands
        /// <summary>
        /// The routed commands are instance fields, so each window gets its own commands. They are
        /// bound in HandleCommandBindings and InitializeWindowLock.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        public RoutedCommand CommandArticleGroupChanged = new RoutedCommand();
        public RoutedCommand CommandClearLock = new RoutedCommand();
        #endregion

        #region Constructors

        /// <summary>
        /// Opens an empty form for a new article of the given type. The edit mode has to be New
        /// before Initialize, because the general tab's controls receive _editMode while they are
        /// initialised.
        /// </summary>
        public ArticleSellingFullMultiHandler(DataCollection dataCollection, ArticleType type)
        {
            InitializeComponent();

            // set default edit mode
            _editMode = EditMode.New;

            Initialize(dataCollection, type);

            // For a new article the language selector is reset and disabled after Initialize has
            // set it up. The edit constructor leaves it as Initialize configured it.
            ControlTranslator.ResetAndDisableLanguage(ComboBoxLanguage);

            // disable some buttons when view is created (this can only be changed by user input)
            ApplyButton.IsEnabled = false;

            // Initialize does not assign the field, so at this point a fresh summary is built. Its
            // defaults come from the type, the settings and the data collection's bulk prices.
            if (_currentStorable == null)
            {
                _currentStorable = new ArticleSummary();
                _currentStorable.IsLoaded = true;

                _currentStorable.ArticleType = _type;
                _currentStorable.AssignBulkPrices(dataCollection.BulkPrices);
                _currentStorable.ManagementType = ArticleManagementType.MassArticle;
                _currentStorable.IsScanRequired = dataCollection.IxriNoSettings.ArticleScanRequiredDefault;
                _currentStorable.IsGeneralKickbackable = ArticleController.GetDefaultIsGeneralKickbackable(_currentStorable.ArticleType, _currentStorable.ArticleVariation);
                _currentStorable.IgnoreForDelivery = ArticleController.GetDefaultIgnoreForDelivery(_currentStorable.ArticleType, _currentStorable.ArticleVariation);
                // An article that is ignored for delivery is also kept off the packing list. For
                // example, if GetDefaultIgnoreForDelivery returns true, IgnoreForDelivery becomes
                // true and ShowOnPacklist becomes false.
                if (_currentStorable.IgnoreForDelivery)
                {
                    _currentStorable.ShowOnPacklist = false;
                }

                // Fills every tab from the freshly built summary. This is the same refresh path
                // the edit constructor and Apply use.
                AugmentForm(_currentStorable);
            }
        }

        /// <summary>
        /// Opens an existing summary for editing. The field is assigned before Initialize, so tab
        /// setup that reads _currentStorable, such as the documents tab, already sees this article;
        /// the type is taken from the summary.
        /// </summary>
        public ArticleSellingFullMultiHandler(DataCollection dataCollection, ArticleSummary summary)
        {
            InitializeComponent();

            // set default edit mode
            _editMode = EditMode.Edit;

            _currentStorable = summary;

            Initialize(dataCollection, summary.ArticleType);

            // disable some fields
            ArticleHandlerDefinitionUserControl.ArticleVariationComboBox.IsEnabled = false;

            // The variation selector is disabled just above, before AugmentForm loads the data.
            // For archived articles AugmentForm may also switch the whole form to read-only.
            AugmentForm(summary);
        }

        /// <summary>
        /// Wires the buttons to routed commands, so clicks and keyboard shortcuts reach the same
        /// handlers. Save may execute only while IsReadOnly is false. Cancel and the article-group
        /// command are bound without a CanExecute handler.
        /// </summary>
        public void HandleCommandBindings()
        {
            // save button
            CommandBinding BindingSave = new CommandBinding(CommandSave, SaveButton_Click, (s, e) => e.CanExecute = !IsReadOnly);
            this.CommandBindings.Add(BindingSave);
            SaveButton.Command = CommandSave;

            // cancel button
            CommandBinding BindingCancel = new CommandBinding(CommandCancel, CancelButton_Click);
            this.CommandBindings.Add(BindingCancel);
            CancelButton.Command = CommandCancel;

            // apply button
            CommandBinding BindingApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            this.CommandBindings.Add(BindingApply);
            ApplyButton.Command = CommandApply;
            
            CommandBinding BindingArticleGroupChanged = new CommandBinding(CommandArticleGroupChanged, CommandArticleGroupChanged_Executed);
            this.CommandBindings.Add(BindingArticleGroupChanged);
            // The definition control is handed this command, so that when the control invokes it,
            // CommandArticleGroupChanged_Executed runs in this window.
            ArticleHandlerDefinitionUserControl.CommandArticleGroupChanged = CommandArticleGroupChanged;

            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply); // Ctrl + S shortcuts to apply
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave); // Ctrl + Enter shortcuts to save
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel); // Esc shortcuts to cancel
        }
        
        /// <summary>
        /// Apply follows the Apply button's own enabled state. The new-article constructor turns
        /// that state off, and EnableReadOnlyForm sets it to the opposite of the read-only flag.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplyButton.IsEnabled;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Shared setup for both constructors. It opens a splash screen, which Window_Loaded closes
        /// later. It stores the data collection and type before any tab uses them, translates the
        /// window and initialises each tab's control. It then hides tabs by rights, attaches the
        /// language and variation handlers, binds the commands and creates the lock DAO, which
        /// LockWindow needs.
        /// </summary>
        private void Initialize(DataCollection dataCollection, ArticleType type)
        {
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.StaticSplashScreen);
            SplashScreenFactory.SetCurrentStateInfo(dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));

            _dataCollection = dataCollection;
            _type = type;

            this.Translate(dataCollection);

            // The tab initialisers read _dataCollection and _type, which is why both fields are
            // assigned first.
            this.InitializeTabGeneral();
            this.InitializeTabSellingStock();
            this.InitializeTabInfo();

            // init UCs

            DetailsPopupUserControl.Initialize(this, _dataCollection, true);

            #region Tab Special Price

            this.InitializeTabSpecialPrices();

            #endregion

            #region Tab Article References

            this.InitializeTabArticleReferences();

            #endregion

            #region Tab Article Referenced By

            this.InitializeTabArticleReferencedBy();

            #endregion

            #region Tab Alternative Articles

            ArticleAlternativesUserControl.Initialize(this, _dataCollection);

            #endregion

            // One SharePoint controller is created for the article and shared by the documents tab
            // and the directory-documents tab.
            var sharepointController = SharepointController.InitializeSharepointControllerForArticle(_dataCollection);
            this.InitializeTabDocuments(sharepointController);
            this.InitializeTabDirectoryDocuments(sharepointController);
            this.InitializeTabImages();
            this.InitializeTabNotices();
            this.InitializeTabSuppliers();
            this.InitializeTabProcesses();
            this.InitializeTabSellingPriceInfo();
            ArticlePropertyValueUserControl.Initialize(_dataCollection, this);
            ClientOverridesUserControl.Initialize(_dataCollection, this);

            // The statistics tab needs READ on the Reports container; without it the tab is
            // collapsed. Its control is still initialised further down.
            if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                                                      _dataCollection.CurrentUser.CombinedRightsBitMask,
                                                      UserRightContainer.Reports, "READ"))
            {
                TabItemStatistic.Visibility = Visibility.Collapsed;
            }

            // The selling price info tab stays visible only for Selling or Consumable articles,
            // and only when the user holds both READ_PURCHASING_PRICES and READ_SELLING_PRICES.
            // For example, a Consumable article opened by a user with only the selling-price right
            // gets the tab collapsed.
            if ((_type != ArticleType.Selling && _type != ArticleType.Consumable) ||
                !(UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Article, "READ_PURCHASING_PRICES") &&
                  UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Article, "READ_SELLING_PRICES")))
            {
                TabItemSellingPriceInfo.Visibility = Visibility.Collapsed;
            }

            HistoryUserControl.Initialize(this, _dataCollection);
            ArticleDeliveryStatusHelperTabUserControl.Initialize(this, _dataCollection, TabManager.GetInstantiatedTabManager());
            ArticleHandlerStatisticUserControl.Initialize(_dataCollection, this);
            ArticleHandlerPositionPresetUserControl.Initialize(this, _dataCollection, _type, false);
            WebShopUserControl.Initialize(this, _dataCollection);

            ArticleHandlerDataWarehouseExportUserControl.Initialize(this, _dataCollection);

            // Both handlers call into tab controls that were initialised above. The variation
            // handler is removed again in CleanUpGarbage when the window closes.
            ControlTranslator.InitializeComboBoxLanguage(ComboBoxLanguage, ComboBoxLanguage_SelectionChanged);
            ArticleHandlerDefinitionUserControl.ArticleVariationComboBox.SelectionChanged += ArticleVariationComboBox_SelectionChanged;

            // Commands are bound before InitializeWindowLock adds the clear-lock binding. The lock
            // DAO has to exist before Window_Loaded calls LockWindow.
            HandleCommandBindings();
            InitializeWindowLock();

            // Restores the remembered height. Restriction checks are registered last, after every
            // rights-based visibility change above.
            LoadWindowSize();

            this.EnableRestrictionChecks();
        }

        /// <summary>
        /// Registers tabs and a few fields with the restriction controller, each under an
        /// ArticleSummary key string. One key can guard more than one control, as
        /// PositionAdvancedSettings does for a label and a user control. AugmentFormSuppliers calls
        /// this method again after it changes tab visibility.
        /// </summary>
        private void EnableRestrictionChecks()
        {
            RestrictionController.EnableRestrictionChecks(LabelIsSecondHand, OwnerType.ArticleSummary, "IsSecondHand");
            RestrictionController.EnableRestrictionChecks(CheckBoxIsSecondHand, OwnerType.ArticleSummary, "IsSecondHand");
            RestrictionController.EnableRestrictionChecks(TabItemArticleDeliveryStatusHelper, OwnerType.ArticleSummary, "TabItemArticleDeliveryStatusHelper");
            RestrictionController.EnableRestrictionChecks(TabItemArticleReferences, OwnerType.ArticleSummary, "TabItemArticleReferences");
            RestrictionController.EnableRestrictionChecks(TabItemArticleReferencedBy, OwnerType.ArticleSummary, "TabItemArticleReferencedBy");
            RestrictionController.EnableRestrictionChecks(TabItemArticleAlternatives, OwnerType.ArticleSummary, "TabItemArticleAlternatives");
            RestrictionController.EnableRestrictionChecks(TabItemDetails, OwnerType.ArticleSummary, "TabItemDetails");
            RestrictionController.EnableRestrictionChecks(TabItemDirectoryDocuments, OwnerType.ArticleSummary, "TabItemDirectoryDocuments");
            RestrictionController.EnableRestrictionChecks(TabItemDocuments, OwnerType.ArticleSummary, "TabItemDocuments");
            RestrictionController.EnableRestrictionChecks(TabItemGeneral, OwnerType.ArticleSummary, "TabItemGeneral");
            RestrictionController.EnableRestrictionChecks(TabItemHistory, OwnerType.ArticleSummary, "TabItemHistory");
            RestrictionController.EnableRestrictionChecks(TabItemImages, OwnerType.ArticleSummary, "TabItemImages");
            RestrictionController.EnableRestrictionChecks(TabItemInfo, OwnerType.ArticleSummary, "TabItemInfo");
            RestrictionController.EnableRestrictionChecks(TabItemNotices, OwnerType.ArticleSummary, "TabItemNotices");
            RestrictionController.EnableRestrictionChecks(TabItemProcesses, OwnerType.ArticleSummary, "TabItemProcesses");
            RestrictionController.EnableRestrictionChecks(TabItemSpecialPrices, OwnerType.ArticleSummary, "TabItemSpecialPrices");
            RestrictionController.EnableRestrictionChecks(TabItemArticleSummaryClientOverrides, OwnerType.ArticleSummary, "TabItemArticleSummaryClientOverrides");
            RestrictionController.EnableRestrictionChecks(TabItemStatistic, OwnerType.ArticleSummary, "TabItemStatistic");
            RestrictionController.EnableRestrictionChecks(TabItemSupplier, OwnerType.ArticleSummary, "TabItemSupplier");
            RestrictionController.EnableRestrictionChecks(TabItemPieces, OwnerType.ArticleSummary, "TabItemSellingPieces");
            RestrictionController.EnableRestrictionChecks(TabItemSellingStock, OwnerType.ArticleSummary, "TabItemSellingStock");
            RestrictionController.EnableRestrictionChecks(TabItemSellingPriceInfo, OwnerType.ArticleSummary, "TabItemSellingPriceInfo");
            RestrictionController.EnableRestrictionChecks(TabItemWebShop, OwnerType.ArticleSummary, "TabItemWebShop");
            RestrictionController.EnableRestrictionChecks(TabItemPropertyValues, OwnerType.ArticleSummary, "TabItemPropertyValues");
            RestrictionController.EnableRestrictionChecks(LabelPositionAdvancedSettings, OwnerType.ArticleSummary, "PositionAdvancedSettings");
            RestrictionController.EnableRestrictionChecks(ArticleHandlerPositionPresetUserControl, OwnerType.ArticleSummary, "PositionAdvancedSettings");
        }

        /// <summary>
        /// Switches the global UI language to the selected translation collection. It then redraws
        /// only the general and info tabs from _currentStorable; the other tabs are not redrawn
        /// here.
        /// </summary>
        private void ComboBoxLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ComboBoxLanguage.SelectedItem != null)
            {
                TranslationController.CurrentUILanguage = (TranslationCollection)ComboBoxLanguage.SelectedItem;

                if (_currentStorable != null)
                {
                    // Dispatcher.Invoke runs the redraw synchronously on the window's UI thread.
                    Dispatcher.Invoke(new Action(() => { this.AugmentFormGeneral(_currentStorable); this.AugmentFormInfo(_currentStorable); }));
                }
            }
        }

        /// <summary>
        /// Set only through EnableReadOnlyForm; the Save command's CanExecute reads it.
        /// </summary>
        public bool IsReadOnly { get; private set; }

        public object TabToOpen { get; set; }

        public object ObjectToSelect { get; set; }

        /// <summary>
        /// Switches the form's editable controls between read-only and editable. The info notice
        /// appears only when turning read-only on with a non-empty message: (true, null) locks the
        /// controls without a notice, and (false, "x") also hides the notice. Some controls also
        /// get the message to show in their own area. Save, Apply and the language selector are set
        /// to the opposite of isReadOnly.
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

            #region UC's

            ArticleHandlerAdditionalInformationUserControl.EnableReadOnlyForm(isReadOnly);
            ArticleHandlerDefinitionUserControl.EnableReadOnlyForm(isReadOnly);

            SpecialPricesUserControl.EnableReadOnlyForm(isReadOnly);
            ClientOverridesUserControl.EnableReadOnlyForm(isReadOnly);

            ArticleReferenceUserControl.EnableReadOnlyForm(isReadOnly);
            ArticleReferencedByUserControl.EnableReadOnlyForm(isReadOnly);
            ArticleAlternativesUserControl.EnableReadOnlyForm(isReadOnly);

            ArticleHandlerDimensionsUserControl.EnableReadOnlyForm(isReadOnly);
            ArticleHandlerIdentificationUserControl.EnableReadOnlyForm(isReadOnly);
            ArticleHandlerInfoUserControl.EnableReadOnlyForm(isReadOnly);

            ArticleHandlerSuppliersUserControl.EnableReadOnlyForm(isReadOnly, readOnlyMessage);
            DocumentUserControl.EnableReadOnlyForm(isReadOnly);
            ImageUserControl.EnableReadOnlyForm(isReadOnly, readOnlyMessage);
            NoticeUserControl.EnableReadOnlyForm(isReadOnly, readOnlyMessage);
            ArticleHandlerSellingStockUserControl.EnableReadOnlyForm(isReadOnly);
            ArticleHandlerPricesUserControl.EnableReadOnlyForm(isReadOnly);
            DetailsPopupUserControl.EnableReadOnlyForm(isReadOnly);

            ArticleHandlerSellingPriceInfoUserControl.EnableReadOnlyForm(isReadOnly);
            
            ArticlePropertyValueUserControl.EnableReadOnlyForm(isReadOnly, readOnlyMessage);
            
            CheckBoxIsSecondHand.IsEnabled = !isReadOnly;
            ArticleHandlerPositionPresetUserControl.EnableReadOnlyForm(isReadOnly);
            ArticleHandlerRealizzerUserControl.EnableReadOnlyForm(isReadOnly);

            WebShopUserControl.EnableReadOnlyForm(isReadOnly);
            ArticleHandlerDataWarehouseExportUserControl.EnableReadOnlyForm(isReadOnly);

            #endregion

            ComboBoxLanguage.IsEnabled = !isReadOnly;
            SaveButton.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
        }

        /// <summary>
        /// Translates the window title and each tab header, label and button by key. Several tabs
        /// use keys that differ from their control names, such as Suppliers, TabItemStatistics,
        /// WebShop and TabItemGenericProperties.
        /// </summary>
        private void Translate(DataCollection dataCollection)
        {
            ControlTranslator controlTranslator = ControlTranslator.Instance(dataCollection);

            controlTranslator.TranslateWindow(this, "ArticleEditor");

            controlTranslator.TranslateTabItem(TabItemGeneral, "TabItemGeneral");
            controlTranslator.TranslateTabItem(TabItemSellingStock, "TabItemSellingStock");
            controlTranslator.TranslateTabItem(TabItemSpecialPrices, "TabItemSpecialPrices");
            controlTranslator.TranslateTabItem(TabItemArticleSummaryClientOverrides, "TabItemArticleSummaryClientOverrides");
            controlTranslator.TranslateTabItem(TabItemArticleReferences, "TabItemArticleReferences");
            controlTranslator.TranslateTabItem(TabItemArticleReferencedBy, "TabItemArticleReferencedBy");
            controlTranslator.TranslateTabItem(TabItemArticleAlternatives, "TabItemArticleAlternatives");
            controlTranslator.TranslateTabItem(TabItemInfo, "TabItemInfo");
            controlTranslator.TranslateTabItem(TabItemDetails, "TabItemDetails");

            controlTranslator.TranslateTabItem(TabItemDocuments, "TabItemDocuments");
            controlTranslator.TranslateTabItem(TabItemDirectoryDocuments, "TabItemDirectoryDocuments");
            controlTranslator.TranslateTabItem(TabItemImages, "TabItemImages");
            controlTranslator.TranslateTabItem(TabItemSupplier, "Suppliers");
            controlTranslator.TranslateTabItem(TabItemHistory, "TabItemHistory");
            controlTranslator.TranslateTabItem(TabItemProcesses, "TabItemProcesses");
            controlTranslator.TranslateTabItem(TabItemPieces, "TabItemPieces");
            controlTranslator.TranslateTabItem(TabItemNotices, "TabItemNotices");

            controlTranslator.TranslateTabItem(TabItemStatistic, "TabItemStatistics");
            controlTranslator.TranslateTabItem(TabItemArticleDeliveryStatusHelper, "TabItemArticleDeliveryStatusHelper");
            controlTranslator.TranslateTabItem(TabItemSellingPriceInfo, "TabItemSellingPriceInfo");

            controlTranslator.TranslateTabItem(TabItemWebShop, "WebShop");

            controlTranslator.TranslateTabItem(TabItemPropertyValues, "TabItemGenericProperties");

            controlTranslator.TranslateLabel(LabelIsSecondHand, "FormIsSecondHand");
            controlTranslator.TranslateLabel(LabelPositionAdvancedSettings, "LabelPositionAdvancedSettings");

            controlTranslator.TranslateButton(SaveButton, "ButtonSave");
            controlTranslator.TranslateButton(CancelButton, "ButtonCancel");
            controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }

        /// <summary>
        /// Copies a summary into every tab and sets the window title. The constructors, Apply and
        /// the first save on leaving the general tab all use it to refresh the form. An archived
        /// summary ends in read-only mode with a notice. For example, with reason "obsolete" the
        /// notice is the archived text, then the FormReason text, then "obsolete", separated by
        /// spaces.
        /// </summary>
        public void AugmentForm(ArticleSummary summary)
        {
            Title = ArticleSummaryController.GetWindowTitle(summary);

            this.AugmentFormGeneral(summary);
            this.AugmentFormSellingStock(summary);
            this.AugmentFormInfo(summary);
            this.AugmentFormSpecialPrices(summary);
            DetailsPopupUserControl.AugmentForm(summary);

            this.AugmentFormDocuments(summary);
            this.AugmentFormDirectoryDocuments(summary);
            this.AugmentFormImages(summary);
            this.AugmentFormSuppliers(summary);
            // The pieces tab decides its own visibility from the variation and HasComponents. It
            // is refreshed with the summary's stored variation, not the combo's current selection.
            this.AugmentFormPieces(summary, summary?.ArticleVariation);
            this.AugmentFormNotices(summary);
            this.AugmentFormProcesses(summary);
            ArticleHandlerStatisticUserControl.PrepareData(summary);
            ArticlePropertyValueUserControl.AugmentForm(summary, ArticleType.Selling.NumericValue, summary.ManagementType);

            this.AugmentFormSellingPriceInfo(summary);

            ArticleHandlerPositionPresetUserControl.AugmentForm(summary);

            // The history control is pointed at this article by hashcode each time the form is
            // refreshed.
            HistoryUserControl.OwnerHashcode = summary.Hashcode;
            HistoryUserControl.ParticipatorType = HistoryParticipatorType.Article;
            HistoryUserControl.IsHistoryEnableable = true;

            // The delivery-status helper is loaded for this summary and the current client before
            // it is shown.
            ArticleDeliveryStatusHelperTabUserControl.AugmentForm(ArticleDeliveryStatusHelper.LoadHelperForArticleSummary(this._dataCollection.Configuration, this._dataCollection.Client, summary));

            ArticleSummary modifiedSummary = summary;           
            ClientOverridesUserControl.AugmentForm(modifiedSummary);
            AugmentFormArticleReferences(modifiedSummary);
            AugmentFormArticleReferencedBy(modifiedSummary);
            ArticleAlternativesUserControl.AugmentForm(modifiedSummary);

            WebShopUserControl.AugmentForm(summary);

            ArticleHandlerDataWarehouseExportUserControl.AugmentForm(summary);

            CheckBoxIsSecondHand.IsChecked = _currentStorable.IsSecondHand;

            // The read-only switch comes last, after every control has received its data.
            if (summary.IsArchived)
            {
                string infoNoticeArticleArchived = _dataCollection.GetTranslation("InfoNoticeArticleArchived");
                if (!string.IsNullOrEmpty(summary.ArchivedReason))
                {
                    infoNoticeArticleArchived = $"{infoNoticeArticleArchived} {_dataCollection.GetTranslation("FormReason")} {summary.ArchivedReason}";
                }
                
                EnableReadOnlyForm(true, infoNoticeArticleArchived);
            }
        }        

        /// <summary>
        /// Reacts to the user picking a variation. A variation whose Value is "CONTAINER" shows the
        /// pieces tab, hides the selling stock tab and switches the dimensions control to container
        /// layout; any other variation does the reverse. When the selection is an ArticleVariation,
        /// the kickback and ignore-for-delivery checkboxes are reset to the defaults for the
        /// current type and the new variation, replacing what was ticked before.
        /// </summary>
        private void ArticleVariationComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ArticleHandlerDefinitionUserControl.ArticleVariationComboBox.SelectedItem != null &&
                ((ArticleVariation)ArticleHandlerDefinitionUserControl.ArticleVariationComboBox.SelectedItem).Value == "CONTAINER")
            {
                // Container
                TabItemPieces.Visibility = Visibility.Visible;
                TabItemSellingStock.Visibility = Visibility.Collapsed;
                ArticleHandlerDimensionsUserControl.RefreshUIForContainer(true);
            }
            else
            {
                // Not container
                TabItemPieces.Visibility = Visibility.Collapsed;
                TabItemSellingStock.Visibility = Visibility.Visible;
                ArticleHandlerDimensionsUserControl.RefreshUIForContainer(false);
            }

            var variation = ArticleHandlerDefinitionUserControl.ArticleVariationComboBox.SelectedItem as ArticleVariation;
            if (variation != null)
            {
                ArticleHandlerPricesUserControl.CheckBoxIsKickbackable.IsChecked = ArticleController.GetDefaultIsGeneralKickbackable(_type, variation);
                ArticleHandlerPositionPresetUserControl.CheckBoxIgnoreForDelivery.IsChecked = ArticleController.GetDefaultIgnoreForDelivery(_type, variation);
            }
        }

        /// <summary>
        /// The definition control is fixed to mass-article management. The identification and
        /// prices controls receive the current edit mode, which UpdateAfterFirstSave changes later.
        /// </summary>
        private void InitializeTabGeneral()
        {
            ArticleHandlerDefinitionUserControl.Initialize(this, _dataCollection, _type, null, true, ArticleManagementType.MassArticle, null, null);
            ArticleHandlerIdentificationUserControl.Initialize(this, _dataCollection, _type, _editMode);
            ArticleHandlerDimensionsUserControl.Initialize(this, _dataCollection, _type, true);
            ArticleHandlerAdditionalInformationUserControl.Initialize(this, _dataCollection, _type, true);
            ArticleHandlerPricesUserControl.Initialize(this, _dataCollection, _type, _editMode, true);
            ArticleHandlerRealizzerUserControl.Initialize(this, _dataCollection, _type);
            ArticleHandlerDangerousGoodsInformationUserControl.Initialize(this, _dataCollection, _type, true);
        }

        /// <summary>
        /// Fills the general tab, including the default image. The language handler also calls it
        /// to redraw after a language switch.
        /// </summary>
        private void AugmentFormGeneral(ArticleSummary summary)
        {
            ArticleHandlerDefaultImageUserControl.AugmentForm(summary);
            ArticleHandlerDefinitionUserControl.AugmentForm(summary);
            ArticleHandlerIdentificationUserControl.AugmentForm(summary);
            ArticleHandlerDimensionsUserControl.AugmentForm(summary);
            ArticleHandlerAdditionalInformationUserControl.AugmentForm(summary);
            ArticleHandlerPricesUserControl.AugmentForm(summary);
            ArticleHandlerRealizzerUserControl.AugmentForm(summary);
            ArticleHandlerDangerousGoodsInformationUserControl.AugmentForm(summary);
        }

        /// <summary>
        /// Collects validation messages from the definition, identification and prices controls
        /// into one builder, seeded with the incoming message. Each control is checked even after
        /// an earlier one fails, so the message lists all problems at once. For example, an invalid
        /// definition plus invalid prices returns false with both messages appended.
        /// </summary>
        private bool TabGeneralIsValid(ref string errorMessage)
        {
            StringBuilder errorMsg = new StringBuilder(errorMessage);
            bool valid = true;

            if (!ArticleHandlerDefinitionUserControl.IsValid(errorMsg))
            {
                valid = false;
            }

            if (!ArticleHandlerIdentificationUserControl.IsValid(errorMsg))
            {
                valid = false;
            }            

            if (!ArticleHandlerPricesUserControl.IsValid(errorMsg))
            {
                valid = false;
            }

            errorMessage = errorMsg.ToString();
            return valid;
        }

        /// <summary>
        /// Validates the general tab first and writes nothing into the summary if any check fails.
        /// On failure it brings the general tab to the front and shows the collected errors. The
        /// position-preset control is saved here as part of the general step.
        /// </summary>
        private bool SaveGeneral(ArticleSummary summary)
        {
            string errorMessage = string.Empty;
            bool valid = this.TabGeneralIsValid(ref errorMessage);

            if (valid)
            {
                ArticleHandlerDefinitionUserControl.Save(summary, true);
                ArticleHandlerIdentificationUserControl.Save(summary);
                ArticleHandlerDimensionsUserControl.Save(summary);
                ArticleHandlerAdditionalInformationUserControl.Save(summary);
                ArticleHandlerPricesUserControl.Save(summary);
                ArticleHandlerPositionPresetUserControl.Save(summary);
                ArticleHandlerRealizzerUserControl.Save(summary);
                ArticleHandlerDangerousGoodsInformationUserControl.Save(summary);

                return valid;
            }

            TabControl.SelectedItem = TabItemGeneral;
            PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
            return valid;
        }

        /// <summary>
        /// Runs when the selected tab changes. SelectionChanged bubbles up from nested lists and
        /// combo boxes, so only events whose source is a TabControl and whose removed item is a
        /// TabItem count as a tab switch. Leaving the general tab with invalid data jumps back and
        /// shows the errors. Leaving it with valid data on a new article saves once, switches to
        /// Edit and refreshes the whole form.
        /// </summary>
        private void TabControl_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (e.OriginalSource != null &&
                   e.OriginalSource.GetType() == typeof(TabControl))
                {
                    if (e.RemovedItems != null &&
                        e.RemovedItems.Count > 0 &&
                        e.RemovedItems[0].GetType() == typeof(TabItem))
                    {
                        string errorMessage = string.Empty;

                        if ((TabItem)e.RemovedItems[0] == TabItemGeneral && !this.TabGeneralIsValid(ref errorMessage))
                        {
                            TabControl.SelectedItem = TabItemGeneral;
                            TabControl.Focus();
                            PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
                            return;
                        }
                        else if (((TabItem)e.RemovedItems[0] == TabItemGeneral) && TabGeneralIsValid(ref errorMessage) && _editMode == EditMode.New)
                        {
                            // save current storable
                            if (Save())
                            {
                                //update after first saving
                                UpdateAfterFirstSave();

                                AugmentForm(_currentStorable);
                            }
                        }
                    }                    

                    // Marking the event as handled stops this tab switch from bubbling on to
                    // parent handlers.
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged with the current article instead of escaping the event
                // handler.
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Runs after the first successful save of a new article. It tries to lock the article for
        /// this window, switches to Edit so later tab changes no longer auto-save, and passes the
        /// new mode to the two controls that take it.
        /// </summary>
        private void UpdateAfterFirstSave()
        {
            LockWindow();
            _editMode = EditMode.Edit;
            ArticleHandlerIdentificationUserControl.UpdateEditMode(_editMode);
            ArticleHandlerPricesUserControl.UpdateEditMode(_editMode);
        }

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
            StringBuilder errorMsg = new StringBuilder(errorMessage);
            bool valid = true;

            errorMessage = errorMsg.ToString();
            return valid;
        }

        /// <summary>
        /// Follows the same validate-then-save pattern as SaveGeneral, bringing the info tab to the
        /// front when the check fails.
        /// </summary>
        private bool SaveInfo(ArticleSummary summary)
        {
            string errorMessage = string.Empty;
            bool valid = this.TabInfoIsValid(ref errorMessage);

            if (valid)
            {
                ArticleHandlerInfoUserControl.Save(summary);
                return valid;
            }

            TabControl.SelectedItem = TabItemInfo;
            PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
            return valid;
        }

        #region Tab SellingStock

        /// <summary>
        /// The selling stock control is initialised with the SELLING type looked up by name, not
        /// with _type.
        /// </summary>
        private void InitializeTabSellingStock()
        {
            ArticleHandlerSellingStockUserControl.Initialize(this, _dataCollection, ArticleType.GetType("SELLING", false));
        }

        private void AugmentFormSellingStock(ArticleSummary summary)
        {
            ArticleHandlerSellingStockUserControl.AugmentForm(summary);
        }

        /// <summary>
        /// Writes the stock data and always returns true, so its result never ends Save.
        /// </summary>
        private bool SaveSellingStock(ArticleSummary summary)
        {
            ArticleHandlerSellingStockUserControl.Save(summary);
            return true;
        }

        #endregion Tab SellingStock
        #region Tab Documents

        /// <summary>
        /// Initialises the documents control with _currentStorable as it is at that moment, which
        /// is still null in the new-article constructor. It also forwards material-group changes
        /// from the definition control to the document control.
        /// </summary>
        private void InitializeTabDocuments(SharepointController sharepointController)
        {
            DocumentUserControl.Initialize(_dataCollection, this, OwnerType.ArticleSummary, _currentStorable, sharepointController);

            ArticleHandlerDefinitionUserControl.MaterialGroupingCombobox.SelectionChanged += DocumentUserControl.MaterialGroupingCombobox_SelectionChanged;
        }

        private void AugmentFormDocuments(ArticleSummary summary)
        {
            DocumentUserControl.Documents = summary.Documents;

        }

        private bool TabDocumentsIsValid(ref string errorMessage)
        {
            return DocumentUserControl.IsValid(ref errorMessage);
        }

        /// <summary>
        /// Lets the control validate and commit its data. It then puts the control's document list
        /// and removed-document list onto the summary; SaveDirectoryDocuments later adds to both
        /// lists.
        /// </summary>
        private bool SaveDocuments(ArticleSummary summary)
        {
            string errorMessage = string.Empty;
            bool valid = this.TabDocumentsIsValid(ref errorMessage);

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

        #endregion Tab Documents

        #region Tab Directory Documents

        /// <summary>
        /// Enables the directory picker's select button only for users with EDIT on ARTICLE, and
        /// hands the shared SharePoint controller to the control.
        /// </summary>
        private void InitializeTabDirectoryDocuments(SharepointController sharepointController)
        {
            DirectoryDocumentsUserControl.Initialize(_dataCollection, this,
                enableSelectButton: UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                                                               _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "EDIT"));
            DirectoryDocumentsUserControl.SharepointController = sharepointController;
        }

        /// <summary>
        /// Gives the directory control the stored directory path, the summary's documents and the
        /// summary itself.
        /// </summary>
        private void AugmentFormDirectoryDocuments(ArticleSummary summary)
        {
            DirectoryDocumentsUserControl.SelectedPath = summary.DirectoryDocumentPath;
            DirectoryDocumentsUserControl.SourceDocuments = summary.Documents;
            DirectoryDocumentsUserControl.Storable = summary;
        }

        /// <summary>
        /// Merges the directory control's document changes into the summary and stores the chosen
        /// directory path. It always returns true, so its result never ends Save.
        /// </summary>
        private bool SaveDirectoryDocuments(ArticleSummary summary)
        {
            string rootFolderSharepoint = string.Empty;
            // The local root comes back as the return value. The SharePoint root is filled through
            // the ref argument and may be replaced below.
            var rootFolderLocal = DirectoryDocumentController.GetRootFolderForStorable(_dataCollection, summary, ref rootFolderSharepoint);

            // add new documents to source document list
            foreach (var doc in DirectoryDocumentsUserControl.Documents)
            {
                // A count of zero means no document with this Hashcode is on the summary yet. A
                // document is therefore added at most once, even when Save runs repeatedly.
                if (summary.Documents.Count(d => d.Hashcode == doc.Hashcode) == 0)
                {
                    summary.Documents.Add(doc);
                }
            }

            // add removed documents to removed document list
            foreach (var doc in DirectoryDocumentsUserControl.RemovedDocuments)
            {
                if (summary.RemovedDocuments.Count(d => d.Hashcode == doc.Hashcode) == 0)
                {
                    summary.RemovedDocuments.Add(doc);
                }
            }

            // With a SharePoint controller, the SharePoint root is rebuilt from the article site,
            // the required-documents path and the article's optimised name-and-number path. This
            // replaces the value GetRootFolderForStorable returned.
            if (DirectoryDocumentsUserControl.SharepointController != null)
            {
                rootFolderSharepoint = SharepointController.CombinePaths(SharepointController.CombinePaths(_dataCollection.IxriNoSettings.SharepointArticleSharepointSite, _dataCollection.IxriNoSettings.SharepointArticleRequiredDocumentsPath),
                                                                         summary.NameAndNumberPathOptimized);

            }

            // The previous path is kept so that document file paths can be rewritten if the stored
            // path changes.
            string oldPath = summary.DirectoryDocumentPath;
            // save selected path
            summary.DirectoryDocumentPath =
                DirectoryDocumentController.GetDirectoryDocumentPath(_dataCollection, rootFolderSharepoint, rootFolderLocal,
                                                                     DirectoryDocumentsUserControl.SelectedPath,
                                                                     DirectoryDocumentsUserControl.SharepointController,
                                                                     summary.DirectoryDocumentPath);

            //no path is stored anymore, so if there are documents which were part of this path, they have to be fixed (as they are linked to this content)
            if (!string.IsNullOrEmpty(oldPath) && oldPath != summary.DirectoryDocumentPath)
            {
                // Only SharePoint and directory documents are rewritten, and string.Replace
                // changes every occurrence. For example, old "X\A" and new "X\B" turn
                // "X\A\spec.pdf" into "X\B\spec.pdf", and the document is flagged HasChanged.
                foreach (var doc in summary.Documents)
                {
                    if (doc.DocumentType == DocumentType.SharepointDocument ||
                        doc.DocumentType == DocumentType.DirectoryDocument)
                    {
                        doc.FilePath = doc.FilePath.Replace(oldPath, summary.DirectoryDocumentPath);
                        doc.HasChanged = true;
                    }
                }
            }

            // Points the control at the path now stored on the summary.
            DirectoryDocumentsUserControl.SelectedPath = summary.DirectoryDocumentPath;
            return true;
        }

        #endregion Tab Directory Documents

        #region Tab Notices

        private void InitializeTabNotices()
        {
            NoticeUserControl.Initialize(_dataCollection, this, OwnerType.ArticleSummary);
        }

        private void AugmentFormNotices(ArticleSummary summary)
        {
            NoticeUserControl.Notices = summary.Notices;
        }
 
        /// <summary>
        /// Assigns the control's notice list to the summary and always returns true.
        /// </summary>
        private bool SaveNotices(ArticleSummary summary)
        {
            summary.Notices = NoticeUserControl.Notices;
            return true;
        }

        #endregion Tab Notices
        #region Tab Images

        /// <summary>
        /// Besides initialising the image control, subscribes to its default-image event, so the
        /// general tab's default image follows changes made on the images tab.
        /// </summary>
        private void InitializeTabImages()
        {
            ImageUserControl.Initialize(_dataCollection, this, OwnerType.ArticleSummary);
            ImageUserControl.DefaultImageChangedEvent += this.ImageUserControl_DefaultImageChangedEvent;
        }

        private void ImageUserControl_DefaultImageChangedEvent(IxriNo.DataWarehouse.Models.Storable.Image image)
        {
            try
            {
                ArticleHandlerDefaultImageUserControl.AugmentForm(image);
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void AugmentFormImages(ArticleSummary summary)
        {
            ImageUserControl.Images = summary.Images;

        }

        /// <summary>
        /// Puts the control's image list and removed-image list onto the summary; always returns
        /// true.
        /// </summary>
        private bool SaveImages(ArticleSummary summary)
        {
            summary.Images = ImageUserControl.Images;
            summary.RemovedImages = ImageUserControl.RemovedImages;
            return true;
        }

        #endregion Tab Images
        #region Tab Special Prices

        private void InitializeTabSpecialPrices()
        {
            SpecialPricesUserControl.Initialize(_dataCollection, this);
        }
        
        /// <summary>
        /// Special prices are looked up from the data collection for this summary rather than read
        /// from the summary. The summary is also given to the control as its predefined article.
        /// </summary>
        private void AugmentFormSpecialPrices(ArticleSummary summary)
        {
            SpecialPricesUserControl.PredefinedSummary = summary;
            SpecialPricesUserControl.SpecialPrices = _dataCollection.GetSpecialPricesForArticleSummary(summary);
        }
        #endregion Tab Special Prices
        #region Tab Article References
        private void InitializeTabArticleReferences()
        {
            ArticleReferenceUserControl.Initialize(this, _dataCollection);
        }

        /// <summary>
        /// Sets the source article and re-renders the grid, so the references of the newly loaded
        /// summary are shown.
        /// </summary>
        private void AugmentFormArticleReferences(ArticleSummary summary)
        {
            ArticleReferenceUserControl.SourceArticleSummary = summary;
            ArticleReferenceUserControl.ReRenderDataGrid();
        }
        #endregion Tab Article References
        #region Tab Article Referenced By
        private void InitializeTabArticleReferencedBy()
        {
            ArticleReferencedByUserControl.Initialize(this, _dataCollection);
        }

        /// <summary>
        /// Sets the target article and re-renders the grid, so articles referring to this summary
        /// are listed.
        /// </summary>
        private void AugmentFormArticleReferencedBy(ArticleSummary summary)
        {
            ArticleReferencedByUserControl.TargetArticleSummary = summary;
            ArticleReferencedByUserControl.ReRenderDataGrid();
        }

        #endregion Tab Article Referenced By
        #region Tab Suppliers

        /// <summary>
        /// The supplier tab needs both READ_PURCHASING_PRICES on ARTICLE and READ on
        /// SUPPLIERARTICLE; missing either one hides it at start.
        /// </summary>
        private void InitializeTabSuppliers()
        {
            ArticleHandlerSuppliersUserControl.Initialize(this, _dataCollection, _type, true); 

            if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                                                      _dataCollection.CurrentUser.CombinedRightsBitMask,
                                                      "ARTICLE",
                                                      "READ_PURCHASING_PRICES") ||
                !UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                                                      _dataCollection.CurrentUser.CombinedRightsBitMask,
                                                      "SUPPLIERARTICLE", "READ"))
            {
                TabItemSupplier.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Container articles hide both the supplier and selling stock tabs. Other articles show
        /// selling stock, and show and fill suppliers only with the same two rights checked at
        /// start. Without those rights the supplier tab keeps its earlier visibility and its
        /// control is not filled. The restriction checks run again after these visibility changes.
        /// </summary>
        private void AugmentFormSuppliers(ArticleSummary summary)
        {
            if (summary.ArticleVariation == ArticleVariation.Container)
            {
                TabItemSupplier.Visibility = Visibility.Collapsed;
                TabItemSellingStock.Visibility = Visibility.Collapsed;
            }
            else
            {
                if (UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                                                         _dataCollection.CurrentUser.CombinedRightsBitMask,
                                                         "ARTICLE",
                                                         "READ_PURCHASING_PRICES") &&
                    UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                                                         _dataCollection.CurrentUser.CombinedRightsBitMask,
                                                         "SUPPLIERARTICLE", "READ"))
                {
                    TabItemSupplier.Visibility = Visibility.Visible;
                    ArticleHandlerSuppliersUserControl.AugmentForm(summary);
                }
                TabItemSellingStock.Visibility = Visibility.Visible;
            }

            EnableRestrictionChecks();
        }

        /// <summary>
        /// Saves the supplier data and always returns true.
        /// </summary>
        private bool SaveSupplies(ArticleSummary summary)
        {
            ArticleHandlerSuppliersUserControl.Save(summary);
            return true;
        }

        #endregion Tab Suppliers
        #region Tab Pieces

        /// <summary>
        /// Shows the pieces tab for container variations and for any article flagged HasComponents.
        /// The header reads pieces for a container and components otherwise. For example, a normal
        /// variation with HasComponents true is visible with the components header, while one
        /// without components is collapsed. The pieces control is initialised and filled again on
        /// each call where the tab is visible and an article is given.
        /// </summary>
        private void AugmentFormPieces(ArticleSummary article, ArticleVariation variation)
        {
            // Handle Tab Pieces visibility
            if (variation == ArticleVariation.Container || (article != null && article.HasComponents))
            {
                TabItemPieces.Visibility = Visibility.Visible;

                if (variation == ArticleVariation.Container)
                {
                    TabItemPieces.Header = _dataCollection.GetTranslation("TabItemPieces");
                }
                else
                {
                    TabItemPieces.Header = _dataCollection.GetTranslation("TabItemComponents");
                }
            }
            else
            {
                TabItemPieces.Visibility = Visibility.Collapsed;
            }

            // Only Initialize when it's visible
            if (article != null && TabItemPieces.Visibility == Visibility.Visible)
            {
                ArticleHandlerPiecesUserControl.Initialize(this, _dataCollection, _type, true);
                ArticleHandlerPiecesUserControl.AugmentForm(article);
            }
        }

        /// <summary>
        /// Runs on every Save, whether or not the pieces tab is visible, and always returns true.
        /// </summary>
        private bool SavePieces(ArticleSummary summary)
        {
            ArticleHandlerPiecesUserControl.Save(summary);
            return true;
        }

        #endregion Tab Pieces
        #region Tab Processes

        /// <summary>
        /// Connects the process control to the shared tab manager under the Process tab key.
        /// </summary>
        private void InitializeTabProcesses()
        {
            this.ProcessUserControl.Initialize(this, _dataCollection, TabManager.GetInstantiatedTabManager(), TabManagerTabs.Process.StringValue, true);
        }

        /// <summary>
        /// Lists the processes that belong to this article.
        /// </summary>
        private void AugmentFormProcesses(ArticleSummary summary)
        {
            this.ProcessUserControl.DisplayProcessesForArticleSummary(_dataCollection, summary);
        }

        #endregion Tab Processes
        #region Tab Selling Price Info

        private void InitializeTabSellingPriceInfo()
        {
            ArticleHandlerSellingPriceInfoUserControl.Initialize(this, _dataCollection);
        }
        
        private void AugmentFormSellingPriceInfo(ArticleSummary summary)
        {
            ArticleHandlerSellingPriceInfoUserControl.AugmentForm(summary);
        }

        /// <summary>
        /// Saves the selling price info and always returns true.
        /// </summary>
        private bool SaveSellingPriceInfo(ArticleSummary summary)
        {
            ArticleHandlerSellingPriceInfoUserControl.Save(summary);
            return true;
        }

        #endregion Tab Selling Price Info

        #region Save

        /// <summary>
        /// Requires four controls to be valid. The &amp;&amp; chain stops at the first invalid one,
        /// so the controls after it are not asked.
        /// </summary>
        public bool Validate()
        {
            if (!(ArticleHandlerAdditionalInformationUserControl.IsValid() && ArticleHandlerDimensionsUserControl.IsValid() &&
                ArticleHandlerInfoUserControl.IsValid() && ArticleHandlerSuppliersUserControl.IsValid()))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes every tab into _currentStorable and stores it. Steps run in a fixed order, and
        /// the first one that returns false ends Save with false; values written by earlier steps
        /// stay on the object. It then marks the object as new or changed, stores it through
        /// StoringProcessor under a splash screen, and writes a created or edited history entry.
        /// Exceptions while storing are logged and make Save return false.
        /// </summary>
        public bool Save()
        {
            // Covers the case where no summary exists yet by building a minimal mass-article
            // summary of the window's type.
            if (_currentStorable == null)
            {
                _currentStorable = new ArticleSummary();
                _currentStorable.IsLoaded = true;
                _currentStorable.ArticleType = _type;
                _currentStorable.ManagementType = ArticleManagementType.MassArticle;
            }

            // Read before the tabs are written, so the pieces tab can be refreshed if storing
            // changes HasComponents.
            var oldHasComponents = _currentStorable.HasComponents;

            #region General

            // The general step runs first, and it writes the variation that the container rule
            // below reads.
            if (!this.SaveGeneral(_currentStorable))
            {
                return false;
            }

            #endregion General

            // because was set already, but ManagementType object is set by old combobox 
            // logic of checkboxes has changed now
            if (_currentStorable.ArticleVariation == ArticleVariation.Container)
            {
                // For containers the blueprint checkbox decides the management type. Checked gives
                // NoManagement, and unchecked or undetermined gives Instance, because
                // GetValueOrDefault treats null as false. Other variations keep the value the
                // general step set.
                if (ArticleHandlerDimensionsUserControl.CheckBoxIsBlueprintContainer.IsChecked.GetValueOrDefault(false))
                {
                    _currentStorable.ManagementType = ArticleManagementType.NoManagement;
                }
                else
                {
                    _currentStorable.ManagementType = ArticleManagementType.Instance;
                }
            }

            #region SellingStock

            if (!this.SaveSellingStock(_currentStorable))
            {
                return false;
            }

            #endregion SellingStock
            #region Info

            if (!this.SaveInfo(_currentStorable))
            {
                return false;
            }

            // The details popup and web shop are saved without a result check, so neither can end
            // Save.
            DetailsPopupUserControl.Save(_currentStorable);
            WebShopUserControl.Save(_currentStorable);

            #endregion Info
            #region Documents

            if (!this.SaveDocuments(_currentStorable))
            {
                return false;
            }
            #endregion Documents

            #region Directory Documents
            if (!this.SaveDirectoryDocuments(_currentStorable))
            {
                return false;
            }
            #endregion Directory Documents

            #region Images

            if (!this.SaveImages(_currentStorable))
            {
                return false;
            }

            #endregion Images

            #region Suppliers

            if (!this.SaveSupplies(_currentStorable))
            {
                return false;
            }

            #endregion Suppliers

            #region Pieces

            if (!this.SavePieces(_currentStorable))
            {
                return false;
            }

            #endregion Pieces

            #region Notices
            if (!this.SaveNotices(_currentStorable))
            {
                return false;
            }
            #endregion Notices

            #region Selling Price Info
            if (!this.SaveSellingPriceInfo(_currentStorable))
            {
                return false;
            }
            #endregion
            
            #region GenericProperty

            // Generic property values are saved without a result check.
            ArticlePropertyValueUserControl.Save(_currentStorable);

            #endregion

            #region Data Warehouse Export

            // The data-warehouse export control can stop the save by returning false.
            if (!ArticleHandlerDataWarehouseExportUserControl.Save(_currentStorable))
            {
                return false;
            }

            #endregion

            // The second-hand flag is read straight from the checkbox on the window.
            _currentStorable.IsSecondHand = CheckBoxIsSecondHand.IsChecked.GetValueOrDefault(false);

            // A summary that is not stored yet is added to the data collection, with the current
            // user as creator and HasChanged false; a stored one is flagged HasChanged.
            // isNewArticle records which branch ran, for numbering and history below.
            var isNewArticle = true;
            if (!_currentStorable.IsStored)
            {
                _currentStorable.IsStored = false;
                _currentStorable.HasChanged = false;
                _currentStorable.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;

                _dataCollection.AddUnique(_currentStorable);
            }
            else
            {
                _currentStorable.IsStored = true;
                _currentStorable.HasChanged = true;

                isNewArticle = false;
            }

            // The current user is recorded as last modifier in both branches.
            _currentStorable.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

            // save and refresh data grid on parent window
            try
            {
                // The splash screen opened here is closed in the finally block, whatever happens
                // inside the try.
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.StaticSplashScreen);
                SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageSave"));

                if (isNewArticle && ArticleHandlerIdentificationUserControl.GenericNumber == null)
                {
                    GenericNumberAssignment.GetGenericNumber(_dataCollection.GenericNumberAssignments, _type);
                }

                // StoringProcessor receives the prepared object. The branch chosen above then
                // decides whether a created or an edited history entry follows.
                StoringProcessor.HandleStorable(_currentStorable);
                
                if (isNewArticle)
                {
                    HistoryHandlerController.CreateHistoryCreated(_dataCollection, HistoryParticipatorType.Article, _currentStorable);
                }
                else
                {
                    HistoryHandlerController.CreateHistoryEdited(_dataCollection, HistoryParticipatorType.Article, _currentStorable);
                }

                // if article components changed, make sure visibility of pieces tab is toggled
                if (oldHasComponents != _currentStorable.HasComponents)
                {
                    AugmentFormPieces(_currentStorable, _currentStorable.ArticleVariation);
                }

                return true;
            }
            catch (Exception ex)
            {
                // Failures while storing or writing history are logged against the article and
                // reported to the caller as false.
                ex.Log(CurrentStorable);
                return false;
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen(false);
            }
        }

        #endregion Save
        #region Button Methods

        /// <summary>
        /// Closes only after a successful save. Saved is set first, so the closing question is
        /// skipped and the closed handler refreshes the owner's article grid.
        /// </summary>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.Save())
                {
                    Saved = true;
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Discards pending changes on the summary before closing. Window_Closing still runs
        /// afterwards and can ask whether to save if the user's preference is on.
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                _currentStorable.ResetChanges();
                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Saves without closing, then reloads the form from _currentStorable whether or not the
        /// save succeeded.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.Save())
                {
                    Saved = true;
                }

                AugmentForm(_currentStorable);
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }      

        /// <summary>
        /// After the article group changes, offers to take over the group's maximum discount,
        /// income accounts and cost centers, each with its own question. The transfer flag is
        /// copied without asking, but only when BelvidorOthers is configured.
        /// </summary>
        private void CommandArticleGroupChanged_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // The selected combo item's DataContext holds the article group's hashcode as
                // text. A missing item, a blank hashcode or an unknown group ends the handler
                // without changes.
                ComboBoxItem selectedItem = ArticleHandlerDefinitionUserControl.MaterialGroupingCombobox.SelectedItem as ComboBoxItem;
                if (selectedItem != null)
                {
                    string articleGroupHashCode = selectedItem.DataContext?.ToString();
                    if (!string.IsNullOrWhiteSpace(articleGroupHashCode))
                    {

                        ArticleGroup articleGroup = _dataCollection.GetArticleGroup(articleGroupHashCode);
                        if (articleGroup != null)
                        {
                            // maximum discount
                            if (ArticleHandlerPricesUserControl.TextBoxMaximumDiscount.Text.ToDecimal() != articleGroup.MaximumDiscount)
                            {
                                if (PopupControls.YesNoDialogue(this, _dataCollection.Configuration,
                                                                _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArticleGroupChangedUpdateMaximumDiscountQuestion"),
                                                                _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArticleGroupChangedUpdateMaximumDiscountQuestionHeadline")) == MessageBoxResult.Yes)
                                {
                                    ArticleHandlerPricesUserControl.TextBoxMaximumDiscount.Text = articleGroup.MaximumDiscount.ToString("N5");
                                }
                            }

                            // accounts
                            if (ArticleHandlerPricesUserControl.AccountSelector.NationalAccount != articleGroup.NationalIncomeAccount ||
                                ArticleHandlerPricesUserControl.AccountSelector.InternationalAccount != articleGroup.InternationalIncomeAccount ||
                                ArticleHandlerPricesUserControl.AccountSelector.EconomicUnionAccount != articleGroup.EconomicUnionIncomeAccount ||
                                ArticleHandlerPricesUserControl.AccountSelector.FiscalUnityAccount != articleGroup.FiscalUnityIncomeAccount)
                            {
                                if (PopupControls.YesNoDialogue(this, _dataCollection.Configuration,
                                                                _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArticleGroupChangedUpdateAccountsQuestion"),
                                                                _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArticleGroupChangedUpdateAccountsQuestionHeadline")) == MessageBoxResult.Yes)
                                {
                                    ArticleHandlerPricesUserControl.AccountSelector.AugmentForm(articleGroup.NationalIncomeAccount,
                                                                                                articleGroup.InternationalIncomeAccount,
                                                                                                articleGroup.EconomicUnionIncomeAccount,
                                                                                                articleGroup.FiscalUnityIncomeAccount);
                                }
                            }

                            // cost center
                            if (ArticleHandlerPricesUserControl.ComboBoxCostCenter.SelectedItem != articleGroup.CostCenter ||
                                ArticleHandlerPricesUserControl.ComboBoxCounterCostCenter.SelectedItem != articleGroup.CounterCostCenter)
                            {
                                if (PopupControls.YesNoDialogue(this, _dataCollection.Configuration,
                                                                _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArticleGroupChangedUpdateCostCenterQuestion"),
                                                                _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArticleGroupChangedUpdateCostCenterQuestionHeadline")) == MessageBoxResult.Yes)
                                {
                                    ArticleHandlerPricesUserControl.ComboBoxCostCenter.SelectedItem = articleGroup.CostCenter;
                                    ArticleHandlerPricesUserControl.ComboBoxCounterCostCenter.SelectedItem = articleGroup.CounterCostCenter;
                                }
                            }

                            // transfer to belvidor others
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

        #endregion Button Methods
        #region Window-based methods

        /// <summary>
        /// Creates the synchronising-log DAO that LockWindow and ReleaseWindow use. It also binds
        /// the clear-lock command to its button and gives the button a translated caption.
        /// </summary>
        private void InitializeWindowLock()
        {
            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);
            
            #region ClearLock

            CommandBinding BindingClearLock = new CommandBinding(CommandClearLock, CommandClearLock_Executed, CanClearLock);
            this.CommandBindings.Add(BindingClearLock);
            ButtonClearLock.Command = CommandClearLock;
            ButtonClearLock.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonClearLock");

            #endregion
        }

        /// <summary>
        /// _lockedByMe records that this window placed the lock, so ReleaseWindow frees only its
        /// own lock. _windowIsLocked records that a lock was found and the form went read-only.
        /// </summary>
        private bool _lockedByMe;
        private bool _windowIsLocked;

        private SynchronizingLogDataAccessObject _syncLogDao;

        /// <summary>
        /// Clearing a lock needs a locked window, a loaded summary and the ADMINISTRATE right on
        /// ADMINISTRATION. Each time WPF re-queries this, the clear-lock area is shown or hidden to
        /// match.
        /// </summary>
        private void CanClearLock(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _windowIsLocked && _currentStorable != null && UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                                                                                                               _dataCollection.CurrentUser.CombinedRightsBitMask,
                                                                                                               "ADMINISTRATION",
                                                                                                               "ADMINISTRATE");
            GridClearLock.Visibility = e.CanExecute ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Reports whether LockWindow found an existing lock on the article.
        /// </summary>
        public bool IsLocked => _windowIsLocked;
        
        
        /// <summary>
        /// After the user confirms with OK, releases the article's lock through the DAO's static
        /// release method, using the data collection.
        /// </summary>
        private void CommandClearLock_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (PopupControls.OkCancelDialogue(this, DataCollection.CurrentInstance.Configuration,
                                                   _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageClearLock"),
                                                   _dataCollection.Configuration.TranslationCollection.GetTranslation("TitleClearLock")) == MessageBoxResult.OK)
                {
                    SynchronizingLogDataAccessObject.ReleaseObject(_dataCollection, CurrentStorable);
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Called when the window loads and after the first save. If the DAO reports a lock, the
        /// form turns read-only with the locked notice followed by the lock holder in parentheses,
        /// such as "&lt;notice&gt; (holder)". Otherwise this window takes the lock and remembers
        /// that it did.
        /// </summary>
        private void LockWindow()
        {
            // lock current storable
            if (_currentStorable != null)
            {
                string lockedBy = null;
                if (_syncLogDao.ObjectIsLocked(_currentStorable, ref lockedBy))
                {
                    this.EnableReadOnlyForm(true, $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked")} ({lockedBy})");
                    _windowIsLocked = true;
                }
                else
                {
                    _syncLogDao.LockObject(_currentStorable);
                    _lockedByMe = true;
                }
            }
        }

        /// <summary>
        /// Frees the lock on close, but only when this window took it; a lock held elsewhere is
        /// left alone.
        /// </summary>
        private void ReleaseWindow()
        {
            // release current storable
            if (_currentStorable != null && _lockedByMe)
            {
                _syncLogDao.ReleaseObject(_currentStorable);
            }
        }

        /// <summary>
        /// SourceInitialized is the first point where the window has its native handle, which
        /// hiding the minimize button needs.
        /// </summary>
        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            try
            {
                IxriNo.Visuals.Controller.Extensions.HideMinimizeButton(this);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Closes the splash screen opened in Initialize, brings the window to the front and tries
        /// to lock the article.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen(true);
                this.Activate();
                LockWindow();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// When the window closes without a successful save, reloads each warehouse storage place
        /// of the article from storage, discarding in-memory edits to them. Errors are only logged.
        /// </summary>
        private void ResetStorable()
        {
            try
            {
                if (!Saved)
                {
                    foreach (WarehouseStoragePlaceArticle storagePlace in CurrentStorable.WarehouseStoragePlaces)
                    {
                        // reload storable from db to eliminate editing mess
                        DataCollection.CurrentInstance.GenericStorableController.Load(storagePlace);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Cleanup runs in a fixed order: reload unsaved storage places, release this window's
        /// lock, then detach handlers. If the window has an owner, the owner's article grid is
        /// refreshed only after a save, and the owner is reactivated either way.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                ResetStorable();
                ReleaseWindow();
                CleanUpGarbage();

                if (this.Owner != null)
                {
                    if (this.Saved)
                    {
                        TabManager.Instance(this.Owner, null, this._dataCollection).RefreshDataGrid(TabManagerTabs.Article);
                    }

                    this.Owner.Activate();
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Asks whether to save only when the Save button is enabled, the user wants the question
        /// and nothing was saved yet. Yes saves and keeps the window open if saving fails, No
        /// closes without saving, and Cancel keeps the window open.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if (SaveButton.IsEnabled && 
                    DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && 
                    !(Saved))
                {
                    MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, 
                                                              _dataCollection.Configuration, 
                                                              _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), 
                                                              _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));

                    if (result == MessageBoxResult.Yes)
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

        public string InfoMessage { get; set; }

        /// <summary>
        /// Set after a successful save from the buttons or the closing question. Window_Closing,
        /// Window_Closed and ResetStorable read it.
        /// </summary>
        public bool Saved { get; set; }

        /// <summary>
        /// Applies the remembered height only when it is positive and within MinHeight and
        /// MaxHeight. For example, 0 or a value above MaxHeight leaves the height set in the XAML.
        /// Width is not restored.
        /// </summary>
        public void LoadWindowSize()
        {
            if (_dataCollection.Configuration.ArticleSellingFullMultiHandlerHeight > 0 &&
                _dataCollection.Configuration.ArticleSellingFullMultiHandlerHeight >= MinHeight &&
                _dataCollection.Configuration.ArticleSellingFullMultiHandlerHeight <= MaxHeight)
            {
                this.Height = _dataCollection.Configuration.ArticleSellingFullMultiHandlerHeight;
            }
        }

        /// <summary>
        /// Stores the current height in the configuration; Window_SizeChanged calls it on every
        /// size change.
        /// </summary>
        public void SaveWindowSize()
        {
            _dataCollection.Configuration.ArticleSellingFullMultiHandlerHeight = this.Height;
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                this.SaveWindowSize();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Lets the process and directory-document controls clean up, and detaches the variation
        /// handler attached in Initialize.
        /// </summary>
        private void CleanUpGarbage()
        {
            this.ProcessUserControl.CleanUpGarbage();
            DirectoryDocumentsUserControl.CleanUpGarbage();

            ArticleHandlerDefinitionUserControl.ArticleVariationComboBox.SelectionChanged -= ArticleVariationComboBox_SelectionChanged;
        }
        #endregion Window-based methods
        #endregion Methods
    }
}
