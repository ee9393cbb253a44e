/*
 * Lets the user change the charged amount of one position and hands the chosen value back to the
 * caller through Amount and Saved. The constructor fills the header texts from the position and
 * the translation collection, puts the position's charged amount into the numeric field, and wires
 * three routed commands to buttons and key gestures. Save and Apply both copy the field into
 * Amount and set Saved, but only Save closes the window. Saved therefore stays true if the user
 * applies and then cancels, and the caller then reads the last applied Amount.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace CyraRex.Handler
{
    using IxriNo.DataWarehouse;
    using IxriNo.DataWarehouse.Controller;
    using IxriNo.DataWarehouse.Models.Storable;
    using IxriNo.Visuals.Controller;
    using IxriNo.Visuals.Resources;

    /// <summary>
    /// Interaktionslogik für PositionAmountHandler.xaml
    /// </summary>
    public partial class PositionAmountHandler : Window
    {
        /// <summary>
        /// Set once in the constructor. Translate and the position label read translations through
        /// it, so it must be assigned before Translate runs.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Becomes true after the first successful Save or Apply and is never reset, so a later
        /// Cancel does not clear it.
        /// </summary>
        public bool Saved { get; private set; }
        /// <summary>
        /// Holds the last value Save took from NumericUpDownAmount and stays 0 until Save or Apply
        /// has run.
        /// </summary>
        public int Amount { get; private set; }

        /// <summary>
        /// Only builds the XAML tree: no commands, translations or data are set up, so the buttons
        /// and key gestures have nothing to run.
        /// </summary>
        [Obsolete("Konstruktor für den UI-Designer. Nicht verwenden.")]
        public PositionAmountHandler()
        {
            InitializeComponent();
        }

        public PositionAmountHandler(DataCollection dataCollection, Position position)
        {
            // InitializeComponent must come first because HandleCommandBindings and Translate
            // assign to the named controls it creates.
            InitializeComponent();
            _dataCollection = dataCollection;

            HandleCommandBindings();
            Translate();

            TextBlockProcessIdentification.Text =
                $"{position.Process?.EventName} | {position.Process?.Identifier}";
            TextBlockPositinIdentification.Text =
                $"{position.Name} | {_dataCollection.Configuration.TranslationCollection.GetTranslation("GridPositionIndex2")}: {position.Pos}";
            // Fills the field with the current value, so saving without edits returns it
            // unchanged; for example, a charged amount of 5 gives Amount 5.
            NumericUpDownAmount.NumValue = Convert.ToInt32(position.ChargedAmount); 
        }

        /// <summary>
        /// Each window instance owns its own commands, and HandleCommandBindings attaches them to
        /// this window's CommandBindings so buttons and gestures reach the handlers here.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();

        public void HandleCommandBindings()
        {
            CommandBinding bindingSave = new CommandBinding(CommandSave, CommandSave_Executed);
            CommandBindings.Add(bindingSave);
            ButtonSave.Command = CommandSave;
            CommandBinding bindingCancel = new CommandBinding(CommandCancel, CommandCancel_Executed);
            CommandBindings.Add(bindingCancel);
            ButtonCancel.Command = CommandCancel;
            CommandBinding bindingApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            CommandBindings.Add(bindingApply);
            ApplyButton.Command = CommandApply;

            // Ctrl+S applies without closing, Ctrl+Enter saves and closes, and Escape cancels.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Apply can run only while ApplyButton is enabled, so the Ctrl+S gesture does nothing
        /// while the button is disabled.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplyButton.IsEnabled;
        }

        private void Translate()
        {
            Title = 
                _dataCollection.Configuration.TranslationCollection.GetTranslation("TitlePositionAmountHandler");
            LabelAmount.Content =
                _dataCollection.Configuration.TranslationCollection.GetTranslation("FormAmount");
            ButtonSave.Text =
                _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonSave");
            ButtonCancel.Text =
                _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonCancel");
            ApplyButton.Text =
                _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonApply");

        }

        /// <summary>
        /// On success this marks Saved and closes the window. Any exception is logged and the
        /// window stays open.
        /// </summary>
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
        /// Works like Save but leaves the window open, so the user can keep editing after applying.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    Saved = true;
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Copies the numeric field into Amount and reports the outcome to both command handlers,
        /// which decide whether to set Saved and close.
        /// </summary>
        private bool Save()
        {
            var success = true;
            Amount = NumericUpDownAmount.NumValue; 
            return success;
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
        /// Gives focus back to the owner window, if one was set, once this window has closed.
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
