/*
 * Defines the edit window for a turnover group: a generic form with one required name field, a
 * fixed width of 400 and a height that follows the content. The window opens on a new, empty
 * group. Save validates and saves the form, then marks the group changed, hands it to
 * StoringProcessor and adds it to the data collection's turnover groups.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Handler.Generic;
using IxriNo.Visuals.Handler.Generic.Elements;
using IxriNo.Visuals.Models;
using System.Collections.Generic;
using System.Windows.Controls;

namespace IxriNo.Visuals.Handler {
    public class TurnoverGroupHandler : GenericHandler<TurnoverGroup> {

        public TurnoverGroupHandler(DataCollection dataCollection) : base(dataCollection) {
            // Data
            var handlerItems = new List<IStorableHandlerUserControl<TurnoverGroup>>();

            var turnoverGroupUserControl = new GenericUserControl<TurnoverGroup>();
            var elements = new List<IGenericUserControlElement>();

            elements.Add(new StringGenericUserControlElement() {
                BindingPath = "Name", LabelText = "FormName",
                IsRequired = true, Width = 350, HorizontalAlignment = System.Windows.HorizontalAlignment.Left
            });

            turnoverGroupUserControl.BuildUI(elements);

            handlerItems.Add(turnoverGroupUserControl);

            // The height adapts to the single field, while the width stays fixed because resizing
            // is turned off.
            SizeToContent = System.Windows.SizeToContent.Height;
            Width = 400;
            ResizeMode = System.Windows.ResizeMode.NoResize;

            BuildUI(handlerItems);
            Title = _dataCollection.Configuration.TranslationCollection.GetTranslation("TurnoverGroup");

            // The form starts on a fresh group with IsLoaded set to true.
            AugmentForm(new TurnoverGroup() { IsLoaded = true});
        }

        public void AugmentGrid(TurnoverGroup turnoverGroup) {
        }

        public override bool Save() {
            bool saved = false;
            if (Validate()) {
                saved = SaveGeneric();
                // This branch runs only after SaveGeneric succeeds, so a group that fails
                // validation or the generic save is neither stored nor added.
                if (saved) {

                    CurrentStorable.HasChanged = true;

                    StoringProcessor.HandleStorable(CurrentStorable);

                    _dataCollection.TurnoverGroups.AddUnique(CurrentStorable);
                }
            }
            return saved;
        }

        public override bool Validate() {
            return ValidateGeneric();
        }
    }
}
