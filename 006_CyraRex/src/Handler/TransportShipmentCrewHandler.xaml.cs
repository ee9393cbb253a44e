/*
 * A WPF dialog that lets the user tick which person users form the crew of a transport shipment or
 * a process, and writes that choice back to storage. Each constructor loads its storable, fills a
 * grid with every person user and pre-ticks the ones already linked, then keeps the storable for
 * Save. Save replaces a shipment's user list outright, but for a process it compares the ticked
 * users with the existing link records, removing and adding links one by one before storing the
 * process. The save, apply and cancel commands and their key gestures drive Save and Close, and
 * the closing handler can offer to save first.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Controller;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaction logic for TransportShipmentCrewHandler.xaml
    /// </summary>
    public partial class TransportShipmentCrewHandler : Window
    {
        DataCollection _dataCollection;
        public IStorableBase CurrentStorable { get; set; }
        public bool Saved { get; set; }
        /// <summary>
        /// Read by CanExecute and CanApply, so true disables save and apply and also suppresses the
        /// save question on closing.
        /// </summary>
        public bool IsReadOnly { get; set; }

        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        /// <summary>
        /// Built by AugmentForm; Save reads IsSelected and Content from it, so AugmentForm must
        /// have run before any save.
        /// </summary>
        List<SelectionHelper<PersonUser>> Items;

        #region Constructor

        public TransportShipmentCrewHandler(DataCollection dataCollection, TransportShipment shipment)
        {
            InitializeComponent();
            _dataCollection = dataCollection;
            // Must follow the assignment of _dataCollection, since translation and column
            // rendering read it.
            Initialize();
            // The shipment is loaded before its WarehousePersonUser list is read to pre-tick the
            // grid.
            _dataCollection.GenericStorableController.Load(shipment);

            CurrentStorable = shipment;
            AugmentForm(shipment.WarehousePersonUser);
        }

        public TransportShipmentCrewHandler(DataCollection dataCollection, Process process)
        {
            InitializeComponent();
            _dataCollection = dataCollection;
            Initialize();
            process.Load();
            CurrentStorable = process;
            AugmentForm(process.ProcessWarehouseUser.Select(pwu => pwu.User));
        }

        private void Initialize()
        {
            HandleCommandBindings();
            Translate();

            // The checkbox column bound to IsSelected is added before the configured person user
            // columns are rendered.
            DataGrid.Columns.Add(DataGridFactory.CreateCheckBoxColumn(true, "", "IsSelected"));
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.SelectablePersonUserColumns);
        }

        private void Translate()
        {
            ControlTranslator ct = ControlTranslator.Instance(_dataCollection);
            ct.TranslateWindow(this, "TransportShipmentCrewHandler");
            ct.TranslateButton(ButtonSave, "ButtonSave");
            ct.TranslateButton(ButtonApply, "ButtonApply");
            ct.TranslateButton(ButtonCancel, "ButtonCancel");
        }

        public void AugmentForm(IEnumerable<PersonUser> input)
        {
            // Every person user in the data collection gets a row, ticked when input contains it;
            // input is enumerated again for each candidate, so the process constructor's lazy
            // projection runs once per person user.
            Items = _dataCollection.PersonUser.CreateSelectableObjectList(pu => input.Contains(pu), pu => pu.Name);
            DataGrid.ItemsSource = Items;
        }

        public void EnableReadOnlyForm(bool readOnly, string message)
        {
            // The message is not used; only the flag changes, which the command handlers then
            // respect.
            IsReadOnly = readOnly;
        }

        #endregion

        public bool Save()
        {
            // Marked as changed even when the ticked set is the same as before.
            CurrentStorable.HasChanged = true;
            // The shipment's list is replaced by the ticked users in grid order.
            if (CurrentStorable is TransportShipment)
                (CurrentStorable as TransportShipment).WarehousePersonUser =
                    Items.Where(i => i.IsSelected == true).Select(i => i.Content).ToList();
            if (CurrentStorable is Process)
            {
                Process process = CurrentStorable as Process;

                List<PersonUser> relationships = Items.Where(i => i.IsSelected == true).Select(i => i.Content).ToList();

                // Links whose user was unticked are flagged deleted, taken out of the shared
                // collection and the process's own list and stored one by one, so the removal
                // reaches storage before the process itself is stored.
                foreach (ProcessWarehouseUser pwu in process.ProcessWarehouseUser.ToList())
                {
                    // Looping over a ToList copy is what allows removing from
                    // process.ProcessWarehouseUser inside the loop; this check uses PersonUser's
                    // default equality.
                    if (!relationships.Contains(pwu.User))
                    {
                        pwu.IsDeleted = true;
                        _dataCollection.ProcessWarehouseUser.Remove(pwu);
                        process.ProcessWarehouseUser.Remove(pwu);
                        StoringProcessor.HandleStorable(pwu);
                    }
                }

                foreach (PersonUser user in relationships)
                {
                    // Matches by reference, so a user already linked gets no second link; with
                    // ticked A and B and existing links A and C, C is removed, B is added and A is
                    // kept.
                    if (!process.ProcessWarehouseUser.Any(pwu => ReferenceEquals(pwu.User, user)))
                    {
                        // The new link is tied to its process through the process's Hashcode.
                        ProcessWarehouseUser pwu = new ProcessWarehouseUser { ProcessHashcode = process.Hashcode, User = user };
                        _dataCollection.ProcessWarehouseUser.Add(pwu);
                        process.ProcessWarehouseUser.Add(pwu);
                        StoringProcessor.HandleStorable(pwu);
                    }
                }
            }
            // Stored last, after every link removal and addition has been handled.
            StoringProcessor.HandleStorable(CurrentStorable);
            Saved = true;
            return true;
        }

        public bool Validate()
        {
            return true;
        }

        /// <summary>
        /// Binds Keys and RoutedCommands to streamline the operation of this form.
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBinding cbSave = new CommandBinding(CommandSave, CommandSave_Executed, CanExecute);
            CommandBindings.Add(cbSave);
            ButtonSave.Command = CommandSave;
            CommandBinding cbCancel = new CommandBinding(CommandCancel, CommandCancel_Executed);
            CommandBindings.Add(cbCancel);
            ButtonCancel.Command = CommandCancel;
            CommandBinding cbApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            CommandBindings.Add(cbApply);
            ButtonApply.Command = CommandApply;
            
            // Ctrl+S applies and keeps the window open, Ctrl+Enter saves and closes, and Escape
            // cancels.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            // Apply additionally requires the Apply button to be enabled.
            e.CanExecute = ButtonApply.IsEnabled && !IsReadOnly;
        }
        private void CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly;
        }
        private void CommandApply_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try { Save(); }
            catch (Exception ex) { ex.Log(CurrentStorable); }
        }
        private void CommandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try { this.Close(); }
            catch (Exception ex) { ex.Log(CurrentStorable); }
        }
        private void CommandSave_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Close runs only if Save does not throw; otherwise the error is logged and the window
            // stays open.
            try { Save(); this.Close(); }
            catch (Exception ex) { ex.Log(CurrentStorable); }
        }
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // The question appears only when both commands can execute, the current user has
                // enabled it, and no save has run yet; Saved is never reset, so after an apply the
                // window closes without asking.
                if (CommandSave.CanExecute(null, null)
                    && CommandApply.CanExecute(null, null)
                    && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing
                    && !Saved)
                {
                    // Yes saves and closes, Cancel keeps the window open, and No closes without
                    // saving.
                    MessageBoxResult result = PopupControls.YesNoCancelDialogue(this,
                        _dataCollection.Configuration,
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSaveProcess"),
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseProcess"));
                    if (result == MessageBoxResult.Yes)
                    {
                        // Save always returns true here, so choosing Yes closes the window after
                        // saving unless saving throws.
                        try
                        {
                            if (Save())
                                Saved = true;
                            else
                                e.Cancel = true;
                        }
                        catch (Exception ex) { ex.Log(CurrentStorable); e.Cancel = true; }
                    }
                    else if (result == MessageBoxResult.Cancel)
                        e.Cancel = true;
                }
            }
            catch (Exception ex) { ex.Log(CurrentStorable); }
        }
    }
}
