/*
 * Shows a window built only from its XAML layout. Double-clicks on data grid rows are passed to a
 * shared mouse handler, and the loaded and closed handlers do nothing.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.Windows;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaktionslogik für VacationHandler.xaml
    /// </summary>
    public partial class VacationHandler : Window
    {
        #region cons

        public VacationHandler()
        {
            InitializeComponent();
        }

        #endregion cons

        #region eventhandling

        /// <summary>
        /// window loaded
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// window closed
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
        }

        private void DataGridRow_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The sender and event arguments are passed on unchanged, so MouseActions alone
            // decides what a double-click on a row does in this window.
            MouseActions.DataGridRowMouseDoubleClick(sender, e);
        }

        #endregion eventhandling
    }
}
