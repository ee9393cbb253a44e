/*
 * Hosts the customer tab: a WPF user control that lists customers in a filtered data grid and
 * shows a sliding sidebar with details for the selected row. It also offers routed commands to
 * create, edit, convert, delete, duplicate, export, import, call and email them. The constructor
 * wires everything in a fixed order: filter, command bindings, grid columns, ribbon, expander
 * content, translations and sidebar. The context menu is built from the command dictionary as it
 * stands during binding. Most commands that change data end in ReRenderDataGrid, which reruns the
 * filter from the ribbon inputs and restores the previous selection and sort. Sidebar state lives
 * in _currentContent and _currentExpanderButton, shared by the click handler, the swipe animations
 * and startup activation; the open panel's name is saved to the configuration.
 */
namespace CyraRex
{
  using IxriNo.DataWarehouse;
  using IxriNo.DataWarehouse.Controller;
  using IxriNo.DataWarehouse.Controller.Filter;
  using IxriNo.DataWarehouse.Controller.Import;
  using IxriNo.DataWarehouse.Controller.Synchronizing;
  using IxriNo.DataWarehouse.Models;
  using IxriNo.DataWarehouse.Models.Enum;
  using IxriNo.DataWarehouse.Models.Export;
  using IxriNo.DataWarehouse.Models.Storable;
  using IxriNo.DataWarehouse.Models.Storable.Generator;
  using IxriNo.Visuals;
  using IxriNo.Visuals.Controller;
  using IxriNo.Visuals.Resources;
  using IxriNo.Visuals.Buttons;
  using IxriNo.Visuals.ContextMenu;
  using IxriNo.Visuals.Handler;
  using IxriNo.Visuals.Models;
  using IxriNo.Visuals.Sidebar;
  using CyraRex.Controller;
  using CyraRex.Handler;
  using CyraRex.Sidebar;
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Diagnostics;
  using System.Linq;
  using System.Threading.Tasks;
  using System.Windows;
  using System.Windows.Input;
  using System.Windows.Controls;
  using System.Windows.Controls.Primitives;
  using System.Windows.Data;
  using System.Windows.Media.Animation;

  public partial class CustomerUserControl : UserControl, ITabUserControl
  {
    /// <summary>
    /// Person type handed to every dialog, group lookup and ribbon translation this control uses,
    /// so records created or filtered here are treated as customers.
    /// </summary>
    private PersonType _personTypeCustomer = PersonType.Customer;
    /// <summary>
    /// Keyed by the short names used in HandleCommandBindings and given to CustomerContextMenu
    /// partway through that method. Dictionary.Add throws ArgumentException on a repeated key, so
    /// HandleCommandBindings may run only once per instance.
    /// </summary>
    private Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();
    /// <summary>
    /// Window set as Owner of every dialog opened here and passed to the calling, sidebar and PDF
    /// handlers.
    /// </summary>
    private Window _owner;
    private DataCollection _dataCollection;
    private ThreadUtilities _threadUtilities;
    private ControlTranslator _controlTranslator;
    private SynchronizingLogDataAccessObject _syncLogDao;
    /// <summary>
    /// While true, FilterDataGridCustomer skips the query. ResetFilterExecuted sets it while it
    /// clears several ribbon inputs, so the change events those inputs raise do not each start a
    /// query; one requery follows once it is released.
    /// </summary>
    private bool _lockFilter;
    /// <summary>
    /// Holds the most recent person dialog opened for a new, edited or duplicated record; each
    /// command replaces it with a fresh handler.
    /// </summary>
    private PersonHandler _personHandler = null;
    private CustomerContextMenu _contextMenu;
    /// <summary>
    /// Panel currently slid in, or null when no sidebar panel is open. It is always set together
    /// with _currentExpanderButton, by SwipeInSidebarRegular or ActivateSidebar, and cleared
    /// together when the open panel is closed.
    /// </summary>
    private Border _currentContent;
    private ExpanderButton _currentExpanderButton;
    private bool _expanderIsBusy;
    /// <summary>
    /// Backing field of ShowContacts; when true, contacts are added to the person variations the
    /// grid query asks for.
    /// </summary>
    private bool _showContacts = false;
    /// <summary>
    /// Selection captured by ReRenderDataGrid just before the grid's ItemsSource is replaced, so
    /// the same object can be selected again when the new result still contains it.
    /// </summary>
    private Object _selected = null;

    /// <summary>
    /// Identifier supplied by whoever creates the tab; stored unchanged and not read within this
    /// control.
    /// </summary>
    public string Identification { get; set; }

    /// <summary>
    /// Exposes the dictionary that HandleCommandBindings fills; it is empty until the constructor
    /// has run that method.
    /// </summary>
    public Dictionary<string, RoutedCommand> CommandCollection { get { return _commandCollection; } }
    /// <summary>
    /// Each control instance owns its own RoutedCommand objects, and their handlers run through the
    /// bindings added to this control's CommandBindings.
    /// </summary>
    public RoutedCommand CommandNewCustomer = new RoutedCommand();
    public RoutedCommand CommandNewCompany = new RoutedCommand();
    public RoutedCommand CommandNewAddress = new RoutedCommand();
    public RoutedCommand CommandNewContact = new RoutedCommand();
    public RoutedCommand CommandEditCustomer = new RoutedCommand();
    public RoutedCommand CommandRemoveCustomer = new RoutedCommand();
    public RoutedCommand CommandDuplicateCustomer = new RoutedCommand();
    public RoutedCommand CommandDuplicateCustomerAsSupplier = new RoutedCommand();
    public RoutedCommand CommandExportPrint = new RoutedCommand();
    public RoutedCommand CommandExportPrintShort = new RoutedCommand();
    public RoutedCommand CommandExportPdf = new RoutedCommand();
    public RoutedCommand CommandExportCsv = new RoutedCommand();
    public RoutedCommand CommandExportExcel = new RoutedCommand();
    public RoutedCommand CommandImportCsv = new RoutedCommand();
    public RoutedCommand CommandFind = new RoutedCommand();
    public RoutedCommand CommandSearch = new RoutedCommand();
    public RoutedCommand CommandResetFilter = new RoutedCommand();
    public RoutedCommand CommandOpenItemInBillingManagement = new RoutedCommand();
    public RoutedCommand CommandOpenItemInEventManagement = new RoutedCommand();
    public RoutedCommand CommandCallTel1 = new RoutedCommand();
    public RoutedCommand CommandCallTel2 = new RoutedCommand();
    public RoutedCommand CommandCallMobile = new RoutedCommand();
    public RoutedCommand CommandWriteEmail = new RoutedCommand();
    public RoutedCommand CommandConvertToPerson = new RoutedCommand();
    public RoutedCommand CommandConvertToCompany = new RoutedCommand();
    public RoutedCommand CommandCreateCreditNote = new RoutedCommand();
    public RoutedCommand CommandEditCustomerDebtorNumber = new RoutedCommand();
    public RoutedCommand CommandOpenTourPlanMap = new RoutedCommand();
    public RoutedCommand CommandOpenTourOverview = new RoutedCommand();
    
    

    public CustomerUserControl(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities, string identification)
    {
      // InitializeComponent must come first, since every later step touches named XAML elements
      // such as the spinner, the ribbon and the grid.
      this.InitializeComponent();
      this.InitialLoadingSpinner.ToolTip = dataCollection.Configuration.TranslationCollection.GetTranslation("InitialLoadingWaitForPerson");
      CultureControls.InitializeCulture(dataCollection);
      _controlTranslator = ControlTranslator.Instance(dataCollection);
      _owner = owner;
      _dataCollection = dataCollection;
      _threadUtilities = threadUtilities;
      this.Identification = identification;

      // Check if dataCollection is fully loaded
      InitialLoading.CheckLoaded(this, () => InitialLoading.PersonLoaded, () => this.Dispatcher.Invoke((Action)(() => this.InitialLoadingSpinner.Visibility = Visibility.Collapsed)));
      // The first CheckLoaded hides the spinner once person data reports loaded. This one reruns
      // InitializeFilter on the UI thread once all data reports loaded, so the group and
      // assignment lists are filled again from the complete data.
      InitialLoading.CheckLoaded(null, () => InitialLoading.AllLoaded, () => this.Dispatcher.Invoke(this.InitializeFilter));
      // Runs the filter setup right away as well, so the ribbon works with whatever data is
      // already present. It must precede InitializeDatagridCustomer, whose first query reads the
      // limit value set here.
      this.InitializeFilter();

      // Must run before InitializeDatagridCustomer because it builds the grid's context menu and
      // assigns the ribbon commands.
      this.HandleCommandBindings();
      this.InitializeDatagridCustomer();
      this.InitializeRibbon();
      // Assigns each expander button its panel as Content; InitializeSidebar and the swipe methods
      // recognise panels by that reference, so this must come before InitializeSidebar.
      this.InitializeExpanderButtons();
      // Besides translating the ribbon and labels, this initializes the processes, documents,
      // images and notices sidebar panels with the owner and data collection.
      this.TranslateControls();
      this.InitializeSidebar();

      ICallingHandlerManager callingHandlerManager = CallingHandlerManager.Instance;
      // The person details panel gets the shared calling handler manager so its own call actions
      // go through the same manager the commands use.
      this.PersonSidebarDetails.Initialize(_dataCollection, _owner, callingHandlerManager, _personTypeCustomer);
     
      _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);
    }

    #region CommandHandling

    /// <summary>
    /// Bind the commands to the CommandBindings of the control.
    /// </summary>
    private void HandleCommandBindings()
    {
      // Each command follows the same pattern: a CommandBinding pairs the executed handler with a
      // can-execute check, the dictionary entry makes it available to the context menu, and the
      // ribbon button's Command lets WPF enable or disable the button from that check. New
      // customer, company, address and contact share CanCreateCustomer, which depends only on the
      // user's CREATE right and not on the selection.
      CommandBinding commandNewCustomerBinding = new CommandBinding(this.CommandNewCustomer, this.NewCustomerExecuted, this.CanCreateCustomer);
      this.CommandBindings.Add(commandNewCustomerBinding);
      _commandCollection.Add("NewCustomer", CommandNewCustomer);
      this.Ribbon.NewButton.NewPersonButton.Command = this.CommandNewCustomer;


      CommandBinding commandNewCompanyBinding = new CommandBinding(this.CommandNewCompany, this.NewCompanyExecuted, this.CanCreateCustomer);
      this.CommandBindings.Add(commandNewCompanyBinding);
      _commandCollection.Add("NewCompany", CommandNewCompany);
      this.Ribbon.NewButton.NewCompanyButton.Command = this.CommandNewCompany;

      CommandBinding commandNewAdressBinding = new CommandBinding(this.CommandNewAddress, this.NewAddressExecuted, this.CanCreateCustomer);
      this.CommandBindings.Add(commandNewAdressBinding);
      _commandCollection.Add("NewAddress", CommandNewAddress);
      this.Ribbon.NewButton.NewAddressButton.Command = this.CommandNewAddress;

      CommandBinding commandNewContactBinding = new CommandBinding(this.CommandNewContact, this.NewContactExecuted, this.CanCreateCustomer);
      this.CommandBindings.Add(commandNewContactBinding);
      _commandCollection.Add("NewContact", CommandNewContact);
      this.Ribbon.NewButton.NewContactButton.Command = this.CommandNewContact;
     

      // Editing needs exactly one selected row plus the EDIT right. Double-clicking a row also
      // executes this command.
      CommandBinding commandEditCustomerBinding = new CommandBinding(this.CommandEditCustomer, this.EditCustomerExecuted, this.CanEditCustomer);
      this.CommandBindings.Add(commandEditCustomerBinding);
      IxriNo.Visuals.Controller.Auxiliaries.AddKeyGesture(this, Key.E, this.CommandEditCustomer);
      this.Ribbon.EditButton.Command = this.CommandEditCustomer;
      _commandCollection.Add("EditCustomer", CommandEditCustomer);

      CommandBinding commandRemoveCustomerBinding = new CommandBinding(this.CommandRemoveCustomer, this.RemoveCustomerExecuted, this.CanDeleteCustomer);
      this.CommandBindings.Add(commandRemoveCustomerBinding);
      // The Delete gesture is added to the grid with no modifier, while the other gestures are
      // added to the whole control.
      Auxiliaries.AddKeyGesture(this.DataGridCustomer, Key.Delete, ModifierKeys.None, this.CommandRemoveCustomer);
      this.Ribbon.DeleteButton.Command = this.CommandRemoveCustomer;
      _commandCollection.Add("RemoveCustomer", CommandRemoveCustomer);

      CommandBinding commandDuplicateCustomerBinding = new CommandBinding(this.CommandDuplicateCustomer, this.DuplicateCustomerExecuted, this.CanCopyCustomer);
      this.CommandBindings.Add(commandDuplicateCustomerBinding);
      IxriNo.Visuals.Controller.Auxiliaries.AddKeyGesture(this, Key.D, this.CommandDuplicateCustomer);
      this.Ribbon.CopyButton.Command = this.CommandDuplicateCustomer;
      _commandCollection.Add("DuplicateCustomer", CommandDuplicateCustomer);

      // Duplicating as supplier has no ribbon button here; it is reached through the gesture with
      // two modifiers or the context menu entry.
      CommandBinding commandDuplicateCustomerAsSupplierBinding = new CommandBinding(this.CommandDuplicateCustomerAsSupplier, this.DuplicateCustomerAsSupplierExecuted, this.CanCopyCustomerAsSupplier);
      this.CommandBindings.Add(commandDuplicateCustomerAsSupplierBinding);
      IxriNo.Visuals.Controller.Auxiliaries.AddKeyGesture(this, Key.D, ModifierKeys.Control, ModifierKeys.Shift, this.CommandDuplicateCustomerAsSupplier);
      _commandCollection.Add("DuplicateCustomerAsSupplier", CommandDuplicateCustomerAsSupplier);

      CommandBinding commandExportPrintBinding = new CommandBinding(this.CommandExportPrint, this.PrintExportExecuted, this.CanExportCustomer);
      this.CommandBindings.Add(commandExportPrintBinding);
      this.Ribbon.ExportPrintButton.Command = this.CommandExportPrint;
      _commandCollection.Add("PrintExport", CommandExportPrint);
      IxriNo.Visuals.Controller.Auxiliaries.AddKeyGesture(this, Key.O, this.CommandExportPrint);

      // The short print command gets no dictionary entry, gesture or ribbon button;
      // DataGridCustomer_PreviewKeyDown executes it on F8, and it prints without the options
      // dialog.
      CommandBinding commandExportPrintShortBinding = new CommandBinding(this.CommandExportPrintShort, this.CommandExportPrintShortExecuted, this.CanExportCustomer);
      this.CommandBindings.Add(commandExportPrintShortBinding);

      CommandBinding commandExportPdfBinding = new CommandBinding(this.CommandExportPdf, this.PdfExportExecuted, this.CanExportCustomer);
      this.CommandBindings.Add(commandExportPdfBinding);
      this.Ribbon.ExportPDFButton.Command = this.CommandExportPdf;
      _commandCollection.Add("PDFExport", CommandExportPdf);
      IxriNo.Visuals.Controller.Auxiliaries.AddKeyGesture(this, Key.P, this.CommandExportPdf);

      CommandBinding commandExportCsvBinding = new CommandBinding(this.CommandExportCsv, this.CSVExportExecuted, this.CanExportCustomer);
      this.CommandBindings.Add(commandExportCsvBinding);
      IxriNo.Visuals.Controller.Auxiliaries.AddKeyGesture(this, Key.U, this.CommandExportCsv);
      this.Ribbon.ExportCSVButton.Command = this.CommandExportCsv;
      _commandCollection.Add("CSVExport", CommandExportCsv);

      CommandBinding commandExportExcelBinding = new CommandBinding(this.CommandExportExcel, this.ExcelExportExecuted, this.CanExportCustomer);
      this.CommandBindings.Add(commandExportExcelBinding);
      this.Ribbon.ExportExcelButton.Command = this.CommandExportExcel;
      _commandCollection.Add("ExcelExport", CommandExportExcel);

      // Importing is gated by the CREATE right, the same check as the new-record commands, not by
      // the EXPORT right.
      CommandBinding commandImportCsvBinding = new CommandBinding(this.CommandImportCsv, this.CSVImportExecuted, this.CanCreateCustomer);
      this.CommandBindings.Add(commandImportCsvBinding);
      IxriNo.Visuals.Controller.Auxiliaries.AddKeyGesture(this, Key.I, this.CommandImportCsv);
      this.Ribbon.ImportCSVButton.Command = this.CommandImportCsv;
      _commandCollection.Add("CSVImport", CommandImportCsv);
      

      // The phone, mobile and email commands are enabled only for a single selected row whose
      // matching field is non-empty; they are reached only through the context menu.
      CommandBinding commandContactPerson1Telephone1Binding = new CommandBinding(this.CommandCallTel1, this.CallPhone1_Executed, this.CanContactCustomerPhone1);
      this.CommandBindings.Add(commandContactPerson1Telephone1Binding);
      _commandCollection.Add("CommandCallTel1", CommandCallTel1);

      CommandBinding commandContactPerson1Telephone2Binding = new CommandBinding(this.CommandCallTel2, this.CallPhone2_Executed, this.CanContactCustomerPhone2);
      this.CommandBindings.Add(commandContactPerson1Telephone2Binding);
      _commandCollection.Add("CommandCallTel2", CommandCallTel2);

      CommandBinding commandContactPerson1MobilePhoneBinding = new CommandBinding(this.CommandCallMobile, this.CallMobile_Executed, this.CanContactCustomerMobile);
      this.CommandBindings.Add(commandContactPerson1MobilePhoneBinding);
      _commandCollection.Add("CommandCallMobile", CommandCallMobile);

      CommandBinding commandContactPerson1EmailBinding = new CommandBinding(this.CommandWriteEmail, this.WriteEmail_Executed, this.CanContactCustomerEmail);
      this.CommandBindings.Add(commandContactPerson1EmailBinding);
      _commandCollection.Add("CommandWriteEmail", CommandWriteEmail);

      // Find, reset, search and tour overview are bound without a can-execute handler, so WPF
      // treats them as always available.
      CommandBinding commandFindBinding = new CommandBinding(this.CommandFind, this.FindExecuted);
      this.CommandBindings.Add(commandFindBinding);
      IxriNo.Visuals.Controller.Auxiliaries.AddKeyGesture(this, Key.F, this.CommandFind);
      _commandCollection.Add("Find", CommandFind);

      CommandBinding commandResetFilterBinding = new CommandBinding(this.CommandResetFilter, this.ResetFilterExecuted);
      this.CommandBindings.Add(commandResetFilterBinding);
      IxriNo.Visuals.Controller.Auxiliaries.AddKeyGesture(this, Key.R, this.CommandResetFilter);
      this.Ribbon.ResetButton.Command = this.CommandResetFilter;
      // The plain and numeric-layout reset buttons share one command, so both run the same reset.
      this.Ribbon.ResetButtonNum.Command = this.CommandResetFilter;
      _commandCollection.Add("ResetFilter", CommandResetFilter);

      CommandBinding commandConvertToPerson = new CommandBinding(this.CommandConvertToPerson, this.ConvertToPersonExecuted, this.CanConvertToPerson);
      this.CommandBindings.Add(commandConvertToPerson);
      _commandCollection.Add("ConvertToPerson", CommandConvertToPerson);

      CommandBinding commandConvertToCompany = new CommandBinding(this.CommandConvertToCompany, this.ConvertToCompanyExecuted, this.CanConvertToCompany);
      this.CommandBindings.Add(commandConvertToCompany);
      _commandCollection.Add("ConvertToCompany", CommandConvertToCompany);

      // Unlike most edit commands this allows several rows, because the handler writes one debtor
      // number to every selected customer.
      CommandBinding commandEditCustomerDebtorNumber = new CommandBinding(this.CommandEditCustomerDebtorNumber, this.CommandEditCustomerDebtorNumberExecuted, this.CanEditCustomerDebtorNumber);
      this.CommandBindings.Add(commandEditCustomerDebtorNumber);
      _commandCollection.Add("CommandEditCustomerDebtorNumber", CommandEditCustomerDebtorNumber);


      // A credit note needs CREATE on the process container rather than on customers, plus exactly
      // one selected row.
      CommandBinding commandCreateCreditNote = new CommandBinding(this.CommandCreateCreditNote, this.CreateCreditNoteExecuted, this.CanCreateCreditNote);
      this.CommandBindings.Add(commandCreateCreditNote);
      _commandCollection.Add("CommandCreateCreditNote", CommandCreateCreditNote);

      // The context menu is created here, so it is built from the entries added above;
      // "CommandSearch", "TourPlan" and "TourOverview" are added to the dictionary only
      // afterwards.
      _contextMenu = new CustomerContextMenu(_dataCollection, _commandCollection);
      this.DataGridCustomer.ContextMenu = _contextMenu.GetContextMenuCustomer(this);

      CommandBinding commandSearchBinding = new CommandBinding(this.CommandSearch, this.SearchExecuted);
      this.CommandBindings.Add(commandSearchBinding);
      this.Ribbon.SearchButton.Command = this.CommandSearch;
      this.Ribbon.SearchButtonNum.Command = this.CommandSearch;
      _commandCollection.Add("CommandSearch", CommandSearch);

      // Two-way binding keeps the ribbon checkbox and ShowContacts in step; ticking the box runs
      // the ShowContacts setter, which requeries the grid at once.
      Binding showContactsBinding = new Binding(nameof(this.ShowContacts));
      showContactsBinding.Source = this;
      showContactsBinding.Mode = BindingMode.TwoWay;
      this.Ribbon.CheckBoxFilterShowContacts.SetBinding(ToggleButton.IsCheckedProperty, showContactsBinding);

      // The map needs at least one selected row; its ribbon button is collapsed by
      // InitializeRibbon when no map API key is configured.
      CommandBinding commandTourPlanBinding = new CommandBinding(this.CommandOpenTourPlanMap, this.CommandOpenTourPlanMapExecuted, this.CanOpenMap);
      this.CommandBindings.Add(commandTourPlanBinding);
      _commandCollection.Add("TourPlan", CommandOpenTourPlanMap);
      this.Ribbon.ButtonMapSmall.Command = this.CommandOpenTourPlanMap;


      // The tour overview does not depend on the selection; its dialog receives only the data
      // collection.
      CommandBinding commandTourOverviewBinding = new CommandBinding(this.CommandOpenTourOverview, this.CommandOpenTourOverviewExecuted);
      this.CommandBindings.Add(commandTourOverviewBinding);
      _commandCollection.Add("TourOverview", CommandOpenTourOverview);

      this.Ribbon.ButtonTourOverview.Command = this.CommandOpenTourOverview;
    }

    private void CanOpenMap(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = this.DataGridCustomer.SelectedItems.Count > 0;
    }

    private void CanCreateCustomer(object sender, CanExecuteRoutedEventArgs e)
    {
      // ProoveUserRight checks the current user's combined rights bitmask against a rights
      // container and a right name from the configuration.
      e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "CUSTOMER", "CREATE");
    }

    /// <summary>
    /// Checks if a customer can be edited by the current user.
    /// </summary>
    private void CanEditCustomer(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = this.DataGridCustomer.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "CUSTOMER", "EDIT");
    }

    /// <summary>
    /// Conversion only switches between the two top-level variations: a selected company may become
    /// a person, and a person may become a company. Contacts and company addresses never qualify,
    /// and the EDIT right is also required.
    /// </summary>
    private void CanConvertToPerson(object sender, CanExecuteRoutedEventArgs e)
    { e.CanExecute = this.DataGridCustomer.SelectedItems.Count == 1 && (this.DataGridCustomer.SelectedItem as Customer).PersonVariation == PersonVariation.Company && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "CUSTOMER", "EDIT"); }

    private void CanConvertToCompany(object sender, CanExecuteRoutedEventArgs e)
    { e.CanExecute = this.DataGridCustomer.SelectedItems.Count == 1 && (this.DataGridCustomer.SelectedItem as Customer).PersonVariation == PersonVariation.Person && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "CUSTOMER", "EDIT"); }

    /// <summary>
    /// Shared base for both duplicate checks: exactly one selected row plus CREATE on customers.
    /// </summary>
    private bool CanCopyCustomerBase()
    {
      return this.DataGridCustomer.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "CUSTOMER", "CREATE");
    }

    private void CanCopyCustomer(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = this.CanCopyCustomerBase();
    }

    private void CanCopyCustomerAsSupplier(object sender, CanExecuteRoutedEventArgs e)
    {
      // Duplicating as supplier also needs CREATE on the supplier container, so a user with only
      // customer rights sees it disabled.
      e.CanExecute = this.CanCopyCustomerBase() && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Supplier, "CREATE");
    }

    /// <summary>
    /// Reads the field from the grid's SelectedItem, the same row the call handler dials.
    /// </summary>
    private void CanContactCustomerPhone1(object sender, CanExecuteRoutedEventArgs e)
    { e.CanExecute = this.DataGridCustomer.SelectedItems.Count == 1 && !string.IsNullOrEmpty(((Person)this.DataGridCustomer.SelectedItem).Tel); }

    private void CanContactCustomerPhone2(object sender, CanExecuteRoutedEventArgs e)
    { e.CanExecute = this.DataGridCustomer.SelectedItems.Count == 1 && !string.IsNullOrEmpty(((Person)this.DataGridCustomer.SelectedItem).Tel2); }

    private void CanContactCustomerMobile(object sender, CanExecuteRoutedEventArgs e)
    { e.CanExecute = this.DataGridCustomer.SelectedItems.Count == 1 && !string.IsNullOrEmpty(((Person)this.DataGridCustomer.SelectedItem).Mobile); }

    private void CanContactCustomerEmail(object sender, CanExecuteRoutedEventArgs e)
    { e.CanExecute = this.DataGridCustomer.SelectedItems.Count == 1 && !string.IsNullOrEmpty(((Person)this.DataGridCustomer.SelectedItem).Email); }

    /// <summary>
    /// Checks if a customer can be deleted by the current user.
    /// </summary>
    private void CanDeleteCustomer(object sender, CanExecuteRoutedEventArgs e)
    {
      // Delete allows a multi-row selection; RemoveCustomerExecuted walks every selected row.
      e.CanExecute = (this.DataGridCustomer.SelectedItems.Count > 0) && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "CUSTOMER", "DELETE");
    }

    /// <summary>
    /// Checks if a customer can be exported by the current user.
    /// </summary>
    private void CanExportCustomer(object sender, CanExecuteRoutedEventArgs e)
    {
      // Export accepts any non-empty selection, since the export paths collect all selected rows.
      e.CanExecute = this.DataGridCustomer.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "CUSTOMER", "EXPORT");
    }

    /// <summary>
    /// Checks if a customer can be read by the current user.
    /// </summary>
    private void CanReadCustomer(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "CUSTOMER", "READ");
    }

    /// <summary>
    /// Checks if a credit note can be created by the current user.
    /// </summary>
    private void CanCreateCreditNote(object sender, CanExecuteRoutedEventArgs e)
    {
      // The credit note dialog is built from the single selected customer.
      e.CanExecute = (this.DataGridCustomer.SelectedItems.Count == 1) && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "CREATE");
    }

    private void CanEditCustomerDebtorNumber(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = (this.DataGridCustomer.SelectedItems.Count > 0) && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "CUSTOMER", "EDIT");
    }

    private void CallPhone1_Executed(object sender, ExecutedRoutedEventArgs e)
    {
      // A failed call attempt is logged and swallowed, so the command never propagates an
      // exception to the UI.
      try { CallingHandler.CallPhoneNumber(_owner, ((Person)this.DataGridCustomer.SelectedItem).Tel); }
      catch (Exception ex) { ex.Log(); }
    }

    private void CallPhone2_Executed(object sender, ExecutedRoutedEventArgs e)
    {
      try { CallingHandler.CallPhoneNumber(_owner, ((Person)this.DataGridCustomer.SelectedItem).Tel2); }
      catch (Exception ex) { ex.Log(); }
    }

    private void CallMobile_Executed(object sender, ExecutedRoutedEventArgs e)
    {
      try { CallingHandler.CallPhoneNumber(_owner, ((Person)this.DataGridCustomer.SelectedItem).Mobile); }
      catch (Exception ex) { ex.Log(); }
    }

    private void WriteEmail_Executed(object sender, ExecutedRoutedEventArgs e)
    {
      try
      {
        if (this.DataGridCustomer.SelectedItem != null)
        {
          // With history enabled, the email history entry is written before the mail address is
          // opened, so the entry exists even if opening then throws and is only logged.
          if (((Person)this.DataGridCustomer.SelectedItem).HistoryEnabled) { HistoryHandlerController.CreateEmailHistoryForPerson(_dataCollection, (Person)this.DataGridCustomer.SelectedItem, ((Person)this.DataGridCustomer.SelectedItem).Email); }

          WebAddressController.OpenEmailAddress(((Person)this.DataGridCustomer.SelectedItem).Email);
        }
      }
      catch (Exception ex) { ex.Log(); }
    }

    private void NewCustomerExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      // The splash screen is shown before any check and stopped in finally, so it disappears even
      // when the dialog throws.
      SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.DefaultLoading);
      // Proceeds only while the ribbon's New button is enabled, an extra guard besides the
      // command's own can-execute check. The grid is not requeried after the dialog.
      try { if (this.Ribbon.NewButton.IsEnabled)
        {
          _personHandler = new PersonHandler(_dataCollection, _personTypeCustomer);
          _personHandler.Owner = this._owner;
          _personHandler.ShowDialog();
        }
      }
      catch (Exception ex) { ex.Log(); }
      finally
      {
        SplashScreenFactory.StopSplashScreen(true);
      }
    }

    private void NewCompanyExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.DefaultLoading);
      try
      {
          // Unlike NewCustomerExecuted, this skips the ribbon check and presets the Company
          // variation on the new record.
          _personHandler = new PersonHandler(_dataCollection, _personTypeCustomer, PersonVariation.Company);
          _personHandler.Owner = this._owner;
          _personHandler.ShowDialog();
        }
      catch (Exception ex) { ex.Log(); }
      finally
      {
        SplashScreenFactory.StopSplashScreen(true);
      }
    }

    private void NewContactExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.DefaultLoading);
      try
      {
        // The contact dialog gets the shared calling and person chooser managers so it can place
        // calls and pick a parent person.
        ContactHandler contactHandler = new ContactHandler(_dataCollection, this._personTypeCustomer, CallingHandlerManager.Instance, PersonChooseManager.Instance);
        contactHandler.Owner = this._owner;
        contactHandler.ShowDialog();

        // Only a saved contact refreshes the grid. The queue wait for the saved storable comes
        // before the requery so the query runs after that storable's queue handling.
        if (contactHandler.Saved)
        {
          _dataCollection.WaitForQueue(contactHandler.CurrentStorable);
          this.ReRenderDataGrid();
        }
      }
      catch (Exception ex) { ex.Log(); }
      finally
      {
        SplashScreenFactory.StopSplashScreen(true);
      }
    }

    private void NewAddressExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.DefaultLoading);
      try
      {
        // A new address is created with the CompanyAddress variation and the synchronizing tab
        // hidden; the grid is requeried after the dialog whether or not anything was saved.
        AddressHandler addressHandler = new AddressHandler(_dataCollection, this._personTypeCustomer, PersonVariation.CompanyAddress, PersonChooseManager.Instance) { Owner = this._owner };
        addressHandler.ShowSynchronizingTab(false);
        addressHandler.ShowDialog();

        this.ReRenderDataGrid();
      }
      catch (Exception ex) { ex.Log(); }
      finally
      {
        SplashScreenFactory.StopSplashScreen(true);
      }
    }

    /// <summary>
    /// Opens the dialog that suits the selected row's variation. Persons and companies open
    /// PersonHandler; a contact opens its parent's PersonHandler with ContactToOpen set, or a
    /// standalone ContactHandler when there is no parent hash or the parent cannot be found. A
    /// company address opens AddressHandler. The optional event args let it be called without a
    /// routed event. The grid is not requeried afterwards.
    /// </summary>
    private void EditCustomerExecuted(object sender, ExecutedRoutedEventArgs e = null)
    {
      SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.DefaultLoading);
      Person selectedPerson = (Person)this.DataGridCustomer.SelectedItem;

      try
      {
        if (this.Ribbon.EditButton.IsEnabled && selectedPerson != null)
        {
          PersonVariation personVariation = selectedPerson.PersonVariation;
          if (personVariation == PersonVariation.Company || personVariation == PersonVariation.Person)
          {
            _personHandler = new PersonHandler(_dataCollection, _personTypeCustomer, selectedPerson, false);
            _personHandler.Owner = this._owner;
            _personHandler.ShowDialog();
          }
          else if (personVariation == PersonVariation.Contact)
          {
            // Here saved only records that the parent's dialog was shown, not that data was
            // stored; it decides whether the standalone contact dialog is still needed.
            bool saved = false;
            if (!string.IsNullOrEmpty(selectedPerson.ContactParentHashcode))
            {
              Customer parent = _dataCollection.GetCustomerPerson(selectedPerson.ContactParentHashcode);
              if (parent != null)
              {
                // The parent is loaded and augmented the same way a grid selection would be before
                // its dialog opens.
                this.LoadCustomer(parent);
                _personHandler = new PersonHandler(_dataCollection, this._personTypeCustomer, parent, false);
                _personHandler.Owner = this._owner;
                _personHandler.ContactToOpen = selectedPerson;
                _personHandler.ShowDialog();
                
                saved = true;
              }
            }

            if(!saved) {
              // The fallback dialog uses the contact's own PersonType instead of the customer
              // type.
              Window contactHandler = new ContactHandler(_dataCollection, selectedPerson.PersonType, CallingHandlerManager.Instance, PersonChooseManager.Instance, selectedPerson);
              contactHandler.Owner = this._owner;
              contactHandler.ShowDialog();
            }
          }
          else if (personVariation == PersonVariation.CompanyAddress)
          {
            AddressHandler addressHandler = new AddressHandler(_dataCollection, this._personTypeCustomer, PersonChooseManager.Instance, selectedPerson) { Owner = this._owner };
            addressHandler.ShowSynchronizingTab(false);
            addressHandler.ShowDialog();
          }
        }
      }
      catch (Exception ex) { ex.Log(); }
      finally
      {
        SplashScreenFactory.StopSplashScreen(true);
      }
    }

    /// <summary>
    /// Changes the variation of the selected record in place, marks it changed and loaded, hands it
    /// to StoringProcessor and requeries. Like EditCustomerExecuted it proceeds only while the
    /// ribbon Edit button is enabled.
    /// </summary>
    private void ConvertToPersonExecuted(object sender, ExecutedRoutedEventArgs e = null)
    {
      SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.DefaultLoading);
      Person selectedPerson = (Person)this.DataGridCustomer.SelectedItem;

      try
      {
        if (this.Ribbon.EditButton.IsEnabled && selectedPerson != null)
        {
          selectedPerson.PersonVariation = PersonVariation.Person;
          selectedPerson.HasChanged = true;
          selectedPerson.IsLoaded = true;
          StoringProcessor.HandleStorable(selectedPerson);

          this.ReRenderDataGrid();
        }
      }
      catch (Exception ex) { ex.Log(); }
      finally
      {
        SplashScreenFactory.StopSplashScreen(true);
      }
    }

    /// <summary>
    /// Mirror of ConvertToPersonExecuted, setting the Company variation instead of Person.
    /// </summary>
    private void ConvertToCompanyExecuted(object sender, ExecutedRoutedEventArgs e = null)
    {
      SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.DefaultLoading);
      Person selectedPerson = (Person)this.DataGridCustomer.SelectedItem;

      try
      {
        if (this.Ribbon.EditButton.IsEnabled && selectedPerson != null)
        {
          selectedPerson.PersonVariation = PersonVariation.Company;
          selectedPerson.HasChanged = true;
          selectedPerson.IsLoaded = true;
          StoringProcessor.HandleStorable(selectedPerson);

          this.ReRenderDataGrid();
        }
      }
      catch (Exception ex) { ex.Log(); }
      finally
      {
        SplashScreenFactory.StopSplashScreen(true);
      }
    }

    /// <summary>
    /// Performs the delete customer command operation.
    /// </summary>
    private void RemoveCustomerExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.DefaultLoading);
      try
      {
        // Only the grid's current SelectedItem is checked against PersonCustomer, yet the loop
        // below processes every selected row.
        if (this.Ribbon.DeleteButton.IsEnabled && this.DataGridCustomer.SelectedItem != null && _dataCollection.PersonCustomer.Contains((Customer)this.DataGridCustomer.SelectedItem))
        {
          // One confirmation covers the whole batch. Each person with contacts then gets a second
          // prompt; declining it keeps the contacts, but the person is still deleted. Example:
          // three rows, only the second with two contacts, gives the main prompt once and the
          // contact prompt once.
          if (IxriNo.Visuals.Controller.PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.Customer.DisplayName) == MessageBoxResult.OK)
          {
            for (int i = 0; i < this.DataGridCustomer.SelectedItems.Count; i++)
            {
              Person person = (Person)this.DataGridCustomer.SelectedItems[i];
              
              // Delete all contacts.
              if (person.PersonContactRelations != null && person.PersonContactRelations.Count > 0)
              {
                if (IxriNo.Visuals.Controller.PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.PersonContactRelation.DisplayName) == MessageBoxResult.OK)
                {
                  // The loop indexes PersonContactRelations directly, so the list is left
                  // untouched until the Clear that follows it.
                  for (int p = 0; p < person.PersonContactRelations.Count(); p++)
                  {
                    // Each relation is recorded in RemovedPersonContactRelations, with AddUnique
                    // ignoring repeats. The child is then removed through PersonStoringController,
                    // flagged deleted and queued for storage.
                    person.RemovedPersonContactRelations.AddUnique(person.PersonContactRelations[p]);
                    PersonStoringController.RemovePerson(_dataCollection, person.PersonContactRelations[p].Child);
                    person.PersonContactRelations[p].Child.IsDeleted = true;
                    _dataCollection.Storables.Enqueue(person.PersonContactRelations[p].Child);
                  }

                  person.PersonContactRelations.Clear();
                }
              }
              
              // Creates a history entry indicating that this person has been deleted.
              if (person.HistoryEnabled)
              {
                // The deletion history entry is written while the person is still in the
                // collection and not yet flagged deleted.
                HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.Customer, person);
              }
              
              // Remove the person from our person collection.
              _dataCollection.PersonCustomer.Remove((Customer)person);
              person.IsDeleted = true;
              _dataCollection.Storables.Enqueue((Person)this.DataGridCustomer.SelectedItems[i]);
            }

            this.ReRenderDataGrid();
          }
        }
      }
      catch (Exception ex) { ex.Log(); }
      finally
      {
        SplashScreenFactory.StopSplashScreen(true);
      }
    }

    /// <summary>
    /// Duplicates the selected customer.
    /// </summary>
    private void DuplicateCustomerExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      try
      {
        // The splash screen is shown only after both guards pass. The PersonHandler is used here
        // only for its Copy method and no dialog opens.
        if (this.Ribbon.CopyButton.IsEnabled && this.DataGridCustomer.SelectedItem != null)
        {
          SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.DefaultLoading);
          SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDuplicate"));

          _personHandler = new PersonHandler(_dataCollection, _personTypeCustomer);
          _personHandler.Copy(_dataCollection, (Customer)this.DataGridCustomer.SelectedItem);

          this.ReRenderDataGrid();
        }
      }
      catch (Exception ex) { ex.Log(); }
      finally { SplashScreenFactory.StopSplashScreen(false); }
    }

    /// <summary>
    /// Duplicates the selected customer as its supplier counterpart.
    /// </summary>
    private void DuplicateCustomerAsSupplierExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      try
      {
        if (this.DataGridCustomer.SelectedItem != null)
        {
          // Only a Customer row proceeds; for any other selected object the method does nothing.
          if (this.DataGridCustomer.SelectedItem is Customer cust)
          {
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.DefaultLoading);
            SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDuplicate"));
            Person person = new Supplier();
            // The customer is cloned into a new Supplier through the ref parameter, with all seven
            // clone flags set.
            cust.Clone(ref person, true, true, true, true, true, true, true);

            // Account number rule for the copy. If the setting ties account numbers to customer
            // numbers, the copied customer number is used. Otherwise, with generic numbering on,
            // an empty account number and a Company or Person variation, the next supplier number
            // is reserved for the copy's first client (null when it has none). Other variations
            // keep whatever the clone produced.
            if (_dataCollection.IxriNoSettings.SetAccountNumberEqualToCustomerNumber)
            {
              person.AccountNumber = person.CustomerNumber;
            }
            else if (_dataCollection.IxriNoSettings.UseGenericAccountNumber && string.IsNullOrEmpty(person.AccountNumber) && cust.PersonVariation.In(PersonVariation.Company, PersonVariation.Person))
            {
              var generic = GenericNumberAssignment.GetGenericNumber(_dataCollection.GenericNumberAssignments, PersonType.Supplier, person.PersonClients.Select(pc => pc.Client).FirstOrDefault(), true);
              person.AccountNumber = generic.ReserveNumber();
            }


            // The supplier is added and stored before the synchronize question, so it persists
            // even when the user answers No.
            _dataCollection.PersonSupplier.AddUnique(person as Supplier);
            StoringProcessor.HandleStorable(person);

            if (PopupControls.YesNoDialogue(_owner, _dataCollection.Configuration, _dataCollection.GetTranslation("QuestionSynchronizeDuplicatedSupplier"), _dataCollection.GetTranslation("QuestionSynchronizeDuplicatedSupplierHeadline"), MessageBoxResult.None) == MessageBoxResult.Yes)
            {
              // A Yes links the original customer and the new supplier in a stored
              // PersonSynchronizeRelation.
              var relation = new PersonSynchronizeRelation();
              relation.Person1 = cust;
              relation.Person2 = person;
              _dataCollection.PersonSynchronizeRelations.AddUnique(relation);
              StoringProcessor.HandleStorable(relation);
            }

            // Only the supplier tab is refreshed; the customer grid is not requeried, since the
            // customer itself did not change.
            TabManager.GetInstantiatedTabManager().RefreshDataGrid(TabManagerTabs.Supplier);
          }
        }
      }
      catch (Exception ex) { ex.Log(); }
      finally { SplashScreenFactory.StopSplashScreen(false); }
    }

    /// <summary>
    /// Exports the datagrid customer to pdf.
    /// </summary>
    /// <param name="pdfPrintSelectorSelectedIndex">Indicates whether the PdfPrintSelector shall be in pdf or printer mode.</param>
    /// <param name="showOptions">Indicates whether the pdf options dialog shall be shown.</param>
    private void PdfPrintExportExecuted(int pdfPrintSelectorSelectedIndex, bool showOptions)
    {
      // Index 0 means PDF mode and 1 means printer mode; it selects the background setting read
      // before export and the one written afterwards, and the bool passed to PdfHandler is true
      // only in printer mode.
      try
      {
        // Both PDF and print paths are gated on the PDF ribbon button's enabled state.
        if (this.Ribbon.ExportPDFButton.IsEnabled && this.DataGridCustomer.SelectedItem != null)
        {
          List<IExportable> exportables = new List<IExportable>();

          foreach(var item in DataGridCustomer.SelectedItems)
          {
            // Every selected row, not just SelectedItem, is cast to Customer and exported.
            exportables.Add((Customer)item);
          }

          // The background option comes from the configuration field for the current mode.
          bool showBackground = GetShowBackground(pdfPrintSelectorSelectedIndex);

          PdfHandler pdfHandler = new PdfHandler(_dataCollection, this._owner, exportables, pdfPrintSelectorSelectedIndex == 1, true, showBackground, default(ExportType), true, true);

          // If the handler did not initialize fully, nothing is exported and no setting is written
          // back.
          if (pdfHandler.FullyInitialized)
          {
            pdfHandler.Owner = this._owner;
            pdfHandler.PdfPrintSelector.SelectedIndex = pdfPrintSelectorSelectedIndex;

            // The last printer used for customers is preferred. Otherwise a fresh PrinterSettings
            // supplies the system's default printer name.
            if (!string.IsNullOrEmpty(_dataCollection.Configuration.LastUsedPrinterCustomer))
            {
              pdfHandler.PrinterName = _dataCollection.Configuration.LastUsedPrinterCustomer;
            }
            else
            {
              var settings = new System.Drawing.Printing.PrinterSettings();
              pdfHandler.PrinterName = settings.PrinterName;          
            }

            // Without options the export runs directly with ShowOptions off; this is the F8
            // short-print path.
            if (showOptions)
            {
              pdfHandler.ShowDialog();
            }
            else
            {
              pdfHandler.ShowOptions = false;
              pdfHandler.DoExport();
            }

            // The background checkbox state is written back to the setting for the mode. The
            // printer name is remembered only in printer mode and only when non-empty.
            if (pdfPrintSelectorSelectedIndex == 0)
            {
              _dataCollection.Configuration.ShowBackgroundImageOnPdfCustomer = pdfHandler.CheckboxPrintBackground.IsChecked.Value;
            }
            else
            {
              _dataCollection.Configuration.ShowBackgroundImageOnPrintoutCustomer = pdfHandler.CheckboxPrintBackground.IsChecked.Value;

              if(!String.IsNullOrEmpty(pdfHandler.PrinterName))
              {
                _dataCollection.Configuration.LastUsedPrinterCustomer = pdfHandler.PrinterName;
              }
            }

            // The splash screen appears only after the dialog or direct export, while history
            // entries are written; finally stops it even if no export happened.
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.DefaultLoading);
            SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageExport"));

            // History entries are written only when the handler reports Saved. They use the
            // selector's index as it stands after the dialog, rather than the parameter, to choose
            // between exported and printed entries.
            if (pdfHandler.Saved)
            {
              for (int i = 0; i < DataGridCustomer.SelectedItems.Count; i++)
              {
                if (((Person)this.DataGridCustomer.SelectedItems[i]).HistoryEnabled)
                {
                  if (pdfHandler.PdfPrintSelector.SelectedIndex == 0)
                  { 
                    HistoryHandlerController.CreateHistoryExported(_dataCollection, HistoryParticipatorType.Customer, (Person)this.DataGridCustomer.SelectedItems[i], true); 
                  }
                  else 
                  { 
                    HistoryHandlerController.CreateHistoryPrinted(_dataCollection, HistoryParticipatorType.Customer, (Person)this.DataGridCustomer.SelectedItems[i]); 
                  }
                }
              }
            }
          }
        }
      }
      catch (Exception ex) { ex.Log(); }
      finally { SplashScreenFactory.StopSplashScreen(false); }
    }

    /// <summary>
    /// Example: 0 returns ShowBackgroundImageOnPdfCustomer; 1 or any other value returns
    /// ShowBackgroundImageOnPrintoutCustomer.
    /// </summary>
    private bool GetShowBackground(int pdfPrintSelectorSelectedIndex)
    {
      bool showBackground = false;
      if (pdfPrintSelectorSelectedIndex == 0)
      {
        showBackground = _dataCollection.Configuration.ShowBackgroundImageOnPdfCustomer;
      }
      else
      {
        showBackground = _dataCollection.Configuration.ShowBackgroundImageOnPrintoutCustomer;
      }
      return showBackground;
    }

    /// <summary>
    /// Exports the datagrid customer to printer.
    /// </summary>
    private void PrintExportExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      // Printer mode with the options dialog.
      PdfPrintExportExecuted(1, true);
    }

    /// <summary>
    /// Exports the datagrid customer to printer.
    /// </summary>
    private void CommandExportPrintShortExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      // Printer mode without the options dialog, triggered by F8 in the grid.
      PdfPrintExportExecuted(1, false);
    }

    /// <summary>
    /// Exports the datagrid customer to pdf.
    /// </summary>
    private void PdfExportExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      // PDF mode with the options dialog.
      PdfPrintExportExecuted(0, true);
    }

    /// <summary>
    /// Exports the datagrid customer to CSV.
    /// </summary>
    private void CSVExportExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      // Exceptions from the shared export path are logged here, since ExportExecuted itself has no
      // catch.
      try { ExportExecuted(isExcelMode: false); }
      catch (Exception ex) { ex.Log(); }
    }

    /// <summary>
    /// Exports the datagrid customer to Excel.
    /// </summary>
    private void ExcelExportExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      try { ExportExecuted(isExcelMode: true); }
      catch (Exception ex) { ex.Log(); }
    }

    /// <summary>
    /// CSV and Excel share this path, and both are gated on the CSV ribbon button's enabled state.
    /// It collects every selected row as Customer, runs the dialog, and writes history only when
    /// the handler reports Saved, passing false where the PDF path passes true.
    /// </summary>
    private void ExportExecuted(bool isExcelMode)
    {
      if (this.Ribbon.ExportCSVButton.IsEnabled && this.DataGridCustomer.SelectedItem != null)
      {
        List<IExportable> exportables = new List<IExportable>();

        foreach (var item in DataGridCustomer.SelectedItems)
        {
          exportables.Add((Customer)item);
        }

        // The handler is initialized in exactly one mode before its dialog is shown.
        CSVAndExcelHandler csvAndExcelHandler = new CSVAndExcelHandler();

        if (isExcelMode)
        {
          csvAndExcelHandler.InitializeExcelMode(_dataCollection, exportables);
        }
        else
        {
          csvAndExcelHandler.InitializeCsvMode(_dataCollection, exportables);
        }

        csvAndExcelHandler.Owner = this._owner;
        csvAndExcelHandler.ShowDialog();

        if (csvAndExcelHandler.Saved)
        {
          for (int i = 0; i < this.DataGridCustomer.SelectedItems.Count; i++)
          {
            if(((Person)this.DataGridCustomer.SelectedItems[i]).HistoryEnabled)
            {
              HistoryHandlerController.CreateHistoryExported(_dataCollection, HistoryParticipatorType.Customer, (Person)this.DataGridCustomer.SelectedItems[i], false);
            }
          }
        }
      }
    }

    /// <summary>
    /// Performs the csv import customer command operation.
    /// </summary>
    private void CSVImportExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      try
      {
        if (this.Ribbon.ImportCSVButton.IsEnabled)
        {
          // The importer is configured for the Customer type and the property list Person exposes
          // for import.
          CsvImportHandler csvImportHandler = new CsvImportHandler(_dataCollection, typeof(Customer), Person.ImportableProperties);
          csvImportHandler.Owner = this._owner;
          csvImportHandler.ShowDialog();

          // The splash screen is shown after the dialog closes even when the import was cancelled,
          // and stopped in finally.
          SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.DefaultLoading);
          SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDuplicate"));

          #region History
          // A created-history entry is written for each imported customer that has history
          // enabled, and only when the import was saved.
          if (csvImportHandler.Saved)
          {
            for (int i = 0; i < csvImportHandler.Importer.ImportedObjects.Count; i++)
            {
              if (((Customer)csvImportHandler.Importer.ImportedObjects[i]).HistoryEnabled)
              {
                HistoryHandlerController.CreateHistoryCreated(_dataCollection, HistoryParticipatorType.Customer, (Customer)csvImportHandler.Importer.ImportedObjects[i]);
              }
            }
          }
          #endregion History
          
          // The grid is requeried and the resources tab is refreshed whether or not anything was
          // imported.
          this.ReRenderDataGrid();
          ((RessourcesUserControl)TabManager.GetInstantiatedTabManager().GetLayoutDocument(TabManagerTabs.Ressources).Content).RefreshDataGridAll();
        }
      }
      catch (Exception ex) { ex.Log(); }
      finally { SplashScreenFactory.StopSplashScreen(false); }
    }

    private void FindExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      // Only moves keyboard focus to the ribbon's main search box; searching itself happens on
      // Enter or through the search command.
      try { this.Ribbon.TextBoxSearchUserControl.TextBoxSearch.Focus(); }
      catch (Exception ex) { ex.Log(); }
    }

    private void SearchExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      try
      {
        // Requeries with the current ribbon inputs, keeping selection and sort through
        // ReRenderDataGrid.
        if (_dataCollection != null) { ReRenderDataGrid(); }
      }
      catch (Exception ex) { ex.Log(); }
    }

    private void ResetFilterExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      try
      {
        if (this.Ribbon.ResetButton.IsEnabled)
        {
          // Clearing these inputs raises selection and text events that route into the filter; the
          // lock turns those calls into no-ops until it is released. The detail-search column and
          // the limit are left unchanged.
          _lockFilter = true;
          this.Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty;
          this.Ribbon.TextBoxDetailSearch.TextBoxSearch.Text = string.Empty;
          this.Ribbon.ComboBoxFilterGroup.SelectedItems = null;
          this.Ribbon.ComboBoxAssignment.SelectedItems = null;
          // Focus goes back to the search box before the lock is released and the single requery
          // runs.
          this.Ribbon.TextBoxSearchUserControl.TextBoxSearch.Focus();
          _lockFilter = false;

          // One query with the now-empty inputs replaces the several that the clearing would
          // otherwise have started.
          this.ReRenderDataGrid();
        }
      }
      catch (Exception ex) { ex.Log(); }
    }

    /// <summary>
    /// Performs the Creation of a creditnote for the selected customer command operation.
    /// </summary>
    private void CreateCreditNoteExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      try
      {
        if (this.DataGridCustomer.SelectedItem != null)
        {
          // The credit note dialog is built around the selected customer and produces a
          // TargetProcess when saved.
          ConfigurableCreditNoteHandler configurableCreditNoteHandler = new ConfigurableCreditNoteHandler(_dataCollection, this.DataGridCustomer.SelectedItem as Customer);
          configurableCreditNoteHandler.Owner = this._owner;
          configurableCreditNoteHandler.ShowDialog();

          if (configurableCreditNoteHandler.Saved)
          {
            // The number is assigned before storing. If storing, adding to Processes or the cash
            // register entry throws, the inner catch logs the reserved identifier without a saved
            // process and rethrows to the outer catch, which logs again.
            GenericNumber generic = ProcessController.AssignGenericNumber(_dataCollection, configurableCreditNoteHandler.TargetProcess);

            try
            {
              StoringProcessor.HandleStorable(configurableCreditNoteHandler.TargetProcess);

              _dataCollection.Processes.Add(configurableCreditNoteHandler.TargetProcess);

              // A cash register entry is added only when the cash register setting is on.
              if(_dataCollection.IxriNoSettings.CashRegisterActivated)
              {
                CashRegisterController crController = new CashRegisterController(_dataCollection);
                crController.AddCashRegisterEntry(configurableCreditNoteHandler.TargetProcess);
              }
            }
            catch (Exception)
            {
              ExceptionLog.Log("Identifier " + generic.ToPatternString() + "reserved but process not saved.", _dataCollection.Configuration.LogPath);
              throw;
            }
            

            // The created-history entry for the process depends on the customer's HistoryEnabled
            // flag, not on the process.
            if ((this.DataGridCustomer.SelectedItem as Customer).HistoryEnabled)
            {
              HistoryHandlerController.AddHistory(_dataCollection, ProcessController.CreateHistoryForProcess(_dataCollection, configurableCreditNoteHandler.TargetProcess, HistoryAction.GetAction(_dataCollection.Configuration, "CREATED")), true);
            }

            // Dashboard, article and process tabs are refreshed so they show the new process,
            // which is then opened for editing.
            TabManager tabManager = TabManager.Instance(this._owner, this._threadUtilities, this._dataCollection);
            tabManager.RefreshDataGrid(TabManagerTabs.Dashboard);
            tabManager.RefreshDataGrid(TabManagerTabs.Article);
            tabManager.RefreshDataGrid(TabManagerTabs.Process);


            TabManager.GetInstantiatedTabManager().EditObject(this._owner, this._dataCollection, configurableCreditNoteHandler.TargetProcess);
          }
        }
      }
      catch (Exception ex) { ex.Log(); }
    }

    private void CommandEditCustomerDebtorNumberExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      try
      {
        // The dialog asks for one debtor number that is then applied to every selected customer.
        CustomerDebtorNumberHandler customerDebtorNumberHandler = new CustomerDebtorNumberHandler(_dataCollection);
        customerDebtorNumberHandler.Owner = this._owner;
        customerDebtorNumberHandler.ShowDialog();

        if (customerDebtorNumberHandler.Saved)
        {
          // The splash screen is shown only after a save; finally stops it and requeries the grid
          // even when the dialog was cancelled.
          SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.DefaultLoading);
          SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageSave"));

          string debtorNumber = customerDebtorNumberHandler.DebtorNumber;

          // Each selected customer is loaded, given the number, unmarked as master account,
          // flagged changed and stored. Example: three selected customers end up sharing one
          // account number, with none of them a master account.
          foreach (Customer customer in this.DataGridCustomer.SelectedItems)
          {
            customer.Load(true, false, false, false, false);
            customer.AccountNumber = debtorNumber;
            customer.IsMasterAccount = false;
            customer.HasChanged = true;
            StoringProcessor.HandleStorable(customer);
          }
        }
      }
      catch (Exception ex) { ex.Log(); }
      finally
      {
        this.ReRenderDataGrid();
        SplashScreenFactory.StopSplashScreen(true);
      }
    }

    private void CommandOpenTourPlanMapExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      try
      {
        // The selection is copied into a list of Customer so the map dialog receives all selected
        // rows.
        List<Customer> allCustomers = new List<Customer>();

        foreach (Customer cust in DataGridCustomer.SelectedItems)
        {
          allCustomers.Add(cust);
        }


        CustomerMapTourPlanHandler mapControl = new CustomerMapTourPlanHandler(_dataCollection, allCustomers);
        mapControl.Owner = this._owner;
        mapControl.ShowDialog();
      }
      catch (Exception ex) { ex.Log(); }
    }

    private void CommandOpenTourOverviewExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      try { 
        // The tour overview dialog is independent of the grid selection and receives only the data
        // collection.
        ToursOverviewHandler toc = new ToursOverviewHandler(_dataCollection);
        toc.Owner = this._owner;
        toc.ShowDialog();
      }
      catch (Exception ex) { ex.Log(); }
    }

    #endregion Commands


    #region Sidebar

    private void InitializeSidebar()
    {
      // Initialize translation.
      _controlTranslator.TranslateExpanderButton(this.ExpanderButtonDetails, "ExpanderDetails");
      _controlTranslator.TranslateExpanderButton(this.ExpanderButtonProcesses, "ExpanderProcesses");
      _controlTranslator.TranslateExpanderButton(this.ExpanderButtonDocuments, "ExpanderDocuments");
      _controlTranslator.TranslateExpanderButton(this.ExpanderButtonImages, "ExpanderImages");
      _controlTranslator.TranslateExpanderButton(this.ExpanderButtonNotices, "ExpanderNotices");

      // Expand the sidebar.
      ExpanderButton expand = null;

      // Maps the saved panel name back to its button. "none" leaves the sidebar closed; any
      // unknown value opens the details panel. Example: a saved "ExpanderButtonImages" reopens the
      // images panel.
      switch (_dataCollection.Configuration.ActiveSidebarCustomer)
      {
        case "ExpanderButtonDetails":
          expand = this.ExpanderButtonDetails;
          break;
        case "ExpanderButtonProcesses":
          expand = this.ExpanderButtonProcesses;
          break;
        case "ExpanderButtonDocuments":
          expand = this.ExpanderButtonDocuments;
          break;
        case "ExpanderButtonImages":
          expand = this.ExpanderButtonImages;
          break;
        case "ExpanderButtonNotices":
          expand = this.ExpanderButtonNotices;
          break;
        case "none":
          break;
        default:
          expand = this.ExpanderButtonDetails;
          break;
      }

      // At startup the panel is shown without animation: the button is marked active and
      // ActivateSidebar sets its width directly.
      try { if (expand != null) { expand.IsActive = true; ActivateSidebar(expand); } }
      catch (Exception ex) { ex.Log(); }
    }
    #endregion

    private void InitializeRibbon()
    {
      // The tour plan group and the extra border are always shown on the customer tab.
      this.Ribbon.GridTourplan.Visibility = Visibility.Visible;
      this.Ribbon.BoarderExtra.Visibility = Visibility.Visible;
      // Without a map API key the small map button is collapsed, so the map command stays out of
      // the ribbon.
      if (string.IsNullOrWhiteSpace(_dataCollection.IxriNoSettings.GoogleMapsApiKey))
      {
        this.Ribbon.ButtonMapSmall.Visibility = Visibility.Collapsed;
      }
    }

    #region Controls

    private void TranslateControls()
    {
      // Ribbon texts are translated for the customer person type; the four sidebar panels are
      // initialized alongside.
      this.Ribbon.TranslateControls(_dataCollection, _personTypeCustomer);
      this.ProcessesSidebarDetails.Initialize(_owner, _dataCollection);
      this.DocumentsSidebarDetails.Initialize(_owner, _dataCollection);
      this.ImagesSidebarDetails.Initialize(_owner, _dataCollection);
      this.NoticesSidebarDetails.Initialize(_owner, _dataCollection);

      _controlTranslator.TranslateExpanderButton(this.ExpanderButtonDetails, "ExpanderDetails");
      _controlTranslator.TranslateExpanderButton(this.ExpanderButtonProcesses, "ExpanderProcesses");
      _controlTranslator.TranslateExpanderButton(this.ExpanderButtonDocuments, "ExpanderDocuments");
      _controlTranslator.TranslateExpanderButton(this.ExpanderButtonImages, "ExpanderImages");
      _controlTranslator.TranslateExpanderButton(this.ExpanderButtonNotices, "ExpanderNotices");

      // Until the first filter run the empty-grid label invites a search; FilterDataGridCustomer
      // later switches it to the no-data text.
      this.NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("SearchForData");
      // Starts the selected-count text at 0 before any row is selected.
      this.ResetSelectedTextes();
      this.TextBlockSelectedAmount.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipSelectedAmount");
      this.TextBlockTotalAmount.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipTotalAmountPerson");
    }

    private void InitializeExpanderButtons()
    {
      // Each button's Content is its panel; the swipe methods and the click handler identify
      // panels by this reference.
      this.ExpanderButtonDetails.Content = this.ExpanderContentDetails;
      this.ExpanderButtonProcesses.Content = this.ExpanderContentProcesses;
      this.ExpanderButtonDocuments.Content = this.ExpanderContentDocuments;
      this.ExpanderButtonImages.Content = this.ExpanderContentImages;
      this.ExpanderButtonNotices.Content = this.ExpanderContentNotices;
    }

    /// <summary>
    /// Sidebar toggle. _expanderIsBusy drops clicks that arrive while a swipe animation is still
    /// running, and the buttons are locked for the same span. Both are released only after the
    /// awaited storyboards finish. If an exception escapes into the catch, the catch releases the
    /// flag and the lock.
    /// </summary>
    private async void ExpanderButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
      // Three cases follow: switching to another panel, closing the open one, or opening one while
      // none is open.
      try
      {
        if (!_expanderIsBusy)
        {
          LockButtonsEventHandler(true);
          _expanderIsBusy = true;

          // Is another expander button active and is the requested expander button a different one than the current.
          if (_currentContent != null && ((ExpanderButton)sender).Content != _currentContent)
          {
            // Switching uses the fast swipe-out for the old panel, deactivates the old button,
            // then slides the new panel in.
            await this.SwipeOutSidebarFast();

            if (_currentExpanderButton != null && _currentExpanderButton != (ExpanderButton)sender)
            {
              _currentExpanderButton.IsActive = false;
            }

            await this.SwipeInSidebarRegular(sender as ExpanderButton);
          }
          // Is the requested expander button the current active.
          else if (_currentContent != null && ((ExpanderButton)sender).Content == _currentContent)
          {
            // Clicking the open panel's button closes it and clears both state fields, so the next
            // click opens a panel again.
            await this.SwipeOutSidebarRegular();

            _currentExpanderButton = null;
            _currentContent = null;
          }
          // Open the requested sidebar.
          else
          {
            // With nothing open, the requested panel slides in; SwipeInSidebarRegular records it
            // as current.
            await this.SwipeInSidebarRegular(sender as ExpanderButton);
          }

          // The configuration stores "none" or the open button's Name, which InitializeSidebar
          // maps back on the next start.
          if (_currentContent == null && _currentExpanderButton == null)
          {
            _dataCollection.Configuration.ActiveSidebarCustomer = "none";
          }
          else
          {
            _dataCollection.Configuration.ActiveSidebarCustomer = _currentExpanderButton.Name;
          }

          LockButtonsEventHandler(false);
          _expanderIsBusy = false;
        }
      }
      catch (Exception ex)
      {
        ex.Log();
        LockButtonsEventHandler(false);
        _expanderIsBusy = false;
      }
    }

    private async Task SwipeOutSidebarRegular()
    {
      // The storyboard matches the panel currently open; when none matches, for example with
      // nothing open, no animation runs.
      Storyboard storyboard = null;

      if (_currentContent == this.ExpanderContentDetails)
      {
        storyboard = (Storyboard)this.FindResource("StoryboardSwipeOutLeftToRightExpanderContentCustomerDetails");
      }
      else if (_currentContent == this.ExpanderContentProcesses)
      {
        storyboard = (Storyboard)this.FindResource("StoryboardSwipeOutLeftToRightExpanderContentProcess");
      }
      else if (_currentContent == this.ExpanderContentDocuments)
      {
        storyboard = (Storyboard)this.FindResource("StoryboardSwipeOutLeftToRightExpanderContentDocuments");
      }
      else if (_currentContent == this.ExpanderContentImages)
      {
        storyboard = (Storyboard)this.FindResource("StoryboardSwipeOutLeftToRightExpanderContentImages");
      }
      else if (_currentContent == this.ExpanderContentNotices)
      {
        storyboard = (Storyboard)this.FindResource("StoryboardSwipeOutLeftToRightExpanderContentNotices");
      }

      if (storyboard != null)
      {
        // Awaiting the storyboard makes the caller's state changes happen only after the slide-out
        // has finished.
        await storyboard.BeginAsync();
      }
    }

    private async Task SwipeOutSidebarFast()
    {
      // Fast counterpart of SwipeOutSidebarRegular, used only when switching directly from one
      // panel to another.
      Storyboard storyboard = null;

      if (_currentContent == this.ExpanderContentDetails)
      {
        storyboard = (Storyboard)this.FindResource("StoryboardSwipeOutFastLeftToRightExpanderContentCustomerDetails");
      }
      else if (_currentContent == this.ExpanderContentProcesses)
      {
        storyboard = (Storyboard)this.FindResource("StoryboardSwipeOutFastLeftToRightExpanderContentProcess");
      }
      else if (_currentContent == this.ExpanderContentDocuments)
      {
        storyboard = (Storyboard)this.FindResource("StoryboardSwipeOutFastLeftToRightExpanderContentDocuments");
      }
      else if (_currentContent == this.ExpanderContentImages)
      {
        storyboard = (Storyboard)this.FindResource("StoryboardSwipeOutFastLeftToRightExpanderContentImages");
      }
      else if (_currentContent == this.ExpanderContentNotices)
      {
        storyboard = (Storyboard)this.FindResource("StoryboardSwipeOutFastLeftToRightExpanderContentNotices");
      }

      if (storyboard != null)
      {
        await storyboard.BeginAsync();
      }
    }

    private async Task SwipeInSidebarRegular(ExpanderButton expanderButton)
    {
      // Picks the slide-in storyboard for the requested button's panel.
      Storyboard storyboard = null;

      if (expanderButton.Content == this.ExpanderContentDetails)
      {
        storyboard = (Storyboard)this.FindResource("StoryboardSwipeInRightToLeftExpanderContentCustomerDetails");
      }
      else if (expanderButton.Content == this.ExpanderContentProcesses)
      {
        storyboard = (Storyboard)this.FindResource("StoryboardSwipeInRightToLeftExpanderContentProcess");
      }
      else if (expanderButton.Content == this.ExpanderContentDocuments)
      {
        storyboard = (Storyboard)this.FindResource("StoryboardSwipeInRightToLeftExpanderContentDocuments");
      }
      else if (expanderButton.Content == this.ExpanderContentImages)
      {
        storyboard = (Storyboard)this.FindResource("StoryboardSwipeInRightToLeftExpanderContentImages");
      }
      else if (expanderButton.Content == this.ExpanderContentNotices)
      {
        storyboard = (Storyboard)this.FindResource("StoryboardSwipeInRightToLeftExpanderContentNotices");
      }

      if (storyboard != null)
      {
        await storyboard.BeginAsync();
      }

      // The state is updated only after the animation finishes, so the previous values stay in
      // place while it runs.
      _currentExpanderButton = expanderButton;
      _currentContent = expanderButton.Content;
    }

    private void LockButtonsEventHandler(bool isLocked)
    {
      // All five buttons are locked or unlocked together for the duration of a sidebar transition.
      this.ExpanderButtonDetails.IsLocked = isLocked;
      this.ExpanderButtonProcesses.IsLocked = isLocked;
      this.ExpanderButtonDocuments.IsLocked = isLocked;
      this.ExpanderButtonImages.IsLocked = isLocked;
      this.ExpanderButtonNotices.IsLocked = isLocked;
    }

    /// <summary>
    /// Startup counterpart of SwipeInSidebarRegular: instead of animating, it sets the matching
    /// scroll viewer's width to 360 directly, then records the same state.
    /// </summary>
    private void ActivateSidebar(ExpanderButton expanderButton)
    {
      if (expanderButton == this.ExpanderButtonDetails)
      {
        this.ScrollViewerCustomerDetails.Width = 360;
      }
      else if (expanderButton == this.ExpanderButtonProcesses)
      {
        this.ScrollViewerProcess.Width = 360;
      }
      else if (expanderButton == this.ExpanderButtonDocuments)
      {
        this.ScrollViewerDocuments.Width = 360;
      }
      else if (expanderButton == this.ExpanderButtonImages)
      {
        this.ScrollViewerImages.Width = 360;
      }
      else if (expanderButton == this.ExpanderButtonNotices)
      {
        this.ScrollViewerNotices.Width = 360;
      }

      _currentExpanderButton = expanderButton;
      _currentContent = expanderButton.Content;
    }

    /// <summary>
    /// The setter reruns the filter on every assignment, even when the value is unchanged, using
    /// the current ribbon inputs. Unlike ReRenderDataGrid it does not restore the selection or the
    /// user's sort.
    /// </summary>
    public bool ShowContacts {
      get { return _showContacts;  }
      set {
        _showContacts = value;
        FilterDataGridCustomer(
          this.Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text,
          (this.Ribbon.ComboBoxDetailSearch.SelectedItem as DetailSearch)?.DatabaseColumnName,
          this.Ribbon.TextBoxDetailSearch.Text,
          this.Ribbon.ComboBoxFilterGroup.SelectedItems.Cast<PersonGroup>().ToList(),
          this.Ribbon.ComboBoxAssignment.SelectedItems.Cast<Assignment>().ToList());
      }
    }

    private void InitializeFilter()
    {
      // The group list gets two change handlers: one filters directly, the other goes through
      // ReRenderDataGrid.
      this.Ribbon.ComboBoxFilterGroup.AddHandler(ComboBox.SelectionChangedEvent, new SelectionChangedEventHandler(this.CustomerManagementRibbon_PersonGroupChanged));
      // Only groups for the customer type are offered, sorted by name.
      this.Ribbon.ComboBoxFilterGroup.ItemsSource = this._dataCollection.GetPersonGroups(_personTypeCustomer).OrderBy(pg => pg.Name);
      this.Ribbon.ComboBoxFilterGroup.SelectionChanged += this.ComboBox_SelectionChanged;
      // Enter in either search box or in the limit field starts a requery through
      // TextBoxSearch_KeyDown.
      this.Ribbon.TextBoxSearchUserControl.TextBoxSearch.KeyDown += this.TextBoxSearch_KeyDown;
      this.Ribbon.TextBoxDetailSearch.TextBoxSearch.KeyDown += this.TextBoxSearch_KeyDown;
      this.Ribbon.NumericUpDownLimit.KeyDown += this.TextBoxSearch_KeyDown;
      // The plain search and reset buttons are collapsed and the limited-search panel is shown
      // instead.
      this.Ribbon.SearchButton.Visibility = Visibility.Collapsed;
      this.Ribbon.ResetButton.Visibility = Visibility.Collapsed;
      this.Ribbon.LimitedSearch.Visibility = Visibility.Visible;
      // A stored limit of 0 counts as unset and becomes 1000; a stored 250 is used as is.
      // FilterDataGridCustomer writes the value back on every run.
      this.Ribbon.NumericUpDownLimit.Value = _dataCollection.Configuration.CustomerUserControlSQLLimit == 0 ? 1000 : _dataCollection.Configuration.CustomerUserControlSQLLimit;
      // Assignments are loaded with the false argument for the assignment filter list.
      this.Ribbon.ComboBoxAssignment.ItemsSource = _dataCollection.GetAssignments(false);
      this.Ribbon.ComboBoxAssignment.SelectionChanged += this.ComboBox_SelectionChanged;
    }

    private void FilterDataGridCustomer(string filterText, string filterColumn, string filterDetail, List<PersonGroup> personGroups, List<Assignment> assignments)
    {
      int resultCount = 0;
      // While _lockFilter is set, the grid is left alone, but the limit and label updates below
      // still run, with resultCount 0.
      if (_lockFilter != true)
      {
        // ItemsSource is cleared before the query so the grid drops its old rows and view.
        this.DataGridCustomer.ItemsSource = null;

        // Persons, companies and company addresses are always queried; contacts are added only
        // while ShowContacts is true.
        List<PersonVariation> pvs = new List<PersonVariation>();
        pvs.Add(PersonVariation.Person);
        pvs.Add(PersonVariation.Company);
        pvs.Add(PersonVariation.CompanyAddress);
        if (ShowContacts) { pvs.Add(PersonVariation.Contact); }

        // The query receives the search text, detail column and text, groups, the variation list,
        // assignments, the current client and the limit; resultCount carries the total back for
        // the status text.
        this.DataGridCustomer.ItemsSource = CustomerSqlFilter.Filter(_dataCollection, filterText, filterColumn, filterDetail, personGroups, null, pvs, assignments, _dataCollection.CurrentClient, this.Ribbon.NumericUpDownLimit.Value, out resultCount);

        this.DataGridCustomer.Items.Refresh();
        // The default sort is company ascending; ReRenderDataGrid then reapplies any sort the user
        // had chosen.
        this.DataGridCustomer.Items.SortDescriptions.Add(new SortDescription(nameof(Customer.Company), ListSortDirection.Ascending));
      }

      // Persists the limit on every run, even when the query was skipped.
      _dataCollection.Configuration.CustomerUserControlSQLLimit = this.Ribbon.NumericUpDownLimit.Value;
      // Example: 42 matches show the translated total label followed by 42; a locked run shows 0.
      this.SetTotalTextes(resultCount);
      this.NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
    }

    private void TextBoxSearch_KeyDown(object sender, KeyEventArgs e)
    {
      // Only the Return key triggers a requery; other keys just type into the box.
      try { if (_dataCollection != null && e.Key == Key.Return) { ReRenderDataGrid(); } }
      catch (Exception ex) { ex.Log(); }
    }

    private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      try { if (_dataCollection != null) { ReRenderDataGrid(); } }
      catch (Exception ex) { ex.Log(); }
    }

    private void CustomerManagementRibbon_PersonGroupChanged(object sender, SelectionChangedEventArgs e)
    {
      // A group change filters directly, without the selection and sort restore that
      // ReRenderDataGrid does.
      try { if (_dataCollection != null) { FilterDataGridCustomer(this.Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text, (this.Ribbon.ComboBoxDetailSearch.SelectedItem as DetailSearch)?.DatabaseColumnName, this.Ribbon.TextBoxDetailSearch.Text, this.Ribbon.ComboBoxFilterGroup.SelectedItems.Cast<PersonGroup>().ToList(), this.Ribbon.ComboBoxAssignment.SelectedItems.Cast<Assignment>().ToList()); } }
      catch (Exception ex) { ex.Log(); }
    }

    private void RenderExpanderContent(Customer selectedCustomer)
    {
      // Person details are cleared first, then all five panels are rendered for the customer,
      // whichever panel is open.
      ResetExpander();
      PersonSidebarDetails.RenderExpanderContentDetails(_dataCollection, selectedCustomer);
      ProcessesSidebarDetails.RenderExpanderContentDetails(_owner, _dataCollection, selectedCustomer);
      DocumentsSidebarDetails.RenderExpanderContentDetails(_dataCollection, selectedCustomer.Documents);
      ImagesSidebarDetails.RenderExpanderContentDetails(_dataCollection, selectedCustomer.Images);
      NoticesSidebarDetails.RenderExpanderContentDetails(_dataCollection, selectedCustomer.Notices);
    }

    private void ResetExpander()
    {
      PersonSidebarDetails.ResetExpanderContentDetails();
    }

    /// <summary>
    /// Requeries the grid and keeps the user's view: the sort column, direction and selected object
    /// are captured, the filter runs, the selection is restored if the same object is still among
    /// the items (otherwise the details panel is reset), and the captured sort is reapplied.
    /// Example: sorted by a column descending with one row selected; after a search that still
    /// returns that row, it is selected again and the descending sort replaces the filter's
    /// company-ascending default.
    /// </summary>
    public void ReRenderDataGrid()
    {
      if (_dataCollection != null)
      {
        var column = DataGridFactory.GetDataGridSortColumn(DataGridCustomer);
        ListSortDirection direction = DataGridFactory.GetDataGridSortDirection(DataGridCustomer);
        _selected = DataGridCustomer.SelectedItem;

        FilterDataGridCustomer(
          this.Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text,
          (this.Ribbon.ComboBoxDetailSearch.SelectedItem as DetailSearch)?.DatabaseColumnName,
          this.Ribbon.TextBoxDetailSearch.Text,
          this.Ribbon.ComboBoxFilterGroup.SelectedItems.Cast<PersonGroup>().ToList(),
          this.Ribbon.ComboBoxAssignment.SelectedItems.Cast<Assignment>().ToList());

        if (_selected != null)
        {
          if (this.DataGridCustomer.Items.Contains(_selected))
          {
            // Assigning SelectedItem raises SelectionChanged when it differs from the current
            // selection, which loads the customer; the sidebar is then rendered explicitly as
            // well.
            DataGridCustomer.SelectedItem = _selected;
            this.RenderExpanderContent((Customer)_selected);
          }
          else
          {
            this.ResetExpander();
          }
        }

        DataGridFactory.SortDataGrid(DataGridCustomer, column, direction);
      }
    }

    private void InitializeDatagridCustomer()
    {
      // Columns are rebuilt from the configured customer column list before the first query fills
      // the rows.
      DataGridCustomer.Columns.Clear();
      DataGridControls.RenderDataGridColumns(DataGridCustomer, _dataCollection.Configuration.CustomerColumns, OwnerType.Customer, true);
      this.ReRenderDataGrid();
      // Company ascending is applied after the first query, replacing whatever sort
      // ReRenderDataGrid reapplied.
      DataGridFactory.SortDataGrid(DataGridCustomer, nameof(Customer.Company), ListSortDirection.Ascending);
    }

    private void DataGridCustomer_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      try
      {
        // The customer is loaded and the sidebar rendered for SelectedItem only, while the count
        // covers all selected rows; an empty selection resets the count text to 0.
        if (_dataCollection != null && this.DataGridCustomer.SelectedItem != null)
        {
          LoadCustomer((Customer)this.DataGridCustomer.SelectedItem);
          RenderExpanderContent((Customer)this.DataGridCustomer.SelectedItem);
          SetSelectedTextes(this.DataGridCustomer.SelectedItems.Count);
        }
        else
        {
          ResetSelectedTextes();
        }
      }
      catch (Exception ex) { ex.Log(); }
    }

    private void LoadCustomer(Customer customer)
    {
      // Loads the record, then fills salutation, title, payment, shipping, tax and terms from the
      // data collection. This runs on each selection and before a contact's parent is edited.
      customer.Load();
      customer.AugmentSalutation(_dataCollection);
      customer.AugmentTitle(_dataCollection);
      customer.AugmentPayment(_dataCollection);
      customer.AugmentShipping(_dataCollection);
      customer.AugmentTax(_dataCollection);
      customer.AugmentTerms(_dataCollection);
    }

    private void SetSelectedTextes(int count)
    {
      // Example: three selected rows give the translated selected label followed by 3.
      this.TextBlockSelectedAmount.Text = string.Format("{0} {1}", _dataCollection.Configuration.TranslationCollection.GetTranslation("FormSelected"), count);
    }

    private void ResetSelectedTextes()
    {
      // Same format as SetSelectedTextes with a fixed count of 0.
      this.TextBlockSelectedAmount.Text = string.Format("{0} {1}", _dataCollection.Configuration.TranslationCollection.GetTranslation("FormSelected"), 0);
    }

    private void SetTotalTextes(int resultCount)
    {
      // Shows the total that FilterDataGridCustomer returned from the query.
      this.TextBlockTotalAmount.Text = string.Format("{0} {1}", _dataCollection.Configuration.TranslationCollection.GetTranslation("FormTotalAmount"), resultCount);
    }

    private void DataGridCustomer_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
      try
      {
        // Find the datagridrow of the doubleclick.
        var source = e.MouseDevice.DirectlyOver;
        // Edits only when the element under the mouse lies inside a DataGridRow, so double-clicks
        // on headers or empty grid space do nothing.
        if (source != null && source is FrameworkElement && ((FrameworkElement)source).FindAncestor<System.Windows.Controls.DataGridRow>() != null)
        {
          // Executed with no parameter or target; EditCustomerExecuted still checks the ribbon
          // Edit button and a non-null selection itself.
          this.CommandEditCustomer.Execute(null, null);
        }
      }
      catch (Exception ex) { ex.Log(); }
    }

    public void SelectCustomerInGrid(Customer customer)
    {
      // Assigning the selection runs DataGridCustomer_SelectionChanged, so the customer is loaded
      // and the sidebar rendered as for a click.
      this.DataGridCustomer.SelectedItem = customer;
    }
   
    private void DataGridCustomer_PreviewKeyDown(object sender, KeyEventArgs e)
    {
      try
      {
        // F8 inside the grid prints the selection directly to the printer, without the options
        // dialog.
        if (e.Key == Key.F8)
        {
          this.CommandExportPrintShort.Execute(null, null);
        }
      }
      catch (Exception ex) { ex.Log(); }
    }

    public void CleanUpGarbage()
    {
      // Only the processes sidebar panel has clean-up work; the call is forwarded to it.
      this.ProcessesSidebarDetails.CleanUpGarbage();
    }

    #endregion Control
  }
}
