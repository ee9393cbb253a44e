/*
 * Creates or edits one rental article summary in a tabbed WPF window, where each tab is backed by
 * one or more user controls. A constructor fixes the edit mode (New or Edit) and the shared
 * _summary. Initialize then sets up translations, every tab's controls, rights-based tab
 * visibility, command bindings, the lock helper and the window height, and AugmentForm copies the
 * summary into the controls. Save reads the controls back into _summary tab by tab, stops at the
 * first step that fails, then stores the summary and writes a history entry. Leaving the General
 * tab of a new article saves it early, locks it and switches the window to Edit mode.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using CyraRex.Resources;
using CyraRex.Buttons;
using CyraRex.Controller;
using CyraRex.Models;

using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Translation;
using IxriNo.DataWarehouse.Controller.Synchronizing;

using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources.Generic;

using IxriNo.Visuals;

namespace CyraRex.Handler
{
    public partial class ArticleRentalFullMultiHandler : Window, INotificationWindow, IStorableHandlerUserControl<ArticleSummary>, IResizableWindow
    {
        /// <summary>
        /// Data context assigned in Initialize and used by nearly every method for translations,
        /// rights checks, settings, lookups and storage.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Article type taken from the constructor argument or from the edited summary; it is
        /// passed to the tab controls and to the default lookups in
        /// ArticleVariationComboBox_SelectionChanged.
        /// </summary>
        private ArticleType _type;

        /// <summary>
        /// Save closes the window after a successful save, while Apply saves and keeps it open;
        /// both are bound in HandleCommandBindings.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();

        /// <summary>
        /// Handed to the definition control in HandleCommandBindings, so that control can trigger
        /// CommandArticleGroupChanged_Executed on this window.
        /// </summary>
        public RoutedCommand CommandArticleGroupChanged = new RoutedCommand();

        /// <summary>
        /// The article being edited. The constructors set it, every Save* method writes into it in
        /// place, and Save stores it.
        /// </summary>
        private ArticleSummary _summary;
        /// <summary>
        /// New until the first successful save made by leaving the General tab, then Edit. In New
        /// mode, leaving a valid General tab triggers that save.
        /// </summary>
        private EditMode _editMode;

        /// <summary>
        /// Also passed to ex.Log in every catch block, so logged errors carry the edited article.
        /// </summary>
        public ArticleSummary CurrentStorable { get { return _summary; } }
        
        /// <summary>
        /// Created in InitializeWindowLock; LockWindow and ReleaseWindow use it to check, take and
        /// release the lock on _summary.
        /// </summary>
        private SynchronizingLogDataAccessObject _syncLogDao = null;
        /// <summary>
        /// Set only after LockWindow has taken the lock itself, so ReleaseWindow never releases a
        /// lock held by someone else.
        /// </summary>
        private bool _lockedByMe = false;
        /// <summary>
        /// Set when LockWindow finds the summary locked by someone else; CanClearLock requires it
        /// before offering the clear-lock button.
        /// </summary>
        private bool _windowIsLocked = false;
        public string InfoMessage { get; set; }
        /// <summary>
        /// Set after a successful Save or Apply. Window_Closing then skips its save question, and
        /// Window_Closed refreshes the article grid of the owner.
        /// </summary>
        public bool Saved { get; set; }

        /// <summary>
        /// Bound in InitializeWindowLock; it can execute only under the conditions checked in
        /// CanClearLock.
        /// </summary>
        public RoutedCommand CommandClearLock = new RoutedCommand();

        /// <summary>
        /// Constructor for a new article. _editMode is set before Initialize because
        /// InitializeTabGeneral passes it to the identification and prices controls.
        /// </summary>
        public ArticleRentalFullMultiHandler(DataCollection dataCollection, ArticleType type)
        {
            InitializeComponent();
            _editMode = EditMode.New;

            this.Initialize(dataCollection, type);

            // Apply starts disabled for a new article. Because CanApply mirrors
            // ApplyButton.IsEnabled, this also disables the Ctrl+S gesture; in the shown code only
            // EnableReadOnlyForm enables the button again.
            ControlTranslator.ResetAndDisableLanguage(ComboBoxLanguage);
            ApplyButton.IsEnabled = false;

            // Initialize never assigns _summary, so it is still null here and a fresh summary is
            // built with defaults.
            if (_summary == null)
            {
                _summary = new ArticleSummary();
                _summary.IsLoaded = true;
                _summary.ArticleType = _type;
                _summary.AssignBulkPrices(_dataCollection.BulkPrices);

				_summary.ManagementType = ArticleManagementType.MassArticle;
                _summary.IsScanRequired = dataCollection.IxriNoSettings.ArticleScanRequiredDefault;

                // Both defaults come from the type and the summary's current variation. When the
                // user picks another variation, ArticleVariationComboBox_SelectionChanged
                // recomputes them into the checkboxes.
                _summary.IsGeneralKickbackable = ArticleController.GetDefaultIsGeneralKickbackable(_summary.ArticleType, _summary.ArticleVariation);
                _summary.IgnoreForDelivery = ArticleController.GetDefaultIgnoreForDelivery(_summary.ArticleType, _summary.ArticleVariation);
                // An article that is ignored for delivery is also kept off the packlist.
                if (_summary.IgnoreForDelivery)
                {
                    _summary.ShowOnPacklist = false;
                }

                // Fills every tab from the new summary. In this mode it runs only when the null
                // check above holds.
                AugmentForm(_summary);
            }
        }

        /// <summary>
        /// Constructor for an existing article. _summary is assigned before Initialize, so
        /// InitializeTabDocuments passes the real summary to the document control; in the New
        /// constructor that control receives null.
        /// </summary>
        public ArticleRentalFullMultiHandler(DataCollection dataCollection, ArticleSummary summary)
        {
            InitializeComponent();
            _editMode = EditMode.Edit;
            _summary = summary;

            this.Initialize(dataCollection, summary.ArticleType);


            // The variation of an existing article cannot be changed in this window.
            this.ArticleHandlerDefinitionUserControl.ArticleVariationComboBox.IsEnabled = false;

            AugmentForm(summary);
        }

        /// <summary>
        /// Binds the Save, Cancel, Apply and article-group commands to their handlers and buttons,
        /// then adds the key gestures: Ctrl+S applies, Ctrl+Return saves and closes, and Escape
        /// cancels. It is called once, from Initialize.
        /// </summary>
        public void HandleCommandBindings()
        {
            // Save can execute whenever the form is not read-only, so Ctrl+Return stays available
            // even while Apply is disabled.
            CommandBinding CMBSave = new CommandBinding(CommandSave, new ExecutedRoutedEventHandler(this.SaveButton_Click), (s, e) => e.CanExecute = !this.IsReadOnly);
            this.CommandBindings.Add(CMBSave);
            this.SaveButton.Command = CommandSave;

            // Cancel has no CanExecute handler, so Escape and the Cancel button also work on a
            // read-only form.
            CommandBinding CMBCancel = new CommandBinding(CommandCancel, new ExecutedRoutedEventHandler(this.CancelButton_Click));
            this.CommandBindings.Add(CMBCancel);
            this.CancelButton.Command = CommandCancel;

            // Apply's availability follows ApplyButton.IsEnabled through CanApply.
            CommandBinding CMBApply = new CommandBinding(CommandApply, new ExecutedRoutedEventHandler(this.CommandApply_Executed), new CanExecuteRoutedEventHandler(CanApply));
            this.CommandBindings.Add(CMBApply);
            this.ApplyButton.Command = CommandApply;

            CommandBinding CMBArticleGroupChanged = new CommandBinding(CommandArticleGroupChanged, new ExecutedRoutedEventHandler(this.CommandArticleGroupChanged_Executed));
            this.CommandBindings.Add(CMBArticleGroupChanged);
            this.ArticleHandlerDefinitionUserControl.CommandArticleGroupChanged = CommandArticleGroupChanged;

            // Each gesture triggers its command, so it is subject to the same CanExecute check as
            // the matching button.
            IxriNo.Visuals.Controller.Auxiliaries.AddKeyGesture(this, System.Windows.Input.Key.S, System.Windows.Input.ModifierKeys.Control, CommandApply);
            IxriNo.Visuals.Controller.Auxiliaries.AddKeyGesture(this, System.Windows.Input.Key.Return, System.Windows.Input.ModifierKeys.Control, CommandSave);
            IxriNo.Visuals.Controller.Auxiliaries.AddKeyGesture(this, System.Windows.Input.Key.Escape, System.Windows.Input.ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Mirrors the button's enabled state, which only the constructor and EnableReadOnlyForm
        /// change.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.ApplyButton.IsEnabled;
        }

        /// <summary>
        /// Shared setup for both constructors. The splash screen shown here stays up until
        /// Window_Loaded stops it. _dataCollection and _type are assigned first because every tab
        /// initializer below reads them.
        /// </summary>
        private void Initialize(DataCollection dataCollection, ArticleType type)
        {
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.StateInfo);
            SplashScreenFactory.SetCurrentStateInfo(dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));

            _dataCollection = dataCollection;
            _type = type;

            Translate(dataCollection);

            InitializeTabGeneral();
            InitializeTabSellingStock();
            InitializeTabInfo();
            DetailsPopupUserControl.Initialize(this, _dataCollection, true);
            InitializeTabSpecialPrices();
            ClientOverridesUserControl.Initialize(_dataCollection, this);
            InitializeTabArticleReferences();
            InitializeTabArticleReferencedBy();
            ArticleAlternativesUserControl.Initialize(this, _dataCollection);

            // One SharePoint controller is created for the article and shared by the documents tab
            // and the directory documents tab.
            var sharepointController = SharepointController.InitializeSharepointControllerForArticle(_dataCollection);
            InitializeTabDocuments(sharepointController);
            InitializeTabDirectoryDocuments(sharepointController);
            InitializeTabImages();
            InitializeTabNotices();
            InitializeTabSuppliers();
            InitializeTabProcesses();
            InitializeTabSellingPriceInfo();
            ArticlePropertyValueUserControl.Initialize(_dataCollection, this);

            // Without the Reports READ right, the statistics tab is hidden.
            if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Reports, "READ"))
            {
                this.TabItemStatistic.Visibility = Visibility.Collapsed;
            }

            // The selling price info tab needs both READ_PURCHASING_PRICES and READ_SELLING_PRICES
            // on Article; missing either one hides it.
            if (!(UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Article, "READ_PURCHASING_PRICES") &&
                  UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Article, "READ_SELLING_PRICES")))
            {
                TabItemSellingPriceInfo.Visibility = Visibility.Collapsed;
            }

            HistoryUserControl.Initialize(this, _dataCollection);
            ArticleDeliveryStatusHelperTabUserControl.Initialize(this, _dataCollection, TabManager.GetInstantiatedTabManager());

            ArticleHandlerStatisticUserControl.Initialize(_dataCollection, this);

            // The article number is editable in this window and is shown on a white background.
            ArticleHandlerIdentificationUserControl.ArticleNumberTextBox.IsReadOnly = false;
            ArticleHandlerIdentificationUserControl.ArticleNumberTextBox.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));

            // The serial number label and text box are hidden in this window.
            ArticleHandlerIdentificationUserControl.LabelSerialNumber.Visibility = System.Windows.Visibility.Collapsed;
            ArticleHandlerIdentificationUserControl.TextBoxSerialNumber.Visibility = System.Windows.Visibility.Collapsed;

            ArticleHandlerPositionPresetUserControl.Initialize(this, _dataCollection, _type, false);
            ArticleSummaryEmploymentUserControl.Initialize(this, _dataCollection, TabManager.GetInstantiatedTabManager());

            WebShopUserControl.Initialize(this, _dataCollection);

            ArticleHandlerDataWarehouseExportUserControl.Initialize(this, _dataCollection);

            ControlTranslator.InitializeComboBoxLanguage(ComboBoxLanguage, ComboBoxLanguage_SelectionChanged);

            // The matching unsubscription is in CleanUpGarbage, which runs when the window closes.
            this.ArticleHandlerDefinitionUserControl.ArticleVariationComboBox.SelectionChanged += new SelectionChangedEventHandler(ArticleVariationComboBox_SelectionChanged);

            HandleCommandBindings();

            // Only creates the lock helper and the clear-lock command. The lock itself is taken
            // later by LockWindow, from Window_Loaded or UpdateAfterFirstSave.
            InitializeWindowLock();

            // Restores only the height, and only when the stored value passes the range check in
            // LoadWindowSize.
            LoadWindowSize();

            // Runs after every tab's visibility has been set here. AugmentFormSuppliers calls it
            // again after it changes the visibility of the supplier and stock tabs.
            EnableRestrictionChecks();
        }

        /// <summary>
        /// Registers tabs, labels and controls for restriction checks under
        /// OwnerType.ArticleSummary. Most keys equal the control names, but TabItemPieces uses
        /// "TabItemSellingPieces", and the position label and preset control share
        /// "PositionAdvancedSettings".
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
            RestrictionController.EnableRestrictionChecks(TabItemEmployment, OwnerType.ArticleSummary, "TabItemEmployment");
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
        /// Does nothing while no language is selected. Otherwise it sets the global UI language and
        /// refills only the General and Info tabs through the dispatcher; the other tabs keep their
        /// current content.
        /// </summary>
        private void ComboBoxLanguage_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (ComboBoxLanguage.SelectedItem != null)
            {
                TranslationController.CurrentUILanguage = (TranslationCollection)ComboBoxLanguage.SelectedItem;

                if (_summary != null)
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        AugmentFormGeneral(_summary);
                        AugmentFormInfo(_summary);
                    }), null);
                }
            }
        }

        /// <summary>
        /// Written only by EnableReadOnlyForm; the Save command's CanExecute reads it.
        /// </summary>
        public bool IsReadOnly { get; private set; }

        public object TabToOpen { get; set; }
        public object ObjectToSelect { get; set; }

        /// <summary>
        /// Switches the whole form between editable and read-only. The notice grid is shown only
        /// when read-only and a non-empty message is given, otherwise it collapses. The flag is
        /// passed to each sub-control, and some also get the message. Calling it with false enables
        /// Save and Apply, including for a new article whose Apply started disabled.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            this.IsReadOnly = isReadOnly;
            if (isReadOnly && !String.IsNullOrEmpty(readOnlyMessage))
            {
                this.LabelInfoNotice.Content = readOnlyMessage;
                GridInfoNotice.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                GridInfoNotice.Visibility = System.Windows.Visibility.Collapsed;
            }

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
            ArticleHandlerDangerousGoodsInformationUserControl.EnableReadOnlyForm(isReadOnly);
            DetailsPopupUserControl.EnableReadOnlyForm(isReadOnly);
            ArticleHandlerSellingPriceInfoUserControl.EnableReadOnlyForm(isReadOnly);
            ArticlePropertyValueUserControl.EnableReadOnlyForm(isReadOnly, readOnlyMessage);
            // The second-hand checkbox belongs to this window, so it is toggled here directly.
            this.CheckBoxIsSecondHand.IsEnabled = !isReadOnly;
            ArticleHandlerPositionPresetUserControl.EnableReadOnlyForm(isReadOnly);

            WebShopUserControl.EnableReadOnlyForm(isReadOnly);

            ArticleHandlerDataWarehouseExportUserControl.EnableReadOnlyForm(isReadOnly);

            this.ComboBoxLanguage.IsEnabled = !isReadOnly;

            // Window_Closing checks SaveButton.IsEnabled, so a read-only window closes without
            // asking whether to save.
            this.SaveButton.IsEnabled = !isReadOnly;
            this.ApplyButton.IsEnabled = !isReadOnly;
        }

        /// <summary>
        /// Sets the translated captions of the window, tabs, labels and buttons. Most keys equal
        /// the control names, but the supplier, statistics, web shop and property value tabs use
        /// different keys.
        /// </summary>
        private void Translate(DataCollection dataCollection)
        {
            ControlTranslator ct = ControlTranslator.Instance(dataCollection);

            ct.TranslateWindow(this, "ArticleEditor");
            ct.TranslateTabItem(TabItemGeneral, "TabItemGeneral");
            ct.TranslateTabItem(TabItemSellingStock, "TabItemSellingStock");
            ct.TranslateTabItem(TabItemSpecialPrices, "TabItemSpecialPrices");
            ct.TranslateTabItem(TabItemArticleReferences, "TabItemArticleReferences");
            ct.TranslateTabItem(TabItemArticleSummaryClientOverrides, "TabItemArticleSummaryClientOverrides");
            ct.TranslateTabItem(TabItemArticleReferencedBy, "TabItemArticleReferencedBy");
            ct.TranslateTabItem(TabItemArticleAlternatives, "TabItemArticleAlternatives");
            ct.TranslateTabItem(TabItemInfo, "TabItemInfo");
            ct.TranslateTabItem(TabItemDetails, "TabItemDetails");
            ct.TranslateTabItem(TabItemDocuments, "TabItemDocuments");
            ct.TranslateTabItem(TabItemDirectoryDocuments, "TabItemDirectoryDocuments");
            ct.TranslateTabItem(TabItemImages, "TabItemImages");
            ct.TranslateTabItem(TabItemSupplier, "Suppliers");
            ct.TranslateTabItem(TabItemHistory, "TabItemHistory");
            ct.TranslateTabItem(TabItemProcesses, "TabItemProcesses");
            // This header is replaced by AugmentFormPieces whenever the pieces tab is shown.
            ct.TranslateTabItem(TabItemPieces, "TabItemPieces");
            ct.TranslateTabItem(TabItemNotices, "TabItemNotices");
            ct.TranslateTabItem(TabItemEmployment, "TabItemEmployment");
            ct.TranslateTabItem(TabItemStatistic, "TabItemStatistics");
            ct.TranslateTabItem(TabItemArticleDeliveryStatusHelper, "TabItemArticleDeliveryStatusHelper");
            ct.TranslateTabItem(TabItemSellingPriceInfo, "TabItemSellingPriceInfo");
            ct.TranslateTabItem(TabItemWebShop, "WebShop");
            ct.TranslateTabItem(TabItemPropertyValues, "TabItemGenericProperties");

            ct.TranslateLabel(LabelIsSecondHand, "FormIsSecondHand");
            ct.TranslateLabel(LabelPositionAdvancedSettings, "LabelPositionAdvancedSettings");

            ct.TranslateButton(SaveButton, "ButtonSave");
            ct.TranslateButton(CancelButton, "ButtonCancel");
            ct.TranslateButton(ApplyButton, "ButtonApply");
        }

        /// <summary>
        /// Copies a summary into every tab. It is called by the constructors and again after the
        /// first save. The summary must not be null, because several calls below use its members
        /// directly. The archive check comes last, so the read-only switch applies after all
        /// controls are filled.
        /// </summary>
        public void AugmentForm(ArticleSummary summary)
        {
            this.Title = ArticleSummaryController.GetWindowTitle(summary);

            AugmentFormGeneral(summary);
            AugmentFormSellingStock(summary);
            AugmentFormInfo(summary);
            AugmentFormSpecialPrices(summary);
            DetailsPopupUserControl.AugmentForm(summary);
            AugmentFormDocuments(summary);
            AugmentFormDirectoryDocuments(summary);
            AugmentFormImages(summary);
            AugmentFormSuppliers(summary);
            AugmentFormPieces(summary, summary?.ArticleVariation);
            AugmentFormNotices(summary);
            AugmentFormProcesses(summary);
            // Passes the Rental type's numeric value rather than _type.
            ArticlePropertyValueUserControl.AugmentForm(summary, ArticleType.Rental.NumericValue, summary.ManagementType);

            ArticleHandlerStatisticUserControl.PrepareData(summary);

            AugmentFormSellingPriceInfo(summary);
            ArticleHandlerPositionPresetUserControl.AugmentForm(summary);
            // History is looked up by the summary's Hashcode.
            HistoryUserControl.DisplayHistory(summary.Hashcode, HistoryParticipatorType.Article);
            ArticleDeliveryStatusHelperTabUserControl.AugmentForm(ArticleDeliveryStatusHelper.LoadHelperForArticleSummary(_dataCollection.Configuration, _dataCollection.Client, summary));

            var articleSummary = summary;
            ClientOverridesUserControl.AugmentForm(articleSummary);
            AugmentFormArticleReferences(articleSummary);
            AugmentFormArticleReferencedBy(articleSummary);
            ArticleAlternativesUserControl.AugmentForm(articleSummary);

            WebShopUserControl.AugmentForm(summary);
            ArticleHandlerDataWarehouseExportUserControl.AugmentForm(summary);

            if (articleSummary != null)
            {
                // The employment view gets the unbroken count plus 10; for example, 25 unbroken
                // pieces give 35.
                ArticleSummaryEmploymentUserControl.DisplayData(_dataCollection, articleSummary, articleSummary.CountNotBroken + 10);
            }

            // An archived article opens read-only. With the reason "Sold", the message becomes the
            // archived notice, then the translated "FormReason" label, then "Sold". Without a
            // reason, only the notice is shown.
            if (summary.IsArchived)
            {
                string message = _dataCollection.GetTranslation("InfoNoticeArticleArchived");

                if (!String.IsNullOrEmpty(summary.ArchivedReason))
                {
                    message = $"{message} {_dataCollection.GetTranslation("FormReason")} {summary.ArchivedReason}";
                }

                EnableReadOnlyForm(true, message);
            }
        }

        /// <summary>
        /// Ignored when the selection is not an ArticleVariation.
        /// </summary>
        private void ArticleVariationComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selectedArticleVariation = this.ArticleHandlerDefinitionUserControl.ArticleVariationComboBox.SelectedItem as ArticleVariation;
            if (selectedArticleVariation != null)
            {
                // Containers show the Pieces tab and the container dimensions; every other
                // variation shows the stock tab instead.
                if (selectedArticleVariation == IxriNo.DataWarehouse.Models.Enum.ArticleVariation.Container)
                {
                    this.TabItemPieces.Visibility = Visibility.Visible;
                    this.TabItemSellingStock.Visibility = System.Windows.Visibility.Collapsed;
                    ArticleHandlerDimensionsUserControl.RefreshUIForContainer(true);
                }
                else
                {
                    this.TabItemPieces.Visibility = Visibility.Collapsed;
                    this.TabItemSellingStock.Visibility = Visibility.Visible;
                    ArticleHandlerDimensionsUserControl.RefreshUIForContainer(false);
                }

                // Overwrites the kickback and ignore-for-delivery checkboxes with the defaults for
                // the type and the new variation, discarding what the user had set.
                this.ArticleHandlerPricesUserControl.CheckBoxIsKickbackable.IsChecked = ArticleController.GetDefaultIsGeneralKickbackable(_type, selectedArticleVariation);
                this.ArticleHandlerPositionPresetUserControl.CheckBoxIgnoreForDelivery.IsChecked = ArticleController.GetDefaultIgnoreForDelivery(_type, selectedArticleVariation);
            }
        }

        /// <summary>
        /// Sets up the controls of the General tab. The definition control is told this window
        /// manages MassArticle entries.
        /// </summary>
        private void InitializeTabGeneral()
        {
            ArticleHandlerDefinitionUserControl.Initialize(this, _dataCollection, _type, null, true, ArticleManagementType.MassArticle);
            ArticleHandlerIdentificationUserControl.Initialize(this, _dataCollection, _type, _editMode);
            ArticleHandlerDimensionsUserControl.Initialize(this, _dataCollection, _type, true);
            ArticleHandlerAdditionalInformationUserControl.Initialize(this, _dataCollection, _type, true);
            ArticleHandlerPricesUserControl.Initialize(this, _dataCollection, _type, _editMode, true);
            ArticleHandlerDangerousGoodsInformationUserControl.Initialize(this, _dataCollection, _type, true);
        }

        /// <summary>
        /// Also called on a language change, so it only refills controls and does not alter the
        /// summary.
        /// </summary>
        private void AugmentFormGeneral(ArticleSummary summary)
        {
            ArticleHandlerDefaultImageUserControl.AugmentForm(summary);
            ArticleHandlerDefinitionUserControl.AugmentForm(summary);
            ArticleHandlerIdentificationUserControl.AugmentForm(summary);
            ArticleHandlerDimensionsUserControl.AugmentForm(summary);
            ArticleHandlerAdditionalInformationUserControl.AugmentForm(summary);
            ArticleHandlerPricesUserControl.AugmentForm(summary);
            ArticleHandlerDangerousGoodsInformationUserControl.AugmentForm(summary);

            CheckBoxIsSecondHand.IsChecked = summary.IsSecondHand;
        }

        /// <summary>
        /// Starts the builder from the incoming message, so errors add to any existing text. Each
        /// check runs without short-circuiting, so all error texts are collected in one pass. The
        /// dangerous goods check takes no builder and can fail without adding text.
        /// </summary>
        private bool TabGeneralIsValid(ref string errorMessage)
        {
            StringBuilder sb = new StringBuilder(errorMessage);

            bool isValid = true;

            if (!ArticleHandlerDefinitionUserControl.IsValid(sb))
            {
                isValid = false;
            }
            if (!ArticleHandlerIdentificationUserControl.IsValid(sb))
            {
                isValid = false;
            }
            if (!ArticleHandlerPricesUserControl.IsValid(sb))
            {
                isValid = false;
            }
            if (!ArticleHandlerDangerousGoodsInformationUserControl.IsValid())
            {
                isValid = false;
            }

            errorMessage = sb.ToString();
            return isValid;
        }

        /// <summary>
        /// Validates the General tab first. On failure it selects that tab, shows the collected
        /// errors and returns false, and Save then stops before any later tab is written.
        /// </summary>
        private bool SaveGeneral(ArticleSummary summary)
        {
            string errorMessage = string.Empty;

            bool isValid = this.TabGeneralIsValid(ref errorMessage);
            if (isValid)
            {
                ArticleHandlerDefinitionUserControl.Save(summary, true);
                ArticleHandlerIdentificationUserControl.Save(summary);
                ArticleHandlerDimensionsUserControl.Save(summary);
                ArticleHandlerAdditionalInformationUserControl.Save(summary);
                ArticleHandlerPricesUserControl.Save(summary);
                ArticleHandlerDangerousGoodsInformationUserControl.Save(summary);
                // The position preset values are saved together with the General tab.
                ArticleHandlerPositionPresetUserControl.Save(summary);

                // Written to _summary rather than to the parameter; Save passes _summary, so both
                // refer to the same object.
                _summary.IsSecondHand = CheckBoxIsSecondHand.IsChecked.Value;

                return isValid;
            }
            else
            {
                this.TabControl.SelectedItem = this.TabItemGeneral;
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
                return isValid;
            }
        }

        /// <summary>
        /// SelectionChanged also bubbles up from nested selectors such as combo boxes inside the
        /// tabs, so only events raised by a TabControl with a TabItem as the removed item are
        /// handled. Leaving an invalid General tab shows the errors and switches back. In New mode,
        /// leaving a valid General tab saves the article.
        /// </summary>
        private void TabControl_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (e.OriginalSource != null && e.OriginalSource.GetType() == typeof(System.Windows.Controls.TabControl))
                {
                    if (e.RemovedItems != null && e.RemovedItems.Count > 0 && e.RemovedItems[0].GetType() == typeof(System.Windows.Controls.TabItem))
                    {
                        // The first removed item is the tab that was just left.
                        var tabItemRemoved = (System.Windows.Controls.TabItem)e.RemovedItems[0];

                        string errorMessage = string.Empty;

                        if (tabItemRemoved == this.TabItemGeneral && !this.TabGeneralIsValid(ref errorMessage))
                        {
                            PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
                            // Selecting General again raises this handler once more with the other
                            // tab as the removed item, so neither General branch runs again.
                            this.TabControl.SelectedItem = this.TabItemGeneral;
                            return;
                        }
                        else if (tabItemRemoved == this.TabItemGeneral && this.TabGeneralIsValid(ref errorMessage) && _editMode == EditMode.New)
                        {
                            // Must run after a successful Save, because LockWindow needs the
                            // stored summary. Edit mode then keeps this branch from saving again
                            // on later tab switches.
                            if (this.Save())
                            {
                                this.UpdateAfterFirstSave();
                                this.AugmentForm(_summary);
                            }
                        }
                    }

                    // Marks the event handled so the tab switch does not bubble further up.
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Locks the newly stored summary before switching to Edit mode, and tells the
        /// identification control about the new mode so it can adapt.
        /// </summary>
        private void UpdateAfterFirstSave()
        {
            LockWindow();
            _editMode = EditMode.Edit;
            ArticleHandlerIdentificationUserControl.UpdateEditMode(_editMode);
        }

        private void InitializeTabInfo()
        {
            ArticleHandlerInfoUserControl.Initialize(this, _dataCollection, _type, true);
        }

        private void AugmentFormInfo(ArticleSummary summary)
        {
            ArticleHandlerInfoUserControl.AugmentForm(summary);
        }

        /// <summary>
        /// Contains no checks, so it returns true and leaves the message unchanged; SaveInfo
        /// therefore always saves.
        /// </summary>
        private bool TabInfoIsValid(ref string errorMessage)
        {
            StringBuilder sb = new StringBuilder(errorMessage);

            bool isValid = true;

            errorMessage = sb.ToString();
            return isValid;
        }

        private bool SaveInfo(ArticleSummary summary)
        {
            string errorMessage = string.Empty;

            bool isValid = this.TabInfoIsValid(ref errorMessage);
            if (isValid)
            {
                ArticleHandlerInfoUserControl.Save(summary);
                return isValid;
            }
            else
            {
                this.TabControl.SelectedItem = this.TabItemInfo;
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
                return isValid;
            }
        }

        private void InitializeTabSellingStock()
        {
            // The selling stock control is initialized with the RENTAL type looked up by name, not
            // with _type.
            ArticleHandlerSellingStockUserControl.Initialize(this, _dataCollection, ArticleType.GetType("RENTAL", false));
        }

        private void AugmentFormSellingStock(ArticleSummary summary)
        {
            ArticleHandlerSellingStockUserControl.AugmentForm(summary);
        }

        /// <summary>
        /// Always returns true, so this step never stops Save.
        /// </summary>
        private bool SaveSellingStock(ArticleSummary summary)
        {
            ArticleHandlerSellingStockUserControl.Save(summary);
            return true;
        }

        /// <summary>
        /// In New mode _summary is still null when this runs. The document control is also
        /// subscribed to changes of the definition control's material grouping.
        /// </summary>
        private void InitializeTabDocuments(SharepointController sharepointController)
        {
            DocumentUserControl.Initialize(_dataCollection, this, OwnerType.ArticleSummary, _summary, sharepointController);
            this.ArticleHandlerDefinitionUserControl.MaterialGroupingCombobox.SelectionChanged += DocumentUserControl.MaterialGroupingCombobox_SelectionChanged;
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
        /// On success the control saves first, then its current and removed document lists are
        /// assigned to the summary. On failure the documents tab is selected and the errors are
        /// shown.
        /// </summary>
        private bool SaveDocuments(ArticleSummary summary)
        {
            string errorMessage = string.Empty;

            bool isValid = this.TabDocumentsIsValid(ref errorMessage);
            if (isValid)
            {
                DocumentUserControl.Save();
                summary.Documents = DocumentUserControl.Documents;
                summary.RemovedDocuments = DocumentUserControl.RemovedDocuments;
                return isValid;
            }
            else
            {
                this.TabControl.SelectedItem = this.TabItemDocuments;
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
                return isValid;
            }
        }

        private void InitializeTabDirectoryDocuments(SharepointController sharepointController)
        {
            // Whether directory documents can be edited depends on the ARTICLE EDIT right.
            DirectoryDocumentsUserControl.Initialize(_dataCollection, this, UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "EDIT"));
            DirectoryDocumentsUserControl.SharepointController = sharepointController;
        }

        private void AugmentFormDirectoryDocuments(ArticleSummary summary)
        {
            // The path is set before the refresh so the control lists the contents of the
            // article's own folder.
            DirectoryDocumentsUserControl.SelectedPath = summary.DirectoryDocumentPath;
            DirectoryDocumentsUserControl.RefreshPathContent(summary.Documents, summary.DirectoryDocumentPath);
            DirectoryDocumentsUserControl.Storable = summary;
        }

        /// <summary>
        /// Runs after SaveDocuments, which has already replaced summary.Documents with the document
        /// control's list. This method appends directory documents whose Hashcode is not yet
        /// present, so if both lists hold hashcode 7, only one entry remains. Removed documents are
        /// merged the same way. It then recomputes the directory path and moves the stored file
        /// paths along with it, and always returns true.
        /// </summary>
        private bool SaveDirectoryDocuments(ArticleSummary summary)
        {
            var sharepointPath = string.Empty;
            // sharepointPath is passed by reference and may be set by this call; the block below
            // overwrites it when a SharePoint controller is present.
            var rootForStorable = DirectoryDocumentController.GetRootFolderForStorable(_dataCollection, summary, ref sharepointPath);

            // Go trough all documents which need to be added.
            foreach (var doc in DirectoryDocumentsUserControl.Documents)
            {
                // Check if document already exist.
                if(summary.Documents.Count(d => d.Hashcode == doc.Hashcode) == 0)
                {
                    summary.Documents.Add(doc);
                }
            }

            // Go trough all documents which need to be removed.
            foreach (var doc in DirectoryDocumentsUserControl.RemovedDocuments)
            {
                // Check if document already exist.
                if (summary.RemovedDocuments.Count(d => d.Hashcode == doc.Hashcode) == 0)
                {
                    summary.RemovedDocuments.Add(doc);
                }
            }

            if (DirectoryDocumentsUserControl.SharepointController != null)
            {
                // Joins the article SharePoint site, the required-documents path and the article's
                // optimized name-and-number string, in that order.
                sharepointPath = SharepointController.CombinePaths(
                    SharepointController.CombinePaths(
                        _dataCollection.IxriNoSettings.SharepointArticleSharepointSite,
                        _dataCollection.IxriNoSettings.SharepointArticleRequiredDocumentsPath),
                    summary.NameAndNumberPathOptimized);
            }

            var oldPath = summary.DirectoryDocumentPath;
            // The current path is passed as the last argument, so the controller can take it into
            // account.
            summary.DirectoryDocumentPath = DirectoryDocumentController.GetDirectoryDocumentPath(_dataCollection, sharepointPath, rootForStorable, DirectoryDocumentsUserControl.SelectedPath, DirectoryDocumentsUserControl.SharepointController, summary.DirectoryDocumentPath);

            // File paths are rewritten only when an earlier path existed and the new one differs.
            if (!string.IsNullOrEmpty(oldPath) && oldPath != summary.DirectoryDocumentPath)
            {
                foreach (var document in summary.Documents)
                {
                    if (document.DocumentType == DocumentType.SharepointDocument || document.DocumentType == DocumentType.DirectoryDocument)
                    {
                        // Replace changes every occurrence of the old path. With old "A/001" and
                        // new "A/002", "A/001/spec.pdf" becomes "A/002/spec.pdf"; HasChanged marks
                        // the document so it is stored again.
                        document.FilePath = document.FilePath.Replace(oldPath, summary.DirectoryDocumentPath);
                        document.HasChanged = true;
                    }
                }
            }

            // Keeps the control pointing at the path that was actually stored.
            DirectoryDocumentsUserControl.SelectedPath = summary.DirectoryDocumentPath;

            return true;
        }

        private void InitializeTabNotices()
        {
            NoticeUserControl.Initialize(_dataCollection, this, OwnerType.ArticleSummary);
        }

        private void AugmentFormNotices(ArticleSummary summary)
        {
            NoticeUserControl.Notices = summary.Notices;
        }

        private bool SaveNotices(ArticleSummary summary)
        {
            // Notices are copied back unvalidated, so this step always succeeds.
            summary.Notices = NoticeUserControl.Notices;
            return true;
        }

        private void InitializeTabImages()
        {
            ImageUserControl.Initialize(_dataCollection, this, OwnerType.ArticleSummary);
            // When the default image changes in the images tab, the preview on the General tab is
            // refreshed.
            ImageUserControl.DefaultImageChangedEvent += new ImagesUserControl.DefaultImageChangedHandler(ImageUserControl_DefaultImageChangedEvent);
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

        private bool SaveImages(ArticleSummary summary)
        {
            // Both the kept and the removed images are passed on, so the storage layer sees the
            // deletions too.
            summary.Images = ImageUserControl.Images;
            summary.RemovedImages = ImageUserControl.RemovedImages;
            return true;
        }

        private void InitializeTabSpecialPrices()
        {
            SpecialPricesUserControl.Initialize(_dataCollection, this);
        }

        private void AugmentFormSpecialPrices(ArticleSummary summary)
        {
            // Special prices are read from the data collection for this summary rather than from
            // the summary itself; Save does not write them back.
            SpecialPricesUserControl.PredefinedSummary = summary;
            SpecialPricesUserControl.SpecialPrices = _dataCollection.GetSpecialPricesForArticleSummary(summary);
        }

        private void InitializeTabArticleReferences()
        {
            ArticleReferenceUserControl.Initialize(this, _dataCollection);
        }

        private void AugmentFormArticleReferences(ArticleSummary summary)
        {
            // The grid is redrawn after the source is set so it shows references of the current
            // article.
            ArticleReferenceUserControl.SourceArticleSummary = summary;
            ArticleReferenceUserControl.ReRenderDataGrid();
        }

        private void InitializeTabArticleReferencedBy()
        {
            ArticleReferencedByUserControl.Initialize(this, _dataCollection);
        }

        private void AugmentFormArticleReferencedBy(ArticleSummary summary)
        {
            ArticleReferencedByUserControl.TargetArticleSummary = summary;
            ArticleReferencedByUserControl.ReRenderDataGrid();
        }

        private void InitializeTabSuppliers()
        {
            ArticleHandlerSuppliersUserControl.Initialize(this, _dataCollection, _type, true);
            // The supplier tab needs both READ_PURCHASING_PRICES on ARTICLE and READ on
            // SUPPLIERARTICLE; missing either one hides it.
            if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ_PURCHASING_PRICES") ||
                !UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "SUPPLIERARTICLE", "READ"))
            {
                this.TabItemSupplier.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Containers hide both the supplier and the selling stock tab. Otherwise the selling stock
        /// tab is shown, and the supplier tab is shown and filled only with both rights. The rights
        /// are checked again because this method can make the tab visible after
        /// InitializeTabSuppliers collapsed it.
        /// </summary>
        private void AugmentFormSuppliers(ArticleSummary summary)
        {
            if (summary.ArticleVariation == ArticleVariation.Container)
            {
                TabItemSupplier.Visibility = System.Windows.Visibility.Collapsed;
                TabItemSellingStock.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                if (UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ_PURCHASING_PRICES") &&
                    UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "SUPPLIERARTICLE", "READ"))
                {
                TabItemSupplier.Visibility = System.Windows.Visibility.Visible;
                ArticleHandlerSuppliersUserControl.AugmentForm(summary);
            }
                TabItemSellingStock.Visibility = System.Windows.Visibility.Visible;
            }

            EnableRestrictionChecks();
        }

        private bool SaveSupplies(ArticleSummary summary)
        {
            ArticleHandlerSuppliersUserControl.Save(summary);
            return true;
        }

        /// <summary>
        /// The tab is shown for containers and for articles with components. Its header reads
        /// "TabItemPieces" for containers and "TabItemComponents" otherwise. The pieces control is
        /// initialized and filled again on every call that shows the tab, including after a save
        /// that changed HasComponents.
        /// </summary>
        private void AugmentFormPieces(ArticleSummary article, ArticleVariation variation)
        {
            if (variation == ArticleVariation.Container || (article != null && article.HasComponents))
            {
                this.TabItemPieces.Visibility = Visibility.Visible;

                if (variation == ArticleVariation.Container)
                {
                    this.TabItemPieces.Header = _dataCollection.GetTranslation("TabItemPieces");
                }
                else
                {
                    this.TabItemPieces.Header = _dataCollection.GetTranslation("TabItemComponents");
                }
            }
            else
            {
                this.TabItemPieces.Visibility = Visibility.Collapsed;
            }

            if (article != null && this.TabItemPieces.Visibility == Visibility.Visible)
            {
                ArticleHandlerPiecesUserControl.Initialize(this, _dataCollection, _type, true);
                ArticleHandlerPiecesUserControl.AugmentForm(article);
            }
        }

        private bool SavePieces(ArticleSummary summary)
        {
            ArticleHandlerPiecesUserControl.Save(summary);
            return true;
        }

        private void InitializeTabProcesses()
        {
            // Processes opened from this tab go to the process tab of the shared tab manager.
            this.ProcessUserControl.Initialize(this, _dataCollection, TabManager.GetInstantiatedTabManager(), TabManagerTabs.Process.StringValue);
        }

        private void AugmentFormProcesses(ArticleSummary summary)
        {
            ProcessUserControl.DisplayProcessesForArticleSummary(_dataCollection, summary);
        }

        private void InitializeTabSellingPriceInfo()
        {
            ArticleHandlerSellingPriceInfoUserControl.Initialize(this, _dataCollection);
        }

        private void AugmentFormSellingPriceInfo(ArticleSummary summary)
        {
            ArticleHandlerSellingPriceInfoUserControl.AugmentForm(summary);
        }

        private bool SaveSellingPriceInfo(ArticleSummary summary)
        {
            ArticleHandlerSellingPriceInfoUserControl.Save(summary);
            return true;
        }

        /// <summary>
        /// Uses &amp;&amp; short-circuiting, so it stops at the first invalid control and does not
        /// check the ones after it.
        /// </summary>
        public bool Validate()
        {
            return ArticleHandlerAdditionalInformationUserControl.IsValid() &&
                   ArticleHandlerDimensionsUserControl.IsValid() &&
                   ArticleHandlerInfoUserControl.IsValid() &&
                   ArticleHandlerSuppliersUserControl.IsValid();
        }

        /// <summary>
        /// Reads the tabs in a fixed order and returns false at the first failing step. In that
        /// case the values already copied stay on _summary, but nothing is stored. Storing errors
        /// are logged and also return false, and the splash screen is closed in every case by the
        /// finally block.
        /// </summary>
        public bool Save()
        {
            if (_summary == null)
            {
                _summary = new ArticleSummary();
                _summary.IsLoaded = true;
                _summary.ArticleType = _type;
                _summary.ManagementType = ArticleManagementType.MassArticle;
            }

            // HasComponents is recorded before the tabs are saved, so the pieces tab can be
            // refreshed if the save changes it.
            bool wasContainer = _summary.HasComponents;

            if (!SaveGeneral(_summary))
            {
                return false;
            }
            // For containers the management type is decided by the blueprint checkbox: checked
            // gives NoManagement, unchecked gives Instance. Other variations keep their management
            // type, which is MassArticle for a new article.
            if (_summary.ArticleVariation == ArticleVariation.Container)
            {
                if (ArticleHandlerDimensionsUserControl.CheckBoxIsBlueprintContainer.IsChecked == true)
                {
                    _summary.ManagementType = ArticleManagementType.NoManagement;
                }
                else
                {
                    _summary.ManagementType = ArticleManagementType.Instance;
                }
            }
            if (!SaveSellingStock(_summary))
            {
                return false;
            }
            if (!SaveInfo(_summary))
            {
                return false;
            }
            DetailsPopupUserControl.Save(_summary);
            WebShopUserControl.Save(_summary);
            if (!SaveDocuments(_summary))
            {
                return false;
            }
            if (!SaveDirectoryDocuments(_summary))
            {
                return false;
            }
            if (!SaveImages(_summary))
            {
                return false;
            }
            if (!SaveSupplies(_summary))
            {
                return false;
            }
            if (!SavePieces(_summary))
            {
                return false;
            }
            if (!SaveNotices(_summary))
            {
                return false;
            }
            if (!SaveSellingPriceInfo(_summary))
            {
                return false;
            }
            ArticlePropertyValueUserControl.Save(_summary);
            if (!ArticleHandlerDataWarehouseExportUserControl.Save(_summary))
            {
                return false;
            }
            // A summary that is not yet stored is added to the data collection with its creator
            // set; a stored one is marked changed. isNew selects the kind of history entry written
            // later.
            bool isNew = true;
            if (_summary.IsStored == false)
            {
                _summary.IsStored = false;
                _summary.HasChanged = false;
                _summary.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                // AddUnique registers the new summary in the data collection before
                // StoringProcessor stores it.
                _dataCollection.AddUnique(_summary);
            }
            else
            {
                _summary.IsStored = true;
                _summary.HasChanged = true;
                isNew = false;
            }

            _summary.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

            try
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.StateInfo);
                SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageSave"));
                // Stores the summary; an exception here jumps to the catch block and makes Save
                // return false.
                StoringProcessor.HandleStorable(_summary);

                if (isNew)
                {
                    HistoryHandlerController.CreateHistoryCreated(_dataCollection, HistoryParticipatorType.Article, _summary);
                }
                else
                {
                    HistoryHandlerController.CreateHistoryEdited(_dataCollection, HistoryParticipatorType.Article, _summary);
                }

                // Refreshes the pieces tab only when HasComponents changed through this save.
                if (wasContainer != _summary?.HasComponents)
                {
                    AugmentFormPieces(_summary, _summary.ArticleVariation);
                }

                return true;
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
                return false;
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Closes only after a successful save. Saved is set before Close so Window_Closing does
        /// not ask again.
        /// </summary>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.Save())
                {
                    this.Saved = true;
                    this.Close();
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
                // Undoes the changes on the summary before closing. Close still passes through
                // Window_Closing, which can still ask whether to save because Saved stays false.
                _summary.ResetChanges();
                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Same as Save but keeps the window open; Saved is set so the owner grid is refreshed when
        /// the window later closes.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.Save())
                {
                    this.Saved = true;
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Reads the selected material grouping item's DataContext as the article group key and
        /// loads that group. The user is asked separately whether to copy the group's maximum
        /// discount and its four income accounts, and only when these differ from the current
        /// values. The transfer flag is copied without asking, but only when that option is
        /// configured.
        /// </summary>
        private void CommandArticleGroupChanged_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                var item = ArticleHandlerDefinitionUserControl.MaterialGroupingCombobox.SelectedItem as System.Windows.Controls.ComboBoxItem;
                if (item != null)
                {
                    string itemDataContext = item.DataContext?.ToString();
                    if (!string.IsNullOrWhiteSpace(itemDataContext))
                    {
                        ArticleGroup group = _dataCollection.GetArticleGroup(itemDataContext);
                        if (group != null)
                        {
                            // The text is parsed as a decimal and compared with the group value,
                            // so "10" and "10.00000" count as equal.
                            if (ArticleHandlerPricesUserControl.TextBoxMaximumDiscount.Text.ToDecimal() != group.MaximumDiscount)
                            {
                                if (PopupControls.YesNoDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArticleGroupChangedUpdateMaximumDiscountQuestion"), _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArticleGroupChangedUpdateMaximumDiscountQuestionHeadline")) == MessageBoxResult.Yes)
                                {
                                    // N5 uses the current culture with five decimals and group
                                    // separators; in an English culture 1234.5 becomes
                                    // "1,234.50000".
                                    ArticleHandlerPricesUserControl.TextBoxMaximumDiscount.Text = group.MaximumDiscount.ToString("N5");
                                }
                            }

                            // A difference in any one of the four accounts leads to an offer to
                            // replace all four together.
                            if (ArticleHandlerPricesUserControl.AccountSelector.NationalAccount != group.NationalIncomeAccount
                                || ArticleHandlerPricesUserControl.AccountSelector.InternationalAccount != group.InternationalIncomeAccount
                                || ArticleHandlerPricesUserControl.AccountSelector.EconomicUnionAccount != group.EconomicUnionIncomeAccount
                                || ArticleHandlerPricesUserControl.AccountSelector.FiscalUnityAccount != group.FiscalUnityIncomeAccount)
                            {
                                if (PopupControls.YesNoDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArticleGroupChangedUpdateAccountsQuestion"), _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArticleGroupChangedUpdateAccountsQuestionHeadline")) == MessageBoxResult.Yes)
                                {
                                    ArticleHandlerPricesUserControl.AccountSelector.AugmentForm(group.NationalIncomeAccount, group.InternationalIncomeAccount, group.EconomicUnionIncomeAccount, group.FiscalUnityIncomeAccount);
                                }
                            }

                            if (_dataCollection.BelvidorOthersConfigured)
                            {
                                ArticleHandlerDefinitionUserControl.CheckBoxTransferToBelvidorOthers.IsChecked = group.TransferToBelvidorOthers;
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
        /// Initializes the window lock and the command to clear a lock
        /// </summary>
        private void InitializeWindowLock()
        {
            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);

            CommandBinding CMBClearLock = new CommandBinding(CommandClearLock, new ExecutedRoutedEventHandler(this.CommandClearLock_Executed), new CanExecuteRoutedEventHandler(CanClearLock));
            this.CommandBindings.Add(CMBClearLock);
            this.ButtonClearLock.Command = CommandClearLock;
            this.ButtonClearLock.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonClearLock");
        }

        /// <summary>
        /// Check if the execute button should be enabled
        /// </summary>
        private void CanClearLock(object sender, CanExecuteRoutedEventArgs e)
        {
            // The clear-lock button is offered only when another holder's lock was found, a
            // summary exists and the user has the ADMINISTRATION ADMINISTRATE right. Each time WPF
            // requeries this check, it also shows or hides the clear-lock grid.
            e.CanExecute = this._windowIsLocked && this._summary != null && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ADMINISTRATION", "ADMINISTRATE");
            GridClearLock.Visibility = e.CanExecute ? Visibility.Visible : Visibility.Collapsed;
        }

        private void CommandClearLock_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // After the user confirms, the other holder's lock on the summary is released.
                // This window's read-only state and _windowIsLocked are left as they are.
                if (PopupControls.OkCancelDialogue(this, DataCollection.CurrentInstance.Configuration, this._dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageClearLock"), this._dataCollection.Configuration.TranslationCollection.GetTranslation("TitleClearLock")) == MessageBoxResult.OK)
                {
                    SynchronizingLogDataAccessObject.ReleaseObject(_dataCollection, this._summary);
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Locks the item, or shows the form read-only if it is already locked
        /// </summary>
        private void LockWindow()
        {
            // Does nothing without a summary. If the summary is locked by someone else, the form
            // turns read-only, with the lock details in parentheses after the notice. Otherwise
            // the lock is taken and remembered in _lockedByMe.
            if (this._summary != null)
            {
                string lockMessage = null;
                if (_syncLogDao.ObjectIsLocked(this._summary, ref lockMessage))
                {
                    this.EnableReadOnlyForm(true, $"{this._dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked")} ({lockMessage})");
                    this._windowIsLocked = true;
                }
                else
                {
                    _syncLogDao.LockObject(this._summary);
                    this._lockedByMe = true;
                }
            }
        }

        /// <summary>
        /// Releases only a lock that this window took.
        /// </summary>
        private void ReleaseWindow()
        {
            if (this._summary != null && this._lockedByMe)
            {
                _syncLogDao.ReleaseObject(this._summary);
            }
        }

        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            try
            {
                // The minimize button is removed once the native window exists, which is why this
                // runs on SourceInitialized.
                this.HideMinimizeButton();
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        /// <summary>
        /// Stops the splash screen shown by Initialize, brings the window to the front and takes
        /// the lock once it has loaded.
        /// </summary>
        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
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
        /// Releases this window's lock and detaches the variation handler. If the window has an
        /// owner, it reactivates it and, after a save, refreshes its article grid.
        /// </summary>
        private void Window_Closed(object sender, System.EventArgs e)
        {
            try
            {
                ReleaseWindow();
                CleanUpGarbage();
                if (this.Owner != null)
                {
                    if (this.Saved)
                        TabManager.Instance(this.Owner, null, _dataCollection).RefreshDataGrid(TabManagerTabs.Article);
                    this.Owner.Activate();
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Asks only when Save is enabled, the user's ShowSaveQuestionOnClosing setting is on and
        /// nothing has been saved yet. Yes saves and cancels the close if the save fails, No closes
        /// without saving, and Cancel keeps the window open.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (this.SaveButton.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !this.Saved)
                {
                    var result = PopupControls.YesNoCancelDialogue(this, this._dataCollection.Configuration, this._dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), this._dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                    if (result == MessageBoxResult.Yes)
                    {
                        if (this.Save())
                        {
                            this.Saved = true;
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

        /// <summary>
        /// Applies the stored height only when it is positive and lies between MinHeight and
        /// MaxHeight. With MinHeight 400 and WPF's default MaxHeight of infinity, 650 is applied,
        /// while 0 or 300 keep the height from the XAML.
        /// </summary>
        public void LoadWindowSize()
        {
            if (_dataCollection.Configuration.ArticleRentalFullMultiHandlerHeight > 0 &&
                _dataCollection.Configuration.ArticleRentalFullMultiHandlerHeight >= this.MinHeight &&
                _dataCollection.Configuration.ArticleRentalFullMultiHandlerHeight <= this.MaxHeight)
            {
                this.Height = this._dataCollection.Configuration.ArticleRentalFullMultiHandlerHeight;
            }
        }

        public void SaveWindowSize()
        {
            // Runs on every size change, so the configuration always holds the latest height.
            _dataCollection.Configuration.ArticleRentalFullMultiHandlerHeight = this.Height;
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

        private void CleanUpGarbage()
        {
            ProcessUserControl.CleanUpGarbage();
            this.DirectoryDocumentsUserControl.CleanUpGarbage();
            // Removing the handler through a new delegate works because delegates with the same
            // target and method compare equal.
            this.ArticleHandlerDefinitionUserControl.ArticleVariationComboBox.SelectionChanged -= new SelectionChangedEventHandler(ArticleVariationComboBox_SelectionChanged);
        }
    }
}
