/*
 * Reports set-time progress and an optional error with no other data.
 */
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Interfaces.Results;

internal class SetTimeResult : ISetTimeResult
{
    public uint Progress { get; set; }

    public ExceptionBase? Error { get; set; }
}
