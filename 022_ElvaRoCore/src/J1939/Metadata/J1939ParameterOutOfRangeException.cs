/*
 * Signals a converted value above the metadata maximum and carries error code 30015. It follows
 * the same wrapping path in the converter as its base class.
 */
using System;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.Exceptions;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.J1939.Metadata
{
    [Serializable]
    [ErrorCode(30015u)]
    public class J1939ParameterOutOfRangeException : J1939ParameterException
    {
        public J1939ParameterOutOfRangeException(IListParametersResult parameterData, string message)
            : base(parameterData, message)
        { }
    }
}
