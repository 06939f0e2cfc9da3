/*
 * Numeric codes for DTC functional units, grouped by area: telematics, braking, tyres and
 * suspension, axles, body, temperature, power supply and communication. Values 0 to 25 run without
 * gaps.
 */
namespace Torronix.ApciPlus.Communication.Iso11992.ApplicationLayer
{
    /// <summary>
    /// Represents the different DTC Functional Units (FU)
    /// </summary>
    public enum DtcFunctionalUnit
    {
        TelematicsGpsGsm = 0,

        GeneralBraking = 1,
        Abs = 2,
        Ebs = 3,
        StabilitySupport = 4,
        Retarder = 5,

        Tyre = 6,
        Suspension = 7,

        Axle = 8,
        LiftAxle = 9,
        SteeringAxle = 10,

        GeneralBodyApplication = 11,
        Lights = 12,
        PowerTakeOff = 13,
        BackupAssistance = 14,
        Security = 15,
        LoadingRampApplication = 16,

        TemperatureControl = 17,
        TemperatureRecorder = 18,

        AuxiliaryPowerUnit = 19,

        LocalTrailerCommunication = 20,
        OnBoardDiagnostics = 21,
        TractorPowerSupply = 22,
        TrailerBatteryPowerSupply = 23,
        Hitch = 24,

        TractorTrailerCommunication = 25,

        /// <summary>
        /// No member is named between 25 and 254, so a value in that range casts to an unnamed enum
        /// value.
        /// </summary>
        Reserved = 254,
        ManufacturerSpecific = 255,
    }
}
