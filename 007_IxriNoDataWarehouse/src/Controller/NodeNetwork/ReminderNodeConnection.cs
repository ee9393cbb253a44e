/*
 * Defines the stored link between two reminders. It holds the flags and timestamps the reminder
 * storer reads and sets, a hashcode that is created on first read when none was given, and a
 * static reader that fills an instance from one row of a data reader.
 */
namespace IxriNo.DataWarehouse.Controller.NodeNetwork
{
	using System;
	using IxriNo.DataWarehouse.Models;
	using IxriNo.DataWarehouse.Models.Enum;
	using IxriNo.DataWarehouse.Models.Storable;
	using IxriNo.Core.Storing.Controller;

	/// <summary>
	/// Link between a reminder (Node1) and the reminder it belongs to (Node2).
	/// </summary>
	public class ReminderNodeConnection : StorableBaseTypedNodeConnection<Reminder, ReminderNodeConnectionType>, IStorableBase
	{
		string _hashcode;
		public string Hashcode
		{
			get
			{
				// The hashcode is created lazily, so every connection has one by the time it is
				// saved. A value read from the database replaces it.
				if (_hashcode == null)
				{
					// The "N" format gives 32 hex digits without hyphens.
					_hashcode = Guid.NewGuid().ToString("N");
				}
				return _hashcode;
			}
			set
			{
				_hashcode = value;
			}
		}

		/// <summary>
		/// The storer inserts only connections where IsStored is false, and sets both flags to true
		/// for rows it reads back.
		/// </summary>
		public bool IsStored { get; set; }
		public bool IsLoaded { get; set; }

		public bool HasChanged { get; set; }

		public bool IsDeleted { get; set; }

		public DateTime Created { get; set; }

		public DateTime Changed { get; set; }

		public string CreatedByHashcode { get; set; }

		public string LastModifiedByHashcode { get; set; }

		public ReminderNodeConnection()
		{
		}

		public static void DefinitionReadDataReader(ReminderNodeConnection connection, System.Data.IDataReader reader)
		{
			// The stored integer is turned back into its connection type object.
			connection.NodeConnectionType = StaticTranslatableEnumCollection<ReminderNodeConnectionType>.GetObject(ReaderConversion.ToInt32(reader, "NodeConnectionType"));
			connection.Node1Hashcode = ReaderConversion.ToString(reader, "Node1Hashcode");
			connection.Node2Hashcode = ReaderConversion.ToString(reader, "Node2Hashcode");
			// This overrides any hashcode that was generated earlier, so a loaded link keeps its
			// database identity.
			connection.Hashcode = ReaderConversion.ToString(reader, "Hashcode");
			connection.CreatedByHashcode = ReaderConversion.ToString(reader, "CreatedByHashcode");
			connection.LastModifiedByHashcode = ReaderConversion.ToString(reader, "LastModifiedByHashcode");
			connection.Created = ReaderConversion.ToDateTime(reader, "DateCreated");
			connection.Changed = ReaderConversion.ToDateTime(reader, "DateChanged");
			connection.IsDeleted = ReaderConversion.ToBool(reader, "Deleted");
		}
	}
}
