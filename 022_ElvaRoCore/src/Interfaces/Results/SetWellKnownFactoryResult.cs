/*
 * Reports well-known-factory progress and an optional error, nothing more.
 */
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Interfaces.Results;
internal class SetWellKnownFactoryResult : ISetWellKnownFactoryResult
{
    public uint Progress { get; set; }

    public ExceptionBase? Error { get; set; }
}
