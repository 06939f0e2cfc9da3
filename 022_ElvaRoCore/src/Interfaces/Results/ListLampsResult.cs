/*
 * Reports lamp data that only this assembly can set, alongside publicly settable progress and
 * error.
 */
using ElvaRo.Core.ValueObjects.FaultAggregate;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Interfaces.Results;

internal class ListLampsResult : IListLampsResult
{
    public uint Progress { get; set; }

    public ExceptionBase Error { get; set; }

    public ILamps Lamps { get; internal set; }
}
