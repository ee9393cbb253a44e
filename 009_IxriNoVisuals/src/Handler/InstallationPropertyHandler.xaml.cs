/*
 * Shows a fixed-width dialog for editing one InstallationProperty, using the generic handler
 * machinery. A single string element bound to Name is placed in a generic user control, which is
 * passed to BuildUI. The title is then translated and the form is filled with a new object. Save
 * chains the generic save to storing the object and adding it to the data collection. Validation
 * is left to the generic check.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Controller;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler.Generic;
using IxriNo.Visuals.Handler.Generic.Elements;
using IxriNo.Visuals.Resources;


namespace IxriNo.Visuals.Handler
{
    public class InstallationPropertyHandler : GenericHandler<InstallationProperty>
    {
        public InstallationPropertyHandler(DataCollection dataCollection)
            : base(dataCollection)
        {
            // Collects the user controls that BuildUI lays out; only one control is added here.
            var wh = new List<Models.IStorableHandlerUserControl<InstallationProperty>>();
            var genericUserControlMain = new GenericUserControl<InstallationProperty>();
            var gucMain1Elements = new List<Handler.Generic.IGenericUserControlElement>();
            gucMain1Elements.Add(new Handler.Generic.Elements.StringGenericUserControlElement { BindingPath = $"Name", LabelText = "FormName" });
            genericUserControlMain.BuildUI(gucMain1Elements);
            wh.Add(genericUserControlMain);

            // The height follows the content, while the width stays fixed at 400 and cannot be
            // resized.
            this.SizeToContent = SizeToContent.Height;
            Width = 400;
            ResizeMode = ResizeMode.NoResize;

            BuildUI(wh);
            this.Title = _dataCollection.Configuration.TranslationCollection.GetTranslation("InstallationPropertyHandler");
            // The form starts on a new InstallationProperty with IsLoaded set, rather than on an
            // existing one.
            AugmentForm(new InstallationProperty { IsLoaded = true });
        }

        /// <summary>
        /// Adds a new object
        /// </summary>
        public override bool Save()
        {
            var saved = SaveGeneric();
            // The object is flagged, handed to StoringProcessor and added through AddUnique only
            // after the generic save succeeds; otherwise false is returned and nothing is added.
            if (saved)
            {
                CurrentStorable.HasChanged = true;
                StoringProcessor.HandleStorable(CurrentStorable);
                _dataCollection.InstallationProperties.AddUnique(CurrentStorable);
            }

            return saved;
        }

        /// <summary>
        /// Validates all controls
        /// </summary>
        public override bool Validate()
        {
            return ValidateGeneric();
        }

    }
}
