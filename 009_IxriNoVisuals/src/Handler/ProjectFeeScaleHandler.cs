/*
 * Opens a window for editing a ProjectFeeScale on top of the generic handler base, built from
 * three field descriptions. The fields are a required name, a percent value and an article summary
 * limited to stockless articles. The constructor turns these into one GenericUserControl and hands
 * it to the base BuildUI. It then fixes the width, sets a translated title and loads a new, empty
 * ProjectFeeScale into the form. Save runs the generic validation, and only then the generic save.
 * When the save succeeds, the object is marked changed, passed to StoringProcessor and added to
 * the data collection's fee scales.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Handler.Generic;
using IxriNo.Visuals.Handler.Generic.Elements;
using IxriNo.Visuals.Models;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Brushes = System.Windows.Media.Brushes;
using Button = System.Windows.Controls.Button;
using Cursors = System.Windows.Input.Cursors;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using Label = System.Windows.Controls.Label;
using MessageBox = System.Windows.MessageBox;
using OpenFileDialog = Microsoft.Win32.OpenFileDialog;
using Orientation = System.Windows.Controls.Orientation;
using TextBox = System.Windows.Controls.TextBox;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Delegate project fee scale with GenericHandler Control
    /// </summary>
    public class ProjectFeeScaleHandler : GenericHandler<ProjectFeeScale>
    {
        public ProjectFeeScaleHandler(DataCollection dataCollection) : base(dataCollection)
        {
            // Holds the user controls that the base BuildUI lays out; this window supplies only
            // one.
            var handlerUserControlRefernceList = new List<IStorableHandlerUserControl<ProjectFeeScale>>();

            var generalUserControl = new GenericUserControl<ProjectFeeScale>();

            var genericElements = new List<IGenericUserControlElement>();

            // Each element names a ProjectFeeScale property in BindingPath and a label key in
            // LabelText; only Name is marked IsRequired.
            genericElements.Add(new StringGenericUserControlElement()
            {
                BindingPath = "Name",
                LabelText = "FormName",
                IsRequired = true
            });

            genericElements.Add(new DecimalGenericUserControlElement()
            {
                BindingPath = "Value",
                LabelText = "FormPercentValue"
            });

            // Only Stockless appears in PossibleArticleTypes, so the summary offers no other
            // article type.
            genericElements.Add(new ArticleSummaryGenericUserControlElement()
            {
                BindingPath = "Summary",
                LabelText = "FormArticle",
                Owner = this,
                PossibleArticleTypes = new List<ArticleType>
                {
                    ArticleType.Stockless
                }
            });

            // The element list is turned into controls here, before the control is passed on to
            // the window's own BuildUI.
            generalUserControl.BuildUI(genericElements);


            handlerUserControlRefernceList.Add(generalUserControl);

            // The height follows the content while the width is fixed at 400 and resizing is
            // turned off, so the form keeps one size.
            SizeToContent = System.Windows.SizeToContent.Height;

            Width = 400;
            ResizeMode = ResizeMode.NoResize;

            BuildUI(handlerUserControlRefernceList);
            Title = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProjectFeeScaleHandler");

            // Starts the form from a blank fee scale marked as loaded, so a new entry is created
            // unless AugmentForm is called again with another object.
            AugmentForm(new ProjectFeeScale() { IsLoaded = true});
        }

        public override bool Save()
        {
            // Stays false when validation fails, so SaveGeneric and the storing steps are skipped.
            bool Worked = false;

            if (Validate())
            {

                Worked = SaveGeneric();
                if (Worked)
                {
                    // These steps run only after SaveGeneric succeeds, so a failed save neither
                    // stores the object nor adds it to ProjectFeeScales.
                    CurrentStorable.HasChanged = true;
                    StoringProcessor.HandleStorable(CurrentStorable);
                    _dataCollection.ProjectFeeScales.AddUnique(CurrentStorable);
                }
            }

            return Worked;
        }
        /// <summary>
        /// Adds no rules of its own, so validation is whatever the generic elements check, such as
        /// the required name.
        /// </summary>
        public override bool Validate()
        {
            return ValidateGeneric();
        }


    }
}
