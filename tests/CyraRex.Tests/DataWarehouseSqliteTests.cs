/*
 * Deploys a new SQLite database file into a temporary folder and updates it through a client
 * opened on the file. It then checks the stored version, round trips storables through
 * GenericStorableController and logs in the deployment's administrator. The configuration's SQLite
 * path is pointed at the temporary file for the test and put back in finally, where connection
 * pools are cleared before the folder is deleted.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using DatabaseApi.Adapter;
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Interfaces;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Initialize;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using SqliteApi.Adapter;
using Xunit;

namespace CyraRex.Tests
{
    [Collection(DataWarehouseCollection.Name)]
    public class DataWarehouseSqliteTests
    {
        private readonly DataWarehouseFixture _fixture;

        public DataWarehouseSqliteTests(DataWarehouseFixture fixture) => _fixture = fixture;

        /// <summary>Commands on the SQLite client, as the data collection's provider makes them on its client.</summary>
        private class ClientCommandProvider : IIDbCommandProvider
        {
            private readonly Database _client;
            public ClientCommandProvider(Database client) => _client = client;
            public IDbCommand CreateCommand() => _client.CreateCommand(string.Empty);
        }

        [Fact]
        public void SqliteDeploymentCreatesTheFileAndAStorableRoundTrips()
        {
            // A new folder for each run.
            var folder = Path.Combine(Path.GetTempPath(), "cyrarex-dw-" + Guid.NewGuid().ToString("N"));
            var configuration = _fixture.Configuration;
            // The configured path is kept to be restored in finally.
            var mySqlPath = configuration.SqliteFilePath;
            // LoginSettingsHandler.DeploySqliteDatabase: the file in the chosen folder, then the update on a client opened on it.
            configuration.SqliteFilePath = Path.Combine(folder, "local.jtdata");
            try
            {
                var deploymentController = new DatabaseDeploymentController();
                // Deployment must come before the update below, which needs the client opened on
                // the new file.
                deploymentController.DeployDatabaseSqlite(configuration, "de-de", new StringBuilder());
                Database client = new SQLiteDatabase(configuration.SqliteFilePath, AppDataFiles.PROCEDURE_FILE_PATH);
                deploymentController.UpdateDatabase(configuration, client, false, true);

                Assert.True(File.Exists(configuration.SqliteFilePath));
                Assert.True(DatabaseDeploymentController.DatabaseSqliteIsDeployed(client));
                // The deployed version must equal the application's VERSION constant.
                Assert.Equal(AppDataFiles.VERSION, DatabaseDeploymentController.GetDatabaseVersion(client));

                var controller = new GenericStorableController { CommandProvider = new ClientCommandProvider(client) };
                var customer = new Customer { Company = "Bühnenbau Lenz", Lastname = "Lenz" };
                controller.Store(customer);
                // A separate controller on the same provider loads the customer back; Single fails
                // unless exactly one customer has that hashcode.
                var loaded = new GenericStorableController { CommandProvider = controller.CommandProvider }.LoadAll<Customer>(null, c => c.Hashcode == customer.Hashcode).Single();
                // The name contains a non-ASCII character, so text encoding is checked as well.
                Assert.Equal("Bühnenbau Lenz", loaded.Company);
                Assert.Equal("Lenz", loaded.Lastname);
                // A storable with a collection: its load query aggregates the collection with json_arrayagg.
                var tax = new Tax { Name = "MwSt", Value = 19m };
                controller.Store(tax);
                Assert.Equal(19m, new GenericStorableController { CommandProvider = controller.CommandProvider }.LoadAll<Tax>(null, t => t.Hashcode == tax.Hashcode).Single().Value);

                // The deployment's administrator logs in on the file too.
                var error = string.Empty;
                // Logs in with the deployment's administrator on the new file; a null user fails
                // the test.
                Assert.NotNull(StartUpController.InitializeUser(configuration, client, configuration.TranslationCollection, ref error, Authentication.Basic, "admin", "admin", true, false, true, true));
            }
            finally
            {
                configuration.SqliteFilePath = mySqlPath;
                // Deleting the folder can fail while a pooled connection still holds the file
                // open, so the pools are cleared first.
                System.Data.SQLite.SQLiteConnection.ClearAllPools();
                Directory.Delete(folder, true);
            }
        }
    }
}
