/*
 * A storable storage place inside a warehouse, optionally nested under a parent place, with its
 * own barcode and a default flag. Path, ToString and GetFullPathForWarehouseStoragePlace each
 * build display text from the place and parent chain in a different form. The default flag is kept
 * to one place per warehouse: the old default is cleared and the new one set, and each change is
 * queued as a stored-procedure call on a database client. The class also serves export and import.
 * GetProperty and SetProperty read and write values by key, ImportableProperties describes the
 * columns, and the static predicates test whether an existing place matches an imported value.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using Configuration = IxriNo.DataWarehouse.Models.Config.Configuration;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Import;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "warehousestorageplace", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
    public class WarehouseStoragePlace : StorableBase, IComparable, IExportable, IImportable
    {
        private Warehouse _warehouse;
        private WarehouseStoragePlace _parentWarehouseStoragePlace;
        private GenericNumber _barcodeGenericNumber;
        private string _storagePlace;
        private bool _isDefault;
        private string _barcode;
        /// <summary>
        /// Static, and replaced by a fresh list on every read of ImportableProperties.
        /// </summary>
        private static List<ImportableProperty> _importableProperties;

        /// <summary>
        /// Recurses up the parent chain, so the warehouse name comes from the top-most ancestor's
        /// Warehouse, not from this place's own. With Shelf 3 under Aisle 1 in warehouse Main, the
        /// result is "Main &gt; Aisle 1 &gt; Shelf 3".
        /// </summary>
        public string Path
        {
            get
            {

                // A place whose parent is itself is treated as having no parent, which stops the
                // recursion.
                if (ParentWarehouseStoragePlace != null && ParentWarehouseStoragePlace != this)
                {
                    return ParentWarehouseStoragePlace.Path + " > " + StoragePlace;
                }

                if (this.Warehouse == null)
                {
                    return StoragePlace;
                }

                return this.Warehouse.Name + " > " + StoragePlace;
            }
        }

        [StorableProperty]
        public Warehouse Warehouse
        {
            get { return _warehouse; }
            set
            {
                SetPropertyField(ref _warehouse, value, "Warehouse");
            }
        }

        [StorableProperty]
        public WarehouseStoragePlace ParentWarehouseStoragePlace
        {
            get { return _parentWarehouseStoragePlace; }
            set
            {
                SetPropertyField(ref _parentWarehouseStoragePlace, value, "ParentWarehouseStoragePlace");
            }
        }

        [StorableProperty]
        public GenericNumber BarcodeGenericNumber
        {
            get { return _barcodeGenericNumber; }
            set
            {
                SetPropertyField(ref _barcodeGenericNumber, value, "BarcodeGenericNumber");
            }
        }
        [StorableProperty]
        public string StoragePlace
        {
            get { return _storagePlace; }
            set
            {
                SetPropertyField(ref _storagePlace, value, "StoragePlace");
            }
        }
        [StorableProperty]
        public bool IsDefault
        {
            get { return _isDefault; }
            set
            {
                SetPropertyField(ref _isDefault, value, "IsDefault");
            }
        }
        [StorableProperty]
        public string Barcode
        {
            get { return _barcode; }
            set
            {
                SetPropertyField(ref _barcode, value, "Barcode");
            }
        }

        [StorableProperty(ColumnOverrideName = "DateCreated")]
        public new DateTime Created
        {
            get { return base.Created; }
            set { base.Created = value; }
        }

        [StorableProperty(ColumnOverrideName = "DateChanged")]
        public new DateTime Changed
        {
            get { return base.Changed; }
            set { base.Changed = value; }
        }

        [StorableProperty(ColumnOverrideName = "Deleted")]
        public new bool IsDeleted
        {
            get { return base.IsDeleted; }
            set { base.IsDeleted = value; }
        }

        /// <summary>
        /// Copies the warehouse, a prefixed StoragePlace, the barcode number and the barcode.
        /// Parent and IsDefault are left untouched, so a clone never takes over the default flag.
        /// </summary>
        public void Clone(ref WarehouseStoragePlace clonedWarehouseStoragePlace)
        {
            clonedWarehouseStoragePlace.Warehouse = this.Warehouse;
            clonedWarehouseStoragePlace.StoragePlace = string.Format("{0} {1}", Configuration.Instance.TranslationCollection.GetTranslation("CopyOf"), StoragePlace);
            clonedWarehouseStoragePlace.BarcodeGenericNumber = BarcodeGenericNumber;
            clonedWarehouseStoragePlace.Barcode = Barcode;
        }

        /// <summary>
        /// Gives "Main (Shelf 3)" when a warehouse is set, and the bare StoragePlace otherwise. A
        /// null StoragePlace with no warehouse becomes an empty string, while with a warehouse it
        /// gives "Main ()".
        /// </summary>
        public override string ToString()
        {
            string warehouseStoragePlaceName = string.Empty;
            warehouseStoragePlaceName = StoragePlace;

            if (this.Warehouse != null)
            {
                warehouseStoragePlaceName = string.Format("{0} ({1})", this.Warehouse.Name, StoragePlace);
            }

            return warehouseStoragePlaceName ?? string.Empty;
        }

        public string WarehouseStoragePlaceString
        {
            get { return ToString(); }
        }

        /// <summary>
        /// Clears the current default of newDefault's warehouse and then marks newDefault, queuing
        /// one stored-procedure call per change in that order. Any exception is logged and
        /// rethrown.
        /// </summary>
        public static void UpdateDefaultWarehouseStoragePlace(DatabaseApi.Adapter.Database client, IEnumerable<WarehouseStoragePlace> warehouseStoragePlaces, WarehouseStoragePlace newDefault)
        {
            try
            {
                // Searches only the collection passed in, matching warehouses with ==. If
                // newDefault is already the default, it is found here, set to false and queued,
                // then set back to true below.
                WarehouseStoragePlace oldDefault = warehouseStoragePlaces.Where(r => r.Warehouse == newDefault.Warehouse && r.IsDefault).FirstOrDefault();
                if (oldDefault != null)
                {
                    oldDefault.IsDefault = false;
                    UpdateDefaultWarehouseStoragePlace(client, oldDefault);
                }

                newDefault.IsDefault = true;
                UpdateDefaultWarehouseStoragePlace(client, newDefault);
            }
            catch (Exception ex)
            {
                ex.Log();
                throw;
            }
        }

        /// <summary>
        /// Queues a single call that writes the place's hashcode and IsDefault value.
        /// </summary>
        private static void UpdateDefaultWarehouseStoragePlace(DatabaseApi.Adapter.Database client, WarehouseStoragePlace warehouseStoragePlace)
        {
            // Hashcode and IsDefault are read inside the delegate, so the values written are the
            // ones the object holds when the delegate is invoked, not when it is queued.
            client.QueueDbStoredProcCommand("PUBLIC_WAREHOUSESTORAGEPLACE_SET_DEFAULT", delegate (IDbCommand command)
            {
                command.Parameters.Add(client.CreateParameter("@hashcode", warehouseStoragePlace.Hashcode));
                command.Parameters.Add(client.CreateParameter("@isDefault", warehouseStoragePlace.IsDefault));
                command.ExecuteNonQuery();
            });
        }

        public int CompareTo(object obj)
        {
            WarehouseStoragePlace warehouseStoragePlace = obj as WarehouseStoragePlace;
            if (warehouseStoragePlace == null) return 0;
            return ToString().CompareTo(warehouseStoragePlace.ToString());
        }

        /// <summary>
        /// Unlike Path, this omits the warehouse name and walks parents in a loop; a place that is
        /// its own parent is skipped, but a longer parent cycle never ends.
        /// </summary>
        public static string GetFullPathForWarehouseStoragePlace(DataCollection dataCollection, WarehouseStoragePlace wsp)
        {
            // A null place gives an empty string rather than an exception.
            if (wsp == null)
            {
                return string.Empty;
            }

            string path = wsp.StoragePlace;
            WarehouseStoragePlace parentWsp = wsp;
            while (parentWsp != null && parentWsp.ParentWarehouseStoragePlace != null && parentWsp.ParentWarehouseStoragePlace != parentWsp)
            {
                WarehouseStoragePlace foundParentWsp = parentWsp.ParentWarehouseStoragePlace;
                // Prepends each ancestor, so Shelf 3 under Aisle 1 gives "Aisle 1 > Shelf 3".
                path = string.Format("{1} > {0}", path, foundParentWsp.StoragePlace);
                parentWsp = foundParentWsp;
            }

            return path;
        }

        public string ExportName
        {
            get
            {
                return Configuration.Instance.TranslationCollection.GetTranslation("WarehouseStoragePlace");
            }
        }

        /// <summary>
        /// Reads a property by name through reflection, with case-sensitive matching on the name. A
        /// null value is returned as an empty string. An unknown key makes GetProperty return null,
        /// so the chained call throws; that exception is logged with this object and rethrown.
        /// </summary>
        public object GetProperty(string key)
        {
            object returnObject = null;
            try
            {
                returnObject = this.GetType().GetProperty(key).GetGetMethod(true).Invoke(this, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, null, null);
                if (returnObject == null)
                {
                    returnObject = "";
                }
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }

            return returnObject;
        }

        public static List<ImportableProperty> ImportableProperties
        {
            get
            {
                // Translations are looked up afresh each time the list is built.
                _importableProperties = new List<ImportableProperty>();
                _importableProperties.Add(new ImportableProperty { Property = "Hashcode", Name = Configuration.Instance.TranslationCollection.GetTranslation("Hashcode"), IsIdentifier = true, IdentifierPredicate = ImportHashcodePredicate, ConversionType = ImportConversionType.String });
                // Hashcode identifies a place on its own. Barcode and StoragePlace each identify
                // only together with Warehouse, which belongs to both identifier groups.
                _importableProperties.Add(new ImportableProperty { Property = "Barcode", Name = Configuration.Instance.TranslationCollection.GetTranslation("StoragePlaceBarcode"), IsIdentifier = true, IdentifierGroups = new List<string> { "WarehouseAndBarcode" }, IdentifierPredicate = ImportBarcodePredicate, ConversionType = ImportConversionType.String });
                _importableProperties.Add(new ImportableProperty { Property = "StoragePlace", Name = Configuration.Instance.TranslationCollection.GetTranslation("GridStoragePlace"), IsRequired = true, IsIdentifier = true, IdentifierGroups = new List<string> { "WarehouseAndStoragePlace" }, IdentifierPredicate = ImportStoragePlacePredicate, ConversionType = ImportConversionType.String });
                // Only StoragePlace and Warehouse are required, and Warehouse is converted with
                // its own Warehouse conversion type.
                _importableProperties.Add(new ImportableProperty { Property = "Warehouse", Name = Configuration.Instance.TranslationCollection.GetTranslation("GridWarehouse"), IsRequired = true, IsIdentifier = true, IdentifierGroups = new List<string> { "WarehouseAndStoragePlace", "WarehouseAndBarcode" }, IdentifierPredicate = ImportWarehousePredicate, ConversionType = ImportConversionType.Warehouse });
                _importableProperties.Add(new ImportableProperty { Property = "IsDefault", Name = Configuration.Instance.TranslationCollection.GetTranslation("GridIsDefault"), ConversionType = ImportConversionType.Bool });
                return _importableProperties;
            }
        }

        /// <summary>
        /// Matches the hashcode exactly and case-sensitively. A null or empty import value never
        /// matches.
        /// </summary>
        public static bool ImportHashcodePredicate(IImportable importable, string importValue)
        {
            bool predicate = false;
            var warehouseStoragePlace = importable as WarehouseStoragePlace;
            if (warehouseStoragePlace != null && !string.IsNullOrEmpty(importValue))
            {
                predicate = importValue.Equals(warehouseStoragePlace.Hashcode);
            }

            return predicate;
        }

        /// <summary>
        /// Looks the warehouse up by exact name even when importable is not a storage place. An
        /// unknown name gives false, and a match compares the place's Warehouse with ==.
        /// </summary>
        public static bool ImportWarehousePredicate(IImportable importable, string importValue)
        {
            bool predicate = false;

            var warehouseStoragePlace = importable as WarehouseStoragePlace;
            // SingleOrDefault throws InvalidOperationException when two warehouses share the
            // imported name.
            Warehouse foundWarehouse = DataCollection.CurrentInstance.Warehouse.SingleOrDefault(w => w.Name == importValue);
            if (warehouseStoragePlace != null && foundWarehouse != null)
            {
                predicate = warehouseStoragePlace.Warehouse == foundWarehouse;
            }

            return predicate;
        }

        public static bool ImportStoragePlacePredicate(IImportable importable, string importValue)
        {
            bool predicate = false;
            var warehouseStoragePlace = importable as WarehouseStoragePlace;
            if (warehouseStoragePlace != null && !string.IsNullOrEmpty(importValue))
            {
                // Unlike the hashcode and barcode checks, this one ignores case, using the
                // invariant culture.
                predicate = importValue.Equals(warehouseStoragePlace.StoragePlace, StringComparison.InvariantCultureIgnoreCase);
            }

            return predicate;
        }

        /// <summary>
        /// Exact, case-sensitive barcode match. A null or empty import value never matches.
        /// </summary>
        public static bool ImportBarcodePredicate(IImportable importable, string importValue)
        {
            bool predicate = false;
            var warehouseStoragePlace = importable as WarehouseStoragePlace;
            if (warehouseStoragePlace != null && !string.IsNullOrEmpty(importValue))
            {
                predicate = importValue.Equals(warehouseStoragePlace.Barcode);
            }

            return predicate;
        }

        /// <summary>
        /// Keys are matched ignoring case. Errors are logged and swallowed, so any assignment made
        /// before the failure stays in place.
        /// </summary>
        public void SetProperty(string key, object value)
        {
            try
            {
                if (string.Compare(key, "StoragePlace", true) == 0)
                {
                    this.StoragePlace = Convert.ToString(value);
                }
                else if (string.Compare(key, "Barcode", true) == 0)
                {
                    this.Barcode = Convert.ToString(value);
                }

                if (string.Compare(key, "IsDefault", true) == 0)
                {
                    // Convert.ToBoolean accepts "true" or "false" text; other text throws
                    // FormatException, which is caught below.
                    this.IsDefault = Convert.ToBoolean(value);
                }

                // This else pairs only with the Warehouse test. Every other key, including
                // StoragePlace, Barcode and IsDefault set above, is therefore also passed to
                // SetPropertyByPath. A value that is not a Warehouse sets Warehouse to null.
                if (string.Compare(key, "Warehouse", true) == 0)
                {
                    this.Warehouse = value as Warehouse;
                }
                else
                {
                    this.SetPropertyByPath(key, value);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Returns an empty string for every key and list.
        /// </summary>
        public string GetUniqueListStringProperty(string key, List<IExportable> exportables)
        {
            return string.Empty;
        }
    }
}
