using System.Collections.ObjectModel;
using Torronix.ApciPlus.Tea2Plus.Commands;
using Torronix.ApciPlus.Tea2Plus.Entities;
using FingerprintRequest = Torronix.ApciPlus.Tea2Plus.Commands.FingerprintRequest;

namespace Torronix.ApciPlus.Architecture.Entities;

/// <summary>
/// Class containing fingerprints accessible by <see cref="FingerprintRequest.FingerprintType"/>.
/// </summary>
public class FingerprintDictionary : KeyedCollection<FingerprintRequest.FingerprintType, Fingerprints>
{
    /// <summary>
    /// Constructs a new instance of <see cref="FingerprintDictionary"/>.
    /// </summary>
    public FingerprintDictionary()
    { }

    /// <summary>
    /// Constructs a new instance of <see cref="FingerprintDictionary"/> by copying <paramref name="other"/>.
    /// </summary>
    /// <param name="other">Instance to copy from.</param>
    public FingerprintDictionary(FingerprintDictionary other)
    {
        // Add throws on a duplicate type, but a valid source has none.
        foreach (var fingerprint in other)
        {
            Add(fingerprint);
        }
    }

    /// <inheritdoc/>
    protected override FingerprintRequest.FingerprintType GetKeyForItem(Fingerprints fingerprint)
    {
        // The fingerprint type is the key, so each type appears at most once.
        return fingerprint.Type;
    }
}
