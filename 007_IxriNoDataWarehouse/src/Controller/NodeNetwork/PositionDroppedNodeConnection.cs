/*
 * Storable link between two positions with a quantity. The end hashcodes come from the resolved
 * positions when they are set and otherwise from the values read from the table, so a link whose
 * ends did not resolve still keeps them. DefinitionReadDataReader fills a link from one table row;
 * the loader sets the stored flags afterwards.
 */
namespace IxriNo.DataWarehouse.Controller.NodeNetwork
{
	using System;
	using IxriNo.DataWarehouse.Models;
	using IxriNo.DataWarehouse.Models.Storable;
	using IxriNo.Core.Storing.Controller;

	/// <summary>
	/// Link from a position to a position dropped onto it, with the quantity dropped. Changing the
	/// quantity marks the link as changed, so the storer writes it.
	/// </summary>
	public class PositionDroppedNodeConnection : BasicNodeConnection<Position>, IStorableBaseNodeConnection<Position>, IStorableBase
	{
		string _hashcode;
		string _node1Hashcode;
		string _node2Hashcode;
		int _quantity;

		public string Hashcode
		{
			get
			{
				// Created on first read as 32 hex digits of a new GUID; a loaded link has its
				// value set before any read and keeps it.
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

		public string Node1Hashcode
		{
			// Once Node1 is set, its hashcode wins and the value given to the setter is no longer
			// returned; the same holds for Node2.
			get { return Node1 != null ? Node1.Hashcode : _node1Hashcode; }
			set { _node1Hashcode = value; }
		}

		public string Node2Hashcode
		{
			get { return Node2 != null ? Node2.Hashcode : _node2Hashcode; }
			set { _node2Hashcode = value; }
		}

		public int Quantity
		{
			get { return _quantity; }
			set
			{
				// Setting the same value does not mark the link as changed.
				if (_quantity != value)
				{
					_quantity = value;
					HasChanged = true;
				}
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

		public PositionDroppedNodeConnection()
		{
		}

		public static void DefinitionReadDataReader(PositionDroppedNodeConnection connection, System.Data.IDataReader reader)
		{
			connection.Hashcode = ReaderConversion.ToString(reader, "Hashcode");
			connection.Node1Hashcode = ReaderConversion.ToString(reader, "Node1Hashcode");
			connection.Node2Hashcode = ReaderConversion.ToString(reader, "Node2Hashcode");
			// Read into the field, so a loaded link does not count as changed.
			connection._quantity = ReaderConversion.ToInt32(reader, "Quantity");
			connection.CreatedByHashcode = ReaderConversion.ToString(reader, "CreatedByHashcode");
			connection.LastModifiedByHashcode = ReaderConversion.ToString(reader, "LastModifiedByHashcode");
			// The table columns DateCreated, DateChanged and Deleted feed Created, Changed and
			// IsDeleted.
			connection.Created = ReaderConversion.ToDateTime(reader, "DateCreated");
			connection.Changed = ReaderConversion.ToDateTime(reader, "DateChanged");
			connection.IsDeleted = ReaderConversion.ToBool(reader, "Deleted");
		}
	}
}
