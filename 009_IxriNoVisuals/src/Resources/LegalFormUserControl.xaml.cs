/*
 * Presents the legal forms held in the data collection as a searchable grid and carries out
 * create, edit, duplicate and delete on them. Each Can* handler combines the grid selection with
 * the user's rights in the LegalForm container to enable a command. Create and Edit open a
 * LegalFormHandler dialog, Duplicate clones the selected entry, and Delete flags entries as
 * deleted, with history records and StoringProcessor calls for the changed objects. After each
 * action, ReRenderDataGrid rebinds the grid to _dataCollection.LegalForms, narrowed by the ribbon
 * search text.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    ///     Resource view for legal forms
    /// </summary>
    public class LegalFormUserControl : GenericResourceUserControl
    {
        /// <summary>
        /// At least one row must be selected, and the user needs the DELETE right for legal forms.
        /// </summary>
        public override void CanDelete(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems != null
                           && DataGrid.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(
                               _dataCollection.Configuration,
                               _dataCollection.CurrentUser.CombinedRightsBitMask,
                               UserRightContainer.LegalForm, "DELETE");
        }

        /// <summary>
        /// Exactly one row is required because Edit works on DataGrid.SelectedItem only.
        /// </summary>
        public override void CanEdit(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems != null
                           && DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(
                               _dataCollection.Configuration,
                               _dataCollection.CurrentUser.CombinedRightsBitMask,
                               UserRightContainer.LegalForm, "EDIT");
        }

        /// <summary>
        /// No selection is needed; only the CREATE right is checked.
        /// </summary>
        public override void CanCreate(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.LegalForm, "CREATE");
        }

        /// <summary>
        /// A duplicate is a new legal form, so the CREATE right applies, and exactly one source row
        /// must be selected.
        /// </summary>
        public override void CanDuplicate(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems != null
                           && DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(
                               _dataCollection.Configuration,
                               _dataCollection.CurrentUser.CombinedRightsBitMask,
                               UserRightContainer.LegalForm, "CREATE");
        }

        public override void Delete()
        {
            // Deletion happens only after the user confirms with OK.
            if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, "LegalForm") ==
                MessageBoxResult.OK)
            {
                // The selection is copied with ToList first, so the loop walks a fixed snapshot
                // while entries are removed from LegalForms.
                foreach (LegalForm legalform in DataGrid.SelectedItems.Cast<LegalForm>().ToList())
                {
                    // Entries no longer in LegalForms are skipped. For the rest, history is
                    // written before removal, then IsDeleted is set and StoringProcessor persists
                    // the flagged object.
                    if (_dataCollection.LegalForms.Contains(legalform))
                    {
                        HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.LegalForm, legalform);
                        _dataCollection.LegalForms.Remove(legalform);

                        legalform.IsDeleted = true;
                        StoringProcessor.HandleStorable(legalform);
                    }
                }

                ReRenderDataGrid();
            }
        }

        public override void Edit()
        {
            // Load is called before AugmentForm so the dialog is filled from the loaded object;
            // the modal ShowDialog returns before the grid is rebuilt.
            LegalFormHandler legalFormHandler = new LegalFormHandler(_dataCollection) { Owner = _owner };
            LegalForm legalform = (LegalForm) DataGrid.SelectedItem;
            _dataCollection.GenericStorableController.Load(legalform);
            legalFormHandler.AugmentForm(legalform);
            legalFormHandler.ShowDialog();
            ReRenderDataGrid();
        }

        public override void Create()
        {
            // No object is passed to the dialog; rebuilding after it closes shows any change made
            // to LegalForms.
            LegalFormHandler legalFormHandler = new LegalFormHandler(_dataCollection);
            legalFormHandler.Owner = _owner;
            legalFormHandler.ShowDialog();
            ReRenderDataGrid();
        }

        public override void Duplicate()
        {
            LegalForm legalform = DataGrid.SelectedItem as LegalForm;
            // The copy is marked loaded, not stored and unchanged before Clone copies the selected
            // legal form into it.
            LegalForm newlegalform = new LegalForm();
            newlegalform.IsLoaded = true;
            newlegalform.IsStored = false;
            newlegalform.HasChanged = false;
            legalform.Clone(ref newlegalform);

            // Assigned after Clone so the copy lists the current user as creator and last
            // modifier.
            newlegalform.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
            newlegalform.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

            // The copy is persisted, added to LegalForms, then history links source and copy.
            StoringProcessor.HandleStorable(newlegalform);
            _dataCollection.LegalForms.Add(newlegalform);

            HistoryHandlerController.CreateHistoryDuplicated(_dataCollection, HistoryParticipatorType.LegalForm,
                legalform, newlegalform);

            ReRenderDataGrid();
        }

        public override void InitializeDataGrid()
        {
            // Clearing first keeps repeated initialisation from duplicating columns; the layout
            // comes from LegalFormColumns in the configuration.
            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.LegalFormColumns, true);
        }

        /// <summary>
        ///     Reloads DataGrid.Items
        /// </summary>
        public override void ReRenderDataGrid()
        {
            // Nulling ItemsSource forces a rebind when the same collection is assigned back.
            DataGrid.ItemsSource = null;
            string filterText = Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text;

            if (!string.IsNullOrEmpty(filterText))
            {
                // The match ignores case: "gmbh" finds "GmbH".
                DataGrid.ItemsSource = _dataCollection.LegalForms.Where(e=>e.Name.Contains(filterText,System.StringComparison.OrdinalIgnoreCase));
            }
            else
            {
                DataGrid.ItemsSource = _dataCollection.LegalForms;
            }
            
            DataGrid.Items.Refresh();
        }

        public override void Translate(ControlTranslator controlTranslator)
        {
            // Ribbon labels come from the translation stored under the key "LegalForm".
            Ribbon.TranslateControls(_dataCollection,
                _dataCollection.Configuration.TranslationCollection.GetTranslation("LegalForm"));
        }

        protected override void DataGridSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
