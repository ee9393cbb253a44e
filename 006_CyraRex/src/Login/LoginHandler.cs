/*
 * Shows a WPF login window where the user picks a stored database configuration, enters
 * credentials and chooses basic or domain authentication, then connects to an SQLite, MySQL or
 * cloud-provided MySQL database. The constructor translates the labels, fills both combo boxes and
 * can apply command-line arguments that preset the fields or start a login at once. A login locks
 * the configuration file, makes that configuration global, builds the database, initializes the
 * user and opens or keeps a session. On success the window exposes Configuration, Database, User,
 * the password and Session, and closes; otherwise it shows any collected error text and releases
 * the file handle. Cloud logins fetch connection data from a web service and keep any returned SSL
 * material in static properties, which are written to files before connecting.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using DatabaseApi.Adapter;
using DevartMySqlApi;
using DevartMySqlApi.Adapter;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Initialize;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Translation;
using IxriNo.DataWarehouse.Webservice;
using IxriNo.DataWarehouse.Webservice.Controller;
using IxriNo.DataWarehouse.Webservice.Exception;
using IxriNo.DataWarehouse.Webservice.Models;
using IxriNo.Visuals.Resources;
using SqliteApi.Adapter;
using CyraRex.Buttons;
using CyraRex.Initialize.Controller;
using System.Windows.Input;
using DevartMySqlApi.Models;
using System.Security.Principal;

namespace CyraRex.Login
{
    public partial class LoginHandler : Window
    {
        /// <summary>
        /// Set only after a successful login; it may be the user's own configuration that replaced
        /// the selected one during login.
        /// </summary>
        public Configuration Configuration { get; private set; }
        /// <summary>
        /// Source of the company combo box; replaced by whatever collection the settings dialog
        /// returns.
        /// </summary>
        private ConfigurationCollection _configurationCollection;
        private string _errorLogPath;
        private TranslationCollection _translationCollection;
        /// <summary>
        /// Assigned during login and never reset, so a failed attempt can leave the previous
        /// attempt's database here.
        /// </summary>
        public Database Database { get; private set; }
        /// <summary>
        /// Assigned only when a MySQL configuration asks for a read replica.
        /// </summary>
        public Database DatabaseReadReplica { get; private set; }
        /// <summary>
        /// Holds InitializeUser's result, which stays set even when the session step later fails.
        /// </summary>
        public PersonUser User { get; private set; }
        /// <summary>
        /// Copied from the password box only on success; nothing in this class clears it again.
        /// </summary>
        public string PasswordPleaseClearAfterUsing { get; private set; }
        /// <summary>
        /// Supplied by the caller and possibly from another database; the login keeps, replaces or
        /// drops it.
        /// </summary>
        public Session Session { get; private set; }

        /// <summary>
        /// Translate runs before RefreshComboBox because it sets the display names of the
        /// authentication objects that RefreshComboBox then adds. The startup arguments are applied
        /// last, so they override these defaults and an autologin sees fully prepared controls.
        /// </summary>
        public LoginHandler(string errorLogPath, TranslationCollection translationCollection, Session session, StartupEventArgs startupEventArgs = null)
        {
            InitializeComponent();

            // Becomes true only at the end of a successful login.
            IsClosing = false;

            // The company box lists the configurations of this new collection until the settings
            // dialog replaces it.
            _configurationCollection = new ConfigurationCollection();
            _errorLogPath = errorLogPath;
            _translationCollection = translationCollection;
            Session = session;       

            Translate();
            RefreshComboBox();

            // automatically focus the first empty field
            if (string.IsNullOrEmpty(TextBoxUserName.Text))
            {
                TextBoxUserName.Focus();
            }
            else if (string.IsNullOrEmpty(TextBoxUserPassword.Password))
            {
                TextBoxUserPassword.Focus();
            }

            // take startup arguments into account
            ParseAndApplyStartupEventArgs(startupEventArgs);
        }

        /// <summary>
        /// Stays false when the window is closed in any way other than a successful login, which
        /// tells the two cases apart.
        /// </summary>
        public bool IsClosing { get; private set; }


        /// <summary>
        /// Arguments match on a case-insensitive prefix, and the value keeps its original case.
        /// Unknown arguments are ignored, and a repeated argument overwrites the earlier one.
        /// Autologin needs exactly "/AUTOLOGIN=1", in any letter case.
        /// </summary>
        public void ParseAndApplyStartupEventArgs(StartupEventArgs startupEventArgs)
        {
            if (startupEventArgs == null || startupEventArgs.Args.Length == 0)
                return;

            bool autoLogin = false;
            foreach (string s in startupEventArgs.Args)
            {
                if (string.IsNullOrEmpty(s))
                    continue;
                if (s.ToUpper().StartsWith("/COMPANY="))
                {
                    string comp = s.Substring("/COMPANY=".Length);
                    // Compares ToString of each configuration ignoring case, so "/company=main"
                    // matches "Main". Find returns null when nothing matches, which clears the
                    // selection, and FormIsValid then rejects the form.
                    ComboBoxCompany.SelectedItem = _configurationCollection.Configurations.Find(c => c.ToString().ToUpper() == comp.ToUpper());
                }
                else if (s.ToUpper().StartsWith("/USERNAME="))
                    TextBoxUserName.Text = s.Substring("/USERNAME=".Length);
                else if (s.ToUpper().StartsWith("/PASSWORD="))
                    TextBoxUserPassword.Password = s.Substring("/PASSWORD=".Length);
                else if (s.ToUpper() == "/AUTOLOGIN=1")
                    autoLogin = true;
            }

            // If CTRL is pressed while launching Ixrino.exe, autologin is suspended, for changing usernames or passwords
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                autoLogin = false;

            // The click handler ignores its sender and event arguments, so passing null is enough
            // to run a full login.
            if (autoLogin)
                ButtonLogin_Click_1(null, null);
        }

        private void Translate()
        {
            Title = _translationCollection.GetTranslation("TitleLogin");
            LabelVersion.Content = $"{AppDataFiles.VERSION_NAME} ({AppDataFiles.VERSION_DATE})";
            LabelCopyright.Content = $"© {DateTime.Now.Year} {AppDataFiles.DISTRIBUTOR}";
            LabelCompany.Content = _translationCollection.GetTranslation("FormCompany");
            LabelUserName.Content = _translationCollection.GetTranslation("FormUsername");
            LabelUserPasswowrd.Content = _translationCollection.GetTranslation("FormPassword");
            this.ComboBoxAuthentication.ToolTip = _translationCollection.GetTranslation("ToolTipAuthentication");
            Authentication.Basic.DisplayName = _translationCollection.GetTranslation(Authentication.Basic.TranslationKey);
            Authentication.Domain.DisplayName = _translationCollection.GetTranslation(Authentication.Domain.TranslationKey);
            ButtonChoose.ToolTip = _translationCollection.GetTranslation("ToolTipManageDatabases");
            ButtonLogin.Text = _translationCollection.GetTranslation("ButtonLogin");
        }

        /// <summary>
        /// ItemsSource is set to null first so the box rebinds even when the same list instance is
        /// assigned again. The first company is selected whenever any exist.
        /// </summary>
        private void RefreshComboBox()
        {
            ComboBoxCompany.ItemsSource = null;
            ComboBoxCompany.ItemsSource = _configurationCollection.Configurations;
            if (ComboBoxCompany.Items.Count > 0)
                ComboBoxCompany.SelectedIndex = 0;

            // Clearing before adding keeps repeated refreshes from duplicating the two entries.
            // The selection is restored from the stored file.
            ComboBoxAuthentication.Items.Clear();
            ComboBoxAuthentication.Items.Add(Authentication.Basic);
            ComboBoxAuthentication.Items.Add(Authentication.Domain);
            ComboBoxAuthentication.SelectedItem = ReadAuthenticationFile();

            UpdateUIAuthentication();
        }

        /// <summary>
        /// The settings dialog is modal; after it closes, its collection is taken over and both
        /// boxes are rebuilt, which resets the company selection to the first entry. Errors are
        /// only logged.
        /// </summary>
        private void ButtonChoose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                LoginSettingsOverview loginSettingsOverview = new LoginSettingsOverview(_configurationCollection, _errorLogPath, _translationCollection);
                loginSettingsOverview.Owner = this;
                loginSettingsOverview.ShowDialog();

                _configurationCollection = loginSettingsOverview.ConfigurationCollection;
                RefreshComboBox();
            }
            catch (Exception exception)
            {
                new ExceptionLog(exception.ToString(), _errorLogPath);
            }
        }       

        /// <summary>
        /// Runs the whole login. errorMessage collects translated texts from validation, the file
        /// lock, the cloud lookup, user setup and the session step, and is shown at the end if it
        /// is not empty. Exceptions are only logged, and they release the configuration file
        /// handle.
        /// </summary>
        private void ButtonLogin_Click_1(object sender, RoutedEventArgs e)
        {
            Configuration configuration = null;

            try
            {
                string errorMessage = string.Empty;
                // An invalid form skips straight to showing the collected messages.
                if (FormIsValid(ref errorMessage))
                {
                    configuration = (Configuration)ComboBoxCompany.SelectedItem;

                    bool ixrinoAlreadyRunning = false;

                    // pruefe ob Configuration bereits in einer anderen Instanz geöffnet ist - konnte DLL nicht böse öffnen, deshalb die Konstruktion
                    try
                    {
                        // File.Open with only a mode opens the file without sharing. The stream
                        // stays in configuration.FileStream for the whole session after a
                        // successful login, so a second instance opening the same file fails here
                        // and counts as already running.
                        configuration.FileStream = File.Open(configuration.FileName, FileMode.Open);
                    }
                    catch (Exception fileLockExcp)
                    {
                        ixrinoAlreadyRunning = true;
                        errorMessage += _translationCollection.GetTranslation("ErrorMessageConfigurationIsLockedByAnotherInstance");
                        // The system's own error text also appears in a message box, alongside the
                        // translated text shown in the error panel.
                        System.Windows.MessageBox.Show(fileLockExcp.Message);
                    }

                    if(ixrinoAlreadyRunning == false)
                    {
                        // Must run before the database is built: it makes this configuration
                        // global and fills the service URLs, and GetCloudLogin needs
                        // ConnectionServiceUrl.
                        UpdateAppDataForConfiguration(configuration);

                        // If none of the three backend flags is set, Database keeps whatever value
                        // it already had.
                        if (configuration.IsSqlite)
                        {
                            Database = new SQLiteDatabase(configuration.SqliteFilePath, AppDataFiles.PROCEDURE_FILE_PATH);
                        }
                        else if (configuration.IsMySql)
                        {
                            Database = StartUpController.NewMySQLDatabase(configuration.MySql);

                            // Wenn der Readreplica-Server in den Settings eingestellt ist:
                            if (configuration.MySqlUseReadReplica)
                            {
                                DatabaseReadReplica = StartUpController.NewMySQLDatabase(configuration.MySqlReadReplica);
                            }
                        }
                        else if (configuration.IsCloud)
                        {
                            // GetCloudLogin reports errors through a StringBuilder and returns
                            // null on failure, so the collected text is copied back into
                            // errorMessage.
                            var stringBuilder = new StringBuilder(errorMessage);
                            Database = GetCloudLogin(configuration, stringBuilder);
                            errorMessage = stringBuilder.ToString();
                        }

                        bool privilegesRequired = false;

                        bool existingDatabase = false;

                        // majorToThirdDigit is true for any version of 125000 or more and is
                        // handed on to InitializeUser.
                        var dbVersion = DatabaseDeploymentController.GetDatabaseVersion(Database);

                        bool majorToThirdDigit = dbVersion >= 125000;

                        // A null database, such as after a failed cloud lookup, skips the user and
                        // session steps and leaves only the error text.
                        if (Database != null)
                        {
                            // Returns null on failure after appending its reason to errorMessage
                            // through the ref parameter.
                            User = StartUpController.InitializeUser(
                                 configuration,
                                 Database,
                                 _translationCollection,
                                 ref errorMessage,
                                 (Authentication)ComboBoxAuthentication.SelectedItem,
                                TextBoxUserName.Text,
                                TextBoxUserPassword.Password,
                                privilegesRequired,
                                true,
                                existingDatabase,
                                majorToThirdDigit);

                            if (User != null)
                            {
                                // Falls der Anwender haendisch andere Einstellungen fuer Server/Port/etc übergeben hat:
                                if (User.UserConfiguration != null)
                                {
                                    // Prepares the user's configuration as the selected one was
                                    // prepared, making it Configuration.Instance. From here on it
                                    // replaces the selected configuration, including for the
                                    // session identifier and the published Configuration.
                                    SetConfiguration(configuration, User);
                                    configuration = User.UserConfiguration;
                                }
                            }

                            // Three cases, each with a user (without one, InitializeUser's message
                            // is shown). With no session yet, a new one is opened if the
                            // database allows it. With an existing session from another database,
                            // it is replaced or, failing that, dropped with an error. With no
                            // session and no new one possible, the login ends in an error.
                            if (User != null && Session == null && SessionController.NewSessionIsPossible(Database))
                            {
                                // Keine aktive Session registriert, Session neugenerieren, falls möglich
                                Session = SessionController.OpenNewSession(Database, User, configuration.Identifier);
                            }
                            else if (User != null && Session != null)
                            {
                                // A session that already belongs to this database is kept as it
                                // is; only a session from another database is replaced.
                                if (!SessionController.OpenSessionBelongsToDatabase(Database, Session))
                                {
                                    // Falls Session nicht existiert, trotzdem die Db versuchen zu öffnen
                                    if (SessionController.NewSessionIsPossible(Database))
                                    {
                                        Session = SessionController.OpenNewSession(Database, User, configuration.Identifier);
                                    }
                                    else
                                    {
                                        Session = null;
                                        errorMessage += _translationCollection.GetTranslation("ErrorMessageSessionError");
                                    }
                                }
                            }
                            else if (User != null)
                            {
                                // Falls keines von beiden geht, Fehler!
                                errorMessage += _translationCollection.GetTranslation("ErrorMessageSessionError");
                            }

                            // Success needs both a user and a session.
                            if (User != null && Session != null)
                            {
                                PasswordPleaseClearAfterUsing = TextBoxUserPassword.Password;
                                Configuration = configuration;
                                Close();
                                IsClosing = true;
                            }
                            // falls der Login nicht erfolgreich verläuft, schliesse configuration.FileStream!
                            else
                            {
                                // Releasing the handle lets a later attempt, or another instance,
                                // open the configuration file again.
                                if (configuration?.FileStream != null)
                                {
                                    configuration.FileStream.Dispose();
                                    configuration.FileStream = null;
                                }
                            }
                        }
                    }
                }

                // Any text, even from validation alone, makes the error panel visible and replaces
                // its previous contents.
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    GridErrorMessage.Visibility = Visibility.Visible;
                    TextBlockErrorMessage.Text = errorMessage;
                }
            }
            catch (Exception exception)
            {
                // configuration may still be null if the exception came before the selection was
                // read, hence the null-conditional check.
                new ExceptionLog(exception.ToString(), _errorLogPath);
                // falls der Login nicht erfolgreich verläuft, schliesse configuration.FileStream!
                if (configuration?.FileStream != null)
                {
                    configuration.FileStream.Dispose();
                    configuration.FileStream = null;
                }
            }
        }
        /// <summary>
        /// Passes both configurations to TransferConfigurationConnectionSettings, then prepares the
        /// user's configuration and makes it Configuration.Instance.
        /// </summary>
        public static void SetConfiguration(Configuration configuration, PersonUser user)
        {
            Configuration.TransferConfigurationConnectionSettings(configuration, user.UserConfiguration);

            UpdateAppDataForConfiguration(user.UserConfiguration);
        }

        /// <summary>
        /// Each call replaces the global Configuration.Instance, so the configuration passed last
        /// becomes the current one.
        /// </summary>
        private static void UpdateAppDataForConfiguration(Configuration configuration)
        {
            // read translation for errors
            configuration.InitializeTranslations();

            Configuration.Instance = configuration;

            // retrieve service urls
            string regServiceUrl = string.Empty;
            string connServiceUrl = string.Empty;
            string updateServiceUrl = string.Empty; 

            // The three service URLs are read from a file and stored on the configuration.
            ServiceUrlController.InitializeServiceUrl(AppDataFiles.SERVICE_URL_FILE_PATH, out regServiceUrl, out connServiceUrl, out updateServiceUrl);

            configuration.RegistrationServiceUrl = regServiceUrl;
            configuration.ConnectionServiceUrl = connServiceUrl;
            configuration.UpdateServiceUrl = updateServiceUrl;
            // The port defaults to "3306" only when it is null or empty; for example "" becomes
            // "3306", while "3307" stays as it is.
            configuration.MySql.Port = !string.IsNullOrEmpty(configuration.MySql.Port) ? configuration.MySql.Port : "3306";
        }

        /// <summary>
        /// Checks all three fields instead of stopping at the first gap, so each missing item adds
        /// its own line after the incoming text. A password is required even for domain
        /// authentication.
        /// </summary>
        private bool FormIsValid(ref string errorMessage)
        {
            bool isValid = true;

            StringBuilder builder = new StringBuilder(errorMessage);

            if (ComboBoxCompany.SelectedItem == null)
            {
                isValid = false;
                builder.AppendLine(_translationCollection.GetTranslation("ErrorMessageChooseDatabase"));
            }

            if (string.IsNullOrEmpty(TextBoxUserName.Text))
            {
                isValid = false;
                builder.AppendLine(_translationCollection.GetTranslation("ErrorMessageInvalidUsername"));
            }

            if (string.IsNullOrEmpty(TextBoxUserPassword.Password))
            {
                isValid = false;
                builder.AppendLine(_translationCollection.GetTranslation("ErrorMessageInvalidPassword"));
            }

            errorMessage = builder.ToString();
            return isValid;
        }

        /// <summary>
        /// Never throws for errors caught here. It returns null and appends text instead: a
        /// WebserviceException adds its own message, while any other exception adds the
        /// general-error text and is logged.
        /// </summary>
        public static Database GetCloudLogin(Configuration configuration, StringBuilder builder)
        {
            Database database = null;

            try
            {
                ConnectionParameters cloudLoginParameter = GetConnectionParametersByWebservice(configuration);

                // A "host:port" address is split, so "host:3307" gives server "host" and port
                // "3307". Only the first two colon-separated parts are used, and without a colon
                // the port stays 3306.
                string port = "3306";
                if (cloudLoginParameter.Server.Contains(":"))
                {
                    port = cloudLoginParameter.Server.Split(':')[1];
                    cloudLoginParameter.Server = cloudLoginParameter.Server.Split(':')[0];
                }

                // SSL is used only when all three static values are non-empty. They are set only
                // by responses that carry them.
                if (!string.IsNullOrEmpty(SslCaCert) && !string.IsNullOrEmpty(SslClientCert) && !string.IsNullOrEmpty(SslClientKey))
                {
                    // The MySQL database constructor takes file paths, so the decoded certificates
                    // and key are written to fixed paths, replacing earlier files.
                    Base64EncodedToFile(SslCaCert, AppDataFiles.CLOUD_SSL_CA_CERT_FILE_PATH);
                    Base64EncodedToFile(SslClientCert, AppDataFiles.CLOUD_SSL_CLIENT_CERT_FILE_PATH);
                    Base64EncodedToFile(SslClientKey, AppDataFiles.CLOUD_SSL_CLIENT_KEY_FILE_PATH);

                    database = new MySQLDatabase(
                            cloudLoginParameter.Server,
                            port,
                            cloudLoginParameter.Database,
                            cloudLoginParameter.User,
                            cloudLoginParameter.Password,
                            AppDataFiles.PROCEDURE_FILE_PATH,
                            AppDataFiles.CLOUD_SSL_CA_CERT_FILE_PATH,
                            AppDataFiles.CLOUD_SSL_CLIENT_CERT_FILE_PATH,
                            AppDataFiles.CLOUD_SSL_CLIENT_KEY_FILE_PATH);

                    // UseSsl records on the configuration which mode was chosen.
                    configuration.MySql.UseSsl = true;
                }
                else
                {
                    database = new MySQLDatabase(
                              cloudLoginParameter.Server,
                               port,
                              cloudLoginParameter.Database,
                              cloudLoginParameter.User,
                              cloudLoginParameter.Password,
                              AppDataFiles.PROCEDURE_FILE_PATH, false);
                    configuration.MySql.UseSsl = false;
                }

                // The session id issued by the web service is carried onto the database object.
                database.SessionId = cloudLoginParameter.SessionId;
            }
            catch (WebserviceException webserviceException)
            {
                builder.AppendLine(webserviceException.Message);
            }
            catch (Exception exception)
            {
                builder.AppendLine(configuration.TranslationCollection.GetTranslation("ErrorMessageGeneralError"));
                exception.Log();
            }

            return database;
        }
        /// <summary>
        /// The file is deleted before being rewritten with the decoded bytes. Invalid Base64 makes
        /// FromBase64String throw a FormatException, which GetCloudLogin reports as the general
        /// error.
        /// </summary>
        private static void Base64EncodedToFile(string base64String, string filePath)
        {
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }

            var bytes = Convert.FromBase64String(base64String);
            File.WriteAllBytes(filePath, bytes);
        }

        /// <summary>
        /// Posts a RequestCloudConnection request, carrying the cloud credentials and the MAC
        /// addresses, to ConnectionServiceUrl and parses the XML reply. Known keys are copied, SSL
        /// keys go to the static properties, and unknown keys are ignored.
        /// </summary>
        private static ConnectionParameters GetConnectionParametersByWebservice(Configuration configuration)
        {
            ConnectionParameters result = null;

            var request = new HttpXmlRequest();
            request.Action = "RequestCloudConnection";
            request.Parameters.Add(new Parameter { Key = "User", Value = configuration.CloudUser });
            request.Parameters.Add(new Parameter { Key = "Password", Value = configuration.CloudPassword });
            request.Parameters.Add(new Parameter { Key = "Mac-Address", Value = KeyManager.GetMacAddresses() });

            var xmlDoc = HttpXmlController.PostXMLTransaction(configuration.ConnectionServiceUrl, HttpXmlController.ToXML(request));

            HttpXmlResponse response = null;
            HttpXmlController.FromXML(xmlDoc, out response);

            if (response != null && response.Action == "ResponseCloudConnection")
            {

                result = new ConnectionParameters(); 
                for (int i = 0; i < response.Parameters.Count; ++i)
                {
                    if (response.Parameters[i].Key == "SessionId")
                    {
                        result.SessionId = response.Parameters[i].Value;
                    }
                    else if (response.Parameters[i].Key == "SqlAddress")
                    {
                        result.Server = response.Parameters[i].Value;
                    }
                    else if (response.Parameters[i].Key == "SqlDatabase")
                    {
                        result.Database = response.Parameters[i].Value;
                    }
                    else if (response.Parameters[i].Key == "SqlUser")
                    {
                        result.User = response.Parameters[i].Value;
                    }
                    else if (response.Parameters[i].Key == "SqlPassword")
                    {
                        result.Password = response.Parameters[i].Value;
                    }
                    else if (response.Parameters[i].Key == "SslCaCert")
                    {
                        SslCaCert = response.Parameters[i].Value;
                    }
                    else if (response.Parameters[i].Key == "SslClientCert")
                    {
                        SslClientCert = response.Parameters[i].Value;
                    }
                    else if (response.Parameters[i].Key == "SslClientKey")
                    {
                        SslClientKey = response.Parameters[i].Value;
                    }
                }



            }
            else
            {
                // Action names are compared case-sensitively. For example, "credentials-error"
                // contains ERROR but matches no branch, so it becomes the general error. Only
                // Credentials-Error and Session-Error raise a WebserviceException, whose text
                // GetCloudLogin passes on. Every plain Exception, and a null response, ends up as
                // the general-error text there.
                if (response != null && response.Action.ToUpper().Contains("ERROR"))
                {
                    if (string.Compare(response.Action, "General-Error") == 0)
                    {
                        throw new Exception(configuration.TranslationCollection.GetTranslation("ErrorMessageGeneralError"));
                    }
                    else if (string.Compare(response.Action, "Service-Error") == 0)
                    {
                        throw new Exception(configuration.TranslationCollection.GetTranslation("ErrorMessageServiceError"));
                    }
                    else if (string.Compare(response.Action, "Credentials-Error") == 0)
                    {
                        throw new WebserviceException(configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidCloudCredentials"));
                    }
                    else if (string.Compare(response.Action, "Session-Error") == 0)
                    {
                        throw new WebserviceException(configuration.TranslationCollection.GetTranslation("ErrorMessageSessionError"));
                    }
                    else
                    {
                        throw new Exception(configuration.TranslationCollection.GetTranslation("ErrorMessageGeneralError"));
                    }
                }
                else
                {
                    throw new Exception(configuration.TranslationCollection.GetTranslation("ErrorMessageGeneralError"));
                }

            }

            return result;
        }

        /// <summary>
        /// These three are static, so every window and call shares them.
        /// </summary>
        public static string SslCaCert { get; set; }

        public static string SslClientCert { get; set; }

        public static string SslClientKey { get; set; }

        private void ComboBoxAuthentication_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            this.UpdateUIAuthentication();
        }

        /// <summary>
        /// When the authentication is not domain, the user name is cleared only if it still equals
        /// the current Windows account name. A name the user typed is kept, while the one filled in
        /// for domain mode is removed on switching back to basic.
        /// </summary>
        private void UpdateUIAuthentication()
        {
            // AuthenticationDomain is the domain entry, the same value ReadAuthenticationFile
            // maps to Domain. Domain login always fills in the current Windows account name.
            if (ComboBoxAuthentication.SelectedItem != null && ((Authentication)ComboBoxAuthentication.SelectedItem).NumericValue == Authentication.AuthenticationDomain)
            {
                this.TextBoxUserName.Text = WindowsIdentity.GetCurrent().Name;
            }
            else
            {
                if (this.TextBoxUserName.Text == WindowsIdentity.GetCurrent().Name)
                {
                    this.TextBoxUserName.Clear();
                }
            }
        }

        /// <summary>
        /// The whole file content is parsed as one integer; int.TryParse accepts surrounding
        /// whitespace, so "1\r\n" still works. "0" maps to Basic and "1" to Domain, while any other
        /// number, text that does not parse, or a missing file gives Basic.
        /// </summary>
        public static Authentication ReadAuthenticationFile()
        {
            if (AuthenticationFileExists())
            {
                using (StreamReader sr = new StreamReader(AppDataFiles.AUTHENTICATION_FILEPATH))
                {
                    if (int.TryParse(sr.ReadToEnd(), out int parsed))
                    {
                        switch (parsed)
                        {
                            case 0:
                                return Authentication.Basic;
                            case 1:
                                return Authentication.Domain;
                        }
                    }
                }
            }
            return Authentication.Basic;
        }

        public static bool AuthenticationFileExists()
        {
            return File.Exists(AppDataFiles.AUTHENTICATION_FILEPATH);
        }

        /// <summary>
        /// Activate brings the window to the front. The splash screen is stopped in finally, so it
        /// ends even if activation throws.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Activate();
            }
            catch (Exception excp)
            {
                excp.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen(true, this);
            }
        }
    }
}
