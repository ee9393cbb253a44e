/*
 * Lets the user pick one insurance from a grid. The constructor first renders the columns
 * configured for insurances, then lists every insurance. Filter narrows the list by wildcard on
 * name or premium. Save copies the highlighted row into SelectedObject.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Translation;
using IxriNo.Visuals.Controller;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Handler
{
    public class InsuranceChooseHandler : GenericObjectChooseHandler
    {
        public InsuranceChooseHandler(DataCollection dataCollection) : base(dataCollection)
        {
            InitializeDataGrid();
            WindowStyle = WindowStyle.ToolWindow;
            Filter();
        }

        public override void Filter(Wildcard wildcard = null)
        {
            if (wildcard == null)
            {
                // Unfiltered, the grid binds the collection itself; filtered, it binds a separate
                // list snapshot.
                DataGrid.ItemsSource = _dataCollection.Insurances;
            }
            else
            {
                // The premium is matched in its "N2" text under the current culture, for example
                // 1234.5 becomes "1,234.50" in en-US.
                DataGrid.ItemsSource = _dataCollection.Insurances.Where(i => wildcard.MatchAny(new string[] { i.Name, i.InsurancePremium.ToString("N2") })).ToList();
            }
        }

        public override void InitializeDataGrid()
        {
            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.InsuranceColumns,true);
        }

        public Insurance SelectedObject { get; set; }

        public override void Save()
        {
            // The as-cast yields null when no row is selected.
            SelectedObject = DataGrid.SelectedItem as Insurance;
        }
    }
}
