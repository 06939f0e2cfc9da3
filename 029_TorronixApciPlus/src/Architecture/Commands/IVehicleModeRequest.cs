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
        /// Same as the progress overload without a progress receiver.
        /// </summary>
        Task<IResults> ExecuteAsync(CancellationToken cancellationToken = default);       
    }
