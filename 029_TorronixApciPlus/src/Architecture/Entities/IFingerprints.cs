/*
 * Holds an indexable list of fingerprints.
 */
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Architecture.Entities;

public interface IFingerprints
{
	IIndexable<IFingerprint> FingerprintList { get; }
}
