/*
 * Node discovery built on tester-present requests. FindNodeIdTask probes one physical address and
 * raises NodeAnswerEvent with that address on any positive or negative reply. FindNodesTask sends
 * functionally to the connection's broadcast address. For each responder it records the source
 * address, raises NewNodeEvent and exposes the collected list through GetResult.
 */
using System.Collections.Generic;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.CommunicationBroking;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    internal class FindNodeIdTask : TesterPresentTask
    {
        public event System.Action<Tea2PlusNodeId> NodeAnswerEvent;

        public FindNodeIdTask(
            IDiagnosticServices appLayer,
            ushort sa,
            ushort ta,
            int priority) : base(appLayer, sa, ta, TAType.Physical, false, priority)
        {
        }

        protected override bool HandleConfirm(BaseConfirmParams parameters)
        {
            NodeEvent(parameters);
            return true;
        }

        protected override bool HandleNegativeConfirm(NegativeConfirmParams parameters, Iso14229NegativeResponseException exception)
        {
            NodeEvent(parameters);
            return true;
        }

        private void NodeEvent(PrimitiveParams parameters)
        {
            // The ID is built from the probed target address ta, not from the reply, so the
            // parameters go unused.
            NodeAnswerEvent?.Invoke(new Tea2PlusNodeId(ta));
        }
    }

    internal class FindNodesTask : TesterPresentTask
    {
        public event System.Action<Tea2PlusNodeId> NewNodeEvent;

        /// <summary>
        /// Filled from each reply's source address while the task runs.
        /// </summary>
        private readonly List<Tea2PlusNodeId> nodes = new List<Tea2PlusNodeId>();

        public FindNodesTask(
            IDiagnosticServices appLayer,
            ushort sa,
            int priority) : base(appLayer, sa, ConnectionToAddress<BroadcastAddress>.Instance.Get(Tea2PlusContext.CommunicationBroker.GetConnection(appLayer)), TAType.Functional, false, priority)
        {
        }

        protected override bool HandleConfirm(BaseConfirmParams parameters)
        {
            NewNode(parameters);
            return true;
        }

        protected override bool HandleNegativeConfirm(NegativeConfirmParams parameters, Iso14229NegativeResponseException exception)
        {
            NewNode(parameters);
            // Returns false here, unlike HandleConfirm, while the sender of the negative reply is
            // still recorded as a node.
            return false;
        }

        private void NewNode(PrimitiveParams parameters)
        {
            var nodeId = new Tea2PlusNodeId(parameters.AddressInfo.SA);
            // Duplicates are not filtered, so a node that answers twice appears twice.
            nodes.Add(nodeId);
            NewNodeEvent?.Invoke(nodeId);
        }

        public IEnumerable<Tea2PlusNodeId> GetResult()
        {
            // Returns the live list, which can still grow while the task runs.
            return nodes;
        }
    }
}
