/*
 * Signs messages with Ed25519 through BouncyCastle, using the private key bytes from an
 * Ed25519Key. The signer is set up once for signing and reused for each message.
 */
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;

namespace Torronix.ApciPlus.Utilities
{
    internal class Ed25519Signer
    {
        readonly Org.BouncyCastle.Crypto.Signers.Ed25519Signer Signer;

        public Ed25519Signer(Ed25519.Ed25519Key ed25519Key)
        {
            Ed25519PrivateKeyParameters key = new Ed25519PrivateKeyParameters(ed25519Key.Key);
            Signer = new Org.BouncyCastle.Crypto.Signers.Ed25519Signer();
            Signer.Init(true, key);
        }
        internal byte[] Sign(byte[] message)
        {
            // Reset clears data buffered by earlier calls, so each signature covers only this
            // message.
            Signer.Reset();
            Signer.BlockUpdate(message, 0, message.Length);
            return Signer.GenerateSignature();
        }
    }
}
