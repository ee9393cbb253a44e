/*
 * Edits the usage data of an ArticleInstance: build date, last DGUV3 date, mileage, next checkup
 * text and date, and a schematic image. Initialize stores the owner window and DataCollection,
 * translates the labels, sets up the image control and applies restriction checks. AugmentForm
 * fills the controls from an article, and Save copies them back, including the image list changes.
 * A key handler warns on unparsable mileage input.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaktionslogik für ArticleHandlerMileageUserControl.xaml
    /// </summary>
    public partial class ArticleHandlerMileageUserControl : UserControl
    {
        /// <summary>
        /// Parent window for the validation popup and the image control.
        /// </summary>
        private Window _owner;
        private DataCollection _dataCollection;
        /// <summary>
        /// Stored on Initialize; no member of this class reads it.
        /// </summary>
        private ArticleType _type;
        private bool _isInitialized = false;

        public ArticleHandlerMileageUserControl()
        {
            InitializeComponent();
        }

        public void Initialize(Window owner, DataCollection dataCollection, ArticleType type, bool isEnabled = true)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            _type = type;
            Translate(dataCollection);

            ImageUserControlSchematicImg.Initialize(owner, _dataCollection, OwnerType.ArticleInstance);
            // Set after the image control's own Initialize call, so the selection is limited to
            // .jpg and .jpeg files.
            ImageUserControlSchematicImg.AllowedFileExtensions = new System.Collections.Generic.List<string> { ".jpg", ".jpeg" };

            _isInitialized = true;
            // Called after setup; EnableReadOnlyForm calls it again.
            EnableRestrictionChecks();
        }

        private void EnableRestrictionChecks()
        {
            // Each label and its input share a restriction key, so a rule applies to the caption
            // and the field together.
            RestrictionController.EnableRestrictionChecks(ConstructionLabel, OwnerType.ArticleInstance, nameof(StringsUsedInCode.Built));
            RestrictionController.EnableRestrictionChecks(ConstructionDatePicker, OwnerType.ArticleInstance, nameof(StringsUsedInCode.Built));

            RestrictionController.EnableRestrictionChecks(LabelLastDGUV3Date, OwnerType.ArticleInstance, nameof(StringsUsedInCode.LastDGUV3Date));
            RestrictionController.EnableRestrictionChecks(DatePickerLastDGUV3Date, OwnerType.ArticleInstance, nameof(StringsUsedInCode.LastDGUV3Date));

            RestrictionController.EnableRestrictionChecks(MileageLabel, OwnerType.ArticleInstance, nameof(StringsUsedInCode.Mileage));
            RestrictionController.EnableRestrictionChecks(MileageTextBox, OwnerType.ArticleInstance, nameof(StringsUsedInCode.Mileage));
            RestrictionController.EnableRestrictionChecks(UnitMileageLabel, OwnerType.ArticleInstance, nameof(StringsUsedInCode.Mileage));

            RestrictionController.EnableRestrictionChecks(NextCheckupDateLabel, OwnerType.ArticleInstance, nameof(StringsUsedInCode.NextCheckupDate));
            RestrictionController.EnableRestrictionChecks(NextCheckupDateDatePicker, OwnerType.ArticleInstance, nameof(StringsUsedInCode.NextCheckupDate));

            RestrictionController.EnableRestrictionChecks(NextCheckupLabel, OwnerType.ArticleInstance, nameof(StringsUsedInCode.NextCheckup));
            RestrictionController.EnableRestrictionChecks(NextCheckupTextBox, OwnerType.ArticleInstance, nameof(StringsUsedInCode.NextCheckup));

            RestrictionController.EnableRestrictionChecks(LabelSchematicImage, OwnerType.ArticleInstance, nameof(StringsUsedInCode.SchematicImage));
            RestrictionController.EnableRestrictionChecks(ImageUserControlSchematicImg, OwnerType.ArticleInstance, nameof(StringsUsedInCode.SchematicImage));
        }

        private void Translate(DataCollection dataCollection)
        {
            ControlTranslator controlTranslator = ControlTranslator.Instance(dataCollection);
            controlTranslator.TranslateLabel(ConstructionLabel, nameof(StringsUsedInCode.FormBuilt));
            controlTranslator.TranslateLabel(MileageLabel, nameof(StringsUsedInCode.FormMileage));
            controlTranslator.TranslateLabel(NextCheckupDateLabel, nameof(StringsUsedInCode.FormNextCheckupDate));
            controlTranslator.TranslateLabel(NextCheckupLabel, nameof(StringsUsedInCode.FormNextCheckup));
            controlTranslator.TranslateLabel(UnitMileageLabel, nameof(StringsUsedInCode.MileageHours));
            controlTranslator.TranslateLabel(LabelLastDGUV3Date, nameof(StringsUsedInCode.FormLastDGUV3Date));
            controlTranslator.TranslateLabel(LabelSchematicImage, nameof(StringsUsedInCode.FormSchematicImage));
        }

        /// <summary>
        /// Parses the whole text after every key release with the current culture; an empty box
        /// also fails, so clearing the field shows the popup. The text itself is never changed
        /// here.
        /// </summary>
        private void ValidateTextBoxFloat_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                float value = 0f;

                if (!float.TryParse(((TextBox)sender).Text, out value))
                {
                    PopupControls.ShowValidationErrorPopup(_owner, _dataCollection,
                          _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidValue"));
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        public bool IsReadOnly { get; private set; }

        public void EnableReadOnlyForm(bool isReadOnly)
        {
            IsReadOnly = isReadOnly;

            // Date pickers have no read-only mode, so they are disabled instead; the text boxes
            // stay enabled but read-only.
            ConstructionDatePicker.IsEnabled = !isReadOnly;
            MileageTextBox.IsReadOnly = isReadOnly;
            NextCheckupDateDatePicker.IsEnabled = !isReadOnly;
            NextCheckupTextBox.IsReadOnly = isReadOnly;
            DatePickerLastDGUV3Date.IsEnabled = !isReadOnly;

            // Re-applies restrictions after the read-only flags, so they are the last settings
            // made to these controls.
            EnableRestrictionChecks();
        }

        public void AugmentForm(ArticleInstance article)
        {
            ConstructionDatePicker.SelectedDate = article.Built;
            // N2 uses group separators and two decimals in the current culture, so 1234.5 shows as
            // 1,234.50 under en-US. The float check and the decimal parse in Save both accept that
            // form.
            MileageTextBox.Text = article.Mileage.ToString("N2");
            NextCheckupDateDatePicker.SelectedDate = article.NextCheckupDate;
            NextCheckupTextBox.Text = article.NextCheckup;
            DatePickerLastDGUV3Date.SelectedDate = article.LastDGUV3Date;
            // When the article has no schematic image, the control keeps its earlier selection.
            if (article.SchematicImage != null)
            {
                ImageUserControlSchematicImg.SelectedImage = article.SchematicImage;
            }
        }

        /// <summary>
        /// Always returns true; the mileage is checked only by the key handler and when parsed in
        /// Save.
        /// </summary>
        public new bool IsValid()
        {
            return true;
        }

        public void Save(ArticleInstance article)
        {
            decimal mileage = 0;

            article.NextCheckup = NextCheckupTextBox.Text;
            article.NextCheckupDate = NextCheckupDateDatePicker.SelectedDate;
            article.LastDGUV3Date = DatePickerLastDGUV3Date.SelectedDate;
            article.Built = ConstructionDatePicker.SelectedDate;

            if (ImageUserControlSchematicImg.SelectedImage != null)
            {
                // A new selection is added to the article's image list and becomes its schematic
                // image; reselecting the same image changes nothing.
                if (ImageUserControlSchematicImg.SelectedImage != article.SchematicImage)
                {
                    article.Images.Add(ImageUserControlSchematicImg.SelectedImage);
                    article.SchematicImage = ImageUserControlSchematicImg.SelectedImage;
                }
            }
            else
            {
                // Clearing the selection only unsets the schematic reference; the image stays in
                // Images unless the control reports it as RemovedImage.
                article.SchematicImage = null;
            }

            if (ImageUserControlSchematicImg.RemovedImage != null)
            {
                // The removed image moves to RemovedImages. RemovedImage is then reset so that a
                // second Save does not record it again.
                article.Images.Remove(ImageUserControlSchematicImg.RemovedImage);
                article.RemovedImages.Add(ImageUserControlSchematicImg.RemovedImage);
                ImageUserControlSchematicImg.RemovedImage = null;
            }

            // Unparsable mileage text leaves the article's previous mileage unchanged.
            if (decimal.TryParse(MileageTextBox.Text, out mileage))
            {
                article.Mileage = mileage;
            }
        }
    }
}
