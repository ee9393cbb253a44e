/*
 * Shows selling processes of the confirmation variation in a grid, narrowed by the ribbon's search
 * text, checkboxes, date range, date type and client selection, and opens a selected process for
 * editing, order status or supplier selection. The constructor wires ribbon events and command
 * bindings, then waits through InitialLoading until all data is present before filling the client
 * filter, building columns and rendering the first result. Nearly every filter change ends in
 * ReRenderDataGrid, which queries ProcessSqlFilter, keeps only processes the user may see under
 * "USEPLANNINGTAB", and writes the date-type index and selected client hashcodes back to the
 * configuration so Initialize can restore them later.
 */
#region Using directives

using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using Microsoft.Win32;
using nGantt;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

#endregion Using directives

namespace CyraRex {
	/// <summary>
	/// Interaction logic for PlanningUserControl.xaml
	/// </summary>
	public partial class PlanningUserControl : UserControl, ITabUserControl, IRefreshable {
		#region Fields
		/// <summary>
		/// Passed as owner to every window opened by the command handlers.
		/// </summary>
		private Window _owner;
		/// <summary>
		/// Supplies translations, configuration, clients and the data the process filter queries.
		/// </summary>
		private DataCollection _dataCollection;
		private ThreadUtilities _threadUtilities;
		public string Identification { get; set; }

		#endregion Fields



		#region Commands
		public RoutedCommand CommandShowOrderProposals = new RoutedCommand();
		public RoutedCommand CommandLackQuantitiesCreateNewRentalProcess = new RoutedCommand();
		public RoutedCommand CommandLackQuantitiesCreateNewSellingProcess = new RoutedCommand();
		public RoutedCommand CommandStartSupplierSelection = new RoutedCommand();
		public RoutedCommand CommandShowOrderPlanning = new RoutedCommand();
		#endregion Commands


		#region Command dictionaries
		/// <summary>
		/// Only CommandEditProcess is added to this dictionary in HandleCommandBindings.
		/// </summary>
		private Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();
		private Dictionary<string, Binding> _bindingCollection = new Dictionary<string, Binding>();

		public RoutedCommand CommandEditProcess = new RoutedCommand();

		/// <summary>
		/// Contains <see cref="RoutedCommand"/> objects that are used within the form.
		/// </summary>
		public Dictionary<string, RoutedCommand> CommandCollection
		{
			get
			{
				return _commandCollection;
			}
		}
		public Dictionary<string, Binding> BindingCollection
		{
			get
			{
				return _bindingCollection;
			}
		}

		#endregion Command dictionaries

		public PlanningUserControl(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities, string identification)
		{
			InitializeComponent();

			// Uses the parameter rather than the field, because the fields are assigned only after
			// this line.
			InitialLoadingSpinner.ToolTip = dataCollection.Configuration.TranslationCollection.GetTranslation("InitialLoadingWaitForData");

			_owner = owner;
			_dataCollection = dataCollection;
			_threadUtilities = threadUtilities;
			Identification = identification;

			// Runs after InitializeComponent because it assigns commands to Ribbon buttons, which
			// exist only once the XAML is loaded.
			HandleCommandBindings();

			#region Translate Controls
			TranslateControls();
			#endregion Translate Controls

			Ribbon.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearch_KeyDown;
			Ribbon.CheckBoxFilterHideClosed.Click += Ribbon_CheckBoxChanged;
			Ribbon.CheckBoxFilterOnlyComingEvents.Click += Ribbon_CheckBoxChanged;
			Ribbon.DatePickerStartDate.SelectedDateChanged += DatePickerDate_SelectedDateChanged;
			Ribbon.DatePickerEndDate.SelectedDateChanged += DatePickerDate_SelectedDateChanged;
			Ribbon.ComboBoxFilterClient.SelectionChanged += ComboBoxFilterClient_SelectedDateChanged;
			// Click is assigned rather than added to, so the reset handler replaces whatever value
			// the member held.
			Ribbon.ResetButton.Click = Ribbon_ClickReset;

			// The callback goes through Dispatcher.Invoke so the grid and spinner are touched on
			// this control's UI thread whichever thread runs it; Initialize must precede
			// ReRenderDataGrid because it sets the date-type selection that ReRenderDataGrid casts
			// to ProcessFilterDateSearchMode.
			InitialLoading.CheckLoaded(this, () => InitialLoading.AllLoaded, () =>
			{
				Dispatcher.Invoke(() => {
					Initialize();
					ReRenderDataGrid();
					InitialLoadingSpinner.Visibility = System.Windows.Visibility.Collapsed;
				});

			});
		}

		

		/// <summary>
		/// Fills the client combo with the current user's clients sorted by company, reselects the
		/// saved clients, then builds the grid columns; the items source is set before the
		/// selection so the saved clients can be matched.
		/// </summary>
		private void Initialize()
		{
			#region Fill filter clients
			Ribbon.ComboBoxFilterClient.ItemsSource = ClientController.GetClientsByPersonUser(DataCollection.CurrentInstance.CurrentUser).OrderBy(c => c.Company).ToList();
			#endregion Fill filter clients


			#region Preselect filter clients
			if(_dataCollection.Configuration.PlanningProcessUserControlFilterClientHashcodes != null)
			{
				// Indexing Clients with the saved hashcode list yields the clients to reselect;
				// with no saved hashcodes the combo keeps its default selection.
				Ribbon.ComboBoxFilterClient.SelectedItems = _dataCollection.Clients[_dataCollection.Configuration.PlanningProcessUserControlFilterClientHashcodes];
			}
			#endregion Preselect filter clients



			InitializeDataGrid();
		}


		/// <summary>
		/// Only the Return key triggers a query, so typing does not reload the grid on every
		/// keystroke.
		/// </summary>
		private void TextBoxSearch_KeyDown(object sender, KeyEventArgs e)
		{
			try
			{
				if (_dataCollection != null && e.Key == Key.Return)
				{
					ReRenderDataGrid();
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		private void SearchExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				if (_dataCollection != null)
				{
					ReRenderDataGrid();
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		
		#region Handler
		/// <summary>
		/// Binds three commands to this control and to ribbon buttons; only the edit command gets a
		/// CanExecute check, the E key gesture and an entry in CommandCollection, so the other two
		/// stay enabled and check the selection themselves.
		/// </summary>
		private void HandleCommandBindings()
		{
			#region EditProcess

			CommandBinding bindingEditProcess = new CommandBinding(this.CommandEditProcess, CommandEditProcessExecuted, CanEditProcess);
			this.CommandBindings.Add(bindingEditProcess);

			Ribbon.EditButton.Command = this.CommandEditProcess;

			_commandCollection.Add("CommandEditProcess", CommandEditProcess);
			this.AddKeyGesture(Key.E, this.CommandEditProcess);
			#endregion EditProcess

			#region CommandStartSupplierSelection
			
			CommandBinding bindingStartSupplierSelection = new CommandBinding(this.CommandStartSupplierSelection, CommandStartSupplierSelectionExecuted);
			this.CommandBindings.Add(bindingStartSupplierSelection);

			Ribbon.ButtonSupplierSelection.Command = this.CommandStartSupplierSelection;

			#endregion CommandStartSupplierSelection


			#region CommandShowOrderPlanning

			CommandBinding bindingOrderPlanning = new CommandBinding(this.CommandShowOrderPlanning, CommandShowOrderPlanningExecuted);
			this.CommandBindings.Add(bindingOrderPlanning);

			Ribbon.ButtonOrderPlanning.Command = this.CommandShowOrderPlanning;

			#endregion CommandShowOrderPlanning
		}
		private void CanEditProcess(object sender, CanExecuteRoutedEventArgs e)
		{
			// Editing is allowed only with exactly one row selected.
			e.CanExecute = (DataGridProcesses.SelectedItem != null && DataGridProcesses.SelectedItems.Count == 1);
		}
		/// <summary>
		/// The edit window is opened with Show, so this method returns at once and the grid is not
		/// re-rendered when it closes.
		/// </summary>
		private void CommandEditProcessExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			Process process = DataGridProcesses.SelectedItem as Process;

			try
			{
				if(process != null)
				{
					var planningProcessHandler = new CyraRex.Handler.PlanningProcessHandler(_dataCollection, process, true)
					{ Owner = _owner};
					planningProcessHandler.Show();
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}
		/// <summary>
		/// Opened modally with ShowDialog; the owner window goes both to the constructor and to
		/// Owner.
		/// </summary>
		private void CommandShowOrderPlanningExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				Process process = DataGridProcesses.SelectedItem as Process;

				if(process != null)
				{
					var processOrderStatusHandler = new CyraRex.Handler.ProcessOrderStatusHandler(_owner, _dataCollection, process)
					{ Owner = _owner};
					processOrderStatusHandler.ShowDialog();
				}
			}
			catch(Exception ex)
			{
				ex.Log();
			}
		}
		/// <summary>
		/// With several rows selected, SelectedItem supplies the process; a non-Process item makes
		/// the cast throw, which is caught and logged.
		/// </summary>
		private void CommandStartSupplierSelectionExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				if (DataGridProcesses.SelectedItem != null)
				{
					var supplierSelection = new SupplierSelectionHandler(_dataCollection, TabManager.GetInstantiatedTabManager());
					supplierSelection.AugmentForm((Process)DataGridProcesses.SelectedItem);
					supplierSelection.Owner = _owner;
					supplierSelection.ShowDialog();
					// Re-renders after the modal dialog closes so changes made during supplier
					// selection show in the grid.
					ReRenderDataGrid();
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}
		#endregion Command handling

		private void TranslateControls()
		{
			Ribbon.TranslateControls(_dataCollection);
			NoDataLabelProcesses.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("SearchForData");
		}
		
		#region Handle filters
		private void Ribbon_ClickReset(object sender, RoutedEventArgs e)
		{
			try
			{
				ResetFilter();
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		/// Clears the search text, the only-coming-events box and the client selection, leaving the
		/// hide-closed box, date pickers and date type as they are; the empty client list is then
		/// saved by ReRenderDataGrid.
		/// </summary>
		private void ResetFilter()
		{
			Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text = String.Empty;
			Ribbon.CheckBoxFilterOnlyComingEvents.IsChecked = false;
			Ribbon.ComboBoxFilterClient.SelectedItems = new List<Client>();
			ReRenderDataGrid();
		}

		/// <summary>
		/// Shared by both ribbon checkboxes; the splash screen covers the reload and is stopped in
		/// finally even when the reload throws.
		/// </summary>
		private void Ribbon_CheckBoxChanged(object sender, EventArgs e)
		{
			try
			{
				SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.CustomSplashScreen);
				SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));

				// Whichever checkbox raised the click, its state is stored as
				// HideArchivedProcesses; IsChecked.Value throws on an indeterminate state, which
				// the catch logs.
				_dataCollection.Configuration.HideArchivedProcesses = ((CheckBox)sender).IsChecked.Value;
				ReRenderDataGrid();
			}
			catch (Exception ex)
			{
				ex.Log();
			}
			finally
			{
				SplashScreenFactory.StopSplashScreen();
			}

		}
		private void Ribbon_FilterChanged(object sender, EventArgs e)
		{
			try
			{
				ReRenderDataGrid();
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		private void DatePickerDate_SelectedDateChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			try
			{
				ReRenderDataGrid();
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}
		private void Ribbon_FilterTypeChanged(object sender, EventArgs e)
		{
			try
			{
				ReRenderDataGrid();
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}


		/// <summary>
		/// Any change in the client selection re-queries the grid, and ReRenderDataGrid saves the
		/// new selection.
		/// </summary>
		private void ComboBoxFilterClient_SelectedDateChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			try
			{
				ReRenderDataGrid();
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		#endregion Handle filters

		/// <summary>
		/// Restores the saved date-type index before columns are rendered from
		/// PlanningProcessColumns, so the first render uses the user's last date mode.
		/// </summary>
		private void InitializeDataGrid()
		{
			DataGridProcesses.Columns.Clear();


			#region Preselect filter DateType
			Ribbon.ComboBoxFilterDateType.SelectedIndex = _dataCollection.Configuration.ProcessUserControlFilterDateTypeSelectedIndex;
			#endregion Preselect filter DateType

			
			DataGridControls.RenderDataGridColumns(DataGridProcesses, _dataCollection.Configuration.PlanningProcessColumns, true); 
		}

		public void ReRenderDataGrid()
		{
			// Replaces the "SearchForData" text set by TranslateControls once a query has run.
			NoDataLabelProcesses.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");

			// No selection gives null rather than an empty list.
			var filterClients = Ribbon.ComboBoxFilterClient.SelectedItems != null ? Ribbon.ComboBoxFilterClient.SelectedItems.Cast<Client>().ToList() : null;

			// Clearing ItemsSource first makes the grid drop its old rows before the new sequence
			// is assigned.
			DataGridProcesses.ItemsSource = null;
			int totalCount;
			// Fixed arguments limit the result to SellingProcess type and Confirmation variation,
			// the remaining arguments come from the ribbon, and totalCount is not read; the
			// authorisation check is a LINQ Where, so it runs per process as the grid enumerates
			// the result.
			DataGridProcesses.ItemsSource = ProcessSqlFilter.Filter(_dataCollection, Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text, Ribbon.CheckBoxFilterHideClosed.IsChecked.Value, false, false, Ribbon.CheckBoxFilterOnlyComingEvents.IsChecked.Value, null, null, new List<ProcessType>() { ProcessType.SellingProcess }, new List<ProcessVariation>() {ProcessVariation.Confirmation}, null, Ribbon.DatePickerStartDate.SelectedDate, Ribbon.DatePickerEndDate.SelectedDate, (ProcessFilterDateSearchMode)Ribbon.ComboBoxFilterDateType.SelectedItem, null, null, null, null, null, null, filterClients, null, 0, null, null, null, null, null, null, null, null, out totalCount, null).Where(p => ProcessController.AuthorisedForProcess(_dataCollection, p, "USEPLANNINGTAB"));


			#region Save user settings for filter DateType
			// Saved on every render so the next InitializeDataGrid restores this date mode.
			_dataCollection.Configuration.ProcessUserControlFilterDateTypeSelectedIndex = Ribbon.ComboBoxFilterDateType.SelectedIndex;
			#endregion Save user settings for filter DateType

			#region Save user settings for filter client
			_dataCollection.Configuration.PlanningProcessUserControlFilterClientHashcodes = Ribbon.ComboBoxFilterClient.SelectedItems != null ? Ribbon.ComboBoxFilterClient.SelectedItems.Cast<Client>().Select(pt => pt.Hashcode).ToList() : null;
			#endregion Save user settings for filter client
		}
		
		/// <summary>
		/// Opens editing only when the element under the mouse sits directly in a DataGridCell, so
		/// double-clicks on headers or empty space do nothing; going through CanExecute also
		/// requires exactly one selected row.
		/// </summary>
		private void DataGridProcesses_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			var originalSource = e.MouseDevice.DirectlyOver;

			if (originalSource != null && originalSource is FrameworkElement && ((FrameworkElement)originalSource).Parent is DataGridCell)
			{
				if (CommandEditProcess.CanExecute(null, this))
				{
					CommandEditProcess.Execute(null, this);
				}
			}
		}


		#region ITabUserControl implementation



		/// <summary>
		/// Lets the tab host reload the grid; failures are logged instead of escaping to the
		/// caller.
		/// </summary>
		public void Refresh()
		{
			try
			{
				ReRenderDataGrid();
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}


		#endregion ITabUserControl implementation	
	}

}
