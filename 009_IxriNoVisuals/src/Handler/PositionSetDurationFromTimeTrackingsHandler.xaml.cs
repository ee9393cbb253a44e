/*
 * Shows a fixed-size dialog for entering one duration for a new Position, with a headline showing
 * the caller's text and a decimal field bound to ChargedAmount. After a successful save, the new
 * Position is flagged as changed, passed to StoringProcessor.HandleStorable and added to the
 * shared Positions collection.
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
    public class PositionSetDurationFromTimeTrackingsHandler : GenericHandler<Position>
    {
        public PositionSetDurationFromTimeTrackingsHandler(DataCollection dataCollection, string info) : base(dataCollection)
        {
            List<IStorableHandlerUserControl<Position>> userControls = new List<IStorableHandlerUserControl<Position>>();
            GenericUserControl<Position> generic = new GenericUserControl<Position>();

            List<IGenericUserControlElement> elements = new List<IGenericUserControlElement>();
            // The headline shows the caller-supplied info text as given, without translation.
            elements.Add(new HeadlineGenericUserControlElement { LabelText = info });
            // The value labelled as a duration is bound to ChargedAmount, so that is the property
            // the entry is written to.
            elements.Add(new DecimalGenericUserControlElement
            {
                BindingPath = nameof(Position.ChargedAmount),
                LabelText = _dataCollection.GetTranslation("FormDuration"),
                LabelWidth = 120,
            });

            generic.BuildUI(elements);
            userControls.Add(generic);

            // The apply button is collapsed. The height follows the content, while the width stays
            // fixed at 400 and resizing is disabled.
            ButtonApply.Visibility = Visibility.Collapsed;
            SizeToContent = SizeToContent.Height;
            Width = 400;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ResizeMode = ResizeMode.NoResize;
            
            BuildUI(userControls);
            Title = _dataCollection.Configuration.TranslationCollection.GetTranslation("PositionHandler");

            // The form is bound to a new Position created here and marked IsLoaded, so saving
            // creates a position rather than editing one already in the collection.
            AugmentForm(new Position() { IsLoaded = true, });
        }

        public override bool Save()
        {
            bool successful = SaveGeneric();
            if (successful)
            {
                // These steps run only after SaveGeneric succeeds. A failed save leaves the
                // collection untouched and returns false.
                this.CurrentStorable.HasChanged = true;

                StoringProcessor.HandleStorable(CurrentStorable);

                _dataCollection.Positions.AddUnique(CurrentStorable);
            }

            return successful;
        }

        public override bool Validate()
        {
            return ValidateGeneric();
        }
    }
}
