/*
 * Lets the user write a support ticket: it checks that subject and message are filled in,
 * optionally attaches the application log, addresses a MAPI mail to the support address and opens
 * the mail popup, then closes. The send button, Ctrl+S and Ctrl+Return all run ButtonSave_Click
 * through one routed command, while the cancel button and Escape run ButtonCancel_Click. When
 * loaded, the window stops the splash screen and takes focus; when closed, it hands focus back to
 * its owner.
 */
namespace IxriNo.Visuals.Handler
{
    #region Using directives

    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using IxriNo.DataWarehouse;
    using IxriNo.DataWarehouse.Controller;
    using IxriNo.DataWarehouse.Models;
    using IxriNo.Visuals.Buttons;
    using IxriNo.Visuals.Controller;
    using IxriNo.Visuals.Resources;

    #endregion

    /// <summary>
    /// Interaction logic for <see cref="SupportTicketHandler"/>
    /// </summary>
    public partial class SupportTicketHandler : Window
    {
        #region Variables

        /// <summary>
        /// Instance of <see cref="DataCollection"/>
        /// </summary>
        private DataCollection _dataCollection;

        #endregion

        #region Commands

        /// <summary>
        /// Routed command shared by the cancel button and the Escape gesture, so both take the same
        /// close path.
        /// </summary>
        public RoutedCommand CommandCancel = new RoutedCommand();

        /// <summary>
        /// Routed command shared by the send button and both keyboard gestures, so every way of
        /// sending goes through the same validation.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        #endregion

        #region Constructors

        public SupportTicketHandler(DataCollection dataCollection)
        {
            InitializeComponent();
            // Must be assigned before TranslateControls, which fetches the translator instance and
            // the translations from this collection.
            _dataCollection = dataCollection;

            // Translate controls
            TranslateControls();

            // Handle commandbindings
            HandleCommandBindings();
        }

        /// <summary>
        /// The bindings sit on the window's own CommandBindings, so the commands are handled
        /// wherever focus is inside the window. They have no CanExecute handlers.
        /// </summary>
        public void HandleCommandBindings()
        {
            // Create CommandBinding and attach to main window
            var CBNew = new CommandBinding(CommandSave, ButtonSave_Click);
            CommandBindings.Add(CBNew);
            ButtonSend.Command = CommandSave;

            // Create CommandBinding and attach to main window
            var CBCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            CommandBindings.Add(CBCancel);
            ButtonCancel.Command = CommandCancel;

            // Bind Key Gesture to execute function to send the ticket
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);

            // Bind Key Gesture to execute function to send the ticket
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);

            // Bind Key Gesture to close form
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Translate the controls
        /// </summary>
        private void TranslateControls()
        {
            // Get ControlTranslator instance
            ControlTranslator controlTranslator = ControlTranslator.Instance(_dataCollection);

            // Translate window
            this.Title = controlTranslator.TranslateCode("TitleSupportTicketEditor");

            // Translate labels
            controlTranslator.TranslateLabel(LabelSubject, "LabelSubject");
            controlTranslator.TranslateLabel(LabelMessage, "LabelMessage");
            controlTranslator.TranslateLabel(LabelSendLog, "LabelSendLog");

            // Translate buttons
            controlTranslator.TranslateButton(ButtonSend, "ButtonSend");
            controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
        }

        #endregion

        #region Methods

        /// <summary>
        /// The log path must be non-empty even when the log checkbox is unchecked; if any of the
        /// three values is empty, only the validation popup appears and the window stays open.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string message = TextBoxMessage.Text;
                string subject = TextBoxSubject.Text;
                string log = AppDataFiles.LOG_FILE_PATH;

                // Whitespace-only text passes this check, because IsNullOrEmpty rejects only null
                // and "".
                if (string.IsNullOrEmpty(message) || string.IsNullOrEmpty(subject) || string.IsNullOrEmpty(log))
                {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorFormErrorSubjectAndMessage"));
                }
                else
                {
                    // Create mail
                    MAPI mAPI = new MAPI();

                    // Send log if the option is checked
                    if (CheckboxSendLog.IsChecked.Value)
                    {
                        // Only the log file path is passed here. The file itself is attached by
                        // the MAPI object.
                        mAPI.AddAttachment(log);
                    }

                    // Send question
                    mAPI.AddRecipientTo(AppDataFiles.SUPPORT_EMAIL);
                    // The window closes as soon as this call returns, whatever the user does in
                    // the mail popup.
                    mAPI.SendMailPopup(subject, message);

                    // Close the form
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so a failed send leaves the window open
                // with the entered text intact.
                ex.Log();
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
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
                // Stops a splash screen that may still be showing, so this window can come to the
                // front.
                SplashScreenFactory.StopSplashScreen();
                this.Activate();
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
                // Owner is null when the window was shown without one; then no other window gets
                // focus back.
                if (this.Owner != null)
                {
                    this.Owner.Activate();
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
