/*
 * Tests how the synchronization controller handles a save made from a copy that is older than the
 * stored row. Each test rebuilds the table, saves one item, and loads it twice so that two copies
 * act as two clients. The first copy's save goes through. The second copy's update is rejected,
 * then the row is reloaded, the two copies are merged and the result is saved again. Relative
 * properties add up every client's change. A merge that cannot be done ends up in the controller's
 * error list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Synchronization.Attributes;
using IxriNo.Core.Synchronization.Controller;
using IxriNo.Core.Synchronization.Interfaces;
using IxriNo.Core.Synchronization.Models;
using Xunit;

namespace CyraRex.Tests
{
    /// <summary>
    /// Only Quantity and Stock carry SynchronizableProperty with the Relative policy; Name and Note
    /// are plain storable properties.
    /// </summary>
    [StorableClass(TableName = "test_sync_items")]
    [SynchronizableClass]
    public class SyncItem : TestStorableBase, ISyncable
    {
        private string _name, _note;
        private int _quantity, _stock;

        [StorableProperty] public string Name { get => _name; set => Set(ref _name, value); }
        [StorableProperty] public string Note { get => _note; set => Set(ref _note, value); }
        [StorableProperty, SynchronizableProperty(SynchronizingPolicy = SynchronizingPolicy.Relative)]
        public int Quantity { get => _quantity; set => Set(ref _quantity, value); }
        [StorableProperty, SynchronizableProperty(SynchronizingPolicy = SynchronizingPolicy.Relative)]
        public int Stock { get => _stock; set => Set(ref _stock, value); }
    }

    /// <summary>
    /// Maps to the same table as SyncItem, so its long Stock reads and writes the INT Stock column.
    /// </summary>
    [StorableClass(TableName = "test_sync_items")]
    [SynchronizableClass]
    public class SyncStockItem : TestStorableBase, ISyncable
    {
        private long _stock;

        // long is a type the relative merge does not combine.
        [StorableProperty, SynchronizableProperty(SynchronizingPolicy = SynchronizingPolicy.Relative)]
        public long Stock { get => _stock; set => Set(ref _stock, value); }
    }

    public class SynchronizationTests
    {
        /// <summary>
        /// Dropping and recreating the table gives each test an empty table whose columns cover
        /// both item classes plus Hashcode, IsDeleted, Created and Changed.
        /// </summary>
        private static void CreateItemsTable() =>
            StoringDb.Scalar("DROP TABLE IF EXISTS test_sync_items; CREATE TABLE test_sync_items (Hashcode VARCHAR(32) PRIMARY KEY, " +
                "IsDeleted TINYINT(1) NOT NULL DEFAULT 0, Created DATETIME(3), Changed DATETIME(3), Name VARCHAR(50), Note VARCHAR(50), Quantity INT, Stock INT);");

        [Fact]
        public void SecondSaveFromAnOlderLoadIsReloadedMergedAndSaved()
        {
            CreateItemsTable();
            var errors = new List<Exception>();
            var controller = StoringDb.Controller(errors);
            var updates = new List<int>();
            // Recording the affected rows of every update lets the test tell a rejected update (0
            // rows) from a stored one.
            controller.OnUpdateCommandExecuted += e => updates.Add(e.AffectedRows);
            // Hooks synchronization into this controller before any save is made.
            SynchronizeController.SetupController(controller);

            var item = new SyncItem { Name = "tent", Quantity = 10, Stock = 10, Changed = new DateTime(2020, 1, 1) };
            controller.Save(item);
            // Two loads of the same row give two separate copies with the same Changed value.
            var first = Assert.Single(controller.LoadAll<SyncItem>(null, x => x.Hashcode == item.Hashcode));
            var second = Assert.Single(controller.LoadAll<SyncItem>(null, x => x.Hashcode == item.Hashcode));

            first.Name = "tent XL";
            first.Quantity = 15;
            first.Stock = 12;
            // This save succeeds and moves the stored Changed past the value both copies were
            // loaded with, so second is now out of date.
            controller.Save(first);

            second.Note = "checked";
            second.Quantity = 13;
            controller.Save(second);

            // first's update, second's rejected one, then second's after the merge.
            Assert.Equal(new[] { 1, 0, 1 }, updates);
            var stored = Assert.Single(controller.LoadAll<SyncItem>(null, x => x.Hashcode == item.Hashcode));
            // Quantity: both changes count (10 + 5 + 3); Stock: only first changed it.
            Assert.Equal(("tent XL", "checked", 18, 12), (stored.Name, stored.Note, stored.Quantity, stored.Stock));
            // After the merged save, second holds the stored Changed, compared within 1 ms to
            // allow for DATETIME(3).
            Assert.Equal(stored.Changed, second.Changed, TimeSpan.FromMilliseconds(1));
            Assert.Empty(errors);
        }

        [Fact]
        public void ChangeStoredWhileTheMergedSaveRunsIsCountedOnce()
        {
            CreateItemsTable();
            var errors = new List<Exception>();
            var controller = StoringDb.Controller(errors);
            SynchronizeController.SetupController(controller);

            var item = new SyncItem { Name = "tent", Quantity = 10, Stock = 10, Changed = new DateTime(2020, 1, 1) };
            controller.Save(item);
            var first = Assert.Single(controller.LoadAll<SyncItem>(null, x => x.Hashcode == item.Hashcode));
            var second = Assert.Single(controller.LoadAll<SyncItem>(null, x => x.Hashcode == item.Hashcode));
            first.Quantity = 15;
            controller.Save(first);

            // A third client adds 2 just before the save of second's merged values, so that save is rejected once more.
            var texts = 0;
            // The first update text built during second's save is the rejected attempt and the
            // second is the merged save, so the extra change lands just before that save runs.
            controller.OnUpdateCommandTextCreated += e =>
            {
                if (++texts == 2)
                {
                    // Moving Changed to a later date makes the pending merged save match no row.
                    StoringDb.Scalar($"UPDATE test_sync_items SET Quantity = Quantity + 2, Changed = '2030-01-01' WHERE Hashcode = '{item.Hashcode}'");
                }
            };
            second.Quantity = 13;
            // Trace: the first merge writes 10 + 5 + 3 = 18 but is rejected because the row now
            // holds 17. A fresh merge then writes 17 + (13 − 10) = 20.
            controller.Save(second);

            // 10 + 5 + 2 + 3: each change counts once.
            Assert.Equal(20, StoringDb.Scalar($"SELECT Quantity FROM test_sync_items WHERE Hashcode = '{item.Hashcode}'"));
            Assert.Empty(errors);
        }

        [Fact]
        public void MergeThatFailsIsReportedToTheCaller()
        {
            CreateItemsTable();
            var errors = new List<Exception>();
            var controller = StoringDb.Controller(errors);
            SynchronizeController.SetupController(controller);

            var item = new SyncStockItem { Stock = 10, Changed = new DateTime(2020, 1, 1) };
            controller.Save(item);
            var first = Assert.Single(controller.LoadAll<SyncStockItem>(null, x => x.Hashcode == item.Hashcode));
            var second = Assert.Single(controller.LoadAll<SyncStockItem>(null, x => x.Hashcode == item.Hashcode));
            first.Stock = 15;
            controller.Save(first);
            second.Stock = 13;
            // Merging a long relative property fails, and Save does not throw, since the test goes
            // on to its asserts.
            controller.Save(second);

            // second's change is not stored, and its caller learns so.
            Assert.Equal(15, StoringDb.Scalar($"SELECT Stock FROM test_sync_items WHERE Hashcode = '{item.Hashcode}'"));
            // The failed merge is reported as exactly one exception in the controller's error
            // list.
            Assert.Single(errors);
        }
    }
}
