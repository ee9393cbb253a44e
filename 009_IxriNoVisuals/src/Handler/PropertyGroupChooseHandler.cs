/*
 * A chooser listing the PropertyGroups in the collection that are not yet in the given assigned
 * list. The constructor sets up the columns, stores the assigned list and runs Filter. Filter can
 * narrow the rows by wildcard and sorts them by their text. Save only records the selected row in
 * SelectedObject, which is null when nothing usable is selected.
 */
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using IxriNo.Visuals.Controller;

namespace IxriNo.Visuals.Handler
{
    public class PropertyGroupChooseHandler : GenericObjectChooseHandler
    {
        private List<PropertyGroup> _selectedGroups;

        public PropertyGroup SelectedObject { get; set; }

        public PropertyGroupChooseHandler(DataCollection dataCollection, List<PropertyGroup> assignedGenericPropertyGroups) : base(dataCollection)
        {
            InitializeDataGrid();
            // Must be set before Filter, which leaves out these groups.
            this._selectedGroups = assignedGenericPropertyGroups;
            Filter();
        }

        /// <summary>
        /// With no wildcard every unassigned group is shown; otherwise only groups whose Name
        /// matches.
        /// </summary>
        public override void Filter(Wildcard wildcard = null)
        {
            var query =
                (from pg in _dataCollection.PropertyGroups
                 where _selectedGroups.Contains(pg) == false
                 select pg).ToList();

            if (wildcard != null)
            {
                query = (from pg in query
                         where wildcard.MatchAny(pg.Name)
                         select pg).ToList();
            }

            DataGrid.ItemsSource = query.OrderBy(p => p.ToString());
        }

        public override void InitializeDataGrid()
        {
            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.GenericPropertyGroupColumns, true, 0);
        }

        public override void Save()
        {
            this.SelectedObject = this.DataGrid.SelectedItem as PropertyGroup;
        }
    }
}
