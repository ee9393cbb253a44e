/*
 * Lists the synchronize relations that link a person to other persons in a WPF data grid, and
 * records which relations were added or removed until Save. Initialize stores the data collection,
 * the owner window and the person chooser factory, then translates labels, renders columns and
 * wires up the New and Delete commands. AugmentForm loads the person's relations from the data
 * collection and marks on each one the person on the far side. New opens a filtered chooser and
 * adds the relation to both the display list and the new list; Delete moves the selected relation
 * into the removed list. Save adds or removes those relations in the data collection and passes
 * each one to StoringProcessor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Translation;
using IxriNo.Visuals;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.ContextMenu;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for PersonSynchronizeRelationsUserControl.xaml
    /// </summary>
    public partial class PersonSynchronizeRelationsUserControl : UserControl
    {
        #region Private variables

        /// <summary>
        /// Backing list bound to the grid; replacing it through the property rebinds the grid at
        /// once.
        /// </summary>
        private ObservableCollection<PersonSynchronizeRelation> _PersonSynchronizeRelations;
        private DataCollection _dataCollection;
        private Window _owner;
        private IPersonChooseManager _personChooseManager;
        private String _readOnlyMessage;
        private ResourcesContextMenu _contextMenu;

        #endregion

        #region Properties

        public ObservableCollection<PersonSynchronizeRelation> PersonSynchronizeRelations
        {
            get { return _PersonSynchronizeRelations; }
            set
            {
                _PersonSynchronizeRelations = value;

                RefreshDataGrid();
            }
        }

        /// <summary>
        /// Relations created here and not yet saved; Save adds these to the data collection.
        /// </summary>
        public ObservableCollection<PersonSynchronizeRelation> NewPersonSynchronizeRelations { get; set; }

        /// <summary>
        /// Relations the user deleted; Save removes them from the data collection, sets IsDeleted
        /// and passes them to StoringProcessor.
        /// </summary>
        public ObservableCollection<PersonSynchronizeRelation> RemovedPersonSynchronizeRelations { get; set; }

        public ObservableCollection<PersonAddressRelation> PersonAddressRelations { get; set; }

        public ObservableCollection<PersonContactRelation> PersonContactRelations { get; set; }

        public Person Person { get; set; }

        /// <summary>
        /// Only the keys CommandNew and CommandDelete are registered here, so the context menu
        /// receives no edit command.
        /// </summary>
        public Dictionary<String, RoutedCommand> _commandCollection = new Dictionary<String, RoutedCommand>();
        public RoutedCommand CommandNewPersonSynchronizeRelation = new RoutedCommand();
        public RoutedCommand CommandEditPersonSynchronizeRelation = new RoutedCommand();
        public RoutedCommand CommandDeletePersonSynchronizeRelation = new RoutedCommand();
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public PersonSynchronizeRelationsUserControl()
        {
            // Runs before the collections are assigned, because the PersonSynchronizeRelations
            // setter refreshes the grid created from the XAML.
            InitializeComponent();

            // Here we initalize collections as placeholder. They will be re-initalized from outside
            this.PersonSynchronizeRelations = new ObservableCollection<PersonSynchronizeRelation>();
            this.NewPersonSynchronizeRelations = new ObservableCollection<PersonSynchronizeRelation>();
            this.RemovedPersonSynchronizeRelations = new ObservableCollection<PersonSynchronizeRelation>();
        }


        /// <summary>
        /// Must run before AugmentForm, which reads from the stored data collection. It must also
        /// run only once, because a repeated Dictionary.Add in HandleCommandBindings throws on a
        /// duplicate key.
        /// </summary>
        public void Initialize(DataCollection dataCollection, 
                               Window owner,
                               IPersonChooseManager personChooseManager)
        {
            _dataCollection = dataCollection;
            _owner = owner;
            _personChooseManager = personChooseManager;

            this.HandleTranslation();

            DataGridControls.RenderDataGridColumns(this.DataGrid, _dataCollection.Configuration.PersonSynchronizeRelationColumns, true);
            this.HandleCommandBindings();
        }

        /// <summary>
        /// Adds stuff to the form.
        /// </summary>
        /// <param name="person">The person.</param>
        public void AugmentForm(Person person)
        {
            this.Person = person;

            // Relations missing either side are skipped. Entries are appended without clearing, so
            // a second call lists them twice.
            foreach (var storable in _dataCollection.GetPersonSynchronizeRelationsForPerson(person))
            {
                if (storable.Person1 != null && storable.Person2 != null)
                {
                    // OtherPerson is whichever side does not match the shown person by Hashcode.
                    // Example: for Person1 = A and Person2 = B shown on B's form, Person1 does not
                    // match, so OtherPerson becomes A. Whenever Person1 does not match,
                    // OtherPerson falls to Person1.
                    if (storable.Person1.Hashcode == person.Hashcode)
                    {
                        storable.OtherPerson = storable.Person2;
                    }
                    else
                    {
                        storable.OtherPerson = storable.Person1;
                    }

                    PersonSynchronizeRelations.Add(storable);
                }
            }
        }

        /// <summary>
        /// Only New and Delete are translated, since this control has no edit button.
        /// </summary>
        private void HandleTranslation()
        {
            CultureControls.InitializeCulture(_dataCollection);
            ControlTranslator controlTranslator = ControlTranslator.Instance(_dataCollection);
            controlTranslator.TranslateButton(this.ButtonNew, "ButtonNew");
            controlTranslator.TranslateButton(this.ButtonDelete, "ButtonDelete");
            this.ButtonNew.ToolTip = controlTranslator.TranslateCode("ToolTipButtonNew");
            this.ButtonDelete.ToolTip = controlTranslator.TranslateCode("ToolTipButtonDelete");
            this.NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }

        /// <summary>
        /// For ReadOnly
        /// </summary>
        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Enable or disable controls.
        /// </summary>
        /// <param name="isReadOnly"></param>
        public void EnableReadOnlyForm(Boolean isReadOnly, String readOnlyMessage = null)
        {
            // Only the New and Delete buttons are toggled. The same flag also drives both
            // commands' CanExecute.
            this.IsReadOnly = isReadOnly;
            this._readOnlyMessage = readOnlyMessage;

            this.ButtonDelete.IsEnabled = !isReadOnly;
            this.ButtonNew.IsEnabled = !isReadOnly;
        }

        #region Event handling PersonSynchronizeRelation
        /// <summary>
        /// Runs when button New is clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonNewPersonSynchronizeRelation_Click(object sender,
                                                             RoutedEventArgs e)
        {
            // The chooser is limited to persons with the shown person's PersonVariation, cannot
            // create persons, and has IncludePersonUser set.
            try
            {
                // Create and show window
                IPersonChooseHandler personChooseHandler = _personChooseManager.CreateNewPersonChooseHandler(_dataCollection, null, new List<PersonVariation> { this.Person.PersonVariation });
                personChooseHandler.Owner = _owner;
                personChooseHandler.EnableNewButton = false;
                personChooseHandler.IncludePersonUser = true;
                // The hashcodes of persons already related are gathered before the dialog opens,
                // so the filter can exclude them.
                var currentHashcodes = PersonSynchronizeRelations.Where(psr => psr.OtherPerson != null).Select(psr => psr.OtherPerson.Hashcode).ToList();
                // Setting LambdaFilter to null before += drops any predicate attached earlier, so
                // only this one applies. It rejects the shown person, persons with the same
                // PersonType value, and persons already related. Example: if the shown person has
                // PersonType value 1 and already relates to X, the list offers only persons of
                // another type, and never X.
                personChooseHandler.LambdaFilter = null;
                personChooseHandler.LambdaFilter += new Func<Person, bool>(person => person.Hashcode != this.Person.Hashcode && person.PersonType.Value != this.Person.PersonType.Value && !currentHashcodes.Contains(person.Hashcode));
                // Filter runs before ShowDialog, so the list is already narrowed when the dialog
                // appears.
                personChooseHandler.Filter();
                personChooseHandler.ShowDialog();
                if (personChooseHandler.Saved)
                {
                    // The shown person always becomes Person1 and the chosen one Person2, so
                    // OtherPerson is set to Person2. Adding to the bound ObservableCollection
                    // updates the grid without an explicit refresh.
                    PersonSynchronizeRelation storable = new PersonSynchronizeRelation();
                    storable.Person1 = this.Person;
                    storable.Person2 = personChooseHandler.CurrentPerson;
                    storable.OtherPerson = storable.Person2;
                    storable.IsLoaded = true;

                    PersonSynchronizeRelations.Add(storable);
                    NewPersonSynchronizeRelations.Add(storable);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Runs when button Delete is clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonDeletePersonSynchronizeRelation_Click(object sender,
                                                             RoutedEventArgs e)
        {
            try
            {
                // Deletion happens at once, with no confirmation dialog. Because the relation is
                // also taken out of NewPersonSynchronizeRelations, one created and deleted before
                // Save is never added to the data collection. Save still marks it deleted and
                // passes it to StoringProcessor.
                if (DataGrid.SelectedItem != null)
                {
                    PersonSynchronizeRelation selectedRelation = (PersonSynchronizeRelation)DataGrid.SelectedItem;
                    RemovedPersonSynchronizeRelations.Add(selectedRelation);
                    PersonSynchronizeRelations.Remove(selectedRelation);
                    NewPersonSynchronizeRelations.Remove(selectedRelation);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion

        /// <summary>
        /// Rebinds ItemsSource to the current collection and forces a redraw; the property setter
        /// calls this.
        /// </summary>
        public void RefreshDataGrid()
        {
            DataGrid.ItemsSource = PersonSynchronizeRelations;
            DataGrid.Items.Refresh();
        }

        /// <summary>
        /// New relations are processed first, then removed ones. Neither list is cleared
        /// afterwards, so a second call repeats every add and removal and stores each item again.
        /// </summary>
        public void Save()
        {
            foreach (var item in NewPersonSynchronizeRelations)
            {
                _dataCollection.PersonSynchronizeRelations.Add(item);
                StoringProcessor.HandleStorable(item);
            }

            foreach (var item in RemovedPersonSynchronizeRelations)
            {
                _dataCollection.PersonSynchronizeRelations.Remove(item);

                item.IsDeleted = true;

                StoringProcessor.HandleStorable(item);
            }
        }

        #region Handle Context Menu

        /// <summary>
        /// New is enabled whenever the form is editable, whatever the selection. Delete also needs
        /// at least one selected row.
        /// </summary>
        private void HandleCommandBindings()
        {
            CommandBinding cmdButtonNew = new CommandBinding(
                this.CommandNewPersonSynchronizeRelation, this.ButtonNewPersonSynchronizeRelation_Click, (s, e) => e.CanExecute = !this.IsReadOnly);
            this.CommandBindings.Add(cmdButtonNew);
            _commandCollection.Add("CommandNew", this.CommandNewPersonSynchronizeRelation);

            CommandBinding cmdButtonDelete = new CommandBinding(
                this.CommandDeletePersonSynchronizeRelation, this.ButtonDeletePersonSynchronizeRelation_Click, this.CanDeletePersonSynchronizeRelation);
            this.CommandBindings.Add(cmdButtonDelete);
            _commandCollection.Add("CommandDelete", this.CommandDeletePersonSynchronizeRelation);

            // The Delete key on the grid runs the delete command, under the same CanExecute check
            // as the button.
            Auxiliaries.AddKeyGesture(this.DataGrid, Key.Delete, ModifierKeys.None, this.CommandDeletePersonSynchronizeRelation);

            // Context menu
            this._contextMenu = new ResourcesContextMenu(_dataCollection, _commandCollection);
            // The menu is built from _commandCollection, so it must come after both commands are
            // registered.
            this.DataGrid.ContextMenu = _contextMenu.GetContextMenu(this);

            // Buttons
            this.ButtonDelete.Command = this.CommandDeletePersonSynchronizeRelation;
            this.ButtonNew.Command = this.CommandNewPersonSynchronizeRelation;
        }

        private void CanEditPersonSynchronizeRelation(object sender, CanExecuteRoutedEventArgs e)
        {
            // Only if not readonly and rows are selected in the datagrid.
            e.CanExecute = (!this.IsReadOnly && this.DataGrid.SelectedItems.Count > 0);
        }

        /// <summary>
        /// Example: with IsReadOnly false and one row selected this gives true; in read-only mode
        /// it gives false even with a selection.
        /// </summary>
        private void CanDeletePersonSynchronizeRelation(object sender, CanExecuteRoutedEventArgs e)
        {
            // Only if not readonly and rows are selected in the datagrid.
            e.CanExecute = (!this.IsReadOnly && this.DataGrid.SelectedItems.Count > 0);
        }

        #endregion
    }
}
