/*
 * A WPF window that edits one GenericNumber: its name, pattern, next counter, offset, pool buffer
 * and client. Both constructors call Initialize first, which builds the controls, translates them,
 * wires commands and hides fields that do not apply. They then store the number and fill the form
 * from it. Each edit to the pattern or counter re-renders a preview of the next number. Save,
 * Apply and a "Yes" while closing all run IsValid, then Save(), which records a history entry with
 * the preview before and after, copies the form into the object and stores it, and sets the Saved
 * flag.
 */
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Text;
using System.Windows;
using System.Windows.Input;
using IxriNo.Visuals.Resources;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaktionslogik für GenericNumberHandler.xaml
    /// </summary>
    public partial class GenericNumberHandler : Window
    {
        #region Fields

        /// <summary>
        /// Datensammlung
        /// </summary>
        private DataCollection _dataCollection;

        /// <summary>
        /// Obtained in Initialize from ControlTranslator.Instance for the given data collection and
        /// used only by TranslateControls.
        /// </summary>
        private ControlTranslator _controlTranslator;


        /// <summary>
        /// Set to true after any completed save through Save, Apply or the closing dialogue;
        /// nothing in this class sets it back to false.
        /// </summary>
        private bool _saved;
        #endregion

        #region Properties

        /// <summary>
        /// Holt GenericNumber
        /// </summary>
        /// <value>GenericNumber</value>
        public GenericNumber GenericNumber { get; private set; }


        /// <summary>
        /// True once any save path here has finished; Window_Closing reads it to skip the save
        /// question.
        /// </summary>
        public bool Saved
        {
            get
            {
                return _saved;
            }
        }

        #endregion


        #region Commands

        /// <summary>
        /// Instance commands; HandleCommandBindings attaches them to handlers, buttons and key
        /// gestures.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();

        public RoutedCommand CommandCancel = new RoutedCommand();

        public RoutedCommand CommandApply = new RoutedCommand();

        #endregion

        #region Constructor


        #region GenericNumberHandler(DataCollection dataCollection, string name, GenericNumber genericNumber)

        /// <summary>
        /// Initialisiert Klasse
        /// </summary>
        /// <param name="dataCollection">Datensammlung</param>
        /// <param name="name">Name des aufrufenden Steuerelements</param>
        /// <param name="genericNumber">Generic Number</param>
        public GenericNumberHandler(DataCollection dataCollection, string name, GenericNumber genericNumber)
        {
            // Must run first because it calls InitializeComponent, which creates the controls that
            // the render step writes to, and it fills the client list that the render step selects
            // from.
            Initialize(dataCollection, genericNumber);
            // IsValid and Save read this property, so it must be set before any save path can run.
            GenericNumber = genericNumber;
            // A non-empty name forces the name box to show TranslatedName as read-only, whatever
            // the translation code is.
            RenderPropertiesContainerControl(genericNumber, name);
        }

        #endregion


        #region GenericNumberHandler(DataCollection dataCollection, GenericNumber genericNumber)

        /// <summary>
        /// Initialisiert Klasse
        /// </summary>
        /// <param name="dataCollection">Datensammlung</param>
        /// <param name="genericNumber">Generic Number</param>
        public GenericNumberHandler(DataCollection dataCollection, GenericNumber genericNumber)
        {
            Initialize(dataCollection, genericNumber);
            GenericNumber = genericNumber;
            // Without a name, the name box becomes read-only only when the number has a
            // TranslationCode.
            RenderPropertiesContainerControl(genericNumber);
        }

        #endregion

        #endregion

        #region HandleCommandBindings()

        public void HandleCommandBindings()
        {
            // Save and Cancel reuse the button click handlers as their Executed handlers; only
            // Apply gets a CanExecute check.
            CommandBinding bindingSave = new CommandBinding(CommandSave, ButtonSave_Click);
            this.CommandBindings.Add(bindingSave);
            ButtonSave.Command = CommandSave;

            CommandBinding bindingCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            this.CommandBindings.Add(bindingCancel);
            ButtonCancel.Command = CommandCancel;

            CommandBinding bindingApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            this.CommandBindings.Add(bindingApply);
            ApplyButton.Command = CommandApply;

            // Ctrl+S applies and keeps the window open, Ctrl+Enter saves and closes, and Escape
            // cancels.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        #endregion

        #region CanApply(object sender, CanExecuteRoutedEventArgs e)

        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            // Mirrors the Apply button's enabled state, so when EnableReadOnlyForm disables that
            // button, Ctrl+S cannot execute either.
            e.CanExecute = ApplyButton.IsEnabled;
        }

        #endregion


        #region Initialize(DataCollection dataCollection, GenericNumber genericNumber)

        /// <summary>
        /// Initialisiert Klasse
        /// </summary>
        /// <param name="dataCollection">Datensammlung</param>
        /// <param name="genericNumber">Generic Number</param>
        private void Initialize(DataCollection dataCollection, GenericNumber genericNumber)
        {
            InitializeComponent();
            // The commands grid is filled from PatternConverter.GetCommands using the
            // configuration and the number's stored counter, before _dataCollection is assigned.
            DataGridCommands.ItemsSource = PatternConverter.GetCommands(dataCollection.Configuration, genericNumber.Counter);
            this._dataCollection = dataCollection;
            _controlTranslator = ControlTranslator.Instance(dataCollection);
            TranslateControls();
            // Needs the buttons that InitializeComponent created above.
            HandleCommandBindings();
            
            // The offset and pool buffer fields are shown only for the Person type, but
            // AugmentAccountByForm writes their values back for every type.
            if (genericNumber.Type == GenericNumberType.Person)
            {
                GridNumberOffsetPoolBuffer.Visibility = Visibility.Visible;
            }
            else
            {
                GridNumberOffsetPoolBuffer.Visibility = Visibility.Collapsed;
            }

            // Client controls are hidden when the number has no client. Because the combo box is
            // still filled and read on save, an unselected box saves Client as null.
            if (genericNumber.Client == null)
            {
                ComboBoxClient.Visibility = System.Windows.Visibility.Collapsed;
                LabelClient.Visibility = System.Windows.Visibility.Collapsed;
            }

            ComboBoxClient.ItemsSource = this._dataCollection.Clients;
        }

        #endregion

        /// <summary>
        /// Holds the last value passed to EnableReadOnlyForm and is false until that method is
        /// called.
        /// </summary>
        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Turning read-only on also disables Save, which makes Window_Closing skip its save
        /// question, because that check requires ButtonSave.IsEnabled.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;
            // Wenn nur lesen möglich ist  (im Parameter "readOnly"), dann diese Nachricht anzeigen
            if (isReadOnly && !string.IsNullOrEmpty(readOnlyMessage))
            {
                // The notice is shown only when read-only is on and a non-empty message is given;
                // otherwise it is collapsed.
                LabelInfoNotice.Content = readOnlyMessage;
                GridInfoNotice.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                GridInfoNotice.Visibility = System.Windows.Visibility.Collapsed;
            }

            // The counter and pattern boxes stay enabled but read-only, while the name box and
            // client box are disabled outright.
            NumbericUpDownNextCounter.IsReadOnly = isReadOnly;
            TextBoxPattern.IsReadOnly = isReadOnly;
            TextBoxName.IsEnabled = !isReadOnly;
            ComboBoxClient.IsEnabled = !isReadOnly;
            ButtonSave.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
        }


        #region TranslateControls()

        /// <summary>
        /// Übersetzt alle nötigen Elemente
        /// </summary>
        private void TranslateControls()
        {
            // The window title and each label or button text come from translation codes through
            // the shared translator.
            this.Title = _controlTranslator.TranslateCode("GenericNumberEditor");

            _controlTranslator.TranslateLabel(LabelName, "FormGenericNumber");
            _controlTranslator.TranslateLabel(LabelNextCounter, "FormNextCounter");
            _controlTranslator.TranslateLabel(LabelPattern, "FormPattern");
            _controlTranslator.TranslateLabel(LabelNextNumber, "FormNextNumber");
            _controlTranslator.TranslateLabel(LabelOffset, "FormOffset");
            ImageInfoNoticeOffset.ToolTip = _controlTranslator.TranslateCode("ToolTipGenericNumberOffset");
            _controlTranslator.TranslateLabel(LabelNumberPoolBuffer, "FormPoolBuffer");
            ImageInfoNoticePoolBuffer.ToolTip = _controlTranslator.TranslateCode("ToolTipGenericNumberPoolBuffer");

            // Headers are assigned by column position, so the XAML column order decides which
            // header each column gets.
            DataGridCommands.Columns[0].Header = _controlTranslator.TranslateCode("GridCommand");
            DataGridCommands.Columns[1].Header = _controlTranslator.TranslateCode("GridValue");
            DataGridCommands.Columns[2].Header = _controlTranslator.TranslateCode("GridDescription");

            _controlTranslator.TranslateLabel(LabelClient, "FormClient");

            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }

        #endregion

        #region RenderPattern()

        /// <summary>
        /// Rendert den Pattern neu
        /// </summary>
        private void RenderPattern()
        {
            // The preview is built from the current, unsaved form values, not from the stored
            // GenericNumber.
            string nextNumber = PatternConverter.ConvertPattern(_dataCollection.Configuration, TextBoxPattern.Text, NumbericUpDownNextCounter.Value);
            TextBlockNextNumber.Content = nextNumber;
        }

        #endregion

        #region NumbericUpDownNextCounter_ValueChanged(object sender, int e)

        /// <summary>
        /// Zählerwert wurde geändert
        /// </summary>
        private void NumbericUpDownNextCounter_ValueChanged(object sender, int e)
        {
            // A conversion error from an incomplete pattern or counter is logged, and the previous
            // preview text stays in place.
            try
            {
                RenderPattern();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        #region TextBoxPattern_TextChanged(object sender, TextChangedEventArgs e)

        /// <summary>
        /// Pattern wurde geändert
        /// </summary>
        private void TextBoxPattern_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // Fires on every keystroke, including when RenderPropertiesContainerControl assigns
            // the pattern, which produces the first preview.
            try
            {
                RenderPattern();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        #region RenderPropertiesContainerControl(GenericNumber genericNumber, string name = null)

        /// <summary>
        /// Rendert die Eigenschaften der generischen Nummer
        /// </summary>
        /// <param name="genericNumber">Generische Nummer</param>
        /// <param name="name">Name</param>
        private void RenderPropertiesContainerControl(GenericNumber genericNumber, string name = null)
        {
            // With a null number, the form keeps its designer defaults.
            if (genericNumber == null)
            {
                return;
            }

            // A caller-supplied name or a translation code means the name comes from the program,
            // so the box shows TranslatedName and cannot be edited.
            if (!String.IsNullOrEmpty(name))
            {
                TextBoxName.Text = genericNumber.TranslatedName;
                TextBoxName.IsReadOnly = true;
            }
            else
            {
                if (!String.IsNullOrEmpty(genericNumber.TranslationCode))
                {
                    TextBoxName.Text = genericNumber.TranslatedName;
                    TextBoxName.IsReadOnly = true;
                }
                else
                {
                    TextBoxName.Text = genericNumber.Name;
                }
            }

            TextBoxPattern.Text = genericNumber.Pattern;
            // The counter is assigned after the pattern, so the preview settles on both loaded
            // values.
            NumbericUpDownNextCounter.Value = genericNumber.Counter;

            NumericUpDownOffset.Value = genericNumber.Offset;

            NumericUpDownNumberPoolBuffer.Value = genericNumber.PoolBuffer;

            if (genericNumber.Client != null)
            {
                // The client is selected only if the same object is found in the combo box items
                // (the data collection's clients); otherwise nothing is selected.
                if (ComboBoxClient.Items.Contains(genericNumber.Client))
                {
                    ComboBoxClient.SelectedItem = genericNumber.Client;
                }
            }
        }

        #endregion

        #region IsValid()

        /// <summary>
        /// Prüft ob Daten gültig sind
        /// </summary>
        private bool IsValid(ref string errorMessage)
        {
            // All checks run and every failure adds its own translated line. For example, an empty
            // name with no translation code and a counter of 0 yield two lines and false.
            bool valid = true;
            StringBuilder errorMessageBuilder = new StringBuilder();

            // A name is required only for numbers without a translation code, since translated
            // names are not typed by the user.
            if (string.IsNullOrEmpty(GenericNumber.TranslationCode) &&
                String.IsNullOrEmpty(TextBoxName.Text))
            {
                errorMessageBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
                valid = false;
            }

            // The counter must be at least 1.
            if (NumbericUpDownNextCounter.Value <= 0)
            {
                errorMessageBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidCounter"));
                valid = false;
            }

            // The pattern must contain the literal "$C$" or "Counter". For example, "INV-$C$"
            // passes, while "INV-" adds the counter-missing message.
            if (String.IsNullOrEmpty(TextBoxPattern.Text))
            {
                errorMessageBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidPattern"));
                valid = false;
            }
            else if (!String.IsNullOrEmpty(TextBoxPattern.Text) &&
                !TextBoxPattern.Text.Contains("$C$") &&
                !TextBoxPattern.Text.Contains("Counter"))
            {
                errorMessageBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidPatternCounterMissing"));
                valid = false;
            }

            // Always assigned, and empty when the result is valid.
            errorMessage = errorMessageBuilder.ToString();

            return valid;
        }

        #endregion

        #region Save()

        /// <summary>
        /// Speichert den Eintrag mittels Histriyeintrag
        /// </summary>
        private void Save()
        {
            // The display name falls back to Name when TranslatedName is empty.
            GenericNumber genericNumber = this.GenericNumber;
            string name = genericNumber.TranslatedName;
            if (String.IsNullOrEmpty(name))
            {
                name = genericNumber.Name;
            }
            // Prepared before the form values are copied in, so the history is built while the
            // object still holds its old values.
            History history = HistoryHandlerController.PrepareHistoryEdited(_dataCollection, HistoryParticipatorType.GenericNumber, genericNumber);
            // The label starts with the preview of the old pattern and counter. The "zu:" part,
            // holding the new values, is appended after the form is applied.
            history.Source.OverrideName = "Generische Nummer \"" + name + "\" nächste Nummer von: " + PatternConverter.ConvertPattern(_dataCollection.Configuration, genericNumber.Pattern, genericNumber.Counter);

            // This updates the same object that the GenericNumber property refers to, so the Save
            // call below stores the edited values.
            AugmentAccountByForm(ref genericNumber);
            history.Source.OverrideName += " zu: " + PatternConverter.ConvertPattern(_dataCollection.Configuration, genericNumber.Pattern, genericNumber.Counter);
            Save(GenericNumber, true);
            
            // The history entry is added only after the number has been stored.
            HistoryHandlerController.AddHistory(_dataCollection, history, true);
        }

        /// <summary>
        /// Speichert den Eintrag ohne Historyeintrag
        /// </summary>
        private void Save(GenericNumber genericNumber, bool isUpdated = false)
        {
            // HasChanged is set only for numbers already stored. The number is then added to the
            // collection through AddUnique and handed to StoringProcessor.
            genericNumber.IsLoaded = true;

            if (genericNumber.IsStored)
            {
                genericNumber.HasChanged = true;
            }

            _dataCollection.GenericNumbers.AddUnique(genericNumber);
            StoringProcessor.HandleStorable(genericNumber);
        }

        #endregion

        #region AugmentAccountByForm(ref GenericNumber genericNumber)

        /// <summary>
        /// Aktualisiert die generische Nummer aus dem Formular
        /// </summary>
        /// <param name="genericNumber">Generische Nummer</param>
        private void AugmentAccountByForm(ref GenericNumber genericNumber)
        {
            if (string.IsNullOrEmpty(genericNumber.TranslationCode)) // Wenn es dafür keinen Übersetzungscode gibt, dann kann dies gesetzt werden. Sonst ist es nicht änderbar da es vom Programm kommt.
            {
                genericNumber.Name = TextBoxName.Text;
            }

            // The "as" cast yields null when no client is selected, which clears the client.
            genericNumber.Client = ComboBoxClient.SelectedItem as Client;
            genericNumber.Counter = NumbericUpDownNextCounter.Value;
            // DbCounter is set to the same value as the edited counter.
            genericNumber.DbCounter = genericNumber.Counter;
            genericNumber.Pattern = TextBoxPattern.Text;
            genericNumber.Offset = NumericUpDownOffset.Value;
            genericNumber.PoolBuffer = NumericUpDownNumberPoolBuffer.Value;
        }

        #endregion


        #region ButtonSave_Click(object sender, RoutedEventArgs e)

        /// <summary>
        /// Speicher-Button wurde gedrückt
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // The flag is set before Close, so the Window_Closing handler does not ask to save
            // again.
            try
            {
                string errorMessage = null;
                if (IsValid(ref errorMessage))
                {
                    Save();
                    _saved = true;
                    Close();
                }
                else
                {
                    // When validation fails, the window stays open and shows the collected
                    // messages.
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage, false, 0, 0);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        #region ButtonCancel_Click(object sender, RoutedEventArgs e)

        /// <summary>
        /// Abbrechen-Button wurde gedrückt
        /// </summary>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Close raises Window_Closing, which may ask to save and may cancel the close.
                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        #region CommandApply_Executed(object sender, RoutedEventArgs e)

        /// <summary>
        /// Anwenden-Button wurde gedrückt
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            // Runs the same validation and save as the Save button but leaves the window open.
            try
            {
                string errorMessage = null;
                if (IsValid(ref errorMessage))
                {
                    Save();
                    _saved = true;
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage, false, 0, 0);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Ends the splash screen once the window has loaded and brings this window to the
                // front.
                SplashScreenFactory.StopSplashScreen();
                this.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #region Window_Closed(object sender, EventArgs e)

        /// <summary>
        /// Fenster wird geschlossen
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Focus returns to the owner window only if one was set.
                if (Owner != null)
                {
                    Owner.Activate(); //Fokus wieder auf vorherige Page setzen
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        #region Window_Closing(object sender, CancelEventArgs e)

        /// <summary>
        /// Fenewr wird geschlossen
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // The question is asked only when Save is enabled, the current user's setting asks
                // for it, and no save has happened yet. "Yes" saves, and a validation failure
                // cancels the close. "No" closes without saving, and "Cancel" keeps the window
                // open. If an exception is thrown, it is logged and the close goes ahead.
                if (ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                {
                    MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"), MessageBoxResult.None, 0, null);
                    if (result == MessageBoxResult.Yes)
                    {
                        string errorMessage = null;
                        if (IsValid(ref errorMessage))
                        {
                            Save();
                            _saved = true;
                        }
                        else
                        {
                            PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage, false, 0, 0);
                            e.Cancel = true;
                        }
                    }
                    else if (result == MessageBoxResult.Cancel)
                    {
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion
    }
}
