/*
 * Lets the user pick one cost center from a grid whose columns come from the configuration and
 * that a search text can filter. After Save, the chosen row is exposed as SelectedObject.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using System;
using System.Linq;
using System.Windows;

namespace IxriNo.Visuals.Handler
{
    public class CostCenterChooseHandler : GenericObjectChooseHandler
    {
        public CostCenterChooseHandler(DataCollection dataCollection) : base(dataCollection)
        {
            InitializeDataGrid();
            base.WindowStyle = WindowStyle.ToolWindow;
            // Filling the grid here makes all cost centers show as soon as the window opens.
            Filter();
        }
        public override void Filter(DataWarehouse.Controller.Wildcard wildcard = null)
        {
            if (string.IsNullOrEmpty(TextBoxFilterSearchMaterial.Text))
            {
                DataGrid.ItemsSource = _dataCollection.CostCenters;
            }
            else
            {
                // A case-insensitive substring match on name or number. For example, the text "ab"
                // keeps a cost center named "Labor", because "labor" contains "ab".
                DataGrid.ItemsSource = _dataCollection.CostCenters.Where(cc => cc.Name.ToLower().Contains(
                    TextBoxFilterSearchMaterial.Text.ToLower()) || cc.Number.ToLower().Contains(
                    TextBoxFilterSearchMaterial.Text.ToLower()))
                    .ToList();
            }
        }

        public override void InitializeDataGrid()
        {
            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.CostCenterColumns);
        }
        public CostCenter SelectedObject { get; set; } = null;

        public override void Save()
        {
            // Null when no row is selected, since as yields null for anything that is not a
            // CostCenter.
            SelectedObject = DataGrid.SelectedItem as CostCenter;
        }
    }
}
