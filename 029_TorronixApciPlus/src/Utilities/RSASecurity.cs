/*
 * Performs raw RSA encryption, decryption, signing and verification with BigInteger arithmetic,
 * building and stripping PKCS #1 v1.5 style padded blocks by hand. A lazily created 1024-bit
 * instance generates its key pair through RSACryptoServiceProvider and keeps the public and
 * private halves as RSAKey objects. Each public method falls back to one of these when the caller
 * passes a null key. Encrypt and Sign both go through RSAEncrypt and differ only in block type and
 * default key. Decrypt and Verify both go through RSADecrypt, which reads the block type from the
 * decrypted block itself. RSAKey holds the numbers of one key and can load them from XML.
 */
using System;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Security.Cryptography;
using System.Xml.Linq;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.Utilities
{
    public sealed class RSASecurity
    {
        private static BothLogs log = new BothLogs(new DoubleLog(typeof(RSASecurity)));
        /// <summary>
        /// Block type 1 pads with 0xFF bytes and is used for signatures. Block type 2 pads with
        /// random non-zero bytes and is used for encryption.
        /// </summary>
        private const byte BlockTypePrivate = 0x01;
        private const byte BlockTypePublic = 0x02;
        private static RSASecurity rsa_1024bit_instance = null;

        #region constructors

        /// <summary>
        /// Makes every RSACryptoServiceProvider created in this process use the machine key store
        /// instead of the user profile store. Because it is a static constructor, it runs before
        /// the first key pair is generated.
        /// </summary>
        static RSASecurity()
        {
            //crypto service provider option is on
            RSACryptoServiceProvider.UseMachineKeyStore = true;
        }


        public static RSASecurity RSA_1024bit
        {
            get
            {
                // Created on first access and then reused, so every caller of RSA_1024bit shares
                // one key pair for the life of the process.
                return rsa_1024bit_instance ?? (rsa_1024bit_instance = new RSASecurity(1024));
            }
        }
        #endregion

        #region Private methods

        private readonly RSAKey publicKey;
        private readonly RSAKey privateKey;

        /// <summary>
        /// Generates a fresh random key pair each time it runs. Neither key is written anywhere by
        /// this class.
        /// </summary>
        private RSASecurity(int keyLength)
        {
            this.KeyLength = keyLength;

            //use Microsoft's RSA implementation to generate new random public/private keypair
            var microsoftRSA = new RSACryptoServiceProvider(KeyLength);
            RSAParameters parameters = microsoftRSA.ExportParameters(true); //true exports the private key as well

            // The public key keeps e, and the private key keeps d together with the CRT values, so
            // RSADecrypt with the default private key takes the CRT path.
            publicKey = new RSAKey(parameters.Exponent, parameters.Modulus);
            privateKey = new RSAKey(parameters.D, parameters.Modulus, parameters.DP, parameters.DQ, parameters.InverseQ, parameters.P, parameters.Q);
        }

        public int KeyLength
        {
            get;
            private set;
        }

        public byte[] Encrypt(RSAKey key, byte[] message)
        {
            Check.NotNull.Require(log, message, nameof(message));
            // For the 1024-bit instance the block is 128 bytes, so messages of 1 to 117 bytes are
            // accepted. The 11 bytes are the leading 0x00, the block type, at least 8 padding
            // bytes and the 0x00 separator.
            Check.InRange.Require(log, message.Length > 0 && message.Length <= (KeyLength / 8) - 11, "message.Length", message.Length, "message length must be greater than 0 and at most keyLength (in bytes) - 11");

            // A null key means this instance's own public key. The block size still comes from
            // KeyLength, so a supplied key needs a modulus of the same size.
            return RSAEncrypt(key ?? this.publicKey, message, BlockTypePublic);
        }
        public byte[] Decrypt(RSAKey key, byte[] encryptedMessage)
        {
            Check.NotNull.Require(log, encryptedMessage, nameof(encryptedMessage));

            // A null key means this instance's private key. Which padding to strip is read from
            // the block type inside the decrypted block, not chosen here.
            return RSADecrypt(key ?? this.privateKey, encryptedMessage);
        }

        public byte[] Sign(RSAKey key, byte[] message)
        {
            Check.NotNull.Require(log, message, nameof(message));
            Check.InRange.Require(log, message.Length > 0 && message.Length <= (KeyLength / 8) - 11, "message.Length", message.Length, "message length must be greater than 0 and at most keyLength (in bytes) - 11");

            // Signing raises the padded block to the private exponent. Because the padding is 0xFF
            // instead of random bytes, the same message and key always give the same signature.
            return RSAEncrypt(key ?? this.privateKey, message, BlockTypePrivate);
        }

        public bool Verify(RSAKey key, byte[] signedMessage, byte[] originalMessage)
        {
            Check.NotNull.Require(log, signedMessage, nameof(signedMessage));
            Check.NotNull.Require(log, originalMessage, nameof(originalMessage));

            // Recovers the signed bytes with the public exponent and compares them byte for byte
            // with the original. The message itself is signed, not a hash of it, so
            // originalMessage must fit the same length limit to match.
            byte[] decrypted = RSADecrypt(key ?? this.publicKey, signedMessage);
            return decrypted.SequenceEqual(originalMessage);
        }

        private byte[] RSAEncrypt(RSAKey key, byte[] data, byte blockType)
        {
            Check.NotNull.Require(log, data, nameof(data));
            Check.InRange.Require(log, blockType == BlockTypePrivate || blockType == BlockTypePublic, "blockType", blockType, "allowed blocktypes are : 0x01, 0x02");

            // The block is exactly as long as the modulus in bytes.
            byte[] message = new byte[(KeyLength / 8)];
            byte[] padding;
            // Everything not used by data or by the three fixed bytes becomes padding: with a
            // 128-byte block and 100 data bytes that is 25 padding bytes.
            int paddingLength = message.Length - 3 - data.Length;
            // With the checks in Encrypt and Sign, this only triggers when RSAEncrypt gets data
            // longer than KeyLength/8 - 11.
            if (paddingLength < 8)
            {
                throw log.Error(new CryptographicException("Bad encryption data! Message too long"));
            }

            byte messageByte = 0xFF;
            // Layout is 0x00, block type, padding, 0x00, data. The leading zero keeps the block's
            // value below the modulus.
            message[0] = 0x00;
            message[1] = blockType;
            if (blockType != BlockTypePublic)
            {
                padding = Enumerable.Repeat(messageByte, paddingLength).ToArray();
                padding.CopyTo(message, 2);
            }
            else
            {
                padding = new byte[message.Length - 3 - data.Length];
                // Non-zero bytes matter because RSADecrypt finds the end of type-2 padding at the
                // first 0x00, so a zero inside the padding would cut it short.
                RandomNumberGenerator.Create().GetNonZeroBytes(padding);
                padding.CopyTo(message, 2);
            }
            // The separator goes right after the padding: for 25 padding bytes it lands at index
            // 27 and data starts at 28.
            message[2 + paddingLength] = 0x00;
            data.CopyTo(message, 3 + paddingLength);

            // encrypt using RSA key exponent and modulus

            return BigInteger.ModPow(new BigInteger(message, true, true), key.exponent, key.modulus).ToByteArray(true, true);
        }

        /// <summary>
        /// Turns the ciphertext into a number and raises it using either the CRT values or the
        /// plain exponent. It then right-aligns the result in a KeyLength/8 byte block and strips
        /// the padding according to the block type found at index 1.
        /// </summary>
        private byte[] RSADecrypt(RSAKey key, byte[] data)
        {
            Check.NotNull.Require(log, data, nameof(data));

            // Read as unsigned big-endian, matching the ToByteArray(true, true) output of
            // RSAEncrypt.
            BigInteger bin = new BigInteger(data, true, true);
            byte[] encodedData = new byte[KeyLength / 8];
            byte[] decryptedData;
            // Keys made with the public-key constructor have no CRT values and use the plain
            // exponent path below.
            if (key.HasCRTSupport)
            {
                // CRT: m1 = c^dp mod p and m2 = c^dq mod q are combined into m = m2 + q·h, with h
                // = qInv·(m1 − m2) mod p.
                BigInteger m1 = BigInteger.ModPow(bin, key.dp.Value, key.p.Value);
                BigInteger m2 = BigInteger.ModPow(bin, key.dq.Value, key.q.Value);
                BigInteger h;
                // BigInteger % keeps the sign of the dividend. So when m2 > m1, the product is
                // formed from the positive difference and subtracted from p to keep h from going
                // negative.
                if (m2 > m1)
                {
                    h = (key.p.Value - (((m2 - m1) * key.qInv.Value) % key.p.Value));
                    decryptedData = (m2 + key.q.Value * h).ToByteArray(true, true);
                }
                else
                {
                    h = (((m1 - m2) * key.qInv.Value) % key.p.Value);
                    decryptedData = (m2 + key.q.Value * h).ToByteArray(true, true);
                }
            }
            else
            {
                // decrypt using RSA key exponent and modulus
                decryptedData = BigInteger.ModPow(bin, key.exponent, key.modulus).ToByteArray(true, true);
            }
            // ToByteArray drops leading zero bytes, so a valid block comes back one byte short,
            // since its first byte is 0x00. Copying it to the end of encodedData restores the full
            // length: 127 bytes land at offset 1 of a 128-byte block.
            decryptedData.CopyTo(encodedData, encodedData.Length - decryptedData.Length);

            // A result more than one byte shorter than the block would leave the block type byte
            // at index 1 as zero, so it is refused here.
            if (decryptedData.Length < encodedData.Length - 1)
            {
                throw new CryptographicException("Bad decryption data! Decrypted message too short");
            }

            byte blockType = encodedData[1];
            byte[] originalData;

            // Type 1 padding ends at the first byte that is not 0xFF, and type 2 padding ends at
            // the first 0x00. In both cases the byte after the padding is the separator and is
            // skipped.
            switch (blockType)
            {
                case BlockTypePrivate:
                    originalData = encodedData.Skip(2).SkipWhile(b => b == 0xFF).Skip(1).ToArray(); //Remove blockType, padding and 2 extra bytes
                    break;
                case BlockTypePublic:
                    originalData = encodedData.Skip(2).SkipWhile(b => b != 0x00).Skip(1).ToArray(); //Remove blockType, padding and 2 extra bytes
                    break;
                default: //allowed blocktypes are 0x01,0x02. Signal error if otherwise
                    throw new CryptographicException("Bad decryption data! Illegal block type");
            }

            return originalData;
        }
        #endregion

        /// <summary>
        /// Holds one RSA key as big integers. The exponent is e for a public key and d for a
        /// private key, and the five CRT values are set only by the private-key constructor.
        /// </summary>
        public sealed class RSAKey
        {
            private static BothLogs log = new BothLogs(new DoubleLog(typeof(RSAKey)));
            internal BigInteger exponent;
            internal BigInteger modulus;
            internal BigInteger? dp;
            internal BigInteger? dq;
            internal BigInteger? qInv;
            internal BigInteger? p;
            internal BigInteger? q;

            #region Constructors
            /// <summary>
            /// Constructor for public keys. (N, E)
            /// </summary>
            /// <param name="exponent">Exponent</param>
            /// <param name="modulus">Modulus</param>
            public RSAKey(byte[] exponent, byte[] modulus)
            {
                Check.NotNull.Require(log, exponent, nameof(exponent));
                Check.NotNull.Require(log, modulus, nameof(modulus));

                // Bytes are read as unsigned big-endian, the order used by RSAParameters and by
                // the Base64 values read from XML.
                this.exponent = new BigInteger(exponent, true, true);
                this.modulus = new BigInteger(modulus, true, true);
            }

            /// <summary>
            /// Constructor for private keys. (D, N, DP, DQ, QInv, P, Q)
            /// </summary>
            /// <param name="exponent">Exponent (d)</param>
            /// <param name="modulus">Modulus (n)</param>
            /// <param name="dP">D mod P-1</param>
            /// <param name="dQ">D mod Q-1</param>
            /// <param name="qInv">Q^-1 mod P</param>
            /// <param name="p">Prime 1 (p)</param>
            /// <param name="q">Prime 2 (q)</param>
            public RSAKey(byte[] exponent, byte[] modulus, byte[] dP, byte[] dQ, byte[] qInv, byte[] p, byte[] q)
            {
                Check.NotNull.Require(log, exponent, nameof(exponent));
                Check.NotNull.Require(log, modulus, nameof(modulus));
                Check.NotNull.Require(log, dP, nameof(dP));
                Check.NotNull.Require(log, dQ, nameof(dQ));
                Check.NotNull.Require(log, qInv, nameof(qInv));
                Check.NotNull.Require(log, p, nameof(p));
                Check.NotNull.Require(log, q, nameof(q));

                this.exponent = new BigInteger(exponent, true, true);
                this.modulus = new BigInteger(modulus, true, true);
                this.dp = new BigInteger(dP, true, true);
                this.dq = new BigInteger(dQ, true, true);
                this.qInv = new BigInteger(qInv, true, true);
                this.p = new BigInteger(p, true, true);
                this.q = new BigInteger(q, true, true);
            }
            #endregion
            #region Properties

            /// <summary>
            /// Each getter builds a new array, so changing the returned bytes does not change the
            /// key. The CRT getters return null for keys made with the public-key constructor.
            /// </summary>
            public byte[] Exponent
            {
                get
                {
                    return this.exponent.ToByteArray(true, true);
                }
            }

            public byte[] Modulus
            {
                get
                {
                    return this.modulus.ToByteArray(true, true);
                }
            }

            public byte[] DP
            {
                get
                {
                    return this.dp?.ToByteArray(true, true);
                }
            }

            public byte[] DQ
            {
                get
                {
                    return this.dq?.ToByteArray(true, true);
                }
            }

            public byte[] QInv
            {
                get
                {
                    return this.qInv?.ToByteArray(true, true);
                }
            }

            public byte[] P
            {
                get
                {
                    return this.p?.ToByteArray(true, true);
                }
            }

            public byte[] Q
            {
                get
                {
                    return this.q?.ToByteArray(true, true);
                }
            }

            public bool HasCRTSupport
            {
                get
                {
                    // True only for keys built with the seven-argument constructor, which sets all
                    // five values.
                    return dp.HasValue && dq.HasValue && qInv.HasValue && p.HasValue && q.HasValue;
                }
            }
            #endregion
            #region static methods
            /// <summary>
            /// Read a RSA Key from XML
            /// </summary>
            /// <param name="r">The TextReader to read from</param>
            public static RSAKey ReadFromXml(TextReader r)
            {
                Check.NotNull.Require(log, r, nameof(r));

                // find namespace
                XNamespace ns = "";
                XDocument doc = null;
                try
                {
                    // The namespace of the root element is applied to every lookup below, so keys
                    // written with or without a namespace both load.
                    doc = XDocument.Load(r);
                    if (doc.Root is not null)
                    {
                        ns = doc.Root.Name.Namespace;
                    }
                }
                catch (Exception e)
                {
                    throw log.Error(new InvalidOperationException("Could not open XML source for RSAKey", e));
                }

                byte[] exponent,
                    modulus,
                    dp = null,
                    dq = null,
                    qInv = null,
                    q = null,
                    p = null;

                try
                {
                    // D is tried before Exponent, so XML holding a full private key yields the
                    // private exponent, while XML with only Exponent yields a public key.
                    if (doc.Descendants(ns + "D").Any())
                        exponent = Convert.FromBase64String(doc.Descendants(ns + "D").First().Value);
                    else if (doc.Descendants(ns + "Exponent").Any())
                        exponent = Convert.FromBase64String(doc.Descendants(ns + "Exponent").First().Value);
                    else
                        throw log.Error(new InvalidOperationException("Could not parse RSA key exponent"));

                    // Modulus is required. First throws when it is missing, and that error is
                    // wrapped like any other parse failure, as are bad Base64 values.
                    modulus = Convert.FromBase64String(doc.Descendants(ns + "Modulus").First().Value);

                    // DP decides whether the CRT values are read. Once it is present, DQ,
                    // InverseQ, P and Q must all be present too, or the load fails.
                    if (doc.Descendants(ns + "DP").Any())
                    {
                        dp = Convert.FromBase64String(doc.Descendants(ns + "DP").First().Value);
                        dq = Convert.FromBase64String(doc.Descendants(ns + "DQ").First().Value);
                        qInv = Convert.FromBase64String(doc.Descendants(ns + "InverseQ").First().Value);
                        p = Convert.FromBase64String(doc.Descendants(ns + "P").First().Value);
                        q = Convert.FromBase64String(doc.Descendants(ns + "Q").First().Value);
                    }
                }
                catch (Exception e)
                {
                    throw log.Error(new InvalidOperationException("Invalid XML source for RSAKey", e));
                }

                // A private key without DP is built with the public-key constructor, using d as
                // its exponent. RSADecrypt then handles it through the plain exponent path.
                if (dp is null)
                {
                    return new RSAKey(exponent, modulus);
                }
                else
                {
                    return new RSAKey(exponent, modulus, dp, dq, qInv, p, q);
                }
            }
            #endregion
        }
    }
}
