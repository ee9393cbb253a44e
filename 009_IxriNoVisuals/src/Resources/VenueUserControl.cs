/*
 * Venue tab of the resources screen, filled into the hooks of GenericResourceUserControl. Each
 * Can* handler checks the selection count and the current user's Venue right. Create and Edit open
 * a VenueHandler dialog and redraw the grid only when it reports Saved. Delete marks the chosen
 * venues deleted, stores them and writes history. Duplicate stores a clone attributed to the
 * current user. ReRenderDataGrid rebuilds the list from the search box text each time.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Storable = IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// The venue list of the resources screen: create, edit, delete and duplicate.
    /// </summary>
    public class VenueUserControl : GenericResourceUserControl
    {
        public override void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            // Creating needs only the right, not a selection.
            e.CanExecute = HasRight("CREATE");
        }

        public override void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            // Any number of selected rows can be deleted together.
            e.CanExecute = DataGrid.SelectedItems.Count > 0 && HasRight("DELETE");
        }

        public override void CanDuplicate(object sender, CanExecuteRoutedEventArgs e)
        {
            // Duplicating and editing need exactly one selected row, because they work on
            // SelectedItem.
            e.CanExecute = DataGrid.SelectedItems.Count == 1 && HasRight("CREATE");
        }

        public override void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems.Count == 1 && HasRight("EDIT");
        }

        private bool HasRight(string right)
        {
            // Checks the named right in the Venue container against the current user's combined
            // rights bit mask.
            return UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Venue, right);
        }

        public override void Create()
        {
            var handler = new VenueHandler(_dataCollection) { Owner = _owner };
            handler.ShowDialog();
            // A cancelled dialogue leaves the grid untouched.
            if (handler.Saved)
                ReRenderDataGrid();
        }

        public override void Edit()
        {
            // A selected row that is not a Venue does nothing.
            if (DataGrid.SelectedItem is Storable.Venue instance)
            {
                var handler = new VenueHandler(_dataCollection) { Owner = _owner };
                handler.AugmentForm(instance);
                handler.ShowDialog();
                if (handler.Saved)
                    ReRenderDataGrid();
            }
        }

        public override void Delete()
        {
            // Taken before the confirmation dialogue, so the rows deleted are those selected when
            // the command was given.
            var instances = DataGrid.SelectedItems.OfType<Storable.Venue>().ToList();
            if (instances.Count > 0 && PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, "Venue") == MessageBoxResult.OK)
            {
                foreach (var instance in instances)
                {
                    // Only venues still in the collection are processed; one no longer there is
                    // skipped without storing or history.
                    if (_dataCollection.Venues.Contains(instance))
                    {
                        _dataCollection.Venues.Remove(instance);
                        // The venue is flagged deleted and stored rather than removed from
                        // storage, and the history entry records the deletion.
                        instance.IsDeleted = true;
                        StoringProcessor.HandleStorable(instance);
                        HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.Venue, instance);
                    }
                }
                ReRenderDataGrid();
            }
        }

        public override void Duplicate()
        {
            if (DataGrid.SelectedItem is Storable.Venue instance)
            {
                var copy = new Storable.Venue { IsLoaded = true, IsStored = false, HasChanged = false };
                // Creator and last modifier are set after the clone, so the current user's values
                // win over whatever Clone copied.
                instance.Clone(ref copy);
                copy.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                copy.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
                StoringProcessor.HandleStorable(copy);
                // The copy is stored before it is added to the list and logged as duplicated from
                // the source.
                _dataCollection.Venues.Add(copy);
                HistoryHandlerController.CreateHistoryDuplicated(_dataCollection, HistoryParticipatorType.Venue, instance, copy);
                ReRenderDataGrid();
            }
        }

        public override void InitializeDataGrid()
        {
            // Clearing first keeps a repeated initialisation from stacking a second set of
            // columns.
            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.VenueColumns, true);
        }

        public override void ReRenderDataGrid()
        {
            // Nulling the source first forces the grid to rebind even if the new list matches the
            // old one.
            DataGrid.ItemsSource = null;
            string filterText = Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text;
            // The search is a case-insensitive substring match on Name. For example, "hall" finds
            // "Town Hall". Venues without a name are dropped only while a filter is set. Both
            // lists are sorted by name.
            DataGrid.ItemsSource = string.IsNullOrEmpty(filterText)
                ? _dataCollection.Venues.OrderBy(i => i.Name).ToList()
                : _dataCollection.Venues.Where(i => i.Name != null && i.Name.Contains(filterText, System.StringComparison.OrdinalIgnoreCase)).OrderBy(i => i.Name).ToList();
            // The no-data label also shows when a filter matches nothing.
            NoDataLabel.Visibility = DataGrid.Items.Count == 0 ? Visibility.Visible : Visibility.Hidden;
        }

        public override void Translate(ControlTranslator controlTranslator)
        {
            Ribbon.TranslateControls(_dataCollection, controlTranslator.TranslateCode("Venue"));
        }

        /// <summary>
        /// Left empty on purpose; selection changes need no action here.
        /// </summary>
        protected override void DataGridSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
