/*
 * Lets the user view and edit four event times through date-time pickers: construction start and
 * end, and breakdown start and end. The user can also save these times as the stored default.
 * Initialize must run first: it records the data collection and owner type, and gates the labels,
 * pickers and button through RestrictionController. It then translates their texts and prefills
 * the pickers from the default event times in the settings. RenderForm copies an EventDetails into
 * the pickers and Save copies the pickers back. The button handler writes the current picker
 * values to the database and into the in-memory settings.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using Xceed.Wpf.Toolkit;
using System.Windows.Media.Animation;
using IxriNo.Visuals.Models;
using System.IO;
using Path = System.Windows.Shapes.Path;
using IxriNo.Visuals.Buttons;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaktionslogik für ProcessHandlerEventTimesUserControl.xaml
    /// </summary>
    public partial class ProcessHandlerEventTimesUserControl : UserControl
    {
        #region Members

        private Window _owner;
        /// <summary>
        /// Set by Initialize; the default-times button handler needs it for the database client and
        /// settings, so a click before Initialize fails inside its try block and is only logged.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Read by EnableRestrictionChecks, which is why Initialize assigns it before calling that
        /// method.
        /// </summary>
        private OwnerType _ownerType;
        private bool _isInitialized;
        #endregion

        #region Event Handler
        public ProcessHandlerEventTimesUserControl()
        {
            InitializeComponent();
        }
        #endregion

        #region Public Method(s)
        public void Initialize(Window owner, DataCollection dataCollection, OwnerType ownerType)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            _ownerType = ownerType;
            EnableRestrictionChecks();
            Translate(dataCollection);

            // Without stored defaults the pickers keep whatever values they already hold.
            if (_dataCollection.IxriNoSettings.EventTimes != null)
            {
                DateTimePickerConstructionStart.SetTime(_dataCollection.IxriNoSettings.EventTimes.ConstructionStart);
                DateTimePickerConstructionEnd.SetTime(_dataCollection.IxriNoSettings.EventTimes.ConstructionEnd);
                DateTimePickerBreakdownStart.SetTime(_dataCollection.IxriNoSettings.EventTimes.DeconstructionStart);
                DateTimePickerBreakdownEnd.SetTime(_dataCollection.IxriNoSettings.EventTimes.DeconstructionEnd);
            }
        }

        private void Translate(DataCollection dataCollection)
        {
            // The labels for both start pickers share the FormStart key and both end pickers share
            // FormEnd; the tooltip text is fetched with TranslateCode and assigned directly.
            var controlTranslator = ControlTranslator.Instance(dataCollection);
            controlTranslator.TranslateTextBlock(this.LabelBreakdown, "FormBreakdown");
            controlTranslator.TranslateTextBlock(this.LabelConstruction, "FormConstruction");

            controlTranslator.TranslateLabel(this.LabelBreakdownEnd, "FormEnd");
            controlTranslator.TranslateLabel(this.LabelBreakdownStart, "FormStart");
            controlTranslator.TranslateLabel(this.LabelConstructionEnd, "FormEnd");
            controlTranslator.TranslateLabel(this.LabelConstructionStart, "FormStart");
            controlTranslator.TranslateButton(this.ButtonDefaultTimes, "SaveEventTimesAsDefault");
            this.ButtonDefaultTimes.ToolTip = controlTranslator.TranslateCode("ToolTipSaveEventTimesAsDefault");
        }

        private void EnableRestrictionChecks()
        {
            // Every control of the form is registered under the same EventTimesRestriction key for
            // the current owner type: the two section labels, four field labels, four pickers and
            // the button.
            RestrictionController.EnableRestrictionChecks(this.LabelBreakdown, this._ownerType, "EventTimesRestriction");
            RestrictionController.EnableRestrictionChecks(this.LabelBreakdownEnd, this._ownerType, "EventTimesRestriction");
            RestrictionController.EnableRestrictionChecks(this.LabelBreakdownStart, this._ownerType, "EventTimesRestriction");
            RestrictionController.EnableRestrictionChecks(this.LabelConstruction, this._ownerType, "EventTimesRestriction");
            RestrictionController.EnableRestrictionChecks(this.LabelConstructionEnd, this._ownerType, "EventTimesRestriction");
            RestrictionController.EnableRestrictionChecks(this.LabelConstructionStart, this._ownerType, "EventTimesRestriction");
            RestrictionController.EnableRestrictionChecks(this.DateTimePickerConstructionStart, this._ownerType, "EventTimesRestriction");
            RestrictionController.EnableRestrictionChecks(this.DateTimePickerConstructionEnd, this._ownerType, "EventTimesRestriction");
            RestrictionController.EnableRestrictionChecks(this.DateTimePickerBreakdownStart, this._ownerType, "EventTimesRestriction");
            RestrictionController.EnableRestrictionChecks(this.DateTimePickerBreakdownEnd, this._ownerType, "EventTimesRestriction");
            RestrictionController.EnableRestrictionChecks(this.ButtonDefaultTimes, this._ownerType, "EventTimesRestriction");
        }

        public void RenderForm(EventDetails eventDetails)
        {
            // Render Event Times
            this.DateTimePickerConstructionStart.SetDateTime(eventDetails.ConstructionStart);
            this.DateTimePickerConstructionEnd.SetDateTime(eventDetails.ConstructionEnd);
            this.DateTimePickerBreakdownStart.SetDateTime(eventDetails.DeconstructionStart);
            this.DateTimePickerBreakdownEnd.SetDateTime(eventDetails.DeconstructionEnd);
        }

        /// <summary>
        /// Both construction pickers get the construction date and both breakdown pickers get the
        /// deconstruction date, so each phase starts and ends on the same day until edited.
        /// </summary>
        public void SetConstructionAndDeconstructionDate(DateTime constrution, DateTime deconstruction)
        {
            this.DateTimePickerConstructionStart.SetDate(constrution);
            this.DateTimePickerConstructionEnd.SetDate(constrution);
            this.DateTimePickerBreakdownStart.SetDate(deconstruction);
            this.DateTimePickerBreakdownEnd.SetDate(deconstruction);
        }

        public bool ValidateSelectedDates(ref StringBuilder errorMessageBuilder)
        {
            bool isValid = true;

            return isValid;
        }

        /// <summary>
        /// Only the four pickers are switched; the labels and the default-times button are left as
        /// they are.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly)
        {
            // Event times
            this.DateTimePickerBreakdownEnd.IsEnabled = !isReadOnly;
            this.DateTimePickerBreakdownStart.IsEnabled = !isReadOnly;
            this.DateTimePickerConstructionEnd.IsEnabled = !isReadOnly;
            this.DateTimePickerConstructionStart.IsEnabled = !isReadOnly;
        }

        /// <summary>
        /// Writes the four picker values into the given EventDetails, in the same pairing
        /// RenderForm uses to fill the pickers.
        /// </summary>
        public void Save(ref EventDetails eventDetails)
        {
            eventDetails.ConstructionStart = this.DateTimePickerConstructionStart.GetDateTime();
            eventDetails.ConstructionEnd = this.DateTimePickerConstructionEnd.GetDateTime();
            eventDetails.DeconstructionStart = this.DateTimePickerBreakdownStart.GetDateTime();
            eventDetails.DeconstructionEnd = this.DateTimePickerBreakdownEnd.GetDateTime();
        }

        private void ButtonDefaultTimes_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The values are taken from the pickers as they stand, not from any EventDetails
                // saved earlier.
                var eventTimes = new EventTimes();
                eventTimes.ConstructionStart = this.DateTimePickerConstructionStart.GetDateTime();
                eventTimes.ConstructionEnd = this.DateTimePickerConstructionEnd.GetDateTime();
                eventTimes.DeconstructionStart = this.DateTimePickerBreakdownStart.GetDateTime();
                eventTimes.DeconstructionEnd = this.DateTimePickerBreakdownEnd.GetDateTime();

                // The callback adds the times, serialised to a byte array, as the single parameter
                // and runs the command itself.
                this._dataCollection.Client.QueueDbStoredProcCommand("SYS_SETTINGS_UPDATE_EVENTTIMES", command =>
                {
                    command.Parameters.Add(this._dataCollection.Client.CreateParameter("@eventTimes", SerializationController.ObjectToByteArray(eventTimes)));
                    command.ExecuteNonQuery();
                });

                // Updating the in-memory settings afterwards makes later Initialize calls prefill
                // from these times; if anything above throws, this line is skipped and the
                // exception is only logged.
                this._dataCollection.IxriNoSettings.EventTimes = eventTimes;
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
        #endregion
    }
}
