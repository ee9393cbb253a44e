/*
 * Builds a fixed-width form for a Utilization record on top of the generic handler. The form is
 * one generic user control with four required fields bound to Name, Start, End and ColorCode. It
 * is filled with a new Utilization marked IsLoaded. Save writes the form back through SaveGeneric,
 * flags the record as changed, passes it to StoringProcessor and adds it to the data collection's
 * Utilizations.
 */
using System.Collections.Generic;
using System.Windows;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Handler.Generic;
using IxriNo.Visuals.Handler.Generic.Elements;
using IxriNo.Visuals.Models;

namespace IxriNo.Visuals.Handler
{
    public class UtilizationHandler : IxriNo.Visuals.Handler.Generic.GenericHandler<Utilization>
    {
        public UtilizationHandler(DataCollection dataCollection) : base(dataCollection)
        {
            var genericUserControlList = new List<IStorableHandlerUserControl<Utilization>>();

            var genericUserControl = new GenericUserControl<Utilization>();
            // All four elements are required, 350 wide and left-aligned, which leaves a margin
            // inside the 400-wide window.
            var listOfElements = new List<IxriNo.Visuals.Handler.Generic.IGenericUserControlElement>();
            {
                listOfElements.Add(new StringGenericUserControlElement
                {
                    BindingPath = "Name",
                    LabelText = "FormName",
                    IsRequired = true,
                    Width = 350,
                    HorizontalAlignment = HorizontalAlignment.Left
                });

                listOfElements.Add(new DatePickerGenericUserControlElement
                {
                    BindingPath = "Start",
                    LabelText = "FormStart",
                    IsRequired = true,
                    Width = 350,
                    HorizontalAlignment = HorizontalAlignment.Left
                });

                listOfElements.Add(new DatePickerGenericUserControlElement
                {
                    BindingPath = "End",
                    LabelText = "FormEnd",
                    IsRequired = true,
                    Width = 350,
                    HorizontalAlignment = HorizontalAlignment.Left
                });

                listOfElements.Add(new ColorPickerGenericUserControlElement
                {
                    BindingPath = "ColorCode",
                    LabelText = "FormColor",
                    IsRequired = true,
                    Width = 350,
                    HorizontalAlignment = HorizontalAlignment.Left
                });
            }
            genericUserControl.BuildUI(listOfElements);
            genericUserControlList.Add(genericUserControl);
            // The height follows the content, while the width is fixed and resizing is turned off.
            this.SizeToContent = SizeToContent.Height;
            this.Width = 400;
            this.ResizeMode = ResizeMode.NoResize;
            // The window is built from the single control before any record is bound to it.
            BuildUI(genericUserControlList);
            this.Title = _dataCollection.Configuration.TranslationCollection.GetTranslation("Utilization");
            // IsLoaded is set on the new record before it is handed to the form.
            AugmentForm(new Utilization { IsLoaded = true});
        }

        public override bool Save()
        {
            var saved = false;

            if (Validate())
            {
                // Runs only when the generic validation passes; the record is flagged, stored and
                // added to Utilizations only if the generic save also succeeds.
                saved = SaveGeneric();
                if (saved)
                {
                    CurrentStorable.HasChanged = true;
                    StoringProcessor.HandleStorable(CurrentStorable);
                    // The record is added to the collection only after it has gone through
                    // StoringProcessor.
                    _dataCollection.Utilizations.AddUnique(CurrentStorable);
                }
            }

            return saved;
        }

        public override bool Validate()
        {
            // Relies entirely on the generic validation; no rule specific to Utilization is added.
            return ValidateGeneric();
        }
    }
}
