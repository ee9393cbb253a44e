/*
 * Lets a user view and edit how one article's stock is spread over storage places, with a second
 * grid of per-warehouse totals. Initialize must run first: it stores the owner window and data
 * collection, renders the grid columns, translates labels and binds the new, edit, delete and
 * transfer commands. AugmentForm then loads an ArticleSummary, turns each storage-place entry's
 * hash codes into linked objects and fills both grids. New, edit and delete only change in-memory
 * lists until Save hands them to the summary and the storing processor, while transfer stores its
 * results at once. Selecting warehouses filters the storage-place grid to those warehouses.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Actions;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using CyraRex.Buttons;
using CyraRex.Handler;
using CyraRex.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaction logic for ArticleHandlerSellingMultiAmountUserControl.xaml
    /// </summary>
    public partial class ArticleHandlerSellingMultiAmountUserControl : UserControl
    {
        /// <summary>
        /// Window set as Owner of every dialog this control opens.
        /// </summary>
        private Window _owner;
        /// <summary>
        /// Source of configuration, current user and client, translations and the shared lookups
        /// and lists used by AugmentForm and Save.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Article being shown; null until AugmentForm runs, which the serial check and the booked
        /// and coming labels guard against.
        /// </summary>
        private ArticleSummary _currentArticle;
        private ArticleType _type;
        private bool _isInitialized;
        /// <summary>
        /// True while RefreshDataGrid rebuilds the grids, so selection changes raised by resetting
        /// ItemsSource do not re-filter the storage-place grid halfway through.
        /// </summary>
        private bool _lockSelection;
        /// <summary>
        /// Per-warehouse totals rebuilt from the current article on every refresh.
        /// </summary>
        private List<ArticleWarehouse> _articleWarehouses;
        /// <summary>
        /// Working list of storage-place entries; after AugmentForm it holds the list taken from
        /// the summary, and new entries are added to it and deleted ones removed from it.
        /// </summary>
        private List<WarehouseStoragePlaceArticle> _warehouseStoragePlaceArticles;
        /// <summary>
        /// Deleted entries that were already stored; Save passes them to the summary and the
        /// storing processor, while unstored deletions are simply dropped.
        /// </summary>
        private List<WarehouseStoragePlaceArticle> _removedWarehouseStoragePlaceArticles;


        /// <summary>
        /// Created per instance, so each control has its own commands; HandleCommandBindings wires
        /// them to handlers and CanExecute checks.
        /// </summary>
        public RoutedCommand CommandNewWarehouseStoragePlaceArticle = new RoutedCommand();
        public RoutedCommand CommandEditWarehouseStoragePlaceArticle = new RoutedCommand();
        public RoutedCommand CommandDeleteWarehouseStoragePlaceArticle = new RoutedCommand();
        public RoutedCommand CommandTransferWarehouseStoragePlaceArticle = new RoutedCommand();

        /// <summary>
        /// Binds each command on this control, attaches three of them to their buttons and collects
        /// all bound ones under string keys for the context menu of the storage-place grid.
        /// </summary>
        public void HandleCommandBindings()
        {
            var commands = new Dictionary<string, RoutedCommand>();

            CommandBinding cb1 = new CommandBinding(CommandNewWarehouseStoragePlaceArticle, ButtonNewWarehouseStoragePlace_Click, CanChangeStock);
            this.CommandBindings.Add(cb1);
            ButtonNewWarehouseStoragePlace.Command = CommandNewWarehouseStoragePlaceArticle;
            commands.Add("CommandNew", CommandNewWarehouseStoragePlaceArticle);

            CommandBinding cb2 = new CommandBinding(CommandEditWarehouseStoragePlaceArticle, ButtonEditWarehouseStoragePlace_Click, CanChangeStockEdit);
            this.CommandBindings.Add(cb2);
            ButtonEditWarehouseStoragePlace.Command = CommandEditWarehouseStoragePlaceArticle;
            commands.Add("CommandEdit", CommandEditWarehouseStoragePlaceArticle);

            CommandBinding cb3 = new CommandBinding(CommandDeleteWarehouseStoragePlaceArticle, ButtonDeleteWarehouseStoragePlace_Click, CanChangeStockEdit);
            this.CommandBindings.Add(cb3);
            ButtonDeleteWarehouseStoragePlace.Command = CommandDeleteWarehouseStoragePlaceArticle;
            commands.Add("CommandDelete", CommandDeleteWarehouseStoragePlaceArticle);

            // When this runs from Initialize, AugmentForm has not yet set an article, so the check
            // is false and the transfer entry is included.
            if (!CurrentArticleUsesSerials)
            {
                CommandBinding cb4 = new CommandBinding(CommandTransferWarehouseStoragePlaceArticle, ButtonTransferWarehouseStoragePlace_Click, CanTransfer);
                this.CommandBindings.Add(cb4);
                commands.Add("CommandTransfer", CommandTransferWarehouseStoragePlaceArticle);
            }

            // The context menu is built from _dataCollection, so this must run after Initialize
            // has stored it.
            this.DataGridWarehouseStoragePlaces.ContextMenu = IxriNo.Visuals.ContextMenu.ModularContextMenu.GetContextMenu(this, _dataCollection, commands);
        }

        /// <summary>
        /// True only when an article is loaded and it uses serials; with no article loaded it is
        /// false.
        /// </summary>
        private bool CurrentArticleUsesSerials
        {
            get
            {
                var result = false;
                if (_currentArticle != null && _currentArticle.UseSerials)
                {
                    result = true;
                }

                return result;
            }
        }

        /// <summary>
        /// New is enabled unless the form is read-only, the article uses serials or the user lacks
        /// the ARTICLE/CHANGE_STOCK right. These handlers read _dataCollection, which is safe to
        /// dereference here because the bindings exist only after Initialize.
        /// </summary>
        private void CanChangeStock(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly && !CurrentArticleUsesSerials && UserRightsController.ProoveUserRight(
                    _dataCollection.Configuration,
                    _dataCollection.CurrentUser.CombinedRightsBitMask,
                    "ARTICLE",
                    "CHANGE_STOCK");
        }

        /// <summary>
        /// Same rule as CanChangeStock but also requires at least one selected row; used for both
        /// edit and delete.
        /// </summary>
        private void CanChangeStockEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly && !CurrentArticleUsesSerials && DataGridWarehouseStoragePlaces.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(
                    _dataCollection.Configuration,
                    _dataCollection.CurrentUser.CombinedRightsBitMask,
                    "ARTICLE",
                    "CHANGE_STOCK");
        }

        /// <summary>
        /// Checks the ARTICLE/TRANSFER right instead of CHANGE_STOCK and also requires a selected
        /// row.
        /// </summary>
        private void CanTransfer(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly && !CurrentArticleUsesSerials && DataGridWarehouseStoragePlaces.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(
                    _dataCollection.Configuration,
                    _dataCollection.CurrentUser.CombinedRightsBitMask,
                    "ARTICLE",
                    "TRANSFER");
        }


        public ArticleHandlerSellingMultiAmountUserControl()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Must be called before AugmentForm or Save: it creates empty working lists, so calling it
        /// again discards unsaved edits. Clearing Columns before rendering keeps repeated calls
        /// from stacking duplicate columns.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection, ArticleType type, bool isEnabled = true)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            _type = type;
            Translate(dataCollection);

            _warehouseStoragePlaceArticles = new List<WarehouseStoragePlaceArticle>();
            _removedWarehouseStoragePlaceArticles = new List<WarehouseStoragePlaceArticle>();
            _articleWarehouses = new List<ArticleWarehouse>();

            DataGridWarehouseStoragePlaces.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGridWarehouseStoragePlaces, _dataCollection.Configuration.WarehouseStoragePlaceArticleColumns);

            DataGridWarehouses.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGridWarehouses, _dataCollection.Configuration.WarehouseQuantityArticleColumns);

            HandleCommandBindings();

            _isInitialized = true;
        }


        /// <summary>
        /// Read by every CanExecute handler, so read-only mode also disables the context-menu
        /// commands, not just the buttons.
        /// </summary>
        public bool IsReadOnly { get; private set; }


        /// <summary>
        /// Transfer has no button here; it is blocked only through IsReadOnly in CanTransfer.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly)
        {
            IsReadOnly = isReadOnly;
            ButtonDeleteWarehouseStoragePlace.IsEnabled = !isReadOnly;
            ButtonEditWarehouseStoragePlace.IsEnabled = !isReadOnly;
            ButtonNewWarehouseStoragePlace.IsEnabled = !isReadOnly;
        }

        /// <summary>
        /// Label and button texts come from translation codes; tooltips are fetched separately with
        /// TranslateCode.
        /// </summary>
        private void Translate(DataCollection dataCollection)
        {
            ControlTranslator translator = ControlTranslator.Instance(dataCollection);
            translator.TranslateLabel(LabelAmount, "FormWarehouseStoragePlace");
            translator.TranslateLabel(LabelWarehouse, "FormWarehouse");
            translator.TranslateLabel(LabelTotalAmount, "FormTotalAmount");
            LabelTotalAmount.ToolTip = translator.TranslateCode("ToolTipArticleTotalAmount");
            translator.TranslateLabel(LabelTotalBooked, "LabelTotalBooked");
            LabelTotalBooked.ToolTip = translator.TranslateCode("ToolTipArticleTotalBooked");
            translator.TranslateLabel(LabelTotalComing, "LabelTotalComing");
            LabelTotalComing.ToolTip = translator.TranslateCode("ToolTipArticleTotalComing");

            translator.TranslateButton(ButtonNewWarehouseStoragePlace, "ButtonNew");
            ButtonNewWarehouseStoragePlace.ToolTip = translator.TranslateCode("ToolTipArticleStorageNewButton");
            translator.TranslateButton(ButtonEditWarehouseStoragePlace, "ButtonEdit");
            ButtonEditWarehouseStoragePlace.ToolTip = translator.TranslateCode("ToolTipArticleStorageEditButton");
            translator.TranslateButton(ButtonDeleteWarehouseStoragePlace, "ButtonDelete");
            ButtonDeleteWarehouseStoragePlace.ToolTip = translator.TranslateCode("ToolTipArticleStorageDeleteButton");
        }


        /// <summary>
        /// Shows all entries of the working list, recomputes warehouse totals and formats totals
        /// with "N2", so 12.5 appears as 12.50 in the current culture's format.
        /// </summary>
        private void RefreshDataGrid()
        {
            this._lockSelection = true;
            RefreshDataGridWarehouseStoragePlaces();

            RefreshWarehouses();
            // The total is taken from the whole working list, including entries the grid hides for
            // another client or a non-positive amount.
            this.LabelTotalAmountValue.Content = WarehouseStoragePlaceArticle.GetTotalAmount(_warehouseStoragePlaceArticles).ToString("N2");
            // With no article loaded the booked and coming labels keep whatever they showed
            // before.
            if (_currentArticle != null)
            {
                this.LabelTotalBookedValue.Content = _currentArticle.BookedQuantity.ToString("N2");
                this.LabelTotalComingValue.Content = _currentArticle.ComingQuantity.ToString("N2");
            }
            this._lockSelection = false;
        }

        /// <summary>
        /// Shows only entries with a positive amount that have no client or belong to the current
        /// client; without an argument it uses the working list, otherwise the given subset. An
        /// entry with Amount 0 or from another client stays hidden.
        /// </summary>
        private void RefreshDataGridWarehouseStoragePlaces(List<WarehouseStoragePlaceArticle> warehouseStoragePlaceArticles = null)
        {
            DataGridWarehouseStoragePlaces.ItemsSource = null;
            if (warehouseStoragePlaceArticles == null)
            {
                // The Where query is deferred, so entries added or removed later appear only after
                // the next refresh.
                DataGridWarehouseStoragePlaces.ItemsSource = this._warehouseStoragePlaceArticles.Where(wspa => (wspa.Client == null || wspa.Client == this._dataCollection.CurrentClient) && wspa.Amount > 0);
            }
            else
            {
                DataGridWarehouseStoragePlaces.ItemsSource = warehouseStoragePlaceArticles.Where(wspa => (wspa.Client == null || wspa.Client == this._dataCollection.CurrentClient) && wspa.Amount > 0);
            }
        }




        /// <summary>
        /// Calculates booked and coming quantities first so the totals shown are current, then
        /// adopts the summary's storage-place list and resolves stored hash codes into linked
        /// objects.
        /// </summary>
        public void AugmentForm(ArticleSummary summary)
        {
            summary.CalculatedBookedQuantity();
            summary.CalculatedComingQuantity();
            _currentArticle = summary;
            _warehouseStoragePlaceArticles = summary.WarehouseStoragePlaces;

            foreach (var wspa in this._warehouseStoragePlaceArticles)
            {
                if (!String.IsNullOrEmpty(wspa.SummaryHashcode))
                {
                    wspa.ArticleSummary = this._dataCollection.ArticleSummaries[wspa.SummaryHashcode];
                }

                if (!String.IsNullOrEmpty(wspa.ProcessHashcode))
                {
                    wspa.Process = this._dataCollection.GetProcess(wspa.ProcessHashcode);
                }

                if (!String.IsNullOrEmpty(wspa.OrderHashcode))
                {
                    // Orders are resolved with the same GetProcess lookup as processes.
                    wspa.Order = this._dataCollection.GetProcess(wspa.OrderHashcode);
                }
            }

            RefreshDataGrid();
        }

        /// <summary>
        /// Per-warehouse totals come from ArticleController for the current article; only
        /// warehouses with a positive total are listed.
        /// </summary>
        private void RefreshWarehouses()
        {
            this._articleWarehouses = ArticleController.GetArticleWarehouses(_currentArticle);
            DataGridWarehouses.ItemsSource = null;
            DataGridWarehouses.ItemsSource = this._articleWarehouses.Where(a => a.AmountTotal > 0);
        }


        public bool IsValid()
        {
            return true;
        }


        /// <summary>
        /// Links every working entry to the given summary and gives the summary both the working
        /// and removed lists, then updates the shared list, writes quantity changes and hands both
        /// lists to the storing processor.
        /// </summary>
        public void Save(ArticleSummary summary)
        {
            this._warehouseStoragePlaceArticles.ForEach(wspa => wspa.ArticleSummary = summary);
            summary.WarehouseStoragePlaces = this._warehouseStoragePlaceArticles;
            summary.RemovedWarehouseStoragePlaces = this._removedWarehouseStoragePlaceArticles;

            // Any other sum leaves summary.Amount unchanged; entries of 3 and -3 sum to 0 and set
            // it to 0.
            if (_warehouseStoragePlaceArticles == null || _warehouseStoragePlaceArticles.Count == 0 || _warehouseStoragePlaceArticles.Sum(w => w.Amount) == 0)
            {
                summary.Amount = 0;
            }

            foreach (var wspa in this._warehouseStoragePlaceArticles)
            {
                this._dataCollection.WarehouseStoragePlaceArticles.AddRange(this._warehouseStoragePlaceArticles);
            }

            foreach (var wspa in this._removedWarehouseStoragePlaceArticles)
            {
                this._dataCollection.WarehouseStoragePlaceArticles.Remove(this._removedWarehouseStoragePlaceArticles);
            }

            // Runs after the summary has received the new lists and the shared list has been
            // updated.
            ArticleController.ArticleWriteQuantityChanges(this._dataCollection, summary);

            StoringProcessor.HandleStorable(this._warehouseStoragePlaceArticles);
            StoringProcessor.HandleStorable(this._removedWarehouseStoragePlaceArticles);
        }


        /// <summary>
        /// Routes through the edit command; with a null target WPF starts looking for the handler
        /// at the element with keyboard focus.
        /// </summary>
        private void DataGridWarehouseStoragePlaces_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                this.CommandEditWarehouseStoragePlaceArticle.Execute(null, null);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }


        /// <summary>
        /// Opens the entry dialog for the current article; a saved entry is marked loaded, not
        /// stored and unchanged, added to the working list and reaches storage through Save.
        /// </summary>
        private void ButtonNewWarehouseStoragePlace_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var handler = new WarehouseStoragePlaceArticleHandler(this._dataCollection, _currentArticle);
                handler.Owner = this._owner;
                handler.ShowDialog();
                if (handler.Saved)
                {
                    handler.WarehouseStoragePlaceArticle.IsLoaded = true;
                    handler.WarehouseStoragePlaceArticle.IsStored = false;
                    handler.WarehouseStoragePlaceArticle.HasChanged = false;
                    this._warehouseStoragePlaceArticles.Add(handler.WarehouseStoragePlaceArticle);
                    RefreshDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// The Contains check ensures the selected row belongs to the working list, since the grid
        /// may show a filtered subset. The dialog edits the selected entry itself.
        /// </summary>
        private void ButtonEditWarehouseStoragePlace_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.DataGridWarehouseStoragePlaces.SelectedItem != null &&
                    _warehouseStoragePlaceArticles.Contains((WarehouseStoragePlaceArticle)this.DataGridWarehouseStoragePlaces.SelectedItem))
                {
                    var handler = new WarehouseStoragePlaceArticleHandler(this._dataCollection, (WarehouseStoragePlaceArticle)this.DataGridWarehouseStoragePlaces.SelectedItem);
                    handler.Owner = this._owner;
                    handler.ShowDialog();

                    if (handler.Saved)
                    {
                        // Stored entries are flagged as changed; unstored ones keep their flags
                        // and are still new to the storing step.
                        if (handler.WarehouseStoragePlaceArticle.IsStored)
                        {
                            handler.WarehouseStoragePlaceArticle.IsLoaded = true;
                            handler.WarehouseStoragePlaceArticle.IsStored = true;
                            handler.WarehouseStoragePlaceArticle.HasChanged = true;
                        }

                        RefreshDataGrid();

                        // Alle anderen Karten im Stock aktualisieren
                        var ctr = this.FindParent<ArticleHandlerSellingStockUserControl>();
                        if (ctr != null)
                        {
                            ctr.RefreshDataGrid(null);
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
        /// Asks for an amount bounded by the selected entry, so an entry holding 7 allows 0 to 7,
        /// then for a target storage place; cancelling either dialog stops the transfer.
        /// </summary>
        private void ButtonTransferWarehouseStoragePlace_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.DataGridWarehouseStoragePlaces.SelectedItem != null &&
                    _warehouseStoragePlaceArticles.Contains((WarehouseStoragePlaceArticle)this.DataGridWarehouseStoragePlaces.SelectedItem))
                {
                    // Get Quantity
                    var amountHandler = new DecimalChooseHandler(this._dataCollection);
                    amountHandler.Owner = this._owner;
                    amountHandler.NumericUpDown.MinValue = 0;
                    amountHandler.NumericUpDown.MaxValue = (this.DataGridWarehouseStoragePlaces.SelectedItem as WarehouseStoragePlaceArticle).Amount;
                    amountHandler.Label.Content = this._dataCollection.Configuration.TranslationCollection.GetTranslation("FormAmount");
                    amountHandler.Title = this._dataCollection.Configuration.TranslationCollection.GetTranslation("GridAmount");
                    amountHandler.ShowDialog();

                    if (amountHandler.Saved)
                    {
                        var amount = amountHandler.Value;

                        // Chose target StorePlace
                        var handler = new WarehouseStoragePlaceChooseHandler(this._dataCollection);
                        handler.Owner = this._owner;
                        handler.ShowDialog();

                        if (handler.Saved)
                        {
                            var targetWarehouseStroragePlace = handler.SelectedObject;

                            var parameter = new ArticleTransferItem
                            {
                                SelectedSummary = _currentArticle,
                                SelectedWarehouseStoragePlaceArticle = this.DataGridWarehouseStoragePlaces.SelectedItem as WarehouseStoragePlaceArticle,
                                SelectedQuantity = amount,
                                TargetStoragePlace = targetWarehouseStroragePlace
                            };

                            // The transfer action runs with a popup, and the storables it returns
                            // are stored immediately rather than waiting for Save.
                            var result = ControllerActionExecuter.Execute<TransferArticlesAction, ArticleTransferItem>(parameter, ExecutionBehaviour.WithPopup);
                            StoringProcessor.HandleStorable(result.StorablesToStore);

                            // Reloads from the current article so quantities, hash-code links and
                            // both grids reflect the transfer.
                            this.AugmentForm(_currentArticle);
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
        /// After confirmation, removes the selected entry from the working list; only entries
        /// already stored are kept for Save to delete.
        /// </summary>
        private void ButtonDeleteWarehouseStoragePlace_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridWarehouseStoragePlaces.SelectedItem != null &&
                    _warehouseStoragePlaceArticles.Contains((WarehouseStoragePlaceArticle)DataGridWarehouseStoragePlaces.SelectedItem))
                {
                    if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.WarehouseStoragePlace.DisplayName) == MessageBoxResult.OK)
                    {
                        var warehouseStoragePlaceArticle = (WarehouseStoragePlaceArticle)DataGridWarehouseStoragePlaces.SelectedItem;
                        _warehouseStoragePlaceArticles.Remove(warehouseStoragePlaceArticle);
                        if (warehouseStoragePlaceArticle.IsStored)
                        {
                            _removedWarehouseStoragePlaceArticles.Add(warehouseStoragePlaceArticle);
                        }

                        RefreshDataGrid();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }


        /// <summary>
        /// Ignored while RefreshDataGrid holds the lock. With warehouses selected, it gathers the
        /// current article's entries whose storage place lies in any selected warehouse and shows
        /// them under the usual client and amount filter; with none selected it restores the full
        /// view.
        /// </summary>
        private void DataGridWarehouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!_lockSelection)
            {
                var galList = new List<WarehouseStoragePlaceArticle>();
                if (this.DataGridWarehouses.SelectedItems.Count >= 1)
                {
                    foreach (var item in this.DataGridWarehouses.SelectedItems)
                    {
                        // Reads the article's own WarehouseStoragePlaces, not the working list.
                        galList.AddUniqueRange(this._currentArticle.WarehouseStoragePlaces.Where(wsp => wsp.WarehouseStoragePlace?.Warehouse == ((ArticleWarehouse)item).Warehouse).ToList());
                    }

                    RefreshDataGridWarehouseStoragePlaces(galList);
                }
                else
                {
                    RefreshDataGrid();
                }
            }
        }
    }
}
