using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using CyraRex.ContextMenu;
using CyraRex.Handler;

namespace CyraRex.Resources {
    
    
    /// <summary>
    /// ArticleHandlerSuppliersUserControl
    /// </summary>
    public partial class ArticleHandlerSuppliersUserControl : System.Windows.Controls.UserControl {
        
        private Window _owner;
        private DataCollection _dataCollection;
        private bool _isInitialized;
        private bool _lockFilter;
        private SupplyFilter _supplyFilter;
        private List<Supply> _supplies;
        private List<Supply> _removedSupplies;
        private ArticleType _currentArticleType;
        private ArticleSummary _currentArticle;
        private List<SelectionHelper<OrderScale>> _orderScales;
        private SupplyContextMenu _contextMenu;
        private string _readOnlyMessage;
        
        public Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();
        public RoutedCommand CommandNewSupply = new RoutedCommand();
        public RoutedCommand CommandEditSupply = new RoutedCommand();
        public RoutedCommand CommandDeleteSupply = new RoutedCommand();
        public RoutedCommand CommandPurchaseSupplyInquiry = new RoutedCommand();
        public RoutedCommand CommandPurchaseSupplyOrder = new RoutedCommand();
        public RoutedCommand CommandRentSupplyInquiry = new RoutedCommand();
        public RoutedCommand CommandRentSupplyOrder = new RoutedCommand();
        
        public List<SelectionHelper<OrderScale>> OrderScales {
            get {
                return _orderScales;
            }
            set {
                _orderScales = value;
                ReRenderRadioButtons();
            }
        }
        
        public bool IsReadOnly {
            get;
            private set;
        }
        
        public ArticleHandlerSuppliersUserControl() {
            InitializeComponent();
        }
        
        public void Initialize(Window owner, DataCollection dataCollection, ArticleType type, bool isEnabled = true) {
            _owner = owner;
            _dataCollection = dataCollection;
            _currentArticleType = type;
            this.ArticleAveragePurchasingPriceUserControl.Initialize(owner, dataCollection, type);
            OrderScales = SelectionHelper<OrderScale>.CreateSelectableObjectList(StaticTranslatableEnumCollection<OrderScale>.GetObjects(null), null);
            OrderScales.First().IsSelected = true;
            Translate(dataCollection);
            _supplies = new List<Supply>();
            _removedSupplies = new List<Supply>();
            RenderSupplier();
            RenderViewNetGross();
            DataGridSupplies.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGridSupplies, _dataCollection.Configuration.SupplyColumns, true, 0);
            HandleCommandBindings();
            _isInitialized = true;
        }
        
        private void HandleCommandBindings() {
            CommandBinding newSupplyBinding = new CommandBinding(CommandNewSupply, ButtonSupplyNew_Click, CanCreateArticle);
            this.CommandBindings.Add(newSupplyBinding);
            _commandCollection.Add("CommandNewSupply", CommandNewSupply);
            ButtonSupplyNew.Command = CommandNewSupply;
            
            CommandBinding editSupplyBinding = new CommandBinding(CommandEditSupply, ButtonSupplyEdit_Click, CanEditArticle);
            this.CommandBindings.Add(editSupplyBinding);
            _commandCollection.Add("CommandEditSupply", CommandEditSupply);
            ButtonSupplyEdit.Command = CommandEditSupply;
            
            CommandBinding deleteSupplyBinding = new CommandBinding(CommandDeleteSupply, ButtonSupplyDelete_Click, CanDeleteArticle);
            this.CommandBindings.Add(deleteSupplyBinding);
            _commandCollection.Add("CommandDeleteSupply", CommandDeleteSupply);
            ButtonSupplyDelete.Command = CommandDeleteSupply;
            Auxiliaries.AddKeyGesture(DataGridSupplies, Key.Delete, ModifierKeys.None, CommandDeleteSupply);
            
            CommandBinding purchaseInquiryBinding = new CommandBinding(CommandPurchaseSupplyInquiry, PurchaseInquiryExecuted, CanPurchaseArticle);
            this.CommandBindings.Add(purchaseInquiryBinding);
            _commandCollection.Add("PurchaseInquiry", CommandPurchaseSupplyInquiry);
            
            CommandBinding purchaseOrderBinding = new CommandBinding(CommandPurchaseSupplyOrder, PurchaseOrderExecuted, CanPurchaseArticle);
            this.CommandBindings.Add(purchaseOrderBinding);
            _commandCollection.Add("PurchaseOrder", CommandPurchaseSupplyOrder);
            
            CommandBinding rentingInquiryBinding = new CommandBinding(CommandRentSupplyInquiry, RentingInquiryExecuted, CanRentArticle);
            this.CommandBindings.Add(rentingInquiryBinding);
            _commandCollection.Add("RentingInquiry", CommandRentSupplyInquiry);
            
            CommandBinding rentingOrderBinding = new CommandBinding(CommandRentSupplyOrder, RentingOrderExecuted, CanRentArticle);
            this.CommandBindings.Add(rentingOrderBinding);
            _commandCollection.Add("RentingOrder", CommandRentSupplyOrder);
            
            _contextMenu = new SupplyContextMenu(_dataCollection, _commandCollection);
            DataGridSupplies.ContextMenu = _contextMenu.GetContextMenuSuppliesTab(this);
        }
        
        private void CanCreateArticle(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = _currentArticle != null
                && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "SUPPLIERARTICLE", "CREATE");
        }
        
        private void CanEditArticle(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = DataGridSupplies.SelectedItems.Count == 1
                && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "SUPPLIERARTICLE", "EDIT");
        }
        
        private void CanDeleteArticle(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = !IsReadOnly
                && DataGridSupplies.SelectedItems.Count > 0
                && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "SUPPLIERARTICLE", "DELETE");
        }
        
        private void CanPurchaseArticle(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = DataGridSupplies.SelectedItems.Count == 1
                && _currentArticleType != ArticleType.Facilities
                && ((Supply)DataGridSupplies.SelectedItem).IsPurchase
                && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "CREATE");
        }
        
        private void CanRentArticle(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = DataGridSupplies.SelectedItems.Count == 1
                && _currentArticleType != ArticleType.Facilities
                && !((Supply)DataGridSupplies.SelectedItem).IsPurchase
                && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "CREATE");
        }
        
        private void RentingInquiryExecuted(object sender, ExecutedRoutedEventArgs e) {
            try {
                Supplier supplier = ((Supply)DataGridSupplies.SelectedItem).Supplier;
                ProcessHandler processHandler = new ProcessHandler(_dataCollection, ProcessType.CharterProcess, supplier);
                processHandler.Owner = _owner;
                Supply supply = (Supply)DataGridSupplies.SelectedItem;
                if (supply != null) {
                    supply.ChargedAmount = 1m;
                    processHandler.PreselectVariation(ProcessVariation.Inquiry);
                    Warehouse sourceWarehouse = processHandler.ProcessHandlerGeneralTabUserControl.ComboBoxSourceWarehouse.SelectedItem as Warehouse;
                    Warehouse targetWarehouse = processHandler.ProcessHandlerGeneralTabUserControl.ComboBoxTargetWarehouse.SelectedItem as Warehouse;
                    var selectedSupplies = SelectionHelper<Supply, Position>.CreateSelectableObjectList(
                        IxriNo.DataWarehouse.Controller.Extensions.SingleObjectToList(supply), s => s.ChargedAmount, null);
                    var positions = ProcessController.CreatePositionsFromSupplies(_dataCollection, selectedSupplies, new List<WorkingDay>(),
                        sourceWarehouse, targetWarehouse, null, supplier,
                        ProcessController.GetStandardCostCenter(_dataCollection, ProcessType.CharterProcess, sourceWarehouse),
                        ProcessController.GetStandardCounterCostCenter(_dataCollection, ProcessType.CharterProcess, sourceWarehouse),
                        null, null, null, false, false, false, false, null, null, false);
                    processHandler.Positions.AddRange(positions);
                    processHandler.OnPositionsChanged(this, processHandler.Positions);
                }
                processHandler.Show();
                _dataCollection.WaitForQueue();
            } catch (Exception ex) {
                ExceptionLogExtensions.Log(ex, null);
            }
        }
        
        private void RentingOrderExecuted(object sender, ExecutedRoutedEventArgs e) {
            try {
                Supplier supplier = ((Supply)DataGridSupplies.SelectedItem).Supplier;
                ProcessHandler processHandler = new ProcessHandler(_dataCollection, ProcessType.CharterProcess, supplier);
                processHandler.Owner = _owner;
                Supply supply = (Supply)DataGridSupplies.SelectedItem;
                if (supply != null) {
                    supply.ChargedAmount = 1m;
                    processHandler.PreselectVariation(ProcessVariation.Order);
                    Warehouse sourceWarehouse = processHandler.ProcessHandlerGeneralTabUserControl.ComboBoxSourceWarehouse.SelectedItem as Warehouse;
                    Warehouse targetWarehouse = processHandler.ProcessHandlerGeneralTabUserControl.ComboBoxTargetWarehouse.SelectedItem as Warehouse;
                    var selectedSupplies = SelectionHelper<Supply, Position>.CreateSelectableObjectList(
                        IxriNo.DataWarehouse.Controller.Extensions.SingleObjectToList(supply), s => s.ChargedAmount, null);
                    var positions = ProcessController.CreatePositionsFromSupplies(_dataCollection, selectedSupplies, new List<WorkingDay>(),
                        sourceWarehouse, targetWarehouse, null, supplier,
                        ProcessController.GetStandardCostCenter(_dataCollection, ProcessType.CharterProcess, sourceWarehouse),
                        ProcessController.GetStandardCounterCostCenter(_dataCollection, ProcessType.CharterProcess, sourceWarehouse),
                        null, null, null, true, true, false, true, null, null, false);
                    processHandler.Positions.AddRange(positions);
                    processHandler.OnPositionsChanged(this, processHandler.Positions);
                }
                processHandler.Show();
                _dataCollection.WaitForQueue();
            } catch (Exception ex) {
                ExceptionLogExtensions.Log(ex, null);
            }
        }
        
        private void PurchaseInquiryExecuted(object sender, ExecutedRoutedEventArgs e) {
            try {
                Supplier supplier = ((Supply)DataGridSupplies.SelectedItem).Supplier;
                ProcessHandler processHandler = new ProcessHandler(_dataCollection, ProcessType.PurchaseProcess, supplier);
                processHandler.Owner = _owner;
                Supply supply = (Supply)DataGridSupplies.SelectedItem;
                if (supply != null) {
                    supply.ChargedAmount = 1m;
                    processHandler.PreselectVariation(ProcessVariation.Inquiry);
                    Warehouse sourceWarehouse = processHandler.ProcessHandlerGeneralTabUserControl.ComboBoxSourceWarehouse.SelectedItem as Warehouse;
                    Warehouse targetWarehouse = processHandler.ProcessHandlerGeneralTabUserControl.ComboBoxTargetWarehouse.SelectedItem as Warehouse;
                    var selectedSupplies = SelectionHelper<Supply, Position>.CreateSelectableObjectList(
                        IxriNo.DataWarehouse.Controller.Extensions.SingleObjectToList(supply), s => s.ChargedAmount, null);
                    var positions = ProcessController.CreatePositionsFromSupplies(_dataCollection, selectedSupplies, new List<WorkingDay>(),
                        sourceWarehouse, targetWarehouse, null, supplier,
                        ProcessController.GetStandardCostCenter(_dataCollection, ProcessType.PurchaseProcess, sourceWarehouse),
                        ProcessController.GetStandardCounterCostCenter(_dataCollection, ProcessType.PurchaseProcess, sourceWarehouse),
                        null, null, null, false, false, false, true, null, null, false);
                    processHandler.Positions.AddRange(positions);
                    processHandler.OnPositionsChanged(this, processHandler.Positions);
                }
                processHandler.Show();
                _dataCollection.WaitForQueue();
            } catch (Exception ex) {
                ExceptionLogExtensions.Log(ex, null);
            }
        }
        
        private void PurchaseOrderExecuted(object sender, ExecutedRoutedEventArgs e) {
            try {
                Supplier supplier = ((Supply)DataGridSupplies.SelectedItem).Supplier;
                ProcessHandler processHandler = new ProcessHandler(_dataCollection, ProcessType.PurchaseProcess, supplier);
                processHandler.Owner = _owner;
                Supply supply = (Supply)DataGridSupplies.SelectedItem;
                if (supply != null) {
                    supply.ChargedAmount = 1m;
                    processHandler.PreselectVariation(ProcessVariation.Order);
                    Warehouse sourceWarehouse = processHandler.ProcessHandlerGeneralTabUserControl.ComboBoxSourceWarehouse.SelectedItem as Warehouse;
                    Warehouse targetWarehouse = processHandler.ProcessHandlerGeneralTabUserControl.ComboBoxTargetWarehouse.SelectedItem as Warehouse;
                    var selectedSupplies = SelectionHelper<Supply, Position>.CreateSelectableObjectList(
                        IxriNo.DataWarehouse.Controller.Extensions.SingleObjectToList(supply), s => s.ChargedAmount, null);
                    var positions = ProcessController.CreatePositionsFromSupplies(_dataCollection, selectedSupplies, new List<WorkingDay>(),
                        sourceWarehouse, targetWarehouse, null, supplier,
                        ProcessController.GetStandardCostCenter(_dataCollection, ProcessType.PurchaseProcess, sourceWarehouse),
                        ProcessController.GetStandardCounterCostCenter(_dataCollection, ProcessType.PurchaseProcess, sourceWarehouse),
                        null, null, null, true, true, false, true, null, null, false);
                    processHandler.Positions.AddRange(positions);
                    processHandler.OnPositionsChanged(this, processHandler.Positions);
                }
                processHandler.Show();
                _dataCollection.WaitForQueue();
            } catch (Exception ex) {
                ExceptionLogExtensions.Log(ex, null);
            }
        }
        
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null) {
            IsReadOnly = isReadOnly;
            _readOnlyMessage = readOnlyMessage;
            TextBoxFilterSearchSupplies.IsReadOnly = isReadOnly;
            ComboBoxFilterSuppliesPricePresentation.IsEnabled = !isReadOnly;
            ComboBoxFilterSuppliesSupplier.IsEnabled = !isReadOnly;
            ButtonPiecesPositionsDown.IsEnabled = !isReadOnly;
            ButtonPiecesPositionsUp.IsEnabled = !isReadOnly;
            ButtonSupplyDelete.IsEnabled = !isReadOnly;
            ButtonSupplyEdit.IsEnabled = !isReadOnly;
            ButtonSupplyNew.IsEnabled = !isReadOnly;
            CheckBoxFilterSuppliesConsiderDiscount.IsEnabled = !isReadOnly;
            CheckBoxFilterSuppliesConsiderShipping.IsEnabled = !isReadOnly;
            CheckBoxFilterSuppliesConsiderSkonto.IsEnabled = !isReadOnly;
            this.ArticleAveragePurchasingPriceUserControl.EnableReadOnlyForm(isReadOnly);
        }
        
        private void Translate(DataCollection dataCollection) {
            ControlTranslator translator = ControlTranslator.Instance(dataCollection);
            translator.TranslateLabel(LabelFilterSuppliesSupplier, "FormSupplier", null);
            translator.TranslateToolTipOfButton((IButton)ResetButtonSupplies, "ToolTipFilterResetButton");
            translator.TranslateLabel(LabelFilterSuppliesPricePresentation, "FormViewNetGross", null);
            translator.TranslateLabel(LabelFilterSuppliesConsiderDiscount, "FormConsiderDiscount", null);
            translator.TranslateLabel(LabelFilterSuppliesConsiderShipping, "FormConsiderShipping", null);
            translator.TranslateLabel(LabelFilterSuppliesConsiderSkonto, "FormConsiderSkonto", null);
            translator.TranslateLabel(LabelPiecesPositions, "FormChangePosition", null);
            translator.TranslateLabel(LabelOrderScale, "FormOrderScale", "ToolTipOrderScale");
            translator.TranslateButton((IButton)ButtonSupplyNew, "ButtonNew");
            translator.TranslateButton((IButton)ButtonSupplyEdit, "ButtonEdit");
            translator.TranslateButton((IButton)ButtonSupplyDelete, "ButtonDelete");
            ButtonSupplyNew.ToolTip = translator.TranslateCode("ToolTipButtonNewSupply");
            ButtonSupplyEdit.ToolTip = translator.TranslateCode("ToolTipButtonEditSupply");
            ButtonSupplyDelete.ToolTip = translator.TranslateCode("ToolTipButtonDeleteSupply");
            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }
        
        private void RenderSupplier() {
            ComboBoxFilterSuppliesSupplier.ItemsSource = null;
            ComboBoxFilterSuppliesSupplier.ItemsSource = _dataCollection.PersonSupplier;
        }
        
        private void RenderViewNetGross() {
            ComboBoxFilterSuppliesPricePresentation.ItemsSource = null;
            ComboBoxFilterSuppliesPricePresentation.ItemsSource = PricePresentation.GetPricePresentations(_dataCollection.Configuration);
            ComboBoxFilterSuppliesPricePresentation.SelectedIndex = 0;
        }
        
        private void ReRenderRadioButtons() {
            OrderScalesItemsControl.Items.Clear();
            OrderScalesItemsControl.ItemsSource = null;
            OrderScalesItemsControl.ItemsSource = OrderScales;
        }
        
        private void TextBoxFilterSearchSupplies_TextChanged(object sender, TextChangedEventArgs e) {
            try {
                if (_isInitialized && !_lockFilter) {
                    RefreshDataGridSupplies();
                }
            } catch (Exception ex) {
                ExceptionLogExtensions.Log(ex, null);
            }
        }
        
        private void ComboBoxFilterSuppliesSupplier_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            try {
                if (_isInitialized && !_lockFilter) {
                    RefreshDataGridSupplies();
                }
            } catch (Exception ex) {
                ExceptionLogExtensions.Log(ex, null);
            }
        }
        
        private void ComboBoxFilterSuppliesPricePresentation_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            try {
                if (_isInitialized && !_lockFilter) {
                    RefreshDataGridSupplies();
                }
            } catch (Exception ex) {
                ExceptionLogExtensions.Log(ex, null);
            }
        }
        
        private void CheckBoxFilterSupplies_Checked(object sender, RoutedEventArgs e) {
            try {
                if (_isInitialized && !_lockFilter) {
                    RefreshDataGridSupplies();
                }
            } catch (Exception ex) {
                ExceptionLogExtensions.Log(ex, null);
            }
        }
        
        private void ButtonPiecesPositionsDown_Click(object sender, RoutedEventArgs e) {
            try {
                if (_isInitialized && DataGridSupplies.SelectedItem != null) {
                    MoveSupply((Supply)DataGridSupplies.SelectedItem, false);
                }
            } catch (Exception ex) {
                ExceptionLogExtensions.Log(ex, null);
            }
        }
        
        private void ButtonPiecesPositionsUp_Click(object sender, RoutedEventArgs e) {
            try {
                if (_isInitialized && DataGridSupplies.SelectedItem != null) {
                    MoveSupply((Supply)DataGridSupplies.SelectedItem, true);
                }
            } catch (Exception ex) {
                ExceptionLogExtensions.Log(ex, null);
            }
        }
        
        private void RefreshDataGridSupplies() {
            _supplyFilter = new SupplyFilter(_dataCollection, _supplies,
                (PricePresentation)ComboBoxFilterSuppliesPricePresentation.SelectedItem,
                CheckBoxFilterSuppliesConsiderDiscount.IsChecked.Value,
                CheckBoxFilterSuppliesConsiderShipping.IsChecked.Value,
                CheckBoxFilterSuppliesConsiderSkonto.IsChecked.Value);
            _supplyFilter.FilterByText(TextBoxFilterSearchSupplies.Text);
            if (ComboBoxFilterSuppliesSupplier.SelectedItem != null) {
                _supplyFilter.FilterBySupplier((Supplier)ComboBoxFilterSuppliesSupplier.SelectedItem);
            }
            List<Supply> filteredSupplies = _supplyFilter.FinalFilteredList().OrderBy(x => x.Position).ToList();
            DataGridSupplies.ItemsSource = null;
            DataGridSupplies.ItemsSource = filteredSupplies;
        }
        
        private void MoveSupply(Supply supply, bool up) {
            for (int i = 0; i < DataGridSupplies.Items.Count; i++) {
                Supply neighbour = (Supply)DataGridSupplies.Items[i];
                if (up && neighbour.Position == supply.Position - 1 && supply.Position > 0) {
                    neighbour.Position = supply.Position;
                    neighbour.HasChanged = true;
                    supply.Position = supply.Position - 1;
                    if (supply.IsStored) {
                        supply.HasChanged = true;
                    }
                    break;
                }
                if (!up && neighbour.Position == supply.Position + 1 && supply.Position < DataGridSupplies.Items.Count) {
                    neighbour.Position = supply.Position;
                    neighbour.HasChanged = true;
                    supply.Position = supply.Position + 1;
                    if (supply.IsStored) {
                        supply.HasChanged = true;
                    }
                    break;
                }
            }
            RefreshDataGridSupplies();
        }
        
        private void ButtonSupplyNew_Click(object sender, RoutedEventArgs e) {
            try {
                SupplyHandler supplyHandler = new SupplyHandler(_dataCollection);
                supplyHandler.PreselectSummary(_currentArticle);
                ((UIElement)supplyHandler.ImageChooseSourceArticle).IsEnabled = false;
                ((UIElement)supplyHandler.ImageChooseSourceArticle).Opacity = 0.5;
                supplyHandler.Owner = _owner;
                supplyHandler.ShowDialog();
                if (supplyHandler.Saved) {
                    supplyHandler.Supplies.ForEach(s => s.Position = int.MaxValue);
                    IxriNo.DataWarehouse.Controller.Extensions.AddUniqueRange<Supply>(_supplies, supplyHandler.Supplies);
                    UpdateSupplyPositions();
                    RefreshDataGridSupplies();
                    DataGridSupplies.SelectedItems.Clear();
                    foreach (Supply supply in supplyHandler.Supplies) {
                        DataGridSupplies.SelectedItems.Add(supply);
                    }
                }
            } catch (Exception ex) {
                ExceptionLogExtensions.Log(ex, null);
            }
        }
        
        private void ButtonSupplyEdit_Click(object sender, RoutedEventArgs e) {
            try {
                if (DataGridSupplies.SelectedItem != null
                    && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "SUPPLIERARTICLE", "EDIT")) {
                    SupplyHandler supplyHandler = new SupplyHandler(_dataCollection, (Supply)DataGridSupplies.SelectedItem);
                    supplyHandler.Owner = _owner;
                    supplyHandler.EnableReadOnlyForm(IsReadOnly, _readOnlyMessage);
                    supplyHandler.ShowDialog();
                    if (supplyHandler.Saved) {
                        UpdateSupplyPositions();
                        RefreshDataGridSupplies();
                        Supply editedSupply = supplyHandler.Supplies.FirstOrDefault();
                        if (editedSupply != null) {
                            editedSupply.HasChanged = true;
                            DataGridSupplies.SelectedItem = editedSupply;
                        }
                    }
                }
            } catch (Exception ex) {
                ExceptionLogExtensions.Log(ex, null);
            }
        }
        
        private void DataGridSupplies_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            try {
                FrameworkElement element = e.MouseDevice.DirectlyOver as FrameworkElement;
                if (element != null) {
                    if (IxriNo.Visuals.Controller.Extensions.FindAncestor<DataGridRow>(element) != null) {
                        if (UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "SUPPLIERARTICLE", "EDIT")) {
                            ButtonSupplyEdit_Click(sender, e);
                        }
                    } else if (UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "SUPPLIERARTICLE", "CREATE")) {
                        ButtonSupplyNew_Click(sender, e);
                    }
                }
            } catch (Exception ex) {
                ExceptionLogExtensions.Log(ex, null);
            }
        }
        
        private void ButtonSupplyDelete_Click(object sender, RoutedEventArgs e) {
            try {
                if (DataGridSupplies.SelectedItems != null
                    && PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.Supply.DisplayName) == MessageBoxResult.OK) {
                    foreach (Supply supply in DataGridSupplies.SelectedItems) {
                        _supplies.Remove(supply);
                        if (_dataCollection.Supplies.Contains(supply)) {
                            _dataCollection.Supplies.Remove(supply);
                        }
                        if (supply.IsStored) {
                            _removedSupplies.Add(supply);
                        }
                    }
                    RefreshDataGridSupplies();
                }
            } catch (Exception ex) {
                ExceptionLogExtensions.Log(ex, null);
            }
        }
        
        private void UpdateSupplyPositions() {
            List<Supply> orderedSupplies = _supplies.OrderBy(x => x.Position).ToList();
            for (int i = 0; i < orderedSupplies.Count; i++) {
                orderedSupplies[i].Position = i;
                orderedSupplies[i].HasChanged = true;
            }
        }
        
        private void ResetButtonSupplies_MouseLeftButtonUp(object sender, RoutedEventArgs e) {
            _lockFilter = true;
            TextBoxFilterSearchSupplies.Text = string.Empty;
            ComboBoxFilterSuppliesSupplier.SelectedItem = null;
            ComboBoxFilterSuppliesPricePresentation.SelectedIndex = 0;
            CheckBoxFilterSuppliesConsiderDiscount.IsChecked = true;
            CheckBoxFilterSuppliesConsiderShipping.IsChecked = true;
            CheckBoxFilterSuppliesConsiderSkonto.IsChecked = true;
            _lockFilter = false;
            RefreshDataGridSupplies();
        }
        
        public void AugmentForm(ArticleSummary summary) {
            _supplies = summary.Supplies;
            _currentArticle = summary;
            if (OrderScales.Any(o => o.Content == summary.OrderScale)) {
                OrderScales.ForEach(o => o.IsSelected = false);
                OrderScales.First(o => o.Content == summary.OrderScale).IsSelected = true;
            }
            this.ArticleAveragePurchasingPriceUserControl.AugmentForm(summary);
            RefreshDataGridSupplies();
        }
        
        public bool IsValid() {
            return true;
        }
        
        public void Save(ArticleSummary summary) {
            summary.Supplies = _supplies;
            summary.RemovedSupplies = _removedSupplies;
            summary.OrderScale = OrderScales.First(o => o.IsSelected).Content;
            this.ArticleAveragePurchasingPriceUserControl.Save(summary);
            StoringProcessor.HandleStorable<Supply>(_supplies);
            _dataCollection.Supplies.AddUniqueRange(_supplies);
            foreach (Supply removedSupply in _removedSupplies) {
                _dataCollection.Supplies.Remove(removedSupply);
            }
        }
    }
}
