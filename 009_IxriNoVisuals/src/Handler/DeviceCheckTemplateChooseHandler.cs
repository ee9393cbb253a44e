/*
 * Lets the user pick one or several device check templates from a grid. A constructor fixes the
 * pool of selectable templates, sets the grid's selection mode and fills the grid through Filter.
 * Filter hides import dummies, applies an optional wildcard to the name and sorts by name. Save
 * later reads the grid selection into SelectedObject or SelectedObjects, depending on the mode
 * chosen at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.Visuals.Controller;
using System.Linq.Expressions;

namespace IxriNo.Visuals.Handler {
    public class DeviceCheckTemplateChooseHandler : GenericObjectChooseHandler {

        public DeviceCheckTemplate SelectedObject { get; set; }

        public List<DeviceCheckTemplate> SelectedObjects { get; set; }

        /// <summary>
        /// A private copy of the pool. Every Filter call starts again from this copy, so narrowing
        /// by one wildcard never drops templates from the next call.
        /// </summary>
        private List<DeviceCheckTemplate> _selectableDeviceCheckTemplates;

        public DeviceCheckTemplateChooseHandler(DataCollection dataCollection, Boolean allowMultiSelect = false)
            : base(dataCollection) {
            _selectableDeviceCheckTemplates = dataCollection.DeviceCheckTemplates.ToList();

            Initialize(allowMultiSelect);

            // Passing null shows the whole pool, minus the dummies, as soon as the handler exists.
            Filter(null);
        }

        public DeviceCheckTemplateChooseHandler(DataCollection dataCollection, List<DeviceCheckTemplate> selectableDeviceCheckTemplates, Boolean allowMultiSelect = false)
            : base(dataCollection) {
            _selectableDeviceCheckTemplates = selectableDeviceCheckTemplates.ToList();

            Initialize(allowMultiSelect);

            Filter(null);
        }

        private void Initialize(Boolean allowMultiSelect) {
            if (allowMultiSelect) {
                DataGrid.SelectionMode = DataGridSelectionMode.Extended;
            } else {
                DataGrid.SelectionMode = DataGridSelectionMode.Single;
            }
        }

        public override void Filter(Wildcard wildcard = null) {
            // Filter out dummies for check imports
            var list = _selectableDeviceCheckTemplates.Where(dct => !dct.IsDeviceCheckImportDummy).ToList();

            if (wildcard != null) {
                list = list.Where(a => wildcard.IsMatch(a.Name)).ToList();
            }

            // Each call assigns a fresh sorted list, which replaces whatever the grid showed
            // before.
            DataGrid.ItemsSource = list.OrderBy(a => a.Name).ToList();
        }

        public override void InitializeDataGrid() {
            DataGrid.Columns.Clear();

            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.DeviceCheckTemplateColumns, true, 0);
        }

        /// <summary>
        /// Only the property for the current mode is written. In single mode SelectedObject becomes
        /// null when no row is selected, and SelectedObjects keeps its earlier value.
        /// </summary>
        public override void Save() {
            if (DataGrid.SelectionMode == DataGridSelectionMode.Single) {

                SelectedObject = DataGrid.SelectedItem as DeviceCheckTemplate;

            } else {

                SelectedObjects = DataGrid.SelectedItems.OfType<DeviceCheckTemplate>().ToList();

            }
        }
    }
}
