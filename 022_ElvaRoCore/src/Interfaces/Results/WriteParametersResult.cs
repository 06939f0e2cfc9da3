/*
 * Reports the id of one written parameter, or null, with progress and an optional error.
 */
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Interfaces.Results
{
    public class WriteParametersResult : IWriteParametersResult
    {
        public uint Progress { get; set; }

        public ExceptionBase? Error { get; set; }

        public IParameterId? ParameterId { get; set; }
    }
}
