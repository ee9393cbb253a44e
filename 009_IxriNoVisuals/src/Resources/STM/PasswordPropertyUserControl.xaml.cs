/*
 * Edits a single password parameter of an STM context through a password box. AugmentForm stores
 * the context, translates the label and tooltip named by the marshaller, and fills the box from
 * any saved value. Validate and Save both pass the box's current password through the marshaller's
 * ToString. Save then writes that string under the property's name into the parameter. AugmentForm
 * must run before Validate or Save, because both read _storable.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using System.Windows.Controls;
using STM_Context = IxriNo.DataWarehouse.Models.STM.DynamicConfiguration.Context;

namespace IxriNo.Visuals.Resources.STM
{
    /// <summary>
    /// Interaction logic for PasswordPropertyUserControl.xaml
    /// </summary>
    public partial class PasswordPropertyUserControl : UserControl, IStorableHandlerUserControl<STM_Context>
    {
        private STM_Context _storable;

        public PasswordPropertyUserControl()
        {
            InitializeComponent();
        }

        public bool Saved
        {
            get;
            private set;
        }

        public bool IsReadOnly
        {
            get;
            private set;
        }

        public STM_Context CurrentStorable
        {
            get
            {
                return _storable;
            }
        }

        public object TabToOpen { get; set; }
        public object ObjectToSelect { get; set; }

        /// <summary>
        /// Only the password box is disabled; the label stays active.
        /// </summary>
        public void EnableReadOnlyForm(bool readOnly, string message)
        {
            this.TextBoxProperty.IsEnabled = !readOnly;
            IsReadOnly = readOnly;
        }

        public bool Validate()
        {
            return _storable.Marshaller.Validate(GetParameterValue());
        }

        /// <summary>
        /// The parameter name is reset to the property's name, then its value is replaced with the
        /// marshalled password.
        /// </summary>
        public bool Save()
        {
            _storable.Parameter.Name = _storable.Property.Name;
            _storable.Parameter.Value = GetParameterValue();
            Saved = true;
            return Saved;
        }
        
        private string GetParameterValue()
        {
            // The stored text is whatever the marshaller produces from the plain password, and
            // AugmentForm reads it back through FromString.
            return _storable.Marshaller.ToString(TextBoxProperty.Password);
        }

        /// <summary>
        /// Augmentation form must be at the end, because the IStorable is no Storable.
        /// </summary>
        /// <param name="storable"></param>
        public void AugmentForm(STM_Context storable)
        {
            _storable = storable;

            var translator = ControlTranslator.Instance(DataCollection.CurrentInstance);
            translator.TranslateLabel(LabelProperty, _storable.Marshaller.Label);
            LabelProperty.ToolTip = translator.TranslateCode(_storable.Marshaller.ToolTip);

            // A null value leaves the box empty. Otherwise the marshaller's result is cast to
            // string, so it must yield a string.
            if (_storable.Parameter.Value != null)
            {
                TextBoxProperty.Password = (string)_storable.Marshaller.FromString(_storable.Parameter.Value);
            }
        }
    }
}
