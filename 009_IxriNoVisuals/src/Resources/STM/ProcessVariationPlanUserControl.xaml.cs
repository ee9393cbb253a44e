/*
 * Lets the user pick a ProcessVariation for a Context parameter from a combo box. AugmentForm must
 * run first: it stores the Context, builds one item per allowed variation, preselects the stored
 * one and translates the label and tooltips. Each item's Uid holds the variation's numeric value
 * as text. GetParameterValue parses that value back into a variation before the Marshaller turns
 * it into the stored string. Save writes the value without calling Validate.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;

namespace IxriNo.Visuals.Resources.STM
{
    /// <summary>
    /// Interaction logic for ProcessVariationPropertyUserControl.xaml
    /// </summary>
    public partial class ProcessVariationPropertyUserControl : IStorableHandlerUserControl<Context>
    {
        #region Members
        private Context _storable;
        #endregion


        public ProcessVariationPropertyUserControl()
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
            ComboBoxVariation.IsEnabled = !readOnly;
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
            ProcessVariation variation;

            // With nothing selected, a mandatory property returns an empty string without using
            // the Marshaller, so Validate receives empty text. An optional property stores
            // Undefined.
            if (ComboBoxVariation == null
                || ComboBoxVariation.SelectedItem == null)
            {
                if (_storable.Marshaller.Mandatory)
                    return string.Empty;

                variation = ProcessVariation.Undefined;
            }
            else
                variation = StaticTranslatableEnumCollection<ProcessVariation>.GetObject(int.Parse(((ComboBoxItem)ComboBoxVariation.SelectedItem).Uid));
            

            // The variation comes from the fallback above or from the selected item. For example,
            // Uid "3" is parsed to 3 and looked up with GetObject(3).
            return _storable.Marshaller.ToString(variation);
        }
        public void AugmentForm(Context storable)
        {
            _storable = storable;
            // This is null when the Marshaller is another attribute type, and then no ValidateSet
            // filter applies below.
            var pVariationAttribute = _storable.Marshaller as ProcessVariationPropertyAttribute;

            var variation = _storable.Marshaller.FromString(_storable.Parameter.Value) as ProcessVariation;
            var variations = new List<ProcessVariation>();
            // Optional properties get Undefined as the first choice so the value can be cleared.
            if (!_storable.Marshaller.Mandatory)
                variations.Add(ProcessVariation.Undefined);

            variations.AddRange(StaticTranslatableEnumCollection<ProcessVariation>.GetObjects());

            foreach (var v in variations)
            {
                // An item is kept when there is no attribute, when its ValidateSet is empty, or
                // when the set contains the variation. A non-empty set without Undefined therefore
                // drops Undefined even for optional properties.
                if (pVariationAttribute == null
                     || !pVariationAttribute.ValidateSet.Any()
                     || pVariationAttribute.ValidateSet.Any(item => item == v))
                {
                    var item = new ComboBoxItem();
                    item.Content = v.DisplayName;
                    // The Uid must match what GetParameterValue parses, or the selection cannot be
                    // turned back into a variation.
                    item.Uid = v.NumericValue.ToString();
                    // The selection is set only when a value is stored, so a new parameter starts
                    // with nothing selected.
                    if (_storable.Parameter.Value != null)
                        item.IsSelected = v == variation;
                    
                    ComboBoxVariation.Items.Add(item);
                }
            }

            var cTranslator = ControlTranslator.Instance(DataCollection.CurrentInstance);
            cTranslator.TranslateLabel(LabelProperty, _storable.Marshaller.Label, null);
            LabelProperty.ToolTip = cTranslator.TranslateCode(_storable.Marshaller.ToolTip);
            ComboBoxVariation.ToolTip = cTranslator.TranslateCode(_storable.Marshaller.ToolTip);
        }
        #endregion
    }
}
