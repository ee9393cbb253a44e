/*
 * Shows the cycle processes from the shared data collection in a grid and runs the ribbon's
 * create, edit, duplicate and delete actions on them. The Can handlers allow each action according
 * to the current user's combined rights bitmask for the CycleProcesses container. Create and Edit
 * open a modal CycleProcessHandler dialog. Delete and Duplicate change the collection in place,
 * record history and pass the affected object to StoringProcessor. Every action finishes by
 * calling ReRenderDataGrid, which rebinds the grid to the collection filtered by the ribbon's
 * search text.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Buttons;

namespace IxriNo.Visuals.Resources
{
    public class CycleProcessUserControl : GenericResourceUserControl
    {
        #region Can Boolean

        public override void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.CycleProcesses, "CREATE");
        }

        public override void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.CycleProcesses, "DELETE");
        }

        public override void CanDuplicate(object sender, CanExecuteRoutedEventArgs e)
        {
            // Duplicating adds a new object, so it needs the CREATE right rather than a right of
            // its own.
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.CycleProcesses, "CREATE");
        }

        public override void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.CycleProcesses, "EDIT");
        }

        #endregion Can Boolean

        #region Public Voids

        public override void Create()
        {
            var csh = new CycleProcessHandler(_dataCollection)
            {
                Owner = _owner,
            };
            csh.ShowDialog();

            // This runs once the modal dialog closes, whatever the user did in it, so the grid
            // always shows the collection as it stands afterwards.
            ReRenderDataGrid();
        }

        public override void Delete()
        {
            if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, "ProcessCycle") == MessageBoxResult.OK)
            {
                for (int i = 0; i < DataGrid.SelectedItems.Count; i++)
                {
                    var cycleProcess = (CycleProcess)DataGrid.SelectedItems[i];
                    // Selected items that are no longer in the collection are skipped entirely:
                    // they get no history entry, no removal and no storage call.
                    if (_dataCollection.CycleProcesses.Contains(cycleProcess))
                    {
                        // The history entry is written while the object is still in the collection
                        // and before it is flagged as deleted.
                        HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.CycleProcess, cycleProcess);
                        _dataCollection.CycleProcesses.Remove(cycleProcess);
                        // The deleted flag is set before HandleStorable so that the storage step
                        // receives the object already marked as deleted.
                        cycleProcess.IsDeleted = true;
                        StoringProcessor.HandleStorable(cycleProcess);
                    }
                }

                ReRenderDataGrid();
            }
        }

        public override void Duplicate()
        {
            var cycleProcess = DataGrid.SelectedItem as CycleProcess;

            var cycleProcessDuplicate = new CycleProcess();
            cycleProcessDuplicate.IsLoaded = true;
            cycleProcessDuplicate.IsStored = false;
            cycleProcessDuplicate.HasChanged = false;
            // The new object's flags are set before Clone fills it from the selected process.
            cycleProcess.Clone(ref cycleProcessDuplicate);
            // Both user hashcodes are assigned after Clone, so whatever Clone writes into them is
            // replaced and the copy is attributed to the current user.
            cycleProcessDuplicate.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
            cycleProcessDuplicate.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

            // The copy is stored first, then added to the collection, and only then is history
            // recorded with both the source and the copy.
            StoringProcessor.HandleStorable(cycleProcessDuplicate);
            _dataCollection.CycleProcesses.Add(cycleProcessDuplicate);

            HistoryHandlerController.CreateHistoryDuplicated(_dataCollection, HistoryParticipatorType.CycleProcess, cycleProcess, cycleProcessDuplicate);

            ReRenderDataGrid();
        }

        public override void Edit()
        {
            var cph = new CycleProcessHandler(_dataCollection)
            {
                Owner = _owner,
            };

            var cycleProcess = (CycleProcess)DataGrid.SelectedItem;

            // The selected object is loaded before AugmentForm so the dialog is filled from its
            // loaded state.
            _dataCollection.GenericStorableController.Load(cycleProcess);
            cph.AugmentForm(cycleProcess);
            cph.ShowDialog();

            ReRenderDataGrid();
        }

        public override void InitializeDataGrid()
        {
            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.CycleProcessColumns, true);
        }

        public override void ReRenderDataGrid()
        {
            // Clearing ItemsSource first makes the grid drop its old binding before the new source
            // is assigned.
            DataGrid.ItemsSource = null;

            var filterText = Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text;

            if (!string.IsNullOrEmpty(filterText))
            {
                // string.Contains is ordinal and case-sensitive: with the search text "Cyc",
                // "Cycle A" is listed but "cycle b" is not. An empty or null search text falls
                // through to the unfiltered collection.
                DataGrid.ItemsSource = _dataCollection.CycleProcesses.Where(tpt => tpt.Name.Contains(filterText));
            }
            else
            {
                DataGrid.ItemsSource = _dataCollection.CycleProcesses;
            }

            DataGrid.Items.Refresh();
        }

        public override void Translate(ControlTranslator controlTranslator)
        {
            Ribbon.TranslateControls(_dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessCycle"));
        }

        #endregion Public Voids

        #region Events

        protected override void DataGridSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        #endregion Events
    }
}
