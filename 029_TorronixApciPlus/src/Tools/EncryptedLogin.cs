/*
 * Holds an encrypted XML login payload as a settable string.
 */
namespace Torronix.ApciPlus.Tools
{
    public class EncryptedLogin
    {
        public EncryptedLogin(string encryptedXml)
        {
            EncryptedXml = encryptedXml;
        }

        public string EncryptedXml { get; set; }
    }
}
