/*
 * Lets the user pick a cycle process from a combo box and stores the choice as a marshalled hash
 * code in a dynamic configuration parameter. AugmentForm must be called first. It keeps the
 * context, translates label and tooltip, lists the current data collection's cycle processes and
 * selects the one that the saved value points to. Validate and Save share GetParameterValue, so
 * the string checked is the string saved; Save also copies the property name into the parameter.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using System.Windows.Controls;

namespace IxriNo.Visuals.Resources.STM
{
    /// <summary>
    /// Interaktionslogik für CycleProcessHashcodePropertyUserControl.xaml
    /// </summary>
    public partial class CycleProcessHashcodePropertyUserControl : UserControl, IStorableHandlerUserControl<IxriNo.DataWarehouse.Models.STM.DynamicConfiguration.Context>
    {

        /// <summary>
        /// Context given to AugmentForm; every later call reads it.
        /// </summary>
        private IxriNo.DataWarehouse.Models.STM.DynamicConfiguration.Context _storable;

        public CycleProcessHashcodePropertyUserControl()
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

        /// <summary>
        /// With no selection this returns an empty string, not null, so an unset choice is stored
        /// as "". Otherwise the selected item is cast to IStorableBase and its hash code is
        /// marshalled.
        /// </summary>
        private string GetParameterValue()
        {
            if (ComboBoxProperty.SelectedItem != null)
            {
                return _storable.Marshaller.ToString(((IStorableBase) ComboBoxProperty.SelectedItem).Hashcode);
            }
            else
            {
                return string.Empty;
            }
        }

        public void AugmentForm(IxriNo.DataWarehouse.Models.STM.DynamicConfiguration.Context storable)
        {
            _storable = storable;

            ControlTranslator controlTranslator = ControlTranslator.Instance(DataCollection.CurrentInstance);
            controlTranslator.TranslateLabel(LabelProperty, _storable.Marshaller.Label);
            LabelProperty.ToolTip = controlTranslator.TranslateCode(_storable.Marshaller.ToolTip);
            // The list is filled before the selection is set, because a WPF combo box only keeps a
            // SelectedItem that is among its items.
            ComboBoxProperty.ItemsSource = DataCollection.CurrentInstance.CycleProcesses;
            if (_storable.Parameter.Value != null)
            {
                // The saved value is decoded to a string and used to look up a cycle process; a
                // null saved value skips this and leaves nothing selected.
                ComboBoxProperty.SelectedItem = DataCollection.CurrentInstance.GetCycleProcess(((string)_storable.Marshaller.FromString(_storable.Parameter.Value)));
            }
        }

        #endregion

    }
}
