/*
 * Lets the user pick one special date relative to today and stores it as a marshalled string. The
 * constructor fills the combo box from SpecialDateRelativeToToday.GetSpecialDates. AugmentForm
 * selects the decoded stored value only when the list contains it. GetParameterValue marshals the
 * selected entry for Validate and Save.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using System;
using System.Windows.Controls;

namespace IxriNo.Visuals.Resources.STM
{
  /// <summary>
  /// Interaction logic for SpecialDateTimeSpanUserControl.xaml
  /// </summary>
  public partial class SpecialDateTimeSpanUserControl : UserControl, IStorableHandlerUserControl<Context>
  {
    public SpecialDateTimeSpanUserControl()
    {
      InitializeComponent();
      // The list is filled here, before AugmentForm, so AugmentForm's Contains check has entries
      // to search.
      ComboBoxSpecialDate.ItemsSource = SpecialDateRelativeToToday.GetSpecialDates();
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
      ComboBoxSpecialDate.IsEnabled = !readOnly;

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
      return _storable.Marshaller.ToString((SpecialDateRelativeToToday)ComboBoxSpecialDate.SelectedItem);
    }

    public void AugmentForm(Context storable)
    {
      _storable = storable;
      ControlTranslator controlTranslator = ControlTranslator.Instance(DataCollection.CurrentInstance);
      controlTranslator.TranslateLabel(LabelProperty, _storable.Marshaller.Label);

      if (_storable.Parameter.Value != null)
      {
        object configHashObjectValue = _storable.Marshaller.FromString(_storable.Parameter.Value);
        // Contains compares with Equals, so the decoded object must equal a list entry; otherwise
        // nothing is selected and the stored value is not shown.
        if (ComboBoxSpecialDate.Items.Contains(configHashObjectValue))
        {
          ComboBoxSpecialDate.SelectedItem = configHashObjectValue;
        }
      }
    }

    #endregion
  }
}
