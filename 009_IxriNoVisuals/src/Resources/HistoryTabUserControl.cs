/*
 * Drives a WPF tab that lists history entries for one record and edits that record's history
 * consent dates and flag. Initialize must run first: it stores the data collection and owner
 * window, translates the labels and, when history is enabled in the settings, registers the row
 * commands, the context menu and the grid columns. AugmentFormForPerson fills the consent fields
 * from a person and records the owner hashcode and participator type, which the visibility handler
 * later passes to DisplayHistory. DisplayHistory checks read rights, gathers matching entries
 * through CollectData, sorts and filters them and binds them to the grid, while Save writes the
 * consent fields back to the person.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.ContextMenu;
using IxriNo.Visuals.Controller;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for HistoryTabUserControl.xaml
    /// </summary>
    public partial class HistoryTabUserControl : UserControl
    {
        private DataCollection _dataCollection;
        private Window _owner;
        /// <summary>
        /// Stays null until CollectData first runs; the visibility handler uses that null to detect
        /// that nothing has been loaded yet.
        /// </summary>
        private List<IxriNo.DataWarehouse.Models.Storable.History> _histories;
        /// <summary>
        /// Backing cache for IsHistoryEnableable; when history is disabled in the settings the
        /// getter returns this unchanged, so it stays false.
        /// </summary>
        private bool _isHistoryEnableabled = false;
        private bool _isPerson = false;
        /// <summary>
        /// Created only in HandleCommandBindings, so it exists only when history is enabled in the
        /// settings at Initialize.
        /// </summary>
        private HistoryContextMenu _contextMenu;

        /// <summary>
        /// Maps menu key names to the commands below; filled once by HandleCommandBindings and
        /// handed to the context menu.
        /// </summary>
        public Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();

        public RoutedCommand CommandOpenSource = new RoutedCommand();
        public RoutedCommand CommandSelectSource = new RoutedCommand();
        public RoutedCommand CommandOpenTarget = new RoutedCommand();
        public RoutedCommand CommandSelectTarget = new RoutedCommand();
        public RoutedCommand CommandOpenAgent = new RoutedCommand();
        public RoutedCommand CommandSelectAgent = new RoutedCommand();


        /// <summary>
        /// Recomputed on every read from the date pickers and _isPerson. Approved date set: true
        /// only if no revoked date. No approved date: true for non-person records, false for
        /// persons. For example, approved and revoked both set gives false, and a person with no
        /// dates gives false. The setter ignores assigned values.
        /// </summary>
        public bool IsHistoryEnableable
        {
            get
            {
                if (_dataCollection.IxriNoSettings.EnableHistory)
                {
                    if (DatePickerHistoryApproved.SelectedDate.HasValue)
                    {
                        if (DatePickerHistoryRevoked == null || !DatePickerHistoryRevoked.SelectedDate.HasValue)
                        {
                            _isHistoryEnableabled = true;
                        }
                        else
                        {
                            _isHistoryEnableabled = false;
                        }
                    }
                    if (!DatePickerHistoryApproved.SelectedDate.HasValue)
                    {
                        if (!this._isPerson)
                        {
                            _isHistoryEnableabled = true;
                        }
                        else
                        {
                            _isHistoryEnableabled = false;
                        }
                    }

                }
                return _isHistoryEnableabled;
            }
            set
            {
            }
        }

        /// <summary>
        /// Set by AugmentFormForPerson and read by the visibility handler to load history lazily.
        /// </summary>
        public string OwnerHashcode { get; set; }
        public HistoryParticipatorType ParticipatorType { get; set; }

        public HistoryTabUserControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Must be called before any other member, because every path reads _dataCollection. When
        /// history is disabled, the inputs and grid are locked and no commands or columns are set
        /// up.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
            _owner = owner;

            TranslateControls();

            // Hidden until DisplayHistory decides whether the participator type needs the data
            // protection panel.
            StackPanelDataProtection.Visibility = Visibility.Collapsed;
            if (_dataCollection.IxriNoSettings.EnableHistory)
            {
                HandleCommandBindings();
                DataGridControls.RenderDataGridColumns(DataGridHistory, _dataCollection.Configuration.HistoryColumns, true);
            }
            else
            {
                this.CheckBoxEnableHistory.IsEnabled = false;
                this.DatePickerHistoryApproved.IsEnabled = false;
                this.DatePickerHistoryRevoked.IsEnabled = false;

                DataGridHistory.IsEnabled = false;
            }
        }

        /// <summary>
        /// Label texts come from the translation collection; the empty-grid label explains whether
        /// there is no data or history is switched off.
        /// </summary>
        private void TranslateControls()
        {
            LabelEnableHistory.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormEnableHistory");
            LabelHistoryApproved.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormHistoryApproved");
            LabelHistoryRevoked.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormHistoryRevoked");
            if (_dataCollection.IxriNoSettings.EnableHistory)
            {
                this.NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
            }
            else
            {
                this.NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataHistoryDisabled");
            }
        }

        /// <summary>
        /// Only clears the grid; _histories keeps its value, so the visibility handler will not
        /// treat the tab as unloaded afterwards.
        /// </summary>
        public void ResetHistory()
        {
            DataGridHistory.ItemsSource = null;
        }

        /// <summary>
        /// A null person leaves the form untouched. Assigning the dates can raise the date-changed
        /// handlers, which may uncheck the box; the checkbox is assigned after them, so the stored
        /// flag wins.
        /// </summary>
        public void AugmentFormForPerson(Person person, HistoryParticipatorType participatorType)
        {
            if (person != null)
            {
                DatePickerHistoryApproved.SelectedDate = person.DateHistoryApproved;
                DatePickerHistoryRevoked.SelectedDate = person.DateHistoryRevoked;
                CheckBoxEnableHistory.IsChecked = person.HistoryEnabled;
                // This marks the control as a person record, which makes a missing approval date
                // block history. It is set before IsHistoryEnableable is read.
                _isPerson = true;
                // Re-evaluated after _isPerson is set, so a person without an approval date gets a
                // locked checkbox.
                CheckBoxEnableHistory.IsEnabled = this.IsHistoryEnableable;
                OwnerHashcode = person.Hashcode;
                ParticipatorType = participatorType;
                EnableRestrictionChecks(person.PersonType);
            }
        }

        /// <summary>
        /// Maps the person type value to an owner type for the restriction checks; null or any
        /// other value leaves ownerType null, and it is passed through as null. Each field's label
        /// and input are registered under the same property name.
        /// </summary>
        private void EnableRestrictionChecks(PersonType personType)
        {
            OwnerType ownerType = null;
            if (personType != null && personType.Value == "CUSTOMER")
            {
                ownerType = OwnerType.Customer;
            }
            else if (personType != null && personType.Value == "AGENT")
            {
                ownerType = OwnerType.User;
            }
            else if (personType != null && personType.Value == "CREW")
            {
                ownerType = OwnerType.Crew;
            }
            else if (personType != null && personType.Value == "SUPPLIER")
            {
                ownerType = OwnerType.Supplier;
            }

            DataWarehouse.Controller.RestrictionController.EnableRestrictionChecks(LabelEnableHistory, ownerType, "HistoryEnabled");
            DataWarehouse.Controller.RestrictionController.EnableRestrictionChecks(CheckBoxEnableHistory, ownerType, "HistoryEnabled");



            DataWarehouse.Controller.RestrictionController.EnableRestrictionChecks(LabelHistoryApproved, ownerType, "DateHistoryApproved");
            DataWarehouse.Controller.RestrictionController.EnableRestrictionChecks(DatePickerHistoryApproved, ownerType, "DateHistoryApproved");
            DataWarehouse.Controller.RestrictionController.EnableRestrictionChecks(LabelHistoryRevoked, ownerType, "DateHistoryRevoked");
            DataWarehouse.Controller.RestrictionController.EnableRestrictionChecks(DatePickerHistoryRevoked, ownerType, "DateHistoryRevoked");
        }

        /// <summary>
        /// Does nothing for an empty hashcode or when the user has neither READ_ALL nor READ_OWN on
        /// history. Even when the grid is not reloaded, the data protection panel visibility is
        /// still updated.
        /// </summary>
        public void DisplayHistory(string hashcode, HistoryParticipatorType participatorType)
        {
            if (!string.IsNullOrEmpty(hashcode) && (UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.History, "READ_ALL")
                || UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.History, "READ_OWN")))
            {
                if (participatorType == HistoryParticipatorType.Agent || participatorType == HistoryParticipatorType.Crew || participatorType == HistoryParticipatorType.Customer || participatorType == HistoryParticipatorType.Supplier)
                {
                    StackPanelDataProtection.Visibility = Visibility.Visible;
                }
                else
                {
                    StackPanelDataProtection.Visibility = Visibility.Collapsed;
                }

                // When history is not enableable, the grid keeps whatever it showed before.
                if (this.IsHistoryEnableable)
                {
                    CollectData(hashcode, participatorType);
                    // Newest entries first.
                    _histories = _histories.OrderByDescending(x => x.DateTime).ToList();

                    // Users with only READ_OWN see just the entries whose PersonUser matches their
                    // own hashcode; entries without a PersonUser are dropped.
                    if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.History, "READ_ALL"))
                    {
                        _histories = _histories
                            .Where(h => h.PersonUser != null && h.PersonUser.Hashcode == _dataCollection.CurrentUser.Hashcode)
                            .ToList();
                    }

                    // Cleared before the new list is assigned so the grid drops its previous
                    // binding.
                    DataGridHistory.ItemsSource = null;
                    DataGridHistory.ItemsSource = _histories;
                }
            }
        }

        /// <summary>
        /// Always replaces _histories with a new list, so it is non-null afterwards. The entries
        /// are read back from _dataCollection.History after the load calls, not from the calls'
        /// return values. An entry matches when its source or its target has the given hashcode and
        /// type; null entries, ends or types never match.
        /// </summary>
        private void CollectData(string hashcode, HistoryParticipatorType participatorType)
        {
            _histories = new List<History>();
            // For types listed for processes, the process history is loaded as well and entries
            // typed Process also match, provided the hashcode is the same.
            if (Process.HistoryParticipartorTypesForProcess.Contains(participatorType))
            {
                _dataCollection.GetAllHistoryForObject(hashcode, HistoryParticipatorType.Process);
                _dataCollection.GetAllHistoryForObject(hashcode, participatorType);
                _histories = _dataCollection.History.Where(
                    h => (h != null
                        && h.Source != null
                        && h.Source.Type != null
                        && (h.Source.Type.Value == participatorType.Value || h.Source.Type.Value == HistoryParticipatorType.Process.Value)
                        && h.Source.Hashcode == hashcode)
                    || (h != null
                        && h.Target != null
                        && h.Target.Type != null
                        && (h.Target.Type.Value == participatorType.Value || h.Target.Type.Value == HistoryParticipatorType.Process.Value)
                        && h.Target.Hashcode == hashcode)).ToList();
            }
            else
            {
                _dataCollection.GetAllHistoryForObject(hashcode, participatorType);
                _histories = _dataCollection.History.Where(
                    h => (h != null
                        && h.Source != null
                        && h.Source.Type != null
                        && h.Source.Type.Value == participatorType.Value
                        && h.Source.Hashcode == hashcode)
                    || (h != null
                        && h.Target != null
                        && h.Target.Type != null
                        && h.Target.Type.Value == participatorType.Value
                        && h.Target.Hashcode == hashcode)).ToList();
            }
        }

        /// <summary>
        /// Copies the pickers' dates as they are, null included. An unchecked or indeterminate
        /// (null) checkbox stores false.
        /// </summary>
        public void Save(ref Person _currentStorable)
        {
            _currentStorable.DateHistoryApproved = DatePickerHistoryApproved.SelectedDate;
            _currentStorable.DateHistoryRevoked = DatePickerHistoryRevoked.SelectedDate;
            if (CheckBoxEnableHistory.IsChecked.HasValue)
            {
                if (CheckBoxEnableHistory.IsChecked.Value)
                {
                    _currentStorable.HistoryEnabled = true;
                }
                else
                {
                    _currentStorable.HistoryEnabled = false;
                }
            }
            else
            {
                _currentStorable.HistoryEnabled = false;
            }
        }

        /// <summary>
        /// Both date pickers share one recalculation; exceptions are logged rather than raised to
        /// the UI.
        /// </summary>
        private void DatePickerHistoryApproved_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                DatePickerHistory_SelectedDateChanged();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void DatePickerHistoryRevoked_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                DatePickerHistory_SelectedDateChanged();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// If history is no longer enableable the box is also unchecked, so Save will store false
        /// for HistoryEnabled.
        /// </summary>
        private void DatePickerHistory_SelectedDateChanged()
        {
            this.CheckBoxEnableHistory.IsEnabled = IsHistoryEnableable;
            if (!IsHistoryEnableable)
            {
                this.CheckBoxEnableHistory.IsChecked = false;
                this.CheckBoxEnableHistory.IsEnabled = false;
            }
        }


        /// <summary>
        /// Acts only on a selected row; Load is called on the entry before its Source is used, and
        /// the same pattern holds in the handlers below.
        /// </summary>
        private void OpenSourceObject(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridHistory.SelectedItem != null)
                {
                    History storable = (History)DataGridHistory.SelectedItem;
                    storable.Load();
                    HistoryUserControl.OpenObject(_owner, _dataCollection, storable.Source);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void OpenTargetObject(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridHistory.SelectedItem != null)
                {
                    History storable = (History)DataGridHistory.SelectedItem;
                    storable.Load();
                    HistoryUserControl.OpenObject(_owner, _dataCollection, storable.Target);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void SelectSourceObject(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridHistory.SelectedItem != null)
                {
                    History storable = (History)DataGridHistory.SelectedItem;
                    storable.Load();
                    HistoryUserControl.SelectObject(_owner, _dataCollection, storable.Source);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void SelectTargetObject(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridHistory.SelectedItem != null)
                {
                    History storable = (History)DataGridHistory.SelectedItem;
                    storable.Load();
                    HistoryUserControl.SelectObject(_owner, _dataCollection, storable.Target);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// The agent handlers work on the entry's PersonUser through the tab manager: select here,
        /// edit in OpenAgentObject.
        /// </summary>
        private void SelectAgentObject(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridHistory.SelectedItem != null)
                {
                    History storable = (History)DataGridHistory.SelectedItem;
                    storable.Load();
                    HistoryUserControl.TabManager.SelectObject(_owner, _dataCollection, storable.PersonUser);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void OpenAgentObject(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridHistory.SelectedItem != null)
                {
                    History storable = (History)DataGridHistory.SelectedItem;
                    storable.Load();
                    HistoryUserControl.TabManager.EditObject(_owner, _dataCollection, storable.PersonUser);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Rebuilds the context menu for the selected row on each right click; a null menu or a
        /// non-History selection raises an exception that is caught and logged.
        /// </summary>
        private void DataGridHistory_MouseRightButtonUp_1(object sender, MouseButtonEventArgs e)
        {
            try
            {
                DataGridHistory.ContextMenu = _contextMenu.GetContextMenuHistory((History)DataGridHistory.SelectedItem);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Registers six command bindings on this control and stores them under the keys the
        /// context menu receives. The Open commands are stored under "Edit" keys. Only the
        /// open-source command gets a key gesture (E). Calling this twice would throw, because
        /// Dictionary.Add rejects duplicate keys.
        /// </summary>
        private void HandleCommandBindings()
        {
            CommandBinding commandBindingOpenSource = new CommandBinding(CommandOpenSource, OpenSourceObject);
            this.CommandBindings.Add(commandBindingOpenSource);
            _commandCollection.Add("CommandEditSource", this.CommandOpenSource);
            Auxiliaries.AddKeyGesture(this, Key.E, this.CommandOpenSource);

            CommandBinding commandBindingSelectSource = new CommandBinding(CommandSelectSource, SelectSourceObject);
            this.CommandBindings.Add(commandBindingSelectSource);
            _commandCollection.Add("CommandSelectSource", this.CommandSelectSource);

            CommandBinding commandBindingOpenTarget = new CommandBinding(CommandOpenTarget, OpenTargetObject);
            this.CommandBindings.Add(commandBindingOpenTarget);
            _commandCollection.Add("CommandEditTarget", this.CommandOpenTarget);

            CommandBinding commandBindingSelectTarget = new CommandBinding(CommandSelectTarget, SelectTargetObject);
            this.CommandBindings.Add(commandBindingSelectTarget);
            _commandCollection.Add("CommandSelectTarget", this.CommandSelectTarget);

            CommandBinding commandBindingOpenAgent = new CommandBinding(CommandOpenAgent, OpenAgentObject);
            this.CommandBindings.Add(commandBindingOpenAgent);
            _commandCollection.Add("CommandEditAgent", this.CommandOpenAgent);

            CommandBinding commandBindingSelectAgent = new CommandBinding(CommandSelectAgent, SelectAgentObject);
            this.CommandBindings.Add(commandBindingSelectAgent);
            _commandCollection.Add("CommandSelectAgent", this.CommandSelectAgent);

            // Built last so it receives the fully filled command collection.
            _contextMenu = new HistoryContextMenu(_dataCollection, _commandCollection);
        }

        public void CleanUpGarbage()
        {

        }

        /// <summary>
        /// Runs on both showing and hiding. When history is not enableable, DisplayHistory is still
        /// called, which refreshes only the data protection panel.
        /// </summary>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!IsHistoryEnableable)
            {
                DisplayHistory(OwnerHashcode, ParticipatorType);
            }
            else
            {
                // Loads only once per control, while _histories is still null and an owner
                // hashcode is set.
                if (OwnerHashcode != null && this._histories == null && IsHistoryEnableable)
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator, null, null, null, null, false);
                    SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));
                    try
                    {
                        // The splash screen appears even when the tab is being hidden, but data is
                        // loaded only when it becomes visible.
                        if ((bool)e.NewValue)
                        {
                            DisplayHistory(OwnerHashcode, ParticipatorType);
                        }
                    }
                    catch (Exception ex)
                    {
                        ex.Log();
                    }
                    // Placed after the try/catch so the splash screen closes whether or not
                    // loading failed.
                    SplashScreenFactory.StopSplashScreen(true, _owner);
                }
            }
        }
    }
}
