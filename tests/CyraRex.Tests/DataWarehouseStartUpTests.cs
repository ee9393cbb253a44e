/*
 * Checks two things against the shared DataWarehouseFixture. First, that starting on an empty
 * database deploys the schema at the models' version and leaves the DataCollection loaded, with
 * its settings and the signed-in administrator. Second, that writing the language file twice keeps
 * only the last language. The language test points the file path to a temporary file and puts the
 * original path back in finally, so later readers of that path are not affected.
 */
using System;
using System.IO;
using IxriNo.DataWarehouse.Controller;
using Xunit;
using Config = CyraRex.DataWarehouse.Config;

namespace CyraRex.Tests
{
    /// <summary>
    /// Classes in the same xUnit collection share one fixture instance and are not run in parallel
    /// with each other, so all of them work on one database.
    /// </summary>
    [Collection(DataWarehouseCollection.Name)]
    public class DataWarehouseStartUpTests
    {
        private readonly DataWarehouseFixture _fixture;

        public DataWarehouseStartUpTests(DataWarehouseFixture fixture) => _fixture = fixture;

        [Fact]
        public void DeployOnEmptyDatabaseThenDataCollectionComesUpLoaded()
        {
            // The login deploys only where DatabaseMySqlIsDeployed says no: true now, so a second start skips it.
            Assert.False(_fixture.DeployedBeforeStart);
            Assert.True(DatabaseDeploymentController.DatabaseMySqlIsDeployed(_fixture.Client));
            Assert.Equal(IxriNo.DataWarehouse.Models.AppDataFiles.VERSION, DatabaseDeploymentController.GetDatabaseVersion(_fixture.Client));

            Assert.True(_fixture.DataCollection.IxriNoSettings.IsStored);
            Assert.True(InitialLoading.AllLoaded);
            // StartUpErrors must be exactly empty; if it is not, Assert.Equal shows the collected
            // text in the failure message.
            Assert.Equal(string.Empty, _fixture.StartUpErrors);

            // The start leaves the settings with the deployment's country (of the language) and the administrator, who
            // logged in before it, loaded with his groups and rights.
            Assert.Equal("DE", _fixture.DataCollection.IxriNoSettings.DefaultCountry?.IsoCode);
            var administrator = _fixture.DataCollection.CurrentUser;
            Assert.Equal("Administrator", administrator.Lastname);
            Assert.True(UserRightsController.ProoveUserRight(_fixture.Configuration, administrator.CombinedRightsBitMask, "ADMINISTRATION", "ADMINISTRATE"));
        }

        [Fact]
        public void LanguageChosenAgainReplacesTheOneInTheLanguageFile()
        {
            var languageFile = Config.AppDataFiles.LANGUAGE_FILEPATH;
            Config.AppDataFiles.LANGUAGE_FILEPATH = Path.Combine(Path.GetTempPath(), "lang-" + Guid.NewGuid().ToString("N"));
            try
            {
                // The second write must replace the first rather than add to it, so the file read
                // back holds only "DE".
                Config.ConfigurationHandler.WriteLanguageFile("EN");
                Config.ConfigurationHandler.WriteLanguageFile("DE");
                Assert.Equal("DE", Config.ConfigurationHandler.ReadLanguageFile());
            }
            finally
            {
                // The delete uses the temporary path, so it has to run before the original path is
                // restored; in the other order the real language file would be deleted.
                File.Delete(Config.AppDataFiles.LANGUAGE_FILEPATH);
                Config.AppDataFiles.LANGUAGE_FILEPATH = languageFile;
            }
        }
    }
}
