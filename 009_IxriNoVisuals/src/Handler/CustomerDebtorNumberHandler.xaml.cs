/*
 * Shows a dialog that collects one debtor number, checks it against the RequireAccountNumber
 * setting, and hands it to the caller through DebtorNumber and Saved. The constructor loads the
 * controls, stores the data collection, translates the labels and wires the Save and Cancel
 * commands, in that order. Both paths end in Close, so the caller must read Saved after the window
 * closes to tell a save from a cancel.
 */
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using System;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaktionslogik für CustomerDebtorNumberHandler.xaml
    /// </summary>
    public partial class CustomerDebtorNumberHandler : Window
    {
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        private IxriNo.DataWarehouse.DataCollection _dataCollection;
        /// <summary>
        /// Only set to true after validation passes in ButtonSave_Click. Cancel, Escape or the
        /// window's close box all leave it false.
        /// </summary>
        public bool Saved { get; private set; }
        /// <summary>
        /// Stays null until a successful save. It can be an empty string when RequireAccountNumber
        /// is off.
        /// </summary>
        public string DebtorNumber { get; private set; }

        public CustomerDebtorNumberHandler(IxriNo.DataWarehouse.DataCollection dataCollection)
        {
            Initialize(dataCollection);
        }

        private void Initialize(IxriNo.DataWarehouse.DataCollection dataCollection)
        {
            // Must run first, because TranslateControls and HandleCommandBindings both use the
            // named controls it creates.
            InitializeComponent();
            _dataCollection = dataCollection;
            TranslateControls();
            HandleCommandBindings();
        }

        /// <summary>
        /// Each call adds another pair of CommandBindings; the constructor already calls it once.
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBinding commBinding = new CommandBinding(CommandSave, ButtonSave_Click);
            this.CommandBindings.Add(commBinding);
            ButtonSave.Command = CommandSave;

            CommandBinding cancelBinding = new CommandBinding(CommandCancel, ButtonCancel_Click);
            this.CommandBindings.Add(cancelBinding);
            ButtonCancel.Command = CommandCancel;

            // Ctrl+Return goes to the save command and plain Escape goes to cancel, so the
            // keyboard takes the same validated path as the buttons.
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void TranslateControls()
        {
            ControlTranslator translator = ControlTranslator.Instance(_dataCollection);
            this.Title = translator.TranslateCode("TitleDebtorNumber");
            translator.TranslateLabel(LabelDebtorNumber, "FormDebtorsNumber");
            translator.TranslateButton(ButtonSave, "ButtonSave");
            translator.TranslateButton(ButtonCancel, "ButtonCancel");
        }

        /// <summary>
        /// Collects one line per failed rule into errorMessage. The only rule is a non-empty debtor
        /// number when the setting requires one, and whitespace-only text passes that check.
        /// </summary>
        private bool IsValid(ref string errorMessage)
        {
            bool result = true;
            StringBuilder builder = new StringBuilder();
            if (_dataCollection.IxriNoSettings.RequireAccountNumber)
            {
                if (String.IsNullOrEmpty(this.TextBoxDebtorNumber.Text))
                {
                    builder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidDebtorNumber"));
                    result = false;
                }
            }
            // Always overwrites the caller's string; it is empty when no rule failed.
            errorMessage = builder.ToString();
            return result;
        }

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string sErrorMessage = null;
                if (IsValid(ref sErrorMessage))
                {
                    this.DebtorNumber = this.TextBoxDebtorNumber.Text;
                    Saved = true;
                    this.Close();
                }
                else
                {
                    // The window stays open after the popup, so the user can correct the entry and
                    // save again.
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, sErrorMessage, false);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, which leaves the dialog open.
                DataWarehouse.Controller.ExceptionLog.Log(ex);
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
                DataWarehouse.Controller.ExceptionLog.Log(ex);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {

                this.Activate();
            }
            catch (Exception ex)
            {
                DataWarehouse.Controller.ExceptionLog.Log(ex);
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Owner is null when the caller did not assign one, so no window is activated
                // then.
                if (Owner != null)
                {
                    Owner.Activate();
                }
            }
            catch (Exception ex)
            {
                DataWarehouse.Controller.ExceptionLog.Log(ex);
            }
        }
    }
}
