using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;

namespace Torronix.ApciPlus.Utilities.Ed25519
{
    using Ed25519Signer = Org.BouncyCastle.Crypto.Signers.Ed25519Signer;

    /// <summary>
    /// This class will allow verifing the message key signed with BouncyCastle. with a defined key.
    /// </summary>
    internal class Ed25519Verifier
    {
        /// <summary>
        /// Verifyer related to the key
        /// </summary>
        private readonly Ed25519Signer Verifier;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ed25519Key">Key</param>
        internal Ed25519Verifier(Ed25519Key ed25519Key)
        {
            // BouncyCastle's public key parameters take a 32-byte public key.
            Ed25519PublicKeyParameters pubKey = new Ed25519PublicKeyParameters(ed25519Key.Key);
            Verifier = new Ed25519Signer();
            // false sets the signer up for verification only.
            Verifier.Init(false, pubKey);
        }

        /// <summary>
        /// Verify the signature in the signed message,
        /// by using the pulic key in the object.
        /// </summary>
        /// <param name="signedMessage">Message signed, as byte array</param>
        /// <param name="originalMessage">Original message, as byte array</param>
        /// <returns></returns>
        internal bool Verify(byte[] signedMessage, byte[] originalMessage)
        {
            byte[] encodedMessage = Ed25519MessageEncoder.EncodeMessage(originalMessage);
            // The signer buffers the message between these calls and is shared by every call on
            // this instance. Reset clears the buffer for the next call, so calls must not overlap.
            Verifier.BlockUpdate(encodedMessage, 0, encodedMessage.Length);
            bool isVerified = Verifier.VerifySignature(signedMessage);
            Verifier.Reset();
            return isVerified;
        }
    }
}
