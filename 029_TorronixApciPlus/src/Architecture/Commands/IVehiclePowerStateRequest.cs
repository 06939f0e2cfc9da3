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
        /// Same read without a progress receiver; a token left at its default cannot cancel it.
        /// </summary>
        Task<IVehiclePowerStateResult> ExecuteAsync(CancellationToken cancellationToken = default);

    }
