/*
 * Lists sub-group templates in an inherited data grid and runs create, edit, delete and duplicate
 * on them from ribbon commands. The Can handlers decide whether each command is enabled from the
 * current user's rights and, for row actions, from having exactly one selected row. The action
 * methods change _dataCollection.SubGroupTemplates, record history, hand changed items to
 * StoringProcessor and finish with ReRenderDataGrid. ReRenderDataGrid rebinds the grid to a
 * filtered copy of that collection, using the ribbon search text.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Resources
{
    public class SubGroupTemplateUserControl : GenericResourceUserControl
    {
        public override void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            // Creating needs only the CREATE right, with no selection.
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.SubGroupTemplate, "CREATE");
        }

        public override void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            // Requires exactly one selected row, although Delete itself loops over every selected
            // item.
            e.CanExecute = DataGrid.SelectedItems != null && DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.SubGroupTemplate, "DELETE");
        }
        public override void CanDuplicate(object sender, CanExecuteRoutedEventArgs e)
        {
            // Duplicating checks the CREATE right because it produces a new template.
            e.CanExecute = DataGrid.SelectedItems != null && DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.SubGroupTemplate, "CREATE");
        }

        public override void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems != null && DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.SubGroupTemplate, "EDIT");
        }

        public override void Create()
        {
            // The form is modal; the grid is re-rendered after it closes, whatever the dialog
            // result.
            SubGroupTemplateHandler form = new SubGroupTemplateHandler(_dataCollection)
            {
                Owner = _owner
            };
            form.ShowDialog();
            ReRenderDataGrid();
        }

        public override void Delete()
        {
            if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, "SubGroupTemplate") == MessageBoxResult.OK)
            {
                // Removing from the collection while looping is possible because ReRenderDataGrid
                // binds the grid to a ToList copy, so SelectedItems is not affected.
                for (int i = 0; i < DataGrid.SelectedItems.Count; i++)
                {
                    SubGroupTemplate item = (SubGroupTemplate)DataGrid.SelectedItems[i];

                    // History is written before removal; the item is then flagged IsDeleted and
                    // passed to StoringProcessor instead of being discarded.
                    HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.SubGroupTemplate, item);

                    _dataCollection.SubGroupTemplates.Remove(item);

                    item.IsDeleted = true;
                    StoringProcessor.HandleStorable(item);
                }
                ReRenderDataGrid();
            }
        }

        public override void Duplicate()
        {
            SubGroupTemplate source = DataGrid.SelectedItem as SubGroupTemplate;

            // The copy starts as loaded, not stored and unchanged before Clone fills it from the
            // source.
            SubGroupTemplate duplicate = new SubGroupTemplate
            {
                IsLoaded = true,
                IsStored = false,
                HasChanged = false
            };
            source.Clone(ref duplicate);
            // A source named "Basic" becomes "<CopyOf translation> Basic".
            duplicate.Name = $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("CopyOf")} {source.Name}";

            duplicate.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
            duplicate.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
            // The copy is stored first, then added to the collection, and history links source and
            // copy.
            StoringProcessor.HandleStorable(duplicate);
            _dataCollection.SubGroupTemplates.Add(duplicate);

            HistoryHandlerController.CreateHistoryDuplicated(_dataCollection, HistoryParticipatorType.SubGroupTemplate, source, duplicate);

            ReRenderDataGrid();
        }

        public override void Edit()
        {
            SubGroupTemplateHandler form = new SubGroupTemplateHandler(_dataCollection)
            {
                Owner = _owner
            };

            SubGroupTemplate selectedSubGroupTemplate = (SubGroupTemplate)DataGrid.SelectedItem;

            // The full template is loaded before the form is filled, so the editor sees its
            // complete data.
            _dataCollection.GenericStorableController.Load(selectedSubGroupTemplate);
            form.AugmentForm(selectedSubGroupTemplate);
            form.ShowDialog();
            ReRenderDataGrid();
        }

        public override void InitializeDataGrid()
        {
            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.SubGroupTemplateColumns, true);
        }

        public override void ReRenderDataGrid()
        {
            DataGrid.ItemsSource = null;
            string filterText = Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text;

            if (!string.IsNullOrEmpty(filterText))
            {
                // string.Contains is case-sensitive, so "base" does not match "Base".
                DataGrid.ItemsSource = _dataCollection.SubGroupTemplates.Where(tpt => tpt.Name.Contains(filterText)).ToList();
            }
            else
            {
                DataGrid.ItemsSource = _dataCollection.SubGroupTemplates.ToList();
            }

            DataGrid.Items.Refresh();
        }

        public override void Translate(ControlTranslator controlTranslator)
        {
            // Only the ribbon is translated, titled with the SubGroupTemplate text;
            // controlTranslator is not used.
            Ribbon.TranslateControls(_dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("SubGroupTemplate"));
        }

        protected override void DataGridSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
