/*
 * Lists the collection's timetable templates in a tool-window grid, filtered by a wildcard on the
 * template name, and records the highlighted row as the chosen template on save. The constructor
 * builds the columns from configuration and then fills the grid unfiltered.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using System.Linq;
using System.Windows;

namespace IxriNo.Visuals.Handler
{
    public class TimeTableTemplateChooseHandler : GenericObjectChooseHandler
    {
        public TimeTableTemplateChooseHandler(DataWarehouse.DataCollection dataCollection)
            : base(dataCollection)
        {
            this.InitializeDataGrid();
            this.WindowStyle = WindowStyle.ToolWindow;
            this.Filter();
        }

        public TimeTableTemplate SelectedObject
        {
            get;
            set;
        }

        public override void Filter(Wildcard wildcard = null)
        {
            if (wildcard == null)
            {
                this.DataGrid.ItemsSource = this._dataCollection.TimeTableTemplates.ToList();
            }
            else
            {
                // With a wildcard, only templates whose Name matches it are listed. Without one,
                // every template is listed.
                this.DataGrid.ItemsSource = this._dataCollection.TimeTableTemplates.Where(i => wildcard.IsMatch(i.Name)).ToList();
            }
        }

        public override void InitializeDataGrid()
        {
            this.DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(this.DataGrid, this._dataCollection.Configuration.TimeTableTemplateColumns, true);
        }

        public override void Save()
        {
            // Saving with no row selected leaves SelectedObject null.
            this.SelectedObject = this.DataGrid.SelectedItem as TimeTableTemplate;
        }
    }
}
