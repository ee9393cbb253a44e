/*
 * Lets the user pick one time tracking preset template from a grid. The constructor renders the
 * configured template columns before calling Filter, which fills the rows. Filter shows every
 * template or only those whose name matches the wildcard. Save stores the highlighted row in
 * SelectedObject.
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
    public class TimeTrackingPresetTemplateChooseHandler : GenericObjectChooseHandler
    {
        public TimeTrackingPresetTemplateChooseHandler(DataCollection dataCollection) : base(dataCollection)
        {
            InitializeDataGrid();
            WindowStyle = WindowStyle.ToolWindow;
            Filter();
        }

        public override void Filter(Wildcard wildcard = null)
        {
            if (wildcard == null)
            {
                // Without a wildcard the collection itself becomes the item source, not a copy.
                DataGrid.ItemsSource = _dataCollection.TimeTrackingPresetTemplates;
            }
            else
            {
                // Only the template name is tested; the matches are copied into a new list at the
                // time of filtering.
                DataGrid.ItemsSource = _dataCollection.TimeTrackingPresetTemplates.Where(template => wildcard.MatchAny(new string[] { template.Name })).ToList();
            }
        }

        public override void InitializeDataGrid()
        {
            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.TimeTrackingPresetTemplateColumns, true);
        }

        public TimeTrackingPresetTemplate SelectedObject { get; set; }

        public override void Save()
        {
            // SelectedObject becomes null if nothing is selected, so callers must check it after
            // Save.
            SelectedObject = DataGrid.SelectedItem as TimeTrackingPresetTemplate;
        }
    }
}
