using System;
using ElvaRo.Core.ValueObjects.AdapterAggregate;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Exceptions
{
    /// <summary>
    ///     Thrown when an operation needs a connection to the adapter and there is none.
    /// </summary>
    [ErrorCode(30002)]
    [Serializable]
    public class NotConnectedException : ProdComException
    {
        /// <param name="adapter">Adapter.</param>
        public NotConnectedException(IAdapter adapter)
        {
            Adapter = adapter;
        }

        /// <summary>
        ///     Gets the Adapter.
        /// </summary>
        public IAdapter Adapter { get; }
    }
}
