/*
 * Reports one control outcome: the input/output parameter id, its current value, progress and an
 * optional error, all settable after creation.
 */
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Interfaces.Results
{
    internal class ControlParametersResult : IControlParametersResult
    {
        public IParameterId? InputOutputId { get; set; }

        public IValue? CurrentValue { get; set; }

        public uint Progress { get; set; }

        public ExceptionBase? Error { get; set; }
    }
}
