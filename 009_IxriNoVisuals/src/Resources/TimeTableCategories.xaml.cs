/*
 * Ribbon resource page that lists time table categories in a grid and plugs into
 * GenericResourceUserControl through its overrides. The Can handlers gate create, edit, delete and
 * duplicate on the selection count and the matching TimeTableCategory right. The actions open a
 * TimeTableCategoryHandler dialog or change _dataCollection.TimeTableCategories directly. Each
 * action ends in ReRenderDataGrid, which rebuilds the grid from that collection, filtered by the
 * ribbon search text and sorted by name.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using static IxriNo.DataWarehouse.Controller.ExceptionLogExtensions;

namespace IxriNo.Visuals.Resources
{
    public class TimeTableCategoriesUserControl : GenericResourceUserControl
    {
        #region Routed Events

        public override void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            // Creating needs no selection, only the CREATE right.
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask,
                UserRightContainer.TimeTableCategory, "CREATE");
        }

        public override void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems != null &&
                DataGrid.SelectedItems.Count > 0 &&
                UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask,
                UserRightContainer.TimeTableCategory, "DELETE");
        }

        public override void CanDuplicate(object sender, CanExecuteRoutedEventArgs e)
        {
            // Duplicating is checked against the CREATE right, not a separate right, and allows
            // any number of selected rows.
            e.CanExecute = DataGrid.SelectedItems != null &&
                DataGrid.SelectedItems.Count > 0 &&
                UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask,
                UserRightContainer.TimeTableCategory, "CREATE");
        }

        public override void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems != null &&
                DataGrid.SelectedItems.Count == 1 &&
                UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask,
                UserRightContainer.TimeTableCategory, "EDIT");
        }

        public override void Create()
        {
            TimeTableCategoryHandler handler = new TimeTableCategoryHandler(this._dataCollection);
            handler.Owner = _owner;
            handler.ShowDialog();

            if (handler.Saved)
            {
                ReRenderDataGrid();
            }
        }

        public override void Delete()
        {
            // Nothing changes unless the user confirms with OK.
            if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, "TimeTableCategory") == MessageBoxResult.OK)
            {
                // ToList takes a snapshot of the selection, so the loop does not enumerate
                // SelectedItems while the collection behind the grid shrinks.
                foreach (TimeTableCategory item in DataGrid.SelectedItems.OfType<TimeTableCategory>().ToList())
                {
                    if (_dataCollection.TimeTableCategories.Contains(item))
                    {
                        // For each category still in the collection, a history entry is written
                        // first. The category is then flagged deleted, handed to StoringProcessor,
                        // and only after that removed from the in-memory list.
                        HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.TimeTableCategory, item);

                        item.IsDeleted = true;

                        StoringProcessor.HandleStorable(item);
                        _dataCollection.TimeTableCategories.Remove(item);
                    }
                }

                ReRenderDataGrid();
            }
        }

        public override void Duplicate()
        {
            foreach (TimeTableCategory item in DataGrid.SelectedItems.OfType<TimeTableCategory>().ToList())
            {
                TimeTableCategory newItem = new TimeTableCategory();
                newItem.IsLoaded = true;
                newItem.IsStored = false;
                newItem.HasChanged = false;

                // Clone receives newItem by ref, after its load and store flags have been set.
                item.Clone(ref newItem);
                // Creator and modifier are assigned after Clone, so the copy is attributed to the
                // current user whatever Clone copied.
                newItem.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                newItem.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

                StoringProcessor.HandleStorable(newItem);
                _dataCollection.TimeTableCategories.Add(newItem);
                // The history entry records both the source item and its copy.
                HistoryHandlerController.CreateHistoryDuplicated(_dataCollection, HistoryParticipatorType.TimeTableCategory, item, newItem);
            }

            ReRenderDataGrid();
        }

        public override void Edit()
        {
            TimeTableCategoryHandler handler = new TimeTableCategoryHandler(this._dataCollection);
            handler.Owner = _owner;
            // CanEdit allows this only with exactly one selected row, so SelectedItem is that row.
            TimeTableCategory timeTableCategory = (TimeTableCategory)DataGrid.SelectedItem;
            handler.AugmentForm(timeTableCategory);
            handler.ShowDialog();

            if (handler.Saved)
            {
                ReRenderDataGrid();
            }
        }

        #endregion Routed Events

        #region Methods

        public override void InitializeDataGrid()
        {
            // Columns are cleared first, so a repeated call does not add the configured columns
            // twice.
            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.TimeTableCategoryColumns);
        }

        public override void ReRenderDataGrid()
        {
            DataGrid.ItemsSource = null;

            // The search text is read from the ribbon on each redraw.
            var filterText = this.Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text;

            if (!string.IsNullOrEmpty(filterText))
            {

                // string.Contains is an ordinal, case-sensitive substring test. For example, the
                // text Ship matches Shipping but not shipping. Items whose Hashcode is null are
                // left out in both branches.
                DataGrid.ItemsSource = _dataCollection.TimeTableCategories.Where(p => p.Hashcode != null && p.Name.Contains(filterText)).OrderBy(p => p.Name);
            }
            else
            {
                DataGrid.ItemsSource = _dataCollection.TimeTableCategories.Where(p => p.Hashcode != null).OrderBy(p => p.Name);
            }

            // ItemsSource holds a lazy query over the collection, and Refresh makes the grid
            // evaluate it again against the current items.
            DataGrid.Items.Refresh();

            var tabManager = Di.Get<ITabManager>();
        }

        public override void Translate(ControlTranslator controlTranslator)
        {
            // The ribbon is translated using the TimeTableCategory entry of the configuration's
            // translation collection.
            Ribbon.TranslateControls(_dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("TimeTableCategory"));
        }

        protected override void DataGridSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
        }

        #endregion Methods
    }
}
