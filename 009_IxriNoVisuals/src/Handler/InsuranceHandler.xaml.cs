/*
 * Builds an insurance editor dialog from the generic handler by listing bindable form elements: a
 * required name, a decimal premium shown as a percent value, and an article summary limited to
 * stockless articles. The form starts on a new, empty Insurance marked as loaded. Save validates
 * first, then applies the generic save, flags the record as changed, passes it to the storing
 * processor and adds it to the in-memory insurance list.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Handler.Generic;
using IxriNo.Visuals.Handler.Generic.Elements;
using IxriNo.Visuals.Models;
using System.Collections.Generic;
using System.Windows;

namespace IxriNo.Visuals.Handler
{
    public class InsuranceHandler : GenericHandler<Insurance>
    {
        public InsuranceHandler(DataCollection dataCollection)
            : base(dataCollection)
        {
            var interfaces = new List<IStorableHandlerUserControl<Insurance>>();

            var genericUsercontrol = new GenericUserControl<Insurance>();

            var userControlElements = new List<IGenericUserControlElement>();

            userControlElements.Add(new StringGenericUserControlElement() { BindingPath = "Name", LabelText = "FormName", IsRequired = true });

            userControlElements.Add(new DecimalGenericUserControlElement() { BindingPath = "InsurancePremium", LabelText = "FormPercentValue" });

            // Owner is set to this handler, and only Stockless articles can be chosen for the
            // summary.
            userControlElements.Add(new ArticleSummaryGenericUserControlElement() { BindingPath = "ArticleSummary", LabelText = "FormArticle", Owner = this, PossibleArticleTypes = new List<ArticleType>() { ArticleType.Stockless } });

            genericUsercontrol.BuildUI(userControlElements);

            interfaces.Add(genericUsercontrol);

            // Height follows the content while width is fixed at 400 and resizing is disabled.
            SizeToContent = SizeToContent.Height;

            Width = 400;

            ResizeMode = ResizeMode.NoResize;

            BuildUI(interfaces);

            Title = _dataCollection.Configuration.TranslationCollection.GetTranslation("Insurance");

            // The new Insurance is flagged as loaded before the form is bound to it.
            AugmentForm(new Insurance() { IsLoaded = true });
        }

        public override bool Save()
        {
            var returnValue = false;

            if (Validate())
            {
                returnValue = SaveGeneric();

                if (returnValue)
                {
                    // Marked as changed before HandleStorable so the storing step sees it as
                    // modified; neither step runs when validation or SaveGeneric fails.
                    CurrentStorable.HasChanged = true;
                    StoringProcessor.HandleStorable(CurrentStorable);

                    // AddUnique keeps the in-memory list free of a second entry when an existing
                    // insurance is saved again.
                    _dataCollection.Insurances.AddUnique(CurrentStorable);
                }
            }

            return returnValue;
        }

        public override bool Validate()
        {
            return ValidateGeneric();
        }
    }
}
