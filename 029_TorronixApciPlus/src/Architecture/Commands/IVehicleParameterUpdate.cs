namespace Torronix.ApciPlus.Architecture.Commands;

using Torronix.ApciPlus.Architecture.Commands.ParameterUpdate;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Communication;

    /// <summary>
    /// Defines the interface for set vehicle parameter vehicle command 
    /// </summary>
    public interface IVehicleParameterUpdate : ICommand, IFingerprintable
    {
        /// <summary>
        /// Gets or sets the vehicle.
        /// </summary>
        /// <value>The vehicle.</value>
        IVehicle Vehicle { get; set; }

        /// <summary>
        /// Gets the parameters to programming.
        /// </summary>
        /// <value>The parameters.</value>
        List<IParameter> Parameters { get; }

        /// <summary>
        /// Gets the data sources.
        /// </summary>
        /// <value>The data sources.</value>
        IList<IDataSource> DataSources { get; }

        /// <summary>
        /// Gets or sets the connection.
        /// </summary>
        /// <value>The connection.</value>
        IConnection Connection { get; set; }

        /// <summary>
        /// Gets or sets the custom properties, like adminBlockAddress, isProgramingSession etc.
        /// </summary>
        /// <value>The properties.</value>
        ParameterUpdate.IParameterUpdateProperties Properties { get; set; }

        /// <summary>
        /// Same write without a progress receiver; with the default token it cannot be cancelled.
        /// </summary>
        Task<IVehicleParameterUpdateResults> ExecuteAsync(CancellationToken cancellationToken = default);

    }
