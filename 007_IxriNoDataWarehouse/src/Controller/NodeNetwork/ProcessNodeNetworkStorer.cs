/*
 * Saves and reloads a network of Process nodes joined by typed connections in the
 * processconnections table. Save collects soft deletes, updates and inserts into one command
 * string and runs it in a single call, then marks the written connections as stored. Load walks
 * the graph in rounds from the start processes: each round queries the live connections touching
 * the current hashcodes and queues endpoint hashcodes not yet seen for the next round, stopping
 * when a round adds none. It then resolves the endpoints through the shared DataCollection process
 * cache and rebuilds NodeNetwork. SQL values are bound as @p0, @p1, and so on, numbered by their
 * position in a list that AddParameter fills and ApplyParameters reads in the same order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using DatabaseApi.Adapter;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Controller.NodeNetwork
{
    public class ProcessNodeNetworkStorer : INodeNetworkStorer<Models.Storable.Process, ProcessNodeConnection>
    {
        /// <summary>
        /// Either passed in or taken from DataCollection.CurrentInstance when the object is built;
        /// Save returns false while it is null.
        /// </summary>
        private readonly Database _client;

        /// <summary>
        /// Save reads this network, and every Load overload replaces it with a new one.
        /// </summary>
        public INodeNetwork<Models.Storable.Process, ProcessNodeConnection> NodeNetwork { get; set; }

        public ProcessNodeNetworkStorer(Database client)
        {
            _client = client;
        }

        /// <summary>
        /// Reads the client once here, so a later change to the shared instance's client is not
        /// seen by this storer.
        /// </summary>
        public ProcessNodeNetworkStorer()
        {
            _client = DataCollection.CurrentInstance.Client;
        }

        /// <summary>
        /// Returns false without touching the database when there is no client, no network or no
        /// nodes. Connections are not written if the node list is empty. Otherwise returns true,
        /// even if nothing needed writing.
        /// </summary>
        public bool Save()
        {
            if (_client == null || this.NodeNetwork == null || this.NodeNetwork.Nodes == null || !this.NodeNetwork.Nodes.Any())
            {
                return false;
            }

            StringBuilder command = new StringBuilder();
            List<object> parameters = new List<object>();
            List<ProcessNodeConnection> writtenConnections = new List<ProcessNodeConnection>();

            // Deleted connections are flagged with Deleted=1 rather than removed, and this
            // statement comes first in the batch. For example, two deleted connections give
            // "IN(@p0,@p1)".
            if (this.NodeNetwork.NodeConnections.Any(c => c.IsDeleted))
            {
                command.AppendFormat("UPDATE processconnections SET Deleted=1 WHERE Hashcode IN({0});", string.Join(",", this.NodeNetwork.NodeConnections.Where(c => c.IsDeleted).Select(c => AddParameter(parameters, c.Hashcode))));
            }

            foreach (var nodeConnection in this.NodeNetwork.NodeConnections)
            {
                // Without a current instance no inserts or updates are added, but the soft delete
                // above still runs.
                if (DataCollection.CurrentInstance != null)
                {
                    // New links are written as INSERT rows and changed stored links are updated in
                    // place; deleted links and links missing either node are silently left out.
                    if (!nodeConnection.IsDeleted && (!nodeConnection.IsStored || nodeConnection.HasChanged))
                    {
                        if (nodeConnection.Node1 != null && nodeConnection.Node2 != null)
                        {
                            if (nodeConnection.IsStored)
                            {
                                // The format arguments run left to right, so the parameter numbers
                                // follow their order. If the delete used @p0 and @p1, this update
                                // binds @p2 through @p6.
                                command.AppendFormat("UPDATE processconnections SET Node1Hashcode={1}, Node2Hashcode={2}, NodeConnectionType={3}, DateChanged=NOW(), LastModifiedByHashcode={4} WHERE Hashcode={0};", AddParameter(parameters, nodeConnection.Hashcode), AddParameter(parameters, nodeConnection.Node1.Hashcode), AddParameter(parameters, nodeConnection.Node2.Hashcode), AddParameter(parameters, nodeConnection.NodeConnectionType.NumericValue), AddParameter(parameters, DataCollection.CurrentInstance != null ? DataCollection.CurrentInstance.CurrentUser.Hashcode : string.Empty));
                            }
                            else
                            {
                                // Placeholder {4} appears twice, so a single parameter fills both
                                // the creator column and the last-modifier column.
                                command.AppendFormat("INSERT INTO processconnections (Hashcode, Node1Hashcode, Node2Hashcode, NodeConnectionType, DateCreated, DateChanged, CreatedByHashcode, LastModifiedByHashcode) VALUES ({0},{1},{2}, {3} ,NOW(), NOW(), {4}, {4});", AddParameter(parameters, nodeConnection.Hashcode), AddParameter(parameters, nodeConnection.Node1.Hashcode), AddParameter(parameters, nodeConnection.Node2.Hashcode), AddParameter(parameters, nodeConnection.NodeConnectionType.NumericValue), AddParameter(parameters, DataCollection.CurrentInstance != null ? DataCollection.CurrentInstance.CurrentUser.Hashcode : string.Empty));
                            }
                            // Only rows actually added to the batch are collected here, so that
                            // they can be flagged once it succeeds.
                            writtenConnections.Add(nodeConnection);
                        }
                    }
                }
            }

            string sqlCommand = command.ToString();
            // When there is nothing to write, no connection is opened.
            if (!string.IsNullOrEmpty(sqlCommand))
            {
                using (var dbConnection = _client.CreateOpenConnection())
                {
                    using (var dbCommand = _client.CreateCommand(sqlCommand, dbConnection))
                    {
                        ApplyParameters(dbCommand, parameters);
                        dbCommand.ExecuteNonQuery();
                        // The stored flag is set only after ExecuteNonQuery returns. If the batch
                        // throws, every flag keeps its earlier value, and HasChanged is not reset
                        // here.
                        writtenConnections.ForEach(c => c.IsStored = true);
                    }
                }
            }

            return true;
        }

        private static string AddParameter(List<object> parameters, object value)
        {
            parameters.Add(value);
            return "@p" + (parameters.Count - 1);
        }

        /// <summary>
        /// Rebuilds each name from its index so it matches the one AddParameter returned. Null
        /// values are sent as DBNull.Value.
        /// </summary>
        private static void ApplyParameters(IDbCommand dbCommand, List<object> parameters)
        {
            for (int i = 0; i < parameters.Count; i++)
            {
                IDbDataParameter parameter = dbCommand.CreateParameter();
                parameter.ParameterName = "@p" + i;
                parameter.Value = parameters[i] ?? DBNull.Value;
                dbCommand.Parameters.Add(parameter);
            }
        }

        /// <summary>
        /// An empty type list means no filter on connection type.
        /// </summary>
        public void Load(IEnumerable<Models.Storable.Process> searchProcesses)
        {
            this.Load(searchProcesses, new List<Models.Enum.ProcessNodeConnectionType>());
        }

        public void Load(IEnumerable<Models.Storable.Process> searchProcesses, List<Models.Enum.ProcessNodeConnectionType> types)
        {
            this.NodeNetwork = new BasicNodeNetwork<Models.Storable.Process, ProcessNodeConnection>();

            List<ProcessNodeConnection> nodeConnections = new List<ProcessNodeConnection>();

            var processes = new Dictionary<string, Models.Storable.Process>();

            // The first round covers the start processes. Later rounds cover endpoints found in
            // the previous round.
            var hashcodesToLoad = searchProcesses.Select(p => p.Hashcode).ToList();
            var hashcodesDone = new HashSet<string>();

            // The command text is left empty here because the delegate sets it anew in each round.
            _client.QueueDbCommand(string.Empty, delegate (IDbCommand command)
            {
                while (hashcodesToLoad.Count > 0)
                {
                    var parameters = new List<object>();
                    var hashcodes = string.Join(",", hashcodesToLoad.Select(h => AddParameter(parameters, h)));
                    // Hashcodes are marked done before the query runs, so endpoints that point
                    // back to them are not queued again.
                    hashcodesToLoad.ForEach(h => hashcodesDone.Add(h));
                    hashcodesToLoad.Clear();
                    // The same parameter names fill both IN lists. Rows with Deleted set are
                    // skipped.
                    command.CommandText = "SELECT * FROM processconnections WHERE (Node1Hashcode IN(" + hashcodes + ") OR Node2Hashcode IN(" + hashcodes + ")) AND Deleted = 0;";
                    // The command object is reused across rounds, so the previous round's
                    // parameters must be cleared first.
                    command.Parameters.Clear();
                    ApplyParameters(command, parameters);
                    using (IDataReader reader = command.ExecuteReader())
                    {

                        while (reader.Read())
                        {
                            ProcessNodeConnection nodeConnection = new ProcessNodeConnection();

                            ProcessNodeConnection.DefinitionReadDataReader(nodeConnection, reader);

                            if (!hashcodesDone.Contains(nodeConnection.Node1Hashcode))
                            {
                                hashcodesToLoad.Add(nodeConnection.Node1Hashcode);
                            }
                            if (!hashcodesDone.Contains(nodeConnection.Node2Hashcode))
                            {
                                hashcodesToLoad.Add(nodeConnection.Node2Hashcode);
                            }

                            nodeConnection.IsStored = true;
                            nodeConnection.IsLoaded = true;
                            nodeConnections.Add(nodeConnection);
                        }
                    }
                }
            });

            // Gathers each endpoint hashcode once, so the process cache can load all of them in
            // one EnsureLoaded call.
            List<string> refWarehouses = nodeConnections.Select(nc => nc.Node1Hashcode).ToList();
            refWarehouses.AddRange(nodeConnections.Select(nc => nc.Node2Hashcode));
            refWarehouses = refWarehouses.Distinct().ToList();

            DataCollection.CurrentInstance.Processes.EnsureLoaded(refWarehouses);

            foreach (var nodeConnection in nodeConnections)
            {
                nodeConnection.Node1 = DataCollection.CurrentInstance.Processes[nodeConnection.Node1Hashcode];
                nodeConnection.Node2 = DataCollection.CurrentInstance.Processes[nodeConnection.Node2Hashcode];

                // An endpoint the cache cannot find is left null and is not added to Nodes. Keying
                // by hashcode keeps each process only once.
                if (nodeConnection.Node1 != null)
                {
                    processes[nodeConnection.Node1.Hashcode] = nodeConnection.Node1;
                }

                if (nodeConnection.Node2 != null)
                {
                    processes[nodeConnection.Node2.Hashcode] = nodeConnection.Node2;
                }
            }

            this.NodeNetwork.NodeConnections = nodeConnections;
            this.NodeNetwork.Nodes = processes.Values.ToList();

            var controller = new BasicNodeNetworkController<Models.Storable.Process, ProcessNodeConnection>();

            // The type filter runs after traversal and after Nodes is built. Processes reached
            // only through connections of other types therefore stay in Nodes.
            if (types != null && types.Count > 0)
            {
                this.NodeNetwork.NodeConnections = this.NodeNetwork.NodeConnections.Where(nc => types.Contains(nc.NodeConnectionType)).ToList();
            }
        }

        /// <summary>
        /// Wraps the single type in a list and loads with that as the only allowed type.
        /// </summary>
        public void Load(IEnumerable<Models.Storable.Process> searchProcesses, Models.Enum.ProcessNodeConnectionType nodeConnectionType)
        {
            this.Load(searchProcesses, Extensions.SingleObjectToList(nodeConnectionType));
        }

        /// <summary>
        /// Starts from one process and keeps only connections of one type.
        /// </summary>
        public void Load(Models.Storable.Process process, Models.Enum.ProcessNodeConnectionType nodeConnectionType)
        {
            this.Load(Extensions.SingleObjectToList(process), Extensions.SingleObjectToList(nodeConnectionType));
        }

        /// <summary>
        /// Starts from one process. A null or empty list keeps every type.
        /// </summary>
        public void Load(Models.Storable.Process process, List<Models.Enum.ProcessNodeConnectionType> types)
        {
            this.Load(Extensions.SingleObjectToList(process), types);
        }
    }
}
