/*
 * Stores a follow-up link between two positions together with the article instances assigned to
 * it. The position hashcodes come from the node objects when they are set, and from the stored
 * values otherwise. Article assignments are read by LoadArticles as hashcodes only, so
 * AugmentArticles must run afterwards to turn them into objects. BulkSave writes each link's
 * assignments by deleting the old rows and inserting the union of both lists.
 */
namespace IxriNo.DataWarehouse.Controller.NodeNetwork
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using DatabaseApi.Adapter;
	using IxriNo.DataWarehouse.Models;
	using IxriNo.DataWarehouse.Models.Storable;
	using IxriNo.Core.Storing.Controller;

	/// <summary>
	/// Follow-up link from a position to the position that continues it, with the quantity handed
	/// on and the article instances that go with it. The instances are kept twice: as objects in
	/// Articles and as hashcodes in ArticleHashcodes (rows of positionfollowupconnectionarticles).
	/// </summary>
	public class PositionFollowUpNodeConnection : BasicNodeConnection<Position>, IStorableBaseNodeConnection<Position>, IStorableBase
	{
		string _hashcode;
		string _node1Hashcode;
		string _node2Hashcode;

		public string Hashcode
		{
			get
			{
				// The first read creates a random identifier and keeps it, so later reads return
				// the same value. The reader method overwrites it with the stored hashcode.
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
			// A set node object wins over the stored hashcode; the stored value is only used while
			// Node1 is null.
			get { return Node1 != null ? Node1.Hashcode : _node1Hashcode; }
			set { _node1Hashcode = value; }
		}

		public string Node2Hashcode
		{
			get { return Node2 != null ? Node2.Hashcode : _node2Hashcode; }
			set { _node2Hashcode = value; }
		}

		public int Quantity { get; set; }

		public List<ArticleInstance> Articles { get; set; } = new List<ArticleInstance>();

		public List<string> ArticleHashcodes { get; set; } = new List<string>();

		/// <summary>
		/// Only LoadArticles sets this flag; filling Articles through AugmentArticles does not
		/// change it.
		/// </summary>
		public bool ArticlesLoaded { get; set; }

		public bool IsStored { get; set; }
		public bool IsLoaded { get; set; }

		public bool HasChanged { get; set; }

		public bool IsDeleted { get; set; }

		public DateTime Created { get; set; }

		public DateTime Changed { get; set; }

		public string CreatedByHashcode { get; set; }

		public string LastModifiedByHashcode { get; set; }

		public PositionFollowUpNodeConnection()
		{
		}

		/// <summary>
		/// Fills the scalar columns only; ArticleHashcodes and Articles stay as they are until
		/// LoadArticles runs.
		/// </summary>
		public static void DefinitionReadDataReader(PositionFollowUpNodeConnection connection, System.Data.IDataReader reader)
		{
			connection.Hashcode = ReaderConversion.ToString(reader, "Hashcode");
			connection.Node1Hashcode = ReaderConversion.ToString(reader, "Node1Hashcode");
			connection.Node2Hashcode = ReaderConversion.ToString(reader, "Node2Hashcode");
			connection.Quantity = ReaderConversion.ToInt32(reader, "Quantity");
			connection.CreatedByHashcode = ReaderConversion.ToString(reader, "CreatedByHashcode");
			connection.LastModifiedByHashcode = ReaderConversion.ToString(reader, "LastModifiedByHashcode");
			connection.Created = ReaderConversion.ToDateTime(reader, "DateCreated");
			connection.Changed = ReaderConversion.ToDateTime(reader, "DateChanged");
			connection.IsDeleted = ReaderConversion.ToBool(reader, "Deleted");
		}

		/// <summary>
		/// Reads the hashcodes of the article instances assigned to this link.
		/// </summary>
		public void LoadArticles(Database client)
		{
			var hashcodes = new List<string>();
			using (var connection = client.CreateOpenConnection())
			using (var command = client.CreateCommand("SELECT ArticleHashcode FROM positionfollowupconnectionarticles WHERE ConnectionHashcode = @connectionHashcode;", connection))
			{
				command.Parameters.Add(client.CreateParameter("@connectionHashcode", Hashcode));
				using (var reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						hashcodes.Add(ReaderConversion.ToString(reader, "ArticleHashcode"));
					}
				}
			}
			// Replaces the list as a whole. Articles is left unchanged, so it may still hold
			// instances from before the load.
			ArticleHashcodes = hashcodes;
			ArticlesLoaded = true;
		}

		/// <summary>
		/// Fills Articles with the instances named in ArticleHashcodes; hashcodes not found in the
		/// given instances are skipped.
		/// </summary>
		public void AugmentArticles(StorableDictionary<ArticleInstance> articleInstances)
		{
			// Lookups that give null are dropped, so Articles can be shorter than
			// ArticleHashcodes.
			Articles = ArticleHashcodes.Select(h => articleInstances[h]).Where(a => a != null).ToList();
		}

		/// <summary>
		/// Replaces the stored article assignments of the given links with their current articles
		/// (the instances in Articles and the hashcodes in ArticleHashcodes).
		/// </summary>
		public static void BulkSave(Database client, IEnumerable<PositionFollowUpNodeConnection> connections)
		{
			// The input is enumerated once here, so a lazy sequence is not evaluated a second
			// time.
			var connectionList = connections.ToList();
			// An empty input returns before any database connection is opened.
			if (!connectionList.Any())
			{
				return;
			}

			using (var dbConnection = client.CreateOpenConnection())
			{
				foreach (var nodeConnection in connectionList)
				{
					// Deleting first means a repeated save does not duplicate rows for the same
					// link.
					using (var command = client.CreateCommand("DELETE FROM positionfollowupconnectionarticles WHERE ConnectionHashcode = @connectionHashcode;", dbConnection))
					{
						command.Parameters.Add(client.CreateParameter("@connectionHashcode", nodeConnection.Hashcode));
						command.ExecuteNonQuery();
					}

					// Example: ArticleHashcodes {a, b} and Articles with hashcodes b and c give a,
					// b, c. Null instances and empty hashcodes are skipped, and Distinct removes
					// the duplicate b.
					var articleHashcodes = nodeConnection.ArticleHashcodes.Concat(nodeConnection.Articles.Where(a => a != null).Select(a => a.Hashcode)).Where(h => !string.IsNullOrEmpty(h)).Distinct().ToList();
					foreach (var articleHashcode in articleHashcodes)
					{
						using (var command = client.CreateCommand("INSERT INTO positionfollowupconnectionarticles (Hashcode, ConnectionHashcode, ArticleHashcode) VALUES (@hashcode, @connectionHashcode, @articleHashcode);", dbConnection))
						{
							// Each assignment row gets its own new identifier. The link is stored
							// in ConnectionHashcode.
							command.Parameters.Add(client.CreateParameter("@hashcode", Guid.NewGuid().ToString("N")));
							command.Parameters.Add(client.CreateParameter("@connectionHashcode", nodeConnection.Hashcode));
							command.Parameters.Add(client.CreateParameter("@articleHashcode", articleHashcode));
							command.ExecuteNonQuery();
						}
					}
					// After saving, ArticleHashcodes holds the merged list, so a later save writes
					// the same set again.
					nodeConnection.ArticleHashcodes = articleHashcodes;
				}
			}
		}
	}
}
