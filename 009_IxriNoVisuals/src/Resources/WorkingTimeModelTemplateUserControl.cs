/*
 * Manages a data grid of working time model templates drawn from
 * `_dataCollection.WorkingTimeModelTemplates`. The command guards combine the user's rights on the
 * CrewContract container with a single-row selection. Create and Edit open a modal
 * `WorkingTimeModelTemplateHandler` and rebuild the grid after it closes. Delete asks for
 * confirmation and shows a loading splash while it removes each selected template through the
 * service client, recording history and updating the local collection. Duplicate clones the
 * selected template, creates it through the client as a DTO, and adds the mapped result. The
 * client and mapper fields are resolved lazily, and only Duplicate uses them.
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
using AutoMapper;
using RenreTra.LocalData.Clients;
using RenreTra.TransferModels.DTOs;
using Microsoft.Extensions.DependencyInjection;

namespace IxriNo.Visuals.Resources
{
    public class WorkingTimeModelTemplateUserControl : GenericResourceUserControl
    {
        /// <summary>
        /// Stays null until the first Duplicate call, then is reused. Delete resolves its own
        /// client from the service provider on every call.
        /// </summary>
        private WorkingTimeModelTemplateClient _workingTimeModelTemplateClient;
        private IMapper _mapper;

        /// <summary>
        /// Needs no selection, because a new template starts empty in the handler dialog.
        /// </summary>
        public override void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.CrewContract, "CREATE");
        }

        public override void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems != null && DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.CrewContract, "DELETE");
        }

        /// <summary>
        /// Duplicating is guarded by the CREATE right, since it stores a new record.
        /// </summary>
        public override void CanDuplicate(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems != null && DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.CrewContract, "CREATE");
        }

        public override void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems != null && DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.CrewContract, "EDIT");
        }

        public override void Create()
        {
            // `ShowDialog` blocks until the handler closes, so the re-render below sees whatever
            // the dialog changed.
            new WorkingTimeModelTemplateHandler(_dataCollection, true) { Owner = _owner }.ShowDialog();
            ReRenderDataGrid();
        }

        /// <summary>
        /// Because this is async void, control returns to the caller at the first await. The loop
        /// then continues, deleting one item at a time while the splash stays visible.
        /// </summary>
        public override async void Delete()
        {
            // Check if we really want to delete the objects
            if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, "WorkingTimeModelTemplate") == MessageBoxResult.OK)
            {

                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);

                for (int i = 0; i < DataGrid.SelectedItems.Count; i++)
                {
                    WorkingTimeModelTemplate workingTimeModelTemplate = (WorkingTimeModelTemplate)DataGrid.SelectedItems[i];
                    // Rows not found in the local collection are skipped without calling the
                    // server.
                    if (_dataCollection.WorkingTimeModelTemplates.Contains(workingTimeModelTemplate))
                    {
                        var success = await _dataCollection.ServiceProviderOwnDatabase
                            .GetRequiredService<WorkingTimeModelTemplateClient>()
                            .DeleteAsync(workingTimeModelTemplate.Hashcode);
                        // The history entry and the local removal happen only when the delete call
                        // reports success. A failed delete leaves the row in the grid.
                        if (success)
                        {
                            HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.WorkingTimeModelTemplate, workingTimeModelTemplate);
                            _dataCollection.WorkingTimeModelTemplates.Remove(workingTimeModelTemplate);
                        }
                    }
                    
                }
                ReRenderDataGrid();
                SplashScreenFactory.StopSplashScreen(true, _owner);
            }
        }

        public override async void Duplicate()
        {
            // The client and mapper are resolved once from the own-database service provider and
            // cached for later duplicates.
            if (_workingTimeModelTemplateClient == null)
            {
                _workingTimeModelTemplateClient = _dataCollection.ServiceProviderOwnDatabase.GetRequiredService<WorkingTimeModelTemplateClient>();
            }

            if (_mapper == null)
            {
                _mapper = _dataCollection.ServiceProviderOwnDatabase.GetRequiredService<IMapper>();
            }

            WorkingTimeModelTemplate workingTimeModelTemplateOld = DataGrid.SelectedItem as WorkingTimeModelTemplate;
            WorkingTimeModelTemplate workingTimeModelTemplateNew = new WorkingTimeModelTemplate();

            // These flags mark the copy as held in memory but not yet stored.
            workingTimeModelTemplateNew.IsLoaded = true;
            workingTimeModelTemplateNew.IsStored = false;
            workingTimeModelTemplateNew.HasChanged = false;

            workingTimeModelTemplateOld.Clone(ref workingTimeModelTemplateNew);

            // The creator and the last modifier are set to the current user after cloning, so the
            // copy does not keep the source's values.
            workingTimeModelTemplateNew.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;

            workingTimeModelTemplateNew.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

            WorkingTimeModelTemplateDto workingTimeModelTemplateDto = _mapper
                .Map<WorkingTimeModelTemplateDto>(workingTimeModelTemplateNew);
            // The entry added to the collection is mapped back from the create call's result
            // rather than from the local copy. Any values filled in by that call therefore appear
            // in the grid.
            var createdWorkingTimeModelTemplateDto = await _workingTimeModelTemplateClient.CreateAsync(workingTimeModelTemplateDto);
            var workingTimeModelTemplate = _mapper
                .Map<WorkingTimeModelTemplate>(createdWorkingTimeModelTemplateDto);

            _dataCollection.WorkingTimeModelTemplates.Add(workingTimeModelTemplate);
            
            // The history pairs the source template with the local copy, not with the object
            // returned by the create call.
            HistoryHandlerController.CreateHistoryDuplicated(_dataCollection, HistoryParticipatorType.WorkingTimeModelTemplate, workingTimeModelTemplateOld, workingTimeModelTemplateNew);
  
            ReRenderDataGrid();
        }

        public override void Edit()
        {
            WorkingTimeModelTemplate workingTimeModelTemplate = (WorkingTimeModelTemplate)DataGrid.SelectedItem;
            // The template is loaded by its Hashcode before the dialog opens, so the handler gets
            // the entry in its loaded state.
            _dataCollection.WorkingTimeModelTemplates.EnsureLoaded(workingTimeModelTemplate.Hashcode);
            new WorkingTimeModelTemplateHandler(_dataCollection, workingTimeModelTemplate, true) { Owner = _owner }.ShowDialog();
            ReRenderDataGrid();
        }

        public override void InitializeDataGrid()
        {
            // Clearing first stops columns piling up when the grid is initialised again.
            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.WorkingTimeModelTemplateColumns, true);

            Ribbon.ImageInfoNotice.ToolTip = _dataCollection.GetTranslation("InfoWorkingTimeModelTemplate");
        }

        public override void ReRenderDataGrid()
        {
            DataGrid.ItemsSource = null; // this is needed, otherwise the following .refresh() won't have any effect
            string filterText = Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text;
            if (!String.IsNullOrEmpty(filterText))
            {
                // The filter is a case-insensitive substring match on Name only; for example,
                // "week" matches "Weekly 40h". The query is lazy and runs again on each refresh.
                DataGrid.ItemsSource = _dataCollection.WorkingTimeModelTemplates.Where(e => e.Name.Contains(filterText, StringComparison.OrdinalIgnoreCase));
            }
            else
            {
                DataGrid.ItemsSource = _dataCollection.WorkingTimeModelTemplates;
            }
            DataGrid.Items.Refresh();
        }

        public override void Translate(ControlTranslator controlTranslator)
        {
            Ribbon.TranslateControls(_dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("WorkingTimeModelTemplates"));
        }

        /// <summary>
        /// Nothing to do here, since the CanExecute guards read the selection directly.
        /// </summary>
        protected override void DataGridSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }

}
