/*
 * Declares three storable records, each mapped to its table by StorableClass, with
 * StorableProperty marking the persisted members. ArticleGroupInstallationProperty links an
 * installation property to an article group by their hashcodes. InstallationPropertyPositionValue
 * records an installed quantity against root position, root process, storage place and position
 * work unit hashcodes, and PersonWarehouse links a person to a warehouse. Hashcode and quantity
 * values go through SetPropertyField from StorableBase, while the object references are handled
 * separately.
 */
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// A pure link row: both members are hashcode strings, so each pairing of an installation
    /// property with an article group is one record.
    /// </summary>
    [StorableClass(TableName = "articlegroupinstallationproperties")]
    public class ArticleGroupInstallationProperty : StorableBase
    {
        #region public properties

        [StorableProperty]
        public string InstallationPropertyHashcode { get => _installationPropertyHashcode; set => SetPropertyField(ref _installationPropertyHashcode, value); }
        [StorableProperty]
        public string ArticleGroupHashcode { get => _articleGroupHashcode; set => SetPropertyField(ref _articleGroupHashcode, value); }

        #endregion

        #region private members
        private string _installationPropertyHashcode;
        private string _articleGroupHashcode;
        #endregion
    }

    [StorableClass(TableName = "installationpropertypositionvalues")]
    public class InstallationPropertyPositionValue : StorableBase
    {
        #region public properties

        [StorableProperty]
        public string RootPositionHashcode { get => _rootPositionHashcode; set => SetPropertyField(ref _rootPositionHashcode, value); }
        [StorableProperty]
        public string RootProcessHashcode { get => _rootProcessHashcode; set => SetPropertyField(ref _rootProcessHashcode, value); }
        [StorableProperty]
        public string WarehouseStoragePlaceHashcode { get => _warehouseStoragePlaceHashcode; set => SetPropertyField(ref _warehouseStoragePlaceHashcode, value); }
        [StorableProperty]
        public string PositionWorkUnitHashcode { get => _positionWorkUnitHashcode; set => SetPropertyField(ref _positionWorkUnitHashcode, value); }
        /// <summary>
        /// The quantity is a plain int with no range check here. The object-typed properties below
        /// are auto-properties that bypass SetPropertyField, so assigning them does not change any
        /// of the hashcode fields.
        /// </summary>
        [StorableProperty]
        public int InstalledQuantity { get => _installedQuantity; set => SetPropertyField(ref _installedQuantity, value); }


        /// <summary>
        /// Lädt die entsprechenden <see cref="InstallationProperty"/>, mit dessen id "InstallationPropertyHashcode" gespeichert ist.
        /// </summary>
        [StorableProperty]
        public InstallationProperty InstallationProperty { get; set; }

        /// <summary>
        /// Lädt die entsprechenden <see cref="ArticleInstance"/>, mit dessen id "ArticleHashcode" gespeichert ist.
        /// </summary>
        [StorableProperty]
        public ArticleInstance Article { get; set; }

        /// <summary>
        /// Lädt die entsprechenden <see cref="Serial"/>, mit dessen id "SerialHashcode" gespeichert ist.
        /// </summary>
        [StorableProperty]
        public Serial Serial { get; set; }
        #endregion

        #region private members
        private string _rootPositionHashcode;
        private string _rootProcessHashcode;
        private string _warehouseStoragePlaceHashcode;
        private string _positionWorkUnitHashcode;
        private int _installedQuantity;
        #endregion
    }

    [StorableClass(TableName = "personwarehouses")]
    public class PersonWarehouse : StorableBase
    {
        #region public properties

        [StorableProperty]
        public string PersonHashcode
        {
            get { return _personHashcode; }
            set { SetPropertyField(ref _personHashcode , value); }
        }
        [StorableProperty]
        public string WarehouseHashcode
        {
            get { return _warehouseHashcode; }
            set { SetPropertyField(ref _warehouseHashcode , value); }
        }

        /// <summary>
        /// Warehouse has no StorableProperty attribute. Its setter stores the object through
        /// SetPropertyField and then copies its Hashcode into WarehouseHashcode, or String.Empty
        /// when the value is null. The link runs one way only: assigning WarehouseHashcode directly
        /// leaves _warehouse unchanged.
        /// </summary>
        public Warehouse Warehouse { get => _warehouse; set { SetPropertyField(ref _warehouse, value); WarehouseHashcode = _warehouse == null ? String.Empty : _warehouse.Hashcode; } }
        #endregion

        #region private members
        /// <summary>
        /// Backing field for the Warehouse reference; the setter reads it back to derive
        /// WarehouseHashcode.
        /// </summary>
        private Warehouse _warehouse;
        private string _personHashcode;
        private string _warehouseHashcode;
        #endregion
    }

}
