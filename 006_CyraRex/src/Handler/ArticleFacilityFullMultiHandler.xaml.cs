/*
 * Hosts an editing window for a facility article, either a new one built from defaults or an
 * existing ArticleSummary, and spreads it over tabs backed by child user controls. Each tab
 * follows the same cycle: Initialize wires its control once, AugmentForm copies the article into
 * it, and Save copies the control back into the article. The public Save runs the tab saves in a
 * fixed order, stops at the first failed validation, and then stores the article and writes a
 * history entry. The window also takes a lock on the article while it is open, switching to
 * read-only when another user holds it, and releases the lock on close. Window height is read from
 * and written to the shared configuration.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using IxriNo.Visuals.Resources.Generic;
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaction logic for ArticleFacilityFullMultiHandler.xaml
    /// </summary>
    public partial class ArticleFacilityFullMultiHandler : Window, IStorableHandlerUserControl<ArticleSummary>, IResizableWindow
    {
        #region - Instance Variables -
        /// <summary>
        /// Shared data context given by the caller; translations, settings, rights checks and the
        /// current user all come from it.
        /// </summary>
        private DataCollection _dataCollection;
        private IxriNo.DataWarehouse.Models.Enum.ArticleType _type;
        /// <summary>
        /// The article being edited, which every AugmentForm and Save call reads or writes.
        /// </summary>
        private ArticleSummary _article;
        /// <summary>
        /// Starts as Create or Edit depending on the constructor, and becomes Edit after the first
        /// save of a new article.
        /// </summary>
        private IxriNo.DataWarehouse.Models.Enum.EditMode _editMode;
        private SynchronizingLogDataAccessObject _syncLogDao;
        /// <summary>
        /// Set only when this window took the lock itself, so closing never releases a lock held by
        /// someone else.
        /// </summary>
        private bool _lockedByMe;
        /// <summary>
        /// Set when another user holds the lock; together with the admin right it makes the
        /// clear-lock button visible.
        /// </summary>
        private bool _windowIsLocked;
        #endregion

        #region - Constructors -
        /// <summary>
        /// Create-mode constructor: builds a fresh mass article of the given type from configured
        /// defaults.
        /// </summary>
        public ArticleFacilityFullMultiHandler(DataCollection dataCollection, IxriNo.DataWarehouse.Models.Enum.ArticleType type)
        {
            InitializeComponent();
            _editMode = IxriNo.DataWarehouse.Models.Enum.EditMode.Create;
            // Initialize runs before _article is assigned, so the tab controls are set up before
            // any article exists.
            Initialize(dataCollection, type);
            // The language switch is reset and disabled for a new article.
            ControlTranslator.ResetAndDisableLanguage(ComboBoxLanguage);
            // CanApply reads this flag, so Ctrl+S and the Apply command stay blocked until
            // EnableReadOnlyForm(false) enables the button again.
            ApplyButton.IsEnabled = false;
            if (_article == null)
            {
                // Marked as loaded so nothing tries to load it from storage.
                _article = new ArticleSummary();
                _article.IsLoaded = true;
                _article.ArticleType = _type;
                _article.AssignBulkPrices(_dataCollection.BulkPrices);
                _article.ManagementType = ArticleManagementType.MassArticle;
                _article.IsScanRequired = dataCollection.IxriNoSettings.ArticleScanRequiredDefault;
                _article.IsGeneralKickbackable = ArticleController.GetDefaultIsGeneralKickbackable(_article.ArticleType, _article.ArticleVariation);
                _article.IgnoreForDelivery = ArticleController.GetDefaultIgnoreForDelivery(_article.ArticleType, _article.ArticleVariation);
                // An article ignored for delivery is never shown on the pack list, so that default
                // is forced off.
                if (_article.IgnoreForDelivery)
                {
                    _article.ShowOnPacklist = false;
                }
                AugmentForm(_article);
            }
        }
        /// <summary>
        /// Edit-mode constructor: binds an existing summary and takes its article type from it.
        /// </summary>
        public ArticleFacilityFullMultiHandler(DataCollection dataCollection, ArticleSummary summary)
        {
            InitializeComponent();
            _editMode = IxriNo.DataWarehouse.Models.Enum.EditMode.Edit;
            _article = summary;
            Initialize(dataCollection, summary.ArticleType);
            // The variation cannot change on an existing article; Initialize has already collapsed
            // this combobox.
            ArticleHandlerDefinitionUserControl.ArticleVariationComboBox.IsEnabled = false;
            AugmentForm(summary);
        }
        #endregion

        #region - IStorableHandlerUserControl Members -

        public ArticleSummary CurrentStorable
        {
            get { return _article; }
        }

        public string InfoMessage { get; set; }
        public bool Saved { get; set; }

        #endregion

        #region - Commands -
        /// <summary>
        /// Routed commands bound in HandleCommandBindings and InitializeWindowLock; they connect
        /// buttons and key gestures to the handlers.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        public RoutedCommand CommandClearLock = new RoutedCommand();

        /// <summary>
        /// Binds each command to its handler and button; Save can only execute while the form is
        /// not read-only.
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBinding cbs = new CommandBinding(CommandSave, SaveButton_Click, (s, e) => e.CanExecute = !IsReadOnly);
            this.CommandBindings.Add(cbs);
            SaveButton.Command = CommandSave;

            CommandBinding cbc = new CommandBinding(CommandCancel, CancelButton_Click);
            this.CommandBindings.Add(cbc);
            CancelButton.Command = CommandCancel;

            CommandBinding cba = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            this.CommandBindings.Add(cba);
            ApplyButton.Command = CommandApply;

            // Ctrl+S applies without closing, Ctrl+Return saves and closes, and Escape cancels.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Apply availability mirrors the button's IsEnabled state, which the constructor and
        /// EnableReadOnlyForm set.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplyButton.IsEnabled;
        }

        #endregion
        #region - Private Methods -

        /// <summary>
        /// One-time setup shared by both constructors: shows a splash screen, translates,
        /// initializes every tab control, adjusts fields for facility articles, binds commands,
        /// prepares locking and restores the window height. The splash screen started here is
        /// stopped in Window_Loaded.
        /// </summary>
        private void Initialize(DataCollection dataCollection, IxriNo.DataWarehouse.Models.Enum.ArticleType type)
        {
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Standard);
            SplashScreenFactory.SetCurrentStateInfo(dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));
            _dataCollection = dataCollection;
            _type = type;
            Translate(dataCollection);
            InitializeTabGeneral();
            InitializeTabSellingStock();
            InitializeTabInfo();
            // A single SharePoint controller is created and shared by the Documents and Directory
            // Documents tabs.
            SharepointController sharepointController = SharepointController.InitializeSharepointControllerForArticle(_dataCollection);
            InitializeTabDocuments(sharepointController);
            InitializeTabDirectoryDocuments(sharepointController);
            InitializeTabImages();
            InitializeTabNotices();
            InitializeTabSuppliers();
            ArticlePropertyValueUserControl.Initialize(_dataCollection, this);
            HistoryUserControl.Initialize(this, _dataCollection);
            // The article number is editable and white, while the serial number and variation
            // fields are hidden for this kind of article.
            ArticleHandlerIdentificationUserControl.ArticleNumberTextBox.IsReadOnly = false;
            ArticleHandlerIdentificationUserControl.ArticleNumberTextBox.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 255, 255));
            ArticleHandlerIdentificationUserControl.LabelSerialNumber.Visibility = Visibility.Collapsed;
            ArticleHandlerIdentificationUserControl.TextBoxSerialNumber.Visibility = Visibility.Collapsed;
            ArticleHandlerDefinitionUserControl.ArticleVariationComboBox.Visibility = Visibility.Collapsed;
            ArticleHandlerDefinitionUserControl.ArticleVariationLabel.Visibility = Visibility.Collapsed;

            ControlTranslator.InitializeComboBoxLanguage(ComboBoxLanguage, new SelectionChangedEventHandler(ComboBoxLanguage_SelectionChanged));

            // Must run before InitializeWindowLock, which adds the clear-lock binding to the same
            // CommandBindings collection.
            HandleCommandBindings();

            InitializeWindowLock();
            LoadWindowSize();

            EnableRestrictionChecks();
        }

        /// <summary>
        /// Registers each tab with the restriction controller under a fixed key, scoped to the
        /// ArticleSummary owner type.
        /// </summary>
        private void EnableRestrictionChecks()
        {
            RestrictionController.EnableRestrictionChecks(TabItemDirectoryDocuments, IxriNo.DataWarehouse.Models.Enum.OwnerType.ArticleSummary, "TabItemDirectoryDocuments");
            RestrictionController.EnableRestrictionChecks(TabItemDocuments, IxriNo.DataWarehouse.Models.Enum.OwnerType.ArticleSummary, "TabItemDocuments");
            RestrictionController.EnableRestrictionChecks(TabItemGeneral, IxriNo.DataWarehouse.Models.Enum.OwnerType.ArticleSummary, "TabItemGeneral");
            RestrictionController.EnableRestrictionChecks(TabItemSellingStock, IxriNo.DataWarehouse.Models.Enum.OwnerType.ArticleSummary, "TabItemSellingStock");
            RestrictionController.EnableRestrictionChecks(TabItemHistory, IxriNo.DataWarehouse.Models.Enum.OwnerType.ArticleSummary, "TabItemHistory");
            RestrictionController.EnableRestrictionChecks(TabItemImages, IxriNo.DataWarehouse.Models.Enum.OwnerType.ArticleSummary, "TabItemImages");
            RestrictionController.EnableRestrictionChecks(TabItemInfo, IxriNo.DataWarehouse.Models.Enum.OwnerType.ArticleSummary, "TabItemInfo");
            RestrictionController.EnableRestrictionChecks(TabItemNotices, IxriNo.DataWarehouse.Models.Enum.OwnerType.ArticleSummary, "TabItemNotices");
            RestrictionController.EnableRestrictionChecks(TabItemSupplier, IxriNo.DataWarehouse.Models.Enum.OwnerType.ArticleSummary, "TabItemSupplier");
            RestrictionController.EnableRestrictionChecks(TabItemPropertyValues, IxriNo.DataWarehouse.Models.Enum.OwnerType.ArticleSummary, "TabItemPropertyValues");
        }

        /// <summary>
        /// Switches the global UI language to the selected translation collection and refills the
        /// General and Info tabs so their translated content follows it.
        /// </summary>
        private void ComboBoxLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ComboBoxLanguage.SelectedItem != null)
            {
                IxriNo.DataWarehouse.Controller.TranslationController.CurrentUILanguage = ((IxriNo.DataWarehouse.Models.Translation.TranslationCollection)ComboBoxLanguage.SelectedItem);

                if (_article != null)
                {
                    // Both refills run through the window's dispatcher.
                    this.Dispatcher.Invoke(() =>
                    {
                        AugmentFormGeneral(_article);
                        AugmentFormInfo(_article);
                    });
                }

            }
        }

        #region - Form Fields State, Property State and Main Tab Methods -

        public bool IsReadOnly { get; private set; }
        public object TabToOpen { get; set; }
        public object ObjectToSelect { get; set; }

        #endregion

        /// <summary>
        /// En- or disable the form for editing
        /// </summary>
        /// <param name="isReadOnly">true: the form is not editable, false: it's editable</param>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            // The Save command's CanExecute reads this property, so setting it also decides
            // whether Ctrl+Return works.
            IsReadOnly = isReadOnly;
            // The notice banner appears only when the form is read-only and a non-empty message is
            // given; in every other case it is collapsed.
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
            ArticleHandlerDetailsUserControl.EnableReadOnlyForm(isReadOnly);
            ArticleHandlerDimensionsUserControl.EnableReadOnlyForm(isReadOnly);
            ArticleHandlerIdentificationUserControl.EnableReadOnlyForm(isReadOnly);
            ArticleHandlerSellingStockUserControl.EnableReadOnlyForm(isReadOnly);
            ArticleHandlerInfoUserControl.EnableReadOnlyForm(isReadOnly);

            // These child controls also receive the message so they can show it themselves.
            ArticleHandlerSuppliersUserControl.EnableReadOnlyForm(isReadOnly, readOnlyMessage);
            DocumentUserControl.EnableReadOnlyForm(isReadOnly);
            ImageUserControl.EnableReadOnlyForm(isReadOnly, readOnlyMessage);
            NoticeUserControl.EnableReadOnlyForm(isReadOnly, readOnlyMessage);
            ArticlePropertyValueUserControl.EnableReadOnlyForm(isReadOnly, readOnlyMessage);

            // Language, Save and Apply are enabled exactly when the form is editable, which also
            // re-enables Apply after the create constructor turned it off.
            ComboBoxLanguage.IsEnabled = !isReadOnly;
            SaveButton.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
        }


        #region - Form Methods -
        /// <summary>
        /// Applies translations to the window title, each tab header and the three buttons, looked
        /// up by fixed resource keys.
        /// </summary>
        private void Translate(DataCollection dataCollection)
        {
            ControlTranslator cc = ControlTranslator.Instance(dataCollection);
            cc.TranslateWindow(this, "ArticleEditor");
            cc.TranslateTabItem(this.TabItemGeneral, "TabItemGeneral");
            cc.TranslateTabItem(this.TabItemSellingStock, "TabItemSellingStock");
            cc.TranslateTabItem(this.TabItemInfo, "TabItemInfo");
            cc.TranslateTabItem(this.TabItemDirectoryDocuments, "TabItemDirectoryDocuments");
            cc.TranslateTabItem(this.TabItemDocuments, "TabItemDocuments");
            cc.TranslateTabItem(this.TabItemImages, "TabItemImages");
            cc.TranslateTabItem(this.TabItemSupplier, "Suppliers");
            cc.TranslateTabItem(this.TabItemHistory, "TabItemHistory");
            cc.TranslateTabItem(this.TabItemNotices, "TabItemNotices");
            cc.TranslateTabItem(this.TabItemPropertyValues, "TabItemGenericProperties");

            cc.TranslateButton(this.SaveButton, "ButtonSave");
            cc.TranslateButton(this.CancelButton, "ButtonCancel");
            cc.TranslateButton(this.ApplyButton, "ButtonApply");
        }

        /// <summary>
        /// Fills every tab from the summary and sets the window title; called by both constructors
        /// and again after a new article's first save.
        /// </summary>
        public void AugmentForm(ArticleSummary summary)
        {
            this.Title = ArticleSummaryController.GetWindowTitle(summary);
            AugmentFormGeneral(summary);
            AugmentFormSellingStock(summary);
            AugmentFormInfo(summary);

            AugmentFormDocuments(summary);
            AugmentFormDirectoryDocuments(summary);
            AugmentFormImages(summary);
            AugmentFormSuppliers(summary);
            AugmentFormNotices(summary);

            // The property values control always receives the Facilities article type's numeric
            // value, whatever _type is, together with the summary's management type.
            ArticlePropertyValueUserControl.AugmentForm(summary, IxriNo.DataWarehouse.Models.Enum.ArticleType.Facilities.NumericValue, summary.ManagementType);

            // The history tab is linked to the article through its hashcode.
            HistoryUserControl.OwnerHashcode = summary.Hashcode;
            HistoryUserControl.ParticipatorType = HistoryParticipatorType.Article;
            HistoryUserControl.IsHistoryEnableable = true;

            // An archived article opens read-only; when a reason is present, the notice becomes
            // the archived text, the translated reason label and the reason joined by spaces.
            if (summary.IsArchived)
            {
                string message = _dataCollection.GetTranslation("InfoNoticeArticleArchived");
                if (!string.IsNullOrEmpty(summary.ArchivedReason))
                {
                    message = string.Format("{0} {1} {2}", message, _dataCollection.GetTranslation("FormReason"), summary.ArchivedReason);
                }
                this.EnableReadOnlyForm(true, message);
            }
        }
        #endregion

        #region - Handling of Tab "General" -
        /// <summary>
        /// Sets up the five General-tab controls for mass articles of the current type; only the
        /// identification control receives the edit mode.
        /// </summary>
        private void InitializeTabGeneral()
        {
            ArticleHandlerDefinitionUserControl.Initialize(this, _dataCollection, _type, null, true, ArticleManagementType.MassArticle);
            ArticleHandlerIdentificationUserControl.Initialize(this, _dataCollection, _type, _editMode, false);
            ArticleHandlerDimensionsUserControl.Initialize(this, _dataCollection, _type, true);
            ArticleHandlerAdditionalInformationUserControl.Initialize(this, _dataCollection, _type, true);
            ArticleHandlerDetailsUserControl.Initialize(this, _dataCollection, _type, true);
        }

        /// <summary>
        /// The language handler also calls this, so it must be safe to run again on an already
        /// filled form.
        /// </summary>
        private void AugmentFormGeneral(ArticleSummary summary)
        {
            ArticleHandlerDefaultImageUserControl.AugmentForm(summary);
            ArticleHandlerDefinitionUserControl.AugmentForm(summary);
            ArticleHandlerIdentificationUserControl.AugmentForm(summary);
            ArticleHandlerDimensionsUserControl.AugmentForm(summary);
            ArticleHandlerAdditionalInformationUserControl.AugmentForm(summary);
            ArticleHandlerDetailsUserControl.AugmentForm(summary);
        }

        /// <summary>
        /// Validates the Definition and Identification controls and appends their messages to
        /// errorMessage. Both checks always run, so the user sees every error at once rather than
        /// only the first.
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

            errorMessage = sb.ToString();
            return isValid;
        }
        /// <summary>
        /// Validates the General tab and, when it passes, writes all five General controls into the
        /// summary. On failure it selects the General tab, shows the collected errors and returns
        /// false, which makes Save stop.
        /// </summary>
        private bool SaveGeneral(ArticleSummary summary)
        {
            string errorMessage = string.Empty;
            bool isValid = TabGeneralIsValid(ref errorMessage);

            if (isValid)
            {
                ArticleHandlerDefinitionUserControl.Save(summary, true);
                ArticleHandlerIdentificationUserControl.Save(summary);
                ArticleHandlerDimensionsUserControl.Save(summary);
                ArticleHandlerAdditionalInformationUserControl.Save(summary);
                ArticleHandlerDetailsUserControl.Save(summary);
                return isValid;
            }

            TabControl.SelectedItem = TabItemGeneral;
            PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
            return isValid;
        }

        /// <summary>
        /// Guards the General tab: leaving it while it is invalid sends the user back, and leaving
        /// it valid while the article is new triggers the first save.
        /// </summary>
        private void TabControl_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // SelectionChanged bubbles up from nested selectors such as comboboxes, so only
                // events raised by the TabControl itself are handled here.
                if (e.OriginalSource != null && e.OriginalSource.GetType() == typeof(TabControl))
                {
                    if (e.RemovedItems != null)
                    {
                        if (e.RemovedItems.Count > 0 && e.RemovedItems[0].GetType() == typeof(TabItem))
                        {
                            string errorMessage = string.Empty;
                            // Setting SelectedItem back to General raises this handler again, but
                            // General is then the added item rather than the removed one, so the
                            // check does not repeat.
                            if ((TabItem)e.RemovedItems[0] == TabItemGeneral && !TabGeneralIsValid(ref errorMessage))
                            {
                                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
                                TabControl.SelectedItem = TabItemGeneral;
                                return;
                            }

                            // Validation runs a second time here; errorMessage may already hold
                            // text but is not used on this path.
                            if ((TabItem)e.RemovedItems[0] == TabItemGeneral && TabGeneralIsValid(ref errorMessage) && _editMode == IxriNo.DataWarehouse.Models.Enum.EditMode.Create)
                            {
                                // A successful first save moves the window into edit mode and
                                // refills the form from the stored article.
                                if (Save())
                                {
                                    UpdateAfterFirstSave();
                                    AugmentForm(_article);
                                }
                            }
                        }
                    }
                    // Marking the event handled keeps the tab change from bubbling further up.
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);

            }
        }

        /// <summary>
        /// After a new article is stored for the first time, the window locks it, switches to Edit
        /// and tells the identification control so it can adjust to edit mode.
        /// </summary>
        private void UpdateAfterFirstSave()
        {
            LockWindow();
            _editMode = IxriNo.DataWarehouse.Models.Enum.EditMode.Edit;
            ArticleHandlerIdentificationUserControl.UpdateEditMode(_editMode);
        }
        #endregion

        #region - Handling of Tab "Selling Stock" -

        /// <summary>
        /// This tab's control is initialized with the SELLING article type rather than the window's
        /// own type.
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
        /// Has no validation step of its own and always reports success.
        /// </summary>
        private bool SaveSellingStock(ArticleSummary summary)
        {
            ArticleHandlerSellingStockUserControl.Save(summary);
            return true;
        }
        #endregion

        #region - Handling of Tab "Info" -
        private void InitializeTabInfo()
        {
            ArticleHandlerInfoUserControl.Initialize(this, _dataCollection, _type, true);
        }

        private void AugmentFormInfo(ArticleSummary summary)
        {
            ArticleHandlerInfoUserControl.AugmentForm(summary);
        }

        /// <summary>
        /// Does not add any checks, so it always returns true with errorMessage unchanged.
        /// </summary>
        private bool TabInfoIsValid(ref string errorMessage)
        {
            StringBuilder sb = new StringBuilder(errorMessage);
            bool isValid = true;

            errorMessage = sb.ToString();

            return isValid;
        }

        /// <summary>
        /// Same pattern as SaveGeneral: save on success, otherwise select the Info tab and show the
        /// errors.
        /// </summary>
        private bool SaveInfo(ArticleSummary summary)
        {
            string errorMessage = string.Empty;
            bool isValid = TabInfoIsValid(ref errorMessage);

            if (isValid)
            {
                ArticleHandlerInfoUserControl.Save(summary);
                return isValid;
            }

            TabControl.SelectedItem = TabItemInfo;
            PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
            return isValid;
        }
        #endregion

        #region - Handling of Tab "Documents" -
        /// <summary>
        /// Wires the document control to this article and forwards material grouping changes from
        /// the Definition control to it.
        /// </summary>
        private void InitializeTabDocuments(SharepointController sharepointController)
        {
            // In create mode _article is still null when this runs, because Initialize is called
            // before the constructor assigns it.
            DocumentUserControl.Initialize(_dataCollection, this, IxriNo.DataWarehouse.Models.Enum.OwnerType.ArticleSummary, _article, sharepointController);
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
        /// On success the document control commits first, and its current and removed lists are
        /// then copied onto the summary.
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
                return isValid;
            }

            TabControl.SelectedItem = TabItemDocuments;
            PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
            return isValid;
        }
        #endregion

        #region - Handling of Tab "Directory Documents" -
        /// <summary>
        /// Whether the directory documents control is editable depends on the ARTICLE EDIT right of
        /// the current user.
        /// </summary>
        private void InitializeTabDirectoryDocuments(SharepointController sharepointController)
        {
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
        /// Merges the directory tab's added and removed documents into the summary, recalculates
        /// the directory document path and rebases affected file paths; it always returns true.
        /// This runs after SaveDocuments, so it adds to the lists that step has just assigned.
        /// </summary>
        private bool SaveDirectoryDocuments(ArticleSummary summary)
        {
            string sharepointSelectedFolder = string.Empty;
            // Returns the root folder and may also fill sharepointSelectedFolder through the ref
            // parameter.
            string sharepointRootFolder = DirectoryDocumentController.GetRootFolderForStorable(_dataCollection, summary, ref sharepointSelectedFolder);

            foreach (Document doc in DirectoryDocumentsUserControl.Documents)
            {
                // Documents are matched by Hashcode, so a document already on the summary is not
                // added twice; the removed list is merged the same way.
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

            // When SharePoint is in use, the selected folder is replaced by site plus
            // required-documents path plus the article's path-optimized name and number.
            if (DirectoryDocumentsUserControl.SharepointController != null)
            {
                sharepointSelectedFolder = SharepointController.CombinePaths(SharepointController.CombinePaths(_dataCollection.IxriNoSettings.SharepointArticleSharepointSite, _dataCollection.IxriNoSettings.SharepointArticleRequiredDocumentsPath), summary.NameAndNumberPathOptimized);
            }

            string oldDirectoryDocumentPath = summary.DirectoryDocumentPath;
            summary.DirectoryDocumentPath = DirectoryDocumentController.GetDirectoryDocumentPath(_dataCollection, sharepointSelectedFolder,
                sharepointRootFolder, DirectoryDocumentsUserControl.SelectedPath, DirectoryDocumentsUserControl.SharepointController,
                summary.DirectoryDocumentPath);
            // When the directory path changes, the file paths of SharePoint and directory
            // documents are rebased by string replace. For example, a path under "A\X" becomes
            // "B\X" when the path changes from "A" to "B". Nothing is rebased when the old path
            // is empty.
            if (!string.IsNullOrEmpty(oldDirectoryDocumentPath) && oldDirectoryDocumentPath != summary.DirectoryDocumentPath)
            {
                foreach (Document doc in summary.Documents)
                {
                    if (doc.DocumentType == DocumentType.SharepointDocument || doc.DocumentType == DocumentType.DirectoryDocument)
                    {
                        doc.FilePath = doc.FilePath.Replace(oldDirectoryDocumentPath, summary.DirectoryDocumentPath);
                        doc.HasChanged = true;
                    }
                }
            }
            // Points the control back at the final path so a later save compares against it.
            DirectoryDocumentsUserControl.SelectedPath = summary.DirectoryDocumentPath;
            return true;
        }
        #endregion

        #region - Handling of Tab "Notices" -
        /// <summary>
        /// Notices are handled by the shared notice control, scoped to the ArticleSummary owner
        /// type.
        /// </summary>
        private void InitializeTabNotices()
        {
            NoticeUserControl.Initialize(_dataCollection,this,OwnerType.ArticleSummary);
        }

        private void AugmentFormNotices(ArticleSummary summary)
        {
            NoticeUserControl.Notices = summary.Notices;
        }

        /// <summary>
        /// Copies the notice list straight back onto the summary; there is no validation.
        /// </summary>
        private bool SaveNotices(ArticleSummary summary)
        {
            summary.Notices = NoticeUserControl.Notices;
            return true;
        }

        #endregion

        #region - Handling of Tab "Images" -
        private void InitializeTabImages()
        {
            ImageUserControl.Initialize(_dataCollection, this, IxriNo.DataWarehouse.Models.Enum.OwnerType.ArticleSummary);
            this.ImageUserControl.DefaultImageChangedEvent += ImageUserControl_DefaultImageChangedEvent;
        }

        /// <summary>
        /// Keeps the default-image preview on the General tab in step with the default chosen on
        /// the Images tab; errors are logged rather than passed on.
        /// </summary>
        void ImageUserControl_DefaultImageChangedEvent(IxriNo.DataWarehouse.Models.Storable.Image image)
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
        /// Copies the current and removed images back onto the summary; always succeeds.
        /// </summary>
        private bool SaveImages(ArticleSummary summary)
        {
            summary.Images = ImageUserControl.Images;
            summary.RemovedImages = ImageUserControl.RemovedImages;
            return true;
        }
        #endregion

        #region - Handling of Tab "Suppliers" -
        /// <summary>
        /// The Suppliers tab stays visible only when the user has both the purchasing-price read
        /// right and the supplier-article read right; if either is missing it is collapsed.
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

        private void AugmentFormSuppliers(ArticleSummary summary)
        {
            ArticleHandlerSuppliersUserControl.AugmentForm(summary);
        }

        /// <summary>
        /// Writes supplier data into the summary without validation and always returns true.
        /// </summary>
        private bool SaveSupplies(ArticleSummary summary)
        {
            ArticleHandlerSuppliersUserControl.Save(summary);
            return true;
        }
        #endregion

        /// <summary>
        /// prooves the validity of the form
        /// </summary>
        /// <returns>true: the form is valid and could be saved, false: the form is invalid</returns>
        public bool Validate()
        {
            // Uses && so evaluation stops at the first invalid control. Save does not call this
            // method; it validates only the General, Info and Documents tabs.
            return (ArticleHandlerAdditionalInformationUserControl.IsValid() &&
                ArticleHandlerDetailsUserControl.IsValid() &&
                ArticleHandlerDimensionsUserControl.IsValid() &&
                ArticleHandlerInfoUserControl.IsValid() &&
                ArticleHandlerSuppliersUserControl.IsValid());
        }

        /// <summary>
        /// Save the current state of the UserControl
        /// </summary>
        /// <returns>true if form was saved successfully. False if form validation failed.</returns>
        public bool Save()
        {

            // Tabs are saved in a fixed order, and the first one that returns false ends Save
            // before anything is stored. Only General, Info and Documents can fail here; for
            // example, an invalid General tab leaves the other tabs and the store untouched.
            if (!SaveGeneral(_article))
            {

                return false;
            }
            if (!SaveSellingStock(_article))
            {

                return false;
            }
            if (!SaveInfo(_article))
            {

                return false;
            }
            if (!SaveDocuments(_article))
            {

                return false;
            }
            if (!SaveDirectoryDocuments(_article))
            {

                return false;
            }
            if (!SaveImages(_article))
            {

                return false;
            }
            if (!SaveSupplies(_article))
            {

                return false;

            }

            if (!SaveNotices(_article))
            {

                return false;

            }
            // Property values are saved without a return value check, just before the article is
            // stored.
            ArticlePropertyValueUserControl.Save(_article);

            bool isNew = true;
            // A new article is registered in the shared data collection with HasChanged cleared
            // and its creator recorded; an existing one is flagged as changed so it gets written.
            // isNew also decides which history entry is written.
            if (!_article.IsStored)
            {
                _article.IsStored = false;
                _article.HasChanged = false;
                _article.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                _dataCollection.AddUnique(_article);
            }
            else
            {
                _article.IsStored = true;
                _article.HasChanged = true;
                isNew = false;
            }
            _article.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
            try
            {
                // A splash screen covers the store; the finally block stops it whether storing
                // succeeds or throws.
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Standard);
                SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageSave"));

                // Any exception from storing or history writing is logged and turns into a false
                // result instead of propagating.
                StoringProcessor.HandleStorable(_article);

                if (isNew)
                {
                    HistoryHandlerController.CreateHistoryCreated(_dataCollection, HistoryParticipatorType.Article, _article);
                }
                else
                {
                    HistoryHandlerController.CreateHistoryEdited(_dataCollection, HistoryParticipatorType.Article, _article);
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
                SplashScreenFactory.StopSplashScreen(false, null);

            }

        }

        #region - Event Handlers - Click

        /// <summary>
        /// Closes the window only after a successful save; Saved tells Window_Closed to refresh the
        /// owner's article grid and keeps Window_Closing from asking again.
        /// </summary>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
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
        /// Discards the unsaved edits on the article before closing, so the caller's object goes
        /// back to its stored state.
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                _article.ResetChanges();
                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Saves without closing, so the user can go on editing.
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
        #endregion

        #region - Locking -
        /// <summary>
        /// Creates the lock data access object used by LockWindow and ReleaseWindow, and binds the
        /// clear-lock command and its translated button text.
        /// </summary>
        private void InitializeWindowLock()
        {
            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);

            CommandBinding cbs = new CommandBinding(CommandClearLock, CommandClearLock_Executed);
            cbs.CanExecute += CanClearLock;
            this.CommandBindings.Add(cbs);
            ButtonClearLock.Command = CommandClearLock;
            ButtonClearLock.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonClearLock");
        }

        /// <summary>
        /// Clearing another user's lock requires that this window found the article locked, that an
        /// article exists, and that the user has the ADMINISTRATION ADMINISTRATE right. The same
        /// result shows or hides the clear-lock panel, so the panel's visibility follows every
        /// CanExecute query.
        /// </summary>
        private void CanClearLock(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (_windowIsLocked && _article != null && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ADMINISTRATION", "ADMINISTRATE"));
            GridClearLock.Visibility = (e.CanExecute) ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// After the user confirms, the lock is released through the static method; this window's
        /// read-only state and flags are left as they are.
        /// </summary>
        private void CommandClearLock_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (PopupControls.OkCancelDialogue(this, IxriNo.DataWarehouse.DataCollection.CurrentInstance.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageClearLock"),
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("TitleClearLock")) == MessageBoxResult.OK)
                {
                    SynchronizingLogDataAccessObject.ReleaseObject(_dataCollection, _article);
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }


        /// <summary>
        /// Checks whether someone else holds the article. If so, the form becomes read-only with a
        /// notice naming the holder; otherwise this window takes the lock and records that it owns
        /// it. Called on load and again after a new article's first save.
        /// </summary>
        private void LockWindow()
        {
            if (_article != null)
            {
                string lockedBy = null;
                if (_syncLogDao.ObjectIsLocked(_article, ref lockedBy))
                {
                    this.EnableReadOnlyForm(true, string.Format("{0} ({1})", _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"), lockedBy));
                    _windowIsLocked = true;
                }
                else
                {
                    _syncLogDao.LockObject(_article);
                    _lockedByMe = true;
                }
            }
        }

        /// <summary>
        /// Releases the lock only when this window took it, leaving locks held by other users
        /// untouched.
        /// </summary>
        private void ReleaseWindow()
        {
            if (_article != null && _lockedByMe)
            {
                _syncLogDao.ReleaseObject(_article);
            }
        }

        #endregion

        #endregion

        #region - Event Handlers - Generic -

        /// <summary>
        /// Runs once the window handle exists, which the minimize-button removal needs.
        /// </summary>
        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            try
            {
                this.HideMinimizeButton();
            }
            catch (System.Exception ex)
            {
                ex.Log(null);
            }
        }

        /// <summary>
        /// Stops the splash screen that Initialize started, brings the window to the front and
        /// takes the article lock.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen(true, null);
                this.Activate();
                LockWindow();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Refreshes the owner's article grid only after a save, gives focus back to the owner and
        /// then releases this window's lock.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                if (Owner != null)
                {
                    if (Saved)
                    {
                        TabManager.Instance(Owner, null, _dataCollection).RefreshDataGrid(TabManagerTabs.Article);
                    }
                    Owner.Activate();
                }
                ReleaseWindow();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }

        }
        #endregion

        #region - IResizableWindow -
        /// <summary>
        /// Restores the stored height only when it is positive and within MinHeight and MaxHeight.
        /// For example, with a MaxHeight of 900 a stored 1200 is ignored and the XAML height is
        /// kept.
        /// </summary>
        public void LoadWindowSize()
        {
            if (_dataCollection.Configuration.ArticleFacilityFullMultiHandlerHeight > 0 &&
               _dataCollection.Configuration.ArticleFacilityFullMultiHandlerHeight >= this.MinHeight &&
               _dataCollection.Configuration.ArticleFacilityFullMultiHandlerHeight <= this.MaxHeight)
            {
                this.Height = _dataCollection.Configuration.ArticleFacilityFullMultiHandlerHeight;
            }
        }

        /// <summary>
        /// Called on every size change, so the configuration always holds the latest height.
        /// </summary>
        public void SaveWindowSize()
        {
            _dataCollection.Configuration.ArticleFacilityFullMultiHandlerHeight = this.Height;
        }
        #endregion

        #region -Event Handlers -Size, Closing -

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
        /// Asks whether to save only when saving is possible, the user's setting asks for the
        /// question and nothing has been saved yet. Yes saves and keeps the window open if saving
        /// fails, No closes without saving, and Cancel keeps it open.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (this.SaveButton.IsEnabled && IxriNo.DataWarehouse.DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                {
                    MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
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
        #endregion
    }
}
