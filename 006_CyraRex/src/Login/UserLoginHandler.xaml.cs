/*
 * Shows a login window where the user picks an authentication mode and enters credentials, and on
 * success exposes the logged-in user and an open session. The constructor fills the labels from
 * the translation collection, loads the authentication choices and preselects the one that
 * LoginHandler reads back. In domain mode the user name is taken from the current Windows
 * identity. The login click validates the form, initializes the user through StartUpController,
 * switches to the user's own configuration when there is one, and then opens a session. Only a
 * successful session marks the window as saved and closes it; closing it any other way shuts the
 * application down.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Initialize;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Text;
using System.Security.Principal;

#pragma warning disable 1591

namespace CyraRex.Login
{
    public partial class UserLoginHandler : Window
    {
        /// <summary>
        /// Set to true just before Close on a successful login, so that Window_Closing can tell a
        /// completed login from the user dismissing the window.
        /// </summary>
        private bool _saved;
        private DataCollection _dataCollection;
        public PersonUser User { get; private set; }
        /// <summary>
        /// Stays null until a session is opened, and the window closes only once it is non-null.
        /// </summary>
        public Session Session { get; private set; }

        public UserLoginHandler(DataCollection dataCollection)
        {
            InitializeComponent();
            _dataCollection = dataCollection;
            Translate();
            RefreshComboBox();
            // Focus goes to the first empty field. RefreshComboBox runs first because in domain
            // mode it has already filled the user name, which moves focus to the password box.
            if (String.IsNullOrEmpty(TextBoxUserName.Text)) TextBoxUserName.Focus();
            else if (String.IsNullOrEmpty(TextBoxUserPassword.Password)) TextBoxUserPassword.Focus();
        }

        private void Translate()
        {
            Title = _dataCollection.Configuration.TranslationCollection.GetTranslation("TitleLogin");
            LabelVersion.Content = String.Format("{0} ({1})", AppDataFiles.VERSION_NAME, AppDataFiles.VERSION_DATE);
            LabelCopyright.Content = String.Format("© {0} {1}", DateTime.Now.Year, AppDataFiles.DISTRIBUTOR);
            LabelUserName.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormUsername");
            LabelUserPasswowrd.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormPassword");
            ComboBoxAuthentication.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipAuthentication");
            ButtonLogin.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonLogin");
        }

        private void RefreshComboBox()
        {
            ComboBoxAuthentication.ItemsSource =
                StaticTranslatableEnumCollection<Authentication>.GetObjects(null);
            // The mode read by LoginHandler becomes the preselected entry, and
            // UpdateUIAuthentication then syncs the user name field with it.
            ComboBoxAuthentication.SelectedItem = LoginHandler.ReadAuthenticationFile();
            UpdateUIAuthentication();
        }

        private void UpdateUIAuthentication()
        {
            // Domain mode fills the name with the current Windows account. Any other mode, or no
            // selection at all, clears the field, so switching modes discards a typed name.
            if (ComboBoxAuthentication.SelectedItem != null &&
                ((Authentication)ComboBoxAuthentication.SelectedItem).NumericValue == Authentication.AuthenticationDomain)
            {
                TextBoxUserName.Text = WindowsIdentity.GetCurrent().Name;
            }
            else
                TextBoxUserName.Clear();
        }

        private void ComboBoxAuthentication_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateUIAuthentication();
        }

        private void ButtonLogin_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                string errorMessage = String.Empty;
                // FormIsValid writes its messages back into errorMessage, so they are shown below
                // even when validation fails.
                if (FormIsValid(ref errorMessage))
                {
                    bool saveUserName = false;
                    bool adminLogin = false;
                    bool serviceLogin = false;
                    if (_dataCollection.Client != null)
                    {
                        // errorMessage is passed by ref, so this call may add text to it. A null
                        // User skips the session step and leaves the window open.
                        User = StartUpController.InitializeUser(_dataCollection.Configuration, _dataCollection.Client, _dataCollection.Configuration.TranslationCollection, ref errorMessage, (Authentication)ComboBoxAuthentication.SelectedItem, TextBoxUserName.Text, TextBoxUserPassword.Password, true, saveUserName, true, true);
                        if (User != null)
                        {
                            if (User.UserConfiguration != null)
                            {
                                // This step runs while _dataCollection still holds the previous
                                // configuration. After it, the user's configuration replaces it
                                // and is pushed into the model, and the language is compared
                                // against the new translations.
                                LoginHandler.SetConfiguration(_dataCollection.Configuration, User);
                                _dataCollection.Configuration = User.UserConfiguration;
                                StartUpController.InitializeConfigurationInModel(
                                    _dataCollection.Configuration, _dataCollection.IxriNoSettings);
                                TranslationController.CompareLanguage(_dataCollection.Configuration.TranslationCollection, _dataCollection);
                                
                            }
                            // A session is opened only when none exists yet and the client allows
                            // one. Otherwise the session error text is appended.
                            if (Session == null &&
                                SessionController.NewSessionIsPossible(_dataCollection.Client))
                            {
                                Session =
                                    SessionController.OpenNewSession(
                                        _dataCollection.Client, User, _dataCollection.Configuration.Identifier);
                            }
                            else
                            {
                                errorMessage += _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageSessionError");
                            }
                            if (Session != null)
                            {
                                // This must precede Close, because Window_Closing shuts the
                                // application down whenever _saved is still false.
                                _saved = true;
                                Close();
                            }
                        }
                    }
                }
                // Once shown, the error grid is not hidden again here; later clicks only replace
                // its text.
                if (!String.IsNullOrEmpty(errorMessage))
                {
                    GridErrorMessage.Visibility = Visibility.Visible;
                    TextBlockErrorMessage.Text = errorMessage;
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and the window stays open for another attempt.
                ex.Log(null);
            }
        }

        private bool FormIsValid(ref string errorMessage)
        {
            var valid = true;
            // Starting from the incoming text keeps earlier messages; each new one is added as its
            // own line.
            var sb = new StringBuilder(errorMessage);
            if (ComboBoxAuthentication.SelectedItem == null)
            {
                valid = false;
                sb.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidAuthentication"));
            }
            else
            {
                // Basic mode needs both a name and a password, and each missing one adds its own
                // line, so two empty fields give two messages. Domain mode needs only the
                // selection. Any other value matches no case and counts as valid.
                switch (((Authentication) ComboBoxAuthentication.SelectedItem).NumericValue)
                {
                    case Authentication.AuthenticationBasic:
                        if (String.IsNullOrEmpty(TextBoxUserName.Text))
                        {
                            valid = false;
                            sb.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidUsername"));
                        }
                        if (String.IsNullOrEmpty(TextBoxUserPassword.Password))
                        {
                            valid = false;
                            sb.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidPassword"));
                        }
                        break;
                    case Authentication.AuthenticationDomain:
                        break;
                }
            }
            errorMessage = sb.ToString();
            return valid;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // This is reached when the user closes the window without logging in, and it ends
                // the application with exit code 0.
                if (!_saved) Application.Current.Shutdown(0);
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }
    }
}
