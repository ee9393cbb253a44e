/*
 * Edits one stored parameter of a dynamic configuration context by letting the user pick one
 * object from a combo box. AugmentForm must run first. It keeps the context, fills the list from
 * the ComboBoxPropertyAttribute marshaller's storables, reselects the object decoded from the
 * saved value and translates the label. Validate and Save both build the value from the selected
 * object's hash code through the marshaller, so the string checked is the string saved.
 */
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using System;
using System.Windows.Controls;

namespace IxriNo.Visuals.Resources.STM
{
    public partial class ComboBoxPropertyUserControl : UserControl, IStorableHandlerUserControl<IxriNo.DataWarehouse.Models.STM.DynamicConfiguration.Context>
    {
        /// <summary>
        /// Context set by AugmentForm; Validate, Save and GetParameterValue all dereference it, so
        /// they depend on AugmentForm having run.
        /// </summary>
        private IxriNo.DataWarehouse.Models.STM.DynamicConfiguration.Context _storable;

        public ComboBoxPropertyUserControl()
        {
            InitializeComponent();
        }

        #region IStorableHandlerUserControl implementation

        public bool Saved { get; private set; }
        public bool IsReadOnly { get; private set; }

        public IxriNo.DataWarehouse.Models.STM.DynamicConfiguration.Context CurrentStorable { get { return _storable; } }
        public object TabToOpen { get; set; }
        public object ObjectToSelect { get; set; }

        /// <summary>
        /// Only the combo box is disabled; the message argument is not used here.
        /// </summary>
        public void EnableReadOnlyForm(bool readOnly, string message)
        {
            ComboBoxObject.IsEnabled = !readOnly;
            IsReadOnly = readOnly;
        }

        public bool Validate()
        {
            return _storable.Marshaller.Validate(GetParameterValue());
        }

        public bool Save()
        {
            // The property name is written together with the value, so each save pairs the
            // parameter with the property this control edits.
            _storable.Parameter.Name = _storable.Property.Name;
            _storable.Parameter.Value = GetParameterValue();
            Saved = true;
            return Saved;
        }

        /// <summary>
        /// With no selection this returns null rather than an empty string, so Validate then asks
        /// the marshaller about null.
        /// </summary>
        private string GetParameterValue()
        {
            if (ComboBoxObject == null || ComboBoxObject.SelectedItem == null)
            {
                return null;
            }

            IStorableBase someObject = ComboBoxObject.SelectedItem as IStorableBase;
            return _storable.Marshaller.ToString(someObject.Hashcode);
        }

        public void AugmentForm(IxriNo.DataWarehouse.Models.STM.DynamicConfiguration.Context storable)
        {
            _storable = storable;

            IxriNo.DataWarehouse.Models.STM.DynamicConfiguration.ComboBoxPropertyAttribute marshaller = _storable.Marshaller as IxriNo.DataWarehouse.Models.STM.DynamicConfiguration.ComboBoxPropertyAttribute;
            // The saved value is decoded before the list is loaded, and it is only selected if the
            // freshly loaded items contain it; otherwise nothing is selected.
            IStorableBase someObject = (IStorableBase)_storable.Marshaller.FromString(_storable.Parameter.Value);

            ComboBoxObject.ItemsSource = marshaller.GetStorables();

            if (someObject != null && ComboBoxObject.Items.Contains(someObject))
            {
                ComboBoxObject.SelectedItem = someObject;
            }

            ControlTranslator controlTranslator = ControlTranslator.Instance(DataCollection.CurrentInstance);
            controlTranslator.TranslateLabel(LabelObject, _storable.Marshaller.Label);
        }

        #endregion
    }
}
