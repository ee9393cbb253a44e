/*
 * Reads and writes reminder-to-reminder links in the reminderconnections table. Load fetches every
 * non-deleted row that touches the given reminders through LoadConnections, then sets Node1 and
 * Node2 to the matching reminder objects. Save sends one batched, parameterised command: it flags
 * deleted links with Deleted=1, inserts live links that are not stored yet, and then marks the
 * inserted links as stored. Delete and LoadConnectedHashesForReminder work directly by hashcode,
 * without NodeNetwork. Save needs NodeNetwork, which Load or the caller must set.
 */
namespace IxriNo.DataWarehouse.Controller.NodeNetwork
{
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;
	using IxriNo.Core.Storing.Controller;
	using IxriNo.DataWarehouse.Models.Storable;
	using DatabaseApi.Adapter;

	/// <summary>
	/// Persists the links between reminders (table reminderconnections); removed links are flagged
	/// Deleted.
	/// </summary>
	public class ReminderNodeNetworkStorer : INodeNetworkStorer<Reminder, ReminderNodeConnection>
	{
		private readonly Database _client;

		public INodeNetwork<Reminder, ReminderNodeConnection> NodeNetwork { get; set; }

		public ReminderNodeNetworkStorer(Database client)
		{
			this._client = client;
		}

		public ReminderNodeNetworkStorer() : this(DataCollection.CurrentInstance.Client)
		{
		}

		public bool Save()
		{
			// Save returns false when there is no client, no network or no nodes, even if
			// connections are present.
			if (this._client == null || this.NodeNetwork == null || this.NodeNetwork.Nodes == null || !this.NodeNetwork.Nodes.Any())
			{
				return false;
			}

			var sb = new StringBuilder();
			var parameters = new Dictionary<string, object>();

			// A deleted link that was never stored matches no row, so its UPDATE changes nothing.
			if (this.NodeNetwork.NodeConnections.Any(c => c.IsDeleted))
			{
				// Each hashcode gets its own parameter. For example, three deleted links give
				// "IN(@p0,@p1,@p2)".
				sb.AppendFormat("UPDATE reminderconnections SET Deleted=1 WHERE Hashcode IN({0});", string.Join(",", this.NodeNetwork.NodeConnections.Where(c => c.IsDeleted).Select(c => AddParameter(parameters, c.Hashcode))));
			}

			// Falls back to an empty creator hashcode when there is no current instance or user.
			var userHashcode = DataCollection.CurrentInstance?.CurrentUser?.Hashcode ?? string.Empty;
			var inserted = new List<ReminderNodeConnection>();
			// Only new live links are written. A stored link whose fields changed is not updated
			// here.
			foreach (ReminderNodeConnection connection in this.NodeNetwork.NodeConnections.Where(c => !c.IsDeleted && !c.IsStored))
			{
				// A missing connection type is written as 0, and the timestamps come from the
				// server's NOW(). Placeholder {4} appears twice and names one parameter, so the
				// creator and the last modifier are the same user.
				sb.AppendFormat("INSERT INTO reminderconnections (Hashcode, Node1Hashcode, Node2Hashcode, NodeConnectionType, DateCreated, DateChanged, CreatedByHashcode, LastModifiedByHashcode, Deleted) VALUES ({0},{1},{2},{3}, NOW(), NOW(), {4}, {4}, 0);", AddParameter(parameters, connection.Hashcode), AddParameter(parameters, connection.Node1Hashcode), AddParameter(parameters, connection.Node2Hashcode), AddParameter(parameters, connection.NodeConnectionType?.NumericValue ?? 0), AddParameter(parameters, userHashcode));
				inserted.Add(connection);
			}

			var sql = sb.ToString();
			// When there is nothing to write, no connection is opened and Save still returns true.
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
				// The flag is set only after the command returns. If the command throws, the links
				// stay unstored and are inserted on the next Save.
				inserted.ForEach(c => c.IsStored = true);
			}

			return true;
		}

		private static string AddParameter(Dictionary<string, object> parameters, object value)
		{
			// The name comes from the current count, giving @p0, @p1 and so on in the order the
			// placeholders were added. Names stay unique within one dictionary. A null value is
			// sent as an empty string.
			string name = "@p" + parameters.Count;
			parameters.Add(name, value ?? string.Empty);
			return name;
		}

		/// <summary>
		/// Loads the live links that touch any of the given reminders.
		/// </summary>
		public void Load(IEnumerable<Reminder> nodeSource)
		{
			// Null reminders are dropped before both the node list and the query are built.
			var reminders = nodeSource.Where(r => r != null).ToList();
			this.NodeNetwork = new BasicNodeNetwork<Reminder, ReminderNodeConnection>();
			this.NodeNetwork.Nodes = reminders;
			this.NodeNetwork.NodeConnections = LoadConnections(reminders.Select(r => r.Hashcode).ToList());

			// The lookup tolerates duplicate hashcodes, and FirstOrDefault takes the first one. A
			// hashcode outside the given reminders gives an empty sequence, so that end stays
			// null.
			var remindersDict = reminders.Where(r => r.Hashcode != null).ToLookup(r => r.Hashcode);
			foreach (var connection in this.NodeNetwork.NodeConnections)
			{
				// An end left null still reports its stored hashcode, because the Node1Hashcode
				// getter falls back to it.
				connection.Node1 = connection.Node1Hashcode != null ? remindersDict[connection.Node1Hashcode].FirstOrDefault() : null;
				connection.Node2 = connection.Node2Hashcode != null ? remindersDict[connection.Node2Hashcode].FirstOrDefault() : null;
			}
		}

		/// <summary>
		/// Hashcodes of the reminders linked to the given one, in either direction.
		/// </summary>
		public List<string> LoadConnectedHashesForReminder(Reminder reminder)
		{
			var connections = LoadConnections(new List<string>() { reminder.Hashcode });
			// Links are collected in both directions. For example, links A→B, C→A and A→B for
			// reminder A give [B, C]; self links, empty ends and duplicates are removed.
			var hashes = connections.Where(c => c.Node1Hashcode == reminder.Hashcode).Select(c => c.Node2Hashcode).ToList();
			hashes.AddRange(connections.Where(c => c.Node2Hashcode == reminder.Hashcode).Select(c => c.Node1Hashcode));
			return hashes.Where(h => !string.IsNullOrEmpty(h) && h != reminder.Hashcode).Distinct().ToList();
		}

		/// <summary>
		/// Flags the link between the two reminders as deleted, whichever way round it was stored.
		/// </summary>
		public void Delete(string reminderHashcode, string relatedReminderHashcode)
		{
			// Matches the pair in either orientation and flags every matching row.
			this._client.QueueDbCommand("UPDATE reminderconnections SET Deleted=1, DateChanged=NOW() WHERE (Node1Hashcode = @hashcode1 AND Node2Hashcode = @hashcode2) OR (Node1Hashcode = @hashcode2 AND Node2Hashcode = @hashcode1);", command =>
			{
				command.Parameters.Add(this._client.CreateParameter("@hashcode1", reminderHashcode));
				command.Parameters.Add(this._client.CreateParameter("@hashcode2", relatedReminderHashcode));
				command.ExecuteNonQuery();
			});
		}

		private List<ReminderNodeConnection> LoadConnections(List<string> hashcodes)
		{
			var connections = new List<ReminderNodeConnection>();
			// An empty hashcode list returns an empty list without running a query.
			if (!hashcodes.Any())
			{
				return connections;
			}

			// The empty command text is replaced inside the callback.
			this._client.QueueDbCommand(string.Empty, command =>
			{
				// For example, two hashcodes give "@hashcode0,@hashcode1". The same list is used
				// in both IN clauses.
				var placeholders = string.Join(",", hashcodes.Select((h, i) => "@hashcode" + i));
				// Clearing the parameters here and the results below means a repeated run of this
				// callback starts from scratch.
				command.Parameters.Clear();
				for (int i = 0; i < hashcodes.Count; i++)
				{
					command.Parameters.Add(this._client.CreateParameter("@hashcode" + i, hashcodes[i] ?? string.Empty));
				}
				command.CommandText = "SELECT * FROM reminderconnections WHERE Deleted = 0 AND (Node1Hashcode IN(" + placeholders + ") OR Node2Hashcode IN(" + placeholders + "));";

				connections.Clear();
				using (var reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						var connection = new ReminderNodeConnection();
						ReminderNodeConnection.DefinitionReadDataReader(connection, reader);
						// Rows read back count as stored and loaded, so Save does not insert them
						// again.
						connection.IsStored = true;
						connection.IsLoaded = true;
						connections.Add(connection);
					}
				}
			});
			return connections;
		}
	}
}
