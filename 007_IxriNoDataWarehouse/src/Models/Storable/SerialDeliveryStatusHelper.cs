using IxriNo.Core.Storing.Attributes;
using DatabaseApi.Adapter;
using IxriNo.Core.Storing.Controller;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Data;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.Core.Storing.Models;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    // *Table definition*
    // ==================
    //     Hashcode (primary, see base)
    //     RootProcessHashcode
    //     SerialHashcode    
    //     ProcessHashcode
    //     PositionHashcode
    //     Date
    //     SourcePositionHashcode
    //     ArticleHashcode
    //     ArticleContainerChildrenHashcode
    //     ActionType
    //     WarehouseStoragePlaceHashcode
    //     _CreatedByHashcode (base)
    //     _LastModifiedByHashcode (base)
    //     DateCreated (base)
    //     DateChanged (base)
    //     Deleted (base)

    [StorableClass(TableName = "serialdeliverystatushelper", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
    public class SerialDeliveryStatusHelper : StorableBase, INotifyPropertyChanged
    {
        private string _rootProcessHashcode;
        private Serial _serial;
        private string _processHashcode;
        private Position _position;
        private string _sourcePositionHashcode;
        private string _articleHashcode;
        private string _articleContainerChildrenHashcode;
        private ActionType _status;
        private DateTime _date;
        private WarehouseStoragePlace _sourceWarehouseStoragePlace;
        private WarehouseStoragePlace _targetWarehouseStoragePlace;

        public SerialDeliveryStatusHelper()
        {
            // New entries are stamped with the local creation time; rows read from the table
            // overwrite it.
            Date = DateTime.Now;
        }

        public string StatusTranslated
        {
            get
            {
                // Falls back to the enum name when no data collection exists, so the text is never
                // null from this path.
                string result = this.Status.ToString();

                if (DataCollection.CurrentInstance != null)
                {
                    // Translation keys are built from the enum name, so renaming a member needs a
                    // matching translation entry.
                    result = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("SerialDeliveryStatusHelperAction" + this.Status.ToString());
                }
                return result;
            }
        }

        public enum ActionType
        {
            /// <summary>
            /// Values are stored as integers in the ActionType column; insert new members only at
            /// the end, or stored rows change meaning.
            /// </summary>
            None = 0,
            Offered,
            Reserved,
            Delivered,
            Billed,
            Returned,
            Credited,
            Transferred,
            IncomingBilled,
            IncomingCredited,
            Cancelled,
            IncomingCancelled,
            Manufactured
        }

        /// <summary>
        /// RootProcessHashcode
        /// </summary>
        [StorableProperty]
        public string RootProcessHashcode
        {
            get { return _rootProcessHashcode; }
            set { SetPropertyField(ref _rootProcessHashcode, value, "RootProcessHashcode"); }
        }

        /// <summary>
        /// The serial instance
        /// </summary>
        [StorableProperty]
        public Serial Serial
        {
            get { return _serial; }
            set { SetPropertyField(ref _serial, value, "Serial"); }
        }

        /// <summary>
        /// ProcessHashcode
        /// </summary>
        [StorableProperty]
        public string ProcessHashcode
        {
            get { return _processHashcode; }
            set { SetPropertyField(ref _processHashcode, value, "ProcessHashcode"); }
        }

        /// <summary>
        /// The position instance
        /// </summary>
        [StorableProperty]
        public Position Position
        {
            get { return _position; }
            set { SetPropertyField(ref _position, value, "Position"); }
        }

        /// <summary>
        /// SourcePositionHashcode
        /// </summary>
        [StorableProperty]
        public string SourcePositionHashcode
        {
            get { return _sourcePositionHashcode; }
            set { SetPropertyField(ref _sourcePositionHashcode, value, "SourcePositionHashcode"); }
        }

        /// <summary>
        /// ArticleHashcode
        /// </summary>
        [StorableProperty]
        public string ArticleHashcode
        {
            get { return _articleHashcode; }
            set { SetPropertyField(ref _articleHashcode, value, "ArticleHashcode"); }
        }

        /// <summary>
        /// ArticleContainerChildrenHashcode
        /// </summary>
        [StorableProperty]
        public string ArticleContainerChildrenHashcode
        {
            get { return _articleContainerChildrenHashcode; }
            set { SetPropertyField(ref _articleContainerChildrenHashcode, value, "ArticleContainerChildrenHashcode"); }
        }

        /// <summary>
        /// Action type of the delivery status
        /// </summary>
        [StorableProperty(ColumnOverrideName = "ActionType")]
        public ActionType Status
        {
            get { return _status; }
            set { SetPropertyField(ref _status, value, "Status"); }
        }

        /// <summary>
        /// Date
        /// </summary>
        [StorableProperty]
        public DateTime Date
        {
            get { return _date; }
            set { SetPropertyField(ref _date, value, "Date"); }
        }

        /// <summary>
        /// The source StoragePlace instance
        /// </summary>
        [StorableProperty]
        public WarehouseStoragePlace SourceWarehouseStoragePlace
        {
            get { return _sourceWarehouseStoragePlace; }
            set { SetPropertyField(ref _sourceWarehouseStoragePlace, value, "SourceWarehouseStoragePlace"); }
        }

        /// <summary>
        /// The target StoragePlace instance
        /// </summary>
        [StorableProperty]
        public WarehouseStoragePlace TargetWarehouseStoragePlace
        {
            get { return _targetWarehouseStoragePlace; }
            set { SetPropertyField(ref _targetWarehouseStoragePlace, value, "TargetWarehouseStoragePlace"); }
        }

        /// <summary>
        /// Created
        /// </summary>
        [StorableProperty(ColumnOverrideName = "DateCreated")]
        public DateTime Created
        {
            get { return base.Created; }
            set { base.Created = value; }
        }

        /// <summary>
        /// Changed
        /// </summary>
        [StorableProperty(ColumnOverrideName = "DateChanged")]
        public DateTime Changed
        {
            get { return base.Changed; }
            set { base.Changed = value; }
        }

        /// <summary>
        /// Deleted
        /// </summary>
        [StorableProperty(ColumnOverrideName = "Deleted")]
        public bool IsDeleted
        {
            get { return base.IsDeleted; }
            set { base.IsDeleted = value; }
        }

        /// <summary>
        /// Escapes a value for use inside a quoted SQL string literal
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            // Doubles single quotes, so O'Brien becomes O''Brien and cannot end the quoted literal
            // early.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns a list of SerialDeliveryStatusHelpers that have the list of given source positions as SourcePositionHashcode. 
        /// </summary>
        /// <param name="configuration">The configuration with the db client</param>
        /// <param name="client">The database client</param>
        /// <param name="positions">The position instances</param>
        /// <returns></returns>
        public static List<SerialDeliveryStatusHelper> LoadHelperForSourcePositions(Configuration configuration, Database client, List<Position> positions)
        {
            List<SerialDeliveryStatusHelper> result = new List<SerialDeliveryStatusHelper>();
            foreach (Position position in positions)
            {
                // A position copied from another one is matched by its source's Hashcode, so all
                // copies of one source return the same helpers; an original is matched by its own
                // Hashcode.
                if (position.SourcePositionHashcode != null)
                {
                    // The load fills the shared helper index, and the result is then read from
                    // that index, so earlier loaded entries with the same key are included too.
                    DataCollection.CurrentInstance.GenericStorableController.LoadAll<SerialDeliveryStatusHelper>(null, null, "SourcePositionHashcode='" + EscapeSqlValue(position.SourcePositionHashcode) + "'", true);

                    // Deleted entries can still sit in the index, so they are filtered out here.
                    result.AddRange(DataCollection.CurrentInstance.SerialDeliveryStatusHelpers.Index.GetIndexed<string, string>(
                        sdsh => sdsh.SourcePositionHashcode, position.SourcePositionHashcode).Where(sdsh => !sdsh.IsDeleted));
                }
                else
                {
                    DataCollection.CurrentInstance.GenericStorableController.LoadAll<SerialDeliveryStatusHelper>(null, null, "SourcePositionHashcode='" + EscapeSqlValue(position.Hashcode) + "'", true);

                    result.AddRange(DataCollection.CurrentInstance.SerialDeliveryStatusHelpers.Index.GetIndexed<string, string>(
                        sdsh => sdsh.SourcePositionHashcode, position.Hashcode).Where(sdsh => !sdsh.IsDeleted));
                }
            }
            return result;
        }

        /// <summary>
        /// Returns a list of SerialDeliveryStatusHelpers that have the given process as ProcessHashcode.
        /// </summary>
        /// <param name="configuration">The configuration with the database client</param>
        /// <param name="client">The database client</param>
        /// <param name="process">The process that might have a helper</param>
        /// <returns></returns>
        public static List<SerialDeliveryStatusHelper> LoadHelperForProcess(Configuration configuration, Database client, Process process)
        {
            if (process != null)
            {
                // A null process yields an empty list with no database call.
                DataCollection.CurrentInstance.GenericStorableController.LoadAll<SerialDeliveryStatusHelper>(null, null, "ProcessHashcode='" + EscapeSqlValue(process.Hashcode) + "'", true);

                return DataCollection.CurrentInstance.SerialDeliveryStatusHelpers.Index.GetIndexed<string, string>(
                    sdsh => sdsh.ProcessHashcode, process.Hashcode).Where(sdsh => !sdsh.IsDeleted).ToList();
            }

            return new List<SerialDeliveryStatusHelper>();
        }

        /// <summary>
        /// Returns a list of SerialDeliveryStatusHelpers that have the given serial as SerialHashcode
        /// </summary>
        /// <param name="configuration">The configuration with the database client</param>
        /// <param name="client">The database client</param>
        /// <param name="serial">The serial in question</param>
        /// <returns></returns>
        public static List<SerialDeliveryStatusHelper> LoadHelperForSerial(Configuration configuration, Database client, Serial serial)
        {
            if (serial != null)
            {
                // When loaded from another controller, I do not get the correct list, so I load the list 
                // from the controller of the type itself, so it is definitely up to date.
                return DataCollection.CurrentInstance.GenericStorableController.LoadAll<SerialDeliveryStatusHelper>(null, null, "SerialHashcode='" + EscapeSqlValue(serial.Hashcode) + "'", true);
            }

            return new List<SerialDeliveryStatusHelper>();
        }
    }
}
