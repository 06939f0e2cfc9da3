namespace Torronix.ApciPlus.Utilities;

/// <summary>
/// The interface for an object that allows authorized methods to be executed for a particular identity (i.e. the vehicle).
/// </summary>
/// <remarks>
/// See also the <see cref="MethodAuthorization"/> and <see cref="Torronix.ApciPlus.Metadata.Identity.AuthorizeIdentityMetadata"/>.
/// </remarks>
public interface IApciUpdateRelayer
{
    /// <summary>
    /// Returns if the Relayer is properly setup to accept requests.
    /// </summary>
    bool CanExecute();

    /// <summary>
    /// Takes a free-form challenge string and returns the response bytes, or null when no response
    /// is produced.
    /// </summary>
    byte[]? OnUpdateRequest( string request ); // Challenge - Free form string.

    /// <summary>
    /// Send any error for any post processing issues.
    /// </summary>
    /// <param name="isSuccess">True if no errors was detected.</param>
    /// <param name="exception">An exception if any error occurred, otherwise null.</param>
    void NotifyAfterPatch( bool isSuccess, Exception exception );

    /// <summary>
    /// Derives a key from the seed for the given part number and level; the same inputs must yield
    /// the same key.
    /// </summary>
    byte[] CalculateKey( byte[] seed, string mswPartnumber, byte level );
}
