/*
 * Maintains an editable list of tracking identifiers for a process in a WPF grid, filled from
 * barcode scans, a New dialog, edits and deletes. Initialize must run first: it creates both
 * lists, translates labels, binds the three commands, builds the grid columns and subscribes to
 * the barcode input. AugmentForm then takes over the process's own list, the command handlers
 * change it, and each change is followed by RefreshDataGrid. Save hands the current list and the
 * deleted stored identifiers back to the process.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaktionslogik für TrackingNumberUserControl.xaml
    /// </summary>
    public partial class TrackingNumberUserControl : UserControl
    {

        /// <summary>
        /// Set only by Initialize, so every member that reads it needs Initialize to have run.
        /// </summary>
        private DataCollection _dataCollection;
        private Window _owner;

        /// <summary>
        /// After AugmentForm this is the very list object held by the process, so additions and
        /// removals here change the process's list directly.
        /// </summary>
        public List<TrackingIdentifier> TrackingIdentifiers { get; private set; }
        /// <summary>
        /// Collects only identifiers that were already stored and then deleted here, so Save can
        /// pass them to the process; deleted unstored ones are simply dropped.
        /// </summary>
        public List<TrackingIdentifier> RemovedTrackingIdentifiers { get; private set; }

        /// <summary>
        /// Each button gets its routed command, and the CanExecute handlers re-check read-only mode
        /// and the grid selection to enable or disable it.
        /// </summary>
        private void HandleCommandBindings()
        {
            CommandBinding commandBindingNew = new CommandBinding(CommandNewTrackingNumber, CommandNewTrackingNumberExecuted, CanAdd);
            this.CommandBindings.Add(commandBindingNew);
            ButtonNewTrackingNumber.Command = CommandNewTrackingNumber;

            CommandBinding commandBindingEdit = new CommandBinding(CommandEditTrackingNumber, CommandEditTrackingNumberExecuted, CanEdit);
            this.CommandBindings.Add(commandBindingEdit);
            ButtonEditTrackingNumber.Command = CommandEditTrackingNumber;

            CommandBinding commandBindingDelete = new CommandBinding(CommandDeleteTrackingNumber, CommandDeleteTrackingNumberExecuted, CanDelete);
            this.CommandBindings.Add(commandBindingDelete);
            ButtonDeleteTrackingNumber.Command = CommandDeleteTrackingNumber;
        }

        private void CanAdd(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly;
        }

        private void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            // Exactly one row is required because the edit handler works on the single
            // SelectedItem.
            e.CanExecute = !IsReadOnly && DataGrid.SelectedItems.Count == 1;
        }

        private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly && DataGrid.SelectedItems.Count > 0;
        }

        /// <summary>
        /// Created as field initializers, so they exist before HandleCommandBindings wires them to
        /// bindings and buttons.
        /// </summary>
        public RoutedCommand CommandNewTrackingNumber = new RoutedCommand();
        public RoutedCommand CommandEditTrackingNumber = new RoutedCommand();
        public RoutedCommand CommandDeleteTrackingNumber = new RoutedCommand();

        public TrackingNumberUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The lists created here are empty placeholders until AugmentForm replaces
        /// TrackingIdentifiers with the process's list.
        /// </summary>
        public void Initialize(DataCollection dataCollection, Window owner)
        {
            _dataCollection = dataCollection;
            _owner = owner;
            TrackingIdentifiers = new List<TrackingIdentifier>();
            RemovedTrackingIdentifiers = new List<TrackingIdentifier>();
            HandleTranslation();
            HandleCommandBindings();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.TrackingNumberColumns, true);
            BarcodeInputUserControl.Initialize(_dataCollection);
            BarcodeInputUserControl.DisableQuantityInput();
            BarcodeInputUserControl.EnterText += HandleBarcodeInputPieces;
        }

        public bool IsReadOnly { get; set; }

        /// <summary>
        /// Besides disabling the controls, it sets IsReadOnly, which the CanAdd, CanEdit and
        /// CanDelete handlers also check.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly)
        {
            IsReadOnly = isReadOnly;
            BarcodeInputUserControl.IsEnabled = !isReadOnly;
            ButtonNewTrackingNumber.IsEnabled = !isReadOnly;
            ButtonEditTrackingNumber.IsEnabled = !isReadOnly;
            ButtonDeleteTrackingNumber.IsEnabled = !isReadOnly;
        }

        private void HandleTranslation()
        {
            CultureControls.InitializeCulture(_dataCollection);
            ControlTranslator.Instance(_dataCollection).TranslateLabel(LabelTrackingNumbers, "FormTrackingNumbers");
            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
            ButtonNewTrackingNumber.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonNew");
            ButtonEditTrackingNumber.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonEdit");
            ButtonDeleteTrackingNumber.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonDelete");
        }

        public void AugmentForm(Process process)
        {
            TrackingIdentifiers = process.TrackingIdentifiers;
            RefreshDataGrid();
        }

        /// <summary>
        /// The list raises no change notifications, and reassigning the same instance would not
        /// refresh the grid, so the source is cleared first to force the rows to be rebuilt.
        /// </summary>
        private void RefreshDataGrid()
        {
            DataGrid.ItemsSource = null;
            DataGrid.ItemsSource = TrackingIdentifiers;
        }

        /// <summary>
        /// Runs on each barcode EnterText event; empty text is ignored. The input is cleared before
        /// the identifier is built, and the new entry is marked loaded but not stored and
        /// unchanged, with its provider chosen from the scanned number itself.
        /// </summary>
        private void HandleBarcodeInputPieces(BarcodeInputUserControl sender, string trackingNumber, decimal countLeft)
        {
            try
            {
                if (!String.IsNullOrEmpty(trackingNumber))
                {
                    BarcodeInputUserControl.Clear();

                    TrackingIdentifier trackingIdentifier = new TrackingIdentifier();
                    trackingIdentifier.IsLoaded = true;
                    trackingIdentifier.IsStored = false;
                    trackingIdentifier.HasChanged = false;
                    trackingIdentifier.TrackingNumber = trackingNumber;
                    trackingIdentifier.TrackingProvider = TrackingProvider.GetTrackingProviderForTrackingNumber(trackingNumber);
                    TrackingIdentifiers.Add(trackingIdentifier);

                    RefreshDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Opens the tracking number dialog modally; only when it reports Saved is its identifier
        /// appended, so a cancelled dialog leaves the list untouched.
        /// </summary>
        private void CommandNewTrackingNumberExecuted(object sender, RoutedEventArgs e)
        {
            try
            {
                TrackingNumberHandler trackingNumberHandler = new TrackingNumberHandler(_dataCollection);
                trackingNumberHandler.Owner = _owner;
                trackingNumberHandler.ShowDialog();

                if (trackingNumberHandler.Saved)
                {
                    TrackingIdentifiers.Add(trackingNumberHandler.TrackingIdentifier);
                    RefreshDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// No item is replaced here: the dialog receives the selected instance from the list, and
        /// on Saved the grid is only refreshed to show that instance's current values.
        /// </summary>
        private void CommandEditTrackingNumberExecuted(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGrid.SelectedItem != null)
                {
                    TrackingIdentifier trackingIdentifier = (TrackingIdentifier)DataGrid.SelectedItem;

                    TrackingNumberHandler trackingNumberHandler = new TrackingNumberHandler(_dataCollection, trackingIdentifier);
                    trackingNumberHandler.Owner = _owner;
                    trackingNumberHandler.ShowDialog();

                    if (trackingNumberHandler.Saved)
                    {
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
        /// After confirmation, every selected identifier is taken out of the list. Removing from
        /// the plain list raises no grid notification, so the selection being enumerated stays
        /// intact until RefreshDataGrid. For example, deleting one stored and one new identifier
        /// shrinks the list by two and adds one entry to RemovedTrackingIdentifiers, and the
        /// Contains check keeps a stored one from being recorded twice.
        /// </summary>
        private void CommandDeleteTrackingNumberExecuted(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGrid.SelectedItems.Count > 0)
                {
                    if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("TrackingIdentifier")) == MessageBoxResult.OK)
                    {
                        foreach (TrackingIdentifier trackingIdentifier in DataGrid.SelectedItems)
                        {
                            if (TrackingIdentifiers.Contains(trackingIdentifier))
                            {
                                TrackingIdentifiers.Remove(trackingIdentifier);
                            }
                            if (trackingIdentifier.IsStored)
                            {
                                if (!RemovedTrackingIdentifiers.Contains(trackingIdentifier))
                                {
                                    RemovedTrackingIdentifiers.Add(trackingIdentifier);
                                }
                            }
                        }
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
        /// The edit command runs only when the element under the pointer lies inside a DataGridRow,
        /// so double-clicking a header or the empty area below the rows does nothing; the command
        /// then works on the current selection.
        /// </summary>
        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                IInputElement obj = e.MouseDevice.DirectlyOver;

                if (obj is FrameworkElement)
                {
                    DataGridRow dataGridRow = ((FrameworkElement)obj).FindAncestor<DataGridRow>();

                    if (dataGridRow != null)
                    {
                        CommandEditTrackingNumber.Execute(null, null);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Assigns the list references themselves, not copies, so later changes through this
        /// control still reach the process.
        /// </summary>
        public void Save(Process process)
        {
            process.TrackingIdentifiers = TrackingIdentifiers;
            process.RemovedTrackingIdentifiers = RemovedTrackingIdentifiers;
        }


    }
}
