/*
 * Shows the client list of a data collection in a WPF grid and runs new, edit, copy and delete
 * actions on it through four routed commands. Initialize must run first, because it stores the
 * collection and owner window that every handler reads, and it wires the commands, columns and
 * first data load. Each command is allowed only when the current user holds the matching
 * CLIENTGROUP right and its button is visible. Create and edit open a dialog, while copy and
 * delete write to storage directly. After each change the grid is rebuilt from the collection.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for ClientsUserControl.xaml
    /// </summary>
    public partial class ClientsUserControl : UserControl
    {
        /// <summary>
        /// Set only by Initialize; until then every command handler and refresh would dereference
        /// null.
        /// </summary>
        private DataCollection _dataCollection;
        private Window _owner;

        /// <summary>
        /// Each of these four commands is bound to its handlers and its button in
        /// HandleCommandBindings; the double-click handler also executes the new and edit commands.
        /// </summary>
        public RoutedCommand CommandNewClient = new();
        public RoutedCommand CommandEditClient = new();
        public RoutedCommand CommandCopyClient = new();
        public RoutedCommand CommandDeleteClient = new();

        public ClientsUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The collection and owner are stored before any other step, since translation, rights
        /// checks and the column setup all read them; columns are rendered before the first data
        /// load fills the grid.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection, bool proMode = false)
        {
            _dataCollection = dataCollection;
            _owner = owner;

            TranslateControls();
            HandleCommandBindings();
            SetProModeVisibility(proMode);
            InitializeDataGridColumns();

            RefreshDataGrid();
        }

        private void TranslateControls()
        {
            var translator = ControlTranslator.Instance(_dataCollection);
            translator.TranslateButton(ButtonNew, "ButtonNew");
            translator.TranslateButton(ButtonEdit, "ButtonEdit");
            translator.TranslateButton(ButtonCopy, "ButtonCopy");
            translator.TranslateButton(ButtonDelete, "ButtonDelete");
            translator.TranslateLabel(NoDataLabel, "NoDataFound");
        }

        /// <summary>
        /// When proMode is false, nothing is changed, so the buttons keep whatever visibility the
        /// markup gave them; since the can-execute checks test visibility, a hidden button also
        /// leaves its command disabled.
        /// </summary>
        private void SetProModeVisibility(bool proMode)
        {
            if (proMode)
            {
                ButtonNew.Visibility = Visibility.Visible;
                ButtonCopy.Visibility = Visibility.Visible;
                ButtonDelete.Visibility = Visibility.Visible;
            }
        }

        #region Functionallity
        private void HandleCommandBindings()
        {
            var commandNew = new CommandBinding(CommandNewClient, CreateNewClient, CanCreateClient);
            CommandBindings.Add(commandNew);
            ButtonNew.Command = CommandNewClient;

            var commandEdit = new CommandBinding(CommandEditClient, EditClient, CanEditClient);
            CommandBindings.Add(commandEdit);
            ButtonEdit.Command = CommandEditClient;

            var commandCopy = new CommandBinding(CommandCopyClient, CopyClient, CanCopyClient);
            CommandBindings.Add(commandCopy);
            ButtonCopy.Command = CommandCopyClient;

            var commandDelete = new CommandBinding(CommandDeleteClient, DeleteClient, CanDeleteClient);
            CommandBindings.Add(commandDelete);
            ButtonDelete.Command = CommandDeleteClient;
        }

        /// <summary>
        /// Creating needs only the CREATE right and a visible button; no selection is required.
        /// </summary>
        private void CanCreateClient(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "CLIENTGROUP", "CREATE") && ButtonNew.Visibility == Visibility.Visible;
        }

        private void CanEditClient(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridClients.SelectedItems != null && DataGridClients.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "CLIENTGROUP", "EDIT") && ButtonEdit.Visibility == Visibility.Visible;
        }

        /// <summary>
        /// Copying is gated by the CREATE right rather than a copy right, because it adds a new
        /// client, and it needs exactly one selected row as its source.
        /// </summary>
        private void CanCopyClient(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridClients.SelectedItems != null && DataGridClients.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "CLIENTGROUP", "CREATE") && ButtonCopy.Visibility == Visibility.Visible;
        }

        /// <summary>
        /// At least one row must stay unselected: with 3 rows, selecting 2 allows delete but
        /// selecting all 3 disables it, so the grid is never emptied in one step.
        /// </summary>
        private void CanDeleteClient(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridClients.SelectedItems != null && DataGridClients.SelectedItems.Count >= 1 && DataGridClients.Items.Count > DataGridClients.SelectedItems.Count && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "CLIENTGROUP", "DELETE") && ButtonDelete.Visibility == Visibility.Visible;
        }

        private void InitializeDataGridColumns()
        {
            DataGridControls.RenderDataGridColumns(DataGridClients, _dataCollection.Configuration.ClientColumns);
        }

        /// <summary>
        /// ItemsSource is cleared first, so a user without the READ right sees an empty grid.
        /// Otherwise the grid gets a new list sorted by Company, built when the grid is refreshed,
        /// so later changes to the collection show only after the next refresh.
        /// </summary>
        private void RefreshDataGrid()
        {
            DataGridClients.ItemsSource = null;

            if (UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "CLIENTGROUP", "READ"))
            {
                DataGridClients.ItemsSource = _dataCollection.Clients.OrderBy(c => c.Company).ToList();
            }
        }

        /// <summary>
        /// The dialog is modal; only when it reports Saved is the grid reloaded and the stored
        /// client selected. Errors are logged and not passed on.
        /// </summary>
        private void CreateNewClient(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var clientHandler = new ClientHandler(_dataCollection);
                clientHandler.Owner = _owner;
                clientHandler.ShowDialog();
                if (clientHandler.Saved)
                {
                    RefreshDataGrid();
                    DataGridClients.SelectedItem = clientHandler.CurrentStorable;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// The selected row is cast to Client; a null or non-client selection does nothing.
        /// </summary>
        private void EditClient(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var client = DataGridClients.SelectedItem as Client;
                if (client is not null)
                {
                    var clientHandler = new ClientHandler(_dataCollection, client);
                    clientHandler.Owner = _owner;
                    clientHandler.ShowDialog();
                    if (clientHandler.Saved)
                    {
                        RefreshDataGrid();
                        DataGridClients.SelectedItem = clientHandler.CurrentStorable;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// The copy is built from a new Client marked as loaded, filled through Clone and stored
        /// before it joins the collection. It is selected only if the rebuilt grid holds it, which
        /// is not the case when the READ right is missing and the grid stays empty.
        /// </summary>
        private void CopyClient(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var client = DataGridClients.SelectedItem as Client;
                if (client is not null)
                {
                    var newClient = new Client()
                    {
                        IsLoaded = true
                    };
                    client.Clone(newClient);
                    StoringProcessor.HandleStorable(newClient);
                    _dataCollection.Clients.Add(newClient);
                    RefreshDataGrid();

                    if (DataGridClients.Items.Contains(newClient))
                    {
                        DataGridClients.SelectedItem = newClient;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void DeleteClient(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The selection is copied to a list first, because the loop removes clients from
                // the collection and the grid is refreshed afterwards.
                var clients = DataGridClients.SelectedItems.Cast<Client>().ToList();

                // The rule that at least one row stays is checked again here, and the user must
                // confirm with OK before anything is marked deleted.
                if (clients.Count < DataGridClients.Items.Count && PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.Client.DisplayName) == MessageBoxResult.OK)
                {
                    for (int i = 0; i < clients.Count; i++)
                    {
                        var client = clients[i];

                        //Person Clients
                        var personClients = _dataCollection.PersonClients.Where(puc => puc.ClientHashcode == client.Hashcode).ToList();
                        if (personClients != null && personClients.Any())
                        {
                            foreach (var personClient in personClients)
                            {
                                personClient.IsDeleted = true;
                                personClient.Person?.PersonClients.Remove(personClient);
                                _dataCollection.PersonClients.Remove(personClient);
                            }
                            StoringProcessor.HandleStorable(personClients);
                        }

                        //GenericNumbers
                        var genericNumbers = _dataCollection.GenericNumbers.Where(gn => gn.Client?.Hashcode == client.Hashcode).ToList();
                        if (genericNumbers.Any())
                        {
                            foreach (var genericNumber in genericNumbers)
                            {
                                genericNumber.IsDeleted = true;
                                _dataCollection.GenericNumbers.Remove(genericNumber);
                            }
                            // The list is cast to IStorableBase before it is passed to the batch
                            // store.
                            StoringProcessor.HandleStorable(genericNumbers.Cast<IStorableBase>().ToList());
                        }

                        //GenericNumberAssignments
                        var genericNumberAssignments = _dataCollection.GenericNumberAssignments.Where(gna => gna.Client?.Hashcode == client.Hashcode).ToList();
                        if (genericNumberAssignments.Any())
                        {
                            foreach (var genericNumberAssignment in genericNumberAssignments)
                            {
                                genericNumberAssignment.IsDeleted = true;
                                _dataCollection.GenericNumberAssignments.Remove(genericNumberAssignment);
                            }
                            StoringProcessor.HandleStorable(genericNumberAssignments);
                        }

                        // The client itself is marked and stored last, after all records that
                        // refer to it.
                        client.IsDeleted = true;
                        StoringProcessor.HandleStorable(client);
                        _dataCollection.Clients.Remove(client);
                    }
                    // A single refresh runs after all selected clients are handled, not once per
                    // client.
                    RefreshDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion

        private void DataGridClients_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The element under the pointer decides the action: a click inside a data row
                // edits that row's client, and a click on empty grid space starts a new client.
                var element = e.MouseDevice.DirectlyOver;
                if (element != null && element is FrameworkElement frameworkElement)
                {
                    if (frameworkElement.FindAncestor<DataGridRow>() is not null)
                    {
                        // The edit and new buttons are passed as command targets, so the commands
                        // route from them to the bindings on this control.
                        CommandEditClient.Execute(null, ButtonEdit);
                    }
                    else
                    {
                        CommandNewClient.Execute(null, ButtonNew);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
