/*
 * Reports broadcast-setting progress and an optional error with no other data.
 */
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Interfaces.Results;

internal class SetBroadcastResult : ISetBroadcastResult
{
    public uint Progress { get; set; }

    public ExceptionBase? Error { get; set; }
}
