/*
 * Outcome of programming a node: one Error plus lists of exceptions from before and after
 * programming.
 */
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ValueObjects.NodeAggregate;

public class ProgrammingResult : IProgrammingResult
{
    public ExceptionBase Error { get; set; }

    public IReadOnlyList<ExceptionBase> PreProgrammingResult { get; set; }

    public IReadOnlyList<ExceptionBase> PostProgrammingResult { get; set; }
}
