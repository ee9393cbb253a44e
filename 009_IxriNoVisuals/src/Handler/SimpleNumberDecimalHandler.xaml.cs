/*
 * A small dialog that edits one decimal value through getter and setter delegates supplied by the
 * caller, and can optionally mark and store a related storable afterwards. Initialize sets the
 * numeric box's range, decimal places and starting value. Save runs the optional validator, writes
 * the value through the setter and passes the storable to the storing pipeline. Save is reached
 * either from the save button or from the close prompt in Window_Closing, and Saved records
 * whether it succeeded, so the prompt is not shown again after a save.
 */
using System;
using System.ComponentModel;
using System.Windows;
using IxriNo.Visuals.Controller;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.Visuals.Buttons;
using System.Windows.Controls;
using IxriNo.Visuals.Resources;

namespace IxriNo.Visuals.Handler
{
    public partial class SimpleNumberDecimalHandler : Window
    {
        /// <summary>
        /// True only after Save succeeds, whether from the save button or from the closing prompt;
        /// callers can read it once the window has closed.
        /// </summary>
        public bool Saved { get; private set; }

        /// <summary>
        /// Null when the window is built by the constructor without a storable; in that case Save
        /// only calls the setter.
        /// </summary>
        private IStorableBase _storable;
        private Action<decimal> _setter;
        /// <summary>
        /// Optional; null means every value is accepted.
        /// </summary>
        private Func<decimal, bool> _validate;

        public SimpleNumberDecimalHandler(
            string handlerTitle,
            string labelText,
            Func<decimal> getter,
            Action<decimal> setter,
            Func<decimal, bool> validate = null,
            int decimals = -1,
            decimal minValue = 0,
            decimal maxValue = Int32.MaxValue)
        {

            InitializeComponent();
            // Passes a null storable, so saving through this constructor never touches
            // persistence.
            Initialize(handlerTitle, labelText, null, getter, setter, validate, decimals, minValue, maxValue);
        }

        public SimpleNumberDecimalHandler(
            string handlerTitle,
            string labelText,
            IStorableBase storable,
            Func<decimal> getter,
            Action<decimal> setter,
            Func<decimal, bool> validate = null,
            int decimals = -1,
            decimal minValue = 0,
            decimal maxValue = Int32.MaxValue)
        {
            InitializeComponent();
            Initialize(handlerTitle, labelText, storable, getter, setter, validate, decimals, minValue, maxValue);
        }

        private void Initialize(
            string handlerTitle,
            string labelText,
            IStorableBase storable,
            Func<decimal> getter,
            Action<decimal> setter,
            Func<decimal, bool> validate,
            int decimals,
            decimal minValue,
            decimal maxValue)
        {
            _storable = storable;
            _setter = setter;
            _validate = validate;

            TranslateControls(handlerTitle, labelText);

            NumericTextBox.MinValue = minValue;
            NumericTextBox.MaxValue = maxValue;
            // A negative decimals argument, including the default of -1, takes the number of
            // places from the application's DefaultDecimals setting; 0 or more is used as given,
            // so for example 2 shows two decimal places.
            if (decimals < 0)
            {
                NumericTextBox.Decimals = DataCollection.CurrentInstance.IxriNoSettings.DefaultDecimals;
            }
            else
            {
                NumericTextBox.Decimals = decimals;
            }
            // Without a getter the box starts at 0, which is also the default minimum.
            NumericTextBox.Value = getter != null ? getter() : 0;

            // Through WPF's default and cancel button flags, Enter triggers save and Escape
            // triggers cancel.
            ButtonSave.IsDefault = true;
            ButtonCancel.IsCancel = true;
        }

        public void TranslateControls(string handlerTitle, string labelText)
        {
            var translator = ControlTranslator.Instance(DataCollection.CurrentInstance);

            this.Title = handlerTitle;
            LabelName.Content = labelText;
            translator.TranslateButton(ButtonSave, "ButtonSave");
            translator.TranslateButton(ButtonCancel, "ButtonCancel");
        }

        public bool Save()
        {
            // The validator sees the box's current value; a false result skips the setter and puts
            // focus back on the box so the user can correct it.
            if (_validate == null || _validate(NumericTextBox.Value))
            {
                _setter?.Invoke(NumericTextBox.Value);

                if (_storable != null)
                {
                    _storable.HasChanged = true;
                    // A storable that is not yet stored is first registered with the current data
                    // collection; it is then passed to StoringProcessor with HasChanged set.
                    if (!_storable.IsStored)
                    {
                        DataCollection.CurrentInstance.AddUnique(_storable);
                    }
                    StoringProcessor.HandleStorable(_storable);
                }

                return true;
            }
            NumericTextBox.Focus();
            return false;
        }

        #region Control events

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Saved = Save();

                if (Saved)
                {
                    Close();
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
                // Closing still runs Window_Closing, so the cancel button can raise the save
                // prompt.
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
                // The splash screen is stopped once this dialog has loaded, and the dialog is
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
                if (Owner != null)
                {
                    // Returns focus to the owner window after the dialog has closed.
                    Owner.Activate();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // The prompt appears only when saving is possible, the current user has asked to
                // see the question, and nothing has been saved yet.
                if (ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing)
                {
                    if (!Saved)
                    {
                        MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));

                        // Yes saves and keeps the window open if Save fails; No closes without
                        // saving; Cancel keeps the window open.
                        if (result == MessageBoxResult.Yes)
                        {
                            if (Save())
                            {
                                Saved = true;
                            }
                            else
                            {
                                e.Cancel = true;
                            }
                        }
                        else if (result == MessageBoxResult.Cancel)
                        {
                            e.Cancel = true;
                        }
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
