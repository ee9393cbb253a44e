/*
 * Edits a time-tracking preset in a window. The constructor that takes a DataCollection builds the
 * form, translates its labels and wires the commands, and AugmentForm can then load an existing
 * preset into the controls. The chosen process is kept in _filterProcess and drives the position
 * and subgroup combo boxes, while the chosen position is kept in _filterProcessPosition and can
 * set the trade. Save validates that a name and a process are present, copies the controls into
 * TimeTrackingPreset and passes it to StoringProcessor. Saved and TimeTrackingPreset have private
 * setters, so the result can be read from outside after the window closes.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    public partial class TimeTrackingPresetHandler : Window
    {
        /// <summary>
        /// Set to true after the DataCollection constructor has run Initialize; the designer
        /// constructor leaves it false.
        /// </summary>
        private bool _isInitialized;

        /// <summary>
        /// Supplies processes, trades, crew column settings and translations. It stays null under
        /// the designer constructor, so translation, AugmentForm and validation all depend on the
        /// other constructor.
        /// </summary>
        private DataCollection _dataCollection;

        /// <summary>
        /// Starts as a fresh preset so a new one can be saved without calling AugmentForm.
        /// AugmentForm replaces it with the passed instance, and Save writes into whichever
        /// instance is held.
        /// </summary>
        public TimeTrackingPreset TimeTrackingPreset { get; private set; } = new TimeTrackingPreset();

        /// <summary>
        /// Working copy of the crew bound to PersonDataGrid. The preset's own Persons list is only
        /// overwritten from it in Save, so cancelling leaves the preset's list untouched.
        /// </summary>
        private StorableDictionary<Crew> Persons { get; set; } = new StorableDictionary<Crew>();

        /// <summary>
        /// Becomes true after any successful Save or Apply and is never reset, so it stays true if
        /// the window is closed with Cancel after an Apply.
        /// </summary>
        public bool Saved { get; private set; }

        /// <summary>
        /// A null value means no process is chosen; this disables the position combo boxes and
        /// makes FormIsValid fail.
        /// </summary>
        private Process _filterProcess;

        /// <summary>
        /// Written to PositionHashcode on save. The position combo box updates it, and the subgroup
        /// handler passes it back to UpdatePositionComboBox as the item to reselect.
        /// </summary>
        private Position _filterProcessPosition;

        #region Commands

        public RoutedCommand CommandSelectPerson = new RoutedCommand();

        public RoutedCommand CommandSelectProcess = new RoutedCommand();

        public RoutedCommand CommandDeselectPerson = new RoutedCommand();

        public RoutedCommand CommandDeselectProcess = new RoutedCommand();

        public RoutedCommand CommandSave = new RoutedCommand();

        public RoutedCommand CommandCancel = new RoutedCommand();

        public RoutedCommand CommandApply = new RoutedCommand();

        public RoutedCommand CommandStop = new RoutedCommand();

        /// <summary>
        /// Binds each command to its handlers and attaches it to a button from the XAML, so it must
        /// run after InitializeComponent. Where a CanExecute handler is given, it decides whether
        /// the button and gesture are enabled. Ctrl+S applies without closing, Ctrl+Return saves
        /// and closes, and Escape cancels.
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBinding commandSelectPersonBinding = new CommandBinding(CommandSelectPerson, CommandSelectPerson_Executed);
            CommandBindings.Add(commandSelectPersonBinding);
            ButtonAddPerson.Command = CommandSelectPerson;

            CommandBinding commandSelectProcessBinding = new CommandBinding(CommandSelectProcess, CommandSelectProcess_Executed, CommandSelectProcess_CanExecute);
            CommandBindings.Add(commandSelectProcessBinding);
            ButtonSelectProcess.Command = CommandSelectProcess;

            CommandBinding commandRemovePersonBinding = new CommandBinding(CommandDeselectPerson, CommandRemovePerson_Executed, CommandRemovePerson_CanExecute);
            CommandBindings.Add(commandRemovePersonBinding);
            ButtonRemovePerson.Command = CommandDeselectPerson;

            CommandBinding commandDeselectProcessBinding = new CommandBinding(CommandDeselectProcess, CommandDeselectProcess_Executed, CommandDeselectProcess_CanExecute);
            CommandBindings.Add(commandDeselectProcessBinding);
            ButtonDeselectProcess.Command = CommandDeselectProcess;

            CommandBinding commandSaveBinding = new CommandBinding(CommandSave, CommandSave_Executed);
            CommandBindings.Add(commandSaveBinding);
            ButtonSave.Command = CommandSave;

            CommandBinding commandCancelBinding = new CommandBinding(CommandCancel, CommandCancel_Executed);
            CommandBindings.Add(commandCancelBinding);
            ButtonCancel.Command = CommandCancel;

            CommandBinding commandApplyBinding = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            CommandBindings.Add(commandApplyBinding);
            ApplyButton.Command = CommandApply;

            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void CommandSelectProcess_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void CommandDeselectProcess_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void CommandRemovePerson_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Removal is offered only for exactly one selected row, because the execute handler
            // removes just PersonDataGrid.SelectedItem.
            e.CanExecute = PersonDataGrid.SelectedItems.Count == 1;
        }

        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            // The Ctrl+S gesture uses this same command, so it works only while ApplyButton is
            // enabled.
            e.CanExecute = ApplyButton.IsEnabled;
        }
        #endregion Commands

        #region Constructor

        /// <summary>
        /// Runs InitializeComponent only: no data, translations or command bindings are set up.
        /// </summary>
        [Obsolete("Konstruktor für den UI-Designer. Nicht verwenden.")]
        public TimeTrackingPresetHandler()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The working constructor: it sets up controls, data sources, translations and commands
        /// before the form is shown.
        /// </summary>
        public TimeTrackingPresetHandler(DataCollection dataCollection)
        {
            Initialize(dataCollection);
            _isInitialized = true;
        }

        /// <summary>
        /// Fills the form from an existing preset. The process and position are looked up by
        /// hashcode, and a null lookup result is tolerated. In that case the process box keeps its
        /// translated hint, the position combo boxes are disabled and emptied, and the subgroup box
        /// is collapsed.
        /// </summary>
        public void AugmentForm(TimeTrackingPreset timeTrackingPreset)
        {
            TimeTrackingPreset = timeTrackingPreset;

            _filterProcess = _dataCollection.Processes[timeTrackingPreset.ProcessHashcode];
            if (_filterProcess != null)
            {
                TextBoxProcess.Text = _filterProcess.ToString();
            }
            // The process is loaded before its Positions are read, so the position lookup and the
            // combo lists use loaded data.
            _filterProcess?.Load();

            _filterProcessPosition = _filterProcess?.Positions[timeTrackingPreset.PositionHashcode];
            EnablePositionComboBoxes(_filterProcess != null);
            // _filterProcessPosition is assigned before this call. Setting the subgroup selection
            // raises SelectionChanged, which rebuilds the position list for that subgroup and
            // reselects this stored position.
            UpdatePositionSubgroupAndPositionComboBox(_filterProcessPosition, _filterProcessPosition?.PositionSubGroup);

            TextBoxName.Text = timeTrackingPreset.Name;
            ComboBoxTrade.SelectedItem = timeTrackingPreset.Trade;
            TextBoxPriority.Value = timeTrackingPreset.Priority;
            TextBoxComment.Text = timeTrackingPreset.Comment;
            TextBoxTotalEffort.Value = timeTrackingPreset.Effort;
            CheckboxIsPaid.IsChecked = timeTrackingPreset.IsPaid;
            CheckboxIsVisible.IsChecked = timeTrackingPreset.IsVisible;

            // Copies the preset's crew into the working list, so grid edits do not touch the
            // preset until Save.
            Persons.AddRange(timeTrackingPreset.Persons);
            PersonDataGrid.ItemsSource = Persons;
        }

        #endregion Constructor

        #region Initialization

        /// <summary>
        /// InitializeComponent must come first, because every later step uses controls from the
        /// XAML. Trades are offered sorted by name, and effort starts at zero for a new preset.
        /// </summary>
        private void Initialize(DataCollection dataCollection)
        {
            InitializeComponent();
            _dataCollection = dataCollection;
            ComboBoxTrade.ItemsSource = ComboBoxController.CreateNullableSource(_dataCollection.Trades.OrderBy(t => t.Name));
            TextBoxTotalEffort.Value = decimal.Zero;
            DataGridControls.RenderDataGridColumns(PersonDataGrid, _dataCollection.Configuration.CrewColumns, true);
            Translate();
            HandleCommandBindings();
        }

        private void Translate()
        {
            Title = _dataCollection.Configuration.TranslationCollection.GetTranslation("TimeTrackingPreset");
            LabelName.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormName");
            LabelProcess.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormProcess");
            // This hint stays until a process is chosen. AugmentForm overwrites it, and
            // deselecting a process restores the same text.
            TextBoxProcess.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeChooseProcess");
            LabelProcessPosition.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormPosition");
            LabelTrade.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormTrade");
            LabelTotalEffort.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormTotalEffort");
            LabelTotalEffortUnit.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("HourShort");
            LabelPriority.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormPriority");
            LabelComment.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormTimeTrackingCommentary");
            LabelIsPaid.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormIsPaid");
            LabelIsVisible.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormIsVisible");
            ButtonAddPerson.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonSelect");
            ButtonRemovePerson.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonRemove");
            LabelPerson.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormCrew");
            ButtonSave.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonSave");
            ButtonCancel.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonCancel");
            ApplyButton.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonApply");
        }
        private void EnablePositionComboBoxes(bool enable)
        {
            ComboBoxProcessPosition.IsEnabled = enable;
            ComboBoxProcessPositionSubgroup.IsEnabled = enable;
        }

        /// <summary>
        /// The position list is rebuilt first and the subgroup list second. Setting the subgroup
        /// selection then triggers the subgroup handler, which filters the positions again.
        /// </summary>
        private void UpdatePositionSubgroupAndPositionComboBox(Position position = null, PositionSubGroup subgroup = null)
        {
            UpdatePositionComboBox(position);
            UpdatePositionSubgroupComboBox(subgroup);
        }

        /// <summary>
        /// Builds the position list from the current process, leaving out Line and Wrap positions
        /// and sorting by Order. With a subgroup selected, only positions whose SubGroupHashcode
        /// equals that subgroup's Hashcode remain. For example, take A (Order 2, subgroup S1), B
        /// (Order 1, Line) and C (Order 3, subgroup S2): with no subgroup the list is A, C, and
        /// with S1 it is A only.
        /// </summary>
        private void UpdatePositionComboBox(Position position = null)
        {
            if (_filterProcess != null)
            {
                var positions = _filterProcess.Positions.Where(p => !p.PositionType.In(PositionType.Line, PositionType.Wrap)).OrderBy(p => p.Order).ToList();
                if (ComboBoxProcessPositionSubgroup.SelectedItem == null)
                {
                    ComboBoxProcessPosition.ItemsSource = ComboBoxController.CreateNullableSource(positions);
                }
                else
                {
                    ComboBoxProcessPosition.ItemsSource = ComboBoxController.CreateNullableSource(positions.Where(p => p.SubGroupHashcode == (ComboBoxProcessPositionSubgroup.SelectedItem as PositionSubGroup).Hashcode).ToList());
                }
                ComboBoxProcessPosition.SelectedItem = position;
            }
            else
            {
                ComboBoxProcessPosition.ItemsSource = null;
            }
        }

        private void UpdatePositionSubgroupComboBox(PositionSubGroup subgroup = null)
        {
            // The subgroup combo box is hidden when the process does not use subgroups and shown
            // again when a process that does use them is chosen.
            if (_filterProcess != null && _filterProcess.UsePositionSubGroups)
            {
                ComboBoxProcessPositionSubgroup.Visibility = Visibility.Visible;
                // Subgroups are listed in their Order.
                ComboBoxProcessPositionSubgroup.ItemsSource = ComboBoxController.CreateNullableSource(_filterProcess.PositionSubGroups.OrderBy(sg => sg.Order).ToList());
                // Setting this selection raises the subgroup SelectionChanged handler, which
                // filters the position list again.
                ComboBoxProcessPositionSubgroup.SelectedItem = subgroup;
            }
            else
            {
                ComboBoxProcessPositionSubgroup.ItemsSource = null;
                ComboBoxProcessPositionSubgroup.Visibility = Visibility.Collapsed;
            }
        }

        #endregion Initialization

        #region UI Events

        /// <summary>
        /// Opens the crew chooser as a modal dialog owned by this window. A person is added only
        /// when the chooser reports Saved. The grid is refreshed explicitly after each add or
        /// remove. Exceptions are logged and not rethrown, so the form stays open.
        /// </summary>
        private void CommandSelectPerson_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                IPersonChooseHandler personChooseHandler = Di.Get<IPersonChooseManager>().CreateNewPersonChooseHandler(DataCollection.CurrentInstance, PersonType.Crew);
                personChooseHandler.Owner = this;
                personChooseHandler.ShowDialog();
                if (personChooseHandler.Saved)
                {
                    Persons.Add(personChooseHandler.CurrentPerson);
                    PersonDataGrid.Items.Refresh();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandRemovePerson_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                Persons.Remove(PersonDataGrid.SelectedItem);
                PersonDataGrid.Items.Refresh();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        /// <summary>
        /// After a process is chosen, it is loaded before the combo boxes are rebuilt. They are
        /// rebuilt with no position or subgroup preselected, because no argument is passed.
        /// </summary>
        private void CommandSelectProcess_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                IProcessChooseHandler modalDialog = Di.Get<IProcessChooseHandler>();
                modalDialog.Owner = this;
                modalDialog.ShowDialog();
                if (modalDialog.Saved)
                {
                    _filterProcess = modalDialog.SelectedItem;
                    TextBoxProcess.Text = modalDialog.SelectedItem.ToString();
                    EnablePositionComboBoxes(_filterProcess != null);
                    _filterProcess?.Load();
                    UpdatePositionSubgroupAndPositionComboBox();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Clears the process and restores the hint text, which disables the position combo boxes.
        /// FormIsValid then fails until a process is chosen again.
        /// </summary>
        private void CommandDeselectProcess_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                _filterProcess = null;
                TextBoxProcess.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeChooseProcess");
                EnablePositionComboBoxes(_filterProcess != null);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Closes the window only when Save returns true. On a validation failure, Save shows a
        /// popup and the form stays open for correction.
        /// </summary>
        private void CommandSave_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    Saved = true;
                    Close();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Closes the window without saving. Saved keeps whatever value an earlier Apply gave it.
        /// </summary>
        private void CommandCancel_Executed(Object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Stores the preset without closing the window, so it can be repeated; each successful run
        /// passes the preset to StoringProcessor again.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    Saved = true;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// A subgroup change rebuilds the position list for the new subgroup and tries to keep the
        /// current position selected.
        /// </summary>
        private void ComboBoxProcessPositionSubgroup_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                UpdatePositionComboBox(_filterProcessPosition);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Records the chosen position. When the position has an ArticleSummary, the trade combo
        /// box is set to that summary's trade; the user can still change the trade afterwards.
        /// </summary>
        private void ComboBoxProcessPosition_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                _filterProcessPosition = ComboBoxProcessPosition.SelectedItem as Position;
                if (_filterProcessPosition?.ArticleSummary != null)
                {
                    ComboBoxTrade.SelectedItem = _filterProcessPosition.ArticleSummary.Trade;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Returns false after showing the validation popup, and touches the preset only when the
        /// form is valid. HasChanged is set before storing. The crew list is replaced as a whole
        /// (cleared, then refilled), so persons removed in the grid also disappear from the preset.
        /// </summary>
        private Boolean Save()
        {
            Boolean saved = false;
            String errorMessage = String.Empty;
            if (FormIsValid(out errorMessage))
            {
                TimeTrackingPreset.Name = TextBoxName.Text;
                TimeTrackingPreset.ProcessHashcode = _filterProcess?.Hashcode;
                TimeTrackingPreset.PositionHashcode = _filterProcessPosition?.Hashcode;
                TimeTrackingPreset.Trade = ComboBoxTrade.SelectedItem as Trade;
                TimeTrackingPreset.Effort = TextBoxTotalEffort.Value;
                TimeTrackingPreset.Priority = TextBoxPriority.Value;
                TimeTrackingPreset.Comment = TextBoxComment.Text;
                // IsChecked is a nullable bool, and .Value reads its bool.
                TimeTrackingPreset.IsPaid = CheckboxIsPaid.IsChecked.Value;
                TimeTrackingPreset.IsVisible = CheckboxIsVisible.IsChecked.Value;
                TimeTrackingPreset.HasChanged = true;

                TimeTrackingPreset.Persons.Clear();
                TimeTrackingPreset.Persons.AddRange(Persons);

                StoringProcessor.HandleStorable(TimeTrackingPreset);
                saved = true;
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
            }
            return saved;
        }

        /// <summary>
        /// Runs every check instead of stopping at the first, and adds one line per failure. For
        /// example, an empty name with no process gives two lines and returns false.
        /// </summary>
        private Boolean FormIsValid(out String errorMessage)
        {
            Boolean valid = true;
            StringBuilder sb = new StringBuilder();
            if (string.IsNullOrEmpty(TextBoxName.Text))
            {
                valid = false;
                // The translated required-field message is a format string, and it is filled with
                // the translated name label.
                sb.AppendLine(string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageStringPropertyRequired"), _dataCollection.Configuration.TranslationCollection.GetTranslation("GridName")));
            }
            if (_filterProcess == null)
            {
                valid = false;
                sb.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidProcess"));
            }
            errorMessage = sb.ToString();
            return valid;
        }

        /// <summary>
        /// Stops the splash screen once the window has loaded and brings this window to the front.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen(true);
                Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Gives focus back to the owner window, if one was set, after this window closes.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                Owner?.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion UI Events
    }
}
