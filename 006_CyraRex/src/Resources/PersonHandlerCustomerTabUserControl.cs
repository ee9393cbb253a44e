/*
 * Backs a WPF tab for the customer-specific data of a person: seven key account manager
 * assignments by business area, plus invoice, solvency, transport and delivery settings. The host
 * must call Initialize first. It stores the owner window and DataCollection, translates labels,
 * binds the select, new and edit commands, fills the combo boxes and applies field restrictions.
 * AugmentForm copies a Person into the controls and into seven private Person fields, and the
 * dialogs opened by the command handlers replace those fields whenever the user saves. Save writes
 * the fields and control values back onto a Person, FormIsValid reports whether the required
 * customer type is present, and EnableReadOnlyForm toggles editing and reapplies the restrictions.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using Microsoft.Extensions.DependencyInjection;
using CyraRex.Handler;

namespace CyraRex.Resources;

/// <summary>
/// Interaction logic for PersonHandlerCustomerTabUserControl.xaml
/// </summary>
public partial class PersonHandlerCustomerTabUserControl : UserControl
{
    #region VARIABLES

    /// <summary>
    /// Window assigned as Owner to every person dialog opened from this tab, so those dialogs
    /// belong to the hosting window. It stays null until Initialize runs.
    /// </summary>
    Window _owner;
    /// <summary>
    /// Supplies the configuration, translations, settings and current user rights. Initialize
    /// stores it, and the command handlers and SetTextBoxKeyAccountManager dereference it without a
    /// null check, so none of them may run before Initialize.
    /// </summary>
    DataCollection _dataCollection;

    /// <summary>
    /// Each of these seven fields holds the Person assigned as key account manager for one business
    /// area. AugmentForm loads them, the select, new and edit handlers replace them after a saved
    /// dialog, and Save copies them onto the person. A null field means no assignment: its text box
    /// shows the placeholder and its edit command cannot execute.
    /// </summary>
    Person _keyAccountManagerRental;
    Person _keyAccountManagerSelling;
    Person _keyAccountManagerService;
    Person _keyAccountManagerManufacturing;
    Person _keyAccountManagerInstallation;
    Person _keyAccountManagerIndoorService;
    Person _keyAccountManagerFieldService;

    /// <summary>
    /// Person last handed to AugmentForm; Save writes to the person it is given instead.
    /// </summary>
    private Person _person;

    #endregion

    #region CONSTRUCTOR

    /// <summary>
    /// Only builds the XAML tree. Translations, commands, combo items and restrictions are applied
    /// later by Initialize.
    /// </summary>
    public PersonHandlerCustomerTabUserControl()
    {
        InitializeComponent();
    }

    #endregion

    #region INITIALIZE

    /// <summary>
    /// Call this once before AugmentForm, because the placeholder text for empty manager fields is
    /// read through _dataCollection. A second call would add a second set of command bindings,
    /// since CommandBindings.Add does not replace existing entries.
    /// </summary>
    public void Initialize(Window owner, DataCollection dataCollection)
    {
        // Stored first because the command handlers and the placeholder lookup read these fields.
        _owner = owner;
        _dataCollection = dataCollection;

        Translate(dataCollection);

        // Wires all 21 commands, three per business area, to their buttons and permission checks.
        HandleCommandBindings();

        // Fills both combo boxes and may preselect a customer type for a new customer.
        InitializeComboBoxes(dataCollection);

        // Runs after the combo boxes are filled. EnableReadOnlyForm calls it again, so it must
        // tolerate repeated calls.
        EnableRestrictionChecks();
    }

    #region INITIALIZE ComboBoxes

    /// <summary>
    /// Both combo boxes draw their items from StaticTranslatableEnumCollection, so an enum value is
    /// matched against those items when it is selected.
    /// </summary>
    private void InitializeComboBoxes(DataCollection dataCollection)
    {
        //CustomerType
        ComboBoxCustomerType.ItemsSource =
            StaticTranslatableEnumCollection<CustomerType>.GetObjects();

        // When the settings allow delivery notes without assigned devices, a fresh form starts
        // with CustomerType.Three selected. AugmentForm overwrites this choice with the loaded
        // person's CustomerType, so the preselection matters only for a person that is never
        // loaded.
        if (dataCollection.IxriNoSettings.AllowDeliveryNotesWithoutAssigningDevices)
        {
            ComboBoxCustomerType.SelectedItem = CustomerType.Three;
        }

        //TruckApproachType
        ComboBoxTruckApproachType.ItemsSource =
            StaticTranslatableEnumCollection<TruckApproachType>.GetObjects();
    }

    #endregion

    #region RESTRICTION CHECK

    /// <summary>
    /// Registers each field's label and input controls with RestrictionController under
    /// OwnerType.Customer and one field key per field. Every control of a field shares that key, so
    /// a rule on the field reaches the label, the input and any buttons together.
    /// </summary>
    private void EnableRestrictionChecks()
    {
        // For each manager area, the label, the text box and all three buttons are registered. A
        // restriction on the field therefore also covers the select, edit and new buttons, in
        // addition to their CanExecute checks.
        RestrictionController.EnableRestrictionChecks(LabelKeyAccountManagerRental, OwnerType.Customer, "KeyAccountManagerRental");
        RestrictionController.EnableRestrictionChecks(TextBoxKeyAccountManagerRental, OwnerType.Customer, "KeyAccountManagerRental");
        RestrictionController.EnableRestrictionChecks(ButtonSelectKeyAccountManagerRental, OwnerType.Customer, "KeyAccountManagerRental");
        RestrictionController.EnableRestrictionChecks(ButtonEditKeyAccountManagerRental, OwnerType.Customer, "KeyAccountManagerRental");
        RestrictionController.EnableRestrictionChecks(ButtonNewKeyAccountManagerRental, OwnerType.Customer, "KeyAccountManagerRental");

        RestrictionController.EnableRestrictionChecks(LabelKeyAccountManagerSelling, OwnerType.Customer, "KeyAccountManagerSelling");
        RestrictionController.EnableRestrictionChecks(TextBoxKeyAccountManagerSelling, OwnerType.Customer, "KeyAccountManagerSelling");
        RestrictionController.EnableRestrictionChecks(ButtonSelectKeyAccountManagerSelling, OwnerType.Customer, "KeyAccountManagerSelling");
        RestrictionController.EnableRestrictionChecks(ButtonEditKeyAccountManagerSelling, OwnerType.Customer, "KeyAccountManagerSelling");
        RestrictionController.EnableRestrictionChecks(ButtonNewKeyAccountManagerSelling, OwnerType.Customer, "KeyAccountManagerSelling");

        RestrictionController.EnableRestrictionChecks(LabelKeyAccountManagerService, OwnerType.Customer, "KeyAccountManagerService");
        RestrictionController.EnableRestrictionChecks(TextBoxKeyAccountManagerService, OwnerType.Customer, "KeyAccountManagerService");
        RestrictionController.EnableRestrictionChecks(ButtonSelectKeyAccountManagerService, OwnerType.Customer, "KeyAccountManagerService");
        RestrictionController.EnableRestrictionChecks(ButtonEditKeyAccountManagerService, OwnerType.Customer, "KeyAccountManagerService");
        RestrictionController.EnableRestrictionChecks(ButtonNewKeyAccountManagerService, OwnerType.Customer, "KeyAccountManagerService");

        // The new and edit buttons are registered in a different order here than in the areas
        // above. Order does not matter, because each call registers a single control.
        RestrictionController.EnableRestrictionChecks(LabelKeyAccountManagerManufacturing, OwnerType.Customer, "KeyAccountManagerManufacturing");
        RestrictionController.EnableRestrictionChecks(TextBoxKeyAccountManagerManufacturing, OwnerType.Customer, "KeyAccountManagerManufacturing");
        RestrictionController.EnableRestrictionChecks(ButtonSelectKeyAccountManagerManufacturing, OwnerType.Customer, "KeyAccountManagerManufacturing");
        RestrictionController.EnableRestrictionChecks(ButtonNewKeyAccountManagerManufacturing, OwnerType.Customer, "KeyAccountManagerManufacturing");
        RestrictionController.EnableRestrictionChecks(ButtonEditKeyAccountManagerManufacturing, OwnerType.Customer, "KeyAccountManagerManufacturing");

        RestrictionController.EnableRestrictionChecks(LabelKeyAccountManagerInstallation, OwnerType.Customer, "KeyAccountManagerInstallation");
        RestrictionController.EnableRestrictionChecks(TextBoxKeyAccountManagerInstallation, OwnerType.Customer, "KeyAccountManagerInstallation");
        RestrictionController.EnableRestrictionChecks(ButtonSelectKeyAccountManagerInstallation, OwnerType.Customer, "KeyAccountManagerInstallation");
        RestrictionController.EnableRestrictionChecks(ButtonNewKeyAccountManagerInstallation, OwnerType.Customer, "KeyAccountManagerInstallation");
        RestrictionController.EnableRestrictionChecks(ButtonEditKeyAccountManagerInstallation, OwnerType.Customer, "KeyAccountManagerInstallation");

        RestrictionController.EnableRestrictionChecks(LabelKeyAccountManagerIndoorService, OwnerType.Customer, "KeyAccountManagerIndoorService");
        RestrictionController.EnableRestrictionChecks(TextBoxKeyAccountManagerIndoorService, OwnerType.Customer, "KeyAccountManagerIndoorService");
        RestrictionController.EnableRestrictionChecks(ButtonSelectKeyAccountManagerIndoorService, OwnerType.Customer, "KeyAccountManagerIndoorService");
        RestrictionController.EnableRestrictionChecks(ButtonEditKeyAccountManagerIndoorService, OwnerType.Customer, "KeyAccountManagerIndoorService");
        RestrictionController.EnableRestrictionChecks(ButtonNewKeyAccountManagerIndoorService, OwnerType.Customer, "KeyAccountManagerIndoorService");

        RestrictionController.EnableRestrictionChecks(LabelKeyAccountManagerFieldService, OwnerType.Customer, "KeyAccountManagerFieldService");
        RestrictionController.EnableRestrictionChecks(TextBoxKeyAccountManagerFieldService, OwnerType.Customer, "KeyAccountManagerFieldService");
        RestrictionController.EnableRestrictionChecks(ButtonSelectKeyAccountManagerFieldService, OwnerType.Customer, "KeyAccountManagerFieldService");
        RestrictionController.EnableRestrictionChecks(ButtonEditKeyAccountManagerFieldService, OwnerType.Customer, "KeyAccountManagerFieldService");
        RestrictionController.EnableRestrictionChecks(ButtonNewKeyAccountManagerFieldService, OwnerType.Customer, "KeyAccountManagerFieldService");

        // The solvency index has only a label and a text box; it has no surrounding border of its
        // own.
        RestrictionController.EnableRestrictionChecks(LabelSolvencyIndex, OwnerType.Customer, "SolvencyIndex");
        RestrictionController.EnableRestrictionChecks(TextBoxSolvencyIndex, OwnerType.Customer, "SolvencyIndex");

        // The solvency check date registers only its label and date picker. Its border is handled
        // by the visibility test that follows, not by a restriction key.
        RestrictionController.EnableRestrictionChecks(LabelLastSolvencyCheck, OwnerType.Customer, "LastSolvencyCheck");
        RestrictionController.EnableRestrictionChecks(DatePickerSolvencyCheck, OwnerType.Customer, "LastSolvencyCheck");

        // This test must come after both solvency-check registrations, because it reads the
        // visibility they leave behind. The border collapses only when both controls are
        // collapsed: with the label collapsed but the date picker visible, the border stays shown.
        // Nothing here makes the border visible again, so once collapsed it stays collapsed on
        // later calls.
        if (LabelLastSolvencyCheck.Visibility == System.Windows.Visibility.Collapsed
            && DatePickerSolvencyCheck.Visibility == System.Windows.Visibility.Collapsed)
        {
            BorderSolvencyCheck.Visibility = System.Windows.Visibility.Collapsed;
        }

        // Here the border is registered under the same key, so it follows the restriction directly
        // instead of through a visibility test.
        RestrictionController.EnableRestrictionChecks(LabelSelfInsuredForTransportation, OwnerType.Customer, "TransportationSelfInsured");
        RestrictionController.EnableRestrictionChecks(CheckBoxSelfInsuredForTransportation, OwnerType.Customer, "TransportationSelfInsured");
        RestrictionController.EnableRestrictionChecks(BorderSelfInsuredForTransportation, OwnerType.Customer, "TransportationSelfInsured");

        RestrictionController.EnableRestrictionChecks(LabelIntrastatCustomer, OwnerType.Customer, "Intrastat");
        RestrictionController.EnableRestrictionChecks(CheckBoxIntrastatCustomer, OwnerType.Customer, "Intrastat");

        RestrictionController.EnableRestrictionChecks(LabelMaintenanceContract, OwnerType.Customer, "MaintenanceContract");
        RestrictionController.EnableRestrictionChecks(CheckBoxMaintenanceContract, OwnerType.Customer, "MaintenanceContract");

        RestrictionController.EnableRestrictionChecks(LabelInvoiceEmailAddress, OwnerType.Customer, "InvoiceEmail");
        // The invoice address is edited by an embedded email user control, which is registered as
        // one element.
        RestrictionController.EnableRestrictionChecks(TextBoxEmailUserControl, OwnerType.Customer, "InvoiceEmail");

        RestrictionController.EnableRestrictionChecks(LabelOnlyPrintedInvoice, OwnerType.Customer, "OnlyPrintedInvoice");
        RestrictionController.EnableRestrictionChecks(CheckBoxOnlyPrintedInvoice, OwnerType.Customer, "OnlyPrintedInvoice");

        RestrictionController.EnableRestrictionChecks(LabelTruckApproachType, OwnerType.Customer, "TruckApproachType");
        RestrictionController.EnableRestrictionChecks(ComboBoxTruckApproachType, OwnerType.Customer, "TruckApproachType");

        RestrictionController.EnableRestrictionChecks(LabelCustomerType, OwnerType.Customer, "CustomerType");
        RestrictionController.EnableRestrictionChecks(ComboBoxCustomerType, OwnerType.Customer, "CustomerType");

        RestrictionController.EnableRestrictionChecks(LabelForkLifterAvailable, OwnerType.Customer, "ForkLifterAvailable");
        RestrictionController.EnableRestrictionChecks(CheckBoxForkLifterAvailable, OwnerType.Customer, "ForkLifterAvailable");

        RestrictionController.EnableRestrictionChecks(LabelPaysRelease, OwnerType.Customer, "PaysRelease");
        RestrictionController.EnableRestrictionChecks(CheckBoxPaysRelease, OwnerType.Customer, "PaysRelease");

        RestrictionController.EnableRestrictionChecks(LabelMonthlyInvoice, OwnerType.Customer, "MonthlyInvoice");
        RestrictionController.EnableRestrictionChecks(CheckBoxMonthlyInvoice, OwnerType.Customer, "MonthlyInvoice");

        RestrictionController.EnableRestrictionChecks(LabelDirections, OwnerType.Customer, "Directions");
        RestrictionController.EnableRestrictionChecks(TextBoxDirections, OwnerType.Customer, "Directions");

        RestrictionController.EnableRestrictionChecks(LabelDeliveryInformation, OwnerType.Customer, "DeliveryInformation");
        RestrictionController.EnableRestrictionChecks(TextBoxDeliveryInformation, OwnerType.Customer, "DeliveryInformation");
    }

    #endregion

    #region TRANSLATION

    /// <summary>
    /// Looks up every caption through the translator obtained for this data collection. Keys with
    /// the Form prefix label the fields, and the Headline key sets the section title.
    /// </summary>
    private void Translate(DataCollection dataCollection)
    {
        var translator = ControlTranslator.Instance(dataCollection);

        translator.TranslateTextBlock(TextBlockKeyAccountManagerHeadline, "HeadlineKeyAccountManager");

        // The third argument is a tooltip key. It is null for every label except the
        // printed-invoice one.
        translator.TranslateLabel(LabelKeyAccountManagerRental, "FormKeyAccountManagerRental", null);
        translator.TranslateLabel(LabelKeyAccountManagerSelling, "FormKeyAccountManagerSelling", null);
        translator.TranslateLabel(LabelKeyAccountManagerService, "FormKeyAccountManagerService", null);
        translator.TranslateLabel(LabelKeyAccountManagerManufacturing, "FormKeyAccountManagerManufacturing", null);
        translator.TranslateLabel(LabelKeyAccountManagerInstallation, "FormKeyAccountManagerInstallation", null);
        translator.TranslateLabel(LabelKeyAccountManagerIndoorService, "FormKeyAccountManagerIndoorService", null);
        translator.TranslateLabel(LabelKeyAccountManagerFieldService, "FormKeyAccountManagerFieldService", null);

        translator.TranslateLabel(LabelInvoiceEmailAddress, "FormInvoiceEmailAddress", null);
        // The invoice email info image carries its own tooltip, separate from the label.
        translator.TranslateToolTip(ImageInfoInvoiceEmailAddress, "ToolTipInvoiceEmail");

        // The label and the check box both receive the ToolTipIsMetaInformation key, so the same
        // tooltip appears on either control.
        translator.TranslateLabel(LabelOnlyPrintedInvoice, "FormOnlyPrintedInvoice", "ToolTipIsMetaInformation");
        translator.TranslateCheckBoxToolTip(CheckBoxOnlyPrintedInvoice, "ToolTipIsMetaInformation");

        translator.TranslateLabel(LabelSolvencyIndex, "FormSolvencyIndex", null);
        translator.TranslateLabel(LabelLastSolvencyCheck, "FormLastSolvencyCheck", null);

        translator.TranslateLabel(LabelSelfInsuredForTransportation, "FormSelfInsuredForTransportation", null);

        translator.TranslateLabel(LabelIntrastatCustomer, "FormIntrastat", null);

        translator.TranslateLabel(LabelMaintenanceContract, "FormMaintenanceContract", null);

        translator.TranslateLabel(LabelTruckApproachType, "FormTruckApproachType", null);

        translator.TranslateLabel(LabelCustomerType, "FormCustomerType", null);

        translator.TranslateLabel(LabelForkLifterAvailable, "FormForkLifterAvailable", null);

        translator.TranslateLabel(LabelPaysRelease, "FormPaysRelease", null);

        translator.TranslateLabel(LabelMonthlyInvoice, "FormMonthlyInvoice", null);

        translator.TranslateLabel(LabelDirections, "FormDirections", null);

        translator.TranslateLabel(LabelDeliveryInformation, "FormDeliveryInformation", null);
    }

    #endregion

    #region COMMAND BINDINGS

    /// <summary>
    /// These are instance fields, so every tab instance has its own commands. They exist from
    /// construction but do nothing until HandleCommandBindings attaches handlers and buttons. Each
    /// business area gets a select, a new and an edit command.
    /// </summary>
    public RoutedCommand CommandSelectKeyAccountManagerRental = new RoutedCommand();
    public RoutedCommand CommandNewKeyAccountManagerRental = new RoutedCommand();
    public RoutedCommand CommandEditKeyAccountManagerRental = new RoutedCommand();

    public RoutedCommand CommandSelectKeyAccountManagerSelling = new RoutedCommand();
    public RoutedCommand CommandNewKeyAccountManagerSelling = new RoutedCommand();
    public RoutedCommand CommandEditKeyAccountManagerSelling = new RoutedCommand();

    public RoutedCommand CommandSelectKeyAccountManagerService = new RoutedCommand();
    public RoutedCommand CommandNewKeyAccountManagerService = new RoutedCommand();
    public RoutedCommand CommandEditKeyAccountManagerService = new RoutedCommand();

    public RoutedCommand CommandSelectKeyAccountManagerManufacturing = new RoutedCommand();
    public RoutedCommand CommandNewKeyAccountManagerManufacturing = new RoutedCommand();
    public RoutedCommand CommandEditKeyAccountManagerManufacturing = new RoutedCommand();

    public RoutedCommand CommandSelectKeyAccountManagerInstallation = new RoutedCommand();
    public RoutedCommand CommandNewKeyAccountManagerInstallation = new RoutedCommand();
    public RoutedCommand CommandEditKeyAccountManagerInstallation = new RoutedCommand();

    public RoutedCommand CommandSelectKeyAccountManagerIndoorService = new RoutedCommand();
    public RoutedCommand CommandNewKeyAccountManagerIndoorService = new RoutedCommand();
    public RoutedCommand CommandEditKeyAccountManagerIndoorService = new RoutedCommand();

    public RoutedCommand CommandSelectKeyAccountManagerFieldService = new RoutedCommand();
    public RoutedCommand CommandNewKeyAccountManagerFieldService = new RoutedCommand();
    public RoutedCommand CommandEditKeyAccountManagerFieldService = new RoutedCommand();



    public RoutedCommand CommandEditProcess = new RoutedCommand();

    /// <summary>
    /// Every binding is added to this control's own CommandBindings, so a command routed from a
    /// button inside the tab reaches its handler here. Assigning Button.Command makes the button's
    /// enabled state follow the CanExecute handler. All select commands share CanSelectPersonUser
    /// and all new commands share CanCreatePersonUser, while each edit command has its own check
    /// tied to its manager field.
    /// </summary>
    private void HandleCommandBindings()
    {
        #region Key Account Manager Rental

        // Select opens a chooser and requires the READ right.
        CommandBinding cmdSelectKeyAccountManagerRental = new CommandBinding(
            CommandSelectKeyAccountManagerRental, CommandSelectKeyAccountManagerRentalExecuted, CanSelectPersonUser);
        CommandBindings.Add(cmdSelectKeyAccountManagerRental);
        ButtonSelectKeyAccountManagerRental.Command = CommandSelectKeyAccountManagerRental;

        // New opens an empty person dialog and requires the CREATE right.
        CommandBinding cmdNewKeyAccountManagerRental = new CommandBinding(
            CommandNewKeyAccountManagerRental, CommandNewKeyAccountManagerRentalExecuted, CanCreatePersonUser);
        CommandBindings.Add(cmdNewKeyAccountManagerRental);
        ButtonNewKeyAccountManagerRental.Command = CommandNewKeyAccountManagerRental;

        // Edit needs both an assigned rental manager and the EDIT right.
        CommandBinding cmdEditKeyAccountManagerRental = new CommandBinding(
            CommandEditKeyAccountManagerRental, CommandEditKeyAccountManagerRentalExecuted, CanCanEditPersonUserRental);
        CommandBindings.Add(cmdEditKeyAccountManagerRental);
        ButtonEditKeyAccountManagerRental.Command = CommandEditKeyAccountManagerRental;

        #endregion

        #region Key Account Manager Selling

        // Selling follows the same three-command pattern as rental.
        CommandBinding cmdSelectKeyAccountManagerSelling = new CommandBinding(
            CommandSelectKeyAccountManagerSelling, CommandSelectKeyAccountManagerSellingExecuted, CanSelectPersonUser);
        CommandBindings.Add(cmdSelectKeyAccountManagerSelling);
        ButtonSelectKeyAccountManagerSelling.Command = CommandSelectKeyAccountManagerSelling;

        CommandBinding cmdNewKeyAccountManagerSelling = new CommandBinding(
            CommandNewKeyAccountManagerSelling, CommandNewKeyAccountManagerSellingExecuted, CanCreatePersonUser);
        CommandBindings.Add(cmdNewKeyAccountManagerSelling);
        ButtonNewKeyAccountManagerSelling.Command = CommandNewKeyAccountManagerSelling;

        CommandBinding cmdEditKeyAccountManagerSelling = new CommandBinding(
            CommandEditKeyAccountManagerSelling, CommandEditKeyAccountManagerSellingExecuted, CanCanEditPersonUserSelling);
        CommandBindings.Add(cmdEditKeyAccountManagerSelling);
        ButtonEditKeyAccountManagerSelling.Command = CommandEditKeyAccountManagerSelling;

        #endregion

        #region Key Account Manager Service

        // Service follows the same pattern; its edit check reads _keyAccountManagerService.
        CommandBinding cmdSelectKeyAccountManagerService = new CommandBinding(
            CommandSelectKeyAccountManagerService, CommandSelectKeyAccountManagerServiceExecuted, CanSelectPersonUser);
        CommandBindings.Add(cmdSelectKeyAccountManagerService);
        ButtonSelectKeyAccountManagerService.Command = CommandSelectKeyAccountManagerService;

        CommandBinding cmdNewKeyAccountManagerService = new CommandBinding(
            CommandNewKeyAccountManagerService, CommandNewKeyAccountManagerServiceExecuted, CanCreatePersonUser);
        CommandBindings.Add(cmdNewKeyAccountManagerService);
        ButtonNewKeyAccountManagerService.Command = CommandNewKeyAccountManagerService;

        CommandBinding cmdEditKeyAccountManagerService = new CommandBinding(
            CommandEditKeyAccountManagerService, CommandEditKeyAccountManagerServiceExecuted, CanCanEditPersonUserService);
        CommandBindings.Add(cmdEditKeyAccountManagerService);
        ButtonEditKeyAccountManagerService.Command = CommandEditKeyAccountManagerService;

        #endregion

        #region Key Account Manager Manufacturing

        // The manufacturing execute handlers sit outside the manufacturing region further down,
        // but they are wired here like the others.
        CommandBinding cmdSelectKeyAccountManagerManufacturing = new CommandBinding(
            CommandSelectKeyAccountManagerManufacturing, CommandSelectKeyAccountManagerManufacturingExecuted, CanSelectPersonUser);
        CommandBindings.Add(cmdSelectKeyAccountManagerManufacturing);
        ButtonSelectKeyAccountManagerManufacturing.Command = CommandSelectKeyAccountManagerManufacturing;

        CommandBinding cmdNewKeyAccountManagerManufacturing = new CommandBinding(
            CommandNewKeyAccountManagerManufacturing, CommandNewKeyAccountManagerManufacturingExecuted, CanCreatePersonUser);
        CommandBindings.Add(cmdNewKeyAccountManagerManufacturing);
        ButtonNewKeyAccountManagerManufacturing.Command = CommandNewKeyAccountManagerManufacturing;

        CommandBinding cmdEditKeyAccountManagerManufacturing = new CommandBinding(
            CommandEditKeyAccountManagerManufacturing, CommandEditKeyAccountManagerManufacturingExecuted, CanEditPersonUserManufacturing);
        CommandBindings.Add(cmdEditKeyAccountManagerManufacturing);
        ButtonEditKeyAccountManagerManufacturing.Command = CommandEditKeyAccountManagerManufacturing;

        #endregion

        #region Key Account Manager Installation

        // Installation follows the same pattern; its edit check reads
        // _keyAccountManagerInstallation.
        CommandBinding cmdSelectKeyAccountManagerInstallation = new CommandBinding(
            CommandSelectKeyAccountManagerInstallation, CommandSelectKeyAccountManagerInstallationExecuted, CanSelectPersonUser);
        CommandBindings.Add(cmdSelectKeyAccountManagerInstallation);
        ButtonSelectKeyAccountManagerInstallation.Command = CommandSelectKeyAccountManagerInstallation;

        CommandBinding cmdNewKeyAccountManagerInstallation = new CommandBinding(
            CommandNewKeyAccountManagerInstallation, CommandNewKeyAccountManagerInstallationExecuted, CanCreatePersonUser);
        CommandBindings.Add(cmdNewKeyAccountManagerInstallation);
        ButtonNewKeyAccountManagerInstallation.Command = CommandNewKeyAccountManagerInstallation;

        CommandBinding cmdEditKeyAccountManagerInstallation = new CommandBinding(
            CommandEditKeyAccountManagerInstallation, CommandEditKeyAccountManagerInstallationExecuted, CanEditPersonUserInstallation);
        CommandBindings.Add(cmdEditKeyAccountManagerInstallation);
        ButtonEditKeyAccountManagerInstallation.Command = CommandEditKeyAccountManagerInstallation;

        #endregion

        #region Key Account Manager Indoor Service

        // The indoor service select handler stores its result through the public
        // SetKeyAccountManagerIndoorService.
        CommandBinding cmdSelectKeyAccountManagerIndoorService = new CommandBinding(
            CommandSelectKeyAccountManagerIndoorService, CommandSelectKeyAccountManagerIndoorServiceExecuted, CanSelectPersonUser);
        CommandBindings.Add(cmdSelectKeyAccountManagerIndoorService);
        ButtonSelectKeyAccountManagerIndoorService.Command = CommandSelectKeyAccountManagerIndoorService;

        CommandBinding cmdNewKeyAccountManagerIndoorService = new CommandBinding(
            CommandNewKeyAccountManagerIndoorService, CommandNewKeyAccountManagerIndoorServiceExecuted, CanCreatePersonUser);
        CommandBindings.Add(cmdNewKeyAccountManagerIndoorService);
        ButtonNewKeyAccountManagerIndoorService.Command = CommandNewKeyAccountManagerIndoorService;

        CommandBinding cmdEditKeyAccountManagerIndoorService = new CommandBinding(
            CommandEditKeyAccountManagerIndoorService, CommandEditKeyAccountManagerIndoorServiceExecuted, CanEditPersonUserIndoorService);
        CommandBindings.Add(cmdEditKeyAccountManagerIndoorService);
        ButtonEditKeyAccountManagerIndoorService.Command = CommandEditKeyAccountManagerIndoorService;

        #endregion

        #region Key Account Manager Field Service

        // The field service select handler stores its result through the public
        // SetKeyAccountManagerFieldService.
        CommandBinding cmdSelectKeyAccountManagerFieldService = new CommandBinding(
            CommandSelectKeyAccountManagerFieldService, CommandSelectKeyAccountManagerFieldServiceExecuted, CanSelectPersonUser);
        CommandBindings.Add(cmdSelectKeyAccountManagerFieldService);
        ButtonSelectKeyAccountManagerFieldService.Command = CommandSelectKeyAccountManagerFieldService;

        CommandBinding cmdNewKeyAccountManagerFieldService = new CommandBinding(
            CommandNewKeyAccountManagerFieldService, CommandNewKeyAccountManagerFieldServiceExecuted, CanCreatePersonUser);
        CommandBindings.Add(cmdNewKeyAccountManagerFieldService);
        ButtonNewKeyAccountManagerFieldService.Command = CommandNewKeyAccountManagerFieldService;

        CommandBinding cmdEditKeyAccountManagerFieldService = new CommandBinding(
            CommandEditKeyAccountManagerFieldService, CommandEditKeyAccountManagerFieldServiceExecuted, CanEditPersonUserFieldService);
        CommandBindings.Add(cmdEditKeyAccountManagerFieldService);
        ButtonEditKeyAccountManagerFieldService.Command = CommandEditKeyAccountManagerFieldService;

        #endregion
    }

    #endregion

    #region COMMAND METHODS

    /// <summary>
    /// Allows choosing an existing user when the current user's combined rights bitmask grants READ
    /// on the PersonUser container under the loaded configuration. WPF runs this whenever it
    /// requeries commands, so the result tracks the rights at that moment.
    /// </summary>
    private void CanSelectPersonUser(object sender, CanExecuteRoutedEventArgs e)
    {
        e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration,
            _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.PersonUser, "READ");
    }

    /// <summary>
    /// Same rights test as the select check, but for CREATE. It gates every new button regardless
    /// of any current assignment.
    /// </summary>
    private void CanCreatePersonUser(object sender, CanExecuteRoutedEventArgs e)
    {
        e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration,
            _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.PersonUser, "CREATE");
    }

    /// <summary>
    /// The &amp;&amp; short-circuits: when no rental manager is assigned, the result is false
    /// without a rights lookup. For example, after AugmentForm loads a person without a rental
    /// manager, edit stays disabled until a select or new dialog is saved.
    /// </summary>
    private void CanCanEditPersonUserRental(object sender, CanExecuteRoutedEventArgs e)
    {
        e.CanExecute = _keyAccountManagerRental != null
                       && UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                           _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.PersonUser, "EDIT");
    }
    /// <summary>
    /// Same rule for the selling manager.
    /// </summary>
    private void CanCanEditPersonUserSelling(object sender, CanExecuteRoutedEventArgs e)
    {
        e.CanExecute = _keyAccountManagerSelling != null
                       && UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                           _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.PersonUser, "EDIT");
    }
    /// <summary>
    /// Same rule for the service manager.
    /// </summary>
    private void CanCanEditPersonUserService(object sender, CanExecuteRoutedEventArgs e)
    {
        e.CanExecute = _keyAccountManagerService != null
                       && UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                           _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.PersonUser, "EDIT");
    }

    /// <summary>
    /// Same rule for the installation manager.
    /// </summary>
    private void CanEditPersonUserInstallation(object sender, CanExecuteRoutedEventArgs e)
    {
        e.CanExecute = _keyAccountManagerInstallation != null
                       && UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                           _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.PersonUser, "EDIT");
    }
    /// <summary>
    /// Same rule for the indoor service manager.
    /// </summary>
    private void CanEditPersonUserIndoorService(object sender, CanExecuteRoutedEventArgs e)
    {
        e.CanExecute = _keyAccountManagerIndoorService != null
                       && UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                           _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.PersonUser, "EDIT");
    }
    /// <summary>
    /// Same rule for the field service manager.
    /// </summary>
    private void CanEditPersonUserFieldService(object sender, CanExecuteRoutedEventArgs e)
    {
        e.CanExecute = _keyAccountManagerFieldService != null
                       && UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                           _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.PersonUser, "EDIT");
    }

    /// <summary>
    /// Same rule for the manufacturing manager.
    /// </summary>
    private void CanEditPersonUserManufacturing(object sender, CanExecuteRoutedEventArgs e)
    {
        e.CanExecute = _keyAccountManagerManufacturing != null
                       && UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                           _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.PersonUser, "EDIT");
    }

    #endregion

    #endregion

    #region PUBLIC

    /// <summary>
    /// Holds the last value passed to EnableReadOnlyForm and is false until then. Only that method
    /// sets it.
    /// </summary>
    public bool IsReadOnly { get; private set; }

    /// <summary>
    /// Turns each input control's IsEnabled into the inverse of the flag, then reruns the
    /// restriction checks.
    /// </summary>
    public void EnableReadOnlyForm(bool isReadOnly)
    {
        IsReadOnly = isReadOnly;

        // Only the controls listed here follow the read-only flag. The truck approach, customer
        // type, fork lifter, pays release, monthly invoice, directions and delivery information
        // fields follow it as well. The select, new and edit buttons are not
        // switched here either; their state comes from the command CanExecute handlers and the
        // restriction checks.
        TextBoxKeyAccountManagerRental.IsEnabled = !isReadOnly;
        TextBoxKeyAccountManagerSelling.IsEnabled = !isReadOnly;
        TextBoxKeyAccountManagerService.IsEnabled = !isReadOnly;
        TextBoxKeyAccountManagerManufacturing.IsEnabled = !isReadOnly;
        TextBoxKeyAccountManagerInstallation.IsEnabled = !isReadOnly;
        TextBoxKeyAccountManagerIndoorService.IsEnabled = !isReadOnly;
        TextBoxKeyAccountManagerFieldService.IsEnabled = !isReadOnly;

        // The email control receives the flag through its own method instead of IsEnabled, so it
        // decides how to lock itself.
        TextBoxEmailUserControl.EnableReadOnlyForm(isReadOnly);

        CheckBoxOnlyPrintedInvoice.IsEnabled = !isReadOnly;

        TextBoxSolvencyIndex.IsEnabled = !isReadOnly;
        DatePickerSolvencyCheck.IsEnabled = !isReadOnly;

        CheckBoxSelfInsuredForTransportation.IsEnabled = !isReadOnly;

        CheckBoxIntrastatCustomer.IsEnabled = !isReadOnly;

        CheckBoxMaintenanceContract.IsEnabled = !isReadOnly;

        ComboBoxTruckApproachType.IsEnabled = !isReadOnly;
        ComboBoxCustomerType.IsEnabled = !isReadOnly;
        CheckBoxForkLifterAvailable.IsEnabled = !isReadOnly;
        CheckBoxPaysRelease.IsEnabled = !isReadOnly;
        CheckBoxMonthlyInvoice.IsEnabled = !isReadOnly;
        TextBoxDirections.IsEnabled = !isReadOnly;
        TextBoxDeliveryInformation.IsEnabled = !isReadOnly;

        // Runs after the IsEnabled changes, so whatever the restriction checks apply to these
        // controls is applied on top of the read-only state. It also repeats the solvency border
        // test.
        EnableRestrictionChecks();
    }

    #endregion

    #region PERSON USER

    /// <summary>
    /// Displays a manager's FirstnameLastname, or the translated SelectAgent text when no manager
    /// is assigned. Every path that changes a manager field calls this, so field and text box stay
    /// in step.
    /// </summary>
    private void SetTextBoxKeyAccountManager(InvisibleTextBox textBox, Person keyAccountManager)
    {
        if (keyAccountManager != null)
        {
            textBox.Text = keyAccountManager.FirstnameLastname;
        }
        else
        {
            textBox.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("SelectAgent");
        }
    }

    #region KEY ACCOUNT MANAGER RENTAL

    /// <summary>
    /// Opens a modal chooser for user persons. Only a saved choice replaces the rental manager;
    /// cancelling leaves both the field and the text box unchanged.
    /// </summary>
    private void CommandSelectKeyAccountManagerRentalExecuted(object sender, RoutedEventArgs e)
    {
        try
        {
            var personChooseHandler = new PersonChooseHandler(_dataCollection, PersonType.User);
            // Owner ties the dialog to the hosting window stored by Initialize.
            personChooseHandler.Owner = _owner;
            // ShowDialog blocks until the dialog closes, so Saved and CurrentPerson are read only
            // after the user has finished.
            personChooseHandler.ShowDialog();

            if (personChooseHandler.Saved)
            {
                // The chosen person replaces any previous assignment outright.
                _keyAccountManagerRental = personChooseHandler.CurrentPerson;
                SetTextBoxKeyAccountManager(TextBoxKeyAccountManagerRental, _keyAccountManagerRental);
            }
        }
        catch (Exception exception)
        {
            // The exception is logged and swallowed, so a failing dialog leaves the previous
            // assignment in place and the tab keeps working.
            exception.Log();
        }
    }

    /// <summary>
    /// Opens the person dialog with no existing person, so the user can create a new user. If it is
    /// saved, that new person becomes the rental manager.
    /// </summary>
    private void CommandNewKeyAccountManagerRentalExecuted(object sender, RoutedEventArgs e)
    {
        try
        {
            var personHandler = new PersonHandler(_dataCollection, PersonType.User);
            personHandler.Owner = _owner;
            personHandler.ShowDialog();

            if (personHandler.Saved)
            {
                _keyAccountManagerRental = personHandler.CurrentPerson;
                SetTextBoxKeyAccountManager(TextBoxKeyAccountManagerRental, _keyAccountManagerRental);
            }
        }
        catch (Exception exception)
        {
            exception.Log();
        }
    }

    /// <summary>
    /// Opens the dialog on the assigned rental manager. The null guard repeats the CanExecute rule
    /// in case the command is executed without that check.
    /// </summary>
    private void CommandEditKeyAccountManagerRentalExecuted(object sender, RoutedEventArgs e)
    {
        try
        {
            if (_keyAccountManagerRental != null)
            {
                // The existing Person is passed in, and the false argument is forwarded unchanged
                // to PersonHandler.
                var personHandler = new PersonHandler(_dataCollection, PersonType.User, _keyAccountManagerRental, false);
                personHandler.Owner = _owner;
                personHandler.ShowDialog();

                if (personHandler.Saved)
                {
                    // The dialog's CurrentPerson is taken rather than the object passed in, and
                    // the text box is refreshed so a changed name appears at once.
                    _keyAccountManagerRental = personHandler.CurrentPerson;
                    SetTextBoxKeyAccountManager(TextBoxKeyAccountManagerRental, _keyAccountManagerRental);
                }
            }
        }
        catch (Exception exception)
        {
            exception.Log();
        }
    }

    #endregion

    #region KEY ACCOUNT MANAGER SELLING

    /// <summary>
    /// Selling select follows the rental flow: chooser, then assignment only when Saved is true.
    /// </summary>
    private void CommandSelectKeyAccountManagerSellingExecuted(object sender, RoutedEventArgs e)
    {
        try
        {
            var personChooseHandler = new PersonChooseHandler(_dataCollection, PersonType.User);
            personChooseHandler.Owner = _owner;
            personChooseHandler.ShowDialog();

            if (personChooseHandler.Saved)
            {
                _keyAccountManagerSelling = personChooseHandler.CurrentPerson;
                SetTextBoxKeyAccountManager(TextBoxKeyAccountManagerSelling, _keyAccountManagerSelling);
            }
        }
        catch (Exception exception)
        {
            exception.Log();
        }
    }

    /// <summary>
    /// Creates a new user and assigns it as selling manager if saved.
    /// </summary>
    private void CommandNewKeyAccountManagerSellingExecuted(object sender, RoutedEventArgs e)
    {
        try
        {
            var personHandler = new PersonHandler(_dataCollection, PersonType.User);
            personHandler.Owner = _owner;
            personHandler.ShowDialog();

            if (personHandler.Saved)
            {
                _keyAccountManagerSelling = personHandler.CurrentPerson;
                SetTextBoxKeyAccountManager(TextBoxKeyAccountManagerSelling, _keyAccountManagerSelling);
            }
        }
        catch (Exception exception)
        {
            exception.Log();
        }
    }

    /// <summary>
    /// Edits the assigned selling manager; without an assignment nothing happens.
    /// </summary>
    private void CommandEditKeyAccountManagerSellingExecuted(object sender, RoutedEventArgs e)
    {
        try
        {
            if (_keyAccountManagerSelling != null)
            {
                var personHandler = new PersonHandler(_dataCollection, PersonType.User, _keyAccountManagerSelling, false);
                personHandler.Owner = _owner;
                personHandler.ShowDialog();

                if (personHandler.Saved)
                {
                    _keyAccountManagerSelling = personHandler.CurrentPerson;
                    SetTextBoxKeyAccountManager(TextBoxKeyAccountManagerSelling, _keyAccountManagerSelling);
                }
            }
        }
        catch (Exception exception)
        {
            exception.Log();
        }
    }

    #endregion

    #region KEY ACCOUNT MANAGER SERVICE

    /// <summary>
    /// Service select follows the same flow as rental.
    /// </summary>
    private void CommandSelectKeyAccountManagerServiceExecuted(object sender, RoutedEventArgs e)
    {
        try
        {
            var personChooseHandler = new PersonChooseHandler(_dataCollection, PersonType.User);
            personChooseHandler.Owner = _owner;
            personChooseHandler.ShowDialog();

            if (personChooseHandler.Saved)
            {
                _keyAccountManagerService = personChooseHandler.CurrentPerson;
                SetTextBoxKeyAccountManager(TextBoxKeyAccountManagerService, _keyAccountManagerService);
            }
        }
        catch (Exception exception)
        {
            exception.Log();
        }
    }

    /// <summary>
    /// Creates a new user and assigns it as service manager if saved.
    /// </summary>
    private void CommandNewKeyAccountManagerServiceExecuted(object sender, RoutedEventArgs e)
    {
        try
        {
            var personHandler = new PersonHandler(_dataCollection, PersonType.User);
            personHandler.Owner = _owner;
            personHandler.ShowDialog();

            if (personHandler.Saved)
            {
                _keyAccountManagerService = personHandler.CurrentPerson;
                SetTextBoxKeyAccountManager(TextBoxKeyAccountManagerService, _keyAccountManagerService);
            }
        }
        catch (Exception exception)
        {
            exception.Log();
        }
    }

    /// <summary>
    /// Edits the assigned service manager and takes the dialog's CurrentPerson back.
    /// </summary>
    private void CommandEditKeyAccountManagerServiceExecuted(object sender, RoutedEventArgs e)
    {
        try
        {
            if (_keyAccountManagerService != null)
            {
                var personHandler = new PersonHandler(_dataCollection, PersonType.User, _keyAccountManagerService, false);
                personHandler.Owner = _owner;
                personHandler.ShowDialog();

                if (personHandler.Saved)
                {
                    _keyAccountManagerService = personHandler.CurrentPerson;
                    SetTextBoxKeyAccountManager(TextBoxKeyAccountManagerService, _keyAccountManagerService);
                }
            }
        }
        catch (Exception exception)
        {
            exception.Log();
        }
    }

    #endregion

    #region KEY ACCOUNT MANAGER MANUFACTURING

    /// <summary>
    /// Manufacturing select; its new and edit handlers follow after the field service region.
    /// </summary>
    private void CommandSelectKeyAccountManagerManufacturingExecuted(object sender, RoutedEventArgs e)
    {
        try
        {
            var personChooseHandler = new PersonChooseHandler(_dataCollection, PersonType.User);
            personChooseHandler.Owner = _owner;
            personChooseHandler.ShowDialog();

            if (personChooseHandler.Saved)
            {
                _keyAccountManagerManufacturing = personChooseHandler.CurrentPerson;
                SetTextBoxKeyAccountManager(TextBoxKeyAccountManagerManufacturing, _keyAccountManagerManufacturing);
            }
        }
        catch (Exception exception)
        {
            exception.Log();
        }
    }

    #endregion

    #region KEY ACCOUNT MANAGER INDOOR SERVICE

    /// <summary>
    /// Stores the chosen person through the public setter, the same path an outside caller uses.
    /// </summary>
    private void CommandSelectKeyAccountManagerIndoorServiceExecuted(object sender, RoutedEventArgs e)
    {
        try
        {
            var personChooseHandler = new PersonChooseHandler(_dataCollection, PersonType.User);
            personChooseHandler.Owner = _owner;
            personChooseHandler.ShowDialog();

            if (personChooseHandler.Saved)
            {
                SetKeyAccountManagerIndoorService(personChooseHandler.CurrentPerson);
            }
        }
        catch (Exception exception)
        {
            exception.Log();
        }
    }


    /// <summary>
    /// Lets the host assign the indoor service manager directly. The field and its text box are
    /// updated together, and null clears the assignment and shows the placeholder.
    /// </summary>
    public void SetKeyAccountManagerIndoorService(Person keyAccountManagerIndoorService)
    {
        _keyAccountManagerIndoorService = keyAccountManagerIndoorService;
        SetTextBoxKeyAccountManager(TextBoxKeyAccountManagerIndoorService, keyAccountManagerIndoorService);

    }

    /// <summary>
    /// Assigns the field directly instead of calling the setter; the result is the same.
    /// </summary>
    private void CommandNewKeyAccountManagerIndoorServiceExecuted(object sender, RoutedEventArgs e)
    {
        try
        {
            var personHandler = new PersonHandler(_dataCollection, PersonType.User);
            personHandler.Owner = _owner;
            personHandler.ShowDialog();

            if (personHandler.Saved)
            {
                _keyAccountManagerIndoorService = personHandler.CurrentPerson;
                SetTextBoxKeyAccountManager(TextBoxKeyAccountManagerIndoorService, _keyAccountManagerIndoorService);
            }
        }
        catch (Exception exception)
        {
            exception.Log();
        }
    }

    /// <summary>
    /// Edits the assigned indoor service manager and keeps the dialog's CurrentPerson.
    /// </summary>
    private void CommandEditKeyAccountManagerIndoorServiceExecuted(object sender, RoutedEventArgs e)
    {
        try
        {
            if (_keyAccountManagerIndoorService != null)
            {
                var personHandler = new PersonHandler(_dataCollection, PersonType.User, _keyAccountManagerIndoorService, false);
                personHandler.Owner = _owner;
                personHandler.ShowDialog();

                if (personHandler.Saved)
                {
                    _keyAccountManagerIndoorService = personHandler.CurrentPerson;
                    SetTextBoxKeyAccountManager(TextBoxKeyAccountManagerIndoorService, _keyAccountManagerIndoorService);
                }
            }
        }
        catch (Exception exception)
        {
            exception.Log();
        }
    }

    #endregion

    #region KEY ACCOUNT MANAGER FIELD SERVICE

    /// <summary>
    /// Stores the chosen person through SetKeyAccountManagerFieldService.
    /// </summary>
    private void CommandSelectKeyAccountManagerFieldServiceExecuted(object sender, RoutedEventArgs e)
    {
        try
        {
            var personChooseHandler = new PersonChooseHandler(_dataCollection, PersonType.User);
            personChooseHandler.Owner = _owner;
            personChooseHandler.ShowDialog();

            if (personChooseHandler.Saved)
            {
                SetKeyAccountManagerFieldService(personChooseHandler.CurrentPerson);
            }
        }
        catch (Exception exception)
        {
            exception.Log();
        }
    }


    /// <summary>
    /// Public counterpart of the indoor service setter for the field service manager. Null clears
    /// the field and shows the placeholder.
    /// </summary>
    public void SetKeyAccountManagerFieldService(Person keyAccountManagerFieldService)
    {
        _keyAccountManagerFieldService = keyAccountManagerFieldService;
        SetTextBoxKeyAccountManager(TextBoxKeyAccountManagerFieldService, keyAccountManagerFieldService);
    }

    /// <summary>
    /// Creates a new user and assigns it as field service manager if saved.
    /// </summary>
    private void CommandNewKeyAccountManagerFieldServiceExecuted(object sender, RoutedEventArgs e)
    {
        try
        {
            var personHandler = new PersonHandler(_dataCollection, PersonType.User);
            personHandler.Owner = _owner;
            personHandler.ShowDialog();

            if (personHandler.Saved)
            {
                _keyAccountManagerFieldService = personHandler.CurrentPerson;
                SetTextBoxKeyAccountManager(TextBoxKeyAccountManagerFieldService, _keyAccountManagerFieldService);
            }
        }
        catch (Exception exception)
        {
            exception.Log();
        }
    }


    /// <summary>
    /// Edits the assigned field service manager and keeps the dialog's CurrentPerson.
    /// </summary>
    private void CommandEditKeyAccountManagerFieldServiceExecuted(object sender, RoutedEventArgs e)
    {
        try
        {
            if (_keyAccountManagerFieldService != null)
            {
                var personHandler = new PersonHandler(_dataCollection, PersonType.User, _keyAccountManagerFieldService, false);
                personHandler.Owner = _owner;
                personHandler.ShowDialog();

                if (personHandler.Saved)
                {
                    _keyAccountManagerFieldService = personHandler.CurrentPerson;
                    SetTextBoxKeyAccountManager(TextBoxKeyAccountManagerFieldService, _keyAccountManagerFieldService);
                }
            }
        }
        catch (Exception exception)
        {
            exception.Log();
        }
    }

    #endregion

    /// <summary>
    /// Manufacturing new handler, placed outside its region but bound in HandleCommandBindings like
    /// the rest.
    /// </summary>
    private void CommandNewKeyAccountManagerManufacturingExecuted(object sender, RoutedEventArgs e)
    {
        try
        {
            var personHandler = new PersonHandler(_dataCollection, PersonType.User);
            personHandler.Owner = _owner;
            personHandler.ShowDialog();

            if (personHandler.Saved)
            {
                _keyAccountManagerManufacturing = personHandler.CurrentPerson;
                SetTextBoxKeyAccountManager(TextBoxKeyAccountManagerManufacturing, _keyAccountManagerManufacturing);
            }
        }
        catch (Exception exception)
        {
            exception.Log();
        }
    }

    /// <summary>
    /// Edits the assigned manufacturing manager. The edit button stays disabled while the field is
    /// null.
    /// </summary>
    private void CommandEditKeyAccountManagerManufacturingExecuted(object sender, RoutedEventArgs e)
    {
        try
        {
            if (_keyAccountManagerManufacturing != null)
            {
                var personHandler = new PersonHandler(_dataCollection, PersonType.User, _keyAccountManagerManufacturing, false);
                personHandler.Owner = _owner;
                personHandler.ShowDialog();

                if (personHandler.Saved)
                {
                    _keyAccountManagerManufacturing = personHandler.CurrentPerson;
                    SetTextBoxKeyAccountManager(TextBoxKeyAccountManagerManufacturing,
                        _keyAccountManagerManufacturing);
                }
            }
        }
        catch (Exception exception)
        {
            exception.Log();
        }
    }

    #region KEY ACCOUNT MANAGER INSTALLATION

    /// <summary>
    /// Installation select follows the same chooser flow.
    /// </summary>
    private void CommandSelectKeyAccountManagerInstallationExecuted(object sender, RoutedEventArgs e)
    {
        try
        {
            var personChooseHandler = new PersonChooseHandler(_dataCollection, PersonType.User);
            personChooseHandler.Owner = _owner;
            personChooseHandler.ShowDialog();

            if (personChooseHandler.Saved)
            {
                _keyAccountManagerInstallation = personChooseHandler.CurrentPerson;
                SetTextBoxKeyAccountManager(TextBoxKeyAccountManagerInstallation, _keyAccountManagerInstallation);
            }
        }
        catch (Exception exception)
        {
            exception.Log();
        }
    }

    /// <summary>
    /// Creates a new user and assigns it as installation manager if saved.
    /// </summary>
    private void CommandNewKeyAccountManagerInstallationExecuted(object sender, RoutedEventArgs e)
    {
        try
        {
            var personHandler = new PersonHandler(_dataCollection, PersonType.User);
            personHandler.Owner = _owner;
            personHandler.ShowDialog();

            if (personHandler.Saved)
            {
                _keyAccountManagerInstallation = personHandler.CurrentPerson;
                SetTextBoxKeyAccountManager(TextBoxKeyAccountManagerInstallation, _keyAccountManagerInstallation);
            }
        }
        catch (Exception exception)
        {
            exception.Log();
        }
    }

    /// <summary>
    /// Edits the assigned installation manager and keeps the dialog's CurrentPerson.
    /// </summary>
    private void CommandEditKeyAccountManagerInstallationExecuted(object sender, RoutedEventArgs e)
    {
        try
        {
            if (_keyAccountManagerInstallation != null)
            {
                var personHandler = new PersonHandler(_dataCollection, PersonType.User, _keyAccountManagerInstallation, false);
                personHandler.Owner = _owner;
                personHandler.ShowDialog();

                if (personHandler.Saved)
                {
                    _keyAccountManagerInstallation = personHandler.CurrentPerson;
                    SetTextBoxKeyAccountManager(TextBoxKeyAccountManagerInstallation, _keyAccountManagerInstallation);
                }
            }
        }
        catch (Exception exception)
        {
            exception.Log();
        }
    }

    #endregion

    #region HANDLER

    /// <summary>
    /// Loads a person into the tab; person must not be null, since its members are read without a
    /// check. Call it after Initialize, because an empty manager reference reads the placeholder
    /// through _dataCollection. Every field and control is overwritten, including any customer type
    /// preselected during initialization.
    /// </summary>
    public void AugmentForm(Person person)
    {
        // set key account managers
        _keyAccountManagerRental = person.KeyAccountManagerRental;
        // Each manager is stored in its field before the text box is set, so the edit commands see
        // the assignment on their next requery.
        SetTextBoxKeyAccountManager(TextBoxKeyAccountManagerRental, _keyAccountManagerRental);

        _keyAccountManagerSelling = person.KeyAccountManagerSelling;
        SetTextBoxKeyAccountManager(TextBoxKeyAccountManagerSelling, _keyAccountManagerSelling);

        _keyAccountManagerService = person.KeyAccountManagerService;
        SetTextBoxKeyAccountManager(TextBoxKeyAccountManagerService, _keyAccountManagerService);

        _keyAccountManagerManufacturing = person.KeyAccountManagerManufacturing;
        SetTextBoxKeyAccountManager(TextBoxKeyAccountManagerManufacturing, _keyAccountManagerManufacturing);

        _keyAccountManagerInstallation = person.KeyAccountManagerInstallation;
        SetTextBoxKeyAccountManager(TextBoxKeyAccountManagerInstallation, _keyAccountManagerInstallation);

        _keyAccountManagerIndoorService = person.KeyAccountManagerIndoorService;
        SetTextBoxKeyAccountManager(TextBoxKeyAccountManagerIndoorService, _keyAccountManagerIndoorService);

        _keyAccountManagerFieldService = person.KeyAccountManagerFieldService;
        SetTextBoxKeyAccountManager(TextBoxKeyAccountManagerFieldService, _keyAccountManagerFieldService);

        // The email control takes the address through its Email property.
        TextBoxEmailUserControl.Email = person.InvoiceEmail;

        CheckBoxOnlyPrintedInvoice.IsChecked = person.OnlyPrintedInvoice;

        TextBoxSolvencyIndex.Text = person.SolvencyIndex;
        // The nullable date is assigned as is, so a person with no check date leaves the picker
        // empty.
        DatePickerSolvencyCheck.SelectedDate = person.LastSolvencyCheck;

        CheckBoxSelfInsuredForTransportation.IsChecked = person.TransportationSelfInsured;

        CheckBoxIntrastatCustomer.IsChecked = person.Intrastat;

        CheckBoxMaintenanceContract.IsChecked = person.MaintenanceContract;

        // Both enum values are assigned as SelectedItem, which replaces the item selected during
        // initialization.
        ComboBoxTruckApproachType.SelectedItem = person.TruckApproachType;

        ComboBoxCustomerType.SelectedItem = person.CustomerType;

        CheckBoxForkLifterAvailable.IsChecked = person.ForkLifterAvailable;

        CheckBoxPaysRelease.IsChecked = person.PaysRelease;

        CheckBoxMonthlyInvoice.IsChecked = person.MonthlyInvoice;

        TextBoxDirections.Text = person.Directions;
        TextBoxDeliveryInformation.Text = person.DeliveryInformation;

        // Kept after all controls are filled.
        _person = person;
    }

    /// <summary>
    /// Validates only the customer type, using the combo box's displayed Text. isValid starts true,
    /// and ValidateRequiredField can set it to false and append a message to the builder.
    /// </summary>
    public bool FormIsValid(ref string errorMessage)
    {
        var isValid = true;
        var messageBuilder = new System.Text.StringBuilder();

        RequiredFieldValidationController.ValidateRequiredField(ComboBoxCustomerType.Text, OwnerType.Customer, "CustomerType", ref messageBuilder, ref isValid);

        // errorMessage is always overwritten; it becomes an empty string when no message was
        // appended.
        errorMessage = messageBuilder.ToString();

        return isValid;
    }

    /// <summary>
    /// Writes the tab's state onto the given person, which need not be the one passed to
    /// AugmentForm. It does not call FormIsValid itself.
    /// </summary>
    public void Save(Person person)
    {
        // set key account managers
        person.KeyAccountManagerRental = _keyAccountManagerRental;
        // The manager fields go in as they are, so a cleared or never-set field writes null.
        person.KeyAccountManagerSelling = _keyAccountManagerSelling;
        person.KeyAccountManagerService = _keyAccountManagerService;
        person.KeyAccountManagerManufacturing = _keyAccountManagerManufacturing;
        person.KeyAccountManagerInstallation = _keyAccountManagerInstallation;
        person.KeyAccountManagerIndoorService = _keyAccountManagerIndoorService;
        person.KeyAccountManagerFieldService = _keyAccountManagerFieldService;

        person.InvoiceEmail = TextBoxEmailUserControl.Email;

        // Reading .Value throws InvalidOperationException when IsChecked is null, as in an
        // indeterminate three-state box. The fork lifter, pays release and monthly invoice fields
        // below use Convert.ToBoolean instead.
        person.OnlyPrintedInvoice = CheckBoxOnlyPrintedInvoice.IsChecked.Value;

        person.SolvencyIndex = TextBoxSolvencyIndex.Text;
        // The nullable date from the picker is kept, so an empty picker writes no date.
        person.LastSolvencyCheck = DatePickerSolvencyCheck.SelectedDate;

        person.Intrastat = CheckBoxIntrastatCustomer.IsChecked.Value;

        person.MaintenanceContract = CheckBoxMaintenanceContract.IsChecked.Value;

        person.TransportationSelfInsured = CheckBoxSelfInsuredForTransportation.IsChecked.Value;

        // This unboxing cast needs SelectedItem to hold a boxed TruckApproachType. A null
        // selection throws NullReferenceException, and any other type throws InvalidCastException.
        person.TruckApproachType = (TruckApproachType)ComboBoxTruckApproachType.SelectedItem;

        // The same cast rule applies here. FormIsValid checks only that the combo box has text,
        // not what its SelectedItem holds.
        person.CustomerType = (CustomerType)ComboBoxCustomerType.SelectedItem;

        // Convert.ToBoolean on a bool? boxes it to object, so null becomes false and the call does
        // not throw: an indeterminate check box is saved as false.
        person.ForkLifterAvailable = Convert.ToBoolean(CheckBoxForkLifterAvailable.IsChecked);

        person.PaysRelease = Convert.ToBoolean(CheckBoxPaysRelease.IsChecked);

        person.MonthlyInvoice = Convert.ToBoolean(CheckBoxMonthlyInvoice.IsChecked);

        // The text box contents are copied verbatim, and an empty box writes an empty string.
        person.Directions = TextBoxDirections.Text;
        person.DeliveryInformation = TextBoxDeliveryInformation.Text;
    }
    #endregion

    #endregion
}
