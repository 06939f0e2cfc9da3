namespace ElvaRo.ApciPlusWrapper.Commands.OnVehicleTest.Tea2;

/// <summary>
/// These are plain byte constants rather than an enum, so they compare with a byte ResponseCode
/// without a cast. 0x00 has no name.
/// </summary>
internal static class Tea2OnVehicleTestResponseCode
{
    // See DT-0015376 SAS TCA C200 ODX Dictionary v4.4 chapter Service 86E Get OBD On-vehicle information - getProdTestsEx
    public const byte TestNotAllowed = 0x01;
    public const byte ConditionsNotMet = 0x02;
    public const byte ImmediateResults = 0x03;
    public const byte TestInProgress = 0x04;
    public const byte NotUsed = 0x05;
    public const byte TestCompleted = 0x06;
}
