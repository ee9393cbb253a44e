/*
 * Builds a fixed-size dialog for a cycle process with a required name and a type chosen from the
 * translated CycleProcessType values, then fills it from a fresh record marked as loaded. Saving
 * validates through the generic base and writes the form back. Only when something changed is the
 * record handed to the storing processor and added to the data collection.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Handler.Generic;
using IxriNo.Visuals.Handler.Generic.Elements;
using IxriNo.Visuals.Models;
using System.Collections.Generic;
using System.Windows;

namespace IxriNo.Visuals.Handler;

public class CycleProcessHandler : GenericHandler<CycleProcess>
{
  public CycleProcessHandler(DataCollection dataCollection) : base(dataCollection)
  {
    var storableHandlerUserControlList = new List<IStorableHandlerUserControl<CycleProcess>>();
    var genericUserControl = new GenericUserControl<CycleProcess>();
    var formElementList = new List<IGenericUserControlElement>()
    {
      new StringGenericUserControlElement() { BindingPath = nameof(CycleProcess.Name), LabelText = "FormName", IsRequired = true },
      new ComboBoxGenericUserControlElement() { BindingPath = nameof(CycleProcess.CycleProcessType), LabelText = "FormType", ItemsSource = DataWarehouse.Models.Enum.StaticTranslatableEnumCollection<DataWarehouse.Models.Enum.CycleProcessType>.GetObjects() }
    };

    // The elements are rendered into the control first; the window then builds its own layout from
    // the list of controls.
    genericUserControl.BuildUI(formElementList);
    storableHandlerUserControlList.Add(genericUserControl);
    SizeToContent = SizeToContent.Height;
    Width = 400;
    ResizeMode = ResizeMode.NoResize;
    BuildUI(storableHandlerUserControlList);

    Title = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessCycle");

    AugmentForm(new CycleProcess { IsLoaded = true });
  }

  public override bool Save()
  {
    var cycleProcessHasChanged = false;
    if (Validate())
    {
      cycleProcessHasChanged = SaveGeneric();

      // Nothing is stored when validation fails or SaveGeneric reports no change, so Save returns
      // false in both cases.
      if (cycleProcessHasChanged)
      {
        CurrentStorable.HasChanged = true;
        DataWarehouse.Controller.StoringProcessor.HandleStorable(CurrentStorable);
        _dataCollection.CycleProcesses.AddUnique(CurrentStorable);
      }
    }

    return cycleProcessHasChanged;
  }

  public override bool Validate()
  {
    return ValidateGeneric();
  }
}
