/*
 * Base exception for J1939 parameter conversion failures, tagged with error code 30014 and
 * carrying the request data the conversion was for. The converter wraps it in a
 * ConvertParameterValueException, and it also serves as the wrapper for unexpected exceptions,
 * holding them as the inner cause.
 */
using System;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.Exceptions;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.J1939.Metadata
{
    [Serializable]
    [ErrorCode(30014u)]
    public class J1939ParameterException : ProdComException
    {
        public IListParametersResult ParameterData { get; }

        public J1939ParameterException(IListParametersResult parameterData, string message)
            : base(message)
        {
            ParameterData = parameterData;
        }

        public J1939ParameterException(IListParametersResult parameterData, string message, Exception innerException)
            : base(message, innerException)
        {
            ParameterData = parameterData;
        }
    }
}
