namespace Torronix.ApciPlus.Tools;

/// <summary>
/// Interface to handle the necessary authorization for certain Apci+ commands. The authorization commands are related to the Torronix R&DIS and cannot be used outside the core platform.
/// </summary>
public interface IApciPlusAuthorization
{
    /// <summary>
    /// Requests a new seed from the R&DIS. The current seed is discarded
    /// </summary>
    /// <returns>Seed provided by R&DIS</returns>
    /// <exception cref="ApciPlusException">RequestNewSeedManager_Failed_Exception</exception>
    byte[] RequestNewSeed();

    /// <summary>
    /// Checks it the provided seed is the same as current stored seed.
    /// </summary>
    /// <param name="seed"></param>
    /// <returns>True if seed is the same, false if other seed is provided.</returns>
    bool IsCurrentSeed(byte[] seed);

    /// <summary>
    /// Encrypts the current seed and the encrypted login stream provided by R&DIS
    /// </summary>
    /// <param name="login">Encrypted login stream provided by R&DIS</param>
    /// <returns>Encrypted seed</returns>
    /// <exception cref="ApciPlusException">If no seed exist or login stream is missing</exception>
    byte[] Login(EncryptedLogin login);

    /// <summary>
    /// Encrypts the current seed and an encrypted login stream provided by a file.
    /// </summary>
    /// <param name="customEncryptedXml">The encrypted login stream from file. (File is provided by R&DIS Import/Export)</param>
    /// <returns>Encrypted seed</returns>
    /// <exception cref="ApciPlusException">If no seed exist or login stream is missing</exception>
    byte[] Login(string customEncryptedXml);

    /// <summary>
    /// Clears and removes the current seed
    /// </summary>
    void Logout();

    /// <summary>
    /// Gets the current seed
    /// </summary>
    byte[] CurrentSeed { get; }
}
