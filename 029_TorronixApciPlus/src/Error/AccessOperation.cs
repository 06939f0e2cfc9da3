namespace Torronix.ApciPlus.Error
{
    /// <summary>Type of access operation used when accessing the ECU.</summary>
    public enum AccessOperation
    {
        /// <summary>
        /// Names which kind of ECU access failed.
        /// </summary>
        ReadDid,
        WriteDid,
        ReadAddress,
        WriteAddress,
        OnVehicleTest,
        ParameterControl,
    }
}
