/*
 * Builds a fixed-width form for a TransportPackageTemplate from generic elements instead of
 * hand-written markup. The constructor lays out nine fields in one user control, sizes the window
 * and loads a blank template. Save and Validate pass the work to the base class, and Save then
 * stores the template and adds it to the collection.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Handler.Generic;
using IxriNo.Visuals.Handler.Generic.Elements;
using IxriNo.Visuals.Models;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Handler
{
    public class TransportPackageTemplateHandler : GenericHandler<TransportPackageTemplate>
    {
        #region Initializations

        public TransportPackageTemplateHandler(DataCollection dataCollection) : base(dataCollection)
        {
            var transportMeansList = new List<IStorableHandlerUserControl<TransportPackageTemplate>>();
            var transportMeansFormTop = new GenericUserControl<TransportPackageTemplate>();
            var elements = new List<IGenericUserControlElement>();
            // Elements appear in the order they are added; BindingPath names the template property
            // and LabelText is a translation key.
            elements.Add(new StringGenericUserControlElement() { BindingPath = "Name", LabelText="FormName"});
            elements.Add(new TextBoxGenericUserControlElement() { BindingPath = "Info", LabelText="FormInfo"});
            elements.Add(new DecimalGenericUserControlElement() { BindingPath = "Length", LabelText="FormDimensionLength"});
            elements.Add(new DecimalGenericUserControlElement() { BindingPath = "Width", LabelText="FormDimensionWidth"});
            elements.Add(new DecimalGenericUserControlElement() { BindingPath = "Height", LabelText="FormDimensionHeight"});
            elements.Add(new DecimalGenericUserControlElement() { BindingPath = "DeadWeight", LabelText="FormDeadWeight"});
            elements.Add(new DecimalGenericUserControlElement() { BindingPath = "Weight", LabelText="FormWeight"});
            elements.Add(new DecimalGenericUserControlElement() { BindingPath = "MaxWeight", LabelText="FormMaxWeight"});
            elements.Add(new DecimalGenericUserControlElement() { BindingPath = "MaxVolume", LabelText="FormMaxVolume"});
            transportMeansFormTop.BuildUI(elements);
            transportMeansList.Add(transportMeansFormTop);

            // The height fits the content, while the width stays fixed at 400 and cannot be
            // resized.
            this.SizeToContent = SizeToContent.Height;
            this.Width = 400;
            this.ResizeMode = ResizeMode.NoResize;

            BuildUI(transportMeansList);
            this.Title = _dataCollection.Configuration.TranslationCollection.GetTranslation("TransportPackageHandler");
            // Always starts from a new, loaded template, so this handler only creates templates.
            this.AugmentForm(new TransportPackageTemplate() { IsLoaded = true });
        }
        #endregion Initializations

        #region Methods
        /// <summary>
        /// Saves the transport package template.
        /// </summary>
        /// <returns>True if the transport package template is saved successfully</returns>
        public override bool Save()
        {
            var saved = SaveGeneric();
            if (saved)
            {
                // After a successful generic save, the template is flagged as changed, passed to
                // StoringProcessor and then added to the collection through AddUnique.
                CurrentStorable.HasChanged = true;
                StoringProcessor.HandleStorable(CurrentStorable);
                _dataCollection.TransportPackageTemplates.AddUnique(CurrentStorable);
            }

            return saved;
        }

        public override bool Validate()
        {
            // Only the generic element checks apply; there is no template-specific validation.
            return ValidateGeneric();
        }
        #endregion Methods

    }
}
