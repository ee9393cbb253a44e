/*
 * Resource page for process project types. It enables the create, delete, duplicate and edit
 * commands from the current user's rights on the ProcessProject container and from how many grid
 * rows are selected, then applies each action to the shared _dataCollection.ProcessProjectTypes
 * list. Create and edit open a ProcessProjectTypeHandler dialog and refresh only when it reports
 * Saved. Delete and duplicate change the list directly, persist through StoringProcessor and write
 * a history entry. Each change ends in ReRenderDataGrid, which rebinds the grid to the list,
 * filtered by the ribbon search text.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Storable = IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.Visuals.Resources
{
    public class ProcessProjectTypeUserControl : GenericResourceUserControl
    {
        public override void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask,
                UserRightContainer.ProcessProject, "CREATE");
        }

        public override void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask,
                UserRightContainer.ProcessProject, "DELETE");
        }

        public override void CanDuplicate(object sender, CanExecuteRoutedEventArgs e)
        {
            // Duplicate works on DataGrid.SelectedItem, so exactly one row must be selected; it
            // checks the CREATE right because it adds a new object.
            e.CanExecute = DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask,
                UserRightContainer.ProcessProject, "CREATE");
        }

        public override void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            // Edit also reads only SelectedItem, so several selected rows disable it.
            e.CanExecute = DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask,
                UserRightContainer.ProcessProject, "EDIT");
        }

        public override void Create()
        {
            var handler = new ProcessProjectTypeHandler(_dataCollection) { Owner = _owner };
            handler.ShowDialog();

            if (handler.Saved)
                ReRenderDataGrid();
        }

        public override void Delete()
        {
            // OfType keeps only ProcessProjectType rows, and ToList takes a snapshot of the
            // selection before the grid is rebound.
            var instances = DataGrid.SelectedItems.OfType<Storable.ProcessProjectType>().ToList();

            if (instances.Count > 0)
            {
                if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, "ProcessProjectType") == MessageBoxResult.OK)
                {
                    foreach (var instance in instances)
                    {
                        // Instances that are no longer in the collection are skipped, so they get
                        // no store call and no history entry.
                        if (_dataCollection.ProcessProjectTypes.Contains(instance))
                        {
                            _dataCollection.ProcessProjectTypes.Remove(instance);
                            // The flag is set before HandleStorable so the storing call sees the
                            // object as deleted.
                            instance.IsDeleted = true;
                            StoringProcessor.HandleStorable(instance);
                            HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.ProcessProjectType, instance);
                        }
                    }

                    // Refreshes once after the whole batch, not once per removed item.
                    ReRenderDataGrid();
                }
            }
        }

        public override void Duplicate()
        {
            var instance = DataGrid.SelectedItem as Storable.ProcessProjectType;

            if (instance != null)
            {
                var dst = new Storable.ProcessProjectType();
                // The copy starts as loaded, not yet stored and unchanged; Clone then fills it
                // from the selected instance.
                dst.IsLoaded = true;
                dst.IsStored = false;
                dst.HasChanged = false;

                instance.Clone(ref dst);
                // The copy is persisted before it is added to the in-memory list.
                StoringProcessor.HandleStorable(dst);
                _dataCollection.ProcessProjectTypes.Add(dst);

                // The history entry records both the source and the new copy.
                HistoryHandlerController.CreateHistoryDuplicated(_dataCollection, HistoryParticipatorType.ProcessProjectType, instance, dst);

                ReRenderDataGrid();
            }
        }

        public override void Edit()
        {
            var instance = DataGrid.SelectedItem as Storable.ProcessProjectType;

            if (instance != null)
            {
                var handler = new ProcessProjectTypeHandler(_dataCollection, instance) { Owner = _owner};
                handler.ShowDialog();

                if (handler.Saved)
                    ReRenderDataGrid();
            }
        }

        public override void InitializeDataGrid()
        {
            // Clearing first keeps repeated initialisation from stacking duplicate columns.
            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.ProcessProjectTypeColumns, true, 0);
        }

        public override void ReRenderDataGrid()
        {
            // Nulling the source forces a real rebind, even when the same list instance is
            // assigned again below.
            DataGrid.ItemsSource = null;

            string filterText = Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text;

            if (!string.IsNullOrEmpty(filterText))
            {
                // Matching is case-insensitive, so a search for "pro" matches a name like "Process
                // A". Where is lazy and runs each time the grid enumerates it.
                DataGrid.ItemsSource = _dataCollection.ProcessProjectTypes
                    .Where(e => e.Name.Contains(filterText, System.StringComparison.OrdinalIgnoreCase));
            }
            else
            {
                DataGrid.ItemsSource = _dataCollection.ProcessProjectTypes;
            }

            DataGrid.Items.Refresh();
        }

        public override void Translate(ControlTranslator controlTranslator)
        {
            // The ribbon is translated with the "ProcessProjectType" entry from the
            // configuration's translation collection.
            Ribbon.TranslateControls(_dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessProjectType"));
        }

        /// <summary>
        /// Selection changes have no effect on this page beyond the command checks above.
        /// </summary>
        protected override void DataGridSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
