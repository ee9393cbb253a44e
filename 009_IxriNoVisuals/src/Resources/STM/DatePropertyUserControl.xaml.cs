/*
 * Binds a date picker to one dynamic configuration parameter, converting between the picker's
 * nullable date and the parameter's string through the context's marshaller. AugmentForm keeps the
 * context, translates the label, puts the same translated tooltip on label and picker, and shows
 * the saved date if there is one. Validate rejects an empty value when the marshaller marks the
 * property mandatory and otherwise defers to the marshaller. Save writes the property name and the
 * marshalled date into the parameter.
 */
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using System;
using System.Windows.Controls;

namespace IxriNo.Visuals.Resources.STM
{

    /// <summary>
    /// Interaktionslogik für DatePropertyUserControl.xaml
    /// </summary>
    public partial class DatePropertyUserControl : UserControl, IStorableHandlerUserControl<IxriNo.DataWarehouse.Models.STM.DynamicConfiguration.Context>
    {

        #region Constructors

        public DatePropertyUserControl()
        {
            InitializeComponent();
        }

        #endregion Constructors

        /// <summary>
        /// Set only by AugmentForm; all other members read it, so AugmentForm has to come first.
        /// </summary>
        public IxriNo.DataWarehouse.Models.STM.DynamicConfiguration.Context CurrentStorable { get; private set; }
        public bool Saved { get; private set; }
        public bool IsReadOnly { get; private set; }

        public object TabToOpen { get; set; }
        public object ObjectToSelect { get; set; }

        public void AugmentForm(IxriNo.DataWarehouse.Models.STM.DynamicConfiguration.Context storable)
        {
            CurrentStorable = storable;
            ControlTranslator controlTranslator = ControlTranslator.Instance(DataWarehouse.DataCollection.CurrentInstance);
            controlTranslator.TranslateLabel(LabelProperty, CurrentStorable.Marshaller.Label);
            this.LabelProperty.ToolTip = controlTranslator.TranslateCode(CurrentStorable.Marshaller.ToolTip);
            this.DatePicker.ToolTip = controlTranslator.TranslateCode(CurrentStorable.Marshaller.ToolTip);
            if (CurrentStorable.Parameter.Value != null)
            {
                // The decoded result is cast to DateTime?, so the marshaller has to return a
                // DateTime or null here.
                DatePicker.SelectedDate = (DateTime?)CurrentStorable.Marshaller.FromString(CurrentStorable.Parameter.Value);
            }
        }

        public void EnableReadOnlyForm(bool readOnly, string message)
        {
            DatePicker.IsEnabled = !readOnly;
            IsReadOnly = readOnly;
        }

        public bool Save()
        {
            CurrentStorable.Parameter.Name = CurrentStorable.Property.Name;
            CurrentStorable.Parameter.Value = GetParameterValue();
            Saved = true;
            return Saved;
        }

        public bool Validate()
        {
            // The mandatory check runs before the marshaller's own validation, so a mandatory
            // field with no date fails even where the marshaller would accept the empty value.
            if (CurrentStorable.Marshaller.Mandatory && String.IsNullOrEmpty(GetParameterValue()))
            {
                return false;
            }

            return CurrentStorable.Marshaller.Validate(GetParameterValue());
        }

        #region Rest

        /// <summary>
        /// Passes the nullable SelectedDate unchanged; how a missing date is written is left to the
        /// marshaller.
        /// </summary>
        private string GetParameterValue()
        {
            return CurrentStorable.Marshaller.ToString(DatePicker.SelectedDate);
        }

        #endregion Rest


    }
}
