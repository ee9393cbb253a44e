/*
 * Edits an integer interval shift stored in one dynamic configuration parameter through a numeric
 * control. AugmentForm keeps the context, translates the property label and a second fixed
 * "IntervalShiftAll" label, and loads the stored value. Validate and Save marshal the control's
 * current int, and Save also sets the parameter's name from the property.
 */
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using System;
using System.Windows.Controls;

namespace IxriNo.Visuals.Resources.STM
{

    /// <summary>
    /// Interaktionslogik für IntervalShiftPropertyUserControl.xaml
    /// </summary>
    public partial class IntervalShiftPropertyUserControl : UserControl, IStorableHandlerUserControl<IxriNo.DataWarehouse.Models.STM.DynamicConfiguration.Context>
    {

        /// <summary>
        /// Context given to AugmentForm and used by all later calls.
        /// </summary>
        private IxriNo.DataWarehouse.Models.STM.DynamicConfiguration.Context _storable;

        public IntervalShiftPropertyUserControl()
        {
            InitializeComponent();
        }

        #region IStorableHandlerUserControl implementation

        public bool Saved { get; private set; }
        public bool IsReadOnly { get; private set; }

        public IxriNo.DataWarehouse.Models.STM.DynamicConfiguration.Context CurrentStorable { get { return _storable; } }
        public object TabToOpen { get; set; }
        public object ObjectToSelect { get; set; }

        public void EnableReadOnlyForm(bool readOnly, string message)
        {
            NumericIntervalShift.IsEnabled = !readOnly;
            IsReadOnly = readOnly;
        }

        public bool Validate()
        {
            return _storable.Marshaller.Validate(GetParameterValue());
        }

        public bool Save()
        {
            _storable.Parameter.Name = _storable.Property.Name;
            _storable.Parameter.Value = GetParameterValue();
            Saved = true;
            return Saved;
        }

        private string GetParameterValue()
        {
            // The value is read into an int before marshalling, so the marshaller always receives
            // an int.
            int value = NumericIntervalShift.Value;
            return _storable.Marshaller.ToString(value);
        }

        public void AugmentForm(IxriNo.DataWarehouse.Models.STM.DynamicConfiguration.Context storable)
        {
            _storable = storable;

            ControlTranslator controlTranslator = ControlTranslator.Instance(DataWarehouse.DataCollection.CurrentInstance);
            controlTranslator.TranslateLabel(LabelProperty, _storable.Marshaller.Label);
            controlTranslator.TranslateLabel(LabelIntervalShiftAll, "IntervalShiftAll");
            if (_storable.Parameter.Value != null)
            {
                // Convert.ToInt32 accepts any convertible result from FromString (a boxed long 5
                // becomes 5), unlike a direct cast. It reads the storable argument, which is the
                // same object just stored in _storable.
                NumericIntervalShift.Value = Convert.ToInt32(storable.Marshaller.FromString(storable.Parameter.Value));
            }
        }
        #endregion
    }
}
