/*
 * Shows and edits a person's default addresses in a WPF data grid, and keeps a separate list of
 * the addresses removed from it. The host creates the control and calls Initialize with the data
 * collection and owner window. Initialize translates the labels, renders the columns and wires up
 * the commands. AugmentForm then copies the person's current and removed addresses into the two
 * collections. New, Edit and Delete run as routed commands shared by the buttons, the grid's
 * context menu and the Delete key, and they open PersonDefaultAddressHandler dialogs or a
 * confirmation popup. Save writes both collections back onto the person, but only when the person
 * is a company.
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

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for PersonDefaultAddressesUserControl.xaml
    /// </summary>
    public partial class PersonDefaultAddressesUserControl : UserControl
    {
        #region Private variables

        /// <summary>
        /// Backing list for the grid; the property setter points the grid at it each time it is
        /// replaced.
        /// </summary>
        private ObservableCollection<PersonDefaultAddress> _PersonDefaultAddresses;
        private DataCollection _dataCollection;
        private Window _owner;
        /// <summary>
        /// Passed on to the edit dialog together with the read-only flag; null when
        /// EnableReadOnlyForm got no message.
        /// </summary>
        private String _readOnlyMessage;
        private ResourcesContextMenu _contextMenu;
        #endregion

        #region Properties

        /// <summary>
        /// Assigning a new collection rebinds the grid at once through RefreshDataGrid, so the
        /// DataGrid must already exist when this setter runs.
        /// </summary>
        public ObservableCollection<PersonDefaultAddress> PersonDefaultAddresses
        {
            get { return _PersonDefaultAddresses; }
            set
            {
                _PersonDefaultAddresses = value;

                RefreshDataGrid();
            }
        }

        /// <summary>
        /// Collects addresses taken out of the grid, plus any the person already listed as removed
        /// when AugmentForm ran; Save copies them back to the person.
        /// </summary>
        public ObservableCollection<PersonDefaultAddress> RemovedPersonDefaultAddresses { get; set; }

        /// <summary>
        /// Passed unchanged to every address dialog. The constructor leaves these null, so the host
        /// must set them before New or Edit is used.
        /// </summary>
        public ObservableCollection<PersonAddressRelation> PersonAddressRelations { get; set; }

        public ObservableCollection<PersonContactRelation> PersonContactRelations { get; set; }

        public Person Person { get; set; }

        /// <summary>
        /// Holds the commands under the fixed keys CommandNew, CommandEdit and CommandDelete, and
        /// is passed as a whole to the context menu in HandleCommandBindings.
        /// </summary>
        public Dictionary<String, RoutedCommand> _commandCollection = new Dictionary<String, RoutedCommand>();
        public RoutedCommand CommandnewPersonDefaultAddress = new RoutedCommand();
        public RoutedCommand CommandEditPersonDefaultAddress = new RoutedCommand();
        public RoutedCommand CommandDeletePersonDefaultAddress = new RoutedCommand();
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public PersonDefaultAddressesUserControl()
        {
            // InitializeComponent has to run first, because the PersonDefaultAddresses setter
            // below calls RefreshDataGrid, which uses the DataGrid created from the XAML.
            InitializeComponent();

            // Here we initalize collections as placeholder. They will be re-initalized from outside
            this.PersonDefaultAddresses = new ObservableCollection<PersonDefaultAddress>();
            this.RemovedPersonDefaultAddresses = new ObservableCollection<PersonDefaultAddress>();
        }

        /// <summary>
        /// Call this once, before AugmentForm and before any command fires. It stores the data
        /// collection that every handler reads. A second call would throw in HandleCommandBindings,
        /// because Dictionary.Add rejects command keys that are already registered.
        /// </summary>
        public void Initialize(DataCollection dataCollection, Window owner)
        {
            _dataCollection = dataCollection;
            _owner = owner;

            this.HandleTranslation();

            // The columns come from the configuration's PersonDefaultAddressColumns list, not from
            // the XAML.
            DataGridControls.RenderDataGridColumns(this.DataGrid, _dataCollection.Configuration.PersonDefaultAddressColumns, true);

            this.HandleCommandBindings();
        }

        /// <summary>
        /// Adds stuff to the form.
        /// </summary>
        /// <param name="person">The person.</param>
        public void AugmentForm(Person person)
        {
            this.Person = person;
            // Entries are appended to whatever the collections already hold and nothing is
            // cleared, so calling this twice lists each address twice. Each Add is reported to the
            // bound grid by the ObservableCollection.
            foreach (var storable in person.PersonDefaultAddresses)
            {
                PersonDefaultAddresses.Add(storable);
            }

            foreach (var storable in person.RemovedPersonDefaultAddresses)
            {
                RemovedPersonDefaultAddresses.Add(storable);
            }
        }

        /// <summary>
        /// Reads its translations through the stored data collection, so it only works after
        /// Initialize has set it.
        /// </summary>
        private void HandleTranslation()
        {
            CultureControls.InitializeCulture(_dataCollection);
            ControlTranslator controlTranslator = ControlTranslator.Instance(_dataCollection);
            controlTranslator.TranslateButton(this.ButtonNew, "ButtonNew");
            controlTranslator.TranslateButton(this.ButtonEdit, "ButtonEdit");
            controlTranslator.TranslateButton(this.ButtonDelete, "ButtonDelete");
            this.ButtonNew.ToolTip = controlTranslator.TranslateCode("ToolTipButtonNew");
            this.ButtonEdit.ToolTip = controlTranslator.TranslateCode("ToolTipButtonEdit");
            this.ButtonDelete.ToolTip = controlTranslator.TranslateCode("ToolTipButtonDelete");
            this.NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }

        /// <summary>
        /// Persons other than companies are left untouched, so nothing added or deleted here is
        /// written back for them. Example: for a company with two addresses, one of them deleted
        /// here, the person ends up with a one-item address list, and the deleted address appears
        /// in its removed list.
        /// </summary>
        public void Save()
        {
            if (Person.PersonVariation == PersonVariation.Company)
            {
                Person.PersonDefaultAddresses = PersonDefaultAddresses.ToList();
                Person.RemovedPersonDefaultAddresses = RemovedPersonDefaultAddresses.ToList();
            }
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
            // Stores the flag that the CanExecute handlers and the double-click handler check, and
            // the message that is forwarded to the edit dialog.
            this.IsReadOnly = isReadOnly;
            this._readOnlyMessage = readOnlyMessage;

            this.ButtonDelete.IsEnabled = !isReadOnly;
            this.ButtonEdit.IsEnabled = !isReadOnly;
            this.ButtonNew.IsEnabled = !isReadOnly;
        }

        #region Event handling PersonDefaultAddress

        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                IInputElement eventSource = e.MouseDevice.DirectlyOver;

                // Only a double-click whose element under the mouse sits directly inside a
                // DataGridCell opens the editor, so clicks on headers or blank space do nothing.
                // In read-only mode nothing opens.
                if (eventSource != null && eventSource is FrameworkElement && ((FrameworkElement)eventSource).Parent is DataGridCell)
                {
                    if(!IsReadOnly)
                        ButtonEditPersonDefaultAddress_Click(sender, null);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Runs when button New is clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonNewPersonDefaultAddress_Click(object sender,
                                                             RoutedEventArgs e)
        {
            // Any exception from building or showing the dialog is logged and swallowed, and the
            // collection is left as it was.
            try
            {
                // Create and show window
                PersonDefaultAddressHandler newStorableHandler = new PersonDefaultAddressHandler(_dataCollection, PersonAddressRelations, PersonContactRelations);
                newStorableHandler.Owner = _owner;
                newStorableHandler.ShowDialog();
                // Only a saved dialog adds its CurrentStorable; a cancelled one adds nothing.
                if (newStorableHandler.Saved)
                {
                    PersonDefaultAddresses.Add(newStorableHandler.CurrentStorable);

                    this.RefreshDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Runs when button Edit is clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonEditPersonDefaultAddress_Click(object sender,
                                                             RoutedEventArgs e)
        {
            // The selected row and the read-only state are both handed to the dialog. When Saved
            // is true, nothing is added or replaced here: the grid is only redrawn, so changes
            // made on that same object become visible.
            try
            {
                // Edit
                PersonDefaultAddressHandler personDefaultAddressHandler = new PersonDefaultAddressHandler(_dataCollection,PersonAddressRelations, PersonContactRelations, (PersonDefaultAddress)DataGrid.SelectedItem);
                personDefaultAddressHandler.Owner = _owner;
                personDefaultAddressHandler.EnableReadOnlyForm(this.IsReadOnly, _readOnlyMessage);
                personDefaultAddressHandler.ShowDialog();
                if (personDefaultAddressHandler.Saved)
                {
                    this.RefreshDataGrid();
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
        private void ButtonDeletePersonDefaultAddress_Click(object sender,
                                                             RoutedEventArgs e)
        {
            try
            {
                // Nothing happens without a selection. With a selection, the user must answer OK
                // in the delete popup before anything changes.
                if (DataGrid.SelectedItem != null)
                {
                    PersonDefaultAddress deletePersonDefaultAddress = DataGrid.SelectedItem as PersonDefaultAddress;

                    MessageBoxResult deleteAnswer = PopupControls.DialogueDeleteObject(this._owner, this._dataCollection.Configuration, OwnerType.PersonDefaultAddress.DisplayName);
                    if (deleteAnswer == MessageBoxResult.OK)
                    {
                        // The object is taken out of the visible list, flagged as deleted and
                        // changed, and moved into RemovedPersonDefaultAddresses, so that Save
                        // hands it back to the person rather than dropping it.
                        PersonDefaultAddresses.Remove(deletePersonDefaultAddress);
                        deletePersonDefaultAddress.IsDeleted = true;
                        deletePersonDefaultAddress.HasChanged = true;
                        RemovedPersonDefaultAddresses.Add(deletePersonDefaultAddress);

                        this.RefreshDataGrid();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion

        /// <summary>
        /// Rebinds ItemsSource to the current collection and forces a redraw. The redraw also shows
        /// property changes on existing rows that the collection itself does not report.
        /// </summary>
        public void RefreshDataGrid()
        {
            DataGrid.ItemsSource = PersonDefaultAddresses;
            DataGrid.Items.Refresh();
        }

        #region Handle Context Menu

        /// <summary>
        /// Binding each command on this control lets the buttons, the context menu and the Delete
        /// key all run the same handler. Edit and Delete get CanExecute checks; New has none.
        /// </summary>
        private void HandleCommandBindings()
        {
            CommandBinding cmdButtonNew = new CommandBinding(
                this.CommandnewPersonDefaultAddress, this.ButtonNewPersonDefaultAddress_Click);
            this.CommandBindings.Add(cmdButtonNew);
            _commandCollection.Add("CommandNew", this.CommandnewPersonDefaultAddress);

            CommandBinding cmdButtonEdit = new CommandBinding(
                this.CommandEditPersonDefaultAddress, this.ButtonEditPersonDefaultAddress_Click, this.CanEditPersonDefaultAddress);
            this.CommandBindings.Add(cmdButtonEdit);
            _commandCollection.Add("CommandEdit", this.CommandEditPersonDefaultAddress);

            CommandBinding cmdButtonDelete = new CommandBinding(
                this.CommandDeletePersonDefaultAddress, this.ButtonDeletePersonDefaultAddress_Click, this.CanDeletePersonDefaultAddress);
            this.CommandBindings.Add(cmdButtonDelete);
            _commandCollection.Add("CommandDelete", this.CommandDeletePersonDefaultAddress);

            // Links the Delete key on the grid to the delete command, which is still subject to
            // CanDeletePersonDefaultAddress.
            Auxiliaries.AddKeyGesture(this.DataGrid, Key.Delete, ModifierKeys.None, this.CommandDeletePersonDefaultAddress);

            // Context menu
            this._contextMenu = new ResourcesContextMenu(_dataCollection, _commandCollection);
            // The menu is built from _commandCollection, so this must come after all three
            // commands are registered.
            this.DataGrid.ContextMenu = _contextMenu.GetContextMenu(this);

            // Buttons
            this.ButtonDelete.Command = this.CommandDeletePersonDefaultAddress;
            this.ButtonEdit.Command = this.CommandEditPersonDefaultAddress;
            this.ButtonNew.Command = this.CommandnewPersonDefaultAddress;
        }



        /// <summary>
        /// Example: with IsReadOnly false and one row selected, this gives true; with no selection
        /// it gives false, which disables the Edit button and its menu entry.
        /// </summary>
        private void CanEditPersonDefaultAddress(object sender, CanExecuteRoutedEventArgs e)
        {
            // Only if not readonly and rows are selected in the datagrid.
            e.CanExecute = (!this.IsReadOnly && this.DataGrid.SelectedItems.Count > 0);
        }

        /// <summary>
        /// Same rule as editing, so Delete and Edit are always enabled and disabled together.
        /// </summary>
        private void CanDeletePersonDefaultAddress(object sender, CanExecuteRoutedEventArgs e)
        {
            // Only if not readonly and rows are selected in the datagrid.
            e.CanExecute = (!this.IsReadOnly && this.DataGrid.SelectedItems.Count > 0);
        }

        #endregion
    }
}
