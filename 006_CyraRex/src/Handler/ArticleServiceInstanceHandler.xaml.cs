/*
 * Drives a WPF window that creates or edits a single service article instance and its summary,
 * spread over tabs of user controls for general data, info, details, documents, directory
 * documents, images, notices, conditions, service parts, property values, processes and history. A
 * constructor builds or receives the article, then Initialize translates and wires every tab, and
 * AugmentForm copies the article into the controls. Save pulls each tab back into the article in a
 * fixed order and stops at the first tab that reports failure. It then stores the instance and its
 * summary through the static SaveArticle and the storing processor. On load the window locks the
 * article for other users, or goes read-only if someone else holds the lock; on close it releases
 * only its own lock and refreshes the owner's article grid after a successful save.
 */
using IxriNo.Core.Storing;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using IxriNo.Visuals.Resources.Generic;
using Microsoft.Win32;
using CyraRex.Buttons;
using CyraRex.Resources;
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Handler
{
    using DataWarehouse = IxriNo.DataWarehouse;

    public partial class ArticleServiceInstanceHandler : Window, IStorableHandlerUserControl<DataWarehouse.Models.Storable.ArticleInstance>, IStorableHandlerUserControl, IResizableWindow
    {
        /// <summary>
        /// Shared data source handed to every tab control; set in Initialize and read afterwards by
        /// the save, lock, translation and window-size steps.
        /// </summary>
        private DataCollection _dataCollection = null;
        /// <summary>
        /// Article type from the constructor; handed to the tab controls during initialization and
        /// to SaveArticle for number assignment.
        /// </summary>
        private ArticleType _type;
        /// <summary>
        /// Summary owning the instance; built in the creating constructor, reassigned from
        /// article.Summary in AugmentForm, and added to the collection's summaries after each
        /// successful store.
        /// </summary>
        private DataWarehouse.Models.Storable.ArticleSummary _summary;
        /// <summary>
        /// Instance being edited and returned by CurrentStorable; the Save steps write into this
        /// object, or its summary, before anything is stored.
        /// </summary>
        private DataWarehouse.Models.Storable.ArticleInstance _article;
        /// <summary>
        /// New for the creating constructor, Edit for the editing one.
        /// </summary>
        private EditMode _editMode;
        /// <summary>
        /// Passed by reference to SaveArticle, which sets it to a translated notice when a new
        /// article's number had to be replaced; exposed through InfoMessage.
        /// </summary>
        private string _infoMessage;
        /// <summary>
        /// Synchronization log access created in InitializeWindowLock; LockWindow and ReleaseWindow
        /// depend on it.
        /// </summary>
        private SynchronizingLogDataAccessObject _syncLogDao;
        /// <summary>
        /// True only after this window placed the lock itself; ReleaseWindow checks it, so a window
        /// that found the article locked by someone else leaves that lock in place.
        /// </summary>
        private bool _lockedByMe;
        /// <summary>
        /// Set when another user held the lock at load time; it gates the clear-lock command.
        /// </summary>
        private bool _windowIsLocked;

        /// <summary>
        /// The edited instance; also the object passed along with exceptions logged in this window.
        /// </summary>
        public DataWarehouse.Models.Storable.ArticleInstance CurrentStorable
        {
            get
            {
                return _article;
            }
        }

        /// <summary>
        /// Lets callers read the notice SaveArticle may leave after a save.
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
        /// Set true after a successful Save or Apply and never reset to false in this class; it
        /// suppresses the closing question and triggers the owner grid refresh on close.
        /// </summary>
        public bool Saved { get; set; }

        #region Commands

        /// <summary>
        /// Routed commands bound in HandleCommandBindings and InitializeWindowLock; the bindings'
        /// CanExecute handlers decide when each action may run.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        public RoutedCommand CommandClearLock = new RoutedCommand();

        #endregion

        #region Initialization & Finalization

        public ArticleServiceInstanceHandler(DataCollection dataCollection, ArticleType type, DataWarehouse.Models.Storable.Person person = null)
        {
            InitializeComponent();
            Initialize(dataCollection, type);

            // Summary erzeugen 
            _summary = new DataWarehouse.Models.Storable.ArticleSummary();
            // The new summary is marked loaded and given the handler's article type, the instance
            // management type and the collection's bulk prices before any control reads it.
            _summary.IsLoaded = true;
            _summary.ArticleType = _type;
            _summary.ManagementType = ArticleManagementType.Instance;
            _summary.AssignBulkPrices(_dataCollection.BulkPrices);

            // Nachfolgende Artikel erzeugen
            _article = new DataWarehouse.Models.Storable.ArticleInstance();
            // The instance and summary reference each other in both directions, since later steps
            // read the summary through article.Summary; the person passed in may be null.
            _article.Person = person;
            _article.Summary = _summary;
            _summary.ArticleInstances.Add(_article);

            AugmentForm(_article);
            _editMode = EditMode.New;
            // CanApply mirrors this flag, so the Apply command and its Ctrl+S shortcut stay
            // disabled for a new article until EnableReadOnlyForm(false) re-enables the button.
            ApplyButton.IsEnabled = false;
        }

        /// <summary>
        /// _article is assigned before Initialize, so controls set up there receive the existing
        /// instance; the article type comes from its summary.
        /// </summary>
        public ArticleServiceInstanceHandler(DataCollection dataCollection, DataWarehouse.Models.Storable.ArticleInstance article)
        {
            InitializeComponent();
            _article = article;
            Initialize(dataCollection, article.Summary.ArticleType);
            _editMode = EditMode.Edit;
            // In edit mode the variation choice is locked and the icon for fetching an article
            // number is hidden, so an existing instance keeps its variation and number in this
            // window.
            ArticleHandlerDefinitionUserControl.ArticleVariationComboBox.IsEnabled = false;
            ArticleHandlerIdentificationUserControl.ImageGetArticleNumber.Visibility = Visibility.Collapsed;
            // Runs the instance's loaded hook with a new argument before AugmentForm reads the
            // article into the controls.
            _article.OnObjectLoaded(new());
            AugmentForm(article);
        }

        /// <summary>
        /// Ctrl+S applies (saves and stays open), Ctrl+Return saves and closes, Escape cancels.
        /// Save can execute only while the form is not read-only.
        /// </summary>
        public void HandleCommandBindings()
        {
            // Speichern
            CommandBinding saveBinding = new CommandBinding(CommandSave, SaveButton_Click, (s, e) => e.CanExecute = !IsReadOnly);
            CommandBindings.Add(saveBinding);
            SaveButton.Command = CommandSave;

            // Abbrechen
            CommandBinding cancelBinding = new CommandBinding(CommandCancel, CancelButton_Click);
            CommandBindings.Add(cancelBinding);
            CancelButton.Command = CommandCancel;

            // Anwenden
            CommandBinding applyBinding = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            CommandBindings.Add(applyBinding);
            ApplyButton.Command = CommandApply;

            // Shortcuts
            IxriNo.Visuals.Controller.Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            IxriNo.Visuals.Controller.Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            IxriNo.Visuals.Controller.Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Apply availability follows ApplyButton.IsEnabled, which the creating constructor and
        /// EnableReadOnlyForm set.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplyButton.IsEnabled;
        }

        /// <summary>
        /// Shows a splash screen with the translated load message, which Window_Loaded stops once
        /// the window is up, then sets up every tab in turn.
        /// </summary>
        private void Initialize(DataCollection dataCollection, ArticleType type)
        {
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Pizza);
            SplashScreenFactory.SetCurrentStateInfo(dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));

            // Both fields are assigned before translation and tab setup because those calls read
            // _dataCollection and _type.
            _dataCollection = dataCollection;
            _type = type;
            Translate(dataCollection);
            InitializeTabGeneral();
            InitializeTabInfo();
            InitializeTabDetails();
            InitializeTabDetails();
            // One SharePoint controller serves both document tabs, so the directory tab and
            // SaveDirectoryDocuments see the same instance.
            var sharepointController = SharepointController.InitializeSharepointControllerForArticle(_dataCollection);
            InitializeTabDocuments(sharepointController);
            InitializeTabDirectoryDocuments(sharepointController);
            InitializeTabImages();
            InitializeTabNotices();
            InitializeTabArticleConditions();
            ArticleHandlerServiceParts.Initialize(this, _dataCollection);
            ArticlePropertyValueUserControl.Initialize(_dataCollection, this);

            InitializeTabProcesses();
            HistoryUserControl.Initialize(this, _dataCollection);

            // Commands, lock access and the stored height come after the tabs; the lock itself is
            // only taken in Window_Loaded.
            HandleCommandBindings();
            InitializeWindowLock();
            LoadWindowSize();

            // Restriction checks are enabled last, once every tab item has been translated and
            // filled with its controls.
            EnableRestrictionChecks();
        }

        /// <summary>
        /// Registers each tab item with the restriction controller under owner type
        /// ArticleInstance, using the tab's own name as key; a tab added to the window needs its
        /// own line here to be covered.
        /// </summary>
        private void EnableRestrictionChecks()
        {
            RestrictionController.EnableRestrictionChecks(this.TabItemArticleConditions, OwnerType.ArticleInstance, "TabItemArticleConditions");
            RestrictionController.EnableRestrictionChecks(this.TabItemDetails, OwnerType.ArticleInstance, "TabItemDetails");
            RestrictionController.EnableRestrictionChecks(this.TabItemDirectoryDocuments, OwnerType.ArticleInstance, "TabItemDirectoryDocuments");
            RestrictionController.EnableRestrictionChecks(this.TabItemDocuments, OwnerType.ArticleInstance, "TabItemDocuments");
            RestrictionController.EnableRestrictionChecks(this.TabItemGeneral, OwnerType.ArticleInstance, "TabItemGeneral");
            RestrictionController.EnableRestrictionChecks(this.TabItemHistory, OwnerType.ArticleInstance, "TabItemHistory");
            RestrictionController.EnableRestrictionChecks(this.TabItemImages, OwnerType.ArticleInstance, "TabItemImages");
            RestrictionController.EnableRestrictionChecks(this.TabItemInfo, OwnerType.ArticleInstance, "TabItemInfo");
            RestrictionController.EnableRestrictionChecks(this.TabItemNotices, OwnerType.ArticleInstance, "TabItemNotices");
            RestrictionController.EnableRestrictionChecks(this.TabItemProcesses, OwnerType.ArticleInstance, "TabItemProcesses");
            RestrictionController.EnableRestrictionChecks(this.TabItemServiceParts, OwnerType.ArticleInstance, "TabItemServiceParts");
            RestrictionController.EnableRestrictionChecks(this.TabItemPropertyValues, OwnerType.ArticleInstance, "TabItemPropertyValues");
        }

        /// <summary>
        /// Switches the editable tab controls and the Save and Apply buttons together. The notice
        /// bar appears only when going read-only with a non-empty message; otherwise it is
        /// collapsed, so a call with false or without a message hides an earlier notice. Image,
        /// notice and property value controls also receive the message.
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
            ArticleHandlerDimensionsUserControl.EnableReadOnlyForm(isReadOnly);
            ArticleHandlerIdentificationUserControl.EnableReadOnlyForm(isReadOnly);
            ArticleHandlerMileageUserControl.EnableReadOnlyForm(isReadOnly);
            ArticleHandlerWarehouseStoragePlaceUserControl.EnableReadOnlyForm(isReadOnly);
            ArticleHandlerServiceDetailsUserControl.EnableReadOnlyForm(isReadOnly);

            DocumentUserControl.EnableReadOnlyForm(isReadOnly);
            ImageUserControl.EnableReadOnlyForm(isReadOnly, readOnlyMessage);
            NoticeUserControl.EnableReadOnlyForm(isReadOnly, readOnlyMessage);
            ArticleHandlerServiceParts.EnableReadOnlyForm(isReadOnly);
            ArticlePropertyValueUserControl.EnableReadOnlyForm(isReadOnly, readOnlyMessage);
            // Disabling both buttons also disables the Save and Apply commands, since their
            // CanExecute reads IsReadOnly and ApplyButton.IsEnabled.
            SaveButton.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
        }

        /// <summary>
        /// Translates the window title, each tab header and the three action buttons by key through
        /// the collection's translator; the property values tab uses the key
        /// TabItemGenericProperties rather than its control name.
        /// </summary>
        private void Translate(DataCollection dataCollection)
        {
            #region Translating
            
            var controlTranslator = ControlTranslator.Instance(dataCollection);
            controlTranslator.TranslateWindow(this, "ArticleEditor");
           
            controlTranslator.TranslateTabItem(TabItemGeneral, "TabItemGeneral");
            controlTranslator.TranslateTabItem(TabItemInfo, "TabItemInfo");
            controlTranslator.TranslateTabItem(TabItemDetails, "TabItemDetails");
            controlTranslator.TranslateTabItem(TabItemDocuments, "TabItemDocuments");
            controlTranslator.TranslateTabItem(TabItemDirectoryDocuments, "TabItemDirectoryDocuments");
            controlTranslator.TranslateTabItem(TabItemImages, "TabItemImages");
            controlTranslator.TranslateTabItem(TabItemNotices, "TabItemNotices");
            controlTranslator.TranslateTabItem(TabItemHistory, "TabItemHistory");
            controlTranslator.TranslateTabItem(TabItemArticleConditions, "TabItemArticleConditions");
            controlTranslator.TranslateTabItem(TabItemServiceParts, "TabItemServiceParts");
            controlTranslator.TranslateTabItem(TabItemProcesses, "TabItemProcesses");
            controlTranslator.TranslateTabItem(TabItemNotices, "TabItemNotices");
            controlTranslator.TranslateTabItem(TabItemPropertyValues, "TabItemGenericProperties");

            controlTranslator.TranslateButton(SaveButton, "ButtonSave");
            controlTranslator.TranslateButton(CancelButton, "ButtonCancel");
            controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
            
            #endregion
        }

        #endregion

        #region Business Functionality

        #region Tab Master

        /// <summary>
        /// Copies the article into every tab, then adopts article.Summary as _summary so Save
        /// stores the summary actually attached to this instance, and binds the history to the
        /// article's hashcode. An archived article puts the whole form into read-only mode.
        /// </summary>
        public void AugmentForm(DataWarehouse.Models.Storable.ArticleInstance article)
        {
            AugmentFormGeneral(article);
            AugmentFormInfo(article);
            AugmentFormDetails(article);
            AugmentFormDocuments(article);
            AugmentFormDirectoryDocuments(article);
            AugmentFormImages(article);
            AugmentFormNotices(article);
            AugmentFormArticleConditions(article);
            ArticleHandlerServiceParts.AugmentForm(article);
            // Property values are shown with the Service type's numeric value and the instance
            // management type fixed, while the summary's own management type is passed as the last
            // argument.
            ArticlePropertyValueUserControl.AugmentForm(article, OwnerType.ArticleInstance, ArticleType.Service.NumericValue, ArticleInstanceSummaryManagementType.Instance, article.Summary.ManagementType);
            AugmentFormProcesses(article);

            _summary = article.Summary;
            HistoryUserControl.OwnerHashcode = article.Hashcode;
            HistoryUserControl.ParticipatorType = HistoryParticipatorType.Article;
            HistoryUserControl.IsHistoryEnableable = true;

            if (article.IsArchived)
            {
                var readOnlyMessage = _dataCollection.GetTranslation("InfoNoticeArticleArchived");
                if (!string.IsNullOrEmpty(article.ArchivedReason))
                {
                    // With a reason the message becomes notice, reason label and reason joined by
                    // single spaces, for example "<notice> <reason label> damaged"; without one
                    // only the notice is shown.
                    readOnlyMessage = string.Format("{0} {1} {2}", readOnlyMessage, _dataCollection.GetTranslation("FormReason"), article.ArchivedReason);
                }
                EnableReadOnlyForm(true, readOnlyMessage);
            }
        }

        #endregion

        #region Tab General

        /// <summary>
        /// Initializes the seven controls of the general tab with this window, the data collection
        /// and the article type; only the identification control also receives the edit mode.
        /// </summary>
        private void InitializeTabGeneral()
        {
            ArticleHandlerDefinitionUserControl.Initialize(this, _dataCollection, _type);
            ArticleHandlerIdentificationUserControl.Initialize(this, _dataCollection, _type, _editMode);
            ArticleHandlerWarehouseStoragePlaceUserControl.Initialize(this, _dataCollection, _type);
            ArticleHandlerServiceDetailsUserControl.Initialize(this, _dataCollection, _type);
            ArticleHandlerDimensionsUserControl.Initialize(this, _dataCollection, _type);
            ArticleHandlerMileageUserControl.Initialize(this, _dataCollection, _type);
            ArticleHandlerAdditionalInformationUserControl.Initialize(this, _dataCollection, _type);
        }

        /// <summary>
        /// Controls given article.Summary fill from the summary, while identification, storage
        /// place, service details and mileage read the instance itself; SaveGeneral writes back
        /// along the same split.
        /// </summary>
        private void AugmentFormGeneral(DataWarehouse.Models.Storable.ArticleInstance article)
        {
            ArticleHandlerDefaultImageUserControl.AugmentForm(article.Summary);
            ArticleHandlerDefinitionUserControl.AugmentForm(article.Summary);
            ArticleHandlerIdentificationUserControl.AugmentForm(article);
            ArticleHandlerWarehouseStoragePlaceUserControl.AugmentForm(article);
            ArticleHandlerServiceDetailsUserControl.AugmentForm(article);
            ArticleHandlerDimensionsUserControl.AugmentForm(article.Summary);
            ArticleHandlerMileageUserControl.AugmentForm(article);
            ArticleHandlerAdditionalInformationUserControl.AugmentForm(article.Summary);
        }

        /// <summary>
        /// Both validations run even if the first fails, so the messages of both controls
        /// accumulate in one builder and the popup lists every problem at once; any text already in
        /// errorMessage is kept at the front.
        /// </summary>
        private bool TabGeneralIsValid(ref string errorMessage)
        {
            var errorMessageBuilder = new StringBuilder(errorMessage);
            bool formValid = true;

            if (!ArticleHandlerDefinitionUserControl.IsValid(errorMessageBuilder))
            {
                formValid = false;
            }

            if (!ArticleHandlerIdentificationUserControl.IsValid(errorMessageBuilder))
            {
                formValid = false;
            }

            // Warehouse storage place user control has no validation controls. Therefore no validation method exists for that user control.

            errorMessage = errorMessageBuilder.ToString();
            return formValid;
        }

        /// <summary>
        /// Validates the general tab, then writes each control back into the instance or its
        /// summary. On failure nothing is written, the general tab is brought to front and the
        /// collected errors are shown; the false result stops Save before any later tab.
        /// </summary>
        private bool SaveGeneral(DataWarehouse.Models.Storable.ArticleInstance article)
        {
            var errorMessage = String.Empty;
            var tabValid = TabGeneralIsValid(ref errorMessage);
            if (tabValid)
            {
                ArticleHandlerDefinitionUserControl.Save(article.Summary, true);
                ArticleHandlerIdentificationUserControl.Save(article);
                ArticleHandlerWarehouseStoragePlaceUserControl.Save(article);
                ArticleHandlerServiceDetailsUserControl.Save(article);
                ArticleHandlerDimensionsUserControl.Save(article.Summary);
                ArticleHandlerMileageUserControl.Save(article);
                ArticleHandlerAdditionalInformationUserControl.Save(article.Summary);
            }
            else
            {
                TabControl.SelectedItem = TabItemGeneral;
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
            }
            return tabValid;
        }

        #endregion

        #region Tab Info

        private void InitializeTabInfo()
        {
            ArticleHandlerInfoUserControl.Initialize(this, _dataCollection, _type);
        }

        private void AugmentFormInfo(DataWarehouse.Models.Storable.ArticleInstance article)
        {
            ArticleHandlerInfoUserControl.AugmentForm(article.Summary);
        }

        /// <summary>
        /// Has no checks: it returns true and leaves errorMessage as given, so SaveInfo always
        /// writes the info control into the summary.
        /// </summary>
        private bool TabInfoIsValid(ref string errorMessage)
        {
            var errorMessageBuilder = new StringBuilder(errorMessage);
            bool formValid = true;

            errorMessage = errorMessageBuilder.ToString();
            return formValid;
        }

        /// <summary>
        /// Writes the info control into the summary of the given instance; the parameter is the
        /// instance despite its name.
        /// </summary>
        private bool SaveInfo(DataWarehouse.Models.Storable.ArticleInstance summary)
        {
            var errorMessage = String.Empty;
            var tabValid = TabInfoIsValid(ref errorMessage);
            if (tabValid)
            {
                ArticleHandlerInfoUserControl.Save(summary.Summary);
            }
            else
            {
                TabControl.SelectedItem = TabItemInfo;
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
            }
            return tabValid;
        }

        #endregion

        #region Tab Details

        private void InitializeTabDetails()
        {
            DetailsPopupUserControl.Initialize(this, _dataCollection);
        }


        private void AugmentFormDetails(DataWarehouse.Models.Storable.ArticleInstance article)
        {
            DetailsPopupUserControl.AugmentForm(article.Summary);
        }

        /// <summary>
        /// Like the info check it has no rules and always returns true, so SaveDetails always
        /// writes into the summary.
        /// </summary>
        private bool TabDetailsIsValid(ref string errorMessage)
        {
            var errorMessageBuilder = new StringBuilder(errorMessage);
            bool formValid = true;

            errorMessage = errorMessageBuilder.ToString();
            return formValid;
        }

        /// <summary>
        /// Copies the details control into the instance's summary; with the check above this step
        /// always succeeds.
        /// </summary>
        private bool SaveDetails(DataWarehouse.Models.Storable.ArticleInstance article)
        {
            var errorMessage = String.Empty;
            var tabValid = TabDetailsIsValid(ref errorMessage);
            if (tabValid)
            {
                DetailsPopupUserControl.Save(article.Summary);
            }
            else
            {
                TabControl.SelectedItem = DetailsPopupUserControl;
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
            }
            return tabValid;
        }
        #endregion

        #region Tab Documents

        /// <summary>
        /// The document control gets the instance held at this point and the shared SharePoint
        /// controller; selection changes of the material grouping in the definition control are
        /// forwarded to it.
        /// </summary>
        private void InitializeTabDocuments(SharepointController sharepointController)
        {
            DocumentUserControl.Initialize(_dataCollection, this, OwnerType.ArticleInstance, _article, sharepointController);
            ArticleHandlerDefinitionUserControl.MaterialGroupingCombobox.SelectionChanged += DocumentUserControl.MaterialGroupingCombobox_SelectionChanged;
        }

        private void AugmentFormDocuments(DataWarehouse.Models.Storable.ArticleInstance article)
        {
            // The control receives the article's document list, which SaveDocuments later takes
            // back together with the removed documents.
            DocumentUserControl.Documents = article.Documents;
        }

        private bool TabDocumentsIsValid(ref string errorMessage)
        {
            // Delegates to the document control, which may append to errorMessage; this is one of
            // the two tab checks in Save that can fail.
            return DocumentUserControl.IsValid(ref errorMessage);
        }

        /// <summary>
        /// Only when the document control validates are its current and removed documents written
        /// back; otherwise the documents tab is selected, the error popup shown, and Save stops
        /// here.
        /// </summary>
        private bool SaveDocuments(DataWarehouse.Models.Storable.ArticleInstance article)
        {
            // Validation
            var errorMessage = String.Empty;
            var tabValid = TabDocumentsIsValid(ref errorMessage);

            if (tabValid)
            {
                DocumentUserControl.Save();
                //Documents aus der Controller übernehmen.
                article.Documents = DocumentUserControl.Documents;
                article.RemovedDocuments = DocumentUserControl.RemovedDocuments;
            }
            else
            {
                TabControl.SelectedItem = TabItemDocuments;
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
            }
            return tabValid;
        }

        #endregion

        #region Tab Directory Documents (Sharepoint)

        private void InitializeTabDirectoryDocuments(SharepointController sharepointController)
        {
            // The directory documents control allows editing only when the current user holds the
            // ARTICLE EDIT right in the combined rights bit mask.
            DirectoryDocumentsUserControl.Initialize(_dataCollection, this, UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "EDIT"));
            DirectoryDocumentsUserControl.SharepointController = sharepointController;
        }

        private void AugmentFormDirectoryDocuments(DataWarehouse.Models.Storable.ArticleInstance article)
        {
            // Points the directory control at the stored path, the article's document list and the
            // article itself.
            DirectoryDocumentsUserControl.SelectedPath = article.DirectoryDocumentPath;
            DirectoryDocumentsUserControl.SourceDocuments = article.Documents;
            DirectoryDocumentsUserControl.Storable = article;
        }

        /// <summary>
        /// Merges the directory tab's documents into the article, then works out the directory path
        /// and moves document paths if it changed. Always returns true, so it never stops Save.
        /// </summary>
        private bool SaveDirectoryDocuments(DataWarehouse.Models.Storable.ArticleInstance article)
        {
            var message = String.Empty;
            // message first receives what GetRootFolderForStorable reports by reference; when a
            // SharePoint controller exists it is overwritten below with the SharePoint target
            // path, and it is then passed to GetDirectoryDocumentPath.
            var rootFolder = DirectoryDocumentController.GetRootFolderForStorable(_dataCollection, article, ref message);
            
            // Merge Documents and RemovedDocuments
            foreach (var doc in DirectoryDocumentsUserControl.Documents)
            {
                // Test, ob Dokument bereits in den Documents enthalten ist
                if (article.Documents.Where(d => d.Hashcode == doc.Hashcode).Count() == 0)
                {
                    // Documents are matched by Hashcode, so an entry already present from
                    // SaveDocuments is not added a second time; only new ones from the directory
                    // tab are appended.
                    article.Documents.Add(doc);
                }
            }
            // The same Hashcode check keeps the removed documents unique.
            foreach (var doc in DirectoryDocumentsUserControl.RemovedDocuments)
            {
                // Test, ob Dokument bereits in den RemovedDocuments enthalten ist
                if (article.RemovedDocuments.Where(d => d.Hashcode == doc.Hashcode).Count() == 0)
                {
                    article.RemovedDocuments.Add(doc);
                }
            }

            if (DirectoryDocumentsUserControl.SharepointController != null)
            {
                // The path is built from the configured SharePoint article site, the required
                // documents path and the article's path-optimized name and number, combined in
                // that order.
                message = SharepointController.CombinePaths(SharepointController.CombinePaths(_dataCollection.IxriNoSettings.SharepointArticleSharepointSite, _dataCollection.IxriNoSettings.SharepointArticleRequiredDocumentsPath), article.NameAndNumberPathOptimized);
            }
            var oldDirectoryDocumentPath = article.DirectoryDocumentPath;
            article.DirectoryDocumentPath = DirectoryDocumentController.GetDirectoryDocumentPath(_dataCollection, message, rootFolder, DirectoryDocumentsUserControl.SelectedPath, DirectoryDocumentsUserControl.SharepointController, article.DirectoryDocumentPath);
            // Paths are rewritten only when the directory path changed and an old one existed; a
            // first assignment leaves document paths alone.
            if (oldDirectoryDocumentPath != article.DirectoryDocumentPath && !string.IsNullOrEmpty(oldDirectoryDocumentPath))
            {
                foreach (var doc in article.Documents)
                {
                    // Only SharePoint and directory documents are touched; other document types
                    // keep their paths.
                    if (doc.DocumentType == DocumentType.SharepointDocument || doc.DocumentType == DocumentType.DirectoryDocument)
                    {
                        // Every occurrence of the old path is replaced: with old path A/Old and
                        // new A/New, a file A/Old/plan.pdf becomes A/New/plan.pdf and is marked as
                        // changed.
                        doc.FilePath = doc.FilePath.Replace(oldDirectoryDocumentPath, article.DirectoryDocumentPath);
                        doc.HasChanged = true;
                    }
                }
            }
            // The control is updated with the final path so a later Apply starts from it.
            DirectoryDocumentsUserControl.SelectedPath = article.DirectoryDocumentPath;
            return true;
        }

        #endregion

        #region Tab Images

        /// <summary>
        /// Image control for instances; when its default image changes, the general tab's default
        /// image display follows.
        /// </summary>
        private void InitializeTabImages()
        {
            ImageUserControl.Initialize(_dataCollection, this, OwnerType.ArticleInstance);
            ImageUserControl.DefaultImageChangedEvent += ImageUserControl_DefaultImageChangedEvent;
        }

        /// <summary>
        /// Shows the new default image; failures are logged with the current instance and not
        /// rethrown, so an error here does not break the image control's event.
        /// </summary>
        private void ImageUserControl_DefaultImageChangedEvent(DataWarehouse.Models.Storable.Image image)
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

        private void AugmentFormImages(DataWarehouse.Models.Storable.ArticleInstance article)
        {
            // The control works on the article's image list, which SaveImages takes back.
            ImageUserControl.Images = article.Images;
        }

        /// <summary>
        /// Takes over the image list and removed images from the control; always returns true.
        /// </summary>
        private bool SaveImages(DataWarehouse.Models.Storable.ArticleInstance article)
        {
            article.Images = ImageUserControl.Images;
            article.RemovedImages = ImageUserControl.RemovedImages;
            return true;
        }

        #endregion

        #region Tab Notices

        private void InitializeTabNotices()
        {
            NoticeUserControl.Initialize(_dataCollection, this, OwnerType.ArticleInstance);
        }

        private void AugmentFormNotices(DataWarehouse.Models.Storable.ArticleInstance article)
        {
            // The control works on the article's notice list, which SaveNotices takes back.
            NoticeUserControl.Notices = article.Notices;
        }

        /// <summary>
        /// Takes over the notices without any validation; always returns true.
        /// </summary>
        private bool SaveNotices(DataWarehouse.Models.Storable.ArticleInstance article)
        {
            article.Notices = NoticeUserControl.Notices;
            return true;
        }

        #endregion

        #region Tab ArticleConditions

        private void InitializeTabArticleConditions()
        {
            // The condition control gets the process handler manager and the instance held at
            // initialization.
            ArticleConditionsUserControl.Initialize(_dataCollection, this, ProcessHandlerManager.Instance, _article);
        }

        private void AugmentFormArticleConditions(DataWarehouse.Models.Storable.ArticleInstance article)
        {
            ArticleConditionsUserControl.ArticleConditions = article.ArticleConditions;
        }

        /// <summary>
        /// Takes over the conditions, points each back at this instance, and always returns true.
        /// </summary>
        private bool SaveArticleConditions(DataWarehouse.Models.Storable.ArticleInstance article)
        {
            article.ArticleConditions = ArticleConditionsUserControl.ArticleConditions;
            article.ArticleConditions.ForEach(ac => ac.Article = article);

            //wir müssen die Konditionen in den DataCollection speichern, damit auch Konditionen,
            //die den neuen Artikel nutzen "einen ganz frischen Artikel bekommen", pricekalkulieren
            _dataCollection.ArticleConditions.AddUniqueRange(article.ArticleConditions);
            return true;
        }

        #endregion
       
        #endregion

        #region Interface

        #region IStorableHandlerUserControl

        /// <summary>
        /// Set only through EnableReadOnlyForm; read by the Save command's CanExecute and by
        /// Window_Closing.
        /// </summary>
        public bool IsReadOnly { get; private set; }

        public object TabToOpen { get; set; }

        public object ObjectToSelect { get; set; }


        #endregion

        #region Business Functionality

        #region Tab Processes

        private void InitializeTabProcesses()
        {
            // The processes tab uses the instantiated tab manager and the process tab's name.
            ProcessUserControl.Initialize(this, _dataCollection, TabManager.GetInstantiatedTabManager(), TabManagerTabs.Process.StringValue);
        }

        private void AugmentFormProcesses(DataWarehouse.Models.Storable.ArticleInstance article)
        {
            // Lists the processes the data collection holds for this article.
            ProcessUserControl.DisplayProcessesForArticle(_dataCollection, article);
        }

        #endregion

        #endregion

        #endregion

        #region Button Logic

        #region IStorableHandlerUserControl

        /// <summary>
        /// Checks four controls with &amp;&amp;, so evaluation stops at the first invalid one; Save
        /// does not call it, so these checks run only when a caller uses Validate.
        /// </summary>
        public bool Validate()
        {
            return ArticleHandlerAdditionalInformationUserControl.IsValid() &&
            ArticleHandlerDimensionsUserControl.IsValid() &&
            ArticleHandlerInfoUserControl.IsValid() &&
            ArticleHandlerMileageUserControl.IsValid();
        }

        /// <summary>
        /// Runs the tab saves in this order and returns false as soon as one fails; only the
        /// general and documents steps can fail, the rest always return true. Tabs saved before a
        /// failing one have already changed the instance or summary, which CancelButton_Click
        /// undoes through ResetChanges. Property values are written to both the instance and its
        /// summary between images and notices.
        /// </summary>
        public bool Save()
        {
            // A missing instance is replaced by a new loaded one and a debug entry is logged.
            if (_article == null)
            {
           
                _article = new DataWarehouse.Models.Storable.ArticleInstance();
                _article.IsLoaded = true;
                ExceptionLog.LogDebug("Hier sollte man nicht mehr reinkommen. Bitte prüfen warum die Instanz null war, damit eine Summary übergeben werden kann", null);
            }

            if (!SaveGeneral(_article))
            {
                return false;
            }
            if (!SaveInfo(_article))
            {
                return false;
            }
            if (!SaveDetails(_article))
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
            ArticlePropertyValueUserControl.Save(_article);
            ArticlePropertyValueUserControl.Save(_article.Summary);
            if (!SaveNotices(_article))
            {
                return false;
            }
            if (!SaveArticleConditions(_article))
            {
                return false;
            }

            // The splash screen shows the save message while SaveArticle stores the instance, its
            // number and history; the summary is then added to the collection's summaries and
            // stored. Any exception is logged and turns into false, and finally stops the splash
            // screen on every path.
            try
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Pizza);
                SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageSave"));

                // The identification control's generic number steers number handling in
                // SaveArticle; _infoMessage may receive a notice that the number changed.
                SaveArticle(_dataCollection, _article, _type, ArticleHandlerIdentificationUserControl.GenericNumber, ref _infoMessage);
                _dataCollection.ArticleSummaries.Add(_summary);
                StoringProcessor.HandleStorable(_summary);
                SplashScreenFactory.StopSplashScreen();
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

        //Button SaveButton
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            // Closes only when Save succeeds; a failed save keeps the window open with its popup,
            // and exceptions are logged.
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

        #endregion

        /// <summary>
        /// Button Cancel is Clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Discards the instance's pending changes, including those written by an earlier
            // failed Save, then closes; Window_Closing still runs and may ask to save while Saved
            // is false and the save button is enabled.
            try
            {
                _article?.ResetChanges();
                Close();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            // Same save as the Save button but keeps the window open; on success Saved is set, so
            // closing no longer asks and the owner grid is refreshed.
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

        #region Sonstiges

        public static void SaveArticle(DataCollection dataCollection, DataWarehouse.Models.Storable.ArticleInstance article, ArticleType articleType, DataWarehouse.Models.Storable.GenericNumber genericNumber, ref string infoMessage, bool updateGenericNumberWhenNotNull = true)
        {
            // Speichern des Artikels
            var isNewArticle = false;
            // IsStored tells new from existing: a new instance gets its creator, is added to the
            // collection via AddUnique and may get a number; an existing one is marked changed.
            // Every call sets the last modifier, stores the article and then writes a created or
            // edited history entry accordingly.
            if (!article.IsStored)
            {
                article.IsStored = false;
                article.HasChanged = false;
                article.CreatedByHashcode = dataCollection.CurrentUser.Hashcode;
                dataCollection.AddUnique(article);
                isNewArticle = true;
            }
            else
            {
                article.IsStored = true;
                article.HasChanged = true;
            }
            article.LastModifiedByHashcode = dataCollection.CurrentUser.Hashcode;

            // Numbers are handled only for new articles. Without a generic number one is taken
            // from the assignments for the article type and a number reserved from it. With one,
            // the entered number is kept unless it already exists for the client, in which case
            // the next number from the generic number replaces it and infoMessage says so; a free
            // number stays and no notice is set.
            if (isNewArticle)
            {
                if (genericNumber == null)
                {
                    genericNumber = GenericNumberAssignment.GetGenericNumber(dataCollection.GenericNumberAssignments, articleType);
                    article.ArticleNumber = genericNumber.ReserveNumber();
                }
                else if (PatternConverter.ArticleNumberExists(dataCollection.Configuration, dataCollection.Client, article.ArticleNumber))
                {
                    article.ArticleNumber = PatternConverter.GetNextArticleNumber(dataCollection.Configuration, dataCollection.Client, genericNumber);
                    infoMessage = dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeArticleNumberChanged");
                }
            }

            // History is written only after the article has been handed to the storing processor.
            StoringProcessor.HandleStorable(article);

            if (isNewArticle)
            {
                HistoryHandlerController.CreateHistoryCreated(dataCollection, HistoryParticipatorType.Article, article);
            }
            else
            {
                HistoryHandlerController.CreateHistoryEdited(dataCollection, HistoryParticipatorType.Article, article);
            }
        }

        #endregion

        #region Window Lock

        /// <summary>
        /// <para>does:    Initializes with lists necessary for window lock</para>
        /// </summary>
        private void InitializeWindowLock()
        {
            // The access object created here is used by LockWindow on load and ReleaseWindow on
            // close; the clear-lock button's label comes from the translations.
            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);

            // Sperre freigeben
            CommandBinding commandBindingClearLock = new CommandBinding(CommandClearLock, CommandClearLock_Executed, CanClearLock);
            CommandBindings.Add(commandBindingClearLock);
            ButtonClearLock.Command = CommandClearLock;
            ButtonClearLock.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonClearLock");
        }

        private void CanClearLock(object sender, CanExecuteRoutedEventArgs e)
        {
            // Clear lock is offered only in a window that found the article locked by another
            // user, with an instance present, and when the current user has the ADMINISTRATION
            // ADMINISTRATE right. The grid holding the button is shown or collapsed each time the
            // command's state is queried.
            e.CanExecute = (_windowIsLocked && _article != null && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ADMINISTRATION", "ADMINISTRATE"));
            GridClearLock.Visibility = e.CanExecute ? Visibility.Visible : Visibility.Collapsed;
        }

        private void CommandClearLock_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only after the user confirms with OK is the lock on the instance released
                // through the static ReleaseObject; any other answer leaves it alone.
                if (PopupControls.OkCancelDialogue(this, DataCollection.CurrentInstance.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageClearLock"), _dataCollection.Configuration.TranslationCollection.GetTranslation("TitleClearLock")) == MessageBoxResult.OK)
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
        /// Sperrt den aktuellen Windwos für andere Benutzer 
        /// </summary>
        private void LockWindow()
        {
            // Without an instance nothing is locked. If another user holds the lock, the form goes
            // read-only with the locked notice followed by that user's name in parentheses, as
            // "<notice> (<user>)"; otherwise this window takes the lock and remembers owning it.
            if (_article != null)
            {
                string userName = null;
                if (_syncLogDao.ObjectIsLocked(_article, ref userName))
                {
                    EnableReadOnlyForm(true, string.Format("{0} ({1})", _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"), userName));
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
        /// Löst den Window wieder vom Lock 
        /// </summary>
        private void ReleaseWindow()
        {
            // Releases only a lock this window took; a window that opened read-only because of
            // someone else's lock leaves it in place.
            if (_article != null && _lockedByMe)
            {
                _syncLogDao.ReleaseObject(_article);
            }

        }

        #endregion

        #region Window

        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            try
            {
                // Hides the minimize button once the native window exists; failures are only
                // logged.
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
                // Ends the splash screen started in Initialize and brings the window to the front
                // before taking the lock, which may switch the form to read-only.
                SplashScreenFactory.StopSplashScreen(true);
                this.Activate();

                LockWindow();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Releases the lock and runs the controls' cleanup first; if there is an owner
                // window, its article grid is refreshed after a successful save and the owner is
                // reactivated.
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

        public void LoadWindowSize()
        {
            // Applies the stored height only if it is positive and within MinHeight and MaxHeight;
            // with MinHeight 400 and MaxHeight 1000, a stored 1200 or 0 keeps the XAML height
            // while 800 is used. Width is not restored.
            if (_dataCollection.Configuration.ArticleServiceSingleHandlerHeight > 0 && _dataCollection.Configuration.ArticleServiceSingleHandlerHeight >= this.MinHeight && _dataCollection.Configuration.ArticleServiceSingleHandlerHeight <= this.MaxHeight)
            {
                this.Height = _dataCollection.Configuration.ArticleServiceSingleHandlerHeight;
            } 
        }

        public void SaveWindowSize()
        {
            // Writes the current height to the configuration; Window_SizeChanged calls it on every
            // size change.
            _dataCollection.Configuration.ArticleServiceSingleHandlerHeight = this.Height;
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

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Asks whether to save only when Save is possible, the user wants the question,
                // nothing was saved yet and the article is editable or missing. Yes saves and
                // cancels closing if that save fails, Cancel keeps the window open, and No closes
                // without saving.
                if (SaveButton.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                {
                    if (_article == null || (!_article.IsArchived && !IsReadOnly))
                    {
                        var messageBoxResult = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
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

        #endregion

        #region Memory

        private void CleanUpGarbage()
        {
            // Calls the cleanup of the process and directory document controls; Window_Closed runs
            // it after releasing the lock.
            ProcessUserControl.CleanUpGarbage();
            DirectoryDocumentsUserControl.CleanUpGarbage();
        }
        #endregion
    }
}
