namespace Torronix.ApciPlus.Architecture.Commands;

using Torronix.ApciPlus.Architecture.Commands.VehiclePowerStateRequest;
using Torronix.ApciPlus.Architecture.Results;

    /// <summary>
    /// Defines the interface for read vehicle power state command 
    /// </summary>
    public interface IVehiclePowerStateRequest : ICommand
    {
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
        IVehiclePowerStateResult Execute();

        /// <summary>
        /// Starts the read without blocking; the power state result arrives through
        /// AsyncOpCompleted, and userState is returned so the caller can match it to the call.
        /// </summary>
        [Obsolete("Use ExecuteAsync() instead")]
        void ExecuteAsync(object userState);

        /// <summary>
        /// Executes this instance.
        /// </summary>
        /// <returns></returns>
        Task<IVehiclePowerStateResult> ExecuteAsync(IProgress<VehiclePowerStateRequestProgressChangedArgs> progress, CancellationToken cancellationToken = default);

        /// <summary>
        /// Same read without a progress receiver; a token left at its default cannot cancel it.
        /// </summary>
        Task<IVehiclePowerStateResult> ExecuteAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// Occurs when an power state request operation has reported current progress.
        /// </summary>
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<VehiclePowerStateRequestProgressChangedArgs> ProgressChanged;

        /// <summary>
        /// Occurs when an power state request operation completes.
        /// </summary>
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<VehiclePowerStateRequestAsyncCompletedArgs> AsyncOpCompleted;
    }
