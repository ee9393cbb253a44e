/*
 * Shows security deposit rates from the shared data collection in a grid sorted by name and runs
 * create, edit, duplicate and delete commands on that collection. The Can methods enable each
 * command from the user's SecurityDepositRate rights. Every command except create also needs a
 * single selected row. Each changing action finishes in ReRenderDataGrid, which applies the ribbon
 * search filter again and then restores the sort the grid had before. Deleted and duplicated
 * objects are passed to StoringProcessor.HandleStorable and recorded through
 * HistoryHandlerController.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using System.Windows.Input;

namespace IxriNo.Visuals.Resources
{
    public class SecurityDepositRateUserControl : GenericResourceUserControl
    {
        public override void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            // Only the CREATE right matters; the selection is not checked.
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask,
       UserRightContainer.SecurityDepositRate, "CREATE");
        }

        public override void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            // Exactly one selected row plus the DELETE right are needed; any other selection count
            // disables the command.
            e.CanExecute = (DataGrid.SelectedItems != null && DataGrid.SelectedItems.Count == 1) &&
                           UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask,
                               UserRightContainer.SecurityDepositRate, "DELETE");
        }

        public override void CanDuplicate(object sender, CanExecuteRoutedEventArgs e)
        {
            // Duplication is checked against the CREATE right rather than a right of its own.
            e.CanExecute = (DataGrid.SelectedItems != null && DataGrid.SelectedItems.Count == 1) &&
                           UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask,
                               UserRightContainer.SecurityDepositRate, "CREATE");
        }

        public override void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (DataGrid.SelectedItems != null && DataGrid.SelectedItems.Count == 1) &&
                           UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask,
                               UserRightContainer.SecurityDepositRate, "EDIT");
        }

        public override void Create()
        {
            // The dialog is modal, so ReRenderDataGrid runs only after it closes.
            new SecurityDepositRateHandler(_dataCollection) { Owner = _owner }.ShowDialog();

            ReRenderDataGrid();
        }

        public override void Delete()
        {
            // Any answer other than OK leaves the collection untouched.
            if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, "SecurityDepositRate") == MessageBoxResult.OK)
            {
                for (var i = 0; i < DataGrid.SelectedItems.Count; i++)
                {
                    var securitydepositrate = (SecurityDepositRate)DataGrid.SelectedItems[i];

                    // Rows already missing from SecurityDepositRates are skipped, so they get no
                    // second history entry or store call.
                    if (_dataCollection.SecurityDepositRates.Contains(securitydepositrate))
                    {

                        HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.SecurityDepositRate, securitydepositrate);

                        // Removal and the IsDeleted flag both come before HandleStorable, so
                        // storage receives the object in its deleted state.
                        _dataCollection.SecurityDepositRates.Remove(securitydepositrate);
                        securitydepositrate.IsDeleted = true;
                        StoringProcessor.HandleStorable(securitydepositrate);
                    }
                }

                ReRenderDataGrid();
            }
        }

        public override void Duplicate()
        {
            var existing = DataGrid.SelectedItem as SecurityDepositRate;
            var clone = new SecurityDepositRate();
            clone.IsLoaded = true;
            clone.IsStored = false;
            clone.HasChanged = false;
            // Clone copies the source into the new instance. The hashcodes set afterwards
            // overwrite whatever was copied, so the duplicate is attributed to the current user.
            existing.Clone(ref clone);

            clone.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
            clone.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
            StoringProcessor.HandleStorable(clone);
            _dataCollection.SecurityDepositRates.Add(clone);

            // The history entry linking original and copy is written only after the copy is stored
            // and listed.
            HistoryHandlerController.CreateHistoryDuplicated(_dataCollection, HistoryParticipatorType.SecurityDepositRate, existing, clone);

            ReRenderDataGrid();
        }

        public override void Edit()
        {
            var securitydepositrateForm = new SecurityDepositRateHandler(_dataCollection) { Owner = _owner };
            var securitydepositrate = (SecurityDepositRate)DataGrid.SelectedItem;
            // Loading comes before AugmentForm, so the form is filled from the loaded record.
            _dataCollection.GenericStorableController.Load(securitydepositrate);
            securitydepositrateForm.AugmentForm(securitydepositrate);
            securitydepositrateForm.ShowDialog();

            ReRenderDataGrid();
        }

        public override void InitializeDataGrid()
        {
            DataGrid.Columns.Clear();

            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.SecurityDepositRateColumns, true, 0);
            // A freshly initialised grid starts sorted by Name, ascending.
            DataGridFactory.SortDataGrid(DataGrid, "Name", ListSortDirection.Ascending);
        }

        public override void ReRenderDataGrid()
        {
            // Column and direction are read before ItemsSource is reset, because a new source
            // gives the grid a new view. They are applied again after the refresh, so the user's
            // chosen order survives filtering.
            var sortColumn = DataGridFactory.GetDataGridSortColumn(DataGrid);
            var sortDirection = DataGridFactory.GetDataGridSortDirection(DataGrid);
            DataGrid.ItemsSource = null;
            var filterText = Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text;

            if (!string.IsNullOrEmpty(filterText))
            {
                // This match is case-sensitive: the search text "rate" does not match a name "Rate
                // A".
                DataGrid.ItemsSource = _dataCollection.SecurityDepositRates.Where(e => e.Name.Contains(filterText));
            }
            else
            {
                DataGrid.ItemsSource = _dataCollection.SecurityDepositRates;
            }

            DataGrid.Items.Refresh();
            DataGridFactory.SortDataGrid(DataGrid, sortColumn, sortDirection);
        }

        public override void Translate(ControlTranslator controlTranslator)
        {
            Ribbon.TranslateControls(_dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("SecurityDepositRate"));
        }

        /// <summary>
        /// Selection changes need no handling in this control.
        /// </summary>
        protected override void DataGridSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
