/*
 * Shows a filtered list of article delivery status rows in a data grid and lets the user open the
 * process behind the selected row in an edit tab. Initialize must run first, since it stores the
 * data collection, owner window and tab manager that every later handler reads, renders the
 * configured columns and binds the routed command. AugmentForm then fills the grid. The Edit
 * button and a double click on a row both raise CommandOpenProcess, which is enabled only with a
 * selected row and the PROCESS/EDIT right.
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
    /// Interaktionslogik für ArticleDeliveryStatusHelperTabUserControl.xaml
    /// </summary>
    public partial class ArticleDeliveryStatusHelperTabUserControl : UserControl
    {
        private DataCollection _dataCollection;
        private Window _owner;
        private ITabManager _tabManager;

        // NICHT IN EINE EIGENSCHAFT VERWANDELN
        public RoutedCommand CommandOpenProcess = new RoutedCommand();

        public ArticleDeliveryStatusHelperTabUserControl()
        {
            InitializeComponent();
        }



        public void Initialize(Window owner, DataCollection dataCollection, ITabManager tabManager)
        {
            _dataCollection = dataCollection;
            _owner = owner;
            _tabManager = tabManager;
            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.ArticleDeliveryStatusHelperColumns);            

            TranslateControls();
            HandleCommandBindings();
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

        /* TRANSLATE */

        private void TranslateControls()
        {
            ButtonViewProcess.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonEdit");
        }

        /* FUNCTIONS */

        public void AugmentForm(List<ArticleDeliveryStatusHelper> helper)
        {
            // ToDictionary throws on a duplicate or null storage place hashcode, so each place
            // needs a distinct, non-null hashcode.
            Dictionary<string, WarehouseStoragePlace> wspDictByStorageHash = _dataCollection.WarehouseStoragePlaces.ToDictionary(wsp => wsp.Hashcode);
            for (int i = 0; i < helper.Count; i++)
            {
                // A row whose hashcode matches no place gets a null WarehouseStoragePlace.
                helper[i].WarehouseStoragePlace = wspDictByStorageHash.GetValueOrDefault(helper[i].WarehouseStoragePlaceHashcode);

                if (helper[i].DeliveredQuantity > 0)
                {
                    // A delivered row moves 1 ms later, so it orders after a row with the same
                    // timestamp in any date ordering. The shift changes the passed-in objects, so
                    // calling this twice on the same list adds 2 ms.
                    helper[i].Date = helper[i].Date.AddMilliseconds(1);
                }
            }
            // Clearing the source first makes the grid drop its old rows before the new query is
            // set.
            DataGrid.ItemsSource = null;
            // Keeps rows with a non-zero inverted delivered quantity, or rows with zero delivered
            // and zero billed. For example, delivered 0, billed 5 and inverted 0 is dropped. The
            // query is lazy and runs when the grid enumerates it.
            DataGrid.ItemsSource = helper.Where(h => h.DeliveredQuantityInverted != decimal.Zero || (h.DeliveredQuantity == decimal.Zero && h.BilledQuantity == decimal.Zero));
            // The grid is then ordered by its first column, ascending.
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
                    // ArticleDeliveryStatusHelper list.
                    ArticleDeliveryStatusHelper helper = (ArticleDeliveryStatusHelper)DataGrid.SelectedItem;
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
