/*
 * Plans transport for a set of source processes. The user picks processes, filters their positions
 * and drags quantities into transport processes, shipments and packages, which form a process,
 * shipment, package and position hierarchy. Picking a row in one level's grid fills the grid of
 * the next level, remembers the row in a _lastSelected field and sets SelectedObject. That
 * selection decides where drops onto the planned-positions grid land, which print command is
 * enabled and what is shown again after a delete. Most changes end in RefreshDataGrids, which
 * rebuilds the source positions from the processes and the planned packages. Save numbers and
 * stores every transport process in the working set and registers it with the shared data
 * collection.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Helper;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaktionslogik für TransportProcessPlanningWizardHandler.xaml
    /// </summary>
    public partial class TransportProcessPlanningWizardHandler : Window, IWizardHandler<TransportProcess>, IWindow, ISourceObjects<Process>, ICommandPostProcessor
    {
        #region Members

        /// <summary>
        /// Set once in Initialize from DataCollection.CurrentInstance. Every lookup, translation,
        /// configured column set and controller action in this window reads from it.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Source processes being planned. SetSource replaces the list and the chooser appends to
        /// it. The list feeds the source-position list, the hashcode lookups in GetAmount and
        /// GetSourcePosition, and the delay calculation in ShowPlannedPositions.
        /// </summary>
        private List<Process> _processes = new List<Process>();

        /// <summary>
        /// Transport process, shipment or package whose planned positions are currently shown. Only
        /// the ShowPlannedPositions overloads set it. Drops onto the planned grid, the print
        /// commands' CanExecute and the redisplay after a delete all branch on its runtime type.
        /// </summary>
        public object SelectedObject;

        /// <summary>
        /// Each field holds the last row picked in its own grid. The selection handlers clear the
        /// other grids' selection but never these fields, so a field can point to an object outside
        /// the current parent. The edit commands therefore check Contains before using them.
        /// </summary>
        private TransportProcess _lastSelectedProcess;
        private TransportShipment _lastSelectedShipment;
        private TransportPackage _lastSelectedPackage;

        /// <summary>
        /// Working set shown in the transport grid. It holds existing transport processes that
        /// contain a source process, ones built in SetSource and ones created with the New button.
        /// Save stores every entry.
        /// </summary>
        public List<TransportProcess> TransportProcesses { get; set; } = new List<TransportProcess>();
        /// <summary>
        /// Positions of all source processes that passed the type filter in the last
        /// RefreshDataGridSourcePositions, before the hierarchy, planning, date and text filters
        /// run.
        /// </summary>
        private List<Position> Positions = new List<Position>();
        /// <summary>
        /// Final filtered list bound to the source-position grid by the last refresh.
        /// </summary>
        private List<TransportShipmentSourcePosition> SourcePositions = new List<TransportShipmentSourcePosition>();

        /// <summary>
        /// Set to true by Save and by the Yes branch of Window_Closing, and never reset. Once it is
        /// true, closing no longer asks to save.
        /// </summary>
        public bool Saved { get; set; }

        #endregion

        #region Commands

        /// <summary>
        /// Each routed command below is bound to its handler and button in HandleCommandBindings.
        /// The public instances are per window, so each window has its own bindings.
        /// </summary>
        public RoutedCommand CommandSelectSourceProcesses = new RoutedCommand();

        public RoutedCommand CommandNewTransportProcess = new RoutedCommand();
        public RoutedCommand CommandEditTransportProcess = new RoutedCommand();

        public RoutedCommand CommandNewTransportShipment = new RoutedCommand();
        public RoutedCommand CommandEditTransportShipment = new RoutedCommand();

        public RoutedCommand CommandNewTransportPackage = new RoutedCommand();
        public RoutedCommand CommandEditTransportPackage = new RoutedCommand();

        public RoutedCommand CommandSearch = new RoutedCommand();
        public RoutedCommand CommandResetFilter = new RoutedCommand();

        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();

        public RoutedCommand CommandExportTransportProcessPrint = new RoutedCommand();
        public RoutedCommand CommandExportTransportShipmentPrint = new RoutedCommand();
        public RoutedCommand CommandExportTransportPackagePrint = new RoutedCommand();


        /// <summary>
        /// Transport positions whose amount dropped to zero or below when dragged out. They are
        /// already taken out of their packages, so this list is the only path by which Save still
        /// stores them with IsDeleted set.
        /// </summary>
        private List<TransportPosition> removedPositions = new List<TransportPosition>();

        /// <summary>
        /// Wires each routed command to the window's CommandBindings so its Executed handler runs,
        /// and assigns it to its button. It uses the named controls, so it must run after
        /// InitializeComponent. Initialize calls it after the grids are first filled.
        /// </summary>
        private void HandleCommandBindings()
        {
            CommandBinding selectSourceProcessesCommand = new CommandBinding(CommandSelectSourceProcesses, CommandSelectSourceProcesses_Executed, CanSelectSourceProcesses);
            this.CommandBindings.Add(selectSourceProcessesCommand);
            ButtonSelectSourceProcesses.Command = CommandSelectSourceProcesses;

            CommandBinding newTransportProcessCommand = new CommandBinding(CommandNewTransportProcess, CommandNewTransportProcess_Executed);
            this.CommandBindings.Add(newTransportProcessCommand);
            ButtonNewTransportProcess.Command = CommandNewTransportProcess;

            CommandBinding editTransportProcessCommand = new CommandBinding(CommandEditTransportProcess, CommandEditTransportProcess_Executed);
            this.CommandBindings.Add(editTransportProcessCommand);
            ButtonEditTransportProcess.Command = CommandEditTransportProcess;
            // Double-clicking a transport process row opens the editor. The grid is passed as
            // parameter, but the handler reads DataGridTransportProcesses.SelectedItem directly.
            InputBinding editTransportProcessInputBinding = new InputBinding(CommandEditTransportProcess, new MouseGesture(MouseAction.LeftDoubleClick));
            editTransportProcessInputBinding.CommandParameter = DataGridTransportProcesses;
            DataGridTransportProcesses.InputBindings.Add(editTransportProcessInputBinding);

            CommandBinding newTransportShipmentCommand = new CommandBinding(CommandNewTransportShipment, CommandNewTransportShipment_Executed);
            this.CommandBindings.Add(newTransportShipmentCommand);
            ButtonNewTransportShipment.Command = CommandNewTransportShipment;

            CommandBinding editTransportShipmentCommand = new CommandBinding(CommandEditTransportShipment, CommandEditTransportShipment_Executed);
            this.CommandBindings.Add(editTransportShipmentCommand);
            ButtonEditTransportShipment.Command = CommandEditTransportShipment;
            InputBinding editTransportShipmentInputBinding = new InputBinding(CommandEditTransportShipment, new MouseGesture(MouseAction.LeftDoubleClick));
            editTransportShipmentInputBinding.CommandParameter = DataGridTransportShipments;
            DataGridTransportShipments.InputBindings.Add(editTransportShipmentInputBinding);

            CommandBinding newTransportPackageCommand = new CommandBinding(CommandNewTransportPackage, CommandNewTransportPackage_Executed);
            this.CommandBindings.Add(newTransportPackageCommand);
            ButtonNewTransportPackage.Command = CommandNewTransportPackage;

            CommandBinding editTransportPackageCommand = new CommandBinding(CommandEditTransportPackage, CommandEditTransportPackage_Executed);
            this.CommandBindings.Add(editTransportPackageCommand);
            ButtonEditTransportPackage.Command = CommandEditTransportPackage;
            InputBinding editTransportPackageInputBinding = new InputBinding(CommandEditTransportPackage, new MouseGesture(MouseAction.LeftDoubleClick));
            editTransportPackageInputBinding.CommandParameter = DataGridTransportPackages;
            DataGridTransportPackages.InputBindings.Add(editTransportPackageInputBinding);

            // Ship, EditContent and Delete come from shared command classes whose bindings are
            // added here. The grid is passed as command parameter so the shared handlers can reach
            // its selected rows. After Delete runs, OnAfterCommandExecuted redraws the planned
            // positions.
            this.CommandBindings.Add(TransportProcessCommands.ShipBinding);
            ButtonShipTransportProcess.Command = TransportProcessCommands.Ship;
            ButtonShipTransportProcess.Button.CommandParameter = DataGridTransportProcesses;

            this.CommandBindings.Add(TransportPositionCommands.EditContentBinding);
            ButtonEditTransportPositionArticles.Command = TransportPositionCommands.EditContent;
            ButtonEditTransportPositionArticles.Button.CommandParameter = DataGridPlannedPositions;

            InputBinding editContentInputBinding = new InputBinding(TransportPositionCommands.EditContent, new MouseGesture(MouseAction.LeftDoubleClick));
            editContentInputBinding.CommandParameter = DataGridPlannedPositions;
            DataGridPlannedPositions.InputBindings.Add(editContentInputBinding);

            this.CommandBindings.Add(TransportPositionCommands.DeleteBinding);
            ButtonDeleteTransportPosition.Command = TransportPositionCommands.Delete;
            ButtonDeleteTransportPosition.Button.CommandParameter = DataGridPlannedPositions;

            CommandBinding searchCommand = new CommandBinding(CommandSearch, CommandSearch_Executed);
            this.CommandBindings.Add(searchCommand);
            SearchButton.Command = CommandSearch;

            CommandBinding resetFilterCommand = new CommandBinding(CommandResetFilter, CommandResetFilter_Executed);
            this.CommandBindings.Add(resetFilterCommand);
            ResetFilterButton.Command = CommandResetFilter;

            CommandBinding saveCommand = new CommandBinding(CommandSave, CommandSave_Executed);
            this.CommandBindings.Add(saveCommand);
            ButtonSave.Command = CommandSave;

            CommandBinding cancelCommand = new CommandBinding(CommandCancel, CommandCancel_Executed);
            this.CommandBindings.Add(cancelCommand);
            ButtonCancel.Command = CommandCancel;

            CommandBinding applyCommand = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            this.CommandBindings.Add(applyCommand);
            ButtonApply.Command = CommandApply;

            CommandBinding commandExportTransportProcessPrint = new CommandBinding(CommandExportTransportProcessPrint, CommandExportTransportProcessPrint_Executed, CanExecutePrintTransportProcess);
            this.CommandBindings.Add(commandExportTransportProcessPrint);
            ButtonExportTransportProcessPrint.Command = CommandExportTransportProcessPrint;
            CommandBinding commandExportTransportShipmentPrint = new CommandBinding(CommandExportTransportShipmentPrint, CommandExportTransportShipmentPrint_Executed, CanExecutePrintTransportShipment);
            this.CommandBindings.Add(commandExportTransportShipmentPrint);
            ButtonExportTransportShipmentPrint.Command = CommandExportTransportShipmentPrint;
            CommandBinding commandExportTransportPackagePrint = new CommandBinding(CommandExportTransportPackagePrint, CommandExportTransportPackagePrint_Executed, CanExecutePrintTransportPackage);
            this.CommandBindings.Add(commandExportTransportPackagePrint);
            ButtonExportTransportPackagePrint.Command = CommandExportTransportPackagePrint;

            // Ctrl+S applies without closing, Ctrl+Enter saves and closes, and Escape closes
            // through Cancel. Closing can still raise the save question in Window_Closing.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);

        }

        /// <summary>
        /// Makes Apply, and with it Ctrl+S, executable only while ButtonApply is enabled.
        /// Window_Closing also queries this through CommandApply.CanExecute.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ButtonApply.IsEnabled;
        }

        /// <summary>
        /// Each print command is enabled only when SelectedObject has the matching type. Picking a
        /// shipment row switches SelectedObject to that shipment, which disables the process and
        /// package prints until their rows are picked again.
        /// </summary>
        private void CanExecutePrintTransportProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = SelectedObject is TransportProcess;
        }

        private void CanExecutePrintTransportShipment(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = SelectedObject is TransportShipment;
        }

        private void CanExecutePrintTransportPackage(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = SelectedObject is TransportPackage;
        }


        /// <summary>
        /// Clears the text and both date filters and rebuilds the source positions. The selected
        /// subgroup in the tree view is kept, so the hierarchy filter stays in effect.
        /// </summary>
        private void CommandResetFilter_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                TextBoxSearch.Text = string.Empty;
                DatePickerFilterFrom.SelectedDate = null;
                DatePickerFilterTo.SelectedDate = null;
                RefreshDataGridSourcePositions();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Re-runs the full source-position pipeline with the current filter controls. Enter in the
        /// search box does the same.
        /// </summary>
        private void CommandSearch_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                RefreshDataGridSourcePositions();

            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Selecting source processes is always allowed.
        /// </summary>
        private void CanSelectSourceProcesses(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Opens the process chooser limited to selling processes in the Confirmation variation.
        /// The chooser's own filter grid is hidden so the user cannot widen that restriction.
        /// Filter() runs after LambdaFilter is attached so the list is built with the restriction.
        /// </summary>
        private void CommandSelectSourceProcesses_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                ProcessChooseHandler dlg = new ProcessChooseHandler(_dataCollection, false);
                dlg.FilterGrid.Visibility = Visibility.Collapsed;
                dlg.LambdaFilter += p => p.ProcessType == ProcessType.SellingProcess && p.ProcessVariation == ProcessVariation.Confirmation;
                dlg.Filter();
                dlg.Owner = this;
                dlg.ShowDialog();

                // A confirmed choice is appended without duplicates. SetSource runs even when the
                // chooser was cancelled, which reloads warehouses and rebuilds all grids from the
                // current list.
                if (dlg.Saved)
                {
                    _processes.AddUnique(dlg.CurrentProcess);
                }
                SetSource(_processes);

            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        /// <summary>
        /// InitializeComponent must come first because Initialize translates and binds the named
        /// controls it creates.
        /// </summary>
        public TransportProcessPlanningWizardHandler()
        {
            InitializeComponent();
            Initialize(DataCollection.CurrentInstance);
        }

        /// <summary>
        /// Translation and column setup come before the first refresh so the grids have columns
        /// when they are filled. Command bindings are attached after that refresh, and the
        /// warehouse and template combos are filled last.
        /// </summary>
        private void Initialize(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;

            TranslateControls();
            InitializeDataGrids();

            // The New, Edit and Delete buttons of the subgroup tree are hidden, so the tree only
            // serves as a filter for source positions.
            SubGroupTreeViewUserControl.ButtonNew.Visibility = Visibility.Collapsed;
            SubGroupTreeViewUserControl.ButtonEdit.Visibility = Visibility.Collapsed;
            SubGroupTreeViewUserControl.ButtonDelete.Visibility = Visibility.Collapsed;

            SubGroupTreeViewUserControl.Initialize<PositionSubGroup>(dataCollection);
            // Changing the selected subgroup re-filters the source positions through
            // TreeView_SelectionChanged.
            SubGroupTreeViewUserControl.SelectionChanged += TreeView_SelectionChanged;


            // _processes is still empty here, so this first refresh binds empty source and
            // transport lists.
            RefreshDataGrids();

            HandleCommandBindings();

            // The source combo starts with all warehouses. Selecting a source process later
            // replaces this list with that process's source warehouses.
            ComboBoxSourceWarehouse.ItemsSource = _dataCollection.Warehouse;
            ComboBoxNewTransportPackage.ItemsSource = _dataCollection.TransportPackageTemplates;
            // Only export settings marked IsTemplate are offered as starting points for new
            // shipments. RefreshComboBoxExportSettings re-reads the same query later.
            ComboBoxNewTransportShipment.ItemsSource = _dataCollection.TransportExportSettingsTemplates.Where(tp => tp.IsTemplate);
        }

        private void TreeView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                RefreshDataGridSourcePositions();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Public entry point for handing source processes to the wizard. It loads each process's
        /// warehouses and gathers the target warehouses, which can repeat across processes. It then
        /// collects existing transport processes that contain each process. An Order process
        /// without any gets a new transport process with one shipment and one package holding a
        /// copy of every position. All of them join TransportProcesses without duplicates.
        /// </summary>
        public void SetSource(IEnumerable<Process> sourceProcesses)
        {
            _processes = sourceProcesses.ToList();
            TransportProcess createdTransportProcess = null;
            var warehouse = ComboBoxSourceWarehouse.SelectedItem;
            var targetWarehouses = new List<Warehouse>();

            // Process warehouses must be loaded before the second loop, which reads them to choose
            // the new transport process's target warehouse.
            foreach (var process in sourceProcesses)
            {
                process.ProcessWarehouses = _dataCollection.GetProcessWarehousesForProcess(process);
                targetWarehouses.AddRange(ProcessController.GetTargetWarehouses(process));
            }

            ComboBoxNewTransportProcessTargetWarehouse.ItemsSource = targetWarehouses;
            ComboBoxNewTransportProcessTargetWarehouse.Items.Refresh();

            foreach (var process in sourceProcesses)
            {
                var transportProcesses = _dataCollection.TransportProcesses.Where(tp => tp.Processes.Contains(process)).ToList();
                // A transport process is built only for processes in the Order variation that no
                // stored transport process references yet. Others contribute only their existing
                // transport processes.
                if (process.ProcessVariation == ProcessVariation.Order && transportProcesses.Count == 0)
                {
                    createdTransportProcess = new TransportProcess();
                    // The source warehouse is the target warehouse of the first position, or null
                    // when there are no positions. The target is taken from the first process
                    // warehouse with that source, or null if none matches.
                    createdTransportProcess.SourceWarehouse = process.Positions.FirstOrDefault()?.TargetWarehouse;
                    createdTransportProcess.TargetWarehouse = process.ProcessWarehouses.FirstOrDefault(pw => pw.SourceWarehouse == createdTransportProcess.SourceWarehouse)?.TargetWarehouse;
                    createdTransportProcess.Processes.Add(process);
                    var transportShipment = new TransportShipment();
                    var transportPackage = new TransportPackage();
                    foreach (var position in process.Positions)
                    {
                        var transportPosition = new TransportPosition();
                        // The source position's hashcode is the link that GetAmount,
                        // GetSourcePosition and AddAmountToObject use to find the originating
                        // Position again.
                        transportPosition.SourcePositionHashcode = position?.Hashcode;
                        transportPosition.ChargedAmount = position.ChargedAmount;
                        transportPosition.ArticleSummary = position.ArticleSummary;
                        // Only position articles with a non-null Article are carried into the
                        // transport position.
                        transportPosition.Articles = position.Articles.Where(pa => pa.Article != null).Select(pa => pa.Article).ToList();
                        transportPosition.Serials = position.Serials;
                        transportPackage.Positions.Add(transportPosition);

                    }

                    transportShipment.TransportPackages.Add(transportPackage);

                    createdTransportProcess.Shipments.Add(transportShipment);
                    transportProcesses.Add(createdTransportProcess);
                    // Numbers the single package of the new shipment. The same action renumbers a
                    // shipment after a package is added with the New button.
                    ControllerActionExecuter.Execute<CalculateTransportPackageNumberAction, TransportPackage>(transportShipment.TransportPackages);      
                }
                // AddUniqueRange keeps a transport process that references several source
                // processes from appearing twice.
                TransportProcesses.AddUniqueRange(transportProcesses);
            }

            RefreshDataGrids();

            // Selecting the first row raises DataGridSourceProcesses_SelectionChanged, which
            // replaces the source warehouse list. The preselection below therefore runs afterwards
            // so it picks from that list.
            if (sourceProcesses.Any())
                DataGridSourceProcesses.SelectedIndex = 0;

            // The variable is overwritten in the loop, so with several auto-created transport
            // processes only the last one's warehouses are preselected. Setting them filters the
            // transport grid to that pair.
            if (createdTransportProcess != null)
            {
                ComboBoxSourceWarehouse.SelectedItem = createdTransportProcess.SourceWarehouse;
                ComboBoxNewTransportProcessTargetWarehouse.SelectedItem = createdTransportProcess.TargetWarehouse;
            }
        }

        /// <summary>
        /// The three remembered selections are copied first because restoring them below runs the
        /// grids' SelectionChanged handlers. Restoring the process row refills the shipments grid,
        /// which lets the shipment row be restored, and that refills the packages grid. Each
        /// handler clears the other grids' selection, so the deepest level that could be restored
        /// ends up selected.
        /// </summary>
        private void RefreshDataGrids()
        {
            //save selection
            var selectedTransportProcess = _lastSelectedProcess;
            var selectedShipment = _lastSelectedShipment;
            var selectedPackage = _lastSelectedPackage;

            // The source grids are rebuilt before the transport grid. The shipment and package
            // grids are emptied here and refilled only by the selection handlers during the
            // restore below.
            RefreshDataGridSourceProcesses();
            RefreshDataGridSourcePositions();
            RefreshDataGridTransportProcesses();
            RefreshDataGridTransportPackages();
            RefreshDataGridTransportShipments();


            //restore selection
            DataGridTransportProcesses.SelectedItem = selectedTransportProcess;
            DataGridTransportProcesses.Items.Refresh();

            DataGridTransportShipments.SelectedItem = selectedShipment;
            DataGridTransportShipments.Items.Refresh();

            DataGridTransportPackages.SelectedItem = selectedPackage;
            DataGridTransportPackages.Items.Refresh();
        }

        /// <summary>
        /// Leaves the grid empty. ShowShipments refills it when a transport process row is
        /// selected.
        /// </summary>
        private void RefreshDataGridTransportShipments()
        {
            DataGridTransportShipments.ItemsSource = null;
            DataGridTransportShipments.Items.Refresh();
        }


        /// <summary>
        /// Leaves the grid empty. ShowPackages refills it when a shipment row is selected.
        /// </summary>
        private void RefreshDataGridTransportPackages()
        {
            DataGridTransportPackages.ItemsSource = null;
            DataGridTransportPackages.Items.Refresh();
        }

        /// <summary>
        /// Shows only transport processes whose source and target warehouses are the objects
        /// selected in the two combos. With both combos empty, only transport processes with
        /// neither warehouse set are listed.
        /// </summary>
        private void RefreshDataGridTransportProcesses()
        {
            DataGridTransportProcesses.ItemsSource = null;
            DataGridTransportProcesses.ItemsSource = TransportProcesses.Where(tp => tp.SourceWarehouse == ComboBoxSourceWarehouse.SelectedItem && tp.TargetWarehouse == ComboBoxNewTransportProcessTargetWarehouse.SelectedItem);
            DataGridTransportProcesses.Items.Refresh();
        }

        /// <summary>
        /// The grid is unbound and rebound to _processes so processes added to or replacing the
        /// list appear.
        /// </summary>
        private void RefreshDataGridSourceProcesses()
        {
            DataGridSourceProcesses.ItemsSource = null;
            DataGridSourceProcesses.ItemsSource = _processes;
            DataGridSourceProcesses.Items.Refresh();
        }

        /// <summary>
        /// Rebuilds the source-position list in fixed stages. It loads the processes and keeps
        /// their final-revision positions that are not on-site purchases, centralized order
        /// positions or helper positions. These become source positions, filtered by the selected
        /// subgroup, by restricted planning if enabled, and against the planned packages. The date
        /// and name filters run last.
        /// </summary>
        private void RefreshDataGridSourcePositions()
        {
            // Only the first selected group is used, and it becomes null when nothing is selected
            // or the group is not a PositionSubGroup. It is passed to the hierarchy filter as it
            // stands.
            var selectedPositionSubGroup = SubGroupTreeViewUserControl.SelectedGroups?.FirstOrDefault() as PositionSubGroup;

            // Processes are loaded through the controller on every refresh, before their Positions
            // are read below.
            ControllerActionExecuter.Execute<LoadProcessesAction, Process>(_processes, a =>
            {
                a.DataCollection = _dataCollection;
            });

            Positions = _processes.SelectMany(pr => pr.Positions).Where(p => !p.OnSitePurchasing && p.IsLastRevision && !p.UseCentralizedOrderPosition && !p.IsHelperPosition).ToList();

            List<TransportPackage> transportPackages;
            // With a source warehouse chosen, only packages of transport processes leaving that
            // warehouse count as planned. Without one, packages of every transport process in the
            // working set count.
            if (ComboBoxSourceWarehouse.SelectedItem != null)
            {
                transportPackages = TransportProcesses.Where(tp => tp.SourceWarehouse == ComboBoxSourceWarehouse.SelectedItem).SelectMany(tp => tp.Shipments).SelectMany(sh => sh.TransportPackages).ToList();

            }
            else
            {
                transportPackages = TransportProcesses.SelectMany(tp => tp.Shipments).SelectMany(sh => sh.TransportPackages).ToList();
            }

            List<TransportShipmentSourcePosition> positions = ControllerActionExecuter.Execute<GetTransportShipmentSourcePositionForPositionsAction, Position>(Positions).ResultSet.ToList();
            positions = ControllerActionExecuter.Execute<FilterTransportShipmentSourcePositionsForHierarchyAction, TransportShipmentSourcePosition>(positions, a =>
            {
                a.PositionSubGroup = selectedPositionSubGroup;
            }).ResultSet.ToList();


            // The restricted-planning filter runs only when the global setting asks for it. It
            // receives the same package list and the chosen source warehouse.
            if (_dataCollection.IxriNoSettings.RestrictTransportPlanning)
            {
                positions = ControllerActionExecuter.Execute<FilterTransportShipmentSourcePositionsForRestrictedPlanningAction, TransportShipmentSourcePosition>(positions, a =>
                {
                    a.TransportPackages = transportPackages;
                    a.SourceWarehouse = ComboBoxSourceWarehouse.SelectedItem as Warehouse;
                }).ResultSet.ToList();
            }

            // Runs after the hierarchy and restricted-planning filters, with the package list
            // gathered above.
            positions = ControllerActionExecuter.Execute<FilterTransportShipmentSourcePositionsForPlannedAction, TransportShipmentSourcePosition>(positions, a =>
                          {
                              a.TransportPackages = transportPackages;
                          }).ResultSet.ToList();

            if (DatePickerFilterFrom.SelectedDate != null)
            {
                // Keeps positions whose planned installation date is at or after the picked From
                // value.
                positions = positions.Where(sp => sp.Content.PlannedInstallationDate >= DatePickerFilterFrom.SelectedDate.Value).ToList();
            }

            if (DatePickerFilterTo.SelectedDate != null)
            {
                // The To date is stretched to 23:59 of the chosen day, so a position planned at
                // 18:30 on that day still passes.
                var datePickerToDate = DatePickerFilterTo.SelectedDate.Value.Date.AddHours(23).AddMinutes(59);
                positions = positions.Where(sp => sp.Content.PlannedInstallationDate <= datePickerToDate).ToList();
            }

            if (!string.IsNullOrEmpty(TextBoxSearch.Text))
            {
                // Case-insensitive substring match on the position name, applied only when the
                // search box is not empty.
                positions = positions.Where(sp => sp.Content.Name.ToLower().Contains(TextBoxSearch.Text.ToLower())).ToList();
            }


            // The filtered list is kept in SourcePositions and bound to the grid. Unbinding first
            // makes the grid pick up a new list instance.
            SourcePositions = positions;
            DataGridSourcePositions.ItemsSource = null;
            DataGridSourcePositions.ItemsSource = positions;
            DataGridSourcePositions.Items.Refresh();

        }

        /// <summary>
        /// Column sets come from the configuration. Only the source-position and planned-position
        /// grids can start a drag. Five grids accept drops, including the source grid, so planned
        /// amounts can be dragged back.
        /// </summary>
        private void InitializeDataGrids()
        {
            DataGridControls.RenderDataGridColumns(DataGridSourceProcesses, _dataCollection.Configuration.TransportProcessConnectedProcessesColumns);
            DataGridControls.RenderDataGridColumns(DataGridSourcePositions, _dataCollection.Configuration.TransportSourcePositionColumns);
            DataGridControls.RenderDataGridColumns(DataGridTransportShipments, _dataCollection.Configuration.TransportShipmentColumns);
            DataGridControls.RenderDataGridColumns(DataGridTransportProcesses, _dataCollection.Configuration.TransportProcessColumns);
            DataGridControls.RenderDataGridColumns(DataGridTransportPackages, _dataCollection.Configuration.TransportPackageColumns);
            DataGridControls.RenderDataGridColumns(DataGridPlannedPositions, _dataCollection.Configuration.TransportPositionColumns);

            DragDropController.SetDragSource(DataGridSourcePositions, DragStart, DragEnd);
            DragDropController.SetDragSource(DataGridPlannedPositions, DragStart, DragEnd);
            DragDropController.SetDropTarget(DataGridSourcePositions, DropCallback, CanDrop);
            DragDropController.SetDropTarget(DataGridTransportProcesses, DropCallback, CanDrop);
            DragDropController.SetDropTarget(DataGridTransportShipments, DropCallback, CanDrop);
            DragDropController.SetDropTarget(DataGridTransportPackages, DropCallback, CanDrop);
            DragDropController.SetDropTarget(DataGridPlannedPositions, DropCallback, CanDrop);

        }

        /// <summary>
        /// Dispatches a drop by its target grid. For each dragged item it gets a quantity, takes
        /// that amount off the item, and for transport targets adds it to the target object. The
        /// quantity dialog appears only when exactly one item is dragged; with several, each item
        /// moves its whole amount.
        /// </summary>
        private void DropCallback(DragDropData data)
        {
            // Dropping onto the source grid only subtracts from dragged transport positions, which
            // returns those amounts to the pool rebuilt by RefreshDataGrids.
            if (data.Target == DataGridSourcePositions)
            {
                foreach (var d in data.Data)
                {
                    var quant = GetAmount(d, data.Data.Count == 1);
                    RemoveAmountFromSource(d, quant);
                }
                RefreshDataGrids();
            }

            if (data.Target == DataGridTransportProcesses)
            {
                var targetIndex = data.TargetRowIndex;
                // A negative row index means the drop landed outside any row, and the drop is then
                // ignored.
                if (targetIndex >= 0)
                {
                    foreach (var d in data.Data)
                    {
                        var quant = GetAmount(d, data.Data.Count == 1);
                        RemoveAmountFromSource(d, quant);
                        // The target is taken from the grid's Items at the drop row. The process
                        // overload passes the amount on to an anonymous shipment and package
                        // inside that process.
                        AddAmountToObject((TransportProcess)DataGridTransportProcesses.Items[targetIndex], GetSourcePosition(d), quant);
                        RefreshDataGrids();
                    }
                }
            }

            if (data.Target == DataGridTransportShipments)
            {
                var targetIndex = data.TargetRowIndex;
                if (targetIndex >= 0)
                {
                    foreach (var d in data.Data)
                    {
                        var quant = GetAmount(d, data.Data.Count == 1);
                        RemoveAmountFromSource(d, quant);
                        AddAmountToObject((TransportShipment)DataGridTransportShipments.Items[targetIndex], GetSourcePosition(d), quant);
                        RefreshDataGrids();
                    }
                }
            }

            if (data.Target == DataGridTransportPackages)
            {
                var targetIndex = data.TargetRowIndex;
                if (targetIndex >= 0)
                {
                    foreach (var d in data.Data)
                    {
                        var quant = GetAmount(d, data.Data.Count == 1);
                        RemoveAmountFromSource(d, quant);
                        AddAmountToObject((TransportPackage)DataGridTransportPackages.Items[targetIndex], GetSourcePosition(d), quant);
                        RefreshDataGrids();
                    }
                }
            }

            // The planned grid has no row-level target. The amount goes to whichever transport
            // process, shipment or package was selected last through SelectedObject.
            if (data.Target == DataGridPlannedPositions)
            {

                foreach (var d in data.Data)
                {
                    var quant = GetAmount(d, data.Data.Count == 1);
                    RemoveAmountFromSource(d, quant);

                    if (SelectedObject is TransportProcess)
                        AddAmountToObject((TransportProcess)SelectedObject, GetSourcePosition(d), quant);

                    if (SelectedObject is TransportShipment)
                        AddAmountToObject((TransportShipment)SelectedObject, GetSourcePosition(d), quant);

                    if (SelectedObject is TransportPackage)
                        AddAmountToObject((TransportPackage)SelectedObject, GetSourcePosition(d), quant);

                    RefreshDataGrids();
                }
            }

        }

        /// <summary>
        /// Every drop is accepted; DropCallback checks the target grid and row itself.
        /// </summary>
        private bool CanDrop(DragDropData data)
        {
            return true;
        }

        private void DragEnd(DragDropData data)
        {
        }

        private void DragStart(DragDropData data)
        {
        }


        /// <summary>
        /// Looks up display texts by key for the window, headings, buttons, labels and empty-grid
        /// hints. Buttons of the same kind share one key, and the three print buttons differ only
        /// in their tooltip key.
        /// </summary>
        private void TranslateControls()
        {
            var translator = ControlTranslator.Instance(_dataCollection);

            translator.TranslateWindow(this, "TransportPlanningWizard");

            translator.TranslateExpander(ExpanderSourceProcesses, "GridSourceProcesses");
            translator.TranslateTextBlock(TextBlockHeadlineSourcePositions, "GridSourcePositions");
            translator.TranslateTextBlock(TextBlockHeadlineTransportPackage, "GridTransportPackages");
            translator.TranslateTextBlock(TextBlockHeadlineTransportProcesses, "GridTransportProcesses");
            translator.TranslateTextBlock(TextBlockHeadlineTransportShipment, "GridTransportShipments");
            translator.TranslateTextBlock(TextBlockHeadlinePlannedPositions, "GridPlannedPositions");

            translator.TranslateButton(ButtonShipTransportProcess, "ButtonShip");
            translator.TranslateButton(ButtonEditTransportPackage, "ButtonEdit");
            translator.TranslateButton(ButtonEditTransportProcess, "ButtonEdit");
            translator.TranslateButton(ButtonEditTransportShipment, "ButtonEdit");
            translator.TranslateButton(ButtonNewTransportPackage, "ButtonNew");
            translator.TranslateButton(ButtonNewTransportProcess, "ButtonNew");
            translator.TranslateButton(ButtonNewTransportShipment, "ButtonNew");
            translator.TranslateButton(ButtonEditTransportPositionArticles, "ButtonEdit");
            translator.TranslateButton(ButtonDeleteTransportPosition, "ButtonDelete");

            translator.TranslateButton(ButtonCancel, "ButtonCancel");
            translator.TranslateButton(ButtonApply, "ButtonApply");
            translator.TranslateButton(ButtonSave, "ButtonSave");
            translator.TranslateButton(ButtonSelectSourceProcesses, "ButtonSelect");

            translator.TranslateLabel(LabelSourceWarehouse, "FormSourceWarehouse");
            translator.TranslateLabel(LabelTargetWarehouse, "FormTargetWarehouse");
            translator.TranslateLabel(LabelText, "FormText");
            translator.TranslateLabel(LabelPlannedInstallationDate, "FormPlannedInstallationDate");

            translator.TranslateLabel(NoDataLabelSourcePositions, "NoDataFound");
            translator.TranslateLabel(NoDataLabelSourceProcesses, "NoDataFound");
            translator.TranslateLabel(NoDataLabelTransportPackages, "NoDataFound");
            translator.TranslateLabel(NoDataLabelTransportProcesses, "NoDataFound");
            translator.TranslateLabel(NoDataLabelTransportShipments, "NoDataFound");
            translator.TranslateLabel(NoDataLabelPlannedPositions, "NoDataFound");

            translator.TranslateButton(ButtonExportTransportProcessPrint, "ButtonTransportRequiredDocumentsPrint", "TooltipTransportRequiredDocumentsProcessPrint");
            translator.TranslateButton(ButtonExportTransportShipmentPrint, "ButtonTransportRequiredDocumentsPrint", "TooltipTransportRequiredDocumentsShipmentPrint");
            translator.TranslateButton(ButtonExportTransportPackagePrint, "ButtonTransportRequiredDocumentsPrint", "TooltipTransportRequiredDocumentsPackagePrint");
        }


        /// <summary>
        /// For each transport process in the working set it assigns a generic number, stores it,
        /// and adds it, its shipments and its packages to the shared collections without
        /// duplicates. It always returns true. An exception propagates to the calling handler,
        /// which logs it, and Saved then stays false.
        /// </summary>
        public bool Save()
        {
            foreach (var transportProcess in TransportProcesses)
            {
                TransportController.AssignGenericNumber(_dataCollection, transportProcess);

                StoringProcessor.HandleStorable(transportProcess);

                _dataCollection.TransportProcesses.AddUnique(transportProcess);
                _dataCollection.TransportShipments.AddUniqueRange(transportProcess.Shipments);
                _dataCollection.TransportPackages.AddUniqueRange(transportProcess.Shipments.SelectMany(ts => ts.TransportPackages).ToList());
                // This loop sits inside the outer loop, so removed positions are stored only when
                // the working set is not empty, and then once per transport process.
                foreach (var removedPosition in removedPositions)
                {
                    StoringProcessor.HandleStorable(removedPosition);
                }
            }
            Saved = true;
            return true;

        }

        /// <summary>
        /// Prefills a new default transport process with all source processes and the two selected
        /// warehouses, then opens the editor. It joins the working set only if the editor reports
        /// Saved. Selecting it afterwards raises the grid's selection handler.
        /// </summary>
        private void CommandNewTransportProcess_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var sourceWarehouse = ComboBoxSourceWarehouse.SelectedItem as Warehouse;
                var targetWarehouse = ComboBoxNewTransportProcessTargetWarehouse.SelectedItem as Warehouse;

                TransportProcess newObject = new TransportProcess();
                newObject.TransportProcessType = TransportProcessType.Default;
                newObject.Processes.AddRange(_processes);
                newObject.SourceWarehouse = sourceWarehouse;
                newObject.TargetWarehouse = targetWarehouse;

                TransportProcessHandler frm = new TransportProcessHandler(_dataCollection, newObject)
                {
                    Owner = this
                };

                frm.ShowDialog();

                if (frm.Saved)
                {
                    TransportProcesses.Add(newObject);
                    RefreshDataGrids();
                    DataGridTransportProcesses.SelectedItem = newObject;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// The new shipment goes into the last selected transport process. If no process has been
        /// selected yet, the property access throws, the exception is logged and nothing is added.
        /// </summary>
        private void CommandNewTransportShipment_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var transportProcess = _lastSelectedProcess;

                TransportShipment newObject = new TransportShipment();

                // The shipment takes its address from the process's target warehouse when one is
                // set.
                if (transportProcess.TargetWarehouse != null)
                    AddressController.TransferAddress(transportProcess.TargetWarehouse, newObject);

                TransportExportSettingsTemplateHandler frm = new TransportExportSettingsTemplateHandler(_dataCollection)
                {
                    Owner = this,
                };
                // When a template is chosen, a new settings object is filled from it through
                // Clone. It is tied to the shipment by hashcode and handed to the dialog.
                if (ComboBoxNewTransportShipment.SelectedItem != null)
                {
                    var transportExportSettingsTemplate = ComboBoxNewTransportShipment.SelectedItem as TransportExportSettingsTemplate;
                    TransportExportSettingsTemplate settings = new TransportExportSettingsTemplate();
                    transportExportSettingsTemplate.Clone(ref settings);
                    settings.TransportShipmentHashcode = newObject.Hashcode;
                    frm.AugmentForm(settings);
                }
                frm.ShowDialog();
                // The shipment is added only after the dialog is saved, with the dialog's stored
                // settings attached.
                if (frm.Saved)
                {
                    newObject.TransportExportSettings = frm.CurrentStorable;
                    transportProcess.Shipments.Add(newObject);
                    RefreshDataGrids();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        /// <summary>
        /// Adds a package without a dialog to the last selected shipment. Width, height, length,
        /// volume and weight limits come from the chosen template. All packages of the shipment are
        /// then renumbered.
        /// </summary>
        private void CommandNewTransportPackage_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var shipment = _lastSelectedShipment;

                TransportPackage newObject = new TransportPackage();

                if (ComboBoxNewTransportPackage.SelectedItem != null)
                {
                    var tp = ComboBoxNewTransportPackage.SelectedItem as TransportPackageTemplate;
                    newObject.Template = tp;
                    newObject.Width = tp.Width;
                    newObject.Height = tp.Height;
                    newObject.Length = tp.Length;
                    newObject.MaxVolume = tp.MaxVolume;
                    newObject.MaxWeight = tp.MaxWeight;
                }

                shipment.TransportPackages.Add(newObject);
                ControllerActionExecuter.Execute<CalculateTransportPackageNumberAction, TransportPackage>(shipment.TransportPackages);
                RefreshDataGrids();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Edits the row currently selected in the grid, not _lastSelectedProcess. The grids are
        /// refreshed whether or not the editor was saved.
        /// </summary>
        private void CommandEditTransportProcess_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var selectedObject = DataGridTransportProcesses.SelectedItem as TransportProcess;
                if (selectedObject != null)
                {
                    TransportProcessHandler frm = new TransportProcessHandler
                    {
                        Owner = this
                    };
                    frm.AugmentForm(selectedObject);
                    frm.ShowDialog();
                    RefreshDataGrids();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// A stale _lastSelectedShipment that belongs to another process is rejected by the
        /// Contains check, so the editor only opens for a shipment inside the remembered process.
        /// </summary>
        private void CommandEditTransportShipment_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var transportProcess = _lastSelectedProcess;
                var shipment = _lastSelectedShipment;
                if (shipment != null && transportProcess != null && transportProcess.Shipments.Contains(shipment))
                {
                    TransportShipmentGeneralHandler frm = new TransportShipmentGeneralHandler(_dataCollection)
                    {
                        Owner = this,
                        CurrentTransportProcess = transportProcess
                    };
                    frm.AugmentForm(shipment);
                    frm.ShowDialog();
                    RefreshDataGrids();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        /// <summary>
        /// Opens the package editor only when the remembered package lies in the remembered
        /// shipment and that shipment lies in the remembered process. All three objects are passed
        /// to the editor.
        /// </summary>
        private void CommandEditTransportPackage_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var transportProcess = _lastSelectedProcess;
                var shipment = _lastSelectedShipment;
                var package = _lastSelectedPackage;
                if (shipment != null && transportProcess != null && transportProcess.Shipments.Contains(shipment) && shipment.TransportPackages.Contains(package))
                {
                    TransportPackageHandler frm = new TransportPackageHandler(_dataCollection, transportProcess, shipment, package)
                    {
                        Owner = this
                    };
                    frm.AugmentForm(package);
                    frm.ShowDialog();
                    RefreshDataGrids();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Requires a selected transport process and runs Save first. It then gathers the required
        /// documents of every article and article summary in all of its packages' positions. The
        /// print export starts only when at least one document was found; otherwise only the save
        /// has taken place.
        /// </summary>
        private void CommandExportTransportProcessPrint_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (SelectedObject is TransportProcess process && Save() && process != null)
                {

                    var docs = new List<IExportable>();
                    var articles = process.Shipments.SelectMany(shipment => shipment.TransportPackages.SelectMany(package => package.Positions.SelectMany(position => position.Articles))).ToList();
                    var summaries = process.Shipments.SelectMany(shipment => shipment.TransportPackages.SelectMany(package => package.Positions.Select(position => position.ArticleSummary))).ToList();
                    foreach (var article in articles)
                    {
                        docs.AddRange(article.Documents.Where(d => d.IsRequiredDocument));
                    }

                    foreach (var summary in summaries)
                    {
                        docs.AddRange(summary.Documents.Where(d => d.IsRequiredDocument));
                    }

                    if (docs.Count > 0)
                    {
                        ExportHandlerController.ExportPdfPrint(this, _dataCollection, docs, 1, true, TabManager.GetInstantiatedTabManager(), TabManagerTabs.Process.StringValue, true);
                    }
                }

            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }


        /// <summary>
        /// Unlike the process print, this collects required documents from the articles of the
        /// shipment's positions only, not from article summaries. Save also runs first.
        /// </summary>
        private void CommandExportTransportShipmentPrint_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (SelectedObject is TransportShipment shipment && Save() && shipment != null)
                {

                    var docs = new List<IExportable>();
                    var articles = shipment.TransportPackages.SelectMany(package => package.Positions.SelectMany(position => position.Articles)).ToList();
                    foreach (var article in articles)
                    {
                        docs.AddRange(article.Documents.Where(d => d.IsRequiredDocument));
                    }

                    if (docs.Count > 0)
                    {
                        ExportHandlerController.ExportPdfPrint(this, _dataCollection, docs, 1, true, TabManager.GetInstantiatedTabManager(), TabManagerTabs.Process.StringValue, true);
                    }
                }

            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Collects required documents from the articles of the selected package's positions after
        /// saving, and prints them if any exist.
        /// </summary>
        private void CommandExportTransportPackagePrint_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (SelectedObject is TransportPackage package && Save() && package != null)
                {

                    var docs = new List<IExportable>();
                    var articles = package.Positions.SelectMany(position => position.Articles).ToList();
                    foreach (var article in articles)
                    {
                        docs.AddRange(article.Documents.Where(d => d.IsRequiredDocument));
                    }

                    if (docs.Count > 0)
                    {
                        ExportHandlerController.ExportPdfPrint(this, _dataCollection, docs, 1, true, TabManager.GetInstantiatedTabManager(), TabManagerTabs.Process.StringValue, true);
                    }
                }

            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Saves and keeps the window open. Because Saved is now true, closing later skips the save
        /// question.
        /// </summary>
        private void CommandApply_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Save();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Close raises Window_Closing, which may ask whether to save and can cancel the close.
        /// </summary>
        private void CommandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Close is skipped when Save throws, so the window stays open and the exception is logged.
        /// </summary>
        private void CommandSave_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {

                Save();
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }



        /// <summary>
        /// Asks to save only when both save commands can execute, the current user has the question
        /// enabled and nothing was saved yet. Yes saves and closes, Cancel keeps the window open,
        /// and No closes without saving.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (CommandSave.CanExecute(null, null) && CommandApply.CanExecute(null, null) && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                {
                    var dialogResult = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSaveProcess"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseProcess"));
                    if (dialogResult == MessageBoxResult.Yes)
                    {
                        if (Save())
                            Saved = true;
                        else
                            e.Cancel = true;
                    }
                    else if (dialogResult == MessageBoxResult.Cancel)
                    {
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Stops the splash screen and brings this window to the front once it is loaded.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen();
                this.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }

        }

        /// <summary>
        /// Hands focus back to the owner window, if any, after this window closes.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                if (Owner != null)
                    Owner.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }

        }

        /// <summary>
        /// Rebinds the shipment grid to the given sequence. Only the process selection handler
        /// calls it.
        /// </summary>
        public void ShowShipments(IEnumerable<TransportShipment> shipments)
        {
            DataGridTransportShipments.ItemsSource = null;
            DataGridTransportShipments.ItemsSource = shipments;
            DataGridTransportShipments.Items.Refresh();
        }

        /// <summary>
        /// Rebinds the package grid to the given sequence. Only the shipment selection handler
        /// calls it.
        /// </summary>
        public void ShowPackages(IEnumerable<TransportPackage> packages)
        {
            DataGridTransportPackages.ItemsSource = null;
            DataGridTransportPackages.ItemsSource = packages;
            DataGridTransportPackages.Items.Refresh();
        }

        /// <summary>
        /// Runs the delay-status action for each non-deleted position. It passes the last selected
        /// process's shipping date and the position's own shipment, package and export settings.
        /// Those back-references come from SetPositionVars, so a process must have been shown
        /// earlier.
        /// </summary>
        public void ShowPlannedPositions(IEnumerable<TransportPosition> positions)
        {
            foreach (var position in positions.Where(p => !p.IsDeleted))
            {
                ControllerActionExecuter.Execute<CalculateTransportPositionDelayStatusAction, TransportPosition>(new List<TransportPosition>() { position }, a =>
                {
                    a.DataCollection = _dataCollection;
                    a.CurrentTransportProcess = _lastSelectedProcess;
                    a.CurrentShipment = position.TransportShipment;
                    a.TransportPackage = position.TransportPackage;
                    a.StartTime = _lastSelectedProcess.ShippingDate;
                    a.ExportSettings = position.TransportShipment.TransportExportSettings;
                    a.AllPositions = _processes.SelectMany(pr => pr.Positions).ToList();
                });
            }


            DataGridPlannedPositions.ItemsSource = null;
            // Deleted positions are filtered out again for display, so a position marked IsDeleted
            // by RemoveAmountFromSource disappears from the grid.
            DataGridPlannedPositions.ItemsSource = positions.Where(p => !p.IsDeleted);
            DataGridPlannedPositions.Items.Refresh();
        }

        /// <summary>
        /// Marks the package as the active level and shows its non-deleted positions.
        /// </summary>
        public void ShowPlannedPositions(TransportPackage transportPackage)
        {
            SelectedObject = transportPackage;
            ShowPlannedPositions(transportPackage.Positions.Where(p => !p.IsDeleted).ToList());
        }
        /// <summary>
        /// Marks the shipment as the active level and shows the positions of all its packages.
        /// </summary>
        public void ShowPlannedPositions(TransportShipment transportShipment)
        {
            SelectedObject = transportShipment;
            ShowPlannedPositions(transportShipment.TransportPackages.SelectMany(tp => tp.Positions));
        }
        /// <summary>
        /// SetPositionVars runs before display because the delay calculation reads each position's
        /// shipment and package references.
        /// </summary>
        public void ShowPlannedPositions(TransportProcess transportProcess)
        {
            SelectedObject = transportProcess;
            SetPositionVars(transportProcess);
            ShowPlannedPositions(transportProcess.Shipments.SelectMany(ts => ts.TransportPackages).SelectMany(tp => tp.Positions));
        }

        /// <summary>
        /// Walks process, shipments, packages and positions, and sets on every position the
        /// process, shipment and package that contain it.
        /// </summary>
        public static void SetPositionVars(TransportProcess process)
        {
            foreach (var shipment in process.Shipments)
            {
                foreach (var package in shipment.TransportPackages)
                {
                    foreach (var position in package.Positions)
                    {
                        position.TransportProcess = process;
                        position.TransportShipment = shipment;
                        position.TransportPackage = package;
                    }
                }
            }
        }

        /// <summary>
        /// Re-reads the IsTemplate export settings so templates added in the meantime appear in the
        /// new-shipment combo.
        /// </summary>
        private void RefreshComboBoxExportSettings()
        {
            var templates = _dataCollection.TransportExportSettingsTemplates.Where(t => t.IsTemplate);
            ComboBoxNewTransportShipment.ItemsSource = null;
            ComboBoxNewTransportShipment.ItemsSource = templates;
            ComboBoxNewTransportShipment.Items.Refresh();
        }

        /// <summary>
        /// Remembers the process, clears the shipment and package selection so only one level is
        /// active, shows all planned positions of the process and its shipments, and refreshes the
        /// template combo.
        /// </summary>
        private void DataGridTransportProcesses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {

                if (DataGridTransportProcesses.SelectedItem is TransportProcess selectedProcess)
                {
                    _lastSelectedProcess = selectedProcess;
                    DataGridTransportPackages.SelectedItem = null;
                    DataGridTransportShipments.SelectedItem = null;
                    ShowPlannedPositions(selectedProcess);
                    ShowShipments(selectedProcess.Shipments);
                    RefreshComboBoxExportSettings();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Remembers the shipment, clears the other two grids' selection, and shows the shipment's
        /// planned positions and its packages.
        /// </summary>
        private void DataGridTransportShipments_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (DataGridTransportShipments.SelectedItem is TransportShipment selectedShipment)
                {
                    _lastSelectedShipment = selectedShipment;
                    DataGridTransportPackages.SelectedItem = null;
                    DataGridTransportProcesses.SelectedItem = null;
                    ShowPlannedPositions(selectedShipment);
                    ShowPackages(selectedShipment.TransportPackages);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Remembers the package, clears the other two grids' selection and shows only this
        /// package's positions.
        /// </summary>
        private void DataGridTransportPackages_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (DataGridTransportPackages.SelectedItem is TransportPackage selectedPackage)
                {
                    _lastSelectedPackage = selectedPackage;
                    DataGridTransportProcesses.SelectedItem = null;
                    DataGridTransportShipments.SelectedItem = null;
                    ShowPlannedPositions(selectedPackage);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }

        }



        /// <summary>
        /// An amount dropped on a process goes into its anonymous shipment. If none exists, one is
        /// created labelled with the NoAssignment translation and addressed to the process's target
        /// warehouse when one is set. From there the amount goes on to the shipment overload.
        /// </summary>
        private void AddAmountToObject(TransportProcess process, Position sourcePosition, int quantity)
        {
            TransportShipment explicitTransportShipment = process.Shipments.FirstOrDefault(ts => ts.IsAnonymous);

            if (explicitTransportShipment == null)
            {
                explicitTransportShipment = new TransportShipment();

                if (process.TargetWarehouse != null)
                    AddressController.TransferAddress(process.TargetWarehouse, explicitTransportShipment);

                explicitTransportShipment.IsAnonymous = true;
                explicitTransportShipment.Identifier = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoAssignment");
                process.Shipments.Add(explicitTransportShipment);
            }

            AddAmountToObject(explicitTransportShipment, sourcePosition, quantity);
        }

        /// <summary>
        /// Routes the amount into the shipment's anonymous package, creating one labelled
        /// NoAssignment if needed. Every drop on a shipment or process therefore ends in an
        /// anonymous package.
        /// </summary>
        private void AddAmountToObject(TransportShipment shipment, Position sourcePosition, int quantity)
        {
            TransportPackage explicitTransportPackage = shipment.TransportPackages.FirstOrDefault(tp => tp.IsAnonymous);

            if (explicitTransportPackage == null)
            {
                explicitTransportPackage = new TransportPackage();
                explicitTransportPackage.IsAnonymous = true;
                explicitTransportPackage.Identifier = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoAssignment");
                shipment.TransportPackages.Add(explicitTransportPackage);
            }

            AddAmountToObject(explicitTransportPackage, sourcePosition, quantity);
        }


        /// <summary>
        /// Adding to a package marked Packed sets it back to Unclear and stores a notification
        /// reminder. The amount is added to the package's non-deleted position with the same source
        /// hashcode, or to a new one carrying the article summary. For example, an existing 3 plus
        /// a dropped 2 gives 5.
        /// </summary>
        private void AddAmountToObject(TransportPackage transportPackage, Position sourcePosition, int quantity)
        {

            if (transportPackage.Status == TransportPackageStatus.Packed)
            {
                transportPackage.Status = TransportPackageStatus.Unclear;

                SettingsReminderSettingName reminderName = SettingsReminderSettingName.TransportPackageStatusChanged;
                string headline = _dataCollection.Configuration.TranslationCollection.GetTranslation("ReminderTransportPackageStatusChangedHeadline");
                string content = _dataCollection.Configuration.TranslationCollection.GetTranslation("ReminderTransportPackageStatusChangedContent");
                CyraRex.Controller.ReminderController.CreateAndStoreReminderForReminderSettings(DataCollection.CurrentInstance, ReminderType.Notification, headline, null, content, reminderName);
            }

            var explicitPositionForProcess = transportPackage.Positions.FirstOrDefault(tp => tp.SourcePositionHashcode == sourcePosition.Hashcode && !tp.IsDeleted);

            if (explicitPositionForProcess == null)
            {
                explicitPositionForProcess = new TransportPosition();
                explicitPositionForProcess.ArticleSummary = sourcePosition.ArticleSummary;
                transportPackage.Positions.Add(explicitPositionForProcess);
            }

            // The package's SourceProcess is overwritten by every drop, so it reflects the process
            // of the most recently added position.
            transportPackage.SourceProcess = sourcePosition.Process;
            explicitPositionForProcess.SourcePositionHashcode = sourcePosition.Hashcode;
            explicitPositionForProcess.ChargedAmount += quantity;
            explicitPositionForProcess.HasChanged = true;

            transportPackage.HasChanged = true;

            RefreshDataGrids();
        }

        /// <summary>
        /// Returns how much of a dragged item to move. A source-list item yields its Position and a
        /// transport position its source Position found by hashcode, each with its own charged
        /// amount as the maximum. Without asking, the whole amount is returned truncated to int, so
        /// 2.5 becomes 2. When asking, the quantity dialog is bounded by that maximum, and
        /// cancelling or finding no position returns 0.
        /// </summary>
        private int GetAmount(object draggedObject, bool askQuantity)
        {
            decimal maxAmount = default;
            Position position = null;

            if (draggedObject is TransportShipmentSourcePosition)
            {
                position = (draggedObject as TransportShipmentSourcePosition).Content;
                maxAmount = (draggedObject as TransportShipmentSourcePosition).ChargedAmount;

                if (!askQuantity)
                    return (int)(draggedObject as TransportShipmentSourcePosition).ChargedAmount;
            }

            if (draggedObject is TransportPosition)
            {
                string hashcode = (draggedObject as TransportPosition).SourcePositionHashcode;
                foreach (var processPos in _processes)
                {

                    // Stops at the first source process whose Positions indexer yields a position
                    // for the hashcode.
                    position = processPos.Positions[hashcode];
                    if (position != null)
                        break;
                }
                
                maxAmount = (draggedObject as TransportPosition).ChargedAmount;

                if (!askQuantity)
                    return (int)(draggedObject as TransportPosition).ChargedAmount;
            }

            if (position != null)
            {
                TransportShipmentArticleQuantityHandler frm = new TransportShipmentArticleQuantityHandler(_dataCollection)
                {
                    Owner = this
                };

                frm.AugmentForm(position, position.ArticleSummary, maxAmount);

                frm.ShowDialog();
                if (!frm.Saved)
                    return 0;

                return (int)frm.ChargedAmount;

            }

            return 0;

        }

        /// <summary>
        /// Resolves a dragged item to the Position it came from: directly for source-list items, by
        /// hashcode search for transport positions. It returns null when nothing matches or the
        /// object is of another type.
        /// </summary>
        private Position GetSourcePosition(object draggedObject)
        {

            if (draggedObject is TransportShipmentSourcePosition)
            {
                return (draggedObject as TransportShipmentSourcePosition).Content;
            }

            if (draggedObject is TransportPosition)
            {
                string hashcode = (draggedObject as TransportPosition).SourcePositionHashcode;
                foreach (var processPos in _processes)
                {

                    var position = processPos.Positions[hashcode];
                    if (position != null)
                        return position;
                }
            }

            return null;

        }

        /// <summary>
        /// Only dragged transport positions lose amount here; source-list items are left as they
        /// are, because RefreshDataGrids rebuilds the source list. For example, 5 minus 2 leaves 3.
        /// 5 minus 5 leaves 0, which marks the position deleted, removes it from every package that
        /// holds it and keeps it for Save.
        /// </summary>
        private void RemoveAmountFromSource(object draggedObject, int quantity)
        {
            if (draggedObject is TransportPosition)
            {
                var position = draggedObject as TransportPosition;
                position.ChargedAmount -= quantity;
                if (position.ChargedAmount <= 0)
                {
                    position.IsDeleted = true;
                    removedPositions.Add(position);
                    foreach (var process in TransportProcesses)
                    {
                        foreach (var shipment in process.Shipments)
                        {
                            foreach (var package in shipment.TransportPackages)
                            {

                                if (package.Positions.Contains(position))
                                {
                                    package.Positions.Remove(position);
                                }
                            }
                        }
                    }

                }
                RefreshDataGrids();

            }
        }

        /// <summary>
        /// Enter in the search box re-runs the source-position filter, the same as the search
        /// button.
        /// </summary>
        private void TextBoxSearch_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return || e.Key == Key.Return)
                    RefreshDataGridSourcePositions();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Recounts the positions per subgroup of the chosen process and shows its subgroups in the
        /// tree. The source warehouse combo is limited to that process's process-warehouse sources.
        /// </summary>
        private void DataGridSourceProcesses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (DataGridSourceProcesses.SelectedItem is Process selectedProcess)
                {
                    PositionController.CalculatePositionCountForSubGroups(selectedProcess.PositionSubGroups, selectedProcess.Positions);
                    SubGroupTreeViewUserControl.AugmentForm(selectedProcess.PositionSubGroups);
                    ComboBoxSourceWarehouse.ItemsSource = selectedProcess.ProcessWarehouses.Select(pw => pw.SourceWarehouse);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Limits the target warehouse combo to the targets paired with the chosen source in the
        /// selected process's warehouse list. Nothing happens without a selected source process.
        /// </summary>
        private void ComboBoxSourceWarehouse_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (DataGridSourceProcesses.SelectedItem is Process selectedProcess)
                {
                    ComboBoxNewTransportProcessTargetWarehouse.ItemsSource = selectedProcess.ProcessWarehouses.Where(pw => pw.SourceWarehouse == ComboBoxSourceWarehouse.SelectedItem).Select(pw => pw.TargetWarehouse);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Changing the target warehouse re-filters the transport process grid by the current
        /// source and target pair.
        /// </summary>
        private void ComboBoxNewTransportProcessTargetWarehouse_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                RefreshDataGridTransportProcesses();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// After a position is deleted, the planned positions of the currently selected process,
        /// shipment or package are shown again.
        /// </summary>
        public void OnAfterCommandExecuted(ICommand command, CommandPostProcessorArgs e)
        {
            try
            {
                // Only Delete is handled. The ShowPlannedPositions overload matching
                // SelectedObject's type reloads the positions, and deleted ones are filtered out
                // there.
                if (command == TransportPositionCommands.Delete)
                {
                    if (SelectedObject is TransportProcess selectedProcess)
                        ShowPlannedPositions(selectedProcess);
                    else if (SelectedObject is TransportShipment selectedShipment)
                        ShowPlannedPositions(selectedShipment);
                    else if (SelectedObject is TransportPackage selectedPackage)
                        ShowPlannedPositions(selectedPackage);
                }

            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex);
            }
        }
    }
}
