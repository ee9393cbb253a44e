/*
 * A WPF user control that lists positions for calculation and, in billing mode, also shows
 * processes, billing baskets and invoice actions. After construction, Initialize must be called
 * with the owner window and data collection. It stores the billing and credit-note flags, fills
 * the combo boxes, renders the grid columns from the configuration and hides the parts that do not
 * apply to the chosen mode. The billing position list is shared state: CurrentPerson, CurrentDate
 * and EnableReadOnlyForm each push their value into every position already in it. The commands are
 * bound through HandleCommandBindings during Initialize.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using Grid = System.Windows.Controls.Grid;
using Image = System.Windows.Controls.Image;
using Point = System.Windows.Point;

namespace IxriNo.Visuals.Resources
{
    using ContextMenu = System.Windows.Controls.ContextMenu;
	/// <summary>
	/// Interaktionslogik für PositionsCalculationUserControl.xaml
	/// </summary>
	public partial class PositionsCalculationUserControl : UserControl
	{
		/// <summary>
		/// Set by Initialize and read there for the settings defaults and the grid column
		/// configuration.
		/// </summary>
		private DataCollection _dataCollection;
		private Window _owner;

		private ProcessProject _processProject;
		private ContextMenu _processContextMenu;

		private DateTime? _firstBillableDateSelectedBillingBasket;
		private DateTime? _lastBillableDateSelectedBillingBasket;

		private decimal _processDailyFlatRate;
		public event EventHandler<BillingType> ProcessBillingTypeChanged;

		private decimal _processDiscount;
		public event EventHandler<decimal> ProcessDiscountChanged;

		private BillingType _processBillingType;

		public event EventHandler RefreshInvoicePreview;

		/// <summary>
		/// Set false at the start of Initialize and true only after its last step, so it shows
		/// whether setup has finished.
		/// </summary>
		private bool _isInitialized;

		private bool _isAugmented;
		/// <summary>
		/// used to prevent an action from being triggered by a change in a control
		/// </summary>
		public bool PreventColumnChangeEvent { get; set; }
		/// <summary>
		/// Stored by EnableReadOnlyForm and then applied to each billing position's IsEnabled.
		/// </summary>
		private bool _isReadOnly;
		private bool _isBilling;
		/// <summary>
		/// Defaults to false until Initialize overwrites it with its argument.
		/// </summary>
		private bool _isCreditNoteMode = false;

		private bool _avoidOnColumnChargedAmountChanged;

		private Point? _startPoint;
		private List<BillingPosition> _draggedBillingPositions;

		private Point? _startPointBillingBasketPosition;
		private List<BillingBasketPosition> _draggedBillingBasketPositions;

		List<Process> _processes = new List<Process>();
		List<Process> _filteredProcesses = new List<Process>();
		Dictionary<Process, IndexedStorableDictionary<Position>> _processPositions = new Dictionary<Process, IndexedStorableDictionary<Position>>();

		private StorableDictionary<Position> _positions = new StorableDictionary<Position>();
		private List<Position> _createdDownPaymentPositions = new List<Position>();

		private List<BillingPosition> _billingPositions = new List<BillingPosition>();

		private List<BillingBasket> _billingBaskets = new List<BillingBasket>();
		private BillingBasket _selectedBillingBasket;
		private List<BillingBasketPosition> _billingBasketPositions = new List<BillingBasketPosition>();

		private List<BillingBasketPosition> _currentBillingBasketPositions = new List<BillingBasketPosition>();

		private Person _currentPerson;

		/// <summary>
		/// Returns the control's own list instance, so callers see and change the same positions
		/// the control holds.
		/// </summary>
		public List<BillingPosition> BillingPositions
		{
			get { return _billingPositions; }
		}

		public Person CurrentPerson
		{
			get { return _currentPerson; }
			set
			{
				// The new person is pushed into every existing billing position; positions added
				// to the list later do not receive it from this setter, and an empty list leaves
				// nothing to update.
				_currentPerson = value;
				if (_billingPositions != null && _billingPositions.Count > 0)
				{
					_billingPositions.ForEach(bPos => {
						bPos.CurrentPerson = _currentPerson;
					});
				}
			}
		}

		private DateTime? _currentDate;
		public DateTime? CurrentDate { get { return _currentDate; } set
			{
				// Works like CurrentPerson: each position already in the list gets the new date,
				// and later positions are not touched.
				_currentDate = value;
				if (_billingPositions != null && _billingPositions.Count > 0)
				{
					_billingPositions.ForEach(bPos =>
					{
						bPos.CurrentDate = _currentDate;
					});
				}
			}
		}

		#region Commands

		/// <summary>
		/// Each command is its own readonly RoutedCommand instance, so its identity stays fixed for
		/// the command bindings made in Initialize.
		/// </summary>
		private readonly RoutedCommand CommandAddBillingBasket = new RoutedCommand();
		private readonly RoutedCommand CommandEditBillingBasket = new RoutedCommand();
		private readonly RoutedCommand CommandDeleteBillingBasket = new RoutedCommand();

		private readonly RoutedCommand CommandAddAllPositionsToBasket = new RoutedCommand();
		private readonly RoutedCommand CommandAddAllVisiblePositionsToBasket = new RoutedCommand();
		private readonly RoutedCommand CommandAddBillingBasketTextPosition = new RoutedCommand();
		private readonly RoutedCommand CommandAddBillingBasketFlatRatePosition = new RoutedCommand();
		private readonly RoutedCommand CommandDeleteBillingBasketPosition = new RoutedCommand();
		private readonly RoutedCommand CommandMoveBillingBasketPositionUp = new RoutedCommand();
		private readonly RoutedCommand CommandMoveBillingBasketPositionDown = new RoutedCommand();

		private readonly RoutedCommand CommandPlanBillingSetDate = new RoutedCommand();
		private readonly RoutedCommand CommandPlanBillingSetDayFactor = new RoutedCommand();
		private readonly RoutedCommand CommandPlanBillingMaxValues = new RoutedCommand();

		private readonly RoutedCommand CommandProformaInvoice = new RoutedCommand();
		private readonly RoutedCommand CommandInvoice = new RoutedCommand();
		private readonly RoutedCommand CommandCreditNote = new RoutedCommand();

		private readonly RoutedCommand CommandAddProcessFlatRateToBasket = new RoutedCommand();
		private readonly RoutedCommand CommandAddProcessToBasket = new RoutedCommand();

		private readonly RoutedCommand CommandSetPositionDiscount = new RoutedCommand();
		private readonly RoutedCommand CommandSetPositionDiscount2 = new RoutedCommand();

		#endregion Commands

		public PositionsCalculationUserControl()
		{
			// InitializeComponent creates the named XAML controls, so it has to run before
			// ConnectEventHandlers.
			InitializeComponent();
			ConnectEventHandlers();
		}

		#region Positions

		public void Initialize(Window owner, DataCollection dataCollection, bool isBilling = false, bool isCreditNoteMode = false)
		{
			// Cleared first so that anything reacting to control changes during setup can see that
			// initialization is still running.
			_isInitialized = false;
			_dataCollection = dataCollection;
			_owner = owner;

			_isBilling = isBilling;
			_isCreditNoteMode = isCreditNoteMode;

			// Runs only after both mode flags are stored, so it sees the values passed in this
			// call.
			HandleCreditNoteMode();

			TranslateControls();
			HandleCommandBindings();

			// remove "Free" from BillingType selection
			ComboBoxBillingType.SetItems(StaticTranslatableEnumCollection<BillingType>.GetObjects(null).Where(b => b != BillingType.Free).ToList(), false);
			// Uses the configured default billing type, or Normal when the setting is null.
			ComboBoxBillingType.SelectedItem = _dataCollection.IxriNoSettings.DefaultBillingType ?? BillingType.Normal;

			TreeViewSubGroups.Initialize<PositionSubGroup>(dataCollection);

			TreeViewProcesses.Initialize(owner, dataCollection);

			ComboBoxIntervalAutoInvoice.SetItems(StaticTranslatableEnumCollection<PaymentInterval>.GetObjects(null), false);
			// Auto invoicing starts deactivated, and the next-date picker cannot show days before
			// today.
			ComboBoxIntervalAutoInvoice.SelectedItem = PaymentInterval.Deactivated;
			DatePickerNextAutoInvoice.DisplayDateStart = DateTime.Today;

			// The plan-billing factor uses the decimal places configured in the settings.
			NumericUpDownPlanBillingFactor.Decimals = dataCollection.IxriNoSettings.DefaultDecimals;

			// Render the datagrid columns
			DataGridBillingPositions.RenderDataGridColumns(_dataCollection.Configuration.BillingPositionColumns);
			DataGridBasketPositions.RenderDataGridColumns(_dataCollection.Configuration.BillingBasketPositionColumns);

			// only used, if auto invoice is deactivated
			if(ComboBoxIntervalAutoInvoice.SelectedItem == PaymentInterval.Deactivated)
            {
				DataGridBasketPositions.RenderDataGridColumns(_dataCollection.Configuration.AdditionalBillingBasketPositionColumns);
			}
			
			DataGridBillingBaskets.RenderDataGridColumns(_dataCollection.Configuration.BillingBasketColumns);

            // Outside billing, the process tree, baskets, billing grids and auto-invoice parts are
            // collapsed. Their rows get a minimum of 0 and Auto height so they take no space, and
            // the basket splitter is disabled. In billing mode, the mark-as-calculated panel and
            // billing type grid are hidden instead.
            if (!_isBilling)
			{
				// hide the components for billing
				TreeViewProcesses.Visibility = Visibility.Collapsed;
				GridSplitterTreeViewProcesses.Visibility = Visibility.Collapsed;
				GridRowTreeViewProcesses.MinHeight = 0;
				GridRowTreeViewProcesses.Height = new GridLength(0, GridUnitType.Auto);
				GridRowBaskets.MinHeight = 0;
				GridRowBaskets.Height = new GridLength(0, GridUnitType.Auto);
				GridBilling1.Visibility = Visibility.Collapsed;
				GridBilling2.Visibility = Visibility.Collapsed;
				GridBilling3.Visibility = Visibility.Collapsed;
				GridSplitterBaskets.IsEnabled = false;
				GridAutoInvoice.Visibility = Visibility.Collapsed;
				BorderAutoInvoice1.Visibility = Visibility.Collapsed;
				BorderAutoInvoice2.Visibility = Visibility.Collapsed;
			}
			else
			{
				PanelMarkAsCalculated.Visibility = Visibility.Collapsed;
				GridBillingType.Visibility = Visibility.Collapsed;
			}

			// Credit-note mode hides the auto-invoice parts whether or not billing mode is on.
			if (_isCreditNoteMode)
			{
				GridAutoInvoice.Visibility = Visibility.Collapsed;
				BorderAutoInvoice1.Visibility = Visibility.Collapsed;
				BorderAutoInvoice2.Visibility = Visibility.Collapsed;
			}

			EnableRestrictionChecks();

			InitializeExpander();

			_isInitialized = true;
		}

        /// <summary>
        /// Ties both the billing type label and its combo box to restriction checks on the Process
        /// BillingType property.
        /// </summary>
        private void EnableRestrictionChecks()
        {
			LabelBillingType.EnableRestrictionChecks(OwnerType.Process, nameof(Process.BillingType));
			ComboBoxBillingType.EnableRestrictionChecks(OwnerType.Process, nameof(Process.BillingType));
		}

        /// <summary>
        /// Enables or disables the editable controls together and records the flag. Each current
        /// billing position gets the matching IsEnabled value; a null or empty list skips that
        /// step.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly)
		{
			_isReadOnly = isReadOnly;

			ComboBoxBillingType.IsEnabled = !isReadOnly;
			NumericTextBoxDailyFlatRate.IsEnabled = !isReadOnly;
			DataGridBillingPositions.IsEnabled = !isReadOnly;
			ButtonSetPositionDiscount.IsEnabled = !isReadOnly;
			GridBilling1.IsEnabled = !isReadOnly;
			GridBilling2.IsEnabled = !isReadOnly;
			GridBilling3.IsEnabled = !isReadOnly;
			ButtonMarkAsCalculated.IsEnabled = !isReadOnly;
			GridAutoInvoice.IsEnabled = !isReadOnly;

			if (_billingPositions != null)
            {
				_billingPositions.ForEach(cp =>
				{
					cp.IsEnabled = !_isReadOnly;
				});
			}
		}

		#endregion Positions
	}

}
