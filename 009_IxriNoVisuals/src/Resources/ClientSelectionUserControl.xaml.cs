/*
 * Keeps an editable list of clients in a data grid and tracks both the clients currently chosen
 * and those taken out since the list was supplied. Initialize must run before the other members,
 * because it stores the data collection that translation, column setup and the select command
 * read; AugmentForm then supplies the starting list. Selecting opens a dialog over the clients not
 * yet listed, while deleting moves the grid's selected rows from SelectedClients to
 * RemovedClients. A double-click on the grid runs the select command, and a read-only flag gates
 * both commands.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace IxriNo.Visuals.Resources
{
    public partial class ClientSelectionUserControl : UserControl
    {
        /// <summary>
        /// Read by both CanExecute handlers; it is false by default, so both commands stay enabled
        /// until EnableReadOnlyForm(true) is called.
        /// </summary>
        private bool _isReadOnly;
        private DataCollection _dataCollection;
        private Window _owner;

        /// <summary>
        /// The grid's items source; AugmentForm may replace it, and the command handlers edit it in
        /// place.
        /// </summary>
        public List<Client> SelectedClients { get; set; }
        /// <summary>
        /// Filled by DeleteClient; SelectClient takes a client back out of this list, so choosing a
        /// removed client again undoes its removal.
        /// </summary>
        public List<Client> RemovedClients { get; set; }

        /// <summary>
        /// Public command instances that HandleCommandBindings wires to this control and to the two
        /// buttons.
        /// </summary>
        public RoutedCommand CommandSelectClient = new RoutedCommand();
        public RoutedCommand CommandDeleteClient = new RoutedCommand();

        public ClientSelectionUserControl()
        {
            InitializeComponent();
            SelectedClients = new List<Client>();
            RemovedClients = new List<Client>();
        }

        /// <summary>
        /// Initializes form.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
            _owner = owner;
            TranslateControls();
            HandleCommandBindings();
            InitializeDataGridColumns();
        }

        /// <summary>
        /// A null argument keeps the current list, which is empty after construction; otherwise the
        /// caller's list object itself is stored, so later adds and deletes also change the
        /// caller's list.
        /// </summary>
        public void AugmentForm(List<Client> selectedClients)
        {
            if (selectedClients != null)
            {
                SelectedClients = selectedClients;
            }
            RefreshDataGrid();
        }


        private void TranslateControls()
        {
            ControlTranslator controlTranslator = ControlTranslator.Instance(_dataCollection);
            controlTranslator.TranslateButton(ButtonSelect, "ButtonSelect");
            controlTranslator.TranslateButton(ButtonDelete, "ButtonDelete");
            controlTranslator.TranslateLabel(NoDataLabel, "NoDataFound");
        }

        private void HandleCommandBindings()
        {   
            // Binding on this control's CommandBindings lets the buttons' enabled state follow
            // CanSelectClient and CanDeleteClient.
            var commandBinding = new CommandBinding(CommandSelectClient, SelectClient, CanSelectClient);
            CommandBindings.Add(commandBinding);
            ButtonSelect.Command = CommandSelectClient;

            var commandBindingDel = new CommandBinding(CommandDeleteClient, DeleteClient, CanDeleteClient);
            CommandBindings.Add(commandBindingDel);
            ButtonDelete.Command = CommandDeleteClient;
        }

        private void CanSelectClient(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !_isReadOnly;
        }

        private void CanDeleteClient(object sender, CanExecuteRoutedEventArgs e)
        {
            // Delete needs at least one selected row and must leave one: with 3 rows, selecting 2
            // enables it, while selecting all 3 disables it.
            e.CanExecute = !_isReadOnly &&
                            DataGridClients.SelectedItems != null &&
                            DataGridClients.SelectedItems.Count >= 1 &&
                            DataGridClients.SelectedItems.Count < DataGridClients.Items.Count; //Full selection is not allowed
        }

        /// <summary>
        /// Public method to set the control to readonly, which disables selecting and deleting clients
        /// </summary>
        /// <param name="isReadOnly"></param>
        public void EnableReadOnlyForm(bool isReadOnly)
        {
            _isReadOnly = isReadOnly;
        }


        private void InitializeDataGridColumns()
        {
            DataGridControls.RenderDataGridColumns(DataGridClients,
                _dataCollection.Configuration.ClientColumns, true);
        }

        private void RefreshDataGrid()
        {
            // Clearing ItemsSource before assigning the same list makes the grid re-read it, since
            // List<Client> raises no change notifications and reassigning the same instance alone
            // would not rebind.
            DataGridClients.ItemsSource = null;
            DataGridClients.ItemsSource = SelectedClients;
        }

        #region events
        /// <summary>
        /// This method opens the window to choose a new client, which will then be added to this list
        /// </summary>
        private void SelectClient(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Only clients not already listed are offered, so the dialog cannot produce a
                // duplicate.
                var selectableClients = _dataCollection.Clients.Where(c => !SelectedClients.Contains(c)).ToList();
                var clientChooseHandler = new ClientChooseHandler(_dataCollection, selectableClients);
                clientChooseHandler.Owner = _owner;
                clientChooseHandler.ShowDialog();
                // Only a saved dialog changes the lists; cancelling leaves them untouched.
                if (clientChooseHandler.Saved)
                {
                    SelectedClients.AddUnique(clientChooseHandler.SelectedClient);
                    RemovedClients.Remove(clientChooseHandler.SelectedClient);
                    RefreshDataGrid();
                }
            }
            catch (Exception exception)
            {
                // Any failure is logged and swallowed, leaving the lists in whatever state they
                // had reached.
                exception.Log();
            }
        }

        /// <summary>
        /// This method removes the selected 'Clients' from the list.
        /// </summary>
        private void DeleteClient(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var selectedClients = DataGridClients.SelectedItems.Cast<Client>().ToList();
                // Repeats the CanDeleteClient rule inside the handler; if every row is selected,
                // both lists stay unchanged.
                if (selectedClients.Count < DataGridClients.Items.Count) // don't allow to remove every client
                {
                    // Removed clients are recorded so that the owning control's save can mark
                    // their existing links as deleted.
                    RemovedClients.AddUniqueRange(selectedClients);
                    SelectedClients.RemoveAll(c => selectedClients.Contains(c));
                    RefreshDataGrid();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// double-click on the grid, therefore open the window to choose a client
        /// </summary>
        private void DataGridClients_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // A null target routes the command from the element with keyboard focus, which
                // after a double-click lies inside this control, so the binding here handles it.
                CommandSelectClient.Execute(null, null);
            }
            catch(Exception exception)
            {
                exception.Log();
            }
        }
        #endregion
    }
}
