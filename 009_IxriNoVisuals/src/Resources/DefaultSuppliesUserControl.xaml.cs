/*
 * Lists supplies that have a hashcode and no supplier hashcode, and drives the create, edit,
 * duplicate and delete commands for them. Each command is enabled by combining the grid selection
 * count with the current user's rights on the supplier-article container. Create and Edit open an
 * ISupplyHandler dialog resolved from Di; when it is saved, the returned supplies are stored and
 * merged into the shared _dataCollection.Supplies. Delete and Duplicate work directly on the
 * selected rows. Each action that saves or deletes then calls ReRenderDataGrid, and exceptions
 * inside the actions are logged rather than rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;

namespace IxriNo.Visuals.Resources
{
    public class DefaultSuppliesUserControl : GenericResourceUserControl
    {
        #region Methods
        public override void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            // Creating needs only the CREATE right and no selection.
            e.CanExecute = (UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Supplierarticle, "CREATE"));
        }

        public override void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled for one or more selected rows, so Delete may process several supplies at
            // once.
            e.CanExecute = (DataGrid.SelectedItems != null && DataGrid.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Supplierarticle, "DELETE"));
        }

        public override void CanDuplicate(object sender, CanExecuteRoutedEventArgs e)
        {
            // Needs exactly one selected row and the CREATE right, because duplicating produces a
            // new record.
            e.CanExecute = (DataGrid.SelectedItems != null && DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Supplierarticle, "CREATE"));
        }

        public override void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (DataGrid.SelectedItems != null && DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Supplierarticle, "EDIT"));
        }

        public override void Create()
        {
            try
            {
                var win = DataWarehouse.Controller.Di.Get<ISupplyHandler>();
                win.Initialize(_dataCollection);
                win.Owner = _owner;
                win.ShowDialog();
                // A cancelled dialog leaves Saved false, so nothing is stored and the grid is not
                // rebuilt.
                if (win.Saved)
                {
                    if (win.Supplies != null && win.Supplies.Count > 0)
                    {
                        win.Supplies.ForEach(s =>
                        {
                            // A "created" history entry is written for each returned supply before
                            // the batch is persisted.
                            HistoryHandlerController.CreateHistoryCreated(_dataCollection, HistoryParticipatorType.Supply, s);
                        });
                        DataWarehouse.Controller.StoringProcessor.HandleStorable(win.Supplies.Cast<IStorableBase>().ToList());
                        _dataCollection.Supplies.AddUniqueRange(win.Supplies);
                    }
                    // The grid is rebuilt even if the dialog returned no supplies.
                    ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        public override void Delete()
        {
            try
            {
                if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, "Supply") == MessageBoxResult.OK)
                {
                    // The selection is copied first, so removing supplies from the collection
                    // cannot disturb this loop. Rows that are not in _dataCollection.Supplies are
                    // skipped.
                    foreach (var sad in DataGrid.SelectedItems.OfType<Supply>().ToList())
                    {
                        if (_dataCollection.Supplies.Contains(sad))
                        {
                            HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.Supply, sad);
                            // Deletion is soft. The supply is flagged IsDeleted and persisted
                            // before it is dropped from the in-memory list.
                            sad.IsDeleted = true;
                            DataWarehouse.Controller.StoringProcessor.HandleStorable(sad);
                            _dataCollection.Supplies.Remove(sad);
                        }
                    }
                    ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        public override void Duplicate()
        {
            try
            {
                // Cast throws if a selected item is not a Supply. The catch below then logs it,
                // and no copy is made.
                var items = DataGrid.SelectedItems.Cast<Supply>().ToList();
                foreach (var sad in items)
                {
                    var newSad = new Supply(_dataCollection.Configuration, _dataCollection.Client);
                    newSad.Summary = sad.Summary;
                    newSad.IsLoaded = true;
                    newSad.IsStored = false;
                    newSad.HasChanged = false;
                    sad.Clone(ref newSad);
                    // The creator and modifier are set after Clone, so the copy always records the
                    // current user whatever Clone copied.
                    newSad.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                    newSad.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
                    DataWarehouse.Controller.StoringProcessor.HandleStorable(newSad);
                    _dataCollection.Supplies.Add(newSad);
                    // The history entry links the source to its copy, and is written only after
                    // the copy has been stored and added.
                    HistoryHandlerController.CreateHistoryDuplicated(_dataCollection, HistoryParticipatorType.Supply, sad, newSad);
                }
                ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        public override void Edit()
        {
            try
            {
                // A selection that is not a Supply yields null, and that null is what Initialize
                // receives.
                var edit = DataGrid.SelectedItem as Supply;
                var win = DataWarehouse.Controller.Di.Get<ISupplyHandler>();
                win.Initialize(_dataCollection, edit);
                win.Owner = _owner;
                win.ShowDialog();
                if (win.Saved)
                {
                    if (win.Supplies != null && win.Supplies.Count > 0)
                    {
                        // Unlike Create, no history entry is written for edited supplies.
                        DataWarehouse.Controller.StoringProcessor.HandleStorable(win.Supplies.Cast<IStorableBase>().ToList());
                        _dataCollection.Supplies.AddUniqueRange(win.Supplies);
                    }
                    ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        public override void InitializeDataGrid()
        {
            // Columns are cleared first, so repeated initialisation does not stack duplicate
            // columns.
            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.DefaultSupplyColumns);
        }

        public override void ReRenderDataGrid()
        {
            if (_dataCollection == null || _dataCollection.Supplies == null)
                return;

            // The source is detached before a new query is assigned.
            DataGrid.ItemsSource = null;

            var filterText = Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text;
            if (!string.IsNullOrEmpty(filterText))
            {
                // The match uses string.Contains, which is case-sensitive and ordinal. For
                // example, "Bolt" matches "Bolts" but not "bolt".
                DataGrid.ItemsSource = _dataCollection.Supplies.Where(p => p.Hashcode != null && string.IsNullOrEmpty(p.SupplierHashcode) && p.Summary != null && p.Summary.Name.Contains(filterText)).OrderBy(p => p.Summary.Name);
            }
            else
            {
                // With no search text, supplies whose Summary is null are kept. Their null sort
                // key places them first.
                DataGrid.ItemsSource = _dataCollection.Supplies.Where(p => p.Hashcode != null && string.IsNullOrEmpty(p.SupplierHashcode)).OrderBy(p => p.Summary?.Name);
            }
            // ItemsSource holds a deferred LINQ query, which the grid enumerates again on refresh.
            DataGrid.Items.Refresh();

            _ = DataWarehouse.Controller.Di.Get<ITabManager>();
        }

        public override void Translate(ControlTranslator controlTranslator)
        {
            // The ribbon is translated with the entry stored under the key "Supply".
            Ribbon.TranslateControls(this._dataCollection, this._dataCollection.Configuration.TranslationCollection.GetTranslation(nameof(Supply)));
        }
        #endregion Methods

        #region EventHandling

        protected override void DataGridSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        #endregion EventHandling
    }
}
