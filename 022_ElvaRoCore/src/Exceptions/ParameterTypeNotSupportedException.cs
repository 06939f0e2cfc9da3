// Thrown by the facade when a parameter is asked of a node whose protocol does not serve its type.
using System;
using ElvaRo.SharedKernel.Exceptions;
using ElvaRo.Core.ValueObjects.ParameterAggregate;

namespace ElvaRo.Core.Exceptions
{
    [ErrorCode(30088)]
    [Serializable]
    public class ParameterTypeNotSupportedException : ProdComException
    {
        public ParameterTypeNotSupportedException(IParameterId parameterId)
            : base($"Parameter '{parameterId}' is of a type the node does not support.")
        {
            ParameterId = parameterId;
        }

        public IParameterId ParameterId { get; }
    }
}
