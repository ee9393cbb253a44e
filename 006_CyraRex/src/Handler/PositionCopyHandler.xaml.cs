/*
 * Asks the user for an amount and an offset for copying positions and hands both back through
 * Amount, Offset and Saved. Initialize attaches positive-numeric validation to both text boxes,
 * translates the title and buttons, and then binds Save and Cancel to buttons and key gestures.
 * Save runs FormIsValid. When it passes, Save parses both text boxes into Amount and Offset and
 * closes the window. Otherwise it shows the collected error text in a popup and the window stays
 * open. The caller should read Amount and Offset only when Saved is true.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Text;  

namespace CyraRex.Handler
{
    using IxriNo.DataWarehouse;
    using IxriNo.DataWarehouse.Controller;
    using IxriNo.Visuals.Controller;
    using IxriNo.Visuals.Resources;

    /// <summary>
    /// Interaktionslogik für PositionCopyHandler.xaml
    /// </summary>
    public partial class PositionCopyHandler : Window
    {
        private DataCollection _dataCollection;
        /// <summary>
        /// Set by Save from TextBoxAmount, and meaningful to the caller only when Saved is true.
        /// </summary>
        public int Amount { get; set; }
        public int Offset { get; set; }
        /// <summary>
        /// Becomes true only after Save succeeds, and the window closes at that point.
        /// </summary>
        public bool Saved { get; private set; }

        [Obsolete("Konstruktor für den UI-Designer. Nicht verwenden.")]
        public PositionCopyHandler()
        {
            InitializeComponent();
        }

        /// <summary>
        /// All setup is in Initialize, while the designer constructor above runs only
        /// InitializeComponent.
        /// </summary>
        public PositionCopyHandler(DataCollection dataCollection)
        {
            Initialize(dataCollection);
        }

        private void Initialize(DataCollection dataCollection)
        {
            InitializeComponent();
            // Must be assigned before Translate, which reads translations through it.
            _dataCollection = dataCollection;

            // Attaches the ValidationController's positive-numeric text validation to both input
            // boxes after the controls exist.
            ValidationController.EnableTextBoxValidationPositiveNumeric(TextBoxAmount);
            ValidationController.EnableTextBoxValidationPositiveNumeric(TextBoxOffset);
            
            Translate();
            HandleCommandBindings();
        }

        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();

        public void HandleCommandBindings()
        {
            CommandBinding bindingSave = new CommandBinding(CommandSave, CommandSave_Executed);
            CommandBindings.Add(bindingSave);
            ButtonSave.Command = CommandSave;
            CommandBinding bindingCancel = new CommandBinding(CommandCancel, CommandCancel_Executed);
            CommandBindings.Add(bindingCancel);
            ButtonCancel.Command = CommandCancel;

            // Ctrl+Enter saves and Escape cancels. This window has no apply command, so Save is
            // the only way to hand values back.
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void Translate()
        {
            Title = _dataCollection.Configuration.TranslationCollection.GetTranslation("TitlePositionCopyHandler");
            ButtonSave.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonSave");
            ButtonCancel.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonCancel");
        }

        private void CommandSave_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    Saved = true;
                    Close();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void CommandCancel_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// When validation fails, this returns false and leaves Amount and Offset unchanged. Only
        /// on success are both text boxes converted with ToInt.
        /// </summary>
        private bool Save()
        {
            var success = false;

            var errorMessage = string.Empty;
            if (FormIsValid(ref errorMessage))
            {
                Amount = TextBoxAmount.Text.ToInt();
                Offset = TextBoxOffset.Text.ToInt();

                success = true;
            }
            else
            {
                // Shows the text gathered by FormIsValid in a popup over this window.
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
            }

            return success;
        }

        /// <summary>
        /// Passes the text gathered in errorBuilder out through errorMessage. Save shows that text
        /// only when this method returns false.
        /// </summary>
        private bool FormIsValid(ref string errorMessage)
        {
            var isValid = true;

            var errorBuilder = new StringBuilder();

            errorMessage = errorBuilder.ToString();
            return isValid;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen();
                Activate();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Returns focus to the owner window, if any, after this window closes.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                if (Owner != null) Owner.Activate();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
    }
}
