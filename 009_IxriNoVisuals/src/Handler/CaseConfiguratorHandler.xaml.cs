/*
 * Lets the user configure a container article (a case, or a tent when the tent setting is on) from
 * a base article and a list of positions, then save it as an article or turn it into an offer, a
 * confirmation or positions for an existing process. Picking a base article fills the name, group,
 * dimensions and positions. Editing dimensions, positions, hire status, margin or discount runs
 * CalculateDimensions, UpdateData and UpdateTotalValues, which recalculate the shared
 * CaseConfiguratorConfiguration and write the results back into the text boxes. Save turns the
 * configuration's positions into container children and stores the article with its children.
 * CreateProcess and ButtonAddToProcess_Click both call Save first and go on only if it succeeds.
 * The _isTentConfigurator flag is read once at construction and decides which fields are shown,
 * which dimensions are used and which article type is created.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using IxriNo.DataWarehouse.Models.ViewModels;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using Image = System.Windows.Controls.Image;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaction logic for CaseConfiguratorHandler.xaml
    /// </summary>
    public partial class CaseConfiguratorHandler : Window
    {
        #region private fields

        /// <summary>
        /// Working model of the whole configuration, created once in Constructor and set as the
        /// window's DataContext. CalculateDimensions, UpdateData, UpdateTotalValues, Save and the
        /// process methods all read or write it. Its CaseConfiguratorPositions list also keeps
        /// soft-deleted positions, so that Save can pass their deletion on to the container
        /// children.
        /// </summary>
        private CaseConfiguratorConfiguration _caseConfiguratorConfiguration;
        /// <summary>
        /// Shared data instance taken when the field is initialised. It supplies the settings,
        /// translations and hire statuses, and the article summary list that ValidateForm searches
        /// and Save appends new articles to.
        /// </summary>
        private DataCollection _dataCollection = DataCollection.CurrentInstance;
        /// <summary>
        /// Customer for new processes; null means none is chosen. It is only assigned through
        /// SetCustomer, which keeps the margin and discount controls and the edit button in step
        /// with it.
        /// </summary>
        private global::IxriNo.DataWarehouse.Models.Storable.Person _customer;
        /// <summary>
        /// Base article being edited. It is null until one is picked in the article selection or
        /// Save has stored a new one. While it is null, Save always creates a new article.
        /// </summary>
        private ArticleSummary _articleSummaryBase;
        /// <summary>
        /// Process passed to the two-argument constructor. Only ButtonAddToProcess_Click uses it.
        /// </summary>
        private DataWarehouse.Models.Storable.Process _process;
        /// <summary>
        /// Read once from the settings in Constructor. It picks the visible fields, the dimension
        /// properties that are loaded and saved, the area formula, the IsCase flag on positions,
        /// the article type of new articles and the extra working-day step in CreateProcess.
        /// </summary>
        private bool _isTentConfigurator = false;
        /// <summary>
        /// True while UpdateData rebuilds the position list, so that focus loss caused by the
        /// rebuild does not make Position_TextBox_LostFocus start UpdateData again.
        /// </summary>
        private bool _locked = false;

        #endregion private fields

        #region public properties

        /// <summary>
        /// Filled only by ButtonAddToProcess_Click, right before the window closes. Otherwise it
        /// stays null, so a caller reads it after the dialog has returned.
        /// </summary>
        public List<Position> NewPositions { get; set; }

        #endregion

        #region constructors

        /// <summary>
        /// Opens the configurator for an existing process. The chained parameterless constructor
        /// runs first, so every control is initialised before the process is applied.
        /// </summary>
        public CaseConfiguratorHandler(global::IxriNo.DataWarehouse.Models.Storable.Process process)
            : this()
        {
            _process = process;

            // Only a non-null process enables ButtonAddToProcess. Its click handler reads
            // _process.Person without checking _process, so it depends on the button staying
            // disabled otherwise.
            if (_process != null)
            {
                ButtonAddToProcess.IsEnabled = true;
                // Replaces the empty customer state that Constructor set up. This loads the
                // person's target margin and discount into the numeric controls.
                this.SetCustomer(_process.Person);
            }
        }

        public CaseConfiguratorHandler()
        {
            this.Constructor();
        }

        /// <summary>
        /// Shared setup for both constructors. Named controls are configured first, then the
        /// translations and the mode-specific visibility, and finally an initial UpdateData on an
        /// empty configuration.
        /// </summary>
        private void Constructor()
        {
            // Must run first, because every later step uses controls declared in the XAML.
            this.InitializeComponent();

            // Has to be set before TranslateControls, which picks the window title and the height
            // label by this flag.
            _isTentConfigurator = _dataCollection.IxriNoSettings.TentConfigurator;

            // The base article picker offers these four article types and only the Container
            // variation, so only existing containers can become the base of a configuration.
            List<ArticleType> articleTypes = new List<ArticleType>() { ArticleType.Selling, ArticleType.Consumable, ArticleType.Stockless, ArticleType.Rental };

            List<ArticleVariation> articleVariations = new List<ArticleVariation>() { ArticleVariation.Container };

            ArticleSelectionUserControl.Initialize(this, DataCollection.CurrentInstance, articleVariations, articleTypes);

            // With SummarizeArticle set, the control reports a summary through
            // ArticleSummaryChanged. The handler is removed again in Window_Closing.
            this.ArticleSelectionUserControl.SummarizeArticle = true;
            this.ArticleSelectionUserControl.ArticleSummaryChanged += this.ArticleSelectionUserControl_ArticleSummaryChanged;

            this.ComboBoxHireStatus.ItemsSource = _dataCollection.HireStatusCollection.ToArray();
            // Fills the group combo box with the Selling article groups. Save later reads the
            // selected group from it for the stored article.
            BaseArticleGroupHierachyController.AugmentHierachicalComboBoxByGroups(this.ComboBoxArticleGroup, (BaseArticleGroupController.GetBaseArticleGroupsForType<BaseArticleGroup>(ArticleType.Selling, ArticleGroup.AllGroups)).ToList(), false, true);

            // Target margin and discount are percentages with two decimals. UpdateTotalValues
            // divides both by 100.
            this.NumericTargetMargin.Decimals = 2;
            this.NumericDiscount.Decimals = 2;

            // Starts without a customer, which sets margin and discount to 0 and disables them
            // until a customer is chosen.
            this.SetCustomer(null);

            this.TranslateControls();

            // Case-mode formula tooltips for the calculated fields. Tent mode below replaces the
            // area tooltip and hides both circumference rows.
            this.TextBoxArea.ToolTip = "R = 2 x ( ( B x H ) + ( B x T ) + ( H x T ) ) ";
            this.TextBoxCircumference1.ToolTip = "R = 2 x ( B + H ) ";
            this.TextBoxCircumference2.ToolTip = "R = 2 x ( B + T ) ";

            // A fresh configuration with no positions. UpdateData at the end of the constructor
            // gives it an empty position list.
            _caseConfiguratorConfiguration = new CaseConfiguratorConfiguration();
            DataContext = _caseConfiguratorConfiguration;

            // Tent mode hides the circumference, customer, setup-time and price columns and both
            // value grids. Case mode instead hides the tent grids and the generic property panel.
            if (_isTentConfigurator)
            {
                this.TextBlockCircumference1.Visibility = Visibility.Collapsed;
                this.TextBlockCircumference2.Visibility = Visibility.Collapsed;
                this.TextBoxCircumference1.Visibility = Visibility.Collapsed;
                this.TextBoxCircumference2.Visibility = Visibility.Collapsed;
                this.TextBoxCircumference1M.Visibility = Visibility.Collapsed;
                this.TextBoxCircumference2M.Visibility = Visibility.Collapsed;
                this.TextBoxArea.ToolTip = "R = ( B x H ) ";
                this.PanelCustomer.Visibility = Visibility.Collapsed;
                this.LabelSetUpTime1.Visibility = Visibility.Collapsed;
                this.LabelSetUpTime2.Visibility = Visibility.Collapsed;
                this.LabelSetUpTimeTotal.Visibility = Visibility.Collapsed;
                this.LabelUnitPricePerSetUpTime.Visibility = Visibility.Collapsed;
                this.LabelTotalSetUpTimePrice.Visibility = Visibility.Collapsed;
                this.LabelArticlePurchasePrice.Visibility = Visibility.Collapsed;
                this.LabelTotalArticlePrice.Visibility = Visibility.Collapsed;
                this.LabelTotalPrice.Visibility = Visibility.Collapsed;
                this.GridValuesSingle.Visibility = Visibility.Collapsed;
                this.GridValuesTotal.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.GridTent1.Visibility = Visibility.Collapsed;
                this.GridTent2.Visibility = Visibility.Collapsed;
                this.GridTent3.Visibility = Visibility.Collapsed;
                this.GridTent4.Visibility = Visibility.Collapsed;
                this.PanelGenericProperties.Visibility = Visibility.Collapsed;
            }

            // Initialises the property-value control that Save uses in tent mode and that
            // UpdateData passes to the recalculation.
            this.PropertyValueUserControlSummaries.Initialize(_dataCollection, this, null);

            // With no positions yet, this only creates the empty list, binds it and fills every
            // total with zero.
            this.UpdateData();
        }

        /// <summary>
        /// Sets the titles, labels, tooltips and button captions from the translation collection.
        /// Controls whose text is set through Text or Content use GetTranslation directly instead
        /// of the translator.
        /// </summary>
        private void TranslateControls()
        {
            ControlTranslator controlTranslator = ControlTranslator.Instance(_dataCollection);

            // The window title key depends on the mode, so this must run after _isTentConfigurator
            // is read.
            if (_isTentConfigurator)
            {
                controlTranslator.TranslateWindow(this, "TitleTentConfiguratorHandler");
            }
            else
            {
                controlTranslator.TranslateWindow(this, "TitleCaseConfiguratorHandler");
            }
           

            controlTranslator.TranslateTextBlock(this.TextBlockName, "FormName");
            controlTranslator.TranslateTextBlock(this.TextBlockArticleSelection, "FormBaseArticle");
            controlTranslator.TranslateTextBlock(this.TextBlockArticleGroup, "FormArticleGroup");

            controlTranslator.TranslateTextBlock(this.TextBlockDimensions, "HeadlineDimensions");
            controlTranslator.TranslateTextBlock(this.TextBlockWidth, "FormCaseWidth");

            if (_isTentConfigurator)
            {
                controlTranslator.TranslateTextBlock(this.TextBlockHeight, "Seitenhöhe (H):");
            }
            else
            {
                controlTranslator.TranslateTextBlock(this.TextBlockHeight, "FormCaseHeight");
            }
            
            controlTranslator.TranslateTextBlock(this.TextBlockDepth, "FormCaseDepth");

            controlTranslator.TranslateTextBlock(this.TextBlockCalculatedValues, "HeadlineCalculatedValues");
            controlTranslator.TranslateTextBlock(this.TextBlockArea, "FormCaseArea");
            controlTranslator.TranslateTextBlock(this.TextBlockCircumference1, "FormCaseCircumference1");
            controlTranslator.TranslateTextBlock(this.TextBlockCircumference2, "FormCaseCircumference2");

            // Column headers of the position list: the first key becomes the label text, the
            // second its tooltip.
            controlTranslator.TranslateLabel(this.LabelPosition, "PositionShort", "CasePositionToolTip");
            controlTranslator.TranslateLabel(this.LabelAmountFormula, "AmountFormulaShort", "AmountFormulaToolTip");
            controlTranslator.TranslateLabel(this.LabelAmountCalculated, "AmountCalculatedShort", "AmountCalculatedToolTip");
            controlTranslator.TranslateLabel(this.LabelUnit, "UnitShort", "Unit");
            controlTranslator.TranslateLabel(this.LabelArticleNumber, "ArticleNumberShort", "ArticleNumberToolTip");
            controlTranslator.TranslateLabel(this.LabelArticle, "Article", "Article");
            controlTranslator.TranslateLabel(this.LabelInfo, "Info", "Info");
            controlTranslator.TranslateLabel(this.LabelUnitWeight, "UnitWeightShort", "UnitWeightToolTip");
            controlTranslator.TranslateLabel(this.LabelTotalWeight, "TotalWeightShort", "TotalWeightToolTip");
            controlTranslator.TranslateLabel(this.LabelSetUpTime1, "SetUpTime1Short", "SetUpTime1ToolTip");
            controlTranslator.TranslateLabel(this.LabelSetUpTime2, "SetUpTime2Short", "SetUpTime2ToolTip");
            controlTranslator.TranslateLabel(this.LabelSetUpTimeTotal, "SetUpTimeTotalShort", "SetUpTimeTotalToolTip");
            controlTranslator.TranslateLabel(this.LabelUnitPricePerSetUpTime, "UnitPricePerSetUpTimeShort", "UnitPricePerSetUpTimeToolTip");
            controlTranslator.TranslateLabel(this.LabelTotalSetUpTimePrice, "TotalSetUpTimePriceShort", "TotalSetUpTimePriceToolTip");
            controlTranslator.TranslateLabel(this.LabelArticlePurchasePrice, "ArticlePurchasePriceShort", "ArticlePurchasePriceToolTip");

            controlTranslator.TranslateTextBlock(this.TextBlockValuesSingle, "HeadlineValuesPerCase");
            controlTranslator.TranslateTextBlock(this.TextBlockAmountSingle, "FormAmount");
            controlTranslator.TranslateTextBlock(this.TextBlockTotalSetUpTimeSingle, "FormSetUpTime");
            controlTranslator.TranslateTextBlock(this.TextBlockWeightSingle, "FormWeight");

            controlTranslator.TranslateTextBlock(this.TextBlockValuesTotal, "HeadlineValuesTotal");
            controlTranslator.TranslateTextBlock(this.TextBlockTotalAmount, "FormAmount");
            controlTranslator.TranslateTextBlock(this.TextBlockTotalSetUpTime, "FormSetUpTime");
            controlTranslator.TranslateTextBlock(this.TextBlockTotalWeight, "FormWeight");

            controlTranslator.TranslateTextBlock(this.TextBlockActions, "HeadlineActions");

            controlTranslator.TranslateButton(this.ButtonConvertToArticle, "ButtonConvertToArticle");
            controlTranslator.TranslateButton(this.ButtonConvertToOffer, "ButtonConvertToOffer");
            controlTranslator.TranslateButton(this.ButtonConvertToConfirmation, "ButtonConvertToConfirmation");
            controlTranslator.TranslateButton(this.ButtonAddToProcess, "ButtonAddToProcess");

            controlTranslator.TranslateTextBlock(this.TextBlockAmountSingleUnit, "PieceUnitShort");
            controlTranslator.TranslateTextBlock(this.TextBlockTotalSetUpTimeSingleUnit, "HourShort");
            controlTranslator.TranslateTextBlock(this.TextBlockTotalAmountUnit, "PieceUnitShort");
            controlTranslator.TranslateTextBlock(this.TextBlockTotalSetUpTimeUnit, "HourShort");

            // LabelPerson is filled through its Text property, so it takes the translation
            // directly. The same applies to the price labels and text blocks further down.
            this.LabelPerson.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormCustomer");

            controlTranslator.TranslateTextBlock(this.TextBlockTargetMargin, "FormTargetMargin");
            controlTranslator.TranslateTextBlock(this.TextBlockDiscount, "FormDiscount");

            controlTranslator.TranslateTextBlock(this.TextBlockHireStatus, "FormEmpQualification");

            this.LabelTotalArticlePrice.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("CCTotalArticlePriceShort");
            this.LabelTotalArticlePrice.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("CCTotalArticlePriceToolTip");
            this.LabelTotalPrice.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("CCTotalPriceShort");
            this.LabelTotalPrice.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("CCTotalPriceToolTip");

            this.TextBlockTotalPurchasingPriceSingle.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormCCTotalPurchasingPrice");
            this.TextBlockTotalTargetMarginSingle.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormCCTotalTargetMarginSingle");
            this.TextBlockTotalNetSalesPriceBeforeDiscountSingle.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormCCTotalNetSalesPriceBeforeDiscountSingle");
            this.TextBlockTotalDiscountSingle.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormDiscount");
            this.TextBlockTotalNetSalesPriceAfterDiscountSingle.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormCCTotalNetSalesPriceAfterDiscountSingle");
            this.TextBlockTotalNetContributionMarginSingle.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormCCTotalNetContributionMarginSingle");
            this.TextBlockTotalNetContributionMarginFactorSingle.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormCCTotalNetContributionMarginFactorSingle");
            this.TextBlockTotalPurchasingPrice.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormCCTotalPurchasingPrice");
            this.TextBlockTotalTargetMargin.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormCCTotalTargetMarginSingle");
            this.TextBlockTotalNetSalesPriceBeforeDiscount.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormCCTotalNetSalesPriceBeforeDiscountSingle");
            this.TextBlockTotalDiscount.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormDiscount");
            this.TextBlockTotalNetSalesPriceAfterDiscount.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormCCTotalNetSalesPriceAfterDiscountSingle");
            this.TextBlockTotalTotalNetContributionMargin.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormCCTotalNetContributionMarginSingle");
            this.TextBlockTotalNetContributionMarginFactor.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormCCTotalNetContributionMarginFactorSingle");
            controlTranslator.TranslateButton(this.ButtonApply, "ButtonApply");
            controlTranslator.TranslateButton(this.ButtonSave, "ButtonSave");
            controlTranslator.TranslateButton(this.ButtonCancel, "ButtonCancel");
        }
        #endregion constructors

        #region event handling
        /// <summary>
        /// Loads a newly picked base article. It copies the name and group, and for containers with
        /// children also the dimensions and positions, then refreshes the property form and
        /// recalculates everything. Any exception is only logged.
        /// </summary>
        private void ArticleSelectionUserControl_ArticleSummaryChanged(object sender, ArticleSummary e)
        {
            try
            {
                // Reads the control's current summary rather than the event argument.
                _articleSummaryBase = this.ArticleSelectionUserControl.CurrentArticleSummary;
                // Change tracking is switched on here so that ButtonCancel_Click can undo edits
                // made to this summary through ResetChanges.
                _articleSummaryBase.TrackPropertyChanged = true;

                if (_articleSummaryBase != null)
                {
                    TextBoxName.Text = _articleSummaryBase.Name;

                    if (_articleSummaryBase.ArticleGroup != null)
                    {
                        // Preselects the article's group. If the article has no group, the combo
                        // box keeps its current selection.
                        BaseArticleGroupHierachyController.SelectComboBoxItemByGroup(this.ComboBoxArticleGroup, _articleSummaryBase.ArticleGroup);
                    }
                }

               

                // Only a container with children replaces the dimensions and positions. Otherwise
                // the dimensions and the positions already in the configuration stay as they are.
                if (_articleSummaryBase != null && _articleSummaryBase.HasContainerArticleChildren && _articleSummaryBase.ContainerArticleChildren != null)
                {
                    if (_isTentConfigurator)
                    {
                        // Stored dimensions are shown divided by 100 with three decimals, and Save
                        // multiplies the parsed text by 100 again. For example, a stored Width of
                        // 250 shows as 2.500.
                        TextBoxWidth.Text = (_articleSummaryBase.Width / 100).ToString("N3");
                        TextBoxHeight.Text = (_articleSummaryBase.Height / 100).ToString("N3");
                        TextBoxDepth.Text = (_articleSummaryBase.Length / 100).ToString("N3");
                        TextBoxSideWidth.Text = (_articleSummaryBase.SideWidth / 100).ToString("N3");
                        TextBoxGridDimension.Text = (_articleSummaryBase.GridDimension / 100).ToString("N3");
                        TextBoxSubstructureGridDimensionX.Text = (_articleSummaryBase.SubstructureGridDimensionX / 100).ToString("N3");
                        TextBoxSubstructureGridDimensionY.Text = (_articleSummaryBase.SubstructureGridDimensionY / 100).ToString("N3");

                        // Copies the raw stored values into the configuration. CalculateDimensions
                        // at the end of the handler overwrites them with the values parsed back
                        // from the text boxes.
                        _caseConfiguratorConfiguration.Width = _articleSummaryBase.Width;
                        _caseConfiguratorConfiguration.Height = _articleSummaryBase.Height;
                        _caseConfiguratorConfiguration.Depth = _articleSummaryBase.Length;
                        _caseConfiguratorConfiguration.SideWidth = _articleSummaryBase.SideWidth;
                        _caseConfiguratorConfiguration.GridDimension = _articleSummaryBase.GridDimension;
                        _caseConfiguratorConfiguration.SubstructureGridDimensionX = _articleSummaryBase.SubstructureGridDimensionX;
                        _caseConfiguratorConfiguration.SubstructureGridDimensionY = _articleSummaryBase.SubstructureGridDimensionY;
                    }
                    else
                    {
                        // Case mode uses the separate Case* dimensions and also shows the stored
                        // case weight. UpdateTotalValues later overwrites that weight field with
                        // the sum over the positions.
                        TextBoxWidth.Text = (_articleSummaryBase.CaseWidth / 100).ToString("N3");
                        TextBoxHeight.Text = (_articleSummaryBase.CaseHeight / 100).ToString("N3");
                        TextBoxDepth.Text = (_articleSummaryBase.CaseLength / 100).ToString("N3");
                        TextBoxTotalWeightSingle.Text = _articleSummaryBase.CaseWeight.ToString("N2");

                        _caseConfiguratorConfiguration.Width = _articleSummaryBase.CaseWidth;
                        _caseConfiguratorConfiguration.Height = _articleSummaryBase.CaseHeight;
                        _caseConfiguratorConfiguration.Depth = _articleSummaryBase.CaseLength;
                    }

                    // A new list replaces the previous positions entirely, so positions that were
                    // added before picking this base are dropped.
                    List<CaseConfiguratorPosition> caseConfiguratorPositions = new List<CaseConfiguratorPosition>();
                    // Children are taken in DisplayOrder, and each position keeps that value as
                    // PositionOrder, which UpdateData sorts by.
                    foreach (var container in _articleSummaryBase.ContainerArticleChildren.ToList().OrderBy(c => c.DisplayOrder).ToList())
                    {
                        CaseConfiguratorPosition caseConfiguratorPosition = CaseConfiguratorController.ConvertArticleSummaryToCaseConfigurationPosition(container.ChildSummary);
                        caseConfiguratorPositions.Add(caseConfiguratorPosition);

                        // Positions loaded in tent mode are marked as not case positions; in case
                        // mode they are marked as case positions.
                        if (_isTentConfigurator)
                            caseConfiguratorPosition.IsCase = false;
                        else
                            caseConfiguratorPosition.IsCase = true;
                        // The link to the stored child lets a later delete mark the child itself,
                        // and lets Save hand it back to ArticleController.SetArticlePieces.
                        caseConfiguratorPosition.ContainerArticleChild = container;
                        caseConfiguratorPosition.PositionOrder = container.DisplayOrder;
                        if (!String.IsNullOrEmpty(container.Info))
                        {
                            caseConfiguratorPosition.ArticleInfo = container.Info;
                        }

                        // Without a stored formula, the fixed quantity becomes the formula text.
                        // For example, Quantity 4 turns into the formula "4".
                        if (string.IsNullOrEmpty(container.AmountFormula))
                        {
                            caseConfiguratorPosition.PositionAmountFormula = container.Quantity.ToString();
                        }
                        else
                        {
                            caseConfiguratorPosition.PositionAmountFormula = container.AmountFormula;
                        }
                        caseConfiguratorPosition.ArticleSetupTime1 = container.SetupTime1;
                        caseConfiguratorPosition.ArticleSetupTime2 = container.SetupTime2;
                       
                        // A selected hire status overrides each child's own setup time price. With
                        // nothing selected, the child's stored price is kept.
                        HireStatus _hireStatus = this.ComboBoxHireStatus.SelectedItem as HireStatus;
                        if (_hireStatus != null)
                        {
                            caseConfiguratorPosition.ArticlePriceSetupTimeSingle = _hireStatus.SetupTimePrice;
                        }
                        else
                        {
                            caseConfiguratorPosition.ArticlePriceSetupTimeSingle = container.SetupTimePrice;
                        }
                        caseConfiguratorPosition.IsCharged = container.IsCharged;
                       
                    }
                    
                    _caseConfiguratorConfiguration.CaseConfiguratorPositions = caseConfiguratorPositions;
                }

                // Fills the property-value form for the base article using its article type. In
                // tent mode, Save writes these values back.
                this.PropertyValueUserControlSummaries.AugmentForm(_articleSummaryBase, DataWarehouse.Models.Enum.OwnerType.ArticleSummary, _articleSummaryBase.ArticleType.NumericValue);

                // Parses the dimension boxes that were just filled. If all of them parse, this
                // updates the area and circumferences and runs UpdateData, which recalculates the
                // new positions.
                this.CalculateDimensions();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion event handling
        /// <summary>
        /// Applies the setup time price of the newly selected hire status to the positions and
        /// recalculates. Clearing the selection leaves the prices as they are.
        /// </summary>
        private void ComboBoxHireStatus_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                HireStatus _hireStatus = this.ComboBoxHireStatus.SelectedItem as HireStatus;
                if (_hireStatus != null)
                {
                    // Applies the price to every position, including soft-deleted ones. Those are
                    // still saved, so their stored setup time price changes as well.
                    foreach (CaseConfiguratorPosition position in this._caseConfiguratorConfiguration.CaseConfiguratorPositions)
                    {
                        position.ArticlePriceSetupTimeSingle = _hireStatus.SetupTimePrice;
                    }

                    this.CalculateDimensions();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        /// <summary>
        /// Opens a multi-select article chooser and adds one position for each chosen article, then
        /// recalculates.
        /// </summary>
        private void ButtonAddArticle_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                List<ArticleType> AddArticleTypes = new List<ArticleType>() { ArticleType.Selling, ArticleType.Consumable, ArticleType.Stockless, ArticleType.Rental };

                // Unlike the base article picker, this also allows regular articles, so the
                // configuration can hold plain articles as well as nested containers.
                List<ArticleVariation> articleVariations = new List<ArticleVariation>() { ArticleVariation.Regular, ArticleVariation.Container };
                

                IArticleChooseHandler articleChooseHandler = Di.Get<IArticleChooseManager>().CreateNewArticleChooseHandler(this._dataCollection, articleVariations, AddArticleTypes, true);

                articleChooseHandler.Owner = this;
                articleChooseHandler.IsMultiselect = true;

                articleChooseHandler.ShowDialog();

                // Closing the chooser without saving, or getting back no selection, leaves the
                // positions unchanged.
                if (articleChooseHandler.Saved && articleChooseHandler.CurrentArticleSummaries != null)
                {
                    foreach (ArticleSummary summary in articleChooseHandler.CurrentArticleSummaries)
                    {
                        CaseConfiguratorPosition caseConfiguratorPosition = CaseConfiguratorController.ConvertArticleSummaryToCaseConfigurationPosition(summary);
                        HireStatus _hireStatus = this.ComboBoxHireStatus.SelectedItem as HireStatus;
                        if(_hireStatus != null)
                        {
                            caseConfiguratorPosition.ArticlePriceSetupTimeSingle = _hireStatus.SetupTimePrice;
                        }
                        
                        // New positions are appended. UpdateData then orders the list by
                        // PositionOrder, and because LINQ's OrderBy is stable, positions with
                        // equal order values keep their insertion order.
                        _caseConfiguratorConfiguration.CaseConfiguratorPositions.Add(caseConfiguratorPosition);
                    }

                    this.UpdateData();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Toggles whether the clicked position is charged, then recalculates the positions and
        /// totals.
        /// </summary>
        private void ImageCharged_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The clicked image is bound to its position through its DataContext. Clicks on
                // anything not bound to a CaseConfiguratorPosition are ignored.
                Image buttonDelete = sender as Image;

                if (buttonDelete != null)
                {
                    object dataObject = buttonDelete.DataContext;

                    if (dataObject != null)
                    {
                        CaseConfiguratorPosition caseConfiguratorPosition = dataObject as CaseConfiguratorPosition;

                        if (caseConfiguratorPosition != null)
                        {
                            caseConfiguratorPosition.IsCharged = !caseConfiguratorPosition.IsCharged;
                            this.UpdateData();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Soft-deletes the clicked position. It stays in the configuration so that Save can pass
        /// the deletion on, but UpdateData hides it and leaves it out of the totals.
        /// </summary>
        private void ButtonDeleteMicro_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                ButtonDeleteMicro buttonDelete = sender as ButtonDeleteMicro;

                if (buttonDelete != null)
                {
                    object dataObject = buttonDelete.DataContext;

                    if (dataObject != null)
                    {
                        CaseConfiguratorPosition caseConfiguratorPosition = dataObject as CaseConfiguratorPosition;

                        if (caseConfiguratorPosition != null)
                        {
                            // A zero formula and amount keep the position from adding anything to
                            // the sums before it is filtered out.
                            caseConfiguratorPosition.IsDeleted = true;
                            caseConfiguratorPosition.PositionAmountFormula = "0";
                            caseConfiguratorPosition.PositionAmountCalculated = 0;

                            // Only positions loaded from the base article have a stored child. For
                            // those, the child is marked deleted with quantity 0 and is no longer
                            // optional.
                            if (caseConfiguratorPosition.ContainerArticleChild != null)
                            {
                                caseConfiguratorPosition.ContainerArticleChild.IsDeleted = true;
                                caseConfiguratorPosition.ContainerArticleChild.AmountFormula = "0";
                                caseConfiguratorPosition.ContainerArticleChild.Quantity = 0;
                                caseConfiguratorPosition.ContainerArticleChild.IsOptional = false;
                            }

                            
                            this.UpdateData();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Always stores a new article, even when a base article is loaded. A second click with an
        /// unchanged name fails validation, because the article from the first click is already in
        /// ArticleSummaries under that name.
        /// </summary>
        private void ButtonConvertToArticle_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Save(true);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Template for a new container article: Rental in tent mode, Selling otherwise, with no
        /// stock management. It is marked as loaded.
        /// </summary>
        private ArticleSummary CreateNewCaseArticleSummary()
        {
            ArticleSummary _ArticleSummary = new ArticleSummary();
            _ArticleSummary.IsLoaded = true;
            if (_isTentConfigurator)
                _ArticleSummary.ArticleType = ArticleType.Rental;
            else
                _ArticleSummary.ArticleType = ArticleType.Selling;
            _ArticleSummary.ArticleVariation = ArticleVariation.Container;
            _ArticleSummary.ManagementType = ArticleManagementType.NoManagement;

            return _ArticleSummary;
        }
       
        /// <summary>
        /// The three dimension boxes recalculate when they lose focus. Nothing changes unless every
        /// dimension box holds a valid decimal.
        /// </summary>
        private void TextBoxWidth_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                CalculateDimensions();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void TextBoxHeight_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                CalculateDimensions();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void TextBoxDepth_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                CalculateDimensions();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Parses the seven dimension boxes, computes the area and both circumferences, stores
        /// everything in the configuration, shows the results and runs UpdateData so that the
        /// positions are recalculated with the new dimensions.
        /// </summary>
        private void CalculateDimensions()
        {
            decimal width = default(decimal);
            decimal height = default(decimal);
            decimal depth = default(decimal);
            decimal sideWidth = default(decimal);
            decimal gridDimension = default(decimal);
            decimal substructureGridDimensionX = default(decimal);
            decimal substructureGridDimensionY = default(decimal);

            // If any of the seven boxes fails to parse under the current culture, for example an
            // empty tent-only box, the whole method does nothing: no values, no display update and
            // no recalculation.
            if (decimal.TryParse(TextBoxWidth.Text, out width) && decimal.TryParse(TextBoxHeight.Text, out height) && decimal.TryParse(TextBoxDepth.Text, out depth) && decimal.TryParse(TextBoxSideWidth.Text, out sideWidth) && decimal.TryParse(TextBoxGridDimension.Text, out gridDimension) && decimal.TryParse(TextBoxSubstructureGridDimensionX.Text, out substructureGridDimensionX) && decimal.TryParse(TextBoxSubstructureGridDimensionY.Text, out substructureGridDimensionY))
            {
                decimal area = default(decimal);

                // The area formula depends on the mode, matching the different area tooltips set
                // in Constructor.
                if (_isTentConfigurator)
                {
                    area = CaseConfiguratorController.CalculateAreaForTent(width, depth, height);
                }
                else
                {
                    area = CaseConfiguratorController.CalculateArea(width, depth, height);
                }
                
                // The circumferences are calculated in both modes, even though tent mode hides
                // their fields.
                decimal circumference1 = CaseConfiguratorController.CalculateCircumference1(width, height);
                decimal circumference2 = CaseConfiguratorController.CalculateCircumference2(width, depth);

                // These values are the shown figures, not the stored ones multiplied by 100 that
                // Save writes to the article.
                this._caseConfiguratorConfiguration.Width = width;
                this._caseConfiguratorConfiguration.Height = height;
                this._caseConfiguratorConfiguration.Depth = depth;
                this._caseConfiguratorConfiguration.SideWidth = sideWidth;
                this._caseConfiguratorConfiguration.GridDimension = gridDimension;
                this._caseConfiguratorConfiguration.SubstructureGridDimensionX = substructureGridDimensionX;
                this._caseConfiguratorConfiguration.SubstructureGridDimensionY = substructureGridDimensionY;
                this._caseConfiguratorConfiguration.Area = area;
                this._caseConfiguratorConfiguration.Circumference1 = circumference1;
                this._caseConfiguratorConfiguration.Circumference2 = circumference2;

                // The calculated fields are shown first, then UpdateData recalculates the
                // positions with the configuration updated above.
                RenderCalculatedDimensions();

                this.UpdateData();
            }
        }

        /// <summary>
        /// Shows the configuration's area and circumferences with three decimals.
        /// </summary>
        private void RenderCalculatedDimensions()
        {
            TextBoxArea.Text = this._caseConfiguratorConfiguration.Area.ToString("N3");
            TextBoxCircumference1.Text = this._caseConfiguratorConfiguration.Circumference1.ToString("N3");
            TextBoxCircumference2.Text = this._caseConfiguratorConfiguration.Circumference2.ToString("N3");
        }

        /// <summary>
        /// Recalculates every position against the current configuration and property values,
        /// rebinds the visible positions and refreshes the totals. Any exception is logged.
        /// </summary>
        private void UpdateData()
        {
            try
            {
                // Blocks Position_TextBox_LostFocus from starting UpdateData again while the bound
                // rows are rebuilt. It is cleared at the end of the try block.
                _locked = true;
                // A null or empty list becomes a new empty list and is not recalculated, so the
                // totals come out as zero.
                if (_caseConfiguratorConfiguration.CaseConfiguratorPositions == null || _caseConfiguratorConfiguration.CaseConfiguratorPositions.Count == 0)
                {
                    _caseConfiguratorConfiguration.CaseConfiguratorPositions = new List<CaseConfiguratorPosition>();
                }
                else
                {
                    // Recalculates on a copy sorted by PositionOrder together with the property
                    // values currently in the form. The sorted copy then replaces the
                    // configuration's list, so later code sees positions in display order.
                    List<CaseConfiguratorPosition> caseConfiguratorPositions = _caseConfiguratorConfiguration.CaseConfiguratorPositions.OrderBy(p => p.PositionOrder).ToList();
                    List<PropertyValue> propertyValues = PropertyValueUserControlSummaries.PropertyValues;
                    CaseConfiguratorController.ReCalculateValues(_caseConfiguratorConfiguration, caseConfiguratorPositions, propertyValues);
                    _caseConfiguratorConfiguration.CaseConfiguratorPositions = caseConfiguratorPositions;
                }


                
                // Only positions that are not soft-deleted are shown. The source is a LINQ query
                // over the list and is evaluated when the control enumerates it.
                ItemsControlCaseConfiguratorPositions.ItemsSource = _caseConfiguratorConfiguration.CaseConfiguratorPositions.Where(ccp => ccp.IsDeleted == false);
                // Forces the items control to enumerate again, so that values changed on the same
                // position objects appear in the rows.
                ItemsControlCaseConfiguratorPositions.Items.Refresh();

                // Totals are computed after the positions, because they sum the per-position
                // totals that the recalculation just produced.
                UpdateTotalValues(_caseConfiguratorConfiguration);

                _locked = false;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Computes the price and weight figures for one unit and, using the amount box, for all
        /// units, then writes both sets into the value grids. The margin and discount are read from
        /// the numeric controls.
        /// </summary>
        private void UpdateTotalValues(CaseConfiguratorConfiguration caseConfiguratorConfiguration)
        {
            // totalAreaPerm holds the sum of ArticleSetupTimeTotal and is shown as setup time.
            // totalWeightKg holds the summed weight.
            decimal totalAreaPerm = default(decimal);
            decimal totalWeightKg = default(decimal);

            // The configuration's stored totals are reset first, so without positions the display
            // shows zeros.
            caseConfiguratorConfiguration.TotalPurchasingPrice = 0;
            caseConfiguratorConfiguration.TotalSellingPriceBeforeDiscount = 0;
            decimal totalSellingPriceAfterDiscount = default(decimal);
            decimal totalNetContributionMargin = default(decimal);
            decimal totalNetContributionMarginFactor = default(decimal);

            int amountTotal = 0;
            caseConfiguratorConfiguration.TotalSetupTime = 0;
            decimal totalSetupTime = default(decimal);
            decimal totalPurchasingPrice = default(decimal);
            decimal totalSellingPriceBeforeDiscount2 = default(decimal);
            decimal totalSellingPriceAfterDiscount2 = default(decimal);
            decimal totalNetContributionMargin2 = default(decimal);
            decimal totalNetContributionMarginFactor2 = default(decimal);

            if (caseConfiguratorConfiguration != null && caseConfiguratorConfiguration.CaseConfiguratorPositions != null)
            {
                // Soft-deleted positions count toward none of the sums.
                var activePositions = caseConfiguratorConfiguration.CaseConfiguratorPositions.Where(ccp => ccp.IsDeleted == false);

                totalAreaPerm = activePositions.Sum(c => c.ArticleSetupTimeTotal);
                totalWeightKg = activePositions.Sum(c => c.ArticleWeightTotal);
                caseConfiguratorConfiguration.TotalPurchasingPrice = activePositions.Sum(c => c.PositionPurchasePriceTotal);

                // The selling price is calculated so that the target margin is part of it. For
                // example, a purchasing price of 80 with a 20 % margin gives 80 / 0.8 = 100. A
                // margin of exactly 100 would divide by zero, so in that case the price stays 0.
                if ((1 - this.NumericTargetMargin.Value / 100) != 0)
                {
                    caseConfiguratorConfiguration.TotalSellingPriceBeforeDiscount = caseConfiguratorConfiguration.TotalPurchasingPrice / (1 - this.NumericTargetMargin.Value / 100);
                }

                // With the example price of 100 and a 10 % discount this gives 90. The
                // contribution margin is then 90 - 80 = 10, and the factor is 90 / 80 = 1.125,
                // shown as 1.13.
                totalSellingPriceAfterDiscount = caseConfiguratorConfiguration.TotalSellingPriceBeforeDiscount * (1 - this.NumericDiscount.Value / 100);
                totalNetContributionMargin = totalSellingPriceAfterDiscount - caseConfiguratorConfiguration.TotalPurchasingPrice;
                // Without a purchasing price the factor stays 0 instead of dividing by zero.
                if (caseConfiguratorConfiguration.TotalPurchasingPrice != 0)
                {
                    totalNetContributionMarginFactor = totalSellingPriceAfterDiscount / caseConfiguratorConfiguration.TotalPurchasingPrice;
                }

                // The all-units figures need a whole number in the amount box. If it is empty or
                // not an integer, they all stay 0. With the example above and an amount of 3, the
                // purchasing price is 240, the selling price 300 before and 270 after discount,
                // and the margin 30.
                if (int.TryParse(this.TextBoxTotalAmount.Text, out amountTotal))
                {
                    caseConfiguratorConfiguration.TotalSetupTime = (amountTotal * totalAreaPerm);
                    // totalSetupTime is the amount times the summed weight and is shown in the
                    // total weight box.
                    totalSetupTime = (amountTotal * totalWeightKg);
                    totalPurchasingPrice = amountTotal * caseConfiguratorConfiguration.TotalPurchasingPrice;
                    totalSellingPriceBeforeDiscount2 = amountTotal * caseConfiguratorConfiguration.TotalSellingPriceBeforeDiscount;
                    totalSellingPriceAfterDiscount2 = amountTotal * totalSellingPriceAfterDiscount;
                    totalNetContributionMargin2 = amountTotal * totalNetContributionMargin;
                    if (caseConfiguratorConfiguration.TotalPurchasingPrice != 0)
                    {
                        totalNetContributionMarginFactor2 = totalSellingPriceAfterDiscount2 / totalPurchasingPrice;
                    }
                }
            }
         
            // The setup time is divided by 60 before it is shown with two decimals. For example,
            // 90 gives 1.50.
            TextBoxTotalSetupTimeSingle.Text = (totalAreaPerm / 60).ToString("N2");
            TextBoxTotalWeightSingle.Text = totalWeightKg.ToString("N3");
            TextBoxTotalPurchasingPriceSingle.Text = caseConfiguratorConfiguration.TotalPurchasingPrice.ToString("N2");
            TextBoxTotalTargetMarginSingle.Text = this.NumericTargetMargin.Value.ToString("N2");
            TextBoxTotalNetSalesPriceBeforeDiscountSingle.Text = caseConfiguratorConfiguration.TotalSellingPriceBeforeDiscount.ToString("N2");
            TextBoxTotalDiscountSingle.Text = this.NumericDiscount.Value.ToString("N2");
            TextBoxTotalNetSalesPriceAfterDiscountSingle.Text = totalSellingPriceAfterDiscount.ToString("N2");
            TextBoxTotalNetContributionMarginSingle.Text = totalNetContributionMargin.ToString("N2");
            TextBoxTotalNetContributionMarginFactorSingle.Text = totalNetContributionMarginFactor.ToString("N2");

            // The configuration's TotalSetupTime is the amount times the per-unit setup time, also
            // divided by 60 for display.
            TextBoxTotalSetupTime.Text = (caseConfiguratorConfiguration.TotalSetupTime / 60).ToString("N2");
            TextBoxTotalWeight.Text = totalSetupTime.ToString("N3");
            TextBoxTotalPurchasingPrice.Text = totalPurchasingPrice.ToString("N2");
            TextBoxTotalTargetMargin.Text = this.NumericTargetMargin.Value.ToString("N2");
            TextBoxTotalNetSalesPriceBeforeDiscount.Text = totalSellingPriceBeforeDiscount2.ToString("N2");
            TextBoxTotalDiscount.Text = this.NumericDiscount.Value.ToString("N2");
            TextBoxTotalNetSalesPriceAfterDiscount.Text = totalSellingPriceAfterDiscount2.ToString("N2");
            TextBoxTotalNetContributionMargin.Text = totalNetContributionMargin2.ToString("N2");
            TextBoxTotalNetContributionMarginFactor.Text = totalNetContributionMarginFactor2.ToString("N2");
        }

        /// <summary>
        /// Changing the amount, margin or discount only recalculates the totals. The positions do
        /// not depend on these values here.
        /// </summary>
        private void TextBoxTotalAmount_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                UpdateTotalValues(_caseConfiguratorConfiguration);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void NumericTargetMargin_ValueChanged(object sender, decimal e)
        {
            try
            {
                UpdateTotalValues(_caseConfiguratorConfiguration);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void NumericDiscount_ValueChanged(object sender, decimal e)
        {
            try
            {
                UpdateTotalValues(_caseConfiguratorConfiguration);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Focus leaving a text box in a position row recalculates everything, unless UpdateData is
        /// already running.
        /// </summary>
        private void Position_TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!_locked)
                {
                    this.UpdateData();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Both conversion buttons use CreateProcess with their process variation.
        /// </summary>
        private void ButtonConvertToOffer_Click(object sender, RoutedEventArgs e)
        {
            try
            {             
                CreateProcess(ProcessVariation.Offer);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonConvertToConfirmation_Click(object sender, RoutedEventArgs e)
        {
            try
            {            
                CreateProcess(ProcessVariation.Confirmation);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        /// <summary>
        /// Saves the configuration into the base article, makes sure there is a customer, asks for
        /// working days in tent mode, and then creates and opens a new process of the given
        /// variation. It stops after saving if validation fails or if no customer is chosen.
        /// </summary>
        private void CreateProcess(ProcessVariation variation)
        {
            // Saving first means the process is built from the stored article. When validation
            // fails, nothing else happens.
            if (this.Save(false))
            {
                // Without a customer, the person chooser opens. Closing it without saving leaves
                // _customer null, and then no process is created.
                if (this._customer == null)
                {
                    IPersonChooseHandler personChooseHandler = Di.Get<IPersonChooseManager>().CreateNewPersonChooseHandler(this._dataCollection, PersonType.Customer, null, null, ProcessType.SellingProcess);
                    personChooseHandler.ForProcessVariation = variation;
                    personChooseHandler.Owner = this;

                    personChooseHandler.ShowDialog();

                    if (personChooseHandler.Saved)
                    {
                        DataWarehouse.Models.Storable.Person _customer2 = PersonSynchronizeController.ComposePerson(personChooseHandler.CurrentPerson, personChooseHandler.AlternateContact, personChooseHandler.AlternateAddress);
                        this.SetCustomer(_customer2);
                    }
                }

                if (_customer != null)
                {
                    List<WorkingDay> workingDays = new List<WorkingDay>();
                    // Only tent mode asks for working days. Closing that dialog without saving
                    // keeps the empty list, and the process is still created.
                    if (_isTentConfigurator)
                    {
                        WorkingDayHandler workingDayHandler = new WorkingDayHandler(_dataCollection, _dataCollection.CurrentClient, _customer, workingDays, true);
                        workingDayHandler.Owner = this;
                        workingDayHandler.ShowDialog();
                        if (workingDayHandler.Saved)
                        {
                            workingDays = workingDayHandler.WorkingDays;
                        }
                          
                    }

                    // The loading indicator is shown before the process is built and opened.
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator, null, null, null, null);
                    // The customer's target margin and discount are overwritten with the values
                    // from the form before the process is built.
                    _customer.TargetMargin = NumericTargetMargin.Value;
                    _customer.DiscountSaleMaterial = NumericDiscount.Value;
                    decimal amountTotal = default(decimal);
                    // An amount that fails to parse stays 0 and is passed on as it is.
                    decimal.TryParse(TextBoxTotalAmount.Text, out amountTotal);
                    var _process = CaseConfiguratorController.CreateProcess(this._dataCollection, this._caseConfiguratorConfiguration, variation, this._customer, this._articleSummaryBase,  amountTotal, _isTentConfigurator, workingDays);
                    Di.Get<IProcessHandlerManager>().OpenProcess(this, this._dataCollection, _process, true, false, false);
                }
                // Recalculates after the dialogs, whether or not a process was created.
                UpdateData();

            }
        }

        /// <summary>
        /// Saves the configuration, stores the positions that will be added to the process in
        /// NewPositions and closes the window. Validation failure keeps the window open.
        /// </summary>
        private void ButtonAddToProcess_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.Save(false))
                {
                    // The process's person takes on the margin and discount from the form, if the
                    // process has one.
                    if (_process.Person != null)
                    {
                        _process.Person.TargetMargin = NumericTargetMargin.Value;
                        _process.Person.DiscountSaleMaterial = NumericDiscount.Value;
                    }
                    decimal amountTotal = default(decimal);
                    decimal.TryParse(TextBoxTotalAmount.Text, out amountTotal);
                    // The positions are only created here and handed to the caller through
                    // NewPositions. This handler does not add them to the process.
                    this.NewPositions = CaseConfiguratorController.CreatePositions(this._dataCollection, this._caseConfiguratorConfiguration, this._process, this._articleSummaryBase, amountTotal, _isTentConfigurator);


                    this.Close();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Checks that the name is not empty and not already used. Each failed check shows its own
        /// popup, so both may appear.
        /// </summary>
        public bool ValidateForm(bool newArticle)
        {
            bool valid = true;

            if (string.IsNullOrEmpty(this.TextBoxName.Text))
            {
                valid = false;

                PopupControls.ShowValidationErrorPopup(this, this._dataCollection, this._dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
            }

            // Compares names case-insensitively against all article summaries. For a new article
            // any match fails. For an existing one, only articles other than the base do.
            if (this._dataCollection.ArticleSummaries.Any(s => string.Compare(s.Name, this.TextBoxName.Text, true) == 0
                                                              && (newArticle || (s != this._articleSummaryBase))))
            {
                valid = false;

                PopupControls.ShowValidationErrorPopup(this, this._dataCollection, this._dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageNameExists"));
            }

            return valid;
        }

        /// <summary>
        /// Save article
        /// </summary>
        /// <param name="newArticle">create new article if true, otherwise save to existing article</param>
        /// <returns></returns>
        public bool Save(bool newArticle)
        {
            // Stays false when validation fails, and then nothing is stored.
            bool succcess = false;

            // Without a base article there is nothing to update, so a new article is created
            // whatever the caller asked for.
            if (this._articleSummaryBase == null)
            {
                newArticle = true;
            }

            if (this.ValidateForm(newArticle))
            {
                var _articleSummary = this._articleSummaryBase;

                if (newArticle)
                {
                    _articleSummary = this.CreateNewCaseArticleSummary();
                }

                // The plain name is also used as the translated name and as the formatted name.
                _articleSummary.Name = this.TextBoxName.Text;
                _articleSummary.NameTranslated = _articleSummary.Name;
                _articleSummary.FormattedNameTranslated = DataWarehouse.Controller.Extensions.GetFormattedRtfString(_articleSummary.Name, true);

                // Stores the group currently selected in the combo box on the article.
                ArticleGroup articleGroup = BaseArticleGroupHierachyController.GetSelectedGroup<ArticleGroup>(this.ComboBoxArticleGroup);
                _articleSummary.ArticleGroup = articleGroup;

                // Boxes that fail to parse leave their dimension at 0, so unlike
                // CalculateDimensions, saving never stops on a bad number.
                decimal width = default(decimal);
                decimal.TryParse(this.TextBoxWidth.Text, out width);
                decimal height = default(decimal);
                decimal.TryParse(this.TextBoxHeight.Text, out height);
                decimal depth = default(decimal);
                decimal.TryParse(this.TextBoxDepth.Text, out depth);
                decimal sideWith = default(decimal);
                decimal.TryParse(this.TextBoxSideWidth.Text, out sideWith);
                decimal gridDimension = default(decimal);
                decimal.TryParse(this.TextBoxGridDimension.Text, out gridDimension);
                decimal substructureGridDimensionX = default(decimal);
                decimal.TryParse(this.TextBoxSubstructureGridDimensionX.Text, out substructureGridDimensionX);
                decimal substructureGridDimensionY = default(decimal);
                decimal.TryParse(this.TextBoxSubstructureGridDimensionY.Text, out substructureGridDimensionY);

                // The shown values are multiplied by 100 for storage, the reverse of the loading
                // handler. For example, 2.500 is stored as 250.
                if (_isTentConfigurator)
                {
                    _articleSummary.Width = width * 100;
                    _articleSummary.Height = height * 100;
                    _articleSummary.Length = depth * 100;
                    _articleSummary.SideWidth = sideWith * 100;
                    _articleSummary.GridDimension = gridDimension * 100;
                    _articleSummary.SubstructureGridDimensionX = substructureGridDimensionX * 100;
                    _articleSummary.SubstructureGridDimensionY = substructureGridDimensionY * 100;

                    // The generic property values are saved only in tent mode, where their panel
                    // is visible.
                    this.PropertyValueUserControlSummaries.Save(_articleSummary);
                }
                else
                {
                    _articleSummary.CaseWidth = width * 100;
                    _articleSummary.CaseHeight = height * 100;
                    _articleSummary.CaseLength = depth * 100;
                }

                // Builds one view model per position, including soft-deleted ones, so that
                // SetArticlePieces can mark their stored children as deleted.
                List<ContainerChildrenViewModel> containers = new List<ContainerChildrenViewModel>();
                foreach (CaseConfiguratorPosition _position in _caseConfiguratorConfiguration.CaseConfiguratorPositions)
                {
                    ContainerChildrenViewModel container = new ContainerChildrenViewModel(_articleSummary);
                    container.ContainerArticleChild = _position.ContainerArticleChild;
                    container.ArticleSummary = _position.ArticleSummary;
                    container.IsDeleted = _position.IsDeleted;
                    container.Quantity = _position.PositionAmountCalculated;
                    // A position that is still active but calculates to quantity 0 is saved as
                    // optional. Deleted positions and positions with a quantity are not optional.
                    if (container.Quantity == 0 && container.IsDeleted == false)
                    {
                        container.IsOptional = true;
                    }
                    else
                    {
                        container.IsOptional = false;
                    }
                    // Display order, price, info, formula, setup times and the charged flag are
                    // copied from the position, so reloading this article restores the same
                    // positions.
                    container.DisplayOrder = _position.PositionOrder;
                    container.SinglePriceOverwritten = _position.ArticlePriceSingle;
                    container.Info = _position.ArticleInfo;
                    container.AmountFormula = _position.PositionAmountFormula;
                    container.SetupTime1 = _position.ArticleSetupTime1;
                    container.SetupTime2 = _position.ArticleSetupTime2;
                    container.SetupTimePrice = _position.ArticlePriceSetupTimeSingle;
                    container.IsCharged = _position.IsCharged;
                    containers.Add(container);
                }
                
                // Turns the view models into the article's container children before anything is
                // stored.
                ArticleController.SetArticlePieces(_articleSummary, null, containers, true);
                
                // The article is stored first, then each of its container children.
                StoringProcessor.HandleStorable(_articleSummary);
                foreach(var child in _articleSummary.ContainerArticleChildren)
                {
                    StoringProcessor.HandleStorable(child);
                }

                // Only a new article is added to the shared list and shown in the article tab.
                // That is also what lets ValidateForm detect its name afterwards.
                if (newArticle)
                {
                    _dataCollection.ArticleSummaries.Add(_articleSummary);

                    Di.Get<ITabManager>().RefreshDataGrid(TabManagerTabs.Article);
                }

                succcess = true;
                // The saved article becomes the base, so later Save(false) calls, Apply or the
                // conversions update it instead of creating another article.
                this._articleSummaryBase = _articleSummary;
                this._articleSummaryBase.TrackPropertyChanged = true;
                this.UpdateData();
            }

            return succcess;
        }
        /// <summary>
        /// Closes the window only after a successful save.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.Save(false))
                {
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Undoes the tracked changes on the base article, if there is one, and closes without
        /// saving.
        /// </summary>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this._articleSummaryBase?.ResetChanges();
                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Saves into the base article, or a new one when there is none, and keeps the window open.
        /// </summary>
        private void ButtonApply_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Save(false);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Stops the loading indicator once the window has loaded and brings the window to the
        /// front.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen();

                this.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Hands the focus back to the owner window when there is one.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                if (this.Owner != null)
                {
                    this.Owner.Activate();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Removes the handler added in Constructor, so the article selection no longer calls into
        /// this window.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (ArticleSelectionUserControl != null)
                {
                    ArticleSelectionUserControl.ArticleSummaryChanged -= ArticleSelectionUserControl_ArticleSummaryChanged;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        /// <summary>
        /// Lets the user choose a customer. It then always recalculates, even if the dialog was
        /// closed without saving.
        /// </summary>
        private void ButtonSelectPerson_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                IPersonChooseHandler personChooseHandler = Di.Get<IPersonChooseManager>().CreateNewPersonChooseHandler(this._dataCollection, DataWarehouse.Models.Enum.PersonType.Customer, null, null, DataWarehouse.Models.Enum.ProcessType.SellingProcess);
                personChooseHandler.ForProcessVariation = ProcessVariation.Confirmation;
                personChooseHandler.Owner = this;

                personChooseHandler.ShowDialog();

                if (personChooseHandler.Saved)
                {
                    // This local variable hides the _customer field. SetCustomer is what updates
                    // the field.
                    DataWarehouse.Models.Storable.Person _customer = PersonSynchronizeController.ComposePerson(personChooseHandler.CurrentPerson, personChooseHandler.AlternateContact, personChooseHandler.AlternateAddress);
                    this.SetCustomer(_customer);
                }
                UpdateData();
               
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Edits the current customer and applies the result if saved. It relies on _customer being
        /// set, which SetCustomer guarantees by disabling this button when there is no customer.
        /// </summary>
        private void ButtonEditCustomer_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                IStorableHandler<global::IxriNo.DataWarehouse.Models.Storable.Person> storableHandler = Di.Get<IPersonHandlerManager>().CreateNewPersonHandler(_dataCollection, _customer.PersonType, _customer);
                storableHandler.Owner = this;
                storableHandler.ShowDialog();

                if (storableHandler.Saved)
                {
                    this.SetCustomer(storableHandler.CurrentStorable);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Stores the customer and updates its display. Without a customer, margin and discount are
        /// set to 0 and locked along with the edit button. With one, they are unlocked and loaded
        /// from the customer.
        /// </summary>
        private void SetCustomer(global::IxriNo.DataWarehouse.Models.Storable.Person customer)
        {
            this._customer = customer;

            if (_customer == null)
            {
                this.TextBoxPerson.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeChoosePerson");
                this.NumericTargetMargin.Value = 0;
                this.NumericDiscount.Value = 0;
                this.ButtonEditCustomer.IsEnabled = false;
                this.NumericTargetMargin.IsEnabled = false;
                this.NumericDiscount.IsEnabled = false;
            }
            else
            {
                this.ButtonEditCustomer.IsEnabled = true;
                this.NumericTargetMargin.IsEnabled = true;
                this.NumericDiscount.IsEnabled = true;
                this.TextBoxPerson.Content = _customer.Name;
                this.NumericTargetMargin.Value = _customer.TargetMargin;
                this.NumericDiscount.Value = _customer.DiscountSaleMaterial;
            }
        }
    }
}
