/*
 * A WPF user control that finds collisions between one process and the latest revisions of a set
 * of positions, lists them, and exports the result as a PDF or a printout. Initialize must run
 * after construction: it stores the owner window and data collection, wires the commands, renders
 * grid columns and translated labels, and binds the positions grid to a helper list. A search
 * fills that list in place. Selecting a collision row shows its processes in a second grid, and
 * one of those processes can be opened for editing.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Resources
{
    public partial class ProcessDisposalCollisionUserControl : UserControl
    {
        private Window _owner;
        private DataCollection _dataCollection;

        public IndexedStorableDictionary<Position> CurrentPositions { get; set; }
        public Process CurrentProcess { get; set; }
        /// <summary>
        /// The same list instance stays bound as the positions grid's ItemsSource from Initialize
        /// onward. Searches clear and refill it rather than replace it, and a plain List raises no
        /// change notifications, so the grid must be refreshed by hand.
        /// </summary>
        List<ProcessPositionCollisionHelper> _processPositionCollisionHelpers { get; set; }

        /// <summary>
        /// Holds the search and edit commands by name so outside code can reach them. The keys are
        /// added with Dictionary.Add, so a second Initialize on the same instance throws on the
        /// duplicate keys.
        /// </summary>
        private Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();
        public Dictionary<string, RoutedCommand> CommandCollection => _commandCollection;

        public ProcessDisposalCollisionUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Call before the control is shown, because the CanExecute handlers read _dataCollection
        /// and the helper list set here.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection)
        {
            _owner = owner;
            _dataCollection = dataCollection;

            HandleCommandBindings();

            DataGridControls.RenderDataGridColumns(DataGridPositions, _dataCollection.Configuration.ProcessPositionCollisionHelperPositionColumns);
            DataGridControls.RenderDataGridColumns(DataGridProcesses, _dataCollection.Configuration.ProcessColumns);

            LabelPositions.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormPositions");
            LabelProcesses.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormProcesses");

            NoDataLabelPositions.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
            NoDataLabelProcesses.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");

            var controlTranslator = ControlTranslator.Instance(_dataCollection);
            controlTranslator.TranslateButton(ButtonExportPdf, "ButtonExportPdf");
            controlTranslator.TranslateButton(ButtonExportPrint, "ButtonExportPrint");
            ButtonEditSmall.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonEdit");

            _processPositionCollisionHelpers = new List<ProcessPositionCollisionHelper>();
            DataGridPositions.ItemsSource = _processPositionCollisionHelpers;
        }

        /// <summary>
        /// Both export commands share CanPrint, edit is gated by CanEditProcess, and search has no
        /// CanExecute handler, so it is always enabled. Only search and edit are registered in
        /// CommandCollection.
        /// </summary>
        private void HandleCommandBindings()
        {
            CommandBinding exportPDFBinding = new CommandBinding(CommandExportPdf, ButtonExportPdf_Click_1, CanPrint);
            CommandBindings.Add(exportPDFBinding);
            ButtonExportPdf.Command = CommandExportPdf;

            CommandBinding exportPrintBinding = new CommandBinding(CommandExportPrint, ButtonExportPrint_Click_1, CanPrint);
            CommandBindings.Add(exportPrintBinding);
            ButtonExportPrint.Command = CommandExportPrint;

            CommandBinding executeSearch = new CommandBinding(CommandSearch, CommandSearchExecuted);
            CommandBindings.Add(executeSearch);
            _commandCollection.Add("CommandSearch", CommandSearch);
            ButtonSearch.Command = CommandSearch;

            CommandBinding executeEdit = new CommandBinding(CommandEditProcess, CommandEditProcessExecuted, CanEditProcess);
            CommandBindings.Add(executeEdit);
            _commandCollection.Add("CommandEditProcess", CommandEditProcess);
            ButtonEditSmall.Command = CommandEditProcess;
        }

        private void CanEditProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            // Edit is enabled only with exactly one process selected and the PROCESS/EDIT right,
            // so a multi-selection disables it.
            e.CanExecute = DataGridProcesses.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT");
        }

        private void CanPrint(object sender, CanExecuteRoutedEventArgs e)
        {
            // Before Initialize the list is null, and the lifted comparison null > 0 yields false,
            // so export stays disabled. Export also requires the same PROCESS/EDIT right as
            // editing.
            e.CanExecute = (_processPositionCollisionHelpers?.Count > 0) && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT");
        }

        public RoutedCommand CommandSearch = new RoutedCommand();
        private void CommandSearchExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CalculateDisposalCollision();
        }

        /// <summary>
        /// The splash screen is shown while the collisions are computed. Any exception, including
        /// one from CurrentPositions or CurrentProcess not having been set, is logged rather than
        /// rethrown.
        /// </summary>
        public void CalculateDisposalCollision()
        {
            try
            {
                IxriNo.Visuals.Resources.SplashScreenFactory.ShowSplashScreen(IxriNo.Visuals.Resources.SplashScreenFactory.SplashScreenType.DropShadow);
                IxriNo.Visuals.Resources.SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageCheck"));

                _processPositionCollisionHelpers.Clear();
                
                // Only positions flagged IsLastRevision are checked. For example, if a position
                // has revisions 1 and 2 and only revision 2 carries the flag, only revision 2 is
                // checked.
                _processPositionCollisionHelpers.AddRange(DisposalController.GetPositionCollisions(_dataCollection, CurrentPositions.Where(p => p.IsLastRevision).ToList(), CurrentProcess, null));
                
                DataGridPositions.Items.Refresh();
            }
            catch (Exception exc)
            {
                exc.Log();
            }
            finally
            {
                // Runs in finally so the splash screen closes even when the calculation throws.
                IxriNo.Visuals.Resources.SplashScreenFactory.StopSplashScreen();
            }
        }

        public RoutedCommand CommandEditProcess = new RoutedCommand();
        private void CommandEditProcessExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Opens a non-modal process window owned by the host window, so several can be
                // open at once.
                if (DataGridProcesses.SelectedItem != null)
                {
                    var usermanagement = new Handler.ProcessHandler(_dataCollection, (Process)DataGridProcesses.SelectedItem)
                    { Owner = _owner };
                    usermanagement.Show();
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        private void DataGridPositions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The process grid is cleared first, so deselecting a collision row leaves it
                // empty instead of still showing the previous row's processes.
                DataGridProcesses.ItemsSource = null;

                if (DataGridPositions.SelectedItem != null)
                    DataGridProcesses.ItemsSource = ((ProcessPositionCollisionHelper)DataGridPositions.SelectedItem).Processes;
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        public RoutedCommand CommandExportPrint = new RoutedCommand();
        public RoutedCommand CommandExportPdf = new RoutedCommand();

        private void ButtonExportPdf_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Export(0);
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        private void ButtonExportPrint_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Export(1);
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// The index 0 means PDF and 1 means print. It is used both as the print flag passed to
        /// PdfHandler and as the dialog's preselected entry. The collisions are attached to
        /// CurrentProcess first so that the exported process carries them.
        /// </summary>
        private void Export(int pdfPrintSelectorSelectedIndex)
        {
            if (CurrentProcess != null)
                CurrentProcess.Collisions = _processPositionCollisionHelpers;

            var pdfHandler = new PdfHandler(_dataCollection, _owner, new List<IExportable> { CurrentProcess },
                                            pdfPrintSelectorSelectedIndex == 1, false, false, ExportType.Pdf);

            // If the handler could not finish setting up, the method returns without a dialog and
            // the background settings stay unchanged.
            if (!pdfHandler.FullyInitialized) { return; }

            pdfHandler.Owner = _owner;
            pdfHandler.PdfPrintSelector.SelectedIndex = pdfPrintSelectorSelectedIndex;
            pdfHandler.ShowDialog();
            // After the modal dialog closes, the state of the background checkbox is saved to the
            // PDF setting or the printout setting, depending on the chosen mode.
            if (pdfPrintSelectorSelectedIndex == 0)
                _dataCollection.Configuration.ShowBackgroundImageOnPdfArticle = pdfHandler.CheckboxPrintBackground.IsChecked.Value;
            else
                _dataCollection.Configuration.ShowBackgroundImageOnPrintoutArticle = pdfHandler.CheckboxPrintBackground.IsChecked.Value;
        }

        /// <summary>
        /// Clears the commands of the search and edit buttons only. The export buttons keep theirs.
        /// </summary>
        public void CleanUpGarbage()
        {
            CleanUpCommandBindings();
        }

        private void CleanUpCommandBindings()
        {
            Auxiliaries.ClearCommandsForButton(ButtonSearch);
            Auxiliaries.ClearCommandsForButton(ButtonEditSmall);
        }
    }
}
