/*
 * Lets the user pick an RTF template for a Context parameter and stores the template's Hashcode.
 * AugmentForm stores the Context and reads an owner type value from the Marshaller. It then lists
 * the matching non-archived RTF templates by name and restores a saved selection by looking the
 * template up by hashcode. The Marshaller must be a TemplateHashcodePropertyAttribute, since
 * AugmentForm casts it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;

namespace IxriNo.Visuals.Resources.STM
{
    /// <summary>
    /// Interaction logic for TemplateHashcodePropertyUserControl.xaml
    /// </summary>
    public partial class TemplateHashcodePropertyUserControl : IStorableHandlerUserControl<Context>
    {
        #region Members
        private Context _storable;

        /// <summary>
        /// Owner type filter taken from the attribute; the value -1 turns owner filtering off.
        /// </summary>
        private Int32 _ownerTypeValue;
        #endregion

        public TemplateHashcodePropertyUserControl()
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
            ComboBoxProperty.IsEnabled = !readOnly;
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
            // No selection gives an empty string without calling the Marshaller. The item is read
            // through IStorable only for its Hashcode.
            return ComboBoxProperty.SelectedItem == null ? string.Empty : _storable.Marshaller.ToString(((IStorable)ComboBoxProperty.SelectedItem).Hashcode);
        }
        public void AugmentForm(Context storable)
        {
            _storable = storable;

            ControlTranslator.Instance(DataCollection.CurrentInstance).TranslateLabel(LabelProperty, _storable.Marshaller.Label, null);

            _ownerTypeValue = ((TemplateHashcodePropertyAttribute)_storable.Marshaller).OwnerTypeValue;

            IEnumerable<Template> items = new List<Template>();

            // For example, OwnerTypeValue 2 keeps only templates whose OwnerType.NumericValue is
            // 2, while -1 keeps every non-archived RTF template.
            if (_ownerTypeValue != -1)
                items = DataCollection.CurrentInstance.Templates.Where(t => !t.IsArchived && t.OwnerType.NumericValue == _ownerTypeValue && t.TemplateDataType == TemplateDataType.Rtf).ToList();
            else
                items = DataCollection.CurrentInstance.Templates.Where(t => !t.IsArchived  && t.TemplateDataType == TemplateDataType.Rtf).ToList();

            var list = items.OrderBy(s => s.Name);
            // No default selection is set, so a new parameter saves an empty string until a
            // template is picked.
            ComboBoxProperty.ItemsSource = list;

            // The stored value is decoded to a hashcode string and resolved with GetTemplate.
            if (_storable.Parameter.Value != null)
                ComboBoxProperty.SelectedItem = DataCollection.CurrentInstance.GetTemplate((string)_storable.Marshaller.FromString(_storable.Parameter.Value));
        }
        #endregion
    }
}
