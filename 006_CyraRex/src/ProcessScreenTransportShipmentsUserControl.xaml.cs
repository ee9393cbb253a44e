/*
 * Cycles through transport shipments whose status is Shipping, showing a page of
 * ProcessScreenRentalItemsToShow rows at a time. Once the control first loads, a DispatcherTimer
 * ticks every ProcessScreenRentalTimerTickSeconds; each tick moves _shipmentIndex with
 * TabManager.CalculateIndex using the count from the previous Filter, then Filter re-reads the
 * shipments and shows the page starting at that index. Grid selection is cleared at once, keeping
 * the grid display-only.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals;
using IxriNo.Visuals.Controller;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using IxriNo.DataWarehouse.Controller;

namespace CyraRex
{
	/// <summary>
	/// Interaction logic for ProcessScreenTransportShipments.xaml
	/// </summary>
	public partial class ProcessScreenTransportShipmentsUserControl : UserControl, ITabUserControl
	{
		#region Fields
		private Window _owner;
		private DataCollection _dataCollection;
		private ThreadUtilities _threadUtilities;
		public string Identification { get; set; }

		#endregion Fields



		#region Constructors

		public ProcessScreenTransportShipmentsUserControl(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities, string identification)
		{
			InitializeComponent();

			_owner = owner;
			_dataCollection = dataCollection;
			_threadUtilities = threadUtilities;
			Identification = identification;

			NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");

			InitializeDataGrid();

			Loaded += Window_Loaded;
		}
		#endregion Constructors
		/// <summary>
		/// Unsubscribes itself so later Loaded events, such as when the tab is shown again, do not
		/// start further timers.
		/// </summary>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			DispatcherTimer t = new DispatcherTimer();
			t.Tick += Timer_Tick;
			t.Interval = new TimeSpan(0, 0, _dataCollection.Configuration.ProcessScreenRentalTimerTickSeconds);
			t.Start();
			Loaded -= Window_Loaded;
		}

		/// <summary>
		/// Start of the page currently shown; advanced only by Timer_Tick.
		/// </summary>
		private int _shipmentIndex = 0;	

		#region Properties
		private List<TransportShipment> _shipments;
		#endregion Properties

		/// <summary>
		/// Passed by ref so CalculateIndex can clear it after the first tick.
		/// </summary>
		bool _isFirstRun = true;
		private void Timer_Tick(object sender, EventArgs e)
		{
			// Relies on _shipments being non-null, which InitializeDataGrid ensures before any
			// tick.
			_shipmentIndex = TabManager.CalculateIndex(_shipmentIndex, _shipments.Count, _dataCollection.Configuration.ProcessScreenRentalItemsToShow, ref _isFirstRun);
			Filter();		
		}

		#region dataGridShipments
		private void InitializeDataGrid()
		{
			try
			{
				DataGrid.Columns.Clear();
				DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.TransportShipmentColumns, true);
				// Any failure while building columns or first filtering is logged, leaving an
				// empty grid and _shipments never null.
				Filter();
			}
			catch (Exception ex)
			{
				ex.Log();
				if (_shipments == null)
					_shipments = new List<TransportShipment>();
			}
		}

		public void Filter()
		{
			if (_dataCollection != null)
			{
				// Recomputed on every call so shipments entering or leaving the Shipping status
				// appear on the next tick.
				List<TransportShipment> transportShipments = _dataCollection.TransportShipments.Where(ts => ts.Status == IxriNo.DataWarehouse.Models.Enum.TransportShipmentStatus.Shipping).ToList();
				_shipments = transportShipments;
				List<TransportShipment> itemsToShow = TabManager.GetItemsToShow(_shipments, _shipmentIndex, _dataCollection.Configuration.ProcessScreenRentalItemsToShow).Cast<TransportShipment>().ToList();
				DataGrid.ItemsSource = itemsToShow;
				DataGrid.Items.Refresh();
			}
		}
		#endregion dataGridShipments

		private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				DataGrid dataGrid = sender as DataGrid;

				if (dataGrid != null)
				{
					// Clearing the selection on every change stops rows from staying highlighted.
					dataGrid.SelectedItem = null;
					dataGrid.Items?.Refresh();
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}
	}
}
