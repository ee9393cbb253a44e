/*
 * Shows a choosable grid of TransportExportSettingsTemplates that are not attached to a transport
 * shipment. The list can be narrowed with a wildcard. The constructor renders the configured
 * columns and then lists the templates unfiltered. Save records the selected row in SelectedObject
 * for the caller.
 */
using System.Linq;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Controller;
using IxriNo.Visuals.Controller;

namespace IxriNo.Visuals.Handler
{
    public class TransportExportSettingsChooseHandler : GenericObjectChooseHandler
    {
        public TransportExportSettingsChooseHandler(DataCollection dataCollection)
            : base(dataCollection)
        {
            InitializeDataGrid();
            Filter(null);
        }

        public override void Filter(Wildcard wildcard = null)
        {
            // Templates with a non-empty TransportShipmentHashcode are excluded. With a null
            // wildcard every other template is shown; otherwise one must match its name, comment
            // or questions to carrier. ToList fixes a snapshot, so later collection changes appear
            // only after Filter runs again.
            DataGrid.ItemsSource = _dataCollection.TransportExportSettingsTemplates.Where(teev =>
                                                                                  string.IsNullOrEmpty(teev.TransportShipmentHashcode) && (wildcard == null ||
                                                                                        wildcard.MatchAny(teev.Name,
                                                                                                        teev.Comment,
                                                                                                        teev.QuestionsToCarrier)))
                                                                                    .ToList();
        }

        public override void InitializeDataGrid()
        {
            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.TransportExportSettingsTemplateColumns, true);
        }

        public TransportExportSettingsTemplate SelectedObject { get; set; }

        public override void Save()
        {
            // The as-cast yields null when no row is selected or the selected item is not a
            // TransportExportSettingsTemplate.
            SelectedObject = DataGrid.SelectedItem as TransportExportSettingsTemplate;
        }

    }
}
