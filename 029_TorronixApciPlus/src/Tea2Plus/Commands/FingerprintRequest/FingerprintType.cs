using System;

namespace Torronix.ApciPlus.Tea2Plus.Commands.FingerprintRequest;

/// <summary>
/// ApplicationSoftware is zero, so with the Flags attribute it cannot be tested as a bit; it is the
/// default.
/// </summary>
[Flags]
public enum FingerprintType
{
    /// <summary>
    /// Read fingerprint of application software
    /// </summary>
    ApplicationSoftware = 0,

    /// <summary>
    /// Read fingerprint of application data
    /// </summary>
    ApplicationData = 1,

    /// <summary>
    /// Read fingerprint of boot software
    /// </summary>
    BootSoftware = 2
}
