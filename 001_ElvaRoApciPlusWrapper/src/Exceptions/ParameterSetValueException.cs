/*
 * Reports a failure to add a value to a named parameter and keeps the cause. For example, "Speed"
 * yields "Error while adding value to Speed parameter.".
 */
using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions
{
    [Serializable]
    [ErrorCode(20166)]
    public class ParameterSetValueException : ApciPlusWrapperException
    {
        public ParameterSetValueException(string parameter, Exception innerException)
            : base($"Error while adding value to {parameter} parameter.", innerException)
        {
        }
    }
}
