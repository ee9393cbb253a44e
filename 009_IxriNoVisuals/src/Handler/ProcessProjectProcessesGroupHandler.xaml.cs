/*
 * Creates or edits one process group of a process project in a window with a General tab for the
 * group editor and a Documents tab for its documents. One constructor starts a new group bound to
 * a project with the given variation; the other loads an existing group and takes the project and
 * variation from it. Save stores the editor first and then copies the documents control's state
 * onto the saved group, selecting the tab to look at when a step fails. Unlike the offer PDF
 * window, this window does not add the group to the project itself.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.Visuals.Handler
{
    public partial class ProcessProjectProcessesGroupHandler : IxrinoWindow
    {
        /// <summary>
        /// Set to true after a successful save from the Save button or the closing prompt, and used
        /// by Window_Closing to skip the save question.
        /// </summary>
        public bool Saved { get; private set; }
        /// <summary>
        /// Forwards to the editor, so it returns whichever group the editor holds at the moment,
        /// including the saved new group after Save.
        /// </summary>
        public ProcessProjectProcessesGroup CurrentStorable { get { return ProcessGroupUserControl.CurrentStorable; } }

        private DataCollection _dataCollection;

        public ProcessProjectProcessesGroupHandler(DataCollection dataCollection, ProcessProject processProject, ProcessVariation groupVariation, List<Process> processes)
        {
            InitializeComponent();
            Initialize(dataCollection, processProject, groupVariation, processes);
            AugmentForm(new ProcessProjectProcessesGroup() { ProcessProject = processProject });
        }

        public ProcessProjectProcessesGroupHandler(DataCollection dataCollection, ProcessProjectProcessesGroup processProjectProcessesGroup, List<Process> processes)
        {
            InitializeComponent();
            // Project and variation come from the group; the null-conditional access turns them
            // into null when no group is given.
            Initialize(dataCollection, processProjectProcessesGroup?.ProcessProject, processProjectProcessesGroup?.ProcessVariation, processes);
            AugmentForm(processProjectProcessesGroup);
        }

        /// <summary>
        /// The variation is nullable because the second constructor may pass none on.
        /// </summary>
        public void Initialize(DataCollection dataCollection, ProcessProject processProject, ProcessVariation? groupVariation, List<Process> processes)
        {
            _dataCollection = dataCollection;
            ProcessGroupUserControl.Initialize(this, dataCollection, processProject, groupVariation, processes);

            Initialize();
        }

        /// <summary>
        /// The editor is filled before the documents control, and both are bound to the same group
        /// object.
        /// </summary>
        public void AugmentForm(ProcessProjectProcessesGroup group)
        {
            ProcessGroupUserControl.AugmentForm(group);
            RenderFormDocuments(group);
        }

        protected override void TranslateControls()
        {
            var translator = ControlTranslator.Instance(_dataCollection);

            translator.TranslateWindow(this, "ProcessProjectProcessesGroupHandlerTitle");
            translator.TranslateTabItem(TabItemGeneral, "TabItemGeneral");
            translator.TranslateTabItem(TabItemDocuments, "TabItemDocuments");
            translator.TranslateButton(ButtonSave, "ButtonSave");
            translator.TranslateButton(ButtonCancel, "ButtonCancel");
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

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// The editor is saved first, so CurrentStorable is the saved group when its documents are
        /// attached; a failed editor save stops before any document is touched.
        /// </summary>
        public bool Save()
        {
            if (!ProcessGroupUserControl.Save())
            {
                TabItemGeneral.IsSelected = true;
                return false;
            }
            
            // Save project files
            if (!SaveDocuments(CurrentStorable))
            {
                TabItemDocuments.IsSelected = true;
                return false;
            }

            return true;
        }

        private void RenderFormDocuments(ProcessProjectProcessesGroup processesGroup)
        {
            // The documents control is bound to the group as owner with
            // OwnerType.ProcessProjectProcessesGroup, then loaded with the group's current
            // documents.
            DocumentsUserControl.Initialize(_dataCollection, this, OwnerType.ProcessProjectProcessesGroup, processesGroup);
            DocumentsUserControl.Documents = processesGroup.Documents;
        }

        /// <summary>
        /// Lets the documents control save, then copies its current and removed documents onto the
        /// group and calls UpdateDocuments on it; it reports true in every case.
        /// </summary>
        private bool SaveDocuments(ProcessProjectProcessesGroup processesGroup)
        {
            DocumentsUserControl.Save();
            processesGroup.Documents = DocumentsUserControl.Documents;
            processesGroup.RemovedDocuments = DocumentsUserControl.RemovedDocuments;
            processesGroup.UpdateDocuments();

            return true;
        }

        protected override void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Same close flow as the offer window: Yes closes only if Save succeeds, No closes
                // without saving, and Cancel keeps the window open.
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
            catch (Exception ex) { ex.Log(CurrentStorable); }
        }
    }
}
