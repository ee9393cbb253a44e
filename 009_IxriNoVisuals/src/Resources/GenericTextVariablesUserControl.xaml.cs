/*
 * Manages the grid of generic text variables held in the DataCollection, supplying the create,
 * edit, delete and duplicate actions and their CanExecute checks for the
 * GenericResourceUserControl base. Each check tests the current user's combined rights bit mask
 * against a right name, and edit, delete and duplicate also need exactly one selected row. Delete
 * and duplicate update the in-memory collection, record history, store through StoringProcessor
 * and keep the exportable properties in step. The grid is then rebuilt from the collection,
 * filtered by the ribbon search text.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Resources
{
    public class GenericTextVariablesUserControl : GenericResourceUserControl
    {
        public override void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.GenericTextVariable, "CREATE");
        }

        public override void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems != null && DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.GenericTextVariable, "DELETE");
        }

        public override void CanDuplicate(object sender, CanExecuteRoutedEventArgs e)
        {
            // Duplicating checks the CREATE right rather than EDIT, because it adds a new
            // variable.
            e.CanExecute = DataGrid.SelectedItems != null && DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.GenericTextVariable, "CREATE");
        }

        public override void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems != null && DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.GenericTextVariable, "EDIT");
        }

        public override void Create()
        {
            // Passing null opens the handler for a new variable, and the grid is only rebuilt if
            // the dialog reports Saved.
            var form = new Handler.GenericTextVariableHandler(null) { Owner = _owner };
            form.ShowDialog();

            if (form.Saved)
            {
                ReRenderDataGrid();
            }
        }

        public override void Edit()
        {
            if (DataGrid.SelectedItem != null)
            {
                var form = new Handler.GenericTextVariableHandler((GenericTextVariable) DataGrid.SelectedItem) { Owner = _owner };
                form.ShowDialog();

                if (form.Saved)
                {
                    ReRenderDataGrid();
                }
            }
        }

        public override void Delete()
        {
            // Nothing changes unless the user confirms with OK.
            if (Controller.PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.GenericTextVariable.DisplayName) == System.Windows.MessageBoxResult.OK)
            {
                var genericTextVariable = (GenericTextVariable) DataGrid.SelectedItem;

                // The exportable property is removed before the membership check, so it is dropped
                // even when the variable is no longer in the collection.
                GenericTextVariableController.RemoveGenericTextVariableFromExportableProperties(genericTextVariable);


                // The Contains check keeps a variable that is already gone from the collection
                // from getting a second history entry and store call.
                if (_dataCollection.GenericTextVariables.Contains(genericTextVariable))
                {
                    _dataCollection.GenericTextVariables.Remove(genericTextVariable);
                    HistoryHandlerController.CreateHistoryDeleted(_dataCollection,
                        HistoryParticipatorType.GenericTextVariable, genericTextVariable);

                    // IsDeleted is set before the variable is passed to HandleStorable, so the
                    // stored state carries the deleted flag.
                    genericTextVariable.IsDeleted = true;
                    StoringProcessor.HandleStorable(genericTextVariable);
                }

                // The grid is rebuilt even when the variable was not in the collection.
                ReRenderDataGrid();
            }       
        }

        public override void Duplicate()
        {
            var sourceTextVariablePlaceholder = DataGrid.SelectedItem as GenericTextVariable;
            // The new object starts as loaded, unstored and unchanged, and Clone then receives it
            // by ref together with the source variable.
            var newTextVariablePlaceholder = new GenericTextVariable()
            {
                IsLoaded = true,
                IsStored = false,
                HasChanged = false
            };
            sourceTextVariablePlaceholder.Clone(ref newTextVariablePlaceholder);

            // The copy is credited to the current user as both creator and last modifier.
            newTextVariablePlaceholder.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
            newTextVariablePlaceholder.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

            // The copy is stored before it joins the collection, the history and the exportable
            // properties.
            StoringProcessor.HandleStorable(newTextVariablePlaceholder);

            _dataCollection.GenericTextVariables.Add(newTextVariablePlaceholder);

            HistoryHandlerController.CreateHistoryDuplicated(_dataCollection, HistoryParticipatorType.GenericTextVariable,
                sourceTextVariablePlaceholder, newTextVariablePlaceholder);

            GenericTextVariableController.TransformGenericTextVariableToPropertyAndAddToExportableProperties(newTextVariablePlaceholder);

            ReRenderDataGrid();
        }

        public override void Translate(Controller.ControlTranslator controlTranslator)
        {
            Ribbon.TranslateControls(_dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("GenericTextVariable"));
        }

        public override void ReRenderDataGrid()
        {
            // Clearing ItemsSource first makes the grid rebind, even if the new list holds the
            // same items.
            DataGrid.ItemsSource = null;
            var filterText = Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text;

            if (!string.IsNullOrEmpty(filterText))
            {
                // string.Contains is ordinal and case-sensitive: the filter "abc" matches the
                // placeholder "xabcx" but not "XABC". ToList hands the grid a snapshot, so later
                // changes to the collection show only after the next call.
                DataGrid.ItemsSource = _dataCollection.GenericTextVariables.Where(tpt => tpt.Placeholder.Contains(filterText) || tpt.Value.Contains(filterText)).ToList();
            }
            else
            {
                DataGrid.ItemsSource = _dataCollection.GenericTextVariables.ToList();
            }

            DataGrid.Items.Refresh();
        }

        public override void InitializeDataGrid()
        {
            // Columns are cleared first so that repeated calls do not stack duplicate columns.
            DataGrid.Columns.Clear();
            Controller.DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.GenericTextVariablesColumns);
        }

        protected override void DataGridSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
