/*
 * Offers process types in a combo box and stores the chosen one as a marshalled string.
 * AugmentForm adds one ComboBoxItem per allowed type, writing the type's numeric value into Uid
 * and preselecting the stored type. GetParameterValue reads that Uid back, looks the type up in
 * StaticTranslatableEnumCollection and marshals it for Validate and Save.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using System;
using System.Linq;
using System.Windows.Controls;

namespace IxriNo.Visuals.Resources.STM
{
  /// <summary>
  /// Interaction logic for ProcessTypePropertyUserControl.xaml
  /// </summary>
  public partial class ProcessTypePropertyUserControl : UserControl, IStorableHandlerUserControl<Context>
  {
    public ProcessTypePropertyUserControl()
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
      ComboBoxType.IsEnabled = !readOnly;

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
      // With no selection an empty string goes to Validate or is stored by Save.
      if (ComboBoxType == null || ComboBoxType.SelectedItem == null)
      {
        return "";
      }

      // Uid round trip: a type with NumericValue 4 gets Uid "4", which Int32.Parse turns back into
      // 4 for GetObject.
      ProcessType selectedProcessType = StaticTranslatableEnumCollection<ProcessType>.GetObject(Int32.Parse(((ComboBoxItem)ComboBoxType.SelectedItem).Uid));
      return _storable.Marshaller.ToString(selectedProcessType);
    }

    public void AugmentForm(Context storable)
    {
      _storable = storable;
      ProcessTypePropertyAttribute attribute = _storable.Marshaller as ProcessTypePropertyAttribute;

      // The stored value is decoded once, before the loop, and compared to each listed type with
      // ==.
      ProcessType enumValue = (ProcessType)_storable.Marshaller.FromString(_storable.Parameter.Value);

      foreach (ProcessType type in StaticTranslatableEnumCollection<ProcessType>.GetObjects())
      {
        // Every type is listed if the marshaller is not a ProcessTypePropertyAttribute or its
        // ValidateSet is empty. Otherwise only members of the set are listed.
        if (attribute == null || !attribute.ValidateSet.Any() || attribute.ValidateSet.Any(item => item == type))
        {
          ComboBoxItem comboBoxItem = new ComboBoxItem();
          comboBoxItem.Content = type.DisplayName;
          comboBoxItem.Uid = type.NumericValue.ToString();
          // Without a stored value no item is preselected.
          if (_storable.Parameter.Value != null)
          {
            comboBoxItem.IsSelected = type == enumValue;
          }
          ComboBoxType.Items.Add(comboBoxItem);
        }
      }

      ControlTranslator controlTranslator = ControlTranslator.Instance(DataCollection.CurrentInstance);
      controlTranslator.TranslateLabel(LabelProperty, _storable.Marshaller.Label);
    }

    #endregion
  }
}
