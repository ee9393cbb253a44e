/*
 * Checks the licence and session rules against the shared test database. The first test asks the
 * licence server stub to register the database and expects a refusal that leaves it unregistered.
 * The second test opens a session only after the seat count in sys_settings is raised. The third
 * has an administrator write a logout entry for another user and waits for that user's
 * synchronizer to end the session through a stub main window. Each test that changes shared state
 * puts it back in a finally block.
 */
using System;
using System.Linq;
using System.Threading;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models.Storable;
using Xunit;

namespace CyraRex.Tests
{
    /// <summary>
    /// Classes in one xUnit collection share the DataWarehouseFixture and do not run in parallel,
    /// so anything a test changes on it must be restored.
    /// </summary>
    [Collection(DataWarehouseCollection.Name)]
    public class DataWarehouseLicenceTests
    {
        private readonly DataWarehouseFixture _fixture;

        public DataWarehouseLicenceTests(DataWarehouseFixture fixture) => _fixture = fixture;

        [Fact]
        public void NewDatabaseIsUnregisteredAndTheLicenceServerRefusesToRegisterIt()
        {
            Assert.False(DatabaseDeploymentController.DatabaseIsRegistered(_fixture.Client));

            // Assert.Throws matches the exact type, so the refusal must be a plain Exception and
            // not a subclass.
            var refusal = Assert.Throws<Exception>(() => DatabaseDeploymentController.RegisterDatabase(_fixture.Configuration, _fixture.Client, "MASTER-KEY-1"));

            Assert.Equal("The registration service did not confirm the master key; the database stays unregistered.", refusal.Message);
            // Received lists the requests the stub got, which shows the refusal came from the
            // licence server.
            Assert.Contains("CheckMasterKeyActivationRequest", _fixture.LicenceServer.Received);
            Assert.False(DatabaseDeploymentController.DatabaseIsRegistered(_fixture.Client));
            Assert.Equal(string.Empty, _fixture.Scalar("SELECT A FROM sys_settings"));
        }

        [Fact]
        public void ALoginGetsASessionOnlyWithinTheSeatCount()
        {
            // The fixture's session takes the database's one seat; LoginHandler.ButtonLogin_Click_1 opens one where a seat is free.
            Assert.False(SessionController.NewSessionIsPossible(_fixture.Client));
            // Raising D to 2 frees a second seat next to the fixture's session.
            _fixture.Scalar("UPDATE sys_settings SET D = 2");
            try
            {
                Assert.True(SessionController.NewSessionIsPossible(_fixture.Client));
                var session = SessionController.OpenNewSession(_fixture.Client, _fixture.DataCollection.CurrentUser, _fixture.Configuration.Identifier);
                Assert.True(SessionController.OpenSessionBelongsToDatabase(_fixture.Client, session));
                // With the new session open, both seats are taken again.
                Assert.False(SessionController.NewSessionIsPossible(_fixture.Client));
            }
            finally
            {
                // Resets the seat count and deletes every session except the fixture's own, so
                // later tests start with one occupied seat.
                _fixture.Scalar($"UPDATE sys_settings SET D = 1; DELETE FROM sys_session WHERE Id <> {_fixture.DataCollection.Session.Id}");
            }
        }

        private sealed class MainWindow : IMainWindow
        {
            /// <summary>
            /// A wait handle lets the test block until ForceSessionEnd is called, whatever thread
            /// calls it.
            /// </summary>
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
            // Saved so the finally block can hand the shared DataCollection back unchanged.
            var (previousUser, previousName) = (dc.CurrentUser, dc.Configuration.User);
            try
            {
                // AdministratePersonUserHandler.ButtonCloseSession_Click on the administrator's client ...
                dc.Configuration.User = "admin (SESSION-ID 1)";
                // The logout entry names the new user and is written while the configuration
                // carries the administrator's name.
                new SynchronizingLogDataAccessObject(dc).CreateSynchronizingLog(user, SynchronizingLogDataAccessObject.SYNCHRONIZING_ACTION_LOGOUT);
                // ... reaches the synchronizer of the user's client, which ends the session through the main window.
                (dc.CurrentUser, dc.Configuration.User, synchronizer.MainWindow) = (user, "kasse (SESSION-ID 2)", window);
                // DoSave is expected to pick up the logout entry and call ForceSessionEnd; the
                // 20-second wait keeps the test from hanging if it never does.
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
