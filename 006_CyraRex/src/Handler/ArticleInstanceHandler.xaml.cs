/*
 * Edits a single ArticleInstance in a WPF window whose tabs are hosted user controls, most
 * following an Initialize, AugmentForm and Save pattern. The constructor wires every tab control
 * to the shared DataCollection and then fills them from the article. Save pulls values back tab by
 * tab into the same ArticleInstance object and, unless the window was opened for a summary edit,
 * stores it through SaveSingleArticle. On load the window takes a synchronizing lock on the
 * article, or turns read-only when another user holds it. On close it releases a lock it took
 * itself and, if something was saved, refreshes the owner's article grid.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using IxriNo.Visuals.Resources.Generic;
using CyraRex.Buttons;
using CyraRex.Models;
using CyraRex.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaction logic for ArticleInstanceHandler.xaml
    /// </summary>
    public partial class ArticleInstanceHandler : Window, INotificationWindow, IStorableHandlerUserControl<ArticleInstance>, IResizableWindow
    {
        private DataCollection _dataCollection;
        private ArticleType _type;
        /// <summary>
        /// The article being edited. Every tab control reads from this one object and Save writes
        /// back into it, so values written by earlier save steps stay on it even when a later step
        /// stops the save.
        /// </summary>
        private ArticleInstance _article;
        /// <summary>
        /// Looked up by the article's SummaryHashcode in the constructor and used as the filter for
        /// the availability overview tab.
        /// </summary>
        private ArticleSummary _summary;
        /// <summary>
        /// Optional list from the caller, passed to the identification control's validation in
        /// TabGeneralIsValid; may be null.
        /// </summary>
        private List<ArticleInstance> _allInstancesOfSummary;
        /// <summary>
        /// When true, Save writes tab values into the article and flags HasChanged, but does not
        /// store it or create a history entry.
        /// </summary>
        private bool _summaryEdit;
        /// <summary>
        /// Created in InitializeWindowLock; LockWindow and ReleaseWindow query and update locks
        /// through it.
        /// </summary>
        private SynchronizingLogDataAccessObject _syncLogDao;
        /// <summary>
        /// True only after this window placed the lock itself in LockWindow, so ReleaseWindow never
        /// removes a lock held by someone else.
        /// </summary>
        private bool _lockedByMe;
        /// <summary>
        /// Set when LockWindow finds the article locked by another user; it is one of the
        /// conditions in CanClearLock.
        /// </summary>
        private bool _windowIsLocked;

        /// <summary>
        /// Gets the current Storable that is being handled.
        /// </summary>
        public ArticleInstance CurrentStorable
        {
            // Passed to ex.Log throughout the handlers, so logged errors carry the edited article.
            get
            {
                return _article;
            }
        }
        public string InfoMessage { get; set; }
        /// <summary>
        /// Set after a successful save through the Save command, Apply or the closing dialogue.
        /// Window_Closing skips its prompt when it is set, and Window_Closed refreshes the owner's
        /// article grid.
        /// </summary>
        public bool Saved { get; set; }

        /// <summary>
        /// The four routed commands are bound in HandleCommandBindings and InitializeWindowLock and
        /// attached to their buttons there.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();

        public RoutedCommand CommandCancel = new RoutedCommand();

        public RoutedCommand CommandApply = new RoutedCommand();

        public RoutedCommand CommandClearLock = new RoutedCommand();

        /// <summary>
        /// The constructor dereferences article.SummaryHashcode and article.Summary, so article and
        /// its Summary must be non-null. Order matters: _article and _summary are set before
        /// Initialize because tab initialization, such as the documents and conditions tabs,
        /// receives _article. _summaryEdit is set before AugmentForm. The splash screen shown in
        /// Initialize stays up until Window_Loaded stops it. The variation combo box ends up
        /// disabled and the article-number image hidden.
        /// </summary>
        public ArticleInstanceHandler(DataCollection dataCollection, ArticleInstance article, bool summaryEdit = false, List<ArticleInstance> allInstancesOfSummary = null)
        {
            InitializeComponent();
            _article = article;

            _summary = dataCollection.GetArticleSummary(article.SummaryHashcode);
            _allInstancesOfSummary = allInstancesOfSummary;
            Initialize(dataCollection, article.Summary.ArticleType, article.Summary.ArticleVariation);

            _summaryEdit = summaryEdit;
            AugmentForm(article);

            ArticleHandlerIdentificationUserControl.ImageGetArticleNumber.Visibility = Visibility.Collapsed;
            ArticleHandlerDefinitionUserControl.ArticleVariationComboBox.IsEnabled = false;
        }

        /// <summary>
        /// Save can execute only while the form is not read-only, Cancel always, and Apply whenever
        /// the Apply button is enabled. Key gestures: Ctrl+S applies without closing, Ctrl+Return
        /// saves and closes, and Escape cancels. Called from Initialize after all tabs are set up.
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBinding saveCommandBinding = new CommandBinding(CommandSave, SaveButton_Click, (s, e) => e.CanExecute = !IsReadOnly);
            this.CommandBindings.Add(saveCommandBinding);
            SaveButton.Command = CommandSave;

            CommandBinding cancelCommandBinding = new CommandBinding(CommandCancel, CancelButton_Click);
            this.CommandBindings.Add(cancelCommandBinding);
            CancelButton.Command = CommandCancel;

            CommandBinding applyCommandBinding = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            this.CommandBindings.Add(applyCommandBinding);
            ApplyButton.Command = CommandApply;

            Auxiliaries.AddKeyGesture(this, System.Windows.Input.Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, System.Windows.Input.Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, System.Windows.Input.Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Mirrors ApplyButton.IsEnabled, which EnableReadOnlyForm sets to false when the form
        /// turns read-only.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplyButton.IsEnabled;
        }

        /// <summary>
        /// Tabs are initialized first, then command bindings, the clear-lock binding, the stored
        /// window height and restriction checks. The lock itself is only taken later, in
        /// Window_Loaded.
        /// </summary>
        private void Initialize(DataCollection dataCollection, ArticleType type, ArticleVariation variation)
        {
            SplashScreenFactory.ShowSplashScreen();
            SplashScreenFactory.SetCurrentStateInfo(dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));
            _dataCollection = dataCollection;
            _type = type;
            Translate(dataCollection);
            InitializeTabGeneral();
            InitializeTabInfo();

            // One controller instance is shared by both document tabs. SaveDirectoryDocuments
            // later checks whether the directory control holds a controller to choose the
            // SharePoint root folder.
            var dsp = SharepointController.InitializeSharepointControllerForArticle(_dataCollection);

            InitializeTabDocuments(dsp);
            InitializeTabDirectoryDocuments(dsp);
            InitializeTabArticleReferencedBy();
            InitializeTabImages();
            InitializeTabNotices();
            InitializeTabArticleConditions();
            ArticleHandlerServiceParts.Initialize(this, _dataCollection);
            InitializeTabDeviceChecks();
            InitializeTabEmployment();
            InitializeTabProcesses();
            ArticleDeliveryStatusHelperTabUserControl.Initialize(this, _dataCollection, TabManager.GetInstantiatedTabManager());
            ArticleHandlerStatisticUserControl.Initialize(_dataCollection, this);
            ArticlePropertyValueUserControl.Initialize(_dataCollection, this);
            ExaminationDatesUserControl.Initialize(_dataCollection, this);
            HistoryUserControl.Initialize(this, _dataCollection);
            #region AvailabilityOverview
            InstanceAvailabilitiesUserControl.Initialize(_dataCollection, this, ArticleChooseManager.Instance, TabManager.GetInstantiatedTabManager());
            #endregion

            // Without READ on Reports the statistic tab is hidden; it is still initialized above.
            if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Reports, "READ"))
            {
                TabItemStatistic.Visibility = System.Windows.Visibility.Collapsed;
            }
            HandleCommandBindings();
            InitializeWindowLock();
            LoadWindowSize();
            EnableRestrictionChecks();
        }

        /// <summary>
        /// Registers each tab with RestrictionController under an owner type and a key. The
        /// referenced-by tab is the only one registered with the ArticleSummary owner type. The
        /// availability tab's key, TabItemAvailabilityOverview, differs from its control name.
        /// </summary>
        private void EnableRestrictionChecks()
        {
            RestrictionController.EnableRestrictionChecks(TabItemArticleConditions, OwnerType.ArticleInstance, "TabItemArticleConditions");
            RestrictionController.EnableRestrictionChecks(TabItemArticleReferencedBy, OwnerType.ArticleSummary, "TabItemArticleReferencedBy");
            RestrictionController.EnableRestrictionChecks(TabItemArticleDeliveryStatusHelper, OwnerType.ArticleInstance, "TabItemArticleDeliveryStatusHelper");
            RestrictionController.EnableRestrictionChecks(TabItemDeviceCheck, OwnerType.ArticleInstance, "TabItemDeviceCheck");
            RestrictionController.EnableRestrictionChecks(TabItemDirectoryDocuments, OwnerType.ArticleInstance, "TabItemDirectoryDocuments");
            RestrictionController.EnableRestrictionChecks(TabItemDocuments, OwnerType.ArticleInstance, "TabItemDocuments");
            RestrictionController.EnableRestrictionChecks(TabItemEmployment, OwnerType.ArticleInstance, "TabItemEmployment");
            RestrictionController.EnableRestrictionChecks(TabItemGeneral, OwnerType.ArticleInstance, "TabItemGeneral");
            RestrictionController.EnableRestrictionChecks(TabItemHistory, OwnerType.ArticleInstance, "TabItemHistory");
            RestrictionController.EnableRestrictionChecks(TabItemImages, OwnerType.ArticleInstance, "TabItemImages");
            RestrictionController.EnableRestrictionChecks(TabItemInfo, OwnerType.ArticleInstance, "TabItemInfo");
            RestrictionController.EnableRestrictionChecks(TabItemNotices, OwnerType.ArticleInstance, "TabItemNotices");
            RestrictionController.EnableRestrictionChecks(TabItemPieces, OwnerType.ArticleInstance, "TabItemPieces");
            RestrictionController.EnableRestrictionChecks(TabItemProcesses, OwnerType.ArticleInstance, "TabItemProcesses");
            RestrictionController.EnableRestrictionChecks(TabItemPropertyValues, OwnerType.ArticleInstance, "TabItemPropertyValues");
            RestrictionController.EnableRestrictionChecks(TabItemExaminationDates, OwnerType.ArticleInstance, "TabItemExaminationDates");
            RestrictionController.EnableRestrictionChecks(TabItemServiceParts, OwnerType.ArticleInstance, "TabItemServiceParts");
            RestrictionController.EnableRestrictionChecks(TabItemStatistic, OwnerType.ArticleInstance, "TabItemStatistic");
            RestrictionController.EnableRestrictionChecks(TabItemAvailabilities, OwnerType.ArticleInstance, "TabItemAvailabilityOverview");
        }


        /// <summary>
        /// Set only through EnableReadOnlyForm; read by the Save command's CanExecute and by
        /// Window_Closing.
        /// </summary>
        public bool IsReadOnly { get; private set; }

        public object TabToOpen { get; set; }

        public object ObjectToSelect { get; set; }

        /// <summary>
        /// Pushes the flag to the editable tab controls and to the Save and Apply buttons. The
        /// notice bar is shown only when turning read-only on with a non-empty message; any other
        /// call hides it. The image, notice and property-value controls also receive the message.
        /// AugmentForm (for archived articles) and LockWindow both call this, so a later call
        /// replaces the earlier notice text.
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
            ArticleHandlerDefinitionUserControl.EnableReadOnlyForm(isReadOnly);
            ArticleHandlerIdentificationUserControl.EnableReadOnlyForm(isReadOnly);
            ArticleHandlerMileageUserControl.EnableReadOnlyForm(isReadOnly);
            ArticleHandlerPurchasingUserControl.EnableReadOnlyForm(isReadOnly);
            ArticleHandlerWarehouseStoragePlaceUserControl.EnableReadOnlyForm(isReadOnly);
            ArticleConditionsUserControl.EnableReadOnlyForm(isReadOnly);
            DeviceCheckUserControl.EnableReadOnlyForm(isReadOnly);
            DocumentUserControl.EnableReadOnlyForm(isReadOnly);
            ImageUserControl.EnableReadOnlyForm(isReadOnly, readOnlyMessage);
            NoticeUserControl.EnableReadOnlyForm(isReadOnly, readOnlyMessage);
            ArticlePropertyValueUserControl.EnableReadOnlyForm(isReadOnly, readOnlyMessage);
            ArticleHandlerServiceParts.EnableReadOnlyForm(isReadOnly);
            ExaminationDatesUserControl.EnableReadOnlyForm(isReadOnly);
            ArticleReferencedByUserControl.EnableReadOnlyForm(isReadOnly);

            SaveButton.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
        }

        /// <summary>
        /// Looks up display texts by key for the window, each tab header and the buttons, through
        /// the ControlTranslator for this DataCollection. Some keys differ from control names, for
        /// the statistic, property-value and examination-date tabs. The default notice text set
        /// here is replaced whenever EnableReadOnlyForm shows a message.
        /// </summary>
        private void Translate(DataCollection dataCollection)
        {
            ControlTranslator controlTranslator = ControlTranslator.Instance(dataCollection);
            controlTranslator.TranslateWindow(this, "ArticleEditor");
            controlTranslator.TranslateTabItem(this.TabItemGeneral, "TabItemGeneral");
            controlTranslator.TranslateTabItem(this.TabItemPieces, "TabItemPieces");
            controlTranslator.TranslateTabItem(this.TabItemArticleReferencedBy, "TabItemArticleReferencedBy");
            controlTranslator.TranslateTabItem(this.TabItemDocuments, "TabItemDocuments");
            controlTranslator.TranslateTabItem(this.TabItemDirectoryDocuments, "TabItemDirectoryDocuments");
            controlTranslator.TranslateTabItem(this.TabItemImages, "TabItemImages");
            controlTranslator.TranslateTabItem(this.TabItemHistory, "TabItemHistory");
            controlTranslator.TranslateTabItem(this.TabItemEmployment, "TabItemEmployment");
            controlTranslator.TranslateTabItem(this.TabItemProcesses, "TabItemProcesses");
            controlTranslator.TranslateTabItem(this.TabItemNotices, "TabItemNotices");
            controlTranslator.TranslateTabItem(this.TabItemArticleConditions, "TabItemArticleConditions");
            controlTranslator.TranslateTabItem(this.TabItemServiceParts, "TabItemServiceParts");
            controlTranslator.TranslateTabItem(this.TabItemDeviceCheck, "TabItemDeviceCheck");
            controlTranslator.TranslateTabItem(this.TabItemStatistic, "TabItemStatistics");
            controlTranslator.TranslateTabItem(this.TabItemPropertyValues, "TabItemGenericProperties");
            controlTranslator.TranslateTabItem(this.TabItemArticleDeliveryStatusHelper, "TabItemArticleDeliveryStatusHelper");
            controlTranslator.TranslateTabItem(this.TabItemExaminationDates, "ExaminationDateGroups");

            controlTranslator.TranslateTabItem(this.TabItemAvailabilities, "TabItemAvailabilityOverview");

            LabelInfoNotice.Content = controlTranslator.TranslateCode("InfoNoticeArticleSingle");

            controlTranslator.TranslateButton(SaveButton, "ButtonSave");
            controlTranslator.TranslateButton(CancelButton, "ButtonCancel");

            controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }

        /// <summary>
        /// Fills every tab from the given article. Pieces receive the variation through
        /// null-conditional access, but the property-value and archive steps dereference article
        /// and article.Summary directly, so both must be non-null. The availability overview is
        /// filtered by _summary from the constructor, not by the passed article.
        /// </summary>
        public void AugmentForm(ArticleInstance article)
        {
            Title = ArticleSummaryController.GetWindowTitle(article);
            AugmentFormGeneral(article);
            AugmentFormInfo(article);
            AugmentFormPieces(article, article?.Summary?.ArticleVariation);
            AugmentFormArticleReferencedBy(article);
            AugmentFormDocuments(article);
            AugmentFormDirectoryDocuments(article);
            AugmentFormImages(article);
            AugmentFormNotices(article);
            AugmentFormArticleConditions(article);
            ArticleHandlerServiceParts.AugmentForm(article);
            AugmentFormDeviceChecks(article);
            AugmentFormProcesses(article);
            ArticleHandlerStatisticUserControl.PrepareData(article);
            ArticlePropertyValueUserControl.AugmentForm(article, OwnerType.ArticleInstance, ArticleType.Rental.NumericValue, ArticleInstanceSummaryManagementType.Instance, article.Summary.ManagementType);
            ExaminationDatesUserControl.AugmentForm(OwnerType.ArticleInstance, article.Hashcode);
            HistoryUserControl.OwnerHashcode = article.Hashcode;
            HistoryUserControl.ParticipatorType = HistoryParticipatorType.Article;
            HistoryUserControl.IsHistoryEnableable = true;
            ArticleDeliveryStatusHelperTabUserControl.AugmentForm(ArticleDeliveryStatusHelper.LoadHelperForArticle(_dataCollection.Configuration, _dataCollection.Client, article));
            InstanceAvailabilitiesUserControl.SetArticleSummaryFilter(_summary);
            InstanceAvailabilitiesUserControl.ShowArticleInstances();
            InstanceAvailabilitiesUserControl.PrepareAvailabilityOverviewForArticleHandler();
            // Archived articles open read-only. With a reason, the message joins the archived
            // notice, the translated reason label and the reason with single spaces. Without a
            // reason, only the notice is shown.
            if (article.IsArchived)
            {
                string message = _dataCollection.GetTranslation("InfoNoticeArticleArchived");
                if (!string.IsNullOrEmpty(article.ArchivedReason))
                {
                    message = string.Format("{0} {1} {2}", message, _dataCollection.GetTranslation("FormReason"), article.ArchivedReason);
                }

                EnableReadOnlyForm(true, message);
            }
        }

        /// <summary>
        /// Sets up the general tab's sub-controls in edit mode and subscribes to variation changes.
        /// A disabled combo box takes no user input, so the handler fires only for selection
        /// changes made in code.
        /// </summary>
        private void InitializeTabGeneral()
        {
            ArticleHandlerDefinitionUserControl.Initialize(this, _dataCollection, _type);
            ArticleHandlerDefinitionUserControl.ArticleVariationComboBox.IsEnabled = false;
            ArticleHandlerIdentificationUserControl.Initialize(this, _dataCollection, _type, editMode: EditMode.Edit);
            ArticleHandlerWarehouseStoragePlaceUserControl.Initialize(this, _dataCollection, _type, true);
            ArticleHandlerMileageUserControl.Initialize(this, _dataCollection, _type, true);
            ArticleHandlerPurchasingUserControl.Initialize(this, _dataCollection, _type, true);
            ArticleHandlerDefinitionUserControl.ArticleVariationComboBox.SelectionChanged += ArticleVarationComboBox_SelectionChanged;
        }

        /// <summary>
        /// Default image, definition and info come from the summary. Identification, storage place,
        /// mileage and purchasing come from the instance itself.
        /// </summary>
        private void AugmentFormGeneral(ArticleInstance article)
        {
            ArticleHandlerDefaultImageUserControl.AugmentForm(article.Summary);
            ArticleHandlerDefinitionUserControl.AugmentForm(article.Summary);
            ArticleHandlerIdentificationUserControl.AugmentForm(article);
            ArticleHandlerWarehouseStoragePlaceUserControl.AugmentForm(article);
            ArticleHandlerMileageUserControl.AugmentForm(article);
            ArticleHandlerPurchasingUserControl.AugmentForm(article);
        }

        /// <summary>
        /// Shows the device-check tab only for the REGULAR variation and recomputes the pieces tab
        /// for the new variation. A null selection leaves both tabs as they are.
        /// </summary>
        private void ArticleVarationComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ArticleHandlerDefinitionUserControl.ArticleVariationComboBox.SelectedItem != null)
            {
                if (((ArticleVariation)ArticleHandlerDefinitionUserControl.ArticleVariationComboBox.SelectedItem).Value == "REGULAR")
                {
                    TabItemDeviceCheck.Visibility = Visibility.Visible;
                }
                else
                {
                    TabItemDeviceCheck.Visibility = Visibility.Collapsed;
                }
                AugmentFormPieces(_article, (ArticleVariation)ArticleHandlerDefinitionUserControl.ArticleVariationComboBox.SelectedItem);
            }
        }

        /// <summary>
        /// Both validators always run, because each result is checked on its own, so the message
        /// collects definition and identification errors together. The incoming errorMessage is
        /// kept as the start of the builder.
        /// </summary>
        private bool TabGeneralIsValid(ref string errorMessage)
        {
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(errorMessage);
            bool isValid = true;

            if (!ArticleHandlerDefinitionUserControl.IsValid(stringBuilder, false))
            {
                isValid = false;
            }

            if (!ArticleHandlerIdentificationUserControl.IsValid(stringBuilder, _allInstancesOfSummary))
            {
                isValid = false;
            }

            errorMessage = stringBuilder.ToString();

            return isValid;
        }

        /// <summary>
        /// Validates before writing anything. On failure it selects the general tab, shows the
        /// collected errors and returns false, which stops Save. Only identification, storage
        /// place, mileage and purchasing are written back here.
        /// </summary>
        private bool SaveGeneral(ArticleInstance article)
        {
            string errorMessage = string.Empty;
            bool isValid = TabGeneralIsValid(ref errorMessage);

            if (isValid)
            {
                ArticleHandlerIdentificationUserControl.Save(article);
                ArticleHandlerWarehouseStoragePlaceUserControl.Save(article);
                ArticleHandlerMileageUserControl.Save(article);
                ArticleHandlerPurchasingUserControl.Save(article);
                return isValid;
            }

            TabControl.SelectedItem = TabItemGeneral;

            PopupControls.ShowValidationErrorPopup(this, this._dataCollection, errorMessage);
            return isValid;
        }


        /// <summary>
        /// The info tab is display-only: it is switched to read-only right after initialization and
        /// has no save step.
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

        /// <summary>
        /// The tab is visible when the variation is Container or the summary has components. For
        /// example, a non-Container variation with HasComponents shows it under the Components
        /// header, while Container always uses the Pieces header. Each time the tab is visible for
        /// a non-null article, the pieces control is re-initialized and refilled. This runs from
        /// AugmentForm, from variation changes and after a save that changed HasComponents.
        /// </summary>
        private void AugmentFormPieces(ArticleInstance article, ArticleVariation variation)
        {
            if (variation == ArticleVariation.Container || (article != null && article.Summary.HasComponents))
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

            if (article != null && TabItemPieces.Visibility == Visibility.Visible)
            {
                ArticleHandlerPiecesUserControl.Initialize(this, _dataCollection, _type, false);
                ArticleHandlerPiecesUserControl.AugmentForm(article);
            }
        }

        /// <summary>
        /// Writes pieces into both the summary and the instance; it always returns true, so Save
        /// cannot stop here.
        /// </summary>
        private bool SavePieces(ArticleInstance article)
        {
            ArticleHandlerPiecesUserControl.Save(article.Summary, article);
            return true;
        }


        private void InitializeTabArticleReferencedBy()
        {
            ArticleReferencedByUserControl.Initialize(this, _dataCollection);
        }

        /// <summary>
        /// Sets the target instance and re-renders the grid right away, unlike the employment and
        /// availability tabs, which render on selection.
        /// </summary>
        private void AugmentFormArticleReferencedBy(ArticleInstance Instance)
        {
            ArticleReferencedByUserControl.TargetArticleInstance = Instance;
            ArticleReferencedByUserControl.ReRenderDataGrid();
        }


        /// <summary>
        /// The document control receives _article during initialization, so _article must already
        /// be set. Material grouping changes on the general tab are forwarded to the document
        /// control's handler.
        /// </summary>
        private void InitializeTabDocuments(SharepointController sharepointController)
        {
            DocumentUserControl.Initialize(_dataCollection, this, OwnerType.ArticleInstance, _article, sharepointController);
            ArticleHandlerDefinitionUserControl.MaterialGroupingCombobox.SelectionChanged += DocumentUserControl.MaterialGroupingCombobox_SelectionChanged;
        }

        private void AugmentFormDocuments(ArticleInstance article)
        {
            DocumentUserControl.Documents = article.Documents;
        }

        private bool TabDocumentsIsValid(ref string errorMessage)
        {
            return DocumentUserControl.IsValid(ref errorMessage);
        }

        /// <summary>
        /// A validation failure selects the documents tab, shows the error and stops Save. On
        /// success, the control's document and removed-document lists replace the article's lists.
        /// </summary>
        private bool SaveDocuments(ArticleInstance article)
        {
            string errorMessage = string.Empty;
            bool isValid = TabDocumentsIsValid(ref errorMessage);

            if (isValid)
            {
                DocumentUserControl.Save();
                article.Documents = DocumentUserControl.Documents;
                article.RemovedDocuments = DocumentUserControl.RemovedDocuments;
                return isValid;
            }

            TabControl.SelectedItem = TabItemDocuments;

            PopupControls.ShowValidationErrorPopup(this, this._dataCollection, errorMessage);
            return isValid;
        }

        /// <summary>
        /// The directory-documents control gets the result of the EDIT right check on ARTICLE; its
        /// SharePoint controller may be null.
        /// </summary>
        private void InitializeTabDirectoryDocuments(SharepointController sharepointController)
        {
            DirectoryDocumentsUserControl.Initialize(_dataCollection, this, UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "EDIT"));
            DirectoryDocumentsUserControl.SharepointController = sharepointController;
        }

        private void AugmentFormDirectoryDocuments(ArticleInstance article)
        {
            DirectoryDocumentsUserControl.SelectedPath = article.DirectoryDocumentPath;
            DirectoryDocumentsUserControl.SourceDocuments = article.Documents;
            DirectoryDocumentsUserControl.Storable = article;
        }

        /// <summary>
        /// Runs after SaveDocuments in Save, so it merges directory-tab documents into the lists
        /// the documents tab has just assigned. It then recomputes the article's directory path
        /// and, if a previous path existed and changed, rebases the file paths of SharePoint and
        /// directory documents. It always returns true.
        /// </summary>
        private bool SaveDirectoryDocuments(ArticleInstance article)
        {
            string rootFolder = string.Empty;
            // rootFolder is filled through ref and topFolder is returned; rootFolder is replaced
            // below when a SharePoint controller is present.
            string topFolder = DirectoryDocumentController.GetRootFolderForStorable(_dataCollection, article, ref rootFolder);

            // Append all created documents (both files and links)
            foreach (Document doc in DirectoryDocumentsUserControl.Documents)
            {
                // Matches by Hashcode, so a document already present, for example one added on the
                // documents tab, is not appended twice.
                if (article.Documents.Where(d => d.Hashcode == doc.Hashcode).Count() == 0)
                {
                    article.Documents.Add(doc);
                }
            }

            // Append all removed documents (both files and links)
            foreach (Document doc in DirectoryDocumentsUserControl.RemovedDocuments)
            {
                // Same Hashcode check for removals, so a document is listed as removed only once.
                if (article.RemovedDocuments.Where(d => d.Hashcode == doc.Hashcode).Count() == 0)
                {
                    article.RemovedDocuments.Add(doc);
                }
            }
            if (DirectoryDocumentsUserControl.SharepointController != null) // Only call with Sharepoint 365
            {
                // With SharePoint, the root folder becomes the article site, then the
                // required-documents path, then the article's optimized name-and-number path, each
                // joined by CombinePaths.
                rootFolder = SharepointController.CombinePaths(SharepointController.CombinePaths(_dataCollection.IxriNoSettings.SharepointArticleSharepointSite, _dataCollection.IxriNoSettings.SharepointArticleRequiredDocumentsPath), article.NameAndNumberPathOptimized);
            }

            // Keeps the previous path so a move can be detected after the new path is computed.
            string originalPath = article.DirectoryDocumentPath;
            article.DirectoryDocumentPath = DirectoryDocumentController.GetDirectoryDocumentPath(_dataCollection, rootFolder, topFolder, DirectoryDocumentsUserControl.SelectedPath, DirectoryDocumentsUserControl.SharepointController, article.DirectoryDocumentPath);

            // Example: an old path Docs/Old and a new path Docs/New turn Docs/Old/a.pdf into
            // Docs/New/a.pdf and mark that document changed. Replace rewrites every occurrence of
            // the old path in the string. Nothing is rewritten when there was no previous path.
            if (!string.IsNullOrEmpty(originalPath) && originalPath != article.DirectoryDocumentPath)
            {
                foreach (Document doc in article.Documents)
                {
                    if (doc.DocumentType == DocumentType.SharepointDocument || doc.DocumentType == DocumentType.DirectoryDocument)
                    {
                        doc.FilePath = doc.FilePath.Replace(originalPath, article.DirectoryDocumentPath);
                        doc.HasChanged = true;
                    }
                }
            }

            // Shows the recomputed path in the control, so a later Apply starts from it.
            DirectoryDocumentsUserControl.SelectedPath = article.DirectoryDocumentPath;

            return true;
        }


        private void InitializeTabNotices()
        {
            NoticeUserControl.Initialize(_dataCollection, this, OwnerType.ArticleInstance);
        }

        private void AugmentFormNotices(ArticleInstance article)
        {
            NoticeUserControl.Notices = article.Notices;
        }

        /// <summary>
        /// Notices are taken over as a whole list, without validation.
        /// </summary>
        private bool SaveNotices(ArticleInstance article)
        {
            article.Notices = NoticeUserControl.Notices;
            return true;
        }

        private void InitializeTabArticleConditions()
        {
            ArticleConditionsUserControl.Initialize(_dataCollection, this, ProcessHandlerManager.Instance, _article);
        }

        private void AugmentFormArticleConditions(ArticleInstance article)
        {
            ArticleConditionsUserControl.ArticleConditions = article.ArticleConditions;
        }

        /// <summary>
        /// Each condition gets its back-reference to this article before the list is merged into
        /// the DataCollection's conditions through AddUniqueRange.
        /// </summary>
        private bool SaveArticleConditions(ArticleInstance article)
        {
            article.ArticleConditions = ArticleConditionsUserControl.ArticleConditions;
            article.ArticleConditions.ForEach(ac => ac.Article = article);
            _dataCollection.ArticleConditions.AddUniqueRange(article.ArticleConditions);
            return true;
        }

        /// <summary>
        /// Hides the device-check tab without READ on DEVICECHECKPROTOCOL. The variation handler
        /// sets this tab's visibility again when the selection changes.
        /// </summary>
        private void InitializeTabDeviceChecks()
        {
            DeviceCheckUserControl.Initialize(_dataCollection, this);
            if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "DEVICECHECKPROTOCOL", "READ"))
            {
                TabItemDeviceCheck.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        private void AugmentFormDeviceChecks(ArticleInstance article)
        {
            DeviceCheckUserControl.AugmentForm(article);
        }

        /// <summary>
        /// Writes nothing and returns true, so the chain in Save continues.
        /// </summary>
        private bool SaveDeviceChecks(ArticleInstance article)
        {
            return true;
        }


        /// <summary>
        /// A change of default image on the images tab updates the default-image control on the
        /// general tab right away.
        /// </summary>
        private void InitializeTabImages()
        {
            ImageUserControl.Initialize(_dataCollection, this, OwnerType.ArticleInstance);
            ImageUserControl.DefaultImageChangedEvent += ImageUserControl_DefaultImageChangedEvent;
        }

        /// <summary>
        /// Errors while updating the default image are logged, not rethrown, so the images tab
        /// keeps working.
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
        /// Takes both the current and the removed image lists from the control; there is no
        /// validation step.
        /// </summary>
        private bool SaveImages(ArticleInstance article)
        {
            article.Images = ImageUserControl.Images;
            article.RemovedImages = ImageUserControl.RemovedImages;
            return true;
        }


        /// <summary>
        /// Only initialized here; its data is rendered when the tab is selected, in
        /// TabControl_SelectionChanged.
        /// </summary>
        private void InitializeTabEmployment()
        {

            PersonHandlerEmploymentUserControl.Initialize(_dataCollection, this);
        }

        private void InitializeTabProcesses()
        {
            // The process list is filled per article in AugmentFormProcesses.
            ProcessUserControl.Initialize(this, _dataCollection, TabManager.GetInstantiatedTabManager(), TabManagerTabs.Process.StringValue, true);
        }

        private void AugmentFormProcesses(ArticleInstance article)
        {
            ProcessUserControl.DisplayProcessesForArticle(_dataCollection, article);
        }

        /// <summary>
        /// Uses &amp;&amp;, so purchasing is not validated when mileage fails. Save does not call
        /// this method.
        /// </summary>
        public bool Validate()
        {
            return ArticleHandlerMileageUserControl.IsValid() && ArticleHandlerPurchasingUserControl.IsValid();
        }

        /// <summary>
        /// Writes every tab into _article in a fixed order and stops at the first step that returns
        /// false; steps that already ran have written into the in-memory article. Only the general
        /// and documents steps can fail here, through validation. Property values are written last.
        /// Then, unless _summaryEdit, the article is stored behind a splash screen, and any
        /// exception is logged and reported as false.
        /// </summary>
        public bool Save()
        {
            if (_article == null)
            {
                _article = new ArticleInstance
                {
                    IsLoaded = true
                };
                ExceptionLog.LogDebug("Hier sollte man nicht mehr reinkommen. Bitte prüfen warum die Instanz null war, damit eine Summary übergeben werden kann");
            }

            // Captured before any step runs, to detect afterwards whether saving changed
            // HasComponents.
            bool hasComponents = _article.Summary.HasComponents;

            if (!SaveGeneral(_article))
            {
                return false;
            }
            // Pieces are written for the CONTAINER variation or when the summary has components,
            // the same rule that AugmentFormPieces uses for visibility.
            if (_article.Summary.ArticleVariation.Value == "CONTAINER" || _article.Summary.HasComponents)
            {
                if (!SavePieces(_article))
                {
                    return false;
                }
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
            if (!SaveArticleConditions(_article))
            {
                return false;
            }
            if (!SaveDeviceChecks(_article))
            {
                return false;
            }

            ArticlePropertyValueUserControl.Save(_article);

            if (!_summaryEdit)
            {
                try
                {
                    SplashScreenFactory.ShowSplashScreen();
                    SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageSave"));
                    SaveSingleArticle(_dataCollection, _article);

                    // Compares a bool with a nullable bool. If Summary is null, the comparison is
                    // false and the pieces tab is recomputed as well. Example: false before and
                    // true after makes the tab appear with the Components header.
                    if (!(hasComponents == _article?.Summary?.HasComponents))
                    {
                        AugmentFormPieces(_article, _article?.Summary?.ArticleVariation);
                    }
                }
                catch (Exception ex)
                {
                    ex.Log(CurrentStorable);
                    return false;
                }
                finally
                {
                    // Stops the splash screen in every case, including after an exception.
                    SplashScreenFactory.StopSplashScreen(false);
                }
            }
            else
            {
                // Summary edit: only marks the instance changed; nothing is stored and no history
                // entry is created here.
                _article.HasChanged = true;
            }

            return true;
        }

        /// <summary>
        /// Closes only after a successful save. On failure the window stays open, showing whatever
        /// popup the failing step displayed.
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
        /// For stored articles, ResetChanges is called on the in-memory object before closing;
        /// unstored ones are closed as they are. Close still raises Window_Closing, which may ask
        /// whether to save.
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_article.IsStored)
                {
                    _article.ResetChanges();
                }

                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Like the save command, but keeps the window open. Saved is never reset afterwards, so
        /// Window_Closing no longer prompts and Window_Closed refreshes the owner grid.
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
        /// SelectionChanged bubbles up from nested selectors such as combo boxes and grids inside
        /// the tabs. Requiring OriginalSource to be exactly a TabControl ignores those events.
        /// Employment and availability data render only when their tab is selected.
        /// </summary>
        private void TabControl_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                if (e.OriginalSource != null && e.OriginalSource.GetType() == typeof(TabControl))
                {
                    if (TabControl.SelectedItem == TabItemEmployment)
                    {
                        PersonHandlerEmploymentUserControl.RenderData(new List<ArticleInstance> { _article });
                    }
                    else if (TabControl.SelectedItem == TabItemAvailabilities)
                    {
                        InstanceAvailabilitiesUserControl.RenderData(true);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Public and static; it uses only its parameters, not window state. A new article gets its
        /// creator set, HasChanged false and is added to the DataCollection. A stored one is
        /// flagged HasChanged. Both get the current user as last modifier, are handed to
        /// StoringProcessor.HandleStorable, and then get an edited-history entry.
        /// </summary>
        public static void SaveSingleArticle(DataCollection dataCollection, ArticleInstance article)
        {
            if (!article.IsStored)
            {
                article.IsStored = false;
                article.HasChanged = false;
                article.CreatedByHashcode = dataCollection.CurrentUser.Hashcode;
                dataCollection.AddUnique(article);
            }
            else
            {
                article.IsStored = true;
                article.HasChanged = true;
            }
            article.LastModifiedByHashcode = dataCollection.CurrentUser.Hashcode;
            article.LastModifiedByHashcode = dataCollection.CurrentUser.Hashcode;
            StoringProcessor.HandleStorable(article);

            HistoryHandlerController.CreateHistoryEdited(dataCollection, HistoryParticipatorType.Article, article);
        }

        /// <summary>
        /// Sets up the lock data access object and the clear-lock command; the lock is taken in
        /// LockWindow when the window loads.
        /// </summary>
        private void InitializeWindowLock()
        {
            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);

            CommandBinding clearLockCommandBinding = new CommandBinding(CommandClearLock, CommandClearLock_Executed, CanClearLock);
            this.CommandBindings.Add(clearLockCommandBinding);
            ButtonClearLock.Command = CommandClearLock;
            ButtonClearLock.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonClearLock");
        }

        /// <summary>
        /// Besides reporting CanExecute, it shows or hides the clear-lock bar, so the bar's
        /// visibility follows WPF's CanExecute requery. It requires another user's lock, a non-null
        /// article and ADMINISTRATE on ADMINISTRATION.
        /// </summary>
        private void CanClearLock(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (_windowIsLocked && _article != null && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ADMINISTRATION", "ADMINISTRATE"));
            GridClearLock.Visibility = e.CanExecute ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// After OK confirmation, releases the article's lock through the static ReleaseObject,
        /// whoever holds it. This window's read-only state and _windowIsLocked are left as they
        /// are.
        /// </summary>
        private void CommandClearLock_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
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
        /// Runs from Window_Loaded, after AugmentForm. If another user holds the lock, the form
        /// turns read-only with the locked notice followed by the holder in parentheses, and the
        /// method returns without locking. Otherwise this window locks the article and records that
        /// it owns the lock.
        /// </summary>
        private void LockWindow()
        {
            if (_article != null)
            {
                string whoLocked = null;
                if (_syncLogDao.ObjectIsLocked(_article, ref whoLocked))
                {
                    EnableReadOnlyForm(true, string.Format("{0} ({1})", _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"), whoLocked));
                    _windowIsLocked = true;
                    return;
                }
                _syncLogDao.LockObject(_article);
                _lockedByMe = true;
            }
        }

        /// <summary>
        /// Releases only a lock this window took, so closing a read-only window leaves the other
        /// user's lock in place.
        /// </summary>
        private void ReleaseWindow()
        {
            if (_article != null)
            {
                if (_lockedByMe)
                {
                    _syncLogDao.ReleaseObject(_article);
                }
            }
        }

        /// <summary>
        /// Runs once the window's source is initialized; failures are only logged.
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
        /// Ends the splash screen started in Initialize, brings the window to the front, then
        /// checks or takes the lock.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen();
                this.Activate();

                LockWindow();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Releases this window's lock first, then lets the tab controls clean up. With an owner,
        /// the owner's article grid is refreshed only if something was saved, and the owner is
        /// activated again.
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
        /// Applies the stored height only when it is positive and within MinHeight and MaxHeight. A
        /// stored 0 means no height was saved, and an out-of-range value keeps the height set in
        /// XAML. Width is not restored.
        /// </summary>
        public void LoadWindowSize()
        {
            if (_dataCollection.Configuration.ArticleSingleHandlerHeight > 0)
            {
                if (_dataCollection.Configuration.ArticleSingleHandlerHeight >= MinHeight && _dataCollection.Configuration.ArticleSingleHandlerHeight <= MaxHeight)
                {
                    Height = _dataCollection.Configuration.ArticleSingleHandlerHeight;
                }
            }
        }

        /// <summary>
        /// Writes the current height into the configuration object; called on every size change.
        /// </summary>
        public void SaveWindowSize()
        {
            _dataCollection.Configuration.ArticleSingleHandlerHeight = Height;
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
        /// The prompt appears only when Save is enabled, the user's ShowSaveQuestionOnClosing
        /// preference is set, nothing has been saved yet, and the article is missing or neither
        /// archived nor read-only. Yes saves and cancels closing if the save fails. No closes
        /// without saving. Cancel keeps the window open.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (SaveButton.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                {
                    if (_article == null || (_article != null && !_article.IsArchived && !IsReadOnly))
                    {
                        MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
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
        /// Lets the process, employment, directory-document and availability controls release their
        /// resources; called from Window_Closed after the lock is released.
        /// </summary>
        private void CleanUpGarbage()
        {
            ProcessUserControl.CleanUpGarbage();
            PersonHandlerEmploymentUserControl.CleanUpGarbage();
            DirectoryDocumentsUserControl.CleanUpGarbage();
            InstanceAvailabilitiesUserControl.CleanUpGarbage();
        }
    }
}
