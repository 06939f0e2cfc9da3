/*
 * Wraps an inner RSA or Ed25519 security object and forwards AccessLevel and CalculateKey to it.
 * The XML constructor decrypts the text with an IEncryptionProvider and rejects requests whose
 * RequestDate is over 90 days old. It then reads the access level from the Security element and
 * builds an RSA key if an RSAKey element exists, otherwise an Ed25519 key. The other two
 * constructors build the RSA inner object directly from exponent and modulus. AccessDataRecord is
 * always null.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Xml.Linq;
using Torronix.ApciPlus.Tools;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Utilities.Ed25519;
using static Torronix.ApciPlus.Utilities.RSASecurity;

namespace Torronix.ApciPlus.Tea2Plus
{
    public class EncryptedSecurityData : ISecurityData
    {

        /// <summary>
        /// DebuggerBrowsable Never keeps the wrapped key object out of debugger variable windows.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal ISecurityData SecurityData;

        public byte AccessLevel
        {
            get
            {
                if (SecurityData != null)
                {
                    return SecurityData.AccessLevel;
                }
                else
                {
                    throw new InvalidOperationException("Encrypted key not valid");
                }
            }
        }

        public byte[] AccessDataRecord
        {
            get { return null; }
        }

        /// <summary>
        /// DebuggerHidden stops the debugger from stepping into this constructor. Any failure while
        /// decrypting or parsing becomes one ArgumentException with a fixed message. The exception
        /// from ParseKeyXml that includes the XML text does not escape this constructor.
        /// </summary>
        [DebuggerHidden]
        internal EncryptedSecurityData(IEncryptionProvider encryptionProvider, string encryptedXml)
        {
            try
            {
                SecurityData = ParseKeyXml(encryptionProvider, encryptedXml);
            }
            catch (Exception)
            {
                throw new ArgumentException("Encrypted key not valid");
            }
        }

        internal EncryptedSecurityData(string exponentBase64, string modulusBase64, byte accessLevel)
        {
            // Both strings are base64; a malformed one makes Convert throw FormatException.
            byte[] modulusBytes = Convert.FromBase64String(modulusBase64);
            RSAKey key = new RSAKey(Convert.FromBase64String(exponentBase64), modulusBytes);
            SecurityData = new RSASecurityData(accessLevel, null, key);
        }

        /// <summary>
        /// Takes the modulus first, while RSAKey takes the exponent first, so the order flips here.
        /// </summary>
        internal EncryptedSecurityData(byte[] modulus, byte[] exponent, byte accessLevel)
        {
            RSAKey key = new RSAKey(exponent, modulus);
            SecurityData = new RSASecurityData(accessLevel, null, key);
        }

        internal ISecurityData ParseKeyXml(IEncryptionProvider encryptionProvider, string encryptedXml)
        {
            string decryptedXml = encryptionProvider.Decrypt(encryptedXml);
            XDocument xDoc = XDocument.Load(new StringReader(decryptedXml));
            if (xDoc.Root == null)
            {
                throw new ArgumentException("Encrypted key not valid, encryptedXml: " + encryptedXml + ", decrypted: " + decryptedXml);
            }

            // RequestDate is parsed with DateTime.Parse under the current culture and compared
            // with local time. A request dated 89 days ago passes, while one dated 91 days ago
            // gives TotalDays above 90 and is rejected.
            DateTime requestDate = DateTime.Parse(xDoc.Root.Element("RequestDate").Value);
            TimeSpan timeOfUse = DateTime.Now - requestDate;
            if (timeOfUse.TotalDays > 90)
            {
                throw new ArgumentException("Encrypted key not valid");
            }

            // The level attribute is read as an int and then narrowed to a byte, so it is expected
            // within 0 to 255. A missing attribute throws, and the XML constructor turns that into
            // its ArgumentException.
            byte accessLevel = (byte)(int)xDoc.Root.Element("Security").Attribute("level");
            XElement rsaElement = xDoc.Root.Element("Security").Element("RSAKey");
            // When both key elements are present, the RSA key is used and the Ed25519 element is
            // ignored.
            if (rsaElement != null)
            {
                return ParseRSAKey(rsaElement, accessLevel);
            }

            XElement ed25519Element = xDoc.Root.Element("Security").Element("Ed25519");
            if (ed25519Element != null)
            {
                return ParseEd25519Key(ed25519Element, accessLevel);
            }

            throw new ArgumentException("Encrypted key not valid");
        }

        private static Ed25519SecurityData ParseEd25519Key(XElement ed25519Element, byte accessLevel)
        {
            // The element's text is read as the base64-encoded Ed25519 key.
            Ed25519Key ed25519Key = new Ed25519Key(Convert.FromBase64String((string)ed25519Element));
            return new Ed25519SecurityData(accessLevel, null, ed25519Key);
        }

        private static RSASecurityData ParseRSAKey(XElement rsaElement, byte accessLevel)
        {
            // Get the information from the XML file
            byte[] modulus = Convert.FromBase64String((string)rsaElement.Element("Modulus"));
            RSAKey key = new RSAKey(Convert.FromBase64String((string)rsaElement.Element("Exponent")), modulus);
            return new RSASecurityData(accessLevel, null, key);
        }

        public byte[] CalculateKey(byte[] seed)
        {
            if (SecurityData != null)
            {
                return SecurityData.CalculateKey(seed);
            }
            else
            {
                throw new InvalidOperationException("Encrypted key not valid");
            }
        }
    }
}
