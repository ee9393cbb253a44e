/*
 * Collects node connections in memory and stores them together in one call. The constructor gives
 * the storer a new network with empty node and connection lists. Each Connect has the controller
 * add a connection into that network, and Save hands the whole network to the storer. One instance
 * therefore gathers one batch.
 */
using System;
using System.Collections.Generic;
using IxriNo.DataWarehouse.Controller.NodeNetwork;

namespace IxriNo.DataWarehouse.Controller
{
    public class BulkConnector<TNodeType, TConnectionType, TNetworkType, TControllerType, TStorerType> where TConnectionType : INodeConnection<TNodeType> where TNetworkType : INodeNetwork<TNodeType, TConnectionType>, new() where TControllerType : INodeNetworkController<TNodeType, TConnectionType>, new() where TStorerType : INodeNetworkStorer<TNodeType, TConnectionType>, new()
    {
        TControllerType Controller;
        TStorerType Storer;

        public BulkConnector()
        {
            Storer = new TStorerType();

            Controller = new TControllerType();
            // The network has to sit on the storer before any Connect call, because Connect builds
            // into Storer.NodeNetwork and Save stores exactly that network.
            Storer.NodeNetwork = new TNetworkType();
            Storer.NodeNetwork.Nodes = new List<TNodeType>();
            Storer.NodeNetwork.NodeConnections = new List<TConnectionType>();
        }

        public void Connect(TNodeType source, TNodeType target, Action<TConnectionType> additionalConnectionParams = null)
        {
            TConnectionType connection = Controller.ConnectNodes(Storer.NodeNetwork, source, target);

            // The callback receives the connection the controller just created, so the caller can
            // set extra fields on it before Save.
            if (additionalConnectionParams != null)
            {
                additionalConnectionParams(connection);
            }
        }

        public void Save()
        {
            Storer.Save();
        }
    }
}
