/*
 * Base error for a failing parameter, wrapping the cause as the inner exception. One constructor
 * also records the node and names it in the message.
 */
using System;
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Error
{
    public class ParameterException : Exception
    {
        /// <summary>
        /// NodeId stays null for errors built this way, and the message reads "Error for parameter
        /// &lt;id&gt;."
        /// </summary>
        internal ParameterException(IParameterId parameterId, Exception error) : base(CreateMsg(parameterId), error)
        {
            ParameterId = parameterId;
        }

        internal ParameterException(INodeId nodeId, IParameterId parameterId, Exception error) : base(CreateMsg(nodeId, parameterId), error)
        {
            NodeId = nodeId;
            ParameterId = parameterId;
        }

        private static string CreateMsg(IParameterId id)
        {
            return string.Format("Error for parameter {0}.", id);
        }

        private static string CreateMsg(INodeId nodeId, IParameterId id)
        {
            return string.Format("Error for parameter {0} on node {1}.", id, nodeId);
        }

        public IParameterId ParameterId { get; private set; }
        public INodeId NodeId { get; private set; }
    }
}
