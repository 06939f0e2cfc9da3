namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer
{
    /// <summary>
    /// Sub-functions of RoutineControl (0x31).
    /// </summary>
    public enum RoutineControlType : byte
    {
        startRoutine = 0x01,
        stopRoutine = 0x02,
        requestRoutineResults = 0x03,

        /// <summary>
        /// Alias of startRoutine with the same value 0x01, so ToString may print either name.
        /// </summary>
        StartRoutine = startRoutine,
    }
}
