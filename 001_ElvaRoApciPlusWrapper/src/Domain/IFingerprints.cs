/*
 * A read-only list of fingerprints kept together as one group.
 */
using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IFingerprints
    {
        IReadOnlyList<IFingerprint> FingerprintList { get; }
    }
}
