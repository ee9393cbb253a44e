/*
 * Stores entities through StoringProcessor.HandleStorable and checks the result by reading it back
 * or by querying the database with the fixture's Scalar. Reads use either a separate
 * GenericStorableController that shares the DataCollection's command provider or a new entity
 * loaded by Hashcode, so the checked object is never the instance that was stored. Two tests move
 * Created back a day in SQL between two stores, so a later Changed proves the update was written.
 * All tests share one database, so every query is narrowed to the hashcodes created by its own
 * test.
 */
using System.Linq;
using IxriNo.Core.Storing;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using Xunit;

namespace CyraRex.Tests
{
    [Collection(DataWarehouseCollection.Name)]
    public class DataWarehouseStoringTests
    {
        private readonly DataWarehouseFixture _fixture;

        public DataWarehouseStoringTests(DataWarehouseFixture fixture) => _fixture = fixture;

        /// <summary>The customer as another client reads it: a controller of its own, so no instance is shared.</summary>
        private Customer LoadFresh(string hashcode)
        {
            // The new controller reaches the same database through the shared CommandProvider, so
            // LoadAll builds the customer from its stored row instead of handing back the instance
            // the test keeps changing.
            var controller = new GenericStorableController { CommandProvider = _fixture.DataCollection.GenericStorableController.CommandProvider };
            // SingleOrDefault gives null once no row matches, as after the deletion below, and
            // throws if two customers carry the hashcode.
            return controller.LoadAll<Customer>(null, c => c.Hashcode == hashcode).SingleOrDefault();
        }

        [Fact]
        public void CustomerIsStoredUpdatedAndDeletedThroughTheStoringProcessor()
        {
            var customer = new Customer { Company = "Zeltverleih Berger", Lastname = "Berger", Firstname = "Anna" };

            // The first call inserts the new customer; the later calls with the same instance
            // update it and then delete it.
            Assert.True(StoringProcessor.HandleStorable(customer));
            var stored = LoadFresh(customer.Hashcode);
            Assert.Equal("Zeltverleih Berger", stored.Company);
            Assert.Equal("Anna", stored.Firstname);

            customer.Lastname = "Huber";
            Assert.True(StoringProcessor.HandleStorable(customer));
            Assert.Equal("Huber", LoadFresh(customer.Hashcode).Lastname);

            // Deleting is done by storing the customer with IsDeleted set; after that LoadFresh
            // must no longer find it.
            customer.IsDeleted = true;
            Assert.True(StoringProcessor.HandleStorable(customer));
            Assert.Null(LoadFresh(customer.Hashcode));

            // Every write is handed on to the other clients through the synchronizing log (the synchronizer writes it in bulk).
            IxriNo.DataWarehouse.Controller.Synchronizing.SynchronizingProcessor.Instance(_fixture.DataCollection, null).DoSave();
            // Three log rows for this hashcode, one each for the insert, the update and the
            // delete. The count is taken only after DoSave has written the log.
            Assert.Equal(3L, System.Convert.ToInt64(_fixture.Scalar($"SELECT COUNT(*) FROM synchronizinglog WHERE Hashcode = '{customer.Hashcode}'")));
        }

        [Fact]
        public void DuplicatedUserGroupIsStoredWithTheAuthorizedPriceListsAndRemunerations()
        {
            var priceList = new PriceList { Name = "Händler" };
            var remuneration = new Remuneration { Name = "Tagessatz" };
            var group = new PersonUserGroup { Name = "Disposition", AuthorizedPriceLists = { priceList }, AuthorizedRemunerations = { remuneration } };
            // The price list, the remuneration and the group are stored in one call, so the
            // group's links point to rows stored in the same batch.
            Assert.True(StoringProcessor.HandleStorable(new IxriNo.DataWarehouse.Models.IStorableBase[] { priceList, remuneration, group }));

            // PersonUserGroupUserControl.DuplicateExecuted: a new group filled by Clone.
            var duplicated = new PersonUserGroup { IsLoaded = true };
            // Clone fills the separately created group, which is then stored as a new one; the
            // reads below check that both authorized links were copied with it.
            group.Clone(ref duplicated);
            Assert.True(StoringProcessor.HandleStorable(duplicated));

            // Read back by a controller of its own whose price lists and remunerations are those of the DataCollection, as the start-up resolves them.
            var controller = new GenericStorableController { CommandProvider = _fixture.DataCollection.GenericStorableController.CommandProvider };
            // From here on, linked price lists and remunerations are looked up in the
            // DataCollection's lists, while the group itself is built fresh from its row.
            controller.ReplaceIdentityMap(typeof(PriceList), _fixture.DataCollection.PriceLists);
            controller.ReplaceIdentityMap(typeof(Remuneration), _fixture.DataCollection.Remunerations);
            var stored = controller.LoadAll<PersonUserGroup>(null, g => g.Hashcode == duplicated.Hashcode).Single();
            // Assert.Single returns the only element, so exactly one linked price list must come
            // back, and its hashcode must be that of the original, not of a copy.
            Assert.Equal(priceList.Hashcode, Assert.Single(stored.AuthorizedPriceLists).Hashcode);
            Assert.Equal("Tagessatz", Assert.Single(stored.AuthorizedRemunerations).Name);
        }

        [Fact]
        public void AUserIsStoredWithTheirDefaultClient()
        {
            var client = new Client { Company = "Zeltverleih Nord" };
            Assert.True(StoringProcessor.HandleStorable(client));
            _fixture.DataCollection.Clients.Add(client);
            var user = new PersonUser { Username = "nord", Lastname = "Nord", DefaultClient = client, IsLoaded = true };
            Assert.True(StoringProcessor.HandleStorable(user));

            // Loaded again, as the start loads the user who logged in.
            var loaded = new PersonUser(_fixture.Configuration, _fixture.Client) { Hashcode = user.Hashcode };
            loaded.Load();
            // Assert.Same and not Assert.Equal: the default client must resolve to the very
            // instance in DataCollection.Clients, which is why the client was added there above.
            Assert.Same(client, loaded.DefaultClient);
        }

        [Fact]
        public void ABlacklistEntryIsLoadedWithItsLastChange()
        {
            // NewsletterBlacklistHandler: an entry stored yesterday and edited today.
            var entry = new NewsletterBlacklistEntry(_fixture.Configuration, _fixture.Client) { Email = "abmeldung@example.org", Reason = "Abgemeldet" };
            Assert.True(StoringProcessor.HandleStorable(entry));
            // Created is moved back a day so that the next store's Changed is strictly later;
            // stored within the same second, both timestamps could be equal. Scalar is used for
            // the UPDATE and its result is ignored.
            _fixture.Scalar($"UPDATE newsletterblacklist SET Created = Created - INTERVAL 1 DAY WHERE Hashcode = '{entry.Hashcode}'");
            entry.Reason = "Beschwerde";
            entry.HasChanged = true;
            Assert.True(StoringProcessor.HandleStorable(entry));

            var loaded = new NewsletterBlacklistEntry(_fixture.Configuration, _fixture.Client) { Hashcode = entry.Hashcode };
            loaded.Load();
            // The message shows both timestamps when the comparison fails.
            Assert.True(loaded.Changed > loaded.Created, loaded.Created + " / " + loaded.Changed);
        }

        [Fact]
        public void PropertiesAndTheirGroupsAreLoadedWithTheirLastChange()
        {
            // PropertyGroupHandler and PropertyHandler: stored yesterday and renamed today.
            var group = new IxriNo.DataWarehouse.Models.Storable.Generic.PropertyGroup(_fixture.Configuration, _fixture.Client) { Name = "Technik" };
            var property = new IxriNo.DataWarehouse.Models.Storable.Generic.Property(_fixture.Configuration, _fixture.Client) { Name = "Breite", IsOwnerTypeExtension = false };
            Assert.True(StoringProcessor.HandleStorable(new IxriNo.DataWarehouse.Models.IStorableBase[] { group, property }));
            // Both tables are moved back a day, for the same reason as with the blacklist entry,
            // before both objects are renamed and stored again.
            _fixture.Scalar($"UPDATE sys_propertygroups SET Created = Created - INTERVAL 1 DAY WHERE Hashcode = '{group.Hashcode}'");
            _fixture.Scalar($"UPDATE sys_properties SET Created = Created - INTERVAL 1 DAY WHERE Hashcode = '{property.Hashcode}'");
            group.Name = "Bühnentechnik";
            property.Name = "Zeltbreite";
            // The chained assignment sets HasChanged on both objects before they are stored
            // together.
            group.HasChanged = property.HasChanged = true;
            Assert.True(StoringProcessor.HandleStorable(new IxriNo.DataWarehouse.Models.IStorableBase[] { group, property }));

            var loadedGroup = new IxriNo.DataWarehouse.Models.Storable.Generic.PropertyGroup(_fixture.Configuration, _fixture.Client) { Hashcode = group.Hashcode };
            var loadedProperty = new IxriNo.DataWarehouse.Models.Storable.Generic.Property(_fixture.Configuration, _fixture.Client) { Hashcode = property.Hashcode };
            loadedGroup.Load();
            loadedProperty.Load();
            Assert.True(loadedGroup.Changed > loadedGroup.Created, loadedGroup.Created + " / " + loadedGroup.Changed);
            Assert.True(loadedProperty.Changed > loadedProperty.Created, loadedProperty.Created + " / " + loadedProperty.Changed);
        }

        [Fact]
        public void ADuplicatedZipCodeIsStoredWithItsCounty()
        {
            var county = new County { Name = "Nordfriesland" };
            var original = new ZipCode { Code = "25813", Location = "Husum", County = county, IsLoaded = true };
            // The county is stored in the same call as the zip code that refers to it.
            Assert.True(StoringProcessor.HandleStorable(new IxriNo.DataWarehouse.Models.IStorableBase[] { county, original }));

            // ZipCodeUserControl.DuplicateExecuted: a new zip code filled by Clone.
            var copy = new ZipCode { IsLoaded = true };
            original.Clone(ref copy);
            Assert.True(StoringProcessor.HandleStorable(copy));
            // The column is read straight from the table, so the check shows that the copy's
            // county link was written and is not only held in memory.
            Assert.Equal(county.Hashcode, _fixture.Scalar($"SELECT CountyHashcode FROM zipcode WHERE Hashcode = '{copy.Hashcode}'"));
        }

        [Fact]
        public void AConfirmationOfABulkArticleStoresItsBookedQuantity()
        {
            // The GUID suffix keeps this article apart from those created by other runs on the
            // same database.
            var summary = new ArticleSummary { Name = "Bierbank " + System.Guid.NewGuid().ToString("N").Substring(0, 8), ManagementType = ArticleManagementType.MassArticle, IsLoaded = true };
            Assert.True(StoringProcessor.HandleStorable(summary));
            var customer = new Customer { Company = "Festwirt Maier", Lastname = "Maier" };
            Assert.True(StoringProcessor.HandleStorable(customer));
            // The process is built directly with its own identifier, not through
            // ProcessController.CreateDefaultProcess and a number range.
            var process = new Process { IsLoaded = true, Identifier = "AB-" + System.Guid.NewGuid().ToString("N").Substring(0, 8), ProcessType = ProcessType.SellingProcess, ProcessVariation = ProcessVariation.Confirmation, Date = System.DateTime.Today };
            process.SetPerson(customer);
            // Three pieces of the mass article are charged at 5 each.
            var position = new Position { PositionType = PositionType.Article, Pos = 1, Name = summary.Name, ArticleSummary = summary, ChargedAmount = 3, SinglePrice = 5m, IsCharged = true };
            position.SetTax(new Tax { Name = "MwSt", Value = 19m });
            process.Positions.Add(position);
            Assert.True(StoringProcessor.HandleStorable(process));

            // BookedQuantity must be 3, the ChargedAmount of the single position, so storing the
            // confirmation alone has to update the article's row.
            Assert.Equal(3m, System.Convert.ToDecimal(_fixture.Scalar($"SELECT BookedQuantity FROM articlesummaries WHERE Hashcode = '{summary.Hashcode}'")));
        }

        [Fact]
        public void AShippingAddressStoredBeforeItsProcessIsStoredOnce()
        {
            var dc = _fixture.DataCollection;
            // SignIn sets the current user and master data; disposing it at the end of the using
            // block puts the previous user back even when an assertion fails.
            using (DataWarehouseInvoices.SignIn(dc))
            {
                // WooCommerceController.HandleOrderDataForProcess: the order's other shipping address is stored on its own ...
                var address = new Person { PersonType = PersonType.Customer, PersonVariation = PersonVariation.Address, Lastname = "Lieferadresse", City = "Kiel", IsLoaded = true };
                // The address gets its row here, before the process exists.
                Assert.True(StoringProcessor.HandleStorable(address));
                // ... and again with the order's process.
                var process = ProcessController.CreateDefaultProcess(dc, ProcessType.SellingProcess, ProcessVariation.Confirmation);
                process.SetPerson(DataWarehouseInvoices.NewCustomer(dc));
                process.AlternateShippingAddress = address;
                dc.Processes.Add(process);
                Assert.True(StoringProcessor.HandleStorable(process));
                // Exactly one link row is required for this process and address, although the
                // address was already stored before the process.
                Assert.Equal(1L, System.Convert.ToInt64(_fixture.Scalar($"SELECT COUNT(*) FROM processalternateshippingaddresses WHERE ProcessHashcode = '{process.Hashcode}' AND AddressHashcode = '{address.Hashcode}'")));
            }
        }
    }
}
