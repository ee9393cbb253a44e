/*
 * Asks the user for a name and hands it back through SavedName, where null means no name was
 * chosen. The constructor builds the XAML controls, translates their captions from the shared
 * DataCollection, and wires the Save and Cancel buttons to routed commands and shortcut keys. Save
 * copies the text box into SavedName and closes the window. Cancel clears SavedName and closes.
 * Closing without a name can raise a yes/no/cancel question, and the answer may set the name, keep
 * the window open or let it close empty.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using ControlTranslator = IxriNo.Visuals.Controller.ControlTranslator;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaction logic for ExportTemplateHandler.xaml
    /// </summary>
    public partial class ExportTemplateHandler : Window
    {
        #region Private Members

        /// <summary>
        /// Supplies culture, translations and configuration. It is set once in Initialize, before
        /// any translation or validation reads it.
        /// </summary>
        private DataCollection _dataCollection;


        #endregion

        #region Public Properties

        /// <summary>
        /// Null until Save or a confirmed closing question assigns the text box content. Cancel
        /// resets it to null, so the caller reads null as no name.
        /// </summary>
        public string SavedName { get; private set; }

        #endregion
        #region Commands

        /// <summary>
        /// Routed commands shared by the buttons and the key gestures, so a click and a shortcut
        /// run the same handler.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();

        #endregion

        #region Constructors

        public ExportTemplateHandler(DataCollection dataCollection)
        {
            Initialize(dataCollection);

        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Binds each command to its click handler on this window, then attaches the command to its
        /// button and to key gestures. Ctrl+S and Ctrl+Enter both save, and Escape cancels.
        /// Initialize calls this once, and each call adds another set of bindings.
        /// </summary>
        public void HandleCommandBindings()
        {
            var commandSave = new CommandBinding(CommandSave, new ExecutedRoutedEventHandler(ButtonSave_Click));
            CommandBindings.Add(commandSave);

            ButtonSave.Command = CommandSave;

            var commandCancel = new CommandBinding(CommandCancel, new ExecutedRoutedEventHandler(ButtonCancel_Click));
            CommandBindings.Add(commandCancel);

            ButtonCancel.Command = CommandCancel;

            this.AddKeyGesture(System.Windows.Input.Key.S, ModifierKeys.Control, CommandSave);
            this.AddKeyGesture(System.Windows.Input.Key.Return, ModifierKeys.Control, CommandSave);
            this.AddKeyGesture(System.Windows.Input.Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// InitializeComponent runs first because the translation and binding steps use named XAML
        /// controls such as LabelName and ButtonSave. _dataCollection is assigned before
        /// TranslateControls, which reads it.
        /// </summary>
        private void Initialize(DataCollection dataCollection)
        {
            InitializeComponent();
            _dataCollection = dataCollection;
            TranslateControls();
            HandleCommandBindings();
        }

        private void TranslateControls()
        {
            // Sets up the culture from the data collection before any caption lookup, so captions
            // use the configured language.
            CultureControls.InitializeCulture(_dataCollection);
            var translator = ControlTranslator.Instance(_dataCollection);

            translator.TranslateWindow(this, "TitleExportTemplateHandler");
            translator.TranslateLabel(LabelName, "FormName");
            translator.TranslateButton(ButtonSave, "ButtonSave");
            translator.TranslateButton(ButtonCancel, "ButtonCancel");
        }
        #endregion

        #region Events

        /// <summary>
        /// Stores the text exactly as typed, empty text included. SavedName is then non-null, so
        /// Window_Closing skips the save question during the Close that follows.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SavedName = TextBoxName.Text;
                Close();
            }
            catch (Exception ex)
            {
                // The error is logged and not rethrown, so a failing Close leaves the window open.
                ex.Log();
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // SavedName is cleared before Close, so Window_Closing finds it null and can show
                // the save question when that setting is on.
                SavedName = null;
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Returns false and fills errorMessage with the translated message when the name is null
        /// or empty. Any other text passes, including whitespace only. The message ends with the
        /// line break that AppendLine adds.
        /// </summary>
        private bool IsValid(ref string errorMessage)
        {
            bool isValid = true;

            var sb = new StringBuilder();
            // validieren ob der name valid ist
            if (String.IsNullOrEmpty(TextBoxName.Text))
            {
                sb.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
                isValid = false;
            }

            errorMessage = sb.ToString();
            return isValid;
        }

        /// <summary>
        /// Event wird ausgelöst wenn das Fenster angezeigt wird.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Ends any splash screen still shown and brings this window to the front so it
                // receives keyboard input.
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
                // Gives activation back to the owner window, if one was set, once this window is
                // gone.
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

        /// <summary>
        /// Event wird aufgerufen, wenn das Fenster geschlossen werden soll.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // As in the warehouse dialog, the question does not appear after Save, which is the
                // only way SavedName is set before closing.
                if (SavedName == null && ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing)
                {
                    // Yes validates and keeps the typed name. No lets the window close with
                    // SavedName unchanged. Cancel sets e.Cancel so the window stays open.
                    var result = PopupControls.YesNoCancelDialogue(this,
                            _dataCollection.Configuration,
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));

                    if (result == MessageBoxResult.Yes)
                    {
                        string errorMessage = null;

                        if (IsValid(ref errorMessage))
                        {
                            // Only this path validates. Answering Yes after Cancel sets
                            // SavedName to the current text.
                            SavedName = TextBoxName.Text;
                        }
                        else
                        {
                            // Invalid input shows the error and cancels the close, so the user can
                            // correct the name.
                            PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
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
