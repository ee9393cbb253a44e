/*
 * Edits the time-request e-mail settings: an enable switch, an SMTP choice, two landing-page URLs
 * and title/content pairs for request, confirmation and cancellation mails. Initialize stores the
 * owner and data collection and translates the labels; it must run before Validate, which reads
 * its error text from that stored collection. AugmentForm copies a Settings object into the
 * controls, Validate checks them, and Save writes them back into a Settings object.
 */
using IxriNo.DataWarehouse;
using IxriNo.Visuals.Controller;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Storable = IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for TimeRequestsSettingsUserControl.xaml
    /// </summary>
    public partial class TimeRequestsSettingsUserControl : UserControl
    {
        #region Properties
        Window _owner;
        /// <summary>
        /// Source for control translations and for Validate's error text; null until Initialize has
        /// run.
        /// </summary>
        DataCollection _dataCollection;
        #endregion

        #region Handlers
        private void HandleCommandBindings()
        {
        }
        #endregion
        public TimeRequestsSettingsUserControl()
        {
            InitializeComponent();
        }

        #region Interface
        /// <summary>
        /// The fields are set before TranslateControls runs, because translation needs the stored
        /// data collection.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            this.HandleCommandBindings();
            this.TranslateControls();
        }
        /// <summary>
        /// Looks up each label, headline and tooltip text by key through a translator built from
        /// the stored data collection, so Initialize must have set that collection first.
        /// </summary>
        private void TranslateControls()
        {
            var translator = ControlTranslator.Instance(_dataCollection);
            translator.TranslateTextBlock(TextBlockHeadlineCrewBooking, "HeadlineCrewBooking");
            translator.TranslateLabel(LabelTimeRequestEnable, "FormEnableEmailRequests");
            ImageInfoNoticeCrewBooking.ToolTip = translator.TranslateCode("ToolTipCrewBooking");
            translator.TranslateLabel(LabelSmtp, "FormSmtp");
            translator.TranslateLabel(LabelConfimrationUrl, "FormLandingpageConfirmation");
            translator.TranslateLabel(LabelCancellationUrl, "FormLandingpageCancellation");

            translator.TranslateTextBlock(TextBlockHeadlineRequestContent, "HeadlineMailContent");
            ImageInfoNoticeRequestContent.ToolTip = translator.TranslateCode("ToolTipMailContent");
            translator.TranslateLabel(LabelTimeRequestRequestTitle, "FormTimeRequestRequestTitle");
            translator.TranslateLabel(LabelTimeRequestRequestContent, "FormTimeRequestRequestContent");
            translator.TranslateLabel(LabelTimeRequestConfirmationTitle, "FormTimeRequestConfirmationTitle");
            translator.TranslateLabel(LabelTimeRequestConfirmationContent, "FormTimeRequestConfirmationContent");
            translator.TranslateLabel(LabelTimeRequestCancellationTitle, "FormTimeRequestCancellationTitle");
            translator.TranslateLabel(LabelTimeRequestCancellationContent, "FormTimeRequestCancellationContent");

        }

        /// <summary>
        /// Setzt alle Werte für die Eingabeelemente.
        /// </summary>
        /// <param name="settings">Gibt an, wessen Eigenschaften angezeigt werden sollen.</param>
        public void AugmentForm(Storable.Settings settings)
        {
            CheckBoxTimeRequestEnable.IsChecked = settings.EnableTimeRequests;
            // The SMTP list comes from DataCollection.CurrentInstance, not from the collection
            // passed to Initialize, and is sorted by name so the entries appear alphabetically.
            ComboBoxSmtp.SetItems(DataCollection.CurrentInstance.Smtps.OrderBy(s => s.Name).ToList(), true);
            // Selection uses the settings' TimeRequestSmtp object, while Save writes back only the
            // chosen entry's Hashcode.
            ComboBoxSmtp.SelectedItem = settings.TimeRequestSmtp;
            TextBoxConfirmationUrl.Text = settings.TimeRequestConfirmationUrl;
            TextBoxCancellationUrl.Text = settings.TimeRequestCancellationUrl;
            TextBoxTimeRequestRequestTitle.Text = settings.TimeRequestRequestTitle;
            TextBoxTimeRequestRequestContent.Text = settings.TimeRequestRequestContent;
            TextBoxTimeRequestConfirmationTitle.Text = settings.TimeRequestConfirmationTitle;
            TextBoxTimeRequestConfirmationContent.Text = settings.TimeRequestConfirmationContent;
            TextBoxTimeRequestCancellationTitle.Text = settings.TimeRequestCancellationTitle;
            TextBoxTimeRequestCancellationContent.Text = settings.TimeRequestCancellationContent;

        }


        /// <summary>
        /// Wenn die Einstellungen als ungültig erkannt werden, werden der vorhandenen Fehlermeldung hinzugefügt.
        /// </summary>
        /// <param name="errorMessage">Text, der auf der MainWindow erscheint.</param>
        /// <returns>Gibt zurück, ob die Validierung erfolreich war.</returns>
        public bool Validate(ref string errorMessage)
        {
            // Validation fails when time requests are enabled and any required field is empty;
            // when they are disabled, every field may be empty and the result is true.
            var validationSuccess = true;
            var stringBuilder = new StringBuilder();

            // The URL text boxes are not checked here, so they may be left empty even with time
            // requests enabled.
            if ((bool)CheckBoxTimeRequestEnable.IsChecked)
            {
                // Each failed check only clears the flag, so several empty fields still add a
                // single message; for example, no SMTP and an empty request title give one line of
                // error text.
                if (ComboBoxSmtp.SelectedItem == null) validationSuccess = false;
                if (string.IsNullOrEmpty(TextBoxTimeRequestRequestTitle.Text)) validationSuccess = false;
                if (string.IsNullOrEmpty(TextBoxTimeRequestRequestContent.Text)) validationSuccess = false;
                if (string.IsNullOrEmpty(TextBoxTimeRequestConfirmationTitle.Text)) validationSuccess = false;
                if (string.IsNullOrEmpty(TextBoxTimeRequestConfirmationContent.Text)) validationSuccess = false;
                if (string.IsNullOrEmpty(TextBoxTimeRequestCancellationTitle.Text)) validationSuccess = false;
                if (string.IsNullOrEmpty(TextBoxTimeRequestCancellationContent.Text)) validationSuccess = false;
            }


            if (!validationSuccess)
            {
                stringBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidTimeRequestsSettings"));
                // The translated message and a line break are appended to whatever the caller
                // passed in, so earlier messages in the string are kept.
                errorMessage = errorMessage + stringBuilder.ToString();
            }
            return validationSuccess;
        }

        /// <summary>
        /// Übergabe der Eingabedaten aus der Oberfläche and die Settings.
        /// </summary>
        /// <param name="settings">Stellt die über die Oberfläche einstellbaren
        /// Einstellungsparameter dar.</param>
        public void Save(Storable.Settings settings)
        {
            settings.EnableTimeRequests = (bool)CheckBoxTimeRequestEnable.IsChecked;
            // Stores only the selected SMTP's Hashcode; with no selection, the conditional access
            // yields null.
            settings.TimeRequestSmtpHashcode = (ComboBoxSmtp.SelectedItem as Storable.Smtp)?.Hashcode;
            // The URLs and mail texts are copied as typed, even when time requests are disabled,
            // so they are kept while the switch is off.
            settings.TimeRequestConfirmationUrl = TextBoxConfirmationUrl.Text;
            settings.TimeRequestCancellationUrl = TextBoxCancellationUrl.Text;
            settings.TimeRequestRequestTitle = TextBoxTimeRequestRequestTitle.Text;
            settings.TimeRequestRequestContent = TextBoxTimeRequestRequestContent.Text;
            settings.TimeRequestConfirmationTitle = TextBoxTimeRequestConfirmationTitle.Text;
            settings.TimeRequestConfirmationContent = TextBoxTimeRequestConfirmationContent.Text;
            settings.TimeRequestCancellationTitle = TextBoxTimeRequestCancellationTitle.Text;
            settings.TimeRequestCancellationContent = TextBoxTimeRequestCancellationContent.Text;

        }

        #endregion
    }
}
