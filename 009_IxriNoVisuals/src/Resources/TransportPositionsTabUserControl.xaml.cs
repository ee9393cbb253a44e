/*
 * Displays a list of transport positions in a data grid. Initialize stores the owner and data
 * collection, renders the configured columns and creates an empty command collection. Display
 * replaces the grid's rows with a given set, and ResetPositions clears them. CleanUpGarbage
 * releases the commands held by the context menus listed in _contextMenus.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using Microsoft.Web.WebView2.Wpf;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace IxriNo.Visuals.Resources
{
    public partial class TransportPositionsTabUserControl : UserControl
    {
        private DataCollection _dataCollection;
        private IEnumerable<TransportPosition> _positions;
        private Window _owner;
        private ITabManager _tabManager;

        /// <summary>
        /// Created empty in HandleCommandBindings, which Initialize calls.
        /// </summary>
        public Dictionary<string, RoutedCommand> _commandCollection;
        public List<System.Windows.Controls.ContextMenu> _contextMenus = new List<System.Windows.Controls.ContextMenu>();
        public TransportPositionsTabUserControl()
        {
            InitializeComponent();
        }

        public void Initialize(
            Window owner,
            DataCollection dataCollection)
        {
            this._dataCollection = dataCollection;
            this._owner = owner;

            this.DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(this.DataGrid, this._dataCollection.Configuration.TransportPositionColumns);

            this.HandleCommandBindings();
        }

        #region Handle CommandBindings

        private void HandleCommandBindings()
        {
            this._commandCollection = new Dictionary<string, RoutedCommand>();
        }

        public RoutedCommand CommandOpenShipment = new RoutedCommand();

        /// <summary>
        /// Allowed only with at least one selected row and when the current user's combined rights
        /// bit mask passes the PROCESS/EDIT check in UserRightsController.ProoveUserRight.
        /// </summary>
        private void CanEditShipment(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.DataGrid.SelectedItems.Count > 0 &&
                UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT");
        }
        #endregion

        private void Translate()
        {
            ControlTranslator.Instance(this._dataCollection).TranslateLabel(this.NoDataLabel, "NoDataFound");
        }

        public void ResetPositions()
        {
            // Clearing ItemsSource empties the grid, while _positions keeps the last set passed to
            // Display.
            this.DataGrid.ItemsSource = null;
        }

        /// <summary>
        /// ItemsSource is nulled first so that assigning the same sequence again still makes the
        /// grid reload; the sequence is also kept in _positions.
        /// </summary>
        public void Display(IEnumerable<TransportPosition> positions)
        {
            this._positions = positions;
            this.DataGrid.ItemsSource = null;
            this.DataGrid.ItemsSource = positions;
            this.DataGrid.Items.Refresh();
        }

        public bool IsReadOnly { get; private set; }

        public void EnableReadOnlyForm(bool isReadOnly)
        {
            this.IsReadOnly = isReadOnly;
        }

        /// <summary>
        /// Commands are cleared from each listed menu's items, then the list is emptied so later
        /// calls skip those menus.
        /// </summary>
        public void CleanUpGarbage()
        {
            foreach (System.Windows.Controls.ContextMenu cm in this._contextMenus)
            {
                Auxiliaries.ClearCommandsForItemCollectionRecursive(cm.Items);
            }

            this._contextMenus.Clear();
        }

        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

        }
    }
}
