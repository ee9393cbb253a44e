/*
 * Lets the user pick a generic number for an assignment from a combo box, create a new one or edit
 * the selected one in a dialog, and save the choice as a GenericNumberAssignment. Initialize must
 * run before the other methods: it stores the owner window, data collection, client, owner group
 * and target type, then translates tooltips, wires the New and Edit commands and fills the combo
 * box. The list holds the owner group's numbers whose client is null or equals Client, with a
 * blank entry at the front. AugmentForm loads an existing assignment, IsValid checks the choice,
 * and Save writes it back. After a saved dialog the list is rebuilt and GenericNumberChanged is
 * raised.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Controls;
using IxriNo.Visuals.Handler;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;


namespace IxriNo.Visuals.Resources
{
    public partial class GenericNumberAssignmentUserControl : UserControl
    {
        /// <summary>
        /// Set by Initialize and read by every later method, so RerenderComboBox and Save need
        /// Initialize to have run first.
        /// </summary>
        private DataCollection _dataCollection;
        private Window _owner;

        /// <summary>
        /// Raised only after a New or Edit dialog reports Saved, and it passes on the routed event
        /// args of the click.
        /// </summary>
        public event EventHandler GenericNumberChanged;

        public Client Client { get; set; }

        public GenericNumberTargetType TargetType { get; set; }
        public GenericNumberOwnerGroup OwnerGroup { get; set; }

        public GenericNumberAssignment CurrentStorable { get; set; }

        /// <summary>
        /// Read only by the two CanExecute handlers, where it turns off New and Edit.
        /// </summary>
        public bool IsReadOnly { get; set; }
        /// <summary>
        /// The commands are per instance and bound in this control's own CommandBindings, so each
        /// instance handles only its own buttons.
        /// </summary>
        RoutedCommand CommandNew = new RoutedCommand();
        RoutedCommand CommandEdit = new RoutedCommand();
        public GenericNumberAssignmentUserControl()
        {
            InitializeComponent();
        }
        
        
        public void Initialize(Window owner, DataCollection dataCollection,
            GenericNumberTargetType targetType, GenericNumberOwnerGroup ownerGroup, Client client)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            Client = client;
            OwnerGroup = ownerGroup;
            TargetType = targetType;
            TranslateControls();
            HandleCommandBindings();

            // With no client, CanCreateGenericNumber would never allow New, so the button is
            // hidden instead of being shown disabled.
            if (client == null)
            {
                ButtonNew.Visibility = Visibility.Collapsed;
            }

            // Runs last because the filter reads the OwnerGroup and Client set above.
            RerenderComboBox();

        }

        public void TranslateControls()
        {
            ControlTranslator translator = ControlTranslator.Instance(_dataCollection);
            translator.TranslateButton(ButtonEdit, "ToolTipEdit");
            translator.TranslateButton(ButtonNew, "ToolTipNew");
        }

        //Buttons und CommandBindings für GenericNumberVerwaltung
        private void HandleCommandBindings()
        {
            CommandBinding cbNew = new CommandBinding(CommandNew, ButtonNew_Click, CanCreateGenericNumber);
            this.CommandBindings.Add(cbNew);
            ButtonNew.Command = CommandNew;

            CommandBinding cbEdit = new CommandBinding(CommandEdit, ButtonEdit_Click, CanEditGenericNumber);
            this.CommandBindings.Add(cbEdit);
            ButtonEdit.Command = CommandEdit;
        }

        private void CanCreateGenericNumber(object sender, CanExecuteRoutedEventArgs e)
        {
            // A new number is tied to Client and OwnerGroup in ButtonNew_Click, so both must exist
            // and the client must already be stored.
            e.CanExecute = !IsReadOnly && Client != null &&
                Client.IsStored &&
                OwnerGroup != null;
        }

        private void CanEditGenericNumber(object sender, CanExecuteRoutedEventArgs e)
        {
            // The blank first entry is a string, so it fails this type test and Edit stays
            // disabled when nothing real is chosen.
            e.CanExecute = !IsReadOnly &&
                ComboBoxGenericNumber.SelectedItem is GenericNumber;
        }
        /// <summary>
        /// Augmentiert die Combobox für Genericnumber
        /// </summary>
        /// <param name="genericNumberAssignment"></param>
        public void AugmentForm(GenericNumberAssignment genericNumberAssignment)
        {
            // A null assignment is ignored, and CurrentStorable and the selection stay as they
            // were.
            if (genericNumberAssignment != null)
            {

                CurrentStorable = genericNumberAssignment;
                // Clearing first makes the next assignment count as a change even when the same
                // number was already selected. If the number is not among the items, nothing ends
                // up selected.
                ComboBoxGenericNumber.SelectedItem = null;
                ComboBoxGenericNumber.SelectedItem = genericNumberAssignment.GenericNumber;
            }
        }

        /// <summary>
        /// Rendert die Comboboxen für GenericNumber anhand der vorliegenden Generic Numbers neu
        /// </summary>
        public void RerenderComboBox()
        {
            // The selection is taken before ItemsSource is replaced, because replacing the source
            // drops it.
            GenericNumber selectedNumber = ComboBoxGenericNumber.SelectedItem as GenericNumber;
            List<object> comboBoxItemSource = new List<object>();
            //aktualisierung der Projektnummern
            List<GenericNumber> numbersList = _dataCollection.GenericNumbers.Where(gn => gn.OwnerGroup == OwnerGroup &&
                (gn.Client == null || gn.Client == Client)).ToList();
            // Sorted by display text, so numbers showing "B-2" and "A-7" are listed as A-7, then
            // B-2.
            numbersList = numbersList.OrderBy(d => d.ToString()).ToList();
            comboBoxItemSource.AddRange(numbersList);

            // The blank string at index 0 lets the user choose no number. Selecting it makes every
            // `as GenericNumber` cast in this class return null.
            comboBoxItemSource.Insert(0, "");
            ComboBoxGenericNumber.ItemsSource = comboBoxItemSource;
            // The old number is selected again only if it still passes the filter. Otherwise the
            // combo box shows no selection.
            if (selectedNumber != null && ComboBoxGenericNumber.Items != null && ComboBoxGenericNumber.Items.Contains(selectedNumber))
            {
                ComboBoxGenericNumber.SelectedItem = selectedNumber;
            }

        }

        /// <summary>
        /// Neue Nummer erzeugen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonNew_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                GenericNumber newNumber = new GenericNumber();
                // Presetting client and owner group means the new number passes the filter in
                // RerenderComboBox once it is saved.
                newNumber.Client = Client;
                newNumber.OwnerGroup = OwnerGroup;
                GenericNumberHandler genericNumberHandler = new GenericNumberHandler(_dataCollection, newNumber);
                genericNumberHandler.Owner = _owner;
                genericNumberHandler.ShowDialog();
                if (genericNumberHandler.Saved)
                {
                    RerenderComboBox();
                    // The number the dialog returns is selected only if the rebuilt list contains
                    // it.
                    if (ComboBoxGenericNumber.Items.Contains(genericNumberHandler.GenericNumber))
                    {
                        ComboBoxGenericNumber.SelectedItem = genericNumberHandler.GenericNumber;
                    }
                    GenericNumberChanged?.Invoke(this, e);
                }
            }
            catch (Exception e1)
            {
                // Errors from the dialog are logged and not rethrown, so they never leave the
                // command handler.
                e1.Log();
            }
        }

        /// <summary>
        /// Eine existierende Genericnumber editieren
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonEdit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                GenericNumber selectedNumber = ComboBoxGenericNumber.SelectedItem as GenericNumber;
                if (selectedNumber != null)
                {
                    var genericNumberHandler = new GenericNumberHandler(_dataCollection, selectedNumber);
                    genericNumberHandler.Owner = _owner;
                    genericNumberHandler.ShowDialog();
                    if (genericNumberHandler.Saved)
                    {
                        // The rebuild shows the edited text in sorted order, and RerenderComboBox
                        // keeps the edited number selected.
                        RerenderComboBox();
                        GenericNumberChanged?.Invoke(this, e);
                    }
                }
            }
            catch (Exception e1)
            {
                e1.Log();
            }
        }

        public bool IsValid()
        {
            bool value = true;
            GenericNumber genericNumber = ComboBoxGenericNumber.SelectedItem as GenericNumber;
            // A selection is required only when there is no client. With a client, the blank entry
            // is accepted.
            if (Client == null && genericNumber == null)
            {
                value = false;
            }
            return value;
        }

        public void Save()
        {
            // Only the first Save creates the assignment with Client and TargetType. Later saves
            // reuse it and change only GenericNumber.
            if (CurrentStorable == null)
            {
                CurrentStorable = new GenericNumberAssignment();
                CurrentStorable.Client = Client;
                CurrentStorable.TargetType = TargetType;
            }
            // If the blank entry is selected, this is null and the assignment is stored without a
            // number.
            CurrentStorable.GenericNumber = ComboBoxGenericNumber.SelectedItem as GenericNumber;
            CurrentStorable.HandleStorable();
            _dataCollection.GenericNumberAssignments.AddUnique(CurrentStorable);
        }
    }
}
