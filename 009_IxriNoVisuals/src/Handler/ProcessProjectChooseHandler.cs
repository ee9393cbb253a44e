using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using System.Linq;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Dialog listing the projects that are not archived, narrowed by the search text on number,
    /// name and details; the chosen one is read from SelectedObject after Save.
    /// </summary>
    public class ProcessProjectChooseHandler : GenericObjectChooseHandler
    {
        public ProcessProjectChooseHandler(DataCollection dataCollection) : base(dataCollection)
        {
            InitializeDataGrid();
            Filter();
        }

        public override void Filter(Wildcard wildcard = null)
        {
            var list = _dataCollection.ProcessProjects.Where(p => !p.IsArchived);

            if (wildcard != null)
            {
                list = list.Where(p => wildcard.MatchAny(p.Number, p.Name, p.Details));
            }

            DataGrid.ItemsSource = list.OrderBy(p => p.Number).ToList();
        }

        public override void InitializeDataGrid()
        {
            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.ProcessProjectColumns, true, 0);
        }

        public ProcessProject SelectedObject { get; set; }

        public override void Save()
        {
            SelectedObject = DataGrid.SelectedItem as ProcessProject;
        }
    }
}
