using IxriNo.DataWarehouse;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Controller
{
    /// <summary>
    /// Mouse handlers shared by several windows; their XAML event setters forward here.
    /// </summary>
    public static class MouseActions
    {
        /// <summary>
        /// Opens the double-clicked row's item for editing through the tab manager the main window
        /// registered.
        /// </summary>
        public static void DataGridRowMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (sender is DataGridRow row && row.Item != null && HistoryUserControl.TabManager != null)
            {
                HistoryUserControl.TabManager.EditObject(Window.GetWindow(row), DataCollection.CurrentInstance, row.Item);
                e.Handled = true;
            }
        }
    }
}
