using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Error;

namespace Torronix.ApciPlus.Architecture.Security;

/// <summary>
/// Contains all security instances for various connections and keys
/// </summary>
/// <typeparam name="Key">Type of the ID that keeps track of security instances</typeparam>
internal interface ISecurityCollection<Key>
{
    /// <summary>
    /// Returns the security instance associated with the key.
    /// </summary>
    ISecurity this[Key key]
    {
        get;
    }
}

/// <summary>
/// Contains all security instances for various connections and keys
/// </summary>
/// <typeparam name="Key1">Type of the first ID that keeps track of security instances</typeparam>
/// <typeparam name="Key2">Type of the second ID that keeps track of security instances</typeparam>
internal interface ISecurityCollection<Key1, Key2>
{
    /// <summary>
    /// Two level lookup: the first key selects a collection, the second key selects the security
    /// within it.
    /// </summary>
    ISecurityCollection<Key2> this[Key1 key]
    {
        get;
    }
}

// Creates an instance of an ISecurity
internal delegate Security CreateSecurityDelegate<Key>(
    // The collection owning the delegate creating the security,
    SecurityCollection<Key> collection,

    // The key to which the created instance is associated
    Key key);

// Creates an instance of an ISecurity, derived classes find the argument they use
internal delegate Security CreateSecurityDelegate<Key1, Key2>(
    // The first key
    Key1 key1,

    // The second key
    Key2 key2);
