/*
 * Edits one integer parameter of a dynamic configuration context with a numeric up-down control.
 * AugmentForm keeps the context, translates label and tooltip and shows the stored value decoded
 * by the marshaller. Validate and Save pass the control's current value back through the
 * marshaller, and Save writes it with the property name into the parameter.
 */
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using System.Windows.Controls;

namespace IxriNo.Visuals.Resources.STM
{
    /// <summary>
    /// Interaktionslogik für IntPropertyUserControl.xaml
    /// </summary>
    public partial class IntPropertyUserControl : UserControl, IStorableHandlerUserControl<IxriNo.DataWarehouse.Models.STM.DynamicConfiguration.Context>
    {

        /// <summary>
        /// Context set by AugmentForm; every other member uses it.
        /// </summary>
        private IxriNo.DataWarehouse.Models.STM.DynamicConfiguration.Context _storable;

        public IntPropertyUserControl()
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
            NumericUpDownValue.IsEnabled = !readOnly;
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
            // The control's value is boxed and handed to the marshaller unchanged, so the string
            // format is entirely the marshaller's choice.
            return _storable.Marshaller.ToString(NumericUpDownValue.Value);
        }

        public void AugmentForm(IxriNo.DataWarehouse.Models.STM.DynamicConfiguration.Context storable)
        {
            _storable = storable;

            ControlTranslator controlTranslator = ControlTranslator.Instance(DataWarehouse.DataCollection.CurrentInstance);
            controlTranslator.TranslateLabel(LabelProperty, _storable.Marshaller.Label);
            LabelProperty.ToolTip = controlTranslator.TranslateCode(_storable.Marshaller.ToolTip);
            if (_storable.Parameter.Value != null)
            {
                // This is an unboxing cast, so FromString has to return a boxed int here; a boxed
                // long, for example, would throw InvalidCastException.
                NumericUpDownValue.Value = (int)_storable.Marshaller.FromString(_storable.Parameter.Value);
            }
        }

        #endregion

    }
}
