using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.MonitorParameters;

/// <summary>
/// Represents a progress notification message for an adapter-level parameter monitoring operation.
/// </summary>
internal class AdapterMonitorParametersProgressMessage : ProgressMessageBase<IMonitorParametersResult>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AdapterMonitorParametersProgressMessage"/> class.
    /// </summary>
    /// <param name="progressAggregate">The progress aggregate state.</param>
    public AdapterMonitorParametersProgressMessage(IProgress progressAggregate)
        : base(progressAggregate) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="AdapterMonitorParametersProgressMessage"/> class with a value.
    /// </summary>
    /// <param name="progress">The current progress state.</param>
    /// <param name="value">The retrieved monitor parameters result.</param>
    public AdapterMonitorParametersProgressMessage(IProgress progress, IMonitorParametersResult value)
        : base(progress, value) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="AdapterMonitorParametersProgressMessage"/> class with an error.
    /// </summary>
    /// <param name="progress">The current progress state.</param>
    /// <param name="error">The exception that occurred.</param>
    public AdapterMonitorParametersProgressMessage(IProgress progress, ExceptionBase error)
        : base(progress, error) { }
}
