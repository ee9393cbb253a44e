/*
 * Stores a shipment tracking number together with its tracking provider, linked to an owner by
 * hashcode and owner type in the trackingidentifiers table. LoadTrackingIdentifiersByOwner queues
 * a stored procedure that selects rows by owner hashcode. It maps each row with
 * DefinitionReadDataReader and flags the result as stored and loaded. GetTrackingHTML fills the
 * provider's link pattern with the HTML-encoded number.
 */
using System;
using System.Collections.Generic;
using System.Data;
using DatabaseApi.Adapter;
using IxriNo.Core.Synchronization;
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Config;
using Configuration = IxriNo.DataWarehouse.Models.Config.Configuration;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Import;
using System.Xml.Serialization;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "trackingidentifiers", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
    public class TrackingIdentifier : StorableBase
    {
        private TrackingProvider _trackingProvider;
        private string _trackingNumber;
        private string _ownerHashcode;
        private OwnerType _ownerType;

        [StorableProperty(ColumnOverrideName = "TrackingProvider")]
        public TrackingProvider TrackingProvider { get { return _trackingProvider; } set { SetPropertyField(ref _trackingProvider, value); } }
        [StorableProperty]
        public string TrackingNumber { get { return _trackingNumber; } set { SetPropertyField(ref _trackingNumber, value); } }
        [StorableProperty]
        public string OwnerHashcode { get { return _ownerHashcode; } set { SetPropertyField(ref _ownerHashcode, value); } }
        [StorableProperty(ColumnOverrideName = "OwnerType")]
        public OwnerType OwnerType { get { return _ownerType; } set { SetPropertyField(ref _ownerType, value); } }

        [StorableProperty(ColumnOverrideName = "DateCreated")]
        public DateTime Created { get => base.Created; set => base.Created = value; }
        [StorableProperty(ColumnOverrideName = "DateChanged")]
        public DateTime Changed { get => base.Changed; set => base.Changed = value; }
        [StorableProperty(ColumnOverrideName = "Deleted")]
        public bool IsDeleted { get => base.IsDeleted; set => base.IsDeleted = value; }

        /// <summary>
        /// Maps one row. Unlike a zero-guarded read, OwnerType.GetType is called for every value,
        /// including zero.
        /// </summary>
        private static void DefinitionReadDataReader(TrackingIdentifier trackingId, IDataReader reader)
        {
            trackingId.Hashcode = ReaderConversion.ToString(reader, "Hashcode");

            // The provider is looked up from its stored string value rather than from a number.
            trackingId.TrackingProvider = TrackingProvider.GetTrackingProvider(ReaderConversion.ToString(reader, "TrackingProvider"));
            trackingId.TrackingNumber = ReaderConversion.ToString(reader, "TrackingNumber");
            trackingId.OwnerType = OwnerType.GetType(ReaderConversion.ToInt32(reader, "OwnerType"));
            trackingId.OwnerHashcode = ReaderConversion.ToString(reader, "OwnerHashcode");
            trackingId.Created = ReaderConversion.ToDateTime(reader, "DateCreated");
            trackingId.Changed = ReaderConversion.ToDateTime(reader, "DateChanged");
            trackingId.CreatedByHashcode = ReaderConversion.ToString(reader, "CreatedByHashcode");
            trackingId.LastModifiedByHashcode = ReaderConversion.ToString(reader, "LastModifiedByHashcode");
            trackingId.IsDeleted = ReaderConversion.ToBool(reader, "Deleted");

        }

        public static List<TrackingIdentifier> LoadTrackingIdentifiersByOwner(Configuration configuration, Database client, IStorable owner)
        {
            var trackingIds = new List<TrackingIdentifier>();

            // The list is filled inside the callback, so what is returned depends on the client
            // having run the queued command by the time of the return.
            client.QueueDbStoredProcCommand("PUBLIC_TRACKINGIDENTIFIER_GET_BY_OWNERHASHCODE", command =>
            {
                // Only the owner's Hashcode is passed. The owner's type plays no part in the
                // query.
                command.Parameters.Add(client.CreateParameter("@ownerHashcode", owner.Hashcode));

                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        TrackingIdentifier trackingId = new TrackingIdentifier();

                        DefinitionReadDataReader(trackingId, reader);

                        // Marks each row as already persisted and fully loaded, so the storing
                        // layer does not treat it as a new record.
                        trackingId.IsStored = true;
                        trackingId.IsLoaded = true;

                        trackingIds.Add(trackingId);
                    }
                }
            });

            return trackingIds;
        }

        /// <summary>
        /// Returns an empty string when the provider or the number is null. An empty number is
        /// still formatted into the pattern.
        /// </summary>
        public string GetTrackingHTML()
        {
            string trackingHTML = string.Empty;

            if(TrackingProvider != null && TrackingNumber != null)
            {
                // The pattern uses {0} for the number, which is inserted HTML-encoded. A pattern
                // with other placeholders makes string.Format throw.
                trackingHTML = string.Format(TrackingProvider.TrackingLinkPattern, System.Net.WebUtility.HtmlEncode(TrackingNumber));
            }

            return trackingHTML;
        }
    }
}
