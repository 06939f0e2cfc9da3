/*
 * Stand-alone error with code 20167 built from a caller's message; it wraps no library exception,
 * so Message comes from the base class.
 */
using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions
{
    [Serializable]
    [ErrorCode(20167)]
    public class ParameterMetadataNotFoundException : ApciPlusWrapperException
    {
        public ParameterMetadataNotFoundException(string message) : base(message)
        {
        }
    }
}
