/*
 * Edits a string-array parameter of a Context as one line of text whose elements are joined by the
 * Marshaller's separator. The Marshaller must be a StringArrayPropertyAttribute, because both
 * reading and writing cast it to that type. AugmentForm must run before Validate or Save, which
 * use the stored Context.
 */
using System;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;

namespace IxriNo.Visuals.Resources.STM
{
    /// <summary>
    /// Interaction logic for StringArrayPropertyUserControl.xaml
    /// </summary>
    public partial class StringArrayPropertyUserControl : IStorableHandlerUserControl<Context>
    {
        #region Members
        private Context _storable;
        #endregion


        public StringArrayPropertyUserControl()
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
            // Split keeps empty entries. With separator ',' the text "a,,b" gives three elements,
            // one of them empty, and an empty box gives one empty element.
            return _storable.Marshaller.ToString(TextBoxProperty.Text.Split(((StringArrayPropertyAttribute)_storable.Marshaller).Separator));
        }
        public void AugmentForm(Context storable)
        {
            _storable = storable;

            // Unlike the sibling controls, this control passes the tooltip code to the label
            // translation.
            ControlTranslator.Instance(DataCollection.CurrentInstance).TranslateLabel(LabelProperty, _storable.Marshaller.Label, _storable.Marshaller.ToolTip);
            
            if(_storable.Parameter.Value != null)
                TextBoxProperty.Text = string.Join(((StringArrayPropertyAttribute)_storable.Marshaller).Separator.ToString(), (string[])_storable.Marshaller.FromString(_storable.Parameter.Value));
        }
        #endregion
    }
}
