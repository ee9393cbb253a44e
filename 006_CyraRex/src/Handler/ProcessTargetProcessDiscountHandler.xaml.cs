/*
 * A WPF dialog for editing one decimal discount value. The constructor shows the passed discount
 * in a text box, translates the labels and binds commands and shortcuts. Save parses the text into
 * TargetDiscount and sets the Saved flag. The caller reads Saved and TargetDiscount after the
 * window closes. Closing without saving can ask the user whether to save first, and can cancel the
 * close.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.Visuals;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using CyraRex.Buttons;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaktionslogik für ProcessTargetProcessDiscountHandler
    /// </summary>
    public partial class ProcessTargetProcessDiscountHandler : Window
    {
          #region Fields (4)

        /// <summary>
        /// These routed commands are bound in HandleCommandBindings to the button click handlers
        /// and to keyboard gestures.
        /// </summary>
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandSave = new RoutedCommand();

        private DataCollection _dataCollection;
        /// <summary>
        /// Set to true only after Save succeeds. Through Saved, the closing handler reads it to
        /// skip the save question, and the caller can read it too.
        /// </summary>
        private bool _saved;
        private bool _isInitialized;
        private decimal _total;

        #endregion Fields

          #region Properties (2)

        /// <summary>
        /// Gets Saved
        /// </summary>
        public bool Saved
        {
            get { return _saved; }
        }

        /// <summary>
        /// Starts as the discount passed to the constructor. Save replaces it only when parsing
        /// succeeds, so a failed save leaves the previous value in place.
        /// </summary>
        public decimal TargetDiscount { get; set; }

        #endregion Properties

          #region Constructors (1)

          /// <summary>
          /// constructor
          /// </summary>
        public ProcessTargetProcessDiscountHandler(DataCollection dataCollection, decimal discount, decimal total)
        {
            InitializeComponent();
            _dataCollection = dataCollection;
            this.TargetDiscount = discount;
            _total = total;
            TranslateControls(dataCollection);
            this.HandleCommandBindings();

            // The bounds passed are the full decimal range, so no limit narrower than decimal
            // itself is requested here.
            ValidationController.EnableTextBoxValidationDecimal(this.TextBoxTarget, Decimal.MinValue, Decimal.MaxValue);

            // The "N2" format uses the current culture, with two decimals and group separators;
            // for example, 1234.5 becomes "1,234.50" under en-US. Save parses the text back with
            // decimal.TryParse, which accepts group separators under its default number style.
            this.TextBoxTarget.Text = discount.ToString("N2");

            _isInitialized = true;
        }

        private void TranslateControls(DataCollection dataCollection)
        {
            CultureControls.InitializeCulture(dataCollection);
            ControlTranslator controlTranslator = ControlTranslator.Instance(dataCollection);
            controlTranslator.TranslateWindow(this, "ProcessDiscountHandler");
            controlTranslator.TranslateLabel(this.LabelTarget, "FormDiscount");
            controlTranslator.TranslateButton(this.ButtonSave, "ButtonSave");
            controlTranslator.TranslateButton(this.ButtonCancel, "ButtonCancel");
        }

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The window closes only when Save succeeds. On a parse failure, Save has already
                // shown a popup and the dialog stays open for correction.
                if (this.Save())
                {
                    _saved = true;
                    // Close raises Window_Closing. Because _saved is already true at that point,
                    // the save question is skipped, so the flag must be set before this call.
                    this.Close();
                }
            }
            catch (Exception ex)
            {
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

        /// <summary>
        /// Parses the text box with the current culture. On success it stores the value in
        /// TargetDiscount and returns true. Otherwise it shows a validation popup and returns
        /// false.
        /// </summary>
        private bool Save()
        {
            string reason = string.Empty;
            bool result = false;

            decimal targetDiscount = 0;
            if (decimal.TryParse(this.TextBoxTarget.Text, out targetDiscount))
            {
                this.TargetDiscount = targetDiscount;
                result = true;
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, reason);
            }

            return result;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Once the window has loaded, the splash screen is stopped and this dialog is
                // brought to the front.
                SplashScreenFactory.StopSplashScreen(true);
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
                // Focus returns to the owning window. The null check covers dialogs shown without
                // an owner.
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

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // The question is asked only when the save button is enabled, the current user has
                // save questions turned on, and nothing has been saved yet. Yes saves first, No
                // closes without saving, and Cancel keeps the dialog open.
                if (ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !this.Saved)
                {
                    MessageBoxResult messageboxResult = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                    if (messageboxResult == MessageBoxResult.Yes)
                    {
                        if (this.Save())
                        {
                            _saved = true;
                        }
                        else
                        {
                            // The close is cancelled when the value is invalid, so the user can
                            // fix the input instead of losing it.
                            e.Cancel = true;
                        }
                    }
                    else if (messageboxResult == MessageBoxResult.Cancel)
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

        #region keyboard
        private void HandleCommandBindings()
        {
            // Buttons and key gestures share the same commands, so Ctrl+S and Ctrl+Enter run
            // ButtonSave_Click and Escape runs ButtonCancel_Click.
            CommandBinding cmdBindingSave = new CommandBinding(CommandSave, ButtonSave_Click);
            this.CommandBindings.Add(cmdBindingSave);
            ButtonSave.Command = CommandSave;

            CommandBinding cmdBindingCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            this.CommandBindings.Add(cmdBindingCancel);
            ButtonCancel.Command = CommandCancel;

            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }
        #endregion
        #endregion Constructors
    }
}
