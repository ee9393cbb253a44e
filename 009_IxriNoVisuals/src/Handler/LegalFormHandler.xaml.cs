/*
 * Dialog for a LegalForm that is built on GenericHandler with a single required name field. The
 * constructor builds that field's control, fixes the window size, hands the control to BuildUI,
 * sets the translated title and binds a new LegalForm through AugmentForm. Save stores the form
 * only when validation passes. It then adds the form to the data collection and refreshes the grid
 * of the "Ressources" tab.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Handler.Generic;
using IxriNo.Visuals.Handler.Generic.Elements;
using IxriNo.Visuals.Models;
using System.Collections.Generic;
using System.Windows;

namespace IxriNo.Visuals.Handler
{
    public class LegalFormHandler : GenericHandler<LegalForm>
    {
        public LegalFormHandler(DataCollection dataCollection) : base(dataCollection)
        {
            List<IStorableHandlerUserControl<LegalForm>> additionalUserControls
                = new List<IStorableHandlerUserControl<LegalForm>>();

            GenericUserControl<LegalForm> basicInformationControl = new GenericUserControl<LegalForm>();
            List<IGenericUserControlElement> basicInformationElements = new List<IGenericUserControlElement>
            {
                new StringGenericUserControlElement
                {
                    // Binds the field to the form's Name property. IsRequired makes the name a
                    // mandatory field.
                    BindingPath = "Name",
                    LabelText = "FormName",
                    IsRequired = true
                }
            };

            basicInformationControl.BuildUI(basicInformationElements);
            additionalUserControls.Add(basicInformationControl);

            // The height follows the content and the width stays fixed at 400, with resizing
            // turned off.
            SizeToContent = SizeToContent.Height;
            Width = 400;
            ResizeMode = ResizeMode.NoResize;
            BuildUI(additionalUserControls);

            this.Title = _dataCollection.Configuration.TranslationCollection.GetTranslation("LegalForm");
            // Passes a new LegalForm with IsLoaded set, so the dialog starts from a fresh object.
            AugmentForm(new LegalForm() { IsLoaded = true });
        }

        public override bool Save()
        {
            bool saved = false;

            if (Validate())
            {
                // If SaveGeneric returns false, nothing is stored, nothing is added and the tab is
                // not refreshed.
                saved = SaveGeneric();

                if (saved)
                {
                    // The form is marked as changed before it is handed to the storing processor.
                    CurrentStorable.HasChanged = true;
                    StoringProcessor.HandleStorable(CurrentStorable);
                    _dataCollection.LegalForms.AddUnique(CurrentStorable);
                    // Refreshes the tab's grid so the stored legal form shows there.
                    Di.Get<ITabManager>().RefreshDataGrid("Ressources");
                }
            }

            return saved;
        }

        public override bool Validate()
        {
            return ValidateGeneric();
        }
    }
}
