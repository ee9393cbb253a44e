/*
 * Lets the user pick one device check template or, when multi-select is allowed, several of them
 * from a data grid filled from a list the caller supplies. The constructor copies the list, sets
 * the grid's selection mode and fills the grid once. Filter narrows the rows and sorts them by
 * template name. Save reads the grid selection into SelectedObject or SelectedObjects, depending
 * on that mode.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace IxriNo.Visuals.Handler
{
    public class ArticleSummaryDeviceCheckTemplateChooseHandler : GenericObjectChooseHandler
    {
        #region Instance Fields
        List<ArticleSummaryDeviceCheckTemplate> _selectableDeviceCheckTemplates = null;
        #endregion

        #region Properties
        public ArticleSummaryDeviceCheckTemplate SelectedObject { get; set; }
        public List<ArticleSummaryDeviceCheckTemplate> SelectedObjects { get; set; } = null;
        #endregion

        #region Constructors
        public ArticleSummaryDeviceCheckTemplateChooseHandler(DataCollection dataCollection, List<ArticleSummaryDeviceCheckTemplate> selectableDeviceCheckTemplates, bool allowMultiSelect = false) : base(dataCollection)
        {
            // ToList gives a separate list, so later additions to or removals from the caller's
            // list do not change the selectable rows.
            _selectableDeviceCheckTemplates = selectableDeviceCheckTemplates.ToList();
            Initialize(allowMultiSelect);
            Filter();
        }
        #endregion

        #region Methods

        private void Initialize(bool allowMultiSelect)
        {
            if (allowMultiSelect == true)
                DataGrid.SelectionMode = DataGridSelectionMode.Extended;
            else
                DataGrid.SelectionMode = DataGridSelectionMode.Single;
        }

        /// <summary>
        /// A null wildcard keeps every row. In both cases the result is ordered by template name
        /// and replaces the grid's items.
        /// </summary>
        public override void Filter(Wildcard wildcard = null)
        {
            List<ArticleSummaryDeviceCheckTemplate> filtered = _selectableDeviceCheckTemplates;
            if (wildcard != null)
                filtered = filtered.Where(a => wildcard.IsMatch(a.DeviceCheckTemplate.Name)).ToList();
            DataGrid.ItemsSource = filtered.OrderBy(a => a.DeviceCheckTemplate.Name).ToList();
        }

        public override void InitializeDataGrid()
        {
            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.ArticleSummaryDeviceCheckTemplateColumns, true);
        }

        /// <summary>
        /// Single mode stores the selected item, or null when nothing is chosen. Extended mode
        /// stores every selected item of the template type, or an empty list when none is selected.
        /// </summary>
        public override void Save()
        {
            if (DataGrid.SelectionMode == DataGridSelectionMode.Single)
            {
                SelectedObject = DataGrid.SelectedItem as ArticleSummaryDeviceCheckTemplate;
            }
            else
            {
                SelectedObjects = DataGrid.SelectedItems.OfType<ArticleSummaryDeviceCheckTemplate>().ToList();
            }
        }
        #endregion
    }
}
