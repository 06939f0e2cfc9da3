namespace Sovd.Types
{
    using System = global::System;

    /// <summary>
    /// CAN bus baud rate
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.7.1.0 (NJsonSchema v11.6.1.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum CanBaudRate
    {
        [System.Runtime.Serialization.EnumMember(Value = "Can125k")]
        Can125k = 0,
        [System.Runtime.Serialization.EnumMember(Value = "Can250k")]
        Can250k = 1,
        [System.Runtime.Serialization.EnumMember(Value = "Can500k")]
        Can500k = 2,
        [System.Runtime.Serialization.EnumMember(Value = "Can1000k")]
        Can1000k = 3,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.7.1.0 (NJsonSchema v11.6.1.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum Capability
    {
        [System.Runtime.Serialization.EnumMember(Value = "execute")]
        Execute = 0,
        [System.Runtime.Serialization.EnumMember(Value = "freeze")]
        Freeze = 1,
        [System.Runtime.Serialization.EnumMember(Value = "reset")]
        Reset = 2,
        [System.Runtime.Serialization.EnumMember(Value = "stop")]
        Stop = 3,
        [System.Runtime.Serialization.EnumMember(Value = "terminate")]
        Terminate = 4,
        [System.Runtime.Serialization.EnumMember(Value = "status")]
        Status = 5,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.7.1.0 (NJsonSchema v11.6.1.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum ClientErrors
    {
        [System.Runtime.Serialization.EnumMember(Value = "Ok")]
        Ok = 0,
        [System.Runtime.Serialization.EnumMember(Value = "AuthenticationFailed")]
        AuthenticationFailed = 1,
        [System.Runtime.Serialization.EnumMember(Value = "AssociationFailed")]
        AssociationFailed = 2,
        [System.Runtime.Serialization.EnumMember(Value = "Scanning")]
        Scanning = 3,
        [System.Runtime.Serialization.EnumMember(Value = "ApNotFound")]
        ApNotFound = 4,
        [System.Runtime.Serialization.EnumMember(Value = "WPA_PSKMismatch")]
        WPA_PSKMismatch = 5,
        [System.Runtime.Serialization.EnumMember(Value = "EAP_CertificateError")]
        EAP_CertificateError = 6,
        [System.Runtime.Serialization.EnumMember(Value = "EAP_IdentityMismatch")]
        EAP_IdentityMismatch = 7,
    }

    /// <summary>
    /// Predefined configuration types
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.7.1.0 (NJsonSchema v11.6.1.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum ConfigType
    {
        [System.Runtime.Serialization.EnumMember(Value = "GLOBAL")]
        GLOBAL = 0,
        [System.Runtime.Serialization.EnumMember(Value = "FACTORY")]
        FACTORY = 1,
        [System.Runtime.Serialization.EnumMember(Value = "EU")]
        EU = 2,
        [System.Runtime.Serialization.EnumMember(Value = "NA")]
        NA = 3,
        [System.Runtime.Serialization.EnumMember(Value = "CN")]
        CN = 4,
        [System.Runtime.Serialization.EnumMember(Value = "JP")]
        JP = 5,
    }

    /// <summary>
    /// Category of data parameter information
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.7.1.0 (NJsonSchema v11.6.1.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum DataCategory
    {
        [System.Runtime.Serialization.EnumMember(Value = "identData")]
        IdentData = 0,
        [System.Runtime.Serialization.EnumMember(Value = "currentData")]
        CurrentData = 1,
        [System.Runtime.Serialization.EnumMember(Value = "storedData")]
        StoredData = 2,
        [System.Runtime.Serialization.EnumMember(Value = "sysInfo")]
        SysInfo = 3,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.7.1.0 (NJsonSchema v11.6.1.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum ErrorCode
    {
        [System.Runtime.Serialization.EnumMember(Value = "error-response")]
        ErrorResponse = 0,
        [System.Runtime.Serialization.EnumMember(Value = "incomplete-request")]
        IncompleteRequest = 1,
        [System.Runtime.Serialization.EnumMember(Value = "insufficient-access-rights")]
        InsufficientAccessRights = 2,
        [System.Runtime.Serialization.EnumMember(Value = "invalid-response-content")]
        InvalidResponseContent = 3,
        [System.Runtime.Serialization.EnumMember(Value = "invalid-signature")]
        InvalidSignature = 4,
        [System.Runtime.Serialization.EnumMember(Value = "lock-broken")]
        LockBroken = 5,
        [System.Runtime.Serialization.EnumMember(Value = "not-responding")]
        NotResponding = 6,
        [System.Runtime.Serialization.EnumMember(Value = "precondition-not-fulfilled")]
        PreconditionNotFulfilled = 7,
        [System.Runtime.Serialization.EnumMember(Value = "sovd-server-failure")]
        SovdServerFailure = 8,
        [System.Runtime.Serialization.EnumMember(Value = "sovd-server-misconfigured")]
        SovdServerMisconfigured = 9,
        [System.Runtime.Serialization.EnumMember(Value = "update-automated-not-supported")]
        UpdateAutomatedNotSupported = 10,
        [System.Runtime.Serialization.EnumMember(Value = "update-execution-in-progress")]
        UpdateExecutionInProgress = 11,
        [System.Runtime.Serialization.EnumMember(Value = "update-preparation-in-progress")]
        UpdatePreparationInProgress = 12,
        [System.Runtime.Serialization.EnumMember(Value = "update-process-in-progress")]
        UpdateProcessInProgress = 13,
        [System.Runtime.Serialization.EnumMember(Value = "vendor-specific")]
        VendorSpecific = 14,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.7.1.0 (NJsonSchema v11.6.1.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum ExecutionStatus
    {
        [System.Runtime.Serialization.EnumMember(Value = "running")]
        Running = 0,
        [System.Runtime.Serialization.EnumMember(Value = "completed")]
        Completed = 1,
        [System.Runtime.Serialization.EnumMember(Value = "failed")]
        Failed = 2,
        [System.Runtime.Serialization.EnumMember(Value = "stopped")]
        Stopped = 3,
        [System.Runtime.Serialization.EnumMember(Value = "waiting")]
        Waiting = 4,
    }

    /// <summary>
    /// Pure discriminator — no value, no unit field.
    /// </summary>
    public interface ISovdValue
    {
        SovdDataType Type { get; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.7.1.0 (NJsonSchema v11.6.1.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum ModuleType
    {
        [System.Runtime.Serialization.EnumMember(Value = "invalid")]
        Invalid = 0,
        [System.Runtime.Serialization.EnumMember(Value = "main_hw")]
        Main_hw = 1,
        [System.Runtime.Serialization.EnumMember(Value = "sub_hw")]
        Sub_hw = 2,
        [System.Runtime.Serialization.EnumMember(Value = "pbl")]
        Pbl = 3,
        [System.Runtime.Serialization.EnumMember(Value = "sbl")]
        Sbl = 4,
        [System.Runtime.Serialization.EnumMember(Value = "msw")]
        Msw = 5,
        [System.Runtime.Serialization.EnumMember(Value = "csw")]
        Csw = 6,
        [System.Runtime.Serialization.EnumMember(Value = "data")]
        Data = 7,
        [System.Runtime.Serialization.EnumMember(Value = "data_patch")]
        Data_patch = 8,
    }

    /// <summary>
    /// MQTT v5 reason codes
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.7.1.0 (NJsonSchema v11.6.1.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum MqttReasonCode
    {
        [System.Runtime.Serialization.EnumMember(Value = "Success")]
        Success = 0,
        [System.Runtime.Serialization.EnumMember(Value = "UnspecifiedError")]
        UnspecifiedError = 1,
        [System.Runtime.Serialization.EnumMember(Value = "MalformedPacket")]
        MalformedPacket = 2,
        [System.Runtime.Serialization.EnumMember(Value = "ProtocolError")]
        ProtocolError = 3,
        [System.Runtime.Serialization.EnumMember(Value = "ImplementationSpecificError")]
        ImplementationSpecificError = 4,
        [System.Runtime.Serialization.EnumMember(Value = "UnsupportedProtocolVersion")]
        UnsupportedProtocolVersion = 5,
        [System.Runtime.Serialization.EnumMember(Value = "ClientIdentifierNotValid")]
        ClientIdentifierNotValid = 6,
        [System.Runtime.Serialization.EnumMember(Value = "BadUserNameOrPassword")]
        BadUserNameOrPassword = 7,
        [System.Runtime.Serialization.EnumMember(Value = "NotAuthorized")]
        NotAuthorized = 8,
        [System.Runtime.Serialization.EnumMember(Value = "ServerUnavailable")]
        ServerUnavailable = 9,
        [System.Runtime.Serialization.EnumMember(Value = "ServerBusy")]
        ServerBusy = 10,
        [System.Runtime.Serialization.EnumMember(Value = "Banned")]
        Banned = 11,
        [System.Runtime.Serialization.EnumMember(Value = "BadAuthenticationMethod")]
        BadAuthenticationMethod = 12,
        [System.Runtime.Serialization.EnumMember(Value = "TopicNameInvalid")]
        TopicNameInvalid = 13,
        [System.Runtime.Serialization.EnumMember(Value = "PacketTooLarge")]
        PacketTooLarge = 14,
        [System.Runtime.Serialization.EnumMember(Value = "QuotaExceeded")]
        QuotaExceeded = 15,
        [System.Runtime.Serialization.EnumMember(Value = "PayloadFormatInvalid")]
        PayloadFormatInvalid = 16,
        [System.Runtime.Serialization.EnumMember(Value = "RetainNotSupported")]
        RetainNotSupported = 17,
        [System.Runtime.Serialization.EnumMember(Value = "QosNotSupported")]
        QosNotSupported = 18,
        [System.Runtime.Serialization.EnumMember(Value = "UseAnotherServer")]
        UseAnotherServer = 19,
        [System.Runtime.Serialization.EnumMember(Value = "ServerMoved")]
        ServerMoved = 20,
        [System.Runtime.Serialization.EnumMember(Value = "ConnectionRateExceeded")]
        ConnectionRateExceeded = 21,
        [System.Runtime.Serialization.EnumMember(Value = "OtherError")]
        OtherError = 22,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.7.1.0 (NJsonSchema v11.6.1.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum NullableOfCanBaudRate
    {
        [System.Runtime.Serialization.EnumMember(Value = "Can125k")]
        Can125k = 0,
        [System.Runtime.Serialization.EnumMember(Value = "Can250k")]
        Can250k = 1,
        [System.Runtime.Serialization.EnumMember(Value = "Can500k")]
        Can500k = 2,
        [System.Runtime.Serialization.EnumMember(Value = "Can1000k")]
        Can1000k = 3,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.7.1.0 (NJsonSchema v11.6.1.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum NullableOfClientErrors
    {
        [System.Runtime.Serialization.EnumMember(Value = "Ok")]
        Ok = 0,
        [System.Runtime.Serialization.EnumMember(Value = "AuthenticationFailed")]
        AuthenticationFailed = 1,
        [System.Runtime.Serialization.EnumMember(Value = "AssociationFailed")]
        AssociationFailed = 2,
        [System.Runtime.Serialization.EnumMember(Value = "Scanning")]
        Scanning = 3,
        [System.Runtime.Serialization.EnumMember(Value = "ApNotFound")]
        ApNotFound = 4,
        [System.Runtime.Serialization.EnumMember(Value = "WPA_PSKMismatch")]
        WPA_PSKMismatch = 5,
        [System.Runtime.Serialization.EnumMember(Value = "EAP_CertificateError")]
        EAP_CertificateError = 6,
        [System.Runtime.Serialization.EnumMember(Value = "EAP_IdentityMismatch")]
        EAP_IdentityMismatch = 7,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.7.1.0 (NJsonSchema v11.6.1.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum NullableOfConfigType
    {
        [System.Runtime.Serialization.EnumMember(Value = "GLOBAL")]
        GLOBAL = 0,
        [System.Runtime.Serialization.EnumMember(Value = "FACTORY")]
        FACTORY = 1,
        [System.Runtime.Serialization.EnumMember(Value = "EU")]
        EU = 2,
        [System.Runtime.Serialization.EnumMember(Value = "NA")]
        NA = 3,
        [System.Runtime.Serialization.EnumMember(Value = "CN")]
        CN = 4,
        [System.Runtime.Serialization.EnumMember(Value = "JP")]
        JP = 5,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.7.1.0 (NJsonSchema v11.6.1.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum NullableOfDataCategory
    {
        [System.Runtime.Serialization.EnumMember(Value = "identData")]
        IdentData = 0,
        [System.Runtime.Serialization.EnumMember(Value = "currentData")]
        CurrentData = 1,
        [System.Runtime.Serialization.EnumMember(Value = "storedData")]
        StoredData = 2,
        [System.Runtime.Serialization.EnumMember(Value = "sysInfo")]
        SysInfo = 3,
        [System.Runtime.Serialization.EnumMember(Value = "null")]
        Null = 4,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.7.1.0 (NJsonSchema v11.6.1.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum NullableOfErrorCode
    {
        [System.Runtime.Serialization.EnumMember(Value = "error_response")]
        Error_response = 0,
        [System.Runtime.Serialization.EnumMember(Value = "incomplete_request")]
        Incomplete_request = 1,
        [System.Runtime.Serialization.EnumMember(Value = "insufficient_access_rights")]
        Insufficient_access_rights = 2,
        [System.Runtime.Serialization.EnumMember(Value = "invalid_response_content")]
        Invalid_response_content = 3,
        [System.Runtime.Serialization.EnumMember(Value = "invalid_signature")]
        Invalid_signature = 4,
        [System.Runtime.Serialization.EnumMember(Value = "lock_broken")]
        Lock_broken = 5,
        [System.Runtime.Serialization.EnumMember(Value = "not_responding")]
        Not_responding = 6,
        [System.Runtime.Serialization.EnumMember(Value = "precondition_not_fulfilled")]
        Precondition_not_fulfilled = 7,
        [System.Runtime.Serialization.EnumMember(Value = "sovd_server_failure")]
        Sovd_server_failure = 8,
        [System.Runtime.Serialization.EnumMember(Value = "sovd_server_misconfigured")]
        Sovd_server_misconfigured = 9,
        [System.Runtime.Serialization.EnumMember(Value = "update_automated_not_supported")]
        Update_automated_not_supported = 10,
        [System.Runtime.Serialization.EnumMember(Value = "update_execution_in_progress")]
        Update_execution_in_progress = 11,
        [System.Runtime.Serialization.EnumMember(Value = "update_preparation_in_progress")]
        Update_preparation_in_progress = 12,
        [System.Runtime.Serialization.EnumMember(Value = "update_process_in_progress")]
        Update_process_in_progress = 13,
        [System.Runtime.Serialization.EnumMember(Value = "vendor_specific")]
        Vendor_specific = 14,
        [System.Runtime.Serialization.EnumMember(Value = "null")]
        Null = 15,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.7.1.0 (NJsonSchema v11.6.1.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum NullableOfMqttReasonCode
    {
        [System.Runtime.Serialization.EnumMember(Value = "Success")]
        Success = 0,
        [System.Runtime.Serialization.EnumMember(Value = "UnspecifiedError")]
        UnspecifiedError = 1,
        [System.Runtime.Serialization.EnumMember(Value = "MalformedPacket")]
        MalformedPacket = 2,
        [System.Runtime.Serialization.EnumMember(Value = "ProtocolError")]
        ProtocolError = 3,
        [System.Runtime.Serialization.EnumMember(Value = "ImplementationSpecificError")]
        ImplementationSpecificError = 4,
        [System.Runtime.Serialization.EnumMember(Value = "UnsupportedProtocolVersion")]
        UnsupportedProtocolVersion = 5,
        [System.Runtime.Serialization.EnumMember(Value = "ClientIdentifierNotValid")]
        ClientIdentifierNotValid = 6,
        [System.Runtime.Serialization.EnumMember(Value = "BadUserNameOrPassword")]
        BadUserNameOrPassword = 7,
        [System.Runtime.Serialization.EnumMember(Value = "NotAuthorized")]
        NotAuthorized = 8,
        [System.Runtime.Serialization.EnumMember(Value = "ServerUnavailable")]
        ServerUnavailable = 9,
        [System.Runtime.Serialization.EnumMember(Value = "ServerBusy")]
        ServerBusy = 10,
        [System.Runtime.Serialization.EnumMember(Value = "Banned")]
        Banned = 11,
        [System.Runtime.Serialization.EnumMember(Value = "BadAuthenticationMethod")]
        BadAuthenticationMethod = 12,
        [System.Runtime.Serialization.EnumMember(Value = "TopicNameInvalid")]
        TopicNameInvalid = 13,
        [System.Runtime.Serialization.EnumMember(Value = "PacketTooLarge")]
        PacketTooLarge = 14,
        [System.Runtime.Serialization.EnumMember(Value = "QuotaExceeded")]
        QuotaExceeded = 15,
        [System.Runtime.Serialization.EnumMember(Value = "PayloadFormatInvalid")]
        PayloadFormatInvalid = 16,
        [System.Runtime.Serialization.EnumMember(Value = "RetainNotSupported")]
        RetainNotSupported = 17,
        [System.Runtime.Serialization.EnumMember(Value = "QosNotSupported")]
        QosNotSupported = 18,
        [System.Runtime.Serialization.EnumMember(Value = "UseAnotherServer")]
        UseAnotherServer = 19,
        [System.Runtime.Serialization.EnumMember(Value = "ServerMoved")]
        ServerMoved = 20,
        [System.Runtime.Serialization.EnumMember(Value = "ConnectionRateExceeded")]
        ConnectionRateExceeded = 21,
        [System.Runtime.Serialization.EnumMember(Value = "OtherError")]
        OtherError = 22,
    }

}
