/*
 * Edits the size and weight figures of an ArticleSummary, both for the article itself and for its
 * case, and shows net and gross totals when the article is a container. Initialize sets up decimal
 * validation, translated captions, unit labels and restriction checks. AugmentForm then copies a
 * summary into the text boxes and check boxes, keeps it in _currentSummary and switches the layout
 * through RefreshUIForContainer. While the user types, the text-change and key-up handlers
 * recompute the article and case volumes and the totals; _isInitialized keeps them idle while code
 * is filling the fields. Save writes the form back into a summary, zeroing the eight size and
 * weight fields when a container does not use its own dimensions, and recomputes the four totals
 * from the saved values.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaction logic for ArticleHandlerDimensionsUserControl.xaml
    /// </summary>
    public partial class ArticleHandlerDimensionsUserControl : UserControl, IComponentConnector
    {
        /// <summary>
        /// Parent window for the validation error popup in ValidateTextBoxDecimal_KeyUp; it stays
        /// null until Initialize runs.
        /// </summary>
        private Window _owner;
        /// <summary>
        /// Source of translations and unit settings; the key-up handler also uses it to look up the
        /// error message text.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Guard read by the volume handlers and the UseContainerDimensions handler: while it is
        /// false they do nothing. AugmentForm clears it while it fills the fields and sets it again
        /// afterwards.
        /// </summary>
        private bool _isInitialized;
        /// <summary>
        /// Set by AugmentForm from the summary's ArticleVariation and by RefreshUIForContainer.
        /// Save reads it to decide which check boxes to write and whether dimensions are kept.
        /// </summary>
        private bool _isContainer;
        /// <summary>
        /// Summary last passed to AugmentForm. CalculateTotalVolumeTotalWeight reads only this
        /// object, so the totals reflect the text boxes only after Save has written into this same
        /// instance.
        /// </summary>
        private ArticleSummary _currentSummary;

        /// <summary>
        /// ArticleHandlerDimensionsUserControl Controls
        /// </summary>
        public ArticleHandlerDimensionsUserControl()
        {
            // Runs while _isInitialized is still false, so any text-change callbacks raised as the
            // XAML sets initial values return without computing anything.
            InitializeComponent();
        }

        /// <summary>
        /// Initialize the ArticleHanlderDimensionsUserControl
        /// </summary>
        /// <param name="owner">Owner Window</param>
        public void Initialize(Window owner, DataCollection dataCollection, ArticleType type, bool isEnabled = true)
        {
            // Stored for the key-up validation popup; without these, that handler's popup call
            // throws and the exception is only logged.
            this._owner = owner;
            this._dataCollection = dataCollection;

            // Defaults the blueprint flag to checked. AugmentForm overwrites it only for
            // containers, so for other articles this value remains.
            this.CheckBoxIsBlueprintContainer.IsChecked = true;

            // Enables a validation on positiv float values
            ValidationController.EnableTextBoxValidationPositiveDecimalN5(this.CaseDepthTextBox);
            // Each of the eight editable measurement boxes gets the same positive decimal
            // validation. The two volume boxes are left out because their text is computed.
            ValidationController.EnableTextBoxValidationPositiveDecimalN5(this.CaseHeightTextBox);
            ValidationController.EnableTextBoxValidationPositiveDecimalN5(this.CaseLongitudeTextBox);
            ValidationController.EnableTextBoxValidationPositiveDecimalN5(this.HeightTextBox);
            ValidationController.EnableTextBoxValidationPositiveDecimalN5(this.DepthTextBox);
            ValidationController.EnableTextBoxValidationPositiveDecimalN5(this.LongitudeTextBox);
            ValidationController.EnableTextBoxValidationPositiveDecimalN5(this.WeightTextBox);
            ValidationController.EnableTextBoxValidationPositiveDecimalN5(this.CaseWeightTextBox);

            // Captions are translated before _isInitialized becomes true.
            this.Translate(dataCollection);

            this._isInitialized = true;

            // Runs last, after the controls are validated and translated, so the restriction rules
            // apply to the final state of each control.
            this.EnableRestrictionChecks();
        }

        /// <summary>
        /// Enables the restrictions checks.
        /// </summary>
        private void EnableRestrictionChecks()
        {
            // Each group registers a label, its input and its unit label under one ArticleSummary
            // property name; nameof keeps these strings in step with renamed properties. Note the
            // pairing used below: the Longitude boxes map to Width, the Depth boxes to Length and
            // the Attitude unit labels to Height.
            RestrictionController.EnableRestrictionChecks(this.LabelUseContainerDimensions, OwnerType.ArticleSummary, nameof(ArticleSummary.UseContainerDimensions));
            RestrictionController.EnableRestrictionChecks(this.CheckBoxUseContainerDimensions, OwnerType.ArticleSummary, nameof(ArticleSummary.UseContainerDimensions));
            RestrictionController.EnableRestrictionChecks(this.BorderIsNotVisible, OwnerType.ArticleSummary, nameof(ArticleSummary.UseContainerDimensions));
            RestrictionController.EnableRestrictionChecks(this.ImageInfoNoticeTotalValues, OwnerType.ArticleSummary, nameof(ArticleSummary.UseContainerDimensions));
            RestrictionController.EnableRestrictionChecks(this.LabelIgnoreDimensions, OwnerType.ArticleSummary, nameof(ArticleSummary.IgnoreDimensions));
            RestrictionController.EnableRestrictionChecks(this.CheckBoxIgnoreDimensions, OwnerType.ArticleSummary, nameof(ArticleSummary.IgnoreDimensions));
            RestrictionController.EnableRestrictionChecks(this.LabelIgnoreWeights, OwnerType.ArticleSummary, nameof(ArticleSummary.IgnoreWeights));
            RestrictionController.EnableRestrictionChecks(this.CheckBoxIgnoreWeights, OwnerType.ArticleSummary, nameof(ArticleSummary.IgnoreWeights));

            // The case fields follow the same triple pattern, keyed on the Case-prefixed
            // properties.
            RestrictionController.EnableRestrictionChecks(this.CaseHeightLabel, OwnerType.ArticleSummary, nameof(ArticleSummary.CaseHeight));
            RestrictionController.EnableRestrictionChecks(this.CaseHeightTextBox, OwnerType.ArticleSummary, nameof(ArticleSummary.CaseHeight));
            RestrictionController.EnableRestrictionChecks(this.CaseUnitAttitudeLabel, OwnerType.ArticleSummary, nameof(ArticleSummary.CaseHeight));

            RestrictionController.EnableRestrictionChecks(this.CaseLengthLabel, OwnerType.ArticleSummary, nameof(ArticleSummary.CaseLength));
            RestrictionController.EnableRestrictionChecks(this.CaseDepthTextBox, OwnerType.ArticleSummary, nameof(ArticleSummary.CaseLength));
            RestrictionController.EnableRestrictionChecks(this.CaseUnitDepthLabel, OwnerType.ArticleSummary, nameof(ArticleSummary.CaseLength));

            RestrictionController.EnableRestrictionChecks(this.CaseWidthLabel, OwnerType.ArticleSummary, nameof(ArticleSummary.CaseWidth));
            RestrictionController.EnableRestrictionChecks(this.CaseLongitudeTextBox, OwnerType.ArticleSummary, nameof(ArticleSummary.CaseWidth));
            RestrictionController.EnableRestrictionChecks(this.CaseUnitLongitudeLabel, OwnerType.ArticleSummary, nameof(ArticleSummary.CaseWidth));

            RestrictionController.EnableRestrictionChecks(this.CaseVolumeLabel, OwnerType.ArticleSummary, nameof(ArticleSummary.CaseVolume));
            RestrictionController.EnableRestrictionChecks(this.CaseVolumeTextBox, OwnerType.ArticleSummary, nameof(ArticleSummary.CaseVolume));
            RestrictionController.EnableRestrictionChecks(this.CaseUnitVolumeLabel, OwnerType.ArticleSummary, nameof(ArticleSummary.CaseVolume));

            RestrictionController.EnableRestrictionChecks(this.CaseWeightLabel, OwnerType.ArticleSummary, nameof(ArticleSummary.CaseWeight));
            RestrictionController.EnableRestrictionChecks(this.CaseWeightTextBox, OwnerType.ArticleSummary, nameof(ArticleSummary.CaseWeight));
            RestrictionController.EnableRestrictionChecks(this.CaseUnitWeightLabel, OwnerType.ArticleSummary, nameof(ArticleSummary.CaseWeight));

            // The article-level triples use the same text box naming as the case ones, so
            // DepthTextBox feeds Length and LongitudeTextBox feeds Width.
            RestrictionController.EnableRestrictionChecks(this.LabelHeight, OwnerType.ArticleSummary, nameof(ArticleSummary.Height));
            RestrictionController.EnableRestrictionChecks(this.HeightTextBox, OwnerType.ArticleSummary, nameof(ArticleSummary.Height));
            RestrictionController.EnableRestrictionChecks(this.UnitAttitudeLabel, OwnerType.ArticleSummary, nameof(ArticleSummary.Height));

            RestrictionController.EnableRestrictionChecks(this.LabelLength, OwnerType.ArticleSummary, nameof(ArticleSummary.Length));
            RestrictionController.EnableRestrictionChecks(this.DepthTextBox, OwnerType.ArticleSummary, nameof(ArticleSummary.Length));
            RestrictionController.EnableRestrictionChecks(this.UnitDepthLabel, OwnerType.ArticleSummary, nameof(ArticleSummary.Length));

            RestrictionController.EnableRestrictionChecks(this.LabelWidth, OwnerType.ArticleSummary, nameof(ArticleSummary.Width));
            RestrictionController.EnableRestrictionChecks(this.LongitudeTextBox, OwnerType.ArticleSummary, nameof(ArticleSummary.Width));
            RestrictionController.EnableRestrictionChecks(this.UnitLongitudeLabel, OwnerType.ArticleSummary, nameof(ArticleSummary.Width));

            RestrictionController.EnableRestrictionChecks(this.VolumeLabel, OwnerType.ArticleSummary, nameof(ArticleSummary.Volume));
            RestrictionController.EnableRestrictionChecks(this.VolumeTextBox, OwnerType.ArticleSummary, nameof(ArticleSummary.Volume));
            RestrictionController.EnableRestrictionChecks(this.UnitVolumeLabel, OwnerType.ArticleSummary, nameof(ArticleSummary.Volume));

            RestrictionController.EnableRestrictionChecks(this.WeightLabel, OwnerType.ArticleSummary, nameof(ArticleSummary.Weight));
            RestrictionController.EnableRestrictionChecks(this.WeightTextBox, OwnerType.ArticleSummary, nameof(ArticleSummary.Weight));
            RestrictionController.EnableRestrictionChecks(this.UnitWeightLabel, OwnerType.ArticleSummary, nameof(ArticleSummary.Weight));

            // Mass general tabs for general restriction visibility
            RestrictionController.EnableRestrictionChecks(this.TabItemGeneralDimensionsArticle, OwnerType.ArticleSummary, new System.Collections.Generic.List<string> { nameof(ArticleSummary.Height), nameof(ArticleSummary.Length), nameof(ArticleSummary.Width), nameof(ArticleSummary.Volume), nameof(ArticleSummary.Weight) });
            // Tab items are registered against a list of property names rather than a single one,
            // so a tab is checked against every field it contains.
            RestrictionController.EnableRestrictionChecks(this.TabItemGeneralDimensionsCase, OwnerType.ArticleSummary, new System.Collections.Generic.List<string> { nameof(ArticleSummary.CaseHeight), nameof(ArticleSummary.CaseLength), nameof(ArticleSummary.CaseWidth), nameof(ArticleSummary.CaseVolume), nameof(ArticleSummary.CaseWeight) });
            RestrictionController.EnableRestrictionChecks(this.TabItemGeneralDimensionsArticle, OwnerType.ArticleSummary, new System.Collections.Generic.List<string> { nameof(ArticleSummary.Height), nameof(ArticleSummary.Length), nameof(ArticleSummary.Width), nameof(ArticleSummary.Volume), nameof(ArticleSummary.Weight), nameof(ArticleSummary.CaseHeight), nameof(ArticleSummary.CaseLength), nameof(ArticleSummary.CaseWidth), nameof(ArticleSummary.CaseVolume), nameof(ArticleSummary.CaseWeight) });
            // The totals grid uses the literal "TotalValue" instead of a nameof expression, so no
            // ArticleSummary property backs this key.
            RestrictionController.EnableRestrictionChecks(this.TotalValueGrid, OwnerType.ArticleSummary, "TotalValue");
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is read-only.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is read-only; otherwise, <c>false</c>.
        /// </value>
        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Handles the readonly in the form.
        /// </summary>
        /// <param name="isReadOnly">if set to <c>true</c> [is read only].</param>
        public void EnableReadOnlyForm(bool isReadOnly)
        {
            // The public flag is set before the text boxes, so callers reading IsReadOnly see the
            // new state even while the controls are being updated.
            this.IsReadOnly = isReadOnly;

            // The volume boxes are included alongside the editable ones; the total boxes are not
            // touched here.
            this.CaseDepthTextBox.IsReadOnly = isReadOnly;
            this.CaseHeightTextBox.IsReadOnly = isReadOnly;
            this.CaseLongitudeTextBox.IsReadOnly = isReadOnly;
            this.CaseWeightTextBox.IsReadOnly = isReadOnly;
            this.CaseVolumeTextBox.IsReadOnly = isReadOnly;

            this.VolumeTextBox.IsReadOnly = isReadOnly;
            this.WeightTextBox.IsReadOnly = isReadOnly;
            this.HeightTextBox.IsReadOnly = isReadOnly;
            this.LongitudeTextBox.IsReadOnly = isReadOnly;
            this.DepthTextBox.IsReadOnly = isReadOnly;

            // Enables the restrictions again.
            this.EnableRestrictionChecks();
        }

        /// <summary>
        /// Translates all titels in the user control
        /// </summary>
        /// <param name="dataCollection"></param>
        private void Translate(DataCollection dataCollection)
        {
            // One translator, obtained for the given data collection, serves every caption below.
            var translator = ControlTranslator.Instance(dataCollection);

            translator.TranslateLabel(this.LabelUseContainerDimensions, "FormUseContainerDimensions");
            translator.TranslateLabel(this.LabelIgnoreDimensions, "FormIgnoreDimensions");
            // Tool tips for the check boxes are assigned as translated strings directly, not
            // through TranslateLabel.
            this.CheckBoxIgnoreDimensions.ToolTip = translator.TranslateCode("ToolTipIgnoreDimensions");
            translator.TranslateLabel(this.LabelIgnoreWeights, "FormIgnoreWeights");
            this.CheckBoxIgnoreWeights.ToolTip = translator.TranslateCode("ToolTipIgnoreWeights");

            translator.TranslateTabItem(this.TabItemGeneralDimensionsArticle, "TabItemArticleDimensions");

            translator.TranslateLabel(this.LabelHeight, "FormDimensionHeight");
            translator.TranslateLabel(this.LabelLength, "FormDimensionLength");
            translator.TranslateLabel(this.WeightLabel, "FormWeight");
            translator.TranslateLabel(this.LabelWidth, "FormDimensionWidth");
            translator.TranslateLabel(this.VolumeLabel, "FormVolume");

            translator.TranslateTabItem(this.TabItemGeneralDimensionsCase, "TabItemCaseDimensions");

            // The case labels reuse the same translation codes as the article labels, so both tabs
            // show identical captions.
            translator.TranslateLabel(this.CaseHeightLabel, "FormDimensionHeight");
            translator.TranslateLabel(this.CaseLengthLabel, "FormDimensionLength");
            translator.TranslateLabel(this.CaseWeightLabel, "FormWeight");
            translator.TranslateLabel(this.CaseWidthLabel, "FormDimensionWidth");
            translator.TranslateLabel(this.CaseVolumeLabel, "FormVolume");

            this.ImageInfoNoticeTotalValues.ToolTip = translator.TranslateCode("ToolTipInfoNoticeTotalValues");
            translator.TranslateLabel(this.TotalNetWeightLabel, "FormTotalNetWeight");
            translator.TranslateLabel(this.TotalNetVolumeLabel, "FormTotalNetVolume");
            translator.TranslateLabel(this.TotalGrossWeightLabel, "FormTotalGrossWeight");
            translator.TranslateLabel(this.TotalGrossVolumeLabel, "FormTotalGrossVolume");

            // This overload takes both a Form code and a ToolTip code for the same label.
            translator.TranslateLabel(this.LabelIsBlueprintContainer, "FormIsBlueprintContainer", "ToolTipIsBlueprintContainer");

            translator.TranslateLabel(this.LabelMaxAmountContainerChildren, "FormMaxAmountContainerChildren", "ToolTipMaxAmountContainerChildren");
            translator.TranslateToolTip(this.NumericMaxAmountContainerChildren, "ToolTipMaxAmountContainerChildren");

            // Unit captions come from DefaultUnitFormat in the settings, not from translations.
            // All three length fields show LengthUnit, volumes show CubicUnit and weights show
            // WeightUnit.
            this.UnitDepthLabel.Content = dataCollection.IxriNoSettings.DefaultUnitFormat.LengthUnit;
            this.UnitAttitudeLabel.Content = dataCollection.IxriNoSettings.DefaultUnitFormat.LengthUnit;
            this.UnitLongitudeLabel.Content = dataCollection.IxriNoSettings.DefaultUnitFormat.LengthUnit;
            this.UnitVolumeLabel.Content = dataCollection.IxriNoSettings.DefaultUnitFormat.CubicUnit;
            this.UnitWeightLabel.Content = dataCollection.IxriNoSettings.DefaultUnitFormat.WeightUnit;

            this.CaseUnitDepthLabel.Content = dataCollection.IxriNoSettings.DefaultUnitFormat.LengthUnit;
            this.CaseUnitAttitudeLabel.Content = dataCollection.IxriNoSettings.DefaultUnitFormat.LengthUnit;
            this.CaseUnitLongitudeLabel.Content = dataCollection.IxriNoSettings.DefaultUnitFormat.LengthUnit;
            this.CaseUnitVolumeLabel.Content = dataCollection.IxriNoSettings.DefaultUnitFormat.CubicUnit;
            this.CaseUnitWeightLabel.Content = dataCollection.IxriNoSettings.DefaultUnitFormat.WeightUnit;

            // The four total fields use the same weight and cubic units as the measurement fields.
            this.TotalNetUnitWeightLabel.Content = dataCollection.IxriNoSettings.DefaultUnitFormat.WeightUnit;
            this.TotalNetUnitVolumeLabel.Content = dataCollection.IxriNoSettings.DefaultUnitFormat.CubicUnit;
            this.TotalGrossUnitWeightLabel.Content = dataCollection.IxriNoSettings.DefaultUnitFormat.WeightUnit;
            this.TotalGrossUnitVolumeLabel.Content = dataCollection.IxriNoSettings.DefaultUnitFormat.CubicUnit;
        }

        /// <summary>
        /// Gets tetxbox changed event for the volume calculation
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBoxConcerningVolume_ChangedText(object sender, RoutedEventArgs e)
        {
            // Skips the work while AugmentForm or construction is filling the boxes, so the volume
            // is not computed from a half-filled set of dimensions.
            if (this._isInitialized)
            {
                try
                {
                    decimal height = decimal.Zero;
                    decimal longitude = decimal.Zero;
                    decimal depth = decimal.Zero;

                    // A failed parse leaves the out value at zero, so an empty or unreadable box
                    // counts as 0. Parsing uses the current culture with thousands separators
                    // allowed, so text produced by N5 such as "1,234.50000" (en-US) reads back as
                    // 1234.5.
                    decimal.TryParse(this.HeightTextBox.Text, out height);
                    decimal.TryParse(this.LongitudeTextBox.Text, out longitude);
                    decimal.TryParse(this.DepthTextBox.Text, out depth);

                    // The computed volume replaces whatever the volume box held, including a value
                    // loaded from the summary, and is shown with five decimals.
                    this.VolumeTextBox.Text = UnitFormat.CalculateVolume(height, longitude, depth).ToString("N5");
                    this.CalculateTotalVolumeTotalWeight();
                }
                catch (Exception ex)
                {
                    // On any failure the volume box shows zero with five decimals and the
                    // exception is logged; the totals are then not refreshed.
                    this.VolumeTextBox.Text = 0.ToString("N5");
                    ex.Log();
                }
            }
        }

        /// <summary>
        /// Gets tetxbox changed event for the volume Case calculation
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBoxConcerningVolumeCase_ChangedText(object sender, RoutedEventArgs e)
        {
            // Same flow as the article handler, but reads the three case boxes and writes
            // CaseVolumeTextBox.
            if (this._isInitialized)
            {
                try
                {
                    decimal height = decimal.Zero;
                    decimal longitude = decimal.Zero;
                    decimal depth = decimal.Zero;

                    decimal.TryParse(this.CaseHeightTextBox.Text, out height);
                    decimal.TryParse(this.CaseLongitudeTextBox.Text, out longitude);
                    decimal.TryParse(this.CaseDepthTextBox.Text, out depth);

                    // Totals are refreshed after each case volume change as well, since both
                    // handlers call the same total calculation.
                    this.CaseVolumeTextBox.Text = UnitFormat.CalculateVolume(height, longitude, depth).ToString("N5");
                    this.CalculateTotalVolumeTotalWeight();
                }
                catch (Exception ex)
                {
                    this.CaseVolumeTextBox.Text = 0.ToString("N5");
                    ex.Log();
                }
            }
        }

        /// <summary>
        /// Validates the text boxes concerning on keyup event if the value is a decimal.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
        private void ValidateTextBoxDecimal_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                decimal value = decimal.Zero;
                // An empty box is accepted without a popup; only non-empty text that fails to
                // parse as a decimal shows the error. The cast assumes the event came from a
                // TextBox; any other sender throws and is logged below.
                if (!string.IsNullOrEmpty(((TextBox)sender).Text) && !decimal.TryParse(((TextBox)sender).Text, out value))
                {
                    // Uses _owner and _dataCollection from Initialize; before Initialize they are
                    // null and the resulting exception is only logged.
                    PopupControls.ShowValidationErrorPopup(this._owner, this._dataCollection, this._dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidValue"), false);
                }

                // Totals are recomputed after every key release, even after an invalid entry has
                // been reported.
                this.CalculateTotalVolumeTotalWeight();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Calculates the total volume total weight.
        /// </summary>
        public void CalculateTotalVolumeTotalWeight()
        {
            // Does nothing until AugmentForm has supplied a summary.
            if (this._currentSummary != null)
            {
                decimal totalNetWeight = decimal.Zero;
                decimal totalNetVolume = decimal.Zero;
                decimal totalGrossWeight = decimal.Zero;
                decimal totalGrossVolume = decimal.Zero;

                // The controller fills the four totals through ref parameters starting from zero;
                // they are computed from the stored summary, not from the text boxes.
                ArticleSummaryController.CalculateTotalWeightsVolumes(this._currentSummary, ref totalNetWeight, ref totalNetVolume,
                    ref totalGrossWeight, ref totalGrossVolume);

                // All four totals are shown with five decimals, the same format Save later parses
                // back.
                this.TotalNetWeightTextBox.Text = totalNetWeight.ToString("N5");
                this.TotalNetVolumeTextBox.Text = totalNetVolume.ToString("N5");
                this.TotalGrossWeightTextBox.Text = totalGrossWeight.ToString("N5");
                this.TotalGrossVolumeTextBox.Text = totalGrossVolume.ToString("N5");
            }
        }

        /// <summary>
        /// Refreshes the user control ui based on article variation.
        /// </summary>
        /// <param name="isContainer">if set to <c>true</c> [is container].</param>
        public void RefreshUIForContainer(bool isContainer)
        {
            // Stored so Save and the UseContainerDimensions handler follow the same mode.
            this._isContainer = isContainer;

            // Switch between to hide the ignore checks
            this.IgnoreGrid.Visibility = !isContainer ? Visibility.Visible : Visibility.Collapsed;
            // The ignore grid and the container grid are never visible together.
            this.ContainerGrid.Visibility = isContainer ? Visibility.Visible : Visibility.Collapsed;
            // The condition reads as (not container) or (container and UseContainerDimensions
            // checked). For example, a container with the box unchecked hides the dimension tabs,
            // while any non-container always shows them. IsChecked.Value requires the check box to
            // hold a definite value.
            this.TabControlDimensions.Visibility = !isContainer || isContainer && this.CheckBoxUseContainerDimensions.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
            // The net and gross totals are shown only for containers.
            this.TotalValueGrid.Visibility = isContainer ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Augments the data of the ArticleSummary to the form
        /// </summary>
        /// <param name="summary">The summary.</param>
        public void AugmentForm(ArticleSummary summary)
        {
            // Cleared first, so the text assignments below do not trigger volume or total
            // recalculation on partly loaded values.
            this._isInitialized = false;
            this._currentSummary = summary;
            // Container mode is taken from the summary itself here, not from a caller-supplied
            // flag as in RefreshUIForContainer.
            this._isContainer = summary.ArticleVariation == ArticleVariation.Container;
            this.WeightTextBox.Text = summary.Weight.ToString("N5");
            this.HeightTextBox.Text = summary.Height.ToString("N5");
            // Width goes to LongitudeTextBox and Length goes to DepthTextBox, matching the
            // restriction mapping.
            this.LongitudeTextBox.Text = summary.Width.ToString("N5");
            this.DepthTextBox.Text = summary.Length.ToString("N5");
            this.VolumeTextBox.Text = summary.Volume.ToString("N5");

            this.CaseWeightTextBox.Text = summary.CaseWeight.ToString("N5");
            this.CaseHeightTextBox.Text = summary.CaseHeight.ToString("N5");
            this.CaseLongitudeTextBox.Text = summary.CaseWidth.ToString("N5");
            this.CaseDepthTextBox.Text = summary.CaseLength.ToString("N5");
            this.CaseVolumeTextBox.Text = summary.CaseVolume.ToString("N5");

            this.CheckBoxIgnoreDimensions.IsChecked = summary.IgnoreDimensions;
            this.CheckBoxIgnoreWeights.IsChecked = summary.IgnoreWeights;
            // Must be set before RefreshUIForContainer below, which reads this check box to decide
            // whether the dimension tabs are visible.
            this.CheckBoxUseContainerDimensions.IsChecked = summary.UseContainerDimensions;

            // Save the values that where set in the database for a later comparation to
            // increase speed.
            ValidationController.SetDefaultValueForTextBoxValidation(this.WeightTextBox, this.WeightTextBox.Text);
            ValidationController.SetDefaultValueForTextBoxValidation(this.HeightTextBox, this.HeightTextBox.Text);
            ValidationController.SetDefaultValueForTextBoxValidation(this.LongitudeTextBox, this.LongitudeTextBox.Text);
            ValidationController.SetDefaultValueForTextBoxValidation(this.DepthTextBox, this.DepthTextBox.Text);
            ValidationController.SetDefaultValueForTextBoxValidation(this.VolumeTextBox, this.VolumeTextBox.Text);

            ValidationController.SetDefaultValueForTextBoxValidation(this.CaseWeightTextBox, this.CaseWeightTextBox.Text);
            ValidationController.SetDefaultValueForTextBoxValidation(this.CaseHeightTextBox, this.CaseHeightTextBox.Text);
            ValidationController.SetDefaultValueForTextBoxValidation(this.CaseLongitudeTextBox, this.CaseLongitudeTextBox.Text);
            ValidationController.SetDefaultValueForTextBoxValidation(this.CaseDepthTextBox, this.CaseDepthTextBox.Text);
            ValidationController.SetDefaultValueForTextBoxValidation(this.CaseVolumeTextBox, this.CaseVolumeTextBox.Text);

            // Blueprint and child limit are loaded only for containers; for other articles the
            // controls keep their previous values.
            if (this._isContainer)
            {
                this.CheckBoxIsBlueprintContainer.IsChecked = summary.IsBlueprintContainer;
                this.NumericMaxAmountContainerChildren.Value = summary.MaxAmountContainerChildren;
            }

            // Refreshed before the flag is restored, so the UseContainerDimensions handler stays
            // idle during this call.
            this.RefreshUIForContainer(this._isContainer);

            this._isInitialized = true;

            // The handlers are called directly with null arguments, which is possible because they
            // never read sender or e. This recomputes both volumes from the loaded dimensions and
            // refreshes the totals.
            this.TextBoxConcerningVolume_ChangedText(null, null);
            this.TextBoxConcerningVolumeCase_ChangedText(null, null);
        }

        /// <summary>
        /// Determines whether this instance is valid.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance is valid; otherwise, <c>false</c>.
        /// </returns>
        public bool IsValid()
        {
            return true;
        }

        /// <summary>
        /// Saves this the information of this User control to the article summary
        /// </summary>
        /// <param name="summary">The summary.</param>
        public void Save(ArticleSummary summary)
        {
            // Shared out target for every TryParse below; each branch either stores the parsed
            // value or zero.
            decimal value = decimal.Zero;

            // Non-containers write only the ignore flags, and containers write only the container
            // settings, so the other group on the summary is left as it was.
            if (!this._isContainer)
            {
                summary.IgnoreDimensions = this.CheckBoxIgnoreDimensions.IsChecked.Value;
                summary.IgnoreWeights = this.CheckBoxIgnoreWeights.IsChecked.Value;
            }
            else
            {
                summary.UseContainerDimensions = this.CheckBoxUseContainerDimensions.IsChecked.Value;
                summary.IsBlueprintContainer = this.CheckBoxIsBlueprintContainer.IsChecked.Value;
                summary.MaxAmountContainerChildren = this.NumericMaxAmountContainerChildren.Value;
            }

            // Reads UseContainerDimensions after it was just written for containers, so this line
            // must stay below that assignment. For a non-container it is always true.
            bool isValid = !this._isContainer || this._isContainer && summary.UseContainerDimensions;

            // When the flag is false, or the box does not parse, the field becomes zero. For
            // example, a container with UseContainerDimensions unchecked and HeightTextBox showing
            // "12.00000" saves Height as 0.
            if (isValid && decimal.TryParse(this.HeightTextBox.Text, out value))
            {
                summary.Height = value;
            }
            else
            {
                summary.Height = decimal.Zero;
            }

            if (isValid && decimal.TryParse(this.LongitudeTextBox.Text, out value))
            {
                summary.Width = value;
            }
            else
            {
                summary.Width = decimal.Zero;
            }

            if (isValid && decimal.TryParse(this.DepthTextBox.Text, out value))
            {
                summary.Length = value;
            }
            else
            {
                summary.Length = decimal.Zero;
            }

            if (isValid && decimal.TryParse(this.WeightTextBox.Text, out value))
            {
                summary.Weight = value;
            }
            else
            {
                summary.Weight = decimal.Zero;
            }

            // The case fields follow the same rule, so a container without its own dimensions also
            // loses its case sizes and weight.
            if (isValid && decimal.TryParse(this.CaseHeightTextBox.Text, out value))
            {
                summary.CaseHeight = value;
            }
            else
            {
                summary.CaseHeight = decimal.Zero;
            }

            if (isValid && decimal.TryParse(this.CaseLongitudeTextBox.Text, out value))
            {
                summary.CaseWidth = value;
            }
            else
            {
                summary.CaseWidth = decimal.Zero;
            }

            if (isValid && decimal.TryParse(this.CaseDepthTextBox.Text, out value))
            {
                summary.CaseLength = value;
            }
            else
            {
                summary.CaseLength = decimal.Zero;
            }

            if (isValid && decimal.TryParse(this.CaseWeightTextBox.Text, out value))
            {
                summary.CaseWeight = value;
            }
            else
            {
                summary.CaseWeight = decimal.Zero;
            }

            // The totals are parsed without the isValid condition, so they are stored for every
            // article type.
            if (decimal.TryParse(this.TotalNetWeightTextBox.Text, out value))
            {
                summary.TotalNetWeight = value;
            }
            else
            {
                summary.TotalNetWeight = decimal.Zero;
            }

            if (decimal.TryParse(this.TotalNetVolumeTextBox.Text, out value))
            {
                summary.TotalNetVolume = value;
            }
            else
            {
                summary.TotalNetVolume = decimal.Zero;
            }

            if (decimal.TryParse(this.TotalGrossWeightTextBox.Text, out value))
            {
                summary.TotalGrossWeight = value;
            }
            else
            {
                summary.TotalGrossWeight = decimal.Zero;
            }

            if (decimal.TryParse(this.TotalGrossVolumeTextBox.Text, out value))
            {
                summary.TotalGrossVolume = value;
            }
            else
            {
                summary.TotalGrossVolume = decimal.Zero;
            }

            // The four totals are then recomputed by the controller from the summary as just
            // written, and these results replace the values parsed from the total boxes above.
            decimal totalNetWeight = decimal.Zero;
            decimal totalNetVolume = decimal.Zero;
            decimal totalGrossWeight = decimal.Zero;
            decimal totalGrossVolume = decimal.Zero;

            ArticleSummaryController.CalculateTotalWeightsVolumes(summary, ref totalNetWeight, ref totalNetVolume, ref totalGrossWeight,
                ref totalGrossVolume);
            summary.TotalNetWeight = totalNetWeight;
            summary.TotalGrossWeight = totalGrossWeight;
            summary.TotalNetVolume = totalNetVolume;
            summary.TotalGrossVolume = totalGrossVolume;
        }

        /// <summary>
        /// Handles the Checked event of the CheckBoxUseContainerDimensions control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void CheckBoxUseContainerDimensions_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Ignored while AugmentForm is loading, which calls RefreshUIForContainer itself
                // once the check box is set.
                if (this._isInitialized)
                {
                    // Uses the stored container mode, so the only effect is re-evaluating whether
                    // the dimension tabs are visible.
                    this.RefreshUIForContainer(this._isContainer);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Handles the CheckedChanged event of the CheckBoxIsBlueprintContainer control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void CheckBoxIsBlueprintContainer_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                // A null check state counts as unchecked, so the child limit is shown. Blueprint
                // containers hide it.
                if (this.CheckBoxIsBlueprintContainer.IsChecked.GetValueOrDefault())
                {
                    this.GridMaxAmountContainerChildren.Visibility = Visibility.Collapsed;
                }
                else
                {
                    this.GridMaxAmountContainerChildren.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
