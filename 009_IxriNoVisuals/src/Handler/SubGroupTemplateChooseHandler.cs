/*
 * Lets the user choose one subgroup template from the data collection. The wildcard is matched
 * against the name only and results are sorted by name, and Save takes the selected row as
 * SelectedObject, or null if none is selected.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;

namespace IxriNo.Visuals.Handler
{
    public class SubGroupTemplateChooseHandler:GenericObjectChooseHandler
    {
        public SubGroupTemplateChooseHandler(DataCollection dataCollection) : base(dataCollection)
        {
            // The columns are rendered first, then the grid is filled with the unfiltered list.
            InitializeDataGrid();
            Filter();
        }

        public override void Filter(Wildcard wildcard = null)
        {
            List<SubGroupTemplate> lst = _dataCollection.SubGroupTemplates.ToList();

              if(wildcard!=null)
                 lst=lst.Where(st => wildcard.MatchAny(st.Name)).ToList();

            // LINQ ordering is stable, so templates with equal names keep their collection order.
            DataGrid.ItemsSource = lst.OrderBy(st => st.Name).ToList();
        }

        public override void InitializeDataGrid()
        {
            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.SubGroupTemplateColumns);
        }

        public SubGroupTemplate SelectedObject { get; set; }
        public override void Save()
        {
            SelectedObject = DataGrid.SelectedItem as SubGroupTemplate;
        }
    }
}
