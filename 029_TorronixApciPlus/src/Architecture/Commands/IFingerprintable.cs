/*
 * Lets a command carry a settable fingerprint, which may be null.
 */
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Architecture.Commands;

public interface IFingerprintable
{
	IFingerprint? Fingerprint { get; set; }
}
