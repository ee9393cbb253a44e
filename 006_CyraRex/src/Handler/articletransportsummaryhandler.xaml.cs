/*
 * Edits one ArticleSummary in a tabbed WPF window built from child user controls. Each child
 * control is initialized with the shared DataCollection, filled from the summary, and writes its
 * values back into that summary on save. The constructor runs Initialize (translation, tab set-up,
 * hiding tabs by user rights, command bindings, lock set-up, stored height) before AugmentForm
 * fills the tabs, so every control is initialized before it gets data. Save calls the tab save
 * steps in a fixed order, stops at the first one that returns false, and only then persists the
 * summary through ArticleSummaryController. The window takes a lock on the summary when it loads
 * and releases it on close only if it took the lock itself; a lock held by someone else makes the
 * form read-only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Translation;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using CyraRex.Models;
using IxriNo.Visuals.Resources;
using IxriNo.Visuals.Resources.Generic;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaktionslogik für ArticleTransportSummaryHandler.xaml
    /// </summary>
    public partial class ArticleTransportSummaryHandler : Window, INotificationWindow, IStorableHandlerUserControl<ArticleSummary>, IResizableWindow
    {
        #region Private Fields

        /// <summary>
        /// Shared data and configuration source, set in Initialize and handed to every child
        /// control; the rights checks, translations and window-height setting all read it.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Article type taken from the summary in the constructor and passed on to the child
        /// controls that need it during initialization.
        /// </summary>
        private ArticleType _type;
        /// <summary>
        /// The summary being edited; child controls write into this same object on save, and it is
        /// the object that is locked, persisted and attached to logged exceptions.
        /// </summary>
        private ArticleSummary _summary;
        /// <summary>
        /// Backing field for InfoMessage; no other member of this class reads or writes it.
        /// </summary>
        private string _infoMessage;

        /// <summary>
        /// Created in InitializeWindowLock and used by LockWindow and ReleaseWindow, so Initialize
        /// must have run before the window loads or closes.
        /// </summary>
        private SynchronizingLogDataAccessObject _syncLogDao;
        /// <summary>
        /// Set only when LockWindow took the lock itself; ReleaseWindow checks it, so closing never
        /// releases a lock that another holder owns.
        /// </summary>
        private Boolean _lockedByMe;
        /// <summary>
        /// Set when the summary was already locked by another holder at load time; CanClearLock
        /// requires it before offering the clear-lock button.
        /// </summary>
        private Boolean _windowIsLocked;
        #endregion

        #region Public Properties

        /// <summary>
        /// Exposes the edited summary; it is also the context passed to every ex.Log call and the
        /// object given to the lock methods.
        /// </summary>
        public ArticleSummary CurrentStorable
        {
            get { return _summary; }
        }

        public string InfoMessage
        {
            get { return _infoMessage; }
            set { this._infoMessage = value; }
        }

        /// <summary>
        /// Set true after a successful Save from the Save button, Apply or the closing prompt;
        /// Window_Closing then skips its question and Window_Closed refreshes the owner's article
        /// grid.
        /// </summary>
        public Boolean Saved { get; set; } = false;

        #endregion

        #region Commands

        /// <summary>
        /// Each window has its own command instances; HandleCommandBindings and
        /// InitializeWindowLock bind them to handlers and buttons.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        public RoutedCommand CommandArticleGroupChanged = new RoutedCommand();
        public RoutedCommand CommandClearLock = new RoutedCommand();

        #endregion

        #region Constructor

        /// <summary>
        /// Builds the window for an existing summary: controls first, then initialization, then
        /// filling the form in that order.
        /// </summary>
        public ArticleTransportSummaryHandler(DataCollection dataCollection, ArticleSummary summary)
        {
            // Creates the named XAML controls that every later step reads, so it has to come
            // first.
            this.InitializeComponent();

            // Assigned before Initialize because InitializeTabDocuments hands this._summary to
            // DocumentUserControl; if it were assigned afterwards that control would get null.
            this._summary = summary;
            // The article type comes from the summary, so a summary of another type would
            // configure the child controls for that type.
            this.Initialize(dataCollection, summary.ArticleType);
            this.AugmentForm(summary);
        }

        #endregion

        #region Handling CommandBindings

        /// <summary>
        /// Wires each command to its handler and button and adds keyboard shortcuts. It is called
        /// once from Initialize; calling it again would add a second set of bindings and gestures.
        /// </summary>
        public void HandleCommandBindings()
        {
            // Save can execute only while the form is not read-only, so EnableReadOnlyForm(true)
            // also turns off the Save command and its Ctrl+Return shortcut.
            CommandBinding cbSave = new CommandBinding(this.CommandSave, SaveButton_Click, (s, e) => e.CanExecute = !this.IsReadOnly);
            this.CommandBindings.Add(cbSave);
            SaveButton.Command = this.CommandSave;
            CommandBinding cbCancel = new CommandBinding(this.CommandCancel, CancelButton_Click);
            this.CommandBindings.Add(cbCancel);
            CancelButton.Command = this.CommandCancel;
            CommandBinding cbApply = new CommandBinding(this.CommandApply, CommandApply_Executed, CanApply);
            this.CommandBindings.Add(cbApply);
            ApplyButton.Command = this.CommandApply;
            CommandBinding cbArticleGroupcChanged = new CommandBinding(this.CommandArticleGroupChanged, CommandArticleGroupChanged_Executed);
            this.CommandBindings.Add(cbArticleGroupcChanged);
            // Hands the command to the definition control so that a change of its article group
            // raises CommandArticleGroupChanged_Executed in this window.
            ArticleHandlerDefinitionUserControl.CommandArticleGroupChanged = this.CommandArticleGroupChanged;

            // Ctrl+S applies (saves and stays open), Ctrl+Return saves and closes, and Escape runs
            // Cancel, which may still trigger the closing save question.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, this.CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, this.CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, this.CommandCancel);
        }

        /// <summary>
        /// Apply follows the enabled state of ApplyButton, which EnableReadOnlyForm sets to the
        /// inverse of the read-only flag.
        /// </summary>
        private void CanApply(Object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.ApplyButton.IsEnabled;
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Prepares every tab and control before any data arrives. Translation runs before the tabs
        /// are set up, command bindings and lock set-up run after the controls exist, and
        /// restriction checks are registered last. A splash screen is shown here and stays up until
        /// Window_Loaded stops it.
        /// </summary>
        private void Initialize(DataCollection dataCollection, ArticleType type)
        {
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Default, null, null, null);
            // The splash text comes from the configured translation for the key InfoMessageLoad.
            SplashScreenFactory.SetCurrentStateInfo(dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));

            this._dataCollection = dataCollection;
            this._type = type;
            this.Translate(dataCollection);
            this.InitializeTabGeneral();
            this.InitializeTabInfo();
            this.DetailsPopupUserControl.Initialize(this, this._dataCollection, true);
            this.InitializeTabSpecialPrices();
            this.ClientOverridesUserControl.Initialize(this._dataCollection, this);
            this.InitializeTabSuppliers();
            this.InitializeTabStock();
            // One controller instance is created and shared by the Documents and Directory
            // Documents tabs, so both work against the same location.
            var sharepointController = SharepointController.InitializeSharepointControllerForArticle(this._dataCollection);
            this.InitializeTabDocuments(sharepointController);
            this.InitializeTabDirectoryDocuments(sharepointController);
            this.InitializeTabImages();
            this.InitializeTabProcesses();
            this.InitializeTabArticleReferences();
            this.InitializeTabArticleReferencedBy();
            this.InitializeTabArticleAlternatives();
            this.ArticleSummaryEmploymentUserControl.Initialize(this, this._dataCollection, TabManager.GetInstantiatedTabManager());
            this.ArticleHandlerStatisticUserControl.Initialize(_dataCollection, this);
            this.ArticleHandlerPositionPresetUserControl.Initialize(this, this._dataCollection, this._type);
            this.ArticlePropertyValueUserControl.Initialize(this._dataCollection, this);
            this.ArticleHandlerDataWarehouseExportUserControl.Initialize(this, this._dataCollection);

            // The Statistic tab is hidden unless the user's combined rights include READ on the
            // Reports container.
            if (!UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Reports, "READ"))
            {
                this.TabItemStatistic.Visibility = Visibility.Collapsed;
            }

            // The article variation cannot be changed from this window; the definition control is
            // filled but its variation combo box stays disabled.
            this.ArticleHandlerDefinitionUserControl.ArticleVariationComboBox.IsEnabled = false;

            // prices
            this.ArticleHandlerPricesUserControl.LabelMinimum.Visibility = Visibility.Visible;
            // For this article type the prices control shows the minimum field and hides the
            // end-of-life and last-time-buy dates.
            this.ArticleHandlerPricesUserControl.NumericUpDownMinimum.Visibility = Visibility.Visible;

            this.ArticleHandlerPricesUserControl.LabelEndOfLifeDate.Visibility = Visibility.Collapsed;
            this.ArticleHandlerPricesUserControl.DatePickerEndOfLifeDate.Visibility = Visibility.Collapsed;

            this.ArticleHandlerPricesUserControl.LabelLastTimeBuyDate.Visibility = Visibility.Collapsed;
            this.ArticleHandlerPricesUserControl.DatePickerLastTimeBuyDate.Visibility = Visibility.Collapsed;

            // The stock control's barcode input is hidden in this window.
            this.ArticleHandlerStockUserControl.BarcodeInputStock.Visibility = Visibility.Collapsed;

            // Fills the language combo box and attaches ComboBoxLanguage_SelectionChanged, which
            // refills the General and Info tabs when the language changes.
            ControlTranslator.InitializeComboBoxLanguage(this.ComboBoxLanguage, this.ComboBoxLanguage_SelectionChanged);

            //CommandBindings
            this.HandleCommandBindings();
            // Only creates the lock data access object and the clear-lock command; the lock itself
            // is taken later in Window_Loaded.
            this.InitializeWindowLock();
            //Window Size
            this.LoadWindowSize();
            // Called again from AugmentFormSuppliers after the Supplier tab's visibility may have
            // changed.
            this.EnableRestrictionChecks();
        }

        /// <summary>
        /// Registers each tab and a few controls with RestrictionController under
        /// OwnerType.ArticleSummary and a string key. The keys are matched by text, so renaming one
        /// here breaks its link to the stored restriction. The label and the position preset
        /// control share the key PositionAdvancedSettings and are governed together.
        /// </summary>
        private void EnableRestrictionChecks()
        {
            // TabItems
            RestrictionController.EnableRestrictionChecks(this.TabItemDetails, OwnerType.ArticleSummary, "TabItemDetails");
            RestrictionController.EnableRestrictionChecks(this.TabItemDirectoryDocuments, OwnerType.ArticleSummary, "TabItemDirectoryDocuments");
            RestrictionController.EnableRestrictionChecks(this.TabItemDocuments, OwnerType.ArticleSummary, "TabItemDocuments");
            RestrictionController.EnableRestrictionChecks(this.TabItemEmployment, OwnerType.ArticleSummary, "TabItemEmployment");
            RestrictionController.EnableRestrictionChecks(this.TabItemGeneral, OwnerType.ArticleSummary, "TabItemGeneral");
            RestrictionController.EnableRestrictionChecks(this.TabItemImages, OwnerType.ArticleSummary, "TabItemImages");
            RestrictionController.EnableRestrictionChecks(this.TabItemInfo, OwnerType.ArticleSummary, "TabItemInfo");
            RestrictionController.EnableRestrictionChecks(this.TabItemProcesses, OwnerType.ArticleSummary, "TabItemProcesses");
            RestrictionController.EnableRestrictionChecks(this.TabItemSpecialPrices, OwnerType.ArticleSummary, "TabItemSpecialPrices");
            RestrictionController.EnableRestrictionChecks(this.TabItemArticleSummaryClientOverrides, OwnerType.ArticleSummary, "TabItemArticleSummaryClientOverrides");
            RestrictionController.EnableRestrictionChecks(this.TabItemStatistic, OwnerType.ArticleSummary, "TabItemStatistic");
            RestrictionController.EnableRestrictionChecks(this.TabItemStock, OwnerType.ArticleSummary, "TabItemStock");
            RestrictionController.EnableRestrictionChecks(this.TabItemSupplier, OwnerType.ArticleSummary, "TabItemSupplier");
            RestrictionController.EnableRestrictionChecks(this.TabItemArticleReferences, OwnerType.ArticleSummary, "TabItemArticleReferences");
            RestrictionController.EnableRestrictionChecks(this.TabItemArticleReferencedBy, OwnerType.ArticleSummary, "TabItemArticleReferencedBy");
            RestrictionController.EnableRestrictionChecks(this.TabItemArticleAlternatives, OwnerType.ArticleSummary, "TabItemArticleAlternatives");
            RestrictionController.EnableRestrictionChecks(this.TabItemPropertyValues, OwnerType.ArticleSummary, "TabItemPropertyValues");

            // labels
            RestrictionController.EnableRestrictionChecks(this.LabelPositionAdvancedSettings, OwnerType.ArticleSummary, "PositionAdvancedSettings");

            // other controls
            RestrictionController.EnableRestrictionChecks(this.ArticleHandlerPositionPresetUserControl, OwnerType.ArticleSummary, "PositionAdvancedSettings");
        }

        /// <summary>
        /// Switches the global UI language to the selected translation collection and refills only
        /// the General and Info tabs so their language-dependent content is rebuilt. A null
        /// selection is ignored; Dispatcher.Invoke runs the refill synchronously on the UI thread.
        /// </summary>
        private void ComboBoxLanguage_SelectionChanged(Object sender, SelectionChangedEventArgs e)
        {
            if (this.ComboBoxLanguage.SelectedItem != null)
            {
                TranslationController.CurrentUILanguage = (TranslationCollection)this.ComboBoxLanguage.SelectedItem;
                // Changing the language before a summary is assigned only changes the global
                // language and refills nothing.
                if (this._summary != null)
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        this.AugmentFormGeneral(this._summary);
                        this.AugmentFormInfo(this._summary);
                    }), null);
                }
            }
        }
        #endregion

        /// <summary>
        /// Set only through EnableReadOnlyForm; the Save command's CanExecute and the closing
        /// prompt both read it.
        /// </summary>
        public Boolean IsReadOnly { get; private set; }
        public Object TabToOpen { get; set; }
        public Object ObjectToSelect { get; set; }

        /// <summary>
        /// Sets the read-only state of the window and passes it on to the editable child controls.
        /// The notice bar is shown only when the form becomes read-only and a non-empty message is
        /// given; in every other case it is hidden, including read-only without a message. It is
        /// called from AugmentForm for archived summaries and from LockWindow when another holder
        /// has the lock.
        /// </summary>
        public void EnableReadOnlyForm(Boolean isReadOnly, String readOnlyMessage = null)
        {
            this.IsReadOnly = isReadOnly;
            // Example: locking with message "Locked (someone)" shows that text in LabelInfoNotice;
            // calling later with false collapses the notice again.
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
            this.SpecialPricesUserControl.EnableReadOnlyForm(isReadOnly, null);
            this.ClientOverridesUserControl.EnableReadOnlyForm(isReadOnly);
            this.ArticleHandlerInfoUserControl.EnableReadOnlyForm(isReadOnly);
            this.ArticleHandlerPricesUserControl.EnableReadOnlyForm(isReadOnly);
            // Suppliers, stock and property values also receive the message; the other controls
            // only receive the flag, or null in its place.
            this.ArticleHandlerSuppliersUserControl.EnableReadOnlyForm(isReadOnly, readOnlyMessage);
            this.ArticleHandlerStockUserControl.EnableReadOnlyForm(isReadOnly, true, readOnlyMessage);
            this.ArticleReferencedByUserControl.EnableReadOnlyForm(isReadOnly);
            this.ArticleAlternativesUserControl.EnableReadOnlyForm(isReadOnly, null);
            this.DetailsPopupUserControl.EnableReadOnlyForm(isReadOnly);
            this.ArticlePropertyValueUserControl.EnableReadOnlyForm(isReadOnly, readOnlyMessage);
            this.ArticleReferenceUserControl.EnableReadOnlyForm(isReadOnly, null);

            this.ArticleHandlerPositionPresetUserControl.EnableReadOnlyForm(isReadOnly);
            this.ArticleHandlerDataWarehouseExportUserControl.EnableReadOnlyForm(isReadOnly);

            // Language, Save and Apply are disabled while read-only; through CanApply this also
            // disables the Apply command and its Ctrl+S shortcut.
            this.ComboBoxLanguage.IsEnabled = !isReadOnly;
            this.SaveButton.IsEnabled = !isReadOnly;
            this.ApplyButton.IsEnabled = !isReadOnly;
        }

        #region Translation

        /// <summary>
        /// Applies translations to the window, its tabs, labels and buttons through the
        /// ControlTranslator for this data collection. Some keys differ from the control names: the
        /// Supplier tab uses Suppliers, the Statistic tab TabItemStatistics and the property-values
        /// tab TabItemGenericProperties.
        /// </summary>
        private void Translate(DataCollection dataCollection)
        {
            ControlTranslator ct = ControlTranslator.Instance(dataCollection);
            ct.TranslateWindow(this, "ArticleEditor");

            ct.TranslateTabItem(TabItemGeneral, "TabItemGeneral");
            ct.TranslateTabItem(TabItemInfo, "TabItemInfo");
            ct.TranslateTabItem(TabItemDetails, "TabItemDetails");
            ct.TranslateTabItem(TabItemSpecialPrices, "TabItemSpecialPrices");
            ct.TranslateTabItem(TabItemArticleSummaryClientOverrides, "TabItemArticleSummaryClientOverrides");
            ct.TranslateTabItem(TabItemSupplier, "Suppliers");
            ct.TranslateTabItem(TabItemStock, "TabItemStock");
            ct.TranslateTabItem(TabItemArticleReferences, "TabItemArticleReferences");
            ct.TranslateTabItem(TabItemArticleReferencedBy, "TabItemArticleReferencedBy");
            ct.TranslateTabItem(TabItemArticleAlternatives, "TabItemArticleAlternatives");
            ct.TranslateTabItem(TabItemDocuments, "TabItemDocuments");
            ct.TranslateTabItem(TabItemDirectoryDocuments, "TabItemDirectoryDocuments");
            ct.TranslateTabItem(TabItemImages, "TabItemImages");
            ct.TranslateTabItem(TabItemStatistic, "TabItemStatistics");
            ct.TranslateTabItem(TabItemProcesses, "TabItemProcesses");
            ct.TranslateTabItem(TabItemEmployment, "TabItemEmployment");
            ct.TranslateTabItem(this.TabItemPropertyValues, "TabItemGenericProperties");

            // Sets the notice label's default text; EnableReadOnlyForm overwrites it with its
            // message when the form becomes read-only.
            LabelInfoNotice.Content = ct.TranslateCode("InfoNoticeArticleSummary");
            ct.TranslateLabel(this.LabelPositionAdvancedSettings, "LabelPositionAdvancedSettings");
            ct.TranslateButton(this.SaveButton, "ButtonSave");
            ct.TranslateButton(this.CancelButton, "ButtonCancel");
            ct.TranslateButton(this.ApplyButton, "ButtonApply");

        }

        #endregion

        #region Augmentation

        /// <summary>
        /// Load and fill the From Fields
        /// </summary>
        /// <param name="summary">ArticleSummary</param>
        public void AugmentForm(ArticleSummary summary)
        {
            // The title is computed from the summary; the tabs are then filled in order, and the
            // archived check runs last so that read-only applies to controls that already hold
            // their data.
            this.Title = ArticleSummaryController.GetWindowTitle(summary);
            this.AugmentFormGeneral(summary);
            this.AugmentFormInfo(summary);
            this.DetailsPopupUserControl.AugmentForm(summary);
            this.AugmentFormSpecialPrices(summary);
            this.ClientOverridesUserControl.AugmentForm(summary);
            this.AugmentFormSuppliers(summary);
            this.AugmentFormStock(summary);
            this.AugmentFormArticleReferences(summary);
            this.AugmentFormArticleReferencedBy(summary);
            this.AugmentFormArticleAlternatives(summary);
            this.AugmentFormDocuments(summary.Documents);
            this.AugmentFormDirectoryDocuments(summary);
            this.AugmentFormImages(summary.Images);
            this.AugmentFormProcesses(summary);
            // Property values are requested with the Transport article type's numeric value
            // together with the summary's management type.
            this.ArticlePropertyValueUserControl.AugmentForm(summary, ArticleType.Transport.NumericValue, summary.ManagementType);
            // The employment control gets the summary's CountNotBroken plus ten, for example 15
            // when CountNotBroken is 5.
            this.ArticleSummaryEmploymentUserControl.DisplayData(_dataCollection, summary, summary.CountNotBroken + 10);
            this.ArticleHandlerStatisticUserControl.PrepareData(summary);

            this.ArticleHandlerPositionPresetUserControl.AugmentForm(summary);

            this.ArticleHandlerDataWarehouseExportUserControl.AugmentForm(summary);


            // An archived summary opens read-only. The notice is the archived text, followed by
            // the reason label and the reason when ArchivedReason is not empty, as in "<archived>
            // <reason label> <reason>".
            if (summary.IsArchived)
            {
                var readOnlyMessage = this._dataCollection.GetTranslation("InfoNoticeArticleArchived");
                if (!string.IsNullOrEmpty(summary.ArchivedReason))
                {
                    readOnlyMessage = $"{readOnlyMessage} {_dataCollection.GetTranslation("FormReason")} {summary.ArchivedReason}";
                }

                this.EnableReadOnlyForm(true, readOnlyMessage);
            }
        }
        #endregion

        #region Tab General

        /// <summary>
        /// Sets up the four controls of the General tab; the barcode control is tied to the
        /// ArticleBarcode generic number type.
        /// </summary>
        private void InitializeTabGeneral()
        {
            this.ArticleHandlerDefinitionUserControl.Initialize(this, this._dataCollection, this._type, null);
            this.ArticleHandlerBarcodeUserControl.Initialize(this, this._dataCollection, GenericNumberType.ArticleBarcode);
            this.ArticleHandlerAdditionalInformationUserControl.Initialize(this, this._dataCollection, this._type);
            this.ArticleHandlerPricesUserControl.Initialize(this, this._dataCollection, this._type);
        }

        /// <summary>
        /// Also called after a language change, so these fill methods must be safe to run again on
        /// controls that already hold data.
        /// </summary>
        private void AugmentFormGeneral(ArticleSummary summary)
        {
            this.ArticleHandlerDefinitionUserControl.AugmentForm(summary);
            // The barcode control gets the barcode together with its generic number and that
            // number's hash code from the summary.
            this.ArticleHandlerBarcodeUserControl.AugmentForm(summary.Barcode, summary.ArticleBarcodeGenericNumberHashcode, summary.ArticleBarcodeGenericNumber);
            this.ArticleHandlerAdditionalInformationUserControl.AugmentForm(summary);
            this.ArticleHandlerPricesUserControl.AugmentForm(summary);
        }

        /// <summary>
        /// Runs both the definition and the prices checks even when the first one fails, so the
        /// messages from both are added to one builder seeded with the incoming text; the result is
        /// true only if both pass.
        /// </summary>
        private Boolean TabGeneralIsValid(ref String errorMessage)
        {
            var errorBuilder = new StringBuilder(errorMessage);
            Boolean valid = true;
            if (!this.ArticleHandlerDefinitionUserControl.IsValid(errorBuilder, true))
            {
                valid = false;
            }
            if (!this.ArticleHandlerPricesUserControl.IsValid(errorBuilder))
            {
                valid = false;
            }
            errorMessage = errorBuilder.ToString();

            return valid;
        }

        /// <summary>
        /// Validates the General tab first and writes nothing into the summary if it fails; instead
        /// it brings the General tab to front, shows the collected errors and returns false, which
        /// stops Save.
        /// </summary>
        private Boolean SaveGeneral(ArticleSummary summary)
        {
            var errorMessage = string.Empty;
            var valid = this.TabGeneralIsValid(ref errorMessage);
            if (valid)
            {
                // let this save button be there if something updates by save events could update the object
                this.ArticleHandlerDefinitionUserControl.Save(summary);
                this.ArticleHandlerBarcodeUserControl.Save(summary);
                this.ArticleHandlerAdditionalInformationUserControl.Save(summary);
                this.ArticleHandlerPricesUserControl.Save(summary);
                // The position preset control also writes into the summary here, together with the
                // General tab controls.
                this.ArticleHandlerPositionPresetUserControl.Save(summary);
                return valid;
            }
            else
            {
                this.TabControl.SelectedItem = this.TabItemGeneral;
                PopupControls.ShowValidationErrorPopup(this, this._dataCollection, errorMessage);
                return valid;
            }
        }

        #endregion

        #region Tab Info

        /// <summary>
        /// Sets up the Info tab's single control for the current article type.
        /// </summary>
        private void InitializeTabInfo()
        {
            this.ArticleHandlerInfoUserControl.Initialize(this, this._dataCollection, this._type);
        }

        private void AugmentFormInfo(ArticleSummary summary)
        {
            this.ArticleHandlerInfoUserControl.AugmentForm(summary);
        }

        /// <summary>
        /// Performs no checks of its own: it returns true and hands back the incoming message
        /// unchanged.
        /// </summary>
        private Boolean TabInfoIsValid(ref String errorMessage)
        {
            var errorBuilder = new StringBuilder(errorMessage);
            Boolean valid = true;

            errorMessage = errorBuilder.ToString();

            return valid;
        }

        /// <summary>
        /// Same pattern as SaveGeneral for the Info tab: write into the summary when valid,
        /// otherwise select the tab and show the errors.
        /// </summary>
        private Boolean SaveInfo(ArticleSummary summary)
        {
            var errorMessage = string.Empty;
            var valid = this.TabInfoIsValid(ref errorMessage);
            if (valid)
            {
                // let this save button be there if something updates by save events could update the object
                this.ArticleHandlerInfoUserControl.Save(summary);

                return valid;
            }
            else
            {
                this.TabControl.SelectedItem = this.TabItemInfo;
                PopupControls.ShowValidationErrorPopup(this, this._dataCollection, errorMessage);
                return valid;
            }
        }

        #endregion

        #region Tab Special Prices

        /// <summary>
        /// Sets up the special prices control with the data collection and this window as its host.
        /// </summary>
        private void InitializeTabSpecialPrices()
        {
            this.SpecialPricesUserControl.Initialize(this._dataCollection, this);
        }

        /// <summary>
        /// The predefined summary is set before the special prices list, which is loaded from the
        /// data collection for this summary.
        /// </summary>
        private void AugmentFormSpecialPrices(ArticleSummary summary)
        {
            this.SpecialPricesUserControl.PredefinedSummary = summary;
            this.SpecialPricesUserControl.SpecialPrices = this._dataCollection.GetSpecialPricesForArticleSummary(summary);
        }

        /// <summary>
        /// Returns true without writing anything into the summary.
        /// </summary>
        private Boolean SaveSpecialPrices(ArticleSummary summary)
        {
            return true;
        }

        #endregion

        #region Tab Suppliers

        /// <summary>
        /// The Supplier tab is hidden unless the user has both READ_PURCHASING_PRICES on ARTICLE
        /// and READ on SUPPLIERARTICLE; lacking either one hides it.
        /// </summary>
        private void InitializeTabSuppliers()
        {
            this.ArticleHandlerSuppliersUserControl.Initialize(this, this._dataCollection, this._type);
            if (!UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ_PURCHASING_PRICES")
                || !UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "SUPPLIERARTICLE", "READ"))
            {
                this.TabItemSupplier.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// A Container variation always hides the Supplier tab. Otherwise the tab is shown and
        /// filled only when both rights are present; without them it stays as
        /// InitializeTabSuppliers left it. Restriction checks are then registered again so they
        /// apply after the visibility change.
        /// </summary>
        private void AugmentFormSuppliers(ArticleSummary summary)
        {
            if (summary.ArticleVariation == ArticleVariation.Container)
            {
                this.TabItemSupplier.Visibility = Visibility.Collapsed;
            }
            else if (UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ_PURCHASING_PRICES")
                    && UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "SUPPLIERARTICLE", "READ"))
            {
                this.TabItemSupplier.Visibility = Visibility.Visible;
                this.ArticleHandlerSuppliersUserControl.AugmentForm(summary);
            }

            this.EnableRestrictionChecks();
        }

        /// <summary>
        /// Writes the supplier control's values into the summary and always lets Save continue.
        /// </summary>
        private Boolean SaveSupplies(ArticleSummary summary)
        {
            this.ArticleHandlerSuppliersUserControl.Save(summary);
            return true;
        }

        #endregion

        #region Tab Stock

        /// <summary>
        /// Sets up the stock control; the false argument is passed on as given.
        /// </summary>
        private void InitializeTabStock()
        {
            this.ArticleHandlerStockUserControl.Initialize(this, this._dataCollection, this._type, false);
        }

        private void AugmentFormStock(ArticleSummary summary)
        {
            this.ArticleHandlerStockUserControl.AugmentForm(summary);
        }

        /// <summary>
        /// Writes the stock control's values into the summary and always lets Save continue.
        /// </summary>
        private Boolean SaveStock(ArticleSummary summary)
        {
            this.ArticleHandlerStockUserControl.Save(summary);
            return true;
        }

        #endregion

        #region Tab ArticleReferences

        private void InitializeTabArticleReferences()
        {
            this.ArticleReferenceUserControl.Initialize(this, this._dataCollection);
        }

        /// <summary>
        /// The source summary must be set before ReRenderDataGrid so that the grid renders
        /// references for this article.
        /// </summary>
        private void AugmentFormArticleReferences(ArticleSummary summary)
        {
            this.ArticleReferenceUserControl.SourceArticleSummary = summary;
            this.ArticleReferenceUserControl.ReRenderDataGrid();
        }

        #endregion

        #region Tab ArticleReferencedBy

        private void InitializeTabArticleReferencedBy()
        {
            this.ArticleReferencedByUserControl.Initialize(this, this._dataCollection);
        }

        /// <summary>
        /// Same pattern as the references tab, with this summary as the target of the references
        /// being shown.
        /// </summary>
        private void AugmentFormArticleReferencedBy(ArticleSummary summary)
        {
            this.ArticleReferencedByUserControl.TargetArticleSummary = summary;
            this.ArticleReferencedByUserControl.ReRenderDataGrid();
        }

        #endregion

        #region Tab ArticleAlternatives

        private void InitializeTabArticleAlternatives()
        {
            this.ArticleAlternativesUserControl.Initialize(this, this._dataCollection);
        }

        /// <summary>
        /// Passes the _summary field rather than the parameter; from the constructor both are the
        /// same object.
        /// </summary>
        private void AugmentFormArticleAlternatives(ArticleSummary summary)
        {
            this.ArticleAlternativesUserControl.AugmentForm(this._summary);
        }

        #endregion

        #region Tab Documents

        /// <summary>
        /// Passes this._summary, which the constructor set earlier, and subscribes the document
        /// control to changes of the material grouping combo box. The subscription is never removed
        /// and lasts as long as both controls.
        /// </summary>
        private void InitializeTabDocuments(SharepointController sharepointController)
        {
            this.DocumentUserControl.Initialize(this._dataCollection, this, OwnerType.ArticleSummary, this._summary, sharepointController);
            this.ArticleHandlerDefinitionUserControl.MaterialGroupingCombobox.SelectionChanged += this.DocumentUserControl.MaterialGroupingCombobox_SelectionChanged;
        }

        /// <summary>
        /// Hands the summary's document list to the control; SaveDocuments later copies the
        /// control's list back into the summary.
        /// </summary>
        private void AugmentFormDocuments(List<Document> documents)
        {
            this.DocumentUserControl.Documents = documents;
        }

        private Boolean TabDocumentsIsValid(ref String errorMessage)
        {
            return this.DocumentUserControl.IsValid(ref errorMessage);
        }

        /// <summary>
        /// When valid, saves the document control and copies its current and removed lists into the
        /// summary. It has to run before SaveDirectoryDocuments, which merges into these lists;
        /// reversing the order would let these assignments overwrite the merged entries.
        /// </summary>
        private Boolean SaveDocuments(ArticleSummary summary)
        {
            var errorMessage = string.Empty;
            var valid = this.TabDocumentsIsValid(ref errorMessage);
            if (valid)
            {
                this.DocumentUserControl.Save();
                summary.Documents = this.DocumentUserControl.Documents;
                summary.RemovedDocuments = this.DocumentUserControl.RemovedDocuments;

                return valid;
            }
            else
            {
                this.TabControl.SelectedItem = this.TabItemDocuments;
                PopupControls.ShowValidationErrorPopup(this, this._dataCollection, errorMessage);
                return valid;
            }
        }

        #endregion

        #region Tab Directory Documents

        /// <summary>
        /// Whether directory documents can be edited depends on the EDIT right on ARTICLE; the
        /// shared controller is assigned after initialization.
        /// </summary>
        private void InitializeTabDirectoryDocuments(SharepointController sharepointController)
        {
            this.DirectoryDocumentsUserControl.Initialize(this._dataCollection, this, UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "EDIT"));
            this.DirectoryDocumentsUserControl.SharepointController = sharepointController;
        }

        /// <summary>
        /// The control gets the stored path, the summary's documents and the summary itself as its
        /// storable.
        /// </summary>
        private void AugmentFormDirectoryDocuments(ArticleSummary summary)
        {
            this.DirectoryDocumentsUserControl.SelectedPath = summary.DirectoryDocumentPath;
            this.DirectoryDocumentsUserControl.SourceDocuments = summary.Documents;
            this.DirectoryDocumentsUserControl.Storable = summary;
        }

        private Boolean SaveDirectoryDocuments(ArticleSummary summary)
        {

            // add documents if not existing
            summary.DirectoryDocumentPath = this.DirectoryDocumentsUserControl.SelectedPath;

            // Adds each directory document only if no document with the same Hashcode is already
            // in the summary, so documents already copied by SaveDocuments are not added twice;
            // removed documents are merged the same way.
            foreach (var doc in this.DirectoryDocumentsUserControl.Documents)
            {
                if (summary.Documents.Count(d => d.Hashcode == doc.Hashcode) == 0)
                {
                    summary.Documents.Add(doc);
                }
            }

            foreach (var doc in this.DirectoryDocumentsUserControl.RemovedDocuments)
            {
                if (summary.RemovedDocuments.Count(d => d.Hashcode == doc.Hashcode) == 0)
                {
                    summary.RemovedDocuments.Add(doc);
                }
            }

            // remove directory folder path from directory documents
            var path = string.Empty;
            // The root folder call fills path through its ref argument; when a controller is
            // present, path is replaced by the site, the required-documents path and the summary's
            // NameAndNumberPathOptimized combined in that order.
            var rootFolder = DirectoryDocumentController.GetRootFolderForStorable(_dataCollection, summary, ref path);
            if (this.DirectoryDocumentsUserControl.SharepointController != null)
            {
                path = SharepointController.CombinePaths(SharepointController.CombinePaths(this._dataCollection.IxriNoSettings.SharepointArticleSharepointSite, this._dataCollection.IxriNoSettings.SharepointArticleRequiredDocumentsPath), summary.NameAndNumberPathOptimized);
            }

            // oldPath holds the path chosen in the control, which was written into the summary
            // above; the controller then computes the final directory path from it.
            var oldPath = summary.DirectoryDocumentPath;
            summary.DirectoryDocumentPath = DirectoryDocumentController.GetDirectoryDocumentPath(_dataCollection,
                    path,
                    rootFolder,
                    this.DirectoryDocumentsUserControl.SelectedPath,
                    this.DirectoryDocumentsUserControl.SharepointController,
                    summary.DirectoryDocumentPath);

            // When the computed path differs, every directory or controller-backed document has
            // the old path replaced in its FilePath and is marked changed. Example: old "Docs\A",
            // new "Docs\B" turns "Docs\A\plan.pdf" into "Docs\B\plan.pdf"; Replace changes every
            // occurrence of the old text.
            if (oldPath != summary.DirectoryDocumentPath)
            {
                // need to update the directory path of every directory document

                foreach (var doc in summary.Documents)
                {
                    // An empty old path is skipped because String.Replace throws on an empty
                    // search string; documents without a FilePath are skipped as well.
                    if (!string.IsNullOrEmpty(oldPath) && doc.FilePath != null
                        && (doc.DocumentType == DocumentType.SharepointDocument || doc.DocumentType == DocumentType.DirectoryDocument))
                    {
                        doc.FilePath = doc.FilePath.Replace(oldPath, summary.DirectoryDocumentPath);
                        doc.HasChanged = true;
                    }
                }

                // Writes the computed path back to the control so that it shows the path that was
                // stored.
                this.DirectoryDocumentsUserControl.SelectedPath = summary.DirectoryDocumentPath;
            }

            return true;
        }

        #endregion

        #region Tab Images

        /// <summary>
        /// Sets up the image control for OwnerType.ArticleSummary; the false argument is passed on
        /// as given.
        /// </summary>
        private void InitializeTabImages()
        {
            this.ImageUserControl.Initialize(this._dataCollection, this, OwnerType.ArticleSummary, false);
        }

        private void AugmentFormImages(List<IxriNo.DataWarehouse.Models.Storable.Image> images)
        {
            this.ImageUserControl.Images = images;
        }

        /// <summary>
        /// Copies the control's current and removed image lists into the summary and always lets
        /// Save continue.
        /// </summary>
        private Boolean SaveImages(ArticleSummary summary)
        {
            summary.Images = this.ImageUserControl.Images;
            summary.RemovedImages = this.ImageUserControl.RemovedImages;
            return true;
        }

        #endregion

        #region Tab Processes 

        /// <summary>
        /// The process control gets the shared tab manager and the Process tab's string value.
        /// </summary>
        private void InitializeTabProcesses()
        {
            this.ProcessUserControl.Initialize(this, this._dataCollection, TabManager.GetInstantiatedTabManager(), TabManagerTabs.Process.StringValue, true);
        }

        private void AugmentFormProcesses(ArticleSummary summary)
        {
            this.ProcessUserControl.DisplayProcessesForArticleSummary(this._dataCollection, summary);
        }

        #endregion

        #region Save
        /// <summary>
        /// Validates the form
        /// </summary>
        /// <returns>Validation Result</returns>
        public Boolean Validate()
        {
            // The && chain stops at the first control that fails, so later controls are not
            // checked once one returns false.
            var valid = this.ArticleHandlerAdditionalInformationUserControl.IsValid()
                        && this.ArticleHandlerInfoUserControl.IsValid()
                        && this.ArticleHandlerStockUserControl.IsValid();

            return valid;
        }

        /// <summary>
        /// Save the Form and Object
        /// </summary>
        /// <returns>bool (Save result)</returns>
        public Boolean Save()
        {
            // Each tab step writes into _summary and may stop Save. A stop leaves the values
            // written by earlier steps on the in-memory summary without persisting them. The
            // details and property-value steps are not checked and cannot stop Save.
            if (!this.SaveGeneral(this._summary))
                return false;

            if (!this.SaveInfo(this._summary))
                return false;

            this.DetailsPopupUserControl.Save(this._summary);

            if (!this.SaveDocuments(this._summary))
                return false;

            if (!this.SaveDirectoryDocuments(this._summary))
                return false;

            if (!this.SaveImages(this._summary))
                return false;

            if (!this.SaveSupplies(this._summary))
                return false;

            if (!this.SaveStock(this._summary))
                return false;

            this.ArticlePropertyValueUserControl.Save(this._summary);

            // The data-warehouse export control can still stop the save after all other tabs have
            // written into the summary.
            if (!this.ArticleHandlerDataWarehouseExportUserControl.Save(this._summary))
                return false;

            // Only this block persists the summary. An exception is logged with the summary and
            // turns into false, and the finally block stops the splash screen whether the save
            // succeeded or not.
            try
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Default, null, null, null);
                SplashScreenFactory.SetCurrentStateInfo(this._dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageSave"));
                ArticleSummaryController.SaveArticleSummary(this._dataCollection, this._summary);
                return true;
            }
            catch (Exception ex)
            {
                ex.Log(this.CurrentStorable);
                return false;
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen(false);
            }
        }


        /// <summary>
        /// Closes only when Save succeeds; Saved is set before Close so that Window_Closing skips
        /// its question and Window_Closed refreshes the owner's grid. A failed save keeps the
        /// window open.
        /// </summary>
        private void SaveButton_Click(Object sender, RoutedEventArgs e)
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

        #endregion


        /// <summary>
        /// Before closing, the stock control's generic number is stored through StoringProcessor if
        /// it changed, otherwise reset. Close then raises Window_Closing, which may still ask
        /// whether to save the article.
        /// </summary>
        private void CancelButton_Click(Object sender, RoutedEventArgs e)
        {
            try
            {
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
                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log(this.CurrentStorable);
            }
        }

        #region Apply actions

        /// <summary>
        /// Saves like the Save button but keeps the window open; Saved stays true afterwards, so a
        /// later close refreshes the owner's grid and skips the save question.
        /// </summary>
        private void CommandApply_Executed(Object sender, RoutedEventArgs e)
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
                ex.Log(this.CurrentStorable);
            }
        }

        /// <summary>
        /// Runs when the definition control's article group changes. The group key is the
        /// DataContext of the selected ComboBoxItem; nothing happens when there is no item, the key
        /// is blank, or no group has that key. For the maximum discount, the four income accounts
        /// and the two cost centers, the user is asked only when the current value differs from the
        /// group's, and a Yes copies the group's values.
        /// </summary>
        private void CommandArticleGroupChanged_Executed(Object sender, RoutedEventArgs e)
        {
            try
            {
                var comboSelection = this.ArticleHandlerDefinitionUserControl.MaterialGroupingCombobox.SelectedItem as ComboBoxItem;
                if (comboSelection != null)
                {
                    var key = comboSelection.DataContext?.ToString();

                    if (!String.IsNullOrWhiteSpace(key))
                    {
                        var group = this._dataCollection.GetArticleGroup(key);
                        if (group != null)
                        {
                            // The text box is converted with ToDecimal before comparing; on Yes
                            // the group value is written with N5, so 12.5 becomes "12.50000" with
                            // the current culture's separators.
                            if (this.ArticleHandlerPricesUserControl.TextBoxMaximumDiscount.Text.ToDecimal() != group.MaximumDiscount)
                            {
                                if (PopupControls.YesNoDialogue(this, this._dataCollection.Configuration, this._dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArticleGroupChangedUpdateMaximumDiscountQuestion"), this._dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArticleGroupChangedUpdateMaximumDiscountQuestionHeadline"), MessageBoxResult.None) == MessageBoxResult.Yes)
                                {
                                    this.ArticleHandlerPricesUserControl.TextBoxMaximumDiscount.Text = group.MaximumDiscount.ToString("N5");
                                }
                            }

                            // Any one of the four accounts differing from the group triggers one
                            // question, and a Yes replaces all four.
                            if (this.ArticleHandlerPricesUserControl.AccountSelector.NationalAccount != group.NationalIncomeAccount
                                || this.ArticleHandlerPricesUserControl.AccountSelector.InternationalAccount != group.InternationalIncomeAccount
                                || this.ArticleHandlerPricesUserControl.AccountSelector.EconomicUnionAccount != group.EconomicUnionIncomeAccount
                                || this.ArticleHandlerPricesUserControl.AccountSelector.FiscalUnityAccount != group.FiscalUnityIncomeAccount)
                            {
                                if (PopupControls.YesNoDialogue(this, this._dataCollection.Configuration, this._dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArticleGroupChangedUpdateAccountsQuestion"), this._dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArticleGroupChangedUpdateAccountsQuestionHeadline"), MessageBoxResult.None) == MessageBoxResult.Yes)
                                {
                                    this.ArticleHandlerPricesUserControl.AccountSelector.AugmentForm(group.NationalIncomeAccount, group.InternationalIncomeAccount, group.EconomicUnionIncomeAccount, group.FiscalUnityIncomeAccount);
                                }
                            }

                            // SelectedItem is typed object, so != here compares references: an
                            // equal but distinct cost center instance also counts as a difference
                            // and leads to the question.
                            if (this.ArticleHandlerPricesUserControl.ComboBoxCostCenter.SelectedItem != group.CostCenter
                                || this.ArticleHandlerPricesUserControl.ComboBoxCounterCostCenter.SelectedItem != group.CounterCostCenter)
                            {
                                if (PopupControls.YesNoDialogue(this, this._dataCollection.Configuration, this._dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArticleGroupChangedUpdateCostCenterQuestion"), this._dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArticleGroupChangedUpdateCostCenterQuestionHeadline"), MessageBoxResult.None) == MessageBoxResult.Yes)
                                {
                                    this.ArticleHandlerPricesUserControl.ComboBoxCostCenter.SelectedItem = group.CostCenter;
                                    this.ArticleHandlerPricesUserControl.ComboBoxCounterCostCenter.SelectedItem = group.CounterCostCenter;
                                }
                            }
                            // When BelvidorOthers is configured, the transfer checkbox is set to
                            // the group's value without asking.
                            if (this._dataCollection.BelvidorOthersConfigured)
                            {
                                this.ArticleHandlerDefinitionUserControl.CheckBoxTransferToBelvidorOthers.IsChecked = group.TransferToBelvidorOthers;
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

        #endregion

        #region Handling WindowLock

        /// <summary>
        /// Creates the data access object used for locking and binds the clear-lock command to its
        /// button with a translated label.
        /// </summary>
        private void InitializeWindowLock()
        {
            this._syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);

            CommandBinding cbClearLock = new CommandBinding(this.CommandClearLock, CommandClearLock_Executed, CanClearLock);
            this.CommandBindings.Add(cbClearLock);
            this.ButtonClearLock.Command = this.CommandClearLock;
            this.ButtonClearLock.Text = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonClearLock");
        }

        /// <summary>
        /// The command is available only when this window found the summary locked by another
        /// holder, a summary exists and the user has ADMINISTRATE on ADMINISTRATION. The grid's
        /// visibility is updated each time WPF asks, so the button appears and disappears with that
        /// result.
        /// </summary>
        private void CanClearLock(Object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this._windowIsLocked && this.CurrentStorable != null && UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "ADMINISTRATION", "ADMINISTRATE");
            this.GridClearLock.Visibility = e.CanExecute ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// After the user confirms with OK, releases the lock on the summary through the static
        /// ReleaseObject. This window stays read-only and keeps its flags.
        /// </summary>
        private void CommandClearLock_Executed(Object sender, RoutedEventArgs e)
        {
            try
            {
                if (PopupControls.OkCancelDialogue(this, DataCollection.CurrentInstance.Configuration, this._dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageClearLock"), this._dataCollection.Configuration.TranslationCollection.GetTranslation("TitleClearLock")) == MessageBoxResult.OK)
                {
                    SynchronizingLogDataAccessObject.ReleaseObject(this._dataCollection, this.CurrentStorable);
                }
            }
            catch (Exception ex)
            {
                ex.Log(this.CurrentStorable);
            }
        }

        /// <summary>
        /// Called from Window_Loaded after the form is filled. If another holder has the summary
        /// locked, the form becomes read-only with a notice that ends with the holder in
        /// parentheses; otherwise this window takes the lock and records that it owns it.
        /// </summary>
        private void LockWindow()
        {
            if (this.CurrentStorable != null)
            {
                String lockedBy = null;
                if (this._syncLogDao.ObjectIsLocked(this.CurrentStorable, ref lockedBy))
                {
                    this.EnableReadOnlyForm(true, $"{this._dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked")} ({lockedBy})");
                    this._windowIsLocked = true;
                }
                else
                {
                    this._syncLogDao.LockObject(this.CurrentStorable);
                    this._lockedByMe = true;
                }
            }
        }

        /// <summary>
        /// Releases the lock only when this window took it, so closing a read-only, locked window
        /// leaves the other holder's lock in place.
        /// </summary>
        private void ReleaseWindow()
        {
            if (this.CurrentStorable != null)
            {
                if (this._lockedByMe)
                {
                    this._syncLogDao.ReleaseObject(this.CurrentStorable);
                }
            }
        }

        #endregion

        #region Window management

        /// <summary>
        /// Runs once the window has its native handle and hides the minimize button; a failure is
        /// logged with no storable.
        /// </summary>
        private void Window_SourceInitialized(Object sender, EventArgs e)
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
        /// Stops the splash screen that Initialize started, brings the window to front and then
        /// takes or checks the lock.
        /// </summary>
        private void Window_Loaded(Object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen(true);
                this.Activate();
                this.LockWindow();
            }
            catch (Exception ex)
            {
                ex.Log(this.CurrentStorable);
            }
        }

        /// <summary>
        /// Releases the lock, lets the child controls clean up, and, if anything was saved,
        /// refreshes the owner's article grid before activating the owner. All of this is skipped
        /// for the owner when the window has none.
        /// </summary>
        private void Window_Closed(Object sender, EventArgs e)
        {
            try
            {
                this.ReleaseWindow();
                this.CleanUpGarbage();
                if (this.Owner != null)
                {
                    if (this.Saved)
                    {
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

        #endregion

        #region Window Height

        /// <summary>
        /// Uses the stored height only if it is positive and within MinHeight and MaxHeight. For
        /// example, with MinHeight 500 a stored 450 is ignored and the XAML height stays, while 700
        /// is applied.
        /// </summary>
        public void LoadWindowSize()
        {
            if (this._dataCollection.Configuration.ArticleTransportSummaryHandlerHeight > 0 && this._dataCollection.Configuration.ArticleTransportSummaryHandlerHeight >= this.MinHeight && this._dataCollection.Configuration.ArticleTransportSummaryHandlerHeight <= this.MaxHeight)
            {
                this.Height = this._dataCollection.Configuration.ArticleTransportSummaryHandlerHeight;
            }
        }

        /// <summary>
        /// Stores the current height in the configuration, from which LoadWindowSize reads it for
        /// the next window.
        /// </summary>
        public void SaveWindowSize()
        {
            this._dataCollection.Configuration.ArticleTransportSummaryHandlerHeight = this.Height;
        }

        /// <summary>
        /// Runs on every size change, including the one caused by LoadWindowSize, so the
        /// configuration always holds the latest height.
        /// </summary>
        private void Window_SizeChanged(Object sender, SizeChangedEventArgs e)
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
        /// Handles the Dialogue for Exit whitout Saving the Object
        /// </summary>
        private void Window_Closing(Object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Asks only while Save is enabled, the user's setting asks for it, and nothing has
            // been saved yet. Yes saves and cancels the close if saving fails, No closes without
            // saving, and Cancel keeps the window open.
            try
            {
                if (this.SaveButton.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !this.Saved)
                {
                    // With a summary present this reduces to "not read-only", so locked or
                    // archived forms close without the question.
                    if (this._summary == null || (this._summary != null && !this.IsReadOnly))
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
            }
            catch (Exception ex)
            {
                ex.Log(this.CurrentStorable);
            }
        }

        /// <summary>
        /// Clean up garbage
        /// </summary>
        private void CleanUpGarbage()
        {
            // Lets the stock, process, document and directory document controls release what they
            // hold; it is called from Window_Closed after the lock is released.
            this.ArticleHandlerStockUserControl.CleanUpGarbage();
            this.ProcessUserControl.CleanUpGarbage();
            this.DocumentUserControl.CleanUpGarbage();
            this.DirectoryDocumentsUserControl.CleanUpGarbage();
        }

        #endregion
    }
}
