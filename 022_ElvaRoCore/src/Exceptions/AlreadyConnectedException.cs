using System;
using ElvaRo.Core.ValueObjects.AdapterAggregate;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Exceptions
{
    /// <summary>
    ///     Already connected exception.
    /// </summary>
    [ErrorCode(30001)]
    [Serializable]
    public class AlreadyConnectedException : ProdComException
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="AlreadyConnectedException" /> class.
        /// </summary>
        /// <param name="adapter">Adapter.</param>
        public AlreadyConnectedException(IAdapter adapter)
        {
            // The adapter is kept only as a property and not added to Data, so handlers reading
            // Data see no adapter context.
            Adapter = adapter;
        }

        /// <summary>
        ///     Gets the Adapter.
        /// </summary>
        public IAdapter Adapter { get; }
    }
}
