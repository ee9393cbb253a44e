/*
 * Edits the main fields of an article summary in a WPF form: type, variation, sorting number,
 * names, manufacturer, a set of flags, trade, release group, article group and availability
 * groups. A host calls Initialize once to fill the lists, translate labels, bind the "new"
 * commands and apply read-only and visibility rules, all of which read the shared _dataCollection.
 * AugmentForm then copies an existing summary into the controls, IsValid checks the name and the
 * required article group, and Save writes the control values back into a summary. Handlers on the
 * type and variation lists re-render the lists and visibility that depend on them, but only after
 * _isInitialized is set at the end of Initialize. The "new" buttons open dialogs and rebuild the
 * matching list when the dialog reports that it saved.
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
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using IxriNo.Visuals.Resources.Generic;
using IxriNo.Visuals.Handler;
using CyraRex.Buttons;
using CyraRex.Handler;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaction logic for ArticleHandlerDefinitionUserControl.xaml
    /// </summary>
    public partial class ArticleHandlerDefinitionUserControl : UserControl
    {
        #region Private Fields

        /// <summary>
        /// Parent window for the dialogs opened here; its IsActive flag also gates the popup shown
        /// when HasComponents changes.
        /// </summary>
        private Window _owner;
        /// <summary>
        /// Source of lists, translations, settings and user rights, set in Initialize; AugmentForm,
        /// IsValid, Save and every command check read it, so Initialize must run first.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// When non-null and non-empty, only these types are offered; otherwise
        /// ArticleType.GetTypes() fills the type list.
        /// </summary>
        private List<ArticleType> _allowedTypes;
        /// <summary>
        /// When non-null, the variation list keeps only the type's variations that are also in this
        /// list, so an empty list leaves no variations to offer.
        /// </summary>
        public List<ArticleVariation> _allowedVariations;
        /// <summary>
        /// Summary last passed to AugmentForm; null means a new article, which changes the
        /// name-clash rule in IsValid, whether the variation list can be edited and how the
        /// notification checkbox is shown.
        /// </summary>
        private ArticleSummary _summary;
        /// <summary>
        /// Set as the last step of Initialize; the type and variation selection handlers and the
        /// HasComponents popup do nothing while it is false.
        /// </summary>
        private bool _isInitialized;

        #endregion

        #region Public Fields

        /// <summary>
        /// These commands get their executed and CanExecute handlers, and their buttons, in
        /// HandleCommandBindings.
        /// </summary>
        public RoutedCommand CommandEditProcess = new RoutedCommand();
        public RoutedCommand CommandNewGroup = new RoutedCommand();
        public RoutedCommand CommandNewAvailability = new RoutedCommand();
        public RoutedCommand CommandNewTrade = new RoutedCommand();
        public RoutedCommand CommandNewReleaseGroup = new RoutedCommand();
        /// <summary>
        /// Executed from MaterialGroupingCombobox_SelectionChanged when CanExecute allows it; this
        /// control adds no binding of its own for it.
        /// </summary>
        public RoutedCommand CommandArticleGroupChanged = new RoutedCommand();
        public RoutedCommand CommandChangeIsChecked = new RoutedCommand();

        /// <summary>
        /// Raised with the newly chosen variation after the user changes the variation list, once
        /// initialization is complete.
        /// </summary>
        public event EventHandler<ArticleVariation> OnArticleVariationChanged;

        #endregion

        /// <summary>
        /// Set in Initialize and replaced when the user selects another type; Save copies this
        /// property, not the combo box selection, into the summary.
        /// </summary>
        public ArticleType ArticleType { get; private set; }

        /// <summary>
        /// Read by EnableRestrictionChecks: a variation other than Regular hides the component
        /// checkboxes, while null imposes no variation restriction.
        /// </summary>
        public ArticleVariation ArticleVariation { get; set; }

        /// <summary>
        /// Limits the name-uniqueness check in IsValid to summaries with the same management type.
        /// </summary>
        public ArticleManagementType ManagementType { get; set; }
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ArticleHandlerDefinitionUserControl"/> class.
        /// </summary>
        public ArticleHandlerDefinitionUserControl()
        {
            InitializeComponent();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Sets all state first, so that the render steps and EnableReadOnlyForm (which runs
        /// EnableRestrictionChecks) see the final type, variation and settings; it must run before
        /// any other public member of this control is used.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection, ArticleType type, ArticleVariation variation = null, bool isEnabled = true, ArticleManagementType articleManagementType = null, List<ArticleType> allowedTypes = null, List<ArticleVariation> allowedVariations = null)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            ArticleType = type;
            ArticleVariation = variation;
            _allowedTypes = allowedTypes;
            _allowedVariations = allowedVariations;
            // A null argument falls back to the shared ArticleManagementType.Instance.
            ManagementType = articleManagementType ?? ArticleManagementType.Instance;

            // Labels and tooltips are translated before restriction checks are attached to the
            // same controls.
            Translate(dataCollection);
            RenderArticleTypes();
            RenderTrades();
            // The variation list selects the passed variation when the list offers it.
            // _isInitialized is still false here, so the selection change does not run the
            // variation handler.
            RenderArticleVariations(type, variation);
            RenderReleaseGroups();
            // The article-group list and the availability grid depend on the type; the
            // availability grid is shown only for Rental.
            RenderArticleGroups(type);
            RenderAvailabilityGroups(type);
            RenderCheckBoxes(type);
            // No summary is known yet, so the notification checkbox is shown and pre-checked only
            // when the article translation reminder setting is active.
            HandleCreateNotificationGrid();
            // Binds each "new" button to its command; WPF then enables the button through the
            // matching CanExecute check on read-only state and user rights.
            HandleCommandBindings();

            //Article for Temporary ArticleSummaries  
            TemporaryArticleGrid.Visibility = Visibility.Hidden;

            NameTextBox.Multiline = false;
            // The name box takes the data collection in its own Initialize after being set to
            // single-line input.
            NameTextBox.Initialize(dataCollection);

            // The flag is inverted: isEnabled false makes the form read only, and this call also
            // runs EnableRestrictionChecks, so visibility rules apply here.
            EnableReadOnlyForm(!isEnabled);
            SetRequiredFieldLabels();

            // Set last so that selections made while filling the lists above do not run the
            // selection handlers.
            _isInitialized = true;
        }


        /// <summary>
        /// Registers each label and input with RestrictionController under the ArticleSummary
        /// property it edits, and sets visibility from settings, ArticleType and ArticleVariation.
        /// It runs from EnableReadOnlyForm and after every variation change, so items that depend
        /// on type or variation are first made visible and then hidden where the rules say, letting
        /// a later call show them again.
        /// </summary>
        private void EnableRestrictionChecks()
        {
            RestrictionController.EnableRestrictionChecks(ArticleTypeLabel, OwnerType.ArticleSummary, "ArticleType");
            RestrictionController.EnableRestrictionChecks(ArticleTypeComboBox, OwnerType.ArticleSummary, "ArticleType");
            RestrictionController.EnableRestrictionChecks(ArticleVariationLabel, OwnerType.ArticleSummary, "ArticleVariation");
            RestrictionController.EnableRestrictionChecks(ArticleVariationComboBox, OwnerType.ArticleSummary, "ArticleVariation");
            RestrictionController.EnableRestrictionChecks(SortingNumberLabel, OwnerType.ArticleSummary, "SortingNumber");
            RestrictionController.EnableRestrictionChecks(SortingNumberNumericUpDown, OwnerType.ArticleSummary, "SortingNumber");
            RestrictionController.EnableRestrictionChecks(ManufacturerLabel, OwnerType.ArticleSummary, "Manufacturer");
            RestrictionController.EnableRestrictionChecks(TextBoxManufacturer, OwnerType.ArticleSummary, "Manufacturer");
            RestrictionController.EnableRestrictionChecks(ManufacturerNameLabel, OwnerType.ArticleSummary, "ManufacturerName");
            RestrictionController.EnableRestrictionChecks(TextBoxManufacturerName, OwnerType.ArticleSummary, "ManufacturerName");

            RestrictionController.EnableRestrictionChecks(IsNotVisibleLabel, OwnerType.ArticleSummary, "IsNotVisible");
            RestrictionController.EnableRestrictionChecks(CheckBoxIsNotVisible, OwnerType.ArticleSummary, "IsNotVisible");
            RestrictionController.EnableRestrictionChecks(BorderIsNotVisible, OwnerType.ArticleSummary, "IsNotVisible");
            RestrictionController.EnableRestrictionChecks(IsCheckedLabel, OwnerType.ArticleSummary, "IsChecked");
            RestrictionController.EnableRestrictionChecks(CheckBoxIsChecked, OwnerType.ArticleSummary, "IsChecked");

            RestrictionController.EnableRestrictionChecks(MaterialGroupingLabel, OwnerType.ArticleSummary, "ArticleGroup");
            RestrictionController.EnableRestrictionChecks(MaterialGroupingCombobox, OwnerType.ArticleSummary, "ArticleGroup");
            RestrictionController.EnableRestrictionChecks(ImageNewGroup, OwnerType.ArticleSummary, "ArticleGroup");

            RestrictionController.EnableRestrictionChecks(AvailabilityGroupingLabel, OwnerType.ArticleSummary, "AvailabilityGroup");
            RestrictionController.EnableRestrictionChecks(AvailabilityGroupingCombobox, OwnerType.ArticleSummary, "AvailabilityGroup");
            RestrictionController.EnableRestrictionChecks(ImageNewAvailability, OwnerType.ArticleSummary, "AvailabilityGroup");

            RestrictionController.EnableRestrictionChecks(NameLabel, OwnerType.ArticleSummary, "Name");
            RestrictionController.EnableRestrictionChecks(NameTextBox, OwnerType.ArticleSummary, "Name");
            RestrictionController.EnableRestrictionChecks(LabelShortname, OwnerType.ArticleSummary, "Shortname");
            RestrictionController.EnableRestrictionChecks(TextBoxShortname, OwnerType.ArticleSummary, "Shortname");

            RestrictionController.EnableRestrictionChecks(TradeLabel, OwnerType.ArticleSummary, "Trade");
            RestrictionController.EnableRestrictionChecks(TradeComboBox, OwnerType.ArticleSummary, "Trade");
            RestrictionController.EnableRestrictionChecks(ImageNewTrade, OwnerType.ArticleSummary, "Trade");

            RestrictionController.EnableRestrictionChecks(ReleaseGroupLabel, OwnerType.ArticleSummary, "ReleaseGroup");
            RestrictionController.EnableRestrictionChecks(ReleaseGroupComboBox, OwnerType.ArticleSummary, "ReleaseGroup");
            RestrictionController.EnableRestrictionChecks(ImageNewReleaseGroup, OwnerType.ArticleSummary, "ReleaseGroup");

            // The release-group row stays hidden unless settings allow delivery notes without
            // assigning devices.
            if (!_dataCollection.IxriNoSettings.AllowDeliveryNotesWithoutAssigningDevices)
            {
                ReleaseGroupGrid.Visibility = Visibility.Hidden;
            }

            RestrictionController.EnableRestrictionChecks(CreateNotificationLabel, OwnerType.ArticleSummary, "CreateNotification");
            RestrictionController.EnableRestrictionChecks(CreateNotificationCheckBox, OwnerType.ArticleSummary, "CreateNotification");
            RestrictionController.EnableRestrictionChecks(BorderCreateNotification, OwnerType.ArticleSummary, "CreateNotification");

            RestrictionController.EnableRestrictionChecks(LabelScanRequired, OwnerType.ArticleSummary, "IsScanRequired");
            RestrictionController.EnableRestrictionChecks(CheckBoxScanRequired, OwnerType.ArticleSummary, "IsScanRequired");

            RestrictionController.EnableRestrictionChecks(LabelIsAccessories, OwnerType.ArticleSummary, "IsAccessories");
            RestrictionController.EnableRestrictionChecks(CheckBoxIsAccessories, OwnerType.ArticleSummary, "IsAccessories");

            RestrictionController.EnableRestrictionChecks(LabelIsRestrictedDisposable, OwnerType.ArticleSummary, "IsRestrictedDisposable");
            RestrictionController.EnableRestrictionChecks(CheckBoxIsRestrictedDisposable, OwnerType.ArticleSummary, "IsRestrictedDisposable");
            RestrictionController.EnableRestrictionChecks(BorderIsRestrictedDisposable, OwnerType.ArticleSummary, "IsRestrictedDisposable");

            // Made visible before the check below so a repeated call can bring the row back; only
            // the Stockless type keeps it visible.
            LabelHasWorkingdays.Visibility = Visibility.Visible;
            CheckBoxHasWorkingdays.Visibility = Visibility.Visible;
            BorderHasWorkingdays.Visibility = Visibility.Visible;
            RestrictionController.EnableRestrictionChecks(LabelHasWorkingdays, OwnerType.ArticleSummary, "HasWorkingdays");
            RestrictionController.EnableRestrictionChecks(CheckBoxHasWorkingdays, OwnerType.ArticleSummary, "HasWorkingdays");
            RestrictionController.EnableRestrictionChecks(BorderHasWorkingdays, OwnerType.ArticleSummary, "HasWorkingdays");

            RestrictionController.EnableRestrictionChecks(LabelIsAutomaticDisposal, OwnerType.ArticleSummary, "IsAutomaticDisposal");
            RestrictionController.EnableRestrictionChecks(CheckBoxIsAutomaticDisposal, OwnerType.ArticleSummary, "IsAutomaticDisposal");

            RestrictionController.EnableRestrictionChecks(LabelIsRoom, OwnerType.ArticleSummary, "IsRoom");
            RestrictionController.EnableRestrictionChecks(CheckBoxIsRoom, OwnerType.ArticleSummary, "IsRoom");

            RestrictionController.EnableRestrictionChecks(LabelIsCase, OwnerType.ArticleSummary, "IsCase");
            RestrictionController.EnableRestrictionChecks(CheckBoxIsCase, OwnerType.ArticleSummary, "IsCase");

            // The transfer option is registered only when that target is configured; otherwise its
            // label and checkbox are hidden.
            if (_dataCollection.BelvidorOthersConfigured)
            {
                RestrictionController.EnableRestrictionChecks(LabelTransferToBelvidorOthers, OwnerType.ArticleSummary, "TransferToBelvidorOthers");
                RestrictionController.EnableRestrictionChecks(CheckBoxTransferToBelvidorOthers, OwnerType.ArticleSummary, "TransferToBelvidorOthers");
            }
            else
            {
                LabelTransferToBelvidorOthers.Visibility = Visibility.Hidden;
                CheckBoxTransferToBelvidorOthers.Visibility = Visibility.Hidden;

            }

            if (ArticleType != ArticleType.Stockless)
            {
                LabelHasWorkingdays.Visibility = Visibility.Hidden;
                CheckBoxHasWorkingdays.Visibility = Visibility.Hidden;
                BorderHasWorkingdays.Visibility = Visibility.Hidden;
            }

            // Shown first, then hidden below. Example: Consumable with no variation or Regular
            // keeps IsComponent visible; Rental hides it; Selling with a non-Regular variation
            // hides it.
            LabelIsComponent.Visibility = Visibility.Visible;
            CheckBoxIsComponent.Visibility = Visibility.Visible;
            BorderIsComponent.Visibility = Visibility.Visible;
            RestrictionController.EnableRestrictionChecks(LabelIsComponent, OwnerType.ArticleSummary, "IsComponent");
            RestrictionController.EnableRestrictionChecks(CheckBoxIsComponent, OwnerType.ArticleSummary, "IsComponent");
            RestrictionController.EnableRestrictionChecks(BorderIsComponent, OwnerType.ArticleSummary, "IsComponent");
            // && binds tighter than ||, so this reads as (type is neither Consumable nor Selling)
            // or (a variation is set and it is not Regular).
            if ((ArticleType != ArticleType.Consumable && ArticleType != ArticleType.Selling) || ArticleVariation != null && ArticleVariation != ArticleVariation.Regular)
            {
                LabelIsComponent.Visibility = Visibility.Hidden;
                CheckBoxIsComponent.Visibility = Visibility.Hidden;
                BorderIsComponent.Visibility = Visibility.Hidden;
            }

            LabelHasComponents.Visibility = Visibility.Visible;
            CheckBoxHasComponents.Visibility = Visibility.Visible;
            BorderHasComponents.Visibility = Visibility.Visible;
            RestrictionController.EnableRestrictionChecks(LabelHasComponents, OwnerType.ArticleSummary, "HasComponents");
            RestrictionController.EnableRestrictionChecks(CheckBoxHasComponents, OwnerType.ArticleSummary, "HasComponents");
            RestrictionController.EnableRestrictionChecks(BorderHasComponents, OwnerType.ArticleSummary, "HasComponents");
            // Same rule as IsComponent but Rental is also allowed. Example: Rental with Regular
            // shows HasComponents while IsComponent stays hidden.
            if (!ArticleType.In(ArticleType.Consumable, ArticleType.Rental, ArticleType.Selling) || (ArticleVariation != null && ArticleVariation != ArticleVariation.Regular))
            {
                LabelHasComponents.Visibility = Visibility.Hidden;
                CheckBoxHasComponents.Visibility = Visibility.Hidden;
                BorderHasComponents.Visibility = Visibility.Hidden;
            }

            RestrictionController.EnableRestrictionChecks(LabelIsExternal, OwnerType.ArticleSummary, "IsExternal");
            RestrictionController.EnableRestrictionChecks(CheckBoxIsExternal, OwnerType.ArticleSummary, "IsExternal");
            RestrictionController.EnableRestrictionChecks(BorderIsExternal, OwnerType.ArticleSummary, "IsExternal");

            // Runs after EnableReadOnlyForm set IsEnabled on this checkbox, so a user without the
            // CHECKARTICLETRANSLATION right cannot change it even on an editable form.
            if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "CHECKARTICLETRANSLATION"))
            {
                CheckBoxIsChecked.IsEnabled = false;
            }

            // The name translation grid is shown only when the settings enable article
            // translations.
            if (!_dataCollection.IxriNoSettings.ShowArticleTranslations)
            {
                GridArticleNameTranslation.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Marks the article group label as required; IsValid checks the same field through
        /// RequiredFieldValidationController.
        /// </summary>
        private void SetRequiredFieldLabels()
        {
            RequiredFieldValidationController.SetLabelRequiredField(MaterialGroupingLabel, OwnerType.ArticleSummary, "ArticleGroup");
        }


        /// <summary>
        /// Each binding pairs a command with its executed handler and its CanExecute check, and
        /// assigning the command to the button lets WPF enable the button from that check.
        /// </summary>
        private void HandleCommandBindings()
        {
            var newEditProcess = new CommandBinding(CommandEditProcess, CommandEditProcess_Executed, CanEditProcess);
            this.CommandBindings.Add(newEditProcess);
            ButtonEditProcess.Command = CommandEditProcess;

            var newNewGroup = new CommandBinding(CommandNewGroup, ImageNewGroup_MouseLeftButtonUp, CanCreateArticleGroup);
            this.CommandBindings.Add(newNewGroup);
            ImageNewGroup.Command = CommandNewGroup;

            var newNewAvailability = new CommandBinding(CommandNewAvailability, ImageNewAvailability_MouseLeftButtonUp, CanCreateAvailabilityGroup);
            this.CommandBindings.Add(newNewAvailability);
            ImageNewAvailability.Command = CommandNewAvailability;

            var newNewTrade = new CommandBinding(CommandNewTrade, CommandNewTrade_Executed, CanCreateTrade);
            this.CommandBindings.Add(newNewTrade);
            ImageNewTrade.Command = CommandNewTrade;

            var newNewReleaseGroup = new CommandBinding(CommandNewReleaseGroup, CommandNewReleaseGroup_Executed, CanCreateReleaseGroup);
            this.CommandBindings.Add(newNewReleaseGroup);
            ImageNewReleaseGroup.Command = CommandNewReleaseGroup;
        }

        private void CanEditProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _summary == null ? false : false;
        }

        /// <summary>
        /// Creating groups is allowed only while the form is editable and the current user holds
        /// CREATE on ARTICLEGROUP; the next three checks follow the same rule for their own right.
        /// </summary>
        private void CanCreateArticleGroup(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLEGROUP", "CREATE");
        }

        private void CanCreateAvailabilityGroup(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "AVAILABILITYGROUP", "CREATE");
        }

        private void CanCreateTrade(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TRADE", "CREATE");
        }

        private void CanCreateReleaseGroup(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "RELEASEGROUP", "CREATE");
        }


        /// <summary>
        /// Changed only through EnableReadOnlyForm; read by the CanExecute checks and reapplied by
        /// AugmentForm.
        /// </summary>
        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Sets the read-only or enabled state of every editable input in one pass, then reruns the
        /// restriction and visibility rules, which get the last word.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly)
        {
            IsReadOnly = isReadOnly;
            NameTextBox.IsReadOnly = isReadOnly;
            TextBoxShortname.IsReadOnly = isReadOnly;
            // Example: for a stored summary the variation list stays locked even on an editable
            // form; for a new or unsaved one it follows isReadOnly. In Initialize this runs after
            // RenderArticleVariations, so it overrides the enabled state set there.
            if (_summary == null || !_summary.IsStored)
            {
                ArticleVariationComboBox.IsEnabled = !isReadOnly;
            }
            else
            {
                ArticleVariationComboBox.IsEnabled = false;
            }
            SortingNumberNumericUpDown.IsEnabled = !isReadOnly;
            TextBoxManufacturer.IsReadOnly = isReadOnly;
            TextBoxManufacturerName.IsReadOnly = isReadOnly;
            CheckBoxIsNotVisible.IsEnabled = !isReadOnly;
            CheckBoxIsChecked.IsEnabled = !isReadOnly;
            CreateNotificationCheckBox.IsEnabled = !isReadOnly;
            CheckBoxScanRequired.IsEnabled = !isReadOnly;
            CheckBoxIsAccessories.IsEnabled = !isReadOnly;
            CheckBoxIsRestrictedDisposable.IsEnabled = !isReadOnly;
            CheckBoxIsAutomaticDisposal.IsEnabled = !isReadOnly;
            CheckBoxIsRoom.IsEnabled = !isReadOnly;
            CheckBoxIsCase.IsEnabled = !isReadOnly;
            CheckBoxTransferToBelvidorOthers.IsEnabled = !isReadOnly;
            CheckBoxHasWorkingdays.IsEnabled = !isReadOnly;
            CheckBoxIsComponent.IsEnabled = !isReadOnly;
            CheckBoxHasComponents.IsEnabled = !isReadOnly;
            TradeComboBox.IsEnabled = !isReadOnly;
            ReleaseGroupComboBox.IsEnabled = !isReadOnly;
            MaterialGroupingCombobox.IsEnabled = !isReadOnly;
            ImageNewGroup.IsEnabled = !isReadOnly;
            AvailabilityGroupingCombobox.IsEnabled = !isReadOnly;
            ImageNewAvailability.IsEnabled = !isReadOnly;

            // Runs last so the restriction checks and the CHECKARTICLETRANSLATION rule apply on
            // top of the plain enable flags set above.
            EnableRestrictionChecks();
        }

        /// <summary>
        /// Looks up display text per code through the ControlTranslator for this data collection;
        /// labels, checkbox tooltips and button tooltips are set here.
        /// </summary>
        private void Translate(DataCollection dataCollection)
        {
            var translator = ControlTranslator.Instance(dataCollection);

            translator.TranslateLabel(ArticleTypeLabel, "FormType");
            translator.TranslateLabel(ArticleVariationLabel, "FormArticleVariation");
            translator.TranslateLabel(SortingNumberLabel, "FormSortingNumber");

            translator.TranslateLabel(NameLabel, "FormNameArticle");
            translator.TranslateLabel(ManufacturerLabel, "FormManufacturer");
            translator.TranslateLabel(ManufacturerNameLabel, "FormManufacturerNameShort");
            translator.TranslateLabel(LabelShortname, "FormShortname");

            translator.TranslateLabel(IsCheckedLabel, "FormIsChecked");
            translator.TranslateLabel(IsNotVisibleLabel, "FormIsNotVisible");
            CheckBoxIsNotVisible.ToolTip = translator.TranslateCode("ToolTipIsNotVisible"); ;

            translator.TranslateLabel(CreateNotificationLabel, "FormCreateNotification");
            translator.TranslateLabel(LabelScanRequired, "FormScanRequired");
            translator.TranslateLabel(LabelIsAccessories, "FormIsAccessory");
            translator.TranslateLabel(LabelIsRestrictedDisposable, "FormIsRestrictedDisposable");
            translator.TranslateLabel(LabelHasWorkingdays, "FormHasWorkingdays");
            translator.TranslateLabel(LabelIsComponent, "FormIsComponent");
            translator.TranslateLabel(LabelIsExternal, "FormIsExternal");


            // One translated text is shared by the label and the checkbox so both show the same
            // tooltip.
            string isExternalToolTip = translator.TranslateCode("IsExternalToolTip");
            LabelIsExternal.ToolTip = isExternalToolTip;
            CheckBoxIsExternal.ToolTip = isExternalToolTip;

            string isComponentToolTip = translator.TranslateCode("IsComponentToolTip");
            LabelIsComponent.ToolTip = isComponentToolTip;
            CheckBoxIsComponent.ToolTip = isComponentToolTip;

            string toolTipIsComponentHasComponents = translator.TranslateCode("ToolTipIsComponentHasComponents");
            LabelIsComponent.ToolTip = toolTipIsComponentHasComponents;
            CheckBoxIsComponent.ToolTip = toolTipIsComponentHasComponents;

            translator.TranslateLabel(LabelHasComponents, "FormHasComponents");
            LabelHasComponents.ToolTip = toolTipIsComponentHasComponents;
            CheckBoxHasComponents.ToolTip = toolTipIsComponentHasComponents;


            translator.TranslateLabel(LabelIsAutomaticDisposal, "FormIsAutomaticDisposal");
            translator.TranslateLabel(LabelIsRoom, "FormIsRoom");
            translator.TranslateLabel(LabelIsCase, "FormIsCase");
            translator.TranslateLabel(LabelTransferToBelvidorOthers, "FormTransferToBelvidorOthers");

            translator.TranslateLabel(MaterialGroupingLabel, "FormMaterialGrouping");

            translator.TranslateLabel(AvailabilityGroupingLabel, "FormAvailabilityGrouping");
            AvailabilityGroupingCombobox.ToolTip = translator.TranslateCode("AvailabilityGroup");

            translator.TranslateLabel(TradeLabel, "FormTrade");
            translator.TranslateLabel(ReleaseGroupLabel, "FormReleaseGroup");

            // Tooltips of the "new group" and "new availability" buttons are translated by code.
            translator.TranslateToolTipOfButton(ImageNewGroup, "ToolTopButtonNewArticleGroup");
            translator.TranslateToolTipOfButton(ImageNewAvailability, "ToolTopButtonNewAvailabilityGroup");

            //Article for Temporary ArticleSummaries
            translator.TranslateLabel(TemporaryArticleDateLabel, "FormTemporaryArticleDate");
        }

        /// <summary>
        /// Offers the allowed types when that list is non-empty, otherwise all types. The passed
        /// type is selected only when the list offers it, and the list stays editable only with
        /// more than one allowed type. Example: allowed {Rental} selects Rental and disables the
        /// list; a null list shows all types, selects the type and also disables it.
        /// </summary>
        private void RenderArticleTypes()
        {
            ArticleTypeComboBox.ItemsSource = null;

            if (_allowedTypes != null && _allowedTypes.Count > 0)
            {
                ArticleTypeComboBox.ItemsSource = _allowedTypes;
            }
            else
            {
                ArticleTypeComboBox.ItemsSource = ArticleType.GetTypes();
            }

            // If the type is not offered, neither the selection nor the enabled state is changed.
            if (ArticleType != null && ArticleTypeComboBox.Items.Contains(ArticleType))
            {
                ArticleTypeComboBox.SelectedItem = ArticleType;

                if (_allowedTypes != null && _allowedTypes.Count > 1)
                {
                    ArticleTypeComboBox.IsEnabled = true;
                }
                else
                {
                    ArticleTypeComboBox.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Builds the variation list from the type's PossibleVariations, filtered by
        /// _allowedVariations. A passed variation that the list offers is selected, and the list is
        /// enabled only when it has more than one entry; otherwise the first entry is selected and
        /// the enabled state is left as it was.
        /// </summary>
        private void RenderArticleVariations(ArticleType type, ArticleVariation variation = null)
        {
            ArticleVariationComboBox.ItemsSource = null;
            var variations = type.PossibleVariations;
            if (_allowedVariations != null)
            {
                // Example: possible {Regular, Container} with allowed {Container} leaves only
                // Container.
                variations = variations.Where(v => _allowedVariations.Contains(v)).ToList();
            }
            ArticleVariationComboBox.ItemsSource = variations;

            if (variation != null && ArticleVariationComboBox.Items.Contains(variation))
            {
                ArticleVariationComboBox.SelectedItem = variation;
                if (variations != null && variations.Count > 1)
                {
                    ArticleVariationComboBox.IsEnabled = true;
                }
                else
                {
                    ArticleVariationComboBox.IsEnabled = false;
                }
            }
            else
            {
                // Type changes call this without a variation, so the first offered variation
                // becomes the selection; after initialization that selection change runs the
                // variation handler.
                ArticleVariationComboBox.SelectedIndex = 0;
            }
        }
        /// <summary>
        /// Clears the list and refills the hierarchical combo box with article groups valid for the
        /// type, so any earlier selection is gone and callers must select again.
        /// </summary>
        private void RenderArticleGroups(ArticleType type)
        {
            MaterialGroupingCombobox.ItemsSource = null;
            MaterialGroupingCombobox.Items.Clear();

            BaseArticleGroupHierachyController.AugmentHierachicalComboBoxByGroups(MaterialGroupingCombobox, IxriNo.DataWarehouse.Controller.BaseArticleGroupController.GetBaseArticleGroupsForType<BaseArticleGroup>(type, ArticleGroup.AllGroups).ToList());

        }

        /// <summary>
        /// Only the Rental type uses availability groups; for any other type the grid is hidden and
        /// the method returns without touching the items. The optional list is selected again after
        /// the rebuild.
        /// </summary>
        private void RenderAvailabilityGroups(ArticleType type, List<AvailabilityGroup> selectedAvailabilityGroup = null)
        {
            if (type != ArticleType.Rental)
            {
                GridAvailabilityGrouping.Visibility = Visibility.Hidden;
                return;
            }

            GridAvailabilityGrouping.Visibility = Visibility.Visible;
            // The groups are first built into a temporary ComboBox, whose Items then become the
            // ItemsSource of the multi-select box.
            ComboBox interimBox = new ComboBox();

            BaseArticleGroupHierachyController.AugmentHierachicalComboBoxByGroups(interimBox, IxriNo.DataWarehouse.Controller.BaseArticleGroupController.GetBaseArticleGroupsForType<BaseArticleGroup>(type, AvailabilityGroup.AllGroups).ToList(), false, false);

            AvailabilityGroupingCombobox.ItemsSource = null;
            AvailabilityGroupingCombobox.ItemsSource = interimBox.Items;
            if (selectedAvailabilityGroup != null)
            {
                AugmentMultiSelectComboBoxAvailabilityGroups(selectedAvailabilityGroup);
            }
        }

        /// <summary>
        /// Replaces the whole multi-select selection with the given list.
        /// </summary>
        private void AugmentMultiSelectComboBoxAvailabilityGroups(List<AvailabilityGroup> selectedAvailabilityGroup)
        {
            AvailabilityGroupingCombobox.SelectedItems = selectedAvailabilityGroup;
        }

        /// <summary>
        /// The scan-required checkbox, its label and its border are shown only for the Rental type.
        /// </summary>
        private void RenderCheckBoxes(ArticleType type)
        {
            if (type != ArticleType.Rental)
            {
                LabelScanRequired.Visibility = Visibility.Hidden;
                CheckBoxScanRequired.Visibility = Visibility.Hidden;
                BorderScanRequired.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Trades are listed sorted by name; Refresh redraws the list after the source is replaced.
        /// </summary>
        private void RenderTrades()
        {
            TradeComboBox.ItemsSource = null;

            TradeComboBox.ItemsSource = _dataCollection.Trades.OrderBy(t => t.Name).ToList();
            TradeComboBox.Items.Refresh();
        }
        /// <summary>
        /// Release groups are passed sorted by name through the combo box's SetItems.
        /// </summary>
        private void RenderReleaseGroups()
        {
            ReleaseGroupComboBox.ItemsSource = null;

            ReleaseGroupComboBox.SetItems(_dataCollection.GetAllBaseReleaseGroups().OrderBy(r => r.Name).ToList());
            ReleaseGroupComboBox.Items.Refresh();
        }


        /// <summary>
        /// Shows the notification checkbox, pre-checked, only for a brand-new article (summary
        /// null) while the article translation reminder setting is active; in every other case it
        /// is hidden and unchecked. Example: AugmentForm with an unsaved summary hides and unchecks
        /// it, overriding the value AugmentForm had just copied in.
        /// </summary>
        private void HandleCreateNotificationGrid(ArticleSummary summary = null)
        {
            if (summary == null || !summary.IsStored)
            {
                var articleTransalationSettingName = SettingsReminderSettingName.ArticleTranslation;
                var active = _dataCollection.SettingsReminderSettings.FirstOrDefault(s => s.SettingName == articleTransalationSettingName);
                if (active.IsActive && summary == null)
                {
                    CreateNotificationLabel.Visibility = Visibility.Visible;
                    CreateNotificationCheckBox.Visibility = Visibility.Visible;
                    CreateNotificationCheckBox.IsChecked = true;
                    BorderCreateNotification.Visibility = Visibility.Visible;
                }
                else
                {
                    CreateNotificationCheckBox.IsChecked = false;
                    CreateNotificationLabel.Visibility = Visibility.Hidden;
                    CreateNotificationCheckBox.Visibility = Visibility.Hidden;
                    BorderCreateNotification.Visibility = Visibility.Hidden;
                }
            }
            else if (summary.IsStored)
            {
                CreateNotificationLabel.Visibility = Visibility.Hidden;
                CreateNotificationCheckBox.Visibility = Visibility.Hidden;
                BorderCreateNotification.Visibility = Visibility.Hidden;
                CreateNotificationCheckBox.IsChecked = false;
            }
        }


        /// <summary>
        /// Opens the article group dialog; after a save the list is rebuilt, which clears the
        /// selection, so the new group is selected explicitly. Exceptions are logged and not
        /// rethrown.
        /// </summary>
        private void ImageNewGroup_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                var handler = new ArticleGroupingHandler(_owner, _dataCollection);
                handler.ShowDialog();
                if (handler.Saved)
                {
                    RenderArticleGroups(ArticleType);
                    BaseArticleGroupHierachyController.SelectHierachicalComboBoxByGroup(MaterialGroupingCombobox, handler.ArticleGroup);
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        /// <summary>
        /// After a save, the new group is added to the current selection and the list is rebuilt
        /// with that selection, so earlier choices stay selected next to the new group. Nothing
        /// changes when the dialog returns a group that is not an AvailabilityGroup.
        /// </summary>
        private void ImageNewAvailability_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                var handler = new BaseArticleGroupingHandler(_owner, _dataCollection, OwnerType.AvailabilityGroup, AvailabilityGroup.AllGroups);
                handler.ShowDialog();
                if (handler.Saved)
                {
                    var newGroup = handler.BaseArticleGroup as AvailabilityGroup;
                    if (newGroup != null)
                    {
                        var list = GetSelectedAvailabilityGroups();
                        list.Add(newGroup);
                        RenderAvailabilityGroups(ArticleType, list);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        /// <summary>
        /// Forwards a group change to CommandArticleGroupChanged when it can execute.
        /// </summary>
        private void MaterialGroupingCombobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (CommandArticleGroupChanged != null && CommandArticleGroupChanged.CanExecute(null, null))
            {
                CommandArticleGroupChanged.Execute(null, null);
            }
        }

        /// <summary>
        /// After initialization, stores the new type and rebuilds the variation, article group and
        /// availability lists for it. The variation rebuild selects the first entry, which can run
        /// the variation handler and with it the visibility rules. The availability selection is
        /// not passed on, so it is cleared.
        /// </summary>
        private void ArticleTypeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    var selectedArticleType = ArticleTypeComboBox.SelectedItem as ArticleType;
                    if (selectedArticleType != null)
                    {
                        ArticleType = selectedArticleType;
                        RenderArticleVariations(selectedArticleType);
                        RenderArticleGroups(selectedArticleType);
                        RenderAvailabilityGroups(selectedArticleType);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex, null);
            }
        }

        /// <summary>
        /// After initialization, a non-Regular variation unchecks both component flags, since
        /// EnableRestrictionChecks hides those checkboxes for such variations. The variation is
        /// then stored, the rules are rerun and listeners are notified.
        /// </summary>
        private void ArticleVariationComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    var selectedVariation = ArticleVariationComboBox.SelectedItem as ArticleVariation;
                    if (selectedVariation != null)
                    {
                        if (selectedVariation != ArticleVariation.Regular)
                        {
                            CheckBoxIsComponent.IsChecked = false;
                            CheckBoxHasComponents.IsChecked = false;
                        }
                        ArticleVariation = selectedVariation;
                        EnableRestrictionChecks();
                        OnArticleVariationChanged?.Invoke(this, ArticleVariationComboBox.SelectedItem as ArticleVariation);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex, null);
            }
        }

        /// <summary>
        /// Opens the trade dialog and, after a save, reloads the trade list; no new selection is
        /// made.
        /// </summary>
        private void CommandNewTrade_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                var handler = new TradeHandler(_dataCollection);
                handler.Owner = _owner;
                handler.ShowDialog();

                if (handler.Saved)
                {
                    RenderTrades();
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        /// <summary>
        /// Same flow for release groups: after a save the list is reloaded from the data
        /// collection.
        /// </summary>
        private void CommandNewReleaseGroup_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                var handler = new ReleaseGroupHandler(_dataCollection);
                handler.Owner = _owner;
                handler.ShowDialog();

                if (handler.Saved)
                {
                    RenderReleaseGroups();
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }


        private void CommandEditProcess_Executed(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// IsComponent and HasComponents exclude each other: checking this box unchecks and
        /// disables HasComponents, and unchecking it enables HasComponents again.
        /// </summary>
        private void CheckBoxIsComponent_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (CheckBoxIsComponent.IsChecked.GetValueOrDefault())
                {
                    CheckBoxHasComponents.IsChecked = false;
                    CheckBoxHasComponents.IsEnabled = false;
                }
                else
                {
                    CheckBoxHasComponents.IsEnabled = true;
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }
        /// <summary>
        /// Mirror of the IsComponent handler, plus a notice that the change needs a save.
        /// </summary>
        private void CheckBoxHasComponents_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (CheckBoxHasComponents.IsChecked.GetValueOrDefault())
                {
                    CheckBoxIsComponent.IsChecked = false;
                    CheckBoxIsComponent.IsEnabled = false;
                }
                else
                {
                    CheckBoxIsComponent.IsEnabled = true;
                }

                // The notice is skipped during Initialize and while the owner window is not
                // active.
                if (_isInitialized && _owner.IsActive)
                {
                    var info = _dataCollection.GetTranslation("InfoChangeNeedsSave");
                    var title = _dataCollection.GetTranslation("Info");
                    PopupControls.OkDialogue(_owner, _dataCollection.Configuration, info, title);
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        /// <summary>
        /// Copies a summary into the controls; Initialize must have run. _summary is set first so
        /// that EnableReadOnlyForm locks the variation list of a stored summary.
        /// </summary>
        public void AugmentForm(IxriNo.DataWarehouse.Models.Storable.ArticleSummary summary)
        {
            _summary = summary;

            // The type is selected before the variation because a type change rebuilds the
            // variation list, which would drop a variation selected earlier.
            if (summary.ArticleType != null && ArticleTypeComboBox.Items.Contains(summary.ArticleType))
            {
                ArticleTypeComboBox.SelectedItem = summary.ArticleType;
            }

            if (summary.ArticleVariation != null && ArticleVariationComboBox.Items.Contains(summary.ArticleVariation))
            {
                ArticleVariationComboBox.SelectedItem = summary.ArticleVariation;
            }

            // SortingNumber is nullable; null leaves the spinner at its current value.
            if (null != summary.SortingNumber)
            {
                SortingNumberNumericUpDown.Value = (int)summary.SortingNumber;
            }

            // Reapplies the current read-only state now that _summary decides the variation lock.
            EnableReadOnlyForm(IsReadOnly);

            NameTextBox.SetRtfText(summary.FormattedNameTranslated);
            TextBoxShortname.Text = summary.ShortnameTranslated;
            TextBoxManufacturer.Text = summary.Manufacturer;
            TextBoxManufacturerName.Text = summary.ManufacturerName;
            CheckBoxIsNotVisible.IsChecked = summary.IsNotVisible;
            CheckBoxIsChecked.IsChecked = summary.IsChecked;
            CreateNotificationCheckBox.IsChecked = summary.CreateNotification;
            CheckBoxScanRequired.IsChecked = summary.IsScanRequired;
            CheckBoxIsAccessories.IsChecked = summary.IsAccessories;
            CheckBoxIsRestrictedDisposable.IsChecked = summary.IsRestrictedDisposable;
            CheckBoxIsAutomaticDisposal.IsChecked = summary.IsAutomaticDisposal;
            CheckBoxIsRoom.IsChecked = summary.IsRoom;
            CheckBoxIsCase.IsChecked = summary.IsCase;
            CheckBoxTransferToBelvidorOthers.IsChecked = summary.TransferToBelvidorOthers;
            CheckBoxHasWorkingdays.IsChecked = summary.HasWorkingdays;
            // Setting these two checkboxes fires their CheckedChanged handlers, which disable the
            // other box when one is checked.
            CheckBoxIsComponent.IsChecked = summary.IsComponent;
            CheckBoxHasComponents.IsChecked = summary.HasComponents;
            CheckBoxIsExternal.IsChecked = summary.IsExternal;

            if (summary.Trade != null)
            {
                TradeComboBox.SelectedItem = summary.Trade;
            }
            if (summary.ReleaseGroup != null)
            {
                ReleaseGroupComboBox.SelectedItem = summary.ReleaseGroup;
            }
            // Selects the summary's article group in the hierarchy and replaces the availability
            // selection with the summary's groups.
            IxriNo.DataWarehouse.Controller.BaseArticleGroupHierachyController.SelectHierachicalComboBoxByGroup(MaterialGroupingCombobox, summary.ArticleGroup);
            AugmentMultiSelectComboBoxAvailabilityGroups(summary.AvailabilityGroups);

            // Re-evaluates the notification checkbox for this summary, then loads the summary's
            // translations into the translation control.
            HandleCreateNotificationGrid(summary);
            ArticleNameTranslationUserControl.Initialize(summary.Translations);
        }

        /// <summary>
        /// Appends one translated error line per failed check to builder and returns false if any
        /// check fails. It checks that the name is not empty, that the name is unused among
        /// summaries with the selected type and the same management type (compared
        /// case-insensitively), and that an article group is selected when required.
        /// </summary>
        public bool IsValid(StringBuilder builder, bool isSummary = false)
        {
            var isValid = true;

            bool nameIsUsed = false;
            var plainName = NameTextBox.GetPlainText();
            // The clash test uses the type selected in the combo box, while the SERVICE exception
            // below reads the ArticleType property.
            if (_dataCollection.ArticleSummaries.Any(s => string.Compare(s.Name, plainName, true) == 0 && ArticleTypeComboBox.SelectedItem == s.ArticleType && s.ManagementType == ManagementType))
            {
                nameIsUsed = true;
            }

            if (string.IsNullOrEmpty(NameTextBox.GetPlainText()))
            {
                isValid = false;
                builder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
            }

            // For a new article any clash fails, except when the type's Value is "SERVICE".
            if (_summary == null && nameIsUsed && ArticleType.Value != "SERVICE")
            {
                isValid = false;
                builder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageNameExists"));
            }
            // For an existing article a clash counts only when the name differs from its stored
            // name, since the summary would otherwise match itself. Example: stored "Drill" with
            // typed "drill" compares equal, so no error.
            if (_summary != null && string.Compare(NameTextBox.GetPlainText(), _summary.Name, true) != 0 && nameIsUsed)
            {
                isValid = false;
                builder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageNameExists"));
            }

            // builder and isValid are passed by ref so the controller can append its message and
            // clear the flag.
            IxriNo.DataWarehouse.Controller.RequiredFieldValidationController.ValidateRequiredField(BaseArticleGroupHierachyController.GetSelectedGroup(MaterialGroupingCombobox, BaseArticleGroupController.GetBaseArticleGroupsForType(ArticleType, _dataCollection.ArticleGroups)), OwnerType.ArticleSummary, "ArticleGroup", ref builder, ref isValid);

            return isValid;
        }
        /// <summary>
        /// Takes the name as plain text and rich text from the name box and delegates.
        /// </summary>
        public void Save(IxriNo.DataWarehouse.Models.Storable.ArticleSummary summary, bool saveVariation = true)
        {
            Save(summary, saveVariation, NameTextBox.GetPlainText(), NameTextBox.GetRtfText());
        }
        /// <summary>
        /// Writes the control values into the summary without validating them; callers run IsValid
        /// first when they need the checks. The type comes from the ArticleType property, and the
        /// variation is written only when saveVariation is true.
        /// </summary>
        public void Save(IxriNo.DataWarehouse.Models.Storable.ArticleSummary summary, bool saveVariation, string name, string formattedName)
        {
            summary.ArticleType = ArticleType;
            if (saveVariation)
            {
                summary.ArticleVariation = ArticleVariationComboBox.SelectedItem as ArticleVariation;
                if (summary.ArticleVariation == ArticleVariation.Container)
                {
                    summary.HasComponents = false;
                    summary.IsComponent = false;
                }
            }

            // A spinner value of 0 means no sorting number. Example: 0 stores null, 5 stores 5.
            if (SortingNumberNumericUpDown.Value == 0)
            {
                summary.SortingNumber = null;
            }
            else
            {
                summary.SortingNumber = SortingNumberNumericUpDown.Value;
            }
            // Direct casts from bool? need IsChecked to be non-null, while GetValueOrDefault maps
            // null to false.
            summary.IsAccessories = (bool)CheckBoxIsAccessories.IsChecked;
            summary.IsRestrictedDisposable = CheckBoxIsRestrictedDisposable.IsChecked.GetValueOrDefault();
            summary.IsAutomaticDisposal = CheckBoxIsAutomaticDisposal.IsChecked.GetValueOrDefault();
            summary.IsRoom = CheckBoxIsRoom.IsChecked.GetValueOrDefault();
            summary.IsCase = CheckBoxIsCase.IsChecked.GetValueOrDefault();
            summary.TransferToBelvidorOthers = CheckBoxTransferToBelvidorOthers.IsChecked.GetValueOrDefault();
            summary.HasWorkingdays = CheckBoxHasWorkingdays.IsChecked.GetValueOrDefault();
            summary.IsComponent = CheckBoxIsComponent.IsChecked.GetValueOrDefault();
            summary.HasComponents = CheckBoxHasComponents.IsChecked.GetValueOrDefault();

            summary.NameTranslated = name;
            summary.FormattedNameTranslated = formattedName;
            summary.ShortnameTranslated = TextBoxShortname.Text;
            summary.Manufacturer = TextBoxManufacturer.Text;
            summary.ManufacturerName = TextBoxManufacturerName.Text;
            summary.IsNotVisible = (bool)CheckBoxIsNotVisible.IsChecked;
            summary.IsChecked = Convert.ToBoolean(CheckBoxIsChecked.IsChecked);
            summary.CreateNotification = (bool)CreateNotificationCheckBox.IsChecked;
            summary.IsScanRequired = (bool)CheckBoxScanRequired.IsChecked;

            summary.Trade = TradeComboBox.SelectedItem as Trade;
            summary.ReleaseGroup = ReleaseGroupComboBox.SelectedItem as ReleaseGroup;

            summary.IsExternal = (bool)CheckBoxIsExternal.IsChecked;

            // Resolves the selected group against the data collection's article groups filtered
            // for the current type.
            var group = IxriNo.DataWarehouse.Controller.BaseArticleGroupHierachyController.GetSelectedGroup(MaterialGroupingCombobox, BaseArticleGroupController.GetBaseArticleGroupsForType(ArticleType, _dataCollection.ArticleGroups));
            summary.ArticleGroup = group;


            // Availability groups come from the multi-select box; the translation control is then
            // reloaded from the summary's translations.
            SaveAvailabilityGroups(summary);
            ArticleNameTranslationUserControl.Initialize(summary.Translations);
        }

        private void SaveAvailabilityGroups(IxriNo.DataWarehouse.Models.Storable.ArticleSummary article)
        {
            var list = GetSelectedAvailabilityGroups();
            article.AvailabilityGroups = list;
        }

        /// <summary>
        /// Collects selected items that are AvailabilityGroup objects, plus the DataContext of
        /// selected ComboBoxItem entries that hold one, into a fresh list. With no selection it
        /// returns a new empty list, so callers can add to the result safely.
        /// </summary>
        private List<AvailabilityGroup> GetSelectedAvailabilityGroups()
        {
            var list = AvailabilityGroupingCombobox.SelectedItems?.OfType<AvailabilityGroup>().ToList();
            if (list == null)
            {
                list = new List<AvailabilityGroup>();
            }
            else
            {
                list.AddRange(AvailabilityGroupingCombobox.SelectedItems?.OfType<ComboBoxItem>()?.Select(cbi => cbi.DataContext as AvailabilityGroup)?.Where(dc => dc != null)?.ToList());
            }

            return list;
        }
        #endregion
    }
}
