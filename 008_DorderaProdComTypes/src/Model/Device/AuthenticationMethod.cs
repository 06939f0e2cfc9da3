namespace Dordera.ProdCom.Types.Model.Device;

/// <summary>
///     Represents the authentication method available for the Vocom2.
/// </summary>
public enum AuthenticationMethod
{
    /// <summary>
    ///     States no authentication.
    /// </summary>
    None = 0,

    /// <summary>
    ///     States ssl authentication.
    /// </summary>
    Ssl = 1,

    /// <summary>
    ///     States a basic authentication.
    /// </summary>
    Basic = 2,

    /// <summary>
    ///     States seed and key authentication.
    /// </summary>
    SeedAndKey = 3
}
