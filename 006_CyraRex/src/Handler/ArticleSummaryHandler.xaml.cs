/*
 * Drives a WPF window that creates or edits one article summary. Each constructor calls
 * Initialize, which sets up every tab's user control, the commands, the window lock and the saved
 * height, then calls AugmentForm, which fills all tabs from the summary held in _summary. Save
 * copies each tab's values back into that same object in a fixed order, stops at the first step
 * that fails, and then persists the object. When loaded, the window locks the record, or turns
 * read-only if the record is already locked, and on close it releases only its own lock. Leaving
 * the General tab of a new article saves it once and switches the window to Edit mode.
 */
using IxriNo.Visuals.Resources;
using IxriNo.Visuals.Resources.Generic;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Buttons;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Translation;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Linq;
using CyraRex.Models;
using System.ComponentModel;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaction logic for ArticleSummaryHandler.xaml
    /// </summary>
    public partial class ArticleSummaryHandler : Window, INotificationWindow, IStorableHandlerUserControl<ArticleSummary>, IResizableWindow
    {
        #region Members

        /// <summary>
        /// Datacollection
        /// </summary>
        private DataCollection _dataCollection;

        /// <summary>
        /// Type
        /// </summary>
        private ArticleType _type;

        /// <summary>
        /// EditMode
        /// </summary>
        private EditMode _editMode;

        #endregion Members

        #region Properties 

        /// <summary>
        /// The ArticleSummary
        /// </summary>
        private ArticleSummary _summary;

        /// <summary>
        /// Gets _summary
        /// </summary>
        public ArticleSummary CurrentStorable
        {
            // Null while Initialize runs in the new-article constructor, because there _summary is
            // first set by AugmentForm; the edit constructor sets it before Initialize.
            // LockWindow, ReleaseWindow and CanClearLock check it for null before use.
            get
            {
                return _summary;
            }
        }

        /// <summary>
        /// Current Message
        /// </summary>
        private string _infoMessage;

        /// <summary>
        /// Gets or sets _infoMessage
        /// </summary>
        public string InfoMessage
        {
            get
            {
                return _infoMessage;
            }

            set
            {
                _infoMessage = value;
            }
        }

        /// <summary>
        /// Form Augmented
        /// </summary>
        private bool _isAugmented;

        /// <summary>
        /// Wurde gespeichert?
        /// </summary>
        public bool Saved { get; set; }

        /// <summary>
        /// Synchronizing Log DAO
        /// </summary>
        private SynchronizingLogDataAccessObject _syncLogDao;

        /// <summary>
        /// Falls True, wurde das Fenster von diesem User gesperrt
        /// </summary>
        private bool _lockedByMe;

        /// <summary>
        /// Falls True, ist das Fenster von einem anderen User gesperrt
        /// </summary>
        private bool _windowIsLocked;

        #endregion Properties

        /// <summary>
        /// Command for keyBinding to save datawindow
        /// </summary>
        /// <returns></returns>
        public RoutedCommand CommandSave = new RoutedCommand();

        /// <summary>
        /// Command for keyBinding to cancel datawindow
        /// </summary>
        /// <returns></returns>
        public RoutedCommand CommandCancel = new RoutedCommand();

        /// <summary>
        /// Command for keyBinding to apply datawindow
        /// </summary>
        /// <returns></returns>
        public RoutedCommand CommandApply = new RoutedCommand();

        /// <summary>
        /// Command for a changed article group
        /// </summary>
        public RoutedCommand CommandArticleGroupChanged = new RoutedCommand();

        /// <summary>
        /// Command, um die Sperre aufzuheben
        /// </summary>
        public RoutedCommand CommandClearLock = new RoutedCommand();

        #region Initial

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dataCollection">DataCollection</param>
        /// <param name="articleType">Article Type</param>
        /// <param name="articleVariation">Article Variation</param>
        public ArticleSummaryHandler(DataCollection dataCollection, ArticleType articleType, ArticleVariation articleVariation)
        {
            InitializeComponent();
            // Only the new-article constructor resets and disables the language combo box, and it
            // does so before Initialize, which later connects that combo box through
            // InitializeComboBoxLanguage.
            ControlTranslator.ResetAndDisableLanguage(ComboBoxLanguage);
            Initialize(dataCollection, EditMode.New, articleType, articleVariation);
            // The fresh summary carries only the chosen type and variation; AugmentForm stores it
            // in _summary and builds every tab from it, so Save later works on this object.
            ArticleSummary newSummary = new ArticleSummary() { ArticleType = articleType, ArticleVariation = articleVariation };
            AugmentForm(newSummary);
        }

        /// <summary>
        /// Constructor that accepts an instantiated ArticleSummary object instead of just an id
        /// </summary>
        /// <param name="dataCollection">DataCollection</param>
        /// <param name="summary">Selected ArticleSummary</param>
        public ArticleSummaryHandler(DataCollection dataCollection, ArticleSummary summary)
        {
            InitializeComponent();
            // _summary is assigned before Initialize, so the controls that Initialize hands
            // CurrentStorable, such as the availability filter, already receive the edited
            // summary.
            _summary = summary;
            // Edit mode from the start means the save-on-leave branch in
            // TabControl_SelectionChanged never runs for this window, and the variation handler
            // may show the stock tab at once.
            Initialize(dataCollection, EditMode.Edit, summary.ArticleType, summary.ArticleVariation);
            AugmentForm(summary);
        }

        /// <summary>
        /// Creates all UWC Commands and binds the Commands to the Window and the Toolbar
        /// </summary>
        public void HandleCommandBindings()
        {
            // Save command
            CommandBinding bindCmdSave = new CommandBinding(CommandSave, SaveButton_Click, (s, e) => e.CanExecute = SaveButton.IsEnabled);
            // The CanExecute lambda mirrors SaveButton.IsEnabled. When EnableReadOnlyForm disables
            // the button, the Ctrl+Return gesture bound below is blocked too, because WPF asks
            // CanExecute before a routed command bound to a key gesture runs.
            CommandBindings.Add(bindCmdSave);
            SaveButton.Command = CommandSave;

            // Cancel command
            CommandBinding bindCmdCancel = new CommandBinding(CommandCancel, CancelButton_Click);
            // Cancel has no CanExecute handler, so the button and the Escape gesture stay usable
            // in read-only mode as well.
            CancelButton.Command = CommandCancel;
            CommandBindings.Add(bindCmdCancel);

            // Apply command
            CommandBinding bindCmdApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            // Apply follows the same pattern as Save: CanApply reads ApplyButton.IsEnabled, so the
            // Ctrl+S gesture works only while the button is enabled.
            CommandBindings.Add(bindCmdApply);
            ApplyButton.Command = CommandApply;

            // Article group changed
            CommandBinding bindCmdArticleGroupChanged = new CommandBinding(CommandArticleGroupChanged, CommandArticleGroupChanged_Executed);
            CommandBindings.Add(bindCmdArticleGroupChanged);
            // The definition control receives the command object and raises it when the article
            // group changes; the binding just above routes that to
            // CommandArticleGroupChanged_Executed on this window.
            ArticleHandlerDefinitionUserControl.CommandArticleGroupChanged = CommandArticleGroupChanged;

            // CommandKeyBinding
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            // With the Ctrl+S gesture above, which applies and keeps the window open, Ctrl+Return
            // saves and closes and Escape cancels. Each gesture runs the same command as its
            // button.
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Kann der Apply Button ausgeführt werden?
        /// </summary>
        /// <param name="sender">Der Sender</param>
        /// <param name="e">Die EventArgs</param>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            // EnableReadOnlyForm disables ApplyButton in read-only mode, and this handler passes
            // that state on to the Apply command.
            e.CanExecute = ApplyButton.IsEnabled;
        }

        /// <summary>
        /// Initialize the Window
        /// </summary>
        /// <param name="dataCollection">DataCollection Object</param>
        /// <param name="editMode">EditMode</param>
        /// <param name="type">ArticleType</param>
        /// <param name="variation">ArticleVariation</param>
        private void Initialize(DataCollection dataCollection, EditMode editMode, ArticleType type, ArticleVariation variation)
        {
            // Initialize opens this splash screen but does not stop it. Window_Loaded stops it
            // with force once the window has loaded.
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Progress, infoMessage: null);
            SplashScreenFactory.SetCurrentStateInfo(dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));
            // These fields are set before any InitializeTab helper runs, because those helpers
            // pass _dataCollection, _type and _editMode on to the tab controls.
            _dataCollection = dataCollection;
            _type = type;
            _editMode = editMode;
            // Translation runs before the tabs are filled, so later steps can overwrite headers it
            // set. AugmentFormPieces, for example, replaces the pieces tab header.
            Translate(dataCollection);
            InitializeTabGeneral();
            InitializeTabInfo();
            // saveDetails is true here, so the details control is set up to keep its data; Save
            // later calls DetailsPopupUserControl.Save without a validity check.
            DetailsPopupUserControl.Initialize(this, _dataCollection, saveDetails: true);
            InitializeTabSpecialPrices();
            ClientOverridesUserControl.Initialize(_dataCollection, this);
            InitializeTabArticleReferences();
            InitializeTabArticleReferencedBy();
            ArticleAlternativesUserControl.Initialize(this, _dataCollection);
            InitializeTabSuppliers();
            InitializeTabStock();
            InitializeTabDeviceChecks();
            // One controller instance is created per window and shared by the documents tab and
            // the directory documents tab below.
            SharepointController sharepointController = SharepointController.InitializeSharepointControllerForArticle(dataCollection: _dataCollection);
            InitializeTabDocuments(sharepointController);
            InitializeTabDirectoryDocuments(sharepointController);
            InitializeTabImages();
            InitializeTabProcesses();
            ArticleSummaryEmploymentUserControl.Initialize(this, _dataCollection, tabManager: TabManager.GetInstantiatedTabManager(), revisionBaseName: "", revision: 0);
            ArticleHandlerStatisticUserControl.Initialize(_dataCollection, this);
            ArticlePropertyValueUserControl.Initialize(_dataCollection, this);
            ArticleHandlerPositionPresetUserControl.Initialize(this, _dataCollection, _type, false);
            ExaminationDatesUserControl.Initialize(_dataCollection, this);
            WebShopUserControl.Initialize(this, _dataCollection);
            SummaryAvailabilitiesUserControl.Initialize(_dataCollection, this, ArticleChooseManager.Instance, TabManager.GetInstantiatedTabManager());
            // In the new-article constructor CurrentStorable is still null at this point.
            // AugmentForm repeats both availability calls once _summary is set, so both
            // constructors end with the filter on the shown summary.
            SummaryAvailabilitiesUserControl.SetArticleSummaryFilter(CurrentStorable);
            SummaryAvailabilitiesUserControl.PrepareAvailabilityOverviewForArticleHandler();
            // Without READ on the reports right, the statistics tab is collapsed. This happens
            // before EnableRestrictionChecks, which runs at the end of this method.
            if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Reports, "READ"))
            {
                TabItemStatistic.Visibility = Visibility.Collapsed;
            }

            ArticleHandlerDataWarehouseExportUserControl.Initialize(this, _dataCollection);

            // The language combo box is connected only after all tabs exist, because its handler
            // refills the General and Info tabs.
            ControlTranslator.InitializeComboBoxLanguage(ComboBoxLanguage, ComboBoxLanguage_SelectionChanged);
            HandleCommandBindings();
            // Creates the synchronizing log access object used by LockWindow and ReleaseWindow;
            // the lock itself is taken later, in Window_Loaded.
            InitializeWindowLock();
            // Reads the stored height back; Window_SizeChanged writes it on every resize.
            LoadWindowSize();
            // Runs last, after every tab control is initialized, because its two border checks
            // read label visibility that those controls have already set.
            EnableRestrictionChecks();
        }

        /// <summary>
        /// Aktiviert die Prüfung der Einschränkungsgruuppen
        /// </summary>
        private void EnableRestrictionChecks()
        {
            // Each call ties one tab or control to OwnerType.ArticleSummary under a string key.
            // The label and the position preset control at the end of the list use the same key,
            // "PositionAdvancedSettings".
            RestrictionController.EnableRestrictionChecks(TabItemArticleReferences, OwnerType.ArticleSummary, "TabItemArticleReferences");
            RestrictionController.EnableRestrictionChecks(TabItemArticleReferencedBy, OwnerType.ArticleSummary, "TabItemArticleReferencedBy");
            RestrictionController.EnableRestrictionChecks(TabItemArticleAlternatives, OwnerType.ArticleSummary, "TabItemArticleAlternatives");
            RestrictionController.EnableRestrictionChecks(TabItemDetails, OwnerType.ArticleSummary, "TabItemDetails");
            RestrictionController.EnableRestrictionChecks(TabItemDeviceCheck, OwnerType.ArticleSummary, "TabItemDeviceCheck");
            RestrictionController.EnableRestrictionChecks(TabItemDirectoryDocuments, OwnerType.ArticleSummary, "TabItemDirectoryDocuments");
            RestrictionController.EnableRestrictionChecks(TabItemDocuments, OwnerType.ArticleSummary, "TabItemDocuments");
            RestrictionController.EnableRestrictionChecks(TabItemEmployment, OwnerType.ArticleSummary, "TabItemEmployment");
            RestrictionController.EnableRestrictionChecks(TabItemGeneral, OwnerType.ArticleSummary, "TabItemGeneral");
            RestrictionController.EnableRestrictionChecks(TabItemImages, OwnerType.ArticleSummary, "TabItemImages");
            RestrictionController.EnableRestrictionChecks(TabItemInfo, OwnerType.ArticleSummary, "TabItemInfo");
            RestrictionController.EnableRestrictionChecks(TabItemProcesses, OwnerType.ArticleSummary, "TabItemProcesses");
            RestrictionController.EnableRestrictionChecks(TabItemPropertyValues, OwnerType.ArticleSummary, "TabItemPropertyValues");
            RestrictionController.EnableRestrictionChecks(TabItemExaminationDates, OwnerType.ArticleSummary, "TabItemExaminationDates");
            RestrictionController.EnableRestrictionChecks(TabItemSpecialPrices, OwnerType.ArticleSummary, "TabItemSpecialPrices");
            RestrictionController.EnableRestrictionChecks(TabItemArticleSummaryClientOverrides, OwnerType.ArticleSummary, "TabItemArticleSummaryClientOverrides");
            RestrictionController.EnableRestrictionChecks(TabItemStatistic, OwnerType.ArticleSummary, "TabItemStatistic");
            RestrictionController.EnableRestrictionChecks(TabItemStock, OwnerType.ArticleSummary, "TabItemStock");
            RestrictionController.EnableRestrictionChecks(TabItemSupplier, OwnerType.ArticleSummary, "TabItemSupplier");
            RestrictionController.EnableRestrictionChecks(TabItemWebShop, OwnerType.ArticleSummary, "TabItemWebShop");
            RestrictionController.EnableRestrictionChecks(TabItemAvailabilities, OwnerType.ArticleSummary, "TabItemAvailabilities");
            RestrictionController.EnableRestrictionChecks(LabelPositionAdvancedSettings, OwnerType.ArticleSummary, "PositionAdvancedSettings");
            RestrictionController.EnableRestrictionChecks(ArticleHandlerPositionPresetUserControl, OwnerType.ArticleSummary, "PositionAdvancedSettings");

            // The border is collapsed only when all four name labels of this user control are
            // collapsed. If any one of them is visible, the border keeps its current visibility.
            if (ArticleHandlerRealizzerUserControl.LabelEasyRaumName.Visibility == Visibility.Collapsed
                && ArticleHandlerRealizzerUserControl.LabelPythaName.Visibility == Visibility.Collapsed
                && ArticleHandlerRealizzerUserControl.LabelRealizzerName.Visibility == Visibility.Collapsed
                && ArticleHandlerRealizzerUserControl.LabelSktechUpName.Visibility == Visibility.Collapsed)
            {
                BorderRealizzer.Visibility = Visibility.Collapsed;
            }

            // The same rule applies to the dangerous goods border: it hides only when the
            // description, points and number labels are all collapsed.
            if (ArticleHandlerDangerousGoodsInformationUserControl.LabelADRDescription.Visibility == Visibility.Collapsed
                && ArticleHandlerDangerousGoodsInformationUserControl.LabelADRPoints.Visibility == Visibility.Collapsed
                && ArticleHandlerDangerousGoodsInformationUserControl.LabelUNNumber.Visibility == Visibility.Collapsed)
            {
                BorderDangerousGoodsInformation.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// ComboBoxLanguage_SelectionChanged
        /// </summary>
        /// <param name="sender">Der Sender</param>
        /// <param name="e">Die EventArgs</param>
        private void ComboBoxLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A null selection changes nothing, neither the UI language nor the tabs.
            if (ComboBoxLanguage.SelectedItem != null)
            {
                // CurrentUILanguage is set on the TranslationController type, so it is a shared
                // setting rather than one owned by this window. Only the General and Info tabs are
                // refilled below; the other tabs keep their current text.
                TranslationController.CurrentUILanguage = (TranslationCollection)ComboBoxLanguage.SelectedItem;

                if (_summary != null)
                {
                    // Dispatcher.Invoke runs the refill synchronously on the window's thread. The
                    // refill is skipped while _summary is still null, for example during
                    // Initialize of a new article.
                    Dispatcher.Invoke(
                        new System.Action(() =>
                        {
                            AugmentFormGeneral(_summary);
                            AugmentFormInfo(_summary);
                        }),
                        null);
                }
            }
        }

        #endregion Initial

        #region Components

        /// <summary>
        /// Only EnableReadOnlyForm assigns this. ArticleHandlerStockUserControl_StockChanged reads
        /// it to decide whether to re-enable the blueprint checkbox, and Window_Closing reads it to
        /// decide whether to ask about saving.
        /// </summary>
        public bool IsReadOnly { get; private set; }

        public object TabToOpen { get; set; }
        public object ObjectToSelect { get; set; }

        /// <summary>
        /// Stellt das Window im Read-Only Modus dar
        /// </summary>
        /// <param name="isReadOnly">Im Read-Only Modus darstellen</param>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;
            // The notice grid is shown only in read-only mode with a non-empty message. A call
            // with isReadOnly true but no message, as made in the transfer branch of AugmentForm,
            // collapses the grid.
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
            ArticleHandlerRealizzerUserControl.EnableReadOnlyForm(isReadOnly);
            ArticleHandlerIdentificationUserControl.EnableReadOnlyForm(isReadOnly);
            ArticleHandlerDefinitionUserControl.EnableReadOnlyForm(isReadOnly);
            ArticleHandlerDimensionsUserControl.EnableReadOnlyForm(isReadOnly);
            ArticleHandlerInfoUserControl.EnableReadOnlyForm(isReadOnly);
            ArticleHandlerPricesUserControl.EnableReadOnlyForm(isReadOnly);
            // The stock control is always passed enableEditButton: true, whatever the value of isReadOnly.
            ArticleHandlerStockUserControl.EnableReadOnlyForm(isReadOnly, enableEditButton: true, readOnlyMessage);
            SpecialPricesUserControl.EnableReadOnlyForm(isReadOnly);
            ClientOverridesUserControl.EnableReadOnlyForm(isReadOnly);
            ArticleReferenceUserControl.EnableReadOnlyForm(isReadOnly);
            ArticleReferencedByUserControl.EnableReadOnlyForm(isReadOnly);
            ArticleAlternativesUserControl.EnableReadOnlyForm(isReadOnly);
            DeviceCheckUserControl.EnableReadOnlyForm(isReadOnly);
            ArticleHandlerSuppliersUserControl.EnableReadOnlyForm(isReadOnly, readOnlyMessage);
            ArticlePropertyValueUserControl.EnableReadOnlyForm(isReadOnly, readOnlyMessage);
            DetailsPopupUserControl.EnableReadOnlyForm(isReadOnly);
            ExaminationDatesUserControl.EnableReadOnlyForm(isReadOnly);
            WebShopUserControl.EnableReadOnlyForm(isReadOnly);
            ArticleHandlerPositionPresetUserControl.EnableReadOnlyForm(isReadOnly);
            ArticleHandlerDangerousGoodsInformationUserControl.EnableReadOnlyForm(isReadOnly);
            ArticleHandlerDataWarehouseExportUserControl.EnableReadOnlyForm(isReadOnly);

            // Disabling Save and Apply here also disables their commands and gestures, because
            // CanApply and the save binding's CanExecute read these IsEnabled values.
            ComboBoxLanguage.IsEnabled = !isReadOnly;
            SaveButton.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
        }

        /// <summary>
        /// Translate the dataContexts
        /// </summary>
        /// <param name="dataCollection">The datacollection</param>
        private void Translate(DataCollection dataCollection)
        {
            // The translation keys below do not always match the control names: TabItemSupplier
            // uses "Suppliers" and TabItemStatistic uses "TabItemStatistics". Renaming a tab in
            // XAML therefore does not change its key.
            ControlTranslator controlTranslator = IxriNo.Visuals.Controller.ControlTranslator.Instance(dataCollection);
            controlTranslator.TranslateWindow(this, "ArticleEditor");
            controlTranslator.TranslateTabItem(TabItemGeneral, "TabItemGeneral");
            controlTranslator.TranslateTabItem(TabItemInfo, "TabItemInfo");
            controlTranslator.TranslateTabItem(TabItemDetails, "TabItemDetails");
            controlTranslator.TranslateTabItem(TabItemSpecialPrices, "TabItemSpecialPrices");
            controlTranslator.TranslateTabItem(TabItemArticleSummaryClientOverrides, "TabItemArticleSummaryClientOverrides");
            controlTranslator.TranslateTabItem(TabItemArticleReferences, "TabItemArticleReferences");
            // AugmentFormPieces replaces this header with either the "TabItemPieces" or the
            // "TabItemComponents" translation whenever that tab is shown.
            controlTranslator.TranslateTabItem(TabItemPieces, "TabItemPieces");
            controlTranslator.TranslateTabItem(TabItemArticleReferencedBy, "TabItemArticleReferencedBy");
            controlTranslator.TranslateTabItem(TabItemArticleAlternatives, "TabItemArticleAlternatives");
            controlTranslator.TranslateTabItem(TabItemSupplier, "Suppliers");
            controlTranslator.TranslateTabItem(TabItemStock, "TabItemStock");
            controlTranslator.TranslateTabItem(TabItemDeviceCheck, "TabItemDeviceCheck");
            controlTranslator.TranslateTabItem(TabItemDirectoryDocuments, "TabItemDirectoryDocuments");
            controlTranslator.TranslateTabItem(TabItemDocuments, "TabItemDocuments");
            controlTranslator.TranslateTabItem(TabItemImages, "TabItemImages");
            controlTranslator.TranslateTabItem(TabItemProcesses, "TabItemProcesses");
            controlTranslator.TranslateTabItem(TabItemEmployment, "TabItemEmployment");
            controlTranslator.TranslateTabItem(TabItemStatistic, "TabItemStatistics");
            controlTranslator.TranslateTabItem(TabItemPropertyValues, "TabItemGenericProperties");
            controlTranslator.TranslateTabItem(TabItemExaminationDates, "ExaminationDateGroups");
            controlTranslator.TranslateTabItem(TabItemWebShop, "WebShop");
            controlTranslator.TranslateTabItem(TabItemAvailabilities, "TabItemAvailabilityOverview");
            // The notice label gets a default text here; EnableReadOnlyForm overwrites it when it
            // is given a message.
            LabelInfoNotice.Content = controlTranslator.TranslateCode("InfoNoticeArticleSummary");
            controlTranslator.TranslateLabel(LabelPositionAdvancedSettings, "LabelPositionAdvancedSettings");

            // buttons
            controlTranslator.TranslateButton(SaveButton, "ButtonSave");
            controlTranslator.TranslateButton(CancelButton, "ButtonCancel");
            controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }

        #endregion Components

        #region Methoden 

        #region Augment Form

        /// <summary>
        /// Augment the Form with instantiated ArticleSummary
        /// </summary>
        /// <param name="summary">ArticleSummary</param>
        public void AugmentForm(ArticleSummary summary)
        {
            // The title is derived from the summary, so Apply, which runs AugmentForm again, also
            // refreshes the title after the first save.
            Title = ArticleSummaryController.GetWindowTitle(summary);
            // _isAugmented is false while the tabs are filled, so a Checked event on the
            // use-container-dimensions checkbox raised during filling does not open the
            // confirmation dialog in CommandCheckBoxUseContainerDimensionsChecked_Executed. It is
            // set back to true at the end of this method.
            _isAugmented = false;
            _summary = summary;
            AugmentFormGeneral(summary);
            AugmentFormInfo(summary);
            DetailsPopupUserControl.AugmentForm(summary);
            AugmentFormSpecialPrices(summary);
            ClientOverridesUserControl.AugmentForm(summary);
            AugmentFormArticleReferences(summary);
            AugmentFormArticleReferencedBy(summary);
            ArticleAlternativesUserControl.AugmentForm(summary);
            AugmentFormSuppliers(summary);
            AugmentFormStock(summary);
            AugmentFormDeviceChecks(summary);
            AugmentFormDocuments(summary.Documents);
            AugmentFormDirectoryDocuments(summary);
            AugmentFormImages(summary.Images);
            AugmentFormProcesses(summary);
            ArticleSummaryEmploymentUserControl.DisplayData(_dataCollection, summary, summary.CountNotBroken + 10);
            ArticleHandlerStatisticUserControl.PrepareData(summary);
            // Repeats the two availability calls from Initialize, now that CurrentStorable refers
            // to this summary.
            SummaryAvailabilitiesUserControl.SetArticleSummaryFilter(CurrentStorable);
            SummaryAvailabilitiesUserControl.PrepareAvailabilityOverviewForArticleHandler();
            ArticleHandlerPositionPresetUserControl.AugmentForm(summary);
            ArticlePropertyValueUserControl.AugmentForm(summary, ArticleType.Rental.NumericValue, summary.ManagementType);
            ExaminationDatesUserControl.AugmentForm(OwnerType.ArticleSummary, summary.Hashcode);
            WebShopUserControl.AugmentForm(summary);
            ArticleHandlerDataWarehouseExportUserControl.AugmentForm(summary);

            // Pieces and Container
            AugmentFormPieces(summary, summary.ArticleVariation);

            // Wenn der Artikel mehrere Stücke enthält, ist nachträgliche Änderung nicht mehr zulässig.
            if (summary.ArticleInstances.Count > 1)
            {
                // Example: two instances disable the checkbox. With zero or one instance this
                // method leaves it unchanged, while ArticleHandlerStockUserControl_StockChanged
                // applies the same limit of more than one whenever the stock list changes.
                ArticleHandlerDimensionsUserControl.CheckBoxIsBlueprintContainer.IsEnabled = false;
            }

            if (summary.IsArchived)
            {
                string infoMessage = _dataCollection.GetTranslation("InfoNoticeArticleArchived");
                if (!string.IsNullOrEmpty(summary.ArchivedReason))
                {
                    // Example: an archived summary with reason text R shows the archived notice,
                    // then the translated reason label, then R, separated by single spaces.
                    // Without a reason, only the notice text is shown.
                    infoMessage = $"{infoMessage} {_dataCollection.GetTranslation("FormReason")} {summary.ArchivedReason}";
                }

                // Archived summaries therefore open read-only, with this text in the info notice.
                EnableReadOnlyForm(isReadOnly: true, infoMessage);
            }

            if (!string.IsNullOrEmpty(summary.TransferFromBelvidorOthersConnectionHashcode))
            {
                // A summary with a transfer-source connection hashcode opens read-only, but the
                // price box and SaveButton are then re-enabled. The price is the field left
                // editable, Save is the way to store it, and Apply stays disabled.
                EnableReadOnlyForm(true);
                ArticleHandlerPricesUserControl.PriceTextBox.IsEnabled = true;
                ArticleHandlerPricesUserControl.PriceTextBox.IsReadOnly = false;
                SaveButton.IsEnabled = true;
            }

            // From here on, checking the use-container-dimensions box asks the user before the
            // pieces control is updated.
            _isAugmented = true;
        }

        #region General

        /// <summary>
        /// Initialisiert das Tab "General"
        /// </summary>
        private void InitializeTabGeneral()
        {
            // The definition control receives _type, and below it gets this window's variation
            // handler. CleanUpGarbage removes that handler and the checkbox handlers when the
            // window closes.
            ArticleHandlerDefinitionUserControl.Initialize(owner: this, dataCollection: _dataCollection, type: _type);

            // Article variation
            ArticleHandlerDefinitionUserControl.OnArticleVariationChanged += new EventHandler<ArticleVariation>(ArticleHandlerDefinitionUserControl_OnArticleVariationChanged);

            ArticleHandlerIdentificationUserControl.Initialize(owner: this, dataCollection: _dataCollection, type: _type, editMode: _editMode);
            ArticleHandlerDimensionsUserControl.Initialize(owner: this, dataCollection: _dataCollection, type: _type, isEnabled: true);
            // Checked and Unchecked both go to one handler, which reads the checkbox state itself.
            // The use-container-dimensions box reacts only to Checked, so unchecking it triggers
            // nothing here.
            ArticleHandlerDimensionsUserControl.CheckBoxIsBlueprintContainer.Checked += new RoutedEventHandler(CommandCheckBoxIsBluePrintContainerChanged_Executed);
            ArticleHandlerDimensionsUserControl.CheckBoxIsBlueprintContainer.Unchecked += new RoutedEventHandler(CommandCheckBoxIsBluePrintContainerChanged_Executed);
            ArticleHandlerDimensionsUserControl.CheckBoxUseContainerDimensions.Checked += new RoutedEventHandler(CommandCheckBoxUseContainerDimensionsChecked_Executed);
            ArticleHandlerAdditionalInformationUserControl.Initialize(owner: this, dataCollection: _dataCollection, type: _type, isEnabled: true);
            ArticleHandlerRealizzerUserControl.Initialize(owner: this, dataCollection: _dataCollection, type: _type);
            // default(EditMode) is passed here instead of _editMode, so the prices control is
            // initialized with EditMode's default value in both constructors.
            ArticleHandlerPricesUserControl.Initialize(owner: this, dataCollection: _dataCollection, type: _type, editMode: default(EditMode), isEnabled: true);
            ArticleHandlerDangerousGoodsInformationUserControl.Initialize(owner: this, dataCollection: _dataCollection, type: _type, isEnabled: true);
        }

        /// <summary>
        /// Hilfsevent für die Artikelvariabtion
        /// </summary>
        /// <param name="sender">Der Sender</param>
        /// <param name="articleVariation">Die Artikelvariation</param>
        private void ArticleHandlerDefinitionUserControl_OnArticleVariationChanged(object sender, ArticleVariation articleVariation)
        {
            try
            {
                // For Container, the pieces tab is filled and shown. The stock tab is shown only
                // for an existing article whose blueprint checkbox is not checked: editing with
                // the box unchecked shows stock, while a new article hides it.
                if(articleVariation == ArticleVariation.Container)
                {
                    AugmentFormPieces(article: this._summary, variation: articleVariation);
                    TabItemPieces.Visibility = Visibility.Visible;

                    // IsChecked is a nullable bool, so != true treats both unchecked and
                    // indeterminate as not a blueprint.
                    if (_editMode != EditMode.New && ArticleHandlerDimensionsUserControl.CheckBoxIsBlueprintContainer.IsChecked != true)
                    {
                        TabItemStock.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        TabItemStock.Visibility = Visibility.Collapsed;
                    }

                    ArticleHandlerDimensionsUserControl.RefreshUIForContainer(true);
                }
                else
                {
                    TabItemPieces.Visibility = Visibility.Collapsed;
                    // For other variations the pieces tab is hidden and stock is shown for
                    // existing articles. In New mode the stock tab keeps whatever visibility it
                    // had.
                    if (_editMode != EditMode.New)
                    {
                        TabItemStock.Visibility = Visibility.Visible;
                    }

                    ArticleHandlerDimensionsUserControl.RefreshUIForContainer(false);
                }

                // The device check tab is shown only for the Regular variation and collapsed for
                // every other variation.
                if (articleVariation == ArticleVariation.Regular)
                {
                    TabItemDeviceCheck.Visibility = Visibility.Visible;
                }
                else
                {
                    TabItemDeviceCheck.Visibility= Visibility.Collapsed;
                }

                // The defaults come from the combo box's selected item, not from the event
                // argument. They overwrite the kickbackable and ignore-for-delivery checkboxes on
                // every variation change, including any value the user entered.
                ArticleVariation selectedVariation = ArticleHandlerDefinitionUserControl.ArticleVariationComboBox.SelectedItem as ArticleVariation;
                if (selectedVariation != null)
                {
                    ArticleHandlerPricesUserControl.CheckBoxIsKickbackable.IsChecked = ArticleController.GetDefaultIsGeneralKickbackable(_type, selectedVariation);
                    ArticleHandlerPositionPresetUserControl.CheckBoxIgnoreForDelivery.IsChecked = ArticleController.GetDefaultIgnoreForDelivery(_type, selectedVariation);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, so they do not reach the definition
                // control that raised the event; steps completed before the failure stay applied.
                ex.Log();
            }
        }

        /// <summary>
        /// Befüllt das Tab "General" mit den Daten des Artikels
        /// </summary>
        /// <param name="summary">Der Artikel</param>
        private void AugmentFormGeneral(ArticleSummary summary)
        {
            ArticleHandlerDefinitionUserControl.AugmentForm(summary);
            ArticleHandlerIdentificationUserControl.AugmentForm(summary);
            ArticleHandlerDimensionsUserControl.AugmentForm(summary);
            ArticleHandlerAdditionalInformationUserControl.AugmentForm(summary);
            ArticleHandlerRealizzerUserControl.AugmentForm(summary);
            ArticleHandlerPricesUserControl.AugmentForm(summary);
            ArticleHandlerDangerousGoodsInformationUserControl.AugmentForm(summary);
        }

        /// <summary>
        /// Prüft die Eingabefelder im Tab "General" auf Gültigkeit
        /// </summary>
        /// <param name="errorMessage">Empfängt die Fehlermeldung</param>
        /// <returns>true, falls die Eingabefelder im Tab "General" gültig sind, andernfalls false</returns>
        private bool TabGeneralIsValid(ref string errorMessage)
        {
            // The builder starts with the incoming message, and both validators run even if the
            // first one fails. If both fail, the popup shows the text from the definition control
            // and from the prices control together.
            StringBuilder errorField = new StringBuilder(errorMessage);
            bool isSummaryValid = true;

            if (!ArticleHandlerDefinitionUserControl.IsValid(errorField, isSummary: true))
            {
                isSummaryValid = false;
            }

            if (!ArticleHandlerPricesUserControl.IsValid(errorField))
            {
                isSummaryValid = false;
            }

            errorMessage = errorField.ToString();

            return isSummaryValid;
        }

        /// <summary>
        /// Speichert die Daten im Tab "General" für einen bestehenden Artikel
        /// </summary>
        /// <param name="summary">Der Artikel</param>
        /// <returns>True, falls beim Speichern kein Fehler aufgetreten ist, andernfalls false</returns>
        private bool SaveGeneral(ArticleSummary summary)
        {
            string errorMessage = string.Empty;

            // Validation controls the whole step: if it fails, none of the General controls write
            // into the summary.
            bool saveSuccessfull = TabGeneralIsValid(ref errorMessage);

            if (saveSuccessfull)
            {
                ArticleHandlerDefinitionUserControl.Save(summary, true);
                ArticleHandlerIdentificationUserControl.Save(summary);
                ArticleHandlerDimensionsUserControl.Save(summary);
                ArticleHandlerAdditionalInformationUserControl.Save(summary);
                ArticleHandlerRealizzerUserControl.Save(summary);
                ArticleHandlerPricesUserControl.Save(summary);
                // The position preset control is saved together with the General tab, although
                // TabGeneralIsValid does not check it.
                ArticleHandlerPositionPresetUserControl.Save(summary);
                ArticleHandlerDangerousGoodsInformationUserControl.Save(summary);
            }
            else
            {
                // On failure the General tab is selected before the popup appears, so the fields
                // in question are in view.
                TabControl.SelectedItem = TabItemGeneral;
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage, false);
            }

            return saveSuccessfull;
        }

        /// <summary>
        /// Command für Änderung der Containereigenschaft
        /// </summary>
        /// <param name="sender">Der Sender</param>
        /// <param name="e">Die EventArgs</param>
        private void CommandCheckBoxIsBluePrintContainerChanged_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Checked hides the stock tab and sets NoManagement; unchecked shows the stock tab
                // and sets Instance. Save applies the same mapping to _summary.ManagementType for
                // containers.
                if (ArticleHandlerDimensionsUserControl.CheckBoxIsBlueprintContainer.IsChecked.GetValueOrDefault())
                {
                    TabItemStock.Visibility = Visibility.Collapsed;
                    ArticleHandlerDefinitionUserControl.ManagementType = ArticleManagementType.NoManagement;
                }
                else
                {
                    TabItemStock.Visibility = Visibility.Visible;
                    ArticleHandlerDefinitionUserControl.ManagementType = ArticleManagementType.Instance;
                }

                // The pieces control receives the negated checkbox state, which is true when the
                // article is not a blueprint container.
                ArticleHandlerPiecesUserControl.UpdateSummaryTempDefaults(!ArticleHandlerDimensionsUserControl.CheckBoxIsBlueprintContainer.IsChecked.Value, false);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Command für das Aktivieren der Containermaße
        /// </summary>
        /// <param name="sender">Der Sender</param>
        /// <param name="e">Die EventArgs</param>
        private void CommandCheckBoxUseContainerDimensionsChecked_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // The dialog appears only after AugmentForm has finished. Answering No leaves the
                // checkbox checked and skips the pieces update; the owner window, not this one, is
                // passed to the dialog.
                if (_isAugmented && PopupControls.YesNoDialogue(Owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("PopupContainerPartsDimensionsDeactivating"), _dataCollection.Configuration.TranslationCollection.GetTranslation("Container")) == MessageBoxResult.Yes)
                {
                    ArticleHandlerPiecesUserControl.UpdateSummaryUseOwnDimensionsWeights(true);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }           
        }

        #endregion General

        #region Info

        /// <summary>
        /// Initialisiert das Tab "Info"
        /// </summary>
        private void InitializeTabInfo()
        {
            ArticleHandlerInfoUserControl.Initialize(this, _dataCollection, _type, true);
        }

        /// <summary>
        /// Befüllt das Tab "Info" mit den Daten des Artikels
        /// </summary>
        /// <param name="summary">Der Artikel</param>
        private void AugmentFormInfo(ArticleSummary summary)
        {
            ArticleHandlerInfoUserControl.AugmentForm(summary);
        }

        /// <summary>
        /// Prüft die Eingabefelder im Tab "Info" auf Gültigkeit
        /// </summary>
        /// <param name="errorMessage">Empfängt die Fehlermeldung</param>
        /// <returns>true, falls die Eingabefelder im Tab "Info" gültig sind, andernfalls false</returns>
        private bool TabInfoIsValid(ref string errorMessage)
        {
            StringBuilder errorField = new StringBuilder(errorMessage);
            bool saveSuccessfull = true;

            errorMessage = errorField.ToString();

            return saveSuccessfull;
        }

        /// <summary>
        /// Speichert die Daten im Tab "Info" für einen bestehenden Artikel
        /// </summary>
        /// <param name="summary">Der Artikel</param>
        /// <returns>True, falls beim Speichern kein Fehler aufgetreten ist, andernfalls false</returns>
        private bool SaveInfo(ArticleSummary summary)
        {
            string errorMessage = string.Empty;

            bool saveSuccessfull = TabInfoIsValid(ref errorMessage);

            if (saveSuccessfull)
            {
                ArticleHandlerInfoUserControl.Save(summary);
            }
            else
            {
                TabControl.SelectedItem = TabItemInfo;
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage, false);
            }

            return saveSuccessfull;
        }

        #endregion Info

        #region Special Prices

        /// <summary>
        /// Initialisiert das Tab "Special Prices"
        /// </summary>
        private void InitializeTabSpecialPrices()
        {
            SpecialPricesUserControl.Initialize(_dataCollection, this);
        }

        /// <summary>
        /// Augment the Special Prices UserControl with ArticleSummary
        /// </summary>
        /// <param name="summary">ArticleSummary</param>
        private void AugmentFormSpecialPrices(ArticleSummary summary)
        {
            // The special prices are looked up again from the data collection on every AugmentForm
            // call, so Apply reloads them from the saved summary.
            SpecialPricesUserControl.PredefinedSummary = summary;
            SpecialPricesUserControl.SpecialPrices = _dataCollection.GetSpecialPricesForArticleSummary(summary);
        }

        #endregion Special Prices

        #region Article References

        /// <summary>
        /// Initialisiert das Tab "Article References"
        /// </summary>
        private void InitializeTabArticleReferences()
        {
            ArticleReferenceUserControl.Initialize(this, _dataCollection);
        }

        /// <summary>
        /// Befüllt das Tab "Article References" mit den Daten des Artikels
        /// </summary>
        /// <param name="summary">Der Artikel</param>
        private void AugmentFormArticleReferences(ArticleSummary summary)
        {
            ArticleReferenceUserControl.SourceArticleSummary = summary;
            // The references grid is rebuilt on every AugmentForm call, including the one after
            // Apply. The referenced-by tab below does the same, with this summary as the target.
            ArticleReferenceUserControl.ReRenderDataGrid();
        }

        #endregion Article References

        #region Article References By

        /// <summary>
        /// Initialisiert das Tab "Article References By"
        /// </summary>
        private void InitializeTabArticleReferencedBy()
        {
            ArticleReferencedByUserControl.Initialize(this, _dataCollection);
        }

        /// <summary>
        /// Befüllt das Tab "Article References By" mit den Daten des Artikels
        /// </summary>
        /// <param name="summary">Der Artikel</param>
        private void AugmentFormArticleReferencedBy(ArticleSummary summary)
        {
            ArticleReferencedByUserControl.TargetArticleSummary = summary;
            ArticleReferencedByUserControl.ReRenderDataGrid();
        }

        #endregion Article References By

        #region Pieces

        /// <summary>
        /// Augment the Pieces UserControl with ArticleSummary
        /// </summary>
        /// <param name="article">ArticleSummary</param>
        /// <param name="variation">ArticleVariation</param>
        private void AugmentFormPieces(ArticleSummary article, ArticleVariation variation)
        {
            // The tab is shown for containers and for any other article that has components. The
            // header reads pieces for containers and components otherwise: a Regular article with
            // HasComponents true gets the components header, and one without components hides the
            // tab.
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

            // With a null article only visibility and header are set. The pieces control is
            // initialized and filled only when there is an article and the tab is visible, and
            // every such call initializes it again.
            if (article != null)
            {
                if (TabItemPieces.Visibility == Visibility.Visible)
                {
                    ArticleHandlerPiecesUserControl.Initialize(this, _dataCollection, _type, true);
                    ArticleHandlerPiecesUserControl.AugmentForm(article);
                }
            }
        }

        /// <summary>
        /// Speichert die Daten im Tab "Pieces" für einen bestehenden Artikel zwischen
        /// </summary>
        /// <param name="summary">Der Artikel</param>
        /// <returns>True, falls beim Speichern kein Fehler aufgetreten ist, andernfalls false</returns>
        private bool SavePieces(ArticleSummary summary)
        {
            // Always returns true, so the pieces step in Save never stops the save by its result.
            ArticleHandlerPiecesUserControl.Save(summary);
            return true;
        }

        #endregion Pieces

        #region Supplier

        /// <summary>
        /// Initialisiert das Tab "Supplier"
        /// </summary>
        private void InitializeTabSuppliers()
        {
            ArticleHandlerSuppliersUserControl.Initialize(this, _dataCollection, _type, true);

            // The supplier tab needs both ARTICLE READ_PURCHASING_PRICES and SUPPLIERARTICLE READ;
            // lacking either one collapses it.
            if (! IxriNo.DataWarehouse.Controller.UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ_PURCHASING_PRICES")
                || !IxriNo.DataWarehouse.Controller.UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "SUPPLIERARTICLE", "READ"))
            {
                TabItemSupplier.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Augment the Supplier UserControl with ArticleSummary
        /// </summary>
        /// <param name="summary">ArticleSummary</param>
        private void AugmentFormSuppliers(ArticleSummary summary)
        {
            // Anzeige Liste 
            if(summary.ArticleVariation == ArticleVariation.Container && summary.Supplies.Count == 0)
            {
                // A container without supplies hides the tab even for a user with both rights. In
                // every other case the tab is shown and filled only when the user has both rights;
                // otherwise it keeps the state InitializeTabSuppliers left.
                TabItemSupplier.Visibility = Visibility.Collapsed;
            }
            else if (IxriNo.DataWarehouse.Controller.UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ_PURCHASING_PRICES")
                && IxriNo.DataWarehouse.Controller.UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "SUPPLIERARTICLE", "READ"))
            {
                TabItemSupplier.Visibility = Visibility.Visible;
                ArticleHandlerSuppliersUserControl.AugmentForm(summary);
            }

            // ArticleHandlerSuppliersUserControl.AugmentForm kann zum Aufheben von read-only von restricted artikel gruppen Einschränkungsgruppen aufrufen
            EnableRestrictionChecks();
        }

        /// <summary>
        /// Speichert die Daten im Tab "Supplier" für einen bestehenden Artikel zwischen
        /// </summary>
        /// <param name="summary">Der Artikel</param>
        /// <returns>True, falls beim Speichern kein Fehler aufgetreten ist, andernfalls false</returns>
        private bool SaveSupplies(ArticleSummary summary)
        {
            ArticleHandlerSuppliersUserControl.Save(summary);
            return true;
        }

        #endregion Supplier

        #region Stock

        /// <summary>
        /// Initialisiert das Tab "Stock"
        /// </summary>
        private void InitializeTabStock()
        {
            ArticleHandlerStockUserControl.Initialize(this, _dataCollection, _type, false, true);
            // StockChanged drives the blueprint checkbox rule in
            // ArticleHandlerStockUserControl_StockChanged; CleanUpGarbage unsubscribes it.
            ArticleHandlerStockUserControl.StockChanged += ArticleHandlerStockUserControl_StockChanged;
        }

        /// <summary>
        /// Augment the Stock UserControl with ArticleSummary
        /// </summary>
        /// <param name="summary">ArticleSummary</param>
        private void AugmentFormStock(ArticleSummary summary)
        {
            ArticleHandlerStockUserControl.AugmentForm(summary);
        }

        /// <summary>
        /// Speichert die Daten im Tab "Stock" für einen bestehenden Artikel zwischen
        /// </summary>
        /// <param name="summary">Der Artikel</param>
        /// <returns>True, falls beim Speichern kein Fehler aufgetreten ist, andernfalls false</returns>
        private bool SaveStock(ArticleSummary summary)
        {
            ArticleHandlerStockUserControl.Save(summary);
            return true;
        }

        /// <summary>
        /// ArticleHandlerStockUserControl_StockChanged
        /// </summary>
        /// <param name="sender">Der Sender</param>
        /// <param name="e">Die EventArgs</param>
        private void ArticleHandlerStockUserControl_StockChanged(object sender, EventArgs e)
        {
            try
            {
                // Wenn der Artikel mehrere Stücke enthält, ist nachträgliche Änderung nicht mehr zulässig.
                if (ArticleHandlerStockUserControl.StockArticles != null
                    && ArticleHandlerStockUserControl.StockArticles.Count > 1)
                {
                    // Example: two stock articles disable the blueprint checkbox. With zero, one
                    // or a null list it is enabled unless the form is read-only, so this handler
                    // can also re-enable a box that AugmentForm disabled.
                    ArticleHandlerDimensionsUserControl.CheckBoxIsBlueprintContainer.IsEnabled = false;
                }
                else
                {
                    ArticleHandlerDimensionsUserControl.CheckBoxIsBlueprintContainer.IsEnabled = !IsReadOnly;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion Stock

        #region Check Protocol

        /// <summary>
        /// Initialisiert das Tab "Check Protocol"
        /// </summary>
        private void InitializeTabDeviceChecks()
        {
            DeviceCheckUserControl.Initialize(_dataCollection, this);

            // Without DEVICECHECKPROTOCOL READ the device check tab is collapsed during
            // initialization.
            if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "DEVICECHECKPROTOCOL", "READ"))
            {
                TabItemDeviceCheck.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Befüllt das Tab "Check Protocol" mit den Daten des Artikels
        /// </summary>
        /// <param name="summary">Der Artikel</param>
        private void AugmentFormDeviceChecks(ArticleSummary summary)
        {
            DeviceCheckUserControl.AugmentForm(summary);
        }

        /// <summary>
        /// Speichert die Daten im Tab "DeviceCheck" für einen bestehenden Artikel zwischen
        /// </summary>
        /// <param name="summary">Der Datensatz</param>
        /// <returns>True, falls beim Speichern kein Fehler aufgetreten ist, andernfalls false</returns>
        private bool SaveDeviceChecks(ArticleSummary summary)
        {
            // Without DEVICECHECKPROTOCOL EDIT the device check changes are not written, but the
            // method still returns true, so the rest of Save continues.
            if (UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "DEVICECHECKPROTOCOL", "EDIT"))
            {
                DeviceCheckUserControl.Save(summary);
            }

            return true;
        }

        #endregion Check Protocol

        #region Documents

        /// <summary>
        /// Initialisiert das Tab "Documents"
        /// </summary>
        private void InitializeTabDocuments(SharepointController sharepointController)
        {
            // _summary is still null here in the new-article constructor, because Initialize runs
            // before AugmentForm. AugmentFormDocuments assigns the document list later.
            DocumentUserControl.Initialize(_dataCollection, this, OwnerType.ArticleSummary, _summary, sharepointController);
            // Selection changes in the definition control's material grouping combo box go
            // straight to the document control's handler.
            ArticleHandlerDefinitionUserControl.MaterialGroupingCombobox.SelectionChanged += DocumentUserControl.MaterialGroupingCombobox_SelectionChanged;
        }

        /// <summary>
        /// Befüllt das Tab "Documents" mit den Daten des Artikels
        /// </summary>
        /// <param name="documents">Die Dokumente</param>
        private void AugmentFormDocuments(List<Document> documents)
        {
            DocumentUserControl.Documents = documents;
        }

        /// <summary>
        /// Prüft die Eingabefelder im Tab "Documents" auf Gültigkeit
        /// </summary>
        /// <param name="errorMessage">Empfängt die Fehlermeldung</param>
        /// <returns>true, falls die Eingabefelder im Tab "Documents" gültig sind, andernfalls false</returns>
        private bool TabDocumentsIsValid(ref string errorMessage)
        {
            return DocumentUserControl.IsValid(ref errorMessage);
        }

        /// <summary>
        /// Speichert die Daten im Tab "Documents" für einen bestehenden Artikel
        /// </summary>
        /// <param name="summary">Der Artikel</param>
        /// <returns>True, falls beim Speichern kein Fehler aufgetreten ist, andernfalls false</returns>
        private bool SaveDocuments(ArticleSummary summary)
        {
            string errorMessage = string.Empty;

            // Validation is left to the document control. On failure its message is shown with the
            // Documents tab selected, and no lists are copied to the summary.
            bool saveSuccessfull = TabDocumentsIsValid(ref errorMessage);

            if (saveSuccessfull)
            {
                // After the control saves, the summary takes its Documents and RemovedDocuments
                // lists. SaveDirectoryDocuments, which Save calls next, merges its documents into
                // the Documents list set here.
                DocumentUserControl.Save();
                summary.Documents = DocumentUserControl.Documents;
                summary.RemovedDocuments = DocumentUserControl.RemovedDocuments;
            }
            else
            {
                TabControl.SelectedItem = TabItemDocuments;
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage, false);
            }

            return saveSuccessfull;
        }

        #endregion Documents

        #region Directory Documents 

        /// <summary>
        /// Initialisiert das Tab "Directory Documents"
        /// </summary>
        private void InitializeTabDirectoryDocuments(SharepointController sharepointController)
        {
            // The third argument is whether the user holds ARTICLE EDIT.
            DirectoryDocumentsUserControl.Initialize(_dataCollection, this, UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "EDIT"));
            DirectoryDocumentsUserControl.SharepointController = sharepointController;
        }

        /// <summary>
        /// Befüllt das Tab "Directory Documents" mit den Daten des Artikels
        /// </summary>
        /// <param name="summary">Der Artikel</param>
        private void AugmentFormDirectoryDocuments(ArticleSummary summary)
        {
            // The control receives the summary's stored path and summary.Documents, the same list
            // that AugmentForm gives the documents tab.
            DirectoryDocumentsUserControl.SelectedPath = summary.DirectoryDocumentPath;
            DirectoryDocumentsUserControl.SourceDocuments = summary.Documents;
            DirectoryDocumentsUserControl.Storable = summary;
        }

        /// <summary>
        /// Speichert die Daten im Tab "Directory Documents" für einen bestehenden Artikel
        /// </summary>
        /// <param name="articleSummary">Das Objekt</param>
        /// <returns>True, falls beim Speichern kein Fehler aufgetreten ist, andernfalls false</returns>
        private bool SaveDirectoryDocuments(ArticleSummary articleSummary)
        {
            // path starts empty, and GetRootFolderForStorable can fill it through the ref
            // parameter.
            string path = string.Empty;
            // get rootfolder
            var rootPath = DirectoryDocumentController.GetRootFolderForStorable(_dataCollection, articleSummary, ref path);

            // A document from the directory control is added only if no document with the same
            // Hashcode is already present, so saving twice does not duplicate it. Removed
            // documents are merged below by the same rule.
            foreach (var doc in DirectoryDocumentsUserControl.Documents)
            {
                if (articleSummary.Documents.Count(d => d.Hashcode == doc.Hashcode) == 0)
                {
                    articleSummary.Documents.Add(doc);
                }
            }

            foreach (var doc in DirectoryDocumentsUserControl.RemovedDocuments)
            {
                if (articleSummary.RemovedDocuments.Count(d => d.Hashcode == doc.Hashcode) == 0)
                {
                    articleSummary.RemovedDocuments.Add(doc);
                }
            }

            // When the controller is present, path is replaced by the site, the required-documents
            // path and the article's optimized name and number, combined in that order. Otherwise
            // the value set by GetRootFolderForStorable stays.
            if (DirectoryDocumentsUserControl.SharepointController != null)
            {   
                path = SharepointController.CombinePaths(_dataCollection.IxriNoSettings.SharepointArticleSharepointSite, _dataCollection.IxriNoSettings.SharepointArticleRequiredDocumentsPath);
                path = SharepointController.CombinePaths(path, articleSummary.NameAndNumberPathOptimized);
            }

            // The previous path is kept so documents can be moved to the new path if it changes.
            string outdatedDocumentDirectory = articleSummary.DirectoryDocumentPath;

            // get directorydocumentpath
            articleSummary.DirectoryDocumentPath = DirectoryDocumentController.GetDirectoryDocumentPath(_dataCollection, path, rootPath, DirectoryDocumentsUserControl.SelectedPath, DirectoryDocumentsUserControl.SharepointController, articleSummary.DirectoryDocumentPath);

            // Paths are rewritten only when a previous non-empty path exists and differs from the
            // new one. Example: old A\Old, new A\New; a matching document at A\Old\x.pdf becomes
            // A\New\x.pdf and is marked changed. Replace rewrites every occurrence of the old
            // text, not just a leading one.
            if (outdatedDocumentDirectory != articleSummary.DirectoryDocumentPath && !string.IsNullOrEmpty(outdatedDocumentDirectory))
            {
                foreach (var doc in articleSummary.Documents)
                {
                    // Only documents of the two types tested here that have a non-null FilePath
                    // are rewritten; all other documents keep their paths.
                    if ((doc.DocumentType == DocumentType.SharepointDocument || doc.DocumentType == DocumentType.DirectoryDocument) && doc.FilePath != null)
                    {
                        doc.FilePath = doc.FilePath.Replace(outdatedDocumentDirectory, articleSummary.DirectoryDocumentPath);
                        doc.HasChanged = true;
                    }
                }
            }

            // The control gets the final path, so the next save compares against it as the
            // previous path.
            DirectoryDocumentsUserControl.SelectedPath = articleSummary.DirectoryDocumentPath;

            return true;
        }

        #endregion Directory Documents

        #region Images

        /// <summary>
        /// Initialisiert das Tab "Images"
        /// </summary>
        private void InitializeTabImages()
        {
            ImageUserControl.Initialize(_dataCollection, this, OwnerType.ArticleSummary);
        }

        /// <summary>
        /// Befüllt das Tab "Images" mit den Images des Artikels
        /// </summary>
        /// <param name="images">Die Bilder</param>
        private void AugmentFormImages(List<IxriNo.DataWarehouse.Models.Storable.Image> images)
        {
            ImageUserControl.Images = images;
        }

        #endregion Images

        #region Processes

        /// <summary>
        /// Initialisiert das Tab "Processes"
        /// </summary>
        private void InitializeTabProcesses()
        {
            ProcessUserControl.Initialize(this, _dataCollection, TabManager.GetInstantiatedTabManager(), TabManagerTabs.Process.StringValue, true);
        }

        /// <summary>
        /// Befüllt das Tab "Processes" mit den Processen des Artikels
        /// </summary>
        /// <param name="summary">Der Artikel</param>
        private void AugmentFormProcesses(ArticleSummary summary)
        {
            ProcessUserControl.DisplayProcessesForArticleSummary(_dataCollection, summary);
        }

        #endregion Processes

        /// <summary>
        /// Prüft alle Eingabefelder auf Gültigkeit
        /// </summary>
        /// <returns></returns>
        public bool Validate()
        {
            // Unlike TabGeneralIsValid, this chains the checks with && and stops at the first
            // control that fails. The definition control's message goes into a throwaway builder,
            // so the method returns only true or false; Save does not call it.
            return  ArticleHandlerDefinitionUserControl.IsValid(new StringBuilder(), true) &&
                    ArticleHandlerAdditionalInformationUserControl.IsValid() &&
                    ArticleHandlerDimensionsUserControl.IsValid() &&
                    ArticleHandlerInfoUserControl.IsValid() &&
                    ArticleHandlerStockUserControl.IsValid() &&
                    ArticleHandlerSuppliersUserControl.IsValid() &&
                    ArticleHandlerDangerousGoodsInformationUserControl.IsValid();
        }

        /// <summary>
        /// Save data of the window
        /// </summary>
        /// <returns>Saved or not</returns>
        public bool Save()
        {
            // Each early return stops this splash screen itself. Otherwise the finally block at
            // the end stops it.
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Progress, infoMessage: null);
            SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageSave"));
            // Recorded before any tab writes into the summary. After persisting, a change in
            // HasComponents refreshes the pieces tab: an article that gains its first component
            // goes from a hidden tab to a visible components tab.
            var hadComponentsBefore = _summary.HasComponents;
            // The steps run in this order, and a failure returns false at once. Values from
            // earlier tabs are then already written into _summary, but nothing has been persisted.
            if (!SaveGeneral(_summary))
            {
                SplashScreenFactory.StopSplashScreen();
                return false;
            }

            if (!SaveInfo(_summary))
            {
                SplashScreenFactory.StopSplashScreen();
                return false;
            }

            // Details are saved without a validity check. The document and image removal lists are
            // appended before SaveDocuments runs.
            DetailsPopupUserControl.Save(_summary);
            _summary.RemovedDocuments.AddRange(DocumentUserControl.RemovedDocuments);
            _summary.RemovedImages.AddRange(ImageUserControl.RemovedImages);
            if (!SaveDocuments(_summary))
            {
                SplashScreenFactory.StopSplashScreen();
                return false;
            }

            // Runs after SaveDocuments, so directory documents are merged into the Documents list
            // that SaveDocuments assigned.
            if (!SaveDirectoryDocuments(_summary))
            {
                SplashScreenFactory.StopSplashScreen();
                return false;
            }

            if (!SaveSupplies(_summary))
            {
                SplashScreenFactory.StopSplashScreen();
                return false;
            }

            // Pieces and Container
            if (_summary.ArticleVariation == ArticleVariation.Container)
            {
                // For containers the blueprint checkbox decides the management type: checked gives
                // NoManagement and unchecked gives Instance, the same mapping as
                // CommandCheckBoxIsBluePrintContainerChanged_Executed. Non-containers save pieces
                // only when they have components.
                if (ArticleHandlerDimensionsUserControl.CheckBoxIsBlueprintContainer.IsChecked.GetValueOrDefault())
                {
                    _summary.ManagementType = ArticleManagementType.NoManagement;
                }
                else
                {
                    _summary.ManagementType = ArticleManagementType.Instance;
                }

                if (!SavePieces(_summary))
                {
                    SplashScreenFactory.StopSplashScreen();
                    return false;
                }
            }
            else if (_summary.HasComponents)
            {
                if (!SavePieces(_summary))
                {
                    SplashScreenFactory.StopSplashScreen();
                    return false;
                }
            }

            if (!SaveStock(_summary))
            {
                SplashScreenFactory.StopSplashScreen();
                return false;
            }

            if (!SaveDeviceChecks(_summary))
            {
                SplashScreenFactory.StopSplashScreen();
                return false;
            }

            // Property values and web shop data are saved without checking a result, while the
            // data warehouse export control can stop the save by returning false.
            ArticlePropertyValueUserControl.Save(_summary);
            if (!ArticleHandlerDataWarehouseExportUserControl.Save(_summary))
            {
                SplashScreenFactory.StopSplashScreen();
                return false;
            }

            WebShopUserControl.Save(_summary);

            try
            {
                // This is the only call that persists. An exception here is logged with the
                // summary and turned into false, and the finally block stops the splash screen on
                // every path, including return true.
                ArticleSummaryController.SaveArticleSummary(_dataCollection, _summary);

                if (hadComponentsBefore != _summary.HasComponents)
                {
                    AugmentFormPieces(_summary, _summary.ArticleVariation);
                }

                return true;
            }
            catch (Exception ex)
            {
                ex.Log(this.CurrentStorable);
                return false;
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Click Event for the SaveButton
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Saved is set before Close, so Window_Closing skips its save question and
                // Window_Closed refreshes the owner's article grid.
                if (Save())
                {
                    Saved = true;
                    Close();
                }
            }
            catch (Exception ex)
            {
                ex.Log(this.CurrentStorable);
            }
        }

        /// <summary>
        /// Click Event for the CancelButton
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Before closing, the stock control's GenericNumber is stored if it has changed
                // and reset otherwise; a null value is skipped.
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

                // Close raises Window_Closing, which may still ask whether to save.
                Close();
            }
            catch (Exception ex)
            {
                ex.Log(this.CurrentStorable);
            }
        }

        /// <summary>
        /// Event for the Apply Command
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Apply keeps the window open. After a successful save, UpdateAfterFirstSave takes
                // the lock if needed, switches to Edit and refills every tab from the saved
                // summary.
                if (Save())
                {
                    Saved = true;
                    UpdateAfterFirstSave();
                }
            }
            catch (Exception ex)
            {
                ex.Log(this.CurrentStorable);
            }
        }

        private void CommandArticleGroupChanged_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // The new group's code is the selected ComboBoxItem's DataContext as text. A
                // missing item, a blank code or an unknown group ends the handler without asking
                // anything.
                var comboBoxItem = ArticleHandlerDefinitionUserControl.MaterialGroupingCombobox.SelectedItem as ComboBoxItem;

                if (comboBoxItem != null)
                {
                    var codeOfArticleGroup = comboBoxItem.DataContext?.ToString();

                    if (!string.IsNullOrWhiteSpace(codeOfArticleGroup))
                    {
                        var articleGroup = _dataCollection.GetArticleGroup(codeOfArticleGroup);

                        if (articleGroup != null)
                        {
                            // Collects the client-level group entries whose ArticleGroup equals
                            // the new group; they decide both whether the discount question
                            // appears and which overrides are updated.
                            var clientArticleGroups = _dataCollection.ClientArticleGroups.Where(cag => cag.ArticleGroup == articleGroup).ToList();

                            // The discount question is asked when the box differs from the group's
                            // value or when any client group exists for it. Example: box 10 with
                            // group 15 asks, and box 15 with no client groups does not.
                            if (this.ArticleHandlerPricesUserControl.TextBoxMaximumDiscount.Text.ToDecimal() != articleGroup.MaximumDiscount || clientArticleGroups.Count > 0)
                            {
                                var result = PopupControls.YesNoDialogue(
                                    this,
                                    _dataCollection.Configuration,
                                    _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArticleGroupChangedUpdateMaximumDiscountQuestion"),
                                    _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArticleGroupChangedUpdateMaximumDiscountQuestionHeadline"));

                                if (result == MessageBoxResult.Yes)
                                {
                                    // N5 formats with five decimals in the current culture, so a
                                    // group value of 15 shows as 15.00000 with a period decimal
                                    // separator.
                                    this.ArticleHandlerPricesUserControl.TextBoxMaximumDiscount.Text = articleGroup.MaximumDiscount.ToString(@"N5");

                                    // Clients updaten
                                    foreach (var cag in clientArticleGroups)
                                    {
                                        // For each client group, takes the first override returned
                                        // for that client, if any, and copies the client group's
                                        // maximum discount into it.
                                        var aso = _dataCollection.GetArticleSummaryClientOverrides(client: cag.Client, summaryHashcode: null).FirstOrDefault();

                                        if (aso != null)
                                        {
                                            aso.MaximumDiscount = cag.MaximumDiscount;
                                        }
                                    }
                                }
                            }

                            // A separate question covers the four income accounts. It is asked if
                            // any one of them differs from the group's, and Yes copies all four.
                            if (this.ArticleHandlerPricesUserControl.AccountSelector.NationalAccount != articleGroup.NationalIncomeAccount ||
                                this.ArticleHandlerPricesUserControl.AccountSelector.InternationalAccount != articleGroup.InternationalIncomeAccount ||
                                this.ArticleHandlerPricesUserControl.AccountSelector.EconomicUnionAccount != articleGroup.EconomicUnionIncomeAccount ||
                                this.ArticleHandlerPricesUserControl.AccountSelector.FiscalUnityAccount != articleGroup.FiscalUnityIncomeAccount)
                            {
                                var result = PopupControls.YesNoDialogue(
                                    this,
                                    _dataCollection.Configuration,
                                    _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArticleGroupChangedUpdateAccountsQuestion"),
                                    _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArticleGroupChangedUpdateAccountsQuestionHeadline"));

                                if (result == MessageBoxResult.Yes)
                                {
                                    this.ArticleHandlerPricesUserControl.AccountSelector.AugmentForm(
                                    nationalAccount: articleGroup.NationalIncomeAccount,
                                    internationalAccount: articleGroup.InternationalIncomeAccount,
                                    economicUnionAccount: articleGroup.EconomicUnionIncomeAccount,
                                    fiscalUnityAccount: articleGroup.FiscalUnityIncomeAccount);
                                }
                            }

                            // SelectedItem is typed object, so these comparisons use reference
                            // equality. On Yes both cost center selections are set to the group's
                            // values.
                            if (this.ArticleHandlerPricesUserControl.ComboBoxCostCenter.SelectedItem != articleGroup.CostCenter ||
                                this.ArticleHandlerPricesUserControl.ComboBoxCounterCostCenter.SelectedItem != articleGroup.CounterCostCenter)
                            {
                                var result = PopupControls.YesNoDialogue(
                                    this,
                                    _dataCollection.Configuration,
                                    _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArticleGroupChangedUpdateCostCenterQuestion"),
                                    _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArticleGroupChangedUpdateCostCenterQuestionHeadline"));

                                if (result == MessageBoxResult.Yes)
                                {
                                    this.ArticleHandlerPricesUserControl.ComboBoxCostCenter.SelectedItem = articleGroup.CostCenter;
                                    this.ArticleHandlerPricesUserControl.ComboBoxCounterCostCenter.SelectedItem = articleGroup.CounterCostCenter;
                                }
                            }

                            // The transfer checkbox follows the group's flag without asking, and
                            // only when that transfer is configured in the data collection.
                            if (_dataCollection.BelvidorOthersConfigured)
                            {
                                this.ArticleHandlerDefinitionUserControl.CheckBoxTransferToBelvidorOthers.IsChecked = articleGroup.TransferToBelvidorOthers;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log(this.CurrentStorable);
            }
        }

        #region Window Lock

        /// <summary>
        /// Initialisiert die Sperrung des Fensters
        /// </summary>
        private void InitializeWindowLock()
        {
            // Initialize calls this method, so the access object exists before Window_Loaded calls
            // LockWindow.
            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);

            // Clear Lock
            CommandBinding bindCmdClearLock = new CommandBinding(CommandClearLock, CommandClearLock_Executed, CanClearLock);
            CommandBindings.Add(bindCmdClearLock);
            ButtonClearLock.Command = CommandClearLock;

            ButtonClearLock.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonClearLock");
        }

        /// <summary>
        /// Determines whether the CommandClearLock can be executed
        /// </summary>
        /// <param name="sender">The Sender</param>
        /// <param name="e">The EventArgs</param>
        private void CanClearLock(object sender, CanExecuteRoutedEventArgs e)
        {
            // The lock can be cleared only when LockWindow found the summary already locked, a
            // summary is loaded and the user holds ADMINISTRATION ADMINISTRATE. The grid holding
            // the button is shown or hidden every time WPF queries this handler again.
            e.CanExecute = this._windowIsLocked && this.CurrentStorable != null && IxriNo.DataWarehouse.Controller.UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ADMINISTRATION", "ADMINISTRATE");
            this.GridClearLock.Visibility = e.CanExecute ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// CommandClearLock_Executed
        /// </summary>
        /// <param name="sender">Der Sender</param>
        /// <param name="e">Die EventArgs</param>
        private void CommandClearLock_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // After OK, the lock entry for the summary is released through the static
                // ReleaseObject. This window's read-only state and _windowIsLocked stay as they
                // are.
                if (PopupControls.OkCancelDialogue(this, DataCollection.CurrentInstance.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageClearLock"), _dataCollection.Configuration.TranslationCollection.GetTranslation("TitleClearLock")) == MessageBoxResult.OK)
                {
                    SynchronizingLogDataAccessObject.ReleaseObject(_dataCollection, this.CurrentStorable);
                }
            }
            catch (Exception ex)
            {
                ex.Log(this.CurrentStorable);
            }
        }

        /// <summary>
        /// Sperrt das Fenster, falls nötig
        /// </summary>
        private void LockWindow()
        {
            if (this.CurrentStorable != null)
            {
                string lockProperty = null;

                // If the summary is already locked, the form turns read-only with the lock notice
                // and lockProperty in parentheses. Otherwise this window locks the summary and
                // records that in _lockedByMe, which ReleaseWindow checks on close.
                if (_syncLogDao.ObjectIsLocked(this.CurrentStorable, ref lockProperty))
                {
                    // Formular im Read Only Modus darstellen
                    this.EnableReadOnlyForm(true, $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked")} ({lockProperty})");
                    _windowIsLocked = true;
                }
                else
                {
                    _syncLogDao.LockObject(this.CurrentStorable);
                    _lockedByMe = true;
                }
            }
        }

        /// <summary>
        /// Gibt das Fenster frei
        /// </summary>
        private void ReleaseWindow()
        {
            if (this.CurrentStorable != null)
            {
                // Only a lock taken by this window is released. A window that opened read-only
                // because the summary was already locked leaves that lock in place.
                if (_lockedByMe)
                {
                    // Sperre aufheben
                    _syncLogDao.ReleaseObject(this.CurrentStorable);
                }
            }
        }

        #endregion Window Lock

        #endregion Augment Form

        #region Window Manipulation

        /// <summary>
        /// Handles the SourceInitialized event of the Window control.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">EventArgs</param>
        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            try
            {
                // SourceInitialized is raised once the window has its native handle, before it is
                // first shown.
                this.HideMinimizeButton();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// WindowLoaded Event
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">EventArgs</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Stops, with force, the splash screen opened in Initialize. The lock is taken
                // only now, so a read-only fallback applies to a form that is already filled.
                SplashScreenFactory.StopSplashScreen(force: true);
                Activate();
                LockWindow();
            }
            catch (Exception ex)
            {
                ex.Log(this.CurrentStorable);
            }
        }

        /// <summary>
        /// WindowClosed Event
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">EventArgs</param>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // The lock is released before the handlers are detached. The owner's article grid
                // is refreshed only when something was saved, and the owner is activated in either
                // case.
                ReleaseWindow();
                CleanUpGarbage();
                if (Owner != null)
                {
                    if (this.Saved)
                    {
                        TabManager.Instance(Owner, threadUtilities: null, dataCollection: _dataCollection).RefreshDataGrid(TabManagerTabs.Article);
                    }

                    Owner.Activate();
                }
            }
            catch (Exception ex)
            {
                ex.Log(this.CurrentStorable);
            }
        }

        /// <summary>
        /// Load size of the Window
        /// </summary>
        public void LoadWindowSize()
        {
            // Example: a stored height of 0 is ignored, and 900 is applied when MinHeight is at
            // most 900 and MaxHeight is at least 900. MaxHeight defaults to positive infinity in
            // WPF, so without a set maximum only the lower bound applies.
            if (_dataCollection.Configuration.ArticleSummaryHandlerHeight > 0)
            {
                if (_dataCollection.Configuration.ArticleSummaryHandlerHeight >= this.MinHeight && _dataCollection.Configuration.ArticleSummaryHandlerHeight <= MaxHeight)
                {
                    Height = _dataCollection.Configuration.ArticleSummaryHandlerHeight;
                }
            }
        }

        /// <summary>
        /// Save size of the window
        /// </summary>
        public void SaveWindowSize()
        {
            // Runs on every size change, so the configuration holds the latest height, which
            // LoadWindowSize reads when the next window opens.
            _dataCollection.Configuration.ArticleSummaryHandlerHeight = Height;
        }

        /// <summary>
        /// The size of the Window has been changed
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">EventArgs</param>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                SaveWindowSize();
            }
            catch (Exception ex)
            {
                ex.Log(this.CurrentStorable);
            }
        }

        /// <summary>
        /// The window is closing
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">EventArgs</param>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // The save question appears only when Save is enabled, the user has the setting
                // on, nothing has been saved yet, and the form is not read-only or has no summary.
                // Yes saves and cancels the close if saving fails, No closes without saving, and
                // Cancel keeps the window open.
                if (SaveButton.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing)
                {
                    if (!this.Saved)
                    {
                        if (this._summary == null || (this._summary != null && !(this.IsReadOnly)))
                        {
                            var messageResult = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                            if (messageResult == MessageBoxResult.Yes)
                            {
                                if (Save())
                                {
                                    this.Saved = true;
                                }
                                else
                                {
                                    e.Cancel = true;
                                }
                            }
                            else if (messageResult == MessageBoxResult.Cancel)
                            {
                                e.Cancel = true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log(this.CurrentStorable);
            }
        }

        /// <summary>
        /// Cleanup Garbage Event Handler's
        /// </summary>
        private void CleanUpGarbage()
        {
            // Removing handlers with new delegate instances works because delegates are equal when
            // they share target and method. These lines undo the subscriptions made in
            // InitializeTabGeneral and InitializeTabStock.
            ArticleHandlerDefinitionUserControl.OnArticleVariationChanged -= new EventHandler<ArticleVariation>(ArticleHandlerDefinitionUserControl_OnArticleVariationChanged);
            ArticleHandlerDimensionsUserControl.CheckBoxIsBlueprintContainer.Checked -= new RoutedEventHandler(CommandCheckBoxIsBluePrintContainerChanged_Executed);
            ArticleHandlerDimensionsUserControl.CheckBoxIsBlueprintContainer.Unchecked -= new RoutedEventHandler(CommandCheckBoxIsBluePrintContainerChanged_Executed);
            ArticleHandlerDimensionsUserControl.CheckBoxUseContainerDimensions.Checked -= new RoutedEventHandler(CommandCheckBoxUseContainerDimensionsChecked_Executed);
            ArticleHandlerStockUserControl.StockChanged -= this.ArticleHandlerStockUserControl_StockChanged;
            ArticleHandlerStockUserControl.CleanUpGarbage();
            ProcessUserControl.CleanUpGarbage();
            DocumentUserControl.CleanUpGarbage();
            DirectoryDocumentsUserControl.CleanUpGarbage();
            SummaryAvailabilitiesUserControl.CleanUpGarbage();
        }

        /// <summary>
        /// The selected tab has been changed
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">EventArgs</param>
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // catches only Selection Changed in TabControls and not in UserControls
                if (e.OriginalSource != null && e.OriginalSource.GetType() == typeof(TabControl))
                {
                    // SelectionChanged also bubbles up from combo boxes and grids inside the tabs;
                    // the exact type check above lets only the TabControl's own change through. A
                    // change is validated only when the item being left is a TabItem.
                    if (e.RemovedItems != null && e.RemovedItems.Count > 0 && e.RemovedItems[0].GetType() == typeof(TabItem))
                    {
                        string validationError = string.Empty;

                        // Leaving General with invalid input selects General again and shows the
                        // errors. That selection raises this handler again with another tab as the
                        // removed item, so it fails the General check and stops there.
                        if ((TabItem)e.RemovedItems[0] == TabItemGeneral && !TabGeneralIsValid(ref validationError))
                        {
                            TabControl.SelectedItem = TabItemGeneral;
                            TabControl.Focus();
                            PopupControls.ShowValidationErrorPopup(this, _dataCollection, validationError, false);
                            return;
                        }
                        else if ((TabItem)e.RemovedItems[0] == TabItemGeneral && TabGeneralIsValid(ref validationError) && _editMode == EditMode.New)
                        {
                            // Leaving the General tab of a new article saves it at once. From then
                            // on the other tabs edit a stored record, and UpdateAfterFirstSave
                            // switches the mode to Edit, so this branch runs only once. A failed
                            // save skips UpdateAfterFirstSave.
                            if (Save())
                            {
                                UpdateAfterFirstSave();
                            }
                        }
                    }

                    // The availability overview is rendered only when its tab is selected, with a
                    // splash screen each time.
                    if (TabControl.SelectedItem == TabItemAvailabilities)
                    {
                        SummaryAvailabilitiesUserControl.RenderData(showSplashscreen: true);
                    }

                    // Marking the event handled stops it from bubbling further up the element
                    // tree.
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion Window Manipulation

        /// <summary>
        /// Hilfsmethode
        /// </summary>
        private void UpdateAfterFirstSave()
        {
            // Switching to Edit ends the save-on-leave branch in TabControl_SelectionChanged and
            // lets the variation handler show the stock tab. AugmentForm then refills every tab
            // and the title from _summary.
            LockWindow();
            _editMode = EditMode.Edit;
            AugmentForm(_summary);
        }

        #endregion Methoden
    }
}
