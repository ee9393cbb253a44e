/*
 * Runs the general tab of a WPF process editor. The user picks a client, enters an identifier and
 * an event name, picks a currency with an exchange factor, and chooses the customer or supplier
 * through the embedded ProcessHandlerCustomerChooseUserControl. The tab also keeps alternate
 * shipping and return addresses, two day counts and a workflow bypass flag. Initialize must run
 * first: it stores the DataCollection that nearly every other member reads, wires the commands and
 * subscribes to the chooser's person events. AugmentForm then copies a Process into the controls,
 * and SaveProcess validates through TabProcessIsValid and writes the controls back. The selected
 * person, the alternate addresses with their removed counterparts and the current exchange factor
 * live in fields between these calls, and changes leave through CustomerChanged, CurrencyChanged,
 * ClientChanged and EventNameChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace CyraRex.Resources
{
	/// <summary>
	/// Interaction logic for PrePlanningProcessHandlerGeneralTabUserControl.xaml
	/// </summary>
	public partial class PrePlanningProcessHandlerGeneralTabUserControl : System.Windows.Controls.UserControl, IValidatable
  {

    #region private fields
    /// <summary>
    /// Stored by Initialize. Translation, validation, the address dialogs and currency handling all
    /// dereference it, so no other public method works before Initialize has run.
    /// </summary>
    private DataCollection _dataCollection;
    /// <summary>
    /// Set by Initialize. SaveProcess uses it to decide how the identifier is validated, and
    /// whether identifier and client go straight into _process or the identifier takes the
    /// rights-checked change path.
    /// </summary>
    private bool _isNew;
    private ControlTranslator _controlTranslator;
    /// <summary>
    /// Set by AugmentForm. It is the process excluded from the duplicate identifier check, the key
    /// handed to the currency calculator, and the target of identifier and client when a new
    /// process is saved.
    /// </summary>
    private Process _process;
    /// <summary>
    /// Owner of every dialog this control opens; OnCurrencyChanged also reads its IsVisible to
    /// ignore currency changes while the window is not shown.
    /// </summary>
    private Window _owner;
    private List<Position> _positions;
    /// <summary>
    /// Person last passed to AugmentCustomerForm, possibly null. SaveProcess copies its metadata,
    /// contacts and addresses onto the saved process's person, and the flag redraws ask whether it
    /// has default addresses.
    /// </summary>
    private Person _person;
    /// <summary>
    /// Alternate shipping address currently chosen for the process, null when none. It is set by
    /// the address dialog or AugmentForm and cleared by the delete command.
    /// </summary>
    private Person _alternateShippingAddress;
    /// <summary>
    /// Keeps the address taken away by the last delete, so SaveProcess can hand both the current
    /// and the removed address to the process.
    /// </summary>
    private Person _removedAlternateShippingAddress;
    /// <summary>
    /// Return-address counterpart of _alternateShippingAddress, handled by the return-address
    /// commands.
    /// </summary>
    private Person _alternateReturnShippingAddress;
    /// <summary>
    /// Return-address counterpart of _removedAlternateShippingAddress, filled by the return-address
    /// delete command.
    /// </summary>
    private Person _removedAlternateReturnShippingAddress;
    private Dictionary<string, RoutedCommand> _commandCollection;
    private Dictionary<string, Binding> _bindingCollection;
    /// <summary>
    /// Process type given to Initialize. It selects the person type used by Positions and
    /// GetPersonType and is passed to the default-address checks behind the chooser's flags.
    /// </summary>
    private ProcessType _processType;
    /// <summary>
    /// Public flag set from outside; GetCurrencyExchangeFactor opens the currency calculator only
    /// while it is true.
    /// </summary>
    public bool WindowShown;
    private bool _lockSelectionChangedHandler;
    #endregion private fields

    #region public properties
    /// <summary>
    /// Das Design Prozess.
    /// </summary>
    public Process Process
    {
      // Same field that AugmentForm fills; for new processes SaveProcess writes identifier and
      // client into it.
      get { return _process; }
      set { _process = value; }
    }

    /// <summary>
    /// Der aktuelle Prozesstyp
    /// </summary>
    public ProcessType CurrentProcessType { get; set; }

    #endregion public properties

    #region public events
    /// <summary>
    /// Raised by AugmentCustomerForm after the form has been refilled, also when the person is
    /// null.
    /// </summary>
    public event PersonChangedEventHandler CustomerChanged;
    /// <summary>
    /// Raised with this control as sender whenever the text of the name text box changes.
    /// </summary>
    public event System.Windows.Controls.TextChangedEventHandler EventNameChanged;
    /// <summary>
    /// Raised with the selected currency and exchange factor after a currency selection or a
    /// calculator run. Initialize subscribes OnCurrencyChanged to it, so the control itself offers
    /// position conversion besides informing outside listeners.
    /// </summary>
    public event CurrencyChangedEventHandler CurrencyChanged;
    /// <summary>
    /// Raised with the newly selected client, or with null when the selection is cleared.
    /// </summary>
    public event GenericSelectionChanged<Client> ClientChanged;
    #endregion public events

    /// <summary>
    /// Alle vorhandenen Positionen.
    /// </summary>
    public List<Position> Positions
    {
      get { return _positions; }
      set 
      { 
        _positions = value;
        // The chooser's supplier flag is recomputed on every set. It is true only when the process
        // type maps to a supplier and the list has at least one entry, so setting null or an empty
        // list clears it.
        var personType = ProcessController.GetPersonType(_processType);
        ProcessHandlerCustomerChooseUserControl.PositionsForSupplierExists =
          personType == PersonType.Supplier && Positions != null && Positions.Count > 0;  
      }
    }

    /// <summary>
    /// Der aktuelle Kunde.
    /// </summary>
    public Person CurrentCustomer
    {
      // Returns the person stored by the last AugmentCustomerForm call, which need not be the
      // contact currently rendered in the chooser.
      get { return _person; }
    }

    /// <summary>
    /// Der aktuelle Mandant
    /// </summary>
    public Client CurrentClient { get; private set; }

    #region command declarations
    /// <summary>
    /// Kommando für alternative Liefertaddresse.
    /// </summary>
    public RoutedCommand CommandSetAlternateShippingAddress = new RoutedCommand();

    /// <summary>
    /// Kommando zum Löschen der alternative Liefertaddresse.
    /// </summary>
    public RoutedCommand CommandRemoveAlternateShippingAddress = new RoutedCommand();
    
    /// <summary>
    /// Das Command um die alternative Rücknahmeadresse zu setzen.
    /// </summary>
    public RoutedCommand CommandSetAlternateReturnShippingAddress = new RoutedCommand();

    /// <summary>
    /// Das Command um die alternative Rücknahmeadresse zu entfernen.
    /// </summary>
    public RoutedCommand CommandRemoveAlternateReturnShippingAddress = new RoutedCommand();

    /// <summary>
    /// Das Command um eine neue Mehrwertsteuerrate zu erstellen.
    /// </summary>
    public RoutedCommand CommandNewTax = new RoutedCommand();
    
    /// <summary>
    /// Das Command um ein neues Projekt zu erstellen.
    /// </summary>
    public RoutedCommand CommandNewProject = new RoutedCommand();
    
    /// <summary>
    /// Das Command um ein neuen Vertreter zu erstellen.
    /// </summary>
    public RoutedCommand CommandNewAgent = new RoutedCommand();
    
    /// <summary>
    /// Das Command um eine neue Lieferart zu erstellen.
    /// </summary>
    public RoutedCommand CommandNewShipping = new RoutedCommand();
    
    /// <summary>
    /// Das Command um eine neue Rücknahmelieferart zu erstellen.
    /// </summary>
    public RoutedCommand CommandNewShippingReturn = new RoutedCommand();
    
    /// <summary>
    /// Das Command um eine neue Zahlungsart zu erstellen.
    /// </summary>
    public RoutedCommand CommandNewPayment = new RoutedCommand();
    
    /// <summary>
    /// Das Command um neue Zahlungsbedingungen zu erstellen.
    /// </summary>
    public RoutedCommand CommandNewTerms = new RoutedCommand();
    
    /// <summary>
    /// Das Command um eine neue Währung zu erstellen.
    /// </summary>
    public RoutedCommand CommandNewCurrency = new RoutedCommand();

    /// <summary>
    /// Das Command um eine neue Position zu erstellen.
    /// </summary>
    public RoutedCommand CommandNewAssignment = new RoutedCommand();

    /// <summary>
    /// Das Command um eine neue Lieferbestätigungserinnerung zu erstellen
    /// </summary>
    public RoutedCommand CommandCreateConfirmationOfDeliveryReminder = new RoutedCommand();
    #endregion

    #region constructors
    /// <summary>
    /// Konstruktor
    /// </summary>
    public PrePlanningProcessHandlerGeneralTabUserControl()
    {
      InitializeComponent();
    }
    #endregion constructors
    private PersonUser GetCurrentUser()
    {
      // Resolves the full PersonUser record of the logged-in user by looking up the current user's
      // hashcode in the data collection.
      return _dataCollection.GetPersonUser(_dataCollection.CurrentUser.Hashcode);
    }

    #region public methods

    /// <summary>
    /// Die Initialisierung der benötigten Eigenschaften.
    /// </summary>
    /// <param name="owner">Der Eigentümer.</param>
    /// <param name="dataCollection">Die Datensammlung.</param>
    /// <param name="person">Der Kunde.</param>
    /// <param name="processType">Der Prozesstyp.</param>
    /// <param name="isNew">true, wenn ein neuer Eintrag erstellt werden soll.</param>
    public void Initialize(Window owner, DataCollection dataCollection, Person person, ProcessType processType, bool isNew)
    {
      // Grundeinststellung
      _owner = owner;
      _processType = processType;
      // Has to be stored before command wiring and ResetFormCustomer below, because both read
      // _dataCollection.
      _dataCollection = dataCollection;
      FileInformationUserControl.Initialize(_dataCollection);
      // The translator is fetched for this data collection and used by TranslateControls right
      // after.
      _controlTranslator = ControlTranslator.Instance(_dataCollection);
      // Controls übersetzen
      TranslateControls();
      // UserControl für den Kunden initialisieren
      HandleCommandBindings();

      // Initial muss die Maske abgeblendet sein.
      EnableFormCustomer(false);
      // Maske leeren
      ResetFormCustomer();
      // Bekomme die Information, ob ein neues Design angelegt wird
      _isNew = isNew;

      // Initialisisierung des UserControls ProcessHandlerCustomerChooseUserControl mit
      // den benötigten Eigenschaften.
      ProcessHandlerCustomerChooseUserControl.Initialize(_owner, _dataCollection,
                                                         ProcessController.GetPersonType(processType), processType);

      // Registrieren der benötigten Events aus ProcessHandlerCustomerChooseUserControl
      ProcessHandlerCustomerChooseUserControl.OnPersonEdited += this.OnCustomerEdited;
      // Together with the edit event above, the chooser's choose, create and contact events are
      // routed to handlers that refill this form; CleanUpGarbage removes the same four
      // subscriptions.
      ProcessHandlerCustomerChooseUserControl.OnPersonChoosed += this.OnCustomerChoosen;
      ProcessHandlerCustomerChooseUserControl.OnPersonCreated += this.NewPersonAction;
      ProcessHandlerCustomerChooseUserControl.OnContactChoosed += this.ChangeContactAction;
      
      // The control listens to its own CurrencyChanged event, so every currency switch, whether
      // from the combo box or from the calculator command, reaches OnCurrencyChanged.
      CurrencyChanged += this.OnCurrencyChanged;

      // Flaggen müssen immer beim initialisieren nicht sichtbar sein.
      ProcessHandlerCustomerChooseUserControl.GridAlternateAddress.Visibility = Visibility.Hidden;
      ProcessHandlerCustomerChooseUserControl.GridAlternateReturnAddress.Visibility = Visibility.Hidden;

      // initaler Wert
      ProcessHandlerCustomerChooseUserControl.ButtonChangeContact.Visibility = Visibility.Hidden;

      // Handler der aufrufenden GUI über kritische Zustände informieren, 
      // wenn Maske geschlossen wird.
      var callingHandlerManager = CyraRex.Handler.CallingHandlerManager.Instance;

      // Initialisieren der Währungs-ComboBox, die anderen ComboBoxen sind aus der Ressource.
      ComboBoxCurrency.ItemsSource = null;
      // ResetFormCustomer ran earlier against an empty list and left no currency selected. Setting
      // the source to null first makes WPF rebuild the items even if the new source is the same
      // object as before.
      ComboBoxCurrency.ItemsSource = Currency.GetCurrencies();

      // Clients laden
      ComboBoxClient.ItemsSource = null;
      // Only clients linked to the current user are offered, sorted by company name.
      ComboBoxClient.ItemsSource =
        ClientController.GetClientsByPersonUser(dataCollection.CurrentUser).OrderBy(c => c.Company).ToList();
      // The configured default client is picked only if it is among the offered clients; otherwise
      // the first client is selected. An empty list leaves no selection, which TabProcessIsValid
      // reports as an invalid client.
      var defaultClient = _dataCollection.Clients[dataCollection.Configuration.DefaultClientHashcode];
      if (defaultClient != null && ComboBoxClient.Items.Contains(defaultClient))
      {
        ComboBoxClient.SelectedItem = defaultClient;
      }
      else if (ComboBoxClient.Items.Count > 0)
      {
        // Wenn kein Default-Client für den Bedienator eingestellt ist, ersten Client auswählen
        ComboBoxClient.SelectedIndex = 0;
      }

      // The default currency is preselected only when it is part of the currency list.
      if (_dataCollection.IxriNoSettings.DefaultCurrency != null &&
          ComboBoxCurrency.Items.Contains(_dataCollection.IxriNoSettings.DefaultCurrency))
      {
        ComboBoxCurrency.SelectedItem = _dataCollection.IxriNoSettings.DefaultCurrency;
      }


      // A person passed in is placed in the chooser, the customer form is enabled and then filled
      // with full set, so the person's own currency can replace the default currency.
      if (person != null)
      {
        ProcessHandlerCustomerChooseUserControl.SelectedCustomer = person;
        EnableFormCustomer(true);
        AugmentCustomerForm(ProcessHandlerCustomerChooseUserControl.SelectedCustomer);
      }
      // Restriction checks are registered last, after every value and enabled state above has been
      // set.
      EnableRestrictionChecks();
    }

    private void EnableRestrictionChecks()
    {
      // Registers each label and input of the tab with the restriction controller under the
      // process field name it edits, so a label and its control share one key, such as Currency.
      // Initialize, EnableReadOnlyForm and AugmentForm call this as their last step, after they
      // have changed control states.
      RestrictionController.EnableRestrictionChecks(LabelClient, OwnerType.Process, "Client");
      RestrictionController.EnableRestrictionChecks(ComboBoxClient, OwnerType.Process, "Client");
      RestrictionController.EnableRestrictionChecks(LabelIdentifier, OwnerType.Process, "Identifier");
      RestrictionController.EnableRestrictionChecks(TextBoxIdentifier, OwnerType.Process, "Identifier");
      RestrictionController.EnableRestrictionChecks(LabelName, OwnerType.Process, "EventName");
      RestrictionController.EnableRestrictionChecks(TextBoxName, OwnerType.Process, "EventName");
      RestrictionController.EnableRestrictionChecks(LabelCurrency, OwnerType.Process, "Currency");
      RestrictionController.EnableRestrictionChecks(ComboBoxCurrency, OwnerType.Process, "Currency");
      RestrictionController.EnableRestrictionChecks(ImageCurrencyCalcImage, OwnerType.Process, "Currency");
      RestrictionController.EnableRestrictionChecks(LabelAdditionalCollectingOffersDays, OwnerType.Process,   "AdditionalCollectingOffersDays");
      RestrictionController.EnableRestrictionChecks(NumericAdditionalCollectingOffersDays, OwnerType.Process, "AdditionalCollectingOffersDays");
      RestrictionController.EnableRestrictionChecks(LabelExpectedSupplierResponseDays,     OwnerType.Process, "ExpectedSupplierResponseDays");
      RestrictionController.EnableRestrictionChecks(NumericExpectedSupplierResponseDays,   OwnerType.Process, "ExpectedSupplierResponseDays");
    }

    private void ChangeContactAction(object sender, Person contact)
    {
      try
      {
        // Shows a chosen contact in the chooser's form without changing _person, so SaveProcess
        // still copies from the person set by AugmentCustomerForm.
        ProcessHandlerCustomerChooseUserControl.RenderFormCustomer(contact);
      }
      catch (Exception ex)
      {
        // The chooser event handlers log exceptions instead of rethrowing, so a failure does not
        // propagate back into the chooser.
        ex.Log();
      }
    }

    private void NewPersonAction(object sender, Person newPerson)
    {
      try
      {
        // A person created in the chooser fills the form with full set, so a currency stored on
        // that person becomes the selected currency.
        AugmentCustomerForm(newPerson);
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    /// <summary>
    /// Übersetzen der vorhandenen Texte.
    /// </summary>
    private void TranslateControls()
    {
      // Each label or tooltip receives the text stored under the given translation key in the data
      // collection's translations.
      _controlTranslator.TranslateLabel(LabelClient, "FormClient");
      _controlTranslator.TranslateLabel(LabelIdentifier, "FormProcessIdentifier");
      _controlTranslator.TranslateLabel(LabelName,       "FormCommission");      
      _controlTranslator.TranslateLabel(LabelCurrency,   "FormCurrency");            
      _controlTranslator.TranslateToolTipOfButton(ImageCurrencyCalcImage, "ToolTipButtonCurrencyExchangeFactor");     
      _controlTranslator.TranslateLabel(LabelAdditionalCollectingOffersDays, "FormAdditionalCollectingOffersDays");
      _controlTranslator.TranslateLabel(LabelExpectedSupplierResponseDays,   "FormExpectedSupplierResponseDays");
      _controlTranslator.TranslateLabel(LabelEnableOrderWorkflowBypass,      "FormEnableOrderWorkflowBypass");
    }

    /// <summary>
    /// Alle Bindungen aufbauen.
    /// </summary>
    public void HandleCommandBindings()
    {
      // aufbauen der Datenstruktur
      _commandCollection = new Dictionary<string, RoutedCommand>();
      _bindingCollection = new Dictionary<string, Binding>();

      // Each routed command gets a binding on this control with its Executed and CanExecute
      // handlers, and is then assigned to the matching button inside the chooser. The button's
      // command routes up to this control, where the binding is found.
      var cbAlternateShippingAddressSmall = new CommandBinding(CommandSetAlternateShippingAddress, ButtonAlternateShippingAddressSmall_Executed, CanSetAlternateAddress);
      CommandBindings.Add(cbAlternateShippingAddressSmall);
      ProcessHandlerCustomerChooseUserControl.ButtonAlternateShippingAddressSmall.Command = CommandSetAlternateShippingAddress;

      var cbRemoveAlternateShippingAddress = new CommandBinding(CommandRemoveAlternateShippingAddress, ButtonDeleteAlternateShippingAddres_Executed, CanRemoveAlternateAddress);
      CommandBindings.Add(cbRemoveAlternateShippingAddress);
      ProcessHandlerCustomerChooseUserControl.ButtonDeleteAlternateShippingAddress.Command = CommandRemoveAlternateShippingAddress;

      // The return-address pair follows the same pattern, with its own can-execute rules.
      var cbAlternateReturnShippingAddressSmall = new CommandBinding(CommandSetAlternateReturnShippingAddress, ButtonAlternateReturnShippingAddressSmall_Executed, CanSetAlternateReturnAddress);
      CommandBindings.Add(cbAlternateReturnShippingAddressSmall);
      ProcessHandlerCustomerChooseUserControl.ButtonAlternateReturnShippingAddressSmall.Command = CommandSetAlternateReturnShippingAddress;

      var cbRemoveAlternateReturnShippingAddress = new CommandBinding(CommandRemoveAlternateReturnShippingAddress, ButtonDeleteAlternateReturnShippingAddres_Executed, CanRemoveAlternateReturnAddress);
      CommandBindings.Add(cbRemoveAlternateReturnShippingAddress);
      ProcessHandlerCustomerChooseUserControl.ButtonDeleteAlternateReturnShippingAddress.Command = CommandRemoveAlternateReturnShippingAddress;

      // This binding has no CanExecute handler, so WPF treats the command as always executable.
      // The image button is disabled only through IsEnabled, as EnableReadOnlyForm sets it.
      var cbNewCurrency = new CommandBinding(CommandNewCurrency, ImageCurrencyCalcImage_MouseLeftButtonUp);
      CommandBindings.Add(cbNewCurrency);
      ImageCurrencyCalcImage.Command = CommandNewCurrency;

    }

    /// <summary>
    /// Command(GUI) um alternative Liefertadresse ändern zu dürfen.
    /// </summary>
    /// <param name="sender">Das auslösende Object.</param>
    /// <param name="e">Das ausgeführte Kommando.</param>
    private void CanSetAlternateAddress(object sender, CanExecuteRoutedEventArgs e)
    {
      // Setting an alternate address needs an editable form and a selected person; WPF re-queries
      // this to enable or disable the button.
      e.CanExecute = IsReadOnly == false && ProcessHandlerCustomerChooseUserControl.SelectedCustomer != null;
    }

    /// <summary>
    /// Command(GUI) um alternative Liefertadresse zu entfernen.
    /// </summary>
    /// <param name="sender">Das auslösende Object.</param>
    /// <param name="e">Das ausgeführte Kommando.</param>
    private void CanRemoveAlternateAddress(object sender, CanExecuteRoutedEventArgs e)
    {
      // Removal is possible only while an alternate shipping address is held and the form is
      // editable.
      e.CanExecute = IsReadOnly == false && _alternateShippingAddress != null;
    }

    /// <summary>
    /// Command(GUI) um alternative Rührnahmeadresse ändern zu dürfen.
    /// </summary>
    /// <param name="sender">Das auslösende Object.</param>
    /// <param name="e">Das ausgeführte Kommando.</param>
    private void CanSetAlternateReturnAddress(object sender, CanExecuteRoutedEventArgs e)
    {
      // Same rule as for the shipping address: the form must be editable and a person must be
      // selected.
      e.CanExecute = IsReadOnly == false && ProcessHandlerCustomerChooseUserControl.SelectedCustomer != null;
    }

    /// <summary>
    /// Command(GUI) um alternative Rückanhmeadresse zu entfernen dürfen.
    /// </summary>
    /// <param name="sender">Das auslösende Object.</param>
    /// <param name="e">Das ausgeführte Kommando.</param>
    private void CanRemoveAlternateReturnAddress(object sender, CanExecuteRoutedEventArgs e)
    {
      // Enabled only while an alternate return address is held and the form is editable.
      e.CanExecute = IsReadOnly == false && _alternateReturnShippingAddress != null;
    }

    /// <summary>
    /// Prüfung der Rechte pro Kommando.
    /// </summary>
    /// <param name="e">Das ausgeführte Information über Command(GUI).</param>
    /// <param name="userRightsContainerValue">Der Rechteinhaber als String.</param>
    /// <param name="userRightsValue">Das Benutzerrecht als String.</param>
    private void CheckRights(CanExecuteRoutedEventArgs e, string userRightsContainerValue, string userRightsValue)
    {
      // Asks the rights controller whether the current user's combined rights bit mask grants the
      // named right within the given container, and passes the answer straight to CanExecute.
      e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, userRightsContainerValue, userRightsValue);
    }

    /// <summary>
    /// Hinzufügen der Daten für die ComboBox.
    /// </summary>
    /// <param name="comboBox">Die ComboBox.</param>
    /// <param name="items">Die Objekte.</param>
    private void AddItemsForComboBox(System.Windows.Controls.ComboBox comboBox, System.Collections.IList items)
    {
      // WPF refuses direct changes to Items while ItemsSource is set, so this only suits combo
      // boxes filled without a source. After clearing, the items are copied in list order.
      comboBox.Items.Clear();
      for (int a = 0; a < items.Count; a++)
      {
        comboBox.Items.Add(items[a]);
      }
    }

    private void OnCurrencyChanged(object sender, Currency currency, decimal currencyExchangeFactor)
    {
      try
      {
        // Nothing happens for a cleared selection or while the owner window is hidden, so
        // selections made while the tab is filled before display raise no question.
        if (sender == null || currency == null || _owner.IsVisible == false)
        {
          return;
        }

        // Handling wenn Preise bereits erfasst wurden
        if (PopupControls.YesNoDialogue(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCaptureChangedCurrencyInPositions"),
                                        _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCaptureChangedCurrencyInPositionsHeadline")) == MessageBoxResult.Yes)
        {
          // Positions are converted to the new currency and factor only after the user agrees. A
          // false result means the transfer was refused, which is reported in an info dialog.
          if (!ExchangeRateController.ExchangeRateProcessPositionsExecute(_dataCollection, _process, currency, currencyExchangeFactor ))
          {
            PopupControls.OkDialogue(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoExchangeRateTransferPositionBlocked"),
                                    _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageNoOrderPreviewsHeadline"));
          }
        }
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    #endregion public methods
    private void TextBoxName_TextChanged_1(object sender, TextChangedEventArgs e)
    {
      try
      {
        // Forwards the text change with this control as sender instead of the text box.
        EventNameChanged?.Invoke(this, e);
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    private void ComboBoxCurrency_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
    {
      // The factor is recomputed before the event is raised and stored in _currencyExchangeFactor
      // for SaveProcess. Picking the default currency resets it to 1, and another currency opens
      // the calculator once the window is shown. A cleared selection is passed on as a null
      // currency, which OnCurrencyChanged ignores.
      try
      {
        // Run this always for changing the Order AND Position- specific currency
        var newCurrencyExchangeFactor = GetCurrencyExchangeFactor(_currencyExchangeFactor);
        CurrencyChanged?.Invoke(this, ComboBoxCurrency.SelectedItem as Currency, newCurrencyExchangeFactor);
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    private PersonType GetPersonType()
    {
      // Maps the process type value to a person type. CHARTERPROCESS and PURCHASEPROCESS give
      // Supplier, LETTER and the service process give null, and every other type, or a missing
      // process type, gives Customer.
      var personType = PersonType.Customer;
      if (_processType != null && (_processType.Value == "CHARTERPROCESS" || _processType.Value == "PURCHASEPROCESS"))
      {
        personType = PersonType.Supplier;
      }
      else if (_processType != null && _processType.Value == "LETTER")
      {
        personType = null;
      }
      else if (_processType != null && _processType == ProcessType.ServiceProcess)
      {
        personType = null;
      }

      return personType;
    }

    #region person change 
    private void OnCustomerChoosen(object sender, Person person)
    {
      try
      {
        // Choosing a person in the chooser refills the form with full set, so the person's
        // currency may replace the current selection.
        AugmentCustomerForm(person);
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    /// <summary>
    /// Anreichern der Customer-Components-Form mit den Daten von Person
    /// </summary>
    /// <param name="person">Die Personendaten.</param>
    private void OnCustomerEdited(object sender, Person person)
    {
      try
      {
        // An edited person is rendered again the same way as a newly chosen one.
        AugmentCustomerForm(person);
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }
    #endregion 

    #region Address Handling

    private void ButtonAlternateShippingAddressSmall_Executed(object sender, RoutedEventArgs e)
    {
      try
      {
        // The dialog opens only for a selected person that already has a hashcode.
        var selectedPerson = ProcessHandlerCustomerChooseUserControl.SelectedCustomer;
        if (selectedPerson != null && selectedPerson.Hashcode != null)
        {
          AddressHandler addressHandler = null;
          // An existing alternate address is opened for editing. Without one, the dialog starts a
          // new address of the selected person's type.
          if (_alternateShippingAddress != null)
          {
            // Alternative shipping address is already configured.
            addressHandler = new AddressHandler(_dataCollection, selectedPerson.PersonType, CyraRex.Handler.PersonChooseManager.Instance,
              _alternateShippingAddress, true, false, null, null, false);
          }
          else
          {
            // Neew alternative shipping address.
            addressHandler = new AddressHandler(_dataCollection, selectedPerson.PersonType, PersonVariation.Address, CyraRex.Handler.PersonChooseManager.Instance,
              true, false, null, null, false);
          }
          // The synchronizing tab is hidden and the owner is set before the modal dialog is shown.
          addressHandler.ShowSynchronizingTab(false);
          addressHandler.Owner = _owner;
          addressHandler.ShowDialog();

          //Alles in Ordnung nun setze ich die Information zum aktuellen Objekt.
          if (addressHandler.Saved)
          {
            // Only a saved dialog replaces the address. The flag is then redrawn from whether an
            // alternate address exists and whether _person has a default shipping address for this
            // process type.
            _alternateShippingAddress = addressHandler.CurrentStorable;
            ProcessHandlerCustomerChooseUserControl.ShowFlag(_alternateShippingAddress != null, _person != null ? Person.DefaultShippingAddressIsSet(_dataCollection, _person.Hashcode, _processType) : false);
          }
        }
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    private void ButtonDeleteAlternateShippingAddres_Executed(object sender, RoutedEventArgs e)
    {
      try
      {
        // The address is dropped only after the delete dialog returns OK; nothing happens when
        // none is set.
        if (_alternateShippingAddress != null && PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("AlternateAddress")) == MessageBoxResult.OK)
        {
          // The dropped address moves to the removed field so SaveProcess can pass it on, and the
          // flag is redrawn without the alternate address.
          _removedAlternateShippingAddress = _alternateShippingAddress;
          _alternateShippingAddress = null;
          ProcessHandlerCustomerChooseUserControl.ShowFlag(_alternateShippingAddress != null, _person != null ? Person.DefaultShippingAddressIsSet(_dataCollection, _person.Hashcode, _processType) : false);
        }
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    private void ButtonAlternateReturnShippingAddressSmall_Executed(object sender, RoutedEventArgs e)
    {
      try
      {
        // Mirrors the shipping-address command for the return address, keeping its own field and
        // flag.
        var selectedPerson = ProcessHandlerCustomerChooseUserControl.SelectedCustomer;
        if (selectedPerson != null && selectedPerson.Hashcode != null)
        {
          AddressHandler addressHandler = null;
          if (_alternateReturnShippingAddress != null)
          {
            // Alternative return shipping address is already configured.
            addressHandler = new AddressHandler(_dataCollection, selectedPerson.PersonType, CyraRex.Handler.PersonChooseManager.Instance,
              _alternateReturnShippingAddress, true, false, null, null, false);
          }
          else
          {
            // Neew alternative shipping address.
            addressHandler = new AddressHandler(_dataCollection, selectedPerson.PersonType, PersonVariation.Address, CyraRex.Handler.PersonChooseManager.Instance,
              true, false, null, null, false);
          }
          addressHandler.ShowSynchronizingTab(false);
          addressHandler.Owner = _owner;
          addressHandler.ShowDialog();

          //Alles in Ordnung nun setze ich die Information zum aktuellen Objekt.
          if (addressHandler.Saved)
          {
            // A saved dialog sets the return address and redraws the return flag with the person's
            // default return address state.
            _alternateReturnShippingAddress = addressHandler.CurrentStorable;
            ProcessHandlerCustomerChooseUserControl.ShowReturnFlag(_alternateReturnShippingAddress != null, _person != null ? Person.DefaultReturnShippingAddressIsSet(_dataCollection, _person.Hashcode, _processType) : false);
          }
        }
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    private void ButtonDeleteAlternateReturnShippingAddres_Executed(object sender, RoutedEventArgs e)
    {
      try
      {
        // Same confirmation and removed-field handover as for the shipping address, applied to the
        // return address.
        if (_alternateReturnShippingAddress != null && PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("AlternateReturnAddress")) == MessageBoxResult.OK)
        {
          _removedAlternateReturnShippingAddress = _alternateReturnShippingAddress;
          _alternateReturnShippingAddress = null;
          ProcessHandlerCustomerChooseUserControl.ShowReturnFlag(_alternateReturnShippingAddress != null, _person != null ? Person.DefaultReturnShippingAddressIsSet(_dataCollection, _person.Hashcode, _processType) : false);
        }
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    /// <summary>
    /// Validiere die eingebene Informationen und zeige an, wenn ein Eintrag fehlt.
    /// </summary>
    /// <param name="errorMessage">Die Fehlermeldung als Rückgabewert.</param>
    /// <returns>true, wenn alles in Ordnung ist.</returns>
    public bool TabProcessIsValid(ref string errorMessage, bool checkIdentifier = true)
    {
      // The builder starts with the incoming message. Each failed check below appends one
      // translated line, and every check runs, so all problems are listed at once.
      var strValidationText = new StringBuilder(errorMessage);
      bool isValid = true;

      // ComboBoxSelectedItem als Client prüfen
      if (!(ComboBoxClient.SelectedItem is Client))
      {
        isValid = false;
        strValidationText.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidClient"));
      }

      // Processes with the typed identifier are loaded into the collection first. Single quotes
      // are doubled, so an identifier such as O'Neil becomes the literal 'O''Neil' in the filter.
      _dataCollection.AppendProcesses("Identifier='" + TextBoxIdentifier.Text.Replace("'", "''") + "'");
      // The identifier is invalid when it is empty, or when any loaded process other than the
      // edited one already uses it.
      if (string.IsNullOrEmpty(TextBoxIdentifier.Text) || _dataCollection.Processes.Any(p => p != _process && p.Identifier == TextBoxIdentifier.Text))
      {
        isValid = false;
        strValidationText.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidIdentifier"));
      }

      // Name muss vorhanden sein
      if (string.IsNullOrEmpty(TextBoxName.Text))
      {
        isValid = false;
        strValidationText.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidCommission"));
      }

      // Kundencheck muss okay sein.
      if (!ProcessHandlerCustomerChooseUserControl.IsValid(ref errorMessage))
      {
        // The chooser validates the person itself and adds its own messages through errorMessage,
        // so no line is appended here.
        isValid = false;
      }

      // The collected lines are added to errorMessage, which carries them back to the caller.
      errorMessage += strValidationText.ToString();

      return isValid;
    }

    #endregion

    #region Einlesen in die Components
    /// <summary>
    /// Factor between the selected and the default currency. It starts at 1, is loaded by
    /// AugmentForm, updated by GetCurrencyExchangeFactor and written to the process by SaveProcess.
    /// </summary>
    private decimal _currencyExchangeFactor = 1;
    private decimal GetCurrencyExchangeFactor(decimal currencyExchangeFactor)
    {
      // Returns the new factor and also stores it. With the window shown and a non-default
      // currency, the calculator opens preloaded with the current factor and no cancel button, and
      // only a saved result replaces the factor. The default currency yields 1, and a non-default
      // currency before the window is shown keeps the passed value. For example, a stored 1.2
      // becomes 1 when the default currency is picked.
      var newCurrencyExchangeFactor = currencyExchangeFactor;
      if (WindowShown && (Currency)ComboBoxCurrency.SelectedItem != _dataCollection.IxriNoSettings.DefaultCurrency)
      {
        // The calculator needs the process hashcode, so _process must have been set by AugmentForm
        // by then.
        var currencyCalculator = new CurrencyCalculator(_dataCollection, (Currency)ComboBoxCurrency.SelectedItem, _dataCollection.IxriNoSettings.DefaultCurrency, currencyExchangeFactor, Process.Hashcode);
        currencyCalculator.SetCancelButtonVisibility(Visibility.Hidden);
        currencyCalculator.Owner = _owner;
        currencyCalculator.ShowDialog();
        if (currencyCalculator.Saved)
        {
          newCurrencyExchangeFactor = currencyCalculator.CurrencyExchangeFactor;
        }
      }
      else if ((Currency)ComboBoxCurrency.SelectedItem == _dataCollection.IxriNoSettings.DefaultCurrency)
      {
        newCurrencyExchangeFactor = 1;
      }

      _currencyExchangeFactor = newCurrencyExchangeFactor;
      return newCurrencyExchangeFactor;
    }

    /// <summary>
    /// Speichern in das Process Objekt.
    /// </summary>
    /// <param name="process">Der Prozess.</param>
    /// <returns>true, wenn alles OK ist.</returns>
    public bool SaveProcess(Process process)
    {
      string errorMessage = string.Empty;

      // For a new process whose text still shows the generated-number placeholder, the identifier
      // check is skipped; existing processes and new ones with typed text keep it. For example,
      // new plus placeholder gives false, and new plus a typed identifier gives true.
      bool validateIdentifier = _isNew;

      if (validateIdentifier && TextBoxIdentifier.Text == _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageNumberWillBeGenerated"))
      {
        validateIdentifier = false;
      }
      else if (!_isNew)
      {
        validateIdentifier = true;
      }

      // Tab Prozess-Daten validieren.
      var validationResult = TabProcessIsValid(ref errorMessage, checkIdentifier: validateIdentifier);

      if (_isNew)
      {
        // For a new process, identifier and client go into _process at once, before the validation
        // result is looked at; the remaining values below go into the process argument.
        _process.Identifier = TextBoxIdentifier.Text;
        _process.Client = ComboBoxClient.SelectedItem as Client;
      }

      // Wenn i.O. an Komponenten übergeben.
      if (validationResult)
      {
        // An existing process takes a changed identifier only when the user holds the
        // CHANGEPROCESSIDENTIFIER right and the process is not an invoice, ReLi or delivery note.
        // Otherwise the typed identifier is not written for existing processes.
        if (process.Identifier != TextBoxIdentifier.Text &&
        UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "CHANGEPROCESSIDENTIFIER") &&
        process.ProcessVariation != ProcessVariation.Invoice &&
        process.ProcessVariation != ProcessVariation.ReLi &&
        process.ProcessVariation != ProcessVariation.DeliveryNote
        && !_isNew)
        {
          if (process.Identifier != TextBoxIdentifier.Text)
          {
            // A history entry is created against Process before the identifier is overwritten.
            HistoryHandlerController.CreateHistory(_dataCollection, "CHANGEPROCESSIDENTIFIER", HistoryParticipatorType.Process, Process);
            process.Identifier = TextBoxIdentifier.Text;
          }
        }

        // The chooser writes its person data into the process. It receives the process by
        // reference, so it can replace the object the rest of this method writes to.
        ProcessHandlerCustomerChooseUserControl.Save(ref process);
        
        // Sollten Ansprechpartner hier getaucht sein, dann übernehme ich diese.
        PersonSynchronizeController.CopyMetaToPerson(_person, process.Person);
        // Together with the metadata copy above, the contacts and addresses of the person held by
        // this form are copied onto the person the chooser just saved into the process.
        PersonSynchronizeController.CopyContactToPerson(_person, process.Person);
        PersonSynchronizeController.CopyAddressToPerson(_person, process.Person);

        process.EventName = TextBoxName.Text;
        // Both the current and the removed alternate addresses are passed on, so the process
        // receives the deletions made in this tab.
        process.AlternateShippingAddress = _alternateShippingAddress;
        process.RemovedAlternateShippingAddress = _removedAlternateShippingAddress;
        process.AlternateReturnShippingAddress = _alternateReturnShippingAddress;
        process.RemovedAlternateReturnShippingAddress = _removedAlternateReturnShippingAddress;

        // A missing currency selection leaves the process's currency unchanged, but the stored
        // factor is written in every case.
        if (ComboBoxCurrency.SelectedItem != null)
        {
          process.Currency = (Currency)ComboBoxCurrency.SelectedItem;
        }

        process.CurrencyExchangeFactor = _currencyExchangeFactor;

        // The numeric fields and the bypass check box are copied as they stand.
        process.AdditionalCollectingOffersDays = NumericAdditionalCollectingOffersDays.Value;
        process.ExpectedSupplierResponseDays   = NumericExpectedSupplierResponseDays.Value;
        process.EnableOrderWorkflowBypass      = CheckBoxEnableOrderWorkflowBypass.IsChecked.Value;
      }
      else
      {
        // On failure, the collected messages are shown in one popup and only the identifier and
        // client of a new process have been written.
        PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, errorMessage);
      }

      return validationResult;
    }

    /// <summary>
    /// Anreichern der Customer-Components-Form mit den Daten von Person
    /// </summary>
    /// <param name="person">Die Personendaten.</param>
    public void AugmentCustomerForm(Person person, bool full = true)
    {
      _lockSelectionChangedHandler = true;
      // The currency selection is reset to the default first, so the form ends with either the
      // person's currency or the default.
      ResetFormCustomer();
      _person = person;

      // For an archive copy, the default-address checks use the SourceHashcode it carries;
      // otherwise they use the person's own hashcode. With no person, both default flags are
      // false, and the alternate-address part comes from the fields as they are at this moment.
      ProcessHandlerCustomerChooseUserControl.ShowFlag(_alternateShippingAddress != null, _person != null ? Person.DefaultShippingAddressIsSet(_dataCollection, 
        _person is IArchiveCopy ? (person as IArchiveCopy).SourceHashcode : _person.Hashcode, _processType) : false);
      ProcessHandlerCustomerChooseUserControl.ShowReturnFlag(_alternateReturnShippingAddress != null, _person != null ? Person.DefaultReturnShippingAddressIsSet(_dataCollection, 
        _person is IArchiveCopy ? (person as IArchiveCopy).SourceHashcode : _person.Hashcode, _processType) : false);

      // Werte übergeben um nicht nach toString sortieren zu müssen.
      // Es schreibt  alles in ein Objekt.
      if (person != null)
      {
        // The person is rendered into the chooser. With full set, the person's currency is
        // selected if it is in the list; AugmentForm passes false so the process's stored currency
        // is not replaced.
        ProcessHandlerCustomerChooseUserControl.RenderFormCustomer(person);

        if (full && person.Currency != null && ComboBoxCurrency.Items.Contains(person.Currency))
        {
          ComboBoxCurrency.SelectedItem = person.Currency;
        }
      }

      // CustomerChanged is raised after the form has been filled, for null persons too.
      if (CustomerChanged != null)
      {
        CustomerChanged(this, person);
      }
      _lockSelectionChangedHandler = false;
    }

    /// <summary>
    /// Abblenden der Eingabemaske
    /// </summary>
    /// <param name="isEnabled">Ist die Maske ausblendbar</param>
    private void EnableFormCustomer(bool isEnabled)
    {
      ProcessHandlerCustomerChooseUserControl.EnableFormCustomer(isEnabled);
    }

    /// <summary>
    /// Setzen der Daten von Choosen zurück.
    /// </summary>
    private void ResetFormCustomer()
    {
      // Selects the default currency when it is in the list, otherwise clears the selection.
      // During the first Initialize call the list is still empty, so the selection is cleared
      // there.
      if (_dataCollection.IxriNoSettings.DefaultCurrency != null &&
          ComboBoxCurrency.Items.Contains(_dataCollection.IxriNoSettings.DefaultCurrency))
      {
        ComboBoxCurrency.SelectedItem = _dataCollection.IxriNoSettings.DefaultCurrency;
      }
      else
      {
        ComboBoxCurrency.SelectedItem = null;
      }
    }

    /// <summary>
    /// Behandlung des Events wird ausgelöst, wenn der Anwender auf den Währungsknopf klickt.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">Das ExecutedRoutedEventArgs-Argument.</param>
    private void ImageCurrencyCalcImage_MouseLeftButtonUp(object sender, RoutedEventArgs e)
    {
      try
      {
        // Executed handler of CommandNewCurrency. Only a selected non-default currency reopens the
        // factor calculation, and the resulting factor is announced through CurrencyChanged just
        // like a combo box change.
        if (ComboBoxCurrency.SelectedItem != null && (Currency)ComboBoxCurrency.SelectedItem != _dataCollection.IxriNoSettings.DefaultCurrency)
        {
          var newCurrencyExchangeFactor = GetCurrencyExchangeFactor(_currencyExchangeFactor);
          if (CurrencyChanged != null)
          {
            CurrencyChanged(this, ComboBoxCurrency.SelectedItem as Currency, newCurrencyExchangeFactor);
          }
        }
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    /// <summary>
    /// Prüft ob der Prozess geändert werden darf.
    /// </summary>
    public bool IsReadOnly { get; private set; }

    /// <summary>
    /// Sperrt alles
    /// </summary>
    /// <param name="isReadOnly">Alles sperren.</param>
    public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
    {
      // IsReadOnly also feeds the can-execute handlers of the address commands, so those buttons
      // follow the lock as well.
      IsReadOnly = isReadOnly;

      ComboBoxClient.IsEnabled = !isReadOnly;
      TextBoxName.IsReadOnly = isReadOnly;
      TextBoxIdentifier.IsReadOnly = isReadOnly;
      ComboBoxCurrency.IsEnabled = !isReadOnly;
      ImageCurrencyCalcImage.IsEnabled = !isReadOnly;
      // The chooser applies the same lock to its own controls.
      ProcessHandlerCustomerChooseUserControl.EnableReadOnlyForm(isReadOnly);

      NumericAdditionalCollectingOffersDays.IsEnabled = !isReadOnly;
      NumericExpectedSupplierResponseDays.IsEnabled   = !isReadOnly;

      EnableRestrictionChecks();
    }
    public void AugmentForm(Process process)
    {
      // Copies a stored process into the tab. _process is set first because later steps read
      // Process.
      _process = process;

      TextBoxIdentifier.Text = process.Identifier;
      TextBoxName.Text = process.EventName;

      ProcessHandlerCustomerChooseUserControl.SelectedCustomer = process.Person;
      // full is false so the person's currency does not override the process currency set further
      // down.
      AugmentCustomerForm(ProcessHandlerCustomerChooseUserControl.SelectedCustomer, false);

      // The alternate addresses are taken over after AugmentCustomerForm, whose flags used the
      // previous values, so both flags are redrawn next from the person's SourceHashcode.
      _alternateShippingAddress = process.AlternateShippingAddress;
      _alternateReturnShippingAddress = process.AlternateReturnShippingAddress;

      ProcessHandlerCustomerChooseUserControl.ShowFlag(_alternateShippingAddress != null, process.Person != null ? Person.DefaultShippingAddressIsSet(_dataCollection, process.Person.SourceHashcode, _processType) : false);
      ProcessHandlerCustomerChooseUserControl.ShowReturnFlag(_alternateReturnShippingAddress != null, process.Person != null ? Person.DefaultReturnShippingAddressIsSet(_dataCollection, process.Person.SourceHashcode, _processType) : false);

      ProcessHandlerCustomerChooseUserControl.ProcessVariation = _process.ProcessVariation;

      // The stored factor is restored directly, without the calculator, and the process currency
      // is selected only if it appears in the list.
      _currencyExchangeFactor = process.CurrencyExchangeFactor;
      if (ComboBoxCurrency.Items.Contains(process.Currency))
      {
        ComboBoxCurrency.SelectedItem = process.Currency;
      }

      FileInformationUserControl.DisplayFileInformationForStorable(process);
      CheckBoxEnableOrderWorkflowBypass.IsChecked = process.EnableOrderWorkflowBypass;
      NumericAdditionalCollectingOffersDays.Value = process.AdditionalCollectingOffersDays;
      NumericExpectedSupplierResponseDays.Value   = process.ExpectedSupplierResponseDays;
      
      // Once the process has any position, the currency can no longer be picked in the combo box.
      if (Process.Positions.Count() > 0)
      {
        // Disable Client, Currency etc. if there are already some positions.
        ComboBoxCurrency.IsEnabled = false;
      }

      EnableRestrictionChecks();
    }

    /// <summary>
    /// Handler wird entladen du evtl. auch geschlossen.
    /// </summary>
    public void CleanUpGarbage()
    {
      // Bindings entladen.
      CleanUpCommandBindings();

      // Events abkoppeln
      ProcessHandlerCustomerChooseUserControl.OnPersonCreated -= this.NewPersonAction;
      // Along with the create event above, removes the chooser subscriptions made in Initialize,
      // after the button commands have been cleared.
      ProcessHandlerCustomerChooseUserControl.OnContactChoosed -= this.ChangeContactAction;
      ProcessHandlerCustomerChooseUserControl.OnPersonEdited -= this.OnCustomerEdited;
      ProcessHandlerCustomerChooseUserControl.OnPersonChoosed -= this.OnCustomerChoosen;
    }

    /// <summary>
    /// Entfernt alle verwendeten Commands (GUI) von den Buttons und dergleichen.
    /// </summary>
    private void CleanUpCommandBindings()
    {
      // The commands are cleared from the shipping-address buttons and the currency image through
      // Auxiliaries.
      Auxiliaries.ClearCommandsForButton(ProcessHandlerCustomerChooseUserControl.ButtonAlternateShippingAddressSmall);
      Auxiliaries.ClearCommandsForButton(ProcessHandlerCustomerChooseUserControl.ButtonDeleteAlternateShippingAddress);
      Auxiliaries.ClearCommandsForButton(ImageCurrencyCalcImage);
    }
    #endregion

    public bool Validate(ref string errorMessage)
    {
      // IValidatable entry point; it runs the full tab check with the identifier flag left at its
      // default of true.
      return TabProcessIsValid(ref errorMessage);
    }

    private void ComboBoxClient_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      try
      {
        // CurrentClient follows the combo box and is null when nothing is selected; ClientChanged
        // is raised with that value.
        CurrentClient = ComboBoxClient.SelectedItem as Client;
        ClientChanged?.Invoke(this, CurrentClient);
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }
  }
}
