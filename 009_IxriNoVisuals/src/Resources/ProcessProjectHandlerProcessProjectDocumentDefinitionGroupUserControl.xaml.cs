/*
 * Lets the user tick which required document definition groups apply to a process project, and
 * turns those ticks into link records. Initialize must run first, because AugmentForm and Save use
 * the data collection it stores. AugmentForm loads the project's existing links and wraps every
 * available group in a selection helper, ticked when a link to that group's hashcode exists. Save
 * then compares the ticks with the links, deletes or creates link records, and passes each changed
 * record to StoringProcessor.HandleStorable.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for ProcessProjectHandlerProcessProjectDocumentDefinitionGroupUserControl.xaml
    /// </summary>
    public partial class ProcessProjectHandlerProcessProjectDocumentDefinitionGroupUserControl : UserControl
    {
        #region Fields

        private DataWarehouse.DataCollection _dataCollection;

        #endregion

        #region Properties


        public ProcessProject CurrentStorable { get; set; }

        /// <summary>
        /// Holds one helper per group returned by the data collection; the grid binds to this list,
        /// so ticking changes IsSelected in place and Save reads the ticks back from here.
        /// </summary>
        public List<SelectionHelper<RequiredDocumentDefinitionGroup>> ProcessProjectRequiredDocumentDefinitionGroupHelperList { get; set; }

        #endregion

        #region Constructors


        public ProcessProjectHandlerProcessProjectDocumentDefinitionGroupUserControl()
        {
            InitializeComponent();
        }

        #endregion

        #region Methods

        public void Initialize(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;

            LabelInfo.Content = dataCollection.GetTranslation("InfoSaveToApplyChanges");

            DataGrid.Columns.Clear();

            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.RequiredDocumentDefinitionGroupSelectionColumns, true);
        }

        public bool IsReadOnly { get; private set; }

        public void EnableReadOnlyForm(bool isReadOnly)
        {
            IsReadOnly = isReadOnly;
            // Disabling the whole grid blocks any change to the ticks, and IsReadOnly is kept for
            // callers to query.
            DataGrid.IsEnabled = !isReadOnly;
        }

        public void AugmentForm(ProcessProject processProject)
        {
            CurrentStorable = processProject;

            // Reloads the project's link list from the data collection, so the ticks reflect the
            // stored links rather than whatever the object held before.
            CurrentStorable.ProcessProjectRequiredDocumentDefinitionGroups = _dataCollection.GetProcessProjectRequiredDocumentDefinitionGroupsForProcessProject(CurrentStorable);

            ProcessProjectRequiredDocumentDefinitionGroupHelperList = new List<SelectionHelper<RequiredDocumentDefinitionGroup>>();

            // A group starts ticked when any existing link's
            // RequiredDocumentDefinitionGroupHashcode equals the group's Hashcode.
            var tmp = _dataCollection.GetRequiredDocumentDefinitionGroupsOwnerProcessProject().ToList().CreateSelectableObjectList(rddg =>
            CurrentStorable.ProcessProjectRequiredDocumentDefinitionGroups.Any(prddg => prddg.RequiredDocumentDefinitionGroupHashcode == rddg.Hashcode));

            ProcessProjectRequiredDocumentDefinitionGroupHelperList.AddRange(tmp);

            DataGrid.ItemsSource = ProcessProjectRequiredDocumentDefinitionGroupHelperList;
        }

        public void Save()
        {
            var resultList = ProcessProjectRequiredDocumentDefinitionGroupHelperList.Where(helper => helper.IsSelected).Select(helper => helper.Content).ToList();

            var unselectedItemHashcodes = ProcessProjectRequiredDocumentDefinitionGroupHelperList.Where(helper => !helper.IsSelected).Select(helper => helper.Content.Hashcode).ToList();

            var requiredDocumentDefinitionGroupsBefore = CurrentStorable.ProcessProjectRequiredDocumentDefinitionGroups;

            // For a project that is not yet stored, every earlier link is deleted and the list is
            // emptied, so the add loop below creates a fresh link for each ticked group.
            if (!CurrentStorable.IsStored)
            {
                // ToList takes a snapshot because the loop removes items from collections while it
                // iterates.
                foreach (var prddgOld in requiredDocumentDefinitionGroupsBefore.ToList())
                {
                    prddgOld.IsDeleted = true;

                    _dataCollection.ProcessProjectRequiredDocumentDefinitionGroups.Remove(prddgOld);

                    DataWarehouse.Controller.StoringProcessor.HandleStorable(prddgOld);
                }

                requiredDocumentDefinitionGroupsBefore.Clear();
            }

            // Example: with A and B ticked and existing links to A and C, this loop deletes the
            // link to C and keeps the one to A, and the next loop adds a link for B.
            foreach (var prddgToRemove in requiredDocumentDefinitionGroupsBefore
                .Where(prddg => unselectedItemHashcodes.Contains(prddg.RequiredDocumentDefinitionGroupHashcode)).ToList())
            {
                prddgToRemove.IsDeleted = true;

                CurrentStorable.ProcessProjectRequiredDocumentDefinitionGroups.Remove(prddgToRemove);

                _dataCollection.ProcessProjectRequiredDocumentDefinitionGroups.Remove(prddgToRemove);

                DataWarehouse.Controller.StoringProcessor.HandleStorable(prddgToRemove);
            }

            // Skipping groups that are already linked prevents duplicate link records for the same
            // group.
            foreach (var rddg in resultList
                .Where(rddg => !requiredDocumentDefinitionGroupsBefore.Any(prddg => prddg.RequiredDocumentDefinitionGroupHashcode == rddg.Hashcode)))
            {
                var newPrddg = new ProcessProjectRequiredDocumentDefinitionGroup()
                {
                    ProcessProjectHashcode = CurrentStorable.Hashcode,
                    RequiredDocumentDefinitionGroupHashcode = rddg.Hashcode
                };

                CurrentStorable.ProcessProjectRequiredDocumentDefinitionGroups.Add(newPrddg);

                _dataCollection.ProcessProjectRequiredDocumentDefinitionGroups.Add(newPrddg);

                DataWarehouse.Controller.StoringProcessor.HandleStorable(newPrddg);

            }

        }

        #endregion
    }
}
