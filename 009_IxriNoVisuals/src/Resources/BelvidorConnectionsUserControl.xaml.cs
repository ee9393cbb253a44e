/*
 * Lists the Belvidor connections of a DataCollection in a data grid and lets the user create,
 * edit, copy and delete them through four routed commands wired to buttons. Initialize must run
 * first: it stores the collection and owner window that every command handler and CanExecute check
 * dereferences. Each edit path opens a BelvidorConnectionHandler dialog or writes through
 * StoringProcessor, changes the shared BelvidorConnections collection, then rebuilds the grid from
 * a sorted snapshot and reselects the affected item. A double click on the grid picks the edit or
 * new command depending on whether a row is under the mouse.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Resources
{
    public partial class BelvidorConnectionsUserControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Set only in Initialize; the CanExecute handlers read Configuration and CurrentUser from
        /// it, so commands must not be queried before Initialize has run.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Owner window for the handler dialogs and the delete confirmation, so they open modal
        /// over the right window.
        /// </summary>
        private Window _owner;

        #region Commands

        /// <summary>
        /// Instance fields, so each control has its own commands; HandleCommandBindings binds them
        /// on this control and assigns them to the matching buttons.
        /// </summary>
        public RoutedCommand CommandNewBelvidorConnection = new RoutedCommand();
        public RoutedCommand CommandEditBelvidorConnection = new RoutedCommand();
        public RoutedCommand CommandCopyBelvidorConnection = new RoutedCommand();
        public RoutedCommand CommandDeleteBelvidorConnection = new RoutedCommand();

        #endregion

        public BelvidorConnectionsUserControl()
        {
            InitializeComponent();
        }

        public void Initialize(Window owner, DataCollection dataCollection)
        {
            this._dataCollection = dataCollection;
            this._owner = owner;

            // Order matters: commands are bound and columns are rendered before RefreshDataGrid
            // sets the ItemsSource, so the first data shown already has its columns and working
            // buttons.
            TranslateControls();

            this.HandleCommandBindings();

            this.InitializeDataGridColumns();

            this.RefreshDataGrid();
        }

        private void TranslateControls()
        {
            ControlTranslator controlTranslator = Visuals.Controller.ControlTranslator.Instance(_dataCollection);

            controlTranslator.TranslateButton(this.ButtonNew, "ButtonNew");
            controlTranslator.TranslateButton(this.ButtonEdit, "ButtonEdit");
            controlTranslator.TranslateButton(this.ButtonCopy, "ButtonCopy");
            controlTranslator.TranslateButton(this.ButtonDelete, "ButtonDelete");

            controlTranslator.TranslateLabel(this.NoDataLabel, "NoDataFound", null);
        }

        private void HandleCommandBindings()
        {
            CommandBinding commandBinding;

            // The binding lives on this control, so a command raised from a button inside it
            // bubbles up to this binding; the button's Command makes WPF enable or disable the
            // button from the CanExecute handler.
            commandBinding = new CommandBinding(this.CommandNewBelvidorConnection, this.CreateNewBelvidorConnection, this.CanCreateBelvidorConnection);
            this.CommandBindings.Add(commandBinding);
            this.ButtonNew.Command = this.CommandNewBelvidorConnection;

            commandBinding = new CommandBinding(this.CommandEditBelvidorConnection, this.EditBelvidorConnection, this.CanEditBelvidorConnection);
            this.CommandBindings.Add(commandBinding);
            this.ButtonEdit.Command = this.CommandEditBelvidorConnection;

            commandBinding = new CommandBinding(this.CommandCopyBelvidorConnection, this.CopyBelvidorConnection, this.CanCopyBelvidorConnection);
            this.CommandBindings.Add(commandBinding);
            this.ButtonCopy.Command = this.CommandCopyBelvidorConnection;

            commandBinding = new CommandBinding(this.CommandDeleteBelvidorConnection, this.DeleteBelvidorConnection, this.CanDeleteBelvidorConnection);
            this.CommandBindings.Add(commandBinding);
            this.ButtonDelete.Command = this.CommandDeleteBelvidorConnection;
        }

        /// <summary>
        /// Needs the READ right on Self and a visible ButtonNew; hiding a button therefore also
        /// disables its command, including the double-click path that raises it.
        /// </summary>
        private void CanCreateBelvidorConnection(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute =
                    UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Self, "READ") &&
                    this.ButtonNew.Visibility == Visibility.Visible;
        }

        /// <summary>
        /// Edit needs exactly one selected row; with zero or several rows selected the command and
        /// button are disabled.
        /// </summary>
        private void CanEditBelvidorConnection(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute =
                    DataGridBelvidorConnections.SelectedItems != null &&
                    DataGridBelvidorConnections.SelectedItems.Count == 1 &&
                    UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Self, "READ") &&
                    this.ButtonEdit.Visibility == Visibility.Visible;
        }

        /// <summary>
        /// Same rule as edit: copying works on a single selected connection only.
        /// </summary>
        private void CanCopyBelvidorConnection(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute =
                    DataGridBelvidorConnections.SelectedItems != null &&
                    DataGridBelvidorConnections.SelectedItems.Count == 1 &&
                    UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Self, "READ") &&
                    this.ButtonCopy.Visibility == Visibility.Visible;
        }

        /// <summary>
        /// At least one row must stay unselected: with 3 rows, selecting 2 enables delete,
        /// selecting all 3 disables it, so the grid can never be emptied through this command.
        /// </summary>
        private void CanDeleteBelvidorConnection(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute =
                    DataGridBelvidorConnections.SelectedItems != null &&
                    DataGridBelvidorConnections.SelectedItems.Count >= 1 &&
                    DataGridBelvidorConnections.Items.Count > DataGridBelvidorConnections.SelectedItems.Count &&
                    UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Self, "READ") &&
                    this.ButtonDelete.Visibility == Visibility.Visible;
        }

        private void InitializeDataGridColumns()
        {
            // Column layout comes from the configuration's BelvidorConnectionColumns and is built
            // once during Initialize, not on each refresh.
            DataGridControls.RenderDataGridColumns(this.DataGridBelvidorConnections, this._dataCollection.Configuration.BelvidorConnectionColumns, true, 0);
        }

        private void RefreshDataGrid()
        {
            // Clearing first means a user without the READ right sees an empty grid instead of
            // stale rows, and any selection is dropped before the new list is bound.
            this.DataGridBelvidorConnections.ItemsSource = null;

            // Check the user right.
            if (UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Self, "READ"))
            {
                // A sorted copy is bound, so changes to BelvidorConnections only show after another
                // refresh.
                this.DataGridBelvidorConnections.ItemsSource = this._dataCollection.BelvidorConnections.OrderBy(c => c.Name).ToList();
            }
        }

        /// <summary>
        /// Opens a BelvidorConnectionHandler to create a new BelvidorConnection.
        /// </summary>
        private void CreateNewBelvidorConnection(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                BelvidorConnectionHandler belvidorConnectionHandler = new BelvidorConnectionHandler(this._dataCollection);
                belvidorConnectionHandler.Owner = this._owner;
                belvidorConnectionHandler.ShowDialog();

                // Only a saved dialog triggers a refresh; cancelling leaves the grid and its
                // selection as they were.
                if (belvidorConnectionHandler.Saved)
                {
                    RefreshDataGrid();
                    // The new item is selected again by reference, which only works if
                    // CurrentStorable is the same instance that sits in BelvidorConnections.
                    DataGridBelvidorConnections.SelectedItem = belvidorConnectionHandler.CurrentStorable;
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Opens a BelvidorConnectionHandler with the selected data.
        /// </summary>
        private void EditBelvidorConnection(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The pattern match guards against no selection, since this handler can also be
                // reached from a double click.
                if (DataGridBelvidorConnections.SelectedItem is BelvidorConnection belvidorConnection)
                {
                    BelvidorConnectionHandler belvidorConnectionHandler = new BelvidorConnectionHandler(this._dataCollection);
                    // The handler is filled with the selected connection before it is shown, so
                    // the dialog opens with its data.
                    belvidorConnectionHandler.AugmentForm(belvidorConnection);
                    belvidorConnectionHandler.Owner = this._owner;
                    belvidorConnectionHandler.ShowDialog();

                    if (belvidorConnectionHandler.Saved)
                    {
                        RefreshDataGrid();
                        // Reselects by reference, so it only matches if CurrentStorable is the
                        // instance held in BelvidorConnections.
                        DataGridBelvidorConnections.SelectedItem = belvidorConnectionHandler.CurrentStorable;
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Copies the selected BelvidorConnection.
        /// </summary>
        private void CopyBelvidorConnection(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DataGridBelvidorConnections.SelectedItem is BelvidorConnection selectedBelvidorConnection)
                {
                    // A fresh instance marked as loaded is handed to the selected connection's
                    // Clone, then stored and added to the collection before the refresh so the
                    // sorted list includes it.
                    BelvidorConnection belvidorConnection = new BelvidorConnection();
                    belvidorConnection.IsLoaded = true;
                    selectedBelvidorConnection.Clone(belvidorConnection);
                    StoringProcessor.HandleStorable(belvidorConnection);
                    this._dataCollection.BelvidorConnections.Add(belvidorConnection);
                    RefreshDataGrid();

                    // Without the READ right the refreshed grid is empty, so the copy is selected
                    // only when it is actually shown.
                    if (DataGridBelvidorConnections.Items.Contains(belvidorConnection))
                    {
                        DataGridBelvidorConnections.SelectedItem = belvidorConnection;
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }

        }

        /// <summary>
        /// Deletes the selected BelvidorConnections.
        /// </summary>
        private void DeleteBelvidorConnection(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Snapshot of the selection taken before anything changes, so the loop works on a
                // fixed list rather than the grid's live SelectedItems; Cast throws if a selected
                // item is not a BelvidorConnection, which the catch logs.
                var selection = DataGridBelvidorConnections.SelectedItems.Cast<BelvidorConnection>().ToList();

                // Repeats the CanExecute rule that at least one row must remain, since the handler
                // can be reached without that check.
                if (selection.Count < DataGridBelvidorConnections.Items.Count)
                {
                    if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.BelvidorConnection.DisplayName) == MessageBoxResult.OK)
                    {
                        for (int i = 0; i < selection.Count; i++)
                        {
                            BelvidorConnection belvidorConnection = selection[i];

                            // Each connection is flagged deleted before StoringProcessor handles
                            // it and only then removed from the in-memory collection; the grid is
                            // rebuilt once after the whole loop.
                            belvidorConnection.IsDeleted = true;
                            StoringProcessor.HandleStorable(belvidorConnection);
                            this._dataCollection.BelvidorConnections.Remove(belvidorConnection);
                        }

                        RefreshDataGrid();
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void DataGridBelvidorConnections_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DirectlyOver is the element under the mouse; an element outside any DataGridRow,
                // such as empty grid space, leads to the new command instead of edit.
                IInputElement mousePos = e.MouseDevice.DirectlyOver;

                if (mousePos != null && mousePos is FrameworkElement)
                {
                    if ((mousePos as FrameworkElement).FindAncestor<DataGridRow>() != null)
                    {
                        // mouse over a DataGridRow: edit BelvidorConnection.
                        CommandEditBelvidorConnection.Execute(null, this.ButtonEdit);
                    }
                    else
                    {
                        // mouse over free space: create new BelvidorConnection.
                        CommandNewBelvidorConnection.Execute(null, this.ButtonNew);
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
    }
}
