/*
 * Both constructors call Initialize first, which builds the controls, fills the combo boxes and
 * binds the commands; they then set _template and copy its values into the form with AugmentForm.
 * Save, reached through the save button or Ctrl+S, validates the form and writes it back into
 * _template, stamping the current user's hashcode. With _saveGlobal it also stores the template,
 * and a new one is added to Templates with a created history entry. Copy duplicates a template
 * without showing the window, and closing the window brings its owner back to the front.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;

namespace CyraRex.Handler
{
    /// <summary>
    /// Edits a print template: name, owner type, language, client, the RTF file, the two
    /// background images and the position formatting. With saveGlobal the template is stored
    /// and kept in the data collection; without it only the template object is filled.
    /// </summary>
    public partial class TemplateHandler : Window
    {
        private DataCollection _dataCollection;
        private Template _template;
        /// <summary>
        /// Decides in Save whether the creator is stamped and the template added to Templates with
        /// history (new), or it is only marked changed (existing).
        /// </summary>
        private bool _isNew;
        private bool _saveGlobal;

        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();

        /// <summary>
        /// True once the form was written into the template (and stored, with saveGlobal).
        /// </summary>
        public bool Saved { get; private set; }

        /// <summary>
        /// After Copy this returns the copy, not the template that was passed in.
        /// </summary>
        public Template CurrentStorable
        {
            get { return _template; }
        }

        /// <summary>
        /// Opens the form for a new template.
        /// </summary>
        public TemplateHandler(DataCollection dataCollection, bool saveGlobal)
        {
            // Must run before anything else, since AugmentForm needs the controls and the combo
            // box item sources that Initialize sets up.
            Initialize(dataCollection, saveGlobal);
            _isNew = true;
            _template = new Template(dataCollection.Configuration, dataCollection.Client);
            _template.IsLoaded = true;
            // A new template starts unstored and unchanged; Save never sets HasChanged for it.
            _template.IsStored = false;
            _template.HasChanged = false;
            // Preselects the configuration's current language, so the language check in IsValid
            // passes unless the user clears it.
            _template.DefaultLanguage = dataCollection.Configuration.TranslationCollection;
            AugmentForm(_template);
        }

        /// <summary>
        /// Opens the form for a stored template; its columns and file records are loaded first.
        /// </summary>
        public TemplateHandler(DataCollection dataCollection, Template template, bool saveGlobal)
        {
            Initialize(dataCollection, saveGlobal);
            _isNew = false;
            _template = template;
            _template.Load(false, false);
            AugmentForm(_template);
        }

        /// <summary>
        /// Stores a copy of template (files and columns included) as a new template named
        /// "name 2", without showing the window.
        /// </summary>
        public void Copy(Template template)
        {
            template.Load(false, true);
            // Copy uses _dataCollection and _saveGlobal, so one of the constructors must have run
            // first.
            Template copy = new Template(_dataCollection.Configuration, _dataCollection.Client);
            template.Clone(ref copy);
            // The flags are set after Clone so that the copy counts as a new, unstored template
            // whatever the source's flags were.
            copy.IsLoaded = true;
            copy.IsStored = false;
            copy.HasChanged = false;
            copy.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
            copy.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
            // Replacing _template makes CurrentStorable return the copy.
            _template = copy;
            // Without saveGlobal the copy is neither stored nor added to Templates, yet Saved is
            // still set to true.
            if (_saveGlobal)
            {
                StoringProcessor.HandleStorable(copy);
                _dataCollection.Templates.Add(copy);
            }
            Saved = true;
        }

        private void Initialize(DataCollection dataCollection, bool saveGlobal)
        {
            // The named controls must exist before they are filled and translated.
            InitializeComponent();
            _dataCollection = dataCollection;
            _saveGlobal = saveGlobal;

            ComboBoxOwnerType.ItemsSource = OwnerType.GetTemplateOwnerTypes(dataCollection.Configuration).OrderBy(ot => ot.DisplayName).ToList();
            ComboBoxLanguage.ItemsSource = dataCollection.Configuration.TranslationCollections;
            // The empty entry stands for a template that every client may use.
            ComboBoxClient.ItemsSource = dataCollection.Clients.ToList().CreateNullableSource();
            RtfFileDocumentUserControl.Initialize(dataCollection, this, OwnerType.Template);
            RtfFileDocumentUserControl.Filter = "RTF|*.rtf";
            BackgroundImageDocumentUserControl.Initialize(dataCollection, this, OwnerType.Template);
            BackgroundImageSecondaryDocumentUserControl.Initialize(dataCollection, this, OwnerType.Template);
            PositionExportSettingsUserControl.Initialize(dataCollection);

            TranslateControls();
            HandleCommandBindings();
        }

        private void TranslateControls()
        {
            // Culture is set up before the translator is fetched and the captions are applied.
            CultureControls.InitializeCulture(_dataCollection);
            var translator = ControlTranslator.Instance(_dataCollection);

            translator.TranslateWindow(this, "FormPrintTemplate");
            translator.TranslateLabel(LabelName, "FormName");
            translator.TranslateLabel(LabelOwnerType, "FormOwnerType");
            translator.TranslateLabel(LabelLanguage, "FormLanguage");
            translator.TranslateLabel(LabelClient, "FormClient");
            translator.TranslateLabel(LabelRtfFile, "FormTemplate");
            translator.TranslateLabel(LabelBackgroundImage, "FormBackgroundImage");
            translator.TranslateLabel(LabelBackgroundImageSecondary, "FormBackgroundImageSecondary");
            translator.TranslateButton(ButtonSave, "ButtonSave");
            translator.TranslateButton(ButtonCancel, "ButtonCancel");
        }

        private void HandleCommandBindings()
        {
            CommandBindings.Add(new CommandBinding(CommandSave, ButtonSave_Click));
            ButtonSave.Command = CommandSave;
            CommandBindings.Add(new CommandBinding(CommandCancel, ButtonCancel_Click));
            ButtonCancel.Command = CommandCancel;

            // Ctrl+S and Escape run the same commands as the save and cancel buttons.
            this.AddKeyGesture(Key.S, ModifierKeys.Control, CommandSave);
            this.AddKeyGesture(Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void AugmentForm(Template template)
        {
            TextBoxName.Text = template.Name;
            // WPF selects this only if the value is among the items in the source list; otherwise
            // the combo box stays empty and IsValid rejects the form.
            ComboBoxOwnerType.SelectedItem = template.OwnerType;
            ComboBoxLanguage.SelectedItem = template.DefaultLanguage;
            ComboBoxClient.SelectedItem = template.Client;
            RtfFileDocumentUserControl.SelectedDocument = template.RtfFile;
            BackgroundImageDocumentUserControl.SelectedDocument = template.BackgroundImage;
            BackgroundImageSecondaryDocumentUserControl.SelectedDocument = template.BackgroundImageSecondary;
            PositionExportSettingsUserControl.AugmentForm(template);
        }

        /// <summary>
        /// Storing writes the owner type and the language by value, so both must be chosen.
        /// </summary>
        private bool IsValid(ref string errorMessage)
        {
            // Every failing check adds its own line, so one popup lists all problems; for example,
            // an empty name with no language gives two lines.
            bool isValid = true;
            var sb = new StringBuilder();

            if (String.IsNullOrEmpty(TextBoxName.Text))
            {
                sb.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
                isValid = false;
            }
            // A pattern check on null is false, so an empty selection counts as invalid.
            if (!(ComboBoxOwnerType.SelectedItem is OwnerType))
            {
                sb.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidOwnerType"));
                isValid = false;
            }
            if (!(ComboBoxLanguage.SelectedItem is IxriNo.DataWarehouse.Models.Translation.TranslationCollection))
            {
                sb.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidLanguage"));
                isValid = false;
            }

            errorMessage = sb.ToString();
            return isValid;
        }

        private bool Save()
        {
            string errorMessage = String.Empty;
            if (!IsValid(ref errorMessage))
            {
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
                // On failure nothing has been written to the template yet.
                return false;
            }

            _template.Name = TextBoxName.Text;
            _template.OwnerType = (OwnerType)ComboBoxOwnerType.SelectedItem;
            _template.DefaultLanguage = (IxriNo.DataWarehouse.Models.Translation.TranslationCollection)ComboBoxLanguage.SelectedItem;
            // The as cast gives null for any selection that is not a Client.
            _template.Client = ComboBoxClient.SelectedItem as Client;
            _template.RtfFile = RtfFileDocumentUserControl.SelectedDocument;
            _template.BackgroundImage = BackgroundImageDocumentUserControl.SelectedDocument;
            _template.BackgroundImageSecondary = BackgroundImageSecondaryDocumentUserControl.SelectedDocument;
            PositionExportSettingsUserControl.Save(_template);
            // The modifier is stamped on every successful save, whether the template is new or
            // existing.
            _template.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

            if (_isNew)
            {
                _template.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
            }
            else
            {
                // Only existing templates are marked changed; a new one is handled by IsStored
                // being false.
                _template.HasChanged = true;
            }

            if (_saveGlobal)
            {
                StoringProcessor.HandleStorable(_template);
                // An existing template is already in Templates, so it is only stored again.
                if (_isNew)
                {
                    _dataCollection.Templates.Add(_template);
                    HistoryHandlerController.CreateHistoryCreated(_dataCollection, HistoryParticipatorType.Template, _template);
                }
            }

            return true;
        }

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Saved is set and the window closed only after a successful Save; a validation
                // failure leaves the window open with Saved unchanged.
                if (Save())
                {
                    Saved = true;
                    Close();
                }
            }
            catch (Exception ex)
            {
                // The exception is logged together with the template; the window stays open and
                // Saved stays false.
                ex.Log(_template);
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Once the window is loaded, any splash screen is stopped and this window is
                // brought to the front.
                SplashScreenFactory.StopSplashScreen();
                Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Owner is null when the window was shown without one, so there is nothing to
                // reactivate.
                if (Owner != null)
                {
                    Owner.Activate();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
