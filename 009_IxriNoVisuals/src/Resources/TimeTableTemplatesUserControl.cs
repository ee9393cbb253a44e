using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;

namespace IxriNo.Visuals.Resources
{
    public class TimeTableTemplatesUserControl : GenericResourceUserControl
    {
        #region Overrides of ResourceUserControl

        /// <summary>
        /// Method that defines, whether the Create method can be called
        /// </summary>
        /// <param name="sender">Object that calls this method</param>
        /// <param name="e">Data about the event which called this method</param>
        public override void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask,
                UserRightContainer.TimeTableTemplate,
                "CREATE");
        }

        /// <summary>
        /// Method that defines, whether the Delete method can be called
        /// </summary>
        /// <param name="sender">Object that calls this method</param>
        /// <param name="e">Data about the event which called this method</param>
        public override void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            // Delete and Duplicate accept any non-empty selection, while Edit requires exactly one
            // selected item.
            e.CanExecute = DataGrid.SelectedItems != null &&
                           DataGrid.SelectedItems.Count > 0 &&
                           UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask,
                               UserRightContainer.TimeTableTemplate,
                               "DELETE");
        }
        
        /// <summary>
        /// Method that defines, whether the Duplicate method can be called
        /// </summary>
        /// <param name="sender">Object that calls this method</param>
        /// <param name="e">Data about the event which called this method</param>
        public override void CanDuplicate(object sender, CanExecuteRoutedEventArgs e)
        {
            // Duplicating needs the CREATE right, because it creates new templates.
            e.CanExecute = DataGrid.SelectedItems != null &&
                           DataGrid.SelectedItems.Count > 0 &&
                           UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask,
                               UserRightContainer.TimeTableTemplate,
                               "CREATE");
        }

        /// <summary>
        /// Method that defines, whether the Edit method can be called
        /// </summary>
        /// <param name="sender">Object that calls this method</param>
        /// <param name="e">Data about the event which called this method</param>
        public override void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems != null &&
                           DataGrid.SelectedItems.Count == 1 &&
                           UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask,
                               UserRightContainer.TimeTableTemplate,
                               "EDIT");
        }

        /// <summary>
        /// Method that opens a dialog to create a new object
        /// </summary>
        public override void Create()
        {
            var handler = new TimeTableTemplateHandler(this._dataCollection) { Owner = _owner };
            handler.ShowDialog();

            // The grid is only redrawn when the dialog reports a save, so cancelling leaves the
            // current view and selection as they are.
            if (handler.Saved)
            {
                ReRenderDataGrid();
            }

        }



        /// <summary>
        /// Method that deletes the currently selected object / objects
        /// </summary>
        public override void Delete()
        {

            if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, "TimeTableTemplate") == MessageBoxResult.OK)
            {
                // The selection is copied with ToList before the loop because removing items from
                // TimeTableTemplates and re-rendering can change DataGrid.SelectedItems while it
                // is being enumerated.
                foreach (TimeTableTemplate selectedObject in DataGrid.SelectedItems.OfType<TimeTableTemplate>().ToList())
                {
                    // Only templates still held in the collection are deleted, so an item already
                    // removed is not written to history or stored a second time.
                    if (_dataCollection.TimeTableTemplates.Contains(selectedObject))
                    {
                        // The history entry is written before the template is flagged as deleted
                        // and stored, so it records the template as it was before deletion.
                        HistoryHandlerController.CreateHistoryDeleted(_dataCollection,
                           HistoryParticipatorType.TimeTableTemplate, selectedObject);

                        // Deletion is a soft delete: the flag is stored through the storing
                        // processor, and the template is only taken out of the in-memory
                        // collection.
                        selectedObject.IsDeleted = true;
                        StoringProcessor.HandleStorable(selectedObject);

                        _dataCollection.TimeTableTemplates.Remove(selectedObject);
                    }
                }

                ReRenderDataGrid();
            }
        }

        /// <summary>
        /// Method that duplicates the currently selected object
        /// </summary>
        public override void Duplicate()
        {
            // The selection is copied first because adding duplicates and re-rendering can change
            // the grid's selection during the loop.
            foreach (TimeTableTemplate selectedObject in DataGrid.SelectedItems.OfType<TimeTableTemplate>().ToList())
            {
                TimeTableTemplate duplicatedObject = new TimeTableTemplate();
                // The new object is marked as loaded and not yet stored before Clone, so the
                // storing processor treats it as a new record.
                duplicatedObject.IsLoaded = true;
                duplicatedObject.IsStored = false;
                duplicatedObject.HasChanged = false;
                selectedObject.Clone(ref duplicatedObject);
                // After cloning, both creator and last modifier are set to the current user, so
                // the duplicate is not credited to the source template's author.
                duplicatedObject.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                duplicatedObject.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

                StoringProcessor.HandleStorable(duplicatedObject);

                _dataCollection.TimeTableTemplates.Add(duplicatedObject);
                // History is written after the duplicate is stored and added, so the entry can
                // refer to both the source and the new template.
                HistoryHandlerController.CreateHistoryDuplicated(_dataCollection,
                    HistoryParticipatorType.TimeTableTemplate, selectedObject, duplicatedObject);
            }
            ReRenderDataGrid();
        }

        /// <summary>
        /// Method that opens a dialog to edit the selected object
        /// </summary>
        public override void Edit()
        {
            // The cast assumes the single selected item is a TimeTableTemplate, which CanEdit's
            // one-item check supports but does not prove.
            var handler = new TimeTableTemplateHandler(this._dataCollection, (TimeTableTemplate)DataGrid.SelectedItem) { Owner = _owner };
            handler.ShowDialog();
            if (handler.Saved)
            {
                ReRenderDataGrid();
            }

        }

        /// <summary>
        /// Method that initializes the DataGrid
        /// </summary>
        public override void InitializeDataGrid()
        {
            // clear the existing columns
            DataGrid.Columns.Clear();

            // render columns for every active configuration
            DataGridControls.RenderDataGridColumns(DataGrid, this._dataCollection.Configuration.TimeTableTemplateColumns, true, 0);
        }

        /// <summary>
        /// Method that evaluates all necessary parameters from a selected item and uses them to render the DataGrid
        /// </summary>
        public override void ReRenderDataGrid()
        {
            // ItemsSource is cleared first so that assigning a new query always rebinds the grid,
            // even when the collection instance is unchanged.
            DataGrid.ItemsSource = null;
            var filterText = Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text;
            if (!string.IsNullOrEmpty(filterText))
            {
                // Only templates with a Hashcode are listed. The search is case-sensitive and
                // matches any part of the name, and results are sorted by name; a template with a
                // null Name would throw here.
                DataGrid.ItemsSource = _dataCollection.TimeTableTemplates.Where<TimeTableTemplate>(p => p.Hashcode != null && p.Name.Contains(filterText))
                    .OrderBy(p => p.Name);
            }
            else
            {
                DataGrid.ItemsSource = _dataCollection.TimeTableTemplates.Where(p => p.Hashcode != null)
                    .OrderBy(p => p.Name);
            }
            DataGrid.Items.Refresh();

            DataWarehouse.Controller.Di.Get<ITabManager>();
        }

        public override void Translate(ControlTranslator controlTranslator)
        {
            Ribbon.TranslateControls(_dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("TimeTableTemplate"));

        }

        /// <summary>
        /// Method that calls an event to display the attributes of the selected item
        /// </summary>
        /// <param name="sender">Object that calls this method</param>
        /// <param name="e">Data about the event which called this method</param>
        protected override void DataGridSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        #endregion
    }
}
