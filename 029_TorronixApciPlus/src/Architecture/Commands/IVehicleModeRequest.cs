namespace Torronix.ApciPlus.Architecture.Commands;

using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Tea2Plus.Commands.VehicleModeRequest;

    /// <summary>
    /// Defines the interface for set vehicle mode command 
    /// </summary>
    public interface IVehicleModeRequest : ICommand
    {
        /// <summary>
        /// Gets or sets the connection.
        /// </summary>
        /// <value>The connection.</value>
        IConnection Connection { get; set; }

        /// <summary>
        /// Executes this instance.
        /// </summary>
        /// <returns></returns>
        [Obsolete("Use ExecuteAsync() instead")]
        IResults Execute();

        /// <summary>
        /// Older event-style entry point; unlike the other commands this interface declares no
        /// completion or progress events, so nothing here says how a caller would learn the
        /// outcome.
        /// </summary>
        [Obsolete("Use ExecuteAsync() instead")]
        void ExecuteAsync(object userState);

        /// <summary>
        /// Task-based form; progress is reported through the given receiver, and cancellation
        /// through the token, which defaults to none.
        /// </summary>
        Task<IResults> ExecuteAsync(IProgress<VehicleModeRequestProgressChangedArgs> progress, CancellationToken cancellationToken = default);

        /// <summary>
        /// Same as the progress overload without a progress receiver.
        /// </summary>
        Task<IResults> ExecuteAsync(CancellationToken cancellationToken = default);       
    }
