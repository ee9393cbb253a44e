/*
 * Edits a plain text parameter of a Context in a text box and passes the text through the
 * Context's Marshaller on Validate and Save. AugmentForm must run first, since it stores the
 * Context those methods dereference and fills the box from the stored value.
 */
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;

namespace IxriNo.Visuals.Resources.STM
{
    /// <summary>
    /// Interaction logic for TextPropertyUserControl.xaml
    /// </summary>
    public partial class TextPropertyUserControl : IStorableHandlerUserControl<Context>
    {
        #region Members
        private Context _storable;
        #endregion


        public TextPropertyUserControl()
        {
            InitializeComponent();
        }


        #region Interface
        public bool Saved { get; private set; }
        public bool IsReadOnly { get; private set; }
        public Context CurrentStorable { get { return _storable; } }
        public object TabToOpen { get; set; }
        public object ObjectToSelect { get; set; }
        public void EnableReadOnlyForm(bool readOnly, string message)
        {
            TextBoxProperty.IsEnabled = !readOnly;
            IsReadOnly = readOnly;
        }
        public bool Validate()
        {
            // Save does not call this method, so an invalid value is still written unless the
            // caller checks first.
            return _storable.Marshaller.Validate(GetParameterValue());
        }
        

        public bool Save()
        {
            // The parameter name is refreshed from the property on each save, before the value is
            // written.
            _storable.Parameter.Name = _storable.Property.Name;
            _storable.Parameter.Value = GetParameterValue();

            Saved = true;

            return Saved;
        }
        private string GetParameterValue()
        {
            return _storable.Marshaller.ToString(TextBoxProperty.Text);
        }
        public void AugmentForm(Context storable)
        {
            _storable = storable;

            ControlTranslator.Instance(DataCollection.CurrentInstance).TranslateLabel(LabelProperty, _storable.Marshaller.Label , null);
            
            // A null stored value leaves the box untouched, so a parameter that was never saved
            // keeps the box's initial text.
            if(_storable.Parameter.Value != null)
                TextBoxProperty.Text = (string)_storable.Marshaller.FromString(_storable.Parameter.Value);
        }
        #endregion
    }
}
