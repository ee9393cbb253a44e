/*
 * Shows the crew and transport resources used by a process's positions in two sidebar data grids,
 * each with its own context menu. Initialize stores the owner window and data collection,
 * translates the labels, rebuilds the columns of both grids from configuration and binds the
 * commands. It must run before any render or command, because every handler reads those stored
 * fields. Rendering hands the positions to the process controller, which returns the table entries
 * for each grid. The select commands are gated by a single-row selection and a read right checked
 * against the current user's combined rights bit mask. A double-click shows a validation popup
 * when no crew or transport is assigned, and otherwise executes the edit command.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using CyraRex.ContextMenu;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Documents;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models;

namespace CyraRex.Sidebar
{
    /// <summary>
    /// Interaction logic for ProcessEmploymentSidebarDetails.xaml
    /// </summary>
    public partial class ProcessEmploymentSidebarDetails : UserControl
    {
        private DataCollection _dataCollection;
        private Window _owner;

        public Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();

        public RoutedCommand CommandSelectCrew = new RoutedCommand();
        public RoutedCommand CommandEditCrew = new RoutedCommand();
        public RoutedCommand CommandSelectTransport = new RoutedCommand();
        public RoutedCommand CommandEditTransport = new RoutedCommand();

        private ResourcesContextMenu _contextMenu;
        /// <summary>
        /// Holds the crew and transport menus built in HandleCommandBindings, so that
        /// CleanUpGarbage can later strip their commands.
        /// </summary>
        public List<System.Windows.Controls.ContextMenu> _contextMenus = new List<System.Windows.Controls.ContextMenu>();

        public ProcessEmploymentSidebarDetails()
        {
            InitializeComponent();
        }

        //Initialize the Data
        public void Initialize(Window owner, DataCollection dataCollection)
        {
            _owner = owner;
            _dataCollection = dataCollection;

            //translate control
            TranslateControls();

            //initialize the transport datagrid
            InitializeDataGridTransport();

            //initialize the crew datagrid
            InitializeDataGridCrew();

            //commandbindings
            HandleCommandBindings();
        }


        private void InitializeDataGridTransport()
        {
            // Columns are cleared first, so the grid is left with only the columns rendered from
            // the current configuration.
            DataGridTransport.Columns.Clear();


            DataGridControls.RenderDataGridColumns(DataGridTransport, _dataCollection.Configuration.EmploymentSidebarTransportColumns);
            
        }


        private void InitializeDataGridCrew()
        {
            DataGridCrew.Columns.Clear();

            DataGridControls.RenderDataGridColumns(DataGridCrew, _dataCollection.Configuration.EmploymentSidebarCrewColumns);
            
        }

        public void TranslateControls()
        {
            CultureControls.InitializeCulture(_dataCollection);


            ControlTranslator controlTranslator = ControlTranslator.Instance(_dataCollection);
            controlTranslator.TranslateLabel(LabelCrew, "Crew");
            controlTranslator.TranslateLabel(LabelTransport, "Transport");
            // Each grid has its own empty-data label, and both labels use the same translation
            // key.
            NoDataLabelTransport.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
            NoDataLabelCrew.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }

        //reset
        public void ResetExpanderContentDetails()
        {
            this.DataGridCrew.ItemsSource = null;
            this.DataGridTransport.ItemsSource = null;
        }

        //Multi-Object Selection
        public void RenderExpanderContentDetails(Process process)
        {
            //set up the crew and transport datagrid
            RenderExpanderContentDetails(process.Positions);
        }


        public void RenderExpanderContentDetails(IEnumerable<Position> positions)
        {
            //set up the crew and transport datagrid
            RenderDataGridCrew(positions);
            RenderDataGridTransport(positions);

        }

        /// <summary>
        /// Setup the DataGridTransport
        /// </summary>
        private void RenderDataGridTransport(IEnumerable<Position> positions)
        {
            List<TableEntry> entries = ProcessController.GetPhysicalTransportsForProcess(positions);
            DataGridTransport.ItemsSource = entries;
        }

        /// <summary>
        /// Setup the DataGridCrew
        /// </summary>
        private void RenderDataGridCrew(IEnumerable<Position> positions)
        {
            List<TableEntry> entries = ProcessController.GetPhysicalCrewsForProcess(positions);
            DataGridCrew.ItemsSource = entries;
        }

        //handle the binding of commands and their respective context menu entry
        private void HandleCommandBindings()
        {
            //select Crew in Crewbaum
            CommandBinding commandBindingSelectCrew = new CommandBinding(CommandSelectCrew, this.SelectCrew, this.CanSelectCrew);
            this.CommandBindings.Add(commandBindingSelectCrew);
            this._commandCollection.Add("CommandSelectCrew", CommandSelectCrew);

            //select Transport in Transportbaum
            CommandBinding commandBindingSelectTransport = new CommandBinding(CommandSelectTransport, this.SelectTransport, this.CanSelectTransport);
            this.CommandBindings.Add(commandBindingSelectTransport);
            this._commandCollection.Add("CommandSelectTransport", CommandSelectTransport);

            // The menus are built after both commands are registered, so the dictionary passed in
            // holds both keys. Each grid gets its own menu, and both menus are kept in the list
            // for cleanup.
            _contextMenu = new ResourcesContextMenu(_dataCollection, this._commandCollection);
            System.Windows.Controls.ContextMenu crewContextMenu = _contextMenu.GetContextMenuEmploymentSidebarCrew(this);
            System.Windows.Controls.ContextMenu transportContextMenu = _contextMenu.GetContextMenuEmploymentSidebarTransport(this);
            this._contextMenus.Add(crewContextMenu);
            this._contextMenus.Add(transportContextMenu);
            this.DataGridCrew.ContextMenu = crewContextMenu;
            this.DataGridTransport.ContextMenu = transportContextMenu;
        }

        private void SelectCrew(object sender, ExecutedRoutedEventArgs e)
        {

            TableEntry selectedTableEntry = (TableEntry)DataGridCrew.SelectedItem;

            // The selected entry's crew, not the entry itself, is passed to the tab manager.
            TabManager.SelectCrew(_owner, _dataCollection, selectedTableEntry.Crew);
        }

        private void SelectTransport(object sender, ExecutedRoutedEventArgs e)
        {
            TableEntry selectedTableEntry = (TableEntry)DataGridTransport.SelectedItem;
            TabManager.SelectTransport(_owner, _dataCollection, selectedTableEntry.Transport);
        }

        private void CanSelectCrew(object sender, CanExecuteRoutedEventArgs e)
        {
            // The command is enabled only when exactly one row is selected, that entry has a crew,
            // and the user holds the CREW READ right. With two rows selected, Count is 2 and the
            // command is disabled. The && chain stops at the count test, so the cast never runs on
            // an empty selection.
            e.CanExecute = DataGridCrew.SelectedItems.Count == 1 && ((TableEntry)DataGridCrew.SelectedItem).Crew != null && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "CREW", "READ");
        }

        private void CanEditCrew(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridCrew.SelectedItems.Count == 1 && ((TableEntry)DataGridCrew.SelectedItem).Crew != null && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "CREW", "EDIT");
        }

        private void CanSelectTransport(object sender, CanExecuteRoutedEventArgs e)
        {
            // Unlike the crew check, this one tests only the selection count and the TRANSPORT
            // READ right, not whether the entry has a transport.
            e.CanExecute = DataGridTransport.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TRANSPORT", "READ");
        }

        private void CanEditTransport(object sender, CanExecuteRoutedEventArgs e)
        {
            // Follows the same pattern as CanEditCrew but checks the entry's transport and the
            // TRANSPORT EDIT right.
            e.CanExecute = DataGridTransport.SelectedItems.Count == 1 && ((TableEntry)DataGridTransport.SelectedItem).Transport != null && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TRANSPORT", "EDIT");
        }

        private void DataGridCrew_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Any exception raised while reading the selection or executing the command is caught
            // and logged against this control instead of leaving the event handler.
            try
            {
                if (((TableEntry)DataGridCrew.SelectedItem).Crew == null)
                {
                    // The popup uses the static current data collection instance rather than the
                    // stored field.
                    PopupControls.ShowValidationErrorPopup(_owner, DataCollection.CurrentInstance, DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ErrorMessageNoCrewAssigned"));
                }
                else
                {
                    // With a null target the edit command is routed from the element that has
                    // keyboard focus.
                    CommandEditCrew.Execute(null, null);
                }
            }
            catch (Exception exc)
            {
                exc.Log(this);
            }
        }

        private void DataGridTransport_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (((TableEntry)DataGridTransport.SelectedItem).Transport == null)
                {
                    PopupControls.ShowValidationErrorPopup(_owner, DataCollection.CurrentInstance, DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ErrorMessageNoTransportAssigned"));
                }
                else
                {
                    CommandEditTransport.Execute(null, null);
                }
            }
            catch (Exception exc)
            {
                exc.Log(this);
            }
        }

        //clean up unnecessary CommandBindings
        public void CleanUpGarbage()
        {
            // The stored menus are cleared recursively in the same way as elsewhere in the
            // sidebar, and the list is emptied so a repeated call does nothing.
            foreach (System.Windows.Controls.ContextMenu cm in this._contextMenus)
            {
                Auxiliaries.ClearCommandsForItemCollectionRecursive(cm.Items);
            }
            this._contextMenus.Clear();
        }
    }
}
