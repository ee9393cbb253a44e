/*
 * Shows the data collection's project fee scales in a grid and runs create, edit, duplicate and
 * delete on them. The Can* methods gate each command on the current user's rights for
 * ProjectFeeScale and, apart from create, on exactly one selected row. Create and Edit open a
 * modal ProjectFeeScaleHandler dialog, while Duplicate and Delete change the collection directly,
 * write a history entry and pass the object to StoringProcessor. Each action ends in
 * ReRenderDataGrid, which rebinds the grid to the collection filtered by the ribbon search box.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Resources
{
    using Models = IxriNo.DataWarehouse.Models;
    public class ProjectFeeScaleUserControl : GenericResourceUserControl
    {
        public override void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.ProjectFeeScale, "CREATE");
        }
        public override void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled only with exactly one selected row plus the DELETE right, so Delete's loop
            // normally sees a single item.
            e.CanExecute = DataGrid.SelectedItems != null && DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.ProjectFeeScale, "DELETE");
        }
        public override void CanDuplicate(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems != null && DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.ProjectFeeScale, "CREATE");
        }
        public override void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems != null && DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.ProjectFeeScale, "EDIT");
        }
        public override void Create()
        {
            new ProjectFeeScaleHandler(this._dataCollection)
            {
                Owner = this._owner
            }.ShowDialog();
            // ShowDialog blocks until the dialog closes, so the grid is rebuilt afterwards whether
            // or not anything was saved.
            ReRenderDataGrid();
        }
        public override void Delete()
        {
            if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, "ProjectFeeScale") == System.Windows.MessageBoxResult.OK)
            {
                for (int i = 0; i < DataGrid.SelectedItems.Count; i++)
                {
                    var itemToParse = (Models.Storable.ProjectFeeScale)DataGrid.SelectedItems[i];
                    // Rows not found in the collection are skipped, so no history is written and
                    // nothing is stored for them.
                    if (_dataCollection.ProjectFeeScales.Contains(itemToParse))
                    {
                        HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.ProjectFeeScale, itemToParse);
                        _dataCollection.ProjectFeeScales.Remove(itemToParse);
                        // IsDeleted is set before HandleStorable, so the storing step receives the
                        // object already marked deleted and removed from the list.
                        itemToParse.IsDeleted = true;
                        StoringProcessor.HandleStorable(itemToParse);
                    }
                }
                // Reached only after the user confirms; cancelling leaves both the collection and
                // the grid untouched.
                ReRenderDataGrid();
            }
        }
        public override void Duplicate()
        {
            var itemToDublicate = DataGrid.SelectedItem as Models.Storable.ProjectFeeScale;
            var dublicate = new Models.Storable.ProjectFeeScale();
            dublicate.IsLoaded = true;
            dublicate.IsStored = false;
            dublicate.HasChanged = false;

            itemToDublicate.Clone(ref dublicate);

            // Set after Clone, so the copy is credited to the current user whatever author values
            // Clone carried over.
            dublicate.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
            dublicate.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
            StoringProcessor.HandleStorable(dublicate);
            _dataCollection.ProjectFeeScales.Add(dublicate);

            HistoryHandlerController.CreateHistoryDuplicated(
                _dataCollection,
                HistoryParticipatorType.ProjectFeeScale,
                itemToDublicate, dublicate);

            ReRenderDataGrid();
        }
        public override void Edit()
        {
            var window = new ProjectFeeScaleHandler(this._dataCollection)
            {
                Owner = this._owner
            };
            var projectFeeScale = (Models.Storable.ProjectFeeScale)DataGrid.SelectedItem;
            // The object is loaded through the generic storable controller before AugmentForm
            // fills the dialog from it.
            _dataCollection.GenericStorableController.Load(projectFeeScale);

            window.AugmentForm(projectFeeScale);
            window.ShowDialog();
            ReRenderDataGrid();
        }
        public override void InitializeDataGrid()
        {
            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.ProjectFeeScaleColumns, true, 0);
        }
        public override void ReRenderDataGrid()
        {
            // Clearing ItemsSource first forces a fresh bind even when the same collection is
            // assigned again.
            DataGrid.ItemsSource = null;

            var filterText = Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text;
            // Null or empty text shows everything; otherwise Name must contain the text
            // case-sensitively, so "Std" matches "Std Rate" but not "std rate".
            if (!string.IsNullOrEmpty(filterText))
                DataGrid.ItemsSource = _dataCollection.ProjectFeeScales.Where(tpt => tpt.Name.Contains(filterText));
            else
                DataGrid.ItemsSource = _dataCollection.ProjectFeeScales;

            DataGrid.Items.Refresh();
        }
        public override void Translate(ControlTranslator controlTranslator)
        {
            Ribbon.TranslateControls(_dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ProjectFeeScale"));
        }

        /// <summary>
        /// Nothing to do here: the Can* methods read the selection themselves whenever they are
        /// queried.
        /// </summary>
        protected override void DataGridSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
