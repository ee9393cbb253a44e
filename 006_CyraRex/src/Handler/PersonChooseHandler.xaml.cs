/*
 * A WPF dialog that lets the user pick one or more persons (customers, suppliers, crew, agents, or
 * any type) from a filterable data grid. For a chosen company it can also pick an alternate
 * address and contact. The constructor stores the arguments, fills the grid for the requested
 * person type, binds the commands and can lock the dialog to a single given person. Window_Loaded
 * runs Filter, which queries by type and then narrows the rows in memory. The caller reads Saved,
 * CurrentPerson, SelectedPersons, AlternateAddress and AlternateContact after the window closes,
 * so properties such as LambdaFilter or IncludePersonUser must be set before the window loads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System.Windows.Controls;
using CyraRex.ContextMenu;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using IxriNo.Visuals.Buttons;

namespace CyraRex.Handler
{
    public partial class PersonChooseHandler : Window, IPersonChooseHandler
    {
        /// <summary>
        /// Becomes true only on a save path: SaveButton_Click, or a new-person dialog that reported
        /// Saved. Cancel, Escape or closing the window leaves it false, which is how callers tell a
        /// choice from an abort.
        /// </summary>
        bool _saved = false;
        /// <summary>
        /// The chosen person; in multiselect mode this is the first of the selected rows.
        /// </summary>
        Person _currentPerson;
        DataCollection _dataCollection;
        PersonType _personType;
        /// <summary>
        /// Which person variations may appear. The constructor defaults this to Person and Company,
        /// so Address and Contact rows show only when a caller asks for them.
        /// </summary>
        List<PersonVariation> _personVariations;
        /// <summary>
        /// Persons to exclude, matched by Hashcode rather than by reference; the constructor turns
        /// null into an empty list.
        /// </summary>
        List<Person> _notVisiblePersons;
        /// <summary>
        /// Persons that Filter always places at the top of the grid, ahead of the query results;
        /// never null after construction.
        /// </summary>
        List<Person> _personsToAdd;
        /// <summary>
        /// Used only in Filter to limit Address rows to this client. It is separate from ForClient,
        /// which the constructor takes from the data collection and passes to the SQL filters.
        /// </summary>
        Client _client;
        PersonContextMenu _contextMenu;
        /// <summary>
        /// Command name to command map, filled in HandleCommandBindings and handed to
        /// PersonContextMenu so its menu items can raise the same commands.
        /// </summary>
        Dictionary<String, RoutedCommand> _commandCollection;

        #region public properties

        /// <summary>
        /// Keeps only top-level records, those with neither an address parent nor a contact parent.
        /// The constructor adds it to LambdaFilter, so child address and contact records stay
        /// hidden unless a caller assigns LambdaFilter afresh after construction.
        /// </summary>
        public static Func<Person, bool> DefaultFilterOnlyParentLess = (Person person) => (String.IsNullOrEmpty( person.AddressParentHashcode ) && String.IsNullOrEmpty( person.ContactParentHashcode ));

        public bool Saved
        {
            get { return _saved; }
        }

        /// <summary>
        /// When not null, and the HideBlockedCustomers setting is on, blocked persons are left out.
        /// ServiceProcess also disables crew creation and removes crew rows.
        /// </summary>
        public ProcessType ForProcessType { get; set; }

        /// <summary>
        /// Read only when picking a company's default address and contact through
        /// PersonDefaultAddress.GetForProcess.
        /// </summary>
        public ProcessVariation ForProcessVariation { get; set; }

        public Client ForClient { get; set; }

        public Person CurrentPerson
        {
            get { return _currentPerson; }
        }

        /// <summary>
        /// Written only in multiselect mode, on every selection change and on save; otherwise it
        /// keeps whatever the caller assigned.
        /// </summary>
        public List<Person> SelectedPersons { get; set; }

        /// <summary>
        /// Set on save only when the chosen person is a Company and an address relation is selected
        /// in ComboBoxAddress; it holds that relation's Child.
        /// </summary>
        public Person AlternateAddress { get; private set; }

        public Person AlternateContact { get; private set; }

        /// <summary>
        /// A multicast delegate. Filter applies each delegate in its invocation list separately and
        /// keeps only the persons that every delegate accepts, so adding a delegate with += adds an
        /// AND condition.
        /// </summary>
        public Func<Person, bool> LambdaFilter { get; set; }

        /// <summary>
        /// Read in the constructor to set the grid's SelectionMode. Changing it later does not
        /// change the grid mode, but does change how save and selection handling read the
        /// selection.
        /// </summary>
        public bool EnableMultiselect { get; set; }

        /// <summary>
        /// Proxies the enabled state of the new-person drop-down; ToggleFilterReadOnly also writes
        /// that state directly.
        /// </summary>
        public bool EnableNewButton
        {
            get { return this.DropDownButtonThinNewPerson.IsEnabled; }
            set { this.DropDownButtonThinNewPerson.IsEnabled = value; }
        }

        /// <summary>
        /// Passed only to PersonSqlFilter, which is used when no person type was given.
        /// </summary>
        public bool IncludePersonUser { get; set; }

        #endregion

        #region Commands

        /// <summary>
        /// Bound in HandleCommandBindings; CanSave decides whether Save can run.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();

        /// <summary>
        /// Each is enabled by its CanCreate handler according to _personType.
        /// </summary>
        public RoutedCommand CommandNewCustomer = new RoutedCommand();
        public RoutedCommand CommandNewSupplier = new RoutedCommand();
        public RoutedCommand CommandNewCrew = new RoutedCommand();

        #endregion

        /// <summary>
        /// Every optional argument may be null. Null list arguments are normalised, and a null
        /// personType means all person types are searched.
        /// </summary>
        public PersonChooseHandler(DataCollection dataCollection, PersonType personType = null, List<PersonVariation> personVariations = null, Person filterForPerson = null, ProcessType processType = null, Boolean enableMultiselect = false, List<Person> notVisiblePersons = null, Client client = null, List<Person> personsToAdd = null )
        {
            InitializeComponent();
            // The splash screen stays up until Window_Loaded has run the first Filter and calls
            // StopSplashScreen.
            SplashScreenFactory.ShowSplashScreen( SplashScreenFactory.SplashScreenType.LoadingData );

            // Default variations: natural persons and companies, without address or contact
            // records.
            if (personVariations == null) personVariations = new List<PersonVariation>() { PersonVariation.Person, PersonVariation.Company };

            this._dataCollection = dataCollection;
            this._personType = personType;
            this._personVariations = personVariations;
            this._notVisiblePersons = notVisiblePersons;
            this._personsToAdd = personsToAdd;
            this._client = client;

            if (this._notVisiblePersons == null) this._notVisiblePersons = new List<Person>();
            if (this._personsToAdd == null) this._personsToAdd = new List<Person>();

            this.ForProcessType = processType;
            this.EnableMultiselect = enableMultiselect;
            this.EnableNewButton = true;
            // ForClient comes from the data collection's current client, not from the client
            // argument.
            this.ForClient = _dataCollection.CurrentClient;

            // New crew cannot be created for a service process; the crew grid setup below is
            // skipped for it too.
            if (this.ForProcessType == ProcessType.ServiceProcess) this.DropDownButtonThinNewPerson.NewCrewButton.IsEnabled = false;

            // Chooses columns and initial rows by person type. A combination that matches no
            // branch, such as Crew for a service process or PersonType.Undefined, leaves the
            // grid's columns untouched here.
            if (_personType == PersonType.Customer)
            {
                InitializeDatagridCustomer();
            }
            else if (_personType == PersonType.Supplier)
            {
                InitializeDatagridSupplier();
            }
            else if (_personType == PersonType.Crew && this.ForProcessType != ProcessType.ServiceProcess)
            {
                InitializeDatagridCrew();
                InitializeCrewFilter();
            }
            else if (_personType == PersonType.User)
            {
                InitializeDatagridAgent();
            }
            else if (personType == null)
            {
                // This branch runs Filter right away. At that point the group list is not filled,
                // no detail column is selected and LambdaFilter is still empty; Window_Loaded
                // filters again once these are set.
                InitializeDataGrid();
            }

            if (EnableMultiselect)
            {
                DataGridPersons.SelectionMode = DataGridSelectionMode.Extended;
            }
            else
            {
                DataGridPersons.SelectionMode = DataGridSelectionMode.Single;
            }

            // Group choices are limited to the requested person type and sorted by name.
            ComboBoxFilterGroup.ItemsSource = _dataCollection.GetPersonGroups( _personType ).OrderBy( pg => pg.Name );            

            ComboBoxDetailSearch.ItemsSource = DetailSearch.GetAll();
            // Selecting the first entry gives Filter a detail column name from the start.
            ComboBoxDetailSearch.SelectedIndex = 0;

            ResetButton.Button.Click += ResetFilter;
            SearchButton.Button.Click += ButtonFilter;

            // Added after the grid initializers, so their own parentless check and this delegate
            // filter the same way.
            this.LambdaFilter += PersonChooseHandler.DefaultFilterOnlyParentLess;

            TranslateControls(dataCollection);
            HandleCommandBindings();

            this.TextBoxFilterSearchMaterial.Focus();

            // Locks the dialog to one person. It gets the "SelectContact" title in place of the
            // per-type title from TranslateControls, the search box shows the customer number, the
            // filter matches only that person's hash, the filter controls are made read-only, and
            // the matching row is preselected. Filter later restores this selection after it
            // refills the grid.
            if (filterForPerson != null)
            {
                ControlTranslator.Instance( dataCollection ).TranslateWindow( this, "SelectContact");
                this.TextBoxFilterSearchMaterial.Text = filterForPerson.CustomerNumber;
                var lambdaFilter = this.FilterForSpecificPerson( filterForPerson );
                this.LambdaFilter += lambdaFilter;
                this.ToggleFilterReadOnly( true );
                this.DataGridPerson.SelectedItem = this.DataGridPerson.ItemsSource.Cast<Person>().FirstOrDefault( p => p.CustomerNumber == filterForPerson.CustomerNumber );
            }
        }

        /// <summary>
        /// Archive copies carry the Hashcode of their live record in SourceHashcode, so the
        /// returned filter matches the live record. For example, a copy whose SourceHashcode is "X"
        /// lets through only the person whose Hashcode is "X".
        /// </summary>
        private Func<Person, bool> FilterForSpecificPerson( Person filterForPerson )
        {
            var hash = (filterForPerson is IArchiveCopy) ? (filterForPerson as IArchiveCopy).SourceHashcode : filterForPerson.Hashcode;
            return (Person p) => p.Hashcode == hash;
        }

        /// <summary>
        /// True centres on the screen; false centres on the owner window, so an Owner should be set
        /// first.
        /// </summary>
        public void UseCenterScreenAsWindowStartupLocation( Boolean useCenterScreen )
        {
            this.WindowStartupLocation = (useCenterScreen) ? WindowStartupLocation.CenterScreen : WindowStartupLocation.CenterOwner;
        }

        /// <summary>
        /// Each binding is added to the window's CommandBindings so that buttons, key gestures and
        /// context menu items all reach the same handlers. The context menu is built last because
        /// PersonContextMenu needs the filled command map.
        /// </summary>
        public void HandleCommandBindings()
        {
            _commandCollection = new Dictionary<String, RoutedCommand>();
            var commandBinding = new CommandBinding(this.CommandSave, SaveButton_Click, CanSave);
            this.CommandBindings.Add(commandBinding);
            _commandCollection.Add("CommandSave", CommandSave);
            SaveButton.Command = CommandSave;

            var commandBindingCancel = new CommandBinding(this.CommandCancel, CancelButton_Click);
            this.CommandBindings.Add(commandBindingCancel);
            CancelButton.Command = CommandCancel;

            // Ctrl+S and Ctrl+Enter both save and Escape cancels; CanSave still blocks saving
            // without a selection.
            Auxiliaries.AddKeyGesture( this, Key.S, ModifierKeys.Control, CommandSave );
            Auxiliaries.AddKeyGesture( this, Key.Enter, ModifierKeys.Control, CommandSave );
            Auxiliaries.AddKeyGesture( this, Key.Escape, ModifierKeys.None, CommandCancel );

            var commandBindingNewCustomer = new CommandBinding(this.CommandNewCustomer, NewCustomerButton_Click, CanCreateCustomer);
            this.CommandBindings.Add(commandBindingNewCustomer);
            _commandCollection.Add("CommandNewCustomer", CommandNewCustomer);
            DropDownButtonThinNewPerson.NewCustomerButton.Command = CommandNewCustomer;

            var commandBindingNewSupplier = new CommandBinding(this.CommandNewSupplier, NewSupplierButton_Click, CanCreateSupplier);
            this.CommandBindings.Add(commandBindingNewSupplier);
            _commandCollection.Add("CommandNewSupplier", CommandNewSupplier);
            DropDownButtonThinNewPerson.NewSupplierButton.Command = CommandNewSupplier;

            var commandBindingNewCrew = new CommandBinding(this.CommandNewCrew, NewCrewButton_Click, CanCreateCrew);
            this.CommandBindings.Add(commandBindingNewCrew);
            _commandCollection.Add("CommandNewCrew", CommandNewCrew);
            DropDownButtonThinNewPerson.NewCrewButton.Command = CommandNewCrew;

            _contextMenu = new PersonContextMenu(_dataCollection, _commandCollection);

            this.DataGridPersons.ContextMenu = _contextMenu.GetContextMenuPerson(this);
        }

        /// <summary>
        /// Column choice is the same in every grid initializer: exactly one variation of Address
        /// gives address columns, exactly one of Contact gives contact columns, and anything else
        /// gives the type's own columns. For example, [Address, Contact] gives customer columns.
        /// </summary>
        private void InitializeDatagridCustomer()
        {
            this.DataGridPersons.Columns.Clear();

            if (_personVariations.Count == 1 && _personVariations[0] == PersonVariation.Address)
            {
                DataGridControls.RenderDataGridColumns(this.DataGridPersons, _dataCollection.Configuration.AddressColumns);
            }
            else if (_personVariations.Count == 1 && _personVariations[0] == PersonVariation.Contact)
            {
                DataGridControls.RenderDataGridColumns(this.DataGridPersons, _dataCollection.Configuration.ContactColumns);
            }
            else
            {
                DataGridControls.RenderDataGridColumns(this.DataGridPersons, _dataCollection.Configuration.CustomerColumns);
            }

            // Initial rows: customers of an allowed variation that have no address or contact
            // parent.
            var persons = _dataCollection.PersonCustomer.Where(p => this._personVariations.Contains(p.PersonVariation) && String.IsNullOrEmpty(p.AddressParentHashcode) && String.IsNullOrEmpty(p.ContactParentHashcode)).ToList();

            //can't book for blocked customer
            if (_dataCollection.IxriNoSettings.HideBlockedCustomers && this.ForProcessType != null)
            {
                persons = persons.Where( c => !c.Block ).ToList();
            }

            // These rows are only a first view; Filter replaces them when the window loads.
            DataGridControls.AssignDataToDataGrid(this.DataGridPersons, persons);

            DataGridPersons.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("Company", System.ComponentModel.ListSortDirection.Ascending));
        }

        /// <summary>
        /// Same steps as the customer grid, using the supplier collection and supplier columns; the
        /// HideBlockedCustomers setting also hides blocked suppliers here.
        /// </summary>
        private void InitializeDatagridSupplier()
        {
            this.DataGridPersons.Columns.Clear();

            if (_personVariations.Count == 1 && _personVariations[0] == PersonVariation.Address)
            {
                DataGridControls.RenderDataGridColumns(this.DataGridPersons, _dataCollection.Configuration.AddressColumns);
            }
            else if (_personVariations.Count == 1 && _personVariations[0] == PersonVariation.Contact)
            {
                DataGridControls.RenderDataGridColumns(this.DataGridPersons, _dataCollection.Configuration.ContactColumns);
            }
            else
            {
                DataGridControls.RenderDataGridColumns(this.DataGridPersons, _dataCollection.Configuration.SupplierColumns);
            }

            var persons = _dataCollection.PersonSupplier.Where(p => this._personVariations.Contains(p.PersonVariation) && String.IsNullOrEmpty(p.AddressParentHashcode) && String.IsNullOrEmpty(p.ContactParentHashcode)).ToList();

            //can't book for blocked supplier
            if (_dataCollection.IxriNoSettings.HideBlockedCustomers && this.ForProcessType != null)
            {
                persons = persons.Where(s => !s.Block).ToList();
            }

            DataGridControls.AssignDataToDataGrid(this.DataGridPersons, persons);

            DataGridPersons.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("Company", System.ComponentModel.ListSortDirection.Ascending));
        }

        /// <summary>
        /// Crew rows also leave out _notVisiblePersons by Hashcode. Unlike customers and suppliers,
        /// crew rows are not filtered by their blocked state.
        /// </summary>
        private void InitializeDatagridCrew()
        {
            this.DataGridPersons.Columns.Clear();

            if (_personVariations.Count == 1 && _personVariations[0] == PersonVariation.Address)
            {
                DataGridControls.RenderDataGridColumns(this.DataGridPersons, _dataCollection.Configuration.AddressColumns);
            }
            else if (_personVariations.Count == 1 && _personVariations[0] == PersonVariation.Contact)
            {
                DataGridControls.RenderDataGridColumns(this.DataGridPersons, _dataCollection.Configuration.ContactColumns);
            }
            else
            {
                DataGridControls.RenderDataGridColumns(this.DataGridPersons, _dataCollection.Configuration.CrewColumns);
            }

            var persons = _dataCollection.PersonCrew.Where( p => this._personVariations.Contains( p.PersonVariation ) && String.IsNullOrEmpty( p.AddressParentHashcode ) && String.IsNullOrEmpty( p.ContactParentHashcode ) && this.ForProcessType != ProcessType.ServiceProcess && !_notVisiblePersons.Any( np => np.Hashcode == p.Hashcode ) ).ToList();
            DataGridControls.AssignDataToDataGrid(this.DataGridPersons, persons);

            DataGridPersons.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("Company", System.ComponentModel.ListSortDirection.Ascending));
        }

        /// <summary>
        /// Agents are the data collection's user persons and use crew columns unless exactly one of
        /// Address or Contact was requested. Excluded persons are removed later, in Filter.
        /// </summary>
        private void InitializeDatagridAgent()
        {
            this.DataGridPersons.Columns.Clear();

            if (_personVariations.Count == 1 && _personVariations[0] == PersonVariation.Address)
            {
                DataGridControls.RenderDataGridColumns(this.DataGridPersons, _dataCollection.Configuration.AddressColumns);
            }
            else if (_personVariations.Count == 1 && _personVariations[0] == PersonVariation.Contact)
            {
                DataGridControls.RenderDataGridColumns(this.DataGridPersons, _dataCollection.Configuration.ContactColumns);
            }
            else
            {
                DataGridControls.RenderDataGridColumns(this.DataGridPersons, _dataCollection.Configuration.CrewColumns);
            }

            DataGridControls.AssignDataToDataGrid(this.DataGridPersons, _dataCollection.PersonUser.Where(p => this._personVariations.Contains(p.PersonVariation) && String.IsNullOrEmpty(p.AddressParentHashcode) && String.IsNullOrEmpty(p.ContactParentHashcode)).ToList());

            DataGridPersons.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("Company", System.ComponentModel.ListSortDirection.Ascending));
        }

        /// <summary>
        /// For an untyped search, customer columns are used and the rows come straight from Filter.
        /// </summary>
        private void InitializeDataGrid()
        {
            this.DataGridPersons.Columns.Clear();

            DataGridControls.RenderDataGridColumns(this.DataGridPersons, _dataCollection.Configuration.CustomerColumns);

            DataGridPersons.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("Company", System.ComponentModel.ListSortDirection.Ascending));

            Filter();
        }

        /// <summary>
        /// The skills filter is shown only for crew; Filter passes the chosen skill to
        /// CrewSqlFilter.
        /// </summary>
        private void InitializeCrewFilter()
        {
            this.ComboBoxFilterSkills.Visibility = Visibility.Visible;
            this.ComboBoxFilterSkills.ItemsSource = _dataCollection.CrewSkillsCollection;
        }

        #region Methods

        /// <summary>
        /// Sets the window texts for the person type; a type matching no branch keeps its
        /// untranslated title.
        /// </summary>
        public void TranslateControls(DataCollection dataCollection)
        {
            CultureControls.InitializeCulture(dataCollection);

            ControlTranslator control = ControlTranslator.Instance( dataCollection );

            if (_personType == PersonType.Customer)
            {
                control.TranslateWindow(this, "SelectCustomer" );
            }
            else if (_personType == PersonType.Supplier)
            {
                control.TranslateWindow(this, "SelectSupplier" );
            }
            else if (_personType == PersonType.Crew)
            {
                control.TranslateWindow(this, "SelectCrew" );
            }
            else if (_personType == PersonType.User)
            {
                control.TranslateWindow(this, "SelectAgent" );
            }
            else if (_personType == null)
            {
                control.TranslateWindow(this, "SelectPerson" );
            }

            TextBoxFilterSearchMaterial.TranslateControls( dataCollection );
            TextBoxDetailSearch.ToolTip = control.TranslateCode("DetailSearchToolTip");
            TextBoxDetailSearch.TextBoxSearch.ToolTip = control.TranslateCode("DetailSearchToolTip");
            ComboBoxDetailSearch.ToolTip = control.TranslateCode("DetailSearchToolTip");
            control.TranslateLabel(LabelAddress, "FormAlternativeAddress", null);
            control.TranslateLabel(LabelContact, "FormAlternativeContact", null);
            control.TranslateButton( DropDownButtonThinNewPerson.NewCustomerButton, "GridCustomer" );
            control.TranslateButton( DropDownButtonThinNewPerson.NewSupplierButton, "GridSupplier" );
            control.TranslateButton( DropDownButtonThinNewPerson.NewCrewButton, "GridCrew" );
            control.TranslateToolTipOfButton( DropDownButtonThinNewPerson, "ToolTipButtonNewPerson" );
            control.TranslateButton( SaveButton, "ButtonSave" );
            control.TranslateButton( CancelButton, "ButtonCancel" );

            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }

        #endregion

        #region Events

        /// <summary>
        /// Also reached by double-clicking a row. Without a selection it shows a validation popup
        /// and stays open. A chosen company also takes the alternate address and contact that
        /// DataGridPersons_SelectionChanged loaded into the combo boxes.
        /// </summary>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridPersons.SelectedItem != null)
                {
                    if (EnableMultiselect)
                    {
                        this._currentPerson = DataGridPersons.SelectedItems.Cast<Person>().ToList().FirstOrDefault();
                        this.SelectedPersons = DataGridPersons.SelectedItems.Cast<Person>().ToList().ToList();
                    }
                    else
                    {
                        this._currentPerson = (Person)DataGridPersons.SelectedItem;
                    }

                    // Only companies have alternates; for other variations AlternateAddress and
                    // AlternateContact keep their earlier values.
                    if (_currentPerson != null && this._currentPerson.PersonVariation == PersonVariation.Company)
                    {
                        if (this.ComboBoxAddress.SelectedItem != null)
                        {
                            AlternateAddress = (((PersonAddressRelation)this.ComboBoxAddress.SelectedItem).Child);
                        }

                        if (this.ComboBoxContact.SelectedItem != null)
                        {
                            AlternateContact = (((PersonContactRelation)this.ComboBoxContact.SelectedItem).Child);
                        }
                    }

                    // Set before Close so that Saved is already true when the caller's ShowDialog
                    // returns.
                    this._saved = true;

                    this.Close();
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup( this, this._dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageChoosePerson"));
                }
            }
            catch (Exception exc)
            {
                // Errors are logged and the dialog stays open with Saved unchanged.
                exc.Log( null );
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception exc)
            {
                exc.Log( null );
            }
        }

        /// <summary>
        /// Opens the person editor modally, owned by this window. If the new customer is saved, it
        /// becomes the result and the picker closes; SelectedPersons is not updated, even in
        /// multiselect mode.
        /// </summary>
        private void NewCustomerButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                PersonHandler personHandler = new PersonHandler(_dataCollection, PersonType.Customer);
                personHandler.Owner = this;
                personHandler.ShowDialog();

                if (personHandler.Saved)
                {
                    this._currentPerson = personHandler.CurrentPerson;
                    this._saved = true;
                    this.Close();
                }
            }
            catch (Exception exc)
            {
                exc.Log( null );
            }
        }

        /// <summary>
        /// Same as new customer, for suppliers.
        /// </summary>
        private void NewSupplierButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                PersonHandler personHandler = new PersonHandler(_dataCollection, PersonType.Supplier);
                personHandler.Owner = this;
                personHandler.ShowDialog();

                if (personHandler.Saved)
                {
                    this._currentPerson = personHandler.CurrentPerson;
                    this._saved = true;
                    this.Close();
                }
            }
            catch (Exception exc)
            {
                exc.Log( null );
            }
        }

        /// <summary>
        /// Same as new customer, for crew; the button is disabled for service processes.
        /// </summary>
        private void NewCrewButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                PersonHandler personHandler = new PersonHandler(_dataCollection, PersonType.Crew);
                personHandler.Owner = this;
                personHandler.ShowDialog();

                if (personHandler.Saved)
                {
                    this._currentPerson = personHandler.CurrentPerson;
                    this._saved = true;
                    this.Close();
                }
            }
            catch (Exception exc)
            {
                exc.Log( null );
            }
        }

        /// <summary>
        /// Save is possible only while at least one row is selected.
        /// </summary>
        private void CanSave(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (DataGridPersons.SelectedItem != null && !(this.DataGridPersons.SelectedItems.Count < 1)) ? true : false;
        }

        /// <summary>
        /// New customers may be created when the dialog is for customers, any type (null) or
        /// Undefined. For example, a supplier picker enables only the new supplier command.
        /// </summary>
        private void CanCreateCustomer(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ((this._personType == PersonType.Customer || this._personType == null) || this._personType == PersonType.Undefined ) ? true : false; 
        }

        private void CanCreateSupplier(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ((this._personType == PersonType.Supplier || this._personType == null) || this._personType == PersonType.Undefined) ? true : false;
        }

        private void CanCreateCrew(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ((this._personType == PersonType.Crew || this._personType == null) || this._personType == PersonType.Undefined) ? true : false;
        }

        /// <summary>
        /// Clears the text, detail, group and skill filters, then queries again.
        /// </summary>
        private void ResetFilter(object sender, RoutedEventArgs a)
        {
            try
            {
                this.TextBoxFilterSearchMaterial.Text = String.Empty;
                this.TextBoxDetailSearch.Text = String.Empty;
                this.ComboBoxFilterGroup.SelectedItem = null;
                this.ComboBoxFilterSkills.SelectedItem = null;
                Filter();
            }
            catch (Exception exc)
            {
                exc.Log( null );
            }
        }

        /// <summary>
        /// Pressing Return in the main search box runs the query, as the search button does.
        /// </summary>
        private void TextBoxFilterSearchMaterial_KeyUp_1(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return || e.Key == Key.Return)
                {
                    Filter();
                }
            }
            catch (Exception exc)
            {
                exc.Log( null );
            }
        }

        private void ButtonFilter(object sender, RoutedEventArgs a)
        {
            try
            {
                Filter();
            }
            catch (Exception exc)
            {
                exc.Log( null );
            }
        }

        /// <summary>
        /// Rows first come from the SQL filter for the person type. Companies matched through
        /// contact names are added, then excluded persons are dropped, each LambdaFilter delegate
        /// is applied, and types the user cannot READ are removed. Crew rows go for service
        /// processes, and Address rows are limited to the client. The result is sorted by company,
        /// _personsToAdd is put in front, and the earlier selection is restored.
        /// </summary>
        public void Filter()
        {
            IEnumerable<Person> persons = new List<Person>();
            int totalCount = 0;

            Boolean? blockFilter = null;

            //can't book for blocked customer
            if (_dataCollection.IxriNoSettings.HideBlockedCustomers && this.ForProcessType != null) blockFilter = false;

            // Null when no detail column is selected.
            String columnName = (ComboBoxDetailSearch.SelectedItem as DetailSearch)?.DatabaseColumnName;
            String detailText = TextBoxDetailSearch.Text;

            if (_personType == PersonType.Customer)
            {
                // The group selection is passed as a list; variations and ForClient are handed to
                // the query itself.
                persons = CustomerSqlFilter.Filter(_dataCollection, TextBoxFilterSearchMaterial.Text, columnName, detailText, ((PersonGroup)ComboBoxFilterGroup.SelectedItem).SingleObjectToList(), blockFilter , _personVariations, assignments: null, client: ForClient, limit: 0, resultCount: out totalCount).ToList<Customer>();
                persons = AddMatchingContactRelations(persons.ToList(), this._personType, columnName, detailText);
            }
            else if (_personType == PersonType.Supplier)
            {
                persons = SupplierSqlFilter.Filter(_dataCollection, TextBoxFilterSearchMaterial.Text, columnName, detailText, ((PersonGroup)ComboBoxFilterGroup.SelectedItem).SingleObjectToList(), blockFilter , _personVariations, assignments: null, client: ForClient, limit: 0, resultCount: out totalCount).ToList<Supplier>();
                persons = AddMatchingContactRelations(persons.ToList(), this._personType, columnName, detailText);
            }
            else if (_personType == PersonType.Crew)
            {
                // The crew query takes the group and skill directly; variations are checked in
                // memory afterwards.
                persons = CrewSqlFilter.Filter(_dataCollection, TextBoxFilterSearchMaterial.Text, columnName, detailText, group: this.ComboBoxFilterGroup.SelectedItem as PersonGroup, hireStatus: null, skill: this.ComboBoxFilterSkills.SelectedItem as CrewSkill, workingDay: null, availableStatus: null).ToList<Crew>().Where(p => this._personVariations.Contains(p.PersonVariation));
            }
            else if (_personType == PersonType.User)
            {
                // Agents are filtered only by search text and detail column, then by variation in
                // memory.
                persons = PersonUserSqlFilter.Filter(_dataCollection, TextBoxFilterSearchMaterial.Text, columnName, detailText).ToList<PersonUser>().Where(p => this._personVariations.Contains(p.PersonVariation));
            }
            else if (_personType == null)
            {
                // An untyped search passes IncludePersonUser, so agents appear only when the
                // caller asked for them.
                persons = PersonSqlFilter.Filter(_dataCollection, TextBoxFilterSearchMaterial.Text, columnName, detailText, ComboBoxFilterGroup.SelectedItem as PersonGroup, ForClient, IncludePersonUser).ToList<Person>().Where( p => _personVariations.Contains(p.PersonVariation) );
                persons = AddMatchingContactRelations( persons.ToList(), this._personType , columnName, detailText );
            }

            // Excluded persons are matched by Hashcode, so a different instance of the same record
            // is excluded as well.
            persons = persons.Where(p => !this._notVisiblePersons.Any(np => np.Hashcode == p.Hashcode)).ToList();

            if (LambdaFilter != null)
            {
                // Invoking a multicast Func directly returns only the last delegate's result, so
                // each delegate is applied on its own.
                foreach (Func<Person, bool> lambda in LambdaFilter.GetInvocationList())
                {
                    persons = persons.Where( lambda ).ToList();
                }
            }

            // Each of these rights checks removes one type when the current user lacks READ on it,
            // matched by PersonType.Value: CUSTOMER, SUPPLIER, CREW, AGENT.
            if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Customer, "READ"))
            {
                persons = persons.Where(p => p.PersonType.Value != "CUSTOMER");
            }

            if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Supplier, "READ"))
            {
                persons = persons.Where(p => p.PersonType.Value != "SUPPLIER");
            }

            if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Crew, "READ"))
            {
                persons = persons.Where(p => p.PersonType.Value != "CREW");
            }

            if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.PersonUser, "READ"))
            {
                persons = persons.Where(p => p.PersonType.Value != "AGENT");
            }

            // Crew rows are never offered for a service process.
            if (this.ForProcessType == ProcessType.ServiceProcess)
            {
                persons = persons.Where(p => p.PersonType.Value != "CREW");
            }

            //filter addresses by client
            if( _personVariations.Contains( PersonVariation.Address ) && this._client != null )
            {
                persons = persons.Where(c => c.PersonVariation == PersonVariation.Address ? (c.Assignment?.Client != null ? c.Assignment?.Client == this._client : true) : true);
            }

            persons = persons.OrderBy(p => p.Company);
            // The selection is taken before the grid is refilled and put back afterwards, which
            // keeps the constructor's preselection of a given person.
            var selection = DataGridPerson.SelectedItem;
            // _personsToAdd comes first; query results are appended only when the list does not
            // already contain them.
            var pList = this._personsToAdd.ToList();
            pList.AddRange( persons.ToList().Where( p => !pList.Contains( p ) ) );

            DataGridControls.AssignDataToDataGrid( this.DataGridPersons, pList);

            DataGridPerson.SelectedItem = selection;
        }

        /// <summary>
        /// With a detail search on "Firstname" or "Lastname", it adds every customer and supplier
        /// company whose contacts have a matching name, checked case-insensitively with Contains.
        /// For example, a Lastname search for "ab" adds a company that has a contact whose last
        /// name contains "AB". It works on the in-memory collections, adds each company at most
        /// once and returns the same list it was given.
        /// </summary>
        private List<Person> AddMatchingContactRelations( List<Person> prefilteredPersons, PersonType personType, String filterColumn, String filterDetail )
        {
            // Without both a column and a text there is nothing to match, so the list is returned
            // unchanged.
            if (String.IsNullOrEmpty(filterDetail) || String.IsNullOrEmpty(filterColumn)) return prefilteredPersons;

            List<Person> companies = new List<Person>();
            // A null person type searches both customer and supplier companies.
            if (personType == PersonType.Customer || personType == null ) companies.AddRange( _dataCollection.PersonCustomer.ToList<Customer>() );
            if (personType == PersonType.Supplier || personType == null ) companies.AddRange( _dataCollection.PersonSupplier.ToList<Supplier>() );
            // Only companies that have contact relations can match.
            companies = companies.Where( p => p.PersonVariation == PersonVariation.Company && p.PersonContactRelations != null ).ToList();

            foreach ( var company in companies )
            {
                if( filterColumn == "Firstname" )
                { 
                    if( company.PersonContactRelations.Any( pcr => pcr.Child != null && pcr.Child.Firstname.Contains( filterDetail, StringComparison.InvariantCultureIgnoreCase ) ) == true )
                    {
                        if( !prefilteredPersons.Contains( company ) ) prefilteredPersons.Add( company );
                    }
                }
                else if( filterColumn == "Lastname" )
                {
                    if( company.PersonContactRelations.Any( pcr => pcr.Child != null && pcr.Child.Lastname.Contains( filterDetail, StringComparison.InvariantCultureIgnoreCase ) ) == true )
                    {
                        if( !prefilteredPersons.Contains( company ) ) prefilteredPersons.Add( company );
                    }
                }
            }

            return prefilteredPersons;
        }

        /// <summary>
        /// Used when the dialog is locked to one person. The new-person button is hidden whatever
        /// the argument, so passing false does not show it again.
        /// </summary>
        private void ToggleFilterReadOnly( Boolean isReadOnly )
        {
            this.TextBoxFilterSearchMaterial.TextBoxSearch.IsReadOnly = isReadOnly;
            this.TextBoxDetailSearch.TextBoxSearch.IsReadOnly = isReadOnly;
            this.ComboBoxDetailSearch.IsEnabled = !isReadOnly;
            this.ComboBoxFilterGroup.IsEnabled = !isReadOnly;
            this.ResetButton.IsEnabled = !isReadOnly;
            this.SearchButton.IsEnabled = !isReadOnly;
            this.DropDownButtonThinNewPerson.IsEnabled = !isReadOnly;
            this.DropDownButtonThinNewPerson.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Changing the group queries again at once.
        /// </summary>
        private void ComboBoxFilterGroup_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                this.Filter();
            }
            catch( Exception exc )
            {
                exc.Log( null );
            }
        }

        /// <summary>
        /// A double-click goes through the same checks as the Save button.
        /// </summary>
        private void DataGridPersons_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.SaveButton_Click(sender, e);
        }

        /// <summary>
        /// The same grid as DataGridPersons, used by the constructor and by Filter to read and
        /// restore the selection.
        /// </summary>
        public DataGrid DataGridPerson
        {
            get { return this.DataGridPersons; }
        }

        /// <summary>
        /// In multiselect mode this only updates SelectedPersons and leaves the company panel
        /// alone. In single mode, a company shows the panel with its address and contact relations,
        /// preselecting the defaults for the current process; any other person hides the panel.
        /// Clearing the selection changes nothing.
        /// </summary>
        private void DataGridPersons_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                Person selectedPerson = null;

                if (this.EnableMultiselect)
                {
                    selectedPerson = DataGridPersons.SelectedItems.Cast<Person>().ToList().FirstOrDefault();
                    this.SelectedPersons = DataGridPersons.SelectedItems.Cast<Person>().ToList().ToList();
                }
                else
                {
                    selectedPerson = (Person)DataGridPersons.SelectedItem;
                }

                if (selectedPerson != null && !EnableMultiselect)
                {
                    if (selectedPerson.PersonVariation == PersonVariation.Company)
                    {
                        // Address relations are reloaded from storage for this owner each time,
                        // replacing the in-memory list; contact relations below are taken as they
                        // are.
                        selectedPerson.PersonAddressRelations = PersonAddressRelation.LoadPersonAddressRelationsForOwner(selectedPerson.Hashcode);
                        // The default address and contact for this process type and variation, or
                        // null if there is none.
                        var personDefaultAddress = PersonDefaultAddress.GetForProcess( selectedPerson.PersonDefaultAddresses, this.ForProcessType, ForProcessVariation );

                        this.CompanyGrid.Visibility = Visibility.Visible;
                        ComboBoxAddress.ItemsSource = selectedPerson.PersonAddressRelations.OrderBy(a => a.ToString());
                        ComboBoxAddress.Items.Refresh();

                        // The default address is preselected only if one of the loaded relations
                        // has the same Hashcode.
                        if (personDefaultAddress != null)
                        {
                            if (!String.IsNullOrEmpty(personDefaultAddress.Address?.Hashcode))
                            {
                                var pda = selectedPerson.PersonAddressRelations.FirstOrDefault(p => p.Hashcode == personDefaultAddress.Address?.Hashcode);
                                if (pda != null)
                                {
                                    ComboBoxAddress.SelectedItem = pda;
                                }
                            }
                        }

                        var contactRelations = selectedPerson.PersonContactRelations;

                        //hide blocked customers in contact list
                        if (_dataCollection.IxriNoSettings.HideBlockedCustomers && this.ForProcessType != null)
                        {
                            contactRelations = contactRelations.Where(p => p.Child != null && !p.Child.Block ).ToList();
                        }


                        ComboBoxContact.ItemsSource = contactRelations.OrderBy(p => p.ToString());
                        ComboBoxContact.Items.Refresh();

                        // The default contact is preselected by matching its Hashcode against the
                        // company's contact relations.
                        if (personDefaultAddress != null)
                        {
                            if (!String.IsNullOrEmpty(personDefaultAddress.Contact?.Hashcode))
                            {
                                var pda = selectedPerson.PersonContactRelations.FirstOrDefault(p => p.Hashcode == personDefaultAddress.Contact?.Hashcode);
                                if (pda != null)
                                {
                                    ComboBoxContact.SelectedItem = pda;
                                }
                            }
                        }
                    }
                    else
                    {
                        this.CompanyGrid.Visibility = Visibility.Hidden;
                    }
                }
            }
            catch (Exception exc)
            {
                exc.Log( null );
            }
        }

        /// <summary>
        /// Choosing a blocked contact shows an information dialog; the selection itself is kept.
        /// </summary>
        private void ComboBoxContact_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if( (this.ComboBoxContact.SelectedItem as PersonContactRelation) is PersonContactRelation pcr && pcr.Child != null && pcr.Child.Block == true )
                {
                    String message = _dataCollection.GetTranslation( "InfoBlockedContact" );
                    PopupControls.InformationDialogue( this, _dataCollection.Configuration, message );
                }
            }
            catch (Exception exc)
            {
                exc.Log( null );
            }
        }
        #endregion

        /// <summary>
        /// The detail search watermark becomes the translated "SearchFor" text followed by the
        /// chosen entry's text.
        /// </summary>
        private void ComboBoxDetailSearch_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                DetailSearch detailSearch = (this.ComboBoxDetailSearch.SelectedItem as DetailSearch);
                String searchFor = DataCollection.CurrentInstance.GetTranslation( "SearchFor" );

                this.TextBoxDetailSearch.TextBlockWaterMark.Text = searchFor + " " + detailSearch;
            }
            catch( Exception exc )
            {
                exc.Log( null );
            }
        }

        /// <summary>
        /// Runs the first full query, after the constructor's setup and the caller's property
        /// assignments, then removes the splash screen shown in the constructor and brings the
        /// dialog to the front.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Filter();

                SplashScreenFactory.StopSplashScreen( true );

                this.Activate();
            }
            catch (Exception exc)
            {
                exc.Log( null );
            }
        }

        /// <summary>
        /// Gives focus back to the owner window, if there is one, once the dialog closes.
        /// </summary>
        private void Window_Closed( object sender, EventArgs e )
        {
            try
            {
                this.Owner?.Activate();
            }
            catch (Exception exc)
            {
                exc.Log( null );
            }
        }
    }
}
