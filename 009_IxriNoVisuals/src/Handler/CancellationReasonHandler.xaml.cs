/*
 * Edits a CancellationReason in a fixed-width dialog with a required name and a flag that decides
 * whether a competitor may be chosen for that reason. The constructor builds the form and loads it
 * with a fresh reason object, so each use creates a new entry. Save validates the form, copies it
 * into the storable, hands it to StoringProcessor and adds it to the shared CancellationReasons
 * list.
 */
using System.Collections.Generic;
using System.Windows;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler.Generic;
using IxriNo.Visuals.Handler.Generic.Elements;
using IxriNo.Visuals.Models;

namespace IxriNo.Visuals.Handler
{
    public class CancellationReasonHandler : 
        GenericHandler<CancellationReason>
    {
        public CancellationReasonHandler(DataCollection dataCollection) : base(dataCollection)
        {
            var cancellationReasonHandlerUserControls = new List<IStorableHandlerUserControl<CancellationReason>>();

            var generalUtilitieUserControl = new GenericUserControl<CancellationReason>();
			var generalUtilitieElements = new List<IGenericUserControlElement>
			{
                new StringGenericUserControlElement {BindingPath = "Name" , LabelText = "FormName", IsRequired = true, LabelWidth = 150},
                new BoolGenericUserControlElement { BindingPath = "CompetitorChoosable", LabelText = "FormCompetitorChoosable", LabelWidth = 150}
            };

            generalUtilitieUserControl.BuildUI(generalUtilitieElements);

			cancellationReasonHandlerUserControls.Add(generalUtilitieUserControl);

			SizeToContent = SizeToContent.Height;
			Width = 400;
			ResizeMode = ResizeMode.NoResize;

            BuildUI(cancellationReasonHandlerUserControls);

            Title = _dataCollection.Configuration.TranslationCollection.GetTranslation("CancellationReason");

            AugmentForm(new CancellationReason { IsLoaded = true });
        }

        public override bool Save()
        {
            var save = false;

            if(Validate())
            {
                save = SaveGeneric();
                if (save)
                {
                    CurrentStorable.HasChanged = true;
                    StoringProcessor.HandleStorable(CurrentStorable);

                    // Keeps the shared list current; CancellationDetailsHandler uses this list as
                    // its reason combo source, so the new reason can be picked there straight
                    // away.
                    _dataCollection.CancellationReasons.AddUnique(CurrentStorable);
                }

			}
			return save;
        }

        public override bool Validate()
        {
            return ValidateGeneric();
        }
    }
}
