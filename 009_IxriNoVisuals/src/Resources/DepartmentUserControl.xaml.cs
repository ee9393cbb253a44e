/*
 * Lists the data collection's departments in a searchable grid and runs create, edit, duplicate
 * and delete on them. The Can* handlers enable each command from the grid selection and the
 * current user's rights in the Department container. The action methods then open a
 * DepartmentHandler dialog, clone the selected entry, or flag entries as deleted, writing history
 * records and passing changed objects to StoringProcessor. Every action ends with
 * ReRenderDataGrid, which rebuilds the grid from _dataCollection.Departments filtered by the
 * ribbon search text, so additions and removals show at once.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    ///     Resource view for departments
    /// </summary>
    public class DepartmentUserControl : GenericResourceUserControl
    {
        /// <summary>
        /// Delete is enabled for one or more selected rows, and only when the user holds the DELETE
        /// right in the Department container.
        /// </summary>
        public override void CanDelete(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems != null
                           && DataGrid.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(
                               _dataCollection.Configuration,
                               _dataCollection.CurrentUser.CombinedRightsBitMask,
                               UserRightContainer.Department, "DELETE");
        }

        /// <summary>
        /// Edit needs exactly one selected row, because Edit reads DataGrid.SelectedItem; with two
        /// rows selected the command stays disabled.
        /// </summary>
        public override void CanEdit(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems != null
                           && DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(
                               _dataCollection.Configuration,
                               _dataCollection.CurrentUser.CombinedRightsBitMask,
                               UserRightContainer.Department, "EDIT");
        }

        /// <summary>
        /// Creating depends on the right alone, not on the selection.
        /// </summary>
        public override void CanCreate(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Department, "CREATE");
        }

        /// <summary>
        /// Duplicating is gated by the CREATE right, since it produces a new department, and it
        /// needs exactly one selected row as its source.
        /// </summary>
        public override void CanDuplicate(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems != null
                           && DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(
                               _dataCollection.Configuration,
                               _dataCollection.CurrentUser.CombinedRightsBitMask,
                               UserRightContainer.Department, "CREATE");
        }

        public override void Delete()
        {
            // Nothing changes unless the user confirms the dialog with OK.
            if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, "Department") ==
                MessageBoxResult.OK)
            {
                for (int i = 0; i < DataGrid.SelectedItems.Count; i++)
                {
                    Department department = (Department) DataGrid.SelectedItems[i];

                    // The Contains check limits the work to entries still held in Departments. The
                    // history record is written before removal; the object is then marked
                    // IsDeleted and passed to StoringProcessor, so the deletion is persisted as a
                    // flag on the object.
                    if (_dataCollection.Departments.Contains(department))
                    {
                        HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.Department,
                            department);
                        _dataCollection.Departments.Remove(department);

                        department.IsDeleted = true;
                        StoringProcessor.HandleStorable(department);
                    }
                }

                ReRenderDataGrid();
            }
        }

        public override void Edit()
        {
            // Load is called on the selected department before AugmentForm fills the dialog from
            // it. ShowDialog blocks until the dialog closes, so the grid is rebuilt only
            // afterwards.
            DepartmentHandler departmentHandler = new DepartmentHandler(_dataCollection);
            departmentHandler.Owner = _owner;
            Department department = (Department) DataGrid.SelectedItem;
            _dataCollection.GenericStorableController.Load(department);
            departmentHandler.AugmentForm(department);
            departmentHandler.ShowDialog();
            ReRenderDataGrid();
        }

        public override void Create()
        {
            // The dialog gets no department to fill; the rebuild after the modal dialog closes
            // picks up any change made to Departments.
            DepartmentHandler departmentHandler = new DepartmentHandler(_dataCollection);
            departmentHandler.Owner = _owner;
            departmentHandler.ShowDialog();
            ReRenderDataGrid();
        }

        public override void Duplicate()
        {
            Department department = DataGrid.SelectedItem as Department;
            // The copy starts as loaded, not yet stored and unchanged, and Clone then fills it
            // from the selected department.
            Department newDepartment = new Department();
            newDepartment.IsLoaded = true;
            newDepartment.IsStored = false;
            newDepartment.HasChanged = false;
            department.Clone(ref newDepartment);

            // These are set after Clone so both author fields name the current user instead of the
            // values copied from the source.
            newDepartment.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
            newDepartment.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

            // The copy is stored, added to Departments and recorded in history with both the
            // source and the copy.
            StoringProcessor.HandleStorable(newDepartment);
            _dataCollection.Departments.Add(newDepartment);

            HistoryHandlerController.CreateHistoryDuplicated(_dataCollection, HistoryParticipatorType.Department, department,
                newDepartment);

            ReRenderDataGrid();
        }

        public override void InitializeDataGrid()
        {
            // Columns are cleared first so a repeated call does not add a second set; the column
            // list comes from the configuration.
            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.DepartmentColumns, true);
        }

        /// <summary>
        ///     Reloads DataGrid.Items
        /// </summary>
        public override void ReRenderDataGrid()
        {
            // ItemsSource is reset to null before reassignment so the grid rebinds even when the
            // same collection is assigned again.
            DataGrid.ItemsSource = null;
            string filterText = Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text;

            if (!string.IsNullOrEmpty(filterText))
            {
                // The match is case-sensitive: searching "sales" finds "Presales" but not "Sales".
                // Where is lazy, so the filter runs each time the grid enumerates the source.
                DataGrid.ItemsSource = _dataCollection.Departments.Where(tpt => tpt.Name.Contains(filterText));
            }
            else
            {
                DataGrid.ItemsSource = _dataCollection.Departments;
            }

            DataGrid.Items.Refresh();
        }

        public override void Translate(ControlTranslator controlTranslator)
        {
            // Ribbon labels are translated with the configuration's TranslationCollection under
            // the key "Department".
            Ribbon.TranslateControls(_dataCollection,
                _dataCollection.Configuration.TranslationCollection.GetTranslation("Department"));
        }

        protected override void DataGridSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
