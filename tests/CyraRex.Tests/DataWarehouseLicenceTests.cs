using System;
using System.Linq;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Initialize;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using Xunit;

namespace CyraRex.Tests
{
    [Collection(DataWarehouseCollection.Name)]
    public class DataWarehouseLicenceTests
    {
        private readonly DataWarehouseFixture _fixture;

        public DataWarehouseLicenceTests(DataWarehouseFixture fixture) => _fixture = fixture;

        [Fact]
        public void NewDatabaseIsUnregisteredAndTheLicenceServerRefusesToRegisterIt()
        {
            Assert.False(DatabaseDeploymentController.DatabaseIsRegistered(_fixture.Client));

            Assert.ThrowsAny<Exception>(() => DatabaseDeploymentController.RegisterDatabase(_fixture.Configuration, _fixture.Client, "MASTER-KEY-1"));

            Assert.Contains("CheckMasterKeyActivationRequest", _fixture.LicenceServer.Received);
            Assert.False(DatabaseDeploymentController.DatabaseIsRegistered(_fixture.Client));
            Assert.Equal(string.Empty, _fixture.Scalar("SELECT A FROM sys_settings"));
        }

        [Fact]
        public void TheAdministratorLogsInWithinTheSeatCount()
        {
            // A new database allows no seat (sys_settings.D = 0).
            Assert.False(SessionController.NewSessionIsPossible(_fixture.Client));

            _fixture.Scalar("UPDATE sys_settings SET D = 1");
            try
            {
                // LoginHandler.ButtonLogin_Click_1: the deployment's administrator, then a session within the seat count.
                var error = string.Empty;
                var administrator = StartUpController.InitializeUser(_fixture.Configuration, _fixture.Client, _fixture.Configuration.TranslationCollection, ref error, Authentication.Basic, "admin", "admin", true, false, true, true);
                Assert.Equal(PersonUser.ADMINISTRATOR_HASHCODE, administrator?.Hashcode);
                Assert.True(SessionController.NewSessionIsPossible(_fixture.Client));
                var session = SessionController.OpenNewSession(_fixture.Client, administrator, _fixture.Configuration.Identifier);
                Assert.True(SessionController.OpenSessionBelongsToDatabase(_fixture.Client, session));
                Assert.False(SessionController.NewSessionIsPossible(_fixture.Client));
            }
            finally
            {
                _fixture.Scalar("UPDATE sys_settings SET D = 0; DELETE FROM sys_session");
            }
        }
    }
}
