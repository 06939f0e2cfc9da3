namespace Torronix.ApciPlus.Tea2Plus.Commands.ParameterRequest;

using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Tea2Plus.Entities;

    /// <summary>
    /// Defines the interface for read NDID parameter command 
    /// </summary>
    public interface ITea2PlusParameterRequest: IParameterRequest
    {
        /// <summary>
        /// Sets the node.
        /// </summary>
        /// <param name="node">The node address.</param>
        void SetNode(INodeEx node);

        /// <summary>
        /// Determines does the process of reading NDID have to be stopped on adapter operation error
        /// </summary>
        bool AbortOnAdapterError { get; set; }
    }
