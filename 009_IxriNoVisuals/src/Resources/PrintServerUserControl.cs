/*
 * Keeps print server records from the shared data collection in a grid and runs create, edit,
 * duplicate and delete commands on them. Each Can method enables its command from the current
 * user's rights bit mask for the PrintServer container. Every command except create also needs
 * exactly one selected row. Each action that changes data ends in ReRenderDataGrid, which rebinds
 * the grid to the collection filtered by the ribbon search text. Deleted and duplicated objects go
 * to StoringProcessor.HandleStorable, and HistoryHandlerController records them.
 */
using System;
using System.Collections.Generic;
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
    public class PrintServerUserControl : GenericResourceUserControl
    {
        public override void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            // Create depends only on the CREATE right; the grid selection is not consulted.
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask,
       UserRightContainer.PrintServer, "CREATE");
        }

        public override void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled only when exactly one row is selected and the user holds DELETE; with zero
            // or two rows the command stays disabled.
            e.CanExecute = (DataGrid.SelectedItems != null && DataGrid.SelectedItems.Count == 1) &&
                           UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask,
                               UserRightContainer.PrintServer, "DELETE");
        }

        public override void CanDuplicate(object sender, CanExecuteRoutedEventArgs e)
        {
            // Duplicating counts as creating, so it checks the CREATE right.
            e.CanExecute = (DataGrid.SelectedItems != null && DataGrid.SelectedItems.Count == 1) &&
                           UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask,
                               UserRightContainer.PrintServer, "CREATE");
        }

        public override void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (DataGrid.SelectedItems != null && DataGrid.SelectedItems.Count == 1) &&
                           UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask,
                               UserRightContainer.PrintServer, "EDIT");
        }

        public override void Create()
        {
            // ShowDialog blocks until the handler window closes, so the refresh below runs after
            // the dialog is done.
            new PrintServerHandler(_dataCollection) { Owner = _owner }.ShowDialog();

            ReRenderDataGrid();
        }

        public override void Delete()
        {
            // Nothing changes unless the confirmation dialog returns OK.
            if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, "PrintServer") == MessageBoxResult.OK)
            {
                // Walks every selected row; the Contains check skips rows that are no longer in
                // the collection, so they get no history entry or store call.
                for (var i = 0; i < DataGrid.SelectedItems.Count; i++)
                {
                    var printserver = (PrintServer)DataGrid.SelectedItems[i];

                    if (_dataCollection.PrintServer.Contains(printserver))
                    {
      
                        // History is written first; IsDeleted is then set before HandleStorable,
                        // so the storing step receives an object already marked deleted.
                        HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.PrintServer, printserver);

                        _dataCollection.PrintServer.Remove(printserver);
                        printserver.IsDeleted = true;
                        StoringProcessor.HandleStorable(printserver);
                    }
                }

                ReRenderDataGrid();
            }
        }

        public override void Duplicate()
        {
            var existing = DataGrid.SelectedItem as PrintServer;
            var clone = new PrintServer();
            clone.IsLoaded = true;
            clone.IsStored = false;
            clone.HasChanged = false;
            // Flags are set on the fresh object before the copy. The creator and modifier
            // hashcodes are assigned after it, so they end up as the current user whatever the
            // copy carried over.
            existing.Clone(ref clone);

            clone.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
            clone.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
            // The clone is stored before it is listed and before the history entry links it to its
            // source.
            StoringProcessor.HandleStorable(clone);
            _dataCollection.PrintServer.Add(clone);

            HistoryHandlerController.CreateHistoryDuplicated(_dataCollection, HistoryParticipatorType.PrintServer, existing, clone);

            ReRenderDataGrid();
        }

        public override void Edit()
        {
            var printServerHandler = new PrintServerHandler(_dataCollection) { Owner = _owner };
            var printserver = (PrintServer)DataGrid.SelectedItem;
            // The record is loaded before AugmentForm and AugmentGrid fill the dialog from it.
            _dataCollection.GenericStorableController.Load(printserver);
            printServerHandler.AugmentForm(printserver);
            printServerHandler.AugmentGrid(printserver);
            printServerHandler.ShowDialog();
            ReRenderDataGrid();
        }

        public override void InitializeDataGrid()
        {
            // Clearing first keeps a repeated initialisation from adding a second set of columns.
            DataGrid.Columns.Clear();

            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.PrintServerColumns, true, 0);
            Ribbon.ImageInfoNotice.ToolTip = _dataCollection.GetTranslation("InfoRemotePrinting");
        }

        public override void ReRenderDataGrid()
        {
            // Detaching the source first means the assignment below gives the grid a fresh
            // binding.
            DataGrid.ItemsSource = null;
            var filterText = Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text;

            if (!string.IsNullOrEmpty(filterText))
            {
                // Matching ignores case, so the search text "hp" finds a name "HP-Office". Where
                // is lazy and is evaluated when the grid enumerates it.
                DataGrid.ItemsSource = _dataCollection.PrintServer.Where(e => e.Name.Contains(filterText, StringComparison.OrdinalIgnoreCase));
            }
            else
            {
                DataGrid.ItemsSource = _dataCollection.PrintServer;
            }

            DataGrid.Items.Refresh();
        }

        public override void Translate(ControlTranslator controlTranslator)
        {
            Ribbon.TranslateControls(_dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("PrintServer"));
        }

        /// <summary>
        /// Selection needs no handling here; the Can methods read the selection whenever commands
        /// are queried.
        /// </summary>
        protected override void DataGridSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
