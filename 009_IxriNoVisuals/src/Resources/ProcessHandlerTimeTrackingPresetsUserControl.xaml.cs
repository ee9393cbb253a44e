/*
 * Shows the time tracking presets of one Process in a grid and lets the user add, edit and delete
 * them through routed commands bound to three buttons. Initialize must run first: it keeps the
 * owner window and DataCollection, builds the grid columns, binds the commands and translates the
 * labels. AugmentForm then loads the presets whose ProcessHashcode matches the process.
 * TimeTrackingPresets is the list the grid shows, and every add, edit or delete goes to
 * StoringProcessor.HandleStorable immediately. Read-only mode is enforced by disabling the grid
 * and through the commands' CanExecute handlers.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using PopupControls = IxriNo.Visuals.Controller.PopupControls;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    ///     Interaction logic for ProcessHandlerTimeTrackingPresetsUserControl.xaml
    /// </summary>
    public partial class ProcessHandlerTimeTrackingPresetsUserControl : System.Windows.Controls.UserControl, IValidatable
    {
        private DataCollection _dataCollection { get; set; }
        /// <summary>
        /// Backs the grid. AugmentForm replaces it with a new list, while add, edit and delete
        /// change it in place.
        /// </summary>
        public List<TimeTrackingPreset> TimeTrackingPresets = new List<TimeTrackingPreset>();
        /// <summary>
        /// Deleted presets are collected here after being marked and stored, and this file only
        /// ever adds to it.
        /// </summary>
        public List<TimeTrackingPreset> DeletedTimeTrackingPresets = new List<TimeTrackingPreset>();

        /// <summary>
        /// Null until AugmentForm runs, so presets added before then get a null Name and
        /// ProcessHashcode.
        /// </summary>
        public Process CurrentStorable { get; set; }

        private Window _owner { get; set; }

        // Command Bindings for the preset buttons
        public RoutedCommand CommandAddTimeTrackingPreset = new RoutedCommand();
        public RoutedCommand CommandEditTimeTrackingPreset = new RoutedCommand();
        public RoutedCommand CommandDeleteTimeTrackingPreset = new RoutedCommand();


        public ProcessHandlerTimeTrackingPresetsUserControl()
        {
            InitializeComponent();
        }

        public void Initialize(Window owner, DataCollection dataCollection)
        {
            _owner = owner;
            _dataCollection = dataCollection;

            // Columns are cleared before rendering so the configured set is not appended to
            // existing ones.
            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.TimeTrackingPresetColumns);

            HandleCommandBindings();
            TranslateControls();
        }

        private void TranslateControls()
        {
            var ct = ControlTranslator.Instance(_dataCollection);

            ct.TranslateButton(ButtonDeleteTimeTrackingPreset, "ButtonDelete");
            ct.TranslateButton(ButtonNewTimeTrackingPreset, "ButtonAdd");
            ct.TranslateButton(ButtonEditTimeTrackingPreset, "ButtonEdit");
            ct.TranslateLabel(LabelPresets, "FormTimeTrackingPresets");
        }

        public bool IsReadOnly { get; private set; }

        public void EnableReadOnlyForm(bool isReadOnly)
        {
            IsReadOnly = isReadOnly;
            // Disabling the grid blocks direct interaction; the New, Edit and Delete commands
            // check IsReadOnly in their CanExecute handlers.
            DataGrid.IsEnabled = !isReadOnly;
            // Asks WPF to re-run CanExecute so the three buttons reflect the new IsReadOnly state
            // without waiting for further user input.
            CommandManager.InvalidateRequerySuggested();
        }

        public void AugmentForm(Process process)
        {
            CurrentStorable = process;
            // Single quotes in the hashcode are doubled so it stays one quoted literal: a hashcode
            // ab'c gives the filter ProcessHashcode='ab''c'. The loaded list replaces the previous
            // one, so objects held only by the old list are no longer shown.
            TimeTrackingPresets = _dataCollection.GenericStorableController.LoadAll<TimeTrackingPreset>(null, null, $"ProcessHashcode='{process.Hashcode?.Replace("'", "''")}'", true);
            RefreshDataGrid();
        }

        public bool Validate(ref string errorMessage)
        {
            // There are no rules to check here, because presets are stored as soon as they change.
            return true;
        }

        #region Private Functions for Gui & Control

        /// <summary>
        /// Binds the WPF Commands of the buttons to the methods which add, edit and delete presets
        /// </summary>
        private void HandleCommandBindings()
        {
            // Each command gets its Executed and CanExecute handlers on this control. Assigning
            // the command to a button makes that button enable or disable as CanExecute reports.
            var nb = new CommandBinding(CommandAddTimeTrackingPreset, CommandAddTimeTrackingPreset_Executed,
                CanAddConnection);
            CommandBindings.Add(nb);
            ButtonNewTimeTrackingPreset.Command = CommandAddTimeTrackingPreset;

            var eb = new CommandBinding(CommandEditTimeTrackingPreset, CommandEditTimeTrackingPreset_Executed,
                CanEditConnection);
            CommandBindings.Add(eb);
            ButtonEditTimeTrackingPreset.Command = CommandEditTimeTrackingPreset;

            var db = new CommandBinding(CommandDeleteTimeTrackingPreset, CommandDeleteTimeTrackingPreset_Executed,
                CanDeleteConnection);
            CommandBindings.Add(db);
            ButtonDeleteTimeTrackingPreset.Command = CommandDeleteTimeTrackingPreset;
        }

        private void CanAddConnection(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly;
        }

        private void CanEditConnection(object sender, CanExecuteRoutedEventArgs e)
        {
            // Edit and delete act on DataGrid.SelectedItem, so both need a selected row.
            e.CanExecute = !IsReadOnly && DataGrid.SelectedItem != null;
        }

        private void CanDeleteConnection(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly && DataGrid.SelectedItem != null;
        }

        #endregion

        #region WPF Command Executions

        private void CommandDeleteTimeTrackingPreset_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The dialog names the object by the translation of TimeTrackingPreset, and
                // nothing happens unless the user confirms with OK.
                if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("TimeTrackingPreset")) == MessageBoxResult.OK)
                {
                    var preset = DataGrid.SelectedItem as TimeTrackingPreset;
                    if (preset != null)
                    {
                        // The flag is set before HandleStorable so the stored record is marked
                        // deleted. The preset then leaves the grid list and moves to
                        // DeletedTimeTrackingPresets.
                        preset.IsDeleted = true;
                        TimeTrackingPresets.Remove(preset);
                        DeletedTimeTrackingPresets.Add(preset);

                        StoringProcessor.HandleStorable(preset);
                    }

                    RefreshDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandAddTimeTrackingPreset_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var timeTrackingPreset = new TimeTrackingPreset();
                // The preset's user data is filled in before the dialog opens, and its name
                // defaults to the process identifier.
                TimeTrackingController.FillTimeTrackingUser(_dataCollection, timeTrackingPreset);
                timeTrackingPreset.Name = CurrentStorable?.Identifier;
                timeTrackingPreset.ProcessHashcode = CurrentStorable?.Hashcode;

                var subform = new TimeTrackingPresetHandler(_dataCollection) { Owner = _owner };
                subform.AugmentForm(timeTrackingPreset);

                subform.ShowDialog();

                // A cancelled dialog discards the new preset, which is then never added or stored.
                if (subform.Saved)
                {
                    // IsLoaded is set before the preset joins the list and is stored.
                    timeTrackingPreset.IsLoaded = true;
                    TimeTrackingPresets.Add(timeTrackingPreset);

                    StoringProcessor.HandleStorable(timeTrackingPreset);

                    RefreshDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandEditTimeTrackingPreset_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var timeTrackingPreset = DataGrid.SelectedItem as TimeTrackingPreset;
                if (timeTrackingPreset == null)
                {
                    return;
                }

                var subform = new TimeTrackingPresetHandler(_dataCollection) { Owner = _owner };
                subform.AugmentForm(timeTrackingPreset);

                subform.ShowDialog();

                if (subform.Saved)
                {
                    // If the preset's ProcessHashcode no longer matches the current process after
                    // the dialog, the preset leaves this grid's list but is still stored with its
                    // new link.
                    if(CurrentStorable != null && timeTrackingPreset.ProcessHashcode != CurrentStorable.Hashcode)
                    {
                        TimeTrackingPresets.Remove(timeTrackingPreset);
                    }

                    StoringProcessor.HandleStorable(timeTrackingPreset);

                    RefreshDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion

        public void RefreshDataGrid()
        {
            // TimeTrackingPresets is a plain List that raises no change notifications, so the
            // source is set to null and reassigned to make the grid pick up added or removed
            // items.
            DataGrid.ItemsSource = null;
            DataGrid.ItemsSource = TimeTrackingPresets;
            DataGrid.Items.Refresh();
        }

        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Reuses the edit handler with null event args, which that handler never reads.
                // This path skips CanEditConnection, but in read-only mode the grid is disabled
                // and receives no double-click.
                CommandEditTimeTrackingPreset_Executed(sender, null);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
