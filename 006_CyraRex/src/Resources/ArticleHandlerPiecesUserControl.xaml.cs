/*
 * Drives a WPF control that edits which articles a container article holds, either at summary
 * level (quantities and per-row flags) or, for one concrete instance, which article instances are
 * assigned to it. Initialize must run first: it stores the owner, data collection, container type
 * and mode, wires the commands and fills the filter combo boxes. AugmentForm then sets the current
 * summary or instance, rebuilds the grid columns and resets the filters, which triggers
 * RefreshDataGrid. RefreshDataGrid builds a cached list of one ContainerChildrenViewModel per
 * article summary and shows the subset that passes the filters. The cached rows are what the
 * selection handlers, the price and rental queries, history creation and Save all read and write.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.ViewModels;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using CyraRex.ContextMenu;
using CyraRex.Handler;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Controls;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaktionslogik für ArticleHandlerPiecesUserControl.xaml
    /// </summary>
    public partial class ArticleHandlerPiecesUserControl : UserControl, IComponentConnector
    {
        /// <summary>
        /// Window passed as owner to the article editor and to error dialogs; set only by
        /// Initialize.
        /// </summary>
        Window _owner;
        /// <summary>
        /// Data source for all summaries, translations and configuration; InitializeDataGridColumns
        /// falls back to DataCollection.CurrentInstance when it is still null.
        /// </summary>
        DataCollection _dataCollection;

        /// <summary>
        /// Container article type; it decides which child types the type filter offers and
        /// restricts the filter to children allowed for that type.
        /// </summary>
        ArticleType _type;

        /// <summary>
        /// Set at the end of the first Initialize call so that command bindings and the context
        /// menu are created only once.
        /// </summary>
        bool _isInitialized;
        /// <summary>
        /// True only while ResetFilterGuiLocked clears the filter controls; during that time
        /// FilterArticleSummaries returns an empty list instead of running the filter.
        /// </summary>
        bool _lockFilter;

        /// <summary>
        /// Filter engine recreated on every Initialize; FilterArticleSummaries resets it with all
        /// summaries before applying each criterion.
        /// </summary>
        ArticleSummaryFilter _articleSummaryFilter;

        /// <summary>
        /// Commands exposed to the context menu builder by key; only "GetRootData" is added here.
        /// </summary>
        Dictionary<string, System.Windows.Input.RoutedCommand> _commandCollection;
        System.Windows.Input.RoutedCommand CommandEditArticleSummary = new System.Windows.Input.RoutedCommand();
        System.Windows.Input.RoutedCommand CommandEditArticle = new System.Windows.Input.RoutedCommand();
        System.Windows.Input.RoutedCommand CommandGetRootDataForSelected = new System.Windows.Input.RoutedCommand();

        /// <summary>
        /// Cache of one row per article summary in the data collection. RefreshDataGrid creates it
        /// on its first run with a current summary and reuses it afterwards, so checkbox states and
        /// edits survive filter changes. Save passes this same list on.
        /// </summary>
        List<ContainerChildrenViewModel> _summaryChildsViewModels;

        /// <summary>
        /// Container instance being edited; set only by the ArticleInstance overload of
        /// AugmentForm. When it is null, no instance selection helpers are built.
        /// </summary>
        ArticleInstance _currentArticle;
        /// <summary>
        /// Container summary whose children are edited; RefreshDataGrid does nothing while it is
        /// null.
        /// </summary>
        ArticleSummary _currentSummary;

        /// <summary>
        /// True when editing the summary's child definition; false when assigning concrete
        /// instances to _currentArticle. It changes column editability, sorting, filter defaults
        /// and the quantity rules.
        /// </summary>
        bool _summaryMode;

        public ArticleHandlerPiecesUserControl()
        {
            InitializeComponent();
            // The dictionary must exist before HandleCommandBindings adds the "GetRootData" entry
            // during Initialize.
            _commandCollection = new Dictionary<string, System.Windows.Input.RoutedCommand>();
        }

        /// <summary>
        /// Must be called before AugmentForm, because the filter, the type list and the command
        /// bindings are created here. Calling it again replaces the filter and the combo box
        /// sources but keeps the existing bindings.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection, ArticleType type, bool summaryMode)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            _type = type;
            _summaryMode = summaryMode;

            TranslateControls(dataCollection);
            // The guard is needed because _commandCollection.Add throws on the duplicate
            // "GetRootData" key and the bindings would be registered twice.
            if (!_isInitialized)
            {
                HandleCommandBindings();
            }

            // The type filter offers only the child types allowed for this container type;
            // ResetFilterAndFilter later swaps in the component types when the summary has
            // components.
            List<ArticleType> PossibleTypes = ArticleType.GetPossibleContainerChildrenTypes(_type);

            _articleSummaryFilter = new ArticleSummaryFilter(_dataCollection);
            ComboBoxFilterArticleType.ItemsSource = PossibleTypes;
            ComboBoxFilterArticleVariation.ItemsSource = new List<ArticleVariation>() { ArticleVariation.Regular, ArticleVariation.Container };

            // In instance mode the "only selected pieces" filter is fixed on, so only rows with a
            // quantity or marked optional can receive instances.
            if (!summaryMode)
            {
                this.CheckBoxFilterShowOnlySelectedPieces.IsEnabled = false;
                this.CheckBoxFilterShowOnlySelectedPieces.IsChecked = true;
            }

            _isInitialized = true;
        }

        /// <summary>
        /// Read by BuildArticleInstanceSelectionHelper and CommandEditArticle_Executed; while true,
        /// newly built instance helpers are not selectable.
        /// </summary>
        public bool IsReadOnly { get;private set; }

        /// <summary>
        /// Switches the grids, edit buttons and filter controls together. Helpers that already
        /// exist keep their IsSelectable value; only helpers built or recomputed later see the new
        /// state.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly)
        {
            this.IsReadOnly = isReadOnly;
            this.DataGridArticles.IsEnabled = !isReadOnly;
            this.ButtonEditArticleInstance.IsEnabled = !isReadOnly;
            this.DataGridArticleSummaries.IsEnabled = !isReadOnly;
            this.ButtonEditArticleSummary.IsEnabled = !isReadOnly;
            this.TextBoxFilterSearchMaterial.IsReadOnly = isReadOnly;
            this.ComboBoxFilterArticleGroup.IsEnabled = !isReadOnly;
            this.ComboBoxFilterArticleType.IsEnabled = !isReadOnly;
            this.ComboBoxFilterArticleVariation.IsEnabled = !isReadOnly;
            this.ResetButton.IsEnabled = !isReadOnly;
        }

        /// <summary>
        /// Translate all labels
        /// </summary>
        /// <param name="dataCollection">The current data collection</param>
        private void TranslateControls(DataCollection dataCollection)
        {
            // Each control receives the text for its translation key; the two edit buttons share
            // the same caption and tooltip keys.
            ControlTranslator controlTranslator = ControlTranslator.Instance(dataCollection);
            controlTranslator.TranslateLabel(this.LabelFilterArticleType, "FormType", null);
            controlTranslator.TranslateLabel(this.LabelFilterArticleGroup, "FormArticleGroup", null);
            controlTranslator.TranslateLabel(this.LabelFilterArticleVariation, "FormArticleVariation", null);
            controlTranslator.TranslateCheckbox(this.CheckBoxFilterShowOnlySelectedPieces, "CheckboxShowOnlySelectedPieces");
            controlTranslator.TranslateButton(this.ButtonEditArticleInstance, "ButtonEdit", "ToolTipButtonEditArticle");
            controlTranslator.TranslateButton(this.ButtonEditArticleSummary, "ButtonEdit", "ToolTipButtonEditArticle");
        }

        /// <summary>
        /// Initializes all command bindings
        /// </summary>
        private void HandleCommandBindings()
        {
            // Each command is bound to this control with its CanExecute handler, so the buttons
            // enable themselves from the current grid selection.
            CommandBinding CmdBinding_EditArticleSummary = new CommandBinding(CommandEditArticleSummary, CommandEditArticleSummary_Executed, CommandEditArticleSummary_CanExecute);
            this.CommandBindings.Add(CmdBinding_EditArticleSummary);
            this.ButtonEditArticleSummary.Command = CommandEditArticleSummary;

            CommandBinding CmdBinding_EditArticle = new CommandBinding(CommandEditArticle, CommandEditArticle_Executed, CommandEditArticle_CanExecute);
            this.CommandBindings.Add(CmdBinding_EditArticle);
            this.ButtonEditArticleInstance.Command = CommandEditArticle;

            // GetRootData has no button; it is reached only through the summary grid's context
            // menu, which looks it up in _commandCollection.
            CommandBinding CmdBinding_CommandGetRootDataForSelected = new CommandBinding(CommandGetRootDataForSelected, CommandGetRootDataForSelected_Executed, CanGetRootDataForSelected);
            this.CommandBindings.Add(CmdBinding_CommandGetRootDataForSelected);
            _commandCollection.Add("GetRootData", this.CommandGetRootDataForSelected);

            // The context menu is built once, after the dictionary holds the command it needs.
            CyraRex.ContextMenu.ArticleHandlerPiecesContextMenu contextMenuControler = new CyraRex.ContextMenu.ArticleHandlerPiecesContextMenu(_dataCollection, _commandCollection, null);
            this.DataGridArticleSummaries.ContextMenu = contextMenuControler.GetContextMenuContainerRootData(this);
        }

        private void CommandEditArticle_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Editing an instance requires exactly one selected row in the instance grid; zero or
            // several rows disable it.
            e.CanExecute = this.DataGridArticles.SelectedItems != null && this.DataGridArticles.SelectedItems.Count == 1;
        }

        private void CommandEditArticleSummary_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Same single-row rule for the summary grid; it also gates the double-click handler.
            e.CanExecute = this.DataGridArticleSummaries.SelectedItems != null && this.DataGridArticleSummaries.SelectedItems.Count == 1;
        }

        private void CanGetRootDataForSelected(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            // Unlike the edit commands, copying root data works on any number of selected rows,
            // one or more.
            e.CanExecute = this.DataGridArticleSummaries.SelectedItems.Count >= 1;
        }

        #region Datagrid Columns initialization

        /// <summary>
        /// Creates and initializes the DataGrids' columns.
        /// </summary>
        private void InitializeDataGridColumns(bool isOffsetContainer, bool hasComponents)
        {
            // This method is public through UpdateSummaryTempDefaults, so it can run before
            // Initialize has stored a data collection.
            if (_dataCollection == null)
            {
                _dataCollection = DataCollection.CurrentInstance;
            }

            // Wipe the DataGrid's columns
            DataGridArticles.Columns.Clear();
            // The configured columns are rendered first; the fixed columns below are then inserted
            // at positions 0, 1, 2… in front of them, so the configured columns end up after the
            // fixed block.
            IxriNo.Visuals.Controller.DataGridControls.RenderDataGridColumns(DataGridArticles, _dataCollection.Configuration.SelectableArticleColumns);

            // Wipe the DataGrid's columns
            DataGridArticleSummaries.Columns.Clear();
            IxriNo.Visuals.Controller.DataGridControls.RenderDataGridColumns(DataGridArticleSummaries, _dataCollection.Configuration.ContainerChildViewModelColumns);

            // Counter to handle the column's index while creating
            int i = 0;

            // The fixed columns are added in this order. With no components, no offset and no case
            // configurator the indexes are: Amount 0, own dimensions 1, own weights 2, charged 3
            // through multiply price 11, add child without parent 12, single price 13, purchase
            // price 14, rental scale 15, info 16, display order 17.
            DataGridTemplateColumn TagAmount = IxriNo.Visuals.Controller.DataGridFactory.CreateNumericTextBoxColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("GridAmount"), null, "Quantity", null, "Hashcode", UpdateSourceTrigger.Default, _summaryMode, null, 0, decimal.MaxValue, null, "QuantityDecimals");
            DataGridArticleSummaries.Columns.Insert(i, TagAmount);
            TagAmount.DisplayIndex = i;
            i++;

            // Checkbox columns take !_summaryMode where the numeric columns take _summaryMode; the
            // Uid given here (for example "CheckBoxHideOnPacklist") is what the row handlers
            // search for.
            DataGridTemplateColumn TagOwnDimensions = IxriNo.Visuals.Controller.DataGridFactory.CreateCheckBoxColumn("UseOwnDimensions", null, null, !_summaryMode, "CheckBoxUseOwnDimensions", _dataCollection.Configuration.TranslationCollection.GetTranslation("GridUseOwnDimensions"));
            TagOwnDimensions.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridUseOwnDimensionsShort");
            DataGridArticleSummaries.Columns.Insert(i, TagOwnDimensions);
            TagOwnDimensions.DisplayIndex = i;
            i++;

            DataGridTemplateColumn TagOwnWeights = IxriNo.Visuals.Controller.DataGridFactory.CreateCheckBoxColumn("UseOwnWeights", null, null, !_summaryMode, "CheckBoxUseOwnWeights", _dataCollection.Configuration.TranslationCollection.GetTranslation("GridUseOwnWeights"));
            TagOwnWeights.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridUseOwnWeightsShort");
            DataGridArticleSummaries.Columns.Insert(i, TagOwnWeights);
            TagOwnWeights.DisplayIndex = i;
            i++;

            // A summary with components gets only amount, own dimensions, own weights and display
            // order; in that case display order lands at index 3.
            if (!hasComponents)
            {
                DataGridTemplateColumn TagCharged = IxriNo.Visuals.Controller.DataGridFactory.CreateCheckBoxColumn("IsCharged", null, null, !_summaryMode, "CheckBoxIsCharged", _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipContainerPicesOptionIsCharged"));
                TagCharged.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridIsChargedShort");
                DataGridArticleSummaries.Columns.Insert(i, TagCharged);
                TagCharged.DisplayIndex = i;
                i++;

                DataGridTemplateColumn TagHidePrices = IxriNo.Visuals.Controller.DataGridFactory.CreateCheckBoxColumn("HidePrices", null, null, !_summaryMode, "CheckBoxHidePrices", _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipContainerPicesOptionHidePrices"));
                TagHidePrices.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridHidePricesShort");
                DataGridArticleSummaries.Columns.Insert(i, TagHidePrices);
                TagHidePrices.DisplayIndex = i;
                i++;

                DataGridTemplateColumn TagHideOnPacklist = IxriNo.Visuals.Controller.DataGridFactory.CreateCheckBoxColumn("HideOnPacklist", null, null, !_summaryMode, "CheckBoxHideOnPacklist", _dataCollection.Configuration.TranslationCollection.GetTranslation("GridHideOnPacklist"));
                TagHideOnPacklist.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridHideOnPacklistShort");
                DataGridArticleSummaries.Columns.Insert(i, TagHideOnPacklist);
                TagHideOnPacklist.DisplayIndex = i;
                i++;

                DataGridTemplateColumn TagIgnoreForDispo = IxriNo.Visuals.Controller.DataGridFactory.CreateCheckBoxColumn("IgnoreForDispo", null, null, !_summaryMode, "CheckBoxIgnoreForDispo", _dataCollection.Configuration.TranslationCollection.GetTranslation("GridIgnoreForDispo"));
                TagIgnoreForDispo.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridIgnoreForDispoShort");
                DataGridArticleSummaries.Columns.Insert(i, TagIgnoreForDispo);
                TagIgnoreForDispo.DisplayIndex = i;
                i++;

                // Only this column and the multiply-price column attach checked handlers; they
                // change sibling checkboxes in the same row.
                DataGridTemplateColumn TagIgnoreForDelivery = IxriNo.Visuals.Controller.DataGridFactory.CreateCheckBoxColumn("IgnoreForDelivery", IsIgnoreForDeliveryColumn_Checked, IsIgnoreForDeliveryColumn_Unchecked, !_summaryMode, "CheckBoxIgnoreForDelivery", _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipContainerPicesOptionIgnoreForDelivery"));
                TagIgnoreForDelivery.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridTempIgnoreForDeliveryShort");
                DataGridArticleSummaries.Columns.Insert(i, TagIgnoreForDelivery);
                TagIgnoreForDelivery.DisplayIndex = i;
                i++;

                DataGridTemplateColumn TagIsOptional = IxriNo.Visuals.Controller.DataGridFactory.CreateCheckBoxColumn(_summaryMode, "", "IsOptional", "CheckBoxIsOptional", _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipContainerPicesOptionIsOptionalPosition"));
                TagIsOptional.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridIsOptionalPositionShort");
                DataGridArticleSummaries.Columns.Insert(i, TagIsOptional);
                TagIsOptional.DisplayIndex = i;
                i++;

                DataGridTemplateColumn TagScanRequired = IxriNo.Visuals.Controller.DataGridFactory.CreateCheckBoxColumn("ScanRequired", null, null, !_summaryMode, "CheckBoxScanRequired", _dataCollection.Configuration.TranslationCollection.GetTranslation("GridScanRequired"));
                TagScanRequired.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridScanRequiredShort");
                DataGridArticleSummaries.Columns.Insert(i, TagScanRequired);
                TagScanRequired.DisplayIndex = i;
                i++;

                DataGridTemplateColumn TagAddPrice = IxriNo.Visuals.Controller.DataGridFactory.CreateCheckBoxColumn("AddPriceToBasePosition", null, null, !_summaryMode, "CheckBoxAddPrice", _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipContainerPicesOptionAddPrice"));
                TagAddPrice.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridAddPriceShort");
                DataGridArticleSummaries.Columns.Insert(i, TagAddPrice);
                TagAddPrice.DisplayIndex = i;
                i++;

                DataGridTemplateColumn TagMultiplyPrice = IxriNo.Visuals.Controller.DataGridFactory.CreateCheckBoxColumn("MultiplyPriceByBasePositionAmount", MultiplyPriceColumn_Checked, null, !_summaryMode, "CheckBoxMultiplyPrice", _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipContainerPicesOptionMultiplyPrice"));
                TagMultiplyPrice.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridMultiplyPriceShort");
                DataGridArticleSummaries.Columns.Insert(i, TagMultiplyPrice);
                TagMultiplyPrice.DisplayIndex = i;
                i++;

                // For an offset container the UseOffset column takes index 12 and shifts every
                // later fixed column one place to the right.
                if (isOffsetContainer)
                {
                    DataGridTemplateColumn TagUseOffset = DataGridFactory.CreateCheckBoxColumn("UseOffset", null, null, !_summaryMode, "CheckBoxUseOffset", _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTippUseOffset"));
                    TagUseOffset.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridUseOffset");
                    DataGridArticleSummaries.Columns.Insert(i, TagUseOffset);
                    TagUseOffset.DisplayIndex = i;
                    i++;
                }

                DataGridTemplateColumn TagAddChildWithoutParent = IxriNo.Visuals.Controller.DataGridFactory.CreateCheckBoxColumn("AddChildWithoutParent", null, null, !_summaryMode, "CheckBoxAddChildWithoutParent", _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipAddChildWithoutParentShort"));
                TagAddChildWithoutParent.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridAddChildWithoutParentShort");
                DataGridArticleSummaries.Columns.Insert(i, TagAddChildWithoutParent);
                TagAddChildWithoutParent.DisplayIndex = i;
                i++;

                // The price columns allow any decimal value, negative included, and use the
                // configured default number of decimals, whereas the amount column starts at zero.
                DataGridTemplateColumn TagSinglePriceOverwritten = IxriNo.Visuals.Controller.DataGridFactory.CreateNumericTextBoxColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("GridSinglePrice"), _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipSinglePriceOverwritten"), "SinglePriceOverwritten", null, "SummaryHashcode", UpdateSourceTrigger.Default, _summaryMode, null, decimal.MinValue, decimal.MaxValue, _dataCollection.IxriNoSettings.DefaultDecimals);
                DataGridArticleSummaries.Columns.Insert(i, TagSinglePriceOverwritten);
                TagSinglePriceOverwritten.DisplayIndex = i;
                i++;

                DataGridTemplateColumn TagPurchasePriceOverwritten = IxriNo.Visuals.Controller.DataGridFactory.CreateNumericTextBoxColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("GridPurchasePrice"), _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipPurchasePriceOverwritten"), "PurchasePriceOverwritten", null, "SummaryHashcode", UpdateSourceTrigger.Default, _summaryMode, null, decimal.MinValue, decimal.MaxValue, _dataCollection.IxriNoSettings.DefaultDecimals);
                DataGridArticleSummaries.Columns.Insert(i, TagPurchasePriceOverwritten);
                TagPurchasePriceOverwritten.DisplayIndex = i;
                i++;

                // Rental scale is a combo box column whose items come from each row's
                // RentalScaleItemsSource; selection changes are written back by
                // ComboBoxRentalScale_Changed.
                DataGridTemplateColumn RentalScale = IxriNo.Visuals.Controller.DataGridFactory.CreateSelectionChangedComboBoxColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("GridRentalScale"), "SummaryHashcode", ComboBoxRentalScale_Changed, "RentalScaleItemsSource", "RentalScale");
                DataGridArticleSummaries.Columns.Insert(i, RentalScale);
                RentalScale.DisplayIndex = i;
                i++;

                // The info text is committed in TextBoxInfo_LostFocus rather than through binding.
                DataGridTemplateColumn TagInfo = IxriNo.Visuals.Controller.DataGridFactory.CreateTextBoxColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("Info"), "Info", TextBoxInfo_LostFocus, uidBinding: "SummaryHashcode", tooltip: _dataCollection.Configuration.TranslationCollection.GetTranslation("Info"), isEnabled: !_summaryMode);
                DataGridArticleSummaries.Columns.Insert(i, TagInfo);
                TagInfo.DisplayIndex = i;
                i++;

                // The amount formula and setup time columns appear only when the case configurator
                // setting is on, after the info column.
                if (_dataCollection.IxriNoSettings.CaseConfigurator)
                {
                    DataGridTemplateColumn TagAmountFormula = DataGridFactory.CreateTextBoxColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("AmountFormulaShort"), "AmountFormula", TextBoxAmountFormula_LostFocus, uidBinding: "SummaryHashcode", tooltip: _dataCollection.Configuration.TranslationCollection.GetTranslation("AmountFormulaToolTip"), isEnabled: !_summaryMode);
                    DataGridArticleSummaries.Columns.Insert(i, TagAmountFormula);
                    TagAmountFormula.DisplayIndex = i;
                    i++;

                    DataGridTemplateColumn TagSetUpTime1 = IxriNo.Visuals.Controller.DataGridFactory.CreateNumericTextBoxColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("SetUpTime1Short"), _dataCollection.Configuration.TranslationCollection.GetTranslation("SetUpTime1ToolTip"), "SetupTime1", null, "SummaryHashcode", UpdateSourceTrigger.Default, _summaryMode, null, decimal.MinValue, decimal.MaxValue, 2);
                    DataGridArticleSummaries.Columns.Insert(i, TagSetUpTime1);
                    TagSetUpTime1.DisplayIndex = i;
                    i++;

                    DataGridTemplateColumn TagSetUpTime2 = IxriNo.Visuals.Controller.DataGridFactory.CreateNumericTextBoxColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("SetUpTime2Short"), _dataCollection.Configuration.TranslationCollection.GetTranslation("SetUpTime2ToolTip"), "SetupTime2", null, "SummaryHashcode", UpdateSourceTrigger.Default, _summaryMode, null, decimal.MinValue, decimal.MaxValue, 2);
                    DataGridArticleSummaries.Columns.Insert(i, TagSetUpTime2);
                    TagSetUpTime2.DisplayIndex = i;
                    i++;

                    DataGridTemplateColumn TagUnitPricePerSetUpTime = IxriNo.Visuals.Controller.DataGridFactory.CreateNumericTextBoxColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("UnitPricePerSetUpTimeShort"), _dataCollection.Configuration.TranslationCollection.GetTranslation("UnitPricePerSetUpTimeToolTip"), "SetupTimePrice", null, "SummaryHashcode", UpdateSourceTrigger.Default, _summaryMode, null, decimal.MinValue, decimal.MaxValue, 2);
                    DataGridArticleSummaries.Columns.Insert(i, TagUnitPricePerSetUpTime);
                    TagUnitPricePerSetUpTime.DisplayIndex = i;
                    i++;
                }
            }

            // Display order is added in every layout, after every other fixed column.
            DataGridTemplateColumn TagDisplayOrder = DataGridFactory.CreateNumericTextBoxColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("GridDisplayOrder"), _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipContainerPicesOptionOrder"), "DisplayOrder", null, "SummaryHashcode", UpdateSourceTrigger.Default, _summaryMode, null, decimal.MinValue, decimal.MaxValue, 0);
            DataGridArticleSummaries.Columns.Insert(i, TagDisplayOrder);
            TagDisplayOrder.DisplayIndex = i;
            i++;
        }

        /// <summary>
        /// Event for real-time data binding occurs if the checkbox of an article gets checked
        /// </summary>
        /// <param name="sender">From whom the event occured</param>
        /// <param name="e">Those inputted Eventargs</param>
        private void IsIgnoreForDeliveryColumn_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Checking ignore-for-delivery also marks the row as hidden on the packlist, both
                // in the view model and in the visible checkbox.
                ContainerChildrenViewModel vm = (ContainerChildrenViewModel)((CheckBox)e.OriginalSource).DataContext;
                vm.HideOnPacklist = true;

                // The sibling checkbox is found by walking up to the row and searching it by Uid,
                // so the Uid passed when the column is created must match. It is then locked so
                // hide-on-packlist cannot be unchecked while delivery is ignored.
                CheckBox myCheckBox = ((CheckBox)e.OriginalSource).FindAncestor<DataGridRow>().FindByUid("CheckBoxHideOnPacklist") as CheckBox;
                myCheckBox.IsChecked = true;
                myCheckBox.IsEnabled = false;
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Event for real-time data binding occurs if the checkbox of an article gets unchecked
        /// </summary>
        /// <param name="sender">From whom the event occured</param>
        /// <param name="e">Those inputted Eventargs</param>
        private void IsIgnoreForDeliveryColumn_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                ContainerChildrenViewModel vm = (ContainerChildrenViewModel)((CheckBox)e.OriginalSource).DataContext;
                vm.HideOnPacklist = true;

                // Unchecking ignore-for-delivery unlocks the hide-on-packlist checkbox but leaves
                // its checked state as it is.
                CheckBox myCheckBox = ((CheckBox)e.OriginalSource).FindAncestor<DataGridRow>().FindByUid("CheckBoxHideOnPacklist") as CheckBox;
                myCheckBox.IsEnabled = true;
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Event for real-time data binding occurs if the checkbox of an article gets checked
        /// </summary>
        /// <param name="sender">From whom the event occured</param>
        /// <param name="e">Those inputted Eventargs</param>
        private void MultiplyPriceColumn_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // If the row has no view model, curArticle is null and the condition below fails,
                // so the checkbox stays as clicked.
                ArticleSummary curArticle = ((ContainerChildrenViewModel)((CheckBox)e.OriginalSource).DataContext)?.ArticleSummary;
                // For a container child the multiply-price option is undone right away and the
                // checkbox is locked in its unchecked state.
                if (curArticle?.ArticleVariation == ArticleVariation.Container)
                {
                    CheckBox myCheckbox = ((CheckBox)e.OriginalSource);
                    myCheckbox.IsChecked = false;
                    myCheckbox.IsEnabled = false;
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
        #endregion

        /// <summary>
        /// Augments the form with the packages of an ArticleInstance
        /// </summary>
        /// <param name="article">The ArticleInstance to be detailed</param>
        public void AugmentForm(ArticleInstance article)
        {
            // The instance overload records both the summary and the instance; with
            // _currentArticle set, the row builder creates instance selection helpers.
            _currentSummary = article.Summary;
            _currentArticle = article;
            // Columns are rebuilt for the instance's summary before the filter reset refreshes the
            // rows.
            UpdateSummaryTempDefaults(article.Summary.IsOffsetContainer, article.Summary.HasComponents);
            // Passing true shows only rows with a quantity or marked optional.
            this.ResetFilterAndFilter(true);
            // Selects the first row after refresh; DataGridPieces_SelectionChanged then decides
            // whether the instance grid is shown.
            this.DataGridArticleSummaries.SelectedIndex = 0;
        }

        /// <summary>
        /// Augments the form with an ArticleSummary
        /// </summary>
        /// <param name="summary">The ArticleSummary to be detailed</param>
        public void AugmentForm(ArticleSummary summary)
        {
            // _currentArticle is not touched here, so it keeps any value from an earlier instance
            // call.
            _currentSummary = summary;
            bool selectContent = false;
            // The "only selected pieces" filter starts checked only when the summary already has
            // children; for an empty container every candidate row is shown. In instance mode
            // ResetFilterGuiLocked forces it on anyway.
            if (summary.ContainerArticleChildren.Count > 0)
            {
                selectContent = true;
            }
            UpdateSummaryTempDefaults(summary.IsOffsetContainer, summary.HasComponents);
            this.ResetFilterAndFilter(selectContent);
            this.DataGridArticleSummaries.SelectedIndex = 0;
        }

        #region Filter Events

        private void TextBoxFilterSearchMaterial_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Refresh runs only when Return is released; other keys just edit the search text.
                if (e.Key == Key.Return || e.Key == Key.Return)
                {
                    this.RefreshDataGrid();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void ComboBoxFilterArticleType_ArticleTypeChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // A cleared selection, as during ResetFilterGuiLocked, skips this block so the
                // variation and group filters stay disabled.
                if (_dataCollection != null && this.ComboBoxFilterArticleType.SelectedItem != null)
                {
                    ArticleType selectedType = (ArticleType)this.ComboBoxFilterArticleType.SelectedItem;
                    // Variations are limited to those the chosen type allows.
                    this.ComboBoxFilterArticleVariation.ItemsSource = selectedType.PossibleVariations;
                    this.ComboBoxFilterArticleVariation.IsEnabled = true;

                    // ItemsSource is cleared first so Items.Clear is allowed and old group entries
                    // do not remain before the hierarchy is rebuilt.
                    this.ComboBoxFilterArticleGroup.ItemsSource = null;
                    this.ComboBoxFilterArticleGroup.Items.Clear();

                    // The group combo box is filled with ComboBoxItem entries for the chosen type;
                    // FilterArticleSummaries relies on that item type when it reads the selected
                    // group.
                    BaseArticleGroupHierachyController.AugmentHierachicalComboBoxByGroups(this.ComboBoxFilterArticleGroup, BaseArticleGroupController.GetBaseArticleGroupsForType<BaseArticleGroup>(selectedType, ArticleGroup.AllGroups).ToList(), true, true);

                    this.ComboBoxFilterArticleGroup.IsEnabled = true;
                    this.RefreshDataGrid();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void ComboBoxFilterArticleGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                this.RefreshDataGrid();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void CheckBoxFilterShowOnlySelectedPieces_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                this.RefreshDataGrid();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void SearchButton_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                this.RefreshDataGrid();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void ResetButton_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                // In summary mode the current checkbox value is kept across the reset; in instance
                // mode ResetFilterGuiLocked sets it back to true.
                this.ResetFilterGuiLocked(this.CheckBoxFilterShowOnlySelectedPieces.IsChecked.GetValueOrDefault(false));
                this.RefreshDataGrid();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void FilterDataGridPiecesAndChooseRow(ArticleInstance article)
        {
            this.RefreshDataGrid();
            for (int i = 0; i < this.DataGridArticleSummaries.Items.Count; i++)
            {
                if (((ArticleSummary)this.DataGridArticleSummaries.Items[i]).ArticleInstances.Contains(article))
                {
                    this.DataGridArticleSummaries.SelectedItem = this.DataGridArticleSummaries.Items[i];
                    return;
                }
            }
        }

        /// <summary>
        /// Clears every filter control while _lockFilter is set, so selection events raised here
        /// see an empty filter result; the caller refreshes afterwards with the lock released.
        /// </summary>
        private void ResetFilterGuiLocked(bool onlySelectedPieces = true)
        {
            _lockFilter = true;
            this.TextBoxFilterSearchMaterial.Text = String.Empty;
            this.ComboBoxFilterArticleType.SelectedItem = null;
            this.ComboBoxFilterArticleVariation.SelectedItem = null;
            this.ComboBoxFilterArticleGroup.SelectedItem = null;

            // Instance mode never allows the checkbox off; summary mode uses the caller's value.
            if (!_summaryMode)
            {
                this.CheckBoxFilterShowOnlySelectedPieces.IsChecked = true;
            }
            else
            {
                this.CheckBoxFilterShowOnlySelectedPieces.IsChecked = onlySelectedPieces;
            }

            // Variation and group stay disabled until a type is chosen, which enables them in
            // ComboBoxFilterArticleType_ArticleTypeChanged.
            this.ComboBoxFilterArticleVariation.IsEnabled = false;
            this.ComboBoxFilterArticleGroup.IsEnabled = false;
            _lockFilter = false;
        }

        #endregion

        /// <summary>
        /// Refreshes the datagrid by several criteria defined by user input.
        /// </summary>
        private void RefreshDataGrid()
        {
            try
            {
                // Without a current summary nothing is rebuilt, but the finally block still stops
                // the splash screen.
                if (_currentSummary != null)
                {
                    // Current selections are remembered so they can be restored after the item
                    // source is replaced.
                    var selectedItem = this.DataGridArticleSummaries.SelectedItem as ContainerChildrenViewModel;
                    var selectedArticle = this.DataGridArticles.SelectedItem as SelectionHelper<ArticleInstance>;
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.ErpLoading);
                    // The row cache is built once; later refreshes only refilter it, which keeps
                    // quantities, flags and instance choices.
                    if (_summaryChildsViewModels == null)
                    {
                        _summaryChildsViewModels = this.BuildViewModelsByContainerArticleChildren();
                    }
                    // Filtered summaries are keyed by Hashcode, so Hashcodes must be unique in the
                    // filter result or ToDictionary throws.
                    Dictionary<string, ArticleSummary> summaries = this.FilterArticleSummaries().ToDictionary(s => s.Hashcode);
                    List<ContainerChildrenViewModel> cacViewmodels = new List<ContainerChildrenViewModel>();
                    foreach (ContainerChildrenViewModel cac in _summaryChildsViewModels)
                    {
                        if (summaries.ContainsKey(cac.ArticleSummary?.Hashcode))
                        {
                            // A row passes if the "only selected" filter is off, or the row has a
                            // quantity above zero, or it is optional. Example: Quantity 0 and not
                            // optional is dropped while the filter is on.
                            if (!CheckBoxFilterShowOnlySelectedPieces.IsChecked.Value
                                || cac.Quantity > 0 || cac.IsOptional)
                            {
                                // For a summary with components and the filter off, a row is still
                                // skipped if it is not a component, has quantity zero or less and
                                // is not optional; components are listed even when unused.
                                if (_currentSummary.HasComponents)
                                {
                                    if (!CheckBoxFilterShowOnlySelectedPieces.IsChecked.GetValueOrDefault()
                                        && (CheckBoxFilterShowOnlySelectedPieces.IsChecked.GetValueOrDefault() == false
                                        && cac.ArticleSummary.IsComponent == false
                                        && cac.Quantity <= 0
                                        && cac.IsOptional == false))
                                    {
                                        continue;
                                    }
                                }
                                cacViewmodels.Add(cac);
                            }
                        }
                    }

                    // nur eine Variation => kann nicht sortiert werden ohne eigene Liste zu erstellen und darin zu sortieren

                    if (_summaryMode)
                    {
                        // Summary mode orders by display order, then name; instance mode inserts
                        // quantity descending between them, so rows in use come before unused rows
                        // with the same display order.
                        cacViewmodels = cacViewmodels.OrderBy(vm => vm.DisplayOrder).ThenBy(vm => vm.ArticleSummary?.Name).ToList();
                    }
                    else
                    {
                        cacViewmodels = cacViewmodels.OrderBy(vm => vm.DisplayOrder).ThenByDescending(vm => vm.Quantity).ThenBy(vm => vm.ArticleSummary?.Name).ToList();
                    }
                    // Resetting to null first forces the grid to rebind to the new list instead of
                    // keeping the old view.
                    this.DataGridArticleSummaries.ItemsSource = null;
                    this.DataGridArticleSummaries.ItemsSource = cacViewmodels;

                    // The view's sort descriptions decide what is displayed, and they also apply
                    // when the user re-sorts. The name key here is ArticleSummary.CommonName, not
                    // the Name used in the list sort.
                    this.DataGridArticleSummaries.Items.SortDescriptions.Clear();
                    this.DataGridArticleSummaries.Items.SortDescriptions.Add(new SortDescription("DisplayOrder", ListSortDirection.Ascending));
                    if (!_summaryMode)
                    {
                        this.DataGridArticleSummaries.Items.SortDescriptions.Add(new SortDescription("Quantity", ListSortDirection.Descending));
                    }
                    this.DataGridArticleSummaries.Items.SortDescriptions.Add(new SortDescription("ArticleSummary.CommonName", ListSortDirection.Ascending));


                    // Restaure Selection if possible
                    if (selectedItem != null && this.DataGridArticleSummaries.Items.Contains(selectedItem))
                    {
                        // Reselection works because the cached view model objects are reused, so
                        // the old selected item can still be in the new list.
                        this.DataGridArticleSummaries.SelectedItem = selectedItem;
                    }
                    if (selectedArticle != null && this.DataGridArticles.Items.Contains(selectedArticle))
                    {
                        this.DataGridArticles.SelectedItem = selectedArticle;
                    }
                }
            } finally
            {
                // The splash screen is stopped even when the rebuild throws, so it does not stay
                // open.
                SplashScreenFactory.StopSplashScreen();
            }
            
        }

        private List<ArticleSummary> FilterArticleSummaries()
        {
            List<ArticleSummary> filteredArticleSummaries = new List<ArticleSummary>();

            // While locked the method returns an empty list, which gives the dictionary in
            // RefreshDataGrid no keys, so any refresh during a filter reset shows no rows.
            if (_lockFilter == false)
            {
                // Each run starts from all summaries in the data collection; the calls below
                // narrow that list one criterion at a time.
                _articleSummaryFilter.Reset(_dataCollection.ArticleSummaries.ToList());
                _articleSummaryFilter.FilterByChildrenArticlesForArticleType(_type);
                _articleSummaryFilter.FilterByText(this.TextBoxFilterSearchMaterial.Text);
                _articleSummaryFilter.FilterByArticleType(this.ComboBoxFilterArticleType.SelectedItem as ArticleType);
                _articleSummaryFilter.FilterByArticleVariation(this.ComboBoxFilterArticleVariation.SelectedItem as ArticleVariation);
                if (this.ComboBoxFilterArticleGroup.SelectedItem != null)
                {
                    ComboBoxItem comboBox = (ComboBoxItem)this.ComboBoxFilterArticleGroup.SelectedItem;
                    // The selected group is passed as the item's DataContext text; an item with a
                    // null or empty DataContext clears the group filter.
                    if (comboBox.DataContext != null && !string.IsNullOrEmpty(comboBox.DataContext.ToString()))
                    {
                        _articleSummaryFilter.FilterByArticleGroup(comboBox.DataContext.ToString());
                    }
                    else
                    {
                        _articleSummaryFilter.FilterByArticleGroup(null);
                    }
                }
                else
                {
                    _articleSummaryFilter.FilterByArticleGroup(null);
                }
                // The final list comes from the filter object, not from the intermediate calls.
                filteredArticleSummaries = _articleSummaryFilter.FinalFilteredList(_dataCollection);
                
                // Don't show the container itself ;-)
                if (_currentSummary != null)
                {
                    // Parent links of the current summary are used to exclude containers that
                    // already hold it, besides the current summary itself. Non-container summaries
                    // are only excluded when they are the current summary.
                    List<ContainerArticleChild> parentCAC = ContainerArticleChildrenController.GetParents(_dataCollection, _currentSummary);
                    filteredArticleSummaries = filteredArticleSummaries.Where(s => s.Hashcode != _currentSummary.Hashcode
                        && (s.ArticleVariation != ArticleVariation.Container
                        || !parentCAC.Any(pcac => pcac.ParentSummary?.Hashcode == s.Hashcode))).ToList();
                }
            }
            return filteredArticleSummaries;
        }

        private List<ContainerChildrenViewModel> BuildViewModelsByContainerArticleChildren()
        {
            // Returns null when there is no current summary; RefreshDataGrid only calls this after
            // checking that one exists.
            List<ContainerChildrenViewModel> containerChildrenViewModels = null;

            if (_currentSummary != null)
            {
                containerChildrenViewModels = new List<ContainerChildrenViewModel>();
                // A row is created for every summary in the data collection, not only existing
                // children; filtering decides which rows are visible.
                foreach (ArticleSummary summary in _dataCollection.ArticleSummaries)
                {
                    ContainerChildrenViewModel containerChildrenVM = new ContainerChildrenViewModel(summary);
                    // Rows default to ignore-for-dispo when the container is an offset container;
                    // UpdateSummaryTempDefaults later refreshes this for rows with zero quantity
                    // that are not optional.
                    containerChildrenVM.IgnoreForDispo = _currentSummary.IsOffsetContainer;
                    // Links the row to the current summary's existing child record with the same
                    // Hashcode, or null when the summary is not yet a child.
                    containerChildrenVM.ContainerArticleChild = _currentSummary.ContainerArticleChildren.FirstOrDefault(cac => cac.ChildSummary?.Hashcode == summary.Hashcode);
                    
                    var articleInstancesSelectionHelper = new List<SelectionHelper<ArticleInstance, ContainerArticleChild>>();
                    // Instance helpers are built only in instance context; in summary context
                    // every row gets an empty helper list.
                    if (_currentArticle != null)
                    {
                        foreach (var item in summary.ArticleInstances)
                        {
                            //wird leer interpretiert als kein zuweisungsclient (zugewiesen bleibt selber client)
                            var ocChecked = (item.OwningClient == null || item.OwningClient == IxriNo.DataWarehouse.DataCollection.CurrentInstance.CurrentClient);
                            
                            // An instance is offered when it has no owning client or the current
                            // client, and it has no parent link to any article other than the
                            // current instance. A parent link with no parent article counts as
                            // another parent and excludes the instance.
                            if (ocChecked && !ContainerArticleChildrenController.GetParents(_dataCollection, item).Any(ip => ip.ParentArticle?.Hashcode != _currentArticle.Hashcode))
                            {
                                articleInstancesSelectionHelper.Add(BuildArticleInstanceSelectionHelper(item));
                            }
                            
                        }
                    }
                    containerChildrenVM.ArticleInstancesSelectionHelper = articleInstancesSelectionHelper;
                    if (!_summaryMode)
                    {
                        if (containerChildrenVM.IsOptional)
                        {
                            // In instance mode an optional row's quantity starts as the number of
                            // instances already assigned, which is the count of preselected
                            // helpers.
                            containerChildrenVM.Quantity = articleInstancesSelectionHelper.Count(sh => sh.IsSelected);
                        }
                    }
                    containerChildrenViewModels.Add(containerChildrenVM);
                }
            }
            return containerChildrenViewModels;
        }

        /// <summary>
        /// Requires _currentArticle to be set, since its children are searched here; both callers
        /// check that first.
        /// </summary>
        private SelectionHelper<ArticleInstance, ContainerArticleChild> BuildArticleInstanceSelectionHelper(ArticleInstance articleInstance)
        {
            SelectionHelper<ArticleInstance, ContainerArticleChild> articleInstanceSelectionHelper = new SelectionHelper<ArticleInstance, ContainerArticleChild>();
            articleInstanceSelectionHelper.Content = articleInstance;
            // Content2 is the current instance's child record for this instance, or null when the
            // instance is not assigned yet.
            articleInstanceSelectionHelper.Content2 = _currentArticle.ContainerArticleChildren.FirstOrDefault(cac => cac.ChildArticle?.Hashcode == articleInstance.Hashcode);
            // The helper starts selected exactly when that record exists, and IsPreselected keeps
            // that starting state so CreateHistoryForInstanceChanges can detect changes.
            articleInstanceSelectionHelper.IsSelected = articleInstanceSelectionHelper.Content2 != null;
            articleInstanceSelectionHelper.IsPreselected = articleInstanceSelectionHelper.IsSelected;
            // The handler is attached before IsSelectable is set; it reacts only to "IsSelected"
            // changes.
            articleInstanceSelectionHelper.PropertyChanged += ArticleInstanceSelectionHelper_PropertyChanged;
            // A helper is never selectable in read-only state. Otherwise an already assigned
            // instance stays selectable so it can be removed, and any other instance must pass
            // CheckIfArticleInstanceIsSelectable.
            articleInstanceSelectionHelper.IsSelectable = !IsReadOnly && (articleInstanceSelectionHelper.IsSelected || this.CheckIfArticleInstanceIsSelectable(articleInstance));
            return articleInstanceSelectionHelper;
        }

        private bool CheckIfArticleInstanceIsSelectable(ArticleInstance articleInstance)
        {
            // Instances of automatic-disposal summaries cannot be assigned, whatever their
            // parents.
            if (articleInstance.Summary.IsAutomaticDisposal)
            {
                return false;
            }
            // Selectable when no parent link names another article; an instance assigned only to
            // the current container, or to none, passes.
            return !ContainerArticleChildrenController.GetParents(_dataCollection, articleInstance).Any(pcac => pcac.ParentArticle?.Hashcode != _currentArticle.Hashcode);
        }

        private void CommandEditArticle_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            try
            {
                // The instance grid is bound to the selected row's helper list, so its selected
                // item is a selection helper.
                SelectionHelper<ArticleInstance, ContainerArticleChild> selectedArticleHelper = this.DataGridArticles.SelectedItem as SelectionHelper<ArticleInstance, ContainerArticleChild>;
                if (selectedArticleHelper != null)
                {
                    // Only when the editor reports a change is the helper's selectability
                    // recomputed and the grid refreshed, since the instance's parents or summary
                    // may have changed.
                    if (ArticleHandlerManager.Instance.OpenArticle(_owner, _dataCollection, selectedArticleHelper.Content))
                    {
                        selectedArticleHelper.IsSelectable = !IsReadOnly && (selectedArticleHelper.IsSelected || this.CheckIfArticleInstanceIsSelectable(selectedArticleHelper.Content));
                        this.RefreshDataGrid();
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void CommandEditArticleSummary_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            try
            {
                // The selected summary row is opened in the article editor; a change there can add
                // or remove instances of that summary.
                ContainerChildrenViewModel selectedSummaryVM = this.DataGridArticleSummaries.SelectedItem as ContainerChildrenViewModel;
                if (selectedSummaryVM != null)
                {
                    if (ArticleHandlerManager.Instance.OpenArticle(_owner, _dataCollection, selectedSummaryVM.ArticleSummary))
                    {
                        // In instance context the helper list is rebuilt from the summary's
                        // current instances so the grid matches after the edit.
                        if (_currentArticle != null)
                        {
                            var articleInstanceHSList = new List<SelectionHelper<ArticleInstance, ContainerArticleChild>>();
                            foreach (ArticleInstance articleInstance in selectedSummaryVM.ArticleSummary.ArticleInstances)
                            {
                                // Existing helpers are reused so their selection state and
                                // IsPreselected survive; only instances without a helper get a new
                                // one, and helpers of instances no longer in the summary drop out.
                                SelectionHelper<ArticleInstance, ContainerArticleChild> articleHs = selectedSummaryVM.ArticleInstancesSelectionHelper.FirstOrDefault(sh => sh.Content.Hashcode == articleInstance.Hashcode);
                                if (articleHs == null)
                                {
                                    articleHs = this.BuildArticleInstanceSelectionHelper(articleInstance);
                                }
                                articleInstanceHSList.Add(articleHs);
                            }
                            selectedSummaryVM.ArticleInstancesSelectionHelper = articleInstanceHSList;
                        }
                        this.RefreshDataGrid();
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        public void CommandGetRootDataForSelected_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.DataGridArticleSummaries.SelectedItems != null)
                {
                    // The selection is copied to a list first, so changing row values cannot
                    // disturb the collection being looped over.
                    foreach (ContainerChildrenViewModel CAC in this.DataGridArticleSummaries.SelectedItems.Cast<ContainerChildrenViewModel>().ToList())
                    {
                        // Resets the row's rental scale, single price and purchase price to the
                        // values stored on its summary.
                        CAC.RentalScale = CAC.ArticleSummary.RentalScale;
                        CAC.SinglePriceOverwritten = CAC.ArticleSummary.Price1GeneralPrice;
                        CAC.PurchasePriceOverwritten = CAC.ArticleSummary.AveragePurchasingPriceNormalized;
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void ComboBoxRentalScale_Changed(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // A null source or a missing view model skips the update, so only changes from a
                // row's combo box are applied.
                ComboBox myCombobox = e.OriginalSource as ComboBox;
                // Edits are applied to the grid row that owns the changed combo box.
                ContainerChildrenViewModel CCVM = myCombobox?.DataContext as ContainerChildrenViewModel;
                if (myCombobox != null && CCVM != null)
                {
                    // Clearing the combo box clears the row's rental scale instead of keeping the
                    // old one.
                    if (myCombobox.SelectedItem == null)
                    {
                        CCVM.RentalScale = null;
                    }
                    else
                    {
                        RentalScale selectedItem = (myCombobox.SelectedItem as RentalScale);
                        CCVM.RentalScale = selectedItem;
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void TextBoxInfo_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                TextBox myTextBox = sender as TextBox;
                // The text goes to the grid's selected row, not to the row found through the text
                // box's DataContext.
                ContainerChildrenViewModel CCVM = this.DataGridArticleSummaries.SelectedItem as ContainerChildrenViewModel;
                if (myTextBox != null && CCVM != null)
                {
                    CCVM.Info = myTextBox.Text;
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void TextBoxAmountFormula_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                TextBox myTextBox = sender as TextBox;
                // Same rule as the info column: the formula text is stored on the selected row
                // when the text box loses focus.
                ContainerChildrenViewModel CCVM = this.DataGridArticleSummaries.SelectedItem as ContainerChildrenViewModel;
                if (myTextBox != null && CCVM != null)
                {
                    CCVM.AmountFormula = myTextBox.Text;
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void DataGridArticles_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Only double clicks on an element inside a data row open the editor; clicks on
                // headers or empty space are ignored.
                var dependencyObject = e.MouseDevice.DirectlyOver;
                if (dependencyObject != null && dependencyObject is FrameworkElement && ((FrameworkElement)dependencyObject).FindAncestor<DataGridRow>() != null)
                {
                    // The command's own CanExecute rule applies, so a double click with several
                    // selected rows does nothing.
                    if (!CommandEditArticle.CanExecute(null, this))
                    {
                        return;
                    };
                    // A click that lands on a scroll bar does not open the editor.
                    DependencyObject parentDataGridRow = (e.OriginalSource as UIElement)?.FindParent<System.Windows.Controls.Primitives.ScrollBar>();
                    if (parentDataGridRow == null)
                    {
                        this.CommandEditArticle.Execute(null, this);
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void DataGridArticleSummaries_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var dependencyObject = e.MouseDevice.DirectlyOver;
                // Same row, CanExecute and scroll bar checks as the instance grid, applied to the
                // summary grid.
                if (dependencyObject != null && dependencyObject is FrameworkElement && ((FrameworkElement)dependencyObject).FindAncestor<DataGridRow>() != null)
                {
                    if (!CommandEditArticleSummary.CanExecute(null, this))
                    {
                        return;
                    };
                    DependencyObject parentDataGridRow = (e.OriginalSource as UIElement)?.FindParent<System.Windows.Controls.Primitives.ScrollBar>();
                    if (parentDataGridRow == null)
                    {
                        this.CommandEditArticleSummary.Execute(null, this);
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        public bool IsValid()
        {
            // Always reports the form as valid; no input is checked here.
            return true;
        }

        /// <summary>
        /// Returns all ArticleInstances of the RentalArticles
        /// </summary>
        /// <returns></returns>
        public List<ArticleInstance> GetRentalArticles()
        {
            // Uses the rows currently in the grid, so filtered-out rows are not counted. It
            // returns every helper's instance, selected or not.
            return this.DataGridArticleSummaries.Items.Cast<ContainerChildrenViewModel>().
                Where(vm => vm.ArticleSummary.ArticleType == ArticleType.Rental).
                SelectMany(vm => vm.ArticleInstancesSelectionHelper.Select(sh => sh.Content)).ToList();
        }

        public decimal GetMassArticlePriceSum()
        {
            // Without a current instance the sum is zero.
            if (_currentArticle == null)
            {
                return 0;
            }
            // Adds each visible mass-article row's general price once, regardless of its quantity.
            // Example: two rows priced 5 and 7.5 give 12.5.
            return this.DataGridArticleSummaries.Items.Cast<ContainerChildrenViewModel>().
                Where(sh => sh.ArticleSummary.ManagementType == ArticleManagementType.MassArticle).
                Sum(sh => sh.ArticleSummary.Price1GeneralPrice);
        }

        private void ResetFilterAndFilter(bool onlySelectedPieces = true)
        {
            // Change if there are components to display the correct ones
            if (_currentSummary != null && _currentSummary.HasComponents)
            {
                List<ArticleType> possibleTypes = ArticleType.GetPossibleComponentChildrenTypes();
                this.ComboBoxFilterArticleType.ItemsSource = possibleTypes;
            }

            // The reset runs locked, then the refresh runs with the lock released so the real
            // filter result is shown.
            this.ResetFilterGuiLocked(onlySelectedPieces);
            this.RefreshDataGrid();

        }

        public void Save(ArticleSummary parentSummary, ArticleInstance parentArticle = null)
        {
            // History is written before the pieces are stored, while IsPreselected still holds the
            // old assignment state.
            this.CreateHistoryForInstanceChanges(parentArticle);
            // The whole row cache is handed over, including rows hidden by the current filters.
            ArticleController.SetArticlePieces(parentSummary, parentArticle, _summaryChildsViewModels, _summaryMode);
        }

        private void CreateHistoryForInstanceChanges(ArticleInstance parentArticle)
        {
            // History is recorded only in instance mode with a parent instance; summary edits
            // create none.
            if (parentArticle != null && !_summaryMode)
            {
                List<string> removedItems = new List<string>();
                List<string> addedItems = new List<string>();
                foreach (ContainerChildrenViewModel vm in _summaryChildsViewModels)
                {
                    foreach (SelectionHelper<ArticleInstance, ContainerArticleChild> containerArticleHelper in vm.ArticleInstancesSelectionHelper)
                    {
                        // A helper counts as changed when its current selection differs from its
                        // starting selection; unchanged helpers are skipped.
                        if (containerArticleHelper.IsSelected != containerArticleHelper.IsPreselected)
                        {
                            if (containerArticleHelper.IsSelected == true)
                            {
                                addedItems.Add(containerArticleHelper.Content?.NameAndNumber);
                            }
                            if (containerArticleHelper.IsSelected == false)
                            {
                                removedItems.Add(containerArticleHelper.Content?.NameAndNumber);
                            }
                            // After recording, the start state is moved forward so a second save
                            // only records changes made since the first.
                            containerArticleHelper.IsPreselected = containerArticleHelper.IsSelected;                            
                        }
                    }
                }
                // Both lists are sorted by name and number; removed entries come first, prefixed
                // with the minus sign, then added entries with plus. Example: A removed and B
                // added gives two lines, "−  A" then "+  B".
                removedItems.Sort();
                addedItems.Sort();

                StringBuilder stringBuilder = new StringBuilder();
                foreach(var item in removedItems)
                {
                    stringBuilder.AppendLine("−  " +item);
                }
                foreach (var item in addedItems)
                {
                    stringBuilder.AppendLine("+  " + item);
                }
                // No history entry is written when nothing changed.
                if (stringBuilder.Length > 0)
                {
                    var history = HistoryHandlerController.PrepareHistoryEdited(_dataCollection, HistoryParticipatorType.Article, parentArticle);
                    history.Target.Hashcode = parentArticle.Hashcode;
                    history.Target.Type = HistoryParticipatorType.Article;
                    // The change list becomes the target name, with line break characters trimmed
                    // from both ends.
                    history.Target.OverrideName = stringBuilder.ToString().Trim(Environment.NewLine.ToArray());
                    HistoryHandlerController.AddHistory(_dataCollection, history);
                }
            }
        }
        
        /// <summary>
        /// Runs before the rows exist on the first AugmentForm, when only the columns are built; on
        /// later calls it also updates the cached rows.
        /// </summary>
        public void UpdateSummaryTempDefaults(bool isOffsetContainer, bool componentView = false)
        {
            if (_summaryChildsViewModels != null)
            {
                foreach (ContainerChildrenViewModel vm in _summaryChildsViewModels)
                {
                    // Only unused rows, quantity zero and not optional, follow the container's
                    // offset setting; rows in use keep their own ignore-for-dispo value.
                    if (vm.Quantity == 0 && !vm.IsOptional)
                    {
                        vm.IgnoreForDispo = isOffsetContainer;
                    }
                }
            }

            // The columns depend on the offset flag and component view, so they are rebuilt
            // whenever those may change.
            this.InitializeDataGridColumns(isOffsetContainer, componentView);
            // Items.Refresh redraws rows whose values changed in the cache without replacing the
            // item source.
            this.DataGridArticleSummaries.Items.Refresh();
        }
        
        public void UpdateSummaryUseOwnDimensionsWeights(bool useOnlyContainerDimensions)
        {
            if (_summaryChildsViewModels != null)
            {
                foreach (ContainerChildrenViewModel vm in _summaryChildsViewModels)
                {
                    // Only rows in use, with a quantity or marked optional, follow the container
                    // setting; both own-dimension and own-weight flags take its inverse.
                    if (vm.Quantity > 0 || vm.IsOptional)
                    {
                        vm.UseOwnDimensions = !useOnlyContainerDimensions;
                        vm.UseOwnWeights = !useOnlyContainerDimensions;
                    }
                }
            }
            this.DataGridArticleSummaries.Items.Refresh();
        }

        private void DataGridPieces_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The instance grid appears only with exactly one selected summary row; any other
                // count hides it.
                if (this.DataGridArticleSummaries.SelectedItems.Count == 1)
                {
                    ContainerChildrenViewModel selectedVM = this.DataGridArticleSummaries.SelectedItems.Cast<ContainerChildrenViewModel>().FirstOrDefault();
                    // It is shown only in instance mode, for instance-managed articles that are
                    // not automatic-disposal ones.
                    if (!_summaryMode && selectedVM != null && selectedVM.ArticleSummary.ManagementType == ArticleManagementType.Instance && !selectedVM.ArticleSummary.IsAutomaticDisposal)
                    {
                        this.GridArticles.Visibility = Visibility.Visible;
                        // The instance grid is bound directly to the row's helper list, so
                        // checking an instance changes the cached helper.
                        this.DataGridArticles.ItemsSource = selectedVM.ArticleInstancesSelectionHelper;
                        this.DataGridArticles.Items.Refresh();
                    }
                    else
                    {
                        this.GridArticles.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    this.GridArticles.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void ArticleInstanceSelectionHelper_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                SelectionHelper<ArticleInstance> hs = sender as SelectionHelper<ArticleInstance>;
                if (hs != null && e.PropertyName == "IsSelected")
                {
                    
                    ContainerChildrenViewModel vm = this.DataGridArticleSummaries.SelectedItem as ContainerChildrenViewModel;
                    if (vm != null)
                    {
                        // Counts checked instances across all cached rows and, separately, in the
                        // selected row.
                        int selectedItemsCount = _summaryChildsViewModels.SelectMany(a => a.ArticleInstancesSelectionHelper).Count(sh => sh.IsSelected);
                        int alreadySelectedCount = vm.ArticleInstancesSelectionHelper.Count(sh => sh.IsSelected);
                        // In instance mode with a positive maximum on the container, a check that
                        // pushes the total above it is undone after an error. Example: maximum 3
                        // and a fourth check gives a total of 4, so the new check is removed and
                        // the row count drops by one.
                        if (!_summaryMode && _currentArticle != null && _currentArticle.Summary.MaxAmountContainerChildren > 0 && selectedItemsCount > _currentArticle.Summary.MaxAmountContainerChildren)
                        {
                            PopupControls.ErrorDialogue(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageMaximumContainerChildrenInstancesReached"), _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageMaximumContainerArticleChildrenInstancesReachedHeadline"), false);
                            hs.IsSelected = false;
                            alreadySelectedCount -= 1;
                        }
                        // A checked instance beyond the row's quantity is undone after an error
                        // unless the row is optional in instance mode. Example: quantity 2 and a
                        // third check gives 3 > 2.
                        if (hs.IsSelected && alreadySelectedCount > vm.Quantity)
                        {
                            if (!vm.IsOptional || _summaryMode)
                            {
                                PopupControls.ErrorDialogue(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageMaximumContainerArticleChildrenInstancesReached"), _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageMaximumContainerArticleChildrenInstancesReachedHeadline"), false);
                                hs.IsSelected = false;
                            }
                        }
                        // In instance mode an optional row's quantity follows the number of
                        // checked instances in that row.
                        if (vm.IsOptional && !_summaryMode)
                        {
                            vm.Quantity = alreadySelectedCount;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
    }
}
