/*
 * Edits one dynamic configuration parameter as free text in a text box, with no conversion through
 * the marshaller on load or save. AugmentForm keeps the context, translates label and tooltip and
 * copies the saved value into the text box. Validate hands the raw text to the marshaller, and
 * Save stores that same text together with the property name in the parameter.
 */
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using System.Windows.Controls;

namespace IxriNo.Visuals.Resources.STM
{
    /// <summary>
    /// Interaktionslogik für EMailAddressesPropertyUserControl.xaml
    /// </summary>
    public partial class EMailAddressesPropertyUserControl : UserControl, IStorableHandlerUserControl<IxriNo.DataWarehouse.Models.STM.DynamicConfiguration.Context>
    {

        /// <summary>
        /// Context set by AugmentForm and required by Validate and Save.
        /// </summary>
        private IxriNo.DataWarehouse.Models.STM.DynamicConfiguration.Context _storable;

        public EMailAddressesPropertyUserControl()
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
            TextBoxProperty.IsEnabled = !readOnly;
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

        /// <summary>
        /// Null text becomes an empty string, so Validate and Save never receive null from here.
        /// </summary>
        private string GetParameterValue()
        {
            if (TextBoxProperty == null || TextBoxProperty.Text == null)
            {
                return "";
            }

            return TextBoxProperty.Text;
        }

        public void AugmentForm(IxriNo.DataWarehouse.Models.STM.DynamicConfiguration.Context storable)
        {
            _storable = storable;

            ControlTranslator controlTranslator = ControlTranslator.Instance(IxriNo.DataWarehouse.DataCollection.CurrentInstance);
            controlTranslator.TranslateLabel(LabelProperty, _storable.Marshaller.Label);
            LabelProperty.ToolTip = controlTranslator.TranslateCode(_storable.Marshaller.ToolTip);
            // A null saved value leaves whatever text the box already holds.
            if (_storable.Parameter.Value != null)
            {
                // The text is copied directly; the marshaller's FromString is not used here.
                TextBoxProperty.Text = _storable.Parameter.Value;
            }
        }

        #endregion

    }
}
