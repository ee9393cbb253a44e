/*
 * Lists dunning settings from the shared data collection in a grid and handles create, edit,
 * duplicate and delete for them. Each Can* handler sets CanExecute by checking the current user's
 * combined rights mask against the Dunning right container. All of them except CanCreate also
 * require exactly one selected row. Create and Edit open a modal DunningHandler dialog, while
 * Delete and Duplicate change DunningSettings directly, write a history entry and pass the object
 * to StoringProcessor. Create, Edit and Duplicate end with ReRenderDataGrid, and Delete does so
 * after a confirmed deletion.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using System;
using System.Linq;
using System.Windows.Controls;


namespace IxriNo.Visuals.Resources
{
    public class DunningUserControl : GenericResourceUserControl
    {

        public override void CanCreate(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Dunning, "CREATE");
        }

        public override void CanDelete(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems != null && DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Dunning, "DELETE");
        }

        public override void CanDuplicate(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            // Duplicating is gated by the CREATE right, because it adds a new setting to the list.
            e.CanExecute = DataGrid.SelectedItems != null && DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Dunning, "CREATE");
        }

        public override void CanEdit(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems != null && DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Dunning, "EDIT");
        }

        public override void Create()
        {
            DunningHandler dunningHandler = new DunningHandler(_dataCollection)
            {
                Owner = _owner
            };
            // ShowDialog blocks until the dialog closes, so the grid refresh below runs
            // afterwards, whatever the dialog's result.
            dunningHandler.ShowDialog();
            this.ReRenderDataGrid();
        }

        public override void Delete()
        {
            // Nothing is removed unless the user confirms with OK; "DunningSetting" is the key
            // handed to the confirmation dialog.
            if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, "DunningSetting") == System.Windows.MessageBoxResult.OK)
            {
                for (int i = 0; i < DataGrid.SelectedItems.Count; i++)
                {
                    Dunning dunning;
                    dunning = (Dunning)DataGrid.SelectedItems[i];

                    // Objects that are not in DunningSettings are skipped, so a row already
                    // removed gets no second history entry or store call.
                    if (this._dataCollection.DunningSettings.Contains(dunning))
                    {
                        //Create history entry
                        HistoryHandlerController.CreateHistoryDeleted(this._dataCollection, HistoryParticipatorType.DunningSetting, dunning);
                        
                        this._dataCollection.DunningSettings.Remove(dunning);
                        // The flag is set before HandleStorable, so the storing processor receives
                        // the object already marked as deleted.
                        dunning.IsDeleted = true;
                        StoringProcessor.HandleStorable(dunning);
                    }
                }
                
                // The grid is rebound once after the loop, which covers all removals.
                this.ReRenderDataGrid();
            }
        }

        public override void Duplicate()
        {
            Dunning dunningOrigin = DataGrid.SelectedItem as Dunning;
            Dunning dunningDuplicate = new Dunning();
            // The copy starts marked as loaded, not yet stored and unchanged before Clone copies
            // the origin's data into it.
            dunningDuplicate.IsLoaded = true;
            dunningDuplicate.IsStored = false;
            dunningDuplicate.HasChanged = false;
            dunningOrigin.Clone(ref dunningDuplicate);
            // Set after Clone, so both user hashcodes name the current user whatever Clone copied
            // from the origin.
            dunningDuplicate.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
            dunningDuplicate.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
            // The copy is stored before it joins DunningSettings and before the history entry
            // links origin and copy.
            StoringProcessor.HandleStorable(dunningDuplicate);
            this._dataCollection.DunningSettings.Add(dunningDuplicate);
            //Create history entry
            HistoryHandlerController.CreateHistoryDuplicated(this._dataCollection, HistoryParticipatorType.DunningSetting, dunningOrigin, dunningDuplicate);
            ReRenderDataGrid();
        }

        public override void Edit()
        {
            DunningHandler dunningHandler = new DunningHandler(_dataCollection)
            {
                Owner = _owner
            };
            Dunning dunning = (Dunning)DataGrid.SelectedItem;
            // Load runs on the selected setting before AugmentForm, so the dialog is filled from
            // the loaded object.
            _dataCollection.GenericStorableController.Load(dunning);
            dunningHandler.AugmentForm(dunning);
            dunningHandler.ShowDialog();
            this.ReRenderDataGrid();
        }

        public override void InitializeDataGrid()
        {
            DataGrid.Columns.Clear();
            // Columns are rebuilt from scratch on each call, with the layout taken from the
            // configuration's DunningColumns.
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.DunningColumns);
        }

        public override void ReRenderDataGrid()
        {
            // Clearing ItemsSource first drops the old binding before the new source is assigned.
            DataGrid.ItemsSource = null;

            string filterText = this.Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text;
            if (!String.IsNullOrEmpty(filterText))
            {
                // This is a case-insensitive substring match on Name: a search of "rem" keeps a
                // setting named "First Reminder". Where is lazy, so the grid enumerates the list
                // as it is when it reads the source.
                DataGrid.ItemsSource = _dataCollection.DunningSettings.Where(e => e.Name.Contains(filterText, StringComparison.OrdinalIgnoreCase));
            }
            else
            {
                DataGrid.ItemsSource = _dataCollection.DunningSettings;
            }

            // Refresh regenerates the items view so the grid shows the source's current contents.
            DataGrid.Items.Refresh();
        }

        public override void Translate(ControlTranslator controlTranslator)
        {
            // Only the ribbon is translated, using the translation looked up under "Dunning".
            Ribbon.TranslateControls(_dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("Dunning"));
        }

        protected override void DataGridSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
