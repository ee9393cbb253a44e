/*
 * Lists persons of one type in a WPF data grid and lets the user narrow them by search text, group
 * and, for crew, skill. Initialize must run once before anything else: it stores the data
 * collection, owner window, tab manager and allowed person variations, renders the columns for the
 * type, fills the group combo box and binds the edit command. Filter is the single path that fills
 * the grid: it runs the type-specific SQL filter, applies the caller's LambdaFilter delegates and
 * the user's read rights, then reassigns the rows and restores the previous selection. The
 * buttons, the group combo box and the Return key all call Filter, while a row double-click or the
 * edit command opens the selected person through the tab manager and raises PersonChanged.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.ComponentModel;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for PersonFilterUserControl.xaml
    /// </summary>
    public partial class PersonFilterUserControl : UserControl
    {
        /// <summary>
        /// Forwards the grid's SelectionChanged to outside listeners, with this control as sender
        /// and the original event args.
        /// </summary>
        public event SelectionChangedEventHandler Person_SelectionChanged;

        /// <summary>
        /// Raised after the selected person has been handed to the tab manager for editing,
        /// carrying that same instance.
        /// </summary>
        public event GenericEventHandler<Person> PersonChanged;

        /// <summary>
        /// Set in Initialize and read by every Filter call to pick the SQL filter; null selects the
        /// untyped person query.
        /// </summary>
        private PersonType _personType;
        /// <summary>
        /// Person variations the grid may show; used both to choose the column set and to restrict
        /// query results.
        /// </summary>
        private List<PersonVariation> _personVariations;
        private Window _owner;
        private DataCollection _dataCollection;
        private ITabManager _tabManager;
        public RoutedCommand CommandNewCustomer = new RoutedCommand();
        public RoutedCommand CommandNewSupplier = new RoutedCommand();
        public RoutedCommand CommandNewCrew = new RoutedCommand();
        public RoutedCommand CommandEdit = new RoutedCommand();
        /// <summary>
        /// Multicast delegate of extra row conditions; Filter applies each attached delegate in
        /// turn, so a person must satisfy all of them.
        /// </summary>
        public Func<Person, bool> LambdaFilter { get; set; }

        /// <summary>
        /// Keeps only persons whose address-parent and contact-parent hashcodes are both null or
        /// empty, so persons linked to a parent by either hashcode are dropped.
        /// </summary>
        private static Func<Person, bool> DefaultFilterOnlyParentLess = (person) =>
        {
            return string.IsNullOrEmpty(person.AddressParentHashcode) && string.IsNullOrEmpty(person.ContactParentHashcode);
        };


        /// <summary>
        /// Null when nothing is selected or the grid does not exist yet; in multi-select mode this
        /// is only one of the selected rows.
        /// </summary>
        public Person SelectedPerson
        {
            get
            {
                return DataGridPersons?.SelectedItem as Person;
            }
        }

        /// <summary>
        /// Returns a new list built from the current selection, so changing the list does not
        /// change what the grid has selected.
        /// </summary>
        public List<Person> SelectedPersons 
        {
            get 
            {
                return DataGridPersons?.SelectedItems?.Cast<Person>().ToList();
            }
        }

        public PersonFilterUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must be called before Filter or any handler runs, since they all read the fields set
        /// here. A null personVariations list means plain persons and companies, leaving out
        /// addresses and contacts.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection, ITabManager tabManager, PersonType personType, DataGridSelectionMode selectionMode, List<PersonVariation> personVariations = null)
        {
            _dataCollection = dataCollection;
            _personType = personType;
            _tabManager = tabManager;
            _owner = owner;

            if (personVariations == null)
            {
                personVariations = new List<PersonVariation>()
                {
                    PersonVariation.Person,
                    PersonVariation.Company
                };
            }

            _personVariations = personVariations;

            // Each branch renders the columns for its type and then runs a first Filter; only the
            // crew branch shows and fills the skills combo box.
            if (_personType == PersonType.Customer)
            {
                InitializeDatagridCustomer();
            }
            else if (_personType == PersonType.Supplier)
            {
                InitializeDatagridSupplier();
            }
            else if (_personType == PersonType.Crew)
            {
                ComboBoxFilterSkills.Visibility = Visibility.Visible;
                ComboBoxFilterSkills.ItemsSource = _dataCollection.CrewSkillsCollection;
                InitializeDatagridCrew();
            }
            else if (_personType == PersonType.User)
            {
                InitializeDatagridAgent();
            }
            else if (personType == null)
            {
                InitializeDataGrid();
            }

            DataGridPersons.SelectionMode = selectionMode;
            // Offers only the groups defined for this person type, sorted by name.
            ComboBoxFilterGroup.ItemsSource = _dataCollection.GetPersonGroups(_personType).OrderBy(pg => pg.Name);
            // Appended after the type branch above has already run Filter, so that first fill
            // applies only delegates the caller set beforehand; every later Filter also hides
            // persons that have a parent.
            LambdaFilter += DefaultFilterOnlyParentLess;
            TextBoxFilterSearch.Focus();
            TranslateControls();
            // Binds CommandEdit on this control so the double-click handler and any element using
            // the command reach EditExecuted, gated by CanEdit.
            HandleCommandBindings();
        }

        /// <summary>
        /// Sets the tool tips of the reset and search buttons and the empty-result label text from
        /// translation keys resolved through the data collection.
        /// </summary>
        private void TranslateControls()
        {
            var translator = ControlTranslator.Instance(_dataCollection);
            translator.TranslateToolTipOfButton(ButtonReset, "ToolTipFilterResetButton");
            translator.TranslateToolTipOfButton(ButtonSearch, "ToolTipFilterSearchButton");
            translator.TranslateLabel(NoDataLabel, _dataCollection.GetTranslation("NoDataFound"));
        }

        private void HandleCommandBindings()
        {
            CommandBinding cmdEdit = new CommandBinding(CommandEdit, EditExecuted, CanEdit);

            this.CommandBindings.Add(cmdEdit);
        }

        /// <summary>
        /// Edit is allowed only with exactly one Person selected and only if the current user holds
        /// the EDIT right for that person's type: CUSTOMER, SUPPLIER, CREW, or AGENT for users. Any
        /// other person type leaves the command disabled.
        /// </summary>
        private void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridPersons.SelectedItems.Count == 1 && DataGridPersons.SelectedItem is Person person && (person.PersonType == PersonType.Customer && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "CUSTOMER", "EDIT") 
                                                                                                                       || person.PersonType == PersonType.Supplier && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "SUPPLIER", "EDIT") 
                                                                                                                       || person.PersonType == PersonType.Crew && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "CREW", "EDIT")
                                                                                                                       || person.PersonType == PersonType.User && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "AGENT", "EDIT"));
        }

        /// <summary>
        /// A single Address or Contact variation switches to the address or contact column set; any
        /// other list, such as two entries or one Person entry, uses the customer columns. Rows are
        /// then loaded and sorted ascending by Company.
        /// </summary>
        private void InitializeDatagridCustomer()
        {
            DataGridPersons.Columns.Clear();
            if (_personVariations.Count == 1 && _personVariations[0] == PersonVariation.Address)
            {
                DataGridControls.RenderDataGridColumns(DataGridPersons, _dataCollection.Configuration.AddressColumns, true);
            }
            else if (_personVariations.Count == 1 && _personVariations[0] == PersonVariation.Contact)
            {
                DataGridControls.RenderDataGridColumns(DataGridPersons, _dataCollection.Configuration.ContactColumns, true);
            }
            else
            {
                DataGridControls.RenderDataGridColumns(DataGridPersons, _dataCollection.Configuration.CustomerColumns, true);
            }

            Filter();
            DataGridPersons.Items.SortDescriptions.Add(new SortDescription("Company", ListSortDirection.Ascending));
        }


        /// <summary>
        /// Same column choice as the customer grid, with supplier columns as the fallback.
        /// </summary>
        private void InitializeDatagridSupplier()
        {
            DataGridPersons.Columns.Clear();

            if (_personVariations.Count == 1 && _personVariations[0] == PersonVariation.Address)
            {
                DataGridControls.RenderDataGridColumns(DataGridPersons, _dataCollection.Configuration.AddressColumns, true);
            }
            else if (_personVariations.Count == 1 && _personVariations[0] == PersonVariation.Contact)
            {
                DataGridControls.RenderDataGridColumns(DataGridPersons, _dataCollection.Configuration.ContactColumns, true);
            }
            else
            {
                DataGridControls.RenderDataGridColumns(DataGridPersons, _dataCollection.Configuration.SupplierColumns, true);
            }

            Filter();
            DataGridPersons.Items.SortDescriptions.Add(new SortDescription("Company", ListSortDirection.Ascending));
        }

        /// <summary>
        /// Same column choice as the customer grid, with crew columns as the fallback.
        /// </summary>
        private void InitializeDatagridCrew()
        {
            DataGridPersons.Columns.Clear();

            if (_personVariations.Count == 1 && _personVariations[0] == PersonVariation.Address)
            {
                DataGridControls.RenderDataGridColumns(DataGridPersons, _dataCollection.Configuration.AddressColumns, true);
            }
            else if (_personVariations.Count == 1 && _personVariations[0] == PersonVariation.Contact)
            {
                DataGridControls.RenderDataGridColumns(DataGridPersons, _dataCollection.Configuration.ContactColumns, true);
            }
            else
            {
                DataGridControls.RenderDataGridColumns(DataGridPersons, _dataCollection.Configuration.CrewColumns, true);
            }

            Filter();
            DataGridPersons.Items.SortDescriptions.Add(new SortDescription("Company", ListSortDirection.Ascending));
        }

        /// <summary>
        /// Same column choice as the customer grid; the fallback here is also the crew column set.
        /// </summary>
        private void InitializeDatagridAgent()
        {
            DataGridPersons.Columns.Clear();

            if (_personVariations.Count == 1 && _personVariations[0] == PersonVariation.Address)
            {
                DataGridControls.RenderDataGridColumns(DataGridPersons, _dataCollection.Configuration.AddressColumns, true);
            }
            else if (_personVariations.Count == 1 && _personVariations[0] == PersonVariation.Contact)
            {
                DataGridControls.RenderDataGridColumns(DataGridPersons, _dataCollection.Configuration.ContactColumns, true);
            }
            else
            {
                DataGridControls.RenderDataGridColumns(DataGridPersons, _dataCollection.Configuration.CrewColumns, true);
            }

            Filter();
            DataGridPersons.Items.SortDescriptions.Add(new SortDescription("Company", ListSortDirection.Ascending));
        }


        /// <summary>
        /// Used when no person type is given: always customer columns, whatever the variations are.
        /// </summary>
        private void InitializeDataGrid()
        {
            DataGridPersons.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGridPersons, _dataCollection.Configuration.CustomerColumns, true);
            DataGridPersons.Items.SortDescriptions.Add(new SortDescription("Company", ListSortDirection.Ascending));
            Filter();
        }

        /// <summary>
        /// Locks the search inputs: the text box becomes read-only while the group box and both
        /// buttons are disabled; the skills box is left unchanged.
        /// </summary>
        private void ToggleReadOnly(bool isReadOnly)
        {
            TextBoxFilterSearch.IsReadOnly = isReadOnly;
            ComboBoxFilterGroup.IsEnabled = !isReadOnly;
            ButtonReset.IsEnabled = !isReadOnly;
            ButtonSearch.IsEnabled = !isReadOnly;
        }

        /// <summary>
        /// Exceptions thrown by subscribers are logged instead of propagating out of the grid's
        /// event.
        /// </summary>
        private void DataGridPersons_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                Person_SelectionChanged?.Invoke(this, e);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Rebuilds the grid's rows on every call. The current selection is captured first so it
        /// can be re-applied to the newly loaded rows.
        /// </summary>
        public void Filter()
        {
            var previouslySelectedPersons = DataGridPersons.SelectedItems.Cast<Person>().ToList();
            IEnumerable<Person> persons = new List<Person>();
            int totalResults = 0;
            // Stays null unless the HideBlockedCustomers setting is on; only the customer and
            // supplier queries receive it.
            bool? hideBlocked = null;

            if (_dataCollection.IxriNoSettings.HideBlockedCustomers)
            {
                hideBlocked = false;
            }

            // Customer and supplier queries receive the variations list and current client
            // directly, with the selected group wrapped as a one-element list; the crew, user and
            // untyped queries are instead narrowed to the allowed variations in memory afterwards.
            if (_personType == PersonType.Customer)
            {
                persons = CustomerSqlFilter.Filter(_dataCollection,
                                                   TextBoxFilterSearch.Text,
                                                   filterColumn: null,
                                                   filterDetail: null,
                                                   ((PersonGroup)ComboBoxFilterGroup.SelectedItem).SingleObjectToList(),
                                                   hideBlocked,
                                                   _personVariations,
                                                   null,
                                                   _dataCollection.CurrentClient,
                                                   0,
                                                   out totalResults);
            }
            else if (_personType == PersonType.Supplier)
            {
                persons = SupplierSqlFilter.Filter(_dataCollection,
                                                   TextBoxFilterSearch.Text,
                                                   filterColumn: null,
                                                   filterDetail: null,
                                                   ((PersonGroup)ComboBoxFilterGroup.SelectedItem).SingleObjectToList(),
                                                   hideBlocked,
                                                   _personVariations,
                                                   null,
                                                   _dataCollection.CurrentClient,
                                                   0,
                                                   out totalResults);
            }
            else if (_personType == PersonType.Crew)
            {
                // The crew query also takes the selected skill; after a reset the cleared combo
                // box supplies null.
                persons = CrewSqlFilter.Filter(_dataCollection,
                                               TextBoxFilterSearch.Text,
                                               filterColumn: null,
                                               filterDetail: null,
                                               (PersonGroup)ComboBoxFilterGroup.SelectedItem,
                                               null,
                                               (CrewSkill)ComboBoxFilterSkills.SelectedItem,
                                               null,
                                               null,
                                               true).Where((p) => _personVariations.Contains(p.PersonVariation));
            }
            else if (_personType == PersonType.User)
            {
                // The user query ignores the group and skill boxes and uses only the search text.
                persons = PersonUserSqlFilter.Filter(_dataCollection,
                                                     TextBoxFilterSearch.Text,
                                                     filterColumn: null,
                                                     filterDetail: null).Where((p) => _personVariations.Contains(p.PersonVariation));
            }
            else if (_personType == null)
            {
                persons = PersonSqlFilter.Filter(_dataCollection,
                                                 TextBoxFilterSearch.Text,
                                                 filterColumn: null,
                                                 filterDetail: null,
                                                 (PersonGroup)ComboBoxFilterGroup.SelectedItem,
                                                 client: _dataCollection.CurrentClient).Where((p) => _personVariations.Contains(p.PersonVariation));
            }

            // Invoking a multicast delegate directly would return only the last delegate's result,
            // so each delegate from the invocation list is applied as its own Where, combining
            // them with AND. For example, a person with a ContactParentHashcode set fails the
            // default filter and is dropped even if the caller's delegate accepts it.
            if (LambdaFilter != null)
            {
                foreach (Func<Person, bool> lambda in LambdaFilter.GetInvocationList())
                {
                    persons = persons.Where(lambda).ToList();
                }
            }

            // Rows of any type the current user may not READ are removed, whichever query produced
            // them; the checks compare against the string values CUSTOMER, SUPPLIER, CREW and
            // USER.
            if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Customer, "READ"))
            {
                persons = persons.Where((p) => p.PersonType.Value != "CUSTOMER");
            }
            if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Supplier, "READ"))
            {
                persons = persons.Where((p) => p.PersonType.Value != "SUPPLIER");
            }
            if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Crew, "READ"))
            {
                persons = persons.Where((p) => p.PersonType.Value != "CREW");
            }
            if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.PersonUser, "READ"))
            {
                persons = persons.Where((p) => p.PersonType.Value != "USER");
            }

            // Materialized once here, so all pending Where clauses run a single time before the
            // rows are bound.
            DataGridControls.AssignDataToDataGrid(DataGridPersons, persons.ToList());

            // In Extended mode every previously selected person still present among the new rows
            // is selected again; in other modes only the first previous selection is restored, if
            // it is still listed.
            if (DataGridPersons.SelectionMode == DataGridSelectionMode.Extended)
            {
                foreach (Person previouslySelectedPerson in previouslySelectedPersons)
                {
                    if (previouslySelectedPerson is not null && DataGridPersons.Items.Contains(previouslySelectedPerson))
                    {
                        DataGridPersons.SelectedItems.Add(previouslySelectedPerson);
                    }
                }
            }
            else if (previouslySelectedPersons.FirstOrDefault() != null && DataGridPersons.Items.Contains(previouslySelectedPersons.FirstOrDefault()))
            {
                DataGridPersons.SelectedItem = previouslySelectedPersons.FirstOrDefault();
            }
        }

        /// <summary>
        /// Clears all three inputs before a single reload, so the query is constrained only by the
        /// variations, read rights and LambdaFilter.
        /// </summary>
        private void ButtonReset_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                TextBoxFilterSearch.Text = string.Empty;
                ComboBoxFilterGroup.SelectedItem = null;
                ComboBoxFilterSkills.SelectedItem = null;
                Filter();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonSearch_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Filter();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Changing the group reloads at once, unlike the search text, which waits for Return or
        /// the search button.
        /// </summary>
        private void ComboBoxFilterGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                Filter();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Only the Return key starts a query, so typing does not run one per keystroke.
        /// </summary>
        private void TextBoxFilterSearch_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    Filter();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Edits only when FindAncestor finds a DataGridRow for the element under the mouse, so
        /// double-clicks on headers or empty grid space do nothing.
        /// </summary>
        private void DataGridPersons_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.MouseDevice.DirectlyOver is FrameworkElement hitTestResult && hitTestResult.FindAncestor<DataGridRow>() != null)
                {
                    CommandEdit.Execute(null, null);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// e defaults to null so the method can also be called without command arguments; it reads
        /// the grid selection directly and ignores e.
        /// </summary>
        private void EditExecuted(object sender, ExecutedRoutedEventArgs e = null)
        {
            try
            {
                if (DataGridPersons.SelectedItem is Person selectedPerson)
                {
                    _tabManager.EditObject(_owner, _dataCollection, selectedPerson);
                    PersonChanged?.Invoke(this, selectedPerson);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
