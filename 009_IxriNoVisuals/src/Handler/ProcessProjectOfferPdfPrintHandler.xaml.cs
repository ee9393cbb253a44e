/*
 * Lets the user edit one offer-variation process group of a process project next to a PDF preview
 * of that group. The constructor sets up the embedded group editor and PDF print control, fills a
 * combo box with the project's existing offer groups, and starts the editor on a new empty group.
 * Choosing a group in the combo box loads it into the editor and re-renders the preview, but only
 * after the user confirms. The preview's refresh request, the Save and Apply buttons and the
 * closing prompt all call Save. Save stores the editor's group, passes it to AddUnique on the
 * project's group list and persists the whole project.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;

namespace IxriNo.Visuals.Handler
{
    public partial class ProcessProjectOfferPdfPrintHandler : IxrinoWindow
    {
        /// <summary>
        /// Set to true after a successful Save through the Save or Apply button or the closing
        /// prompt, and read by Window_Closing to skip the save question; a save triggered by a
        /// preview refresh does not set it, so the question still appears after one.
        /// </summary>
        public bool Saved { get; private set; }

        private ProcessProject _processProject;
        private DataCollection _dataCollection;
        private bool _print;
        private bool _enablePrintOverride;
        private bool _showBackground;
        private ExportType _exportType;

        /// <summary>
        /// Stays false while AugmentForm repopulates the combo box, so SelectionChanged events
        /// raised by SetItems or by restoring the selection do not open the overwrite prompt.
        /// </summary>
        private bool _processProjectProcessesGroupsAugmented;

        /// <summary>
        /// Initialize must run before AugmentForm, because AugmentForm drives
        /// ProcessGroupUserControl, which only gets its data collection, project and process list
        /// in Initialize.
        /// </summary>
        public ProcessProjectOfferPdfPrintHandler(DataCollection dataCollection, ProcessProject processProject)
        {
            InitializeComponent();
            Initialize(dataCollection, processProject, processProject.Processes);
            AugmentForm(processProject);
        }

        /// <summary>
        /// The defaults give a non-printing preview with background and print override enabled; the
        /// stored flags are reused by every RerenderPdf call.
        /// </summary>
        private void Initialize(
            DataCollection dataCollection,
            ProcessProject processProject,
            List<Process> processes,
            bool print = false,
            bool enablePrintOverride = true,
            bool showBackground = true,
            ExportType exportType = ExportType.Pdf)
        {
            _dataCollection = dataCollection;
            _processProject = processProject;
            _print = print;
            _enablePrintOverride = enablePrintOverride;
            _showBackground = showBackground;
            _exportType = exportType;

            ProcessGroupUserControl.Initialize(this, _dataCollection, _processProject, ProcessVariation.Offer, processes);
            PdfPrintUserControl.Initialize(dataCollection, this);
            PdfPrintUserControl.CloseHandlerAfterExport = false; // Handele closing myself.
            // Before the print control refreshes the preview it raises this event, so the handler
            // can save first and veto the refresh.
            PdfPrintUserControl.OnPdfRefreshRequested += PdfPrintUserControl_OnPdfRefreshRequested;

            Initialize();
        }

        /// <summary>
        /// A failed Save sets Cancelled so the preview is not rebuilt from edits that were not
        /// stored; an exception is only logged and leaves Cancelled as it was.
        /// </summary>
        private void PdfPrintUserControl_OnPdfRefreshRequested(object sender, CancellableEventArgs e)
        {
            try
            {
                var saved = Save();
                if (!saved)
                {
                    e.Cancelled = true;
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        private void AugmentForm(ProcessProject processProject)
        {
            _processProject = processProject;
            // Only groups with ProcessVariation.Offer are offered, so other variations of the same
            // project never show up in this window.
            var groups = processProject.ProcessesGroups.Where(pg => pg.ProcessVariation == ProcessVariation.Offer).ToList();

            AugmentForm(groups);
            // The editor starts on a fresh group bound to the project rather than on any listed
            // group, so a plain Save creates a new offer group.
            AugmentForm(new ProcessProjectProcessesGroup() { ProcessProject = _processProject });
        }

        /// <summary>
        /// Rebuilds the combo items while keeping a selection: an explicit selectedItem wins,
        /// otherwise the current selection is remembered, and it is restored only if the new item
        /// list still contains it. For example, Apply passes the editor's just-saved group, which
        /// is now in the project's list, so that group becomes the selected entry.
        /// </summary>
        private void AugmentForm(List<ProcessProjectProcessesGroup> processProjectProcessesGroups, ProcessProjectProcessesGroup selectedItem = null)
        {
            _processProjectProcessesGroupsAugmented = false;

            if (selectedItem == null)
            {
                selectedItem = ComboBoxProcessProjectProcessGroups.SelectedItem as ProcessProjectProcessesGroup;
            }

            ComboBoxProcessProjectProcessGroups.SetItems(processProjectProcessesGroups, false);

            if (selectedItem != null && ComboBoxProcessProjectProcessGroups.Items.Contains(selectedItem))
            {
                ComboBoxProcessProjectProcessGroups.SelectedItem = selectedItem;
            }

            _processProjectProcessesGroupsAugmented = true;
        }

        private void AugmentForm(ProcessProjectProcessesGroup group)
        {
            ProcessGroupUserControl.AugmentForm(group);
        }

        private void RerenderPdf(ProcessProjectProcessesGroup group)
        {
            // The preview always shows exactly one group, wrapped as the only exportable.
            var exportables = new List<IExportable>() { group };
            PdfPrintUserControl.Render(exportables, _print, _enablePrintOverride, _showBackground, false);
        }

        protected override void TranslateControls()
        {
            var translator = ControlTranslator.Instance(_dataCollection);

            translator.TranslateWindow(this, "ProcessProjectOfferPdfPrintHandlerTitle");
            translator.TranslateLabel(LabelProcessGroup, "FormProcessProjectProcessesGroup");
            translator.TranslateButton(ButtonSave, "ButtonSave");
            translator.TranslateButton(ButtonApply, "ButtonApply");
            translator.TranslateButton(ButtonCancel, "ButtonCancel");
        }

        private void ComboBoxProcessProjectProcessGroups_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Ignores the events that AugmentForm raises while it repopulates the list.
                if (_processProjectProcessesGroupsAugmented)
                {
                    var processProjectProcessesGroup = ComboBoxProcessProjectProcessGroups.SelectedItem as ProcessProjectProcessesGroup;
                    if (processProjectProcessesGroup != null)
                    {
                        // Loading another group replaces whatever is in the editor, so the user
                        // must confirm first.
                        var result = PopupControls.OkCancelDialogue(this, _dataCollection.Configuration,
                            _dataCollection.GetTranslation("ProcessProjectProcessesGroupOverwriteChanges"),
                            _dataCollection.GetTranslation("ProcessProjectProcessesGroupOverwriteChangesHeadline"));
                        if (result == MessageBoxResult.OK)
                        {
                            AugmentForm(processProjectProcessesGroup);
                            RerenderPdf(processProjectProcessesGroup);
                        }
                        else
                        {
                            // The handler is detached while the old selection is put back, so
                            // reverting does not re-enter this method and prompt again.
                            ComboBoxProcessProjectProcessGroups.SelectionChanged -= ComboBoxProcessProjectProcessGroups_SelectionChanged;
                            // RemovedItems holds the previously selected group; if nothing was
                            // selected before, the selection is cleared instead.
                            if (e.RemovedItems.Count > 0)
                            {
                                ComboBoxProcessProjectProcessGroups.SelectedItem = e.RemovedItems[0];
                            }
                            else
                            {
                                ComboBoxProcessProjectProcessGroups.SelectedItem = null;
                            }

                            ComboBoxProcessProjectProcessGroups.SelectionChanged += ComboBoxProcessProjectProcessGroups_SelectionChanged;
                        }
                    }
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    Saved = true;
                    Close();
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        private void ButtonApply_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    Saved = true;

                    // After saving, the offer groups are read again so a newly created group
                    // appears in the list, and the editor's current group is selected and
                    // re-rendered.
                    AugmentForm(_processProject.ProcessesGroups.Where(pg => pg.ProcessVariation == ProcessVariation.Offer).ToList(), ProcessGroupUserControl.CurrentStorable);
                    var processProjectProcessesGroup = ComboBoxProcessProjectProcessGroups.SelectedItem as ProcessProjectProcessesGroup;
                    if (processProjectProcessesGroup != null)
                    {
                        RerenderPdf(processProjectProcessesGroup);
                    }
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Validity comes only from the group editor; the result is combined with &amp;=, so
        /// further checks can be added without hiding an earlier failure.
        /// </summary>
        public bool FormIsValid(ref string errorMessage)
        {
            var result = true;
            result &= ProcessGroupUserControl.FormIsValid(ref errorMessage);

            return result;
        }

        /// <summary>
        /// Returns false and leaves the project untouched when the editor's Save fails. On success
        /// the editor's group is added to the project's groups and the whole project goes to
        /// StoringProcessor.
        /// </summary>
        public bool Save()
        {
            var result = false;

            var processProjectProcessesGroupSaved = ProcessGroupUserControl.Save();
            if (processProjectProcessesGroupSaved)
            {
                _processProject.ProcessesGroups.AddUnique(ProcessGroupUserControl.CurrentStorable);
                StoringProcessor.HandleStorable(_processProject);

                result = true;
            }

            return result;
        }

        protected override void Window_Loaded(object sender, RoutedEventArgs e)
        {
            base.Window_Loaded(sender, e);

            // A preview is rendered on load only if the editor already holds a group; the
            // constructor gives it a new one.
            if (ProcessGroupUserControl.CurrentStorable != null)
            {
                RerenderPdf(ProcessGroupUserControl.CurrentStorable);
            }
        }

        /// <summary>
        /// The user is asked only if their setting asks for it and nothing was saved yet. Yes
        /// cancels the close first and allows it again only if Save succeeds, so a failed save
        /// keeps the window open. No closes without saving, and Cancel keeps the window open.
        /// </summary>
        protected override void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                {
                    MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration,
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                    if (result == MessageBoxResult.Yes)
                    {
                        e.Cancel = true;
                        if (Save())
                        {
                            Saved = true;
                            e.Cancel = false;
                        }
                    }
                    else if (result == MessageBoxResult.Cancel)
                    {
                        // cancel closing
                        e.Cancel = true;
                    } // No
                }
            }
            catch (Exception ex) { ex.Log(_processProject); }
        }

        protected override void Window_Closed(object sender, System.EventArgs e)
        {
            try
            {
                // The PDF control is disposed before the base close handling runs.
                PdfPrintUserControl.Dispose();
                base.Window_Closed(sender, e);
            }
            catch (Exception ex) { ex.Log(); }
        }
    }
}
