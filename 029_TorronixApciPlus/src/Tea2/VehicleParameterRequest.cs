using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Communication;
using static Torronix.ApciPlus.Utilities.Async;

namespace Torronix.ApciPlus.Tea2
{
    public class VehicleParameterRequest : ParameterRequestBase, ICommand
    {
        /// <summary>
        /// Create a vehicle parameter request command
        /// </summary>
        public VehicleParameterRequest() : this(null)
        {
        }

        /// <summary>
        /// Create a vehicle parameter request command attached to a connection
        /// </summary>
        public VehicleParameterRequest(IConnection connection)
        {
            executable = new Executable(this);
            executor = new Executor<IParameterResults, IList<Tea2Parameter>>(executable);
            executable.Connection = connection;
        }

        /// <summary>
        /// Create a vehicle parameter request command attached to a connection
        /// </summary>
        public VehicleParameterRequest(IConnection connection, bool abortOnError)
        {
            executable = new Executable(this);
            executor = new Executor<IParameterResults, IList<Tea2Parameter>>(executable);
            executable.Connection = connection;
            // Same setup as the connection-only constructor, plus the abort choice, which can also
            // be changed later through AbortOnError.
            executable.abortOnError = abortOnError;
        }

        /// <summary>
        /// Set vehicle as target for requests
        /// </summary>
        /// <param name="vehicle"></param>
        public void SetVehicle(IVehicle vehicle)
        {
            // The vehicle is cloned, so later changes to the caller's vehicle or its node list do
            // not affect this request. A null vehicle throws here, not at execution.
            var clone = (IVehicle) vehicle.Clone();
            // Every node must be a Tea2Node; any other node type makes the cast throw.
            executable.nodes = clone.Nodes.Cast<Tea2Node>().ToList();
        }

        /// <summary>
        /// If true then the first error will cancel the command
        /// (Note: to find out how every request performed, then check
        /// results [PerNodeParameterResult] for each node. GenericParameterResult will
        /// only report first error.)
        /// </summary>
        public bool AbortOnError
        {
            get { return executable.abortOnError; }
            set { executable.abortOnError = value; }
        }

        /// <summary>
        /// Used to change pre-fetching of fingerprint/capabilties
        /// from Not requested (= a reply is not required) to Mandatory.
        /// </summary>
        public ParameterContext ParameterContext
        {
            get { return executable.ParameterContext; }
            // The context is cloned so caller edits after assignment do not change the request;
            // null clears it.
            set { executable.ParameterContext = value != null ? (ParameterContext) value.Clone() : null; }
        }

        /// <summary>
        /// Obsolete
        /// </summary>
        public IFingerprint Fingerprint
        {
            get { throw new System.NotSupportedException(); }
            set { throw new System.NotSupportedException(); }
        }
    }
}
