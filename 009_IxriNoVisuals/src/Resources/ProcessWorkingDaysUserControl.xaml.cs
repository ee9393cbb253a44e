/*
 * Edits the working days of a process or process project, along with its day factor and the
 * person's rental scale, and writes them back with Save. The host is expected to call Initialize
 * first, then AugmentForm to load stored values, then AugmentRentalScale to bind a person copy,
 * and Save at the end. The _isInitialized and _isAugmented flags stop the selection and value
 * handlers from recalculating or raising events while values are being loaded. Working days come
 * from the WorkingDayHandler dialog and pass through SetWorkingDays, which recalculates the
 * default factor and refreshes the grid and summary labels. With the Default factor type, the
 * factor is computed from the person copy's rental scale, or from the data collection's default
 * rental scales when none is set.
 */
using DatabaseApi.Adapter;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for ProcessWorkingDaysUserControl.xaml
    /// </summary>
    public partial class ProcessWorkingDaysUserControl : UserControl
    {
        /// <summary>
        /// Used as the owner of the working day dialog that the choose button opens.
        /// </summary>
        private Window _owner;
        private DataCollection _dataCollection;

        /// <summary>
        /// Remembered so SetDayFactorType keeps the factor input disabled in read-only mode, even
        /// when OverrideDayFactor is selected.
        /// </summary>
        private bool _isReadOnly;
        /// <summary>
        /// False while Initialize runs, so selection changes it causes do not call
        /// SetDayFactorType.
        /// </summary>
        private bool _isInitialized;
        /// <summary>
        /// Set at the end of the first AugmentForm call and never cleared; until then, factor type
        /// changes are not applied and factor value changes are not raised through
        /// OnDayFactorChanged.
        /// </summary>
        private bool _isAugmented;

        /// <summary>
        /// Set by AugmentRentalScale; while null, rental scale selections are ignored and the
        /// Default factor comes from the data collection's default rental scales.
        /// </summary>
        private ProcessPersonCopy _personCopy;

        public List<WorkingDay> WorkingDays { get; set; }
        public Client Client { get; set; }
        public Person Person { get; set; }

        /// <summary>
        /// Raised by SetWorkingDays when triggerEvents is true, which includes every saved dialog.
        /// </summary>
        public event EventHandler<List<WorkingDay>> OnWorkingDaysChanged;
        /// <summary>
        /// Raised on every selection change of the factor type combo, including the one made in
        /// Initialize.
        /// </summary>
        public event EventHandler<PositionDayFactorType> OnDayFactorTypeChanged;
        /// <summary>
        /// Raised only after AugmentForm, when the factor value changes or when
        /// SetDefaultRentalScale reports an unchanged default.
        /// </summary>
        public event EventHandler<decimal> OnDayFactorChanged;

        /// <summary>
        /// Constructor.
        /// </summary>
        public ProcessWorkingDaysUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes the control and fills in the working days if any exist.
        /// </summary>
        /// <param name="owner">Window that owns the control.</param>
        public void Initialize(Window owner, DataCollection dataCollection, OwnerType ownerType, bool showSummaries = true)
        {
            // Reset so a repeated Initialize suppresses SetDayFactorType again until it finishes.
            _isInitialized = false;
            _owner = owner;
            _dataCollection = dataCollection;

            // Starts empty so the grid and sums show zero days until AugmentForm or SetWorkingDays
            // supplies a list.
            WorkingDays = new List<WorkingDay>();

            // PositionDayFactorType ComboBox
            List<PositionDayFactorType> dayFactorTypes = new List<PositionDayFactorType>();

            // Only Default and OverrideDayFactor are offered; IgnoreDayFactor is handled by
            // SetDayFactorType but cannot be picked here, and AugmentForm will not select it.
            dayFactorTypes.Add(PositionDayFactorType.Default);
            dayFactorTypes.Add(PositionDayFactorType.OverrideDayFactor);
            ComboBoxDayFactorType.ItemsSource = dayFactorTypes;
            // This happens while _isInitialized is false, so the selection handler only raises
            // OnDayFactorTypeChanged and leaves the factor untouched.
            ComboBoxDayFactorType.SelectedItem = PositionDayFactorType.Default;

            // NumericUpDownFactor
            NumericUpDownFactor.Decimals = dataCollection.IxriNoSettings.DefaultDecimals;

            // Translate
            TranslateControl();

            // Show summaries
            if (!showSummaries)
            {
                GridWorkingDaysSummary.Visibility = Visibility.Collapsed;
            }

            // These must run after _dataCollection is assigned, since the grid columns and rental
            // scale list read from it.
            InitializeWorkingDaysDataGrid();
            InitializeComboBoxDefaultRentalScale();
            RefreshDataGridWorkingDays();

            ///////////////////////////
            /// RESTRICTIONS CHECKS ///
            ///////////////////////////

            EnableRestrictionChecks(ownerType);
            _isInitialized = true;
        }

        public void InitializeComboBoxDefaultRentalScale()
        {
            // Cleared first so calling this method again rebuilds the list instead of keeping the
            // old source.
            ComboBoxDefaultRentalScale.ItemsSource = null;
            List<RentalScale> rentalScales = new List<RentalScale>();

            // A blank entry at index 0 stands for no rental scale; the selection handler and Save
            // treat a scale with an empty Name as none, and AugmentRentalScale falls back to index
            // 0.
            rentalScales.Add(new RentalScale(null, null)
            {
                Name = ""
            });
            // The rental scales are copied with ToList when this line runs, then lazily joined
            // after the blank entry.
            ComboBoxDefaultRentalScale.ItemsSource = rentalScales
                .Concat(_dataCollection.RentalScales.ToList());
        }

        private void InitializeWorkingDaysDataGrid()
        {
            // Columns are cleared before rendering so a second Initialize does not add them twice.
            DataGridWorkingDays.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGridWorkingDays, _dataCollection.Configuration.WorkingDayColumns, true);
        }

        /// <summary>
        /// Sets texts of controls in application language.
        /// </summary>
        private void TranslateControl()
        {
            ControlTranslator translator = ControlTranslator.Instance(_dataCollection);

            translator.TranslateLabel(LabelWorkingDays, "FormWorkingDays");
            translator.TranslateLabel(NoDataLabelWorkingDays, "NoDataFound");

            translator.TranslateLabel(LabelRuntime, "FormRuntime");
            translator.TranslateLabel(LabelAmountDays, "FormAmountDays");
            translator.TranslateButton(ButtonChooseWorkingDays, "ButtonChoose");
            ButtonChooseWorkingDays.ToolTip = translator.TranslateCode("ToolTipButtonChooseWorkingDays");

            translator.TranslateLabel(LabelChargedDays, "FormChargedDays");
            translator.TranslateLabel(LabelRollDays, "FormRollDays");

            translator.TranslateLabel(LabelDayFactorType, "FormDayFactorType");
            translator.TranslateLabel(LabelFactor, "FormFactor");
            translator.TranslateLabel(LabelDefaultRentalScale, "FormRentalScale");
            // One translated tooltip is shared by the rental scale label and its combo.
            string tooltip = translator.TranslateCode("ToolTipRentalScaleProcess");

            LabelDefaultRentalScale.ToolTip = tooltip;
            ComboBoxDefaultRentalScale.ToolTip = tooltip;
        }

        private void EnableRestrictionChecks(OwnerType ownerType)
        {
            // Each label is registered under the same restriction key as the input next to it.
            RestrictionController.EnableRestrictionChecks(LabelDayFactorType, ownerType, "WorkingDaysFactorType");
            RestrictionController.EnableRestrictionChecks(ComboBoxDayFactorType, ownerType, "WorkingDaysFactorType");
            RestrictionController.EnableRestrictionChecks(LabelFactor, ownerType, "WorkingDaysFactor");
            RestrictionController.EnableRestrictionChecks(NumericUpDownFactor, ownerType, "WorkingDaysFactor");
            RestrictionController.EnableRestrictionChecks(ComboBoxDefaultRentalScale, ownerType, nameof(Person.RentalScale));
            RestrictionController.EnableRestrictionChecks(LabelDefaultRentalScale, ownerType, nameof(Person.RentalScale));
        }

        /// <summary>
        /// Disables the day factor and working day inputs.
        /// </summary>
        /// <param name="isReadOnly">If true the form will be disabled</param>
        public void EnableReadOnlyForm(bool isReadOnly)
        {
            // Kept so later SetDayFactorType calls do not re-enable the factor input.
            _isReadOnly = isReadOnly;

            ComboBoxDayFactorType.IsEnabled = !isReadOnly;
            NumericUpDownFactor.IsEnabled = !isReadOnly;

            ButtonChooseWorkingDays.IsEnabled = !isReadOnly;
            GridWorkingDays.IsEnabled = !isReadOnly;
        }

        /// <summary>
        /// Augments the control from the database.
        /// </summary>
        /// <param name="workingDays">All assigned working days.</param>
        /// <param name="dayFactorType">Specifies the type of the day factor.</param>
        /// <param name="overwrittenDayFactor">The overwritten day factor.</param>
        /// <param name="client">The client (required for the default rental scale).</param>
        /// <param name="person">The person (required for the default rental scale).</param>
        /// <param name="skipOverwritingWorkingDays">Doesn't overwrite existing working days if set to true.</param>
        public void AugmentForm(List<WorkingDay> workingDays,
            PositionDayFactorType dayFactorType,
            decimal overwrittenDayFactor,
            Client client = null,
            Person person = null,
            bool skipOverwritingWorkingDays = false)
        {
            // Client and Person are passed to the working day dialog, and Person is also used by
            // AugmentRentalScale.
            Client = client;
            Person = person;
            // With skipOverwritingWorkingDays, the working days already set, for example by
            // SetWorkingDays, are kept and workingDays is ignored.
            if (!skipOverwritingWorkingDays)
            {
                WorkingDays = workingDays;
            }

            // A stored type that is not in the combo list, such as IgnoreDayFactor, leaves the
            // current selection in place, which is Default after Initialize.
            if (dayFactorType != null && ComboBoxDayFactorType.Items.Contains(dayFactorType))
            {
                ComboBoxDayFactorType.SelectedItem = dayFactorType;
            }
            // The stored factor is written before SetDayFactorType runs: OverrideDayFactor keeps
            // it, while Default replaces it with the computed factor. On the first call
            // _isAugmented is still false, so this write raises no OnDayFactorChanged.
            NumericUpDownFactor.Value = overwrittenDayFactor;
            // Called explicitly because the selection handler skips SetDayFactorType until
            // _isAugmented is true.
            SetDayFactorType(ComboBoxDayFactorType.SelectedItem as PositionDayFactorType);
            RefreshDataGridWorkingDays();
            _isAugmented = true;
        }

        /// <summary>
        /// Selects the rental scale of the person.
        /// </summary>
        /// <param name="customerHashcode">The hashcode of the currently selected customer in the ComboBox.</param>
        public void AugmentRentalScale(string customerHashcode, ProcessPersonCopy personCopy)
        {
            // Assigned before the selection below, so ComboBoxDefaultRentalScale_SelectionChanged
            // can copy the chosen scale into the person copy and recalculate the default factor;
            // it does nothing while _personCopy is null.
            _personCopy = personCopy;

            // An already set Person takes precedence; customerHashcode is only used to look one up
            // when AugmentForm received none.
            if (Person == null && customerHashcode != null)
            {
                Person = _dataCollection.GetPerson(customerHashcode);
            }
            if (Person == null)
            {
                ComboBoxDefaultRentalScale.SelectedIndex = 0;
            }
            else
            {
                // The scale is selected only when it resolves and is found among the combo items;
                // otherwise the blank entry is selected.
                RentalScale rentalScale = _dataCollection.GetRentalScale(Person.RentalScaleHashcode);

                if (Person != null && rentalScale != null && ComboBoxDefaultRentalScale.Items.Contains(rentalScale))
                {
                    ComboBoxDefaultRentalScale.SelectedItem = rentalScale;
                }
                else
                {
                    ComboBoxDefaultRentalScale.SelectedIndex = 0;
                }
            }
            RefreshDataGridWorkingDays();
        }

        /// <summary>
        /// Sets the working days and refreshes the datagrid.
        /// </summary>
        /// <param name="WorkingDays">The new working days to set.</param>
        /// <param name="triggerEvents">Indicates whether to fire OnWorkingDaysChanged and reset the day factor type.</param>
        public void SetWorkingDays(object sender, List<WorkingDay> WorkingDays, bool triggerEvents = true)
        {
            // The parameter shadows the property, so this. is needed to store the list.
            this.WorkingDays = WorkingDays;

            if (triggerEvents)
            {
                // The event receives the caller's sender, not this control.
                OnWorkingDaysChanged?.Invoke(sender, WorkingDays);
                // Resetting to Default drops any overridden factor when the working days change;
                // once augmented, a changed selection makes the handler recompute the factor
                // against the list stored above.
                ComboBoxDayFactorType.SelectedItem = PositionDayFactorType.Default;
            }
            
            // Set default day factor
            if (ComboBoxDayFactorType.SelectedItem == PositionDayFactorType.Default)
            {
                // The factor is recomputed here as well, so it also updates when triggerEvents is
                // false or Default was already selected; the write is wrapped in
                // PauseValueChangedEvent, which is cleared right after.
                NumericUpDownFactor.PauseValueChangedEvent = true;

                // Uses the person copy's own rental scale if it has one, otherwise the data
                // collection's default rental scales; SetDefaultRentalScale and SetDayFactorType
                // choose the same way.
                if (((Person)_personCopy)?.RentalScale != null)
                {
                    NumericUpDownFactor.Value = RentalScale.CalculateFactor(_personCopy.RentalScale, this.WorkingDays);
                }
                else
                {
                    NumericUpDownFactor.Value = RentalScale
                        .CalculateFactor(RentalScale.GetDefaultRentalScales(_dataCollection), this.WorkingDays);
                }

                NumericUpDownFactor.PauseValueChangedEvent = false;
            }
            RefreshDataGridWorkingDays();
        }

        /// <summary>
        /// Opens the dialog for entering working days.
        /// </summary>
        private void ButtonChooseWorkingDays_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Returns early when the button is disabled, for example in read-only mode.
                if (!ButtonChooseWorkingDays.IsEnabled)
                {
                    return;
                }

                // The dialog gets the current list plus the client and person from AugmentForm;
                // the last argument is passed as true.
                WorkingDayHandler workingDayHandler = new WorkingDayHandler(
                    _dataCollection, 
                    Client, 
                    Person,
                    WorkingDays,
                    true
                    );
                workingDayHandler.Owner = _owner;
                workingDayHandler.ShowDialog();

                // Only a saved dialog replaces the working days; SetWorkingDays then raises
                // OnWorkingDaysChanged and resets the type to Default.
                if (workingDayHandler.Saved)
                {
                    SetWorkingDays(sender, workingDayHandler.WorkingDays);
                }
            }
            catch (Exception x)
            {
                // Errors are logged rather than thrown back into the WPF event.
                x.Log();
            }
        }

        /// <summary>
        /// Reloads the working days and recalculates the sums.
        /// </summary>
        public void RefreshDataGridWorkingDays()
        {
            // Cleared first so the grid rebinds to the new sorted sequence; when WorkingDays is
            // null the grid stays empty and the summary labels keep their previous texts.
            DataGridWorkingDays.ItemsSource = null;

            if (WorkingDays != null)
            {
                // The grid shows the days sorted by Date, while the list itself keeps its original
                // order.
                DataGridWorkingDays.ItemsSource = WorkingDays.OrderBy(w => w.Date);
                TextBoxRuntime.Content = WorkingDay.GetWorkingDaysTimeSpanString(WorkingDays);
                TextBoxAmountDays.Content = WorkingDays.Count.ToString();
                TextBoxChargedDays.Content = WorkingDay.GetAmountChargedDays(WorkingDays).ToString();
                TextBoxRollDays.Content = WorkingDay.GetAmountRollDays(WorkingDays).ToString();
            }
        }

        /// <summary>
        /// React on the day factor type modification.
        /// </summary>
        private void ComboBoxDayFactorType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The type is applied only after both Initialize and AugmentForm, so loading
                // values does not recompute the factor through this path.
                if (_isInitialized && _isAugmented)
                {
                    SetDayFactorType(ComboBoxDayFactorType.SelectedItem as PositionDayFactorType);
                }

                // Raised even before initialization finishes; the item is cast with as, so a
                // non-type item is passed as null.
                OnDayFactorTypeChanged?.Invoke(this, ComboBoxDayFactorType.SelectedItem as PositionDayFactorType);
            }
            catch (Exception x)
            {
                x.Log();
            }
        }

        /// <summary>
        /// Updates the business logic when a new rental scale selected.
        /// </summary>
        private void ComboBoxDefaultRentalScale_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Ignored until AugmentRentalScale has set the person copy.
                if (_personCopy != null)
                {
                    // The blank entry, or no selection at all, clears the person copy's scale.
                    if (ComboBoxDefaultRentalScale.SelectedItem != null &&
                        !string.IsNullOrEmpty((ComboBoxDefaultRentalScale.SelectedItem as RentalScale).Name))
                    {
                        _personCopy.RentalScale = ComboBoxDefaultRentalScale.SelectedItem as RentalScale;
                    }
                    else
                    {
                        _personCopy.RentalScale = null;
                    }

                    // Recomputes the default factor for the newly chosen scale.
                    SetDefaultRentalScale();
                }
            }
            catch (Exception x)
            {
                x.Log();
            }
        }

        /// <summary>
        /// Updates the field with the default rental scale and calculates a new default day factor.
        /// </summary>
        private void SetDefaultRentalScale()
        {
            if (_personCopy != null)
            {
                // When only the hashcode is set, the scale object is first resolved from the data
                // collection.
                if (_personCopy.RentalScaleHashcode != null && _personCopy.RentalScale == null)
                {
                    _personCopy.RentalScale = _dataCollection.GetRentalScale(_personCopy.RentalScaleHashcode);
                }

                decimal newDefaultFactor = 0;
                if (_personCopy.RentalScale != null)
                {
                    newDefaultFactor = RentalScale.CalculateFactor(_personCopy.RentalScale, WorkingDays);
                }
                else
                {
                    newDefaultFactor = RentalScale.CalculateFactor(RentalScale.GetDefaultRentalScales(_dataCollection), WorkingDays);
                }
                // Only the Default type takes the new factor; an overridden factor is left as
                // entered.
                if (ComboBoxDayFactorType.SelectedItem == PositionDayFactorType.Default)
                {
                    // When the value already matches, the handler is called directly so
                    // OnDayFactorChanged is still raised with this factor.
                    if (NumericUpDownFactor.Value == newDefaultFactor)
                    {
                        NumericUpDownFactor_ValueChanged(this, newDefaultFactor);
                    }
                    else
                    {
                        NumericUpDownFactor.Value = newDefaultFactor;
                    }
                }
                RefreshDataGridWorkingDays();
            }
        }

        /// <summary>
        /// React on the day factor modification.
        /// </summary>
        private void NumericUpDownFactor_ValueChanged(object sender, decimal e)
        {
            try
            {
                // Value changes made before the first AugmentForm finishes are not reported.
                if (_isAugmented)
                {
                    OnDayFactorChanged?.Invoke(this, e);
                }
            }
            catch (Exception x)
            {
                x.Log();
            }
        }

        /// <summary>
        /// Changes the visibility of the day factor input according to the day factor type.
        /// </summary>
        /// <param name="ignoreDayFactor">The new day factor type that was selected by the user.</param>
        private void SetDayFactorType(PositionDayFactorType ignoreDayFactor)
        {
            // Prohibit editing
            if (ignoreDayFactor == PositionDayFactorType.OverrideDayFactor)
            {
                // OverrideDayFactor is the only type that makes the factor editable, and read-only
                // mode still keeps it disabled.
                NumericUpDownFactor.IsEnabled = !_isReadOnly;
            }
            else
            {
                NumericUpDownFactor.IsEnabled = false;
            }

            // Update amount
            if (ignoreDayFactor == PositionDayFactorType.Default)
            {
                if (((Person)_personCopy)?.RentalScale != null)
                {
                    NumericUpDownFactor.Value = RentalScale.CalculateFactor(((Person)_personCopy)?.RentalScale, WorkingDays);
                }
                else
                {
                    NumericUpDownFactor.Value = RentalScale
                        .CalculateFactor(RentalScale.GetDefaultRentalScales(_dataCollection), WorkingDays);
                }
            }
            else if (ignoreDayFactor == PositionDayFactorType.IgnoreDayFactor)
            {
                NumericUpDownFactor.Value = WorkingDay.GetAmountChargedDays(WorkingDays);
            }
        }

        /// <summary>
        /// Saves the control into the process.
        /// </summary>
        public void Save(Process process)
        {
            // The stored working days are replaced only when they differ from the edited list; the
            // old ones are deleted through GenericStorableController before the new list is
            // attached.
            if (WorkingDayController.WorkingDaysHaveChanged(process.WorkingDays, WorkingDays))
            {
                _dataCollection.GenericStorableController.Delete(process.WorkingDays);
                process.WorkingDays = WorkingDays;
            }

            // When the process has no person, the rental scale selection is not saved.
            if (process.Person != null)
            {
                // The blank entry, or no selection, clears the person's rental scale hashcode.
                if (ComboBoxDefaultRentalScale.SelectedItem != null &&
                        !string.IsNullOrEmpty((ComboBoxDefaultRentalScale.SelectedItem as RentalScale).Name))
                {
                    process.Person.RentalScaleHashcode = (ComboBoxDefaultRentalScale.SelectedItem as RentalScale).Hashcode;
                }
                else
                {
                    process.Person.RentalScaleHashcode = null;
                }
            }
            // Type and factor are always written; with Default, the factor saved is the computed
            // value shown in the control.
            process.DayFactorType = ComboBoxDayFactorType.SelectedItem as PositionDayFactorType;
            process.OverwrittenDayFactor = NumericUpDownFactor.Value;
        }

        /// <summary>
        /// Saves the control into the process project.
        /// </summary>
        public void Save(ProcessProject processProject)
        {
            // Working days are handled as in Save(Process); a process project has no person here,
            // so no rental scale is written.
            if (WorkingDayController.WorkingDaysHaveChanged(processProject.WorkingDays, WorkingDays))
            {
                _dataCollection.GenericStorableController.Delete(processProject.WorkingDays);
                processProject.WorkingDays = WorkingDays;
            }

            processProject.DayFactorType = ComboBoxDayFactorType.SelectedItem as PositionDayFactorType;
            processProject.OverwrittenDayFactor = NumericUpDownFactor.Value;
        }
    }
}
