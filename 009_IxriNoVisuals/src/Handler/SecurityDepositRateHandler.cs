/*
 * Builds the edit window for a security deposit rate, with a required Name text field and a
 * decimal Value field drawn by a generic user control, at a fixed width of 400, a height sized to
 * content and no resizing. The window opens on a new, unstored rate. AugmentForm locks the Value
 * field once a rate has been stored. Save validates, writes through the generic save, then passes
 * the rate to the storing processor and adds it to the collection.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Handler.Generic;
using IxriNo.Visuals.Handler.Generic.Elements;
using IxriNo.Visuals.Models;
using System.Collections.Generic;
using System.Windows;

namespace IxriNo.Visuals.Handler;

public class SecurityDepositRateHandler : GenericHandler<SecurityDepositRate>
{
    /// <summary>
    /// Kept as a field so AugmentForm can disable the Value input after the UI has been built.
    /// </summary>
    DecimalGenericUserControlElement valueElement;

    public SecurityDepositRateHandler(DataCollection dataCollection) : base(dataCollection)
    {
        var controlList = new List<IStorableHandlerUserControl<SecurityDepositRate>>();
        var genericUC = new GenericUserControl<SecurityDepositRate>();

        var genericElementList = new List<IGenericUserControlElement>() {
            new StringGenericUserControlElement(){BindingPath=nameof(SecurityDepositRate.Name), LabelText="FormName", IsRequired=true},
            (valueElement=new DecimalGenericUserControlElement(){BindingPath=nameof(SecurityDepositRate.Value), LabelText="FormPercentValue" }),
        };

        genericUC.BuildUI(genericElementList);

        controlList.Add(genericUC);

        SizeToContent = SizeToContent.Height;
        Width = 400;
        ResizeMode = ResizeMode.NoResize;

        BuildUI(controlList);

        this.Title = _dataCollection.Configuration.TranslationCollection.GetTranslation(nameof(SecurityDepositRateHandler));

        // The form starts on a fresh rate flagged IsLoaded; since it is not yet stored, the Value
        // field stays editable.
        AugmentForm(new SecurityDepositRate() { IsLoaded = true });
    }


    public override void AugmentForm(SecurityDepositRate storable)
    {
        base.AugmentForm(storable);
        // For a stored rate only the Value input is locked, while Name stays editable.
        if (storable.IsStored)
        {
            valueElement.IsEnabled = false;
        }
    }

    public override bool Save()
    {
        var result = false;
        // If validation fails, nothing is written and false is returned.
        if (Validate())
        {

            result = SaveGeneric();

            if (result)
            {
                // Flagged as changed before it goes to the storing processor, then registered in
                // the collection through AddUnique.
                CurrentStorable.HasChanged = true;
                DataWarehouse.Controller.StoringProcessor.HandleStorable(CurrentStorable);
                _dataCollection.SecurityDepositRates.AddUnique(CurrentStorable);
            }
        }
        return result;
    }

    public override bool Validate()
    {
        return ValidateGeneric();
    }
}
