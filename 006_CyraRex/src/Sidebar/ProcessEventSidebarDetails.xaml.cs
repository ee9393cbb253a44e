/*
 * Fills a sidebar with one process's event data: production type, names, address, timetable,
 * construction and breakdown dates and details. TranslateControls sets the captions from the data
 * collection's translations, then turns on restriction checks for each field under the Process
 * owner type. RenderExpanderContentDetails copies a process into the controls and keeps it in
 * _currentProcess. The timetable checkbox handler and RenderTimetableEntries later reuse that
 * process to filter the grid again. The show-not-needed choice is shared with
 * DataCollection.CurrentInstance's configuration, which restores it on render and records it on
 * change.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System.Windows.Controls;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Controller;
using System;
using System.Linq;

namespace CyraRex.Sidebar
{
    /// <summary>
    /// Interaction logic for ProcessEventSidebarDetails.xaml
    /// </summary>
    public partial class ProcessEventSidebarDetails : UserControl
    {
        /// <summary>
        /// Set by RenderExpanderContentDetails and read by RenderTimetableEntries, so toggling the
        /// checkbox can filter the timetable again without the process being passed in again.
        /// </summary>
        private IxriNo.DataWarehouse.Models.Storable.Process _currentProcess;

        public ProcessEventSidebarDetails()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Culture is initialised before the translator is fetched. Both start labels share the key
        /// "FormStart" and both end labels share "FormEnd", so each pair shows the same caption.
        /// </summary>
        public void TranslateControls(DataCollection dataCollection)
        {
            CultureControls.InitializeCulture(dataCollection);
            var translator = ControlTranslator.Instance(dataCollection);

            translator.TranslateExpander(ExpanderContentDetailsExpanderDefinition, "ExpanderDefinition");
            translator.TranslateExpander(ExpanderContentDetailsExpanderAddress, "ExpanderAddress");
            translator.TranslateExpander(ExpanderContentDetailsExpanderTimeTable, "Timetable");
            translator.TranslateExpander(ExpanderContentDetailsExpanderEventTimesRestrictions, "GridEventTimes");
            translator.TranslateExpander(ExpanderContentDetailsExpanderDetails, "ExpanderDetails");

            translator.TranslateLabel(LabelProductionType, "FormProductionType");
            translator.TranslateLabel(LabelName, "FormName");
            translator.TranslateLabel(LabelName2, "FormName2");

            translator.TranslateLabel(StreetLabel, "FormStreet");
            translator.TranslateLabel(ZipcodeLabel, "FormZipcode");
            translator.TranslateLabel(CityLabel, "FormCity");
            translator.TranslateLabel(LabelCountry, "FormCountry");
            translator.TranslateLabel(LabelAddressExtra, "FormAddressAddition");
            translator.TranslateLabel(LabelAddressExtra2, "FormAddressAddition2");
            translator.TranslateLabel(LabelAddressExtra3, "FormAddressAddition3");
            translator.TranslateTextBlock(LabelBreakdown, "FormBreakdown");
            translator.TranslateTextBlock(LabelConstruction, "FormConstruction");
            translator.TranslateLabel(LabelConstructionStart, "FormStart");
            translator.TranslateLabel(LabelConstructionEnd, "FormEnd");
            translator.TranslateLabel(LabelBreakdownStart, "FormStart");
            translator.TranslateLabel(LabelBreakdownEnd, "FormEnd");

            translator.TranslateLabel(LabelDetails, "Details");
            translator.TranslateLabel(LabelDetails2, "Details2");
            translator.TranslateLabel(LabelDetails3, "Details3");
            // NoDataLabel takes its text straight from the translation collection and is assigned
            // as Content, not through the translator.
            NoDataLabel.Content = dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");

            translator.TranslateCheckbox(CheckBoxShowNotNeededTimetableEntries, "ShowNotNeeded");

            // Restriction checks are registered at the end of every TranslateControls call, not in
            // the constructor.
            EnableRestrictionChecks();
        }

        /// <summary>
        /// Each label and its text box get the same Process-owned key, so both are checked against
        /// one field. The event-times restriction is set on the whole expander. The construction
        /// and breakdown date boxes get no key of their own here.
        /// </summary>
        private void EnableRestrictionChecks()
        {
            LabelProductionType.EnableRestrictionChecks(OwnerType.Process, "EventProductionType");
            TextBoxProductionType.EnableRestrictionChecks(OwnerType.Process, "EventProductionType");
            LabelName.EnableRestrictionChecks(OwnerType.Process, "EventName");
            TextBoxName.EnableRestrictionChecks(OwnerType.Process, "EventName");
            LabelName2.EnableRestrictionChecks(OwnerType.Process, "EventName2");
            TextBoxName2.EnableRestrictionChecks(OwnerType.Process, "EventName2");

            StreetLabel.EnableRestrictionChecks(OwnerType.Process, "EventStreet");
            StreetTextBox.EnableRestrictionChecks(OwnerType.Process, "EventStreet");
            ZipcodeLabel.EnableRestrictionChecks(OwnerType.Process, "EventZipcode");
            ZipcodeTextBox.EnableRestrictionChecks(OwnerType.Process, "EventZipcode");
            CityLabel.EnableRestrictionChecks(OwnerType.Process, "EventCity");
            CityTextBox.EnableRestrictionChecks(OwnerType.Process, "EventCity");
            LabelCountry.EnableRestrictionChecks(OwnerType.Process, "EventCountry");
            TextBoxCountry.EnableRestrictionChecks(OwnerType.Process, "EventCountry");
            LabelAddressExtra.EnableRestrictionChecks(OwnerType.Process, "EventAddressAddition");
            TextBoxAddressExtra.EnableRestrictionChecks(OwnerType.Process, "EventAddressAddition");
            LabelAddressExtra2.EnableRestrictionChecks(OwnerType.Process, "EventAddressAddition2");
            TextBoxAddressExtra2.EnableRestrictionChecks(OwnerType.Process, "EventAddressAddition2");
            LabelAddressExtra3.EnableRestrictionChecks(OwnerType.Process, "EventAddressAddition3");
            TextBoxAddressExtra3.EnableRestrictionChecks(OwnerType.Process, "EventAddressAddition3");

            ExpanderContentDetailsExpanderEventTimesRestrictions.EnableRestrictionChecks(OwnerType.Process, "EventTimesRestriction");

            LabelDetails.EnableRestrictionChecks(OwnerType.Process, "EventDetails");
            TextBoxDetails.EnableRestrictionChecks(OwnerType.Process, "EventDetails");
            LabelDetails2.EnableRestrictionChecks(OwnerType.Process, "EventDetails2");
            TextBoxDetails2.EnableRestrictionChecks(OwnerType.Process, "EventDetails2");
            LabelDetails3.EnableRestrictionChecks(OwnerType.Process, "EventDetails3");
            TextBoxDetails3.EnableRestrictionChecks(OwnerType.Process, "EventDetails3");
        }

        /// <summary>
        /// Clears the text boxes and detaches the timetable rows. It leaves _currentProcess, the
        /// checkbox state and any grid columns already built untouched.
        /// </summary>
        public void ResetExpanderContentDetails()
        {
            TextBoxProductionType.Text = string.Empty;
            TextBoxName.Text = string.Empty;
            TextBoxName2.Text = string.Empty;
            StreetTextBox.Text = string.Empty;
            ZipcodeTextBox.Text = string.Empty;
            CityTextBox.Text = string.Empty;
            TextBoxCountry.Text = string.Empty;
            TextBoxAddressExtra.Text = string.Empty;
            TextBoxAddressExtra2.Text = string.Empty;
            TextBoxAddressExtra3.Text = string.Empty;
            DataGridTimeTable.ItemsSource = null;
            TextBoxConstructionStart.Text = string.Empty;
            TextBoxConstructionEnd.Text = string.Empty;
            TextBoxBreakdownStart.Text = string.Empty;
            TextBoxBreakdownEnd.Text = string.Empty;
            TextBoxDetails.Text = string.Empty;
            TextBoxDetails2.Text = string.Empty;
            TextBoxDetails3.Text = string.Empty;
        }

        /// <summary>
        /// The process is dereferenced at once, so it must not be null.
        /// </summary>
        public void RenderExpanderContentDetails(DataCollection dataCollection, IxriNo.DataWarehouse.Models.Storable.Process process)
        {
            _currentProcess = process;
            // When the production type is null, the box keeps its earlier text, so calling
            // ResetExpanderContentDetails first decides whether it shows empty. The same holds for
            // the country below.
            if (_currentProcess.EventProductionType != null)
            {
                TextBoxProductionType.Text = _currentProcess.EventProductionType.ToString();
            }

            TextBoxName.Text = _currentProcess.EventName;
            TextBoxName2.Text = _currentProcess.EventName2;
            StreetTextBox.Text = _currentProcess.EventStreet;
            ZipcodeTextBox.Text = _currentProcess.EventZipcode;
            CityTextBox.Text = _currentProcess.EventCity;
            if (_currentProcess.EventCountry != null)
            {
                TextBoxCountry.Text = _currentProcess.EventCountry.ToString();
            }
            TextBoxAddressExtra.Text = _currentProcess.EventAddressAddition;
            TextBoxAddressExtra2.Text = _currentProcess.EventAddressAddition2;

            TextBoxAddressExtra3.Text = _currentProcess.EventAddressAddition3;

            // The timetable is rebound only when it has entries. Otherwise the grid keeps whatever
            // ItemsSource it already had.
            if (_currentProcess.Timetable != null && _currentProcess.Timetable.Count > 0)
            {
                // Restores the saved show-not-needed choice before filtering, so the first render
                // matches it.
                CheckBoxShowNotNeededTimetableEntries.IsChecked = DataCollection.CurrentInstance.Configuration.ProcessSidebarTimetableShowNotRequired;
                // Columns are built only once, on the first process that has timetable entries,
                // and are then reused.
                if (DataGridTimeTable.Columns.Count == 0)
                {
                    DataGridControls.RenderDataGridColumns(DataGridTimeTable, dataCollection.Configuration.TimeTableColumns);
                }

                RenderTimetableEntries();
            }

            // Dates use the configured date format. A missing date sets the box to null, which
            // clears it.
            TextBoxConstructionStart.Text = _currentProcess.StartConstruction.HasValue ? _currentProcess.StartConstruction.Value.ToString(DataCollection.CurrentInstance.Configuration.DateFormat.DateFormat) : null;
            TextBoxConstructionEnd.Text = _currentProcess.EndConstruction.HasValue ? _currentProcess.EndConstruction.Value.ToString(DataCollection.CurrentInstance.Configuration.DateFormat.DateFormat) : null;

            TextBoxBreakdownStart.Text = _currentProcess.StartBreakdown.HasValue ? _currentProcess.StartBreakdown.Value.ToString(DataCollection.CurrentInstance.Configuration.DateFormat.DateFormat) : null;
            TextBoxBreakdownEnd.Text = _currentProcess.EndBreakdown.HasValue ? _currentProcess.EndBreakdown.Value.ToString(DataCollection.CurrentInstance.Configuration.DateFormat.DateFormat) : null;

            TextBoxDetails.Text = _currentProcess.EventDetails;
            TextBoxDetails2.Text = _currentProcess.EventDetails2;
            TextBoxDetails3.Text = _currentProcess.EventDetails3;
        }

        /// <summary>
        /// Keeps an entry when the checkbox is ticked or the entry is not flagged NotNeeded. It
        /// then orders by Start, then by category SortOrder, then by Name. A null category gives a
        /// null key, which sorts before any number. Example: A (9:00, sort 2), B (9:00, sort 1) and
        /// C (8:00, NotNeeded). Unticked, this gives B then A. Ticked, it gives C, B, A.
        /// </summary>
        private void RenderTimetableEntries()
        {
            // An indeterminate checkbox (null IsChecked) counts as unticked.
            var showNotNeeded = CheckBoxShowNotNeededTimetableEntries.IsChecked.GetValueOrDefault(false);
            DataGridTimeTable.ItemsSource = null;
            // The source is a deferred LINQ query, so the grid evaluates it against the current
            // Timetable whenever it enumerates it.
            DataGridTimeTable.ItemsSource = _currentProcess.Timetable.Where
            (t =>
            {
                return showNotNeeded || !t.NotNeeded;
            })
            .OrderBy(t => t.Start)
            .ThenBy(t => t.TimeTableCategory?.SortOrder)
            .ThenBy(t => t.Name);
        }

        /// <summary>
        /// Writes the choice to the shared configuration first, so later renders restore it, then
        /// filters the grid again. Any exception is logged and not rethrown, so it does not escape
        /// the UI event.
        /// </summary>
        private void CheckBoxShowNotNeededTimetableEntries_CheckedChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                DataCollection.CurrentInstance.Configuration.ProcessSidebarTimetableShowNotRequired = CheckBoxShowNotNeededTimetableEntries.IsChecked.GetValueOrDefault(false);
                RenderTimetableEntries();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
