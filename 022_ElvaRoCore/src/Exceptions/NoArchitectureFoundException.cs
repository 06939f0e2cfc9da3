using System;
using ElvaRo.Core.ValueObjects.AdapterAggregate;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Exceptions
{
    /// <summary>
    ///     Thrown when no architecture (no bus connection) was detected on the adapter.
    /// </summary>
    [ErrorCode(30012)]
    [Serializable]
    public class NoArchitectureFoundException : ProdComException
    {
        /// <param name="adapter">Adapter.</param>
        public NoArchitectureFoundException(IAdapter adapter)
        {
            Adapter = adapter;
        }

        /// <summary>
        ///     Gets the Adapter.
        /// </summary>
        public IAdapter Adapter { get; }
    }
}
