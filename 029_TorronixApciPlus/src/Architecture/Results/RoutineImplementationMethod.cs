namespace Torronix.ApciPlus.Architecture.Results;

/// <summary>
/// An enum for how the different on vehicle tests are implemented
/// </summary>
public enum RoutineImplementationMethod
{
    /// <summary>
    /// Zero marks a test that cannot be run.
    /// </summary>
    NotSupported = 0x00,
    Synchronous = 0x01,
    AsyncAutoStop = 0x02,
    /// <summary>
    /// Requires an explicit stop request, unlike AsyncAutoStop.
    /// </summary>
    AsyncManualStop = 0x03,
    /// <summary>
    /// Negative, so it can never collide with a value reported by an ECU.
    /// </summary>
    NotUsed = -1,
}
