/*
 * Integration tests that run the storing controller against a MariaDB chosen through environment
 * variables. StoringDb builds the connection string and hands out controllers whose swallowed
 * exceptions are collected in a list. TestStorableBase records which properties changed and their
 * first old values, which the controller reads through ITrackOldValues. The constructor drops and
 * recreates both item tables, and xUnit builds a new instance per test, so every test starts with
 * empty tables. Items are saved with one controller and read back through another whose parts
 * identity map is a dictionary the test can clear, so parts are loaded again from the database.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Controller;
using IxriNo.Core.Storing.Interfaces;
using IxriNo.Core.Storing.Models;
using MySqlConnector;
using Xunit;

namespace CyraRex.Tests
{
    /// <summary>The MariaDB of the CYRAREX_DB_* variables, and controllers on it as the program sets them up.</summary>
    internal static class StoringDb
    {
        /// <summary>
        /// A variable that is set but empty falls back to the default just as a missing one does.
        /// </summary>
        private static string Env(string name, string fallback) => Environment.GetEnvironmentVariable(name) is { Length: > 0 } v ? v : fallback;

        /// <summary>
        /// A non-numeric CYRAREX_DB_PORT makes uint.Parse throw when the class is first used.
        /// </summary>
        public static readonly string ConnectionString = new MySqlConnectionStringBuilder
        {
            Server = Env("CYRAREX_DB_HOST", "127.0.0.1"),
            Port = uint.Parse(Env("CYRAREX_DB_PORT", "3306")),
            Database = Env("CYRAREX_DB_NAME", "cyrarex_test"),
            UserID = Env("CYRAREX_DB_USER", "cyrarex"),
            Password = Env("CYRAREX_DB_PASSWORD", "cyrarex"),
        }.ConnectionString;

        /// <summary>
        /// Each call opens and disposes its own connection and returns the first column of the
        /// first row; it is also used to run table statements whose result is ignored.
        /// </summary>
        public static object Scalar(string sql)
        {
            using var connection = new MySqlConnection(ConnectionString);
            connection.Open();
            using var command = new MySqlCommand(sql, connection);
            return command.ExecuteScalar();
        }

        /// <summary>A controller whose exceptions (which Save swallows) land in errors.</summary>
        public static GenericStorableController Controller(List<Exception> errors)
        {
            var controller = new GenericStorableController { CommandProvider = new MySqlCommandProvider() };
            // A failed save is visible only through this list, which is why tests end with
            // Assert.Empty(_errors).
            controller.OnStorableException += (sender, e) => errors.Add(e.GetException());
            return controller;
        }

        /// <summary>Like the program's provider: a command on an open connection, with empty text.</summary>
        private class MySqlCommandProvider : IIDbCommandProvider
        {
            public IDbCommand CreateCommand()
            {
                // The connection is opened here and handed over with the command; nothing in this
                // class closes it.
                var connection = new MySqlConnection(ConnectionString);
                connection.Open();
                return new MySqlCommand(string.Empty, connection);
            }
        }
    }

    /// <summary>Shaped like the program's StorableBase: dirty flags and first old values per property.</summary>
    public abstract class TestStorableBase : ITrackOldValues
    {
        /// <summary>
        /// Names of properties changed since the last ClearDirtyFlags.
        /// </summary>
        private readonly HashSet<string> _dirty = new HashSet<string>();
        /// <summary>
        /// Value each property had before its first change since the last clear.
        /// </summary>
        private readonly Dictionary<string, object> _old = new Dictionary<string, object>();
        private string _hashcode;
        private bool _isDeleted;
        private DateTime _created, _changed;

        protected TestStorableBase()
        {
            // Set runs for these too, so a new object starts with Hashcode, Created and Changed
            // dirty; the "N" format gives 32 hex digits, which fits the VARCHAR(32) key.
            Hashcode = Guid.NewGuid().ToString("N");
            Created = Changed = DateTime.Now;
        }

        [StorableProperty] public string Hashcode { get => _hashcode; set => Set(ref _hashcode, value); }
        [StorableProperty] public bool IsDeleted { get => _isDeleted; set => Set(ref _isDeleted, value); }
        [StorableProperty] public DateTime Created { get => _created; set => Set(ref _created, value); }
        [StorableProperty] public DateTime Changed { get => _changed; set => Set(ref _changed, value); }
        public bool IsStored { get; set; }

        protected void Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            // An equal value leaves the flags alone; lists compare by reference, so assigning a
            // new list marks Parts dirty, while changing a list in place does not.
            if (EqualityComparer<T>.Default.Equals(field, value)) return;
            _dirty.Add(name);
            // Only the first old value is kept: Quantity 1, then 5, then 9 leaves 1 as the old
            // value.
            if (!_old.ContainsKey(name)) _old[name] = field;
            field = value;
        }

        public bool IsDirty(string propertyName) => _dirty.Contains(propertyName);
        public void SetDirty(string propertyName, bool isDirty) { if (isDirty) _dirty.Add(propertyName); else _dirty.Remove(propertyName); }
        public void ClearDirtyFlags() { _dirty.Clear(); _old.Clear(); }
        public bool HasDirtyFlags() => _dirty.Count > 0;
        public IEnumerable<string> GetDirtyProperties() => _dirty;
        /// <summary>
        /// Returns null both when nothing was recorded and when the recorded old value was null.
        /// </summary>
        public object GetOldValue(string propertyName) => _old.TryGetValue(propertyName, out var value) ? value : null;
        public void SetOldValue(string propertyName, object obj) => _old[propertyName] = obj;
    }

    /// <summary>
    /// The table name matches the one the test constructor creates.
    /// </summary>
    [StorableClass(TableName = "test_storing_items")]
    public class StoredItem : TestStorableBase
    {
        private string _name;
        private int _quantity;
        private bool _active;
        private StoredItem _related;
        private List<StoredPart> _parts = new List<StoredPart>();

        [StorableProperty] public string Name { get => _name; set => Set(ref _name, value); }
        [StorableProperty] public int Quantity { get => _quantity; set => Set(ref _quantity, value); }
        [StorableProperty] public bool Active { get => _active; set => Set(ref _active, value); }
        /// <summary>
        /// The items table gives this link a RelatedHashcode column.
        /// </summary>
        [StorableProperty(Type = StorableProperty.StorableType.Linked)] public StoredItem Related { get => _related; set => Set(ref _related, value); }

        /// <summary>
        /// Parts go to their own table, with OwnerHashcode holding the parent's Hashcode; a part
        /// dropped from the list keeps its row but gets IsDeleted = 1.
        /// </summary>
        [StorableProperty(CollectionType = StorableProperty.CollectionDataType.List, ColumnOverrideName = "OwnerHashcode", DeleteRemovedChildren = true)]
        public List<StoredPart> Parts { get => _parts; set => Set(ref _parts, value); }
    }

    [StorableClass(TableName = "test_storing_parts")]
    public class StoredPart : TestStorableBase
    {
        private string _ownerHashcode, _name;
        [StorableProperty] public string OwnerHashcode { get => _ownerHashcode; set => Set(ref _ownerHashcode, value); }
        [StorableProperty] public string Name { get => _name; set => Set(ref _name, value); }
    }

    public class StoringTests
    {
        /// <summary>
        /// Columns shared by both tables: the base properties plus Name.
        /// </summary>
        private const string Columns = "Hashcode VARCHAR(32) PRIMARY KEY, IsDeleted TINYINT(1) NOT NULL DEFAULT 0, Created DATETIME(3), Changed DATETIME(3), Name VARCHAR(100)";
        private readonly List<Exception> _errors = new List<Exception>();
        private readonly GenericStorableController _controller;

        public StoringTests()
        {
            using (var connection = new MySqlConnection(StoringDb.ConnectionString))
            {
                connection.Open();
                // Both tables are dropped and rebuilt in one multi-statement command, so earlier
                // rows never leak into a test.
                new MySqlCommand("DROP TABLE IF EXISTS test_storing_items, test_storing_parts;" +
                    $"CREATE TABLE test_storing_items ({Columns}, Quantity INT NOT NULL DEFAULT 0, Active TINYINT(1) NOT NULL DEFAULT 0, RelatedHashcode VARCHAR(32));" +
                    $"CREATE TABLE test_storing_parts ({Columns}, OwnerHashcode VARCHAR(32));", connection).ExecuteNonQuery();
            }
            _controller = StoringDb.Controller(_errors);
        }

        /// <summary>A fresh controller with empty identity maps, so the parts come from the database.</summary>
        private GenericStorableController ReaderOfParts(Dictionary<object, object> parts)
        {
            var reader = StoringDb.Controller(_errors);
            // Parts are keyed by Hashcode; because the dictionary starts empty, the first load
            // reads them from the database.
            reader.RegisterIdentityMap(typeof(StoredPart), new DelegateIdentityMap
            {
                GetMethod = key => parts.GetValueOrDefault(key),
                HasKeyMethod = key => parts.ContainsKey(key),
                AddMethod = part => parts[((StoredPart)part).Hashcode] = part,
            });
            return reader;
        }

        private List<StoredItem> Load(Expression<Func<StoredItem, bool>> filter, GenericStorableController controller = null)
            => (controller ?? _controller).LoadAll(null, filter);

        [Fact]
        public void ChildListIsStoredUnderParentKeyAndRemovedChildIsSoftDeleted()
        {
            // Saving the item also saves both parts under its Hashcode.
            var item = new StoredItem { Name = "stage", Parts = new List<StoredPart> { new StoredPart { Name = "deck" }, new StoredPart { Name = "rail" } } };
            _controller.Save(item);

            var parts = new Dictionary<object, object>();
            var reader = ReaderOfParts(parts);
            var loaded = Assert.Single(Load(x => x.Name == "stage", reader));
            Assert.Equal(new[] { "deck", "rail" }, loaded.Parts.Select(p => p.Name).OrderBy(n => n));
            Assert.All(loaded.Parts, p => Assert.Equal(item.Hashcode, p.OwnerHashcode));

            // Assigning a new list marks Parts dirty, and "rail" is the removed child.
            loaded.Parts = loaded.Parts.Where(p => p.Name == "deck").ToList();
            reader.Save(loaded);
            // The row is still present with IsDeleted set, so removal is a soft delete.
            Assert.Equal(1, Convert.ToInt32(StoringDb.Scalar("SELECT IsDeleted FROM test_storing_parts WHERE Name = 'rail'")));
            // Emptying the map forces the next load to read parts again; only "deck" returns, so
            // soft-deleted parts are skipped on load.
            parts.Clear();
            Assert.Equal("deck", Assert.Single(Assert.Single(Load(x => x.Name == "stage", reader)).Parts).Name);
            Assert.Empty(_errors);
        }

        [Fact]
        public void ChildListSetToNullIsSavedAndItsStoredChildrenAreSoftDeleted()
        {
            _controller.Save(new StoredItem { Name = "tent", Parts = new List<StoredPart> { new StoredPart { Name = "pole" } } });

            var parts = new Dictionary<object, object>();
            var reader = ReaderOfParts(parts);
            var loaded = Assert.Single(Load(x => x.Name == "tent", reader));
            Assert.Equal("pole", Assert.Single(loaded.Parts).Name);
            // A null list counts as removing every stored child, so "pole" must be soft-deleted
            // and the save must raise no exception.
            loaded.Parts = null;
            reader.Save(loaded);
            Assert.Empty(_errors);
            Assert.Equal(1, Convert.ToInt32(StoringDb.Scalar("SELECT IsDeleted FROM test_storing_parts WHERE Name = 'pole'")));
        }

        [Fact]
        public void ExpressionFilterComparisonsAndBoolConstantGiveRightSqlAndRows()
        {
            // The number is compared as the quoted string '5', == true becomes = 1, !IsDeleted
            // becomes NOT, and each && nests the left side in parentheses.
            Assert.Equal("(((`Quantity` < '5') AND (`Active` = 1)) AND NOT `IsDeleted`)",
                GenericStorableController.BuildFilterText<StoredItem>(x => x.Quantity < 5 && x.Active == true && !x.IsDeleted, null));

            var a = new StoredItem { Name = "a", Quantity = 1, Active = true };
            // a is saved in the same call that saves c, which links to it.
            _controller.Save(new List<object> { a, new StoredItem { Name = "b", Quantity = 5 }, new StoredItem { Name = "c", Quantity = 9, Active = true, Related = a } });

            string Names(Expression<Func<StoredItem, bool>> filter) => string.Join(",", Load(filter).Select(i => i.Name).OrderBy(n => n));
            // With quantities a=1, b=5, c=9 and Active true for a and c, each filter gives the
            // names below, e.g. < 5 && Active leaves only a.
            Assert.Equal("b,c", Names(x => x.Quantity > 1));
            Assert.Equal("a,b", Names(x => x.Quantity <= 5));
            Assert.Equal("a", Names(x => x.Quantity < 5 && x.Active == true));
            Assert.Equal("b,c", Names(x => x.Quantity >= 5));
            Assert.Equal("b", Names(x => x.Active == false));
            Assert.Equal("b", Names(x => !x.Active));
            // A storable compared with a reference property goes in as its identifier.
            Assert.Equal("c", Names(x => x.Related == a));
            Assert.Empty(_errors);
        }

        [Fact]
        public void PositionTotalAndTotalPrecalculatedStoreTheLastValueSetInTheirOneColumn()
        {
            // The table has no Total column, so both properties can only land in
            // TotalPrecalculated.
            StoringDb.Scalar("DROP TABLE IF EXISTS positions; CREATE TABLE positions (Hashcode VARCHAR(32) PRIMARY KEY, TotalPrecalculated DECIMAL(25,15))");
            var position = new IxriNo.Core.Models.Transfer.Storable.Position { TotalPrecalculated = 10m, Total = 20m };
            // Only Hashcode, TotalPrecalculated and Total are stored.
            _controller.Store(position, GenericStorableUtils.GetPropertiesWithAttributes(position).Where(p => p.PropertyInfo.Name is "Hashcode" or "TotalPrecalculated" or "Total").ToList());
            // 10 is set first and 20 last, so the stored 20 is the last value set.
            Assert.Equal(20m, Convert.ToDecimal(StoringDb.Scalar($"SELECT TotalPrecalculated FROM positions WHERE Hashcode = '{position.Hashcode}'")));
            // Setting Total also changed TotalPrecalculated on the object.
            Assert.Equal(20m, position.TotalPrecalculated);
        }

        [Fact]
        public void ColumnIsReadByItsNameInEachResultSetOfOneReader()
        {
            using var connection = new MySqlConnection(StoringDb.ConnectionString);
            connection.Open();
            // Name is the first column of the first result set and the second of the next, so a
            // lookup by position would read the wrong column.
            using var command = new MySqlCommand("SELECT 'deck' AS Name, 'stage' AS Owner; SELECT 'stage' AS Owner, 'rail' AS Name", connection);
            using var reader = command.ExecuteReader();
            Assert.True(reader.Read());
            Assert.Equal("deck", ReaderConversion.ToString(reader, "Name"));
            Assert.True(reader.NextResult() && reader.Read());
            Assert.Equal("rail", ReaderConversion.ToString(reader, "Name"));
        }
    }
}
