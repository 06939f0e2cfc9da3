/*
 * Base result with a uint progress and an optional error; both setters are internal to this
 * assembly.
 */
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Interfaces.Results;

public interface IResult
{
  uint Progress { get; internal set; }
  ExceptionBase? Error { get; internal set; }
}
