/*
 * Lets the user carry a project's changed working days over to chosen processes and their
 * positions. Initialization loads the positions and builds a selectable process list. It also
 * builds, per process hashcode, a selectable list of non-helper positions. It then fills the
 * processes grid and selects its first row, whose selection handler shows that process's
 * positions. On save, each checked process gets a copy of the new working-day list, and its
 * checked positions are changed through ProcessUIController. Its reminder and expected invoice
 * dates are recomputed, and its previous working days are flagged deleted and stored along with
 * the process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;

namespace IxriNo.Visuals.Handler
{
    public partial class ProcessProjectWorkingDaysChangedHandler : IxrinoWindow
    {
        /// <summary>
        /// Working days the processes had before the change; positions whose days equal these start
        /// checked.
        /// </summary>
        private List<WorkingDay> _oldWorkingDays;
        /// <summary>
        /// New working days; each saved process receives its own list copy of them.
        /// </summary>
        private List<WorkingDay> _workingDays;
        private List<SelectionHelper<Process>> _processesSelectionHelper;
        /// <summary>
        /// Position choices per process, keyed by Process.Hashcode, so the positions grid can
        /// switch lists without rebuilding them.
        /// </summary>
        private Dictionary<string, List<SelectionHelper<Position>>> _processesPositionsSelectionHelper;

        private DataCollection _dataCollection;

        public bool Saved { get; set; }

        public ProcessProjectWorkingDaysChangedHandler(DataCollection dataCollection, List<Process> processes, List<WorkingDay> oldWorkingDays, List<WorkingDay> workingDays)
        {
            InitializeComponent();
            Initialize(dataCollection, processes, oldWorkingDays, workingDays);
        }

        private void Initialize(DataCollection dataCollection, List<Process> processes, List<WorkingDay> oldWorkingDays, List<WorkingDay> workingDays)
        {
            _dataCollection = dataCollection;
            _oldWorkingDays = oldWorkingDays;
            _workingDays = workingDays;

            Initialize();

            // Positions are read from each process below, so they must be loaded first.
            Position.LoadPositionsForProcesses(_dataCollection.Configuration, _dataCollection.Client, processes);
            // Sorting on the negated flag puts false before true, so additional processes are
            // listed first, then ordered by warehouse and production type text; the predicate is
            // true for non-additional processes.
            _processesSelectionHelper = processes.OrderBy(p => !p.IsAdditionalProcess).ThenBy(p => p.SourceWarehouse?.ToString()).ThenBy(p => p.EventProductionType?.ToString())
                                                                                       .CreateSelectableObjectList(p => !p.IsAdditionalProcess);
            _processesPositionsSelectionHelper = new Dictionary<string, List<SelectionHelper<Position>>>();
            foreach (var process in processes)
            {
                // If two processes share a Hashcode, only the first one's positions are kept and
                // both rows show that list.
                if (!_processesPositionsSelectionHelper.ContainsKey(process.Hashcode))
                {
                    // Helper positions are never offered; the predicate is true for a position
                    // whose working days match the old list.
                    _processesPositionsSelectionHelper.Add(process.Hashcode, process.Positions.Where(p => !p.IsHelperPosition).CreateSelectableObjectList(p => WorkingDayController.WorkingDaysListIdentical(p.WorkingDays, _oldWorkingDays)));
                }
            }

            InitializeDataGridProcesses();
            InitializeDataGridPositions();

            // Runs last because selecting the first row looks up the dictionary and fills the
            // positions grid built above.
            RerenderDataGridProcesses();
        }

        private void InitializeDataGridProcesses()
        {
            DataGridProcesses.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGridProcesses, _dataCollection.Configuration.ProcessProjectWorkingDaysChangedProcessesColumns);
        }

        private void InitializeDataGridPositions()
        {
            DataGridPositions.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGridPositions, _dataCollection.Configuration.ProcessProjectWorkingDaysChangedPositionsColumns);
        }

        protected override void TranslateControls()
        {
            var controlTranslator = ControlTranslator.Instance(_dataCollection);
            controlTranslator.TranslateWindow(this, "TitleProcessProjectWorkingDaysChangedHandler");
            controlTranslator.TranslateLabel(LabelProcesses, "FormProcesses");
            controlTranslator.TranslateLabel(LabelPositions, "FormPositions");
            controlTranslator.TranslateLabel(NoDataLabelProcesses, "NoDataFound");
            controlTranslator.TranslateLabel(NoDataLabelPositions, "NoDataFound");
            controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
        }

        private void RerenderDataGridProcesses()
        {
            // Clearing the source first makes the grid rebind even when the same list instance is
            // assigned again.
            DataGridProcesses.ItemsSource = null;
            DataGridProcesses.ItemsSource = _processesSelectionHelper;
            if (DataGridProcesses.Items.Count > 0)
            {
                // Selecting a row raises SelectionChanged, which shows that process's positions.
                DataGridProcesses.SelectedIndex = 0;
            }
        }

        private void RerenderDataGridPositions(Process selectedProcess)
        {
            DataGridPositions.ItemsSource = null;
            // Every process passed to the constructor has an entry, so this lookup finds its key
            // for any row in the processes grid.
            DataGridPositions.ItemsSource = _processesPositionsSelectionHelper[selectedProcess.Hashcode];
        }

        private bool Save()
        {
            var resetFactors = false;
            // Without the RESET_DAY_FACTORS right no popup appears and resetFactors stays false.
            if (UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "RESET_DAY_FACTORS"))
            {
                resetFactors = PopupControls.ResetFactorOverride(this, _dataCollection);
            }
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
            var updatedEntities = new List<IStorableBase>();
            foreach (var processHelper in _processesSelectionHelper)
            {
                if (processHelper.IsSelected)
                {
                    var process = processHelper.Content;
                    // The current days are copied before being replaced, so they stay available
                    // for the position change and for deletion.
                    var oldWorkingDays = process.WorkingDays.ToList();
                    // ToList gives each process a separate list object, though the WorkingDay
                    // items are shared.
                    process.WorkingDays = _workingDays.ToList();
                    var positionsToChange = _processesPositionsSelectionHelper[process.Hashcode]
                            .Where(p => p.IsSelected)
                            .Select(p => p.Content)
                            .ToList();
                    // Only checked positions are changed; unchecked ones keep their current
                    // working days.
                    ProcessUIController.ChangePositionWorkingDays(this, _dataCollection, process, positionsToChange, oldWorkingDays, process.WorkingDays, true, resetFactors);

                    process.OfferReminderDate = ProcessUIController.CalculateReminderDate(this, _dataCollection, process.ProcessType, process.ProcessVariation, _workingDays, process.Date, process.ReceiptDate,
                                                                                          process.InvoiceDueDateOverwritten, process.Payment, process.OfferAvailabilityWeeks, process.ValutaDate, true);
                    process.ExpectedInvoiceDate = ProcessUIController.CalculateExpectedInvoiceDate(_dataCollection, process.ExpectedInvoiceDate, _workingDays);

                    // Old days are flagged rather than removed so that storing them below handles
                    // their deletion.
                    oldWorkingDays.ForEach(owd => owd.IsDeleted = true);

                    updatedEntities.AddRange(oldWorkingDays);
                }
            }

            // Deleted working days are stored first, then the selected processes with their new
            // days.
            StoringProcessor.HandleStorable(updatedEntities);
            StoringProcessor.HandleStorable(_processesSelectionHelper.Where(sh => sh.IsSelected).Select(sh => sh.Content).ToList());

            SplashScreenFactory.StopSplashScreen();
            // Failures surface as exceptions caught in ButtonSave_Click, where the window stays
            // open and Saved stays false.
            return true;
        }

        #region GUI Interaction

        private void DataGridProcesses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The type pattern skips null selections, such as while ItemsSource is cleared.
                if (DataGridProcesses.SelectedItem is SelectionHelper<Process> sh)
                {
                    RerenderDataGridPositions(sh.Content);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    // Saved is set only after Save returns, so a caller reading it after the
                    // window closes sees whether the change was stored.
                    Saved = true;
                    Close();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        #endregion
    }
}
