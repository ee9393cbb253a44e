/*
 * Shows an error message under a given title, with a free-text box for additional information.
 * Ctrl+S, Ctrl+Enter, Escape and the OK button all run the same OK command, which stores the typed
 * text in Message and sets OK before closing. The caller reads those two properties after the
 * window closes.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaktionslogik für DeviceCheckErrorResultHandler.xaml
    /// </summary>
    public partial class DeviceCheckErrorResultHandler : Window
    {
        /// <summary>
        /// Used only to look up the translated texts for the label and the button.
        /// </summary>
        private Configuration _configuration;

        /// <summary>
        /// Stays false unless the OK command ran; closing the window any other way leaves OK false
        /// and Message null.
        /// </summary>
        public bool OK { get; private set; }
        public string Message { get; private set; }


        public void HandleCommandBindings()
        {
            var commandBindingOk = new CommandBinding(CommandOk, ButtonOk_Click);
            this.CommandBindings.Add(commandBindingOk);
            ButtonOk.Command = CommandOk;

            this.AddKeyGesture(Key.S, ModifierKeys.Control, CommandOk);
            this.AddKeyGesture(Key.Return, ModifierKeys.Control, CommandOk);
            // Escape is bound to OK as well, so it also keeps the typed text.
            this.AddKeyGesture(Key.Escape, ModifierKeys.None, CommandOk);
        }
        public RoutedCommand CommandOk = new RoutedCommand();


        public DeviceCheckErrorResultHandler(Configuration configuration, string message, string title)
        {
            InitializeComponent();

            this._configuration = configuration;

            // The message and title are shown as given; only the label and the button are
            // translated.
            TextBlockErrorMessage.Text = message;
            this.Title = title;

            this.HandleCommandBindings();

            this.TranslateControls();
        }

        private void TranslateControls()
        {
            LabelAdditionalInformation.Content = _configuration.TranslationCollection.GetTranslation("FormAdditionalInformation");

            ButtonOk.Text = _configuration.TranslationCollection.GetTranslation("ButtonOK");
        }

        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Message = TextBoxAdditionalInformation.Text;

                OK = true;

                this.Close();
            }
            catch (System.Exception exc)
            {
                exc.Log();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                IxriNo.Visuals.Resources.SplashScreenFactory.StopSplashScreen();

                this.Activate();

                // Focus starts on the OK button rather than on the text box.
                ButtonOk.SetFocus();
            }
            catch (System.Exception exc)
            {
                exc.Log();
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Gives focus back to the owning window, if there is one.
                if (this.Owner != null)
                {
                    this.Owner.Activate();
                }
            }
            catch (System.Exception exc)
            {
                exc.Log();
            }
        }
    }
}
