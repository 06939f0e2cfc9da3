namespace Torronix.ApciPlus.Windows.Tea2Plus;

using Torronix.ApciPlus.Tea2Plus;

    /// <summary>
    /// Interface factory for the EncryptedSecurityData.
    /// </summary>
    public interface IEncryptedSecurityDataFactory
    {
        /// <summary>
        /// Creates an instance of EncryptedSecurityData with data that is initialized from the provided xml.
        /// </summary>
        /// <param name="encryptedXml">The encrypted xml string.</param>
        /// <returns></returns>
        EncryptedSecurityData Create(string encryptedXml);
    }
