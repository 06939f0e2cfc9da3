using System;
using System.Collections.Generic;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Exceptions
{
    /// <summary>
    ///     Thrown when the adapter has no bus on any of the protocols that a request supports.
    /// </summary>
    [ErrorCode(30010)]
    [Serializable]
    public class SupportedProtocolsNotFoundException : ProdComException
    {
        /// <param name="supportedProtocols">The protocols the request supports.</param>
        public SupportedProtocolsNotFoundException(IReadOnlyList<ProtocolType> supportedProtocols)
        {
            SupportedProtocols = supportedProtocols;
        }

        /// <summary>
        ///     Gets the protocols the request supports.
        /// </summary>
        public IReadOnlyList<ProtocolType> SupportedProtocols { get; }
    }
}
