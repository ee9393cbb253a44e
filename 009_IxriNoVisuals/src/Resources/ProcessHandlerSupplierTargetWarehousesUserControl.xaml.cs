/*
 * Edits and saves the list of target warehouses linked to one process. Initialize must run first:
 * it keeps the owner window and data collection, builds the grid columns from configuration, wires
 * the add and delete commands and translates the labels. AugmentForm then loads the process's
 * entries from the shared data collection and resolves each entry's warehouse by hashcode. Add and
 * delete change only the two in-memory lists. Save stores both lists, updates the process and the
 * shared collection, then replaces the entries of every other active process in the same order
 * network with copies.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.NodeNetwork;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaktionslogik für ProcessHandlerSupplierTargetWarehousesUserControl.xaml
    /// </summary>
    public partial class ProcessHandlerSupplierTargetWarehousesUserControl : UserControl, IValidatable
    {
        /// <summary>
        /// Set by Initialize and used by translation, column rendering, AugmentForm and Save; until
        /// Initialize runs it is null and those calls fail.
        /// </summary>
        private DataCollection _dataCollection;
        private Window _owner;

        public Process CurrentStorable { get; set; }

        /// <summary>
        /// Backs the grid. After AugmentForm it is the same list object as
        /// CurrentStorable.ProcessSupplierTargetWarehouses, so adding or removing here changes the
        /// process's list at once.
        /// </summary>
        public List<ProcessSupplierTargetWarehouse> ProcessSupplierTargetWarehouses = new List<ProcessSupplierTargetWarehouse>();
        /// <summary>
        /// Rows removed in the grid, already flagged IsDeleted, kept until Save passes them to
        /// StoringProcessor.
        /// </summary>
        public List<ProcessSupplierTargetWarehouse> DeletedProcessSupplierTargetWarehouses = new List<ProcessSupplierTargetWarehouse>();

        public RoutedCommand CommandAddConnection = new RoutedCommand();
        public RoutedCommand CommandDeleteConnection = new RoutedCommand();

        private void HandleCommandBindings()
        {
            CommandBinding commandAddConnection = new CommandBinding(CommandAddConnection, CommandAddConnection_Executed);
            this.CommandBindings.Add(commandAddConnection);
            this.ButtonAddConnection.Command = CommandAddConnection;

            // The CanExecute handler keeps the delete button disabled while no grid row is
            // selected.
            CommandBinding commandDeleteConnection = new CommandBinding(CommandDeleteConnection, CommandDeleteConnection_Executed, CanDeleteConnection);
            this.CommandBindings.Add(commandDeleteConnection);
            this.ButtonDeleteConnection.Command = CommandDeleteConnection;
        }

        private void CanDeleteConnection(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItem != null;
        }
        private void CommandDeleteConnection_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Only an OK answer continues, and the row is read from the grid selection after
                // the dialog closes.
                if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration,
                       _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessWarehouseConnection")) == MessageBoxResult.OK)
                {
                    ProcessSupplierTargetWarehouse item = DataGrid.SelectedItem as ProcessSupplierTargetWarehouse;
                    if (item != null)
                    {
                        // The entry is flagged and moved to the deleted list, so Save hands it to
                        // StoringProcessor with IsDeleted already set.
                        item.IsDeleted = true;
                        ProcessSupplierTargetWarehouses.Remove(item);
                        DeletedProcessSupplierTargetWarehouses.Add(item);
                    }
                    RefreshDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandAddConnection_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                ProcessSupplierTargetWarehouse constra = new ProcessSupplierTargetWarehouse();
                // The combo box selection is cast with as, so Warehouse is null when nothing is
                // selected. ProcessHashcode is left unset here; Save assigns it.
                constra.Warehouse = ComboBoxTargetWarehouse.SelectedItem as Warehouse;
                constra.IsStored = false;
                constra.IsLoaded = true;
                ProcessSupplierTargetWarehouses.Add(constra);
                RefreshDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        public void RefreshDataGrid()
        {
            // The list object stays the same and List raises no change events, so clearing
            // ItemsSource first makes the grid rebind to it.
            DataGrid.ItemsSource = null;
            DataGrid.ItemsSource = ProcessSupplierTargetWarehouses;
            DataGrid.Items.Refresh();
        }
        public ProcessHandlerSupplierTargetWarehousesUserControl()
        {
            InitializeComponent();
        }

        public void Initialize(Window owner, DataCollection dataCollection)
        {
            _owner = owner;
            _dataCollection = dataCollection;

            // Columns are cleared first so a second Initialize call does not render them twice.
            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.ProcessSupplierTargetWarehouseColumns, true);

            this.HandleCommandBindings();
            this.TranslateControls();
        }

        private void TranslateControls()
        {
            ControlTranslator _controlTranslator = ControlTranslator.Instance(_dataCollection);

            _controlTranslator.TranslateButton(this.ButtonDeleteConnection, "ButtonDelete");
            _controlTranslator.TranslateButton(this.ButtonAddConnection, "ButtonAdd");

            _controlTranslator.TranslateLabel(this.LabelTo, "FormTo");
        }

        public bool IsReadOnly { get; private set; }

        public void SetWarehouses(List<Warehouse> warehouses)
        {
            // Distinct drops repeated warehouses using Warehouse's equality and is evaluated
            // lazily when the combo box enumerates it.
            this.ComboBoxTargetWarehouse.ItemsSource = warehouses.Distinct();
            this.ComboBoxTargetWarehouse.Items.Refresh();
        }

        public void EnableReadOnlyForm(bool isReadOnly)
        {
            // Only the grid is switched; IsReadOnly records the state for callers.
            this.IsReadOnly = isReadOnly;
            this.DataGrid.IsEnabled = !isReadOnly;
        }

        public void AugmentForm(Process process)
        {
            this.CurrentStorable = process;
            // Replaces the process's list with the shared entries whose ProcessHashcode matches.
            // The objects are shared with _dataCollection, not copied.
            this.CurrentStorable.ProcessSupplierTargetWarehouses = _dataCollection.ProcessSupplierTargetWarehouses
                .Where(pstw => pstw.ProcessHashcode == process.Hashcode).ToList();

            this.ProcessSupplierTargetWarehouses = this.CurrentStorable.ProcessSupplierTargetWarehouses;

            foreach (var pstw in ProcessSupplierTargetWarehouses)
            {
                // Entries without a warehouse hashcode keep whatever Warehouse they already had.
                if (!string.IsNullOrEmpty(pstw.WarehouseHashcode))
                {
                    pstw.Warehouse = _dataCollection.Warehouse[pstw.WarehouseHashcode];
                }
            }

            this.RefreshDataGrid();
        }

        /// <summary>
        /// Performs no checks and always reports success.
        /// </summary>
        public bool Validate(ref string errorMessage)
        {
            return true;
        }

        public void Save()
        {
            try
            {
                // Every remaining row gets the process hashcode and HasChanged = true before
                // storing, so unchanged rows are passed to StoringProcessor too.
                foreach (ProcessSupplierTargetWarehouse pstw in ProcessSupplierTargetWarehouses)
                {
                    pstw.ProcessHashcode = CurrentStorable.Hashcode;
                    pstw.HasChanged = true;
                    StoringProcessor.HandleStorable(pstw);
                    CurrentStorable.ProcessSupplierTargetWarehouses.AddUnique(pstw);
                    _dataCollection.ProcessSupplierTargetWarehouses.AddUnique(pstw);

                }
                // These entries were flagged IsDeleted by the delete command; after storing they
                // are taken out of the process and shared lists.
                foreach (ProcessSupplierTargetWarehouse pstw in DeletedProcessSupplierTargetWarehouses)
                {
                    StoringProcessor.HandleStorable(pstw);
                    CurrentStorable.ProcessSupplierTargetWarehouses.Remove(pstw);
                    _dataCollection.ProcessSupplierTargetWarehouses.Remove(pstw);
                }

                // Runs last so the copies reflect the list just saved.
                CopyToConnectedProcesses();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CopyToConnectedProcesses()
        {
            if (CurrentStorable != null)
            {
                ProcessNodeNetworkStorer processNodeNetworkStorer = new ProcessNodeNetworkStorer(_dataCollection.Client);
                BasicNodeNetworkController<Process, ProcessNodeConnection> basicNodeNetworkController = new BasicNodeNetworkController<Process, ProcessNodeConnection>();
                // Loads the order-type connection network around the current process;
                // GetIslandForNode then yields every process reachable through it.
                processNodeNetworkStorer.Load(CurrentStorable, ProcessNodeConnectionType.Order);

                // Skips null nodes, the current process itself, and processes that are deleted or
                // cancelled.
                foreach (Process process in basicNodeNetworkController.GetIslandForNode(processNodeNetworkStorer.NodeNetwork, CurrentStorable).Nodes
                    .Where(p => p != null && p != CurrentStorable && !p.IsDeleted && !p.IsCancelled).ToList())
                {
                    // Each existing entry of the connected process is flagged deleted, stored and
                    // removed from the shared collection before the list is cleared.
                    foreach (ProcessSupplierTargetWarehouse pstw in process.ProcessSupplierTargetWarehouses)
                    {
                        pstw.IsDeleted = true;
                        StoringProcessor.HandleStorable(pstw);
                        DataCollection.CurrentInstance.ProcessSupplierTargetWarehouses.Remove(pstw);                      
                    }
                    process.ProcessSupplierTargetWarehouses.Clear();

                    if (CurrentStorable.ProcessSupplierTargetWarehouses.Count > 0)
                    {
                        // For example, if the current process has entries for warehouses A and B,
                        // each connected process ends with two new entries for A and B carrying
                        // its own hashcode.
                        for (var i = 0; i < CurrentStorable.ProcessSupplierTargetWarehouses.Count; i++)
                        {
                            var pstwn = new ProcessSupplierTargetWarehouse();
                            pstwn.Warehouse = CurrentStorable.ProcessSupplierTargetWarehouses[i]?.Warehouse;
                            pstwn.ProcessHashcode = process.Hashcode;
                            pstwn.IsLoaded = true;
                            pstwn.IsStored = false;
                            pstwn.HasChanged = false;
                            process.ProcessSupplierTargetWarehouses?.Add(pstwn);
                            StoringProcessor.HandleStorable(pstwn);
                            DataCollection.CurrentInstance.ProcessSupplierTargetWarehouses.Add(pstwn);
                        }
                    }
                }
            }
        }
    }
}
