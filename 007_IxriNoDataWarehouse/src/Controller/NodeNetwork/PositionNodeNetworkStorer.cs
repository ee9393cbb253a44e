/*
 * Loads and saves typed links between positions in the positionconnections table. Each loader
 * builds a fresh network from the positions passed in, reads link rows through a queued command
 * and matches the endpoint hashcodes to those positions. The loaders differ in which links they
 * fetch: all links, the links of one position, or every link of one type reachable from the given
 * positions. Save writes pending changes back as one parameterised SQL batch: a soft delete for
 * deleted links, an INSERT for links not yet stored and an UPDATE for stored links with HasChanged
 * set.
 */
namespace IxriNo.DataWarehouse.Controller.NodeNetwork
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Linq;
	using System.Text;
	using DatabaseApi.Adapter;
	using IxriNo.Core.Storing.Controller;
	using IxriNo.DataWarehouse.Models;
	using IxriNo.DataWarehouse.Models.Enum;
	using IxriNo.DataWarehouse.Models.Storable;

	public class PositionNodeNetworkStorer : INodeNetworkStorer<Position, PositionNodeConnection>
	{
		private readonly Database _client;

		public INodeNetwork<Position, PositionNodeConnection> NodeNetwork { get; set; }

		/// <summary>
		/// NodeNetwork is left unset, so Save returns false until a loader has run or a network has
		/// been assigned.
		/// </summary>
		public PositionNodeNetworkStorer(Database client)
		{
			_client = client;
		}

		/// <summary>
		/// Needs DataCollection.CurrentInstance to exist at construction, and takes the client from
		/// it only once.
		/// </summary>
		public PositionNodeNetworkStorer()
		{
			_client = DataCollection.CurrentInstance.Client;
		}

		public bool Save()
		{
			if (this._client == null || this.NodeNetwork == null || this.NodeNetwork.Nodes == null || !this.NodeNetwork.Nodes.Any())
			{
				return false;
			}

			var sb = new StringBuilder();
			var parameters = new Dictionary<string, object>();
			var insertedConnections = new List<PositionNodeConnection>();

			// NodeConnections must be non-null here. With deleted links D1 and D2 the batch starts
			// with IN(@p0,@p1), and the statements that follow continue the numbering at @p2.
			if (this.NodeNetwork.NodeConnections.Any(c => c.IsDeleted))
			{
				sb.AppendFormat("UPDATE positionconnections SET Deleted=1 WHERE Hashcode IN({0});", string.Join(",", this.NodeNetwork.NodeConnections.Where(c => c.IsDeleted).Select(c => AddParameter(parameters, c.Hashcode))));
			}

			foreach (PositionNodeConnection connection in this.NodeNetwork.NodeConnections)
			{
				// Without a current DataCollection, only the soft delete is written.
				if (DataCollection.CurrentInstance != null)
				{

					// New links are written as an INSERT; changed links that are already stored
					// are written as an UPDATE by their Hashcode.
					if (!connection.IsStored)
					{
						// A link whose Node1 or Node2 was not matched still writes its stored
						// endpoint hashcode through the ?? fallback, and a missing type is written
						// as 0.
						sb.AppendFormat("INSERT INTO positionconnections (Hashcode, Node1Hashcode, Node2Hashcode, NodeConnectionType, DateCreated, DateChanged, CreatedByHashcode, LastModifiedByHashcode) VALUES ({0},{1},{2}, {3} ,NOW(), NOW(), {4}, {4});", AddParameter(parameters, connection.Hashcode), AddParameter(parameters, connection.Node1?.Hashcode ?? connection.Node1Hashcode), AddParameter(parameters, connection.Node2?.Hashcode ?? connection.Node2Hashcode), AddParameter(parameters, connection.NodeConnectionType?.NumericValue ?? 0), AddParameter(parameters, DataCollection.CurrentInstance != null ? DataCollection.CurrentInstance.CurrentUser.Hashcode : string.Empty));
						insertedConnections.Add(connection);
					}
					else if (connection.HasChanged)
					{
						// Uses the same five parameters as the INSERT; DateCreated and
						// CreatedByHashcode are left untouched, while DateChanged and
						// LastModifiedByHashcode are refreshed.
						sb.AppendFormat("UPDATE positionconnections SET Node1Hashcode={1}, Node2Hashcode={2}, NodeConnectionType={3}, DateChanged=NOW(), LastModifiedByHashcode={4} WHERE Hashcode={0};", AddParameter(parameters, connection.Hashcode), AddParameter(parameters, connection.Node1?.Hashcode ?? connection.Node1Hashcode), AddParameter(parameters, connection.Node2?.Hashcode ?? connection.Node2Hashcode), AddParameter(parameters, connection.NodeConnectionType?.NumericValue ?? 0), AddParameter(parameters, DataCollection.CurrentInstance != null ? DataCollection.CurrentInstance.CurrentUser.Hashcode : string.Empty));
					}
				}
			}

			var sql = sb.ToString();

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
					// IsStored is set only after the batch has run without an exception, so after
					// a failed Save the same links are inserted again next time.
					insertedConnections.ForEach(c => c.IsStored = true);
				}
			}

			return true;
		}

		private static string AddParameter(Dictionary<string, object> parameters, object value)
		{
			// Each call appends @pN, where N is the current count, so names are unique within one
			// Save; a null value becomes an empty string.
			string name = "@p" + parameters.Count;
			parameters.Add(name, value ?? string.Empty);
			return name;
		}


		public void Load(IEnumerable<Position> allPositions)
		{
			this.NodeNetwork = new BasicNodeNetwork<Position, PositionNodeConnection>();
			List<PositionNodeConnection> nodeConnections = new List<PositionNodeConnection>();

			List<Position> positions = new List<Position>(allPositions);
			// Throws if two positions share a Hashcode or if a Hashcode is null.
			var positionsDict = positions.ToDictionary(p => p.Hashcode);

			this._client.QueueDbStoredProcCommand("PUBLIC_POSITIONCONNECTIONS_GET_ALL_DEFINITIONS", command =>
			{
				using (var reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						var connection = new PositionNodeConnection();
						PositionNodeConnection.DefinitionReadDataReader(connection, reader);

						// An unmatched endpoint leaves the node null but keeps the hashcode, which
						// Save falls back to when writing.
						connection.Node1 = connection.Node1Hashcode != null && positionsDict.ContainsKey(connection.Node1Hashcode) ? positionsDict[connection.Node1Hashcode] : null;
						connection.Node2 = connection.Node2Hashcode != null && positionsDict.ContainsKey(connection.Node2Hashcode) ? positionsDict[connection.Node2Hashcode] : null;
						connection.IsStored = true;
						connection.IsLoaded = true;

						nodeConnections.Add(connection);
					}
				}
			});

			this.NodeNetwork.NodeConnections = nodeConnections;
			this.NodeNetwork.Nodes = positions;
		}

		public void LoadOptimized(IEnumerable<Position> positionsToLoadFor, GenericStorableDictionary<Position> allPositions, PositionNodeConnectionType nodeConnectionType = null)
		{
		}

		/// <summary>
		/// Walks the links of one type outward from every given position, breadth first, until no
		/// new endpoint appears; nodeConnectionType must be non-null, because its NumericValue is
		/// put straight into the SQL text.
		/// </summary>
		public void Load(IEnumerable<Position> allPositions, PositionNodeConnectionType nodeConnectionType)
		{
			this.NodeNetwork = new BasicNodeNetwork<Position, PositionNodeConnection>();
			List<PositionNodeConnection> nodeConnections = new List<PositionNodeConnection>();

			List<Position> positions = new List<Position>(allPositions);
			// A lookup is used because duplicate hashcodes do not throw, and a hashcode outside
			// allPositions yields an empty sequence, so FirstOrDefault below gives null instead of
			// throwing.
			var positionsDict = positions.ToLookup(p => p.Hashcode);

			// The first round starts with every given position; an empty input runs no query at
			// all.
			List<string> hashcodesToLoad = allPositions.Select(p => p.Hashcode).ToList();

			HashSet<string> hashcodesDone = new HashSet<string>();
			// hashcodesDone keeps a position from being queried twice, and connectionsDone keeps a
			// link that shows up in two rounds from being added twice.
			HashSet<string> connectionsDone = new HashSet<string>();

			this._client.QueueDbStoredProcCommand("PUBLIC_POSITIONCONNECTIONS_GET_ALL_DEFINITIONS_FOR_CONNECTIONTYPE", command =>
			{
				while (hashcodesToLoad.Count > 0)
				{
					//Ablauf: 
					// Suche alle Verbindungen, die Hashcodes der übergebenen HashcodesToLoad enthalten
					// Merke alle Hashcodes in einer neuen Liste
					// Lade die entsprechenden Positionen und fülle die Kanten mit Positionen
					// Verbindungen werden später berücksichtigt
					// Nimm jetzt die neue Liste, bereinige Sie um bereits verarbeitete Hashcodes und lade wieder alle Verbindungen, die diese Hashcodes enthalten

					// Aktuell zu ladende Hashcodes
					var placeholders = string.Join(",", hashcodesToLoad.Select((h, i) => "@hashcode" + i));

					// The same command is reused in every round, so the previous round's
					// @hashcodeN parameters are removed before the new ones are added.
					command.Parameters.Clear();
					for (int i = 0; i < hashcodesToLoad.Count; i++)
					{
						command.Parameters.Add(this._client.CreateParameter("@hashcode" + i, hashcodesToLoad[i] ?? string.Empty));
					}

					// Vorbereiten der nächsten Durchführung
					hashcodesToLoad.ForEach(h =>
					{
						hashcodesDone.Add(h);
					});

					// The list is emptied before reading, because the reader loop refills it with
					// the next round's hashcodes.
					hashcodesToLoad.Clear();

					// Both IN lists use the same placeholders, so N hashcodes need only N
					// parameters. Example: starting from A, round one finds A–B and queues B;
					// round two finds A–B again (skipped) and B–C and queues C; round three finds
					// only B–C, queues nothing and the loop ends.
					command.CommandText = "SELECT * FROM positionconnections WHERE NodeConnectionType = " + nodeConnectionType.NumericValue + " AND (Node1Hashcode IN(" + placeholders + ") OR Node2Hashcode IN(" + placeholders + ")) AND Deleted = 0;";

					using (var reader = command.ExecuteReader())
					{
						while (reader.Read())
						{
							var connection = new PositionNodeConnection();
							PositionNodeConnection.DefinitionReadDataReader(connection, reader);

							if (!connectionsDone.Add(connection.Hashcode))
							{
								continue;
							}

							// Da wir nach objekten suchen, die mindestens einen der zu ladenden hashcodes enthalten, geht die übereinstimmung mit den gesuchten hascodes nicht verloren
							if (!hashcodesDone.Contains(connection.Node1Hashcode))
							{
								// Links sharing an endpoint can add the same hashcode twice in
								// one round; the duplicate only adds an extra parameter.
								hashcodesToLoad.Add(connection.Node1Hashcode);
							}

							if (!hashcodesDone.Contains(connection.Node2Hashcode))
							{
								hashcodesToLoad.Add(connection.Node2Hashcode);
							}

							// Lade und wandle in Position um
							connection.Node1 = positionsDict[connection.Node1Hashcode].FirstOrDefault();
							// Positions reached only through the walk and missing from
							// allPositions stay null on their end, and Nodes below still holds
							// just the input positions.
							connection.Node2 = positionsDict[connection.Node2Hashcode].FirstOrDefault();
							connection.IsStored = true;
							connection.IsLoaded = true;

							nodeConnections.Add(connection);
						}
					}
				}
			});

			this.NodeNetwork.NodeConnections = nodeConnections;
			this.NodeNetwork.Nodes = positions;
		}

		/// <summary>
		/// Reads only the links of one position through its stored procedure; position must be
		/// non-null, and allPositions must have unique, non-null hashcodes for the dictionary
		/// below.
		/// </summary>
		public void LoadConnectionsForPosition(IEnumerable<Position> allPositions, Position position)
		{
			this.NodeNetwork = new BasicNodeNetwork<Position, PositionNodeConnection>();
			List<PositionNodeConnection> nodeConnections = new List<PositionNodeConnection>();

			List<Position> positions = new List<Position>(allPositions);
			var positionsDict = positions.ToDictionary(p => p.Hashcode);

			this._client.QueueDbStoredProcCommand("PUBLIC_POSITIONCONNECTIONS_GET_ALL_DEFINITIONS_FOR_POSITION", command =>
			{
				command.Parameters.Add(_client.CreateParameter("@positionHashcode", position.Hashcode));
				using (var reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						var connection = new PositionNodeConnection();
						PositionNodeConnection.DefinitionReadDataReader(connection, reader);

						connection.Node1 = connection.Node1Hashcode != null && positionsDict.ContainsKey(connection.Node1Hashcode) ? positionsDict[connection.Node1Hashcode] : null;
						connection.Node2 = connection.Node2Hashcode != null && positionsDict.ContainsKey(connection.Node2Hashcode) ? positionsDict[connection.Node2Hashcode] : null;
						connection.IsStored = true;
						connection.IsLoaded = true;

						nodeConnections.Add(connection);
					}
				}
			});

			this.NodeNetwork.NodeConnections = nodeConnections;
			this.NodeNetwork.Nodes = positions;
		}

	}
}
