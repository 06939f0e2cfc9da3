using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Logging;
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Torronix.ApciPlus.Utilities.Ed25519
{
    /// <summary>
    /// An Ed25519 key, which can be read from an XML source
    /// and used to verify signed messages.
    /// </summary>
    internal sealed class Ed25519Key
    {
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(Ed25519Key)));
        private const int ExpectedPublicKeyLength = 32;
        private const int ExpectedPrivateKeyLength = 64;

        #region public accessible

        /// <summary>
        /// Constructor with a known key.
        /// </summary>
        /// <param name="key">Key</param>
        public Ed25519Key(byte[] key)
        {
            // Only 32-byte or 64-byte keys are accepted; null or any other length fails the check.
            Check.Ensure(log, IsKeyValid(key), "key");

            // The array is stored as given, not copied.
            Key = key;
        }

        /// <summary>
        /// Get or set key.
        /// </summary>
        public byte[] Key { get; set; }

        /// <summary>
        /// Use xml reader to read key.
        /// </summary>
        /// <param name="textReader"></param>
        /// <returns>The key object</returns>
        public static Ed25519Key ReadFromXml(System.IO.TextReader textReader)
        {
            Check.NotNull.Require(log, textReader, "r");
            // The Key element is looked up in the root's namespace, so a document with a default
            // namespace still matches.
            XNamespace d = "";
            XDocument xdoc = null;
            try
            {
                xdoc = System.Xml.Linq.XDocument.Load(textReader);
                if (xdoc.Root != null)
                {
                    d = xdoc.Root.Name.Namespace;
                }
            }
            catch (Exception ex)
            {
                throw log.Error(new InvalidOperationException("Could not open XML source for Ed25519Key", ex));
            }

            byte[] key = null;
            try
            {
                // Only the first Key element is used. A malformed Base64 value is reported as an
                // invalid XML source.
                if (xdoc.Descendants(d + "Key").Any())
                {
                    key = Convert.FromBase64String(xdoc.Descendants(d + "Key").First().Value);
                }
            }
            catch (Exception ex)
            {
                throw log.Error(new InvalidOperationException("Invalid XML source for Ed25519", ex));
            }

            // A missing or empty Key element fails here. A wrong non-zero length fails later, in
            // the constructor.
            if (key == null || key.Length == 0)
            {
                throw log.Error(new InvalidOperationException("Invalid key for Ed25519"));
            }

            return new Ed25519Key(key);
        }

        #endregion public accessible

        #region private helper methods

        /// <summary>
        /// Check if key is valid and not null.
        /// </summary>
        /// <param name="key">Key to check</param>
        /// <returns></returns>
        private static bool IsKeyValid(byte[] key)
        {
            return key != null && (key.Length == ExpectedPublicKeyLength || key.Length == ExpectedPrivateKeyLength);
        }

        #endregion private helper methods
    }
}
