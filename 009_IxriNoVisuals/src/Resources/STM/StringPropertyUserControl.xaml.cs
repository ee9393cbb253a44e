/*
 * Shows a single text property of a configuration context and writes it back as a marshalled
 * string. AugmentForm has to run first: it stores the context, translates the label and tooltip,
 * and fills the text box from the stored value or from the attribute default. Validate and Save
 * both read the text box through the same marshaller, so a value that passes Validate is exactly
 * the one Save writes. A separate button opens a window listing special exportable properties, but
 * only when the attribute asks for it.
 */
namespace IxriNo.Visuals.Resources.STM
{
    using System;
    using System.Windows.Controls;
    using DataWarehouse.Controller;
    using DataWarehouse.Models.STM.DynamicConfiguration;
    using Controller;
    using DataWarehouse;
    using Handler;
    using Models;

    /// <summary>
    /// Interaction logic for StringPropertyUserControl.xaml
    /// </summary>
    public partial class StringPropertyUserControl : UserControl, IStorableHandlerUserControl<Context>
    {
        /// <summary>
        /// Set only by AugmentForm, so Validate, Save and GetParameterValue fail if called before
        /// it.
        /// </summary>
        private Context _storable;

        public StringPropertyUserControl()
        {
            InitializeComponent();
        }

        public bool Saved { get; private set; }
        public bool IsReadOnly { get; private set; }

        public Context CurrentStorable => _storable;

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


        /// <summary>
        /// Validate is not called here, so the caller must run it first; Saved becomes true on
        /// every call.
        /// </summary>
        public bool Save()
        {
            _storable.Parameter.Name = _storable.Property.Name;
            _storable.Parameter.Value = GetParameterValue();
            Saved = true;
            return Saved;
        }

        /// <summary>
        /// Converts the raw text box content into the stored string form, so Validate and Save see
        /// the same value.
        /// </summary>
        private string GetParameterValue()
        {
            return _storable.Marshaller.ToString(TextBoxProperty.Text);
        }

        public void AugmentForm(Context storable)
        {
            _storable = storable;

            ControlTranslator controlTranslator = ControlTranslator.Instance(DataCollection.CurrentInstance);
            controlTranslator.TranslateLabel(LabelProperty, _storable.Marshaller.Label);
            LabelProperty.ToolTip = controlTranslator.TranslateCode(_storable.Marshaller.ToolTip);
            // The as-cast gives null for any other marshaller type, which skips both the info
            // button and the default value.
            StringPropertyAttribute stringProp = _storable.Marshaller as StringPropertyAttribute;
            if (stringProp != null && stringProp.ShowSpecialPropertiesInfo)
            {
                ButtonShowExportablePropertyInfo.Visibility = System.Windows.Visibility.Visible;
            }

            // A stored value takes precedence; the default applies only when nothing was saved,
            // and with a non-string marshaller the text box keeps its initial text.
            if (_storable.Parameter.Value != null)
            {
                TextBoxProperty.Text = (string)storable.Marshaller.FromString(_storable.Parameter.Value);
            }
            else
            {
                if (stringProp != null)
                {
                    TextBoxProperty.Text = stringProp.DefaultValue;
                }
            }
        }

        /// <summary>
        /// Loads the special properties, fills in their current values and shows them in a
        /// non-modal window owned by this control's window.
        /// </summary>
        private void ButtonShowExportablePropertyInfo_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                var properties = DataWarehouse.Controller.Export.ExportableController.GetSpecialProperties();
                DataWarehouse.Controller.Export.ExportableController.SetSpecialPropertiesCurrentValue(properties);
                var specialPropertiesHandler = new ExportablePropertyInfoHandler(DataCollection.CurrentInstance);
                specialPropertiesHandler.AugmentForm(properties);
                System.Windows.Window parent = System.Windows.Window.GetWindow(this);
                // With no hosting window the handler is built but never shown.
                if (parent != null)
                {
                    specialPropertiesHandler.Owner = parent;
                    specialPropertiesHandler.Show();
                }
            }
            catch (Exception ex)
            {

                // Any failure while loading or showing is logged and does not reach the caller.
                ex.Log();
            }
        }
    }
}
