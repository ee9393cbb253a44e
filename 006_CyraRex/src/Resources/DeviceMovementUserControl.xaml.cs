/*
 * A grid of a person's device movements that can act as a master or a detail view. A master
 * instance is initialized with a reference to a detail instance; clicking a master row copies the
 * balance-view flag to the detail and refreshes it with the selected movement, while
 * double-clicking a row in an instance without such a reference opens that movement in an edit
 * dialog. Initialize picks the grid columns, AugmentForm stores the person and filter flags and
 * may swap the columns, and RefreshDataGrid loads rows for the chosen view. The grid's current
 * rows can be exported to CSV or Excel through a dialog.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Resources
{
    public partial class DeviceMovementUserControl : UserControl
    {
        #region Variables

        private Window _owner;
        private DataCollection _dataCollection;

        private Person _person;
        private bool _showAllDeviceMovements;
        private bool _showDummies;
        /// <summary>
        /// Set only by AugmentForm; false when no value is passed there.
        /// </summary>
        private bool _ignoreGrouping;
        /// <summary>
        /// The detail control this instance drives; null when this instance is itself the detail
        /// view or stands alone.
        /// </summary>
        private DeviceMovementUserControl _deviceMovementUserControlDetailed;
        #endregion

        public bool IsBalanceView
        {
            get;
            set;
        }
        public bool IsSingleSelected
        {
            get;
            set;
        }

        public DeviceMovementUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chooses the column set: balance columns whenever balanceView is true, otherwise grouped
        /// columns for a master (detail reference given) and per-person detailed columns when there
        /// is no detail reference.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection, string label, bool balanceView = false, DeviceMovementUserControl DeviceMovementUserControlDetailed = null)
        {
            _owner = owner;
            _dataCollection = dataCollection;

            _deviceMovementUserControlDetailed = DeviceMovementUserControlDetailed;
            IsBalanceView = balanceView;

            if (_deviceMovementUserControlDetailed == null && IsBalanceView == false)
            {
                DataGridControls.RenderDataGridColumns(DataGridDeviceMovement, _dataCollection.Configuration.DeviceMovementColumnsDetailedPerson, true);
            }
            else if (IsBalanceView == false)
            {
                DataGridControls.RenderDataGridColumns(DataGridDeviceMovement, _dataCollection.Configuration.DeviceMovementColumnsGrouped, true);
            }
            else if (IsBalanceView == true)
            {
                DataGridControls.RenderDataGridColumns(DataGridDeviceMovement, _dataCollection.Configuration.DeviceMovementColumnsBalance, true);
            }

            LabelDeviceMovement.Content = label;
        }

        /// <summary>
        /// Call after Initialize, since changing columns reads the configuration. Passing null
        /// keeps the columns chosen by Initialize; passing true or false replaces them with the
        /// super-detailed or the grouped set.
        /// </summary>
        public void AugmentForm(Person person, bool showAllDeviceMovements, bool showDummies, bool? ignoreGrouping = null)
        {
            _person = person;
            _showAllDeviceMovements = showAllDeviceMovements;
            _showDummies = showDummies;

            if (ignoreGrouping == null)
            {
                _ignoreGrouping = false;
            }
            else
            {
                _ignoreGrouping = (bool)ignoreGrouping;
                //Alte Spalten entfernen und Spalten für die detaillierte Ansich aus dem Config holen
                DataGridDeviceMovement.Columns.Clear();
                if (_ignoreGrouping)
                {
                    DataGridControls.RenderDataGridColumns(DataGridDeviceMovement, _dataCollection.Configuration.DeviceMovementColumnsSuperDetailed, true);
                }
                else
                {
                    DataGridControls.RenderDataGridColumns(DataGridDeviceMovement, _dataCollection.Configuration.DeviceMovementColumnsGrouped, true);
                }
            }
        }

        /// <summary>
        /// Loads nothing until AugmentForm has set a person. In balance view, a detail control
        /// given a movement shows the filtered movements of that release group; otherwise it shows
        /// release groups, or all of the person's movements newest first when grouping is ignored.
        /// Outside balance view only an instance with a detail reference loads rows, grouped by
        /// release group and dates or ungrouped.
        /// </summary>
        public void RefreshDataGrid(DeviceMovement groupedDeviceMovement = null)
        {
            if (_person != null)
            {
                if (IsBalanceView == true)
                {
                    if (_deviceMovementUserControlDetailed == null && groupedDeviceMovement != null)
                    {
                        DataGridDeviceMovement.ItemsSource = DeviceMovementController.FilterDetailedReleaseGroup(_dataCollection, groupedDeviceMovement, _showAllDeviceMovements, _showDummies);
                    }
                    else if (_ignoreGrouping == false)
                    {
                        DataGridDeviceMovement.ItemsSource = DeviceMovementController.GroupByReleaseGroup(_dataCollection, _person.Hashcode);
                    }
                    else
                    {
                        DataGridDeviceMovement.ItemsSource = _dataCollection.GetDeviceMovementsForPerson(_person.Hashcode, false).OrderByDescending(d => d.BookingDate).ToList();
                    }

                    return;
                }
                else if (_deviceMovementUserControlDetailed != null)
                {
                    if (_ignoreGrouping == false)
                    {
                        DataGridDeviceMovement.ItemsSource = DeviceMovementController.GroupByReleaseGroupAndDates(_dataCollection, _person.Hashcode, _showAllDeviceMovements, _showDummies);
                    }
                    else
                    {
                        DataGridDeviceMovement.ItemsSource = _dataCollection.GetDeviceMovementsForPerson(_person.Hashcode, false).OrderByDescending(d => d.BookingDate).ToList();
                    }

                    return;
                }
            }
        }

        #region Export to CSV and Excel

        private void ButtonCsv_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ExportExecuted(IsExcel: false);
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex, _person);
            }
        }
        private void ButtonExcel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ExportExecuted(IsExcel: true);
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex, _person);
            }
        }
        private void ExportExecuted(bool IsExcel)
        {
            // Exports exactly the rows now in the grid; a null source or a row that is not
            // IExportable throws, and the click handler logs it.
            var collection = DataGridDeviceMovement.ItemsSource.Cast<IExportable>().ToList();
            CSVAndExcelHandler csvExcelHandler = new CSVAndExcelHandler();

            if (IsExcel == true)
            {
                // Uses the shared DataCollection.CurrentInstance rather than the instance passed
                // to Initialize.
                csvExcelHandler.InitializeExcelMode(DataCollection.CurrentInstance, collection, null, null, true, false);
            }
            else
            {
                csvExcelHandler.InitializeCsvMode(DataCollection.CurrentInstance, collection, null, null, true, false);
            }

            csvExcelHandler.Owner = _owner;
            // Modal and owned by the host window.
            csvExcelHandler.ShowDialog();
        }


        #endregion

        #region Event Click Handling

        private void DataGridDeviceMovement_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (_deviceMovementUserControlDetailed != null)
                {
                    // A click with no selection passes null, which in balance view makes the
                    // detail control show grouped or ungrouped rows instead of one group.
                    var SelectedDeviceMovement = (DeviceMovement)DataGridDeviceMovement.SelectedItem;

                    // Copied before refreshing so the detail control takes the same balance or
                    // non-balance branch as this one.
                    _deviceMovementUserControlDetailed.IsBalanceView = this.IsBalanceView;

                    _deviceMovementUserControlDetailed.RefreshDataGrid(SelectedDeviceMovement);
                }
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex, _person);
            }
        }

        private void DataGridDeviceMovement_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Only the instance without a detail reference opens the editor.
                if (_deviceMovementUserControlDetailed == null)
                {
                    DeviceMovement groupedDeviceMovement = (DataGridDeviceMovement.SelectedItem as DeviceMovement);

                    if (groupedDeviceMovement != null)
                    {
                        // Reloads the movement by hash code so the dialog edits the stored record
                        // rather than the grid row.
                        groupedDeviceMovement = _dataCollection.GetDeviceMovement(groupedDeviceMovement.Hashcode);

                        Handler.DeviceMovementHandler deviceMovementHandler = new Handler.DeviceMovementHandler(_dataCollection, groupedDeviceMovement, false, false, false) { Owner = _owner };
                        deviceMovementHandler.ShowDialog();

                        // The grid reloads only when the dialog reports a save.
                        if (deviceMovementHandler.Saved)
                        {
                            RefreshDataGrid(null);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex, _person);
            }
        }

        #endregion
    }
}
