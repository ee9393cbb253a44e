/*
 * Edits a single string parameter of a Context in a text box. AugmentForm stores the context,
 * translates the label and fills the box by decoding the stored value with the marshaller's
 * FromString. Validate and Save both pass the box's text through the marshaller's ToString, so
 * AugmentForm must run before either, because both read _storable.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using System;
using System.Windows.Controls;

namespace IxriNo.Visuals.Resources.STM
{
  /// <summary>
  /// Interaction logic for MsSqlConnectionStringPropertyUserControl.xaml
  /// </summary>
  public partial class MsSqlConnectionStringPropertyUserControl : UserControl, IStorableHandlerUserControl<Context>
  {
    public MsSqlConnectionStringPropertyUserControl()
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
      // Only the text box is disabled and the label stays active; IsReadOnly records the state for
      // callers.
      TextBoxProperty.IsEnabled = !readOnly;

      IsReadOnly = readOnly;
    }
    public bool Validate()
    {
      return _storable.Marshaller.Validate(GetParameterValue());
    }
    public bool Save()
    {
      // The parameter name is copied from the property on every save, so it always matches the
      // property being edited. Save does not call Validate itself, and Saved becomes true whatever
      // the value is.
      _storable.Parameter.Name = _storable.Property.Name;
      _storable.Parameter.Value = GetParameterValue();
      Saved = true;
      return Saved;
    }

    /// <summary>
    /// Validate and Save share this so both see exactly the same marshalled string.
    /// </summary>
    private string GetParameterValue()
    {
      return _storable.Marshaller.ToString(TextBoxProperty.Text);
    }

    public void AugmentForm(Context storable)
    {
      _storable = storable;
      ControlTranslator controlTranslator = ControlTranslator.Instance(DataCollection.CurrentInstance);
      controlTranslator.TranslateLabel(LabelProperty, _storable.Marshaller.Label);

      // A null stored value leaves the text box at its XAML default. The cast requires FromString
      // to return a string or null here.
      if (_storable.Parameter.Value != null)
      {
        TextBoxProperty.Text = (String)_storable.Marshaller.FromString(_storable.Parameter.Value);
      }
    }

    #endregion
  }
}
