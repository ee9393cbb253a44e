/*
 * Lets the user pick a working time model template from a grid, built on
 * GenericObjectChooseHandler. The constructor renders the configured columns, fills the grid
 * through Filter with no wildcard, and sizes the window's width to its content. Save then puts the
 * selected row into SelectedObject.
 */
namespace IxriNo.Visuals.Handler
{
    using IxriNo.DataWarehouse;
    using IxriNo.DataWarehouse.Models;
    using System.Collections.Generic;
    using System.Linq;
    using IxriNo.DataWarehouse.Models.Storable;
    using IxriNo.DataWarehouse.Controller;
    using IxriNo.Visuals.Controller;
    using System.Windows;

    public class WorkingTimeModelTemplateChooseHandler : GenericObjectChooseHandler
    {
        public WorkingTimeModelTemplateChooseHandler(DataCollection dataCollection) : base(dataCollection)
        {
            InitializeDataGrid();
            this.Filter(null);
            SizeToContent = SizeToContent.Width;
        }

        /// <summary>
        /// Works on a list copy of the templates; a wildcard keeps only those whose Name matches,
        /// and a null wildcard keeps all. The result is ordered by Name.
        /// </summary>
        public override void Filter(Wildcard wildcard = null)
        {
            List<WorkingTimeModelTemplate> tempWorkingTimeModelTemplates = _dataCollection.WorkingTimeModelTemplates.ToList();

            if (wildcard != null)
            {
                tempWorkingTimeModelTemplates = tempWorkingTimeModelTemplates.Where(w => wildcard.MatchAny(w.Name)).ToList();
            }

            DataGrid.ItemsSource = tempWorkingTimeModelTemplates.OrderBy(w => w.Name);
        }

        #region initialization

        public override void InitializeDataGrid()
        {
            // Clearing first stops columns from piling up if this runs again.
            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.WorkingTimeModelTemplateColumns);
        }

        public WorkingTimeModelTemplate SelectedObject { get; set; }

        public override void Save()
        {
            // Null when no row is selected.
            SelectedObject = (DataGrid.SelectedItem as WorkingTimeModelTemplate);
        }

        #endregion initialization
    }
}
