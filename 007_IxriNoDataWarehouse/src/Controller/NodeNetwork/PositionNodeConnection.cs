/*
 * Represents one typed link between two positions, with the persistence flags and audit fields
 * that the position network storers read and write.
 */
namespace IxriNo.DataWarehouse.Controller.NodeNetwork
{
	using System;
	using IxriNo.DataWarehouse.Models;
	using IxriNo.DataWarehouse.Models.Enum;
	using IxriNo.DataWarehouse.Models.Storable;
	using IxriNo.Core.Storing.Controller;

	public class PositionNodeConnection : StorableBaseTypedNodeConnection<Position, PositionNodeConnectionType>, IStorableBase
	{
		string _hashcode;
		public string Hashcode
		{
			// A link without a hashcode gets a new GUID as 32 hex digits on first read, so a new
			// link already has its key before the first INSERT; the reader below overwrites it.
			get
			{
				if (_hashcode == null)
				{
					_hashcode = Guid.NewGuid().ToString("N");
				}
				return _hashcode;
			}
			set
			{
				_hashcode = value;
			}
		}

		public bool IsStored { get; set; }
		public bool IsLoaded { get; set; }

		public bool HasChanged { get; set; }

		public bool IsDeleted { get; set; }

		public DateTime Created { get; set; }

		public DateTime Changed { get; set; }

		public string CreatedByHashcode { get; set; }

		public string LastModifiedByHashcode { get; set; }

		public PositionNodeConnection()
		{
		}

		/// <summary>
		/// Fills one link from the current row and looks up the type by its numeric value. The
		/// endpoints are not matched to positions here, and IsStored and IsLoaded are left to the
		/// caller, which sets them after that matching.
		/// </summary>
		public static void DefinitionReadDataReader(PositionNodeConnection connection, System.Data.IDataReader reader)
		{
			connection.NodeConnectionType = StaticTranslatableEnumCollection<PositionNodeConnectionType>.GetObject(ReaderConversion.ToInt32(reader, "NodeConnectionType"));
			connection.Node1Hashcode = ReaderConversion.ToString(reader, "Node1Hashcode");
			connection.Node2Hashcode = ReaderConversion.ToString(reader, "Node2Hashcode");
			connection.Hashcode = ReaderConversion.ToString(reader, "Hashcode");
			connection.CreatedByHashcode = ReaderConversion.ToString(reader, "CreatedByHashcode");
			connection.LastModifiedByHashcode = ReaderConversion.ToString(reader, "LastModifiedByHashcode");
			connection.Created = ReaderConversion.ToDateTime(reader, "DateCreated");
			connection.Changed = ReaderConversion.ToDateTime(reader, "DateChanged");
			connection.IsDeleted = ReaderConversion.ToBool(reader, "Deleted");
		}
	}
}
