/*
 * Lets the user choose which required-document definition groups apply to a process, shown as
 * checkable rows in a data grid, and writes the choice back as link records. Initialize must run
 * first: it stores the shared data collection and builds the grid columns. AugmentForm then binds
 * a process and fills the grid with selection helpers, checking those whose group the process
 * already links to. Save compares the checked rows with the process's links, deletes links for
 * unchecked groups and creates links for newly checked ones, passing each through
 * StoringProcessor.HandleStorable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using nGantt;
using Xceed.Wpf.Toolkit;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using RenreTra.TransferModels;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for ProcessHandlerProcessDocumentDefinitionGroupUserControl.xaml
    /// </summary>
    public partial class ProcessHandlerProcessDocumentDefinitionGroupUserControl : UserControl
    {
        private DataCollection _dataCollection;

        public Process CurrentStorable { get; set; }
        public List<SelectionHelper<RequiredDocumentDefinitionGroup>> ProcessRequiredDocumentDefinitionGroupHelperList { get; set; }
        
        public ProcessHandlerProcessDocumentDefinitionGroupUserControl()
        {
            this.InitializeComponent();
        }

        public void Initialize(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
            LabelInfo.Content = dataCollection.GetTranslation("InfoSaveToApplyChanges");

            // Columns are cleared first so a repeated Initialize does not add a second set of
            // columns.
            DataGrid.Columns.Clear();
            Controller.DataGridControls.RenderDataGridColumns(this.DataGrid, _dataCollection.Configuration.RequiredDocumentDefinitionGroupSelectionColumns, true, 0);
        }

        public bool IsReadOnly { get; private set; }

        public void EnableReadOnlyForm(bool isReadOnly)
        {
            IsReadOnly = isReadOnly;
            // Only grid editing is blocked; Save does not check IsReadOnly.
            DataGrid.IsEnabled = !isReadOnly;
        }

        public void AugmentForm(Process process, bool reloadProcessRequiredDocumentDefinitionGroups = true)
        {
            CurrentStorable = process;
            // When false, the process keeps whatever link list it already holds.
            if (reloadProcessRequiredDocumentDefinitionGroups)
                CurrentStorable.ProcessRequiredDocumentDefinitionGroups = this._dataCollection.GetProcessRequiredDocumentDefinitionGroupsForProcess(this.CurrentStorable);

            // Article-owned groups are kept only when some position's article group links to them
            // by hashcode; a null ArticleSummary or ArticleGroup counts as no match through the ==
            // true test.
            ProcessRequiredDocumentDefinitionGroupHelperList = (_dataCollection.GetRequiredDocumentDefinitionGroupsOwnerArticle()
                .Where(rddg => CurrentStorable.Positions.Any(p => p.ArticleSummary?.ArticleGroup?.ArticleGroupRequiredDocumentDefinitionGroups.Any(agrddg => agrddg.RequiredDocumentDefinitionGroupHashcode == rddg.Hashcode) == true)))
                .CreateSelectableObjectList(rddg => CurrentStorable.ProcessRequiredDocumentDefinitionGroups.Any(prddg => prddg.RequiredDocumentDefinitionGroupHashcode == rddg.Hashcode));

            // Groups from RequiredDocumentController are appended to the list above, each
            // pre-checked by the same hashcode test.
            var helperListTrue = RequiredDocumentController.GetPossibleRequiredDocumentDefinitionGroupsForProcess(this._dataCollection, process)
                .CreateSelectableObjectList(rddg => CurrentStorable.ProcessRequiredDocumentDefinitionGroups.Any(prddg => prddg.RequiredDocumentDefinitionGroupHashcode == rddg.Hashcode));

            ProcessRequiredDocumentDefinitionGroupHelperList.AddRange(helperListTrue);
            DataGrid.ItemsSource = ProcessRequiredDocumentDefinitionGroupHelperList;
        }

        public void Save()
        {
            // This is the process's own list object, so the Clear and Remove/Add calls below
            // change both.
            var requiredDocumentDefinitionGroupsBefore = CurrentStorable.ProcessRequiredDocumentDefinitionGroups;
            // A record that is not yet stored has its old links deleted, so every selected group
            // is treated as new and added again.
            if (!CurrentStorable.IsStored)
            {
                // Each old link is marked deleted, dropped from the shared collection and handed
                // to storage before the process's list is emptied.
                foreach (var itemOld in requiredDocumentDefinitionGroupsBefore.ToList())
                {
                    itemOld.IsDeleted = true;
                    _dataCollection.ProcessRequiredDocumentDefinitionGroups.Remove(itemOld);
                    StoringProcessor.HandleStorable(itemOld);
                }
                requiredDocumentDefinitionGroupsBefore.Clear();
            }

            var selectedRequiredDocumentDefinitiongroups = ProcessRequiredDocumentDefinitionGroupHelperList.Where(helper => helper.IsSelected).Select(helper => helper.Content).ToList();

            // Example: links to A and B exist, A stays checked, B is unchecked and C is newly
            // checked; the B link is deleted, a C link is created and A is left alone.
            var unselectedItemHashcodes = ProcessRequiredDocumentDefinitionGroupHelperList.Where(helper => helper.IsSelected == false).Select(helper => helper.Content.Hashcode).ToList();

            // ToList copies the matches because the loop removes them from the same list it
            // filters.
            foreach (var itemToRemove in requiredDocumentDefinitionGroupsBefore.Where(prddg => unselectedItemHashcodes.Contains(prddg.RequiredDocumentDefinitionGroupHashcode)).ToList())
            {
                itemToRemove.IsDeleted = true;
                CurrentStorable.ProcessRequiredDocumentDefinitionGroups.Remove(itemToRemove);
                _dataCollection.ProcessRequiredDocumentDefinitionGroups.Remove(itemToRemove);
                StoringProcessor.HandleStorable(itemToRemove);
            }

            foreach (var addedRequiredDocumentGroup in selectedRequiredDocumentDefinitiongroups.Where(rddg => !requiredDocumentDefinitionGroupsBefore.Any(prddg => prddg.RequiredDocumentDefinitionGroupHashcode == rddg.Hashcode)))
            {
                var model = new ProcessRequiredDocumentDefinitionGroup {ProcessHashcode = CurrentStorable.Hashcode, RequiredDocumentDefinitionGroupHashcode = addedRequiredDocumentGroup.Hashcode };
                CurrentStorable.ProcessRequiredDocumentDefinitionGroups.Add(model);
                _dataCollection.ProcessRequiredDocumentDefinitionGroups.Add(model);
                StoringProcessor.HandleStorable(model);
            }
        }
    }
}
