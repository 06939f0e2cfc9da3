/*
 * Fingerprint lists grouped by Tea2 node id.
 */
using Torronix.ApciPlus.Tea2;

namespace Torronix.ApciPlus.Architecture;

public interface ICanHaveFingerprints
{
	Dictionary<Tea2NodeId, List<Fingerprint>> Fingerprints { get; }
}
