namespace Torronix.ApciPlus.Architecture.Commands;

using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;

    /// <summary>
    /// Defines the interface for read vehicle fault command 
    /// </summary>
    public interface IVehicleFaultRequest : ICommand
    {   
        /// <summary>
        /// Sets the vehicle.
        /// </summary>
        /// <param name="vehicle">The vehicle.</param>
        void SetVehicle(IVehicle vehicle);

        /// <summary>
        /// Executes this instance.
        /// </summary>
        /// <returns></returns>
        [Obsolete("Use ExecuteAsync() instead")]
        IFaultResults Execute();

        /// <summary>
        /// Starts the operation without blocking and reports through ProgressChanged and
        /// AsyncOpCompleted rather than a return value; userState is the caller's own object for
        /// matching a completion to its call.
        /// </summary>
        [Obsolete("Use ExecuteAsync() instead")]
        void ExecuteAsync(object userState);

        /// <summary>
        /// Executes this instance.
        /// </summary>
        /// <returns></returns>
        Task<IFaultResults> ExecuteAsync(IProgress<Fault.FaultRequestProgressChangedArgs> progress, CancellationToken cancellationToken = default);

        /// <summary>
        /// Same operation as the progress overload but with no progress receiver; the token
        /// defaults to none, so a caller that passes nothing cannot cancel the read.
        /// </summary>
        Task<IFaultResults> ExecuteAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// Occurs when an fault request operation completes.
        /// </summary>
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<Fault.FaultRequestAsyncCompletedArgs> AsyncOpCompleted;

        /// <summary>
        /// Occurs when an fault request operation reports current progress.
        /// </summary>
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<Fault.FaultRequestProgressChangedArgs> ProgressChanged;

        /// <summary>
        /// Gets or sets the connection.
        /// </summary>
        /// <value>The connection.</value>
        Torronix.ApciPlus.Communication.IConnection Connection { get; set; }
        
        /// <summary>
        /// Gets the data sources.
        /// </summary>
        /// <value>The data sources.</value>
        IList<IDataSource> DataSources { get; }

        /// <summary>
        /// Gets or sets the filter.
        /// </summary>
        /// <value>The filter.</value>
        Fault.IFaultFilter Filter { get; set; }

        /// <summary>
        /// Gets or sets the custom properties, like softwareQualifier.
        /// </summary>
        /// <value>The properties.</value>
        Fault.IFaultProperties Properties { get; set; }
    }
