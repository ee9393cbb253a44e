/*
 * Sets up the filter panel of a WPF user control that shows process employment through the nGantt
 * chart library. Initialize stores the data collection and owner window, calls TranslateControls,
 * HandleCommandBindings and InitializeGanttControl, then fills the filter combo boxes and picks
 * default period and view type. Without a process it restores saved filter choices from the
 * configuration; with a process it resets the filters and narrows them to that process's name,
 * variation, flags and working days. _isInitialized becomes true only at the end of Initialize.
 * CleanUpGarbage walks the context menus kept in _contextMenus, clears their commands and empties
 * the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Webservice;
using nGantt;
using nGantt.GanttChart;
using CyraRex.Buttons;
using CyraRex.Resources;

namespace CyraRex.Resources
{
	/// <summary>
	/// Interaction logic for PersonHandlerEmploymentUserControl.xaml
	/// </summary>
	public partial class PersonHandlerEmploymentUserControl : UserControl
	{
		/// <summary>
		/// Null until Initialize assigns it; every combo box source and saved setting read in
		/// Initialize comes from this object.
		/// </summary>
		private DataCollection _dataCollection = null;
		private Window _owner;

		/// <summary>
		/// Public fields, so each control instance owns its own command objects that XAML or
		/// callers can refer to.
		/// </summary>
		public RoutedCommand CommandSearch = new RoutedCommand();
		public RoutedCommand CommandReset = new RoutedCommand();
		public RoutedCommand CommandChangeTimeBackwards = new RoutedCommand();
		public RoutedCommand CommandExportCrewDeploymentData = new RoutedCommand();
		public RoutedCommand CommandChangeTimeForwards = new RoutedCommand();
		public RoutedCommand CommandPrintEmployment = new RoutedCommand();
		public RoutedCommand CommandPdfEmployment = new RoutedCommand();
		public Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();

		private bool _resetting;
		private bool _filtering = false;
		private DateTime _startDate;
		private DateTime _endDate;
		private string _filterText;
		private bool _showOnlyProcessesInDateRange;
		private bool _showArchived = false;
		private bool _showCancelled = false;
		private bool _showCrew = false;
		private bool _showArticlePosition = false;
		private bool _showTransport = false;
		private bool _orderSubGroupsByDate = false;
		private bool _onlyRequestedChangedPositions = false;
		private bool _excludeFinishedPlanningPositions = false;
		private bool _excludePlanningPositions = false;
		private bool _excludeAssignedDisposalPositions = false;
		private bool _excludeNotRequiredDisposalPositions = false;
		private bool _showOnlyStartingOrEnding = false;
		private List<ProcessType> _selectedProcessTypes;
		private List<ProcessVariation> _processVariations;
		private List<ProcessContainsArticleTypeStatus> _selectedProcessContainsArticleTypeStatus;
		private List<ProductionType> _selectedProductionTypes;
		private List<Shipping> _selectedShippings;
		private List<PersonUser> _selectedProjectManager;
		private List<Process> _processes;
		private bool _isInitialized;

		private BrushConverter _brushConverter;
		private Brush _orangeBrush;
		private Brush _blueBrush;
		private Brush _grayBrush;
		private Brush _grayLightBrush;
		private Brush _greenBrush;
		private Brush _yellowBrush;
		private Brush _redBrush;
		private Brush _purpleblueBrush;
		private Brush _peachOrangeBrush;
		private Brush _greenLightBrush;
		private Brush _blackLightBrush;
		private Brush _blackLightBrush2;
		private Brush _purpleblueLightBrush;
		private Brush _blueLightBrush;
		private Brush _transparentBrush;
		private Brush _alertBrush;
		private List<ArticleInstance> _articles;
		private List<Person> _persons;
		private List<Transport> _transports;
		/// <summary>
		/// Created with the control, so these collections are never null even before Initialize
		/// runs.
		/// </summary>
		private ObservableCollection<ContextMenuItem> _ganttTaskContextMenuItems = new ObservableCollection<ContextMenuItem>();
		private ObservableCollection<SelectionContextMenuItem> _selectionContextMenuItems = new ObservableCollection<SelectionContextMenuItem>();
		private ObservableCollection<GroupContextMenuItem> _groupContextMenuItems = new ObservableCollection<GroupContextMenuItem>();
		/// <summary>
		/// The menus CleanUpGarbage iterates; any menu added here has its item commands cleared on
		/// cleanup.
		/// </summary>
		public List<System.Windows.Controls.ContextMenu> _contextMenus = new List<System.Windows.Controls.ContextMenu>();

		/// <summary>
		/// Nullable so that "no range yet" can be told apart from a real date.
		/// </summary>
		private DateTime? _currentStartDateTime;
		private DateTime? _currentEndDateTime;


		public PersonHandlerEmploymentUserControl()
		{
			InitializeComponent();
		}
		public PersonHandlerEmploymentUserControl(DateTime start, DateTime end)
		{
			InitializeComponent();
		}

		/// <summary>
		/// The process argument switches between restoring the user's saved filters (null) and
		/// opening the view focused on one process.
		/// </summary>
		public void Initialize(DataCollection dataCollection, Window owner, Process process = null)
		{
			_dataCollection = dataCollection;
			_owner = owner;

			// These three calls come after the fields are set because later steps, and possibly
			// these, read _dataCollection and _owner.
			TranslateControls();
			HandleCommandBindings();
			InitializeGanttControl();

			// Only these six process types can be chosen in the type filter.
			List<ProcessType> processTypes = new List<ProcessType>();
			processTypes.Add(ProcessType.RentalProcess);
			processTypes.Add(ProcessType.InstallationProcess);
			processTypes.Add(ProcessType.ManufacturingProcess);
			processTypes.Add(ProcessType.CharterProcess);
			processTypes.Add(ProcessType.AbsenceProcess);
			processTypes.Add(ProcessType.ServiceProcess);

			ComboBoxFilterType.ItemsSource = processTypes;
			List<ProcessContainsArticleTypeStatus> containsArticlePositionStatuses = ProcessContainsArticleTypeStatus.GetProcessContainsArticleTypeStatus();
			// Undefined is removed so it cannot be chosen as a filter value.
			containsArticlePositionStatuses.Remove(ProcessContainsArticleTypeStatus.Undefined);
			ComboBoxFilterProcessContainsArticleTypeStatus.ItemsSource = containsArticlePositionStatuses;

			var productionTypes = _dataCollection.ProductionTypeCollection.OrderBy(pt => pt.Name).ToList();
			ComboBoxFilterProductionType.ItemsSource = productionTypes;

			var ownUsers = _dataCollection.PersonUser.OrderBy(pt => pt.Name).ToList();
			ComboBoxFilterProjectManager.ItemsSource = ownUsers;

			var shippings = _dataCollection.ShippingCollection.OrderBy(s => s.Name).ToList();
			ComboBoxFilterShipping.ItemsSource = shippings;

			ComboBoxPeriod.ItemsSource = SpecialDateRelativeToToday.GetSpecialDatesWithEmptyEntry();
			// Default period; the list also holds an empty entry, which allows no relative period
			// to be chosen.
			ComboBoxPeriod.SelectedItem = SpecialDateRelativeToToday.Minus3Plus30;

			ComboBoxViewType.ItemsSource = StaticTranslatableEnumCollection<GanttWorkingDaysViewType>.GetObjects();
			// Index 0 selects the first view type in the collection's order.
			ComboBoxViewType.SelectedIndex = 0;

			// Only these four variations are offered; the process branch below checks against this
			// same list before preselecting one.
			List<ProcessVariation> processVariations = new List<ProcessVariation>
			{
				ProcessVariation.Offer,
				ProcessVariation.Confirmation,
				ProcessVariation.Inquiry,
				ProcessVariation.Order
			};

			MultiSelectComboBoxProcessVariation.ItemsSource = processVariations;

			// Each saved selection is applied only when its configuration value is non-null, so a
			// missing setting keeps the combo box's current selection.
			if (process == null)
			{
				TextBoxSearchUserControl.TranslateControls(_dataCollection);
				CheckBoxShowOnlyPorcessesInsideDateRange.IsChecked = _dataCollection.Configuration.EmploymentUserControlShowOnlyProcesssInsideDateRange;
				if (_dataCollection.Configuration.EmploymentUserControlShowProcessVariations != null)
				{
					// Stored numeric values are matched against all ProcessVariation objects, so a
					// saved value with no matching object is dropped.
					MultiSelectComboBoxProcessVariation.SelectedItems = StaticTranslatableEnumCollection<ProcessVariation>.GetObjects().
						Where(p => _dataCollection.Configuration.EmploymentUserControlShowProcessVariations.Contains(p.NumericValue));
				}
				CheckBoxShowArchived.IsChecked = _dataCollection.Configuration.EmploymentUserControlShowArchived;
				CheckBoxShowCancelled.IsChecked = _dataCollection.Configuration.EmploymentUserControlShowCancelled;
				// The cell format and position options start unchecked here, unlike the process
				// branch, which reads the format options from configuration.
				CheckBoxFormatCellShowCrew.IsChecked = false;
				CheckBoxFormatCellShowTransport.IsChecked = false;
				CheckBoxFormatCellShowArticlePosition.IsChecked = false;
				CheckBoxOrderSubGroupsByDate.IsChecked = false;
				CheckBoxOnlyRequestedChangedPositions.IsChecked = false;
                CheckBoxExcludeFinishedPlanningPositions.IsChecked = false;
                CheckBoxExcludePlanningPositions.IsChecked = false;
				CheckBoxExcludeAssignedDisposalPositions.IsChecked = false;
				if (_dataCollection.Configuration.EmploymentUserControlFilterProcessTypeSelected != null)
				{
					ComboBoxFilterType.SelectedItems = ProcessType.GetObjects(_dataCollection.Configuration.EmploymentUserControlFilterProcessTypeSelected);
				}
				if (_dataCollection.Configuration.EmploymentUserControlFilterProcessContainsArticleTypeStatusSelected != null)
				{
					ComboBoxFilterProcessContainsArticleTypeStatus.SelectedItems = ProcessContainsArticleTypeStatus.GetProcessContainsArticleTypeStatus(_dataCollection.Configuration.EmploymentUserControlFilterProcessContainsArticleTypeStatusSelected);
				}
				if (_dataCollection.Configuration.EmploymentUserControlFilterProductionTypesSelected != null)
				{
					ComboBoxFilterProductionType.SelectedItems = _dataCollection.GetProductionTypes(_dataCollection.Configuration.EmploymentUserControlFilterProductionTypesSelected);
				}
				if (_dataCollection.Configuration.EmploymentUserControlFilterShippingSelected != null)
				{
					ComboBoxFilterShipping.SelectedItems = _dataCollection.GetShippings(_dataCollection.Configuration.EmploymentUserControlFilterShippingSelected);
				}
				if (_dataCollection.Configuration.EmploymentUserControlFilterProjectManagerSelected != null)
				{
					ComboBoxFilterProjectManager.SelectedItems = _dataCollection.GetPersonUser(_dataCollection.Configuration.EmploymentUserControlFilterProjectManagerSelected);
				}
			}
			else
			{
				// Called with null sender and arguments, so the reset handler must not depend on
				// them; it runs first so the narrowing below is not mixed with older filter state.
				CommandResetExecuted(null, null);
				DateTime? from = null;
				if (process != null)
				{
					if (process.FirstWorkingDay.HasValue)
					{
						// The range is widened by one day on each side: a process working from day
						// 10 to day 14 gives a range from day 9 to day 15. A missing working day
						// leaves the bound null, which clears that date picker.
						from = process.FirstWorkingDay.Value.AddDays(-1);
					}
				}
				DateTime? to = null;
				if (process != null)
				{
					if (process.LastWorkingDay.HasValue)
					{
						to = process.LastWorkingDay.Value.AddDays(1);
					}
				}
				TextBoxSearchUserControl.TextBoxSearch.Text = process.EventName;
				// A variation outside the four offered leaves the selection as the reset left it.
				if (processVariations.Contains(process.ProcessVariation))
				{
					MultiSelectComboBoxProcessVariation.SelectedItems = new List<ProcessVariation>
					{
						process.ProcessVariation
					};
				}
				// Archived and cancelled are only switched on, never off, so the chosen process is
				// not filtered out by its own state.
				if (process.IsArchived)
				{
					CheckBoxShowArchived.IsChecked = true;
				}
				if (process.IsCancelled)
				{
					CheckBoxShowCancelled.IsChecked = true;
				}
				DatePickerStart.SelectedDate = from;
				DatePickerEnd.SelectedDate = to;

				CheckBoxFormatCellShowCrew.IsChecked = _dataCollection.Configuration.EmploymentUserControlShowCrew;
				CheckBoxFormatCellShowTransport.IsChecked = _dataCollection.Configuration.EmploymentUserControlShowTransport;
				CheckBoxFormatCellShowArticlePosition.IsChecked = _dataCollection.Configuration.EmploymentUserControlShowArticlePosition;
			}

			// The auto-refresh interval in seconds comes from configuration in both branches.
			NumericUpDownAutoRefreshInterval.Value = _dataCollection.Configuration.ProcessScreenEmploymentTimerTickSeconds;


			TextBoxSearchUserControl.TextBoxSearch.Focus();

			// A null setting is filled in from the checkbox's current state, so the configuration
			// always holds a value after the first Initialize.
			if (_dataCollection.Configuration.PersonHandlerEmploymentAutoRefresh.HasValue)
			{
				CheckBoxAutoRefresh.IsChecked = _dataCollection.Configuration.PersonHandlerEmploymentAutoRefresh;
			}
			else
			{
				_dataCollection.Configuration.PersonHandlerEmploymentAutoRefresh = CheckBoxAutoRefresh.IsChecked;
			}

			// Grouping by personnel is restored from configuration in both branches.
			CheckBoxGroupByPersonnel.IsChecked = _dataCollection.Configuration.EmploymentUserControlGroupByPersonnel;
			// The crew deployment export panel starts hidden.
			StackPanelExportCrewDeploymentData.Visibility = Visibility.Collapsed;

			// Set last, so handlers fired while controls are being filled above still see false.
			_isInitialized = true;
		}

		/// <summary>
		/// Drops the command references of the context menus so they no longer keep this control alive.
		/// </summary>
		public void CleanUpGarbage()
		{
			// Each menu's items are cleared recursively, so nested submenu items lose their
			// commands as well.
			foreach (System.Windows.Controls.ContextMenu contextMenu in _contextMenus)
			{
				IxriNo.Visuals.Controller.Auxiliaries.ClearCommandsForItemCollectionRecursive(contextMenu.Items);
			}
			// Emptying the list drops the references to the menus and keeps a second call from
			// processing the same menus again.
			_contextMenus.Clear();
		}
	}
}
