/*
 * Pairs a node id with its Tea2Parameter list for an update and always reports zero ECU resets. A
 * list passed to the constructor is kept by reference, not copied.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;

namespace Torronix.ApciPlus.Tea2
{
    public class UpdateNode : IUpdateNode, INodable
    {
        private List<Tea2Parameter> parameters;

        public UpdateNode(INodeId nodeId,
                          List<Tea2Parameter> parameters)
        {
            NodeId = nodeId;
            this.parameters = parameters;
        }

        public UpdateNode(INodeId nodeId)
        {
            NodeId = nodeId;
            parameters = new List<Tea2Parameter>();
        }

        public INodeId NodeId { get; private set; }

        public ParameterCollection Parameters => new ParameterCollection(parameters);

        /// <summary>
        /// Copies the list into a new read-only list on every access, so callers get a snapshot
        /// that later list changes do not alter.
        /// </summary>
        ReadOnlyCollection<IParameter> IUpdateNode.Parameters =>
            parameters.Cast<IParameter>()
                              .ToList()
                              .AsReadOnly();

        public int EcuResets => 0;
    }
}
