/*
 * Lists the supplies a user can pick, either for one supplier or for one article summary, and lets
 * them create or edit supplies through SupplyHandler dialogs. After construction, exactly one
 * Initialize overload is called; it stores the context in fields, translates labels, sets grid
 * visibilities, runs one filter pass and wires the commands. Filter shows a splash screen around
 * FilterArticleSummary, which caches candidate summaries in _summaries, narrows them with
 * ArticleSummaryFilter, maps them to supplies, drops expired ones and applies the order option
 * before binding the grid. _lockFilter stops filter runs while code changes the filter controls,
 * and clearing _summaries forces the cache to be rebuilt.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Visuals;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.Visuals.Controller;
using Microsoft.Win32;
using IxriNo.DataWarehouse.Controller;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.Visuals.Resources;
using IxriNo.DataWarehouse.Models;
using CyraRex.Handler;
using CyraRex.ContextMenu;

namespace CyraRex.Resources
{
    public partial class ProcessSupplyArticleDisposalUserControl : UserControl
    {
        #region Members

        /// <summary>
        /// Owner window for the SupplyHandler dialogs, and the window that receives the Escape key
        /// gesture for CommandCancel.
        /// </summary>
        private Window _owner;
        private DataCollection _dataCollection;

        /// <summary>
        /// Only one of _supplier and _article is set, each by a different Initialize overload.
        /// Which one is non-null decides how FilterArticleSummary turns summaries into supplies.
        /// </summary>
        private Person _supplier;
        private ArticleSummary _article;

        /// <summary>
        /// Set only by the supplier overload. It is the same list instance passed to Initialize, so
        /// ArticleType.Undefined is inserted into the caller's list as well.
        /// </summary>
        private List<ArticleType> _types;
        private List<WorkingDay> _workingDays;

        /// <summary>
        /// Candidate summaries, built on the first filter pass and reused by later passes. It is
        /// set back to null after new supplies are saved, so the next pass rebuilds it.
        /// </summary>
        private List<ArticleSummary> _summaries;

        private OrderOptions _orderOptions;
        /// <summary>
        /// A value of zero hides GridAmountMissing; any other value shows it.
        /// </summary>
        private decimal _amountMissing;
        private ArticleSummaryFilter _articleSummaryFilter;
        /// <summary>
        /// While true, both Filter and FilterArticleSummary return without doing anything. This
        /// lets combo selections be set in code without a filter pass for each change.
        /// </summary>
        private bool _lockFilter = false;

        /// <summary>
        /// Supplies left after the search and expiry filters. The grid may show only a subset of
        /// them, depending on _orderOptions.
        /// </summary>
        public List<Supply> FilteredSupplies { get; set; }

        /// <summary>
        /// Passed to SupplyContextMenu under the keys "CommandNewSupply" and "CommandEditSupply".
        /// Dictionary.Add throws on a duplicate key, so HandleCommandBindings, and therefore
        /// Initialize, can run only once per instance.
        /// </summary>
        public Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();
        public RoutedCommand CommandNewSupply = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandEdit = new RoutedCommand();
        #endregion

        #region Construction

        public ProcessSupplyArticleDisposalUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Supplier mode. types must not be null because Undefined is inserted into it. workingDays
        /// may be null or empty, in which case the timespan text is left unchanged. The article
        /// type is preselected before the single Filter call, so the first grid contents already
        /// reflect the process type.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection, Person supplier, ProcessType type, List<ArticleType> types, List<WorkingDay> workingDays, OrderOptions orderOptions, decimal amountMissing)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            _supplier = supplier;
            _types = types;
            _workingDays = workingDays;
            _orderOptions = orderOptions;
            _amountMissing = amountMissing;

            TranslateControls();

            if(workingDays != null && workingDays.Count > 0)
                LabelTimespanValue.Text = WorkingDay.GetWorkingDaysTimeSpanString(workingDays, true);

            _articleSummaryFilter = new ArticleSummaryFilter(_dataCollection);

            FilteredSupplies = new List<Supply>();

            // Index 0 becomes the "no type" entry. Because _types is the same list, Undefined is
            // also among the types used to build _summaries.
            types.Insert(0, ArticleType.Undefined);
            ComboBoxFilterArticleType.ItemsSource = null;
            ComboBoxFilterArticleType.ItemsSource = types;

            // ChargedAmount is reset to zero on every supply in the collection, not only on those
            // this control displays.
            foreach (Supply supply in _dataCollection.Supplies)
                supply.ChargedAmount = 0;

            SetGridTimespanVisibilities();
            LabelArticleMissingValue.Content = amountMissing.ToString();

            SetGridAmountMissingVisibilities();
            SetArticleTypeFilterForProcessType(type);
            Filter();
            HandleCommandBindings();

            TextBoxFilterSearchMaterial.Focus();
        }        

        /// <summary>
        /// The selection is set under the lock. The SelectionChanged handler still refreshes the
        /// variation and group lists, but its Filter call returns early. Process types other than
        /// charter and purchase leave the current selection unchanged.
        /// </summary>
        void SetArticleTypeFilterForProcessType(ProcessType type)
        {
            _lockFilter = true;
            if (type == ProcessType.CharterProcess)
                ComboBoxFilterArticleType.SelectedItem = ArticleType.Rental;
            else if (type == ProcessType.PurchaseProcess)
                ComboBoxFilterArticleType.SelectedItem = ArticleType.Selling;
            _lockFilter = false;
        }

        /// <summary>
        /// Article mode. _types stays null, so FilterArticleSummary starts from all article
        /// summaries. The type combo is not filled and no type is preselected.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection, ArticleSummary article, List<WorkingDay> workingDays, OrderOptions orderOptions, decimal amountMissing)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            _article = article;
            _workingDays = workingDays;
            _orderOptions = orderOptions;
            _amountMissing = amountMissing;

            TranslateControls();

            if (workingDays != null && workingDays.Count > 0)
                LabelTimespanValue.Text = WorkingDay.GetWorkingDaysTimeSpanString(workingDays, true);

            _articleSummaryFilter = new ArticleSummaryFilter(_dataCollection);
            FilteredSupplies = new List<Supply>();

            SetGridTimespanVisibilities();
            LabelArticleMissingValue.Content = amountMissing.ToString();

            SetGridAmountMissingVisibilities();
            Filter();
            HandleCommandBindings();

            TextBoxFilterSearchMaterial.Focus();
        }

        /// <summary>
        /// The working-days timespan is hidden only for OrderOptions.Purchase. Renting and Both
        /// show it.
        /// </summary>
        void SetGridTimespanVisibilities()
        {
            if (_orderOptions == OrderOptions.Purchase)
                GridTimespan.Visibility = Visibility.Collapsed;
            else
                GridTimespan.Visibility = Visibility.Visible;
        }

        void SetGridAmountMissingVisibilities()
        {
            if (_amountMissing == 0)
                GridAmountMissing.Visibility = Visibility.Collapsed;
            else
                GridAmountMissing.Visibility = Visibility.Visible;
        }

        #region Translation
        /// <summary>
        /// Must run after _dataCollection is set, because the culture, the translator and the
        /// NoDataFound text all come from it.
        /// </summary>
        void TranslateControls()
        {
            CultureControls.InitializeCulture(_dataCollection);
            ControlTranslator translator = ControlTranslator.Instance(_dataCollection);
            translator.TranslateLabel(LabelTimespan, "FormWorkingdays");
            translator.TranslateLabel(LabelFilterSeachMaterial, "FormSearch");
            translator.TranslateLabel(LabelFilterArticleType, "FormType");
            translator.TranslateLabel(LabelFilterArticleGroup, "FormArticleGroup");
            translator.TranslateLabel(LabelFilterArticleVariation, "FormArticleVariation");
            translator.TranslateLabel(LabelArticleMissing, "FormAmountMissing");

            ButtonNewSupply.Text = translator.TranslateCode("RibbonLargeNew");
            translator.TranslateToolTipOfButton(ButtonNewSupply, "ToolTipArticleNewButton");

            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");

            translator.TranslateButton(SaveButton, "ButtonSave");
            translator.TranslateButton(CancelButton, "ButtonCancel");
        }
        #endregion

        /// <summary>
        /// New and Edit are routed commands, so their buttons and the context menu enable or
        /// disable themselves through the CanExecute handlers. A double-click does not go through a
        /// command and checks the right itself.
        /// </summary>
        void HandleCommandBindings()
        {
            // Add New Supply
            CommandBinding binding = new CommandBinding(CommandNewSupply, CommandNewSupplyExecuted, CanAddArticles);
            CommandBindings.Add(binding);
            ButtonNewSupply.Command = CommandNewSupply;
            _commandCollection.Add("CommandNewSupply", CommandNewSupply);

            CommandBinding bindingEdit = new CommandBinding(CommandEdit, EditExecuted, CanEditArticles);
            CommandBindings.Add(bindingEdit);
            ButtonEdit.Command = CommandEdit;
            _commandCollection.Add("CommandEditSupply", CommandEdit);

            //context menu
            SupplyContextMenu supplyContextMenu = new SupplyContextMenu(_dataCollection, _commandCollection);
            DataGridSupply.ContextMenu = supplyContextMenu.GetContextMenuDisposalUserControl(this);

            DataGridSupply.MouseDoubleClick += DataGridSupply_MouseDoubleClick;
            Auxiliaries.AddKeyGesture(_owner, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Enables New only if the current user's combined rights bitmask grants CREATE on
        /// SUPPLIERARTICLE.
        /// </summary>
        public void CanAddArticles(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "SUPPLIERARTICLE", "CREATE");
        }

        public void CanEditArticles(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "SUPPLIERARTICLE", "EDIT");
        }

        /// <summary>
        /// Any exception from filtering is logged, not rethrown. The finally block stops the splash
        /// screen in every case.
        /// </summary>
        public void Filter()
        {
            if (_lockFilter == false)
            {
                try
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.StandardSplashScreen, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));
                    FilterArticleSummary();
                }
                catch (Exception ex)
                {
                    ex.Log();
                }
                finally
                {
                    SplashScreenFactory.StopSplashScreen();
                }
            }
        }

        /// <summary>
        /// The pipeline runs in this order: cached summaries, then type, variation and group
        /// filters, then a mapping to supplies, then the search text, expiry and order option, then
        /// the selection is restored and the grid is sorted.
        /// </summary>
        public void FilterArticleSummary()
        {
            if (_dataCollection != null && _lockFilter == false)
            {
                string storedHashcode = string.Empty;
                DataGridSupply.ItemsSource = null;
                // If a supply is still selected at this point, its hashcode is kept so the same
                // supply can be selected again after the grid is rebound.
                if (DataGridSupply.SelectedItem != null)
                    storedHashcode = ((Supply)DataGridSupply.SelectedItem).Hashcode;


                // If both _types and _article are null, the cache stays null.
                if (_summaries == null)
                {
                    if (_types != null)
                        _summaries = _dataCollection.ArticleSummaries.Where(s => _types.Contains(s.ArticleType)).ToList();
                    else if (_article != null)
                        _summaries = _dataCollection.ArticleSummaries.ToList();

                    // In supplier mode the candidate summaries are narrowed to those linked to the
                    // supplier.
                    if (_supplier != null) //filter by supplier
                        _summaries = ArticleSummaryController.GetArticleSummariesBySupplier(_summaries, _supplier);
                }

                // Reset starts each pass from the full cached list. Without it, filters from
                // earlier passes would pile up.
                _articleSummaryFilter.Reset(_summaries);

                List<ArticleSummary> filteredSummaries = null;

                _articleSummaryFilter.FilterByArticleType(ComboBoxFilterArticleType.SelectedItem as ArticleType);
                _articleSummaryFilter.FilterByArticleVariation(ComboBoxFilterArticleVariation.SelectedItem as ArticleVariation);

                // Group items are ComboBoxItems whose DataContext holds the group value. A null or
                // empty value passes null, which removes the group restriction.
                if (ComboBoxFilterArticleGroup.SelectedItem != null && ((ComboBoxItem)ComboBoxFilterArticleGroup.SelectedItem).DataContext != null && !string.IsNullOrEmpty(((ComboBoxItem)ComboBoxFilterArticleGroup.SelectedItem).DataContext.ToString()))
                {
                    _articleSummaryFilter.FilterByArticleGroup(((ComboBoxItem)ComboBoxFilterArticleGroup.SelectedItem).DataContext.ToString());
                }
                else
                {
                    _articleSummaryFilter.FilterByArticleGroup(null);
                }

                filteredSummaries = _articleSummaryFilter.FinalFilteredList(_dataCollection);

                // If both _supplier and _article are set, or neither is, FilteredSupplies keeps
                // its previous contents.
                if (_supplier != null && _article == null)
                {
                    // This includes supplies that have no supplier hashcode at all, as well as
                    // those of this supplier.
                    FilteredSupplies = GetSuppliesForArticleSummaries(_supplier, filteredSummaries);
                }
                else if (_supplier == null && _article != null)
                {
                    FilteredSupplies = GetSuppliesForArticleSummaries(_article);
                }


                // The search text is applied only when it is not empty. It is not trimmed, so
                // whitespace alone still goes through SupplySqlFilter.
                if (!string.IsNullOrEmpty(TextBoxFilterSearchMaterial.Text))
                    FilteredSupplies = SupplySqlFilter.Filter(_dataCollection, FilteredSupplies, TextBoxFilterSearchMaterial.Text);

                //remove expired supplies
                FilteredSupplies = FilteredSupplies.Where(s => !s.ValidUntil.HasValue || s.ValidUntil.Value.Date >= DateTime.Now.Date).ToList();

                // By this point, a supply valid until yesterday has been removed, while one valid
                // until today, or with no ValidUntil, is kept. Both binds every supply, Purchase
                // binds only IsPurchase supplies and Renting binds only non-purchase ones. Any
                // other option leaves the grid source null.
                if (_orderOptions == OrderOptions.Both)
                    DataGridSupply.ItemsSource = FilteredSupplies.ToList();
                else if (_orderOptions == OrderOptions.Purchase)
                    DataGridSupply.ItemsSource = FilteredSupplies.Where(supply => supply.IsPurchase).ToList();
                else if (_orderOptions == OrderOptions.Renting)
                    DataGridSupply.ItemsSource = FilteredSupplies.Where(supply => !supply.IsPurchase).ToList();

                // The search for the stored hashcode runs over FilteredSupplies, not over the
                // grid's narrowed list. The first supply whose Hashcode compares equal is
                // selected.
                if (!string.IsNullOrEmpty(storedHashcode))
                {
                    Supply storedSupply = null;
                    for (int i = 0; i < FilteredSupplies.Count; i++)
                    {
                        if(string.Compare(FilteredSupplies[i].Hashcode, storedHashcode) == 0)
                        {
                            storedSupply = FilteredSupplies[i];
                            break;
                        }
                    }

                    if (storedSupply != null)
                        DataGridSupply.SelectedItem = storedSupply;
                }

                // The sort descriptions are cleared first so they do not pile up when the filter
                // runs again. The grid is then sorted by CommonName in ascending order.
                DataGridSupply.Items.SortDescriptions.Clear();
                DataGridSupply.Items.SortDescriptions.Add(new SortDescription("CommonName", ListSortDirection.Ascending));
            }
        }

        /// <summary>
        /// Keeps the supplies whose ArticleSummaryHashcode matches one of the given summaries and
        /// whose supplier is this supplier or empty.
        /// </summary>
        private List<Supply> GetSuppliesForArticleSummaries(Person supplier, List<ArticleSummary> summaries)
        {
            List<string> summaryHashcodes = summaries.Select(s => s.Hashcode).ToList();
            return _dataCollection.Supplies.Where(s => (s.SupplierHashcode == supplier.Hashcode || string.IsNullOrEmpty(s.SupplierHashcode)) && summaryHashcodes.Contains(s.ArticleSummaryHashcode)).ToList();
        }

        /// <summary>
        /// In article mode, the supplies come straight from the data collection by summary
        /// hashcode. The type, variation and group filters do not change this result.
        /// </summary>
        private List<Supply> GetSuppliesForArticleSummaries(ArticleSummary summary)
        {
            return _dataCollection.GetSuppliesByArticleSummaryHashcode(summary.Hashcode);
        }

        /// <summary>
        /// Only the Return key starts a filter pass. Typing alone does not.
        /// </summary>
        private void TextBoxFilterSearchMaterial_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
                Filter();
        }

        /// <summary>
        /// A non-null type enables the variation and group combos, refills them for that type and
        /// then filters. A null selection, as after a reset, disables them and does not filter.
        /// </summary>
        private void ComboBoxFilterArticleType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_dataCollection != null && ComboBoxFilterArticleType.SelectedItem != null)
                {
                    EnableVariationAndGroup(true);

                    ArticleType type = (ArticleType)ComboBoxFilterArticleType.SelectedItem;
                    ComboBoxFilterArticleVariation.ItemsSource = type.PossibleVariations;

                    ComboBoxFilterArticleGroup.ItemsSource = null;
                    ComboBoxFilterArticleGroup.Items.Clear();

                    var possibleGroups = BaseArticleGroupController.GetBaseArticleGroupsForType<BaseArticleGroup>(type, ArticleGroup.AllGroups).ToList();

                    // The group combo is rebuilt as a hierarchy of ComboBoxItems, which is why
                    // FilterArticleSummary reads DataContext from the selected item.
                    BaseArticleGroupHierachyController.AugmentHierachicalComboBoxByGroups(ComboBoxFilterArticleGroup, possibleGroups, true, true);

                    Filter();
                }
                else
                {
                    EnableVariationAndGroup(false);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void EnableVariationAndGroup(bool isEnabled)
        {
            LabelFilterArticleVariation.IsEnabled = isEnabled;
            ComboBoxFilterArticleVariation.IsEnabled = isEnabled;
            LabelFilterArticleGroup.IsEnabled = isEnabled;
            ComboBoxFilterArticleGroup.IsEnabled = isEnabled;
        }

        /// <summary>
        /// Clearing the variation does not filter again, because only a non-null selection calls
        /// Filter.
        /// </summary>
        private void ComboBoxFilterArticleVariation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_dataCollection != null && ComboBoxFilterArticleVariation.SelectedItem != null)
                {
                    Filter();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// As with the variation combo, only a non-null group selection calls Filter.
        /// </summary>
        private void ComboBoxFilterArticleGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_dataCollection != null && ComboBoxFilterArticleGroup.SelectedItem != null)
                {
                    Filter();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void SearchButton_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                Filter();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// The reset runs under the lock, so clearing the text and the three combos causes no
        /// intermediate passes. Exactly one Filter call follows.
        /// </summary>
        private void ResetButton_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                ResetFilterGuiLocked();
                Filter();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Clearing the type selection also runs the type handler's null branch, which disables the
        /// variation and group combos.
        /// </summary>
        void ResetFilterGuiLocked()
        {
            _lockFilter = true;
            TextBoxFilterSearchMaterial.Text = string.Empty;

            ComboBoxFilterArticleType.SelectedItem = null;
            ComboBoxFilterArticleVariation.SelectedItem = null;
            ComboBoxFilterArticleGroup.SelectedItem = null;

            _lockFilter = false;
        }

        /// <summary>
        /// A double-click does not use CommandEdit's CanExecute, so the EDIT right is checked here
        /// before EditExecuted is called with null arguments.
        /// </summary>
        private void DataGridSupply_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "SUPPLIERARTICLE", "EDIT"))
                EditExecuted(sender, null);
        }
        #endregion

        #region Command Events
        /// <summary>
        /// Opens a SupplyHandler dialog for a new supply. The supplier is passed as the instance
        /// stored in PersonSupplier under the supplier's hashcode, and the article is passed as the
        /// summary.
        /// </summary>
        private void CommandNewSupplyExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                SupplyHandler supplyHandler = new SupplyHandler(_dataCollection);

                if (_supplier != null)
                    supplyHandler.PreselectSupplier(_dataCollection.PersonSupplier[_supplier.Hashcode]);

                if (_article != null)
                    supplyHandler.PreselectSummary(_article);
                // The purchase box is checked in advance when the order option is Purchase, or
                // when the article is a mass article.
                if (_orderOptions == OrderOptions.Purchase || (_article != null && _article.ManagementType == ArticleManagementType.MassArticle))
                    supplyHandler.IsPurchaseCheckBox.IsChecked = true;

                supplyHandler.Owner = _owner;
                supplyHandler.ShowDialog();

                // Filter runs after any successful save. Only a non-empty Supplies list is stored,
                // added without duplicates and clears the _summaries cache.
                if (supplyHandler.Saved == true)
                {
                    if (supplyHandler.Supplies != null && supplyHandler.Supplies.Count > 0)
                    {
                        StoringProcessor.HandleStorable(supplyHandler.Supplies);
                        _dataCollection.Supplies.AddUniqueRange(supplyHandler.Supplies);
                        _summaries = null;
                    }

                    Filter();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Edits the selected supply in a dialog. Nothing happens when no row is selected.
        /// </summary>
        private void EditExecuted(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridSupply.SelectedItem != null)
                {
                    Supply supply = (Supply)DataGridSupply.SelectedItem;
                    SupplyHandler supplyHandler = new SupplyHandler(_dataCollection, supply)
                    {
                        Owner = _owner
                    };
                    supplyHandler.ShowDialog();

                    if (supplyHandler.Saved == true)
                    {
                        // Both the supply and its summary are flagged as changed before
                        // StoringProcessor stores the supply, and then the grid is filtered again.
                        supply.Summary.HasChanged = true;
                        supply.HasChanged = true;
                        StoringProcessor.HandleStorable(supply);

                        Filter();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion
    }
}
