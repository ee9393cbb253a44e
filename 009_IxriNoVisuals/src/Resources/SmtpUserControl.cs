/*
 * Manages the SMTP entries of the shared data collection through a grid with create, edit,
 * duplicate and delete commands. The current user's combined rights mask, checked against the Smtp
 * right container, decides which commands are enabled. Every command except create also requires
 * exactly one selected row. Create and Edit open a modal SmtpHandler dialog, while Delete and
 * Duplicate update Smtps, record history and pass the object to StoringProcessor. ReRenderDataGrid
 * then rebinds the grid, filtered by the ribbon search text.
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
    public class SmtpUserControl : GenericResourceUserControl
    {

        public override void CanCreate(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Smtp, "CREATE");
        }

        public override void CanDelete(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems != null && DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Smtp, "DELETE");
        }

        public override void CanDuplicate(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            // Copying an entry counts as creating one, so it checks the CREATE right.
            e.CanExecute = DataGrid.SelectedItems != null && DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Smtp, "CREATE");
        }

        public override void CanEdit(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems != null && DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Smtp, "EDIT");
        }

        public override void Create()
        {
            SmtpHandler smtpHandler = new SmtpHandler(_dataCollection)
            {
                Owner = _owner
            };
            // The dialog is modal; the grid is rebound only after it closes, whatever result it
            // returns.
            smtpHandler.ShowDialog();
            this.ReRenderDataGrid();
        }

        public override void Delete()
        {
            // Confirmation with OK is required, and "SMTP" is the key passed to the dialog.
            if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, "SMTP") == System.Windows.MessageBoxResult.OK)
            {
                for (int i = 0; i < DataGrid.SelectedItems.Count; i++)
                {
                    Smtp smtp;
                    smtp = (Smtp)DataGrid.SelectedItems[i];

                    // Entries no longer in Smtps are passed over, so none is logged, removed or
                    // stored twice.
                    if (this._dataCollection.Smtps.Contains(smtp))
                    {
                        //Create history entry
                        HistoryHandlerController.CreateHistoryDeleted(this._dataCollection, HistoryParticipatorType.Smtp, smtp);
                        
                        this._dataCollection.Smtps.Remove(smtp);
                        // The deleted flag has to be set before HandleStorable so the storing
                        // processor gets the entry as deleted.
                        smtp.IsDeleted = true;
                        StoringProcessor.HandleStorable(smtp);
                    }
                }
                
                // A single rebind after the loop reflects every removal.
                this.ReRenderDataGrid();
            }
        }

        public override void Duplicate()
        {
            Smtp smtpOrigin = DataGrid.SelectedItem as Smtp;
            Smtp smtpDuplicate = new Smtp();
            // The new entry is flagged loaded, unstored and unchanged, and Clone then copies the
            // selected entry's data into it.
            smtpDuplicate.IsLoaded = true;
            smtpDuplicate.IsStored = false;
            smtpDuplicate.HasChanged = false;
            smtpOrigin.Clone(ref smtpDuplicate);
            // These come after Clone so the copy records the current user as creator and last
            // modifier, whatever Clone carried over.
            smtpDuplicate.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
            smtpDuplicate.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
            // The copy is stored, then added to Smtps, and only then is the duplication history
            // entry written for origin and copy.
            StoringProcessor.HandleStorable(smtpDuplicate);
            this._dataCollection.Smtps.Add(smtpDuplicate);
            //Create history entry
            HistoryHandlerController.CreateHistoryDuplicated(this._dataCollection, HistoryParticipatorType.Smtp, smtpOrigin, smtpDuplicate);
            ReRenderDataGrid();
        }

        public override void Edit()
        {
            SmtpHandler smtpHandler = new SmtpHandler(_dataCollection)
            {
                Owner = _owner
            };
            Smtp smtp = (Smtp)DataGrid.SelectedItem;
            // The selected entry is loaded before AugmentForm so the form shows the loaded data.
            _dataCollection.GenericStorableController.Load(smtp);
            smtpHandler.AugmentForm(smtp);
            smtpHandler.ShowDialog();
            this.ReRenderDataGrid();
        }

        public override void InitializeDataGrid()
        {
            DataGrid.Columns.Clear();
            // The grid's columns are cleared and rebuilt from the configuration's SmtpColumns.
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.SmtpColumns);
        }

        public override void ReRenderDataGrid()
        {
            // The old source is dropped before a new one is bound.
            DataGrid.ItemsSource = null;

            string filterText = this.Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text;
            if (!String.IsNullOrEmpty(filterText))
            {
                // This matches Name case-insensitively as a substring: "mail" keeps an entry named
                // "Office Mail". Where defers the filter until the grid enumerates it.
                DataGrid.ItemsSource = _dataCollection.Smtps.Where(e => e.Name.Contains(filterText, StringComparison.OrdinalIgnoreCase));
            }
            else
            {
                DataGrid.ItemsSource = _dataCollection.Smtps;
            }

            // Refresh makes the grid rebuild its items from the bound source.
            DataGrid.Items.Refresh();
        }

        public override void Translate(ControlTranslator controlTranslator)
        {
            // The ribbon's labels are translated using the "SMTP" entry of the translation
            // collection.
            Ribbon.TranslateControls(_dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("SMTP"));
        }

        protected override void DataGridSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
