/*
 * A WPF control that lists a person's contact relations in a DataGrid and lets the user create,
 * edit, delete, attach or detach contact persons. Initialize must run before the commands work: it
 * wires the translations, the grid columns, the command bindings and the context menu. AugmentForm
 * loads the relations of the edited person. Each edit happens in memory: new or edited contacts go
 * into _newPersons, deleted contacts into _removedPersons, and detached relations into
 * RemovedPersonContactRelations. Save then writes those persons through StoringHelper and
 * PersonStoringController, and copies the relation lists back onto the person only when it is a
 * company.
 */
using IxriNo.DataWarehouse;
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
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for PersonContactRelationsUserControl.xaml
    /// </summary>
    public partial class PersonContactRelationsUserControl : UserControl
    {
        /// <summary>
        /// Contacts created or edited through ContactHandler, waiting for Save. Each successful
        /// edit appends the person again, so the same person can appear here more than once.
        /// </summary>
        List<Person> _newPersons = new List<Person>();
        /// <summary>
        /// Contact persons chosen for deletion through the delete command. Save deletes them, while
        /// the remove command leaves the person untouched.
        /// </summary>
        List<Person> _removedPersons = new List<Person>();

        ObservableCollection<PersonContactRelation> _PersonContactRelations;
        /// <summary>
        /// Replacing the collection rebinds the grid right away, because the setter calls
        /// RefreshDataGrid.
        /// </summary>
        public ObservableCollection<PersonContactRelation> PersonContactRelations
        {
            get { return _PersonContactRelations; }
            set
            {
                _PersonContactRelations = value;
                RefreshDataGrid();
            }
        }

        /// <summary>
        /// Relations taken off the grid by the delete or remove commands. Save hands them to the
        /// person so the caller can process them.
        /// </summary>
        public ObservableCollection<PersonContactRelation> RemovedPersonContactRelations { get; set; }

        public Person Person { get; set; }
        public PersonType PersonType { get; set; }

        DataCollection _dataCollection;

        Window _owner;
        IPersonHandlerManager _personHandlerManager;
        IPersonChooseManager _personChooseManager;
        ICallingHandlerManager _callingHandlerManager;
        ITabManager _tabManager;

        string _readOnlyMessage;

        /// <summary>
        /// A simple dictionary to remember the commands.
        /// </summary>
        public Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();

        /// <summary>
        /// These command instances are bound to the control's handlers in HandleCommandBindings and
        /// then shared by the buttons, the context menu and the Delete key.
        /// </summary>
        public RoutedCommand CommandNewPerson = new RoutedCommand();
        public RoutedCommand CommandEditPerson = new RoutedCommand();
        public RoutedCommand CommandDeletePerson = new RoutedCommand();
        public RoutedCommand CommandSelectPerson = new RoutedCommand();
        public RoutedCommand CommandRemovePerson = new RoutedCommand();


        ResourcesContextMenu _contextMenu;

        public PersonContactRelationsUserControl()
        {
            // The grid must exist before the PersonContactRelations setter runs, since that setter
            // calls RefreshDataGrid, which uses DataGrid.
            InitializeComponent();

            PersonContactRelations = new ObservableCollection<PersonContactRelation>();
            RemovedPersonContactRelations = new ObservableCollection<PersonContactRelation>();
        }

        /// <summary>
        /// Stores the services used by the dialogs and builds the UI plumbing. Call it only once
        /// per instance, because HandleCommandBindings adds fixed keys to _commandCollection, and
        /// Dictionary.Add throws on a duplicate key.
        /// </summary>
        public void Initialize(DataCollection dataCollection, Window owner, IPersonHandlerManager personHandlerManager, IPersonChooseManager personChooseManager, ICallingHandlerManager callingHandlerManager, ITabManager tabManager)
        {
            _dataCollection = dataCollection;
            _owner = owner;
            _personHandlerManager = personHandlerManager;
            _personChooseManager = personChooseManager;
            _callingHandlerManager = callingHandlerManager;
            _tabManager = tabManager;

            HandleTranslation();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.PersonContactRelationColumns, true);
            HandleCommandBindings();
        }



        /// <summary>
        /// Appends to the current collections and does not clear them. Called on a fresh control,
        /// the grid ends up with exactly the person's relations.
        /// </summary>
        public void AugmentForm(Person person)
        {
            Person = person;

            foreach (var personContactRelation in person.PersonContactRelations)
            {
                PersonContactRelations.Add(personContactRelation);
            }

            foreach (var removedRelation in person.RemovedPersonContactRelations)
            {
                RemovedPersonContactRelations.Add(removedRelation);
            }
        }



        /// <summary>
        /// Person must be set, by AugmentForm or directly, because the company check dereferences
        /// it.
        /// </summary>
        public void Save()
        {
            // Storing happens first, so the IsStored check below sees the state after this call. A
            // person that got stored is queued as Unchanged, and one that did not is queued as
            // New.
            StoringHelper.StoreStorables(_newPersons);
            StoringHelper.DeleteStorables(_removedPersons);

            foreach (var newPerson in _newPersons)
            {
                if (newPerson.IsStored)
                {
                    PersonStoringController.Enqueue(_dataCollection, EditMode.Unchanged, newPerson.PersonType, newPerson);
                }
                else
                {
                    PersonStoringController.Enqueue(_dataCollection, EditMode.New, newPerson.PersonType, newPerson);
                }
            }

            // Only persons deleted through the delete command end up here. Detached relations
            // leave the person itself alone.
            foreach (var removedPerson in _removedPersons)
            {
                PersonStoringController.RemovePerson(_dataCollection, removedPerson);
            }


            // Only company persons receive the edited lists. For any other variation the changes
            // stay inside this control.
            if (Person.PersonVariation == PersonVariation.Company)
            {
                Person.PersonContactRelations = PersonContactRelations.ToList();
                Person.RemovedPersonContactRelations = RemovedPersonContactRelations.ToList();
            }
        }


        #region HandleForm


        /// <summary>
        /// Sets up the culture before fetching the translator, so the button labels, the tooltips
        /// and the empty-grid label come out in the configured language.
        /// </summary>
        private void HandleTranslation()
        {
            CultureControls.InitializeCulture(_dataCollection);

            var controlTranslator = ControlTranslator.Instance(_dataCollection);

            controlTranslator.TranslateButton(ButtonNew, "ButtonNew");
            controlTranslator.TranslateButton(ButtonEdit, "ButtonEdit");
            controlTranslator.TranslateButton(ButtonDelete, "ButtonDelete");
            controlTranslator.TranslateButton(ButtonSelect, "ButtonSelect");
            controlTranslator.TranslateButton(ButtonRemove, "ButtonRemove");

            ButtonNew.ToolTip = controlTranslator.TranslateCode("ToolTipButtonNew");
            ButtonDelete.ToolTip = controlTranslator.TranslateCode("ToolTipButtonDelete");
            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }


        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Only the New and Delete buttons are switched here. Edit, Select and Remove are disabled
        /// through their CanExecute handlers, which read IsReadOnly.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;
            _readOnlyMessage = readOnlyMessage;

            ButtonDelete.IsEnabled = !isReadOnly;
            ButtonNew.IsEnabled = !isReadOnly;        
        }


        #endregion


        #region General UI stuff


        /// <summary>
        /// Opens a modal contact dialog for the current person's type. If the user saves, the new
        /// contact is queued for storing and linked to Person through a new relation marked as
        /// loaded.
        /// </summary>
        private void ButtonNewPerson_Click(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var contactHandler = new ContactHandler(_dataCollection, Person.PersonType, _callingHandlerManager, _personChooseManager);
                contactHandler.Owner = _owner;
                // Preselects the parent person's default UI language as the new contact's document
                // language.
                contactHandler.PersonHandlerGeneralContactUserControl.DocumentLanguageComboBox.SelectedItem = Person.DefaultUILanguage;
                contactHandler.ShowDialog();

                if(contactHandler.Saved)
                {
                    _newPersons.Add(contactHandler.CurrentStorable);

                    PersonContactRelation newPersonContactRelation = new PersonContactRelation();
                    newPersonContactRelation.Parent = Person;
                    newPersonContactRelation.Child = contactHandler.CurrentStorable;
                    newPersonContactRelation.IsLoaded = true;

                    PersonContactRelations.Add(newPersonContactRelation);
                }
               
                // Runs even when the dialog was cancelled, so the grid only rebinds in that case.
                RefreshDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Edits the child of the selected relation in a modal dialog. The relation itself stays
        /// unchanged; only the edited person is queued for storing. Public, and also reached by
        /// double-click with null event args, which this method never reads.
        /// </summary>
        public void ButtonEditPerson_Click(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DataGrid.SelectedItem != null)
                {
                    var contactHandler = new ContactHandler(_dataCollection, Person.PersonType, _callingHandlerManager, _personChooseManager, ((PersonContactRelation)DataGrid.SelectedItem).Child);
                    contactHandler.Owner = _owner;
                    contactHandler.ShowDialog();

                    if(contactHandler.Saved)
                    {
                        _newPersons.Add(contactHandler.CurrentStorable);
                        RefreshDataGrid();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Deletes the selected contact person itself. After OK, the child is queued for deletion
        /// and the relation moves from the grid to the removed list.
        /// </summary>
        private void ButtonDeletePerson_Click(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if(DataGrid.SelectedItem != null)
                {
                    var result = PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.PersonContactRelation.DisplayName);
                    // The cast happens before the answer is checked. It is only used when the user
                    // confirms with OK.
                    PersonContactRelation personResourceRelation = DataGrid.SelectedItem as PersonContactRelation;
                    

                    if (result == MessageBoxResult.OK)
                    {
                        // Unlike the remove command, this path does not set IsDeleted on the
                        // relation.
                        _removedPersons.Add(personResourceRelation.Child);
                        RemovedPersonContactRelations.Add(personResourceRelation);

                        PersonContactRelations.Remove(personResourceRelation);
                        RefreshDataGrid();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Attaches an existing person chosen from a picker limited to the Contact variation. The
        /// picker filters by this control's PersonType property, while the new-contact dialog uses
        /// Person.PersonType.
        /// </summary>
        private void ButtonSelectPerson_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var personChooseHandler = _personChooseManager.CreateNewPersonChooseHandler(_dataCollection, PersonType, new List<PersonVariation>() { PersonVariation.Contact });

                personChooseHandler.Owner = _owner;
                personChooseHandler.ShowDialog();

                if (personChooseHandler.Saved)
                {
                    PersonContactRelation newPersonContactRelation = new PersonContactRelation();
                    
                    newPersonContactRelation.Parent = Person;
                    newPersonContactRelation.Child = personChooseHandler.CurrentPerson;
                    newPersonContactRelation.IsLoaded = true;
                    PersonContactRelations.Add(newPersonContactRelation);
                }

                RefreshDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
         
        }

        /// <summary>
        /// Detaches the selected relation without deleting the person. The selection check comes
        /// first, so the confirmation dialog only appears when a row is selected.
        /// </summary>
        private void ButtonRemovePerson_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGrid.SelectedItem != null && PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.PersonContactRelation.DisplayName) == MessageBoxResult.OK)
                {
                    PersonContactRelation personContactRelation = (PersonContactRelation)DataGrid.SelectedItem;
                    // Flags the relation as deleted before moving it to the removed list, so
                    // whoever processes that list can tell it apart.
                    personContactRelation.IsDeleted = true;

                    RemovedPersonContactRelations.Add(personContactRelation);
                    PersonContactRelations.Remove(personContactRelation);
                    RefreshDataGrid();
                }
            }
            catch(Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Reassigning ItemsSource picks up a replaced collection, and Items.Refresh redraws rows
        /// whose contents changed in place, such as an edited child.
        /// </summary>
        public void RefreshDataGrid()
        {
            DataGrid.ItemsSource = PersonContactRelations;
            DataGrid.Items.Refresh();
        }

        #endregion

        /// <summary>
        /// Selects the first row whose Child equals the given person under ==, and reports whether
        /// one was found. The grid selection is left unchanged when there is no match.
        /// </summary>
        public bool SelectContact(Person person)
        {
            bool result = false;

            PersonContactRelation personContactRelation = PersonContactRelations.FirstOrDefault(p => p.Child == person);

            if (personContactRelation != null)
            {
                DataGrid.SelectedItem = personContactRelation;
                result = true;
            }

            return result;
        }


        /// <summary>
        /// Each command gets its execute handler and a CanExecute guard, and is recorded under a
        /// fixed key. The dictionary has to be complete before ResourcesContextMenu is built from
        /// it.
        /// </summary>
        private void HandleCommandBindings()
        {
            CommandBinding commandNewPersonAction = new CommandBinding(CommandNewPerson, ButtonNewPerson_Click, CanCreatePerson);
            this.CommandBindings.Add(commandNewPersonAction);
            _commandCollection.Add("CommandNew", CommandNewPerson);

            CommandBinding commandEditPersonAction = new CommandBinding(CommandEditPerson, ButtonEditPerson_Click, CanEditPerson);
            this.CommandBindings.Add(commandEditPersonAction);
            _commandCollection.Add("CommandEdit", CommandEditPerson);


            CommandBinding commandDeletePersonAction = new CommandBinding(CommandDeletePerson, ButtonDeletePerson_Click, CanDeletePerson);
            this.CommandBindings.Add(commandDeletePersonAction);
            _commandCollection.Add("CommandDelete", CommandDeletePerson);

            // Lets the Delete key inside the grid trigger the same confirmed delete as the Delete
            // button.
            Auxiliaries.AddKeyGesture(DataGrid, Key.Delete, ModifierKeys.None, CommandDeletePerson);

            CommandBinding commandSelectPersonAction = new CommandBinding(CommandSelectPerson, ButtonSelectPerson_Click, CanSelectPerson);
            this.CommandBindings.Add(commandSelectPersonAction);
            _commandCollection.Add("CommandSelect", CommandSelectPerson);

            CommandBinding commandRemovePersonAction = new CommandBinding(CommandRemovePerson, ButtonRemovePerson_Click, CanRemovePersonContactRelation);
            this.CommandBindings.Add(commandRemovePersonAction);
            _commandCollection.Add("CommandRemove", CommandRemovePerson);

            _contextMenu = new ResourcesContextMenu(_dataCollection, _commandCollection);
            // The menu is built with this control as its argument, so its entries can use the
            // command bindings registered above.
            DataGrid.ContextMenu = _contextMenu.GetContextMenu(this);

            ButtonNew.Command = CommandNewPerson;
            ButtonEdit.Command = CommandEditPerson;
            ButtonDelete.Command = CommandDeletePerson;
            ButtonSelect.Command = CommandSelectPerson;
            ButtonRemove.Command = CommandRemovePerson;
        }

        /// <summary>
        /// Creating and attaching need no selection, so only read-only mode blocks them.
        /// </summary>
        private void CanCreatePerson(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly;
        }

        private void CanEditPerson(object sender, CanExecuteRoutedEventArgs e)
        {
            // Edit, delete and remove all need at least one selected row, and all are blocked in
            // read-only mode.
            e.CanExecute = !IsReadOnly && DataGrid.SelectedItems.Count > 0;
        }

        private void CanDeletePerson(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly && DataGrid.SelectedItems.Count > 0;
        }

        private void CanSelectPerson(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly;
        }

        private void CanRemovePersonContactRelation(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly && DataGrid.SelectedItems.Count > 0;
        }

        /// <summary>
        /// Double-clicking a row edits it unless the form is read-only. A click with nothing
        /// selected does nothing, because the edit handler checks the selection itself.
        /// </summary>
        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (!IsReadOnly)
            {
                ButtonEditPerson_Click(sender, null);
            }
        }
    }
}
