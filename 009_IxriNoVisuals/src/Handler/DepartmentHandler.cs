/*
 * A Department editor built on GenericHandler. The constructor builds one generic user control
 * holding a single required Name text field, fixes the width at 400 while the height follows the
 * content, and loads a new Department into the form. Save runs Validate and then the generic save.
 * Only when that succeeds does it mark the department changed, pass it to StoringProcessor and add
 * it uniquely to the data collection's departments.
 */
using System.Collections.Generic;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Handler.Generic;
using IxriNo.Visuals.Handler.Generic.Elements;
using IxriNo.Visuals.Models;
using System.Windows;


namespace IxriNo.Visuals.Handler
{
public class DepartmentHandler : GenericHandler<Department>
{
    #region Constructors
    public DepartmentHandler(DataCollection dataCollection)
        : base(dataCollection)
    {
        List<IStorableHandlerUserControl<Department>> storableHandlerUserControls = new List<IStorableHandlerUserControl<Department>>();

        GenericUserControl<Department> nameStorable = new GenericUserControl<Department>();
        List<IGenericUserControlElement> nameElements = new List<IGenericUserControlElement>();

        nameElements.Add(new StringGenericUserControlElement()
        {
            BindingPath = "Name",
            LabelText = "FormName",
            IsRequired = true

        });
        nameStorable.BuildUI(nameElements);
        storableHandlerUserControls.Add(nameStorable);
        this.SizeToContent = SizeToContent.Height;
        this.Width = 400;
        this.ResizeMode = ResizeMode.NoResize;

        BuildUI(storableHandlerUserControls);

        Title = _dataCollection.Configuration.TranslationCollection.GetTranslation("Department");

        // The new department is flagged as loaded before it is shown in the form.
        AugmentForm(new Department() { IsLoaded = true});

    }
    #endregion

    #region Interface Implementation
    public override bool Save()
    {
        bool saved = false;
        if (Validate())
        {
            saved = SaveGeneric();
            if (saved)
            {
                // These steps run only after SaveGeneric succeeds, so a failed generic save stores
                // nothing and adds nothing to the list.
                CurrentStorable.HasChanged = true;
                StoringProcessor.HandleStorable(CurrentStorable);
                _dataCollection.Departments.AddUnique(CurrentStorable);
            }
        }
        return saved;
    }
    public override bool Validate()
    {
        bool isValid = true;
        // Validation relies entirely on the generic element checks, such as the required Name.
        isValid = ValidateGeneric();


        return isValid;
    }

    #endregion

    #region Private Methods
    #endregion

}
}
