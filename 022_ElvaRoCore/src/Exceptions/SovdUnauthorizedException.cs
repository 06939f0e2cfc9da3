// ElvaRo.Core.ActorModel's SOVD bus connector throws it when the token service gives no usable access token.
using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Exceptions
{
    /// <summary>
    ///     Exception thrown when the SOVD token service gives no usable access token for a vehicle.
    /// </summary>
    [ErrorCode(30022)]
    [Serializable]
    public class SovdUnauthorizedException : ProdComException
    {
        public SovdUnauthorizedException()
            : base("No valid SOVD access token was received.")
        {
        }
    }
}
