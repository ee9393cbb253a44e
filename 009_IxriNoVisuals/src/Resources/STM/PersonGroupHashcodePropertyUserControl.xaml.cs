/*
 * Lets the user pick one person group for an STM context parameter, stored as that group's
 * hashcode. AugmentForm reads a person type value from the marshaller and fills the combo box with
 * the current instance's groups of that type, or with all groups when the value is -1. It then
 * reselects the group whose hashcode was saved. Validate and Save convert the selected group's
 * hashcode through the marshaller, or use an empty string when nothing is selected.
 */
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse;
using System;
using System.Windows.Controls;
using System.Linq;
using System.Collections.Generic;
using IxriNo.Visuals.Models;
using System.Windows;
using IxriNo.Visuals.Controller;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using STM_Context = IxriNo.DataWarehouse.Models.STM.DynamicConfiguration.Context;

namespace IxriNo.Visuals.Resources.STM
{
    /// <summary>
    /// Interaction logic for PersonGroupHashcodePropertyUserControl.xaml
    /// </summary>
    public partial class PersonGroupHashcodePropertyUserControl : UserControl, IStorableHandlerUserControl<STM_Context>
    {
        private STM_Context _storable;
        /// <summary>
        /// The person type to filter by, taken from the marshaller in AugmentForm; -1 means no
        /// filter.
        /// </summary>
        private Int32 _personTypeValue;

        public PersonGroupHashcodePropertyUserControl()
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
        /// Only the combo box is disabled, so the selection cannot change while read-only.
        /// </summary>
        public void EnableReadOnlyForm(bool readOnly, string message)
        {
            this.ComboBoxProperty.IsEnabled = !readOnly;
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
            // The selected item is read as an IStorable for its hashcode; with no selection the
            // empty string is returned as is, without the marshaller.
            if (ComboBoxProperty.SelectedItem != null)
            {
                return _storable.Marshaller.ToString((ComboBoxProperty.SelectedItem as IStorable).Hashcode);
            }
            else
            {
                return string.Empty;
            }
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

            // The marshaller must be a PersonGroupHashcodePropertyAttribute, or this cast yields
            // null and reading PersonTypeValue throws.
            _personTypeValue = (_storable.Marshaller as PersonGroupHashcodePropertyAttribute).PersonTypeValue;

            var listItemSource = new List<PersonGroup>();
            // Example: a value of 2 keeps only groups whose PersonType.NumericValue is 2, while -1
            // keeps every group.
            if (_personTypeValue != -1)
            {
                listItemSource = DataCollection.CurrentInstance.PersonGroups.Where(t => t.PersonType.NumericValue == _personTypeValue).ToList();
            } else
            {
                listItemSource = DataCollection.CurrentInstance.PersonGroups.ToList();
            }

            ComboBoxProperty.ItemsSource = listItemSource;

            if (_storable.Parameter.Value != null)
            {
                // The saved hashcode is looked up across all groups of the instance. A group
                // outside the filtered list is not shown as selected, because the combo box only
                // selects items in its ItemsSource.
                ComboBoxProperty.SelectedItem = DataCollection.CurrentInstance.GetPersonGroup((string)_storable.Marshaller.FromString(_storable.Parameter.Value));
            }
        }
    }
}
