/*
 * Shows the data collection's priorities in a grid ordered by SortOrder and runs create, edit,
 * duplicate and delete on them. Commands are enabled by the Can* handlers from the grid selection
 * and the user's rights in the Priority container. Actions open a PriorityHandler dialog, clone
 * the selected priority, or flag selected priorities as deleted, recording history and handing
 * changed objects to StoringProcessor. ReRenderDataGrid, run after each action, lists only
 * priorities with a Hashcode, applies the ribbon search text, and then asks the ITabManager from
 * Di to refresh the Process tab's filter source so that tab sees the current priorities.
 */
using System;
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
using IxriNo.Visuals.Models;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    ///     Resource view for priorities
    /// </summary>
    public class PriorityUserControl : GenericResourceUserControl
    {
        /// <summary>
        /// Delete needs one or more selected rows plus the DELETE right for priorities.
        /// </summary>
        public override void CanDelete(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems != null
                           && DataGrid.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(
                               _dataCollection.Configuration,
                               _dataCollection.CurrentUser.CombinedRightsBitMask,
                               UserRightContainer.Priority, "DELETE");
        }

        /// <summary>
        /// Edit needs exactly one selected row, matching Edit's use of DataGrid.SelectedItem.
        /// </summary>
        public override void CanEdit(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems != null
                           && DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(
                               _dataCollection.Configuration,
                               _dataCollection.CurrentUser.CombinedRightsBitMask,
                               UserRightContainer.Priority, "EDIT");
        }

        /// <summary>
        /// Creating is governed by the CREATE right alone.
        /// </summary>
        public override void CanCreate(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Priority, "CREATE");
        }

        /// <summary>
        /// Duplicate uses the CREATE right and needs exactly one selected row as its source.
        /// </summary>
        public override void CanDuplicate(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems != null
                           && DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(
                               _dataCollection.Configuration,
                               _dataCollection.CurrentUser.CombinedRightsBitMask,
                               UserRightContainer.Priority, "CREATE");
        }

        public override void Delete()
        {
            // Priorities are only touched when the user confirms with OK.
            if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, "Priority") ==
                MessageBoxResult.OK)
            {
                for (int i = 0; i < DataGrid.SelectedItems.Count; i++)
                {
                    Priority priority = (Priority) DataGrid.SelectedItems[i];

                    // Only priorities still in Priorities are handled: a history entry is written
                    // first, then the priority is removed, flagged IsDeleted and handed to
                    // StoringProcessor.
                    if (_dataCollection.Priorities.Contains(priority))
                    {
                        HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.Priority,
                            priority);
                        _dataCollection.Priorities.Remove(priority);

                        priority.IsDeleted = true;
                        StoringProcessor.HandleStorable(priority);
                    }
                }

                ReRenderDataGrid();
            }
        }

        public override void Edit()
        {
            // The selected priority is loaded before AugmentForm fills the dialog; the grid
            // rebuild runs once the modal dialog closes.
            PriorityHandler priorityHandler = new PriorityHandler(_dataCollection) { Owner = _owner };
            Priority priority = (Priority) DataGrid.SelectedItem;
            _dataCollection.GenericStorableController.Load(priority);
            priorityHandler.AugmentForm(priority);
            priorityHandler.ShowDialog();
            ReRenderDataGrid();
        }

        public override void Create()
        {
            // The dialog starts without a priority; the rebuild after it closes reflects any
            // change to Priorities.
            PriorityHandler priorityHandler = new PriorityHandler(_dataCollection);
            priorityHandler.Owner = _owner;
            priorityHandler.ShowDialog();
            ReRenderDataGrid();
        }

        public override void Duplicate()
        {
            Priority priority = DataGrid.SelectedItem as Priority;
            // The copy begins as loaded, not stored and unchanged, and Clone then fills it from
            // the selected priority.
            Priority newPriority = new Priority();
            newPriority.IsLoaded = true;
            newPriority.IsStored = false;
            newPriority.HasChanged = false;
            priority.Clone(ref newPriority);

            // Set after Clone so the copy is attributed to the current user rather than to the
            // source's author.
            newPriority.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
            newPriority.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

            // The copy is stored, added to Priorities and recorded in history together with its
            // source.
            StoringProcessor.HandleStorable(newPriority);
            _dataCollection.Priorities.Add(newPriority);

            HistoryHandlerController.CreateHistoryDuplicated(_dataCollection, HistoryParticipatorType.Priority, priority,
                newPriority);

            ReRenderDataGrid();
        }

        public override void InitializeDataGrid()
        {
            // Clearing first stops repeated calls from stacking columns; PriorityColumns in the
            // configuration defines them.
            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.PriorityColumns, true);
        }

        /// <summary>
        ///     Reloads DataGrid.Items
        /// </summary>
        public override void ReRenderDataGrid()
        {
            // ItemsSource is cleared so the grid rebinds to the new query.
            DataGrid.ItemsSource = null;
            string filterText = Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text;

            if (!string.IsNullOrEmpty(filterText))
            {
                // Entries with a null Hashcode never appear. The name match is case-sensitive, and
                // results keep SortOrder: with SortOrder 2 "High" and 1 "Highest", searching
                // "High" lists "Highest" first.
                DataGrid.ItemsSource = _dataCollection.Priorities.Where(p => p.Hashcode != null && p.Name.Contains(filterText)).OrderBy(p => p.SortOrder);
            }
            else
            {
                DataGrid.ItemsSource = _dataCollection.Priorities.Where(p => p.Hashcode != null).OrderBy(p => p.SortOrder);
            }

            DataGrid.Items.Refresh();

            // Priorities feed the Process tab's filters, so its filter source is refreshed
            // whenever this grid is rebuilt.
            ITabManager tabManager = DataWarehouse.Controller.Di.Get<ITabManager>();
            tabManager.RefreshFilterSource(TabManagerTabs.Process);
        }

        public override void Translate(ControlTranslator controlTranslator)
        {
            // Ribbon labels use the translation stored under "Priority".
            Ribbon.TranslateControls(_dataCollection,
                _dataCollection.Configuration.TranslationCollection.GetTranslation("Priority"));
        }

        protected override void DataGridSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
