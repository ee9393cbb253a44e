/*
 * Lists the shared WarehouseStoragePlaces in a grid whose columns come from the configured column
 * set. An optional wildcard is matched against each storage place and its warehouse address, and
 * the results are ordered by their string form. Save stores the grid's selected row in
 * SelectedObject.
 */
using System.Linq;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;

namespace IxriNo.Visuals.Handler
{
    public class WarehouseStoragePlaceChooseHandler : GenericObjectChooseHandler
    {
        public WarehouseStoragePlaceChooseHandler(DataCollection dataCollection) : base(dataCollection)
        {
            // Columns are set up first, then the full list is loaded with no wildcard.
            InitializeDataGrid();
            Filter();
        }

        public override void Filter(Wildcard wildcard = null)
        {
            // Without a wildcard every storage place is listed, sorted by ToString. This query is
            // assigned unevaluated, while the filtered branch is materialized with ToList.
            if (wildcard == null)
            {
                DataGrid.ItemsSource = _dataCollection.WarehouseStoragePlaces.OrderBy(w => w.ToString());
            }
            else
            {
                // A place is kept if MatchAny accepts any of these fields. The null-conditional
                // accesses pass null for fields of a missing warehouse or country instead of
                // throwing.
                DataGrid.ItemsSource = _dataCollection.WarehouseStoragePlaces.Where(wsp =>
                                                                                wildcard.MatchAny(wsp.Barcode, 
                                                                                wsp.StoragePlace,
                                                                                wsp.Warehouse?.Name,
                                                                                wsp.Warehouse?.City,
                                                                                wsp.Warehouse?.Street,
                                                                                wsp.Warehouse?.Country?.NameTranslated,
                                                                                wsp.Warehouse?.Zipcode,
                                                                                wsp.Warehouse?.AddressAddition,
                                                                                wsp.Warehouse?.AddressAddition2,
                                                                                wsp.Warehouse?.AddressAddition3)).OrderBy(w => w.ToString()).ToList();
            }
        }

        public override void InitializeDataGrid()
        {
            // Existing columns are cleared before the configured WarehouseStoragePlaceColumns are
            // rendered onto the grid.
            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.WarehouseStoragePlaceColumns, true);
        }

        public WarehouseStoragePlace SelectedObject { get; set; }
        
        public override void Save()
        {
            // The as cast leaves SelectedObject null when no row is selected or the selected item
            // is not a WarehouseStoragePlace.
            SelectedObject = DataGrid.SelectedItem as WarehouseStoragePlace;
        }
    }
}
