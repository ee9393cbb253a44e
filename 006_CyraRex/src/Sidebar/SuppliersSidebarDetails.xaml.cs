/*
 * Code-behind for a sidebar panel that lists a set of supplies in a grid, ordered by Position.
 * Initialize must run first: it stores the owner window and data collection, builds the
 * price-presentation choices and the grid columns, translates labels and wires the context-menu
 * commands. RenderExpanderContentDetails then stores the supplies and fills the grid. Each later
 * change to the price-presentation combo box or to a checked filter box re-filters that stored
 * list. Context-menu commands act on the selected supply and are enabled only when a row is
 * selected and the current user holds the checked right.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using CyraRex.ContextMenu;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using CyraRex;

namespace CyraRex.Sidebar
{
    public partial class SuppliersSidebarDetails : UserControl
    {
        #region Variables

        private DataCollection _dataCollection;
        /// <summary>
        /// Kept between calls so that filter changes can re-filter the same supplies without them
        /// being passed again.
        /// </summary>
        private List<Supply> _supplies = null;

        private Window _owner;

        /// <summary>
        /// Set as the last step of Initialize and read by the filter handlers to decide whether to
        /// refresh.
        /// </summary>
        private Boolean _isInitialized = false;

        /// <summary>
        /// Maps each command name to its command and is handed to SupplierContextMenu when the
        /// grid's menu is built.
        /// </summary>
        public Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();

        public RoutedCommand CommandShowSupplier = new RoutedCommand();
        public RoutedCommand CommandOpenSupplier = new RoutedCommand();
        public RoutedCommand CommandOpenSupply = new RoutedCommand();

        private SupplierContextMenu _contextMenu;

        #endregion

        #region Main form functions

        public SuppliersSidebarDetails()
        {
            InitializeComponent();
        }

        public void Initialize(Window owner, DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
            _owner = owner;

            ComboBoxFilterSuppliesPricePresentation.ItemsSource = null;
            // Setting SelectedIndex below raises SelectionChanged while the flag is still false,
            // so that event does not trigger a refresh.
            ComboBoxFilterSuppliesPricePresentation.ItemsSource = PricePresentation.GetPricePresentations(_dataCollection.Configuration);
            ComboBoxFilterSuppliesPricePresentation.SelectedIndex = 0;

            // The grid's existing columns are cleared before the columns listed in the
            // configuration are rendered.
            DataGridSuppliers.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGridSuppliers, _dataCollection.Configuration.ShortSupplyColumns, true, 3); //Position sidebar

            // Sets the grid's default view sort to Position ascending, the same order
            // RefreshDataGridSupplies gives the list.
            DataGridSuppliers.Items.SortDescriptions.Clear();
            DataGridSuppliers.Items.SortDescriptions.Add(new SortDescription("Position", ListSortDirection.Ascending));

            TranslateControls(dataCollection);
            HandleCommandBindings();

            _isInitialized = true;
        }

        public void TranslateControls(DataCollection dataCollection)
        {
            CultureControls.InitializeCulture(dataCollection);
            var translator = ControlTranslator.Instance(dataCollection);

            translator.TranslateLabel(LabelFilterSuppliesPricePresentation, "FormViewNetGross", null);
            translator.TranslateLabel(LabelFilterSuppliesConsiderDiscount, "FormConsiderDiscount", null);
            translator.TranslateLabel(LabelFilterSuppliesConsiderShipping, "FormConsiderShipping", null);
            translator.TranslateLabel(LabelFilterSuppliesConsiderSkonto, "FormConsiderSkonto", null);

            NoDataLabel.Content = dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }

        #endregion

        /// <summary>
        /// Only the grid is cleared; the stored supplies stay, so a later filter change fills the
        /// grid again from them.
        /// </summary>
        public void ResetExpanderContentDetails()
        {
            DataGridSuppliers.ItemsSource = null;
        }

        public void RenderExpanderContentDetails(DataCollection dataCollection, List<Supply> supplies)
        {
            _supplies = supplies;

            RefreshDataGridSupplies();
        }

        private void DataGridSuppliers_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

        }

        private void DataGridSuppliers_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        #region Filter

        private void ComboBoxFilterSuppliesPricePresentation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The flag guards against events raised during setup, for example the
                // SelectedIndex change in Initialize, before the panel is ready.
                if (_isInitialized == true)
                {
                    RefreshDataGridSupplies();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void CheckBoxFilterSupplies_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_isInitialized == true)
                {
                    RefreshDataGridSupplies();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void RefreshDataGridSupplies()
        {
            // Takes the current combo box choice and the three check box states, so the grid
            // always reflects the controls as they are now.
            var supplyFilter = new SupplyFilter(_dataCollection, _supplies, (PricePresentation)ComboBoxFilterSuppliesPricePresentation.SelectedItem, (Boolean)CheckBoxFilterSuppliesConsiderDiscount.IsChecked, (Boolean)CheckBoxFilterSuppliesConsiderShipping.IsChecked, (Boolean)CheckBoxFilterSuppliesConsiderSkonto.IsChecked);

            // Example: filtered supplies with positions 3, 1 and 2 are bound in the order 1, 2, 3.
            var sortedList = supplyFilter.FinalFilteredList().OrderBy(x => x.Position).ToList(); //Position sidebar

            foreach (var supply in sortedList)
            {
                // Load is called on each supply that passed the filter before the grid is bound to
                // the list.
                supply.Load();
            }

            // Clearing ItemsSource first makes the grid drop its old rows before it binds the new
            // list.
            DataGridSuppliers.ItemsSource = null;
            DataGridSuppliers.ItemsSource = sortedList;
        }

        #endregion

        #region ContextMenu

        private void HandleCommandBindings()
        {
            var cmdSelectSupplier = new CommandBinding(CommandShowSupplier, SelectSupplier, CanReadSupplier);
            this.CommandBindings.Add(cmdSelectSupplier);
            // Dictionary.Add throws on a duplicate key, so this method, and therefore Initialize,
            // can succeed only once per instance.
            _commandCollection.Add("CommandShowSupplier", CommandShowSupplier);

            var cmdOpenSupplier = new CommandBinding(CommandOpenSupplier, OpenSupplier, CanEditSupplier);
            this.CommandBindings.Add(cmdOpenSupplier);
            _commandCollection.Add("CommandOpenSupplier", CommandOpenSupplier);

            var cmdOpenSupply = new CommandBinding(CommandOpenSupply, OpenSupply, CanEditSupply);
            this.CommandBindings.Add(cmdOpenSupply);
            _commandCollection.Add("CommandOpenSupply", CommandOpenSupply);

            // The context menu is built from the commands registered above, so all three bindings
            // must exist before this line runs.
            _contextMenu = new SupplierContextMenu(_dataCollection, _commandCollection);

            DataGridSuppliers.ContextMenu = _contextMenu.GetContextMenuSupplierSidebar();
        }

        private void SelectSupplier(object sender, ExecutedRoutedEventArgs e)
        {
            // Commands act on the supply of the single selected row, even when more than one row
            // is selected.
            var supplier = (DataGridSuppliers.SelectedItem as Supply).Supplier;

            TabManager.SelectSupplier(_owner, _dataCollection, supplier);
        }

        private void OpenSupplier(object sender, ExecutedRoutedEventArgs e)
        {
            var supplier = (DataGridSuppliers.SelectedItem as Supply).Supplier;

            TabManager.EditSupplier(_owner, _dataCollection, supplier);
        }

        private void OpenSupply(object sender, ExecutedRoutedEventArgs e)
        {
            TabManager.EditSupply(_owner, _dataCollection, DataGridSuppliers.SelectedItem as Supply);
        }

        private void CanReadSupplier(object sender, CanExecuteRoutedEventArgs e)
        {
            // Needs at least one selected row and the SUPPLIER READ right in the current user's
            // combined rights bitmask. With nothing selected the result is false whatever the
            // rights, and WPF disables the bound menu item.
            e.CanExecute = (DataGridSuppliers.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "SUPPLIER", "READ"));
        }

        private void CanEditSupplier(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (DataGridSuppliers.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "SUPPLIER", "EDIT"));
        }

        private void CanEditSupply(object sender, CanExecuteRoutedEventArgs e)
        {
            // Opening a supply is gated by the ARTICLE EDIT right, not by a SUPPLIER right.
            e.CanExecute = (DataGridSuppliers.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "EDIT"));
        }

        #endregion
    }
}
