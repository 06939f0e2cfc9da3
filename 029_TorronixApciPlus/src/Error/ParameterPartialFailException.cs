using System;
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// Some nodes succeeded and others failed. Both maps start empty and are filled after
    /// construction.
    /// </summary>
    public class ParameterPartialFailException : Exception
    {
        internal ParameterPartialFailException(IParameterId parameterId)
            : base("Partial fail")
        {
            ParameterId = parameterId;
            // Results are keyed by node; each node should be in only one of the two maps.
            OkNodes = new Dictionary<INodeId, IParameter>();
            FailedNodes = new Dictionary<INodeId, Exception>();
        }

        public IParameterId ParameterId { get; }

        /// <summary>
        /// The parameters which were read successfully, index by node id.
        /// </summary>
        public IDictionary<INodeId, IParameter> OkNodes { get; private set; }

        /// <summary>
        /// The nodes which failed, with the reason, index by node id.
        /// </summary>
        public IDictionary<INodeId, Exception> FailedNodes { get; private set; }
    }
}
