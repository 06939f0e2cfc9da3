/*
 * A ParameterException that always records the node. It swaps its arguments into the base's
 * node-first constructor.
 */
using System;
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Error
{
    public class ParameterNodeException : ParameterException
    {
        internal ParameterNodeException(IParameterId parameterId, INodeId nodeId, Exception error):base(nodeId,parameterId,error)
        {
        }
    }
}
