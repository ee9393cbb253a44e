/*
 * Adapts the generic resource control to transport package templates by overriding its rights
 * checks, its create, edit, duplicate and delete actions, and its grid setup and rendering. All
 * four rights checks use UserRightContainer.TransportPackageTemplate, and edit, delete and
 * duplicate also need exactly one selected row. Each action works on
 * _dataCollection.TransportPackageTemplates and ends with ReRenderDataGrid, which binds the grid
 * to the whole collection or to the entries whose name contains the search text.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using System.Windows;
using System.Linq;


namespace IxriNo.Visuals.Resources {
    public class TransportPackageTemplateUserControl : GenericResourceUserControl {
        public override void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.TransportPackageTemplate,
                "CREATE");
        }
        public override void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            // Exactly one selected row is required here, so the loop in Delete handles one
            // template per call.
            e.CanExecute = DataGrid.SelectedItems != null && DataGrid.SelectedItems.Count== 1  && UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.TransportPackageTemplate,
            "DELETE");
        }
        public override void CanDuplicate(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems != null && DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.TransportPackageTemplate,
            "CREATE");
        }
        public override void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems != null && DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.TransportPackageTemplate,
                "EDIT");
        }

        public override void Create() {
            TransportPackageTemplateHandler handler = new TransportPackageTemplateHandler(_dataCollection)
            {
                Owner = _owner
            };
            // The grid is re-rendered after the dialog closes, whether or not anything was saved.
            handler.ShowDialog();

            ReRenderDataGrid();;
        }

        public override void Delete() {
            // Nothing is deleted unless the confirmation dialog returns OK.
            if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration,
                    "TransportPackageTemplate") ==
                System.Windows.MessageBoxResult.OK) {
                for (var i = 0; i < DataGrid.SelectedItems.Count; i++) {
                    TransportPackageTemplate tptToDelete = (TransportPackageTemplate)DataGrid.SelectedItems[i];
                    // Items not found in the collection are skipped; for the others the deletion
                    // history is written before the template is removed, flagged IsDeleted and
                    // passed to StoringProcessor.
                    if (_dataCollection.TransportPackageTemplates.Contains(tptToDelete)) {
                        HistoryHandlerController.CreateHistoryDeleted(_dataCollection,
                            HistoryParticipatorType.TransportPackageTemplate, tptToDelete);
                        _dataCollection.TransportPackageTemplates.Remove(tptToDelete);
                        tptToDelete.IsDeleted = true;
                        StoringProcessor.HandleStorable(tptToDelete);
                    }
                }

                ReRenderDataGrid();
            }
        }

        public override void Duplicate() {
            TransportPackageTemplate existingTpt = DataGrid.SelectedItem as TransportPackageTemplate;
            TransportPackageTemplate duplicatedTpt = new TransportPackageTemplate();
            duplicatedTpt.IsLoaded = true;
            duplicatedTpt.IsStored = false;
            duplicatedTpt.HasChanged = false;
            // Clone copies the selected template into the new instance; creator and last modifier
            // are then set to the current user before storing.
            existingTpt.Clone(ref duplicatedTpt);
            duplicatedTpt.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
            duplicatedTpt.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
            StoringProcessor.HandleStorable(duplicatedTpt);

            // The copy is added to the collection after storing, and the history entry links
            // source and copy.
            _dataCollection.TransportPackageTemplates.Add(duplicatedTpt);
            HistoryHandlerController.CreateHistoryDuplicated(_dataCollection,
                HistoryParticipatorType.TransportPackageTemplate,
                existingTpt, duplicatedTpt);
            ReRenderDataGrid();
        }

        public override void Edit() {
            TransportPackageTemplateHandler handler = new TransportPackageTemplateHandler(_dataCollection) { };
            handler.Owner = _owner;
            TransportPackageTemplate transportPackageTemplate = (TransportPackageTemplate)DataGrid.SelectedItem;
            // The selected template is loaded through the generic storable controller before
            // AugmentForm fills the dialog with it; unlike the export settings control, no lock is
            // taken.
            _dataCollection.GenericStorableController.Load(transportPackageTemplate);
            handler.AugmentForm(transportPackageTemplate);
            handler.ShowDialog();
            ReRenderDataGrid();
        }

        /// <summary>
        /// Only the configured columns are rendered here; rows come from ReRenderDataGrid.
        /// </summary>
        public override void InitializeDataGrid()
        {
            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid,
                _dataCollection.Configuration.TransportPackageTemplateColumns);
        }

        public override void ReRenderDataGrid() {
            //For ReRendering the DataGrid links needs to be removed first;
            DataGrid.ItemsSource = null;
            string filterText = Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text;

            if (!string.IsNullOrEmpty(filterText)) {
                // string.Contains is an ordinal, case-sensitive match, so the text "Box" matches
                // "Box 40" but not "box 40".
                DataGrid.ItemsSource = _dataCollection.TransportPackageTemplates.Where(tpt => tpt.Name.Contains(filterText));
            }
            else {
                DataGrid.ItemsSource = _dataCollection.TransportPackageTemplates;
            }

            // Refresh makes the grid re-read the items it is now bound to.
            DataGrid.Items.Refresh();
        }

        public override void Translate(ControlTranslator controlTranslator) {
                // The ribbon is translated with the "TransportPackageTemplate" translation as its
                // caption.
                this.Ribbon.TranslateControls(_dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("TransportPackageTemplate"));
        }

        /// <summary>
        /// Selection changes need no handling here; the override is empty.
        /// </summary>
        protected override void DataGridSelectionChanged(object sender, SelectionChangedEventArgs e) {
        }
    }
}
