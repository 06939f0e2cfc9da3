// The SOVD error mapping (ElvaRo.Infrastructure's SovdExceptionsProfile) wraps two or more errors of one SOVD answer in it.
using System;
using System.Collections.Generic;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Exceptions
{
    [ErrorCode(30089)]
    [Serializable]
    public class SovdAggregateException : ProdComException
    {
        public SovdAggregateException(string message, IReadOnlyList<ExceptionBase> innerExceptions)
            : base(message)
        {
            InnerExceptions = innerExceptions;
        }

        public IReadOnlyList<ExceptionBase> InnerExceptions { get; }
    }
}
