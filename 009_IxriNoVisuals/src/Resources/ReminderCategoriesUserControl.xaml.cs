/*
 * Lists reminder categories in a data grid and runs the ribbon commands on them: create, edit,
 * duplicate and delete. The Can* handlers enable each command from the current user's combined
 * rights bitmask and the grid selection. Create and Edit open a modal ReminderCategoryHandler
 * dialog. Duplicate and Delete change _dataCollection.ReminderCategories directly, record history,
 * and persist through StoringProcessor. Every command ends with ReRenderDataGrid, which rebinds
 * the grid to the collection, filtered by the ribbon search text.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace IxriNo.Visuals.Resources
{
  public class ReminderCategoriesUserControl : GenericResourceUserControl
  {
    #region Ribbon
    /// <summary>
    /// Creating needs only the CREATE right, so this command stays enabled with no row selected.
    /// </summary>
    public override void CanCreate(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = UserRightsController.ProoveUserRight(
      _dataCollection.Configuration,
      _dataCollection.CurrentUser.CombinedRightsBitMask,
      UserRightContainer.ReminderCategory,
      "CREATE");
    }
    /// <summary>
    /// Because &amp;&amp; short-circuits, the rights check runs only when exactly one row is
    /// selected; zero or several selected rows disable Delete.
    /// </summary>
    public override void CanDelete(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = DataGrid.SelectedItems != null
      && DataGrid.SelectedItems.Count == 1
      && UserRightsController.ProoveUserRight(
      _dataCollection.Configuration,
      _dataCollection.CurrentUser.CombinedRightsBitMask,
      UserRightContainer.ReminderCategory,
      "DELETE");
    }
    /// <summary>
    /// Duplicating adds a new record, so it is gated on the CREATE right rather than a separate
    /// duplicate right.
    /// </summary>
    public override void CanDuplicate(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = DataGrid.SelectedItems != null
      && DataGrid.SelectedItems.Count == 1
      && UserRightsController.ProoveUserRight(
      _dataCollection.Configuration,
      _dataCollection.CurrentUser.CombinedRightsBitMask,
      UserRightContainer.ReminderCategory,
      "CREATE");
    }
    public override void CanEdit(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = DataGrid.SelectedItems != null
      && DataGrid.SelectedItems.Count == 1
      && UserRightsController.ProoveUserRight(
      _dataCollection.Configuration,
      _dataCollection.CurrentUser.CombinedRightsBitMask,
      UserRightContainer.ReminderCategory,
      "EDIT");
    }
    /// <summary>
    /// ShowDialog blocks until the handler window closes, so the re-render afterwards shows any
    /// category the dialog added.
    /// </summary>
    public override void Create()
    {
      ReminderCategoryHandler addFormMachine_ = new ReminderCategoryHandler(_dataCollection);
      addFormMachine_.Owner = _owner;
      addFormMachine_.ShowDialog();
      ReRenderDataGrid();
    }
    public override void Delete()
    {
      // Nothing is removed unless the confirmation dialog returns OK.
      if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, "ReminderCategory") == MessageBoxResult.OK)
      {
        for(int i = 0; i < DataGrid.SelectedItems.Count; i++)
        {
          ReminderCategory selectedItem = (ReminderCategory)DataGrid.SelectedItems[i];
          // Selected rows that are no longer in the collection are skipped, so they get no history
          // entry and no second store.
          if(_dataCollection.ReminderCategories.Contains(selectedItem))
          {
            // History is written before removal, while the item is still part of the collection.
            HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.ReminderCategory, selectedItem);
            _dataCollection.ReminderCategories.Remove(selectedItem);
            // The item is flagged as deleted and handed to StoringProcessor, so the deletion is
            // persisted through the same path as other changes.
            selectedItem.IsDeleted = true;
            StoringProcessor.HandleStorable(selectedItem);
          }
        }
        ReRenderDataGrid();
      }
    }
    public override void Duplicate()
    {
      ReminderCategory existingItem = DataGrid.SelectedItem as ReminderCategory;
      // The copy starts as loaded, not yet stored and unchanged before the source's values are
      // cloned into it.
      ReminderCategory newItem = new ReminderCategory(); newItem.IsLoaded = true; newItem.IsStored = false; newItem.HasChanged = false;
      // newItem is passed by ref, so Clone may assign a different instance to the variable.
      existingItem.Clone(ref newItem);
      // Creator and last modifier are set to the current user, whatever the source item carried.
      newItem.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
      newItem.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
      StoringProcessor.HandleStorable(newItem);
      _dataCollection.ReminderCategories.Add(newItem);
      HistoryHandlerController.CreateHistoryDuplicated(_dataCollection, HistoryParticipatorType.ReminderCategory, existingItem, newItem);
      ReRenderDataGrid();
    }
    #endregion
    public override void Edit()
    {
      ReminderCategoryHandler editFormMachine_ = new ReminderCategoryHandler(_dataCollection);
      editFormMachine_.Owner = _owner;
      ReminderCategory selectedItem_ = (ReminderCategory)DataGrid.SelectedItem;
      // Loading the reference
      _dataCollection.GenericStorableController.Load(selectedItem_, null, null);
      editFormMachine_.AugmentForm(selectedItem_);
      editFormMachine_.AugmentGrid(selectedItem_);
      editFormMachine_.ShowDialog();
      ReRenderDataGrid();
    }

    public override void InitializeDataGrid()
    {
      DataGrid.Columns.Clear();
      DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.ReminderCategoriesColumns, true);
    }

    public override void ReRenderDataGrid()
    {
      // Clearing ItemsSource first makes the grid rebind, even when the same collection instance
      // is assigned again.
      DataGrid.ItemsSource = null;      
      string filterText = Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text;
      if (!string.IsNullOrEmpty(filterText))
      {
        // The Where is lazy, so the filter runs when the grid enumerates it. A search for "rem"
        // matches "Reminder" because the comparison ignores case.
        DataGrid.ItemsSource = (_dataCollection.ReminderCategories.Where(e => e.Name.Contains(filterText,StringComparison.OrdinalIgnoreCase)));
        
      }
      else
      {
        DataGrid.ItemsSource = (_dataCollection.ReminderCategories);
      }
      // Refresh re-enumerates the source, so the filtered rows reflect the collection as it is
      // now.
      DataGrid.Items.Refresh();
    }

    public override void Translate(ControlTranslator controlTranslator)
    {
      Ribbon.TranslateControls(_dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ReminderCategories"));
    }

    protected override void DataGridSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
    {
    }
  }
}
