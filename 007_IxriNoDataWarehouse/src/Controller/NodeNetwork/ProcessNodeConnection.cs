/*
 * Represents a typed link between two processes, with persistence flags, audit fields and the raw
 * endpoint hashcodes read from the database.
 */
namespace IxriNo.DataWarehouse.Controller.NodeNetwork
{
	using System;
	using IxriNo.DataWarehouse.Models;
	using IxriNo.DataWarehouse.Models.Enum;
	using IxriNo.DataWarehouse.Models.Storable;
	using IxriNo.Core.Storing.Controller;

	public class ProcessNodeConnection : TypedNodeConnection<Process, ProcessNodeConnectionType>, IStorableBase
	{
		string _hashcode;
		public string Hashcode
		{
			// A link without a hashcode gets a new GUID as 32 hex digits on first read, so a new
			// link already has a key.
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

		public string Node1Hashcode { get; set; }
		public string Node2Hashcode { get; set; }

		public ProcessNodeConnection()
		{
		}

		/// <summary>
		/// Reads only the type, both endpoint hashcodes, the Hashcode and the Deleted flag;
		/// Created, Changed and the two user hashcodes keep their default values.
		/// </summary>
		public static void DefinitionReadDataReader(ProcessNodeConnection connection, System.Data.IDataReader reader)
		{
			connection.NodeConnectionType = StaticTranslatableEnumCollection<ProcessNodeConnectionType>.GetObject(ReaderConversion.ToInt32(reader, "NodeConnectionType"));
			connection.Node1Hashcode = ReaderConversion.ToString(reader, "Node1Hashcode");
			connection.Node2Hashcode = ReaderConversion.ToString(reader, "Node2Hashcode");
			connection.Hashcode = ReaderConversion.ToString(reader, "Hashcode");
			connection.IsDeleted = ReaderConversion.ToBool(reader, "Deleted");
		}
	}
}
