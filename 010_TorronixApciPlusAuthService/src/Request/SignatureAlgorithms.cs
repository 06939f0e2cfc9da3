namespace Torronix.ApciPlus.AuthService.Request
{
    /// <summary>
    /// The values are the wire codes for sign_algorithm, and None marks an unsigned message.
    /// </summary>
    public enum SignatureAlgorithms : int
    {
        None = 0x0000,
        RsaSha256 = 0x0001,
        EcdsaSha256 = 0x0002
    }
}
