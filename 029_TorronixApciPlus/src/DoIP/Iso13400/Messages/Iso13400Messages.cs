/*
 * Code values used in DoIP messages: routing activation types and response codes, node types and
 * protocol version bytes. It also covers authentication method, result, access type and seed-key
 * algorithm, generic header negative-acknowledge codes, and diagnostic power modes.
 */
namespace Torronix.ApciPlus.DoIP.Iso13400.Messages
{
    #region Tcp routing activation
    public enum RoutingActivationType
    {
        Default,
        /// <summary>
        /// WwhObd takes 1 implicitly after Default's 0, while CentralSecurity is set explicitly to
        /// 0xe0.
        /// </summary>
        WwhObd,
        CentralSecurity = 0xe0
    }

    public enum RoutingActivationResponseCode
    {
        DeniedUnknownSourceAddress = 0x00,
        DeniedAllSocketsActive = 0x01,
        DeniedActivatedByOtherTester = 0x02,
        DeniedSourceAddressAlreadyActivated = 0x03,
        DeniedMissingAuthentication = 0x04,
        DeniedRejectedConfirmation = 0x05,
        DeniedUnsupportedActivationType = 0x06,

        RoutingSuccessfullyActivated = 0x10,
        WillBeActivatedConfirmationRequired = 0x11,

        /// <summary>
        /// A byte holds 0 to 255, so 256 cannot collide with any response code that fits in a byte.
        /// </summary>
        NoResponse = 256 // So we have valid values for everything else in the byte
    }
    #endregion

    #region UDP
    public enum NodeType
    {
        DoipGateway,
        DoipNode,
    }

    /// <summary>
    /// Backed by byte, so each value casts directly to a one-byte version field. The 0xff member is
    /// named for default vehicle identification requests.
    /// </summary>
    enum DoipVersion : byte
    {
        Iso13400_2_2012 = 0x02,
        VehicleIdentificationRequestDefault = 0xff,
    }
    #endregion

    public enum AuthenticationMethod
    {
        SeedKey = 1,
    }

    public enum AuthenticationResult
    {
        Ok = 0,
        UnknownSourceAddress = 1,
        InvalidAuthenticationMethod = 2,
        InvalidSecurityAccessType = 3,
        RequestSequenceError = 4,
        InvalidKey = 5,
        UnknownError = 0xff,
    }

    public enum SecurityAccessType
    {
        RequestSeed = 1,
        SendKey = 2,
    }

    public enum SeedKeyAuthenticationAlgorithm
    {
        OneComplement = 0,
        Rsa1024bit = 1,
    }

    /// <summary>
    /// Internal codes with explicit values 0 through 4.
    /// </summary>
    enum GenericDoipHeaderNackCode
    {
        IncorrectPatternFormat = 0,
        UnknownPayloadType = 1,
        MessageTooLarge = 2,
        OutOfMemory = 3,
        InvalidPayloadLength = 4
    }

    public enum DiagnosticPowerMode
    {
        NotReady = 0,
        Ready = 1,
    	NotSupported = 2
    }
}
