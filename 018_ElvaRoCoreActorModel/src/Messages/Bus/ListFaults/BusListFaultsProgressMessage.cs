using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ListFaults;

/// <summary>
///     Message containing response message from bus for list faults request.
/// </summary>
internal class BusListFaultsProgressMessage : ProgressMessageBase<IFaultResult>
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="BusListFaultsProgressMessage" /> class.
    /// </summary>
    /// <param name="progressAggregate">
    ///     The progress reporting the current state of the bus aggregate.
    /// </param>
    public BusListFaultsProgressMessage(IProgress progressAggregate)
        : base(progressAggregate)
    {
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="BusListFaultsProgressMessage" /> class.
    /// </summary>
    /// <param name="progressAggregate">
    ///     The progress reporting the current state of the bus aggregate.
    /// </param>
    /// <param name="value">The value.</param>
    public BusListFaultsProgressMessage(IProgress progressAggregate, IFaultResult value)
        : base(progressAggregate, value)
    {
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="BusListFaultsProgressMessage" /> class.
    /// </summary>
    /// <param name="progressAggregate">
    ///     The progress reporting the current state of the bus aggregate.
    /// </param>
    /// <param name="error">The error.</param>
    public BusListFaultsProgressMessage(IProgress progressAggregate, ExceptionBase error)
        : base(progressAggregate, error)
    {
    }
}
