using System.Linq;
using IxriNo.Core.Storing;
using IxriNo.DataWarehouse.Controller;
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
            var controller = new GenericStorableController { CommandProvider = _fixture.DataCollection.GenericStorableController.CommandProvider };
            return controller.LoadAll<Customer>(null, c => c.Hashcode == hashcode).SingleOrDefault();
        }

        [Fact]
        public void CustomerIsStoredUpdatedAndDeletedThroughTheStoringProcessor()
        {
            var customer = new Customer { Company = "Zeltverleih Berger", Lastname = "Berger", Firstname = "Anna" };

            Assert.True(StoringProcessor.HandleStorable(customer));
            var stored = LoadFresh(customer.Hashcode);
            Assert.Equal("Zeltverleih Berger", stored.Company);
            Assert.Equal("Anna", stored.Firstname);

            customer.Lastname = "Huber";
            Assert.True(StoringProcessor.HandleStorable(customer));
            Assert.Equal("Huber", LoadFresh(customer.Hashcode).Lastname);

            customer.IsDeleted = true;
            Assert.True(StoringProcessor.HandleStorable(customer));
            Assert.Null(LoadFresh(customer.Hashcode));

            // Every write is handed on to the other clients through the synchronizing log (the synchronizer writes it in bulk).
            IxriNo.DataWarehouse.Controller.Synchronizing.SynchronizingProcessor.Instance(_fixture.DataCollection, null).DoSave();
            Assert.Equal(3L, System.Convert.ToInt64(_fixture.Scalar($"SELECT COUNT(*) FROM synchronizinglog WHERE Hashcode = '{customer.Hashcode}'")));
        }
    }
}
