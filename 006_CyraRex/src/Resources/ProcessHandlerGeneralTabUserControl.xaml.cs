/*
 * Declares the state of a partial WPF user control: the data it works on, the events it can raise
 * towards its owner, and the routed commands its XAML can bind to. The constructor only loads the
 * XAML layout, so the data collection, process and process type all stay unset until they are
 * assigned later. Assigning Positions has a side effect: it recomputes a supplier flag on
 * ProcessHandlerCustomerChooseUserControl. GetCurrentUser looks up the logged-in user through the
 * data collection.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;

namespace CyraRex.Resources {
	/// <summary>
	/// Interaktionslogik für ProcessHandlerGeneralTabUserControl.xaml
	/// </summary>
	public partial class ProcessHandlerGeneralTabUserControl {
		private DataCollection _dataCollection;
		private bool _isNew;
		private ControlTranslator _controlTranslator;
		private Process _process;
		/// <summary>
		/// A plain wrapper around _process with no checks or side effects, unlike the Positions
		/// setter.
		/// </summary>
		public Process Process {
			get { return _process; }
			set { _process = value; }
		}
		private GenericNumber _genericNumber;
		private Window _owner;
		/// <summary>
		/// Separate from the private _processType field. The Positions setter reads _processType,
		/// so setting only this property does not change the supplier flag.
		/// </summary>
		public ProcessType CurrentProcessType { get; set; }
		/// <summary>
		/// Only this class can assign the client. Outside code reads it but cannot replace it.
		/// </summary>
		public Client CurrentClient { get; private set; }
		/// <summary>
		/// Starts as an empty list rather than null, so it can be enumerated or added to before any
		/// working days are loaded.
		/// </summary>
		private List<WorkingDay> _workingDays = new List<WorkingDay>();

		#region DelegatesAndEvents

		public event TaxChangedEventHandler TaxChanged;
		public event PersonChangedEventHandler CustomerChanged;
		public event PersonChangedEventHandler CustomerEdited;
		public event CountryChangedEventHandler CountryChanged;
		public event DateTimeChangedEventHandler DateChanged;
		public event PricePresentationChangedEventHandler PricePresentationChanged;
		public event WorkingDaysChangedEventHandler WorkingDaysChanged;
		public event EventHandler<PositionDayFactorType> DayFactorTypeChanged;
		public event EventHandler<decimal> OverwrittenDayFactorChanged;
		public event TextChangedEventHandler EventNameChanged;
		public event PriceGroupChangedEventHandler PriceGroupChanged;
		public event CurrencyChangedEventHandler CurrencyChanged;
		public event PositionsChangedEventHandler PositionsChanged;
		public event ProcessVariationChangedEventHandler ProcessVariationChanged;
		public event GenericSelectionChanged<Client> ClientChanged;
		public event GenericSelectionChanged<CostCenter> CostCenterChanged;
		public event GenericSelectionChanged<CostCenter> CounterCostCenterChanged;
		/// <summary>
		/// Each assignment recomputes PositionsForSupplierExists. It is true only when the person
		/// type for _processType is Supplier and the new dictionary is non-null with at least one
		/// entry. For example, a supplier type with 3 positions gives true, while a null or empty
		/// dictionary gives false. _processType must already be set when this runs, or the flag is
		/// computed from the old type.
		/// </summary>
		public IndexedStorableDictionary<Position> Positions { get { return _positions; } set { _positions = value; ProcessHandlerCustomerChooseUserControl.PositionsForSupplierExists = ProcessController.GetPersonType(_processType) == PersonType.Supplier && this.Positions != null && this.Positions.Count > 0; } }
		public List<PositionSubGroup> PositionSubGroups { get; set; }
		public event GenericSelectionChanged<ProductionType> EventProductionTypeChanged;
		public event ProjectManagerChangedEventHandler ProjectManagerChanged;
		public event PaymentChangedEventHandler PaymentChanged;
		public event RoutedEventHandler OpenCollisionTab;
		public event EventHandler<decimal?> DefaultDiscountForFlatRatesChanged;
		public event EventHandler<Warehouse> SourceWarehouseChanged;

		#endregion

		#region Fields Properties

		/// <summary>
		/// Backing field for Positions. It is null until the setter is first called.
		/// </summary>
		private IndexedStorableDictionary<Position> _positions;
		private Person _person;
		private bool _isInitialized;

		private Person _alternateShippingAddress;
		private Person _removedAlternateShippingAddress;
		private Person _alternateReturnShippingAddress;
		private Person _removedAlternateReturnShippingAddress;
		private CashBook _removedCashBook;
		private PositionDayFactorType _dayFactorType;
		private decimal _overwrittenDayFactor;
		private decimal? _defaultDiscountForFlatRates;
		private bool _formAugmented;
		private Dictionary<string, RoutedCommand> _commandCollection;
		private Dictionary<string, Binding> _bindingCollection;

		/// <summary>
		/// Each control instance creates its own RoutedCommand objects. A command binding therefore
		/// matches only commands from the same instance.
		/// </summary>
		public RoutedCommand CommandSetAlternateShippingAddress = new RoutedCommand();
		public RoutedCommand CommandRemoveAlternateShippingAddress = new RoutedCommand();
		public RoutedCommand CommandSetAlternateReturnShippingAddress = new RoutedCommand();
		public RoutedCommand CommandRemoveAlternateReturnShippingAddress = new RoutedCommand();

		public RoutedCommand CommandNewTax = new RoutedCommand();
		public RoutedCommand CommandNewProject = new RoutedCommand();

		public RoutedCommand CommandNewAgent = new RoutedCommand();
		public RoutedCommand CommandNewProjectManager = new RoutedCommand();
		public RoutedCommand CommandNewShipping = new RoutedCommand();
		public RoutedCommand CommandNewShippingReturn = new RoutedCommand();
		public RoutedCommand CommandNewPayment = new RoutedCommand();
		public RoutedCommand CommandNewTerms = new RoutedCommand();

		public RoutedCommand CommandNewCostCenter = new RoutedCommand();
		public RoutedCommand CommandNewCounterCostCenter = new RoutedCommand();

		public RoutedCommand CommandNewCashBook = new RoutedCommand();

		public RoutedCommand CommandNewCurrency = new RoutedCommand();
		/// <summary>
		/// Starts at 1M instead of the decimal default of 0.
		/// </summary>
		private decimal _currencyExchangeFactor = 1M;

		public RoutedCommand CommandNewAssignment = new RoutedCommand();
		public RoutedCommand CommandCreateConfirmationOfDeliveryReminder = new RoutedCommand();
		public RoutedCommand CommandSaveDiscountToCustomerData = new RoutedCommand();
		public RoutedCommand CommandCashDiscountCalculator = new RoutedCommand();
		public RoutedCommand CommandViewManufacturedArticle = new RoutedCommand();
		public RoutedCommand CommandAddManufacturingArticleComponentsAsPositions = new RoutedCommand();

		public RoutedCommand CommandChoosePreText = new RoutedCommand();
		public RoutedCommand CommandNewPreText = new RoutedCommand();
		public RoutedCommand CommandEditPreText = new RoutedCommand();
		public RoutedCommand CommandChoosePostText = new RoutedCommand();
		public RoutedCommand CommandNewPostText = new RoutedCommand();
		public RoutedCommand CommandEditPostText = new RoutedCommand();

		public RoutedCommand CommandNewProductionType = new RoutedCommand();
		private ProcessType _processType;

		private IxriNo.DataWarehouse.Models.Storable.TextBlock _preText;
		private IxriNo.DataWarehouse.Models.Storable.TextBlock _postText;

		public bool WindowShown;
		private bool _lockSelectionChangedHandler;
		private Serial _manufacturedSerialNumber;
		private ArticleInstance _manufacturedArticle;

		#endregion

		/// <summary>
		/// InitializeComponent builds the elements declared in the XAML. Named elements are
		/// unavailable until it has run. No other field is set here.
		/// </summary>
		public ProcessHandlerGeneralTabUserControl() {
			InitializeComponent();
		}

		/// <summary>
		/// Resolves the full PersonUser by passing the current user's Hashcode back into the same
		/// data collection. _dataCollection is not assigned in the constructor, so it must be set
		/// before this is called, or the call throws a NullReferenceException.
		/// </summary>
		private PersonUser GetCurrentUser() {
			return _dataCollection.GetPersonUser(_dataCollection.CurrentUser.Hashcode);
		}
	 }
}
