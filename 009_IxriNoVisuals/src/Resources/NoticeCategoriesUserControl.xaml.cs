/*
 * Lists notice categories in a generic resource grid and implements its create, delete, duplicate
 * and edit actions. Each Can* method gates its action on a user right for NoticeCategory, and all
 * but CanCreate also require exactly one selected row. Actions change the shared
 * _dataCollection.NoticeCategories list, store the affected objects through StoringProcessor,
 * record history for deletes and duplicates, and finish with ReRenderDataGrid. That method rebinds
 * the grid to the full list or to a filtered view driven by the ribbon search text.
 */
using IxriNo.DataWarehouse.Controller;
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
    public class NoticeCategoriesUserControl : GenericResourceUserControl
    {
        public override void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, DataWarehouse.Models.UserRightContainer.NoticeCategory, "CREATE");
        }

        public override void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems != null && DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, DataWarehouse.Models.UserRightContainer.NoticeCategory, "DELETE");
        }

        public override void CanDuplicate(object sender, CanExecuteRoutedEventArgs e)
        {
            // Duplicating creates a new object, so it checks the CREATE right rather than EDIT.
            e.CanExecute = DataGrid.SelectedItems != null && DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, DataWarehouse.Models.UserRightContainer.NoticeCategory, "CREATE");
        }

        public override void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems != null && DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, DataWarehouse.Models.UserRightContainer.NoticeCategory, "EDIT");
        }

        public override void Create()
        {
            var window = new Handler.NoticeCategoryHandler(_dataCollection) { Owner = _owner };
            window.ShowDialog();
            // The grid is re-rendered whether or not the dialog saved anything.
            this.ReRenderDataGrid();
        }

        public override void Delete()
        {
            // Deletion runs only after the user confirms with OK.
            if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, "NoticeCategory") == MessageBoxResult.OK)
            {
                for (int i = 0; i < DataGrid.SelectedItems.Count; i++)
                {
                    var @object = (NoticeCategory)DataGrid.SelectedItems[i];
                    // Items no longer in the list are skipped. Each remaining one gets a history
                    // entry first and is then removed from memory, marked IsDeleted and stored, so
                    // the record is flagged rather than erased.
                    if (_dataCollection.NoticeCategories.Contains(@object))
                    {
                        HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.NoticeCategory, @object);
                        _dataCollection.NoticeCategories.Remove(@object);

                        @object.IsDeleted = true;
                        StoringProcessor.HandleStorable(@object);
                    }
                }
                this.ReRenderDataGrid();
            }
        }

        public override void Duplicate()
        {
            NoticeCategory oldObject = DataGrid.SelectedItem as NoticeCategory;
            NoticeCategory newObject = new NoticeCategory();
            // State flags are set before Clone copies the selected category's data into the new
            // object.
            newObject.IsLoaded = true;
            newObject.IsStored = false;
            newObject.HasChanged = false;

            oldObject.Clone(ref newObject);
            // Creator and last modifier are set after the clone, so the current user replaces
            // whatever values were copied.
            newObject.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
            newObject.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

            // The copy is stored before it joins the list, and the history entry links the old
            // object to the new one.
            StoringProcessor.HandleStorable(newObject);
            _dataCollection.NoticeCategories.Add(newObject);

            HistoryHandlerController.CreateHistoryDuplicated(_dataCollection, HistoryParticipatorType.NoticeCategory, oldObject, newObject);
            this.ReRenderDataGrid();
        }

        public override void Edit()
        {
            var window = new Handler.NoticeCategoryHandler(_dataCollection) { Owner = _owner };
            var entity = (NoticeCategory)DataGrid.SelectedItem;
            // The entity is loaded through the generic controller before its data fills the form
            // and grid.
            _dataCollection.GenericStorableController.Load(entity);
            window.AugmentForm(entity);
            window.AugmentGrid(entity);
            window.ShowDialog();
            this.ReRenderDataGrid();
        }

        public override void InitializeDataGrid()
        {
            this.DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(this.DataGrid, _dataCollection.Configuration.NoticeCategoriesColumns);
        }

        public override void ReRenderDataGrid()
        {
            // Clearing ItemsSource first forces the grid to rebind, even when the same list
            // instance is assigned again.
            DataGrid.ItemsSource = null;
            string filterText = this.Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text;
            if (!string.IsNullOrEmpty(filterText))
            {
                // Case-insensitive substring filter on Name, so "ret" matches "Return". The Where
                // query is lazy and re-reads the live list on each enumeration.
                DataGrid.ItemsSource = _dataCollection.NoticeCategories.Where(e => e.Name.Contains(filterText, StringComparison.OrdinalIgnoreCase));
            }
            else
            {
                DataGrid.ItemsSource = _dataCollection.NoticeCategories;
            }
            DataGrid.Items.Refresh();
        }

        public override void Translate(ControlTranslator controlTranslator)
        {
            this.Ribbon.TranslateControls(_dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("NoticeCategories"));
        }

        /// <summary>
        /// Selection changes need no handling in this grid.
        /// </summary>
        protected override void DataGridSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
        }
    }
}
