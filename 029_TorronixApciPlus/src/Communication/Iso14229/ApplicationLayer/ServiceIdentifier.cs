namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer
{
    /// <summary>
    /// ISO 14229 service identifiers. Each positive response identifier is its request identifier plus 0x40;
    /// 0x7F starts a negative response.
    /// </summary>
    public enum ServiceIdentifier : byte
    {
        DiagnosticSessionControl = 0x10,
        ECUReset = 0x11,
        ClearDiagnosticInformation = 0x14,
        ReadDTCInformation = 0x19,
        ReadDataByIdentifier = 0x22,
        ReadMemoryByAddress = 0x23,
        ReadScalingDataByIdentifier = 0x24,
        SecurityAccess = 0x27,
        CommunicationControl = 0x28,
        ReadDataByPeriodicIdentifier = 0x2A,
        DynamicallyDefineDataIdentifier = 0x2C,
        WriteDataByIdentifier = 0x2E,
        InputOutputControlByIdentifier = 0x2F,
        RoutineControl = 0x31,
        RequestDownload = 0x34,
        RequestUpload = 0x35,
        TransferData = 0x36,
        RequestTransferExit = 0x37,
        RequestFileTransfer = 0x38,
        WriteMemoryByAddress = 0x3D,
        TesterPresent = 0x3E,
        AccessTimingParameter = 0x83,
        SecuredDataTransmission = 0x84,
        ControlDTCSetting = 0x85,
        ResponseOnEvent = 0x86,
        LinkControl = 0x87,

        /// <summary>
        /// Each response is its request plus 0x40, e.g. RoutineControl 0x31 answers with 0x71; a
        /// new service needs both entries.
        /// </summary>
        DiagnosticSessionControlResponse = 0x50,
        ECUResetResponse = 0x51,
        ClearDiagnosticInformationResponse = 0x54,
        ReadDTCInformationResponse = 0x59,
        ReadDataByIdentifierResponse = 0x62,
        ReadMemoryByAddressResponse = 0x63,
        ReadScalingDataByIdentifierResponse = 0x64,
        SecurityAccessResponse = 0x67,
        CommunicationControlResponse = 0x68,
        ReadDataByPeriodicIdentifierResponse = 0x6A,
        DynamicallyDefineDataIdentifierResponse = 0x6C,
        WriteDataByIdentifierResponse = 0x6E,
        InputOutputControlByIdentifierResponse = 0x6F,
        RoutineControlResponse = 0x71,
        RequestDownloadResponse = 0x74,
        RequestUploadResponse = 0x75,
        TransferDataResponse = 0x76,
        RequestTransferExitResponse = 0x77,
        RequestFileTransferResponse = 0x78,
        WriteMemoryByAddressResponse = 0x7D,
        TesterPresentResponse = 0x7E,
        /// <summary>
        /// This byte answers no listed request; a negative response starts with it instead of the
        /// request plus 0x40.
        /// </summary>
        NegativeResponseserviceIdentifier = 0x7F,
        /// <summary>
        /// The services from 0x83 keep the same rule, so they answer from 0xC3 upward.
        /// </summary>
        AccessTimingParameterResponse = 0xC3,
        SecuredDataTransmissionResponse = 0xC4,
        ControlDTCSettingResponse = 0xC5,
        ResponseOnEventResponse = 0xC6,
        LinkControlResponse = 0xC7,

        // Short names for responses used by callers.
        SecurityAccess_R = SecurityAccessResponse,
        /// <summary>
        /// The aliases share values with the full names, so Enum.ToString on 0x67, 0x6F or 0x71 may
        /// return either name.
        /// </summary>
        InputOutputControlByIdentifier_R = InputOutputControlByIdentifierResponse,
        RoutineControl_R = RoutineControlResponse,
    }
}
