/*
 * Save writes the current network to the table as one batch of SQL statements run in a single
 * command, using named parameters @p0, @p1 and so on. Links flagged deleted and already stored are
 * flagged Deleted in the table, stored links that changed are updated, and links not yet stored
 * are inserted. Only after the batch has run are the written links marked stored and unchanged.
 * Load replaces the network with the live links touching the given positions and resolves their
 * ends against those positions.
 */
namespace IxriNo.DataWarehouse.Controller.NodeNetwork
{
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;
	using IxriNo.DataWarehouse.Models.Storable;
	using DatabaseApi.Adapter;

	/// <summary>
	/// Persists the links between positions and the positions dropped onto them (table
	/// positiondroppedconnections); removed links are flagged Deleted, not dropped.
	/// </summary>
	public class PositionDroppedNodeNetworkStorer : INodeNetworkStorer<Position, PositionDroppedNodeConnection>
	{
		private readonly Database _client;

		public INodeNetwork<Position, PositionDroppedNodeConnection> NodeNetwork { get; set; }

		public PositionDroppedNodeNetworkStorer(Database client)
		{
			this._client = client;
			this.NodeNetwork = new BasicNodeNetwork<Position, PositionDroppedNodeConnection>();
		}

		/// <summary>
		/// Uses the database client of the current DataCollection instance.
		/// </summary>
		public PositionDroppedNodeNetworkStorer() : this(DataCollection.CurrentInstance.Client)
		{
		}

		public bool Save()
		{
			// false only for a missing client or network or no nodes, even when connections exist;
			// otherwise true, even when nothing needed writing.
			if (this._client == null || this.NodeNetwork == null || this.NodeNetwork.Nodes == null || !this.NodeNetwork.Nodes.Any())
			{
				return false;
			}

			var sb = new StringBuilder();
			var parameters = new Dictionary<string, object>();

			// Deleted links never stored get no statement, and deleted links are not added to
			// written, so their flags stay as they are.
			if (this.NodeNetwork.NodeConnections.Any(c => c.IsDeleted && c.IsStored))
			{
				sb.AppendFormat("UPDATE positiondroppedconnections SET Deleted=1 WHERE Hashcode IN({0});", string.Join(",", this.NodeNetwork.NodeConnections.Where(c => c.IsDeleted && c.IsStored).Select(c => AddParameter(parameters, c.Hashcode))));
			}

			// Without a current user the empty string is written as the modifier.
			var userHashcode = DataCollection.CurrentInstance?.CurrentUser?.Hashcode ?? string.Empty;
			var written = new List<PositionDroppedNodeConnection>();
			// A stored link with no change produces no statement.
			foreach (PositionDroppedNodeConnection connection in this.NodeNetwork.NodeConnections.Where(c => !c.IsDeleted))
			{
				if (connection.IsStored && connection.HasChanged)
				{
					// Names are handed out in argument order; with an empty dictionary the
					// hashcode gets @p0, the two ends @p1 and @p2, the quantity @p3 and the user
					// @p4.
					sb.AppendFormat("UPDATE positiondroppedconnections SET Node1Hashcode = {1}, Node2Hashcode = {2}, Quantity = {3}, DateChanged = NOW(), LastModifiedByHashcode = {4} WHERE Hashcode = {0};", AddParameter(parameters, connection.Hashcode), AddParameter(parameters, connection.Node1Hashcode), AddParameter(parameters, connection.Node2Hashcode), AddParameter(parameters, connection.Quantity), AddParameter(parameters, userHashcode));
					written.Add(connection);
				}
				else if (!connection.IsStored)
				{
					// The same user parameter {4} fills both CreatedByHashcode and
					// LastModifiedByHashcode.
					sb.AppendFormat("INSERT INTO positiondroppedconnections (Hashcode, Node1Hashcode, Node2Hashcode, Quantity, DateCreated, DateChanged, CreatedByHashcode, LastModifiedByHashcode, Deleted) VALUES ({0},{1},{2},{3}, NOW(), NOW(), {4}, {4}, 0);", AddParameter(parameters, connection.Hashcode), AddParameter(parameters, connection.Node1Hashcode), AddParameter(parameters, connection.Node2Hashcode), AddParameter(parameters, connection.Quantity), AddParameter(parameters, userHashcode));
					written.Add(connection);
				}
			}

			var sql = sb.ToString();
			// With nothing to write no connection is opened.
			if (!string.IsNullOrEmpty(sql))
			{
				using (var conn = this._client.CreateOpenConnection())
				using (var command = this._client.CreateCommand(sql, conn))
				{
					foreach (var parameter in parameters)
					{
						command.Parameters.Add(this._client.CreateParameter(parameter.Key, parameter.Value));
					}
					command.ExecuteNonQuery();
				}

				// Flags are set only after the batch went through.
				foreach (var connection in written)
				{
					connection.IsStored = true;
					connection.HasChanged = false;
				}
			}

			return true;
		}

		private static string AddParameter(Dictionary<string, object> parameters, object value)
		{
			// The name follows the count, so names stay unique within one batch; a null value is
			// stored as the empty string.
			string name = "@p" + parameters.Count;
			parameters.Add(name, value ?? string.Empty);
			return name;
		}

		/// <summary>
		/// Loads the live links that touch any of the given positions; ends outside the given
		/// positions stay unresolved (null) but keep their hashcodes.
		/// </summary>
		public void Load(IEnumerable<Position> allPositions)
		{
			// Load starts from a new network, dropping the links held before.
			this.NodeNetwork = new BasicNodeNetwork<Position, PositionDroppedNodeConnection>();
			var nodeConnections = new List<PositionDroppedNodeConnection>();
			var positions = allPositions.Where(p => p != null).ToList();
			// The lookup accepts duplicate hashcodes, and FirstOrDefault takes the first of them;
			// a hashcode not in the lookup yields an empty sequence and so a null end.
			var positionsDict = positions.Where(p => p.Hashcode != null).ToLookup(p => p.Hashcode);

			if (positions.Any())
			{
				// The command is filled inside the callback; nodeConnections is assigned to the
				// network by reference below, so rows the callback adds appear there.
				this._client.QueueDbCommand(string.Empty, command =>
				{
					// The same placeholders appear in both IN lists; each parameter is added once.
					// For three positions they read @hashcode0,@hashcode1,@hashcode2.
					var placeholders = string.Join(",", positions.Select((p, i) => "@hashcode" + i));
					command.Parameters.Clear();
					for (int i = 0; i < positions.Count; i++)
					{
						command.Parameters.Add(this._client.CreateParameter("@hashcode" + i, positions[i].Hashcode ?? string.Empty));
					}
					command.CommandText = "SELECT * FROM positiondroppedconnections WHERE Deleted = 0 AND (Node1Hashcode IN(" + placeholders + ") OR Node2Hashcode IN(" + placeholders + "));";

					// If the callback runs more than once, the rows are not doubled.
					nodeConnections.Clear();
					using (var reader = command.ExecuteReader())
					{
						while (reader.Read())
						{
							var connection = new PositionDroppedNodeConnection();
							PositionDroppedNodeConnection.DefinitionReadDataReader(connection, reader);
							connection.Node1 = connection.Node1Hashcode != null ? positionsDict[connection.Node1Hashcode].FirstOrDefault() : null;
							connection.Node2 = connection.Node2Hashcode != null ? positionsDict[connection.Node2Hashcode].FirstOrDefault() : null;
							// Loaded links count as stored and unchanged, so Save writes them only
							// after a change.
							connection.IsStored = true;
							connection.IsLoaded = true;
							connection.HasChanged = false;
							nodeConnections.Add(connection);
						}
					}
				});
			}

			this.NodeNetwork.NodeConnections = nodeConnections;
			// Nodes holds every given non-null position, including those without any link.
			this.NodeNetwork.Nodes = positions;
		}
	}
}
