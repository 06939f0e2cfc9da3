using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Exceptions
{
    /// <summary>
    ///     Thrown when the value given for a parameter could not be set.
    /// </summary>
    [ErrorCode(30007)]
    [Serializable]
    public class ParameterSetValueException : ProdComException
    {
        public ParameterSetValueException(string message)
            : base(message)
        {
        }
    }
}
