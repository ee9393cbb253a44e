/*
 * Shows the mail accounts held in the shared data collection in a grid and handles their create,
 * edit, duplicate and delete commands. Command availability comes from the current user's combined
 * rights mask checked against the MailAccount right container. Edit, delete and duplicate also
 * need exactly one selected row. Create and Edit go through a modal MailAccountHandler dialog,
 * while Delete and Duplicate change MailAccounts in place, record history and hand the object to
 * StoringProcessor. The grid is then rebound through ReRenderDataGrid, which filters by the
 * ribbon's search text.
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
    public class MailAccountUserControl : GenericResourceUserControl
    {

        public override void CanCreate(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            // Creation needs only the CREATE right; no selection is involved.
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.MailAccount, "CREATE");
        }

        public override void CanDelete(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems != null && DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.MailAccount, "DELETE");
        }

        public override void CanDuplicate(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            // The CREATE right, not a separate duplicate right, decides whether copying is
            // offered, since a copy is a new account.
            e.CanExecute = DataGrid.SelectedItems != null && DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.MailAccount, "CREATE");
        }

        public override void CanEdit(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems != null && DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.MailAccount, "EDIT");
        }

        public override void Create()
        {
            MailAccountHandler mailAccountHandler = new MailAccountHandler(_dataCollection)
            {
                Owner = _owner
            };
            // The modal dialog must close before the grid is rebound, so a saved account shows up
            // right after the dialog returns.
            mailAccountHandler.ShowDialog();
            this.ReRenderDataGrid();
        }

        public override void Delete()
        {
            // The deletion runs only when the confirmation dialog, shown with the "MailAccount"
            // key, returns OK; any other answer leaves everything as it was.
            if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, "MailAccount") == System.Windows.MessageBoxResult.OK)
            {
                for (int i = 0; i < DataGrid.SelectedItems.Count; i++)
                {
                    MailAccount mailAccount;
                    mailAccount = (MailAccount)DataGrid.SelectedItems[i];

                    // The membership check keeps an account that is no longer in MailAccounts from
                    // being logged and stored as deleted a second time.
                    if (this._dataCollection.MailAccounts.Contains(mailAccount))
                    {
                        //Create history entry
                        HistoryHandlerController.CreateHistoryDeleted(this._dataCollection, HistoryParticipatorType.MailAccount, mailAccount);
                        
                        this._dataCollection.MailAccounts.Remove(mailAccount);
                        // Marking the account as deleted before HandleStorable lets the storing
                        // processor see the deletion.
                        mailAccount.IsDeleted = true;
                        StoringProcessor.HandleStorable(mailAccount);
                    }
                }
                
                this.ReRenderDataGrid();
            }
        }

        public override void Duplicate()
        {
            MailAccount mailAccountOrigin = DataGrid.SelectedItem as MailAccount;
            // A fresh MailAccount is built and flagged as loaded, unstored and unchanged, then
            // filled from the selected account by Clone.
            MailAccount mailAccountDuplicate = new MailAccount();
            mailAccountDuplicate.IsLoaded = true;
            mailAccountDuplicate.IsStored = false;
            mailAccountDuplicate.HasChanged = false;
            mailAccountOrigin.Clone(ref mailAccountDuplicate);
            // Assigned after Clone so the creator and last modifier of the copy are the current
            // user, not whatever the origin carried.
            mailAccountDuplicate.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
            mailAccountDuplicate.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
            StoringProcessor.HandleStorable(mailAccountDuplicate);
            // The copy is stored first, then added to MailAccounts, then linked to its origin in
            // the history entry.
            this._dataCollection.MailAccounts.Add(mailAccountDuplicate);
            //Create history entry
            HistoryHandlerController.CreateHistoryDuplicated(this._dataCollection, HistoryParticipatorType.MailAccount, mailAccountOrigin, mailAccountDuplicate);
            ReRenderDataGrid();
        }

        public override void Edit()
        {
            MailAccountHandler mailAccountHandler = new MailAccountHandler(_dataCollection)
            {
                Owner = _owner
            };
            MailAccount mailAccount = (MailAccount)DataGrid.SelectedItem;
            // The selected account is loaded before AugmentForm fills the dialog with it.
            _dataCollection.GenericStorableController.Load(mailAccount);
            mailAccountHandler.AugmentForm(mailAccount);
            mailAccountHandler.ShowDialog();
            this.ReRenderDataGrid();
        }

        public override void InitializeDataGrid()
        {
            DataGrid.Columns.Clear();
            // The column layout comes from the configuration's MailAccountColumns; existing
            // columns are cleared first so each call starts from an empty grid.
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.MailAccountColumns);
        }

        public override void ReRenderDataGrid()
        {
            // Nulling ItemsSource before reassigning it makes the grid drop the old source.
            DataGrid.ItemsSource = null;

            string filterText = this.Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text;
            if (!String.IsNullOrEmpty(filterText))
            {
                // A case-insensitive substring filter on Name: typing "info" keeps an account
                // named "Info Desk". The query is lazy and runs against MailAccounts as the grid
                // enumerates it.
                DataGrid.ItemsSource = _dataCollection.MailAccounts.Where(e => e.Name.Contains(filterText, StringComparison.OrdinalIgnoreCase));
            }
            else
            {
                // An empty search box binds the whole collection.
                DataGrid.ItemsSource = _dataCollection.MailAccounts;
            }

            // Refresh rebuilds the grid's view of the items from the newly bound source.
            DataGrid.Items.Refresh();
        }

        public override void Translate(ControlTranslator controlTranslator)
        {
            // The ribbon is translated with the entry found under "MailAccount".
            Ribbon.TranslateControls(_dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("MailAccount"));
        }

        protected override void DataGridSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
