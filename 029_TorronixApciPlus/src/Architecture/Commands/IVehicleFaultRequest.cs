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
        /// Same operation as the progress overload but with no progress receiver; the token
        /// defaults to none, so a caller that passes nothing cannot cancel the read.
        /// </summary>
        Task<IFaultResults> ExecuteAsync(CancellationToken cancellationToken = default);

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
