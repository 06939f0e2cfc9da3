using System;

namespace Torronix.ApciPlus.Utilities.Ed25519
{
    /// <summary>
    /// Some input messages need to be formated before signing it with bouncy castle.
    /// This class will encode the message in a way recognized by transit service.
    /// </summary>
    internal class Ed25519MessageEncoder
    {
        /// <summary>
        /// Add some prefix to the original message (the seed).
        /// the prefix is an arbitrary, fix value.
        /// </summary>
        /// <param name="seed"></param>
        /// <returns></returns>
        internal static byte[] EncodeMessage(byte[] seed)
        {
            // The verifier feeds these 12 bytes ahead of the seed. A signature verifies only if
            // the signer used the same prefix in the same order.
            byte[] prefix = new byte[]
            {    /* prefix, arbitrary value */
                0x00, 0x01, 0xFF, 0xFF,
                0xFF, 0xFF, 0xFF, 0xFF,
                0xFF, 0xFF, 0xFF, 0x00
            };

            // e.g. a 32-byte seed gives a 44-byte message.
            byte[] prefixedSeed = new byte[prefix.Length + seed.Length];
            Buffer.BlockCopy(prefix, 0, prefixedSeed, 0, prefix.Length);
            Buffer.BlockCopy(seed, 0, prefixedSeed, prefix.Length, seed.Length);
            return prefixedSeed;
        }
    }
}
