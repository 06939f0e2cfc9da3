/*
 * Computes a key from a 116-byte seed in one of two ways. Usually it encodes the seed and signs it
 * with an Ed25519 private key. When the relayer constructor gets a key of one byte or less, it
 * instead sends the seed to an IApciUpdateRelayer and base64-decodes the key from the XML reply.
 * Both paths must end in a 64-byte key, or CalculateKey throws SecurityDataException.
 */
using System;
using System.Text;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Utilities.Ed25519;

namespace Torronix.ApciPlus.Tea2Plus
{
    public class Ed25519SecurityData : ISecurityData
    {
        /// <summary>
        /// Lengths that CalculateKey enforces: the seed coming in, the encoded message before
        /// signing, and the signature going out.
        /// </summary>
        private const int RequiredSeedLength = 116;
        private const int ExpectedEncodedMessageLength = 128;
        private const int ExpectedSignatureLength = 64;
        private static BothLogs log = new BothLogs(new DoubleLog(typeof(Ed25519SecurityData)));
        private readonly Ed25519Signer ed25519Signer;
        private readonly IApciUpdateRelayer Relayer;
        private readonly bool IsRegulatedSoftware;

        public Ed25519SecurityData(byte accessLevel, byte[] accessDataRecord, byte[] privateKey)
        {
            Check.NotNull.Require(log, privateKey, nameof(privateKey));
            AccessLevel = accessLevel;
            AccessDataRecord = accessDataRecord;
            ed25519Signer = new Ed25519Signer(new Ed25519Key(privateKey));
        }

        /// <summary>
        /// A key longer than one byte becomes the local signing key. Otherwise the instance is
        /// marked as regulated, and CalculateKey sends the seed to the relayer.
        /// </summary>
        public Ed25519SecurityData(byte accessLevel, byte[] accessDataRecord, string mswPartNumber, IApciUpdateRelayer relayer, byte[] key)
        {
            AccessLevel = accessLevel;
            AccessDataRecord = accessDataRecord;
            MswPartNumber = mswPartNumber;
            Relayer = relayer;
            if (key.Length > 1)
            {
                ed25519Signer = new Ed25519Signer(new Ed25519Key(key));
            }
            else
            {
                IsRegulatedSoftware = true;
            }
        }

        internal Ed25519SecurityData(byte accessLevel, byte[] accessDataRecord, Ed25519Key ed25519Key)
        {
            Check.NotNull.Require(log, ed25519Key, "ed25519Key");
            AccessLevel = accessLevel;
            AccessDataRecord = accessDataRecord;
            ed25519Signer = new Ed25519Signer(ed25519Key);
        }

        public byte AccessLevel { get; private set; }

        public byte[] AccessDataRecord { get; private set; }

        public string MswPartNumber { get; private set; }

        public byte[] CalculateKey(byte[] seed)
        {

            Check.NotNull.Require(log, seed, nameof(seed));
            // The seed length is checked first, so a wrong-size seed never reaches the relayer or
            // the signer.
            if (seed.Length != RequiredSeedLength)
            {
                throw new ArgumentException($"Ed25519 - Seed is wrong size. Length = {seed.Length} (expected 116)", nameof(seed));
            }

            byte[] key;
            // The relayer path needs both a relayer and the regulated flag. Any other combination
            // signs locally.
            if (Relayer != null && IsRegulatedSoftware)
            {
                key = CalculateKeyUsingRelayer(seed);
            }
            else
            {
                byte[] encodedMessage = Ed25519MessageEncoder.EncodeMessage(seed);
                // Rejects an encoder result that is not 128 bytes before it reaches the signer.
                if (encodedMessage.Length != ExpectedEncodedMessageLength)
                {
                    throw new SecurityDataException("Ed25519 - Invalid encoded message.");
                }
                key = ed25519Signer.Sign(encodedMessage);
            }

            // Covers both paths, so a relayer reply that decodes to anything but 64 bytes is
            // rejected as well.
            if (key.Length != ExpectedSignatureLength)
            {
                throw new SecurityDataException("Invalid signature length for Ed25519.");
            }
            return key;
        }

        private byte[] CalculateKeyUsingRelayer(byte[] seed)
        {
            return ParseRelayerResponse(Relayer.CalculateKey(seed, MswPartNumber, AccessLevel));
        }

        /// <summary>
        /// Decodes the reply as UTF-8 and takes the text between the first &lt;Response&gt; and the
        /// first &lt;/Response&gt; as base64. For example, &lt;Response&gt;AAEC&lt;/Response&gt;
        /// gives {0x00, 0x01, 0x02}. Any failure becomes the same SecurityDataException, because
        /// the catch replaces every exception. That includes a null reply, missing tags, a close
        /// tag before the open tag, and bad base64.
        /// </summary>
        internal static byte[] ParseRelayerResponse(byte[] keyXml)
        {
            try
            {
                string data = Encoding.UTF8.GetString(keyXml);
                int responseStart = data.IndexOf("<Response>", StringComparison.Ordinal);
                int responseEnd = data.IndexOf("</Response>", StringComparison.Ordinal);
                if (responseStart != -1 && responseEnd != -1)
                {
                    int start = responseStart + "<Response>".Length;
                    int length = responseEnd - start;
                    string substring = data.Substring(start, length);
                    return Convert.FromBase64String(substring);
                }
                else
                {
                    throw new SecurityDataException("Ed25519 - Could not parse relayer repsonse.");
                }
            }
            catch
            {
                throw new SecurityDataException("Ed25519 - Could not parse relayer repsonse.");
            }
        }
    }
}
