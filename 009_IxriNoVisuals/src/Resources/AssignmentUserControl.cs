/*
 * Lists assignments on the resources screen and runs their create, edit, delete and duplicate
 * commands. Each CanX handler enables its command from the number of selected rows and the current
 * user's right for assignments. Create and Edit open AssignmentHandler as a modal dialog and
 * rebuild the grid only when it reports Saved. Delete and Duplicate change
 * _dataCollection.Assignments themselves, pass each changed object to StoringProcessor and write a
 * history entry. Every change ends in ReRenderDataGrid.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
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
    /// The assignment list of the resources screen: create, edit, delete and duplicate.
    /// </summary>
    public class AssignmentUserControl : GenericResourceUserControl
    {
        public override void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = HasRight("CREATE");
        }

        public override void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            // Delete accepts any number of selected rows, while Edit and Duplicate need exactly
            // one; with three rows selected, only Delete is enabled.
            e.CanExecute = DataGrid.SelectedItems.Count > 0 && HasRight("DELETE");
        }

        public override void CanDuplicate(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems.Count == 1 && HasRight("CREATE");
        }

        public override void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems.Count == 1 && HasRight("EDIT");
        }

        /// <summary>
        /// Asks UserRightsController whether the user's combined rights bit mask grants the named
        /// right in the Assignment container under the current configuration.
        /// </summary>
        private bool HasRight(string right)
        {
            return UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Assignment, right);
        }

        public override void Create()
        {
            var handler = new AssignmentHandler(_dataCollection) { Owner = _owner };
            handler.ShowDialog();
            if (handler.Saved)
                ReRenderDataGrid();
        }

        public override void Edit()
        {
            if (DataGrid.SelectedItem is Storable.Assignment instance)
            {
                var handler = new AssignmentHandler(_dataCollection, instance) { Owner = _owner };
                handler.ShowDialog();
                if (handler.Saved)
                    ReRenderDataGrid();
            }
        }

        public override void Delete()
        {
            // The selection is copied to a list first, so the loop works on a fixed set; selected
            // items of any other type are skipped.
            var instances = DataGrid.SelectedItems.OfType<Storable.Assignment>().ToList();
            // Nothing changes unless at least one assignment is selected and the user answers OK;
            // any other answer cancels the whole deletion.
            if (instances.Count > 0 && PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, "Assignment") == MessageBoxResult.OK)
            {
                foreach (var instance in instances)
                {
                    // An assignment no longer in the collection is skipped, so it is not stored or
                    // logged twice.
                    if (_dataCollection.Assignments.Contains(instance))
                    {
                        _dataCollection.Assignments.Remove(instance);
                        // The object is flagged and handed to StoringProcessor rather than just
                        // dropped, so the store receives the deletion.
                        instance.IsDeleted = true;
                        StoringProcessor.HandleStorable(instance);
                        HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.Assignment, instance);
                    }
                }
                ReRenderDataGrid();
            }
        }

        public override void Duplicate()
        {
            if (DataGrid.SelectedItem is Storable.Assignment instance)
            {
                var copy = new Storable.Assignment { IsLoaded = true, IsStored = false, HasChanged = false };
                instance.Clone(ref copy);
                // These are set after Clone, so the current user becomes creator and last modifier
                // of the copy whatever the original held.
                copy.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                copy.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
                // The copy is handed to StoringProcessor before it joins the collection, and the
                // history entry links the original to the copy.
                StoringProcessor.HandleStorable(copy);
                _dataCollection.Assignments.Add(copy);
                HistoryHandlerController.CreateHistoryDuplicated(_dataCollection, HistoryParticipatorType.Assignment, instance, copy);
                ReRenderDataGrid();
            }
        }

        public override void InitializeDataGrid()
        {
            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.AssignmentColumns, true);
        }

        public override void ReRenderDataGrid()
        {
            DataGrid.ItemsSource = null;
            string filterText = Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text;
            // Rows come from AssignmentSqlFilter with the ribbon's search text, so every rebuild
            // keeps the current search.
            DataGrid.ItemsSource = AssignmentSqlFilter.Filter(_dataCollection, filterText);
            // Hidden rather than Collapsed keeps the label's layout space while rows are shown.
            NoDataLabel.Visibility = DataGrid.Items.Count == 0 ? Visibility.Visible : Visibility.Hidden;
        }

        public override void Translate(ControlTranslator controlTranslator)
        {
            Ribbon.TranslateControls(_dataCollection, controlTranslator.TranslateCode("Assignment"));
        }

        protected override void DataGridSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Selects the assignment in the list and scrolls it into view.
        /// </summary>
        public void SelectAssignment(Storable.Assignment assignment)
        {
            // Null clears the selection and skips the scroll.
            DataGrid.SelectedItem = assignment;
            if (assignment != null)
                DataGrid.ScrollIntoView(assignment);
        }
    }
}
