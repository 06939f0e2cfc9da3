/*
 * Named 16-bit data identifier values. The 0x01xx and 0x1100 members lie apart from the 0xF1xx
 * identification block.
 */
namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer
{
    public enum DataIdentifier
    {
        chassisIdentification = 0x0100,
        vehiclePowerState = 0x0101,
        pblApprovalRequestSeed = 0x0102,
        pblApprovalSendKey = 0x0103,
        endorsementKey = 0x0105,
        buildId = 0x0106,

        vehicleMode = 0x1100,
        bootSoftwareIdentification = 0xF180,
        applicationSoftwareIdentification = 0xF181,
        applicationDataIdentification = 0xF182,
        bootSoftwareFingerprint = 0xF183,
        /// <summary>
        /// Listed out of numeric order; only the assigned value matters, not the position in the
        /// list.
        /// </summary>
        brakesAndRunningGearTrailerRemoteAddress = 0xF001,
        applicationSoftwareFingerprint = 0xF184,
        applicationDataFingerprint = 0xF185,
        activeDiagnosticSession = 0xF186,
        VIN = 0xF190,
        vehicleManufacturerECUHardwareNumber = 0xF191,
        systemNameOrEngineTypeDataIdentification = 0xF197,
        /// <summary>
        /// Also out of numeric order; its value falls in the 0x01xx group.
        /// </summary>
        securityAccessCryptoAlgorithmIdentification = 0x0110,
    }
}
