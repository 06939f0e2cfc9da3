namespace Torronix.ApciPlus.Architecture.Commands;

using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;

    /// <summary>
    /// Defines the interface for read vehicle parameter command
    /// </summary>
    public interface IVehicleParameterRequest : ICommand
    {
        /// <summary>
        /// Gets or sets the parameter context.
        /// </summary>
        /// <value>The parameter context.</value>
        ParameterContext ParameterContext { get; set; }       

        /// <summary>
        /// Sets the vehicle.
        /// </summary>
        /// <param name="vehicle">The vehicle.</param>
        void SetVehicle(IVehicle vehicle);

        /// <summary>
        /// Gets the data sources.
        /// </summary>
        /// <value>The data sources.</value>
        IList<IDataSource> DataSources { get; }

        /// <summary>
        /// Gets or sets the connection.
        /// </summary>
        /// <value>The connection.</value>
        Torronix.ApciPlus.Communication.IConnection Connection { get; set; }

        /// <summary>
        /// Gets or sets the filter expression used to specify which elements
        /// shall be included in the read operation.
        /// </summary>
        /// <value>The filter.</value>
        FilterExpression<ParameterRequest.IParameterFilter> Filter { get; set; }

        /// <summary>
        /// Same read with no progress receiver; a token left at its default cannot cancel the
        /// operation.
        /// </summary>
        Task<IParameterResults> ExecuteAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets or sets the custom properties, like softwareQualifier.
        /// </summary>
        /// <value>The properties.</value>
        ParameterRequest.IParameterProperties Properties { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [abort on error].
        /// </summary>
        /// <value><c>true</c> if [abort on error]; otherwise, <c>false</c>.</value>
        bool AbortOnError { get; set; }

    }
