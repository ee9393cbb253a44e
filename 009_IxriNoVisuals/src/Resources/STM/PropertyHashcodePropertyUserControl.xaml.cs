/*
 * Lets the user pick one property in a combo box and stores it as a marshalled string. AugmentForm
 * reads owner and property type values from the PropertyHashcodePropertyAttribute, lists the
 * matching DataCollection properties and preselects the decoded stored property. GetParameterValue
 * marshals the selected item for Validate and Save.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace IxriNo.Visuals.Resources.STM
{
  /// <summary>
  /// Interaction logic for PropertyHashcodePropertyUserControl.xaml
  /// </summary>
  public partial class PropertyHashcodePropertyUserControl : UserControl, IStorableHandlerUserControl<Context>
  {
    /// <summary>
    /// Set from the attribute in AugmentForm; -1 in either field disables the type filter.
    /// </summary>
    private Int32 _ownerTypeValue;
    private Int32 _propertyTypeValue;

    public PropertyHashcodePropertyUserControl()
    {
      InitializeComponent();
    }

    #region IStorableHandlerUserControl Members

    public bool Saved { get; private set; }
    public bool IsReadOnly { get; private set; }
    private Context _storable;
    public Context CurrentStorable
    {
      get
      {
        return _storable;
      }
    }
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
      if (ComboBoxProperty.SelectedItem != null)
      {
        // The items are Property objects from DataCollection, handed to the marshaller as
        // IStorable.
        return _storable.Marshaller.ToString((IStorable)ComboBoxProperty.SelectedItem);
      }
      else
      {
        // With no selection an empty string goes to Validate or is stored by Save.
        return string.Empty;
      }
    }

    public void AugmentForm(Context storable)
    {
      _storable = storable;
      ControlTranslator controlTranslator = ControlTranslator.Instance(DataCollection.CurrentInstance);
      controlTranslator.TranslateLabel(LabelProperty, _storable.Marshaller.Label);
      LabelProperty.ToolTip = controlTranslator.TranslateCode(_storable.Marshaller.ToolTip);

      _ownerTypeValue = (_storable.Marshaller as PropertyHashcodePropertyAttribute).OwnerTypeValue;
      _propertyTypeValue = (_storable.Marshaller as PropertyHashcodePropertyAttribute).PropertyTypeValue;
      List<Property> properties = new List<Property>();

      // Both values must differ from -1 for the filter to apply. Example: owner 2 and property -1
      // lists all properties.
      if (_ownerTypeValue != -1 && _propertyTypeValue != -1)
      {
        properties = DataCollection.CurrentInstance.Properties.Where(t => t.OwnerType.NumericValue == _ownerTypeValue && t.PropertyType.NumericValue == _propertyTypeValue).ToList();
      }
      else
      {
        properties = DataCollection.CurrentInstance.Properties.ToList();
      }
      
      // The list is bound before SelectedItem is set, so the stored property can be found among
      // the items.
      ComboBoxProperty.ItemsSource = properties;

      if (_storable.Parameter.Value != null)
      {
        // If the decoded object does not equal any listed item, WPF leaves nothing selected.
        ComboBoxProperty.SelectedItem = _storable.Marshaller.FromString(_storable.Parameter.Value);
      }
    }

    #endregion
  }
}
