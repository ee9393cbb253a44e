/*
 * A small dialog edits one number through a getter, a setter and an optional validator supplied by
 * the caller, either as an integer or as a decimal. The constructor overload decides the mode. The
 * matching Initialize stores the delegates, shows one of the two numeric controls and sets its
 * bounds and starting value; the shared Initialize then sets the title, label and buttons. Save
 * validates the shown value and hands it to the setter. When a storable was supplied, Save also
 * marks it changed, adds it to the current data collection if it is not stored yet and passes it
 * to StoringProcessor. Closing without saving can ask the user whether to save first.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.Windows;
namespace IxriNo.Visuals.Handler
{
    public partial class SimpleNumberHandler : Window {

        /// <summary>
        /// Set by the save button and by the closing question. Window_Closing checks it so the user
        /// is not asked again after a successful save.
        /// </summary>
        public Boolean Saved { get; private set; }

        /// <summary>
        /// Optional. When it is null, Save only calls the setter, nothing is handed to
        /// StoringProcessor and the closing question is never shown.
        /// </summary>
        private IStorableBase _storable;

        /// <summary>
        /// Decides which control, setter and validator Save uses; the delegates of the other mode
        /// stay null.
        /// </summary>
        private Boolean _intMode;
        private Action<Int32> _setterInt;
        private Func<Int32, Boolean> _validateInt;

        private Action<Decimal> _setterDecimal;
        private Func<Decimal, Boolean> _validateDecimal;

        public SimpleNumberHandler(String handlerTitle, String labelText, Func<Int32> getter, Action<Int32> setter, Func<Int32, Boolean> validate = null, Int32 minValue = 0, Int32 maxValue = Int32.MaxValue) {
            // InitializeComponent must run before Initialize, which works on the named numeric
            // controls and buttons.
            InitializeComponent();

            Initialize(handlerTitle, labelText, null, getter, setter, validate, minValue, maxValue);
        }

        public SimpleNumberHandler(String handlerTitle, String labelText, IStorableBase storable, Func<Int32> getter, Action<Int32> setter, Func<Int32, Boolean> validate = null, Int32 minValue = 0, Int32 maxValue = Int32.MaxValue) {
            InitializeComponent();

            Initialize(handlerTitle, labelText, storable, getter, setter, validate, minValue, maxValue);
        }

        private void Initialize(String handlerTitle, String labelText, IStorableBase storable, Func<Int32> getter, Action<Int32> setter, Func<Int32, Boolean> validate, Int32 minValue = 0, Int32 maxValue = Int32.MaxValue) {
            _storable = storable;

            _intMode = true;
            _setterInt = setter;
            _validateInt = validate;

            NumericUpDownInt.Visibility = Visibility.Visible;
            // Both controls stay in the window and the unused one is only hidden. Save therefore
            // reads from the control that matches _intMode.
            NumericUpDownDecimal.Visibility = Visibility.Hidden;

            NumericUpDownInt.MinValue = minValue;
            NumericUpDownInt.MaxValue = maxValue;
            // Without a getter the field starts at 0, which is also the default minValue.
            NumericUpDownInt.Value = getter != null ? getter() : 0;
            NumericUpDownInt.TextBox.SelectAll();
            NumericUpDownInt.Focus();

            Initialize(handlerTitle, labelText, storable);
        }

        public SimpleNumberHandler(String handlerTitle, String labelText, Func<Decimal> getter, Action<Decimal> setter, Func<Decimal, Boolean> validate = null, Decimal minValue = 0, Decimal maxValue = Decimal.MaxValue, Int32? decimals = null) {
            InitializeComponent();

            Initialize(handlerTitle, labelText, null, getter, setter, validate, minValue, maxValue, decimals);
        }

        public SimpleNumberHandler(String handlerTitle, String labelText, IStorableBase storable, Func<Decimal> getter, Action<Decimal> setter, Func<Decimal, Boolean> validate = null, Decimal minValue = 0, Decimal maxValue = Decimal.MaxValue, Int32? decimals = null) {
            InitializeComponent();

            Initialize(handlerTitle, labelText, storable, getter, setter, validate, minValue, maxValue, decimals);
        }

        private void Initialize(String handlerTitle, String labelText, IStorableBase storable, Func<Decimal> getter, Action<Decimal> setter, Func<Decimal, Boolean> validate, Decimal minValue, Decimal maxValue, Int32? decimals) {
            _storable = storable;

            _intMode = false;
            _setterDecimal = setter;
            _validateDecimal = validate;

            NumericUpDownInt.Visibility = Visibility.Hidden;
            NumericUpDownDecimal.Visibility = Visibility.Visible;

            NumericUpDownDecimal.MinValue = minValue;
            NumericUpDownDecimal.MaxValue = maxValue;
            // An explicit decimals argument takes precedence. Otherwise the precision comes from
            // the shared DefaultDecimals setting, so dialogs opened without the argument show the
            // same number of places.
            if (decimals.HasValue)
            {
                NumericUpDownDecimal.Decimals = decimals.Value;
            }
            else
            {
                NumericUpDownDecimal.Decimals = DataCollection.CurrentInstance.IxriNoSettings.DefaultDecimals;
            }
            // As in the integer path, the getter value is written into the field before the text
            // is selected.
            NumericUpDownDecimal.Value = getter != null ? getter() : 0m;
            NumericUpDownDecimal.TextBox.SelectAll();
            NumericUpDownDecimal.Focus();

            Initialize(handlerTitle, labelText, storable);
        }

        private void Initialize(String handlerTitle, String labelText, IStorableBase storable) {
            TranslateControls(handlerTitle, labelText);

            // IsDefault lets Enter trigger the save button and IsCancel lets Escape trigger the
            // cancel button, without extra key bindings.
            ButtonSave.IsDefault = true;
            ButtonCancel.IsCancel = true;
        }

        public void TranslateControls(String handlerTitle, String labelText) {
            ControlTranslator controlTranslator = ControlTranslator.Instance(DataCollection.CurrentInstance);

            Title = handlerTitle;

            LabelName.Content = labelText;

            controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
        }

        public Boolean Save() {
            if (_intMode) {
                // A missing validator accepts any value. A validator that returns false keeps the
                // window open.
                if (_validateInt == null || _validateInt(NumericUpDownInt.Value)) {
                    if (_setterInt != null) {
                        _setterInt(NumericUpDownInt.Value);
                    }

                    if (_storable != null) {
                        _storable.HasChanged = true;

                        // A storable that is not stored yet is first added to the current
                        // collection; stored and new storables are then both handed to
                        // StoringProcessor.
                        if (!_storable.IsStored) {
                            DataCollection.CurrentInstance.AddUnique(_storable);
                        }

                        StoringProcessor.HandleStorable(_storable);
                    }

                    return true;
                } else {
                    // On rejection the text is selected again, so the user can type a new value
                    // straight away.
                    NumericUpDownInt.TextBox.SelectAll();
                    NumericUpDownInt.TextBox.Focus();

                    return false;
                }
            } else {
                if (_validateDecimal == null || _validateDecimal(NumericUpDownDecimal.Value)) {
                    if (_setterDecimal != null) {
                        _setterDecimal(NumericUpDownDecimal.Value);
                    }

                    if (_storable != null) {
                        _storable.HasChanged = true;

                        if (!_storable.IsStored) {
                            DataCollection.CurrentInstance.AddUnique(_storable);
                        }

                        StoringProcessor.HandleStorable(_storable);
                    }

                    return true;
                } else {
                    NumericUpDownDecimal.TextBox.SelectAll();
                    NumericUpDownDecimal.TextBox.Focus();

                    return false;
                }
            }
        }

        private void ButtonSave_Click(object sender, RoutedEventArgs e) {
            try {
                // The window closes only when Save returns true. A rejected value leaves it open
                // with Saved false.
                Saved = Save();

                if (Saved) {
                    Close();
                }
            } catch (Exception exception) {
                exception.Log(null);
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e) {
            try {
                Close();
            } catch (Exception exception) {
                exception.Log(null);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            try {
                IxriNo.Visuals.Resources.SplashScreenFactory.StopSplashScreen();
                Activate();
            } catch (Exception exception) {
                exception.Log(null);
            }
        }

        private void Window_Closed(object sender, EventArgs e) {
            try {
                if (Owner != null) {
                    Owner.Activate();
                }
            } catch (Exception exception) {
                exception.Log(null);
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            try {
                // The question appears only when the save button is enabled, a storable was given
                // and the current user has the ShowSaveQuestionOnClosing setting on. It is skipped
                // once Saved is true, as after a successful save button click.
                if (ButtonSave.IsEnabled && _storable != null && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing) {
                    if(!Saved)
                    { 
                        MessageBoxResult answer = PopupControls.YesNoCancelDialogue(this, DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                    
                        // Yes saves and closes, or keeps the window open if validation fails. No
                        // closes without saving. Cancel keeps the window open.
                        if (answer == MessageBoxResult.Yes) {
                            if (Save()) {
                                Saved = true;
                            }
                            else {
                                e.Cancel = true;
                            }
                        }
                        else if (answer == MessageBoxResult.Cancel) {
                            e.Cancel = true;
                        }
                    }
                }
            } catch (Exception exception) {
                exception.Log(null);
            }
        }

    }
}
