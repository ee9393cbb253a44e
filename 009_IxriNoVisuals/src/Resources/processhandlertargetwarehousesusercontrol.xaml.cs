/*
 * Edits the source-to-target warehouse connections of a process in a grid, holding added or loaded
 * connections in ProcessWarehouses and removed ones in DeletedProcessWarehouses until Save passes
 * both lists to the storing processor. Initialize must run first to build the grid columns, fill
 * both warehouse combo boxes, bind the commands and translate the labels. AugmentForm then loads
 * the connections for one process and decides whether deleting is allowed. Adding and deleting
 * change only the in-memory lists, raise WarehousesChanged and refresh the grid. Validate passes
 * only when at least one connection has IsSiteConnection set.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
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
    public partial class ProcessHandlerTargetWarehousesUserControl : UserControl, IValidatable
    {
        private DataCollection _dataCollection;
        public Process CurrentStorable { get; set; }
        /// <summary>
        /// After AugmentForm this is the same list object as CurrentStorable.ProcessWarehouses, so
        /// adds and removes here change the process's list directly.
        /// </summary>
        public List<ProcessWarehouse> ProcessWarehouses = new List<ProcessWarehouse>();
        public List<ProcessWarehouse> DeletedProcessWarehouses = new List<ProcessWarehouse>();
        public RoutedCommand CommandAddConnection = new RoutedCommand();
        public RoutedCommand CommandDeleteConnection = new RoutedCommand();
        /// <summary>
        /// Raised with null event arguments after every add or delete.
        /// </summary>
        public EventHandler WarehousesChanged;
        /// <summary>
        /// Stays false until AugmentForm runs, and is false whenever a transport package names this
        /// process as its source.
        /// </summary>
        private Boolean EnableDeleteConnection;
        private Window _owner;

        public ProcessHandlerTargetWarehousesUserControl()
        {
            InitializeComponent();
        }

        private void HandleCommandBindings()
        {
            CommandBinding commandBindingAddConnection = new CommandBinding(CommandAddConnection, CommandAddConnection_Executed);
            CommandBindings.Add(commandBindingAddConnection);
            ButtonAddConnection.Command = CommandAddConnection;

            // Only the delete command has a CanExecute check; adding is limited only by the
            // button's IsEnabled state.
            CommandBinding commandBindingDeleteConnection = new CommandBinding(CommandDeleteConnection, CommandDeleteConnection_Executed, CanDeleteConnection);
            CommandBindings.Add(commandBindingDeleteConnection);
            ButtonDeleteConnection.Command = CommandDeleteConnection;

            // The Delete key in the grid goes through the same command, so it gets the same
            // CanExecute check and confirmation dialog.
            Auxiliaries.AddKeyGesture(DataGrid, Key.Delete, ModifierKeys.None, CommandDeleteConnection);
        }

        private void CanDeleteConnection(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.EnableDeleteConnection;
        }

        private void CommandDeleteConnection_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessWarehouseConnection")) == MessageBoxResult.OK)
                {
                    var pw = DataGrid.SelectedItem as ProcessWarehouse;
                    // With no connection selected, confirming still raises WarehousesChanged and
                    // refreshes the grid, but nothing is removed.
                    if (pw != null)
                    {
                        pw.IsDeleted = true;
                        this.ProcessWarehouses.Remove(pw);
                        // Kept in DeletedProcessWarehouses so that Save can store the connection
                        // with its deleted flag.
                        this.DeletedProcessWarehouses.Add(pw);
                    }

                    this.WarehousesChanged?.Invoke(this, null);
                    this.RefreshDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        private void CommandAddConnection_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var processWarehouse = new ProcessWarehouse();
                // Either end is null when its combo box has no selection.
                processWarehouse.SourceWarehouse = ComboBoxSourceWarehouse.SelectedItem as Warehouse;
                processWarehouse.TargetWarehouse = ComboBoxTargetWarehouse.SelectedItem as Warehouse;
                processWarehouse.IsStored = false;
                processWarehouse.IsLoaded = true;

                this.ProcessWarehouses.Add(processWarehouse);
                this.WarehousesChanged?.Invoke(this, null);
                this.RefreshDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        public void Initialize(Window owner, DataCollection dataCollection)
        {
            _owner = owner;
            _dataCollection = dataCollection;

            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.ProcessWarehouseColumns, true);
            ComboBoxSourceWarehouse.ItemsSource = _dataCollection.Warehouse;
            ComboBoxTargetWarehouse.ItemsSource = _dataCollection.Warehouse;

            this.HandleCommandBindings();
            this.TranslateControls();
        }

        private void TranslateControls()
        {
            ControlTranslator controlTranslator = ControlTranslator.Instance(_dataCollection);
            controlTranslator.TranslateButton(ButtonDeleteConnection, "ButtonDelete");
            controlTranslator.TranslateButton(ButtonAddConnection, "ButtonAdd");

            controlTranslator.TranslateLabel(LabelFrom, "FormFrom");
            controlTranslator.TranslateLabel(LabelTo, "FormTo");
        }

        public Boolean IsReadOnly { get; private set; }

        public void EnableReadOnlyForm(Boolean isReadOnly)
        {
            this.IsReadOnly = isReadOnly;

            DataGrid.IsEnabled = !isReadOnly;
            ButtonAddConnection.IsEnabled = !isReadOnly;
            ButtonDeleteConnection.IsEnabled = !isReadOnly;
        }

        public void AugmentForm(Process process)
        {
            this.CurrentStorable = process;
            // The process's list is replaced by the connections found in the data collection, so
            // unsaved changes from an earlier AugmentForm call are lost.
            this.CurrentStorable.ProcessWarehouses = _dataCollection.GetProcessWarehousesForProcess(this.CurrentStorable);
            this.ProcessWarehouses = this.CurrentStorable.ProcessWarehouses;
            // Connections can be deleted only if no transport package has this process, matched by
            // hashcode, as its source.
            this.EnableDeleteConnection = !_dataCollection.TransportPackages.Any(tp => tp.SourceProcess != null && tp.SourceProcess.Hashcode == process.Hashcode);
            this.RefreshDataGrid();
        }

        public void RefreshDataGrid()
        {
            this.DataGrid.ItemsSource = null;
            this.DataGrid.ItemsSource = this.ProcessWarehouses;
            this.DataGrid.Items.Refresh();
        }

        public bool Validate(ref string errorMessage)
        {
            Boolean isValid = true;
            // Appends the error text directly to errorMessage, without adding a line break.
            if (this.ProcessWarehouses.Count(pw => pw.IsSiteConnection) == 0)
            {
                isValid = false;
                errorMessage += _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageNoSiteConnection");
            }

            return isValid;
        }

        public void Save()
        {
            try
            {
                foreach (var item in this.ProcessWarehouses)
                {
                    // Each connection is linked to the process by its hashcode and marked changed
                    // immediately before it is stored.
                    item.ProcessHashcode = this.CurrentStorable.Hashcode;
                    item.HasChanged = true;
                    StoringProcessor.HandleStorable(item);

                    // Each saved connection is also added through AddUnique to both the process's
                    // list and the data collection's global list.
                    this.CurrentStorable.ProcessWarehouses.AddUnique(item);
                    _dataCollection.ProcessWarehouses.AddUnique(item);
                }

                // These items already carry IsDeleted from the delete command, so they are stored
                // with that flag.
                foreach (var item in this.DeletedProcessWarehouses)
                {
                    StoringProcessor.HandleStorable(item);
                }
            }
            catch (Exception ex)
            {
                // An exception is logged and ends the loop, so connections after the failing one
                // are not stored.
                ex.Log(null);
            }
        }
    }
}
