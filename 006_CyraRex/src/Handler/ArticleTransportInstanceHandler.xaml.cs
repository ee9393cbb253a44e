/*
 * A WPF window that edits one transport article instance across tabs, each tab backed by its own
 * user control. The constructor runs Initialize, which shows a splash screen, translates the
 * window, sets up the tabs, command bindings, window lock and stored height. It then runs
 * AugmentForm, which fills every tab from the article. Window_Loaded closes the splash and tries
 * to lock the article for this user, and Window_Closed releases that lock again. Save, Apply and
 * the closing prompt all go through Save, which writes each tab back into the same ArticleInstance
 * in a fixed order and then persists it unless the window edits only a summary.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Import;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using IxriNo.Visuals.Resources.Generic;
using CyraRex.Buttons;
using CyraRex.Controller;
using CyraRex.Models;
using CyraRex.Resources;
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
    /// Interaktionslogik für ArticleTransportInstanceHandler.xaml
    /// </summary>
    public partial class ArticleTransportInstanceHandler : Window, INotificationWindow, IStorableHandlerUserControl<ArticleInstance>, IResizableWindow
    {
        #region Variables

        /// <summary>
        /// Each window gets its own command instances. HandleCommandBindings binds the save, cancel
        /// and apply commands to buttons and key gestures, and InitializeWindowLock binds the
        /// clear-lock command.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        public RoutedCommand CommandClearLock = new RoutedCommand();

        /// <summary>
        /// Set in Initialize before any tab is set up; every tab control, rights check and
        /// translation lookup reads it.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Taken from article.Summary.ArticleType and passed to the General and Info tab controls
        /// when they are initialized.
        /// </summary>
        private ArticleType _type;
        /// <summary>
        /// The instance being edited, returned by CurrentStorable. Every Save step writes into this
        /// same object, so a step that fails leaves earlier steps' changes on it.
        /// </summary>
        private ArticleInstance _article;
        /// <summary>
        /// When true, Save only writes the form into _article and skips SaveSingleArticle, so
        /// persisting is left to whoever holds CurrentStorable.
        /// </summary>
        private bool _summaryEdit;

        /// <summary>
        /// Created in InitializeWindowLock and used by LockWindow and ReleaseWindow.
        /// </summary>
        private SynchronizingLogDataAccessObject _syncLogDao;
        /// <summary>
        /// Set only when LockWindow took the lock itself, so ReleaseWindow never drops a lock that
        /// another user holds.
        /// </summary>
        private bool _lockedByMe = false;
        /// <summary>
        /// Set when LockWindow finds the article already locked. CanClearLock needs it before it
        /// offers the clear-lock button.
        /// </summary>
        private bool _windowIsLocked = false;

        #endregion

        #region Properties

        /// <summary>
        /// Aktuelles storableObj welches im Dialog ausgewählt wurde
        /// </summary>
        public ArticleInstance CurrentStorable { get { return _article; } }
        /// <summary>
        /// Eine evtl generierte InfoMessage
        /// </summary>
        public string InfoMessage { get; set; }
        /// <summary>
        /// Zeigt an ob gespeichert wurde
        /// </summary>
        public bool Saved { get; set; }

        #endregion

        #region Ctor

        /// <summary>
        /// Der Konstruktor des Artikelhandlers im single Modus
        /// </summary>
        /// <param name="dataCollection"></param>
        /// <param name="article"></param>
        /// <param name="summaryEdit"></param>
        public ArticleTransportInstanceHandler(DataCollection dataCollection, ArticleInstance article, bool summaryEdit = false)
        {
            // Must run first so the named tab controls exist before Initialize and AugmentForm
            // touch them.
            this.InitializeComponent();

            // Assigned before Initialize because InitializeTabDocuments passes _article to the
            // document control.
            _article = article;

            // Initialize sets _dataCollection, so the rights check below has to come after this
            // call.
            Initialize(dataCollection, article.Summary.ArticleType);

            // Without the READ right on reports, the statistics tab is hidden but still
            // initialized and filled.
            if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Reports, "READ"))
                TabItemStatistic.Visibility = Visibility.Collapsed;

            // Hides the image used to get an article number on the identification control, because
            // this window edits an existing instance.
            ArticleHandlerIdentificationUserControl.ImageGetArticleNumber.Visibility = Visibility.Collapsed;

            // Save reads this flag later to decide whether to persist the article or only update
            // it in memory.
            _summaryEdit = summaryEdit;
            AugmentForm(article);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Each CanExecute mirrors its button's IsEnabled, so the key gestures stop working as soon
        /// as EnableReadOnlyForm disables the buttons. Cancel has no CanExecute handler and so is
        /// always available.
        /// </summary>
        public void HandleCommandBindings()
        {
            // SaveButton_Click is reached either by the button or by Ctrl+Enter, and it saves and
            // then closes the window.
            var commandBindingSave = new CommandBinding(CommandSave, SaveButton_Click, (s, ev) => ev.CanExecute = SaveButton.IsEnabled);
            CommandBindings.Add(commandBindingSave);
            SaveButton.Command = CommandSave;

            var commandBindingCancel = new CommandBinding(CommandCancel, CancelButton_Click);
            CommandBindings.Add(commandBindingCancel);
            CancelButton.Command = CommandCancel;

            // Apply saves but keeps the window open. Ctrl+S triggers it below.
            var commandBindingApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            CommandBindings.Add(commandBindingApply);
            ApplyButton.Command = CommandApply;

            // Gestures are registered on the window itself, so they work no matter which child
            // control has focus.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Enter, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Follows ApplyButton.IsEnabled, which EnableReadOnlyForm switches off for read-only
        /// forms.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplyButton.IsEnabled;
        }

        #region INIT

        /// <summary>
        /// Aufteilung für das Initialisieren da es hier noch Sachen gibt die im neuen UserControl 
        /// senseless sind;
        /// </summary>
        /// <param name="dataCollection"></param>
        /// <param name="type"></param>
        private void Initialize(DataCollection dataCollection, ArticleType type)
        {
            // The splash stays up through construction and filling the form; Window_Loaded stops
            // it.
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Description);
            SplashScreenFactory.SetCurrentStateInfo(dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));

            _dataCollection = dataCollection;
            _type = type;

            // Translation runs before the tab controls are set up. The lock notice set later in
            // LockWindow replaces the info label text chosen here.
            Translate(dataCollection);

            // The General tab is initialized first, so the definition control already exists when
            // InitializeTabDocuments subscribes to its material grouping combo box.
            InitializeTabGeneral();
            InitializeTabInfo();

            // A single controller is created and shared by the document tab and the
            // directory-document tab.
            var sharepointController = SharepointController.InitializeSharepointControllerForArticle(_dataCollection);

            InitializeTabDocuments(sharepointController);
            InitializeTabDirectoryDocuments(sharepointController);
            InitializeTabImages();
            InitializeTabNotices();
            InitializeTabEmployment();
            InitializeTabProcesses();

            // These three controls get the window and data collection here; AugmentForm fills them
            // later with article data.
            HistoryUserControl.Initialize(this, _dataCollection);
            ArticleDeliveryStatusHelperTabUserControl.Initialize(this, _dataCollection, TabManager.GetInstantiatedTabManager());
            ArticlePropertyValueUserControl.Initialize(_dataCollection, this);

            InitializeTabDeviceChecks();

            // Disabled once more after every tab is set up, matching InitializeTabGeneral, so the
            // variation cannot be changed in this window.
            this.ArticleHandlerDefinitionUserControl.ArticleVariationComboBox.IsEnabled = false;

            ArticleHandlerStatisticUserControl.Initialize(_dataCollection, this);
            ArticleHandlerIdentificationUserControl.TextBoxSerialNumber.Visibility = Visibility.Collapsed;
            ArticleHandlerIdentificationUserControl.LabelSerialNumber.Visibility = Visibility.Collapsed;

            // Binding the commands needs the buttons from InitializeComponent and the translated
            // button texts.
            HandleCommandBindings();

            // Only creates the lock data access object and the clear-lock binding; the article is
            // not locked until Window_Loaded.
            this.InitializeWindowLock();
            // Runs after _dataCollection is set, since it reads the stored height from its
            // configuration.
            this.LoadWindowSize();

            // Restriction checks are attached last, after all tabs have been configured.
            this.EnableRestrictionChecks();
        }

        /// <summary>
        /// Benötigte Restrics setzen.
        /// </summary>
        private void EnableRestrictionChecks()
        {
            // Each tab item is registered under its control name for the ArticleInstance owner
            // type. This name differs from the translation key used in Translate for some tabs,
            // for example the statistics tab.
            RestrictionController.EnableRestrictionChecks(TabItemArticleDeliveryStatusHelper, OwnerType.ArticleInstance, "TabItemArticleDeliveryStatusHelper");
            RestrictionController.EnableRestrictionChecks(TabItemDirectoryDocuments, OwnerType.ArticleInstance, "TabItemDirectoryDocuments");
            RestrictionController.EnableRestrictionChecks(TabItemDocuments, OwnerType.ArticleInstance, "TabItemDocuments");
            RestrictionController.EnableRestrictionChecks(TabItemEmployment, OwnerType.ArticleInstance, "TabItemEmployment");
            RestrictionController.EnableRestrictionChecks(TabItemGeneral, OwnerType.ArticleInstance, "TabItemGeneral");
            RestrictionController.EnableRestrictionChecks(TabItemHistory, OwnerType.ArticleInstance, "TabItemHistory");
            RestrictionController.EnableRestrictionChecks(TabItemImages, OwnerType.ArticleInstance, "TabItemImages");
            RestrictionController.EnableRestrictionChecks(TabItemInfo, OwnerType.ArticleInstance, "TabItemInfo");
            RestrictionController.EnableRestrictionChecks(TabItemNotices, OwnerType.ArticleInstance, "TabItemNotices");
            RestrictionController.EnableRestrictionChecks(TabItemProcesses, OwnerType.ArticleInstance, "TabItemProcesses");
            RestrictionController.EnableRestrictionChecks(TabItemStatistic, OwnerType.ArticleInstance, "TabItemStatistic");
            RestrictionController.EnableRestrictionChecks(TabItemPropertyValues, OwnerType.ArticleInstance, "TabItemPropertyValues");
            RestrictionController.EnableRestrictionChecks(TabItemDeviceCheck, OwnerType.ArticleInstance, "TabItemDeviceCheck");
        }

        /// <summary>
        /// Zeigt am ob der Dialog ReadOnly ist
        /// </summary>
        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// EntireModeCurrentTabOpen
        /// </summary>
        public object TabToOpen { get; set; }

        /// <summary>
        /// EntireModeCurrentArticleObjectSelect
        /// </summary>
        public object ObjectToSelect { get; set; }

        /// <summary>
        /// Setzt alle erforderlichen Felder leserlich
        /// </summary>
        /// <param name="isReadOnly"></param>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            // Window_Closing also reads IsReadOnly, so a read-only form never triggers the save
            // question.
            this.IsReadOnly = isReadOnly;
            // The notice grid is shown only when the form is read-only and a message is given.
            // Every other call, including one that clears read-only mode, collapses it.
            if (isReadOnly && !string.IsNullOrEmpty(readOnlyMessage))
            {
                LabelInfoNotice.Content = readOnlyMessage;
                GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
            {
                GridInfoNotice.Visibility = Visibility.Collapsed;
            }

            // Each editable tab control gets the flag. The image, notice and property value
            // controls also get the message, while the device-check control gets null.
            ArticleHandlerDefinitionUserControl.EnableReadOnlyForm(isReadOnly);
            ArticleHandlerIdentificationUserControl.EnableReadOnlyForm(isReadOnly);
            ArticleHandlerWarehouseStoragePlaceUserControl.EnableReadOnlyForm(isReadOnly);
            DocumentUserControl.EnableReadOnlyForm(isReadOnly);
            ImageUserControl.EnableReadOnlyForm(isReadOnly, readOnlyMessage);
            // These two flags feed both command CanExecute handlers and the SaveButton.IsEnabled
            // test in Window_Closing.
            SaveButton.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
            ArticleHandlerTransportPurchasingUserControl.EnableReadOnlyForm(isReadOnly);
            NoticeUserControl.EnableReadOnlyForm(isReadOnly, readOnlyMessage);
            ArticlePropertyValueUserControl.EnableReadOnlyForm(isReadOnly, readOnlyMessage);
            DeviceCheckUserControl.EnableReadOnlyForm(isReadOnly, null);
        }

        /// <summary>
        /// Übersetzung des Fensters
        /// </summary>
        /// <param name="dataCollection"></param>
        private void Translate(DataCollection dataCollection)
        {
            // Two translation keys differ from their control names: the statistics tab uses
            // "TabItemStatistics" and the property values tab uses "TabItemGenericProperties".
            ControlTranslator controlTranslator = ControlTranslator.Instance(dataCollection);
            controlTranslator.TranslateWindow(this, "ArticleEditor");

            //Tabitems
            controlTranslator.TranslateTabItem(TabItemGeneral, "TabItemGeneral");
            controlTranslator.TranslateTabItem(TabItemDirectoryDocuments, "TabItemDirectoryDocuments");
            controlTranslator.TranslateTabItem(TabItemDocuments, "TabItemDocuments");
            controlTranslator.TranslateTabItem(TabItemImages, "TabItemImages");
            controlTranslator.TranslateTabItem(TabItemHistory, "TabItemHistory");
            controlTranslator.TranslateTabItem(TabItemEmployment, "TabItemEmployment");
            controlTranslator.TranslateTabItem(TabItemProcesses, "TabItemProcesses");
            controlTranslator.TranslateTabItem(TabItemNotices, "TabItemNotices");
            controlTranslator.TranslateTabItem(TabItemStatistic, "TabItemStatistics");
            controlTranslator.TranslateTabItem(TabItemArticleDeliveryStatusHelper, "TabItemArticleDeliveryStatusHelper");
            controlTranslator.TranslateTabItem(TabItemPropertyValues, "TabItemGenericProperties");
            controlTranslator.TranslateTabItem(TabItemDeviceCheck, "TabItemDeviceCheck");

            //Info Control
            LabelInfoNotice.Content = controlTranslator.TranslateCode("InfoNoticeArticleSingle");

            //Buttons
            controlTranslator.TranslateButton(SaveButton, "ButtonSave");
            controlTranslator.TranslateButton(CancelButton, "ButtonCancel");
            controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }

        /// <summary>
        /// Füllt den gesamten Dialog mit Daten
        /// </summary>
        /// <param name="article"></param>
        public void AugmentForm(ArticleInstance article)
        {
            // The title is rebuilt from the article each time the form is filled.
            this.Title = ArticleSummaryController.GetWindowTitle(article);

            // Each tab filler reads either the article or its Summary; the order has no data
            // dependency between tabs.
            AugmentFormGeneral(article);
            AugmentFormInfo(article);
            AugmentFormDocuments(article);
            AugmentFormDirectoryDocuments(article);
            AugmentFormImages(article);
            AugmentFormNotices(article);
            AugmentFormProcesses(article);
            AugmentFormDeviceChecks(article);

            //Generic Property Values Tab
            ArticlePropertyValueUserControl.AugmentForm(article, OwnerType.ArticleInstance, ArticleType.Transport.NumericValue, ArticleInstanceSummaryManagementType.Instance, article.Summary.ManagementType);

            //Verlaufstab
            ArticleHandlerStatisticUserControl.PrepareData(article);

            // The history control is bound to this article through its hashcode with the Article
            // participator type.
            HistoryUserControl.OwnerHashcode = article.Hashcode;
            HistoryUserControl.ParticipatorType = HistoryParticipatorType.Article;
            HistoryUserControl.IsHistoryEnableable = true;

            // Archived articles open read-only. With ArchivedReason "damaged", the message becomes
            // the archived notice, the translated FormReason text and "damaged", joined by spaces.
            if (article.IsArchived)
            {
                string message = _dataCollection.GetTranslation("InfoNoticeArticleArchived");
                if (!string.IsNullOrEmpty(article.ArchivedReason))
                    message = string.Format("{0} {1} {2}", message, _dataCollection.GetTranslation("FormReason"), article.ArchivedReason);
                // This runs during construction. If LockWindow later finds the article locked, its
                // EnableReadOnlyForm call replaces this message with the lock notice.
                EnableReadOnlyForm(true, message);
            }

            // deviceChecks are only possible aor article==MasterData. If the user clicks on an external article, he will get a handler for the
            // non-external article (of the same typ+number ranking. Therefore, deviceChecks-tab must be disabled, when the external==true)
            if (article.IsExternal)
            {
                TabItemDeviceCheck.Visibility = Visibility.Collapsed;
            }
        }

        #endregion

        #region Allgemein

        /// <summary>
        /// Initialisiert den Tabitem Allgemein
        /// </summary>
        private void InitializeTabGeneral()
        {
            // The definition, identification, warehouse and purchasing controls all receive the
            // article type.
            ArticleHandlerDefinitionUserControl.Initialize(this, _dataCollection, _type);
            this.ArticleHandlerDefinitionUserControl.ArticleVariationComboBox.IsEnabled = false;

            // The identification control runs in EditWithParent mode with its last argument false.
            ArticleHandlerIdentificationUserControl.Initialize(this, _dataCollection, _type, EditMode.EditWithParent, false);

            ArticleHandlerWarehouseStoragePlaceUserControl.Initialize(this, _dataCollection, _type, true);

            ArticleHandlerTransportPurchasingUserControl.Initialize(this, _dataCollection, _type, true);
        }

        /// <summary>
        /// Initial fordern Elemente des DialogAllgemein gefüllt
        /// </summary>
        /// <param name="article"></param>
        private void AugmentFormGeneral(ArticleInstance article)
        {
            //Default Image fill
            ArticleHandlerDefaultImageUserControl.AugmentForm(article.Summary);
            //Definition fill
            ArticleHandlerDefinitionUserControl.AugmentForm(article.Summary);
            //Identification fill
            ArticleHandlerIdentificationUserControl.AugmentForm(article);
            //Warehousestorage fill
            ArticleHandlerWarehouseStoragePlaceUserControl.AugmentForm(article);
            //Transportspurchasingstatus fill
            ArticleHandlerTransportPurchasingUserControl.AugmentForm(article);
        }

        /// <summary>
        /// Prüft ob alle eingaben im Dialog Allg gültig sind
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        private bool TabGeneralIsValid(ref string errorMessage)
        {
            // The builder starts from the incoming message, so text already there is kept and new
            // errors are appended.
            StringBuilder errorBuilder = new StringBuilder(errorMessage);
            bool isValid = true;

            //Definition is valid
            if (!ArticleHandlerDefinitionUserControl.IsValid(errorBuilder))
                isValid = false;

            //Identification is valid            
            if (!ArticleHandlerIdentificationUserControl.IsValid(errorBuilder))
                isValid = false;

            // Both IsValid calls above always run, so errors from definition and identification
            // are collected together before returning.
            errorMessage = errorBuilder.ToString();
            return isValid;
        }

        /// <summary>
        /// Only definition and identification are validated. The warehouse and purchasing controls
        /// are saved whenever those two pass.
        /// </summary>
        private bool SaveGeneral(ArticleInstance article)
        {
            string errorMessage = String.Empty;
            bool isValid = TabGeneralIsValid(ref errorMessage);
            if (isValid)
            {
                // The definition control writes to the article's Summary, while the others write
                // to the instance.
                ArticleHandlerDefinitionUserControl.Save(article.Summary, true);
                ArticleHandlerIdentificationUserControl.Save(article);
                ArticleHandlerWarehouseStoragePlaceUserControl.Save(article);
                ArticleHandlerTransportPurchasingUserControl.Save(article);
            }
            else
            {
                // On failure the General tab is brought to the front before the popup, so the user
                // sees the fields that failed.
                TabControl.SelectedItem = TabItemGeneral;
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
            }

            return isValid;
        }

        #endregion

        #region Info

        /// <summary>
        /// Initialisiert den Tabitem Info
        /// </summary>
        private void InitializeTabInfo()
        {
            // The Info tab is always read-only here; Validate still asks this control whether its
            // content is valid.
            ArticleHandlerInfoUserControl.Initialize(this, _dataCollection, _type, true);
            ArticleHandlerInfoUserControl.EnableReadOnlyForm(true);
        }

        /// <summary>
        /// Augment DialogInfo
        /// </summary>
        /// <param name="article"></param>
        private void AugmentFormInfo(ArticleInstance article)
        {
            //Info fill
            ArticleHandlerInfoUserControl.AugmentForm(article.Summary);
        }

        #endregion

        #region Documents

        /// <summary>
        /// Initialisiert den Tabitem Document
        /// </summary>
        private void InitializeTabDocuments(SharepointController sharepointController)
        {
            // The document control gets the article and the Sharepoint controller shared with the
            // directory-document tab.
            DocumentUserControl.Initialize(_dataCollection, this, OwnerType.ArticleInstance, _article, sharepointController);

            //Subscriben der Event - Nicht schön aber effektiv
            ArticleHandlerDefinitionUserControl.MaterialGroupingCombobox.SelectionChanged += new SelectionChangedEventHandler(DocumentUserControl.MaterialGroupingCombobox_SelectionChanged);
        }

        /// <summary>
        /// Augment DialogDocuments
        /// </summary>
        /// <param name="article"></param>
        private void AugmentFormDocuments(ArticleInstance article)
        {
            // The same collection from the article is handed to the control, and SaveDocuments
            // later assigns the control's collection back.
            DocumentUserControl.Documents = article.Documents;
        }

        /// <summary>
        /// Prüft ob alle eingaben im Dialog Doc gültig sind
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        private bool TabDocumentsIsValid(ref string errorMessage)
        {
            // The error text is filled by the document control through the ref parameter.
            return DocumentUserControl.IsValid(ref errorMessage);
        }

        /// <summary>
        /// Speichert die Inhalte von DialogDoc in 
        /// ArticleInstance.Documents
        /// </summary>
        /// <param name="article"></param>
        private bool SaveDocuments(ArticleInstance article)
        {
            // On failure the Documents tab is brought to the front and the popup shows the
            // control's message; Save then stops before any later step.
            string errorMessage = String.Empty;
            bool isValid = TabDocumentsIsValid(ref errorMessage);
            if (isValid)
            {
                DocumentUserControl.Save();
                // Both the kept and the removed documents are taken over, so removals reach
                // SaveSingleArticle.
                article.Documents = DocumentUserControl.Documents;
                article.RemovedDocuments = DocumentUserControl.RemovedDocuments;
            }
            else
            {
                TabControl.SelectedItem = TabItemDocuments;
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
            }
            return isValid;
        }

        #endregion

        #region DirectoryDocuments

        /// <summary>
        /// Initialisiert den Tabitem DirectoryDocument
        /// </summary>
        private void InitializeTabDirectoryDocuments(SharepointController sharepointController)
        {
            // The control may edit only if the user holds the EDIT right on ARTICLE.
            DirectoryDocumentsUserControl.Initialize(_dataCollection, this, UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "EDIT"));
            DirectoryDocumentsUserControl.SharepointController = sharepointController;
        }

        /// <summary>
        /// Befülle alle Daten des DirectoryDocuments-UserControls für bestehende Articles.
        /// </summary>
        /// <param name="article"></param>
        private void AugmentFormDirectoryDocuments(ArticleInstance article)
        {
            // The control gets the stored path, the article's document list and the article
            // itself; SaveDirectoryDocuments reads its Documents and RemovedDocuments back.
            DirectoryDocumentsUserControl.SelectedPath = article.DirectoryDocumentPath;
            DirectoryDocumentsUserControl.SourceDocuments = article.Documents;
            DirectoryDocumentsUserControl.Storable = article;
        }

        /// <summary>
        /// Merkt sich Documents zur weiteren Verarbeitung und das aktuell gewählte Verzeichnisdokument.
        /// </summary>
        /// <param name="article"></param>
        private bool SaveDirectoryDocuments(ArticleInstance article)
        {
            //Neue und entfernte Dokumente setzen
            string oldDocumentRepository = String.Empty;
            // Returns the current root folder and writes the previous root into
            // oldDocumentRepository through the ref parameter.
            string documentRepository = DirectoryDocumentController.GetRootFolderForStorable(_dataCollection, article, ref oldDocumentRepository);

            //handling new documents
            foreach (Document doc in DirectoryDocumentsUserControl.Documents)
            {
                //Nur adden wenn es bereits noch nicht vorhanden ist.
                if (article.Documents.Count(d => d.Hashcode == doc.Hashcode) == 0)
                {
                    // Documents are matched by Hashcode. If the article holds h1 and the control
                    // lists h1 and h2, only h2 is added.
                    article.Documents.Add(doc);
                }
            }
            //handling removed documents
            foreach (Document doc in DirectoryDocumentsUserControl.RemovedDocuments)
            {
                //Nur adden wenn es bereits noch nicht vorhanden ist.
                if (article.RemovedDocuments.Count(d => d.Hashcode == doc.Hashcode) == 0)
                {
                    // Removed documents are merged the same way, so a document already marked
                    // removed is not added twice.
                    article.RemovedDocuments.Add(doc);
                }
            }

            // With a Sharepoint controller, the old repository from GetRootFolderForStorable is
            // replaced by the site, the required-documents path and the article's path-optimized
            // name and number.
            if (DirectoryDocumentsUserControl.SharepointController != null)
            {
                // The site is combined with the required-documents path first, and that result is
                // then combined with the article part.
                oldDocumentRepository = SharepointController.CombinePaths(
                    SharepointController.CombinePaths(_dataCollection.IxriNoSettings.SharepointArticleSharepointSite, _dataCollection.IxriNoSettings.SharepointArticleRequiredDocumentsPath),
                    article.NameAndNumberPathOptimized);
            }

            // Den gesamten Pfad des DirectoryDocuments der Instanz setzen.
            // Der DocumentLink wird hierbei auch anhand des Wames (sofern mehr als 1 Dokument vorhanden ist) neu festgelegt.
            // Nach diesem Aufruf ist auch die PfadÜberprüfung der Dokumente durchgeführt.
            string oldDirectoryDocumentPath = article.DirectoryDocumentPath;
            // The previous path is kept in oldDirectoryDocumentPath so the loop below can rewrite
            // document paths that still start with it.
            article.DirectoryDocumentPath = DirectoryDocumentController.GetDirectoryDocumentPath(_dataCollection, oldDocumentRepository, documentRepository, DirectoryDocumentsUserControl.SelectedPath, DirectoryDocumentsUserControl.SharepointController, article.DirectoryDocumentPath);
            // When a previously set directory path changes, each SharePoint or directory document
            // gets the old path prefix swapped for the new one and is flagged changed so it is
            // stored again; other document types keep their paths.
            if (!string.IsNullOrEmpty(oldDirectoryDocumentPath) && oldDirectoryDocumentPath != article.DirectoryDocumentPath)
            {
                // Replace swaps every occurrence: with old path "A\Old" and new path "A\New", a
                // file at "A\Old\x.pdf" becomes "A\New\x.pdf".
                foreach (Document doc in article.Documents)
                {
                    if (doc.DocumentType == DocumentType.SharepointDocument || doc.DocumentType == DocumentType.DirectoryDocument)
                    {
                        doc.FilePath = doc.FilePath.Replace(oldDirectoryDocumentPath, article.DirectoryDocumentPath);
                        doc.HasChanged = true;
                    }
                }
            }
            // The control is given the resolved path so the tab shows what was actually stored.
            DirectoryDocumentsUserControl.SelectedPath = article.DirectoryDocumentPath;
            return true;
        }

        #endregion

        #region Notizen

        /// <summary>
        /// Initialisiert den Tabitem Notizen
        /// </summary>
        private void InitializeTabNotices()
        {
            // The notice control is set up for the ArticleInstance owner type; its notices are
            // assigned in AugmentFormNotices.
            NoticeUserControl.Initialize(_dataCollection, this, OwnerType.ArticleInstance);
        }

        /// <summary>
        /// Augment DialogNotizen
        /// </summary>
        /// <param name="article"></param>
        private void AugmentFormNotices(ArticleInstance article)
        {
            // The control works on the article's notice collection, which SaveNotices assigns back
            // unchanged in identity.
            NoticeUserControl.Notices = article.Notices;
        }

        /// <summary>
        /// Speichert die Inhalte von DialogNotizen in 
        /// ArticleInstance.Notices
        /// </summary>
        /// <param name="article"></param>
        private bool SaveNotices(ArticleInstance article)
        {
            // Notices have no validation step, so this save step never stops Save.
            article.Notices = NoticeUserControl.Notices;
            return true;
        }

        #endregion

        #region Image

        /// <summary>
        /// Initialisiert den Tabitem Bilder
        /// </summary>
        private void InitializeTabImages()
        {
            // The handler keeps the default image in the General tab in step with the image tab.
            ImageUserControl.Initialize(_dataCollection, this, OwnerType.ArticleInstance);
            //Catch LogoImage
            ImageUserControl.DefaultImageChangedEvent += new ImagesUserControl.DefaultImageChangedHandler(ImageUserControl_DefaultImageChangedEvent);
        }

        /// <summary>
        /// Shows a newly chosen default image at once, before anything is saved. Errors are logged
        /// rather than thrown back into the image control.
        /// </summary>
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

        /// <summary>
        /// Augment DialogBilder
        /// </summary>
        /// <param name="article"></param>
        private void AugmentFormImages(ArticleInstance article)
        {
            // The image control works on the article's image collection; SaveImages copies images
            // and removals back.
            ImageUserControl.Images = article.Images;
        }

        /// <summary>
        /// Speichert die Inhalte von DialogBilder in 
        /// ArticleInstance.Images
        /// </summary>
        /// <param name="article"></param>
        private bool SaveImages(ArticleInstance article)
        {
            // Removed images are taken over too, so deletions are passed on to SaveSingleArticle.
            article.Images = ImageUserControl.Images;
            article.RemovedImages = ImageUserControl.RemovedImages;
            return true;
        }

        #endregion

        #region Employee

        /// <summary>
        /// Initialisiert den Tabitem Einsätze
        /// </summary>
        private void InitializeTabEmployment()
        {
            // The employment tab gets no data here; TabControl_SelectionChanged renders it only
            // when the tab is selected.
            PersonHandlerEmploymentUserControl.Initialize(_dataCollection, this);
        }

        #endregion

        #region Processes

        /// <summary>
        /// Initialisiert den Tabitem Prozesse
        /// </summary>
        private void InitializeTabProcesses()
        {
            // The process control is given the shared tab manager and the Process tab key.
            ProcessUserControl.Initialize(this, _dataCollection, TabManager.GetInstantiatedTabManager(), TabManagerTabs.Process.StringValue);
        }

        /// <summary>
        /// Augment DialogProcesses
        /// </summary>
        /// <param name="article"></param>
        private void AugmentFormProcesses(ArticleInstance article)
        {
            // Processes are loaded for this article while the form is being filled.
            ProcessUserControl.DisplayProcessesForArticle(_dataCollection, article);
        }
        #endregion

        #region DeviceChecks

        /// <summary>
        /// Initialisiert den Tabitem Geräteprüfungen
        /// </summary>
        private void InitializeTabDeviceChecks()
        {
            // The control is initialized even when the tab is hidden below for missing rights.
            DeviceCheckUserControl.Initialize(_dataCollection, this);

            // Without READ on DEVICECHECKPROTOCOL the tab is hidden. AugmentForm also hides it for
            // external articles.
            if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "DEVICECHECKPROTOCOL", "READ"))
                TabItemDeviceCheck.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Augment DeviceChecks
        /// </summary>
        /// <param name="article"></param>
        private void AugmentFormDeviceChecks(ArticleInstance article)
        {
            // The device-check control loads the checks for this article instance.
            DeviceCheckUserControl.AugmentForm(article);
        }
        /// <summary>
        /// Speichert die neuen DeviceChecks
        /// </summary>
        /// <param name="article"></param>
        private bool SaveDeviceChecks(ArticleInstance article)
        {
            // Without the EDIT right the device checks are silently not saved, and the step still
            // reports success.
            if (UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "DEVICECHECKPROTOCOL", "EDIT"))
                DeviceCheckUserControl.Save(article);
            return true;
        }
        #endregion

        /// <summary>
        /// Prüft ob ein gültiges Objekt im Dialog angegeben wurde
        /// </summary>
        /// <returns></returns>
        public bool Validate()
        {
            // Checks only the Info control, not the General or document tabs that Save validates.
            return ArticleHandlerInfoUserControl.IsValid();
        }

        /// <summary>
        /// Speichern InputHandler
        /// </summary>
        /// <returns></returns>
        public bool Save()
        {
            // Without an instance, an empty one marked as loaded is created, and a debug entry is
            // logged so the save still has an object to write into.
            if (_article == null)
            {
                _article = new ArticleInstance { IsLoaded = true };
                ExceptionLog.LogDebug("Hier sollte man nicht mehr reinkommen. Bitte prüfen warum die Instanz null war, damit eine Summary übergeben werden kann");
            }

            //zuerst alles speichern
            if (!SaveGeneral(_article)) return false;
            // Steps run in a fixed order and stop at the first failure. Changes from earlier steps
            // stay on _article and are not undone here; CancelButton_Click resets them.
            if (!SaveDocuments(_article)) return false;
            if (!SaveDirectoryDocuments(_article)) return false;
            if (!SaveImages(_article)) return false;
            if (!SaveNotices(_article)) return false;
            // This call's result is not checked, so property values never stop Save.
            ArticlePropertyValueUserControl.Save(_article);
            if (!SaveDeviceChecks(_article)) return false;
            // In summary-edit mode Save ends here with true, and nothing is persisted by this
            // window.
            if (!_summaryEdit)
            {
                try
                {
                    // Der LoadingMask
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Description);
                    SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageSave"));

                    // A failure is logged and makes Save return false. The finally block stops the
                    // splash screen in both cases.
                    ArticleInstanceHandler.SaveSingleArticle(_dataCollection, _article);
                }
                catch (Exception ex)
                {
                    ex.Log(CurrentStorable);
                    return false;
                }
                finally
                {
                    // Der LoadingMask aus
                    SplashScreenFactory.StopSplashScreen();
                }
            }
            return true;
        }

        /// <summary>
        /// Klickevent Save
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            // If Save returns false the window stays open, and the failing step has already shown
            // its own popup.
            try
            {
                // Saved is set before Close so Window_Closing skips the save question and
                // Window_Closed refreshes the owner's article grid.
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
        /// Klickevent Cancel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Just cancel all without saving
            try
            {
                // Undoes the changes held on the article, including those a failed Save left
                // behind, before closing without saving.
                _article.ResetChanges();

                Close();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Klickevent Apply
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Saved stays true from here on, so the closing question is skipped and the owner
                // grid is refreshed on close.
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
        /// Selection changedEvent des Tabcontrols
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                //SelectionChanged vom UserDialog ist relevant
                if (e.OriginalSource != null && e.OriginalSource.GetType() == typeof(TabControl))
                {
                    //Employee
                    if (TabControl.SelectedItem == TabItemEmployment)
                    {
                        // The employment data is rendered each time its tab is selected, for a
                        // list holding only this article.
                        PersonHandlerEmploymentUserControl.RenderData(new List<ArticleInstance>() { _article });
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void InitializeWindowLock()
        {
            // The data access object is created here; LockWindow uses it after the window has
            // loaded.
            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);

            // The clear-lock button is bound to its command here and given its translated text.
            var commandBindingClearLock = new CommandBinding(CommandClearLock, CommandClearLock_Executed, CanClearLock);
            CommandBindings.Add(commandBindingClearLock);
            ButtonClearLock.Command = CommandClearLock;
            ButtonClearLock.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonClearLock");
        }

        private void CanClearLock(object sender, CanExecuteRoutedEventArgs e)
        {
            // Offered only when another user holds the lock, an article exists, and the current
            // user has ADMINISTRATE on ADMINISTRATION.
            e.CanExecute = _windowIsLocked && _article != null && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ADMINISTRATION", "ADMINISTRATE");
            // The grid's visibility follows every CanExecute query, so the button appears and
            // disappears with the command's state.
            GridClearLock.Visibility = e.CanExecute ? Visibility.Visible : Visibility.Collapsed;
        }

        private void CommandClearLock_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // The lock is released only after the user confirms with OK. The form stays
                // read-only and _windowIsLocked is unchanged.
                if (PopupControls.OkCancelDialogue(this, DataCollection.CurrentInstance.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageClearLock"), _dataCollection.Configuration.TranslationCollection.GetTranslation("TitleClearLock")) == MessageBoxResult.OK)
                {
                    // Uses the static ReleaseObject rather than _syncLogDao, and this window never
                    // held the lock.
                    SynchronizingLogDataAccessObject.ReleaseObject(_dataCollection, _article);
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void LockWindow()
        {
            // Runs from Window_Loaded, after AugmentForm, so a lock notice replaces any archive
            // notice.
            if (_article != null)
            {
                string userId = null;
                // ObjectIsLocked fills userId with the holder, and that id is added to the
                // read-only notice in brackets.
                if (_syncLogDao.ObjectIsLocked(_article, ref userId))
                {
                    EnableReadOnlyForm(true, $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked")} ({userId})");
                    _windowIsLocked = true;
                }
                else
                {
                    // The lock is taken only when none is reported, and _lockedByMe marks it for
                    // ReleaseWindow.
                    _syncLogDao.LockObject(_article);
                    _lockedByMe = true;
                }
            }
        }

        private void ReleaseWindow()
        {
            // Releases only a lock this window took, so closing a locked, read-only window leaves
            // the other user's lock in place.
            if (_article != null && _lockedByMe)
            {
                _syncLogDao.ReleaseObject(_article);
            }
        }

        #endregion
        #region Fenstersteuerung

        /// <summary>
        /// Handled once the native window exists, which the title-bar button change needs.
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

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Ends the splash started in Initialize, then brings this window to the front.
                SplashScreenFactory.StopSplashScreen(true);
                Activate();

                // The lock is attempted only after the form is shown, and any failure is logged
                // instead of aborting the load.
                LockWindow();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Releases the lock and GUI references first, then refreshes and activates the owner.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                ReleaseWindow();
                CleanUpGarbage();

                if (Owner != null)
                {
                    //Owner anzeigen wenn Submit gewählt wurde, damit ses weiter amchen kann
                    //Owner aktivieren
                    if (Saved)
                    {
                        // The owner's article grid is refreshed only when a Save or Apply
                        // succeeded.
                        TabManager.Instance(Owner, null, _dataCollection).RefreshDataGrid(TabManagerTabs.Article);
                    }

                    // Focus goes back to the owner whether or not anything was saved.
                    Owner.Activate();
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        #endregion

        #region SizeChanged

        /// <summary>
        /// Required LoadingMethods. 
        /// Load Save für unterschiedliche Fenstergrößen.
        /// </summary>
        public void LoadWindowSize()
        {

            // Stored heights of 0 and below, or outside MinHeight and MaxHeight, are ignored. With
            // MinHeight 400, a stored 650 is applied and a stored 300 is not.
            if (_dataCollection.Configuration.ArticleTransportSingleHandlerHeight > 0
                && _dataCollection.Configuration.ArticleTransportSingleHandlerHeight >= this.MinHeight
                && _dataCollection.Configuration.ArticleTransportSingleHandlerHeight <= this.MaxHeight)
            {
                this.Height = _dataCollection.Configuration.ArticleTransportSingleHandlerHeight;
            }
        }

        /// <summary>
        /// Required LoadingSavingMethods. 
        /// Load Save für unterschiedliche Fenstergrößen.
        /// </summary>
        public void SaveWindowSize()
        {

            // Only the height is kept, in a configuration value that every window of this kind
            // shares.
            _dataCollection.Configuration.ArticleTransportSingleHandlerHeight = this.Height;
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // Every resize overwrites the stored height, so the last size before closing is
                // the one LoadWindowSize reads next time.
                SaveWindowSize();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        #endregion

        #region WindowClosing

        /// <summary>
        /// Asks only when the form is editable, the user has the save question switched on, and
        /// nothing has been saved yet.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Rückfrage ob gesichert werden soll. 
                if (SaveButton.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                {
                    // IsReadOnly and IsArchived are checked again, so archived or locked forms
                    // close without a question.
                    if (_article == null || (_article != null && !_article.IsArchived && !IsReadOnly))
                    {

                        // Yes saves, and a failed save keeps the window open. No closes without
                        // saving or resetting changes. Cancel keeps the window open.
                        MessageBoxResult res = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                        if (res == MessageBoxResult.Yes)
                        {
                            if (Save())
                            {
                                Saved = true;
                            }
                            else
                            {
                                // A failed Save keeps the window open so the popup shown by the
                                // failing step can be acted on.
                                e.Cancel = true;
                            }
                        }
                        else if (res == MessageBoxResult.Cancel)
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
        #endregion

        /// <summary>
        /// Räumt die Referenzen auf ProcessNodes in der GUI auf, die sonst eine TabItemSelektion verhindern.
        /// </summary>
        private void CleanUpGarbage()
        {
            // Called from Window_Closed after the lock is released. Each of the three controls
            // clears the references it holds.
            ProcessUserControl.CleanUpGarbage();
            PersonHandlerEmploymentUserControl.CleanUpGarbage();
            DirectoryDocumentsUserControl.CleanUpGarbage();
        }
    }
}
