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
        /// Executes this instance.
        /// </summary>
        /// <returns></returns>
        [Obsolete("Use ExecuteAsync() instead")]
        IResults Execute();

        /// <summary>
        /// Starts the power state action without blocking; completion is signalled by
        /// AsyncOpCompleted, and userState lets the caller match it to the call.
        /// </summary>
        [Obsolete("Use ExecuteAsync() instead")]
        void ExecuteAsync(object userState);

        /// <summary>
        /// Executes this instance.
        /// </summary>
        /// <returns></returns>
        Task<VehiclePowerStateControlResults> ExecuteAsync(IProgress<VehiclePowerStateControlProgressChangedArgs> progress, CancellationToken cancellationToken = default);

        /// <summary>
        /// Unlike the synchronous Execute, which returns IResults, both task overloads return the
        /// concrete VehiclePowerStateControlResults type.
        /// </summary>
        Task<VehiclePowerStateControlResults> ExecuteAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// Occurs when a power state control operation has reported current progress.
        /// </summary>
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<VehiclePowerStateControlProgressChangedArgs> ProgressChanged;

        /// <summary>
        /// Occurs when a power state control operation is completed.
        /// </summary>
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<VehiclePowerStateControlAsyncCompletedArgs> AsyncOpCompleted;
    }
