/*
 * A WPF dialog that lets the user choose which article instances, serials or storage-place
 * quantities of one article go onto a transport position. The constructor translates the controls,
 * binds the Save and Cancel commands and shortcuts, and builds the grid columns from the
 * configuration. The caller then passes the candidates and the current transport position to
 * AugmentForm, which fills the lists and calls ReRenderDataGrids to bind them as selectable rows
 * and show the one grid that fits the article's management type. On save, the selections are read
 * back from the grids into the public lists and ChargedAmount is recomputed. The dialog closes
 * with Saved true only if that amount does not exceed the source position's charged amount.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    public partial class TransportShipmentArticleSelectHandler:Window
    {
        private DataCollection _dataCollection;
        private ControlTranslator _controlTranslator;
        /// <summary>
        /// Set to true only in ButtonSave_Click after the amount check passes, so callers should
        /// check it before trusting the selection lists.
        /// </summary>
        public bool Saved => _saved;
        private bool _saved = false;

        /// <summary>
        /// The constructor does not load any data; AugmentForm has to be called before the grids
        /// have rows or Save can read them.
        /// </summary>
        public TransportShipmentArticleSelectHandler(DataCollection dataCollection)
        {
            Initialize(dataCollection);
        }

        #region Commands

        #region Save
        /// <summary>
        /// Bound to ButtonSave and the Ctrl+S and Ctrl+Enter gestures in HandleCommandBindings.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        #endregion

        #region Cancel
        public RoutedCommand CommandCancel = new RoutedCommand();
        #endregion
        #endregion

        #region Main

        /// <summary>
        /// Holds the candidate instances after AugmentForm and only the ticked instances after
        /// Save.
        /// </summary>
        public List<ArticleInstance> SelectedArticles { get; set; } = new List<ArticleInstance>();
        public List<Serial> SelectedSerials { get; set; } = new List<Serial>();
        /// <summary>
        /// Filled only for mass articles without serials; these are the candidate storage-place
        /// stocks shown in the grid.
        /// </summary>
        public List<WarehouseStoragePlaceArticle> WarehouseStoragePlaceArticles { get; set; } = new List<WarehouseStoragePlaceArticle>();
        /// <summary>
        /// Written only by Save, with one entry per storage-place grid row.
        /// </summary>
        public List<TransportPositionWarehouseStoragePlaceArticle> SelectedWarehouseStoragePlaces { get; set; } = new List<TransportPositionWarehouseStoragePlaceArticle>();

        #endregion

        #region Events

        #region Handle Command Bindings
        /// <summary>
        /// Keyboard gestures run the same handlers as the buttons, so Ctrl+S, Ctrl+Enter and Escape
        /// behave exactly like clicking Save or Cancel.
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBinding saveCommandBinding = new CommandBinding(CommandSave, ButtonSave_Click);
            this.CommandBindings.Add(saveCommandBinding);
            ButtonSave.Command = CommandSave;

            CommandBinding cancelCommandBinding = new CommandBinding(CommandCancel, ButtonCancel_Click);
            this.CommandBindings.Add(cancelCommandBinding);
            ButtonCancel.Command = CommandCancel;

            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }
        #endregion
       
        #endregion        

        #region Initialize
        /// <summary>
        /// InitializeComponent must come first because every later step touches named XAML
        /// controls, and the translator needs the data collection.
        /// </summary>
        private void Initialize(DataCollection dataCollection)
        {
            this.InitializeComponent();
            _dataCollection = dataCollection;
            _controlTranslator = ControlTranslator.Instance(dataCollection);
            TranslateControls();
            HandleCommandBindings();
            InitializeDataGrids();
        } 

        private void TranslateControls()
        {
            this.Title = _controlTranslator.TranslateCode("TransportShipmentArticleSelectHandler");
            _controlTranslator.TranslateLabel(this.InstanceArticleLabel, "FormInstances");
            _controlTranslator.TranslateLabel(this.MassArticleLabel, "FormQuantity");
            _controlTranslator.TranslateLabel(this.SerialLabel, "FormSerials");
            // The storage-place label reuses the quantity translation key.
            _controlTranslator.TranslateLabel(this.WarehouseStoragePlaceLabel, "FormQuantity");
            _controlTranslator.TranslateButton(this.ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(this.ButtonCancel, "ButtonCancel");
        }

        /// <summary>
        /// The lists are appended to, not replaced, and the grids are re-bound at the end.
        /// </summary>
        public void AugmentForm
            (
                Position sourcePosition,
                ArticleSummary article,
                decimal chargedAmount,
                List<ArticleInstance> instances,
                List<Serial> serials,
                TransportPosition currentPosition
            )
        {
            SourcePosition = sourcePosition;

            SummaryArticle = article;
            ChargedAmount = chargedAmount;

            // Instances are added unfiltered; whether each one starts ticked is decided from
            // CurrentPosition.Articles in ReRenderDataGrids.
            this.SelectedArticles.AddRange(instances);

            if (article?.ManagementType == ArticleManagementType.MassArticle && article.UseSerials)
            {
                // Collects the serials already placed on any position of the source process for
                // the same article summary, so that they are filtered out below.
                var currentSerialsInProcess = sourcePosition.Process.Positions
                        .Where(p => p.ArticleSummary == sourcePosition.ArticleSummary)
                        .SelectMany(p => p.Serials);
                // A serial qualifies when it has no process or belongs to the source position's
                // process, and is not already on one of those positions.
                this.SelectedSerials.AddRange
                (
                    article.Serials.Where(s => (s.Process?.Hashcode == null || s.Process?.Hashcode == sourcePosition.Process.Hashcode) && !currentSerialsInProcess.Contains(s))
                );
            }
            // This merge runs for every management type, so the serials passed in are listed even
            // when the filter above did not run.
            this.SelectedSerials.AddUniqueRange(serials);

            CurrentPosition = currentPosition;

            if (article?.ManagementType == ArticleManagementType.MassArticle && !article.UseSerials)
            {
                // Stock qualifies when it carries no process hashcode or matches the root process
                // of the source position's process.
                this.WarehouseStoragePlaceArticles
                    .AddRange
                        (
                            article.WarehouseStoragePlaces
                            .Where
                                (
                                    wspa =>
                                        string.IsNullOrEmpty(wspa.ProcessHashcode)
                                        || wspa.ProcessHashcode == this.SourcePosition.Process.RootProcessHashcode
                                )
                        );
                // Resolves the Process object by hashcode only for entries that carry one.
                foreach (var item in this.WarehouseStoragePlaceArticles)
                {
                    if (!string.IsNullOrEmpty(item.ProcessHashcode))
                    {
                        item.Process = this._dataCollection.GetProcess(item.ProcessHashcode);
                    }
                }
            }

            // The cast truncates, so a charged amount of 3.7 sets both the starting value and the
            // upper bound to 3.
            NumericUpDownMassArticleQuantity.Value = (int)chargedAmount;
            NumericUpDownMassArticleQuantity.MaxValue = (int)chargedAmount;

            this.ReRenderDataGrids();
        }

        #region Data Grids

        /// <summary>
        /// Columns are cleared first so that the configured column sets replace any columns defined
        /// in the markup.
        /// </summary>
        private void InitializeDataGrids()
        {
            DataGridSerials.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGridSerials, _dataCollection.Configuration.SelectableSerialColumns, true);
            DataGridInstanceArticles.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGridInstanceArticles, _dataCollection.Configuration.SelectableArticleColumns, true);
            DataGridWarehouseStoragePlaces.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGridWarehouseStoragePlaces, _dataCollection.Configuration.SelectableWarehouseStoragePlaceArticleColumns, true);
        }

        /// <summary>
        /// Save casts each ItemsSource back to a List of SelectionHelper, so the grids must stay
        /// bound to the lists built here.
        /// </summary>
        private void ReRenderDataGrids()
        {
            DataGridSerials.ItemsSource = null;
            // A serial row starts selected when CurrentPosition already holds that serial.
            DataGridSerials.ItemsSource = SelectedSerials.CreateSelectableObjectList(s => CurrentPosition.Serials.Contains(s), s => true);
            DataGridSerials.Items.Refresh();
            DataGridInstanceArticles.ItemsSource = null;
            DataGridInstanceArticles.ItemsSource = SelectedArticles.CreateSelectableObjectList(a => CurrentPosition.Articles.Contains(a), a => true);
            DataGridInstanceArticles.Items.Refresh();
            DataGridWarehouseStoragePlaces.ItemsSource = null;
            // Storage rows get a quantity instead of a flag: the sum of the CurrentPosition
            // entries that point at this stock. For example, two entries of 2 and 3 start the row
            // at 5.
            DataGridWarehouseStoragePlaces.ItemsSource = WarehouseStoragePlaceArticles.CreateSelectableObjectList
                (
                wspa => CurrentPosition.StoragePlaces.Where(sp => sp.WarehouseStoragePlaceArticleHashcode == wspa.Hashcode).Sum(sp => sp.Quantity)
                );
            DataGridWarehouseStoragePlaces.Items.Refresh();

            // Only one of four panels is shown; if SummaryArticle is null or has another type, the
            // visibilities keep their markup values.
            if (SummaryArticle?.ManagementType == ArticleManagementType.NoManagement)
            {
                MassArticleGrid.Visibility = Visibility.Visible;
                InstanceArticleGrid.Visibility = Visibility.Collapsed;
                SerialGrid.Visibility = Visibility.Collapsed;
                WarehouseStoragePlaceGrid.Visibility = Visibility.Collapsed;
            }
            else if (SummaryArticle?.ManagementType == ArticleManagementType.Instance)
            {
                MassArticleGrid.Visibility = Visibility.Collapsed;
                InstanceArticleGrid.Visibility = Visibility.Visible;
                SerialGrid.Visibility = Visibility.Collapsed;
                WarehouseStoragePlaceGrid.Visibility = Visibility.Collapsed;
            }
            else if (SummaryArticle?.ManagementType == ArticleManagementType.MassArticle && SummaryArticle.UseSerials)
            {
                MassArticleGrid.Visibility = Visibility.Collapsed;
                InstanceArticleGrid.Visibility = Visibility.Collapsed;
                SerialGrid.Visibility = Visibility.Visible;
                WarehouseStoragePlaceGrid.Visibility = Visibility.Collapsed;
            }
            else if (SummaryArticle?.ManagementType == ArticleManagementType.MassArticle && !SummaryArticle.UseSerials)
            {
                MassArticleGrid.Visibility = Visibility.Collapsed;
                InstanceArticleGrid.Visibility = Visibility.Collapsed;
                SerialGrid.Visibility = Visibility.Collapsed;
                WarehouseStoragePlaceGrid.Visibility = Visibility.Visible;
            }
        }
        #endregion

        public Position SourcePosition { get; set; }
        public ArticleSummary SummaryArticle { get; set; }
        public decimal ChargedAmount { get; set; }
        public TransportPosition CurrentPosition { get; set; }

        #endregion

        #region Save

        /// <summary>
        /// All three grids are read whatever the article type; ChargedAmount then comes from the
        /// spinner and is overwritten for the three types checked below, so NoManagement keeps the
        /// spinner value.
        /// </summary>
        private void Save()
        {
            // The spinner value is taken as the charged amount before any type-specific count
            // replaces it.
            this.ChargedAmount = NumericUpDownMassArticleQuantity.Value;
            this.SelectedArticles = (DataGridInstanceArticles.ItemsSource as List<SelectionHelper<ArticleInstance>>)
                .Where(sh => sh.IsSelected)
                .Select(sh => sh.Content)
                .ToList();
            this.SelectedSerials = (DataGridSerials.ItemsSource as List<SelectionHelper<Serial>>)
                .Where(sh => sh.IsSelected)
                .Select(sh => sh.Content)
                .ToList();
            // Cleared first because Save can run more than once while the window stays open after
            // a rejection.
            SelectedWarehouseStoragePlaces.Clear();
            (DataGridWarehouseStoragePlaces.ItemsSource as List<SelectionHelper<WarehouseStoragePlaceArticle>>)
                .ForEach
                    (
                        sh => SelectedWarehouseStoragePlaces.Add
                            (
                                new TransportPositionWarehouseStoragePlaceArticle()
                                {
                                    Quantity = sh.SelectedQuantity,
                                    WarehouseStoragePlaceArticleHashcode = sh.Content?.Hashcode
                                }
                            )
                    );
            if (this.SummaryArticle.ManagementType == ArticleManagementType.Instance)
            {
                // For example, three ticked instance rows give a charged amount of 3.
                this.ChargedAmount = SelectedArticles.Count;
            }
            else if (this.SummaryArticle.ManagementType == ArticleManagementType.MassArticle && this.SummaryArticle.UseSerials)
            {
                this.ChargedAmount = SelectedSerials.Count;
            }
            else if (this.SummaryArticle.ManagementType == ArticleManagementType.MassArticle && !this.SummaryArticle.UseSerials)
            {
                // For example, storage rows with quantities 2, 0 and 5 give a charged amount of 7.
                this.ChargedAmount = SelectedWarehouseStoragePlaces.Sum(wspa => wspa.Quantity);
            }
        }

        #endregion

        #region Event Handlers

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Save runs before validation, so after a rejection the public properties already
                // hold the new selections while the dialog stays open for correction.
                Save();
                // For example, with a source amount of 10, a selection totalling 12 shows the
                // popup and keeps the window open.
                if (ChargedAmount > SourcePosition.ChargedAmount)
                {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorTransportPositionChargedAmountTooHigh"));
                    return;
                }
                _saved = true;
                this.Close();
            }
            catch (Exception ex)
            {
                // Any exception is logged and the window stays open, with Saved unchanged.
                ex.Log();
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Closing here leaves Saved false, so the caller discards the selections.
                this.Close();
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
                // The splash screen is stopped once the window has loaded, and Activate then
                // brings the dialog to the front.
                SplashScreenFactory.StopSplashScreen();
                this.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Returns focus to the owner window, if one was set.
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

        #endregion
    }
}
