/*
 * Lists the installation properties held in the shared data collection in a grid and carries out
 * the create, edit, duplicate and delete actions for them. Each Can handler enables its command
 * only when the current user's combined rights mask passes the check for the InstallationProperty
 * container, and every handler except CanCreate also requires exactly one selected row. Each
 * action ends with ReRenderDataGrid, which rebinds the grid to the collection, narrowed by the
 * ribbon's search text when that is not empty. Deletions and duplicates are written to history and
 * passed to the storing processor.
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
    public class InstallationPropertyUserControl : GenericResourceUserControl
    {
        public override void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(
                _dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask,
                UserRightContainer.InstallationProperty,
                "CREATE");
        }

        public override void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            // Delete is enabled only when exactly one row is selected, so the loop in Delete
            // normally runs once.
            e.CanExecute = DataGrid.SelectedItems != null && DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(
                _dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask,
                UserRightContainer.InstallationProperty,
                "DELETE");
        }

        public override void CanDuplicate(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems != null && DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(
                _dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask,
                UserRightContainer.InstallationProperty,
                "CREATE");
        }

        public override void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems != null && DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(
                _dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask,
                UserRightContainer.InstallationProperty,
                "EDIT");
        }

        public override void Create()
        {
            new InstallationPropertyHandler(_dataCollection) { Owner = _owner }.ShowDialog();
            // The grid is rebound after the dialog closes, whatever the dialog's result, so any
            // property it added shows up.
            ReRenderDataGrid();
        }

        public override void Delete()
        {
            if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, "InstallationProperty") == MessageBoxResult.OK)
            {
                for (int i = 0; i < DataGrid.SelectedItems.Count; i++)
                {
                    InstallationProperty installationProperty = (InstallationProperty)DataGrid.SelectedItems[i];
                    // Items no longer in the collection are skipped, so they get no second history
                    // entry and are not stored again.
                    if (_dataCollection.InstallationProperties.Contains(installationProperty))
                    {
                        // The history entry is written while the item is still in the collection,
                        // before it is removed and flagged.
                        HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.InstallationProperty, installationProperty);
                        _dataCollection.InstallationProperties.Remove(installationProperty);
                        // The item is flagged as deleted before being stored, so HandleStorable
                        // receives it with IsDeleted set.
                        installationProperty.IsDeleted = true;
                        StoringProcessor.HandleStorable(installationProperty);
                    }
                }
                ReRenderDataGrid();
            }
        }

        public override void Duplicate()
        {
            // The cast result is not null here only because CanDuplicate requires exactly one
            // selected row; a null original would throw at Clone.
            InstallationProperty original = DataGrid.SelectedItem as InstallationProperty;
            InstallationProperty duplicate = new InstallationProperty();
            duplicate.IsLoaded = true;
            duplicate.IsStored = false;
            duplicate.HasChanged = false;
            original.Clone(ref duplicate);

            // Creator and last modifier are set after cloning, so the copy is credited to the
            // current user rather than keeping the original's values.
            duplicate.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
            duplicate.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
            // The copy is stored before it joins the collection and before the history entry that
            // links it to the original.
            StoringProcessor.HandleStorable(duplicate);
            _dataCollection.InstallationProperties.Add(duplicate);
            HistoryHandlerController.CreateHistoryDuplicated(_dataCollection, HistoryParticipatorType.InstallationProperty, original, duplicate);
            ReRenderDataGrid();
        }

        public override void Edit()
        {
            InstallationPropertyHandler installationPropertyHandler = new InstallationPropertyHandler(_dataCollection) { Owner = _owner };
            InstallationProperty installationProperty = (InstallationProperty)DataGrid.SelectedItem;
            // The full object is loaded first, so AugmentForm fills the form from loaded data.
            _dataCollection.GenericStorableController.Load(installationProperty);
            installationPropertyHandler.AugmentForm(installationProperty);
            installationPropertyHandler.ShowDialog();
            ReRenderDataGrid();
        }

        public override void InitializeDataGrid()
        {
            // Existing columns are cleared first, so calling this again does not add a second set
            // of columns.
            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.InstallationPropertyColumns, true);
        }

        public override void ReRenderDataGrid()
        {
            // Setting ItemsSource to null first makes the grid drop its old binding before it is
            // rebound.
            DataGrid.ItemsSource = null;
            String filterText = Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text;
            if (!String.IsNullOrEmpty(filterText))
            {
                // The match is a case-sensitive substring test on Name: "Pump" matches "Pump A"
                // but not "pump". The query is lazy and runs again each time the grid enumerates
                // it.
                DataGrid.ItemsSource = _dataCollection.InstallationProperties.Where(tpt => tpt.Name.Contains(filterText));
            }
            else
            {
                DataGrid.ItemsSource = _dataCollection.InstallationProperties;
            }

            DataGrid.Items.Refresh();
        }

        public override void Translate(ControlTranslator controlTranslator)
        {
            Ribbon.TranslateControls(_dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("InstallationProperty"));
        }

        protected override void DataGridSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
