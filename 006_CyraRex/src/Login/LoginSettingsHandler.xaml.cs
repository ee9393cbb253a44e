/*
 * Drives a settings window where the user names a connection, picks MySQL, SQLite or Cloud, fills
 * in that type's details, and saves. The two constructors share Initialize, and the edit
 * constructor also fills the form from an existing Configuration. SaveButton_Click is the main
 * path. It validates the form, copies the form into Configuration, creates a SQLite file if one is
 * needed, and opens a Database client. When the database is not deployed or not registered, it
 * asks for a master key, then deploys and registers. It saves and closes only when the checks
 * pass. Each long step runs between ShowSplashScreen and StopSplashScreen.
 */
using DatabaseApi.Adapter;
using DevartMySqlApi.Adapter;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Translation;
using IxriNo.DataWarehouse.Webservice.Controller;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using SqliteApi.Adapter;
using CyraRex.Initialize;
using CyraRex.Initialize.Controller;
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace CyraRex.Login
{
    /// <summary>
    /// Interaction logic for LoginSettingsHandler.xaml
    /// </summary>
    public partial class LoginSettingsHandler : Window
    {
        #region Fields

        /// <summary>
        /// Log path passed to ExceptionLog in the event handlers; the helper methods log through
        /// ex.Log() instead.
        /// </summary>
        private string _errorLogPath;
        private TranslationCollection _translationCollection;
        private bool _isNew;

        #endregion
        #region Constructors

        /// <summary>
        /// Opens the form for a new connection; Configuration stays null here, so the first save
        /// builds it from defaults in SaveButton_Click.
        /// </summary>
        public LoginSettingsHandler(string errorLogPath, TranslationCollection translationCollection)
        {
            Initialize(errorLogPath, translationCollection);
            // Selects the first connection type so a new form starts with a type chosen.
            ComboBoxConnectionType.SelectedIndex = 0;
            _isNew = true;
        }

        /// <summary>
        /// Opens the form to edit an existing configuration, which is kept as Configuration and
        /// changed in place when the user saves.
        /// </summary>
        public LoginSettingsHandler(string errorLogPath, TranslationCollection translationCollection, Configuration configuration)
        {
            Initialize(errorLogPath, translationCollection);

            Configuration = configuration;

            TextBoxName.Text = configuration.Name;

            // Checks the flags in the order MySQL, SQLite, Cloud, and the first match that is also
            // in the list wins; if no flag matches a listed type, the combo box stays without a
            // selection.
            if (configuration.IsMySql && ComboBoxConnectionType.Items.Contains(ConnectionType.GetType(translationCollection, "MYSQL")))
            {
                ComboBoxConnectionType.SelectedItem = ConnectionType.GetType(translationCollection, "MYSQL");
            }
            else if (configuration.IsSqlite && ComboBoxConnectionType.Items.Contains(ConnectionType.GetType(translationCollection, "SQLITE")))
            {
                ComboBoxConnectionType.SelectedItem = ConnectionType.GetType(translationCollection, "SQLITE");
            }
            else if (configuration.IsCloud && ComboBoxConnectionType.Items.Contains(ConnectionType.GetType(translationCollection, "CLOUD")))
            {
                ComboBoxConnectionType.SelectedItem = ConnectionType.GetType(translationCollection, "CLOUD");
            }

            // Both MySQL sections are filled whatever the type, so switching type in the form
            // still shows the stored values.
            MysqlConnectionDataUserControl.AugmentForm(configuration.MySql);
            MySqlReadReplicaConnectionDataUserControl.AugmentForm(configuration.MySqlReadReplica);
            CheckBoxMySqlUseReadReplica.IsChecked = configuration.MySqlUseReadReplica;

            // The stored path names a file, but the text box holds its folder; for example
            // "C:\Data\local.jtdata" is shown as "C:\Data", and saving appends the file name
            // again.
            TextBoxSqliteFilePath.Text = System.IO.Path.GetDirectoryName(Configuration.SqliteFilePath);

            TextBoxCloudUser.Text = Configuration.CloudUser;
            TextBoxCloudPassword.Password = Configuration.CloudPassword;
        }

        #endregion
        #region Methods

        /// <summary>
        /// Shared setup for both constructors, which must run before any control is touched because
        /// InitializeComponent creates the controls.
        /// </summary>
        private void Initialize(string errorLogPath, TranslationCollection translationCollection)
        {
            InitializeComponent();

            _errorLogPath = errorLogPath;
            _translationCollection = translationCollection;

            // The items come from ConnectionType.GetTypes, so the Contains checks in the edit
            // constructor depend on what this list holds.
            ComboBoxConnectionType.ItemsSource = ConnectionType.GetTypes(_translationCollection);
            MysqlConnectionDataUserControl.Initialize(_translationCollection, _errorLogPath);
            MySqlReadReplicaConnectionDataUserControl.Initialize(_translationCollection, _errorLogPath);

            Translate();
        }

        /// <summary>
        /// Sets every visible caption from the translation collection; the connection name label
        /// and other captions not set here come from the markup.
        /// </summary>
        private void Translate()
        {
            Title = _translationCollection.GetTranslation("TitleSettingsHandler");

            LabelConnectionType.Content = _translationCollection.GetTranslation("FormType");
            LabelSqliteFilePath.Content = _translationCollection.GetTranslation("FormFilePath");
            LabelCloudUser.Content = _translationCollection.GetTranslation("FormUsername");
            LabelCloudPassword.Content = _translationCollection.GetTranslation("FormPassword");

            ButtonSelectFilePath.ToolTip = _translationCollection.GetTranslation("ToolTipSelectFile");

            SaveButton.Text = _translationCollection.GetTranslation("ButtonSave");
            CancelButton.Text = _translationCollection.GetTranslation("ButtonCancel");
        }

        #endregion
        #region Eventhandler

        /// <summary>
        /// Shows only the input grid for the chosen type by collapsing all three grids and then
        /// showing one; a null selection leaves the grids unchanged.
        /// </summary>
        private void ComboBoxConnectionType_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (ComboBoxConnectionType.SelectedItem != null)
                {
                    GridConnectionTypeMySql.Visibility = Visibility.Collapsed;
                    GridConnectionTypeSqlite.Visibility = Visibility.Collapsed;
                    GridConnectionTypeCloud.Visibility = Visibility.Collapsed;

                    if (((ConnectionType)ComboBoxConnectionType.SelectedItem).Value == "MYSQL")
                    {
                        GridConnectionTypeMySql.Visibility = Visibility.Visible;
                    }
                    else if (((ConnectionType)ComboBoxConnectionType.SelectedItem).Value == "SQLITE")
                    {
                        GridConnectionTypeSqlite.Visibility = Visibility.Visible;
                    }
                    else if (((ConnectionType)ComboBoxConnectionType.SelectedItem).Value == "CLOUD")
                    {
                        GridConnectionTypeCloud.Visibility = Visibility.Visible;
                    }
                }
            }
            catch (Exception ex)
            {
                new ExceptionLog(ex.ToString(), _errorLogPath);
            }
        }

        /// <summary>
        /// Lets the user pick a folder, not a file, for the SQLite database; a cancelled dialog
        /// leaves the text box unchanged.
        /// </summary>
        private void ButtonSelectFilePath_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();

                if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    TextBoxSqliteFilePath.Text = folderBrowserDialog.SelectedPath;
                }
            }
            catch (Exception ex)
            {
                new ExceptionLog(ex.ToString(), _errorLogPath);
            }
        }

        /// <summary>
        /// Validates the form, then copies every field into Configuration, connects, and runs
        /// deployment and registration as needed; it saves and closes only on success, otherwise it
        /// shows the collected errors and the window stays open.
        /// </summary>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var errorMessage = string.Empty;

                // ValidateForm fills errorMessage, which becomes the message box text at the
                // bottom else branch when validation fails.
                if (ValidateForm(ref errorMessage))
                {
                    // Starts the builder from the validation text so that later steps append after
                    // it.
                    var errorMessageBuilder = new StringBuilder(errorMessage);

                    // Null only for a form opened with the new-connection constructor; default
                    // settings are built on the first save.
                    if (Configuration == null)
                    {
                        Configuration = ConfigurationHandler.Default;
                        // Stores the new configuration in Configuration.Instance before the
                        // translation and service URL setup.
                        Configuration.Instance = Configuration;

                        Configuration.InitializeTranslations();
                        Configuration.Language = _translationCollection.Name;

                        var registrationServerUrl = string.Empty;
                        var connectionServerUrl = string.Empty;
                        var updateServerUrl = string.Empty;

                        // Reads the registration, connection and update service URLs from the
                        // service URL file into the out variables.
                        ServiceUrlController.InitializeServiceUrl(AppDataFiles.SERVICE_URL_FILE_PATH, out registrationServerUrl, out connectionServerUrl, out updateServerUrl);

                        Configuration.RegistrationServiceUrl = registrationServerUrl;
                        Configuration.ConnectionServiceUrl = connectionServerUrl;
                        Configuration.UpdateServiceUrl = updateServerUrl;
                    }

                    Configuration.Name = TextBoxName.Text;

                    // Exactly one of the three flags ends up true for a known type value.
                    if (((ConnectionType)ComboBoxConnectionType.SelectedItem).Value == "MYSQL")
                    {
                        Configuration.IsMySql = true;
                        Configuration.IsSqlite = false;
                        Configuration.IsCloud = false;
                    }
                    else if (((ConnectionType)ComboBoxConnectionType.SelectedItem).Value == "SQLITE")
                    {
                        Configuration.IsMySql = false;
                        Configuration.IsSqlite = true;
                        Configuration.IsCloud = false;
                    }
                    else if (((ConnectionType)ComboBoxConnectionType.SelectedItem).Value == "CLOUD")
                    {
                        Configuration.IsMySql = false;
                        Configuration.IsSqlite = false;
                        Configuration.IsCloud = true;
                    }

                    // Every type's fields are written back, not only the selected one, so the
                    // configuration keeps the values for the other types too.
                    MysqlConnectionDataUserControl.Save(Configuration.MySql);
                    MySqlReadReplicaConnectionDataUserControl.Save(Configuration.MySqlReadReplica);
                    Configuration.MySqlUseReadReplica = CheckBoxMySqlUseReadReplica.IsChecked.GetValueOrDefault(false);

                    // The folder from the text box is joined with a fixed file name, which the
                    // edit constructor strips off again when the form is reopened.
                    Configuration.SqliteFilePath = System.IO.Path.Combine(TextBoxSqliteFilePath.Text, "local.jtdata");

                    Configuration.CloudUser = TextBoxCloudUser.Text;
                    Configuration.CloudPassword = TextBoxCloudPassword.Password;

                    var deploymentController = new DatabaseDeploymentController();

                    var registrationDeploymentNeeded = false;

                    var registrationDeploymentAllowed = false;
                    var registerKeyAllowed = false;

                    // Starts true so the warning below does not appear when no MySQL deployment
                    // ran.
                    var setMySqlServerParameterSuccessful = true;
                    var deployMySqlSuccessful = false;

                    //Only do for Sqlite!
                    if (((ConnectionType)ComboBoxConnectionType.SelectedItem).Value == "SQLITE")
                    {
                        DeploySqliteDatabase(deploymentController);
                    }

                    // Returns null when the client can't be built; the else branch below then
                    // reports the builder's contents.
                    var client = GetDatabase(errorMessageBuilder);

                    if (client != null)
                    {
                        // Registration and deployment are needed when the database lacks either
                        // the deployed schema or the registration.
                        if (!DatabaseIsDeployed(client) || !DatabaseDeploymentController.DatabaseIsRegistered(client))
                        {
                            registrationDeploymentNeeded = true;
                        }

                        if (registrationDeploymentNeeded)
                        {
                            // Prompts for a master key, and sets the two flags only when the key
                            // is accepted.
                            CheckDatabaseRegistration(ref registrationDeploymentAllowed, ref registerKeyAllowed, errorMessageBuilder);
                        }

                        // Deployment is skipped when the database is already deployed, even if
                        // registration is still missing.
                        if (registrationDeploymentAllowed && !DatabaseIsDeployed(client))
                        {
                            DeployMySqlCloudDatabase(deploymentController, ref setMySqlServerParameterSuccessful, ref deployMySqlSuccessful, client);
                        }

                        // Registration needs an accepted key, a database that isn't registered
                        // yet, and a MasterKey stored by CheckDatabaseRegistration.
                        if (registerKeyAllowed && !DatabaseDeploymentController.DatabaseIsRegistered(client))
                        {
                            if (!string.IsNullOrEmpty(MasterKey))
                            {
                                RegisterDatabase(client, errorMessageBuilder);
                            }
                        }

                        // The warning appears only when SetServerVariables ran for MySQL and
                        // returned false.
                        if (registrationDeploymentAllowed && !setMySqlServerParameterSuccessful)
                        {
                            System.Windows.Forms.MessageBox.Show(_translationCollection.GetTranslation("ErrorMessageUnableToSetServerVariables"),
                                _translationCollection.GetTranslation("TitleFormularWarning"),
                                System.Windows.Forms.MessageBoxButtons.OK,
                                System.Windows.Forms.MessageBoxIcon.Exclamation);
                        }

                        errorMessage = errorMessageBuilder.ToString();

                        if (!string.IsNullOrEmpty(errorMessage))
                        {
                            System.Windows.Forms.MessageBox.Show(errorMessage, _translationCollection.GetTranslation("TitleFormularError"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        }

                        //true = deployed and registered / newly registered / no registration needed
                        if (!registrationDeploymentNeeded || (registrationDeploymentNeeded & registrationDeploymentAllowed & DatabaseIsDeployed(client) & DatabaseDeploymentController.DatabaseIsRegistered(client)))
                        {
                            Configuration.SetIdentifierForConfiguration(client, Configuration);
                            SaveAndClose();
                        }
                    }
                    else
                    {
                        // Reached when GetDatabase returned null; if the exception was only
                        // logged, the message may hold just the validation text or be empty.
                        errorMessage = errorMessageBuilder.ToString();

                        System.Windows.Forms.MessageBox.Show(errorMessage, _translationCollection.GetTranslation("TitleFormularError"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    }
                }
                else
                {
                    // Validation failed; the message lists every problem ValidateForm found, one
                    // per line.
                    System.Windows.Forms.MessageBox.Show(errorMessage, _translationCollection.GetTranslation("TitleFormularError"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                // An exception anywhere in the save path is only logged, and the window stays
                // open.
                new ExceptionLog(ex.ToString(), _errorLogPath);
            }
        }

        /// <summary>
        /// Returns false for any client that is neither MySQLDatabase nor SQLiteDatabase.
        /// </summary>
        private bool DatabaseIsDeployed(Database client)
        {
            var databaseIsDeployed = false;

            if (client is MySQLDatabase)
            {
                databaseIsDeployed = DatabaseDeploymentController.DatabaseMySqlIsDeployed(client);
            }
            else if (client is SQLiteDatabase)
            {
                databaseIsDeployed = DatabaseDeploymentController.DatabaseSqliteIsDeployed(client);
            }

            return databaseIsDeployed;
        }

        /// <summary>
        /// Creates and fills a new SQLite database file, only when no file exists yet at the
        /// configured path.
        /// </summary>
        private void DeploySqliteDatabase(DatabaseDeploymentController databaseDeploymentController)
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen();
                SplashScreenFactory.SetCurrentStateInfo(Configuration.TranslationCollection.GetTranslation("InfoMessageUpdate"));

                // An existing file is left as it is, so choosing a folder that already holds the
                // database reuses it.
                if (!File.Exists(Configuration.SqliteFilePath))
                {
                    var sb = new StringBuilder();
                    databaseDeploymentController.DeployDatabaseSqlite(Configuration, _translationCollection.IsoCode, sb);
                    Database client = new SQLiteDatabase(Configuration.SqliteFilePath, AppDataFiles.PROCEDURE_FILE_PATH);
                    // After the schema is deployed, the database is updated, document images are
                    // added for templates, and the log collected in sb is written to the
                    // application folder.
                    databaseDeploymentController.UpdateDatabase(Configuration, client, false, true);
                    databaseDeploymentController.AugmentDocumentImagesForTemplates(Configuration, client, sb);
                    DatabaseDeploymentController.WriteUpdateLog(AppDataFiles.APPLICATION_FOLDER, sb.ToString(), true);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Builds the client for the selected type; on an exception it logs and returns null, and
        /// for Cloud it returns whatever GetCloudLogin gives, which may add text to
        /// errorMessageBuilder.
        /// </summary>
        private Database GetDatabase(StringBuilder errorMessageBuilder)
        {
            Database client = null;

            try
            {
                SplashScreenFactory.ShowSplashScreen();

                // The translated status text is used only when the configuration's translation
                // collection has Notifications; otherwise a fixed string is shown.
                if (Configuration.TranslationCollection?.Notifications != null)
                {
                    SplashScreenFactory.SetCurrentStateInfo(Configuration.TranslationCollection.GetTranslation("InfoMessageUpdate"));
                }
                else
                {
                    SplashScreenFactory.SetCurrentStateInfo("Aktualisiere...");
                }
                

                if (((ConnectionType)ComboBoxConnectionType.SelectedItem).Value == "MYSQL")
                {
                    client = new MySQLDatabase(Configuration.MySql.Server, Configuration.MySql.Port, Configuration.MySql.Database, Configuration.MySql.User, Configuration.MySql.Password, AppDataFiles.PROCEDURE_FILE_PATH, false);
                }
                else if (((ConnectionType)ComboBoxConnectionType.SelectedItem).Value == "SQLITE")
                {
                    client = new SQLiteDatabase(Configuration.SqliteFilePath, AppDataFiles.PROCEDURE_FILE_PATH);
                }
                else if (((ConnectionType)ComboBoxConnectionType.SelectedItem).Value == "CLOUD")
                {
                    client = LoginHandler.GetCloudLogin(Configuration, errorMessageBuilder);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }

            // Returns null when construction threw or when the type value matched none of the
            // three branches.
            return client;
        }

        /// <summary>
        /// Asks for a master key and checks it with KeyManager. A result of true appends the
        /// not-allowed message, false accepts the key, and no result leads to a second dialog for a
        /// registration key. The ref flags are only ever set to true here, never reset.
        /// </summary>
        private void CheckDatabaseRegistration(ref bool registrationDeploymentAllowed, ref bool registerKeyAllowed, StringBuilder errorMessageBuilder)
        {
            var masterKeyWindow = new EnterKey(Configuration, true);
            masterKeyWindow.Owner = this;
            masterKeyWindow.ShowDialog();

            // An empty or cancelled entry appends the invalid-key message at the else branch.
            if (!string.IsNullOrEmpty(masterKeyWindow.MasterKey))
            {
                // Stays null when KeyManager.CheckDatabaseRegistration throws, which routes the
                // flow to the registration key dialog below.
                bool? registrationKeyFound = null;

                try
                {
                    SplashScreenFactory.ShowSplashScreen();
                    SplashScreenFactory.SetCurrentStateInfo(Configuration.TranslationCollection.GetTranslation("InfoMessageUpdate"));

                    var keyManager = new KeyManager(string.Empty);
                    registrationKeyFound = keyManager.CheckDatabaseRegistration(Configuration, masterKeyWindow.MasterKey);
                }
                catch (Exception ex)
                {
                    ex.Log();
                }
                finally
                {
                    SplashScreenFactory.StopSplashScreen();
                }

                // A true result means the key check reported a registration, and the code appends
                // the deployment-not-allowed message and leaves both flags false.
                if (registrationKeyFound.HasValue && registrationKeyFound.Value)
                {
                    errorMessageBuilder.AppendLine(Configuration.TranslationCollection.GetTranslation("ErrorMessageDeploymentNotAllowed"));
                }
                else if (registrationKeyFound.HasValue && !registrationKeyFound.Value)
                {
                    // Stores the key for RegisterDatabase, which SaveButton_Click calls only when
                    // MasterKey is not empty.
                    MasterKey = masterKeyWindow.MasterKey;

                    registrationDeploymentAllowed = true;
                    registerKeyAllowed = true;
                }
                else
                {
                    // With no definite result, the user can enter a registration key; the key is
                    // accepted only if that dialog was saved with a non-empty key.
                    var enterRegistrationKey = new EnterRegistrationKey(Configuration, masterKeyWindow.MasterKey);
                    enterRegistrationKey.Owner = this;
                    enterRegistrationKey.ShowDialog();

                    if (enterRegistrationKey.Saved && !string.IsNullOrEmpty(enterRegistrationKey.Key))
                    {
                        MasterKey = masterKeyWindow.MasterKey;

                        registrationDeploymentAllowed = true;
                        registerKeyAllowed = true;
                    }
                    else
                    {
                        errorMessageBuilder.AppendLine(Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidMasterKey"));
                    }
                }
            }
            else
            {
                // An empty or cancelled entry appends the invalid-key message and leaves both
                // flags false.
                errorMessageBuilder.AppendLine(Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidMasterKey"));
            }
        }

        /// <summary>
        /// Instance wrapper that passes this window's Configuration and accepted MasterKey to the
        /// static overload.
        /// </summary>
        private void RegisterDatabase(Database client, StringBuilder errorMessageBuilder)
        {
            RegisterDatabase(Configuration, client, MasterKey, errorMessageBuilder);
        }

        /// <summary>
        /// Registers first in the database through DatabaseDeploymentController and then through
        /// KeyManager, which may add messages to errorMessageBuilder; an exception is logged and
        /// the remaining step is skipped.
        /// </summary>
        public static void RegisterDatabase(Configuration configuration, Database client, string masterKey, StringBuilder errorMessageBuilder)
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen();
                SplashScreenFactory.SetCurrentStateInfo(configuration.TranslationCollection.GetTranslation("InfoMessageUpdate"));

                DatabaseDeploymentController.RegisterDatabase(configuration, client, masterKey);

                var keyManager = new KeyManager(string.Empty);
                keyManager.RegisterDatabase(configuration, masterKey, errorMessageBuilder);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Deploys the MySQL or Cloud schema into an existing client and reports both results
        /// through the ref flags; for SQLite, which is deployed earlier by DeploySqliteDatabase, it
        /// only reports success.
        /// </summary>
        private void DeployMySqlCloudDatabase(DatabaseDeploymentController databaseDeploymentController, ref bool setServerParameterSuccessful, ref bool deploymentSuccessful, Database client)
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen();
                SplashScreenFactory.SetCurrentStateInfo(Configuration.TranslationCollection.GetTranslation("InfoMessageUpdate"));

                if (((ConnectionType)ComboBoxConnectionType.SelectedItem).Value == "MYSQL")
                {
                    setServerParameterSuccessful = databaseDeploymentController.SetServerVariables(Configuration, client);
                    deploymentSuccessful = databaseDeploymentController.DeployDatabaseMySql(Configuration, client, _translationCollection.IsoCode);
                }
                else if (((ConnectionType)ComboBoxConnectionType.SelectedItem).Value == "SQLITE")
                {
                    // Server variables don't apply to SQLite, so this branch reports success.
                    setServerParameterSuccessful = true;
                    deploymentSuccessful = true;
                }
                else if (((ConnectionType)ComboBoxConnectionType.SelectedItem).Value == "CLOUD")
                {
                    setServerParameterSuccessful = true;
                    deploymentSuccessful = databaseDeploymentController.DeployDatabaseMySql(Configuration, client, _translationCollection.IsoCode);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Writes the configuration to its own FileName through PopupGateway, then sets Saved so
        /// the caller can tell a save from a cancel.
        /// </summary>
        private void SaveAndClose()
        {
            PopupGateway.SaveConfiguration(this, Configuration, Configuration.FileName, null);

            Saved = true;
            Close();
        }

        /// <summary>
        /// Collects every problem in one pass rather than stopping at the first one, so the user
        /// sees all errors together; with no type selected, only the name is checked.
        /// </summary>
        private bool ValidateForm(ref string errorMessage)
        {
            var formIsValid = true;
            // Appends to any text the caller passed in; errorMessage is replaced by the combined
            // text at the end.
            var errorMessageBuilder = new StringBuilder(errorMessage);

            if (string.IsNullOrEmpty(TextBoxName.Text))
            {
                formIsValid = false;
                errorMessageBuilder.AppendLine(_translationCollection.GetTranslation("ErrorMessageInvalidName"));
            }

            // The user control validates its own fields and appends its own messages; &= keeps
            // formIsValid false once any check fails.
            if (ComboBoxConnectionType.SelectedItem != null && ((ConnectionType)ComboBoxConnectionType.SelectedItem).Value == "MYSQL")
            {
                formIsValid &= MysqlConnectionDataUserControl.FormIsValid(ref errorMessageBuilder);

                if (CheckBoxMySqlUseReadReplica.IsChecked.GetValueOrDefault(false))
                {
                    // The read replica is checked only when enabled, and its messages carry the
                    // given prefix to tell them apart from the main server's.
                    formIsValid &= MySqlReadReplicaConnectionDataUserControl.FormIsValid(ref errorMessageBuilder, "Read Replica: ");
                }
            }

            if (ComboBoxConnectionType.SelectedItem != null && ((ConnectionType)ComboBoxConnectionType.SelectedItem).Value == "SQLITE" && string.IsNullOrEmpty(TextBoxSqliteFilePath.Text))
            {
                formIsValid = false;
                errorMessageBuilder.AppendLine(_translationCollection.GetTranslation("ErrorMessageInvalidIxrinoDatabaseFilePath"));
            }

            if (ComboBoxConnectionType.SelectedItem != null && ((ConnectionType)ComboBoxConnectionType.SelectedItem).Value == "CLOUD" && string.IsNullOrEmpty(TextBoxCloudUser.Text))
            {
                formIsValid = false;
                errorMessageBuilder.AppendLine(_translationCollection.GetTranslation("ErrorMessageInvalidCloudUser"));
            }

            if (ComboBoxConnectionType.SelectedItem != null && ((ConnectionType)ComboBoxConnectionType.SelectedItem).Value == "CLOUD" && string.IsNullOrEmpty(TextBoxCloudPassword.Password))
            {
                formIsValid = false;
                errorMessageBuilder.AppendLine(_translationCollection.GetTranslation("ErrorMessageInvalidCloudPassword"));
            }

            // Returned even when valid, so the caller always gets the builder text, which is empty
            // when nothing was appended.
            errorMessage = errorMessageBuilder.ToString();

            return formIsValid;
        }

        /// <summary>
        /// Closes without saving, so Saved stays false.
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                new ExceptionLog(ex.ToString(), _errorLogPath);
            }
        }

        /// <summary>
        /// Shows the read replica inputs only while the box is checked.
        /// </summary>
        private void CheckBoxMySqlUseReadReplica_Checked(object sender, RoutedEventArgs e)
        {
            var boolean = (sender as CheckBox)?.IsChecked;

            // A null value, from an unchecked box or a sender that isn't a CheckBox, counts as
            // false and hides the inputs.
            if (boolean.GetValueOrDefault())
            {
                MySqlReadReplicaConnectionDataUserControl.Visibility = Visibility.Visible;
            }
            else
            {
                MySqlReadReplicaConnectionDataUserControl.Visibility = Visibility.Collapsed;
            }
        }
        #endregion
        #region Properties

        /// <summary>
        /// Null for a new form until the first save; in edit mode it is the object passed to the
        /// constructor and is changed in place.
        /// </summary>
        public Configuration Configuration { get; private set; }
        /// <summary>
        /// Set to true only by SaveAndClose.
        /// </summary>
        public bool Saved { get; private set; }
        /// <summary>
        /// Set only when CheckDatabaseRegistration accepts a key, and used by RegisterDatabase.
        /// </summary>
        public string MasterKey { get; private set; }

        #endregion
    }
}
