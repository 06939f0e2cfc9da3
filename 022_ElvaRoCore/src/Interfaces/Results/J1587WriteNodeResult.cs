/*
 * Reports a J1587 node write: the parameter inputs listed as unpatched, plus progress and an
 * optional error.
 */
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Interfaces.Results
{
    public class J1587WriteNodeResult : IJ1587WriteNodeResult
    {
        public IReadOnlyList<IWriteParameterInput>? UnpatchedParameters { get; set; }

        public uint Progress { get; set; }

        public ExceptionBase? Error { get; set; }
    }
}
