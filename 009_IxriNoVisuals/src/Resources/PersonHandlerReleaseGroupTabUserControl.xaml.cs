/*
 * Lists one person's release groups in a data grid and lets the user create, edit (also by
 * double-click) and delete them. Initialize must run first: it stores the data collection, owner
 * window and person, translates the buttons, builds the grid columns from configuration, wires
 * three commands and fills the grid. The CanExecute handlers check the current user's rights for
 * the RELEASEGROUP area in configuration. EnableReadOnlyForm disables the buttons and passes its
 * state and message on to the edit dialog. CleanUpGarbage hands the buttons to
 * Auxiliaries.ClearCommandsForButton.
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
    public partial class PersonHandlerReleaseGroupTabUserControl : UserControl
    {
        /// <summary>
        /// Filled with Dictionary.Add in HandleCommandBindings, which throws on a duplicate key, so
        /// Initialize can run only once per instance.
        /// </summary>
        public Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();
        private DataCollection _dataCollection;
        private Window _owner;
        /// <summary>
        /// When this is null, RefreshDataGrid leaves the grid unchanged.
        /// </summary>
        private Person _person;

        public PersonHandlerReleaseGroupTabUserControl()
        {
            InitializeComponent();
        }

        public void Initialize(DataCollection dataCollection, Window owner, Person person)
        {
            this._dataCollection = dataCollection;
            this._owner = owner;
            _person = person;
            HandleTranslation();
            // The columns are built from configuration before any rows are set.
            this.DataGridReleaseGroups.RenderDataGridColumns(_dataCollection.Configuration.ReleaseGroupColumns);
            HandleCommandBindings();
            RefreshDataGrid();
        }

        private void HandleTranslation()
        {
            _dataCollection.InitializeCulture();
            ControlTranslator translator = ControlTranslator.Instance(_dataCollection);
            translator.TranslateButton(ButtonNewReleaseGroup, "ButtonNew");
            translator.TranslateButton(ButtonEditReleaseGroup, "ButtonEdit");
            translator.TranslateButton(ButtonDeleteReleaseGroup, "ButtonDelete");
            ButtonNewReleaseGroup.ToolTip = translator.TranslateCode("ToolTipButtonNewReleaseGroup");
            ButtonEditReleaseGroup.ToolTip = translator.TranslateCode("ToolTipButtonEditReleaseGroup");
            ButtonDeleteReleaseGroup.ToolTip = translator.TranslateCode("ToolTipButtonDeleteReleaseGroup");
            // The empty-grid text comes straight from TranslationCollection and does not go
            // through ControlTranslator.
            this.NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }

        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Setting IsEnabled here works together with the commands' CanExecute. A button is enabled
        /// only when both allow it.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;
            _readOnlyMessage = readOnlyMessage;
            this.ButtonDeleteReleaseGroup.IsEnabled = !isReadOnly;
            this.ButtonEditReleaseGroup.IsEnabled = !isReadOnly;
            this.ButtonNewReleaseGroup.IsEnabled = !isReadOnly;
        }

        private void DataGridReleaseGroups_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Edit opens only if the element under the mouse has a DataGridRow ancestor, so
                // double-clicks on headers or empty space do nothing.
                var visElement = e.MouseDevice.DirectlyOver;
                // The edit handler is called directly and not through CommandEditReleaseGroup, so
                // its CanExecute is not asked here. The read-only state still reaches the dialog.
                if (visElement != null && visElement is FrameworkElement)
                    if ((visElement as FrameworkElement).FindAncestor<DataGridRow>() != null)
                        ButtonEditReleaseGroup_Click(sender, null);
            }
            catch (Exception e1)
            {
                e1.Log();
            }
        }

        private void ButtonNewReleaseGroup_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The dialog gets the person, so the new group belongs to them.
                var releaseGroupHandler = new ReleaseGroupHandler(_dataCollection, _person) { Owner = this._owner };
                releaseGroupHandler.ShowDialog();
                if (releaseGroupHandler.Saved)
                {
                    RefreshDataGrid();
                }
            }
            catch (Exception e1)
            {
                e1.Log();
            }
        }

        private void ButtonEditReleaseGroup_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The dialog edits the grid's current SelectedItem.
                var releaseGroupHandler = new ReleaseGroupHandler(_dataCollection, (ReleaseGroup)this.DataGridReleaseGroups.SelectedItem) { Owner = this._owner };
                // The read-only state and message are passed on, so the dialog opens in the same
                // mode as this tab.
                releaseGroupHandler.EnableReadOnlyForm(IsReadOnly, _readOnlyMessage);
                releaseGroupHandler.ShowDialog();
                if (releaseGroupHandler.Saved)
                {
                    RefreshDataGrid();
                }
            }
            catch (Exception e1)
            {
                e1.Log();
            }
        }

        private void ButtonDeleteReleaseGroup_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.DataGridReleaseGroups.SelectedItem != null)
                {
                    // One confirmation covers every selected row.
                    if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, "ReleaseGroups") == MessageBoxResult.OK)
                    {
                        // The selection is copied with ToList because the grid's source is a
                        // deferred query over ReleaseGroups, which the loop changes.
                        foreach (ReleaseGroup releaseGroup in this.DataGridReleaseGroups.SelectedItems.OfType<ReleaseGroup>().ToList())
                        {
                            // Each group is flagged changed and deleted and taken out of the
                            // shared collection before HandleStorable runs. The refresh below then
                            // drops it from the grid.
                            releaseGroup.HasChanged = true;
                            releaseGroup.IsDeleted = true;
                            _dataCollection.ReleaseGroups.Remove(releaseGroup);
                            releaseGroup.HandleStorable();
                        }

                        RefreshDataGrid();
                    }
                }
            }
            catch (Exception e1)
            {
                e1.Log();
            }
        }

        public void RefreshDataGrid()
        {
            if (_person != null)
            {
                // ItemsSource is a deferred filter on PersonHashcode. Items.Refresh runs it again,
                // so groups added or removed in ReleaseGroups appear.
                this.DataGridReleaseGroups.ItemsSource = _dataCollection.ReleaseGroups.Where(rg=> rg.PersonHashcode == _person.Hashcode);
                this.DataGridReleaseGroups.Items.Refresh();
            }
        }

        private void CanCreateReleaseGroup(object sender, CanExecuteRoutedEventArgs e)
        {
            // Create depends only on the CREATE right. Read-only mode works through the buttons'
            // IsEnabled instead.
            e.CanExecute = _dataCollection.Configuration.ProoveUserRight(_dataCollection.CurrentUser.CombinedRightsBitMask, "RELEASEGROUP", "CREATE");
        }

        private void CanEditReleaseGroup(object sender, CanExecuteRoutedEventArgs e)
        {
            // Editing requires exactly one selected row. Delete, below, accepts one or more, and
            // its handler acts on every selected item.
            e.CanExecute = (this.DataGridReleaseGroups.SelectedItems.Count == 1) && _dataCollection.Configuration.ProoveUserRight(_dataCollection.CurrentUser.CombinedRightsBitMask, "RELEASEGROUP", "EDIT");
        }

        private void CanDeleteReleaseGroup(object sender, CanExecuteRoutedEventArgs e)
        {
            // Delete needs at least one selected row and the DELETE right.
            e.CanExecute = (this.DataGridReleaseGroups.SelectedItems.Count > 0) && _dataCollection.Configuration.ProoveUserRight(_dataCollection.CurrentUser.CombinedRightsBitMask, "RELEASEGROUP", "DELETE");
        }

        private void CanReadReleaseGroup(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _dataCollection.Configuration.ProoveUserRight(_dataCollection.CurrentUser.CombinedRightsBitMask, "RELEASEGROUP", "READ");
        }

        public RoutedCommand CommandnewReleaseGroup = new RoutedCommand();
        public RoutedCommand CommandEditReleaseGroup = new RoutedCommand();
        public RoutedCommand CommandDeleteReleaseGroup = new RoutedCommand();
        private string _readOnlyMessage;

        private void HandleCommandBindings()
        {
            // Each command is bound to this control, stored under a name and then assigned to its
            // button.
            CommandBinding cbNewReleaseGroup = new CommandBinding(CommandnewReleaseGroup, ButtonNewReleaseGroup_Click, CanCreateReleaseGroup);
            this.CommandBindings.Add(cbNewReleaseGroup);
            _commandCollection.Add("CommandNewReleaseGroup", CommandnewReleaseGroup);


            CommandBinding cbEditReleaseGroup = new CommandBinding(CommandEditReleaseGroup, ButtonEditReleaseGroup_Click, CanEditReleaseGroup);
            this.CommandBindings.Add(cbEditReleaseGroup);
            _commandCollection.Add("CommandEditReleaseGroup", CommandEditReleaseGroup);


            CommandBinding cbDeleteReleaseGroup = new CommandBinding(CommandDeleteReleaseGroup, ButtonDeleteReleaseGroup_Click, CanDeleteReleaseGroup);
            this.CommandBindings.Add(cbDeleteReleaseGroup);
            _commandCollection.Add("CommandDeleteReleaseGroup", CommandDeleteReleaseGroup);



            // The buttons get their commands only after the bindings exist, so the first
            // CanExecute check finds a handler.
            ButtonDeleteReleaseGroup.Command = CommandDeleteReleaseGroup;
            ButtonEditReleaseGroup.Command = CommandEditReleaseGroup;
            ButtonNewReleaseGroup.Command = CommandnewReleaseGroup;
        }
        /// <summary>
        /// Entfernt die Commandbindungen von den Schaltflächen um das Garbagecollecting zu gewährleisten.
        /// </summary>

        public void CleanUpGarbage()
        {
            // Only the buttons are passed on here. CommandBindings and _commandCollection are left
            // as they are.
            CleanUpCommandBindings();
        }

        private void CleanUpCommandBindings()
        {
            Auxiliaries.ClearCommandsForButton(ButtonDeleteReleaseGroup);
            Auxiliaries.ClearCommandsForButton(ButtonEditReleaseGroup);
            Auxiliaries.ClearCommandsForButton(ButtonNewReleaseGroup);
        }
    }
}
