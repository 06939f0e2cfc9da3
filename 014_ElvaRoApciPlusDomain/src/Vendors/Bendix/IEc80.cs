/*
 * Extends its base interface with the unit's diagnostic operations. These read identification
 * strings, sensors, switches, wheel speeds, DTCs and configuration, and run calibrations, tests,
 * self-configuration and resets. The interface also exposes fingerprint data, the current session
 * and the unlocked level.
 */
using System.Collections.Generic;
using ElvaRo.ApciPlus.Interfaces;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;

namespace ElvaRo.ApciPlus.Domain.Vendors.Bendix;

public interface IEc80 : IBendixIso15765
{
    string FingerprintToolData { get; set; }
    byte CurrentUnlockedLevel { get; }
    SessionType CurrentSession { get; }
    void CalibrateLateralAccelerationSensor();
    /// <summary>
    /// The calibration type passed here has ImmediateCalibration as its only named value.
    /// </summary>
    void CalibrateSteeringAngleSensor(Ec80CalibrationType calibrationType);
    void ClearDtcs(Dtc groupOfDtc);
    void ControlDynamometerTestMode(Ec80DynamometerTestMode mode);
    void Reset();
    void EcuSelfConfigure();
    /// <summary>
    /// This method, OutputPatternActivation and ValveCycleTest each take an input object and return
    /// an object of the same type.
    /// </summary>
    EngineControlTsc1Data EngineControlTsc1(EngineControlTsc1Data input);
    OutputPatternActivationData OutputPatternActivation(OutputPatternActivationData input);
    IEnumerable<J1939DtcAndStatus> ReadActiveDtcs();
    string ReadBendixPartNumber();
    string ReadCustomerPartNumber();
    EspSensors ReadEspSensors();
    string ReadEcuSerialNumber();
    StatusSwitches ReadStatusSwitches();
    string ReadSystemSupplierName();
    string ReadVin();
    WheelSpeeds ReadWheelSpeeds();
    ValveCycleTestData ValveCycleTest(ValveCycleTestData input);
    PressureSensors ReadPressureSensors();
    ChuffTestCounters ReadChuffTestCounters();
    bool ReadCpcConfiguration();
    /// <summary>
    /// Returns configuration as an array of flags, while ReadCpcConfiguration returns a single
    /// flag.
    /// </summary>
    bool[] ReadAbsConfiguration();
    void Logout();
}
