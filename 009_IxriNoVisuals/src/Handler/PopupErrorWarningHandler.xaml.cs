/*
 * A message dialog showing a text and an optional title, with OK and Cancel buttons whose captions
 * come from the configuration's translations. Each constructor runs Initialize, which loads the
 * XAML, translates and binds commands, and then sets the message and title, which are empty when
 * omitted. OK becomes true only through the OK command, triggered by its button, Ctrl+S or
 * Ctrl+Return. Cancel, Escape or closing the window any other way leaves it false for the caller
 * to read after closing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaktionslogik für PopupErrorWarningHandler.xaml
    /// </summary>
    public partial class PopupErrorWarningHandler : Window
    {
        private Configuration _configuration;

        /// <summary>
        /// The caller's result: false unless the OK command ran.
        /// </summary>
        public bool OK { get; private set; }
        /// <summary>
        /// Ctrl+S and Ctrl+Return both map to OK, and Escape maps to Cancel, so the keys behave
        /// like those of the editing dialogs.
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBinding CommandBindingOk = new CommandBinding(CommandOk, ButtonOk_Click);
            CommandBindings.Add(CommandBindingOk);
            ButtonOk.Command = CommandOk;

            CommandBinding CommandBindingCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            CommandBindings.Add(CommandBindingCancel);
            ButtonCancel.Command = CommandCancel;

            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandOk);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandOk);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        // Command handling for key strokes
        public RoutedCommand CommandCancel = new RoutedCommand();
        /// <summary>
        /// Field initializers run before any constructor body, so these commands already exist when
        /// Initialize calls HandleCommandBindings, even though they are declared below it.
        /// </summary>
        public RoutedCommand CommandOk = new RoutedCommand();

        public PopupErrorWarningHandler(Configuration configuration)
        {
            Initialize(configuration);

            TextBlockErrorMessage.Text = string.Empty;
            Title = string.Empty;
        }
        public PopupErrorWarningHandler(Configuration configuration, string message)
        {
            Initialize(configuration);

            TextBlockErrorMessage.Text = message;
            Title = string.Empty;
        }
        public PopupErrorWarningHandler(Configuration configuration, string message, string title)
        {
            Initialize(configuration);

            TextBlockErrorMessage.Text = message;
            Title = title;
        }

        /// <summary>
        /// InitializeComponent must run first because Translate and the command bindings use
        /// controls created by the XAML.
        /// </summary>
        private void Initialize(Configuration configuration)
        {
            InitializeComponent();
            _configuration = configuration;
            Translate();
            HandleCommandBindings();
        }

        private void Translate()
        {
            ButtonOk.Text= _configuration.TranslationCollection.GetTranslation("ButtonOK");
            ButtonCancel.Text= _configuration.TranslationCollection.GetTranslation("ButtonCancel");
        }

        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                OK = true;
                Close();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Cancel button clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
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

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen();
                this.Activate();
                // Focus starts on OK once the window has loaded.
                ButtonOk.SetFocus();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Returns focus to the owner window, if any, once the popup has closed.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                if (Owner != null)
                {
                    Owner.Activate();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
    }
}
