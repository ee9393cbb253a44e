/*
 * Lets the user choose one venue, matching the wildcard against name, street, city, the three
 * address additions and two detail fields. Save stores the grid's selected row as SelectedObject.
 */
using System.Linq;
using System.Windows;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;

namespace IxriNo.Visuals.Handler
{
    public class VenueChooseHandler : GenericObjectChooseHandler
    {
        public VenueChooseHandler(DataCollection dataCollection) : base(dataCollection)
        {
            InitializeDataGrid();
            Filter();
        }

        public override void Filter(Wildcard wildcard = null)
        {
            // Without a wildcard the grid is bound to the Venues collection itself, unsorted. A
            // filtered result is a new list in collection order.
            if (wildcard == null)
                DataGrid.ItemsSource = _dataCollection.Venues;
            else
                DataGrid.ItemsSource = _dataCollection.Venues.Where(v => wildcard.MatchAny(
                    v.Name, v.Street, v.City, v.AddressAddition, v.AddressAddition2,
                    v.AddressAddition3, v.Details2, v.Details3)).ToList();
        }

        public override void InitializeDataGrid()
        {
            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.VenueColumns);
        }

        public Venue SelectedObject { get; set; }
        public override void Save()
        {
            // The value is null when no row is selected.
            SelectedObject =DataGrid.SelectedItem as Venue;
        }
    }
}
