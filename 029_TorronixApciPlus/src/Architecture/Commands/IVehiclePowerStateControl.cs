namespace Torronix.ApciPlus.Architecture.Commands;

using Torronix.ApciPlus.Architecture.Commands.VehiclePowerStateControl;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Results;

    /// <summary>
    /// Defines the interface for control vehicle power state command 
    /// </summary>
    public interface IVehiclePowerStateControl : ICommand
    {
        /// <summary>
        /// Sets the node.
        /// </summary>
        /// <param name="nodeId">The node address.</param>
        void SetNode(Tea2PlusNodeId nodeId);

        /// <summary>
        /// Gets or sets the power state.
        /// </summary>
        /// <value>The power state.</value>
        VehiclePowerStateValue PowerState { get; set; }

        /// <summary>
        /// Gets or sets the action to be performed.
        /// </summary>
        /// <value>The action to be performed.</value>
        ControlAction Action { get; set; }

        /// <summary>
        /// Gets or sets the connection.
        /// </summary>
        /// <value>The connection.</value>
        Torronix.ApciPlus.Communication.IConnection Connection { get; set; }

        /// <summary>
        /// Unlike the synchronous Execute, which returns IResults, both task overloads return the
        /// concrete VehiclePowerStateControlResults type.
        /// </summary>
        Task<VehiclePowerStateControlResults> ExecuteAsync(CancellationToken cancellationToken = default);

    }
