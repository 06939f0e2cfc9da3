using System.Text;
using System.Xml.Linq;

namespace Torronix.ApciPlus.Tools
{
    /// <summary>
    /// Decrypts a login with the key pair whose public key was handed out as seed. The decrypted
    /// text is XML holding the Tea2Plus data password and the Base64 user data, in elements named
    /// after the ApciPlusLogin properties.
    /// </summary>
    internal class EncryptedLoginDecryptor
    {
        private readonly IEncryptionProvider encryptionProvider;

        public EncryptedLoginDecryptor(IEncryptionProvider encryptionProvider)
        {
            this.encryptionProvider = encryptionProvider ?? throw new ArgumentNullException(nameof(encryptionProvider));
        }

        public ApciPlusLogin Decrypt(EncryptedLogin login)
        {
            ArgumentNullException.ThrowIfNull(login);
            return Parse(encryptionProvider.Decrypt(login.EncryptedXml));
        }

        public ApciPlusLogin Decrypt(byte[] login)
        {
            ArgumentNullException.ThrowIfNull(login);
            return Parse(Encoding.UTF8.GetString(encryptionProvider.Decrypt(login)));
        }

        private static ApciPlusLogin Parse(string xml)
        {
            var root = XElement.Parse(xml);
            var password = (string?)root.Element(nameof(ApciPlusLogin.Tea2PlusDataPassword))
                ?? throw new FormatException("The login holds no password.");
            var userData = (string?)root.Element(nameof(ApciPlusLogin.UserData));
            return new ApciPlusLogin(password, userData == null ? [] : Convert.FromBase64String(userData));
        }
    }
}
