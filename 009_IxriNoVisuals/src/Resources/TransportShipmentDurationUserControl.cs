/*
 * Lists the transport shipment durations held in the shared data collection and lets the user
 * create, edit, duplicate and delete them from a grid. Command availability comes from the Can*
 * methods, which check the user's combined rights bitmask for TransportShipmentDuration and, for
 * every command but create, require exactly one selected row. Create and Edit hand the work to a
 * modal TransportShipmentDurationHandler, while Duplicate and Delete update the collection here,
 * record history and pass the object to StoringProcessor. Every action finishes by rebuilding the
 * grid through ReRenderDataGrid.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Resources
{
    using Models = IxriNo.DataWarehouse.Models;
    public class TransportShipmentDurationUserControl : GenericResourceUserControl
    {
        public override void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            // No selection is needed to create, so only the CREATE right matters.
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.TransportShipmentDuration, "CREATE");
        }
        public override void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems != null && DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.TransportShipmentDuration, "DELETE");
        }
        public override void CanDuplicate(object sender, CanExecuteRoutedEventArgs e)
        {
            // Duplicating is gated by the CREATE right rather than EDIT, because it adds a new
            // record.
            e.CanExecute = DataGrid.SelectedItems != null && DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.TransportShipmentDuration, "CREATE");
        }
        public override void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems != null && DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.TransportShipmentDuration, "EDIT");
        }
        public override void Create()
        {
            new TransportShipmentDurationHandler(this._dataCollection)
            {
                Owner = this._owner
            }.ShowDialog();
            ReRenderDataGrid();
        }
        public override void Delete()
        {
            if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, "TransportShipmentDuration") == System.Windows.MessageBoxResult.OK)
            {
                for (int i = 0; i < DataGrid.SelectedItems.Count; i++)
                {
                    var itemToParse = (Models.Storable.TransportShipmentDuration)DataGrid.SelectedItems[i];
                    if (_dataCollection.TransportShipmentDurations.Contains(itemToParse))
                    {
                        // History is written first, while the object is still in the collection
                        // and not yet flagged deleted.
                        HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.TransportShipmentDuration, itemToParse);
                        _dataCollection.TransportShipmentDurations.Remove(itemToParse);
                        itemToParse.IsDeleted = true;
                        StoringProcessor.HandleStorable(itemToParse);
                    }
                }
                // Rebuilt only when the delete dialogue returned OK.
                ReRenderDataGrid();
            }
        }
        public override void Duplicate()
        {
            var itemToDublicate = DataGrid.SelectedItem as Models.Storable.TransportShipmentDuration;
            var dublicate = new Models.Storable.TransportShipmentDuration();
            dublicate.IsLoaded = true;
            // The fresh object starts as loaded, not stored and unchanged before Clone copies the
            // selected row's data into it through the ref parameter.
            dublicate.IsStored = false;
            dublicate.HasChanged = false;

            itemToDublicate.Clone(ref dublicate);

            dublicate.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
            dublicate.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
            // The copy is passed to StoringProcessor before it joins the collection, and the
            // history entry then links source and copy.
            StoringProcessor.HandleStorable(dublicate);
            _dataCollection.TransportShipmentDurations.Add(dublicate);

            HistoryHandlerController.CreateHistoryDuplicated(
                _dataCollection,
                HistoryParticipatorType.TransportShipmentDuration,
                itemToDublicate, dublicate);

            ReRenderDataGrid();
        }
        public override void Edit()
        {
            var window = new TransportShipmentDurationHandler(this._dataCollection)
            {
                Owner = this._owner
            };
            var transportShipmentDuration = (Models.Storable.TransportShipmentDuration)DataGrid.SelectedItem;
            _dataCollection.GenericStorableController.Load(transportShipmentDuration);

            window.AugmentForm(transportShipmentDuration);
            window.ShowDialog();
            // Refreshed after the modal dialog closes so that edits made in it appear in the grid.
            ReRenderDataGrid();
        }
        public override void InitializeDataGrid()
        {
            DataGrid.Columns.Clear();
            // Clearing first keeps repeated initialisation from adding the configured columns
            // twice.
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.TransportShipmentDurationColumns, true, 0);
        }
        public override void ReRenderDataGrid()
        {
            DataGrid.ItemsSource = null;

            var filterText = Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text;
            // An empty or null search shows the full list; otherwise the Where query keeps rows
            // whose Name contains the text with case-sensitive matching, so "Rail" keeps "Rail
            // Express" but drops "rail freight".
            if (!string.IsNullOrEmpty(filterText))
                DataGrid.ItemsSource = _dataCollection.TransportShipmentDurations.Where(tpt => tpt.Name.Contains(filterText));
            else
                DataGrid.ItemsSource = _dataCollection.TransportShipmentDurations;

            // Refresh makes the grid enumerate its items again, which re-runs the lazy filter
            // query.
            DataGrid.Items.Refresh();
        }
        public override void Translate(ControlTranslator controlTranslator)
        {
            // Ribbon labels use the translation stored under the "TransportShipmentDuration" key.
            Ribbon.TranslateControls(_dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("TransportShipmentDuration"));
        }

        protected override void DataGridSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
