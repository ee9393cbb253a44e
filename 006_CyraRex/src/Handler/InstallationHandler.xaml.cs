/*
 * A WPF window for working on one Process's installation data. It shows the process's positions in
 * a grid, filtered by a sub-group combo box, and a second tab lists the positions of transport
 * packages that came from the same process. The selected grid row is passed to a work-unit
 * control. The constructor must run Initialize (command bindings, translation, child controls,
 * grid columns) before AugmentForm loads the process, so _isInitialized is already true when
 * AugmentForm selects the first row. Save, Apply and Cancel are routed commands with key gestures,
 * and a further command writes a dialog's date onto the selected positions.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.ContextMenu;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using CyraRex.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace CyraRex.Handler
{
    public partial class InstallationHandler : Window, IStorableHandlerUserControl<Process>
    {
        private DataCollection _dataCollection;
        /// <summary>
        /// Stays false until Initialize has finished, so DataGridPositions_SelectionChanged ignores
        /// selection events raised while the window and its child controls are still being set up.
        /// </summary>
        private bool _isInitialized;
        private ProcessContextMenu _contextMenu;
        /// <summary>
        /// Both dictionaries are handed to ProcessContextMenu. In the shown code only the
        /// planned-date command is added, and the binding dictionary stays empty.
        /// </summary>
        private Dictionary<string, Binding> _bindingCollection;
        private Dictionary<string, RoutedCommand> _commandCollection;

        public Process CurrentStorable { get; set; }
        /// <summary>
        /// Set to true by Save, so a caller can tell after the window closes whether Apply or Save
        /// ever ran.
        /// </summary>
        public bool Saved { get; set; }
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        public RoutedCommand CommandEditPlannedInstallationDate = new RoutedCommand();
        List<IStorableBase> StorablesToStore = new List<IStorableBase>();
        public bool IsReadOnly { get; set; }

        public object TabToOpen { get; set; }
        public object ObjectToSelect { get; set; }

        public InstallationHandler(DataCollection dataCollection, Process process)
        {
            // Builds the XAML controls first, because Initialize and AugmentForm read and write
            // them.
            this.InitializeComponent();

            _dataCollection = dataCollection;
            this.Initialize();
            this.AugmentForm(process);
        }

        private void Initialize()
        {
            _isInitialized = false;
            this.HandleCommandBindings();
            this.Translate();
            // Both child controls get this window and the shared DataCollection before any process
            // is shown.
            TransportPositionsTabUserControl.Initialize(this, _dataCollection);
            SubGroupTreeViewUserControl.Initialize<PositionSubGroup>(_dataCollection);
            this.InitializeDataGridSourcePositions();
            WorkUnitUserControl.Initialize(this, _dataCollection);
            _isInitialized = true;
        }

        private void InitializeDataGridSourcePositions()
        {
            // Clearing first keeps the columns from being added twice if this method runs again.
            this.DataGridPositions.Columns.Clear();
            DataGridControls.RenderDataGridColumns(this.DataGridPositions, _dataCollection.Configuration.InstallationHandlerPositionColumns, true);
        }

        private void RenderComboBoxPositionSubGroups()
        {
            var entries = new List<Tuple<PositionSubGroup, string>>();
            // The first entry pairs a null sub-group with the "GridAll" translation. AugmentForm
            // selects this index 0 entry by default.
            entries.Add(new Tuple<PositionSubGroup, string>(null, _dataCollection.Configuration.TranslationCollection.GetTranslation("GridAll")));
            if (CurrentStorable != null)
            {
                foreach (var posSubGroup in CurrentStorable.PositionSubGroups)
                {
                    // Each label is the sub-group's path within the process's own sub-groups, with
                    // " -> " passed as the separator.
                    var entry = new Tuple<PositionSubGroup, string>(posSubGroup, PositionController.GetPositionSubGroupPath(posSubGroup, CurrentStorable.PositionSubGroups, " -> "));
                    entries.Add(entry);
                }
            }
            ComboBoxPositionSubGroups.ItemsSource = entries;
            ComboBoxPositionSubGroups.Items.Refresh();
        }

        public void EnableReadOnlyForm(bool readOnly, string message)
        {
            // Only the flag is stored, and the message is not used here. CanSave, CanApply and
            // CanEditPlannedInstallationDate read the flag on their next CanExecute query.
            this.IsReadOnly = readOnly;
        }

        private void Translate()
        {
            // Each control is looked up under a translation key; the window itself uses the key
            // "InstallationHandler".
            var translator = ControlTranslator.Instance(_dataCollection);
            translator.TranslateWindow(this, "InstallationHandler");
            translator.TranslateTabItem(this.TabItemInstallation, "TabItemInstallation");
            translator.TranslateTabItem(this.TabItemTransportPositions, "TabItemTransportPositions");
            translator.TranslateLabel(this.NoDataLabelPositions, "NoDataFound");
            translator.TranslateLabel(this.LabelSubGroup, "FormPositionSubGroup");
            translator.TranslateButton(this.ButtonSave, "ButtonSave");
            translator.TranslateButton(this.ButtonApply, "ButtonApply");
            translator.TranslateButton(this.ButtonCancel, "ButtonCancel");
        }

        #region Commands

        public void HandleCommandBindings()
        {
            // The dictionaries are created fresh, so calling this again replaces what a previous
            // context menu was given.
            _commandCollection = new Dictionary<string, RoutedCommand>();
            _bindingCollection = new Dictionary<string, Binding>();

            CommandBinding cbSave = new CommandBinding(CommandSave, CommandSave_Executed, CanSave);
            this.CommandBindings.Add(cbSave);
            this.ButtonSave.Command = CommandSave;

            CommandBinding cbCancel = new CommandBinding(CommandCancel, CommandCancel_Executed);
            this.CommandBindings.Add(cbCancel);
            this.ButtonCancel.Command = CommandCancel;

            CommandBinding cbApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            this.CommandBindings.Add(cbApply);
            this.ButtonApply.Command = CommandApply;

            CommandBinding cbEditPlannedInstallationDate = new CommandBinding(CommandEditPlannedInstallationDate, CommandEditPlannedInstallationDate_Executed, CanEditPlannedInstallationDate);
            this.CommandBindings.Add(cbEditPlannedInstallationDate);
            // This is the only command placed in the dictionary, so it is the one the context menu
            // can reach. Unlike the others, it has no button.
            _commandCollection.Add("CommandEditPlannedInstallationDate", CommandEditPlannedInstallationDate);

            // Ctrl+S applies (saves and keeps the window open), Ctrl+Enter saves and closes, and
            // Escape cancels.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, this.CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Enter, ModifierKeys.Control, this.CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, this.CommandCancel);

            // Built only after the command dictionary is filled, because the menu receives it at
            // construction.
            _contextMenu = new ProcessContextMenu(_dataCollection, _commandCollection, _bindingCollection);
        }

        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            // Apply can run only while the form is writable and the Apply button itself is enabled.
            e.CanExecute = this.IsReadOnly == false && this.ButtonApply.IsEnabled == true;
        }

        private void CanSave(object sender, CanExecuteRoutedEventArgs e)
        {
            // Save does not check the Apply button's state, so it stays available whenever the
            // form is writable.
            e.CanExecute = this.IsReadOnly == false;
        }
        #endregion

        public void AugmentForm(Process storable)
        {
            this.CurrentStorable = storable;
            // The process is loaded and augmented with the collection before anything reads its
            // positions or sub-groups.
            this.CurrentStorable.Load();
            this.CurrentStorable.AugmentAll(_dataCollection);
            // Only non-anonymous transport packages whose source process has the same Hashcode are
            // used. Their positions are flattened into one list for the transport tab.
            this.TransportPositionsTabUserControl.Display(_dataCollection.TransportPackages.Where(tp => tp.IsAnonymous == false && tp.SourceProcess != null && tp.SourceProcess.Hashcode == storable.Hashcode).SelectMany(tp => tp.Positions));
            // At this point the combo box has no items or selection yet, so this first refresh
            // filters with a null sub-group.
            this.RefreshDataGridPositions();
            this.RenderComboBoxPositionSubGroups();
            if (CurrentStorable.Positions.Count() > 0)
            {
                // Selecting the first row raises DataGridPositions_SelectionChanged. Since
                // initialization is complete, this enables and fills the work-unit control.
                DataGridPositions.SelectedIndex = 0;
            }
            // If this changes the selection, the combo's SelectionChanged handler refreshes the
            // grid again.
            ComboBoxPositionSubGroups.SelectedIndex = 0;
        }
        public bool Save()
        {
            // Only a process that is already stored is flagged as changed; an unstored one is
            // passed on without the flag.
            if (CurrentStorable.IsStored == true)
            {
                CurrentStorable.HasChanged = true;
            }

            // The work-unit control writes its edits before the process is handed to
            // StoringProcessor. Exceptions are not caught here; they reach the command handlers,
            // which log them.
            this.WorkUnitUserControl.Save();
            StoringProcessor.HandleStorable(CurrentStorable);
            this.Saved = true;
            return true;
        }

        public bool Validate()
        {
            // No checks are made, so every call succeeds.
            return true;
        }

        private void RefreshDataGridPositions()
        {
            if (CurrentStorable != null)
            {
                PositionSubGroup selectedPositionSubGroup = null;
                if (this.ComboBoxPositionSubGroups.SelectedItem != null)
                {
                    // Combo items are the tuples built in RenderComboBoxPositionSubGroups; Item1
                    // is the sub-group, or null for the "GridAll" entry.
                    selectedPositionSubGroup = (this.ComboBoxPositionSubGroups.SelectedItem as Tuple<PositionSubGroup, string>).Item1;
                }

                // Positions are sorted by Pos before filtering, so the grid shows them in Pos
                // order.
                var positions = CurrentStorable.Positions.OrderBy(p => p.Pos).ToList();

                positions = ControllerActionExecuter.Execute<FilterPositionsForHierarchyAction, Position>(positions, (FilterPositionsForHierarchyAction a) =>
                {
                    a.PositionSubGroup = selectedPositionSubGroup;
                }).ResultSet.ToList();
                // Clearing ItemsSource before reassigning forces the grid to rebind, even when the
                // list holds the same objects.
                DataGridPositions.ItemsSource = null;
                DataGridPositions.ItemsSource = positions;
                DataGridPositions.Items.Refresh();

                // The context menu is rebuilt on every refresh and attached to the grid again.
                DataGridPositions.ContextMenu = _contextMenu.GetContextMenuInstallationPositions(this);
            }
        }

        #region Commandhandling

        private void CommandApply_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Unlike CommandSave_Executed, this keeps the window open after saving.
                this.Save();
            }
            catch (Exception ex)
            {
                ex.Log(this.CurrentStorable);
            }
        }

        private void CommandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {

                ex.Log(this.CurrentStorable);
            }
        }

        private void CommandSave_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                this.Save();
                // If Save throws, Close is skipped and the window stays open; the exception is
                // logged against the process.
                this.Close();
            }
            catch (Exception ex)
            {

                ex.Log(this.CurrentStorable);
            }
        }
        #endregion

        private void DataGridPositions_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                if (_isInitialized == true)
                {
                    Position pos = this.DataGridPositions.SelectedItem as Position;
                    // Only Article and Service positions enable the work-unit control. For
                    // example, with no row selected, pos is null and the control is disabled.
                    if (pos != null && pos.PositionType.In(PositionType.Article, PositionType.Service))
                    {
                        WorkUnitUserControl.IsEnabled = true;
                    }
                    else
                    {
                        WorkUnitUserControl.IsEnabled = false;
                    }

                    // Augment is called even when pos is null or of another type, so the control
                    // always reflects the current selection.
                    WorkUnitUserControl.Augment(pos);
                }
            }
            catch (Exception ex)
            {
                ex.Log(this.CurrentStorable);
            }
        }

        private void ComboBoxPositionSubGroups_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                this.RefreshDataGridPositions();
            }
            catch (Exception ex)
            {

                ex.Log(this.CurrentStorable);
            }
        }

        private void CommandEditPlannedInstallationDate_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The selection is copied before the dialog opens and passed to the dialog
                // handler.
                List<Position> selectedPositions = this.DataGridPositions.SelectedItems.Cast<Position>().ToList();
                PositionEditPlannedInstallationDateHandler handler = new PositionEditPlannedInstallationDateHandler(this._dataCollection, selectedPositions);
                // The dialog is owned by this window's owner, not by this window.
                handler.Owner = this.Owner;
                handler.ShowDialog();
                if (handler.Saved == true)
                {
                    foreach (Position pos in this.DataGridPositions.SelectedItems)
                    {
                        // With the acceptance workflow on, a position that already has a planned
                        // date gets the new date only as a suggestion, marked with the current
                        // user's Hashcode and a "new" flag. A position without a date, or any
                        // position with the workflow off, gets the date directly.
                        if (_dataCollection.IxriNoSettings.InstallationdatesAcceptionWorkflow == true)
                        {
                            if (pos.PlannedInstallationDate != null)
                            {
                                pos.SuggestedPlannedInstallationDate = handler.ShippingDate;
                                pos.PlannedInstallationDateSuggestedByHashcode = _dataCollection.CurrentUser.Hashcode;
                                pos.SuggestedInstallationDateNew = true;
                            }
                            else
                            {
                                pos.PlannedInstallationDate = handler.ShippingDate;
                            }
                        }
                        else
                        {
                            pos.PlannedInstallationDate = handler.ShippingDate;
                        }
                    }
                    // Refreshing rebinds the grid so the changed dates are shown.
                    this.RefreshDataGridPositions();
                }
            }
            catch (Exception ex)
            {
                ex.Log(this.CurrentStorable);
            }
        }

        private void CanEditPlannedInstallationDate(object sender, CanExecuteRoutedEventArgs e)
        {
            // At least one grid row must be selected, and the form must be writable.
            e.CanExecute = this.IsReadOnly == false
                && this.DataGridPositions.SelectedItems.Count > 0;
        }
    }
}
