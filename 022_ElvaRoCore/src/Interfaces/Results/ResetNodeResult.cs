/*
 * Reports reset progress and an optional error; nothing else is returned.
 */
namespace ElvaRo.Core.Interfaces.Results;

using ElvaRo.SharedKernel.Exceptions;

internal class ResetNodeResult : IResetNodeResult
{
    public uint Progress { get; set; }

    public ExceptionBase? Error { get; set; }
}
