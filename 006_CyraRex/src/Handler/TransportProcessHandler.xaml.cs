/*
 * Edits one transport process in a WPF window: its general fields, a grid of connected processes
 * and a grid of shipments. Both constructors run Initialize to bind commands, translate the labels
 * and fill the warehouse and shipping-type choices, then AugmentForm copies the process's
 * processes and shipments into the window's own Processes and Shipments lists and fills the
 * controls. Command handlers change only those working lists, except that shipment deletion and
 * process removal also update the affected objects at once. Save copies the form and both lists
 * back onto CurrentStorable and passes it to StoringProcessor, and the shipment commands call Save
 * before opening their child dialogs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.ContextMenu;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;

namespace CyraRex.Handler
{
    public partial class TransportProcessHandler : Window, IStorableHandler<TransportProcess>
    {
        #region Properties

        /// <summary>
        /// Working copy of the connected processes, filled by AugmentForm and changed by the add
        /// and remove commands; CurrentStorable.Processes is rebuilt from it only inside Save.
        /// </summary>
        public List<Process> Processes { get; private set; } = new List<Process>();
        /// <summary>
        /// Working copy of the shipments; CurrentStorable.Shipments is rebuilt from it only inside
        /// Save, while deletions from it are stored right away by CommandDeleteShipment_Executed.
        /// </summary>
        public List<TransportShipment> Shipments { get; private set; } = new List<TransportShipment>();
        #endregion Properties

        #region Private Fields 

        /// <summary>
        /// Builds the context menus of both grids in HandleCommandBindings from the named commands
        /// passed to it.
        /// </summary>
        private TransportProcessContextMenu _transportProcessContextMenu;
        /// <summary>
        /// Source of warehouses, transport types, durations, configuration and translations; every
        /// control that is filled or translated reads from it, so it must be set before Initialize
        /// runs.
        /// </summary>
        private DataCollection _dataCollection;
        #endregion Private Fields

        #region RoutedCommands
        /// <summary>
        /// Public fields so the context menus can reach them; HandleCommandBindings binds each one
        /// to its Executed and CanExecute handlers and to its button.
        /// </summary>
        public RoutedCommand CommandAddProcess = new RoutedCommand();
        public RoutedCommand CommandEditProcess = new RoutedCommand();
        public RoutedCommand CommandRemoveProcess = new RoutedCommand();
        public RoutedCommand CommandAddShipment = new RoutedCommand();
        public RoutedCommand CommandEditShipmentGeneral = new RoutedCommand();
        public RoutedCommand CommandEditShipmentContent = new RoutedCommand();
        public RoutedCommand CommandDeleteShipment = new RoutedCommand();

        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        #endregion RoutedCommands

        #region Constructors
        /// <summary>
        /// Opens the window for a new transport process with the Default type; IsLoaded is set
        /// directly because nothing is loaded from storage in this path.
        /// </summary>
        public TransportProcessHandler()
        {
            // InitializeComponent must come first, because Initialize and AugmentForm work on the
            // named controls it creates.
            InitializeComponent();

            _dataCollection = DataCollection.CurrentInstance;
            Initialize();

            // AugmentForm assigns CurrentStorable again, so this object is what the working lists
            // and fields are copied from.
            CurrentStorable = new TransportProcess();
            CurrentStorable.TransportProcessType = TransportProcessType.Default;
            CurrentStorable.IsLoaded = true;

            AugmentForm(CurrentStorable);
        }

        /// <summary>
        /// Opens an existing process; Load runs before AugmentForm, which reads the process's
        /// fields and its Processes and Shipments collections.
        /// </summary>
        public TransportProcessHandler(DataCollection dataCollection, TransportProcess process)
        {
            InitializeComponent();
            _dataCollection = dataCollection;
            Initialize();
            _dataCollection.GenericStorableController.Load(process);

            AugmentForm(process);
        }
        #endregion Constructors

        #region HandlerSpecific
        /// <summary>
        /// Order matters: commands are bound first, then texts translated, then grid columns
        /// rendered, then the combo boxes filled from the data collection.
        /// </summary>
        private void Initialize()
        {
            HandleCommandBindings();
            Translate();
            InitializeDataGridProcesses();
            InitializeDataGridShipments();
            // Each combo box gets its own list snapshot taken at this moment, so warehouses or
            // transport types added later do not show up while the window is open.
            ComboBoxSourceWarehouse.ItemsSource = _dataCollection.Warehouse.ToList();
            ComboBoxTargetWarehouse.ItemsSource = _dataCollection.Warehouse.ToList();
            ComboBoxShippingType.ItemsSource = _dataCollection.TransportTypeCollection.ToList();


            // Hooks the embedded process tab control to this window, the data collection and the
            // tab manager, under the Process tab key.
            ProcessTabUserControl.Initialize(this, _dataCollection, TabManager.GetInstantiatedTabManager(), TabManagerTabs.Process.StringValue, true);
        }

        private void InitializeDataGridProcesses()
        {
            // Columns are cleared before rendering so that running this again does not duplicate
            // them; the column set comes from configuration.
            DataGridProcesses.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGridProcesses, _dataCollection.Configuration.TransportProcessConnectedProcessesColumns);
        }

        private void InitializeDataGridShipments()
        {
            DataGridShipments.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGridShipments, _dataCollection.Configuration.TransportShipmentColumns);
        }

        /// <summary>
        /// Each control is looked up by a translation key; several buttons share keys such as
        /// ButtonAdd.
        /// </summary>
        private void Translate()
        {
            ControlTranslator translator = ControlTranslator.Instance(_dataCollection);

            translator.TranslateWindow(this, "TransportProcessHandler");

            translator.TranslateTabItem(TabItemGeneral, "TabItemGeneral");
            translator.TranslateTabItem(TabItemProcesses, "TabItemProcesses");

            translator.TranslateLabel(LabelHeadlineProcesses, "GridProcesses");
            translator.TranslateLabel(LabelHeadlineShipments, "GridTransportShipments");

            translator.TranslateLabel(LabelTransportProcessIdentifier, "FormIdentifier");

            translator.TranslateLabel(NoDataLabelProcesses, "NoDataFound");
            translator.TranslateLabel(NoDataLabelShipments, "NoDataFound");

            translator.TranslateLabel(LabelTransportProcessName, "FormName");
            translator.TranslateLabel(LabelSourceWarehouse, "FormSourceWarehouse");
            translator.TranslateLabel(LabelTargetWarehouse, "FormTargetWarehouse");
            translator.TranslateLabel(LabelShippingDate, "FormShippingDate");
            
            translator.TranslateLabel(LabelTargetDate, "FormTargetDate");
            translator.TranslateLabel(LabelShippingType, "FormShippingType");
            translator.TranslateLabel(LabelShipmentDuration, "FormShipmentDuration");
            translator.TranslateLabel(LabelShippingDays, "FormShippingDays");

            // Placeholder text for new processes; AugmentForm replaces it with the real identifier
            // once the process is stored.
            TextBoxTransportProcessIdentifier.Text = translator.TranslateCode("InfoMessageNumberWillBeGenerated");

            translator.TranslateButton(ButtonAddProcess, "ButtonAdd");
            translator.TranslateButton(ButtonEditProcess, "ButtonEdit");
            translator.TranslateButton(ButtonRemoveProcess, "ButtonRemove");

            translator.TranslateButton(ButtonAddShipment, "ButtonAdd");
            translator.TranslateButton(ButtonEditShipmentGeneral, "ButtonEditGeneral");
            translator.TranslateButton(ButtonEditShipmentContent, "ButtonEditContent");
            translator.TranslateButton(ButtonDeleteShipment, "ButtonDelete");

            translator.TranslateButton(ButtonSave, "ButtonSave");
            translator.TranslateButton(ButtonApply, "ButtonApply");
            translator.TranslateButton(ButtonCancel, "ButtonCancel");
        }

        #endregion HandlerSpecific
        #region Handler Implementation

        /// <summary>
        /// Members required by IStorableHandler; Saved becomes true inside Save once validation
        /// passes, and Window_Closing reads it to decide whether to ask about saving.
        /// </summary>
        public TransportProcess CurrentStorable { get; set; }
        public bool Saved { get; set; }
        public bool IsReadOnly { get; set; }

        public object TabToOpen { get; set; }
        public object ObjectToSelect { get; set; }

        /// <summary>
        /// Clears the working lists before copying so a repeated call does not duplicate entries,
        /// and copies rather than references the storable's collections so edits stay local until
        /// Save.
        /// </summary>
        public void AugmentForm(TransportProcess storable)
        {
            CurrentStorable = storable;
            Processes.Clear();
            Shipments.Clear();
            Processes.AddRange(storable.Processes);
            Shipments.AddRange(storable.Shipments);

            TextBoxTransportProcessName.Text = storable.Name;
            ComboBoxSourceWarehouse.SelectedItem = storable.SourceWarehouse;
            ComboBoxTargetWarehouse.SelectedItem = storable.TargetWarehouse;
            ComboBoxShippingType.SelectedItem = storable.TransportShippingType;
            NumericUpDownShippingDays.Value = storable.ShippingDays;
            DatePickerShippingDate.SelectedDate = storable.ShippingDate;
            DatePickerTargetDate.SelectedDate = storable.TargetDate;

            RefreshDataGridProcesses();
            RefreshDataGridShipments();

            // For a process that is not yet stored the identifier box keeps the placeholder set in
            // Translate.
            if (CurrentStorable.IsStored)
            {
                TextBoxTransportProcessIdentifier.Text = CurrentStorable.Identifier;
            }

        }

        private void RefreshDataGridProcesses()
        {

            // A List<T> raises no change notifications, so the grid is detached, re-attached and
            // refreshed to make it re-read the list after adds and removes.
            DataGridProcesses.ItemsSource = null;
            DataGridProcesses.ItemsSource = Processes;
            DataGridProcesses.Items.Refresh();

            // Skipped when no process is connected; otherwise the hash codes of the connected
            // processes are the only list argument passed, all other criteria are null, false or
            // 0, and the out value is discarded.
            if (Processes.Any())
            {
                ProcessSqlFilter.Filter(
                            DataCollection.CurrentInstance,
                            null, false, false, false, false,
                            null, null,
                            null, null,
                            null,
                            null,
                            null,
                            null,
                            null,
                            null,
                            null,
                            null,
                            null,
                            null,
                            null,
                            null,
                            0,
                            null,
                            null,
                            null, null,
                            Processes.Select(pr => pr.Hashcode).ToList(),
                            null,
                            null,
                            null, out _);
            }

            // Shows in the process tab every process in the data collection whose
            // RootProcessHashcode belongs to a connected process; for example, with connected
            // processes A and B, any process rooted at A or at B is listed.
            ProcessTabUserControl.DisplayProcesses(_dataCollection.Processes.Where(p => Processes.Select(pr => pr.Hashcode).Contains(p.RootProcessHashcode)).ToList());
        }
        private void RefreshDataGridShipments()
        {

            // Same detach and re-attach as the process grid, since Shipments is a plain list as
            // well.
            DataGridShipments.ItemsSource = null;
            DataGridShipments.ItemsSource = Shipments;
            DataGridShipments.Items.Refresh();
        }

        public void EnableReadOnlyForm(bool readOnly, string message)
        {

        }

        /// <summary>
        /// Returns false and changes nothing when Validate fails (Validate has already shown the
        /// error popup); otherwise copies the form and working lists onto CurrentStorable, stores
        /// it and returns true.
        /// </summary>
        public bool Save()
        {
            if (Validate())
            {

                Saved = true;

                //In das Objekt speichern.
                CurrentStorable.Name = TextBoxTransportProcessName.Text;
                // Only the source warehouse is validated, so the target warehouse and shipping
                // type may be null here; a null SelectedItem casts to null without error.
                CurrentStorable.SourceWarehouse = (Warehouse)ComboBoxSourceWarehouse.SelectedItem;
                CurrentStorable.TargetWarehouse = (Warehouse)ComboBoxTargetWarehouse.SelectedItem;
                CurrentStorable.TransportShippingType = (TransportType)ComboBoxShippingType.SelectedItem;
                CurrentStorable.ShippingDays = NumericUpDownShippingDays.Value;
                CurrentStorable.ShippingDate = DatePickerShippingDate.SelectedDate;
                CurrentStorable.TargetDate = DatePickerTargetDate.SelectedDate;


                // The storable's list is cleared and rebuilt, so processes removed from the
                // working list drop out, and every remaining one is flagged HasTransportProcess.
                CurrentStorable.Processes.Clear();
                foreach (Process process in Processes)
                {
                    process.HasTransportProcess = true;
                    CurrentStorable.Processes.AddUnique(process);

                }

                // Same rebuild for shipments; each shipment is also registered in the data
                // collection's shipment list.
                CurrentStorable.Shipments.Clear();
                foreach (TransportShipment shipment in Shipments)
                {
                    // Each shipment takes over the process's shipping date and days, overwriting
                    // whatever it held before.
                    shipment.ShippingDate = CurrentStorable.ShippingDate;
                    shipment.ShippingDays = CurrentStorable.ShippingDays;

                    CurrentStorable.Shipments.AddUnique(shipment);
                    _dataCollection.TransportShipments.AddUnique(shipment);
                }

                // The process's two statuses are recomputed from its shipments through
                // TransportShipmentContentHandler.GetHighest, once for ValidationStatus and once
                // for TransportValidationStatus.
                CurrentStorable.ValidationStatus = TransportShipmentContentHandler.GetHighest(CurrentStorable.Shipments.Select(tp => tp.ValidationStatus));
                CurrentStorable.TransportValidationStatus = TransportShipmentContentHandler.GetHighest(CurrentStorable.Shipments.Select(tp => tp.TransportValidationStatus));

                // A stored process is only marked as changed, while a new one reserves its
                // identifier from the TransportProcess number assignment before it is handed to
                // storage.
                if (CurrentStorable.IsStored)
                {
                    CurrentStorable.HasChanged = true;
                }
                else
                {
                    GenericNumber generic = GenericNumberAssignment.GetGenericNumber(_dataCollection.GenericNumberAssignments, GenericNumberTargetType.TransportProcess, null);
                    CurrentStorable.Identifier = generic.ReserveNumber();
                }

                StoringProcessor.HandleStorable(CurrentStorable);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Collects every error message into one string so all failures appear in a single popup;
        /// the only rule checked is that a source warehouse is selected.
        /// </summary>
        public bool Validate()
        {
            bool valid = true;

            StringBuilder errorString = new StringBuilder();


            if (ComboBoxSourceWarehouse.SelectedItem == null)
            {
                errorString.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidSourceWarehouse"));
                valid = false;
            }

            if (!valid)
            {
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorString.ToString());
            }

            return valid;
        }
        #endregion Handler Implementation

        #region Handle CommandBindings

        /// <summary>
        /// Wires buttons, routed commands, key gestures and context menus; called once from
        /// Initialize.
        /// </summary>
        public void HandleCommandBindings()
        {
            // Name-to-command map given to the context menu builder; only the seven grid commands
            // are in it, not Save, Cancel or Apply.
            Dictionary<string, RoutedCommand> commandsShortCuts = new Dictionary<string, RoutedCommand>
            {
                {"CommandAddProcess", CommandAddProcess },
                {"CommandEditProcess", CommandEditProcess },
                {"CommandRemoveProcess", CommandRemoveProcess },
                {"CommandAddShipment", CommandAddShipment },
                {"CommandEditShipmentGeneral", CommandEditShipmentGeneral },
                {"CommandEditShipmentContent", CommandEditShipmentContent },
                {"CommandDeleteShipment", CommandDeleteShipment }
           };

            // Each binding supplies the Executed handler and a CanExecute handler, and assigning
            // the command to the button makes the button's enabled state follow CanExecute.
            CommandBinding bindingAdd = new CommandBinding(CommandAddProcess, CommandAddProcess_Executed, CanAddProcess);
            CommandBindings.Add(bindingAdd);
            ButtonAddProcess.Command = CommandAddProcess;

            CommandBinding bindingEdit = new CommandBinding(CommandEditProcess, CommandEditProcess_Executed, CanEditProcess);
            CommandBindings.Add(bindingEdit);
            ButtonEditProcess.Command = CommandEditProcess;

            CommandBinding bindingRemove = new CommandBinding(CommandRemoveProcess, CommandRemoveProcess_Executed, CanRemoveProcess);
            CommandBindings.Add(bindingRemove);
            ButtonRemoveProcess.Command = CommandRemoveProcess;

            CommandBinding bindingAddShipment = new CommandBinding(CommandAddShipment, CommandAddShipment_Executed, CanAddShipment);
            CommandBindings.Add(bindingAddShipment);
            ButtonAddShipment.Command = CommandAddShipment;

            CommandBinding bindingEditShipmentGeneral = new CommandBinding(CommandEditShipmentGeneral, CommandEditShipmentGeneral_Executed, CanEditShipment);
            CommandBindings.Add(bindingEditShipmentGeneral);
            ButtonEditShipmentGeneral.Command = CommandEditShipmentGeneral;

            CommandBinding bindingEditShipmentContent = new CommandBinding(CommandEditShipmentContent, CommandEditShipmentContent_Executed, CanEditShipment);
            CommandBindings.Add(bindingEditShipmentContent);
            ButtonEditShipmentContent.Command = CommandEditShipmentContent;

            CommandBinding bindingDeleteShipment = new CommandBinding(CommandDeleteShipment, CommandDeleteShipment_Executed, CanDeleteShipment);
            CommandBindings.Add(bindingDeleteShipment);
            ButtonDeleteShipment.Command = CommandDeleteShipment;

            // Save and Cancel get no CanExecute handler, so they are always executable.
            CommandBinding bindingSave = new CommandBinding(CommandSave, CommandSave_Executed);
            CommandBindings.Add(bindingSave);
            ButtonSave.Command = CommandSave;

            CommandBinding bindingCancel = new CommandBinding(CommandCancel, CommandCancel_Executed);
            CommandBindings.Add(bindingCancel);
            ButtonCancel.Command = CommandCancel;

            CommandBinding bindingApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            CommandBindings.Add(bindingApply);
            ButtonApply.Command = CommandApply;

            // Ctrl+S applies without closing, Ctrl+Enter saves and closes, and Escape cancels.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);

            // Built after all bindings exist, so the menu items can use the bound commands.
            _transportProcessContextMenu = new TransportProcessContextMenu(_dataCollection, commandsShortCuts);
            DataGridProcesses.ContextMenu = _transportProcessContextMenu.GetContextMenuTransportProcessProcesses(this);

            DataGridShipments.ContextMenu = _transportProcessContextMenu.GetContextMenuTransportShipments(this);
        }

        #region CanExecuteEventHandler

        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ButtonApply.IsEnabled;
        }

        /// <summary>
        /// Allows deletion only with exactly one shipment selected and only if that shipment's
        /// status is not Shipped.
        /// </summary>
        private void CanDeleteShipment(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridShipments.SelectedItem != null
                            && DataGridShipments.SelectedItems.Count == 1
                            && (DataGridShipments.SelectedItem as TransportShipment).Status != TransportShipmentStatus.Shipped;
        }

        private void CanShipShipment(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridShipments.SelectedItem != null
                            && DataGridShipments.SelectedItems.Count == 1
                            && (DataGridShipments.SelectedItem as TransportShipment).Status != TransportShipmentStatus.Shipped;
        }

        /// <summary>
        /// Both shipment edit commands share this check: exactly one shipment selected.
        /// </summary>
        private void CanEditShipment(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridShipments.SelectedItem != null
                            && DataGridShipments.SelectedItems.Count == 1;
        }

        /// <summary>
        /// A shipment can only be added once at least one process is in the working list.
        /// </summary>
        private void CanAddShipment(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = Processes.Count > 0;
        }

        private void CanRemoveProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridProcesses.SelectedItem != null
                            && DataGridProcesses.SelectedItems.Count == 1;
        }

        private void CanEditProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridProcesses.SelectedItem != null
                            && DataGridProcesses.SelectedItems.Count == 1;
        }
        private void CanAddProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
        #endregion CanExecuteEventHandler

        #region ExecutedEventHandler
        /// <summary>
        /// Saves without closing and then refreshes both grids, whether or not Save passed
        /// validation; like every handler below, any exception is logged with CurrentStorable and
        /// the window stays open.
        /// </summary>
        private void CommandApply_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Save();
                RefreshDataGridProcesses();
                RefreshDataGridShipments();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Close raises Window_Closing, which may still ask whether to save.
        /// </summary>
        private void CommandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Closes only when Save succeeds; because Save has then set Saved, Window_Closing does not
        /// ask again.
        /// </summary>
        private void CommandSave_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    Close();
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// After confirmation, each selected shipment found in the working list gets a deletion
        /// history record, leaves the list and is stored as deleted immediately, without waiting
        /// for Save.
        /// </summary>
        private void CommandDeleteShipment_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (PopupControls.DialogueDeleteObject(this, _dataCollection.Configuration, "TransportShipment") == MessageBoxResult.OK)
                {
                    // Removing from Shipments inside the loop does not shrink SelectedItems,
                    // because the plain list raises no notification and the grid is only refreshed
                    // after the loop.
                    for (int i = 0; i < DataGridShipments.SelectedItems.Count; i++)
                    {

                        TransportShipment Shipment = (TransportShipment)DataGridShipments.SelectedItems[i];
                        if (Shipments.Contains(Shipment))
                        {
                            HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.TransportShipment, Shipment);

                            Shipments.Remove(Shipment);

                            Shipment.IsDeleted = true;
                            StoringProcessor.HandleStorable(Shipment);
                        }
                    }

                    RefreshDataGridShipments();
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Saves first so the dialog works against the current form values, although the Save
        /// result is not checked here; the grid is refreshed whether or not the dialog saved.
        /// </summary>
        private void CommandEditShipmentGeneral_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DataGridShipments.SelectedItem != null)
                {
                    Save();
                    TransportShipmentGeneralHandler handler = new TransportShipmentGeneralHandler(_dataCollection, DataGridShipments.SelectedItem as TransportShipment);
                    handler.Owner = this;
                    handler.CurrentTransportProcess = CurrentStorable;
                    handler.ShowDialog();

                    RefreshDataGridShipments();
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Same flow as the general edit but opens the content dialog; double-clicking the shipment
        /// grid also lands here.
        /// </summary>
        private void CommandEditShipmentContent_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DataGridShipments.SelectedItem != null)
                {
                    Save();
                    TransportShipmentContentHandler handler = new TransportShipmentContentHandler(_dataCollection, DataGridShipments.SelectedItem as TransportShipment);
                    handler.Owner = this;
                    handler.CurrentTransportProcess = CurrentStorable;
                    handler.ShowDialog();

                    RefreshDataGridShipments();
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Unlike the edit commands, a failed Save aborts the add; the new shipment enters the
        /// working list only if the dialog reports Saved, and reaches the process on the next Save.
        /// </summary>
        private void CommandAddShipment_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!Save())
                {
                    return;
                }
                TransportShipmentGeneralHandler handler = new TransportShipmentGeneralHandler(_dataCollection);
                handler.Owner = this;
                handler.CurrentTransportProcess = CurrentStorable;
                handler.ShowDialog();

                if (handler.Saved)
                {
                    Shipments.Add(handler.CurrentStorable);
                }

                RefreshDataGridShipments();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// A selected process is removed only if no transport package in any shipment has it as
        /// SourceProcess, matched by Hashcode; for example, a process that supplied a package to
        /// one shipment stays in the list.
        /// </summary>
        private void CommandRemoveProcess_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                foreach (Process process in DataGridProcesses.SelectedItems)
                {
                    if (!Shipments.SelectMany(s => s.TransportPackages).Any(tp => tp.SourceProcess != null && tp.SourceProcess.Hashcode == process.Hashcode))
                    {
                        // The process leaves the working list at once and is flagged as changed
                        // with HasTransportProcess false, while CurrentStorable.Processes is only
                        // rebuilt on the next Save.
                        Processes.Remove(process);

                        process.HasTransportProcess = false;
                        process.HasChanged = true;
                        process.UpdateHasTransportProcess();
                    }
                }

                RefreshDataGridProcesses();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Opens the process editor for the selected process and redraws the grid only if that
        /// editor saved.
        /// </summary>
        private void CommandEditProcess_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DataGridProcesses.SelectedItem != null)
                {
                    ProcessHandler handler = new ProcessHandler(_dataCollection, DataGridProcesses.SelectedItem as Process);
                    handler.Owner = this;
                    handler.ShowDialog();

                    if (handler.Saved)
                    {
                        RefreshDataGridProcesses();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// The chooser's filter grid is hidden and its LambdaFilter allows only selling processes
        /// of the Confirmation variation; Filter is called after the lambda is added so the list
        /// already reflects it when the dialog opens.
        /// </summary>
        private void CommandAddProcess_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                ProcessChooseHandler processChooseHandler = new ProcessChooseHandler(_dataCollection, false);
                processChooseHandler.FilterGrid.Visibility = Visibility.Collapsed;
                processChooseHandler.LambdaFilter += p => p.ProcessType == ProcessType.SellingProcess && p.ProcessVariation == ProcessVariation.Confirmation;
                processChooseHandler.Filter();
                processChooseHandler.Owner = this;
                processChooseHandler.ShowDialog();

                if (processChooseHandler.Saved)
                {
                    // The chosen process is added to the working list only when the chooser
                    // reports Saved.
                    Processes.AddUnique(processChooseHandler.CurrentProcess);
                }
                RefreshDataGridProcesses();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Double-clicking the process grid runs the same edit command as the edit button.
        /// </summary>
        private void DataGridProcesses_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                CommandEditProcess.Execute(null, null);
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }


        private void DataGridShipments_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                CommandEditShipmentContent.Execute(null, null);
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }
        #endregion ExecutedEventHandler
        #endregion Handle CommandBindings

        /// <summary>
        /// Rebuilds the duration choices when a warehouse selection changes.
        /// </summary>
        private void ComboBoxWarehouse_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                RefreshComboBoxShipmentDuration();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Rebuilds the duration choices when the shipping type changes.
        /// </summary>
        private void ComboBoxShippingType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                RefreshComboBoxShipmentDuration();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Offers only durations whose source warehouse, target warehouse and shipping type all
        /// equal the current selections, compared by reference; the list is cleared when any of the
        /// three is missing.
        /// </summary>
        private void RefreshComboBoxShipmentDuration()
        {
            if (ComboBoxSourceWarehouse.SelectedItem != null
                && ComboBoxTargetWarehouse.SelectedItem != null
                && ComboBoxShippingType.SelectedItem != null)
            {
                List<SelectionHelper<TransportShipmentDuration>> shipmentDurations = _dataCollection.TransportShipmentDurations
                                                                                                    .Where(ts => ts.SourceWarehouse == ComboBoxSourceWarehouse.SelectedItem &&
                                                                                                                 ts.TargetWarehouse == ComboBoxTargetWarehouse.SelectedItem &&
                                                                                                                 ts.TransportShippingType == ComboBoxShippingType.SelectedItem)
                                                                                                    .CreateSelectableObjectList();
                // A blank entry whose Content is null goes first, so the user can pick no
                // duration; choosing it leaves the shipping days unchanged.
                shipmentDurations.Insert(0, new SelectionHelper<TransportShipmentDuration>());
                ComboBoxShipmentDuration.ItemsSource = shipmentDurations;
            }
            else
            {
                ComboBoxShipmentDuration.ItemsSource = null;
            }
        }

        /// <summary>
        /// Copies the chosen duration's ShippingDays into the numeric field, e.g. a duration with 5
        /// days sets the field to 5; a null selection or the blank entry is ignored, and the field
        /// can still be edited by hand.
        /// </summary>
        private void ComboBoxShipmentDuration_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (ComboBoxShipmentDuration.SelectedItem != null && (ComboBoxShipmentDuration.SelectedItem as SelectionHelper<TransportShipmentDuration>).Content != null)
                {
                    NumericUpDownShippingDays.Value = (ComboBoxShipmentDuration.SelectedItem as SelectionHelper<TransportShipmentDuration>).Content.ShippingDays;
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Asks about saving only when Save and Apply can execute, the current user has
        /// ShowSaveQuestionOnClosing on and Saved is still false; Yes saves and keeps the window
        /// open if validation fails, Cancel keeps it open, and No closes without saving.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Saved is never reset in this window, so after any successful Save or Apply the
                // question is no longer asked, even if the form was edited afterwards.
                if (CommandSave.CanExecute(null, null) && CommandApply.CanExecute(null, null))
                {
                    if (DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                    {
                        MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSaveProcess"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseProcess"));
                        if (result == MessageBoxResult.Yes)
                        {
                            if (Save())
                            {
                                Saved = true;
                            }
                            else
                            {
                                e.Cancel = true;
                            }
                        }
                        else if (result == MessageBoxResult.Cancel)
                        {
                            e.Cancel = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }
    }
}
