using System;
using System.Linq;
using System.Threading;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Initialize;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Interfaces;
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

        private sealed class MainWindow : IMainWindow
        {
            public readonly ManualResetEventSlim SessionEnded = new ManualResetEventSlim();
            public void ForceSessionEnd() => SessionEnded.Set();
        }

        [Fact]
        public void ASessionClosedByTheAdministratorEndsOnTheClientOfItsUser()
        {
            var dc = _fixture.DataCollection;
            var user = new PersonUser { Username = "kasse", Lastname = "Kasse", IsLoaded = true };
            Assert.True(StoringProcessor.HandleStorable(user));
            dc.PersonUser.Add(user);
            var synchronizer = SynchronizingProcessor.Instance(dc, null);
            var window = new MainWindow();
            var (previousUser, previousName) = (dc.CurrentUser, dc.Configuration.User);
            try
            {
                // AdministratePersonUserHandler.ButtonCloseSession_Click on the administrator's client ...
                dc.Configuration.User = "admin (SESSION-ID 1)";
                new SynchronizingLogDataAccessObject(dc).CreateSynchronizingLog(user, SynchronizingLogDataAccessObject.SYNCHRONIZING_ACTION_LOGOUT);
                // ... reaches the synchronizer of the user's client, which ends the session through the main window.
                (dc.CurrentUser, dc.Configuration.User, synchronizer.MainWindow) = (user, "kasse (SESSION-ID 2)", window);
                synchronizer.DoSave();
                Assert.True(window.SessionEnded.Wait(TimeSpan.FromSeconds(20)));
            }
            finally
            {
                (dc.CurrentUser, dc.Configuration.User, synchronizer.MainWindow) = (previousUser, previousName, null);
            }
        }
    }
}
