/*
 * Edits how an article summary is linked to a device check template: the chosen template, the
 * interval and offset in days, and whether a check is due before goods issue and after return.
 * Given an existing object, the form is filled from it and saving writes back into that same
 * object. Without one, saving creates a new object. Nothing is stored here; callers read
 * ArticleSummaryDeviceCheckTemplate once Saved is true. Closing reuses the same validate-and-copy
 * path and cancels the close when validation fails.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Resources;
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.Visuals.Controller;

namespace IxriNo.Visuals.Handler
{
    public partial class ArticleSummaryDeviceCheckTemplateHandler : IxrinoWindow
    {
        /// <summary>
        /// Null until Save when the window is opened without a template; otherwise it is the
        /// caller's object, changed only by a successful Save.
        /// </summary>
        public ArticleSummaryDeviceCheckTemplate ArticleSummaryDeviceCheckTemplate { get; private set; }

        DataCollection _dataCollection;

        /// <summary>
        /// Holds the chosen template apart from the edited object, so picking another template
        /// leaves that object untouched until Save.
        /// </summary>
        DeviceCheckTemplate _deviceCheckTemplate;

        /// <summary>
        /// True only after a successful save; closing then skips the save question.
        /// </summary>
        public bool Saved { get; private set; }

        public ArticleSummaryDeviceCheckTemplateHandler(DataCollection dataCollection)
        {
            InitializeComponent();

            Initialize(dataCollection);
        }

        public ArticleSummaryDeviceCheckTemplateHandler(DataCollection dataCollection, ArticleSummaryDeviceCheckTemplate template)
        {
            InitializeComponent();

            Initialize(dataCollection);

            // Filling the form also makes the passed template the object that Save writes into.
            AugmentForm(template);
        }

        private void Initialize(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
            Initialize();
        }

        protected override void TranslateControls()
        {
            ControlTranslator controlTranslator = ControlTranslator.Instance(_dataCollection);
            controlTranslator.TranslateWindow(this, "WindowArticleSummaryDeviceCheckTemplateHandlerTitle");

            controlTranslator.TranslateLabel(LabelDeviceCheckTemplate, "FormDeviceCheckTemplate");
            controlTranslator.TranslateToolTip(ButtonSelectDeviceCheckEntry, "ToolTipSelectDeviceCheckTemplate");

            controlTranslator.TranslateLabel(LabelInterval, "FormIntervalDays");
            controlTranslator.TranslateToolTip(ImageInfoInterval, "ToolTipDeviceCheckTemplateIntervalInfoNotice");

            controlTranslator.TranslateLabel(LabelIntervalOffset, "FormIntervalDaysOffset");
            controlTranslator.TranslateToolTip(ImageInfoIntervalOffset, "ToolTipDeviceCheckTemplateIntervalOffsetInfoNotice");

            controlTranslator.TranslateLabel(LabelDeviceCheckBeforeGoodsIssue, "FormDeviceCheckBeforeGoodsIssue");
            controlTranslator.TranslateLabel(LabelDeviceCheckAfterReturn, "FormDeviceCheckAfterReturn");

            controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
        }

        private void AugmentForm(ArticleSummaryDeviceCheckTemplate template)
        {
            ArticleSummaryDeviceCheckTemplate = template;

            // The name is shown in the text box, while the template itself is kept in
            // _deviceCheckTemplate for Save.
            AugmentDeviceCheckTemplate(template.DeviceCheckTemplate);
            NumericTextBoxInterval.Value = template.IntervalDays;
            NumericTextBoxIntervalOffset.Value = template.IntervalDaysOffset;
            CheckBoxDeviceCheckBeforeGoodsIssure.IsChecked = template.DeviceCheckBeforeGoodsIssue;
            CheckBoxDeviceCheckAfterReturn.IsChecked = template.DeviceCheckAfterReturn;
        }

        private void AugmentDeviceCheckTemplate(DeviceCheckTemplate deviceCheckTemplate)
        {
            _deviceCheckTemplate = deviceCheckTemplate;
            TextBoxDeviceChecktemplate.Text = deviceCheckTemplate.Name;
        }

        #region UI Events

        private void TextBoxDeviceChecktemplate_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                SelectDeviceCheckTemplate();
            }
            catch (Exception exc)
            {

                exc.Log();
            }
        }

        private void ButtonSelectDeviceCheckEntry_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SelectDeviceCheckTemplate();
            }
            catch (Exception exc)
            {

                exc.Log();
            }
        }

        /// <summary>
        /// Opens the chooser modally with this window as owner; the selection changes only when the
        /// chooser reports Saved, so closing it any other way keeps the earlier template.
        /// </summary>
        private void SelectDeviceCheckTemplate()
        {
            DeviceCheckTemplateChooseHandler deviceCheckTemplateChooseHandler = new DeviceCheckTemplateChooseHandler(_dataCollection, false);
            deviceCheckTemplateChooseHandler.Owner = this;
            deviceCheckTemplateChooseHandler.ShowDialog();

            if (deviceCheckTemplateChooseHandler.Saved)
            {
                AugmentDeviceCheckTemplate(deviceCheckTemplateChooseHandler.SelectedObject);
            }
        }

        /// <summary>
        /// The builder starts from the incoming message, and each failing check adds its translated
        /// text on its own line, so all problems appear together.
        /// </summary>
        private bool FormIsValid(ref string errorMessage)
        {
            bool isValid = true;

            StringBuilder errorMessageBuilder = new StringBuilder(errorMessage);

            // DeviceCheckTemplate
            if (_deviceCheckTemplate is null)
            {
                errorMessageBuilder.AppendLine(_dataCollection.GetTranslation("InvalidDeviceCheckTemplate"));
                isValid = false;
            }

            // IntervalDaysOffset
            if(NumericTextBoxInterval.Value > 0 && NumericTextBoxIntervalOffset.Value > NumericTextBoxInterval.Value)
            {
                errorMessageBuilder.AppendLine(_dataCollection.GetTranslation("InvalidIntervalDaysOffset"));
                isValid = false;
            }

            errorMessage = errorMessageBuilder.ToString();

            return isValid;
        }

        /// <summary>
        /// Shows the validation popup itself and returns false when the form is invalid, so callers
        /// only need the result.
        /// </summary>
        private bool Save()
        {
            bool success = false;

            string errorMessage = null;

            if (FormIsValid(ref errorMessage))
            {
                // When the window was opened without a template, the first valid save creates the
                // object that the caller later reads.
                if (ArticleSummaryDeviceCheckTemplate is null)
                {
                    ArticleSummaryDeviceCheckTemplate = new ArticleSummaryDeviceCheckTemplate();
                }

                ArticleSummaryDeviceCheckTemplate.DeviceCheckTemplate = _deviceCheckTemplate;
                ArticleSummaryDeviceCheckTemplate.IntervalDays = NumericTextBoxInterval.Value;
                ArticleSummaryDeviceCheckTemplate.IntervalDaysOffset = NumericTextBoxIntervalOffset.Value;
                ArticleSummaryDeviceCheckTemplate.DeviceCheckBeforeGoodsIssue = CheckBoxDeviceCheckBeforeGoodsIssure.IsChecked.Value;
                ArticleSummaryDeviceCheckTemplate.DeviceCheckAfterReturn = CheckBoxDeviceCheckAfterReturn.IsChecked.Value;

                success = true;

            }
            else
            {
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
            }

            return success;
        }

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    Saved = true;
                    Close();
                }
            }
            catch (Exception exc)
            {

                exc.Log();
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception exc)
            {

                exc.Log();
            }
        }

        /// <summary>
        /// Yes goes through Save, which reports errors itself; an invalid form or Cancel keeps the
        /// window open. The base handler is then called with the possibly cancelled event, but is
        /// skipped if anything above throws.
        /// </summary>
        protected override void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                {
                    MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"), MessageBoxResult.None);
                    if (result == MessageBoxResult.Yes)
                    {
                        if (Save())
                        {
                            Saved = true;
                        }
                        else
                        {
                            e.Cancel = true;
                        }
                    }
                    else if (result == MessageBoxResult.Cancel)
                    {
                        e.Cancel = true;
                    }
                }

                base.Window_Closing(sender, e);
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        #endregion
    }
}
