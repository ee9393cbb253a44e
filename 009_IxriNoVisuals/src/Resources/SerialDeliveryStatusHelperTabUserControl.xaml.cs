/*
 * Lists serial delivery status rows in a data grid and opens the process of the selected row in an
 * edit tab. Initialize must be called first, because it stores the data collection, owner window
 * and tab manager used by every handler, renders the configured columns and binds the routed
 * command. AugmentForm loads the rows. The Edit button and a double click on a row both raise
 * CommandOpenProcess, which runs only with a selected row and the PROCESS/EDIT right.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaktionslogik für SerialDeliveryStatusHelperTabUserControl.xaml
    /// </summary>
    public partial class SerialDeliveryStatusHelperTabUserControl : UserControl
    {
        private DataCollection _dataCollection;
        private Window _owner;
        private ITabManager _tabManager;

        // NICHT IN EINE EIGENSCHAFT VERWANDELN
        public RoutedCommand CommandOpenProcess = new RoutedCommand();

        public SerialDeliveryStatusHelperTabUserControl()
        {
            InitializeComponent();
        }

        /* INITIALIZE */



        public void Initialize(Window owner, DataCollection dataCollection, ITabManager tabManager)
        {
            _dataCollection = dataCollection;
            _owner = owner;
            _tabManager = tabManager;

            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.SerialDeliveryStatusHelperColumns);
            HandleCommandBindings();
            TranslateControls();
        }

        private void TranslateControls()
        {
            ButtonViewProcess.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonEdit");
        }

        private void HandleCommandBindings()
        {
            // The binding sits on this control, so the button and the double-click path both reach
            // ViewProcess_Executed and CanEditProcess.
            CommandBinding cb = new CommandBinding(CommandOpenProcess, new ExecutedRoutedEventHandler(ViewProcess_Executed), new CanExecuteRoutedEventHandler(CanEditProcess));
            this.CommandBindings.Add(cb);
            ButtonViewProcess.Command = CommandOpenProcess;
        }

        private void CanEditProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            // The user's combined rights bit mask must grant EDIT on PROCESS, and a row must be
            // selected.
            e.CanExecute = DataGrid.SelectedItem != null && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT");
        }
        /* FUNCTIONS */

        public void AugmentForm(List<SerialDeliveryStatusHelper> helper)
        {
            // Clearing the source first makes the grid drop its old rows.
            DataGrid.ItemsSource = null;
            // Rows are passed newest Created first, and the query runs lazily when the grid
            // enumerates it.
            DataGrid.ItemsSource = helper.OrderByDescending(h => h.Created);
            // Sorting the grid by its first column, ascending, sets the order the user sees over
            // the Created ordering above.
            DataGridFactory.SortDataGrid(DataGrid, 0, ListSortDirection.Ascending);

        }

        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Only open tab on double click on a row and if the double click did not happen on the header
            try
            {
                IInputElement inputElement = e.MouseDevice.DirectlyOver;
                // Requiring a DataGridRow ancestor ignores double clicks on the header or empty
                // grid space.
                if (inputElement != null && inputElement is FrameworkElement && (inputElement as FrameworkElement).FindAncestor<DataGridRow>() != null)
                {
                    // Raises the same command as the Edit button, ending in ViewProcess_Executed.
                    CommandOpenProcess.Execute(null, null);
                }
            }
            // This exception will be thrown when the user double clicks on the space next to the last row in the datagrid.
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void ViewProcess_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGrid.SelectedItem != null)
                {
                    // The cast holds because the grid's items come only from AugmentForm's
                    // SerialDeliveryStatusHelper list.
                    SerialDeliveryStatusHelper helper = (SerialDeliveryStatusHelper)DataGrid.SelectedItem;
                    // An unknown process hashcode yields null, and then no tab opens.
                    Process process = _dataCollection.GetProcess(helper.ProcessHashcode);
                    if (process != null)
                    {
                        _tabManager.EditObject(_owner, _dataCollection, process);
                    }
                }
            }
            catch (Exception exception)
            {
                // Errors are logged and swallowed so the tab stays usable.
                exception.Log();
            }
        }
    }

}
