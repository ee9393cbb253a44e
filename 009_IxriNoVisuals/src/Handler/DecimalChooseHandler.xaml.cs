/*
 * Shows a dialog window in which the user picks a decimal in a NumericUpDown control. The caller
 * reads the chosen number from Value and checks Saved to see whether it was confirmed. The
 * constructor loads the XAML layout, sets the culture, translates the two button captions and
 * wires the commands. Save can come from the button, Ctrl+S or Ctrl+Return; it sets the flag,
 * copies the number and closes the window. Cancel can come from the button or Escape, and it
 * closes the window with Saved still false and Value still at its default of 0.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.Visuals.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Models;
using System.Windows.Input;
using IxriNo.Visuals.Resources;
using IxriNo.DataWarehouse.Controller;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaction logic for DecimalChooseHandler.xaml
    /// </summary>
    public partial class DecimalChooseHandler : Window
    {

        private DataCollection _dataCollection;
        /// <summary>
        /// Stays false unless the save handler runs, so closing the window any other way reports
        /// that nothing was chosen.
        /// </summary>
        private bool _saved;
        public bool Saved
        {
            get { return _saved; }
        }


        /// <summary>
        /// The button and its key gestures share one command, so each way of saving or cancelling
        /// ends in the same handler.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        /// <summary>
        /// Public field that holds a meaningful number only when Saved is true.
        /// </summary>
        public decimal Value;
        private ControlTranslator _controlTranslator;

        public DecimalChooseHandler(DataCollection dataCollection)
        {
            Initialize(dataCollection);
        }

        /// <summary>
        /// Needs ButtonSave and ButtonCancel to exist, so it must run after InitializeComponent.
        /// </summary>
        public void HandleCommandBindings()
        {
            var CommandBindingSave = new CommandBinding(CommandSave, ButtonSave_Click);
            CommandBindings.Add(CommandBindingSave);
            ButtonSave.Command = CommandSave;

            var CommandBindingCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            CommandBindings.Add(CommandBindingCancel);
            ButtonCancel.Command = CommandCancel;

            // The key gestures are added on the window itself, so they fire wherever the keyboard
            // focus sits inside the dialog.
            Controller.Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
            Controller.Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Controller.Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }


        private void Initialize(DataCollection dataCollection)
        {
            // Must come first, because translation and command wiring both use controls that this
            // call creates.
            InitializeComponent();
            _dataCollection = dataCollection;
            CultureControls.InitializeCulture(dataCollection);
            // The translator is fetched once and kept in a field for TranslateControls.
            _controlTranslator = ControlTranslator.Instance(dataCollection);

            TranslateControls();

            HandleCommandBindings();
        }

        private void TranslateControls()
        {
            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
        }

        /// <summary>
        /// NumValue is a whole number and reading it does not fail; an empty field gives the last
        /// number the field held.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // An exception here is logged and swallowed, so a failed save leaves the dialog open
            // instead of crashing the caller.
            try
            {
                _saved = true;
                Value = NumericUpDown.NumValue;
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        /// <summary>
        /// Cancel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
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
                // Once the window has loaded, any splash screen is stopped and this window is
                // brought to the front so it gets the input.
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
                // Owner is null when the window was shown without an owner, so focus is handed
                // back only if there is one.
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
