using System.Text;
using System.Windows;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Initialize;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Translation;

namespace CyraRex.Login
{
    /// <summary>
    /// Represents a user control containing the interface for inserting a MySqlConnectionData
    /// object.
    /// </summary>
    public partial class MySqlConnectionDataUserControl
    {
        #region Properties

        /// <summary>
        /// Contains the connection data for a MySqlConnection.
        /// </summary>
        public MySqlConnectionData MySqlConnection { get; private set; }

        #endregion

        #region Fields

        /// <summary>
        /// Contains all the translations for controls in this UserControl.
        /// </summary>
        private TranslationCollection _translationCollection;

        /// <summary>
        /// Contains the path to a directory where the exception file for this form can be saved in
        /// the case of an error.
        /// </summary>
        private string _errorLogPath;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="MySqlConnectionDataUserControl"/> class.
        /// </summary>
        public MySqlConnectionDataUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes the current instance of this object.
        /// </summary>
        /// <param name="translationCollection">Contains all translations for controls on this
        /// form.</param>
        /// <param name="errorLogPath">Contains the path to the exception file.</param>
        public void Initialize(TranslationCollection translationCollection, string errorLogPath)
        {
            // Both fields must be set before TranslateControls runs, because it reads the
            // translation collection. FormIsValid also reads it, so Initialize must be called
            // before validation.
            _errorLogPath = errorLogPath;
            _translationCollection = translationCollection;
            TranslateControls();

            // Validation is attached before the default port is written, so the default passes
            // through the same numeric filter as typed input.
            ValidationController.EnableTextBoxValidationPositiveNumeric(TextBoxMySqlPort);
            TextBoxMySqlPort.Text = "3306";
        }

        /// <summary>
        /// Translates the controls on this form.
        /// </summary>
        private void TranslateControls()
        {
            LabelMySqlServer.Content =
                _translationCollection.GetTranslation("FormServer");
            LabelMySqlDatabase.Content =
                _translationCollection.GetTranslation("FormDatabase");
            LabelMySqlUser.Content =
                _translationCollection.GetTranslation("FormUsername");
            LabelMySqlPassword.Content =
                _translationCollection.GetTranslation("FormPassword");
            LabelMySqlEnableSsl.Content =
                _translationCollection.GetTranslation("FormEnableSsl");
            LabelMySqlSslCaCert.Content =
                _translationCollection.GetTranslation("FormSslCaCert");
            LabelMySqlSslClientCert.Content =
                _translationCollection.GetTranslation("FormSslClientCert");
            LabelMySqlSslClientKey.Content =
                _translationCollection.GetTranslation("FormSslClientKey");
        }

        /// <summary>
        /// Augments the form using a MySqlConnection.
        /// </summary>
        /// <param name="mySqlConnection">Contains the connection data.</param>
        public void AugmentForm(MySqlConnectionData mySqlConnection)
        {
            // A null argument leaves the form as Initialize set it: empty fields and port 3306.
            if (mySqlConnection != null)
            {
                TextBoxMySqlServer.Text = mySqlConnection.Server;
                // A null or empty stored port falls back to 3306 instead of leaving the box empty,
                // which would make FormIsValid reject the server entry.
                TextBoxMySqlPort.Text = !string.IsNullOrEmpty(mySqlConnection.Port)
                    ? mySqlConnection.Port : "3306";
                TextBoxMySqlDatabase.Text = mySqlConnection.Database;
                TextBoxMySqlUser.Text = mySqlConnection.User;
                TextBoxMySqlPassword.Password = mySqlConnection.Password;
                CheckBoxMySqlEnableSsl.IsChecked = mySqlConnection.UseSsl;
                TextBoxMySqlSslCaCert.Text = mySqlConnection.SslCaCertFilePath;
                TextBoxMySqlSslClientCert.Text = mySqlConnection.SslClientCertFilePath;
                TextBoxMySqlSslClientKey.Text = mySqlConnection.SslClientKeyFilePath;
            }
        }

        /// <summary>
        /// Event triggered when the select button for the ssl ca certificate is clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event
        /// data.</param>
        private void ButtonSelectMySqlSslCaCert_Click(object sender, RoutedEventArgs e)
        {
            // Any exception from building or showing the dialog is handed to ExceptionLog together
            // with the error log path, and it is not rethrown. The text box keeps its previous
            // value in that case.
            try
            {
                // The filter lists only .pem files, and the chosen full path is stored as is.
                System.Windows.Forms.OpenFileDialog eFileDialog = new System.Windows.Forms.OpenFileDialog
                {
                    Filter = "PEM (*.pem)|*.pem"
                };

                // Only a confirmed selection replaces the path. Cancelling keeps whatever was
                // already in the text box.
                if (eFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    TextBoxMySqlSslCaCert.Text = eFileDialog.FileName;
                }
            }
            catch (System.Exception exception)
            {
                // ReSharper disable once ObjectCreationAsStatement
                new ExceptionLog(exception.ToString(), _errorLogPath, null);
            }
        }

        /// <summary>
        /// Event triggered when the select button for the ssl client certificate is clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event
        /// data.</param>
        private void ButtonSelectMySqlSslClientCert_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Windows.Forms.OpenFileDialog eFileDialog = new System.Windows.Forms.OpenFileDialog
                {
                    Filter = "PEM (*.pem)|*.pem"
                };

                if (eFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    TextBoxMySqlSslClientCert.Text = eFileDialog.FileName;
                }
            }
            catch (System.Exception exception)
            {
                // ReSharper disable once ObjectCreationAsStatement
                new ExceptionLog(exception.ToString(), _errorLogPath, null);
            }
        }

        /// <summary>
        /// Event triggered when the select button for the ssl client key is clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event
        /// data.</param>
        private void ButtonSelectMySqlSslClientKey_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Windows.Forms.OpenFileDialog eFileDialog = new System.Windows.Forms.OpenFileDialog
                {
                    Filter = "PEM (*.pem)|*.pem"
                };

                if (eFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    TextBoxMySqlSslClientKey.Text = eFileDialog.FileName;
                }
            }
            catch (System.Exception exception)
            {
                // ReSharper disable once ObjectCreationAsStatement
                new ExceptionLog(exception.ToString(), _errorLogPath, null);
            }
        }

        /// <summary>
        /// Determines if the current form has inserted all the data for a valid entry.
        /// </summary>
        /// <param name="builder">Contains the error message.</param>
        /// <param name="prefix">An optional prefix to apply to the error message string.</param>
        /// <returns>True if all the data has been inserted.</returns>
        public bool FormIsValid(ref StringBuilder builder, string prefix = "")
        {
            // Every check runs even after one fails, so the builder collects one line per missing
            // entry rather than stopping at the first. The builder must not be null whenever a
            // check fails.
            bool returnValue = true;

            // A missing server or port produces a single shared message. With both missing, still
            // only one line is added.
            if (string.IsNullOrEmpty(TextBoxMySqlServer.Text) ||
                string.IsNullOrEmpty(TextBoxMySqlPort.Text))
            {
                returnValue = false;
                
                // When a prefix is given, it is written before each message line. For example,
                // "MySQL: " with two failures yields two lines that both start with "MySQL: ".
                if (!string.IsNullOrEmpty(prefix))
                {
                    builder.Append(prefix);
                }
                
                builder.AppendLine(_translationCollection.GetTranslation("ErrorMessageInvalidMySqlServer"));
            }

            if (string.IsNullOrEmpty(TextBoxMySqlDatabase.Text))
            {
                returnValue = false;
                
                if (!string.IsNullOrEmpty(prefix))
                {
                    builder.Append(prefix);
                }
                
                builder.AppendLine(_translationCollection.GetTranslation("ErrorMessageInvalidMySqlDatabase"));
            }

            if (string.IsNullOrEmpty(TextBoxMySqlUser.Text))
            {
                returnValue = false;
                
                if (!string.IsNullOrEmpty(prefix))
                {
                    builder.Append(prefix);
                }
                
                builder.AppendLine(_translationCollection.GetTranslation("ErrorMessageInvalidMySqlUser"));
            }

            // The certificate and key paths are required only while SSL is ticked. An
            // indeterminate checkbox counts as unticked. Paths are checked for presence only, not
            // for whether the file exists.
            if (CheckBoxMySqlEnableSsl.IsChecked.GetValueOrDefault() &&
                string.IsNullOrEmpty(TextBoxMySqlSslCaCert.Text))
            {
                returnValue = false;
                
                if (!string.IsNullOrEmpty(prefix))
                {
                    builder.Append(prefix);
                }
                
                builder.AppendLine(_translationCollection.GetTranslation("ErrorMessageInvalidMySqlSslCaCert"));
            }

            if (CheckBoxMySqlEnableSsl.IsChecked.GetValueOrDefault() &&
                string.IsNullOrEmpty(TextBoxMySqlSslClientCert.Text))
            {
                returnValue = false;
                
                if (!string.IsNullOrEmpty(prefix))
                {
                    builder.Append(prefix);
                }
                
                builder.AppendLine(_translationCollection.GetTranslation("ErrorMessageInvalidMySqlSslClientCert"));
            }

            if (CheckBoxMySqlEnableSsl.IsChecked.GetValueOrDefault() &&
                string.IsNullOrEmpty(TextBoxMySqlSslClientKey.Text))
            {
                returnValue = false;
                
                if (!string.IsNullOrEmpty(prefix))
                {
                    builder.Append(prefix);
                }
                
                builder.AppendLine(_translationCollection.GetTranslation("ErrorMessageInvalidMySqlSslClientKey"));
            }

            // Only run a connection check if the mysql configuration is otherwise okay because the test
            // will attempt to connect on a MySqlConnection which can be time-consuming.
            if (returnValue &&
                !DatabaseDeploymentController.ConnectionIsValid(StartUpController.NewMySQLDatabase(GetNewMysqlConnectionData())))
            {
                returnValue = false;
                
                if (!string.IsNullOrEmpty(prefix))
                {
                    builder.Append(prefix);
                }
                
                builder.AppendLine(_translationCollection.GetTranslation("ErrorMessageInvalidConnection"));
            }

            // True only when all required entries are present and the test connection succeeded.
            // The test is skipped, and no connection is attempted, as soon as any entry is
            // missing.
            return returnValue;
        }

        /// <summary>
        /// Saves the current instance of this object to file.
        /// </summary>
        /// <param name="mySqlConnection">Contains the new connection data.</param>
        /// <returns>True if the save is successful.</returns>
        public bool Save(MySqlConnectionData mySqlConnection)
        {
            // Writes the form values into the caller's object, which must not be null. The result
            // is true on every return path.
            FillMysqlConnectionDataValues(mySqlConnection);

            return true;
        }

        /// <summary>
        /// Fills in the key values for a MysqlConnectionData object.
        /// </summary>
        /// <param name="mySqlConnection">Contains the connection data.</param>
        private void FillMysqlConnectionDataValues(MySqlConnectionData mySqlConnection)
        {
            // Values are copied exactly as entered, without trimming. The port stays a string, and
            // the SSL paths are copied even when SSL is unticked.
            mySqlConnection.Server = TextBoxMySqlServer.Text;
            mySqlConnection.Port = TextBoxMySqlPort.Text;
            mySqlConnection.Database = TextBoxMySqlDatabase.Text;
            mySqlConnection.User = TextBoxMySqlUser.Text;
            // The password is never checked in FormIsValid, so an empty password is accepted and
            // saved.
            mySqlConnection.Password = TextBoxMySqlPassword.Password;
            mySqlConnection.UseSsl = CheckBoxMySqlEnableSsl.IsChecked.GetValueOrDefault();
            mySqlConnection.SslCaCertFilePath = TextBoxMySqlSslCaCert.Text;
            mySqlConnection.SslClientCertFilePath = TextBoxMySqlSslClientCert.Text;
            mySqlConnection.SslClientKeyFilePath = TextBoxMySqlSslClientKey.Text;
        }

        /// <summary>
        /// Returns a new MySqlConnectionData object based on current values in the form.
        /// </summary>
        /// <returns>A MySqlConnectionData object.</returns>
        public MySqlConnectionData GetNewMysqlConnectionData()
        {
            // A fresh object is built on each call, so the test connection in FormIsValid works on
            // a copy and leaves any object later passed to Save untouched.
            MySqlConnectionData mySqlConnection = new MySqlConnectionData();
            FillMysqlConnectionDataValues(mySqlConnection);

            return mySqlConnection;
        }
    }
}
