/*
 * Shows the examination date groups in the grid of the generic resource control and runs the
 * create, delete, duplicate and edit commands on them. The Can… handlers gate each command on the
 * current user's ExaminationDateGroup rights and, except for create, on having exactly one
 * selected row. Every action changes _dataCollection.ExaminationDateGroups or opens the
 * ExaminationDateGroupHandler dialog, then ends with ReRenderDataGrid so the grid shows the
 * updated collection. Delete and Duplicate also pass the affected groups to StoringProcessor and
 * write history entries.
 */
using IxriNo.DataWarehouse;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using IxriNo.Visuals.Controller;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Visuals.Handler;

namespace IxriNo.Visuals.Resources;

public class ExaminationDateGroupUserControl : GenericResourceUserControl
{
    #region Override Methods
    public override void CanCreate(object sender, CanExecuteRoutedEventArgs e)
    {
        // Create needs no selection, only the CREATE right, checked against the current user's
        // combined rights bit mask.
        e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.ExaminationDateGroup, "CREATE");
    }

    public override void CanDelete(object sender, CanExecuteRoutedEventArgs e)
    {
        e.CanExecute = DataGrid.SelectedItems != null && DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.ExaminationDateGroup, "DELETE");
    }

    public override void CanDuplicate(object sender, CanExecuteRoutedEventArgs e)
    {
        // Duplicating adds a new group, so it asks for the CREATE right rather than a right of its
        // own.
        e.CanExecute = DataGrid.SelectedItems != null && DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.ExaminationDateGroup, "CREATE");
    }

    public override void CanEdit(object sender, CanExecuteRoutedEventArgs e)
    {
        e.CanExecute = DataGrid.SelectedItems != null && DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.ExaminationDateGroup, "EDIT");
    }

    public override void Create()
    {
        // ShowDialog is modal, so the re-render runs only after the dialog has closed.
        new ExaminationDateGroupHandler(_dataCollection) { Owner = _owner }.ShowDialog();
        ReRenderDataGrid();
    }

    public override void Delete()
    {
        // Nothing is removed unless the user confirms the prompt with OK.
        if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, "ExaminationDateGroup") == MessageBoxResult.OK)
        {
            for (int i = 0; i < DataGrid.SelectedItems.Count; i++)
            {
                ExaminationDateGroup selectedItem = (ExaminationDateGroup)DataGrid.SelectedItems[i];

                // Only groups still in the collection are processed, so a row that is no longer
                // there gets no second history entry or store call.
                if (_dataCollection.ExaminationDateGroups.Contains(selectedItem))
                {
                    // The history entry is created while the group is still in the collection. The
                    // group is then removed, flagged IsDeleted and handed to StoringProcessor with
                    // that flag set.
                    HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.ExaminationDateGroup, selectedItem);
                    _dataCollection.ExaminationDateGroups.Remove(selectedItem);

                    selectedItem.IsDeleted = true;

                    StoringProcessor.HandleStorable(selectedItem);
                }
            }

            ReRenderDataGrid();
        }
    }

    public override void Duplicate()
    {
        // CanDuplicate allows exactly one selected row, so SelectedItem is the group to copy.
        ExaminationDateGroup originalExaminationDateGroup = DataGrid.SelectedItem as ExaminationDateGroup;
        ExaminationDateGroup copyExaminationDateGroup = new ExaminationDateGroup();
        // The new group starts as loaded, not yet stored and unchanged. Clone then fills it from
        // the original through the ref parameter.
        copyExaminationDateGroup.IsLoaded = true;
        copyExaminationDateGroup.IsStored = false;
        copyExaminationDateGroup.HasChanged = false;
        originalExaminationDateGroup.Clone(ref copyExaminationDateGroup);
        // The copy is credited to the current user as both creator and last modifier, whatever the
        // original recorded.
        copyExaminationDateGroup.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
        copyExaminationDateGroup.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
        copyExaminationDateGroup.InsertReminderSetting(_dataCollection);
        // The copy is stored before it joins the collection and before the history entry that
        // links the original to the copy.
        StoringProcessor.HandleStorable(copyExaminationDateGroup);
        _dataCollection.ExaminationDateGroups.Add(copyExaminationDateGroup);
        HistoryHandlerController.CreateHistoryDuplicated(_dataCollection, HistoryParticipatorType.ExaminationDateGroup, originalExaminationDateGroup, copyExaminationDateGroup);

        ReRenderDataGrid();
    }

    public override void Edit()
    {
        ExaminationDateGroupHandler examinationDateGroupHandler = new ExaminationDateGroupHandler(_dataCollection) { Owner = _owner };

        ExaminationDateGroup SelectedExaminationDateGroup = (ExaminationDateGroup)DataGrid.SelectedItem;
        // The selected group is loaded through the generic controller before AugmentForm fills the
        // dialog from it.
        _dataCollection.GenericStorableController.Load(SelectedExaminationDateGroup);
        examinationDateGroupHandler.AugmentForm(SelectedExaminationDateGroup);
        examinationDateGroupHandler.ShowDialog();

        ReRenderDataGrid();
    }

    public override void InitializeDataGrid()
    {
        // Existing columns are cleared first, so calling this again does not leave earlier columns
        // in the grid.
        DataGrid.Columns.Clear();

        DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.ExaminationDateGroupColumns, true);

        Ribbon.Visuals_CopyButton.Visibility = Visibility.Collapsed;
    }

    public override void ReRenderDataGrid()
    {
        // ItemsSource is cleared before it is reassigned, and Items.Refresh then redraws the rows
        // from the new source.
        DataGrid.ItemsSource = null;
        var filterText = Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text;

        if (!String.IsNullOrEmpty(filterText))
        {
            // The filter matches part of the name and ignores case. For example, the search text
            // "exam" shows a group named "Final EXAM".
            DataGrid.ItemsSource = _dataCollection.ExaminationDateGroups.Where(e => e.Name.Contains(filterText, StringComparison.OrdinalIgnoreCase));
        }
        else
        {
            // With empty search text the grid is bound to the collection itself.
            DataGrid.ItemsSource = _dataCollection.ExaminationDateGroups;
        }

        DataGrid.Items.Refresh();
    }

    public override void Translate(ControlTranslator controlTranslator)
    {
        // The ribbon controls are translated with the entry keyed "ExaminationDateGroup".
        Ribbon.TranslateControls(_dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ExaminationDateGroup"));
    }

    #endregion Override Methods

    protected override void DataGridSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        
    }
}
