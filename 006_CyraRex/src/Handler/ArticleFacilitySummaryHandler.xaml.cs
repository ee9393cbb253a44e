/*
 * Runs a WPF editor window for one ArticleSummary. Each tab's user controls load from and write
 * back into that same object. The constructor calls Initialize, which shows a splash screen,
 * translates the window, sets up every tab, binds commands and restores the stored height. Only
 * then does AugmentForm fill the controls, because it needs the _dataCollection that Initialize
 * stores. Window_Loaded hides the splash and either takes the shared edit lock or, if another user
 * holds it, makes the form read-only. Save copies each tab into the summary in a fixed order
 * before ArticleSummaryController persists it. Closing may ask to save, then releases the lock and
 * refreshes the owner's article grid.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Translation;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using CyraRex.Models;
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Handler
{
    public partial class ArticleFacilitySummaryHandler : Window, INotificationWindow, IStorableHandlerUserControl<ArticleSummary>, IResizableWindow
    {
        // members
        private DataCollection _dataCollection;
        /// <summary>
        /// Article type taken from the summary at construction and handed to the tab controls'
        /// Initialize calls.
        /// </summary>
        private ArticleType _type;
        /// <summary>
        /// The one summary every tab reads from and saves into. The window edits this instance in
        /// place, so the tab save steps change it even when persisting it later fails.
        /// </summary>
        private ArticleSummary _summary;
        private string _infoMessage;
        /// <summary>
        /// Created in InitializeWindowLock. LockWindow and ReleaseWindow use it to check, take and
        /// give back the edit lock on the summary.
        /// </summary>
        private SynchronizingLogDataAccessObject _syncLogDao;
        /// <summary>
        /// Set only when LockWindow took the lock itself. ReleaseWindow releases nothing unless
        /// this is true, so a lock held by another user is left alone when this window closes.
        /// </summary>
        private bool _lockedByMe;
        /// <summary>
        /// Set when another user held the lock at load time. CanClearLock requires it before
        /// offering the clear-lock button.
        /// </summary>
        private bool _windowIsLocked;

        // properties
        public ArticleSummary CurrentStorable
        {
            get { return _summary; }
        }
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
        /// Set after any successful save, whether from the Save button, Apply or the closing
        /// prompt. Window_Closing skips its question when this is true, and Window_Closed then
        /// refreshes the owner's article grid.
        /// </summary>
        public bool Saved { get; set; }

        /// <summary>
        /// Routed commands wired in HandleCommandBindings and InitializeWindowLock. Each window
        /// instance owns its own set.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        public RoutedCommand CommandClearLock = new RoutedCommand();
        
        // Methods
        // Constructor
        public ArticleFacilitySummaryHandler(DataCollection dataCollection, ArticleSummary summary)
        {
            // Must run first so the named XAML controls exist before Initialize touches them.
            InitializeComponent();

            // data
            _summary = summary;

            // Initialize stores _dataCollection and _type and sets up the tabs. AugmentForm must
            // come after it, because it reads _dataCollection for the archived notice and needs
            // initialized controls to fill.
            this.Initialize(dataCollection, summary.ArticleType);
            this.AugmentForm(summary);
        }

        /// <summary>
        /// Binds the three button commands and their shortcuts: Ctrl+S applies (saves but stays
        /// open), Ctrl+Return saves and closes, and Escape cancels. Cancel has no CanExecute
        /// handler, so it stays available in read-only mode.
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBinding saveBind = new CommandBinding(this.CommandSave, SaveButton_Click, CanSave);
            this.CommandBindings.Add(saveBind);
            this.SaveButton.Command = this.CommandSave;

            CommandBinding cancelBind = new CommandBinding(this.CommandCancel, CancelButton_Click);
            this.CommandBindings.Add(cancelBind);
            this.CancelButton.Command = this.CommandCancel;

            CommandBinding applyBind = new CommandBinding(this.CommandApply, CommandApply_Executed, CanApply);
            this.CommandBindings.Add(applyBind);
            this.ApplyButton.Command = this.CommandApply;

            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Save is offered only while the form is not read-only. IsReadOnly is switched by
        /// EnableReadOnlyForm, for example for archived or locked summaries.
        /// </summary>
        private void CanSave(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !this.IsReadOnly;
        }

        /// <summary>
        /// Apply follows the ApplyButton's enabled state, which EnableReadOnlyForm sets to the
        /// opposite of read-only.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.ApplyButton.IsEnabled;
        }

        // initialization
        private void Initialize(DataCollection dataCollection, ArticleType type)
        {
            // This splash screen stays up until Window_Loaded stops it, covering the tab setup and
            // the form filling done in the constructor.
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.IndeterminateDimScreen, null, null, null, null, false);
            SplashScreenFactory.SetCurrentStateInfo(dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));

            // Both fields must be set before the InitializeTab calls below, which read them.
            _dataCollection = dataCollection;
            _type = type;

            // translate window
            this.Translate(dataCollection);

            // fill tabs
            this.InitializeTabGeneral();
            this.InitializeTabInfo();
            this.InitializeTabSuppliers();
            this.InitializeTabStock();
            this.InitializeTabDirectoryDocuments();
            this.InitializeTabDeviceChecks();

            // generic property handling
            this.ArticlePropertyValueUserControl.Initialize(_dataCollection, this);

            // disable variation handling (controls are repositioned)
            this.ArticleHandlerDefinitionUserControl.ArticleVariationComboBox.Visibility = System.Windows.Visibility.Collapsed;
            // Collapsing both the combo box and its label hides variation selection in the
            // definition control for this window.
            this.ArticleHandlerDefinitionUserControl.ArticleVariationLabel.Visibility = System.Windows.Visibility.Collapsed;

            // languages
            ControlTranslator.InitializeComboBoxLanguage(this.ComboBoxLanguage, ComboBoxLanguage_SelectionChanged);

            // commandbindings
            this.HandleCommandBindings();

            // lock window
            this.InitializeWindowLock();

            // size window
            this.LoadWindowSize();

            // Runs last, after the rights checks have already collapsed some tabs. Each tab is
            // registered under its own field name for the ArticleSummary owner type.
            this.EnableRestrictionChecks();
        }

        private void EnableRestrictionChecks()
        {
            RestrictionController.EnableRestrictionChecks(this.TabItemDirectoryDocuments, OwnerType.ArticleSummary, nameof(this.TabItemDirectoryDocuments));
            RestrictionController.EnableRestrictionChecks(this.TabItemGeneral, OwnerType.ArticleSummary, nameof(this.TabItemGeneral));
            RestrictionController.EnableRestrictionChecks(this.TabItemInfo, OwnerType.ArticleSummary, nameof(this.TabItemInfo));
            RestrictionController.EnableRestrictionChecks(this.TabItemStock, OwnerType.ArticleSummary, nameof(this.TabItemStock));
            RestrictionController.EnableRestrictionChecks(this.TabItemSupplier, OwnerType.ArticleSummary, nameof(this.TabItemSupplier));
            RestrictionController.EnableRestrictionChecks(this.TabItemPropertyValues, OwnerType.ArticleSummary, nameof(this.TabItemPropertyValues));
            RestrictionController.EnableRestrictionChecks(this.TabItemDeviceCheck, OwnerType.ArticleSummary, nameof(this.TabItemDeviceCheck));
        }

        /// <summary>
        /// Switches the UI language and refills only the general and info sections; the other tabs
        /// keep what they show. Nothing happens when the selection becomes null.
        /// </summary>
        private void ComboBoxLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.ComboBoxLanguage.SelectedItem != null)
            {
                // extract translation
                TranslationController.CurrentUILanguage = (TranslationCollection)this.ComboBoxLanguage.SelectedItem;

                if (_summary != null)
                {
                    // Dispatcher.Invoke runs the refill synchronously on this window's UI thread
                    // before the handler returns.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        this.AugmentFormGeneral(_summary);
                        this.AugmentFormInfo(_summary);
                    }));
                }
            }
        }

        public bool IsReadOnly
        {
            get;
            private set;
        }
        public object TabToOpen { get; set; }
        public object ObjectToSelect { get; set; }

        /// <summary>
        /// Puts the whole form into or out of read-only mode. The notice bar appears only when
        /// read-only is requested with a non-empty message; any other call hides it, so passing
        /// false also removes an earlier lock or archive notice. The stock, supplier and property
        /// value controls also receive the message.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            this.IsReadOnly = isReadOnly;

            if (isReadOnly && !string.IsNullOrEmpty(readOnlyMessage))
            {
                this.LabelInfoNotice.Content = readOnlyMessage;
                this.GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
            {
                this.GridInfoNotice.Visibility = Visibility.Collapsed;
            }

            this.ArticleHandlerAdditionalInformationUserControl.EnableReadOnlyForm(isReadOnly);
            this.ArticleHandlerDefinitionUserControl.EnableReadOnlyForm(isReadOnly);
            this.ArticleHandlerDimensionsUserControl.EnableReadOnlyForm(isReadOnly);
            this.ArticleHandlerDetailsUserControl.EnableReadOnlyForm(isReadOnly);
            this.ArticleHandlerInfoUserControl.EnableReadOnlyForm(isReadOnly);
            this.ArticleHandlerStockUserControl.EnableReadOnlyForm(isReadOnly, true, readOnlyMessage);
            this.ArticleHandlerSuppliersUserControl.EnableReadOnlyForm(isReadOnly, readOnlyMessage);
            this.ArticlePropertyValueUserControl.EnableReadOnlyForm(isReadOnly, readOnlyMessage);
            this.DeviceCheckUserControl.EnableReadOnlyForm(isReadOnly);

            this.ComboBoxLanguage.IsEnabled = !isReadOnly;
            // Disabling SaveButton also makes Window_Closing skip its save question, since that
            // check starts with SaveButton.IsEnabled.
            this.SaveButton.IsEnabled = !isReadOnly;
            this.ApplyButton.IsEnabled = !isReadOnly;
        }

        /// <summary>
        /// Looks up texts through a ControlTranslator for this data collection and applies them by
        /// translation key to the window title, tabs, notice label and buttons.
        /// </summary>
        private void Translate(DataCollection dataCollection)
        {
            var controlTranslator = ControlTranslator.Instance(dataCollection);

            controlTranslator.TranslateWindow(this, "ArticleEditor");
            controlTranslator.TranslateTabItem(this.TabItemGeneral, "TabItemGeneral");
            controlTranslator.TranslateTabItem(this.TabItemSupplier, "Suppliers");
            controlTranslator.TranslateTabItem(this.TabItemStock, "TabItemStock");
            controlTranslator.TranslateTabItem(this.TabItemDirectoryDocuments, "TabItemDirectoryDocuments");
            controlTranslator.TranslateTabItem(this.TabItemPropertyValues, "TabItemGenericProperties");
            controlTranslator.TranslateTabItem(this.TabItemDeviceCheck, "TabItemDeviceCheck");

            // Default notice text. EnableReadOnlyForm replaces it whenever it shows a read-only
            // message.
            this.LabelInfoNotice.Content = controlTranslator.TranslateCode("InfoNoticeArticleSummary");

            controlTranslator.TranslateButton(this.SaveButton, "ButtonSave");
            controlTranslator.TranslateButton(this.CancelButton, "ButtonCancel");
            controlTranslator.TranslateButton(this.ApplyButton, "ButtonApply");
        }
        /// <summary>
        /// Fills every tab from the summary, then switches the form to read-only with a notice if
        /// the summary is archived. Lock handling comes later in Window_Loaded and may replace that
        /// notice if another user holds the lock.
        /// </summary>
        public void AugmentForm(ArticleSummary summary)
        {
            this.Title = ArticleSummaryController.GetWindowTitle(summary);

            this.AugmentFormGeneral(summary);
            this.AugmentFormInfo(summary);
            this.AugmentFormSuppliers(summary);
            this.AugmentFormStock(summary);
            this.AugmentFormDirectoryDocuments(summary);
            this.AugmentFormDeviceChecks(summary);
            // The property value control always gets the facilities type's numeric value rather
            // than _type, together with the summary's management type.
            this.ArticlePropertyValueUserControl.AugmentForm(summary, ArticleType.Facilities.NumericValue, summary.ManagementType);

            if (summary.IsArchived)
            {
                string archivedMessage = _dataCollection.GetTranslation("InfoNoticeArticleArchived");

                if (!string.IsNullOrEmpty(summary.ArchivedReason))
                {
                    // Example: with translations "Archived." and "Reason:" and the reason "worn
                    // out", the notice reads "Archived. Reason: worn out". Without a reason only
                    // the first part is shown.
                    archivedMessage = string.Format("{0} {1} {2}", archivedMessage, _dataCollection.GetTranslation("FormReason"), summary.ArchivedReason);
                }

                this.EnableReadOnlyForm(true, archivedMessage);
            }
        }

        /// <summary>
        /// Sets up the general tab's controls. AugmentFormGeneral and SaveGeneral handle the same
        /// set of controls.
        /// </summary>
        private void InitializeTabGeneral()
        {
            this.ArticleHandlerDefinitionUserControl.Initialize(this, _dataCollection, _type);
            this.ArticleHandlerBarcodeUserControl.Initialize(this, _dataCollection, GenericNumberType.ArticleBarcode);
            this.ArticleHandlerDimensionsUserControl.Initialize(this, _dataCollection, _type);
            this.ArticleHandlerAdditionalInformationUserControl.Initialize(this, _dataCollection, _type);
            this.ArticleHandlerDetailsUserControl.Initialize(this, _dataCollection, _type);
        }
        private void AugmentFormGeneral(ArticleSummary summary)
        {
            this.ArticleHandlerDefinitionUserControl.AugmentForm(summary);
            // The barcode control receives the barcode text plus the stored generic number and its
            // hashcode.
            this.ArticleHandlerBarcodeUserControl.AugmentForm(summary.Barcode, summary.ArticleBarcodeGenericNumberHashcode, summary.ArticleBarcodeGenericNumber);
            this.ArticleHandlerDimensionsUserControl.AugmentForm(summary);
            this.ArticleHandlerAdditionalInformationUserControl.AugmentForm(summary);
            this.ArticleHandlerDetailsUserControl.AugmentForm(summary);
        }
        /// <summary>
        /// Only the definition control is validated here. Its messages are appended to a builder
        /// seeded with the incoming errorMessage, and the combined text is written back through the
        /// ref parameter.
        /// </summary>
        private bool TabGeneralIsValid(ref string errorMessage)
        {
            StringBuilder errorMessageBuilder = new StringBuilder(errorMessage);
            bool isValid = true;

            if (!this.ArticleHandlerDefinitionUserControl.IsValid(errorMessageBuilder))
            {
                isValid = false;
            }

            errorMessage = errorMessageBuilder.ToString();
            return isValid;
        }
        /// <summary>
        /// Validates before writing anything. If the definition control fails, no control saves,
        /// the general tab is brought to the front, the collected errors are shown, and Save stops
        /// at this first step.
        /// </summary>
        private bool SaveGeneral(ArticleSummary summary)
        {
            string errorMessage = string.Empty;
            bool isValid = this.TabGeneralIsValid(ref errorMessage);

            if (isValid)
            {
                this.ArticleHandlerDefinitionUserControl.Save(summary);
                this.ArticleHandlerBarcodeUserControl.Save(summary);
                this.ArticleHandlerDimensionsUserControl.Save(summary);
                this.ArticleHandlerAdditionalInformationUserControl.Save(summary);
                this.ArticleHandlerDetailsUserControl.Save(summary);

                return isValid;
            }
            else
            {
                this.TabControl.SelectedItem = this.TabItemGeneral;
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage, false);
                return isValid;
            }
        }

        private void InitializeTabInfo()
        {
            this.ArticleHandlerInfoUserControl.Initialize(this, _dataCollection, _type);
        }
        private void AugmentFormInfo(ArticleSummary summary)
        {
            this.ArticleHandlerInfoUserControl.AugmentForm(summary);
        }
        private bool TabInfoIsValid(ref string errorMessage)
        {
            StringBuilder errorMessageBuilder = new StringBuilder(errorMessage);
            bool isValid = true;

            errorMessage = errorMessageBuilder.ToString();
            return isValid;
        }
        private bool SaveInfo(ArticleSummary summary)
        {
            string errorMessage = string.Empty;
            bool isValid = this.TabInfoIsValid(ref errorMessage);

            if (isValid)
            {
                this.ArticleHandlerInfoUserControl.Save(summary);
                return isValid;
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage, false);
                return isValid;
            }
        }

        /// <summary>
        /// The supplier tab is collapsed unless the user has both the article purchasing-price read
        /// right and the supplier-article read right. The control is still initialized, and
        /// SaveSupplies still runs during Save.
        /// </summary>
        private void InitializeTabSuppliers()
        {
            this.ArticleHandlerSuppliersUserControl.Initialize(this, _dataCollection, _type);

            if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ_PURCHASING_PRICES")
                || !UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "SUPPLIERARTICLE", "READ"))
            {
                this.TabItemSupplier.Visibility = Visibility.Collapsed;
            }
        }
        private void AugmentFormSuppliers(ArticleSummary summary)
        {
            this.ArticleHandlerSuppliersUserControl.AugmentForm(summary);
        }
        /// <summary>
        /// Writes the supplier control into the summary without a validation step and always
        /// reports success.
        /// </summary>
        private bool SaveSupplies(ArticleSummary summary)
        {
            this.ArticleHandlerSuppliersUserControl.Save(summary);
            return true;
        }

        private void InitializeTabStock()
        {
            this.ArticleHandlerStockUserControl.Initialize(this, _dataCollection, _type);
        }
        private void AugmentFormStock(ArticleSummary summary)
        {
            this.ArticleHandlerStockUserControl.AugmentForm(summary);
        }
        /// <summary>
        /// Like SaveSupplies, always returns true, so Save never stops here.
        /// </summary>
        private bool SaveStock(ArticleSummary summary)
        {
            this.ArticleHandlerStockUserControl.Save(summary);
            return true;
        }

        /// <summary>
        /// The device-check tab is hidden without the protocol read right, though its control is
        /// initialized first.
        /// </summary>
        private void InitializeTabDeviceChecks()
        {
            this.DeviceCheckUserControl.Initialize(_dataCollection, this);

            if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "DEVICECHECKPROTOCOL", "READ"))
            {
                this.TabItemDeviceCheck.Visibility = Visibility.Collapsed;
            }
        }
        private void AugmentFormDeviceChecks(ArticleSummary summary)
        {
            this.DeviceCheckUserControl.AugmentForm(summary);
        }
        /// <summary>
        /// Device-check data is written only with the protocol edit right. Without it the step is
        /// skipped, but it still returns true, so Save continues.
        /// </summary>
        private bool SaveDeviceChecks(ArticleSummary summary)
        {
            if (UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "DEVICECHECKPROTOCOL", "EDIT"))
            {
                this.DeviceCheckUserControl.Save(summary);
            }
            return true;
        }

        /// <summary>
        /// Documents are editable only with the article edit right; the control is initialized
        /// either way.
        /// </summary>
        private void InitializeTabDirectoryDocuments()
        {
            bool isEditable = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "EDIT");
            this.DirectoryDocumentsUserControl.Initialize(_dataCollection, this, isEditable);
        }
        /// <summary>
        /// Passes the stored folder path, the summary's document list and the summary itself to the
        /// documents control. SaveDirectoryDocuments later reads them back.
        /// </summary>
        private void AugmentFormDirectoryDocuments(ArticleSummary summary)
        {
            this.DirectoryDocumentsUserControl.SelectedPath = summary.DirectoryDocumentPath;
            this.DirectoryDocumentsUserControl.SourceDocuments = summary.Documents;
            this.DirectoryDocumentsUserControl.Storable = summary;
        }
        /// <summary>
        /// Merges document changes from the control into the summary and recomputes the folder
        /// path. A new document is added, or a removed one recorded, only when no entry with the
        /// same Hashcode is already in the target list, so repeated saves do not duplicate entries.
        /// Example: summary hashcodes 1 and 2 plus control hashcodes 2 and 3 leave the summary with
        /// 1, 2 and 3.
        /// </summary>
        private bool SaveDirectoryDocuments(ArticleSummary summary)
        {
            // Kept so a folder change can be detected after the path is recomputed below.
            string oldPath = summary.DirectoryDocumentPath;
            summary.DirectoryDocumentPath = this.DirectoryDocumentsUserControl.SelectedPath;

            foreach (Document doc in this.DirectoryDocumentsUserControl.Documents)
            {
                if (summary.Documents.Count(d => d.Hashcode == doc.Hashcode) == 0)
                {
                    summary.Documents.Add(doc);
                }
            }
            foreach (Document doc in this.DirectoryDocumentsUserControl.RemovedDocuments)
            {
                if (summary.RemovedDocuments.Count(d => d.Hashcode == doc.Hashcode) == 0)
                {
                    summary.RemovedDocuments.Add(doc);
                }
            }

            // get sharepoint path
            string sharepointPath = string.Empty;
            // Fills sharepointPath by reference and returns the folder sort code.
            string folderSortCode = DirectoryDocumentController.GetRootFolderForStorable(_dataCollection, summary, ref sharepointPath);

            // When the documents control has a SharePoint controller, the path from the lookup
            // above is replaced by one built from the configured article site, the
            // required-documents path and the summary's optimized name-and-number path.
            if (this.DirectoryDocumentsUserControl.SharepointController != null)
            {
                sharepointPath = SharepointController.CombinePaths(SharepointController.CombinePaths(_dataCollection.IxriNoSettings.SharepointArticleSharepointSite, _dataCollection.IxriNoSettings.SharepointArticleRequiredDocumentsPath),
                                                                       summary.NameAndNumberPathOptimized);
            }

            // The final path is computed from the sort code, the control's selected path, the
            // SharePoint controller and the summary's current path.
            summary.DirectoryDocumentPath = DirectoryDocumentController.GetDirectoryDocumentPath(_dataCollection, sharepointPath, folderSortCode, this.DirectoryDocumentsUserControl.SelectedPath,
                                                                                                      this.DirectoryDocumentsUserControl.SharepointController, summary.DirectoryDocumentPath);

            // If the folder changed and the old path was non-empty, every occurrence of the old
            // path in the file path of each SharePoint or directory document is replaced by the
            // new one, and the document is flagged as changed. The empty check also matters
            // because string.Replace throws on an empty search value. Example: old Docs\A, new
            // Docs\B turns Docs\A\plan.pdf into Docs\B\plan.pdf.
            if (oldPath != summary.DirectoryDocumentPath && !string.IsNullOrEmpty(oldPath))
            {
                foreach(Document doc in summary.Documents)
                {
                    if (doc.DocumentType == DocumentType.SharepointDocument || doc.DocumentType == DocumentType.DirectoryDocument)
                    {
                        doc.FilePath = doc.FilePath.Replace(oldPath, summary.DirectoryDocumentPath);
                        doc.HasChanged = true;
                    }
                }
            }
            
            // Shows the recomputed path in the control, so a later Apply starts from it.
            this.DirectoryDocumentsUserControl.SelectedPath = summary.DirectoryDocumentPath;

            return true;
        }


        /// <summary>
        /// Checks four controls in order and stops at the first that fails, because &amp;&amp;
        /// short-circuits.
        /// </summary>
        public bool Validate()
        {
            return this.ArticleHandlerAdditionalInformationUserControl.IsValid() &&
                      this.ArticleHandlerInfoUserControl.IsValid() &&
                      this.ArticleHandlerStockUserControl.IsValid() &&
                      this.ArticleHandlerSuppliersUserControl.IsValid();
        }
        /// <summary>
        /// Writes each tab into the summary in a fixed order and returns false at the first step
        /// that fails. Only the general step can fail here, and it shows its own error popup first.
        /// Property values are then saved and the summary is persisted under a splash screen. An
        /// exception while persisting is logged and turned into false. The finally block stops the
        /// splash screen in every case. By then the earlier steps have already changed the summary.
        /// </summary>
        public bool Save()
        {
            if (!this.SaveGeneral(_summary))
            {
                return false;
            }
            if (!this.SaveInfo(_summary))
            {
                return false;
            }
            if (!this.SaveSupplies(_summary))
            {
                return false;
            }
            if (!this.SaveStock(_summary))
            {
                return false;
            }
            if (!this.SaveDirectoryDocuments(_summary))
            {
                return false;
            }
            if (!this.SaveDeviceChecks(_summary))
            {
                return false;
            }

            this.ArticlePropertyValueUserControl.Save(_summary);

            try
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.IndeterminateDimScreen, null, null, null, null, false);
                SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageSave"));

                ArticleSummaryController.SaveArticleSummary(_dataCollection, _summary);

                return true;
            }
            catch (Exception e)
            {
                e.Log(this.CurrentStorable);
                return false;
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        // events
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            // Saved is set before Close so that Window_Closing skips its save question and
            // Window_Closed refreshes the owner's grid. If saving fails, the window stays open.
            try
            {
                if (Save())
                {
                    Saved = true;

                    this.Close();
                }
            }
            catch (Exception exc)
            {
                exc.Log(this.CurrentStorable);
            }
        }

        /// <summary>
        /// Resolves the stock control's generic number before closing: a changed one is stored
        /// through StoringProcessor, and an unchanged one is reset. Closing still runs
        /// Window_Closing, which may ask to save.
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.ArticleHandlerStockUserControl.GenericNumber != null)
                {
                    if (this.ArticleHandlerStockUserControl.GenericNumber.HasChanged)
                    {
                        StoringProcessor.HandleStorable(this.ArticleHandlerStockUserControl.GenericNumber);
                    }
                    else
                    {
                        this.ArticleHandlerStockUserControl.GenericNumber.Reset();
                    }
                }

                this.Close();
            }
            catch (Exception exc)
            {
                exc.Log(this.CurrentStorable);
            }
        }

        /// <summary>
        /// Saves without closing. Saved then stays true, so a later close will not ask to save,
        /// even after further edits, and will refresh the owner's grid.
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
            catch (Exception exc)
            {
                exc.Log(this.CurrentStorable);
            }
        }

        /// <summary>
        /// Prepares the lock access object and the clear-lock command. The lock itself is taken in
        /// LockWindow once the window has loaded.
        /// </summary>
        private void InitializeWindowLock()
        {
            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);

            CommandBinding clearLockBind = new CommandBinding(this.CommandClearLock, CommandClearLock_Executed, CanClearLock);
            this.CommandBindings.Add(clearLockBind);
            this.ButtonClearLock.Command = this.CommandClearLock;
            this.ButtonClearLock.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonClearLock");
        }
        /// <summary>
        /// Clearing is offered only when another user held the lock at load time, a summary exists
        /// and the user has the administration right. The same check shows or hides the clear-lock
        /// area, so its visibility is re-evaluated whenever WPF requeries commands.
        /// </summary>
        private void CanClearLock(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (_windowIsLocked && CurrentStorable != null && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ADMINISTRATION", "ADMINISTRATE"));
            GridClearLock.Visibility = e.CanExecute ? Visibility.Visible : Visibility.Collapsed;
        }
        /// <summary>
        /// After confirmation, releases the lock through the static ReleaseObject with the data
        /// collection. This window's own flags and read-only state are not changed.
        /// </summary>
        private void CommandClearLock_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (PopupControls.OkCancelDialogue(this, DataCollection.CurrentInstance.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageClearLock"), _dataCollection.Configuration.TranslationCollection.GetTranslation("TitleClearLock")) == MessageBoxResult.OK)
                {
                    SynchronizingLogDataAccessObject.ReleaseObject(_dataCollection, CurrentStorable);
                }
            }
            catch (Exception exc)
            {
                exc.Log(this.CurrentStorable);
            }
        }

        /// <summary>
        /// Either marks the form read-only with the locking user's name appended to the notice, or
        /// takes the lock and records that it did. It does not look at IsReadOnly, so an archived
        /// summary is locked too.
        /// </summary>
        private void LockWindow()
        {
            if (CurrentStorable != null)
            {
                string lockingUser = null;

                if (_syncLogDao.ObjectIsLocked(CurrentStorable, ref lockingUser))
                {
                    this.EnableReadOnlyForm(true, string.Format("{0} ({1})", _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"), lockingUser));
                    _windowIsLocked = true;
                }
                else
                {
                    _syncLogDao.LockObject(CurrentStorable);

                    _lockedByMe = true;
                }
            }
        }

        /// <summary>
        /// Releases only a lock this window took. Nothing happens for a window that found the
        /// summary locked by someone else.
        /// </summary>
        private void ReleaseWindow()
        {
            if (CurrentStorable != null && _lockedByMe)
            {
                _syncLogDao.ReleaseObject(CurrentStorable);
            }
        }

        /// <summary>
        /// Hides the minimize button once the native window exists. Errors are logged without the
        /// summary.
        /// </summary>
        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            try
            {
                // disable minimize button
                IxriNo.Visuals.Controller.Extensions.HideMinimizeButton(this);
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Stops the splash screen started in Initialize, brings the window to the front, then
        /// checks or takes the edit lock.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen(true);

                this.Activate();

                this.LockWindow();
            }
            catch (Exception exc)
            {
                exc.Log(this.CurrentStorable);
            }
        }

        /// <summary>
        /// Releases the window's own lock and lets the stock and document controls clean up. When
        /// the window has an owner, it refreshes the owner's article grid after a successful save
        /// and reactivates the owner.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                this.ReleaseWindow();
                this.CleanUpGarbage();

                if (this.Owner != null)
                {
                    if (this.Saved)
                    {
                        TabManager.Instance(this.Owner, null, _dataCollection).RefreshDataGrid(TabManagerTabs.Article);
                    }

                    this.Owner.Activate();
                }
            }
            catch (Exception exc)
            {
                exc.Log(this.CurrentStorable);
            }
        }

        /// <summary>
        /// Restores the stored height only when it is positive and between MinHeight and MaxHeight;
        /// otherwise the XAML height stays. Example: a stored 0 is ignored, while 700 with a
        /// MinHeight of 500 and no MaxHeight set is applied.
        /// </summary>
        public void LoadWindowSize()
        {
            if (_dataCollection.Configuration.ArticleFacilitySummaryHandlerHeight > 0 &&
                _dataCollection.Configuration.ArticleFacilitySummaryHandlerHeight >= MinHeight &&
                _dataCollection.Configuration.ArticleFacilitySummaryHandlerHeight <= MaxHeight)
            {
                this.Height = _dataCollection.Configuration.ArticleFacilitySummaryHandlerHeight;
            }
        }
        /// <summary>
        /// Stores only the height; the width is not kept.
        /// </summary>
        public void SaveWindowSize()
        {
            _dataCollection.Configuration.ArticleFacilitySummaryHandlerHeight = this.Height;
        }

        /// <summary>
        /// Every size change overwrites the stored height, so the configuration always holds the
        /// window's latest height.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                this.SaveWindowSize();
            }
            catch (Exception exc)
            {
                exc.Log(this.CurrentStorable);
            }
        }

        /// <summary>
        /// Asks to save only when Save is enabled, the user's setting asks for it, nothing has been
        /// saved yet and the form is not read-only. Yes saves, and cancels the close if saving
        /// fails; Cancel keeps the window open; No closes without saving.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if (this.SaveButton.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !this.Saved)
                {
                    if (_summary == null || ((_summary != null) && !this.IsReadOnly))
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
            }
            catch (Exception exc)
            {
                exc.Log(this.CurrentStorable);
            }
        }

        /// <summary>
        /// Delegates cleanup to the stock and documents controls. Window_Closed calls it after the
        /// lock is released.
        /// </summary>
        private void CleanUpGarbage()
        {
            this.ArticleHandlerStockUserControl.CleanUpGarbage();
            this.DirectoryDocumentsUserControl.CleanUpGarbage();
        }
    }
}
