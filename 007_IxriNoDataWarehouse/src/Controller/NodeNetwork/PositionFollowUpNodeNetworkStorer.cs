/*
 * Keeps a network of positions and the follow-up links between them, and syncs those links with
 * the positionfollowupconnections table. Load reads every link definition through a stored
 * procedure and matches each endpoint hashcode to the positions passed in. Save turns the
 * in-memory flags into one batch of SQL: a soft delete for links flagged IsDeleted, an UPDATE for
 * stored links that have changed, and an INSERT for new links. All values are passed as numbered
 * parameters built by AddParameter. The stored and changed flags are updated only after the batch
 * has run.
 */
namespace IxriNo.DataWarehouse.Controller.NodeNetwork
{
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;
	using IxriNo.DataWarehouse.Models;
	using IxriNo.DataWarehouse.Models.Storable;
	using IxriNo.Core.Storing.Controller;
	using DatabaseApi.Adapter;

	public class PositionFollowUpNodeNetworkStorer : INodeNetworkStorer<Position, PositionFollowUpNodeConnection>
	{
		private readonly Database _client;

		public INodeNetwork<Position, PositionFollowUpNodeConnection> NodeNetwork { get; set; }

		/// <summary>
		/// Starts with empty node and link lists, so Save can be called before Load; Save still
		/// returns false until at least one position has been added.
		/// </summary>
		public PositionFollowUpNodeNetworkStorer(DatabaseApi.Adapter.Database client)
		{
			this._client = client;
			this.NodeNetwork = new BasicNodeNetwork<Position, PositionFollowUpNodeConnection>();
			this.NodeNetwork.Nodes = new List<Position>();
			this.NodeNetwork.NodeConnections = new List<PositionFollowUpNodeConnection>();
		}

		public bool Save()
		{
			// Nothing is written and false is returned when there is no client or no position,
			// even if links are pending; otherwise true is returned, also when nothing needed
			// writing.
			if (this._client == null || this.NodeNetwork == null || this.NodeNetwork.Nodes == null || !this.NodeNetwork.Nodes.Any())
			{
				return false;
			}

			var sb = new StringBuilder();
			var parameters = new Dictionary<string, object>();
			var updatedConnections = new List<PositionFollowUpNodeConnection>();
			var insertedConnections = new List<PositionFollowUpNodeConnection>();

			// All deleted links go into one soft delete, so with two deleted links the text ends
			// in IN(@p0,@p1). The UPDATE and INSERT branches below skip deleted links, and this
			// branch does not need a current DataCollection.
			if (this.NodeNetwork.NodeConnections.Any(c => c.IsDeleted))
			{
				sb.AppendFormat("UPDATE positionfollowupconnections SET Deleted=1 WHERE Hashcode IN({0});", string.Join(",", this.NodeNetwork.NodeConnections.Where(c => c.IsDeleted).Select(c => AddParameter(parameters, c.Hashcode))));
			}

			foreach (PositionFollowUpNodeConnection connection in this.NodeNetwork.NodeConnections)
			{
				// Node1 and Node2 must be set here, because their Hashcode is read directly; a
				// link whose endpoint was not matched in Load would throw at this point.
				if (DataCollection.CurrentInstance != null && connection.IsStored && connection.HasChanged && !connection.IsDeleted)
				{
					sb.AppendFormat(@"UPDATE positionfollowupconnections SET
                                       Node1Hashcode =  {1},
                                       Node2Hashcode = {2},
                                       Quantity = {3},
                                       DateChanged = NOW()
                                       WHERE Hashcode = {0};", AddParameter(parameters, connection.Hashcode), AddParameter(parameters, connection.Node1.Hashcode), AddParameter(parameters, connection.Node2.Hashcode), AddParameter(parameters, connection.Quantity));

					// The flag is reset only after the command has run.
					updatedConnections.Add(connection);
				}

				if (DataCollection.CurrentInstance != null && !connection.IsStored && !connection.IsDeleted)
				{
					// The current user's hashcode is added once, as {4}, and is used for both
					// CreatedByHashcode and LastModifiedByHashcode.
					sb.AppendFormat("INSERT INTO positionfollowupconnections (Hashcode, Node1Hashcode, Node2Hashcode, Quantity, DateCreated, DateChanged, CreatedByHashcode, LastModifiedByHashcode) VALUES ({0},{1},{2}, {3}, NOW(), NOW(), {4}, {4});", AddParameter(parameters, connection.Hashcode), AddParameter(parameters, connection.Node1.Hashcode), AddParameter(parameters, connection.Node2.Hashcode), AddParameter(parameters, connection.Quantity), AddParameter(parameters, DataCollection.CurrentInstance != null ? DataCollection.CurrentInstance.CurrentUser.Hashcode : string.Empty));

					// Marked stored once the command has run, so a later Save updates the link
					// instead of inserting it again.
					insertedConnections.Add(connection);
				}
			}

			var sql = sb.ToString();

			// An empty batch opens no connection. All statements run in one ExecuteNonQuery on one
			// command, so every placeholder in the text must have a matching entry in parameters.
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

				// If ExecuteNonQuery throws, this point is not reached and every flag stays as it
				// was, so the next Save builds the same statements again.
				foreach (var updated in updatedConnections)
				{
					updated.HasChanged = false;
				}

				foreach (var inserted in insertedConnections)
				{
					inserted.IsStored = true;
				}
			}

			return true;
		}

		private static string AddParameter(Dictionary<string, object> parameters, object value)
		{
			// Names come from the current count, so successive calls produce @p0, @p1, @p2 and
			// never repeat within one Save; a null value is sent as an empty string.
			string name = "@p" + parameters.Count;
			parameters.Add(name, value ?? string.Empty);
			return name;
		}

		public void Load(IEnumerable<Position> allPositions)
		{
			this.NodeNetwork = new BasicNodeNetwork<Position, PositionFollowUpNodeConnection>();
			List<PositionFollowUpNodeConnection> nodeConnections = new List<PositionFollowUpNodeConnection>();

			List<Position> positions = new List<Position>(allPositions);
			// ToDictionary throws if two positions share a Hashcode or if a Hashcode is null.
			var positionsDict = positions.ToDictionary(p => p.Hashcode);

			this._client.QueueDbStoredProcCommand("PUBLIC_POSITIONFOLLOWUPCONNECTIONS_GET_ALL_DEFINITIONS", command =>
			{
				using (var reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						var connection = new PositionFollowUpNodeConnection();
						PositionFollowUpNodeConnection.DefinitionReadDataReader(connection, reader);
						// An endpoint hashcode with no matching position leaves Node1 or Node2
						// null, while the hashcode itself is kept.
						connection.Node1 = connection.Node1Hashcode != null && positionsDict.ContainsKey(connection.Node1Hashcode) ? positionsDict[connection.Node1Hashcode] : null;
						connection.Node2 = connection.Node2Hashcode != null && positionsDict.ContainsKey(connection.Node2Hashcode) ? positionsDict[connection.Node2Hashcode] : null;
						// Loaded links count as stored, so Save updates them instead of inserting
						// them.
						connection.IsStored = true;
						connection.IsLoaded = true;

						nodeConnections.Add(connection);
					}
				}
			});

			// The list filled by the reader callback is the same instance assigned here; Load
			// replaces the whole network and drops any unsaved links.
			this.NodeNetwork.NodeConnections = nodeConnections;
			this.NodeNetwork.Nodes = positions;
		}
	}
}
