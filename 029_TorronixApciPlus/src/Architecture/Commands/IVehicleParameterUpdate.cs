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
    /// Occurs when an update parameters request has reported current progress.
    /// </summary>
    [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<VehicleParameterUpdateProgressChangedArgs> ProgressChanged;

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
        /// Executes this instance.
        /// </summary>
        /// <returns></returns>
        [Obsolete("Use ExecuteAsync() instead")]
        IVehicleParameterUpdateResults Execute();
    
        /// <summary>
        /// Starts the write without blocking; the outcome comes through AsyncOpCompleted and
        /// progress through ProgressChanged, and userState is returned with them so the caller can
        /// tell calls apart.
        /// </summary>
        [Obsolete("Use ExecuteAsync() instead")]
        void ExecuteAsync(object userState);

        /// <summary>
        /// Task-based write of Parameters; progress goes to the given receiver and the token can
        /// cancel the write once it has started.
        /// </summary>
        Task<IVehicleParameterUpdateResults> ExecuteAsync(IProgress<VehicleParameterUpdateProgressChangedArgs> progress, CancellationToken cancellationToken = default);

        /// <summary>
        /// Same write without a progress receiver; with the default token it cannot be cancelled.
        /// </summary>
        Task<IVehicleParameterUpdateResults> ExecuteAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// Occurs when an update parameter request has completed.
    /// </summary>
    [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<ParameterUpdate.VehicleUpdateAsyncCompletedEventArgs> AsyncOpCompleted;
    }
