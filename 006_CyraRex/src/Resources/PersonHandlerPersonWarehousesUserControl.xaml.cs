/*
 * Shows and edits the warehouse links that belong to one person, inside a WPF user control.
 * Initialize must run first: it builds the grid columns, binds the four routed commands to their
 * buttons and to the grid's Delete key, and translates the button captions. AugmentForm then loads
 * the person's links from the shared collection and resolves each link's warehouse. After that,
 * the add, edit and delete commands change only the in-memory PersonWarehouses and
 * DeletedPersonWarehouses lists and redraw the grid. Links are written to storage only by Save,
 * which stores every remaining link with its warehouse and then stores the removed ones.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;

namespace CyraRex.Resources
{
	/// <summary>
	/// Interaction logic for PersonHandlerPersonWarehousesUserControl.xaml
	/// </summary>
	public partial class PersonHandlerPersonWarehousesUserControl : UserControl, IValidatable
    {
        /// <summary>
        /// Set by Initialize; every command, AugmentForm and Save read it, so they depend on
        /// Initialize having run.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Passed as Owner to each WarehouseHandler dialog so it opens over the hosting window.
        /// </summary>
        private Window _owner;

        public Person CurrentStorable { get; set; }
        /// <summary>
        /// Backs the grid. AugmentForm swaps in the person's own list object, so items added here
        /// also appear in CurrentStorable.PersonWarehouses.
        /// </summary>
        public List<PersonWarehouse> PersonWarehouses = new List<PersonWarehouse>();
        /// <summary>
        /// Holds links removed in this session until Save stores them as deleted.
        /// </summary>
        public List<PersonWarehouse> DeletedPersonWarehouses = new List<PersonWarehouse>();

        public RoutedCommand CommandAddWarehouse = new RoutedCommand();
        public RoutedCommand CommandAddDirectWarehouse = new RoutedCommand();
        public RoutedCommand CommandEditWarehouse = new RoutedCommand();
        public RoutedCommand CommandDeleteWarehouse = new RoutedCommand();

		public PersonHandlerPersonWarehousesUserControl()
		{
			this.InitializeComponent();
		}

        /// <summary>
        /// The two add commands get no CanExecute handler, so they stay enabled; edit and delete
        /// are enabled only while the grid has a selected row.
        /// </summary>
        private void HandleCommandBindings()
        {
            var bindingAdd = new CommandBinding(CommandAddWarehouse, CommandAddWarehouse_Executed);
            CommandBindings.Add(bindingAdd);
            ButtonAddWarehouse.Command = CommandAddWarehouse;

            var bindingEdit = new CommandBinding(CommandEditWarehouse, CommandEditWarehouse_Executed, CanEditWarehouse);
            CommandBindings.Add(bindingEdit);
            ButtonEditWarehouse.Command = CommandEditWarehouse;

            var bindingDelete = new CommandBinding(CommandDeleteWarehouse, CommandDeleteWarehouse_Executed, CanDeleteWarehouse);
            CommandBindings.Add(bindingDelete);
            ButtonDeleteWarehouse.Command = CommandDeleteWarehouse;
            // Pressing Delete in the grid runs the same command, including its confirmation
            // dialog.
            Auxiliaries.AddKeyGesture(DataGrid, Key.Delete, ModifierKeys.None, CommandDeleteWarehouse);

            var bindingAddDirect = new CommandBinding(CommandAddDirectWarehouse, CommandAddDirectWarehouse_Executed);
            CommandBindings.Add(bindingAddDirect);
            ButtonAddDirectWarehouse.Command = CommandAddDirectWarehouse;
        }
        
        private void CanEditWarehouse(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItem != null;
        }

        private void CanDeleteWarehouse(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItem != null;
        }

        private void CommandDeleteWarehouse_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Only an OK answer removes anything; any other result leaves both lists
                // untouched.
                if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration,
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("Warehouse")) ==
                    MessageBoxResult.OK)
                {
                    var personWarehouse = DataGrid.SelectedItem as PersonWarehouse;
                    if (personWarehouse != null)
                    {
                        // The flag is set now so Save stores the link as deleted. Moving it
                        // between the lists keeps it out of Save's first loop.
                        personWarehouse.IsDeleted = true;
                        PersonWarehouses.Remove(personWarehouse);
                        DeletedPersonWarehouses.Add(personWarehouse);
                    }
                    RefreshDataGrid();
                }
            }
            catch (Exception exception)
            {
                // Failures are logged and the grid is left as it was.
                exception.Log();
            }
        }


        private void CommandAddWarehouse_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var handler = new WarehouseHandler(_dataCollection);
				handler.Owner = _owner;
				handler.ShowDialog();
                // If the dialog closes without saving, neither list changes.
                if (handler.Saved)
				{
                    // The new warehouse enters the shared collection right away, but the link
                    // joins it only in Save.
                    _dataCollection.Warehouse.AddUnique(handler.CurrentWarehouse);

                    var personWarehouse = new PersonWarehouse();
                    personWarehouse.Warehouse = handler.CurrentWarehouse;
                    // The link refers to its warehouse both by object and by hashcode key, which
                    // AugmentForm later uses to resolve it.
                    personWarehouse.WarehouseHashcode = handler.CurrentWarehouse.Hashcode;

                    PersonWarehouses.Add(personWarehouse);
                    RefreshDataGrid();
                }             
			}
            catch (Exception exception)
            {
            exception.Log();
            }
        }

        /// <summary>
        /// Works like the plain add, but the new warehouse is pre-filled with the person's address
        /// and name before the dialog opens.
        /// </summary>
        private void CommandAddDirectWarehouse_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var handler = new WarehouseHandler(_dataCollection);

                // Reads CurrentStorable, so AugmentForm must have set the person first.
                AddressController.TransferAddress(CurrentStorable, handler.CurrentWarehouse);
                handler.CurrentWarehouse.Name = CurrentStorable.Name;
                // Pushes the pre-filled values into the dialog's fields before it is shown.
                handler.AugmentForm(handler.CurrentWarehouse);

                handler.Owner = _owner;
                handler.ShowDialog();
                if (handler.Saved)
                {
                    _dataCollection.Warehouse.AddUnique(handler.CurrentWarehouse);

                    var personWarehouse = new PersonWarehouse();
                    personWarehouse.Warehouse = handler.CurrentWarehouse;
                    personWarehouse.WarehouseHashcode = handler.CurrentWarehouse.Hashcode;
                    
                    PersonWarehouses.Add(personWarehouse);
                    RefreshDataGrid();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Edits the selected link's warehouse object in place. The dialog result is not checked,
        /// and the grid is refreshed either way.
        /// </summary>
        private void CommandEditWarehouse_Executed(object sender, ExecutedRoutedEventArgs e)
		{
            try
            {
                var selectedPersonWarehouse = DataGrid.SelectedItem as PersonWarehouse;

                Window handler;
                    handler = new WarehouseHandler(_dataCollection, selectedPersonWarehouse.Warehouse);
                    handler.Owner = _owner;
                    handler.ShowDialog();
                    RefreshDataGrid();
                
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        public void RefreshDataGrid()
        {
            // Clearing ItemsSource first makes the grid rebind even when the same list object is
            // assigned again.
            DataGrid.ItemsSource = null;
            DataGrid.ItemsSource = PersonWarehouses;
            DataGrid.Items.Refresh();
        }

        public void Initialize(Window owner, DataCollection dataCollection)
        {
            _owner = owner;

            _dataCollection = dataCollection;
            // Columns are cleared first so the rendered column set replaces any earlier one.
            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.PersonWarehouseColumns, true, 0);
            HandleCommandBindings();
            TranslateControls();
        }

        private void TranslateControls()
        {
            var translator = ControlTranslator.Instance(_dataCollection);

            translator.TranslateButton(ButtonDeleteWarehouse, "ButtonDelete");
            translator.TranslateButton(ButtonAddWarehouse, "ButtonAdd");
            translator.TranslateButton(ButtonAddDirectWarehouse, "ButtonAddDirectWarehouse");
            translator.TranslateButton(ButtonEditWarehouse, "ButtonEdit");
        }

        public bool IsReadOnly { get; private set; }
        /// <summary>
        /// Disables only the grid; IsReadOnly records the state for callers.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly)
        {
            IsReadOnly = isReadOnly;
            DataGrid.IsEnabled = !isReadOnly;
        }

        public void AugmentForm(Person person)
		{
            CurrentStorable = person;
            // Keeps only links whose PersonHashcode equals this person's Hashcode and stores them
            // as the person's list.
            CurrentStorable.PersonWarehouses = _dataCollection.PersonWarehouses
                .Where(pw => pw.PersonHashcode == person.Hashcode).ToList();
            foreach (var personWarehouse in CurrentStorable.PersonWarehouses)
            {
                // A link with an empty WarehouseHashcode keeps whatever Warehouse object it
                // already holds.
                if (!string.IsNullOrEmpty(personWarehouse.WarehouseHashcode))
                {
                    personWarehouse.Warehouse = _dataCollection.Warehouse[personWarehouse.WarehouseHashcode];
                }
            }


            // Shares the list object with the person instead of copying it.
            PersonWarehouses = CurrentStorable.PersonWarehouses;
            RefreshDataGrid();
        }

        public bool Validate(ref string errorMessage)
        {
            // This control adds no validation rules, so it always reports valid.
            return true;
        }

        public void Save()
        {
            try
			{
                // Every remaining link is marked changed and stored, whether or not it was edited.
                // Its warehouse is stored first, then the link itself.
                foreach (var personWarehouse in PersonWarehouses)
                {
                    // Newly added links get the person's key here, because they were created
                    // without one.
                    personWarehouse.PersonHashcode = CurrentStorable.Hashcode;
					personWarehouse.HasChanged = true;
					StoringProcessor.HandleStorable(personWarehouse.Warehouse);
					StoringProcessor.HandleStorable(personWarehouse);

                    // AddUnique keeps the person's list and the shared collections free of
                    // duplicate entries.
                    CurrentStorable.PersonWarehouses.AddUnique(personWarehouse);
                    _dataCollection.PersonWarehouses.AddUnique(personWarehouse);
                    _dataCollection.Warehouse.AddUnique(personWarehouse.Warehouse);
                }

                // The link is stored first while its IsDeleted flag is set and dropped from the
                // shared link collection, then its warehouse is flagged, dropped from the shared
                // collection and stored as deleted as well.
                foreach (var personWarehouse in DeletedPersonWarehouses)
				{
                    StoringProcessor.HandleStorable(personWarehouse);
                    _dataCollection.PersonWarehouses.Remove(personWarehouse);
                    personWarehouse.Warehouse.IsDeleted = true;
                    _dataCollection.Warehouse.Remove(personWarehouse.Warehouse);
                    StoringProcessor.HandleStorable(personWarehouse.Warehouse);
                }
			}
			catch (Exception exception)
			{
				// An exception ends both loops, so links not yet reached stay unstored and the
				// error is only logged.
				exception.Log();
			}
		}
	}
}
