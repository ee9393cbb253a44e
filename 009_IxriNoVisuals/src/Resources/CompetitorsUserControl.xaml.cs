/*
 * Backs the competitor resource page, using the same command flow as the other resource pages.
 * Rights checks gate the create, edit, duplicate and delete commands. Those commands open a
 * CompetitorHandler dialog or change _dataCollection.Competitors directly, with history entries
 * and StoringProcessor calls for deletions and duplicates. Edit loads the selected competitor and
 * fills both the dialog's form and its grid before showing it. Each command ends by rebinding the
 * data grid through ReRenderDataGrid, filtered by the ribbon's search text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Handler;
using IxriNo.DataWarehouse.Models;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using System.Windows.Forms;
using ComboBox = System.Windows.Controls.ComboBox;
using TextBox = System.Windows.Controls.TextBox;
using MenuItem = System.Windows.Controls.MenuItem;
using CheckBox = System.Windows.Controls.CheckBox;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for CompetitorsUserControl
    /// </summary>
    public class CompetitorsUserControl : GenericResourceUserControl
    {
        #region PermissionHandling
        public override void CanCreate(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            // Creating needs no selection; only the CREATE right for competitors is checked
            // against the user's combined rights bitmask.
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask,
                UserRightContainer.Competitors, (nameof(UserRight.CREATE)));
        }

        public override void CanDelete(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            // Delete is enabled only with exactly one selected row and the DELETE right for
            // competitors.
            e.CanExecute = DataGrid.SelectedItems != null && DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask,
                UserRightContainer.Competitors, (nameof(UserRight.DELETE)));
        }

        public override void CanDuplicate(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            // Duplication is gated by the CREATE right, since it produces a new competitor, and
            // needs exactly one row to copy.
            e.CanExecute = DataGrid.SelectedItems != null && DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask,
                UserRightContainer.Competitors, (nameof(UserRight.CREATE)));
        }

        public override void CanEdit(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            // Edit requires a single selection because it reads DataGrid.SelectedItem.
            e.CanExecute = DataGrid.SelectedItems != null && DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask,
                UserRightContainer.Competitors, (nameof(UserRight.EDIT)));
        }
        #endregion

        public override void Create()
        {
            CompetitorHandler dialogue = new CompetitorHandler(_dataCollection) { Owner = _owner };
            dialogue.ShowDialog();

            ReRenderDataGrid();
        }

        public override void Delete()
        {
            // The loop runs only after the user confirms the delete prompt with OK.
            if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, nameof(Competitor)) == MessageBoxResult.OK)
            {
                for (int i = 0; i < DataGrid.SelectedItems.Count; i++)
                {
                    Competitor item = (Competitor)DataGrid.SelectedItems[i];
                    // Rows missing from the collection are skipped, so they get no history entry
                    // and are not stored.
                    if (_dataCollection.Competitors.Contains(item))
                    {
                        // History is recorded before removal, and the item is then flagged
                        // IsDeleted and passed to the storing processor so the deletion is
                        // persisted.
                        HistoryHandlerController.CreateHistoryDeleted(_dataCollection, IxriNo.DataWarehouse.Models.Enum.HistoryParticipatorType.Competitor, item);
                        _dataCollection.Competitors.Remove(item);
                        item.IsDeleted = true;
                        StoringProcessor.HandleStorable(item);
                    }
                }
                ReRenderDataGrid();
            }
        }

        public override void Duplicate()
        {
            Competitor current = DataGrid.SelectedItem as Competitor;
            // The fresh object is marked loaded, not yet stored and unchanged, then filled by the
            // selected competitor's Clone through the ref parameter.
            Competitor clone = new Competitor()
            {
                IsLoaded = true,
                IsStored = false,
                HasChanged = false,
            };
            current.Clone(ref clone);
            // Creator and modifier are overwritten after cloning so the copy belongs to the
            // current user.
            clone.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
            clone.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
            // The copy is stored and added to the collection before the duplication history entry
            // links the source and the copy.
            StoringProcessor.HandleStorable(clone);
            _dataCollection.Competitors.Add(clone);
            HistoryHandlerController.CreateHistoryDuplicated(_dataCollection, (IxriNo.DataWarehouse.Models.Enum.HistoryParticipatorType.Competitor), current, clone);
            ReRenderDataGrid();
        }

        public override void Edit()
        {
            CompetitorHandler dialogue = new CompetitorHandler(_dataCollection) { Owner = _owner };
            Competitor current = (Competitor)DataGrid.SelectedItem;
            // Loading comes first so AugmentForm and AugmentGrid fill the dialog from the loaded
            // competitor.
            _dataCollection.GenericStorableController.Load(current);
            dialogue.AugmentForm(current);
            dialogue.AugmentGrid(current);
            dialogue.ShowDialog();

            ReRenderDataGrid();
        }

        public override void InitializeDataGrid()
        {
            // Columns are cleared first so that calling this again rebuilds the columns from the
            // competitor configuration instead of appending to them.
            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.CompetitorColumns, true);
        }

        public override void ReRenderDataGrid()
        {
            DataGrid.ItemsSource = null; //Otherwise filter wont change
            string filterText = Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text;
            if (!string.IsNullOrEmpty(filterText))
            {
                // The search is a case-insensitive substring match on Name; for example, text
                // "corp" keeps a competitor named "Acme Corp".
                DataGrid.ItemsSource = _dataCollection.Competitors.Where(e => e.Name.Contains(filterText, StringComparison.OrdinalIgnoreCase));
            }
            else
            {
                // With no search text, the whole competitor collection is shown.
                DataGrid.ItemsSource = this._dataCollection.Competitors;
            }
            DataGrid.Items.Refresh();
        }

        public override void Translate(ControlTranslator controlTranslator)
        {
            // Only the ribbon is translated, using the translation stored under the Competitors
            // key.
            Ribbon.TranslateControls(_dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation(nameof(TranslationConstants.Competitors)));
        }

        protected override void DataGridSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // No special behaviour needed
        }
    }
}
