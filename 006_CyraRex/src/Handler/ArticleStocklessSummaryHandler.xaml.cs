/*
 * Runs a WPF editor window that creates or edits one stockless article summary, spread over tabs
 * of child user controls. Both constructors call Initialize, which wires every tab to the shared
 * data collection, and then AugmentForm copies the summary into the controls. Save reverses that
 * flow tab by tab, validating where a tab can fail, and hands the storable to the storing
 * processor. A lock is taken in the synchronizing log when the window loads and released on close.
 * The Saved flag set by Save, Apply or the closing question decides whether the owner's article
 * grid is refreshed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Translation;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using CyraRex.Models;
using DataCollection = IxriNo.DataWarehouse.DataCollection;

namespace CyraRex.Handler
{
    public partial class ArticleStocklessSummaryHandler : Window, INotificationWindow, IStorableHandlerUserControl<ArticleSummary>, IResizableWindow
    {
        #region Fields

        /// <summary>
        /// Shared source of configuration, translations, user rights and lookups; every initializer
        /// and save step reads it, so it must be set before any tab is initialized.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Article type passed on to the tab controls; for an edit it comes from the loaded
        /// summary.
        /// </summary>
        private ArticleType _type;
        /// <summary>
        /// The summary the form shows and writes into. In add mode it is still null while
        /// Initialize runs and is only created afterwards in the constructor.
        /// </summary>
        private ArticleSummary _currentStorable;
        /// <summary>
        /// Created in InitializeWindowLock and used by LockWindow and ReleaseWindow to check, take
        /// and drop the lock on the current summary.
        /// </summary>
        private SynchronizingLogDataAccessObject _syncLogDao;
        /// <summary>
        /// True only after LockWindow took the lock itself, so ReleaseWindow never drops a lock
        /// held by someone else.
        /// </summary>
        private bool _lockedByMe;
        /// <summary>
        /// Add or Edit, set by the constructor before Initialize because the identification and
        /// price controls receive it during initialization.
        /// </summary>
        private EditMode _editMode;
        /// <summary>
        /// Set when LockWindow finds the summary locked by another user; CanClearLock needs it to
        /// offer the clear-lock button.
        /// </summary>
        private bool _windowIsLocked;
        public ArticleSummary CurrentStorable => _currentStorable;
        public string InfoMessage { get; set; }
        /// <summary>
        /// Becomes true after a successful Save through Save, Apply or the closing question and is
        /// never reset; Window_Closing then skips the save question and Window_Closed refreshes the
        /// owner's article grid.
        /// </summary>
        public bool Saved { get; set; }
        /// <summary>
        /// Routed commands bound to handlers in HandleCommandBindings and InitializeWindowLock; the
        /// buttons and key gestures invoke them through those bindings.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        public RoutedCommand CommandArticleGroupChanged = new RoutedCommand();
        public RoutedCommand CommandClearLock = new RoutedCommand();
        #endregion
        /// <summary>
        /// Constructor für die Handler-Classe
        /// </summary>
        /// <param name="dataCollection">DataCollection</param>
        /// <param name="type">ArticleType</param>
        public ArticleStocklessSummaryHandler(DataCollection dataCollection, ArticleType type)
        {
            // Add mode: the form is initialized with no storable, then an empty summary is built
            // and shown.
            InitializeComponent();
            _editMode = EditMode.Add;
            Initialize(dataCollection, type);
            // Runs after Initialize, which has already set up the language combo box and its
            // selection handler.
            ControlTranslator.ResetAndDisableLanguage(ComboBoxLanguage);
            // CanApply reads this flag, so Apply and its Ctrl+S gesture stay unavailable for a new
            // article until EnableReadOnlyForm sets the button again.
            ApplyButton.IsEnabled = false;
            if (_currentStorable == null)
            {
                // The fresh summary is marked loaded, gets the window's article type, no stock
                // management and the collection's bulk prices before the form is filled from it.
                _currentStorable = new ArticleSummary();
                _currentStorable.IsLoaded = true;
                _currentStorable.ArticleType = _type;
                _currentStorable.ManagementType = ArticleManagementType.NoManagement;
                _currentStorable.AssignBulkPrices(_dataCollection.BulkPrices);
                AugmentForm(_currentStorable);
            }
        }

        /// <summary>
        /// Constructor für die Handler-Classe, um Änderungen an einem Datenobjekt zu ermöglichen
        /// </summary>
        /// <param name="dataCollection">DataCollection</param>
        /// <param name="summary">bereits geladene ArticleSummary, auf die das Formular vorbelegt wird</param>
        public ArticleStocklessSummaryHandler(DataCollection dataCollection, ArticleSummary summary)
        {
            // Edit mode: the summary is stored before Initialize so the documents tab receives it
            // during initialization and LockWindow can lock it once the window loads.
            InitializeComponent();
            _editMode = EditMode.Edit;
            _currentStorable = summary;
            Initialize(dataCollection, summary.ArticleType);
            // The article variation of an existing summary cannot be changed in this window.
            ArticleHandlerDefinitionUserControl.ArticleVariationComboBox.IsEnabled = false;
            AugmentForm(summary);
        }

        /// <summary>
        /// Command-Bindings initalisieren
        /// </summary>
        public void HandleCommandBindings()
        {
            // Save is only executable while the form is not read-only, so EnableReadOnlyForm also
            // blocks the Ctrl+Enter gesture.
            var commandbindingSave = new CommandBinding(CommandSave, SaveButton_Click, (s, e) => e.CanExecute = !IsReadOnly);
            CommandBindings.Add(commandbindingSave);
            SaveButton.Command = CommandSave;

            var commandbindingCancel = new CommandBinding(CommandCancel, CancelButton_Click);
            CommandBindings.Add(commandbindingCancel);
            CancelButton.Command = CommandCancel;

            // Apply's availability is taken from the Apply button's IsEnabled flag via CanApply
            // rather than from IsReadOnly.
            var commandbindingApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            CommandBindings.Add(commandbindingApply);
            ApplyButton.Command = CommandApply;

            var commandbindingArticleGroupChanged = new CommandBinding(CommandArticleGroupChanged, CommandArticleGroupChanged_Executed);
            CommandBindings.Add(commandbindingArticleGroupChanged);
            // The definition control raises this command when the material grouping changes; the
            // binding above sends it to CommandArticleGroupChanged_Executed in this window.
            ArticleHandlerDefinitionUserControl.CommandArticleGroupChanged = CommandArticleGroupChanged;

            // The gesture calls pair Ctrl+S with Apply, Ctrl+Enter with Save and Escape with
            // Cancel.
            this.AddKeyGesture(Key.S, ModifierKeys.Control, CommandApply);
            this.AddKeyGesture(Key.Enter, ModifierKeys.Control, CommandSave);
            this.AddKeyGesture(Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {            
            // Mirrors the button state, which the Add constructor and EnableReadOnlyForm set.
            e.CanExecute = ApplyButton.IsEnabled;
        }

        private void Initialize(DataCollection dataCollection, ArticleType type)
        {
            // The splash screen opened here stays up through the whole setup and is closed in
            // Window_Loaded.
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Standard);
            SplashScreenFactory.SetCurrentStateInfo(dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));

            // The fields must be set before any tab initializer runs, since they all read
            // _dataCollection and several read _type.
            _dataCollection = dataCollection;
            _type = type;

            // Translation runs before the tab controls are initialized.
            Translate(dataCollection);

            InitializeTabGeneral();
            InitializeTabInfo();

            DetailsPopupUserControl.Initialize(this, _dataCollection, true);
            InitializeTabSpecialPrices();
            ClientOverridesUserControl.Initialize(_dataCollection, this);
            InitializeTabArticleReferences();
            InitializeTabArticleReferencedBy();
            // One controller instance is shared by the documents tab and the directory documents
            // tab.
            var sharepointController = SharepointController.InitializeSharepointControllerForArticle(_dataCollection);
            InitializeTabDocuments(sharepointController);
            InitializeTabDirectoryDocuments(sharepointController);
            InitializeTabImages();
            InitializeTabNotices();
            InitializeTabSuppliers();
            InitializeTabProcesses();
            ArticlePropertyValueUserControl.Initialize(_dataCollection, this);
            HistoryUserControl.Initialize(this, _dataCollection);
            // Without READ on the Reports container the statistics tab is collapsed, though its
            // control is still initialized.
            if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Reports, "READ"))
            {
                TabItemStatistic.Visibility = Visibility.Collapsed;
            }
            ArticleHandlerStatisticUserControl.Initialize(_dataCollection, this);

            // The article number is always editable here, with a white background, whatever the
            // identification control's own defaults are.
            ArticleHandlerIdentificationUserControl.ArticleNumberTextBox.IsReadOnly = false;
            ArticleHandlerIdentificationUserControl.ArticleNumberTextBox.Background = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFFFFF"));

            // Serial numbers are not shown for stockless articles.
            ArticleHandlerIdentificationUserControl.LabelSerialNumber.Visibility = Visibility.Collapsed;
            ArticleHandlerIdentificationUserControl.TextBoxSerialNumber.Visibility = Visibility.Collapsed;

            ArticleHandlerPositionPresetUserControl.Initialize(this, _dataCollection, _type, false);

            ArticleHandlerDataWarehouseExportUserControl.Initialize(this, _dataCollection);

            ControlTranslator.InitializeComboBoxLanguage(ComboBoxLanguage, ComboBoxLanguage_SelectionChanged);
            // Command bindings and the window lock setup come after all controls exist;
            // restriction checks are enabled last, once every tab is wired.
            HandleCommandBindings();
            InitializeWindowLock();
            LoadWindowSize();
            EnableRestrictionChecks();
        }

        private void EnableRestrictionChecks()
        {
            // Each tab is registered under the ArticleSummary owner type with its own control name
            // as key; the label and the position preset control below share the key
            // PositionAdvancedSettings, so one restriction governs both.
            RestrictionController.EnableRestrictionChecks(TabItemArticleReferences, OwnerType.ArticleSummary, nameof(TabItemArticleReferences));
            RestrictionController.EnableRestrictionChecks(TabItemDetails, OwnerType.ArticleSummary, nameof(TabItemDetails));
            RestrictionController.EnableRestrictionChecks(TabItemDirectoryDocuments, OwnerType.ArticleSummary, nameof(TabItemDirectoryDocuments));
            RestrictionController.EnableRestrictionChecks(TabItemDocuments, OwnerType.ArticleSummary, nameof(TabItemDocuments));
            RestrictionController.EnableRestrictionChecks(TabItemGeneral, OwnerType.ArticleSummary, nameof(TabItemGeneral));
            RestrictionController.EnableRestrictionChecks(TabItemHistory, OwnerType.ArticleSummary, nameof(TabItemHistory));
            RestrictionController.EnableRestrictionChecks(TabItemImages, OwnerType.ArticleSummary, nameof(TabItemImages));
            RestrictionController.EnableRestrictionChecks(TabItemInfo, OwnerType.ArticleSummary, nameof(TabItemInfo));
            RestrictionController.EnableRestrictionChecks(TabItemNotices, OwnerType.ArticleSummary, nameof(TabItemNotices));
            RestrictionController.EnableRestrictionChecks(TabItemSupplier, OwnerType.ArticleSummary, nameof(TabItemSupplier));
            RestrictionController.EnableRestrictionChecks(TabItemProcesses, OwnerType.ArticleSummary, nameof(TabItemProcesses));
            RestrictionController.EnableRestrictionChecks(TabItemArticleSummaryClientOverrides, OwnerType.ArticleSummary, nameof(TabItemArticleSummaryClientOverrides));
            RestrictionController.EnableRestrictionChecks(TabItemSpecialPrices, OwnerType.ArticleSummary, nameof(TabItemSpecialPrices));
            RestrictionController.EnableRestrictionChecks(TabItemArticleReferencedBy, OwnerType.ArticleSummary, nameof(TabItemArticleReferencedBy));
            RestrictionController.EnableRestrictionChecks(TabItemStatistic, OwnerType.ArticleSummary, nameof(TabItemStatistic));
            RestrictionController.EnableRestrictionChecks(TabItemPropertyValues, OwnerType.ArticleSummary, nameof(TabItemPropertyValues));
            RestrictionController.EnableRestrictionChecks(LabelPositionAdvancedSettings, OwnerType.ArticleSummary, "PositionAdvancedSettings");
            RestrictionController.EnableRestrictionChecks(ArticleHandlerPositionPresetUserControl, OwnerType.ArticleSummary, "PositionAdvancedSettings");
        }

        /// <summary>
        /// language Change
        /// </summary>
        private void ComboBoxLanguage_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Nothing happens when the selection is cleared.
            if (ComboBoxLanguage.SelectedItem != null)
            {
                // The selected translation collection becomes the global UI language, then the
                // general and info tabs are refilled from the current summary so their
                // language-dependent content follows; Dispatcher.Invoke runs the refill
                // synchronously on the window's UI thread.
                TranslationController.CurrentUILanguage = (TranslationCollection)ComboBoxLanguage.SelectedItem;
                if (_currentStorable != null)
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        AugmentFormGeneral(_currentStorable);
                        AugmentFormInfo(_currentStorable);
                    }), null);
                }
            }
        }

        /// <summary>
        /// Set only through EnableReadOnlyForm; it gates the Save command and suppresses the save
        /// question in Window_Closing.
        /// </summary>
        public bool IsReadOnly { get; private set; }

        public object TabToOpen { get; set; }

        public object ObjectToSelect { get; set; }

        /// <summary>
        /// Switches every editable child control between read-only and editable. The notice bar
        /// appears only when read-only and a non-empty message is given; in every other case it is
        /// collapsed, so calling with false also hides an earlier lock or archive notice.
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
            SpecialPricesUserControl.EnableReadOnlyForm(isReadOnly);
            ClientOverridesUserControl.EnableReadOnlyForm(isReadOnly);
            ArticleReferenceUserControl.EnableReadOnlyForm(isReadOnly);
            ArticleReferencedByUserControl.EnableReadOnlyForm(isReadOnly);
            ArticleHandlerIdentificationUserControl.EnableReadOnlyForm(isReadOnly);
            ArticleHandlerInfoUserControl.EnableReadOnlyForm(isReadOnly);
            DocumentUserControl.EnableReadOnlyForm(isReadOnly);
            // Image, notice, supplier and property controls also receive the message so they can
            // show it themselves.
            ImageUserControl.EnableReadOnlyForm(isReadOnly, readOnlyMessage);
            NoticeUserControl.EnableReadOnlyForm(isReadOnly, readOnlyMessage);
            ArticleHandlerSuppliersUserControl.EnableReadOnlyForm(isReadOnly, readOnlyMessage);
            ArticleHandlerPricesUserControl.EnableReadOnlyForm(isReadOnly);
            DetailsPopupUserControl.EnableReadOnlyForm(isReadOnly);
            ArticleHandlerPositionPresetUserControl.EnableReadOnlyForm(isReadOnly);
            ArticleHandlerRealizzerUserControl.EnableReadOnlyForm(isReadOnly);
            ArticlePropertyValueUserControl.EnableReadOnlyForm(isReadOnly, readOnlyMessage);
            ArticleHandlerDataWarehouseExportUserControl.EnableReadOnlyForm(isReadOnly);
            // Save and Apply buttons and the language selector are toggled together, which also
            // changes what CanApply reports.
            ComboBoxLanguage.IsEnabled = !isReadOnly;
            SaveButton.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
        }

        private void Translate(DataCollection dataCollection)
        {
            // Each tab, label and button is translated by a key; most keys equal the control name,
            // but the supplier, statistics and property-value tabs use the keys Suppliers,
            // TabItemStatistics and TabItemGenericProperties.
            ControlTranslator feTranslator = ControlTranslator.Instance(dataCollection);
            feTranslator.TranslateWindow(this, "ArticleEditor");
            feTranslator.TranslateTabItem(TabItemGeneral, "TabItemGeneral");
            feTranslator.TranslateTabItem(TabItemInfo, "TabItemInfo");
            feTranslator.TranslateTabItem(TabItemSpecialPrices, "TabItemSpecialPrices");
            feTranslator.TranslateTabItem(TabItemArticleSummaryClientOverrides, "TabItemArticleSummaryClientOverrides");
            feTranslator.TranslateTabItem(TabItemArticleReferences, "TabItemArticleReferences");
            feTranslator.TranslateTabItem(TabItemArticleReferencedBy, "TabItemArticleReferencedBy");
            feTranslator.TranslateTabItem(TabItemDetails, "TabItemDetails");
            feTranslator.TranslateTabItem(TabItemDocuments, "TabItemDocuments");
            feTranslator.TranslateTabItem(TabItemDirectoryDocuments, "TabItemDirectoryDocuments");
            feTranslator.TranslateTabItem(TabItemImages, "TabItemImages");
            feTranslator.TranslateTabItem(TabItemHistory, "TabItemHistory");
            feTranslator.TranslateTabItem(TabItemProcesses, "TabItemProcesses");
            feTranslator.TranslateTabItem(TabItemNotices, "TabItemNotices");
            feTranslator.TranslateTabItem(TabItemSupplier, "Suppliers");
            feTranslator.TranslateTabItem(TabItemStatistic, "TabItemStatistics");
            feTranslator.TranslateTabItem(TabItemPropertyValues, "TabItemGenericProperties");
            feTranslator.TranslateLabel(LabelPositionAdvancedSettings, "LabelPositionAdvancedSettings");
            feTranslator.TranslateButton(SaveButton, "ButtonSave");
            feTranslator.TranslateButton(CancelButton, "ButtonCancel");
            feTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }

        /// <summary>
        /// Fills every tab from the given summary and sets the title. Called by both constructors
        /// after Initialize; child controls that depend on the summary's state are filled here
        /// rather than during initialization.
        /// </summary>
        public void AugmentForm(ArticleSummary summary)
        {
            Title = ArticleSummaryController.GetWindowTitle(summary);
            AugmentFormGeneral(summary);
            AugmentFormInfo(summary);
            DetailsPopupUserControl.AugmentForm(summary);
            AugmentFormSpecialPrices(summary);
            AugmentFormDocuments(summary);
            AugmentFormDirectoryDocuments(summary);
            AugmentFormImages(summary);
            AugmentFormNotices(summary);
            AugmentFormSuppliers(summary);
            ArticleHandlerPositionPresetUserControl.AugmentForm(summary);
            AugmentFormProcesses(summary);
            ClientOverridesUserControl.AugmentForm(summary);
            AugmentFormArticleReferences(summary);
            AugmentFormArticleReferencedBy(summary);
            ArticleHandlerStatisticUserControl.PrepareData(summary);
            // The property values are loaded for the stockless article type regardless of _type,
            // together with the summary's management type.
            ArticlePropertyValueUserControl.AugmentForm(summary, ArticleType.Stockless.NumericValue, summary.ManagementType);
            // The history tab is pointed at this article through its hash code.
            HistoryUserControl.OwnerHashcode  = summary.Hashcode;
            HistoryUserControl.ParticipatorType = HistoryParticipatorType.Article;
            HistoryUserControl.IsHistoryEnableable = true;
            ArticleHandlerDataWarehouseExportUserControl.AugmentForm(summary);
            // An archived summary opens read-only. The notice is the archived text, followed when
            // a reason exists by the reason label and the reason; for example a reason "Replaced"
            // gives the archived text, a space, the label text, a space and "Replaced".
            if (summary.IsArchived)
            {
                var notice = _dataCollection.GetTranslation("InfoNoticeArticleArchived");
                if (!string.IsNullOrEmpty(summary.ArchivedReason))
                {
                    notice = $"{notice} {_dataCollection.GetTranslation("FormReason")} {summary.ArchivedReason}";
                }
                EnableReadOnlyForm(true, notice);
            }
        }

        #region TabGeneral

        private void InitializeTabGeneral()
        {
            // The definition control receives no preset value in the fourth argument and is fixed
            // to no stock management.
            ArticleHandlerDefinitionUserControl.Initialize(
                this, 
                _dataCollection, 
                _type, 
                null,
                true,
                ArticleManagementType.NoManagement);
            ArticleHandlerIdentificationUserControl.Initialize(this, _dataCollection, _type, _editMode, false);
            ArticleHandlerAdditionalInformationUserControl.Initialize(this, _dataCollection, _type, true);
            ArticleHandlerPricesUserControl.Initialize(this, _dataCollection, _type, _editMode, true);
            ArticleHandlerRealizzerUserControl.Initialize(this, _dataCollection, _type);
            ArticleHandlerDimensionsUserControl.Initialize(this, _dataCollection, _type, true);
            ArticleHandlerDangerousGoodsInformationUserControl.Initialize(this, _dataCollection, _type, true);
        }

        private void AugmentFormGeneral(ArticleSummary summary)
        {
            ArticleHandlerDefaultImageUserControl.AugmentForm(summary);
            ArticleHandlerDefinitionUserControl.AugmentForm(summary);
            ArticleHandlerIdentificationUserControl.AugmentForm(summary);
            ArticleHandlerAdditionalInformationUserControl.AugmentForm(summary);
            ArticleHandlerPricesUserControl.AugmentForm(summary);
            ArticleHandlerRealizzerUserControl.AugmentForm(summary);
            ArticleHandlerDimensionsUserControl.AugmentForm(summary);
            ArticleHandlerDangerousGoodsInformationUserControl.AugmentForm(summary);
        }

        /// <summary>
        /// Runs the definition, identification and price checks one after another without stopping
        /// at the first failure, so every message is appended to the same builder, which starts
        /// with the incoming text; the combined text is written back through the ref parameter.
        /// </summary>
        private bool TabGeneralIsValid(ref string errorMessage)
        {
            var errorMessageBuilder = new System.Text.StringBuilder(errorMessage);
            var isValid = true;

            if (!ArticleHandlerDefinitionUserControl.IsValid(errorMessageBuilder))
            {
                isValid = false;
            }

            if (!ArticleHandlerIdentificationUserControl.IsValid(errorMessageBuilder))
            {
                isValid = false;
            }

            if (!ArticleHandlerPricesUserControl.IsValid(errorMessageBuilder))
            {
                isValid = false;
            }
            errorMessage = errorMessageBuilder.ToString();
            return isValid;
        }

        /// <summary>
        /// Validates first and writes nothing to the summary unless all three general checks pass.
        /// On failure the general tab is selected and the collected messages are shown in a popup,
        /// and Save stops.
        /// </summary>
        private bool SaveGeneral(ArticleSummary summary)
        {
            string errorMessage = string.Empty;
            bool isValid = TabGeneralIsValid(ref errorMessage);
            if (isValid)
            {
                ArticleHandlerDefinitionUserControl.Save(summary, true);
                ArticleHandlerIdentificationUserControl.Save(summary);
                ArticleHandlerAdditionalInformationUserControl.Save(summary);
                ArticleHandlerPricesUserControl.Save(summary);
                // The position preset control is saved with the general tab although it is neither
                // validated nor filled in AugmentFormGeneral.
                ArticleHandlerPositionPresetUserControl.Save(summary);
                ArticleHandlerRealizzerUserControl.Save(summary);
                ArticleHandlerDimensionsUserControl.Save(summary);
            }
            else
            {
                TabControl.SelectedItem = TabItemGeneral;
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
            }
            return isValid;
        }

        #endregion

        #region TabInfo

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
            var errorMessageBuilder = new System.Text.StringBuilder(errorMessage);
            var isValid = true;

            errorMessage = errorMessageBuilder.ToString();
            return isValid;
        }

        /// <summary>
        /// Copies the info control into the summary; the failure branch selects the info tab and
        /// shows the collected message, as SaveGeneral does.
        /// </summary>
        private bool SaveInfo(ArticleSummary summary)
        {
            string errorMessage = string.Empty;
            bool isValid = TabInfoIsValid(ref errorMessage);
            if (isValid)
            {
                ArticleHandlerInfoUserControl.Save(summary);
            }
            else
            {
                TabControl.SelectedItem = TabItemInfo;
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
            }
            return isValid;
        }

        #endregion

        #region TabSpecialPrices

        private void InitializeTabSpecialPrices()
        {
            SpecialPricesUserControl.Initialize(_dataCollection, this);
        }

        /// <summary>
        /// The special prices control gets the summary first and then the prices the data
        /// collection finds for it.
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

        #region TabArticleReferences

        private void InitializeTabArticleReferencedBy()
        {
            ArticleReferencedByUserControl.Initialize(this, _dataCollection);
        }

        /// <summary>
        /// Referenced-by lists point at this summary as target, while the references tab below uses
        /// it as source; both grids are redrawn after the assignment.
        /// </summary>
        private void AugmentFormArticleReferencedBy(ArticleSummary summary)
        {
            ArticleReferencedByUserControl.TargetArticleSummary = summary;
            ArticleReferencedByUserControl.ReRenderDataGrid();
        }

        private void InitializeTabArticleReferences()
        {
            ArticleReferenceUserControl.Initialize(this, _dataCollection);
        }

        private void AugmentFormArticleReferences(ArticleSummary summary)
        {
            ArticleReferenceUserControl.SourceArticleSummary = summary;
            ArticleReferenceUserControl.ReRenderDataGrid();
        }

        #endregion

        #region TabDocuments

        private void InitializeTabDocuments(SharepointController sharepointController)
        {
            // In add mode _currentStorable is still null when this runs, because Initialize
            // precedes the creation of the new summary.
            DocumentUserControl.Initialize(_dataCollection, this, OwnerType.ArticleSummary, _currentStorable, sharepointController);
            // Changes of the material grouping in the definition control are passed straight to
            // the documents control's handler.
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
        /// Validates the documents tab; only when valid are the control's documents and removed
        /// documents copied onto the summary after the control's own Save. On failure the documents
        /// tab is selected and the message shown.
        /// </summary>
        private bool SaveDocuments(ArticleSummary summary)
        {
            string errorMessage = string.Empty;
            bool isValid = TabDocumentsIsValid(ref errorMessage);
            if (isValid)
            {
                DocumentUserControl.Save();
                summary.Documents = DocumentUserControl.Documents;
                summary.RemovedDocuments = DocumentUserControl.RemovedDocuments;
            }
            else
            {
                TabControl.SelectedItem = TabItemDocuments;
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
            }
            return isValid;
        }

        #endregion

        #region TabDirectoryDocuments

        private void InitializeTabDirectoryDocuments(SharepointController sharepointController)
        {
            // Editing in the directory documents control is allowed only with the EDIT right on
            // ARTICLE.
            DirectoryDocumentsUserControl.Initialize(_dataCollection, this, UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "EDIT"));
            DirectoryDocumentsUserControl.SharepointController = sharepointController;
        }

        private void AugmentFormDirectoryDocuments(ArticleSummary summary)
        {
            DirectoryDocumentsUserControl.SelectedPath = summary.DirectoryDocumentPath;
            DirectoryDocumentsUserControl.SourceDocuments = summary.Documents;
            DirectoryDocumentsUserControl.Storable = summary;
        }

        /// <summary>
        /// Merges directory documents into the summary, recomputes the directory path and rewrites
        /// stored file paths if that path moved. It always returns true.
        /// </summary>
        private bool SaveDirectoryDocuments(ArticleSummary summary)
        {
            var numberSeries = "";
            // The root folder lookup may also fill numberSeries through the ref argument.
            var rootNode = DirectoryDocumentController.GetRootFolderForStorable(_dataCollection, summary, ref numberSeries);
            // Documents and removed documents are merged by hash code, so an entry already present
            // on the summary is not added again; for example with hash codes A and B on the
            // summary and A and C in the control, only C is added.
            foreach (var doc in DirectoryDocumentsUserControl.Documents)
            {
                if (summary.Documents.Count(d => d.Hashcode == doc.Hashcode) == 0)
                {
                    summary.Documents.Add(doc);
                }
            }
            foreach (var doc in DirectoryDocumentsUserControl.RemovedDocuments)
            {
                if (summary.RemovedDocuments.Count(d => d.Hashcode == doc.Hashcode) == 0)
                {
                    summary.RemovedDocuments.Add(doc);
                }
            }

            // With a SharePoint controller the number series is replaced by the article site, the
            // required-documents path and the summary's optimized name-and-number path, combined
            // in that order.
            if (DirectoryDocumentsUserControl.SharepointController != null)
            {
                numberSeries = SharepointController.CombinePaths(
                    SharepointController.CombinePaths(_dataCollection.IxriNoSettings.SharepointArticleSharepointSite,
                        _dataCollection.IxriNoSettings.SharepointArticleRequiredDocumentsPath),summary.NameAndNumberPathOptimized);
            }
            // Kept to detect whether the computed path differs from the stored one.
            var originalDocumentPath = summary.DirectoryDocumentPath;

            // The previous path is passed in as well, so the computation can take it into account.
            summary.DirectoryDocumentPath =
                    DirectoryDocumentController.GetDirectoryDocumentPath(
                        _dataCollection, 
                        numberSeries, 
                        rootNode, 
                        DirectoryDocumentsUserControl.SelectedPath, 
                        DirectoryDocumentsUserControl.SharepointController,
                        summary.DirectoryDocumentPath);
            // Only when an earlier path existed and changed are SharePoint and directory documents
            // rewritten. Replace swaps every occurrence of the old path in each file path, so with
            // old path X/Old and new path X/New the file X/Old/a.pdf becomes X/New/a.pdf, and the
            // document is flagged changed so it is stored again.
            if (!string.IsNullOrEmpty(originalDocumentPath) && originalDocumentPath != summary.DirectoryDocumentPath)
            {
                foreach (var d in summary.Documents)
                {
                    if (d.DocumentType == DocumentType.SharepointDocument ||
                        d.DocumentType == DocumentType.DirectoryDocument)
                    {
                        d.FilePath = d.FilePath.Replace(originalDocumentPath, summary.DirectoryDocumentPath);
                        d.HasChanged = true;
                    }
                }
            }

            // Keeps the control in step with the path that will be stored.
            DirectoryDocumentsUserControl.SelectedPath = summary.DirectoryDocumentPath;
            return true;
        }

        #endregion

        #region TabNotices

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
            summary.Notices = NoticeUserControl.Notices;
            return true;
        }

        #endregion

        #region Suppliers

        private void InitializeTabSuppliers()
        {
            ArticleHandlerSuppliersUserControl.Initialize(this, _dataCollection, _type, true);
            // The supplier tab is hidden unless the user has both READ_PURCHASING_PRICES on
            // ARTICLE and READ on SUPPLIERARTICLE.
            if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ_PURCHASING_PRICES") ||
                !UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "SUPPLIERARTICLE", "READ"))
            {
                TabItemSupplier.Visibility = Visibility.Collapsed;
            }
        }

        private void AugmentFormSuppliers(ArticleSummary summary)
        {
            // Container articles never show suppliers. Otherwise the tab is shown and filled only
            // with both rights; without them the visibility set in InitializeTabSuppliers stays as
            // it was.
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
            // Restriction checks are registered again after the supplier tab's visibility may have
            // changed.
            EnableRestrictionChecks();
        }

        private bool SaveSupplies(ArticleSummary summary)
        {
            ArticleHandlerSuppliersUserControl.Save(summary);
            return true;
        }

        #endregion

        #region TabImages

        private void InitializeTabImages()
        {
            ImageUserControl.Initialize(_dataCollection, this, OwnerType.ArticleSummary);
            ImageUserControl.DefaultImageChangedEvent += ImageUserControl_DefaultImageChangedEvent;
        }

        /// <summary>
        /// Raised by the images tab when the default image changes; the general tab's default image
        /// view is refilled with it, and any exception is logged against the current summary
        /// instead of escaping the event.
        /// </summary>
        private void ImageUserControl_DefaultImageChangedEvent(Image image)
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
        /// The summary takes the control's image list and removed images as they are, replacing its
        /// own lists.
        /// </summary>
        private bool SaveImages(ArticleSummary summary)
        {
            summary.Images = ImageUserControl.Images;
            summary.RemovedImages = ImageUserControl.RemovedImages;
            return true;
        }

        #endregion

        #region TabProcesses

        private void InitializeTabProcesses()
        {
            // The processes control is tied to the application's tab manager and to the process
            // tab's identifier.
            ProcessUserControl.Initialize(this, _dataCollection, TabManager.GetInstantiatedTabManager(), TabManagerTabs.Process.StringValue, true);
        }

        private void AugmentFormProcesses(ArticleSummary summary)
        {
            ProcessUserControl.DisplayProcessesForArticleSummary(_dataCollection, summary);
        }

        #endregion

        /// <summary>
        /// Only the additional-information control is consulted here; Save runs its own per-tab
        /// checks instead.
        /// </summary>
        public bool Validate()
        {
            return ArticleHandlerAdditionalInformationUserControl.IsValid();
        }

        /// <summary>
        /// Copies every tab into the current summary in a fixed order and stores it. A tab that
        /// fails returns false at once, leaving the tabs before it already written to the summary
        /// and nothing stored. Returns true only after the storing processor and the history entry
        /// succeed.
        /// </summary>
        public bool Save()
        {
            //General
            if (!SaveGeneral(_currentStorable))
            {
                return false;
            }

            //Info
            if (!SaveInfo(_currentStorable))
            {
                return false;
            }

            //Details
            DetailsPopupUserControl.Save(_currentStorable);

            //Documents
            if (!SaveDocuments(_currentStorable))
            {
                return false;
            }
            
            //DirectoryDocuments
            if (!SaveDirectoryDocuments(_currentStorable))
            {
                return false;
            }

            _currentStorable.RemovedDocuments.AddRange(DocumentUserControl.RemovedDocuments);
            _currentStorable.RemovedImages.AddRange(ImageUserControl.RemovedImages);

            //Images
            if (!SaveImages(_currentStorable))
            {
                return false;
            }

            //Notices
            if (!SaveNotices(_currentStorable))
            {
                return false;
            }

            //Suppliers
            if (!SaveSupplies(_currentStorable))
            {
                return false;
            }
            // Property values and dangerous goods data are saved without a result; the export
            // control can still stop the save.
            ArticlePropertyValueUserControl.Save(_currentStorable);
            ArticleHandlerDangerousGoodsInformationUserControl.Save(_currentStorable);
            if(!ArticleHandlerDataWarehouseExportUserControl.Save(_currentStorable))
            {
                return false;
            }

            // A summary not yet stored counts as new: it gets the current user as creator and is
            // added to the data collection before storing. A stored summary is flagged as changed
            // instead, so an edit history entry is written.
            var isNew = true;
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
                isNew = false;
            }
            // Both new and existing summaries record the current user as last modifier.
            _currentStorable.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

            try
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Standard);
                SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageSave"));
                if (isNew)
                {
                    var generic = ArticleHandlerIdentificationUserControl.GenericNumber;
                }
                // Storing and the history entry run under a splash screen that the finally block
                // always closes; an exception in either is logged and makes Save return false.
                StoringProcessor.HandleStorable(_currentStorable);
                if (isNew)
                {
                    HistoryHandlerController.CreateHistoryCreated(_dataCollection, HistoryParticipatorType.Article, _currentStorable);
                }
                else
                {
                    HistoryHandlerController.CreateHistoryEdited(_dataCollection, HistoryParticipatorType.Article, _currentStorable);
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

        #region Events

        /// <summary>
        /// The window closes only when Save succeeds; a failed validation leaves it open with the
        /// popup shown by the failing tab.
        /// </summary>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                bool isSaved = Save();
                if (isSaved)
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
        /// Discards the summary's pending changes before closing. Saved stays false, so
        /// Window_Closing can still ask whether to save if the Save button is enabled.
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                _currentStorable.ResetChanges();
                Close();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Saves like the Save button but keeps the window open; Saved stays true afterwards.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                bool isSaved = Save();
                if (isSaved)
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
        /// Runs when the material grouping changes. The selected item's DataContext text is used as
        /// the article group key; a blank key or an unknown group does nothing.
        /// </summary>
        private void CommandArticleGroupChanged_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (ArticleHandlerDefinitionUserControl.MaterialGroupingCombobox.SelectedItem is System.Windows.Controls.ComboBoxItem cbItem)
                {
                    var key = cbItem.DataContext?.ToString();
                    if (!string.IsNullOrWhiteSpace(key))
                    {
                        var selectedArticleGroup = _dataCollection.GetArticleGroup(key);
                        if (selectedArticleGroup != null)
                        {
                            // Each difference from the new group gets its own yes or no question,
                            // so the user can take the discount, the accounts and the cost centers
                            // independently.
                            if (ArticleHandlerPricesUserControl.TextBoxMaximumDiscount.Text.ToDecimal() != selectedArticleGroup.MaximumDiscount)
                            {
                                if (PopupControls.YesNoDialogue(
                                        this,
                                        _dataCollection.Configuration,
                                        _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArticleGroupChangedUpdateMaximumDiscountQuestion"),
                                        _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArticleGroupChangedUpdateMaximumDiscountQuestionHeadline")) == MessageBoxResult.Yes)
                                {
                                    // The N5 format writes the discount with five decimal places,
                                    // so 12.5 becomes 12.50000 in the current culture's notation.
                                    ArticleHandlerPricesUserControl.TextBoxMaximumDiscount.Text = selectedArticleGroup.MaximumDiscount.ToString("N5");
                                }
                            }
                            // Any one of the four income accounts differing from the group
                            // triggers the question, and a yes replaces all four together.
                            if (ArticleHandlerPricesUserControl.AccountSelector.NationalAccount != selectedArticleGroup.NationalIncomeAccount ||
                                ArticleHandlerPricesUserControl.AccountSelector.InternationalAccount != selectedArticleGroup.InternationalIncomeAccount ||
                                ArticleHandlerPricesUserControl.AccountSelector.EconomicUnionAccount != selectedArticleGroup.EconomicUnionIncomeAccount ||
                                ArticleHandlerPricesUserControl.AccountSelector.FiscalUnityAccount != selectedArticleGroup.FiscalUnityIncomeAccount)
                            {
                                if (PopupControls.YesNoDialogue(
                                        this,
                                        _dataCollection.Configuration,
                                        _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArticleGroupChangedUpdateAccountsQuestion"),
                                        _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArticleGroupChangedUpdateAccountsQuestionHeadline")) == MessageBoxResult.Yes)
                                {
                                    ArticleHandlerPricesUserControl.AccountSelector.AugmentForm(selectedArticleGroup.NationalIncomeAccount, selectedArticleGroup.InternationalIncomeAccount,
                                        selectedArticleGroup.EconomicUnionIncomeAccount, selectedArticleGroup.FiscalUnityIncomeAccount);
                                }
                            }
                            // The selected cost center items are compared with the group's values
                            // by reference; a yes sets both selectors.
                            if (ArticleHandlerPricesUserControl.ComboBoxCostCenter.SelectedItem != selectedArticleGroup.CostCenter ||
                                ArticleHandlerPricesUserControl.ComboBoxCounterCostCenter.SelectedItem != selectedArticleGroup.CounterCostCenter)
                            {
                                if (PopupControls.YesNoDialogue(
                                        this,
                                        _dataCollection.Configuration,
                                        _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArticleGroupChangedUpdateCostCenterQuestion"),
                                        _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArticleGroupChangedUpdateCostCenterQuestionHeadline")) == MessageBoxResult.Yes)
                                {
                                    ArticleHandlerPricesUserControl.ComboBoxCostCenter.SelectedItem = selectedArticleGroup.CostCenter;
                                    ArticleHandlerPricesUserControl.ComboBoxCounterCostCenter.SelectedItem = selectedArticleGroup.CounterCostCenter;
                                }
                            }
                            // The transfer flag follows the group without asking, but only when
                            // the Belvidor link is configured.
                            if (_dataCollection.BelvidorOthersConfigured)
                            {
                                ArticleHandlerDefinitionUserControl.CheckBoxTransferToBelvidorOthers.IsChecked = selectedArticleGroup.TransferToBelvidorOthers;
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

        #endregion

        #region Clear Lock

        /// <summary>
        /// Creates the synchronizing log access object used by LockWindow and ReleaseWindow and
        /// binds the clear-lock command and button text. Called from Initialize, so it is ready
        /// before Window_Loaded.
        /// </summary>
        private void InitializeWindowLock()
        {
            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);
            var commandbindingClearLock = new CommandBinding(CommandClearLock, CommandClearLock_Executed, CanClearLock);
            CommandBindings.Add(commandbindingClearLock);
            ButtonClearLock.Command = CommandClearLock;
            ButtonClearLock.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonClearLock");
        }

        /// <summary>
        /// The command is available only when another user holds the lock, a summary exists and the
        /// current user has ADMINISTRATE on ADMINISTRATION. Each query also shows or collapses the
        /// clear-lock area to match.
        /// </summary>
        private void CanClearLock(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _windowIsLocked && _currentStorable != null && 
                           UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ADMINISTRATION", "ADMINISTRATE");
            GridClearLock.Visibility = e.CanExecute ? Visibility.Visible : Visibility.Collapsed;

        }

        private void CommandClearLock_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // After an OK confirmation the lock on the current summary is released through the
                // static call with the data collection.
                if (PopupControls.OkCancelDialogue(this, DataCollection.CurrentInstance.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageClearLock"),
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("TitleClearLock")) == MessageBoxResult.OK)
                {
                    SynchronizingLogDataAccessObject.ReleaseObject(_dataCollection, _currentStorable);
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }


        /// <summary>
        /// Called from Window_Loaded. If another user holds the lock the form turns read-only with
        /// the locked notice followed by that user in parentheses, and the window counts as locked;
        /// otherwise this window takes the lock and remembers that it owns it.
        /// </summary>
        private void LockWindow()
        {
            if (_currentStorable != null)
            {
                string lockedBy = null;
                if (_syncLogDao.ObjectIsLocked(_currentStorable, ref lockedBy))
                {
                    EnableReadOnlyForm(true, $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked")} ({lockedBy})");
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
        /// Releases only a lock this window took; a window opened read-only because of someone
        /// else's lock leaves that lock in place.
        /// </summary>
        private void ReleaseWindow()
        {
            if (_currentStorable != null && _lockedByMe)
            {
                _syncLogDao.ReleaseObject(_currentStorable);
            }
        }

        #endregion

        #region GeneralEvents

        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            try
            {
                this.HideMinimizeButton();
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        /// <summary>
        /// Closes the splash screen opened in Initialize, brings the window to the front and then
        /// tries to lock the summary.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen(true);
                Activate();
                LockWindow();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Releases this window's lock and lets the processes and directory documents controls
        /// clean up. If the window has an owner, its article grid is refreshed after a save and the
        /// owner is activated again.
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
        /// Restores the height stored in the configuration only when it is positive and within
        /// MinHeight and MaxHeight. For example a stored 650 with bounds 400 to 1000 sets Height to
        /// 650, while 0 or 1200 keep the height from the layout.
        /// </summary>
        public void LoadWindowSize()
        {
            if (_dataCollection.Configuration.ArticleStocklessSingleHandlerHeight > 0)
            {
                if (_dataCollection.Configuration.ArticleStocklessSingleHandlerHeight >= MinHeight &&
                    _dataCollection.Configuration.ArticleStocklessSingleHandlerHeight <= MaxHeight)
                {
                    Height = _dataCollection.Configuration.ArticleStocklessSingleHandlerHeight;
                }
            }
        }

        /// <summary>
        /// Called on every size change, so the configuration always holds the latest height for the
        /// next window.
        /// </summary>
        public void SaveWindowSize()
        {
            _dataCollection.Configuration.ArticleStocklessSingleHandlerHeight = Height;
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
        /// Asks whether to save only when the Save button is enabled, the user wants the question
        /// on closing and nothing was saved yet; it is also skipped for an archived or read-only
        /// summary.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (SaveButton.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                {
                    if (_currentStorable == null ||  (_currentStorable != null && !_currentStorable.IsArchived && !IsReadOnly))
                    {
                        var result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, 
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                        // Yes saves and cancels the close if saving fails, keeping the form open
                        // for correction; Cancel keeps the window open; No closes without saving.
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
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Called from Window_Closed after the lock is released; it delegates to the processes and
        /// directory documents controls.
        /// </summary>
        private void CleanUpGarbage()
        {
            ProcessUserControl.CleanUpGarbage();
            DirectoryDocumentsUserControl.CleanUpGarbage();
        }

        #endregion
    }
}
