/*
 * Tests the data warehouse's link to the BelviDor service through the shared DataWarehouseFixture,
 * plus a class fixture that starts the server and registers the connection to the own database
 * before the first test. Each test resolves clients from the own database's service provider,
 * drives them or the collection's dictionaries, and checks results in memory or with SQL through
 * the fixture's Scalar. Every test gets a fresh tag, which is appended to the names it creates,
 * and a starting offset into the error log. Tests that change shared state (the token, the current
 * user, a partner connection) put it back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using AutoMapper;
using BelviDorService;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.BelviDor;
using IxriNo.DataWarehouse.Models.Storable;
using Microsoft.Extensions.DependencyInjection;
using RenreTra.LocalData.Clients;
using RenreTra.LocalData.Interfaces;
using RenreTra.TransferModels.DTOs;
using RenreTra.TransferModels.Requests;
using Xunit;

namespace CyraRex.Tests
{
    /// <summary>
    /// The BelviDor service as 007 joins it: the connection to the own database (a BelvidorConnection
    /// row) makes DataCollection.ServiceProviderOwnDatabase build 010's clients against the
    /// stand-in, started once for this class on a free local port. The connections are switched off
    /// again when done (removing them from the collection would reach for the WPF dispatcher).
    /// </summary>
    [Collection(DataWarehouseCollection.Name)]
    public class DataWarehouseBelvidorTests : IClassFixture<DataWarehouseBelvidorTests.OwnService>
    {
        /// <summary>
        /// xUnit creates one instance for the whole class, calls InitializeAsync before the first
        /// test and DisposeAsync after the last, so every test shares this server and connection.
        /// </summary>
        public sealed class OwnService : IAsyncLifetime
        {
            public BelviDorServer Server { get; private set; }
            public BelvidorConnection Connection { get; private set; }

            public async Task InitializeAsync()
            {
                // The single entry is the username and password pair that the connection below
                // stores, which lets the own database's clients come signed in.
                Server = await BelviDorServer.StartAsync(0, new Dictionary<string, string> { ["dispo"] = "geheim" });
                // BelvidorConnectionHandler: the connection to the own database, stored and added.
                Connection = new BelvidorConnection { Name = "Eigene Datenbank", IsEnabled = true, IsConnectionToOwnDatabase = true, Url = Server.BaseAddress.ToString(), Username = "dispo", Password = "geheim", IsLoaded = true };
                StoringProcessor.HandleStorable(Connection);
                IxriNo.DataWarehouse.DataCollection.CurrentInstance.BelvidorConnections.AddUnique(Connection);
            }

            public async Task DisposeAsync()
            {
                Connection.IsEnabled = false;
                await Server.DisposeAsync();
            }
        }

        private readonly DataWarehouseFixture _fixture;
        private readonly OwnService _service;
        /// <summary>
        /// xUnit builds a new class instance per test, so each test gets its own eight hex
        /// characters, for example "3f2a9c1b" (format "N" has no hyphens), to tell its rows apart
        /// from earlier runs in the shared database.
        /// </summary>
        private readonly string _tag = Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly int _logLength;

        public DataWarehouseBelvidorTests(DataWarehouseFixture fixture, OwnService service)
        {
            _fixture = fixture;
            _service = service;
            // The log belongs to the collection fixture and keeps errors from earlier tests, so
            // only the part after this length counts for this test.
            _logLength = fixture.LoggedErrors().Length;
        }

        /// <summary>
        /// For example, a log of 120 characters at construction and 150 now yields just the last
        /// 30.
        /// </summary>
        private string NewErrors() => _fixture.LoggedErrors().Substring(_logLength);

        /// <summary>
        /// Read from the fixture on every use rather than held in a field.
        /// </summary>
        private IServiceProvider Own => _fixture.DataCollection.ServiceProviderOwnDatabase;

        [Fact]
        public async Task LoginTakesTheStoredPasswordAndRefusesAWrongOne()
        {
            // True here only because the class fixture added an enabled connection marked as the
            // own database.
            Assert.True(_fixture.DataCollection.BelvidorOwnConfigured);
            // The clients of the own database come signed in with the stored credentials.
            var auth = Own.GetRequiredService<AuthClient>();
            Assert.True(auth.IsAuthenticated);
            // Signing out first makes the two logins below start from an unauthenticated client.
            await auth.LogoutAsync();

            Assert.False(await _fixture.DataCollection.BelvidorLogin(_service.Connection, "falsch", auth));
            // The empty password succeeds, so BelvidorLogin falls back to the password stored on
            // the connection; the token check then confirms that the service accepts the new
            // token.
            Assert.True(await _fixture.DataCollection.BelvidorLogin(_service.Connection, "", auth));
            Assert.True(await auth.CheckTokenAsync());
        }

        [Fact]
        public async Task CallsWithATokenTheServiceDidNotIssueGiveTheFailureValues()
        {
            // The cast exposes Token and SetTokenAsync. The null check after CheckTokenAsync shows
            // that clients resolved later share this provider.
            var tokens = (BelvidorTokenProvider)Own.GetRequiredService<ITokenProvider>();
            // Kept so the finally block can restore it; without that, the later tests in this
            // class would run with a refused or null token.
            var signedIn = tokens.Token;
            await tokens.SetTokenAsync("not-issued");
            try
            {
                var client = Own.GetRequiredService<ArticleLocationProtocolClient>();
                // Each call reports the refusal through its failure value (null, an empty list,
                // false) rather than by throwing.
                Assert.Null(await client.CreateAsync(new ArticleLocationProtocolDto { Name = "Rückgabe " + _tag }));
                Assert.Empty(await client.SearchAsync());
                Assert.False(await client.DeleteAsync("unknown"));
                // The token check drops the refused token.
                Assert.False(await Own.GetRequiredService<AuthClient>().CheckTokenAsync());
                Assert.Null(tokens.Token);
            }
            finally
            {
                await tokens.SetTokenAsync(signedIn);
            }
        }

        [Fact]
        public async Task BookingStatusAndConfirmationAnsweredWithAnErrorGiveTheFailureValues()
        {
            // The stand-in serves neither call, so both are answered with an error status: the
            // booking status check gives an empty list and the confirmation throws, neither a null.
            Assert.Empty(await Own.GetRequiredService<ArticleInstanceClient>().CheckBookingStatusAsync(new CheckArticleBookingStatusRequest()));
            await Assert.ThrowsAsync<HttpRequestException>(() => Own.GetRequiredService<ProcessProjectClient>().CreateConfirmationAsync("unknown", default));
        }

        [Fact]
        public async Task WorkingTimeModelOfACrewContractIsKeptByTheService()
        {
            var dc = _fixture.DataCollection;
            // The crew is stored first, so the contract's Person refers to a stored row.
            var crew = new Crew { Firstname = "Lena", Lastname = "Vertrag " + _tag, IsLoaded = true };
            Assert.True(StoringProcessor.HandleStorable(crew));

            // PersonCrewContractHandler.Save for a new contract: the model goes to the service, the contract to the database.
            var mapper = Own.GetRequiredService<IMapper>();
            // The other weekdays are left unset, so the total is 8 + 8 + 6.5 = 22.5, which is
            // asserted after reloading.
            var model = new WorkingTimeModelTemplate { Name = crew.Lastname, WorkHoursMonday = 8, WorkHoursTuesday = 8, WorkHoursWednesday = 6.5m, WagePerHour = 18.5m, VacationDays = 28 };
            // The template is mapped to a DTO, created at the service and mapped back, so created
            // carries the Hashcode the service assigned.
            var created = mapper.Map<WorkingTimeModelTemplate>(await Own.GetRequiredService<WorkingTimeModelClient>().CreateAsync(mapper.Map<WorkingTimeModelDto>(model)));
            Assert.NotNull(created);
            dc.WorkingTimeModels.Add(created);
            // HoursPerWeek takes the same 22.5 from the template; the contract stores only the
            // model's hashcode, not the model.
            var contract = new Contract { Person = crew, Name = "Vollzeit", WorkingTimeModelHashcode = created.Hashcode, HoursPerWeek = model.GetTotalWorkingHours(), WorkOnMonday = true, IsLoaded = true };
            Assert.True(StoringProcessor.HandleStorable(contract));

            // Another client reads the model of the stored contract from the service.
            var storedModelHashcode = (string)_fixture.Scalar($"SELECT WorkingTimeModelHashcode FROM personcrewcontracts WHERE Hashcode = '{contract.Hashcode}'");
            // A fresh dictionary, not dc.WorkingTimeModels, so the model has to come from the
            // service rather than from the object added above.
            var loaded = new WorkingTimeModelStorableDictionary(Own).EnsureLoaded(storedModelHashcode);
            Assert.Equal(22.5m, loaded.GetTotalWorkingHours());
            Assert.Equal(28m, loaded.VacationDays);
            Assert.Equal(crew.Lastname, loaded.Name);
            // The new log text is the failure message, so a failing run shows which errors were
            // logged.
            Assert.True(NewErrors() == string.Empty, NewErrors());
        }

        [Fact]
        public async Task ArticleLocationProtocolsAreLoadedFromTheServiceWithTheirStoragePlace()
        {
            var dc = _fixture.DataCollection;
            var warehouse = new Warehouse { Name = "Außenlager " + _tag, IsLoaded = true };
            var place = new WarehouseStoragePlace { Warehouse = warehouse, StoragePlace = "Container 7", IsLoaded = true };
            // Warehouse and place are stored in one call, with the warehouse first in the list.
            Assert.True(StoringProcessor.HandleStorable(new List<IxriNo.DataWarehouse.Models.IStorableBase> { warehouse, place }));
            // The place has to be in the collection for loaded protocols to link to this same
            // instance, as Assert.Same checks below.
            dc.WarehouseStoragePlaces.Add(place);

            // ArticleLocationProtocolHandler.Save for a new protocol.
            var mapper = Own.GetRequiredService<IMapper>();
            var client = Own.GetRequiredService<ArticleLocationProtocolClient>();
            var protocol = new ArticleLocationProtocol { Name = "Rückgabe " + _tag, Date = new DateTime(2030, 5, 4), WarehouseStoragePlace = place, WarehouseStoragePlaceHashcode = place.Hashcode };
            // This protocol has no storage place, so loading it must not depend on a link.
            var other = new ArticleLocationProtocol { Name = "Ausgabe " + _tag, Date = new DateTime(2030, 5, 1) };
            var hashcodes = new List<string>();
            foreach (var p in new[] { protocol, other })
            {
                var created = mapper.Map<ArticleLocationProtocol>(await client.CreateAsync(mapper.Map<ArticleLocationProtocolDto>(p)));
                // hashcodes[0] belongs to protocol and hashcodes[1] to other.
                hashcodes.Add(created.Hashcode);
            }

            // ArticleLocationProtocolUserControl opens a protocol it does not hold yet: loaded from the service and linked.
            var opened = dc.ArticleLocationProtocols.EnsureLoaded(hashcodes[0]);
            Assert.Equal("Rückgabe " + _tag, opened.Name);
            Assert.Same(place, opened.WarehouseStoragePlace);
            // Sorted because the order EnsureLoaded returns is not what is tested; "Ausgabe" sorts
            // before "Rückgabe".
            Assert.Equal(new[] { "Ausgabe " + _tag, "Rückgabe " + _tag }, dc.ArticleLocationProtocols.EnsureLoaded(hashcodes).Select(p => p.Name).OrderBy(n => n));

            // ... and deletes one at the service, then drops it from the collection.
            Assert.True(await client.DeleteAsync(hashcodes[1]));
            dc.ArticleLocationProtocols.Remove(hashcodes[1]);
            // The deleted hashcode yields no entry, and the error check below shows that it is
            // skipped without logging an error.
            Assert.Equal(new[] { "Rückgabe " + _tag }, dc.ArticleLocationProtocols.EnsureLoaded(hashcodes).Select(p => p.Name));
            Assert.True(NewErrors() == string.Empty, NewErrors());
        }

        [Fact]
        public async Task ArticleLocationProtocolLookedUpByHashcodeIsLinkedAndKept()
        {
            var dc = _fixture.DataCollection;
            var warehouse = new Warehouse { Name = "Hauptlager " + _tag, IsLoaded = true };
            var place = new WarehouseStoragePlace { Warehouse = warehouse, StoragePlace = "Regal 3", IsLoaded = true };
            Assert.True(StoringProcessor.HandleStorable(new List<IxriNo.DataWarehouse.Models.IStorableBase> { warehouse, place }));
            dc.WarehouseStoragePlaces.Add(place);
            var mapper = Own.GetRequiredService<IMapper>();
            var protocol = new ArticleLocationProtocol { Name = "Leihe " + _tag, Date = new DateTime(2030, 5, 6), WarehouseStoragePlace = place, WarehouseStoragePlaceHashcode = place.Hashcode };
            var created = await Own.GetRequiredService<ArticleLocationProtocolClient>().CreateAsync(mapper.Map<ArticleLocationProtocolDto>(protocol));

            // A lookup of a protocol the collection does not hold yet loads it from the service, linked and kept.
            var loaded = dc.ArticleLocationProtocols[created.Hashcode];
            Assert.Same(place, loaded.WarehouseStoragePlace);
            Assert.Same(loaded, dc.ArticleLocationProtocols[created.Hashcode]);
            Assert.True(NewErrors() == string.Empty, NewErrors());
        }

        [Fact]
        public async Task ScheduledAsyncTransferTakesOverThePersonsAPartnerOffers()
        {
            var dc = _fixture.DataCollection;
            // BelvidorConnectionHandler: a connection to a partner's database (its service is the same stand-in here).
            var partner = new BelvidorConnection { Name = "Partner " + _tag, IsEnabled = true, Url = _service.Server.BaseAddress.ToString(), Username = "dispo", Password = "geheim", IsLoaded = true };
            Assert.True(StoringProcessor.HandleStorable(partner));
            dc.BelvidorConnections.AddUnique(partner);
            // Restored in finally, because the fixture's DataCollection is shared with the other
            // test classes.
            var previousUser = dc.CurrentUser;
            try
            {
                // What the partner offers: a supplier in its database.
                var partnerServices = dc.ServiceProviderOtherDatabases[partner.Hashcode];
                // The empty password again takes the stored one, as in the login test.
                Assert.True(await dc.BelvidorLogin(partner, "", partnerServices.GetRequiredService<AuthClient>()));
                var offered = await partnerServices.GetRequiredService<PersonClient>().CreateAsync(
                    new PersonDto { Company = "Partnerverleih " + _tag, Lastname = "Partner", PersonType = RenreTra.Common.Enums.PersonType.Supplier });

                // The scheduled task runs in the session of a user working for a client.
                var client = new Client { Company = "Eigene Firma " + _tag, IsLoaded = true };
                Assert.True(StoringProcessor.HandleStorable(client));
                dc.CurrentUser = new PersonUser { Lastname = "Planer " + _tag, DefaultClient = client };
                // The task runs to completion here, so the checks below see its finished work.
                new IxriNo.DataWarehouse.Controller.STM.Tasks.AsyncTransferQueueWorkerTask().Run();

                // The offered person appears in the own person table under the partner's Hashcode.
                Assert.Equal("Partnerverleih " + _tag, _fixture.Scalar($"SELECT Company FROM person WHERE Hashcode = '{offered.Hashcode}'"));
                // The connection records the offered supplier both in memory and in its
                // jaasconnections row.
                Assert.Equal(offered.Hashcode, partner.PartnerSupplier?.Hashcode);
                Assert.Equal(offered.Hashcode, _fixture.Scalar($"SELECT PartnerSupplierHashcode FROM jaasconnections WHERE Hashcode = '{partner.Hashcode}'"));
                // Exactly one executed queue entry for this partner, so the task processed it
                // once.
                Assert.Equal(1L, Convert.ToInt64(_fixture.Scalar($"SELECT COUNT(*) FROM queue_asynctransfer WHERE BelvidorConnectionHashcode = '{partner.Hashcode}' AND Executed IS NOT NULL")));
                Assert.True(NewErrors() == string.Empty, NewErrors());
            }
            finally
            {
                dc.CurrentUser = previousUser;
                // Disabled instead of removed, for the same reason as the class fixture's
                // connection.
                partner.IsEnabled = false;
            }
        }
    }
}
