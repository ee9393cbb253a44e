/*
 * Lets the signed-in user change their own password in a window. The constructor takes the shared
 * data collection and its translator, wires the Save and Cancel commands to their buttons and
 * translates the visible text. Save checks the old password against the stored hash, requires the
 * two new entries to match and be non-empty, and asks for confirmation. It then writes the new
 * hash to the current user and the matching user entry, and stores it. Both button handlers log
 * any exception instead of letting it leave the window.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using System;
using System.Windows;
using System.Windows.Input;

namespace CyraRex.Handler
{
    public partial class PasswordChangingHandler : Window
    {
        private DataCollection _dataCollection;
        private ControlTranslator _controlTranslator;

        /// <summary>
        /// Each command is tied to its button and handler in HandleCommandBindings, so the buttons
        /// act through the window's command bindings.
        /// </summary>
        public RoutedCommand SaveEvent = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();

        public PasswordChangingHandler()
        {
            InitializeComponent();
            _dataCollection = DataCollection.CurrentInstance;
            _controlTranslator = ControlTranslator.Instance(_dataCollection);

            // CurrentUser must already be set when the window is built, since both the title and
            // Save read it.
            Title = _dataCollection.CurrentUser.Username;

            HandleCommandBindings();
            HandleTranslations();
        }

        private void HandleCommandBindings()
        {
            CommandBinding saveCommandBinding = new CommandBinding(SaveEvent, SaveButton_Click);
            this.CommandBindings.Add(saveCommandBinding);
            this.SaveButton.Command = SaveEvent;

            CommandBinding cancelCommandBinding = new CommandBinding(CommandCancel, CancelButton_Click);
            this.CommandBindings.Add(cancelCommandBinding);
            this.CancelButton.Command = CommandCancel;
        }
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The window closes only when Save reports success; a validation error or a
                // declined confirmation keeps it open for another try.
                if (Save())
                {
                    Close();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        private void CancelButton_Click(object sender, RoutedEventArgs e)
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

        private void HandleTranslations()
        {
            _controlTranslator.TranslateLabel(LabelOldPassword, "OldPassword");
            _controlTranslator.TranslateLabel(LabelNewPassword, "NewPassword");
            _controlTranslator.TranslateLabel(LabelNew2Password, "ConfirmNewPassword");

            _controlTranslator.TranslateButton(SaveButton, "ButtonSave");
            _controlTranslator.TranslateButton(CancelButton, "ButtonCancel");
        }

        private bool Save()
        {
            bool success = false;
            // The typed old password is hashed and compared with the stored hash, so only hashes
            // are ever compared or saved.
            if (UserController.HashPassword(TextBoxOldPassword.Password) == _dataCollection.CurrentUser.Password)
            {
                if (TextBoxNewPassword.Password == TextBoxNew2Password.Password)
                {
                    if (!string.IsNullOrEmpty(TextBoxNewPassword.Password))
                    {
                        // Only a Yes answer saves; any other result leaves success false.
                        if (PopupControls.YesNoDialogue(this, _dataCollection.Configuration, _controlTranslator.TranslateCode("PopupChangePassword"), _controlTranslator.TranslateCode("LabelPassword"), MessageBoxResult.None) == MessageBoxResult.Yes)
                        {
                            _dataCollection.CurrentUser.Password = UserController.HashPassword(TextBoxNewPassword.Password);
                            // The same hash goes into the PersonUser entry found by the user's
                            // Hashcode, keeping that collection in step with CurrentUser.
                            _dataCollection.PersonUser[_dataCollection.CurrentUser.Hashcode].Password = _dataCollection.CurrentUser.Password;
                            // Only CurrentUser is handed to storage; the PersonUser entry was
                            // updated in memory above.
                            StoringProcessor.HandleStorable(_dataCollection.CurrentUser);
                            success = true;
                        }
                    }
                    else
                    {
                        PopupControls.ShowValidationErrorPopup(this, _dataCollection, _controlTranslator.TranslateCode("ErrorMessagePasswordRequired"));
                    }
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, _controlTranslator.TranslateCode("ErrorMessagePasswordsNotMatch"));
                }
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, _controlTranslator.TranslateCode("ErrorMessageInvalidCurrentPassword"));
            }
            return success;
        }
    }
}
