/*
 * Lets the user pick article summaries to reserve for a process project, set a quantity for each
 * and, where shown, tick the individual article instances behind them. Initialize must run first
 * to store the DataCollection, translate labels, fill the filter combo boxes and build the grid
 * columns. AugmentForm then loads the project's existing reservations into a list of selection
 * helpers, which the filters narrow into the summary grid. Selecting a summary row feeds the
 * instance grid, where instances already held by other projects on overlapping working days are
 * blocked. Save writes the helpers back into the project's reservation lists.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for ArticleReservationsUserControl.xaml
    /// </summary>
    public partial class ArticleReservationsUserControl : UserControl
    {
        
        #region member
        
        /// <summary>
        /// Source of summaries, reservations, translations and grid column layout; set by
        /// Initialize and read by nearly every other method.
        /// </summary>
        DataCollection _dataCollection;
        RoutedCommand CommandSelectFilterBox = new RoutedCommand();


        ProcessProject _processProject;
        /// <summary>
        /// One helper per reservable summary: Content is the summary, Content2 the instances chosen
        /// for it, SelectedQuantity the reserved count. Stays null until AugmentForm runs, so
        /// filter or search events before then throw inside their handlers and are only logged.
        /// </summary>
        List<SelectionHelper<ArticleSummary, List<ArticleInstance>>> _articleSummarySelectionHelpers;
        /// <summary>
        /// Working days of the edited project, used to decide which other projects' reservations
        /// compete for the same instances.
        /// </summary>
        List<WorkingDay> _workingDays;

        bool _isReadOnly;
        /// <summary>
        /// Gates RenderDataGridArticles; while false the instance grid is never filled.
        /// </summary>
        bool _showArticleInstances;

        #endregion

        #region Constructors

        public ArticleReservationsUserControl()
        {
            InitializeComponent();
        }

        #endregion

        #region Initializing

        /// <summary>
        /// Expects to be called once, before AugmentForm, because the later methods rely on
        /// _dataCollection and on the grid columns built here.
        /// </summary>
        public void Initialize(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
            _workingDays = new List<WorkingDay>();

            // Collapses the instance label, grid and separator, so only the summary grid is
            // visible after initialization.
            HideArticleInstances();

            TranslateControls();
            TextBoxSearchFilterText.TranslateControls(dataCollection);
            // Article groups are ordered by SortNumber and then by name; trades by name only.
            ComboBoxArticleGroup.SetItems(dataCollection.ArticleGroups.OrderBy(ag => ag.SortNumber).ThenBy(ag => ag.Name).ToList());
            ComboBoxTrade.SetItems(dataCollection.Trades.OrderBy(t => t.Name).ToList());

            InitializeDataGridArticleSummaries();
            InitializeDataGridArticles();
            EnableRestrictionChecks();

            // Binds Ctrl+Return to a command that moves focus into the search text box.
            HandleCommandBindings();
        }

        private void HandleCommandBindings()
        {
            CommandBindings.Add(new CommandBinding(CommandSelectFilterBox, CommandSelectFilter_Executed));
            this.AddKeyGesture(Key.Return, ModifierKeys.Control, CommandSelectFilterBox);
        }

        private void CommandSelectFilter_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Only focus moves here; the search runs on Return in the box or on the search
                // button.
                TextBoxSearchFilterText.TextBoxSearch.Focus();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        void HideArticleInstances()
        {
            _showArticleInstances = false;

            LabelArticleInstances.Visibility = Visibility.Collapsed;
            DataGridArticles.Visibility = Visibility.Collapsed;
            SeperatorArticleInstances.Visibility = Visibility.Collapsed;
        }

        void InitializeDataGridArticleSummaries()
        {
            // Columns come from configuration, so changing ReservedArticleSummaryColumns changes
            // the grid without touching this class.
            List<GridColumnRepresentative> GridColumns = _dataCollection.Configuration.ReservedArticleSummaryColumns;

            DataGridControls.RenderDataGridColumns(DataGridArticleSummaries, GridColumns, true);
            // Adds an editable quantity column bound to SelectedQuantity at index 0, ahead of the
            // configured columns; its lost-focus handler writes the typed value back.
            DataGridArticleSummaries.Columns.Insert(0, DataGridFactory.CreateTextBoxColumn(_dataCollection.GetTranslation("GridAmount"), "SelectedQuantity", new RoutedEventHandler(DataGridArticleSummaries_TextBoxQuantityLostFocusOutput)));
        }

        void InitializeDataGridArticles()
        {
            List<GridColumnRepresentative> GridColumns = _dataCollection.Configuration.ReservedArticleColumns;

            DataGridControls.RenderDataGridColumns(DataGridArticles, GridColumns, true);
            // Adds a checkbox column at index 0 bound to IsSelected, enabled only while the row's
            // IsSelectable is true, with handlers that keep the summary's instance list in step.
            DataGridArticles.Columns.Insert(0, DataGridFactory.CreateCheckBoxColumn("IsSelected", new RoutedEventHandler(DatagridArticles_SelectionCheckBoxChecked), new RoutedEventHandler(DatagridArticles_SelectionCheckBoxUnchecked), enabledBinding: "IsSelectable"));
        }

        void TranslateControls()
        {
            ControlTranslator controlTranslator = ControlTranslator.Instance(_dataCollection);

            controlTranslator.TranslateLabel(LabelArticleSummaries, "FormArticleSummaries");
            controlTranslator.TranslateLabel(LabelArticleInstances, "FormArticles");
           
            controlTranslator.TranslateButton(ButtonSearch, "ButtonSearch");
            controlTranslator.TranslateButton(ButtonReset, "ButtonReset");
        }
        #endregion

        #region Methods

        /// <summary>
        /// ReadOnlyForm
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly)
        {
            // Stores the flag and locks both grids; the flag itself is not read again here.
            _isReadOnly = isReadOnly;

            this.DataGridArticleSummaries.IsReadOnly = isReadOnly;
            this.DataGridArticles.IsReadOnly = isReadOnly;
        }

        public void AugmentForm(ProcessProject processProject)
        {
            _processProject = processProject;
            // Takes the project's working days so the instance grid compares against the current
            // schedule.
            _workingDays = _processProject.WorkingDays;

            // Groups the project's existing reservations by summary Hashcode; indexing a lookup
            // with an unknown key gives an empty sequence, so FirstOrDefault returns null there.
            var reservedArticleSummaryLookup
                = processProject.ReservedArticles
                .ToLookup(ra => ra.ArticleSummary.Hashcode);

            // Keeps summaries flagged IsRestrictedDisposable plus any summary the project already
            // reserves. The preset quantity is the existing reservation's Quantity, or 0 when
            // there is none.
            _articleSummarySelectionHelpers
                = _dataCollection.ArticleSummaries
                .Where(a => a?.IsRestrictedDisposable == true
                    || reservedArticleSummaryLookup.Contains(a.Hashcode))
                .CreateSelectableObjectList<ArticleSummary, List<ArticleInstance>>(
                    a => reservedArticleSummaryLookup[a.Hashcode].FirstOrDefault()?.Quantity ?? 0m, 
                    null);

            // Seeds each helper's Content2 with a copy of the reserved instances, or an empty
            // list, so Content2 is non-null for every helper built here, which Save's AddRange
            // needs.
            _articleSummarySelectionHelpers
                .ForEach(sh => sh.Content2 = reservedArticleSummaryLookup[sh.Content.Hashcode]
                .FirstOrDefault()?.Articles.ToList() ?? new List<ArticleInstance>());
            
            // Shows the loaded helpers using whatever filter values the controls currently hold.
            RenderDataGridArticleSummaries();
        }

        protected void EnableRestrictionChecks()
        {
            // Each control is registered under a ProcessProject owner with its own key, letting
            // restriction rules act on the filter and button controls.
            RestrictionController.EnableRestrictionChecks(this.TextBoxSearchFilterText, OwnerType.ProcessProject, "SearchFilterText");
            RestrictionController.EnableRestrictionChecks(this.ComboBoxArticleGroup, OwnerType.ProcessProject, "ArticleGroup");
            RestrictionController.EnableRestrictionChecks(this.ComboBoxTrade, OwnerType.ProcessProject, "Trade");
            RestrictionController.EnableRestrictionChecks(this.ButtonSearch, OwnerType.ProcessProject, "ButtonSearch");
            RestrictionController.EnableRestrictionChecks(this.ButtonReset, OwnerType.ProcessProject, "ButtonTrade");
        }

        public void AugmentWorkingDays(List<WorkingDay> workingDays)
        {
            // Replacing the days changes which competing reservations overlap, so the instance
            // grid is rebuilt for the selected summary if there is one.
            _workingDays = workingDays;

            var articleSummaryHelper = DataGridArticleSummaries.SelectedItem as SelectionHelper<ArticleSummary, List<ArticleInstance>>;

            if (articleSummaryHelper is object)
                RenderDataGridArticles(articleSummaryHelper.Content, articleSummaryHelper.Content2);
        }
        void RenderDataGridArticleSummaries()
        {
            // The three filter values are combined with AND; an empty text or an unselected combo
            // box does not restrict.
            var filter = this.TextBoxSearchFilterText.Text;
            var articleGroup = ComboBoxArticleGroup.SelectedItem as ArticleGroup;
            var trade = ComboBoxTrade.SelectedItem as Trade;

            Wildcard filterWildcard = null;

            // A Wildcard is built only for non-empty text, so the text check is skipped entirely
            // otherwise.
            if (!string.IsNullOrEmpty(filter))
            {
                filterWildcard = new Wildcard(filter);
            }

            // Filters the full helper list each time, so earlier filtering never loses helpers or
            // their edited quantities.
            var items = _articleSummarySelectionHelpers
                .Where(sh => filterWildcard is null || sh.Content.ArticleSummaryContainValue(filterWildcard))
                .Where(sh => articleGroup is null || sh.Content.ArticleGroup == articleGroup)
                .Where(sh => trade is null || sh.Content.Trade == trade)
                .ToList();

            // The grid is detached from its old list before the new one is bound. Rows are ordered
            // by quantity descending and then by name, so quantities 0, 5 and 3 appear as 5, 3, 0
            // and reserved items lead.
            DataGridArticleSummaries.ItemsSource = null;
            DataGridArticleSummaries.ItemsSource = items
                .OrderByDescending(sh => sh.SelectedQuantity)
                    .ThenBy(sh => sh.Content.Name)
                .ToList();
        }


        void RenderDataGridArticles(ArticleSummary articleSummary, List<ArticleInstance> selectedArticles)
        {
            // When _showArticleInstances is false the method returns without touching the grid.
            if (_showArticleInstances)
            {
                // Competing reservations belong to another project, hold the same summary (matched
                // by Hashcode) and have working days overlapping _workingDays.
                var concurrentReservedArticles =
                    _dataCollection.ReservedArticles.Where(
                              ra => ra.ProcessProject?.Hashcode != _processProject.Hashcode
                              && ra.ArticleSummary?.Hashcode == articleSummary.Hashcode
                              && WorkingDayController.WorkingDaysOverlap(_workingDays,
                              ra.ProcessProject.WorkingDays)
                         ).ToList();

                // Flattens the competing reservations into every instance another project
                // currently holds.
                var concurrentReservedArticleInstance = concurrentReservedArticles.SelectMany(ara => ara.Articles).ToList();

                // An instance is pre-ticked if this project chose it, and is tickable if this
                // project chose it or no competing reservation holds it. Example: instance A held
                // by project P2 on overlapping days and not chosen here starts unticked and
                // disabled.
                var selectableItems = articleSummary.ArticleInstances.CreateSelectableObjectList<ArticleInstance, ReservedArticle>
                    (a => selectedArticles.Contains(a), //Preselection
                    a => selectedArticles.Contains(a) || !concurrentReservedArticleInstance.Contains(a)); //Selectable

                // Content2 of each instance row records the first competing reservation holding
                // it, or null when it is free; the uncheck handler reads this.
                selectableItems.ForEach(ah => ah.Content2 = concurrentReservedArticles.Where(ara => ara.Articles.Contains(ah.Content)).FirstOrDefault());
                DataGridArticles.ItemsSource = null;
                DataGridArticles.ItemsSource = selectableItems;
            }
        }

        #endregion

        #region Events

        void DataGridArticleSummaries_TextBoxQuantityLostFocusOutput(object sender, RoutedEventArgs e)
        {
            try
            {
                // Text that does not parse as an int leaves the quantity unchanged. If no summary
                // row is selected, the resulting exception is caught and logged.
                if (int.TryParse((e.OriginalSource as TextBox).Text, out int number))
                {
                    (DataGridArticleSummaries.SelectedItem as SelectionHelper<ArticleSummary, List<ArticleInstance>>).SelectedQuantity = number;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }

        }

        /// <summary>
        /// Check the DataGridArticles_SelectedCheckBox
        /// </summary>
        void DatagridArticles_SelectionCheckBoxChecked(object sender, RoutedEventArgs e)
        {
            try
            {
                var articleSummaryHelper = DataGridArticleSummaries.SelectedItem as SelectionHelper<ArticleSummary, List<ArticleInstance>>;
                var articleInstanceHelper = DataGridArticles.SelectedItem as SelectionHelper<ArticleInstance, ReservedArticle>;

                // Both grids must have a selected row; the checkbox acts on the selected instance
                // row and adds it to the selected summary's list.
                if (!(articleSummaryHelper is null) && !(articleInstanceHelper is null))
                {

                    // Guards against a null list left by helpers not built in AugmentForm.
                    if (articleSummaryHelper.Content2 is null)
                    {
                        articleSummaryHelper.Content2 = new List<ArticleInstance>();
                    }

                    articleSummaryHelper.Content2.Add(articleInstanceHelper.Content);
                    // Raises the quantity to at least the number of ticked instances but never
                    // lowers it: quantity 1 with a second instance ticked becomes 2, while
                    // quantity 5 with 2 instances stays 5.
                    articleSummaryHelper.SelectedQuantity = Math.Max(articleSummaryHelper.SelectedQuantity, articleSummaryHelper.Content2.Count);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }

        }

        /// <summary>
        /// Uncheck the DataGridArticles_SelectedCheckBox
        /// </summary>
        void DatagridArticles_SelectionCheckBoxUnchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                var articleSummaryHelper = DataGridArticleSummaries.SelectedItem as SelectionHelper<ArticleSummary, List<ArticleInstance>>;
                var articleInstanceHelper = DataGridArticles.SelectedItem as SelectionHelper<ArticleInstance, ReservedArticle>;

                if (!(articleSummaryHelper is null) && !(articleInstanceHelper is null))
                {
                    if (articleSummaryHelper.Content2 is null)
                    {
                        articleSummaryHelper.Content2 = new List<ArticleInstance>();
                    }

                    // Removing an instance not in the list changes nothing.
                    articleSummaryHelper.Content2.Remove(articleInstanceHelper.Content);
                    // Uses the same Math.Max as the check handler, so unticking keeps the current
                    // quantity.
                    articleSummaryHelper.SelectedQuantity = Math.Max(articleSummaryHelper.SelectedQuantity, articleSummaryHelper.Content2.Count);
                    // After unticking, an instance held by a competing reservation becomes
                    // untickable again, while a free instance stays tickable.
                    articleInstanceHelper.IsSelectable = articleInstanceHelper.Content2 is null;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        private void DataGridArticleSummaries_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Changing the summary row rebuilds the instance grid from that helper's chosen
                // instances.
                var articleSummaryHelper = DataGridArticleSummaries.SelectedItem as SelectionHelper<ArticleSummary, List<ArticleInstance>>;

                if (!(articleSummaryHelper is null))
                    RenderDataGridArticles(articleSummaryHelper.Content, articleSummaryHelper.Content2);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Writes the helpers into the given processProject, not into _processProject, and returns
        /// true in every path that completes.
        /// </summary>
        public bool Save(ProcessProject processProject)
        {
            // Existing reservations are found by summary Hashcode so they are updated rather than
            // duplicated.
            var reservedArticleSummaryLookup = processProject.ReservedArticles.ToLookup(ra => ra.ArticleSummary.Hashcode);
            var reservedArticles = new List<ReservedArticle>();

            foreach (var helper in _articleSummarySelectionHelpers)
            {
                // Helpers with quantity 0 produce no reservation, which removes any existing one
                // below.
                if (helper.SelectedQuantity != 0)
                {
                    // A helper whose Content is null gives a null key, which the lookup accepts.
                    var reservedArticle = reservedArticleSummaryLookup[helper.Content?.Hashcode].FirstOrDefault();

                    if (reservedArticle is null)
                        reservedArticle = new ReservedArticle();

                    reservedArticle.ArticleSummary = helper.Content;
                    reservedArticle.ProcessProject = processProject;
                    reservedArticle.Quantity = helper.SelectedQuantity;
                    // The instance list is replaced, not merged, so it mirrors helper.Content2
                    // exactly.
                    reservedArticle.Articles.Clear();
                    reservedArticle.Articles.AddRange(helper.Content2);

                    reservedArticles.Add(reservedArticle);
                    // Marks the Articles property as changed on each kept reservation, whether new
                    // or reused.
                    reservedArticle.SetDirty("Articles");
                }
            }

            // Reservations not carried over are queued for removal. Example: the project held X
            // and Y, the user leaves X at 2 and sets Y to 0, so X is kept and Y is moved to
            // RemovedReservedArticles.
            processProject.RemovedReservedArticles.AddRange(processProject.ReservedArticles.Where(ra => !reservedArticles.Contains(ra)).ToList());

            // This must follow the line above, which needs the old list to find what was dropped.
            processProject.ReservedArticles.Clear();
            processProject.ReservedArticles.AddRange(reservedArticles);

            return true;
        }
        #endregion
        /// <summary>
        /// Applies the current filter text and combo selections to the summary grid.
        /// </summary>
        private void ButtonSearch_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                RenderDataGridArticleSummaries();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonReset_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Clears all three filters and then rerenders, so every helper is shown again with
                // its quantity kept.
                this.TextBoxSearchFilterText.Text = string.Empty;
                this.ComboBoxArticleGroup.SelectedItem = null;
                this.ComboBoxTrade.SelectedItem = null;
                RenderDataGridArticleSummaries();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Either combo box re-filters immediately on selection change.
        /// </summary>
        private void ComboBoxFilter_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                RenderDataGridArticleSummaries();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void TextBoxSearchFilterText_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Return in the search box runs the search without the button; other keys only
                // edit the text.
                if (e.Key == Key.Return)
                {
                    RenderDataGridArticleSummaries();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
