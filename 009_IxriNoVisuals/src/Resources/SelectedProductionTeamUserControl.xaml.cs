/*
 * Keeps an editable list of contact persons for one production type of a process project and shows
 * it in a data grid. Initialize must run first: it stores the data collection, owner window and
 * production type, creates both working lists, translates the controls, binds the three routed
 * commands to their buttons and builds the grid columns. AugmentForm then loads the contacts of a
 * given team, or of a new empty team, into a working list. The choose, edit and remove commands
 * change that list and track dropped persons in a second list. The team itself is only changed
 * when Save applies both lists to it and adds it to the project.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static IxriNo.DataWarehouse.Controller.ExceptionLogExtensions;

namespace IxriNo.Visuals.Resources
{
    /// <summary>Interaction logic for SelectedProductionTeamUserControl.xaml</summary>
    public partial class SelectedProductionTeamUserControl : UserControl
    {
        #region Fields

        private DataCollection _dataCollection;
        private Window _owner;
        private Person _currentCustomer;
        private ProductionType _productionType;
        private ProductionTeam _productionTeam;
        /// <summary>
        /// Working list shown in the grid. Choose and remove change this list, not the team, until
        /// Save copies it into the team.
        /// </summary>
        private List<Person> _contacts;
        /// <summary>
        /// Persons dropped since loading. Save takes them out of the team's own contact list, and
        /// choosing a person again takes it back out of this list.
        /// </summary>
        private List<Person> _removedContacts;

        /// <summary>
        /// Set only through EnableReadOnlyForm. When true, the CanExecute handlers turn off all
        /// three commands.
        /// </summary>
        private bool _isReadOnly;

        #endregion Fields

        #region Constructor

        public SelectedProductionTeamUserControl()
        {
            InitializeComponent();
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Every other member reads the fields set here, so this must run before AugmentForm or any
        /// command. Calling it again starts both working lists empty.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection, ProductionType productionType)
        {
            _dataCollection = dataCollection;
            _owner = owner;
            _productionType = productionType;
            _contacts = new List<Person>();
            _removedContacts = new List<Person>();

            LabelTrade.Content = _productionType.Name;

            TranslationControls();
            HandleCommandBindings();
            InitializeDataGridContacts();
        }

        private void InitializeDataGridContacts()
        {
            DataGridControls.RenderDataGridColumns(DataGridContacts, _dataCollection.Configuration.SelectedProductionTeamContactColumns);
        }

        public void AugmentForm(Person currentCustomer, ProductionTeam productionTeam)
        {
            _currentCustomer = currentCustomer;
            _productionTeam = productionTeam;

            // A null team is replaced by a new one of this control's production type, so the
            // working list and Save always have a team to work on.
            if (productionTeam == null)
            {
                _productionTeam = new ProductionTeam();
                _productionTeam.ProductionType = _productionType;
            }

            // ToList builds a separate list, so adding or removing rows in the grid leaves the
            // team's PersonContacts untouched until Save.
            _contacts = _productionTeam.PersonContacts.ToList();

            RerenderDataGridContacts();
        }

        public void AugmentCurrentCustomer(Person currentCustomer)
        {
            // A changed customer number moves all current contacts to the removed list and empties
            // the working list, so contacts picked for one customer are not kept for another. With
            // no previous customer the left side is null, so any non-null new customer number
            // counts as a change.
            if (_currentCustomer?.CustomerNumber != currentCustomer.CustomerNumber)
            {
                _removedContacts.AddUniqueRange(_contacts);
                _contacts.Clear();
            }

            _currentCustomer = currentCustomer;
        }

        private void TranslationControls()
        {
            var controlTranslator = ControlTranslator.Instance(_dataCollection);

            controlTranslator.TranslateLabel(NoDataLabel, "NoDataFound");

            controlTranslator.TranslateButton(ButtonChoose, "ButtonChoose");
            controlTranslator.TranslateButton(ButtonEdit, "ButtonEdit");
            controlTranslator.TranslateButton(ButtonRemove, "ButtonRemove");
        }

        public void EnableReadOnlyForm(bool isReadOnly)
        {
            _isReadOnly = isReadOnly;
        }

        #endregion Methods

        #region Commands

        public RoutedCommand CommandChooseContact = new RoutedCommand();

        /// <summary>
        /// Each public RoutedCommand is bound on this control with its Executed and CanExecute
        /// handlers and set as the Command of its button. The buttons are then enabled or disabled
        /// by those CanExecute handlers.
        /// </summary>
        private void HandleCommandBindings()
        {
            CommandBinding cbChoosePersonContact = new CommandBinding(CommandChooseContact, CommandChooseContact_Executed, CommandChooseContact_CanExecute);
            this.CommandBindings.Add(cbChoosePersonContact);
            ButtonChoose.Command = CommandChooseContact;

            CommandBinding cbEditPersonContact = new CommandBinding(CommandEditContact, CommandEditContact_Executed, CommandEditContact_CanExecute);
            this.CommandBindings.Add(cbEditPersonContact);
            ButtonEdit.Command = CommandEditContact;

            CommandBinding cbRemovePersonContact = new CommandBinding(CommandRemoveContact, CommandRemoveContact_Executed, CommandRemoveContact_CanExecute);
            this.CommandBindings.Add(cbRemovePersonContact);
            ButtonRemove.Command = CommandRemoveContact;
        }

        private void CommandChooseContact_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Choosing needs no selection, only an editable form and the READ right on the
            // Customer container.
            e.CanExecute = !_isReadOnly &&
                UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask,
                UserRightContainer.Customer, "READ");
        }

        private void CommandEditContact_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Editing needs exactly one selected row and the EDIT right on Customer. With two or
            // more rows selected the button stays disabled.
            e.CanExecute = !_isReadOnly &&
                DataGridContacts.SelectedItems != null &&
                DataGridContacts.SelectedItems.Count == 1 &&
                UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask,
                UserRightContainer.Customer, "EDIT");
        }

        private void CommandRemoveContact_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Removing checks no user right, only an editable form and at least one selected row.
            e.CanExecute = !_isReadOnly &&
                DataGridContacts.SelectedItems != null &&
                DataGridContacts.SelectedItems.Count > 0;
        }

        private void CommandChooseContact_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The chooser is limited to these three person variations.
                var filters = new List<PersonVariation>();
                filters.Add(PersonVariation.Person);
                filters.Add(PersonVariation.Contact);
                filters.Add(PersonVariation.Company);

                var personChooseManager = Di.Get<Models.IPersonChooseManager>();
                var handler = personChooseManager.CreateNewPersonChooseHandler(this._dataCollection, null, filters, null, null, true);
                handler.LambdaFilter = null;
                handler.Filter();
                handler.Owner = _owner;
                handler.ShowDialog();

                if (handler.Saved)
                {
                    // Newly chosen persons are first taken out of the removed list, so Save does
                    // not strip them from the team again. Example: B was removed and is then
                    // chosen again, so B leaves the removed list and returns to the working list.
                    _removedContacts.RemoveAll(c => handler.SelectedPersons.Contains(c));
                    _contacts.AddUniqueRange(handler.SelectedPersons);
                    RerenderDataGridContacts();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        public RoutedCommand CommandEditContact = new RoutedCommand();

        private void CommandEditContact_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The selected Person object itself is handed to the person dialog. The working
                // list keeps the same entries, and the grid is only redrawn to show the saved
                // values.
                var person = DataGridContacts.SelectedItem as Person;

                if (person != null)
                {
                    var personHandlerManager = Di.Get<Models.IPersonHandlerManager>();
                    var handler = personHandlerManager.CreateNewPersonHandler(this._dataCollection, person.PersonType, person, false);
                    handler.Owner = _owner;
                    handler.ShowDialog();

                    if (handler.Saved)
                    {
                        RerenderDataGridContacts();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        public RoutedCommand CommandRemoveContact = new RoutedCommand();

        private void CommandRemoveContact_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Each selected person moves from the working list to the removed list. OfType
                // skips any selected item that is not a Person.
                foreach (var selectedItem in DataGridContacts.SelectedItems.OfType<Person>())
                {
                    _contacts.Remove(selectedItem);
                    _removedContacts.AddUnique(selectedItem);
                }

                RerenderDataGridContacts();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion Commands

        #region Customer Contact

        private void DataGridContacts_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DirectlyOver is the element under the mouse. Its nearest DataGridRow ancestor
                // tells whether the double click hit a row.
                var inputElement = e.MouseDevice.DirectlyOver;

                if (inputElement != null && inputElement is FrameworkElement frameworkElement)
                {
                    // A double click on a row opens edit when edit is allowed. A double click
                    // anywhere else, or on a row while edit is not allowed, falls back to choosing
                    // new contacts, provided choosing is allowed.
                    if (frameworkElement.FindAncestor<DataGridRow>() != null && CommandEditContact.CanExecute(null, this))
                    {
                        CommandEditContact.Execute(null, this);
                    }
                    else if (CommandChooseContact.CanExecute(null, this))
                    {
                        CommandChooseContact.Execute(null, this);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void RerenderDataGridContacts()
        {
            // Assigning the same list instance again would not count as a new value. Clearing
            // ItemsSource first makes the grid rebuild its rows from the current contents of
            // _contacts.
            DataGridContacts.ItemsSource = null;
            DataGridContacts.ItemsSource = _contacts;
        }

        #endregion Customer Contact

        #region Validation

        /// <summary>
        /// Applies the working state to the team and always returns true. Example: the team had A
        /// and B, and the user removed B and chose C, so B is dropped, the working list A and C is
        /// merged in, and the contacts become A and C. The team is then added to the project's
        /// ProductionTeams.
        /// </summary>
        public bool Save(ProcessProject processProject)
        {
            // Covers Save being called without a prior AugmentForm.
            if (_productionTeam == null)
            {
                _productionTeam = new ProductionTeam();
                _productionTeam.ProductionType = _productionType;
            }

            _productionTeam.PersonContacts.RemoveAll(pc => _removedContacts.Contains(pc));
            _productionTeam.PersonContacts.AddUniqueRange(_contacts);

            processProject.ProductionTeams.AddUnique(_productionTeam);

            return true;
        }

        #endregion Validation
    }
}
