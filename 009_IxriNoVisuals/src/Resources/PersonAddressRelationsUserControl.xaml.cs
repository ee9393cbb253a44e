/*
 * A WPF user control lists a person's address relations in a data grid and lets the user create,
 * edit, pick, delete or unlink address persons through buttons, a context menu, the Delete key and
 * double-click, all routed through five commands. Changes stay in memory: created or edited
 * persons collect in _newPersons, deleted ones in _removedPersons, and dropped relations in
 * RemovedPersonAddressRelations, until Save writes them. Initialize must run before any command
 * can fire, and AugmentForm must set Person before any handler runs, because every dialog reads
 * Person.PersonClients. Read-only mode is enforced mainly through the CanExecute handlers bound to
 * the commands.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.ContextMenu;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaktionslogik für PersonAddressRelationsUserControl.xaml
    /// </summary>
    public partial class PersonAddressRelationsUserControl : UserControl
    {
        /// <summary>
        /// Backing field for the relation list; the property setter rebinds the grid whenever the
        /// collection object is replaced.
        /// </summary>
        ObservableCollection<PersonAddressRelation> _PersonAddressRelations;
        public ObservableCollection<PersonAddressRelation> PersonAddressRelations
        {
            get
            {
                return _PersonAddressRelations;
            }
            set
            {
                _PersonAddressRelations = value;
                // The constructor calls this setter after InitializeComponent, so DataGrid already
                // exists when RefreshDataGrid assigns the ItemsSource.
                RefreshDataGrid();
            }
        }
        /// <summary>
        /// Holds relations taken out of the grid by both Delete and Remove; Save copies it back
        /// onto Person only for companies.
        /// </summary>
        public ObservableCollection<PersonAddressRelation> RemovedPersonAddressRelations { get; set; }
        /// <summary>
        /// Persons saved from the new or edit dialog; Save stores each one and then enqueues it as
        /// Sync or New.
        /// </summary>
        private List<Person> _newPersons = new List<Person>();
        /// <summary>
        /// Child persons of relations removed with Delete; Save deletes them and removes them
        /// through PersonStoringController, which Remove never does.
        /// </summary>
        private List<Person> _removedPersons = new List<Person>();
        private DataWarehouse.DataCollection _dataCollection;
        Window _owner;
        IPersonHandlerManager _personHandlerManager;
        IPersonChooseManager _personChooseManager;
        ITabManager _tabManager;

        /// <summary>
        /// Set by AugmentForm; the handlers use Person.PersonType for the address dialogs and the
        /// Parent of new relations.
        /// </summary>
        public Person Person { get; set; }
        /// <summary>
        /// Read only by the select dialog, while the new and edit dialogs use Person.PersonType
        /// instead.
        /// </summary>
        public PersonType PersonType { get; set; }

        public PersonAddressRelationsUserControl()
        {
            InitializeComponent();
            PersonAddressRelations = new ObservableCollection<PersonAddressRelation>();
            RemovedPersonAddressRelations = new ObservableCollection<PersonAddressRelation>();
        }

        /// <summary>
        /// Call once: HandleCommandBindings uses Dictionary.Add with fixed keys, so a second call
        /// would throw on the duplicate key. _dataCollection is assigned first because translation,
        /// column rendering and the context menu all read it.
        /// </summary>
        public void Initialize(
            DataWarehouse.DataCollection dataCollection,
            Window owner,
            IPersonHandlerManager personHandlerManager,
            IPersonChooseManager personChooseManager,
            ITabManager tabManager)
        {
            _dataCollection = dataCollection;
            _owner = owner;
            _personHandlerManager = personHandlerManager;
            _personChooseManager = personChooseManager;
            _tabManager = tabManager;
            HandleTranslation();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.PersonAddressRelationColumns, true, 0);
            HandleCommandBindings();
        }

        public void AugmentForm(Person person)
        {
            // Items are appended to the existing collections, not swapped in, so calling this
            // twice lists each relation twice; the grid shows them because it is bound to the same
            // ObservableCollection.
            Person = person;
            foreach (var personAddressRelation in person.PersonAddressRelations)
            {
                PersonAddressRelations.Add(personAddressRelation);
            }
            foreach (var personAddressRelation in person.RemovedPersonAddressRelations)
            {
                RemovedPersonAddressRelations.Add(personAddressRelation);
            }
        }

        public void Save()
        {
            // Persons are written before the controller is notified, so the IsStored check below
            // sees the state after storing.
            StoringHelper.StoreStorables(_newPersons);
            StoringHelper.DeleteStorables(_removedPersons);
            foreach (var person in _newPersons)
            {
                // Wenn die Resource bereits gespeichert wurde muss der Server angewiesen werden die Resource neu zu laden.
                if (person.IsStored)
                {
                    PersonStoringController.Enqueue(_dataCollection, EditMode.Sync,person.PersonType, person, null);
                }
                else
                {
                    PersonStoringController.Enqueue(_dataCollection, EditMode.New, person.PersonType, person, null);
                }
            }
            // Only persons removed through Delete reach this loop; relations unlinked with Remove
            // leave their person untouched.
            foreach (var person in _removedPersons)
            {
                PersonStoringController.RemovePerson(_dataCollection, person);
            }
            // For any other variation, Person keeps its own relation lists and the grid changes
            // are not copied back.
            if (Person.PersonVariation == PersonVariation.Company)
            {
                Person.PersonAddressRelations = PersonAddressRelations.ToList<PersonAddressRelation>();
                Person.RemovedPersonAddressRelations = RemovedPersonAddressRelations.ToList<PersonAddressRelation>();
            }
        }

        private void HandleTranslation()
        {
            CultureControls.InitializeCulture(_dataCollection);
            ControlTranslator controlTranslator = ControlTranslator.Instance(_dataCollection);
            controlTranslator.TranslateButton(ButtonNew, "ButtonNew");
            controlTranslator.TranslateButton(ButtonEdit, "ButtonEdit");
            controlTranslator.TranslateButton(ButtonDelete, "ButtonDelete");
            controlTranslator.TranslateButton(ButtonSelect, "ButtonSelect");
            controlTranslator.TranslateButton(ButtonRemove, "ButtonRemove");

            ButtonNew.ToolTip = controlTranslator.TranslateCode("ToolTipButtonNew");
            ButtonDelete.ToolTip = controlTranslator.TranslateCode("ToolTipButtonDelete");
            // Unlike the button texts, this label is read straight from the configured translation
            // collection.
            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }

        public bool IsReadOnly { get; private set; }
        private string _readOnlyMessage;

        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            // The CanExecute handlers read IsReadOnly, so the command-bound buttons and menu items
            // follow it on the next command requery.
            IsReadOnly = isReadOnly;
            _readOnlyMessage = readOnlyMessage;
            // Delete and New are disabled directly as well; Edit, Select and Remove depend on
            // CanExecute alone.
            ButtonDelete.IsEnabled = !isReadOnly;
            ButtonNew.IsEnabled = !isReadOnly;
        }

        private void ButtonNewPerson_Click(object sender, ExecutedRoutedEventArgs e = null)
        {
            try
            {
                // The client passed to the dialog is the client of Person's first PersonClients
                // entry, or null when Person has none.
                var addressHandler = new AddressHandler(_dataCollection, Person.PersonType, PersonVariation.Address, _personChooseManager, true, false, null, Person.PersonClients.Select(c => c.Client).FirstOrDefault(),true);
                addressHandler.Owner = _owner;
                addressHandler.ShowDialog();
                // A cancelled dialog adds nothing, but the grid is still refreshed below.
                if (addressHandler.Saved)
                {
                    // The new person is stored in Save, not here, so closing the form without Save
                    // discards it.
                    _newPersons.Add(addressHandler.CurrentStorable);
                    var personAddressRelation = new PersonAddressRelation();
                    personAddressRelation.Parent = Person;
                    personAddressRelation.Child = addressHandler.CurrentStorable;
                    // The relation is built in memory with Person as parent and the new address as
                    // child.
                    personAddressRelation.IsLoaded = true;
                    PersonAddressRelations.Add(personAddressRelation);
                }
                RefreshDataGrid();
            }
            catch (Exception ex)
            {
                // Any exception is logged and swallowed, so a failed dialog leaves the lists as
                // they were before the failing step.
                ex.Log();
            }
        }

        private void ButtonEditPerson_Click(object sender, ExecutedRoutedEventArgs e = null)
        {
            try
            {
                // With no selection the command does nothing; the double-click path relies on this
                // check because it bypasses CanEditPerson.
                if (DataGrid.SelectedItem != null)
                {
                    var addressHandler = new AddressHandler(_dataCollection, Person.PersonType, _personChooseManager, ((PersonAddressRelation)DataGrid.SelectedItem).Child, true, false, null, Person.PersonClients.Select(c => c.Client).FirstOrDefault(),true);
                    addressHandler.Owner = _owner;
                    addressHandler.ShowDialog();
                    if (addressHandler.Saved)
                    {
                        // The relation already points at the edited child, so only the person is
                        // queued for storing; the relation list does not change.
                        _newPersons.Add(addressHandler.CurrentStorable);
                        RefreshDataGrid();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonDeletePerson_Click(object sender, ExecutedRoutedEventArgs e = null)
        {
            try
            {
                if (DataGrid.SelectedItem != null)
                {
                    // The confirmation dialog runs first; the selected item is read only after it
                    // closes.
                    var result = PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.PersonAddressRelation.DisplayName);
                    var personAddressRelation = DataGrid.SelectedItem as PersonAddressRelation;
                    if (result == MessageBoxResult.OK)
                    {
                        // Delete discards the child person too, whereas Remove only unlinks it;
                        // IsDeleted is not set on the relation here.
                        _removedPersons.Add(personAddressRelation.Child);
                        RemovedPersonAddressRelations.Add(personAddressRelation);
                        PersonAddressRelations.Remove(personAddressRelation);
                        RefreshDataGrid();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonSelectPerson_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The chooser is restricted to the Address variation and to the first client of
                // Person, if any.
                var personChooseHandler = _personChooseManager.CreateNewPersonChooseHandler(_dataCollection, PersonType, new List<PersonVariation> { PersonVariation.Address },
                    Person.PersonClients.Select(c => c.Client).FirstOrDefault()
                    );
                personChooseHandler.Owner = _owner;
                personChooseHandler.ShowDialog();
                // A picked person is not added to _newPersons, so Save neither stores nor enqueues
                // it; only the new relation refers to it.
                if (personChooseHandler.Saved)
                {
                    var personAddressRelation = new PersonAddressRelation();
                    personAddressRelation.Parent = Person;
                    personAddressRelation.Child = personChooseHandler.CurrentPerson;
                    personAddressRelation.IsLoaded = true;
                    PersonAddressRelations.Add(personAddressRelation);
                }
                RefreshDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonRemovePerson_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGrid.SelectedItem != null)
                {
                    var result = PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.PersonAddressRelation.DisplayName);
                    if (result == MessageBoxResult.OK)
                    {
                        var personAddressRelation = (PersonAddressRelation)DataGrid.SelectedItem;
                        // The relation is flagged as deleted but its child person is kept, unlike
                        // in the Delete handler.
                        personAddressRelation.IsDeleted = true;
                        RemovedPersonAddressRelations.Add(personAddressRelation);
                        PersonAddressRelations.Remove(personAddressRelation);
                        RefreshDataGrid();
                    }
                }
                RefreshDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        public void RefreshDataGrid()
        {
            // Reassigning the ItemsSource keeps the grid bound to whichever collection the
            // property currently holds.
            DataGrid.ItemsSource = PersonAddressRelations;
            // Refresh redraws the rows so changes made to an existing child in the edit dialog
            // become visible.
            DataGrid.Items.Refresh();
        }

        /// <summary>
        /// ResourcesContextMenu receives the commands under these keys when the context menu is
        /// built.
        /// </summary>
        public Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();

        public RoutedCommand CommandNewPerson = new RoutedCommand();
        public RoutedCommand CommandEditPerson = new RoutedCommand();
        public RoutedCommand CommandDeletePerson = new RoutedCommand();
        public RoutedCommand CommandSelectPerson = new RoutedCommand();
        public RoutedCommand CommandRemovePerson = new RoutedCommand();
        ResourcesContextMenu _contextMenu;

        /// <summary>
        /// Initializes the command bindings and their new commands that are attached to the data grid and the buttons. They are also stored in a dictionary.
        /// The dictionary is given to the handler. Furthermore the context menu is created and assigned to the data grid.
        /// </summary>
        private void HandleCommandBindings()
        {
            // Each binding pairs an Executed handler with a CanExecute handler that checks
            // IsReadOnly and, where a row is needed, the grid selection.
            CommandBinding commandBinding1 = new CommandBinding(CommandNewPerson, ButtonNewPerson_Click, CanCreatePerson);
            CommandBindings.Add(commandBinding1);
            _commandCollection.Add("CommandNew", CommandNewPerson);

            CommandBinding commandBinding2 = new CommandBinding(CommandEditPerson, ButtonEditPerson_Click, CanEditPerson);
            CommandBindings.Add(commandBinding2);
            _commandCollection.Add("CommandEdit", CommandEditPerson);

            CommandBinding commandBinding3 = new CommandBinding(CommandDeletePerson, ButtonDeletePerson_Click, CanDeletePerson);
            CommandBindings.Add(commandBinding3);
            _commandCollection.Add("CommandDelete", CommandDeletePerson);

            // Pressing Delete in the grid runs the delete command, which also discards the child
            // person, not the milder remove command.
            Auxiliaries.AddKeyGesture(DataGrid, System.Windows.Input.Key.Delete, System.Windows.Input.ModifierKeys.None, this.CommandDeletePerson);

            CommandBinding commandBinding4 = new CommandBinding(CommandSelectPerson, ButtonSelectPerson_Click, CanSelectPerson);
            CommandBindings.Add(commandBinding4);
            _commandCollection.Add("CommandSelect", CommandSelectPerson);

            CommandBinding commandBinding5 = new CommandBinding(CommandRemovePerson, ButtonRemovePerson_Click, CanRemovePersonAddressRelation);
            CommandBindings.Add(commandBinding5);
            _commandCollection.Add("CommandRemove", CommandRemovePerson);
            // The menu is built only after all five commands are in the dictionary, so it receives
            // all of them.
            _contextMenu = new ResourcesContextMenu(_dataCollection, _commandCollection);

            // The context menu is created with this control as its argument.
            DataGrid.ContextMenu = _contextMenu.GetContextMenu(this);

            // Once each button has a command, its IsEnabled state follows the matching CanExecute
            // handler.
            ButtonNew.Command = CommandNewPerson;
            ButtonEdit.Command = CommandEditPerson;
            ButtonDelete.Command = CommandDeletePerson;
            ButtonSelect.Command = CommandSelectPerson;
            ButtonRemove.Command = CommandRemovePerson;
        }

        private void CanCreatePerson(object sender, CanExecuteRoutedEventArgs e)
        {
            // Creating a new address needs no selection, only a writable form.
            e.CanExecute = !IsReadOnly;
        }

        private void CanEditPerson(object sender, CanExecuteRoutedEventArgs e)
        {
            // Edit needs at least one selected row; the handler then uses only SelectedItem.
            e.CanExecute = !IsReadOnly && DataGrid.SelectedItems.Count > 0;
        }

        private void CanDeletePerson(object sender, CanExecuteRoutedEventArgs e)
        {
            // The same selection rule also gates the Delete key gesture, since it invokes this
            // command.
            e.CanExecute = !IsReadOnly && DataGrid.SelectedItems.Count > 0;
        }

        private void CanSelectPerson(object sender, CanExecuteRoutedEventArgs e)
        {
            // Picking an existing address, like creating one, needs no selected row.
            e.CanExecute = !IsReadOnly;
        }

        private void CanRemovePersonAddressRelation(object sender, CanExecuteRoutedEventArgs e)
        {
            // Removing a relation needs a selected row, as Edit and Delete do.
            e.CanExecute = !IsReadOnly && DataGrid.SelectedItems.Count > 0;
        }

        /// <summary>
        /// When the data grid is selected and a double click is executed the ButtonEditPersonClick method is called.
        /// The edit window of the selected person opens.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGrid_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // The edit handler is called directly with null event args, so this IsReadOnly
                // check takes the place of CanEditPerson, and the handler checks the selection
                // itself.
                if (!IsReadOnly)
                {
                    ButtonEditPerson_Click(sender);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
