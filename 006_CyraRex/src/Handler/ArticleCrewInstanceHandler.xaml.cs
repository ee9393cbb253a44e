/*
 * Edits a single crew article instance in a WPF window. The constructor builds every tab's user
 * control, then fills them from the given ArticleInstance. Save pulls the edited values back, tab
 * by tab, into that same object and then persists it, unless the window was opened for summary
 * editing. Initialize must run before AugmentForm, because augmenting relies on the controls,
 * _dataCollection and _type set up there. On load the window tries to lock the article through the
 * synchronizing log; if someone else holds the lock, the form turns read-only, and on close only a
 * lock this window took itself is released. Save, Apply, Cancel and clear-lock are routed commands
 * bound to buttons and key gestures, and the window height is kept in the shared configuration.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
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
using IxriNo.Visuals.Resources.Generic;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaktionslogik für ArticleCrewInstanceHandler.xaml
    /// </summary>
    public partial class ArticleCrewInstanceHandler : Window, INotificationWindow, IStorableHandlerUserControl<ArticleInstance>, IResizableWindow
    {
        #region Instance vars

        /// <summary>
        /// Shared data source handed in by the constructor; it supplies configuration,
        /// translations, the current user's rights and settings to every tab.
        /// </summary>
        private DataCollection _dataCollection;

        /// <summary>
        /// Article type read from the instance's summary; it is passed to the general and info
        /// controls when they are initialized.
        /// </summary>
        private ArticleType _type;

        /// <summary>
        /// The instance being edited; Save writes every tab's values into this same object, and
        /// Cancel resets its changes.
        /// </summary>
        private ArticleInstance _article;

        /// <summary>
        /// When true, Save still copies the tab values into the instance but skips
        /// SaveSingleArticle, so persisting is left to the caller.
        /// </summary>
        private bool _summaryEdit;

        #endregion

        /// <summary>
        /// These are bound in HandleCommandBindings and InitializeWindowLock; the CanExecute of
        /// Save and Apply mirrors the buttons' IsEnabled, which EnableReadOnlyForm sets.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        public RoutedCommand CommandClearLock = new RoutedCommand();

        #region IStorableHandlerUserControl<T>


        /// <summary>
        /// Exposes the edited instance; it is also passed as context whenever an exception is
        /// logged in this window.
        /// </summary>
        public ArticleInstance CurrentStorable
        {
            get
            {
                return _article;
            }
        }
        #endregion

        #region INotificationWindow Member

        public string InfoMessage { get; set; }

        public bool Saved { get; set; }

        #endregion

        /// <summary>
        /// Order matters: _article is set before Initialize because the documents tab receives it
        /// there, and _summaryEdit is set before AugmentForm. Hiding the article-number image after
        /// Initialize overrides whatever the identification control set up. A null article fails at
        /// the Summary access.
        /// </summary>
        public ArticleCrewInstanceHandler(DataCollection dataCollection, ArticleInstance article, bool summaryEdit = false)
        {
            InitializeComponent();
            _article = article;
            Initialize(dataCollection, article.Summary.ArticleType);
            ArticleHandlerIdentificationUserControl.ImageGetArticleNumber.Visibility = System.Windows.Visibility.Collapsed;
            _summaryEdit = summaryEdit;
            AugmentForm(article);
        }


        #region Window initialization
        /// <summary>
        /// A splash screen is shown here and stopped in Window_Loaded, so it covers the whole build
        /// of the tabs. One SharepointController is created and shared by both document tabs. The
        /// statistic tab is collapsed when the user lacks the Reports READ right. Command bindings,
        /// the lock setup, the stored height and the restriction checks come last, after every
        /// control exists.
        /// </summary>
        private void Initialize(DataCollection dataCollection, ArticleType type)
        {
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.TimerDataBar, null);
            SplashScreenFactory.SetCurrentStateInfo(dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));

            _dataCollection = dataCollection;
            _type = type;
            Translate(dataCollection);

            InitializeTabGeneral();
            InitializeTabInfo();
            var sharepointController = SharepointController.InitializeSharepointControllerForArticle(_dataCollection);
            InitializeTabDocuments(sharepointController);
            InitializeTabDirectoryDocuments(sharepointController);
            InitializeTabImages();
            InitializeTabNotices();
            InitializeTabEmployment();
            InitializeTabProcesses();
            HistoryUserControl.Initialize(this, _dataCollection);
            ArticleHandlerStatisticUserControl.Initialize(_dataCollection, this);
            ArticlePropertyValueUserControl.Initialize(_dataCollection, this);

            if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Reports, "READ"))
            {
                TabItemStatistic.Visibility = System.Windows.Visibility.Collapsed;
            }

            // The variation combo box is disabled here and again in InitializeTabGeneral, so the
            // variation of the instance cannot be picked in this window.
            ArticleHandlerDefinitionUserControl.ArticleVariationComboBox.IsEnabled = false;
            // The serial number field and its label stay hidden in this window.
            ArticleHandlerIdentificationUserControl.TextBoxSerialNumber.Visibility = System.Windows.Visibility.Collapsed;
            ArticleHandlerIdentificationUserControl.LabelSerialNumber.Visibility = System.Windows.Visibility.Collapsed;
            HandleCommandBindings();
            InitializeWindowLock();
            LoadWindowSize();
            EnableRestrictionChecks();
        }

        /// <summary>
        /// Registers each tab with RestrictionController under the ArticleInstance owner type,
        /// keyed by the tab's own name; what a check does with the tab is decided there.
        /// </summary>
        private void EnableRestrictionChecks()
        {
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
        }


        #region Form mode
        public bool IsReadOnly { get; private set; }

        public object TabToOpen { get; set; }
        public object ObjectToSelect { get; set; }

        /// <summary>
        /// Sets IsReadOnly and passes the flag to each editable child control and to the Save and
        /// Apply buttons. Disabling the buttons also blocks the Save and Apply commands and their
        /// key gestures through the CanExecute handlers. The notice grid is shown only when
        /// read-only with a non-empty message; otherwise it is collapsed, so a call with false
        /// hides an earlier lock or archive notice. The image and property controls also receive
        /// the message.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;
            if (isReadOnly && !String.IsNullOrEmpty(readOnlyMessage))
            {
                LabelInfoNotice.Content = readOnlyMessage;
                GridInfoNotice.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                GridInfoNotice.Visibility = System.Windows.Visibility.Collapsed;
            }
            ArticleHandlerDefinitionUserControl.EnableReadOnlyForm(isReadOnly);
            ArticleHandlerIdentificationUserControl.EnableReadOnlyForm(isReadOnly);
            DocumentUserControl.EnableReadOnlyForm(isReadOnly);
            ImageUserControl.EnableReadOnlyForm(isReadOnly, readOnlyMessage);
            SaveButton.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
            ArticleHandlerCrewPurchasingUserControl.EnableReadOnlyForm(isReadOnly);
            ArticlePropertyValueUserControl.EnableReadOnlyForm(isReadOnly, readOnlyMessage);
        }
        #endregion
        #endregion
        /// <summary>
        /// Save is bound to Ctrl+Enter, Apply to Ctrl+S and Cancel to Escape. The Save and Apply
        /// CanExecute handlers read the button state, so a read-only form ignores the save
        /// gestures. Cancel has no CanExecute handler, so Escape keeps working.
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBinding commandSave = new CommandBinding(CommandSave, SaveButton_Click, (s, ev) => ev.CanExecute = SaveButton.IsEnabled);
            CommandBindings.Add(commandSave);
            SaveButton.Command = CommandSave;

            CommandBinding commandCancel = new CommandBinding(CommandCancel, CancelButton_Click);
            CommandBindings.Add(commandCancel);
            CancelButton.Command = CommandCancel;

            CommandBinding commandApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            CommandBindings.Add(commandApply);
            ApplyButton.Command = CommandApply;

            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Enter, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);

        }

        /// <summary>
        /// Same rule as the Save lambda: Apply can run only while its button is enabled.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplyButton.IsEnabled;
        }


        /// <summary>
        /// Translates the window title, the tab headers and the buttons by code through the shared
        /// ControlTranslator. The statistic and property tabs use keys that differ from their
        /// control names. The info notice label gets a default text here, which EnableReadOnlyForm
        /// may later replace.
        /// </summary>
        private void Translate(DataCollection dataCollection)
        {
            ControlTranslator translator = ControlTranslator.Instance(dataCollection);
            translator.TranslateWindow(this, "ArticleEditor");

            translator.TranslateTabItem(TabItemGeneral, "TabItemGeneral");
            translator.TranslateTabItem(TabItemDirectoryDocuments, "TabItemDirectoryDocuments");
            translator.TranslateTabItem(TabItemDocuments, "TabItemDocuments");
            translator.TranslateTabItem(TabItemImages, "TabItemImages");
            translator.TranslateTabItem(TabItemHistory, "TabItemHistory");
            translator.TranslateTabItem(TabItemEmployment, "TabItemEmployment");
            translator.TranslateTabItem(TabItemProcesses, "TabItemProcesses");
            translator.TranslateTabItem(TabItemNotices, "TabItemNotices");
            translator.TranslateTabItem(TabItemStatistic, "TabItemStatistics");
            translator.TranslateTabItem(TabItemPropertyValues, "TabItemGenericProperties");
            LabelInfoNotice.Content = translator.TranslateCode("InfoNoticeArticleSingle");

            translator.TranslateButton(SaveButton, "ButtonSave");
            translator.TranslateButton(CancelButton, "ButtonCancel");
            translator.TranslateButton(ApplyButton, "ButtonApply");
        }

        #region Augment window
        /// <summary>
        /// Fills every tab from the given instance and sets the window title from it; _article
        /// itself is not reassigned here. The employment tab is not filled here and is rendered
        /// only when that tab is selected. For an archived instance, the translated notice gets the
        /// reason appended when one exists (e.g. reason "sold" gives notice, reason label, then
        /// "sold"), and the form switches to read-only.
        /// </summary>
        public void AugmentForm(ArticleInstance article)
        {
            Title = ArticleSummaryController.GetWindowTitle(article);

            AugmentFormGeneral(article);
            AugmentFormInfo(article);
            AugmentFormDocuments(article);
            AugmentFormDirectoryDocuments(article);
            AugmentFormImages(article);
            AugmentFormNotices(article);
            AugmentFormProcesses(article);
            // Property values are loaded for the crew article type at instance management level,
            // and the summary's own management type is passed alongside.
            ArticlePropertyValueUserControl.AugmentForm(article, OwnerType.ArticleInstance, ArticleType.Crew.NumericValue, ArticleInstanceSummaryManagementType.Instance, article.Summary.ManagementType);

            ArticleHandlerStatisticUserControl.PrepareData(article);

            // The history control is tied to the article through its hashcode, and history for
            // this participator is marked as enableable.
            HistoryUserControl.OwnerHashcode = article.Hashcode;
            HistoryUserControl.ParticipatorType = HistoryParticipatorType.Article;
            HistoryUserControl.IsHistoryEnableable = true;

            if (article.IsArchived)
            {
                var notice = _dataCollection.GetTranslation("InfoNoticeArticleArchived");
                if (!String.IsNullOrEmpty(article.ArchivedReason))
                {
                    notice = $"{notice} {_dataCollection.GetTranslation("FormReason")} {article.ArchivedReason}";
                }
                EnableReadOnlyForm(true, notice);
            }
        }

        #endregion

        // Tab General
        #region General

        private void InitializeTabGeneral()
        {
            // The definition control receives null as its last argument; the identification
            // control is set to allow manual number editing.
            ArticleHandlerDefinitionUserControl.Initialize(this, _dataCollection, _type, null);
            ArticleHandlerDefinitionUserControl.ArticleVariationComboBox.IsEnabled = false;
            ArticleHandlerIdentificationUserControl.Initialize(this, _dataCollection, _type, EditMode.EnableManualNumberEdit, false);
            ArticleHandlerCrewPurchasingUserControl.Initialize(this, _dataCollection, _type);
        }

        /// <summary>
        /// The default image and the definition are read from the shared summary, while
        /// identification and purchasing are read from the instance itself.
        /// </summary>
        private void AugmentFormGeneral(ArticleInstance article)
        {
            ArticleHandlerDefaultImageUserControl.AugmentForm(article.Summary);
            ArticleHandlerDefinitionUserControl.AugmentForm(article.Summary);
            ArticleHandlerIdentificationUserControl.AugmentForm(article);
            ArticleHandlerCrewPurchasingUserControl.AugmentForm(article);
        }

        /// <summary>
        /// Collects the messages of both controls in one builder seeded with the incoming text.
        /// Both checks run even when the first fails, so the user sees every error at once, and the
        /// ref string is replaced with the combined text.
        /// </summary>
        private bool TabGeneralIsValid(ref string errorMessage)
        {
            StringBuilder errors = new StringBuilder(errorMessage);
            bool isValid = true;

            if (!ArticleHandlerDefinitionUserControl.IsValid(errors))
            {
                isValid = false;
            }

            if (!ArticleHandlerIdentificationUserControl.IsValid(errors))
            {
                isValid = false;
            }

            errorMessage = errors.ToString();
            return isValid;
        }

        /// <summary>
        /// Validates first and writes nothing when validation fails; instead it switches to the
        /// General tab and shows the errors in a popup. On success the definition values go into
        /// the shared summary and the identification and purchasing values into the instance; the
        /// purchasing Save receives false.
        /// </summary>
        private bool SaveGeneral(ArticleInstance article)
        {
            string errorMessage = String.Empty;
            bool isValid = TabGeneralIsValid(ref errorMessage);

            if (isValid)
            {
                ArticleHandlerDefinitionUserControl.Save(article.Summary);
                ArticleHandlerIdentificationUserControl.Save(article);
                ArticleHandlerCrewPurchasingUserControl.Save(article, false);
                return isValid;
            }
            else
            {
                TabControl.SelectedItem = TabItemGeneral;
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
                return isValid;
            }
        }

        #endregion

        /// <summary>
        /// The info tab is display-only: its control is made read-only once here, and
        /// EnableReadOnlyForm does not touch it.
        /// </summary>
        private void InitializeTabInfo()
        {
            ArticleHandlerInfoUserControl.Initialize(this, _dataCollection, _type, true);
            ArticleHandlerInfoUserControl.EnableReadOnlyForm(true);
        }

        private void AugmentFormInfo(ArticleInstance article)
        {
            ArticleHandlerInfoUserControl.AugmentForm(article.Summary);
        }

        // Tab Documents
        #region Documents
        private void InitializeTabDocuments(SharepointController sharepointController)
        {
            // The document control receives the instance directly, along with the shared
            // SharepointController.
            DocumentUserControl.Initialize(_dataCollection, this, OwnerType.ArticleInstance, _article, sharepointController);

            // Selection changes of the material grouping in the definition control are forwarded
            // to the document control, so the documents tab reacts to a new grouping before
            // anything is saved.
            ArticleHandlerDefinitionUserControl.MaterialGroupingCombobox.SelectionChanged += DocumentUserControl.MaterialGroupingCombobox_SelectionChanged;
        }

        private void AugmentFormDocuments(ArticleInstance article)
        {
            // The same Documents list is also handed to the directory tab as its source in
            // AugmentFormDirectoryDocuments.
            DocumentUserControl.Documents = article.Documents;
        }

        private bool TabDocumentsIsValid(ref string errorMessage)
        {
            return DocumentUserControl.IsValid(ref errorMessage);
        }

        /// <summary>
        /// Follows the SaveGeneral pattern: invalid input selects the Documents tab and shows a
        /// popup. On success the control's Save runs first, and then its lists replace the
        /// instance's Documents and RemovedDocuments, which SaveDirectoryDocuments extends next.
        /// </summary>
        private bool SaveDocuments(ArticleInstance article)
        {
            string errorMessage = String.Empty;
            bool isValid = TabDocumentsIsValid(ref errorMessage);

            if (isValid)
            {
                DocumentUserControl.Save();
                article.Documents = DocumentUserControl.Documents;
                article.RemovedDocuments = DocumentUserControl.RemovedDocuments;
                return isValid;
            }
            else
            {
                TabControl.SelectedItem = TabItemDocuments;
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
                return isValid;
            }
        }
        #endregion

        // Tab Directory Documents
        #region DirectoryDocuments
        private void InitializeTabDirectoryDocuments(SharepointController sharepointController)
        {
            // The directory control receives the result of the ARTICLE EDIT right check as a flag,
            // a different right from the Reports check that guards the statistic tab.
            DirectoryDocumentsUserControl.Initialize(_dataCollection, this,
                UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "EDIT"));

            DirectoryDocumentsUserControl.SharepointController = sharepointController;
        }

        private void AugmentFormDirectoryDocuments(ArticleInstance article)
        {
            DirectoryDocumentsUserControl.SelectedPath = article.DirectoryDocumentPath;
            DirectoryDocumentsUserControl.SourceDocuments = article.Documents;
            DirectoryDocumentsUserControl.Storable = article;
        }

        /// <summary>
        /// Runs after SaveDocuments, so it merges into the lists that step just assigned. A
        /// document or removed document from the directory tab is added only if no entry with the
        /// same hashcode exists, so a file listed in both tabs is kept once. The directory path is
        /// then recomputed. If an old path existed and it changed, the old text is replaced in the
        /// FilePath of every SharePoint or directory document and the document is marked changed;
        /// e.g. old "A/1" and new "B/1" turn "A/1/x.pdf" into "B/1/x.pdf". The method returns true.
        /// </summary>
        private bool SaveDirectoryDocuments(ArticleInstance article)
        {
            string overrideName = string.Empty;
            // overrideName is passed by ref and may be filled by the root-folder lookup; it is
            // overwritten below when a SharepointController is present.
            var rootFolder = DirectoryDocumentController.GetRootFolderForStorable(_dataCollection, article, ref overrideName);

            // Relate documents
            foreach (Document doc in DirectoryDocumentsUserControl.Documents)
            {
                if (article.Documents.Count(d => d.Hashcode == doc.Hashcode) == 0)
                {
                    article.Documents.Add(doc);
                }
            }
            foreach (Document doc in DirectoryDocumentsUserControl.RemovedDocuments)
            {
                if (article.RemovedDocuments.Count(d => d.Hashcode == doc.Hashcode) == 0)
                {
                    article.RemovedDocuments.Add(doc);
                }
            }

            // Get CustomUrl (nur für Sharepoint: hier wird nicht SharepointUrlName genommen, sondern der neue nummern- und benamungsbasierte Systempfad)
            if (DirectoryDocumentsUserControl.SharepointController != null)
            {
                // With a SharepointController, the override is built by joining the site, the
                // required-documents path and the article's name-and-number path, in that order.
                overrideName = SharepointController.CombinePaths(SharepointController.CombinePaths(_dataCollection.IxriNoSettings.SharepointArticleSharepointSite, _dataCollection.IxriNoSettings.SharepointArticleRequiredDocumentsPath), article.NameAndNumberPathOptimized);
            }

            // Save
            var reworkDocurlsOfDocumentititesFrom = article.DirectoryDocumentPath;
            // The previous path is captured just before this call and passed as the last argument;
            // after the assignment it is compared with the new value to decide on reworking
            // document paths.
            article.DirectoryDocumentPath = DirectoryDocumentController.GetDirectoryDocumentPath(_dataCollection,
                overrideName, rootFolder, DirectoryDocumentsUserControl.SelectedPath, DirectoryDocumentsUserControl.SharepointController, article.DirectoryDocumentPath);

            // Rework urls
            if (!string.IsNullOrEmpty(reworkDocurlsOfDocumentititesFrom) && reworkDocurlsOfDocumentititesFrom != article.DirectoryDocumentPath)
            {
                foreach (Document doc in article.Documents)
                {
                    if (doc.DocumentType == DocumentType.SharepointDocument || doc.DocumentType == DocumentType.DirectoryDocument)
                    {
                        doc.FilePath = doc.FilePath.Replace(reworkDocurlsOfDocumentititesFrom, article.DirectoryDocumentPath);
                        doc.HasChanged = true;
                    }
                }
            }

            // The control is given the resolved path so that the tab shows the location that was
            // actually stored.
            DirectoryDocumentsUserControl.SelectedPath = article.DirectoryDocumentPath;
            return true;
        }
        #endregion

        // Tab Notices
        #region Notices

        private void InitializeTabNotices()
        {
            NoticeUserControl.Initialize(_dataCollection, this, OwnerType.ArticleInstance);
        }

        private void AugmentFormNotices(ArticleInstance article)
        {
            // Notices are handed over as the instance's list and are read back unchanged in
            // SaveNotices.
            NoticeUserControl.Notices = article.Notices;
        }

        private bool SaveNotices(ArticleInstance article)
        {
            // No validation here, so this step cannot stop Save.
            article.Notices = NoticeUserControl.Notices;
            return true;
        }

        #endregion

        // Tab Images
        #region Images

        private void InitializeTabImages()
        {
            ImageUserControl.Initialize(_dataCollection, this, OwnerType.ArticleInstance);
            // A change of the default image in the image tab refreshes the default image preview
            // on the general tab straight away.
            ImageUserControl.DefaultImageChangedEvent += ImageUserControl_DefaultImageChangedEvent;
        }

        /// <summary>
        /// Exceptions are logged with the current instance and are not passed on out of the event.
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

        private void AugmentFormImages(ArticleInstance article)
        {
            ImageUserControl.Images = article.Images;
        }

        /// <summary>
        /// Both image lists replace the instance's lists without validation, so this step cannot
        /// stop Save.
        /// </summary>
        private bool SaveImages(ArticleInstance article)
        {
            article.Images = ImageUserControl.Images;
            article.RemovedImages = ImageUserControl.RemovedImages;
            return true;
        }
        #endregion

        // Tab Employees
        #region Employees

        private void InitializeTabEmployment()
        {
            // No employment data is loaded here; TabControl_SelectionChanged renders it when the
            // tab is chosen.
            PersonHandlerEmploymentUserControl.Initialize(_dataCollection, this);
        }

        #endregion

        // Tab Processes
        #region Processes

        private void InitializeTabProcesses()
        {
            // The process control is given the instantiated tab manager and the process tab key.
            ProcessUserControl.Initialize(this, _dataCollection, TabManager.GetInstantiatedTabManager(), TabManagerTabs.Process.StringValue);
        }

        private void AugmentFormProcesses(ArticleInstance article)
        {
            ProcessUserControl.DisplayProcessesForArticle(_dataCollection, article);
        }

        #endregion


        #region Save, Cancel, Validate

        /// <summary>
        /// Checks the general tab and purchasing without saving anything or showing a popup, and
        /// the collected error text is discarded. The &amp;&amp; short-circuits, so purchasing is
        /// not checked when the general tab fails.
        /// </summary>
        public bool Validate()
        {
            string errorMessage = string.Empty;
            return TabGeneralIsValid(ref errorMessage) && ArticleHandlerCrewPurchasingUserControl.IsValid();
        }
        /// <summary>
        /// Validiert und speichert die Änderungen in der Synchrone[Data]{Webservice} Webservice[Database]{Database auf Production} Datenbank
        /// </summary>
        /// <returns>Gibt zurück ob der Inhalt erfolgreich gespeichert wurde oder nicht</returns>
        public bool Save()
        {
            // A null instance is replaced by a new, loaded one and a debug message is logged, so
            // the steps below always have a target.
            if (_article == null)
            {
                _article = new ArticleInstance();
                _article.IsLoaded = true;
                ExceptionLog.LogDebug("Hier sollte man nicht mehr reinkommen. Bitte prüfen warum die Instanz null war, damit eine Summary übergeben werden kann");
            }

            // The tab steps run in a fixed order and stop at the first failure. Steps that already
            // ran have written into the instance by then, so a failure in documents leaves the
            // general values applied to _article. Documents must come before directory documents
            // because the merge builds on the documents list.
            if (!SaveGeneral(_article))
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
            if (!SaveNotices(_article))
            {
                return false;
            }
            // Property values are written on every call that reaches this point; the result is not
            // checked.
            ArticlePropertyValueUserControl.Save(_article);

            // Der Rest der nicht innerhalb der Unterfenster gespeichert wird...
            if (_summaryEdit == false)
            {
                // Persisting happens only outside summary editing. The splash screen covers the
                // save and is stopped in finally even on error, and an exception is logged and
                // turned into false, so the window stays open.
                try
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.TimerDataBar, null);
                    SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageSave"));

                    ArticleInstanceHandler.SaveSingleArticle(_dataCollection, _article);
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

            return true;
        }

        #endregion

        #region EventHandling
        /// <summary>
        /// Closes only after a successful save; Saved is set first, so the Closing handler skips
        /// its question and Window_Closed refreshes the owner's article grid.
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
        /// Saves but keeps the window open. Once Saved is true, later closing no longer asks about
        /// saving.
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
        /// Resets the instance's changes before closing; Close still raises the Closing handler,
        /// which can ask about saving when nothing was saved yet.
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
        /// SelectionChanged also bubbles up from nested selectors such as combo boxes inside the
        /// tabs. Checking that OriginalSource is a TabControl limits rendering to real tab
        /// switches, and the employment data is rendered for this one instance each time its tab is
        /// chosen.
        /// </summary>
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (e.OriginalSource != null && e.OriginalSource.GetType() == typeof(TabControl) && // only change on click
                    TabControl.SelectedItem == TabItemEmployment)
                {
                    PersonHandlerEmploymentUserControl.RenderData(new List<ArticleInstance> { _article });
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion

        #region Window locking
        /// <summary>
        /// Lock state. _lockedByMe becomes true only after this window took the lock, so
        /// ReleaseWindow never frees a lock held by another holder. _windowIsLocked records that
        /// another holder had the lock and drives the clear-lock button.
        /// </summary>
        private SynchronizingLogDataAccessObject _syncLogDao;
        private bool _lockedByMe;
        private bool _windowIsLocked = false;

        /// <summary>
        /// Creates the data access object used by LockWindow and ReleaseWindow and binds the
        /// clear-lock command. It runs during Initialize, before Window_Loaded calls LockWindow.
        /// </summary>
        private void InitializeWindowLock()
        {
            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);

            CommandBinding commandResetLock = new CommandBinding(CommandClearLock, CommandClearLock_Executed, CanClearLock);
            CommandBindings.Add(commandResetLock);
            ButtonClearLock.Command = CommandClearLock;
            ButtonClearLock.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonClearLock");
        }

        /// <summary>
        /// Enabled only when the window found the object locked, an instance exists and the user
        /// holds ADMINISTRATION ADMINISTRATE. The same result shows or collapses GridClearLock, so
        /// its visibility follows each requery of the command.
        /// </summary>
        private void CanClearLock(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _windowIsLocked 
                        && _article != null 
                        && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ADMINISTRATION", "ADMINISTRATE");

            GridClearLock.Visibility = e.CanExecute ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// After the user confirms with OK, the lock is released through the static ReleaseObject;
        /// the form stays read-only, and _windowIsLocked is not reset here.
        /// </summary>
        private void CommandClearLock_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                var popupResult = PopupControls.OkCancelDialogue(this, DataCollection.CurrentInstance.Configuration,
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageClearLock"),
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("TitleClearLock"));

                if (popupResult == MessageBoxResult.OK)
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
        /// Called from Window_Loaded. If the object is already locked, the notice from
        /// ObjectIsLocked is appended in parentheses to the translated locked message and the form
        /// becomes read-only; otherwise this window takes the lock and records it. With a null
        /// instance nothing happens.
        /// </summary>
        private void LockWindow()
        {
            if (_article != null)
            {
                string notice = null;
                if (_syncLogDao.ObjectIsLocked(_article, ref notice))
                {
                    EnableReadOnlyForm(true, String.Format("{0} ({1})", _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"), notice));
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
        /// Releases only a lock that this window took in LockWindow.
        /// </summary>
        private void ReleaseWindow()
        {
            if (_article != null && _lockedByMe)
            {
                _syncLogDao.ReleaseObject(_article);
            }
        }
        #endregion

        #region Window Event handling

        /// <summary>
        /// Hides the minimize button once the window source is initialized; a failure is only
        /// logged.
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
        /// Stops the splash screen started in Initialize, brings the window to the front and then
        /// tries to lock the article.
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
        /// Releases the lock and cleans up the child controls. If there is an owner, its article
        /// grid is refreshed only when something was saved, and the owner is then activated again.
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
        /// Applies the stored height only if it is positive and within MinHeight and MaxHeight;
        /// e.g. a stored 0, or a value above a set MaxHeight, leaves the height from the markup.
        /// MaxHeight defaults to infinity in WPF, so the upper bound matters only when it is set.
        /// </summary>
        public void LoadWindowSize()
        {
            if (_dataCollection.Configuration.ArticleCrewSingleHandlerHeight > 0 && _dataCollection.Configuration.ArticleCrewSingleHandlerHeight >= MinHeight && _dataCollection.Configuration.ArticleCrewSingleHandlerHeight <= MaxHeight)
            {
                Height = _dataCollection.Configuration.ArticleCrewSingleHandlerHeight;
            }
        }

        /// <summary>
        /// Called on every size change; the current height goes into the shared configuration, and
        /// LoadWindowSize reads it from there during Initialize.
        /// </summary>
        public void SaveWindowSize()
        {
            _dataCollection.Configuration.ArticleCrewSingleHandlerHeight = Height;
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
        /// Asks about saving only when Save is enabled, the user's setting asks for it, nothing has
        /// been saved yet, and the instance is neither archived nor read-only. Yes saves, and a
        /// failed save keeps the window open through e.Cancel; Cancel also keeps it open; No closes
        /// without saving.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if (SaveButton.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && Saved == false)
                {
                    if (_article == null || (_article != null && !_article.IsArchived && !IsReadOnly))
                    {
                        MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration,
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
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }
        #endregion

        /// <summary>
        /// Hands cleanup to the process, employment and directory document controls; Window_Closed
        /// calls it after releasing the lock.
        /// </summary>
        private void CleanUpGarbage()
        {
            ProcessUserControl.CleanUpGarbage();
            PersonHandlerEmploymentUserControl.CleanUpGarbage();
            DirectoryDocumentsUserControl.CleanUpGarbage();
        }
    }
}
