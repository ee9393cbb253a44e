/*
 * Persistable work unit for a position, stored in positionworkunits, holding the position
 * hashcode, a date, a comment and a total amount. Those four tagged values are written through
 * SetPropertyField. The Position object, Values, Images and RemovedImages are held on the object
 * without the StorableProperty tag. As an IExportable it names itself through the current
 * translation collection and reads its properties by path.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "positionworkunits")]

    public class PositionWorkUnit : StorableBase, IExportable
    {
        public bool PositionWorkUnitIsTemporary;
        /// <summary>
        /// Values starts as an empty list, so readers need no null check unless someone assigns
        /// null to it.
        /// </summary>
        public List<InstallationPropertyPositionValue> Values { get; set; } = new List<InstallationPropertyPositionValue>();

        private string _positionHashcode;

        [StorableProperty]
        public string PositionHashcode
        {
            get => _positionHashcode;
            set => SetPropertyField(ref _positionHashcode, value);
        }
        public Position Position { get; set; }


        private DateTime? _workUnitDate;

        [StorableProperty]
        public DateTime? WorkUnitDate
        {
            get => _workUnitDate;
            set => SetPropertyField(ref _workUnitDate, value);
        }
        /// <summary>
        /// A null Images gives a null count, and comparing null with 0 is false, so HasImages is
        /// false for both a null and an empty list.
        /// </summary>
        public bool HasImages => Images?.Count > 0;

        public List<Image> Images { get; set; }

        public List<Image> RemovedImages { get; set; }

        private string _comment;
        [StorableProperty]
        public string Comment
        {
            get => _comment;
            set => SetPropertyField(ref _comment, value);
        }

        private int _amountTotal;
        [StorableProperty]
        public int AmountTotal
        {
            get => _amountTotal;
            set => SetPropertyField(ref _amountTotal, value);
        }

        /// <summary>
        /// Looks up the translation for the key "PositionWorkUnit" on every read; nothing is cached
        /// here.
        /// </summary>
        public string ExportName => DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("PositionWorkUnit");

        public object GetProperty(string key)
        {
            return this.GetPropertyByPath(key);
        }

        public string GetUniqueListStringProperty(string key, List<IExportable> exportables)
        {
            return string.Empty;
        }
    }
}
