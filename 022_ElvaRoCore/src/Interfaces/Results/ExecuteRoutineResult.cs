/*
 * Reports a routine run: progress, an optional error, an optional returned value and an optional
 * response byte.
 */
using ElvaRo.Core.ValueObjects.ValueAggregate;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Interfaces.Results;

public class ExecuteRoutineResult : IExecuteRoutineResult
{
    public uint Progress { get; set; }

    public ExceptionBase? Error { get; set; }

    public IValue? Value { get; set; }

    public byte? ResponseCode { get; set; }
}
