using System;
using System.IO;
using System.Linq;
using System.Threading;
using DatabaseApi.Adapter;
using DevartMySqlApi.Adapter;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Initialize;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Translation;
using IxriNo.DataWarehouse.Webservice.Controller;
using MySqlConnector;
using RegistrationService;
using Xunit;

namespace CyraRex.Tests
{
    /// <summary>
    /// 007 started once per test run as the program starts it, on a fresh MariaDB database: the CYRAREX_DB_*
    /// server and user, database CYRAREX_DB_NAME + "_dw_" + random, created here and dropped at the end
    /// (the user needs ALL on `cyrarex\_%`, which .ci/run grants). Put [Collection(DataWarehouseCollection.Name)]
    /// on a test class and take the fixture in its constructor:
    ///   Configuration        the MySQL profile as the login settings dialog makes it; its service URLs come
    ///                        from content-files/service.sw, which points at LicenceServer (refuses everything);
    ///   Client               the MySQLDatabase of the login (StartUpController.NewMySQLDatabase);
    ///   DataCollection       DataCollection.CurrentInstance after the start-up steps and the initial loading,
    ///                        with StoringProcessor and SynchronizingProcessor running; its CurrentUser is the
    ///                        deployment's administrator, logged in before the start, in a session of the one seat
    ///                        the fixture gives the database;
    ///   DeployedBeforeStart  what DatabaseMySqlIsDeployed said before the deployment;
    ///   StartUpErrors        what the start-up logged;
    ///   LoggedErrors()       the exception log (Configuration.LogPath) since ForgetLoggedErrors(); empty while
    ///                        nothing failed (tests share the log: call ForgetLoggedErrors() first);
    ///   Scalar(sql)          runs SQL straight on the database, past the program's code, and gives the first value.
    /// The DataCollection is a process-wide singleton: tests share it and leave it usable.
    /// </summary>
    public sealed class DataWarehouseFixture : IDisposable
    {
        private static string Env(string name, string fallback) => Environment.GetEnvironmentVariable(name) is { Length: > 0 } v ? v : fallback;

        private readonly ThreadUtilities _threadUtilities = new ThreadUtilities();
        private readonly string _serverConnectionString;

        public DataWarehouseFixture()
        {
            var server = new MySqlConnectionStringBuilder
            {
                Server = Env("CYRAREX_DB_HOST", "127.0.0.1"),
                Port = uint.Parse(Env("CYRAREX_DB_PORT", "3306")),
                UserID = Env("CYRAREX_DB_USER", "cyrarex"),
                Password = Env("CYRAREX_DB_PASSWORD", "cyrarex"),
            };
            _serverConnectionString = server.ConnectionString;
            DatabaseName = Env("CYRAREX_DB_NAME", "cyrarex_test") + "_dw_" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Execute($"CREATE DATABASE `{DatabaseName}` CHARACTER SET utf8mb4");
            LicenceServer = new RegistrationServer();
            try
            {
                File.WriteAllText(AppDataFiles.SERVICE_URL_FILE_PATH, "url=" + LicenceServer.BaseAddress);

                // LoginSettingsHandler.SaveButton_Click for a new MySQL profile. The dialog deploys only once the
                // licence server or a registration key allows it; here the stand-in refuses, so the fixture deploys.
                Configuration = ConfigurationHandler.Default;
                Configuration.LogPath = Path.Combine(Path.GetTempPath(), DatabaseName + ".log");
                Configuration.Instance = Configuration;
                // App start (StartUpController.InstallAppData) keeps the language folder in place; its .lang files ship with content-files.
                AppDataInstaller.InstallLangFilesFolder();
                Configuration.InitializeTranslations();
                ServiceUrlController.InitializeServiceUrl(AppDataFiles.SERVICE_URL_FILE_PATH, out var registrationServiceUrl, out var connectionServiceUrl, out var updateServiceUrl);
                Configuration.RegistrationServiceUrl = registrationServiceUrl;
                Configuration.ConnectionServiceUrl = connectionServiceUrl;
                Configuration.UpdateServiceUrl = updateServiceUrl;
                Configuration.Name = DatabaseName;
                Configuration.IsMySql = true;
                Configuration.MySql.Server = server.Server;
                Configuration.MySql.Port = server.Port.ToString();
                Configuration.MySql.Database = DatabaseName;
                Configuration.MySql.User = server.UserID;
                Configuration.MySql.Password = server.Password;
                var deploymentController = new DatabaseDeploymentController();
                Database settingsClient = new MySQLDatabase(Configuration.MySql.Server, Configuration.MySql.Port, Configuration.MySql.Database, Configuration.MySql.User, Configuration.MySql.Password, AppDataFiles.PROCEDURE_FILE_PATH, false);
                DeployedBeforeStart = DatabaseDeploymentController.DatabaseMySqlIsDeployed(settingsClient);
                if (!DeployedBeforeStart)
                {
                    deploymentController.SetServerVariables(Configuration, settingsClient);
                    deploymentController.DeployDatabaseMySql(Configuration, settingsClient, Configuration.TranslationCollection.IsoCode);
                }
                Configuration.SetIdentifierForConfiguration(settingsClient, Configuration);

                // LoginHandler.ButtonLogin_Click_1: the client of the profile, the login of the deployment's administrator and a
                // session within the seat count (sys_settings.D, the seats the update service grants; a new database has none: one here).
                Client = StartUpController.NewMySQLDatabase(Configuration.MySql);
                var loginError = string.Empty;
                var administrator = StartUpController.InitializeUser(Configuration, Client, Configuration.TranslationCollection, ref loginError, Authentication.Basic, "admin", "admin", true, false, true, true);
                Scalar("UPDATE sys_settings SET D = 1");
                var session = SessionController.NewSessionIsPossible(Client) ? SessionController.OpenNewSession(Client, administrator, Configuration.Identifier) : null;

                // StartUpController.InitializeDataCollection reads WPF's Application.Current and makes WPF brushes
                // (Process.GenerateColorBrushes), which need Windows: its other steps, in its order. Then, as StartUp goes on
                // (006's key and update checks aside: the licence server refuses), InitializeConfigurationInModel and InitializeDataProcessors.
                DataCollection = DataCollection.Instance(Configuration, Client, null, SynchronizationContext.Current);
                DataCollection.CurrentUser = administrator;
                DataCollection.Configuration.User = string.Format("{0} (SESSION-ID {1})", administrator.Username, session.Id);
                DataCollection.Session = session;
                SessionController.SerializeSession(session, AppDataFiles.SESSION_FILE_PATH);
                DefaultTranslatableEnumCollectionBuilder.Build();
                DataCollection.GenericStorableController.ReplaceGetMethod(typeof(TranslationCollection), numericValue => DataCollection.CurrentInstance.Languages.FirstOrDefault(l => l.NumericValue == (int)numericValue));
                DataCollection.GenericStorableController.ReplaceGetMethod(typeof(Country), value => StaticTranslatableEnumCollection<Country>.GetObjects().FirstOrDefault(c => c.IsoCode == (string)value));
                OwnerType.SetupOwnerTypes();
                SpecialDateRelativeToToday.SetupSpecialDates();
                TaskState.SetupTaskStates();
                PrintOverrideType.SetupPrintOverrideTypes();
                CalculateArticleAvailabilityType.SetupCalculateArticleAvailabilityTypes();
                DeviceAssignmentStatus.SetupDeviceAssignmentStatus();
                ProcessContainsArticleTypeStatus.SetupProcessContainsArticleTypeStatus();
                StartUpController.InitializeConfigurationInModel(Configuration, DataCollection.IxriNoSettings);
                StartUpController.InitializeDataProcessors(_threadUtilities, DataCollection);

                // StartUpController.LoadInitialData's task stops at its WPF tooltip settings here: its other steps, to its end (the
                // scheduler's timer is off while the profile runs no background activity).
                StartUpController.InitializeTaskTypes(DataCollection);
                StoringProcessor.InitialLoadingAsynchronous(DataCollection, 0, false, 4);
                SharepointController.PrepareSharepoint(DataCollection.Configuration);
                Configuration.ABSENCE_ARTICLE_NAME = DataCollection.Configuration.TranslationCollection.GetTranslation("Absence");
                StartUpErrors = LoggedErrors();
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        public string DatabaseName { get; }
        public Configuration Configuration { get; }
        public Database Client { get; }
        public DataCollection DataCollection { get; }
        public bool DeployedBeforeStart { get; }
        public string StartUpErrors { get; }
        public RegistrationServer LicenceServer { get; }

        public string LoggedErrors() => File.Exists(Configuration.LogPath) ? File.ReadAllText(Configuration.LogPath) : string.Empty;

        public void ForgetLoggedErrors() => File.Delete(Configuration.LogPath);

        public object Scalar(string sql)
        {
            using var connection = new MySqlConnection(_serverConnectionString + ";Database=" + DatabaseName);
            connection.Open();
            using var command = new MySqlCommand(sql, connection);
            return command.ExecuteScalar();
        }

        private void Execute(string sql)
        {
            using var connection = new MySqlConnection(_serverConnectionString);
            connection.Open();
            using var command = new MySqlCommand(sql, connection);
            command.ExecuteNonQuery();
        }

        public void Dispose()
        {
            _threadUtilities.StopRunning = true;
            DataCollection?.WaitForQueue();
            Execute($"DROP DATABASE IF EXISTS `{DatabaseName}`");
            LicenceServer.Dispose();
            File.Delete(AppDataFiles.SESSION_FILE_PATH);
            if (Configuration != null)
            {
                File.Delete(Configuration.LogPath);
            }
        }
    }

    [CollectionDefinition(Name)]
    public class DataWarehouseCollection : ICollectionFixture<DataWarehouseFixture>
    {
        public const string Name = "DataWarehouse";
    }
}
