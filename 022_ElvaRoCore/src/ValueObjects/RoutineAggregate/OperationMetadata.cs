/*
 * Immutable flags for an operation that say whether it runs asynchronously and whether it stops
 * automatically. They are set by the constructor or by init.
 */
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.RoutineAggregate;

public sealed class OperationMetadata : ValueObjectBase<OperationMetadata, IOperationMetadata>, IOperationMetadata
{
    public bool IsAsynchronous { get; init; }

    public bool IsAutomaticStop { get; init; }

    public OperationMetadata(bool isAsynchronous, bool isAutomaticStop)
    {
        IsAsynchronous = isAsynchronous;
        IsAutomaticStop = isAutomaticStop;
    }

    /// <summary>
    /// Leaves both flags false unless an initializer sets them.
    /// </summary>
    public OperationMetadata()
    {
    }
}
