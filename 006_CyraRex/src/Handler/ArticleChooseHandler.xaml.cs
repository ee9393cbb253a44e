/*
 * A WPF dialog that lets the user pick one or more existing articles, either as summaries or as
 * article instances, or create a new one. Construction renders the grid columns, wires the filter
 * controls, binds the routed commands and their keyboard shortcuts, and loads the grid with a
 * first filtered query. Each filter change re-runs Filter, which queries through the SQL filter
 * classes (or takes SourceArticles) and narrows the result by allowed types, archive state and
 * variations, then moves preferred articles to the top. Choosing, double-clicking or finishing a
 * new-article dialog sets Saved and closes the window. The caller then reads the property that
 * matches the mode.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.ContextMenu;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using CyraRex.Buttons;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaction logic for ArticleChooseHandler.xaml
    /// </summary>
    public partial class ArticleChooseHandler : Window, IArticleChooseHandler
    {
        /// <summary>
        /// Set to true just before Close() by SaveButton_Click or GetCreatedArticleAndSave. A
        /// caller should check it before reading any result property, because closing through
        /// Cancel or Escape leaves it false.
        /// </summary>
        private bool _saved;
        public bool Saved { get { return _saved; } }

        private ArticleInstance _currentArticle;
        public ArticleInstance CurrentArticle { get { return _currentArticle; } }

        /// <summary>
        /// Set by a single-select choice in summary mode, and also by every new-article command,
        /// whatever SummarizeArticles is.
        /// </summary>
        private ArticleSummary _currentSummary;
        public ArticleSummary CurrentSummary { get { return _currentSummary; } }

        /// <summary>
        /// Read once by InitializeDataGrid to pick the column set, and by every Filter and save.
        /// Changing it after construction switches the data and the cast in SaveButton_Click but
        /// does not re-render the columns.
        /// </summary>
        public bool SummarizeArticles { get; set; } = false;

        /// <summary>
        /// In summary mode it filters the loaded list in memory. In instance mode it is passed on
        /// to ArticleSqlFilter.
        /// </summary>
        private bool _hideArchived;

        /// <summary>
        /// May be null (the second constructor passes null); null or empty means no filtering by
        /// variation.
        /// </summary>
        private List<ArticleVariation> _articleVariations;
        /// <summary>
        /// Whitelist of allowed types. It limits the grid rows when no group is selected and
        /// enables the matching New buttons through the CanCreate handlers. It must not be null,
        /// since both paths iterate it.
        /// </summary>
        private List<ArticleType> _articleTypes;
        private DataCollection _dataCollection;

        /// <summary>
        /// Maps directly onto the grid's selection mode, so any mode other than Extended reads back
        /// as false. It decides whether a save fills the single-valued result or the list result.
        /// </summary>
        public bool IsMultiselect
        {
            get { return DataGridArticles.SelectionMode == DataGridSelectionMode.Extended; }
            set
            {
                if(value){
                    DataGridArticles.SelectionMode = DataGridSelectionMode.Extended;
                }else{
                    DataGridArticles.SelectionMode = DataGridSelectionMode.Single;
                }
            }
        }

        /// <summary>
        /// Filled only by a multiselect save in summary mode. In single mode it is left untouched.
        /// </summary>
        public List<ArticleSummary> CurrentArticleSummaries { get; set; }


        public List<ArticleInstance> CurrentArticleInstances { get; set; }


        /// <summary>
        /// When set, Filter uses this list instead of querying, so search text, group, trade and
        /// archive filtering no longer apply to it. The constructor already runs a first Filter, so
        /// a caller that assigns this afterwards must call Refresh to show it.
        /// </summary>
        public List<ArticleInstance> SourceArticles { get; set; }


        /// <summary>
        /// Name-to-command map handed to ArticleContextMenu so the grid's context menu can reuse
        /// the same commands. Cancel is never added.
        /// </summary>
        private Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();
        public RoutedCommand CommandNewRentalArticle = new RoutedCommand();
        public RoutedCommand CommandNewSellingArticle = new RoutedCommand();
        public RoutedCommand CommandNewCrewArticle = new RoutedCommand();
        public RoutedCommand CommandNewTransportArticle = new RoutedCommand();
        public RoutedCommand CommandNewConsumableArticle = new RoutedCommand();
        public RoutedCommand CommandNewStocklessArticle = new RoutedCommand();
        public RoutedCommand CommandNewFacilityArticle = new RoutedCommand();
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();


        private List<System.Windows.Controls.ContextMenu> _contextMenus = new List<System.Windows.Controls.ContextMenu>();

        /// <summary>
        /// Both constructors share Initialize; this one additionally restricts the rows to the
        /// given variations.
        /// </summary>
        public ArticleChooseHandler(DataCollection dataCollection, List<ArticleVariation> articleVariations, List<ArticleType> articleTypes, bool summarizeArticles = false, List<ArticleSummary> articleToOrderBy = null, bool hideArchived = true)
        {
            Initialize(dataCollection, articleVariations, articleTypes, summarizeArticles, articleToOrderBy, hideArchived);
        }

        public ArticleChooseHandler(DataCollection dataCollection, List<ArticleType> articleTypes, bool summarizeArticles = false, List<ArticleSummary> articleToOrderBy = null, bool hideArchived = true)
        {
            Initialize(dataCollection, null, articleTypes, summarizeArticles, articleToOrderBy, hideArchived);
        }

        /// <summary>
        /// The order matters: InitializeComponent must run before any control is touched. All
        /// fields, including ArticlesToOrderBy, must be set before InitializeDataGrid, because that
        /// call already runs Filter and reads them.
        /// </summary>
        private void Initialize(DataCollection dataCollection, List<ArticleVariation> articleVariations, List<ArticleType> articleTypes, bool summarizeArticles, List<ArticleSummary> articleToOrderBy, bool hideArchived)
        {
            InitializeComponent();
            _dataCollection = dataCollection;
            _hideArchived = hideArchived;
            _articleVariations = articleVariations;
            _articleTypes = articleTypes;
            SummarizeArticles = summarizeArticles;
            ArticlesToOrderBy = articleToOrderBy;


            InitializeDataGrid();
            ComboBoxFilterType.ItemsSource = articleTypes;

            // The group list stays empty and disabled until a type is chosen, because groups are
            // loaded per type in ComboBoxFilterGroupSelectionChanged.
            ComboBoxFilterGroup.IsEnabled = false;
            ComboBoxFilterTrade.ItemsSource = _dataCollection.Trades.OrderBy(t => t.Name).ToList();


            // The reset and search buttons use plain Click handlers rather than routed commands.
            ResetButton.Button.Click += ButtonResetFilter;
            SearchButton.Button.Click += ButtonFilter;

            TranslateControls(dataCollection);
            HandleCommandBindings();
            // These two New entries are hidden because no command binding is set up for them in
            // HandleCommandBindings.
            DropDownButtonNewArticle.NewFacilitiesArticleButton.Visibility = Visibility.Collapsed;
            DropDownButtonNewArticle.NewServiceArticleButton.Visibility = Visibility.Collapsed;
            TextBoxFilterSearchMaterial.Focus();
        }

        /// <summary>
        /// Binds each New command to its Execute and CanExecute handlers on this window and assigns
        /// it to its drop-down button. It registers the command under a fixed key for the context
        /// menu. It must run only once, because Dictionary.Add throws on keys that already exist.
        /// </summary>
        public void HandleCommandBindings()
        {
            // Rental
            var commandBindingNewRental = new CommandBinding(CommandNewRentalArticle, NewRentalArticleExecuted, CanCreateRentalArticle);
            this.CommandBindings.Add(commandBindingNewRental);
            DropDownButtonNewArticle.NewRentalArticleButton.Command = CommandNewRentalArticle;
            _commandCollection.Add("CommandNewRentalArticle", CommandNewRentalArticle);

            // Selling
            var commandBindingNewSelling = new CommandBinding(CommandNewSellingArticle, CommandNewSellingArticleExecuted, CanCreateSellingArticle);
            this.CommandBindings.Add(commandBindingNewSelling);
            DropDownButtonNewArticle.NewSellingArticleButton.Command = CommandNewSellingArticle;
            _commandCollection.Add("CommandNewSellingArticle", CommandNewSellingArticle);

            // Crew
            var commandBindingNewCrew = new CommandBinding(CommandNewCrewArticle, CommandNewCrewArticleExecuted, CanCreateCrewArticle);
            this.CommandBindings.Add(commandBindingNewCrew);
            DropDownButtonNewArticle.NewCrewArticleButton.Command = CommandNewCrewArticle;
            _commandCollection.Add("CommandNewCrewArticle", CommandNewCrewArticle);

            // Transport
            var commandBindingNewTransport = new CommandBinding(CommandNewTransportArticle, CommandNewTransportArticleExecuted, CanCreateTransportArticle);
            this.CommandBindings.Add(commandBindingNewTransport);
            DropDownButtonNewArticle.NewTransportArticleButton.Command = CommandNewTransportArticle;
            _commandCollection.Add("CommandNewTransportArticle", CommandNewTransportArticle);

            // Consumable
            var commandBindingNewConsumable = new CommandBinding(CommandNewConsumableArticle, CommandNewConsumableArticleExecuted, CanCreateConsumableArticle);
            this.CommandBindings.Add(commandBindingNewConsumable);
            DropDownButtonNewArticle.NewConsumableArticleButton.Command = CommandNewConsumableArticle;
            _commandCollection.Add("CommandNewConsumableArticle", CommandNewConsumableArticle);

            // Stockless
            var commandBindingNewStockless = new CommandBinding(CommandNewStocklessArticle, CommandNewStocklessArticleExecuted, CanCreateStocklessArticle);
            this.CommandBindings.Add(commandBindingNewStockless);
            DropDownButtonNewArticle.NewStocklessArticleButton.Command = CommandNewStocklessArticle;
            _commandCollection.Add("CommandNewStocklessArticle", CommandNewStocklessArticle);

            // Save
            var commandBindingSave = new CommandBinding(CommandSave, SaveButton_Click, CanSave);
            this.CommandBindings.Add(commandBindingSave);
            SaveButton.Command = CommandSave;
            _commandCollection.Add("CommandSave", CommandSave);

            // Cancel
            var commandBindingCancel = new CommandBinding(CommandCancel, CancelButton_Click);
            // Cancel has no CanExecute handler, so it is always enabled.
            this.CommandBindings.Add(commandBindingCancel);
            CancelButton.Command = CommandCancel;

            // Ctrl+S and Ctrl+Enter both trigger the save command, and therefore CanSave; Escape
            // cancels.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);


            // The built menu is remembered in _contextMenus so CleanUpGarbage can detach its
            // commands when the window closes.
            var menu = new ArticleContextMenu(_dataCollection, _commandCollection).GetContextArticleChooseHandler(this);
            _contextMenus.Add(menu);
            DataGridArticles.ContextMenu = menu; 
        }

        /// <summary>
        /// WPF re-queries this as selection changes, which enables or disables the choose button
        /// and the save shortcuts.
        /// </summary>
        private void CanSave(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!IsMultiselect)
            {
                // Single mode needs exactly one selected row.
                e.CanExecute = ((DataGridArticles.SelectedItem != null) && (DataGridArticles.SelectedItems.Count == 1));
            }
            else
            {
                // Extended mode needs at least one selected row. For example, with three rows
                // selected CanExecute is true and all three are returned.
                e.CanExecute = ((DataGridArticles.SelectedItem != null) && (DataGridArticles.SelectedItems.Count >= 1));
            }
        }

        /// <summary>
        /// Enables the rental command only if an allowed type has the exact, case-sensitive Value
        /// "RENTAL". If _articleTypes holds only RENTAL and CREW entries, only the rental and crew
        /// buttons become enabled. The five handlers below repeat this scan with their own value.
        /// </summary>
        private void CanCreateRentalArticle(object sender, CanExecuteRoutedEventArgs e)
        {
            bool found = false;
            for (int i = 0; i < _articleTypes.Count; i++)
            {
                if (_articleTypes[i].Value == "RENTAL")
                {
                    found = true;
                    break;
                }
            }

            e.CanExecute = found;
        }

        private void CanCreateSellingArticle(object sender, CanExecuteRoutedEventArgs e)
        {
            bool found = false;
            for (int i = 0; i < _articleTypes.Count; i++)
            {
                if (_articleTypes[i].Value == "SELLING")
                {
                    found = true;
                    break;
                }
            }

            e.CanExecute = found;
        }

        private void CanCreateCrewArticle(object sender, CanExecuteRoutedEventArgs e)
        {
            bool found = false;
            for (int i = 0; i < _articleTypes.Count; i++)
            {
                if (_articleTypes[i].Value == "CREW")
                {
                    found = true;
                    break;
                }
            }

            e.CanExecute = found;
        }

        private void CanCreateTransportArticle(object sender, CanExecuteRoutedEventArgs e)
        {
            bool found = false;
            for (int i = 0; i < _articleTypes.Count; i++)
            {
                if (_articleTypes[i].Value == "TRANSPORT")
                {
                    found = true;
                    break;
                }
            }

            e.CanExecute = found;
        }

        private void CanCreateConsumableArticle(object sender, CanExecuteRoutedEventArgs e)
        {
            bool found = false;
            for (int i = 0; i < _articleTypes.Count; i++)
            {
                if (_articleTypes[i].Value == "CONSUMABLE")
                {
                    found = true;
                    break;
                }
            }

            e.CanExecute = found;
        }

        private void CanCreateStocklessArticle(object sender, CanExecuteRoutedEventArgs e)
        {
            bool found = false;
            for (int i = 0; i < _articleTypes.Count; i++)
            {
                if (_articleTypes[i].Value == "STOCKLESS")
                {
                    found = true;
                    break;
                }
            }

            e.CanExecute = found;
        }

        /// <summary>
        /// Each New handler follows the same flow: it opens the matching creation dialog and shows
        /// any translated info message it reports. A saved, non-null result goes through
        /// GetCreatedArticleAndSave, which ends this window too.
        /// </summary>
        private void NewRentalArticleExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The button check repeats what CanCreateRentalArticle already enforces for the
                // command, so the dialog opens only for an allowed type.
                if (DropDownButtonNewArticle.NewRentalArticleButton.IsEnabled)
                {
                    // Only the rental path calls ShowDialog here; the other types go through
                    // ArticleUserControl.Open* helpers that return the handler.
                    var newHandler = (ArticleSummaryHandler)ArticleUserControl.GetArticleSummaryHandler(_dataCollection, new ArticleSummary());
                    newHandler.ShowDialog();

                    if (!string.IsNullOrEmpty(newHandler.InfoMessage))
                    {
                        PopupControls.InformationDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation(newHandler.InfoMessage), _dataCollection.Configuration.TranslationCollection.GetTranslation("CaptionInfo"));
                    }

                    // Cancelling the creation dialog leaves Saved false or the storable null, so
                    // this window stays open for a normal choice.
                    if (newHandler.Saved && newHandler.CurrentStorable != null)
                    {
                        GetCreatedArticleAndSave(newHandler.CurrentStorable);
                    }
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// The new article is returned through CurrentSummary, not CurrentArticle, even when the
        /// grid shows instances.
        /// </summary>
        private void GetCreatedArticleAndSave(ArticleSummary summary)
        {
            _currentSummary = summary;

            // The summary is stored before the window closes, so the caller receives an article
            // that has already been persisted.
            StoringProcessor.HandleStorable(summary);
            _saved = true; 
            Close();
        }

        private void CommandNewSellingArticleExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DropDownButtonNewArticle.NewSellingArticleButton.IsEnabled)
                {
                    // Selling and consumable articles share one creation dialog and differ only in
                    // the ArticleType passed in.
                    var newHandler = ArticleUserControl.OpenNewSellingArticleFullMultiHandler(this, _dataCollection, ArticleType.GetType("SELLING"), null);

                    if (!string.IsNullOrEmpty(newHandler.InfoMessage))
                    {
                        PopupControls.InformationDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation(newHandler.InfoMessage), _dataCollection.Configuration.TranslationCollection.GetTranslation("CaptionInfo"));
                    }

                    if (newHandler.Saved && newHandler.CurrentStorable != null)
                    {
                        GetCreatedArticleAndSave(newHandler.CurrentStorable);
                    }
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        private void CommandNewCrewArticleExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DropDownButtonNewArticle.NewCrewArticleButton.IsEnabled)
                {
                    var newHandler = ArticleUserControl.OpenNewCrewArticleSummaryHandler(this, _dataCollection);

                    if (!string.IsNullOrEmpty(newHandler.InfoMessage))
                    {
                        PopupControls.InformationDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation(newHandler.InfoMessage), _dataCollection.Configuration.TranslationCollection.GetTranslation("CaptionInfo"));
                    }

                    if (newHandler.Saved && newHandler.CurrentStorable != null)
                    {
                        GetCreatedArticleAndSave(newHandler.CurrentStorable);
                    }
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        private void CommandNewTransportArticleExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DropDownButtonNewArticle.NewTransportArticleButton.IsEnabled)
                {
                    var newHandler = ArticleUserControl.OpenNewTransportArticleFullHandler(this, _dataCollection);

                    if (!string.IsNullOrEmpty(newHandler.InfoMessage))
                    {
                        PopupControls.InformationDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation(newHandler.InfoMessage), _dataCollection.Configuration.TranslationCollection.GetTranslation("CaptionInfo"));
                    }

                    if (newHandler.Saved && newHandler.CurrentStorable != null)
                    {
                        GetCreatedArticleAndSave(newHandler.CurrentStorable);
                    }
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        private void CommandNewConsumableArticleExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DropDownButtonNewArticle.NewConsumableArticleButton.IsEnabled)
                {
                    var newHandler = ArticleUserControl.OpenNewSellingArticleFullMultiHandler(this, _dataCollection, ArticleType.GetType("CONSUMABLE"), null);

                    if (!string.IsNullOrEmpty(newHandler.InfoMessage))
                    {
                        PopupControls.InformationDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation(newHandler.InfoMessage), _dataCollection.Configuration.TranslationCollection.GetTranslation("CaptionInfo"));
                    }

                    if (newHandler.Saved && newHandler.CurrentStorable != null)
                    {
                        GetCreatedArticleAndSave(newHandler.CurrentStorable);
                    }
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        private void CommandNewStocklessArticleExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DropDownButtonNewArticle.NewStocklessArticleButton.IsEnabled)
                {
                    // Stockless articles use a single-article handler with the STOCKLESS type.
                    var newHandler = ArticleUserControl.OpenNewStocklessArticleSingleHandler(this, _dataCollection, ArticleType.GetType("STOCKLESS"));

                    if (!string.IsNullOrEmpty(newHandler.InfoMessage))
                    {
                        PopupControls.InformationDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation(newHandler.InfoMessage), _dataCollection.Configuration.TranslationCollection.GetTranslation("CaptionInfo"));
                    }

                    if (newHandler.Saved && newHandler.CurrentStorable != null)
                    {
                        GetCreatedArticleAndSave(newHandler.CurrentStorable);
                    }
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Clearing first keeps columns from being added twice. The column set comes from
        /// configuration and depends on SummarizeArticles.
        /// </summary>
        private void InitializeDataGrid()
        {
            DataGridArticles.Columns.Clear();
            if (SummarizeArticles)
            {
                DataGridControls.RenderDataGridColumns(DataGridArticles, _dataCollection.Configuration.ArticleSummaryColumns, true);
            }
            else
            {
                DataGridControls.RenderDataGridColumns(DataGridArticles, _dataCollection.Configuration.ArticleColumns, true);
            }

            // Loads the first rows right away, before the window is shown.
            Filter();
        }

        /// <summary>
        /// The culture is initialised before the translator instance is fetched, so the translated
        /// captions use the current data collection's culture.
        /// </summary>
        public void TranslateControls(DataCollection dataCollection)
        {
            CultureControls.InitializeCulture(dataCollection);
            var translator = ControlTranslator.Instance(dataCollection);

            translator.TranslateWindow(this, "SelectArticle");

            DropDownButtonNewArticle.Text = translator.TranslateCode("RibbonLargeNew");
            translator.TranslateToolTipOfButton(DropDownButtonNewArticle, "ToolTipArticleNewButton");
            DropDownButtonNewArticle.NewRentalArticleButton.Text = translator.TranslateCode("RibbonMediumRental");
            DropDownButtonNewArticle.NewSellingArticleButton.Text = translator.TranslateCode("RibbonMediumSelling");
            DropDownButtonNewArticle.NewCrewArticleButton.Text = translator.TranslateCode("RibbonMediumCrew");
            DropDownButtonNewArticle.NewTransportArticleButton.Text = translator.TranslateCode("RibbonMediumTransport");
            DropDownButtonNewArticle.NewConsumableArticleButton.Text = translator.TranslateCode("RibbonMediumConsumable");
            DropDownButtonNewArticle.NewStocklessArticleButton.Text = translator.TranslateCode("RibbonMediumStockless"); 
            translator.TranslateButton(SaveButton, "ButtonChoose");
            translator.TranslateButton(CancelButton, "ButtonCancel");
        }

        /// <summary>
        /// Runs from the save command, the shortcuts and the grid double-click. The double-click
        /// skips CanSave, so an empty selection is handled here with a validation popup.
        /// </summary>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // SelectedItem is the first selected row, so a non-null value means there is at
                // least one selection in both modes.
                if (DataGridArticles.SelectedItem != null)
                {
                    // The grid items must match the mode: summaries when summarising, otherwise
                    // instances. The casts throw otherwise, and the catch below only logs.
                    if (SummarizeArticles)
                    {
                        if (!IsMultiselect)
                        {
                            _currentSummary = (ArticleSummary)DataGridArticles.SelectedItem;
                        }
                        else
                        {
                            // In multiselect mode only the list property is filled; the
                            // single-valued result stays at its previous value.
                            CurrentArticleSummaries = DataGridArticles.SelectedItems.Cast<ArticleSummary>().ToList();
                        }
                    }
                    else
                    {
                        if (!IsMultiselect)
                        {
                            _currentArticle = (ArticleInstance)DataGridArticles.SelectedItem;
                        }
                        else
                        {
                            CurrentArticleInstances = DataGridArticles.SelectedItems.Cast<ArticleInstance>().ToList();
                        }
                    }

                    _saved = true;
                    Close();
                }
                else
                {
                    // The dialog stays open so the user can pick a row.
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageChooseArticle"), false);
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Goes through the same path as the choose button, including the check for an empty
        /// selection.
        /// </summary>
        private void DataGridArticles_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.SaveButton_Click(sender, e);
        }


        /// <summary>
        /// Clears every filter control and re-queries. The group list is disabled again until a new
        /// type is chosen.
        /// </summary>
        private void ButtonResetFilter(object sender, RoutedEventArgs a)
        {
            try
            {
                TextBoxFilterSearchMaterial.Text = String.Empty;
                ComboBoxFilterType.SelectedItem = null;
                ComboBoxFilterGroup.SelectedItem = null;
                ComboBoxFilterGroup.IsEnabled = false;
                ComboBoxFilterTrade.SelectedItem = null;

                Filter();
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }


        /// <summary>
        /// Searching is triggered only by Return/Enter, not on every keystroke.
        /// </summary>
        private void TextBoxFilterSearchMaterial_KeyUp_1(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return || e.Key == Key.Enter)
                {
                    Filter();
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        private void ButtonFilter(object sender, RoutedEventArgs a)
        {
            try
            {
                this.Filter();
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Public way to re-run Filter with error logging, for example after SourceArticles has
        /// been set.
        /// </summary>
        public void Refresh()
        {
            try
            {
                Filter();
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Builds the grid content in stages: the group from the group combo, then the SQL query
        /// (or SourceArticles), then in-memory narrowing by allowed types, archive state (summaries
        /// only) and variations. The last stage is a stable reordering that lists ArticlesToOrderBy
        /// entries first.
        /// </summary>
        private void Filter()
        {
            int count = 0;
            ArticleGroup group = null;
            // Only a ComboBoxItem with a DataContext yields a group. Its DataContext text is
            // looked up through GetArticleGroup, and any other selection leaves group null, so no
            // group filter applies.
            if (ComboBoxFilterGroup.SelectedItem != null)
            {
                if (ComboBoxFilterGroup.SelectedItem.GetType() == typeof(ComboBoxItem))
                {
                    if (((ComboBoxItem)ComboBoxFilterGroup.SelectedItem).DataContext != null)
                    {
                        string val = ((ComboBoxItem)ComboBoxFilterGroup.SelectedItem).DataContext.ToString();
                        group = _dataCollection.GetArticleGroup(val);
                    }
                }
            }

            if (SummarizeArticles == true)
            {
                // The summary query gets the search text, group, the selected type as a
                // one-element list, and the selected trade. Trade may be null when nothing is
                // selected.
                var articles = ArticleSummarySqlFilter.Filter(_dataCollection, TextBoxFilterSearchMaterial.Text, group, null, ((ArticleType)ComboBoxFilterType.SelectedItem).SingleObjectToList(), null, null, null, false, (Trade)ComboBoxFilterTrade.SelectedItem, null);
                // The allowed-type whitelist applies only while no group is selected. With a group
                // chosen, rows of any type in that group stay.
                if (ComboBoxFilterGroup.SelectedItem == null)
                {
                    articles = articles.Where(sum => _articleTypes.Contains(sum.ArticleType)).ToList();
                }
                if (_hideArchived)
                {
                    articles = articles.Where(sum => sum.IsArchived == false).ToList();
                }

                // Keeps only summaries whose variation is in the list; a null or empty list skips
                // this step.
                if (_articleVariations != null && _articleVariations.Count > 0)
                {
                    articles = articles.Where(sum => _articleVariations.Contains(sum.ArticleVariation)).ToList();
                }

                // Sorts by the key "is in ArticlesToOrderBy", with true first. OrderByDescending
                // is stable, so for rows [A, B, C] and ArticlesToOrderBy [C] the result is [C, A,
                // B]. Summaries are matched with the == operator.
                if (ArticlesToOrderBy != null && ArticlesToOrderBy.Count > 0)
                {
                    articles = articles.OrderByDescending(s => ArticlesToOrderBy.Any(su => su == s)).ToList();
                }

                DataGridControls.AssignDataToDataGrid(DataGridArticles, articles);
            }
            else
            {
                // Instance mode passes the type as a list that is empty when no type is selected,
                // instead of casting the selection directly.
                List<ArticleType> types = new List<ArticleType>();
                var type = ComboBoxFilterType.SelectedItem as ArticleType;
                if (type != null)
                {
                    types.Add(type);
                }

                // A non-null SourceArticles bypasses the query entirely. The count out value from
                // the query is not used afterwards.
                var articles = SourceArticles ?? ArticleSqlFilter.Filter(_dataCollection, TextBoxFilterSearchMaterial.Text, null, null, group, types, null, null, null, _hideArchived, false, false, 0, (Trade)ComboBoxFilterTrade.SelectedItem, null, out count);
                // Same whitelist rule as the summary branch, applied to each instance's
                // Summary.ArticleType.
                if (ComboBoxFilterGroup.SelectedItem == null)
                {
                    articles = articles.Where(article => _articleTypes.Contains(article.Summary.ArticleType)).ToList();
                }

                if (_articleVariations != null && _articleVariations.Count > 0)
                {
                    articles = articles.Where(article => _articleVariations.Contains(article.Summary.ArticleVariation)).ToList();
                }

                // Same stable move-to-front as in summary mode, but matched through List.Contains
                // on each instance's Summary.
                if (ArticlesToOrderBy != null && ArticlesToOrderBy.Count > 0)
                {
                    articles = articles.OrderByDescending(o => ArticlesToOrderBy.Contains(o.Summary)).ToList();
                }


                DataGridControls.AssignDataToDataGrid(DataGridArticles, articles);
            }
        }

        /// <summary>
        /// Rebuilds the group list for the selected type as a hierarchical list drawn from all
        /// groups, then enables it and re-filters. With no type selected it empties the list but
        /// does not re-filter.
        /// </summary>
        private void ComboBoxFilterGroupSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (ComboBoxFilterType.SelectedItem != null)
                {
                    ArticleType at = (ArticleType)ComboBoxFilterType.SelectedItem;
                    ComboBoxFilterGroup.ItemsSource = null;
                    ComboBoxFilterGroup.Items.Clear();
                    // Items are cleared after ItemsSource is reset to null, because WPF forbids
                    // editing Items while ItemsSource is set.
                    BaseArticleGroupHierachyController.AugmentHierachicalComboBoxByGroups(ComboBoxFilterGroup, BaseArticleGroupController.GetBaseArticleGroupsForType<BaseArticleGroup>(at, ArticleGroup.AllGroups).ToList(), true, true);
                    ComboBoxFilterGroup.IsEnabled = true;

                    // Re-running the filter makes the grid reflect the newly chosen type straight
                    // away.
                    ComboBoxFilterSelectionChanged(sender, e);
                }
                else
                {
                    ComboBoxFilterGroup.ItemsSource = null;
                    ComboBoxFilterGroup.Items.Clear();
                    ComboBoxFilterGroup.IsEnabled = true;
                }
            }catch(Exception exc)
            {
                ExceptionLog.Log(exc);
            }
        }

        private void ComboBoxFilterSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                Filter();
            }
            catch (Exception exc)
            {
                ExceptionLog.Log(exc);
            }
        }

        /// <summary>
        /// Summaries to show at the top of the grid. Set by the constructor and read on every
        /// Filter.
        /// </summary>
        public List<ArticleSummary> ArticlesToOrderBy{ get; set; }

        /// <summary>
        /// Stops the splash screen when the dialog appears and brings the dialog to the front.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen(true);
                this.Activate();
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Detaches the context menu commands and hands focus back to the owning window, if there
        /// is one.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                this.CleanUpGarbage();
                if (Owner != null)
                {
                    Owner.Activate();
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Clears the commands on every remembered context menu item recursively, then empties the
        /// list, so a second call does nothing.
        /// </summary>
        public void CleanUpGarbage()
        {
            foreach (var menu in _contextMenus)
            {
                Auxiliaries.ClearCommandsForItemCollectionRecursive(menu.Items);
            }
            _contextMenus.Clear(); 
        }
    }
}
