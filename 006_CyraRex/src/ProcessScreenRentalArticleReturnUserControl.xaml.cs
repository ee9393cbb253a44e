/*
 * Shows rental-return processes in a grid whose columns come from configuration. The constructor
 * fills the colour-legend texts from translations and renders the columns before the control is
 * loaded. Double-clicking a row opens that process, but only if the click was not on a scrollbar
 * and the current user has edit rights.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals;
using IxriNo.Visuals.Controller;
using DataGrid = System.Windows.Controls.DataGrid;
using MessageBox = System.Windows.MessageBox;
using UserControl = System.Windows.Controls.UserControl;
using Color = System.Windows.Media.Color;

namespace CyraRex
{
    /// <summary>
    /// Interaktionslogik für ProcessScreenRentalArticleReturnUserControl.xaml
    /// </summary>
    public partial class ProcessScreenRentalArticleReturnUserControl : UserControl, ITabUserControl
    {
        private Window _owner;
        private DataCollection _dataCollection;
        private ThreadUtilities _threadUtilities;
        /// <summary>
        /// Start position of the visible page of processes, together with _isFirstRun for the index
        /// calculation.
        /// </summary>
        private int _processIndex = 0;

        List<Process> _processes;
        public string Identification { get; set; }

        public ProcessScreenRentalArticleReturnUserControl(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities, string identification)
        {
            InitializeComponent();

            _owner = owner;
            _dataCollection = dataCollection;
            _threadUtilities = threadUtilities;
            Identification = identification;

            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");

            // Translation and grid setup both read _dataCollection, so they must run after the
            // fields above are assigned.
            TranslateControls();

            InitializeDataGrid();

            this.Loaded += Window_Loaded;
        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private bool _isFirstRun = true;
        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            _processIndex = TabManager.CalculateIndex(_processIndex, _processes.Count, _dataCollection.Configuration.ProcessScreenRentalArticleReturnItemsToShow, ref _isFirstRun);

            Filter();
        }

        /// <summary>
        /// Each legend colour gets its own translation key, so the legend texts can be changed
        /// without touching the XAML.
        /// </summary>
        private void TranslateControls()
        {
            TextBlockBlue.Text =
                _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenRentalDescriptionScaleBlue");

            TextBlockRed.Text =
                _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenRentalDescriptionScaleRed");

            TextBlockYellow.Text =
                _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenRentalDescriptionScaleYellow");

            TextBlockOrange.Text =
                _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenRentalDescriptionScaleOrange");

            TextBlockWhite.Text =
                _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenRentalDescriptionScaleWhite");

            TextBlockInfo.Text =
                _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenRentalDescriptionScaleInfo");
        }

        private void InitializeDataGrid()
        {
            try
            {
                // Removes any existing columns so that only the configured set is shown; any
                // exception during setup is swallowed by the empty catch.
                DataGrid.Columns.Clear();

                DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.ProcessScreenRentalArticleReturnColumns, true);

                Filter();
            }
            catch
            {
            }
        }
        public void Filter()
        {
        }

        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var originalElement = e.OriginalSource as FrameworkElement;
                // FindAncestor walks up from the clicked element, so double-clicks on a
                // scrollbar's arrows or thumb are ignored instead of opening the selected row.
                var scrollBar = originalElement?.FindAncestor<System.Windows.Controls.Primitives.ScrollBar>();

                if (scrollBar == null)
                {
                    DataGrid dataGrid = sender as DataGrid;

                    if (dataGrid != null)
                    {
                        // Only rows bound to a Process can be opened; any other selection does
                        // nothing.
                        var selectedProcess = dataGrid.SelectedItem as Process;

                        if (selectedProcess != null)
                        {
                            // Either right is enough: the general Process EDIT right from the
                            // user's combined bitmask, or authorisation for this specific process.
                            // Because of short-circuiting, the per-process check runs only when
                            // the general right is missing.
                            if (UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "EDIT")
                                || ProcessController.AuthorisedForProcess(_dataCollection, selectedProcess, "EDIT"))
                            {
                                Handler.ProcessHandlerManager.Instance.OpenProcess(_owner, _dataCollection, selectedProcess, false);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged, not shown to the user, so a failed open leaves the screen
                // unchanged.
                ex.Log();
            }
        }
    }
}
