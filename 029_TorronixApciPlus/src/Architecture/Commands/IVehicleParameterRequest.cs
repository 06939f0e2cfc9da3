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
        /// Executes this instance.
        /// </summary>
        /// <returns></returns>
        [Obsolete("Use ExecuteAsync() instead")]
        IParameterResults Execute();

        /// <summary>
        /// Starts the read without blocking; the result arrives through AsyncOpCompleted and
        /// progress through ProgressChanged, and userState is handed back so the caller can match a
        /// completion to its call.
        /// </summary>
        [Obsolete("Use ExecuteAsync() instead")]
        void ExecuteAsync(object userState);

        /// <summary>
        /// Task-based read of the parameters selected by Filter; progress goes to the given
        /// receiver instead of the ProgressChanged event.
        /// </summary>
        Task<IParameterResults> ExecuteAsync(IProgress<ParameterRequest.ParameterRequestProgressChangedArgs> progress, CancellationToken cancellationToken = default);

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

        /// <summary>
        /// Occurs when an read parameter request has completed.
        /// </summary>
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<ParameterRequest.ParameterRequestAsyncCompletedArgs> AsyncOpCompleted;

        /// <summary>
        /// Occurs when an read parameter request has reported current progress.
        /// </summary>
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<ParameterRequest.ParameterRequestProgressChangedArgs> ProgressChanged;
    }
