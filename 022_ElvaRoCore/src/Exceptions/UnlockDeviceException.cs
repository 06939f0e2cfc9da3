using System;
using ElvaRo.Core.ValueObjects.AdapterAggregate;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Exceptions
{
    /// <summary>
    ///     Thrown when the adapter does not approve the security key that unlocks it.
    /// </summary>
    [ErrorCode(30020)]
    [Serializable]
    public class UnlockDeviceException : ProdComException
    {
        /// <param name="adapter">Adapter.</param>
        /// <param name="message">The message.</param>
        public UnlockDeviceException(IAdapter adapter, string message)
            : base(message)
        {
            Adapter = adapter;
        }

        /// <summary>
        ///     Gets the Adapter.
        /// </summary>
        public IAdapter Adapter { get; }
    }
}
