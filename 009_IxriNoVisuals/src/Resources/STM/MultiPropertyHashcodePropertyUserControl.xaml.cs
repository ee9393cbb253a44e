/*
 * Lets the user tick several properties in a grid and stores the ticked ones as one marshalled
 * string. The constructor builds the columns and puts a checkbox column first, and
 * CheckBox_Checked copies each tick into that row's PropertyViewModel. AugmentForm builds one view
 * model per candidate property, filtered by the attribute's owner and property type values, and
 * pre-ticks those whose hashcode appears in the stored list. It then sorts the rows and binds
 * them. GetParameterValue collects the ticked rows' properties for both Validate and Save.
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
using System.Windows;

namespace IxriNo.Visuals.Resources.STM
{
  /// <summary>
  /// Interaction logic for MultiPropertyHashcodePropertyUserControl.xaml
  /// </summary>
  public partial class MultiPropertyHashcodePropertyUserControl : UserControl, IStorableHandlerUserControl<Context>
  {
    public MultiPropertyHashcodePropertyUserControl()
    {
      InitializeComponent();

      // With no DataCollection instance the grid gets neither the generated columns nor the
      // checkbox column.
      if (DataCollection.CurrentInstance != null)
      {
        DataGridControls.RenderDataGridColumns(DataGridProperties, DataCollection.CurrentInstance.Configuration.SelectableGenericPropertyColumns, true);

        // Inserted at index 0 after the other columns are rendered, so the checkbox is the
        // leftmost column. The same handler serves checked and unchecked, so IsSelected follows
        // the box either way.
        DataGridProperties.Columns.Insert(0, DataGridFactory.CreateCheckBoxColumn("IsSelected", CheckBox_Checked, CheckBox_Checked));
      }
    }

    void CheckBox_Checked(object sender, RoutedEventArgs e)
    {
      try
      {
        var checkBox = e.OriginalSource as CheckBox;
        // The view model is taken from the checkbox's own row, not from the grid's selected row,
        // so the click lands on the row that was clicked.
        var propertyViewModel = checkBox?.DataContext as PropertyViewModel;

        if (propertyViewModel != null && checkBox != null)
        {
          propertyViewModel.IsSelected = (bool)checkBox.IsChecked;
        }
      }
      catch (Exception ex)
      {
        // Errors are logged against the current context rather than escaping the WPF event
        // handler.
        ex.Log(CurrentStorable);
      }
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
      DataGridProperties.IsEnabled = !readOnly;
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
      // Reads the bound rows in grid order, which is fixed when AugmentForm binds them. Rows
      // ticked later keep their original position in the output.
      List<Property> properties = DataGridProperties.Items.Cast<PropertyViewModel>().ToList<PropertyViewModel>().Where(pvm => pvm.IsSelected).Select(pvm => pvm.Property).ToList();
      return _storable.Marshaller.ToString(properties);
    }

    public void AugmentForm(Context storable)
    {
      _storable = storable;
      ControlTranslator controlTranslator = ControlTranslator.Instance(DataCollection.CurrentInstance);
      controlTranslator.TranslateLabel(LabelProperties, _storable.Marshaller.Label);
      LabelProperties.ToolTip = controlTranslator.TranslateCode(_storable.Marshaller.ToolTip);

      // A value of -1 in either field turns the filter off. Example: owner 3 and property -1 lists
      // every property, while owner 3 and property 5 lists only properties matching both.
      Int32 ownerTypeValue = (_storable.Marshaller as MultiPropertyHashcodePropertyAttribute).OwnerTypeValue;
      Int32 propertyTypeValue = (_storable.Marshaller as MultiPropertyHashcodePropertyAttribute).PropertyTypeValue;

      // This empty list is replaced in both branches below.
      List<Property> properties = new List<Property>();

      if (ownerTypeValue != -1 && propertyTypeValue != -1)
      {
        properties = DataCollection.CurrentInstance.Properties.Where(t => t.OwnerType.NumericValue == ownerTypeValue && t.PropertyType.NumericValue == propertyTypeValue).ToList();
      }
      else
      {
        properties = DataCollection.CurrentInstance.Properties.ToList();
      }

      List<PropertyViewModel> propertyViewModels = new List<PropertyViewModel>();

      foreach (Property property in properties)
      {
        PropertyViewModel pvm = new PropertyViewModel();
        pvm.Property = property;
        propertyViewModels.Add(pvm);
      }

      if (_storable.Parameter.Value != null)
      {
        List<Property> loadedProperties = (List<Property>)_storable.Marshaller.FromString(_storable.Parameter.Value);

        // Matching by Hashcode rather than by reference lets decoded Property objects tick the
        // DataCollection rows. Stored properties with no matching candidate get no row, so the
        // next Save drops them.
        propertyViewModels.Where(pvm => loadedProperties.FirstOrDefault(lp => lp.Hashcode == pvm.Property.Hashcode) != null)
          .ToList().ForEach(pvm => pvm.IsSelected = true);

      }

      // Example: rows C (ticked), A, B (ticked) become B, C, A, with ticked rows first and each
      // group sorted by name.
      propertyViewModels = propertyViewModels.OrderByDescending(pvm => pvm.IsSelected).ThenBy(pvm => pvm.Property.Name).ToList();

      // Binding a new list replaces whatever rows an earlier call bound.
      DataGridProperties.ItemsSource = propertyViewModels;
    }

    #endregion
  }
}
