using System;
using System.Linq;
using System.Windows;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse;
using IxriNo.Visuals.Controller;
using System.Windows.Input;
using IxriNo.DataWarehouse.Controller;
using IxriNo.Visuals.Resources;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Enum;
using System.Windows.Media.Effects;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using CyraRex.Models;
using CyraRex.Resources;
using IxriNo.Visuals.Models;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaktionslogik für ArticleFacilityInstanceHandler.xaml
    /// </summary>
    public partial class ArticleFacilityInstanceHandler : Window, INotificationWindow, IStorableHandlerUserControl<ArticleInstance>, IStorableHandlerUserControl, IResizableWindow
    {
        /// <summary>
        /// dataCollection der aktuell geladenen Daten
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Type des zuletzt zur Artikel-Erstellung verwendeten Reiters
        /// </summary>
        private ArticleType _type;
        /// <summary>
        /// Instanz des ausgewählten Artikels
        /// </summary>
        private ArticleInstance _article;
        /// <summary>
        /// Gibt an, ob die Zusammenfassung bearbeitet wird
        /// </summary>
        private bool _summaryEdit;
        /// <summary>
        /// ist zur Sperre der Fenster notwendig
        /// </summary>
        private SynchronizingLogDataAccessObject _syncLogDao;
        /// <summary>
        /// sind die Daten von diesem Fenster gesperrt
        /// </summary>
        private bool _lockedByMe;
        /// <summary>
        /// ist das Fenster ReadOnly da die Daten von einem anderen Benutzer gesperrt sind
        /// </summary>
        private bool _windowIsLocked;

        #region interface INotificationWindow
        /// <summary>
        /// die Instand, die repräsentiert wird
        /// </summary>
        public ArticleInstance CurrentStorable
        {
            get
            {
                return this._article;
            }
        }
        public string InfoMessage { get; set; }
        /// <summary>
        /// Gibt an, ob die Daten gespeichert wurden (damit Fenster geschlossen werden kann)
        /// </summary>
        public bool Saved { get; set; }

        #endregion interface INotificationWindow

        #region Handling For CommandBindings

        /// <summary>
        /// Befehl der ausgeführt wird, wenn Strg+Enter gedrückt wird
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        /// <summary>
        /// Befehl der ausgeführt wird, wenn Esc gedrückt wird
        /// </summary>
        public RoutedCommand CommandCancel = new RoutedCommand();
        /// <summary>
        /// Befehl der ausgeführt wird, wenn Strg+S gedrückt wird
        /// </summary>
        public RoutedCommand CommandApply = new RoutedCommand();
        /// <summary>
        /// Befehl zum manuellen löschen von Sperren
        /// </summary>
        public RoutedCommand CommandClearLock = new RoutedCommand();

        #endregion Handling For CommandBindings

        #region Initialization

        /// <summary>
        /// Konstruktor der SingleHandler im Bearbeiten-Modus
        /// </summary>
        /// <param name="dataCollection">dataCollection der aktuell geladenen Daten</param>
        /// <param name="article">Instanz des ausgewählten Artikels</param>
        public ArticleFacilityInstanceHandler(DataCollection dataCollection, ArticleInstance article, bool summaryEdit = false)
        {
            this.InitializeComponent();
            this._article = article;
            // The article must be set before Initialize, because the Documents tab and the lock
            // setup read it.
            this.Initialize(dataCollection, article.Summary.ArticleType);
            this.ArticleHandlerIdentificationUserControl.ImageGetArticleNumber.Visibility = Visibility.Collapsed;
            this._summaryEdit = summaryEdit;
            // The form is filled only after Initialize has set up the controls. If the article is
            // archived, this also makes the form read-only.
            this.AugmentForm(article);
        }
        /// <summary>
        /// Initialisiert die Strg-Kombinationen
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBinding commandBindingSave = new CommandBinding(this.CommandSave, this.SaveButton_Click, (s, e) => e.CanExecute = !this.IsReadOnly);
            CommandBindings.Add(commandBindingSave);
            this.SaveButton.Command = this.CommandSave;

            CommandBinding commandBindingCancel = new CommandBinding(this.CommandCancel, this.CancelButton_Click);
            CommandBindings.Add(commandBindingCancel);
            this.CancelButton.Command = this.CommandCancel;

            // Apply can only run while ApplyButton is enabled, so a read-only form turns off
            // Ctrl+S as well.
            CommandBinding commandBindingApply = new CommandBinding(this.CommandApply, this.CommandApply_Executed, this.CanApply);
            CommandBindings.Add(commandBindingApply);
            this.ApplyButton.Command = this.CommandApply;

            // Ctrl+S applies and keeps the window open, Ctrl+Enter saves and closes, and Esc
            // cancels.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, this.CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Enter, ModifierKeys.Control, this.CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, this.CommandCancel);
        }
        /// <summary>
        /// Prüft ob das Apply Element aktiv ist
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            // The command reads the button state, so EnableReadOnlyForm also controls the keyboard
            // shortcut.
            e.CanExecute = ApplyButton.IsEnabled;
        }
        /// <summary>
        /// Initialisiert das Fenster
        /// </summary>
        /// <param name="dataCollection">dataCollection der aktuell geladenen Daten</param>
        /// <param name="type">Type des zuletzt zur Artikel-Erstellung verwendeten Reiters</param>
        private void Initialize(DataCollection dataCollection, ArticleType type)
        {
            // The splash screen opened here is closed again in Window_Loaded.
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.CircleWithMessage);
            // Zeigt den Slash-Screen des Typs "CircleWithMessage" an. Zeigt eine Info-Meldung
            SplashScreenFactory.SetCurrentStateInfo(dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));

            this._dataCollection = dataCollection;
            this._type = type;

            this.Translate(dataCollection);

            this.InitializeTabGeneral();
            this.InitializeTabInfo();

            // A single SharePoint controller is shared by the Documents and folder-document tabs,
            // so both use the same connection.
            var sc = SharepointController.InitializeSharepointControllerForArticle(this._dataCollection);
            this.InitializeTabDocuments(sc);
            this.InitializeTabDirectoryDocuments(sc);
            this.InitializeTabImages();
            this.InitializeTabNotices();
            this.InitializeTabProcesses();

            this.HistoryUserControl.Initialize(this, this._dataCollection);
            this.ArticlePropertyValueUserControl.Initialize(_dataCollection, this);

            // Variations are hidden for this item kind; InitializeTabGeneral also disables the
            // combo box.
            this.ArticleHandlerDefinitionUserControl.ArticleVariationComboBox.Visibility = Visibility.Collapsed;
            this.ArticleHandlerDefinitionUserControl.ArticleVariationLabel.Visibility = Visibility.Collapsed;

            this.HandleCommandBindings();
            // Only the command and the DAO are set up here. The record itself is locked in
            // Window_Loaded, after the window is shown.
            this.InitializeWindowLock();
            this.LoadWindowSize();
            EnableRestrictionChecks();
        }

        private void EnableRestrictionChecks()
        {
            RestrictionController.EnableRestrictionChecks(this.TabItemDirectoryDocuments, OwnerType.ArticleInstance, "TabItemDirectoryDocuments");
            RestrictionController.EnableRestrictionChecks(this.TabItemDocuments, OwnerType.ArticleInstance, "TabItemDocuments");
            RestrictionController.EnableRestrictionChecks(this.TabItemGeneral, OwnerType.ArticleInstance, "TabItemGeneral");
            RestrictionController.EnableRestrictionChecks(this.TabItemHistory, OwnerType.ArticleInstance, "TabItemHistory");
            RestrictionController.EnableRestrictionChecks(this.TabItemImages, OwnerType.ArticleInstance, "TabItemImages");
            RestrictionController.EnableRestrictionChecks(this.TabItemInfo, OwnerType.ArticleInstance, "TabItemInfo");
            RestrictionController.EnableRestrictionChecks(this.TabItemNotices, OwnerType.ArticleInstance, "TabItemNotices");
            RestrictionController.EnableRestrictionChecks(this.TabItemProcesses, OwnerType.ArticleInstance, "TabItemProcesses");
            RestrictionController.EnableRestrictionChecks(this.TabItemPropertyValues, OwnerType.ArticleInstance, "TabItemPropertyValues");
        }

        #endregion Initialization

        #region Auxiliaries

        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Holt oder legt den geöffneten Reiter fest
        /// 
        /// Wird vom TabManager aufgerufen
        /// </summary>
        public object TabToOpen { get; set; }
        /// <summary>
        /// Holt oder legt das auzuschneidende Element fest
        /// 
        /// Wird vom TabManager aufgerufen
        /// </summary>
        public object ObjectToSelect { get; set; }
        /// <summary>
        /// Sperrt die Bearbeitung
        /// </summary>
        /// <param name="isReadOnly">gibt an ob eine ReadOnlyAnsicht sein soll</param>
        /// <param name="readOnlyMessage">Meldung die angezeigt wird</param>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;
            // The notice bar only appears when the form is read-only and a message is given.
            // Setting isReadOnly to false always hides it.
            if (isReadOnly && !string.IsNullOrEmpty(readOnlyMessage))
            {
                this.LabelInfoNotice.Content = readOnlyMessage;
                this.GridInfoNotice.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.GridInfoNotice.Visibility = System.Windows.Visibility.Collapsed;
            }
            this.ArticleHandlerDefinitionUserControl.EnableReadOnlyForm(isReadOnly);
            this.ArticleHandlerIdentificationUserControl.EnableReadOnlyForm(isReadOnly);
            this.ArticleHandlerMileageUserControl.EnableReadOnlyForm(isReadOnly);
            this.ArticleHandlerPurchasingUserControl.EnableReadOnlyForm(isReadOnly);
            this.ArticleHandlerWarehouseStoragePlaceUserControl.EnableReadOnlyForm(isReadOnly);
            this.DocumentUserControl.EnableReadOnlyForm(isReadOnly);
            this.ImageUserControl.EnableReadOnlyForm(isReadOnly, readOnlyMessage);
            this.NoticeUserControl.EnableReadOnlyForm(isReadOnly, readOnlyMessage);
            this.ArticlePropertyValueUserControl.EnableReadOnlyForm(isReadOnly, readOnlyMessage);
            // Turning off Save also skips the close-time save question in Window_Closing, because
            // that check reads SaveButton.IsEnabled.
            this.SaveButton.IsEnabled = !isReadOnly;
            this.ApplyButton.IsEnabled = !isReadOnly;
        }
        /// <summary>
        /// Übersetzt die Oberfläche
        /// </summary>
        /// <param name="dataCollection">dataCollection der aktuell geladenen Daten</param>
        private void Translate(DataCollection dataCollection)
        {
            ControlTranslator ct = ControlTranslator.Instance(dataCollection);

            ct.TranslateWindow(this, "ArticleEditor");

            ct.TranslateTabItem(this.TabItemGeneral, "TabItemGeneral");
            ct.TranslateTabItem(this.TabItemDirectoryDocuments, "TabItemDirectoryDocuments");
            ct.TranslateTabItem(this.TabItemDocuments, "TabItemDocuments");
            ct.TranslateTabItem(this.TabItemImages, "TabItemImages");
            ct.TranslateTabItem(this.TabItemHistory, "TabItemHistory");
            ct.TranslateTabItem(this.TabItemNotices, "TabItemNotices");
            ct.TranslateTabItem(this.TabItemPropertyValues, "TabItemGenericProperties");

            this.LabelInfoNotice.Content = ct.TranslateCode("InfoNoticeArticleSingle");
            ct.TranslateButton(this.SaveButton, "ButtonSave");
            ct.TranslateButton(this.CancelButton, "ButtonCancel");
            ct.TranslateButton(this.ApplyButton, "ButtonApply");
        }
        /// <summary>
        /// Zeigt die Instanz im Fenster an
        /// </summary>
        /// <param name="article">die darzustellende Instanz</param>
        public void AugmentForm(ArticleInstance article)
        {
            this.Title = ArticleSummaryController.GetWindowTitle(article);

            this.AugmentFormGeneral(article);
            this.AugmentFormInfo(article);
            this.AugmentFormDocuments(article);
            this.AugmentFormDirectoryDocuments(article);
            this.AugmentFormImages(article);
            this.AugmentFormNotices(article);
            this.AugmentFormProcesses(article);

            // The property values are loaded as an instance of the Facilities type, using the
            // summary's management type.
            this.ArticlePropertyValueUserControl.AugmentForm(article, OwnerType.ArticleInstance, ArticleType.Facilities.NumericValue, ArticleInstanceSummaryManagementType.Instance, article.Summary.ManagementType, false);

            this.HistoryUserControl.OwnerHashcode = article.Hashcode;
            this.HistoryUserControl.ParticipatorType = HistoryParticipatorType.Article;
            this.HistoryUserControl.IsHistoryEnableable = true;
            // An archived article is made read-only after all tabs are filled; the reason is
            // appended only if one is set.
            if (article.IsArchived)
            {
                string msg = this._dataCollection.GetTranslation("InfoNoticeArticleArchived");
                if (!string.IsNullOrEmpty(article.ArchivedReason))
                {
                    msg = string.Format("{0} {1} {2}", msg, this._dataCollection.GetTranslation("FormReason"), article.ArchivedReason);
                }
                this.EnableReadOnlyForm(true, msg);
            }
        }

        #endregion Auxiliaries

        #region Register TabItem General

        /// <summary>
        /// Initialisiert den Reiter 'Allgemein'
        /// </summary>
        private void InitializeTabGeneral()
        {
            this.ArticleHandlerDefinitionUserControl.Initialize(this, this._dataCollection, this._type);
            this.ArticleHandlerDefinitionUserControl.ArticleVariationComboBox.IsEnabled = false;//bestehende Artikel sollen nicht bearbeitet werden können
            this.ArticleHandlerIdentificationUserControl.Initialize(this, this._dataCollection, this._type, EditMode.Edit);
            this.ArticleHandlerWarehouseStoragePlaceUserControl.Initialize(this, this._dataCollection, this._type, true);
            this.ArticleHandlerMileageUserControl.Initialize(this, this._dataCollection, this._type, true);
            this.ArticleHandlerPurchasingUserControl.Initialize(this, this._dataCollection, this._type, true);
        }
        /// <summary>
        /// Zeigt die Instanz im Reiter 'Allgemein'
        /// </summary>
        /// <param name="article">die darzustellende Instanz</param>
        private void AugmentFormGeneral(ArticleInstance article)
        {
            this.ArticleHandlerDefinitionUserControl.AugmentForm(article.Summary);
            this.ArticleHandlerIdentificationUserControl.AugmentForm(article);
            this.ArticleHandlerWarehouseStoragePlaceUserControl.AugmentForm(article);
            this.ArticleHandlerMileageUserControl.AugmentForm(article);
            this.ArticleHandlerPurchasingUserControl.AugmentForm(article);
        }
        /// <summary>
        /// Prüft den Reiter 'Allgemein' auf Gültigkeit
        /// </summary>
        /// <param name="errorMessage">übergibt die Fehlermeldung</param>
        /// <returns>true wenn eingabe gültig</returns>
        private bool TabGeneralIsValid(ref string errorMessage)
        {
            // The builder starts from the text passed in, so messages from earlier are kept and
            // the new ones are added after them.
            System.Text.StringBuilder sb = new System.Text.StringBuilder(errorMessage);
            bool valid = true;

            // Both controls are always checked, even if the first one fails, so every error shows
            // up in one popup.
            if (!this.ArticleHandlerDefinitionUserControl.IsValid(sb, false))
            {
                valid = false;
            }

            if (!this.ArticleHandlerIdentificationUserControl.IsValid(sb))
            {
                valid = false;
            }

            errorMessage = sb.ToString();
            return valid;
        }
        /// <summary>
        /// Speichert den Reiter 'Allgemein'
        /// </summary>
        private bool SaveGeneral(ArticleInstance article)
        {
            string validationError = string.Empty;
            bool valid = this.TabGeneralIsValid(ref validationError);

            if (valid)
            {
                this.ArticleHandlerDefinitionUserControl.Save(article.Summary, true);
                this.ArticleHandlerIdentificationUserControl.Save(article);
                this.ArticleHandlerWarehouseStoragePlaceUserControl.Save(article);
                this.ArticleHandlerMileageUserControl.Save(article);
                this.ArticleHandlerPurchasingUserControl.Save(article);
                return valid;
            }

            // If a check fails, nothing is written, and the General tab is brought to the front so
            // the errors can be seen.
            this.TabControl.SelectedItem = this.TabItemGeneral;
            PopupControls.ShowValidationErrorPopup(this, this._dataCollection, validationError, false);
            return valid;
        }

        #endregion Register TabItem General

        #region Register TabItem Info

        /// <summary>
        /// Initialisiert den Reiter 'Info'
        /// </summary>
        private void InitializeTabInfo()
        {
            this.ArticleHandlerInfoUserControl.Initialize(this, this._dataCollection, this._type, true);
            // The Info tab is always read-only, whatever the lock or archive state is.
            this.ArticleHandlerInfoUserControl.EnableReadOnlyForm(true);
        }
        /// <summary>
        /// Zeigt die Instanz im Reiter 'Info'
        /// </summary>
        /// <param name="article">die darzustellende Instanz</param>
        private void AugmentFormInfo(ArticleInstance article)
        {
            this.ArticleHandlerInfoUserControl.AugmentForm(article.Summary);
        }

        #endregion Register TabItem Info

        #region Register TabItem Documents

        /// <summary>
        /// Initialisiert den Reiter 'Dokumente'
        /// </summary>
        private void InitializeTabDocuments(SharepointController sharepointController)
        {
            this.DocumentUserControl.Initialize(this._dataCollection, this, OwnerType.ArticleInstance, _article, sharepointController);
            // A change of material grouping in the General tab is passed on to the Documents tab.
            this.ArticleHandlerDefinitionUserControl.MaterialGroupingCombobox.SelectionChanged += this.DocumentUserControl.MaterialGroupingCombobox_SelectionChanged;
        }
        /// <summary>
        /// Zeigt die Instanz im Reiter 'Dokumente'
        /// </summary>
        /// <param name="article">die darzustellende Instanz</param>
        private void AugmentFormDocuments(ArticleInstance article)
        {
            this.DocumentUserControl.Documents = article.Documents;
        }
        /// <summary>
        /// Prüft den Reiter 'Dokumente' auf Gültigkeit
        /// </summary>
        /// <param name="errorMessage">übergibt die Fehlermeldung</param>
        /// <returns>true wenn eingabe gültig</returns>
        private bool TabDocumentsIsValid(ref string errorMessage)
        {
            return this.DocumentUserControl.IsValid(ref errorMessage);
        }
        /// <summary>
        /// Speichert die Dokumente
        /// </summary>
        private bool SaveDocuments(ArticleInstance article)
        {
            string validationError = string.Empty;
            bool valid = this.TabDocumentsIsValid(ref validationError);

            if (valid)
            {
                this.DocumentUserControl.Save();
                // The article takes the control's lists after Save, so additions and removals
                // appear in the article.
                article.Documents = this.DocumentUserControl.Documents;
                article.RemovedDocuments = this.DocumentUserControl.RemovedDocuments;
                return valid;
            }
            this.TabControl.SelectedItem = this.TabItemDocuments;
            PopupControls.ShowValidationErrorPopup(this, this._dataCollection, validationError, false);
            return valid;
        }

        private void InitializeTabDirectoryDocuments(SharepointController sharepointController)
        {
            // Editing folder documents needs the ARTICLE/EDIT right; it does not depend on the
            // read-only state.
            this.DirectoryDocumentsUserControl.Initialize(this._dataCollection, this, UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "EDIT"));
            this.DirectoryDocumentsUserControl.SharepointController = sharepointController;
        }

        private void AugmentFormDirectoryDocuments(ArticleInstance article)
        {
            this.DirectoryDocumentsUserControl.SelectedPath = article.DirectoryDocumentPath;
            this.DirectoryDocumentsUserControl.SourceDocuments = article.Documents;
            this.DirectoryDocumentsUserControl.Storable = article;
        }

        private bool SaveDirectoryDocuments(ArticleInstance article)
        {
            string sharepointDocumentStoragePath = string.Empty;
            // The root folder returned here is the folder before this save; the out value is the
            // storage path, which is replaced below when a SharePoint controller is present.
            string formerDocumentStoragePath = DirectoryDocumentController.GetRootFolderForStorable(this._dataCollection, article, ref sharepointDocumentStoragePath);

            // Folder documents are merged into the article's list by Hashcode, so a document
            // already in the list is never added twice and the Documents tab's copy keeps its
            // place.
            foreach (Document doc in this.DirectoryDocumentsUserControl.Documents)
            {
                if (article.Documents.Count(d => d.Hashcode == doc.Hashcode) == 0)
                {
                    article.Documents.Add(doc);
                }
            }

            // Removals are merged the same way, so a document removed in both the Documents tab
            // and the folder tab is recorded only once.
            foreach (Document doc in this.DirectoryDocumentsUserControl.RemovedDocuments)
            {
                if (article.RemovedDocuments.Count(d => d.Hashcode == doc.Hashcode) == 0)
                {
                    article.RemovedDocuments.Add(doc);
                }
            }

            // With a SharePoint controller the storage path is built from the site, the
            // required-documents path and the article's path-optimized name and number; without
            // one the path from GetRootFolderForStorable is kept.
            if (this.DirectoryDocumentsUserControl.SharepointController != null)
            {
                sharepointDocumentStoragePath = 
                    SharepointController.CombinePaths(
                SharepointController.CombinePaths(this._dataCollection.IxriNoSettings.SharepointArticleSharepointSite, this._dataCollection.IxriNoSettings.SharepointArticleRequiredDocumentsPath), 
                article.NameAndNumberPathOptimized);
            }

            // The old path must be read before DirectoryDocumentPath is overwritten, because the
            // rewrite below replaces it inside each file path.
            string formerPath = article.DirectoryDocumentPath;
            article.DirectoryDocumentPath = DirectoryDocumentController.GetDirectoryDocumentPath(this._dataCollection, sharepointDocumentStoragePath, formerDocumentStoragePath, this.DirectoryDocumentsUserControl.SelectedPath, this.DirectoryDocumentsUserControl.SharepointController, article.DirectoryDocumentPath);

            // File paths are only rewritten when there was an old path and it changed; an empty
            // old path would make Replace throw.
            if (!string.IsNullOrEmpty(formerPath) && formerPath != article.DirectoryDocumentPath)
            {
                foreach (Document doc in article.Documents)
                {
                    // Only SharePoint and folder documents live under the folder path; other
                    // document types keep their paths, and each rewritten document is flagged as
                    // changed so it is stored again.
                    if (doc.DocumentType == DocumentType.SharepointDocument || doc.DocumentType == DocumentType.DirectoryDocument)
                    {
                        // Replace swaps every occurrence of the old path, not only a leading one.
                        doc.FilePath = doc.FilePath.Replace(formerPath, article.DirectoryDocumentPath);
                        doc.HasChanged = true;
                    }
                }
            }
            // The control is given the new path again so that a later Apply works from the current
            // folder, not the old one.
            this.DirectoryDocumentsUserControl.SelectedPath = article.DirectoryDocumentPath;

            return true;
        }

        #endregion Register TabItem Documents

        #region Register TabItem Notices

        /// <summary>
        /// Initialisiert den Reiter 'Notizen'
        /// </summary>
        private void InitializeTabNotices()
        {
            this.NoticeUserControl.Initialize(this._dataCollection, this, OwnerType.ArticleInstance);
        }
        /// <summary>
        /// Zeigt die Instanz im Reiter 'Notizen'
        /// </summary>
        /// <param name="article">die darzustellende Instanz</param>
        private void AugmentFormNotices(ArticleInstance article)
        {
            this.NoticeUserControl.Notices = article.Notices;
        }
        /// <summary>
        /// Speichert die Notizen
        /// </summary>
        private bool SaveNotices(ArticleInstance article)
        {
            // Notices and images are taken over without checks, and these steps always succeed.
            article.Notices = this.NoticeUserControl.Notices;
            return true;
        }

        #endregion Register TabItem Notices

        #region Register TabItem Processes

        /// <summary>
        /// Initialisiert den Reiter 'Prozesse'
        /// </summary>
        private void InitializeTabProcesses()
        {
            this.ProcessUserControl.Initialize(this, this._dataCollection, TabManager.GetInstantiatedTabManager(), TabManagerTabs.Process.StringValue, true);
        }
        /// <summary>
        /// Zeigt die Instanz im Reiter 'Prozesse'
        /// </summary>
        /// <param name="article">die darzustellende Instanz</param>
        private void AugmentFormProcesses(ArticleInstance article)
        {
            this.ProcessUserControl.DisplayProcessesForArticle(this._dataCollection, article);
        }

        #endregion Register TabItem Processes

        #region Register TabItem Images

        /// <summary>
        /// Initialisiert den Reiter 'Bilder'
        /// </summary>
        private void InitializeTabImages()
        {
            this.ImageUserControl.Initialize(this._dataCollection, this, OwnerType.ArticleInstance);
        }
        /// <summary>
        /// Zeigt die Instanz im Reiter 'Bilder'
        /// </summary>
        /// <param name="article">die darzustellende Instanz</param>
        private void AugmentFormImages(ArticleInstance article)
        {
            this.ImageUserControl.Images = article.Images;
        }
        /// <summary>
        /// Speichert die Bilder
        /// </summary>
        private bool SaveImages(ArticleInstance article)
        {
            article.Images = this.ImageUserControl.Images;
            article.RemovedImages = this.ImageUserControl.RemovedImages;
            return true;
        }

        #endregion Register TabItem Images

        #region Save And Cancel

        public bool Validate()
        {
            // This check is separate from Save and is not called by it.
            return this.ArticleHandlerMileageUserControl.IsValid() && this.ArticleHandlerPurchasingUserControl.IsValid();
        }

        /// <summary>
        /// Speichert den Artikel
        /// </summary>
        /// <returns>gibt true wenn die Artikel erfolgreich gespeichert wurde</returns>
        public bool Save()
        {
            // Normally the constructor sets the article. If it is null, an empty loaded instance
            // is created and a debug entry is logged so that saving can still go on.
            if (this._article == null)
            {
                this._article = new ArticleInstance();
                this._article.IsLoaded = true;
                ExceptionLog.LogDebug("Hier sollte man nicht mehr reinkommen. Bitte prüfen warum die Instanz null war, damit eine Summary übergeben werden kann");
            }
            // The steps run in this order and stop at the first one that returns false. Steps that
            // already ran have written their values into the article and are not rolled back.
            if (!this.SaveGeneral(this._article))
            {
                return false;
            }
            // Documents are copied into the article before the folder-document step, because that
            // step merges into article.Documents and article.RemovedDocuments.
            if (!this.SaveDocuments(this._article))
            {
                return false;
            }
            if (!this.SaveDirectoryDocuments(this._article))
            {
                return false;
            }
            if (!this.SaveImages(this._article))
            {
                return false;
            }
            if (!this.SaveNotices(this._article))
            {
                return false;
            }
            // Custom property values are written without a validity check, and they never stop the
            // save.
            this.ArticlePropertyValueUserControl.Save(this._article);
            // When a summary is being edited, the article is only filled in here and is not
            // stored; storing it is left to the caller.
            if (!this._summaryEdit)
            {
                try
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.CircleWithMessage);
                    SplashScreenFactory.SetCurrentStateInfo(this._dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageSave"));
                    ArticleInstanceHandler.SaveSingleArticle(this._dataCollection, this._article);
                }
                catch (Exception ex)
                {
                    // A failed store is logged and reported as false, so Save closes nothing and
                    // leaves Saved unset.
                    ex.Log(this.CurrentStorable);
                    return false;
                }
                finally
                {
                    // The splash screen is stopped in every case, also when an error occurs, so it
                    // cannot stay on screen.
                    SplashScreenFactory.StopSplashScreen();
                }
            }
            return true;
        }
        /// <summary>
        /// übernimmt die Änderung und schließt das Fenster
        /// </summary>
        /// <param name="sender">Das Objekt wo das Ereignis ausgelöst wurde</param>
        /// <param name="e">Die Ereignisdaten</param>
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
                ex.Log(this.CurrentStorable);
            }
        }
        /// <summary>
        /// schließt das Fenster
        /// </summary>
        /// <param name="sender">Das Objekt wo das Ereignis ausgelöst wurde</param>
        /// <param name="e">Die Ereignisdaten</param>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The article's unsaved changes are reset before closing, so the form's edits do
                // not reach the shared instance.
                this._article.ResetChanges();
                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log(this.CurrentStorable);
            }
        }
        /// <summary>
        /// übernimmt die Änderung ohne das Fenster zu schließen
        /// </summary>
        /// <param name="sender">Das Objekt wo das Ereignis ausgelöst wurde</param>
        /// <param name="e">Die Ereignisdaten</param>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Apply saves but leaves the window open. Saved is only set on success, so a
                // failed Apply keeps the close-time question.
                if (this.Save())
                {
                    this.Saved = true;
                }
            }
            catch (Exception ex)
            {
                ex.Log(this.CurrentStorable);
            }
        }

        #endregion Save And Cancel

        #region Locking
        /// <summary>
        /// Initialisiert den Sperrvorgang um mehrmaliges Bearbeiten gleichzeitig zu unterbinden.
        /// </summary>
        private void InitializeWindowLock()
        {
            // Erzeugen des TableAccess's für die Logdatenbank
            this._syncLogDao = new SynchronizingLogDataAccessObject(this._dataCollection);

            CommandBinding commandBindingClearLock = new CommandBinding(this.CommandClearLock, this.CommandClearLock_Executed, this.CanClearLock);
            CommandBindings.Add(commandBindingClearLock);
            this.ButtonClearLock.Command = this.CommandClearLock;
            this.ButtonClearLock.Text = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonClearLock");
        }
        /// <summary>
        /// Überprüft, ob die Freigabe-Schaltfläche aktiv sein darf
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CanClearLock(object sender, CanExecuteRoutedEventArgs e)
        {
            // Clearing a lock is only offered when another user holds the lock and the current
            // user has the ADMINISTRATION/ADMINISTRATE right. The button is shown or hidden every
            // time the command is re-queried.
            e.CanExecute = this._windowIsLocked && this._article != null && UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "ADMINISTRATION", "ADMINISTRATE");
            this.GridClearLock.Visibility = e.CanExecute ? Visibility.Visible : Visibility.Collapsed;
        }
        /// <summary>
        /// Hebt die Datenstruktursperre des Objektes auf
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CommandClearLock_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (PopupControls.OkCancelDialogue(this, DataCollection.CurrentInstance.Configuration, this._dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageClearLock"), this._dataCollection.Configuration.TranslationCollection.GetTranslation("TitleClearLock")) == MessageBoxResult.OK)
                {
                    // This releases the lock whoever holds it, which is why it is guarded by a
                    // confirmation dialog.
                    SynchronizingLogDataAccessObject.ReleaseObject(this._dataCollection, this._article);
                }
            }
            catch (Exception ex)
            {
                ex.Log(this.CurrentStorable);
            }
        }
        /// <summary>
        /// Sperrt den oder die Datensätze bei gleichzeitigem Zugriff
        /// </summary>
        private void LockWindow()
        {
            if (this._article != null)
            {
                string lockedBy = null;
                // If someone else holds the lock, the form becomes read-only and shows who holds
                // it, and no lock of our own is taken.
                if (this._syncLogDao.ObjectIsLocked(this._article, ref lockedBy))
                {
                    this.EnableReadOnlyForm(true, string.Format("{0} ({1})", this._dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"), lockedBy));
                    this._windowIsLocked = true;
                    return;
                }
                this._syncLogDao.LockObject(this._article);
                // This flag makes sure only a lock this window took is released on close.
                this._lockedByMe = true;
            }
        }
        /// <summary>
        /// Gibt die Bearbeitung des Datensatzes für alle Benutzer frei
        /// </summary>
        private void ReleaseWindow()
        {
            // A lock held by another user is never released here.
            if (this._article != null && this._lockedByMe)
            {
                this._syncLogDao.ReleaseObject(this._article);
            }
        }

        #endregion Locking

        #region Window Events
        /// <summary>
        /// Veranlaßt, daß das minimieren-Symbol auf der Titelleiste nicht angezeigt wird
        /// </summary>
        /// <param name="sender">Das Objekt wo das Ereignis ausgelöst wurde</param>
        /// <param name="e">Die Ereignisdaten</param>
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
                // This closes the splash screen opened in Initialize, once the window has been
                // drawn.
                SplashScreenFactory.StopSplashScreen(true);

                this.Activate();
                // The lock check is done on load, so a window for an archived or locked record
                // still opens, but read-only.
                this.LockWindow();
            }
            catch (Exception ex)
            {
                ex.Log(this.CurrentStorable);
            }
        }
        /// <summary>
        /// Getätigte Änderungen müssen beim geschlossenen Elternfenster übernommen werden.
        /// </summary>
        /// <param name="sender">Das Objekt wo das Ereignis ausgelöst wurde</param>
        /// <param name="e">Die Ereignisdaten</param>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // The lock is released before anything else, so that an error further on cannot
                // leave the record locked.
                this.ReleaseWindow();
                this.CleanUpGarbage();
                if (this.Owner != null)
                {
                    if (this.Saved)
                    {
                        // The article list in the owner is only refreshed if something was saved.
                        TabManager.Instance(this.Owner, null, this._dataCollection).RefreshDataGrid(TabManagerTabs.Article);
                    }
                    this.Owner.Activate();
                }
            }
            catch (Exception ex)
            {
                ex.Log(this.CurrentStorable);
            }
        }
        /// <summary>
        /// Lädt die Standard-Fenstergröße
        /// </summary>
        public void LoadWindowSize()
        {
            // A stored height is only used if it is positive and within MinHeight and MaxHeight;
            // otherwise the height from XAML is kept.
            if (this._dataCollection.Configuration.ArticleFacilitySingleHandlerHeight > 0 &&
                this._dataCollection.Configuration.ArticleFacilitySingleHandlerHeight >= this.MinHeight &&
                this._dataCollection.Configuration.ArticleFacilitySingleHandlerHeight <= this.MaxHeight)
            {
                this.Height = this._dataCollection.Configuration.ArticleFacilitySingleHandlerHeight;
            }
        }
        /// <summary>
        /// Speichert die aktuelle Fenstergröße
        /// </summary>
        public void SaveWindowSize()
        {
            // Only the height is stored; this runs on every resize, including the one caused by
            // LoadWindowSize.
            this._dataCollection.Configuration.ArticleFacilitySingleHandlerHeight = this.Height;
        }
        /// <summary>
        /// Wird ausgelöst wenn die Größe des Fenster geändert wird
        /// bzw. die Standardwerte geladen werden
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                this.SaveWindowSize();
            }
            catch (Exception ex)
            {
                ex.Log(this.CurrentStorable);
            }
        }

        /// <summary>
        /// Öffnet Dialog für »Änderung sichern?« beim Schließen des Fensters
        /// falls Änderungen nicht gespeichert wurden
        /// Dem Benutzer wird die Option angeboten, auf dem Fenster zu verweilen
        /// um versehentliches Schließen zu vermeiden und somit die Daten zu sichern.
        /// Darüberhinaus kann ein Datensatz direkt gespeichert und das Fenster geschlossen werden
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // The question is only asked if saving is possible, the user has it enabled, and
                // nothing has been saved yet.
                if (this.SaveButton.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !this.Saved)
                {
                    // Archived or read-only articles are closed without asking.
                    if (this._article == null || (this._article != null && !this._article.IsArchived && !this.IsReadOnly))
                    {
                        MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, this._dataCollection.Configuration, this._dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), this._dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                        if (result == MessageBoxResult.Yes) // Speichern und Schließen
                        {
                            if (this.Save())
                            {
                                this.Saved = true;
                            }
                            else
                            {
                                // If saving from the dialog fails, the window stays open so the
                                // input is not lost.
                                e.Cancel = true;
                            }
                        }
                        else if (result == MessageBoxResult.Cancel) // Fenster nicht schließen
                        {
                            e.Cancel = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log(this.CurrentStorable);
            }
        }

        #endregion Window Events

        private void CleanUpGarbage()
        {
            this.ProcessUserControl.CleanUpGarbage();
            DirectoryDocumentsUserControl.CleanUpGarbage();
        }
    }
}
