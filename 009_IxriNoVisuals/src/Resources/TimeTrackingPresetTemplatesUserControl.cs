/*
 * Lists time tracking preset templates from the shared data collection in a name-sorted grid and
 * runs create, edit, duplicate and delete commands on them. The Can methods decide availability
 * from the user's TimeTrackingPresetTemplate rights. Every command except create also needs
 * exactly one selected row. Duplication copies fields through GenericCloneController instead of a
 * Clone method on the object. Every changing action ends in ReRenderDataGrid, which filters by the
 * ribbon search text and keeps the grid's current sort. Changed objects go through
 * StoringProcessor.HandleStorable, and history is written through HistoryHandlerController.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Generic;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using System.Windows.Input;

namespace IxriNo.Visuals.Resources
{
    public class TimeTrackingPresetTemplatesUserControl : GenericResourceUserControl
    {
        public override void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            // The CREATE right alone decides this; no selection is required.
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask,
       UserRightContainer.TimeTrackingPresetTemplate, "CREATE");
        }

        public override void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            // Needs exactly one selected row and the DELETE right; zero or several rows disable
            // it.
            e.CanExecute = (DataGrid.SelectedItems != null && DataGrid.SelectedItems.Count == 1) &&
                           UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask,
                               UserRightContainer.TimeTrackingPresetTemplate, "DELETE");
        }

        public override void CanDuplicate(object sender, CanExecuteRoutedEventArgs e)
        {
            // A duplicate is a new record, so the CREATE right is checked here.
            e.CanExecute = (DataGrid.SelectedItems != null && DataGrid.SelectedItems.Count == 1) &&
                           UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask,
                               UserRightContainer.TimeTrackingPresetTemplate, "CREATE");
        }

        public override void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            // Editing requires a single selected row and the EDIT right.
            e.CanExecute = (DataGrid.SelectedItems != null && DataGrid.SelectedItems.Count == 1) &&
                           UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask,
                               UserRightContainer.TimeTrackingPresetTemplate, "EDIT");
        }

        public override void Create()
        {
            // ShowDialog returns only after the window closes, and the grid is rebuilt afterwards.
            new TimeTrackingPresetTemplateHandler(_dataCollection) { Owner = _owner }.ShowDialog();

            ReRenderDataGrid();
        }

        public override void Delete()
        {
            // The loop runs only after the user confirms with OK.
            if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, "TimeTrackingPresetTemplate") == MessageBoxResult.OK)
            {
                for (var i = 0; i < DataGrid.SelectedItems.Count; i++)
                {
                    var timetrackingpresettemplate = (TimeTrackingPresetTemplate)DataGrid.SelectedItems[i];

                    // Only objects still held in TimeTrackingPresetTemplates are processed; others
                    // are skipped without a history entry.
                    if (_dataCollection.TimeTrackingPresetTemplates.Contains(timetrackingpresettemplate))
                    {

                        HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.TimeTrackingPresetTemplate, timetrackingpresettemplate);

                        // The object leaves the collection and is flagged deleted before
                        // HandleStorable, so storage sees the final state.
                        _dataCollection.TimeTrackingPresetTemplates.Remove(timetrackingpresettemplate);
                        timetrackingpresettemplate.IsDeleted = true;
                        StoringProcessor.HandleStorable(timetrackingpresettemplate);
                    }
                }

                ReRenderDataGrid();
            }
        }

        public override void Duplicate()
        {
            var existing = DataGrid.SelectedItem as TimeTrackingPresetTemplate;
            var clone = new TimeTrackingPresetTemplate();
            clone.IsLoaded = true;
            clone.IsStored = false;
            clone.HasChanged = false;
            // GenericCloneController copies from existing into clone. The hashcode assignments
            // after it replace the copied creator and modifier with the current user.
            GenericCloneController.Clone(existing, clone);

            clone.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
            clone.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
            StoringProcessor.HandleStorable(clone);
            // The copy is stored first, then listed, then recorded in history together with its
            // source.
            _dataCollection.TimeTrackingPresetTemplates.Add(clone);

            HistoryHandlerController.CreateHistoryDuplicated(_dataCollection, HistoryParticipatorType.TimeTrackingPresetTemplate, existing, clone);

            ReRenderDataGrid();
        }

        public override void Edit()
        {
            var timetrackingpresettemplateForm = new TimeTrackingPresetTemplateHandler(_dataCollection) { Owner = _owner };
            var timetrackingpresettemplate = (TimeTrackingPresetTemplate)DataGrid.SelectedItem;
            // The template is loaded before AugmentForm populates the dialog from it.
            _dataCollection.GenericStorableController.Load(timetrackingpresettemplate);
            timetrackingpresettemplateForm.AugmentForm(timetrackingpresettemplate);
            timetrackingpresettemplateForm.ShowDialog();

            ReRenderDataGrid();
        }

        public override void InitializeDataGrid()
        {
            // Columns are cleared so that rendering again does not duplicate them.
            DataGrid.Columns.Clear();

            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.TimeTrackingPresetTemplateColumns, true, 0);
            // The initial order is Name, ascending; later refreshes keep whatever sort the user
            // picks.
            DataGridFactory.SortDataGrid(DataGrid, "Name", ListSortDirection.Ascending);
        }

        public override void ReRenderDataGrid()
        {
            // The sort is captured before the source is replaced and applied again after
            // Items.Refresh, so that the order survives the rebinding.
            var sortColumn = DataGridFactory.GetDataGridSortColumn(DataGrid);
            var sortDirection = DataGridFactory.GetDataGridSortDirection(DataGrid);
            DataGrid.ItemsSource = null;
            var filterText = Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text;

            if (!string.IsNullOrEmpty(filterText))
            {
                // Case-sensitive match: the search text "shift" does not find a name "Shift A"; an
                // empty text shows every template.
                DataGrid.ItemsSource = _dataCollection.TimeTrackingPresetTemplates.Where(tpt => tpt.Name.Contains(filterText));
            }
            else
            {
                DataGrid.ItemsSource = _dataCollection.TimeTrackingPresetTemplates;
            }

            DataGrid.Items.Refresh();
            DataGridFactory.SortDataGrid(DataGrid, sortColumn, sortDirection);
        }

        public override void Translate(ControlTranslator controlTranslator)
        {
            Ribbon.TranslateControls(_dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("TimeTrackingPresetTemplate"));
        }

        /// <summary>
        /// Selection changes are not handled here; command availability comes from the Can methods.
        /// </summary>
        protected override void DataGridSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
